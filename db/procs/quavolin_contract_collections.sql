-- Procedures of 009's AldeRix.VelneVik.ContractManagementDAL that 006's ContractManagementBLL calls
-- for the recurring collections (bank files, the bank's answers, the OTP of a collection) and for
-- cancelling, reactivating and terminating a member's contract.
-- Parameters carry the names the code (or the page) gives them; columns are read through table aliases.

-- ---------------------------------------------------------------- recurring collections

-- Stores one RCC (card) record of a returned file with the bank's answer (ExpirationDate as getfilterData's text, MM/dd/yyyy HH:mm:ss).
DROP PROCEDURE IF EXISTS InsertRccRecordsField;
DELIMITER $$
CREATE PROCEDURE InsertRccRecordsField(IN TenantID INT, IN CustomerID VARCHAR(50), IN BillID VARCHAR(50), IN ResponseCode VARCHAR(20),
  IN ResponseReason VARCHAR(500), IN CreditCardNo VARCHAR(500), IN ExpirationDate VARCHAR(30), IN Uniquetokenset VARCHAR(20),
  IN CreatedBy INT, IN CreatedDate DATETIME)
BEGIN
  INSERT INTO gym_bankfileresponse (FileType, TenantID, CustomerID, BillID, ResponseCode, ResponseReason, CreditCardNo, ExpirationDate,
    Uniquetokenset, CreatedBy, CreatedDate)
  VALUES ('RCC', TenantID, CustomerID, BillID, ResponseCode, ResponseReason, CreditCardNo,
    CASE WHEN ExpirationDate LIKE '%/%' THEN STR_TO_DATE(ExpirationDate, '%m/%d/%Y %H:%i:%s') ELSE ExpirationDate END, Uniquetokenset, CreatedBy, CreatedDate);
END$$
DELIMITER ;

-- The user a collection's OTP goes to: the tenant's admin user, of the company.
DROP PROCEDURE IF EXISTS getuserDetailsforotp;
DELIMITER $$
CREATE PROCEDURE getuserDetailsforotp(IN Companyid INT, IN Tenantid INT)
BEGIN
  SELECT u.UserId, u.UserName, u.user_FirstName, u.user_emailid, u.user_MobileNo, u.user_MobileCountryCode
  FROM tenant t JOIN Users u ON u.UserId = t.tent_AdminUserId
  WHERE t.tent_tenantId = Tenantid AND u.CompanyId = Companyid;
END$$
DELIMITER ;

-- Logs the OTP of a collection sent to a user by mail; gives back its id (p_otp_id).
DROP PROCEDURE IF EXISTS LogRecurringotpbysendgrid;
DELIMITER $$
CREATE PROCEDURE LogRecurringotpbysendgrid(IN p_otp_message VARCHAR(4000), IN p_otp_pagename VARCHAR(200), IN p_otp_hexcode VARCHAR(20),
  IN p_otp_createdby INT, IN p_otp_createdbyname VARCHAR(200), IN p_otp_createddate DATETIME, IN p_userid INT, IN p_Tenantid INT,
  OUT p_otp_id INT)
BEGIN
  INSERT INTO otp_history (otp_tenantid, otp_memberid, otp_message, otp_for, otp_pagename, otp_hexcode, otp_status,
    otp_createdby, otp_createdbyname, otp_createddate)
  VALUES (p_Tenantid, p_userid, p_otp_message, 'email', p_otp_pagename, p_otp_hexcode, 0,
    p_otp_createdby, p_otp_createdbyname, p_otp_createddate);
  SET p_otp_id = LAST_INSERT_ID();
END$$
DELIMITER ;

-- Checks the OTP (password) the user typed against the one logged (ID) and not yet used; a match is
-- marked used and returned, else no row.
DROP PROCEDURE IF EXISTS validateotp;
DELIMITER $$
CREATE PROCEDURE validateotp(IN tenantid INT, IN ID INT, IN password VARCHAR(20), IN userid INT)
BEGIN
  DECLARE matched INT;
  UPDATE otp_history h SET h.otp_status = 1
  WHERE h.otp_id = ID AND h.otp_tenantid = tenantid AND h.otp_memberid = userid AND h.otp_hexcode = password AND h.otp_status = 0;
  SET matched = ROW_COUNT();
  SELECT h.otp_id, h.otp_createddate FROM otp_history h WHERE h.otp_id = ID AND matched > 0;
