-- Procedures of 004 PRITANIX's freeze extras (FreezeBLL, MembershipDetailsBLL), membership details,
-- gift vouchers and payment modes (Payment, BillingBLL, HelperBLL) and revenue clean-ups (RefundRev,
-- FreezRev, ExpiryDateChange, UpgradeBLL).
DELIMITER $$

-- ---------------------------------------------------------------- freeze extras

DROP PROCEDURE IF EXISTS Proc_CheckFreezingAdditionalPayment$$
-- Value 1 when the bill is the charge of a freeze of the club, else 0.
CREATE PROCEDURE Proc_CheckFreezingAdditionalPayment(IN Billid INT, IN TenantId INT)
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM Ac_MemberProduct_Freeze f WHERE f.Billid = Billid AND f.tenantId = TenantId), 1, 0) AS Value;
END$$

DROP PROCEDURE IF EXISTS MemberProduct_Freeze_Product__GetAll_Centralized$$
-- The freezes of the member at the club (of one membership when given); a filter left NULL takes all.
CREATE PROCEDURE MemberProduct_Freeze_Product__GetAll_Centralized(IN p_prfr_id INT, IN p_prfr_CustomerId INT, IN p_prfr_ProductId INT,
  IN p_prfr_FreezFromDate DATETIME, IN p_prfr_FreezToDate DATETIME, IN p_prfr_CreatedBy INT, IN p_prfr_UpdatedBy INT, IN p_prfr_CreatedDate DATETIME,
  IN p_prfr_UpdatedDate DATETIME, IN p_prfr_PackageId INT, IN p_prfr_CampaginId INT, IN p_prfr_tenantId INT, IN p_prfr_Status VARCHAR(50),
  IN p_prfr_MemberProductInfoId INT, IN p_prfr_GroupPaymentId VARCHAR(50))
BEGIN
  SELECT f.Id AS prfr_Id, f.CustomerId AS prfr_CustomerId, f.ProductId AS prfr_ProductId, p.prod_name, f.FreezFromDate AS prfr_FreezFromDate,
    f.FreezToDate AS prfr_FreezToDate, f.Status AS prfr_Status, f.Comments AS prfr_Comments, f.MemberProductInfoId AS prfr_MemberProductInfoId,
    f.Billid AS prfr_Billid, f.CreatedDate AS prfr_CreatedDate
  FROM Ac_MemberProduct_Freeze f LEFT JOIN gym_product p ON p.prod_Id = f.ProductId
  WHERE f.CustomerId = p_prfr_CustomerId AND f.tenantId = p_prfr_tenantId
    AND (p_prfr_MemberProductInfoId IS NULL OR f.MemberProductInfoId = p_prfr_MemberProductInfoId)
    AND (p_prfr_id IS NULL OR f.Id = p_prfr_id) AND (p_prfr_Status IS NULL OR f.Status = p_prfr_Status)
  ORDER BY f.FreezFromDate;
END$$

DROP PROCEDURE IF EXISTS MemberProductInfo_GetSingle$$
-- One membership of the club (of the member, when given).
CREATE PROCEDURE MemberProductInfo_GetSingle(IN par_Mepi_tenantId INT, IN par_Mepi_MemberProductInfoId INT, IN par_Mepi_MemberId INT)
BEGIN
  SELECT m.*, p.prod_name FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberProductInfoId = par_Mepi_MemberProductInfoId AND m.Mepi_tenantId = par_Mepi_tenantId
    AND (par_Mepi_MemberId IS NULL OR m.Mepi_MemberId = par_Mepi_MemberId);
END$$

