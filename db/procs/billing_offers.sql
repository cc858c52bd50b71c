-- Bill save extras of 006 purchase/ClsMemberBilling/LoyaltyProgram: offer (family or corporate) groups, loyalty
-- cards and redemptions, a bill's membership status, the session owner's member, key fobs.

DELIMITER $$

DROP PROCEDURE IF EXISTS proc_FamilyOrCorpMembership_Insert$$
-- An offer's group with its first (master) bill; returns the group's id.
CREATE PROCEDURE proc_FamilyOrCorpMembership_Insert(IN p_GroupMembershipID DECIMAL(18,0), IN p_GroupName VARCHAR(200), IN p_CenterID INT,
  IN p_EntryBy INT, IN p_EntryDate DATETIME, IN p_ReceipyID INT, IN p_BIllNo INT, IN p_BillStatus VARCHAR(20), IN p_MemberID INT,
  IN p_CampaignID INT, IN p_LinkMembers VARCHAR(5), IN p_ReturnValue INT, IN p_IsMaster INT, IN p_GroupMemberShipType VARCHAR(50),
  IN p_MinMember INT, IN p_MaxMember INT, IN p_GroupStartDate DATETIME, IN p_GroupEndDate VARCHAR(40), IN p_CompanyID INT,
  IN p_offerid VARCHAR(50), IN p_offername VARCHAR(200))
BEGIN
  DECLARE id INT;
  INSERT INTO gym_groupmembership (GroupName, CenterID, CompanyID, CampaignID, LinkMembers, GroupMemberShipType, MinMember, MaxMember,
    GroupStartDate, GroupEndDate, offerid, offername, EntryBy, EntryDate)
  VALUES (p_GroupName, p_CenterID, p_CompanyID, p_CampaignID, p_LinkMembers, p_GroupMemberShipType, p_MinMember, p_MaxMember,
    p_GroupStartDate, LEFT(p_GroupEndDate, 19), p_offerid, p_offername, p_EntryBy, p_EntryDate);
  SET id = LAST_INSERT_ID();
  CALL proc_UpdateGroupMembership_Details(p_CenterID, p_MemberID, id, p_EntryBy, p_EntryDate, p_ReceipyID, p_BIllNo, p_BillStatus, p_IsMaster);
  SELECT id;
END$$

DROP PROCEDURE IF EXISTS proc_UpdateGroupMembership_Details$$
-- A bill (and its receipt and member) of an offer's group.
CREATE PROCEDURE proc_UpdateGroupMembership_Details(IN p_CenterID INT, IN p_MemberID INT, IN p_GroupMembershipID INT, IN p_EntryBy INT,
  IN p_EntryDate DATETIME, IN p_ReceipyID INT, IN p_BIllNo INT, IN p_BillStatus VARCHAR(20), IN p_IsMaster INT)
BEGIN
  INSERT INTO gym_groupmembershipdetails (GroupMembershipID, CenterID, MemberID, ReceiptID, BillNo, BillStatus, IsMaster, EntryBy, EntryDate)
  VALUES (p_GroupMembershipID, p_CenterID, p_MemberID, p_ReceipyID, p_BIllNo, p_BillStatus, p_IsMaster, p_EntryBy, p_EntryDate);
END$$

