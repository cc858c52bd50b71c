-- Procedures of 004's access control, clubs, centres and tenants, and member reads (PRITANIX through NORROFEN).
DELIMITER $$

DROP PROCEDURE IF EXISTS Ac_memberEnrollment_ClearTemplateNew$$
-- Clears the member's templates in the given authorisation groups of the company's clubs (a JSON array of
-- {"AuthGroupid": n}); a new event id sends the change down to the kiosks. Returns the enrolments cleared.
CREATE PROCEDURE Ac_memberEnrollment_ClearTemplateNew(IN MemberId INT, IN UpdatedBy INT, IN CurrentDate DATETIME, IN AuthGroupid LONGTEXT, IN companyId INT)
BEGIN
  UPDATE Ac_MemberEnrollment e
  SET e.Template = NULL, e.Template2 = NULL, e.Template3 = NULL, e.updatedby = UpdatedBy, e.updateddate = CurrentDate,
      e.EventId = NEXTVAL(ac_eventid_seq)
  WHERE e.MemberId = MemberId
    AND e.AuthGroupid IN (SELECT j.id FROM JSON_TABLE(AuthGroupid, '$[*]' COLUMNS (id INT PATH '$.AuthGroupid')) j)
    AND e.Tenantid IN (SELECT t.tent_tenantId FROM tenant t WHERE t.tent_CompanyId = companyId);
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS ClearTemplateHistory_Insert$$
CREATE PROCEDURE ClearTemplateHistory_Insert(IN MemberId INT, IN TemplateClearedby_Id INT, IN TenantId INT, IN CreatedDate DATETIME,
  IN Comment VARCHAR(1000), IN TemplateClearby_Name VARCHAR(200))
BEGIN
  INSERT INTO ClearTemplateHistory (MemberId, TemplateClearedby_Id, TenantId, CreatedDate, Comment, TemplateClearby_Name)
  VALUES (MemberId, TemplateClearedby_Id, TenantId, CreatedDate, Comment, TemplateClearby_Name);
  SELECT LAST_INSERT_ID();
END$$

DROP PROCEDURE IF EXISTS Proc_GetEmailIds_ClearTemplateNotification$$
-- Where the notice of a template clear goes: the club's e-mail address.
CREATE PROCEDURE Proc_GetEmailIds_ClearTemplateNotification(IN tenantId INT)
BEGIN
  SELECT t.tent_emailid AS EmailId FROM tenant t WHERE t.tent_tenantId = tenantId AND IFNULL(t.tent_emailid, '') <> '';
END$$

DROP PROCEDURE IF EXISTS user_clearTemplate$$
-- Clears a staff user's templates at a club.
CREATE PROCEDURE user_clearTemplate(IN tenantid INT, IN memberid INT)
BEGIN
  UPDATE Ac_Users u SET u.Template = NULL, u.Template2 = NULL, u.Template3 = NULL, u.TemplateClearedDate = NOW(), u.EventId = NEXTVAL(ac_eventid_seq)
  WHERE u.TenantId = tenantid AND u.UserId = memberid;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS GetMemberTemplatesTypes$$
-- Which templates the member has enrolled, per club and authorisation group.
CREATE PROCEDURE GetMemberTemplatesTypes(IN TenantId INT, IN MemberId INT)
BEGIN
  SELECT e.Tenantid, e.AuthGroupid, e.Template IS NOT NULL AS Template, e.Template2 IS NOT NULL AS Template2,
         e.Template3 IS NOT NULL AS Template3, e.cardnumber
  FROM Ac_MemberEnrollment e WHERE e.MemberId = MemberId AND (e.Tenantid = TenantId OR e.RegistrationToTenantid = TenantId);
END$$

DROP PROCEDURE IF EXISTS getAuthGroupDetails$$
-- The authorisation groups of the company's clubs, with whether the member is enrolled in each.
CREATE PROCEDURE getAuthGroupDetails(IN memberId INT, IN tenantId INT, IN companyId INT)
BEGIN
  SELECT c.AuthGroupId, MAX(c.AuthGroupName) AS AuthGroupName, MAX(c.TenantId = tenantId) AS IsOwnClub,
         EXISTS (SELECT 1 FROM Ac_MemberEnrollment e WHERE e.MemberId = memberId AND e.AuthGroupid = c.AuthGroupId) AS IsEnrolled
  FROM Ac_AuthMachineTenantConfig c JOIN tenant t ON t.tent_tenantId = c.TenantId
  WHERE t.tent_CompanyId = companyId AND c.AuthGroupId IS NOT NULL
  GROUP BY c.AuthGroupId ORDER BY c.AuthGroupId;
END$$

