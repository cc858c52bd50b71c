-- Procedures of 009's AldeRix.VelneVik.ScheduleDAL (and the ones 006's ScheduleBLL calls by name).
-- Parameters carry the names the code gives them; columns are read through table aliases.

DROP PROCEDURE IF EXISTS Schedule_Insert;
DELIMITER $$
CREATE PROCEDURE Schedule_Insert(
  IN ScheduleId BIGINT, IN HostUserId INT, IN PurposeId INT, IN PurposeName VARCHAR(200),
  IN StartDate DATETIME, IN EndDate DATETIME, IN IsSchedule TINYINT, IN CreatedDate DATETIME,
  IN UpdatedDate DATETIME, IN CreatedBy INT, IN UpdatedBy INT, IN IsAllDay TINYINT, IN Comments VARCHAR(2000),
  IN CompanyId INT, IN IsMember TINYINT, IN TenantId INT, IN TenantName VARCHAR(200), IN ParentId BIGINT,
  IN guid VARCHAR(100), IN Title VARCHAR(500), IN CancellationReason VARCHAR(1000), IN RoomId INT,
  IN RoomName VARCHAR(200), IN TrackMode VARCHAR(50), IN MachineId VARCHAR(50), IN MachineTime DATETIME,
  IN ServerTime DATETIME, IN TimeType VARCHAR(50), IN MachineTimeVerifiedby INT, IN VerifiedTime DATETIME,
  IN VerifiedComments VARCHAR(1000), IN ClassSubtype VARCHAR(100), IN ClassSubId INT, IN Description VARCHAR(2000),
  IN vGuid VARCHAR(100), IN MAXCapacity SMALLINT, IN MAXWaitList SMALLINT, IN RecordType VARCHAR(50),
  IN IsRecurring TINYINT, IN SessionNature VARCHAR(100), IN ClassStatus VARCHAR(50),
  IN CommisionCalculationMode VARCHAR(50))
BEGIN
  INSERT INTO Schedule (ScheduleId, HostUserId, PurposeId, PurposeName, StartDate, EndDate, IsSchedule, CreatedDate,
    UpdatedDate, CreatedBy, UpdatedBy, IsAllDay, Comments, CompanyId, IsMember, TenantId, TenantName, ParentId, guid,
    Title, CancellationReason, RoomId, RoomName, TrackMode, MachineId, MachineTime, ServerTime, TimeType,
    MachineTimeVerifiedby, VerifiedTime, VerifiedComments, ClassSubtype, ClassSubId, Description, vGuid, MAXCapacity,
    MAXWaitList, RecordType, IsRecurring, SessionNature, ClassStatus, CommisionCalculationMode)
  VALUES (IF(ScheduleId > 0, ScheduleId, NULL), HostUserId, PurposeId, PurposeName, StartDate, EndDate, IsSchedule,
    CreatedDate, UpdatedDate, CreatedBy, UpdatedBy, IsAllDay, Comments, CompanyId, IsMember, TenantId, TenantName,
    ParentId, guid, Title, CancellationReason, RoomId, RoomName, TrackMode, MachineId, MachineTime, ServerTime, TimeType,
    MachineTimeVerifiedby, VerifiedTime, VerifiedComments, ClassSubtype, ClassSubId, Description, vGuid, MAXCapacity,
    MAXWaitList, RecordType, IFNULL(IsRecurring, 0), SessionNature, ClassStatus, CommisionCalculationMode);
  SET @newxref = LAST_INSERT_ID();
  -- A new schedule (ScheduleId -1) is known by the id of its first occurrence.
  UPDATE Schedule s SET s.ScheduleId = @newxref WHERE s.Xref_ScheduleId = @newxref AND s.ScheduleId IS NULL;
  SELECT s.Xref_ScheduleId AS Xref_ScheduleID, s.ScheduleId FROM Schedule s WHERE s.Xref_ScheduleId = @newxref;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Update;
DELIMITER $$
CREATE PROCEDURE Schedule_Update(
  IN Xref_ScheduleId BIGINT, IN ScheduleId BIGINT, IN HostUserId INT, IN PurposeId INT, IN PurposeName VARCHAR(200),
  IN StartDate DATETIME, IN EndDate DATETIME, IN IsSchedule TINYINT, IN UpdatedDate DATETIME, IN UpdatedBy INT,
  IN IsAllDay TINYINT, IN Comments VARCHAR(2000), IN CompanyId INT, IN IsMember TINYINT, IN TenantId INT,
  IN TenantName VARCHAR(200), IN ParentId BIGINT, IN guid VARCHAR(100), IN Title VARCHAR(500),
  IN CancellationReason VARCHAR(1000), IN RoomId INT, IN RoomName VARCHAR(200), IN TrackMode VARCHAR(50),
  IN MachineId VARCHAR(50), IN MachineTime DATETIME, IN ServerTime DATETIME, IN TimeType VARCHAR(50),
  IN MachineTimeVerifiedby INT, IN VerifiedTime DATETIME, IN VerifiedComments VARCHAR(1000),
  IN ClassSubtype VARCHAR(100), IN ClassSubId INT, IN Description VARCHAR(2000), IN vGuid VARCHAR(100),
  IN MAXCapacity SMALLINT, IN MAXWaitList SMALLINT, IN RecordType VARCHAR(50), IN IsRecurring TINYINT,
  IN SessionNature VARCHAR(100), IN ClassStatus VARCHAR(50), IN CommisionCalculationMode VARCHAR(50))
BEGIN
  INSERT INTO Schedule_History (Xref_ScheduleId, ScheduleId, HostUserId, PurposeId, PurposeName, StartDate, EndDate,
    IsSchedule, CreatedDate, UpdatedDate, CreatedBy, UpdatedBy, IsAllDay, Comments, CompanyId, IsMember, TenantId,
    TenantName, ParentId, guid, CancellationReason, RoomId, RoomName, ClassStatus, Description, ClassSubtype,
    MAXCapacity, MAXWaitList, SessionNature, CommisionCalculationMode)
  SELECT s.Xref_ScheduleId, s.ScheduleId, s.HostUserId, s.PurposeId, s.PurposeName, s.StartDate, s.EndDate, s.IsSchedule,
    s.CreatedDate, s.UpdatedDate, s.CreatedBy, s.UpdatedBy, s.IsAllDay, s.Comments, s.CompanyId, s.IsMember, s.TenantId,
    s.TenantName, s.ParentId, s.guid, s.CancellationReason, s.RoomId, s.RoomName, s.ClassStatus, s.Description,
    s.ClassSubtype, s.MAXCapacity, s.MAXWaitList, s.SessionNature, s.CommisionCalculationMode
  FROM Schedule s WHERE s.Xref_ScheduleId = Xref_ScheduleId;
  UPDATE Schedule s SET s.HostUserId = HostUserId, s.PurposeId = PurposeId, s.PurposeName = PurposeName,
    s.StartDate = StartDate, s.EndDate = EndDate, s.IsSchedule = IsSchedule, s.UpdatedDate = UpdatedDate,
    s.UpdatedBy = UpdatedBy, s.IsAllDay = IsAllDay, s.Comments = Comments, s.CompanyId = CompanyId,
    s.IsMember = IsMember, s.TenantId = TenantId, s.TenantName = TenantName, s.ParentId = ParentId, s.guid = guid,
    s.Title = Title, s.CancellationReason = CancellationReason, s.RoomId = RoomId, s.RoomName = RoomName,
    s.TrackMode = TrackMode, s.MachineId = MachineId, s.MachineTime = MachineTime, s.ServerTime = ServerTime,
    s.TimeType = TimeType, s.MachineTimeVerifiedby = MachineTimeVerifiedby, s.VerifiedTime = VerifiedTime,
    s.VerifiedComments = VerifiedComments, s.ClassSubtype = ClassSubtype, s.ClassSubId = ClassSubId,
    s.Description = Description, s.vGuid = vGuid, s.MAXCapacity = MAXCapacity, s.MAXWaitList = MAXWaitList,
    s.RecordType = RecordType, s.IsRecurring = IFNULL(IsRecurring, 0), s.SessionNature = SessionNature,
    s.ClassStatus = ClassStatus, s.CommisionCalculationMode = CommisionCalculationMode
  WHERE s.Xref_ScheduleId = Xref_ScheduleId;
  SELECT Xref_ScheduleId;
END$$
DELIMITER ;

-- Host rows of schedule occurrences, sent as a JSON array of ScheduleBLL's row objects; a row without its
-- occurrence id (a recurring series) is matched to the occurrence of its series (vGuid) that starts then.
DROP PROCEDURE IF EXISTS ScheduleXRef_Users_Insert;
DELIMITER $$
CREATE PROCEDURE ScheduleXRef_Users_Insert(IN ScheduleId BIGINT, IN data LONGTEXT)
BEGIN
  INSERT INTO ScheduleXref_Users (Xref_ScheduleId, ScheduleId, UserId, StartDate, EndDate, PurposeId, PurposeName,
    TenantId, TenantName, IsSchedule, StatusId, UpdatedBy, UpdatedDate, Reason, MachineTime, ServerTime, TimeType,
    MachineTimeVerifiedby, VerifiedTime, VerifiedComments, ClassSubtype, ClassSubId, Description, vGuid, MAXCapacity,
    MAXWaitList, RecordType, IsRecurring, SessionNature, Device, Mobile, Web, `Before`, ClassStatus)
  SELECT IFNULL(NULLIF(j.Xref_ScheduleId, 0), (SELECT o.Xref_ScheduleId FROM Schedule o WHERE o.vGuid = j.vGuid AND o.StartDate = j.StartDate LIMIT 1)),
    IFNULL(IFNULL(NULLIF(j.ScheduleId, 0), ScheduleId), (SELECT o.ScheduleId FROM Schedule o WHERE o.vGuid = j.vGuid LIMIT 1)), j.UserId, j.StartDate, j.EndDate, j.PurposeId,
    j.PurposeName, j.TenantId, j.TenantName, j.IsSchedule, j.StatusId, j.UpdatedBy, j.UpdatedDate, j.Reason,
    j.MachineTime, j.ServerTime, j.TimeType, j.MachineTimeVerifiedby, j.VerifiedTime, j.VerifiedComments,
    j.ClassSubtype, j.ClassSubId, j.Description, j.vGuid, j.MAXCapacity, j.MAXWaitList, j.RecordType,
    IFNULL(j.IsRecurring, 0), j.SessionNature, j.Device, j.Mobile, j.Web, j.Bef, j.ClassStatus
  FROM JSON_TABLE(data, '$[*]' COLUMNS (
    Xref_ScheduleId BIGINT PATH '$.Xref_ScheduleId', ScheduleId BIGINT PATH '$.ScheduleId',
    UserId INT PATH '$.UserId', StartDate DATETIME PATH '$.StartDate', EndDate DATETIME PATH '$.EndDate',
    PurposeId INT PATH '$.PurposeId', PurposeName VARCHAR(200) PATH '$.PurposeName', TenantId INT PATH '$.TenantId',
    TenantName VARCHAR(200) PATH '$.TenantName', IsSchedule INT PATH '$.IsSchedule', StatusId SMALLINT PATH '$.StatusId',
    UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate DATETIME PATH '$.UpdatedDate', Reason VARCHAR(1000) PATH '$.Reason',
    MachineTime DATETIME PATH '$.MachineTime', ServerTime DATETIME PATH '$.ServerTime', TimeType VARCHAR(50) PATH '$.TimeType',
    MachineTimeVerifiedby INT PATH '$.MachineTimeVerifiedby', VerifiedTime DATETIME PATH '$.VerifiedTime',
    VerifiedComments VARCHAR(1000) PATH '$.VerifiedComments', ClassSubtype VARCHAR(100) PATH '$.ClassSubtype',
    ClassSubId INT PATH '$.ClassSubId', Description VARCHAR(2000) PATH '$.Description', vGuid VARCHAR(100) PATH '$.vGuid',
    MAXCapacity SMALLINT PATH '$.MAXCapacity', MAXWaitList SMALLINT PATH '$.MAXWaitList', RecordType VARCHAR(50) PATH '$.RecordType',
    IsRecurring INT PATH '$.IsRecurring', SessionNature VARCHAR(100) PATH '$.SessionNature', Device INT PATH '$.Device',
    Mobile INT PATH '$.Mobile', Web INT PATH '$.Web', Bef INT PATH '$.Before', ClassStatus VARCHAR(50) PATH '$.ClassStatus')) j;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- Replaces the host rows of one occurrence with the rows sent.
DROP PROCEDURE IF EXISTS ScheduleXref_Users_Update;
DELIMITER $$
CREATE PROCEDURE ScheduleXref_Users_Update(IN ScheduleId BIGINT, IN Xref_ScheduleId BIGINT, IN data LONGTEXT)
BEGIN
  DELETE FROM ScheduleXref_Users WHERE ScheduleXref_Users.Xref_ScheduleId = Xref_ScheduleId;
  CALL ScheduleXRef_Users_Insert(ScheduleId, data);
