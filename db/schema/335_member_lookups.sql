-- Member look-ups of 004's MemberCommonBLL: a member's related members (family, friends), his access
-- card number, and the discount coupon a bill was given.
CREATE TABLE IF NOT EXISTS gym_memberrelation (
  mere_Id INT AUTO_INCREMENT PRIMARY KEY,
  mere_TenantId INT NULL,
  mere_MemberId INT NOT NULL,
  mere_RelatedMemberId INT NOT NULL,
  mere_RelationName VARCHAR(100) NULL,
  mere_CreatedBy INT NULL,
  mere_CreatedDate DATETIME NULL,
  KEY ix_mere_member (mere_MemberId)
);
ALTER TABLE gym_memberCommon ADD COLUMN IF NOT EXISTS meco_CardNo VARCHAR(50) NULL;
ALTER TABLE gym_billing ADD COLUMN IF NOT EXISTS Bill_CouponCode VARCHAR(100) NULL;
