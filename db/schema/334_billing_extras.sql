-- Billing extras of 004/006 ClsMemberBilling and purchase (issue 32).

-- The contract master (the one table of contract masters) also keeps the start-day threshold up to
-- which a contract's first bill covers the month.
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS PercentageOf_Days_ForInstallment INT NOT NULL DEFAULT 0;

-- Post-dated cheques of a bill's receipt (pending until they clear).
CREATE TABLE IF NOT EXISTS gym_pdcdetails (
  PdcId INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS MemberId INT NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS BillingId INT NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS ReceiptId INT NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS PaymentId INT NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS ChequeNo VARCHAR(50) NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS ChequeDate DATETIME NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS BankName VARCHAR(100) NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS Amount DECIMAL(18,2) NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS Status VARCHAR(20) NOT NULL DEFAULT 'pending';
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS CreatedBy INT NULL;
ALTER TABLE gym_pdcdetails ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;

-- A gift voucher's use as a bill's payment.
CREATE TABLE IF NOT EXISTS gym_gvusage (
  GVUsageId INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS MemberId INT NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS GVID VARCHAR(50) NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS BillId INT NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS UsedAmount DECIMAL(18,2) NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS Comments VARCHAR(1000) NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS UsedType VARCHAR(50) NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS CreatedBy INT NULL;
ALTER TABLE gym_gvusage ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;

-- A product sold only to a member holding (or buying with it) its base membership product.
CREATE TABLE IF NOT EXISTS gym_productbasemembership (
  ProductId INT NOT NULL,
  BaseProductId INT NOT NULL,
  PRIMARY KEY (ProductId, BaseProductId)
);

-- The agreement (terms version) a member accepted with a package's bill.
CREATE TABLE IF NOT EXISTS gym_billingagreement (
  BillingId INT PRIMARY KEY
);
ALTER TABLE gym_billingagreement ADD COLUMN IF NOT EXISTS PackageId INT NULL;
ALTER TABLE gym_billingagreement ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE gym_billingagreement ADD COLUMN IF NOT EXISTS MemberId INT NULL;
ALTER TABLE gym_billingagreement ADD COLUMN IF NOT EXISTS Agreement INT NULL;
ALTER TABLE gym_billingagreement ADD COLUMN IF NOT EXISTS UserId INT NULL;
ALTER TABLE gym_billingagreement ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;

-- A gift voucher payment's receipt number is the code's two GUIDs joined by "--".
ALTER TABLE gym_billingpayment MODIFY COLUMN Bipy_ReceiptNo VARCHAR(100) NULL;

-- A bill's extra charge kept on the contract's later bills (a fixed amount or a percentage).
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS IsRecurring TINYINT(1) NOT NULL DEFAULT 0;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS RecurringAmount DECIMAL(18,2) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS RecurringPercentage DECIMAL(18,2) NULL;
