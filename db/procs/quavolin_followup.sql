-- Procedures of 009's FollowUpDAL, Users (client reps) and ReportsDAL that 006's FollowUpBLL calls.

-- The filter lists of the follow-up screen, from the tenant's follow-ups: types, statuses, call
-- responses and convertibilities.
DROP PROCEDURE IF EXISTS FollowupFilterData_GetAll;
DELIMITER $$
CREATE PROCEDURE FollowupFilterData_GetAll(IN p_tenantId VARCHAR(20))
BEGIN
  SELECT DISTINCT fol_Type AS followuptype FROM gym_followup WHERE fol_TenantId = p_tenantId AND fol_Type IS NOT NULL ORDER BY 1;
  SELECT DISTINCT fol_Status AS followupstatus FROM gym_followup WHERE fol_TenantId = p_tenantId AND fol_Status IS NOT NULL ORDER BY 1;
  SELECT DISTINCT fol_CallResponse AS callresponse FROM gym_followup WHERE fol_TenantId = p_tenantId AND fol_CallResponse IS NOT NULL ORDER BY 1;
  SELECT DISTINCT fol_Convertibility AS callconvertibility FROM gym_followup WHERE fol_TenantId = p_tenantId AND fol_Convertibility IS NOT NULL ORDER BY 1;
END$$
DELIMITER ;

-- The tenant's follow-up types in a status (NULL or empty = all).
DROP PROCEDURE IF EXISTS FollowupType_GetAll;
DELIMITER $$
CREATE PROCEDURE FollowupType_GetAll(IN tenantid VARCHAR(20), IN Status VARCHAR(20))
BEGIN
  SELECT t.fut_Id AS id, t.fut_Name AS followuptype, t.fut_Status AS status
  FROM gym_followuptype t
  WHERE t.fut_TenantId = tenantid AND (IFNULL(Status, '') = '' OR t.fut_Status = Status)
  ORDER BY t.fut_Name;
END$$
DELIMITER ;

-- The call responses a follow-up of that status may record (NULL or empty status = all).
DROP PROCEDURE IF EXISTS CallResponse_GetAllByStatus;
DELIMITER $$
CREATE PROCEDURE CallResponse_GetAllByStatus(IN tenantid VARCHAR(20), IN Status VARCHAR(50))
BEGIN
  SELECT r.cr_Id AS id, r.cr_Name AS callresponse, r.cr_FollowupStatus AS followupstatus
  FROM gym_callresponse r
  WHERE r.cr_TenantId = tenantid AND (IFNULL(Status, '') = '' OR r.cr_FollowupStatus = Status)
  ORDER BY r.cr_Name;
END$$
DELIMITER ;

-- The tenant's users who can be client reps; Available when active.
DROP PROCEDURE IF EXISTS ClientRep;
DELIMITER $$
CREATE PROCEDURE ClientRep(IN p_tenantId VARCHAR(20))
BEGIN
  SELECT u.UserId AS Userid, u.UserName, u.Department AS user_Department, u.user_Designation, u.user_status,
         IF(u.user_status = 1, 1, 0) AS Available
  FROM UserAccessTemplate a JOIN Users u ON u.UserId = a.UserId
  WHERE a.TenantId = p_tenantId
  ORDER BY u.UserName;
END$$
DELIMITER ;

-- The users who wrote the tenant's follow-ups.
DROP PROCEDURE IF EXISTS CommentAddBy;
DELIMITER $$
CREATE PROCEDURE CommentAddBy(IN p_tenantId VARCHAR(20))
BEGIN
  SELECT DISTINCT u.UserId AS Userid, u.UserName
  FROM gym_followup f JOIN Users u ON u.UserId = f.fol_CreatedBy
  WHERE f.fol_TenantId = p_tenantId
  ORDER BY u.UserName;
END$$
DELIMITER ;

