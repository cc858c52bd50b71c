-- The business layer's error log (FFDataLayer.DenormalizedData_ThreadSQL.ErrorLog_Insert, called from the catch blocks of 006).
DROP PROCEDURE IF EXISTS ErrorLog_Insert;
DELIMITER $$
CREATE PROCEDURE ErrorLog_Insert(IN ErrorExeption LONGTEXT, IN ErrorURL VARCHAR(1000), IN ErrorDate DATETIME, IN TenantId VARCHAR(50),
  IN Utility VARCHAR(500), IN TenantIdName VARCHAR(200), IN CreatedBy VARCHAR(50), IN CreatedByName VARCHAR(200),
  IN CompanyId VARCHAR(50), IN CompanyName VARCHAR(200), IN CenterDate VARCHAR(50), IN DataDetails LONGTEXT)
BEGIN
  INSERT INTO ErrorLog (ErrorExeption, ErrorURL, ErrorDate, TenantId, Utility, TenantIdName, CreatedBy, CreatedByName,
    CompanyId, CompanyName, CenterDate, DataDetails)
  VALUES (ErrorExeption, ErrorURL, ErrorDate, TenantId, Utility, TenantIdName, CreatedBy, CreatedByName,
    CompanyId, CompanyName, CenterDate, DataDetails);
END$$
DELIMITER ;
