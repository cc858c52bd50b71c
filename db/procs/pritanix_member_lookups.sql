-- Procedures of 004's member look-ups (MemberCommonBLL and Common over 007 MemberCommonDAL), the mail
-- queue's serial number (EMailBll over 007 EmailDAL) and 006's queued automated mails
-- (SendEmail_Mandrill.QueuedEmailStatus_Insert). Parameters declared in the order the code sends them.
DELIMITER $$

DROP PROCEDURE IF EXISTS GetRelatedMembers$$
-- The member's related members (all, or the one asked for), with their names.
CREATE PROCEDURE GetRelatedMembers(IN memberCommonId INT, IN tenantid INT, IN relatedmemberid VARCHAR(20))
BEGIN
  SELECT r.mere_Id, r.mere_MemberId, r.mere_RelatedMemberId, r.mere_RelationName, m.meco_FirstName, m.meco_LastName, m.meco_MobileNo
  FROM gym_memberrelation r JOIN gym_memberCommon m ON m.meco_Commonid = r.mere_RelatedMemberId
  WHERE r.mere_MemberId = memberCommonId AND r.mere_TenantId = tenantid
    AND (IFNULL(relatedmemberid, '') = '' OR r.mere_RelatedMemberId = relatedmemberid)
  ORDER BY r.mere_Id;
END$$

DROP PROCEDURE IF EXISTS AddRelatedMember$$
-- Relates two members: 1, or 0 when they are related already.
CREATE PROCEDURE AddRelatedMember(IN tenantId INT, IN memberID INT, IN relatedmemberid INT, IN relationname VARCHAR(100), IN userId INT)
BEGIN
  DECLARE n INT;
  INSERT INTO gym_memberrelation (mere_TenantId, mere_MemberId, mere_RelatedMemberId, mere_RelationName, mere_CreatedBy, mere_CreatedDate)
  SELECT tenantId, memberID, relatedmemberid, relationname, userId, NOW() FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM gym_memberrelation r WHERE r.mere_MemberId = memberID AND r.mere_RelatedMemberId = relatedmemberid);
  SET n = ROW_COUNT();
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS RemoveRelatedMember$$
-- Removes the relation: the number of relations removed.
CREATE PROCEDURE RemoveRelatedMember(IN tenantId INT, IN memberID INT, IN relatedmemberid INT, IN userId INT)
BEGIN
  DECLARE n INT;
  DELETE FROM gym_memberrelation WHERE mere_TenantId = tenantId AND mere_MemberId = memberID AND mere_RelatedMemberId = relatedmemberid;
  SET n = ROW_COUNT();
  SELECT n;
END$$

DROP PROCEDURE IF EXISTS Proc_CardNo_GET$$
CREATE PROCEDURE Proc_CardNo_GET(IN par_MemberId INT, IN par_TenantId INT)
BEGIN
  SELECT m.meco_CardNo FROM gym_memberCommon m WHERE m.meco_Commonid = par_MemberId AND m.meco_tenantId = par_TenantId;
END$$

DROP PROCEDURE IF EXISTS Proc_CardNo_Update$$
-- Gives the member a new card number: the rows changed.
CREATE PROCEDURE Proc_CardNo_Update(IN par_NewCardNo VARCHAR(50), IN par_OldCardNo VARCHAR(50), IN par_MemberId INT, IN par_TenantId INT,
  IN par_UpdatedBy INT, IN par_CurrentDate DATETIME)
BEGIN
  UPDATE gym_memberCommon m SET m.meco_CardNo = par_NewCardNo, m.meco_UpdatedBy = par_UpdatedBy, m.meco_UpdatedDate = par_CurrentDate
  WHERE m.meco_Commonid = par_MemberId AND m.meco_tenantId = par_TenantId;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS GetMemberWalletBalance$$
