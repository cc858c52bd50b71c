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
