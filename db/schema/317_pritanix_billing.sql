-- Tables (and columns) of 004 PRITANIX's bill reads, bill and payment cancellation, prepaid
-- wallet, contracts and receipt write-offs. The base billing tables come from 004_billing.sql.

-- Receipt status (Bire_col1 'cancel' once its payments are cancelled) and the bill's contract
-- (a contract's instalment bill, Bill_ContractID = the member's contract).
ALTER TABLE gym_billingreceipt ADD COLUMN IF NOT EXISTS Bire_col1 VARCHAR(20) NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_ContractID INT NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_CancelComments VARCHAR(1000) NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_CancelledBy INT NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_CancelledDate DATETIME NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS CancelledBy INT NULL;

-- Freezes of a member's products (a freeze sold on a bill carries its bill id).
CREATE TABLE IF NOT EXISTS MemberProduct_Freeze (
  Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS MemberProductInfoId INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS BillId INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS FreezFromDate DATETIME NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS FreezToDate DATETIME NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS Status VARCHAR(20) NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS Comments VARCHAR(1000) NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS UpdatedBy INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS UpdatedDate DATETIME NULL;

-- The member's prepaid wallet (digital wallet) balance, apart from meco_Balance (what the member owes
-- on bills), and each deposit (credit) or spend (debit) of it.
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_PrepaidBalance DECIMAL(18,2) NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS gym_prepaiddeposittransaction (
  pdt_Id INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NULL,
  MemberId INT NOT NULL,
  ReceiptId INT NULL,
  PaymentId INT NULL,
  BillId INT NULL,
  PaymentType VARCHAR(50) NULL,
  Status VARCHAR(20) NULL,
  TranType VARCHAR(10) NOT NULL,
  Credit DECIMAL(18,2) NOT NULL DEFAULT 0,
  Debit DECIMAL(18,2) NOT NULL DEFAULT 0,
  CompanyId INT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL,
  TranDisc VARCHAR(1000) NULL,
  MemberContractId INT NULL,
  KEY ix_pdt_member (MemberId),
  KEY ix_pdt_bill (BillId)
);

-- Amounts of a bill written off (Status 'allowed'; 'cancelled' once the write-off is cancelled).
CREATE TABLE IF NOT EXISTS All_billingReceipt_WriteOff (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Amt DECIMAL(18,2) NOT NULL,
  Billingid INT NOT NULL,
  Tenantid INT NOT NULL,
  memberid INT NULL,
  Status VARCHAR(20) NOT NULL,
  WriteOffCreationReason VARCHAR(500) NULL,
  WriteOffComment VARCHAR(1000) NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL,
  WriteOffCancellationReason VARCHAR(500) NULL,
  UpdatedBy INT NULL,
  UpdatedDate DATETIME NULL,
  KEY ix_writeoff_bill (Billingid)
);

-- Groups of members sharing one contract (a family or corporate contract), named per club.
CREATE TABLE IF NOT EXISTS gym_contractgroup (
  cg_Id INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NOT NULL,
  BillingId INT NULL,
  GroupName VARCHAR(200) NOT NULL,
  GroupGuid VARCHAR(100) NULL,
  MemberIds VARCHAR(1000) NULL,
  ContractId INT NULL,
  MemberId INT NULL,
  MemberContractId INT NULL,
  JSON LONGTEXT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL
);

-- A contract's memberships (Mepi_MemberContractId) and the run of its recurring bills: each
-- instalment billed for a member's contract.
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_MemberContractId INT NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_GUID VARCHAR(50) NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_Column7 VARCHAR(20) NULL;
CREATE TABLE IF NOT EXISTS gym_recurringbillingmembers (
  rbm_Id INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NULL,
  ContractId INT NULL,
  MemberContractId INT NOT NULL,
  MemberId INT NOT NULL,
  BillCreated TINYINT(1) NOT NULL DEFAULT 0,
  BillId INT NULL,
  ReceiptId INT NULL,
  PaymentId INT NULL,
  EffectiveDate DATETIME NULL,
  NextInstallmentDate DATETIME NULL,
  CreatedDate DATETIME NULL,
  KEY ix_rbm_contract (MemberContractId)
);
-- 'declined' when the instalment's payment failed, 'success' once it is paid.
ALTER TABLE gym_recurringbillingmembers ADD COLUMN IF NOT EXISTS PaymentStatus VARCHAR(20) NULL;

-- A membership's monthly price under its contract.
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_RecurringPrice DECIMAL(18,2) NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS AfterContractOption VARCHAR(50) NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS RenewalContractId INT NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS AdjusementType VARCHAR(50) NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS AdjustPriceOption VARCHAR(50) NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS AdjustPriceValue DECIMAL(18,2) NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS TerminateOnline SMALLINT NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS UpdatedBy INT NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS ProductType VARCHAR(50) NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS MasterContractId INT NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS RenewalMasterContractId INT NULL;
