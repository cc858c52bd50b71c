-- Billing extras of 004/006 ClsMemberBilling (both copies) and Common: membership checks, post-dated
-- cheques, contract deposit, gift voucher payments, a campaign's free membership, the billing agreement.

DELIMITER $$

DROP PROCEDURE IF EXISTS CheckBaseMemberShipAvailable$$
-- For each product asked for (ids comma separated) that needs a base membership: its base products,
-- with the member's memberships of each (none: Mepi_MemberProductInfoId NULL).
CREATE PROCEDURE CheckBaseMemberShipAvailable(IN MemberID INT, IN ProductIDs VARCHAR(4000))
BEGIN
  SELECT b.ProductId AS Prod_ProductId, p.prod_name AS Prod_Name, b.BaseProductId AS BaseProductIdId,
    m.Mepi_MemberProductInfoId, m.Mepi_Status AS mepi_Status
  FROM gym_productbasemembership b JOIN gym_product p ON p.prod_Id = b.ProductId
  LEFT JOIN gym_memberproductinfo m ON m.Mepi_ProductID = b.BaseProductId AND m.Mepi_MemberId = MemberID
  WHERE FIND_IN_SET(b.ProductId, REPLACE(ProductIDs, ' ', ''));
END$$

DROP PROCEDURE IF EXISTS CheckBaseMemberShipAvailableCentralized$$
-- The same for a centralized club (the member's memberships at every club count).
CREATE PROCEDURE CheckBaseMemberShipAvailableCentralized(IN MemberID INT, IN ProductIDs VARCHAR(4000))
BEGIN
  CALL CheckBaseMemberShipAvailable(MemberID, ProductIDs);
END$$

DROP PROCEDURE IF EXISTS CheckDuplicate_ForProduct$$
-- The member's memberships of the product type (sold, active or frozen) over the dates given (dd-MMM-yyyy
-- or yyyy-MM-dd text), other than the membership given.
CREATE PROCEDURE CheckDuplicate_ForProduct(IN MemberProductinfoid INT, IN Memberid INT, IN activationfrom VARCHAR(30), IN activationto VARCHAR(30),
  IN mepi_prodtype INT, IN tenantid INT)
BEGIN
  SELECT p.prod_name, k.pack_name, t.prty_name, m.Mepi_ActivationDate AS mepi_activationdate, m.Mepi_ExpiryDate AS mepi_expirydate, m.Mepi_Status AS mepi_status
  FROM gym_memberproductinfo m
  LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  LEFT JOIN gym_package k ON k.pack_packageid = m.Mepi_packageId
  LEFT JOIN gym_producttype t ON t.prty_Id = m.Mepi_ProdType
  WHERE m.Mepi_MemberId = Memberid AND m.Mepi_ProdType = mepi_prodtype AND m.Mepi_Status IN (0, 1, 3)
    AND m.Mepi_MemberProductInfoId <> IFNULL(MemberProductinfoid, 0)
    AND DATE(m.Mepi_ActivationDate) <= IF(activationto LIKE '__-___-%', STR_TO_DATE(activationto, '%d-%b-%Y'), DATE(activationto))
    AND DATE(m.Mepi_ExpiryDate) >= IF(activationfrom LIKE '__-___-%', STR_TO_DATE(activationfrom, '%d-%b-%Y'), DATE(activationfrom));
END$$

