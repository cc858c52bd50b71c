-- Procedures of 006's Users, centres, company and masters, through 009's Users,
-- CenterHeaderDAL, FFDataLayer and ProductTypemasterDAL. Parameters carry the names the code gives them.

-- The user of a company with this login and password (no row when any of them does not match).
DROP PROCEDURE IF EXISTS Users_GetByCompany;
DELIMITER $$
CREATE PROCEDURE Users_GetByCompany(IN username VARCHAR(100), IN companyid INT, IN password VARCHAR(200))
BEGIN
  SELECT u.UserId AS user_userId, u.User_Logon AS user_logon, u.CompanyId AS user_companyId, u.user_password,
    u.user_status, u.user_ipSetting, u.user_FirstName, u.user_lastName, c.comp_Name AS Comp_Name
  FROM Users u LEFT JOIN Company c ON c.comp_CompanyId = u.CompanyId
  WHERE u.User_Logon = username AND u.CompanyId = companyid AND u.user_password = BINARY password;
END$$
DELIMITER ;

-- One login attempt and what was answered.
DROP PROCEDURE IF EXISTS UserTimeStamp_Insert;
DELIMITER $$
CREATE PROCEDURE UserTimeStamp_Insert(IN Login_Id VARCHAR(100), IN UserName VARCHAR(200), IN UserId INT, IN companyid INT,
  IN IP_Address VARCHAR(100), IN CompanyName VARCHAR(200), IN Message VARCHAR(200))
BEGIN
  INSERT INTO UserTimeStamp (Login_Id, UserName, UserId, companyid, IP_Address, CompanyName, Message)
  VALUES (Login_Id, UserName, UserId, companyid, IP_Address, CompanyName, Message);
END$$
DELIMITER ;

-- The addresses of the clubs the user reaches, as one comma list (one row, empty when none).
DROP PROCEDURE IF EXISTS Tenant_IPAddress_Get;
DELIMITER $$
CREATE PROCEDURE Tenant_IPAddress_Get(IN userid INT)
BEGIN
  SELECT IFNULL(GROUP_CONCAT(t.tent_IPAddress SEPARATOR ','), '') AS tent_IPAddress
  FROM UserTenantAccessLink l JOIN tenant t ON t.tent_tenantId = l.utal_tenantId
  WHERE l.utal_userId = userid AND IFNULL(t.tent_IPAddress, '') <> '';
END$$
DELIMITER ;

-- The company whose back office is reached under this host name.
DROP PROCEDURE IF EXISTS HostHeader_Get;
DELIMITER $$
CREATE PROCEDURE HostHeader_Get(IN strHost VARCHAR(200))
BEGIN
  SELECT c.comp_CompanyId, c.comp_Name, c.comp_ShortName, c.comp_Status, c.comp_HostHeader
  FROM Company c WHERE c.comp_HostHeader = strHost;
END$$
DELIMITER ;

-- The users of a company a tenant's appointments can be given to, by the filters sent (NULL = any).
DROP PROCEDURE IF EXISTS Company_Users_forAppointment;
DELIMITER $$
CREATE PROCEDURE Company_Users_forAppointment(IN userId INT, IN companyid INT, IN tenantid INT, IN templatestatus INT,
  IN userstatus INT, IN cantakeappointment INT)
BEGIN
  SELECT u.UserId AS Userid, u.UserName, u.Department AS user_Department, u.user_Designation, u.user_status AS User_Status,
    IFNULL(a.CantakeAppointment, 0) AS Available
  FROM Users u JOIN UserAccessTemplate a ON a.UserId = u.UserId AND a.TenantId = tenantid
  WHERE (userId IS NULL OR u.UserId = userId) AND (companyid IS NULL OR u.CompanyId = companyid)
    AND (templatestatus IS NULL OR a.uat_status = templatestatus) AND (userstatus IS NULL OR u.user_status = userstatus)
    AND (cantakeappointment IS NULL OR a.CantakeAppointment = cantakeappointment)
  ORDER BY u.UserName;
END$$
DELIMITER ;

-- As above, for a comma list of users (empty = all) and flags that are always sent.
DROP PROCEDURE IF EXISTS Company_Users_forAppointment_New;
DELIMITER $$
CREATE PROCEDURE Company_Users_forAppointment_New(IN userId TEXT, IN companyid INT, IN tenantid INT, IN templatestatus INT,
  IN userstatus INT, IN cantakeappointment INT)
BEGIN
  SELECT u.UserId AS Userid, u.UserName, u.Department AS user_Department, u.user_Designation, u.user_status AS User_Status,
    IFNULL(a.CantakeAppointment, 0) AS Available
  FROM Users u JOIN UserAccessTemplate a ON a.UserId = u.UserId AND a.TenantId = tenantid
  WHERE (IFNULL(userId, '') = '' OR FIND_IN_SET(u.UserId, userId)) AND (companyid IS NULL OR u.CompanyId = companyid)
    AND (templatestatus IS NULL OR a.uat_status = templatestatus) AND u.user_status = userstatus
    AND IFNULL(a.CantakeAppointment, 0) = cantakeappointment
  ORDER BY u.UserName;
END$$
DELIMITER ;

-- The active users of a company, who may own a bill.
DROP PROCEDURE IF EXISTS ActiveUser_ForBillOwner;
DELIMITER $$
CREATE PROCEDURE ActiveUser_ForBillOwner(IN companyId INT)
BEGIN
  SELECT u.UserId, u.UserName, u.user_FirstName, u.user_lastName FROM Users u
  WHERE u.CompanyId = companyId AND u.user_status = 1 ORDER BY u.UserName;
END$$
DELIMITER ;

-- The user's account page: his details, his company and how many days ago his password was set.
DROP PROCEDURE IF EXISTS UserAccountInfo_Get;
DELIMITER $$
CREATE PROCEDURE UserAccountInfo_Get(IN UserId INT, IN CurrentDate DATETIME)
BEGIN
  SELECT u.UserId AS user_userId, u.User_Logon AS user_logon, u.user_FirstName, u.user_lastName, u.user_emailid,
    u.user_MobileNo, u.user_MobileCountryCode, u.UserLanguage AS user_DefaultLanguage, u.user_Birthdate,
    u.user_ImageExtension, u.user_PasswordUpdatedDate, DATEDIFF(CurrentDate, u.user_PasswordUpdatedDate) AS PasswordAgeDays,
    c.comp_Name AS Comp_Name
  FROM Users u LEFT JOIN Company c ON c.comp_CompanyId = u.CompanyId WHERE u.UserId = UserId;
END$$
DELIMITER ;

-- A new password, only when the old one matches.
DROP PROCEDURE IF EXISTS UserPassword_Update;
DELIMITER $$
CREATE PROCEDURE UserPassword_Update(IN Password VARCHAR(200), IN UserId INT, IN Date DATETIME, IN OldPassword VARCHAR(200))
BEGIN
  UPDATE Users u SET u.user_password = Password, u.user_PasswordUpdatedDate = Date
  WHERE u.UserId = UserId AND u.user_password = BINARY OldPassword;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS UserLanguage_Update;
DELIMITER $$
CREATE PROCEDURE UserLanguage_Update(IN Language VARCHAR(20), IN UserId INT)
BEGIN
  UPDATE Users u SET u.UserLanguage = Language WHERE u.UserId = UserId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS UserMobileNo_Update;
DELIMITER $$
CREATE PROCEDURE UserMobileNo_Update(IN MobileNo VARCHAR(50), IN CountryCode VARCHAR(10), IN UserId INT)
BEGIN
  UPDATE Users u SET u.user_MobileNo = MobileNo, u.user_MobileCountryCode = CountryCode WHERE u.UserId = UserId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS UserBirthdate_Update;
DELIMITER $$
CREATE PROCEDURE UserBirthdate_Update(IN Birthdate DATETIME, IN UserId INT)
BEGIN
  UPDATE Users u SET u.user_Birthdate = Birthdate WHERE u.UserId = UserId;
END$$
DELIMITER ;

-- A new photo of the user, which becomes his photo.
DROP PROCEDURE IF EXISTS UserPhoto_Update;
DELIMITER $$
CREATE PROCEDURE UserPhoto_Update(IN p_ImageExtension VARCHAR(20), IN p_UploadedBy INT, IN p_UserId INT, IN p_CompanyId INT,
  IN p_CreatedDate DATETIME)
BEGIN
  INSERT INTO User_Images (UserId, CompanyId, ImageExtension, UploadedBy, UploadedDate)
  VALUES (p_UserId, p_CompanyId, p_ImageExtension, p_UploadedBy, p_CreatedDate);
  UPDATE Users u SET u.user_ImageExtension = p_ImageExtension WHERE u.UserId = p_UserId AND u.CompanyId = p_CompanyId;
END$$
DELIMITER ;

-- The user's row with his age on the tenant's day.
DROP PROCEDURE IF EXISTS Users_GetById;
DELIMITER $$
CREATE PROCEDURE Users_GetById(IN User_Userid INT, IN CurrentDate DATETIME)
BEGIN
  SELECT u.UserId AS user_userId, u.User_Logon AS user_logon, u.CompanyId AS user_companyId, u.UserName, u.user_FirstName,
    u.user_lastName, u.user_emailid, u.user_MobileNo, u.user_status, u.Department AS user_Department, u.user_Designation,
    u.UserLanguage AS user_DefaultLanguage, u.user_Birthdate, TIMESTAMPDIFF(YEAR, u.user_Birthdate, CurrentDate) AS user_Age
  FROM Users u WHERE u.UserId = User_Userid;
END$$
DELIMITER ;

