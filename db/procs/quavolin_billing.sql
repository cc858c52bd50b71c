-- Procedures of 006 QuavoLin's billing jobs (purchase.SaveBill over ClsMemberBilling,
-- OfflineBillingBLL's upload). Those 004 already has (pritanix_billing.sql) are used as they are.

DELIMITER $$

DROP PROCEDURE IF EXISTS Insert_MemberProductInfo_Bulk$$
-- The memberships of a bill (JSON rows of ClsMemberBilling.MemberShip_TableStructure_Bulk); returns
-- the new ids with the caller's row key column34.
CREATE PROCEDURE Insert_MemberProductInfo_Bulk(IN p_param LONGTEXT)
BEGIN
  DECLARE firstid INT;
  DECLARE n INT;
  INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_ProductID, Mepi_packageId, Mepi_CampaignID, Mepi_MemberId, Mepi_GroupTypeId,
    Mepi_GroupPaymentId, Mepi_BaseCost, Mepi_DiscountAmount, Mepi_DiscountPercent, Mepi_ActualAmount, Mepi_BalanceAmount, Mepi_Status,
    Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession, Mepi_ProdValidDays, Mepi_Comments, Mepi_CreatedBy,
    Mepi_CreatedDate, Mepi_BilledAtCenter, Mepi_Column34, Mepi_Column7)
  SELECT j.tenant, j.product, j.package, j.campaign, j.member, j.grouptype, j.grouppayment, j.basecost, j.discount, j.discountpct,
    j.actual, j.balance, IFNULL(j.status, 0), j.actdate, j.expdate, j.prodtype, j.sessions, j.validdays, j.comments, j.createdby,
    IFNULL(j.createddate, NOW()), j.billedat, j.rowkey, j.purchasedate
  FROM JSON_TABLE(p_param, '$[*]' COLUMNS (
    tenant INT PATH '$.tenantId', product INT PATH '$.ProductID', package INT PATH '$.packageId', campaign INT PATH '$.CampaignID',
    member INT PATH '$.MemberId', grouptype INT PATH '$.GroupTypeId', grouppayment VARCHAR(50) PATH '$.GroupPaymentID',
    basecost DECIMAL(18,2) PATH '$.BaseCost', discount DECIMAL(18,2) PATH '$.DiscountAmount', discountpct DECIMAL(18,2) PATH '$.DiscountPercent',
    actual DECIMAL(18,2) PATH '$.ActualAmount', balance DECIMAL(18,2) PATH '$.BalanceAmount', status INT PATH '$.Status',
    actdate DATETIME PATH '$.ActivationDate', expdate DATETIME PATH '$.ExpiryDate', prodtype INT PATH '$.ProdType',
    sessions INT PATH '$.NoOfSession', validdays INT PATH '$.ProdValidDays', comments VARCHAR(1000) PATH '$.Comments',
    createdby INT PATH '$.CreatedBy', createddate DATETIME PATH '$.CreatedDate', billedat INT PATH '$.billed_at_center',
    rowkey INT PATH '$.column34', purchasedate VARCHAR(20) PATH '$.Column7')) j;
  SET n = ROW_COUNT();
  SET firstid = LAST_INSERT_ID();
  SELECT Mepi_MemberProductInfoId AS mepi_memberproductinfoid, Mepi_Column34 AS column34
  FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId BETWEEN firstid AND firstid + n - 1
  ORDER BY Mepi_MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS SaveBillLink_Value_Bulk$$
-- Links the memberships of a bill to it (JSON rows of Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId).
CREATE PROCEDURE SaveBillLink_Value_Bulk(IN p_param LONGTEXT)
BEGIN
  INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId)
  SELECT j.tenant, j.mepi, j.bill FROM JSON_TABLE(p_param, '$[*]' COLUMNS (
    tenant INT PATH '$.Libi_TenantId', mepi INT PATH '$.Libi_memberProductInfoId', bill INT PATH '$.Libi_BillingId')) j;
END$$

