-- Procedures of 004 PRITANIX's membership changes after the bill (freeze, upgrade, cancellation,
-- refund, expiry change, bill cancellation) and of their revenue recognition (revenue_recognition,
-- one row per membership and month; a month is closed by a revenue_closedperiod row).
DELIMITER $$

-- ---------------------------------------------------------------- freeze (FreezeBLL)

DROP PROCEDURE IF EXISTS proc_GetMemberProductForFreeze$$
-- The member's memberships that may be frozen (not expired), the freeze charges of the tenant,
-- its freeze settings and the freeze steps (none kept).
CREATE PROCEDURE proc_GetMemberProductForFreeze(IN MemberId INT, IN TenantId INT, IN memberproductinfoid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_packageId, m.Mepi_CampaignID, m.Mepi_GroupPaymentId,
    m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_Status, p.prod_min_freezing_day, p.prod_max_freezing_day, m.Mepi_FreezeAttempt,
    IFNULL((SELECT MAX(l.Libi_BillingId) FROM gym_billinglink l WHERE l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId), 0) AS BillId
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberId = MemberId AND m.Mepi_tenantId = TenantId AND m.Mepi_ExpiryDate >= CURDATE()
    AND (memberproductinfoid IS NULL OR m.Mepi_MemberProductInfoId = memberproductinfoid);
  SELECT g.PRM_Id, g.PRM_Value AS Amount, g.PRM_TEXT AS Name FROM gym_Parameters g
  WHERE g.PRM_TenantID = TenantId AND g.PRM_Class = 'freeze fee' AND g.prm_Status = 'Active';
  SELECT g.PRM_Class, g.PRM_Value FROM gym_Parameters g
  WHERE g.PRM_TenantID = TenantId AND g.PRM_Class IN ('cancel freeze', 'freeze') AND g.prm_Status = 'Active';
  SELECT g.PRM_Value AS Step FROM gym_Parameters g WHERE g.PRM_TenantID = TenantId AND g.PRM_Class = 'freeze step';
END$$

DROP PROCEDURE IF EXISTS proc_GetMemberProductFreezeHistory$$
-- The freezes of the member (one membership when given) with what happened to them later.
CREATE PROCEDURE proc_GetMemberProductFreezeHistory(IN MemberId INT, IN TenantId INT, IN memberproductinfoid INT)
BEGIN
  SELECT f.Id AS prfr_Id, f.MemberProductInfoId AS prfr_MemberProductInfoId, p.prod_name, f.FreezFromDate AS prfr_FreezFromDate,
    f.FreezToDate AS prfr_FreezToDate, DATEDIFF(f.FreezToDate, f.FreezFromDate) + 1 AS FreezeDays, f.Status AS prfr_Status,
    f.Comments AS prfr_Comments, f.CreatedDate AS prfr_CreatedDate, h.frhi_RecordFrom AS RecordFrom
  FROM Ac_MemberProduct_Freeze f LEFT JOIN gym_product p ON p.prod_Id = f.ProductId
  LEFT JOIN memberproductinfo_freeze_history h ON h.frhi_FreezeId = f.Id
  WHERE f.CustomerId = MemberId AND f.tenantId = TenantId AND (memberproductinfoid IS NULL OR f.MemberProductInfoId = memberproductinfoid)
  ORDER BY f.FreezFromDate, h.frhi_Id;
END$$

DROP PROCEDURE IF EXISTS proc_GetMemberProductInfo_ForFreeze_validation$$
-- The membership with what refuses the freeze asked for (Message empty when it may be saved):
-- dates outside the membership, fewer or more days than the product allows, an overlapping freeze
-- (other than freezeid, the one being edited).
CREATE PROCEDURE proc_GetMemberProductInfo_ForFreeze_validation(IN p_MemberId INT, IN p_TenantId INT, IN memberproductinfoid INT,
  IN p_userId INT, IN FreezeFromDate DATETIME, IN FreezeToDate DATETIME, IN freezeid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, p.prod_min_freezing_day, p.prod_max_freezing_day,
    DATEDIFF(FreezeToDate, FreezeFromDate) + 1 AS FreezeDays,
    DATE_ADD(m.Mepi_ExpiryDate, INTERVAL DATEDIFF(FreezeToDate, FreezeFromDate) + 1 DAY) AS NewExpiryDate,
    CASE
      WHEN FreezeToDate < FreezeFromDate OR DATE(FreezeFromDate) < DATE(m.Mepi_ActivationDate) OR DATE(FreezeFromDate) > DATE(m.Mepi_ExpiryDate)
        THEN 'Freeze dates are outside the membership period'
      WHEN DATEDIFF(FreezeToDate, FreezeFromDate) + 1 < p.prod_min_freezing_day
        THEN CONCAT('Minimum freeze days is ', p.prod_min_freezing_day)
      WHEN p.prod_max_freezing_day > 0 AND DATEDIFF(FreezeToDate, FreezeFromDate) + 1 > p.prod_max_freezing_day
        THEN CONCAT('Maximum freeze days is ', p.prod_max_freezing_day)
      WHEN EXISTS (SELECT 1 FROM Ac_MemberProduct_Freeze f WHERE f.MemberProductInfoId = m.Mepi_MemberProductInfoId
          AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled') AND f.Id <> IFNULL(freezeid, 0)
          AND DATE(f.FreezFromDate) <= DATE(FreezeToDate) AND DATE(f.FreezToDate) >= DATE(FreezeFromDate))
        THEN 'Freeze overlaps another freeze of the membership'
      ELSE '' END AS Message
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberId = p_MemberId AND m.Mepi_tenantId = p_TenantId AND m.Mepi_MemberProductInfoId = memberproductinfoid;
END$$

DROP PROCEDURE IF EXISTS MemberProduct_Freeze_Insert$$
CREATE PROCEDURE MemberProduct_Freeze_Insert(IN prfr_CustomerId INT, IN prfr_ProductId INT, IN prfr_FreezFromDate DATETIME, IN prfr_FreezToDate DATETIME,
  IN prfr_CreatedBy INT, IN prfr_UpdatedBy INT, IN prfr_CreatedDate DATETIME, IN prfr_UpdatedDate DATETIME, IN prfr_PackageId INT,
  IN prfr_CampaginId INT, IN prfr_tenantId INT, IN prfr_Status VARCHAR(50), IN prfr_Comments TEXT, IN prfr_MemberProductInfoId INT,
  IN prfr_GroupPaymentId VARCHAR(50), IN prfr_Billid INT)
BEGIN
  DECLARE newid INT;
  SELECT IFNULL(MAX(Id), 0) + 1 INTO newid FROM Ac_MemberProduct_Freeze FOR UPDATE;
  INSERT INTO Ac_MemberProduct_Freeze (Id, CustomerId, ProductId, FreezFromDate, FreezToDate, CreatedBy, CreatedDate, UpdatedBy, Updateddate,
    PackageId, CampaginId, tenantId, Status, Comments, MemberProductInfoId, GroupPaymentId, Billid, EventId)
  VALUES (newid, prfr_CustomerId, prfr_ProductId, prfr_FreezFromDate, prfr_FreezToDate, prfr_CreatedBy, prfr_CreatedDate, prfr_UpdatedBy,
    prfr_UpdatedDate, prfr_PackageId, prfr_CampaginId, prfr_tenantId, prfr_Status, prfr_Comments, prfr_MemberProductInfoId,
    prfr_GroupPaymentId, prfr_Billid, NEXTVAL(ac_eventid_seq));
  UPDATE gym_memberproductinfo SET Mepi_FreezeAttempt = Mepi_FreezeAttempt + 1 WHERE Mepi_MemberProductInfoId = prfr_MemberProductInfoId;
  SELECT newid;
END$$

DROP PROCEDURE IF EXISTS FreezedProductInfo_update$$
-- The membership's new expiry (and status when given) after a freeze.
CREATE PROCEDURE FreezedProductInfo_update(IN par_Mepi_MemberProductInfoId INT, IN par_Mepi_tenantId INT, IN par_status INT, IN par_Mepi_ExpiryDate DATETIME)
BEGIN
  UPDATE gym_memberproductinfo SET Mepi_ExpiryDate = par_Mepi_ExpiryDate, Mepi_Status = IFNULL(par_status, Mepi_Status)
  WHERE Mepi_MemberProductInfoId = par_Mepi_MemberProductInfoId AND Mepi_tenantId = par_Mepi_tenantId;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_check_freeze_OverLapping$$
-- Other freezes of the membership that share a day with the period (freezeid, when sent, is left out).
CREATE PROCEDURE proc_check_freeze_OverLapping(IN memberId INT, IN memberproductinfoid INT, IN freezefromdate DATETIME, IN freezetodate DATETIME, IN freezeid INT)
BEGIN
  SELECT f.Id AS prfr_Id, f.FreezFromDate AS prfr_FreezFromDate, f.FreezToDate AS prfr_FreezToDate, f.Status AS prfr_Status
  FROM Ac_MemberProduct_Freeze f
  WHERE f.CustomerId = memberId AND f.MemberProductInfoId = memberproductinfoid AND f.Id <> IFNULL(freezeid, 0)
    AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled')
    AND DATE(f.FreezFromDate) <= DATE(freezetodate) AND DATE(f.FreezToDate) >= DATE(freezefromdate);
END$$

DROP PROCEDURE IF EXISTS proc_GetAppoinmentOf_Membership$$
-- Bookings (not cancelled) on the membership in the period, and of them the ones already attended.
CREATE PROCEDURE proc_GetAppoinmentOf_Membership(IN memberid INT, IN memberproductinfoid INT, IN startdate DATETIME, IN enddate DATETIME)
BEGIN
  SELECT x.Xref_ScheduleId AS scheduleid, x.MemberId AS memberid, x.MemberProductInfoId AS memberproductinfoid, x.StartDate, x.EndDate,
    x.PurposeName, x.StatusId
  FROM ScheduleXref_Members x
  WHERE x.MemberId = memberid AND x.MemberProductInfoId = memberproductinfoid AND x.StartDate BETWEEN startdate AND enddate AND IFNULL(x.StatusId, 0) <> 3;
  SELECT x.Xref_ScheduleId AS scheduleid, x.MemberId AS memberid, x.MemberProductInfoId AS memberproductinfoid, x.StartDate, x.EndDate
  FROM ScheduleXref_Members x
  WHERE x.MemberId = memberid AND x.MemberProductInfoId = memberproductinfoid AND x.StartDate BETWEEN startdate AND enddate AND IFNULL(x.Used, 0) = 1;
END$$

DROP PROCEDURE IF EXISTS proc_GetAttendedAppoinment_Membership$$
CREATE PROCEDURE proc_GetAttendedAppoinment_Membership(IN memberid INT, IN memberproductinfoid INT, IN startdate DATETIME, IN enddate DATETIME)
BEGIN
  SELECT x.Xref_ScheduleId AS scheduleid, x.MemberId AS memberid, x.MemberProductInfoId AS memberproductinfoid, x.StartDate, x.EndDate
  FROM ScheduleXref_Members x
  WHERE x.MemberId = memberid AND x.MemberProductInfoId = memberproductinfoid AND x.StartDate BETWEEN startdate AND enddate AND IFNULL(x.Used, 0) = 1;
END$$

DROP PROCEDURE IF EXISTS proc_check_attended_club$$
-- The member's visits to the club (kiosk check-ins) in the period.
CREATE PROCEDURE proc_check_attended_club(IN memberId INT, IN memberproductinfoid INT, IN freezefromdate DATETIME, IN freezetodate DATETIME)
BEGIN
  SELECT t.AutoId, t.MemberID, t.`TimeStamp`, t.AccessStatus FROM Ac_MemberTimeStamp t
  WHERE t.MemberID = memberId AND DATE(t.`TimeStamp`) BETWEEN DATE(freezefromdate) AND DATE(freezetodate);
END$$

DROP PROCEDURE IF EXISTS proc_UpdateAppoinment$$
-- Bookings of the membership in the period get the status (a freeze cancels them).
CREATE PROCEDURE proc_UpdateAppoinment(IN memberId INT, IN memberproductInfoId INT, IN startDate DATETIME, IN endDate DATETIME, IN statusId INT)
BEGIN
  UPDATE ScheduleXref_Members x SET x.StatusId = statusId
  WHERE x.MemberId = memberId AND x.MemberProductInfoId = memberproductInfoId AND DATE(x.StartDate) BETWEEN DATE(startDate) AND DATE(endDate);
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_GlobalSetting$$
CREATE PROCEDURE proc_GlobalSetting(IN prm_Status VARCHAR(20), IN PRM_Class VARCHAR(100), IN TenantId INT)
BEGIN
  SELECT g.PRM_Id, g.PRM_Class, g.PRM_Value AS prm_value FROM gym_Parameters g
  WHERE g.PRM_TenantID = TenantId AND g.PRM_Class = PRM_Class AND g.prm_Status = prm_Status;
END$$

DROP PROCEDURE IF EXISTS Proc_getFreezebyFreezeid$$
CREATE PROCEDURE Proc_getFreezebyFreezeid(IN P_Freezeid INT)
BEGIN
  SELECT f.Id AS prfr_Id, f.CustomerId AS prfr_CustomerId, f.MemberProductInfoId AS prfr_MemberProductInfoId, f.FreezFromDate AS prfr_FreezFromDate,
    f.FreezToDate AS prfr_FreezToDate, f.Status AS prfr_Status, f.tenantId AS prfr_tenantId, f.Billid AS prfr_Billid
  FROM Ac_MemberProduct_Freeze f WHERE f.Id = P_Freezeid;
END$$

DROP PROCEDURE IF EXISTS MemberProduct_Freeze_Status_update$$
CREATE PROCEDURE MemberProduct_Freeze_Status_update(IN prfr_Id INT, IN prfr_tenantId INT, IN prfr_Status VARCHAR(50), IN prfr_Comments TEXT,
  IN prfr_FreezToDate DATETIME, IN prfr_FreezFromDate DATETIME)
BEGIN
  UPDATE Ac_MemberProduct_Freeze SET Status = prfr_Status, Comments = prfr_Comments, FreezToDate = prfr_FreezToDate, FreezFromDate = prfr_FreezFromDate,
    Updateddate = NOW(), EventId = NEXTVAL(ac_eventid_seq)
  WHERE Id = prfr_Id AND tenantId = prfr_tenantId;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS memberproductinfo_freeze_History_Insert$$
CREATE PROCEDURE memberproductinfo_freeze_History_Insert(IN prfr_Id INT, IN p_recordfrom VARCHAR(50))
BEGIN
  INSERT INTO memberproductinfo_freeze_history (frhi_FreezeId, frhi_RecordFrom, frhi_FreezFromDate, frhi_FreezToDate, frhi_Status, frhi_CreatedDate)
  SELECT f.Id, p_recordfrom, f.FreezFromDate, f.FreezToDate, f.Status, NOW() FROM Ac_MemberProduct_Freeze f WHERE f.Id = prfr_Id;
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS proc_Updatemepi_Incfreezeattempt_cancel$$
-- A cancelled freeze gives the membership its expiry and status back.
CREATE PROCEDURE proc_Updatemepi_Incfreezeattempt_cancel(IN p_mepiid INT, IN p_mepi_expirydate DATETIME, IN p_mepi_status INT)
BEGIN
  UPDATE gym_memberproductinfo SET Mepi_ExpiryDate = p_mepi_expirydate, Mepi_Status = p_mepi_status WHERE Mepi_MemberProductInfoId = p_mepiid;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_Updatemepi_Decfreezeattempt$$
CREATE PROCEDURE proc_Updatemepi_Decfreezeattempt(IN p_mepiid INT)
BEGIN
  UPDATE gym_memberproductinfo SET Mepi_FreezeAttempt = GREATEST(Mepi_FreezeAttempt - 1, 0) WHERE Mepi_MemberProductInfoId = p_mepiid;
  SELECT ROW_COUNT();
END$$

-- ---------------------------------------------------------------- revenue rows

DROP PROCEDURE IF EXISTS Proc_GetRevDetails$$
-- The revenue months of the old membership (with whether each is closed), the new membership
-- (the same one for a freeze), its freezes and the sessions used on it per month.
CREATE PROCEDURE Proc_GetRevDetails(IN p_oldmepiid INT, IN p_newmepiid INT)
BEGIN
  SELECT r.MemberProductInfoId, r.Month, r.Year, r.Days, r.ValidDays, r.ActiveDays, r.PerDayValue, r.DiscountPerDayValue, r.RecognizedValue,
    IFNULL(r.IsSessionBased, 0) AS IsSessionBased, IFNULL(r.NoofSessions, 0) AS NoofSessions, r.TenantId, r.MemberId, r.BillNo,
    m.Mepi_ActivationDate AS ActivationDate, m.Mepi_ExpiryDate AS ExpiryDate, m.Mepi_ProductID AS ProductID, IFNULL(m.Mepi_ProdType, 0) AS ProductType,
    EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year) AS IsRevenueClosed
  FROM revenue_recognition r JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = r.MemberProductInfoId
  WHERE r.MemberProductInfoId = p_oldmepiid ORDER BY r.Year, r.Month;
  SELECT m.Mepi_MemberProductInfoId, IFNULL(m.Mepi_ProdValidDays, 0) AS Mepi_ProdValidDays, m.Mepi_ProductID, IFNULL(m.Mepi_ProdType, 0) AS Mepi_ProdType,
    '' AS Mepi_Column33, IFNULL(m.Mepi_NoOfSession, 0) AS mepi_noofsession, IFNULL(m.Mepi_ActualAmount, 0) AS Mepi_ActualAmount,
    IFNULL(m.Mepi_DiscountAmount, 0) AS Mepi_DiscountAmount, IFNULL(m.Mepi_BaseCost, 0) AS Mepi_BaseCost, m.Mepi_tenantId AS TenantId,
    m.Mepi_MemberId AS MemberId, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_GroupPaymentId, m.Mepi_Status,
    IFNULL((SELECT MAX(l.Libi_BillingId) FROM gym_billinglink l WHERE l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId), 0) AS BillNo,
    IFNULL((SELECT MAX(l.Libi_BillingId) FROM gym_billinglink l WHERE l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId), 0) AS BillId
  FROM gym_memberproductinfo m WHERE m.Mepi_MemberProductInfoId = p_newmepiid;
  SELECT f.Id AS prfr_Id, f.FreezFromDate AS prfr_FreezFromDate, f.FreezToDate AS prfr_FreezToDate FROM Ac_MemberProduct_Freeze f
  WHERE f.MemberProductInfoId = p_newmepiid AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled');
  SELECT MONTH(x.StartDate) AS Month, YEAR(x.StartDate) AS Year, x.MemberProductInfoId AS memberproductinfoid, COUNT(*) AS TotalUsed
  FROM ScheduleXref_Members x WHERE x.MemberProductInfoId = p_newmepiid AND IFNULL(x.Used, 0) = 1
  GROUP BY MONTH(x.StartDate), YEAR(x.StartDate), x.MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_DeleteUnclosedRevenue$$
-- The membership's revenue months that are not closed (rebuilt by the caller).
CREATE PROCEDURE Proc_DeleteUnclosedRevenue(IN p_memberprodinfoid INT)
BEGIN
  DELETE r FROM revenue_recognition r WHERE r.MemberProductInfoId = p_memberprodinfoid
    AND NOT EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year);
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_Delete_RevenueRecognition_Freez$$
-- The membership's revenue months from the month given on.
CREATE PROCEDURE Proc_Delete_RevenueRecognition_Freez(IN P_MemberProductInfoId INT, IN p_month INT, IN p_year INT)
BEGIN
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = P_MemberProductInfoId AND Year * 12 + Month >= p_year * 12 + p_month;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_UpdateFreezCharegeRecognizedDate$$
-- The freeze charge (the extra charge of its bill) is recognised in the month given.
CREATE PROCEDURE Proc_UpdateFreezCharegeRecognizedDate(IN p_freezchargebillid INT, IN p_freezchargerecognizeddate DATE, IN p_freezchargemonth INT,
  IN p_freezchargeyear INT, IN p_updatedby INT)