CREATE PROCEDURE GetMemberWalletBalance(IN MemberId INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_PrepaidBalance AS WalletBalance FROM gym_memberCommon m WHERE m.meco_Commonid = MemberId;
END$$

DROP PROCEDURE IF EXISTS getmember_regularity$$
-- How regularly the member comes: his granted entries in the last 30 days and his last one.
CREATE PROCEDURE getmember_regularity(IN Tenantid INT, IN Memberid INT)
BEGIN
  SELECT SUM(t.`TimeStamp` >= NOW() - INTERVAL 30 DAY) AS Visits30Days, MAX(t.`TimeStamp`) AS LastVisit
  FROM Ac_MemberTimeStamp t WHERE t.MemberID = Memberid AND t.MemberTenantId = Tenantid AND t.AccessStatus = 1;
END$$

DROP PROCEDURE IF EXISTS check_memberproductinfoId_appointment_withNoAction$$
-- The membership's appointments in the given status.
CREATE PROCEDURE check_memberproductinfoId_appointment_withNoAction(IN memberproductinfoid INT, IN statusid INT)
BEGIN
  SELECT x.ScheduleXref_MemberId, x.StartDate FROM ScheduleXref_Members x
  WHERE x.MemberProductInfoId = memberproductinfoid AND x.StatusId = statusid;
END$$

DROP PROCEDURE IF EXISTS GetMemberlanguage_sp$$
-- The language of a member, or of the member of a bill.
CREATE PROCEDURE GetMemberlanguage_sp(IN BillID INT, IN memberid INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_LanguageId AS memberLanguageId FROM gym_memberCommon m
  WHERE m.meco_Commonid = IFNULL(memberid, (SELECT b.Bill_MemberCommonID FROM gym_billing b WHERE b.Bill_BillingID = BillID));
END$$

DROP PROCEDURE IF EXISTS Gym_Update_MemberCommon_Emailid$$
CREATE PROCEDURE Gym_Update_MemberCommon_Emailid(IN meco_commonid INT, IN meco_emailid VARCHAR(200))
BEGIN
  UPDATE gym_memberCommon m SET m.meco_EmailAddress = meco_emailid WHERE m.meco_Commonid = meco_commonid;
END$$

DROP PROCEDURE IF EXISTS getmobileinstalldetails$$
-- The devices the member installed the mobile app on, latest first.
CREATE PROCEDURE getmobileinstalldetails(IN tenantid INT, IN memberCommonId INT)
BEGIN
  SELECT d.Id, d.device, d.devicemodelno, d.osversion, d.mobileno, d.CreatedDate FROM Member_DeviceDetails d
  WHERE d.memberid = memberCommonId AND d.tenantid = tenantid ORDER BY d.CreatedDate DESC, d.Id DESC;
END$$

DROP PROCEDURE IF EXISTS producttype_getall_active_nonactive$$
-- The product types of the member's memberships, each 'Active' while one of them runs, else 'Inactive'.
CREATE PROCEDURE producttype_getall_active_nonactive(IN memberCommonId INT, IN tenantid INT)
BEGIN
  SELECT t.prty_Id, t.prty_name, IF(MAX(p.Mepi_Status = 1 AND p.Mepi_ExpiryDate >= CURDATE()), 'Active', 'Inactive') AS Status
  FROM gym_memberproductinfo p JOIN gym_producttype t ON t.prty_Id = p.Mepi_ProdType
  WHERE p.Mepi_MemberId = memberCommonId AND p.Mepi_tenantId = tenantid
  GROUP BY t.prty_Id, t.prty_name ORDER BY t.prty_name;
END$$

DROP PROCEDURE IF EXISTS GetMobCountry_Code_ByTenantId$$
-- The dialling code of the club's country.
CREATE PROCEDURE GetMobCountry_Code_ByTenantId(IN p_tenantid INT)
BEGIN
  SELECT c.Coma_Id, c.Coma_Name, c.Coma_StdCode FROM tenant t JOIN CountryMaster c ON c.Coma_Id = t.tent_Country WHERE t.tent_tenantId = p_tenantid;
END$$

DROP PROCEDURE IF EXISTS proc_ElasticSearch_Errorlog$$
-- The member whose search-index entry could not be written, to index again.
CREATE PROCEDURE proc_ElasticSearch_Errorlog(IN MemberId INT)
BEGIN
  INSERT INTO ElasticSearch_ErrorLog (MemberId) VALUES (MemberId);
END$$

DROP PROCEDURE IF EXISTS proc_getDiscountCouponDetails$$
-- The coupon given on the member's bill (or on all his bills), with its code's master.
CREATE PROCEDURE proc_getDiscountCouponDetails(IN p_MemberId INT, IN p_InvoiceId INT)
BEGIN
  SELECT b.Bill_BillingID, b.Bill_CouponCode, c.CouponType, c.Description, c.DiscountType, IFNULL(k.Value, c.Value) AS Value
  FROM gym_billing b JOIN gym_couponcode k ON k.Code = b.Bill_CouponCode JOIN gym_couponmaster c ON c.CouponId = k.CouponId
  WHERE b.Bill_MemberCommonID = p_MemberId AND (p_InvoiceId IS NULL OR b.Bill_BillingID = p_InvoiceId);
END$$

DROP PROCEDURE IF EXISTS proc_GetReceiptDetailsForOriginal$$
-- The receipt (its id comes as meco_commonid) with its bill and member, then what it took in.
CREATE PROCEDURE proc_GetReceiptDetailsForOriginal(IN meco_commonid INT)
BEGIN
  SELECT r.Bire_ReceiptId, r.Bire_ReceiptNo, r.Bire_GeneratedNo, r.Bire_ReceiptDate, r.Bire_TenantId, b.Bill_BillingID, b.Bill_No,
    m.meco_Commonid, m.meco_FirstName, m.meco_LastName
  FROM gym_billingreceipt r JOIN gym_billing b ON b.Bill_BillingID = r.Bire_BillNo JOIN gym_memberCommon m ON m.meco_Commonid = b.Bill_MemberCommonID
  WHERE r.Bire_ReceiptId = meco_commonid;
  SELECT p.Bipy_PaymentId, p.Bipy_PaymentType, p.Bipy_AmountPaid FROM gym_billingreceiptlink l JOIN gym_billingpayment p ON p.Bipy_PaymentId = l.Birl_PaymentId
  WHERE l.Birl_ReceiptId = meco_commonid ORDER BY p.Bipy_PaymentId;
END$$

DROP PROCEDURE IF EXISTS getTenantCurrency$$
CREATE PROCEDURE getTenantCurrency(IN TenantId INT)
BEGIN
  SELECT t.tent_Currency FROM tenant t WHERE t.tent_tenantId = TenantId;
END$$

DROP PROCEDURE IF EXISTS demo_apiproc_getmemberbyid$$
-- A member for the API (v2 member model): home club, address with its city, state and country names,
-- client rep, wallet and the club and time of his last granted entry; 0 for the codes, pincode and rep he has none of.
CREATE PROCEDURE demo_apiproc_getmemberbyid(IN meco_commonid INT, IN meco_tenantid INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_tenantId AS meco_tenantid, m.meco_tenantId AS meco_homeclubtenantid, h.tent_Name AS meco_homeclub,
    m.meco_FirstName AS meco_Firstname, m.meco_MiddleName, m.meco_LastName AS meco_Lastname, m.meco_DateOfBirth, m.meco_Gender, m.meco_MobileNo,
    m.meco_SecondMobileNo, m.meco_EmailAddress AS meco_Emailaddress, m.meco_Status, m.meco_EnrollmentDate, h.tent_Timezone AS tent_timezone,
    m.meco_Balance AS Balance, CONCAT(m.meco_Commonid, m.meco_ImageExtension) AS meco_photo, m.meco_addrFlatno, m.meco_addrResi_building,
    m.meco_addrlandMark, m.meco_addrRoad, m.meco_addressline1, m.meco_addressline2, m.meco_addressline3, m.meco_addrLocatoin AS meco_addrlocatoin,
    IFNULL(m.meco_addrCity, 0) AS meco_addrcity, ci.Cima_CityName AS meco_city, IFNULL(m.meco_addrState, 0) AS meco_addrstate, st.Stma_StateName AS meco_state,
    IFNULL(m.meco_addrCountry, 0) AS meco_addrcountry, co.Coma_Name AS meco_country, IFNULL(m.meco_addrPinCode, 0) AS meco_addrpincode,
    IFNULL(m.meco_HostuserID, 0) AS clientrep_id, u.user_FirstName AS clientrep_firstname, u.user_lastName AS clientrep_lastname, m.meco_nationalIn AS meco_NationalIn,
    h.tent_Currency AS walletcredit_currency, m.meco_PrepaidBalance AS walletcredit_amount,
    (SELECT a.tent_Name FROM Ac_MemberTimeStamp t JOIN tenant a ON a.tent_tenantId = t.TimeStampTenantid
     WHERE t.MemberID = m.meco_Commonid AND t.AccessStatus = 1 ORDER BY t.`TimeStamp` DESC LIMIT 1) AS lastattendedat,
    (SELECT MAX(t.`TimeStamp`) FROM Ac_MemberTimeStamp t WHERE t.MemberID = m.meco_Commonid AND t.AccessStatus = 1) AS lastattendedon
  FROM gym_memberCommon m JOIN tenant h ON h.tent_tenantId = m.meco_tenantId
  LEFT JOIN CityMaster ci ON ci.Cima_CityCode = m.meco_addrCity LEFT JOIN StateMaster st ON st.Stma_StateCode = m.meco_addrState
  LEFT JOIN CountryMaster co ON co.Coma_Id = m.meco_addrCountry LEFT JOIN Users u ON u.UserId = m.meco_HostuserID
  WHERE m.meco_Commonid = meco_commonid AND (meco_tenantid IS NULL OR m.meco_tenantId = meco_tenantid);
END$$

DROP PROCEDURE IF EXISTS proc_QueueSMSList_Mandrill_SrNo_GetByJobId$$
-- The serial number of the mail logged under the job id that the mail API's send answered (its log id).
CREATE PROCEDURE proc_QueueSMSList_Mandrill_SrNo_GetByJobId(IN jobid BIGINT)
BEGIN
  SELECT q.emqu_Id FROM gym_emailqueue q WHERE q.emqu_Id = jobid;
END$$

DROP PROCEDURE IF EXISTS proc_member_Queue_forsending_automated_email$$
-- Queues a template's automated mails (the rows as JSON, one per member with his address, subject and
-- text) for the members in list (ids, comma separated); Flag 1 = to members, else to users.
CREATE PROCEDURE proc_member_Queue_forsending_automated_email(IN list TEXT, IN templateId INT, IN TenantId INT, IN Flag INT, IN tvp_QueueEmail LONGTEXT)
BEGIN
  INSERT INTO gym_emailqueue (emqu_MemberId, emqu_ToEmailId, emqu_Subject, emqu_TemplateText, emqu_TemplateId, emqu_TenantId, emqu_EmailType, emqu_EmailFor,
    emqu_Status, emqu_CreatedDate)
  SELECT j.MemberId, j.EmailId, j.Subject, j.Body, templateId, TenantId, 'automated', IF(Flag = 1, 'member', 'user'), 'queued', NOW()
  FROM JSON_TABLE(tvp_QueueEmail, '$[*]' COLUMNS (MemberId INT PATH '$.MemberId', EmailId VARCHAR(500) PATH '$.EmailId',
    Subject VARCHAR(1000) PATH '$.Subject', Body LONGTEXT PATH '$.Body')) j
  WHERE FIND_IN_SET(j.MemberId, list);
END$$

DELIMITER ;
