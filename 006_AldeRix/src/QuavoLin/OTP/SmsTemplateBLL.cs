/*
 * Passes tenant lookup parameters straight through to data-access classes and returns their tables
 * unchanged.
 */
using CylaRio.OTP;
using NORROFEN.OTP;
using AldeRix.VelneVik;
using System.Data;

namespace QuavoLin.OTP
{
    public class SmsTemplateBLL
    {
        public static DataTable SMSProvider_getall_forTenant(MySql.Data.MySqlClient.MySqlParameter[] param)
        {
            return SMSSettingDal.SMSProvider_getall_forTenant(param);
        }

        public static DataTable emailSettings_getbyTenantId(MySql.Data.MySqlClient.MySqlParameter[] param)
        {
            return SmsTemplateDal.emailSettings_getbyTenantId(param);
        }

        internal static DataTable emailSettings_getbyCompanyId(MySql.Data.MySqlClient.MySqlParameter[] param)
        {
            return SmsTemplateDal.emailSettings_getbyCompanyId(param);
        }
    }
}
