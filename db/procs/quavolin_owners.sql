-- Procedures of 006's MassClientRepBLL (009 MassClientRepDAL), MassSessionOwnerBLL (009 MassSessionOwnerDAL)
-- and BillingBLL (009 FFDataLayer.Billing): a member's client rep (meco_HostuserID), a membership's session
-- owner (Mepi_SessionOwner) and a bill's owner (BillOwner), changed in bulk, for chosen ones or one at a time,
-- each change kept in its history. User names: first and last name, else the user name.
-- Dates come as 'yyyy-MM-dd' text ('' = no bound); a hostId of 0 or less and '' / '-1' filters mean any.

-- ---------------------------------------------------------------- centres and users to choose from
DROP PROCEDURE IF EXISTS ClientRep_Center_GetAll;
DELIMITER $$
CREATE PROCEDURE ClientRep_Center_GetAll(IN userid INT)
BEGIN
  SELECT t.tent_tenantId, COALESCE(t.tent_Name, t.tent_TenantName) AS tent_Name
    FROM UserTenantAccessLink l JOIN tenant t ON t.tent_tenantId = l.utal_tenantId
   WHERE l.utal_userId = userid ORDER BY 2;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ClientRep_Center_GetAllNew;
DELIMITER $$
CREATE PROCEDURE ClientRep_Center_GetAllNew(IN userid INT)
BEGIN
  CALL ClientRep_Center_GetAll(userid);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Center_GetAll_SessionOwnerChange;
DELIMITER $$
CREATE PROCEDURE Center_GetAll_SessionOwnerChange(IN userid INT)
BEGIN
  CALL ClientRep_Center_GetAll(userid);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Center_GetAllNew_SessionOwnerChange;
DELIMITER $$
CREATE PROCEDURE Center_GetAllNew_SessionOwnerChange(IN userid INT)
BEGIN
  CALL ClientRep_Center_GetAll(userid);
END$$
DELIMITER ;

-- The users of the centres (comma-separated ids) whose access template lets them be client rep
-- (p_right 'rep') or session owner ('owner'), by department.
DROP PROCEDURE IF EXISTS Owner_Users_Get;
DELIMITER $$
CREATE PROCEDURE Owner_Users_Get(IN p_tenants VARCHAR(4000), IN p_right VARCHAR(10))
BEGIN
  SELECT DISTINCT u.UserId AS user_userId, COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS Client_Rep,
         IFNULL(u.Department, '') AS user_Department, u.user_status
    FROM UserTenantAccessLink l JOIN AccessTemplate a ON a.accesstemplateId = l.utal_accesstemplateId
    JOIN Users u ON u.UserId = l.utal_userId
   WHERE FIND_IN_SET(l.utal_tenantId, p_tenants) AND IF(p_right = 'rep', a.CanBeClientRep, a.CanBeSessionOwner) = 1
   ORDER BY 3, 2;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ClientRep_GetAll;
DELIMITER $$
CREATE PROCEDURE ClientRep_GetAll(IN tenantId INT)
BEGIN
  CALL Owner_Users_Get(tenantId, 'rep');
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ClientRep_GetAllReps;
DELIMITER $$
CREATE PROCEDURE ClientRep_GetAllReps(IN tenantId VARCHAR(4000))
BEGIN
  CALL Owner_Users_Get(tenantId, 'rep');
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS SessionOwnerChange_GetAll;
DELIMITER $$
CREATE PROCEDURE SessionOwnerChange_GetAll(IN tenantId INT)
BEGIN
  CALL Owner_Users_Get(tenantId, 'owner');
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS SessionOwner_GetAll;
DELIMITER $$
CREATE PROCEDURE SessionOwner_GetAll(IN tenantId VARCHAR(4000))
BEGIN
  CALL Owner_Users_Get(tenantId, 'owner');
END$$
DELIMITER ;

