/*
 * Passes tenant messaging lookups straight through. The caller builds the MySQL parameters, and
 * each method returns the table from its DAL: email settings from SmsTemplateDAL and SMS providers
 * from SMSSettingDal.
 */
using NORROFEN;
using AldeRix.CylaRio;
using NORROFEN.OTP;
using System.Data;

namespace PRITANIX
{
    public class SMSTemplateBLL
    {
        public static DataTable emailSettings_getbyTenantId(MySql.Data.MySqlClient.MySqlParameter[] param)
        {
            return SmsTemplateDAL.emailSettings_getbyTenantId(param);
        }

        public static DataTable SMSProvider_getall_forTenant(MySql.Data.MySqlClient.MySqlParameter[] param)
        {
            return SMSSettingDal.SMSProvider_getall_forTenant(param);
        }

    }
}
