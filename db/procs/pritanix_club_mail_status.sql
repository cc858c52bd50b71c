-- 004's status of a bill for the SMS/e-mail groups (CentralizedClubDAL.GetStatusforEmailGroup).
DELIMITER $$

DROP PROCEDURE IF EXISTS GetStuausForSMSEmailGroup_Sp$$
-- The bill's status with its member's status and type, by which the member falls into an SMS/e-mail group.
CREATE PROCEDURE GetStuausForSMSEmailGroup_Sp(IN BillID INT)
BEGIN
  SELECT b.Bill_BillingID, b.Bill_TenantId, b.Bill_MemberCommonID, b.Bill_Status, m.meco_Status, m.meco_Type
  FROM gym_billing b LEFT JOIN gym_memberCommon m ON m.meco_Commonid = b.Bill_MemberCommonID
  WHERE b.Bill_BillingID = BillID;
END$$

DELIMITER ;
