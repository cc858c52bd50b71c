-- Procedures of 006's CouponCode (through 009 CouponCode): the coupon master and its codes, products,
-- packages, brands and centres (lists come as JSON arrays), statuses, the prefix and category checks and
-- the lookups of the coupon screen. 009 sends plain values by position.

DROP PROCEDURE IF EXISTS CouponCodeMaster_Insert;
DELIMITER $$
CREATE PROCEDURE CouponCodeMaster_Insert(IN p_companyid INT, IN p_tenantid INT, IN p_CreatedBy INT, IN p_CouponType VARCHAR(50),
  IN p_SubType VARCHAR(50), IN p_Code VARCHAR(100), IN p_AssignTo INT, IN p_Description VARCHAR(1000), IN p_NoOfTimes INT,
  IN p_Prefix VARCHAR(50), IN p_Category VARCHAR(100), IN p_StartDate DATETIME, IN p_EndDate DATETIME, IN p_DiscountType VARCHAR(50),
  IN p_Status TINYINT, IN p_Value DECIMAL(18,2), IN p_ApplyFor VARCHAR(50))
BEGIN
  INSERT INTO gym_couponmaster (CompanyId, TenantId, CreatedBy, CreatedDate, CouponType, SubType, Code, AssignTo, Description,
    NoOfTimes, Prefix, Category, StartDate, EndDate, DiscountType, Status, Value, ApplyFor)
  VALUES (p_companyid, p_tenantid, p_CreatedBy, NOW(), p_CouponType, p_SubType, p_Code, p_AssignTo, p_Description,
    IFNULL(p_NoOfTimes, 0), p_Prefix, p_Category, p_StartDate, p_EndDate, p_DiscountType, IFNULL(p_Status, 1), IFNULL(p_Value, 0), p_ApplyFor);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- Rows {CouponId, Code, MemberId, Value}; a code without its own value takes the coupon's.
DROP PROCEDURE IF EXISTS CouponCodeList_Insert;
DELIMITER $$
CREATE PROCEDURE CouponCodeList_Insert(IN p_json LONGTEXT)
BEGIN
  INSERT INTO gym_couponcode (CouponId, Code, MemberId, Value)
  SELECT j.CouponId, j.Code, NULLIF(j.MemberId, 0), j.Value
    FROM JSON_TABLE(p_json, '$[*]' COLUMNS (CouponId INT PATH '$.CouponId', Code VARCHAR(100) PATH '$.Code',
         MemberId INT PATH '$.MemberId', Value DECIMAL(18,2) PATH '$.Value')) j;
END$$
DELIMITER ;

-- Rows {CouponId, TenantId, ProductId, PackageId} (one of the two set).
DROP PROCEDURE IF EXISTS CouponProductPackage_Insert;
DELIMITER $$
CREATE PROCEDURE CouponProductPackage_Insert(IN p_json LONGTEXT)
BEGIN
  INSERT INTO gym_couponproductpackage (CouponId, TenantId, ProductId, PackageId)
  SELECT j.CouponId, j.TenantId, NULLIF(j.ProductId, 0), NULLIF(j.PackageId, 0)
    FROM JSON_TABLE(p_json, '$[*]' COLUMNS (CouponId INT PATH '$.CouponId', TenantId INT PATH '$.TenantId',
         ProductId INT PATH '$.ProductId', PackageId INT PATH '$.PackageId')) j;
END$$
DELIMITER ;

-- Rows {CouponId, BrandId}.
DROP PROCEDURE IF EXISTS CouponBrand_Insert;
DELIMITER $$
CREATE PROCEDURE CouponBrand_Insert(IN p_json LONGTEXT)
BEGIN
  INSERT IGNORE INTO gym_couponbrand (CouponId, BrandId)
  SELECT j.CouponId, j.BrandId FROM JSON_TABLE(p_json, '$[*]' COLUMNS (CouponId INT PATH '$.CouponId', BrandId INT PATH '$.BrandId')) j;
END$$
DELIMITER ;

-- Rows {CouponId, BrandId, CenterId}.
DROP PROCEDURE IF EXISTS CouponBrandCenter_Insert;
DELIMITER $$
CREATE PROCEDURE CouponBrandCenter_Insert(IN p_json LONGTEXT)
BEGIN
  INSERT IGNORE INTO gym_couponbrandcenter (CouponId, BrandId, CenterId)
  SELECT j.CouponId, j.BrandId, j.CenterId
    FROM JSON_TABLE(p_json, '$[*]' COLUMNS (CouponId INT PATH '$.CouponId', BrandId INT PATH '$.BrandId', CenterId INT PATH '$.CenterId')) j;
END$$
DELIMITER ;

-- The categories coupons were given so far.
DROP PROCEDURE IF EXISTS CouponCategory_GetList;
DELIMITER $$
CREATE PROCEDURE CouponCategory_GetList()
BEGIN
  SELECT DISTINCT c.Category FROM gym_couponmaster c WHERE IFNULL(c.Category, '') <> '' ORDER BY c.Category;
END$$
DELIMITER ;

-- The coupon with this category / prefix, if any (the screen refuses a second one).
DROP PROCEDURE IF EXISTS CouponCategory_IsPresent;
DELIMITER $$
CREATE PROCEDURE CouponCategory_IsPresent(IN p_category VARCHAR(100))
BEGIN
  SELECT c.CouponId, c.Category, c.Prefix FROM gym_couponmaster c WHERE c.Category = p_category;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CouponPrefix_IsPresent;
DELIMITER $$
CREATE PROCEDURE CouponPrefix_IsPresent(IN p_prefix VARCHAR(50))
BEGIN
  SELECT c.CouponId, c.Category, c.Prefix FROM gym_couponmaster c WHERE c.Prefix = p_prefix;
