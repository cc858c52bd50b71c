/*
 * Fetches data for the revenue recognition forecast report and the company-level product type list
 * through two stored procedures.
 */
using Microsoft.ApplicationBlocks.Data;
using System.Data;
using MySql.Data.MySqlClient;
using CylaRio;

namespace NORROFEN
{
   public class RevenueForecastReportDAL
    {
        #region Data Members
        const string ShowRevenueForecastReportData = "proc_revenuerecognitionforecastedreportmonth";
        const string Proc_GetProductType_CompanyLevel = "Proc_GetProductType_CompanyLevel";
        
        #endregion
        /// <summary>
        /// Despite its name, this runs the forecast report procedure. It opens a new connection
        /// from the connection string that DataProvider.GetReadReplicaConnection_or_Connection
        /// returns, and the using block disposes it once the DataSet is filled.
        /// </summary>
        public static DataSet ProductTypeSalesCommissionGetAll(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetReadReplicaConnection_or_Connection().ConnectionString))
            {
                return SqlHelper.ExecuteDataset(con, ShowRevenueForecastReportData, param);

            }
        }


        public static DataSet GetCompanyLevelProductType(MySqlParameter[] prm)
        {        
            MySqlConnection con = DataProvider.GetConnection();
            return (SqlHelper.ExecuteDataset(con, Proc_GetProductType_CompanyLevel, prm));
        }
    }
}
