-- Procedures of 007's BillingDAL and PaymentSQL that 004's BillingBLL and Payment call: reads of a
-- bill (header, receipts, payments, invoice, membership status, transfer, transaction history,
-- SMS details, corporate line items), bill and payment cancellation.
-- Parameters carry the names the code gives them; columns are read through table aliases.
DELIMITER $$

DROP PROCEDURE IF EXISTS gym_billing_getBillingInfo_header_ForRefund$$
-- A bill's header: number, date, amounts, status and member.
CREATE PROCEDURE gym_billing_getBillingInfo_header_ForRefund(IN bill_billingId INT, IN bill_tenantId INT)
BEGIN
  SELECT b.Bill_BillingID, b.Bill_TenantId, b.Bill_No, b.Bill_GeneratedNo, b.Bill_Date, b.Bill_CreatedDate, b.Bill_Amount,
    b.Bill_AdditionalAmount, b.Bill_Balance, b.Bill_Status, b.Bill_MemberCommonID, b.Bill_BillMemberName,
    m.meco_FirstName, m.meco_LastName, m.meco_MobileNo
  FROM gym_billing b LEFT JOIN gym_memberCommon m ON m.meco_Commonid = b.Bill_MemberCommonID
  WHERE b.Bill_BillingID = bill_billingId AND (bill_tenantId IS NULL OR b.Bill_TenantId = bill_tenantId);
END$$

DROP PROCEDURE IF EXISTS GetBillStatus$$
CREATE PROCEDURE GetBillStatus(IN billiID INT)
BEGIN
  SELECT b.Bill_BillingID, b.Bill_Status, b.Bill_Balance, b.Bill_Amount, b.Bill_AdditionalAmount, b.Bill_TenantId, b.Bill_MemberCommonID
  FROM gym_billing b WHERE b.Bill_BillingID = billiID;
END$$

DROP PROCEDURE IF EXISTS GetbillingReceiptByBillingId$$
-- The receipts of a bill with what each took in.
CREATE PROCEDURE GetbillingReceiptByBillingId(IN billiID INT)
BEGIN
  SELECT r.Bire_ReceiptId, r.Bire_ReceiptNo, r.Bire_GeneratedNo, r.Bire_ReceiptDate, r.Bire_col1, r.Bire_TenantId,
    IFNULL(SUM(p.Bipy_AmountPaid), 0) AS ReceiptAmount
  FROM gym_billingreceipt r
  LEFT JOIN gym_billingreceiptlink l ON l.Birl_ReceiptId = r.Bire_ReceiptId
  LEFT JOIN gym_billingpayment p ON p.Bipy_PaymentId = l.Birl_PaymentId
  WHERE r.Bire_BillNo = billiID
  GROUP BY r.Bire_ReceiptId ORDER BY r.Bire_ReceiptId;
END$$

DROP PROCEDURE IF EXISTS Gym_Billing_Receipt_Info_Get_ByBillId_aggr$$
-- The receipts of a bill, one row each, Status 'cancel' for a cancelled one.
CREATE PROCEDURE Gym_Billing_Receipt_Info_Get_ByBillId_aggr(IN BillId INT, IN tenantId INT)
BEGIN
  SELECT r.Bire_ReceiptId, r.Bire_ReceiptNo, r.Bire_GeneratedNo, r.Bire_ReceiptDate, r.Bire_Comments,
    IFNULL(r.Bire_col1, 'active') AS Status, IFNULL(SUM(p.Bipy_AmountPaid), 0) AS AmountPaid,
    GROUP_CONCAT(p.Bipy_PaymentType ORDER BY p.Bipy_PaymentId) AS PaymentTypes
  FROM gym_billingreceipt r
  LEFT JOIN gym_billingreceiptlink l ON l.Birl_ReceiptId = r.Bire_ReceiptId
  LEFT JOIN gym_billingpayment p ON p.Bipy_PaymentId = l.Birl_PaymentId
  WHERE r.Bire_BillNo = BillId AND r.Bire_TenantId = tenantId
  GROUP BY r.Bire_ReceiptId ORDER BY r.Bire_ReceiptId;
END$$

DROP PROCEDURE IF EXISTS Gym_Billing_Receipt_Info_Get_ByReceiptId$$
CREATE PROCEDURE Gym_Billing_Receipt_Info_Get_ByReceiptId(IN ReceiptId INT, IN tenantId INT)
BEGIN
  SELECT r.Bire_ReceiptId, r.Bire_BillNo, r.Bire_ReceiptNo, r.Bire_GeneratedNo, r.Bire_ReceiptDate, r.Bire_Comments, IFNULL(r.Bire_col1, 'active') AS Status,
    p.Bipy_PaymentId, p.Bipy_AmountPaid, p.Bipy_PaymentType, p.Bipy_ChequeNo, p.Bipy_ChequeDate, p.Bipy_bankName, p.Bipy_ChequeStatus
  FROM gym_billingreceipt r
  JOIN gym_billingreceiptlink l ON l.Birl_ReceiptId = r.Bire_ReceiptId
  JOIN gym_billingpayment p ON p.Bipy_PaymentId = l.Birl_PaymentId
  WHERE r.Bire_ReceiptId = ReceiptId AND r.Bire_TenantId = tenantId ORDER BY p.Bipy_PaymentId;
END$$

