-- Procedures of 004's WorkflowBLL (through 007 NORROFEN.WorkflowDAL and 009 WorkflowDAL, which 006's
-- purchase also calls), WebTransactionBLL, the payment gateways, OracleFusionData and
-- SalesCommissionPlanBLL. Parameters carry the names the code gives them.

-- ---------------------------------------------------------------- refund and approval workflow
-- proc_WorkflowRequest_Insert (campaign_workflow.sql) as 004's refund request needs it: the approvers
-- sent in ApprovalFor (<approval><users><workflowid/><approvedby/><approvalorder/></users>...) become
-- the request's approver rows.
DROP PROCEDURE IF EXISTS proc_WorkflowRequest_Insert;
DELIMITER $$
CREATE PROCEDURE proc_WorkflowRequest_Insert(IN CenterID INT, IN JSON TEXT, IN ApprovalType VARCHAR(50),
  IN CreatedDate DATETIME, IN CreatedBy INT, IN ApprovalFor TEXT, IN MemberID INT, IN StartDate VARCHAR(50),
  IN ReasonForApproval VARCHAR(2000), IN ExpiryDate DATETIME, IN RequestType VARCHAR(100), IN Status VARCHAR(50),
  IN Amount DECIMAL(18,2), IN BillNo BIGINT, IN Reason VARCHAR(2000), IN RequestStatus VARCHAR(50),
  IN ContractId INT, IN CancelContract INT)
BEGIN
  DECLARE v_id BIGINT;
  DECLARE i INT DEFAULT 1;
  INSERT INTO TblWorkflowRequests (CenterID, JSON, ApprovalType, CreatedDate, CreatedBy, ApprovalFor, MemberID,
    StartDate, ReasonForApproval, ExpiryDate, RequestType, Status, Amount, BillNo, Reason, RequestStatus, ContractId,
    CancelContract)
  VALUES (CenterID, JSON, ApprovalType, CreatedDate, CreatedBy, ApprovalFor, MemberID, StartDate, ReasonForApproval,
    ExpiryDate, RequestType, Status, Amount, BillNo, Reason, RequestStatus, ContractId, CancelContract);
  SET v_id = LAST_INSERT_ID();
  IF ApprovalFor LIKE '<approval>%' THEN
    WHILE i <= ExtractValue(ApprovalFor, 'count(/approval/users)') DO
      INSERT INTO tblworkflowrequestlink (RequestID, WorkflowID, ApprovedBy, ApprovalOrder)
      VALUES (v_id, ExtractValue(ApprovalFor, CONCAT('/approval/users[', i, ']/workflowid')),
              ExtractValue(ApprovalFor, CONCAT('/approval/users[', i, ']/approvedby')),
              ExtractValue(ApprovalFor, CONCAT('/approval/users[', i, ']/approvalorder')));
      SET i = i + 1;
    END WHILE;
  END IF;
  SELECT v_id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_updte_tblworkflowrequests_refund_membership_PosJson;
DELIMITER $$
CREATE PROCEDURE proc_updte_tblworkflowrequests_refund_membership_PosJson(IN p_billid BIGINT, IN p_requestid BIGINT,
  IN p_refund_membership_pos_Json TEXT)
BEGIN
  UPDATE TblWorkflowRequests SET Refund_Membership_PosJson = p_refund_membership_pos_Json
   WHERE RequestID = p_requestid AND BillNo = p_billid;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- The approvers of a request in order, with the member, the workflow and who asked.
DROP PROCEDURE IF EXISTS Proc_getWorkflowapprovalwithrequestid;
DELIMITER $$
CREATE PROCEDURE Proc_getWorkflowapprovalwithrequestid(IN Tenantid INT, IN CompanyId INT, IN Requestid BIGINT)
BEGIN
  SELECT k.RequestlinkId, u.UserName AS Approvedby, k.ApprovedBy AS user_userid, u.user_emailid,
         w.Name AS workflowname, CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) AS MemberName, r.MemberID,
         r.ApprovalType, k.Status AS status, k.ApprovalOrder, r.CreatedBy AS Requestedbyid
    FROM tblworkflowrequestlink k
    JOIN TblWorkflowRequests r ON r.RequestID = k.RequestID
    LEFT JOIN Users u ON u.UserId = k.ApprovedBy
    LEFT JOIN TblWorkflowMaster w ON w.WorkflowID = k.WorkflowID
    LEFT JOIN gym_memberCommon m ON m.meco_Commonid = r.MemberID
   WHERE r.RequestID = Requestid AND r.CenterID = Tenantid
   ORDER BY k.ApprovalOrder, k.RequestlinkId;
END$$
DELIMITER ;

