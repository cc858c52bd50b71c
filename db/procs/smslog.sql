-- The log of the SMS sent by the wrappers (004 PRITANIX.OTP / 006 QuavoLin.OTP SMSMEMBERWrapper).

-- One send: a failed one (with the error as its status) or any failure outside a send.
DROP PROCEDURE IF EXISTS smslog_Insert;
DELIMITER $$
CREATE PROCEDURE smslog_Insert(IN mobileno VARCHAR(4000), IN msgStatus TEXT, IN tenanatid INT, IN date DATETIME,
  IN message TEXT, IN sentby VARCHAR(50), IN smsTemplateId VARCHAR(50), IN API TEXT)
BEGIN
  INSERT INTO smslogs (mobileno, msgStatus, tenanatid, date, message, sentby, smsTemplateId, API)
  VALUES (mobileno, msgStatus, tenanatid, date, message, sentby, smsTemplateId, API);
END$$
DELIMITER ;

-- The successful sends of one run, written together: the wrapper's table of sends as a JSON array
-- of rows under its column names; the date is the wrapper's text of the tenant's time.
DROP PROCEDURE IF EXISTS Autosmslog_insert_bulk;
DELIMITER $$
CREATE PROCEDURE Autosmslog_insert_bulk(IN SMSLOGINSERT_TVP LONGTEXT)
BEGIN
  INSERT INTO smslogs (mobileno, msgStatus, tenanatid, date, message, sentby, smsTemplateId, API)
  SELECT j.mobileno, j.msgStatus, j.tenanatid,
    CASE WHEN j.date LIKE '%M' THEN STR_TO_DATE(j.date, '%m/%d/%Y %r') ELSE STR_TO_DATE(j.date, '%m/%d/%Y %H:%i:%s') END,
    j.message, j.sentby, j.smsTemplateId, j.API
  FROM JSON_TABLE(SMSLOGINSERT_TVP, '$[*]' COLUMNS (
    mobileno VARCHAR(4000) PATH '$.mobileno', msgStatus TEXT PATH '$.msgStatus', tenanatid INT PATH '$.tenanatid',
    date VARCHAR(50) PATH '$.date', message TEXT PATH '$.message', sentby VARCHAR(50) PATH '$.sentby',
    smsTemplateId VARCHAR(50) PATH '$.smsTemplateId', API TEXT PATH '$.API')) j;
END$$
DELIMITER ;

-- The serial number of the last SMS logged to that number by the tenant.
DROP PROCEDURE IF EXISTS smslogs_getlastsrno;
DELIMITER $$
CREATE PROCEDURE smslogs_getlastsrno(IN tenantid INT, IN mobileno VARCHAR(50))
BEGIN
  SELECT MAX(l.srno) FROM smslogs l WHERE l.tenanatid = tenantid AND l.mobileno = mobileno;
END$$
DELIMITER ;
