-- SMS about appointments (006 Common.SendAppointmentSMS / SendAppointmentSMS_ForUsers and SendSMS).

-- The tenant's SMS provider (NORROFEN.OTP.SMSSettingDal.SMSProvider_getall_forTenant).
DROP PROCEDURE IF EXISTS proc_SMSProvider_Settings_getallfortenant;
DELIMITER $$
CREATE PROCEDURE proc_SMSProvider_Settings_getallfortenant(IN tenantid INT)
BEGIN
  SELECT p.smsproviderid, p.ClassName, p.username, p.password, p.providerIPAddress, p.senderid, p.cdmaheader,
    p.AdditionalURL, p.ParameterOrder, p.bulkcount
  FROM sms_providersettings p WHERE p.tenantid = tenantid AND p.IsActive = 1
  ORDER BY p.smsproviderid LIMIT 1;
END$$
DELIMITER ;

-- The tenant's active template of that name (the member is the one it will be sent to).
DROP PROCEDURE IF EXISTS proc_TemplateForLiveSMS_GetAll;
DELIMITER $$
CREATE PROCEDURE proc_TemplateForLiveSMS_GetAll(IN tenantid INT, IN templatename VARCHAR(200), IN memberid INT)
BEGIN
  SELECT t.smtp_Id, t.smtp_TemplateName, t.smtp_Template_text, IFNULL(t.smtp_appointmentstatus_multi, '') AS smtp_appointmentstatus_multi
  FROM sms_template t WHERE t.smtp_TenantId = tenantid AND t.smtp_TemplateName = templatename AND t.smtp_Status = 1
  ORDER BY t.smtp_Id DESC LIMIT 1;
END$$
DELIMITER ;

-- The member's booking in the occurrence with what the templates fill in: member, club, purpose,
-- status, source, host (and the host's mobile), and the product the session is taken from.
DROP PROCEDURE IF EXISTS Proc_getMemberDetialstoSendSMS_New;
DELIMITER $$
CREATE PROCEDURE Proc_getMemberDetialstoSendSMS_New(IN memberid INT, IN tenantid INT, IN XrefScheduleId BIGINT)
BEGIN
  SELECT m.MemberId AS memberid, mc.meco_FirstName, mc.meco_LastName, mc.meco_MobileNo,
    IFNULL(t.tent_TenantName, s.TenantName) AS tent_Name, s.PurposeName, s.StartDate, s.EndDate, m.StatusId AS AppStatusId,
    ELT(m.StatusId, 'No Action', 'Attended', 'Cancelled', 'No Show', 'Confirmed', 'Waitlist', 'Hold') AS AppStatus,
    IFNULL(m.TrackMode, s.TrackMode) AS APPTSOURCE, u.UserName AS APPTWITH, u.user_MobileNo, u.user_MobileCountryCode,
    IFNULL(a.ProductStatus, 0) AS mepi_status, a.ActivationDate AS Mepi_ActivationDate, a.ExpiryDate AS Mepi_ExpiryDate,
    NULL AS Mepi_ActivationDate_Old, NULL AS Mepi_ExpiryDate_Old, a.ProductTypeName AS ProductName, a.ProductType
  FROM ScheduleXref_Members m
  JOIN Schedule s ON s.Xref_ScheduleId = m.Xref_ScheduleId
  LEFT JOIN gym_memberCommon mc ON mc.meco_Commonid = m.MemberId
  LEFT JOIN tenant t ON t.tent_tenantId = s.TenantId
  LEFT JOIN Users u ON u.UserId = s.HostUserId
  LEFT JOIN ServiceSeanceAllocation a ON a.MemberProductInfoId = m.MemberProductInfoId
  WHERE m.Xref_ScheduleId = XrefScheduleId AND m.MemberId = memberid AND s.TenantId = tenantid;
END$$
DELIMITER ;
