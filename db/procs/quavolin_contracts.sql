-- Procedures of 009's AldeRix.VelneVik.ContractManagementDAL that 006's ContractManagementBLL calls
-- for contract masters (with their products and additional payments), additional payment
-- masters, sales commission plans, renewal and activation of member contracts, a member
-- contract's card token and its bills. Rows come as JSON row arrays under the entities' column
-- names (CylaRio.ContractMaster, ContractProducts, ContractAdditionalPayment,
-- ClsContractManagementENT); a write returns the rows it changed.

-- The contract masters of the rows.
DROP PROCEDURE IF EXISTS insertcontractmaster;
DELIMITER $$
CREATE PROCEDURE insertcontractmaster(IN p_jsondata LONGTEXT)
BEGIN
  INSERT INTO gym_contractmaster (CompanyId, Tenantid, TenantProductTypeID, TenantProductId, ContractName, Status,
    Occurance, AfterContractOption, RenewalContractId, AdjusementType, AdjustPriceOption, AdjustPriceValue,
    TerminateOnline, Min_Installment_No, Min_Contract_Period, Billing_Cycle, ContractPrice, CreatedBy, CreatedDate)
  SELECT j.CompanyId, j.Tenantid, j.TenantProductTypeID, j.TenantProductId, j.ContractName, IFNULL(j.Status, 1),
    j.Occurance, j.AfterContractOption, j.RenewalContractId, j.AdjusementType, j.AdjustPriceOption, j.AdjustPriceValue,
    j.TerminateOnline, j.Min_Installment_No, j.Min_Contract_Period, j.Billing_Cycle, j.ContractPrice, j.CreatedBy, j.CreatedDate
  FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (CompanyId INT PATH '$.CompanyId', Tenantid INT PATH '$.Tenantid',
    TenantProductTypeID VARCHAR(50) PATH '$.TenantProductTypeID', TenantProductId VARCHAR(50) PATH '$.TenantProductId',
    ContractName VARCHAR(200) PATH '$.ContractName', Status TINYINT PATH '$.Status', Occurance INT PATH '$.Occurance',
    AfterContractOption VARCHAR(50) PATH '$.AfterContractOption', RenewalContractId INT PATH '$.RenewalContractId',
    AdjusementType VARCHAR(50) PATH '$.AdjusementType', AdjustPriceOption VARCHAR(50) PATH '$.AdjustPriceOption',
    AdjustPriceValue DECIMAL(18,2) PATH '$.AdjustPriceValue', TerminateOnline TINYINT PATH '$.TerminateOnline',
    Min_Installment_No INT PATH '$.Min_Installment_No', Min_Contract_Period VARCHAR(50) PATH '$.Min_Contract_Period',
    Billing_Cycle INT PATH '$.Billing_Cycle', ContractPrice DECIMAL(18,2) PATH '$.ContractPrice',
    CreatedBy INT PATH '$.CreatedBy', CreatedDate DATETIME PATH '$.CreatedDate')) j;
END$$
DELIMITER ;

-- The masters of the rows, by ContractID; a field the row leaves out keeps its value.
DROP PROCEDURE IF EXISTS updatecontractmaster;
DELIMITER $$
CREATE PROCEDURE updatecontractmaster(IN p_jsondata LONGTEXT)
BEGIN
  UPDATE gym_contractmaster c JOIN JSON_TABLE(p_jsondata, '$[*]' COLUMNS (ContractID INT PATH '$.ContractID',
    TenantProductTypeID VARCHAR(50) PATH '$.TenantProductTypeID', TenantProductId VARCHAR(50) PATH '$.TenantProductId',
    ContractName VARCHAR(200) PATH '$.ContractName', Status TINYINT PATH '$.Status', Occurance INT PATH '$.Occurance',
    AfterContractOption VARCHAR(50) PATH '$.AfterContractOption', RenewalContractId INT PATH '$.RenewalContractId',
    AdjusementType VARCHAR(50) PATH '$.AdjusementType', AdjustPriceOption VARCHAR(50) PATH '$.AdjustPriceOption',
    AdjustPriceValue DECIMAL(18,2) PATH '$.AdjustPriceValue', TerminateOnline TINYINT PATH '$.TerminateOnline',
    Min_Installment_No INT PATH '$.Min_Installment_No', Min_Contract_Period VARCHAR(50) PATH '$.Min_Contract_Period',
    Billing_Cycle INT PATH '$.Billing_Cycle', ContractPrice DECIMAL(18,2) PATH '$.ContractPrice',
    UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate DATETIME PATH '$.UpdatedDate')) j ON c.ContractID = j.ContractID
  SET c.TenantProductTypeID = IFNULL(j.TenantProductTypeID, c.TenantProductTypeID),
    c.TenantProductId = IFNULL(j.TenantProductId, c.TenantProductId), c.ContractName = IFNULL(j.ContractName, c.ContractName),
    c.Status = IFNULL(j.Status, c.Status), c.Occurance = IFNULL(j.Occurance, c.Occurance),
    c.AfterContractOption = IFNULL(j.AfterContractOption, c.AfterContractOption),
    c.RenewalContractId = IFNULL(j.RenewalContractId, c.RenewalContractId),
    c.AdjusementType = IFNULL(j.AdjusementType, c.AdjusementType), c.AdjustPriceOption = IFNULL(j.AdjustPriceOption, c.AdjustPriceOption),
    c.AdjustPriceValue = IFNULL(j.AdjustPriceValue, c.AdjustPriceValue), c.TerminateOnline = IFNULL(j.TerminateOnline, c.TerminateOnline),
    c.Min_Installment_No = IFNULL(j.Min_Installment_No, c.Min_Installment_No),
    c.Min_Contract_Period = IFNULL(j.Min_Contract_Period, c.Min_Contract_Period),
    c.Billing_Cycle = IFNULL(j.Billing_Cycle, c.Billing_Cycle), c.ContractPrice = IFNULL(j.ContractPrice, c.ContractPrice),
    c.UpdatedBy = j.UpdatedBy, c.UpdatedDate = j.UpdatedDate;
