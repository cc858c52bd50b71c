-- Procedures of 004 PRITANIX's billing jobs (purchase.SaveBill for a membership bill).
DELIMITER $$

DROP PROCEDURE IF EXISTS Get_Group_UniqueGroupID$$
-- The next billing group id of the tenant (one column, one row).
CREATE PROCEDURE Get_Group_UniqueGroupID(IN Tenantid INT)
BEGIN
  SELECT CAST(IFNULL(MAX(CAST(grup_groupID AS UNSIGNED)), 0) + 1 AS CHAR) AS GroupID
  FROM gym_group WHERE grup_tenantId = Tenantid;
END$$

DROP PROCEDURE IF EXISTS group_insert$$
CREATE PROCEDURE group_insert(IN grup_groupID VARCHAR(50), IN grup_tenantId INT, IN grup_createdby INT, IN grup_Createddate DATETIME)
BEGIN
  INSERT INTO gym_group (grup_groupID, grup_tenantId, grup_createdby, grup_Createddate)
  VALUES (grup_groupID, grup_tenantId, grup_createdby, grup_Createddate);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_IsRevenueClosed_Bulk$$
-- How many of the periods (JSON rows of p_Month, p_year, p_tenantId, p_memberprodinfoid) are closed.
CREATE PROCEDURE Proc_IsRevenueClosed_Bulk(IN p_MonthYear LONGTEXT)
BEGIN
  SELECT COUNT(*) FROM JSON_TABLE(p_MonthYear, '$[*]' COLUMNS (
      mon INT PATH '$.p_Month', yr INT PATH '$.p_year', tenant INT PATH '$.p_tenantId')) j
  JOIN revenue_closedperiod c ON c.rcp_TenantId = j.tenant AND c.rcp_Month = j.mon AND c.rcp_Year = j.yr;
END$$

DROP PROCEDURE IF EXISTS gym_membershiptype_getall$$
CREATE PROCEDURE gym_membershiptype_getall(IN MST_Id INT, IN MST_Tenant_Id INT, IN MST_Status TINYINT, IN MST_Name VARCHAR(100))
BEGIN
  SELECT t.MST_Id, t.MST_Tenant_Id, t.MST_Name, t.MST_Status FROM gym_membershiptype t
  WHERE (MST_Id IS NULL OR t.MST_Id = MST_Id) AND t.MST_Tenant_Id = MST_Tenant_Id
    AND t.MST_Status = MST_Status AND (MST_Name IS NULL OR t.MST_Name = MST_Name);
END$$

DROP PROCEDURE IF EXISTS gym_membercommon_getdetails$$
CREATE PROCEDURE gym_membercommon_getdetails(IN meco_commonid INT, IN meco_tenantid INT, IN CurrentDate VARCHAR(30))
BEGIN
  SELECT m.* FROM gym_memberCommon m WHERE m.meco_Commonid = meco_commonid;
END$$

DROP PROCEDURE IF EXISTS Proc_IsRevenueClosed$$
-- 1 when the tenant's accounting month of the date is closed.
CREATE PROCEDURE Proc_IsRevenueClosed(IN p_Month INT, IN p_year INT, IN p_tenantId INT, IN p_memberprodinfoid INT)
BEGIN
  SELECT COUNT(*) FROM revenue_closedperiod
  WHERE rcp_TenantId = p_tenantId AND rcp_Month = p_Month AND rcp_Year = p_year;
END$$

DELIMITER ;
DELIMITER $$

DROP PROCEDURE IF EXISTS Proc_Overlapping_Product_Check$$
-- The member's running products of the same product type whose dates overlap the ones being
-- sold (JSON rows of Memberid, Activationfrom, Activationto, Prodtype, Tenantid).
CREATE PROCEDURE Proc_Overlapping_Product_Check(IN p_tvp_Overlapping_Products_Check LONGTEXT)
BEGIN
  SELECT p.prod_name, pk.pack_name, pt.prty_name, m.Mepi_ActivationDate AS mepi_activationdate,
         m.Mepi_ExpiryDate AS mepi_expirydate, m.Mepi_Status AS mepi_status
  FROM JSON_TABLE(p_tvp_Overlapping_Products_Check, '$[*]' COLUMNS (
         Memberid INT PATH '$.Memberid', Activationfrom DATETIME PATH '$.Activationfrom',
         Activationto DATETIME PATH '$.Activationto', Prodtype INT PATH '$.Prodtype')) c
  JOIN gym_memberproductinfo m ON m.Mepi_MemberId = c.Memberid AND m.Mepi_ProdType = c.Prodtype
       AND m.Mepi_Status IN (0, 1, 3) AND m.Mepi_ActivationDate <= c.Activationto AND m.Mepi_ExpiryDate >= c.Activationfrom
  LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  LEFT JOIN gym_package pk ON pk.pack_packageid = m.Mepi_packageId
  LEFT JOIN gym_producttype pt ON pt.prty_Id = m.Mepi_ProdType;
END$$

DELIMITER ;
DELIMITER $$

