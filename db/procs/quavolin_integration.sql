-- Procedures of 009's MailParser that 006's MailParser calls: the leads read from the companies' inboxes.
-- A mail names its branch (a centre of the company, tent_Name); a mail of a known branch with a name and a
-- mobile number or e-mail becomes an enquiry of that centre.

-- The inboxes to read and the date to read them from (the last mail read, else today).
DROP PROCEDURE IF EXISTS MailParser_ReadMail_fromDate;
DELIMITER $$
CREATE PROCEDURE MailParser_ReadMail_fromDate()
BEGIN
  SELECT p.CompanyID, p.EmailID, IFNULL(p.LastMailDate, CURDATE()) AS FromDate FROM MailParser_Company p ORDER BY p.CompanyID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS MailParser_CompanyDetails_Get;
DELIMITER $$
CREATE PROCEDURE MailParser_CompanyDetails_Get()
BEGIN
  SELECT p.CompanyID, c.comp_Name AS CompanyName, p.EmailID, p.LastMailDate
    FROM MailParser_Company p JOIN Company c ON c.comp_CompanyId = p.CompanyID ORDER BY p.CompanyID;
END$$
DELIMITER ;

-- Saves the parsed mails (JSON rows: CompanyID, Branch, Name, MobileNo, EmailID, Comments, Subject, MailDate),
-- each with its outcome, the leads of the valid ones, and the companies' last mail date.
DROP PROCEDURE IF EXISTS MailParser_Details_Save;
DELIMITER $$
CREATE PROCEDURE MailParser_Details_Save(IN p_jsondata LONGTEXT, IN p_lastmaildate DATETIME)
BEGIN
  DECLARE v_done INT DEFAULT 0;
  DECLARE v_id, v_branch, v_member INT;
  DECLARE cur CURSOR FOR SELECT d.Id, d.BranchID FROM MailParser_Details d WHERE d.Status = 'New';
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET v_done = 1;

  INSERT INTO MailParser_Details (CompanyID, Branch, BranchID, Name, MobileNo, EmailID, Comments, Subject, MailDate, Status, CreatedDate)
  SELECT j.CompanyID, j.Branch,
         (SELECT MIN(t.tent_tenantId) FROM tenant t WHERE t.tent_CompanyId = j.CompanyID AND t.tent_Name = TRIM(j.Branch)),
         NULLIF(TRIM(j.Name), ''), NULLIF(TRIM(j.MobileNo), ''), NULLIF(TRIM(j.EmailID), ''), j.Comments, j.Subject,
         REPLACE(j.MailDate, 'T', ' '), 'New', NOW()
    FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (CompanyID INT PATH '$.CompanyID', Branch VARCHAR(200) PATH '$.Branch',
         Name VARCHAR(200) PATH '$.Name', MobileNo VARCHAR(50) PATH '$.MobileNo', EmailID VARCHAR(200) PATH '$.EmailID',
         Comments VARCHAR(2000) PATH '$.Comments', Subject VARCHAR(500) PATH '$.Subject', MailDate VARCHAR(40) PATH '$.MailDate')) j;

  UPDATE MailParser_Details d SET d.Status = 'ErrorInvalidBranch', d.ErrorMessage = CONCAT('No branch named ', IFNULL(d.Branch, ''))
   WHERE d.Status = 'New' AND d.BranchID IS NULL;
  UPDATE MailParser_Details d SET d.Status = 'ErrorValidBranch', d.ErrorMessage = 'A name and a mobile number or e-mail are needed'
   WHERE d.Status = 'New' AND (d.Name IS NULL OR (d.MobileNo IS NULL AND d.EmailID IS NULL));

  OPEN cur;
  read_loop: LOOP
    FETCH cur INTO v_id, v_branch;
    IF v_done = 1 THEN LEAVE read_loop; END IF;
    INSERT INTO gym_memberCommon (meco_tenantId, meco_FirstName, meco_MobileNo, meco_EmailAddress, meco_Type, meco_Source, meco_CreatedDate)
    SELECT d.BranchID, d.Name, d.MobileNo, d.EmailID, 'Enquiry', 'Mail', NOW() FROM MailParser_Details d WHERE d.Id = v_id;
    SET v_member = LAST_INSERT_ID();
    INSERT INTO gym_enquiryhistory (enhi_commonId, enhi_enquiryDate, enhi_tenantId, enhi_Source, enhi_Comments, enhi_createdDate)
    SELECT v_member, IFNULL(d.MailDate, NOW()), d.BranchID, 'Mail', d.Comments, NOW() FROM MailParser_Details d WHERE d.Id = v_id;
    UPDATE MailParser_Details d SET d.Status = 'Success', d.MemberID = v_member WHERE d.Id = v_id;
  END LOOP;
  CLOSE cur;

  IF p_lastmaildate IS NOT NULL THEN
    UPDATE MailParser_Company p SET p.LastMailDate = p_lastmaildate
     WHERE p.CompanyID IN (SELECT j.CompanyID FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (CompanyID INT PATH '$.CompanyID')) j);
  END IF;
