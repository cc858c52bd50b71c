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

-- The JSON merges receive a serialized DataTable: one object per row, keyed by column name.
DROP PROCEDURE IF EXISTS AC_V2_MEMBERENROLLMENT_MERGE;
DELIMITER $$
CREATE PROCEDURE AC_V2_MEMBERENROLLMENT_MERGE(IN Ac_MemberEnrollment_TVP LONGTEXT)
BEGIN
  REPLACE INTO Ac_MemberEnrollment (`Tenantid`, `MemberId`, `MemberName`, `MemberImagePath`, `MemberImage`, `AuthGroupid`, `Template`, `Template2`, `Template3`, `RegistrationToTenantid`, `MemberEnrollmentKey`, `MemberEnrollmentKey_new`, `cardnumber`, `RegistrationDateTime`, `AnniversaryDate`, `BirthDate`, `createdby`, `updatedby`, `createddate`, `updateddate`, `MachineId`, `MemberType`, `ClientRepName`, `ClientRepId`, `ReferredByName`, `ReferredById`, `OfficeTelNo`, `HomeNo`, `MobileNo`, `SecondMobileNo`, `SecondLandLineNo`, `Email`, `PersonalizedMessage`, `MedicalAlert`, `GeneralInfo`, `Gender`, `Meco_Status`, `Balance_Due`, EventId)
  SELECT j.`Tenantid`, j.`MemberId`, j.`MemberName`, j.`MemberImagePath`, FROM_BASE64(j.`MemberImage`), j.`AuthGroupid`, FROM_BASE64(j.`Template`), FROM_BASE64(j.`Template2`), FROM_BASE64(j.`Template3`), j.`RegistrationToTenantid`, j.`MemberEnrollmentKey`, j.`MemberEnrollmentKey_new`, j.`cardnumber`, NULLIF(j.`RegistrationDateTime`, ''), NULLIF(j.`AnniversaryDate`, ''), NULLIF(j.`BirthDate`, ''), j.`createdby`, j.`updatedby`, NULLIF(j.`createddate`, ''), NULLIF(j.`updateddate`, ''), j.`MachineId`, j.`MemberType`, j.`ClientRepName`, j.`ClientRepId`, j.`ReferredByName`, j.`ReferredById`, j.`OfficeTelNo`, j.`HomeNo`, j.`MobileNo`, j.`SecondMobileNo`, j.`SecondLandLineNo`, j.`Email`, j.`PersonalizedMessage`, j.`MedicalAlert`, j.`GeneralInfo`, j.`Gender`, j.`Meco_Status`, j.`Balance_Due`, NEXTVAL(ac_eventid_seq)
  FROM JSON_TABLE(Ac_MemberEnrollment_TVP, '$[*]' COLUMNS (`Tenantid` INT PATH '$.Tenantid', `MemberId` INT PATH '$.MemberId', `MemberName` TEXT PATH '$.MemberName', `MemberImagePath` TEXT PATH '$.MemberImagePath', `MemberImage` LONGTEXT PATH '$.MemberImage', `AuthGroupid` SMALLINT PATH '$.AuthGroupid', `Template` LONGTEXT PATH '$.Template', `Template2` LONGTEXT PATH '$.Template2', `Template3` LONGTEXT PATH '$.Template3', `RegistrationToTenantid` INT PATH '$.RegistrationToTenantid', `MemberEnrollmentKey` TEXT PATH '$.MemberEnrollmentKey', `MemberEnrollmentKey_new` TEXT PATH '$.MemberEnrollmentKey_new', `cardnumber` TEXT PATH '$.cardnumber', `RegistrationDateTime` TEXT PATH '$.RegistrationDateTime', `AnniversaryDate` TEXT PATH '$.AnniversaryDate', `BirthDate` TEXT PATH '$.BirthDate', `createdby` INT PATH '$.createdby', `updatedby` INT PATH '$.updatedby', `createddate` TEXT PATH '$.createddate', `updateddate` TEXT PATH '$.updateddate', `MachineId` INT PATH '$.MachineId', `MemberType` TEXT PATH '$.MemberType', `ClientRepName` TEXT PATH '$.ClientRepName', `ClientRepId` INT PATH '$.ClientRepId', `ReferredByName` TEXT PATH '$.ReferredByName', `ReferredById` INT PATH '$.ReferredById', `OfficeTelNo` TEXT PATH '$.OfficeTelNo', `HomeNo` TEXT PATH '$.HomeNo', `MobileNo` TEXT PATH '$.MobileNo', `SecondMobileNo` TEXT PATH '$.SecondMobileNo', `SecondLandLineNo` TEXT PATH '$.SecondLandLineNo', `Email` TEXT PATH '$.Email', `PersonalizedMessage` TEXT PATH '$.PersonalizedMessage', `MedicalAlert` TEXT PATH '$.MedicalAlert', `GeneralInfo` TEXT PATH '$.GeneralInfo', `Gender` TEXT PATH '$.Gender', `Meco_Status` TEXT PATH '$.Meco_Status', `Balance_Due` DOUBLE PATH '$.Balance_Due')) j
  WHERE j.`MemberId` IS NOT NULL;
  SELECT ROW_COUNT();