-- The session owners of a centre for the bill and session owner screens (the club is not used).
DROP PROCEDURE IF EXISTS Billing_SessionOwner_GetAll;
DELIMITER $$
CREATE PROCEDURE Billing_SessionOwner_GetAll(IN tenantId INT, IN club VARCHAR(50))
BEGIN
  SELECT u.UserId AS user_userid, COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS usreName
    FROM UserTenantAccessLink l JOIN AccessTemplate a ON a.accesstemplateId = l.utal_accesstemplateId
    JOIN Users u ON u.UserId = l.utal_userId
   WHERE l.utal_tenantId = tenantId AND a.CanBeSessionOwner = 1 AND u.user_status = 1
   ORDER BY 2;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- client reps
-- A centre's clients matching the filters, one page (PageIndex from 1; PageSize 0 = all), then their number.
DROP PROCEDURE IF EXISTS ClientRep_Client_GetAll;
DELIMITER $$
CREATE PROCEDURE ClientRep_Client_GetAll(IN tenantId INT, IN hostId INT, IN FromDate VARCHAR(30), IN ToDate VARCHAR(30),
  IN ClientStatus VARCHAR(50), IN Location VARCHAR(200), IN pagesorting VARCHAR(100), IN pagemode VARCHAR(20), IN PageIndex INT, IN PageSize INT)
BEGIN
  DECLARE v_rows INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_start INT DEFAULT IF(IFNULL(PageSize, 0) > 0, GREATEST(IFNULL(PageIndex, 1) - 1, 0) * PageSize, 0);
  SELECT m.meco_Commonid, m.meco_FirstName, m.meco_LastName, m.meco_MobileNo, m.meco_Status, m.meco_addrLocatoin, m.meco_EnrollmentDate,
         m.meco_HostuserID, COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS Client_Rep
    FROM gym_memberCommon m LEFT JOIN Users u ON u.UserId = m.meco_HostuserID
   WHERE m.meco_tenantId = tenantId AND (IFNULL(hostId, 0) <= 0 OR m.meco_HostuserID = hostId)
     AND (IFNULL(FromDate, '') = '' OR m.meco_EnrollmentDate >= FromDate)
     AND (IFNULL(ToDate, '') = '' OR m.meco_EnrollmentDate < DATE_ADD(ToDate, INTERVAL 1 DAY))
     AND (IFNULL(ClientStatus, '') IN ('', '-1') OR m.meco_Status = ClientStatus)
     AND (IFNULL(Location, '') IN ('', '-1') OR m.meco_addrLocatoin = Location)
   ORDER BY m.meco_Commonid LIMIT v_start, v_rows;
  SELECT COUNT(*) AS TotalRecords FROM gym_memberCommon m
   WHERE m.meco_tenantId = tenantId AND (IFNULL(hostId, 0) <= 0 OR m.meco_HostuserID = hostId)
     AND (IFNULL(FromDate, '') = '' OR m.meco_EnrollmentDate >= FromDate)
     AND (IFNULL(ToDate, '') = '' OR m.meco_EnrollmentDate < DATE_ADD(ToDate, INTERVAL 1 DAY))
     AND (IFNULL(ClientStatus, '') IN ('', '-1') OR m.meco_Status = ClientStatus)
     AND (IFNULL(Location, '') IN ('', '-1') OR m.meco_addrLocatoin = Location);
END$$
DELIMITER ;