DROP PROCEDURE IF EXISTS gym_memberproductinfo_insert$$
-- One membership of a bill (mepi_column7 its purchase date, dd-MMM-yyyy); returns its id.
CREATE PROCEDURE gym_memberproductinfo_insert(IN Mepi_tenantId INT, IN Mepi_ProductID INT, IN Mepi_packageId INT, IN Mepi_CampaignID INT,
  IN Mepi_MemberId INT, IN Mepi_GroupTypeId INT, IN Mepi_GroupPaymentID VARCHAR(50), IN Mepi_BaseCost DECIMAL(18,2), IN Mepi_DiscountAmount DECIMAL(18,2),
  IN Mepi_ActualAmount DECIMAL(18,2), IN Mepi_BalanceAmount DECIMAL(18,2), IN Mepi_Status INT, IN Mepi_ActivationDate DATETIME, IN Mepi_ExpiryDate DATETIME,
  IN Mepi_ProdType INT, IN Mepi_NoOfSession INT, IN Mepi_ProdValidDays INT, IN Mepi_CreatedBy INT, IN Mepi_CreatedDate DATETIME, IN mepi_column7 VARCHAR(20))
BEGIN
  INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_ProductID, Mepi_packageId, Mepi_CampaignID, Mepi_MemberId, Mepi_GroupTypeId, Mepi_GroupPaymentId,
    Mepi_BaseCost, Mepi_DiscountAmount, Mepi_ActualAmount, Mepi_BalanceAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType,
    Mepi_NoOfSession, Mepi_ProdValidDays, Mepi_CreatedBy, Mepi_CreatedDate, Mepi_Column7)
  VALUES (Mepi_tenantId, Mepi_ProductID, Mepi_packageId, Mepi_CampaignID, Mepi_MemberId, Mepi_GroupTypeId, Mepi_GroupPaymentID,
    Mepi_BaseCost, Mepi_DiscountAmount, Mepi_ActualAmount, Mepi_BalanceAmount, Mepi_Status, Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_ProdType,
    Mepi_NoOfSession, Mepi_ProdValidDays, Mepi_CreatedBy, IFNULL(Mepi_CreatedDate, NOW()), mepi_column7);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS GetbillsandpaymentsNumberingFormat$$
-- The tenant's numbering setting of a kind (bill, receipt, receiptgroup) for the financial year of the date.
CREATE PROCEDURE GetbillsandpaymentsNumberingFormat(IN `date` VARCHAR(30), IN tenantid INT, IN headerinfo VARCHAR(20), IN club INT)
BEGIN
  SELECT FinancialYear, format, typePrefix, NormalFormatStartNumber FROM gym_billsandpaymentsformat
  WHERE bpf_TenantId = tenantid AND bpf_HeaderInfo = headerinfo
  ORDER BY FinancialYear DESC LIMIT 1;
END$$

