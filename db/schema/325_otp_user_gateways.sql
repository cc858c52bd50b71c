-- OTPs to back-office users (006 QuavoLin.TwoFactorVerification): a company's own SMS account.
ALTER TABLE sms_providersettings ADD COLUMN IF NOT EXISTS companyid INT NULL;

-- Payment gateway integrations of a company or tenant (006 PaymentGateWayDemonBLL) and the
-- payment options (gateways) they are for.
CREATE TABLE IF NOT EXISTS payment_option (
  ID INT PRIMARY KEY,
  NAME VARCHAR(100) NOT NULL
);
CREATE TABLE IF NOT EXISTS payment_integration (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  PaymentType INT NOT NULL,
  CompanyID INT NULL,
  TenantID INT NULL,
  FullPaymentUrl VARCHAR(500) NULL,
  PartPaymentUrl VARCHAR(500) NULL,
  MerchantID VARCHAR(100) NULL,
  APILoginId VARCHAR(200) NULL,
  APIPassword VARCHAR(200) NULL,
  CurrencyCode VARCHAR(10) NULL,
  Language VARCHAR(20) NULL,
  CancelUrl VARCHAR(500) NULL,
  FailureUrl VARCHAR(500) NULL,
  SuccessUrl VARCHAR(500) NULL,
  Status TINYINT(1) NOT NULL DEFAULT 0,
  ISLive TINYINT(1) NOT NULL DEFAULT 0
);
