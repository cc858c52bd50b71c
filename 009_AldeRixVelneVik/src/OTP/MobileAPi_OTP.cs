using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.OTP
{
    /// <summary>
    /// The OTP rows of the mobile API, by OTP id and (when given) mobile number.
    /// </summary>
    public partial class MobileAPi_OTP : DataProvider
    {
        private const string S_PROC_MOBILEAPI_OTP_GET = "MobileAPi_OTP_SMSProvider_getall_forTenant";

        public static DataTable SMSProvider_getall_forTenant(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MOBILEAPI_OTP_GET, param).Tables[0];
        }
    }
}
