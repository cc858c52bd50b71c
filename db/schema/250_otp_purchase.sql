-- OTPs sent to members by SMS (006 QuavoLin.TwoFactorVerification) and the web purchase / upgrade of
-- memberships (006 QuavoLin.WebPurchase, UpgradeMembership).

-- What the OTP SMS reads of the member: language (1 = English).
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_LanguageId INT NOT NULL DEFAULT 1;

-- The fixed (non-editable) SMS and e-mail texts of the OTP messages, by template id
-- (CylaRio.OTP.Get_NonEditableTemplate) and channel ('sms' or 'email').
CREATE TABLE IF NOT EXISTS otp_template (
  emstp_Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE otp_template ADD COLUMN IF NOT EXISTS emstp_TemplateId INT NOT NULL;
ALTER TABLE otp_template ADD COLUMN IF NOT EXISTS emstp_SubTemplateId INT NOT NULL DEFAULT 0;
ALTER TABLE otp_template ADD COLUMN IF NOT EXISTS emstp_For VARCHAR(10) NOT NULL;
ALTER TABLE otp_template ADD COLUMN IF NOT EXISTS emstp_subject VARCHAR(500) NULL;
ALTER TABLE otp_template ADD COLUMN IF NOT EXISTS emstp_text VARCHAR(4000) NOT NULL;

-- Each OTP sent: its code, what it was sent for, the SMS queue row that carried it and whether it was verified.
CREATE TABLE IF NOT EXISTS otp_history (
  otp_id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_tenantid INT NOT NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_memberid INT NOT NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_message VARCHAR(4000) NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_for VARCHAR(10) NOT NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_pagename VARCHAR(200) NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_hexcode VARCHAR(20) NOT NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_status TINYINT(1) NOT NULL DEFAULT 0;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_createdby INT NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_createdbyname VARCHAR(200) NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_createddate DATETIME NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_FilePath VARCHAR(500) NULL;
ALTER TABLE otp_history ADD COLUMN IF NOT EXISTS otp_jobid INT NULL;

-- SMS sent live to a member, with the gateway's answer.
CREATE TABLE IF NOT EXISTS sms_queue (
  SrNo INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS MemberId INT NOT NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS TenantId INT NOT NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS SmsType VARCHAR(20) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS SmsFor VARCHAR(20) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS PageName VARCHAR(200) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS TemplateId INT NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS Variables VARCHAR(2000) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS CreatedDate VARCHAR(50) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS CreatedById VARCHAR(50) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS CreatedByName VARCHAR(200) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS ProviderFlag TINYINT(1) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS SmsPerSubjobid INT NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS StatusId INT NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS ErrorMessage VARCHAR(2000) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS PostedDate DATETIME NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS ResponseDate VARCHAR(50) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS responseJobId VARCHAR(50) NULL;
ALTER TABLE sms_queue ADD COLUMN IF NOT EXISTS ResponseStatus TINYINT(1) NULL;

-- Errors the business layer logs from its catch blocks (FFDataLayer.DenormalizedData_ThreadSQL.ErrorLog_Insert).
CREATE TABLE IF NOT EXISTS ErrorLog (
  ErrorLogId INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS ErrorExeption LONGTEXT NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS ErrorURL VARCHAR(1000) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS ErrorDate DATETIME NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS TenantId VARCHAR(50) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS Utility VARCHAR(500) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS TenantIdName VARCHAR(200) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS CreatedBy VARCHAR(50) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS CreatedByName VARCHAR(200) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS CompanyId VARCHAR(50) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS CompanyName VARCHAR(200) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS CenterDate VARCHAR(50) NULL;
ALTER TABLE ErrorLog ADD COLUMN IF NOT EXISTS DataDetails LONGTEXT NULL;

-- Products and packages a tenant sells on its web purchase page: price, validity, payment type
-- (1 = monthly instalments, taken automatically; else paid in full) and number of instalments; a
-- package's total and the price of each of its products in it.
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_basecost DECIMAL(18,2) NOT NULL DEFAULT 0;
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_paymenttype INT NOT NULL DEFAULT 0;
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_noofinstallment INT NOT NULL DEFAULT 1;
ALTER TABLE gym_package ADD COLUMN IF NOT EXISTS pack_Total DECIMAL(18,2) NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS gym_packageproduct (
  pack_packageid INT NOT NULL,
  prod_Id INT NOT NULL,
  PRIMARY KEY (pack_packageid, prod_Id)
);
ALTER TABLE gym_packageproduct ADD COLUMN IF NOT EXISTS Price DECIMAL(18,2) NOT NULL DEFAULT 0;

-- Details a buyer enters on the web purchase page; becomes a member (MemberId) once bought.
CREATE TABLE IF NOT EXISTS Gym_MemberCommon_WebPurchase (
  id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE Gym_MemberCommon_WebPurchase ADD COLUMN IF NOT EXISTS TenantId INT NOT NULL;
ALTER TABLE Gym_MemberCommon_WebPurchase ADD COLUMN IF NOT EXISTS CompanyId INT NULL;
ALTER TABLE Gym_MemberCommon_WebPurchase ADD COLUMN IF NOT EXISTS meco_Firstname VARCHAR(100) NULL;
ALTER TABLE Gym_MemberCommon_WebPurchase ADD COLUMN IF NOT EXISTS meco_Lastname VARCHAR(100) NULL;
ALTER TABLE Gym_MemberCommon_WebPurchase ADD COLUMN IF NOT EXISTS meco_MobileNo VARCHAR(50) NULL;
ALTER TABLE Gym_MemberCommon_WebPurchase ADD COLUMN IF NOT EXISTS meco_Emailaddress VARCHAR(200) NULL;
ALTER TABLE Gym_MemberCommon_WebPurchase ADD COLUMN IF NOT EXISTS MemberId INT NULL;

-- A member's client rep (the user who looks after the member).
ALTER TABLE gym_memberCommon MODIFY meco_Commonid INT NOT NULL AUTO_INCREMENT;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_ClientRep INT NULL;

-- Errors of web payments.
CREATE TABLE IF NOT EXISTS WebPurchase_ErrorLog (
  Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE WebPurchase_ErrorLog ADD COLUMN IF NOT EXISTS MerchantReferenceID VARCHAR(100) NULL;
ALTER TABLE WebPurchase_ErrorLog ADD COLUMN IF NOT EXISTS MshedulePaymentid VARCHAR(50) NULL;
ALTER TABLE WebPurchase_ErrorLog ADD COLUMN IF NOT EXISTS Memberid INT NULL;
ALTER TABLE WebPurchase_ErrorLog ADD COLUMN IF NOT EXISTS Tenantid INT NULL;
ALTER TABLE WebPurchase_ErrorLog ADD COLUMN IF NOT EXISTS ErrorDetails LONGTEXT NULL;
ALTER TABLE WebPurchase_ErrorLog ADD COLUMN IF NOT EXISTS CreatedBy VARCHAR(50) NULL;
ALTER TABLE WebPurchase_ErrorLog ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;

-- What an upgrade reads of a product: sessions, usable days, days before which it may not be
-- upgraded, and its taxes (a JSON list of CylaRio TaxDetails: name, percent, taxtype).
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_usabledays INT NOT NULL DEFAULT 0;
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_upgradelockingdays INT NOT NULL DEFAULT 0;
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_status VARCHAR(20) NULL;
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_taxdata TEXT NULL;

-- Upgrades done: which member product became which.
CREATE TABLE IF NOT EXISTS gym_upgrade (
  updg_Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS upgd_TenantId INT NOT NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS updg_MemberProductInfoFrom INT NOT NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS updg_MemberProductInfoTo INT NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS updg_UpgradeDate DATETIME NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS updg_CreatedDate DATETIME NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS updg_CreatedBy INT NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS updg_memberId INT NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS updg_upgradetype VARCHAR(20) NULL;
ALTER TABLE gym_upgrade ADD COLUMN IF NOT EXISTS Updg_Billed_At_Center INT NULL;

-- Member products moved from one member to another.
CREATE TABLE IF NOT EXISTS gym_transferhistory (
  trhi_Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_transferhistory ADD COLUMN IF NOT EXISTS From_MemberProductInfoID INT NOT NULL;
ALTER TABLE gym_transferhistory ADD COLUMN IF NOT EXISTS To_MemberProductInfoID INT NOT NULL;
ALTER TABLE gym_transferhistory ADD COLUMN IF NOT EXISTS TransferFrom_MemberId INT NOT NULL;
ALTER TABLE gym_transferhistory ADD COLUMN IF NOT EXISTS TransferTo_MemberId INT NOT NULL;
ALTER TABLE gym_transferhistory ADD COLUMN IF NOT EXISTS CreatedBy_Userid INT NULL;
ALTER TABLE gym_transferhistory ADD COLUMN IF NOT EXISTS TransferDate DATETIME NULL;