-- Each member's latest follow-up that matches the filters (as Followup_GetAll), newest first, one page.
DROP PROCEDURE IF EXISTS LatestFollowup_GetAll;
DELIMITER $$
CREATE PROCEDURE LatestFollowup_GetAll(IN p_membertype VARCHAR(50), IN p_followuptype VARCHAR(100), IN p_followupstatus VARCHAR(50),
  IN p_callresponse VARCHAR(100), IN p_callconvertibility VARCHAR(50), IN p_followupdate DATETIME, IN p_followupdate_to DATETIME,
  IN p_nextfollowupdate DATETIME, IN p_nextfollowupdate_to DATETIME, IN p_expecteddate DATETIME, IN p_expecteddate_to DATETIME,
  IN p_enquiryDate DATETIME, IN p_enquiryDate_To DATETIME, IN p_tenantId VARCHAR(20), IN p_meco_HostUserId VARCHAR(50),
  IN p_meco_Source VARCHAR(100), IN p_meco_preferred_language VARCHAR(50), IN p_location VARCHAR(100), IN p_startRowIndex INT,
  IN p_maximumRows INT, IN p_SystemGenerated TINYINT, IN p_PWT VARCHAR(50), IN p_CommentAddedBy VARCHAR(50),
  IN p_ClientStatus VARCHAR(50), IN p_Department VARCHAR(100), IN p_ServiceInterested VARCHAR(200),
  IN p_smsverification VARCHAR(20), IN p_emailverification VARCHAR(20), IN p_AssignedTo VARCHAR(50), IN p_UserID VARCHAR(20))
BEGIN
  DECLARE v_start INT DEFAULT IFNULL(p_startRowIndex, 0);
  DECLARE v_rows INT DEFAULT IFNULL(NULLIF(p_maximumRows, 0), 2147483647);
  SELECT f.fol_Id AS id, f.fol_MemberId AS memberid, m.meco_FirstName, m.meco_LastName, f.fol_MemberType AS membertype,
         f.fol_Type AS followuptype, f.fol_Status AS followupstatus, f.fol_CallResponse AS callresponse,
         f.fol_Comments AS callcomments, f.fol_Convertibility AS callconvertibility, f.fol_Date AS followupdate,
         f.fol_NextDate AS nextfollowupdate, f.fol_CreatedDate AS createddate, f.fol_CreatedBy AS createdby
    FROM gym_followup f
    LEFT JOIN gym_memberCommon m ON m.meco_Commonid = f.fol_MemberId
   WHERE f.fol_TenantId = p_tenantId
     AND NOT EXISTS (SELECT 1 FROM gym_followup n WHERE n.fol_TenantId = f.fol_TenantId AND n.fol_MemberId = f.fol_MemberId
                     AND (n.fol_Date > f.fol_Date OR (n.fol_Date = f.fol_Date AND n.fol_Id > f.fol_Id)))
     AND (p_followupdate IS NULL OR f.fol_Date >= p_followupdate)
     AND (p_followupdate_to IS NULL OR f.fol_Date <= p_followupdate_to)
     AND (p_nextfollowupdate IS NULL OR f.fol_NextDate >= p_nextfollowupdate)
     AND (p_nextfollowupdate_to IS NULL OR f.fol_NextDate <= p_nextfollowupdate_to)
     AND Followup_Matches(f.fol_Id, p_membertype, p_followuptype, p_followupstatus, p_callresponse, p_callconvertibility, p_CommentAddedBy,
       p_enquiryDate, p_enquiryDate_To, p_meco_HostUserId, p_meco_Source, p_meco_preferred_language, p_location, p_ClientStatus, p_ServiceInterested, p_AssignedTo)
   ORDER BY f.fol_Date DESC, f.fol_Id DESC
   LIMIT v_start, v_rows;
END$$
DELIMITER ;

-- The exports: the rows of the listing for the same filters.
DROP PROCEDURE IF EXISTS LatestFollowup_GetAll_Export;
DELIMITER $$
CREATE PROCEDURE LatestFollowup_GetAll_Export(IN p_membertype VARCHAR(50), IN p_followuptype VARCHAR(100), IN p_followupstatus VARCHAR(50),
  IN p_callresponse VARCHAR(100), IN p_callconvertibility VARCHAR(50), IN p_followupdate DATETIME, IN p_followupdate_to DATETIME,
  IN p_nextfollowupdate DATETIME, IN p_nextfollowupdate_to DATETIME, IN p_expecteddate DATETIME, IN p_expecteddate_to DATETIME,
  IN p_enquiryDate DATETIME, IN p_enquiryDate_To DATETIME, IN p_tenantId VARCHAR(20), IN p_meco_HostUserId VARCHAR(50),
  IN p_meco_Source VARCHAR(100), IN p_meco_preferred_language VARCHAR(50), IN p_location VARCHAR(100), IN p_startRowIndex INT,
  IN p_maximumRows INT, IN p_SystemGenerated TINYINT, IN p_PWT VARCHAR(50), IN p_CommentAddedBy VARCHAR(50),
  IN p_ClientStatus VARCHAR(50), IN p_Department VARCHAR(100), IN p_ServiceInterested VARCHAR(200),
  IN p_smsverification VARCHAR(20), IN p_emailverification VARCHAR(20), IN p_AssignedTo VARCHAR(50), IN p_UserID VARCHAR(20))