DROP PROCEDURE IF EXISTS gym_billing_getPaymentInfo$$
-- The payments of a bill (the invoice's payment lines).
CREATE PROCEDURE gym_billing_getPaymentInfo(IN billingId INT, IN tenantId INT)
BEGIN
  SELECT p.Bipy_PaymentId, p.Bipy_PaymentType, p.Bipy_AmountPaid, r.Bire_Comments AS Bipy_Comments, p.Bipy_ChequeStatus AS Bipy_Status,
    NULL AS Bipy_CreditCardType, NULL AS Bipy_AuthenticNo, p.Bipy_ChequeDate, p.Bipy_ChequeNo, p.Bipy_bankName, NULL AS Bipy_branchName,
    l.Birl_ReceiptId AS Bire_ReceiptId
  FROM gym_billingpayment p
  LEFT JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId
  LEFT JOIN gym_billingreceipt r ON r.Bire_ReceiptId = l.Birl_ReceiptId
  WHERE p.Bipy_BillNo = billingId AND p.Bipy_tenantId = tenantId ORDER BY p.Bipy_PaymentId;
END$$

DROP PROCEDURE IF EXISTS gym_billing_getPaymentInfo_Single$$
CREATE PROCEDURE gym_billing_getPaymentInfo_Single(IN billingId INT, IN paymentID INT)
BEGIN
  SELECT p.Bipy_PaymentId, p.Bipy_PaymentType, p.Bipy_AmountPaid, p.Bipy_ChequeStatus, p.Bipy_ChequeDate, p.Bipy_ChequeNo, p.Bipy_bankName
  FROM gym_billingpayment p WHERE p.Bipy_BillNo = billingId AND p.Bipy_PaymentId = paymentID;
END$$

DROP PROCEDURE IF EXISTS Proc_Get_ReceiptPaymentsByBillingId$$
-- Each payment of a bill with its receipt.
CREATE PROCEDURE Proc_Get_ReceiptPaymentsByBillingId(IN billID INT, IN tenantID INT)
BEGIN
  SELECT l.Birl_ReceiptId AS Bire_ReceiptId, p.Bipy_PaymentId AS PaymentId, p.Bipy_PaymentType, p.Bipy_AmountPaid, p.Bipy_ChequeStatus, r.Bire_col1
  FROM gym_billingpayment p
  JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId
  JOIN gym_billingreceipt r ON r.Bire_ReceiptId = l.Birl_ReceiptId
  WHERE p.Bipy_BillNo = billID AND p.Bipy_tenantId = tenantID ORDER BY p.Bipy_PaymentId;
END$$

DROP PROCEDURE IF EXISTS Proc_Get_ReceiptPaymentsBypaymentId$$
CREATE PROCEDURE Proc_Get_ReceiptPaymentsBypaymentId(IN paymentId INT)
BEGIN
  SELECT l.Birl_ReceiptId AS Bire_ReceiptId, p.Bipy_PaymentId AS PaymentId, p.Bipy_BillNo, p.Bipy_PaymentType, p.Bipy_AmountPaid, p.Bipy_ChequeStatus
  FROM gym_billingpayment p LEFT JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId
  WHERE p.Bipy_PaymentId = paymentId;
END$$

DROP PROCEDURE IF EXISTS billing_Payment_Count$$
-- The payments of a receipt of a bill (or of the whole bill when no receipt is given).
CREATE PROCEDURE billing_Payment_Count(IN tenantId INT, IN receiptid INT, IN billNo INT)
BEGIN
  SELECT p.Bipy_PaymentId AS PaymentId, l.Birl_ReceiptId AS Bire_ReceiptId, p.Bipy_PaymentType, p.Bipy_AmountPaid, p.Bipy_ChequeStatus
  FROM gym_billingpayment p JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId
  WHERE p.Bipy_BillNo = billNo AND p.Bipy_tenantId = tenantId AND (receiptid IS NULL OR l.Birl_ReceiptId = receiptid)
  ORDER BY p.Bipy_PaymentId;
END$$

DROP PROCEDURE IF EXISTS gym_billing_getBillingInfo_Invoice$$
-- The invoice's bill, member and club columns (BillingBLL.Get_InvoiceDetailsById).
CREATE PROCEDURE gym_billing_getBillingInfo_Invoice(IN BillId INT)
BEGIN
  SELECT t.tent_Timezone AS tent_timezone, b.Bill_TenantId AS Bill_TenantID, IFNULL(NULLIF(b.Bill_GeneratedNo, ''), b.Bill_No) AS BillNo,
    DATE_FORMAT(b.Bill_CreatedDate, '%Y-%m-%d %H:%i:%s') AS PurchaseDate, b.Bill_CreatedBy, u.UserName AS BillCreatedBy,
    IFNULL(ta.tent_Name, t.tent_Name) AS BillAtcenter, IFNULL(tf.tent_Name, t.tent_Name) AS Billforcenter, b.Bill_Balance AS BillBalance,
    NULL AS TermsAndCondition, NULL AS comp_imglogo, m.meco_Commonid AS Meco_CommonId, m.meco_FirstName AS Meco_FirstName, m.meco_MiddleName,
    m.meco_LastName, m.meco_EmailAddress AS EmailId, m.meco_MobileNo AS Meco_MobileNo, t.tent_Name AS HomeClub, CONCAT_WS(' ', m.meco_addressline1, m.meco_addressline2, m.meco_addressline3) AS MemberAddress,
    NULL AS meco_addrFlatno, m.meco_bldngName AS meco_addrResi_building, NULL AS meco_addrlandMark, m.meco_addrLocatoin,
    IFNULL(m.meco_addrCity, 0) AS meco_addrCity, IFNULL(m.meco_addrState, 0) AS meco_addrState, IFNULL(m.meco_addrCountry, 0) AS meco_addrCountry
  FROM gym_billing b
  JOIN tenant t ON t.tent_tenantId = b.Bill_TenantId
  LEFT JOIN tenant ta ON ta.tent_tenantId = b.Bill_AtId
  LEFT JOIN tenant tf ON tf.tent_tenantId = b.Bill_ForId
  LEFT JOIN gym_memberCommon m ON m.meco_Commonid = b.Bill_MemberCommonID
  LEFT JOIN Users u ON u.UserId = b.Bill_CreatedBy
  WHERE b.Bill_BillingID = BillId;
END$$

DROP PROCEDURE IF EXISTS gym_billing_getProductInfo$$
-- The products of a bill with their package and campaign names (NULL when sold alone).
CREATE PROCEDURE gym_billing_getProductInfo(IN billingId INT, IN tenantId INT)
BEGIN
  SELECT p.Mepi_MemberProductInfoId AS mepi_memberproductinfoid, p.Mepi_ProductID AS Prod_productid, pr.prod_name AS Prod_name,
    p.Mepi_Status AS mepi_Status, DATE_FORMAT(p.Mepi_ActivationDate, '%Y-%m-%d') AS mepi_ActivationDate,
    DATE_FORMAT(p.Mepi_ExpiryDate, '%Y-%m-%d') AS mepi_ExpiryDate, IFNULL(p.Mepi_BaseCost, 0) AS mepi_BaseCost,
    IFNULL(p.Mepi_DiscountAmount, 0) AS mepi_userDiscount, IFNULL(p.Mepi_ActualAmount, 0) AS mepi_ActualAmount,
    NULLIF(p.Mepi_packageId, 0) AS pack_packageid, pk.pack_name AS Pack_Name, NULLIF(p.Mepi_CampaignID, 0) AS Camp_CampaignId, c.Camp_Name
  FROM gym_billinglink l
  JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
  LEFT JOIN gym_product pr ON pr.prod_Id = p.Mepi_ProductID
  LEFT JOIN gym_package pk ON pk.pack_packageid = p.Mepi_packageId
  LEFT JOIN gym_campaign c ON c.Camp_CampaignId = p.Mepi_CampaignID
  WHERE l.Libi_BillingId = billingId AND l.Libi_TenantId = tenantId ORDER BY p.Mepi_MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS gym_billing_getAddtionalpaymet$$
CREATE PROCEDURE gym_billing_getAddtionalpaymet(IN billingId INT, IN tenantId INT)
BEGIN
  SELECT a.Adpy_Id, a.adpy_Name, a.adpy_Type, a.adpy_Amount, a.adpy_DiscountAmount, a.adpy_status
  FROM gym_billingadditionalpayment a WHERE a.adpy_fkBillId = billingId AND a.adpy_tenantid = tenantId ORDER BY a.Adpy_Id;
END$$

DROP PROCEDURE IF EXISTS proc_get_membership_by_billid$$
CREATE PROCEDURE proc_get_membership_by_billid(IN billingId INT, IN tenantid INT)
BEGIN
  CALL GetMembershipStatus_FromBillId(tenantid, billingId, NULL);
END$$

DROP PROCEDURE IF EXISTS getTransferDetailsByBillId$$
-- The memberships of a bill that were transferred (Mepi_Status 2).
CREATE PROCEDURE getTransferDetailsByBillId(IN tenantId INT, IN billId INT)
BEGIN
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_MemberId, p.Mepi_ProductID, p.Mepi_ActivationDate, p.Mepi_ExpiryDate, p.Mepi_Status
  FROM gym_billinglink l JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
  WHERE l.Libi_BillingId = billId AND l.Libi_TenantId = tenantId AND p.Mepi_Status = 2;
END$$

DROP PROCEDURE IF EXISTS BillTransactionHistory$$
-- The latest entries of a bill's debit/credit history (count NULL = all).
CREATE PROCEDURE BillTransactionHistory(IN billingId INT, IN `count` INT)
BEGIN
  DECLARE n INT DEFAULT IFNULL(`count`, 2147483647);
  SELECT t.BillTransactionId, t.BillId, t.ReceiptId, t.RecordId, t.Paymentmode, t.Credit, t.Debit, t.RecordType, t.Description,
    t.PaymentStatus, t.Pagename, t.CreatedDate, t.CreatedBy
  FROM gym_billtransaction t WHERE t.BillId = billingId
  ORDER BY t.BillTransactionId DESC LIMIT n;
END$$

DROP PROCEDURE IF EXISTS proc_getBillingDetailsForSms$$
-- What a bill's SMS tells the member: name, mobile, bill number, amount, paid and balance.
CREATE PROCEDURE proc_getBillingDetailsForSms(IN bill_billingId INT, IN bill_tenantId INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_FirstName AS FirstName, m.meco_LastName AS LastName, m.meco_MobileNo AS MobileNo,
    IFNULL(NULLIF(b.Bill_GeneratedNo, ''), b.Bill_No) AS BillNo, b.Bill_Amount + b.Bill_AdditionalAmount AS BillAmount,
    b.Bill_Amount + b.Bill_AdditionalAmount - b.Bill_Balance AS PaidAmount, b.Bill_Balance AS BalanceAmount, t.tent_Name AS ClubName
  FROM gym_billing b
  JOIN gym_memberCommon m ON m.meco_Commonid = b.Bill_MemberCommonID
  LEFT JOIN tenant t ON t.tent_tenantId = b.Bill_TenantId
  WHERE b.Bill_BillingID = bill_billingId AND b.Bill_TenantId = bill_tenantId;
END$$

DROP PROCEDURE IF EXISTS Proc_GetCorporateMembershipData$$
-- A corporate bill's membership line (first result) and the members it covers (second result).
CREATE PROCEDURE Proc_GetCorporateMembershipData(IN billid INT, IN tenantid INT)
BEGIN
  SELECT pr.prod_name, DATE_FORMAT(p.Mepi_ActivationDate, '%d-%b-%Y') AS mepi_activationdate, DATE_FORMAT(p.Mepi_ExpiryDate, '%d-%b-%Y') AS mepi_expirydate,
    IFNULL(p.Mepi_BaseCost, 0) AS mepi_BaseCost, IFNULL(p.Mepi_DiscountAmount, 0) AS mepi_userDiscount, IFNULL(p.Mepi_ActualAmount, 0) AS mepi_ActualAmount
  FROM gym_billinglink l
  JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
  LEFT JOIN gym_product pr ON pr.prod_Id = p.Mepi_ProductID
  WHERE l.Libi_BillingId = billid AND l.Libi_TenantId = tenantid ORDER BY p.Mepi_MemberProductInfoId LIMIT 1;
  SELECT DISTINCT m.meco_Commonid AS meco_commonid, CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName) AS MemberName, NULL AS img,
    DATE_FORMAT(p.Mepi_CreatedDate, '%d-%b-%Y') AS AddedOn
  FROM gym_billinglink l
  JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
  JOIN gym_memberCommon m ON m.meco_Commonid = p.Mepi_MemberId
  WHERE l.Libi_BillingId = billid AND l.Libi_TenantId = tenantid ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS proc_CancelBill$$
-- Cancels a bill: its memberships (status 7), receipts ('cancel') and payments, the member's
-- balance it carried and, when Cancelcontract says so, the member's contract. A bill dated in a
-- closed accounting month, or one already cancelled, is refused.
CREATE PROCEDURE proc_CancelBill(IN billingId INT, IN tenantid INT, IN userid INT, IN Comments VARCHAR(1000), IN CurrentDate VARCHAR(30),
  IN Cancelcontract VARCHAR(20), IN membercontractid INT, IN membercommonId INT)
BEGIN
  DECLARE billdate DATETIME;
  DECLARE status VARCHAR(20);
  DECLARE balance DECIMAL(18,2);
  DECLARE stamp DATETIME DEFAULT STR_TO_DATE(CurrentDate, '%d-%b-%Y %H:%i:%s');
  SELECT b.Bill_CreatedDate, b.Bill_Status, b.Bill_Balance INTO billdate, status, balance
  FROM gym_billing b WHERE b.Bill_BillingID = billingId AND b.Bill_TenantId = tenantid;
  IF EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = tenantid AND c.rcp_Month = MONTH(billdate) AND c.rcp_Year = YEAR(billdate)) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Accounting period closed for the selected invoice date.';
  END IF;
  IF LOWER(status) = 'cancelled' THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'this bill already cancelled';
  END IF;
  UPDATE gym_memberproductinfo p JOIN gym_billinglink l ON l.Libi_memberProductInfoId = p.Mepi_MemberProductInfoId
  SET p.Mepi_Status = 7 WHERE l.Libi_BillingId = billingId;
  UPDATE gym_billingreceipt r SET r.Bire_col1 = 'cancel' WHERE r.Bire_BillNo = billingId;
  UPDATE gym_billingpayment p SET p.Bipy_ChequeStatus = 'Cancelled' WHERE p.Bipy_BillNo = billingId;
  UPDATE gym_memberCommon m SET m.meco_Balance = m.meco_Balance - IFNULL(balance, 0) WHERE m.meco_Commonid = membercommonId;
  IF LOWER(IFNULL(Cancelcontract, '')) IN ('yes', 'true', '1') AND membercontractid > 0 THEN
    UPDATE gym_membercontract c SET c.Status = 'cancelled', c.CancelledDate = stamp, c.CancelledBy = userid, c.UpdatedDate = stamp
    WHERE c.MemberContractid = membercontractid;
  END IF;
  UPDATE gym_billing b SET b.Bill_Status = 'Cancelled', b.Bill_Balance = 0, b.Bill_CancelComments = Comments, b.Bill_CancelledBy = userid,
    b.Bill_CancelledDate = stamp
  WHERE b.Bill_BillingID = billingId;