BEGIN
  UPDATE revenue_recognition_pos SET RecognizedDate = p_freezchargerecognizeddate,
    Month = p_freezchargemonth, Year = p_freezchargeyear
  WHERE BillNo = p_freezchargebillid;
  SELECT ROW_COUNT();
END$$

-- ---------------------------------------------------------------- upgrade (UpgradeBLL, UpgradeRevenue, UpgradeRev)

DROP PROCEDURE IF EXISTS PROC_CHECKDUPLICATEFORPRODUCT$$
-- The member's other memberships of the product type whose dates meet the window of the product
-- upgraded to.
CREATE PROCEDURE PROC_CHECKDUPLICATEFORPRODUCT(IN MemberProductinfoid INT, IN Memberid INT, IN activationfrom DATETIME, IN activationto DATETIME,
  IN mepi_prodtype INT, IN tenantid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_ActivationDate, m.Mepi_ExpiryDate
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberId = Memberid AND m.Mepi_tenantId = tenantid AND m.Mepi_MemberProductInfoId <> MemberProductinfoid
    AND m.Mepi_ProdType = mepi_prodtype AND m.Mepi_Status = 1
    AND DATE(m.Mepi_ActivationDate) <= DATE(activationto) AND DATE(m.Mepi_ExpiryDate) >= DATE(activationfrom);
END$$

DROP PROCEDURE IF EXISTS PROC_CHECKDUPLICATEFORPRODUCT_Centralization$$
-- The same at every club of the member (no tenant filter).
CREATE PROCEDURE PROC_CHECKDUPLICATEFORPRODUCT_Centralization(IN MemberProductinfoid INT, IN Memberid INT, IN activationfrom DATETIME, IN activationto DATETIME,
  IN mepi_prodtype INT, IN tenantid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_ActivationDate, m.Mepi_ExpiryDate
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberId = Memberid AND m.Mepi_MemberProductInfoId <> MemberProductinfoid
    AND m.Mepi_ProdType = mepi_prodtype AND m.Mepi_Status = 1
    AND DATE(m.Mepi_ActivationDate) <= DATE(activationto) AND DATE(m.Mepi_ExpiryDate) >= DATE(activationfrom);
END$$

DROP PROCEDURE IF EXISTS proc_updateMemberProductinfobyID$$
-- The memberships upgraded from (ids comma separated) end: status 0 (inactive).
CREATE PROCEDURE proc_updateMemberProductinfobyID(IN MemberProductids LONGTEXT, IN updatedby INT, IN updateddate DATETIME)
BEGIN
  UPDATE gym_memberproductinfo SET Mepi_Status = 0, Mepi_UpdatedBy = updatedby, Mepi_UpdatedDate = updateddate
  WHERE FIND_IN_SET(Mepi_MemberProductInfoId, MemberProductids) > 0;
END$$

DROP PROCEDURE IF EXISTS gym_upgrade_Insert$$
-- One upgrade row for each membership upgraded from and each one it gave (ids comma separated).
CREATE PROCEDURE gym_upgrade_Insert(IN upgd_TenantId INT, IN updg_MemberProductInfoFrom LONGTEXT, IN updg_MemberProductInfoTo LONGTEXT,
  IN updg_UpgradeDate DATETIME, IN updg_CreatedDate DATETIME, IN updg_CreatedBy INT, IN updg_memberId INT, IN par_updg_upgradetype VARCHAR(20),
  IN par_Updg_Billed_At_Center INT)
BEGIN
  INSERT INTO gym_upgrade (upgd_TenantId, updg_MemberProductInfoFrom, updg_MemberProductInfoTo, updg_UpgradeDate, updg_CreatedDate, updg_CreatedBy,
    updg_memberId, updg_upgradetype, Updg_Billed_At_Center)
  SELECT upgd_TenantId, f.Mepi_MemberProductInfoId, t.Mepi_MemberProductInfoId, updg_UpgradeDate, updg_CreatedDate, updg_CreatedBy, updg_memberId,
    par_updg_upgradetype, par_Updg_Billed_At_Center
  FROM gym_memberproductinfo f JOIN gym_memberproductinfo t
  WHERE FIND_IN_SET(f.Mepi_MemberProductInfoId, updg_MemberProductInfoFrom) > 0 AND FIND_IN_SET(t.Mepi_MemberProductInfoId, updg_MemberProductInfoTo) > 0;
END$$

DROP PROCEDURE IF EXISTS PROC_UPGRADE_APPOINTMENTDATA$$
-- Bookings (not cancelled) of the old membership from the upgrade on move to the new one.
CREATE PROCEDURE PROC_UPGRADE_APPOINTMENTDATA(IN UpdatedBy INT, IN UpdatedDate DATETIME, IN FromId INT, IN TOId INT)
BEGIN
  UPDATE ScheduleXref_Members x SET x.MemberProductInfoId = TOId, x.UpdatedBy = UpdatedBy, x.UpdatedDate = UpdatedDate
  WHERE x.MemberProductInfoId = FromId AND x.StartDate >= DATE(UpdatedDate) AND IFNULL(x.StatusId, 0) <> 3;
END$$

DROP PROCEDURE IF EXISTS S_PROC_UPDATE_MEPI_ACTUALREVISED_AMOUNT$$
CREATE PROCEDURE S_PROC_UPDATE_MEPI_ACTUALREVISED_AMOUNT(IN p_memberProductinfoIdTo INT, IN p_actualRevisedAmount DECIMAL(18,2))
BEGIN
  UPDATE gym_memberproductinfo SET Mepi_ActualRevisedAmount = p_actualRevisedAmount WHERE Mepi_MemberProductInfoId = p_memberProductinfoIdTo;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_Upgrade_existing_memberPackage_Rev$$
-- The member's memberships bought in a package (those of the ids given, comma separated, when
-- given), with what an upgrade weighs, as proc_Upgrade_existing_memberProduct_Rev gives them.
CREATE PROCEDURE proc_Upgrade_existing_memberPackage_Rev(IN p_mepi_memberId INT, IN p_mepi_tenantId INT, IN p_MemberProductInfoids LONGTEXT)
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
  WHERE m.Mepi_MemberId = p_mepi_memberId AND m.Mepi_tenantId = p_mepi_tenantId AND IFNULL(m.Mepi_packageId, 0) > 0
    AND (p_MemberProductInfoids IS NULL OR FIND_IN_SET(m.Mepi_MemberProductInfoId, TRIM(BOTH ',' FROM p_MemberProductInfoids)) > 0)
  ORDER BY m.Mepi_packageId, m.Mepi_MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_GetPackageForUpgrade$$
-- Packages of the tenant to upgrade to, one row per product in them: the one asked for, or those
-- that cost more than the amount, other than the package held.
CREATE PROCEDURE Proc_GetPackageForUpgrade(IN par_tenantid INT, IN par_productid INT, IN par_productamount DECIMAL(18,2),
  IN par_SingleProductId INT, IN Par_SingleCampaignID INT, IN Par_UpgradeDate DATETIME)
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
    k.pack_name, k.pack_packageid, k.pack_packageid AS PackagelinkId
  FROM gym_package k JOIN gym_packageproduct x ON x.pack_packageid = k.pack_packageid JOIN gym_product p ON p.prod_Id = x.prod_Id
  LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE k.pack_tenantid = par_tenantid
    AND IF(par_SingleProductId IS NOT NULL, k.pack_packageid = par_SingleProductId,
      IFNULL(k.pack_Total, 0) > par_productamount AND (par_productid IS NULL OR k.pack_packageid <> par_productid))
  ORDER BY k.pack_packageid, p.prod_Id;
END$$

DROP PROCEDURE IF EXISTS proc_get_all_used_dyas_upgradedfrom_membership$$
-- The revenue months of the memberships that were upgraded into the one now upgraded from (an
-- earlier upgrade in the chain that ends in p_newmepiid).
CREATE PROCEDURE proc_get_all_used_dyas_upgradedfrom_membership(IN p_newmepiid INT)
BEGIN
  SELECT r.MemberProductInfoId, r.Month, r.Year, r.ActiveDays
  FROM gym_upgrade u1 JOIN gym_upgrade u0 ON u0.updg_MemberProductInfoTo = u1.updg_MemberProductInfoFrom
  JOIN revenue_recognition r ON r.MemberProductInfoId = u0.updg_MemberProductInfoFrom
  WHERE u1.updg_MemberProductInfoTo = p_newmepiid;
END$$

DROP PROCEDURE IF EXISTS Proc_Delete_Update_Rev_Upgrade$$
-- The membership upgraded from keeps the days earned in the upgrade month and loses the months
-- after it (their value is carried into the new membership's revenue).
CREATE PROCEDURE Proc_Delete_Update_Rev_Upgrade(IN p_month INT, IN p_memberprodinfoid INT, IN p_ActiveDays INT, IN p_upgradedeffered DECIMAL(18,2),
  IN p_upgradeddeffereddiscount DECIMAL(18,2), IN p_upgradeDate VARCHAR(20), IN p_UpgradeType VARCHAR(20), IN p_UpgradeBillNo INT)
BEGIN
  DECLARE y INT DEFAULT YEAR(p_upgradeDate);
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberprodinfoid AND Year * 12 + Month > y * 12 + p_month;
  UPDATE revenue_recognition SET ActiveDays = p_ActiveDays, RecognizedValue = ROUND(p_ActiveDays * PerDayValue, 2)
  WHERE MemberProductInfoId = p_memberprodinfoid AND Year = y AND Month = p_month;
  SELECT ROW_COUNT();
END$$

-- ---------------------------------------------------------------- termination (MembershipDetailsBLL, MembershipCancelledRevenue)

DROP PROCEDURE IF EXISTS CancelallmemberProduct$$
-- Termination: the member's running memberships end today; how many did.
CREATE PROCEDURE CancelallmemberProduct(IN p_meco_commonid_id INT, IN p_terminateComment VARCHAR(500), IN p_userid INT)
BEGIN
  DECLARE n INT;
  UPDATE gym_memberproductinfo SET Mepi_Status = 0, Mepi_TerminatedDate = NOW(), Mepi_Comments = p_terminateComment,
    Mepi_UpdatedBy = p_userid, Mepi_UpdatedDate = NOW()
  WHERE Mepi_MemberId = p_meco_commonid_id AND Mepi_Status = 1 AND DATE(Mepi_ExpiryDate) >= CURDATE();
  SET n = ROW_COUNT();
  UPDATE gym_memberCommon SET meco_Status = 'Terminated' WHERE meco_Commonid = p_meco_commonid_id AND n > 0;
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS memberterminate$$
-- p_action 'revoke' gives the member and the memberships the termination ended back; any other
-- action marks the member terminated.
CREATE PROCEDURE memberterminate(IN p_meco_commonid_id INT, IN p_action VARCHAR(20))
BEGIN
  DECLARE n INT;
  IF LOWER(p_action) = 'revoke' THEN
    UPDATE gym_memberproductinfo SET Mepi_Status = 1, Mepi_TerminatedDate = NULL
    WHERE Mepi_MemberId = p_meco_commonid_id AND Mepi_TerminatedDate IS NOT NULL;
    UPDATE gym_memberCommon SET meco_Status = 'Active' WHERE meco_Commonid = p_meco_commonid_id;
  ELSE
    UPDATE gym_memberCommon SET meco_Status = 'Terminated' WHERE meco_Commonid = p_meco_commonid_id;
  END IF;
  SET n = ROW_COUNT();
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS saveMemberTerminateRevokeHistory$$
-- A termination is a new history row; a revocation (its reason given) completes the member's last one.
CREATE PROCEDURE saveMemberTerminateRevokeHistory(IN P_metr_memberid INT, IN P_metr_createdby INT, IN P_metr_createdDate DATETIME,
  IN P_metr_terminateReason VARCHAR(500), IN P_metr_updatedBy INT, IN P_metr_updateddate DATETIME, IN P_metr_revokeReason VARCHAR(500))
BEGIN
  DECLARE n INT;
  IF P_metr_revokeReason IS NULL THEN
    INSERT INTO member_terminatehistory (metr_memberid, metr_createdby, metr_createdDate, metr_terminateReason)
    VALUES (P_metr_memberid, P_metr_createdby, P_metr_createdDate, P_metr_terminateReason);
    SET n = LAST_INSERT_ID();
  ELSE
    SELECT MAX(metr_Id) INTO n FROM member_terminatehistory WHERE metr_memberid = P_metr_memberid;
    UPDATE member_terminatehistory SET metr_updatedBy = P_metr_updatedBy, metr_updateddate = P_metr_updateddate, metr_revokeReason = P_metr_revokeReason
    WHERE metr_Id = n;
  END IF;
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS GetRevForTerminate$$
-- How many of the member's memberships still have revenue in open months.
CREATE PROCEDURE GetRevForTerminate(IN P_memberid INT)
BEGIN
  DECLARE n INT;
  SELECT COUNT(DISTINCT r.MemberProductInfoId) INTO n FROM revenue_recognition r
  WHERE r.MemberId = P_memberid
    AND NOT EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year);
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS Proc_Delete_Update_Rev_MembershipCancelled$$
-- A cancelled or terminated membership: what was left to earn is recognised in the month it ended
-- (p_ActiveDays at p_perdayvalue) and the later months go.
CREATE PROCEDURE Proc_Delete_Update_Rev_MembershipCancelled(IN p_month INT, IN p_memberprodinfoid INT, IN p_terminateamount DECIMAL(18,2),
  IN p_ActiveDays INT, IN p_perdayvalue DECIMAL(18,6), IN p_DiscountPerDayValue DECIMAL(18,6), IN p_oldActiveDays INT, IN p_terminatetype VARCHAR(50),
  IN p_membershipcancelleddate DATETIME, IN p_activationdate DATE, IN p_expirydate DATETIME, IN p_terminate_cancelledby INT)
BEGIN
  DECLARE y INT DEFAULT YEAR(p_membershipcancelleddate);
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberprodinfoid AND Year * 12 + Month > y * 12 + p_month;
  UPDATE revenue_recognition SET ActiveDays = p_ActiveDays, PerDayValue = p_perdayvalue, DiscountPerDayValue = p_DiscountPerDayValue,
    RecognizedValue = ROUND(p_ActiveDays * p_perdayvalue, 2), CreatedBy = p_terminate_cancelledby, CreatedDate = NOW()
  WHERE MemberProductInfoId = p_memberprodinfoid AND Year = y AND Month = p_month;
  SELECT ROW_COUNT();
END$$

-- ---------------------------------------------------------------- bill cancelled (BillCancelledRevenue), period close (CloseAccountingPerioud)

DROP PROCEDURE IF EXISTS Proc_GetMemberProductInfoIdAndAdditionalPaymentId$$
-- What a bill sold: its memberships and its extra charges (POS products), with the day each one's
-- revenue starts.
CREATE PROCEDURE Proc_GetMemberProductInfoIdAndAdditionalPaymentId(IN p_billid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId AS Id, 1 AS IsMembershipBill, m.Mepi_ActivationDate AS RevenueStartDate
  FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId WHERE l.Libi_BillingId = p_billid
  UNION ALL
  SELECT a.Adpy_Id, 0, IFNULL(a.adpy_PurchaseDate, b.Bill_CreatedDate)
  FROM gym_billingadditionalpayment a JOIN gym_billing b ON b.Bill_BillingID = a.adpy_fkBillId WHERE a.adpy_fkBillId = p_billid;
END$$

DROP PROCEDURE IF EXISTS proc_get_revenue_upload_date$$
-- The day from which a club's revenue was loaded from its former system (global setting
-- 'revenue start date'); no row when it has none.
CREATE PROCEDURE proc_get_revenue_upload_date(IN p_tenantid INT, IN p_billid INT)
BEGIN
  SELECT STR_TO_DATE(g.PRM_Value, '%Y-%m-%d') AS revenuestartdate FROM gym_Parameters g
  WHERE g.PRM_Class = 'revenue start date' AND g.prm_Status = 'Active'
    AND g.PRM_TenantID = IFNULL(p_tenantid, (SELECT b.Bill_TenantId FROM gym_billing b WHERE b.Bill_BillingID = p_billid));
END$$

DROP PROCEDURE IF EXISTS Proc_GetRevDetails_BillCancelled$$
-- The kind of the bill (POS, membership, made by an upgrade or a transfer of the membership), the
-- memberships it came from (with whether the month it was made in is closed), the one it gave, and
-- the details of those it came from.
CREATE PROCEDURE Proc_GetRevDetails_BillCancelled(IN p_billid INT, IN p_memberproductinfoid INT)
BEGIN
  -- BillCancelledRev sends the bill alone: the membership is the bill's.
  SET p_memberproductinfoid = IFNULL(p_memberproductinfoid, (SELECT MAX(l.Libi_memberProductInfoId) FROM gym_billinglink l WHERE l.Libi_BillingId = p_billid));
  SELECT EXISTS (SELECT 1 FROM gym_billingadditionalpayment a WHERE a.adpy_fkBillId = p_billid) AS IsPosBill,
    EXISTS (SELECT 1 FROM gym_billinglink l WHERE l.Libi_BillingId = p_billid) AS IsMemberShipBill,
    EXISTS (SELECT 1 FROM gym_transferhistory t WHERE t.To_MemberProductInfoID = p_memberproductinfoid) AS IsBillCreatedFromTransfer,
    EXISTS (SELECT 1 FROM gym_upgrade u WHERE u.updg_MemberProductInfoTo = p_memberproductinfoid) AS IsBillCreatedFromUpgrade,
    IFNULL((SELECT MAX(u.updg_UpgradeDate) FROM gym_upgrade u WHERE u.updg_MemberProductInfoTo = p_memberproductinfoid),
      (SELECT MAX(t.TransferDate) FROM gym_transferhistory t WHERE t.To_MemberProductInfoID = p_memberproductinfoid)) AS TransferUpgradeDate;
  SELECT x.fromid AS transfer_Upgrade_from, x.toid AS transfer_Upgrade_to,
    EXISTS (SELECT 1 FROM revenue_closedperiod c JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = x.fromid
      WHERE c.rcp_TenantId = m.Mepi_tenantId AND c.rcp_Month = MONTH(x.d) AND c.rcp_Year = YEAR(x.d)) AS isrevenueclosed
  FROM (SELECT u.updg_MemberProductInfoFrom AS fromid, u.updg_MemberProductInfoTo AS toid, u.updg_UpgradeDate AS d FROM gym_upgrade u
        WHERE u.updg_MemberProductInfoTo = p_memberproductinfoid
        UNION ALL
        SELECT t.From_MemberProductInfoID, t.To_MemberProductInfoID, t.TransferDate FROM gym_transferhistory t
        WHERE t.To_MemberProductInfoID = p_memberproductinfoid) x;
  SELECT p_billid AS billno, m.Mepi_MemberProductInfoId AS memberproductinfoid, m.Mepi_ActivationDate AS activationdate, 0 AS mepi_migrationid
  FROM gym_memberproductinfo m WHERE m.Mepi_MemberProductInfoId = p_memberproductinfoid
    AND (EXISTS (SELECT 1 FROM gym_upgrade u WHERE u.updg_MemberProductInfoTo = m.Mepi_MemberProductInfoId)
      OR EXISTS (SELECT 1 FROM gym_transferhistory t WHERE t.To_MemberProductInfoID = m.Mepi_MemberProductInfoId));
  SELECT m.* FROM gym_memberproductinfo m
  WHERE m.Mepi_MemberProductInfoId IN (SELECT u.updg_MemberProductInfoFrom FROM gym_upgrade u WHERE u.updg_MemberProductInfoTo = p_memberproductinfoid)
    OR m.Mepi_MemberProductInfoId IN (SELECT t.From_MemberProductInfoID FROM gym_transferhistory t WHERE t.To_MemberProductInfoID = p_memberproductinfoid);
END$$

DROP PROCEDURE IF EXISTS Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership$$
-- How many revenue months of the membership (or of the extra charge) of the bill are closed; with
-- neither given (BillCancelledRev), of all the bill's memberships and extra charges.
CREATE PROCEDURE Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership(IN p_billid INT, IN p_memberproductinfoid INT, IN p_additionalpaymentid INT)
BEGIN
  IF p_memberproductinfoid IS NULL AND p_additionalpaymentid IS NULL THEN
    SELECT (SELECT COUNT(*) FROM revenue_recognition r JOIN revenue_closedperiod c ON c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year
            WHERE r.MemberProductInfoId IN (SELECT l.Libi_memberProductInfoId FROM gym_billinglink l WHERE l.Libi_BillingId = p_billid))
         + (SELECT COUNT(*) FROM revenue_recognition_pos r JOIN revenue_closedperiod c ON c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year
            WHERE r.BillNo = p_billid) AS `Count`;
  ELSE
  SELECT (SELECT COUNT(*) FROM revenue_recognition r JOIN revenue_closedperiod c ON c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year
          WHERE r.MemberProductInfoId = p_memberproductinfoid AND p_memberproductinfoid > 0)
       + (SELECT COUNT(*) FROM revenue_recognition_pos r JOIN revenue_closedperiod c ON c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year
          WHERE r.AdditionalPaymentId = p_additionalpaymentid AND r.BillNo = p_billid AND p_additionalpaymentid > 0) AS `Count`;
  END IF;
END$$

DROP PROCEDURE IF EXISTS Proc_DeleteRevenue_AdditionalPayment_Membership$$
-- A cancelled bill's revenue goes: the membership's months or the extra charge's; with neither
-- given (BillCancelledRev), all of the bill's.
CREATE PROCEDURE Proc_DeleteRevenue_AdditionalPayment_Membership(IN p_billid INT, IN p_memberproductinfoid INT, IN p_additionalpaymentid INT)
BEGIN
  DECLARE n INT;
  DECLARE whole INT DEFAULT p_memberproductinfoid IS NULL AND p_additionalpaymentid IS NULL;
  DELETE FROM revenue_recognition WHERE (MemberProductInfoId = p_memberproductinfoid AND p_memberproductinfoid > 0)
    OR (whole AND MemberProductInfoId IN (SELECT l.Libi_memberProductInfoId FROM gym_billinglink l WHERE l.Libi_BillingId = p_billid));
  SET n = ROW_COUNT();
  DELETE FROM revenue_recognition_pos WHERE (AdditionalPaymentId = p_additionalpaymentid OR whole) AND BillNo = p_billid AND (p_additionalpaymentid > 0 OR whole);
  SELECT n + ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_Insert_Delete_Transfer_Upgrade_Rev$$
-- The bill of an upgrade (p_istransfer 0) or a transfer (1) is cancelled: the membership it gave
-- loses its revenue, and the one it came from is running again, its months from the upgrade or
-- transfer month to its expiry recognised again at its own day value (less its frozen days).
CREATE PROCEDURE proc_Insert_Delete_Transfer_Upgrade_Rev(IN p_memberproductinfoidfrom INT, IN p_memberproductinfoidto INT, IN p_istransfer INT)
BEGIN
  DECLARE d DATE;
  DECLARE act DATE;
  DECLARE expi DATE;
  IF p_istransfer = 1 THEN
    SELECT DATE(MAX(TransferDate)) INTO d FROM gym_transferhistory WHERE From_MemberProductInfoID = p_memberproductinfoidfrom AND To_MemberProductInfoID = p_memberproductinfoidto;
  ELSE
    SELECT DATE(MAX(updg_UpgradeDate)) INTO d FROM gym_upgrade WHERE updg_MemberProductInfoFrom = p_memberproductinfoidfrom AND updg_MemberProductInfoTo = p_memberproductinfoidto;
  END IF;
  SELECT DATE(Mepi_ActivationDate), DATE(Mepi_ExpiryDate) INTO act, expi FROM gym_memberproductinfo WHERE Mepi_MemberProductInfoId = p_memberproductinfoidfrom;
  DROP TEMPORARY TABLE IF EXISTS tmp_rate;
  CREATE TEMPORARY TABLE tmp_rate AS SELECT r.* FROM revenue_recognition r WHERE r.MemberProductInfoId = p_memberproductinfoidfrom ORDER BY r.Year, r.Month LIMIT 1;
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberproductinfoidto;
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberproductinfoidfrom AND Year * 12 + Month >= YEAR(d) * 12 + MONTH(d);
  INSERT INTO revenue_recognition (MemberProductInfoId, Month, Year, Days, ValidDays, ActiveDays, PerDayValue, DiscountPerDayValue, RecognizedValue,
    IsSessionBased, NoofSessions, TenantId, MemberId, BillNo, CreatedDate)
  SELECT p_memberproductinfoidfrom, MONTH(x.m), YEAR(x.m), DAY(LAST_DAY(x.m)), t.ValidDays, x.days, t.PerDayValue, t.DiscountPerDayValue,
    ROUND(x.days * t.PerDayValue, 2), t.IsSessionBased, t.NoofSessions, t.TenantId, t.MemberId, t.BillNo, NOW()
  FROM (WITH RECURSIVE mon AS (SELECT CAST(DATE_FORMAT(GREATEST(d, act), '%Y-%m-01') AS DATE) AS m
                               UNION ALL SELECT m + INTERVAL 1 MONTH FROM mon WHERE m + INTERVAL 1 MONTH <= expi)
        SELECT mon.m, DATEDIFF(LEAST(LAST_DAY(mon.m), expi), GREATEST(mon.m, act)) + 1
          - (SELECT IFNULL(SUM(GREATEST(0, DATEDIFF(LEAST(DATE(f.FreezToDate), LAST_DAY(mon.m), expi), GREATEST(DATE(f.FreezFromDate), mon.m, act)) + 1)), 0)
             FROM Ac_MemberProduct_Freeze f WHERE f.MemberProductInfoId = p_memberproductinfoidfrom AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled')) AS days
        FROM mon) x
  JOIN tmp_rate t
  WHERE d IS NOT NULL;
  DROP TEMPORARY TABLE tmp_rate;
  UPDATE gym_memberproductinfo SET Mepi_Status = 1 WHERE Mepi_MemberProductInfoId = p_memberproductinfoidfrom AND d IS NOT NULL;
  IF p_istransfer = 1 THEN
    DELETE FROM gym_transferhistory WHERE From_MemberProductInfoID = p_memberproductinfoidfrom AND To_MemberProductInfoID = p_memberproductinfoidto;
  ELSE
    DELETE FROM gym_upgrade WHERE updg_MemberProductInfoFrom = p_memberproductinfoidfrom AND updg_MemberProductInfoTo = p_memberproductinfoidto;
  END IF;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS proc_close_revenue_accountingperioud$$
-- Closes the tenant's month (once); 1 when it was closed now.
CREATE PROCEDURE proc_close_revenue_accountingperioud(IN p_month INT, IN p_year INT, IN p_tenantid INT, IN p_userid INT, IN p_closeDate DATETIME)
BEGIN
  INSERT INTO revenue_closedperiod (rcp_TenantId, rcp_Month, rcp_Year, rcp_ClosedDate, rcp_ClosedBy)
  SELECT p_tenantid, p_month, p_year, p_closeDate, p_userid FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = p_tenantid AND c.rcp_Month = p_month AND c.rcp_Year = p_year);
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_Get_OpenMinMaxMonthYear$$
-- The first and the last month of the tenant's revenue that are not closed.
CREATE PROCEDURE Proc_Get_OpenMinMaxMonthYear(IN p_tenantid INT)
BEGIN
  SELECT MIN(k) MOD 12 + 1 AS MinMonth, MIN(k) DIV 12 AS MinYear, MAX(k) MOD 12 + 1 AS MaxMonth, MAX(k) DIV 12 AS MaxYear
  FROM (SELECT r.Year * 12 + r.Month - 1 AS k FROM revenue_recognition r WHERE r.TenantId = p_tenantid
          AND NOT EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year)) o;
