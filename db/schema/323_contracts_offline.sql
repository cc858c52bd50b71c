-- Tables of 006 QuavoLin's ContractManagementBLL (contract masters with their products and
-- additional payments, additional payment masters, sales commission plans, card tokens of member
-- contracts).

-- A tenant's contract (columns as CylaRio.ContractMaster names them). Status 1 = active.
CREATE TABLE IF NOT EXISTS gym_contractmaster (
  ContractID INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS CompanyId INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS Tenantid INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS TenantProductTypeID VARCHAR(50) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS TenantProductId VARCHAR(50) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS ContractName VARCHAR(200) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS Status TINYINT(1) NOT NULL DEFAULT 1;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS Occurance INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS AfterContractOption VARCHAR(50) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS RenewalContractId INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS AdjusementType VARCHAR(50) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS AdjustPriceOption VARCHAR(50) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS AdjustPriceValue DECIMAL(18,2) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS TerminateOnline TINYINT(1) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS Min_Installment_No INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS Min_Contract_Period VARCHAR(50) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS Billing_Cycle INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS ContractPrice DECIMAL(18,2) NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS CreatedBy INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS UpdatedBy INT NULL;
ALTER TABLE gym_contractmaster ADD COLUMN IF NOT EXISTS UpdatedDate DATETIME NULL;

-- Products and packages of a contract (CylaRio.ContractProducts).
CREATE TABLE IF NOT EXISTS gym_contractproducts (
  id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_contractproducts ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE gym_contractproducts ADD COLUMN IF NOT EXISTS ContractID INT NULL;
ALTER TABLE gym_contractproducts ADD COLUMN IF NOT EXISTS ProductID INT NULL;
ALTER TABLE gym_contractproducts ADD COLUMN IF NOT EXISTS PackageID INT NULL;
ALTER TABLE gym_contractproducts ADD COLUMN IF NOT EXISTS Price DECIMAL(18,2) NULL;
ALTER TABLE gym_contractproducts ADD COLUMN IF NOT EXISTS IsRecurring TINYINT(1) NULL;
ALTER TABLE gym_contractproducts ADD INDEX IF NOT EXISTS ix_copr_contract (ContractID);

-- Additional payments of a contract (CylaRio.ContractAdditionalPayment).
CREATE TABLE IF NOT EXISTS gym_contractadditionalpayment (
  id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_contractadditionalpayment ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE gym_contractadditionalpayment ADD COLUMN IF NOT EXISTS ContractId INT NULL;
ALTER TABLE gym_contractadditionalpayment ADD COLUMN IF NOT EXISTS AdditionalPaymentMstId INT NULL;
ALTER TABLE gym_contractadditionalpayment ADD COLUMN IF NOT EXISTS IsRecurring TINYINT(1) NULL;

-- Additional payment masters (bpap_: billing product additional payment).
CREATE TABLE IF NOT EXISTS gym_billingproductadditionalpayment (
  bpap_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_companyid INT NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_tenantId INT NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_name VARCHAR(200) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_status VARCHAR(20) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_comp_type VARCHAR(50) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_comp_def_amt DECIMAL(18,2) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_group INT NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_compulsory VARCHAR(20) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_numberoftimes INT NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_serviceowner VARCHAR(100) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_tallymap VARCHAR(100) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_pickcolor VARCHAR(50) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_pickicon VARCHAR(100) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_Level VARCHAR(50) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_multiplicity VARCHAR(20) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_nonmember_compamt DECIMAL(18,2) NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_createdby INT NULL;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS bpap_createddate DATETIME NULL;

-- Rows that go with a master as the page sends them, kept whole (JSON): an additional payment's
-- service-owner commissions (bpap), a sales commission plan's incentive slabs (salescom).
CREATE TABLE IF NOT EXISTS gym_masterrows (
  mr_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_masterrows ADD COLUMN IF NOT EXISTS mr_for VARCHAR(20) NOT NULL;
ALTER TABLE gym_masterrows ADD COLUMN IF NOT EXISTS mr_masterid INT NOT NULL;
ALTER TABLE gym_masterrows ADD COLUMN IF NOT EXISTS mr_row LONGTEXT NULL;
ALTER TABLE gym_masterrows ADD INDEX IF NOT EXISTS ix_mr_master (mr_for, mr_masterid);

-- Sales commission plans.
CREATE TABLE IF NOT EXISTS gym_salescommissionplan (
  scp_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_tenantid INT NULL;
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_startdate DATETIME NULL;
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_enddate DATETIME NULL;
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_planname VARCHAR(200) NULL;
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_status VARCHAR(20) NULL;
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_commissionon VARCHAR(50) NULL;
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_createdby INT NULL;
ALTER TABLE gym_salescommissionplan ADD COLUMN IF NOT EXISTS scp_createddate DATETIME NULL;

-- A member contract's bills (the installments billed and paid).
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_ContractID INT NULL;

-- The card token a member contract is charged on, and each change of it.
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS UpdatedBy INT NULL;
CREATE TABLE IF NOT EXISTS gym_membercontracttokenhistory (
  mcth_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_membercontracttokenhistory ADD COLUMN IF NOT EXISTS mcth_tenantid INT NULL;
ALTER TABLE gym_membercontracttokenhistory ADD COLUMN IF NOT EXISTS mcth_memberid INT NULL;
ALTER TABLE gym_membercontracttokenhistory ADD COLUMN IF NOT EXISTS mcth_membercontractid INT NULL;
ALTER TABLE gym_membercontracttokenhistory ADD COLUMN IF NOT EXISTS mcth_tokenid INT NULL;
ALTER TABLE gym_membercontracttokenhistory ADD COLUMN IF NOT EXISTS mcth_guidtokenno VARCHAR(100) NULL;
ALTER TABLE gym_membercontracttokenhistory ADD COLUMN IF NOT EXISTS mcth_changedby INT NULL;
ALTER TABLE gym_membercontracttokenhistory ADD COLUMN IF NOT EXISTS mcth_changeddate DATETIME NULL;

-- Taxes of a company (a row without a tenant holds for all its tenants), as CylaRio.TaxDetails
-- names them.
CREATE TABLE IF NOT EXISTS gym_tax (
  id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS companyid INT NULL;
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS tenantid INT NULL;
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS groupid INT NULL;
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS name VARCHAR(100) NULL;
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS groupname VARCHAR(100) NULL;
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS percent DECIMAL(9,4) NOT NULL DEFAULT 0;
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS taxtype VARCHAR(20) NULL;
ALTER TABLE gym_tax ADD COLUMN IF NOT EXISTS status TINYINT(1) NOT NULL DEFAULT 1;

-- Named groups of members sharing a contract (ClsGroupMembersForContract).
-- gym_contractgroup: 317_pritanix_billing.sql.

-- ---------------------------------------------------------------- offline till sync (pull side)
-- A till pulls the rows of its tenant changed since the last event it saw. As the kiosk tables
-- do (003), each pulled table carries an EventId taken from ac_eventid_seq when a row is written
-- (Ac_Users already has it, set by the kiosk procedures).
ALTER TABLE gym_producttype ADD COLUMN IF NOT EXISTS prty_tenantid INT NULL;
CREATE TABLE IF NOT EXISTS gym_billingproductadditionalpaymentgroup (
  bpapg_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_billingproductadditionalpaymentgroup ADD COLUMN IF NOT EXISTS bpapg_tenantid INT NULL;
ALTER TABLE gym_billingproductadditionalpaymentgroup ADD COLUMN IF NOT EXISTS bpapg_name VARCHAR(200) NULL;
ALTER TABLE gym_billingproductadditionalpaymentgroup ADD COLUMN IF NOT EXISTS bpapg_status TINYINT(1) NOT NULL DEFAULT 1;
-- The ways a tenant takes payment (cash, card, ...).
CREATE TABLE IF NOT EXISTS gym_paymenttype (
  pt_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_paymenttype ADD COLUMN IF NOT EXISTS pt_tenantid INT NULL;
ALTER TABLE gym_paymenttype ADD COLUMN IF NOT EXISTS pt_name VARCHAR(100) NULL;
ALTER TABLE gym_paymenttype ADD COLUMN IF NOT EXISTS pt_status TINYINT(1) NOT NULL DEFAULT 1;
-- The last event of each table a tenant's till synced, and its own highest id then.
CREATE TABLE IF NOT EXISTS offline_lastsynced (
  ols_tenantid INT NOT NULL,
  ols_tablename VARCHAR(100) NOT NULL,
  PRIMARY KEY (ols_tenantid, ols_tablename)
);
ALTER TABLE offline_lastsynced ADD COLUMN IF NOT EXISTS ols_lastsyncedeventid BIGINT NOT NULL DEFAULT 0;
ALTER TABLE offline_lastsynced ADD COLUMN IF NOT EXISTS ols_lastsyncedclientmaxid BIGINT NOT NULL DEFAULT 0;

ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE gym_producttype ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE UserTenantAccessLink ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE AccessTemplate ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE gym_billingproductadditionalpayment ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE gym_billingproductadditionalpaymentgroup ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE gym_Parameters ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
CREATE OR REPLACE TRIGGER trg_gym_product_evi BEFORE INSERT ON gym_product FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_product_evu BEFORE UPDATE ON gym_product FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_producttype_evi BEFORE INSERT ON gym_producttype FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_producttype_evu BEFORE UPDATE ON gym_producttype FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_usertenantaccesslink_evi BEFORE INSERT ON UserTenantAccessLink FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_usertenantaccesslink_evu BEFORE UPDATE ON UserTenantAccessLink FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_accesstemplate_evi BEFORE INSERT ON AccessTemplate FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_accesstemplate_evu BEFORE UPDATE ON AccessTemplate FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_bpap_evi BEFORE INSERT ON gym_billingproductadditionalpayment FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_bpap_evu BEFORE UPDATE ON gym_billingproductadditionalpayment FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_bpapg_evi BEFORE INSERT ON gym_billingproductadditionalpaymentgroup FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_bpapg_evu BEFORE UPDATE ON gym_billingproductadditionalpaymentgroup FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_parameters_evi BEFORE INSERT ON gym_Parameters FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_parameters_evu BEFORE UPDATE ON gym_Parameters FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_membercommon_evi BEFORE INSERT ON gym_memberCommon FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_membercommon_evu BEFORE UPDATE ON gym_memberCommon FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);

-- ---------------------------------------------------------------- web purchase (the reads)
-- The club's web terms, its zone's UTC offset as the page shows it, the member's card key.
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_TermsNConditions_web TEXT NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_timezoneValue VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_enrollmentkey_New VARCHAR(100) NULL;
-- The rest of the member's record that the web purchase page shows (WebPurchase_MemberDetails).
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrFlatno VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrResi_building VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrlandMark VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrRoad VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Comments VARCHAR(2000) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_enrollmentkey VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_exportedby INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_exporteddate DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_exportedForFollowUpby INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_exportedForFolloUpdate DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_FollowupType VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_migrationId VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_sheet VARCHAR(100) NULL;
-- Values a web purchase carries by type (payment reference, key, ...) that find it again.
CREATE TABLE IF NOT EXISTS Gym_MemberCommon_WebPurchase_Ref (
  id INT NOT NULL,
  RefTYPE VARCHAR(50) NOT NULL,
  PRIMARY KEY (id, RefTYPE)
);
ALTER TABLE Gym_MemberCommon_WebPurchase_Ref ADD COLUMN IF NOT EXISTS RefValue VARCHAR(500) NULL;
-- The payment gateway a tenant takes web payments through.
CREATE TABLE IF NOT EXISTS gym_paymentgateway (
  pg_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_paymentgateway ADD COLUMN IF NOT EXISTS pg_tenantid INT NULL;
ALTER TABLE gym_paymentgateway ADD COLUMN IF NOT EXISTS pg_name VARCHAR(100) NULL;
ALTER TABLE gym_paymentgateway ADD COLUMN IF NOT EXISTS pg_merchantid VARCHAR(200) NULL;
ALTER TABLE gym_paymentgateway ADD COLUMN IF NOT EXISTS pg_url VARCHAR(500) NULL;
ALTER TABLE gym_paymentgateway ADD COLUMN IF NOT EXISTS pg_currency VARCHAR(10) NULL;
ALTER TABLE gym_paymentgateway ADD COLUMN IF NOT EXISTS pg_status TINYINT(1) NOT NULL DEFAULT 1;

-- ---------------------------------------------------------------- freeze (006 FreezeBLL)
-- A tenant's membership template options (freeze, otp, ...): MembershipTemplate and
-- MembershipTemplateAccess of 321_users_centres.sql.
-- A tenant's chargeable freeze cycle: 'M' monthly from a fixed day of the month, 'D' every
-- freezecyclevalue days (with its variable days).
CREATE TABLE IF NOT EXISTS gym_freezesetting (
  fs_tenantid INT PRIMARY KEY
);
ALTER TABLE gym_freezesetting ADD COLUMN IF NOT EXISTS freezecycletext VARCHAR(5) NULL;
ALTER TABLE gym_freezesetting ADD COLUMN IF NOT EXISTS freezecyclevalue INT NULL;
ALTER TABLE gym_freezesetting ADD COLUMN IF NOT EXISTS freezefixedcycleDate INT NULL;
ALTER TABLE gym_freezesetting ADD COLUMN IF NOT EXISTS freezevariableDays INT NULL;

-- ---------------------------------------------------------------- recurring billing download (member tokens)
-- A member's stored card (CardNo as the code encrypts it), charged for the contracts mapped to it.
CREATE TABLE IF NOT EXISTS gym_membercardtoken (
  TokenId INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_membercardtoken ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE gym_membercardtoken ADD COLUMN IF NOT EXISTS MemberId INT NULL;
ALTER TABLE gym_membercardtoken ADD COLUMN IF NOT EXISTS CardNo VARCHAR(500) NULL;
ALTER TABLE gym_membercardtoken ADD COLUMN IF NOT EXISTS CardExpiryDate DATE NULL;
ALTER TABLE gym_membercardtoken ADD COLUMN IF NOT EXISTS GUIDTokenno VARCHAR(100) NULL;
-- Each installment row put in a downloaded bank file, with its token set; ResponseCode is the
-- bank's answer once the file comes back.
CREATE TABLE IF NOT EXISTS gym_recurringdownload (
  rd_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS CustomerID VARCHAR(50) NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS EffectiveDate DATETIME NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS CardNo VARCHAR(500) NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS CardExpiryDate DATETIME NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS IsValid TINYINT NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS Error VARCHAR(200) NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS TenantID INT NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS BillingCycle INT NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS installmentDate DATETIME NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS DownloadedDate DATETIME NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS Downloadedby INT NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS Uniquetokenset VARCHAR(20) NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS crdr_transactiontype VARCHAR(20) NULL;
ALTER TABLE gym_recurringdownload ADD COLUMN IF NOT EXISTS ResponseCode VARCHAR(20) NULL;

-- ---------------------------------------------------------------- prepaid (digital wallet)
-- The member's prepaid (digital wallet) money, apart from the balance due on bills (meco_Balance).
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_PrepaidBalance DECIMAL(18,2) NOT NULL DEFAULT 0;
-- Each credit (deposit) and debit (spend) of a member's prepaid money.
-- gym_prepaiddeposittransaction: 317_pritanix_billing.sql.

-- ---------------------------------------------------------------- free membership from a campaign offer
-- What a campaign's package or product sold at a center of the offer (appSetting Temp_Centerids)
-- gives free: a package or a product (RecordToId).
CREATE TABLE IF NOT EXISTS gym_offermapping (
  om_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_offermapping ADD COLUMN IF NOT EXISTS Tenantid INT NULL;
ALTER TABLE gym_offermapping ADD COLUMN IF NOT EXISTS CampaignId INT NULL;
ALTER TABLE gym_offermapping ADD COLUMN IF NOT EXISTS RecordType VARCHAR(20) NULL;
ALTER TABLE gym_offermapping ADD COLUMN IF NOT EXISTS RecordFromId INT NULL;
ALTER TABLE gym_offermapping ADD COLUMN IF NOT EXISTS RecordToId INT NULL;
-- The free membership a bill gives, from the campaign it was sold under.
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_FromCampaignId INT NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_FromPackageId INT NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_FreeToMemberId INT NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_FreeToProductId INT NULL;
