using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.Api
{
    /// <summary>
    /// Data access for the mobile API's OTP check; each method runs its stored procedure.
    /// </summary>
    public class OTP : DataProvider
    {
        private const string S_PROC_VERIFYOTP = "Api_verifyOTP";

        public static DataTable verifyOTP(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_VERIFYOTP, param).Tables[0];
        }
    }
}