END$$

-- ---------------------------------------------------------------- expiry date change (ExpiryDateChangeRevenue, ExpiryDateChange)

DROP PROCEDURE IF EXISTS Proc_Delete_Update_Rev_ForceExpiry$$
-- A session membership that has expired: its months after the expiry go and the sessions not used
-- are recognised in the expiry month.
CREATE PROCEDURE Proc_Delete_Update_Rev_ForceExpiry(IN p_month INT, IN p_year INT, IN p_memberproductinfoid INT, IN p_expirydate DATETIME,
  IN p_expiryrecognition INT, IN p_ForceExpiredBy INT, IN p_pagename VARCHAR(100))
BEGIN
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberproductinfoid AND Year * 12 + Month > p_year * 12 + p_month;
  UPDATE revenue_recognition SET ActiveDays = ActiveDays + p_expiryrecognition, RecognizedValue = ROUND((ActiveDays + p_expiryrecognition) * PerDayValue, 2),
    CreatedBy = p_ForceExpiredBy, CreatedDate = NOW()
  WHERE MemberProductInfoId = p_memberproductinfoid AND Year = p_year AND Month = p_month;
  SELECT ROW_COUNT();
END$$

-- ---------------------------------------------------------------- refund (RefundRevenue)

DROP PROCEDURE IF EXISTS proc_get_posrevenue_details_new$$
-- The revenue row of an extra charge (POS product) of the bill.
CREATE PROCEDURE proc_get_posrevenue_details_new(IN p_billid INT, IN p_additionalpaymentid INT)
BEGIN
  SELECT r.AdditionalPaymentId AS additionalPaymentId, r.Amount, IFNULL(r.DiscountAmount, 0) AS DiscountAmount, r.RecognizedDate
  FROM revenue_recognition_pos r WHERE r.BillNo = p_billid AND r.AdditionalPaymentId = p_additionalpaymentid;
