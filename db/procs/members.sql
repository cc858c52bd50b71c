-- Procedures of 006's MemberCommonBLL (member records of the back office), through 009's and 007's
-- MemberCommonDAL. Parameters carry the names the code gives them; columns are read through table aliases.

-- The member's record for the member page: every column of the member, the names and flags the page
-- reads beside them, and the language and edit right of the user who opens it; the web purchase page
-- reads the check-list fields, the photo's file and the age under its own names.
DROP PROCEDURE IF EXISTS memberCommon_GetAll;
DELIMITER $$
CREATE PROCEDURE memberCommon_GetAll(IN p_memberCommonId INT, IN p_tenantid INT, IN p_userid VARCHAR(20))
BEGIN
  SELECT m.*,
    m.meco_FirstName AS FirstName, m.meco_LastName AS Lastname, m.meco_Type AS Type,
    TRIM(CONCAT(IFNULL(r.meco_FirstName, ''), ' ', IFNULL(r.meco_LastName, ''))) AS Referedby,
    -- The member's type may change while nothing has been bought.
    IF(EXISTS (SELECT 1 FROM gym_memberproductinfo p WHERE p.Mepi_MemberId = m.meco_Commonid), 0, 1) AS Changable,
    m.meco_FollowupReq AS FollowupReq,
    IFNULL((SELECT a.Canthisusereditclientprofilepage FROM UserAccessTemplate a
            WHERE a.UserId = p_userid AND a.TenantId = p_tenantid), 0) AS CanEditRec,
    (SELECT u.UserLanguage FROM Users u WHERE u.UserId = p_userid) AS UserLanguage,
    m.meco_workshop_intrestedIn AS chklstServicesInterestedIn, m.meco_personalInterest AS chklstPersonalInterest,
    m.meco_marketingPreferences AS chkLstMarketingPreferences, m.meco_PreferredWorkOuttime AS chkPWT,
    CONCAT(m.meco_Commonid, IFNULL(m.meco_ImageExtension, '')) AS FileUpload, TIMESTAMPDIFF(YEAR, m.meco_DateOfBirth, CURDATE()) AS meco_Age
  FROM gym_memberCommon m
  LEFT JOIN gym_memberCommon r ON r.meco_Commonid = m.meco_ReferredBy
  WHERE m.meco_Commonid = p_memberCommonId AND m.meco_tenantId = p_tenantid;
END$$
DELIMITER ;