END$$

DROP PROCEDURE IF EXISTS Proc_CancelFreezeoncancelbill$$
-- Cancels the freezes sold on a bill: each frozen membership gets its frozen days back off its
-- expiry and is active again. Returns the freezes cancelled.
CREATE PROCEDURE Proc_CancelFreezeoncancelbill(IN Billid INT, IN Tenantid INT, IN userid INT, IN `comment` VARCHAR(1000), IN currentDate DATETIME)
BEGIN
  UPDATE gym_memberproductinfo p JOIN MemberProduct_Freeze f ON f.MemberProductInfoId = p.Mepi_MemberProductInfoId
  SET p.Mepi_ExpiryDate = DATE_SUB(p.Mepi_ExpiryDate, INTERVAL DATEDIFF(f.FreezToDate, f.FreezFromDate) + 1 DAY),
    p.Mepi_Status = IF(p.Mepi_Status = 3, 1, p.Mepi_Status)
  WHERE f.BillId = Billid AND f.TenantId = Tenantid AND IFNULL(f.Status, '') <> 'Cancelled';
  UPDATE MemberProduct_Freeze f SET f.Status = 'Cancelled', f.Comments = `comment`, f.UpdatedBy = userid, f.UpdatedDate = currentDate
  WHERE f.BillId = Billid AND f.TenantId = Tenantid AND IFNULL(f.Status, '') <> 'Cancelled';
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_getbillcreatedbydaemon$$
-- The bill when it is an instalment bill of the member's contract.
CREATE PROCEDURE Proc_getbillcreatedbydaemon(IN Billid INT, IN TenantId INT, IN MemContractId INT, IN MemberId INT)
BEGIN
  SELECT b.Bill_BillingID, b.Bill_ContractID, b.Bill_Status, b.Bill_CreatedDate, b.Bill_Balance
  FROM gym_billing b
  WHERE b.Bill_BillingID = Billid AND b.Bill_TenantId = TenantId AND b.Bill_ContractID = MemContractId AND b.Bill_MemberCommonID = MemberId;
END$$

DROP PROCEDURE IF EXISTS Proc_CancelRecurringContract$$
-- Cancels the member's recurring contract; returns the rows changed.
CREATE PROCEDURE Proc_CancelRecurringContract(IN Billid INT, IN TenantId INT, IN MemContractId INT, IN MemberId INT)
BEGIN
  UPDATE gym_membercontract c SET c.Status = 'cancelled', c.CancelledDate = NOW(), c.UpdatedDate = NOW()
  WHERE c.MemberContractid = MemContractId AND c.MemberId = MemberId AND c.Tenantid = TenantId AND c.Status <> 'cancelled';
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_getmembercontractcontract$$
CREATE PROCEDURE proc_getmembercontractcontract(IN Membercontractid INT, IN Tenantid INT)
BEGIN
  SELECT c.* FROM gym_membercontract c WHERE c.MemberContractid = Membercontractid AND c.Tenantid = Tenantid;
END$$

DROP PROCEDURE IF EXISTS Proc_AvoidcancelreceiptofadvancepaymentcontractbyBillingid$$
-- The bill's contract (first result) and the contract's other bills dated after today (second).
CREATE PROCEDURE Proc_AvoidcancelreceiptofadvancepaymentcontractbyBillingid(IN Tenantid INT, IN memberid INT, IN Billid INT,
  IN membercontractid INT, IN Todaydate VARCHAR(30))
BEGIN
  SELECT c.* FROM gym_membercontract c WHERE c.MemberContractid = membercontractid AND c.MemberId = memberid AND c.Tenantid = Tenantid;
  SELECT b.Bill_BillingID, b.Bill_Status, b.Bill_CreatedDate FROM gym_billing b
  WHERE b.Bill_ContractID = membercontractid AND b.Bill_BillingID <> Billid AND b.Bill_CreatedDate > STR_TO_DATE(Todaydate, '%d-%b-%Y %H:%i:%s');
END$$

DROP PROCEDURE IF EXISTS Proc_setNextinstallmentdate$$
-- Moves the contract's next instalment date (the cancelled instalment's bill is left as it is).
CREATE PROCEDURE Proc_setNextinstallmentdate(IN Tenantid INT, IN memberid INT, IN Billid INT, IN receiptid VARCHAR(20), IN membercontractid INT,
  IN nextinstallmentDate DATETIME, IN cancelledby INT, IN Cancelleddate DATETIME)
BEGIN
  UPDATE gym_membercontract c SET c.NextInstallmentDate = nextinstallmentDate, c.UpdatedDate = Cancelleddate
  WHERE c.MemberContractid = membercontractid AND c.MemberId = memberid AND c.Tenantid = Tenantid;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS `Cancel single payment`$$
-- Cancels one payment of a receipt: the bill and the member owe its amount again, and the receipt
-- is cancelled once none of its payments stands. Returns the payments cancelled.
CREATE PROCEDURE `Cancel single payment`(IN billing INT, IN receiptid INT, IN paymentId INT, IN tenantid INT)
BEGIN
  DECLARE amount DECIMAL(18,2);
  DECLARE member INT;
  SELECT p.Bipy_AmountPaid INTO amount FROM gym_billingpayment p
  WHERE p.Bipy_PaymentId = paymentId AND p.Bipy_BillNo = billing AND p.Bipy_tenantId = tenantid AND IFNULL(p.Bipy_ChequeStatus, '') <> 'Cancelled';
  IF amount IS NOT NULL THEN
    UPDATE gym_billingpayment p SET p.Bipy_ChequeStatus = 'Cancelled' WHERE p.Bipy_PaymentId = paymentId;
    UPDATE gym_billing b SET b.Bill_Balance = b.Bill_Balance + amount WHERE b.Bill_BillingID = billing;
    SELECT b.Bill_MemberCommonID INTO member FROM gym_billing b WHERE b.Bill_BillingID = billing;
    UPDATE gym_memberCommon m SET m.meco_Balance = m.meco_Balance + amount WHERE m.meco_Commonid = member;
    UPDATE gym_billingreceipt r SET r.Bire_col1 = 'cancel'
    WHERE r.Bire_ReceiptId = receiptid AND NOT EXISTS (SELECT 1 FROM gym_billingreceiptlink l JOIN gym_billingpayment p ON p.Bipy_PaymentId = l.Birl_PaymentId
      WHERE l.Birl_ReceiptId = receiptid AND IFNULL(p.Bipy_ChequeStatus, '') <> 'Cancelled');
  END IF;
  SELECT IF(amount IS NULL, 0, 1);
END$$

DROP PROCEDURE IF EXISTS proc_update_gym_membercommon_balance$$
-- Adds to (credit) or takes from (debit) the member's prepaid wallet; returns the rows changed.
CREATE PROCEDURE proc_update_gym_membercommon_balance(IN meco_commonid INT, IN tenantid INT, IN tran_type VARCHAR(10), IN amount DECIMAL(18,2))
BEGIN
  UPDATE gym_memberCommon m SET m.meco_PrepaidBalance = m.meco_PrepaidBalance + IF(LOWER(tran_type) = 'debit', -amount, amount)
  WHERE m.meco_Commonid = meco_commonid;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_prepaid_deposit_amount_transaction_insert$$
-- One wallet movement written by Payment (CreatedDate as dd-MMM-yyyy HH:mm:ss text); returns its id.
CREATE PROCEDURE proc_prepaid_deposit_amount_transaction_insert(IN TenantId INT, IN MemberId INT, IN CreatedBy INT, IN ReceiptId INT, IN Amount DECIMAL(18,2),
  IN Paymentid INT, IN Paymentmode VARCHAR(50), IN status VARCHAR(20), IN trantype VARCHAR(10), IN BillId INT, IN CompanyId INT, IN CreatedDate VARCHAR(30),
  IN TranDis VARCHAR(1000), IN membercontractid DECIMAL(18,0))