END$$
DELIMITER ;

-- Adds products/packages (ContractProducts rows) and additional payments (ContractAdditionalPayment
-- rows with their ContractId and TenantId) to contracts.
DROP PROCEDURE IF EXISTS addPPAToContract;
DELIMITER $$
CREATE PROCEDURE addPPAToContract(IN p_jsoncontractproducts LONGTEXT, IN p_jsonadditionalpayment LONGTEXT)
BEGIN
  DECLARE made INT;
  INSERT INTO gym_contractproducts (TenantId, ContractID, ProductID, PackageID, Price, IsRecurring)
  SELECT j.TenantId, j.ContractID, j.ProductID, j.PackageID, j.Price, j.IsRecurring
  FROM JSON_TABLE(IFNULL(p_jsoncontractproducts, '[]'), '$[*]' COLUMNS (TenantId INT PATH '$.TenantId',
    ContractID INT PATH '$.ContractID', ProductID INT PATH '$.ProductID', PackageID INT PATH '$.PackageID',
    Price DECIMAL(18,2) PATH '$.Price', IsRecurring TINYINT PATH '$.IsRecurring')) j;
  SET made = ROW_COUNT();
  INSERT INTO gym_contractadditionalpayment (TenantId, ContractId, AdditionalPaymentMstId, IsRecurring)
  SELECT j.TenantId, j.ContractId, j.AdditionalPaymentMstId, j.IsRecurring
  FROM JSON_TABLE(IFNULL(p_jsonadditionalpayment, '[]'), '$[*]' COLUMNS (TenantId INT PATH '$.TenantId',
    ContractId INT PATH '$.ContractId', AdditionalPaymentMstId INT PATH '$.AdditionalPaymentMstId',
    IsRecurring TINYINT PATH '$.IsRecurring')) j;
  SET made = made + ROW_COUNT();
  SELECT made AS RowsAdded;
END$$
DELIMITER ;

-- Replaces the additional payments of the tenant's contract by the rows.
DROP PROCEDURE IF EXISTS updatecontractadditionalpayment;
DELIMITER $$
CREATE PROCEDURE updatecontractadditionalpayment(IN p_jsondata LONGTEXT, IN p_tenantid INT, IN p_contractid INT)
BEGIN
  DELETE FROM gym_contractadditionalpayment WHERE ContractId = p_contractid AND TenantId = p_tenantid;
  INSERT INTO gym_contractadditionalpayment (TenantId, ContractId, AdditionalPaymentMstId, IsRecurring)
  SELECT p_tenantid, p_contractid, j.AdditionalPaymentMstId, j.IsRecurring
  FROM JSON_TABLE(IFNULL(p_jsondata, '[]'), '$[*]' COLUMNS (AdditionalPaymentMstId INT PATH '$.AdditionalPaymentMstId',
    IsRecurring TINYINT PATH '$.IsRecurring')) j;
END$$
DELIMITER ;

-- A contract with its products and additional payments: the master (first row of p_jsonmaster)
-- goes to the tenant, the other rows to the new contract.
DROP PROCEDURE IF EXISTS insertcontractdetails;
DELIMITER $$
CREATE PROCEDURE insertcontractdetails(IN p_jsonmaster LONGTEXT, IN p_jsonproducts LONGTEXT,
  IN p_jsonadditionalpayment LONGTEXT, IN p_tenantid INT)
