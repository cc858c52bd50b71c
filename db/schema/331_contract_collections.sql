-- Tables of 006 QuavoLin's ContractManagementBLL for the recurring collections (the bank's answers
-- to a file, the final download, the bank's response codes) and for the cancel requests of member
-- contracts and the tenants' termination setting.

-- The bank's answer to each row of a returned file: RCC (card) records one by one from the page,
-- SA bank file rows as getfilterData_SURETRANSACT gives them (FileType 'RCC' or 'SA').
CREATE TABLE IF NOT EXISTS gym_bankfileresponse (
  bfr_id INT AUTO_INCREMENT PRIMARY KEY,
  FileType VARCHAR(10) NULL,
  TenantID INT NULL,
  CustomerID VARCHAR(50) NULL,
  BillID VARCHAR(50) NULL,
  ResponseCode VARCHAR(20) NULL,
  ResponseReason VARCHAR(500) NULL,
  CreditCardNo VARCHAR(500) NULL,
  ExpirationDate DATETIME NULL,
  Uniquetokenset VARCHAR(20) NULL,
  CreatedBy INT NULL,
  CreatedDate DATETIME NULL
);

-- The rows of the file finally downloaded for an installment date (CardNo encrypted).
CREATE TABLE IF NOT EXISTS gym_recurringfinaldownload (
  rfd_id INT AUTO_INCREMENT PRIMARY KEY,
  TenantID INT NULL,
  CustomerID VARCHAR(50) NULL,
  CardNo VARCHAR(500) NULL,
  Amount DECIMAL(18,2) NULL,
  installmentDate DATETIME NULL,
  CreatedDate DATETIME NULL,
  CreatedBy INT NULL
);

-- The bank's response codes of a tenant's bank file setting, as the JSON SABankFileResponse reads.
ALTER TABLE onlinebankfilesettings ADD COLUMN IF NOT EXISTS obfs_responsecodes LONGTEXT NULL;

-- A member's request to cancel a contract: requested, withdrawn, processed.
CREATE TABLE IF NOT EXISTS gym_contractcancelrequest (
  ccr_id INT AUTO_INCREMENT PRIMARY KEY,
  TenantId INT NULL,
  MemberId INT NOT NULL,
  MemberContractId INT NOT NULL,
  RequestDate DATETIME NULL,
  CancelDate DATETIME NULL,
  Reason VARCHAR(500) NULL,
  Status VARCHAR(20) NOT NULL DEFAULT 'requested',
  CreatedBy INT NULL,
  UpdatedBy INT NULL,
  UpdatedDate DATETIME NULL,
  KEY ix_ccr_contract (MemberContractId)
);

-- After how many months without a collected installment a tenant's contracts are terminated.
ALTER TABLE tenant ADD COLUMN IF NOT EXISTS tent_ContractTerminationMonths INT NULL;