-- Users with their companies, by the filters sent (NULL = any).
DROP PROCEDURE IF EXISTS Users_GetDetails;
DELIMITER $$
CREATE PROCEDURE Users_GetDetails(IN comp_companyID INT, IN comp_name VARCHAR(200), IN comp_status VARCHAR(1), IN user_Logon VARCHAR(100),
  IN user_status VARCHAR(1))
BEGIN
  SELECT u.UserId AS user_userId, u.User_Logon AS user_logon, u.user_FirstName, u.user_lastName, u.user_status,
    c.comp_CompanyId, c.comp_Name, c.comp_Status
  FROM Users u JOIN Company c ON c.comp_CompanyId = u.CompanyId
  WHERE (comp_companyID IS NULL OR c.comp_CompanyId = comp_companyID) AND (comp_name IS NULL OR c.comp_Name LIKE CONCAT('%', comp_name, '%'))
    AND (comp_status IS NULL OR c.comp_Status = comp_status) AND (user_Logon IS NULL OR u.User_Logon = user_Logon)
    AND (user_status IS NULL OR u.user_status = user_status)
  ORDER BY c.comp_Name, u.User_Logon;
END$$
DELIMITER ;

-- One user of a company.
DROP PROCEDURE IF EXISTS Users_GetSingle;
DELIMITER $$
CREATE PROCEDURE Users_GetSingle(IN par_User_Userid INT, IN par_user_companyId INT)
BEGIN
  SELECT u.UserId AS user_userId, u.User_Logon AS user_logon, u.CompanyId AS user_companyId, u.UserName, u.user_FirstName,
    u.user_lastName, u.user_emailid, u.user_MobileNo, u.user_status, u.user_ipSetting
  FROM Users u WHERE u.UserId = par_User_Userid AND u.CompanyId = par_user_companyId;
END$$
DELIMITER ;

-- The center header's quick search over the members of the clubs the user reaches (or one club):
-- by the column the screen names (mobile, e-mail, id; else the name), sorted and paged as sent.
-- A second table gives the number of matches.
DROP PROCEDURE IF EXISTS CenterHeader_QuickSearch_Filter;
DELIMITER $$
CREATE PROCEDURE CenterHeader_QuickSearch_Filter(IN TenantId VARCHAR(20), IN UserId VARCHAR(20), IN ColumnName VARCHAR(100),
  IN ColumnValue VARCHAR(200), IN SortColumn VARCHAR(100), IN SortOrder VARCHAR(10), IN StartRowIndex INT, IN MaximumRows INT)
BEGIN
  DECLARE v_rows BIGINT UNSIGNED DEFAULT IF(MaximumRows > 0, MaximumRows, 18446744073709551615);
  DROP TEMPORARY TABLE IF EXISTS tmp_quicksearch;
  CREATE TEMPORARY TABLE tmp_quicksearch AS
  SELECT m.meco_Commonid, m.meco_tenantId, m.meco_FirstName, m.meco_LastName,
    TRIM(CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, ''))) AS meco_Name,
    m.meco_MobileNo, m.meco_EmailAddress, m.meco_Type
  FROM gym_memberCommon m
  WHERE (TenantId IS NULL OR m.meco_tenantId = TenantId)
    AND (UserId IS NULL OR m.meco_tenantId IN (SELECT l.utal_tenantId FROM UserTenantAccessLink l WHERE l.utal_userId = UserId))
    AND (ColumnValue IS NULL OR CASE ColumnName
      WHEN 'meco_MobileNo' THEN m.meco_MobileNo LIKE CONCAT('%', ColumnValue, '%')
      WHEN 'meco_EmailAddress' THEN m.meco_EmailAddress LIKE CONCAT('%', ColumnValue, '%')
      WHEN 'meco_Commonid' THEN m.meco_Commonid = ColumnValue
      ELSE CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, '')) LIKE CONCAT('%', ColumnValue, '%') END);
  SELECT q.* FROM tmp_quicksearch q
  ORDER BY
    CASE WHEN IFNULL(SortOrder, 'ASC') <> 'DESC' THEN CASE SortColumn WHEN 'meco_MobileNo' THEN q.meco_MobileNo
      WHEN 'meco_EmailAddress' THEN q.meco_EmailAddress WHEN 'meco_Commonid' THEN LPAD(q.meco_Commonid, 12, '0') ELSE q.meco_Name END END ASC,
    CASE WHEN SortOrder = 'DESC' THEN CASE SortColumn WHEN 'meco_MobileNo' THEN q.meco_MobileNo
      WHEN 'meco_EmailAddress' THEN q.meco_EmailAddress WHEN 'meco_Commonid' THEN LPAD(q.meco_Commonid, 12, '0') ELSE q.meco_Name END END DESC
  LIMIT StartRowIndex, v_rows;
  SELECT COUNT(*) AS TotalRows FROM tmp_quicksearch;
  DROP TEMPORARY TABLE tmp_quicksearch;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CenterHeader_QuickSearch_Filter_Inner;
DELIMITER $$
CREATE PROCEDURE CenterHeader_QuickSearch_Filter_Inner(IN TenantId VARCHAR(20), IN UserId VARCHAR(20), IN ColumnName VARCHAR(100),
  IN ColumnValue VARCHAR(200), IN SortColumn VARCHAR(100), IN SortOrder VARCHAR(10), IN StartRowIndex INT, IN MaximumRows INT)
BEGIN
  CALL CenterHeader_QuickSearch_Filter(TenantId, UserId, ColumnName, ColumnValue, SortColumn, SortOrder, StartRowIndex, MaximumRows);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CenterHeader_QuickSearch_Filter_Revised;
DELIMITER $$
CREATE PROCEDURE CenterHeader_QuickSearch_Filter_Revised(IN TenantId VARCHAR(20), IN UserId VARCHAR(20), IN ColumnName VARCHAR(100),
  IN ColumnValue VARCHAR(200), IN SortColumn VARCHAR(100), IN SortOrder VARCHAR(10), IN StartRowIndex INT, IN MaximumRows INT)
BEGIN
  CALL CenterHeader_QuickSearch_Filter(TenantId, UserId, ColumnName, ColumnValue, SortColumn, SortOrder, StartRowIndex, MaximumRows);
END$$
DELIMITER ;

-- The clubs of a company that a user reaches, by status, account manager, country, city and location
-- (NULL or '' = any), by name (pagesorting DESC reverses), a page of PageSize (0 = all) at PageIndex (from 1).
DROP PROCEDURE IF EXISTS CenterSelection_GetALLTenantUsersWise;
DELIMITER $$
CREATE PROCEDURE CenterSelection_GetALLTenantUsersWise(IN comp_CompanyID INT, IN comp_UserID INT, IN comp_status VARCHAR(10),
  IN tent_status VARCHAR(10), IN pagesorting VARCHAR(50), IN pagemode VARCHAR(50), IN PageIndex INT, IN PageSize INT,
  IN purpose VARCHAR(100), IN tent_AccountManager INT, IN tent_Country INT, IN tent_City VARCHAR(100), IN tent_location VARCHAR(200))
BEGIN
  DECLARE v_rows BIGINT UNSIGNED DEFAULT IF(PageSize > 0, PageSize, 18446744073709551615);
  DECLARE v_from BIGINT UNSIGNED DEFAULT IF(PageSize > 0, GREATEST(IFNULL(PageIndex, 1) - 1, 0) * PageSize, 0);
  SELECT t.tent_tenantId, t.tent_TenantName, t.tent_Location, t.tent_City, t.tent_Country, t.tent_AccountManager, t.tent_status,
    c.comp_CompanyId, c.comp_Name
  FROM tenant t JOIN Company c ON c.comp_CompanyId = t.tent_CompanyId
  JOIN UserTenantAccessLink l ON l.utal_tenantId = t.tent_tenantId AND l.utal_userId = comp_UserID
  WHERE t.tent_CompanyId = comp_CompanyID AND (IFNULL(comp_status, '') = '' OR c.comp_Status = comp_status)
    AND (IFNULL(tent_status, '') = '' OR t.tent_status = tent_status)
    AND (tent_AccountManager IS NULL OR t.tent_AccountManager = tent_AccountManager)
    AND (tent_Country IS NULL OR t.tent_Country = tent_Country) AND (tent_City IS NULL OR t.tent_City = tent_City)
    AND (tent_location IS NULL OR t.tent_Location = tent_location)
  ORDER BY CASE WHEN pagesorting = 'DESC' THEN NULL ELSE t.tent_TenantName END ASC,
    CASE WHEN pagesorting = 'DESC' THEN t.tent_TenantName END DESC
  LIMIT v_from, v_rows;
END$$
DELIMITER ;

-- The clubs a user reaches for the multi-club report: one club or all (NULL), by the same filters.
DROP PROCEDURE IF EXISTS CenterSelection_GetALLTenantMCR;
DELIMITER $$
CREATE PROCEDURE CenterSelection_GetALLTenantMCR(IN tenantid INT, IN comp_UserID INT, IN comp_status VARCHAR(10), IN tent_status VARCHAR(10),
  IN purpose VARCHAR(100), IN tent_AccountManager INT, IN tent_Country INT, IN tent_City VARCHAR(100), IN tent_location VARCHAR(200))
