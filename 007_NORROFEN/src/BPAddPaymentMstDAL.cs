/*
 * Runs one closing-period check procedure for bill receipts on a new connection built from
 * DataProvider's connection string.
 */
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
    public class BPAddPaymentMstDAL
    {
        private static string s_proc_mstBillReceiptClosingPeriod_checkifexist = "proc_mstBillReceiptClosingPeriod_checkifexist";

        public static DataTable mstBillReceiptClosingPeriod_checkifexist(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                // Returning inside the using block still disposes the connection, and the returned
                // first table stays usable afterwards.
                return SqlHelper.ExecuteDataset(sqlCon, s_proc_mstBillReceiptClosingPeriod_checkifexist, param).Tables[0];
            }
        }


    }
}
