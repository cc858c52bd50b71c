using System;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Text;

namespace AccessControl_V2_Service.Common
{
    /// <summary>
    /// Mails what a kiosk upload reported, on a background thread: late/early reasons of staff punches
    /// (SendMail) and palm duplicate matches (sendmail_palmmatch). SMTP server, sender and recipient
    /// come from the appSettings SmtpHost, SmtpPort, MailFrom and MailTo.
    /// </summary>
    public class sendmailwiththread
    {
        public DataTable dt;
        public string TenantId;
        public string UserId;

        public void SendMail()
        {
            StringBuilder body = new StringBuilder();
            body.AppendLine("Tenant " + TenantId + ", users " + UserId);
            foreach (DataRow row in dt.Rows)
            {
                body.AppendLine("User " + row["UserId"] + ": late reason '" + row["LateReason"] + "' (" + row["LateComments"] + "), early reason '" + row["EarlyReason"] + "' (" + row["EarlyComments"] + ")");
            }
            Send("Late / early reasons of tenant " + TenantId, body.ToString());
        }

        public void sendmail_palmmatch()
        {
            StringBuilder body = new StringBuilder();
            body.AppendLine("Tenant " + TenantId);
            foreach (DataRow row in dt.Rows)
            {
                body.AppendLine("Member " + row["Memberid"] + " " + row["MemberName"] + " matches member " + row["MatchingMemberid"] + " " + row["MatchingMemberName"] + " (" + row["CreatedDate"] + ")");
            }
            Send("Palm duplicate matches of tenant " + TenantId, body.ToString());
        }

        private static void Send(string subject, string body)
        {
            // Runs on its own thread: a mail that cannot be sent is written to the console instead of
            // ending the service.
            try
            {
                MailMessage message = new MailMessage(ConfigurationManager.AppSettings["MailFrom"], ConfigurationManager.AppSettings["MailTo"], subject, body);
                using (SmtpClient smtp = new SmtpClient(ConfigurationManager.AppSettings["SmtpHost"], Convert.ToInt32(ConfigurationManager.AppSettings["SmtpPort"])))
                {
                    smtp.Send(message);
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }
        }
    }
}