-- Moves the clients in tmp_clientrep to the new rep with history; returns how many moved.
DROP PROCEDURE IF EXISTS ClientRep_Move;
DELIMITER $$
CREATE PROCEDURE ClientRep_Move(IN tenantId INT, IN userid INT, IN NewHostUserId INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_clientrephistory (TenantId, MemberId, OldHostUserId, NewHostUserId, CreatedBy, CreatedDate)
  SELECT tenantId, t.MemberId, t.OldHost, NewHostUserId, userid, CreatedDate FROM tmp_clientrep t;
  UPDATE gym_memberCommon m JOIN tmp_clientrep t ON t.MemberId = m.meco_Commonid
     SET m.meco_HostuserID = NewHostUserId, m.meco_UpdatedBy = userid, m.meco_UpdatedDate = CreatedDate;
  SELECT COUNT(*) AS UpdatedCount FROM tmp_clientrep;
  DROP TEMPORARY TABLE tmp_clientrep;
END$$
DELIMITER ;

-- All clients the filters give (the first NoOfRecord of them when it is above 0).
DROP PROCEDURE IF EXISTS MassClientRep_Update;
DELIMITER $$
CREATE PROCEDURE MassClientRep_Update(IN tenantId INT, IN hostId INT, IN FromDate VARCHAR(30), IN ToDate VARCHAR(30),
  IN ClientStatus VARCHAR(50), IN Location VARCHAR(200), IN pagesorting VARCHAR(100), IN pagemode VARCHAR(20), IN NoOfRecord INT,
  IN userid INT, IN NewHostUserId INT, IN CreatedDate DATETIME)
BEGIN
  DECLARE v_rows INT DEFAULT IF(IFNULL(NoOfRecord, 0) > 0, NoOfRecord, 2147483647);
  DROP TEMPORARY TABLE IF EXISTS tmp_clientrep;
  CREATE TEMPORARY TABLE tmp_clientrep (MemberId INT PRIMARY KEY, OldHost VARCHAR(20));
  INSERT INTO tmp_clientrep
  SELECT m.meco_Commonid, NULLIF(m.meco_HostuserID, '') FROM gym_memberCommon m
   WHERE m.meco_tenantId = tenantId AND (IFNULL(hostId, 0) <= 0 OR m.meco_HostuserID = hostId)
     AND (IFNULL(FromDate, '') = '' OR m.meco_EnrollmentDate >= FromDate)
     AND (IFNULL(ToDate, '') = '' OR m.meco_EnrollmentDate < DATE_ADD(ToDate, INTERVAL 1 DAY))
     AND (IFNULL(ClientStatus, '') IN ('', '-1') OR m.meco_Status = ClientStatus)
     AND (IFNULL(Location, '') IN ('', '-1') OR m.meco_addrLocatoin = Location)
   ORDER BY m.meco_Commonid LIMIT v_rows;
  CALL ClientRep_Move(tenantId, userid, NewHostUserId, CreatedDate);
END$$
DELIMITER ;

-- The chosen clients (comma-separated member ids) of the centre.
DROP PROCEDURE IF EXISTS Selected_MassClientRep_Update;
DELIMITER $$
CREATE PROCEDURE Selected_MassClientRep_Update(IN tenantId INT, IN Members VARCHAR(8000), IN userid INT, IN NewHostUserId INT, IN CreatedDate DATETIME)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_clientrep;
  CREATE TEMPORARY TABLE tmp_clientrep (MemberId INT PRIMARY KEY, OldHost VARCHAR(20));
  INSERT INTO tmp_clientrep
  SELECT m.meco_Commonid, NULLIF(m.meco_HostuserID, '') FROM gym_memberCommon m
   WHERE m.meco_tenantId = tenantId AND FIND_IN_SET(m.meco_Commonid, Members);
  CALL ClientRep_Move(tenantId, userid, NewHostUserId, CreatedDate);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ClientRep_Update;
DELIMITER $$
CREATE PROCEDURE ClientRep_Update(IN tenantId INT, IN MemberId INT, IN userid INT, IN NewHostUserId INT, IN CreatedDate DATETIME)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_clientrep;
  CREATE TEMPORARY TABLE tmp_clientrep (MemberId INT PRIMARY KEY, OldHost VARCHAR(20));
  INSERT INTO tmp_clientrep
  SELECT m.meco_Commonid, NULLIF(m.meco_HostuserID, '') FROM gym_memberCommon m WHERE m.meco_tenantId = tenantId AND m.meco_Commonid = MemberId;
  CALL ClientRep_Move(tenantId, userid, NewHostUserId, CreatedDate);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ClientRep_History;
DELIMITER $$
CREATE PROCEDURE ClientRep_History(IN MemberId INT)
BEGIN
  SELECT h.Id, h.MemberId, h.CreatedDate, h.OldHostUserId,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', o.user_FirstName, o.user_lastName)), ''), o.UserName) AS OldClientRep, h.NewHostUserId,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', n.user_FirstName, n.user_lastName)), ''), n.UserName) AS NewClientRep, h.CreatedBy,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', c.user_FirstName, c.user_lastName)), ''), c.UserName) AS ChangedBy
    FROM gym_clientrephistory h LEFT JOIN Users o ON o.UserId = h.OldHostUserId
    LEFT JOIN Users n ON n.UserId = h.NewHostUserId LEFT JOIN Users c ON c.UserId = h.CreatedBy
   WHERE h.MemberId = MemberId ORDER BY h.Id DESC;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- session owners