BEGIN
  DECLARE cid INT;
  CALL insertcontractmaster(JSON_ARRAY(JSON_SET(JSON_EXTRACT(p_jsonmaster, '$[0]'), '$.Tenantid', p_tenantid)));
  SET cid = LAST_INSERT_ID();
  INSERT INTO gym_contractproducts (TenantId, ContractID, ProductID, PackageID, Price, IsRecurring)
  SELECT p_tenantid, cid, j.ProductID, j.PackageID, j.Price, j.IsRecurring
  FROM JSON_TABLE(IFNULL(p_jsonproducts, '[]'), '$[*]' COLUMNS (ProductID INT PATH '$.ProductID',
    PackageID INT PATH '$.PackageID', Price DECIMAL(18,2) PATH '$.Price', IsRecurring TINYINT PATH '$.IsRecurring')) j;
  CALL updatecontractadditionalpayment(p_jsonadditionalpayment, p_tenantid, cid);
  SELECT cid AS ContractID;
END$$
DELIMITER ;

-- The master (its ContractID in the first row of p_jsonmaster), and the contract's products and
-- additional payments replaced by the rows.
DROP PROCEDURE IF EXISTS updatecontractdetails;
DELIMITER $$
CREATE PROCEDURE updatecontractdetails(IN p_jsonmaster LONGTEXT, IN p_jsonproducts LONGTEXT,
  IN p_jsonadditionalpayment LONGTEXT, IN p_tenantid INT)
BEGIN
  DECLARE cid INT DEFAULT JSON_VALUE(p_jsonmaster, '$[0].ContractID');
  CALL updatecontractmaster(p_jsonmaster);
  DELETE FROM gym_contractproducts WHERE ContractID = cid AND TenantId = p_tenantid;
  INSERT INTO gym_contractproducts (TenantId, ContractID, ProductID, PackageID, Price, IsRecurring)
  SELECT p_tenantid, cid, j.ProductID, j.PackageID, j.Price, j.IsRecurring
  FROM JSON_TABLE(IFNULL(p_jsonproducts, '[]'), '$[*]' COLUMNS (ProductID INT PATH '$.ProductID',
    PackageID INT PATH '$.PackageID', Price DECIMAL(18,2) PATH '$.Price', IsRecurring TINYINT PATH '$.IsRecurring')) j;
  CALL updatecontractadditionalpayment(p_jsonadditionalpayment, p_tenantid, cid);
  SELECT cid AS ContractID;
END$$
DELIMITER ;

-- The tenant's contract: the master, its products, its additional payments (with their names).
DROP PROCEDURE IF EXISTS getcontractmaster;
DELIMITER $$
CREATE PROCEDURE getcontractmaster(IN contractid INT, IN tenantid INT)
BEGIN
  SELECT c.* FROM gym_contractmaster c WHERE c.ContractID = contractid AND c.Tenantid = tenantid;
  SELECT p.* FROM gym_contractproducts p WHERE p.ContractID = contractid AND p.TenantId = tenantid ORDER BY p.id;
  SELECT a.*, b.bpap_name FROM gym_contractadditionalpayment a
  LEFT JOIN gym_billingproductadditionalpayment b ON b.bpap_id = a.AdditionalPaymentMstId
  WHERE a.ContractId = contractid AND a.TenantId = tenantid ORDER BY a.id;
END$$
DELIMITER ;

-- The tenant's active contracts that renew into another, with the one they renew into.
DROP PROCEDURE IF EXISTS getrenewalcontractmasters;
DELIMITER $$
CREATE PROCEDURE getrenewalcontractmasters(IN tenantid INT)
BEGIN
  SELECT c.*, r.ContractName AS RenewalContractName, r.ContractPrice AS RenewalContractPrice
  FROM gym_contractmaster c JOIN gym_contractmaster r ON r.ContractID = c.RenewalContractId
  WHERE c.Tenantid = tenantid AND c.Status = 1 ORDER BY c.ContractID;
END$$
DELIMITER ;

-- An additional payment master with its service-owner commission rows.
DROP PROCEDURE IF EXISTS insertaddpaymst;
DELIMITER $$
CREATE PROCEDURE insertaddpaymst(IN p_companyid INT, IN p_tenantid INT, IN p_bpap_name VARCHAR(200),
  IN p_bpap_status VARCHAR(20), IN p_bpap_comp_type VARCHAR(50), IN p_comp_def_amt DECIMAL(18,2), IN p_group INT,
  IN p_compulsory VARCHAR(20), IN p_numberoftimes INT, IN p_serviceowner VARCHAR(100), IN p_tallymap VARCHAR(100),
  IN p_pickcolor VARCHAR(50), IN p_pickicon VARCHAR(100), IN p_bpap_level VARCHAR(50), IN p_createdby INT,
  IN p_createddate DATETIME, IN p_multiplicity VARCHAR(20), IN p_nonmember_compamt DECIMAL(18,2), IN p_jsondata LONGTEXT)