BEGIN
  SELECT t.tent_tenantId, t.tent_TenantName, t.tent_Location, t.tent_City, t.tent_Country, t.tent_AccountManager, t.tent_status,
    c.comp_CompanyId, c.comp_Name
  FROM tenant t JOIN Company c ON c.comp_CompanyId = t.tent_CompanyId
  JOIN UserTenantAccessLink l ON l.utal_tenantId = t.tent_tenantId AND l.utal_userId = comp_UserID
  WHERE (tenantid IS NULL OR t.tent_tenantId = tenantid) AND (IFNULL(comp_status, '') = '' OR c.comp_Status = comp_status)
    AND (IFNULL(tent_status, '') = '' OR t.tent_status = tent_status)
    AND (tent_AccountManager IS NULL OR t.tent_AccountManager = tent_AccountManager)
    AND (tent_Country IS NULL OR t.tent_Country = tent_Country) AND (tent_City IS NULL OR t.tent_City = tent_City)
    AND (tent_location IS NULL OR t.tent_Location = tent_location)
  ORDER BY t.tent_TenantName;
END$$
DELIMITER ;

-- All the clubs of all companies a user reaches, by the same filters and paging.
DROP PROCEDURE IF EXISTS UsersCenter_GetAll;
DELIMITER $$
CREATE PROCEDURE UsersCenter_GetAll(IN comp_UserID INT, IN comp_status VARCHAR(10), IN tent_status VARCHAR(10), IN pagesorting VARCHAR(50),
  IN pagemode VARCHAR(50), IN PageIndex INT, IN PageSize INT, IN purpose VARCHAR(100), IN tent_tenantid VARCHAR(20),
  IN tent_AccountManager INT, IN tent_Country INT, IN tent_City VARCHAR(100), IN tent_location VARCHAR(200))
BEGIN
  DECLARE v_rows BIGINT UNSIGNED DEFAULT IF(PageSize > 0, PageSize, 18446744073709551615);
  DECLARE v_from BIGINT UNSIGNED DEFAULT IF(PageSize > 0, GREATEST(IFNULL(PageIndex, 1) - 1, 0) * PageSize, 0);
  SELECT t.tent_tenantId, t.tent_TenantName, t.tent_Location, t.tent_City, t.tent_Country, t.tent_AccountManager, t.tent_status,
    c.comp_CompanyId, c.comp_Name
  FROM tenant t JOIN Company c ON c.comp_CompanyId = t.tent_CompanyId
  JOIN UserTenantAccessLink l ON l.utal_tenantId = t.tent_tenantId AND l.utal_userId = comp_UserID
  WHERE (tent_tenantid IS NULL OR t.tent_tenantId = tent_tenantid) AND (IFNULL(comp_status, '') = '' OR c.comp_Status = comp_status)
    AND (IFNULL(tent_status, '') = '' OR t.tent_status = tent_status)
    AND (tent_AccountManager IS NULL OR t.tent_AccountManager = tent_AccountManager)
    AND (tent_Country IS NULL OR t.tent_Country = tent_Country) AND (tent_City IS NULL OR t.tent_City = tent_City)
    AND (tent_location IS NULL OR t.tent_Location = tent_location)
  ORDER BY c.comp_Name, t.tent_TenantName
  LIMIT v_from, v_rows;
END$$
DELIMITER ;

-- The clubs of the tenant's company that an active (or, by status, any) user reaches.
DROP PROCEDURE IF EXISTS CentralizedClub_GetALLTenantUsersWise;
DELIMITER $$
CREATE PROCEDURE CentralizedClub_GetALLTenantUsersWise(IN userid INT, IN status VARCHAR(10), IN tenantid INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_TenantName, t.tent_Location, t.tent_CompanyId
  FROM tenant t JOIN UserTenantAccessLink l ON l.utal_tenantId = t.tent_tenantId AND l.utal_userId = userid
  JOIN Users u ON u.UserId = userid
  WHERE t.tent_CompanyId = (SELECT o.tent_CompanyId FROM tenant o WHERE o.tent_tenantId = tenantid)
    AND (IFNULL(status, '') = '' OR u.user_status = status)
  ORDER BY t.tent_TenantName;
END$$
DELIMITER ;

-- The companies (one, or all when NULL) and their clubs that a user reaches, by status ('' = any).
DROP PROCEDURE IF EXISTS Company_GetALLTenantUsersWise;
DELIMITER $$
CREATE PROCEDURE Company_GetALLTenantUsersWise(IN comp_companyid VARCHAR(20), IN comp_UserID INT, IN comp_status VARCHAR(10),
  IN tent_status VARCHAR(10))
BEGIN
  SELECT c.comp_CompanyId, c.comp_Name, t.tent_tenantId, t.tent_TenantName, t.tent_Location
  FROM tenant t JOIN Company c ON c.comp_CompanyId = t.tent_CompanyId
  JOIN UserTenantAccessLink l ON l.utal_tenantId = t.tent_tenantId AND l.utal_userId = comp_UserID
  WHERE (comp_companyid IS NULL OR c.comp_CompanyId = comp_companyid) AND (IFNULL(comp_status, '') = '' OR c.comp_Status = comp_status)
    AND (IFNULL(tent_status, '') = '' OR t.tent_status = tent_status)
  ORDER BY c.comp_Name, t.tent_TenantName;
END$$
DELIMITER ;

-- A company's membership templates by name, status and option (NULL = any).
DROP PROCEDURE IF EXISTS MembershipTemplateType_Get;
DELIMITER $$
CREATE PROCEDURE MembershipTemplateType_Get(IN CompanyID INT, IN TemplateName VARCHAR(200), IN TemplateStatus TINYINT, IN OptionName VARCHAR(100))
BEGIN
  SELECT m.TemplateId, m.CompanyId, m.TemplateName, m.OptionName, m.OptionValue, m.status FROM MembershipTemplate m
  WHERE m.CompanyId = CompanyID AND (TemplateName IS NULL OR m.TemplateName = TemplateName)
    AND (TemplateStatus IS NULL OR m.status = TemplateStatus) AND (OptionName IS NULL OR m.OptionName = OptionName)
  ORDER BY m.TemplateName, m.OptionName;
END$$
DELIMITER ;

-- The option of the templates given to a club (CompanyID carries the club's id, TemplateName the option).
DROP PROCEDURE IF EXISTS MembershipTemplateAccess_Get;
DELIMITER $$
CREATE PROCEDURE MembershipTemplateAccess_Get(IN CompanyID INT, IN TemplateName VARCHAR(100))
BEGIN
  SELECT m.TemplateId, m.TemplateName, m.OptionName, m.OptionValue, m.status FROM MembershipTemplate m
  JOIN MembershipTemplateAccess a ON a.TemplateId = m.TemplateId
  WHERE a.TenantId = CompanyID AND m.OptionName = TemplateName ORDER BY m.status DESC, m.TemplateId;
END$$
DELIMITER ;

-- The option of a company's active templates.
DROP PROCEDURE IF EXISTS MembershipTemplateAccess_CompanyLevel_Get;
DELIMITER $$
CREATE PROCEDURE MembershipTemplateAccess_CompanyLevel_Get(IN CompanyID INT, IN OptionName VARCHAR(100))
BEGIN
  SELECT m.TemplateId, m.TemplateName, m.OptionName, m.OptionValue, m.status FROM MembershipTemplate m
  WHERE m.CompanyId = CompanyID AND m.OptionName = OptionName AND m.status = 1 ORDER BY m.TemplateId;
END$$
DELIMITER ;

-- Clubs by id (0 = any), name, company and status (NULL = any).
DROP PROCEDURE IF EXISTS Gym_Tenant_GetAll;
DELIMITER $$
CREATE PROCEDURE Gym_Tenant_GetAll(IN tent_tenantID INT, IN tent_Name VARCHAR(200), IN tent_CompanyId INT, IN tent_status VARCHAR(10))
BEGIN
  SELECT t.* FROM tenant t
  WHERE (IFNULL(tent_tenantID, 0) = 0 OR t.tent_tenantId = tent_tenantID)
    AND (tent_Name IS NULL OR IFNULL(t.tent_TenantName, t.tent_Name) LIKE CONCAT('%', tent_Name, '%'))
    AND (tent_CompanyId IS NULL OR t.tent_CompanyId = tent_CompanyId) AND (tent_status IS NULL OR t.tent_status = tent_status)
  ORDER BY t.tent_tenantId;
END$$
DELIMITER ;

-- Categories, their groups and a company's regions.
DROP PROCEDURE IF EXISTS Category_Insert;
DELIMITER $$
CREATE PROCEDURE Category_Insert(IN p_CategoryName VARCHAR(200), IN p_CategoryStatus TINYINT)
BEGIN
  INSERT INTO Category (CategoryName, CategoryStatus) VALUES (p_CategoryName, p_CategoryStatus);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Category_GetAll;
DELIMITER $$
CREATE PROCEDURE Category_GetAll()
BEGIN
  SELECT c.CategoryID, c.CategoryName, c.CategoryStatus FROM Category c ORDER BY c.CategoryName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Category_Update;
DELIMITER $$
CREATE PROCEDURE Category_Update(IN p_CategoryID INT, IN p_CategoryName VARCHAR(200), IN p_CategoryStatus TINYINT)
BEGIN
  UPDATE Category c SET c.CategoryName = p_CategoryName, c.CategoryStatus = p_CategoryStatus WHERE c.CategoryID = p_CategoryID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Category_GetActive;
DELIMITER $$
CREATE PROCEDURE Category_GetActive()
BEGIN
  SELECT c.CategoryID, c.CategoryName FROM Category c WHERE c.CategoryStatus = 1 ORDER BY c.CategoryName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CategoryGroup_Save;
DELIMITER $$
CREATE PROCEDURE CategoryGroup_Save(IN p_GroupName VARCHAR(200), IN p_GroupCategories TEXT, IN p_GroupGender VARCHAR(20), IN p_status TINYINT)
BEGIN
  INSERT INTO CategoryGroup (GroupName, GroupCategories, GroupGender, Status) VALUES (p_GroupName, p_GroupCategories, p_GroupGender, p_status);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CategoryGroup_GetAll;
DELIMITER $$
CREATE PROCEDURE CategoryGroup_GetAll()
BEGIN
  SELECT g.GroupID, g.GroupName, g.GroupCategories, g.GroupGender, g.Status FROM CategoryGroup g ORDER BY g.GroupName;
END$$
DELIMITER ;

-- The groups of a company and those saved for all companies.
DROP PROCEDURE IF EXISTS CategoryGroup_GetByCompany;
DELIMITER $$
CREATE PROCEDURE CategoryGroup_GetByCompany(IN p_companyid INT)
BEGIN
  SELECT g.GroupID, g.GroupName, g.GroupCategories, g.GroupGender, g.Status FROM CategoryGroup g
  WHERE g.CompanyId IS NULL OR g.CompanyId = p_companyid ORDER BY g.GroupName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Regions_GetAll;
DELIMITER $$
CREATE PROCEDURE Regions_GetAll(IN p_compnayid INT)
BEGIN
  SELECT r.RegionId, r.RegionName FROM Regions r WHERE r.CompanyId = p_compnayid ORDER BY r.RegionName;
END$$
DELIMITER ;

-- Product types: rows of p_jsondata are {CompanyProducttypeid, companyid, producttypename, status, userid}.
-- The names that already belong to another product type of the company (or repeat in the rows sent).
DROP PROCEDURE IF EXISTS ProductTypeName_VerifyDuplicate;
DELIMITER $$
CREATE PROCEDURE ProductTypeName_VerifyDuplicate(IN p_jsondata LONGTEXT)
BEGIN
  SELECT j.producttypename FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (rowno FOR ORDINALITY,
    CompanyProducttypeid INT PATH '$.CompanyProducttypeid', companyid INT PATH '$.companyid',
    producttypename VARCHAR(200) PATH '$.producttypename')) j
  WHERE EXISTS (SELECT 1 FROM CompanyProductType p WHERE p.companyid = j.companyid AND p.producttypename = TRIM(j.producttypename)
      AND p.CompanyProducttypeid <> IFNULL(j.CompanyProducttypeid, 0))
    OR EXISTS (SELECT 1 FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (rowno FOR ORDINALITY, companyid INT PATH '$.companyid',
      producttypename VARCHAR(200) PATH '$.producttypename')) k
      WHERE k.rowno < j.rowno AND k.companyid = j.companyid AND TRIM(k.producttypename) = TRIM(j.producttypename));
