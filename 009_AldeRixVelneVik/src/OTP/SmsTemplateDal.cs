using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.OTP
{
    /// <summary>
    /// The OTP SMS and e-mail templates of a member or user; each method runs its stored procedure.
    /// </summary>
    public partial class SmsTemplateDal : DataProvider
    {
        private const string S_PROC_GETTEMPLATEFORSMS = "GetTemplateForSMS";
        private const string S_PROC_GETTEMPLATEFOREMAIL = "GetTemplateForEmail";

        public static DataTable GetTemplateForSMS(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETTEMPLATEFORSMS, param).Tables[0];
        }

        public static DataTable GetTemplateForEmail(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETTEMPLATEFOREMAIL, param).Tables[0];
        }
    }
}