BEGIN
  INSERT INTO gym_billingproductadditionalpayment (bpap_companyid, bpap_tenantId, bpap_name, bpap_status, bpap_comp_type,
    bpap_comp_def_amt, bpap_group, bpap_compulsory, bpap_numberoftimes, bpap_serviceowner, bpap_tallymap, bpap_pickcolor,
    bpap_pickicon, bpap_Level, bpap_multiplicity, bpap_nonmember_compamt, bpap_createdby, bpap_createddate)
  VALUES (p_companyid, p_tenantid, p_bpap_name, p_bpap_status, p_bpap_comp_type, p_comp_def_amt, p_group, p_compulsory,
    p_numberoftimes, p_serviceowner, p_tallymap, p_pickcolor, p_pickicon, p_bpap_level, p_multiplicity,
    p_nonmember_compamt, p_createdby, p_createddate);
  CALL savemasterrows('bpap', LAST_INSERT_ID(), p_jsondata);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS updateaddpaymst;
DELIMITER $$
CREATE PROCEDURE updateaddpaymst(IN p_companyid INT, IN p_tenantid INT, IN p_bpap_name VARCHAR(200),
  IN p_bpap_status VARCHAR(20), IN p_bpap_comp_type VARCHAR(50), IN p_comp_def_amt DECIMAL(18,2), IN p_group INT,
  IN p_compulsory VARCHAR(20), IN p_numberoftimes INT, IN p_serviceowner VARCHAR(100), IN p_tallymap VARCHAR(100),
  IN p_pickcolor VARCHAR(50), IN p_pickicon VARCHAR(100), IN p_bpap_level VARCHAR(50), IN p_createdby INT,
  IN p_createddate DATETIME, IN p_multiplicity VARCHAR(20), IN p_nonmember_compamt DECIMAL(18,2), IN p_jsondata LONGTEXT,
  IN p_bpap_id INT)
BEGIN
  UPDATE gym_billingproductadditionalpayment b SET b.bpap_name = p_bpap_name, b.bpap_status = p_bpap_status,
    b.bpap_comp_type = p_bpap_comp_type, b.bpap_comp_def_amt = p_comp_def_amt, b.bpap_group = p_group,
    b.bpap_compulsory = p_compulsory, b.bpap_numberoftimes = p_numberoftimes, b.bpap_serviceowner = p_serviceowner,
    b.bpap_tallymap = p_tallymap, b.bpap_pickcolor = p_pickcolor, b.bpap_pickicon = p_pickicon, b.bpap_Level = p_bpap_level,
    b.bpap_multiplicity = p_multiplicity, b.bpap_nonmember_compamt = p_nonmember_compamt
  WHERE b.bpap_id = p_bpap_id AND b.bpap_tenantId = p_tenantid;
  IF ROW_COUNT() > 0 THEN
    CALL savemasterrows('bpap', p_bpap_id, p_jsondata);
  END IF;
END$$
DELIMITER ;

-- A sales commission plan with its incentive rows.
DROP PROCEDURE IF EXISTS insertsalescomdata;
DELIMITER $$
CREATE PROCEDURE insertsalescomdata(IN p_tenantid INT, IN p_startdate DATETIME, IN p_enddate DATETIME,
  IN p_planname VARCHAR(200), IN p_status VARCHAR(20), IN p_createdby INT, IN p_createddate DATETIME,
  IN p_commissionon VARCHAR(50), IN p_jsondata LONGTEXT)
BEGIN
  INSERT INTO gym_salescommissionplan (scp_tenantid, scp_startdate, scp_enddate, scp_planname, scp_status,
    scp_commissionon, scp_createdby, scp_createddate)
  VALUES (p_tenantid, p_startdate, p_enddate, p_planname, p_status, p_commissionon, p_createdby, p_createddate);
  CALL savemasterrows('salescom', LAST_INSERT_ID(), p_jsondata);
END$$
DELIMITER ;

-- Replaces the rows kept with a master (p_for, p_masterid) by the rows of the JSON array; returns
-- how many there are (at least 1 for the master itself).
DROP PROCEDURE IF EXISTS savemasterrows;
DELIMITER $$
CREATE PROCEDURE savemasterrows(IN p_for VARCHAR(20), IN p_masterid INT, IN p_jsondata LONGTEXT)
BEGIN
  DELETE FROM gym_masterrows WHERE mr_for = p_for AND mr_masterid = p_masterid;
  INSERT INTO gym_masterrows (mr_for, mr_masterid, mr_row)
  SELECT p_for, p_masterid, JSON_EXTRACT(p_jsondata, CONCAT('$[', j.n - 1, ']'))
  FROM JSON_TABLE(IFNULL(p_jsondata, '[]'), '$[*]' COLUMNS (n FOR ORDINALITY)) j;
  SELECT GREATEST(ROW_COUNT(), 1) AS RowsSaved;
END$$
DELIMITER ;

