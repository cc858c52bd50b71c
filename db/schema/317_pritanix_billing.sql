-- Tables (and columns) of 004 PRITANIX's bill reads, bill and payment cancellation, prepaid
-- wallet, contracts and receipt write-offs. The base billing tables come from 004_billing.sql.

-- Receipt status (Bire_col1 'cancel' once its payments are cancelled) and the bill's contract
-- (a contract's instalment bill, Bill_ContractID = the member's contract).
ALTER TABLE gym_billingreceipt ADD COLUMN IF NOT EXISTS Bire_col1 VARCHAR(20) NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_ContractID INT NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_CancelComments VARCHAR(1000) NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_CancelledBy INT NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_CancelledDate DATETIME NULL;
ALTER TABLE gym_membercontract ADD COLUMN IF NOT EXISTS CancelledBy INT NULL;

-- Freezes of a member's products (a freeze sold on a bill carries its bill id).
CREATE TABLE IF NOT EXISTS MemberProduct_Freeze (
  Id INT AUTO_INCREMENT PRIMARY KEY
);
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS MemberProductInfoId INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS TenantId INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS BillId INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS FreezFromDate DATETIME NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS FreezToDate DATETIME NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS Status VARCHAR(20) NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS Comments VARCHAR(1000) NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS UpdatedBy INT NULL;
ALTER TABLE MemberProduct_Freeze ADD COLUMN IF NOT EXISTS UpdatedDate DATETIME NULL;
