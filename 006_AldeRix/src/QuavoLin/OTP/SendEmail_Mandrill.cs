/*
 * Sends one transactional email through a SOAP mail service and records the outcome in the email
 * log tables through EmailDAL. The caller fills the public properties and then calls SendEmail or
 * otp_SendEmail. Each call first reads the attachment files into base64. It then reserves credits
 * for the recipients, at tenant level or at company level depending on Tenantid. It calls the
 * service and writes one log row for each recipient result, giving credits back on errors. The
 * private and public helpers further down only build MySqlParameter arrays for the EmailDAL calls,
 * apart from QueuedEmailStatus_Insert, which runs its own stored procedure in a transaction.
 */
#region Using...

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Xml.XPath;
using System.Web;
using AldeRix.VelneVik;
using AldeRix.QuavoLin;
using AldeRix.QuavoLin.Helper;
using FFDataLayer;
using CylaRio.OTP;
using System.Diagnostics;
using QuavoLin.WebService4;
using MySql.Data.MySqlClient;
#endregion

namespace QuavoLin.OTP
{
    using WebService4 = PRITANIX.WebService4;
    /// <summary>
    /// Carries all of its state in the public properties, so one instance describes one message.
    /// Set the properties before calling a send method. The send methods overwrite IsMember,
    /// LogInUserId and emailtype as a side effect.
    /// </summary>
    public class SendEmail_Mandrill
    {
        /// <summary>
        /// Read for the "UserID" key whenever LogInUserId is 0, and for "companyId" when
        /// otp_LogEmail runs with Tenantid 0. The Dictionary indexer throws if the key is missing.
        /// </summary>
        public Dictionary<string, object> session { get; set; }
        /// <summary>
        /// Passed to the mail service as the first sendmail argument, through senddata.key, so it
        /// acts as the service API key rather than a mailbox password.
        /// </summary>
        public string Password { get; set; }
        public string Body { get; set; }
        public string Subject { get; set; }
        public string From_EmailID { get; set; }
        public string From_Name { get; set; }
        public string To_EmailID { get; set; }
        /// <summary>
        /// When set, it is added as a second recipient of type "cc", which also raises the credit
        /// charge from 1 to 2.
        /// </summary>
        public string CC_EmailID { get; set; }
        public string To_Name { get; set; }
        /// <summary>
        /// Forwarded to the service unchanged, both on the message object and as a sendmail
        /// argument.
        /// </summary>
        public string SubAccount { get; set; }
        public int settingId { get; set; }
        /// <summary>
        /// Zero selects company-level credit accounting by Companyid. Any other value charges the
        /// tenant and picks the tenant time zone for log timestamps.
        /// </summary>
        public int Tenantid { get; set; }
        public int Companyid { get; set; }

        public int MemberId { get; set; }
        public int TemplateId { get; set; }
        public int SubTemplateId { get; set; }
        public int LanguageID { get; set; }
        public string pagename { get; set; }
        public string Provider { get; set; }
        public int LogInUserId { get; set; }
        /// <summary>
        /// Full file paths. Each file is read from disk in full and sent base64 encoded.
        /// getAttachment logs only the first path.
        /// </summary>
        public string[] Attachment { get; set; }
        /// <summary>
        /// Any value set by the caller is replaced with "live" by both send methods before the
        /// message is built.
        /// </summary>
        public string emailtype { get; set; }
        /// <summary>
        /// A null value is turned into true by the send methods. The log builders map true to
        /// "member" and anything else to "user".
        /// </summary>
        public bool? IsMember { get; set; }

