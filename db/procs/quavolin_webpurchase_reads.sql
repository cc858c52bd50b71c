-- The web purchase page's reads (006 QuavoLin.WebPurchase through 009 Util_WebPurchaseDAL): the
-- buyer found by mobile, the products and types on sale, terms, the purchase by id or key and its
-- values, the next client rep, the gateway, the drop-downs, campaign products, activation date, the
-- bill of a purchase by its reference.

-- The tenant's members with the mobile number, with the club they belong to.
DROP PROCEDURE IF EXISTS WebPurchase_CheckByMobileNo;
DELIMITER $$
CREATE PROCEDURE WebPurchase_CheckByMobileNo(IN MobileNo VARCHAR(50), IN TenantId INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_MobileNo, m.meco_enrollmentkey_New, m.meco_FirstName AS meco_Firstname,
    m.meco_LastName AS meco_lastname, n.tent_Name, n.tent_TermsNConditions_web, n.tent_Timezone AS tent_timezone,
    n.tent_timezoneValue, m.meco_EmailAddress AS meco_emailaddress
  FROM gym_memberCommon m JOIN tenant n ON n.tent_tenantId = m.meco_tenantId
  WHERE m.meco_MobileNo = MobileNo AND m.meco_tenantId = TenantId ORDER BY m.meco_Commonid;
END$$
DELIMITER ;

-- The tenant's products (all types, 'All' or '' for every one) as the product list shows them.
DROP PROCEDURE IF EXISTS ProductGetall;
DELIMITER $$
CREATE PROCEDURE ProductGetall(IN tenantid INT, IN productType VARCHAR(20))
BEGIN
  SELECT p.prod_Id AS prod_Productid, p.prod_name AS Prod_Name, p.prod_type AS Prod_type, t.prty_name AS Prod_typeName,
    p.prod_ValidDays AS Prod_ValidDays, CAST(p.prod_showonwebsite AS SIGNED) AS prod_showonwebsite, p.prod_paymenttype,
    p.prod_noofinstallment AS Installment,
    p.prod_noofinstallment AS Prod_noofinstallment, p.prod_basecost
  FROM gym_product p LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE p.prod_tenantid = tenantid AND (IFNULL(productType, '') IN ('', 'All') OR p.prod_type = productType)
  ORDER BY p.prod_name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS WebPurchase_GetTerms_Condition;
DELIMITER $$
CREATE PROCEDURE WebPurchase_GetTerms_Condition(IN tenantid INT)
BEGIN
  SELECT n.tent_TermsNConditions_web FROM tenant n WHERE n.tent_tenantId = tenantid;
END$$
DELIMITER ;

-- The product types the tenant sells on the web.
DROP PROCEDURE IF EXISTS WebPurchase_ProductType_Getall;
DELIMITER $$
CREATE PROCEDURE WebPurchase_ProductType_Getall(IN tenantid INT)
BEGIN
  SELECT DISTINCT p.prod_type AS Prod_Type, t.prty_name AS Prty_Name
  FROM gym_product p JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE p.prod_tenantid = tenantid AND p.prod_showonwebsite = 1 ORDER BY t.prty_name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Gym_MemberCommon_WebPurchase_Byid;
DELIMITER $$
CREATE PROCEDURE Gym_MemberCommon_WebPurchase_Byid(IN id INT)
BEGIN
  SELECT w.* FROM Gym_MemberCommon_WebPurchase w WHERE w.id = id;
END$$
DELIMITER ;

-- The web purchase that carries the value (of any type) as its key.
DROP PROCEDURE IF EXISTS Gym_MemberCommon_WebPurchase_Bykey;
DELIMITER $$
CREATE PROCEDURE Gym_MemberCommon_WebPurchase_Bykey(IN `key` VARCHAR(500))
BEGIN
  SELECT w.*, r.RefTYPE, r.RefValue FROM Gym_MemberCommon_WebPurchase w
  JOIN Gym_MemberCommon_WebPurchase_Ref r ON r.id = w.id WHERE r.RefValue = `key`;
END$$
DELIMITER ;

-- Sets the web purchase's value of the type.
DROP PROCEDURE IF EXISTS Update_Webpurchase_DataValue;
DELIMITER $$
CREATE PROCEDURE Update_Webpurchase_DataValue(IN id INT, IN RefValue VARCHAR(500), IN RefTYPE VARCHAR(50))
BEGIN
  INSERT INTO Gym_MemberCommon_WebPurchase_Ref (id, RefTYPE, RefValue)
  SELECT w.id, RefTYPE, RefValue FROM Gym_MemberCommon_WebPurchase w WHERE w.id = id
  ON DUPLICATE KEY UPDATE RefValue = VALUES(RefValue);
END$$
DELIMITER ;

-- The client rep for a web buyer: the next one in turn (GetClientRep_RoundRobin), as ID.
DROP PROCEDURE IF EXISTS GetClientRep_ForWebPurchase;
DELIMITER $$
CREATE PROCEDURE GetClientRep_ForWebPurchase(IN Companyid INT, IN Tenantid INT)
BEGIN
  SELECT a.UserId AS ID
  FROM UserAccessTemplate a
  LEFT JOIN gym_memberCommon m ON m.meco_tenantId = a.TenantId AND m.meco_ClientRep = a.UserId
  WHERE a.TenantId = Tenantid
  GROUP BY a.UserId
  ORDER BY COUNT(m.meco_Commonid), a.UserId
  LIMIT 1;
END$$
DELIMITER ;

-- The tenant's active payment gateway.
DROP PROCEDURE IF EXISTS WebPurchase_GetpaymentGatewayDetails;
DELIMITER $$
CREATE PROCEDURE WebPurchase_GetpaymentGatewayDetails(IN tenantid INT)
BEGIN
  SELECT g.* FROM gym_paymentgateway g WHERE g.pg_tenantid = tenantid AND g.pg_status = 1 ORDER BY g.pg_id;
END$$
DELIMITER ;

-- The company's clubs for the drop-downs: their countries, cities, locations and the clubs.
DROP PROCEDURE IF EXISTS WebPurchase_FillDropDown;
DELIMITER $$
CREATE PROCEDURE WebPurchase_FillDropDown(IN CompanyId INT)
BEGIN
  SELECT DISTINCT n.tent_Country, c.Coma_Name AS coma_name FROM tenant n JOIN CountryMaster c ON c.Coma_Id = n.tent_Country
  WHERE n.tent_CompanyId = CompanyId ORDER BY c.Coma_Name;
  SELECT DISTINCT n.tent_City AS tent_city, IFNULL(y.Cima_CityName, n.tent_City) AS cima_cityName FROM tenant n
  LEFT JOIN CityMaster y ON y.Cima_CityCode = n.tent_City
  WHERE n.tent_CompanyId = CompanyId AND n.tent_City IS NOT NULL ORDER BY 2;
  SELECT DISTINCT n.tent_Location FROM tenant n WHERE n.tent_CompanyId = CompanyId AND n.tent_Location IS NOT NULL ORDER BY 1;
  SELECT n.tent_tenantId AS tent_tenantID, n.tent_Name FROM tenant n WHERE n.tent_CompanyId = CompanyId ORDER BY n.tent_Name;
END$$
DELIMITER ;

-- The products of the tenant's campaign on the web at their campaign prices (as WebPurchase_GetProducts),
-- then the product types among them.
DROP PROCEDURE IF EXISTS WebPurchase_GetCampaignProducts;
DELIMITER $$
CREATE PROCEDURE WebPurchase_GetCampaignProducts(IN tenantid INT, IN productType VARCHAR(20), IN campaignid INT)
BEGIN
  SELECT c.Camp_CampaignId AS camp_campaignid, cp.cp_PackageId AS pack_PackageID, k.pack_name AS Pack_Name,
    p.prod_Id AS prod_Productid, p.prod_name AS Prod_Name, p.prod_type AS Prod_type, t.prty_name AS Prod_typeName,
    p.prod_ValidDays AS Prod_ValidDays, p.prod_paymenttype, p.prod_noofinstallment AS Installment,
    cp.cp_Price AS prod_basecost, cp.cp_Price AS TotalCost, ROUND(cp.cp_Price / p.prod_noofinstallment, 2) AS CostPerMonth,
    CASE WHEN p.prod_paymenttype = 1 THEN 'Monthly (Auto)' ELSE 'Full Month' END AS PaymentType
  FROM gym_campaign c JOIN gym_campaignproduct cp ON cp.cp_CampaignId = c.Camp_CampaignId
  JOIN gym_product p ON p.prod_Id = cp.cp_ProductId
  LEFT JOIN gym_package k ON k.pack_packageid = cp.cp_PackageId
  LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE c.Camp_CampaignId = campaignid AND c.Camp_TenantId = tenantid
    AND (IFNULL(productType, '') IN ('', 'All') OR p.prod_type = productType)
  ORDER BY cp.cp_PackageId, p.prod_Id;
  SELECT DISTINCT p.prod_type AS Prod_Type, t.prty_name AS Prty_Name
  FROM gym_campaign c JOIN gym_campaignproduct cp ON cp.cp_CampaignId = c.Camp_CampaignId
  JOIN gym_product p ON p.prod_Id = cp.cp_ProductId JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE c.Camp_CampaignId = campaignid AND c.Camp_TenantId = tenantid ORDER BY t.prty_name;
END$$
DELIMITER ;

-- When a membership of the type bought now starts for the member: the day after the member's
-- latest running one of that type ends, else the purchase date.
DROP PROCEDURE IF EXISTS WebPurchase_GetActivationDate;
DELIMITER $$
CREATE PROCEDURE WebPurchase_GetActivationDate(IN memberid INT, IN producttype INT, IN CurrentDate DATETIME)
BEGIN
  SELECT GREATEST(DATE(CurrentDate), IFNULL(DATE(MAX(i.Mepi_ExpiryDate)) + INTERVAL 1 DAY, DATE(CurrentDate))) AS ActivationDate
  FROM gym_memberproductinfo i
  WHERE i.Mepi_MemberId = memberid AND i.Mepi_ProdType = producttype AND i.Mepi_Status = 1;
END$$
DELIMITER ;

-- The bills of the member a web purchase made, found by a value the purchase carries (its
-- payment reference), newest first.
DROP PROCEDURE IF EXISTS GetBillingDetails_ByRef;
DELIMITER $$
CREATE PROCEDURE GetBillingDetails_ByRef(IN RefValue VARCHAR(500))
BEGIN
  SELECT w.id AS WebpurchaseId, b.Bill_BillingID, b.Bill_TenantId, b.Bill_MemberCommonID, b.Bill_Date, b.Bill_Amount,
    b.Bill_Balance, b.Bill_No, b.Bill_Status
  FROM Gym_MemberCommon_WebPurchase_Ref r
  JOIN Gym_MemberCommon_WebPurchase w ON w.id = r.id
  JOIN gym_billing b ON b.Bill_MemberCommonID = w.MemberId AND b.Bill_TenantId = w.TenantId
  WHERE r.RefValue = RefValue
  ORDER BY b.Bill_BillingID DESC;
END$$
DELIMITER ;