BEGIN
  CALL LatestFollowup_GetAll(p_membertype, p_followuptype, p_followupstatus, p_callresponse, p_callconvertibility, p_followupdate, p_followupdate_to, p_nextfollowupdate, p_nextfollowupdate_to, p_expecteddate, p_expecteddate_to, p_enquiryDate, p_enquiryDate_To, p_tenantId, p_meco_HostUserId, p_meco_Source, p_meco_preferred_language, p_location, p_startRowIndex, p_maximumRows, p_SystemGenerated, p_PWT, p_CommentAddedBy, p_ClientStatus, p_Department, p_ServiceInterested, p_smsverification, p_emailverification, p_AssignedTo, p_UserID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Followup_GetAll_Export;
DELIMITER $$
CREATE PROCEDURE Followup_GetAll_Export(IN p_membertype VARCHAR(50), IN p_followuptype VARCHAR(100), IN p_followupstatus VARCHAR(50),
  IN p_callresponse VARCHAR(100), IN p_callconvertibility VARCHAR(50), IN p_followupdate DATETIME, IN p_followupdate_to DATETIME,
  IN p_nextfollowupdate DATETIME, IN p_nextfollowupdate_to DATETIME, IN p_expecteddate DATETIME, IN p_expecteddate_to DATETIME,
  IN p_enquiryDate DATETIME, IN p_enquiryDate_To DATETIME, IN p_tenantId VARCHAR(20), IN p_meco_HostUserId VARCHAR(50),
  IN p_meco_Source VARCHAR(100), IN p_meco_preferred_language VARCHAR(50), IN p_location VARCHAR(100), IN p_startRowIndex INT,
  IN p_maximumRows INT, IN p_SystemGenerated TINYINT, IN p_PWT VARCHAR(50), IN p_CommentAddedBy VARCHAR(50),
  IN p_ClientStatus VARCHAR(50), IN p_Department VARCHAR(100), IN p_ServiceInterested VARCHAR(200),
  IN p_smsverification VARCHAR(20), IN p_emailverification VARCHAR(20), IN p_AssignedTo VARCHAR(50), IN p_UserID VARCHAR(20))
BEGIN
  CALL Followup_GetAll(p_membertype, p_followuptype, p_followupstatus, p_callresponse, p_callconvertibility, p_followupdate, p_followupdate_to, p_nextfollowupdate, p_nextfollowupdate_to, p_expecteddate, p_expecteddate_to, p_enquiryDate, p_enquiryDate_To, p_tenantId, p_meco_HostUserId, p_meco_Source, p_meco_preferred_language, p_location, p_startRowIndex, p_maximumRows, p_SystemGenerated, p_PWT, p_CommentAddedBy, p_ClientStatus, p_Department, p_ServiceInterested, p_smsverification, p_emailverification, p_AssignedTo, p_UserID);
END$$
DELIMITER ;

-- Saves a report request (now or scheduled) in the queue and returns the saved row.
DROP PROCEDURE IF EXISTS Save_EmailQueue;
DELIMITER $$
CREATE PROCEDURE Save_EmailQueue(IN RequestDate DATETIME, IN RequestedBy INT, IN CenterID INT, IN Parameters TEXT,
  IN UniqueParameterID VARCHAR(100), IN RequestType INT, IN Repeats VARCHAR(50), IN RepeatsEvery INT, IN RepeatWeekDay VARCHAR(50),
  IN ScheduleTime TIME, IN ScheduleEndDate DATETIME, IN AccesstemplateID VARCHAR(50), IN Users VARCHAR(500), IN TenantIDs VARCHAR(500))
BEGIN
  INSERT INTO ReportEmailQueue (RequestDate, RequestedBy, CenterID, Parameters, UniqueParameterID, RequestType, Repeats,
    RepeatsEvery, RepeatWeekDay, ScheduleTime, ScheduleEndDate, AccesstemplateID, Users, TenantIDs)
  VALUES (RequestDate, RequestedBy, CenterID, Parameters, UniqueParameterID, RequestType, Repeats,
    RepeatsEvery, RepeatWeekDay, ScheduleTime, ScheduleEndDate, AccesstemplateID, Users, TenantIDs);
  SELECT * FROM ReportEmailQueue WHERE QueueID = LAST_INSERT_ID();
END$$
DELIMITER ;

-- ---------------------------------------------------------------- survey forms (007 FormsProj.CLientFormsFilter)
-- The tenant's surveys in a status (their names) and the form types they have.
DROP PROCEDURE IF EXISTS Proc_GetSurveyName;
DELIMITER $$
CREATE PROCEDURE Proc_GetSurveyName(IN tenantid INT, IN status TINYINT)
BEGIN
  SELECT s.SURVEY_ID, s.SURVEY_NM FROM gym_SURVEY s
  WHERE s.SURVEY_TENANTID = tenantid AND s.SURVEY_STATUS = status ORDER BY s.SURVEY_NM;
  SELECT DISTINCT s.FormType FROM gym_SURVEY s
  WHERE s.SURVEY_TENANTID = tenantid AND s.SURVEY_STATUS = status AND s.FormType IS NOT NULL ORDER BY s.FormType;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- workflow rules and approvals (009 WorkflowDAL)
DROP PROCEDURE IF EXISTS GetWorkflowMaster;
DELIMITER $$
CREATE PROCEDURE GetWorkflowMaster(IN WorkflowID INT, IN CenterID INT)
BEGIN
  SELECT w.* FROM TblWorkflowMaster w WHERE w.WorkflowID = WorkflowID AND w.CenterID = CenterID;
  SELECT k.* FROM TblWorkflowMasterLinking k JOIN TblWorkflowMaster w ON w.WorkflowID = k.WorkflowID
   WHERE k.WorkflowID = WorkflowID AND w.CenterID = CenterID AND k.Active = 1 ORDER BY k.Seq;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS UpdateWorkflowMaster;
DELIMITER $$
CREATE PROCEDURE UpdateWorkflowMaster(IN WorkflowID INT, IN Name VARCHAR(200), IN AttributeName VARCHAR(50),
  IN ModuleName VARCHAR(50), IN ValueType VARCHAR(50), IN MinValue DECIMAL(18,2), IN `MaxValue` DECIMAL(18,2),
  IN FixedValue VARCHAR(200), IN ApprovalType VARCHAR(50), IN Active TINYINT, IN UpdatedDate DATETIME, IN UpdatedBy INT)
BEGIN
  UPDATE TblWorkflowMaster w SET w.Name = Name, w.AttributeName = AttributeName, w.ModuleName = ModuleName,
    w.ValueType = ValueType, w.MinValue = MinValue, w.`MaxValue` = `MaxValue`, w.FixedValue = FixedValue,
    w.ApprovalType = ApprovalType, w.Active = IFNULL(Active, w.Active), w.UpdatedDate = UpdatedDate, w.UpdatedBy = UpdatedBy
   WHERE w.WorkflowID = WorkflowID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS UpdateWorkflowMasterLinking;
DELIMITER $$
CREATE PROCEDURE UpdateWorkflowMasterLinking(IN ID BIGINT, IN ApprovedBy INT, IN Seq SMALLINT, IN Active TINYINT)
BEGIN
  UPDATE TblWorkflowMasterLinking k SET k.ApprovedBy = ApprovedBy, k.Seq = Seq, k.Active = IFNULL(Active, k.Active)
   WHERE k.ID = ID;
END$$
DELIMITER ;

-- Saves an approver link again: the row of that id (or of that rule and approver) is updated, else added; returns its id.
DROP PROCEDURE IF EXISTS InsertUpdateWorkflowMasterLinking;
DELIMITER $$
CREATE PROCEDURE InsertUpdateWorkflowMasterLinking(IN ID BIGINT, IN WorkflowID INT, IN ApprovedBy INT, IN Seq SMALLINT, IN Active TINYINT)
BEGIN
  DECLARE v_id BIGINT DEFAULT NULL;
  SELECT MAX(k.ID) INTO v_id FROM TblWorkflowMasterLinking k
   WHERE k.WorkflowID = WorkflowID AND (k.ID = ID OR (IFNULL(ID, 0) = 0 AND k.ApprovedBy = ApprovedBy));
  IF v_id IS NULL THEN
    INSERT INTO TblWorkflowMasterLinking (WorkflowID, ApprovedBy, Seq, Active) VALUES (WorkflowID, ApprovedBy, Seq, IFNULL(Active, 1));
    SET v_id = LAST_INSERT_ID();
  ELSE
    UPDATE TblWorkflowMasterLinking k SET k.ApprovedBy = ApprovedBy, k.Seq = Seq, k.Active = IFNULL(Active, 1) WHERE k.ID = v_id;
  END IF;
  SELECT v_id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS SetInactiveWorkflowMasterLinking;
DELIMITER $$
CREATE PROCEDURE SetInactiveWorkflowMasterLinking(IN WorkflowID INT)
BEGIN
  UPDATE TblWorkflowMasterLinking k SET k.Active = 0 WHERE k.WorkflowID = WorkflowID;
END$$
DELIMITER ;

-- The pending requests of a centre that wait on the user's decision, and their number.
DROP PROCEDURE IF EXISTS GetPendingApprovals;
DELIMITER $$
CREATE PROCEDURE GetPendingApprovals(IN UserId INT, IN Tenantid INT)
BEGIN
  SELECT r.RequestID, r.MemberID, CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) AS MemberName, r.ApprovalType,
         w.Name AS workflowname, r.RequestType, r.Amount, r.CreatedDate AS RequestedDate, k.RequestlinkId, k.ApprovalOrder
    FROM TblWorkflowRequests r
    JOIN tblworkflowrequestlink k ON k.RequestID = r.RequestID AND k.ApprovedBy = UserId AND k.Status = 0
    LEFT JOIN TblWorkflowMaster w ON w.WorkflowID = k.WorkflowID
    LEFT JOIN gym_memberCommon m ON m.meco_Commonid = r.MemberID
   WHERE r.CenterID = Tenantid AND r.RequestStatus = 'pending'
   ORDER BY r.CreatedDate DESC, r.RequestID DESC;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetPendingWFRequestCount;
