-- 006's OTP e-mail at company level (QuavoLin.TwoFactorVerification.sentotptouseremail, SendEmail_Mandrill.otp_SendEmail):
-- the company's card and its bulk e-mail account.

-- A company with its time zone (also NORROFEN.TimeZoneConverter.GetCompanyTimeZone).
DROP PROCEDURE IF EXISTS Company_GetSingle;
DELIMITER $$
CREATE PROCEDURE Company_GetSingle(IN comp_companyID INT)
BEGIN
  SELECT c.* FROM Company c WHERE c.comp_CompanyId = comp_companyID;
END$$
DELIMITER ;

-- The company's own bulk e-mail account (the row of no tenant).
DROP PROCEDURE IF EXISTS bulkEmailSetting_getByCompanyId;
DELIMITER $$
CREATE PROCEDURE bulkEmailSetting_getByCompanyId(IN companyid INT)
BEGIN
  SELECT s.* FROM bulkemailsetting s WHERE s.bese_companyid = companyid AND s.bese_tenantid = 0;
END$$
DELIMITER ;