END$$
DELIMITER ;

-- Member rows of one schedule occurrence, sent as a JSON array of ScheduleBLL's row objects.
DROP PROCEDURE IF EXISTS ScheduleXref_Members_Insert;
DELIMITER $$
CREATE PROCEDURE ScheduleXref_Members_Insert(IN ScheduleId BIGINT, IN data LONGTEXT)
BEGIN
  INSERT INTO ScheduleXref_Members (Xref_ScheduleId, ScheduleId, MemberId, StartDate, EndDate, PurposeId, PurposeName,
    TenantId, TenantName, StatusId, UpdatedBy, UpdatedDate, Reason, MemberProductInfoId, UnChargeablenoShow, Used,
    TotalUsed, TotalBooked, TotalNoShow, IsLatest, Commission, TrackMode, MachineId, AttendanceType, MachineTime,
    ServerTime, TimeType, MachineTimeVerifiedby, VerifiedTime, VerifiedComments, ClassSubtype, ClassSubId, Description,
    vGuid, MAXCapacity, MAXWaitList, RecordType, IsRecurring, SessionNature, ClassStatus)
  SELECT IFNULL(NULLIF(j.Xref_ScheduleId, 0), (SELECT o.Xref_ScheduleId FROM Schedule o WHERE o.vGuid = j.vGuid AND o.StartDate = j.StartDate LIMIT 1)),
    IFNULL(IFNULL(NULLIF(j.ScheduleId, 0), ScheduleId), (SELECT o.ScheduleId FROM Schedule o WHERE o.vGuid = j.vGuid LIMIT 1)), j.MemberId, j.StartDate, j.EndDate, j.PurposeId,
    j.PurposeName, j.TenantId, j.TenantName, j.StatusId, j.UpdatedBy, j.UpdatedDate, j.Reason, j.MemberProductInfoId,
    j.UnChargeablenoShow, j.Used, j.TotalUsed, j.TotalBooked, j.TotalNoShow, j.IsLatest, j.Commission, j.TrackMode,
    j.MachineId, j.AttendanceType, j.MachineTime, j.ServerTime, j.TimeType, j.MachineTimeVerifiedby, j.VerifiedTime,
    j.VerifiedComments, j.ClassSubtype, j.ClassSubId, j.Description, j.vGuid, j.MAXCapacity, j.MAXWaitList,
    j.RecordType, IFNULL(j.IsRecurring, 0), j.SessionNature, j.ClassStatus
  FROM JSON_TABLE(data, '$[*]' COLUMNS (
    Xref_ScheduleId BIGINT PATH '$.Xref_ScheduleId', ScheduleId BIGINT PATH '$.ScheduleId', MemberId INT PATH '$.MemberId',
    StartDate DATETIME PATH '$.StartDate', EndDate DATETIME PATH '$.EndDate', PurposeId INT PATH '$.PurposeId',
    PurposeName VARCHAR(200) PATH '$.PurposeName', TenantId INT PATH '$.TenantId', TenantName VARCHAR(200) PATH '$.TenantName',
    StatusId SMALLINT PATH '$.StatusId', UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate DATETIME PATH '$.UpdatedDate',
    Reason VARCHAR(1000) PATH '$.Reason', MemberProductInfoId INT PATH '$.MemberProductInfoId',
    UnChargeablenoShow SMALLINT PATH '$.UnChargeablenoShow', Used INT PATH '$.Used', TotalUsed SMALLINT PATH '$.TotalUsed',
    TotalBooked SMALLINT PATH '$.TotalBooked', TotalNoShow SMALLINT PATH '$.TotalNoShow', IsLatest INT PATH '$.IsLatest',
    Commission INT PATH '$.Commission', TrackMode VARCHAR(50) PATH '$.TrackMode', MachineId VARCHAR(50) PATH '$.MachineId',
    AttendanceType VARCHAR(50) PATH '$.AttendanceType', MachineTime DATETIME PATH '$.MachineTime',
    ServerTime DATETIME PATH '$.ServerTime', TimeType VARCHAR(50) PATH '$.TimeType',
    MachineTimeVerifiedby INT PATH '$.MachineTimeVerifiedby', VerifiedTime DATETIME PATH '$.VerifiedTime',
    VerifiedComments VARCHAR(1000) PATH '$.VerifiedComments', ClassSubtype VARCHAR(100) PATH '$.ClassSubtype',
    ClassSubId INT PATH '$.ClassSubId', Description VARCHAR(2000) PATH '$.Description', vGuid VARCHAR(100) PATH '$.vGuid',
    MAXCapacity SMALLINT PATH '$.MAXCapacity', MAXWaitList SMALLINT PATH '$.MAXWaitList', RecordType VARCHAR(50) PATH '$.RecordType',
    IsRecurring INT PATH '$.IsRecurring', SessionNature VARCHAR(100) PATH '$.SessionNature',
    ClassStatus VARCHAR(50) PATH '$.ClassStatus')) j;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- Replaces the member rows of one occurrence with the rows sent (members left out leave the class).
DROP PROCEDURE IF EXISTS ScheduleXref_Members_Update;
DELIMITER $$
CREATE PROCEDURE ScheduleXref_Members_Update(IN ScheduleId BIGINT, IN Xref_ScheduleId BIGINT, IN data LONGTEXT)
BEGIN
  DELETE FROM ScheduleXref_Members WHERE ScheduleXref_Members.Xref_ScheduleId = Xref_ScheduleId;
  CALL ScheduleXref_Members_Insert(ScheduleId, data);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ScheduleXref_Members_Get_Xref_ScheduleId;
DELIMITER $$
CREATE PROCEDURE ScheduleXref_Members_Get_Xref_ScheduleId(IN Xref_ScheduleId BIGINT)
BEGIN
  SELECT m.* FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = Xref_ScheduleId;
END$$
DELIMITER ;

-- The occurrence with its purpose settings, then its host, then its members.
DROP PROCEDURE IF EXISTS Schedule_GetByXREF_ScheduleId;
DELIMITER $$
CREATE PROCEDURE Schedule_GetByXREF_ScheduleId(IN XREF_ScheduleId BIGINT)
BEGIN
  SELECT s.Xref_ScheduleId, s.ScheduleId, s.HostUserId, s.PurposeId, s.PurposeName, s.StartDate, s.EndDate,
    s.IsSchedule, s.CreatedDate, s.UpdatedDate, s.CreatedBy, s.UpdatedBy, s.IsAllDay, s.Comments, s.CompanyId,
    s.IsMember, s.TenantId, s.TenantName, s.ParentId, s.guid, s.CancellationReason, s.RoomId, s.RoomName,
    p.DarkColor AS Color,
    EXISTS (SELECT 1 FROM Schedule o WHERE o.HostUserId = s.HostUserId AND o.Xref_ScheduleId <> s.Xref_ScheduleId
            AND o.StartDate < s.EndDate AND o.EndDate > s.StartDate AND IFNULL(o.ClassStatus, '') <> 'cancelled') AS IsOverlapping,
    cu.UserName AS CreatedByName, uu.UserName AS UpdatedByName, s.TrackMode, s.MachineId, s.MachineTime, s.ServerTime,
    s.TimeType, s.MachineTimeVerifiedby AS MachineTimeVerifiedBy, s.VerifiedTime, s.VerifiedComments,
    IFNULL(s.ClassSubtype, '') AS ClassSubtype, s.ClassSubId, s.Description, s.vGuid, s.MAXCapacity, s.MAXWaitList,
    s.RecordType, s.IsRecurring, s.SessionNature, s.ClassStatus,
    (SELECT GROUP_CONCAT(m.StatusId ORDER BY m.ScheduleXref_MemberId) FROM ScheduleXref_Members m
      WHERE m.Xref_ScheduleId = s.Xref_ScheduleId) AS MemberStatus,
    s.Repeat_Summary, IFNULL(s.CommisionCalculationMode, p.Commission_calc_mode) AS Commission_calc_mode,
    IFNULL(p.AllowRoomOverlapping, 1) AS AllowRoomOverlapping, IFNULL(p.AllowTrainerOverlapping, 1) AS AllowTrainerOverlapping,
    IFNULL(p.IsClassRoomCompulsory, 0) AS IsClassRoomCompulsory, p.BookingWithDevice, p.BookingWithMobile,
    p.BookingWithWeb, p.BookingMinuteBefore, p.CancelOnOrBefore_Value
  FROM Schedule s
  LEFT JOIN Schedule_Purpose p ON p.PurposeId = s.PurposeId
  LEFT JOIN Users cu ON cu.UserId = s.CreatedBy
  LEFT JOIN Users uu ON uu.UserId = s.UpdatedBy
  WHERE s.Xref_ScheduleId = XREF_ScheduleId;

  SELECT x.Xref_ScheduleId, x.UserId, u.UserName, x.StartDate, x.EndDate, x.PurposeId, x.PurposeName, x.TenantId,
    x.TenantName, x.IsSchedule, x.StatusId, x.UpdatedBy, uu.UserName AS UpdatedByName, x.Reason, u.Department,
    x.Device, x.Mobile, x.Web, x.`Before`
  FROM ScheduleXref_Users x
  LEFT JOIN Users u ON u.UserId = x.UserId
  LEFT JOIN Users uu ON uu.UserId = x.UpdatedBy
  WHERE x.Xref_ScheduleId = XREF_ScheduleId;

  SELECT m.Xref_ScheduleId, m.MemberId, TRIM(CONCAT(IFNULL(mc.meco_FirstName, ''), ' ', IFNULL(mc.meco_LastName, ''))) AS MemberName,
    m.StartDate, m.EndDate, m.PurposeId, m.PurposeName, m.TenantId, m.TenantName, m.StatusId, m.UpdatedBy,
    uu.UserName AS UpdatedByName, m.Reason, m.MemberProductInfoId, NULL AS ClientRep, NULL AS ClientRepId, m.TrackMode,
    m.AttendanceType, mc.meco_tenantId <> m.TenantId AS ExtMember, uu.Department AS dept, uu.user_emailid,
    uu.user_MobileNo, NULL AS UserBirthDate, NULL AS UserImagePath, NULL AS clienttype, NULL AS birthdate,
    NULL AS ShowBirthdayIcon, NULL AS RegId, NULL AS meco_officeTelNO, NULL AS Meco_homeno,
    mc.meco_MobileNo AS meco_mobileno, NULL AS meco_secondmobileno, NULL AS Meco_EmailAddress, NULL AS meco_Gender,
    NULL AS MemberImagePath, NULL AS Age, NULL AS meco_enrollmentkey, NULL AS meco_enrollmentkey_New,
    mc.meco_tenantId AS centerid, t.tent_Location, t.tent_TenantName AS centername
  FROM ScheduleXref_Members m
  LEFT JOIN gym_memberCommon mc ON mc.meco_Commonid = m.MemberId
  LEFT JOIN tenant t ON t.tent_tenantId = mc.meco_tenantId
  LEFT JOIN Users uu ON uu.UserId = m.UpdatedBy
  WHERE m.Xref_ScheduleId = XREF_ScheduleId
  ORDER BY m.ScheduleXref_MemberId;
END$$
DELIMITER ;

-- Whether the host already has another (not cancelled) schedule in the time span.
DROP PROCEDURE IF EXISTS Schedule_IsOverLapping;
DELIMITER $$
CREATE PROCEDURE Schedule_IsOverLapping(IN ScheduleId BIGINT, IN HostUserId INT, IN StartDate DATETIME,
  IN EndDate DATETIME, IN IsSchedule TINYINT)
BEGIN
  SELECT EXISTS (SELECT 1 FROM Schedule s
    WHERE s.HostUserId = HostUserId AND IFNULL(s.ScheduleId, 0) <> IFNULL(ScheduleId, -1)
      AND s.StartDate < EndDate AND s.EndDate > StartDate
      AND IFNULL(s.ClassStatus, '') <> 'cancelled') AS IsOverLapping;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetUserDetails_WithAccessTemplatesRights_ByTenantId;
DELIMITER $$
CREATE PROCEDURE GetUserDetails_WithAccessTemplatesRights_ByTenantId(IN userId INT, IN tenantid INT)
BEGIN
  SELECT u.UserId, u.UserName, u.User_Logon, u.CompanyId, t.TenantId, t.User_appointmentsrights,
    t.CreateEditBackDatedAppointments, t.ChangeStatusOfNoShow, t.CantakeAppointment, t.DisallowManualStatusUpdate,
    t.canusercancel_class, t.canusercreateedit_class, t.canusereditmaxbook_and_wait, t.canuserupdateclass_status, t.Canthisusereditclientprofilepage
  FROM Users u JOIN UserAccessTemplate t ON t.UserId = u.UserId
  WHERE u.UserId = userId AND t.TenantId = tenantid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_IsManualStatusUpdateDisallowed;
