using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// The incentive row of a bill, written in the bill's transaction.
    /// </summary>
    public partial class IncentivePlan : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_INCENTIVEBILLDETAIL_INSERT = "IncentiveBillDetail_insert";

        public static int IncentiveBillDetail_insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INCENTIVEBILLDETAIL_INSERT, param);
        }
    }
}
