using System;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Sends the member's search record to the search server's index (PRITANIX.Common's work,
        /// in a transaction of its own). False, with the reason in response, when it is refused.
        /// </summary>
        public static bool Elastic_MemberDataUpdate(string index, int MemberId, ref string response)
        {
            using (MySqlConnection con = new MySqlConnection(AldeRix.VelneVik.DataProvider.GetConnectionString()))
            {
                con.Open();
                using (MySqlTransaction tran = con.BeginTransaction())
                {
                    bool ok = PRITANIX.Common.Elastic_MemberDataUpdate(index, MemberId, tran);
                    tran.Commit();
                    if (!ok)
                        response = "The search server did not take member " + MemberId + ".";
                    return ok;
                }
            }
        }

        /// <summary>
        /// Records that the member's search record could not be sent, so it is sent again later.
        /// </summary>
        public static int BLL_ElasticSearch_ErrorLog(int memberCommonId, string response, string optType)
        {
            return global::NORROFEN.MemberCommonDAL.DAL_ElasticSearch_ErrorLog(memberCommonId);
        }
    }
}