-- A refund request is cancelled while it waits; a closed one is left as it is (0 rows).
DROP PROCEDURE IF EXISTS proc_cancel_refundRequest;
DELIMITER $$
CREATE PROCEDURE proc_cancel_refundRequest(IN P_RequestID BIGINT)
BEGIN
  UPDATE TblWorkflowRequests SET RequestStatus = 'cancelled'
   WHERE RequestID = P_RequestID AND RequestType = 'refund' AND RequestStatus = 'pending';
  SELECT ROW_COUNT();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_workflowrequestByID;
DELIMITER $$
CREATE PROCEDURE proc_workflowrequestByID(IN p_RequestID BIGINT)
BEGIN
  SELECT r.RequestID, r.CenterID, r.MemberID, IFNULL(r.WorkflowID, 0) AS WorkflowID, r.ApprovalType, r.RequestStatus,
         IFNULL(r.ApprovalDate, r.CreatedDate) AS ApprovalDate, r.CreatedDate, r.CreatedBy, r.StartDate,
         r.ReasonForApproval, IFNULL(r.BillNo, 0) AS BillNo, r.ExpiryDate, r.RequestType, r.Status,
         IFNULL(r.Amount, 0) AS Amount, r.ReferenceKey, r.Reason, r.JSON, r.Razorpay_suscriptionid
    FROM TblWorkflowRequests r WHERE r.RequestID = p_RequestID;
END$$
DELIMITER ;

-- One approver's decision (006 and 004 purchase.SaveBill); returns the request.
DROP PROCEDURE IF EXISTS FunApproveWorkflowRequest;
DELIMITER $$
CREATE PROCEDURE FunApproveWorkflowRequest(IN ID BIGINT, IN Status SMALLINT, IN Reason VARCHAR(2000), IN ApprovalDate DATETIME)
BEGIN
  UPDATE tblworkflowrequestlink k SET k.Status = Status, k.Reason = Reason, k.ApprovalDate = ApprovalDate
   WHERE k.RequestlinkId = ID;
  SELECT r.* FROM TblWorkflowRequests r JOIN tblworkflowrequestlink k ON k.RequestID = r.RequestID WHERE k.RequestlinkId = ID;
END$$
DELIMITER ;

-- The final approval closes the request with the bill made for it (0 keeps the bill it names).
DROP PROCEDURE IF EXISTS FunUpdateWorkflowRequest;
DELIMITER $$
CREATE PROCEDURE FunUpdateWorkflowRequest(IN RequestID BIGINT, IN BillNo BIGINT, IN MemberID INT, IN ApprovalDate DATETIME)
BEGIN
  UPDATE TblWorkflowRequests r SET r.RequestStatus = 'approved', r.ApprovalDate = ApprovalDate,
         r.BillNo = IF(IFNULL(BillNo, 0) = 0, r.BillNo, BillNo)
   WHERE r.RequestID = RequestID AND r.MemberID = MemberID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS bulkEmailSetting_getByTenantId;
DELIMITER $$
CREATE PROCEDURE bulkEmailSetting_getByTenantId(IN tenantid INT)
BEGIN
  SELECT s.* FROM bulkemailsetting s WHERE s.bese_tenantid = tenantid;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- balance-payment link
-- The member's bills with a balance: bill number, balance, and the campaigns, packages and products
-- (name(Act:... Exp:...)) sold on each.
DROP PROCEDURE IF EXISTS PROC_GetMemberBalanceBills;
DELIMITER $$
CREATE PROCEDURE PROC_GetMemberBalanceBills(IN MemberID INT, IN TenantID INT)
BEGIN
  SELECT b.Bill_BillingID, b.Bill_No AS Bill_Col11, b.Bill_Balance,
         GROUP_CONCAT(DISTINCT c.Camp_Name) AS campaign, GROUP_CONCAT(DISTINCT k.pack_name) AS package,
         GROUP_CONCAT(CONCAT(p.prod_name, '(Act:', DATE_FORMAT(m.Mepi_ActivationDate, '%d-%b-%Y'),
                             ' Exp:', DATE_FORMAT(m.Mepi_ExpiryDate, '%d-%b-%Y'), ')')) AS product
    FROM gym_billing b
    LEFT JOIN gym_billinglink l ON l.Libi_BillingId = b.Bill_BillingID
    LEFT JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
    LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
    LEFT JOIN gym_campaign c ON c.Camp_CampaignId = m.Mepi_CampaignID
    LEFT JOIN gym_package k ON k.pack_packageid = m.Mepi_packageId
   WHERE b.Bill_MemberCommonID = MemberID AND b.Bill_TenantId = TenantID AND b.Bill_Balance > 0
   GROUP BY b.Bill_BillingID, b.Bill_No, b.Bill_Balance
   ORDER BY b.Bill_BillingID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS PROC_MapWorkflowRequestLogID_SMS;
DELIMITER $$
CREATE PROCEDURE PROC_MapWorkflowRequestLogID_SMS(IN WorkflowRequestLogID BIGINT, IN SrNo BIGINT)
BEGIN
  UPDATE TblWorkflowRequestLog SET SMS_SrNo = SrNo WHERE Id = WorkflowRequestLogID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS PROC_MapWorkflowRequestLogID_Email;