DROP PROCEDURE IF EXISTS Billing_UpdateOfflineMappings$$
-- Stores the offline till's ids against the server's bill and receipt of the tenant.
CREATE PROCEDURE Billing_UpdateOfflineMappings(IN bill_billingid INT, IN bill_offlineid INT, IN bire_receiptid INT, IN bire_offlineid INT, IN tenantid INT)
BEGIN
  UPDATE gym_billing b SET b.Bill_OfflineId = bill_offlineid WHERE b.Bill_BillingID = bill_billingid AND b.Bill_TenantId = tenantid;
  UPDATE gym_billingreceipt r SET r.Bire_OfflineId = bire_offlineid WHERE r.Bire_ReceiptId = bire_receiptid AND r.Bire_TenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS Billing_CheckOfflineIdMapping$$
-- The server's bill (and its mapped receipt) that an offline id of the tenant was saved as.
CREATE PROCEDURE Billing_CheckOfflineIdMapping(IN tenantid INT, IN tablename VARCHAR(50), IN offlineid VARCHAR(50))
BEGIN
  SELECT b.Bill_BillingID AS bill_billingid, IFNULL(MAX(r.Bire_ReceiptId), 0) AS bire_receiptid
  FROM gym_billing b LEFT JOIN gym_billingreceipt r ON r.Bire_BillNo = b.Bill_BillingID AND r.Bire_OfflineId IS NOT NULL
  WHERE tablename = 'billing' AND b.Bill_TenantId = tenantid AND b.Bill_OfflineId = offlineid
  GROUP BY b.Bill_BillingID;
END$$

DROP PROCEDURE IF EXISTS gym_billingadditionalpayment_insert$$
-- One extra charge of a bill (ClsMemberBilling.SaveAdditionalPayment); returns its id.
CREATE PROCEDURE gym_billingadditionalpayment_insert(IN adpy_tenantId INT, IN adpy_BillNo INT, IN adpy_Name VARCHAR(200), IN adpy_Type VARCHAR(50),
  IN adpy_comuteType VARCHAR(50), IN adpy_comuteAmount DECIMAL(18,2), IN adpy_multiplicity VARCHAR(20), IN adpy_status VARCHAR(20),
  IN adpy_MemberProductGroupID VARCHAR(50), IN adpy_description VARCHAR(1000), IN adpy_ServiceOwner VARCHAR(50), IN adpy_RateServices VARCHAR(50),
  IN adpy_Comments VARCHAR(1000), IN adpy_discount DECIMAL(18,2), IN adpy_Purchasedate DATETIME)
BEGIN
  INSERT INTO gym_billingadditionalpayment (adpy_tenantid, adpy_fkBillId, adpy_MemberId, adpy_Name, adpy_Type, adpy_comuteType, adpy_Amount,
    adpy_multiplicity, adpy_status, adpy_MemberProductGroupID, adpy_description, adpy_ServiceOwner, adpy_RateServices, adpy_Comments,
    adpy_DiscountAmount, adpy_PurchaseDate)
  VALUES (adpy_tenantId, adpy_BillNo, (SELECT b.Bill_MemberCommonID FROM gym_billing b WHERE b.Bill_BillingID = adpy_BillNo), adpy_Name, adpy_Type,
    adpy_comuteType, IFNULL(adpy_comuteAmount, 0), adpy_multiplicity, adpy_status, adpy_MemberProductGroupID, adpy_description, adpy_ServiceOwner,
    adpy_RateServices, adpy_Comments, IFNULL(adpy_discount, 0), adpy_Purchasedate);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_OutwardStock_Insert_New$$