END$$
DELIMITER ;

-- Saves the new product types (a name the company already has is not saved again); returns those saved.
DROP PROCEDURE IF EXISTS ProductTypeMaster_Save;
DELIMITER $$
CREATE PROCEDURE ProductTypeMaster_Save(IN p_jsondata LONGTEXT)
BEGIN
  DECLARE v_first INT;
  SELECT IFNULL(MAX(CompanyProducttypeid), 0) INTO v_first FROM CompanyProductType;
  INSERT INTO CompanyProductType (companyid, producttypename, status, createdby, createddate)
  SELECT j.companyid, TRIM(j.producttypename), IFNULL(j.status, 1), j.userid, NOW()
  FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (companyid INT PATH '$.companyid', producttypename VARCHAR(200) PATH '$.producttypename',
    status TINYINT PATH '$.status', userid INT PATH '$.userid')) j
  WHERE NOT EXISTS (SELECT 1 FROM CompanyProductType p WHERE p.companyid = j.companyid AND p.producttypename = TRIM(j.producttypename));
  SELECT p.CompanyProducttypeid, p.companyid, p.producttypename, p.status FROM CompanyProductType p
  WHERE p.CompanyProducttypeid > v_first ORDER BY p.CompanyProducttypeid;
END$$
DELIMITER ;

-- Renames or (de)activates product types; returns them.
DROP PROCEDURE IF EXISTS ProductTypeMaster_Update;
DELIMITER $$
CREATE PROCEDURE ProductTypeMaster_Update(IN p_jsondata LONGTEXT)
BEGIN
  UPDATE CompanyProductType p JOIN JSON_TABLE(p_jsondata, '$[*]' COLUMNS (CompanyProducttypeid INT PATH '$.CompanyProducttypeid',
    producttypename VARCHAR(200) PATH '$.producttypename', status TINYINT PATH '$.status', userid INT PATH '$.userid')) j
    ON j.CompanyProducttypeid = p.CompanyProducttypeid
  SET p.producttypename = TRIM(j.producttypename), p.status = IFNULL(j.status, p.status), p.updatedby = j.userid, p.updateddate = NOW();
  SELECT p.CompanyProducttypeid, p.companyid, p.producttypename, p.status FROM CompanyProductType p
  WHERE p.CompanyProducttypeid IN (SELECT j.CompanyProducttypeid FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (
    CompanyProducttypeid INT PATH '$.CompanyProducttypeid')) j);
END$$
DELIMITER ;

-- The clubs of the company the user reaches.
DROP PROCEDURE IF EXISTS ProductTypeMaster_TenantList;
DELIMITER $$
CREATE PROCEDURE ProductTypeMaster_TenantList(IN userid INT, IN companyid INT)
BEGIN
  SELECT t.tent_tenantId, t.tent_TenantName FROM tenant t
  JOIN UserTenantAccessLink l ON l.utal_tenantId = t.tent_tenantId AND l.utal_userId = userid
  WHERE t.tent_CompanyId = companyid ORDER BY t.tent_TenantName;
END$$
DELIMITER ;

-- A company's product types (one, or all when NULL; by status when sent) with their groups.
DROP PROCEDURE IF EXISTS ProductTypeMaster_GetAll;
DELIMITER $$
CREATE PROCEDURE ProductTypeMaster_GetAll(IN CompanyProducttypeid INT, IN companyid INT, IN status TINYINT)
BEGIN
  SELECT p.CompanyProducttypeid, p.producttypename, p.status, p.groupid, g.groupname FROM CompanyProductType p
  LEFT JOIN ProductTypeGroup g ON g.groupid = p.groupid
  WHERE p.companyid = companyid AND (CompanyProducttypeid IS NULL OR p.CompanyProducttypeid = CompanyProducttypeid)
    AND (status IS NULL OR p.status = status)
  ORDER BY p.producttypename;
END$$
DELIMITER ;

