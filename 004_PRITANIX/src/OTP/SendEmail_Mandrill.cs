/*
 * Sends one email through a SOAP client's sendmail call, debiting credits first and writing log
 * rows afterwards, in two variants: SendEmail returns nothing, while otp_SendEmail returns the int
 * from its last log call. Callers set the public properties and then call one send method. That
 * method turns the paths in Attachment into inline images or plain attachments, rejects an empty
 * Body, and asks EmailDAL to debit one credit per recipient at tenant or company level. It sends
 * only if the debit succeeds, then logs one row per returned recipient status. The remaining
 * methods only build MySqlParameter arrays for those EmailDAL calls, reading the same instance
 * properties and session.
 */
#region [ NameSpaces ]
using PRITANIX.WebService4;
using System;
using System.IO;
using System.Web;
using System.Linq;
using PRITANIX.Core;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Drawing;
using NORROFEN.OTP;
using CylaRio.OTP;
using RecipientReturn = PRITANIX.WebService4.RecipientReturn;
using System.Data.SqlClient;
#endregion
namespace PRITANIX.OTP
{
   /// <summary>
   /// Settable properties carry the message, account and logging context that both send methods
   /// read; none is checked when set, so callers must fill them before calling SendEmail or
   /// otp_SendEmail.
   /// </summary>
   public class SendEmail_Mandrill
    {
        #region Variables
        /// <summary>
        /// Looked up for "UserID" whenever LogInUserId is 0, and by otp_LogEmail for "companyId"
        /// when Tenantid is 0; the Dictionary indexer throws KeyNotFoundException if the key is
        /// absent.
        /// </summary>
        public Dictionary<string, object> session { get; set; }
        /// <summary>
        /// Copied into senddata.key and passed as the first sendmail argument.
        /// </summary>
        public string Password { get; set; }
        public string Body { get; set; }
        public string Subject { get; set; }
        public string From_EmailID { get; set; }
        public string From_Name { get; set; }
        public string To_EmailID { get; set; }
        /// <summary>
        /// When non-empty it adds a second recipient of type cc, which raises the credit count sent
        /// to the debit call from 1 to 2 and the count later reverted.
        /// </summary>
        public string CC_EmailID { get; set; }
        public string To_Name { get; set; }
        /// <summary>
        /// Set on the message object and also passed directly to sendmail.
        /// </summary>
        public string SubAccount { get; set; }
        public int settingId { get; set; }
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
        /// Full file paths. In SendEmail a null array makes Count() throw inside the outer try, so
        /// the send goes on with no attachments; otp_SendEmail checks for null first.
        /// </summary>
        public string[] Attachment { get; set; }
        /// <summary>
        /// Both send methods overwrite this with "live" before use, so a value set by the caller
        /// has no effect.
        /// </summary>
        public string emailtype { get; set; }
        public bool? IsMember { get; set; }
        
        #endregion

