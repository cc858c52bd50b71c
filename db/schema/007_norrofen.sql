-- Tables of 007 NORROFEN's data-access layer (the ones its tested procedures and inline SQL use).

-- Parameter masters per tenant: Helper.get_gymParameter (inline SQL) and proc_gymparam_getall.
CREATE TABLE IF NOT EXISTS gym_Parameters (
  PRM_Id INT AUTO_INCREMENT PRIMARY KEY,
  PRM_Class VARCHAR(100) NOT NULL,
  PRM_Value VARCHAR(500) NULL,
  PRM_TEXT VARCHAR(500) NULL,
  prm_Ed1 VARCHAR(500) NULL,
  prm_Ed2 VARCHAR(500) NULL,
  prm_Ed3 VARCHAR(500) NULL,
  prm_Ed4 VARCHAR(500) NULL,
  prm_Status VARCHAR(20) NOT NULL DEFAULT 'Active',
  PRM_TenantID INT NOT NULL,
  KEY ix_gym_parameters_tenant_class (PRM_TenantID, PRM_Class)
);

-- Auto-assignees of follow-ups by type: proc_SetAutoAssign_ByType records one,
-- proc_GetPreviousAutoAssigned_Followup reads the latest.
CREATE TABLE IF NOT EXISTS autoassign_bytype (
  AutoAssignID INT AUTO_INCREMENT PRIMARY KEY,
  CompanyID INT NOT NULL,
  TenantID INT NOT NULL,
  UserID INT NOT NULL,
  FollowupType VARCHAR(100) NOT NULL,
  Type VARCHAR(50) NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL,
  KEY ix_autoassign_bytype (TenantID, FollowupType)
);
