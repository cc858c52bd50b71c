-- Procedures of 006's WorkflowBLL (through 007 NORROFEN.WorkflowDAL and 009 WorkflowDAL), FollowUpBLL
-- (009 FollowUpDAL), CampaignBLL (009 CampaignDAL) and BLL_API.Catalog. Parameters carry the names the
-- code gives them; columns are read through table aliases.

-- ---------------------------------------------------------------- workflow requests and their log
-- 004's refund request sends the approvers of its workflow in ApprovalFor
-- (<approval><users><workflowid/><approvedby/><approvalorder/></users>...): they become the request's approver rows.
DROP PROCEDURE IF EXISTS proc_WorkflowRequest_Insert;
DELIMITER $$
CREATE PROCEDURE proc_WorkflowRequest_Insert(IN CenterID INT, IN JSON TEXT, IN ApprovalType VARCHAR(50),
  IN CreatedDate DATETIME, IN CreatedBy INT, IN ApprovalFor TEXT, IN MemberID INT, IN StartDate VARCHAR(50),
  IN ReasonForApproval VARCHAR(2000), IN ExpiryDate DATETIME, IN RequestType VARCHAR(100), IN Status VARCHAR(50),
  IN Amount DECIMAL(18,2), IN BillNo BIGINT, IN Reason VARCHAR(2000), IN RequestStatus VARCHAR(50),
  IN ContractId INT, IN CancelContract INT)
BEGIN
  DECLARE v_id BIGINT;
  DECLARE i INT DEFAULT 1;
  INSERT INTO TblWorkflowRequests (CenterID, JSON, ApprovalType, CreatedDate, CreatedBy, ApprovalFor, MemberID,
    StartDate, ReasonForApproval, ExpiryDate, RequestType, Status, Amount, BillNo, Reason, RequestStatus, ContractId,
    CancelContract)
  VALUES (CenterID, JSON, ApprovalType, CreatedDate, CreatedBy, ApprovalFor, MemberID, StartDate, ReasonForApproval,
    ExpiryDate, RequestType, Status, Amount, BillNo, Reason, RequestStatus, ContractId, CancelContract);
  SET v_id = LAST_INSERT_ID();
  IF ApprovalFor LIKE '<approval>%' THEN
    WHILE i <= ExtractValue(ApprovalFor, 'count(/approval/users)') DO
      INSERT INTO tblworkflowrequestlink (RequestID, WorkflowID, ApprovedBy, ApprovalOrder)
      VALUES (v_id, ExtractValue(ApprovalFor, CONCAT('/approval/users[', i, ']/workflowid')),
              ExtractValue(ApprovalFor, CONCAT('/approval/users[', i, ']/approvedby')),
              ExtractValue(ApprovalFor, CONCAT('/approval/users[', i, ']/approvalorder')));
      SET i = i + 1;
    END WHILE;
  END IF;
  SELECT v_id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS FunGetWorkflowRequestByID;
DELIMITER $$
CREATE PROCEDURE FunGetWorkflowRequestByID(IN RequestID BIGINT)
BEGIN
  SELECT r.* FROM TblWorkflowRequests r WHERE r.RequestID = RequestID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS WorkflowRequest_UpdateStatus;