END$$
DELIMITER ;

-- The rows of the tenant's files downloaded for the date, searched by member id or name, a page of them.
DROP PROCEDURE IF EXISTS getbankfile;
DELIMITER $$
CREATE PROCEDURE getbankfile(IN Tenantid INT, IN FromDate DATETIME, IN clientsearchoption VARCHAR(50), IN clientsearchval VARCHAR(200),
  IN startpageindex INT, IN maxcount INT)
BEGIN
  SELECT d.*, CONCAT_WS(' ', c.meco_FirstName, c.meco_LastName) AS MemberName
  FROM gym_recurringdownload d LEFT JOIN gym_memberCommon c ON c.meco_Commonid = SUBSTRING_INDEX(d.CustomerID, '_', 1)
  WHERE d.TenantID = Tenantid AND DATE(d.installmentDate) = DATE(FromDate)
    AND (IFNULL(clientsearchval, '') = ''
      OR (clientsearchoption = 'memberid' AND SUBSTRING_INDEX(d.CustomerID, '_', 1) = clientsearchval)
      OR (clientsearchoption = 'name' AND CONCAT_WS(' ', c.meco_FirstName, c.meco_LastName) LIKE CONCAT('%', clientsearchval, '%')))
  ORDER BY d.rd_id LIMIT startpageindex, maxcount;
END$$
DELIMITER ;

-- The bank's response codes of the tenant (JSON in the first cell).
DROP PROCEDURE IF EXISTS GetResponseCode;
DELIMITER $$
CREATE PROCEDURE GetResponseCode(IN TenantID INT)
BEGIN
  SELECT s.obfs_responsecodes FROM onlinebankfilesettings s
  WHERE s.obfs_tenantid = TenantID AND s.obfs_responsecodes IS NOT NULL ORDER BY s.obfs_id LIMIT 1;
END$$
DELIMITER ;

-- Matches the uploaded answers (CustomerID member, BillID contract) against the stored download:
-- the rows that were downloaded, with their token set; then the rows that were not.
DROP PROCEDURE IF EXISTS VerifyRecurringuploaddata;
DELIMITER $$
CREATE PROCEDURE VerifyRecurringuploaddata(IN p_jsondata LONGTEXT)
BEGIN
  SELECT j.*, d.Uniquetokenset, d.TenantID FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (CustomerID VARCHAR(50) PATH '$.CustomerID',
    BillID VARCHAR(50) PATH '$.BillID', ResponseCode VARCHAR(20) PATH '$.ResponseCode', ResponseReason VARCHAR(500) PATH '$.ResponseReason')) j
  JOIN gym_recurringdownload d ON d.CustomerID = CONCAT(j.CustomerID, '_', j.BillID);
  SELECT j.* FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (CustomerID VARCHAR(50) PATH '$.CustomerID',
    BillID VARCHAR(50) PATH '$.BillID', ResponseCode VARCHAR(20) PATH '$.ResponseCode', ResponseReason VARCHAR(500) PATH '$.ResponseReason')) j
  WHERE NOT EXISTS (SELECT 1 FROM gym_recurringdownload d WHERE d.CustomerID = CONCAT(j.CustomerID, '_', j.BillID));
END$$
DELIMITER ;

-- The tenant's bank file setting.
DROP PROCEDURE IF EXISTS GetBankFileDetails;
DELIMITER $$
CREATE PROCEDURE GetBankFileDetails(IN CompanyID INT, IN TenantID INT)
BEGIN
  SELECT s.* FROM onlinebankfilesettings s WHERE s.obfs_companyid = CompanyID AND s.obfs_tenantid = TenantID AND s.obfs_status = 1;
END$$
DELIMITER ;

