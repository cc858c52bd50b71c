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
        /// (006's SMSMEMBERWrapper, which loads GripSMS.dll and logs the send).
        /// </summary>
        public static void SendSMS(string mobileno, string memberid, string tenantid, string message, string userid, string templateid, string pagename, string username)
        {
            DataTable member = new DataTable();
            member.Columns.Add("Mobileno");
            member.Rows.Add(mobileno);
            global::QuavoLin.OTP.SMSMEMBERWrapper sms = new global::QuavoLin.OTP.SMSMEMBERWrapper();
            sms.MemberList = memberid;
            sms.MemberData = member;
            sms._Message = message;
            sms.Tenantid = tenantid;
            sms.UserId = userid;
            sms.TemplateID = templateid;
            sms.SendSMS();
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
