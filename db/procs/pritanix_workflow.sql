-- Procedures of 004's WorkflowBLL (through 007 NORROFEN.WorkflowDAL and 009 WorkflowDAL, which 006's
-- purchase also calls), WebTransactionBLL, the payment gateways, OracleFusionData and
-- SalesCommissionPlanBLL. Parameters carry the names the code gives them.

-- ---------------------------------------------------------------- refund and approval workflow
-- (proc_WorkflowRequest_Insert, in campaign_workflow.sql, makes the approver rows of a refund request.)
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

-- A refund request for a freeze charge's bill, with the approvers of the tenant's refund workflow whose
-- bill-amount range holds the amount; returns the request id.
DROP PROCEDURE IF EXISTS proc_insert_TblWorkflowRequests_tblworkflowrequestlink;
DELIMITER $$
CREATE PROCEDURE proc_insert_TblWorkflowRequests_tblworkflowrequestlink(IN p_Tenantid INT, IN p_MemberId INT, IN p_CreatedBy INT,
  IN p_Billid BIGINT, IN p_FreezeAmt DECIMAL(18,2))
BEGIN
  DECLARE v_id BIGINT;
  DECLARE v_workflow INT;
  DECLARE v_type VARCHAR(50);
  SELECT w.WorkflowID, w.ApprovalType INTO v_workflow, v_type FROM TblWorkflowMaster w
   WHERE w.CenterID = p_Tenantid AND w.ModuleName = 'refund' AND w.AttributeName = 'billamount' AND w.Active = 1
     AND p_FreezeAmt BETWEEN w.MinValue AND w.MaxValue ORDER BY w.WorkflowID LIMIT 1;
  INSERT INTO TblWorkflowRequests (CenterID, MemberID, WorkflowID, JSON, ApprovalType, CreatedDate, CreatedBy, StartDate, ExpiryDate,
    RequestType, Status, Amount, BillNo, Reason, RequestStatus, ContractId, CancelContract)
  VALUES (p_Tenantid, p_MemberId, v_workflow, '{data:0}', v_type, NOW(), p_CreatedBy, DATE_FORMAT(NOW(), '%d-%b-%Y'), NOW(),
    'refund', 'freeze', p_FreezeAmt, p_Billid, 'freeze charge', 'pending', 0, 0);
  SET v_id = LAST_INSERT_ID();
  INSERT INTO tblworkflowrequestlink (RequestID, WorkflowID, ApprovedBy, ApprovalOrder)
  SELECT v_id, k.WorkflowID, k.ApprovedBy, k.Seq FROM TblWorkflowMasterLinking k WHERE k.WorkflowID = v_workflow AND k.Active = 1;
  SELECT v_id;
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

-- One approver's decision (006 and 004 purchase.SaveBill); returns the request. A rejection (2) closes it as rejected.
DROP PROCEDURE IF EXISTS FunApproveWorkflowRequest;
DELIMITER $$
CREATE PROCEDURE FunApproveWorkflowRequest(IN ID BIGINT, IN Status SMALLINT, IN Reason VARCHAR(2000), IN ApprovalDate DATETIME)
BEGIN
  UPDATE tblworkflowrequestlink k SET k.Status = Status, k.Reason = Reason, k.ApprovalDate = ApprovalDate
   WHERE k.RequestlinkId = ID;
  UPDATE TblWorkflowRequests r JOIN tblworkflowrequestlink k ON k.RequestID = r.RequestID SET r.RequestStatus = 'rejected', r.ApprovalDate = ApprovalDate
   WHERE k.RequestlinkId = ID AND Status = 2;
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

-- ---------------------------------------------------------------- Oracle Fusion export
-- The staged invoice (+) and receipt rows of each event, in oracle_invoice_receipt as
-- proc_oracle_insert_into_invoice_receipt (pritanix_billing.sql) stages a new bill; reversals are negative.
DROP PROCEDURE IF EXISTS proc_oracle_insert_into_invoice_receipt_corporate;
DELIMITER $$
CREATE PROCEDURE proc_oracle_insert_into_invoice_receipt_corporate(IN p_BillID INT)
BEGIN
  CALL proc_oracle_insert_into_invoice_receipt(p_BillID);
END$$
DELIMITER ;