-- A group of product types: rows of p_jsondata are {companyid, groupname, CompanyProducttypeid, userid}, one per
-- product type of the group. A name the company already has is refused (Result 0), else the group is saved and
-- its product types joined to it (Result = the group's id).
DROP PROCEDURE IF EXISTS ProductTypeGroup_VerifyDuplicateAndSave;
DELIMITER $$
CREATE PROCEDURE ProductTypeGroup_VerifyDuplicateAndSave(IN p_jsondata LONGTEXT)
BEGIN
  DECLARE v_company INT;
  DECLARE v_name VARCHAR(200);
  DECLARE v_user INT;
  SELECT JSON_VALUE(p_jsondata, '$[0].companyid'), TRIM(JSON_VALUE(p_jsondata, '$[0].groupname')), JSON_VALUE(p_jsondata, '$[0].userid')
    INTO v_company, v_name, v_user;
  IF EXISTS (SELECT 1 FROM ProductTypeGroup g WHERE g.companyid = v_company AND g.groupname = v_name) THEN
    SELECT 0 AS Result, 'Group name already exists' AS Message;
  ELSE
    INSERT INTO ProductTypeGroup (companyid, groupname, createdby, createddate) VALUES (v_company, v_name, v_user, NOW());
    SET @groupid = LAST_INSERT_ID();
    UPDATE CompanyProductType p SET p.groupid = @groupid
    WHERE p.companyid = v_company AND p.CompanyProducttypeid IN (SELECT j.CompanyProducttypeid FROM JSON_TABLE(p_jsondata, '$[*]'
      COLUMNS (CompanyProducttypeid INT PATH '$.CompanyProducttypeid')) j);
    SELECT @groupid AS Result, 'Saved' AS Message;
  END IF;
END$$
DELIMITER ;

-- The bill's incentive row for its sales rep.
DROP PROCEDURE IF EXISTS IncentiveBillDetail_insert;
DELIMITER $$
CREATE PROCEDURE IncentiveBillDetail_insert(IN BillId INT, IN TenantId INT, IN SalesRepId INT, IN BillDate DATETIME, IN ReceiptId INT)
BEGIN
  INSERT INTO IncentiveBillDetail (BillId, TenantId, SalesRepId, BillDate, ReceiptId) VALUES (BillId, TenantId, SalesRepId, BillDate, ReceiptId);
END$$
DELIMITER ;

-- The club's active trainers (who may take appointments) free over the slot, the one after the purpose's
-- last automatic trainer first (round robin).
DROP PROCEDURE IF EXISTS proc_GetAutoappointmentwith;
DELIMITER $$
CREATE PROCEDURE proc_GetAutoappointmentwith(IN Purposeid INT, IN Tenantid INT, IN Companyid INT, IN AppointmentstartDate DATETIME,
  IN AppointmentendDate DATETIME, IN appointmentwith INT)
BEGIN
  DECLARE v_last INT DEFAULT IFNULL((SELECT a.appointmentwithid FROM AutoAppointmentWith a WHERE a.tenantid = Tenantid AND a.purposeid = Purposeid), 0);
  SELECT u.UserId, u.UserName FROM Users u JOIN UserAccessTemplate t ON t.UserId = u.UserId AND t.TenantId = Tenantid
  WHERE t.CantakeAppointment = 1 AND u.user_status = 1 AND u.CompanyId = Companyid
    AND NOT EXISTS (SELECT 1 FROM ScheduleXref_Users x JOIN Schedule s ON s.Xref_ScheduleId = x.Xref_ScheduleId
      WHERE x.UserId = u.UserId AND x.StartDate < AppointmentendDate AND x.EndDate > AppointmentstartDate
        AND IFNULL(s.ClassStatus, '') <> 'cancelled')
  ORDER BY u.UserId <= v_last, u.UserId;
END$$
DELIMITER ;

-- As above, for moving a booking of the trainer appointmentwith to another free trainer.
DROP PROCEDURE IF EXISTS proc_GetAutoappointmentwithupdate;
DELIMITER $$
CREATE PROCEDURE proc_GetAutoappointmentwithupdate(IN Purposeid INT, IN Tenantid INT, IN Companyid INT, IN AppointmentstartDate DATETIME,
  IN AppointmentendDate DATETIME, IN appointmentwith INT)
BEGIN
  DECLARE v_last INT DEFAULT IFNULL((SELECT a.appointmentwithid FROM AutoAppointmentWith a WHERE a.tenantid = Tenantid AND a.purposeid = Purposeid), 0);
  SELECT u.UserId, u.UserName FROM Users u JOIN UserAccessTemplate t ON t.UserId = u.UserId AND t.TenantId = Tenantid
  WHERE t.CantakeAppointment = 1 AND u.user_status = 1 AND u.CompanyId = Companyid AND u.UserId <> appointmentwith
    AND NOT EXISTS (SELECT 1 FROM ScheduleXref_Users x JOIN Schedule s ON s.Xref_ScheduleId = x.Xref_ScheduleId
      WHERE x.UserId = u.UserId AND x.StartDate < AppointmentendDate AND x.EndDate > AppointmentstartDate
        AND IFNULL(s.ClassStatus, '') <> 'cancelled')
  ORDER BY u.UserId <= v_last, u.UserId;
END$$
DELIMITER ;

-- Records the trainer a purpose's appointment was given automatically; returns the rows written.
DROP PROCEDURE IF EXISTS Proc_updateautoappointmentwithtime;
DELIMITER $$
CREATE PROCEDURE Proc_updateautoappointmentwithtime(IN tenantid INT, IN porposeid INT, IN Updatedate DATETIME, IN updatefor VARCHAR(50),
  IN updatedby INT, IN appointmentwithid INT, IN oldappointmentwithid INT)
BEGIN
  INSERT INTO AutoAppointmentWith (tenantid, purposeid, appointmentwithid, updatefor, updatedby, updatedate)
  VALUES (tenantid, porposeid, appointmentwithid, updatefor, updatedby, Updatedate)
  ON DUPLICATE KEY UPDATE appointmentwithid = VALUES(appointmentwithid), updatefor = VALUES(updatefor),
    updatedby = VALUES(updatedby), updatedate = VALUES(updatedate);
  SELECT COUNT(*) FROM AutoAppointmentWith a WHERE a.tenantid = tenantid AND a.purposeid = porposeid AND a.appointmentwithid = appointmentwithid;
END$$
DELIMITER ;

-- The member page's basic-info block: the member with his age and his membership running on the club's day.
DROP PROCEDURE IF EXISTS proc_BasicInfoData_byMemberId_TenantId;
DELIMITER $$
CREATE PROCEDURE proc_BasicInfoData_byMemberId_TenantId(IN memberid INT, IN tenantid INT, IN TodayDate VARCHAR(30))
BEGIN
  SELECT m.meco_Commonid, m.meco_FirstName, m.meco_LastName, m.meco_MobileNo, m.meco_EmailAddress, m.meco_Type, m.meco_Gender,
    m.meco_ImageExtension, m.meco_Balance, TIMESTAMPDIFF(YEAR, m.meco_DateOfBirth, TodayDate) AS meco_Age,
    p.Mepi_MemberProductInfoId, g.prod_name, p.Mepi_ActivationDate, p.Mepi_ExpiryDate,
    DATEDIFF(p.Mepi_ExpiryDate, TodayDate) AS DaysLeft
  FROM gym_memberCommon m
  LEFT JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = (SELECT i.Mepi_MemberProductInfoId FROM gym_memberproductinfo i
    WHERE i.Mepi_MemberId = m.meco_Commonid AND i.Mepi_tenantId = tenantid AND DATE(TodayDate) BETWEEN DATE(i.Mepi_ActivationDate) AND DATE(i.Mepi_ExpiryDate)
    ORDER BY i.Mepi_ExpiryDate DESC LIMIT 1)
  LEFT JOIN gym_product g ON g.prod_Id = p.Mepi_ProductID
  WHERE m.meco_Commonid = memberid AND m.meco_tenantId = tenantid;
END$$
DELIMITER ;

-- The block's data: the member, his memberships running on the day, his open follow-ups and his coming appointments.
DROP PROCEDURE IF EXISTS proc_Data_for_Basicinfoblock;
DELIMITER $$
CREATE PROCEDURE proc_Data_for_Basicinfoblock(IN memberid INT, IN tenantid INT, IN TodayDate VARCHAR(30))
BEGIN
  CALL proc_BasicInfoData_byMemberId_TenantId(memberid, tenantid, TodayDate);
  SELECT p.Mepi_MemberProductInfoId, g.prod_name, p.Mepi_ActivationDate, p.Mepi_ExpiryDate, p.Mepi_Status FROM gym_memberproductinfo p
  LEFT JOIN gym_product g ON g.prod_Id = p.Mepi_ProductID
  WHERE p.Mepi_MemberId = memberid AND p.Mepi_tenantId = tenantid AND DATE(TodayDate) BETWEEN DATE(p.Mepi_ActivationDate) AND DATE(p.Mepi_ExpiryDate)
  ORDER BY p.Mepi_ExpiryDate;
  CALL proc_memberAppointment_for_Basicinfoblock_returntable(memberid, tenantid);
  CALL proc_BasicInfo_appointment_Data_byMemberId_TenantId(memberid, tenantid, TodayDate);
END$$
DELIMITER ;

-- The member's open follow-ups, next first.
DROP PROCEDURE IF EXISTS proc_memberAppointment_for_Basicinfoblock_returntable;
DELIMITER $$
CREATE PROCEDURE proc_memberAppointment_for_Basicinfoblock_returntable(IN memberid INT, IN tenantid INT)
BEGIN
  SELECT f.fol_Id, f.fol_Type, f.fol_Status, f.fol_Comments, f.fol_Date, f.fol_NextDate, f.fol_AssignTo, u.UserName AS AssignToName
  FROM gym_followup f LEFT JOIN Users u ON u.UserId = f.fol_AssignTo
  WHERE f.fol_MemberId = memberid AND f.fol_TenantId = tenantid AND IFNULL(f.fol_Status, '') <> 'Closed'
  ORDER BY f.fol_NextDate;
END$$
DELIMITER ;

-- The member's appointments from the day on, with their status.
DROP PROCEDURE IF EXISTS proc_BasicInfo_appointment_Data_byMemberId_TenantId;
DELIMITER $$
CREATE PROCEDURE proc_BasicInfo_appointment_Data_byMemberId_TenantId(IN memberid INT, IN tenantid INT, IN todaydate VARCHAR(30))
BEGIN
  SELECT x.Xref_ScheduleId, x.PurposeName, x.StartDate, x.EndDate, x.StatusId, st.StatusName, s.HostUserId, u.UserName AS HostName
  FROM ScheduleXref_Members x JOIN Schedule s ON s.Xref_ScheduleId = x.Xref_ScheduleId
  LEFT JOIN Schedule_Status st ON st.StatusId = x.StatusId LEFT JOIN Users u ON u.UserId = s.HostUserId
  WHERE x.MemberId = memberid AND x.TenantId = tenantid AND x.StartDate >= DATE(todaydate)
  ORDER BY x.StartDate;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS proc_appointment_Status_Get;
DELIMITER $$
CREATE PROCEDURE proc_appointment_Status_Get()
BEGIN
  SELECT s.StatusId, s.StatusName FROM Schedule_Status s ORDER BY s.StatusId;
END$$
DELIMITER ;

-- The member's status in an appointment, with who set it and why.
DROP PROCEDURE IF EXISTS proc_appointment_Status_Update;
DELIMITER $$
CREATE PROCEDURE proc_appointment_Status_Update(IN scheduleid BIGINT, IN memberid INT, IN statusid SMALLINT, IN updatedby INT, IN reason VARCHAR(1000))
BEGIN
  UPDATE ScheduleXref_Members x SET x.StatusId = statusid, x.UpdatedBy = updatedby, x.UpdatedDate = NOW(), x.Reason = reason
  WHERE x.Xref_ScheduleId = scheduleid AND x.MemberId = memberid;
END$$
DELIMITER ;

-- The member's memberships that run on the check-in day, with where they were bought, their session owner
-- and whether they are suspended (frozen over the day).
DROP PROCEDURE IF EXISTS GetCheckinData;
DELIMITER $$
CREATE PROCEDURE GetCheckinData(IN TenantId INT, IN MemberId INT, IN CheckInDate VARCHAR(30))
BEGIN
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_MemberId, p.Mepi_tenantId, p.Mepi_ProductID, p.Mepi_ProdType, g.prod_name AS Prod_Name,
    IFNULL(t.tent_TenantName, t.tent_Name) AS Location, p.Mepi_ActivationDate AS Mepi_activationDate, p.Mepi_ExpiryDate,
    u.UserName AS SessionOwnerName,
    IF(EXISTS (SELECT 1 FROM Ac_MemberProduct_Freeze f WHERE f.MemberProductInfoId = p.Mepi_MemberProductInfoId
      AND DATE(CheckInDate) BETWEEN DATE(f.FreezFromDate) AND DATE(f.FreezToDate)), 'Suspended', 'Active') AS Status
  FROM gym_memberproductinfo p LEFT JOIN gym_product g ON g.prod_Id = p.Mepi_ProductID
  LEFT JOIN tenant t ON t.tent_tenantId = IFNULL(p.Mepi_BilledAtCenter, p.Mepi_tenantId) LEFT JOIN Users u ON u.UserId = p.Mepi_SessionOwner
  WHERE p.Mepi_MemberId = MemberId AND p.Mepi_tenantId = TenantId
    AND DATE(CheckInDate) BETWEEN DATE(p.Mepi_ActivationDate) AND DATE(p.Mepi_ExpiryDate)
  ORDER BY p.Mepi_ExpiryDate;
END$$
DELIMITER ;

-- A check-in from the back office (the boxes ticked on the check-in pop-up): one time stamp of the member
-- on his membership; returns its id.
DROP PROCEDURE IF EXISTS Checkin_Insert;
DELIMITER $$
CREATE PROCEDURE Checkin_Insert(IN TenantId INT, IN MemberId INT, IN MemberProductInfoId INT, IN ProductId INT, IN ProductType INT,
  IN CheckInDate DATETIME, IN CreatedBy INT)
BEGIN
  INSERT INTO Ac_MemberTimeStamp (TimeStampTenantid, MemberTenantId, MemberID, ProductType, ProductID, AccessStatus, MemberProductInfoid,
    AccessStatusReason, `TimeStamp`, `In`, Createddate, ServerTime, TimeType, MachineTimeVerifiedby)
  VALUES (TenantId, TenantId, MemberId, ProductType, ProductId, 1, MemberProductInfoId, 'Back office check-in',
    CheckInDate, 1, NOW(), NOW(), 'Manual', CreatedBy);
  SELECT LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CheckinInsert;
DELIMITER $$
CREATE PROCEDURE CheckinInsert(IN TenantId INT, IN MemberId INT, IN MemberProductInfoId INT, IN ProductId INT, IN ProductType INT,
  IN CheckInDate DATETIME, IN CreatedBy INT)
BEGIN
  CALL Checkin_Insert(TenantId, MemberId, MemberProductInfoId, ProductId, ProductType, CheckInDate, CreatedBy);
END$$
DELIMITER ;

-- The freeze of the membership that covers the day (none when it runs).
DROP PROCEDURE IF EXISTS GetFreezeStatus_onDate;
DELIMITER $$
CREATE PROCEDURE GetFreezeStatus_onDate(IN MemberProductInfoId INT, IN OnDate DATETIME)
BEGIN
  SELECT f.Id, f.FreezFromDate, f.FreezToDate, f.Status FROM Ac_MemberProduct_Freeze f
  WHERE f.MemberProductInfoId = MemberProductInfoId AND DATE(OnDate) BETWEEN DATE(f.FreezFromDate) AND DATE(f.FreezToDate);
END$$
DELIMITER ;

-- The membership when it runs on the day and is not frozen then.
DROP PROCEDURE IF EXISTS ValidateMembership_ByMemberProductInfoId;
DELIMITER $$
CREATE PROCEDURE ValidateMembership_ByMemberProductInfoId(IN MemberProductInfoId INT, IN OnDate DATETIME)
BEGIN
  SELECT p.Mepi_MemberProductInfoId, p.Mepi_MemberId, p.Mepi_ActivationDate, p.Mepi_ExpiryDate FROM gym_memberproductinfo p
  WHERE p.Mepi_MemberProductInfoId = MemberProductInfoId AND DATE(OnDate) BETWEEN DATE(p.Mepi_ActivationDate) AND DATE(p.Mepi_ExpiryDate)
    AND NOT EXISTS (SELECT 1 FROM Ac_MemberProduct_Freeze f WHERE f.MemberProductInfoId = p.Mepi_MemberProductInfoId
      AND DATE(OnDate) BETWEEN DATE(f.FreezFromDate) AND DATE(f.FreezToDate));
END$$
DELIMITER ;

-- The club's OTP settings of a group (a row = OTP rights in the group).
DROP PROCEDURE IF EXISTS CheckOTPskipsettings;
DELIMITER $$
CREATE PROCEDURE CheckOTPskipsettings(IN otp_tenantid INT, IN otp_setting_groupname VARCHAR(100))
BEGIN
  SELECT s.otp_setting_id, s.otp_setting_pagename_otp, s.otp_for, s.otp_setting_priority FROM otp_setting s
  WHERE s.otp_tenantid = otp_tenantid AND s.otp_setting_groupname = otp_setting_groupname;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CheckOTPskipsettings_CompanyLevel;
DELIMITER $$
CREATE PROCEDURE CheckOTPskipsettings_CompanyLevel(IN otp_companyid INT, IN otp_setting_groupname VARCHAR(100))
BEGIN
  SELECT s.otp_setting_id, s.otp_setting_pagename_otp, s.otp_for, s.otp_setting_priority FROM otp_setting s
  WHERE s.otp_companyid = otp_companyid AND s.otp_setting_groupname = otp_setting_groupname;
END$$
DELIMITER ;

-- The club's OTP setting of a page for SMS or e-mail (priority 1 = OTP may not be skipped).
DROP PROCEDURE IF EXISTS CheckOTPskipsettings_checkbox;
DELIMITER $$
CREATE PROCEDURE CheckOTPskipsettings_checkbox(IN otp_tenantid INT, IN otp_setting_pagename_otp VARCHAR(100), IN memberid VARCHAR(20), IN otpfor VARCHAR(10))
BEGIN
  SELECT s.otp_setting_id, s.otp_setting_priority FROM otp_setting s
  WHERE s.otp_tenantid = otp_tenantid AND s.otp_setting_pagename_otp = otp_setting_pagename_otp AND s.otp_for = otpfor
  ORDER BY s.otp_setting_priority;
END$$
DELIMITER ;

-- The centres assigned to the user by city, state, account manager and club (NULL, '' or -1 = any), a page of
-- 50 (pageid from 1; 0 = all), then the club's parameters of the master classes listed in masCat.
DROP PROCEDURE IF EXISTS Center_AssignedToUser_GetAll;
DELIMITER $$
CREATE PROCEDURE Center_AssignedToUser_GetAll(IN userId VARCHAR(20), IN tenantCity VARCHAR(100), IN accountManager VARCHAR(20), IN masCat TEXT,
  IN tenantid VARCHAR(20), IN tenantState VARCHAR(20), IN pageid INT)
BEGIN
  DECLARE v_rows BIGINT UNSIGNED DEFAULT IF(pageid > 0, 50, 18446744073709551615);
  DECLARE v_from BIGINT UNSIGNED DEFAULT IF(pageid > 0, (pageid - 1) * 50, 0);
  SELECT t.tent_tenantId, IFNULL(t.tent_TenantName, t.tent_Name) AS tent_Name, t.tent_City AS tent_city, c.Cima_CityName AS cima_cityName,
    t.tent_State AS tent_state, s.Stma_StateName AS stma_stateName, t.tent_AccountManager, m.UserName AS AccountManager
  FROM tenant t JOIN UserTenantAccessLink l ON l.utal_tenantId = t.tent_tenantId AND l.utal_userId = userId
  LEFT JOIN CityMaster c ON c.Cima_CityCode = t.tent_City LEFT JOIN StateMaster s ON s.Stma_StateCode = t.tent_State
  LEFT JOIN Users m ON m.UserId = t.tent_AccountManager
  WHERE (IFNULL(tenantCity, '') IN ('', '-1') OR t.tent_City = tenantCity) AND (IFNULL(tenantState, '') IN ('', '-1') OR t.tent_State = tenantState)
    AND (IFNULL(accountManager, '') IN ('', '-1') OR t.tent_AccountManager = accountManager)
    AND (IFNULL(tenantid, '') IN ('', '-1') OR t.tent_tenantId = tenantid)
  ORDER BY tent_Name
  LIMIT v_from, v_rows;
  SELECT p.PRM_Id, p.PRM_Class, p.PRM_TEXT, p.PRM_Value, p.prm_Status FROM gym_Parameters p
  WHERE FIND_IN_SET(p.PRM_Class, masCat) AND p.PRM_TenantID = IF(IFNULL(tenantid, '') IN ('', '-1'), p.PRM_TenantID, tenantid)
    AND p.PRM_TenantID IN (SELECT l.utal_tenantId FROM UserTenantAccessLink l WHERE l.utal_userId = userId)
  ORDER BY p.PRM_Class, p.PRM_TEXT;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Center_AssignedToUser_GetAll_New;
DELIMITER $$
CREATE PROCEDURE Center_AssignedToUser_GetAll_New(IN userId VARCHAR(20), IN tenantCity VARCHAR(100), IN accountManager VARCHAR(20), IN masCat TEXT,
  IN tenantid VARCHAR(20), IN tenantState VARCHAR(20))
BEGIN
  CALL Center_AssignedToUser_GetAll(userId, tenantCity, accountManager, masCat, tenantid, tenantState, 0);
END$$
DELIMITER ;

-- The club's staff, by department, for the customer owner lists (club NULL = the tenant's own).
DROP PROCEDURE IF EXISTS proc_ClientRepNew_GetAll;
DELIMITER $$
CREATE PROCEDURE proc_ClientRepNew_GetAll(IN tenantid INT, IN club VARCHAR(20))
BEGIN
  SELECT u.UserId AS user_userId, u.UserName AS UsreName, u.UserName, u.Department AS user_Department, u.user_status
  FROM Users u JOIN UserTenantAccessLink l ON l.utal_userId = u.UserId AND l.utal_tenantId = IF(IFNULL(club, '') = '', tenantid, club)
  ORDER BY u.Department, u.UserName;
