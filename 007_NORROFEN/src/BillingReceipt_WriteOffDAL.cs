/*
 * Inserts, lists and updates billing receipt write-off records through three stored procedures.
 * The class is static and holds no state. Each method builds a new connection from DataProvider's
 * connection string, makes one call with no transaction, and disposes the connection, so an insert
 * and a later update cannot be rolled back together.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
    public static class BillingReceipt_WriteOffDAL
    {

        private const string S_proc_billingReceipt_WriteOff_insert = "proc_billingReceipt_WriteOff_insert";
        private const string S_Proc_BillingReceipt_WriteOff_Getall = "Proc_BillingReceipt_WriteOff_Getall";
        private const string S_proc_billingReceipt_WriteOff_update = "proc_billingReceipt_WriteOff_update";

        /// <summary>
        /// Insert into billing receipt write off
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int Insert_billingReceipt_WriteOff(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return Convert.ToInt32(SqlHelper.ExecuteScalar(sqlCon, S_proc_billingReceipt_WriteOff_insert, param).ToString());
            }

        }

        /// <summary>
        /// Get all billing receipt write off
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static DataTable GetALL_billingReceipt_WriteOff(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, S_Proc_BillingReceipt_WriteOff_Getall, param).Tables[0];
            }
        }

        /// <summary>
        /// Update billing receipt write off
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int Update_billingReceipt_WriteOff(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                int result = SqlHelper.ExecuteNonQuery(sqlCon, S_proc_billingReceipt_WriteOff_update, param);
                return Convert.ToInt32(result.ToString());
            }
        }
    }

}
