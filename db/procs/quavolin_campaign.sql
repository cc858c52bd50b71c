-- Procedures of 006's CampaignBLL (through 009 CampaignDAL): the campaign screen (save, update, its
-- products, packages and extra charges, the lists) and the eligible-members report (queue a request,
-- read the queue, the members and their data the rules are checked against, save the eligible ones,
-- read them, cancel). Parameters carry the names the code gives them.

-- ---------------------------------------------------------------- campaign screen
-- The screen's row (CampaignBLL.GetParameter: one parameter per column); returns the new id.
DROP PROCEDURE IF EXISTS Insert_Campaign_New;
DELIMITER $$
CREATE PROCEDURE Insert_Campaign_New(IN Camp_TenantId INT, IN Camp_Name VARCHAR(200), IN Camp_Type VARCHAR(50),
  IN Camp_StartDate DATETIME, IN Camp_EndDate DATETIME, IN Camp_Status INT, IN Camp_ShowOnWebsite SMALLINT,
  IN Camp_Centers VARCHAR(2000), IN Camp_Photo VARCHAR(500), IN gender VARCHAR(10), IN minage INT, IN maxage INT,
  IN CustomerType VARCHAR(50), IN CanBeSoldBy VARCHAR(1000), IN Camp_CreatedBy INT)
BEGIN
  INSERT INTO gym_campaign (Camp_TenantId, Camp_Name, Camp_Type, Camp_StartDate, Camp_EndDate, Camp_Status, Camp_ShowOnWebsite,
    Camp_Centers, Camp_Photo, gender, minage, maxage, CustomerType, CanBeSoldBy, Camp_CreatedBy)
  VALUES (Camp_TenantId, Camp_Name, Camp_Type, Camp_StartDate, Camp_EndDate, IFNULL(Camp_Status, 1), IFNULL(Camp_ShowOnWebsite, 0),
    Camp_Centers, Camp_Photo, IFNULL(gender, ''), IFNULL(minage, 0), IFNULL(maxage, 0), IFNULL(CustomerType, ''),
    IFNULL(CanBeSoldBy, ''), Camp_CreatedBy);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Update_Campaign_New;
DELIMITER $$
CREATE PROCEDURE Update_Campaign_New(IN Camp_CampaignId INT, IN Camp_TenantId INT, IN Camp_Name VARCHAR(200), IN Camp_Type VARCHAR(50),
  IN Camp_StartDate DATETIME, IN Camp_EndDate DATETIME, IN Camp_Status INT, IN Camp_ShowOnWebsite SMALLINT,
  IN Camp_Centers VARCHAR(2000), IN Camp_Photo VARCHAR(500), IN gender VARCHAR(10), IN minage INT, IN maxage INT,
  IN CustomerType VARCHAR(50), IN CanBeSoldBy VARCHAR(1000), IN Camp_UpdatedBy INT)
BEGIN
  UPDATE gym_campaign c SET c.Camp_Name = Camp_Name, c.Camp_Type = Camp_Type, c.Camp_StartDate = Camp_StartDate,
    c.Camp_EndDate = Camp_EndDate, c.Camp_Status = IFNULL(Camp_Status, c.Camp_Status),
    c.Camp_ShowOnWebsite = IFNULL(Camp_ShowOnWebsite, c.Camp_ShowOnWebsite), c.Camp_Centers = Camp_Centers,
    c.Camp_Photo = IFNULL(Camp_Photo, c.Camp_Photo), c.gender = IFNULL(gender, ''), c.minage = IFNULL(minage, 0),
    c.maxage = IFNULL(maxage, 0), c.CustomerType = IFNULL(CustomerType, ''), c.CanBeSoldBy = IFNULL(CanBeSoldBy, ''),
    c.Camp_UpdatedBy = Camp_UpdatedBy
   WHERE c.Camp_CampaignId = Camp_CampaignId AND c.Camp_TenantId = Camp_TenantId;
END$$
DELIMITER ;

