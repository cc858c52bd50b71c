-- 006 QuavoLin schedule part: schedules (one row per occurrence, Xref_ScheduleId), their host and
-- member cross-references, purposes, rooms, the users' access-template rights, the members and the
-- session allocation of their products.

ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_TenantName VARCHAR(200) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Location VARCHAR(200) NULL;

CREATE TABLE IF NOT EXISTS Schedule (
  Xref_ScheduleId BIGINT AUTO_INCREMENT PRIMARY KEY,
  ScheduleId BIGINT NULL,
  HostUserId INT NULL,
  PurposeId INT NULL,
  PurposeName VARCHAR(200) NULL,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL,
  IsSchedule TINYINT(1) NULL,
  CreatedDate DATETIME NULL,
  UpdatedDate DATETIME NULL,
  CreatedBy INT NULL,
  UpdatedBy INT NULL,
  IsAllDay TINYINT(1) NULL,
  Comments VARCHAR(2000) NULL,
  CompanyId INT NULL,
  IsMember TINYINT(1) NULL,
  TenantId INT NULL,
  TenantName VARCHAR(200) NULL,
  ParentId BIGINT NULL,
  guid VARCHAR(100) NULL,
  Title VARCHAR(500) NULL,
  CancellationReason VARCHAR(1000) NULL,
  RoomId INT NULL,
  RoomName VARCHAR(200) NULL,
  TrackMode VARCHAR(50) NULL,
  MachineId VARCHAR(50) NULL,
  MachineTime DATETIME NULL,
  ServerTime DATETIME NULL,
  TimeType VARCHAR(50) NULL,
  MachineTimeVerifiedby INT NULL,
  VerifiedTime DATETIME NULL,
  VerifiedComments VARCHAR(1000) NULL,
  ClassSubtype VARCHAR(100) NULL,
  ClassSubId INT NULL,
  Description VARCHAR(2000) NULL,
  vGuid VARCHAR(100) NULL,
  MAXCapacity SMALLINT NULL,
  MAXWaitList SMALLINT NULL,
  RecordType VARCHAR(50) NULL,
  IsRecurring TINYINT(1) NOT NULL DEFAULT 0,
  SessionNature VARCHAR(100) NULL,
  ClassStatus VARCHAR(50) NULL,
  CommisionCalculationMode VARCHAR(50) NULL,
  CommisionProcessed VARCHAR(10) NULL,
  Repeat_Summary VARCHAR(1000) NULL,
  IntimationDate DATETIME NULL,
  KEY ix_schedule_host (HostUserId, StartDate),
  KEY ix_schedule_vguid (vGuid)
);

CREATE TABLE IF NOT EXISTS ScheduleXref_Users (
  ScheduleXref_UserId BIGINT AUTO_INCREMENT PRIMARY KEY,
  Xref_ScheduleId BIGINT NOT NULL,
  ScheduleId BIGINT NULL,
  UserId INT NOT NULL,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL,
  PurposeId INT NULL,
  PurposeName VARCHAR(200) NULL,
  TenantId INT NULL,
  TenantName VARCHAR(200) NULL,
  IsSchedule TINYINT(1) NULL,
  StatusId SMALLINT NULL,
  UpdatedBy INT NULL,
  UpdatedDate DATETIME NULL,
  Reason VARCHAR(1000) NULL,
  MachineTime DATETIME NULL,
  ServerTime DATETIME NULL,
  TimeType VARCHAR(50) NULL,
  MachineTimeVerifiedby INT NULL,
  VerifiedTime DATETIME NULL,
  VerifiedComments VARCHAR(1000) NULL,
  ClassSubtype VARCHAR(100) NULL,
  ClassSubId INT NULL,
  Description VARCHAR(2000) NULL,
  vGuid VARCHAR(100) NULL,
  MAXCapacity SMALLINT NULL,
  MAXWaitList SMALLINT NULL,
  RecordType VARCHAR(50) NULL,
  IsRecurring TINYINT(1) NOT NULL DEFAULT 0,
  SessionNature VARCHAR(100) NULL,
  Device INT NULL,
  Mobile INT NULL,
  Web INT NULL,
  `Before` INT NULL,
  ClassStatus VARCHAR(50) NULL,
  CommisionProcessed VARCHAR(10) NULL,
  KEY ix_sxu_xref (Xref_ScheduleId)
);

