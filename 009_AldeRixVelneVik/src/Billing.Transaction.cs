using System;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    public partial class Billing
    {
        private const string S_PROC_BILLTRANSACTION_INSERT = "BillTransaction_Insert";
        private const string S_PROC_BILLTRANSACTION_INSERTUPDATE = "BillTransaction_InsertUpdate";

        /// <summary>
        /// Adds one row to the bill's transaction history; returns its id.
        /// </summary>
        public static int InsertBillTransaction(MySqlParameter[] param, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_BILLTRANSACTION_INSERT, param));
        }

        /// <summary>
        /// Updates the bill's transaction row of the same kind, or adds it; returns its id.
        /// </summary>
        public static int InsertUpdateBillTransaction(MySqlParameter[] param, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_BILLTRANSACTION_INSERTUPDATE, param));
        }
    }
}
