-- Tables (and columns) of 006 QuavoLin's billing jobs: purchase.SaveBill over ClsMemberBilling
-- and OfflineBillingBLL's upload. The base tables come from 004_billing.sql.

-- Bulk-inserted memberships carry the caller's row key (column34) back to it.
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_DiscountPercent DECIMAL(18,2) NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_Comments VARCHAR(1000) NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_BilledAtCenter INT NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_Column34 INT NULL;

-- Numbering settings of a tenant that 006's bill and receipt numbers read.
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Prefix VARCHAR(20) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_IsGstEnabled TINYINT NOT NULL DEFAULT 0;

-- Offline till ids of uploaded bills and receipts (OfflineBillingBLL's offline id mappings).
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_OfflineId INT NULL;
ALTER TABLE gym_billingreceipt ADD COLUMN IF NOT EXISTS Bire_OfflineId INT NULL;

-- A bill's extra charges (POS items, services) as the billing page saves them.
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_Name VARCHAR(200) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_Type VARCHAR(50) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_comuteType VARCHAR(50) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_multiplicity VARCHAR(20) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_status VARCHAR(20) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_MemberProductGroupID VARCHAR(50) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_description VARCHAR(1000) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_ServiceOwner VARCHAR(50) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_RateServices VARCHAR(50) NULL;
ALTER TABLE gym_billingadditionalpayment ADD COLUMN IF NOT EXISTS adpy_Comments VARCHAR(1000) NULL;

-- Stock given out to (or taken back from) members: one row per item movement.
CREATE TABLE IF NOT EXISTS Stock_Record_Details (
  StockRecordId INT AUTO_INCREMENT PRIMARY KEY,
  MemberId INT NULL,
  CenterId INT NOT NULL,
  RecordType VARCHAR(20) NOT NULL,
  StockId INT NULL,
  KEY ix_stock_record_center (CenterId, MemberId)
);
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS StockName VARCHAR(200) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS GroupRecord VARCHAR(50) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS MemberProductInfoId INT NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS StockStatus TINYINT NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS AssignedStock DECIMAL(18,2) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS GivenStock DECIMAL(18,2) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS ReturnStock DECIMAL(18,2) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS CreatedBy INT NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS CreatedByName VARCHAR(200) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS MemberRecordType VARCHAR(50) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS LotNo VARCHAR(50) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS SubLotNo VARCHAR(50) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS MfgDate VARCHAR(30) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS MfgBy VARCHAR(50) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS ExpDate VARCHAR(30) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS GroupId INT NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS BarcodeNo VARCHAR(100) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS EntryType VARCHAR(50) NULL;
ALTER TABLE Stock_Record_Details ADD COLUMN IF NOT EXISTS comments VARCHAR(500) NULL;
ALTER TABLE gym_billingpayment ADD COLUMN IF NOT EXISTS Bipy_OfflineId INT NULL;
