-- A workflow request's links to the request log (a payment link sent for it) and the receipt it was paid by.
CREATE TABLE IF NOT EXISTS TblWorkflowRequestLog_Link (
  RequestLogLinkID BIGINT AUTO_INCREMENT PRIMARY KEY,
  CenterID INT NULL,
  MemberID INT NULL,
  WorkflowID INT NULL,
  JSON TEXT NULL,
  ApprovalType VARCHAR(50) NULL,
  RequestStatus VARCHAR(50) NULL,
  ApprovalDate DATETIME NULL,
  CreatedDate DATETIME NULL,
  CreatedBy INT NULL,
  StartDate VARCHAR(50) NULL,
  ReasonForApproval VARCHAR(2000) NULL,
  BillNo BIGINT NULL,
  ExpiryDate DATETIME NULL,
  RequestType VARCHAR(100) NULL,
  Status VARCHAR(50) NULL,
  Amount DECIMAL(18,2) NULL,
  ReferenceKey VARCHAR(200) NULL,
  RequestID BIGINT NULL,
  RequestLogID BIGINT NULL,
  ReceiptID BIGINT NULL,
  ReceiptAmount DECIMAL(18,2) NULL
);

-- Filled forms uploaded as files, per member and form.
CREATE TABLE IF NOT EXISTS gym_FormsUpload (
  FormsUploadID INT AUTO_INCREMENT PRIMARY KEY,
  TenantID INT NOT NULL,
  MemberID INT NULL,
  SurveyID INT NULL,
  FileName VARCHAR(500) NULL,
  FilePath VARCHAR(1000) NULL,
  UploadedBy INT NULL,
  UploadedDate DATETIME NULL
);
