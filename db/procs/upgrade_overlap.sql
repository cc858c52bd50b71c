-- Overlaps of new memberships with a member's others: 006 UpgradeMembership's package upgrade and 004
-- OverLappingChecker.SetActivationExpiryDate_Membership.

DELIMITER $$

DROP PROCEDURE IF EXISTS proc_Get_Activation_Expiry_Dates_OverlappingProduct$$
-- For each new product (JSON rows mepi_productid, mepi_prodtype, mepi_activationdate, mepi_expirydate, validdays, id; the
-- dates sent a day early): its activation date, moved to the day after the last of the member's other memberships of its
-- type (sold, active or frozen; those upgraded, p_Product_ignore, left out) that overlap it.
CREATE PROCEDURE proc_Get_Activation_Expiry_Dates_OverlappingProduct(IN p_param LONGTEXT, IN p_memberid INT, IN p_startdate DATETIME,
  IN p_Product_ignore VARCHAR(4000))
BEGIN
  SELECT j.id, IFNULL(DATE_ADD(DATE(MAX(m.Mepi_ExpiryDate)), INTERVAL 1 DAY), DATE_ADD(j.act, INTERVAL 1 DAY)) AS mepi_activationdate_new
  FROM JSON_TABLE(p_param, '$[*]' COLUMNS (id INT PATH '$.id', prodtype INT PATH '$.mepi_prodtype',
    act DATE PATH '$.mepi_activationdate', expd DATE PATH '$.mepi_expirydate')) j
  LEFT JOIN gym_memberproductinfo m ON m.Mepi_MemberId = p_memberid AND m.Mepi_ProdType = j.prodtype AND m.Mepi_Status IN (0, 1, 3)
    AND NOT FIND_IN_SET(m.Mepi_MemberProductInfoId, REPLACE(IFNULL(p_Product_ignore, ''), ' ', ''))
    AND DATE(m.Mepi_ActivationDate) <= DATE_ADD(j.expd, INTERVAL 1 DAY) AND DATE(m.Mepi_ExpiryDate) >= DATE_ADD(j.act, INTERVAL 1 DAY)
  GROUP BY j.id, j.act;
END$$

DROP PROCEDURE IF EXISTS Proc_Membership_GetAll$$
-- For new memberships (JSON rows guid, id, memberproductinfoid, mepi_productid, mepi_prodtype, validdays, Mepi_ActivationDate,
-- mepi_expirydate) of a member: T0 the day each starts (guid, mepi_expirydate); T1 the new ones numbered within their type by
-- start (RowNumber); T2 the member's memberships of those types (sold, active, frozen or expired; those excluded, ids comma
-- separated, left out) that end on or after the first new one starts; T3 their appointments; T4 their freezes.
CREATE PROCEDURE Proc_Membership_GetAll(IN p_json LONGTEXT, IN p_MemberId INT, IN p_Exclude VARCHAR(4000))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_newmembership;
  CREATE TEMPORARY TABLE tmp_newmembership AS
  SELECT j.* FROM JSON_TABLE(p_json, '$[*]' COLUMNS (guid VARCHAR(100) PATH '$.guid', id INT PATH '$.id',
    memberproductinfoid INT PATH '$.memberproductinfoid', mepi_productid INT PATH '$.mepi_productid', mepi_prodtype INT PATH '$.mepi_prodtype',
    validdays INT PATH '$.validdays', Mepi_ActivationDate DATETIME PATH '$.Mepi_ActivationDate', mepi_expirydate DATETIME PATH '$.mepi_expirydate')) j;
  DROP TEMPORARY TABLE IF EXISTS tmp_overlapping;
  CREATE TEMPORARY TABLE tmp_overlapping AS
  SELECT m.Mepi_MemberProductInfoId AS mepi_memberproductinfoid, m.Mepi_Status AS mepi_status, m.Mepi_ProdType AS mepi_prodtype,
    m.Mepi_ActivationDate AS mepi_activationdate, m.Mepi_ExpiryDate AS mepi_expirydate, m.Mepi_ProductID AS mepi_productid,
    DATEDIFF(m.Mepi_ExpiryDate, m.Mepi_ActivationDate) AS validdays
  FROM gym_memberproductinfo m
  WHERE m.Mepi_MemberId = p_MemberId AND m.Mepi_Status IN (0, 1, 3, 5)
    AND NOT FIND_IN_SET(m.Mepi_MemberProductInfoId, REPLACE(IFNULL(p_Exclude, ''), ' ', ''))
    AND m.Mepi_ExpiryDate >= (SELECT MIN(n.Mepi_ActivationDate) FROM tmp_newmembership n WHERE n.mepi_prodtype = m.Mepi_ProdType)
  ORDER BY m.Mepi_ActivationDate;
  SELECT n.guid, n.Mepi_ActivationDate AS mepi_expirydate FROM tmp_newmembership n;
  SELECT ROW_NUMBER() OVER (PARTITION BY n.mepi_prodtype ORDER BY n.Mepi_ActivationDate, n.id) AS RowNumber, n.guid, n.id, n.memberproductinfoid,
    n.mepi_productid, n.mepi_prodtype, n.validdays, n.Mepi_ActivationDate, n.mepi_expirydate
  FROM tmp_newmembership n;
  SELECT o.* FROM tmp_overlapping o;
  SELECT x.MemberProductInfoId AS memberproductinfoid, x.StartDate AS startdate
  FROM ScheduleXref_Members x JOIN tmp_overlapping o ON o.mepi_memberproductinfoid = x.MemberProductInfoId WHERE x.StatusId NOT IN (3, 4);
  SELECT f.MemberProductInfoId AS prfr_memberproductinfoid, f.FreezFromDate AS prfr_freezfromdate, f.FreezToDate AS prfr_freeztodate
  FROM Ac_MemberProduct_Freeze f JOIN tmp_overlapping o ON o.mepi_memberproductinfoid = f.MemberProductInfoId;
  DROP TEMPORARY TABLE tmp_newmembership;
  DROP TEMPORARY TABLE tmp_overlapping;
END$$

DELIMITER ;