END$$
DELIMITER ;

-- The coupon's products (with names), then its packages.
DROP PROCEDURE IF EXISTS CouponProductPackage_GetList;
DELIMITER $$
CREATE PROCEDURE CouponProductPackage_GetList(IN p_couponid INT)
BEGIN
  SELECT x.TenantId, x.ProductId, p.prod_name, p.prod_type FROM gym_couponproductpackage x
    JOIN gym_product p ON p.prod_Id = x.ProductId WHERE x.CouponId = p_couponid ORDER BY p.prod_name;
  SELECT x.TenantId, x.PackageId, k.pack_name FROM gym_couponproductpackage x
    JOIN gym_package k ON k.pack_packageid = x.PackageId WHERE x.CouponId = p_couponid ORDER BY k.pack_name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CouponStatus_Update;
DELIMITER $$
CREATE PROCEDURE CouponStatus_Update(IN p_couponid INT, IN p_status INT)
BEGIN
  UPDATE gym_couponmaster c SET c.Status = p_status WHERE c.CouponId = p_couponid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CouponStatus_Edit;
DELIMITER $$
CREATE PROCEDURE CouponStatus_Edit(IN p_couponid INT, IN p_status TINYINT)
BEGIN
  UPDATE gym_couponmaster c SET c.Status = p_status WHERE c.CouponId = p_couponid;
END$$
DELIMITER ;

-- The coupon's codes with the member each is given to and the value it is worth.
DROP PROCEDURE IF EXISTS CouponValue_GetAll;
DELIMITER $$
CREATE PROCEDURE CouponValue_GetAll(IN p_couponid INT)
BEGIN
  SELECT k.Id, k.Code, k.MemberId, TRIM(CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, ''))) AS MemberName,
         IFNULL(k.Value, c.Value) AS Value, c.DiscountType, c.Status, k.UsedCount, c.NoOfTimes
    FROM gym_couponcode k JOIN gym_couponmaster c ON c.CouponId = k.CouponId
    LEFT JOIN gym_memberCommon m ON m.meco_Commonid = k.MemberId
   WHERE k.CouponId = p_couponid ORDER BY k.Id;
END$$
DELIMITER ;

-- Members of the company's centres whose name or mobile number holds the text.
DROP PROCEDURE IF EXISTS Coupon_GetMembers;
DELIMITER $$
CREATE PROCEDURE Coupon_GetMembers(IN p_searchtext VARCHAR(200), IN p_companyid INT)
BEGIN
  SELECT m.meco_Commonid AS MemberId, TRIM(CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, ''))) AS MemberName,
         m.meco_MobileNo, m.meco_tenantId
    FROM gym_memberCommon m JOIN tenant t ON t.tent_tenantId = m.meco_tenantId
   WHERE t.tent_CompanyId = p_companyid
     AND (CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, '')) LIKE CONCAT('%', p_searchtext, '%')
          OR m.meco_MobileNo LIKE CONCAT('%', p_searchtext, '%'))
   ORDER BY m.meco_FirstName, m.meco_LastName
   LIMIT 50;
END$$
DELIMITER ;

-- Products of a type sold in the given centres (comma-separated ids).
DROP PROCEDURE IF EXISTS Coupon_ProductByTypeAndCenters_Get;
DELIMITER $$
CREATE PROCEDURE Coupon_ProductByTypeAndCenters_Get(IN p_producttypeid INT, IN p_centerlist VARCHAR(4000))
BEGIN
  SELECT p.prod_Id, p.prod_name, p.prod_tenantid, p.prod_basecost FROM gym_product p
   WHERE p.prod_type = p_producttypeid AND FIND_IN_SET(p.prod_tenantid, p_centerlist) ORDER BY p.prod_tenantid, p.prod_name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Coupon_PackagesByTenant_Get;
DELIMITER $$
CREATE PROCEDURE Coupon_PackagesByTenant_Get(IN p_tenantid INT)
BEGIN
  SELECT k.pack_packageid, k.pack_name, k.pack_Total FROM gym_package k WHERE k.pack_tenantid = p_tenantid ORDER BY k.pack_name;
END$$
DELIMITER ;

-- The active category groups of the company (and those of no company).
DROP PROCEDURE IF EXISTS Coupon_CategoryGroups_Get;
DELIMITER $$
CREATE PROCEDURE Coupon_CategoryGroups_Get(IN p_companyid INT)
BEGIN
  SELECT g.GroupID, g.GroupName, g.GroupCategories, g.GroupGender FROM CategoryGroup g
   WHERE g.Status = 1 AND (g.CompanyId IS NULL OR g.CompanyId = p_companyid) ORDER BY g.GroupName;
END$$
DELIMITER ;

-- The centres whose category is in one of the chosen groups (a JSON array of {"GroupID"}), within the
-- group's company.
DROP PROCEDURE IF EXISTS Coupon_CentersByCategoryGroup_Get;
DELIMITER $$
CREATE PROCEDURE Coupon_CentersByCategoryGroup_Get(IN p_json LONGTEXT)
BEGIN
  SELECT DISTINCT t.tent_tenantId, COALESCE(t.tent_Name, t.tent_TenantName) AS tent_Name, t.tent_CategoryId
    FROM JSON_TABLE(p_json, '$[*]' COLUMNS (GroupID INT PATH '$.GroupID')) s
    JOIN CategoryGroup g ON g.GroupID = s.GroupID
    JOIN JSON_TABLE(g.GroupCategories, '$[*]' COLUMNS (categoryID INT PATH '$.categoryID')) c
    JOIN tenant t ON t.tent_CategoryId = c.categoryID AND (g.CompanyId IS NULL OR t.tent_CompanyId = g.CompanyId)
   ORDER BY t.tent_tenantId;
END$$
DELIMITER ;
