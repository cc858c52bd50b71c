-- The web purchase page (006 QuavoLin.WebPurchase through 009 AldeRix.VelneVik.Util.Util_WebPurchaseDAL).

-- What a tenant sells on the web (all types or one): its products, then the items of its packages at
-- their prices in the package (rows of a package together, TotalCost the package's), with the
-- product types on offer.
DROP PROCEDURE IF EXISTS WebPurchase_GetProducts;
DELIMITER $$
CREATE PROCEDURE WebPurchase_GetProducts(IN tenantid INT, IN productType VARCHAR(20), IN CurrentDate VARCHAR(50))
BEGIN
  SELECT 0 AS pack_PackageID, NULL AS Pack_Name, p.prod_Id AS prod_Productid, p.prod_name AS Prod_Name,
    p.prod_type AS Prod_type, t.prty_name AS Prod_typeName, p.prod_ValidDays AS Prod_ValidDays, p.prod_paymenttype,
    p.prod_noofinstallment AS Installment, p.prod_basecost, p.prod_basecost AS TotalCost,
    ROUND(p.prod_basecost / p.prod_noofinstallment, 2) AS CostPerMonth,
    CASE WHEN p.prod_paymenttype = 1 THEN 'Monthly (Auto)' ELSE 'Full Month' END AS PaymentType
  FROM gym_product p LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE p.prod_tenantid = tenantid AND p.prod_showonwebsite = 1 AND (productType = 'All' OR p.prod_type = productType)
  UNION ALL
  SELECT k.pack_packageid, k.pack_name, p.prod_Id, p.prod_name, p.prod_type, t.prty_name, p.prod_ValidDays, p.prod_paymenttype,
    p.prod_noofinstallment, pp.Price, k.pack_Total, ROUND(pp.Price / p.prod_noofinstallment, 2),
    CASE WHEN p.prod_paymenttype = 1 THEN 'Monthly (Auto)' ELSE 'Full Month' END
  FROM gym_package k
  JOIN gym_packageproduct pp ON pp.pack_packageid = k.pack_packageid
  JOIN gym_product p ON p.prod_Id = pp.prod_Id
  LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE k.pack_tenantid = tenantid AND k.pack_showonwebsite = 1 AND (productType = 'All' OR p.prod_type = productType)
  ORDER BY pack_PackageID, prod_Productid;

  SELECT DISTINCT p.prod_type AS Prod_Type, t.prty_name AS Prty_Name
  FROM gym_product p JOIN gym_producttype t ON t.prty_Id = p.prod_type
  WHERE p.prod_tenantid = tenantid AND p.prod_showonwebsite = 1
  ORDER BY t.prty_name;
END$$
DELIMITER ;

-- The tenant and company a web purchase was made at.
DROP PROCEDURE IF EXISTS WebPurchase_GetTenantIdAndCompanyId;
DELIMITER $$
CREATE PROCEDURE WebPurchase_GetTenantIdAndCompanyId(IN WebpurchaseId INT)
BEGIN
  SELECT w.TenantId, w.CompanyId FROM Gym_MemberCommon_WebPurchase w WHERE w.id = WebpurchaseId;
END$$
DELIMITER ;

-- The next client rep in turn for a new member: of the tenant's users, the one looking after the
-- fewest of its members (then the lowest id).
DROP PROCEDURE IF EXISTS GetClientRep_RoundRobin;
DELIMITER $$
CREATE PROCEDURE GetClientRep_RoundRobin(IN CompanyId INT, IN TenantID INT)
BEGIN
  SELECT a.UserId AS user_userId
  FROM UserAccessTemplate a
  LEFT JOIN gym_memberCommon m ON m.meco_tenantId = a.TenantId AND m.meco_ClientRep = a.UserId
  WHERE a.TenantId = TenantID
  GROUP BY a.UserId
  ORDER BY COUNT(m.meco_Commonid), a.UserId
  LIMIT 1;
END$$
DELIMITER ;

-- Makes the buyer of a web purchase a member of the tenant, with the photo's extension and the
-- client rep; returns the new member's id.
DROP PROCEDURE IF EXISTS Gym_MemberCommon_WebPurchase_Insert_Into_MembeCommon;
DELIMITER $$
CREATE PROCEDURE Gym_MemberCommon_WebPurchase_Insert_Into_MembeCommon(IN id INT, IN imageExtension VARCHAR(10), IN ClientRep INT)
BEGIN
  DECLARE newid INT;
  INSERT INTO gym_memberCommon (meco_tenantId, meco_FirstName, meco_LastName, meco_MobileNo, meco_Emailaddress, meco_Type,
    meco_Status, meco_ImageExtension, meco_ClientRep, meco_CreatedDate)
  SELECT w.TenantId, w.meco_Firstname, w.meco_Lastname, w.meco_MobileNo, w.meco_Emailaddress, 'member',
    'Active', NULLIF(imageExtension, ''), NULLIF(ClientRep, 0), NOW()
  FROM Gym_MemberCommon_WebPurchase w WHERE w.id = id;
  SET newid = LAST_INSERT_ID();
  UPDATE Gym_MemberCommon_WebPurchase w SET w.MemberId = newid WHERE w.id = id;
  SELECT newid;
END$$
DELIMITER ;

-- Logs an error of a web payment.
DROP PROCEDURE IF EXISTS WebPurchase_WriteToErrorLog;
DELIMITER $$
CREATE PROCEDURE WebPurchase_WriteToErrorLog(IN MerchantReferenceID VARCHAR(100), IN MshedulePaymentid VARCHAR(50), IN Memberid INT,
  IN Tenantid INT, IN ErrorDetails LONGTEXT, IN CreatedBy VARCHAR(50), IN CreatedDate DATETIME)
BEGIN
  INSERT INTO WebPurchase_ErrorLog (MerchantReferenceID, MshedulePaymentid, Memberid, Tenantid, ErrorDetails, CreatedBy, CreatedDate)
  VALUES (MerchantReferenceID, MshedulePaymentid, Memberid, Tenantid, ErrorDetails, CreatedBy, CreatedDate);
END$$
DELIMITER ;

-- A follow-up for the club about a member's web transaction (dates as dd-MMM-yyyy HH:mm).
DROP PROCEDURE IF EXISTS Proc_WebPurchase_FollowUp_Insert;
DELIMITER $$
CREATE PROCEDURE Proc_WebPurchase_FollowUp_Insert(IN memberid INT, IN membertype VARCHAR(50), IN followuptype VARCHAR(100),
  IN followupstatus VARCHAR(50), IN callresponse VARCHAR(100), IN callcomments VARCHAR(1000), IN callconvertibility VARCHAR(50),
  IN followupdate VARCHAR(30), IN nextfollowupdate VARCHAR(30), IN createddate VARCHAR(30), IN createdby INT, IN tenantId INT)
BEGIN
  INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_MemberType, fol_Type, fol_Status, fol_CallResponse, fol_Comments,
    fol_Convertibility, fol_Date, fol_NextDate, fol_CreatedDate, fol_CreatedBy)
  VALUES (tenantId, memberid, membertype, followuptype, followupstatus, callresponse, callcomments, callconvertibility,
    STR_TO_DATE(followupdate, '%d-%b-%Y %H:%i'), STR_TO_DATE(nextfollowupdate, '%d-%b-%Y %H:%i'),
    STR_TO_DATE(createddate, '%d-%b-%Y %H:%i'), createdby);
END$$
DELIMITER ;