END$$

DROP PROCEDURE IF EXISTS Proc_Delete_Update_Rev_Refund$$
-- A membership refunded: the refund month keeps p_ActiveDays at p_perdayvalue (what is still
-- earned), with the refund and the expense beyond the unearned value; the later months go.
CREATE PROCEDURE Proc_Delete_Update_Rev_Refund(IN p_month INT, IN p_memberprodinfoid INT, IN p_refundamount DECIMAL(18,2), IN p_expance DECIMAL(18,2),
  IN p_ActiveDays INT, IN p_perdayvalue DECIMAL(18,6), IN p_DiscountPerDayValue DECIMAL(18,6), IN p_oldActiveDays INT, IN p_refundrecognized DECIMAL(18,2),
  IN p_refundby INT, IN p_refunddate DATETIME, IN p_activationdate DATE, IN p_expirydate DATE)
BEGIN
  DECLARE y INT DEFAULT YEAR(p_refunddate);
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberprodinfoid AND Year * 12 + Month > y * 12 + p_month;
  UPDATE revenue_recognition SET ActiveDays = p_ActiveDays, PerDayValue = p_perdayvalue, DiscountPerDayValue = p_DiscountPerDayValue,
    RecognizedValue = ROUND(p_ActiveDays * p_perdayvalue, 2), RefundAmount = p_refundamount, ExpenseAmount = p_expance,
    CreatedBy = p_refundby, CreatedDate = NOW()
  WHERE MemberProductInfoId = p_memberprodinfoid AND Year = y AND Month = p_month;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_Delete_Update_Rev_Refund_Pos$$
