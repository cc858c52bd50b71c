using System;
using System.Data;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// The membership writes of ClsMemberBilling; the single-row ones are PRITANIX.MemberCommonBLL's.
    /// </summary>
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        public static DataTable CheckDuplicate_ForProduct(MySqlParameter[] param)
        {
            return PRITANIX.MemberCommonBLL.CheckDuplicate_ForProduct(param);
        }

        public static long Insert_MemberProductInfo(MySqlTransaction tran, DataTable dt)
        {
            return PRITANIX.MemberCommonBLL.Insert_MemberProductInfo(tran, dt);
        }

        public static long Overlappingproduct_update(MySqlTransaction tran, string strparam)
        {
            return PRITANIX.MemberCommonBLL.Overlappingproduct_update(tran, strparam);
        }

        /// <summary>
        /// Inserts the memberships given as one JSON array in the caller's transaction and returns
        /// the new rows (mepi_memberproductinfoid with the caller's column34 key).
        /// </summary>
        public static DataTable Insert_MemberProductInfo_Bulk(MySqlTransaction tran, string json)
        {
            MySqlParameter[] param = { new MySqlParameter("p_param", json) };
            return AldeRix.VelneVik.MemberCommonDAL.Insert_MemberProductInfo_Bulk(tran, param);
        }
    }
}
