-- Tables of 004's WorkflowBLL (refund requests and their approvers), WebTransactionBLL (balance-payment
-- links), the payment gateways, OracleFusionData and SalesCommissionPlanBLL.

-- A refund request carries the approvers of its workflow as XML and the memberships/POS lines refunded.
ALTER TABLE TblWorkflowRequests MODIFY ApprovalFor TEXT NULL;
ALTER TABLE TblWorkflowRequests ADD COLUMN IF NOT EXISTS Refund_Membership_PosJson TEXT NULL;

-- One row per approver of a request, in approval order: 0 pending, 1 approved, 2 rejected.
CREATE TABLE IF NOT EXISTS tblworkflowrequestlink (
  RequestlinkId BIGINT AUTO_INCREMENT PRIMARY KEY,
  RequestID BIGINT NOT NULL,
  WorkflowID INT NULL,
  ApprovedBy INT NULL,
  ApprovalOrder SMALLINT NULL,
  Status SMALLINT NOT NULL DEFAULT 0,
  Reason VARCHAR(2000) NULL,
  ApprovalDate DATETIME NULL
);

-- A tenant's bulk e-mail provider (none: mails go through the MailParam SMTP server).
CREATE TABLE IF NOT EXISTS bulkemailsetting (
  bese_settingid INT AUTO_INCREMENT PRIMARY KEY,
  bese_tenantid INT NOT NULL,
  bese_activeProvider VARCHAR(50) NULL,
  bese_userid VARCHAR(200) NULL,
  bese_password VARCHAR(200) NULL,
  bese_fromname VARCHAR(200) NULL,
  bese_fromId VARCHAR(200) NULL
);