-- The rows the tenant downloaded under the token set an uploaded file names (none: not the tenant's file).
DROP PROCEDURE IF EXISTS VerifyuploadTokenSet;
DELIMITER $$
CREATE PROCEDURE VerifyuploadTokenSet(IN Token VARCHAR(20), IN Tenantid INT)
BEGIN
  SELECT d.* FROM gym_recurringdownload d WHERE d.Uniquetokenset = Token AND d.TenantID = Tenantid ORDER BY d.rd_id;
END$$
DELIMITER ;

-- Stores the rows of the file finally downloaded for the installment date.
DROP PROCEDURE IF EXISTS StorefinalDownloadData;
DELIMITER $$
CREATE PROCEDURE StorefinalDownloadData(IN p_jsondata LONGTEXT, IN p_installmentdate DATETIME, IN p_createddate DATETIME, IN p_createdby INT)
BEGIN
  INSERT INTO gym_recurringfinaldownload (TenantID, CustomerID, CardNo, Amount, installmentDate, CreatedDate, CreatedBy)
  SELECT j.TenantID, j.CustomerID, j.CardNo, j.Amount, p_installmentdate, p_createddate, p_createdby
  FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (TenantID INT PATH '$.TenantID', CustomerID VARCHAR(50) PATH '$.CustomerID',
    CardNo VARCHAR(500) PATH '$.CardNo', Amount DECIMAL(18,2) PATH '$.Amount')) j;
END$$
DELIMITER ;

-- Stores the rows of an SA bank file's answers (getfilterData_SURETRANSACT's table with its TenantID).
DROP PROCEDURE IF EXISTS StoreSABankFileHistory;
DELIMITER $$
CREATE PROCEDURE StoreSABankFileHistory(IN p_jsondata LONGTEXT)
BEGIN
  INSERT INTO gym_bankfileresponse (FileType, TenantID, CustomerID, BillID, ResponseCode, ResponseReason, CreditCardNo, CreatedDate)
  SELECT 'SA', j.TenantID, j.CustomerID, j.BillID, j.ResponseCode, j.ResponseReason, j.CreditCardNo, NOW()
  FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (TenantID INT PATH '$.TenantID', CustomerID VARCHAR(50) PATH '$.CustomerID',
    BillID VARCHAR(50) PATH '$.BillID', ResponseCode VARCHAR(20) PATH '$.ResponseCode', ResponseReason VARCHAR(500) PATH '$.ResponseReason',
    CreditCardNo VARCHAR(500) PATH '$.CreditCardNo')) j;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- cancellation

-- What the member holds of the contract beyond the cycle date: installments billed in advance, free
-- memberships (no price), then freezes.
DROP PROCEDURE IF EXISTS GetFutureAdvanceFreeFreezebeforecancel;
DELIMITER $$
CREATE PROCEDURE GetFutureAdvanceFreeFreezebeforecancel(IN Memberid INT, IN Membercontractid INT, IN Cycledate DATETIME)
BEGIN
  SELECT r.* FROM gym_recurringbillingmembers r
  WHERE r.MemberId = Memberid AND r.MemberContractId = Membercontractid AND r.BillCreated = 1 AND r.EffectiveDate > Cycledate;
  SELECT p.* FROM gym_memberproductinfo p
  WHERE p.Mepi_MemberId = Memberid AND p.Mepi_MemberContractId = Membercontractid AND p.Mepi_ActualAmount = 0 AND p.Mepi_ExpiryDate > Cycledate;
  SELECT f.* FROM MemberProduct_Freeze f JOIN gym_memberproductinfo p ON p.Mepi_MemberProductInfoId = f.MemberProductInfoId
  WHERE p.Mepi_MemberId = Memberid AND p.Mepi_MemberContractId = Membercontractid AND f.FreezToDate > Cycledate;
END$$
DELIMITER ;

-- Records the member's request to cancel the contract from Canceldate.
DROP PROCEDURE IF EXISTS Requestforcancelcontract;
DELIMITER $$
CREATE PROCEDURE Requestforcancelcontract(IN Tenantid INT, IN Memberid INT, IN Membercontractid INT, IN Requestdate DATETIME,
  IN Canceldate DATETIME, IN Reason VARCHAR(500), IN Createdby INT)
