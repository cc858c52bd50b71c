-- Procedures of the access-control service (003): AccessControlSQL.cs names them and their parameters.
-- The merge procedures that receive a CREATE TEMPORARY TABLE and an INSERT built in C# take the empty
-- strings the C# code writes for missing values, so they are created without strict mode.
SET sql_mode = 'NO_ENGINE_SUBSTITUTION';

DROP PROCEDURE IF EXISTS Ac_V2_ValidateMachineConfig;
DELIMITER $$
CREATE PROCEDURE Ac_V2_ValidateMachineConfig(IN TenantId INT, IN MachineKey VARCHAR(100))
BEGIN
  SELECT c.MachineId, c.TenantId, c.MachineKey
  FROM Ac_AuthMachineTenantConfig c
  WHERE c.TenantId = TenantId AND c.MachineKey = MachineKey AND c.Status = 1;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_getnewauthgroupid;
DELIMITER $$
CREATE PROCEDURE proc_getnewauthgroupid(IN p_MachineId INT, IN p_TenantId INT)
BEGIN
  SELECT IFNULL(c.AuthGroupId, 0) AS authgroupid
  FROM Ac_AuthMachineTenantConfig c
  WHERE c.MachineId = p_MachineId AND c.TenantId = p_TenantId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_Users_Merge_1;
