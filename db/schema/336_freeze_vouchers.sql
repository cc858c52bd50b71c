-- Gift vouchers and payment modes of 004 (Payment, BillingBLL, HelperBLL), and what the upgrade's
-- product list reads.

-- Gift vouchers sold (a bulk voucher bill writes one row each) and redeemed (gv_Used 1); vouchers of
-- the outside voucher service are recorded here by number once consumed.
CREATE TABLE IF NOT EXISTS gym_giftvoucher (
  gv_Id INT AUTO_INCREMENT PRIMARY KEY,
  gv_Number VARCHAR(50) NOT NULL,
  gv_TenantId INT NULL,
  gv_MemberId INT NULL,
  gv_BillId INT NULL,
  gv_Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  gv_ExpiryDate DATETIME NULL,
  gv_IssuedDate DATETIME NULL,
  gv_Status VARCHAR(10) NOT NULL DEFAULT '1',
  gv_Used TINYINT NOT NULL DEFAULT 0,
  KEY ix_gv_number (gv_Number)
);

-- Credit bought from the outside voucher service per club (the vouchers it redeemed are the debit).
CREATE TABLE IF NOT EXISTS gym_vouchagramcredit (
  vgc_Id INT AUTO_INCREMENT PRIMARY KEY,
  vgc_TenantId INT NOT NULL,
  vgc_Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  vgc_Date DATETIME NULL
);

-- Payment modes: whether card details are compulsory, and whether a freeze charge may be paid so.
ALTER TABLE gym_paymenttype ADD COLUMN IF NOT EXISTS pt_isrequired TINYINT NOT NULL DEFAULT 0;
ALTER TABLE gym_paymenttype ADD COLUMN IF NOT EXISTS pt_forfreeze TINYINT NOT NULL DEFAULT 1;

-- A product sold on its own (not only inside a package).
ALTER TABLE gym_product ADD COLUMN IF NOT EXISTS prod_StandAlone_info TINYINT(1) NOT NULL DEFAULT 1;
