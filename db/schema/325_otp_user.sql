-- OTPs to back-office users (006 QuavoLin.TwoFactorVerification): a company's own SMS account.
ALTER TABLE sms_providersettings ADD COLUMN IF NOT EXISTS companyid INT NULL;