-- Renewal of member contracts (ClsContractManagementENT rows by MemberContractid): the new end,
-- next installment and price where the row gives them, the card token, active again.
DROP PROCEDURE IF EXISTS updateRenwalData;
DELIMITER $$
CREATE PROCEDURE updateRenwalData(IN p_jsondata LONGTEXT, IN p_tenantid INT, IN p_updatedate DATETIME,
  IN p_updatedby INT, IN p_tokenid VARCHAR(50), IN p_successresponse VARCHAR(100))
BEGIN
  UPDATE gym_membercontract m JOIN JSON_TABLE(p_jsondata, '$[*]' COLUMNS (MemberContractid INT PATH '$.MemberContractid',
    ContractPrice DECIMAL(18,2) PATH '$.ContractPrice', ContractEndDate DATETIME PATH '$.ContractEndDate',
    TotalOccurance INT PATH '$.TotalOccurance', NextInstallmentDate DATETIME PATH '$.NextInstallmentDate',
    NextInstallmentAmt DECIMAL(18,2) PATH '$.NextInstallmentAmt')) j ON m.MemberContractid = j.MemberContractid
  SET m.Status = 'active', m.ContractPrice = IFNULL(j.ContractPrice, m.ContractPrice),
    m.ContractEndDate = IFNULL(j.ContractEndDate, m.ContractEndDate), m.TotalOccurance = IFNULL(j.TotalOccurance, m.TotalOccurance),
    m.NextInstallmentDate = IFNULL(j.NextInstallmentDate, m.NextInstallmentDate),
    m.NextInstallmentAmt = IFNULL(j.NextInstallmentAmt, m.NextInstallmentAmt),
    m.Member_TokenId = IFNULL(NULLIF(p_tokenid, ''), m.Member_TokenId), m.UpdatedBy = p_updatedby, m.UpdatedDate = p_updatedate
  WHERE m.Tenantid = p_tenantid;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS updateRenwalData_GetUpdatedData;
DELIMITER $$
CREATE PROCEDURE updateRenwalData_GetUpdatedData(IN p_jsondata LONGTEXT, IN p_tenantid INT, IN p_updatedate DATETIME,
  IN p_updatedby INT, IN p_tokenid VARCHAR(50), IN p_successresponse VARCHAR(100))
BEGIN
  CALL updateRenwalData(p_jsondata, p_tenantid, p_updatedate, p_updatedby, p_tokenid, p_successresponse);
  SELECT m.* FROM gym_membercontract m
  JOIN JSON_TABLE(p_jsondata, '$[*]' COLUMNS (MemberContractid INT PATH '$.MemberContractid')) j ON m.MemberContractid = j.MemberContractid
  WHERE m.Tenantid = p_tenantid AND m.UpdatedDate = p_updatedate ORDER BY m.MemberContractid;
END$$
DELIMITER ;

-- The card token a member's contract is charged on (all the member's active contracts of the
-- centre when MemberContractID is NULL); each change is kept.
DROP PROCEDURE IF EXISTS UpdateCardmappingwithcontract;
DELIMITER $$
CREATE PROCEDURE UpdateCardmappingwithcontract(IN CenterID INT, IN MemberID INT, IN MemberContractID INT, IN TokenID INT,
  IN ChangedBy INT, IN ChangedDate DATETIME, IN GUIDTokenno VARCHAR(100))
BEGIN
  INSERT INTO gym_membercontracttokenhistory (mcth_tenantid, mcth_memberid, mcth_membercontractid, mcth_tokenid,
    mcth_guidtokenno, mcth_changedby, mcth_changeddate)
  SELECT m.Tenantid, m.MemberId, m.MemberContractid, TokenID, GUIDTokenno, ChangedBy, ChangedDate
  FROM gym_membercontract m
  WHERE m.Tenantid = CenterID AND m.MemberId = MemberID
    AND (MemberContractID IS NULL AND m.Status = 'active' OR m.MemberContractid = MemberContractID);
  UPDATE gym_membercontract m SET m.Member_TokenId = TokenID, m.UpdatedBy = ChangedBy, m.UpdatedDate = ChangedDate
  WHERE m.Tenantid = CenterID AND m.MemberId = MemberID
    AND (MemberContractID IS NULL AND m.Status = 'active' OR m.MemberContractid = MemberContractID);
END$$
DELIMITER ;

-- A member contract's bills with what was paid on each, after the contract's own installment
-- fields; no bill yet gives one row of the contract alone.
DROP PROCEDURE IF EXISTS getMemberContractPaymentDetails;
DELIMITER $$
CREATE PROCEDURE getMemberContractPaymentDetails(IN MemberID INT, IN membercontractid INT, IN TenantId INT)
BEGIN
  SELECT m.MemberContractid, m.Status, m.ContractPrice, m.TotalOccurance, m.NextInstallmentDate, m.NextInstallmentAmt,
    b.Bill_BillingID, b.Bill_Date, b.Bill_Amount, b.Bill_Balance, b.Bill_Status,
    (SELECT IFNULL(SUM(p.Bipy_AmountPaid), 0) FROM gym_billingpayment p WHERE p.Bipy_BillNo = b.Bill_BillingID) AS AmountPaid
  FROM gym_membercontract m
  LEFT JOIN gym_billing b ON b.Bill_ContractID = m.MemberContractid AND b.Bill_TenantId = m.Tenantid
  WHERE m.MemberContractid = membercontractid AND m.MemberId = MemberID AND m.Tenantid = TenantId
  ORDER BY b.Bill_BillingID;