CREATE TABLE IF NOT EXISTS ScheduleXref_Members (
  ScheduleXref_MemberId BIGINT AUTO_INCREMENT PRIMARY KEY,
  Xref_ScheduleId BIGINT NOT NULL,
  ScheduleId BIGINT NULL,
  MemberId INT NOT NULL,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL,
  PurposeId INT NULL,
  PurposeName VARCHAR(200) NULL,
  TenantId INT NULL,
  TenantName VARCHAR(200) NULL,
  StatusId SMALLINT NULL,
  UpdatedBy INT NULL,
  UpdatedDate DATETIME NULL,
  Reason VARCHAR(1000) NULL,
  MemberProductInfoId INT NULL,
  UnChargeablenoShow SMALLINT NULL,
  Used TINYINT(1) NULL,
  TotalUsed SMALLINT NULL,
  TotalBooked SMALLINT NULL,
  TotalNoShow SMALLINT NULL,
  IsLatest TINYINT(1) NULL,
  Commission TINYINT(1) NULL,
  Charged TINYINT(1) NOT NULL DEFAULT 0,
  TrackMode VARCHAR(50) NULL,
  MachineId VARCHAR(50) NULL,
  AttendanceType VARCHAR(50) NULL,
  MachineTime DATETIME NULL,
  ServerTime DATETIME NULL,
  TimeType VARCHAR(50) NULL,
  MachineTimeVerifiedby INT NULL,
  VerifiedTime DATETIME NULL,
  VerifiedComments VARCHAR(1000) NULL,
  ClassSubtype VARCHAR(100) NULL,
  ClassSubId INT NULL,
  Description VARCHAR(2000) NULL,
  vGuid VARCHAR(100) NULL,
  MAXCapacity SMALLINT NULL,
  MAXWaitList SMALLINT NULL,
  RecordType VARCHAR(50) NULL,
  IsRecurring TINYINT(1) NOT NULL DEFAULT 0,
  SessionNature VARCHAR(100) NULL,
  ClassStatus VARCHAR(50) NULL,
  iscancelledinrestrictperiods TINYINT(1) NOT NULL DEFAULT 0,
  KEY ix_sxm_xref (Xref_ScheduleId),
  KEY ix_sxm_member (MemberId)
);

-- PurposeType 'paid' takes a session of a member product (ServiceSeanceAllocation), 'unpaid' none.
CREATE TABLE IF NOT EXISTS Schedule_Purpose (
  PurposeId INT AUTO_INCREMENT PRIMARY KEY,
  PurposeName VARCHAR(200) NOT NULL,
  CompanyId INT NULL,
  TenantId INT NULL,
  PurposeType VARCHAR(20) NOT NULL DEFAULT 'unpaid',
  SessionType VARCHAR(50) NULL,
  PurposeStatus TINYINT(1) NOT NULL DEFAULT 1,
  DarkColor VARCHAR(20) NULL,
  LightColor VARCHAR(20) NULL,
  Commission TINYINT(1) NOT NULL DEFAULT 0,
  Commission_calc_mode VARCHAR(50) NULL,
  AllowDelayPaymentCreation TINYINT(1) NOT NULL DEFAULT 0,
  DisallowManualStatusUpdate TINYINT(1) NOT NULL DEFAULT 0,
  MemberBaseProductRequired TINYINT(1) NOT NULL DEFAULT 0,
  AllowRoomOverlapping TINYINT(1) NOT NULL DEFAULT 1,
  AllowTrainerOverlapping TINYINT(1) NOT NULL DEFAULT 1,
  IsClassRoomCompulsory TINYINT(1) NOT NULL DEFAULT 0,
  BookingWithDevice INT NULL,
  BookingWithMobile INT NULL,
  BookingWithWeb INT NULL,
  BookingMinuteBefore INT NULL,
  CancelOnOrBefore_Value BIGINT NULL,
  MaxCapacity SMALLINT NULL,
  MaxWaitList SMALLINT NULL
);