END$$
DELIMITER ;
DROP PROCEDURE IF EXISTS AC_V2_MEMBERTIMESTAMP_MERGE;
DELIMITER $$
CREATE PROCEDURE AC_V2_MEMBERTIMESTAMP_MERGE(IN Ac_MemberTimeStamp_TVP LONGTEXT)
BEGIN
  REPLACE INTO Ac_MemberTimeStamp (`MemberTimeStampID`, `TimeStampTenantid`, `MemberTenantId`, `MemberID`, `AuthMachineType`, `ProductType`, `ProductTypeName`, `ProductID`, `AccessStatus`, `MemberProductInfoid`, `AccessVerficationId`, `AccessStatusReason`, `TimeStamp`, `In`, `Out`, `Createddate`, `MachineId`, `MachineTime`, `ServerTime`, `TimeType`, `MachineTimeVerifiedby`, `VerifiedTime`, `VerifiedComments`, EventId)
  SELECT j.`MemberTimeStampID`, j.`TimeStampTenantid`, j.`MemberTenantId`, j.`MemberID`, j.`AuthMachineType`, j.`ProductType`, j.`ProductTypeName`, j.`ProductID`, IF(j.`AccessStatus` IN ('true', '1'), 1, 0), j.`MemberProductInfoid`, j.`AccessVerficationId`, j.`AccessStatusReason`, NULLIF(j.`TimeStamp`, ''), IF(j.`In` IN ('true', '1'), 1, 0), IF(j.`Out` IN ('true', '1'), 1, 0), NULLIF(j.`Createddate`, ''), j.`MachineId`, NULLIF(j.`MachineTime`, ''), NULLIF(j.`ServerTime`, ''), j.`TimeType`, j.`MachineTimeVerifiedby`, NULLIF(j.`VerifiedTime`, ''), j.`VerifiedComments`, NEXTVAL(ac_eventid_seq)
  FROM JSON_TABLE(Ac_MemberTimeStamp_TVP, '$[*]' COLUMNS (`MemberTimeStampID` BIGINT PATH '$.MemberTimeStampID', `TimeStampTenantid` INT PATH '$.TimeStampTenantid', `MemberTenantId` INT PATH '$.MemberTenantId', `MemberID` INT PATH '$.MemberID', `AuthMachineType` INT PATH '$.AuthMachineType', `ProductType` INT PATH '$.ProductType', `ProductTypeName` TEXT PATH '$.ProductTypeName', `ProductID` INT PATH '$.ProductID', `AccessStatus` TEXT PATH '$.AccessStatus', `MemberProductInfoid` INT PATH '$.MemberProductInfoid', `AccessVerficationId` INT PATH '$.AccessVerficationId', `AccessStatusReason` TEXT PATH '$.AccessStatusReason', `TimeStamp` TEXT PATH '$.TimeStamp', `In` TEXT PATH '$.In', `Out` TEXT PATH '$.Out', `Createddate` TEXT PATH '$.Createddate', `MachineId` INT PATH '$.MachineId', `MachineTime` TEXT PATH '$.MachineTime', `ServerTime` TEXT PATH '$.ServerTime', `TimeType` TEXT PATH '$.TimeType', `MachineTimeVerifiedby` INT PATH '$.MachineTimeVerifiedby', `VerifiedTime` TEXT PATH '$.VerifiedTime', `VerifiedComments` TEXT PATH '$.VerifiedComments')) j
  WHERE j.`MemberTimeStampID` IS NOT NULL;
  SELECT ROW_COUNT();
END$$
DELIMITER ;
DROP PROCEDURE IF EXISTS AC_V2_USERTIMESTAMP_MERGE;
DELIMITER $$
CREATE PROCEDURE AC_V2_USERTIMESTAMP_MERGE(IN Ac_UserTimeStamp_TVP LONGTEXT)
BEGIN
  REPLACE INTO Ac_UserTimeStamp (`AccessStatus`, `AccessStatusReason`, `AuthMachineType`, `CreatedBy`, `Createddate`, `In`, `MachineId`, `MachineTime`, `MachineTimeVerifiedby`, `Out`, `ServerTime`, `TZ_CreatedDate`, `TZ_TimeStamp`, `TimeStamp`, `TimeStampTenantid`, `TimeType`, `UserId`, `UserTenantId`, `UserTimeStampId`, `VerifiedComments`, `VerifiedTime`, EventId)
  SELECT IF(j.`AccessStatus` IN ('true', '1'), 1, 0), j.`AccessStatusReason`, j.`AuthMachineType`, j.`CreatedBy`, NULLIF(j.`Createddate`, ''), IF(j.`In` IN ('true', '1'), 1, 0), j.`MachineId`, NULLIF(j.`MachineTime`, ''), j.`MachineTimeVerifiedby`, IF(j.`Out` IN ('true', '1'), 1, 0), NULLIF(j.`ServerTime`, ''), NULLIF(j.`TZ_CreatedDate`, ''), NULLIF(j.`TZ_TimeStamp`, ''), NULLIF(j.`TimeStamp`, ''), j.`TimeStampTenantid`, j.`TimeType`, j.`UserId`, j.`UserTenantId`, j.`UserTimeStampId`, j.`VerifiedComments`, NULLIF(j.`VerifiedTime`, ''), NEXTVAL(ac_eventid_seq)
  FROM JSON_TABLE(Ac_UserTimeStamp_TVP, '$[*]' COLUMNS (`AccessStatus` TEXT PATH '$.AccessStatus', `AccessStatusReason` TEXT PATH '$.AccessStatusReason', `AuthMachineType` INT PATH '$.AuthMachineType', `CreatedBy` INT PATH '$.CreatedBy', `Createddate` TEXT PATH '$.Createddate', `In` TEXT PATH '$.In', `MachineId` INT PATH '$.MachineId', `MachineTime` TEXT PATH '$.MachineTime', `MachineTimeVerifiedby` BIGINT PATH '$.MachineTimeVerifiedby', `Out` TEXT PATH '$.Out', `ServerTime` TEXT PATH '$.ServerTime', `TZ_CreatedDate` TEXT PATH '$.TZ_CreatedDate', `TZ_TimeStamp` TEXT PATH '$.TZ_TimeStamp', `TimeStamp` TEXT PATH '$.TimeStamp', `TimeStampTenantid` INT PATH '$.TimeStampTenantid', `TimeType` TEXT PATH '$.TimeType', `UserId` INT PATH '$.UserId', `UserTenantId` INT PATH '$.UserTenantId', `UserTimeStampId` BIGINT PATH '$.UserTimeStampId', `VerifiedComments` TEXT PATH '$.VerifiedComments', `VerifiedTime` TEXT PATH '$.VerifiedTime')) j
  WHERE j.`UserTimeStampId` IS NOT NULL;
  SELECT ROW_COUNT();