-- Before the products are saved again on update.
DROP PROCEDURE IF EXISTS CampaignContractLinkDelete;
DELIMITER $$
CREATE PROCEDURE CampaignContractLinkDelete(IN CampaignID INT, IN TenantID INT)
BEGIN
  DELETE cp FROM gym_campaignproduct cp JOIN gym_campaign c ON c.Camp_CampaignId = cp.cp_CampaignId
   WHERE cp.cp_CampaignId = CampaignID AND c.Camp_TenantId = TenantID;
  DELETE ap FROM gym_campaignadditionalpayment ap JOIN gym_campaign c ON c.Camp_CampaignId = ap.cap_CampaignId
   WHERE ap.cap_CampaignId = CampaignID AND c.Camp_TenantId = TenantID;
END$$
DELIMITER ;

-- The campaign's products (rows ProductId, PackageId (0 or none: sold alone), Price) and extra charges
-- (rows AdditionalPaymentId, Price), each a JSON array of the screen's table.
DROP PROCEDURE IF EXISTS InsertCampaignContractDetails;
DELIMITER $$
CREATE PROCEDURE InsertCampaignContractDetails(IN p_products LONGTEXT, IN p_additionalpayments LONGTEXT, IN p_campaignid INT, IN p_tenantid INT)
BEGIN
  IF EXISTS (SELECT 1 FROM gym_campaign c WHERE c.Camp_CampaignId = p_campaignid AND c.Camp_TenantId = p_tenantid) THEN
    IF p_products IS NOT NULL THEN
      INSERT INTO gym_campaignproduct (cp_CampaignId, cp_PackageId, cp_ProductId, cp_Price)
      SELECT p_campaignid, IFNULL(j.PackageId, 0), j.ProductId, IFNULL(j.Price, 0)
        FROM JSON_TABLE(p_products, '$[*]' COLUMNS (ProductId INT PATH '$.ProductId', PackageId INT PATH '$.PackageId',
             Price DECIMAL(18,2) PATH '$.Price')) j;
    END IF;
    IF p_additionalpayments IS NOT NULL THEN
      INSERT INTO gym_campaignadditionalpayment (cap_CampaignId, cap_AdditionalPaymentId, cap_Price)
      SELECT p_campaignid, j.AdditionalPaymentId, IFNULL(j.Price, 0)
        FROM JSON_TABLE(p_additionalpayments, '$[*]' COLUMNS (AdditionalPaymentId INT PATH '$.AdditionalPaymentId',
             Price DECIMAL(18,2) PATH '$.Price')) j;
    END IF;
  END IF;
END$$
DELIMITER ;

-- What a campaign can offer: the tenant's products and packages.
DROP PROCEDURE IF EXISTS Getall_Product_New;
DELIMITER $$
CREATE PROCEDURE Getall_Product_New(IN TenantID INT)
BEGIN
  SELECT 'product' AS ItemType, p.prod_Id AS Id, p.prod_name AS Name, p.prod_type AS ProductType, p.prod_basecost AS Price
    FROM gym_product p WHERE p.prod_tenantid = TenantID
  UNION ALL
  SELECT 'package', k.pack_packageid, k.pack_name, NULL, k.pack_Total
    FROM gym_package k WHERE k.pack_tenantid = TenantID
  ORDER BY 1 DESC, 3;
END$$
DELIMITER ;

-- The tenant's campaigns (in a status when one is given).
DROP PROCEDURE IF EXISTS Getall_Campaign_New;
DELIMITER $$
CREATE PROCEDURE Getall_Campaign_New(IN TenantID INT, IN Status INT)
BEGIN
  SELECT c.Camp_CampaignId, c.Camp_Name, c.Camp_Type, c.Camp_StartDate, c.Camp_EndDate, c.Camp_Status, c.Camp_Centers, c.Camp_Photo
    FROM gym_campaign c WHERE c.Camp_TenantId = TenantID AND (Status IS NULL OR c.Camp_Status = Status)
   ORDER BY c.Camp_Name;
END$$
DELIMITER ;