END$$
DELIMITER ;

-- Member contracts changed from the rows (by MemberContractid); returns them.
DROP PROCEDURE IF EXISTS updateContract;
DELIMITER $$
CREATE PROCEDURE updateContract(IN p_jsondata LONGTEXT)
BEGIN
  UPDATE gym_membercontract m JOIN JSON_TABLE(p_jsondata, '$[*]' COLUMNS (MemberContractid INT PATH '$.MemberContractid',
    Status VARCHAR(50) PATH '$.Status', ProductId INT PATH '$.ProductId', TotalOccurance INT PATH '$.TotalOccurance',
    CommittedOccurance INT PATH '$.CommittedOccurance', ContractPrice DECIMAL(18,2) PATH '$.ContractPrice',
    ContractEndDate DATETIME PATH '$.ContractEndDate', Member_TokenId INT PATH '$.Member_TokenId',
    NextInstallmentDate DATETIME PATH '$.NextInstallmentDate', NextInstallmentAmt DECIMAL(18,2) PATH '$.NextInstallmentAmt',
    UpdatedBy INT PATH '$.UpdatedBy', UpdatedDate DATETIME PATH '$.UpdatedDate')) j ON m.MemberContractid = j.MemberContractid
  SET m.Status = IFNULL(NULLIF(j.Status, ''), m.Status), m.ProductId = IFNULL(j.ProductId, m.ProductId),
    m.TotalOccurance = IFNULL(j.TotalOccurance, m.TotalOccurance), m.CommittedOccurance = IFNULL(j.CommittedOccurance, m.CommittedOccurance),
    m.ContractPrice = IFNULL(j.ContractPrice, m.ContractPrice), m.ContractEndDate = IFNULL(j.ContractEndDate, m.ContractEndDate),
    m.Member_TokenId = IFNULL(j.Member_TokenId, m.Member_TokenId), m.NextInstallmentDate = IFNULL(j.NextInstallmentDate, m.NextInstallmentDate),
    m.NextInstallmentAmt = IFNULL(j.NextInstallmentAmt, m.NextInstallmentAmt), m.UpdatedBy = j.UpdatedBy,
    m.UpdatedDate = IFNULL(j.UpdatedDate, NOW());
  SELECT m.* FROM gym_membercontract m
  JOIN JSON_TABLE(p_jsondata, '$[*]' COLUMNS (MemberContractid INT PATH '$.MemberContractid')) j ON m.MemberContractid = j.MemberContractid
  ORDER BY m.MemberContractid;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- purchase look-ups (009 purchase)

-- The memberships the tenant sells (the shop's list: eligible campaigns' offers, packages,
-- products), ProductTypeID '' for every type, ShowOnWebsite '' for all.
DROP PROCEDURE IF EXISTS purchase_GetMemberships;
DELIMITER $$
CREATE PROCEDURE purchase_GetMemberships(IN TenantID INT, IN ProductTypeID VARCHAR(20), IN ElligibleCamp LONGTEXT,
  IN MemberID INT, IN IsAgreement TINYINT, IN Now DATETIME, IN AgreementGraceDays INT, IN ShowOnWebsite VARCHAR(5))
BEGIN
  CALL Proc_purchase_getproductpackagebyproducttype_elligiblecampaign(TenantID, NULLIF(ProductTypeID, ''),
    IFNULL(ElligibleCamp, '[]'), MemberID, IsAgreement, Now, AgreementGraceDays, NULLIF(ShowOnWebsite, ''));
END$$
DELIMITER ;

-- The same for the offline till: no campaigns.
DROP PROCEDURE IF EXISTS purchase_GetMemberships_Offline;
DELIMITER $$
CREATE PROCEDURE purchase_GetMemberships_Offline(IN TenantID INT, IN ProductTypeID VARCHAR(20))
BEGIN
  CALL Proc_purchase_getproductpackagebyproducttype_elligiblecampaign(TenantID, NULLIF(ProductTypeID, ''), '[]',
    NULL, NULL, NOW(), NULL, NULL);
END$$
DELIMITER ;