DELIMITER $$
CREATE PROCEDURE Schedule_IsManualStatusUpdateDisallowed(IN PurposeId BIGINT)
BEGIN
  SELECT IFNULL((SELECT p.DisallowManualStatusUpdate FROM Schedule_Purpose p WHERE p.PurposeId = PurposeId), 0);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Purpose_GetByXref_ScheduleId;
DELIMITER $$
CREATE PROCEDURE Schedule_Purpose_GetByXref_ScheduleId(IN XREF_ScheduleId BIGINT)
BEGIN
  SELECT p.PurposeId, p.PurposeName, p.PurposeType, p.SessionType, p.AllowDelayPaymentCreation,
    p.DisallowManualStatusUpdate, p.MemberBaseProductRequired, p.Commission, p.MaxCapacity, p.MaxWaitList
  FROM Schedule s JOIN Schedule_Purpose p ON p.PurposeId = s.PurposeId
  WHERE s.Xref_ScheduleId = XREF_ScheduleId;
END$$
DELIMITER ;

-- The member's product for the purpose of the occurrence, and whether the purpose needs one.
DROP PROCEDURE IF EXISTS Schedule_BaseMembership_GetAll;
DELIMITER $$
CREATE PROCEDURE Schedule_BaseMembership_GetAll(IN XREF_ScheduleId BIGINT, IN MemberId INT)
BEGIN
  SELECT IFNULL(a.MemberProductInfoId, 0) AS MemberProductInfoid,
    IFNULL(p.MemberBaseProductRequired, 0) AND a.ProductType = 1 AS BaseProductType1,
    IFNULL(p.MemberBaseProductRequired, 0) AND a.ProductType = 2 AS BaseProductType2,
    IFNULL(p.MemberBaseProductRequired, 0) AND a.ProductType = 3 AS BaseProductType3
  FROM Schedule s
  JOIN Schedule_Purpose p ON p.PurposeId = s.PurposeId
  LEFT JOIN ServiceSeanceAllocation a ON a.MemberId = MemberId AND a.PurposeId = s.PurposeId
  WHERE s.Xref_ScheduleId = XREF_ScheduleId AND p.MemberBaseProductRequired = 1;
END$$
DELIMITER ;

-- The booking being changed: its purpose kind, time, host and the session counts of its product.
DROP PROCEDURE IF EXISTS Schedule_ValidateAppointmentUpdate;
DELIMITER $$
CREATE PROCEDURE Schedule_ValidateAppointmentUpdate(IN MemberId INT, IN Xref_ScheduleId BIGINT, IN Tenantid INT,
  IN Param_OldAppointmentStatus TINYINT, IN Param_NewAppointmentStatus TINYINT)
BEGIN
  SELECT IFNULL(p.PurposeType, 'unpaid') AS PurposeType, IFNULL(t.tent_Timezone, 'UTC') AS timezone, s.StartDate,
    IFNULL(s.HostUserId, 0) AS AppointmentWith, IFNULL(m.Used, 0) AS used,
    IFNULL(a.UnChargeablenoShow, IFNULL(m.UnChargeablenoShow, 0)) AS UnChargeablenoShow,
    IFNULL(a.TotalUsed, IFNULL(m.TotalUsed, 0)) AS TotalUsed, IFNULL(a.TotalBooked, IFNULL(m.TotalBooked, 0)) AS TotalBooked,
    IFNULL(a.TotalNoShow, IFNULL(m.TotalNoShow, 0)) AS TotalNoShow, a.ProductStatus AS MemberProductStatus,
    s.PurposeId AS Purposeid, IFNULL(m.Commission, 0) AS Commission, 0 AS OtherSchedulXref_MemberidUpdate
  FROM ScheduleXref_Members m
  JOIN Schedule s ON s.Xref_ScheduleId = m.Xref_ScheduleId
  LEFT JOIN Schedule_Purpose p ON p.PurposeId = s.PurposeId
  LEFT JOIN tenant t ON t.tent_tenantId = s.TenantId
  LEFT JOIN ServiceSeanceAllocation a ON a.MemberProductInfoId = m.MemberProductInfoId
  WHERE m.Xref_ScheduleId = Xref_ScheduleId AND m.MemberId = MemberId AND m.StatusId = Param_OldAppointmentStatus;
END$$
DELIMITER ;

-- The member's products that give sessions of the purpose on the appointment's day.
DROP PROCEDURE IF EXISTS Schedule_CanCreateAppointment_New;
DELIMITER $$
CREATE PROCEDURE Schedule_CanCreateAppointment_New(IN MemberId INT, IN Tenantid INT, IN Purposeid INT, IN Appointment DATETIME)
BEGIN
  SELECT a.ProductType AS Producttype, a.MemberProductInfoId AS MemberProductinfoId, a.ProductStatus,
    a.TotalNoofSession, a.UnChargeablenoShow, a.TotalUsed >= a.TotalNoofSession AS Used, a.TotalUsed, a.TotalNoShow,
    a.TotalBooked, IFNULL(a.ProductTypeName, '') AS ProductTypeName, a.FreezeStartDate, a.FreezeEndDate,
    a.ActivationDate, a.ExpiryDate
  FROM ServiceSeanceAllocation a
  WHERE a.MemberId = MemberId AND a.PurposeId = Purposeid AND (Tenantid IS NULL OR IFNULL(a.TenantId, Tenantid) = Tenantid)
    AND (a.ActivationDate IS NULL OR a.ActivationDate <= Appointment)
    AND (a.ExpiryDate IS NULL OR a.ExpiryDate >= DATE(Appointment))
  ORDER BY a.ExpiryDate, a.MemberProductInfoId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Appointment_Updatecharged;
DELIMITER $$
CREATE PROCEDURE Schedule_Appointment_Updatecharged(IN Xref_ScheduleID BIGINT)
BEGIN
  UPDATE ScheduleXref_Members m SET m.Charged = 1 WHERE m.Xref_ScheduleId = Xref_ScheduleID AND m.Charged = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Validate_cancelonbefore_in_minute_setting;
DELIMITER $$
CREATE PROCEDURE Validate_cancelonbefore_in_minute_setting(IN Xref_ScheduleId BIGINT)
BEGIN
  SELECT s.RecordType AS recordtype, s.StartDate AS startdate, IFNULL(p.CancelOnOrBefore_Value, 0) AS cancelonorbefore_minutes
  FROM Schedule s LEFT JOIN Schedule_Purpose p ON p.PurposeId = s.PurposeId
  WHERE s.Xref_ScheduleId = Xref_ScheduleId;
END$$
DELIMITER ;

-- Writes the member's new status in the booking and the session counts of the product it uses.
DROP PROCEDURE IF EXISTS Schedule_MemberAppointmentStatus_Update;
DELIMITER $$
CREATE PROCEDURE Schedule_MemberAppointmentStatus_Update(IN TenantId INT, IN MemberId INT, IN Xref_ScheduleId BIGINT,
  IN StatusId TINYINT, IN UpdatedBy INT, IN UpdatedDate DATETIME, IN Used TINYINT, IN TotalUsed SMALLINT,
  IN TotalBooked SMALLINT, IN TotalNoShow SMALLINT, IN TrackMode VARCHAR(50), IN MachineID VARCHAR(50),
  IN AttendanceType VARCHAR(50), IN Reason VARCHAR(1000), IN MachineTime DATETIME, IN ServerTime DATETIME,
  IN TimeType VARCHAR(50), IN MachineTimeVerifiedby INT, IN VerifiedTime DATETIME, IN VerifiedComments VARCHAR(1000),
  IN ClassSubtype VARCHAR(100), IN ClassSubId INT, IN Description VARCHAR(2000), IN vGuid VARCHAR(100),
  IN MAXCapacity SMALLINT, IN MAXWaitList SMALLINT, IN RecordType VARCHAR(50), IN IsRecurring TINYINT,
  IN SessionNature VARCHAR(100), IN ClassStatus VARCHAR(50), IN iscancelledinrestrictperiods TINYINT)
BEGIN
  UPDATE ScheduleXref_Members m SET m.StatusId = StatusId, m.UpdatedBy = UpdatedBy, m.UpdatedDate = UpdatedDate,
    m.Used = Used, m.TotalUsed = TotalUsed, m.TotalBooked = IFNULL(TotalBooked, m.TotalBooked), m.TotalNoShow = TotalNoShow,
    m.TrackMode = TrackMode, m.MachineId = MachineID, m.AttendanceType = AttendanceType, m.Reason = Reason,
    m.MachineTime = MachineTime, m.ServerTime = ServerTime, m.TimeType = TimeType,
    m.MachineTimeVerifiedby = MachineTimeVerifiedby, m.VerifiedTime = VerifiedTime, m.VerifiedComments = VerifiedComments,
    m.iscancelledinrestrictperiods = IFNULL(iscancelledinrestrictperiods, 0)
  WHERE m.Xref_ScheduleId = Xref_ScheduleId AND m.MemberId = MemberId;
  SET @rows = ROW_COUNT();
  UPDATE ServiceSeanceAllocation a JOIN ScheduleXref_Members m ON m.MemberProductInfoId = a.MemberProductInfoId
  SET a.TotalUsed = TotalUsed, a.TotalBooked = IFNULL(TotalBooked, a.TotalBooked), a.TotalNoShow = TotalNoShow
  WHERE m.Xref_ScheduleId = Xref_ScheduleId AND m.MemberId = MemberId;
  SELECT @rows;
END$$
DELIMITER ;

-- FunUpdateMemberStatus (004 and 006 call it) is in pritanix_billing.sql.

-- The settings of the user's access template on the tenant (companyid is not used to narrow them).
DROP PROCEDURE IF EXISTS userAccessTemplate_getUserSettings;
DELIMITER $$
CREATE PROCEDURE userAccessTemplate_getUserSettings(IN userid INT, IN companyid INT, IN tenantId INT)
BEGIN
  SELECT t.* FROM UserAccessTemplate t WHERE t.UserId = userid AND t.TenantId = tenantId;
END$$
DELIMITER ;

-- The class with its settings and its members and their statuses as comma lists (in booking order).
DROP PROCEDURE IF EXISTS Proc_GetSchedule_MembersCommaSepated;
DELIMITER $$
CREATE PROCEDURE Proc_GetSchedule_MembersCommaSepated(IN XrefScheduleId BIGINT)
BEGIN
  SELECT s.Xref_ScheduleId, s.ScheduleId, IFNULL(s.MAXCapacity, 0) AS MaxCapacity, IFNULL(s.MAXWaitList, 0) AS MaxWaitList,
    IFNULL(s.CommisionCalculationMode, p.Commission_calc_mode) AS CommisionCalculationMode,
    IFNULL(p.AllowRoomOverlapping, 1) AS AllowRoomOverlapping, IFNULL(p.AllowTrainerOverlapping, 1) AS AllowTrainerOverlapping,
    (SELECT GROUP_CONCAT(m.MemberId ORDER BY m.ScheduleXref_MemberId) FROM ScheduleXref_Members m
      WHERE m.Xref_ScheduleId = s.Xref_ScheduleId) AS All_Memberids,
    (SELECT GROUP_CONCAT(m.StatusId ORDER BY m.ScheduleXref_MemberId) FROM ScheduleXref_Members m
      WHERE m.Xref_ScheduleId = s.Xref_ScheduleId) AS All_Statusids
  FROM Schedule s LEFT JOIN Schedule_Purpose p ON p.PurposeId = s.PurposeId
  WHERE s.Xref_ScheduleId = XrefScheduleId;
END$$
DELIMITER ;

-- Bookings of the room, then of the trainer, on the days from StartDate to EndDate (other than xref_ScheduleId).
DROP PROCEDURE IF EXISTS Room_TrainerAvailability;
DELIMITER $$
CREATE PROCEDURE Room_TrainerAvailability(IN StartDate DATETIME, IN EndDate DATETIME, IN Roomid INT, IN HostuserId INT,
  IN TenantId INT, IN xref_ScheduleId BIGINT)
BEGIN
  SELECT s.Xref_ScheduleId, s.StartDate, s.EndDate FROM Schedule s
  WHERE s.RoomId = Roomid AND s.TenantId = TenantId AND s.StartDate < DATE(EndDate) + INTERVAL 1 DAY
    AND s.EndDate >= DATE(StartDate) AND s.Xref_ScheduleId <> IFNULL(xref_ScheduleId, 0)
    AND IFNULL(s.ClassStatus, '') <> 'cancelled';
  SELECT s.Xref_ScheduleId, s.StartDate, s.EndDate FROM Schedule s
  WHERE s.HostUserId = HostuserId AND s.StartDate < DATE(EndDate) + INTERVAL 1 DAY
    AND s.EndDate >= DATE(StartDate) AND s.Xref_ScheduleId <> IFNULL(xref_ScheduleId, 0)
    AND IFNULL(s.ClassStatus, '') <> 'cancelled';
