-- Tables of the access-control service (003) that the kiosks sync with.
CREATE SEQUENCE IF NOT EXISTS ac_eventid_seq;

CREATE TABLE IF NOT EXISTS tenant (
  tent_tenantId INT PRIMARY KEY
);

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

-- Member, product, time stamp and master tables the kiosks read down and write up (columns as the data contracts).

CREATE TABLE IF NOT EXISTS Ac_MemberEnrollment (
  MemberEnrollmentID BIGINT AUTO_INCREMENT PRIMARY KEY,
  `Tenantid` INT NULL,
  `MemberId` INT NULL,
  `MemberName` TEXT NULL,
  `MemberImagePath` TEXT NULL,
  `MemberImage` LONGBLOB NULL,
  `AuthGroupid` SMALLINT NULL,
  `Template` LONGBLOB NULL,
  `Template2` LONGBLOB NULL,
  `Template3` LONGBLOB NULL,
  `RegistrationToTenantid` INT NULL,
  `MemberEnrollmentKey` TEXT NULL,
  `MemberEnrollmentKey_new` TEXT NULL,
  `cardnumber` TEXT NULL,
  `RegistrationDateTime` DATETIME NULL,
  `AnniversaryDate` DATETIME NULL,
  `BirthDate` DATETIME NULL,
  `createdby` INT NULL,
  `updatedby` INT NULL,
  `createddate` DATETIME NULL,
  `updateddate` DATETIME NULL,
  `MachineId` INT NULL,
  `MemberType` TEXT NULL,
  `ClientRepName` TEXT NULL,
  `ClientRepId` INT NULL,
  `ReferredByName` TEXT NULL,
  `ReferredById` INT NULL,
  `OfficeTelNo` TEXT NULL,
  `HomeNo` TEXT NULL,
  `MobileNo` TEXT NULL,
  `SecondMobileNo` TEXT NULL,
  `SecondLandLineNo` TEXT NULL,
  `Email` TEXT NULL,
  `PersonalizedMessage` TEXT NULL,
  `MedicalAlert` TEXT NULL,
  `GeneralInfo` TEXT NULL,
  `Gender` TEXT NULL,
  `Meco_Status` TEXT NULL,
  `Balance_Due` DOUBLE NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (Tenantid, MemberId)
);

CREATE TABLE IF NOT EXISTS Ac_AccessVerificationCustomer (
  AccessVerficationCustomerId BIGINT AUTO_INCREMENT PRIMARY KEY,
  `Tenantid` INT NULL,
  `CompanyId` INT NULL,
  `MemberID` INT NULL,
  `MemberName` TEXT NULL,
  `ClubName` TEXT NULL,
  `ProductId` INT NULL,
  `ProductName` TEXT NULL,
  `ValidFrom` DATETIME NULL,
  `ValidTo` DATETIME NULL,
  `ProductType` INT NULL,
  `ProductTypeName` TEXT NULL,
  `SessionType` TEXT NULL,
  `Status` TEXT NULL,
  `MemberProductInfoId` INT NULL,
  `CreatedDate` DATETIME NULL,
  `Updateddate` DATETIME NULL,
  `TimingFrom1` TEXT NULL,
  `TimingsTo1` TEXT NULL,
  `TimingFrom2` TEXT NULL,
  `TimingsTo2` TEXT NULL,
  `TimingFrom3` TEXT NULL,
  `TimingsTo3` TEXT NULL,
  `TimingFrom4` TEXT NULL,
  `TimingsTo4` TEXT NULL,
  `TimingFrom5` TEXT NULL,
  `TimingsTo5` TEXT NULL,
  `UseableDays` INT NULL,
  `UsedDays` INT NULL,
  `ReciprocityUsableDays` INT NULL,
  `ReciprocityUsedDays` INT NULL,
  `SessionDuration` INT NULL,
  `NoOfSessions` INT NULL,
  `SessionOwnerId` INT NULL,
  `SessionOwnerName` TEXT NULL,
  `Max_Freezing_day` INT NULL,
  `Min_Freezing_day` INT NULL,
  `BasePrty1` INT NULL,
  `BasePrty2` INT NULL,
  `BasePrty3` INT NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (MemberProductInfoId)
);

CREATE TABLE IF NOT EXISTS Ac_MemberProduct_Freeze (
  `Id` INT NULL,
  `CustomerId` INT NULL,
  `ProductId` INT NULL,
  `FreezFromDate` DATETIME NULL,
  `FreezToDate` DATETIME NULL,
  `UpdatedBy` INT NULL,
  `Updateddate` DATETIME NULL,
  `PackageId` INT NULL,
  `CampaginId` INT NULL,
  `tenantId` INT NULL,
  `Status` TEXT NULL,
  `Comments` TEXT NULL,
  `GroupPaymentId` TEXT NULL,
  `MemberProductInfoId` INT NULL,
  `Comment` TEXT NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (Id)
);