END$$
DELIMITER ;

-- The POS enquiry form: [0] the club, [1] its clubs to choose, [2] the default age, [3] the fields of the
-- enquiry form, [4] the digits of mobile and phone numbers.
DROP PROCEDURE IF EXISTS MEMBERCOMMON_FIELDS_ENQUIRYPOS;
DELIMITER $$
CREATE PROCEDURE MEMBERCOMMON_FIELDS_ENQUIRYPOS(IN tenantid INT)
BEGIN
  SELECT t.tent_tenantId, IFNULL(t.tent_TenantName, t.tent_Name) AS tent_Name FROM tenant t WHERE t.tent_tenantId = tenantid;
  SELECT o.tent_tenantId, IFNULL(o.tent_TenantName, o.tent_Name) AS tent_Name FROM tenant t JOIN tenant o ON o.tent_CompanyId = t.tent_CompanyId
  WHERE t.tent_tenantId = tenantid ORDER BY tent_Name;
  SELECT t.tent_DefaultAge FROM tenant t WHERE t.tent_tenantId = tenantid AND t.tent_DefaultAge IS NOT NULL;
  SELECT f.Field_Name, f.Field_Caption, f.ControlType, IF(f.Req_Validate = 1, 'true', 'false') AS REQ_VALIDATE, f.Section
  FROM MemberCommon_Fields f WHERE f.tenantid = tenantid AND f.Page_Name = 'enquirypos' ORDER BY f.SortOrder, f.Field_Id;
  SELECT IFNULL(t.tent_mobiledigit, 10) AS tent_mobiledigit, IFNULL(t.tent_phonedigit, 8) AS tent_phonedigit FROM tenant t WHERE t.tent_tenantId = tenantid;