-- The upgrade's price difference against the new product's bill, and that bill's payments.
DROP PROCEDURE IF EXISTS proc_oracle_upgrade_into_invoice_receipt;
DELIMITER $$
CREATE PROCEDURE proc_oracle_upgrade_into_invoice_receipt(IN p_oldMepiId INT, IN p_newMepid INT)
BEGIN
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'upgrade', l.Libi_BillingId, n.Mepi_MemberProductInfoId, IFNULL(n.Mepi_ActualAmount, 0) - IFNULL(o.Mepi_ActualAmount, 0), n.Mepi_tenantId, NOW()
    FROM gym_memberproductinfo n JOIN gym_billinglink l ON l.Libi_memberProductInfoId = n.Mepi_MemberProductInfoId
    JOIN gym_memberproductinfo o ON o.Mepi_MemberProductInfoId = p_oldMepiId
   WHERE n.Mepi_MemberProductInfoId = p_newMepid;
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'receipt', p.Bipy_BillNo, p.Bipy_PaymentId, p.Bipy_AmountPaid, p.Bipy_tenantId, NOW()
    FROM gym_billingpayment p JOIN gym_billinglink l ON l.Libi_BillingId = p.Bipy_BillNo
   WHERE l.Libi_memberProductInfoId = p_newMepid;
END$$
DELIMITER ;

-- The freeze charge's bill and its payments.
DROP PROCEDURE IF EXISTS proc_oracle_freeze_into_invoice_receipt;
DELIMITER $$
CREATE PROCEDURE proc_oracle_freeze_into_invoice_receipt(IN p_BillID INT)
BEGIN
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'freeze', b.Bill_BillingID, b.Bill_BillingID, b.Bill_Amount + b.Bill_AdditionalAmount, b.Bill_TenantId, NOW()
    FROM gym_billing b WHERE b.Bill_BillingID = p_BillID;
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'receipt', p.Bipy_BillNo, p.Bipy_PaymentId, p.Bipy_AmountPaid, p.Bipy_tenantId, NOW()
    FROM gym_billingpayment p WHERE p.Bipy_BillNo = p_BillID;
END$$
DELIMITER ;

-- A cancelled bill: its invoice and all its receipts reversed.
DROP PROCEDURE IF EXISTS proc_oracle_cancle_into_invoice_receipt;
DELIMITER $$
CREATE PROCEDURE proc_oracle_cancle_into_invoice_receipt(IN p_BillID INT)
BEGIN
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'cancel', b.Bill_BillingID, b.Bill_BillingID, -(b.Bill_Amount + b.Bill_AdditionalAmount), b.Bill_TenantId, NOW()
    FROM gym_billing b WHERE b.Bill_BillingID = p_BillID;
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'cancelreceipt', p.Bipy_BillNo, p.Bipy_PaymentId, -p.Bipy_AmountPaid, p.Bipy_tenantId, NOW()
    FROM gym_billingpayment p WHERE p.Bipy_BillNo = p_BillID;
END$$
DELIMITER ;

-- One cancelled receipt: its payments reversed.
DROP PROCEDURE IF EXISTS proc_oracle_cancle_single_into_invoice_receipt;
DELIMITER $$
CREATE PROCEDURE proc_oracle_cancle_single_into_invoice_receipt(IN p_ReceiptID INT)
BEGIN
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'cancelreceipt', p.Bipy_BillNo, p.Bipy_PaymentId, -p.Bipy_AmountPaid, p.Bipy_tenantId, NOW()
    FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId
   WHERE r.Birl_ReceiptId = p_ReceiptID;
END$$
DELIMITER ;

-- A balance payment: the payments of its receipt.
DROP PROCEDURE IF EXISTS proc_oracle_balancepayment_into_invoice_receipt;
DELIMITER $$
CREATE PROCEDURE proc_oracle_balancepayment_into_invoice_receipt(IN p_ReceiptID INT)
BEGIN
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'receipt', p.Bipy_BillNo, p.Bipy_PaymentId, p.Bipy_AmountPaid, p.Bipy_tenantId, NOW()
    FROM gym_billingpayment p JOIN gym_billingreceiptlink r ON r.Birl_PaymentId = p.Bipy_PaymentId
   WHERE r.Birl_ReceiptId = p_ReceiptID;
END$$
DELIMITER ;

-- A refund of the bill: the amount of its approved refund request, paid back.
DROP PROCEDURE IF EXISTS proc_oracle_refund_into_invoice_receipt;
DELIMITER $$
CREATE PROCEDURE proc_oracle_refund_into_invoice_receipt(IN p_BillID INT)
BEGIN
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'refund', r.BillNo, r.RequestID, -r.Amount, r.CenterID, NOW()
    FROM TblWorkflowRequests r
   WHERE r.BillNo = p_BillID AND r.RequestType = 'refund' AND r.RequestStatus = 'approved'
   ORDER BY r.RequestID DESC LIMIT 1;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- Oracle Fusion mappings
