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