BEGIN
  INSERT INTO gym_prepaiddeposittransaction (TenantId, MemberId, ReceiptId, PaymentId, BillId, PaymentType, Status, TranType, Credit, Debit, CompanyId,
    CreatedBy, CreatedDate, TranDisc, MemberContractId)
  VALUES (TenantId, MemberId, ReceiptId, Paymentid, BillId, Paymentmode, status, LOWER(trantype), IF(LOWER(trantype) = 'debit', 0, Amount),
    IF(LOWER(trantype) = 'debit', Amount, 0), CompanyId, CreatedBy, STR_TO_DATE(CreatedDate, '%d-%b-%Y %H:%i:%s'), TranDis, membercontractid);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS gym_prepaiddeposittransaction_insert$$
-- One wallet movement written by the billing classes (ClsMemberBilling.Save_Prepaid_Amount_Deposit_Transaction).
CREATE PROCEDURE gym_prepaiddeposittransaction_insert(IN TenantId INT, IN MemberId INT, IN Amount DECIMAL(18,2), IN ReceiptId INT, IN PaymentId INT,
  IN PaymentType VARCHAR(50), IN Status VARCHAR(20), IN TransactionType VARCHAR(10), IN BillingId INT, IN CompanyId INT, IN CreatedDate DATETIME,
  IN Comments VARCHAR(1000), IN MemberContractId INT)
BEGIN
  INSERT INTO gym_prepaiddeposittransaction (TenantId, MemberId, ReceiptId, PaymentId, BillId, PaymentType, Status, TranType, Credit, Debit, CompanyId,
    CreatedDate, TranDisc, MemberContractId)
  VALUES (TenantId, MemberId, ReceiptId, PaymentId, BillingId, PaymentType, Status, LOWER(TransactionType), IF(LOWER(TransactionType) = 'debit', 0, Amount),
    IF(LOWER(TransactionType) = 'debit', Amount, 0), CompanyId, CreatedDate, Comments, MemberContractId);
END$$

DROP PROCEDURE IF EXISTS Proc_PrepaidBillingInfoByBillId$$
-- What cancelling a bill does to the wallet. A bill that sold a prepaid deposit gives three results:
-- its deposits (bill_balance = what it put in the wallet), the bill with its payment, the wallet.
-- Any other bill gives four: its spends from the wallet (bill_balance = their total), the bill with
-- its prepaid payments, the wallet, the bill's receipts.
CREATE PROCEDURE Proc_PrepaidBillingInfoByBillId(IN billid INT, IN memberid INT, IN tenantid INT)
BEGIN
  IF EXISTS (SELECT 1 FROM gym_billingadditionalpayment a WHERE a.adpy_fkBillId = billid AND LOWER(a.adpy_Name) = 'prepaid deposit amount') THEN
    SELECT t.Credit AS credit, t.PaymentId, t.TranDisc, t.ReceiptId AS Bire_ReceiptId,
      (SELECT SUM(x.Credit) FROM gym_prepaiddeposittransaction x WHERE x.BillId = billid AND x.TranType = 'credit') AS bill_balance
    FROM gym_prepaiddeposittransaction t WHERE t.BillId = billid AND t.MemberId = memberid AND t.TranType = 'credit' ORDER BY t.pdt_Id;
    SELECT b.Bill_Status, a.adpy_Name AS adpy_name, p.Bipy_PaymentType, p.Bipy_ChequeStatus, l.Birl_ReceiptId AS Bire_ReceiptId
    FROM gym_billing b
    JOIN gym_billingadditionalpayment a ON a.adpy_fkBillId = b.Bill_BillingID
    JOIN gym_billingpayment p ON p.Bipy_BillNo = b.Bill_BillingID
    LEFT JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId
    WHERE b.Bill_BillingID = billid;
    SELECT m.meco_PrepaidBalance AS Balance FROM gym_memberCommon m WHERE m.meco_Commonid = memberid;
  ELSE
    SELECT t.Debit AS debit, t.PaymentId, t.TranDisc, t.ReceiptId AS Bire_ReceiptId,
      (SELECT SUM(x.Debit) FROM gym_prepaiddeposittransaction x WHERE x.BillId = billid AND x.TranType = 'debit') AS bill_balance
    FROM gym_prepaiddeposittransaction t WHERE t.BillId = billid AND t.MemberId = memberid AND t.TranType = 'debit' ORDER BY t.pdt_Id;
    SELECT b.Bill_Status AS bill_status, r.Bire_col1 AS bire_col1, p.Bipy_PaymentType, r.Bire_ReceiptId
    FROM gym_billing b
    JOIN gym_billingpayment p ON p.Bipy_BillNo = b.Bill_BillingID
    JOIN gym_billingreceiptlink l ON l.Birl_PaymentId = p.Bipy_PaymentId
    JOIN gym_billingreceipt r ON r.Bire_ReceiptId = l.Birl_ReceiptId
    WHERE b.Bill_BillingID = billid AND LOWER(p.Bipy_PaymentType) = 'prepaid';
    SELECT m.meco_PrepaidBalance AS Balance FROM gym_memberCommon m WHERE m.meco_Commonid = memberid;
    SELECT r.Bire_ReceiptId, r.Bire_col1 FROM gym_billingreceipt r WHERE r.Bire_BillNo = billid;
  END IF;
END$$

