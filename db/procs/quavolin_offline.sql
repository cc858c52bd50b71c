-- Procedures of 009's OfflineBillingDAL that 006's OfflineBillingBLL calls for a till's pull:
-- the rows of the till's tenant written since the event it last saw (eventid), in event order,
-- and the bookkeeping of what each table last synced.

-- The tenant's products written since the event.
DROP PROCEDURE IF EXISTS Products_sync_pull;
DELIMITER $$
CREATE PROCEDURE Products_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT p.* FROM gym_product p WHERE p.prod_tenantid = tenantid AND p.EventId > eventid ORDER BY p.EventId;
END$$
DELIMITER ;

-- The product types of the tenant (its own, and those of its products) written since the event.
DROP PROCEDURE IF EXISTS ProductType_sync_pull;
DELIMITER $$
CREATE PROCEDURE ProductType_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT t.* FROM gym_producttype t
  WHERE (t.prty_tenantid = tenantid OR EXISTS (SELECT 1 FROM gym_product p WHERE p.prod_type = t.prty_Id AND p.prod_tenantid = tenantid))
    AND t.EventId > eventid ORDER BY t.EventId;
END$$
DELIMITER ;

-- The users' links to the tenant with their access template written since the event.
DROP PROCEDURE IF EXISTS UserTenantAccessLink_sync_pull;
DELIMITER $$
CREATE PROCEDURE UserTenantAccessLink_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT l.* FROM UserTenantAccessLink l WHERE l.utal_tenantId = tenantid AND l.EventId > eventid ORDER BY l.EventId;
END$$
DELIMITER ;

-- The access templates of the tenant's company written since the event.
DROP PROCEDURE IF EXISTS UserAccessTemplate_sync_pull;
DELIMITER $$
CREATE PROCEDURE UserAccessTemplate_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT a.* FROM AccessTemplate a JOIN tenant n ON n.tent_tenantId = tenantid AND a.companyId = n.tent_CompanyId WHERE a.EventId > eventid ORDER BY a.EventId;
END$$
DELIMITER ;

-- The tenant's kiosk users written since the event.
DROP PROCEDURE IF EXISTS ACUsers_sync_pull;
DELIMITER $$
CREATE PROCEDURE ACUsers_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT u.* FROM Ac_Users u WHERE u.TenantId = tenantid AND u.EventId > eventid ORDER BY u.EventId;
END$$
DELIMITER ;

-- The tenant's additional payment masters written since the event.
DROP PROCEDURE IF EXISTS BPAddPaymentmst_sync_pull;
DELIMITER $$
CREATE PROCEDURE BPAddPaymentmst_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT b.* FROM gym_billingproductadditionalpayment b WHERE b.bpap_tenantId = tenantid AND b.EventId > eventid ORDER BY b.EventId;
END$$
DELIMITER ;

-- The tenant's additional payment groups written since the event.
DROP PROCEDURE IF EXISTS BPAddPaymentGroupmst_sync_pull;
DELIMITER $$
CREATE PROCEDURE BPAddPaymentGroupmst_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT g.* FROM gym_billingproductadditionalpaymentgroup g WHERE g.bpapg_tenantid = tenantid AND g.EventId > eventid ORDER BY g.EventId;
END$$
DELIMITER ;

-- The tenant's gym parameters written since the event.
DROP PROCEDURE IF EXISTS GymParameters_sync_pull;
DELIMITER $$
CREATE PROCEDURE GymParameters_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT p.* FROM gym_Parameters p WHERE p.PRM_TenantID = tenantid AND p.EventId > eventid ORDER BY p.EventId;
END$$
DELIMITER ;

-- The tenant's members written since the event.
DROP PROCEDURE IF EXISTS GymMemberCommon_sync_pull;
DELIMITER $$
CREATE PROCEDURE GymMemberCommon_sync_pull(IN tenantid INT, IN eventid BIGINT)
BEGIN
  SELECT m.* FROM gym_memberCommon m WHERE m.meco_tenantId = tenantid AND m.EventId > eventid ORDER BY m.EventId;
END$$
DELIMITER ;
-- The tenant's payment types, all of them on every pull.
DROP PROCEDURE IF EXISTS PaymentType_sync_pull;
DELIMITER $$
CREATE PROCEDURE PaymentType_sync_pull(IN tenantid INT)
BEGIN
  SELECT t.* FROM gym_paymenttype t WHERE t.pt_tenantid = tenantid AND t.pt_status = 1 ORDER BY t.pt_id;
END$$
DELIMITER ;

-- The last event of the table the tenant's till synced (0 before the first sync).
DROP PROCEDURE IF EXISTS Get_LastSyncedEventID;
DELIMITER $$
CREATE PROCEDURE Get_LastSyncedEventID(IN tenantid INT, IN tablename VARCHAR(100))
BEGIN
  SELECT IFNULL((SELECT s.ols_lastsyncedeventid FROM offline_lastsynced s
    WHERE s.ols_tenantid = tenantid AND s.ols_tablename = tablename), 0);
END$$
DELIMITER ;

-- The till's own highest id of the table at its last sync (0 before the first sync).
DROP PROCEDURE IF EXISTS Get_LastSyncedClientMaxID;
DELIMITER $$
CREATE PROCEDURE Get_LastSyncedClientMaxID(IN tenantid INT, IN tablename VARCHAR(100))
BEGIN
  SELECT IFNULL((SELECT s.ols_lastsyncedclientmaxid FROM offline_lastsynced s
    WHERE s.ols_tenantid = tenantid AND s.ols_tablename = tablename), 0);
END$$
DELIMITER ;

-- Records a sync of the table; returns the event now stored.
DROP PROCEDURE IF EXISTS Update_LastSyncedEventID;
DELIMITER $$
CREATE PROCEDURE Update_LastSyncedEventID(IN tenantid INT, IN tablename VARCHAR(100), IN lastsyncedeventid BIGINT,
  IN lastsyncedclientmaxid BIGINT)
BEGIN
  INSERT INTO offline_lastsynced (ols_tenantid, ols_tablename, ols_lastsyncedeventid, ols_lastsyncedclientmaxid)
  VALUES (tenantid, tablename, IFNULL(lastsyncedeventid, 0), IFNULL(lastsyncedclientmaxid, 0))
  ON DUPLICATE KEY UPDATE ols_lastsyncedeventid = IFNULL(lastsyncedeventid, ols_lastsyncedeventid),
    ols_lastsyncedclientmaxid = IFNULL(lastsyncedclientmaxid, ols_lastsyncedclientmaxid);
  SELECT s.ols_lastsyncedeventid FROM offline_lastsynced s WHERE s.ols_tenantid = tenantid AND s.ols_tablename = tablename;
END$$
DELIMITER ;