DELIMITER $$
CREATE PROCEDURE WorkflowRequest_UpdateStatus(IN CenterID BIGINT, IN RequestID BIGINT, IN MemberID INT, IN Status VARCHAR(50))
BEGIN
  UPDATE TblWorkflowRequests r SET r.Status = Status
   WHERE r.RequestID = RequestID AND r.CenterID = CenterID AND (MemberID IS NULL OR r.MemberID = MemberID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_TblWorkflowRequestLog_Insert;
DELIMITER $$
CREATE PROCEDURE proc_TblWorkflowRequestLog_Insert(IN Tenantid INT, IN MemberID BIGINT, IN RequestType VARCHAR(100),
  IN ActualLink VARCHAR(1000), IN ShortLink VARCHAR(1000), IN StartDate DATETIME, IN ExpiryDate DATETIME, IN CreatedBy INT,
  IN CreatedDate DATETIME, IN Status VARCHAR(50), IN RequestID BIGINT, IN MobileNo VARCHAR(50), IN RequestCount SMALLINT)
BEGIN
  INSERT INTO TblWorkflowRequestLog (Tenantid, MemberID, RequestType, ActualLink, ShortLink, StartDate, ExpiryDate,
    CreatedBy, CreatedDate, Status, RequestID, MobileNo, RequestCount)
  VALUES (Tenantid, MemberID, RequestType, ActualLink, ShortLink, StartDate, ExpiryDate, CreatedBy, CreatedDate, Status,
    RequestID, MobileNo, RequestCount);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_TblWorkflowrequestLog_UpdateLinks;
DELIMITER $$
CREATE PROCEDURE proc_TblWorkflowrequestLog_UpdateLinks(IN ActualLink VARCHAR(1000), IN ShortLink VARCHAR(1000), IN Id BIGINT)
BEGIN
  UPDATE TblWorkflowRequestLog l SET l.ActualLink = ActualLink, l.ShortLink = ShortLink WHERE l.Id = Id;
END$$
DELIMITER ;

-- The log rows that match every filter given; with a current date, only the links not yet expired.
DROP PROCEDURE IF EXISTS PROC_TblWorkFlowRequestLog_GET;
DELIMITER $$
CREATE PROCEDURE PROC_TblWorkFlowRequestLog_GET(IN ID BIGINT, IN Tenantid BIGINT, IN MemberID BIGINT, IN RequestID BIGINT,
  IN RequestType VARCHAR(255), IN CurrentDate DATETIME, IN Status VARCHAR(50))
BEGIN
  SELECT l.* FROM TblWorkflowRequestLog l
   WHERE (ID IS NULL OR l.Id = ID) AND (Tenantid IS NULL OR l.Tenantid = Tenantid)
     AND (MemberID IS NULL OR l.MemberID = MemberID) AND (RequestID IS NULL OR l.RequestID = RequestID)
     AND (RequestType IS NULL OR l.RequestType = RequestType) AND (Status IS NULL OR l.Status = Status)
     AND (CurrentDate IS NULL OR (l.StartDate <= CurrentDate AND l.ExpiryDate >= CurrentDate))
   ORDER BY l.Id DESC;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- workflow rules
DROP PROCEDURE IF EXISTS InsertWorkflowMaster;
DELIMITER $$
CREATE PROCEDURE InsertWorkflowMaster(IN CenterID INT, IN Name VARCHAR(200), IN AttributeName VARCHAR(50),
  IN ModuleName VARCHAR(50), IN ValueType VARCHAR(50), IN MinValue DECIMAL(18,2), IN `MaxValue` DECIMAL(18,2),
  IN FixedValue VARCHAR(200), IN ApprovalType VARCHAR(50), IN Active TINYINT, IN CreatedDate DATETIME, IN CreatedBy INT)
BEGIN
  INSERT INTO TblWorkflowMaster (CenterID, Name, AttributeName, ModuleName, ValueType, MinValue, `MaxValue`, FixedValue,
    ApprovalType, Active, CreatedDate, CreatedBy)
  VALUES (CenterID, Name, AttributeName, ModuleName, ValueType, MinValue, `MaxValue`, FixedValue, ApprovalType,
    IFNULL(Active, 1), CreatedDate, CreatedBy);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS InsertWorkflowMasterLinking;
DELIMITER $$
CREATE PROCEDURE InsertWorkflowMasterLinking(IN WorkflowID INT, IN ApprovedBy INT, IN Seq SMALLINT, IN Active TINYINT)
BEGIN
  INSERT INTO TblWorkflowMasterLinking (WorkflowID, ApprovedBy, Seq, Active) VALUES (WorkflowID, ApprovedBy, Seq, IFNULL(Active, 1));
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- The active rules of a centre for a module, one row per approver.
DROP PROCEDURE IF EXISTS proc_Workflow_GetAll_Center;
DELIMITER $$
CREATE PROCEDURE proc_Workflow_GetAll_Center(IN CenterID INT, IN ModuleName VARCHAR(50))
BEGIN
  SELECT w.WorkflowID, w.Name, w.AttributeName, w.MinValue, w.MaxValue, w.FixedValue, w.ApprovalType,
         k.ApprovedBy, k.Seq AS ApprovedByOrder
    FROM TblWorkflowMaster w
    JOIN TblWorkflowMasterLinking k ON k.WorkflowID = w.WorkflowID AND k.Active = 1
   WHERE w.CenterID = CenterID AND w.ModuleName = ModuleName AND w.Active = 1
   ORDER BY w.Seq, w.WorkflowID, k.Seq;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- follow-ups
DROP PROCEDURE IF EXISTS WebTransaction_Followup_Create;
DELIMITER $$
CREATE PROCEDURE WebTransaction_Followup_Create(IN memberid INT, IN membertype VARCHAR(50), IN followuptype VARCHAR(100),
  IN followupstatus VARCHAR(50), IN callresponse VARCHAR(100), IN callcomments VARCHAR(1000), IN callconvertibility VARCHAR(50),
  IN followupdate DATETIME, IN nextfollowupdate DATETIME, IN createddate DATETIME, IN createdby INT, IN tenantId INT)
BEGIN
  INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_MemberType, fol_Type, fol_Status, fol_CallResponse, fol_Comments,
    fol_Convertibility, fol_Date, fol_NextDate, fol_CreatedDate, fol_CreatedBy)
  VALUES (tenantId, memberid, membertype, followuptype, followupstatus, callresponse, callcomments, callconvertibility,
    followupdate, nextfollowupdate, createddate, createdby);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- The follow-ups of a tenant that match the filters given (NULL or empty = any), newest first, one page.