DROP PROCEDURE IF EXISTS Proc_Billing_ClubAccess$$
-- Whether the user may work on the bill (first column: 1 when the bill is of the user's club or the
-- user has an access template at the bill's club) and whether that club is open (second: 1).
CREATE PROCEDURE Proc_Billing_ClubAccess(IN billind INT, IN Tenantid INT, IN Userid INT)
BEGIN
  SELECT IF(b.Bill_TenantId = Tenantid OR EXISTS (SELECT 1 FROM UserAccessTemplate u WHERE u.UserId = Userid AND u.TenantId = b.Bill_TenantId), 1, 0) AS HasAccess,
    IF(t.tent_tenantId IS NULL, 0, 1) AS IsActive
  FROM gym_billing b LEFT JOIN tenant t ON t.tent_tenantId = b.Bill_TenantId
  WHERE b.Bill_BillingID = billind;
END$$

DROP PROCEDURE IF EXISTS Billing_PaymentInfo_ByBillingId$$
-- A bill of the member with what is left to pay on it (Balance).
CREATE PROCEDURE Billing_PaymentInfo_ByBillingId(IN tenantid INT, IN memberId INT, IN bill_id INT)
BEGIN
  SELECT b.Bill_BillingID, IFNULL(NULLIF(b.Bill_GeneratedNo, ''), b.Bill_No) AS BillNo, b.Bill_Amount + b.Bill_AdditionalAmount AS BillAmount,
    b.Bill_Balance AS Balance, b.Bill_Status, b.Bill_CreatedDate
  FROM gym_billing b WHERE b.Bill_BillingID = bill_id AND b.Bill_MemberCommonID = memberId;
END$$

DROP PROCEDURE IF EXISTS proc_billingReceipt_WriteOff_insert$$
CREATE PROCEDURE proc_billingReceipt_WriteOff_insert(IN Amt DECIMAL(18,2), IN Billingid INT, IN Tenantid INT, IN memberid INT, IN Status VARCHAR(20),
  IN WriteOffCreationReason VARCHAR(500), IN CreatedBy INT, IN CreatedDate DATETIME, IN WriteOffComment VARCHAR(1000))
BEGIN
  INSERT INTO All_billingReceipt_WriteOff (Amt, Billingid, Tenantid, memberid, Status, WriteOffCreationReason, CreatedBy, CreatedDate, WriteOffComment)
  VALUES (Amt, Billingid, Tenantid, memberid, Status, WriteOffCreationReason, CreatedBy, CreatedDate, WriteOffComment);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_BillingReceipt_WriteOff_Getall$$
-- The write-offs of a tenant, of a bill or the one given (a NULL or empty filter takes all).
CREATE PROCEDURE Proc_BillingReceipt_WriteOff_Getall(IN id VARCHAR(20), IN billid VARCHAR(20), IN tenantid VARCHAR(20))
BEGIN
  SELECT w.* FROM All_billingReceipt_WriteOff w
  WHERE (IFNULL(id, '') = '' OR w.ID = id) AND (IFNULL(billid, '') = '' OR w.Billingid = billid) AND (IFNULL(tenantid, '') = '' OR w.Tenantid = tenantid)
  ORDER BY w.ID;
END$$

DROP PROCEDURE IF EXISTS proc_billingReceipt_WriteOff_update$$
-- Cancels (or re-allows) a write-off (UpdatedDate as dd-MMM-yyyy text).
CREATE PROCEDURE proc_billingReceipt_WriteOff_update(IN ID INT, IN Tenantid INT, IN Status VARCHAR(20), IN WriteOffCancellationReason VARCHAR(500),
  IN UpdatedBy INT, IN UpdatedDate VARCHAR(30))
BEGIN
  UPDATE All_billingReceipt_WriteOff w SET w.Status = Status, w.WriteOffCancellationReason = WriteOffCancellationReason, w.UpdatedBy = UpdatedBy,
    w.UpdatedDate = STR_TO_DATE(UpdatedDate, '%d-%b-%Y')
  WHERE w.ID = ID AND w.Tenantid = Tenantid;
END$$

DROP PROCEDURE IF EXISTS GetNextNumberForBills$$
-- The next bill number of the tenant, read inside the bill's transaction: in the financial year that
-- starts on `date` (regular format) or, with no `date`, in the month of FormatStartdate (extended
-- format, whose numbers carry the month).
CREATE PROCEDURE GetNextNumberForBills(IN FormatStartdate DATETIME, IN `date` DATETIME, IN tenantid INT, IN `Type` TINYINT, IN clubid INT)
BEGIN
  DECLARE fromdate DATETIME DEFAULT IFNULL(`date`, DATE_FORMAT(FormatStartdate, '%Y-%m-01'));
  DECLARE todate DATETIME DEFAULT IF(`date` IS NULL, DATE_ADD(fromdate, INTERVAL 1 MONTH), DATE_ADD(fromdate, INTERVAL 1 YEAR));
  SELECT COUNT(*) + 1 AS NextNumber FROM gym_billing b WHERE b.Bill_TenantId = tenantid AND b.Bill_CreatedDate >= fromdate AND b.Bill_CreatedDate < todate;
END$$

DROP PROCEDURE IF EXISTS GetNextNumberForPayments$$
-- The next receipt number (as GetNextNumberForBills).
CREATE PROCEDURE GetNextNumberForPayments(IN FormatStartdate DATETIME, IN `date` DATETIME, IN tenantid INT, IN `Type` TINYINT, IN clubid INT)
BEGIN
  DECLARE fromdate DATETIME DEFAULT IFNULL(`date`, DATE_FORMAT(FormatStartdate, '%Y-%m-01'));
  DECLARE todate DATETIME DEFAULT IF(`date` IS NULL, DATE_ADD(fromdate, INTERVAL 1 MONTH), DATE_ADD(fromdate, INTERVAL 1 YEAR));
  SELECT COUNT(*) + 1 AS NextNumber FROM gym_billingreceipt r WHERE r.Bire_TenantId = tenantid AND r.Bire_ReceiptDate >= fromdate AND r.Bire_ReceiptDate < todate;
END$$

DROP PROCEDURE IF EXISTS GetNextNumberForReceiptLink$$
-- The next payment (receipt line) number (as GetNextNumberForBills).
CREATE PROCEDURE GetNextNumberForReceiptLink(IN FormatStartdate DATETIME, IN `date` DATETIME, IN tenantid INT, IN `Type` TINYINT, IN clubid INT)
BEGIN
  DECLARE fromdate DATETIME DEFAULT IFNULL(`date`, DATE_FORMAT(FormatStartdate, '%Y-%m-01'));
  DECLARE todate DATETIME DEFAULT IF(`date` IS NULL, DATE_ADD(fromdate, INTERVAL 1 MONTH), DATE_ADD(fromdate, INTERVAL 1 YEAR));
  SELECT COUNT(*) + 1 AS NextNumber FROM gym_billingpayment p JOIN gym_billing b ON b.Bill_BillingID = p.Bipy_BillNo
  WHERE p.Bipy_tenantId = tenantid AND b.Bill_CreatedDate >= fromdate AND b.Bill_CreatedDate < todate;
END$$

DROP PROCEDURE IF EXISTS UpdateGroupInfoContract$$
-- Records the contract group a bill's contract was sold to.
CREATE PROCEDURE UpdateGroupInfoContract(IN BillingId INT, IN GroupName VARCHAR(200), IN GroupGuid VARCHAR(100), IN MemberIds VARCHAR(1000), IN ContractId INT,
  IN MemberId INT, IN UserId INT, IN `JSON` LONGTEXT, IN TenantId INT, IN MemberContractId INT)
BEGIN
  INSERT INTO gym_contractgroup (TenantId, BillingId, GroupName, GroupGuid, MemberIds, ContractId, MemberId, MemberContractId, JSON, CreatedBy, CreatedDate)
  VALUES (TenantId, BillingId, GroupName, GroupGuid, MemberIds, ContractId, MemberId, MemberContractId, `JSON`, UserId, NOW());
END$$

DROP PROCEDURE IF EXISTS CheckDuplicateContractGroupName$$
-- How many of the club's contract groups carry the name (as given or with a number after it).
CREATE PROCEDURE CheckDuplicateContractGroupName(IN CenterID INT, IN ContractGroupName VARCHAR(200))
BEGIN
  SELECT COUNT(*) FROM gym_contractgroup g
  WHERE g.TenantId = CenterID AND (g.GroupName = ContractGroupName OR (LEFT(g.GroupName, CHAR_LENGTH(ContractGroupName)) = ContractGroupName
    AND SUBSTRING(g.GroupName, CHAR_LENGTH(ContractGroupName) + 1) REGEXP '^[0-9]+$'));
END$$

DROP PROCEDURE IF EXISTS Proc_ErrorLog_Insert_New$$
-- An error the offline till reports while syncing (OfflineBillingBLL.Log_SyncError), in the business layer's error log.
CREATE PROCEDURE Proc_ErrorLog_Insert_New(IN ErrorExeption LONGTEXT, IN ErrorURL VARCHAR(1000), IN ErrorDate DATETIME, IN TenantId VARCHAR(50),
  IN Utility VARCHAR(500), IN TenantIdName VARCHAR(200), IN CreatedBy VARCHAR(50), IN CreatedByName VARCHAR(200),
  IN CompanyId VARCHAR(50), IN CompanyName VARCHAR(200), IN CenterDate VARCHAR(50), IN DataDetails LONGTEXT)
BEGIN
  CALL ErrorLog_Insert(ErrorExeption, ErrorURL, ErrorDate, TenantId, Utility, TenantIdName, CreatedBy, CreatedByName, CompanyId, CompanyName, CenterDate, DataDetails);
END$$

DROP PROCEDURE IF EXISTS Proc_RecurringBilling_Member_GetAll$$
-- The members' active contracts (of the contract given, all when 0) whose next instalment falls due
-- within Days and is not billed yet: one row per instalment to bill, its membership running a month.
CREATE PROCEDURE Proc_RecurringBilling_Member_GetAll(IN Days INT, IN TenantId INT, IN ContractId INT)
BEGIN
  SELECT c.Tenantid AS TenantId, c.Contractid AS ContractId, c.MemberContractid AS MemberContractId, c.MemberId,
    c.NextInstallmentDate AS PurchaseDate, c.NextInstallmentDate AS ActivationDate,
    DATE_SUB(DATE_ADD(c.NextInstallmentDate, INTERVAL 1 MONTH), INTERVAL 1 DAY) AS ExpiryDate, c.Member_TokenId AS TokenNo, NOW() AS CreatedDate,
    c.NextInstallmentDate, 0 AS BillCreated, 0 AS BillId, 0 AS ReceiptId, 0 AS PaymentId, 0 AS UserId, t.tent_CompanyId AS CompanyId,
    c.NextInstallmentDate AS EffectiveDate
  FROM gym_membercontract c LEFT JOIN tenant t ON t.tent_tenantId = c.Tenantid
  WHERE c.Tenantid = TenantId AND (IFNULL(ContractId, 0) = 0 OR c.Contractid = ContractId) AND c.Status = 'active'
    AND c.NextInstallmentDate <= DATE_ADD(CURDATE(), INTERVAL Days DAY) AND (c.ContractEndDate IS NULL OR c.NextInstallmentDate <= c.ContractEndDate)
    AND NOT EXISTS (SELECT 1 FROM gym_recurringbillingmembers r WHERE r.MemberContractId = c.MemberContractid AND r.EffectiveDate = c.NextInstallmentDate AND r.BillCreated = 1)
  ORDER BY c.MemberContractid;
END$$

DROP PROCEDURE IF EXISTS GetNextBillingCycleAvialableslot$$
-- The next instalment falls on the day after the billed period.
CREATE PROCEDURE GetNextBillingCycleAvialableslot(IN membercontractid INT, IN memberid INT, IN tenantid INT, IN FromDate DATE, IN ToDate DATE)
BEGIN
  SELECT DATE_ADD(ToDate, INTERVAL 1 DAY) AS Avialableslot;
END$$

DROP PROCEDURE IF EXISTS Proc_MemberProductInfo_Insert_ForContract$$
-- The contract's recurring memberships (those of its latest instalment) again for the new period;
-- returns the new ones.
CREATE PROCEDURE Proc_MemberProductInfo_Insert_ForContract(IN Mepi_Status INT, IN Mepi_ActivationDate DATETIME, IN Mepi_ExpiryDate DATETIME,
  IN Mepi_GroupPaymentId VARCHAR(50), IN Mepi_GUID VARCHAR(50), IN Mepi_Column7 VARCHAR(20), IN Mepi_tenantId INT, IN ContractId INT, IN MemberId INT,
  IN CreatedDate DATETIME, IN `comment` VARCHAR(1000))
BEGIN
  INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_packageId, Mepi_CampaignID, Mepi_GroupPaymentId, Mepi_BaseCost,
    Mepi_DiscountAmount, Mepi_ActualAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession, Mepi_ProdValidDays,
    Mepi_CreatedDate, Mepi_IsRecurring, Mepi_MemberContractId, Mepi_GUID, Mepi_Column7, Mepi_Comments)
  SELECT Mepi_tenantId, p.Mepi_MemberId, p.Mepi_ProductID, p.Mepi_packageId, p.Mepi_CampaignID, Mepi_GroupPaymentId, p.Mepi_BaseCost,
    p.Mepi_DiscountAmount, p.Mepi_ActualAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, p.Mepi_ProdType, p.Mepi_NoOfSession,
    DATEDIFF(Mepi_ExpiryDate, Mepi_ActivationDate) + 1, CreatedDate, 1, ContractId, Mepi_GUID, Mepi_Column7, `comment`
  FROM gym_memberproductinfo p
  WHERE p.Mepi_MemberContractId = ContractId AND p.Mepi_MemberId = MemberId AND p.Mepi_IsRecurring = 1
    AND p.Mepi_ActivationDate = (SELECT MAX(x.Mepi_ActivationDate) FROM gym_memberproductinfo x WHERE x.Mepi_MemberContractId = ContractId AND x.Mepi_IsRecurring = 1);
  SELECT p.Mepi_MemberProductInfoId AS MemberProductInfoId FROM gym_memberproductinfo p WHERE p.Mepi_GUID = Mepi_GUID ORDER BY p.Mepi_MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_Billing_Insert_ForContract$$