DELIMITER $$
CREATE PROCEDURE Ac_V2_Users_Merge_1(IN createtableQuery LONGTEXT, IN InsertDateQuery LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS temp_data;
  SET @q = createtableQuery; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  SET @q = InsertDateQuery; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  REPLACE INTO Ac_Users (Id, CompanyId, UserId, TenantId, FirstName, LastName, UserName, Logon, EmailId, Status,
      AccessTemplateRights, Notification, Role, Department, Designation, IPSetting, MobileNo, MobileCountryCode, DefaultLanguage,
      BirthDate, PasswordUpdatedDate, Template, Template2, Template3, EmployeeEnrollmentKey, TemplateUpdatedBy, TemplateUpdatedBy2,
      TemplateUpdatedBy3, TemplateUpdatedDate, TemplateUpdatedDate2, TemplateUpdatedDate3, EmployeeImagePath, AuthGroupId,
      RegistrationToTenantid, RegistrationDateTime, EmployeeEnrollmentKey_new, Privilege, MachineId, CreatedBy, UpdatedBy,
      CreatedDate, UpdatedDate, TemplateClearedBy, TemplateClearedDate, TZ_TemplateClearedDate, TZ_RegistrationDateTime,
      TZ_CreatedDate, TZ_UpdatedDate, EventId)
  SELECT NULLIF(Id, ''), CompanyId, UserId, TenantId, FirstName, LastName, UserName, Logon, NULLIF(EmailId, ''), IF(Status IN ('True', '1'), 1, 0),
      AccessTemplateRights, Notification, Role, NULLIF(Department, ''), NULLIF(Designation, ''), NULLIF(IPSetting, ''), NULLIF(MobileNo, ''),
      NULLIF(MobileCountryCode, ''), NULLIF(DefaultLanguage, ''), NULLIF(BirthDate, ''), NULLIF(PasswordUpdatedDate, ''),
      UNHEX(NULLIF(Template, '')), NULLIF(Template2, ''), UNHEX(NULLIF(Template3, '')), NULLIF(EmployeeEnrollmentKey, ''),
      TemplateUpdatedBy, TemplateUpdatedBy2, TemplateUpdatedBy3, NULLIF(TemplateUpdatedDate, ''), NULLIF(TemplateUpdatedDate2, ''),
      NULLIF(TemplateUpdatedDate3, ''), NULLIF(EmployeeImagePath, ''), NULLIF(AuthGroupId, ''), RegistrationToTenantid,
      NULLIF(RegistrationDateTime, ''), EmployeeEnrollmentKey_new, NULLIF(Privilege, ''), MachineId, CreatedBy, UpdatedBy,
      NULLIF(CreatedDate, ''), NULLIF(UpdatedDate, ''), TemplateClearedBy, NULLIF(TemplateClearedDate, ''), NULLIF(TZ_TemplateClearedDate, ''),
      NULLIF(TZ_RegistrationDateTime, ''), NULLIF(TZ_CreatedDate, ''), NULLIF(TZ_UpdatedDate, ''), NEXTVAL(ac_eventid_seq)
  FROM temp_data;
  SELECT COUNT(*) FROM temp_data;
  DROP TEMPORARY TABLE temp_data;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_UserShift_Merge_test;
DELIMITER $$
CREATE PROCEDURE Ac_V2_UserShift_Merge_test(IN createtableQuery LONGTEXT, IN InsertDateQuery LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS Temp_Data;
  SET @q = createtableQuery; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  SET @q = InsertDateQuery; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  REPLACE INTO Ac_UserShift (userShiftId, shiftId, shiftName, userShiftDate, userID, type, comments, CenterID, MachineId, EventId)
  SELECT userShiftId, NULLIF(shiftId, ''), NULLIF(shiftName, ''), NULLIF(userShiftDate, ''), userID, NULLIF(type, ''),
      NULLIF(comments, ''), CenterID, MachineId, NEXTVAL(ac_eventid_seq)
  FROM Temp_Data;
  SELECT COUNT(*) FROM Temp_Data;
  DROP TEMPORARY TABLE Temp_Data;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_UserShiftTimeStamp_Merge_1_test;
DELIMITER $$
CREATE PROCEDURE Ac_V2_UserShiftTimeStamp_Merge_1_test(IN createtableQuery LONGTEXT, IN InsertDateQuery LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS temp_Ac_UserShiftTimeStamp_TVP;
  SET @q = createtableQuery; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  SET @q = InsertDateQuery; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  REPLACE INTO Ac_UserShiftTimeStamp (userShiftTimeStampAutoId, userShiftID, subShiftID, subShiftName, UserShiftTimeStamp,
      TZ_UserShiftTimeStamp, timeInOut, LateReason, LateComments, CenterID, CenterName, MachineId, ShiftId, UserShiftDate, UserId,
      EarlyReason, EarlyComments, MachineTime, ServerTime, TimeType, MachineTimeVerifiedby, VerifiedTime, VerifiedComments, EventId)
  SELECT userShiftTimeStampAutoId, NULLIF(userShiftID, ''), NULLIF(subShiftID, ''), NULLIF(subShiftName, ''), NULLIF(UserShiftTimeStamp, ''),
      NULLIF(TZ_UserShiftTimeStamp, ''), NULLIF(timeInOut, ''), NULLIF(LateReason, ''), NULLIF(LateComments, ''), CenterID,
      NULLIF(CenterName, ''), MachineId, NULLIF(ShiftId, ''), NULLIF(UserShiftDate, ''), UserId, NULLIF(EarlyReason, ''),
      NULLIF(EarlyComments, ''), NULLIF(MachineTime, ''), NULLIF(ServerTime, ''), NULLIF(TimeType, ''), MachineTimeVerifiedby,
      NULLIF(VerifiedTime, ''), NULLIF(VerifiedComments, ''), NEXTVAL(ac_eventid_seq)
  FROM temp_Ac_UserShiftTimeStamp_TVP;
  SELECT COUNT(*) FROM temp_Ac_UserShiftTimeStamp_TVP;
  DROP TEMPORARY TABLE temp_Ac_UserShiftTimeStamp_TVP;
END$$
DELIMITER ;

-- First result: the user's attendance row for the day, shift, sub-shift and center; second: the shift.
DROP PROCEDURE IF EXISTS Proc_Ac_StaffAttendanceFirstInLastOut_GET;
DELIMITER $$
CREATE PROCEDURE Proc_Ac_StaffAttendanceFirstInLastOut_GET(IN UserId INT, IN AttendanceDate DATETIME, IN ShiftId VARCHAR(50),
    IN SubShiftId VARCHAR(50), IN CenterId INT)
BEGIN
  SELECT a.AttendanceId, a.InTime, a.OutTime, a.AttendanceStatus, IFNULL(a.LateReason, '') AS LateReason, a.EarlyReason
  FROM Ac_StaffAttendanceFirstInLastOut a
  WHERE a.UserId = UserId AND a.AttendanceDate = DATE(AttendanceDate) AND a.ShiftId <=> ShiftId
    AND a.SubShiftId <=> SubShiftId AND a.CenterId <=> CenterId;
  SELECT s.IsOpenShift, s.No_Of_Hours, s.buffertime, s.starttime, s.endtime
  FROM ShiftMaster s
  WHERE s.ShiftId = ShiftId AND s.SubShiftID <=> SubShiftId AND s.TenantID = CenterId AND s.Status = 1;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_Ac_StaffAttendanceFirstInLastOut_Insert;
DELIMITER $$
CREATE PROCEDURE proc_Ac_StaffAttendanceFirstInLastOut_Insert(IN UserId INT, IN AttendanceDate DATE, IN CenterId INT,
    IN ShiftId VARCHAR(50), IN SubShiftId VARCHAR(50), IN InTime DATETIME, IN OutTime DATETIME, IN AttendanceStatus VARCHAR(50),
    IN LateReason VARCHAR(500), IN LateComments VARCHAR(1000), IN EarlyReason VARCHAR(500), IN EarlyComments VARCHAR(1000),
    IN MachineTime DATETIME, IN ServerTime DATETIME, IN TimeType VARCHAR(50), IN MachineTimeVerifiedby INT,
    IN VerifiedTime DATETIME, IN VerifiedComments VARCHAR(1000))
BEGIN
  INSERT INTO Ac_StaffAttendanceFirstInLastOut (UserId, AttendanceDate, CenterId, ShiftId, SubShiftId, InTime, OutTime,
      AttendanceStatus, LateReason, LateComments, EarlyReason, EarlyComments, MachineTime, ServerTime, TimeType,
      MachineTimeVerifiedby, VerifiedTime, VerifiedComments)
  VALUES (UserId, AttendanceDate, CenterId, ShiftId, SubShiftId, InTime, OutTime, AttendanceStatus, NULLIF(LateReason, ''),
      NULLIF(LateComments, ''), NULLIF(EarlyReason, ''), NULLIF(EarlyComments, ''), MachineTime, ServerTime, TimeType,
      MachineTimeVerifiedby, VerifiedTime, VerifiedComments);
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- An IN punch keeps the first in, an OUT punch the last out; the status and reasons are those given.
DROP PROCEDURE IF EXISTS proc_Ac_StaffAttendanceFirstInLastOut_Update;
DELIMITER $$
CREATE PROCEDURE proc_Ac_StaffAttendanceFirstInLastOut_Update(IN UserId INT, IN AttendanceDate DATE, IN CenterId INT,
    IN ShiftId VARCHAR(50), IN SubShiftId VARCHAR(50), IN OutTime DATETIME, IN AttendanceStatus VARCHAR(50),
    IN EarlyReason VARCHAR(500), IN EarlyComments VARCHAR(1000), IN inTime DATETIME, IN LateReason VARCHAR(500),
    IN LateComments VARCHAR(1000), IN `InOut` VARCHAR(10))
BEGIN
  UPDATE Ac_StaffAttendanceFirstInLastOut a
  SET a.InTime = IF(LOWER(`InOut`) = 'in', IFNULL(LEAST(a.InTime, inTime), inTime), a.InTime),
      a.OutTime = IF(LOWER(`InOut`) = 'out', IFNULL(GREATEST(a.OutTime, OutTime), OutTime), a.OutTime),
      a.AttendanceStatus = AttendanceStatus,
      a.EarlyReason = IFNULL(NULLIF(EarlyReason, ''), a.EarlyReason), a.EarlyComments = IFNULL(NULLIF(EarlyComments, ''), a.EarlyComments),
      a.LateReason = IFNULL(NULLIF(LateReason, ''), a.LateReason), a.LateComments = IFNULL(NULLIF(LateComments, ''), a.LateComments)
  WHERE a.UserId = UserId AND a.AttendanceDate = AttendanceDate AND a.ShiftId <=> ShiftId
    AND a.SubShiftId <=> SubShiftId AND a.CenterId <=> CenterId;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- Essl devices send every punch as both in and out: the first punch stays the in, the latest the out.
DROP PROCEDURE IF EXISTS proc_Ac_StaffAttendanceFirstInLastOut_UpdateFor_Essl;
DELIMITER $$
CREATE PROCEDURE proc_Ac_StaffAttendanceFirstInLastOut_UpdateFor_Essl(IN UserId INT, IN AttendanceDate DATE, IN CenterId INT,
    IN ShiftId VARCHAR(50), IN SubShiftId VARCHAR(50), IN OutTime DATETIME, IN AttendanceStatus VARCHAR(50),
    IN EarlyReason VARCHAR(500), IN EarlyComments VARCHAR(1000), IN inTime DATETIME, IN LateReason VARCHAR(500),
    IN LateComments VARCHAR(1000), IN `InOut` VARCHAR(10))
BEGIN
  UPDATE Ac_StaffAttendanceFirstInLastOut a
  SET a.InTime = IFNULL(LEAST(a.InTime, inTime), inTime),
      a.OutTime = IFNULL(GREATEST(a.OutTime, OutTime), OutTime),
      a.AttendanceStatus = AttendanceStatus,
      a.EarlyReason = IFNULL(NULLIF(EarlyReason, ''), a.EarlyReason), a.EarlyComments = IFNULL(NULLIF(EarlyComments, ''), a.EarlyComments),
      a.LateReason = IFNULL(NULLIF(LateReason, ''), a.LateReason), a.LateComments = IFNULL(NULLIF(LateComments, ''), a.LateComments)
  WHERE a.UserId = UserId AND a.AttendanceDate = AttendanceDate AND a.ShiftId <=> ShiftId
    AND a.SubShiftId <=> SubShiftId AND a.CenterId <=> CenterId;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_ErrorLog_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_ErrorLog_Merge(IN query1 LONGTEXT, IN query2 LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS temp_data;
  SET @q = query1; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  SET @q = query2; PREPARE s FROM @q; EXECUTE s; DEALLOCATE PREPARE s;
  INSERT INTO Ac_ErrorLog (erlo_Id, erlo_ErrorMessage, erlo_MachineId, erlo_CreatedDate, erlo_tenantId, erlo_SoftwareVersion,
      erlo_ExceptionCategory, TZ_erlo_CreatedDate)
  SELECT erlo_Id, erlo_ErrorMessage, erlo_MachineId, erlo_CreatedDate, erlo_tenantId, erlo_SoftwareVersion, erlo_ExceptionCategory,
      TZ_erlo_CreatedDate
  FROM temp_data WHERE erlo_ErrorMessage IS NOT NULL;
  SELECT ROW_COUNT();
  DROP TEMPORARY TABLE temp_data;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_PalmMatchingDetails_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_PalmMatchingDetails_Merge(IN Ac_PalmMatchingDetails_TVP LONGTEXT)
BEGIN
  INSERT INTO Ac_PalmMatchingDetails (ClientAutoId, Tenantid, Memberid, MemberName, MatchingMemberid, MatchingMemberName, CreatedDate, RecordType)
  SELECT j.AutoId, j.Tenantid, j.Memberid, j.MemberName, j.MatchingMemberid, j.MatchingMemberName, j.CreatedDate, j.RecordType
  FROM JSON_TABLE(Ac_PalmMatchingDetails_TVP, '$[*]' COLUMNS (AutoId INT PATH '$.AutoId', Tenantid INT PATH '$.Tenantid',
      Memberid INT PATH '$.Memberid', MemberName VARCHAR(200) PATH '$.MemberName', MatchingMemberid INT PATH '$.MatchingMemberid',
      MatchingMemberName VARCHAR(200) PATH '$.MatchingMemberName', CreatedDate VARCHAR(50) PATH '$.CreatedDate',
      RecordType VARCHAR(50) PATH '$.RecordType')) j
  WHERE j.Memberid IS NOT NULL;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_AuthMachineTenantConfig_Update;
DELIMITER $$
CREATE PROCEDURE Ac_V2_AuthMachineTenantConfig_Update(IN tenantid INT, IN MachineKey VARCHAR(100), IN IPAddress VARCHAR(50),
    IN SoftwareVersion VARCHAR(50), IN ScreenOptions VARCHAR(200), IN Localization VARCHAR(50), IN Appointment_Attendance VARCHAR(50),
    IN SecurityLevel VARCHAR(50), IN VerificationMode VARCHAR(50), IN DBVersion VARCHAR(50))
BEGIN
  UPDATE Ac_AuthMachineTenantConfig c
  SET c.IPAddress = IPAddress, c.SoftwareVersion = SoftwareVersion, c.ScreenOptions = ScreenOptions, c.Localization = Localization,
      c.Appointment_Attendance = Appointment_Attendance, c.SecurityLevel = SecurityLevel, c.VerificationMode = VerificationMode,
      c.DBVersion = DBVersion, c.Used = 1, c.LastUsedDate = NOW(), c.FirstStartDate = IFNULL(c.FirstStartDate, NOW()),
      c.UpdatedDate = NOW(), c.EventId = NEXTVAL(ac_eventid_seq)
  WHERE c.TenantId = tenantid AND c.MachineKey = MachineKey;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_Sync_Insert;
DELIMITER $$
CREATE PROCEDURE Ac_V2_Sync_Insert(IN Sync_For_Date DATETIME, IN TenantId INT, IN MachineId INT, IN EventId BIGINT,
    IN TableName VARCHAR(100), IN MachineTime DATETIME, IN ServerTime DATETIME)
BEGIN
  INSERT INTO Ac_Sync (Sync_For_Date, Sync_On_Date, TenantId, MachineId, EventId, TableName, MachineTime, ServerTime)
  VALUES (Sync_For_Date, NOW(), TenantId, MachineId, IFNULL(EventId, 0), TableName, MachineTime, ServerTime);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- The machine's last sync of the table (EventId 0 when none) and the server time of this sync.
DROP PROCEDURE IF EXISTS Ac_V2_Sync_GetLastSyncInfo;
DELIMITER $$
CREATE PROCEDURE Ac_V2_Sync_GetLastSyncInfo(IN TenantId INT, IN MachineId INT, IN TableName VARCHAR(100))
BEGIN
  SELECT IFNULL(s.Sync_Id, 0) AS Sync_Id, TenantId AS TenantId, MachineId AS MachineId, TableName AS TableName,
      IFNULL(s.EventId, 0) AS EventId, s.Sync_For_Date, s.Sync_On_Date, s.MachineTime, s.ServerTime, NOW() AS CurrentSync
  FROM (SELECT 1) one
  LEFT JOIN (SELECT * FROM Ac_Sync x WHERE x.TenantId = TenantId AND x.MachineId = MachineId AND x.TableName = TableName
             ORDER BY x.Sync_Id DESC LIMIT 1) s ON 1 = 1;
END$$
DELIMITER ;
