using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    public partial class Billing
    {
        /// <summary>
        /// Adds one row to the bill's transaction history (NORROFEN's insert procedure).
        /// </summary>
        public static int InsertBillTransaction(MySqlParameter[] param, MySqlTransaction tran)
        {
            return global::NORROFEN.BillingDAL.InsertUpdateBillTransaction(param, tran, "insert");
        }

        /// <summary>
        /// Updates the bill's transaction row of the same kind (NORROFEN's update procedure).
        /// </summary>
        public static int InsertUpdateBillTransaction(MySqlParameter[] param, MySqlTransaction tran)
        {
            return global::NORROFEN.BillingDAL.InsertUpdateBillTransaction(param, tran, "update");
        }
    }
}