END$$
DELIMITER ;
DROP PROCEDURE IF EXISTS MemberProduct_Freeze_Update_fromPVM;
DELIMITER $$
CREATE PROCEDURE MemberProduct_Freeze_Update_fromPVM(IN Ac_MemberProduct_Freeze_Type LONGTEXT)
BEGIN
  REPLACE INTO Ac_MemberProduct_Freeze (`Id`, `CustomerId`, `ProductId`, `FreezFromDate`, `FreezToDate`, `UpdatedBy`, `Updateddate`, `PackageId`, `CampaginId`, `tenantId`, `Status`, `Comments`, `GroupPaymentId`, `MemberProductInfoId`, `Comment`, EventId)
  SELECT j.`Id`, j.`CustomerId`, j.`ProductId`, NULLIF(j.`FreezFromDate`, ''), NULLIF(j.`FreezToDate`, ''), j.`UpdatedBy`, NULLIF(j.`Updateddate`, ''), j.`PackageId`, j.`CampaginId`, j.`tenantId`, j.`Status`, j.`Comments`, j.`GroupPaymentId`, j.`MemberProductInfoId`, j.`Comment`, NEXTVAL(ac_eventid_seq)
  FROM JSON_TABLE(Ac_MemberProduct_Freeze_Type, '$[*]' COLUMNS (`Id` INT PATH '$.Id', `CustomerId` INT PATH '$.CustomerId', `ProductId` INT PATH '$.ProductId', `FreezFromDate` TEXT PATH '$.FreezFromDate', `FreezToDate` TEXT PATH '$.FreezToDate', `UpdatedBy` INT PATH '$.UpdatedBy', `Updateddate` TEXT PATH '$.Updateddate', `PackageId` INT PATH '$.PackageId', `CampaginId` INT PATH '$.CampaginId', `tenantId` INT PATH '$.tenantId', `Status` TEXT PATH '$.Status', `Comments` TEXT PATH '$.Comments', `GroupPaymentId` TEXT PATH '$.GroupPaymentId', `MemberProductInfoId` INT PATH '$.MemberProductInfoId', `Comment` TEXT PATH '$.Comment')) j
  WHERE j.`Id` IS NOT NULL;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- Sync cursor: the EventId up to which the machine took the table down (0 when never).
DROP FUNCTION IF EXISTS fn_Ac_LastSyncEventId;
DELIMITER $$
CREATE FUNCTION fn_Ac_LastSyncEventId(p_TenantId INT, p_MachineId INT, p_TableName VARCHAR(100)) RETURNS BIGINT
READS SQL DATA
BEGIN
  RETURN IFNULL((SELECT s.EventId FROM Ac_Sync s WHERE s.TenantId = p_TenantId AND s.MachineId = p_MachineId
                 AND s.TableName = p_TableName ORDER BY s.Sync_Id DESC LIMIT 1), 0);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_AuthMachineTenantConfig_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_AuthMachineTenantConfig_GetAll_Sync(IN TenantId INT, IN MachineKey VARCHAR(100))
BEGIN
  SELECT c.* FROM Ac_AuthMachineTenantConfig c WHERE c.TenantId = TenantId AND c.MachineKey = MachineKey;
END$$
DELIMITER ;

