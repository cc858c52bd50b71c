-- 006 UpgradeMembership's overlap of a package upgrade's new products with the member's other memberships.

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

DELIMITER ;