CREATE TABLE IF NOT EXISTS Schedule_Room (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  RoomName VARCHAR(200) NOT NULL,
  TenantId INT NULL
);

-- Back-office users and the rights of their access template on each tenant.
CREATE TABLE IF NOT EXISTS Users (
  UserId INT PRIMARY KEY,
  UserName VARCHAR(200) NULL,
  User_Logon VARCHAR(100) NULL,
  CompanyId INT NULL,
  Department VARCHAR(100) NULL,
  user_emailid VARCHAR(200) NULL,
  user_MobileNo VARCHAR(50) NULL
);

CREATE TABLE IF NOT EXISTS UserAccessTemplate (
  UserId INT NOT NULL,
  TenantId INT NOT NULL,
  User_appointmentsrights VARCHAR(50) NULL,
  CreateEditBackDatedAppointments TINYINT(1) NULL,
  ChangeStatusOfNoShow TINYINT(1) NULL,
  CantakeAppointment TINYINT(1) NULL,
  DisallowManualStatusUpdate TINYINT(1) NULL,
  canusercancel_class TINYINT(1) NULL,
  canusercreateedit_class TINYINT(1) NULL,
  canusereditmaxbook_and_wait TINYINT(1) NULL,
  canuserupdateclass_status TINYINT(1) NULL,
  can_cancel_appointment_restrict_period TINYINT(1) NULL,
  PRIMARY KEY (UserId, TenantId)
);

CREATE TABLE IF NOT EXISTS gym_memberCommon (
  meco_Commonid INT PRIMARY KEY
);

-- Sessions a member product gives for a purpose, and how many are booked, used and missed.
CREATE TABLE IF NOT EXISTS ServiceSeanceAllocation (
  MemberProductInfoId INT PRIMARY KEY,
  MemberId INT NOT NULL,
  TenantId INT NULL,
  PurposeId INT NOT NULL,
  ProductType INT NOT NULL DEFAULT 1,
  ProductTypeName VARCHAR(100) NULL,
  ProductStatus TINYINT NOT NULL DEFAULT 1,
  TotalNoofSession SMALLINT NOT NULL DEFAULT 0,
  UnChargeablenoShow SMALLINT NOT NULL DEFAULT 0,
  TotalUsed SMALLINT NOT NULL DEFAULT 0,
  TotalBooked SMALLINT NOT NULL DEFAULT 0,
  TotalNoShow SMALLINT NOT NULL DEFAULT 0,
  ActivationDate DATETIME NULL,
  ExpiryDate DATETIME NULL,
  FreezeStartDate DATETIME NULL,
  FreezeEndDate DATETIME NULL,
  KEY ix_ssa_member (MemberId, PurposeId)
);

-- A member's registered phone for push notifications (Amazon SNS endpoint).
CREATE TABLE IF NOT EXISTS Member_NotificationEndpoint (
  MemberId INT PRIMARY KEY,
  platformendpointarn VARCHAR(500) NOT NULL
);

ALTER TABLE UserAccessTemplate ADD COLUMN IF NOT EXISTS can_user_give_advancepayment_fromdigitalwallet TINYINT(1) NULL;

-- Earlier versions of a schedule occurrence, kept by Schedule_Update.
CREATE TABLE IF NOT EXISTS Schedule_History (
  HistoryId BIGINT AUTO_INCREMENT PRIMARY KEY,
  Xref_ScheduleId BIGINT NOT NULL,
  ScheduleId BIGINT NULL,
  HostUserId INT NULL,
  PurposeId INT NULL,
  PurposeName VARCHAR(200) NULL,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL,
  IsSchedule TINYINT(1) NULL,
  CreatedDate DATETIME NULL,
  UpdatedDate DATETIME NULL,
  CreatedBy INT NULL,
  UpdatedBy INT NULL,
  IsAllDay TINYINT(1) NULL,
  Comments VARCHAR(2000) NULL,
  CompanyId INT NULL,
  IsMember TINYINT(1) NULL,
  TenantId INT NULL,
  TenantName VARCHAR(200) NULL,
  ParentId BIGINT NULL,
  guid VARCHAR(100) NULL,
  CancellationReason VARCHAR(1000) NULL,
  RoomId INT NULL,
  RoomName VARCHAR(200) NULL,
  ClassStatus VARCHAR(50) NULL,
  Description VARCHAR(2000) NULL,
  ClassSubtype VARCHAR(100) NULL,
  MAXCapacity SMALLINT NULL,
  MAXWaitList SMALLINT NULL,
  SessionNature VARCHAR(100) NULL,
  CommisionCalculationMode VARCHAR(50) NULL,
  KEY ix_sh_xref (Xref_ScheduleId)
);

