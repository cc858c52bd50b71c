using System;
using System.Data;
using NORROFEN;

namespace PRITANIX.Core
{
    public class Common
    {
        /// <summary>
        /// Sends from the tenant's own MailFrom parameter through the SMTP account of its MailParam rows.
        /// </summary>
        public static void SendMail(string strTo, string strBody, string strSubject, string Tenantid = "", string[] strAttachment = null)
        {
            string MailFrom = "";
            foreach (DataRow dr in Helper.get_gymParameter("MailParam", false, Tenantid).Rows)
            {
                if (Convert.ToString(dr["PRM_Text"]).ToLower() == "mailfrom")
                    MailFrom = Convert.ToString(dr["prm_value"]);
            }
            Helper.SendMailWithAnyMailId(MailFrom, strTo, strBody, strSubject, Tenantid, strAttachment);
        }

        public static void SendMailWithAnyMailId(string fromMail, string strTo, string strBody, string strSubject, string Tenantid = "", string[] strAttachment = null, string bcc = null)
        {
            Helper.SendMailWithAnyMailId(fromMail, strTo, strBody, strSubject, Tenantid, strAttachment, bcc);
        }
    }
}