-- The active machines of the tenant and of the tenants in its reciprocity groups.
DROP PROCEDURE IF EXISTS Ac_V2_AuthMachineTenantConfig_GetRelatedMachines;
DELIMITER $$
CREATE PROCEDURE Ac_V2_AuthMachineTenantConfig_GetRelatedMachines(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT c.* FROM Ac_AuthMachineTenantConfig c
  WHERE c.Status = 1 AND (c.TenantId = TenantId OR c.TenantId IN (SELECT g2.TenantId FROM AC_ReciprocityTenantGroup g1
      JOIN AC_ReciprocityTenantGroup g2 ON g2.ReciprocityId = g1.ReciprocityId WHERE g1.TenantId = TenantId AND g2.Status = 1));
END$$
DELIMITER ;

-- The active machines whose tenant has staff users changed since the machine took them down.
DROP PROCEDURE IF EXISTS Ac_V2_AuthMachineTenantConfig_GetRelatedMachines_ByUser;
DELIMITER $$
CREATE PROCEDURE Ac_V2_AuthMachineTenantConfig_GetRelatedMachines_ByUser()
BEGIN
  SELECT c.* FROM Ac_AuthMachineTenantConfig c
  WHERE c.Status = 1 AND EXISTS (SELECT 1 FROM Ac_Users u WHERE u.TenantId = c.TenantId
      AND u.EventId > fn_Ac_LastSyncEventId(c.TenantId, c.MachineId, 'AC_Users'));
END$$
DELIMITER ;

-- Members: one member when a key is given, else those changed since the machine's last sync.
DROP PROCEDURE IF EXISTS AC_V2_centralized_MemberEnrollment_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_centralized_MemberEnrollment_GetAll_Sync(IN p_TenantId INT, IN p_MachineId INT, IN p_MemberEnrollmentKey VARCHAR(100))
BEGIN
  SELECT e.* FROM Ac_MemberEnrollment e
  WHERE e.Tenantid = p_TenantId AND IF(p_MemberEnrollmentKey IS NULL,
      e.EventId > fn_Ac_LastSyncEventId(p_TenantId, p_MachineId, 'Ac_MemberEnrollment'), e.MemberEnrollmentKey = p_MemberEnrollmentKey)
  ORDER BY e.EventId;
END$$
DELIMITER ;

-- Batches of 500 members after EventID, in EventId order.
DROP PROCEDURE IF EXISTS Ac_V2_centralized_batchwise_MemberEnrollment_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE Ac_V2_centralized_batchwise_MemberEnrollment_GetAll_Sync(IN p_TenantId INT, IN p_MachineId INT,
    IN p_MemberEnrollmentKey VARCHAR(100), IN p_EventID BIGINT)
BEGIN
  SELECT e.* FROM Ac_MemberEnrollment e
  WHERE e.Tenantid = p_TenantId AND e.EventId > p_EventID AND (p_MemberEnrollmentKey IS NULL OR e.MemberEnrollmentKey = p_MemberEnrollmentKey)
  ORDER BY e.EventId LIMIT 500;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_centralized_TotalCount_MemberEnrollment_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE Ac_V2_centralized_TotalCount_MemberEnrollment_GetAll_Sync(IN p_TenantId INT, IN p_MachineId INT,
    IN p_MemberEnrollmentKey VARCHAR(100), IN p_EventID BIGINT)
BEGIN
  SELECT COUNT(*) AS TotalCount FROM Ac_MemberEnrollment e
  WHERE e.Tenantid = p_TenantId AND e.EventId > p_EventID AND (p_MemberEnrollmentKey IS NULL OR e.MemberEnrollmentKey = p_MemberEnrollmentKey);
END$$
DELIMITER ;

-- Products of the tenant's members: one member's when a key is given, else those changed since the last sync.
DROP PROCEDURE IF EXISTS AC_V2_centralized_AccessVerificationCustomer_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_centralized_AccessVerificationCustomer_GetAll_Sync(IN p_TenantId INT, IN p_MachineId INT, IN p_MemberEnrollmentKey VARCHAR(100))
BEGIN
  SELECT a.* FROM Ac_AccessVerificationCustomer a
  WHERE a.Tenantid = p_TenantId AND IF(p_MemberEnrollmentKey IS NULL,
      a.EventId > fn_Ac_LastSyncEventId(p_TenantId, p_MachineId, 'Ac_AccessVerificationCustomer'),
      a.MemberID IN (SELECT e.MemberId FROM Ac_MemberEnrollment e WHERE e.Tenantid = p_TenantId AND e.MemberEnrollmentKey = p_MemberEnrollmentKey))
  ORDER BY a.EventId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_centralized_batchwise_AVCustomer_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_centralized_batchwise_AVCustomer_GetAll_Sync(IN p_TenantId INT, IN p_MachineId INT,
    IN p_MemberEnrollmentKey VARCHAR(100), IN p_EventID BIGINT)
BEGIN
  SELECT a.* FROM Ac_AccessVerificationCustomer a
  WHERE a.Tenantid = p_TenantId AND a.EventId > p_EventID AND (p_MemberEnrollmentKey IS NULL
      OR a.MemberID IN (SELECT e.MemberId FROM Ac_MemberEnrollment e WHERE e.Tenantid = p_TenantId AND e.MemberEnrollmentKey = p_MemberEnrollmentKey))
  ORDER BY a.EventId LIMIT 500;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_centralized_TotalCount_AVCustomer_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_centralized_TotalCount_AVCustomer_GetAll_Sync(IN p_TenantId INT, IN p_MachineId INT,
    IN p_MemberEnrollmentKey VARCHAR(100), IN p_EventID BIGINT)
BEGIN
  SELECT COUNT(*) AS TotalCount FROM Ac_AccessVerificationCustomer a
  WHERE a.Tenantid = p_TenantId AND a.EventId > p_EventID AND (p_MemberEnrollmentKey IS NULL
      OR a.MemberID IN (SELECT e.MemberId FROM Ac_MemberEnrollment e WHERE e.Tenantid = p_TenantId AND e.MemberEnrollmentKey = p_MemberEnrollmentKey));
END$$
DELIMITER ;

-- Each member's products with the member's template, after EventID, for the live check-in screen.
DROP PROCEDURE IF EXISTS Ac_V2_GetLiveMember_GetAll_Sync_NEWSP;
DELIMITER $$
CREATE PROCEDURE Ac_V2_GetLiveMember_GetAll_Sync_NEWSP(IN p_TenantId INT, IN p_MachineId INT,
    IN p_MemberEnrollmentKey VARCHAR(100), IN p_EventID BIGINT)
BEGIN
  SELECT a.MemberID AS Memberid, a.MemberName AS Membername, a.ProductId, a.ProductType AS ProductTypeid, a.ProductTypeName,
      a.MemberProductInfoId AS MemberProductinfoid, a.Status AS STATUS, IF(a.Status = '1', 1, 0) AS StatusId, a.SessionType,
      e.Template, a.TimingFrom1, a.TimingFrom2, a.TimingFrom3, a.TimingFrom4, a.TimingFrom5, a.TimingsTo1, a.TimingsTo2, a.TimingsTo3,
      a.TimingsTo4, a.TimingsTo5, a.UseableDays, a.UsedDays, a.ValidFrom, a.ValidTo, a.EventId AS EventID, a.ProductType AS GroupOrder
  FROM Ac_AccessVerificationCustomer a
  JOIN Ac_MemberEnrollment e ON e.Tenantid = a.Tenantid AND e.MemberId = a.MemberID
  WHERE a.Tenantid = p_TenantId AND a.EventId > p_EventID AND (p_MemberEnrollmentKey IS NULL OR e.MemberEnrollmentKey = p_MemberEnrollmentKey)
  ORDER BY a.EventId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_MemberProduct_Freeze_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_MemberProduct_Freeze_GetAll_Sync(IN TenantId INT, IN MachineId INT, IN MemberEnrollmentKey VARCHAR(100))
BEGIN
  SELECT f.* FROM Ac_MemberProduct_Freeze f
  WHERE f.tenantId = TenantId AND IF(MemberEnrollmentKey IS NULL, f.EventId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'MemberProduct_Freeze'),
      f.CustomerId IN (SELECT e.MemberId FROM Ac_MemberEnrollment e WHERE e.Tenantid = TenantId AND e.MemberEnrollmentKey = MemberEnrollmentKey))
  ORDER BY f.EventId;