-- Time slots of a room or a trainer closed for booking.
CREATE TABLE IF NOT EXISTS Schedule_BlockedSlot (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  StartDate DATETIME NOT NULL,
  EndDate DATETIME NOT NULL,
  RoomId INT NULL,
  HostId INT NULL,
  TenantId INT NOT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL
);

-- Commission earned by the trainer for a held class or appointment.
CREATE TABLE IF NOT EXISTS Trainer_Commission (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  Xref_ScheduleId BIGINT NOT NULL,
  TenantId INT NULL,
  UserId INT NULL,
  CommissionDate DATETIME NULL,
  Mode VARCHAR(50) NULL,
  Attendees INT NOT NULL DEFAULT 0,
  UNIQUE KEY ux_tc_xref_user (Xref_ScheduleId, UserId)
);

-- Web-booking settings of a purpose and the share of a class a tenant may fill through a protocol.
ALTER TABLE Schedule_Purpose ADD COLUMN IF NOT EXISTS ShowOnWeb TINYINT(1) NOT NULL DEFAULT 1;
CREATE TABLE IF NOT EXISTS Tenant_ClassPercentage (
  tcp_purposeid INT NOT NULL,
  tcp_tenantId INT NOT NULL,
  protocolname VARCHAR(50) NOT NULL,
  tcp_percentage DECIMAL(5,2) NOT NULL DEFAULT 100,
  PRIMARY KEY (tcp_purposeid, tcp_tenantId, protocolname)
);

