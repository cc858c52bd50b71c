-- OTPs sent by SMS and verified (006 QuavoLin.TwoFactorVerification through 009 AldeRix.VelneVik).

-- The fixed OTP text of a template id, for SMS or for e-mail.
DROP PROCEDURE IF EXISTS GetTemplateForSMS;
DELIMITER $$
CREATE PROCEDURE GetTemplateForSMS(IN MemberID INT, IN TemplateID INT, IN IsMemberID VARCHAR(20))
BEGIN
  SELECT t.emstp_Id, t.emstp_SubTemplateId, t.emstp_subject, t.emstp_text
  FROM otp_template t WHERE t.emstp_TemplateId = TemplateID AND t.emstp_For = 'sms'
  ORDER BY t.emstp_Id LIMIT 1;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetTemplateForEmail;
DELIMITER $$
CREATE PROCEDURE GetTemplateForEmail(IN MemberID INT, IN TemplateID INT, IN IsMemberID VARCHAR(20))
BEGIN
  SELECT t.emstp_Id, t.emstp_SubTemplateId, t.emstp_subject, t.emstp_text
  FROM otp_template t WHERE t.emstp_TemplateId = TemplateID AND t.emstp_For = 'email'
  ORDER BY t.emstp_Id LIMIT 1;
END$$
DELIMITER ;

-- The names the OTP texts fill in: the member and club, or the user and company.
DROP PROCEDURE IF EXISTS Proc_memberOrUser_data;
DELIMITER $$
CREATE PROCEDURE Proc_memberOrUser_data(IN MemberID INT, IN IsMemberID VARCHAR(20))
BEGIN
  IF IsMemberID = 'user' THEN
    SELECT u.UserName AS Firstname, '' AS lastname, c.comp_Name AS tenantname
    FROM Users u LEFT JOIN Company c ON c.comp_CompanyId = u.CompanyId WHERE u.UserId = MemberID;
  ELSE
    SELECT m.meco_FirstName AS Firstname, m.meco_LastName AS lastname, t.tent_TenantName AS tenantname
    FROM gym_memberCommon m LEFT JOIN tenant t ON t.tent_tenantId = m.meco_tenantId WHERE m.meco_Commonid = MemberID;
  END IF;
END$$
DELIMITER ;

-- Records an OTP sent to a member; returns its id with the member's mobile number and e-mail.
DROP PROCEDURE IF EXISTS InsertOTPLog;
DELIMITER $$
CREATE PROCEDURE InsertOTPLog(IN otp_message VARCHAR(4000), IN otp_for VARCHAR(10), IN otp_pagename VARCHAR(200),
  IN otp_hexcode VARCHAR(20), IN otp_status TINYINT(1), IN otp_createdby INT, IN otp_createdbyname VARCHAR(200),
  IN otp_createddate DATETIME, IN MemberID INT, IN Tenantid INT, IN otp_FilePath VARCHAR(500))
BEGIN
  DECLARE newid INT;
  INSERT INTO otp_history (otp_tenantid, otp_memberid, otp_message, otp_for, otp_pagename, otp_hexcode, otp_status,
    otp_createdby, otp_createdbyname, otp_createddate, otp_FilePath)
  VALUES (Tenantid, MemberID, otp_message, otp_for, otp_pagename, otp_hexcode, otp_status,
    otp_createdby, otp_createdbyname, otp_createddate, otp_FilePath);
  SET newid = LAST_INSERT_ID();
  SELECT newid AS otp_id, m.meco_MobileNo, m.meco_Emailaddress FROM gym_memberCommon m WHERE m.meco_Commonid = MemberID;
END$$
DELIMITER ;

-- The tenant's SMS account for an OTP (provider 1: the SMS Country bulk API of its GripSMS class
-- SmsCountry), then the member's language and type.
DROP PROCEDURE IF EXISTS SMSProvider_getall_forTenant_New;
DELIMITER $$
CREATE PROCEDURE SMSProvider_getall_forTenant_New(IN tenantid INT, IN memberid INT, IN templateId INT)
BEGIN
  SELECT p.IsActive AS ProviderFlag, p.username AS Acnt_SubAccount, p.password AS Acnt_Password, p.senderid,
    CONCAT('http://', p.providerIPAddress, IFNULL(p.AdditionalURL, '')) AS SmsProviderUrl,
    CASE WHEN p.ClassName = 'SmsCountry' THEN 1 ELSE 2 END AS smsProviderid
  FROM sms_providersettings p WHERE p.tenantid = tenantid
  ORDER BY p.IsActive DESC, p.smsproviderid LIMIT 1;
  SELECT m.meco_LanguageId AS memberLanguageId, m.meco_Type FROM gym_memberCommon m WHERE m.meco_Commonid = memberid;