END$$
DELIMITER ;

-- Time stamps the other machines of the tenant wrote since this machine's last sync.
DROP PROCEDURE IF EXISTS Ac_V2_MemberTimeStamp_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE Ac_V2_MemberTimeStamp_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT t.* FROM Ac_MemberTimeStamp t
  WHERE t.TimeStampTenantid = TenantId AND t.MachineId <> MachineId AND t.EventId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'Ac_MemberTimeStamp')
  ORDER BY t.EventId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_UserTimeStamp_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE Ac_V2_UserTimeStamp_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT t.* FROM Ac_UserTimeStamp t
  WHERE t.TimeStampTenantid = TenantId AND t.MachineId <> MachineId AND t.EventId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'Ac_UserTimeStamp')
  ORDER BY t.EventId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_UserShift_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE Ac_V2_UserShift_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT s.* FROM Ac_UserShift s
  WHERE s.CenterID = TenantId AND s.MachineId <> MachineId AND s.EventId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'Ac_UserShift')
  ORDER BY s.EventId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_UserShiftTimeStamp_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE Ac_V2_UserShiftTimeStamp_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT s.*, s.CenterID AS CenterId FROM Ac_UserShiftTimeStamp s
  WHERE s.CenterID = TenantId AND s.MachineId <> MachineId AND s.EventId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'Ac_UserShiftTimeStamp')
  ORDER BY s.EventId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_centralized_USERS_GETALL_SYNC;
DELIMITER $$
CREATE PROCEDURE AC_V2_centralized_USERS_GETALL_SYNC(IN TenantId INT, IN MachineId INT, IN MemberEnrollmentKey VARCHAR(100))
BEGIN
  SELECT u.*, u.EmailId AS Emailid, u.IPSetting AS IPsetting FROM Ac_Users u
  WHERE u.TenantId = TenantId AND IF(MemberEnrollmentKey IS NULL, u.EventId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'AC_Users'),
      u.EmployeeEnrollmentKey = MemberEnrollmentKey)
  ORDER BY u.EventId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_CountryMaster_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_CountryMaster_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT c.* FROM CountryMaster c ORDER BY c.Coma_Id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_StateMaster_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_StateMaster_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT s.* FROM StateMaster s ORDER BY s.Stma_StateCode;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_CityMaster_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_CityMaster_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT c.* FROM CityMaster c ORDER BY c.Cima_CityCode;
END$$
DELIMITER ;

-- The groups the tenant belongs to, with every club in them.
DROP PROCEDURE IF EXISTS AC_V2_ReciprocityTenantGroup_GetByTenantId;
DELIMITER $$
CREATE PROCEDURE AC_V2_ReciprocityTenantGroup_GetByTenantId(IN TenantId INT)
BEGIN
  SELECT g.* FROM AC_ReciprocityTenantGroup g
  WHERE g.ReciprocityId IN (SELECT x.ReciprocityId FROM AC_ReciprocityTenantGroup x WHERE x.TenantId = TenantId);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_ShiftMaster_GetAll_Sync1;