DROP PROCEDURE IF EXISTS Followup_GetAll;
DELIMITER $$
CREATE PROCEDURE Followup_GetAll(IN p_membertype VARCHAR(50), IN p_followuptype VARCHAR(100), IN p_followupstatus VARCHAR(50),
  IN p_callresponse VARCHAR(100), IN p_callconvertibility VARCHAR(50), IN p_followupdate DATETIME, IN p_followupdate_to DATETIME,
  IN p_nextfollowupdate DATETIME, IN p_nextfollowupdate_to DATETIME, IN p_expecteddate DATETIME, IN p_expecteddate_to DATETIME,
  IN p_enquiryDate DATETIME, IN p_enquiryDate_To DATETIME, IN p_tenantId VARCHAR(20), IN p_meco_HostUserId VARCHAR(50),
  IN p_meco_Source VARCHAR(100), IN p_meco_preferred_language VARCHAR(50), IN p_location VARCHAR(100), IN p_startRowIndex INT,
  IN p_maximumRows INT, IN p_SystemGenerated TINYINT, IN p_PWT VARCHAR(50), IN p_CommentAddedBy VARCHAR(50),
  IN p_ClientStatus VARCHAR(50), IN p_Department VARCHAR(100), IN p_ServiceInterested VARCHAR(200),
  IN p_smsverification VARCHAR(20), IN p_emailverification VARCHAR(20), IN p_AssignedTo VARCHAR(50), IN p_UserID VARCHAR(20))
BEGIN
  DECLARE v_start INT DEFAULT IFNULL(p_startRowIndex, 0);
  DECLARE v_rows INT DEFAULT IFNULL(NULLIF(p_maximumRows, 0), 2147483647);
  SELECT f.fol_Id AS id, f.fol_MemberId AS memberid, m.meco_FirstName, m.meco_LastName, f.fol_MemberType AS membertype,
         f.fol_Type AS followuptype, f.fol_Status AS followupstatus, f.fol_CallResponse AS callresponse,
         f.fol_Comments AS callcomments, f.fol_Convertibility AS callconvertibility, f.fol_Date AS followupdate,
         f.fol_NextDate AS nextfollowupdate, f.fol_CreatedDate AS createddate, f.fol_CreatedBy AS createdby
    FROM gym_followup f
    LEFT JOIN gym_memberCommon m ON m.meco_Commonid = f.fol_MemberId
   WHERE f.fol_TenantId = p_tenantId
     AND (p_followupdate IS NULL OR f.fol_Date >= p_followupdate)
     AND (p_followupdate_to IS NULL OR f.fol_Date <= p_followupdate_to)
     AND (p_nextfollowupdate IS NULL OR f.fol_NextDate >= p_nextfollowupdate)
     AND (p_nextfollowupdate_to IS NULL OR f.fol_NextDate <= p_nextfollowupdate_to)
     AND Followup_Matches(f.fol_Id, p_membertype, p_followuptype, p_followupstatus, p_callresponse, p_callconvertibility, p_CommentAddedBy,
       p_enquiryDate, p_enquiryDate_To, p_meco_HostUserId, p_meco_Source, p_meco_preferred_language, p_location, p_ClientStatus, p_ServiceInterested, p_AssignedTo)
   ORDER BY f.fol_Date DESC, f.fol_Id DESC
   LIMIT v_start, v_rows;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- campaigns