        /// <summary>
        /// Runs the full pipeline without returning a result: validate, load attachments, reserve
        /// credits, send, and log per recipient. Problems are reported through log rows instead of
        /// exceptions, except a missing session "UserID" when LogInUserId is 0, which throws before
        /// the first try block.
        /// </summary>
        public void SendEmail()
        {
            // Convert.ToString of a null bool? gives an empty string, so only a null IsMember is
            // defaulted to true here.
            if(string.IsNullOrEmpty(Convert.ToString(IsMember)))
            {
                IsMember = true;
            }
            if (string.IsNullOrEmpty(Convert.ToString(MemberId)))
            {
                MemberId = 0;
            }
            // Falls back to the session user so that the @loginuserid log column has a value. This
            // needs session to be non-null and to contain "UserID".
            if (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId)))
            {
                LogInUserId = Convert.ToInt32(session["UserID"]);
            }
            // Forced to "live". The same value becomes the message metadata jobid and is passed to
            // sendmail.
            emailtype = "live";
            WebService4.ArrayOfAttachment arrOfAttachment = new WebService4.ArrayOfAttachment();
            WebService4.ArrayOfImage arrofimage = new WebService4.ArrayOfImage();
            try
            {
                // Any exception here, including a null Attachment array or an unreadable file, is
                // swallowed. Attachments read before the failure stay in the list and sending
                // continues without the rest.
                for (int j = 0; j < Attachment.Count(); j++)
                {
                    byte[] bytes = File.ReadAllBytes(Attachment[j]);
                    // The MIME type comes from the extension, with the dot turned into a slash and
                    // a trailing space added. For example, "c:\\docs\\report.pdf" gives name
                    // "report.pdf" and type "application/pdf ".
                    arrOfAttachment.Add(new CylaRio.OTP.attachment() { content = Convert.ToBase64String(bytes), name = System.IO.Path.GetFileName(Attachment[j]), type = "application" + System.IO.Path.GetExtension(System.IO.Path.GetFileName(Attachment[j])).Replace('.','/') + " " });
                }
            }
            catch(Exception ee)
            {
 
            }
            //email logging for failed message
            if (string.IsNullOrEmpty(Body))
            {
                // An empty body is logged as "failed" with status id 12, and the method returns
                // before any credit is reserved, so nothing needs reverting.
                EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "failed", 12, "Content Cannot be empty"));
                return;
            }

            List<CylaRio.OTP.to> to = new List<CylaRio.OTP.to>();
            // The primary recipient is always first. The number of entries in this list (1, or 2
            // with a CC) is the number of credits reserved and reverted.
            to.Add(new CylaRio.OTP.to() { email = Convert.ToString(To_EmailID), name = Convert.ToString(To_Name), type = "to" });

            if (!string.IsNullOrEmpty(CC_EmailID))
            {
                // A single space is used as the CC display name.
                to.Add(new CylaRio.OTP.to() { email = Convert.ToString(CC_EmailID), name = " ", type = "cc" });
            }
            List<CylaRio.OTP.global_merge_vars> global_merge_vars = new List<CylaRio.OTP.global_merge_vars>();
            List<CylaRio.OTP.merge_vars> merge_vars = new List<CylaRio.OTP.merge_vars>();
            List<CylaRio.OTP.recipient_metadata> recipient_metadata = new List<CylaRio.OTP.recipient_metadata>();
            try
            {
                CylaRio.OTP.senddata data = new CylaRio.OTP.senddata();
                // async false is sent to the service as the string "False" through
                // Convert.ToString(data.async).
                data.key = Password;
                data.async = false;

                CylaRio.OTP.messagecontent message = new CylaRio.OTP.messagecontent();
                message.html = Body;
                message.text = Body;
                message.subject = Subject;
                message.from_email = From_EmailID;
                message.from_name = From_Name;
                message.to = to.ToArray();
                message.important = false;
                message.track_opens = true;
                message.track_clicks = true;
                message.auto_text = null;
                message.auto_html = null;
                message.inline_css = null;
                message.url_strip_qs = null;
                message.preserve_recipients = false;
                message.view_content_link = null;
                message.tracking_domain = null;
                message.signing_domain = null;
                message.return_path_domain = null;
                message.merge = true;
                message.global_merge_vars = global_merge_vars.ToArray();
                message.merge_vars = merge_vars.ToArray();
                message.tags = new string[] { };
                message.subaccount = SubAccount;
                message.google_analytics_domains = new string[] { "alderix.example" };
                message.google_analytics_campaign = "alderix.example";
                // Tags the message with the forced emailtype, so every message sent from here
                // carries jobid "live".
                message.metadata = new CylaRio.OTP.metadata() { jobid = emailtype };
                message.recipient_metadata = recipient_metadata.ToArray();
                message.attachments = arrOfAttachment.ToArray(); //for attachment
                message.images = arrofimage.ToArray(); //for image

                data.message = message;

                MailMessageFields<string, string, string, string, string, CylaRio.OTP.to[], headers, bool, bool, bool, bool?, bool?, string, string, bool, string, string, string, string, string, bool, global_merge_vars[], merge_vars[], string[], string, string[], string, CylaRio.OTP.metadata, recipient_metadata[], object[], object[]> test = new MailMessageFields<string, string, string, string, string, CylaRio.OTP.to[], headers, bool, bool, bool, bool?, bool?, string, string, bool, string, string, string, string, string, bool, global_merge_vars[], merge_vars[], string[], string, string[], string, CylaRio.OTP.metadata, recipient_metadata[], object[], object[]>
                           (message.html, message.text, message.subject, message.from_email, message.from_name, message.to, message.headers, message.important, message.track_opens, message.track_clicks, message.auto_text, message.auto_html, message.inline_css, message.url_strip_qs, message.preserve_recipients, message.view_content_link, message.bcc_address, message.tracking_domain, message.signing_domain, message.return_path_domain, message.merge, message.global_merge_vars, message.merge_vars, message.tags, message.subaccount, message.google_analytics_domains, message.google_analytics_campaign, message.metadata, message.recipient_metadata, message.attachments, message.images);
                try
                {
                    bool Flag = false;
                    // Tenantid 0 reserves credits against Companyid, otherwise against Tenantid.
                    // In both cases the amount is the recipient count, e.g. 2 when a CC is
                    // present. The DAL result decides whether the send goes ahead.
                    if (Tenantid == 0)
                    {

                        Flag = EmailDAL.UpDateCreditCompanyLevelBeforeSend(UpDateCreditCompanyLevelBeforeSend(Convert.ToInt32(message.to.Count()), settingId, Companyid));
                    }
                    else
                    {
                        Flag = EmailDAL.UpDateCreditBeforeSend(UpDateCreditBeforeSend(Convert.ToInt32(message.to.Count()), settingId, Tenantid));
                    }
                    // A false result means the reservation was refused, and it is logged as
                    // insufficient balance without contacting the service.
                    if (Flag)
                    {
                        WebService4.SrvHttpClientSoapClient clnt = new WebService4.SrvHttpClientSoapClient();

                        // The service receives the individual fields, not the message object. So
                        // tracking flags, merge vars and metadata set above do not travel in this
                        // call, while the body, recipients, attachments, images, emailtype and
                        // subaccount do.
                        WebService4.RecipientReturn[] rr = clnt.sendmail(Convert.ToString(data.key), Body, Subject, From_EmailID, To_EmailID, CC_EmailID, To_Name, arrOfAttachment, arrofimage, emailtype, SubAccount, Convert.ToString(data.async), Convert.ToString(data.ip_pool), Convert.ToString(data.send_at));
                        foreach (var item in rr)
                        {
                            // Statuses are compared in lower case with whitespace trimmed, so "
                            // Rejected " maps to 10. Unknown statuses, like "queued" and "sent",
                            // get status id 3.
                            string status = item.status.ToLower().Trim();
                            // After classification each result is logged with its service _id as
                            // ResponseJobId, and "queued" is rewritten to "sent" in the stored
                            // status text. For failures the raw status is also stored as the error
                            // message.
                            int statusid = 3;
                            string errorMessage = String.Empty;
                            if (status == "error")
                            {
                                // Only "error" results give credits back: the full recipient count
                                // goes through RevertEmailCedits keyed by Tenantid. "invalid" and
                                // "rejected" keep the charge.
                                EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(to.Count), Convert.ToInt32(Tenantid)));
                                errorMessage = Convert.ToString(item.status);
                                statusid = 13;
                            }
                            else if (status == "invalid")
                            {
                                errorMessage = Convert.ToString(item.status);
                                statusid = 11;

                            }
                            else if (status == "rejected")
                            {
                                errorMessage = Convert.ToString(item.status);
                                statusid = 10;
                            }
                            else if (status == "queued")
                            {
                                status = item.status.ToLower().Trim();
                                statusid = 3;
                            }
                            else
                            {
                                status = item.status.ToLower().Trim();
                                statusid = 3;
                            }
                            //email logging for success and failed message
                            EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, Convert.ToString(item._id), status.Replace("queued", "sent"), statusid, errorMessage));
                        }
                    }
                    else
                    {
                        // Logged with status id 12 and a fixed reason. No credits were taken, so
                        // none are reverted.
                        EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "Failed", 12, "Failed due to insufficient balance"));
                    }
                }
                catch (Exception ex)
                {
                    // Reached when the credit call, the SOAP call or result handling throws. The
                    // exception message is logged, and the recipient count is reverted in case the
                    // reservation had already succeeded.
                    EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, ex.Message));
                    EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(to.Count), Convert.ToInt32(Tenantid)));
                }
            }
            catch (Exception ex)
            {
                // Catches failures while building the message, before any credit work. The stack
                // trace is written both to the general email log and as the queue log error
                // message.
                EmailDAL.Email_LogTable(Email_LogTable(new object[] { ex.StackTrace, To_EmailID, Tenantid }));
                EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, ex.StackTrace));
            }
        }

        /// <summary>
        /// Works like SendEmail, but image files are sent as inline images, and the method returns
        /// the value of the last OTP_LogQueueEmail_Mandrill call. If that call never runs, for
        /// example when the service returns no results, it returns 0.
        /// </summary>
        public int otp_SendEmail()
        {
            if (string.IsNullOrEmpty(Convert.ToString(IsMember)))
            {
                IsMember = true;
            }
            // Overwritten by every log call below, so with two recipient results only the second
            // result's log value is returned.
            int count = 0;
            if (string.IsNullOrEmpty(Convert.ToString(MemberId)))
            {
                MemberId = 0;
            }
            if (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId)))
            {
                LogInUserId = Convert.ToInt32(session["UserID"]);
            }
            emailtype = "live";

            WebService4.ArrayOfAttachment arrOfAttachment = new WebService4.ArrayOfAttachment();
            WebService4.ArrayOfImage arrofimage = new WebService4.ArrayOfImage();
            try
            {
                // Unlike SendEmail, a null or empty attachment list skips loading without raising
                // an exception.
                if (Attachment != null)
                {
                    if (Attachment.Count() > 0)
                    {
                        for (int j = 0; j < Attachment.Count(); j++)
                        {
                            bool IsImageFile;
                            try
                            {
                                // Image detection works by trying to decode the file. GDI+ throws
                                // OutOfMemoryException for formats it cannot read, and any other
                                // failure is also treated as "not an image". The image is disposed
                                // at once because only the test matters.
                                System.Drawing.Image.FromFile(Attachment[j]).Dispose();
                                IsImageFile = true;
                            }
                            catch (OutOfMemoryException)
                            {
                                IsImageFile = false;
                            }
                            catch (Exception ex)
                            {
                                IsImageFile = false;
                            }
                            
                            if (IsImageFile == true)
                            {
                                // Images get an "image" prefixed type, e.g. "logo.png" becomes
                                // "image/png ". Non-images fall through to the "application"
                                // branch below.
                                byte[] bytes = File.ReadAllBytes(Attachment[j]);
                                arrofimage.Add(new WebService4.image() { content = Convert.ToBase64String(bytes), name = System.IO.Path.GetFileName(Attachment[j]), type = "image" + System.IO.Path.GetExtension(System.IO.Path.GetFileName(Attachment[j])).Replace('.', '/') + " " });
                            }
                            else
                            {
                                byte[] bytes = File.ReadAllBytes(Attachment[j]);
                                arrOfAttachment.Add(new CylaRio.OTP.attachment() { content = Convert.ToBase64String(bytes), name = System.IO.Path.GetFileName(Attachment[j]), type = "application" + System.IO.Path.GetExtension(System.IO.Path.GetFileName(Attachment[j])).Replace('.', '/') + " " });
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {

            }
            //email logging for failed message
            if (string.IsNullOrEmpty(Body))
            {
                // The empty-body case returns the log call's result instead of sending, and no
                // credits are reserved.
                count = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "failed", 12, "Content Cannot be empty"));
            }
            else
            {

                List<CylaRio.OTP.to> to = new List<CylaRio.OTP.to>();
                to.Add(new CylaRio.OTP.to() { email = Convert.ToString(To_EmailID), name = Convert.ToString(To_Name), type = "to" });

                if (!string.IsNullOrEmpty(CC_EmailID))
                {
                    to.Add(new CylaRio.OTP.to() { email = Convert.ToString(CC_EmailID), name = " ", type = "cc" });
                }
                List<CylaRio.OTP.global_merge_vars> global_merge_vars = new List<CylaRio.OTP.global_merge_vars>();
                List<CylaRio.OTP.merge_vars> merge_vars = new List<CylaRio.OTP.merge_vars>();
                List<CylaRio.OTP.recipient_metadata> recipient_metadata = new List<CylaRio.OTP.recipient_metadata>();
                try
                {
                    CylaRio.OTP.senddata data = new CylaRio.OTP.senddata();
                    data.key = Password;
                    data.async = false;

                    CylaRio.OTP.messagecontent message = new CylaRio.OTP.messagecontent();
                    message.html = Body;
                    message.text = Body;
                    message.subject = Subject;
                    message.from_email = From_EmailID;
                    message.from_name = From_Name;
                    message.to = to.ToArray();
                    message.important = false;
                    message.track_opens = true;
                    message.track_clicks = true;
                    message.auto_text = null;
                    message.auto_html = null;
                    message.inline_css = null;
                    message.url_strip_qs = null;
                    message.preserve_recipients = false;
                    message.view_content_link = null;
                    message.tracking_domain = null;
                    message.signing_domain = null;
                    message.return_path_domain = null;
                    message.merge = true;
                    message.global_merge_vars = global_merge_vars.ToArray();
                    message.merge_vars = merge_vars.ToArray();
                    message.tags = new string[] { };
                    message.subaccount = SubAccount;
                    message.google_analytics_domains = new string[] { "alderix.example" };
                    message.google_analytics_campaign = "alderix.example";
                    message.metadata = new CylaRio.OTP.metadata() { jobid = emailtype };
                    message.recipient_metadata = recipient_metadata.ToArray();
                    message.attachments = arrOfAttachment.ToArray(); //for attachment
                    message.images = arrofimage.ToArray(); //for image
                    data.message = message;

                    MailMessageFields<string, string, string, string, string, CylaRio.OTP.to[], headers, bool, bool, bool, bool?, bool?, string, string, bool, string, string, string, string, string, bool, global_merge_vars[], merge_vars[], string[], string, string[], string, CylaRio.OTP.metadata, recipient_metadata[], object[], object[]> test = new MailMessageFields<string, string, string, string, string, CylaRio.OTP.to[], headers, bool, bool, bool, bool?, bool?, string, string, bool, string, string, string, string, string, bool, global_merge_vars[], merge_vars[], string[], string, string[], string, CylaRio.OTP.metadata, recipient_metadata[], object[], object[]>
                               (message.html, message.text, message.subject, message.from_email, message.from_name, message.to, message.headers, message.important, message.track_opens, message.track_clicks, message.auto_text, message.auto_html, message.inline_css, message.url_strip_qs, message.preserve_recipients, message.view_content_link, message.bcc_address, message.tracking_domain, message.signing_domain, message.return_path_domain, message.merge, message.global_merge_vars, message.merge_vars, message.tags, message.subaccount, message.google_analytics_domains, message.google_analytics_campaign, message.metadata, message.recipient_metadata, message.attachments, message.images);
                    try
                    {
                        bool Flag = false;
                        // Same credit rule as SendEmail with the test reversed: a nonzero Tenantid
                        // charges the tenant, zero charges Companyid.
                        if (Tenantid != 0)
                        {
                            Flag = EmailDAL.UpDateCreditBeforeSend(UpDateCreditBeforeSend(Convert.ToInt32(message.to.Count()), settingId, Tenantid));
                        }
                        else
                        {
                            Flag = EmailDAL.UpDateCreditCompanyLevelBeforeSend(UpDateCreditCompanyLevelBeforeSend(Convert.ToInt32(message.to.Count()), settingId, Companyid));
                        }
                        if (Flag)
                        {
                            WebService4.SrvHttpClientSoapClient clnt = new WebService4.SrvHttpClientSoapClient();

                            // The argument list matches SendEmail's call, so inline images and
                            // attachments travel separately in arrofimage and arrOfAttachment.
                            WebService4.RecipientReturn[] rr = clnt.sendmail(Convert.ToString(data.key), Body, Subject, From_EmailID, To_EmailID, CC_EmailID, To_Name, arrOfAttachment, arrofimage, emailtype, SubAccount,
                            Convert.ToString(data.async), Convert.ToString(data.ip_pool), Convert.ToString(data.send_at));
                            foreach (var item in rr)
                            {
                                string status = item.status.ToLower().Trim();
                                // Status ids follow SendEmail (13 error, 11 invalid, 10 rejected,
                                // 3 otherwise), but the per-result log row gets a null error
                                // message, so the failure shows only in the status and status id.
                                int statusid = 3;
                                if (status == "error")
                                {
                                    EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(to.Count), Convert.ToInt32(Tenantid)));
                                    statusid = 13;
                                }
                                else if (status == "invalid")
                                {
                                    statusid = 11;

                                }
                                else if (status == "rejected")
                                {
                                    statusid = 10;
                                }
                                else if (status == "queued")
                                {
                                    status = item.status.ToLower().Trim();
                                    statusid = 3;
                                }
                                else
                                {
                                    status = item.status.ToLower().Trim();
                                    statusid = 3;
                                }
                                //email logging for success and failed message
                                count = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, Convert.ToString(item._id), status.Replace("queued", "sent"), statusid, null));
                            }
                        }
                        else
                        {
                            // Refused reservation: logged with status id 12, and that log result
                            // becomes the return value.
                            count = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "Failed", 12, "Failed due to insufficient balance"));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message is logged and credits are reverted for the whole
                        // recipient list, mirroring SendEmail.
                        count = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, ex.Message));
                        EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(to.Count), Convert.ToInt32(Tenantid)));
                    }
                }
                #region Catch
                catch (Exception ex)
                {
                    // Message construction failed: the stack trace goes to the general log and to
                    // the OTP log, whose result is returned.
                    EmailDAL.Email_LogTable(Email_LogTable(new object[] { ex.StackTrace, To_EmailID, Tenantid }));
                    count = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, ex.StackTrace));
                }
                #endregion
            }
            // 0 unless at least one OTP log call ran. Otherwise it is whatever the DAL returned
            // for the last row.
            return count;
        }

        #region Attachment
        /// <summary>
        /// Returns the first attachment path, or an empty string when there are no attachments or
        /// the array is null. The null case raises an exception inside the try, which is caught.
        /// </summary>
        protected string getAttachment()
        {
            string att = string.Empty;
            try
            {
                if (Attachment.Count() > 0)
                {
                    att = Convert.ToString(Attachment[0]);
                }
            }
            catch (Exception ex) { }
            return att;
        }
        #endregion

        #region Update No of Credits

        /// <summary>
        /// Builds the two inputs for RevertEmailCedits: the number of credits to give back and the
        /// tenant id they go to.
        /// </summary>
        public MySqlParameter[] revertbalance(int credits, int tenantid)
        {
            MySqlParameter[] parameter = new MySqlParameter[2];
            parameter[0] = new MySqlParameter("@credits", credits);
            parameter[1] = new MySqlParameter("@TenantId", tenantid);
            return parameter;
        }
        #endregion

        #region Log::Email Log Details

        #region Email_LogTable Email Log Table:
        public MySqlParameter[] Email_LogTable(object[] param_obj)
        {
            System.String To_EmailId = Convert.ToString(param_obj[1]);
            System.String TemplateName = Convert.ToString(param_obj[0]);
            int tenantId = Convert.ToInt32(param_obj[2]);
            MySqlParameter[] parameter = new MySqlParameter[5];
            parameter[0] = new MySqlParameter("@emailId", To_EmailId);
            parameter[1] = new MySqlParameter("@sentDate", DateTime.Now);
            // Uses the session user when LogInUserId is 0 and 0 otherwise. The send methods have
            // already filled LogInUserId by the time this runs.
            parameter[2] = new MySqlParameter("@sentBy", (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId))) ? session["UserID"] : 0);
            parameter[3] = new MySqlParameter("@TemplateName", TemplateName);
            parameter[4] = new MySqlParameter("@tenantId", tenantId);
            return parameter;
        }
        #endregion

        #region Get Transaction
        /// <summary>
        /// Opens a new connection from DataProvider and starts a ReadCommitted transaction on it.
        /// The caller owns both and must commit or roll back and close the connection through
        /// tran.Connection.
        /// </summary>
        public static MySqlTransaction GetTransaction()
        {

            MySqlConnection cn = (MySqlConnection)AldeRix.VelneVik.DataProvider.GetConnection();
            cn.Open();
            MySqlTransaction tn = cn.BeginTransaction(IsolationLevel.ReadCommitted);
            return tn;

        }
        #endregion

        #region Log the Email MindRill
        /// <summary>
        /// Fills the 23 parameters for the SendEmail log row. If a step throws, the exception is
        /// caught and the array is returned with the remaining slots still null.
        /// </summary>
        public MySqlParameter[] LogQueueEmail_Mandrill(int MemberId, string Message, string subject, int TemplateId, string pagename, string Responsejobid, string Status, int StatusID, string ErrorMessage)
        {
            MySqlParameter[] parameter = new MySqlParameter[23];
            try
            {
                parameter[0] = new MySqlParameter("@list", MemberId);//[MemberId]  
                parameter[1] = new MySqlParameter("@Emailtype", "live");
                // Convert.ToBoolean of a null bool? gives false, so an unset IsMember would log as
                // "user". The send methods default it to true first.
                if (Convert.ToBoolean(IsMember))
                    parameter[2] = new MySqlParameter("@EmailFor", "member");
                else
                    parameter[2] = new MySqlParameter("@EmailFor", "user");
                parameter[3] = new MySqlParameter("@pagename", pagename);  //pagename
                parameter[4] = new MySqlParameter("@TemplateId", TemplateId);
                parameter[5] = new MySqlParameter("@SubTemplateId", SubTemplateId);
                parameter[6] = new MySqlParameter("@LanguageID", LanguageID);
                // The timestamp is the current time in the tenant's time zone. With Tenantid 0
                // this looks up tenant 0, unlike otp_LogEmail, which switches to the company zone.
                parameter[7] = new MySqlParameter("@CreatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(AldeRix.QuavoLin.Common.GetTenantTimeZone(Convert.ToInt32(Tenantid))).DateTime);
                parameter[8] = new MySqlParameter("@ResponseJobId", Responsejobid);  //ResponseJobId
                parameter[9] = new MySqlParameter("@TemplateText", Message);
                parameter[10] = new MySqlParameter("@TemplateSubject", subject);
                parameter[11] = new MySqlParameter("@HeaderFooterRequired", MySqlDbType.Decimal);
                parameter[12] = new MySqlParameter("@EMailHeader", DBNull.Value);
                parameter[13] = new MySqlParameter("@EMailFooter", DBNull.Value);
                parameter[14] = new MySqlParameter("@FileName", DBNull.Value);
                // Stores only the first attachment path. Other attachments are sent but not
                // recorded here.
                parameter[15] = new MySqlParameter("@FilePath", getAttachment());
                parameter[16] = new MySqlParameter("@tenantId", Tenantid);
                // Boxes either the session value or LogInUserId into an object, so both fit the
                // same parameter constructor.
                parameter[17] = new MySqlParameter("@loginuserid", (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId))) ? session["UserID"] : LogInUserId);
                parameter[18] = new MySqlParameter("@Status", Status);
                parameter[19] = new MySqlParameter("@StatusID", StatusID);
                parameter[20] = new MySqlParameter("@ErrorMessage", ErrorMessage);
                parameter[21] = new MySqlParameter("@FromEmailID", From_EmailID);
                parameter[22] = new MySqlParameter("@ToEmailID", To_EmailID);
            }
            catch (Exception ex)
            {
                // Failures while building parameters go to the general email log path with the
                // stack trace.
                Email_LogTable(new object[] { ex.StackTrace, To_EmailID, Tenantid });
            }
            return parameter;
        }
        #endregion

        #region Log the Email
        public MySqlParameter[] otp_LogEmail(int MemberId, string Message, string subject, int TemplateId, string pagename, string Responsejobid, string Status, int StatusID, string ErrorMessage)
        {
            MySqlParameter[] parameter = new MySqlParameter[24];
            try
            {
                parameter[0] = new MySqlParameter("@list", MemberId);//[MemberId]  
                parameter[1] = new MySqlParameter("@Emailtype", "live");
                if (Convert.ToBoolean(IsMember))
                    parameter[2] = new MySqlParameter("@EmailFor", "member");
                else
                    parameter[2] = new MySqlParameter("@EmailFor", "user");
                parameter[3] = new MySqlParameter("@pagename", pagename);  //pagename
                parameter[4] = new MySqlParameter("@TemplateId", TemplateId);
                parameter[5] = new MySqlParameter("@SubTemplateId", SubTemplateId);
                parameter[6] = new MySqlParameter("@LanguageID", LanguageID);
                // Company-level messages use the company time zone, read from session "companyId"
                // instead of the Companyid property, so the session must hold that key.
                if (Tenantid == 0)
                {
                    parameter[7] = new MySqlParameter("@CreatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(AldeRix.QuavoLin.Common.GetCompanyTimeZone(Convert.ToInt32(Convert.ToInt32(session["companyId"])))).DateTime);
                }
                else
                {
                    parameter[7] = new MySqlParameter("@CreatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(AldeRix.QuavoLin.Common.GetTenantTimeZone(Convert.ToInt32(Tenantid))).DateTime);
                }
                parameter[8] = new MySqlParameter("@ResponseJobId", Responsejobid);  //ResponseJobId
                parameter[9] = new MySqlParameter("@TemplateText", Message);
                parameter[10] = new MySqlParameter("@TemplateSubject", subject);
                parameter[11] = new MySqlParameter("@HeaderFooterRequired", false);
                parameter[12] = new MySqlParameter("@EMailHeader", DBNull.Value);
                parameter[13] = new MySqlParameter("@EMailFooter", DBNull.Value);
                parameter[14] = new MySqlParameter("@FileName", DBNull.Value);
                parameter[15] = new MySqlParameter("@FilePath", getAttachment());
                parameter[16] = new MySqlParameter("@tenantId", Tenantid);
                // Lets the OTP log row be attributed to a company when Tenantid is 0.
                parameter[17] = new MySqlParameter("@companyid", Companyid);
                parameter[18] = new MySqlParameter("@loginuserid", (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId))) ? session["UserID"] : LogInUserId);
                parameter[19] = new MySqlParameter("@Status", Status);
                parameter[20] = new MySqlParameter("@StatusID", StatusID);
                parameter[21] = new MySqlParameter("@ErrorMessage", ErrorMessage);
                parameter[22] = new MySqlParameter("@FromEmailID", From_EmailID);
                parameter[23] = new MySqlParameter("@ToEmailID", To_EmailID);
            }
            catch (Exception ex)
            {
                Email_LogTable(new object[] { ex.StackTrace, To_EmailID, Tenantid });
            }
            return parameter;
        }
        #endregion
        #endregion

        #region Get Member and WorkoutDetails by QueueEmail Table wise

        /// <summary>
        /// Queues automated emails for a template by passing the rows of dt to
        /// proc_member_Queue_forsending_automated_email. The flag and list are forwarded unchanged,
        /// and the stored procedure decides what they mean.
        /// </summary>
        public void QueuedEmailStatus_Insert(DataTable dt, int templateid, int tenantid, string list, int flag)
        {
            MySqlCommand command = new MySqlCommand();
            // Opens a dedicated connection and transaction. The command is bound to both, so the
            // procedure's writes only become visible after Commit.
            MySqlTransaction tran = GetTransaction();
            command.Connection = tran.Connection;
            command.Transaction = tran;
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = "proc_member_Queue_forsending_automated_email";
            MySqlParameter tvpParam = null;

            // The DataTable is sent as one JSON string. Json.NET writes a DataTable as an array of
            // row objects keyed by column name, e.g. [{"MemberId":5}].
            tvpParam = new MySqlParameter("@tvp_QueueEmail", Newtonsoft.Json.JsonConvert.SerializeObject(dt));

            command.Parameters.Add(new MySqlParameter("@list", list));
            command.Parameters.Add(new MySqlParameter("@templateId", templateid));
            command.Parameters.Add(new MySqlParameter("@TenantId", tenantid));
            command.Parameters.Add(new MySqlParameter("@Flag", flag));
            command.Parameters.Add(tvpParam);
            command.ExecuteNonQuery();
            // Commit is reached only if ExecuteNonQuery succeeds. An exception leaves the
            // transaction uncommitted and is passed on to the caller.
            command.Transaction.Commit();
        }

        #endregion

        #region BeforeEmailSent

        private MySqlParameter[] UpDateCreditBeforeSend(int no_of_credits, int emailsettingid, int tenantid)
        {
            MySqlParameter[] parameter = new MySqlParameter[3];
            try
            {
                parameter[0] = new MySqlParameter("@settingid", emailsettingid);
                parameter[1] = new MySqlParameter("@balance", no_of_credits);
                parameter[2] = new MySqlParameter("@tenant", tenantid);
            }
            catch (Exception ex)
            {
                Email_LogTable(new object[] { ex.StackTrace, To_EmailID, Tenantid });
            }
            return parameter;
        }

        private MySqlParameter[] UpDateCreditCompanyLevelBeforeSend(int no_of_credits, int emailsettingid, int companyid)
        {
            MySqlParameter[] parameter = new MySqlParameter[3];
            try
            {
                parameter[0] = new MySqlParameter("@settingid", emailsettingid);
                parameter[1] = new MySqlParameter("@balance", no_of_credits);
                parameter[2] = new MySqlParameter("@companyid", companyid);
            }
            catch (Exception ex)
            {
                Email_LogTable(new object[] { ex.StackTrace, To_EmailID, Tenantid });
            }
            return parameter;
        }
        #endregion
    }
}
