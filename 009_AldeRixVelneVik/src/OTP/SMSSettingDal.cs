using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.OTP
{
    /// <summary>
    /// The SMS provider settings for an OTP: Tables[0] the provider, Tables[1] the member's or user's language and type.
    /// </summary>
    public partial class SMSSettingDal : DataProvider
    {
        private const string S_PROC_SMSPROVIDER_GETALL_FORTENANT_NEW = "SMSProvider_getall_forTenant_New";
        private const string S_PROC_SMSPROVIDER_GETALL_FORTENANT_USER_NEW = "SMSProvider_getall_forTenant_User_New";

        public static DataSet SMSProvider_getall_forTenant_New(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_SMSPROVIDER_GETALL_FORTENANT_NEW, param);
        }

        public static DataSet SMSProvider_getall_forTenant_User_New(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_SMSPROVIDER_GETALL_FORTENANT_USER_NEW, param);
        }
    }
}
