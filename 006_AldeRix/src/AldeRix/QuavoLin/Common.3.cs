using System;
using System.Data;
using System.Globalization;
using System.Threading;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.VelneVik;

namespace AldeRix.QuavoLin
{
    public partial class Common
    {
        // Template types of the class SMS (the appointment ones are named in ApponintmentStatusType).
        public const string SENDSMS_FOR_CLASS_CREATION = "Class Creation";
        public const string SENDSMS_FOR_CLASS_UPDATE = "Class Update";
        public const string SENDSMS_FOR_CLASS_Client_ADDED = "Class Client Added";
        public const string SENDSMS_FOR_CLASS_Client_REMOVED = "Class Client Removed";

        /// <summary>
        /// Sends one templated SMS to one member's mobile number through the tenant's SMS provider
        /// (a RaltaLin.SMS class of GripSMS named by the provider row). A tenant without a provider
        /// sends nothing.
        /// </summary>
        public static void SendSMS(string mobileno, string memberid, string tenantid, string message, string userid, string templateid, string pagename, string username)
        {
            DataTable dtsms = global::NORROFEN.OTP.SMSSettingDal.SMSProvider_getall_forTenant(new MySqlParameter[] { new MySqlParameter("@tenantid", tenantid) });
            if (dtsms.Rows.Count == 0)
                return;
            Type provider = typeof(RaltaLin.SMS.ISynoLin).Assembly.GetType("RaltaLin.SMS." + Convert.ToString(dtsms.Rows[0]["ClassName"]).Trim(), true, true);
            RaltaLin.SMS.ISynoLin sms = (RaltaLin.SMS.ISynoLin)Activator.CreateInstance(provider);
            sms.username = Convert.ToString(dtsms.Rows[0]["username"]);
            sms.password = Convert.ToString(dtsms.Rows[0]["password"]);
            sms.providerIPAddress = Convert.ToString(dtsms.Rows[0]["providerIPAddress"]);
            sms.senderId = Convert.ToString(dtsms.Rows[0]["senderid"]);
            sms.cdmaheader = Convert.ToString(dtsms.Rows[0]["cdmaheader"]);
            sms.appendurl = Convert.ToString(dtsms.Rows[0]["AdditionalURL"]);
            sms.ParameterOrder = Convert.ToString(dtsms.Rows[0]["ParameterOrder"]);
            sms.mobileno = mobileno;
            sms.message = message;
            sms.sendSMS();
        }

        /// <summary>
        /// Strings written into the single-quoted JSON of JSONHelper: a quote or backslash is escaped.
        /// </summary>
        public static string ConvertToString(string value)
        {
            return Convert.ToString(value).Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Shows messages in the user's language (the UI culture of this thread).
        /// </summary>
        public static void getUserLanguage(string UserLanguage)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Convert.ToString(UserLanguage));
        }

        /// <summary>
        /// True when the user's access template on the tenant sets the named attribute (a column of
        /// GetUserDetails_WithAccessTemplatesRights_ByTenantId). The company is the user's own.
        /// </summary>
        public static bool User_hasAccess_toTemplateAttr(string attrName, int userId, int tenantId, int companyId)
        {
            MySqlParameter[] param = { new MySqlParameter("@userId", userId), new MySqlParameter("@tenantid", tenantId) };
            bool hasAccess = false;
            using (MySqlDataReader dr = Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId(param))
            {
                if (dr.Read())
                {
                    int col = dr.GetOrdinal(attrName);
                    hasAccess = !dr.IsDBNull(col) && Convert.ToBoolean(dr[col]);
                }
            }
            return hasAccess;
        }

        /// <summary>
        /// Refreshes the member's overall status from his products and appointments, inside the
        /// caller's transaction.
        /// </summary>
        public static void FunUpdateMemberStatus(int MemberId, MySqlTransaction tran)
        {
            SqlHelper.ExecuteNonQuery(tran, "FunUpdateMemberStatus", new MySqlParameter("@MemberId", MemberId));
        }
    }
}
