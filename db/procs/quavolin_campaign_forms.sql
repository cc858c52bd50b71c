-- 006 CampaignBLL's enquiry forms and look-ups (009 CampaignDAL), FollowUpBLL's statistics, access right,
-- template preview and queued exports (009 FollowUpDAL), WorkflowBLL's list search, sequence and
-- request-log links (009 WorkflowDAL), and FormsProjBLL's forms upload (007 FormsProj).

-- ---------------------------------------------------------------- campaign enquiry forms and look-ups
-- The first member of the club whose name starts with the text typed (the referred-by box).
DROP PROCEDURE IF EXISTS getrefferdby;
DELIMITER $$
CREATE PROCEDURE getrefferdby(IN tenantId INT, IN `text` VARCHAR(200))
BEGIN
  SELECT CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) AS ReferredBy FROM gym_memberCommon m
   WHERE m.meco_tenantId = tenantId AND CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) LIKE CONCAT(`text`, '%')
   ORDER BY m.meco_Commonid LIMIT 1;
END$$
DELIMITER ;

-- The first organisation named by the club's members that starts with the text typed.
DROP PROCEDURE IF EXISTS GetOrganasation;
DELIMITER $$
CREATE PROCEDURE GetOrganasation(IN tenantId INT, IN `text` VARCHAR(200))
BEGIN
  SELECT m.meco_NameofOrg FROM gym_memberCommon m
   WHERE m.meco_tenantId = tenantId AND m.meco_NameofOrg LIKE CONCAT(`text`, '%') ORDER BY m.meco_NameofOrg LIMIT 1;
END$$
DELIMITER ;

-- Members of the club by name or contact number (columnname 'Name' or 'ContactNo'; none: all), one page.
DROP PROCEDURE IF EXISTS MemberDetailAuto;
DELIMITER $$
CREATE PROCEDURE MemberDetailAuto(IN TenantId INT, IN userid INT, IN columnname VARCHAR(50), IN columnvalue VARCHAR(200),
  IN sortcolumn VARCHAR(50), IN sortorder VARCHAR(10), IN startRowIndex INT, IN maximumRows INT)
BEGIN
  SELECT m.meco_Commonid AS memberid, CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) AS Name, m.meco_MobileNo AS ContactNo,
         m.meco_EmailAddress AS Email
    FROM gym_memberCommon m
   WHERE m.meco_tenantId = TenantId
     AND (IFNULL(columnname, '') = '' OR (columnname = 'Name' AND CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) LIKE CONCAT('%', columnvalue, '%'))
          OR (columnname = 'ContactNo' AND m.meco_MobileNo LIKE CONCAT('%', columnvalue, '%')))
   ORDER BY IF(sortorder = 'desc', -m.meco_Commonid, m.meco_Commonid)
   LIMIT startRowIndex, maximumRows;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS BindAdditionalpaymentgroup;
DELIMITER $$
CREATE PROCEDURE BindAdditionalpaymentgroup(IN TenantId INT)
BEGIN
  SELECT g.bpapg_id, g.bpapg_name FROM gym_billingproductadditionalpaymentgroup g
   WHERE g.bpapg_tenantid = TenantId AND g.bpapg_status = 1 ORDER BY g.bpapg_name;
END$$
DELIMITER ;

-- The club's active additional payments by name, type and group; Selected marks those in the comma list given.
DROP PROCEDURE IF EXISTS BindAdditionalpayment;
DELIMITER $$
CREATE PROCEDURE BindAdditionalpayment(IN TenantID INT, IN Name VARCHAR(200), IN AdditionalPaymenttype VARCHAR(50),
  IN selectAdditionalPayments VARCHAR(2000), IN Groupid VARCHAR(20))
BEGIN
  SELECT b.bpap_id, b.bpap_name, b.bpap_comp_type, b.bpap_comp_def_amt, b.bpap_group,
         FIND_IN_SET(b.bpap_id, IFNULL(selectAdditionalPayments, '')) > 0 AS Selected
    FROM gym_billingproductadditionalpayment b
   WHERE b.bpap_tenantId = TenantID AND b.bpap_status = 1 AND (IFNULL(Name, '') = '' OR b.bpap_name LIKE CONCAT('%', Name, '%'))
     AND (IFNULL(AdditionalPaymenttype, '') = '' OR b.bpap_comp_type = AdditionalPaymenttype)
     AND (IFNULL(Groupid, '') IN ('', '0') OR b.bpap_group = Groupid)
   ORDER BY b.bpap_name;