DELIMITER $$
CREATE PROCEDURE AC_V2_ShiftMaster_GetAll_Sync1(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT s.* FROM ShiftMaster s WHERE s.TenantID = TenantId AND s.Status = 1;
END$$
DELIMITER ;

-- Products of the tenant's members updated on a kiosk (days used, status).
DROP PROCEDURE IF EXISTS MemberProduct_Info_update_fromPVM;
DELIMITER $$
CREATE PROCEDURE MemberProduct_Info_update_fromPVM(IN Ac_MemberProductInfo_Type LONGTEXT)
BEGIN
  UPDATE Ac_AccessVerificationCustomer a
  JOIN JSON_TABLE(Ac_MemberProductInfo_Type, '$[*]' COLUMNS (MemberProductInfoId INT PATH '$.MemberProductInfoId',
      UsedDays INT PATH '$.UsedDays', ReciprocityUsedDays INT PATH '$.ReciprocityUsedDays', Status TEXT PATH '$.Status')) j
    ON j.MemberProductInfoId = a.MemberProductInfoId
  SET a.UsedDays = j.UsedDays, a.ReciprocityUsedDays = j.ReciprocityUsedDays, a.Status = j.Status,
      a.Updateddate = NOW(), a.EventId = NEXTVAL(ac_eventid_seq);
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- A member who checks in during a freeze ends it that day; the product's end moves by the freeze days not taken.
DROP PROCEDURE IF EXISTS Ac_UpdateProductFreezingMembership;
DELIMITER $$
CREATE PROCEDURE Ac_UpdateProductFreezingMembership(IN TenantId INT, IN MemberId INT, IN MemberProductInfoId INT, IN ServerDateTime DATETIME)
BEGIN
  DECLARE unused INT DEFAULT 0;
  SELECT IFNULL(MAX(DATEDIFF(f.FreezToDate, ServerDateTime)), 0) INTO unused FROM Ac_MemberProduct_Freeze f
  WHERE f.tenantId = TenantId AND f.CustomerId = MemberId AND f.MemberProductInfoId = MemberProductInfoId
    AND ServerDateTime BETWEEN f.FreezFromDate AND f.FreezToDate;
  UPDATE Ac_MemberProduct_Freeze f SET f.FreezToDate = ServerDateTime, f.Status = 'Closed', f.Updateddate = NOW(), f.EventId = NEXTVAL(ac_eventid_seq)
  WHERE f.tenantId = TenantId AND f.CustomerId = MemberId AND f.MemberProductInfoId = MemberProductInfoId
    AND ServerDateTime BETWEEN f.FreezFromDate AND f.FreezToDate;
  UPDATE Ac_AccessVerificationCustomer a SET a.ValidTo = DATE_SUB(a.ValidTo, INTERVAL unused DAY), a.Status = '1', a.EventId = NEXTVAL(ac_eventid_seq)
  WHERE a.Tenantid = TenantId AND a.MemberID = MemberId AND a.MemberProductInfoId = MemberProductInfoId AND unused > 0;
  SELECT a.ValidTo FROM Ac_AccessVerificationCustomer a
  WHERE a.Tenantid = TenantId AND a.MemberID = MemberId AND a.MemberProductInfoId = MemberProductInfoId;
END$$
DELIMITER ;

-- A future product the member starts using on a kiosk becomes active from ValidFrom to ValidTo.
DROP PROCEDURE IF EXISTS Ac_UpdateFutureinactiveMembership;
DELIMITER $$
CREATE PROCEDURE Ac_UpdateFutureinactiveMembership(IN TenantId INT, IN MemberId INT, IN MemberProductInfoId INT, IN ValidFrom DATETIME, IN ValidTo DATETIME)
BEGIN
  UPDATE Ac_AccessVerificationCustomer a SET a.ValidFrom = ValidFrom, a.ValidTo = ValidTo, a.Status = '1', a.EventId = NEXTVAL(ac_eventid_seq)
  WHERE a.Tenantid = TenantId AND a.MemberID = MemberId AND a.MemberProductInfoId = MemberProductInfoId;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_GetMemberSearchResult;
DELIMITER $$
CREATE PROCEDURE Ac_V2_GetMemberSearchResult(IN TenantId INT, IN SearchBy VARCHAR(50), IN SearchValue VARCHAR(200))
BEGIN
  SELECT e.MemberId AS Memberid, e.MemberName AS Membername, e.MemberEnrollmentKey AS Meco_enrollmentkey, e.MobileNo AS Meco_mobileno,
      e.SecondMobileNo AS Meco_secondmobileno, e.HomeNo AS Meco_homeno, e.OfficeTelNo AS Meco_officeTelNO, e.Email AS Meco_EmailAddress,
      e.Gender AS Meco_Gender, DATE_FORMAT(e.BirthDate, '%Y-%m-%d') AS Birthdate, e.Tenantid AS Centerid, e.MemberImagePath, e.ClientRepName AS Clientrep
  FROM Ac_MemberEnrollment e
  WHERE e.Tenantid = TenantId AND CASE LOWER(SearchBy)
      WHEN 'name' THEN e.MemberName LIKE CONCAT('%', SearchValue, '%')
      WHEN 'mobile' THEN e.MobileNo LIKE CONCAT('%', SearchValue, '%')
      ELSE e.MemberEnrollmentKey = SearchValue END;
END$$
DELIMITER ;

-- Schedules of the tenant booked after the machine's last schedule sync; the booking id is the cursor.
DROP PROCEDURE IF EXISTS AC_V2_Schedule_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_Schedule_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT s.*, s.Xref_ScheduleId AS EventId FROM Schedule s
  WHERE s.TenantId = TenantId AND s.Xref_ScheduleId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'Schedule')
  ORDER BY s.Xref_ScheduleId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_ScheduleXref_Members_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_ScheduleXref_Members_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT x.*, x.ScheduleXref_MemberId AS ID, x.Xref_ScheduleId AS EventId FROM ScheduleXref_Members x
  WHERE x.TenantId = TenantId AND x.Xref_ScheduleId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'Schedule')
  ORDER BY x.Xref_ScheduleId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_ScheduleXref_Users_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_ScheduleXref_Users_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT x.*, x.ScheduleXref_UserId AS ID, x.Xref_ScheduleId AS EventId FROM ScheduleXref_Users x
  WHERE x.TenantId = TenantId AND x.Xref_ScheduleId > fn_Ac_LastSyncEventId(TenantId, MachineId, 'Schedule')
  ORDER BY x.Xref_ScheduleId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_Schedule_Purpose_GetAll_Sync1;