BEGIN
  INSERT INTO gym_contractcancelrequest (TenantId, MemberId, MemberContractId, RequestDate, CancelDate, Reason, Status, CreatedBy)
  VALUES (Tenantid, Memberid, Membercontractid, Requestdate, Canceldate, Reason, 'requested', Createdby);
END$$
DELIMITER ;

-- Whether the contract may be asked to cancel: it must be active and have no pending request.
DROP PROCEDURE IF EXISTS validatecancelrequest;
DELIMITER $$
CREATE PROCEDURE validatecancelrequest(IN Memberid INT, IN Membercontractid INT)
BEGIN
  SELECT IF(x.msg IS NULL, 1, 0) AS IsValid, IFNULL(x.msg, '') AS Message FROM (SELECT CASE
    WHEN NOT EXISTS (SELECT 1 FROM gym_membercontract m WHERE m.MemberId = Memberid AND m.MemberContractid = Membercontractid
      AND m.Status = 'active') THEN 'The contract is not active'
    WHEN EXISTS (SELECT 1 FROM gym_contractcancelrequest r WHERE r.MemberContractId = Membercontractid AND r.Status = 'requested')
      THEN 'A cancel request is already pending' END AS msg) x;
END$$
DELIMITER ;

-- The member's contract for a cancel (its name, installments billed), then its pending request.
DROP PROCEDURE IF EXISTS GetMembercontractDetails_Cancel;
DELIMITER $$
CREATE PROCEDURE GetMembercontractDetails_Cancel(IN Memberid INT, IN Membercontractid INT)
BEGIN
  SELECT m.*, c.ContractName, (SELECT COUNT(*) FROM gym_recurringbillingmembers r
    WHERE r.MemberContractId = m.MemberContractid AND r.BillCreated = 1) AS InstallmentsBilled
  FROM gym_membercontract m LEFT JOIN gym_contractmaster c ON c.ContractID = m.Contractid
  WHERE m.MemberId = Memberid AND m.MemberContractid = Membercontractid;
  SELECT r.* FROM gym_contractcancelrequest r
  WHERE r.MemberId = Memberid AND r.MemberContractId = Membercontractid AND r.Status = 'requested';
END$$
DELIMITER ;

-- What the member still owes of the committed installments when the contract is cancelled.
DROP PROCEDURE IF EXISTS Getdepositamounttocharge;
DELIMITER $$
CREATE PROCEDURE Getdepositamounttocharge(IN Memberid INT, IN Membercontractid INT)
BEGIN
  SELECT x.PendingInstallments, x.NextInstallmentAmt, x.PendingInstallments * x.NextInstallmentAmt AS AmountToCharge
  FROM (SELECT GREATEST(IFNULL(m.CommittedOccurance, 0) - (SELECT COUNT(*) FROM gym_recurringbillingmembers r
      WHERE r.MemberContractId = m.MemberContractid AND r.BillCreated = 1), 0) AS PendingInstallments, IFNULL(m.NextInstallmentAmt, 0) AS NextInstallmentAmt
    FROM gym_membercontract m WHERE m.MemberId = Memberid AND m.MemberContractid = Membercontractid) x;
END$$
DELIMITER ;

-- Whether the contract's deposit (credits less debits) covers what the cancel charges (IsAdjusted 1).
DROP PROCEDURE IF EXISTS ValidateCancelrequestisadjustedwithdeposit;
DELIMITER $$
CREATE PROCEDURE ValidateCancelrequestisadjustedwithdeposit(IN Memberid INT, IN Membercontractid INT)
BEGIN
  SELECT y.DepositBalance, y.AmountToCharge, IF(y.DepositBalance >= y.AmountToCharge, 1, 0) AS IsAdjusted
  FROM (SELECT (SELECT IFNULL(SUM(t.Credit - t.Debit), 0) FROM gym_prepaiddeposittransaction t
      WHERE t.MemberId = Memberid AND t.MemberContractId = Membercontractid) AS DepositBalance,
    GREATEST(IFNULL(m.CommittedOccurance, 0) - (SELECT COUNT(*) FROM gym_recurringbillingmembers r
      WHERE r.MemberContractId = m.MemberContractid AND r.BillCreated = 1), 0) * IFNULL(m.NextInstallmentAmt, 0) AS AmountToCharge
    FROM gym_membercontract m WHERE m.MemberId = Memberid AND m.MemberContractid = Membercontractid) y;