-- The campaigns of a tenant in a status (one campaign when an id is given), with the rules they set;
-- a NULL tenant or status (CampaignBLL.Get_Campaign_all_new) is any.
DROP PROCEDURE IF EXISTS GetSingle_Campaign_New;
DELIMITER $$
CREATE PROCEDURE GetSingle_Campaign_New(IN Camp_CampaignId INT, IN Camp_TenantId INT, IN Camp_Status INT)
BEGIN
  SELECT c.* FROM gym_campaign c
   WHERE (Camp_TenantId IS NULL OR c.Camp_TenantId = Camp_TenantId) AND (Camp_Status IS NULL OR c.Camp_Status = Camp_Status)
     AND (Camp_CampaignId IS NULL OR c.Camp_CampaignId = Camp_CampaignId)
   ORDER BY c.Camp_CampaignId;
END$$
DELIMITER ;

-- The campaign screen's search: the tenant's campaigns matching the filters given (NULL = any); the
-- product and package filters are comma-separated ids of which the campaign must offer one. Contract
-- and mode are taken and not used (campaigns keep no contract link here).
DROP PROCEDURE IF EXISTS getCampaignSearch_New;
DELIMITER $$
CREATE PROCEDURE getCampaignSearch_New(IN TenantID INT, IN Type VARCHAR(50), IN Name VARCHAR(200), IN CampaignID INT,
  IN SelectedProducts VARCHAR(2000), IN SelectedPackage VARCHAR(2000), IN SelectedContract VARCHAR(2000), IN Status INT,
  IN Mode VARCHAR(50))
BEGIN
  SELECT c.Camp_CampaignId, c.Camp_Name, c.Camp_Type, c.Camp_StartDate, c.Camp_EndDate, c.Camp_Status
    FROM gym_campaign c
   WHERE c.Camp_TenantId = TenantID AND (Type IS NULL OR c.Camp_Type = Type)
     AND (Name IS NULL OR c.Camp_Name LIKE CONCAT('%', Name, '%')) AND (CampaignID IS NULL OR c.Camp_CampaignId = CampaignID)
     AND (Status IS NULL OR c.Camp_Status = Status)
     AND (SelectedProducts IS NULL OR EXISTS (SELECT 1 FROM gym_campaignproduct cp
           WHERE cp.cp_CampaignId = c.Camp_CampaignId AND FIND_IN_SET(cp.cp_ProductId, SelectedProducts)))
     AND (SelectedPackage IS NULL OR EXISTS (SELECT 1 FROM gym_campaignproduct cp
           WHERE cp.cp_CampaignId = c.Camp_CampaignId AND FIND_IN_SET(cp.cp_PackageId, SelectedPackage)))
   ORDER BY c.Camp_CampaignId DESC;
END$$
DELIMITER ;

