-- Follow-ups of 006 (FollowUpBLL): the follow-up types and call responses a tenant offers, the users
-- who can be client reps, and the report queue a scheduled export is saved in.
CREATE TABLE IF NOT EXISTS gym_followuptype (
  fut_Id INT AUTO_INCREMENT PRIMARY KEY,
  fut_TenantId INT NOT NULL,
  fut_Name VARCHAR(100) NOT NULL,
  fut_Status VARCHAR(20) NULL
);

-- The call responses that a follow-up of a status may record.
CREATE TABLE IF NOT EXISTS gym_callresponse (
  cr_Id INT AUTO_INCREMENT PRIMARY KEY,
  cr_TenantId INT NOT NULL,
  cr_FollowupStatus VARCHAR(50) NULL,
  cr_Name VARCHAR(100) NOT NULL
);

ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_Designation VARCHAR(100) NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_status TINYINT NOT NULL DEFAULT 1;

-- A report asked for now or on a schedule, with its procedure and parameters as XML.
CREATE TABLE IF NOT EXISTS ReportEmailQueue (
  QueueID INT AUTO_INCREMENT PRIMARY KEY,
  RequestDate DATETIME NULL,
  RequestedBy INT NULL,
  CenterID INT NULL,
  Parameters TEXT NULL,
  UniqueParameterID VARCHAR(100) NULL,
  RequestType INT NULL,
  Repeats VARCHAR(50) NULL,
  RepeatsEvery INT NULL,
  RepeatWeekDay VARCHAR(50) NULL,
  ScheduleTime TIME NULL,
  ScheduleEndDate DATETIME NULL,
  AccesstemplateID VARCHAR(50) NULL,
  Users VARCHAR(500) NULL,
  TenantIDs VARCHAR(500) NULL
);

-- Workflow rules of 006's WorkflowBLL: who changed a rule last.
ALTER TABLE TblWorkflowMaster ADD COLUMN IF NOT EXISTS UpdatedDate DATETIME NULL;
ALTER TABLE TblWorkflowMaster ADD COLUMN IF NOT EXISTS UpdatedBy INT NULL;

-- One row per approver of a request, in approval order: 0 pending, 1 approved, 2 rejected
-- (the same table 004's refund requests fill).
-- tblworkflowrequestlink: created by 319_workflow_gateways.sql.

-- Business alerts (006 BusinessAlerts): when a back-office user last logged in.
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_LastLoginDate DATETIME NULL;

-- Mail parser (006 MailParser): the companies whose inbox is read for leads, from which date, the
-- mail ids told of the outcome (a company's, or a branch's), and each parsed mail with its outcome
-- (Success, ErrorValidBranch, ErrorInvalidBranch).
CREATE TABLE IF NOT EXISTS MailParser_Company (
  CompanyID INT PRIMARY KEY,
  EmailID VARCHAR(200) NULL,
  LastMailDate DATETIME NULL
);

CREATE TABLE IF NOT EXISTS MailParser_EmailID (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  CompanyID INT NOT NULL,
  BranchID INT NULL,
  EmailID VARCHAR(200) NOT NULL
);

CREATE TABLE IF NOT EXISTS MailParser_Details (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  CompanyID INT NULL,
  Branch VARCHAR(200) NULL,
  BranchID INT NULL,
  Name VARCHAR(200) NULL,
  MobileNo VARCHAR(50) NULL,
  EmailID VARCHAR(200) NULL,
  Comments VARCHAR(2000) NULL,
  Subject VARCHAR(500) NULL,
  MailDate DATETIME NULL,
  Status VARCHAR(30) NULL,
  ErrorMessage VARCHAR(500) NULL,
  MemberID INT NULL,
  CreatedDate DATETIME NULL
);

-- Integrations (006 IntegerationBLL): the integration types offered, a tenant's API setting with its key,
-- and the Fitternity partner listing of a tenant.
CREATE TABLE IF NOT EXISTS API_IntegerationType (
  ID INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS API_TenantConfiguration (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  CompanyID INT NULL,
  Tenantid INT NOT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1,
  IntegerationTypeID INT NOT NULL,
  AuthenticationKey VARCHAR(64) NULL,
  CreatedDate DATETIME NULL,
  Createdby INT NULL,
  UpdateDate DATETIME NULL,
  Updateby INT NULL
);

CREATE TABLE IF NOT EXISTS API_Fitternity (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Tenantid INT NOT NULL,
  CompanyId INT NULL,
  API_TenantConfigurationID INT NULL,
  API_IntegerationTypeID INT NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1,
  CreateEnquiry TINYINT(1) NOT NULL DEFAULT 0,
  CreateBill TINYINT(1) NOT NULL DEFAULT 0,
  Purposeid INT NULL,
  PurposeName VARCHAR(200) NULL,
  CreateAppointment TINYINT(1) NOT NULL DEFAULT 0,
  Createdby INT NULL,
  CreatedDate DATETIME NULL,
  Updateby INT NULL,
  UpdatedDate DATETIME NULL
);

-- Push notifications (006 AWSBAL): each notification recorded for a member's mobile app, and the mobile
-- notification templates of events.
CREATE TABLE IF NOT EXISTS api_notificationdetail (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  memberid VARCHAR(20) NULL,
  topicarn VARCHAR(300) NULL,
  applicationarn VARCHAR(300) NULL,
  platformendpointarn VARCHAR(300) NULL,
  createddate DATETIME NULL,
  mobileno VARCHAR(50) NULL,
  subject VARCHAR(200) NULL,
  message TEXT NULL
);

CREATE TABLE IF NOT EXISTS MobileNotification_Template (
  id INT AUTO_INCREMENT PRIMARY KEY,
  eventname VARCHAR(100) NOT NULL,
  notification VARCHAR(1000) NULL
);
