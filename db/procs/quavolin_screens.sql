-- Procedures of 006's offline till pull (OfflineBillingBLL), the mobile API catalogue (BLL_API.Catalog),
-- the payment-gateway daemon and web purchase saves, owner info, user checks and member screens.
-- Parameters carry the names the code gives them (where the page builds the array, names from the
-- procedure's name, the entities and its siblings).

-- ---------------------------------------------------------------- offline till pull
-- The till's tenant, in full on every pull.
DROP PROCEDURE IF EXISTS Tenant_sync_pull;
DELIMITER $$
CREATE PROCEDURE Tenant_sync_pull(IN tenantid INT)
BEGIN
  SELECT n.* FROM tenant n WHERE n.tent_tenantId = tenantid;
END$$
DELIMITER ;

-- The tenant's packages written since the event.
DROP PROCEDURE IF EXISTS Package_sync_pull;
DELIMITER $$
CREATE PROCEDURE Package_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT p.* FROM gym_package p WHERE p.pack_tenantid = tenantid AND p.EventId > eventid ORDER BY p.EventId;
END$$
DELIMITER ;

-- The tenant's campaigns written since the event.
DROP PROCEDURE IF EXISTS Campaign_sync_pull;
DELIMITER $$
CREATE PROCEDURE Campaign_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT c.* FROM gym_campaign c WHERE c.Camp_TenantId = tenantid AND c.EventId > eventid ORDER BY c.EventId;
END$$
DELIMITER ;

-- The addresses of the company's clubs the user reaches (one club's when staticIP names one of its addresses).
DROP PROCEDURE IF EXISTS Get_CompanyTenantIPs;
DELIMITER $$
CREATE PROCEDURE Get_CompanyTenantIPs(IN companyid INT, IN userid INT, IN staticIP VARCHAR(100))
BEGIN
  SELECT n.tent_tenantId, n.tent_TenantName, n.tent_IPAddress FROM tenant n
  JOIN UserTenantAccessLink l ON l.utal_tenantId = n.tent_tenantId AND l.utal_userId = userid
  WHERE n.tent_CompanyId = companyid
    AND (IFNULL(staticIP, '') = '' OR FIND_IN_SET(staticIP, REPLACE(n.tent_IPAddress, ' ', '')))
  ORDER BY n.tent_tenantId;
END$$
DELIMITER ;

-- 1 when the machine key is the tenant's till, else 0.
DROP PROCEDURE IF EXISTS CheckTenantTokenCombination;
DELIMITER $$
CREATE PROCEDURE CheckTenantTokenCombination(IN tenantid INT, IN machinekey VARCHAR(100))
BEGIN
  SELECT COUNT(*) FROM Ac_AuthMachineTenantConfig a WHERE a.TenantId = tenantid AND a.MachineKey = machinekey;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- mobile API catalogue
-- The types of the products the tenant sells.
DROP PROCEDURE IF EXISTS GetProductType;
DELIMITER $$
CREATE PROCEDURE GetProductType(IN TenantId VARCHAR(20))
BEGIN
  SELECT DISTINCT t.prty_Id, t.prty_name, t.prty_Icon FROM gym_producttype t
  JOIN gym_product p ON p.prod_type = t.prty_Id WHERE p.prod_tenantid = TenantId ORDER BY t.prty_name;
END$$
DELIMITER ;

-- The tenant's products of a type.
DROP PROCEDURE IF EXISTS GetProductByProductTypes;
DELIMITER $$
CREATE PROCEDURE GetProductByProductTypes(IN ProductType INT, IN tenantid VARCHAR(20))
BEGIN
  SELECT p.prod_Id, p.prod_name, p.prod_type, p.prod_basecost, p.prod_ValidDays, p.prod_noofsessions FROM gym_product p
  WHERE p.prod_type = ProductType AND p.prod_tenantid = tenantid ORDER BY p.prod_name;
END$$
DELIMITER ;

