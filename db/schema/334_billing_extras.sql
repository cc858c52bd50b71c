-- Billing extras of 004/006 ClsMemberBilling and purchase.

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

-- An offer's (family or corporate) group of bills: the group, and each bill of it (the first is the master).
CREATE TABLE IF NOT EXISTS gym_groupmembership (
  GroupMembershipID INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS GroupName VARCHAR(200) NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS CenterID INT NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS CompanyID INT NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS CampaignID INT NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS LinkMembers VARCHAR(5) NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS GroupMemberShipType VARCHAR(50) NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS MinMember INT NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS MaxMember INT NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS GroupStartDate DATETIME NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS GroupEndDate DATETIME NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS offerid VARCHAR(50) NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS offername VARCHAR(200) NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS EntryBy INT NULL;
ALTER TABLE gym_groupmembership ADD COLUMN IF NOT EXISTS EntryDate DATETIME NULL;
CREATE TABLE IF NOT EXISTS gym_groupmembershipdetails (
  Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS GroupMembershipID INT NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS CenterID INT NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS MemberID INT NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS ReceiptID INT NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS BillNo INT NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS BillStatus VARCHAR(20) NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS IsMaster TINYINT(1) NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS EntryBy INT NULL;
ALTER TABLE gym_groupmembershipdetails ADD COLUMN IF NOT EXISTS EntryDate DATETIME NULL;

-- A member's loyalty card of a programme, and the loyalty points' transactions (redeemed against a receipt).
CREATE TABLE IF NOT EXISTS gym_loyaltycard (
  LoyaltyCardId INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS LoyaltyProgramCode INT NULL;
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS LoyaltyProgramCardNo VARCHAR(50) NULL;
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS TenantID INT NULL;
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS MemberID INT NULL;
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS MobileNo VARCHAR(30) NULL;
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS Status INT NULL;
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS CreatedBy INT NULL;
ALTER TABLE gym_loyaltycard ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;
CREATE TABLE IF NOT EXISTS gym_loyaltytransaction (
  LoyaltyTransactionID INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_loyaltytransaction ADD COLUMN IF NOT EXISTS MemberID INT NULL;
ALTER TABLE gym_loyaltytransaction ADD COLUMN IF NOT EXISTS Points DECIMAL(18,2) NULL;
ALTER TABLE gym_loyaltytransaction ADD COLUMN IF NOT EXISTS ReceiptID INT NULL;
ALTER TABLE gym_loyaltytransaction ADD COLUMN IF NOT EXISTS IsRedeemed TINYINT(1) NOT NULL DEFAULT 0;

-- A membership's status changes (cancel, expiry) with who made them and why.
CREATE TABLE IF NOT EXISTS gym_productexpiryactionhistory (
  peah_Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_MemberProductInfoId INT NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_TenantId INT NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_Status INT NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_Comments VARCHAR(1000) NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_ExpiryReason VARCHAR(200) NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_RecordFrom VARCHAR(50) NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_canceldate VARCHAR(30) NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_CreatedBy INT NULL;
ALTER TABLE gym_productexpiryactionhistory ADD COLUMN IF NOT EXISTS peah_CreatedDate DATETIME NULL;