-- Saves the member's profile as the member page sends it; returns the member's id, or nothing when
-- the member is not the tenant's.
DROP PROCEDURE IF EXISTS UpdateMemberCommon;
DELIMITER $$
CREATE PROCEDURE UpdateMemberCommon(
  IN meco_Commonid INT, IN meco_tenantid INT, IN meco_Lastname VARCHAR(100), IN meco_Firstname VARCHAR(100),
  IN meco_MiddleName VARCHAR(100), IN meco_EnrollmentDate DATETIME, IN meco_DateOfBirth DATE, IN meco_Gender VARCHAR(20),
  IN meco_Anniversary DATETIME, IN meco_SpouseName VARCHAR(100), IN meco_OfficeTelno VARCHAR(50), IN meco_HomeNo VARCHAR(50),
  IN meco_MobileNo VARCHAR(50), IN meco_Fax VARCHAR(50), IN meco_Source VARCHAR(100), IN meco_addressline1 VARCHAR(500),
  IN meco_addressline2 VARCHAR(500), IN meco_addressline3 VARCHAR(500), IN meco_Emailaddress VARCHAR(200),
  IN meco_addrLocatoin VARCHAR(200), IN meco_addrCountry INT, IN meco_addrCity VARCHAR(100), IN meco_addrState INT,
  IN meco_addrPinCode VARCHAR(20), IN meco_Type VARCHAR(50), IN meco_NameofOrg VARCHAR(200), IN meco_Designation VARCHAR(100),
  IN meco_Salary VARCHAR(50), IN meco_Occuption VARCHAR(100), IN meco_FitnessGoal VARCHAR(200), IN meco_bloodgroup VARCHAR(20),
  IN meco_Height VARCHAR(20), IN meco_weight VARCHAR(20), IN meco_PreferredWorkOuttime VARCHAR(100), IN meco_HostuserID VARCHAR(20),
  IN meco_EnquiryType VARCHAR(100), IN meco_UpdatedBy VARCHAR(20), IN meco_UpdatedDate DATETIME, IN meco_OfficeSTDCode VARCHAR(10),
  IN meco_HomeSTDCode VARCHAR(10), IN meco_FaxSTDCode VARCHAR(10), IN meco_OfficeCountryCode VARCHAR(10),
  IN meco_HomeCountryCode VARCHAR(10), IN meco_FaxCountryCode VARCHAR(10), IN meco_MobileCountryCode VARCHAR(10),
  IN meco_preferred_course VARCHAR(100), IN meco_preferred_language VARCHAR(100), IN meco_preferred_timingsFirst VARCHAR(100),
  IN meco_preferred_timingsScnd VARCHAR(100), IN meco_workshop_intrestedIn VARCHAR(200), IN meco_InterestedInJobWithUs SMALLINT,
  IN meco_hostelAccommodation SMALLINT, IN meco_productInterestedIn VARCHAR(200), IN meco_SecondMobileCountryCode VARCHAR(10),
  IN meco_SecondMobileNo VARCHAR(50), IN meco_SecondLandLineCountryCode VARCHAR(10), IN meco_SecondLandLineSTDCode VARCHAR(10),
  IN meco_SecondLandlineNo VARCHAR(50), IN meco_EmergencyContactNo VARCHAR(50), IN meco_EmergencyContactPerson VARCHAR(100),
  IN meco_facebookId VARCHAR(100), IN meco_twitterId VARCHAR(100), IN meco_orkutId VARCHAR(100), IN meco_linkedinId VARCHAR(100),
  IN meco_medicalAlert VARCHAR(500), IN meco_personalInterest VARCHAR(200), IN meco_nationalIn VARCHAR(100),
  IN meco_Nationality VARCHAR(100), IN meco_ReferredBy INT, IN meco_accesscardissued SMALLINT, IN meco_accesscardissuedate DATETIME,
  IN meco_ethnicity VARCHAR(100), IN meco_generalInfo VARCHAR(1000), IN meco_personalizeMessage VARCHAR(1000),
  IN meco_marketingPreferences VARCHAR(200), IN meco_paybackno VARCHAR(50), IN meco_clientlanguage INT,
  IN meco_maritalstatus VARCHAR(50), IN meco_clienttype VARCHAR(100), IN meco_IDType VARCHAR(100), IN meco_bldngName VARCHAR(200),
  IN isCorporate TINYINT, IN meco_taxnumber VARCHAR(50))
