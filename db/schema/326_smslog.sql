-- The log of each SMS sent through a tenant's provider by the SMS wrappers (004 and 006
-- SMSMEMBERWrapper): the numbers of one request, the gateway's answer or the error, and the request.
CREATE TABLE IF NOT EXISTS smslogs (
  srno BIGINT AUTO_INCREMENT PRIMARY KEY,
  mobileno VARCHAR(4000) NULL,
  msgStatus TEXT NULL,
  tenanatid INT NULL,
  date DATETIME NULL,
  message TEXT NULL,
  sentby VARCHAR(50) NULL,
  smsTemplateId VARCHAR(50) NULL,
  API TEXT NULL,
  KEY ix_smslogs_tenant (tenanatid, mobileno(50))
);
