/*
 * Holds a tenant's payment gateway settings: status, merchant id and name, currency code, key,
 * secret and gateway name. Everything apart from the ids and status is a string.
 */
namespace CylaRio
{
    public class PaylinkDetails_BankFileSettings
    {
        #region Properties

        public int Tenant_id { get; set; }

        public int Company_id { get; set; }
        public bool Status { get; set; }
        public string Merchantid { get; set; }
        public string MerchantName { get; set; }
        public string Currency_code { get; set; }
        public string Secret { get; set; }
        public string Key { get; set; }
        public string PG_Name { get; set; }        
        #endregion
    }
}
