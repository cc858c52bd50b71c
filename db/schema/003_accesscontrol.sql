-- Tables of the access-control service (003) that the kiosks sync with.
CREATE SEQUENCE IF NOT EXISTS ac_eventid_seq;

CREATE TABLE IF NOT EXISTS tenant (
  tent_tenantId INT PRIMARY KEY
);
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Timezone VARCHAR(100) NULL;

CREATE TABLE IF NOT EXISTS Ac_AuthMachineTenantConfig (
  MachineId INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NOT NULL,
  CompanyId INT NULL,
  MachineKey VARCHAR(100) NOT NULL UNIQUE,
  TenantName VARCHAR(200) NULL,
  FriendlyName VARCHAR(200) NULL,
  Description VARCHAR(500) NULL,
  MACAddress VARCHAR(50) NULL,
  IPAddress VARCHAR(50) NULL,
  HostUrl VARCHAR(500) NULL,
  ModelId INT NULL,
  ModelName VARCHAR(100) NULL,
  AuthGroupId INT NULL,
  AuthGroupName VARCHAR(100) NULL,
  ReaderType VARCHAR(50) NULL,
  SoftwareVersion VARCHAR(50) NULL,
  DBVersion VARCHAR(50) NULL,
  ScreenOptions VARCHAR(200) NULL,
  Localization VARCHAR(50) NULL,
  Appointment_Attendance VARCHAR(50) NULL,
  SecurityLevel VARCHAR(50) NULL,
  RegistrationSecurityLevel VARCHAR(50) NULL,
  VerificationMode VARCHAR(50) NULL,
  SupportiveProductType VARCHAR(200) NULL,
  DefaultProductType INT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1,
  Used TINYINT(1) NOT NULL DEFAULT 0,
  EditableShiftTiming TINYINT(1) NOT NULL DEFAULT 0,
  MultipleMembershipPopup TINYINT(1) NOT NULL DEFAULT 0,
  ShowContainer TINYINT(1) NOT NULL DEFAULT 0,
  FirstStartDate DATETIME NULL,
  LastUsedDate DATETIME NULL,
  TenantImagePath VARCHAR(500) NULL,
  CreatedBy INT NULL,
  UpdatedBy INT NULL,
  CreatedDate DATETIME NULL,
  UpdatedDate DATETIME NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  KEY (TenantId)
);

CREATE TABLE IF NOT EXISTS Ac_Users (
  AutoId BIGINT AUTO_INCREMENT PRIMARY KEY,
  Id BIGINT NULL, CompanyId INT NULL, UserId INT NOT NULL, TenantId INT NOT NULL,
  FirstName VARCHAR(200) NULL, LastName VARCHAR(200) NULL, UserName VARCHAR(200) NULL, Logon VARCHAR(200) NULL,
  EmailId VARCHAR(200) NULL, Status TINYINT(1) NULL, AccessTemplateRights INT NULL, Notification INT NULL, Role INT NULL,
  Department VARCHAR(200) NULL, Designation VARCHAR(200) NULL, IPSetting VARCHAR(200) NULL, MobileNo VARCHAR(50) NULL,
  MobileCountryCode VARCHAR(20) NULL, DefaultLanguage VARCHAR(50) NULL, BirthDate DATETIME NULL, PasswordUpdatedDate DATETIME NULL,
  Template LONGBLOB NULL, Template2 LONGTEXT NULL, Template3 LONGBLOB NULL, EmployeeEnrollmentKey VARCHAR(100) NULL,
  TemplateUpdatedBy INT NULL, TemplateUpdatedBy2 INT NULL, TemplateUpdatedBy3 INT NULL,
  TemplateUpdatedDate DATETIME NULL, TemplateUpdatedDate2 DATETIME NULL, TemplateUpdatedDate3 DATETIME NULL,
  EmployeeImagePath VARCHAR(500) NULL, AuthGroupId INT NULL, RegistrationToTenantid INT NULL, RegistrationDateTime DATETIME NULL,
  EmployeeEnrollmentKey_new INT NULL, Privilege VARCHAR(50) NULL, MachineId INT NULL, CreatedBy INT NULL, UpdatedBy INT NULL,
  CreatedDate DATETIME NULL, UpdatedDate DATETIME NULL, TemplateClearedBy INT NULL, TemplateClearedDate DATETIME NULL,
  TZ_TemplateClearedDate DATETIME NULL, TZ_RegistrationDateTime DATETIME NULL, TZ_CreatedDate DATETIME NULL, TZ_UpdatedDate DATETIME NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (TenantId, UserId)
);