-- Mobile-app pieces: the member's device, facebook id, app feedback and API log.
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_fbuserid VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_EmailAddress VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_RegId VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_TrackMode VARCHAR(50) NULL;
CREATE TABLE IF NOT EXISTS Member_DeviceDetails (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  memberid INT NOT NULL,
  tenantid INT NULL,
  mobileno VARCHAR(50) NULL,
  osversion VARCHAR(50) NULL,
  devicemodelno VARCHAR(100) NULL,
  device VARCHAR(50) NULL,
  tockenkey VARCHAR(500) NULL,
  CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Api_Feedback (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  FeedbackByID BIGINT NULL,
  Tenantid INT NULL,
  Companyid INT NULL,
  isbranded TINYINT(1) NULL,
  MobileNo VARCHAR(50) NULL,
  FeedbackContent TEXT NULL,
  FeedbackBy VARCHAR(200) NULL,
  AppVersion VARCHAR(50) NULL,
  OSVersion VARCHAR(50) NULL,
  Device VARCHAR(50) NULL,
  Devicemodelno VARCHAR(100) NULL,
  DeviceRAWDetails TEXT NULL,
  CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS Api_Log (
  Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  memberid BIGINT NULL,
  tenantid BIGINT NULL,
  devicetimestamp DATETIME NULL,
  devicetimezone VARCHAR(100) NULL,
  trackmode VARCHAR(50) NULL,
  dateval DATETIME NULL,
  appversion VARCHAR(50) NULL,
  OSVersion VARCHAR(50) NULL,
  Device VARCHAR(50) NULL,
  Devicemodelno VARCHAR(100) NULL,
  DeviceRAWDetails TEXT NULL
);
CREATE TABLE IF NOT EXISTS Company (
  comp_CompanyId INT PRIMARY KEY,
  comp_Name VARCHAR(200) NULL,
  comp_ShortName VARCHAR(50) NULL,
  comp_Status TINYINT(1) NOT NULL DEFAULT 1,
  comp_Emailid VARCHAR(200) NULL,
  comp_website VARCHAR(200) NULL,
  comp_Phone1 VARCHAR(50) NULL,
  comp_Phone2 VARCHAR(50) NULL,
  comp_Fax VARCHAR(50) NULL,
  comp_Address1 VARCHAR(500) NULL,
  comp_Address2 VARCHAR(500) NULL,
  comp_CreatedBy INT NULL,
  comp_Updatedby INT NULL,
  comp_CreatedDate DATETIME NULL,
  Comp_UpdatedDate DATETIME NULL,
  comp_imglogo VARCHAR(500) NULL,
  comp_subDomain VARCHAR(200) NULL,
  comp_SecondCurrency VARCHAR(20) NULL,
  comp_authkey VARCHAR(200) NULL,
  comp_dbBackup VARCHAR(200) NULL,
  comp_Timezone VARCHAR(100) NULL,
  comp_TimezoneValue VARCHAR(50) NULL,
  comp_WebsiteSecurityKey VARCHAR(200) NULL,
  comp_WebsiteEnqFooter VARCHAR(2000) NULL,
  Comp_EmailForward_Key VARCHAR(200) NULL,
  TemplateType VARCHAR(50) NULL,
  MobileApp_AboutUs TEXT NULL
);
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_CompanyId INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_City VARCHAR(100) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_AdminUserId INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_SendSmsWithCountryCode VARCHAR(10) NULL;

-- The schedule occurrence with what its readers show beside it.
CREATE OR REPLACE VIEW Schedule_Detail AS
SELECT s.*, IFNULL(t.tent_Timezone, 'UTC') AS timezone, p.DarkColor AS Color,
  EXISTS (SELECT 1 FROM Schedule o WHERE o.HostUserId = s.HostUserId AND o.Xref_ScheduleId <> s.Xref_ScheduleId
          AND o.StartDate < s.EndDate AND o.EndDate > s.StartDate AND IFNULL(o.ClassStatus, '') <> 'cancelled') AS IsOverlapping,
  cu.UserName AS CreatedByName, uu.UserName AS UpdatedByName, hu.UserName AS HostUserName,
  IFNULL(s.CommisionCalculationMode, p.Commission_calc_mode) AS Commission_calc_mode, p.PurposeType, p.DarkColor AS purposedarkcolor,
  p.LightColor AS purposelightcolor
FROM Schedule s
LEFT JOIN tenant t ON t.tent_tenantId = s.TenantId
LEFT JOIN Schedule_Purpose p ON p.PurposeId = s.PurposeId
LEFT JOIN Users cu ON cu.UserId = s.CreatedBy
LEFT JOIN Users uu ON uu.UserId = s.UpdatedBy
LEFT JOIN Users hu ON hu.UserId = s.HostUserId;

-- SMS to members and hosts about their appointments: the tenant's provider (a RaltaLin.SMS class of
-- GripSMS and its account) and the tenant's templates, with the appointment statuses each one is for.
CREATE TABLE IF NOT EXISTS sms_providersettings (
  smsproviderid INT AUTO_INCREMENT PRIMARY KEY,
  tenantid INT NOT NULL,
  ClassName VARCHAR(100) NOT NULL,
  username VARCHAR(200) NULL,
  password VARCHAR(200) NULL,
  providerIPAddress VARCHAR(200) NULL,
  senderid VARCHAR(50) NULL,
  cdmaheader VARCHAR(50) NULL,
  AdditionalURL VARCHAR(500) NULL,
  ParameterOrder VARCHAR(500) NULL,
  bulkcount INT NULL,
  IsActive TINYINT(1) NOT NULL DEFAULT 1,
  KEY ix_smsprov_tenant (tenantid)
);
CREATE TABLE IF NOT EXISTS sms_template (
  smtp_Id INT AUTO_INCREMENT PRIMARY KEY,
  smtp_TenantId INT NOT NULL,
  smtp_TemplateName VARCHAR(200) NOT NULL,
  smtp_Template_text VARCHAR(2000) NOT NULL,
  smtp_appointmentstatus_multi VARCHAR(100) NULL,
  smtp_Status TINYINT(1) NOT NULL DEFAULT 1,
  KEY ix_smtp_tenant (smtp_TenantId, smtp_TemplateName)
);
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_MobileCountryCode VARCHAR(10) NULL;
