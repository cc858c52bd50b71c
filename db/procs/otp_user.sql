-- OTPs sent to back-office users, at company level (006 QuavoLin.TwoFactorVerification).

-- Records an OTP sent to a user; returns its id with the user's mobile number and e-mail.
DROP PROCEDURE IF EXISTS InsertOTPUserLog;
DELIMITER $$
CREATE PROCEDURE InsertOTPUserLog(IN p_otp_message VARCHAR(4000), IN p_otp_for VARCHAR(10), IN p_otp_pagename VARCHAR(200),
  IN p_otp_hexcode VARCHAR(20), IN p_otp_status TINYINT(1), IN p_otp_createdby INT, IN p_otp_createdbyname VARCHAR(200),
  IN p_otp_createddate DATETIME, IN p_userid INT, IN p_Tenantid INT, IN p_otp_FilePath VARCHAR(500))
BEGIN
  DECLARE newid INT;
  INSERT INTO otp_history (otp_tenantid, otp_memberid, otp_message, otp_for, otp_pagename, otp_hexcode, otp_status,
    otp_createdby, otp_createdbyname, otp_createddate, otp_FilePath)
  VALUES (p_Tenantid, p_userid, p_otp_message, p_otp_for, p_otp_pagename, p_otp_hexcode, p_otp_status,
    p_otp_createdby, p_otp_createdbyname, p_otp_createddate, p_otp_FilePath);
  SET newid = LAST_INSERT_ID();
  SELECT newid AS otp_id, u.user_MobileNo, u.user_emailid FROM Users u WHERE u.UserId = p_userid;
END$$
DELIMITER ;

-- The company's SMS account for a user's OTP (provider 1: the SMS Country bulk API), then the
-- user's language (users write English: 1) and type.
DROP PROCEDURE IF EXISTS SMSProvider_getall_forTenant_User_New;
DELIMITER $$
CREATE PROCEDURE SMSProvider_getall_forTenant_User_New(IN companyid INT, IN userid INT, IN templateId INT)
BEGIN
  SELECT p.IsActive AS ProviderFlag, p.username AS Acnt_SubAccount, p.password AS Acnt_Password, p.senderid,
    CONCAT('http://', p.providerIPAddress, IFNULL(p.AdditionalURL, '')) AS SmsProviderUrl,
    CASE WHEN p.ClassName = 'SmsCountry' THEN 1 ELSE 2 END AS smsProviderid
  FROM sms_providersettings p WHERE p.companyid = companyid
  ORDER BY p.IsActive DESC, p.smsproviderid LIMIT 1;
  SELECT 1 AS memberLanguageId, 'user' AS meco_Type FROM Users u WHERE u.UserId = userid;
END$$
DELIMITER ;

-- Logs an OTP SMS sent live to a user of the company with the gateway's answer; returns the queue row's id.
DROP PROCEDURE IF EXISTS QueueOTPForSendingSMS_OTP_CompanyLevel;
DELIMITER $$
CREATE PROCEDURE QueueOTPForSendingSMS_OTP_CompanyLevel(IN userid INT, IN smstype VARCHAR(20), IN smsFor VARCHAR(20),
  IN pagename VARCHAR(200), IN TemplateId INT, IN CreatedDate VARCHAR(50), IN Variables VARCHAR(2000), IN CompanyID INT,
  IN CreatedById VARCHAR(50), IN CreatedByName VARCHAR(200), IN ProviderFlag TINYINT(1), IN SmsPerSubjobid INT,
  IN Statusid INT, IN statuserror VARCHAR(2000), IN posteddate DATETIME, IN responseDate VARCHAR(50),
  IN responsejobid VARCHAR(50), IN responseStatus TINYINT(1))
BEGIN
  INSERT INTO sms_queue (MemberId, TenantId, SmsType, SmsFor, PageName, TemplateId, Variables, CreatedDate, CreatedById,
    CreatedByName, ProviderFlag, SmsPerSubjobid, StatusId, ErrorMessage, PostedDate, ResponseDate, responseJobId, ResponseStatus)
  VALUES (userid, CompanyID, smstype, smsFor, pagename, TemplateId, Variables, CreatedDate, CreatedById,
    CreatedByName, ProviderFlag, SmsPerSubjobid, Statusid, statuserror, posteddate, responseDate, responsejobid, responseStatus);
  SELECT LAST_INSERT_ID() AS SrNo;
END$$
DELIMITER ;