END$$
DELIMITER ;

-- Logs an SMS sent live to a member with the gateway's answer; returns the queue row's id.
DROP PROCEDURE IF EXISTS LogQueueSMS;
DELIMITER $$
CREATE PROCEDURE LogQueueSMS(IN list INT, IN smstype VARCHAR(20), IN smsFor VARCHAR(20), IN pagename VARCHAR(200),
  IN TemplateId INT, IN CreatedDate VARCHAR(50), IN Variables VARCHAR(2000), IN TenantId INT, IN CreatedById VARCHAR(50),
  IN CreatedByName VARCHAR(200), IN ProviderFlag TINYINT(1), IN SmsPerSubjobid INT, IN Statusid INT,
  IN statuserror VARCHAR(2000), IN posteddate DATETIME, IN responseDate VARCHAR(50), IN responsejobid VARCHAR(50),
  IN responseStatus TINYINT(1))
BEGIN
  INSERT INTO sms_queue (MemberId, TenantId, SmsType, SmsFor, PageName, TemplateId, Variables, CreatedDate, CreatedById,
    CreatedByName, ProviderFlag, SmsPerSubjobid, StatusId, ErrorMessage, PostedDate, ResponseDate, responseJobId, ResponseStatus)
  VALUES (list, TenantId, smstype, smsFor, pagename, TemplateId, Variables, CreatedDate, CreatedById,
    CreatedByName, ProviderFlag, SmsPerSubjobid, Statusid, statuserror, posteddate, responseDate, responsejobid, responseStatus);
  SELECT LAST_INSERT_ID() AS SrNo;
END$$
DELIMITER ;

-- Joins an OTP to the queue row of the SMS that carried it, with the text sent.
DROP PROCEDURE IF EXISTS LinkOtpwithqueuetable_sp;
DELIMITER $$
CREATE PROCEDURE LinkOtpwithqueuetable_sp(IN jobid INT, IN otp_id INT, IN otp_message VARCHAR(4000))
BEGIN
  UPDATE otp_history h SET h.otp_jobid = jobid, h.otp_message = otp_message WHERE h.otp_id = otp_id;
END$$
DELIMITER ;

-- An OTP of the mobile API with how its SMS went (the member's mobile number must match when given).
DROP PROCEDURE IF EXISTS MobileAPi_OTP_SMSProvider_getall_forTenant;
DELIMITER $$
CREATE PROCEDURE MobileAPi_OTP_SMSProvider_getall_forTenant(IN otpid INT, IN mobileno VARCHAR(50))
BEGIN
  SELECT h.otp_id, h.otp_hexcode, h.otp_status, q.responseJobId, q.StatusId, q.ErrorMessage
  FROM otp_history h
  JOIN sms_queue q ON q.SrNo = h.otp_jobid
  JOIN gym_memberCommon m ON m.meco_Commonid = h.otp_memberid
  WHERE h.otp_id = otpid AND (mobileno IS NULL OR m.meco_MobileNo = mobileno);
END$$
DELIMITER ;

-- Verifies the code of a tenant's OTP: marks it verified and returns it; no row when the code is
-- wrong or has already been used.
DROP PROCEDURE IF EXISTS Api_verifyOTP;
DELIMITER $$
CREATE PROCEDURE Api_verifyOTP(IN tenantid INT, IN otpid INT, IN otphexcode VARCHAR(20))
BEGIN
  DECLARE verified INT;
  UPDATE otp_history h SET h.otp_status = 1
  WHERE h.otp_id = otpid AND h.otp_tenantid = tenantid AND h.otp_hexcode = otphexcode AND h.otp_status = 0;
  SET verified = ROW_COUNT();
  SELECT h.otp_id, h.otp_memberid, h.otp_for, h.otp_status FROM otp_history h
  WHERE h.otp_id = otpid AND h.otp_tenantid = tenantid AND verified > 0;
END$$
DELIMITER ;
