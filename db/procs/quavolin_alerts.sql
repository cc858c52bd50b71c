-- Procedures of 009's BusinessAlerts that 006's BusinessAlerts calls: the alerts across companies and
-- their centres (tenant.tent_CompanyId). A company id of 0 or NULL means every company. Enquiries are
-- gym_enquiryhistory rows, follow-ups gym_followup rows, bills gym_billing rows.

DROP PROCEDURE IF EXISTS proc_GetAllCompany;
DELIMITER $$
CREATE PROCEDURE proc_GetAllCompany()
BEGIN
  SELECT c.comp_CompanyId, c.comp_Name FROM Company c WHERE c.comp_Status = 1 ORDER BY c.comp_Name;
END$$
DELIMITER ;

-- Per centre: whether an enquiry, a follow-up and a bill were created in the last NumberOfDays days
-- (the column is NULL when not), and the date of the last one of each.
DROP PROCEDURE IF EXISTS proc_billing_enquiry_Followupnotcreatednumberofdays;
DELIMITER $$
CREATE PROCEDURE proc_billing_enquiry_Followupnotcreatednumberofdays(IN CompanyId INT, IN NumberOfDays INT)
BEGIN
  SELECT x.CompanyName, x.TenantID, x.TenantName,
         IF(x.LastEnquiry >= x.Since, 'Yes', NULL) AS Enquiry, x.LastEnquiry AS `Last Created Enquiry`,
         IF(x.LastFollowup >= x.Since, 'Yes', NULL) AS `Follow up`, x.LastFollowup AS `Last Created Followup`,
         IF(x.LastBill >= x.Since, 'Yes', NULL) AS Billing, x.LastBill AS `Last CreatedBill Date`, x.CompanyUrl AS `Company Url`
  FROM (SELECT c.comp_Name AS CompanyName, t.tent_tenantId AS TenantID, t.tent_Name AS TenantName, c.comp_website AS CompanyUrl,
               DATE_SUB(CURDATE(), INTERVAL IFNULL(NumberOfDays, 0) DAY) AS Since,
               (SELECT MAX(e.enhi_enquiryDate) FROM gym_enquiryhistory e WHERE e.enhi_tenantId = t.tent_tenantId) AS LastEnquiry,
               (SELECT MAX(f.fol_CreatedDate) FROM gym_followup f WHERE f.fol_TenantId = t.tent_tenantId) AS LastFollowup,
               (SELECT MAX(b.Bill_CreatedDate) FROM gym_billing b WHERE b.Bill_TenantId = t.tent_tenantId) AS LastBill
          FROM tenant t JOIN Company c ON c.comp_CompanyId = t.tent_CompanyId
         WHERE IFNULL(CompanyId, 0) = 0 OR c.comp_CompanyId = CompanyId) x
  ORDER BY x.CompanyName, x.TenantID;
END$$
DELIMITER ;

-- Companies none of whose users logged in during the last NumberOfDays days, with the last login.
DROP PROCEDURE IF EXISTS proc_CompanyUserNotLoggedIN;
DELIMITER $$
CREATE PROCEDURE proc_CompanyUserNotLoggedIN(IN CompanyId INT, IN NumberOfDays INT)
BEGIN
  SELECT c.comp_CompanyId AS CompanyID, c.comp_Name AS CompnyName, MAX(u.user_LastLoginDate) AS `Last Login`,
         DATEDIFF(CURDATE(), MAX(u.user_LastLoginDate)) AS numberofday, c.comp_website AS `Company Url`
    FROM Company c LEFT JOIN Users u ON u.CompanyId = c.comp_CompanyId
   WHERE IFNULL(CompanyId, 0) = 0 OR c.comp_CompanyId = CompanyId
   GROUP BY c.comp_CompanyId, c.comp_Name, c.comp_website
  HAVING MAX(u.user_LastLoginDate) IS NULL OR MAX(u.user_LastLoginDate) < DATE_SUB(CURDATE(), INTERVAL IFNULL(NumberOfDays, 0) DAY)
   ORDER BY c.comp_Name;
END$$
DELIMITER ;

