-- Users, login log, tenants' IP addresses and host headers, centres and masters of 006.

-- Login, status and IP rule of a user; his account details.
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_password VARCHAR(200) NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_status TINYINT(1) NOT NULL DEFAULT 1;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_ipSetting VARCHAR(500) NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_Designation VARCHAR(100) NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_Birthdate DATE NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_PasswordUpdatedDate DATETIME NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_ImageExtension VARCHAR(20) NULL;
ALTER TABLE UserAccessTemplate ADD COLUMN IF NOT EXISTS uat_status INT NULL;

-- Every login attempt, granted or refused.
CREATE TABLE IF NOT EXISTS UserTimeStamp (
  TimeStampId INT AUTO_INCREMENT PRIMARY KEY,
  Login_Id VARCHAR(100) NULL,
  UserName VARCHAR(200) NULL,
  UserId INT NULL,
  companyid INT NULL,
  IP_Address VARCHAR(100) NULL,
  CompanyName VARCHAR(200) NULL,
  Message VARCHAR(200) NULL,
  LoginDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- A user's photos.
CREATE TABLE IF NOT EXISTS User_Images (
  ImageId INT AUTO_INCREMENT PRIMARY KEY,
  UserId INT NOT NULL,
  CompanyId INT NULL,
  ImageExtension VARCHAR(20) NULL,
  UploadedBy INT NULL,
  UploadedDate DATETIME NULL
);

-- The club's own addresses (comma list) that a user's IP rule may name, and its status.
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_IPAddress VARCHAR(500) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_status TINYINT(1) NOT NULL DEFAULT 1;
-- The host name a company's back office is reached under.
ALTER TABLE Company ADD COLUMN IF NOT EXISTS comp_HostHeader VARCHAR(200) NULL;
-- The account manager (a user) who looks after a club.
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_AccountManager INT NULL;

-- A company's membership templates: each row one option (otp, freeze ...) of a template with its value,
-- and the clubs each template is given to.
CREATE TABLE IF NOT EXISTS MembershipTemplate (
  TemplateId INT AUTO_INCREMENT PRIMARY KEY,
  CompanyId INT NOT NULL,
  TemplateName VARCHAR(200) NOT NULL,
  OptionName VARCHAR(100) NOT NULL,
  OptionValue VARCHAR(100) NULL,
  status TINYINT(1) NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS MembershipTemplateAccess (
  TemplateId INT NOT NULL,
  TenantId INT NOT NULL,
  PRIMARY KEY (TemplateId, TenantId)
);

-- Masters: categories and their groups, regions of a company.
CREATE TABLE IF NOT EXISTS Category (
  CategoryID INT AUTO_INCREMENT PRIMARY KEY,
  CategoryName VARCHAR(200) NOT NULL,
  CategoryStatus TINYINT(1) NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS CategoryGroup (
  GroupID INT AUTO_INCREMENT PRIMARY KEY,
  GroupName VARCHAR(200) NOT NULL,
  GroupCategories TEXT NULL,
  GroupGender VARCHAR(20) NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1,
  CompanyId INT NULL
);
CREATE TABLE IF NOT EXISTS Regions (
  RegionId INT AUTO_INCREMENT PRIMARY KEY,
  RegionName VARCHAR(200) NOT NULL,
  CompanyId INT NOT NULL
);

-- A company's product types (names unique within the company) and their groups.
CREATE TABLE IF NOT EXISTS CompanyProductType (
  CompanyProducttypeid INT AUTO_INCREMENT PRIMARY KEY,
  companyid INT NOT NULL,
  producttypename VARCHAR(200) NOT NULL,
  status TINYINT(1) NOT NULL DEFAULT 1,
  groupid INT NULL,
  createdby INT NULL,
  createddate DATETIME NULL,
  updatedby INT NULL,
  updateddate DATETIME NULL
);
CREATE TABLE IF NOT EXISTS ProductTypeGroup (
  groupid INT AUTO_INCREMENT PRIMARY KEY,
  companyid INT NOT NULL,
  groupname VARCHAR(200) NOT NULL,
  createdby INT NULL,
  createddate DATETIME NULL
);

-- The sales rep's incentive row of a bill.
CREATE TABLE IF NOT EXISTS IncentiveBillDetail (
  IncentiveBillDetailId INT AUTO_INCREMENT PRIMARY KEY,
  BillId INT NOT NULL,
  TenantId INT NOT NULL,
  SalesRepId INT NULL,
  BillDate DATETIME NULL,
  ReceiptId INT NULL
);

-- The trainer last given a purpose's appointments automatically (round robin over the free trainers).
CREATE TABLE IF NOT EXISTS AutoAppointmentWith (
  tenantid INT NOT NULL,
  purposeid INT NOT NULL,
  appointmentwithid INT NOT NULL,
  updatefor VARCHAR(50) NULL,
  updatedby INT NULL,
  updatedate DATETIME NULL,
  PRIMARY KEY (tenantid, purposeid)
);

-- The statuses an appointment of a member can take (006's ScheduleStatus).
CREATE TABLE IF NOT EXISTS Schedule_Status (
  StatusId SMALLINT PRIMARY KEY,
  StatusName VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO Schedule_Status (StatusId, StatusName) VALUES
  (1, 'No Action'), (2, 'Attended'), (3, 'Cancelled'), (4, 'No Show'), (5, 'Confirmed'), (6, 'Waitlist'), (7, 'Hold');

-- Member screens: the session owner of a membership, the OTP settings of a club's pages and groups,
-- the POS enquiry form's defaults and the search index's error log.
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_SessionOwner INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_mobiledigit INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_phonedigit INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_DefaultAge INT NULL;
CREATE TABLE IF NOT EXISTS otp_setting (
  otp_setting_id INT AUTO_INCREMENT PRIMARY KEY,
  otp_tenantid INT NULL,
  otp_companyid INT NULL,
  otp_setting_groupname VARCHAR(100) NULL,
  otp_setting_pagename_otp VARCHAR(100) NULL,
  otp_for VARCHAR(10) NULL,
  otp_setting_priority INT NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS ElasticSearch_ErrorLog (
  ErrorLogId INT AUTO_INCREMENT PRIMARY KEY,
  MemberId INT NOT NULL,
  response TEXT NULL,
  optType VARCHAR(50) NULL,
  LoggedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
-- The fields of a club's member forms (by page), their section, caption, control and whether required.
CREATE TABLE IF NOT EXISTS MemberCommon_Fields (
  Field_Id INT AUTO_INCREMENT PRIMARY KEY,
  tenantid INT NOT NULL,
  Page_Name VARCHAR(100) NOT NULL,
  Section VARCHAR(50) NULL,
  Field_Name VARCHAR(100) NOT NULL,
  Field_Caption VARCHAR(200) NULL,
  ControlType VARCHAR(50) NULL,
  Req_Validate TINYINT(1) NOT NULL DEFAULT 0,
  SortOrder INT NOT NULL DEFAULT 0
);
-- The languages a club offers its clients.
CREATE TABLE IF NOT EXISTS Tenant_Language (
  id INT AUTO_INCREMENT PRIMARY KEY,
  tenantid INT NOT NULL,
  name VARCHAR(100) NOT NULL
);