-- An instalment bill of the member's contract (Bill_Col2 its amount, else what its memberships of the
-- group cost); returns its id.
CREATE PROCEDURE Proc_Billing_Insert_ForContract(IN Bill_Status VARCHAR(20), IN Bill_GroupId VARCHAR(50), IN tenantId INT, IN ContractId INT, IN MemberId INT,
  IN Bill_Col1 VARCHAR(20), IN Bill_Col2 VARCHAR(30), IN Bill_Col11 VARCHAR(50), IN Bill_Col12 VARCHAR(50), IN CreatedDate DATETIME)
BEGIN
  DECLARE amount DECIMAL(18,2) DEFAULT IFNULL(CAST(NULLIF(Bill_Col2, '') AS DECIMAL(18,2)),
    (SELECT IFNULL(SUM(p.Mepi_ActualAmount), 0) FROM gym_memberproductinfo p WHERE p.Mepi_GroupPaymentId = Bill_GroupId AND p.Mepi_MemberId = MemberId));
  INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_BillMemberName, Bill_Status, Bill_GroupId, Bill_CreatedDate, Bill_Date, Bill_Amount,
    Bill_Balance, Bill_No, Bill_GeneratedNo, Bill_ContractID)
  SELECT tenantId, MemberId, CONCAT_WS(' ', m.meco_FirstName, m.meco_LastName), Bill_Status, Bill_GroupId, CreatedDate, Bill_Col1, amount, amount,
    Bill_Col11, Bill_Col12, ContractId
  FROM gym_memberCommon m WHERE m.meco_Commonid = MemberId;
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_LinkBilling_Insert_ForContract$$
CREATE PROCEDURE Proc_LinkBilling_Insert_ForContract(IN tenantId INT, IN MemberProductInfo INT, IN BillingId INT)
BEGIN
  CALL gym_billingLink_insert(tenantId, MemberProductInfo, BillingId);
END$$

DROP PROCEDURE IF EXISTS Proc_BillingReceipt_Insert_ForContract$$
CREATE PROCEDURE Proc_BillingReceipt_Insert_ForContract(IN TenantId INT, IN BillingId INT, IN CreatedDate DATETIME, IN ReceiptNo VARCHAR(50),
  IN ReceiptGeneratedNo VARCHAR(50), IN ContractId INT, IN MemberId INT)
BEGIN
  INSERT INTO gym_billingreceipt (Bire_TenantId, Bire_BillNo, Bire_CreatedDate, Bire_ReceiptDate, Bire_ReceiptNo, Bire_GeneratedNo)
  VALUES (TenantId, BillingId, CreatedDate, CreatedDate, ReceiptNo, ReceiptGeneratedNo);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_BillingPayment_Insert_ForContract$$
-- The instalment's payment, taken on the member's recurring token (CreatedDate as dd-MMM-yyyy): what
-- is left on the bill is paid; returns the payment's id.
CREATE PROCEDURE Proc_BillingPayment_Insert_ForContract(IN CreatedDate VARCHAR(20), IN PaymentNo VARCHAR(50), IN PaymentGeneratedNo VARCHAR(50),
  IN ContractId INT, IN MemberId INT, IN TokenNo VARCHAR(100), IN BillNo INT)
BEGIN
  DECLARE paymentid INT;
  INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType, Bipy_ChequeNo, Bipy_ChequeDate, Bipy_ChequeStatus, Bipy_ReceiptNo, Bipy_AppliedDate)
  SELECT b.Bill_TenantId, BillNo, b.Bill_Balance, 'cc recurring', TokenNo, CreatedDate, 'Cleared', PaymentNo, STR_TO_DATE(CreatedDate, '%d-%b-%Y')
  FROM gym_billing b WHERE b.Bill_BillingID = BillNo;
  SET paymentid = LAST_INSERT_ID();
  UPDATE gym_billing b SET b.Bill_Balance = 0 WHERE b.Bill_BillingID = BillNo;
  SELECT paymentid;
END$$

DROP PROCEDURE IF EXISTS Proc_BillingReceiptLink_Insert_ForContract$$
CREATE PROCEDURE Proc_BillingReceiptLink_Insert_ForContract(IN ReceiptId INT, IN BillingId INT, IN PaymentId INT, IN MemberId INT, IN ContractId INT)
BEGIN
  INSERT INTO gym_billingreceiptlink (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId)
  SELECT b.Bill_TenantId, ReceiptId, BillingId, PaymentId FROM gym_billing b WHERE b.Bill_BillingID = BillingId;
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_ReceiptAdditionalPayment_Insert_ForContract$$
-- Ties the instalment bill's extra charges to its receipt date; returns how many.
CREATE PROCEDURE Proc_ReceiptAdditionalPayment_Insert_ForContract(IN MemberId INT, IN ContractId INT, IN BillingId INT, IN ReceiptId INT, IN PaymentId INT,
  IN CreatedDate DATETIME)
BEGIN
  UPDATE gym_billingadditionalpayment a SET a.adpy_PurchaseDate = IFNULL(a.adpy_PurchaseDate, CreatedDate) WHERE a.adpy_fkBillId = BillingId;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_AdditionalPayment_Insert_ForContract_New$$
-- The contract's recurring extra charges of the group (none are kept apart from their bills: 0).
CREATE PROCEDURE Proc_AdditionalPayment_Insert_ForContract_New(IN MemberProductGroupID VARCHAR(50), IN MemberCommonID INT, IN BillNo INT)
BEGIN
  SELECT COUNT(*) FROM gym_billingadditionalpayment a WHERE a.adpy_fkBillId = BillNo;
END$$

DROP PROCEDURE IF EXISTS UpdateMemerProductInfo_ForMemberType$$
-- The bill's memberships take the member's membership type.
CREATE PROCEDURE UpdateMemerProductInfo_ForMemberType(IN MemberId INT, IN BillingId INT, IN TenantId INT)
BEGIN
  UPDATE gym_memberproductinfo p JOIN gym_billinglink l ON l.Libi_memberProductInfoId = p.Mepi_MemberProductInfoId
  JOIN gym_memberCommon m ON m.meco_Commonid = MemberId
  SET p.Mepi_GroupTypeId = m.meco_MembershipType WHERE l.Libi_BillingId = BillingId;
END$$

DROP PROCEDURE IF EXISTS Proc_RecurringBillingMembers_Insert$$
-- The instalments billed by a run (JSON rows); each contract's next instalment moves on.
CREATE PROCEDURE Proc_RecurringBillingMembers_Insert(IN p_tvpRecurringBillingMembers LONGTEXT)
BEGIN
  INSERT INTO gym_recurringbillingmembers (TenantId, ContractId, MemberContractId, MemberId, BillCreated, BillId, ReceiptId, PaymentId, EffectiveDate,
    NextInstallmentDate, CreatedDate)
  SELECT j.TenantId, j.ContractId, j.MemberContractId, j.MemberId, IF(LOWER(j.BillCreated) IN ('true', '1'), 1, 0), j.BillId, j.ReceiptId, j.PaymentId,
    j.EffectiveDate, j.NextInstallmentDate, j.CreatedDate
  FROM JSON_TABLE(p_tvpRecurringBillingMembers, '$[*]' COLUMNS (TenantId INT PATH '$.TenantId', ContractId INT PATH '$.ContractId',
    MemberContractId INT PATH '$.MemberContractId', MemberId INT PATH '$.MemberId', BillCreated VARCHAR(10) PATH '$.BillCreated',
    BillId INT PATH '$.BillId', ReceiptId INT PATH '$.ReceiptId', PaymentId INT PATH '$.PaymentId', EffectiveDate DATETIME PATH '$.EffectiveDate',
    NextInstallmentDate DATETIME PATH '$.NextInstallmentDate', CreatedDate DATETIME PATH '$.CreatedDate')) j;
  UPDATE gym_membercontract c JOIN JSON_TABLE(p_tvpRecurringBillingMembers, '$[*]' COLUMNS (MemberContractId INT PATH '$.MemberContractId',
    NextInstallmentDate DATETIME PATH '$.NextInstallmentDate')) j ON j.MemberContractId = c.MemberContractid
  SET c.NextInstallmentDate = j.NextInstallmentDate;
END$$

DROP PROCEDURE IF EXISTS Proc_Updatememberproductinfostatus$$
-- Activates the memberships of a bill (an advance contract payment stores them inactive), over the
-- period given when there is one.
CREATE PROCEDURE Proc_Updatememberproductinfostatus(IN Memberid INT, IN billid INT, IN CurrentDate DATETIME, IN Changedby INT, IN membercontractid INT,
  IN FromDate DATETIME, IN ToDate DATETIME, IN Tenantid INT, IN receiptid INT, IN `comment` VARCHAR(1000))
