-- Upgrading a member's product (006 QuavoLin.UpgradeMembership through 007 NORROFEN.UpgradeDAL,
-- 004 PRITANIX.UpgradeBLL and 006 TransferBLL / Common).

-- A member's products at a tenant (one when its id is given), with what an upgrade weighs: what
-- was paid, sessions used, purchase date (mepi_column7) and bill.
DROP PROCEDURE IF EXISTS proc_Upgrade_existing_memberProduct_Rev;
DELIMITER $$
CREATE PROCEDURE proc_Upgrade_existing_memberProduct_Rev(IN p_mepi_memberId INT, IN p_mepi_tenantId INT, IN p_MemberProductInfoid INT)
BEGIN
  SELECT m.Mepi_tenantId, m.Mepi_MemberProductInfoId AS Mepi_memberProductInfoId, m.Mepi_packageId AS mepi_packageid,
    m.Mepi_CampaignID AS mepi_campaignid, m.Mepi_ProductID AS mepi_productId, m.Mepi_MemberId AS mepi_memberId,
    m.Mepi_ActivationDate AS mepi_ActivationDate, m.Mepi_ExpiryDate AS mepi_expiryDate, m.Mepi_GroupTypeId AS mepi_grouptypeId,
    IFNULL(m.Mepi_ProdType, p.prod_type) AS Prod_Type, IFNULL(m.Mepi_ActualAmount, 0) AS mepi_actualamount,
    IF(IFNULL(m.Mepi_NoOfSession, 0) > 0, 'Yes', 'No') AS issessionbased,
    (SELECT SUM(s.TotalUsed) FROM ServiceSeanceAllocation s WHERE s.MemberProductInfoId = m.Mepi_MemberProductInfoId) AS sessionused,
    IFNULL(m.Mepi_BaseCost, 0) AS Mepi_BaseCost, m.Mepi_NoOfSession AS mepi_noofsession, p.prod_name,
    p.prod_upgradelockingdays AS Prod_UpgradeLockingDays, m.Mepi_ProdValidDays AS mepi_prodvaliddays, m.Mepi_GroupPaymentId AS mepi_guid,
    k.pack_name, t.prty_name, IFNULL(STR_TO_DATE(m.Mepi_Column7, '%d-%b-%Y'), IFNULL(m.Mepi_CreatedDate, m.Mepi_ActivationDate)) AS mepi_column7,
    IFNULL((SELECT MAX(l.Libi_BillingId) FROM gym_billinglink l WHERE l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId), 0) AS Bill_billingid
  FROM gym_memberproductinfo m
  LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  LEFT JOIN gym_producttype t ON t.prty_Id = IFNULL(m.Mepi_ProdType, p.prod_type)
  LEFT JOIN gym_package k ON k.pack_packageid = m.Mepi_packageId
  WHERE m.Mepi_MemberId = p_mepi_memberId AND m.Mepi_tenantId = p_mepi_tenantId
    AND (p_MemberProductInfoid IS NULL OR m.Mepi_MemberProductInfoId = p_MemberProductInfoid)
  ORDER BY m.Mepi_MemberProductInfoId;
END$$
DELIMITER ;

-- Products of a tenant to upgrade to: the one asked for, or those of the type (any when null) that
-- cost more than the amount, other than the product held. Campaign offers are not kept here, so
-- no second (campaign) result set is returned. Attributes the upgrade does not weigh come as 0 / ''.
DROP PROCEDURE IF EXISTS Proc_GetProductAndCampaignForUpgrade;
DELIMITER $$
CREATE PROCEDURE Proc_GetProductAndCampaignForUpgrade(IN par_tenantid INT, IN par_productid INT, IN par_productamount DECIMAL(18,2),
  IN par_prod_type INT, IN par_SingleProductId INT, IN Par_SingleCampaignID INT, IN par_UpgradeDate DATETIME)
