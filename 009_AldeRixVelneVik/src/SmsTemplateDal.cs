using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The bulk e-mail settings of a tenant or of a company (the SMS/e-mail template lookups of 006's OTP part).
    /// </summary>
    public partial class SmsTemplateDal : DataProvider
    {
        private const string S_PROC_EMAILSETTING_GETBYCOMPANYID = "bulkEmailSetting_getByCompanyId";

        public static DataTable emailSettings_getbyTenantId(MySqlParameter[] param)
        {
            return global::NORROFEN.SmsTemplateDAL.emailSettings_getbyTenantId(param);
        }

        public static DataTable emailSettings_getbyCompanyId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_EMAILSETTING_GETBYCOMPANYID, param).Tables[0];
        }
    }
}