END$$
DELIMITER ;

-- A row when the class keeps its time, room, host and members; then the members to tell of a change.
DROP PROCEDURE IF EXISTS Schedule_Validate_ChangeIn_Class;
DELIMITER $$
CREATE PROCEDURE Schedule_Validate_ChangeIn_Class(IN Xref_ScheduleId BIGINT, IN TenantId INT, IN StartDate DATETIME,
  IN EndDate DATETIME, IN RoomId INT, IN HostUserid INT, IN Memberids TEXT, IN StatusIds TEXT)
BEGIN
  SELECT s.Xref_ScheduleId FROM Schedule s
  WHERE s.Xref_ScheduleId = Xref_ScheduleId AND s.StartDate = StartDate AND s.EndDate = EndDate
    AND IFNULL(s.RoomId, 0) = IFNULL(RoomId, 0) AND s.HostUserId = HostUserid
    AND IFNULL((SELECT GROUP_CONCAT(m.MemberId ORDER BY m.ScheduleXref_MemberId) FROM ScheduleXref_Members m
      WHERE m.Xref_ScheduleId = s.Xref_ScheduleId), '') = IFNULL(Memberids, '')
    AND IFNULL((SELECT GROUP_CONCAT(m.StatusId ORDER BY m.ScheduleXref_MemberId) FROM ScheduleXref_Members m
      WHERE m.Xref_ScheduleId = s.Xref_ScheduleId), '') = IFNULL(StatusIds, '');
  SELECT mc.meco_Commonid AS MemberId, mc.meco_MobileNo AS Mobileno FROM gym_memberCommon mc
  WHERE FIND_IN_SET(mc.meco_Commonid, Memberids) AND mc.meco_MobileNo IS NOT NULL;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Same rows as Schedule_ValidateAppointmentUpdate: the booking being changed and its counts.
DROP PROCEDURE IF EXISTS Schedule_ValidateAppintment;
DELIMITER $$
CREATE PROCEDURE Schedule_ValidateAppintment(IN MemberId INT, IN Xref_ScheduleId BIGINT, IN Tenantid INT,
  IN Param_OldAppointmentStatus TINYINT, IN Param_NewAppointmentStatus TINYINT)
BEGIN
  CALL Schedule_ValidateAppointmentUpdate(MemberId, Xref_ScheduleId, Tenantid, Param_OldAppointmentStatus, Param_NewAppointmentStatus);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_CanCreateAppointment;
DELIMITER $$
CREATE PROCEDURE Schedule_CanCreateAppointment(IN MemberId INT, IN Tenantid INT, IN Purposeid INT, IN Appointment DATETIME)
BEGIN
  CALL Schedule_CanCreateAppointment_New(MemberId, Tenantid, Purposeid, Appointment);
END$$
DELIMITER ;

-- Whether the purpose needs a base product of the member, by product type.
DROP PROCEDURE IF EXISTS Schedule_BaseMembership_GetAll_WCreate;
DELIMITER $$
CREATE PROCEDURE Schedule_BaseMembership_GetAll_WCreate(IN MemberId INT, IN Purposeid INT)
BEGIN
  SELECT IFNULL(a.MemberProductInfoId, 0) AS MemberProductInfoid,
    IFNULL(MAX(a.ProductType = 1), 0) AS BaseProductType1, IFNULL(MAX(a.ProductType = 2), 0) AS BaseProductType2,
    IFNULL(MAX(a.ProductType = 3), 0) AS BaseProductType3
  FROM Schedule_Purpose p
  LEFT JOIN ServiceSeanceAllocation a ON a.MemberId = MemberId AND a.PurposeId = p.PurposeId AND a.ProductStatus = 1
  WHERE p.PurposeId = Purposeid AND p.MemberBaseProductRequired = 1
  GROUP BY p.PurposeId;
END$$
DELIMITER ;

-- Occurrences after this one in the same series.
DROP PROCEDURE IF EXISTS Schedule_GetFollowing;
DELIMITER $$
CREATE PROCEDURE Schedule_GetFollowing(IN XREF_ScheduleId BIGINT)
BEGIN
  SELECT d.*, d.Xref_ScheduleId AS XREF_ScheduleId FROM Schedule_Detail d
  JOIN Schedule c ON c.Xref_ScheduleId = XREF_ScheduleId
  WHERE d.vGuid = c.vGuid AND d.StartDate > c.StartDate
  ORDER BY d.StartDate;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_History_GetByHistoryId;
DELIMITER $$
CREATE PROCEDURE Schedule_History_GetByHistoryId(IN HistoryId BIGINT)
BEGIN
  SELECT h.*, h.Xref_ScheduleId AS XREF_ScheduleId, IFNULL(t.tent_Timezone, 'UTC') AS timezone,
    cu.UserName AS CreatedByName, uu.UserName AS UpdatedByName, h.CommisionCalculationMode AS Commission_calc_mode
  FROM Schedule_History h
  LEFT JOIN tenant t ON t.tent_tenantId = h.TenantId
  LEFT JOIN Users cu ON cu.UserId = h.CreatedBy
  LEFT JOIN Users uu ON uu.UserId = h.UpdatedBy
  WHERE h.HistoryId = HistoryId;
END$$
DELIMITER ;

-- The latest earlier version of the occurrence (the code hands the occurrence id over as HistoryId).
DROP PROCEDURE IF EXISTS Schedule_History_GetByXREF_ScheduleId;
DELIMITER $$
CREATE PROCEDURE Schedule_History_GetByXREF_ScheduleId(IN HistoryId BIGINT)
BEGIN
  SELECT h.*, h.Xref_ScheduleId AS XREF_ScheduleId, IFNULL(t.tent_Timezone, 'UTC') AS timezone,
    cu.UserName AS CreatedByName, uu.UserName AS UpdatedByName
  FROM Schedule_History h
  LEFT JOIN tenant t ON t.tent_tenantId = h.TenantId
  LEFT JOIN Users cu ON cu.UserId = h.CreatedBy
  LEFT JOIN Users uu ON uu.UserId = h.UpdatedBy
  WHERE h.Xref_ScheduleId = HistoryId
  ORDER BY h.HistoryId DESC LIMIT 1;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_History_GetDates;
DELIMITER $$
CREATE PROCEDURE Schedule_History_GetDates(IN ScheduleId BIGINT)
BEGIN
  SELECT h.ScheduleId, h.Xref_ScheduleId, h.HistoryId, h.UpdatedDate FROM Schedule_History h
  WHERE h.ScheduleId = ScheduleId ORDER BY h.HistoryId DESC;
END$$
DELIMITER ;

-- Users of the tenant who take appointments, and the purposes that can be booked.
DROP PROCEDURE IF EXISTS Schedule_Users_ByAppointment;
DELIMITER $$
CREATE PROCEDURE Schedule_Users_ByAppointment(IN TenantId INT, IN CompanyId INT)
BEGIN
  SELECT u.UserId, u.UserName, u.Department FROM Users u JOIN UserAccessTemplate t ON t.UserId = u.UserId
  WHERE t.TenantId = TenantId AND t.CantakeAppointment = 1 AND (CompanyId IS NULL OR u.CompanyId = CompanyId)
  ORDER BY u.UserName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Purpose_ByAppointment;
DELIMITER $$
CREATE PROCEDURE Schedule_Purpose_ByAppointment(IN TenantId INT, IN CompanyId INT)
BEGIN
  SELECT p.PurposeId, p.PurposeName, p.PurposeType, p.DarkColor, p.LightColor FROM Schedule_Purpose p
  WHERE p.PurposeStatus = 1 AND (p.TenantId = TenantId OR (p.TenantId IS NULL AND p.CompanyId = CompanyId))
  ORDER BY p.PurposeName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Purpose_GetByCompanyId;
DELIMITER $$
CREATE PROCEDURE Schedule_Purpose_GetByCompanyId(IN CompanyId INT)
BEGIN
  SELECT p.* FROM Schedule_Purpose p WHERE p.CompanyId = CompanyId ORDER BY p.PurposeName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Purpose_GetByTenantId;
DELIMITER $$
CREATE PROCEDURE Schedule_Purpose_GetByTenantId(IN Tenantid INT)
BEGIN
  SELECT p.*, IF(p.PurposeStatus = 1, 'Active', 'InActive') AS Status, p.ShowOnWeb AS showonweb FROM Schedule_Purpose p
  WHERE p.TenantId = Tenantid OR p.TenantId IS NULL ORDER BY p.PurposeName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Purpose_GetById;
DELIMITER $$
CREATE PROCEDURE Schedule_Purpose_GetById(IN PurposeId INT)
BEGIN
  SELECT p.*, p.MaxCapacity AS MaxCapacity, p.MaxWaitList AS MaxWaitlist FROM Schedule_Purpose p WHERE p.PurposeId = PurposeId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Purpose_GetByPurposeId;
DELIMITER $$
CREATE PROCEDURE Schedule_Purpose_GetByPurposeId(IN PurposeId INT)
BEGIN
  SELECT p.* FROM Schedule_Purpose p WHERE p.PurposeId = PurposeId;
END$$
DELIMITER ;

-- A member's appointments and classes, newest first.
DROP PROCEDURE IF EXISTS Schedule_GetSchedule_ByMember;
DELIMITER $$
CREATE PROCEDURE Schedule_GetSchedule_ByMember(IN MemberId INT, IN Tenantid INT)
BEGIN
  SELECT d.Xref_ScheduleId, d.ScheduleId, d.PurposeId, d.PurposeName, d.StartDate, d.EndDate, d.HostUserId,
    d.HostUserName AS AppointmentWith, d.RoomName, d.RecordType, d.ClassStatus, m.StatusId, d.timezone
  FROM ScheduleXref_Members m JOIN Schedule_Detail d ON d.Xref_ScheduleId = m.Xref_ScheduleId
  WHERE m.MemberId = MemberId AND (Tenantid IS NULL OR d.TenantId = Tenantid)
  ORDER BY d.StartDate DESC;
END$$
DELIMITER ;

-- Members of the tenant for the calendar's member filter.
DROP PROCEDURE IF EXISTS Schedule_Calander_FV_GetMemberList;
DELIMITER $$
CREATE PROCEDURE Schedule_Calander_FV_GetMemberList(IN Tenantid INT)
BEGIN
  SELECT mc.meco_Commonid, TRIM(CONCAT(IFNULL(mc.meco_FirstName, ''), ' ', IFNULL(mc.meco_LastName, ''))) AS FullName
  FROM gym_memberCommon mc WHERE mc.meco_tenantId = Tenantid ORDER BY FullName;
END$$
DELIMITER ;

-- The members of the purpose's last class before CurrentDate.
DROP PROCEDURE IF EXISTS Schedule_lastClass_Members;
DELIMITER $$
CREATE PROCEDURE Schedule_lastClass_Members(IN Tenantid INT, IN PurposeId INT, IN CurrentDate DATETIME)
BEGIN
  SELECT m.MemberId, m.StatusId, s.Xref_ScheduleId, s.StartDate FROM ScheduleXref_Members m
  JOIN Schedule s ON s.Xref_ScheduleId = m.Xref_ScheduleId
  WHERE s.Xref_ScheduleId = (SELECT l.Xref_ScheduleId FROM Schedule l WHERE l.TenantId = Tenantid AND l.PurposeId = PurposeId
                             AND l.RecordType = 'Class' AND l.StartDate < CurrentDate ORDER BY l.StartDate DESC LIMIT 1);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_MemberIconInfo_GetByXREF_ScheduleId;
DELIMITER $$
CREATE PROCEDURE Schedule_MemberIconInfo_GetByXREF_ScheduleId(IN Tenantid INT, IN Xref_ScheduleId BIGINT)
BEGIN
  SELECT m.MemberId, TRIM(CONCAT(IFNULL(mc.meco_FirstName, ''), ' ', IFNULL(mc.meco_LastName, ''))) AS MemberName,
    m.StatusId, mc.meco_tenantId <> Tenantid AS ExtMember, a.ProductStatus, a.TotalNoofSession - a.TotalUsed AS SessionsLeft
  FROM ScheduleXref_Members m
  LEFT JOIN gym_memberCommon mc ON mc.meco_Commonid = m.MemberId
  LEFT JOIN ServiceSeanceAllocation a ON a.MemberProductInfoId = m.MemberProductInfoId
  WHERE m.Xref_ScheduleId = Xref_ScheduleId;
END$$
DELIMITER ;

