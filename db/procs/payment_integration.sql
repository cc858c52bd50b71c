-- Payment gateway integrations (006 AldeRix.QuavoLin.PaymentGateWayDemonBLL through 009 PaymentGateWayDemonDAL).

DROP PROCEDURE IF EXISTS PaymentOption_Get;
DELIMITER $$
CREATE PROCEDURE PaymentOption_Get()
BEGIN
  SELECT o.ID, o.NAME FROM payment_option o ORDER BY o.NAME;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS PaymentIntegration_Save;
DELIMITER $$
CREATE PROCEDURE PaymentIntegration_Save(IN PaymentType INT, IN CompanyID INT, IN TenantID INT, IN FullPaymentUrl VARCHAR(500),
  IN PartPaymentUrl VARCHAR(500), IN MerchantID VARCHAR(100), IN APILoginId VARCHAR(200), IN APIPassword VARCHAR(200),
  IN CurrencyCode VARCHAR(10), IN Language VARCHAR(20), IN CancelUrl VARCHAR(500), IN FailureUrl VARCHAR(500),
  IN SuccessUrl VARCHAR(500), IN Status TINYINT(1), IN ISLive TINYINT(1))
BEGIN
  INSERT INTO payment_integration (PaymentType, CompanyID, TenantID, FullPaymentUrl, PartPaymentUrl, MerchantID, APILoginId,
    APIPassword, CurrencyCode, Language, CancelUrl, FailureUrl, SuccessUrl, Status, ISLive)
  VALUES (PaymentType, CompanyID, TenantID, FullPaymentUrl, PartPaymentUrl, MerchantID, APILoginId,
    APIPassword, CurrencyCode, Language, CancelUrl, FailureUrl, SuccessUrl, Status, ISLive);
END$$
DELIMITER ;

-- Updates an integration; its password stays as saved.
DROP PROCEDURE IF EXISTS PaymentIntegration_Update;
DELIMITER $$
CREATE PROCEDURE PaymentIntegration_Update(IN PaymentType INT, IN CompanyID INT, IN TenantID INT, IN FullPaymentUrl VARCHAR(500),
  IN PartPaymentUrl VARCHAR(500), IN MerchantID VARCHAR(100), IN APILoginId VARCHAR(200), IN CurrencyCode VARCHAR(10),
  IN Language VARCHAR(20), IN CancelUrl VARCHAR(500), IN FailureUrl VARCHAR(500), IN SuccessUrl VARCHAR(500),
  IN Status TINYINT(1), IN ISLive TINYINT(1), IN ID INT)
BEGIN
  UPDATE payment_integration p SET p.PaymentType = PaymentType, p.CompanyID = CompanyID, p.TenantID = TenantID,
    p.FullPaymentUrl = FullPaymentUrl, p.PartPaymentUrl = PartPaymentUrl, p.MerchantID = MerchantID, p.APILoginId = APILoginId,
    p.CurrencyCode = CurrencyCode, p.Language = Language, p.CancelUrl = CancelUrl, p.FailureUrl = FailureUrl,
    p.SuccessUrl = SuccessUrl, p.Status = Status, p.ISLive = ISLive
  WHERE p.ID = ID;
END$$
DELIMITER ;

-- The integrations of a company and tenant, with the gateway's name; a 0 option or an empty
-- merchant id matches any.
DROP PROCEDURE IF EXISTS PaymentIntegration_Get;
DELIMITER $$
CREATE PROCEDURE PaymentIntegration_Get(IN PaymentOption INT, IN CompanyID INT, IN TenantID INT, IN MerchantID VARCHAR(100), IN Status TINYINT(1))
BEGIN
  SELECT p.ID, p.PaymentType, o.NAME AS PaymentOption, p.CompanyID, p.TenantID, p.FullPaymentUrl, p.PartPaymentUrl, p.MerchantID,
    p.APILoginId, p.CurrencyCode, p.Language, p.CancelUrl, p.FailureUrl, p.SuccessUrl, p.Status, p.ISLive
  FROM payment_integration p LEFT JOIN payment_option o ON o.ID = p.PaymentType
  WHERE (PaymentOption = 0 OR p.PaymentType = PaymentOption) AND p.CompanyID = CompanyID AND p.TenantID = TenantID
    AND (IFNULL(MerchantID, '') = '' OR p.MerchantID = MerchantID) AND p.Status = Status
  ORDER BY p.ID;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS PaymentIntegration_GetById;
DELIMITER $$
CREATE PROCEDURE PaymentIntegration_GetById(IN ID INT)
BEGIN
  SELECT p.ID, p.PaymentType, p.CompanyID, p.TenantID, p.FullPaymentUrl, p.PartPaymentUrl, p.MerchantID, p.APILoginId,
    p.CurrencyCode, p.Language, p.CancelUrl, p.FailureUrl, p.SuccessUrl, p.Status, p.ISLive
  FROM payment_integration p WHERE p.ID = ID;
END$$
DELIMITER ;