-- A centre's memberships matching the filters (MembershipType = product type, MembershipStatus = Mepi_Status,
-- dates on the activation date), one page, then their number.
DROP PROCEDURE IF EXISTS Client_GetAll_SessionOwnerChange;
DELIMITER $$
CREATE PROCEDURE Client_GetAll_SessionOwnerChange(IN tenantId INT, IN hostId INT, IN FromDate VARCHAR(30), IN ToDate VARCHAR(30),
  IN MembershipType VARCHAR(50), IN MembershipStatus VARCHAR(50), IN pagesorting VARCHAR(100), IN pagemode VARCHAR(20), IN PageIndex INT, IN PageSize INT)
BEGIN
  DECLARE v_rows INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_start INT DEFAULT IF(IFNULL(PageSize, 0) > 0, GREATEST(IFNULL(PageIndex, 1) - 1, 0) * PageSize, 0);
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_MemberId, m.meco_FirstName, m.meco_LastName, pr.prod_name, p.Mepi_ProdType,
         p.Mepi_ActivationDate, p.Mepi_ExpiryDate, p.Mepi_Status, p.Mepi_SessionOwner,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS SessionOwnerName
    FROM gym_memberproductinfo p LEFT JOIN gym_memberCommon m ON m.meco_Commonid = p.Mepi_MemberId
    LEFT JOIN gym_product pr ON pr.prod_Id = p.Mepi_ProductID LEFT JOIN Users u ON u.UserId = p.Mepi_SessionOwner
   WHERE p.Mepi_tenantId = tenantId AND (IFNULL(hostId, 0) <= 0 OR p.Mepi_SessionOwner = hostId)
     AND (IFNULL(FromDate, '') = '' OR p.Mepi_ActivationDate >= FromDate)
     AND (IFNULL(ToDate, '') = '' OR p.Mepi_ActivationDate < DATE_ADD(ToDate, INTERVAL 1 DAY))
     AND (IFNULL(MembershipType, '') IN ('', '-1') OR p.Mepi_ProdType = MembershipType)
     AND (IFNULL(MembershipStatus, '') IN ('', '-1') OR p.Mepi_Status = MembershipStatus)
   ORDER BY p.Mepi_MemberProductInfoId LIMIT v_start, v_rows;
  SELECT COUNT(*) AS TotalRecords FROM gym_memberproductinfo p
   WHERE p.Mepi_tenantId = tenantId AND (IFNULL(hostId, 0) <= 0 OR p.Mepi_SessionOwner = hostId)
     AND (IFNULL(FromDate, '') = '' OR p.Mepi_ActivationDate >= FromDate)
     AND (IFNULL(ToDate, '') = '' OR p.Mepi_ActivationDate < DATE_ADD(ToDate, INTERVAL 1 DAY))
     AND (IFNULL(MembershipType, '') IN ('', '-1') OR p.Mepi_ProdType = MembershipType)
     AND (IFNULL(MembershipStatus, '') IN ('', '-1') OR p.Mepi_Status = MembershipStatus);
END$$
DELIMITER ;

