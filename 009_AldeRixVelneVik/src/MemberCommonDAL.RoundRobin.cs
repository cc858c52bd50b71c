using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    public partial class MemberCommonDAL
    {
        private const string S_PROC_GETCLIENTREP_ROUNDROBIN = "GetClientRep_RoundRobin";

        /// <summary>
        /// The client rep whose turn it is in the company's or tenant's round robin (user_userId).
        /// </summary>
        public static DataSet GetClientRep_RoundRobin(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETCLIENTREP_ROUNDROBIN, param);
        }
    }
}
