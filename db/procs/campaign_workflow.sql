-- Procedures of 006's WorkflowBLL (through 007 NORROFEN.WorkflowDAL and 009 WorkflowDAL), FollowUpBLL
-- (009 FollowUpDAL), CampaignBLL (009 CampaignDAL) and BLL_API.Catalog. Parameters carry the names the
-- code gives them; columns are read through table aliases.

-- ---------------------------------------------------------------- workflow requests and their log
DROP PROCEDURE IF EXISTS proc_WorkflowRequest_Insert;
DELIMITER $$
CREATE PROCEDURE proc_WorkflowRequest_Insert(IN CenterID INT, IN JSON TEXT, IN ApprovalType VARCHAR(50),
  IN CreatedDate DATETIME, IN CreatedBy INT, IN ApprovalFor VARCHAR(100), IN MemberID INT, IN StartDate VARCHAR(50),
  IN ReasonForApproval VARCHAR(2000), IN ExpiryDate DATETIME, IN RequestType VARCHAR(100), IN Status VARCHAR(50),
  IN Amount DECIMAL(18,2), IN BillNo BIGINT, IN Reason VARCHAR(2000), IN RequestStatus VARCHAR(50),
  IN ContractId INT, IN CancelContract INT)
BEGIN
  INSERT INTO TblWorkflowRequests (CenterID, JSON, ApprovalType, CreatedDate, CreatedBy, ApprovalFor, MemberID,
    StartDate, ReasonForApproval, ExpiryDate, RequestType, Status, Amount, BillNo, Reason, RequestStatus, ContractId,
    CancelContract)
  VALUES (CenterID, JSON, ApprovalType, CreatedDate, CreatedBy, ApprovalFor, MemberID, StartDate, ReasonForApproval,
    ExpiryDate, RequestType, Status, Amount, BillNo, Reason, RequestStatus, ContractId, CancelContract);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS FunGetWorkflowRequestByID;
DELIMITER $$
CREATE PROCEDURE FunGetWorkflowRequestByID(IN RequestID BIGINT)
BEGIN
  SELECT r.* FROM TblWorkflowRequests r WHERE r.RequestID = RequestID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS WorkflowRequest_UpdateStatus;
DELIMITER $$
CREATE PROCEDURE WorkflowRequest_UpdateStatus(IN CenterID BIGINT, IN RequestID BIGINT, IN MemberID INT, IN Status VARCHAR(50))
BEGIN
  UPDATE TblWorkflowRequests r SET r.Status = Status
   WHERE r.RequestID = RequestID AND r.CenterID = CenterID AND (MemberID IS NULL OR r.MemberID = MemberID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_TblWorkflowRequestLog_Insert;
DELIMITER $$
CREATE PROCEDURE proc_TblWorkflowRequestLog_Insert(IN Tenantid INT, IN MemberID BIGINT, IN RequestType VARCHAR(100),
  IN ActualLink VARCHAR(1000), IN ShortLink VARCHAR(1000), IN StartDate DATETIME, IN ExpiryDate DATETIME, IN CreatedBy INT,
  IN CreatedDate DATETIME, IN Status VARCHAR(50), IN RequestID BIGINT, IN MobileNo VARCHAR(50), IN RequestCount SMALLINT)
BEGIN
  INSERT INTO TblWorkflowRequestLog (Tenantid, MemberID, RequestType, ActualLink, ShortLink, StartDate, ExpiryDate,
    CreatedBy, CreatedDate, Status, RequestID, MobileNo, RequestCount)
  VALUES (Tenantid, MemberID, RequestType, ActualLink, ShortLink, StartDate, ExpiryDate, CreatedBy, CreatedDate, Status,
    RequestID, MobileNo, RequestCount);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_TblWorkflowrequestLog_UpdateLinks;
DELIMITER $$
CREATE PROCEDURE proc_TblWorkflowrequestLog_UpdateLinks(IN ActualLink VARCHAR(1000), IN ShortLink VARCHAR(1000), IN Id BIGINT)
BEGIN
  UPDATE TblWorkflowRequestLog l SET l.ActualLink = ActualLink, l.ShortLink = ShortLink WHERE l.Id = Id;
END$$
DELIMITER ;

-- The log rows that match every filter given; with a current date, only the links not yet expired.
DROP PROCEDURE IF EXISTS PROC_TblWorkFlowRequestLog_GET;
DELIMITER $$
CREATE PROCEDURE PROC_TblWorkFlowRequestLog_GET(IN ID BIGINT, IN Tenantid BIGINT, IN MemberID BIGINT, IN RequestID BIGINT,
  IN RequestType VARCHAR(255), IN CurrentDate DATETIME, IN Status VARCHAR(50))
BEGIN
  SELECT l.* FROM TblWorkflowRequestLog l
   WHERE (ID IS NULL OR l.Id = ID) AND (Tenantid IS NULL OR l.Tenantid = Tenantid)
     AND (MemberID IS NULL OR l.MemberID = MemberID) AND (RequestID IS NULL OR l.RequestID = RequestID)
     AND (RequestType IS NULL OR l.RequestType = RequestType) AND (Status IS NULL OR l.Status = Status)
     AND (CurrentDate IS NULL OR (l.StartDate <= CurrentDate AND l.ExpiryDate >= CurrentDate))
   ORDER BY l.Id DESC;
END$$
DELIMITER ;

-- The active rules of a centre for a module, one row per approver.
DROP PROCEDURE IF EXISTS proc_Workflow_GetAll_Center;
DELIMITER $$
CREATE PROCEDURE proc_Workflow_GetAll_Center(IN CenterID INT, IN ModuleName VARCHAR(50))
BEGIN
  SELECT w.WorkflowID, w.Name, w.AttributeName, w.MinValue, w.MaxValue, w.FixedValue, w.ApprovalType,
         k.ApprovedBy, k.Seq AS ApprovedByOrder
    FROM TblWorkflowMaster w
    JOIN TblWorkflowMasterLinking k ON k.WorkflowID = w.WorkflowID AND k.Active = 1
   WHERE w.CenterID = CenterID AND w.ModuleName = ModuleName AND w.Active = 1
   ORDER BY w.Seq, w.WorkflowID, k.Seq;
END$$
DELIMITER ;