-- A member's memberships at the tenant, latest first.
DROP PROCEDURE IF EXISTS GetMember_Membership;
DELIMITER $$
CREATE PROCEDURE GetMember_Membership(IN tenantid INT, IN memberid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_ActivationDate, m.Mepi_ExpiryDate, m.Mepi_Status
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_tenantId = tenantid AND m.Mepi_MemberId = memberid ORDER BY m.Mepi_ActivationDate DESC;
END$$
DELIMITER ;

-- A member's contracts with their product.
DROP PROCEDURE IF EXISTS GetMember_MembershipContract;
DELIMITER $$
CREATE PROCEDURE GetMember_MembershipContract(IN memberid INT)
BEGIN
  SELECT c.MemberContractid, c.Contractid, c.Tenantid, c.ProductId, p.prod_name, c.Status, c.ContractPrice, c.ContractStartDate, c.ContractEndDate
  FROM gym_membercontract c LEFT JOIN gym_product p ON p.prod_Id = c.ProductId
  WHERE c.MemberId = memberid ORDER BY c.ContractStartDate DESC;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- payment-gateway daemon, web purchase saves
-- Web purchases that became members with a monthly (recurring) product.
DROP PROCEDURE IF EXISTS Proc_WebPurchase_GetBillswithRecurring;
DELIMITER $$
CREATE PROCEDURE Proc_WebPurchase_GetBillswithRecurring()
BEGIN
  SELECT w.id, w.TenantId, w.MemberId, i.ProductId, i.Amount FROM Gym_MemberCommon_WebPurchase w
  JOIN Gym_MemberCommon_WebPurchaseProducts i ON i.WebPurchaseId = w.id
  WHERE w.MemberId IS NOT NULL AND i.PaymentMode = 'Monthly (Auto)' ORDER BY w.id;
END$$
DELIMITER ;

-- Web purchases with a payment reference that have not yet become members.
DROP PROCEDURE IF EXISTS Proc_WebPurchase_GetPaymentsTobeUpdated;
DELIMITER $$
CREATE PROCEDURE Proc_WebPurchase_GetPaymentsTobeUpdated()
BEGIN
  SELECT w.id, w.TenantId, r.RefTYPE, r.RefValue FROM Gym_MemberCommon_WebPurchase w
  JOIN Gym_MemberCommon_WebPurchase_Ref r ON r.id = w.id WHERE w.MemberId IS NULL ORDER BY w.id;
END$$
DELIMITER ;

-- A company's gateway integrations (all companies' when none is given), as PaymentIntegration_Get lists them.
DROP PROCEDURE IF EXISTS PaymentIntegration_GetAll;
DELIMITER $$
CREATE PROCEDURE PaymentIntegration_GetAll(IN CompanyID INT)
BEGIN
  SELECT p.ID, p.PaymentType, o.NAME AS PaymentOption, p.CompanyID, p.TenantID, p.FullPaymentUrl, p.PartPaymentUrl, p.MerchantID,
    p.APILoginId, p.CurrencyCode, p.Language, p.CancelUrl, p.FailureUrl, p.SuccessUrl, p.Status, p.ISLive
  FROM payment_integration p LEFT JOIN payment_option o ON o.ID = p.PaymentType
  WHERE CompanyID IS NULL OR p.CompanyID = CompanyID ORDER BY p.ID;
END$$
DELIMITER ;

-- What the gateway needs to take a web purchase's payment: the buyer, the amount of its products
-- and the club's active integration.
DROP PROCEDURE IF EXISTS PaymentGateway_ProcessData_Get;
DELIMITER $$
CREATE PROCEDURE PaymentGateway_ProcessData_Get(IN id INT)
BEGIN
  SELECT w.id, w.TenantId, w.meco_Firstname, w.meco_Lastname, w.meco_MobileNo, w.meco_Emailaddress,
    (SELECT SUM(i.Amount) FROM Gym_MemberCommon_WebPurchaseProducts i WHERE i.WebPurchaseId = w.id) AS Amount,
    p.MerchantID, p.FullPaymentUrl, p.CurrencyCode, p.Language, p.SuccessUrl, p.FailureUrl, p.CancelUrl, p.ISLive
  FROM Gym_MemberCommon_WebPurchase w
  JOIN payment_integration p ON p.TenantID = w.TenantId AND p.Status = 1
  WHERE w.id = id;
END$$
DELIMITER ;

-- One product of a web purchase; returns its id.
DROP PROCEDURE IF EXISTS WebPurchase_SaveProductsItem;
DELIMITER $$
CREATE PROCEDURE WebPurchase_SaveProductsItem(IN WebPurchaseId INT, IN ProductId INT, IN ProductType INT, IN CampaignId INT,
  IN PaymentMode VARCHAR(50), IN Amount DECIMAL(18,2), IN ActivationDate VARCHAR(30))
BEGIN
  INSERT INTO Gym_MemberCommon_WebPurchaseProducts (WebPurchaseId, ProductId, ProductType, CampaignId, PaymentMode, Amount, ActivationDate)
  VALUES (WebPurchaseId, ProductId, ProductType, CampaignId, PaymentMode, Amount, ActivationDate);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

