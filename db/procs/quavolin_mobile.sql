-- Procedures of 006's Malderix (the owner's mobile dashboard), through 009's Malderix.
-- The dashboard sends the user and the day (@UserId, @CurrentDate), or the club and the day
-- (@TenantId, @CurrentDate) for one club; a club's figures are those of the day and of its month.

-- Collections: the payments taken on the day and in its month, per club the user reaches.
DROP PROCEDURE IF EXISTS Malderix_Collection_Get;
DELIMITER $$
CREATE PROCEDURE Malderix_Collection_Get(IN UserId INT, IN CurrentDate DATETIME)
BEGIN
  SELECT t.tent_tenantId, IFNULL(t.tent_TenantName, t.tent_Name) AS CenterName,
    IFNULL(SUM(IF(DATE(p.Bipy_AppliedDate) = DATE(CurrentDate), p.Bipy_AmountPaid, 0)), 0) AS TodayCollection,
    IFNULL(SUM(p.Bipy_AmountPaid), 0) AS MonthCollection
  FROM UserTenantAccessLink l JOIN tenant t ON t.tent_tenantId = l.utal_tenantId
  LEFT JOIN gym_billingpayment p ON p.Bipy_tenantId = t.tent_tenantId AND p.Bipy_AppliedDate >= DATE_FORMAT(CurrentDate, '%Y-%m-01')
    AND p.Bipy_AppliedDate < DATE(CurrentDate) + INTERVAL 1 DAY
  WHERE l.utal_userId = UserId
  GROUP BY t.tent_tenantId, CenterName ORDER BY CenterName;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS Malderix_Collection_Tenantwise_Get;
DELIMITER $$
CREATE PROCEDURE Malderix_Collection_Tenantwise_Get(IN TenantId INT, IN CurrentDate DATETIME)
BEGIN
  SELECT t.tent_tenantId, IFNULL(t.tent_TenantName, t.tent_Name) AS CenterName,
    IFNULL(SUM(IF(DATE(p.Bipy_AppliedDate) = DATE(CurrentDate), p.Bipy_AmountPaid, 0)), 0) AS TodayCollection,
    IFNULL(SUM(p.Bipy_AmountPaid), 0) AS MonthCollection
  FROM tenant t
  LEFT JOIN gym_billingpayment p ON p.Bipy_tenantId = t.tent_tenantId AND p.Bipy_AppliedDate >= DATE_FORMAT(CurrentDate, '%Y-%m-01')
    AND p.Bipy_AppliedDate < DATE(CurrentDate) + INTERVAL 1 DAY
  WHERE t.tent_tenantId = TenantId
  GROUP BY t.tent_tenantId, CenterName;
END$$
DELIMITER ;

-- Enquiries taken on the day and in its month, per club the user reaches.
DROP PROCEDURE IF EXISTS Malderix_Enquiry_Get;
DELIMITER $$
CREATE PROCEDURE Malderix_Enquiry_Get(IN UserId INT, IN CurrentDate DATETIME)
BEGIN
  SELECT t.tent_tenantId, IFNULL(t.tent_TenantName, t.tent_Name) AS CenterName,
    COUNT(IF(DATE(m.meco_enquiryDate) = DATE(CurrentDate), 1, NULL)) AS TodayEnquiry, COUNT(m.meco_Commonid) AS MonthEnquiry
  FROM UserTenantAccessLink l JOIN tenant t ON t.tent_tenantId = l.utal_tenantId
  LEFT JOIN gym_memberCommon m ON m.meco_tenantId = t.tent_tenantId AND m.meco_enquiryDate >= DATE_FORMAT(CurrentDate, '%Y-%m-01')
    AND m.meco_enquiryDate < DATE(CurrentDate) + INTERVAL 1 DAY
  WHERE l.utal_userId = UserId
  GROUP BY t.tent_tenantId, CenterName ORDER BY CenterName;
END$$
DELIMITER ;

-- The follow-ups due on the day, done (closed) and pending, per club the user reaches.
DROP PROCEDURE IF EXISTS Malderix_TodayFollowup_Get;
DELIMITER $$
CREATE PROCEDURE Malderix_TodayFollowup_Get(IN UserId INT, IN CurrentDate DATETIME)
BEGIN
  SELECT t.tent_tenantId, IFNULL(t.tent_TenantName, t.tent_Name) AS CenterName,
    COUNT(IF(f.fol_Status = 'Closed', 1, NULL)) AS DoneFU, COUNT(IF(IFNULL(f.fol_Status, '') <> 'Closed', f.fol_Id, NULL)) AS PendingFU
  FROM UserTenantAccessLink l JOIN tenant t ON t.tent_tenantId = l.utal_tenantId
  LEFT JOIN gym_followup f ON f.fol_TenantId = t.tent_tenantId AND DATE(f.fol_NextDate) = DATE(CurrentDate)
  WHERE l.utal_userId = UserId
  GROUP BY t.tent_tenantId, CenterName ORDER BY CenterName;
END$$
DELIMITER ;

-- The follow-ups due in the month up to the day, done and pending, and those done per day on average.
DROP PROCEDURE IF EXISTS Malderix_MonthlyFollowup_Get;
DELIMITER $$
CREATE PROCEDURE Malderix_MonthlyFollowup_Get(IN UserId INT, IN CurrentDate DATETIME)
BEGIN
  SELECT t.tent_tenantId, IFNULL(t.tent_TenantName, t.tent_Name) AS CenterName,
    COUNT(IF(f.fol_Status = 'Closed', 1, NULL)) AS DoneFU, COUNT(IF(IFNULL(f.fol_Status, '') <> 'Closed', f.fol_Id, NULL)) AS PendingFU,
    ROUND(COUNT(IF(f.fol_Status = 'Closed', 1, NULL)) / DAYOFMONTH(CurrentDate)) AS AvgFU
  FROM UserTenantAccessLink l JOIN tenant t ON t.tent_tenantId = l.utal_tenantId
  LEFT JOIN gym_followup f ON f.fol_TenantId = t.tent_tenantId AND f.fol_NextDate >= DATE_FORMAT(CurrentDate, '%Y-%m-01')
    AND f.fol_NextDate < DATE(CurrentDate) + INTERVAL 1 DAY
  WHERE l.utal_userId = UserId
  GROUP BY t.tent_tenantId, CenterName ORDER BY CenterName;
END$$
DELIMITER ;

-- The app's login: the active user of the company with this login and password.
DROP PROCEDURE IF EXISTS Malderix_Login;
DELIMITER $$
CREATE PROCEDURE Malderix_Login(IN username VARCHAR(100), IN companyid INT, IN password VARCHAR(200))
BEGIN
  SELECT u.UserId, u.UserName, u.CompanyId FROM Users u
  WHERE u.User_Logon = username AND u.CompanyId = companyid AND u.user_password = BINARY password AND u.user_status = 1;
END$$
DELIMITER ;