DROP PROCEDURE IF EXISTS gym_pdcdetails_insert$$
-- A post-dated cheque of a bill's receipt, pending.
CREATE PROCEDURE gym_pdcdetails_insert(IN TenantId INT, IN MemberId INT, IN BillingId INT, IN ReceiptId INT, IN PaymentId INT, IN ChequeNo VARCHAR(50),
  IN ChequeDate DATETIME, IN BankName VARCHAR(100), IN Amount DECIMAL(18,2), IN CreatedBy INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_pdcdetails (TenantId, MemberId, BillingId, ReceiptId, PaymentId, ChequeNo, ChequeDate, BankName, Amount, CreatedBy, CreatedDate)
  VALUES (TenantId, MemberId, BillingId, ReceiptId, PaymentId, ChequeNo, ChequeDate, BankName, Amount, CreatedBy, CreatedDate);
END$$

DROP PROCEDURE IF EXISTS Proc_GetContractDeposit$$
-- What is left of the deposits of a member's contract (credits less debits of its wallet).
CREATE PROCEDURE Proc_GetContractDeposit(IN MemberID INT, IN MemberContractId INT)
BEGIN
  SELECT IFNULL(SUM(d.Credit), 0) - IFNULL(SUM(d.Debit), 0) AS Contractwalletbalance
  FROM gym_prepaiddeposittransaction d WHERE d.MemberId = MemberID AND d.MemberContractId = MemberContractId;
END$$

DROP PROCEDURE IF EXISTS proc_gvUsage_Insert$$
-- A gift voucher used as a bill's payment (CreatedDate as dd-MMM-yyyy).
CREATE PROCEDURE proc_gvUsage_Insert(IN MemberId INT, IN GVID VARCHAR(50), IN TenantId INT, IN BillId INT, IN UsedAmount DECIMAL(18,2),
  IN Comments VARCHAR(1000), IN UsedType VARCHAR(50), IN CreatedBy INT, IN CreatedDate VARCHAR(30))
BEGIN
  INSERT INTO gym_gvusage (MemberId, GVID, TenantId, BillId, UsedAmount, Comments, UsedType, CreatedBy, CreatedDate)
  VALUES (MemberId, GVID, TenantId, BillId, UsedAmount, Comments, UsedType, CreatedBy, STR_TO_DATE(CreatedDate, '%d-%b-%Y'));
END$$

DROP PROCEDURE IF EXISTS Proc_GetFreeMembership_FORDalmetra$$
-- The club's campaign, package and product that give a free membership, and the free product (all by name).
CREATE PROCEDURE Proc_GetFreeMembership_FORDalmetra(IN Tenantid INT, IN AllTenantId VARCHAR(4000), IN productName_new VARCHAR(200),
  IN PackageName VARCHAR(200), IN CampaignName VARCHAR(200), IN ProductName VARCHAR(200))
BEGIN
  SELECT c.Camp_CampaignId AS CampaignId, k.pack_packageid AS packageId, p.prod_Id AS Productid, f.prod_Id AS FreeProductid
  FROM gym_campaign c
  LEFT JOIN gym_package k ON k.pack_name = PackageName AND k.pack_tenantid = c.Camp_TenantId
  LEFT JOIN gym_product p ON p.prod_name = productName_new AND p.prod_tenantid = c.Camp_TenantId
  LEFT JOIN gym_product f ON f.prod_name = ProductName AND f.prod_tenantid = c.Camp_TenantId
  WHERE c.Camp_Name = CampaignName AND c.Camp_TenantId = Tenantid
  LIMIT 1;
END$$

DROP PROCEDURE IF EXISTS Proc_Billing_LiveBalance_Free$$
-- A bill's status (a free membership is not given for a cancelled bill).
CREATE PROCEDURE Proc_Billing_LiveBalance_Free(IN BillingId INT)
BEGIN
  SELECT b.Bill_Status AS BillStatus FROM gym_billing b WHERE b.Bill_BillingID = BillingId;
END$$

DROP PROCEDURE IF EXISTS FunUpdateBillingAgreement$$
-- The agreement the member accepted with the package's bill.
CREATE PROCEDURE FunUpdateBillingAgreement(IN BillingId INT, IN PackageId INT, IN TenantId INT, IN MemberId INT, IN Agreement INT, IN UserId INT)
BEGIN
  REPLACE INTO gym_billingagreement (BillingId, PackageId, TenantId, MemberId, Agreement, UserId, CreatedDate)
  VALUES (BillingId, PackageId, TenantId, MemberId, Agreement, UserId, NOW());
END$$

DELIMITER ;