CREATE TABLE IF NOT EXISTS Ac_MemberTimeStamp (
  AutoId BIGINT AUTO_INCREMENT PRIMARY KEY,
  `MemberTimeStampID` BIGINT NULL,
  `TimeStampTenantid` INT NULL,
  `MemberTenantId` INT NULL,
  `MemberID` INT NULL,
  `AuthMachineType` INT NULL,
  `ProductType` INT NULL,
  `ProductTypeName` TEXT NULL,
  `ProductID` INT NULL,
  `AccessStatus` TINYINT(1) NULL,
  `MemberProductInfoid` INT NULL,
  `AccessVerficationId` INT NULL,
  `AccessStatusReason` TEXT NULL,
  `TimeStamp` DATETIME NULL,
  `In` TINYINT(1) NULL,
  `Out` TINYINT(1) NULL,
  `Createddate` DATETIME NULL,
  `MachineId` INT NULL,
  `MachineTime` DATETIME NULL,
  `ServerTime` DATETIME NULL,
  `TimeType` TEXT NULL,
  `MachineTimeVerifiedby` INT NULL,
  `VerifiedTime` DATETIME NULL,
  `VerifiedComments` TEXT NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (MachineId, MemberTimeStampID)
);

CREATE TABLE IF NOT EXISTS Ac_UserTimeStamp (
  AutoId BIGINT AUTO_INCREMENT PRIMARY KEY,
  `AccessStatus` TINYINT(1) NULL,
  `AccessStatusReason` TEXT NULL,
  `AuthMachineType` INT NULL,
  `CreatedBy` INT NULL,
  `Createddate` DATETIME NULL,
  `In` TINYINT(1) NULL,
  `MachineId` INT NULL,
  `MachineTime` DATETIME NULL,
  `MachineTimeVerifiedby` BIGINT NULL,
  `Out` TINYINT(1) NULL,
  `ServerTime` DATETIME NULL,
  `TZ_CreatedDate` DATETIME NULL,
  `TZ_TimeStamp` DATETIME NULL,
  `TimeStamp` DATETIME NULL,
  `TimeStampTenantid` INT NULL,
  `TimeType` TEXT NULL,
  `UserId` INT NULL,
  `UserTenantId` INT NULL,
  `UserTimeStampId` BIGINT NULL,
  `VerifiedComments` TEXT NULL,
  `VerifiedTime` DATETIME NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (MachineId, UserTimeStampId)
);

CREATE TABLE IF NOT EXISTS CountryMaster (
  `Coma_Id` INT NULL,
  `Coma_Name` TEXT NULL,
  `Coma_Status` TINYINT(1) NULL,
  `Coma_StdCode` TEXT NULL,
  `Coma_CreatedDate` DATETIME NULL,
  `Coma_UpdatedDate` DATETIME NULL,
  `Coma_Nationality` TEXT NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (Coma_Id)
);

CREATE TABLE IF NOT EXISTS StateMaster (
  `Stma_StateCode` INT NULL,
  `Stma_StateName` TEXT NULL,
  `Stma_CountryCode` INT NULL,
  `Stma_CreatedDate` DATETIME NULL,
  `Stma_UpdatedDate` DATETIME NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (Stma_StateCode)
);

CREATE TABLE IF NOT EXISTS CityMaster (
  `Cima_CityCode` INT NULL,
  `Cima_CityName` TEXT NULL,
  `Cima_StateCode` INT NULL,
  `Cima_CountryCode` INT NULL,
  `Cima_City_StdCode` TEXT NULL,
  `Cima_CreatedDate` DATETIME NULL,
  `Cima_UpdatedDate` DATETIME NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (Cima_CityCode)
);

CREATE TABLE IF NOT EXISTS AC_ReciprocityTenantGroup (
  `ReciprocityId` INT NULL,
  `GroupName` TEXT NULL,
  `TenantId` INT NULL,
  `TenantName` TEXT NULL,
  `CompanyId` INT NULL,
  `CountryId` INT NULL,
  `StateId` INT NULL,
  `CityId` INT NULL,
  `SupportiveProductType` TEXT NULL,
  `Status` TINYINT(1) NULL,
  `CreatedDate` DATETIME NULL,
  `UpdatedDate` DATETIME NULL,
  EventId BIGINT NOT NULL DEFAULT 0,
  UNIQUE KEY (ReciprocityId, TenantId)
);
