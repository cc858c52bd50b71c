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

-- The SMS log and e-mail log serial numbers of a balance-payment link sent.
ALTER TABLE TblWorkflowRequestLog ADD COLUMN IF NOT EXISTS SMS_SrNo BIGINT NULL;
ALTER TABLE TblWorkflowRequestLog ADD COLUMN IF NOT EXISTS Mail_SrNo BIGINT NULL;

-- A tenant's live e-mail templates by name (emtp) with the language text sent (emstp).
CREATE TABLE IF NOT EXISTS email_template (
  emtp_id INT AUTO_INCREMENT PRIMARY KEY,
  emtp_TenantId INT NOT NULL,
  emtp_TemplateName VARCHAR(200) NOT NULL,
  emtp_Status TINYINT(1) NOT NULL DEFAULT 1,
  emstp_id INT NOT NULL DEFAULT 1,
  emstp_SubTemplateId INT NOT NULL DEFAULT 0,
  emstp_subject VARCHAR(500) NULL,
  emstp_text TEXT NULL
);

-- A company's online payment gateway per tenant (bank file settings): merchant, key and secret, currency.
CREATE TABLE IF NOT EXISTS onlinebankfilesettings (
  obfs_id INT AUTO_INCREMENT PRIMARY KEY,
  obfs_tenantid INT NOT NULL,
  obfs_companyid INT NOT NULL,
  obfs_status TINYINT(1) NOT NULL DEFAULT 1,
  obfs_merchantid VARCHAR(100) NULL,
  obfs_merchantname VARCHAR(200) NULL,
  obfs_currencycode VARCHAR(10) NULL,
  obfs_merchantaccountnumber VARCHAR(200) NULL,
  obfs_merchantifccode VARCHAR(200) NULL,
  PG_Name VARCHAR(50) NULL
);

-- A member's card token at the gateway (a contract's recurring payments).
CREATE TABLE IF NOT EXISTS membertoken (
  MemberTokenId INT AUTO_INCREMENT PRIMARY KEY,
  Memberid INT NOT NULL,
  Tenantid INT NOT NULL,
  CardNo VARCHAR(30) NULL,
  CardExpiry DATETIME NULL,
  UpdateDate DATETIME NULL,
  lastfourdig INT NULL,
  Creadtedby INT NULL,
  CardHolderName VARCHAR(200) NULL,
  BankName VARCHAR(100) NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1,
  TokenId VARCHAR(100) NULL,
  CardType VARCHAR(50) NULL
);

-- Oracle Fusion mappings of a company: chart-of-accounts segment values (1 company, 4 account with its
-- type, 5 category), memo lines, receipt classes; per tenant: cost centre, products and receipt methods.
CREATE TABLE IF NOT EXISTS oracle_segment (
  SegmentID INT AUTO_INCREMENT PRIMARY KEY,
  SegmentNo TINYINT NOT NULL,
  Type VARCHAR(50) NULL,
  Name VARCHAR(200) NULL,
  Value INT NULL,
  CompanyID INT NOT NULL,
  Status INT NOT NULL DEFAULT 1,
  UserID INT NULL
);
CREATE TABLE IF NOT EXISTS oracle_memoline (
  MemoLineID INT AUTO_INCREMENT PRIMARY KEY,
  MemoLineName VARCHAR(200) NOT NULL,
  CompanyID INT NOT NULL,
  Status INT NOT NULL DEFAULT 1,
  UserID INT NULL
);
CREATE TABLE IF NOT EXISTS oracle_receiptclass (
  ReceiptClassID INT AUTO_INCREMENT PRIMARY KEY,
  ReceiptClass VARCHAR(200) NOT NULL,
  CompanyID INT NOT NULL,
  Status INT NOT NULL DEFAULT 1,
  UserID INT NULL
);
CREATE TABLE IF NOT EXISTS oracle_tenantcostcenter (
  TenantID INT PRIMARY KEY,
  Description VARCHAR(200) NULL,
  Segment1 INT NULL,
  Segment2 INT NULL,
  Segment5 INT NULL,
  IsActive INT NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS oracle_productmap (
  TenantID INT NOT NULL,
  ProductID INT NOT NULL,
  DeferredRevenueValue INT NULL,
  RevenueRecognitionValue INT NULL,
  MemoLineName VARCHAR(200) NULL,
  PRIMARY KEY (TenantID, ProductID)
);
CREATE TABLE IF NOT EXISTS oracle_receiptmethod (
  ReceiptMethodID INT AUTO_INCREMENT PRIMARY KEY,
  TenantID INT NOT NULL,
  ReceiptClass VARCHAR(200) NULL,
  ReceiptMethod_FF VARCHAR(100) NULL,
  ReceiptMethod_Fusion VARCHAR(200) NULL,
  Bank VARCHAR(200) NULL,
  Branch VARCHAR(200) NULL,
  Account VARCHAR(100) NULL,
  UserID INT NULL
);

-- Sales commission plans of a month: product-wise target slabs (units from-to earning a value, a percent of
-- the worth sold or an amount per unit) and the sales reps with their targets; each rep's processed and
-- approved commission of a month.
CREATE TABLE IF NOT EXISTS sales_commission_plan (
  saco_planid INT AUTO_INCREMENT PRIMARY KEY,
  TenantID INT NOT NULL,
  PlanMonth VARCHAR(20) NOT NULL,
  PlanName VARCHAR(200) NULL,
  CommissionOn VARCHAR(50) NULL,
  PlanStatus VARCHAR(20) NULL,
  CommissionType VARCHAR(50) NULL,
  PlanType VARCHAR(50) NULL,
  CreatedDate DATETIME NULL
);
CREATE TABLE IF NOT EXISTS sales_commission_product (
  copro_commissionproductid INT AUTO_INCREMENT PRIMARY KEY,
  saco_planid INT NOT NULL,
  TenantID INT NOT NULL,
  ProductTypeID INT NULL,
  ProductID INT NULL,
  TargetUnitFrom INT NULL,
  TargetUnitNo INT NULL,
  TargetUnitTo INT NULL,
  TargetUnitValue DECIMAL(18,2) NULL,
  TargetUnitType VARCHAR(20) NULL
);
CREATE TABLE IF NOT EXISTS sales_commission_salesrep (
  cosr_id INT AUTO_INCREMENT PRIMARY KEY,
  saco_planid INT NOT NULL,
  TenantID INT NOT NULL,
  SalesRepID INT NOT NULL,
  TargetUnits INT NULL
);
CREATE TABLE IF NOT EXISTS sales_commission_process (
  scp_id INT AUTO_INCREMENT PRIMARY KEY,
  planId INT NOT NULL,
  planmonth VARCHAR(20) NOT NULL,
  salesrepId INT NOT NULL,
  totalUnitSold VARCHAR(50) NULL,
  totalUnitSoldWorth VARCHAR(50) NULL,
  totalCommisionEarn VARCHAR(50) NULL,
  cancelCommision VARCHAR(50) NULL,
  cancelreason VARCHAR(1000) NULL,
  processCommision VARCHAR(50) NULL,
  createdby INT NULL,
  createddate DATETIME NULL,
  approvedby INT NULL,
  approveddate DATETIME NULL,
  UNIQUE KEY uq_scp (planId, planmonth, salesrepId)
);
-- Which users may be chosen as a client's (sales) rep.
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_CanBeClientRep TINYINT(1) NOT NULL DEFAULT 0;