END$$
DELIMITER ;

-- A campaign of the club (its rules) and its additional payments.
DROP PROCEDURE IF EXISTS GetCampaignAttributes;
DELIMITER $$
CREATE PROCEDURE GetCampaignAttributes(IN IntPriCampaignID INT, IN TenantID INT, IN GroupMembershipID INT)
BEGIN
  SELECT c.* FROM gym_campaign c WHERE c.Camp_CampaignId = IntPriCampaignID AND c.Camp_TenantId = TenantID;
  SELECT a.cap_AdditionalPaymentId, a.cap_Price FROM gym_campaignadditionalpayment a
    JOIN gym_campaign c ON c.Camp_CampaignId = a.cap_CampaignId WHERE a.cap_CampaignId = IntPriCampaignID AND c.Camp_TenantId = TenantID;
END$$
DELIMITER ;

-- The fields of the club's enquiry page, in order.
DROP PROCEDURE IF EXISTS GETGROUPENQUIRYFORM;
DELIMITER $$
CREATE PROCEDURE GETGROUPENQUIRYFORM(IN TenantID INT, IN PageName VARCHAR(100))
BEGIN
  SELECT f.* FROM MemberCommon_Fields f WHERE f.tenantid = TenantID AND f.Page_Name = PageName ORDER BY f.SortOrder, f.Field_Id;
END$$
DELIMITER ;

-- The page's fields, the member to edit and the campaign the member came by.
DROP PROCEDURE IF EXISTS GETEDITGROUPENQUIRYFORM;
DELIMITER $$
CREATE PROCEDURE GETEDITGROUPENQUIRYFORM(IN TenantID INT, IN MemberID INT, IN CampaignID INT, IN PageName VARCHAR(100))
BEGIN
  CALL GETGROUPENQUIRYFORM(TenantID, PageName);
  SELECT m.* FROM gym_memberCommon m WHERE m.meco_Commonid = MemberID AND m.meco_tenantId = TenantID;
  SELECT c.* FROM gym_campaign c WHERE c.Camp_CampaignId = CampaignID AND c.Camp_TenantId = TenantID;
END$$
DELIMITER ;

-- The short enquiry form: a new enquiry of the club; returns its id.
DROP PROCEDURE IF EXISTS SaveInsertMemberCommon;
DELIMITER $$
CREATE PROCEDURE SaveInsertMemberCommon(IN meco_tenantid INT, IN meco_Firstname VARCHAR(100), IN meco_Lastname VARCHAR(100),
  IN meco_Gender VARCHAR(20), IN meco_MobileNo VARCHAR(50), IN meco_Emailaddress VARCHAR(200), IN meco_Source VARCHAR(100),
  IN meco_EnquiryType VARCHAR(100), IN meco_HostuserID VARCHAR(20), IN meco_CreatedBy INT, IN meco_enquiryDate DATETIME)
BEGIN
  INSERT INTO gym_memberCommon (meco_tenantId, meco_FirstName, meco_LastName, meco_Gender, meco_MobileNo, meco_EmailAddress, meco_Source,
    meco_EnquiryType, meco_HostuserID, meco_Type, meco_CreatedBy, meco_CreatedDate, meco_enquiryDate)
  VALUES (meco_tenantid, meco_Firstname, meco_Lastname, meco_Gender, meco_MobileNo, meco_Emailaddress, meco_Source,
    meco_EnquiryType, meco_HostuserID, 'Enquiry', meco_CreatedBy, NOW(), IFNULL(meco_enquiryDate, NOW()));
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS getmemberdata;
DELIMITER $$
CREATE PROCEDURE getmemberdata(IN tenantid INT, IN Memberid INT)
BEGIN
  SELECT m.* FROM gym_memberCommon m WHERE m.meco_Commonid = Memberid AND m.meco_tenantId = tenantid;
END$$
DELIMITER ;

