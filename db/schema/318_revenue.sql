-- Membership changes after the bill and their revenue (004 PRITANIX: freeze, upgrade, transfer,
-- termination, bill cancellation, expiry change, refund, accounting-period close, overlaps, and the
-- membership page's details). The revenue itself is revenue_recognition (004_billing.sql).

-- A freeze is the row the kiosks already sync (Ac_MemberProduct_Freeze); the back office adds who
-- made it, when, and the bill of its charge.
ALTER TABLE Ac_MemberProduct_Freeze ADD COLUMN IF NOT EXISTS CreatedBy INT NULL;
ALTER TABLE Ac_MemberProduct_Freeze ADD COLUMN IF NOT EXISTS CreatedDate DATETIME NULL;
ALTER TABLE Ac_MemberProduct_Freeze ADD COLUMN IF NOT EXISTS Billid INT NULL;

-- What happened to a freeze later (date change, stop, cancel).
CREATE TABLE IF NOT EXISTS memberproductinfo_freeze_history (
  frhi_Id INT AUTO_INCREMENT PRIMARY KEY,
  frhi_FreezeId INT NOT NULL,
  frhi_RecordFrom VARCHAR(50) NOT NULL,
  frhi_FreezFromDate DATETIME NULL,
  frhi_FreezToDate DATETIME NULL,
  frhi_Status VARCHAR(50) NULL,
  frhi_CreatedDate DATETIME NULL
);

-- The shortest and longest freeze a product allows, and the freezes taken on a membership.
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_min_freezing_day INT NOT NULL DEFAULT 0;
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_max_freezing_day INT NOT NULL DEFAULT 0;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_FreezeAttempt INT NOT NULL DEFAULT 0;

-- What the member pays for the membership an upgrade gives, once the old one's unearned value is
-- counted in (UpgradeBLL.UpdateMepiReviseActualAmount), and who last changed the membership.
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_ActualRevisedAmount DECIMAL(18,2) NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_UpdatedBy INT NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_UpdatedDate DATETIME NULL;

-- A member's termination (all memberships cancelled) and its revocation.
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_TerminatedDate DATETIME NULL;
CREATE TABLE IF NOT EXISTS member_terminatehistory (
  metr_Id INT AUTO_INCREMENT PRIMARY KEY,
  metr_memberid INT NOT NULL,
  metr_createdby INT NULL,
  metr_createdDate DATETIME NULL,
  metr_terminateReason VARCHAR(500) NULL,
  metr_updatedBy INT NULL,
  metr_updateddate DATETIME NULL,
  metr_revokeReason VARCHAR(500) NULL
);

-- Who closed an accounting month.
ALTER TABLE revenue_closedperiod ADD COLUMN IF NOT EXISTS rcp_ClosedBy INT NULL;

-- A refund in a month: what went back to the member and what was lost beyond the unearned value.
ALTER TABLE revenue_recognition ADD COLUMN IF NOT EXISTS RefundAmount DECIMAL(18,2) NULL;
ALTER TABLE revenue_recognition ADD COLUMN IF NOT EXISTS ExpenseAmount DECIMAL(18,2) NULL;
ALTER TABLE revenue_recognition_pos ADD COLUMN IF NOT EXISTS RefundAmount DECIMAL(18,2) NULL;
ALTER TABLE revenue_recognition_pos ADD COLUMN IF NOT EXISTS ExpenseAmount DECIMAL(18,2) NULL;

-- The trainer who owns a membership's sessions, and the history of its changes and of a member's
-- client representative (meco_HostuserID).
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_SessionOwner INT NULL;
CREATE TABLE IF NOT EXISTS gym_clientrephistory (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NULL,
  MemberId INT NOT NULL,
  OldHostUserId INT NULL,
  NewHostUserId INT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL,
  KEY ix_crh_member (MemberId)
);
CREATE TABLE IF NOT EXISTS gym_sessionownerhistory (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NULL,
  MemberProductInfoId INT NOT NULL,
  OldSessionOwner INT NULL,
  NewSessionOwner INT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL,
  KEY ix_soh_mepi (MemberProductInfoId)
);

-- A company product and its copies at the clubs (prod_copyid = the company product), their prices,
-- and the times of day a product may be used.
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_copyid INT NULL;
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_nonmemberprice DECIMAL(18,2) NULL;
CREATE TABLE IF NOT EXISTS gym_productusagetiming (
  prut_Id INT AUTO_INCREMENT PRIMARY KEY,
  prut_productid INT NOT NULL,
  prut_starttime VARCHAR(10) NOT NULL,
  prut_endtime VARCHAR(10) NOT NULL
);