-- A row with an id (> 0) is updated, one without is added; each returns the row saved.
DROP PROCEDURE IF EXISTS proc_oracle_save_segment;
DELIMITER $$
CREATE PROCEDURE proc_oracle_save_segment(IN p_SegmentNo TINYINT, IN p_SegmentID INT, IN p_Type VARCHAR(50), IN p_Name VARCHAR(200),
  IN p_Value INT, IN p_CompanyID INT, IN p_Status INT, IN p_UserID INT)
BEGIN
  IF IFNULL(p_SegmentID, 0) > 0 THEN
    UPDATE oracle_segment SET Type = p_Type, Name = p_Name, Value = p_Value, Status = p_Status, UserID = p_UserID
     WHERE SegmentID = p_SegmentID AND SegmentNo = p_SegmentNo;
  ELSE
    INSERT INTO oracle_segment (SegmentNo, Type, Name, Value, CompanyID, Status, UserID)
    VALUES (p_SegmentNo, p_Type, p_Name, p_Value, p_CompanyID, p_Status, p_UserID);
    SET p_SegmentID = LAST_INSERT_ID();
  END IF;
  SELECT s.* FROM oracle_segment s WHERE s.SegmentID = p_SegmentID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_Insert_OracleSegmentOne;
DELIMITER $$
CREATE PROCEDURE proc_Insert_OracleSegmentOne(IN p_Segment1ID INT, IN p_Name VARCHAR(200), IN p_Value INT, IN p_CompanyID INT,
  IN p_Status INT, IN p_UserID INT, IN p_Mode VARCHAR(20))
