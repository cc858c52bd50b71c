/*
 * Business-layer wrappers that pack report filters into MySqlParameter arrays and hand them to
 * RevenueForecastReportDAL.
 */
using NORROFEN;
using MySql.Data.MySqlClient;
using System.Data;

namespace PRITANIX
{
    public class RevenueForecastReportBLL
    {
        /// <summary>
        /// All four filters are passed as unconverted strings under unprefixed parameter names, and
        /// the DataSet is returned exactly as the DAL gives it.
        /// </summary>
        public static DataSet ProductTypeSalesCommissionGetAll(string TenantID, string ProductTypeID, string FromDate, string ToDate)
        {
            MySqlParameter[] param =
            {
                 new MySqlParameter("tenantid",TenantID),
                 new MySqlParameter("producttypeid",ProductTypeID),
                 new MySqlParameter("fromdate",FromDate),
                 new MySqlParameter("todate",ToDate)
            };
            return RevenueForecastReportDAL.ProductTypeSalesCommissionGetAll(param);
        }
        /// <summary>
        /// Returns only the first table of the DAL's DataSet.
        /// </summary>
        public static DataTable GetCompanyLevelProductType(int companyId)
        {
            MySqlParameter[] param =
             {
                 new MySqlParameter("p_companyid",companyId)
            };
            return RevenueForecastReportDAL.GetCompanyLevelProductType(param).Tables[0];
        }
    }

}
