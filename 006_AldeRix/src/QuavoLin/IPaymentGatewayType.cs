/*
 * Gateway lookup contract: error messages from status and code, country and currency codes from
 * names.
 */
namespace QuavoLin
{
    public interface IPaymentGatewayType
    {
        string GetErrorMessage(string status, string code);
        string GetCountryCode(string name);
        string GetCurrencyCode(string name);
    }
}