CREATE TABLE IF NOT EXISTS Ac_UserShift (
  AutoId BIGINT AUTO_INCREMENT PRIMARY KEY,
  userShiftId BIGINT NOT NULL, shiftId VARCHAR(50) NULL, shiftName VARCHAR(200) NULL, userShiftDate DATETIME NULL,
  userID INT NULL, type VARCHAR(50) NULL, comments VARCHAR(1000) NULL, CenterID INT NULL, MachineId INT NOT NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (MachineId, userShiftId)
);

CREATE TABLE IF NOT EXISTS Ac_UserShiftTimeStamp (
  AutoId BIGINT AUTO_INCREMENT PRIMARY KEY,
  userShiftTimeStampAutoId BIGINT NOT NULL, userShiftID BIGINT NULL, subShiftID VARCHAR(50) NULL, subShiftName VARCHAR(200) NULL,
  UserShiftTimeStamp DATETIME NULL, TZ_UserShiftTimeStamp DATETIME NULL, timeInOut VARCHAR(10) NULL,
  LateReason VARCHAR(500) NULL, LateComments VARCHAR(1000) NULL, CenterID INT NULL, CenterName VARCHAR(200) NULL,
  MachineId INT NOT NULL, ShiftId VARCHAR(50) NULL, UserShiftDate DATETIME NULL, UserId INT NULL,
  EarlyReason VARCHAR(500) NULL, EarlyComments VARCHAR(1000) NULL, MachineTime DATETIME NULL, ServerTime DATETIME NULL,
  TimeType VARCHAR(50) NULL, MachineTimeVerifiedby INT NULL, VerifiedTime DATETIME NULL, VerifiedComments VARCHAR(1000) NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (MachineId, userShiftTimeStampAutoId)
);

CREATE TABLE IF NOT EXISTS ShiftMaster (
  shiftAutoId INT AUTO_INCREMENT PRIMARY KEY,
  ShiftId VARCHAR(50) NOT NULL, ShiftName VARCHAR(200) NULL, SubShiftID VARCHAR(50) NULL, SubShiftName VARCHAR(200) NULL,
  StartTime DATETIME NULL, EndTime DATETIME NULL, No_Of_Hours INT NULL, BufferTime INT NULL, IsOpenShift INT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1, TenantID INT NULL, EventId BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Ac_StaffAttendanceFirstInLastOut (
  AttendanceId BIGINT AUTO_INCREMENT PRIMARY KEY,
  UserId INT NOT NULL, AttendanceDate DATE NOT NULL, CenterId INT NULL, ShiftId VARCHAR(50) NULL, SubShiftId VARCHAR(50) NULL,
  InTime DATETIME NULL, OutTime DATETIME NULL, AttendanceStatus VARCHAR(50) NULL,
  LateReason VARCHAR(500) NULL, LateComments VARCHAR(1000) NULL, EarlyReason VARCHAR(500) NULL, EarlyComments VARCHAR(1000) NULL,
  MachineTime DATETIME NULL, ServerTime DATETIME NULL, TimeType VARCHAR(50) NULL, MachineTimeVerifiedby INT NULL,
  VerifiedTime DATETIME NULL, VerifiedComments VARCHAR(1000) NULL,
  KEY (UserId, AttendanceDate)
);

CREATE TABLE IF NOT EXISTS Ac_ErrorLog (
  AutoId BIGINT AUTO_INCREMENT PRIMARY KEY,
  erlo_Id INT NULL, erlo_ErrorMessage LONGTEXT NULL, erlo_MachineId VARCHAR(50) NULL, erlo_CreatedDate DATETIME NULL,
  erlo_tenantId INT NULL, erlo_SoftwareVersion VARCHAR(50) NULL, erlo_ExceptionCategory VARCHAR(200) NULL, TZ_erlo_CreatedDate DATETIME NULL
);

CREATE TABLE IF NOT EXISTS Ac_PalmMatchingDetails (
  AutoId BIGINT AUTO_INCREMENT PRIMARY KEY,
  ClientAutoId INT NULL, Tenantid INT NULL, Memberid INT NULL, MemberName VARCHAR(200) NULL,
  MatchingMemberid INT NULL, MatchingMemberName VARCHAR(200) NULL, CreatedDate VARCHAR(50) NULL, RecordType VARCHAR(50) NULL
);

CREATE TABLE IF NOT EXISTS Ac_Sync (
  Sync_Id INT AUTO_INCREMENT PRIMARY KEY,
  Sync_For_Date DATETIME NULL, Sync_On_Date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  TenantId INT NOT NULL, MachineId INT NOT NULL, EventId BIGINT NOT NULL DEFAULT 0, TableName VARCHAR(100) NOT NULL,
  MachineTime DATETIME NULL, ServerTime DATETIME NULL,
  KEY (TenantId, MachineId, TableName)
);