-- Gives the memberships in tmp_sessionowner the new owner with history; returns how many changed.
DROP PROCEDURE IF EXISTS SessionOwner_Move;
DELIMITER $$
CREATE PROCEDURE SessionOwner_Move(IN tenantId INT, IN userid INT, IN NewOwner INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_sessionownerhistory (TenantId, MemberProductInfoId, OldSessionOwner, NewSessionOwner, CreatedBy, CreatedDate)
  SELECT tenantId, t.Id, t.OldOwner, NewOwner, userid, CreatedDate FROM tmp_sessionowner t;
  UPDATE gym_memberproductinfo p JOIN tmp_sessionowner t ON t.Id = p.Mepi_MemberProductInfoId SET p.Mepi_SessionOwner = NewOwner;
  SELECT COUNT(*) AS UpdatedCount FROM tmp_sessionowner;
  DROP TEMPORARY TABLE tmp_sessionowner;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS MassSessionOwner_Update;
DELIMITER $$
CREATE PROCEDURE MassSessionOwner_Update(IN tenantId INT, IN hostId INT, IN FromDate VARCHAR(30), IN ToDate VARCHAR(30),
  IN MembershipType VARCHAR(50), IN MembershipStatus VARCHAR(50), IN Memberproductinfoid INT, IN pagesorting VARCHAR(100),
  IN pagemode VARCHAR(20), IN NoOfRecord INT, IN userid INT, IN NewHostUserId INT, IN CreatedBy INT, IN CreatedDate DATETIME)
BEGIN
  DECLARE v_rows INT DEFAULT IF(IFNULL(NoOfRecord, 0) > 0, NoOfRecord, 2147483647);
  DROP TEMPORARY TABLE IF EXISTS tmp_sessionowner;
  CREATE TEMPORARY TABLE tmp_sessionowner (Id INT PRIMARY KEY, OldOwner INT);
  INSERT INTO tmp_sessionowner
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_SessionOwner FROM gym_memberproductinfo p
   WHERE p.Mepi_tenantId = tenantId AND (IFNULL(hostId, 0) <= 0 OR p.Mepi_SessionOwner = hostId)
     AND (IFNULL(Memberproductinfoid, 0) <= 0 OR p.Mepi_MemberProductInfoId = Memberproductinfoid)
     AND (IFNULL(FromDate, '') = '' OR p.Mepi_ActivationDate >= FromDate)
     AND (IFNULL(ToDate, '') = '' OR p.Mepi_ActivationDate < DATE_ADD(ToDate, INTERVAL 1 DAY))
     AND (IFNULL(MembershipType, '') IN ('', '-1') OR p.Mepi_ProdType = MembershipType)
     AND (IFNULL(MembershipStatus, '') IN ('', '-1') OR p.Mepi_Status = MembershipStatus)
   ORDER BY p.Mepi_MemberProductInfoId LIMIT v_rows;
  CALL SessionOwner_Move(tenantId, IFNULL(NULLIF(CreatedBy, 0), userid), NewHostUserId, CreatedDate);
END$$
DELIMITER ;

-- The chosen memberships (comma-separated ids) of the centre.
DROP PROCEDURE IF EXISTS Selected_MassSessioOwner_Update;
DELIMITER $$
CREATE PROCEDURE Selected_MassSessioOwner_Update(IN tenantId INT, IN MemberProductInfoIds VARCHAR(8000), IN userid INT,
  IN NewSessionOwnerId INT, IN CreatedBy INT, IN CreatedDate DATETIME)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_sessionowner;
  CREATE TEMPORARY TABLE tmp_sessionowner (Id INT PRIMARY KEY, OldOwner INT);
  INSERT INTO tmp_sessionowner
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_SessionOwner FROM gym_memberproductinfo p
   WHERE p.Mepi_tenantId = tenantId AND FIND_IN_SET(p.Mepi_MemberProductInfoId, MemberProductInfoIds);
  CALL SessionOwner_Move(tenantId, IFNULL(NULLIF(CreatedBy, 0), userid), NewSessionOwnerId, CreatedDate);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS SessionOwner_Update;
DELIMITER $$
CREATE PROCEDURE SessionOwner_Update(IN tenantId INT, IN memberproductinfoid INT, IN userid INT, IN NewHostUserId INT, IN CreatedDate DATETIME)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_sessionowner;
  CREATE TEMPORARY TABLE tmp_sessionowner (Id INT PRIMARY KEY, OldOwner INT);
  INSERT INTO tmp_sessionowner
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_SessionOwner FROM gym_memberproductinfo p
   WHERE p.Mepi_tenantId = tenantId AND p.Mepi_MemberProductInfoId = memberproductinfoid;
  CALL SessionOwner_Move(tenantId, userid, NewHostUserId, CreatedDate);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS SessionOwner_History;
DELIMITER $$
CREATE PROCEDURE SessionOwner_History(IN MembershipInfoId INT)
BEGIN
  SELECT h.Id, h.MemberProductInfoId, h.CreatedDate, h.OldSessionOwner,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', o.user_FirstName, o.user_lastName)), ''), o.UserName) AS OldSessionOwnerName, h.NewSessionOwner,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', n.user_FirstName, n.user_lastName)), ''), n.UserName) AS NewSessionOwnerName, h.CreatedBy,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', c.user_FirstName, c.user_lastName)), ''), c.UserName) AS ChangedBy
    FROM gym_sessionownerhistory h LEFT JOIN Users o ON o.UserId = h.OldSessionOwner
    LEFT JOIN Users n ON n.UserId = h.NewSessionOwner LEFT JOIN Users c ON c.UserId = h.CreatedBy
   WHERE h.MemberProductInfoId = MembershipInfoId ORDER BY h.Id DESC;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- bill and session owner screens (BillingBLL)