-- The club's member groups (family or corporate contracts) by the group id or the start of the name typed.
DROP PROCEDURE IF EXISTS GetGroupNameAuto;
DELIMITER $$
CREATE PROCEDURE GetGroupNameAuto(IN TenantId INT, IN inttypevalue INT, IN stringtypevalue VARCHAR(200), IN userid INT)
BEGIN
  SELECT g.cg_Id, g.GroupName, g.MemberIds FROM gym_contractgroup g
   WHERE g.TenantId = TenantId AND (IFNULL(inttypevalue, 0) = 0 OR g.cg_Id = inttypevalue)
     AND (IFNULL(stringtypevalue, '') = '' OR g.GroupName LIKE CONCAT(stringtypevalue, '%'))
   ORDER BY g.GroupName;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- follow-up statistics (FollowUpBLL.FollowupParam())
-- Per user who wrote them: the follow-ups due in the expected-date range (Expected), those of them past due with
-- no later follow-up of the member made by their due day (Missed), and those made in the follow-up-date range (Done).
DROP PROCEDURE IF EXISTS FollowupStatistics_Expected;
DELIMITER $$
CREATE PROCEDURE FollowupStatistics_Expected(IN p_membertype VARCHAR(50), IN p_followuptype VARCHAR(100), IN p_followupstatus VARCHAR(50),
  IN p_callresponse VARCHAR(100), IN p_callconvertibility VARCHAR(50), IN p_followupdate DATETIME, IN p_followupdate_to DATETIME,
  IN p_nextfollowupdate DATETIME, IN p_nextfollowupdate_to DATETIME, IN p_expecteddate DATETIME, IN p_expecteddate_to DATETIME,
  IN p_enquiryDate DATETIME, IN p_enquiryDate_To DATETIME, IN p_tenantId VARCHAR(20), IN p_meco_HostUserId VARCHAR(50),
  IN p_meco_Source VARCHAR(100), IN p_meco_preferred_language VARCHAR(50), IN p_location VARCHAR(100), IN p_startRowIndex INT,
  IN p_maximumRows INT, IN p_SystemGenerated TINYINT, IN p_PWT VARCHAR(50), IN p_CommentAddedBy VARCHAR(50),
  IN p_ClientStatus VARCHAR(50), IN p_Department VARCHAR(100), IN p_ServiceInterested VARCHAR(200),
  IN p_smsverification VARCHAR(20), IN p_emailverification VARCHAR(20), IN p_AssignedTo VARCHAR(50), IN p_UserID VARCHAR(20))
BEGIN
  SELECT f.fol_CreatedBy AS UserID, u.UserName, COUNT(*) AS Expected
    FROM gym_followup f LEFT JOIN Users u ON u.UserId = f.fol_CreatedBy
   WHERE f.fol_TenantId = p_tenantId
     AND Followup_Matches(f.fol_Id, p_membertype, p_followuptype, p_followupstatus, p_callresponse, p_callconvertibility, p_CommentAddedBy,
       p_enquiryDate, p_enquiryDate_To, p_meco_HostUserId, p_meco_Source, p_meco_preferred_language, p_location, p_ClientStatus, p_ServiceInterested, p_AssignedTo)
     AND (p_expecteddate IS NULL OR f.fol_NextDate >= p_expecteddate)
     AND (p_expecteddate_to IS NULL OR f.fol_NextDate < DATE(p_expecteddate_to) + INTERVAL 1 DAY)
   GROUP BY f.fol_CreatedBy, u.UserName ORDER BY u.UserName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS FollowupStatistics_Missed;
DELIMITER $$
CREATE PROCEDURE FollowupStatistics_Missed(IN p_membertype VARCHAR(50), IN p_followuptype VARCHAR(100), IN p_followupstatus VARCHAR(50),
  IN p_callresponse VARCHAR(100), IN p_callconvertibility VARCHAR(50), IN p_followupdate DATETIME, IN p_followupdate_to DATETIME,
  IN p_nextfollowupdate DATETIME, IN p_nextfollowupdate_to DATETIME, IN p_expecteddate DATETIME, IN p_expecteddate_to DATETIME,
  IN p_enquiryDate DATETIME, IN p_enquiryDate_To DATETIME, IN p_tenantId VARCHAR(20), IN p_meco_HostUserId VARCHAR(50),
  IN p_meco_Source VARCHAR(100), IN p_meco_preferred_language VARCHAR(50), IN p_location VARCHAR(100), IN p_startRowIndex INT,
  IN p_maximumRows INT, IN p_SystemGenerated TINYINT, IN p_PWT VARCHAR(50), IN p_CommentAddedBy VARCHAR(50),
  IN p_ClientStatus VARCHAR(50), IN p_Department VARCHAR(100), IN p_ServiceInterested VARCHAR(200),
  IN p_smsverification VARCHAR(20), IN p_emailverification VARCHAR(20), IN p_AssignedTo VARCHAR(50), IN p_UserID VARCHAR(20))