DELIMITER $$
CREATE PROCEDURE AC_V2_Schedule_Purpose_GetAll_Sync1(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT p.PurposeId, p.PurposeName, p.PurposeName AS PurposeDescription, p.PurposeStatus, p.DarkColor, p.LightColor, p.SessionType,
      p.PurposeId AS EventId
  FROM Schedule_Purpose p WHERE p.TenantId = TenantId OR p.TenantId IS NULL;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS AC_V2_Schedule_Room_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_Schedule_Room_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT r.Id, r.TenantId, r.RoomName, CAST(r.Id AS CHAR) AS RoomValue, r.Id AS EventId FROM Schedule_Room r WHERE r.TenantId = TenantId;
END$$
DELIMITER ;

-- The tenant's active staff, who can host schedules.
DROP PROCEDURE IF EXISTS AC_V2_centralized_Schedule_Users_GetAll_Sync;
DELIMITER $$
CREATE PROCEDURE AC_V2_centralized_Schedule_Users_GetAll_Sync(IN TenantId INT, IN MachineId INT)
BEGIN
  SELECT u.UserId, CONCAT_WS(' ', u.FirstName, u.LastName) AS UserName, u.Department AS User_Department, u.Designation AS User_Designation,
      u.EmployeeEnrollmentKey AS User_EmployeeEnrollmentKey, u.EmployeeEnrollmentKey_new AS User_EmployeeEnrollmentKey_new,
      u.Status AS User_Status, 1 AS Can_Take_Appointment, u.EventId
  FROM Ac_Users u WHERE u.TenantId = TenantId AND u.Status = 1;
END$$
DELIMITER ;

-- Status changes of the hosts (ID = ScheduleXref_UserId) and members (ID = ScheduleXref_MemberId) made on a kiosk.
DROP PROCEDURE IF EXISTS Ac_V2_ScheduleXref_Users_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_ScheduleXref_Users_Merge(IN Parameter LONGTEXT)
BEGIN
  UPDATE ScheduleXref_Users x
  JOIN JSON_TABLE(Parameter, '$[*]' COLUMNS (ID BIGINT PATH '$.ID', StatusId INT PATH '$.StatusId', Reason TEXT PATH '$.Reason',
      UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate VARCHAR(30) PATH '$.UpdatedDate', TrackMode VARCHAR(50) PATH '$.TrackMode')) j
    ON j.ID = x.ScheduleXref_UserId
  SET x.StatusId = j.StatusId, x.Reason = j.Reason, x.UpdatedBy = j.UpdatedBy, x.UpdatedDate = IFNULL(NULLIF(j.UpdatedDate, ''), NOW());
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_SchedulXref_Members_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_SchedulXref_Members_Merge(IN Ac_V2_SchedulXref_Members_TVP LONGTEXT)
BEGIN
  UPDATE ScheduleXref_Members x
  JOIN JSON_TABLE(Ac_V2_SchedulXref_Members_TVP, '$[*]' COLUMNS (ID BIGINT PATH '$.ID', StatusId INT PATH '$.StatusId', Reason TEXT PATH '$.Reason',
      UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate VARCHAR(30) PATH '$.UpdatedDate', Used VARCHAR(10) PATH '$.Used',
      TrackMode VARCHAR(50) PATH '$.TrackMode', MachineId VARCHAR(50) PATH '$.MachineId')) j
    ON j.ID = x.ScheduleXref_MemberId
  SET x.StatusId = j.StatusId, x.Reason = j.Reason, x.UpdatedBy = j.UpdatedBy, x.UpdatedDate = IFNULL(NULLIF(j.UpdatedDate, ''), NOW()),
      x.Used = IF(j.Used IN ('true', '1'), 1, 0), x.TrackMode = j.TrackMode, x.MachineId = j.MachineId;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- Schedules changed on a kiosk (XREF_ScheduleId of the booking).
DROP PROCEDURE IF EXISTS Ac_V2_Schedule_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_Schedule_Merge(IN Ac_V2_Schedule_TVP LONGTEXT)
BEGIN
  UPDATE Schedule s
  JOIN JSON_TABLE(Ac_V2_Schedule_TVP, '$[*]' COLUMNS (XREF_ScheduleId BIGINT PATH '$.XREF_ScheduleId', StartDate VARCHAR(30) PATH '$.StartDate',
      EndDate VARCHAR(30) PATH '$.EndDate', Title VARCHAR(500) PATH '$.Title', Comments TEXT PATH '$.Comments', RoomId INT PATH '$.RoomId',
      RoomName VARCHAR(200) PATH '$.RoomName', CancellationReason TEXT PATH '$.CancellationReason', ClassStatus VARCHAR(50) PATH '$.ClassStatus',
      UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate VARCHAR(30) PATH '$.UpdatedDate')) j
    ON j.XREF_ScheduleId = s.Xref_ScheduleId
  SET s.StartDate = IFNULL(NULLIF(j.StartDate, ''), s.StartDate), s.EndDate = IFNULL(NULLIF(j.EndDate, ''), s.EndDate), s.Title = j.Title,
      s.Comments = j.Comments, s.RoomId = j.RoomId, s.RoomName = j.RoomName, s.CancellationReason = j.CancellationReason,
      s.ClassStatus = j.ClassStatus, s.UpdatedBy = j.UpdatedBy, s.UpdatedDate = IFNULL(NULLIF(j.UpdatedDate, ''), NOW());
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- Schedules booked on a kiosk while offline; the kiosk's id (ClientXref_ScheduleId) is kept in guid so that
-- the host and member links sent with them find their schedule.
DROP PROCEDURE IF EXISTS Ac_V2_Schedule_Offline_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_Schedule_Offline_Merge(IN Ac_V2_Schedule_Offline_TVP LONGTEXT)
BEGIN
  INSERT INTO Schedule (HostUserId, PurposeId, PurposeName, StartDate, EndDate, IsSchedule, CreatedDate, CreatedBy, Comments, CompanyId,
      IsMember, TenantId, TenantName, guid, Title, RoomId, RoomName, TrackMode, MachineId, RecordType, ClassStatus)
  SELECT j.HostUserId, j.PurposeId, j.PurposeName, NULLIF(j.StartDate, ''), NULLIF(j.EndDate, ''), IF(j.IsSchedule IN ('true', '1'), 1, 0),
      IFNULL(NULLIF(j.CreatedDate, ''), NOW()), j.CreatedBy, j.Comments, j.CompanyId, IF(j.IsMember IN ('true', '1'), 1, 0), j.TenantId,
      j.TenantName, CONCAT('kiosk-', j.MachineId, '-', j.ClientXref_ScheduleId), j.Title, j.RoomId, j.RoomName, j.TrackMode, j.MachineId,
      j.RecordType, j.ClassStatus
  FROM JSON_TABLE(Ac_V2_Schedule_Offline_TVP, '$[*]' COLUMNS (ClientXref_ScheduleId BIGINT PATH '$.ClientXref_ScheduleId',
      HostUserId INT PATH '$.HostUserId', PurposeId INT PATH '$.PurposeId', PurposeName VARCHAR(200) PATH '$.PurposeName',
      StartDate VARCHAR(30) PATH '$.StartDate', EndDate VARCHAR(30) PATH '$.EndDate', IsSchedule VARCHAR(10) PATH '$.IsSchedule',
      CreatedDate VARCHAR(30) PATH '$.CreatedDate', CreatedBy INT PATH '$.CreatedBy', Comments TEXT PATH '$.Comments',
      CompanyId INT PATH '$.CompanyId', IsMember VARCHAR(10) PATH '$.IsMember', TenantId INT PATH '$.TenantId',
      TenantName VARCHAR(200) PATH '$.TenantName', Title VARCHAR(500) PATH '$.Title', RoomId INT PATH '$.RoomId',
      RoomName VARCHAR(200) PATH '$.RoomName', TrackMode VARCHAR(50) PATH '$.TrackMode', MachineId VARCHAR(50) PATH '$.MachineId',
      RecordType VARCHAR(50) PATH '$.RecordType', ClassStatus VARCHAR(50) PATH '$.ClassStatus')) j
  WHERE j.ClientXref_ScheduleId IS NOT NULL;
  UPDATE Schedule s SET s.ScheduleId = s.Xref_ScheduleId WHERE s.ScheduleId IS NULL AND s.guid LIKE 'kiosk-%';
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_ScheduleXref_Users_Offline_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_ScheduleXref_Users_Offline_Merge(IN Ac_V2_SchedulexrefUser_Offline_TVP LONGTEXT)
BEGIN
  INSERT INTO ScheduleXref_Users (Xref_ScheduleId, ScheduleId, UserId, StartDate, EndDate, PurposeId, PurposeName, TenantId, TenantName,
      IsSchedule, StatusId, UpdatedBy, UpdatedDate, Reason)
  SELECT s.Xref_ScheduleId, s.ScheduleId, j.UserId, NULLIF(j.StartDate, ''), NULLIF(j.EndDate, ''), j.PurposeId, j.PurposeName, j.TenantId,
      j.TenantName, IF(j.IsSchedule IN ('true', '1'), 1, 0), j.StatusId, j.UpdatedBy, IFNULL(NULLIF(j.UpdatedDate, ''), NOW()), j.Reason
  FROM JSON_TABLE(Ac_V2_SchedulexrefUser_Offline_TVP, '$[*]' COLUMNS (ClientXref_ScheduleId BIGINT PATH '$.ClientXref_ScheduleId',
      MachineId VARCHAR(50) PATH '$.MachineId', UserId INT PATH '$.UserId', StartDate VARCHAR(30) PATH '$.StartDate',
      EndDate VARCHAR(30) PATH '$.EndDate', PurposeId INT PATH '$.PurposeId', PurposeName VARCHAR(200) PATH '$.PurposeName',
      TenantId INT PATH '$.TenantId', TenantName VARCHAR(200) PATH '$.TenantName', IsSchedule VARCHAR(10) PATH '$.IsSchedule',
      StatusId INT PATH '$.StatusId', UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate VARCHAR(30) PATH '$.UpdatedDate', Reason TEXT PATH '$.Reason')) j
  JOIN Schedule s ON s.guid = CONCAT('kiosk-', j.MachineId, '-', j.ClientXref_ScheduleId);
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Ac_V2_SchedulXref_Members_Offline_Merge;
DELIMITER $$
CREATE PROCEDURE Ac_V2_SchedulXref_Members_Offline_Merge(IN Ac_V2_SchedulexrefMember_Offline_TVP LONGTEXT)
BEGIN
  INSERT INTO ScheduleXref_Members (Xref_ScheduleId, ScheduleId, MemberId, StartDate, EndDate, PurposeId, PurposeName, TenantId, TenantName,
      StatusId, UpdatedBy, UpdatedDate, Reason, MemberProductInfoId, Used, IsLatest, TrackMode, MachineId)
  SELECT s.Xref_ScheduleId, s.ScheduleId, j.MemberId, NULLIF(j.StartDate, ''), NULLIF(j.EndDate, ''), j.PurposeId, j.PurposeName, j.TenantId,
      j.TenantName, j.StatusId, j.UpdatedBy, IFNULL(NULLIF(j.UpdatedDate, ''), NOW()), j.Reason, j.MemberProductInfoId,
      IF(j.Used IN ('true', '1'), 1, 0), 1, j.TrackMode, j.MachineId
  FROM JSON_TABLE(Ac_V2_SchedulexrefMember_Offline_TVP, '$[*]' COLUMNS (ClientXref_ScheduleId BIGINT PATH '$.ClientXref_ScheduleId',
      MachineId VARCHAR(50) PATH '$.MachineId', MemberId INT PATH '$.MemberId', StartDate VARCHAR(30) PATH '$.StartDate',
      EndDate VARCHAR(30) PATH '$.EndDate', PurposeId INT PATH '$.PurposeId', PurposeName VARCHAR(200) PATH '$.PurposeName',
      TenantId INT PATH '$.TenantId', TenantName VARCHAR(200) PATH '$.TenantName', StatusId INT PATH '$.StatusId',
      UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate VARCHAR(30) PATH '$.UpdatedDate', Reason TEXT PATH '$.Reason',
      MemberProductInfoId INT PATH '$.MemberProductInfoId', Used VARCHAR(10) PATH '$.Used', TrackMode VARCHAR(50) PATH '$.TrackMode')) j
  JOIN Schedule s ON s.guid = CONCAT('kiosk-', j.MachineId, '-', j.ClientXref_ScheduleId);
  SELECT ROW_COUNT();
END$$
DELIMITER ;