DELIMITER $$
CREATE PROCEDURE PROC_MapWorkflowRequestLogID_Email(IN WorkflowRequestLogID BIGINT, IN SrNo BIGINT)
BEGIN
  UPDATE TblWorkflowRequestLog SET Mail_SrNo = SrNo WHERE Id = WorkflowRequestLogID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_TemplateForLiveEmail_GetAll;
DELIMITER $$
CREATE PROCEDURE proc_TemplateForLiveEmail_GetAll(IN tenantid INT, IN templatename VARCHAR(200), IN memberid INT)
BEGIN
  SELECT t.emtp_id, t.emstp_id, t.emstp_SubTemplateId, t.emstp_subject, t.emstp_text
    FROM email_template t WHERE t.emtp_TenantId = tenantid AND t.emtp_TemplateName = templatename AND t.emtp_Status = 1
   ORDER BY t.emtp_id DESC LIMIT 1;
END$$
DELIMITER ;

-- OfflineBillingBLL.Log_SyncError (WebTransactionBLL.Log_Error): the same error log as ErrorLog_Insert.
DROP PROCEDURE IF EXISTS Proc_ErrorLog_Insert_New;
DELIMITER $$
CREATE PROCEDURE Proc_ErrorLog_Insert_New(IN ErrorExeption LONGTEXT, IN ErrorURL VARCHAR(1000), IN ErrorDate DATETIME, IN TenantId VARCHAR(50),
  IN Utility VARCHAR(500), IN TenantIdName VARCHAR(200), IN CreatedBy VARCHAR(50), IN CreatedByName VARCHAR(200),
  IN CompanyId VARCHAR(50), IN CompanyName VARCHAR(200), IN CenterDate VARCHAR(50), IN DataDetails LONGTEXT)
BEGIN
  CALL ErrorLog_Insert(ErrorExeption, ErrorURL, ErrorDate, TenantId, Utility, TenantIdName, CreatedBy, CreatedByName,
    CompanyId, CompanyName, CenterDate, DataDetails);
END$$
DELIMITER ;

-- ---------------------------------------------------------------- payment gateway of contracts
DROP PROCEDURE IF EXISTS Proc_GetBankfilesettingdetails;
DELIMITER $$
CREATE PROCEDURE Proc_GetBankfilesettingdetails(IN p_CompanyID INT, IN p_TenantID INT)
BEGIN
  SELECT s.* FROM onlinebankfilesettings s
   WHERE s.obfs_companyid = p_CompanyID AND s.obfs_tenantid = p_TenantID AND s.obfs_status = 1
   ORDER BY s.obfs_id DESC LIMIT 1;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_workflowrequest_update_suscriptionid;
DELIMITER $$
CREATE PROCEDURE proc_workflowrequest_update_suscriptionid(IN RequestID BIGINT, IN Razorpay_suscriptionid VARCHAR(100))
BEGIN
  UPDATE TblWorkflowRequests r SET r.Razorpay_suscriptionid = Razorpay_suscriptionid WHERE r.RequestID = RequestID;
END$$
DELIMITER ;

-- A new token (MemberTokenId null) or the update of one; returns its id.
DROP PROCEDURE IF EXISTS Proc_InsertUpdateMemberToken;
DELIMITER $$
CREATE PROCEDURE Proc_InsertUpdateMemberToken(IN Memberid INT, IN Tenantid INT, IN CardNo VARCHAR(30), IN CardExpiry DATETIME,
  IN UpdateDate DATETIME, IN lastfourdig INT, IN Creadtedby INT, IN CardHolderName VARCHAR(200), IN BankName VARCHAR(100),
  IN Status TINYINT, IN MemberTokenId INT, IN TokenId VARCHAR(100), IN CardType VARCHAR(50))
BEGIN
  IF MemberTokenId IS NULL THEN
    INSERT INTO membertoken (Memberid, Tenantid, CardNo, CardExpiry, UpdateDate, lastfourdig, Creadtedby, CardHolderName, BankName,
      Status, TokenId, CardType)
    VALUES (Memberid, Tenantid, CardNo, CardExpiry, UpdateDate, lastfourdig, Creadtedby, CardHolderName, BankName, Status, TokenId, CardType);
    SELECT LAST_INSERT_ID();
  ELSE
    UPDATE membertoken t SET t.CardNo = CardNo, t.CardExpiry = CardExpiry, t.UpdateDate = UpdateDate, t.lastfourdig = lastfourdig,
      t.CardHolderName = CardHolderName, t.BankName = BankName, t.Status = Status, t.TokenId = TokenId, t.CardType = CardType
     WHERE t.MemberTokenId = MemberTokenId;
    SELECT MemberTokenId;
  END IF;
END$$
DELIMITER ;