-- A campaign's products (with their package) at the campaign price, when the user may sell it
-- (CanBeSoldBy empty, holding -1 or the user).
DROP PROCEDURE IF EXISTS GetCampaignDetails_byCampaignId;
DELIMITER $$
CREATE PROCEDURE GetCampaignDetails_byCampaignId(IN TenantID INT, IN CampaignID INT, IN UserID VARCHAR(20))
BEGIN
  SELECT c.Camp_CampaignId, c.Camp_Name, NULLIF(cp.cp_PackageId, 0) AS PackageId, k.pack_name AS PackageName,
         cp.cp_ProductId AS ProductId, p.prod_name AS ProductName, p.prod_basecost AS OriginalPrice, cp.cp_Price AS CampaignPrice
    FROM gym_campaign c
    JOIN gym_campaignproduct cp ON cp.cp_CampaignId = c.Camp_CampaignId
    JOIN gym_product p ON p.prod_Id = cp.cp_ProductId
    LEFT JOIN gym_package k ON k.pack_packageid = cp.cp_PackageId
   WHERE c.Camp_TenantId = TenantID AND c.Camp_CampaignId = CampaignID
     AND (c.CanBeSoldBy = '' OR UserID IS NULL OR FIND_IN_SET(UserID, c.CanBeSoldBy) OR FIND_IN_SET('-1', c.CanBeSoldBy))
   ORDER BY cp.cp_PackageId, p.prod_name;
END$$
DELIMITER ;

-- The campaigns running today that the user may sell (one when an id is given), then their products.
DROP PROCEDURE IF EXISTS getcampaign;
DELIMITER $$
CREATE PROCEDURE getcampaign(IN TenantID INT, IN CampaignID INT, IN UserID VARCHAR(20))
BEGIN
  CREATE TEMPORARY TABLE IF NOT EXISTS tmp_getcampaign (Id INT PRIMARY KEY);
  DELETE FROM tmp_getcampaign;
  INSERT INTO tmp_getcampaign
  SELECT c.Camp_CampaignId FROM gym_campaign c
   WHERE c.Camp_TenantId = TenantID AND c.Camp_Status = 1 AND CURDATE() BETWEEN DATE(c.Camp_StartDate) AND DATE(c.Camp_EndDate)
     AND (CampaignID IS NULL OR c.Camp_CampaignId = CampaignID)
     AND (c.CanBeSoldBy = '' OR UserID IS NULL OR FIND_IN_SET(UserID, c.CanBeSoldBy) OR FIND_IN_SET('-1', c.CanBeSoldBy));
  SELECT c.Camp_CampaignId, c.Camp_Name, c.Camp_Type, c.Camp_StartDate, c.Camp_EndDate, c.Camp_Photo
    FROM gym_campaign c JOIN tmp_getcampaign t ON t.Id = c.Camp_CampaignId ORDER BY c.Camp_Name;
  SELECT cp.cp_CampaignId AS Camp_CampaignId, NULLIF(cp.cp_PackageId, 0) AS PackageId, cp.cp_ProductId AS ProductId,
         p.prod_name AS ProductName, cp.cp_Price AS CampaignPrice
    FROM gym_campaignproduct cp JOIN tmp_getcampaign t ON t.Id = cp.cp_CampaignId
    JOIN gym_product p ON p.prod_Id = cp.cp_ProductId
   ORDER BY cp.cp_CampaignId, cp.cp_PackageId, p.prod_name;
  DROP TEMPORARY TABLE tmp_getcampaign;
END$$
DELIMITER ;

-- The users of a centre of the company, to choose who may sell a campaign (CanBeSoldBy).
DROP PROCEDURE IF EXISTS GetUser;
DELIMITER $$
CREATE PROCEDURE GetUser(IN CompanyID INT, IN TenantID INT)
BEGIN
  SELECT u.UserId AS user_userId, COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS UserName
    FROM UserTenantAccessLink l JOIN Users u ON u.UserId = l.utal_userId JOIN tenant t ON t.tent_tenantId = l.utal_tenantId
   WHERE l.utal_tenantId = TenantID AND (t.tent_CompanyId IS NULL OR t.tent_CompanyId = CompanyID)
   ORDER BY 2;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- eligible-members report
-- Queues a request (status 0) and returns its id.
DROP PROCEDURE IF EXISTS FunSaveEligibleCampaignForMemberRequestInsert;
DELIMITER $$
CREATE PROCEDURE FunSaveEligibleCampaignForMemberRequestInsert(IN RequestDate DATETIME, IN RequestedBy INT, IN CenterID INT,
  IN Parameters TEXT, IN UniqueParameterID VARCHAR(50), IN RequestType INT)
