-- Procedures of 004's e-mail (the mail API's credits and logs, the SMTP mail log) and SMS provider settings.
DELIMITER $$

DROP PROCEDURE IF EXISTS DeductEmailBalance_sp$$
-- Takes the credits of a send from the club's account: 1 when it had them, 0 (nothing taken) when not.
CREATE PROCEDURE DeductEmailBalance_sp(IN settingid INT, IN balance INT, IN tenant INT)
BEGIN
  UPDATE bulkemailsetting s SET s.bese_balance = s.bese_balance - balance
  WHERE s.bese_settingid = settingid AND s.bese_tenantid = tenant AND s.bese_balance >= balance;
  SELECT ROW_COUNT() > 0;
END$$

DROP PROCEDURE IF EXISTS deductemailbalance_companylevel_sp$$
-- As DeductEmailBalance_sp, from the company's account.
CREATE PROCEDURE deductemailbalance_companylevel_sp(IN settingid INT, IN balance INT, IN companyid INT)
BEGIN
  UPDATE bulkemailsetting s SET s.bese_balance = s.bese_balance - balance
  WHERE s.bese_settingid = settingid AND s.bese_companyid = companyid AND s.bese_balance >= balance;
  SELECT ROW_COUNT() > 0;
END$$

DROP PROCEDURE IF EXISTS RevertEmailCedits_Sp$$
-- Gives the credits of a failed send back to the club's account.
CREATE PROCEDURE RevertEmailCedits_Sp(IN credits INT, IN TenantId INT)
BEGIN
  UPDATE bulkemailsetting s SET s.bese_balance = s.bese_balance + credits WHERE s.bese_tenantid = TenantId;
END$$

DROP PROCEDURE IF EXISTS bulkMailErrorLog_Insert$$
CREATE PROCEDURE bulkMailErrorLog_Insert(IN emailId VARCHAR(500), IN sentDate DATETIME, IN sentBy INT, IN TemplateName TEXT, IN tenantId INT)
BEGIN
  INSERT INTO bulkmailerrorlog (bmel_EmailId, bmel_SentDate, bmel_SentBy, bmel_TemplateName, bmel_TenantId) VALUES (emailId, sentDate, sentBy, TemplateName, tenantId);
  SELECT LAST_INSERT_ID() AS bmel_Id;
END$$

DROP PROCEDURE IF EXISTS proc_member_Queueemail_forsendingEmail_Single_live$$
-- The log of one mail sent through the mail API (SendEmail_Mandrill.SendEmail); returns its id.
CREATE PROCEDURE proc_member_Queueemail_forsendingEmail_Single_live(IN list INT, IN Emailtype VARCHAR(20), IN EmailFor VARCHAR(20), IN pagename VARCHAR(200),
  IN TemplateId INT, IN SubTemplateId INT, IN LanguageID INT, IN CreatedDate DATETIME, IN ResponseJobId VARCHAR(100), IN TemplateText LONGTEXT,
  IN TemplateSubject VARCHAR(1000), IN HeaderFooterRequired TINYINT(1), IN EMailHeader TEXT, IN EMailFooter TEXT, IN FileName VARCHAR(500), IN FilePath TEXT,
  IN tenantId INT, IN loginuserid INT, IN Status VARCHAR(50), IN StatusID INT, IN ErrorMessage TEXT, IN FromEmailID VARCHAR(200), IN ToEmailID VARCHAR(500))
BEGIN
  INSERT INTO gym_emailqueue (emqu_MemberId, emqu_EmailType, emqu_EmailFor, emqu_PageName, emqu_TemplateId, emqu_SubTemplateId, emqu_LanguageId, emqu_CreatedDate,
    emqu_ResponseJobId, emqu_TemplateText, emqu_Subject, emqu_HeaderFooterRequired, emqu_EmailHeader, emqu_EmailFooter, emqu_FileName, emqu_FilePath, emqu_TenantId,
    emqu_CreatedById, emqu_Status, emqu_StatusId, emqu_ErrorMessage, emqu_FromEmailId, emqu_ToEmailId)
  VALUES (list, Emailtype, EmailFor, pagename, TemplateId, SubTemplateId, LanguageID, CreatedDate, ResponseJobId, TemplateText, TemplateSubject, HeaderFooterRequired,
    EMailHeader, EMailFooter, FileName, FilePath, tenantId, loginuserid, Status, StatusID, ErrorMessage, FromEmailID, ToEmailID);
  SELECT LAST_INSERT_ID() AS emqu_Id;