-- Class report: the clubs the filters leave, then the classes held in them.
DROP PROCEDURE IF EXISTS proc_ClassReport_GetAll_Filter;
DELIMITER $$
CREATE PROCEDURE proc_ClassReport_GetAll_Filter(IN userId INT, IN tenantCity VARCHAR(100), IN accountManager INT,
  IN tenantid INT, IN tenantState VARCHAR(100), IN pageid INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_TenantName, t.tent_City, t.tent_State FROM tenant t
  WHERE (tenantid IS NULL OR tenantid <= 0 OR t.tent_tenantId = tenantid)
    AND (IFNULL(tenantCity, '') = '' OR t.tent_City = tenantCity)
    AND (IFNULL(tenantState, '') = '' OR t.tent_State = tenantState)
    AND (accountManager IS NULL OR accountManager <= 0 OR t.tent_AdminUserId = accountManager)
    AND (userId IS NULL OR EXISTS (SELECT 1 FROM UserAccessTemplate a WHERE a.UserId = userId AND a.TenantId = t.tent_tenantId));
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_ClassReport_GetAll_Data;
DELIMITER $$
CREATE PROCEDURE proc_ClassReport_GetAll_Data(IN tenantid INT, IN fromdate DATETIME, IN todate DATETIME)
BEGIN
  SELECT d.Xref_ScheduleId, d.TenantId, d.TenantName, d.PurposeName, d.StartDate, d.EndDate, d.HostUserName AS Trainer,
    d.RoomName, d.ClassStatus, d.MAXCapacity,
    (SELECT COUNT(*) FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = d.Xref_ScheduleId AND m.StatusId IN (1, 2, 5)) AS Booked,
    (SELECT COUNT(*) FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = d.Xref_ScheduleId AND m.StatusId = 2) AS Attended,
    (SELECT COUNT(*) FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = d.Xref_ScheduleId AND m.StatusId = 6) AS Waitlisted
  FROM Schedule_Detail d
  WHERE d.RecordType = 'Class' AND (tenantid IS NULL OR tenantid <= 0 OR d.TenantId = tenantid)
    AND d.StartDate >= fromdate AND d.StartDate < todate + INTERVAL 1 DAY
  ORDER BY d.StartDate;
END$$
DELIMITER ;

-- The occurrence that has exactly these values, if one exists.
DROP PROCEDURE IF EXISTS Schedule_details_get_all;
DELIMITER $$
CREATE PROCEDURE Schedule_details_get_all(
  IN Xref_ScheduleId BIGINT, IN ScheduleId BIGINT, IN HostUserId INT, IN PurposeId INT, IN PurposeName VARCHAR(200),
  IN StartDate DATETIME, IN EndDate DATETIME, IN IsSchedule TINYINT, IN UpdatedDate DATETIME, IN UpdatedBy INT,
  IN IsAllDay TINYINT, IN Comments VARCHAR(2000), IN CompanyId INT, IN IsMember TINYINT, IN TenantId INT,
  IN TenantName VARCHAR(200), IN ParentId BIGINT, IN guid VARCHAR(100), IN Title VARCHAR(500),
  IN CancellationReason VARCHAR(1000), IN RoomId INT, IN RoomName VARCHAR(200), IN TrackMode VARCHAR(50),
  IN MachineId VARCHAR(50), IN MachineTime DATETIME, IN ServerTime DATETIME, IN TimeType VARCHAR(50),
  IN MachineTimeVerifiedby INT, IN VerifiedTime DATETIME, IN VerifiedComments VARCHAR(1000),
  IN ClassSubtype VARCHAR(100), IN ClassSubId INT, IN Description VARCHAR(2000), IN vGuid VARCHAR(100),
  IN MAXCapacity SMALLINT, IN MAXWaitList SMALLINT, IN RecordType VARCHAR(50), IN IsRecurring TINYINT,
  IN SessionNature VARCHAR(100), IN ClassStatus VARCHAR(50))
BEGIN
  SELECT s.Xref_ScheduleId, s.vGuid FROM Schedule s
  WHERE s.TenantId = TenantId AND s.HostUserId <=> HostUserId AND s.PurposeId <=> PurposeId
    AND s.StartDate = StartDate AND s.EndDate = EndDate AND s.RoomId <=> RoomId AND s.RecordType <=> RecordType
    AND IFNULL(s.ClassStatus, '') <> 'cancelled' AND s.Xref_ScheduleId <> IFNULL(Xref_ScheduleId, 0);
END$$
DELIMITER ;

-- A member of the tenant by contact number or registration id.
DROP PROCEDURE IF EXISTS Schedule_WebAppointment_GetMemberDetails;
DELIMITER $$
CREATE PROCEDURE Schedule_WebAppointment_GetMemberDetails(IN Tenantid INT, IN ContactNo VARCHAR(50), IN Regid VARCHAR(50))
BEGIN
  SELECT mc.meco_Commonid, mc.meco_FirstName, mc.meco_LastName, mc.meco_MobileNo, mc.meco_EmailAddress, mc.meco_RegId
  FROM gym_memberCommon mc
  WHERE mc.meco_tenantId = Tenantid AND (mc.meco_MobileNo = ContactNo OR (IFNULL(Regid, '') <> '' AND mc.meco_RegId = Regid));
END$$
DELIMITER ;

-- A row when the appointment keeps its time, room, host and members; then the members to tell of a change.
DROP PROCEDURE IF EXISTS Schedule_Validate_ChangeIn_Appointment;
DELIMITER $$
CREATE PROCEDURE Schedule_Validate_ChangeIn_Appointment(IN Xref_ScheduleId BIGINT, IN TenantId INT, IN StartDate DATETIME,
  IN EndDate DATETIME, IN RoomId INT, IN HostUserid INT, IN Memberids TEXT, IN StatusIds TEXT)
BEGIN
  CALL Schedule_Validate_ChangeIn_Class(Xref_ScheduleId, TenantId, StartDate, EndDate, RoomId, HostUserid, Memberids, StatusIds);
END$$
DELIMITER ;

-- The trainer who owns the member's sessions of the purpose on the date (else the user himself).
DROP PROCEDURE IF EXISTS dtgetsessionownerDAL;
DELIMITER $$
CREATE PROCEDURE dtgetsessionownerDAL(IN Tenantid INT, IN purposeid INT, IN memberid VARCHAR(50), IN currentDate DATETIME, IN userid INT)
BEGIN
  SELECT IFNULL((SELECT s.HostUserId FROM ScheduleXref_Members m JOIN Schedule s ON s.Xref_ScheduleId = m.Xref_ScheduleId
                 WHERE m.MemberId = memberid AND s.PurposeId = purposeid AND s.TenantId = Tenantid AND s.StartDate <= currentDate
                 ORDER BY s.StartDate DESC LIMIT 1), userid) AS sessionowner;
END$$
DELIMITER ;

-- Appointments of a member in one series (vGuid), and the appointment lists of the mobile API.
DROP PROCEDURE IF EXISTS GetRecurringSchedules;
DELIMITER $$
CREATE PROCEDURE GetRecurringSchedules(IN MemberId INT, IN Tenantid INT, IN vGuid VARCHAR(100))
BEGIN
  SELECT d.Xref_ScheduleId, d.ScheduleId, d.StartDate, d.EndDate, d.PurposeName, d.HostUserName AS AppointmentWith, m.StatusId
  FROM Schedule_Detail d JOIN ScheduleXref_Members m ON m.Xref_ScheduleId = d.Xref_ScheduleId
  WHERE d.vGuid = vGuid AND m.MemberId = MemberId AND d.TenantId = Tenantid ORDER BY d.StartDate;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetSchedulesList;
DELIMITER $$
CREATE PROCEDURE GetSchedulesList(IN tenantId INT, IN checktype VARCHAR(50), IN fromdate DATETIME, IN todate DATETIME,
  IN status VARCHAR(200), IN purpose VARCHAR(200), IN appwith VARCHAR(200), IN used VARCHAR(10), IN room VARCHAR(200),
  IN columnname VARCHAR(100), IN columnvalue VARCHAR(200), IN sessionowner VARCHAR(200), IN billbalance VARCHAR(10),
  IN Trackmode VARCHAR(50), IN attendancetype VARCHAR(50), IN page INT, IN pagesize INT, IN externalbillno VARCHAR(100))
BEGIN
  DECLARE skip INT DEFAULT (GREATEST(IFNULL(page, 1), 1) - 1) * IFNULL(pagesize, 50);
  SELECT d.Xref_ScheduleId, d.ScheduleId, d.RecordType, d.StartDate, d.EndDate, d.PurposeId, d.PurposeName,
    d.HostUserId, d.HostUserName AS AppointmentWith, d.RoomId, d.RoomName, d.ClassStatus, m.MemberId, m.StatusId,
    m.Used, m.TrackMode, m.AttendanceType
  FROM Schedule_Detail d JOIN ScheduleXref_Members m ON m.Xref_ScheduleId = d.Xref_ScheduleId
  WHERE d.TenantId = tenantId AND (fromdate IS NULL OR d.StartDate >= fromdate) AND (todate IS NULL OR d.StartDate < todate + INTERVAL 1 DAY)
    AND (IFNULL(checktype, '') = '' OR d.RecordType = checktype)
    AND (IFNULL(status, '') = '' OR FIND_IN_SET(m.StatusId, status))
    AND (IFNULL(purpose, '') = '' OR FIND_IN_SET(d.PurposeId, purpose))
    AND (IFNULL(appwith, '') = '' OR FIND_IN_SET(d.HostUserId, appwith))
    AND (IFNULL(used, '') = '' OR m.Used = used)
    AND (IFNULL(room, '') = '' OR FIND_IN_SET(d.RoomId, room))
    AND (IFNULL(Trackmode, '') = '' OR m.TrackMode = Trackmode)
    AND (IFNULL(attendancetype, '') = '' OR m.AttendanceType = attendancetype)
  ORDER BY d.StartDate DESC
  LIMIT skip, 1000000;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetSchedulesById;
DELIMITER $$
CREATE PROCEDURE GetSchedulesById(IN Xref_ScheduleId BIGINT, IN recordtype VARCHAR(50))
BEGIN
  SELECT d.* FROM Schedule_Detail d WHERE d.Xref_ScheduleId = Xref_ScheduleId AND (IFNULL(recordtype, '') = '' OR d.RecordType = recordtype);
  SELECT m.* FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = Xref_ScheduleId;
END$$
DELIMITER ;

-- Class status (held, cancelled...): written on the class, its host and member rows.
DROP PROCEDURE IF EXISTS Class_Status_Update;
DELIMITER $$
CREATE PROCEDURE Class_Status_Update(IN TenantId INT, IN Xref_ScheduleId BIGINT, IN ClassStatus VARCHAR(50),
  IN UpdatedBy INT, IN UpdatedDate DATETIME)
BEGIN
  UPDATE Schedule s SET s.ClassStatus = ClassStatus, s.UpdatedBy = UpdatedBy, s.UpdatedDate = UpdatedDate
  WHERE s.Xref_ScheduleId = Xref_ScheduleId AND s.TenantId = TenantId;
  SET @rows = ROW_COUNT();
  UPDATE ScheduleXref_Users x SET x.ClassStatus = ClassStatus WHERE x.Xref_ScheduleId = Xref_ScheduleId;
  UPDATE ScheduleXref_Members m SET m.ClassStatus = ClassStatus WHERE m.Xref_ScheduleId = Xref_ScheduleId;
  SELECT @rows;
END$$
DELIMITER ;

-- Cancelling the class cancels the bookings in it; the ids of the members it had come back.
DROP PROCEDURE IF EXISTS Class_Status_Update_Cancelled;
DELIMITER $$
CREATE PROCEDURE Class_Status_Update_Cancelled(IN TenantId INT, IN Xref_ScheduleId BIGINT, IN ClassStatus VARCHAR(50),
  IN UpdatedBy INT, IN UpdatedDate DATETIME)
BEGIN
  SET @members = (SELECT GROUP_CONCAT(m.MemberId) FROM ScheduleXref_Members m
                  WHERE m.Xref_ScheduleId = Xref_ScheduleId AND m.StatusId NOT IN (3, 4));
  UPDATE Schedule s SET s.ClassStatus = ClassStatus, s.UpdatedBy = UpdatedBy, s.UpdatedDate = UpdatedDate
  WHERE s.Xref_ScheduleId = Xref_ScheduleId AND s.TenantId = TenantId;
  UPDATE ScheduleXref_Users x SET x.ClassStatus = ClassStatus WHERE x.Xref_ScheduleId = Xref_ScheduleId;
  UPDATE ServiceSeanceAllocation a JOIN ScheduleXref_Members m ON m.MemberProductInfoId = a.MemberProductInfoId
  SET a.TotalBooked = GREATEST(a.TotalBooked - 1, 0)
  WHERE m.Xref_ScheduleId = Xref_ScheduleId AND m.StatusId NOT IN (3, 4, 6, 7);
  UPDATE ScheduleXref_Members m SET m.ClassStatus = ClassStatus, m.StatusId = 3, m.UpdatedBy = UpdatedBy, m.UpdatedDate = UpdatedDate
  WHERE m.Xref_ScheduleId = Xref_ScheduleId AND m.StatusId NOT IN (3, 4);
  SELECT IFNULL(@members, '');
END$$
DELIMITER ;

-- The trainer's commission for a class or appointment: one row per held occurrence and host.
DROP PROCEDURE IF EXISTS Trainer_Commission_Update;
DELIMITER $$
CREATE PROCEDURE Trainer_Commission_Update(IN TenantId INT, IN Xref_ScheduleId BIGINT, IN UserId INT, IN Date DATETIME)
BEGIN
  INSERT INTO Trainer_Commission (Xref_ScheduleId, TenantId, UserId, CommissionDate, Mode, Attendees)
  SELECT s.Xref_ScheduleId, s.TenantId, s.HostUserId, Date, IFNULL(s.CommisionCalculationMode, 'fixed'),
    (SELECT COUNT(*) FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = s.Xref_ScheduleId AND m.StatusId = 2)
  FROM Schedule s WHERE s.Xref_ScheduleId = Xref_ScheduleId AND s.TenantId = TenantId
  ON DUPLICATE KEY UPDATE Attendees = VALUES(Attendees), CommissionDate = VALUES(CommissionDate);
  SELECT c.* FROM Trainer_Commission c WHERE c.Xref_ScheduleId = Xref_ScheduleId;
END$$
DELIMITER ;

-- Calendar: occurrences between StartDate and EndDate filtered by comma lists of hosts, members,
-- purposes, clubs, statuses (and rooms); NoofRecords limits the list form.
DROP PROCEDURE IF EXISTS Schedule_GetSchedule;
DELIMITER $$
CREATE PROCEDURE Schedule_GetSchedule(IN MultiUserId TEXT, IN MultiMemberId TEXT, IN IsSchedule TINYINT,
  IN StartDate DATETIME, IN EndDate DATETIME, IN MultiPurposeId TEXT, IN MultiTenantId TEXT, IN MultiStatusId TEXT,
  IN CurrentDate DATETIME, IN NoofRecords SMALLINT)
BEGIN
  CALL Schedule_GetSchedule_New(MultiUserId, MultiMemberId, IsSchedule, StartDate, EndDate, MultiPurposeId,
    MultiTenantId, MultiStatusId, CurrentDate, NoofRecords, NULL);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_GetSchedule_New;
DELIMITER $$
CREATE PROCEDURE Schedule_GetSchedule_New(IN MultiUserId TEXT, IN MultiMemberId TEXT, IN IsSchedule TINYINT,
  IN StartDate DATETIME, IN EndDate DATETIME, IN MultiPurposeId TEXT, IN MultiTenantId TEXT, IN MultiStatusId TEXT,
  IN CurrentDate DATETIME, IN NoofRecords SMALLINT, IN MultiRoomId TEXT)
BEGIN
  SELECT d.*, (SELECT GROUP_CONCAT(m.MemberId ORDER BY m.ScheduleXref_MemberId) FROM ScheduleXref_Members m
               WHERE m.Xref_ScheduleId = d.Xref_ScheduleId) AS MemberIds,
    (SELECT GROUP_CONCAT(m.StatusId ORDER BY m.ScheduleXref_MemberId) FROM ScheduleXref_Members m
               WHERE m.Xref_ScheduleId = d.Xref_ScheduleId) AS MemberStatus
  FROM Schedule_Detail d
  WHERE d.StartDate < EndDate AND d.EndDate > StartDate
    AND (MultiUserId IS NULL OR FIND_IN_SET(d.HostUserId, MultiUserId))
    AND (MultiTenantId IS NULL OR FIND_IN_SET(d.TenantId, MultiTenantId))
    AND (MultiPurposeId IS NULL OR FIND_IN_SET(d.PurposeId, MultiPurposeId))
    AND (MultiRoomId IS NULL OR FIND_IN_SET(d.RoomId, MultiRoomId))
    AND (MultiMemberId IS NULL OR EXISTS (SELECT 1 FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = d.Xref_ScheduleId
         AND FIND_IN_SET(m.MemberId, MultiMemberId)))
    AND (MultiStatusId IS NULL OR EXISTS (SELECT 1 FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = d.Xref_ScheduleId
         AND FIND_IN_SET(m.StatusId, MultiStatusId)))
  ORDER BY d.StartDate;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_GetSchedule_List;
DELIMITER $$
CREATE PROCEDURE Schedule_GetSchedule_List(IN MultiUserId TEXT, IN MultiMemberId TEXT, IN IsSchedule TINYINT,
  IN StartDate DATETIME, IN EndDate DATETIME, IN MultiPurposeId TEXT, IN MultiTenantId TEXT, IN MultiStatusId TEXT,
  IN CurrentDate DATETIME, IN NoofRecords SMALLINT)
BEGIN
  SELECT d.*, m.MemberId, m.StatusId FROM Schedule_Detail d
  JOIN ScheduleXref_Members m ON m.Xref_ScheduleId = d.Xref_ScheduleId
  WHERE d.StartDate < EndDate AND d.EndDate > StartDate
    AND (MultiUserId IS NULL OR FIND_IN_SET(d.HostUserId, MultiUserId))
    AND (MultiTenantId IS NULL OR FIND_IN_SET(d.TenantId, MultiTenantId))
    AND (MultiPurposeId IS NULL OR FIND_IN_SET(d.PurposeId, MultiPurposeId))
    AND (MultiMemberId IS NULL OR FIND_IN_SET(m.MemberId, MultiMemberId))
    AND (MultiStatusId IS NULL OR FIND_IN_SET(m.StatusId, MultiStatusId))
  ORDER BY d.StartDate
  LIMIT 100000;
END$$
DELIMITER ;

-- Commission-processed flags, one occurrence or many (JSON rows Xref_ScheduleId/HostUserId/tenantId/CommisionProcessed).
DROP PROCEDURE IF EXISTS Commision_Status_Update;
DELIMITER $$
CREATE PROCEDURE Commision_Status_Update(IN XREF_ScheduleId BIGINT, IN CommisionProcessed VARCHAR(10), IN tenantId INT)
BEGIN
  UPDATE Schedule s SET s.CommisionProcessed = CommisionProcessed WHERE s.Xref_ScheduleId = XREF_ScheduleId AND s.TenantId = tenantId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Commision_Status_Update_bulk;
DELIMITER $$
CREATE PROCEDURE Commision_Status_Update_bulk(IN data LONGTEXT)
BEGIN
  UPDATE ScheduleXref_Users x
  JOIN JSON_TABLE(data, '$[*]' COLUMNS (Xref_ScheduleId BIGINT PATH '$.Xref_ScheduleId', HostUserId INT PATH '$.HostUserId',
    tenantId INT PATH '$.tenantId', CommisionProcessed VARCHAR(10) PATH '$.CommisionProcessed')) j
    ON j.Xref_ScheduleId = x.Xref_ScheduleId AND j.HostUserId = x.UserId AND j.tenantId = x.TenantId
  SET x.CommisionProcessed = j.CommisionProcessed;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- Recurring schedules: the occurrences of one series arrive as a JSON array of schedule rows.
DROP PROCEDURE IF EXISTS Schedule_Recurring_Insert;
DELIMITER $$
CREATE PROCEDURE Schedule_Recurring_Insert(IN data LONGTEXT)
BEGIN
  INSERT INTO Schedule (ScheduleId, HostUserId, PurposeId, PurposeName, StartDate, EndDate, IsSchedule, CreatedDate,
    UpdatedDate, CreatedBy, UpdatedBy, IsAllDay, Comments, CompanyId, IsMember, TenantId, TenantName, ParentId, guid, Title,
    CancellationReason, RoomId, RoomName, TrackMode, MachineId, MachineTime, ServerTime, TimeType, MachineTimeVerifiedby,
    VerifiedTime, VerifiedComments, ClassSubtype, ClassSubId, Description, vGuid, MAXCapacity, MAXWaitList, RecordType,
    IsRecurring, SessionNature, ClassStatus)
  SELECT IF(j.ScheduleId > 0, j.ScheduleId, NULL), j.HostUserId, j.PurposeId, j.PurposeName, j.StartDate, j.EndDate,
    j.IsSchedule, j.CreatedDate, j.UpdatedDate, j.CreatedBy, j.UpdatedBy, j.IsAllDay, j.Comments, j.CompanyId, j.IsMember,
    j.TenantId, j.TenantName, j.ParentId, j.guid, j.Title, j.CancellationReason, j.RoomId, j.RoomName, j.TrackMode,
    j.MachineId, j.MachineTime, j.ServerTime, j.TimeType, j.MachineTimeVerifiedby, j.VerifiedTime, j.VerifiedComments,
    j.ClassSubtype, j.ClassSubId, j.Description, j.vGuid, j.MAXCapacity, j.MAXWaitList, j.RecordType, IFNULL(j.IsRecurring, 1),
    j.SessionNature, j.ClassStatus
  FROM JSON_TABLE(data, '$[*]' COLUMNS (
    ScheduleId BIGINT PATH '$.ScheduleId', HostUserId INT PATH '$.HostUserId', PurposeId INT PATH '$.PurposeId',
    PurposeName VARCHAR(200) PATH '$.PurposeName', StartDate DATETIME PATH '$.StartDate', EndDate DATETIME PATH '$.EndDate',
    IsSchedule INT PATH '$.IsSchedule', CreatedDate DATETIME PATH '$.CreatedDate', UpdatedDate DATETIME PATH '$.UpdatedDate',
    CreatedBy INT PATH '$.CreatedBy', UpdatedBy INT PATH '$.UpdatedBy', IsAllDay INT PATH '$.IsAllDay',
    Comments VARCHAR(2000) PATH '$.Comments', CompanyId INT PATH '$.CompanyId', IsMember INT PATH '$.IsMember',
    TenantId INT PATH '$.TenantId', TenantName VARCHAR(200) PATH '$.TenantName', ParentId BIGINT PATH '$.ParentId',
    guid VARCHAR(100) PATH '$.guid', Title VARCHAR(500) PATH '$.Title', CancellationReason VARCHAR(1000) PATH '$.CancellationReason',
    RoomId INT PATH '$.RoomId', RoomName VARCHAR(200) PATH '$.RoomName', TrackMode VARCHAR(50) PATH '$.TrackMode',
    MachineId VARCHAR(50) PATH '$.MachineId', MachineTime DATETIME PATH '$.MachineTime', ServerTime DATETIME PATH '$.ServerTime',
    TimeType VARCHAR(50) PATH '$.TimeType', MachineTimeVerifiedby INT PATH '$.MachineTimeVerifiedby',
    VerifiedTime DATETIME PATH '$.VerifiedTime', VerifiedComments VARCHAR(1000) PATH '$.VerifiedComments',
    ClassSubtype VARCHAR(100) PATH '$.ClassSubtype', ClassSubId INT PATH '$.ClassSubId', Description VARCHAR(2000) PATH '$.Description',
    vGuid VARCHAR(100) PATH '$.vGuid', MAXCapacity SMALLINT PATH '$.MAXCapacity', MAXWaitList SMALLINT PATH '$.MAXWaitList',
    RecordType VARCHAR(50) PATH '$.RecordType', IsRecurring INT PATH '$.IsRecurring', SessionNature VARCHAR(100) PATH '$.SessionNature',
    ClassStatus VARCHAR(50) PATH '$.ClassStatus')) j;
  SET @series = JSON_UNQUOTE(JSON_EXTRACT(data, '$[0].vGuid'));
  -- A new series is known by the id of its first occurrence.
  SET @first = (SELECT MIN(s.Xref_ScheduleId) FROM Schedule s WHERE s.vGuid = @series);
  UPDATE Schedule s SET s.ScheduleId = @first WHERE s.vGuid = @series AND s.ScheduleId IS NULL;
  SELECT s.Xref_ScheduleId, s.ScheduleId, s.StartDate, s.EndDate FROM Schedule s WHERE s.vGuid = @series ORDER BY s.StartDate;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_Recurring_Update;
DELIMITER $$
CREATE PROCEDURE Schedule_Recurring_Update(IN data LONGTEXT)
BEGIN
  SET @series = JSON_UNQUOTE(JSON_EXTRACT(data, '$[0].vGuid'));
  SET @scheduleid = (SELECT MIN(s.ScheduleId) FROM Schedule s WHERE s.vGuid = @series);
  -- Occurrences of the series that are not sent again are dropped (with their cross-references).
  DELETE x FROM ScheduleXref_Users x JOIN Schedule s ON s.Xref_ScheduleId = x.Xref_ScheduleId WHERE s.vGuid = @series;
  DELETE m FROM ScheduleXref_Members m JOIN Schedule s ON s.Xref_ScheduleId = m.Xref_ScheduleId WHERE s.vGuid = @series;
  DELETE FROM Schedule WHERE Schedule.vGuid = @series;
  CALL Schedule_Recurring_Insert(JSON_SET(data, '$[0].ScheduleId', @scheduleid));
END$$
DELIMITER ;

-- Host and member rows of every occurrence of a series; a row without its occurrence id is matched by series and start.
DROP PROCEDURE IF EXISTS ScheduleXRef_Users_Recurring_Insert;
DELIMITER $$
CREATE PROCEDURE ScheduleXRef_Users_Recurring_Insert(IN data LONGTEXT)
BEGIN
  CALL ScheduleXRef_Users_Insert(NULL, data);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ScheduleXRef_Users_Recurring_Update;
DELIMITER $$
CREATE PROCEDURE ScheduleXRef_Users_Recurring_Update(IN data LONGTEXT)
BEGIN
  DELETE x FROM ScheduleXref_Users x JOIN Schedule s ON s.Xref_ScheduleId = x.Xref_ScheduleId
  WHERE s.vGuid = JSON_UNQUOTE(JSON_EXTRACT(data, '$[0].vGuid'));
  CALL ScheduleXRef_Users_Insert(NULL, data);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ScheduleXref_Members_Recurring_Insert;
DELIMITER $$
CREATE PROCEDURE ScheduleXref_Members_Recurring_Insert(IN data LONGTEXT)
BEGIN
  CALL ScheduleXref_Members_Insert(NULL, data);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ScheduleXref_Members_Recurring_Update;
DELIMITER $$
CREATE PROCEDURE ScheduleXref_Members_Recurring_Update(IN data LONGTEXT)
BEGIN
  DELETE m FROM ScheduleXref_Members m JOIN Schedule s ON s.Xref_ScheduleId = m.Xref_ScheduleId
  WHERE s.vGuid = JSON_UNQUOTE(JSON_EXTRACT(data, '$[0].vGuid'));
  CALL ScheduleXref_Members_Insert(NULL, data);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ScheduleXref_Members_GetAll;
DELIMITER $$
CREATE PROCEDURE ScheduleXref_Members_GetAll(IN XREF_ScheduleId BIGINT, IN TenantId INT, IN StatusId VARCHAR(50))
BEGIN
  SELECT m.*, TRIM(CONCAT(IFNULL(mc.meco_FirstName, ''), ' ', IFNULL(mc.meco_LastName, ''))) AS MemberName, mc.meco_MobileNo
  FROM ScheduleXref_Members m LEFT JOIN gym_memberCommon mc ON mc.meco_Commonid = m.MemberId
  WHERE m.Xref_ScheduleId = XREF_ScheduleId AND (TenantId IS NULL OR m.TenantId = TenantId)
    AND (IFNULL(StatusId, '') = '' OR FIND_IN_SET(m.StatusId, StatusId));
END$$
DELIMITER ;

-- Blocked slots: Mode 'block' closes the span, 'unblock' opens it again; the closed slots of the span come back.
DROP PROCEDURE IF EXISTS BlockAppointmentSlot;
DELIMITER $$
CREATE PROCEDURE BlockAppointmentSlot(IN StartDate DATETIME, IN EndDate DATETIME, IN Room INT, IN HostId INT,
  IN TenantId INT, IN Mode VARCHAR(20), IN UserId INT, IN CreatedDate DATETIME)
BEGIN
  IF LOWER(Mode) = 'block' THEN
    INSERT INTO Schedule_BlockedSlot (StartDate, EndDate, RoomId, HostId, TenantId, CreatedBy, CreatedDate)
    VALUES (StartDate, EndDate, Room, HostId, TenantId, UserId, CreatedDate);
  ELSEIF LOWER(Mode) = 'unblock' THEN
    DELETE FROM Schedule_BlockedSlot WHERE Schedule_BlockedSlot.TenantId = TenantId
      AND Schedule_BlockedSlot.StartDate < EndDate AND Schedule_BlockedSlot.EndDate > StartDate
      AND Schedule_BlockedSlot.RoomId <=> Room AND Schedule_BlockedSlot.HostId <=> HostId;
  END IF;
  SELECT b.* FROM Schedule_BlockedSlot b WHERE b.TenantId = TenantId AND b.StartDate < EndDate AND b.EndDate > StartDate
    AND (Room IS NULL OR b.RoomId = Room) AND (HostId IS NULL OR b.HostId = HostId);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS BlockAppointmentSlot_AppointmentWith;
DELIMITER $$
CREATE PROCEDURE BlockAppointmentSlot_AppointmentWith(IN StartDate DATETIME, IN EndDate DATETIME, IN Room INT, IN HostId INT,
  IN TenantId INT, IN Mode VARCHAR(20), IN UserId INT, IN CreatedDate DATETIME)
BEGIN
  CALL BlockAppointmentSlot(StartDate, EndDate, NULL, HostId, TenantId, Mode, UserId, CreatedDate);
END$$
DELIMITER ;

-- The room's closed slots, then its bookings, in the span.
DROP PROCEDURE IF EXISTS BlockAppointmentSlot_Room;
DELIMITER $$
CREATE PROCEDURE BlockAppointmentSlot_Room(IN StartDate DATETIME, IN EndDate DATETIME, IN Room INT, IN HostId INT,
  IN TenantId INT, IN Mode VARCHAR(20), IN UserId INT, IN CreatedDate DATETIME)
BEGIN
  CALL BlockAppointmentSlot(StartDate, EndDate, Room, NULL, TenantId, Mode, UserId, CreatedDate);
  SELECT s.Xref_ScheduleId, s.StartDate, s.EndDate, s.PurposeName FROM Schedule s
  WHERE s.RoomId = Room AND s.TenantId = TenantId AND s.StartDate < EndDate AND s.EndDate > StartDate
    AND IFNULL(s.ClassStatus, '') <> 'cancelled';
END$$
DELIMITER ;

-- The class and its bookings, for the checks before a class changes.
DROP PROCEDURE IF EXISTS Schedule_GetByXREF_ScheduleId_Validate;
DELIMITER $$
CREATE PROCEDURE Schedule_GetByXREF_ScheduleId_Validate(IN XREF_ScheduleId BIGINT)
BEGIN
  SELECT d.* FROM Schedule_Detail d WHERE d.Xref_ScheduleId = XREF_ScheduleId;
  SELECT m.MemberId, m.StatusId, m.Used, m.MemberProductInfoId FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = XREF_ScheduleId;
END$$
DELIMITER ;

-- A class with members booked without a product (delayed payment): one row, the class and all its members
-- and statuses as comma lists (the caller saves the class's member rows anew from them); then the recording
-- of the product they bought since.
DROP PROCEDURE IF EXISTS DelaiedPaymentMemberList_GetAll;
DELIMITER $$
CREATE PROCEDURE DelaiedPaymentMemberList_GetAll(IN XREF_ScheduleId BIGINT)
BEGIN
  SELECT GROUP_CONCAT(m.MemberId ORDER BY m.ScheduleXref_MemberId) AS MemberIds,
    GROUP_CONCAT(m.StatusId ORDER BY m.ScheduleXref_MemberId) AS StatusIds, s.Xref_ScheduleId AS XREF_ScheduleId,
    s.ScheduleId, s.PurposeId, s.PurposeName, s.TenantId, s.TenantName, s.StartDate, s.EndDate, s.ClassSubtype,
    IFNULL(s.ClassSubId, 0) AS ClassSubId, s.Description, s.vGuid, IFNULL(s.MAXCapacity, 0) AS MAXCapacity,
    IFNULL(s.MAXWaitList, 0) AS MAXWaitList, s.RecordType, IFNULL(s.IsRecurring, 0) AS IsRecurring, s.SessionNature, s.ClassStatus
  FROM Schedule s JOIN ScheduleXref_Members m ON m.Xref_ScheduleId = s.Xref_ScheduleId
  WHERE s.Xref_ScheduleId = XREF_ScheduleId
  GROUP BY s.Xref_ScheduleId HAVING SUM(IFNULL(m.MemberProductInfoId, 0) <= 0) > 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS DelaiedPaymentMemberList_UpdateBookedInfo;
DELIMITER $$
CREATE PROCEDURE DelaiedPaymentMemberList_UpdateBookedInfo(IN XREF_ScheduleId BIGINT)
BEGIN
  UPDATE ScheduleXref_Members m JOIN Schedule s ON s.Xref_ScheduleId = m.Xref_ScheduleId
  JOIN ServiceSeanceAllocation a ON a.MemberId = m.MemberId AND a.PurposeId = s.PurposeId AND a.ProductStatus = 1
  SET m.MemberProductInfoId = a.MemberProductInfoId, m.TotalBooked = a.TotalBooked + 1, a.TotalBooked = a.TotalBooked + 1
  WHERE m.Xref_ScheduleId = XREF_ScheduleId AND IFNULL(m.MemberProductInfoId, 0) <= 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS RepeatSummary_update;
DELIMITER $$
CREATE PROCEDURE RepeatSummary_update(IN RepeatSummary VARCHAR(1000), IN vGuid VARCHAR(100))
BEGIN
  UPDATE Schedule s SET s.Repeat_Summary = RepeatSummary WHERE s.vGuid = vGuid;
END$$
DELIMITER ;

-- Reminder date of each occurrence of a series: a day before it starts.
DROP PROCEDURE IF EXISTS IntimationDate_Update_Bulk_Recursive;
DELIMITER $$
CREATE PROCEDURE IntimationDate_Update_Bulk_Recursive(IN TenantId INT, IN vGuid VARCHAR(100))
BEGIN
  UPDATE Schedule s SET s.IntimationDate = s.StartDate - INTERVAL 1 DAY WHERE s.vGuid = vGuid AND s.TenantId = TenantId;
END$$
DELIMITER ;

-- Moves waitlisted members (6) into places left free in the class (joined members are 2, as member_join_class
-- books them), in booking order; the ones moved come back with their new status.
DROP PROCEDURE IF EXISTS Automated_WaitList_Upgrade;
DELIMITER $$
CREATE PROCEDURE Automated_WaitList_Upgrade(IN XREF_ScheduleId BIGINT)
BEGIN
  DECLARE free INT;
  SET free = (SELECT IFNULL(s.MAXCapacity, 0) FROM Schedule s WHERE s.Xref_ScheduleId = XREF_ScheduleId)
           - (SELECT COUNT(*) FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = XREF_ScheduleId AND m.StatusId NOT IN (3, 4, 6, 7));
  DROP TEMPORARY TABLE IF EXISTS tmp_waitlist_up;
  CREATE TEMPORARY TABLE tmp_waitlist_up AS
    SELECT m.ScheduleXref_MemberId, m.MemberId, m.PurposeName FROM ScheduleXref_Members m
    WHERE m.Xref_ScheduleId = XREF_ScheduleId AND m.StatusId = 6 ORDER BY m.ScheduleXref_MemberId LIMIT 0;
  IF free > 0 THEN
    INSERT INTO tmp_waitlist_up SELECT m.ScheduleXref_MemberId, m.MemberId, m.PurposeName FROM ScheduleXref_Members m
      WHERE m.Xref_ScheduleId = XREF_ScheduleId AND m.StatusId = 6 ORDER BY m.ScheduleXref_MemberId LIMIT free;
    UPDATE ScheduleXref_Members m JOIN tmp_waitlist_up w ON w.ScheduleXref_MemberId = m.ScheduleXref_MemberId SET m.StatusId = 2;
  END IF;
  SELECT w.MemberId, w.PurposeName, st.StatusName AS Status, st.StatusId FROM tmp_waitlist_up w JOIN Schedule_Status st ON st.StatusId = 2;
END$$
DELIMITER ;

-- After a save: the occurrences of the series get their reminder date where they have none yet.
DROP PROCEDURE IF EXISTS Schedule_LiveData_Update;
DELIMITER $$
CREATE PROCEDURE Schedule_LiveData_Update(IN vGuid VARCHAR(100))
BEGIN
  UPDATE Schedule s SET s.IntimationDate = IFNULL(s.IntimationDate, s.StartDate - INTERVAL 1 DAY) WHERE s.vGuid = vGuid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Schedule_OtherData_Update;
DELIMITER $$
CREATE PROCEDURE Schedule_OtherData_Update(IN RepeatSummary VARCHAR(1000), IN vGuid VARCHAR(100), IN tenantId INT)
BEGIN
  UPDATE Schedule s SET s.Repeat_Summary = RepeatSummary, s.IntimationDate = s.StartDate - INTERVAL 1 DAY
  WHERE s.vGuid = vGuid AND s.TenantId = tenantId;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Mobile API (AldeRix.VelneVik.Api.*).
DROP PROCEDURE IF EXISTS Api_GetAppointment;
DELIMITER $$
CREATE PROCEDURE Api_GetAppointment(IN MemberId BIGINT, IN NoReocords INT, IN tenantId INT, IN StartDate VARCHAR(20))
BEGIN
  SELECT d.Xref_ScheduleId AS appointmentid, d.ClassSubtype AS classsubtype, d.HostUserName AS appointmentwith,
    d.StartDate AS startdate, d.EndDate AS enddate, d.PurposeId AS purposeid, d.PurposeName AS purposename,
    d.ClassStatus AS classstatus, d.purposedarkcolor, d.purposelightcolor, d.MAXCapacity AS maxcapacity,
    d.MAXWaitList AS maxwaitlist, d.RoomId AS roomid, d.RoomName AS roomname, d.Description AS description
  FROM Schedule_Detail d JOIN ScheduleXref_Members m ON m.Xref_ScheduleId = d.Xref_ScheduleId
  WHERE m.MemberId = MemberId AND d.TenantId = tenantId AND d.StartDate >= STR_TO_DATE(StartDate, '%d-%b-%Y')
    AND IFNULL(d.RecordType, '') <> 'Class'
  ORDER BY d.StartDate LIMIT NoReocords;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_GetClubClassDetails;
DELIMITER $$
CREATE PROCEDURE Api_GetClubClassDetails(IN no_of_record INT, IN tenantid INT, IN startdate DATETIME)
BEGIN
  SELECT d.Xref_ScheduleId, d.CompanyId AS companyid, d.RecordType AS recordtype, d.ClassSubtype AS classsubtype,
    d.TenantId AS tenantid, d.HostUserId, d.StartDate AS startdate, d.EndDate AS enddate, d.CreatedBy AS createdby,
    d.PurposeId AS purposeid, d.PurposeName AS purposename, d.ClassStatus AS classstatus, d.purposedarkcolor,
    d.purposelightcolor, d.MAXCapacity AS maxcapacity, d.MAXWaitList AS maxwaitlist, d.RoomId AS roomid,
    d.RoomName AS roomname, d.Description AS description
  FROM Schedule_Detail d
  WHERE d.TenantId = tenantid AND d.RecordType = 'Class' AND d.StartDate >= startdate AND IFNULL(d.ClassStatus, '') <> 'cancelled'
  ORDER BY d.StartDate LIMIT no_of_record;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_FBFriendsClasses_Get;
DELIMITER $$
CREATE PROCEDURE Api_FBFriendsClasses_Get(IN fbuserid TEXT, IN no INT, IN tenantid INT, IN startdate DATETIME)
BEGIN
  SELECT d.Xref_ScheduleId AS xrefscheduleid, d.PurposeName AS purposename, d.StartDate AS startdate, d.EndDate AS enddate,
    mc.meco_Commonid AS memberid, mc.meco_fbuserid AS fbuserid
  FROM Schedule_Detail d JOIN ScheduleXref_Members m ON m.Xref_ScheduleId = d.Xref_ScheduleId
  JOIN gym_memberCommon mc ON mc.meco_Commonid = m.MemberId
  WHERE FIND_IN_SET(mc.meco_fbuserid, fbuserid) AND d.TenantId = tenantid AND d.RecordType = 'Class'
    AND d.StartDate >= startdate AND m.StatusId NOT IN (3, 4, 6, 7)
  ORDER BY d.StartDate LIMIT no;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_AttendeesByClass_Get;
DELIMITER $$
CREATE PROCEDURE Api_AttendeesByClass_Get(IN xrefscheduleid BIGINT)
BEGIN
  SELECT m.MemberId AS memberid, TRIM(CONCAT(IFNULL(mc.meco_FirstName, ''), ' ', IFNULL(mc.meco_LastName, ''))) AS membername,
    mc.meco_fbuserid AS fbuserid, m.StatusId AS statusid
  FROM ScheduleXref_Members m LEFT JOIN gym_memberCommon mc ON mc.meco_Commonid = m.MemberId
  WHERE m.Xref_ScheduleId = xrefscheduleid AND m.StatusId IN (1, 2, 5, 6);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_GetClubClasses;
DELIMITER $$
CREATE PROCEDURE Api_GetClubClasses(IN memberid BIGINT, IN no INT, IN tenantid INT, IN startdate DATETIME)
BEGIN
  SELECT d.Xref_ScheduleId AS xrefscheduleid, d.PurposeId AS purposeid, d.PurposeName AS purposename, d.StartDate AS startdate,
    d.EndDate AS enddate, d.HostUserName AS trainer, d.RoomName AS roomname, d.MAXCapacity AS maxcapacity,
    (SELECT m.StatusId FROM ScheduleXref_Members m WHERE m.Xref_ScheduleId = d.Xref_ScheduleId AND m.MemberId = memberid LIMIT 1) AS memberstatus
  FROM Schedule_Detail d
  WHERE d.TenantId = tenantid AND d.RecordType = 'Class' AND d.StartDate >= IFNULL(startdate, NOW()) AND IFNULL(d.ClassStatus, '') <> 'cancelled'
  ORDER BY d.StartDate LIMIT no;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_GetMemberClasses;
DELIMITER $$
CREATE PROCEDURE Api_GetMemberClasses(IN memberid BIGINT, IN no INT, IN tenantid INT, IN startdate DATETIME)
BEGIN
  SELECT d.Xref_ScheduleId AS xrefscheduleid, d.PurposeId AS purposeid, d.PurposeName AS purposename, d.StartDate AS startdate,
    d.EndDate AS enddate, d.HostUserName AS trainer, d.RoomName AS roomname, m.StatusId AS memberstatus
  FROM Schedule_Detail d JOIN ScheduleXref_Members m ON m.Xref_ScheduleId = d.Xref_ScheduleId
  WHERE m.MemberId = memberid AND d.TenantId = tenantid AND d.RecordType = 'Class' AND d.StartDate >= IFNULL(startdate, NOW())
  ORDER BY d.StartDate LIMIT no;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_TenantAdminDetails_Get;
DELIMITER $$
CREATE PROCEDURE Api_TenantAdminDetails_Get(IN tenantid INT)
BEGIN
  SELECT u.UserId AS adminid, u.UserName AS adminname, t.tent_tenantId AS tenantid, t.tent_TenantName AS tenantname,
    t.tent_Timezone AS timezone
  FROM tenant t LEFT JOIN Users u ON u.UserId = t.tent_AdminUserId WHERE t.tent_tenantId = tenantid;
END$$
DELIMITER ;

-- The app's track mode written into the named column of the rows the where clause picks.
DROP PROCEDURE IF EXISTS Api_Trackmode_Update;
DELIMITER $$
CREATE PROCEDURE Api_Trackmode_Update(IN table_name VARCHAR(64), IN column_name VARCHAR(64), IN trackmode VARCHAR(50), IN whereclause VARCHAR(1000))
BEGIN
  SET @sql = CONCAT('UPDATE `', table_name, '` SET `', column_name, '` = ? WHERE ', whereclause);
  SET @mode = trackmode;
  PREPARE st FROM @sql;
  EXECUTE st USING @mode;
  SELECT ROW_COUNT();
  DEALLOCATE PREPARE st;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_ApiLog_Update;
DELIMITER $$
CREATE PROCEDURE Api_ApiLog_Update(IN memberid BIGINT, IN tenantid BIGINT, IN devicetimestamp DATETIME, IN devicetimezone VARCHAR(100),
  IN trackmode VARCHAR(50), IN dateval DATETIME, IN appversion VARCHAR(50), IN OSVersion VARCHAR(50), IN Device VARCHAR(50),
  IN Devicemodelno VARCHAR(100), IN DeviceRAWDetails TEXT)
BEGIN
  INSERT INTO Api_Log (memberid, tenantid, devicetimestamp, devicetimezone, trackmode, dateval, appversion, OSVersion, Device,
    Devicemodelno, DeviceRAWDetails)
  VALUES (memberid, tenantid, devicetimestamp, devicetimezone, trackmode, dateval, appversion, OSVersion, Device, Devicemodelno,
    DeviceRAWDetails);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_GetCompanyByCompanyId;
DELIMITER $$
CREATE PROCEDURE Api_GetCompanyByCompanyId(IN Companyid INT, IN Status TINYINT)
BEGIN
  SELECT c.* FROM Company c WHERE c.comp_CompanyId = Companyid AND (Status IS NULL OR c.comp_Status = Status);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_StoreFeedbackDetails;
DELIMITER $$
CREATE PROCEDURE Api_StoreFeedbackDetails(IN FeedbackByID BIGINT, IN Tenantid INT, IN Companyid INT, IN isbranded TINYINT,
  IN MobileNo VARCHAR(50), IN FeedbackContent TEXT, IN FeedbackBy VARCHAR(200), IN AppVersion VARCHAR(50), IN OSVersion VARCHAR(50),
  IN Device VARCHAR(50), IN Devicemodelno VARCHAR(100), IN DeviceRAWDetails TEXT)
BEGIN
  INSERT INTO Api_Feedback (FeedbackByID, Tenantid, Companyid, isbranded, MobileNo, FeedbackContent, FeedbackBy, AppVersion,
    OSVersion, Device, Devicemodelno, DeviceRAWDetails)
  VALUES (FeedbackByID, Tenantid, Companyid, isbranded, MobileNo, FeedbackContent, FeedbackBy, AppVersion, OSVersion, Device,
    Devicemodelno, DeviceRAWDetails);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_LinkMember_DeviceDetails_Insert;
DELIMITER $$
CREATE PROCEDURE Api_LinkMember_DeviceDetails_Insert(IN mobileno VARCHAR(50), IN osversion VARCHAR(50), IN devicemodelno VARCHAR(100),
  IN device VARCHAR(50), IN tockenkey VARCHAR(500), IN tenantid INT, IN memberid INT)
BEGIN
  INSERT INTO Member_DeviceDetails (memberid, tenantid, mobileno, osversion, devicemodelno, device, tockenkey)
  VALUES (memberid, tenantid, mobileno, osversion, devicemodelno, device, tockenkey);
  SELECT d.* FROM Member_DeviceDetails d WHERE d.Id = LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_MemberById_Get;
DELIMITER $$
CREATE PROCEDURE Api_MemberById_Get(IN memberid BIGINT)
BEGIN
  SELECT mc.* FROM gym_memberCommon mc WHERE mc.meco_Commonid = memberid;
END$$
DELIMITER ;

-- The member by mobile number in the enabled companies, then the clubs he belongs to.
DROP PROCEDURE IF EXISTS Api_MemberByMobileNo_Get;
DELIMITER $$
CREATE PROCEDURE Api_MemberByMobileNo_Get(IN mobileno VARCHAR(50), IN companyids TEXT)
BEGIN
  SELECT mc.* FROM gym_memberCommon mc JOIN tenant t ON t.tent_tenantId = mc.meco_tenantId
  WHERE mc.meco_MobileNo = mobileno AND (IFNULL(companyids, '') = '' OR FIND_IN_SET(t.tent_CompanyId, companyids));
  SELECT t.tent_tenantId, t.tent_TenantName, t.tent_CompanyId FROM gym_memberCommon mc JOIN tenant t ON t.tent_tenantId = mc.meco_tenantId
  WHERE mc.meco_MobileNo = mobileno AND (IFNULL(companyids, '') = '' OR FIND_IN_SET(t.tent_CompanyId, companyids));
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_MemberFbId_Update;
DELIMITER $$
CREATE PROCEDURE Api_MemberFbId_Update(IN memberid BIGINT, IN fbuserid VARCHAR(100))
BEGIN
  UPDATE gym_memberCommon mc SET mc.meco_fbuserid = fbuserid WHERE mc.meco_Commonid = memberid;
  SELECT mc.meco_Commonid, mc.meco_fbuserid FROM gym_memberCommon mc WHERE mc.meco_Commonid = memberid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Api_GetTenantClassPercentage;
DELIMITER $$
CREATE PROCEDURE Api_GetTenantClassPercentage(IN tcp_purposeid BIGINT, IN tcp_tenantId INT, IN protocolname VARCHAR(50))
BEGIN
  SELECT c.* FROM Tenant_ClassPercentage c
  WHERE c.tcp_purposeid = tcp_purposeid AND c.tcp_tenantId = tcp_tenantId AND c.protocolname = protocolname;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Pieces the schedule part reads through other helpers.
DROP PROCEDURE IF EXISTS Notification_MemberEndpoint_Get;
DELIMITER $$
CREATE PROCEDURE Notification_MemberEndpoint_Get(IN memberid INT)
BEGIN
  SELECT e.platformendpointarn FROM Member_NotificationEndpoint e WHERE e.MemberId = memberid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetCountryCode;
DELIMITER $$
CREATE PROCEDURE GetCountryCode(IN tenantid INT)
BEGIN
  SELECT IFNULL(t.tent_SendSmsWithCountryCode, 'no') FROM tenant t WHERE t.tent_tenantId = tenantid;
END$$
DELIMITER ;
