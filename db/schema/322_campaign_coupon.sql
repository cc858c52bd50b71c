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
