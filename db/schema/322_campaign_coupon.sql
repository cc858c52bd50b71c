-- 006 QuavoLin: campaign screens and the eligible-members report (CampaignBLL), coupons (CouponCode),
-- mass client-rep and session-owner changes (MassClientRepBLL, MassSessionOwnerBLL) and bill and
-- session owners (BillingBLL). Campaigns, products and members are the tables of 240 / 220 / 004.

-- What the campaign screen saves beside the rules: the centres it runs in, its photo and who made it.
ALTER TABLE gym_campaign ADD COLUMN IF NOT EXISTS Camp_Centers VARCHAR(2000) NULL;
ALTER TABLE gym_campaign ADD COLUMN IF NOT EXISTS Camp_Photo VARCHAR(500) NULL;
ALTER TABLE gym_campaign ADD COLUMN IF NOT EXISTS Camp_CreatedBy INT NULL;
ALTER TABLE gym_campaign ADD COLUMN IF NOT EXISTS Camp_UpdatedBy INT NULL;

-- Extra charges a campaign sells at its own price.
CREATE TABLE IF NOT EXISTS gym_campaignadditionalpayment (
  cap_CampaignId INT NOT NULL,
  cap_AdditionalPaymentId INT NOT NULL,
  cap_Price DECIMAL(18,2) NOT NULL DEFAULT 0,
  PRIMARY KEY (cap_CampaignId, cap_AdditionalPaymentId)
);

-- Queued report requests (eligible members of a campaign); Parameters is the screen's XML.
CREATE TABLE IF NOT EXISTS gym_reportrequest (
  RequestID INT AUTO_INCREMENT PRIMARY KEY,
  RequestDate DATETIME NULL,
  RequestedBy INT NULL,
  CenterID INT NOT NULL,
  Parameters TEXT NULL,
  UniqueParameterID VARCHAR(50) NULL,
  RequestType INT NOT NULL DEFAULT 1,
  Status INT NOT NULL DEFAULT 0,
  ProcessedDate DATETIME NULL
);

-- The members a processed request found eligible.
CREATE TABLE IF NOT EXISTS gym_campaigneligiblemember (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  requestid INT NOT NULL,
  campaignid INT NULL,
  centerid INT NULL,
  memberid INT NULL,
  firstname VARCHAR(100) NULL,
  lastname VARCHAR(100) NULL,
  gender VARCHAR(20) NULL,
  DateOfBirth VARCHAR(30) NULL,
  email VARCHAR(200) NULL,
  mobile VARCHAR(50) NULL,
  homeno VARCHAR(50) NULL,
  officeno VARCHAR(50) NULL,
  requestdate VARCHAR(30) NULL,
  clienttype VARCHAR(50) NULL,
  clientrep VARCHAR(20) NULL,
  createddate DATETIME NULL,
  KEY ix_cem_request (requestid)
);

-- Coupons of a company: the master (one per prefix), its codes (each may be assigned to a member), the
-- products and packages it applies to, and the brands and centres it is valid in.
CREATE TABLE IF NOT EXISTS gym_couponmaster (
  CouponId INT AUTO_INCREMENT PRIMARY KEY,
  CompanyId INT NULL,
  TenantId INT NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL,
  CouponType VARCHAR(50) NULL,
  SubType VARCHAR(50) NULL,
  Code VARCHAR(100) NULL,
  AssignTo INT NULL,
  Description VARCHAR(1000) NULL,
  NoOfTimes INT NOT NULL DEFAULT 0,
  Prefix VARCHAR(50) NULL,
  Category VARCHAR(100) NULL,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL,
  DiscountType VARCHAR(50) NULL,
  Status TINYINT NOT NULL DEFAULT 1,
  Value DECIMAL(18,2) NOT NULL DEFAULT 0,
  ApplyFor VARCHAR(50) NULL,
  KEY ix_coupon_prefix (Prefix),
  KEY ix_coupon_category (Category)
);
CREATE TABLE IF NOT EXISTS gym_couponcode (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  CouponId INT NOT NULL,
  Code VARCHAR(100) NOT NULL,
  MemberId INT NULL,
  Value DECIMAL(18,2) NULL,
  UsedCount INT NOT NULL DEFAULT 0,
  KEY ix_couponcode_coupon (CouponId)
);
CREATE TABLE IF NOT EXISTS gym_couponproductpackage (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  CouponId INT NOT NULL,
  TenantId INT NULL,
  ProductId INT NULL,
  PackageId INT NULL,
  KEY ix_couponpp_coupon (CouponId)
);
CREATE TABLE IF NOT EXISTS gym_couponbrand (
  CouponId INT NOT NULL,
  BrandId INT NOT NULL,
  PRIMARY KEY (CouponId, BrandId)
);
CREATE TABLE IF NOT EXISTS gym_couponbrandcenter (
  CouponId INT NOT NULL,
  BrandId INT NOT NULL,
  CenterId INT NOT NULL,
  PRIMARY KEY (CouponId, BrandId, CenterId)
);

-- Owners: a member's client rep is meco_HostuserID, a membership's session owner Mepi_SessionOwner, a
-- bill's owner BillOwner (004_billing.sql); each change is kept in a history.
-- Mepi_SessionOwner, gym_clientrephistory and gym_sessionownerhistory: 318_revenue.sql.
ALTER TABLE Users ADD COLUMN IF NOT EXISTS user_status TINYINT NOT NULL DEFAULT 1;
CREATE TABLE IF NOT EXISTS gym_billownerhistory (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  BillId INT NOT NULL,
  OldBillOwner VARCHAR(100) NULL,
  NewBillOwner VARCHAR(100) NULL,
  UpdatedBy INT NULL,
  UpdatedDate DATETIME NULL,
  KEY ix_boh_bill (BillId)
);

-- Category groups of the masters (as 006's Categories keeps them: GroupCategories is a JSON array of
-- {"categoryID", "level"}) and the category of a centre, which a coupon's centres are chosen by.
CREATE TABLE IF NOT EXISTS CategoryGroup (
  GroupID INT AUTO_INCREMENT PRIMARY KEY,
  GroupName VARCHAR(200) NOT NULL,
  GroupCategories TEXT NULL,
  GroupGender VARCHAR(20) NULL,
  Status TINYINT(1) NOT NULL DEFAULT 1,
  CompanyId INT NULL
);
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_CategoryId INT NULL;