END$$

DROP PROCEDURE IF EXISTS proc_member_Queueemail_forsendingEmail_Single_liveotp$$
-- The log of one OTP mail (SendEmail_Mandrill.otp_SendEmail), with the company; returns its id.
CREATE PROCEDURE proc_member_Queueemail_forsendingEmail_Single_liveotp(IN list INT, IN Emailtype VARCHAR(20), IN EmailFor VARCHAR(20), IN pagename VARCHAR(200),
  IN TemplateId INT, IN SubTemplateId INT, IN LanguageID INT, IN CreatedDate DATETIME, IN ResponseJobId VARCHAR(100), IN TemplateText LONGTEXT,
  IN TemplateSubject VARCHAR(1000), IN HeaderFooterRequired TINYINT(1), IN EMailHeader TEXT, IN EMailFooter TEXT, IN FileName VARCHAR(500), IN FilePath TEXT,
  IN tenantId INT, IN companyid INT, IN loginuserid INT, IN Status VARCHAR(50), IN StatusID INT, IN ErrorMessage TEXT, IN FromEmailID VARCHAR(200), IN ToEmailID VARCHAR(500))
BEGIN
  INSERT INTO gym_emailqueue (emqu_MemberId, emqu_EmailType, emqu_EmailFor, emqu_PageName, emqu_TemplateId, emqu_SubTemplateId, emqu_LanguageId, emqu_CreatedDate,
    emqu_ResponseJobId, emqu_TemplateText, emqu_Subject, emqu_HeaderFooterRequired, emqu_EmailHeader, emqu_EmailFooter, emqu_FileName, emqu_FilePath, emqu_TenantId,
    emqu_CompanyId, emqu_CreatedById, emqu_Status, emqu_StatusId, emqu_ErrorMessage, emqu_FromEmailId, emqu_ToEmailId)
  VALUES (list, Emailtype, EmailFor, pagename, TemplateId, SubTemplateId, LanguageID, CreatedDate, ResponseJobId, TemplateText, TemplateSubject, HeaderFooterRequired,
    EMailHeader, EMailFooter, FileName, FilePath, tenantId, companyid, loginuserid, Status, StatusID, ErrorMessage, FromEmailID, ToEmailID);
  SELECT LAST_INSERT_ID() AS emqu_Id;
END$$

DROP PROCEDURE IF EXISTS proc_member_Queueemail_forsendingEmail_Single$$
-- The log of one mail sent over SMTP (HelperBLL.LogEmail; its id for Common.LogEmail); CreatedDate comes as the caller's text of the club's time.
CREATE PROCEDURE proc_member_Queueemail_forsendingEmail_Single(IN list INT, IN Emailtype VARCHAR(20), IN EmailFor VARCHAR(20), IN pagename VARCHAR(200),
  IN TemplateId INT, IN CreatedDate VARCHAR(40), IN Variables TEXT, IN TemplateText LONGTEXT, IN Subject VARCHAR(1000), IN HeaderFooterRequired TINYINT(1),
  IN EMailHeader TEXT, IN EMailFooter TEXT, IN FileName VARCHAR(500), IN FilePath TEXT, IN tenantId INT, IN CreatedById INT, IN CreatedByName VARCHAR(200))
BEGIN
  INSERT INTO gym_emailqueue (emqu_MemberId, emqu_EmailType, emqu_EmailFor, emqu_PageName, emqu_TemplateId, emqu_CreatedDate, emqu_Variables, emqu_TemplateText,
    emqu_Subject, emqu_HeaderFooterRequired, emqu_EmailHeader, emqu_EmailFooter, emqu_FileName, emqu_FilePath, emqu_TenantId, emqu_CreatedById, emqu_CreatedByName, emqu_Status)
  VALUES (list, Emailtype, EmailFor, pagename, NULLIF(TemplateId, 0), IF(CreatedDate REGEXP '^[0-9]{4}-[0-9]{2}-[0-9]{2}', CreatedDate, NOW()), Variables, TemplateText,
    Subject, HeaderFooterRequired, EMailHeader, EMailFooter, FileName, FilePath, tenantId, CreatedById, CreatedByName, 'queued');
  SELECT LAST_INSERT_ID() AS emqu_Id;
END$$

DELIMITER ;
