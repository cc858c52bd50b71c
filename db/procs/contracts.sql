-- Procedures of 009's AldeRix.VelneVik.ContractManagementDAL that 006's ContractManagementBLL calls
-- for a member's contract: create, list, find its tenant, cancel.
-- Parameters carry the names the code gives them; columns are read through table aliases.

-- The contract rows (ClsContractManagementENT columns) come as a JSON row array; a row without a
-- Status is active. Returns the contracts made, with their MemberContractid.
DROP PROCEDURE IF EXISTS createContract;
DELIMITER $$
CREATE PROCEDURE createContract(IN p_jsondata LONGTEXT)
BEGIN
  DECLARE firstid INT;
  DECLARE made INT;
  INSERT INTO gym_membercontract (Contractid, Tenantid, MemberId, ProductId, Status, TotalOccurance, CommittedOccurance,
    ContractPrice, ContractStartDate, ContractEndDate, Member_TokenId, NextInstallmentDate, NextInstallmentAmt,
    contractgroupguid, CreatedBy, CreatedDate)
  SELECT j.Contractid, j.Tenantid, j.MemberId, j.ProductId, IFNULL(NULLIF(j.Status, ''), 'active'), j.TotalOccurance,
    j.CommittedOccurance, j.ContractPrice, j.ContractStartDate, j.ContractEndDate, j.Member_TokenId,
    j.NextInstallmentDate, j.NextInstallmentAmt, j.contractgroupguid, j.CreatedBy, j.CreatedDate
  FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (Contractid INT PATH '$.Contractid', Tenantid INT PATH '$.Tenantid',
    MemberId INT PATH '$.MemberId', ProductId INT PATH '$.ProductId', Status VARCHAR(50) PATH '$.Status',
    TotalOccurance INT PATH '$.TotalOccurance', CommittedOccurance INT PATH '$.CommittedOccurance',
    ContractPrice DECIMAL(18,2) PATH '$.ContractPrice', ContractStartDate DATETIME PATH '$.ContractStartDate',
    ContractEndDate DATETIME PATH '$.ContractEndDate', Member_TokenId INT PATH '$.Member_TokenId',
    NextInstallmentDate DATETIME PATH '$.NextInstallmentDate', NextInstallmentAmt DECIMAL(18,2) PATH '$.NextInstallmentAmt',
    contractgroupguid VARCHAR(100) PATH '$.contractgroupguid', CreatedBy INT PATH '$.CreatedBy',
    CreatedDate DATETIME PATH '$.CreatedDate')) j;
  SET made = ROW_COUNT();
  SET firstid = LAST_INSERT_ID();
  SELECT m.* FROM gym_membercontract m
  WHERE m.MemberContractid BETWEEN firstid AND firstid + made - 1 ORDER BY m.MemberContractid;
END$$
DELIMITER ;

-- A member's contracts of a tenant; membercontractid NULL = all of them; status 1 = active ones,
-- 0 = the others (cancelled, terminated), NULL = any.
DROP PROCEDURE IF EXISTS getMemberContractDetails;
DELIMITER $$
CREATE PROCEDURE getMemberContractDetails(IN MemberID INT, IN TenantId INT, IN membercontractid INT, IN status SMALLINT)
BEGIN
  SELECT m.* FROM gym_membercontract m
  WHERE m.MemberId = MemberID AND m.Tenantid = TenantId
    AND (membercontractid IS NULL OR m.MemberContractid = membercontractid)
    AND (status IS NULL OR (status = 1) = (m.Status = 'active'))
  ORDER BY m.MemberContractid;
END$$
DELIMITER ;

-- The tenant of the member's contract (of the member's latest contract when Membercontractid is NULL).
DROP PROCEDURE IF EXISTS GetContractTenantid;
DELIMITER $$
CREATE PROCEDURE GetContractTenantid(IN Memberid INT, IN Membercontractid INT)
BEGIN
  SELECT m.Tenantid FROM gym_membercontract m
  WHERE m.MemberId = Memberid AND (Membercontractid IS NULL OR m.MemberContractid = Membercontractid)
  ORDER BY m.MemberContractid DESC LIMIT 1;
END$$
DELIMITER ;

-- Cancels the member's contract while it is still in the status the caller saw
-- (ContractCurrentstatus); returns the rows changed (0 when the contract has moved on).
DROP PROCEDURE IF EXISTS Cancelledcontract;
DELIMITER $$
CREATE PROCEDURE Cancelledcontract(IN Memberid INT, IN membercontractid INT, IN CompanyId INT, IN CurrentDate DATETIME,
  IN ContractCurrentstatus VARCHAR(50))
BEGIN
  UPDATE gym_membercontract m SET m.Status = 'cancelled', m.CancelledDate = CurrentDate, m.UpdatedDate = CurrentDate
  WHERE m.MemberId = Memberid AND m.MemberContractid = membercontractid AND m.Status = ContractCurrentstatus;
END$$
DELIMITER ;