BEGIN
  SELECT f.fol_CreatedBy AS UserID, u.UserName, COUNT(*) AS Missed
    FROM gym_followup f LEFT JOIN Users u ON u.UserId = f.fol_CreatedBy
   WHERE f.fol_TenantId = p_tenantId
     AND Followup_Matches(f.fol_Id, p_membertype, p_followuptype, p_followupstatus, p_callresponse, p_callconvertibility, p_CommentAddedBy,
       p_enquiryDate, p_enquiryDate_To, p_meco_HostUserId, p_meco_Source, p_meco_preferred_language, p_location, p_ClientStatus, p_ServiceInterested, p_AssignedTo)
     AND (p_expecteddate IS NULL OR f.fol_NextDate >= p_expecteddate)
     AND (p_expecteddate_to IS NULL OR f.fol_NextDate < DATE(p_expecteddate_to) + INTERVAL 1 DAY)
     AND f.fol_NextDate < CURDATE() AND NOT EXISTS (SELECT 1 FROM gym_followup n WHERE n.fol_TenantId = f.fol_TenantId
         AND n.fol_MemberId = f.fol_MemberId AND n.fol_Id <> f.fol_Id AND n.fol_Date >= f.fol_Date
         AND n.fol_Date < DATE(f.fol_NextDate) + INTERVAL 1 DAY)
   GROUP BY f.fol_CreatedBy, u.UserName ORDER BY u.UserName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS FollowupStatistics_Done;
DELIMITER $$
CREATE PROCEDURE FollowupStatistics_Done(IN p_membertype VARCHAR(50), IN p_followuptype VARCHAR(100), IN p_followupstatus VARCHAR(50),
  IN p_callresponse VARCHAR(100), IN p_callconvertibility VARCHAR(50), IN p_followupdate DATETIME, IN p_followupdate_to DATETIME,
  IN p_nextfollowupdate DATETIME, IN p_nextfollowupdate_to DATETIME, IN p_expecteddate DATETIME, IN p_expecteddate_to DATETIME,
  IN p_enquiryDate DATETIME, IN p_enquiryDate_To DATETIME, IN p_tenantId VARCHAR(20), IN p_meco_HostUserId VARCHAR(50),
  IN p_meco_Source VARCHAR(100), IN p_meco_preferred_language VARCHAR(50), IN p_location VARCHAR(100), IN p_startRowIndex INT,
  IN p_maximumRows INT, IN p_SystemGenerated TINYINT, IN p_PWT VARCHAR(50), IN p_CommentAddedBy VARCHAR(50),
  IN p_ClientStatus VARCHAR(50), IN p_Department VARCHAR(100), IN p_ServiceInterested VARCHAR(200),
  IN p_smsverification VARCHAR(20), IN p_emailverification VARCHAR(20), IN p_AssignedTo VARCHAR(50), IN p_UserID VARCHAR(20))
BEGIN
  SELECT f.fol_CreatedBy AS UserID, u.UserName, COUNT(*) AS Done
    FROM gym_followup f LEFT JOIN Users u ON u.UserId = f.fol_CreatedBy
   WHERE f.fol_TenantId = p_tenantId
     AND Followup_Matches(f.fol_Id, p_membertype, p_followuptype, p_followupstatus, p_callresponse, p_callconvertibility, p_CommentAddedBy,
       p_enquiryDate, p_enquiryDate_To, p_meco_HostUserId, p_meco_Source, p_meco_preferred_language, p_location, p_ClientStatus, p_ServiceInterested, p_AssignedTo)
     AND (p_followupdate IS NULL OR f.fol_Date >= p_followupdate)
     AND (p_followupdate_to IS NULL OR f.fol_Date < DATE(p_followupdate_to) + INTERVAL 1 DAY)
   GROUP BY f.fol_CreatedBy, u.UserName ORDER BY u.UserName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetUserAccessRight;
