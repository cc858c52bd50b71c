-- Recurring contract billing of 004/006 ClsMemberBilling (both copies): the contract list, extra charges made
-- recurring, cancelled recurring members, an advance or free-month payment of a contract.

DELIMITER $$

DROP PROCEDURE IF EXISTS Proc_Contract_GetAll$$
-- The club's contract masters of a status, those billed on the cycle day given when it is given.
CREATE PROCEDURE Proc_Contract_GetAll(IN TenantId INT, IN Status INT, IN BillingcycleDate INT)
BEGIN
  SELECT c.* FROM gym_contractmaster c
  WHERE c.Tenantid = TenantId AND c.Status = Status AND (BillingcycleDate IS NULL OR BillingcycleDate = 0 OR c.Billing_Cycle = BillingcycleDate)
  ORDER BY c.ContractID;
END$$

DROP PROCEDURE IF EXISTS Proc_AdditionalPayment_Recurring_Update$$
-- A bill's extra charges (JSON rows adpy_payId, adpy_BillNo, IsRecurring, RecurringAmount, RecurringPercentage) made recurring or not.
CREATE PROCEDURE Proc_AdditionalPayment_Recurring_Update(IN p_tvpUpdateAdditionalPayment LONGTEXT)
BEGIN
  UPDATE gym_billingadditionalpayment a JOIN JSON_TABLE(p_tvpUpdateAdditionalPayment, '$[*]' COLUMNS (payid INT PATH '$.adpy_payId',
    billno INT PATH '$.adpy_BillNo', recurring INT PATH '$.IsRecurring', amount DECIMAL(18,2) PATH '$.RecurringAmount',
    percentage DECIMAL(18,2) PATH '$.RecurringPercentage')) j ON j.payid = a.Adpy_Id AND j.billno = a.adpy_fkBillId
  SET a.IsRecurring = j.recurring, a.RecurringAmount = j.amount, a.RecurringPercentage = j.percentage;
END$$

DROP PROCEDURE IF EXISTS Proc_RecurringBillingMembers_Cancel$$
-- Instalments of the recurring run (JSON rows rbm_Id) cancelled.
CREATE PROCEDURE Proc_RecurringBillingMembers_Cancel(IN p_tvpRecurringBillingMembers_Cancel LONGTEXT)
BEGIN
  UPDATE gym_recurringbillingmembers r JOIN JSON_TABLE(p_tvpRecurringBillingMembers_Cancel, '$[*]' COLUMNS (id INT PATH '$.rbm_Id')) j ON j.id = r.rbm_Id
  SET r.PaymentStatus = 'cancelled';
END$$

DROP PROCEDURE IF EXISTS Proc_updateFullRecurringpayment$$
-- A contract's period paid in advance (bill, receipt and payment already saved): the payment is the one given, the bill belongs
-- to the contract, its memberships run over the period and the next instalment moves; returns the bill id.
CREATE PROCEDURE Proc_updateFullRecurringpayment(IN Memberid INT, IN Tenantid INT, IN billid INT, IN receiptid INT, IN paymentid INT,
  IN createddate DATETIME, IN createdby INT, IN Bipy_PaymentType VARCHAR(50), IN Bipy_amount DECIMAL(18,2), IN Bipy_bankName VARCHAR(100),
  IN Bipy_branchName VARCHAR(100), IN Bipy_CreditCardType VARCHAR(50), IN Bipy_CreditCardNo VARCHAR(500), IN Bipy_AuthenticNo VARCHAR(100),
  IN Bipy_IssueBank VARCHAR(100), IN Bipy_Createdby VARCHAR(50), IN Bipy_CreatedDate VARCHAR(30), IN Bipy_ChequeNo VARCHAR(50),
  IN Bipy_ChequeStatus VARCHAR(20), IN Bipy_ChequeDate VARCHAR(30), IN Bipy_BillComments VARCHAR(1000), IN membercontracitd INT,
  IN FromDate DATETIME, IN ToDate DATETIME, IN nextinstallmentdate DATETIME, IN BillAtId INT)