BEGIN
  SELECT p.prod_Id AS prod_productid, p.prod_name, p.prod_basecost, IFNULL(p.prod_ValidDays, 0) AS prod_validdays,
    p.prod_usabledays, p.prod_noofsessions AS prod_sessions, p.prod_status, '' AS prod_description, p.prod_type, 0 AS prod_createdby,
    0 AS prod_updatedby, '' AS prod_createddate, '' AS prod_updateddate, 0 AS prod_max_freezing_day, 0 AS prod_min_freezing_day,
    0 AS prod_transferable, '' AS prod_oldproductid, 0 AS prod_reciprocitydays, '' AS prod_category, 0 AS prod_sessionduration,
    '' AS prod_unchargablenoshows, 0 AS prod_standalone, p.prod_showonwebsite, p.prod_paymenttype, p.prod_noofinstallment,
    '' AS prod_checkin_appt, '' AS prod_session_days, '' AS prod_recurringproduct, '' AS prod_tally_ledger,
    0 AS prod_canbepurchaseasnonmember, '' AS prod_copyid, 0 AS contracttype, 0 AS eventid, '' AS prod_bgcolor, '' AS prod_icon,
    '' AS prod_productmonth, '' AS prod_commissionvalue, '' AS prod_commissioncalculationtype, '' AS prod_freezingvalue,
    '' AS prod_freezingoption, '' AS prod_fromamount, '' AS prod_freezingcycle, 0 AS prod_standalone_info, t.prty_name, '' AS icon,
    p.prod_upgradelockingdays, IFNULL(p.prod_taxdata, '[]') AS taxdata, '' AS camp_name, 0 AS camp_campaignid,
    '' AS pack_name, 0 AS pack_packageid, 0 AS PackagelinkId
  FROM gym_product p LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE p.prod_tenantid = par_tenantid
    AND IF(par_SingleProductId IS NOT NULL, p.prod_Id = par_SingleProductId,
      p.prod_basecost > par_productamount AND (par_prod_type IS NULL OR p.prod_type = par_prod_type)
      AND (par_productid IS NULL OR p.prod_Id <> par_productid))
  ORDER BY p.prod_basecost, p.prod_Id;
END$$
DELIMITER ;

-- Upgrades already made from any of the member products (ids comma separated).
DROP PROCEDURE IF EXISTS Proc_CheckUpgradedRecords;
DELIMITER $$
CREATE PROCEDURE Proc_CheckUpgradedRecords(IN p_MemberProductInfoIds LONGTEXT)
BEGIN
  SELECT u.updg_Id, u.updg_MemberProductInfoFrom, u.updg_MemberProductInfoTo FROM gym_upgrade u
  WHERE FIND_IN_SET(u.updg_MemberProductInfoFrom, p_MemberProductInfoIds) > 0;
END$$
DELIMITER ;

-- Freezes of the member product that have not ended by the date.
DROP PROCEDURE IF EXISTS CheckFutureDatedFreeze_Upgrade;
DELIMITER $$
CREATE PROCEDURE CheckFutureDatedFreeze_Upgrade(IN p_MemberId INT, IN p_Memberproductinfoids INT, IN p_CreatedDate DATETIME)
BEGIN
  SELECT f.Id, f.FreezFromDate, f.FreezToDate FROM Ac_MemberProduct_Freeze f
  WHERE f.MemberProductInfoId = p_Memberproductinfoids AND f.CustomerId = p_MemberId AND f.FreezToDate >= p_CreatedDate;
END$$
DELIMITER ;

-- Bookings (not cancelled) taken from the member product on or after the date.
DROP PROCEDURE IF EXISTS proc_GetAppoinmentOf_Membership_bydate;
DELIMITER $$
CREATE PROCEDURE proc_GetAppoinmentOf_Membership_bydate(IN memberproductinfoid INT, IN `date` DATETIME)
BEGIN
  SELECT m.Xref_ScheduleId, m.MemberId, m.StartDate, m.EndDate, m.PurposeName, m.StatusId FROM ScheduleXref_Members m
  WHERE m.MemberProductInfoId = memberproductinfoid AND m.StartDate >= `date` AND IFNULL(m.StatusId, 0) <> 3;
END$$
DELIMITER ;

-- The transfer a member product was moved in, if any.
DROP PROCEDURE IF EXISTS gym_TransferHistory_ByCommonId;
DELIMITER $$
CREATE PROCEDURE gym_TransferHistory_ByCommonId(IN CommonId INT)
BEGIN
  SELECT CONCAT_WS(' ', fm.meco_FirstName, fm.meco_LastName) AS TransferFrom_MemberName,
    CONCAT_WS(' ', tm.meco_FirstName, tm.meco_LastName) AS TransferTo_MemberName, h.CreatedBy_Userid AS Transferedby_Userid,
    h.TransferFrom_MemberId, h.TransferTo_MemberId, IFNULL(h.CreatedBy_Userid, 0) AS CreatedBy_Userid,
    h.From_MemberProductInfoID, h.To_MemberProductInfoID, h.TransferDate
  FROM gym_transferhistory h
  LEFT JOIN gym_memberCommon fm ON fm.meco_Commonid = h.TransferFrom_MemberId
  LEFT JOIN gym_memberCommon tm ON tm.meco_Commonid = h.TransferTo_MemberId
  WHERE h.From_MemberProductInfoID = CommonId OR h.To_MemberProductInfoID = CommonId
  ORDER BY h.trhi_Id DESC LIMIT 1;
END$$
DELIMITER ;