BEGIN
  UPDATE gym_memberproductinfo p JOIN gym_billinglink l ON l.Libi_memberProductInfoId = p.Mepi_MemberProductInfoId
  SET p.Mepi_Status = 1, p.Mepi_ActivationDate = IFNULL(FromDate, p.Mepi_ActivationDate), p.Mepi_ExpiryDate = IFNULL(ToDate, p.Mepi_ExpiryDate),
    p.Mepi_Comments = IFNULL(NULLIF(`comment`, ''), p.Mepi_Comments)
  WHERE l.Libi_BillingId = billid AND p.Mepi_MemberId = Memberid AND p.Mepi_Status = 0;
  CALL FunUpdateMemberStatus(Memberid);
END$$

DROP PROCEDURE IF EXISTS Proc_MemberContract_Insert_New$$
-- The member's new contract of a contract master (active; CreatedDate as dd-MMM-yyyy HH:mm:ss) with the
-- master's price, instalment count and terms; returns it with the master's instalment settings.
CREATE PROCEDURE Proc_MemberContract_Insert_New(IN Contractid INT, IN MemberId INT, IN ContractStartDate DATETIME, IN ContractEndDate DATETIME,
  IN CreatedBy INT, IN CreatedDate VARCHAR(30), IN Member_TokenId INT, IN NextInstallmentDate DATETIME)
BEGIN
  DECLARE id INT;
  INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, Status, ContractStartDate, ContractEndDate, Member_TokenId, NextInstallmentDate,
    CreatedBy, CreatedDate, TotalOccurance, ContractPrice, AfterContractOption, RenewalMasterContractId, AdjusementType, AdjustPriceOption,
    AdjustPriceValue, TerminateOnline, ProductType)
  SELECT Contractid, m.meco_tenantId, MemberId, 'active', ContractStartDate, ContractEndDate, Member_TokenId, NextInstallmentDate, CreatedBy,
    STR_TO_DATE(CreatedDate, '%d-%b-%Y %H:%i:%s'), c.Occurance, c.ContractPrice, c.AfterContractOption, c.RenewalContractId, c.AdjusementType,
    c.AdjustPriceOption, c.AdjustPriceValue, c.TerminateOnline, c.TenantProductTypeID
  FROM gym_memberCommon m LEFT JOIN gym_contractmaster c ON c.ContractID = Contractid WHERE m.meco_Commonid = MemberId;
  SET id = LAST_INSERT_ID();
  SELECT id AS MemberContractId, IFNULL(c.Min_Installment_No, 1) AS Min_Installment_No, IFNULL(c.PercentageOf_Days_ForInstallment, 0) AS PercentageOf_Days_ForInstallment
  FROM (SELECT 1) x LEFT JOIN gym_contractmaster c ON c.ContractID = Contractid;
END$$

DROP PROCEDURE IF EXISTS Proc_MemberContract_Insert$$
-- The member's contract with all its terms (CreatedDate/UpdatedDate as dd-MMM-yyyy HH:mm:ss); returns its id.
CREATE PROCEDURE Proc_MemberContract_Insert(IN Contractid INT, IN Tenantid INT, IN ProductId INT, IN MemberId INT, IN Status VARCHAR(50),
  IN TotalOccurance INT, IN CommittedOccurance INT, IN ContractPrice VARCHAR(30), IN AfterContractOption VARCHAR(50), IN RenewalContractId INT,
  IN AdjusementType VARCHAR(50), IN AdjustPriceOption VARCHAR(50), IN AdjustPriceValue DECIMAL(18,2), IN ContractStartDate DATETIME, IN ContractEndDate DATETIME,
  IN TerminateOnline SMALLINT, IN CreatedBy INT, IN CreatedDate VARCHAR(30), IN UpdatedBy INT, IN UpdatedDate VARCHAR(30), IN Member_TokenId INT,
  IN ProductType VARCHAR(50), IN MasterContractId INT, IN RenewalMasterContractId INT)
BEGIN
  INSERT INTO gym_membercontract (Contractid, Tenantid, ProductId, MemberId, Status, TotalOccurance, CommittedOccurance, ContractPrice, AfterContractOption,
    RenewalContractId, AdjusementType, AdjustPriceOption, AdjustPriceValue, ContractStartDate, ContractEndDate, TerminateOnline, CreatedBy, CreatedDate,
    UpdatedBy, UpdatedDate, Member_TokenId, ProductType, MasterContractId, RenewalMasterContractId, NextInstallmentDate)
  VALUES (Contractid, Tenantid, ProductId, MemberId, IFNULL(NULLIF(Status, ''), 'active'), TotalOccurance, CommittedOccurance, CAST(NULLIF(ContractPrice, '') AS DECIMAL(18,2)),
    AfterContractOption, RenewalContractId, AdjusementType, AdjustPriceOption, AdjustPriceValue, ContractStartDate, ContractEndDate, TerminateOnline, CreatedBy,
    STR_TO_DATE(CreatedDate, '%d-%b-%Y %H:%i:%s'), UpdatedBy, STR_TO_DATE(UpdatedDate, '%d-%b-%Y %H:%i:%s'), Member_TokenId, ProductType, MasterContractId,
    RenewalMasterContractId, ContractStartDate);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_MemberContract_Delete$$
-- Takes back a contract whose first bill failed.
CREATE PROCEDURE Proc_MemberContract_Delete(IN MemberContractId INT, IN MemberId INT)
BEGIN
  DELETE c FROM gym_membercontract c WHERE c.MemberContractid = MemberContractId AND c.MemberId = MemberId;
END$$

DROP PROCEDURE IF EXISTS proc_contract_update$$
-- A contract's first bill: its membership and bill belong to the contract, whose instalment is the
-- recurring amount, due a month after the membership starts.
CREATE PROCEDURE proc_contract_update(IN ContractId INT, IN BillingId INT, IN MemberProductInfoId INT, IN RecurringAmt DECIMAL(18,2))
BEGIN
  UPDATE gym_memberproductinfo p SET p.Mepi_MemberContractId = ContractId WHERE p.Mepi_MemberProductInfoId = MemberProductInfoId;
  UPDATE gym_billing b SET b.Bill_ContractID = ContractId WHERE b.Bill_BillingID = BillingId;
  UPDATE gym_membercontract c JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = MemberProductInfoId
  SET c.NextInstallmentAmt = RecurringAmt, c.NextInstallmentDate = DATE_ADD(p.Mepi_ActivationDate, INTERVAL 1 MONTH), c.ProductId = IFNULL(c.ProductId, p.Mepi_ProductID)
  WHERE c.MemberContractid = ContractId;
END$$

DROP PROCEDURE IF EXISTS Proc_MemberProductInfo_Update$$
-- Marks a bill's memberships recurring with their monthly price (JSON rows).
CREATE PROCEDURE Proc_MemberProductInfo_Update(IN p_tvpMemberProductInfo LONGTEXT)
BEGIN
  UPDATE gym_memberproductinfo p JOIN JSON_TABLE(p_tvpMemberProductInfo, '$[*]' COLUMNS (id INT PATH '$.Mepi_MemberProductInfoId',
    recurring VARCHAR(10) PATH '$.Mepi_IsRecurring', price VARCHAR(30) PATH '$.Mepi_RecurringPrice')) j ON j.id = p.Mepi_MemberProductInfoId
  SET p.Mepi_IsRecurring = IF(LOWER(j.recurring) IN ('true', '1'), 1, 0), p.Mepi_RecurringPrice = CAST(NULLIF(j.price, '') AS DECIMAL(18,2));
END$$

DROP PROCEDURE IF EXISTS Update_Member_FromMembershipRecord$$
CREATE PROCEDURE Update_Member_FromMembershipRecord(IN MemberId INT, IN TenantId INT)
BEGIN
  CALL FunUpdateMemberStatus(MemberId);
END$$

DROP PROCEDURE IF EXISTS Proc_Renew_Contract$$
-- Renews the member's latest contract from ContractStartDate for as long as it ran; returns the new one.
CREATE PROCEDURE Proc_Renew_Contract(IN MemberId INT, IN ContractStartDate DATETIME, IN CreatedDate DATETIME, IN tenantId INT)
BEGIN
  DECLARE id INT;
  INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, ProductId, Status, TotalOccurance, CommittedOccurance, ContractPrice, ContractStartDate,
    ContractEndDate, Member_TokenId, NextInstallmentDate, NextInstallmentAmt, ProductType, RenewalContractId, CreatedDate)
  SELECT c.Contractid, c.Tenantid, c.MemberId, c.ProductId, 'active', c.TotalOccurance, c.CommittedOccurance, c.ContractPrice, ContractStartDate,
    DATE_ADD(ContractStartDate, INTERVAL DATEDIFF(c.ContractEndDate, c.ContractStartDate) DAY), c.Member_TokenId, ContractStartDate, c.NextInstallmentAmt,
    c.ProductType, c.MemberContractid, CreatedDate
  FROM gym_membercontract c WHERE c.MemberId = MemberId AND c.Tenantid = tenantId ORDER BY c.MemberContractid DESC LIMIT 1;
  SET id = LAST_INSERT_ID();
  UPDATE gym_membercontract c SET c.Status = 'renewed' WHERE c.MemberContractid = (SELECT r.RenewalContractId FROM (SELECT x.RenewalContractId FROM gym_membercontract x WHERE x.MemberContractid = id) r);
  SELECT c.* FROM gym_membercontract c WHERE c.MemberContractid = id;
END$$

DROP PROCEDURE IF EXISTS UpdateContractDatainContractGroup_Member$$
-- The member's contract joins its contract group (by the group's guid).
CREATE PROCEDURE UpdateContractDatainContractGroup_Member(IN BillingId INT, IN ContractGroupGuid VARCHAR(100), IN MemberId INT, IN MemberContractId INT)
BEGIN
  UPDATE gym_membercontract c SET c.contractgroupguid = NULLIF(ContractGroupGuid, '') WHERE c.MemberContractid = MemberContractId AND c.MemberId = MemberId;