END$$
DELIMITER ;

-- A member's search record (the fields the search index keeps), by id or for a comma list of ids.
DROP PROCEDURE IF EXISTS ElasticSearch_GetMemberDetails;
DELIMITER $$
CREATE PROCEDURE ElasticSearch_GetMemberDetails(IN MemberId INT)
BEGIN
  CALL GetMemberByIds(MemberId);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetMemberByIds;
DELIMITER $$
CREATE PROCEDURE GetMemberByIds(IN clientIds TEXT)
BEGIN
  SELECT m.meco_Commonid, t.tent_CompanyId AS companyid, t.tent_CompanyId AS meco_companyid, m.meco_tenantId AS meco_tenantid,
    IFNULL(t.tent_TenantName, t.tent_Name) AS meco_tenantname, m.meco_NameofOrg, m.meco_FirstName AS meco_Firstname,
    m.meco_LastName AS meco_Lastname, m.meco_MiddleName, IF(m.meco_ImageExtension IS NULL, '', CONCAT(m.meco_Commonid, m.meco_ImageExtension)) AS meco_photo,
    m.meco_EmailAddress AS meco_Emailaddress, m.meco_MobileNo, m.meco_SecondMobileNo, m.meco_OfficeTelno, m.meco_Fax, m.meco_HomeNo,
    m.meco_SecondLandlineNo, m.meco_Status, m.meco_Nationality, e.MemberEnrollmentKey AS meco_enrollmentkey,
    IFNULL(e.MemberEnrollmentKey_new, 0) AS meco_enrollmentkey_New, m.meco_Type, m.meco_addrLocatoin, m.meco_addrLocatoin AS meco_addrlocation,
    m.meco_nationalIn AS meco_NationalIn, h.tent_tenantId AS meco_homeclubtenantid, IFNULL(h.tent_TenantName, h.tent_Name) AS meco_homeclubtenantname
  FROM gym_memberCommon m LEFT JOIN tenant t ON t.tent_tenantId = m.meco_tenantId LEFT JOIN tenant h ON h.tent_tenantId = m.meco_Clubid
  LEFT JOIN Ac_MemberEnrollment e ON e.MemberEnrollmentID = (SELECT MAX(x.MemberEnrollmentID) FROM Ac_MemberEnrollment x WHERE x.MemberId = m.meco_Commonid)
  WHERE FIND_IN_SET(m.meco_Commonid, clientIds)
  ORDER BY m.meco_Commonid;
END$$
DELIMITER ;

-- A failed search-index operation of a member with the server's reply.
DROP PROCEDURE IF EXISTS ElasticSearch_ErrorLog;
DELIMITER $$
CREATE PROCEDURE ElasticSearch_ErrorLog(IN MemberId INT, IN response TEXT, IN optType VARCHAR(50))
BEGIN
  INSERT INTO ElasticSearch_ErrorLog (MemberId, response, optType) VALUES (MemberId, response, optType);
END$$
DELIMITER ;

-- A POS enquiry (the parameter set of SaveEnquiry_POS): the client and his follow-up, as InsertMemberCommon
-- saves an enquiry; returns the new client's id.
DROP PROCEDURE IF EXISTS InsertMemberCommon_POS;
DELIMITER $$
CREATE PROCEDURE InsertMemberCommon_POS(
  IN meco_tenantid INT, IN meco_Lastname VARCHAR(100), IN meco_Firstname VARCHAR(100),
  IN meco_MiddleName VARCHAR(100), IN meco_EnrollmentDate DATETIME, IN meco_EnquiryDate DATETIME,
  IN meco_HomeNo VARCHAR(50), IN meco_MobileNo VARCHAR(50), IN meco_Emailaddress VARCHAR(200),
  IN meco_HostuserID VARCHAR(20), IN meco_Status VARCHAR(50), IN meco_CreatedBy VARCHAR(20),
  IN meco_CreatedDate DATETIME, IN meco_HomeSTDCode VARCHAR(10), IN meco_HomeCountryCode VARCHAR(10),
  IN meco_MobileCountryCode VARCHAR(10), IN membertype VARCHAR(50), IN exportedfrom VARCHAR(100),
  IN followuptype VARCHAR(100), IN followupstatus VARCHAR(50), IN callresponse VARCHAR(200),
  IN callcomments VARCHAR(1000), IN callconvertibility VARCHAR(100), IN followupdate DATETIME,
  IN nextfollowupdate DATETIME, IN recordstatus VARCHAR(50), IN expecteddate DATETIME, IN expectedamt INT,
  IN Clubid INT, IN FollowupReq TINYINT, IN meco_type VARCHAR(50), IN meco_clientlanguage INT,
  IN AssignTo VARCHAR(20), IN meco_maritalstatus VARCHAR(50), IN meco_clienttype VARCHAR(100))
BEGIN
  CALL InsertMemberCommon(
    meco_tenantid, meco_Lastname, meco_Firstname, meco_MiddleName, meco_EnrollmentDate, NULL, NULL, NULL, NULL,
    meco_EnquiryDate, NULL, meco_HomeNo, meco_MobileNo, NULL, NULL, NULL, NULL, NULL, meco_Emailaddress, NULL, NULL,
    NULL, NULL, NULL, meco_type, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, meco_HostuserID, NULL,
    meco_Status, NULL, NULL, meco_CreatedBy, meco_CreatedDate, NULL, meco_HomeSTDCode, NULL, NULL,
    meco_HomeCountryCode, NULL, meco_MobileCountryCode, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL,
    NULL, NULL, membertype, exportedfrom, followuptype, followupstatus, callresponse, callcomments,
    callconvertibility, followupdate, nextfollowupdate, recordstatus, expecteddate, expectedamt, Clubid, FollowupReq,
    NULL, NULL, meco_clientlanguage, AssignTo, meco_maritalstatus, meco_clienttype, NULL, NULL, NULL, NULL);
END$$
DELIMITER ;