DELIMITER $$
CREATE PROCEDURE GetUserAccessRight(IN userid INT)
BEGIN
  SELECT a.* FROM UserAccessTemplate a WHERE a.UserId = userid ORDER BY a.TenantId;
END$$
DELIMITER ;

-- The text of one of the club's templates to preview: templatetype 'sms' reads an SMS template, any other an e-mail one.
DROP PROCEDURE IF EXISTS GetEmailSMSTempateForPreview;
DELIMITER $$
CREATE PROCEDURE GetEmailSMSTempateForPreview(IN tenantid INT, IN templateid INT, IN templatetype VARCHAR(20))
BEGIN
  IF templatetype = 'sms' THEN
    SELECT s.smtp_TemplateName AS TemplateName, NULL AS Subject, s.smtp_Template_text AS TemplateText
      FROM sms_template s WHERE s.smtp_Id = templateid AND s.smtp_TenantId = tenantid;
  ELSE
    SELECT e.emtp_TemplateName AS TemplateName, e.emstp_subject AS Subject, e.emstp_text AS TemplateText
      FROM email_template e WHERE e.emtp_id = templateid AND e.emtp_TenantId = tenantid;
  END IF;
END$$
DELIMITER ;

-- The scheduled exports that a queued report row names (FollowUpBLL.FollowupParam_Queue's parameters, the
-- relative dates given as dates by the queue's runner): the rows of the exports for those filters.
DROP PROCEDURE IF EXISTS Followup_GetAll_Export_Queue;
DELIMITER $$
CREATE PROCEDURE Followup_GetAll_Export_Queue(IN membertype VARCHAR(50), IN followuptype VARCHAR(100), IN followupstatus VARCHAR(50),
  IN callresponse VARCHAR(100), IN callconvertibility VARCHAR(50), IN followupdate DATETIME, IN followupdate_to DATETIME,
  IN nextfollowupdate DATETIME, IN nextfollowupdate_to DATETIME, IN expecteddate DATETIME, IN expecteddate_to DATETIME,
  IN enquiryDate DATETIME, IN enquiryDate_To DATETIME, IN tenantId VARCHAR(20), IN meco_HostUserId VARCHAR(50),
  IN meco_Source VARCHAR(100), IN meco_preferred_language VARCHAR(50), IN location VARCHAR(100), IN startRowIndex INT,
  IN maximumRows INT, IN SystemGenerated TINYINT, IN PWT VARCHAR(50), IN CommentAddedBy VARCHAR(50),
  IN ClientStatus VARCHAR(50), IN Department VARCHAR(100), IN serviceinterestedin VARCHAR(200))
BEGIN
  CALL Followup_GetAll_Export(membertype, followuptype, followupstatus, callresponse, callconvertibility, followupdate, followupdate_to,
    nextfollowupdate, nextfollowupdate_to, expecteddate, expecteddate_to, enquiryDate, enquiryDate_To, tenantId, meco_HostUserId,
    meco_Source, meco_preferred_language, location, startRowIndex, maximumRows, SystemGenerated, PWT, CommentAddedBy, ClientStatus,
    Department, serviceinterestedin, NULL, NULL, NULL, NULL);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS LatestFollowup_GetAll_Export_Queue;
DELIMITER $$
CREATE PROCEDURE LatestFollowup_GetAll_Export_Queue(IN membertype VARCHAR(50), IN followuptype VARCHAR(100), IN followupstatus VARCHAR(50),
  IN callresponse VARCHAR(100), IN callconvertibility VARCHAR(50), IN followupdate DATETIME, IN followupdate_to DATETIME,
  IN nextfollowupdate DATETIME, IN nextfollowupdate_to DATETIME, IN expecteddate DATETIME, IN expecteddate_to DATETIME,
  IN enquiryDate DATETIME, IN enquiryDate_To DATETIME, IN tenantId VARCHAR(20), IN meco_HostUserId VARCHAR(50),
  IN meco_Source VARCHAR(100), IN meco_preferred_language VARCHAR(50), IN location VARCHAR(100), IN startRowIndex INT,
  IN maximumRows INT, IN SystemGenerated TINYINT, IN PWT VARCHAR(50), IN CommentAddedBy VARCHAR(50),
  IN ClientStatus VARCHAR(50), IN Department VARCHAR(100), IN serviceinterested VARCHAR(200))
BEGIN
  CALL LatestFollowup_GetAll_Export(membertype, followuptype, followupstatus, callresponse, callconvertibility, followupdate, followupdate_to,
    nextfollowupdate, nextfollowupdate_to, expecteddate, expecteddate_to, enquiryDate, enquiryDate_To, tenantId, meco_HostUserId,
    meco_Source, meco_preferred_language, location, startRowIndex, maximumRows, SystemGenerated, PWT, CommentAddedBy, ClientStatus,
    Department, serviceinterested, NULL, NULL, NULL, NULL);
END$$
DELIMITER ;

-- ---------------------------------------------------------------- workflow list, sequence and request-log links
-- The rules of the centres in the comma list (NULL: every filter left out), by module and sequence.
DROP PROCEDURE IF EXISTS FunGetWorkflowList_Search;
DELIMITER $$
CREATE PROCEDURE FunGetWorkflowList_Search(IN p_CenterIDs VARCHAR(2000), IN p_Active VARCHAR(10), IN p_AttributeName VARCHAR(50),
  IN p_ApprovalType VARCHAR(50), IN p_ModuleName VARCHAR(50))
BEGIN
  SELECT w.* FROM TblWorkflowMaster w
   WHERE (p_CenterIDs IS NULL OR FIND_IN_SET(w.CenterID, p_CenterIDs)) AND (p_Active IS NULL OR w.Active = p_Active)
     AND (p_AttributeName IS NULL OR w.AttributeName = p_AttributeName) AND (p_ApprovalType IS NULL OR w.ApprovalType = p_ApprovalType)
     AND (p_ModuleName IS NULL OR w.ModuleName = p_ModuleName)
   ORDER BY w.ModuleName, w.Seq, w.WorkflowID;
END$$
DELIMITER ;

-- A rule's place among its module's rules.
DROP PROCEDURE IF EXISTS FunUpdateSequence;
DELIMITER $$
CREATE PROCEDURE FunUpdateSequence(IN WorkflowID INT, IN `index` VARCHAR(10), IN ModuleName VARCHAR(50), IN UpdatedBy INT, IN UpdatedDate DATETIME)
BEGIN
  UPDATE TblWorkflowMaster w SET w.Seq = `index`, w.UpdatedBy = UpdatedBy, w.UpdatedDate = UpdatedDate
   WHERE w.WorkflowID = WorkflowID AND w.ModuleName = ModuleName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS InsertWorkflowrequestLog_Link;
DELIMITER $$
CREATE PROCEDURE InsertWorkflowrequestLog_Link(IN CenterID INT, IN MemberID INT, IN WorkflowID INT, IN JSON TEXT, IN ApprovalType VARCHAR(50),
  IN RequestStatus VARCHAR(50), IN ApprovalDate DATETIME, IN CreatedDate DATETIME, IN CreatedBy INT, IN StartDate VARCHAR(50),
  IN ReasonForApproval VARCHAR(2000), IN BillNo BIGINT, IN ExpiryDate DATETIME, IN RequestType VARCHAR(100), IN Status VARCHAR(50),
  IN Amount DECIMAL(18,2), IN ReferenceKey VARCHAR(200), IN RequestID BIGINT, IN RequestLogID BIGINT)
BEGIN
  INSERT INTO TblWorkflowRequestLog_Link (CenterID, MemberID, WorkflowID, JSON, ApprovalType, RequestStatus, ApprovalDate, CreatedDate,
    CreatedBy, StartDate, ReasonForApproval, BillNo, ExpiryDate, RequestType, Status, Amount, ReferenceKey, RequestID, RequestLogID)
  VALUES (CenterID, MemberID, WorkflowID, JSON, ApprovalType, RequestStatus, ApprovalDate, CreatedDate,
    CreatedBy, StartDate, ReasonForApproval, BillNo, ExpiryDate, RequestType, Status, Amount, ReferenceKey, RequestID, RequestLogID);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- The links that match every value given (NULL: any).
DROP PROCEDURE IF EXISTS Get_WorkflowRequestLog_Link;
DELIMITER $$
CREATE PROCEDURE Get_WorkflowRequestLog_Link(IN RequestLogLinkID BIGINT, IN CenterID INT, IN MemberID INT, IN Status VARCHAR(50),
  IN ReferenceKey VARCHAR(200), IN RequestID BIGINT, IN RequestLogID BIGINT)
BEGIN
  SELECT k.* FROM TblWorkflowRequestLog_Link k
   WHERE (RequestLogLinkID IS NULL OR k.RequestLogLinkID = RequestLogLinkID) AND (CenterID IS NULL OR k.CenterID = CenterID)
     AND (MemberID IS NULL OR k.MemberID = MemberID) AND (Status IS NULL OR k.Status = Status)
     AND (ReferenceKey IS NULL OR k.ReferenceKey = ReferenceKey) AND (RequestID IS NULL OR k.RequestID = RequestID)
     AND (RequestLogID IS NULL OR k.RequestLogID = RequestLogID)
   ORDER BY k.RequestLogLinkID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS WorkflowRequestLog_Link_MapReceiptDetails;
DELIMITER $$
CREATE PROCEDURE WorkflowRequestLog_Link_MapReceiptDetails(IN ReceiptID BIGINT, IN ReceiptAmount DECIMAL(18,2), IN RequestLogLinkID BIGINT)
BEGIN
  UPDATE TblWorkflowRequestLog_Link k SET k.ReceiptID = ReceiptID, k.ReceiptAmount = ReceiptAmount WHERE k.RequestLogLinkID = RequestLogLinkID;
END$$
DELIMITER ;

-- The status of the links in the comma list.
DROP PROCEDURE IF EXISTS WorkflowRequestLog_Link_UpdateStatus;
DELIMITER $$
CREATE PROCEDURE WorkflowRequestLog_Link_UpdateStatus(IN strRequestLogLinkIDs VARCHAR(2000), IN Status VARCHAR(50))
BEGIN
  UPDATE TblWorkflowRequestLog_Link k SET k.Status = Status WHERE FIND_IN_SET(k.RequestLogLinkID, strRequestLogLinkIDs);
END$$
DELIMITER ;

-- ---------------------------------------------------------------- forms upload (007 FormsProj)
-- The uploaded forms, a JSON array of the page's rows.
DROP PROCEDURE IF EXISTS FormsUpload_Insert;
DELIMITER $$
CREATE PROCEDURE FormsUpload_Insert(IN p_jsondata LONGTEXT)
BEGIN
  INSERT INTO gym_FormsUpload (TenantID, MemberID, SurveyID, FileName, FilePath, UploadedBy, UploadedDate)
  SELECT j.TenantID, j.MemberID, j.SurveyID, j.FileName, j.FilePath, j.UploadedBy, j.UploadedDate
    FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (TenantID INT PATH '$.TenantID', MemberID INT PATH '$.MemberID', SurveyID INT PATH '$.SurveyID',
         FileName VARCHAR(500) PATH '$.FileName', FilePath VARCHAR(1000) PATH '$.FilePath', UploadedBy INT PATH '$.UploadedBy',
         UploadedDate DATETIME PATH '$.UploadedDate')) j;
END$$
DELIMITER ;

-- A member's uploaded forms at the club (of one form when given), newest first.
DROP PROCEDURE IF EXISTS Forms_UploadForm_get;
DELIMITER $$
CREATE PROCEDURE Forms_UploadForm_get(IN TenantID INT, IN MemberID INT, IN SurveyID INT)
BEGIN
  SELECT u.*, s.SURVEY_NM FROM gym_FormsUpload u LEFT JOIN gym_SURVEY s ON s.SURVEY_ID = u.SurveyID
   WHERE u.TenantID = TenantID AND u.MemberID = MemberID AND (IFNULL(SurveyID, 0) = 0 OR u.SurveyID = SurveyID)
   ORDER BY u.UploadedDate DESC, u.FormsUploadID DESC;
END$$
DELIMITER ;