-- Per centre: enquiries, follow-ups and bills created per day on average from FromDate to ToDate.
DROP PROCEDURE IF EXISTS proc_GETAVERAGEFOLLOWUPENQUIRYBILLING;
DELIMITER $$
CREATE PROCEDURE proc_GETAVERAGEFOLLOWUPENQUIRYBILLING(IN CompanyId INT, IN FromDate DATE, IN ToDate DATE)
BEGIN
  DECLARE v_days INT DEFAULT GREATEST(DATEDIFF(ToDate, FromDate) + 1, 1);
  SELECT c.comp_Name AS CompanyName, t.tent_tenantId AS TenantID, t.tent_Name AS TenantName,
         ROUND((SELECT COUNT(*) FROM gym_enquiryhistory e WHERE e.enhi_tenantId = t.tent_tenantId
                AND e.enhi_enquiryDate >= FromDate AND e.enhi_enquiryDate < ToDate + INTERVAL 1 DAY) / v_days, 2) AS Enquiry,
         ROUND((SELECT COUNT(*) FROM gym_followup f WHERE f.fol_TenantId = t.tent_tenantId
                AND f.fol_CreatedDate >= FromDate AND f.fol_CreatedDate < ToDate + INTERVAL 1 DAY) / v_days, 2) AS FollowUp,
         ROUND((SELECT COUNT(*) FROM gym_billing b WHERE b.Bill_TenantId = t.tent_tenantId
                AND b.Bill_CreatedDate >= FromDate AND b.Bill_CreatedDate < ToDate + INTERVAL 1 DAY) / v_days, 2) AS Billing,
         c.comp_website AS `Company Url`
    FROM tenant t JOIN Company c ON c.comp_CompanyId = t.tent_CompanyId
   WHERE IFNULL(CompanyId, 0) = 0 OR c.comp_CompanyId = CompanyId
   ORDER BY c.comp_Name, t.tent_tenantId;
END$$
DELIMITER ;

-- Per centre: of the follow-ups due (next follow-up date) from FromDate to ToDate and already past,
-- those missed: no later follow-up of that member was made by their due day.
DROP PROCEDURE IF EXISTS proc_FOLLOWUPMISSEDPERCENTAGE;
DELIMITER $$
CREATE PROCEDURE proc_FOLLOWUPMISSEDPERCENTAGE(IN CompanyId INT, IN FromDate DATE, IN ToDate DATE)
BEGIN
  SELECT x.CompanyName, x.TenantID, x.TenantName,
         IF(x.Total = 0, 0, ROUND(100 * x.Missed / x.Total, 2)) AS `Missed Percentage`, x.Missed AS `Total Missed`,
         x.Total AS `Total Count`, x.CompanyUrl AS `Company Url`
  FROM (SELECT c.comp_Name AS CompanyName, t.tent_tenantId AS TenantID, t.tent_Name AS TenantName, c.comp_website AS CompanyUrl,
               COUNT(f.fol_Id) AS Total,
               IFNULL(SUM(f.fol_Id IS NOT NULL AND NOT EXISTS (SELECT 1 FROM gym_followup n WHERE n.fol_TenantId = f.fol_TenantId AND n.fol_MemberId = f.fol_MemberId
                                      AND n.fol_Id <> f.fol_Id AND n.fol_Date >= f.fol_Date
                                      AND n.fol_Date < DATE(f.fol_NextDate) + INTERVAL 1 DAY)), 0) AS Missed
          FROM tenant t JOIN Company c ON c.comp_CompanyId = t.tent_CompanyId
          LEFT JOIN gym_followup f ON f.fol_TenantId = t.tent_tenantId AND f.fol_NextDate >= FromDate
               AND f.fol_NextDate < ToDate + INTERVAL 1 DAY AND f.fol_NextDate < CURDATE()
         WHERE IFNULL(CompanyId, 0) = 0 OR c.comp_CompanyId = CompanyId
         GROUP BY c.comp_Name, t.tent_tenantId, t.tent_Name, c.comp_website) x
  ORDER BY x.CompanyName, x.TenantID;
END$$
DELIMITER ;
