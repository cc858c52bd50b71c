using System;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    public partial class MemberCommonDAL : DataProvider
    {
        private const string S_PROC_GETCOUNTRYCODE = "GetCountryCode";

        /// <summary>
        /// "yes" when the tenant sends SMS with the member's mobile country code.
        /// </summary>
        public static string GetCountryCode(int tenantid)
        {
            return Convert.ToString(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_GETCOUNTRYCODE, new MySqlParameter("@tenantid", tenantid)));
        }
    }
}