-- An extra charge refunded before it was recognised: what stays recognised, the refund and the expense.
CREATE PROCEDURE Proc_Delete_Update_Rev_Refund_Pos(IN p_billid INT, IN p_additionalpaymentid INT, IN p_refundamount DECIMAL(18,2), IN p_expance DECIMAL(18,2),
  IN p_refundrecognized DECIMAL(18,2), IN p_refundDate DATETIME, IN p_recognizedDate DATETIME, IN p_refundby INT)
BEGIN
  UPDATE revenue_recognition_pos SET Amount = p_refundrecognized, RefundAmount = p_refundamount, ExpenseAmount = p_expance,
    CreatedBy = p_refundby, CreatedDate = NOW()
  WHERE BillNo = p_billid AND AdditionalPaymentId = p_additionalpaymentid;
  SELECT ROW_COUNT();
END$$

-- ---------------------------------------------------------------- overlapping memberships (OverLappingChecker)

DROP PROCEDURE IF EXISTS PROC_CHECKDUPLICATEFORPRODUCT_BULK$$
-- For the memberships being sold (JSON rows of MemberProductinfoid, Mepi_ActivationDate,
-- Mepi_ExpiryDate, mepi_prodtype, Mepi_tenantid, Mepi_MemberId; their ids, when saved, in
-- p_memberproductinfoids): the member's other memberships of the type that overlap them, the ones
-- sold, the member's memberships of the type that may have to move (in date order), and the
-- bookings and freezes of those.
CREATE PROCEDURE PROC_CHECKDUPLICATEFORPRODUCT_BULK(IN p_json LONGTEXT, IN p_memberproductinfoids LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_sold;
  CREATE TEMPORARY TABLE tmp_sold AS
    SELECT DATE(j.act) AS act, DATE(j.expi) AS expi, j.prodtype, j.memberid
    FROM JSON_TABLE(p_json, '$[*]' COLUMNS (act DATETIME PATH '$.Mepi_ActivationDate', expi DATETIME PATH '$.Mepi_ExpiryDate',
      prodtype INT PATH '$.mepi_prodtype', memberid INT PATH '$.Mepi_MemberId')) j;
  DROP TEMPORARY TABLE IF EXISTS tmp_held;
  CREATE TEMPORARY TABLE tmp_held AS
    SELECT m.Mepi_MemberProductInfoId AS mepi_memberproductinfoid, m.Mepi_MemberProductInfoId AS MemberProductinfoid, m.Mepi_ProdType AS mepi_prodtype,
      m.Mepi_ActivationDate AS mepi_activationdate, m.Mepi_ExpiryDate AS mepi_expirydate, m.Mepi_Status AS mepi_status,
      IFNULL(m.Mepi_ProdValidDays, DATEDIFF(m.Mepi_ExpiryDate, m.Mepi_ActivationDate) + 1) AS validdays
    FROM gym_memberproductinfo m
    WHERE m.Mepi_Status <> 0 AND FIND_IN_SET(m.Mepi_MemberProductInfoId, IFNULL(p_memberproductinfoids, '')) = 0
      AND EXISTS (SELECT 1 FROM tmp_sold s WHERE s.memberid = m.Mepi_MemberId AND s.prodtype = m.Mepi_ProdType AND DATE(m.Mepi_ExpiryDate) >= s.act);
  SELECT h.mepi_memberproductinfoid, p.prod_name, h.mepi_activationdate, h.mepi_expirydate, h.mepi_status
  FROM tmp_held h JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = h.mepi_memberproductinfoid LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE EXISTS (SELECT 1 FROM tmp_sold s WHERE s.prodtype = h.mepi_prodtype AND DATE(h.mepi_activationdate) <= s.expi AND DATE(h.mepi_expirydate) >= s.act);
  SELECT s.prodtype AS mepi_prodtype, s.act AS mepi_activationdate, s.expi AS mepi_expirydate, DATEDIFF(s.expi, s.act) + 1 AS validdays FROM tmp_sold s;
  SELECT * FROM tmp_held ORDER BY mepi_activationdate;
  SELECT x.MemberProductInfoId AS memberproductinfoid, x.StartDate AS startdate FROM ScheduleXref_Members x
  WHERE x.MemberProductInfoId IN (SELECT h.mepi_memberproductinfoid FROM tmp_held h) AND IFNULL(x.StatusId, 0) <> 3;
  SELECT f.MemberProductInfoId AS prfr_memberproductinfoid, f.FreezFromDate AS prfr_freezfromdate, f.FreezToDate AS prfr_freeztodate
  FROM Ac_MemberProduct_Freeze f
  WHERE f.MemberProductInfoId IN (SELECT h.mepi_memberproductinfoid FROM tmp_held h) AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled');
  DROP TEMPORARY TABLE tmp_held;
  DROP TEMPORARY TABLE tmp_sold;
END$$

DROP PROCEDURE IF EXISTS Overlappingproduct_update$$
-- Memberships moved out of the way of a new one (JSON rows of MemberProductinfoid,
-- Mepi_ActivationDate, Mepi_ExpiryDate, Mepi_CreatedBy): new dates, and their open revenue goes
-- (the caller recognises it again over the new dates).
CREATE PROCEDURE Overlappingproduct_update(IN p_param LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_moved;
  CREATE TEMPORARY TABLE tmp_moved AS
    SELECT j.id, IF(j.act LIKE '____-%', STR_TO_DATE(LEFT(j.act, 19), '%Y-%m-%dT%H:%i:%s'), STR_TO_DATE(j.act, '%m/%d/%Y %H:%i:%s')) AS act,
      IF(j.expi LIKE '____-%', STR_TO_DATE(LEFT(j.expi, 19), '%Y-%m-%dT%H:%i:%s'), STR_TO_DATE(j.expi, '%m/%d/%Y %H:%i:%s')) AS expi, j.createdby
    FROM JSON_TABLE(p_param, '$[*]' COLUMNS (id INT PATH '$.MemberProductinfoid', act VARCHAR(40) PATH '$.Mepi_ActivationDate',
      expi VARCHAR(40) PATH '$.Mepi_ExpiryDate', createdby INT PATH '$.Mepi_CreatedBy')) j;
  UPDATE gym_memberproductinfo m JOIN tmp_moved t ON t.id = m.Mepi_MemberProductInfoId
  SET m.Mepi_ActivationDate = t.act, m.Mepi_ExpiryDate = t.expi, m.Mepi_UpdatedBy = t.createdby, m.Mepi_UpdatedDate = NOW();
  DELETE r FROM revenue_recognition r JOIN tmp_moved t ON t.id = r.MemberProductInfoId
  WHERE NOT EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year);
  SELECT COUNT(*) FROM tmp_moved;
  DROP TEMPORARY TABLE tmp_moved;
END$$

-- ---------------------------------------------------------------- membership details (MembershipDetailsBLL)

DROP PROCEDURE IF EXISTS proc_SessionOwnerNew_GetAll$$
-- The users of the club who may own sessions.
CREATE PROCEDURE proc_SessionOwnerNew_GetAll(IN tenantId INT, IN club VARCHAR(50))
BEGIN
  SELECT u.UserId AS user_userid, IFNULL(u.UserName, CONCAT_WS(' ', u.user_FirstName, u.user_lastName)) AS usreName
  FROM Users u JOIN UserAccessTemplate a ON a.UserId = u.UserId WHERE a.TenantId = IFNULL(club, tenantId) ORDER BY usreName;
END$$

DROP PROCEDURE IF EXISTS Proc_SessionOwner_update$$
-- A new session owner of the membership, the change kept in its history.
CREATE PROCEDURE Proc_SessionOwner_update(IN tenantid INT, IN memberproductinfoid INT, IN sessionOwner INT, IN UpdatedDate DATETIME, IN updatedBy INT)
BEGIN
  INSERT INTO gym_sessionownerhistory (TenantId, MemberProductInfoId, OldSessionOwner, NewSessionOwner, CreatedBy, CreatedDate)
  SELECT tenantid, m.Mepi_MemberProductInfoId, m.Mepi_SessionOwner, sessionOwner, updatedBy, UpdatedDate FROM gym_memberproductinfo m
  WHERE m.Mepi_MemberProductInfoId = memberproductinfoid AND m.Mepi_tenantId = tenantid;
  UPDATE gym_memberproductinfo SET Mepi_SessionOwner = sessionOwner WHERE Mepi_MemberProductInfoId = memberproductinfoid AND Mepi_tenantId = tenantid;
  SELECT ROW_COUNT() AS Updated;
END$$

DROP PROCEDURE IF EXISTS Proc_SessionDetails$$
CREATE PROCEDURE Proc_SessionDetails(IN MemberProductInfoId INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_SessionOwner AS SessionOwnerId, u.UserName AS SessionOwnerName
  FROM gym_memberproductinfo m LEFT JOIN Users u ON u.UserId = m.Mepi_SessionOwner WHERE m.Mepi_MemberProductInfoId = MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_SessionHistory$$
CREATE PROCEDURE Proc_SessionHistory(IN MemberProductInfoId INT)
BEGIN
  SELECT h.Id, o.UserName AS OldOwner, n.UserName AS NewOwner, b.UserName AS UpdatedBy, h.CreatedDate AS UpdatedDate
  FROM gym_sessionownerhistory h LEFT JOIN Users o ON o.UserId = h.OldSessionOwner LEFT JOIN Users n ON n.UserId = h.NewSessionOwner
  LEFT JOIN Users b ON b.UserId = h.CreatedBy
  WHERE h.MemberProductInfoId = MemberProductInfoId ORDER BY h.Id;
END$$

DROP PROCEDURE IF EXISTS proc_ClientRep_GetAll$$
-- The users of the club who may be a member's client representative.
CREATE PROCEDURE proc_ClientRep_GetAll(IN tenantId INT)
BEGIN
  SELECT u.UserId AS user_userid, IFNULL(u.UserName, CONCAT_WS(' ', u.user_FirstName, u.user_lastName)) AS usreName
  FROM Users u JOIN UserAccessTemplate a ON a.UserId = u.UserId WHERE a.TenantId = tenantId ORDER BY usreName;
END$$

DROP PROCEDURE IF EXISTS Proc_ClientRep_Update$$
-- A new client representative of the member, the change kept in its history.
CREATE PROCEDURE Proc_ClientRep_Update(IN tenantId INT, IN MemberId INT, IN userid INT, IN NewHostUserId INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_clientrephistory (TenantId, MemberId, OldHostUserId, NewHostUserId, CreatedBy, CreatedDate)
  SELECT tenantId, c.meco_Commonid, c.meco_HostuserID, NewHostUserId, userid, CreatedDate FROM gym_memberCommon c WHERE c.meco_Commonid = MemberId;
  UPDATE gym_memberCommon SET meco_HostuserID = NewHostUserId, meco_UpdatedBy = userid, meco_UpdatedDate = CreatedDate WHERE meco_Commonid = MemberId;
  SELECT ROW_COUNT() AS Updated;
END$$

DROP PROCEDURE IF EXISTS Proc_ClientRep_History$$
CREATE PROCEDURE Proc_ClientRep_History(IN MemberId INT)
BEGIN
  SELECT h.Id, o.UserName AS OldClientRep, n.UserName AS NewClientRep, b.UserName AS ChangedBy, h.CreatedDate
  FROM gym_clientrephistory h LEFT JOIN Users o ON o.UserId = h.OldHostUserId LEFT JOIN Users n ON n.UserId = h.NewHostUserId
  LEFT JOIN Users b ON b.UserId = h.CreatedBy
  WHERE h.MemberId = MemberId ORDER BY h.Id;
END$$

DROP FUNCTION IF EXISTS fn_mepi_prodstatus$$
-- What the membership page calls a membership's state today.
CREATE FUNCTION fn_mepi_prodstatus(p_mepiid INT) RETURNS VARCHAR(20) READS SQL DATA
BEGIN
  RETURN (SELECT CASE
      WHEN m.Mepi_TerminatedDate IS NOT NULL THEN 'Cancelled'
      WHEN EXISTS (SELECT 1 FROM gym_upgrade u WHERE u.updg_MemberProductInfoFrom = m.Mepi_MemberProductInfoId) THEN 'Upgraded'
      WHEN EXISTS (SELECT 1 FROM gym_transferhistory t WHERE t.From_MemberProductInfoID = m.Mepi_MemberProductInfoId) THEN 'Transfered'
      WHEN m.Mepi_Status = 0 THEN 'Cancelled'
      WHEN DATE(m.Mepi_ExpiryDate) < CURDATE() THEN 'Expired'
      WHEN EXISTS (SELECT 1 FROM Ac_MemberProduct_Freeze f WHERE f.MemberProductInfoId = m.Mepi_MemberProductInfoId
          AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled') AND CURDATE() BETWEEN DATE(f.FreezFromDate) AND DATE(f.FreezToDate)) THEN 'Freezed'
      WHEN DATE(m.Mepi_ActivationDate) > CURDATE() OR m.Mepi_Status = 2 THEN 'In-Active'
      ELSE 'Active' END
    FROM gym_memberproductinfo m WHERE m.Mepi_MemberProductInfoId = p_mepiid);
END$$

DROP PROCEDURE IF EXISTS gym_getMemberPackageDetails_new$$
-- The member's memberships at the club with their state.
CREATE PROCEDURE gym_getMemberPackageDetails_new(IN p_tenantid INT, IN p_Bill_MemberCommonID INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_packageId, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_ActualAmount,
    m.Mepi_SessionOwner, fn_mepi_prodstatus(m.Mepi_MemberProductInfoId) AS prodstatus,
    IFNULL((SELECT MAX(l.Libi_BillingId) FROM gym_billinglink l WHERE l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId), 0) AS BillId
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_tenantId = p_tenantid AND m.Mepi_MemberId = p_Bill_MemberCommonID ORDER BY m.Mepi_ActivationDate DESC;
END$$

DROP PROCEDURE IF EXISTS GetMembershipStatus_FromBillId$$
-- The memberships of a bill (or of the member) with their state and the bill's (BillingBLL reads it too).
CREATE PROCEDURE GetMembershipStatus_FromBillId(IN tenantId INT, IN billid INT, IN memberid INT)
BEGIN
  SELECT l.Libi_BillingId AS BillId, m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_Status, m.Mepi_ActivationDate, m.Mepi_ExpiryDate,
    b.Bill_Status AS BillStatus, fn_mepi_prodstatus(m.Mepi_MemberProductInfoId) AS prodstatus
  FROM gym_billinglink l JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
  JOIN gym_billing b ON b.Bill_BillingID = l.Libi_BillingId LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE (tenantId IS NULL OR m.Mepi_tenantId = tenantId) AND (billid IS NULL OR l.Libi_BillingId = billid) AND (memberid IS NULL OR m.Mepi_MemberId = memberid)
  ORDER BY m.Mepi_MemberProductInfoId;
END$$

-- ---------------------------------------------------------------- transfer (TransferRevenue)

DROP PROCEDURE IF EXISTS Proc_GetTransferToDetails_new$$
-- A membership handed from one member to another (each found by member and group payment id):
-- the revenue months of the one given, the one received, and the freezes and sessions of the one given.
CREATE PROCEDURE Proc_GetTransferToDetails_new(IN p_transferfrom INT, IN p_tranferto INT, IN p_transferfromguid VARCHAR(100), IN p_transfertoguid VARCHAR(100),
  IN p_transferfromgrouppaymentid VARCHAR(50), IN p_transfertogrouppaymentid VARCHAR(50), IN p_tranferdate DATE)
BEGIN
  DECLARE fromid INT;
  DECLARE toid INT;
  SELECT MAX(Mepi_MemberProductInfoId) INTO fromid FROM gym_memberproductinfo WHERE Mepi_MemberId = p_transferfrom AND Mepi_GroupPaymentId = p_transferfromgrouppaymentid;
  SELECT MAX(Mepi_MemberProductInfoId) INTO toid FROM gym_memberproductinfo WHERE Mepi_MemberId = p_tranferto AND Mepi_GroupPaymentId = p_transfertogrouppaymentid;
  SELECT r.MemberProductInfoId, r.Month, r.Year, r.Days, r.ValidDays, r.ActiveDays, r.PerDayValue, r.DiscountPerDayValue, r.RecognizedValue,
    IFNULL(r.IsSessionBased, 0) AS IsSessionBased, IFNULL(r.NoofSessions, 0) AS NoofSessions, r.TenantId, r.MemberId, r.BillNo,
    m.Mepi_ActivationDate AS ActivationDate, m.Mepi_ExpiryDate AS ExpiryDate, m.Mepi_ProductID AS ProductID, IFNULL(m.Mepi_ProdType, 0) AS ProductType,
    EXISTS (SELECT 1 FROM revenue_closedperiod c WHERE c.rcp_TenantId = r.TenantId AND c.rcp_Month = r.Month AND c.rcp_Year = r.Year) AS IsRevenueClosed
  FROM revenue_recognition r JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = r.MemberProductInfoId
  WHERE r.MemberProductInfoId = fromid ORDER BY r.Year, r.Month;
  SELECT m.Mepi_MemberProductInfoId, IFNULL(m.Mepi_NoOfSession, 0) AS mepi_noofsession, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_ProductID,
    IFNULL(m.Mepi_ProdType, 0) AS Mepi_ProdType, IFNULL(m.Mepi_ActualAmount, 0) AS Mepi_ActualAmount, m.Mepi_tenantId AS TenantId, m.Mepi_MemberId AS MemberId,
    IFNULL((SELECT MAX(l.Libi_BillingId) FROM gym_billinglink l WHERE l.Libi_memberProductInfoId = m.Mepi_MemberProductInfoId), 0) AS BillNo
  FROM gym_memberproductinfo m WHERE m.Mepi_MemberProductInfoId = toid;
  SELECT f.Id AS prfr_Id, f.FreezFromDate AS prfr_FreezFromDate, f.FreezToDate AS prfr_FreezToDate FROM Ac_MemberProduct_Freeze f
  WHERE f.MemberProductInfoId = fromid AND IFNULL(f.Status, '') NOT IN ('Cancelled', 'Freeze Cancelled');
  SELECT MONTH(x.StartDate) AS Month, YEAR(x.StartDate) AS Year, x.MemberProductInfoId AS memberproductinfoid, COUNT(*) AS TotalUsed
  FROM ScheduleXref_Members x WHERE x.MemberProductInfoId = fromid AND IFNULL(x.Used, 0) = 1
  GROUP BY MONTH(x.StartDate), YEAR(x.StartDate), x.MemberProductInfoId;
END$$

DROP PROCEDURE IF EXISTS Proc_Delete_Update_Rev_Transfer$$
-- The membership given keeps the days earned in the transfer month and loses the months after it
-- (their value goes to the one received).
CREATE PROCEDURE Proc_Delete_Update_Rev_Transfer(IN p_month INT, IN p_memberprodinfoid INT, IN p_ActiveDays INT, IN p_transferdeffered DECIMAL(18,2),
  IN p_transferdeffereddiscount DECIMAL(18,2), IN p_TransferFrom INT, IN p_TransferTo INT, IN p_transferDate DATETIME, IN p_TransferToBillno INT,
  IN p_activationdate DATE)
BEGIN
  DECLARE y INT DEFAULT YEAR(p_transferDate);
  DELETE FROM revenue_recognition WHERE MemberProductInfoId = p_memberprodinfoid AND Year * 12 + Month > y * 12 + p_month;
  UPDATE revenue_recognition SET ActiveDays = p_ActiveDays, RecognizedValue = ROUND(p_ActiveDays * PerDayValue, 2)
  WHERE MemberProductInfoId = p_memberprodinfoid AND Year = y AND Month = p_month;
  SELECT ROW_COUNT();
END$$

-- ---------------------------------------------------------------- revenue reads (RevenueCommon, RevenueForecastReportBLL)

DROP PROCEDURE IF EXISTS proc_getmemberproductinfofromandtodetails$$
-- The upgrades a membership was made by or went into, with the dates of both memberships.
CREATE PROCEDURE proc_getmemberproductinfofromandtodetails(IN p_memberproductinfoid INT)
BEGIN
  SELECT u.updg_MemberProductInfoFrom AS MemberProductInfoFrom, u.updg_MemberProductInfoTo AS MemberProductInfoTo, u.updg_UpgradeDate AS UpgradeDate,
    u.updg_upgradetype AS UpgradeType, f.Mepi_ActivationDate AS FromActivationDate, f.Mepi_ExpiryDate AS FromExpiryDate,
    t.Mepi_ActivationDate AS ToActivationDate, t.Mepi_ExpiryDate AS ToExpiryDate
  FROM gym_upgrade u JOIN gym_memberproductinfo f ON f.Mepi_MemberProductInfoId = u.updg_MemberProductInfoFrom
  JOIN gym_memberproductinfo t ON t.Mepi_MemberProductInfoId = u.updg_MemberProductInfoTo
  WHERE p_memberproductinfoid IN (u.updg_MemberProductInfoFrom, u.updg_MemberProductInfoTo);
END$$

DROP PROCEDURE IF EXISTS Proc_GetProductType_CompanyLevel$$
-- The product types (kept for all companies alike).
CREATE PROCEDURE Proc_GetProductType_CompanyLevel(IN p_companyid INT)
BEGIN
  SELECT t.prty_Id, t.prty_name FROM gym_producttype t ORDER BY t.prty_name;
END$$

DROP PROCEDURE IF EXISTS proc_revenuerecognitionforecastedreportmonth$$
-- The club's revenue month by month and product type between the dates (a type, when given).
CREATE PROCEDURE proc_revenuerecognitionforecastedreportmonth(IN tenantid VARCHAR(20), IN producttypeid VARCHAR(20), IN fromdate VARCHAR(30), IN todate VARCHAR(30))
BEGIN
  SELECT r.Year, r.Month, IFNULL(m.Mepi_ProdType, 0) AS ProductTypeId, t.prty_name AS ProductType, SUM(r.ActiveDays) AS ActiveDays,
    SUM(r.RecognizedValue) AS Revenue
  FROM revenue_recognition r JOIN gym_memberproductinfo m ON m.Mepi_MemberProductInfoId = r.MemberProductInfoId
  LEFT JOIN gym_producttype t ON t.prty_Id = m.Mepi_ProdType
  WHERE r.TenantId = tenantid AND (IFNULL(producttypeid, '') = '' OR m.Mepi_ProdType = producttypeid)
    AND r.Year * 12 + r.Month BETWEEN YEAR(fromdate) * 12 + MONTH(fromdate) AND YEAR(todate) * 12 + MONTH(todate)
  GROUP BY r.Year, r.Month, m.Mepi_ProdType, t.prty_name ORDER BY r.Year, r.Month, t.prty_name;
END$$

DROP PROCEDURE IF EXISTS demo_apiproc_getproductbyid$$
-- A company product (as club 0) and its copies at the clubs with their prices, the clubs, and the
-- times of day it may be used. Attributes not kept come as 0 / ''.
CREATE PROCEDURE demo_apiproc_getproductbyid(IN companyproductid INT, IN productid INT)
BEGIN
  SELECT IF(p.prod_Id = companyproductid, 0, p.prod_tenantid) AS prod_tenantid, p.prod_Id AS prod_productid, p.prod_name,
    p.prod_basecost AS memberprice, IFNULL(p.prod_nonmemberprice, p.prod_basecost) AS nonmemberprice, '' AS prod_description,
    IFNULL(p.prod_ValidDays, 0) AS prod_validdays, IFNULL(p.prod_type, 0) AS prod_type, 0 AS prod_reciprocitydays, '' AS prod_transferable,
    '' AS prod_unchargablenoshows, '' AS prod_standalone, '' AS prod_canbepurchaseasnonmember, p.prod_showonwebsite,
    IFNULL(p.prod_upgradelockingdays, 0) AS prod_upgradelockingdays, 0 AS Prod_Groupid, p.prod_max_freezing_day AS prod_FreezeAttempt,
    '' AS prod_FreezeType, '' AS prod_checkin_appt, '' AS prod_session_days, p.prod_noofsessions AS prod_sessions, 0 AS prod_sessionduration,
    '' AS type, '' AS amounttype, 0 AS amount, 0 AS maxcycle, p.prod_paymenttype, IFNULL(p.prod_noofinstallment, 0) AS prod_noofinstallment,
    IFNULL((SELECT t.tent_Timezone FROM tenant t WHERE t.tent_tenantId = p.prod_tenantid), 'UTC') AS tent_timezone
  FROM gym_product p WHERE p.prod_Id = companyproductid OR p.prod_copyid = companyproductid ORDER BY IF(p.prod_Id = companyproductid, 0, 1), p.prod_tenantid;
  SELECT p.prod_tenantid AS tenantid FROM gym_product p WHERE p.prod_copyid = companyproductid ORDER BY p.prod_tenantid;
  SELECT u.prut_starttime, u.prut_endtime FROM gym_productusagetiming u WHERE u.prut_productid = companyproductid ORDER BY u.prut_starttime;
END$$

DROP PROCEDURE IF EXISTS schedule_sessionGetAllByMemberId_forMembershipPage$$
-- A session membership's sessions: how many it has, how many are booked (not cancelled, not yet
-- used) and how many used.
CREATE PROCEDURE schedule_sessionGetAllByMemberId_forMembershipPage(IN memberId INT, IN tenantId INT, IN memberproductinfoId INT)
BEGIN
  SELECT IFNULL(m.Mepi_NoOfSession, 0) AS Mepi_NoOfSession,
    (SELECT COUNT(*) FROM ScheduleXref_Members x WHERE x.MemberProductInfoId = m.Mepi_MemberProductInfoId AND x.MemberId = memberId
       AND IFNULL(x.StatusId, 0) <> 3 AND IFNULL(x.Used, 0) = 0) AS totalBooked,
    (SELECT COUNT(*) FROM ScheduleXref_Members x WHERE x.MemberProductInfoId = m.Mepi_MemberProductInfoId AND x.MemberId = memberId
       AND IFNULL(x.Used, 0) = 1) AS totalUsed
  FROM gym_memberproductinfo m WHERE m.Mepi_MemberProductInfoId = memberproductinfoId AND m.Mepi_tenantId = tenantId;
END$$

DELIMITER ;