        #region Methods
        /// <summary>
        /// Returns nothing, so callers learn the outcome only from the rows logged through
        /// EmailDAL. The order is: defaults, attachment loading, empty-body check, recipients,
        /// debit, send, then per-recipient logging. Exceptions after the defaults are caught and
        /// logged, not rethrown.
        /// </summary>
        public void SendEmail()
        {

            // Convert.ToString of a null bool? gives an empty string, so only null becomes true;
            // an explicit false is kept.
            if (string.IsNullOrEmpty(Convert.ToString(IsMember)))
            {
                IsMember = true;
            }
            if (string.IsNullOrEmpty(Convert.ToString(MemberId)))
            {
                MemberId = 0;
            }
            // This runs outside any try block, so a missing "UserID" key or a non-numeric value
            // throws to the caller before anything is sent or logged.
            if (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId)))
            {
                LogInUserId = Convert.ToInt32(session["UserID"]);
            }
            // Forced before building the message because it feeds metadata.jobid and the sendmail
            // emailtype argument.
            emailtype = "live";
            ArrayOfAttachment _Attachment = new ArrayOfAttachment();
            ArrayOfImage _image = new ArrayOfImage();
            // One try covers the whole loop: if a file cannot be read, the remaining files are
            // skipped, items already added are kept, and the send continues.
            try
            {
                bool isattachimage;
                for (int count = 0; count < Attachment.Count(); count++)
                {//Get Attachment binary
                    try
                    {
                        // A probe only: FromFile succeeds only for files GDI+ can decode, and
                        // Dispose releases the file at once. An undecodable file raises
                        // OutOfMemoryException and a missing one raises another exception; either
                        // way the file is handled as a plain attachment.
                        System.Drawing.Image.FromFile(Attachment[count]).Dispose();
                        isattachimage = true;
                    }
                    catch (OutOfMemoryException)
                    {
                        isattachimage = false;
                    }
                    catch (Exception)
                    {
                        isattachimage = false;
                    }
                    if (isattachimage)
                    {
                        // Type is built from the extension with its dot turned into a slash plus a
                        // trailing space, e.g. "logo.png" gives "/png" and then "image/png "; a
                        // file with no extension gives "image ".
                        byte[] byteattachimage = File.ReadAllBytes(Attachment[count]);
                        _image.Add(new image
                        {
                            content = System.Convert.ToBase64String(byteattachimage),
                            name = Path.GetFileName(Attachment[count]),
                            type = "image" + Path.GetExtension(Path.GetFileName(Attachment[count])).Replace('.', '/') + " "
                        });
                    }
                    else
                    {
                        // Same rule under "application", e.g. "report.pdf" gives "application/pdf
                        // ". If the file is missing, the probe already failed and this read throws
                        // to the outer catch, ending the loop.
                        byte[] bytes = File.ReadAllBytes(Attachment[count]);
                        _Attachment.Add(new attachment
                        {
                            content = System.Convert.ToBase64String(bytes),
                            name = Path.GetFileName(Attachment[count]),
                            type = "application" + Path.GetExtension(Path.GetFileName(Attachment[count])).Replace('.', '/') + " "
                        });
                    }

                }
            }
            catch (Exception)
            {

            }

