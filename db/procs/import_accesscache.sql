-- 006 QuavoLin: member export batches (009 ImportDataDAL) and the access-template data that
-- RedisLibrary caches (SetMenus, ResetAccessTemplateById).
DELIMITER $$

DROP PROCEDURE IF EXISTS CreateBatchID$$
-- Opens a new export batch; returns its id.
CREATE PROCEDURE CreateBatchID(IN CreatedBy INT)
BEGIN
  INSERT INTO hz_imp_batch (CreatedBy, CreatedDate, Status) VALUES (CreatedBy, NOW(), 'Open');
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS UpdateBatchID$$
-- Closes an open batch.
CREATE PROCEDURE UpdateBatchID(IN BatchID INT)
BEGIN
  UPDATE hz_imp_batch b SET b.Status = 'Closed', b.UpdatedDate = NOW() WHERE b.BatchID = BatchID AND b.Status = 'Open';
END$$

DROP PROCEDURE IF EXISTS Get_hz_imp_parties_t_data$$
-- The parties (members created between the two dates, both days included) for the batch.
CREATE PROCEDURE Get_hz_imp_parties_t_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT)
BEGIN
  SELECT BatchID AS `Batch ID`, 'GYM' AS `Party Original System`, m.meco_Commonid AS `Party Original System Reference`,
    'PERSON' AS `Party Type`, m.meco_FirstName AS `Person First Name`, m.meco_LastName AS `Person Last Name`,
    m.meco_EmailAddress AS `Email Address`, m.meco_MobileNo AS `Phone Number`
  FROM gym_memberCommon m
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate)
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS Get_hz_imp_partysites_t_data$$
-- The rows below are those of the given members (comma-separated ids) created between the dates.
CREATE PROCEDURE Get_hz_imp_partysites_t_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT, IN Memberid TEXT)
BEGIN
  SELECT BatchID AS `Batch ID`, m.meco_Commonid AS `Party Original System Reference`,
    CONCAT(m.meco_Commonid, '-PS') AS `Site Original System Reference`, CONCAT(m.meco_Commonid, '-L') AS `Location Original System Reference`,
    'Y' AS `Identifying Address Flag`
  FROM gym_memberCommon m
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate) AND FIND_IN_SET(m.meco_Commonid, REPLACE(Memberid, ' ', '')) > 0
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS Get_hz_imp_partysiteuses_t_data$$
CREATE PROCEDURE Get_hz_imp_partysiteuses_t_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT, IN Memberid TEXT)
BEGIN
  SELECT BatchID AS `Batch ID`, CONCAT(m.meco_Commonid, '-PS') AS `Site Original System Reference`, 'BILL_TO' AS `Site Use Type`
  FROM gym_memberCommon m
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate) AND FIND_IN_SET(m.meco_Commonid, REPLACE(Memberid, ' ', '')) > 0
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS Get_hz_imp_accounts_t_data$$
CREATE PROCEDURE Get_hz_imp_accounts_t_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT, IN Memberid TEXT)
BEGIN
  SELECT BatchID AS `Batch ID`, CONCAT(m.meco_Commonid, '-A') AS `Account Original System Reference`,
    m.meco_Commonid AS `Party Original System Reference`, m.meco_Commonid AS `Account Number`,
    TRIM(CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, ''))) AS `Account Name`
  FROM gym_memberCommon m
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate) AND FIND_IN_SET(m.meco_Commonid, REPLACE(Memberid, ' ', '')) > 0
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS Get_hz_imp_acctsites_t_data$$
CREATE PROCEDURE Get_hz_imp_acctsites_t_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT, IN Memberid TEXT)
BEGIN
  SELECT BatchID AS `Batch ID`, CONCAT(m.meco_Commonid, '-AS') AS `Account Site Original System Reference`,
    CONCAT(m.meco_Commonid, '-A') AS `Account Original System Reference`, CONCAT(m.meco_Commonid, '-PS') AS `Site Original System Reference`
  FROM gym_memberCommon m
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate) AND FIND_IN_SET(m.meco_Commonid, REPLACE(Memberid, ' ', '')) > 0
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS Get_hz_imp_acctsiteuses_t_data$$
CREATE PROCEDURE Get_hz_imp_acctsiteuses_t_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT, IN Memberid TEXT)
BEGIN
  SELECT BatchID AS `Batch ID`, CONCAT(m.meco_Commonid, '-ASU') AS `Account Site Use Original System Reference`,
    CONCAT(m.meco_Commonid, '-AS') AS `Account Site Original System Reference`, 'BILL_TO' AS `Site Use Code`, 'Y' AS `Primary Flag`
  FROM gym_memberCommon m
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate) AND FIND_IN_SET(m.meco_Commonid, REPLACE(Memberid, ' ', '')) > 0
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS Get_hz_imp_locations_t_data$$
CREATE PROCEDURE Get_hz_imp_locations_t_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT, IN Memberid TEXT)
BEGIN
  SELECT BatchID AS `Batch ID`, CONCAT(m.meco_Commonid, '-L') AS `Location Original System Reference`,
    m.meco_addrLocatoin AS `Address Line 1`, m.meco_addrCity AS `City`, m.meco_addrPinCode AS `Postal Code`, c.Coma_Name AS `Country`
  FROM gym_memberCommon m LEFT JOIN CountryMaster c ON c.Coma_Id = m.meco_addrCountry
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate) AND FIND_IN_SET(m.meco_Commonid, REPLACE(Memberid, ' ', '')) > 0
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS Get_ra_customer_profiles_int_all_data$$
CREATE PROCEDURE Get_ra_customer_profiles_int_all_data(IN FromDate DATETIME, IN ToDate DATETIME, IN BatchID INT, IN Memberid TEXT)
BEGIN
  SELECT BatchID AS `Batch ID`, CONCAT(m.meco_Commonid, '-A') AS `Customer Reference`, 'I' AS `Insert Update Flag`,
    'DEFAULT' AS `Customer Profile Class Name`
  FROM gym_memberCommon m
  WHERE DATE(m.meco_CreatedDate) BETWEEN DATE(FromDate) AND DATE(ToDate) AND FIND_IN_SET(m.meco_Commonid, REPLACE(Memberid, ' ', '')) > 0
  ORDER BY m.meco_Commonid;