-- The active taxes of the company for the tenant (its own and the company-wide ones).
DROP PROCEDURE IF EXISTS purchase_GetTaxDetails;
DELIMITER $$
CREATE PROCEDURE purchase_GetTaxDetails(IN p_companyid INT, IN p_tenantid INT)
BEGIN
  SELECT x.id, x.groupid, x.name, x.groupname, x.percent, 0 AS value, x.companyid, x.taxtype FROM gym_tax x
  WHERE x.companyid = p_companyid AND (x.tenantid IS NULL OR x.tenantid = p_tenantid) AND x.status = 1 ORDER BY x.id;
END$$
DELIMITER ;

-- The stock of a key fob item (an additional payment master kept in stock) at the center up to
-- the date: assigned less given plus returned.
DROP PROCEDURE IF EXISTS FunGetStockByKeyFobID;
DELIMITER $$
CREATE PROCEDURE FunGetStockByKeyFobID(IN GetDate DATETIME, IN bpap_tenantId INT, IN KeyfobID INT)
BEGIN
  SELECT b.bpap_id AS StockId, b.bpap_name AS StockName,
    IFNULL(SUM(IFNULL(s.AssignedStock, 0) - IFNULL(s.GivenStock, 0) + IFNULL(s.ReturnStock, 0)), 0) AS AvailableStock
  FROM gym_billingproductadditionalpayment b
  LEFT JOIN Stock_Record_Details s ON s.StockId = b.bpap_id AND s.CenterId = bpap_tenantId AND s.CreatedDate <= GetDate
  WHERE b.bpap_id = KeyfobID AND b.bpap_tenantId = bpap_tenantId
  GROUP BY b.bpap_id, b.bpap_name;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- freeze templates (006 FreezeBLL)

-- The tenant's membership template options: MembershipTemplateAccess_Get of quavolin_users.sql.

-- The tenant's chargeable freeze cycle.
DROP PROCEDURE IF EXISTS Proc_getSettingforfreeze;
DELIMITER $$
CREATE PROCEDURE Proc_getSettingforfreeze(IN p_tenantid INT)
BEGIN
  SELECT s.freezecycletext, s.freezecyclevalue, s.freezefixedcycleDate, s.freezevariableDays
  FROM gym_freezesetting s WHERE s.fs_tenantid = p_tenantid;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- recurring billing download (getmembertokanBLL)

-- The installments due on the date: one row per active member contract of the tenant with its
-- card (CustomerID member_contract, Amount the next installment), all in batch RID 1; then the batches.
DROP PROCEDURE IF EXISTS getmembertokedetails;
DELIMITER $$
CREATE PROCEDURE getmembertokedetails(IN Tenantid INT, IN EffectivDate DATETIME, IN successresponse VARCHAR(20))
BEGIN
  SELECT CONCAT(m.MemberId, '_', m.MemberContractid) AS CustomerID, m.NextInstallmentDate AS EffectiveDate,
    k.CardNo, k.CardExpiryDate, m.NextInstallmentAmt AS Amount, 1 AS RID
  FROM gym_membercontract m JOIN gym_membercardtoken k ON k.TokenId = m.Member_TokenId
  WHERE m.Tenantid = Tenantid AND m.Status = 'active' AND DATE(m.NextInstallmentDate) = DATE(EffectivDate)
  ORDER BY m.MemberContractid;
  SELECT DISTINCT 1 AS RID FROM gym_membercontract m JOIN gym_membercardtoken k ON k.TokenId = m.Member_TokenId
  WHERE m.Tenantid = Tenantid AND m.Status = 'active' AND DATE(m.NextInstallmentDate) = DATE(EffectivDate);
END$$
DELIMITER ;

-- The rows already downloaded for the tenant's billing date; then those of them the bank answered
-- other than with the success response (which may be downloaded again).
DROP PROCEDURE IF EXISTS veriystoredownloaddata;
DELIMITER $$
CREATE PROCEDURE veriystoredownloaddata(IN Tenantid INT, IN billingcycleDate DATETIME, IN successresponse VARCHAR(20))
BEGIN
  SELECT d.* FROM gym_recurringdownload d WHERE d.TenantID = Tenantid AND DATE(d.installmentDate) = DATE(billingcycleDate);
  SELECT d.* FROM gym_recurringdownload d WHERE d.TenantID = Tenantid AND DATE(d.installmentDate) = DATE(billingcycleDate)
    AND d.ResponseCode IS NOT NULL AND d.ResponseCode <> successresponse;
END$$
DELIMITER ;