END$$

DROP PROCEDURE IF EXISTS Proc_UpdateDeclinesuccesscontract$$
-- The contract instalment of the bill is paid after all (its receipt given); returns how many.
CREATE PROCEDURE Proc_UpdateDeclinesuccesscontract(IN memberid INT, IN tenantid INT, IN Billid INT, IN MemberContractId INT, IN Receiptid INT,
  IN installmentdate DATETIME)
BEGIN
  UPDATE gym_recurringbillingmembers r SET r.PaymentStatus = 'success', r.ReceiptId = Receiptid
  WHERE r.BillId = Billid AND r.MemberContractId = MemberContractId AND r.MemberId = memberid;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_FreezedContractPayment_Member_GetAll$$
-- The unpaid instalment bills of frozen contracts (of the contract master given, all when 0), each to
-- be paid on the member's recurring token.
CREATE PROCEDURE Proc_FreezedContractPayment_Member_GetAll(IN TenantId INT, IN ContractId INT)
BEGIN
  SELECT b.Bill_BillingID AS BillNo, c.MemberId, b.Bill_Balance AS Amount, c.Member_TokenId AS TokenNo, DATE_FORMAT(CURDATE(), '%d-%b-%Y') AS PurchaseDate,
    c.Tenantid AS TenantId, c.Contractid AS ContractId, c.MemberContractid AS MemberContractId, b.Bill_CreatedDate AS ActivationDate,
    b.Bill_CreatedDate AS ExpiryDate, NOW() AS CreatedDate, c.NextInstallmentDate, b.Bill_CreatedDate AS EffectiveDate, 0 AS BillCreated, 0 AS BillId,
    0 AS UserId, t.tent_CompanyId AS CompanyId, CAST('' AS CHAR(500)) AS Message
  FROM gym_membercontract c
  JOIN gym_billing b ON b.Bill_ContractID = c.MemberContractid AND b.Bill_Balance > 0 AND IFNULL(b.Bill_Status, '') <> 'Cancelled'
  LEFT JOIN tenant t ON t.tent_tenantId = c.Tenantid
  WHERE c.Tenantid = TenantId AND (IFNULL(ContractId, 0) = 0 OR c.Contractid = ContractId) AND c.Status IN ('freeze', 'freezed', 'frozen')
  ORDER BY b.Bill_BillingID;
END$$

DROP PROCEDURE IF EXISTS proc_MakePaymentForFreezedContract$$
-- Pays a frozen contract's instalment bill on the member's token: receipt, payment and their link; the
-- bill and the member owe that much less. Returns 1 when paid.
CREATE PROCEDURE proc_MakePaymentForFreezedContract(IN BillNo INT, IN MemberId INT, IN PaymentNo VARCHAR(50), IN PaymentGeneratedNo VARCHAR(50),
  IN ReceiptNo VARCHAR(50), IN ReceiptNoGenerated VARCHAR(50), IN AmountPaid DECIMAL(18,2), IN TokenNo VARCHAR(100), IN CreatedDate VARCHAR(30), IN TenantId INT)
BEGIN
  DECLARE receipt INT;
  DECLARE payment INT;
  DECLARE paidon DATETIME DEFAULT STR_TO_DATE(CreatedDate, '%d-%b-%Y');
  INSERT INTO gym_billingreceipt (Bire_TenantId, Bire_BillNo, Bire_CreatedDate, Bire_ReceiptDate, Bire_ReceiptNo, Bire_GeneratedNo)
  VALUES (TenantId, BillNo, paidon, paidon, ReceiptNo, ReceiptNoGenerated);
  SET receipt = LAST_INSERT_ID();
  INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType, Bipy_ChequeNo, Bipy_ChequeDate, Bipy_ChequeStatus, Bipy_ReceiptNo, Bipy_AppliedDate)
  VALUES (TenantId, BillNo, AmountPaid, 'cc recurring', TokenNo, CreatedDate, 'Cleared', PaymentNo, paidon);
  SET payment = LAST_INSERT_ID();
  INSERT INTO gym_billingreceiptlink (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId) VALUES (TenantId, receipt, BillNo, payment);
  CALL Proc_UpdateBalanceInBilling(BillNo);
  CALL UpdateBalance_InMemberEnrollment(MemberId);
  SELECT 1;
END$$

DROP PROCEDURE IF EXISTS Proc_updatecontractidinbilling$$
-- The bill (a contract deposit) belongs to the member's contract.
CREATE PROCEDURE Proc_updatecontractidinbilling(IN ContractId INT, IN BillingId INT, IN memberid INT, IN Tenantid INT, IN BillAtId INT)
BEGIN
  UPDATE gym_billing b SET b.Bill_ContractID = ContractId WHERE b.Bill_BillingID = BillingId AND b.Bill_MemberCommonID = memberid;
END$$

DROP PROCEDURE IF EXISTS Proc_RecurringBilling_Member_GetAll_new$$
-- The instalments due today (as Proc_RecurringBilling_Member_GetAll) of contracts billed on the cycle day
-- given (0 = any day), then the recurring memberships each instalment renews.
CREATE PROCEDURE Proc_RecurringBilling_Member_GetAll_new(IN TenantId INT, IN ContractId INT, IN Billingcycledays INT)
BEGIN
  SELECT c.Tenantid AS TenantId, c.Contractid AS ContractId, c.MemberContractid AS MemberContractId, c.MemberId,
    c.NextInstallmentDate AS PurchaseDate, c.NextInstallmentDate AS ActivationDate,
    DATE_SUB(DATE_ADD(c.NextInstallmentDate, INTERVAL 1 MONTH), INTERVAL 1 DAY) AS ExpiryDate, c.Member_TokenId AS TokenNo, NOW() AS CreatedDate,
    c.NextInstallmentDate, c.NextInstallmentAmt, 0 AS BillCreated, 0 AS BillId, 0 AS ReceiptId, 0 AS PaymentId, 0 AS UserId, t.tent_CompanyId AS CompanyId,
    c.NextInstallmentDate AS EffectiveDate
  FROM gym_membercontract c LEFT JOIN tenant t ON t.tent_tenantId = c.Tenantid
  WHERE c.Tenantid = TenantId AND (IFNULL(ContractId, 0) = 0 OR c.Contractid = ContractId) AND c.Status = 'active'
    AND c.NextInstallmentDate <= CURDATE() AND (IFNULL(Billingcycledays, 0) = 0 OR DAY(c.NextInstallmentDate) = Billingcycledays)
    AND NOT EXISTS (SELECT 1 FROM gym_recurringbillingmembers r WHERE r.MemberContractId = c.MemberContractid AND r.EffectiveDate = c.NextInstallmentDate AND r.BillCreated = 1)
  ORDER BY c.MemberContractid;
  SELECT p.Mepi_MemberContractId AS MemberContractId, p.Mepi_MemberProductInfoId, p.Mepi_ProductID, p.Mepi_ActualAmount, p.Mepi_RecurringPrice
  FROM gym_memberproductinfo p JOIN gym_membercontract c ON c.MemberContractid = p.Mepi_MemberContractId
  WHERE c.Tenantid = TenantId AND (IFNULL(ContractId, 0) = 0 OR c.Contractid = ContractId) AND c.Status = 'active' AND p.Mepi_IsRecurring = 1
    AND p.Mepi_ActivationDate = (SELECT MAX(x.Mepi_ActivationDate) FROM gym_memberproductinfo x WHERE x.Mepi_MemberContractId = c.MemberContractid AND x.Mepi_IsRecurring = 1)
  ORDER BY p.Mepi_MemberContractId, p.Mepi_MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_AdditionalPayment_Insert_ForContract_New_multiplepayment$$
-- As Proc_AdditionalPayment_Insert_ForContract_New, for an instalment paid in several modes.
CREATE PROCEDURE Proc_AdditionalPayment_Insert_ForContract_New_multiplepayment(IN MemberProductGroupID VARCHAR(50), IN MemberCommonID INT, IN BillNo INT)
BEGIN
  CALL Proc_AdditionalPayment_Insert_ForContract_New(MemberProductGroupID, MemberCommonID, BillNo);
END$$

DROP PROCEDURE IF EXISTS Proc_updateFullRecurringpayment_multiplepayment$$
-- An instalment paid in advance: the bill belongs to the member's contract, its memberships are active
-- over the period paid, and the contract's next instalment moves to the day after it.
CREATE PROCEDURE Proc_updateFullRecurringpayment_multiplepayment(IN Memberid INT, IN Tenantid INT, IN billid INT, IN receiptid INT, IN createddate DATETIME,
  IN createdby INT, IN membercontracitd INT, IN FromDate DATETIME, IN ToDate DATETIME, IN nextinstallmentdate DATETIME, IN BillAtId INT,
  IN `comment` VARCHAR(1000), IN paymentforadvanceorfree INT)
BEGIN
  UPDATE gym_billing b SET b.Bill_ContractID = membercontracitd WHERE b.Bill_BillingID = billid;
  CALL Proc_Updatememberproductinfostatus(Memberid, billid, createddate, createdby, membercontracitd, FromDate, ToDate, Tenantid, receiptid, `comment`);
  UPDATE gym_membercontract c SET c.NextInstallmentDate = nextinstallmentdate, c.UpdatedDate = createddate
  WHERE c.MemberContractid = membercontracitd AND c.MemberId = Memberid;
END$$

DELIMITER ;
