-- ---------------------------------------------------------------- follow-up listing filters (FollowUpBLL.FollowupParam())
-- The filters that Followup_GetAll, LatestFollowup_GetAll and FollowupStatistics_Expected/_Missed/_Done apply alike
-- to a follow-up (NULL or '' = any): its member type, type, status, call response, convertibility and writer; then
-- (NULL, '' or '-1' = any) its member's enquiry date in the range (the whole last day), client rep,
-- source, preferred language, location, type (p_ClientStatus carries Followup.meco_Type) and a service interested in
-- among his (comma list, as the member form's chklstServicesInterestedIn), and the user it is assigned to.
-- p_Department and the SMS/e-mail verification are taken and not used: no column holds them and nothing says what they match.
DROP FUNCTION IF EXISTS Followup_Matches;
DELIMITER $$
CREATE FUNCTION Followup_Matches(p_followupid INT, p_membertype VARCHAR(50), p_followuptype VARCHAR(100), p_followupstatus VARCHAR(50),
  p_callresponse VARCHAR(100), p_callconvertibility VARCHAR(50), p_CommentAddedBy VARCHAR(50), p_enquiryDate DATETIME,
  p_enquiryDate_To DATETIME, p_meco_HostUserId VARCHAR(50), p_meco_Source VARCHAR(100), p_meco_preferred_language VARCHAR(50),
  p_location VARCHAR(100), p_ClientStatus VARCHAR(50), p_ServiceInterested VARCHAR(200), p_AssignedTo VARCHAR(50)) RETURNS TINYINT
READS SQL DATA
BEGIN
  RETURN EXISTS (SELECT 1 FROM gym_followup f LEFT JOIN gym_memberCommon m ON m.meco_Commonid = f.fol_MemberId
   WHERE f.fol_Id = p_followupid
     AND (IFNULL(p_membertype, '') = '' OR f.fol_MemberType = p_membertype)
     AND (IFNULL(p_followuptype, '') = '' OR f.fol_Type = p_followuptype)
     AND (IFNULL(p_followupstatus, '') = '' OR f.fol_Status = p_followupstatus)
     AND (IFNULL(p_callresponse, '') = '' OR f.fol_CallResponse = p_callresponse)
     AND (IFNULL(p_callconvertibility, '') = '' OR f.fol_Convertibility = p_callconvertibility)
     AND (IFNULL(p_CommentAddedBy, '') = '' OR f.fol_CreatedBy = p_CommentAddedBy)
     AND (p_enquiryDate IS NULL OR m.meco_enquiryDate >= p_enquiryDate)
     AND (p_enquiryDate_To IS NULL OR m.meco_enquiryDate < DATE(p_enquiryDate_To) + INTERVAL 1 DAY)
     AND (IFNULL(p_meco_HostUserId, '') IN ('', '-1') OR m.meco_HostuserID = p_meco_HostUserId)
     AND (IFNULL(p_meco_Source, '') IN ('', '-1') OR m.meco_Source = p_meco_Source)
     AND (IFNULL(p_meco_preferred_language, '') IN ('', '-1') OR m.meco_preferred_language = p_meco_preferred_language)
     AND (IFNULL(p_location, '') IN ('', '-1') OR m.meco_addrLocatoin = p_location)
     AND (IFNULL(p_ClientStatus, '') IN ('', '-1') OR m.meco_Type = p_ClientStatus)
     AND (IFNULL(p_ServiceInterested, '') IN ('', '-1') OR FIND_IN_SET(p_ServiceInterested, m.meco_workshop_intrestedIn))
     AND (IFNULL(p_AssignedTo, '') IN ('', '-1') OR f.fol_AssignTo = p_AssignedTo));
END$$
DELIMITER ;
