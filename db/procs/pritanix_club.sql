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

DELIMITER $$

DROP PROCEDURE IF EXISTS proc_CentuserClubAccess_insert$$
CREATE PROCEDURE proc_CentuserClubAccess_insert(IN userid INT, IN tenantid INT, IN createdby INT)
BEGIN
  INSERT IGNORE INTO centuserclubaccess (cuca_UserId, cuca_TenantId, cuca_CreatedBy, cuca_CreatedDate) VALUES (userid, tenantid, createdby, NOW());
END$$

DROP PROCEDURE IF EXISTS proc_centUserclubaccess_Delete$$
-- Takes away all the user's club access (the page then inserts the clubs it keeps).
CREATE PROCEDURE proc_centUserclubaccess_Delete(IN userid INT)
BEGIN
  DELETE FROM centuserclubaccess WHERE cuca_UserId = userid;
END$$

DROP PROCEDURE IF EXISTS proc_UserClubAccess$$
-- The clubs of the given club's company that the user may work in, of the given club status (any when null).
CREATE PROCEDURE proc_UserClubAccess(IN userid INT, IN status VARCHAR(20), IN tenantid INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_Name, t.tent_Status
  FROM centuserclubaccess a JOIN tenant t ON t.tent_tenantId = a.cuca_TenantId
  WHERE a.cuca_UserId = userid AND (status IS NULL OR t.tent_Status = status)
    AND t.tent_CompanyId = (SELECT c.tent_CompanyId FROM tenant c WHERE c.tent_tenantId = tenantid)
  ORDER BY t.tent_Name, t.tent_tenantId;
END$$

DROP PROCEDURE IF EXISTS proc_getuseraccesstoclub$$
-- The user's access to one club (no row: none).
CREATE PROCEDURE proc_getuseraccesstoclub(IN userid INT, IN tenantid INT)
BEGIN
  SELECT a.cuca_UserId, a.cuca_TenantId FROM centuserclubaccess a WHERE a.cuca_UserId = userid AND a.cuca_TenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS proc_getclubbytenant$$
-- The clubs of the club's company.
CREATE PROCEDURE proc_getclubbytenant(IN tenantid INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_Name FROM tenant t
  WHERE t.tent_CompanyId = (SELECT c.tent_CompanyId FROM tenant c WHERE c.tent_tenantId = tenantid) ORDER BY t.tent_Name, t.tent_tenantId;
END$$

DROP PROCEDURE IF EXISTS proc_centClubInfo_GetByTenant$$
CREATE PROCEDURE proc_centClubInfo_GetByTenant(IN tenantid INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_Name, t.tent_CompanyId, t.tent_emailid, t.tent_phone1, t.tent_Address, t.tent_Status FROM tenant t WHERE t.tent_tenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS Proc_GetCLubName$$
-- The names of the clubs in a comma list of ids.
CREATE PROCEDURE Proc_GetCLubName(IN strClub VARCHAR(4000))
BEGIN
  SELECT t.tent_tenantId, t.tent_Name FROM tenant t WHERE FIND_IN_SET(t.tent_tenantId, REPLACE(strClub, ' ', '')) ORDER BY t.tent_tenantId;
END$$

DROP PROCEDURE IF EXISTS GetTenantIsoCode$$
CREATE PROCEDURE GetTenantIsoCode(IN p_tenantid INT)
BEGIN
  SELECT c.Coma_IsoCode AS iso_code FROM tenant t JOIN CountryMaster c ON c.Coma_Id = t.tent_Country WHERE t.tent_tenantId = p_tenantid;
END$$

DROP PROCEDURE IF EXISTS proc_get_allCenters_byUserid$$
-- The company's clubs the user works in: his own club's and those he has access to.
CREATE PROCEDURE proc_get_allCenters_byUserid(IN p_comp_CompanyID INT, IN p_comp_UserID INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_Name FROM tenant t
  WHERE t.tent_CompanyId = p_comp_CompanyID
    AND (EXISTS (SELECT 1 FROM centuserclubaccess a WHERE a.cuca_UserId = p_comp_UserID AND a.cuca_TenantId = t.tent_tenantId)
         OR EXISTS (SELECT 1 FROM UserAccessTemplate u WHERE u.UserId = p_comp_UserID AND u.TenantId = t.tent_tenantId))
  ORDER BY t.tent_Name, t.tent_tenantId;
END$$

DROP PROCEDURE IF EXISTS proc_getalltenant_bycompanyid$$
-- The company's clubs of a status (any when null) that the user works in.
CREATE PROCEDURE proc_getalltenant_bycompanyid(IN p_companyid INT, IN p_userid INT, IN p_status VARCHAR(20))
BEGIN
  SELECT t.tent_tenantId, t.tent_Name, t.tent_Status FROM tenant t
  WHERE t.tent_CompanyId = p_companyid AND (p_status IS NULL OR t.tent_Status = p_status)
    AND (EXISTS (SELECT 1 FROM centuserclubaccess a WHERE a.cuca_UserId = p_userid AND a.cuca_TenantId = t.tent_tenantId)
         OR EXISTS (SELECT 1 FROM UserAccessTemplate u WHERE u.UserId = p_userid AND u.TenantId = t.tent_tenantId))
  ORDER BY t.tent_Name, t.tent_tenantId;
END$$

DROP PROCEDURE IF EXISTS proc_getalltenant_bytenantid$$
-- As proc_getalltenant_bycompanyid, for the company of the club whose id comes as p_companyid.
CREATE PROCEDURE proc_getalltenant_bytenantid(IN p_companyid INT, IN p_userid INT, IN p_status VARCHAR(20))
BEGIN
  DECLARE company INT DEFAULT (SELECT c.tent_CompanyId FROM tenant c WHERE c.tent_tenantId = p_companyid);
  CALL proc_getalltenant_bycompanyid(company, p_userid, p_status);
END$$

DROP PROCEDURE IF EXISTS demo_apiproc_getcenterslist$$
-- The centre API's list: active clubs by brand, city, state, country and location (each filter unused when null or 0),
-- a page of them sorted by a column of the card.
CREATE PROCEDURE demo_apiproc_getcenterslist(IN brand VARCHAR(200), IN citycode INT, IN statecode INT, IN countrycode INT, IN location VARCHAR(200),
  IN page INT, IN pagesize INT, IN sort VARCHAR(10), IN sortcolumn VARCHAR(50))
BEGIN
  DECLARE skip INT DEFAULT GREATEST(IFNULL(page, 1) - 1, 0) * IFNULL(NULLIF(pagesize, 0), 100000);
  SELECT t.tent_tenantId AS tent_tenantID, t.tent_Name, t.tent_emailid, t.tent_image, t.tent_phone1,
         (SELECT COUNT(*) FROM gym_memberCommon m WHERE m.meco_tenantId = t.tent_tenantId AND m.meco_Status = 'Active') AS tent_livemembers,
         IFNULL(t.tent_minage, 0) AS tent_minage, t.tent_Status, IFNULL(t.tent_brand, 0) AS tent_brand, t.tent_brandname, t.tent_Address,
         IFNULL(t.tent_City, 0) AS tent_city_code, ci.Cima_CityName AS tent_cityname, IFNULL(t.tent_State, 0) AS tent_State, st.Stma_StateName AS tent_statename,
         IFNULL(t.tent_Country, 0) AS tent_Country, co.Coma_Name AS tent_countryname, t.tent_Location, IFNULL(t.tent_branch_pincode, 0) AS tent_branch_pincode
  FROM tenant t
  LEFT JOIN CityMaster ci ON ci.Cima_CityCode = t.tent_City
  LEFT JOIN StateMaster st ON st.Stma_StateCode = t.tent_State
  LEFT JOIN CountryMaster co ON co.Coma_Id = t.tent_Country
  WHERE t.tent_Status = 'Active' AND (IFNULL(brand, '') = '' OR t.tent_brandname = brand) AND (IFNULL(citycode, 0) = 0 OR t.tent_City = citycode)
    AND (IFNULL(statecode, 0) = 0 OR t.tent_State = statecode) AND (IFNULL(countrycode, 0) = 0 OR t.tent_Country = countrycode)
    AND (IFNULL(location, '') = '' OR t.tent_Location = location)
  ORDER BY CASE WHEN sort = 'desc' THEN NULL ELSE CASE sortcolumn WHEN 'name' THEN t.tent_Name WHEN 'location' THEN t.tent_Location ELSE LPAD(t.tent_tenantId, 11, '0') END END,
           CASE WHEN sort = 'desc' THEN CASE sortcolumn WHEN 'name' THEN t.tent_Name WHEN 'location' THEN t.tent_Location ELSE LPAD(t.tent_tenantId, 11, '0') END END DESC
  LIMIT skip, 100000;
END$$

DROP PROCEDURE IF EXISTS demo_apiproc_getcenterbyid$$
CREATE PROCEDURE demo_apiproc_getcenterbyid(IN Tenantid INT)
BEGIN
  SELECT t.tent_tenantId AS tent_tenantID, t.tent_Name, t.tent_emailid, t.tent_image, t.tent_phone1,
         (SELECT COUNT(*) FROM gym_memberCommon m WHERE m.meco_tenantId = t.tent_tenantId AND m.meco_Status = 'Active') AS tent_livemembers,
         IFNULL(t.tent_minage, 0) AS tent_minage, t.tent_Status, IFNULL(t.tent_brand, 0) AS tent_brand, t.tent_brandname, t.tent_Address,
         IFNULL(t.tent_City, 0) AS tent_city_code, ci.Cima_CityName AS tent_cityname, IFNULL(t.tent_State, 0) AS tent_State, st.Stma_StateName AS tent_statename,
         IFNULL(t.tent_Country, 0) AS tent_Country, co.Coma_Name AS tent_countryname, t.tent_Location, IFNULL(t.tent_branch_pincode, 0) AS tent_branch_pincode
  FROM tenant t
  LEFT JOIN CityMaster ci ON ci.Cima_CityCode = t.tent_City
  LEFT JOIN StateMaster st ON st.Stma_StateCode = t.tent_State
  LEFT JOIN CountryMaster co ON co.Coma_Id = t.tent_Country
  WHERE t.tent_tenantId = Tenantid;
END$$

DELIMITER ;

DELIMITER $$

DROP PROCEDURE IF EXISTS proc_users_GetSingle$$
CREATE PROCEDURE proc_users_GetSingle(IN par_User_Userid INT, IN par_user_companyId INT)
BEGIN
  SELECT u.UserId AS user_userId, u.CompanyId AS user_companyId, u.user_FirstName, u.user_lastName, u.User_Logon AS user_logon, u.user_emailid,
         u.user_export_to_excel, u.user_sensitive_export_to_excel, u.User_sensitivedata
  FROM Users u WHERE u.UserId = par_User_Userid AND u.CompanyId = par_user_companyId;
END$$

DROP PROCEDURE IF EXISTS gym_GlobalVariables_GetAllActive$$
-- The club's active parameters (the classes Gym_Global_Variables_Get reads one at a time).
CREATE PROCEDURE gym_GlobalVariables_GetAllActive(IN Prm_Tenantid INT)
BEGIN
  SELECT p.PRM_Id, p.PRM_Class, p.PRM_TEXT, p.PRM_Value AS prm_value, p.prm_Status AS prm_status FROM gym_Parameters p
  WHERE p.PRM_TenantID = Prm_Tenantid AND p.prm_Status = 'Active' ORDER BY p.PRM_Class, p.PRM_Id;
END$$

DROP PROCEDURE IF EXISTS Proc_ChangeCustomerOwner$$
-- Hands the member over from one user (his client rep) to another; returns nothing but the rows changed.
CREATE PROCEDURE Proc_ChangeCustomerOwner(IN userid INT, IN HostUserid INT, IN memberid INT, IN currentdate VARCHAR(30))
BEGIN
  UPDATE gym_memberCommon m SET m.meco_ClientRep = userid WHERE m.meco_Commonid = memberid AND IFNULL(m.meco_ClientRep, HostUserid) = HostUserid;
END$$

DELIMITER ;

DELIMITER $$

DROP PROCEDURE IF EXISTS proc_gym_membercommon_getsingle$$
-- The member's current status.
CREATE PROCEDURE proc_gym_membercommon_getsingle(IN commonid INT, IN tenantid INT)
BEGIN
  SELECT m.meco_Commonid, m.meco_tenantId, m.meco_FirstName, m.meco_LastName, m.meco_Status FROM gym_memberCommon m WHERE m.meco_Commonid = commonid;
END$$

DROP PROCEDURE IF EXISTS Proc_getCountryStateAndCityData$$
-- The masters of the address: countries, the country's states, the state's cities.
CREATE PROCEDURE Proc_getCountryStateAndCityData(IN p_stma_countryCode INT, IN p_cima_stateCode INT)
BEGIN
  SELECT c.Coma_Id, c.Coma_Name FROM CountryMaster c ORDER BY c.Coma_Name;
  SELECT s.Stma_StateCode, s.Stma_StateName FROM StateMaster s WHERE s.Stma_CountryCode = p_stma_countryCode ORDER BY s.Stma_StateName;
  SELECT ci.Cima_CityCode, ci.Cima_CityName FROM CityMaster ci WHERE ci.Cima_StateCode = p_cima_stateCode ORDER BY ci.Cima_CityName;
END$$

DROP PROCEDURE IF EXISTS servicesInterestedIn_GetAll$$
-- The services an enquiry can be interested in: the club's active 'ServicesInterestedIn' parameters.
CREATE PROCEDURE servicesInterestedIn_GetAll(IN tenantid INT)
BEGIN
  SELECT p.PRM_Id, p.PRM_Value, p.PRM_TEXT FROM gym_Parameters p
  WHERE p.PRM_TenantID = tenantid AND p.PRM_Class = 'ServicesInterestedIn' AND p.prm_Status = 'Active' ORDER BY p.PRM_Id;
END$$

DROP PROCEDURE IF EXISTS Proc_GetReqField$$
-- The member form's required fields: the club's active 'RequiredField' parameters.
CREATE PROCEDURE Proc_GetReqField(IN tenantid INT)
BEGIN
  SELECT p.PRM_Value AS FieldName, p.PRM_TEXT AS FieldText FROM gym_Parameters p
  WHERE p.PRM_TenantID = tenantid AND p.PRM_Class = 'RequiredField' AND p.prm_Status = 'Active' ORDER BY p.PRM_Id;
END$$

DROP PROCEDURE IF EXISTS Proc_GlobalParameters_GetAll$$
-- The club's active parameters a page uses (prm_Ed1 names the page; all pages when none is given);
-- 006 sends tenantid and PRM_Class, a comma list of the parameter classes it wants.
CREATE PROCEDURE Proc_GlobalParameters_GetAll(IN p_tenantid INT, IN p_Page_Name VARCHAR(100), IN tenantid INT, IN PRM_Class VARCHAR(2000))
BEGIN
  SELECT p.PRM_Id, p.PRM_Class, p.PRM_Value AS prm_value, p.PRM_TEXT FROM gym_Parameters p
  WHERE p.PRM_TenantID = IFNULL(p_tenantid, tenantid) AND p.prm_Status = 'Active' AND (IFNULL(p_Page_Name, '') = '' OR p.prm_Ed1 = p_Page_Name)
    AND (PRM_Class IS NULL OR FIND_IN_SET(p.PRM_Class, REPLACE(PRM_Class, ' ', ''))) ORDER BY p.PRM_Class, p.PRM_Id;
END$$

DROP PROCEDURE IF EXISTS Proc_MemberCommon_Fields$$
-- The member form's fields and which of them the club requires.
CREATE PROCEDURE Proc_MemberCommon_Fields(IN tenantid INT)
BEGIN
  SELECT c.COLUMN_NAME AS FieldName,
         EXISTS (SELECT 1 FROM gym_Parameters p WHERE p.PRM_TenantID = tenantid AND p.PRM_Class = 'RequiredField' AND p.prm_Status = 'Active'
                 AND p.PRM_Value = c.COLUMN_NAME) AS IsRequired
  FROM information_schema.COLUMNS c WHERE c.TABLE_SCHEMA = DATABASE() AND c.TABLE_NAME = 'gym_memberCommon' ORDER BY c.ORDINAL_POSITION;
END$$

DROP PROCEDURE IF EXISTS gym_get_enquiryVisited_New$$
-- The enquiry's visits (its enquiry history at the club), newest first.
CREATE PROCEDURE gym_get_enquiryVisited_New(IN tenantid INT, IN enquiryid INT)
BEGIN
  SELECT h.enhi_Id, h.enhi_enquiryDate, h.enhi_Source, h.enhi_EnquiryType, h.enhi_Comments, h.enhi_createdBy
  FROM gym_enquiryhistory h WHERE h.enhi_commonId = enquiryid AND h.enhi_tenantId = tenantid ORDER BY h.enhi_enquiryDate DESC, h.enhi_Id DESC;
END$$

DROP PROCEDURE IF EXISTS gym_promised_Insert$$
-- A visit the enquiry promised (the columns of the page's promised-visit row).
CREATE PROCEDURE gym_promised_Insert(IN prom_MemberId INT, IN prom_TenantId INT, IN prom_PromisedDate DATETIME, IN prom_Comments VARCHAR(1000),
  IN prom_CreatedBy VARCHAR(20), IN prom_CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_promised (prom_MemberId, prom_TenantId, prom_PromisedDate, prom_Comments, prom_CreatedBy, prom_CreatedDate)
  VALUES (prom_MemberId, prom_TenantId, prom_PromisedDate, prom_Comments, prom_CreatedBy, prom_CreatedDate);
END$$

DROP PROCEDURE IF EXISTS Gym_MemberCommon_UpdateRepeatEnquiry$$
-- The member enquired again: one more repeat enquiry and its date. Returns the count so far.
CREATE PROCEDURE Gym_MemberCommon_UpdateRepeatEnquiry(IN meco_commonid INT, IN meco_EnquiryDate DATETIME)
BEGIN
  UPDATE gym_memberCommon m SET m.meco_RepeatEnquiryCount = m.meco_RepeatEnquiryCount + 1, m.meco_LastEnquiryDate = meco_EnquiryDate
  WHERE m.meco_Commonid = meco_commonid;
  SELECT m.meco_RepeatEnquiryCount FROM gym_memberCommon m WHERE m.meco_Commonid = meco_commonid;
END$$

DROP PROCEDURE IF EXISTS getMemberSurvey_forMemberSummary$$
-- The answers of one filled form of the member, in the form's order.
CREATE PROCEDURE getMemberSurvey_forMemberSummary(IN memberCommonId INT, IN guid VARCHAR(100))
BEGIN
  SELECT s.SURVEY_NM, q.QUESTION_VALUE, IFNULL(NULLIF(r.QR_AnswerName, ''), r.QR_Text) AS Answer
  FROM gym_QUESTION_RESPONSE r
  JOIN gym_SURVEY s ON s.SURVEY_ID = r.QR_SURVEY_ID
  JOIN gym_QUESTION q ON q.QUESTION_ID = r.QR_QUESTION_ID
  WHERE r.QR_MBR_ID = memberCommonId AND r.QR_GUIID = guid ORDER BY q.QUESTION_ORDER, r.QR_ID;
END$$

DROP PROCEDURE IF EXISTS gym_getMemberPackageDetails_All$$
-- The member's memberships at the club with their products, newest first.
CREATE PROCEDURE gym_getMemberPackageDetails_All(IN memberCommonId INT, IN tenantid INT)
BEGIN
  SELECT m.Mepi_MemberProductInfoId, m.Mepi_ProductID, p.prod_name, m.Mepi_packageId, m.Mepi_ActivationDate, m.Mepi_ExpiryDate,
         m.Mepi_ActualAmount, m.Mepi_BalanceAmount, m.Mepi_Status
  FROM gym_memberproductinfo m LEFT JOIN gym_product p ON p.prod_Id = m.Mepi_ProductID
  WHERE m.Mepi_MemberId = memberCommonId AND m.Mepi_tenantId = tenantid ORDER BY m.Mepi_ActivationDate DESC, m.Mepi_MemberProductInfoId DESC;
END$$

DROP PROCEDURE IF EXISTS gettotalpaymentforonemember$$
-- All the member has paid on his bills at the club.
CREATE PROCEDURE gettotalpaymentforonemember(IN tenantid INT, IN memberCommonId INT)
BEGIN
  SELECT IFNULL(SUM(p.Bipy_AmountPaid), 0) AS TotalPayment
  FROM gym_billingpayment p JOIN gym_billing b ON b.Bill_BillingID = p.Bipy_BillNo
  WHERE b.Bill_MemberCommonID = memberCommonId AND b.Bill_TenantId = tenantid;
END$$

DROP PROCEDURE IF EXISTS par_question_getsingle$$
CREATE PROCEDURE par_question_getsingle(IN tenantid INT, IN status INT)
BEGIN
  SELECT q.parq_QuestionId, q.parq_Question, q.parq_Order FROM par_question q WHERE q.parq_TenantId = tenantid AND q.parq_Status = status
  ORDER BY q.parq_Order, q.parq_QuestionId;
END$$

DROP PROCEDURE IF EXISTS par_response_getsingle$$
CREATE PROCEDURE par_response_getsingle(IN memberCommonId INT, IN tenantid INT)
BEGIN
  SELECT q.parq_QuestionId, q.parq_Question, r.parr_Answer, r.parr_Comments
  FROM par_response r JOIN par_question q ON q.parq_QuestionId = r.parr_QuestionId
  WHERE r.parr_MemberId = memberCommonId AND r.parr_TenantId = tenantid ORDER BY q.parq_Order, q.parq_QuestionId;
END$$

DROP PROCEDURE IF EXISTS par_attachment_getsingle$$
CREATE PROCEDURE par_attachment_getsingle(IN memberCommonId INT, IN tenantid INT)
BEGIN
  SELECT a.para_Id, a.para_FileName, a.para_FilePath FROM par_attachment a WHERE a.para_MemberId = memberCommonId AND a.para_TenantId = tenantid ORDER BY a.para_Id;
END$$

DROP PROCEDURE IF EXISTS Proc_update_parq$$
-- The member's PAR-Q answers (JSON rows {parq_QuestionId, parr_Answer, parr_Comments}) replace his earlier ones. Returns the answers kept.
CREATE PROCEDURE Proc_update_parq(IN p_jsonparqdata LONGTEXT, IN p_memberid INT, IN p_tenantid INT)
BEGIN
  DELETE FROM par_response WHERE parr_MemberId = p_memberid AND parr_TenantId = p_tenantid;
  INSERT INTO par_response (parr_MemberId, parr_TenantId, parr_QuestionId, parr_Answer, parr_Comments)
  SELECT p_memberid, p_tenantid, j.q, j.a, j.c
  FROM JSON_TABLE(p_jsonparqdata, '$[*]' COLUMNS (q INT PATH '$.parq_QuestionId', a VARCHAR(20) PATH '$.parr_Answer', c VARCHAR(1000) PATH '$.parr_Comments')) j;
  SELECT ROW_COUNT();
END$$

DROP PROCEDURE IF EXISTS Proc_update_attachment_parq$$
-- Documents attached to the member's PAR-Q (JSON rows {para_FileName, para_FilePath}). Returns the rows added.
CREATE PROCEDURE Proc_update_attachment_parq(IN p_jsonattachmentparqdata LONGTEXT, IN p_memberid INT, IN p_tenantid INT)
BEGIN
  INSERT INTO par_attachment (para_MemberId, para_TenantId, para_FileName, para_FilePath)
  SELECT p_memberid, p_tenantid, j.f, j.p
  FROM JSON_TABLE(p_jsonattachmentparqdata, '$[*]' COLUMNS (f VARCHAR(500) PATH '$.para_FileName', p VARCHAR(1000) PATH '$.para_FilePath')) j;
  SELECT ROW_COUNT();
END$$

DELIMITER ;
