/*
 * Thin static wrappers over three billing stored procedures, with no catch blocks, so every
 * exception reaches the caller directly. The two writes run on the caller's transaction and return
 * the scalar as an int. The campaign read opens its own connection and returns the first result
 * table.
 */
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class Billing
    {
        private const string S_PROC_UPDATEBALANCEINBILLING = "Proc_UpdateBalanceInBilling";

        public static int UpdateBalanceInBilling(MySqlTransaction tran, MySqlParameter[] param)
        {
            // A null scalar becomes 0 and a DBNull value throws InvalidCastException; the
            // transaction is left for the caller to commit.
            return Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, S_PROC_UPDATEBALANCEINBILLING, param));
        }



        private const string S_PROC_GVUSAGE_INSERT = "Proc_Bill_BulkGV_Insert";


        public static int insertGvUsage(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, S_PROC_GVUSAGE_INSERT, param));
        }

        private const string S_PROC_GETDECREMENTALCAMPAIGNDATA = "proc_getDecrementalCampaignData";





        /// <summary>
        /// The using block disposes the connection on return; only the first result table is kept.
        /// </summary>
        public static DataTable GetDecrementalCampaignData(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = DataProvider.GetConnection())
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(sqlCon, S_PROC_GETDECREMENTALCAMPAIGNDATA, param).Tables[0];
            }
        }
    }
}