DELIMITER $$
CREATE PROCEDURE GetPendingWFRequestCount(IN UserId INT, IN Tenantid INT)
BEGIN
  SELECT COUNT(DISTINCT r.RequestID) AS PendingCount
    FROM TblWorkflowRequests r
    JOIN tblworkflowrequestlink k ON k.RequestID = r.RequestID AND k.ApprovedBy = UserId AND k.Status = 0
   WHERE r.CenterID = Tenantid AND r.RequestStatus = 'pending';
END$$
DELIMITER ;

-- The pending requests the user approves (of the centre, or of all the company's centres when
-- centralised; one request when asked), and all their approvers.
DROP PROCEDURE IF EXISTS GetworkFlowapprovals;
DELIMITER $$
CREATE PROCEDURE GetworkFlowapprovals(IN UserId INT, IN Tenantid INT, IN CompanyId INT, IN Iscentralized TINYINT, IN Requestid BIGINT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_wf_requests;
  CREATE TEMPORARY TABLE tmp_wf_requests AS
  SELECT DISTINCT r.RequestID FROM TblWorkflowRequests r
    JOIN tblworkflowrequestlink k ON k.RequestID = r.RequestID AND k.ApprovedBy = UserId
   WHERE r.RequestStatus = 'pending' AND (Requestid IS NULL OR r.RequestID = Requestid)
     AND (r.CenterID = Tenantid OR (Iscentralized = 1 AND r.CenterID IN (SELECT t.tent_tenantId FROM tenant t WHERE t.tent_CompanyId = CompanyId)));

  SELECT r.RequestID, r.MemberID, r.MemberID AS memberid, CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) AS MemberName,
         r.ApprovalType, (SELECT w.Name FROM tblworkflowrequestlink k JOIN TblWorkflowMaster w ON w.WorkflowID = k.WorkflowID
                          WHERE k.RequestID = r.RequestID ORDER BY k.ApprovalOrder LIMIT 1) AS workflowname,
         r.RequestType, r.RequestType AS Requestfor, u.UserName AS Requestedby, r.CreatedBy AS Requestedbyid,
         r.CreatedDate AS RequestedDate, r.JSON, r.Reason AS RefundReson, r.BillNo AS BillId, r.Amount
    FROM TblWorkflowRequests r
    JOIN tmp_wf_requests q ON q.RequestID = r.RequestID
    LEFT JOIN gym_memberCommon m ON m.meco_Commonid = r.MemberID
    LEFT JOIN Users u ON u.UserId = r.CreatedBy
   ORDER BY r.CreatedDate DESC, r.RequestID DESC;

  SELECT k.RequestID, k.RequestlinkId, k.ApprovedBy AS user_userid, u.UserName AS ApprovedBy, k.ApprovalOrder,
         k.Status AS status, k.Reason, k.ApprovalDate
    FROM tblworkflowrequestlink k
    JOIN tmp_wf_requests q ON q.RequestID = k.RequestID
    LEFT JOIN Users u ON u.UserId = k.ApprovedBy
   ORDER BY k.RequestID, k.ApprovalOrder, k.RequestlinkId;
  DROP TEMPORARY TABLE tmp_wf_requests;
END$$
DELIMITER ;

-- One approver's decision: FunApproveWorkflowRequest of pritanix_workflow.sql (004's and 006's).