DROP PROCEDURE IF EXISTS Billing_SessionDetails_Get;
DELIMITER $$
CREATE PROCEDURE Billing_SessionDetails_Get(IN p_memberproductinfoid INT)
BEGIN
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_tenantId, p.Mepi_MemberId, pr.prod_name, p.Mepi_ActivationDate, p.Mepi_ExpiryDate,
         p.Mepi_SessionOwner, COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS SessionOwnerName
    FROM gym_memberproductinfo p LEFT JOIN gym_product pr ON pr.prod_Id = p.Mepi_ProductID LEFT JOIN Users u ON u.UserId = p.Mepi_SessionOwner
   WHERE p.Mepi_MemberProductInfoId = p_memberproductinfoid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Billing_SessionHistory_Get;
DELIMITER $$
CREATE PROCEDURE Billing_SessionHistory_Get(IN p_memberproductinfoid INT)
BEGIN
  CALL SessionOwner_History(p_memberproductinfoid);
END$$
DELIMITER ;

-- The new owner of one membership, with history; returns the membership as it now is.
DROP PROCEDURE IF EXISTS Billing_SessionOwner_Update;
DELIMITER $$
CREATE PROCEDURE Billing_SessionOwner_Update(IN tenantid INT, IN memberproductinfoid INT, IN sessionOwner INT, IN UpdatedDate DATETIME, IN updatedBy INT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_sessionowner;
  CREATE TEMPORARY TABLE tmp_sessionowner (Id INT PRIMARY KEY, OldOwner INT);
  INSERT INTO tmp_sessionowner
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_SessionOwner FROM gym_memberproductinfo p
   WHERE p.Mepi_tenantId = tenantid AND p.Mepi_MemberProductInfoId = memberproductinfoid;
  INSERT INTO gym_sessionownerhistory (TenantId, MemberProductInfoId, OldSessionOwner, NewSessionOwner, CreatedBy, CreatedDate)
  SELECT tenantid, t.Id, t.OldOwner, sessionOwner, updatedBy, UpdatedDate FROM tmp_sessionowner t;
  UPDATE gym_memberproductinfo p JOIN tmp_sessionowner t ON t.Id = p.Mepi_MemberProductInfoId SET p.Mepi_SessionOwner = sessionOwner;
  DROP TEMPORARY TABLE tmp_sessionowner;
  CALL Billing_SessionDetails_Get(memberproductinfoid);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Billing_BillDetails_Get;
DELIMITER $$
CREATE PROCEDURE Billing_BillDetails_Get(IN p_billingid INT)
BEGIN
  SELECT b.Bill_BillingID, b.Bill_TenantId, b.Bill_MemberCommonID, b.Bill_BillMemberName, b.Bill_No, b.Bill_Amount, b.BillOwner,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', u.user_FirstName, u.user_lastName)), ''), u.UserName) AS BillOwnerName
    FROM gym_billing b LEFT JOIN Users u ON u.UserId = b.BillOwner
   WHERE b.Bill_BillingID = p_billingid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Billing_BillHistory_Get;
DELIMITER $$
CREATE PROCEDURE Billing_BillHistory_Get(IN p_billingid INT)
BEGIN
  SELECT h.Id, h.BillId, h.UpdatedDate, h.OldBillOwner,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', o.user_FirstName, o.user_lastName)), ''), o.UserName) AS OldBillOwnerName, h.NewBillOwner,
         COALESCE(NULLIF(TRIM(CONCAT_WS(' ', n.user_FirstName, n.user_lastName)), ''), n.UserName) AS NewBillOwnerName, h.UpdatedBy
    FROM gym_billownerhistory h LEFT JOIN Users o ON o.UserId = h.OldBillOwner LEFT JOIN Users n ON n.UserId = h.NewBillOwner
   WHERE h.BillId = p_billingid ORDER BY h.Id DESC;
END$$
DELIMITER ;

-- The bill's new owner, with history; returns the bill as it now is.
DROP PROCEDURE IF EXISTS Billing_BillOwner_Update;
DELIMITER $$
CREATE PROCEDURE Billing_BillOwner_Update(IN BillOwner INT, IN BillId INT, IN UpdatedDate DATETIME, IN updatedBy INT)
BEGIN
  INSERT INTO gym_billownerhistory (BillId, OldBillOwner, NewBillOwner, UpdatedBy, UpdatedDate)
  SELECT b.Bill_BillingID, b.BillOwner, BillOwner, updatedBy, UpdatedDate FROM gym_billing b WHERE b.Bill_BillingID = BillId;
  UPDATE gym_billing b SET b.BillOwner = BillOwner WHERE b.Bill_BillingID = BillId;
  CALL Billing_BillDetails_Get(BillId);
END$$
DELIMITER ;

-- A bill's receipts with their payments (one receipt when an id is given).
DROP PROCEDURE IF EXISTS Billing_ReceiptPayments_Get;
DELIMITER $$
CREATE PROCEDURE Billing_ReceiptPayments_Get(IN receiptId VARCHAR(20), IN billID VARCHAR(20), IN tenantID VARCHAR(20))
BEGIN
  SELECT r.Bire_ReceiptId, r.Bire_ReceiptNo, r.Bire_ReceiptDate, y.Bipy_PaymentId, y.Bipy_AmountPaid, y.Bipy_PaymentType,
         y.Bipy_ChequeNo, y.Bipy_ChequeStatus
    FROM gym_billingreceipt r JOIN gym_billingreceiptlink l ON l.Birl_ReceiptId = r.Bire_ReceiptId
    JOIN gym_billingpayment y ON y.Bipy_PaymentId = l.Birl_PaymentId
   WHERE l.Birl_BillId = billID AND r.Bire_TenantId = tenantID AND (IFNULL(receiptId, '') IN ('', '0') OR r.Bire_ReceiptId = receiptId)
   ORDER BY r.Bire_ReceiptId, y.Bipy_PaymentId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Billing_Payment_GetByBillid;
DELIMITER $$
CREATE PROCEDURE Billing_Payment_GetByBillid(IN Bipy_BillNo INT, IN Bipy_tenantid INT)
BEGIN
  SELECT y.* FROM gym_billingpayment y WHERE y.Bipy_BillNo = Bipy_BillNo AND y.Bipy_tenantId = Bipy_tenantid ORDER BY y.Bipy_PaymentId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Billing_MemberProductInfo_GetByBillid;
DELIMITER $$
CREATE PROCEDURE Billing_MemberProductInfo_GetByBillid(IN billid INT)
BEGIN
  SELECT p.*, pr.prod_name FROM gym_billinglink l JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = l.Libi_memberProductInfoId
    LEFT JOIN gym_product pr ON pr.prod_Id = p.Mepi_ProductID
   WHERE l.Libi_BillingId = billid ORDER BY p.Mepi_MemberProductInfoId;
END$$
DELIMITER ;