DROP PROCEDURE IF EXISTS GetNextNumberForBillsandPayment$$
-- The next bill number of the tenant in the financial year that starts on `date`, with the tenant's
-- numbering settings (006's clsgym reads IsGstEnabled, CompanyId, tent_Prefix).
CREATE PROCEDURE GetNextNumberForBillsandPayment(IN FormatStartdate DATETIME, IN `date` DATETIME, IN tenantid INT, IN `Type` TINYINT, IN clubid INT)
BEGIN
  SELECT n.NextNumber, IFNULL(t.tent_IsGstEnabled, 0) AS IsGstEnabled, t.tent_CompanyId AS CompanyId, t.tent_Prefix
  FROM (SELECT COUNT(*) + 1 AS NextNumber FROM gym_billing WHERE Bill_TenantId = tenantid AND Bill_CreatedDate >= `date` AND Bill_CreatedDate < DATE_ADD(`date`, INTERVAL 1 YEAR)) n
  LEFT JOIN tenant t ON t.tent_tenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS GetNextNumberForReceiptMaster$$
CREATE PROCEDURE GetNextNumberForReceiptMaster(IN FormatStartdate DATETIME, IN `date` DATETIME, IN tenantid INT, IN `Type` TINYINT, IN clubid INT)
BEGIN
  SELECT n.NextNumber, IFNULL(t.tent_IsGstEnabled, 0) AS IsGstEnabled, t.tent_CompanyId AS CompanyId, t.tent_Prefix
  FROM (SELECT COUNT(*) + 1 AS NextNumber FROM gym_billingreceipt WHERE Bire_TenantId = tenantid AND Bire_ReceiptDate >= `date` AND Bire_ReceiptDate < DATE_ADD(`date`, INTERVAL 1 YEAR)) n
  LEFT JOIN tenant t ON t.tent_tenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS GetNextNumberForReceiptLinkMaster$$
CREATE PROCEDURE GetNextNumberForReceiptLinkMaster(IN FormatStartdate DATETIME, IN `date` DATETIME, IN tenantid INT, IN `Type` TINYINT, IN clubid INT)
BEGIN
  SELECT n.NextNumber, IFNULL(t.tent_IsGstEnabled, 0) AS IsGstEnabled, t.tent_CompanyId AS CompanyId, t.tent_Prefix
  FROM (SELECT COUNT(*) + 1 AS NextNumber FROM gym_billingpayment p JOIN gym_billing b ON b.Bill_BillingID = p.Bipy_BillNo
        WHERE p.Bipy_tenantId = tenantid AND b.Bill_CreatedDate >= `date` AND b.Bill_CreatedDate < DATE_ADD(`date`, INTERVAL 1 YEAR)) n
  LEFT JOIN tenant t ON t.tent_tenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS gym_billing_insert$$
-- One bill (Bill_CreatedDate as yyyy-MM-dd HH:mm:ss or, from a POS bill, dd-MMM-yyyy HH:mm; bill_col1 date text, bill_col2 amount,
-- bill_col3 extra charges with tax, bill_col11/12 numbers); returns its id.
CREATE PROCEDURE gym_billing_insert(IN Bill_TenantId INT, IN Bill_BillMemberName VARCHAR(200), IN Bill_MemberCommonID INT, IN Bill_Notes VARCHAR(1000),
  IN Bill_Status VARCHAR(20), IN Bill_GroupId VARCHAR(50), IN Bill_CreatedBy INT, IN Bill_CreatedDate VARCHAR(30), IN bill_col1 VARCHAR(20),
  IN bill_col2 DECIMAL(18,2), IN bill_col3 DECIMAL(18,2), IN bill_col11 VARCHAR(50), IN bill_col12 VARCHAR(50), IN bill_col20 VARCHAR(50), IN BillOwner VARCHAR(100))
BEGIN
  INSERT INTO gym_billing (Bill_TenantId, Bill_BillMemberName, Bill_MemberCommonID, Bill_Notes, Bill_Status, Bill_GroupId, Bill_CreatedBy, Bill_CreatedDate,
    Bill_Date, Bill_Amount, Bill_AdditionalAmount, Bill_Balance, Bill_No, Bill_GeneratedNo, Bill_ExternalNo, BillOwner)
  VALUES (Bill_TenantId, Bill_BillMemberName, Bill_MemberCommonID, Bill_Notes, Bill_Status, Bill_GroupId, Bill_CreatedBy,
    CASE WHEN Bill_CreatedDate LIKE '__-___-%' THEN STR_TO_DATE(Bill_CreatedDate, '%d-%b-%Y %H:%i') ELSE Bill_CreatedDate END, bill_col1, IFNULL(bill_col2, 0), IFNULL(bill_col3, 0), IFNULL(bill_col2, 0) + IFNULL(bill_col3, 0), bill_col11, bill_col12, bill_col20, BillOwner);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS gym_billingLink_insert$$
CREATE PROCEDURE gym_billingLink_insert(IN Libi_TenantId INT, IN Libi_memberProductInfoId INT, IN Libi_BillingId INT)
BEGIN
  INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS gym_billingreceipt_insert$$
CREATE PROCEDURE gym_billingreceipt_insert(IN Bire_TenantId INT, IN Bire_BillNo INT, IN Bire_Comments VARCHAR(1000), IN Bire_CreatedDate DATETIME,
  IN Bire_CreatedBy INT, IN Bire_ReceiptDate DATETIME, IN Bire_col5 VARCHAR(50), IN Bire_col6 VARCHAR(50), IN Bire_col12 VARCHAR(50))
BEGIN
  INSERT INTO gym_billingreceipt (Bire_TenantId, Bire_BillNo, Bire_Comments, Bire_CreatedDate, Bire_CreatedBy, Bire_ReceiptDate, Bire_ReceiptNo, Bire_GeneratedNo, Bire_ExternalNo)
  VALUES (Bire_TenantId, Bire_BillNo, Bire_Comments, Bire_CreatedDate, Bire_CreatedBy, Bire_ReceiptDate, Bire_col5, Bire_col6, Bire_col12);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS gym_billingpayment_insert$$
-- One payment of a bill (Bipy_col1 receipt number, or a gift voucher's two GUIDs; Bipy_col10 date it applies from); returns its id.
CREATE PROCEDURE gym_billingpayment_insert(IN Bipy_tenantId INT, IN Bipy_BillNo INT, IN Bipy_AmountPaid DECIMAL(18,2), IN Bipy_PaymentType VARCHAR(50),
  IN Bipy_bankName VARCHAR(100), IN Bipy_ChequeNo VARCHAR(50), IN Bipy_ChequeDate VARCHAR(30), IN Bipy_ChequeStatus VARCHAR(20), IN Bipy_col1 VARCHAR(100), IN Bipy_col10 DATETIME)
BEGIN
  INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType, Bipy_bankName, Bipy_ChequeNo, Bipy_ChequeDate, Bipy_ChequeStatus, Bipy_ReceiptNo, Bipy_AppliedDate)
  VALUES (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid, Bipy_PaymentType, Bipy_bankName, Bipy_ChequeNo, Bipy_ChequeDate, Bipy_ChequeStatus, Bipy_col1, Bipy_col10);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS gym_billingreceiptlink_insert$$
CREATE PROCEDURE gym_billingreceiptlink_insert(IN Birl_TenantId INT, IN Birl_ReceiptId INT, IN Birl_BillId INT, IN Birl_PaymentId INT)
BEGIN
  INSERT INTO gym_billingreceiptlink (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId) VALUES (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS gym_receiptadditionalpayment_insert$$
-- Ties the bill's extra charges to its receipt.
CREATE PROCEDURE gym_receiptadditionalpayment_insert(IN Tenantid INT, IN Billid INT, IN Receiptid INT, IN Createdby INT, IN CreatedDate DATETIME)
BEGIN
  UPDATE gym_billingadditionalpayment SET adpy_PurchaseDate = IFNULL(adpy_PurchaseDate, CreatedDate)
  WHERE adpy_fkBillId = Billid AND adpy_tenantid = Tenantid;
END$$

DROP PROCEDURE IF EXISTS Proc_Insert_BillTransaction$$
CREATE PROCEDURE Proc_Insert_BillTransaction(IN BillId INT, IN ReceiptId INT, IN RecordId INT, IN Paymentmode VARCHAR(50), IN Credit DECIMAL(18,2),
  IN Debit DECIMAL(18,2), IN RecordType VARCHAR(20), IN CreatedDate DATETIME, IN CreatedBy VARCHAR(20), IN Description VARCHAR(200), IN Tenantid INT,
  IN PaymentStatus VARCHAR(20), IN Pagename VARCHAR(50))
BEGIN
  INSERT INTO gym_billtransaction (BillId, ReceiptId, RecordId, Paymentmode, Credit, Debit, RecordType, CreatedDate, CreatedBy, Description, Tenantid, PaymentStatus, Pagename)
  VALUES (BillId, ReceiptId, RecordId, Paymentmode, Credit, Debit, RecordType, CreatedDate, CreatedBy, Description, Tenantid, PaymentStatus, Pagename);
END$$

DROP PROCEDURE IF EXISTS Proc_Update_BillTransaction$$
-- Updates the bill's row of the same record type and record (or adds it).
CREATE PROCEDURE Proc_Update_BillTransaction(IN BillId INT, IN ReceiptId INT, IN RecordId INT, IN Paymentmode VARCHAR(50), IN Credit DECIMAL(18,2),
  IN Debit DECIMAL(18,2), IN RecordType VARCHAR(20), IN UpdatedDate VARCHAR(30), IN UpdatedBy VARCHAR(20), IN Description VARCHAR(200), IN Tenantid INT,
  IN PaymentStatus VARCHAR(20), IN Pagename VARCHAR(50))
BEGIN
  UPDATE gym_billtransaction t SET t.ReceiptId = ReceiptId, t.Paymentmode = Paymentmode, t.Credit = Credit, t.Debit = Debit, t.Description = Description,
    t.PaymentStatus = PaymentStatus, t.Pagename = Pagename, t.UpdatedDate = UpdatedDate, t.UpdatedBy = UpdatedBy
  WHERE t.BillId = BillId AND t.RecordType = RecordType AND t.RecordId = RecordId;
  IF ROW_COUNT() = 0 THEN
    INSERT INTO gym_billtransaction (BillId, ReceiptId, RecordId, Paymentmode, Credit, Debit, RecordType, Description, Tenantid, PaymentStatus, Pagename, UpdatedDate, UpdatedBy)
    VALUES (BillId, ReceiptId, RecordId, Paymentmode, Credit, Debit, RecordType, Description, Tenantid, PaymentStatus, Pagename, UpdatedDate, UpdatedBy);
  END IF;
END$$

DELIMITER ;
DELIMITER $$

DROP PROCEDURE IF EXISTS proc_mstBillReceiptClosingPeriod_checkifexist$$
-- The tenant's closing period that covers the given half month (brcp_status false = closed).
CREATE PROCEDURE proc_mstBillReceiptClosingPeriod_checkifexist(IN brcp_tenantid INT, IN brcp_fromdate DATETIME, IN brcp_todate DATETIME)
BEGIN
  SELECT c.brcp_Id, c.brcp_fromdate, c.brcp_todate, c.brcp_status FROM mstBillReceiptClosingPeriod c
  WHERE c.brcp_tenantid = brcp_tenantid AND c.brcp_fromdate <= brcp_todate AND c.brcp_todate >= brcp_fromdate
  ORDER BY c.brcp_Id LIMIT 1;
END$$

DROP PROCEDURE IF EXISTS Gym_MemberCommon_Get_Data$$
-- Balance: the member's prepaid wallet.
CREATE PROCEDURE Gym_MemberCommon_Get_Data(IN meco_commonid INT, IN meco_tenantid INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_FirstName, m.meco_LastName, IFNULL(m.meco_addrCountry, 0) AS meco_addrCountry, IFNULL(m.meco_addrState, 0) AS meco_addrState,
    m.meco_Balance, m.meco_MobileCountryCode, m.meco_MobileNo, m.meco_SecondMobileCountryCode, m.meco_SecondMobileNo, m.meco_EmailAddress,
    m.meco_PrepaidBalance AS Balance
  FROM gym_memberCommon m WHERE m.meco_Commonid = meco_commonid;
END$$

DROP PROCEDURE IF EXISTS proc_GetTenant_ById$$
-- TenantBLL.GetTenantById sends @Tenantid; the billing and upgrade callers send the id by position.
CREATE PROCEDURE proc_GetTenant_ById(IN Tenantid INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_Name, t.tent_Currency, IFNULL(t.ComplainceName, '') AS ComplainceName, IFNULL(t.tent_Country, 0) AS tent_Country, IFNULL(t.tent_State, 0) AS tent_State
  FROM tenant t WHERE t.tent_tenantId = Tenantid;
END$$

DROP PROCEDURE IF EXISTS Save_Tax_For_MemberShip$$
-- The membership taxes of a bill, one JSON array of {id, name, percent, value, memberproductinfoid}.
CREATE PROCEDURE Save_Tax_For_MemberShip(IN p_membership_tax LONGTEXT)
BEGIN
  INSERT INTO gym_billingtax (Tax_For, Tax_RefId, Tax_TaxId, Tax_Name, Tax_Percent, Tax_Value)
  SELECT 'membership', j.ref, j.id, j.name, j.pct, j.val FROM JSON_TABLE(p_membership_tax, '$[*]' COLUMNS (
    ref INT PATH '$.memberproductinfoid', id INT PATH '$.id', name VARCHAR(100) PATH '$.name', pct DECIMAL(9,4) PATH '$.percent', val DECIMAL(18,2) PATH '$.value')) j;
END$$

DROP PROCEDURE IF EXISTS Save_Tax_For_AdditionalPayment$$
CREATE PROCEDURE Save_Tax_For_AdditionalPayment(IN p_additionalpayment_tax LONGTEXT)
BEGIN
  INSERT INTO gym_billingtax (Tax_For, Tax_RefId, Tax_TaxId, Tax_Name, Tax_Percent, Tax_Value)
  SELECT 'additionalpayment', j.ref, j.id, j.name, j.pct, j.val FROM JSON_TABLE(p_additionalpayment_tax, '$[*]' COLUMNS (
    ref INT PATH '$.additionalpaymentid', id INT PATH '$.id', name VARCHAR(100) PATH '$.name', pct DECIMAL(9,4) PATH '$.percent', val DECIMAL(18,2) PATH '$.value')) j;
END$$

DROP PROCEDURE IF EXISTS proc_insert_gym_followup_forcomments$$
-- A member's follow-up (a bill left with a balance); returns its id.
CREATE PROCEDURE proc_insert_gym_followup_forcomments(IN memberid INT, IN followuptype VARCHAR(100), IN followupstatus VARCHAR(50), IN callcomments VARCHAR(1000),
  IN followupdate DATETIME, IN nextfollowupdate DATETIME, IN createdby INT, IN tenantId INT, IN AssignTo VARCHAR(20))
BEGIN
  INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_Type, fol_Status, fol_Comments, fol_Date, fol_NextDate, fol_AssignTo, fol_CreatedBy)
  VALUES (tenantId, memberid, followuptype, followupstatus, callcomments, followupdate, nextfollowupdate, AssignTo, createdby);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS proc_insert_gym_followup_forcomments_New$$
CREATE PROCEDURE proc_insert_gym_followup_forcomments_New(IN memberid INT, IN followuptype VARCHAR(100), IN followupstatus VARCHAR(50), IN callcomments VARCHAR(1000),
  IN followupdate DATETIME, IN nextfollowupdate DATETIME, IN createdby INT, IN tenantId INT, IN AssignTo VARCHAR(20))
BEGIN
  INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_Type, fol_Status, fol_Comments, fol_Date, fol_NextDate, fol_AssignTo, fol_CreatedBy)
  VALUES (tenantId, memberid, followuptype, followupstatus, callcomments, followupdate, nextfollowupdate, AssignTo, createdby);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_UpdateBalanceInBilling$$
-- A bill's balance: its amount and extra charges less the payments on it that are not bounced or
-- cancelled and less the amounts written off (BillingReceipt_WriteOffBLL).
CREATE PROCEDURE Proc_UpdateBalanceInBilling(IN BillingId INT)
BEGIN
  UPDATE gym_billing b SET b.Bill_Balance = b.Bill_Amount + b.Bill_AdditionalAmount -
    (SELECT IFNULL(SUM(p.Bipy_AmountPaid), 0) FROM gym_billingpayment p WHERE p.Bipy_BillNo = b.Bill_BillingID
       AND LOWER(IFNULL(p.Bipy_ChequeStatus, '')) NOT IN ('bounced', 'cancelled'))
    - (SELECT IFNULL(SUM(w.Amt), 0) FROM All_billingReceipt_WriteOff w WHERE w.Billingid = b.Bill_BillingID AND w.Status = 'allowed')
  WHERE b.Bill_BillingID = BillingId;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS UpdateBalance_InMemberEnrollment$$
-- The member's outstanding balance: what his bills (cancelled ones aside) charge less the payments
-- on them that are not bounced or cancelled and less the amounts written off.
CREATE PROCEDURE UpdateBalance_InMemberEnrollment(IN MemberId INT)
BEGIN
  UPDATE gym_memberCommon m SET m.meco_Balance =
    (SELECT IFNULL(SUM(b.Bill_Amount + b.Bill_AdditionalAmount), 0) FROM gym_billing b
      WHERE b.Bill_MemberCommonID = m.meco_Commonid AND IFNULL(b.Bill_Status, '') <> 'Cancelled')
    - (SELECT IFNULL(SUM(p.Bipy_AmountPaid), 0) FROM gym_billingpayment p JOIN gym_billing b ON b.Bill_BillingID = p.Bipy_BillNo
      WHERE b.Bill_MemberCommonID = m.meco_Commonid AND IFNULL(b.Bill_Status, '') <> 'Cancelled'
        AND LOWER(IFNULL(p.Bipy_ChequeStatus, '')) NOT IN ('bounced', 'cancelled'))
    - (SELECT IFNULL(SUM(w.Amt), 0) FROM All_billingReceipt_WriteOff w JOIN gym_billing b ON b.Bill_BillingID = w.Billingid
      WHERE b.Bill_MemberCommonID = m.meco_Commonid AND IFNULL(b.Bill_Status, '') <> 'Cancelled' AND w.Status = 'allowed')
  WHERE m.meco_Commonid = MemberId;
END$$

DROP PROCEDURE IF EXISTS UpdateBillDetailsInBilling$$
CREATE PROCEDURE UpdateBillDetailsInBilling(IN BillingId INT, IN BillAtId INT, IN BillForId INT)
BEGIN
  UPDATE gym_billing b SET b.Bill_AtId = BillAtId, b.Bill_ForId = BillForId WHERE b.Bill_BillingID = BillingId;
END$$

DROP PROCEDURE IF EXISTS UpdateMemberBillingInfoAll$$
-- The member's last bill and the club it was billed at.
CREATE PROCEDURE UpdateMemberBillingInfoAll(IN MemberId INT, IN BillingId INT, IN TenantId INT, IN BillAtId INT, IN BillForId INT, IN MemberProductInfoId INT)
BEGIN
  UPDATE gym_memberCommon m SET m.meco_LastBillId = BillingId, m.meco_BillAtId = BillAtId WHERE m.meco_Commonid = MemberId;
  -- 006's membership bill refreshes the bill's and the member's balances through this call only.
  UPDATE gym_billing b SET b.Bill_Balance = b.Bill_Amount + b.Bill_AdditionalAmount -
    (SELECT IFNULL(SUM(p.Bipy_AmountPaid), 0) FROM gym_billingpayment p WHERE p.Bipy_BillNo = b.Bill_BillingID
       AND LOWER(IFNULL(p.Bipy_ChequeStatus, '')) NOT IN ('bounced', 'cancelled'))
  WHERE b.Bill_BillingID = BillingId;
  CALL UpdateBalance_InMemberEnrollment(MemberId);
END$$

DROP PROCEDURE IF EXISTS FunUpdateMemberStatus$$
-- Active while one of the member's products runs today, else Inactive.
CREATE PROCEDURE FunUpdateMemberStatus(IN MemberId INT)
BEGIN
  -- 'Active' while the member has a membership or product in force or a booking to come (004 and 006 call it);
  -- a member's first bill gives the enrolment date (the day of his first membership), which 006's upgrade reads.
  UPDATE gym_memberCommon m SET m.meco_EnrollmentDate = IFNULL(m.meco_EnrollmentDate,
      (SELECT DATE(MIN(p.Mepi_CreatedDate)) FROM gym_memberproductinfo p WHERE p.Mepi_MemberId = m.meco_Commonid)),
    m.meco_Status = IF(EXISTS (SELECT 1 FROM gym_memberproductinfo p WHERE p.Mepi_MemberId = m.meco_Commonid
      AND p.Mepi_Status = 1 AND CURDATE() BETWEEN DATE(p.Mepi_ActivationDate) AND DATE(p.Mepi_ExpiryDate))
    OR EXISTS (SELECT 1 FROM ServiceSeanceAllocation a WHERE a.MemberId = m.meco_Commonid AND a.ProductStatus = 1
      AND (a.ExpiryDate IS NULL OR a.ExpiryDate >= CURDATE()))
    OR EXISTS (SELECT 1 FROM ScheduleXref_Members x WHERE x.MemberId = m.meco_Commonid AND x.StatusId NOT IN (3, 4)
      AND x.StartDate >= NOW()), 'Active', 'InActive')
  WHERE m.meco_Commonid = MemberId;
END$$

DROP PROCEDURE IF EXISTS Proc_GetMemberProductInfo$$
-- The memberships of a bill (or the one given; a NULL or 0 membership is all of the bill's, a NULL
-- bill the membership alone) with what their revenue schedule needs, then their freezes and their
-- sessions used by month. The older callers (RevenueCommon.GetTotalDeferred, MembershipCancelledRev,
-- RefundRev) send the bill as p_RevRecog.
CREATE PROCEDURE Proc_GetMemberProductInfo(IN p_billid INT, IN p_memberproductinfoid INT, IN p_RevRecog INT)
BEGIN
  SET p_billid = IFNULL(p_billid, p_RevRecog);
  DROP TEMPORARY TABLE IF EXISTS tmp_bill_mepi;
  CREATE TEMPORARY TABLE tmp_bill_mepi AS SELECT m.Mepi_MemberProductInfoId AS id FROM gym_memberproductinfo m
  WHERE (p_billid IS NULL OR EXISTS (SELECT 1 FROM gym_billinglink l WHERE l.Libi_BillingId = p_billid AND l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId))
    AND (IFNULL(p_memberproductinfoid, 0) = 0 OR m.Mepi_MemberProductInfoId = p_memberproductinfoid);
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_ProductID, m.Mepi_ProdType,
    IFNULL(m.Mepi_NoOfSession, 0) AS mepi_noofsession, IF(IFNULL(m.Mepi_NoOfSession, 0) > 0, 1, 0) AS IsSessionBased,
    IFNULL(m.Mepi_ActualAmount, 0) AS Amount, IFNULL(m.Mepi_DiscountAmount, 0) AS DiscountAmount, m.Mepi_ActualAmount, '' AS Mepi_Column33,
    m.Mepi_tenantId AS TenantId, m.Mepi_MemberId AS MemberId,
    IFNULL(p_billid, (SELECT MAX(l.Libi_BillingId) FROM gym_billinglink l WHERE l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId)) AS BillNo
  FROM gym_memberproductinfo m JOIN tmp_bill_mepi t ON t.id = m.Mepi_MemberProductInfoId;
  SELECT f.MemberProductInfoId AS prfr_MemberProductInfoId, f.FreezFromDate AS prfr_FreezFromDate, f.FreezToDate AS prfr_FreezToDate
  FROM Ac_MemberProduct_Freeze f JOIN tmp_bill_mepi t ON t.id = f.MemberProductInfoId WHERE IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled');
  SELECT MONTH(x.StartDate) AS Month, YEAR(x.StartDate) AS Year, x.MemberProductInfoId AS memberproductinfoid, COUNT(*) AS TotalUsed
  FROM ScheduleXref_Members x JOIN tmp_bill_mepi t ON t.id = x.MemberProductInfoId WHERE IFNULL(x.Used, 0) = 1
  GROUP BY MONTH(x.StartDate), YEAR(x.StartDate), x.MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_GetMemberProductInfo_Bulk$$
CREATE PROCEDURE Proc_GetMemberProductInfo_Bulk(IN p_billids VARCHAR(4000), IN p_memberproductinfoids VARCHAR(4000))
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_ProductID, m.Mepi_ProdType,
    IFNULL(m.Mepi_NoOfSession, 0) AS mepi_noofsession, IF(IFNULL(m.Mepi_NoOfSession, 0) > 0, 1, 0) AS IsSessionBased,
    IFNULL(m.Mepi_ActualAmount, 0) AS Amount, IFNULL(m.Mepi_DiscountAmount, 0) AS DiscountAmount,
    m.Mepi_tenantId AS TenantId, m.Mepi_MemberId AS MemberId, IFNULL(l.Libi_BillingId, 0) AS BillNo
  FROM gym_memberproductinfo m LEFT JOIN gym_billinglink l ON l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId
  WHERE FIND_IN_SET(m.Mepi_MemberProductInfoId, p_memberproductinfoids) > 0 OR FIND_IN_SET(l.Libi_BillingId, p_billids) > 0;
END$$

DROP PROCEDURE IF EXISTS Proc_Insert_RevenueRecognition$$
-- A membership's monthly schedule (JSON rows of RevenueCommon.GetRevenueRecognitionStructure): the
-- value of a month is its active days (or the sessions) times the value per day. A month written
-- again (an upgrade recognising the membership its bill already did) replaces the earlier row.
CREATE PROCEDURE Proc_Insert_RevenueRecognition(IN p_RevRecog LONGTEXT)
BEGIN
  DELETE r FROM revenue_recognition r JOIN JSON_TABLE(p_RevRecog, '$[*]' COLUMNS (mepi INT PATH '$.MemberProductInfoId', mon INT PATH '$.Month', yr INT PATH '$.year')) j
    ON r.MemberProductInfoId = j.mepi AND r.Month = j.mon AND r.Year = j.yr;
  INSERT INTO revenue_recognition (MemberProductInfoId, Month, Year, Days, ValidDays, ActiveDays, PerDayValue, DiscountPerDayValue, RecognizedValue,
    IsSessionBased, NoofSessions, TenantId, MemberId, BillNo, CreatedBy, CreatedDate)
  SELECT j.mepi, j.mon, j.yr, j.days, j.validdays, j.activedays, j.perday, j.discperday,
    ROUND(IF(j.sess = 1, 0, j.activedays * j.perday), 2), j.sess, j.nsess, j.tenant, j.member, j.billno, j.createdby, j.createddate
  FROM JSON_TABLE(p_RevRecog, '$[*]' COLUMNS (
    mepi INT PATH '$.MemberProductInfoId', mon INT PATH '$.Month', yr INT PATH '$.year', days INT PATH '$.Days', validdays INT PATH '$.ValidDays',
    activedays INT PATH '$.ActiveDays', perday DECIMAL(18,6) PATH '$.PerDayValue', discperday DECIMAL(18,6) PATH '$.DiscountPerDayValue',
    sess INT PATH '$.IsSessionBased', nsess INT PATH '$.NoofSessions', tenant INT PATH '$.TenantId', member INT PATH '$.MemberId',
    billno INT PATH '$.BillNo', createdby INT PATH '$.CreatedBy', createddate DATETIME PATH '$.CreatedDate')) j;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_GetAdditionalPayment$$
-- The extra charges (POS products) of a bill.
CREATE PROCEDURE Proc_GetAdditionalPayment(IN p_billid INT)
BEGIN
  SELECT a.Adpy_Id AS AdditionalPaymentId, IFNULL(a.adpy_PurchaseDate, b.Bill_CreatedDate) AS PurchaseDate, a.adpy_Amount AS Amount,
    a.adpy_DiscountAmount AS DiscountAmount, IFNULL(a.adpy_AdditionalPaymentMasterId, 0) AS AdditionalPaymentMasterId,
    a.adpy_tenantid AS TenantId, b.Bill_MemberCommonID AS MemberId, a.adpy_fkBillId AS BillNo
  FROM gym_billingadditionalpayment a JOIN gym_billing b ON b.Bill_BillingID = a.adpy_fkBillId
  WHERE a.adpy_fkBillId = p_billid;
END$$

DROP PROCEDURE IF EXISTS Proc_Insert_RevenueRecognition_PosProduct$$
CREATE PROCEDURE Proc_Insert_RevenueRecognition_PosProduct(IN p_RevRecog LONGTEXT)
BEGIN
  INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, DiscountAmount, RecognizedDate, TenantId, MemberId, BillNo, CreatedBy, CreatedDate)
  SELECT j.ap, j.mon, j.yr, j.amt, j.disc, j.recog, j.tenant, j.member, j.billno, j.createdby, j.createddate
  FROM JSON_TABLE(p_RevRecog, '$[*]' COLUMNS (
    ap INT PATH '$.AdditionalPaymentId', mon INT PATH '$.Month', yr INT PATH '$.Year', amt DECIMAL(18,2) PATH '$.Amount',
    disc DECIMAL(18,2) PATH '$.DiscountAmount', recog DATE PATH '$.RecognizedDate', tenant INT PATH '$.TenantId', member INT PATH '$.MemberId',
    billno INT PATH '$.BillNo', createdby INT PATH '$.CreatedBy', createddate DATETIME PATH '$.CreatedDate')) j;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_update_delete_gifvoucher_recognition$$
-- Gift vouchers redeemed on the bill: the value they pay is recognized in the month of redemption
-- (the voucher's sale stays deferred until then). Run again for a bill, it replaces its rows.
CREATE PROCEDURE proc_update_delete_gifvoucher_recognition(IN p_billid INT)
BEGIN
  DELETE FROM revenue_recognition_pos WHERE BillNo = p_billid AND AdditionalPaymentId = 0;
  INSERT INTO revenue_recognition_pos (AdditionalPaymentId, Month, Year, Amount, DiscountAmount, RecognizedDate, TenantId, MemberId, BillNo, CreatedDate)
  SELECT 0, MONTH(b.Bill_CreatedDate), YEAR(b.Bill_CreatedDate), p.Bipy_AmountPaid, 0, DATE(b.Bill_CreatedDate), b.Bill_TenantId, b.Bill_MemberCommonID, b.Bill_BillingID, NOW()
  FROM gym_billingpayment p JOIN gym_billing b ON b.Bill_BillingID = p.Bipy_BillNo
  WHERE p.Bipy_BillNo = p_billid AND LOWER(p.Bipy_PaymentType) = 'gift voucher';
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_oracle_insert_into_invoice_receipt$$
-- Stages the new bill's invoice (its amount) and each of its payments as receipts for the export.
CREATE PROCEDURE proc_oracle_insert_into_invoice_receipt(IN p_BillID INT)
BEGIN
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'invoice', b.Bill_BillingID, b.Bill_BillingID, b.Bill_Amount + b.Bill_AdditionalAmount, b.Bill_TenantId, b.Bill_CreatedDate
  FROM gym_billing b WHERE b.Bill_BillingID = p_BillID;
  INSERT INTO oracle_invoice_receipt (oir_Type, oir_BillId, oir_RefId, oir_Amount, oir_TenantId, oir_Date)
  SELECT 'receipt', p.Bipy_BillNo, p.Bipy_PaymentId, p.Bipy_AmountPaid, p.Bipy_tenantId, b.Bill_CreatedDate
  FROM gym_billingpayment p JOIN gym_billing b ON b.Bill_BillingID = p.Bipy_BillNo WHERE p.Bipy_BillNo = p_BillID;
END$$

DELIMITER ;
DELIMITER $$

DROP PROCEDURE IF EXISTS gym_changepaymenthistory_insert$$
CREATE PROCEDURE gym_changepaymenthistory_insert(IN paymentId INT, IN amount DECIMAL(18,2), IN chequedate VARCHAR(30), IN chequeno VARCHAR(200),
  IN updatedby INT, IN updateddate VARCHAR(30), IN ccexpirydate VARCHAR(30), IN tenantId INT)
BEGIN
  INSERT INTO gym_changepaymenthistory (paymentId, amount, chequedate, chequeno, ccexpirydate, updatedby, updateddate, tenantId)
  VALUES (paymentId, amount, chequedate, chequeno, ccexpirydate, updatedby, updateddate, tenantId);
  SELECT LAST_INSERT_ID();
END$$

DELIMITER ;
DELIMITER $$

DROP PROCEDURE IF EXISTS Gym_Global_Variables_Get$$
-- The tenant's parameters of one class.
CREATE PROCEDURE Gym_Global_Variables_Get(IN Prm_Class VARCHAR(100), IN Prm_Tenantid INT)
BEGIN
  SELECT p.PRM_Id, p.PRM_Class, p.PRM_TEXT, p.PRM_Value AS prm_value, p.prm_Status AS prm_status FROM gym_Parameters p
  WHERE p.PRM_Class = Prm_Class AND p.PRM_TenantID = Prm_Tenantid ORDER BY p.PRM_Id;
END$$

DELIMITER ;
