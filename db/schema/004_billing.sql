-- Tables of 004 PRITANIX's billing jobs (purchase.SaveBill: membership bills, receipts,
-- payments, taxes, revenue recognition).

ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Name VARCHAR(200) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Currency VARCHAR(10) NULL;

-- Billing groups: one group id per purchase (Get_Group_UniqueGroupID hands out the next one).
CREATE TABLE IF NOT EXISTS gym_group (
  grup_Id INT AUTO_INCREMENT PRIMARY KEY,
  grup_groupID VARCHAR(50) NOT NULL,
  grup_tenantId INT NOT NULL,
  grup_createdby INT NULL,
  grup_Createddate DATETIME NULL
);

-- Membership types of a tenant (Individual, Family, Corporate ...).
CREATE TABLE IF NOT EXISTS gym_membershiptype (
  MST_Id INT AUTO_INCREMENT PRIMARY KEY,
  MST_Tenant_Id INT NOT NULL,
  MST_Name VARCHAR(100) NOT NULL,
  MST_Status TINYINT NOT NULL DEFAULT 1
);

-- Members (also 006's table: the same base columns, created by whichever file loads first).
CREATE TABLE IF NOT EXISTS gym_memberCommon (
  meco_Commonid INT PRIMARY KEY,
  meco_tenantId INT NULL,
  meco_FirstName VARCHAR(100) NULL,
  meco_LastName VARCHAR(100) NULL,
  meco_MobileNo VARCHAR(50) NULL,
  meco_Status VARCHAR(50) NULL
);
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_enquiryDate DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Balance DECIMAL(18,2) NOT NULL DEFAULT 0;

-- Revenue closing of a tenant's accounting months.
CREATE TABLE IF NOT EXISTS revenue_closedperiod (
  rcp_Id INT AUTO_INCREMENT PRIMARY KEY,
  rcp_TenantId INT NOT NULL,
  rcp_Month INT NOT NULL,
  rcp_Year INT NOT NULL,
  rcp_ClosedDate DATETIME NULL
);

-- Product masters: product types (Membership, PT, ...) and products.
CREATE TABLE IF NOT EXISTS gym_producttype (
  prty_Id INT PRIMARY KEY,
  prty_name VARCHAR(100) NOT NULL
);
CREATE TABLE IF NOT EXISTS gym_product (
  prod_Id INT PRIMARY KEY,
  prod_name VARCHAR(200) NOT NULL,
  prod_type INT NULL
);
CREATE TABLE IF NOT EXISTS gym_package (
  pack_packageid INT PRIMARY KEY,
  pack_name VARCHAR(200) NOT NULL
);

-- A member's products (memberships): one row per product sold on a bill.
CREATE TABLE IF NOT EXISTS gym_memberproductinfo (
  Mepi_MemberProductInfoId INT AUTO_INCREMENT PRIMARY KEY,
  Mepi_tenantId INT NOT NULL,
  Mepi_MemberId INT NOT NULL,
  Mepi_ProductID INT NOT NULL,
  Mepi_packageId INT NULL,
  Mepi_CampaignID INT NULL,
  Mepi_GroupTypeId INT NULL,
  Mepi_GroupPaymentId VARCHAR(50) NULL,
  Mepi_BaseCost DECIMAL(18,2) NULL,
  Mepi_DiscountAmount DECIMAL(18,2) NULL,
  Mepi_ActualAmount DECIMAL(18,2) NULL,
  Mepi_BalanceAmount DECIMAL(18,2) NULL,
  Mepi_Status INT NOT NULL DEFAULT 0,
  Mepi_ActivationDate DATETIME NULL,
  Mepi_ExpiryDate DATETIME NULL,
  Mepi_ProdType INT NULL,
  Mepi_NoOfSession INT NULL,
  Mepi_ProdValidDays INT NULL,
  Mepi_CreatedBy INT NULL,
  Mepi_CreatedDate DATETIME NULL,
  Mepi_IsRecurring TINYINT(1) NOT NULL DEFAULT 0,
  KEY ix_mepi_member (Mepi_MemberId)
);

-- Bill and receipt numbering settings of a tenant, per kind (bill, receipt, receiptgroup).
CREATE TABLE IF NOT EXISTS gym_billsandpaymentsformat (
  bpf_Id INT AUTO_INCREMENT PRIMARY KEY,
  bpf_TenantId INT NOT NULL,
  bpf_HeaderInfo VARCHAR(20) NOT NULL,
  FinancialYear DATE NOT NULL,
  format INT NOT NULL DEFAULT 0,
  typePrefix VARCHAR(20) NULL,
  NormalFormatStartNumber INT NULL
);

-- Bills (Bill_col1 bill date text, Bill_Amount = bill_col2, Bill_AdditionalAmount = bill_col3,
-- Bill_No = bill_col11, Bill_GeneratedNo = bill_col12).
CREATE TABLE IF NOT EXISTS gym_billing (
  Bill_BillingID INT AUTO_INCREMENT PRIMARY KEY,
  Bill_TenantId INT NOT NULL,
  Bill_MemberCommonID INT NOT NULL,
  Bill_BillMemberName VARCHAR(200) NULL,
  Bill_Status VARCHAR(20) NULL,
  Bill_GroupId VARCHAR(50) NULL,
  Bill_Notes VARCHAR(1000) NULL,
  Bill_CreatedBy INT NULL,
  Bill_CreatedDate DATETIME NULL,
  Bill_Date VARCHAR(20) NULL,
  Bill_Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  Bill_AdditionalAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
  Bill_Balance DECIMAL(18,2) NOT NULL DEFAULT 0,
  Bill_No VARCHAR(50) NULL,
  Bill_GeneratedNo VARCHAR(50) NULL,
  Bill_ExternalNo VARCHAR(50) NULL,
  Bill_AtId INT NULL,
  Bill_ForId INT NULL,
  BillOwner VARCHAR(100) NULL,
  KEY ix_bill_member (Bill_MemberCommonID)
);

-- Products (memberships) sold on a bill.
CREATE TABLE IF NOT EXISTS gym_billinglink (
  Libi_Id INT AUTO_INCREMENT PRIMARY KEY,
  Libi_TenantId INT NOT NULL,
  Libi_memberProductInfoId INT NOT NULL,
  Libi_BillingId INT NOT NULL,
  KEY ix_libi_bill (Libi_BillingId)
);

CREATE TABLE IF NOT EXISTS gym_billingreceipt (
  Bire_ReceiptId INT AUTO_INCREMENT PRIMARY KEY,
  Bire_TenantId INT NOT NULL,
  Bire_BillNo INT NOT NULL,
  Bire_Comments VARCHAR(1000) NULL,
  Bire_CreatedBy INT NULL,
  Bire_CreatedDate DATETIME NULL,
  Bire_ReceiptDate DATETIME NULL,
  Bire_ReceiptNo VARCHAR(50) NULL,
  Bire_GeneratedNo VARCHAR(50) NULL,
  Bire_ExternalNo VARCHAR(50) NULL
);

CREATE TABLE IF NOT EXISTS gym_billingpayment (
  Bipy_PaymentId INT AUTO_INCREMENT PRIMARY KEY,
  Bipy_tenantId INT NOT NULL,
  Bipy_BillNo INT NOT NULL,
  Bipy_AmountPaid DECIMAL(18,2) NOT NULL DEFAULT 0,
  Bipy_PaymentType VARCHAR(50) NULL,
  Bipy_bankName VARCHAR(100) NULL,
  Bipy_ChequeNo VARCHAR(50) NULL,
  Bipy_ChequeDate VARCHAR(30) NULL,
  Bipy_ChequeStatus VARCHAR(20) NULL,
  Bipy_ReceiptNo VARCHAR(50) NULL,
  Bipy_AppliedDate DATETIME NULL,
  KEY ix_bipy_bill (Bipy_BillNo)
);

CREATE TABLE IF NOT EXISTS gym_billingreceiptlink (
  Birl_Id INT AUTO_INCREMENT PRIMARY KEY,
  Birl_TenantId INT NOT NULL,
  Birl_ReceiptId INT NOT NULL,
  Birl_BillId INT NOT NULL,
  Birl_PaymentId INT NOT NULL
);

-- Extra charges (POS products) of a bill.
CREATE TABLE IF NOT EXISTS gym_billingadditionalpayment (
  Adpy_Id INT AUTO_INCREMENT PRIMARY KEY,
  adpy_tenantid INT NOT NULL,
  adpy_fkBillId INT NOT NULL,
  adpy_MemberId INT NULL,
  adpy_AdditionalPaymentMasterId INT NULL,
  adpy_Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  adpy_DiscountAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
  adpy_PurchaseDate DATETIME NULL
);

-- Taxes of a bill's memberships and extra charges.
CREATE TABLE IF NOT EXISTS gym_billingtax (
  Tax_Id INT AUTO_INCREMENT PRIMARY KEY,
  Tax_For VARCHAR(20) NOT NULL,
  Tax_RefId INT NOT NULL,
  Tax_TaxId INT NULL,
  Tax_Name VARCHAR(100) NULL,
  Tax_Percent DECIMAL(9,4) NULL,
  Tax_Value DECIMAL(18,2) NULL
);

-- Debit/credit history of a bill (Proc_Insert_BillTransaction).
CREATE TABLE IF NOT EXISTS gym_billtransaction (
  BillTransactionId INT AUTO_INCREMENT PRIMARY KEY,
  BillId INT NOT NULL,
  ReceiptId INT NULL,
  RecordId INT NULL,
  Paymentmode VARCHAR(50) NULL,
  Credit DECIMAL(18,2) NOT NULL DEFAULT 0,
  Debit DECIMAL(18,2) NOT NULL DEFAULT 0,
  RecordType VARCHAR(20) NULL,
  Description VARCHAR(200) NULL,
  Tenantid INT NULL,
  PaymentStatus VARCHAR(20) NULL,
  Pagename VARCHAR(50) NULL,
  CreatedDate DATETIME NULL,
  CreatedBy VARCHAR(20) NULL,
  UpdatedDate VARCHAR(30) NULL,
  UpdatedBy VARCHAR(20) NULL
);

-- Follow-ups of a member (a bill with a balance carries one).
CREATE TABLE IF NOT EXISTS gym_followup (
  fol_Id INT AUTO_INCREMENT PRIMARY KEY,
  fol_TenantId INT NOT NULL,
  fol_MemberId INT NOT NULL,
  fol_Type VARCHAR(100) NULL,
  fol_Status VARCHAR(50) NULL,
  fol_Comments VARCHAR(1000) NULL,
  fol_Date DATETIME NULL,
  fol_NextDate DATETIME NULL,
  fol_AssignTo VARCHAR(20) NULL,
  fol_CreatedBy INT NULL
);

-- Monthly revenue schedule of memberships (Proc_Insert_RevenueRecognition) and of POS products.
CREATE TABLE IF NOT EXISTS revenue_recognition (
  rr_Id INT AUTO_INCREMENT PRIMARY KEY,
  MemberProductInfoId INT NOT NULL,
  Month INT NOT NULL,
  Year INT NOT NULL,
  Days INT NULL,
  ValidDays INT NULL,
  ActiveDays INT NULL,
  PerDayValue DECIMAL(18,6) NULL,
  DiscountPerDayValue DECIMAL(18,6) NULL,
  RecognizedValue DECIMAL(18,2) NULL,
  IsSessionBased TINYINT NULL,
  NoofSessions INT NULL,
  TenantId INT NULL,
  MemberId INT NULL,
  BillNo INT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL,
  KEY ix_rr_mepi (MemberProductInfoId)
);
CREATE TABLE IF NOT EXISTS revenue_recognition_pos (
  rrp_Id INT AUTO_INCREMENT PRIMARY KEY,
  AdditionalPaymentId INT NOT NULL,
  Month INT NOT NULL,
  Year INT NOT NULL,
  Amount DECIMAL(18,2) NULL,
  DiscountAmount DECIMAL(18,2) NULL,
  RecognizedDate DATE NULL,
  TenantId INT NULL,
  MemberId INT NULL,
  BillNo INT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL
);

-- Invoice and receipt lines exported to the accounting system (Oracle Fusion).
CREATE TABLE IF NOT EXISTS oracle_invoice_receipt (
  oir_Id INT AUTO_INCREMENT PRIMARY KEY,
  oir_Type VARCHAR(20) NOT NULL,
  oir_BillId INT NOT NULL,
  oir_RefId INT NOT NULL,
  oir_Amount DECIMAL(18,2) NULL,
  oir_TenantId INT NULL,
  oir_Date DATETIME NULL,
  oir_Exported TINYINT NOT NULL DEFAULT 0
);

-- Bill/receipt closing periods of a tenant: brcp_status false = closed for entries.
CREATE TABLE IF NOT EXISTS mstBillReceiptClosingPeriod (
  brcp_Id INT AUTO_INCREMENT PRIMARY KEY,
  brcp_tenantid INT NOT NULL,
  brcp_fromdate DATETIME NOT NULL,
  brcp_todate DATETIME NOT NULL,
  brcp_status TINYINT(1) NULL
);

ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Country INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_State INT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS ComplainceName VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrCountry INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrState INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_BillAtId INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_LastBillId INT NULL;

-- History of a payment's instrument (amount, cheque or card number and date) as entered and changed.
CREATE TABLE IF NOT EXISTS gym_changepaymenthistory (
  cph_Id INT AUTO_INCREMENT PRIMARY KEY,
  paymentId INT NOT NULL,
  amount DECIMAL(18,2) NULL,
  chequedate VARCHAR(30) NULL,
  chequeno VARCHAR(200) NULL,
  ccexpirydate VARCHAR(30) NULL,
  updatedby INT NULL,
  updateddate VARCHAR(30) NULL,
  tenantId INT NULL
);
