-- Procedures of 007 NORROFEN (Helper, MemberCommonDAL) that its tests call.

DROP PROCEDURE IF EXISTS proc_gymparam_getall;
DROP PROCEDURE IF EXISTS proc_SetAutoAssign_ByType;
DROP PROCEDURE IF EXISTS proc_GetPreviousAutoAssigned_Followup;

DELIMITER $$

-- MemberCommonDAL.gymparam_getall / Gymparam_Getall_Reader: values (Class, tenantId); Class may
-- list several classes separated by commas. Callers read PRM_Class, PRM_TEXT, prm_value, prm_status.
CREATE PROCEDURE proc_gymparam_getall(IN p_Class VARCHAR(2000), IN p_TenantId INT)
BEGIN
  SELECT PRM_Id, PRM_Class, PRM_Value, PRM_TEXT, prm_Ed1, prm_Ed2, prm_Ed3, prm_Ed4, prm_Status, PRM_TenantID
  FROM gym_Parameters
  WHERE PRM_TenantID = p_TenantId
    AND FIND_IN_SET(REPLACE(TRIM(PRM_Class), ' ', ''), REPLACE(p_Class, ' ', '')) > 0
  ORDER BY PRM_Id;
  -- Second table (006 ClsMemberBilling.SetGlobalParameters): a row when the tenant has refunds on.
  SELECT PRM_Id FROM gym_Parameters
  WHERE PRM_TenantID = p_TenantId AND PRM_Class = 'refund' AND PRM_Value = 'yes' AND prm_Status = 'Active';
END$$

-- Helper.FunSetAutoAssignee_ByType (inside the caller's transaction).
CREATE PROCEDURE proc_SetAutoAssign_ByType(IN CompanyID INT, IN TenantID INT, IN UserID INT,
  IN FollowupType VARCHAR(100), IN CreatedBy INT, IN CreatedDate DATETIME, IN Type VARCHAR(50))
BEGIN
  INSERT INTO autoassign_bytype (CompanyID, TenantID, UserID, FollowupType, Type, CreatedBy, CreatedDate)
  VALUES (CompanyID, TenantID, UserID, FollowupType, Type, CreatedBy, CreatedDate);
END$$

-- Helper.FunGetAutoAssigneeID_Followup: the user last auto-assigned for the tenant's follow-up
-- type, in the output parameter AssignToUser (0 when there is none).
CREATE PROCEDURE proc_GetPreviousAutoAssigned_Followup(IN TenantID INT, IN FollowupType VARCHAR(100),
  IN MemberID INT, OUT AssignToUser INT)
BEGIN
  SET AssignToUser = IFNULL((SELECT a.UserID FROM autoassign_bytype a
                             WHERE a.TenantID = TenantID AND a.FollowupType = FollowupType
                             ORDER BY a.AutoAssignID DESC LIMIT 1), 0);
END$$

DELIMITER ;
