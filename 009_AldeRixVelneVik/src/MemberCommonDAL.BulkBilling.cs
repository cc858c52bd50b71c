using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The member look-up, prepaid balance and bulk writes of QuavoLin's ClsMemberBilling.
    /// </summary>
    public partial class MemberCommonDAL
    {
        private const string S_PROC_MEMBERCOMMON_BY_MEMBERID = "MEMBERCOMMON_BY_MEMBERID";
        private const string S_PROC_INSERT_MEMBERPRODUCTINFO_BULK = "Insert_MemberProductInfo_Bulk";
        private const string S_PROC_SAVEBILLLINK_VALUE_BULK = "SaveBillLink_Value_Bulk";

        /// <summary>
        /// The member's common record (meco_* columns).
        /// </summary>
        public static DataTable MEMBERCOMMON_BY_MEMBERID(int MemberId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MEMBERCOMMON_BY_MEMBERID, new MySqlParameter("@MemberId", MemberId)).Tables[0];
        }

        /// <summary>
        /// Credits or debits the member's prepaid balance inside the caller's transaction.
        /// </summary>
        public static int Update_gym_membercommon_balance(MySqlTransaction tran, MySqlParameter[] param)
        {
            return global::NORROFEN.MemberCommonDAL.Update_gym_membercommon_balance(tran, param);
        }

        /// <summary>
        /// Inserts the memberships given as one JSON array (p_param) and returns the new rows
        /// (mepi_memberproductinfoid with the caller's column34 key).
        /// </summary>
        public static DataTable Insert_MemberProductInfo_Bulk(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_INSERT_MEMBERPRODUCTINFO_BULK, param).Tables[0];
        }

        /// <summary>
        /// Links the memberships given as one JSON array (p_param) to their bill.
        /// </summary>
        public static int SaveBillLink_Value_Bulk(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_SAVEBILLLINK_VALUE_BULK, param);
        }
    }
}
