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

-- Host rows of one schedule occurrence, sent as a JSON array of ScheduleBLL's row objects.
DROP PROCEDURE IF EXISTS ScheduleXRef_Users_Insert;
DELIMITER $$
CREATE PROCEDURE ScheduleXRef_Users_Insert(IN ScheduleId BIGINT, IN data LONGTEXT)
BEGIN
  INSERT INTO ScheduleXref_Users (Xref_ScheduleId, ScheduleId, UserId, StartDate, EndDate, PurposeId, PurposeName,
    TenantId, TenantName, IsSchedule, StatusId, UpdatedBy, UpdatedDate, Reason, MachineTime, ServerTime, TimeType,
    MachineTimeVerifiedby, VerifiedTime, VerifiedComments, ClassSubtype, ClassSubId, Description, vGuid, MAXCapacity,
    MAXWaitList, RecordType, IsRecurring, SessionNature, Device, Mobile, Web, `Before`, ClassStatus)
  SELECT j.Xref_ScheduleId, IFNULL(j.ScheduleId, ScheduleId), j.UserId, j.StartDate, j.EndDate, j.PurposeId,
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
  SELECT j.Xref_ScheduleId, IFNULL(j.ScheduleId, ScheduleId), j.MemberId, j.StartDate, j.EndDate, j.PurposeId,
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
    p.BookingMinuteBefore, p.CancelOnOrBefore_Value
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
    t.canusercancel_class, t.canusercreateedit_class, t.canusereditmaxbook_and_wait, t.canuserupdateclass_status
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

-- The member is 'Active' while he has a booking to come or a product in force, else 'InActive'.
DROP PROCEDURE IF EXISTS FunUpdateMemberStatus;
DELIMITER $$
CREATE PROCEDURE FunUpdateMemberStatus(IN MemberId INT)
BEGIN
  UPDATE gym_memberCommon mc SET mc.meco_Status =
    IF(EXISTS (SELECT 1 FROM ServiceSeanceAllocation a WHERE a.MemberId = MemberId AND a.ProductStatus = 1
               AND (a.ExpiryDate IS NULL OR a.ExpiryDate >= CURDATE()))
       OR EXISTS (SELECT 1 FROM ScheduleXref_Members m WHERE m.MemberId = MemberId AND m.StatusId IN (1, 5, 6)
               AND m.StartDate >= NOW()), 'Active', 'InActive')
  WHERE mc.meco_Commonid = MemberId;
END$$
DELIMITER ;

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
