-- Procedures of 006's Users, centres, company and masters (issue 21), through 009's Users,
-- CenterHeaderDAL, FFDataLayer and ProductTypemasterDAL. Parameters carry the names the code gives them.

-- The user of a company with this login and password (no row when any of them does not match).
DROP PROCEDURE IF EXISTS Users_GetByCompany;
DELIMITER $$
CREATE PROCEDURE Users_GetByCompany(IN username VARCHAR(100), IN companyid INT, IN password VARCHAR(200))
BEGIN
  SELECT u.UserId AS user_userId, u.User_Logon AS user_logon, u.CompanyId AS user_companyId, u.user_password,
    u.user_status, u.user_ipSetting, u.user_FirstName, u.user_lastName, c.comp_Name AS Comp_Name
  FROM Users u LEFT JOIN Company c ON c.comp_CompanyId = u.CompanyId
  WHERE u.User_Logon = username AND u.CompanyId = companyid AND u.user_password = password;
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
  WHERE u.UserId = UserId AND u.user_password = OldPassword;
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