BEGIN
  UPDATE gym_memberCommon m SET m.meco_LastName = meco_Lastname, m.meco_FirstName = meco_Firstname,
    m.meco_MiddleName = meco_MiddleName, m.meco_EnrollmentDate = meco_EnrollmentDate, m.meco_DateOfBirth = meco_DateOfBirth,
    m.meco_Gender = meco_Gender, m.meco_Anniversary = meco_Anniversary, m.meco_SpouseName = meco_SpouseName,
    m.meco_OfficeTelno = meco_OfficeTelno, m.meco_HomeNo = meco_HomeNo, m.meco_MobileNo = meco_MobileNo, m.meco_Fax = meco_Fax,
    m.meco_Source = meco_Source, m.meco_addressline1 = meco_addressline1, m.meco_addressline2 = meco_addressline2,
    m.meco_addressline3 = meco_addressline3, m.meco_EmailAddress = meco_Emailaddress, m.meco_addrLocatoin = meco_addrLocatoin,
    m.meco_addrCountry = meco_addrCountry, m.meco_addrCity = meco_addrCity, m.meco_addrState = meco_addrState,
    m.meco_addrPinCode = meco_addrPinCode, m.meco_Type = meco_Type, m.meco_NameofOrg = meco_NameofOrg,
    m.meco_Designation = meco_Designation, m.meco_Salary = meco_Salary, m.meco_Occuption = meco_Occuption,
    m.meco_FitnessGoal = meco_FitnessGoal, m.meco_bloodgroup = meco_bloodgroup, m.meco_Height = meco_Height,
    m.meco_weight = meco_weight, m.meco_PreferredWorkOuttime = meco_PreferredWorkOuttime, m.meco_HostuserID = meco_HostuserID,
    m.meco_EnquiryType = meco_EnquiryType, m.meco_UpdatedBy = meco_UpdatedBy, m.meco_UpdatedDate = meco_UpdatedDate,
    m.meco_OfficeSTDCode = meco_OfficeSTDCode, m.meco_HomeSTDCode = meco_HomeSTDCode, m.meco_FaxSTDCode = meco_FaxSTDCode,
    m.meco_OfficeCountryCode = meco_OfficeCountryCode, m.meco_HomeCountryCode = meco_HomeCountryCode,
    m.meco_FaxCountryCode = meco_FaxCountryCode, m.meco_MobileCountryCode = meco_MobileCountryCode,
    m.meco_preferred_course = meco_preferred_course, m.meco_preferred_language = meco_preferred_language,
    m.meco_preferred_timingsFirst = meco_preferred_timingsFirst, m.meco_preferred_timingsScnd = meco_preferred_timingsScnd,
    m.meco_workshop_intrestedIn = meco_workshop_intrestedIn, m.meco_InterestedInJobWithUs = meco_InterestedInJobWithUs,
    m.meco_hostelAccommodation = meco_hostelAccommodation, m.meco_productInterestedIn = meco_productInterestedIn,
    m.meco_SecondMobileCountryCode = meco_SecondMobileCountryCode, m.meco_SecondMobileNo = meco_SecondMobileNo,
    m.meco_SecondLandLineCountryCode = meco_SecondLandLineCountryCode, m.meco_SecondLandLineSTDCode = meco_SecondLandLineSTDCode,
    m.meco_SecondLandlineNo = meco_SecondLandlineNo, m.meco_EmergencyContactNo = meco_EmergencyContactNo,
    m.meco_EmergencyContactPerson = meco_EmergencyContactPerson, m.meco_facebookId = meco_facebookId,
    m.meco_twitterId = meco_twitterId, m.meco_orkutId = meco_orkutId, m.meco_linkedinId = meco_linkedinId,
    m.meco_medicalAlert = meco_medicalAlert, m.meco_personalInterest = meco_personalInterest, m.meco_nationalIn = meco_nationalIn,
    m.meco_Nationality = meco_Nationality, m.meco_ReferredBy = meco_ReferredBy, m.meco_accesscardissued = meco_accesscardissued,
    m.meco_accesscardissuedate = meco_accesscardissuedate, m.meco_ethnicity = meco_ethnicity, m.meco_generalInfo = meco_generalInfo,
    m.meco_personalizeMessage = meco_personalizeMessage, m.meco_marketingPreferences = meco_marketingPreferences,
    m.meco_paybackno = meco_paybackno, m.meco_clientlanguage = meco_clientlanguage, m.meco_maritalstatus = meco_maritalstatus,
    m.meco_clienttype = meco_clienttype, m.meco_IDType = meco_IDType, m.meco_bldngName = meco_bldngName,
    m.meco_isCorporate = isCorporate, m.meco_taxnumber = meco_taxnumber
  WHERE m.meco_Commonid = meco_Commonid AND m.meco_tenantId = meco_tenantid;
  SELECT m.meco_Commonid FROM gym_memberCommon m WHERE m.meco_Commonid = meco_Commonid AND m.meco_tenantId = meco_tenantid;
END$$
DELIMITER ;

-- Another member of the tenant (not MemberId) who holds this mobile number.
DROP PROCEDURE IF EXISTS CheckDuplicateMobileNoNew;
DELIMITER $$
CREATE PROCEDURE CheckDuplicateMobileNoNew(IN tenantid INT, IN MobileNo VARCHAR(50), IN MemberId VARCHAR(20))
BEGIN
  SELECT m.meco_Commonid, m.meco_FirstName, m.meco_LastName, m.meco_MobileNo FROM gym_memberCommon m
  WHERE m.meco_tenantId = tenantid AND m.meco_MobileNo = MobileNo AND m.meco_Commonid <> MemberId;
END$$
DELIMITER ;

-- A photo uploaded for a member, which becomes his photo; returns its id.
DROP PROCEDURE IF EXISTS Member_Images_Insert;
DELIMITER $$
CREATE PROCEDURE Member_Images_Insert(IN MemberId INT, IN ImageExtension VARCHAR(20), IN UploadedBy VARCHAR(20),
  IN TenantId INT, IN CurrentDate DATETIME)
BEGIN
  INSERT INTO Member_Images (MemberId, ImageExtension, UploadedBy, TenantId, UploadedDate)
  VALUES (MemberId, ImageExtension, UploadedBy, TenantId, CurrentDate);
  SET @newimage = LAST_INSERT_ID();
  UPDATE gym_memberCommon m SET m.meco_ImageExtension = ImageExtension
  WHERE m.meco_Commonid = MemberId AND m.meco_tenantId = TenantId;
  SELECT @newimage;
END$$
DELIMITER ;