-- Stock given out to members (JSON rows of ClsMemberBilling's outward stock table); returns the rows written.
CREATE PROCEDURE Proc_OutwardStock_Insert_New(IN p_tvpMemberStockDetails LONGTEXT)
BEGIN
  INSERT INTO Stock_Record_Details (MemberId, CenterId, RecordType, GroupRecord, MemberProductInfoId, StockId, StockStatus, AssignedStock, GivenStock,
    ReturnStock, CreatedBy, CreatedByName, CreatedDate, MemberRecordType, LotNo, SubLotNo, MfgDate, MfgBy, ExpDate, GroupId, BarcodeNo, EntryType, StockName)
  SELECT j.MemberId, j.CenterId, j.RecordType, j.GroupRecord, j.MemberProductInfoId, j.StockId, IF(j.StockStatus = 'true', 1, 0), j.AssignedStock,
    j.GivenStock, j.ReturnStock, j.CreatedBy, j.CreatedByName, REPLACE(LEFT(j.CreatedDate, 19), 'T', ' '), j.MemberRecordType, j.LotNo, j.SubLotNo,
    j.MfgDate, j.MfgBy, j.ExpDate, NULLIF(j.GroupId, ''), j.BarcodeNo, j.EntryType, (SELECT MAX(s.StockName) FROM Stock_Record_Details s WHERE s.StockId = j.StockId)
  FROM JSON_TABLE(p_tvpMemberStockDetails, '$[*]' COLUMNS (
    MemberId INT PATH '$.MemberId', CenterId INT PATH '$.CenterId', RecordType VARCHAR(20) PATH '$.RecordType', GroupRecord VARCHAR(50) PATH '$.GroupRecord',
    MemberProductInfoId INT PATH '$.MemberProductInfoId', StockId INT PATH '$.StockId', StockStatus VARCHAR(10) PATH '$.StockStatus',
    AssignedStock DECIMAL(18,2) PATH '$.AssignedStock', GivenStock DECIMAL(18,2) PATH '$.GivenStock', ReturnStock DECIMAL(18,2) PATH '$.ReturnStock',
    CreatedBy INT PATH '$.CreatedBy', CreatedByName VARCHAR(200) PATH '$.CreatedByName', CreatedDate VARCHAR(40) PATH '$.CreatedDate',
    MemberRecordType VARCHAR(50) PATH '$.MemberRecordType', LotNo VARCHAR(50) PATH '$.LotNo', SubLotNo VARCHAR(50) PATH '$.SubLotNo',
    MfgDate VARCHAR(30) PATH '$.MfgDate', MfgBy VARCHAR(50) PATH '$.MfgBy', ExpDate VARCHAR(30) PATH '$.ExpDate', GroupId VARCHAR(20) PATH '$.GroupId',
    BarcodeNo VARCHAR(100) PATH '$.BarcodeNo', EntryType VARCHAR(50) PATH '$.EntryType')) j;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Billing_BillTransaction_Insert$$
-- One debit or credit row of a bill's history (006 BillingBLL.InsertUpdateBillTransaction).
CREATE PROCEDURE Billing_BillTransaction_Insert(IN BillId INT, IN ReceiptId INT, IN RecordId INT, IN Paymentmode VARCHAR(50), IN Credit DECIMAL(18,2),
  IN Debit DECIMAL(18,2), IN RecordType VARCHAR(20), IN CreatedDate DATETIME, IN CreatedBy VARCHAR(20), IN UpdatedDate VARCHAR(30), IN UpdatedBy VARCHAR(20),
  IN Description VARCHAR(200), IN Tenantid INT, IN PaymentStatus VARCHAR(20), IN Pagename VARCHAR(50))
BEGIN
  INSERT INTO gym_billtransaction (BillId, ReceiptId, RecordId, Paymentmode, Credit, Debit, RecordType, CreatedDate, CreatedBy, UpdatedDate, UpdatedBy,
    Description, Tenantid, PaymentStatus, Pagename)
  VALUES (BillId, ReceiptId, RecordId, Paymentmode, Credit, Debit, RecordType, CreatedDate, CreatedBy, UpdatedDate, UpdatedBy,
    Description, Tenantid, PaymentStatus, Pagename);
END$$

DROP PROCEDURE IF EXISTS Billing_sync_push$$
-- The offline till's bills (OfflineBillingBLL.Billing_sync_push): JSON arrays of its rows under the
-- server's column names, each carrying the till's own ids; the bills, memberships, links, receipts,
-- payments and extra charges are saved with those ids turned into the new ones, the bills' and
-- members' balances refreshed, and the new bill and receipt ids returned with the till's ids.
CREATE PROCEDURE Billing_sync_push(IN invoice LONGTEXT, IN additionalpayment LONGTEXT, IN invoicepayment LONGTEXT, IN invoicesliplink LONGTEXT,
  IN linkinvoice LONGTEXT, IN invoiceslip LONGTEXT, IN memberproductsdetailsinfo LONGTEXT)
BEGIN
  DECLARE fb, lb, fm, lm, fr, lr, fp, lp INT;
  INSERT INTO gym_billing (Bill_OfflineId, Bill_TenantId, Bill_MemberCommonID, Bill_BillMemberName, Bill_Status, Bill_Notes, Bill_CreatedBy,
    Bill_CreatedDate, Bill_Date, Bill_Amount, Bill_AdditionalAmount, Bill_No, Bill_GeneratedNo, Bill_ExternalNo)
  SELECT j.id, j.tenant, j.member, j.name, j.status, j.notes, j.createdby, j.createddate, j.billdate, IFNULL(j.amount, 0), IFNULL(j.additional, 0),
    j.billno, j.generatedno, j.externalno
  FROM JSON_TABLE(invoice, '$[*]' COLUMNS (id INT PATH '$.Bill_BillingID', tenant INT PATH '$.Bill_TenantId', member INT PATH '$.Bill_MemberCommonID',
    name VARCHAR(200) PATH '$.Bill_BillMemberName', status VARCHAR(20) PATH '$.Bill_Status', notes VARCHAR(1000) PATH '$.Bill_Notes',
    createdby INT PATH '$.Bill_CreatedBy', createddate DATETIME PATH '$.Bill_CreatedDate', billdate VARCHAR(20) PATH '$.Bill_Date',
    amount DECIMAL(18,2) PATH '$.Bill_Amount', additional DECIMAL(18,2) PATH '$.Bill_AdditionalAmount', billno VARCHAR(50) PATH '$.Bill_No',
    generatedno VARCHAR(50) PATH '$.Bill_GeneratedNo', externalno VARCHAR(50) PATH '$.Bill_ExternalNo')) j;
  SET lb = ROW_COUNT(), fb = LAST_INSERT_ID(), lb = fb + lb - 1;

  INSERT INTO gym_memberproductinfo (Mepi_Column34, Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_packageId, Mepi_CampaignID, Mepi_BaseCost,
    Mepi_DiscountAmount, Mepi_ActualAmount, Mepi_BalanceAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType, Mepi_NoOfSession,
    Mepi_ProdValidDays, Mepi_CreatedBy, Mepi_CreatedDate)
  SELECT j.id, j.tenant, j.member, j.product, j.package, j.campaign, j.basecost, j.discount, j.actual, j.balance, IFNULL(j.status, 0), j.actdate,
    j.expdate, j.prodtype, j.sessions, j.validdays, j.createdby, IFNULL(j.createddate, NOW())
  FROM JSON_TABLE(memberproductsdetailsinfo, '$[*]' COLUMNS (id INT PATH '$.Mepi_MemberProductInfoId', tenant INT PATH '$.Mepi_tenantId',
    member INT PATH '$.Mepi_MemberId', product INT PATH '$.Mepi_ProductID', package INT PATH '$.Mepi_packageId', campaign INT PATH '$.Mepi_CampaignID',
    basecost DECIMAL(18,2) PATH '$.Mepi_BaseCost', discount DECIMAL(18,2) PATH '$.Mepi_DiscountAmount', actual DECIMAL(18,2) PATH '$.Mepi_ActualAmount',
    balance DECIMAL(18,2) PATH '$.Mepi_BalanceAmount', status INT PATH '$.Mepi_Status', actdate DATETIME PATH '$.Mepi_ActivationDate',
    expdate DATETIME PATH '$.Mepi_ExpiryDate', prodtype INT PATH '$.Mepi_ProdType', sessions INT PATH '$.Mepi_NoOfSession',
    validdays INT PATH '$.Mepi_ProdValidDays', createdby INT PATH '$.Mepi_CreatedBy', createddate DATETIME PATH '$.Mepi_CreatedDate')) j;
  SET lm = ROW_COUNT(), fm = LAST_INSERT_ID(), lm = fm + lm - 1;

  INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId)
  SELECT b.Bill_TenantId, m.Mepi_MemberProductInfoId, b.Bill_BillingID
  FROM JSON_TABLE(linkinvoice, '$[*]' COLUMNS (bill INT PATH '$.Libi_BillingId', mepi INT PATH '$.Libi_memberProductInfoId')) j
  JOIN gym_billing b ON b.Bill_BillingID BETWEEN fb AND lb AND b.Bill_OfflineId = j.bill
  JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId BETWEEN fm AND lm AND m.Mepi_Column34 = j.mepi;

  INSERT INTO gym_billingreceipt (Bire_OfflineId, Bire_TenantId, Bire_BillNo, Bire_Comments, Bire_CreatedBy, Bire_CreatedDate, Bire_ReceiptDate,
    Bire_ReceiptNo, Bire_GeneratedNo, Bire_ExternalNo)
  SELECT j.id, b.Bill_TenantId, b.Bill_BillingID, j.comments, j.createdby, j.createddate, j.receiptdate, j.receiptno, j.generatedno, j.externalno
  FROM JSON_TABLE(invoiceslip, '$[*]' COLUMNS (id INT PATH '$.Bire_ReceiptId', bill INT PATH '$.Bire_BillNo', comments VARCHAR(1000) PATH '$.Bire_Comments',
    createdby INT PATH '$.Bire_CreatedBy', createddate DATETIME PATH '$.Bire_CreatedDate', receiptdate DATETIME PATH '$.Bire_ReceiptDate',
    receiptno VARCHAR(50) PATH '$.Bire_ReceiptNo', generatedno VARCHAR(50) PATH '$.Bire_GeneratedNo', externalno VARCHAR(50) PATH '$.Bire_ExternalNo')) j
  JOIN gym_billing b ON b.Bill_BillingID BETWEEN fb AND lb AND b.Bill_OfflineId = j.bill;
  SET lr = ROW_COUNT(), fr = LAST_INSERT_ID(), lr = fr + lr - 1;

  INSERT INTO gym_billingpayment (Bipy_OfflineId, Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType, Bipy_bankName, Bipy_ChequeNo,
    Bipy_ChequeDate, Bipy_ChequeStatus, Bipy_ReceiptNo, Bipy_AppliedDate)
  SELECT j.id, b.Bill_TenantId, b.Bill_BillingID, IFNULL(j.amount, 0), j.paytype, j.bank, j.chequeno, j.chequedate, j.chequestatus, j.receiptno, j.applied
  FROM JSON_TABLE(invoicepayment, '$[*]' COLUMNS (id INT PATH '$.Bipy_PaymentId', bill INT PATH '$.Bipy_BillNo', amount DECIMAL(18,2) PATH '$.Bipy_AmountPaid',
    paytype VARCHAR(50) PATH '$.Bipy_PaymentType', bank VARCHAR(100) PATH '$.Bipy_bankName', chequeno VARCHAR(50) PATH '$.Bipy_ChequeNo',
    chequedate VARCHAR(30) PATH '$.Bipy_ChequeDate', chequestatus VARCHAR(20) PATH '$.Bipy_ChequeStatus', receiptno VARCHAR(50) PATH '$.Bipy_ReceiptNo',
    applied DATETIME PATH '$.Bipy_AppliedDate')) j
  JOIN gym_billing b ON b.Bill_BillingID BETWEEN fb AND lb AND b.Bill_OfflineId = j.bill;
  SET lp = ROW_COUNT(), fp = LAST_INSERT_ID(), lp = fp + lp - 1;

  INSERT INTO gym_billingreceiptlink (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId)
  SELECT b.Bill_TenantId, r.Bire_ReceiptId, b.Bill_BillingID, p.Bipy_PaymentId
  FROM JSON_TABLE(invoicesliplink, '$[*]' COLUMNS (receipt INT PATH '$.Birl_ReceiptId', bill INT PATH '$.Birl_BillId', payment INT PATH '$.Birl_PaymentId')) j
  JOIN gym_billing b ON b.Bill_BillingID BETWEEN fb AND lb AND b.Bill_OfflineId = j.bill
  JOIN gym_billingreceipt r ON r.Bire_ReceiptId BETWEEN fr AND lr AND r.Bire_OfflineId = j.receipt
  JOIN gym_billingpayment p ON p.Bipy_PaymentId BETWEEN fp AND lp AND p.Bipy_OfflineId = j.payment;

  INSERT INTO gym_billingadditionalpayment (adpy_tenantid, adpy_fkBillId, adpy_MemberId, adpy_Name, adpy_Amount, adpy_DiscountAmount, adpy_PurchaseDate)
  SELECT b.Bill_TenantId, b.Bill_BillingID, b.Bill_MemberCommonID, j.name, IFNULL(j.amount, 0), IFNULL(j.discount, 0), j.purchasedate
  FROM JSON_TABLE(additionalpayment, '$[*]' COLUMNS (bill INT PATH '$.adpy_fkBillId', name VARCHAR(200) PATH '$.adpy_Name',
    amount DECIMAL(18,2) PATH '$.adpy_Amount', discount DECIMAL(18,2) PATH '$.adpy_DiscountAmount', purchasedate DATETIME PATH '$.adpy_PurchaseDate')) j
  JOIN gym_billing b ON b.Bill_BillingID BETWEEN fb AND lb AND b.Bill_OfflineId = j.bill;

  UPDATE gym_billing b SET b.Bill_Balance = b.Bill_Amount + b.Bill_AdditionalAmount -
    (SELECT IFNULL(SUM(p.Bipy_AmountPaid), 0) FROM gym_billingpayment p WHERE p.Bipy_BillNo = b.Bill_BillingID
       AND LOWER(IFNULL(p.Bipy_ChequeStatus, '')) NOT IN ('bounced', 'cancelled'))
  WHERE b.Bill_BillingID BETWEEN fb AND lb;
  UPDATE gym_memberCommon m SET m.meco_Balance =
    (SELECT IFNULL(SUM(b.Bill_Amount + b.Bill_AdditionalAmount), 0) FROM gym_billing b
      WHERE b.Bill_MemberCommonID = m.meco_Commonid AND IFNULL(b.Bill_Status, '') <> 'Cancelled')
    - (SELECT IFNULL(SUM(p.Bipy_AmountPaid), 0) FROM gym_billingpayment p JOIN gym_billing b ON b.Bill_BillingID = p.Bipy_BillNo
      WHERE b.Bill_MemberCommonID = m.meco_Commonid AND IFNULL(b.Bill_Status, '') <> 'Cancelled'
        AND LOWER(IFNULL(p.Bipy_ChequeStatus, '')) NOT IN ('bounced', 'cancelled'))
  WHERE m.meco_Commonid IN (SELECT b.Bill_MemberCommonID FROM gym_billing b WHERE b.Bill_BillingID BETWEEN fb AND lb);

  SELECT b.Bill_BillingID AS bill_billingid, b.Bill_OfflineId AS bill_offlineid, r.Bire_ReceiptId AS bire_receiptid, r.Bire_OfflineId AS bire_offlineid,
    b.Bill_TenantId AS tenantid
  FROM gym_billing b LEFT JOIN gym_billingreceipt r ON r.Bire_BillNo = b.Bill_BillingID AND r.Bire_ReceiptId BETWEEN fr AND lr
  WHERE b.Bill_BillingID BETWEEN fb AND lb ORDER BY b.Bill_BillingID, r.Bire_ReceiptId;
END$$

DELIMITER ;