END$$

DROP PROCEDURE IF EXISTS GetUserMenusDetails_sp$$
-- For the menu cache: the user, the user's tenant links, the access templates of those links and
-- their page grants, in this order.
CREATE PROCEDURE GetUserMenusDetails_sp(IN UserID INT)
BEGIN
  SELECT u.user_FirstName, u.user_lastName, u.User_Logon AS user_logon FROM Users u WHERE u.UserId = UserID;
  SELECT l.utal_id, l.utal_tenantId, l.utal_accesstemplateId FROM UserTenantAccessLink l WHERE l.utal_userId = UserID;
  SELECT t.* FROM AccessTemplate t
  WHERE t.accesstemplateId IN (SELECT l.utal_accesstemplateId FROM UserTenantAccessLink l WHERE l.utal_userId = UserID);
  SELECT p.paac_id, p.paac_moduleID, p.paac_templateId, p.paac_modulePageid FROM PageAccessTemplate p
  WHERE p.paac_templateId IN (SELECT l.utal_accesstemplateId FROM UserTenantAccessLink l WHERE l.utal_userId = UserID);
END$$

DROP PROCEDURE IF EXISTS GetAccessTemplateDetails_sp$$
-- One access template and its page grants.
CREATE PROCEDURE GetAccessTemplateDetails_sp(IN AccessTemplateID INT)
BEGIN
  SELECT t.* FROM AccessTemplate t WHERE t.accesstemplateId = AccessTemplateID;
  SELECT p.paac_id, p.paac_moduleID, p.paac_templateId, p.paac_modulePageid FROM PageAccessTemplate p WHERE p.paac_templateId = AccessTemplateID;
END$$

DELIMITER ;