BEGIN
  INSERT INTO gym_reportrequest (RequestDate, RequestedBy, CenterID, Parameters, UniqueParameterID, RequestType, Status)
  VALUES (RequestDate, RequestedBy, CenterID, Parameters, UniqueParameterID, RequestType, 0);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- A centre's requests of a type in a status (0 queued, 1 processed, 2 cancelled); with parameters,
-- only those for the same campaign. The campaign is the <campaignid> of the request's XML.
DROP PROCEDURE IF EXISTS FunGetReportRequests;
DELIMITER $$
CREATE PROCEDURE FunGetReportRequests(IN Status INT, IN CenterID INT, IN Parameters TEXT, IN RequestType INT)
BEGIN
  SELECT r.RequestID, r.CenterID, DATE_FORMAT(r.RequestDate, '%d-%b-%Y') AS ReqDate, r.RequestDate, r.RequestedBy,
         ExtractValue(r.Parameters, '//campaignid') AS CampaignID, r.Parameters, r.UniqueParameterID, r.Status
    FROM gym_reportrequest r
   WHERE r.Status = Status AND r.CenterID = CenterID AND r.RequestType = RequestType
     AND (Parameters IS NULL OR ExtractValue(r.Parameters, '//campaignid') = ExtractValue(Parameters, '//campaignid'))
   ORDER BY r.RequestID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS FunCancelReportRequest;
DELIMITER $$
CREATE PROCEDURE FunCancelReportRequest(IN RequestID INT)
BEGIN
  UPDATE gym_reportrequest r SET r.Status = 2 WHERE r.RequestID = RequestID AND r.Status = 0;
END$$
DELIMITER ;

-- A centre's members with what the campaign's rules look at, in the layout the report reads:
-- 0 the members (with the campaign id), 1 documents (QR_MBR_ID), 2 memberships (MemberID),
-- 3 bills, 4 members referred, 5 revenue, 6 sessions used (each by meco_commonid), 7 the campaign.
DROP PROCEDURE IF EXISTS FunGetEligibleCampaignMembers;
DELIMITER $$
CREATE PROCEDURE FunGetEligibleCampaignMembers(IN TenantID INT, IN CampaignID INT)
BEGIN
  SELECT m.meco_Commonid AS meco_commonid, CampaignID AS CampaignID, m.meco_FirstName AS FirstName, m.meco_LastName AS LastName,
         m.meco_Gender AS Gender, m.meco_DateOfBirth, m.meco_Emailaddress, m.meco_MobileNo, m.meco_HomeNo, m.meco_OfficeTelno,
         m.meco_Type AS meco_type, m.meco_HostuserID, m.meco_Gender AS meco_gender,
         IFNULL(TIMESTAMPDIFF(YEAR, m.meco_DateOfBirth, CURDATE()), 0) AS age,
         IFNULL(CAST(m.meco_ReferredBy AS CHAR), '') AS meco_ReferredBy, IFNULL(m.meco_Occuption, '') AS meco_Occuption,
         IFNULL(m.meco_Source, '') AS meco_Source, IFNULL(m.meco_EnquiryType, '') AS meco_EnquiryType, m.meco_NameofOrg,
         IFNULL(m.meco_clienttype, '') AS meco_clienttype
    FROM gym_memberCommon m WHERE m.meco_tenantId = TenantID ORDER BY m.meco_Commonid;
  SELECT s.MemberID AS QR_MBR_ID, s.SurveyID FROM gym_membersurvey s
    JOIN gym_memberCommon m ON m.meco_Commonid = s.MemberID WHERE m.meco_tenantId = TenantID;
  SELECT p.Mepi_MemberId AS MemberID, p.Mepi_ProdType AS ProductType, DATEDIFF(CURDATE(), p.Mepi_ActivationDate) AS ValidDays
    FROM gym_memberproductinfo p WHERE p.Mepi_tenantId = TenantID;
  SELECT b.Bill_MemberCommonID AS meco_commonid, COUNT(*) AS NoOfBills FROM gym_billing b
   WHERE b.Bill_TenantId = TenantID GROUP BY b.Bill_MemberCommonID;
  SELECT r.meco_ReferredBy AS meco_commonid, COUNT(*) AS NoOfRefferedBY FROM gym_memberCommon r
   WHERE r.meco_tenantId = TenantID AND r.meco_ReferredBy IS NOT NULL GROUP BY r.meco_ReferredBy;
  SELECT b.Bill_MemberCommonID AS meco_commonid, SUM(b.Bill_Amount) AS TotalRevenue FROM gym_billing b
   WHERE b.Bill_TenantId = TenantID GROUP BY b.Bill_MemberCommonID;
  SELECT a.MemberId AS meco_commonid, SUM(a.TotalUsed) AS NoofSessions FROM ServiceSeanceAllocation a
   WHERE a.TenantId = TenantID GROUP BY a.MemberId;
  SELECT c.*, 0 AS IsValid FROM gym_campaign c WHERE c.Camp_CampaignId = CampaignID AND c.Camp_TenantId = TenantID;
