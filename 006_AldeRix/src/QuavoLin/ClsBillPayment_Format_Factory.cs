/*
 * Enumerations for upgrade scenarios between products and packages, and payment gateway types with
 * explicit values.
 */
using MySql.Data.MySqlClient;

namespace QuavoLin
{
    enum UpgradeScenarios
    {
        ProductToProduct,
        ProductToPackage,
        PackageToProduct,
        PackageToPackage
    };
    public enum PaymentGatewayType
    {
        AsiaPay = 1,
        Ebs = 2,
        Innovate = 2
    }
}