-- The products of a web purchase as JSON rows (the page's DataTable); returns how many were saved.
DROP PROCEDURE IF EXISTS Proc_WebPurchase_Gym_MemberCommon_WebPurchaseProducts_Multiple;
DELIMITER $$
CREATE PROCEDURE Proc_WebPurchase_Gym_MemberCommon_WebPurchaseProducts_Multiple(IN P_TVP_Gym_MemberCommon_WebPurchaseProducts LONGTEXT)
BEGIN
  INSERT INTO Gym_MemberCommon_WebPurchaseProducts (WebPurchaseId, ProductId, ProductType, CampaignId, PaymentMode, Amount, ActivationDate)
  SELECT j.WebPurchaseId, j.ProductId, j.ProductType, j.CampaignId, j.PaymentMode, j.Amount, j.ActivationDate
  FROM JSON_TABLE(P_TVP_Gym_MemberCommon_WebPurchaseProducts, '$[*]' COLUMNS (WebPurchaseId INT PATH '$.WebPurchaseId',
    ProductId INT PATH '$.ProductId', ProductType INT PATH '$.ProductType', CampaignId INT PATH '$.CampaignId',
    PaymentMode VARCHAR(50) PATH '$.PaymentMode', Amount DECIMAL(18,2) PATH '$.Amount', ActivationDate VARCHAR(30) PATH '$.ActivationDate')) j;
  SELECT ROW_COUNT();
END$$
DELIMITER ;

-- ---------------------------------------------------------------- owners
-- Moves one client to a new rep with history (as ClientRep_Update); gives the rows changed.
DROP PROCEDURE IF EXISTS ClientRep_Update_Ucl;
DELIMITER $$
CREATE PROCEDURE ClientRep_Update_Ucl(IN tenantId INT, IN MemberId INT, IN userid INT, IN NewHostUserId INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_clientrephistory (TenantId, MemberId, OldHostUserId, NewHostUserId, CreatedBy, CreatedDate)
  SELECT tenantId, m.meco_Commonid, NULLIF(m.meco_HostuserID, ''), NewHostUserId, userid, CreatedDate FROM gym_memberCommon m
  WHERE m.meco_tenantId = tenantId AND m.meco_Commonid = MemberId;
  UPDATE gym_memberCommon m SET m.meco_HostuserID = NewHostUserId, m.meco_UpdatedBy = userid, m.meco_UpdatedDate = CreatedDate
  WHERE m.meco_tenantId = tenantId AND m.meco_Commonid = MemberId;
END$$
DELIMITER ;

-- A client's rep.
DROP PROCEDURE IF EXISTS ClientRep_Info_Get;
DELIMITER $$
CREATE PROCEDURE ClientRep_Info_Get(IN tenantId INT, IN MemberId INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_HostuserID, COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS ClientRep
  FROM gym_memberCommon m LEFT JOIN Users u ON u.UserId = m.meco_HostuserID
  WHERE m.meco_tenantId = tenantId AND m.meco_Commonid = MemberId;
END$$
DELIMITER ;

-- A membership's session owner.
DROP PROCEDURE IF EXISTS SessionOwner_Info_Get;
DELIMITER $$
CREATE PROCEDURE SessionOwner_Info_Get(IN tenantId INT, IN memberproductinfoid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_SessionOwner, COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS SessionOwner
  FROM gym_memberproductinfo m LEFT JOIN Users u ON u.UserId = m.Mepi_SessionOwner
  WHERE m.Mepi_tenantId = tenantId AND m.Mepi_MemberProductInfoId = memberproductinfoid;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- users
-- The active user of the company with this login and e-mail (no row when they do not match).
DROP PROCEDURE IF EXISTS Users_ValidateForgot;
DELIMITER $$
CREATE PROCEDURE Users_ValidateForgot(IN companyid INT, IN user_Logon VARCHAR(100), IN user_emailid VARCHAR(200))
BEGIN
  SELECT u.UserId, u.User_Logon, u.UserName, u.user_emailid FROM Users u
  WHERE u.CompanyId = companyid AND u.User_Logon = user_Logon AND u.user_emailid = user_emailid AND u.user_status = 1;
END$$
DELIMITER ;

-- Gives an active user of the company a key for one post (no row for any other user).
DROP PROCEDURE IF EXISTS Users_ValidatePostData;
DELIMITER $$
CREATE PROCEDURE Users_ValidatePostData(IN userid INT, IN companyid INT)
BEGIN
  DECLARE v_key VARCHAR(64) DEFAULT REPLACE(UUID(), '-', '');
  INSERT INTO Users_PostKey (PostKey, UserId, CompanyId, CreatedDate)
  SELECT v_key, u.UserId, u.CompanyId, NOW() FROM Users u WHERE u.UserId = userid AND u.CompanyId = companyid AND u.user_status = 1;
  SELECT k.PostKey, k.UserId FROM Users_PostKey k WHERE k.PostKey = v_key;
END$$
DELIMITER ;

-- The user's post key, used up (no row when it is not the user's or was used).
DROP PROCEDURE IF EXISTS Users_VerifyKey;
DELIMITER $$
CREATE PROCEDURE Users_VerifyKey(IN userid INT, IN postkey VARCHAR(64))
BEGIN
  SELECT k.PostKey, k.UserId, k.CreatedDate FROM Users_PostKey k WHERE k.UserId = userid AND k.PostKey = postkey;
  DELETE FROM Users_PostKey WHERE Users_PostKey.UserId = userid AND Users_PostKey.PostKey = postkey;
END$$
DELIMITER ;

-- Records what a user did to a master.
DROP PROCEDURE IF EXISTS MasterLog_Manage;
DELIMITER $$
CREATE PROCEDURE MasterLog_Manage(IN tenantid INT, IN userid INT, IN mastername VARCHAR(100), IN masterid VARCHAR(50),
  IN action VARCHAR(50), IN details TEXT)
BEGIN
  INSERT INTO MasterLog (TenantId, UserId, MasterName, MasterId, Action, Details, CreatedDate)
  VALUES (tenantid, userid, mastername, masterid, action, details, NOW());
END$$
DELIMITER ;

-- ---------------------------------------------------------------- member screens
-- The club's other members holding the member's (changed) mobile number.
DROP PROCEDURE IF EXISTS CheckDuplicateMobileNoChanged;
DELIMITER $$
CREATE PROCEDURE CheckDuplicateMobileNoChanged(IN tenantid INT, IN MemberId VARCHAR(20))
BEGIN
  SELECT o.meco_Commonid, o.meco_FirstName, o.meco_LastName, o.meco_MobileNo FROM gym_memberCommon m
  JOIN gym_memberCommon o ON o.meco_tenantId = m.meco_tenantId AND o.meco_MobileNo = m.meco_MobileNo AND o.meco_Commonid <> m.meco_Commonid
  WHERE m.meco_tenantId = tenantid AND m.meco_Commonid = MemberId AND IFNULL(m.meco_MobileNo, '') <> '' ORDER BY o.meco_Commonid;
END$$
DELIMITER ;

-- The nationalities of the active countries.
DROP PROCEDURE IF EXISTS nationality_getAll;
DELIMITER $$
CREATE PROCEDURE nationality_getAll()
BEGIN
  SELECT DISTINCT c.Coma_Nationality AS coma_nationality FROM CountryMaster c
  WHERE c.Coma_Status = 1 AND IFNULL(c.Coma_Nationality, '') <> '' ORDER BY c.Coma_Nationality;
END$$
DELIMITER ;

-- The revised quick search on member data: as CenterHeader_QuickSearch_Filter.
DROP PROCEDURE IF EXISTS CenterHeader_QuickSearch_Filter_Revised_MemberData;
DELIMITER $$
CREATE PROCEDURE CenterHeader_QuickSearch_Filter_Revised_MemberData(IN TenantId VARCHAR(20), IN UserId VARCHAR(20), IN ColumnName VARCHAR(100),
  IN ColumnValue VARCHAR(200), IN SortColumn VARCHAR(100), IN SortOrder VARCHAR(10), IN StartRowIndex INT, IN MaximumRows INT)
BEGIN
  CALL CenterHeader_QuickSearch_Filter(TenantId, UserId, ColumnName, ColumnValue, SortColumn, SortOrder, IFNULL(StartRowIndex, 0), MaximumRows);
END$$
DELIMITER ;

-- The member's memberships at every club, with their status and expiry.
DROP PROCEDURE IF EXISTS GetMemberHomeClub_SP;
DELIMITER $$
CREATE PROCEDURE GetMemberHomeClub_SP(IN MemberId INT)
BEGIN
  SELECT m.Mepi_Status AS Status, m.Mepi_tenantId AS TenantId, m.Mepi_ExpiryDate AS ProductExpiryDate
  FROM gym_memberproductinfo m WHERE m.Mepi_MemberId = MemberId ORDER BY m.Mepi_MemberProductInfoId;
END$$
DELIMITER ;

-- The club's card payment-mode setting (JSON text) for credit or debit.
DROP PROCEDURE IF EXISTS getCreditDebitPaymentModeSetting;
DELIMITER $$
CREATE PROCEDURE getCreditDebitPaymentModeSetting(IN p_tenantid INT, IN p_settingfor VARCHAR(20))
BEGIN
  SELECT s.setting FROM gym_creditdebitsetting s WHERE s.tenantid = p_tenantid AND s.settingfor = p_settingfor;
END$$
DELIMITER ;