END$$
DELIMITER ;

-- The mails saved after MaxID with each outcome.
DROP PROCEDURE IF EXISTS MailParser_ReadMail_Success;
DELIMITER $$
CREATE PROCEDURE MailParser_ReadMail_Success(IN MaxID INT)
BEGIN
  SELECT d.* FROM MailParser_Details d WHERE d.Id > MaxID AND d.Status = 'Success' ORDER BY d.Id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS MailParser_ReadMail_ErrorValidBranch;
DELIMITER $$
CREATE PROCEDURE MailParser_ReadMail_ErrorValidBranch(IN MaxID INT)
BEGIN
  SELECT d.* FROM MailParser_Details d WHERE d.Id > MaxID AND d.Status = 'ErrorValidBranch' ORDER BY d.Id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS MailParser_ReadMail_ErrorInvalidBranch;
DELIMITER $$
CREATE PROCEDURE MailParser_ReadMail_ErrorInvalidBranch(IN MaxID INT)
BEGIN
  SELECT d.* FROM MailParser_Details d WHERE d.Id > MaxID AND d.Status = 'ErrorInvalidBranch' ORDER BY d.Id;
END$$
DELIMITER ;

-- The company's branches (centres).
DROP PROCEDURE IF EXISTS MailParser_BranchRecord_Get;
DELIMITER $$
CREATE PROCEDURE MailParser_BranchRecord_Get(IN CompanyID INT)
BEGIN
  SELECT t.tent_tenantId AS BranchID, t.tent_Name AS BranchName FROM tenant t WHERE t.tent_CompanyId = CompanyID ORDER BY t.tent_Name;
END$$
DELIMITER ;

-- The company's mail ids (of the company and of its branches), and those told of a branch's mails
-- (the company's own and, when a branch is given, that branch's).
DROP PROCEDURE IF EXISTS MailParser_EmailID_Get;
DELIMITER $$
CREATE PROCEDURE MailParser_EmailID_Get(IN CompanyID VARCHAR(20))
BEGIN
  SELECT e.EmailID, e.BranchID FROM MailParser_EmailID e WHERE e.CompanyID = CompanyID ORDER BY e.Id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS MailParser_CompanyLevelEmailID_Get;
DELIMITER $$
CREATE PROCEDURE MailParser_CompanyLevelEmailID_Get(IN Companyid INT, IN BranchId INT)
BEGIN
  SELECT e.EmailID, e.BranchID FROM MailParser_EmailID e
   WHERE e.CompanyID = Companyid AND (e.BranchID IS NULL OR e.BranchID = BranchId) ORDER BY e.Id;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- integrations (009 IntegerationDAL)
-- Every integration type with the tenant's setting of it (if any) and its Fitternity listing.
DROP PROCEDURE IF EXISTS Integeration_GetAll;
DELIMITER $$
CREATE PROCEDURE Integeration_GetAll(IN Tenantid INT)
BEGIN
  SELECT t.ID AS IntegerationTypeID, t.Name AS IntegerationName, c.ID AS API_TenantConfigurationID, c.CompanyID,
         c.Status, c.AuthenticationKey, c.CreatedDate, c.UpdateDate, f.ID AS FitternityID, f.Status AS FitternityStatus
    FROM API_IntegerationType t
    LEFT JOIN API_TenantConfiguration c ON c.IntegerationTypeID = t.ID AND c.Tenantid = Tenantid
    LEFT JOIN API_Fitternity f ON f.API_TenantConfigurationID = c.ID
   ORDER BY t.ID;
END$$
DELIMITER ;

-- Saves the tenant's setting of an integration type with a new key (the row of that type is kept and re-keyed).
DROP PROCEDURE IF EXISTS SettingTenantIntegeration_Save;
DELIMITER $$
CREATE PROCEDURE SettingTenantIntegeration_Save(IN CompanyID INT, IN Tenantid INT, IN Status TINYINT, IN IntegerationTypeID INT,
  IN AuthenticationKey VARCHAR(64), IN CreatedDate DATETIME, IN Createdby INT)
BEGIN
  IF EXISTS (SELECT 1 FROM API_TenantConfiguration c WHERE c.Tenantid = Tenantid AND c.IntegerationTypeID = IntegerationTypeID) THEN
    UPDATE API_TenantConfiguration c SET c.CompanyID = CompanyID, c.Status = Status, c.AuthenticationKey = AuthenticationKey,
           c.UpdateDate = CreatedDate, c.Updateby = Createdby
     WHERE c.Tenantid = Tenantid AND c.IntegerationTypeID = IntegerationTypeID;
  ELSE
    INSERT INTO API_TenantConfiguration (CompanyID, Tenantid, Status, IntegerationTypeID, AuthenticationKey, CreatedDate, Createdby)
    VALUES (CompanyID, Tenantid, Status, IntegerationTypeID, AuthenticationKey, CreatedDate, Createdby);
  END IF;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Fitternity_Enable;