-- What the campaign rules are checked against, in seven result sets: the member; the documents
-- (surveys) the member handed in; the member's memberships with their days since activation; the
-- number of bills; the number of members the member referred; the revenue of the bills; the sessions
-- used. A NULL tenant (centralized) reads the member's data across tenants.
DROP PROCEDURE IF EXISTS FunGetMemberDataIlligibleCampaign;
DELIMITER $$
CREATE PROCEDURE FunGetMemberDataIlligibleCampaign(IN MemberId BIGINT, IN TenantID INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_Gender AS meco_gender, IFNULL(TIMESTAMPDIFF(YEAR, m.meco_DateOfBirth, CURDATE()), 0) AS age, m.meco_Type,
         IFNULL(CAST(m.meco_ReferredBy AS CHAR), '') AS meco_ReferredBy, IFNULL(m.meco_Occuption, '') AS meco_Occuption,
         IFNULL(m.meco_Source, '') AS meco_Source, IFNULL(m.meco_EnquiryType, '') AS meco_EnquiryType,
         m.meco_NameofOrg, IFNULL(m.meco_clienttype, '') AS meco_clienttype
    FROM gym_memberCommon m
   WHERE m.meco_Commonid = MemberId AND (TenantID IS NULL OR m.meco_tenantId = TenantID);
  SELECT s.SurveyID FROM gym_membersurvey s WHERE s.MemberID = MemberId;
  SELECT p.Mepi_ProdType AS ProductType, DATEDIFF(CURDATE(), p.Mepi_ActivationDate) AS ValidDays
    FROM gym_memberproductinfo p
   WHERE p.Mepi_MemberId = MemberId AND (TenantID IS NULL OR p.Mepi_tenantId = TenantID);
  SELECT COUNT(*) AS NoOfBills FROM gym_billing b
   WHERE b.Bill_MemberCommonID = MemberId AND (TenantID IS NULL OR b.Bill_TenantId = TenantID);
  SELECT COUNT(*) AS NoOfRefferedBY FROM gym_memberCommon r WHERE r.meco_ReferredBy = MemberId;
  SELECT IFNULL(SUM(b.Bill_Amount), 0) AS TotalRevenue FROM gym_billing b
   WHERE b.Bill_MemberCommonID = MemberId AND (TenantID IS NULL OR b.Bill_TenantId = TenantID);
  SELECT IFNULL(SUM(a.TotalUsed), 0) AS NoofSessions FROM ServiceSeanceAllocation a
   WHERE a.MemberId = MemberId AND (TenantID IS NULL OR a.TenantId = TenantID);
END$$
DELIMITER ;

-- ---------------------------------------------------------------- web shop catalogue
-- The tenant's campaigns running at the given time (on the website flag when one is given).
DROP PROCEDURE IF EXISTS GetCampaingId;
DELIMITER $$
CREATE PROCEDURE GetCampaingId(IN p_TenantId INT, IN p_Now DATETIME, IN p_ShowOnWebsite SMALLINT)
BEGIN
  SELECT c.Camp_CampaignId AS Id FROM gym_campaign c
   WHERE c.Camp_TenantId = p_TenantId AND c.Camp_Status = 1 AND DATE(p_Now) BETWEEN DATE(c.Camp_StartDate) AND DATE(c.Camp_EndDate)
     AND (p_ShowOnWebsite IS NULL OR c.Camp_ShowOnWebsite = p_ShowOnWebsite);
END$$
DELIMITER ;

-- What the shop sells: the offers of the campaigns named in P_ElligibleCampaignIDs (a JSON array of
-- {"id": ...}, or {"Id": ...} as GetCampaingId's column gives it) at their campaign prices, then the tenant's packages and products at their own prices;
-- one row per product (with its package when sold in one). The second result holds the currency.
DROP PROCEDURE IF EXISTS Proc_purchase_getproductpackagebyproducttype_elligiblecampaign;
DELIMITER $$
CREATE PROCEDURE Proc_purchase_getproductpackagebyproducttype_elligiblecampaign(IN P_TenantID INT, IN P_ProductType INT,
  IN P_ElligibleCampaignIDs LONGTEXT, IN P_MemberID INT, IN P_IsAgreement TINYINT, IN P_Now DATETIME,
  IN P_AgreementGraceDays INT, IN P_ShowOnWebsite SMALLINT)
BEGIN
  SELECT c.Camp_CampaignId AS CampaignID, c.Camp_Name AS CampaignName, c.Camp_ShowOnWebsite AS showonwebsite,
         NULLIF(cp.cp_PackageId, 0) AS packageId, k.pack_name AS pack_Name,
         IF(cp.cp_PackageId = 0, NULL, (SELECT SUM(x.cp_Price) FROM gym_campaignproduct x
                                         WHERE x.cp_CampaignId = cp.cp_CampaignId AND x.cp_PackageId = cp.cp_PackageId)) AS pack_Total,
         IF(cp.cp_PackageId = 0, p.prod_basecost, k.pack_Total) AS originalprodbasecost,
         p.prod_Id AS ProductID, p.prod_name AS Prod_Name, t.prty_Icon AS Icon, p.prod_type, IFNULL(p.prod_ValidDays, 0) AS validdays,
         p.prod_noofsessions AS noofsessions, p.prod_basecost AS originalBaseCost, t.prty_name AS Prty_Name,
         cp.cp_Price AS prod_basecost, 0 AS contractid
    FROM JSON_TABLE(P_ElligibleCampaignIDs, '$[*]' COLUMNS (id VARCHAR(20) PATH '$.id', Id2 VARCHAR(20) PATH '$.Id')) e
    JOIN gym_campaign c ON c.Camp_CampaignId = COALESCE(e.id, e.Id2) AND c.Camp_TenantId = P_TenantID
    JOIN gym_campaignproduct cp ON cp.cp_CampaignId = c.Camp_CampaignId
    JOIN gym_product p ON p.prod_Id = cp.cp_ProductId
    LEFT JOIN gym_package k ON k.pack_packageid = cp.cp_PackageId
    LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
   WHERE (P_ProductType IS NULL OR p.prod_type = P_ProductType)
  UNION ALL
  SELECT NULL, NULL, k.pack_showonwebsite, k.pack_packageid, k.pack_name, k.pack_Total, k.pack_Total,
         p.prod_Id, p.prod_name, t.prty_Icon, p.prod_type, IFNULL(p.prod_ValidDays, 0), p.prod_noofsessions, p.prod_basecost,
         t.prty_name, pp.Price, 0
    FROM gym_package k
    JOIN gym_packageproduct pp ON pp.pack_packageid = k.pack_packageid
    JOIN gym_product p ON p.prod_Id = pp.prod_Id
    LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
   WHERE k.pack_tenantid = P_TenantID AND (P_ProductType IS NULL OR p.prod_type = P_ProductType)
     AND (P_ShowOnWebsite IS NULL OR k.pack_showonwebsite = P_ShowOnWebsite)
  UNION ALL
  SELECT NULL, NULL, p.prod_showonwebsite, NULL, NULL, NULL, p.prod_basecost,
         p.prod_Id, p.prod_name, t.prty_Icon, p.prod_type, IFNULL(p.prod_ValidDays, 0), p.prod_noofsessions, p.prod_basecost,
         t.prty_name, p.prod_basecost, 0
    FROM gym_product p
    LEFT JOIN gym_producttype t ON t.prty_Id = p.prod_type
   WHERE p.prod_tenantid = P_TenantID AND (P_ProductType IS NULL OR p.prod_type = P_ProductType)
     AND (P_ShowOnWebsite IS NULL OR p.prod_showonwebsite = P_ShowOnWebsite);
  SELECT n.tent_Currency AS Currency FROM tenant n WHERE n.tent_tenantId = P_TenantID;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- enquiry form lists
DROP PROCEDURE IF EXISTS Country_Getall;
DELIMITER $$
CREATE PROCEDURE Country_Getall()
BEGIN
  SELECT c.Coma_Id AS coma_id, c.Coma_Name AS coma_name, c.Coma_StdCode AS coma_stdCode, c.Coma_Nationality AS coma_Nationality
    FROM CountryMaster c WHERE IFNULL(c.Coma_Status, 1) = 1 ORDER BY c.Coma_Name;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS State_Getall;
DELIMITER $$
CREATE PROCEDURE State_Getall(IN CountryCode INT)
BEGIN
  SELECT s.Stma_StateCode AS stma_stateCode, s.Stma_StateName AS stma_stateName
    FROM StateMaster s WHERE s.Stma_CountryCode = CountryCode ORDER BY s.Stma_StateName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS City_GetAll;
DELIMITER $$
CREATE PROCEDURE City_GetAll(IN StateCode INT)
BEGIN
  SELECT c.Cima_CityCode AS cima_cityCode, c.Cima_CityName AS cima_cityName, c.Cima_City_StdCode AS cima_city_stdcode
    FROM CityMaster c WHERE c.Cima_StateCode = StateCode ORDER BY c.Cima_CityName;
END$$
DELIMITER ;