DROP PROCEDURE IF EXISTS checkkeyfobavailability$$
-- A key fob in the club's stock (an inward 'Key fobs' row whose comments hold the fob number) that no member holds.
CREATE PROCEDURE checkkeyfobavailability(IN tenantid INT, IN keyfob VARCHAR(100))
BEGIN
  SELECT i.StockId AS stockid, i.StockName, i.comments AS keyfobno
  FROM Stock_Record_Details i
  WHERE i.CenterId = tenantid AND i.RecordType = 'Inward' AND i.StockName = 'Key fobs' AND i.comments = keyfob
    AND NOT EXISTS (SELECT 1 FROM Stock_Record_Details o WHERE o.CenterId = tenantid AND o.RecordType = 'Outward'
                    AND o.StockName = 'Key fobs' AND o.comments = keyfob AND o.StockStatus = 1)
  LIMIT 1;
END$$

DROP PROCEDURE IF EXISTS checkkeyfobexistformember$$
-- The key fobs the member holds at the club.
CREATE PROCEDURE checkkeyfobexistformember(IN tenantid INT, IN memberid INT)
BEGIN
  SELECT o.StockId AS stockid, o.comments AS keyfobno FROM Stock_Record_Details o
  WHERE o.CenterId = tenantid AND o.MemberId = memberid AND o.RecordType = 'Outward' AND o.StockName = 'Key fobs' AND o.StockStatus = 1;
END$$

DROP PROCEDURE IF EXISTS checkoutward_keyfob$$
CREATE PROCEDURE checkoutward_keyfob(IN tenantid INT, IN memberid INT)
BEGIN
  CALL checkkeyfobexistformember(tenantid, memberid);
END$$

DROP PROCEDURE IF EXISTS stockreturn_insert$$
-- Stock taken back from members (JSON rows of AccessControlBLL.GetmemberDetails); returns the rows written.
CREATE PROCEDURE stockreturn_insert(IN tvpMemberStockDetails LONGTEXT)
BEGIN
  INSERT INTO Stock_Record_Details (MemberId, CenterId, RecordType, GroupRecord, MemberProductInfoId, StockId, StockName, StockStatus, AssignedStock,
    GivenStock, ReturnStock, CreatedBy, CreatedByName, CreatedDate, MemberRecordType, LotNo, GroupId, comments)
  SELECT j.MemberId, j.CenterId, j.RecordType, j.GroupRecord, j.MemberProductInfoId, j.StockId,
    (SELECT MAX(s.StockName) FROM Stock_Record_Details s WHERE s.StockId = j.StockId), IF(j.StockStatus = 'true', 1, 0), j.AssignedStock,
    j.GivenStock, j.ReturnStock, j.CreatedBy, j.CreatedByName, REPLACE(LEFT(j.CreatedDate, 19), 'T', ' '), j.MemberRecordType, j.lotno, j.GroupId,
    CONCAT_WS(': ', j.RecordTypeCategory, NULLIF(j.RecordTypeReason, ''))
  FROM JSON_TABLE(tvpMemberStockDetails, '$[*]' COLUMNS (
    MemberId INT PATH '$.MemberId', CenterId INT PATH '$.CenterId', RecordType VARCHAR(20) PATH '$.RecordType', GroupRecord VARCHAR(50) PATH '$.GroupRecord',
    MemberProductInfoId INT PATH '$.MemberProductInfoId', StockId INT PATH '$.StockId', StockStatus VARCHAR(10) PATH '$.StockStatus',
    AssignedStock DECIMAL(18,2) PATH '$.AssignedStock', GivenStock DECIMAL(18,2) PATH '$.GivenStock', ReturnStock DECIMAL(18,2) PATH '$.ReturnStock',
    RecordTypeCategory VARCHAR(100) PATH '$.RecordTypeCategory', RecordTypeReason VARCHAR(200) PATH '$.RecordTypeReason',
    CreatedBy INT PATH '$.CreatedBy', CreatedByName VARCHAR(200) PATH '$.CreatedByName', CreatedDate VARCHAR(40) PATH '$.CreatedDate',
    MemberRecordType VARCHAR(50) PATH '$.MemberRecordType', lotno VARCHAR(50) PATH '$.lotno', GroupId INT PATH '$.GroupID')) j;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Update_Stock_Record_Details$$
-- The member's key fob is back: its outward row no longer counts as held.
CREATE PROCEDURE Update_Stock_Record_Details(IN tenantid INT, IN memberid INT, IN keyfobno VARCHAR(100))
BEGIN
  UPDATE Stock_Record_Details o SET o.StockStatus = 0
  WHERE o.CenterId = tenantid AND o.MemberId = memberid AND o.RecordType = 'Outward' AND o.StockName = 'Key fobs' AND o.comments = keyfobno;
  SELECT ROW_COUNT();
END$$

DELIMITER ;