-- The member's details for the member page: his record and his age on the day the page is opened.
DROP PROCEDURE IF EXISTS gym_membercommon_get;
DELIMITER $$
CREATE PROCEDURE gym_membercommon_get(IN p_memberCommonId INT, IN p_tenantid INT, IN p_CurrentDate DATETIME)
BEGIN
  SELECT m.*, TIMESTAMPDIFF(YEAR, m.meco_DateOfBirth, p_CurrentDate) AS meco_Age
  FROM gym_memberCommon m
  WHERE m.meco_Commonid = p_memberCommonId AND m.meco_tenantId = p_tenantid;
END$$
DELIMITER ;

-- A new enquiry (a client's first record) as the enquiry form sends it, with its first follow-up when one
-- is given; returns the new member's id.
DROP PROCEDURE IF EXISTS InsertMemberCommon;
DELIMITER $$
CREATE PROCEDURE InsertMemberCommon(
  IN meco_tenantid INT, IN meco_Lastname VARCHAR(100), IN meco_Firstname VARCHAR(100), IN meco_MiddleName VARCHAR(100),
  IN meco_EnrollmentDate DATETIME, IN meco_DateOfBirth DATE, IN meco_Gender VARCHAR(20), IN meco_Anniversary DATETIME,
  IN meco_SpouseName VARCHAR(100), IN meco_EnquiryDate DATETIME, IN meco_OfficeTelno VARCHAR(50), IN meco_HomeNo VARCHAR(50),
  IN meco_MobileNo VARCHAR(50), IN meco_Fax VARCHAR(50), IN meco_Source VARCHAR(100), IN meco_Addressline1 VARCHAR(500),
  IN meco_addressline2 VARCHAR(500), IN meco_addressline3 VARCHAR(500), IN meco_Emailaddress VARCHAR(200),
  IN meco_addrLocatoin VARCHAR(200), IN meco_addrCountry INT, IN meco_addrCity VARCHAR(100), IN meco_addrState INT,
  IN meco_addrPinCode VARCHAR(20), IN meco_Type VARCHAR(50), IN meco_NameofOrg VARCHAR(200), IN meco_Designation VARCHAR(100),
  IN meco_Salary VARCHAR(50), IN meco_Occuption VARCHAR(100), IN meco_FitnessGoal VARCHAR(200), IN meco_bloodgroup VARCHAR(20),
  IN meco_Height VARCHAR(20), IN meco_weight VARCHAR(20), IN meco_PreferredWorkOuttime VARCHAR(100), IN meco_Promised VARCHAR(200),
  IN meco_HostuserID VARCHAR(20), IN meco_deleted VARCHAR(10), IN meco_Status VARCHAR(50), IN meco_MembershipType INT,
  IN meco_EnquiryType VARCHAR(100), IN meco_CreatedBy VARCHAR(20), IN meco_CreatedDate DATETIME, IN meco_OfficeSTDCode VARCHAR(10),
  IN meco_HomeSTDCode VARCHAR(10), IN meco_FaxSTDCode VARCHAR(10), IN meco_OfficeCountryCode VARCHAR(10),
  IN meco_HomeCountryCode VARCHAR(10), IN meco_FaxCountryCode VARCHAR(10), IN meco_MobileCountryCode VARCHAR(10),
  IN meco_Preferred_Course VARCHAR(100), IN meco_PreferredLanguages VARCHAR(100), IN meco_preferred_timingsFirst VARCHAR(100),
  IN meco_preferred_timingsScnd VARCHAR(100), IN meco_workshop_intrestedIn VARCHAR(200), IN meco_InterestedInJobWithUs SMALLINT,
  IN meco_hostelAccommodation SMALLINT, IN meco_productInterestedIn VARCHAR(200), IN meco_SecondMobileCountryCode VARCHAR(10),
  IN meco_SecondMobileNo VARCHAR(50), IN meco_SecondLandLineCountryCode VARCHAR(10), IN meco_SecondLandLineSTDCode VARCHAR(10),
  IN meco_SecondLandlineNo VARCHAR(50), IN meco_EmergencyContactNo VARCHAR(50), IN meco_EmergencyContactPerson VARCHAR(100),
  IN meco_club INT, IN meco_facebookId VARCHAR(100), IN meco_twitterId VARCHAR(100), IN meco_orkutId VARCHAR(100),
  IN meco_linkedinId VARCHAR(100), IN meco_medicalAlert VARCHAR(500), IN meco_personalinterest VARCHAR(200),
  IN meco_NationalIn VARCHAR(100), IN meco_Nationality VARCHAR(100), IN meco_ReferredBy INT, IN meco_accesscardissued SMALLINT,
  IN meco_accesscardissuedate DATETIME, IN meco_ethnicity VARCHAR(100), IN meco_generalInfo VARCHAR(1000),
  IN meco_personalizeMessage VARCHAR(1000), IN meco_marketingPreferences VARCHAR(200), IN membertype VARCHAR(50),
  IN exportedfrom VARCHAR(100), IN followuptype VARCHAR(100), IN followupstatus VARCHAR(50), IN callresponse VARCHAR(200),
  IN callcomments VARCHAR(1000), IN callconvertibility VARCHAR(100), IN followupdate DATETIME, IN nextfollowupdate DATETIME,
  IN recordstatus VARCHAR(50), IN expecteddate DATETIME, IN expectedamt INT, IN Clubid INT, IN FollowupReq TINYINT,
  IN meco_PaybackNo VARCHAR(50), IN contactype VARCHAR(50), IN meco_clientlanguage INT, IN AssignTo VARCHAR(20),
  IN meco_maritalstatus VARCHAR(50), IN meco_clienttype VARCHAR(100), IN meco_IDType VARCHAR(100), IN isCorporate TINYINT,
  IN meco_taxnumber VARCHAR(50), IN meco_bldngName VARCHAR(200))
BEGIN
  INSERT INTO gym_memberCommon (meco_tenantId, meco_LastName, meco_FirstName, meco_MiddleName, meco_EnrollmentDate,
    meco_DateOfBirth, meco_Gender, meco_Anniversary, meco_SpouseName, meco_enquiryDate, meco_OfficeTelno, meco_HomeNo,
    meco_MobileNo, meco_Fax, meco_Source, meco_addressline1, meco_addressline2, meco_addressline3, meco_EmailAddress,
    meco_addrLocatoin, meco_addrCountry, meco_addrCity, meco_addrState, meco_addrPinCode, meco_Type, meco_NameofOrg,
    meco_Designation, meco_Salary, meco_Occuption, meco_FitnessGoal, meco_bloodgroup, meco_Height, meco_weight,
    meco_PreferredWorkOuttime, meco_Promised, meco_HostuserID, meco_deleted, meco_Status, meco_MembershipType,
    meco_EnquiryType, meco_CreatedBy, meco_CreatedDate, meco_OfficeSTDCode, meco_HomeSTDCode, meco_FaxSTDCode,
    meco_OfficeCountryCode, meco_HomeCountryCode, meco_FaxCountryCode, meco_MobileCountryCode, meco_preferred_course,
    meco_preferred_language, meco_preferred_timingsFirst, meco_preferred_timingsScnd, meco_workshop_intrestedIn,
    meco_InterestedInJobWithUs, meco_hostelAccommodation, meco_productInterestedIn, meco_SecondMobileCountryCode,
    meco_SecondMobileNo, meco_SecondLandLineCountryCode, meco_SecondLandLineSTDCode, meco_SecondLandlineNo,
    meco_EmergencyContactNo, meco_EmergencyContactPerson, meco_club, meco_facebookId, meco_twitterId, meco_orkutId,
    meco_linkedinId, meco_medicalAlert, meco_personalInterest, meco_nationalIn, meco_Nationality, meco_ReferredBy,
    meco_accesscardissued, meco_accesscardissuedate, meco_ethnicity, meco_generalInfo, meco_personalizeMessage,
    meco_marketingPreferences, meco_membertype, meco_exportedfrom, meco_Clubid, meco_FollowupReq, meco_paybackno,
    meco_contactype, meco_clientlanguage, meco_maritalstatus, meco_clienttype, meco_IDType, meco_isCorporate, meco_taxnumber,
    meco_bldngName)
  VALUES (meco_tenantid, meco_Lastname, meco_Firstname, meco_MiddleName, meco_EnrollmentDate, meco_DateOfBirth, meco_Gender,
    meco_Anniversary, meco_SpouseName, meco_EnquiryDate, meco_OfficeTelno, meco_HomeNo, meco_MobileNo, meco_Fax, meco_Source,
    meco_Addressline1, meco_addressline2, meco_addressline3, meco_Emailaddress, meco_addrLocatoin, meco_addrCountry,
    meco_addrCity, meco_addrState, meco_addrPinCode, meco_Type, meco_NameofOrg, meco_Designation, meco_Salary, meco_Occuption,
    meco_FitnessGoal, meco_bloodgroup, meco_Height, meco_weight, meco_PreferredWorkOuttime, meco_Promised, meco_HostuserID,
    meco_deleted, meco_Status, meco_MembershipType, meco_EnquiryType, meco_CreatedBy, meco_CreatedDate, meco_OfficeSTDCode,
    meco_HomeSTDCode, meco_FaxSTDCode, meco_OfficeCountryCode, meco_HomeCountryCode, meco_FaxCountryCode,
    meco_MobileCountryCode, meco_Preferred_Course, meco_PreferredLanguages, meco_preferred_timingsFirst,
    meco_preferred_timingsScnd, meco_workshop_intrestedIn, meco_InterestedInJobWithUs, meco_hostelAccommodation,
    meco_productInterestedIn, meco_SecondMobileCountryCode, meco_SecondMobileNo, meco_SecondLandLineCountryCode,
    meco_SecondLandLineSTDCode, meco_SecondLandlineNo, meco_EmergencyContactNo, meco_EmergencyContactPerson, meco_club,
    meco_facebookId, meco_twitterId, meco_orkutId, meco_linkedinId, meco_medicalAlert, meco_personalinterest, meco_NationalIn,
    meco_Nationality, meco_ReferredBy, meco_accesscardissued, meco_accesscardissuedate, meco_ethnicity, meco_generalInfo,
    meco_personalizeMessage, meco_marketingPreferences, membertype, exportedfrom, Clubid, FollowupReq, meco_PaybackNo,
    contactype, meco_clientlanguage, meco_maritalstatus, meco_clienttype, meco_IDType, isCorporate, meco_taxnumber,
    meco_bldngName);
  SET @newmember = LAST_INSERT_ID();
  IF followuptype IS NOT NULL THEN
    INSERT INTO gym_followup (fol_TenantId, fol_MemberId, fol_Type, fol_Status, fol_Comments, fol_Date, fol_NextDate,
      fol_AssignTo, fol_CreatedBy)
    VALUES (meco_tenantid, @newmember, followuptype, followupstatus, callcomments, followupdate, nextfollowupdate, AssignTo,
      meco_CreatedBy);
  END IF;
  SELECT @newmember;
END$$
DELIMITER ;

-- One enquiry of a member in his enquiry history; returns its id.
DROP PROCEDURE IF EXISTS Gym_EnquiryHistory_Insert;
DELIMITER $$
CREATE PROCEDURE Gym_EnquiryHistory_Insert(
  IN enhi_commonId INT, IN enhi_enquiryDate DATETIME, IN enhi_tenantId INT, IN enhi_Source VARCHAR(100),
  IN enhi_EnquiryType VARCHAR(100), IN enhi_PreferredWorkOuttime VARCHAR(100), IN enhi_HostuserID VARCHAR(20),
  IN enhi_FitnessGoal VARCHAR(200), IN enhi_Comments VARCHAR(1000), IN enhi_text1 VARCHAR(500), IN enhi_text2 VARCHAR(500),
  IN enhi_text3 VARCHAR(500), IN enhi_text4 VARCHAR(500), IN enhi_text5 VARCHAR(500), IN enhi_text6 VARCHAR(500),
  IN enhi_text7 VARCHAR(500), IN enhi_text8 VARCHAR(500), IN enhi_text9 VARCHAR(500), IN enhi_text10 VARCHAR(500),
  IN enhi_createdBy VARCHAR(20), IN enhi_createdDate DATETIME)
BEGIN
  INSERT INTO gym_enquiryhistory (enhi_commonId, enhi_enquiryDate, enhi_tenantId, enhi_Source, enhi_EnquiryType,
    enhi_PreferredWorkOuttime, enhi_HostuserID, enhi_FitnessGoal, enhi_Comments, enhi_text1, enhi_text2, enhi_text3,
    enhi_text4, enhi_text5, enhi_text6, enhi_text7, enhi_text8, enhi_text9, enhi_text10, enhi_createdBy, enhi_createdDate)
  VALUES (enhi_commonId, enhi_enquiryDate, enhi_tenantId, enhi_Source, enhi_EnquiryType, enhi_PreferredWorkOuttime,
    enhi_HostuserID, enhi_FitnessGoal, enhi_Comments, enhi_text1, enhi_text2, enhi_text3, enhi_text4, enhi_text5, enhi_text6,
    enhi_text7, enhi_text8, enhi_text9, enhi_text10, enhi_createdBy, enhi_createdDate);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;
