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
    Mepi_CreatedDate, Mepi_BilledAtCenter, Mepi_Column34)
  SELECT j.tenant, j.product, j.package, j.campaign, j.member, j.grouptype, j.grouppayment, j.basecost, j.discount, j.discountpct,
    j.actual, j.balance, IFNULL(j.status, 0), j.actdate, j.expdate, j.prodtype, j.sessions, j.validdays, j.comments, j.createdby,
    IFNULL(j.createddate, NOW()), j.billedat, j.rowkey
  FROM JSON_TABLE(p_param, '$[*]' COLUMNS (
    tenant INT PATH '$.tenantId', product INT PATH '$.ProductID', package INT PATH '$.packageId', campaign INT PATH '$.CampaignID',
    member INT PATH '$.MemberId', grouptype INT PATH '$.GroupTypeId', grouppayment VARCHAR(50) PATH '$.GroupPaymentID',
    basecost DECIMAL(18,2) PATH '$.BaseCost', discount DECIMAL(18,2) PATH '$.DiscountAmount', discountpct DECIMAL(18,2) PATH '$.DiscountPercent',
    actual DECIMAL(18,2) PATH '$.ActualAmount', balance DECIMAL(18,2) PATH '$.BalanceAmount', status INT PATH '$.Status',
    actdate DATETIME PATH '$.ActivationDate', expdate DATETIME PATH '$.ExpiryDate', prodtype INT PATH '$.ProdType',
    sessions INT PATH '$.NoOfSession', validdays INT PATH '$.ProdValidDays', comments VARCHAR(1000) PATH '$.Comments',
    createdby INT PATH '$.CreatedBy', createddate DATETIME PATH '$.CreatedDate', billedat INT PATH '$.billed_at_center',
    rowkey INT PATH '$.column34')) j;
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

DELIMITER ;