DROP PROCEDURE IF EXISTS Proc_getcancelfreezefromandtodate$$
-- The dates of the freezes charged on the bill (of the member, of the member contract's memberships).
CREATE PROCEDURE Proc_getcancelfreezefromandtodate(IN Billid INT, IN memberid INT, IN mcontractid INT)
BEGIN
  SELECT f.Id AS prfr_Id, f.MemberProductInfoId, f.FreezFromDate, f.FreezToDate, f.Status
  FROM Ac_MemberProduct_Freeze f JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = f.MemberProductInfoId
  WHERE (Billid IS NULL OR f.Billid = Billid) AND (memberid IS NULL OR f.CustomerId = memberid)
    AND (mcontractid IS NULL OR m.Mepi_MemberContractId = mcontractid);
END$$

DROP PROCEDURE IF EXISTS proc_GetMembership$$
-- The member's memberships (one when given) at the clubs of the company (any when NULL).
CREATE PROCEDURE proc_GetMembership(IN memberId INT, IN memberproductinfoid INT, IN companyId INT)
BEGIN
  SELECT m.*, p.prod_name FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  LEFT JOIN tenant t ON t.tent_tenantId = m.Mepi_tenantId
  WHERE m.Mepi_MemberId = memberId AND (memberproductinfoid IS NULL OR m.Mepi_MemberProductInfoId = memberproductinfoid)
    AND (companyId IS NULL OR t.tent_CompanyId = companyId);
END$$

DROP PROCEDURE IF EXISTS proc_GetMemberProductInfo_ForFreeze$$
-- The membership to freeze with its product's freeze limits and the freezes taken.
CREATE PROCEDURE proc_GetMemberProductInfo_ForFreeze(IN memberId INT, IN memberproductinfoid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_Status,
    m.Mepi_FreezeAttempt, p.prod_min_freezing_day, p.prod_max_freezing_day
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberId = memberId AND m.Mepi_MemberProductInfoId = memberproductinfoid;
END$$

DROP PROCEDURE IF EXISTS proc_Reset_Activation_Expairy_Date_OnFreeze$$
-- New activation and expiry dates of memberships (JSON rows); how many changed.
CREATE PROCEDURE proc_Reset_Activation_Expairy_Date_OnFreeze(IN mepi_jsondata LONGTEXT)
BEGIN
  UPDATE gym_memberproductinfo m JOIN JSON_TABLE(mepi_jsondata, '$[*]' COLUMNS (id INT PATH '$.Mepi_MemberProductInfoId',
    act DATETIME PATH '$.Mepi_ActivationDate', exp DATETIME PATH '$.Mepi_ExpiryDate')) j ON j.id = m.Mepi_MemberProductInfoId
  SET m.Mepi_ActivationDate = j.act, m.Mepi_ExpiryDate = j.exp;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS FreezedProductInfo_updateNew$$
-- The frozen membership's status and expiry; the membership as it now is.
CREATE PROCEDURE FreezedProductInfo_updateNew(IN Mepi_MemberProductInfoId INT, IN status INT, IN Mepi_ExpiryDate DATETIME)
BEGIN
  UPDATE gym_memberproductinfo m SET m.Mepi_Status = status, m.Mepi_ExpiryDate = Mepi_ExpiryDate
  WHERE m.Mepi_MemberProductInfoId = Mepi_MemberProductInfoId;
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_Status, m.Mepi_ExpiryDate FROM gym_memberproductinfo m
  WHERE m.Mepi_MemberProductInfoId = Mepi_MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_getUpgradeData_mepiToID$$
-- When the membership was upgraded into.
CREATE PROCEDURE Proc_getUpgradeData_mepiToID(IN Mepi_upgradetoid INT)
BEGIN
  SELECT u.updg_UpgradeDate AS updg_upgradedate FROM gym_upgrade u WHERE u.updg_MemberProductInfoTo = Mepi_upgradetoid;
END$$

DROP PROCEDURE IF EXISTS proc_GetfrozenMembership$$
-- The freezes (not cancelled) of the member's memberships (one when given) at the company's clubs.
CREATE PROCEDURE proc_GetfrozenMembership(IN memberId INT, IN memberproductinfoid INT, IN companyId INT)
BEGIN
  SELECT f.Id AS prfr_Id, f.MemberProductInfoId AS prfr_MemberProductInfoId, f.FreezFromDate AS prfr_freezfromdate, f.FreezToDate AS prfr_freeztodate
  FROM Ac_MemberProduct_Freeze f LEFT JOIN tenant t ON t.tent_tenantId = f.tenantId
  WHERE f.CustomerId = memberId AND (memberproductinfoid IS NULL OR f.MemberProductInfoId = memberproductinfoid)
    AND (companyId IS NULL OR t.tent_CompanyId = companyId) AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled');
END$$

DROP PROCEDURE IF EXISTS PaymentTypeForFreeze$$
-- The club's payment modes a freeze charge may be paid by.
CREATE PROCEDURE PaymentTypeForFreeze(IN Id INT)
BEGIN
  SELECT t.pt_id AS paty_id, t.pt_name AS paty_type, t.pt_isrequired AS paty_isrequired FROM gym_paymenttype t
  WHERE t.pt_tenantid = Id AND t.pt_status = 1 AND t.pt_forfreeze = 1 ORDER BY t.pt_id;
END$$

-- ---------------------------------------------------------------- membership details

DROP PROCEDURE IF EXISTS GetAllmemberProductList$$
-- The member's memberships with their products.
CREATE PROCEDURE GetAllmemberProductList(IN Mepi_MemberID INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_Status,
    m.Mepi_ActualAmount, m.Mepi_tenantId
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberId = Mepi_MemberID ORDER BY m.Mepi_ActivationDate;
END$$

DROP PROCEDURE IF EXISTS UpdateMembership_Status$$
-- The bill's memberships become active (1), stamped with who and when; how many changed.
CREATE PROCEDURE UpdateMembership_Status(IN BillID INT, IN Changedby INT, IN CurrentDate DATETIME)
BEGIN
  UPDATE gym_memberproductinfo m JOIN gym_billinglink l ON l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId
  SET m.Mepi_Status = 1, m.Mepi_UpdatedBy = Changedby, m.Mepi_UpdatedDate = CurrentDate
  WHERE l.Libi_BillingId = BillID AND m.Mepi_Status <> 1;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS demo_apiproc_getmembersallmemberships$$
-- The member's memberships (filtered by status, type and dates when given; a page of pagesize
-- when given) with package, campaign and contract, sessions booked and used; then the member.
CREATE PROCEDURE demo_apiproc_getmembersallmemberships(IN memberid INT, IN mepi_Status VARCHAR(10), IN mepi_type INT, IN activationdate DATETIME,
  IN expirydate DATETIME, IN page INT, IN pagesize INT, IN sort VARCHAR(10), IN sortcolumn VARCHAR(50))
BEGIN
  DECLARE n INT DEFAULT IFNULL(NULLIF(pagesize, 0), 100000);
  DECLARE skip INT DEFAULT (GREATEST(IFNULL(page, 1), 1) - 1) * n;
  SELECT m.Mepi_MemberId AS mepi_memberid, m.Mepi_tenantId AS mepi_tenantid, m.Mepi_MemberProductInfoId AS mepi_memberproductinfoid,
    m.Mepi_ProductID AS Prod_productid, p.prod_name AS Prod_name, m.Mepi_Status AS mepi_Status, m.Mepi_ActivationDate AS mepi_ActivationDate,
    m.Mepi_ExpiryDate AS mepi_ExpiryDate, IFNULL(m.Mepi_BaseCost, 0) AS mepi_BaseCost, IFNULL(m.Mepi_DiscountAmount, 0) AS mepi_userDiscount,
    IFNULL(m.Mepi_NoOfSession, 0) AS Mepi_NoOfSession,
    (SELECT COUNT(*) FROM ScheduleXref_Members x WHERE x.MemberProductInfoId = m.Mepi_MemberProductInfoId) AS totalBooked,
    (SELECT COUNT(*) FROM ScheduleXref_Members x WHERE x.MemberProductInfoId = m.Mepi_MemberProductInfoId AND IFNULL(x.Used, 0) = 1) AS totalUsed,
    IFNULL(m.Mepi_packageId, 0) AS pack_packageid, k.pack_name AS Pack_Name, IFNULL(m.Mepi_CampaignID, 0) AS Camp_CampaignId, c.Camp_Name,
    IFNULL(m.Mepi_MemberContractId, 0) AS mepi_contractid, cm.ContractName AS contractname
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  LEFT JOIN gym_package k ON k.pack_packageid = m.Mepi_packageId LEFT JOIN gym_campaign c ON c.Camp_CampaignId = m.Mepi_CampaignID
  LEFT JOIN gym_membercontract mc ON mc.MemberContractid = m.Mepi_MemberContractId LEFT JOIN gym_contractmaster cm ON cm.ContractID = mc.Contractid
  WHERE m.Mepi_MemberId = memberid AND (mepi_Status IS NULL OR m.Mepi_Status = mepi_Status)
    AND (IFNULL(mepi_type, 0) = 0 OR m.Mepi_ProdType = mepi_type)
    AND (activationdate IS NULL OR m.Mepi_ActivationDate >= activationdate) AND (expirydate IS NULL OR m.Mepi_ExpiryDate <= expirydate)
  ORDER BY m.Mepi_ActivationDate, m.Mepi_MemberProductInfoId LIMIT n OFFSET skip;
  SELECT g.meco_Commonid, g.meco_FirstName AS meco_Firstname, g.meco_MiddleName, g.meco_LastName AS meco_Lastname, t.tent_Timezone AS tent_timezone
  FROM gym_memberCommon g LEFT JOIN tenant t ON t.tent_tenantId = g.meco_tenantId WHERE g.meco_Commonid = memberid;
END$$

-- ---------------------------------------------------------------- gift vouchers, payment modes

DROP PROCEDURE IF EXISTS proc_getgiftvoucher_bygiftvoucherId$$
-- The club's gift voucher of that number and status; used once a bill has used it (gym_gvusage).
CREATE PROCEDURE proc_getgiftvoucher_bygiftvoucherId(IN par_giftvoucherId VARCHAR(50), IN par_Status VARCHAR(10), IN par_Tenantid INT)
BEGIN
  SELECT g.gv_Number, g.gv_Used OR EXISTS (SELECT 1 FROM gym_gvusage u WHERE u.GVID = g.gv_Number AND u.TenantId = g.gv_TenantId) AS Used, g.gv_ExpiryDate AS GVExpiryDate, g.gv_Amount AS Amount FROM gym_giftvoucher g
  WHERE g.gv_Number = par_giftvoucherId AND g.gv_Status = par_Status AND g.gv_TenantId = par_Tenantid;
END$$

DROP PROCEDURE IF EXISTS proc_getGiftVoucher_voucherid$$
-- The voucher of that number already recorded here.
CREATE PROCEDURE proc_getGiftVoucher_voucherid(IN voucherno VARCHAR(50))
BEGIN
  SELECT g.gv_Id, g.gv_Number FROM gym_giftvoucher g WHERE g.gv_Number = voucherno;
END$$

DROP PROCEDURE IF EXISTS proc_getvgamountused$$
-- The club's credit with the outside voucher service and what its vouchers paid (debit).
CREATE PROCEDURE proc_getvgamountused(IN tenantId INT)
BEGIN
  SELECT IFNULL((SELECT SUM(c.vgc_Amount) FROM gym_vouchagramcredit c WHERE c.vgc_TenantId = tenantId), 0) AS credit,
    IFNULL((SELECT SUM(p.Bipy_AmountPaid) FROM gym_billingpayment p WHERE p.Bipy_tenantId = tenantId AND LOWER(p.Bipy_PaymentType) = 'vouchagram'), 0) AS debit;
END$$

DROP PROCEDURE IF EXISTS Proc_vauchagramnotification_mail$$
-- Who is told that the voucher credit is used up (the 'vouchagram notification' addresses).
CREATE PROCEDURE Proc_vauchagramnotification_mail()
BEGIN
  SELECT GROUP_CONCAT(g.PRM_Value ORDER BY g.PRM_Id) AS Emails FROM gym_Parameters g WHERE g.PRM_Class = 'vouchagram notification' HAVING Emails IS NOT NULL;
END$$

DROP PROCEDURE IF EXISTS Proc_Giftvoucher_Issuedto$$
-- The club's gift vouchers not expired on the day, with the member each was issued to.
CREATE PROCEDURE Proc_Giftvoucher_Issuedto(IN tenantid INT, IN CurrentDate VARCHAR(30))
BEGIN
  SELECT g.gv_Number, g.gv_Amount, g.gv_ExpiryDate, g.gv_Used, g.gv_MemberId, CONCAT_WS(' ', c.meco_FirstName, c.meco_LastName) AS IssuedTo
  FROM gym_giftvoucher g LEFT JOIN gym_memberCommon c ON c.meco_Commonid = g.gv_MemberId
  WHERE g.gv_TenantId = tenantid AND (g.gv_ExpiryDate IS NULL OR DATE(g.gv_ExpiryDate) >= DATE(CurrentDate)) ORDER BY g.gv_Id;
END$$

DROP PROCEDURE IF EXISTS Proc_Bill_BulkGV_Insert$$
-- The gift vouchers sold on a bulk voucher bill (JSON rows); how many were written.
CREATE PROCEDURE Proc_Bill_BulkGV_Insert(IN tvpSupportiveBill_BulkGV LONGTEXT, IN tenantid INT, IN PurchaseDate VARCHAR(30))
BEGIN
  INSERT INTO gym_giftvoucher (gv_Number, gv_TenantId, gv_MemberId, gv_BillId, gv_Amount, gv_ExpiryDate, gv_IssuedDate)
  SELECT j.num, tenantid, j.member, j.bill, j.amount, j.expiry, PurchaseDate
  FROM JSON_TABLE(tvpSupportiveBill_BulkGV, '$[*]' COLUMNS (num VARCHAR(50) PATH '$.GiftVoucherId', member INT PATH '$.MemberId',
    bill INT PATH '$.BillId', amount DECIMAL(18,2) PATH '$.Amount', expiry DATETIME PATH '$.ExpiryDate')) j;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_getDecrementalCampaignData$$
-- The campaign's products (in the package, when given) and their prices.
CREATE PROCEDURE proc_getDecrementalCampaignData(IN p_campaignid INT, IN p_packageid INT, IN p_tenantid INT)
BEGIN
  SELECT c.Camp_CampaignId, c.Camp_Name, cp.cp_PackageId, cp.cp_ProductId, p.prod_name, cp.cp_Price
  FROM gym_campaignproduct cp JOIN gym_campaign c ON c.Camp_CampaignId = cp.cp_CampaignId LEFT JOIN gym_product p ON p.prod_Id = cp.cp_ProductId
  WHERE cp.cp_CampaignId = p_campaignid AND (p_packageid IS NULL OR cp.cp_PackageId = p_packageid)
    AND (p_tenantid IS NULL OR c.Camp_TenantId = p_tenantid) ORDER BY cp.cp_Price DESC, cp.cp_ProductId;
END$$

DROP PROCEDURE IF EXISTS getPaymentMode$$
-- The club's payment modes and whether card details are compulsory.
CREATE PROCEDURE getPaymentMode(IN Id INT)
BEGIN
  SELECT t.pt_id AS paty_id, t.pt_name AS paty_type, t.pt_isrequired AS paty_isrequired FROM gym_paymenttype t
  WHERE t.pt_tenantid = Id AND t.pt_status = 1 ORDER BY t.pt_id;
END$$

DROP PROCEDURE IF EXISTS get_PosDecimal_and_Currency$$
-- The club's parameter of that class (its POS decimals), then its currency.
CREATE PROCEDURE get_PosDecimal_and_Currency(IN tenantid INT, IN value VARCHAR(100))
BEGIN
  SELECT g.PRM_Value AS posdecimal FROM gym_Parameters g WHERE g.PRM_TenantID = tenantid AND g.PRM_Class = value;
  SELECT t.tent_Currency AS currency FROM tenant t WHERE t.tent_tenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS proc_Get_Latest5_Prepaid_Transaction$$
-- The member's five latest prepaid wallet deposits and spends at the club or company.
CREATE PROCEDURE proc_Get_Latest5_Prepaid_Transaction(IN companyid INT, IN tenantid INT, IN enquiryid INT)
BEGIN
  SELECT d.* FROM gym_prepaiddeposittransaction d WHERE d.MemberId = enquiryid AND (d.TenantId = tenantid OR d.CompanyId = companyid)
  ORDER BY d.CreatedDate DESC, d.pdt_Id DESC LIMIT 5;
END$$

DROP PROCEDURE IF EXISTS Billing_PaymentInfo_ObjDataSourceFt$$
-- A page of the club's bills (of the member, of the contract, when given) with kind and what is
-- left to pay; then how many bills there are.
CREATE PROCEDURE Billing_PaymentInfo_ObjDataSourceFt(IN Bill_TenantId INT, IN Bill_memberCommonID INT, IN Bill_ContractID INT,
  IN startRowIndex INT, IN maximumRows INT)
BEGIN
  DECLARE n INT DEFAULT IFNULL(NULLIF(maximumRows, 0), 100000);
  DECLARE skip INT DEFAULT IFNULL(startRowIndex, 0);
  SELECT b.Bill_BillingID, IFNULL(NULLIF(b.Bill_GeneratedNo, ''), b.Bill_No) AS BillNo, b.Bill_MemberCommonID, b.Bill_CreatedDate,
    b.Bill_Amount + b.Bill_AdditionalAmount AS BillAmount, b.Bill_Balance AS Balance, b.Bill_Status,
    CASE WHEN b.Bill_ContractID IS NOT NULL THEN 'contract'
      WHEN EXISTS (SELECT 1 FROM gym_billinglink l WHERE l.Libi_BillingId = b.Bill_BillingID) THEN 'membership' ELSE 'pos' END AS billType
  FROM gym_billing b
  WHERE b.Bill_TenantId = Bill_TenantId AND (Bill_memberCommonID IS NULL OR b.Bill_MemberCommonID = Bill_memberCommonID)
    AND (Bill_ContractID IS NULL OR b.Bill_ContractID = Bill_ContractID)
  ORDER BY b.Bill_BillingID DESC LIMIT n OFFSET skip;
  SELECT COUNT(*) FROM gym_billing b
  WHERE b.Bill_TenantId = Bill_TenantId AND (Bill_memberCommonID IS NULL OR b.Bill_MemberCommonID = Bill_memberCommonID)
    AND (Bill_ContractID IS NULL OR b.Bill_ContractID = Bill_ContractID);
END$$

-- ---------------------------------------------------------------- revenue clean-ups, upgrade look-ups

DROP PROCEDURE IF EXISTS proc_get_posrevenue_details$$
-- The recognition of the bill's POS product.
CREATE PROCEDURE proc_get_posrevenue_details(IN p_billid INT)
BEGIN
  SELECT r.Amount, IFNULL(r.DiscountAmount, 0) AS DiscountAmount, r.RecognizedDate, r.AdditionalPaymentId
  FROM revenue_recognition_pos r WHERE r.BillNo = p_billid ORDER BY r.rrp_Id;
END$$

DROP PROCEDURE IF EXISTS Proc_DeleteRevenue$$
-- The membership's revenue months from the month given on (rebuilt by the freeze).
CREATE PROCEDURE Proc_DeleteRevenue(IN p_memberprodinfoid INT, IN p_month INT)
BEGIN
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberprodinfoid AND Month >= p_month;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_Delete_RevenueRecognition$$
-- The membership's revenue months that are open (p_IsRevenueClosed 0 or NULL) or closed (1).
CREATE PROCEDURE Proc_Delete_RevenueRecognition(IN P_MemberProductInfoId INT, IN p_IsRevenueClosed INT)
BEGIN
  DELETE r FROM revenue_recognition r WHERE r.MemberProductInfoId = P_MemberProductInfoId
    AND EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year) = IFNULL(p_IsRevenueClosed, 0);
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_Details_ofProduct_forUpgrade_newui$$
-- The club's products dearer than the amount, of the type (any when NULL), other than the one held,
-- whether each is sold alone and whether it is a contract's product (ContractType 1).
CREATE PROCEDURE proc_Details_ofProduct_forUpgrade_newui(IN p_productid INT, IN p_productamount DECIMAL(18,2), IN p_tenantid INT,
  IN par_prod_type INT, IN p_upgrade_date VARCHAR(30))
BEGIN
  SELECT p.prod_Id AS prod_productid, p.prod_name, p.prod_basecost, IFNULL(p.prod_ValidDays, 0) AS prod_validdays, p.prod_type,
    p.prod_StandAlone_info, IF(EXISTS (SELECT 1 FROM gym_contractmaster c WHERE c.TenantProductId = p.prod_Id), 1, 0) AS ContractType
  FROM gym_product p
  WHERE p.prod_tenantid = p_tenantid AND p.prod_basecost > p_productamount AND (par_prod_type IS NULL OR p.prod_type = par_prod_type)
    AND p.prod_Id <> IFNULL(p_productid, 0)
  ORDER BY p.prod_basecost, p.prod_Id;
END$$

DROP PROCEDURE IF EXISTS proc_getallProd_type_bytenantid$$
-- The product types the club's products are of.
CREATE PROCEDURE proc_getallProd_type_bytenantid(IN p_comp_CompanyID INT)
BEGIN
  SELECT DISTINCT t.prty_Id, t.prty_name FROM gym_producttype t JOIN gym_product p ON p.prod_type = t.prty_Id
  WHERE p.prod_tenantid = p_comp_CompanyID ORDER BY t.prty_name;
END$$

DELIMITER ;