            // An empty or null body is logged as failed with status 12 and nothing is debited or
            // sent.
            if (string.IsNullOrEmpty(Body))
            {
                //Save Email Log ,(Status = 12) : Failed.
                EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "failed", 12, "Content Cannot be empty"));

            }
            else
            {
                //Add To EmailId's and CC To EmailIds
                List<to> toEmailIDs = new List<to>();
                // The "to" entry is always added, so the recipient count is 1 before the optional
                // cc.
                toEmailIDs.Add(new to { email = Convert.ToString(To_EmailID), name = Convert.ToString(To_Name), type = "to" });
                if (!string.IsNullOrEmpty(CC_EmailID))
                {
                    // The cc recipient gets a single space as its name.
                    toEmailIDs.Add(new to { email = Convert.ToString(CC_EmailID), name = " ", type = "cc" });
                }
                // These three lists stay empty, so the merge and metadata arrays on the message
                // are empty.
                List<global_merge_vars> globalmergecontent = new List<global_merge_vars>();
                List<merge_vars> mergecontent = new List<merge_vars>();
                List<recipient_metadata> recipientmetadata = new List<recipient_metadata>();
                try
                {
                    //Mandrill 'SendEmail' Service should always be called by setting the 'async' flag to 'false'
                    senddata senddata = new senddata();
                    // The key and the async flag are the only senddata values set here; ip_pool
                    // and send_at are read later as they are.
                    senddata.key = Password;
                    senddata.async = false;
                    messagecontent mc = new messagecontent();
                    mc.html = Body;
                    mc.text = Body;
                    mc.subject = Subject;
                    mc.from_email = From_EmailID;
                    mc.from_name = From_Name;
                    mc.to = toEmailIDs.ToArray();
                    mc.important = false;
                    mc.track_opens = true;
                    mc.track_clicks = true;
                    mc.auto_text = null;
                    mc.auto_html = null;
                    mc.inline_css = null;
                    mc.url_strip_qs = null;
                    mc.preserve_recipients = false;
                    mc.view_content_link = null;
                    mc.tracking_domain = null;
                    mc.signing_domain = null;
                    mc.return_path_domain = null;
                    mc.merge = true;
                    mc.global_merge_vars = globalmergecontent.ToArray();
                    mc.merge_vars = mergecontent.ToArray();
                    mc.tags = new string[] { };
                    mc.subaccount = SubAccount;
                    mc.google_analytics_domains = new string[] { "mailer.example" };
                    mc.google_analytics_campaign = "mailer.example";
                    // jobid always carries "live", from the assignment above.
                    mc.metadata = new metadata { jobid = emailtype };
                    mc.recipient_metadata = recipientmetadata.ToArray();
                    mc.attachments = _Attachment.ToArray();
                    mc.images = _image.ToArray();
                    senddata.message = mc;
                    var myInputs = new { mc.html, mc.text, mc.subject, mc.from_email, mc.from_name, mc.to, mc.headers, mc.important, mc.track_opens, mc.track_clicks, mc.auto_text, mc.auto_html, mc.inline_css, mc.url_strip_qs, mc.preserve_recipients, mc.view_content_link, mc.bcc_address, mc.tracking_domain, mc.signing_domain, mc.return_path_domain, mc.merge, mc.global_merge_vars, mc.merge_vars, mc.tags, mc.subaccount, mc.google_analytics_domains, mc.google_analytics_campaign, mc.metadata, mc.recipient_metadata, mc.attachments, mc.images };

                    try
                    {
                        // Debit amount is mc.to.Count(): 1 with only a To address, 2 with a cc.
                        // The send happens only when the EmailDAL debit call returns true.
                        bool _debit = false;
                        if (Tenantid == 0)
                        {
                            _debit = EmailDAL.UpDateCreditCompanyLevelBeforeSend(UpDateCreditCompanyLevelBeforeSend(Convert.ToInt32(mc.to.Count()), settingId, Companyid));
                        }
                        else
                        {
                            _debit = EmailDAL.UpDateCreditBeforeSend(UpDateCreditBeforeSend(Convert.ToInt32(mc.to.Count()), settingId, Tenantid));
                        }
                        if (_debit)
                        {
                            //Using Custom EndPoint
                            SrvHttpClientSoapClient _client = new SrvHttpClientSoapClient();
                            //Return Output
                            RecipientReturn[] result = _client.sendmail(Convert.ToString(senddata.key), Body, Subject,
                                From_EmailID, To_EmailID, CC_EmailID, To_Name, _Attachment, _image,
                                emailtype, SubAccount,
                                Convert.ToString(senddata.async), Convert.ToString(senddata.ip_pool),
                            Convert.ToString(senddata.send_at)
                                );

                            // One log row is written per RecipientReturn. A null status makes
                            // ToLower throw, which lands in the catch below and reverts credits.
                            foreach (RecipientReturn i in result)
                            {

                                // Statuses are lower-cased and trimmed so the comparisons below
                                // ignore case and padding.
                                string status = i.status.ToLower().Trim();
                                int SatusId = 3;
                                string error_msg = string.Empty;

                                //Possible values are 'sent','queued','scheduled','rejected','invalid',and 'error'.
                                if (status == ("error"))
                                {
                                    // The revert runs inside the loop, once for each result with
                                    // status "error", and each time for the full recipient count;
                                    // it is passed Tenantid even when the debit was made at
                                    // company level.
                                    EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(toEmailIDs.Count), Convert.ToInt32(Tenantid)));
                                    // For the three failure statuses the raw status text is logged
                                    // as the error message; for others it stays empty.
                                    error_msg = Convert.ToString(i.status);
                                    SatusId = 13;
                                }
                                else if (status == "invalid")
                                {
                                    error_msg = Convert.ToString(i.status);
                                    SatusId = 11;
                                }
                                else if (status == "rejected")
                                {
                                    error_msg = Convert.ToString(i.status);
                                    SatusId = 10;
                                }
                                else
                                {
                                    // Any other status, including sent, queued, scheduled or an
                                    // unknown value, is logged as status 3.
                                    SatusId = 3;
                                }
                                //Save Email Log ,(Status = 10 : ErrorMail,	3 = Sent)
                                EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, Convert.ToString(i._id), status.Replace("queued", "sent"), SatusId, error_msg));
                            }
                        }
                        else
                        {
                            //Save Email Log ,(Status = 12) : Failed.
                            EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "Failed", 12, "Failed due to insufficient balance"));
                        }
                    }
                    catch (Exception Error)
                    {
                        //Save Email Log ,(Status = 12) : Failed.
                        EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, Error.Message));
                        //' Update Credit(Return Status 13 = Failed)
                        EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(toEmailIDs.Count), Convert.ToInt32(Tenantid)));

                    }
                }
                catch (Exception error)
                {
                    // Outer catch for failures while building the message; it passes the stack
                    // trace to Email_LogTable and logs a status 12 row, but reverts no credits.
                    EmailDAL.Email_LogTable(Email_LogTable(new object[] { error.StackTrace, To_EmailID, Tenantid }));
                    //Save Email Log ,(Status = 12) : Failed.
                    EmailDAL.LogQueueEmail_Mandrill(LogQueueEmail_Mandrill(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, error.StackTrace));
                }
            }
        }
        /// <summary>
        /// Builds the 23 parameters for one queue log row, in a fixed order. The arguments vary per
        /// call, while IsMember, SubTemplateId, LanguageID, Tenantid, LogInUserId, the addresses
        /// and Attachment come from instance state. If a step throws, the later slots stay null and
        /// the partly filled array is still returned.
        /// </summary>
        public MySqlParameter[] LogQueueEmail_Mandrill(int MemberId, string Message, string subject, int TemplateId, string pagename, string Responsejobid, string Status, int StatusID, string ErrorMessage)
        {
            MySqlParameter[] param = new MySqlParameter[23];
            try
            {
                param[0] = new MySqlParameter("@list", MemberId);
                param[1] = new MySqlParameter("@Emailtype", "live");
                // Convert.ToBoolean returns false for a null IsMember, so calling this directly
                // without the send method's default logs "user".
                if (Convert.ToBoolean(IsMember))
                    param[2] = new MySqlParameter("@EmailFor", "member");
                else
                    param[2] = new MySqlParameter("@EmailFor", "user");
                param[3] = new MySqlParameter("@pagename", pagename);
                param[4] = new MySqlParameter("@TemplateId", TemplateId);
                param[5] = new MySqlParameter("@SubTemplateId", SubTemplateId);
                param[6] = new MySqlParameter("@LanguageID", LanguageID);
                // Always looks up the tenant time zone, even when Tenantid is 0; otp_LogEmail uses
                // the company zone in that case.
                param[7] = new MySqlParameter("@CreatedDate", NORROFEN.TimeZoneConverter.GetCurrentTimeByTimeZone(NORROFEN.TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(Tenantid))).DateTime);
                param[8] = new MySqlParameter("@ResponseJobId", Responsejobid);
                param[9] = new MySqlParameter("@TemplateText", Message);
                param[10] = new MySqlParameter("@TemplateSubject", subject);
                // This overload sets only the parameter's type, not a value; otp_LogEmail passes
                // false here instead.
                param[11] = new MySqlParameter("@HeaderFooterRequired", MySqlDbType.Decimal);
                param[12] = new MySqlParameter("@EMailHeader", DBNull.Value);
                param[13] = new MySqlParameter("@EMailFooter", DBNull.Value);
                param[14] = new MySqlParameter("@FileName", DBNull.Value);
                // Only the first attachment path is logged, or an empty string when there is none.
                param[15] = new MySqlParameter("@FilePath", getAttachment());
                param[16] = new MySqlParameter("@tenantId", Tenantid);
                // Same session fallback as in the send methods, so this method can also be called
                // on its own with LogInUserId left at 0.
                param[17] = new MySqlParameter("@loginuserid", (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId))) ? session["UserID"] : LogInUserId);
                param[18] = new MySqlParameter("@Status", Status);
                param[19] = new MySqlParameter("@StatusID", StatusID);
                param[20] = new MySqlParameter("@ErrorMessage", ErrorMessage);
                param[21] = new MySqlParameter("@FromEmailID", From_EmailID);
                param[22] = new MySqlParameter("@ToEmailID", To_EmailID);
            }
            catch (Exception error)
            {
                Email_LogTable(new object[] { error.StackTrace, To_EmailID, Tenantid });
            }
            return param;
        }
        private MySqlParameter[] UpDateCreditCompanyLevelBeforeSend(int no_of_credits, int emailsettingid, int companyid)
        {
            MySqlParameter[] param = new MySqlParameter[3];
            try
            {
                param[0] = new MySqlParameter("@settingid", emailsettingid);
                param[1] = new MySqlParameter("@balance", no_of_credits);
                param[2] = new MySqlParameter("@companyid", companyid);

            }
            catch (Exception error)
            {
                Email_LogTable(new object[] { error.StackTrace, To_EmailID, Tenantid });
            }
            return param;
        }
        private MySqlParameter[] UpDateCreditBeforeSend(int no_of_credits, int emailsettingid,int tenantid)
        {
            MySqlParameter[] param = new MySqlParameter[3];
            try
            {
                param[0] = new MySqlParameter("@settingid", emailsettingid);
                param[1] = new MySqlParameter("@balance", no_of_credits);
                param[2] = new MySqlParameter("@tenant", tenantid);
            }
            catch (Exception error)
            {
                Email_LogTable(new object[] { error.StackTrace, To_EmailID, Tenantid });
            }
            return param;
        }
        /// <summary>
        /// Has no try block; both values are plain ints, so building the array does not fail.
        /// </summary>
        public MySqlParameter[] revertbalance(int credits, int tenantid)
        {
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@credits", credits);
            param[1] = new MySqlParameter("@TenantId", tenantid);
            return param;
        }
        /// <summary>
        /// Reads the object array by position: [0] stack trace, [1] address, [2] tenant id; it
        /// needs at least three elements. The locals To_EmailID and Tenantid hide the properties of
        /// the same names inside this method.
        /// </summary>
        public MySqlParameter[] Email_LogTable(object[] param_obj)
        {
            string To_EmailID = Convert.ToString(param_obj[1]);
            string StackTrace = Convert.ToString(param_obj[0]);
            int Tenantid = Convert.ToInt32(param_obj[2]);

            MySqlParameter[] param = new MySqlParameter[5];

            param[0] = new MySqlParameter("@emailId", To_EmailID);
            // Uses server local time, unlike the log builders, which use the tenant or company
            // time zone.
            param[1] = new MySqlParameter("@sentDate", System.DateTime.Now);
            param[2] = new MySqlParameter("@sentBy", (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId))) ? session["UserID"] : LogInUserId);
            // The stack trace text is stored in @TemplateName.
            param[3] = new MySqlParameter("@TemplateName", StackTrace);
            param[4] = new MySqlParameter("@tenantId", Tenantid);

            return param;
        }
        #endregion
        #region Helper
        /// <summary>
        /// Returns the first attachment path or an empty string. A null Attachment throws inside
        /// the try and also gives an empty string.
        /// </summary>
        protected string getAttachment()
        {

            string attachment = string.Empty;

            try
            {
                if (Attachment.Count() > 0)
                {
                    attachment = Convert.ToString(Attachment[0]);
                }
            }
            catch (Exception)
            {

            }

            return attachment;

        }
        #endregion

        #region OTP email

        /// <summary>
        /// Same flow as SendEmail, with an explicit null check on Attachment and logging through
        /// otp_LogEmail and OTP_LogQueueEmail_Mandrill. Returns the int from the last log call
        /// made; if sendmail returns an empty array, no row is logged and 0 comes back.
        /// </summary>
        public int otp_SendEmail()
        {

            if (string.IsNullOrEmpty(Convert.ToString(IsMember)))
            {
                IsMember = true;
            }
            // Stays 0 unless a log call below assigns it.
            int result = 0;
            if (string.IsNullOrEmpty(Convert.ToString(MemberId)))
            {
                MemberId = 0;
            }
            if (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId)))
            {
                LogInUserId = Convert.ToInt32(session["UserID"]);
            }
            emailtype = "live";
            ArrayOfAttachment _Attachment = new ArrayOfAttachment();
            ArrayOfImage _image = new ArrayOfImage();
            try
            {
                // Null and empty arrays skip the loop directly instead of relying on the catch.
                if (Attachment != null)
                {
                    if (Attachment.Count() > 0)
                    {
                        bool isattachimage;
                        for (int count = 0; count < Attachment.Count(); count++)
                        {//Get Attachment binary
                            try
                            {
                                // Same decode probe as in SendEmail: a file that fails it is
                                // treated as a plain attachment.
                                System.Drawing.Image.FromFile(Attachment[count]).Dispose();
                                isattachimage = true;
                            }
                            catch (OutOfMemoryException)
                            {
                                isattachimage = false;
                            }
                            catch (Exception)
                            {
                                isattachimage = false;
                            }
                            if (isattachimage)
                            {
                                byte[] byteattachimage = File.ReadAllBytes(Attachment[count]);
                                _image.Add(new image
                                {
                                    content = Convert.ToBase64String(byteattachimage),
                                    name = Path.GetFileName(Attachment[count]),
                                    type = "image" + Path.GetExtension(Path.GetFileName(Attachment[count])).Replace('.', '/') + " "
                                });
                            }
                            else
                            {
                                byte[] bytes = File.ReadAllBytes(Attachment[count]);
                                _Attachment.Add(new attachment
                                {
                                    content = Convert.ToBase64String(bytes),
                                    name = Path.GetFileName(Attachment[count]),
                                    type = "application" + Path.GetExtension(Path.GetFileName(Attachment[count])).Replace('.', '/') + " "
                                });
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {

            }

            // For an empty body, the result of the failure log call is what the method returns.
            if (string.IsNullOrEmpty(Body))
            {
                //Save Email Log ,(Status = 12) : Failed.
                result = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "failed", 12, "Content Cannot be empty"));

            }
            else
            {
                //Add To EmailId's and CC To EmailIds
                List<to> toEmailIDs = new List<to>();
                toEmailIDs.Add(new to { email = Convert.ToString(To_EmailID), name = Convert.ToString(To_Name), type = "to" });
                if (!string.IsNullOrEmpty(CC_EmailID))
                {
                    toEmailIDs.Add(new to { email = Convert.ToString(CC_EmailID), name = " ", type = "cc" });
                }
                List<global_merge_vars> globalmergecontent = new List<global_merge_vars>();
                List<merge_vars> mergecontent = new List<merge_vars>();
                List<recipient_metadata> recipientmetadata = new List<recipient_metadata>();
                try
                {
                    //Mandrill 'SendEmail' Service should always be called by setting the 'async' flag to 'false'
                    senddata senddata = new senddata();
                    senddata.key = Password;
                    senddata.async = false;
                    messagecontent mc = new messagecontent();
                    mc.html = Body;
                    mc.text = Body;
                    mc.subject = Subject;
                    mc.from_email = From_EmailID;
                    mc.from_name = From_Name;
                    mc.to = toEmailIDs.ToArray();
                    mc.important = false;
                    mc.track_opens = true;
                    mc.track_clicks = true;
                    mc.auto_text = null;
                    mc.auto_html = null;
                    mc.inline_css = null;
                    mc.url_strip_qs = null;
                    mc.preserve_recipients = false;
                    mc.view_content_link = null;
                    mc.tracking_domain = null;
                    mc.signing_domain = null;
                    mc.return_path_domain = null;
                    mc.merge = true;
                    mc.global_merge_vars = globalmergecontent.ToArray();
                    mc.merge_vars = mergecontent.ToArray();
                    mc.tags = new string[] { };
                    mc.subaccount = SubAccount;
                    mc.google_analytics_domains = new string[] { "mailer.example" };
                    mc.google_analytics_campaign = "mailer.example";
                    mc.metadata = new metadata { jobid = emailtype };
                    mc.recipient_metadata = recipientmetadata.ToArray();
                    mc.attachments = _Attachment.ToArray();
                    mc.images = _image.ToArray();
                    senddata.message = mc;
                    var myInputs = new { mc.html, mc.text, mc.subject, mc.from_email, mc.from_name, mc.to, mc.headers, mc.important, mc.track_opens, mc.track_clicks, mc.auto_text, mc.auto_html, mc.inline_css, mc.url_strip_qs, mc.preserve_recipients, mc.view_content_link, mc.bcc_address, mc.tracking_domain, mc.signing_domain, mc.return_path_domain, mc.merge, mc.global_merge_vars, mc.merge_vars, mc.tags, mc.subaccount, mc.google_analytics_domains, mc.google_analytics_campaign, mc.metadata, mc.recipient_metadata, mc.attachments, mc.images };

                    try
                    {
                        bool _debit = false;
                        // The condition is inverted compared with SendEmail, but the mapping is
                        // the same: a non-zero Tenantid debits the tenant, 0 debits the company.
                        if (Tenantid != 0)
                        {
                            _debit = EmailDAL.UpDateCreditBeforeSend(UpDateCreditBeforeSend(Convert.ToInt32(mc.to.Count()), settingId, Tenantid));
                        }
                        else
                        {
                            _debit = EmailDAL.UpDateCreditCompanyLevelBeforeSend(UpDateCreditCompanyLevelBeforeSend(Convert.ToInt32(mc.to.Count()), settingId, Companyid));
                        }
                        if (_debit)
                        {
                            //Using Custom EndPoint
                            SrvHttpClientSoapClient _client = new SrvHttpClientSoapClient();
                            //Return Output
                            RecipientReturn[] sendresult = _client.sendmail(Convert.ToString(senddata.key), Body, Subject,
                                From_EmailID, To_EmailID, CC_EmailID, To_Name, _Attachment, _image,
                                emailtype, SubAccount,
                                Convert.ToString(senddata.async), Convert.ToString(senddata.ip_pool),
                            Convert.ToString(senddata.send_at)
                                );

                            // result is overwritten on each pass, so with a cc recipient the value
                            // returned is the one from the second row.
                            foreach (RecipientReturn i in sendresult)
                            {

                                string status = i.status.ToLower().Trim();
                                int SatusId = 3;
                                //Possible values are 'sent','queued','scheduled','rejected','invalid',and 'error'.
                                if (status == ("error"))
                                {
                                    EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(toEmailIDs.Count), Convert.ToInt32(Tenantid)));
                                    SatusId = 13;
                                }
                                else if (status == "invalid")
                                {
                                    SatusId = 11;
                                }
                                else if (status == "rejected")
                                {
                                    SatusId = 10;
                                }
                                else if (status == "queued")
                                {
                                    // "queued" maps to 3, the same as the default branch; its text
                                    // is still rewritten to "sent" when logged.
                                    SatusId = 3;
                                }
                                else
                                {
                                    SatusId = 3;
                                }
                                //Save Email Log ,(Status = 10 : ErrorMail,	3 = Sent)
                                result = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, Convert.ToString(i._id), status.Replace("queued", "sent"), SatusId, null));
                            }
                        }
                        else
                        {
                            //Save Email Log ,(Status = 12) : Failed.
                            result = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "Failed", 12, "Failed due to insufficient balance"));
                        }
                    }
                    catch (Exception Error)
                    {
                        //Save Email Log ,(Status = 12) : Failed.
                        result = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, Error.Message));
                        //' Update Credit(Return Status 13 = Failed)
                        EmailDAL.RevertEmailCedits(revertbalance(Convert.ToInt32(toEmailIDs.Count), Convert.ToInt32(Tenantid)));

                    }
                }
                catch (Exception error)
                {
                    EmailDAL.Email_LogTable(Email_LogTable(new object[] { error.StackTrace, To_EmailID, Tenantid }));
                    //Save Email Log ,(Status = 12) : Failed.
                    result = EmailDAL.OTP_LogQueueEmail_Mandrill(otp_LogEmail(MemberId, Body, Subject, TemplateId, pagename, null, "Failed While Sending", 12, error.StackTrace));
                }
            }
            return result;
        }
        public MySqlParameter[] otp_LogEmail(int MemberId, string Message, string subject, int TemplateId, string pagename, string Responsejobid, string Status, int StatusID, string ErrorMessage)
        {
            MySqlParameter[] param = new MySqlParameter[24];
            try
            {
                param[0] = new MySqlParameter("@list", MemberId);
                param[1] = new MySqlParameter("@Emailtype", "live");
                if (Convert.ToBoolean(IsMember))
                    param[2] = new MySqlParameter("@EmailFor", "member");
                else
                    param[2] = new MySqlParameter("@EmailFor", "user");
                param[3] = new MySqlParameter("@pagename", pagename);
                param[4] = new MySqlParameter("@TemplateId", TemplateId);
                param[5] = new MySqlParameter("@SubTemplateId", SubTemplateId);
                param[6] = new MySqlParameter("@LanguageID", LanguageID);
                // For Tenantid 0 the time zone comes from session["companyId"], not from the
                // Companyid property.
                if (Tenantid == 0)
                    param[7] = new MySqlParameter("@CreatedDate", NORROFEN.TimeZoneConverter.GetCurrentTimeByTimeZone(NORROFEN.TimeZoneConverter.GetCompanyTimeZone(Convert.ToInt32(session["companyId"]))).DateTime);
                else
                    param[7] = new MySqlParameter("@CreatedDate", NORROFEN.TimeZoneConverter.GetCurrentTimeByTimeZone(NORROFEN.TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(Tenantid))).DateTime);
                param[8] = new MySqlParameter("@ResponseJobId", Responsejobid);
                param[9] = new MySqlParameter("@TemplateText", Message);
                param[10] = new MySqlParameter("@TemplateSubject", subject);
                // Passes a real false value, where LogQueueEmail_Mandrill sets only a type.
                param[11] = new MySqlParameter("@HeaderFooterRequired", false);
                param[12] = new MySqlParameter("@EMailHeader", DBNull.Value);
                param[13] = new MySqlParameter("@EMailFooter", DBNull.Value);
                param[14] = new MySqlParameter("@FileName", DBNull.Value);
                param[15] = new MySqlParameter("@FilePath", getAttachment());
                param[16] = new MySqlParameter("@tenantId", Tenantid);
                // Companyid is logged whichever debit path was used.
                param[17] = new MySqlParameter("@companyid", Companyid);
                param[18] = new MySqlParameter("@loginuserid", (LogInUserId == 0 || string.IsNullOrEmpty(Convert.ToString(LogInUserId))) ? session["UserID"] : LogInUserId);
                param[19] = new MySqlParameter("@Status", Status);
                param[20] = new MySqlParameter("@StatusID", StatusID);
                param[21] = new MySqlParameter("@ErrorMessage", ErrorMessage);
                param[22] = new MySqlParameter("@FromEmailID", From_EmailID);
                param[23] = new MySqlParameter("@ToEmailID", To_EmailID);

            }
            catch (Exception error)
            {
                Email_LogTable(new object[] { error.StackTrace, To_EmailID, Tenantid });
            }
            return param;
        }
        #endregion
    }
}