BEGIN
  UPDATE gym_billingpayment p SET p.Bipy_PaymentType = Bipy_PaymentType, p.Bipy_AmountPaid = Bipy_amount, p.Bipy_bankName = Bipy_bankName,
    p.Bipy_ChequeNo = Bipy_ChequeNo, p.Bipy_ChequeDate = Bipy_ChequeDate, p.Bipy_ChequeStatus = IFNULL(Bipy_ChequeStatus, p.Bipy_ChequeStatus)
  WHERE p.Bipy_PaymentId = paymentid;
  CALL Proc_updateFullRecurringpayment_multiplepayment(Memberid, Tenantid, billid, receiptid, createddate, createdby, membercontracitd,
    FromDate, ToDate, nextinstallmentdate, BillAtId, Bipy_BillComments, 1);
  SELECT billid;
END$$

DROP PROCEDURE IF EXISTS proc_recurringfreemonthmembership$$
-- A free month of a contract: as an advance payment, the bill's memberships run over the period and the next instalment moves.
CREATE PROCEDURE proc_recurringfreemonthmembership(IN Memberid INT, IN Tenantid INT, IN billid INT, IN receiptid INT, IN paymentid INT,
  IN createddate DATETIME, IN createdby INT, IN Bipy_PaymentType VARCHAR(50), IN Bipy_amount DECIMAL(18,2), IN Bipy_bankName VARCHAR(100),
  IN Bipy_branchName VARCHAR(100), IN Bipy_CreditCardType VARCHAR(50), IN Bipy_CreditCardNo VARCHAR(500), IN Bipy_AuthenticNo VARCHAR(100),
  IN Bipy_IssueBank VARCHAR(100), IN Bipy_Createdby VARCHAR(50), IN Bipy_CreatedDate VARCHAR(30), IN Bipy_ChequeNo VARCHAR(50),
  IN Bipy_ChequeStatus VARCHAR(20), IN Bipy_ChequeDate VARCHAR(30), IN Bipy_BillComments VARCHAR(1000), IN membercontracitd INT,
  IN FromDate DATETIME, IN ToDate DATETIME, IN nextinstallmentdate DATETIME, IN BillAtId INT)
BEGIN
  CALL Proc_updateFullRecurringpayment_multiplepayment(Memberid, Tenantid, billid, receiptid, createddate, createdby, membercontracitd,
    FromDate, ToDate, nextinstallmentdate, BillAtId, Bipy_BillComments, 2);
  SELECT billid;
END$$

DROP PROCEDURE IF EXISTS Updatemembershipdetailsofdiscount$$
-- An advance payment with the user's discount: as Proc_updateFullRecurringpayment_multiplepayment, and the bill's memberships keep the discount.
CREATE PROCEDURE Updatemembershipdetailsofdiscount(IN Memberid INT, IN Tenantid INT, IN billid INT, IN receiptid INT, IN createddate DATETIME,
  IN createdby INT, IN membercontracitd INT, IN FromDate DATETIME, IN ToDate DATETIME, IN nextinstallmentdate DATETIME, IN BillAtId INT,
  IN discountpercentage DECIMAL(18,2), IN discount DECIMAL(18,2), IN paymentforadvanceorfree INT)
BEGIN
  CALL Proc_updateFullRecurringpayment_multiplepayment(Memberid, Tenantid, billid, receiptid, createddate, createdby, membercontracitd,
    FromDate, ToDate, nextinstallmentdate, BillAtId, NULL, paymentforadvanceorfree);
  UPDATE gym_memberproductinfo p JOIN gym_billinglink l ON l.Libi_memberProductInfoId = p.Mepi_MemberProductInfoId
  SET p.Mepi_DiscountPercent = discountpercentage, p.Mepi_DiscountAmount = discount
  WHERE l.Libi_BillingId = billid;
END$$

DROP PROCEDURE IF EXISTS proc_getAdvanceandfreeperiodforcontract$$
-- The member contract's next instalment date with the periods already billed (paid in advance or free) from it on,
-- by the day each starts.
CREATE PROCEDURE proc_getAdvanceandfreeperiodforcontract(IN membercontractid INT, IN memberid INT, IN tenantid INT)
BEGIN
  SELECT c.NextInstallmentDate AS nextinstallmentDate, p.Mepi_ActivationDate AS FromDate
  FROM gym_membercontract c JOIN gym_billing b ON b.Bill_ContractID = c.MemberContractid
  JOIN gym_billinglink l ON l.Libi_BillingId = b.Bill_BillingID JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
  WHERE c.MemberContractid = membercontractid AND c.MemberId = memberid AND p.Mepi_ActivationDate >= c.NextInstallmentDate
  ORDER BY p.Mepi_ActivationDate;
END$$

DELIMITER ;