END$$
DELIMITER ;

-- Saves the eligible members the report found (a JSON array of its rows) and marks their requests processed.
DROP PROCEDURE IF EXISTS FunProcessEligibleCampaignMember_Report;
DELIMITER $$
CREATE PROCEDURE FunProcessEligibleCampaignMember_Report(IN p_members LONGTEXT)
BEGIN
  INSERT INTO gym_campaigneligiblemember (requestid, campaignid, centerid, memberid, firstname, lastname, gender, DateOfBirth,
    email, mobile, homeno, officeno, requestdate, clienttype, clientrep, createddate)
  SELECT j.requestid, j.campaignid, j.centerid, j.memberid, j.firstname, j.lastname, j.gender, j.DateOfBirth, j.email, j.mobile,
         j.homeno, j.officeno, j.requestdate, j.clienttype, j.clientrep, NOW()
    FROM JSON_TABLE(p_members, '$[*]' COLUMNS (requestid INT PATH '$.requestid', campaignid INT PATH '$.campaignid',
         centerid INT PATH '$.centerid', memberid INT PATH '$.memberid', firstname VARCHAR(100) PATH '$.firstname',
         lastname VARCHAR(100) PATH '$.lastname', gender VARCHAR(20) PATH '$.gender', DateOfBirth VARCHAR(30) PATH '$.DateOfBirth',
         email VARCHAR(200) PATH '$.email', mobile VARCHAR(50) PATH '$.mobile', homeno VARCHAR(50) PATH '$.homeno',
         officeno VARCHAR(50) PATH '$.officeno', requestdate VARCHAR(30) PATH '$.requestdate',
         clienttype VARCHAR(50) PATH '$.clienttype', clientrep VARCHAR(20) PATH '$.clientrep')) j;
  UPDATE gym_reportrequest r SET r.Status = 1, r.ProcessedDate = NOW()
   WHERE r.Status = 0 AND r.RequestID IN (SELECT j.requestid FROM JSON_TABLE(p_members, '$[*]' COLUMNS (requestid INT PATH '$.requestid')) j);
END$$
DELIMITER ;

-- One page of a request's eligible members (all from the start index when no maximum is given).
DROP PROCEDURE IF EXISTS FunGetGeneratedEligibleMembeForCampaign;
DELIMITER $$
CREATE PROCEDURE FunGetGeneratedEligibleMembeForCampaign(IN RequestID INT, IN StartIndex INT, IN MaxRows INT)
BEGIN
  DECLARE v_start INT DEFAULT IFNULL(StartIndex, 0);
  DECLARE v_rows INT DEFAULT IFNULL(MaxRows, 2147483647);
  SELECT e.* FROM gym_campaigneligiblemember e WHERE e.requestid = RequestID ORDER BY e.Id LIMIT v_start, v_rows;
END$$
DELIMITER ;

-- One member checked against one campaign (CampaignBLL.FunValidateCampaign): the member's data in the
-- layout of FunGetMemberDataIlligibleCampaign; the campaign's product type and referral source are sent
-- too and not needed for it.
DROP PROCEDURE IF EXISTS FunValidateCampaign;
DELIMITER $$
CREATE PROCEDURE FunValidateCampaign(IN MemberId BIGINT, IN TenantID INT, IN Mepi_ProdType INT, IN RefferedBySource VARCHAR(500))
BEGIN
  CALL FunGetMemberDataIlligibleCampaign(MemberId, TenantID);
END$$
DELIMITER ;
