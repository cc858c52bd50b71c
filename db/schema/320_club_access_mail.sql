-- Tables of 004's access control (template clears, key fobs), clubs and tenants, member reads, e-mail and SMS.

-- Who cleared a member's templates, when and why (AccessControlBLL.ClearTemplateHistory_Insert).
CREATE TABLE IF NOT EXISTS ClearTemplateHistory (
  ClearTemplateHistoryId INT AUTO_INCREMENT PRIMARY KEY,
  MemberId INT NULL,
  TemplateClearedby_Id INT NULL,
  TenantId INT NULL,
  CreatedDate DATETIME NULL,
  Comment VARCHAR(1000) NULL,
  TemplateClearby_Name VARCHAR(200) NULL
);

-- The club's own e-mail address (notices of cleared templates go to it; TenantBLL reads it as tent_emailid).
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_emailid VARCHAR(200) NULL;

-- The club's card as the centre API gives it (TenantBLL.Get_CenterById, Get_CentersList).
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Status VARCHAR(20) NOT NULL DEFAULT 'Active';
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_image VARCHAR(500) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_phone1 VARCHAR(50) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_minage INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_brand INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_brandname VARCHAR(200) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Address VARCHAR(500) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_branch_pincode VARCHAR(20) NULL;
ALTER TABLE CountryMaster ADD COLUMN IF NOT EXISTS Coma_IsoCode VARCHAR(10) NULL;

-- The clubs a centralised user may work in besides his own (CentralizedClubBll).
CREATE TABLE IF NOT EXISTS centuserclubaccess (
  cuca_Id INT AUTO_INCREMENT PRIMARY KEY,
  cuca_UserId INT NOT NULL,
  cuca_TenantId INT NOT NULL,
  cuca_CreatedBy INT NULL,
  cuca_CreatedDate DATETIME NULL,
  UNIQUE KEY (cuca_UserId, cuca_TenantId)
);

-- A user's export rights (UserAccessTemplateBLL.Get_User maps them).
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_export_to_excel INT NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_sensitive_export_to_excel VARCHAR(20) NULL;
ALTER TABLE Users ADD COLUMN IF NOT EXISTS User_sensitivedata VARCHAR(20) NULL;

-- The member's prepaid wallet (Gym_MemberCommon_Get_Data's Balance), as 004's prepaid wallet declares it.
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_PrepaidBalance DECIMAL(18,2) NOT NULL DEFAULT 0;

-- A member's repeated enquiries and promised visits (MemberCommonBLL).
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_RepeatEnquiryCount INT NOT NULL DEFAULT 0;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_LastEnquiryDate DATETIME NULL;
CREATE TABLE IF NOT EXISTS gym_promised (
  prom_Id INT AUTO_INCREMENT PRIMARY KEY,
  prom_MemberId INT NOT NULL,
  prom_TenantId INT NULL,
  prom_PromisedDate DATETIME NULL,
  prom_Comments VARCHAR(1000) NULL,
  prom_CreatedBy VARCHAR(20) NULL,
  prom_CreatedDate DATETIME NULL
);

-- PAR-Q: the club's health questions, a member's answers and the documents he attached.
CREATE TABLE IF NOT EXISTS par_question (
  parq_QuestionId INT AUTO_INCREMENT PRIMARY KEY,
  parq_TenantId INT NOT NULL,
  parq_Question VARCHAR(1000) NOT NULL,
  parq_Order INT NOT NULL DEFAULT 0,
  parq_Status INT NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS par_response (
  parr_MemberId INT NOT NULL,
  parr_TenantId INT NOT NULL,
  parr_QuestionId INT NOT NULL,
  parr_Answer VARCHAR(20) NULL,
  parr_Comments VARCHAR(1000) NULL,
  PRIMARY KEY (parr_MemberId, parr_TenantId, parr_QuestionId)
);
CREATE TABLE IF NOT EXISTS par_attachment (
  para_Id INT AUTO_INCREMENT PRIMARY KEY,
  para_MemberId INT NOT NULL,
  para_TenantId INT NOT NULL,
  para_FileName VARCHAR(500) NULL,
  para_FilePath VARCHAR(1000) NULL
);

-- A club's bulk e-mail account with the mail API (as the balance-payment link declares it), with the company
-- it may also belong to (tenant 0), its sub-account and the credits left.
-- bulkemailsetting: created by 319_workflow_gateways.sql.
ALTER TABLE bulkemailsetting ADD COLUMN IF NOT EXISTS bese_companyid INT NULL;
ALTER TABLE bulkemailsetting ADD COLUMN IF NOT EXISTS bese_subaccount VARCHAR(100) NULL;
ALTER TABLE bulkemailsetting ADD COLUMN IF NOT EXISTS bese_balance INT NOT NULL DEFAULT 0;

-- Every e-mail sent to a member or user, with what the mail API answered (status 3 sent, 10-13 failed).
CREATE TABLE IF NOT EXISTS gym_emailqueue (
  emqu_Id BIGINT AUTO_INCREMENT PRIMARY KEY,
  emqu_MemberId INT NULL,
  emqu_EmailType VARCHAR(20) NULL,
  emqu_EmailFor VARCHAR(20) NULL,
  emqu_PageName VARCHAR(200) NULL,
  emqu_TemplateId INT NULL,
  emqu_SubTemplateId INT NULL,
  emqu_LanguageId INT NULL,
  emqu_CreatedDate DATETIME NULL,
  emqu_ResponseJobId VARCHAR(100) NULL,
  emqu_Variables TEXT NULL,
  emqu_TemplateText LONGTEXT NULL,
  emqu_Subject VARCHAR(1000) NULL,
  emqu_HeaderFooterRequired TINYINT(1) NULL,
  emqu_EmailHeader TEXT NULL,
  emqu_EmailFooter TEXT NULL,
  emqu_FileName VARCHAR(500) NULL,
  emqu_FilePath TEXT NULL,
  emqu_TenantId INT NULL,
  emqu_CompanyId INT NULL,
  emqu_CreatedById INT NULL,
  emqu_CreatedByName VARCHAR(200) NULL,
  emqu_Status VARCHAR(50) NULL,
  emqu_StatusId INT NULL,
  emqu_ErrorMessage TEXT NULL,
  emqu_FromEmailId VARCHAR(200) NULL,
  emqu_ToEmailId VARCHAR(500) NULL,
  KEY ix_emqu_member (emqu_MemberId)
);

-- Mails that could not be built for sending (the error text in TemplateName, as the caller sends it).
CREATE TABLE IF NOT EXISTS bulkmailerrorlog (
  bmel_Id INT AUTO_INCREMENT PRIMARY KEY,
  bmel_EmailId VARCHAR(500) NULL,
  bmel_SentDate DATETIME NULL,
  bmel_SentBy INT NULL,
  bmel_TemplateName TEXT NULL,
  bmel_TenantId INT NULL
);