DELIMITER $$
CREATE PROCEDURE Fitternity_Enable(IN Tenantid INT, IN CompanyId INT, IN API_TenantConfigurationID INT, IN API_IntegerationTypeID INT,
  IN status TINYINT, IN CreateEnquiry TINYINT, IN CreateBill TINYINT, IN Purposeid INT, IN PurposeName VARCHAR(200),
  IN CreateAppointment TINYINT, IN Createdby INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO API_Fitternity (Tenantid, CompanyId, API_TenantConfigurationID, API_IntegerationTypeID, Status, CreateEnquiry,
    CreateBill, Purposeid, PurposeName, CreateAppointment, Createdby, CreatedDate)
  VALUES (Tenantid, CompanyId, API_TenantConfigurationID, API_IntegerationTypeID, status, CreateEnquiry, CreateBill, Purposeid,
    PurposeName, CreateAppointment, Createdby, CreatedDate);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Fitternity_Update;
DELIMITER $$
CREATE PROCEDURE Fitternity_Update(IN CreateEnquiry TINYINT, IN CreateBill TINYINT, IN Purposeid INT, IN PurposeName VARCHAR(200),
  IN CreateAppointment TINYINT, IN Updateby INT, IN UpdatedDate DATETIME, IN Fitternity INT)
BEGIN
  UPDATE API_Fitternity f SET f.CreateEnquiry = CreateEnquiry, f.CreateBill = CreateBill, f.Purposeid = Purposeid,
         f.PurposeName = PurposeName, f.CreateAppointment = CreateAppointment, f.Updateby = Updateby, f.UpdatedDate = UpdatedDate
   WHERE f.ID = Fitternity;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Fitternity_Get;
DELIMITER $$
CREATE PROCEDURE Fitternity_Get(IN FitternityID INT)
BEGIN
  SELECT f.* FROM API_Fitternity f WHERE f.ID = FitternityID;
END$$
DELIMITER ;

-- Turns a tenant's API setting (and its partner listing, when one is named) on ('enable') or off.
DROP PROCEDURE IF EXISTS ApiIntegeration_DisableEnable;
DELIMITER $$
CREATE PROCEDURE ApiIntegeration_DisableEnable(IN companyID INT, IN TenantID INT, IN IntegerationID INT, IN tentapiintegerationID INT,
  IN apiintegerationvendorid INT, IN forenableordisable VARCHAR(20), IN UpdatedDate DATETIME, IN UpdateBy INT)
BEGIN
  DECLARE v_on TINYINT DEFAULT IF(LOWER(forenableordisable) = 'enable', 1, 0);
  UPDATE API_TenantConfiguration c SET c.Status = v_on, c.UpdateDate = UpdatedDate, c.Updateby = UpdateBy
   WHERE c.ID = tentapiintegerationID AND c.Tenantid = TenantID AND c.IntegerationTypeID = IntegerationID;
  UPDATE API_Fitternity f SET f.Status = v_on, f.UpdatedDate = UpdatedDate, f.Updateby = UpdateBy
   WHERE f.ID = apiintegerationvendorid AND f.API_TenantConfigurationID = tentapiintegerationID AND f.Tenantid = TenantID;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- push notifications (009 AWSDAL, EventNotification)
-- (the member's device endpoint is read by Notification_MemberEndpoint_Get, schedule.sql)
DROP PROCEDURE IF EXISTS Notification_Detail_Insert;
DELIMITER $$
CREATE PROCEDURE Notification_Detail_Insert(IN memberid VARCHAR(20), IN topicarn VARCHAR(300), IN applicationarn VARCHAR(300),
  IN platformendpointarn VARCHAR(300), IN createddate VARCHAR(40), IN mobileno VARCHAR(50), IN subject VARCHAR(200), IN message TEXT)
BEGIN
  INSERT INTO api_notificationdetail (memberid, topicarn, applicationarn, platformendpointarn, createddate, mobileno, subject, message)
  VALUES (memberid, topicarn, applicationarn, platformendpointarn, IFNULL(NULLIF(createddate, ''), NOW()), mobileno, subject, message);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS MobileNotification_Template_CancelledClass_Get;
DELIMITER $$
CREATE PROCEDURE MobileNotification_Template_CancelledClass_Get()
BEGIN
  SELECT t.notification FROM MobileNotification_Template t WHERE t.eventname = 'ClassCancelled' ORDER BY t.id LIMIT 1;
END$$
DELIMITER ;
