-- Tables of 006's offline till pull (packages, campaigns), web purchase products, user post keys,
-- the master log and the credit/debit payment-mode setting.

-- A till pulls packages and campaigns changed since the last event it saw (as 323_contracts_offline.sql).
ALTER TABLE gym_package ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
ALTER TABLE gym_campaign ADD COLUMN IF NOT EXISTS EventId BIGINT NOT NULL DEFAULT 0;
CREATE OR REPLACE TRIGGER trg_gym_package_evi BEFORE INSERT ON gym_package FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_package_evu BEFORE UPDATE ON gym_package FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_campaign_evi BEFORE INSERT ON gym_campaign FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);
CREATE OR REPLACE TRIGGER trg_gym_campaign_evu BEFORE UPDATE ON gym_campaign FOR EACH ROW SET NEW.EventId = NEXTVAL(ac_eventid_seq);

-- The products (or packages) a web purchase buys, as the purchase page offers them.
CREATE TABLE IF NOT EXISTS Gym_MemberCommon_WebPurchaseProducts (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  WebPurchaseId INT NOT NULL,
  ProductId INT NULL,
  ProductType INT NULL,
  CampaignId INT NULL,
  PaymentMode VARCHAR(50) NULL,
  Amount DECIMAL(18,2) NULL,
  ActivationDate VARCHAR(30) NULL
);

-- A key handed to a user's page for one post; the post is accepted once with it.
CREATE TABLE IF NOT EXISTS Users_PostKey (
  PostKey VARCHAR(64) PRIMARY KEY,
  UserId INT NOT NULL,
  CompanyId INT NULL,
  CreatedDate DATETIME NULL
);

-- What a user did to a master (a parameter, product, ...).
CREATE TABLE IF NOT EXISTS MasterLog (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NULL,
  UserId INT NULL,
  MasterName VARCHAR(100) NULL,
  MasterId VARCHAR(50) NULL,
  Action VARCHAR(50) NULL,
  Details TEXT NULL,
  CreatedDate DATETIME NULL
);

-- Which details a club asks for a card payment (settingfor: credit, debit), as JSON text.
CREATE TABLE IF NOT EXISTS gym_creditdebitsetting (
  tenantid INT NOT NULL,
  settingfor VARCHAR(20) NOT NULL,
  setting TEXT NULL,
  PRIMARY KEY (tenantid, settingfor)
);