DROP PROCEDURE IF EXISTS FunLinkLoyaltyCard$$
-- A loyalty card of a programme linked to the member.
CREATE PROCEDURE FunLinkLoyaltyCard(IN LoyaltyProgramCode INT, IN LoyaltyProgramCardNo VARCHAR(50), IN TenantID INT, IN MemberID INT,
  IN MobileNo VARCHAR(30), IN Status INT, IN CreatedBy INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_loyaltycard (LoyaltyProgramCode, LoyaltyProgramCardNo, TenantID, MemberID, MobileNo, Status, CreatedBy, CreatedDate)
  VALUES (LoyaltyProgramCode, LoyaltyProgramCardNo, TenantID, MemberID, MobileNo, Status, CreatedBy, CreatedDate);
END$$

DROP PROCEDURE IF EXISTS FunUpdateRedemtionDetails$$
-- The loyalty transactions (ids comma separated) redeemed against the receipt.
CREATE PROCEDURE FunUpdateRedemtionDetails(IN LoyaltyTransactionIDs VARCHAR(4000), IN ReceiptID INT)
BEGIN
  UPDATE gym_loyaltytransaction t SET t.ReceiptID = ReceiptID, t.IsRedeemed = 1
  WHERE FIND_IN_SET(t.LoyaltyTransactionID, REPLACE(LoyaltyTransactionIDs, ' ', ''));
END$$

DROP PROCEDURE IF EXISTS proc_updateMemberproductInfo_Status$$
-- The memberships of a bill set to a status (CreatedDate as dd-MMM-yyyy hh:mm AM/PM), each change kept with
-- its reason; returns how many changed.
CREATE PROCEDURE proc_updateMemberproductInfo_Status(IN BillId INT, IN tenantId INT, IN Comments VARCHAR(1000), IN Createdby INT,
  IN CreatedDate VARCHAR(30), IN RecordFrom VARCHAR(50), IN peah_ExpiryReason VARCHAR(200), IN status INT, IN peah_canceldate VARCHAR(30))
BEGIN
  DECLARE n INT;
  INSERT INTO gym_productexpiryactionhistory (peah_MemberProductInfoId, peah_TenantId, peah_Status, peah_Comments, peah_ExpiryReason,
    peah_RecordFrom, peah_canceldate, peah_CreatedBy, peah_CreatedDate)
  SELECT l.Libi_memberProductInfoId, tenantId, status, Comments, peah_ExpiryReason, RecordFrom, peah_canceldate, Createdby,
    STR_TO_DATE(CreatedDate, '%d-%b-%Y %h:%i %p')
  FROM gym_billinglink l WHERE l.Libi_BillingId = BillId;
  UPDATE gym_memberproductinfo p JOIN gym_billinglink l ON l.Libi_memberProductInfoId = p.Mepi_MemberProductInfoId
  SET p.Mepi_Status = status WHERE l.Libi_BillingId = BillId;
  SET n = ROW_COUNT();
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS MEMBERCOMMON_BY_MEMBERID$$
-- A member's record.
CREATE PROCEDURE MEMBERCOMMON_BY_MEMBERID(IN MemberId INT)
BEGIN
  SELECT m.* FROM gym_memberCommon m WHERE m.meco_Commonid = MemberId;
END$$

DROP PROCEDURE IF EXISTS Proc_CardNo_Update_1$$
-- The member's access card (key fob) number and access group at the club, the card marked issued; returns the rows changed.
CREATE PROCEDURE Proc_CardNo_Update_1(IN par_NewCardNo VARCHAR(100), IN par_OldCardNo VARCHAR(100), IN par_MemberId INT, IN par_TenantId INT,
  IN par_UpdatedBy INT, IN par_CurrentDate DATETIME, IN par_authgroupid VARCHAR(20), IN par_PinNo VARCHAR(20))
BEGIN
  DECLARE n INT;
  UPDATE gym_memberCommon m SET m.meco_accesscardissued = 1, m.meco_accesscardissuedate = par_CurrentDate WHERE m.meco_Commonid = par_MemberId;
  SET n = ROW_COUNT();
  UPDATE Ac_MemberEnrollment e SET e.cardnumber = par_NewCardNo, e.AuthGroupid = IFNULL(par_authgroupid, e.AuthGroupid), e.updatedby = par_UpdatedBy
  WHERE e.MemberId = par_MemberId AND e.Tenantid = par_TenantId;
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS GetMemberDetails_WithHostUserid$$
-- The memberships (ids comma separated) with their member and the member's session owner (host user) to tell.
CREATE PROCEDURE GetMemberDetails_WithHostUserid(IN MemberProductInfoIds VARCHAR(4000))
BEGIN
  SELECT m.meco_Commonid AS MemberId, CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, '')) AS MemberName,
    IFNULL(t.prty_name, pr.prod_name) AS ProductTypeName, p.Mepi_ActivationDate AS ActivationDate, p.Mepi_ExpiryDate AS ExpiryDate,
    p.Mepi_ActualAmount AS ProductAmount, u.user_MobileNo AS UserMobileNo, u.CompanyId, p.Mepi_tenantId AS TenantId,
    m.meco_HostuserID AS HostUserId, u.user_FirstName AS UserFirstname, u.user_lastName AS UserLastName
  FROM gym_memberproductinfo p JOIN gym_memberCommon m ON m.meco_Commonid = p.Mepi_MemberId
  JOIN Users u ON u.UserId = m.meco_HostuserID
  LEFT JOIN gym_product pr ON pr.prod_Id = p.Mepi_ProductID
  LEFT JOIN gym_producttype t ON t.prty_Id = p.Mepi_ProdType
  WHERE FIND_IN_SET(p.Mepi_MemberProductInfoId, REPLACE(MemberProductInfoIds, ' ', ''));
END$$

DELIMITER ;