BEGIN
  CALL proc_oracle_save_segment(1, p_Segment1ID, NULL, p_Name, p_Value, p_CompanyID, p_Status, p_UserID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_Insert_OracleSegmentFour;
DELIMITER $$
CREATE PROCEDURE proc_Insert_OracleSegmentFour(IN p_Segment4ID INT, IN p_Type VARCHAR(50), IN p_Name VARCHAR(200), IN p_Value INT,
  IN p_CompanyID INT, IN p_Status INT, IN p_UserID INT, IN p_Mode VARCHAR(20))
BEGIN
  CALL proc_oracle_save_segment(4, p_Segment4ID, p_Type, p_Name, p_Value, p_CompanyID, p_Status, p_UserID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_Insert_OracleSegmentFive;
DELIMITER $$
CREATE PROCEDURE proc_Insert_OracleSegmentFive(IN p_Segment5ID INT, IN p_Name VARCHAR(200), IN p_Value INT, IN p_CompanyID INT,
  IN p_Status INT, IN p_UserID INT, IN p_Mode VARCHAR(20))
BEGIN
  CALL proc_oracle_save_segment(5, p_Segment5ID, NULL, p_Name, p_Value, p_CompanyID, p_Status, p_UserID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_GetSegmentOneList;
DELIMITER $$
CREATE PROCEDURE proc_GetSegmentOneList(IN p_CompanyID INT)
BEGIN
  SELECT s.SegmentID AS Segment1ID, s.Name, s.Value, s.Status FROM oracle_segment s WHERE s.CompanyID = p_CompanyID AND s.SegmentNo = 1 ORDER BY s.SegmentID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_GetSegmentFourList;
DELIMITER $$
CREATE PROCEDURE proc_GetSegmentFourList(IN p_CompanyID INT)
BEGIN
  SELECT s.SegmentID AS Segment4ID, s.Type, s.Name, s.Value, s.Status FROM oracle_segment s WHERE s.CompanyID = p_CompanyID AND s.SegmentNo = 4 ORDER BY s.SegmentID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_GetSegmentFiveList;
DELIMITER $$
CREATE PROCEDURE proc_GetSegmentFiveList(IN p_CompanyID INT)
BEGIN
  SELECT s.SegmentID AS Segment5ID, s.Name, s.Value, s.Status FROM oracle_segment s WHERE s.CompanyID = p_CompanyID AND s.SegmentNo = 5 ORDER BY s.SegmentID;
END$$
DELIMITER ;

-- The active company (1) and category (5) segment values to choose from.
DROP PROCEDURE IF EXISTS proc_oracle_getCompanySegment1;
DELIMITER $$
CREATE PROCEDURE proc_oracle_getCompanySegment1(IN p_CompanyID INT)
BEGIN
  SELECT s.Name, s.Value FROM oracle_segment s WHERE s.CompanyID = p_CompanyID AND s.SegmentNo = 1 AND s.Status = 1 ORDER BY s.Name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_oracle_getCategorySegment5;
DELIMITER $$
CREATE PROCEDURE proc_oracle_getCategorySegment5(IN p_CompanyID INT)
BEGIN
  SELECT s.Name, s.Value FROM oracle_segment s WHERE s.CompanyID = p_CompanyID AND s.SegmentNo = 5 AND s.Status = 1 ORDER BY s.Name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_Insert_OracleMemoLine;
DELIMITER $$
CREATE PROCEDURE proc_Insert_OracleMemoLine(IN p_MemoLineID INT, IN p_MemoLineName VARCHAR(200), IN p_CompanyID INT, IN p_Status INT,
  IN p_Mode VARCHAR(20), IN p_UserID INT)
BEGIN
  IF IFNULL(p_MemoLineID, 0) > 0 THEN
    UPDATE oracle_memoline SET MemoLineName = p_MemoLineName, Status = p_Status, UserID = p_UserID WHERE MemoLineID = p_MemoLineID;
  ELSE
    INSERT INTO oracle_memoline (MemoLineName, CompanyID, Status, UserID) VALUES (p_MemoLineName, p_CompanyID, p_Status, p_UserID);
    SET p_MemoLineID = LAST_INSERT_ID();
  END IF;
  SELECT m.* FROM oracle_memoline m WHERE m.MemoLineID = p_MemoLineID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_geMemoLineListAll;
DELIMITER $$
CREATE PROCEDURE proc_geMemoLineListAll(IN p_CompanyID INT)
BEGIN
  SELECT m.MemoLineID, m.MemoLineName, m.Status FROM oracle_memoline m WHERE m.CompanyID = p_CompanyID ORDER BY m.MemoLineID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_geMemoLineList;
DELIMITER $$
CREATE PROCEDURE proc_geMemoLineList(IN p_CompanyID INT)
BEGIN
  SELECT m.MemoLineID, m.MemoLineName FROM oracle_memoline m WHERE m.CompanyID = p_CompanyID AND m.Status = 1 ORDER BY m.MemoLineName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_Insert_OracleReceiptClass;
DELIMITER $$
CREATE PROCEDURE proc_Insert_OracleReceiptClass(IN p_Segment5ID INT, IN p_Name VARCHAR(200), IN p_CompanyID INT, IN p_Status INT,
  IN p_UserID INT, IN p_Mode VARCHAR(20))
BEGIN
  IF IFNULL(p_Segment5ID, 0) > 0 THEN
    UPDATE oracle_receiptclass SET ReceiptClass = p_Name, Status = p_Status, UserID = p_UserID WHERE ReceiptClassID = p_Segment5ID;
  ELSE
    INSERT INTO oracle_receiptclass (ReceiptClass, CompanyID, Status, UserID) VALUES (p_Name, p_CompanyID, p_Status, p_UserID);
    SET p_Segment5ID = LAST_INSERT_ID();
  END IF;
  SELECT c.* FROM oracle_receiptclass c WHERE c.ReceiptClassID = p_Segment5ID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_GetReceiptClassList;
DELIMITER $$
CREATE PROCEDURE proc_GetReceiptClassList(IN p_CompanyID INT)
BEGIN
  SELECT c.ReceiptClassID, c.ReceiptClass, c.Status FROM oracle_receiptclass c WHERE c.CompanyID = p_CompanyID ORDER BY c.ReceiptClassID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_GetReceiptClass;
DELIMITER $$
CREATE PROCEDURE proc_GetReceiptClass(IN p_CompanyID INT)
BEGIN
  SELECT c.ReceiptClassID, c.ReceiptClass FROM oracle_receiptclass c WHERE c.CompanyID = p_CompanyID AND c.Status = 1 ORDER BY c.ReceiptClass;
END$$
DELIMITER ;

-- Receipt methods: the club's payment type (ReceiptMethod_FF) and its Fusion method, bank and account.
DROP PROCEDURE IF EXISTS proc_Insert_ReceiptMethodWithOracleFusion;
DELIMITER $$
CREATE PROCEDURE proc_Insert_ReceiptMethodWithOracleFusion(IN p_ReceiptMethodID INT, IN p_ReceiptClass VARCHAR(200),
  IN p_ReceiptMethod_FF VARCHAR(100), IN p_ReceiptMethod_Fusion VARCHAR(200), IN p_Bank VARCHAR(200), IN p_Branch VARCHAR(200),
  IN p_Account VARCHAR(100), IN p_TenantID INT, IN p_UserID INT, IN p_Mode VARCHAR(20))
BEGIN
  IF IFNULL(p_ReceiptMethodID, 0) > 0 THEN
    UPDATE oracle_receiptmethod SET ReceiptClass = p_ReceiptClass, ReceiptMethod_FF = p_ReceiptMethod_FF,
      ReceiptMethod_Fusion = p_ReceiptMethod_Fusion, Bank = p_Bank, Branch = p_Branch, Account = p_Account, UserID = p_UserID
     WHERE ReceiptMethodID = p_ReceiptMethodID;
  ELSE
    INSERT INTO oracle_receiptmethod (TenantID, ReceiptClass, ReceiptMethod_FF, ReceiptMethod_Fusion, Bank, Branch, Account, UserID)
    VALUES (p_TenantID, p_ReceiptClass, p_ReceiptMethod_FF, p_ReceiptMethod_Fusion, p_Bank, p_Branch, p_Account, p_UserID);
    SET p_ReceiptMethodID = LAST_INSERT_ID();
  END IF;
  SELECT m.* FROM oracle_receiptmethod m WHERE m.ReceiptMethodID = p_ReceiptMethodID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_getReceiptMethodMappingList;
DELIMITER $$
CREATE PROCEDURE proc_getReceiptMethodMappingList(IN p_TenantID INT)
BEGIN
  SELECT m.* FROM oracle_receiptmethod m WHERE m.TenantID = p_TenantID ORDER BY m.ReceiptMethodID;
END$$
DELIMITER ;

-- A tenant's cost centre (segment 2) with its company (1) and category (5) segments.
DROP PROCEDURE IF EXISTS proc_Insert_TenantMapWithCostCenterInOracleFusion;
DELIMITER $$
CREATE PROCEDURE proc_Insert_TenantMapWithCostCenterInOracleFusion(IN p_Description VARCHAR(200), IN p_Segment2 INT, IN p_Segment1 INT,
  IN p_Segment5 INT, IN p_TenantID INT, IN p_IsActive INT, IN p_Mode VARCHAR(20))
BEGIN
  INSERT INTO oracle_tenantcostcenter (TenantID, Description, Segment1, Segment2, Segment5, IsActive)
  VALUES (p_TenantID, p_Description, p_Segment1, p_Segment2, p_Segment5, p_IsActive)
  ON DUPLICATE KEY UPDATE Description = p_Description, Segment1 = p_Segment1, Segment2 = p_Segment2, Segment5 = p_Segment5, IsActive = p_IsActive;
  SELECT c.* FROM oracle_tenantcostcenter c WHERE c.TenantID = p_TenantID;
END$$
DELIMITER ;

-- The company's tenants, and the same with their cost-centre mapping.
DROP PROCEDURE IF EXISTS proc_getTenantListForOracle;
DELIMITER $$
CREATE PROCEDURE proc_getTenantListForOracle(IN p_CompanyID INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_Name FROM tenant t WHERE t.tent_CompanyId = p_CompanyID ORDER BY t.tent_Name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_geTenantCostCenterMappingList;
DELIMITER $$
CREATE PROCEDURE proc_geTenantCostCenterMappingList(IN p_CompanyID INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_Name, c.Description, c.Segment1, c.Segment2, c.Segment5, c.IsActive
    FROM tenant t JOIN oracle_tenantcostcenter c ON c.TenantID = t.tent_tenantId
   WHERE t.tent_CompanyId = p_CompanyID ORDER BY t.tent_Name;
END$$
DELIMITER ;

-- A product's deferred and recognised revenue accounts (segment 4 values) and memo line.
DROP PROCEDURE IF EXISTS proc_Insert_ProductMapWithOracleFusion;
DELIMITER $$
CREATE PROCEDURE proc_Insert_ProductMapWithOracleFusion(IN p_Product INT, IN p_DeferredRevenueValue INT, IN p_RevenueRecognitionValue INT,
  IN p_MemoLineName VARCHAR(200), IN p_Mode VARCHAR(20), IN p_TenantID INT)
BEGIN
  INSERT INTO oracle_productmap (TenantID, ProductID, DeferredRevenueValue, RevenueRecognitionValue, MemoLineName)
  VALUES (p_TenantID, p_Product, p_DeferredRevenueValue, p_RevenueRecognitionValue, p_MemoLineName)
  ON DUPLICATE KEY UPDATE DeferredRevenueValue = p_DeferredRevenueValue, RevenueRecognitionValue = p_RevenueRecognitionValue,
    MemoLineName = p_MemoLineName;
  SELECT m.* FROM oracle_productmap m WHERE m.TenantID = p_TenantID AND m.ProductID = p_Product;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_geProductMappingList;
DELIMITER $$
CREATE PROCEDURE proc_geProductMappingList(IN p_TenantID INT)
BEGIN
  SELECT p.prod_Id, p.prod_name, m.DeferredRevenueValue, m.RevenueRecognitionValue, m.MemoLineName
    FROM oracle_productmap m JOIN gym_product p ON p.prod_Id = m.ProductID
   WHERE m.TenantID = p_TenantID ORDER BY p.prod_name;
END$$
DELIMITER ;

-- The tenant's products of a type (0: all) with their mapping if any.
DROP PROCEDURE IF EXISTS proc_GetOracleProduct;
DELIMITER $$
CREATE PROCEDURE proc_GetOracleProduct(IN p_TenantID INT, IN p_ProductTypeID INT)
BEGIN
  SELECT p.prod_Id, p.prod_name, p.prod_type, m.DeferredRevenueValue, m.RevenueRecognitionValue, m.MemoLineName
    FROM gym_product p LEFT JOIN oracle_productmap m ON m.TenantID = p_TenantID AND m.ProductID = p.prod_Id
   WHERE p.prod_tenantid = p_TenantID AND (IFNULL(p_ProductTypeID, 0) = 0 OR p.prod_type = p_ProductTypeID)
   ORDER BY p.prod_name;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- sales commission
DROP PROCEDURE IF EXISTS proc_sales_commission_plan_insert;
DELIMITER $$
CREATE PROCEDURE proc_sales_commission_plan_insert(IN TenantID INT, IN PlanMonth VARCHAR(20), IN PlanName VARCHAR(200),
  IN CommissionOn VARCHAR(50), IN PlanStatus VARCHAR(20), IN CommissionType VARCHAR(50), IN PlanType VARCHAR(50))
BEGIN
  INSERT INTO sales_commission_plan (TenantID, PlanMonth, PlanName, CommissionOn, PlanStatus, CommissionType, PlanType, CreatedDate)
  VALUES (TenantID, PlanMonth, PlanName, CommissionOn, PlanStatus, CommissionType, PlanType, NOW());
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_product_wise_targetunit_insert;
DELIMITER $$
CREATE PROCEDURE proc_product_wise_targetunit_insert(IN TenantID INT, IN PlanID INT, IN TargetUnits LONGTEXT)
BEGIN
  INSERT INTO sales_commission_product (saco_planid, TenantID, ProductTypeID, ProductID, TargetUnitFrom, TargetUnitNo, TargetUnitTo,
    TargetUnitValue, TargetUnitType)
  SELECT PlanID, TenantID, j.ptype, j.prod, j.ufrom, j.uno, j.uto, j.val, j.typ
    FROM JSON_TABLE(TargetUnits, '$[*]' COLUMNS (ptype INT PATH '$.ProductTypeID', prod INT PATH '$.ProductID',
      ufrom INT PATH '$.TargetUnitFrom', uno INT PATH '$.TargetUnitNo', uto INT PATH '$.TargetUnitTo',
      val DECIMAL(18,2) PATH '$.TargetUnitValue', typ VARCHAR(20) PATH '$.TargetUnitType')) j;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_sales_rep_with_targetunits_insert;
DELIMITER $$
CREATE PROCEDURE proc_sales_rep_with_targetunits_insert(IN TenantID INT, IN PlanID INT, IN SalesRepWithTargetUnits LONGTEXT)
BEGIN
  INSERT INTO sales_commission_salesrep (saco_planid, TenantID, SalesRepID, TargetUnits)
  SELECT PlanID, TenantID, j.rep, j.units
    FROM JSON_TABLE(SalesRepWithTargetUnits, '$[*]' COLUMNS (rep INT PATH '$.SalesRepID', units INT PATH '$.TargetUnits')) j;
END$$
DELIMITER ;

-- The product types, and a type's products, a plan can target.
DROP PROCEDURE IF EXISTS proc_producttype_salescommission;
DELIMITER $$
CREATE PROCEDURE proc_producttype_salescommission(IN TenantID INT)
BEGIN
  SELECT DISTINCT t.prty_Id, t.prty_name FROM gym_producttype t JOIN gym_product p ON p.prod_type = t.prty_Id
   WHERE p.prod_tenantid = TenantID ORDER BY t.prty_name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_product_salescommission;
DELIMITER $$
CREATE PROCEDURE proc_product_salescommission(IN TenantID INT, IN ProductTypeID INT)
BEGIN
  SELECT p.prod_Id, p.prod_name, p.prod_basecost FROM gym_product p
   WHERE p.prod_tenantid = TenantID AND p.prod_type = ProductTypeID ORDER BY p.prod_name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Get_allUSER_canbeclientrep;
DELIMITER $$
CREATE PROCEDURE Get_allUSER_canbeclientrep(IN p_tenantid INT)
BEGIN
  SELECT u.UserId, u.UserName FROM Users u JOIN UserTenantAccessLink l ON l.utal_userId = u.UserId
   WHERE l.utal_tenantId = p_tenantid AND u.user_CanBeClientRep = 1 ORDER BY u.UserName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS getplancommisondetails;
DELIMITER $$
CREATE PROCEDURE getplancommisondetails(IN TenantID INT, IN PlanMonth VARCHAR(20), IN Status VARCHAR(20))
BEGIN
  SELECT p.* FROM sales_commission_plan p
   WHERE p.TenantID = TenantID AND (IFNULL(PlanMonth, '') = '' OR p.PlanMonth = PlanMonth)
     AND (IFNULL(Status, '') = '' OR p.PlanStatus = Status)
   ORDER BY p.saco_planid;
END$$
DELIMITER ;

-- A plan (the parameter carries the plan id): its header, product targets and reps.
DROP PROCEDURE IF EXISTS commissionplandetailsbyid;
DELIMITER $$
CREATE PROCEDURE commissionplandetailsbyid(IN copro_commissionproductid INT)
BEGIN
  SELECT p.* FROM sales_commission_plan p WHERE p.saco_planid = copro_commissionproductid;
  SELECT c.* FROM sales_commission_product c WHERE c.saco_planid = copro_commissionproductid ORDER BY c.copro_commissionproductid;
  SELECT r.* FROM sales_commission_salesrep r WHERE r.saco_planid = copro_commissionproductid ORDER BY r.cosr_id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_salescommision_planwise;
DELIMITER $$
CREATE PROCEDURE proc_salescommision_planwise(IN copro_commissionproductid INT)
BEGIN
  SELECT c.*, t.prty_name, p.prod_name FROM sales_commission_product c
    LEFT JOIN gym_producttype t ON t.prty_Id = c.ProductTypeID LEFT JOIN gym_product p ON p.prod_Id = c.ProductID
   WHERE c.saco_planid = copro_commissionproductid ORDER BY c.ProductID, c.TargetUnitFrom;
  SELECT r.SalesRepID, u.UserName, r.TargetUnits FROM sales_commission_salesrep r LEFT JOIN Users u ON u.UserId = r.SalesRepID
   WHERE r.saco_planid = copro_commissionproductid ORDER BY r.cosr_id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_salesRepByPlanid;
DELIMITER $$
CREATE PROCEDURE proc_salesRepByPlanid(IN planid INT)
BEGIN
  SELECT r.SalesRepID, u.UserName, r.TargetUnits FROM sales_commission_salesrep r LEFT JOIN Users u ON u.UserId = r.SalesRepID
   WHERE r.saco_planid = planid ORDER BY r.cosr_id;
END$$
DELIMITER ;

-- The commission report of a plan month: per rep (all, or the one asked) and plan product, the units of
-- it the rep sold (bills he owns, of the centre asked or any) and their worth, and the commission of
-- the slab the units fall in (a percent of the worth, else an amount per unit); then each rep's totals
-- with what was processed and approved.
DROP PROCEDURE IF EXISTS proc_salescommisionReportNew;
DELIMITER $$
CREATE PROCEDURE proc_salescommisionReportNew(IN planid INT, IN planmonth VARCHAR(20), IN salesrep VARCHAR(20), IN action VARCHAR(50),
  IN center VARCHAR(20))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_commission;
  CREATE TEMPORARY TABLE tmp_commission AS
  SELECT r.SalesRepID, s.ProductID, COUNT(m.Mepi_MemberProductInfoId) AS UnitSold, IFNULL(SUM(m.Mepi_ActualAmount), 0) AS UnitSoldWorth
    FROM sales_commission_salesrep r
    JOIN (SELECT DISTINCT saco_planid, ProductID FROM sales_commission_product) s ON s.saco_planid = r.saco_planid
    LEFT JOIN (gym_billing b JOIN gym_billinglink l ON l.Libi_BillingId = b.Bill_BillingID
               JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId)
      ON b.BillOwner = CAST(r.SalesRepID AS CHAR) AND m.Mepi_ProductID = s.ProductID
     AND DATE_FORMAT(b.Bill_CreatedDate, '%Y-%m') = planmonth AND (IFNULL(center, '') IN ('', '0') OR b.Bill_TenantId = center)
   WHERE r.saco_planid = planid AND (IFNULL(salesrep, '') IN ('', '0') OR r.SalesRepID = salesrep)
   GROUP BY r.SalesRepID, s.ProductID;
  SELECT t.SalesRepID, u.UserName, t.ProductID, p.prod_name, t.UnitSold, t.UnitSoldWorth,
         IFNULL((SELECT IF(c.TargetUnitType = 'percent', t.UnitSoldWorth * c.TargetUnitValue / 100, t.UnitSold * c.TargetUnitValue)
                   FROM sales_commission_product c
                  WHERE c.saco_planid = planid AND c.ProductID = t.ProductID AND t.UnitSold BETWEEN c.TargetUnitFrom AND c.TargetUnitTo
                  ORDER BY c.TargetUnitFrom DESC LIMIT 1), 0) AS CommissionEarn
    FROM tmp_commission t LEFT JOIN Users u ON u.UserId = t.SalesRepID LEFT JOIN gym_product p ON p.prod_Id = t.ProductID
   ORDER BY t.SalesRepID, t.ProductID;
  SELECT r.SalesRepID, u.UserName, r.TargetUnits, x.processCommision, x.totalCommisionEarn, x.approvedby
    FROM sales_commission_salesrep r LEFT JOIN Users u ON u.UserId = r.SalesRepID
    LEFT JOIN sales_commission_process x ON x.planId = r.saco_planid AND x.planmonth = planmonth AND x.salesrepId = r.SalesRepID
   WHERE r.saco_planid = planid AND (IFNULL(salesrep, '') IN ('', '0') OR r.SalesRepID = salesrep)
   ORDER BY r.SalesRepID;
  DROP TEMPORARY TABLE tmp_commission;
END$$
DELIMITER ;

-- A rep's commission of the month, processed (or processed again); returns its id.
DROP PROCEDURE IF EXISTS proc_sales_commission_process_insert;
DELIMITER $$
CREATE PROCEDURE proc_sales_commission_process_insert(IN planId INT, IN planmonth VARCHAR(20), IN salesrepId INT, IN totalUnitSold VARCHAR(50),
  IN totalUnitSoldWorth VARCHAR(50), IN totalCommisionEarn VARCHAR(50), IN cancelCommision VARCHAR(50), IN cancelreason VARCHAR(1000),
  IN processCommision VARCHAR(50), IN createdby INT)
BEGIN
  INSERT INTO sales_commission_process (planId, planmonth, salesrepId, totalUnitSold, totalUnitSoldWorth, totalCommisionEarn,
    cancelCommision, cancelreason, processCommision, createdby, createddate)
  VALUES (planId, planmonth, salesrepId, totalUnitSold, totalUnitSoldWorth, totalCommisionEarn, cancelCommision, cancelreason,
    processCommision, createdby, NOW())
  ON DUPLICATE KEY UPDATE scp_id = LAST_INSERT_ID(scp_id), totalUnitSold = VALUES(totalUnitSold),
    totalUnitSoldWorth = VALUES(totalUnitSoldWorth), totalCommisionEarn = VALUES(totalCommisionEarn),
    cancelCommision = VALUES(cancelCommision), cancelreason = VALUES(cancelreason), processCommision = VALUES(processCommision);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- The approval of a processed commission; returns the rows approved (0 when none was processed).
DROP PROCEDURE IF EXISTS proc_sales_commission_Approve;
DELIMITER $$
CREATE PROCEDURE proc_sales_commission_Approve(IN planId INT, IN planmonth VARCHAR(20), IN salesrepId INT, IN approveby INT)
BEGIN
  UPDATE sales_commission_process x SET x.approvedby = approveby, x.approveddate = NOW()
   WHERE x.planId = planId AND x.planmonth = planmonth AND x.salesrepId = salesrepId AND x.approvedby IS NULL;
  SELECT ROW_COUNT();
END$$
DELIMITER ;