-- A web-purchase enquiry (the parameter set of SaveEnquiry_WebPurchase, its created date as dd-MMM-yyyy hh:mm tt):
-- the client and his follow-up as InsertMemberCommon saves them, or the client already known (meco_commonid);
-- returns the client's id.
DROP PROCEDURE IF EXISTS InsertMemberCommon_webpurchase;
DELIMITER $$
CREATE PROCEDURE InsertMemberCommon_webpurchase(
  IN meco_tenantid INT, IN meco_Lastname VARCHAR(100), IN meco_Firstname VARCHAR(100),
  IN meco_MiddleName VARCHAR(100), IN meco_EnrollmentDate DATETIME, IN meco_DateOfBirth DATE,
  IN meco_Gender VARCHAR(20), IN meco_Anniversary DATETIME, IN meco_SpouseName VARCHAR(100),
  IN meco_EnquiryDate DATETIME, IN meco_OfficeTelno VARCHAR(50), IN meco_HomeNo VARCHAR(50),
  IN meco_MobileNo VARCHAR(50), IN meco_Fax VARCHAR(50), IN meco_Source VARCHAR(100),
  IN meco_Addressline1 VARCHAR(500), IN meco_addressline2 VARCHAR(500), IN meco_addressline3 VARCHAR(500),
  IN meco_Emailaddress VARCHAR(200), IN meco_addrLocatoin VARCHAR(200), IN meco_addrCountry INT,
  IN meco_addrCity VARCHAR(100), IN meco_addrState INT, IN meco_addrPinCode VARCHAR(20), IN meco_Type VARCHAR(50),
  IN meco_NameofOrg VARCHAR(200), IN meco_Designation VARCHAR(100), IN meco_Salary VARCHAR(50),
  IN meco_Occuption VARCHAR(100), IN meco_FitnessGoal VARCHAR(200), IN meco_bloodgroup VARCHAR(20),
  IN meco_Height VARCHAR(20), IN meco_weight VARCHAR(20), IN meco_PreferredWorkOuttime VARCHAR(100),
  IN meco_Promised VARCHAR(200), IN meco_HostuserID VARCHAR(20), IN meco_deleted VARCHAR(10),
  IN meco_Status VARCHAR(50), IN meco_MembershipType INT, IN meco_EnquiryType VARCHAR(100),
  IN meco_CreatedBy VARCHAR(20), IN meco_CreatedDate VARCHAR(30), IN meco_OfficeSTDCode VARCHAR(10),
  IN meco_HomeSTDCode VARCHAR(10), IN meco_FaxSTDCode VARCHAR(10), IN meco_OfficeCountryCode VARCHAR(10),
  IN meco_HomeCountryCode VARCHAR(10), IN meco_FaxCountryCode VARCHAR(10), IN meco_MobileCountryCode VARCHAR(10),
  IN meco_Preferred_Course VARCHAR(100), IN meco_PreferredLanguages VARCHAR(100),
  IN meco_preferred_timingsFirst VARCHAR(100), IN meco_preferred_timingsScnd VARCHAR(100),
  IN meco_workshop_intrestedIn VARCHAR(200), IN meco_InterestedInJobWithUs SMALLINT,
  IN meco_hostelAccommodation SMALLINT, IN meco_productInterestedIn VARCHAR(200),
  IN meco_SecondMobileCountryCode VARCHAR(10), IN meco_SecondMobileNo VARCHAR(50),
  IN meco_SecondLandLineCountryCode VARCHAR(10), IN meco_SecondLandLineSTDCode VARCHAR(10),
  IN meco_SecondLandlineNo VARCHAR(50), IN meco_EmergencyContactNo VARCHAR(50),
  IN meco_EmergencyContactPerson VARCHAR(100), IN meco_club INT, IN meco_facebookId VARCHAR(100),
  IN meco_twitterId VARCHAR(100), IN meco_orkutId VARCHAR(100), IN meco_linkedinId VARCHAR(100),
  IN meco_medicalAlert VARCHAR(500), IN meco_personalinterest VARCHAR(200), IN meco_NationalIn VARCHAR(100),
  IN meco_Nationality VARCHAR(100), IN meco_ReferredBy INT, IN meco_accesscardissued SMALLINT,
  IN meco_accesscardissuedate DATETIME, IN meco_ethnicity VARCHAR(100), IN meco_generalInfo VARCHAR(1000),
  IN meco_personalizeMessage VARCHAR(1000), IN meco_marketingPreferences VARCHAR(200), IN membertype VARCHAR(50),
  IN exportedfrom VARCHAR(100), IN followuptype VARCHAR(100), IN followupstatus VARCHAR(50),
  IN callresponse VARCHAR(200), IN callcomments VARCHAR(1000), IN callconvertibility VARCHAR(100),
  IN followupdate DATETIME, IN nextfollowupdate DATETIME, IN recordstatus VARCHAR(50), IN expecteddate DATETIME,
  IN expectedamt INT, IN Clubid INT, IN FollowupReq TINYINT, IN Termsandcondition VARCHAR(100),
  IN productid VARCHAR(50), IN activationdate DATETIME, IN referencekey VARCHAR(100), IN meco_commonid INT,
  IN meco_purchasedate DATETIME, IN meco_imagepath VARCHAR(500), IN campaignid VARCHAR(50),
  IN extra_comments VARCHAR(1000), IN VoucherNumber VARCHAR(100))
BEGIN
  IF IFNULL(meco_commonid, 0) > 0 THEN
    SELECT meco_commonid;
  ELSE
    CALL InsertMemberCommon(
      meco_tenantid, meco_Lastname, meco_Firstname, meco_MiddleName, meco_EnrollmentDate, meco_DateOfBirth,
      meco_Gender, meco_Anniversary, meco_SpouseName, meco_EnquiryDate, meco_OfficeTelno, meco_HomeNo, meco_MobileNo,
      meco_Fax, meco_Source, meco_Addressline1, meco_addressline2, meco_addressline3, meco_Emailaddress,
      meco_addrLocatoin, meco_addrCountry, meco_addrCity, meco_addrState, meco_addrPinCode, meco_Type, meco_NameofOrg,
      meco_Designation, meco_Salary, meco_Occuption, meco_FitnessGoal, meco_bloodgroup, meco_Height, meco_weight,
      meco_PreferredWorkOuttime, meco_Promised, meco_HostuserID, meco_deleted, meco_Status, meco_MembershipType,
      meco_EnquiryType, meco_CreatedBy, STR_TO_DATE(meco_CreatedDate, '%d-%b-%Y %h:%i %p'), meco_OfficeSTDCode,
      meco_HomeSTDCode, meco_FaxSTDCode, meco_OfficeCountryCode, meco_HomeCountryCode, meco_FaxCountryCode,
      meco_MobileCountryCode, meco_Preferred_Course, meco_PreferredLanguages, meco_preferred_timingsFirst,
      meco_preferred_timingsScnd, meco_workshop_intrestedIn, meco_InterestedInJobWithUs, meco_hostelAccommodation,
      meco_productInterestedIn, meco_SecondMobileCountryCode, meco_SecondMobileNo, meco_SecondLandLineCountryCode,
      meco_SecondLandLineSTDCode, meco_SecondLandlineNo, meco_EmergencyContactNo, meco_EmergencyContactPerson,
      meco_club, meco_facebookId, meco_twitterId, meco_orkutId, meco_linkedinId, meco_medicalAlert,
      meco_personalinterest, meco_NationalIn, meco_Nationality, meco_ReferredBy, meco_accesscardissued,
      meco_accesscardissuedate, meco_ethnicity, meco_generalInfo, meco_personalizeMessage, meco_marketingPreferences,
      membertype, exportedfrom, followuptype, followupstatus, callresponse, callcomments, callconvertibility,
      followupdate, nextfollowupdate, recordstatus, expecteddate, expectedamt, Clubid, FollowupReq, NULL, NULL, NULL,
      NULL, NULL, NULL, NULL, NULL, NULL, NULL);
  END IF;
END$$
DELIMITER ;

-- The member form's look-ups: members a referrer may be (name or mobile containing the text, as one JSON
-- array), the organisations of the club's clients, the club's languages with the client's own, his type and
-- the club's members holding a mobile number.
DROP PROCEDURE IF EXISTS GetReferredBy;
DELIMITER $$
CREATE PROCEDURE GetReferredBy(IN tenantid INT, IN text VARCHAR(200))
BEGIN
  SELECT IFNULL(JSON_ARRAYAGG(JSON_OBJECT('id', m.meco_Commonid, 'name', TRIM(CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, ''))),
    'mobile', m.meco_MobileNo)), '[]') AS ReferredBy
  FROM gym_memberCommon m
  WHERE m.meco_tenantId = tenantid AND (CONCAT(IFNULL(m.meco_FirstName, ''), ' ', IFNULL(m.meco_LastName, '')) LIKE CONCAT('%', text, '%')
    OR m.meco_MobileNo LIKE CONCAT('%', text, '%'));
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetNameOfOrganization;
DELIMITER $$
CREATE PROCEDURE GetNameOfOrganization(IN tenantId INT)
BEGIN
  SELECT DISTINCT m.meco_NameofOrg FROM gym_memberCommon m
  WHERE m.meco_tenantId = tenantId AND IFNULL(m.meco_NameofOrg, '') <> '' ORDER BY m.meco_NameofOrg;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetlanguageList;
DELIMITER $$
CREATE PROCEDURE GetlanguageList(IN TenantId INT, IN MemberID INT)
BEGIN
  SELECT l.id, l.name, IFNULL((SELECT m.meco_clientlanguage FROM gym_memberCommon m WHERE m.meco_Commonid = MemberID), 0) AS language
  FROM Tenant_Language l WHERE l.tenantid = TenantId ORDER BY l.id;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS GetMemberType;
DELIMITER $$
CREATE PROCEDURE GetMemberType(IN CommonId INT)
BEGIN
  SELECT m.meco_Type, m.meco_membertype, m.meco_clienttype FROM gym_memberCommon m WHERE m.meco_Commonid = CommonId;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CheckDuplicateMobileNo;
DELIMITER $$
CREATE PROCEDURE CheckDuplicateMobileNo(IN tenantid INT, IN MobileNo VARCHAR(50))
BEGIN
  SELECT m.meco_Commonid, m.meco_FirstName, m.meco_LastName FROM gym_memberCommon m
  WHERE m.meco_tenantId = tenantid AND m.meco_MobileNo = MobileNo;
END$$
DELIMITER ;

-- The enquiry type and source of the member's latest enquiry in his history.
DROP PROCEDURE IF EXISTS UpdateEnquiryHistory;
DELIMITER $$
CREATE PROCEDURE UpdateEnquiryHistory(IN MemberId INT, IN enhi_EnquiryType VARCHAR(100), IN enhi_Source VARCHAR(100))
BEGIN
  UPDATE gym_enquiryhistory h SET h.enhi_EnquiryType = enhi_EnquiryType, h.enhi_Source = enhi_Source
  WHERE h.enhi_Id = (SELECT x.enhi_Id FROM (SELECT MAX(e.enhi_Id) AS enhi_Id FROM gym_enquiryhistory e WHERE e.enhi_commonId = MemberId) x);
END$$
DELIMITER ;