END$$
DELIMITER ;

-- Withdraws the contract's pending cancel request (0 rows when none is pending).
DROP PROCEDURE IF EXISTS CancelContractCancelrequest;
DELIMITER $$
CREATE PROCEDURE CancelContractCancelrequest(IN Memberid INT, IN Membercontractid INT, IN Updatedby INT, IN CurrentDate DATETIME)
BEGIN
  UPDATE gym_contractcancelrequest r SET r.Status = 'withdrawn', r.UpdatedBy = Updatedby, r.UpdatedDate = CurrentDate
  WHERE r.MemberId = Memberid AND r.MemberContractId = Membercontractid AND r.Status = 'requested';
END$$
DELIMITER ;

-- The tenant's cancel requests in a status (NULL: all), with the member's name and the contract.
DROP PROCEDURE IF EXISTS Getcancelrequestedcontract;
DELIMITER $$
CREATE PROCEDURE Getcancelrequestedcontract(IN Tenantid INT, IN Status VARCHAR(20))
BEGIN
  SELECT r.*, CONCAT_WS(' ', c.meco_FirstName, c.meco_LastName) AS MemberName, m.ContractPrice, m.ContractEndDate, m.Status AS ContractStatus
  FROM gym_contractcancelrequest r JOIN gym_membercontract m ON m.MemberContractid = r.MemberContractId
  LEFT JOIN gym_memberCommon c ON c.meco_Commonid = r.MemberId
  WHERE r.TenantId = Tenantid AND (Status IS NULL OR r.Status = Status) ORDER BY r.ccr_id;
END$$
DELIMITER ;

-- Takes the amount from the contract's deposit against the bill.
DROP PROCEDURE IF EXISTS UpdatecontractAdjustment;
DELIMITER $$
CREATE PROCEDURE UpdatecontractAdjustment(IN Memberid INT, IN Billid INT, IN MemberContractid INT, IN amountAdjusted DECIMAL(18,2))
BEGIN
  INSERT INTO gym_prepaiddeposittransaction (TenantId, MemberId, BillId, TranType, Debit, CreatedDate, TranDisc, MemberContractId)
  SELECT m.Tenantid, Memberid, Billid, 'debit', amountAdjusted, NOW(), 'contract adjustment', MemberContractid
  FROM gym_membercontract m WHERE m.MemberContractid = MemberContractid AND m.MemberId = Memberid;
END$$
DELIMITER ;

-- Ends the pending request: the contract is cancelled from the request's cancel date.
DROP PROCEDURE IF EXISTS Updatefinalprocess;
DELIMITER $$
CREATE PROCEDURE Updatefinalprocess(IN Memberid INT, IN Membercontractid INT, IN Updatedby INT, IN CurrentDate DATETIME)
BEGIN
  UPDATE gym_membercontract m JOIN gym_contractcancelrequest r ON r.MemberContractId = m.MemberContractid AND r.Status = 'requested'
  SET m.Status = 'cancelled', m.CancelledDate = r.CancelDate, m.UpdatedBy = Updatedby, m.UpdatedDate = CurrentDate,
    r.Status = 'processed', r.UpdatedBy = Updatedby, r.UpdatedDate = CurrentDate
  WHERE m.MemberId = Memberid AND m.MemberContractid = Membercontractid;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- reactivation and termination

