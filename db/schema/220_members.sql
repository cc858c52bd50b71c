-- Member records of the back office (006 MemberCommonBLL): the profile columns the member page reads
-- and saves, the member's photos, and the user rights and language the page reads with them.
CREATE TABLE IF NOT EXISTS gym_memberCommon (
  meco_Commonid INT PRIMARY KEY
);
-- A new enquiry gets the next id.
ALTER TABLE gym_memberCommon MODIFY meco_Commonid INT NOT NULL AUTO_INCREMENT;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_MiddleName VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_EnrollmentDate DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_DateOfBirth DATE NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Gender VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Anniversary DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_SpouseName VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_OfficeTelno VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_HomeNo VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Fax VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Source VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addressline1 VARCHAR(500) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addressline2 VARCHAR(500) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addressline3 VARCHAR(500) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrLocatoin VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrCity VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_addrPinCode VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Type VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_NameofOrg VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Designation VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Salary VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Occuption VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_FitnessGoal VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_bloodgroup VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Height VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_weight VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_PreferredWorkOuttime VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_HostuserID VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_EnquiryType VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_UpdatedBy VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_UpdatedDate DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_OfficeSTDCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_HomeSTDCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_FaxSTDCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_OfficeCountryCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_HomeCountryCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_FaxCountryCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_MobileCountryCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_preferred_course VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_preferred_language VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_preferred_timingsFirst VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_preferred_timingsScnd VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_workshop_intrestedIn VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_InterestedInJobWithUs SMALLINT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_hostelAccommodation SMALLINT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_productInterestedIn VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_SecondMobileCountryCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_SecondMobileNo VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_SecondLandLineCountryCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_SecondLandLineSTDCode VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_SecondLandlineNo VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_EmergencyContactNo VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_EmergencyContactPerson VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_facebookId VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_twitterId VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_orkutId VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_linkedinId VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_medicalAlert VARCHAR(500) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_personalInterest VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_nationalIn VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Nationality VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_ReferredBy INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_accesscardissued SMALLINT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_accesscardissuedate DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_ethnicity VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_generalInfo VARCHAR(1000) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_personalizeMessage VARCHAR(1000) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_marketingPreferences VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_paybackno VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_clientlanguage INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_maritalstatus VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_clienttype VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_IDType VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_bldngName VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_isCorporate TINYINT(1) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_taxnumber VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Promised VARCHAR(200) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_deleted VARCHAR(10) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_MembershipType INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_CreatedBy VARCHAR(20) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_CreatedDate DATETIME NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_club INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_membertype VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_exportedfrom VARCHAR(100) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_Clubid INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_FollowupReq INT NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_contactype VARCHAR(50) NULL;
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_ImageExtension VARCHAR(10) NULL;

-- The enquiry's first follow-up, taken with it.
CREATE TABLE IF NOT EXISTS gym_followup (
  fol_Id INT AUTO_INCREMENT PRIMARY KEY
);

-- The history of a member's enquiries (one row each time he enquires).
CREATE TABLE IF NOT EXISTS gym_enquiryhistory (
  enhi_Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_commonId INT NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_enquiryDate DATETIME NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_tenantId INT NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_Source VARCHAR(100) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_EnquiryType VARCHAR(100) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_PreferredWorkOuttime VARCHAR(100) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_HostuserID VARCHAR(20) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_FitnessGoal VARCHAR(200) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_Comments VARCHAR(1000) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text1 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text2 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text3 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text4 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text5 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text6 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text7 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text8 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text9 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_text10 VARCHAR(500) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_createdBy VARCHAR(20) NULL;
ALTER TABLE gym_enquiryhistory ADD COLUMN IF NOT EXISTS enhi_createdDate DATETIME NULL;

-- Photos uploaded for a member; the newest is the member's photo.
CREATE TABLE IF NOT EXISTS Member_Images (
  ImageId BIGINT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE Member_Images ADD COLUMN IF NOT EXISTS MemberId INT NOT NULL;
ALTER TABLE Member_Images ADD COLUMN IF NOT EXISTS ImageExtension VARCHAR(20) NULL;
ALTER TABLE Member_Images ADD COLUMN IF NOT EXISTS UploadedBy VARCHAR(20) NULL;
ALTER TABLE Member_Images ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE Member_Images ADD COLUMN IF NOT EXISTS UploadedDate DATETIME NULL;

-- The user's language and his right to edit a client's profile, read with the member record.
CREATE TABLE IF NOT EXISTS Users (
  UserId INT PRIMARY KEY
);
ALTER TABLE Users ADD COLUMN IF NOT EXISTS UserLanguage VARCHAR(20) NULL;
CREATE TABLE IF NOT EXISTS UserAccessTemplate (
  UserId INT NOT NULL,
  TenantId INT NOT NULL,
  PRIMARY KEY (UserId, TenantId)
);
ALTER TABLE UserAccessTemplate ADD COLUMN IF NOT EXISTS Canthisusereditclientprofilepage TINYINT(1) NULL;
