-- Tables (and columns) of 006 QuavoLin's billing jobs: purchase.SaveBill over ClsMemberBilling
-- and OfflineBillingBLL's upload. The base tables come from 004_billing.sql.

-- Bulk-inserted memberships carry the caller's row key (column34) back to it.
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_DiscountPercent DECIMAL(18,2) NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_Comments VARCHAR(1000) NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_BilledAtCenter INT NULL;
ALTER TABLE gym_memberproductinfo ADD COLUMN IF NOT EXISTS Mepi_Column34 INT NULL;

-- Numbering settings of a tenant that 006's bill and receipt numbers read.
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_Prefix VARCHAR(20) NULL;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_IsGstEnabled TINYINT NOT NULL DEFAULT 0;
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_CompanyId INT NULL;

-- Offline till ids of uploaded bills and receipts (OfflineBillingBLL's offline id mappings).
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_OfflineId INT NULL;
ALTER TABLE gym_billingreceipt ADD COLUMN IF NOT EXISTS Bire_OfflineId INT NULL;
