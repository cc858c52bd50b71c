/*
 * Fetches corporate bill data and daily sales data as DataSets by running one stored procedure
 * each on a new MySQL connection built from the configured connection string. Callers build the
 * MySqlParameter array, and nothing here checks it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class CorporateDataReportDAL
    {
        #region Local Variables
        private const string GetCorporateBillData = "proc_GetCorporateB2BandB2CBillDataDetails";
        private const string GetDailySalesData = "proc_GetDaliySalesDataDetails";

        #endregion
        public static DataSet GetCorporateBillsDetails(MySqlParameter[] prm)
        {
            try
            {
                // The connection is disposed when the using block ends. The returned DataSet stays
                // usable because a filled DataSet holds its rows apart from the connection.
                using (var conn = new MySqlConnection(DataProvider.GetConnectionString()))
                {
                    return SqlHelper.ExecuteDataset(conn, GetCorporateBillData, prm);
                }
            }
            catch (Exception ex)
            { 
                throw ex;
            }
        }

        public static DataSet GetDailySalesDetails(MySqlParameter[] prm)
        {
            try
            {
                using (var conn = new MySqlConnection(DataProvider.GetConnectionString()))
                {
                    return SqlHelper.ExecuteDataset(conn, GetDailySalesData, prm);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