-- What the checks of a batch need per member of its rows (MemberID_BillNo: the batch as a JSON
-- row array, CustomerID member_contract): balance, the contract's state, card and installment.
DROP PROCEDURE IF EXISTS proc_GetMemberInfo_Recurring;
DELIMITER $$
CREATE PROCEDURE proc_GetMemberInfo_Recurring(IN MemberID_BillNo LONGTEXT, IN EffectiveDate DATETIME)
BEGIN
  SELECT m.MemberId AS MemberID, IFNULL(c.meco_Balance, 0) AS balance, IF(m.Status = 'active', '', m.Status) AS Bill_Status_Freez,
    1 AS isbillcancel_Advance, k.CardExpiryDate, IFNULL(m.Member_TokenId, 0) AS MemberTokenID,
    IFNULL(m.NextInstallmentAmt, 0) AS ValidAmount, IF(m.Status = 'cancelled', m.MemberContractid, 0) AS CancellationId
  FROM JSON_TABLE(MemberID_BillNo, '$[*]' COLUMNS (CustomerID VARCHAR(50) PATH '$.CustomerID')) j
  JOIN gym_membercontract m ON m.MemberContractid = SUBSTRING_INDEX(j.CustomerID, '_', -1)
    AND m.MemberId = SUBSTRING_INDEX(j.CustomerID, '_', 1)
  LEFT JOIN gym_memberCommon c ON c.meco_Commonid = m.MemberId
  LEFT JOIN gym_membercardtoken k ON k.TokenId = m.Member_TokenId;
END$$
DELIMITER ;

-- Stores the rows of a downloaded file.
DROP PROCEDURE IF EXISTS StoreDownloadedData;
DELIMITER $$
CREATE PROCEDURE StoreDownloadedData(IN p_jsondata LONGTEXT)
BEGIN
  INSERT INTO gym_recurringdownload (CustomerID, EffectiveDate, CardNo, CardExpiryDate, IsValid, Error, TenantID, BillingCycle,
    installmentDate, DownloadedDate, Downloadedby, Uniquetokenset, crdr_transactiontype)
  SELECT j.CustomerID, j.EffectiveDate, j.CardNo, j.CardExpiryDate, j.IsValid, j.Error, j.TenantID, j.BillingCycle,
    j.installmentDate, j.DownloadedDate, j.Downloadedby, j.Uniquetokenset, j.crdr_transactiontype
  FROM JSON_TABLE(p_jsondata, '$[*]' COLUMNS (CustomerID VARCHAR(50) PATH '$.CustomerID', EffectiveDate DATETIME PATH '$.EffectiveDate',
    CardNo VARCHAR(500) PATH '$.CardNo', CardExpiryDate DATETIME PATH '$.CardExpiryDate', IsValid TINYINT PATH '$.IsValid',
    Error VARCHAR(200) PATH '$.Error', TenantID INT PATH '$.TenantID', BillingCycle INT PATH '$.BillingCycle',
    installmentDate DATETIME PATH '$.installmentDate', DownloadedDate DATETIME PATH '$.DownloadedDate',
    Downloadedby INT PATH '$.Downloadedby', Uniquetokenset VARCHAR(20) PATH '$.Uniquetokenset',
    crdr_transactiontype VARCHAR(20) PATH '$.crdr_transactiontype')) j;
END$$
DELIMITER ;

-- ---------------------------------------------------------------- prepaid (ClsMemberBilling)

-- ---------------------------------------------------------------- free membership from a campaign offer (ClsMemberBilling)

-- The offers that the sold items (JSON rows: Tenantid, CampaignId, RecordType, RecordFromId) carry.
DROP PROCEDURE IF EXISTS OfferMapping_GetData;
DELIMITER $$
CREATE PROCEDURE OfferMapping_GetData(IN tvpOfferMappingData LONGTEXT)
BEGIN
  SELECT o.CampaignId, o.RecordType, o.RecordFromId, o.RecordToId
  FROM JSON_TABLE(tvpOfferMappingData, '$[*]' COLUMNS (Tenantid INT PATH '$.Tenantid', CampaignId INT PATH '$.CampaignId',
    RecordType VARCHAR(20) PATH '$.RecordType', RecordFromId INT PATH '$.RecordFromId')) j
  JOIN gym_offermapping o ON o.Tenantid = j.Tenantid AND o.CampaignId = j.CampaignId AND o.RecordType = j.RecordType
    AND o.RecordFromId = j.RecordFromId
  ORDER BY o.om_id;
END$$
DELIMITER ;

-- Records on the bill the free package or product it gives and the campaign it came from.
DROP PROCEDURE IF EXISTS Proc_UpdateBilling_forDalmetra;
DELIMITER $$
CREATE PROCEDURE Proc_UpdateBilling_forDalmetra(IN Billid INT, IN Bill_FromCampaignId INT, IN FromPackageId INT,
  IN Free_ToMemberId INT, IN Free_ToProductId INT)
BEGIN
  UPDATE gym_billing b SET b.Bill_FromCampaignId = NULLIF(Bill_FromCampaignId, 0), b.Bill_FromPackageId = NULLIF(FromPackageId, 0),
    b.Bill_FreeToMemberId = Free_ToMemberId, b.Bill_FreeToProductId = NULLIF(Free_ToProductId, 0)
  WHERE b.Bill_BillingID = Billid;
END$$
DELIMITER ;