-- The period a cancelled contract was off (from its cancel to the activation date) and its end moved by it.
DROP PROCEDURE IF EXISTS getPeriodforActivationcontract;
DELIMITER $$
CREATE PROCEDURE getPeriodforActivationcontract(IN Memberid INT, IN Membercontractid INT, IN Activationdate DATETIME)
BEGIN
  SELECT m.CancelledDate AS FromDate, Activationdate AS ToDate, DATEDIFF(Activationdate, m.CancelledDate) AS Days,
    DATE_ADD(m.ContractEndDate, INTERVAL DATEDIFF(Activationdate, m.CancelledDate) DAY) AS NewEndDate
  FROM gym_membercontract m WHERE m.MemberId = Memberid AND m.MemberContractid = Membercontractid AND m.Status = 'cancelled';
END$$
DELIMITER ;

-- Makes a cancelled contract active again from the activation date; its end moves by the days it was off.
DROP PROCEDURE IF EXISTS ReactivateContract;
DELIMITER $$
CREATE PROCEDURE ReactivateContract(IN Memberid INT, IN Membercontractid INT, IN Activationdate DATETIME, IN Updatedby INT)
BEGIN
  UPDATE gym_membercontract m SET m.ContractEndDate = DATE_ADD(m.ContractEndDate, INTERVAL DATEDIFF(Activationdate, m.CancelledDate) DAY),
    m.NextInstallmentDate = Activationdate, m.Status = 'active', m.CancelledDate = NULL, m.UpdatedBy = Updatedby, m.UpdatedDate = NOW()
  WHERE m.MemberId = Memberid AND m.MemberContractid = Membercontractid AND m.Status = 'cancelled';
END$$
DELIMITER ;

-- The tenant's cancelled contracts (those that may be reactivated), of a member or all.
DROP PROCEDURE IF EXISTS GetCancelandreactivate;
DELIMITER $$
CREATE PROCEDURE GetCancelandreactivate(IN Tenantid INT, IN Memberid INT)
BEGIN
  SELECT m.*, CONCAT_WS(' ', c.meco_FirstName, c.meco_LastName) AS MemberName
  FROM gym_membercontract m LEFT JOIN gym_memberCommon c ON c.meco_Commonid = m.MemberId
  WHERE m.Tenantid = Tenantid AND m.Status = 'cancelled' AND (Memberid IS NULL OR m.MemberId = Memberid) ORDER BY m.MemberContractid;
END$$
DELIMITER ;

-- The tenants that terminate contracts, after how many months without a collected installment.
DROP PROCEDURE IF EXISTS GetTerminationsettinoftenant;
DELIMITER $$
CREATE PROCEDURE GetTerminationsettinoftenant()
BEGIN
  SELECT t.tent_tenantId AS Tenantid, t.tent_CompanyId AS CompanyId, t.tent_ContractTerminationMonths AS NoOfMonth
  FROM tenant t WHERE t.tent_ContractTerminationMonths > 0;
END$$
DELIMITER ;

-- The tenant's active contracts whose next installment is NoOfMonth months or more overdue.
DROP PROCEDURE IF EXISTS GetMemberForTermination;
DELIMITER $$
CREATE PROCEDURE GetMemberForTermination(IN NoOfMonth INT, IN Tenantid INT)
BEGIN
  SELECT m.MemberId AS Memberid, m.MemberContractid, t.tent_CompanyId AS CompanyId, m.NextInstallmentDate
  FROM gym_membercontract m LEFT JOIN tenant t ON t.tent_tenantId = m.Tenantid
  WHERE m.Tenantid = Tenantid AND m.Status = 'active' AND m.NextInstallmentDate <= DATE_SUB(CURDATE(), INTERVAL NoOfMonth MONTH)
  ORDER BY m.MemberContractid;
END$$
DELIMITER ;

-- Terminates the member's active contract.
DROP PROCEDURE IF EXISTS Terminatecontract;
DELIMITER $$
CREATE PROCEDURE Terminatecontract(IN Memberid INT, IN membercontractid INT, IN CompanyId INT, IN CurrentDate DATETIME)
BEGIN
  UPDATE gym_membercontract m SET m.Status = 'terminated', m.TerminatedDate = CurrentDate, m.UpdatedDate = CurrentDate
  WHERE m.MemberId = Memberid AND m.MemberContractid = membercontractid AND m.Status = 'active';
END$$
DELIMITER ;
