/*
 * Generates six-digit one-time codes, records each in an OTP history table, wraps the code in a
 * templated SMS or HTML email with a verification link, hands the text to an SMS provider or email
 * sender, and then links the returned queue job id to the history row. The user sends
 * (sentotptouseremail, sentotptousersms) and the member sends (sentotpsms, sentotpemail) all run
 * GetUniqueKey, SetMessageWithotphexcode, Validate, a history insert, SetMessage, a send call and
 * LinkOtphistorywithqueue in that order; sentotpsms skips SetMessage for mobile API calls.
 * Instance properties carry state between these steps: SetMessageWithotphexcode writes Subject,
 * LanguageID and SubTemplateId, and SendMail later copies them, while the Session dictionary
 * supplies the user id that Validate checks. The static helpers look up OTP settings and group
 * names, build provider request strings, read or verify stored codes and clean email or phone
 * input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Security.Cryptography;
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using AldeRix.QuavoLin;
using System.Linq;
using QuavoLin.OTP;
using System.Text;
using System.Net.Mail;
using Microsoft.ApplicationBlocks.Data;

using AldeRix.VelneVik;
using VelneVik = AldeRix.VelneVik;
using DenormalizedData_ThreadSQL = FFDataLayer.DenormalizedData_ThreadSQL;
using DataProvider = AldeRix.VelneVik.DataProvider;

namespace QuavoLin
{
    /// <summary>
    /// One instance carries the caller's ids, template, page and session data through a send. The
    /// send methods themselves overwrite IsMember, the user email path also overwrites Tenantid,
    /// and the template step overwrites Subject, LanguageID and SubTemplateId, so these values stay
    /// on the instance for any later call.
    /// </summary>
    public class TwoFactorVerification
    {
        #region === Property's ====

        /// <summary>
        /// Holds UserID, UserName and TimeZone for member sends. SetSession fills in missing keys,
        /// Validate reads UserID on every path, and SendMail passes the same dictionary to the
        /// email sender. It must be assigned before any send, because SetSession and Validate both
        /// index into it.
        /// </summary>
        public Dictionary<string, object> Session { get; set; }
        public string Password { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Filled from the template's emstp_subject by SetMessageWithotphexcode, and only for email
        /// sends. SendMail then copies it, so it is meaningful only after the template step has
        /// run.
        /// </summary>
        public string Subject { get; set; }
        public string From_EmailID { get; set; }
        public string From_Name { get; set; }
        public string To_EmailID { get; set; }
        public string To_Name { get; set; }
        public string SubAccount { get; set; }
        public int settingId { get; set; }
        /// <summary>
        /// A nonzero value makes SendMail read tenant-level email settings. sentotptouseremail sets
        /// it to 0, which makes SendMail use the company-level settings keyed by Companyid.
        /// </summary>
        public int Tenantid { get; set; }
        /// <summary>
        /// Used for company-level lookups. These are the company time zone in sentotptouseremail,
        /// user SMS provider settings in SendOTPSMS, and email settings whenever Tenantid is 0.
        /// </summary>
        public int Companyid { get; set; }
        public int MemberId { get; set; }
        /// <summary>
        /// Picks the SMS or email template and is passed to the SMS provider lookup and the email
        /// sender. Its value is converted to a string and back to int along the SMS path.
        /// </summary>
        public int TemplateId { get; set; }
        public int SubTemplateId { get; set; }
        /// <summary>
        /// Overwritten by SetMessageWithotphexcode with the template row's emstp_Id and forwarded
        /// to the email sender. The SMS path takes its language from memberLanguageId in the
        /// provider lookup instead.
        /// </summary>
        public int LanguageID { get; set; }
        /// <summary>
        /// Stored with each OTP history row and SMS log. Validate rejects an empty value, the value
        /// 'online_web_page' allows a send without a user id, and the value 'client form' makes
        /// Formurl shorten the first attachment.
        /// </summary>
        public string pagename { get; set; }
        public string Provider { get; set; }
        public int LogInUserId { get; set; }
        /// <summary>
        /// Only the first element is used. Its path is stored as otp_FilePath, and for 'client
        /// form' it is shortened into the SMS URL placeholder; null or empty arrays store an empty
        /// path.
        /// </summary>
        public string[] Attachment { get; set; }
        public string emailtype { get; set; }
        public DataTable dt_Member_deatils { get; set; }
        /// <summary>
        /// Set to 'user' or 'member' by each send method. It selects the record that
        /// Proc_memberOrUser_data returns, and SendMail turns it into a boolean: false only for
        /// 'user'.
        /// </summary>
        public string IsMember { get; set; }
        /// <summary>
        /// When true, SetSession forces a fixed user id, name and tenant time zone, and sentotpsms
        /// sends the template text without the SetMessage link wrapping.
        /// </summary>
        public bool IsMobileAPI { get; set; }
  
    #endregion

        /// <summary>
        /// Sends an email OTP to a user and returns the new otp_id, or 0 if any step threw before
        /// that id was read. The user's address comes from the history row that SetHistoryUserLog
        /// returns, not from a property.
        /// </summary>
        public int sentotptouseremail()
        {
           IsMember="user";
            // Setting Tenantid to 0 makes SendMail load company-level email settings for Companyid
            // instead of tenant settings.
            Tenantid = 0;
             int otp_id = 0;
            string emailid= string.Empty;
            int Jobid = 0;
            try
            {
                DataTable dt = new DataTable();

                //get company timezone
                dt = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Company_GetSingle"
                    , new MySqlParameter("@comp_companyID", Companyid)).Tables[0];
                // Company_GetSingle must return at least one row, or indexing Rows[0] throws into
                // the catch. The stored time zone is what createdate below is computed from.
                HttpContext.Current.Session["TimeZone"] = dt.Rows[0]["comp_Timezone"];
                string for_type = "Email";
                // Six digits from GetUniqueKey; for example, bytes 47 and 200 map to '8' and '1'.
                string randomNumber = GetUniqueKey(6);
                // Loads the email template with OTPCODE and the name placeholders already
                // replaced; an empty result makes Validate throw.
                string msg = SetMessageWithotphexcode(randomNumber, for_type.ToLower(), IsMember);
                string pagename1 = pagename;
                bool status = false;
                // The creator id and name come from the HTTP session here, while Validate checks
                // UserID in the Session property, so both must hold the user for a send from any
                // page other than online_web_page.
                int createdby = Convert.ToInt32(HttpContext.Current.Session["UserID"]);
                string createdbyname = Convert.ToString(HttpContext.Current.Session["UserName"]);
                // Current time in the company's time zone, formatted as text and parsed back into
                // a DateTime for the history row.
                DateTime createdate = Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(Convert.ToString(HttpContext.Current.Session["TimeZone"])).DateTime.ToString());
                // Validate throws on the first failed check, so the catch logs the error and no
                // history row is written.
                var flag = Validate(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);
                DataTable dt1 = SetHistoryUserLog(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);
                // The procedure behind SetHistoryUserLog returns the new otp_id and the user's
                // user_emailid; without a row nothing is sent and 0 is returned.
                if (dt1.Rows.Count > 0)
                {
                    emailid = Convert.ToString(dt1.Rows[0]["user_emailid"]);
                    otp_id = Convert.ToInt32(dt1.Rows[0]["otp_id"]);
                    // Wraps the message in an HTML form and verification link that carry otp_id
                    // and the code; this needs the id, so it runs after the insert.
                    msg = SetMessage(msg, for_type, Convert.ToString(otp_id),randomNumber);
                    Jobid = this.SendMail(emailid, msg);
                    // Links the queue job id from SendMail to the history row, even when SendMail
                    // returned 0 because no active provider setting matched.
                    LinkOtphistorywithqueue(Jobid, otp_id, msg); 
                }
            }
            catch (Exception ex)
            {
                // Any exception in the flow is logged with utility tag EmailOTP. otp_id is still
                // returned, so it may be nonzero if the failure came after the history row was
                // read.
                MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", Tenantid),
                                       new MySqlParameter("@Utility", "EmailOTP"),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

                Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);
             }
            return otp_id;
        }


        /// <summary>
        /// SMS counterpart of sentotptouseremail for users. It uses the same template, validation
        /// and history steps, but reads the time zone already in the HTTP session instead of
        /// loading the company's.
        /// </summary>
        public int  sentotptousersms(string _Mobileno)
        {
            IsMember = "user";
            int otp_id = 0;
            string MobileNo = string.Empty;
            int Jobid = 0;
        
            try
            {
                #region

                string for_type = "SMS";
                string randomNumber = GetUniqueKey(6);
                string msg = SetMessageWithotphexcode(randomNumber, for_type.ToLower(), IsMember);
                string pagename1 = pagename;
                bool status = false;
                int createdby = Convert.ToInt32(HttpContext.Current.Session["UserID"]);
                string createdbyname = Convert.ToString(HttpContext.Current.Session["UserName"]);
                DateTime createdate = Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(Convert.ToString(HttpContext.Current.Session["TimeZone"])).DateTime.ToString());
                var flag = Validate(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);
                DataTable dt = SetHistoryUserLog(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);

                if (dt.Rows.Count > 0)
                {
                    // The number is taken from user_MobileNo in the history insert's result.
                    MobileNo = Convert.ToString(dt.Rows[0]["user_MobileNo"]);
                    otp_id = Convert.ToInt32(dt.Rows[0]["otp_id"]);
                    msg = SetMessage(msg, for_type, Convert.ToString(otp_id),  randomNumber);
                    // Passes Companyid as the tenant argument and false for Memberstatus, so
                    // SendOTPSMS looks up the company-level user SMS provider.
                    Jobid = SendOTPSMS(MobileNo, MemberId, Companyid, msg, Convert.ToString(createdby), Convert.ToString(TemplateId), false);
                    LinkOtphistorywithqueue(Jobid, otp_id, msg);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Logged under utility tag SMSOTP; otp_id is returned as it stood when the
                // exception occurred.
                MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", Tenantid),
                                       new MySqlParameter("@Utility", "SMSOTP"),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

                Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);
            }
            return otp_id;
        }

        /// <summary>
        /// Maps a template name, compared after lowercasing and trimming, to the integer value of
        /// the matching getnoneditabletemplateid member; for example, ' SendFormSMS' matches case
        /// sendformsms. Names outside the thirteen cases return 0, and a null name throws from
        /// ToLower.
        /// </summary>
        public static int GetNonEditableTemplateID(string TemplateNme)
        {
            int templateId = 0;
            switch (TemplateNme.ToLower().Trim())
            {
                 
                case "sendformsms":
                     templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.sendformsms);
                     break;
                 case "sendformemail":
                     templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.sendformemail);
                    break;
                 case "mobileverificationformember":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.mobileverificationformember);
                    break;
                 case "emailidverificationformember":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.emailidverificationformember);
                    break;
                 case "mobileverificationforenquiry":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.mobileverificationforenquiry);
                    break;
                 case "emailidverificationforenquiry":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.emailidverificationforenquiry);
                    break;
                 case "mobileverificationfortrial":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.mobileverificationfortrial);
                    break;
                 case "emailidverificationfortrial":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.emailidverificationfortrial);
                    break;
                 case "welcomeusermail":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.welcomeusermail);
                    break;
                 case "welcomeusersms":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.welcomeusersms);
                    break;
                 case "usermailupdate":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.usermailupdate);
                    break;
                 case "usermobileupdate":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.usermobileupdate);
                    break;
                case "mobileapi":
                    templateId = Convert.ToInt32(CylaRio.OTP.Get_NonEditableTemplate.getnoneditabletemplateid.mobileapi);
                    break;
                
            }

            return templateId;
        }

        /// <summary>
        /// Loads the SMS or email template for TemplateId and MemberId and replaces the code and
        /// name placeholders. As side effects it sets LanguageID, SubTemplateId and, for email,
        /// Subject, which SendMail later copies. It returns an empty string when no template row is
        /// found.
        /// </summary>
        public string SetMessageWithotphexcode(string otp_hexcode, string otp_for,string IsMemberID)
         {
            string Message = string.Empty;
            try
            {
                //Get Template Message
                MySqlParameter[] pa = new MySqlParameter[3];
                pa[0] = new MySqlParameter("@MemberID", MemberId);
                pa[1] = new MySqlParameter("@TemplateID", TemplateId);
                pa[2] = new MySqlParameter("@IsMemberID", IsMemberID);

                DataTable dt_Template = new DataTable();

                // otp_for is compared in lowercase, so 'SMS' and 'sms' both choose the SMS
                // template; any other value, such as 'email', gets the email template.
                if (otp_for.ToLower()=="sms" )
                {
                    dt_Template = VelneVik.OTP.SmsTemplateDal.GetTemplateForSMS(pa);
                }
                else
                {
                    dt_Template = VelneVik.OTP.SmsTemplateDal.GetTemplateForEmail(pa);
                }

                //user or member firstname , lastname and club name 
                
                MySqlParameter[] pa1 = new MySqlParameter[2];
                pa1[0] = new MySqlParameter("@MemberID", MemberId);
                pa1[1] = new MySqlParameter("@IsMemberID", IsMemberID);
                DataTable dt_Member_Company_info = new DataTable();

                // IsMemberID decides whether a member or a user record supplies the first name,
                // last name and tenant name.
                dt_Member_Company_info = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Proc_memberOrUser_data"
                                                , pa1).Tables[0];
                string Memberf_Name = string.Empty;
                string Memberl_Name = string.Empty;
                string Clubname = string.Empty;
                if (dt_Member_Company_info.Rows.Count > 0)
                {
                    Memberf_Name = Convert.ToString(dt_Member_Company_info.Rows[0]["Firstname"]);
                    Memberl_Name = Convert.ToString(dt_Member_Company_info.Rows[0]["lastname"]);
                    Clubname = Convert.ToString(dt_Member_Company_info.Rows[0]["tenantname"]);
                }
                else
                {
                    // With no matching record, the placeholders are replaced by their own names,
                    // so FIRSTNAME, LASTNAME and CLUBNAME remain visible in the text.
                    Memberf_Name = "FIRSTNAME";
                    Memberl_Name = "LASTNAME";
                    Clubname = "CLUBNAME";
                }

                
                
                if (dt_Template.Rows.Count > 0)
                {

                    // Only the first template row is used.
                    Message = Convert.ToString(dt_Template.Rows[0]["emstp_text"]);
                    // COMPANYNAME and CLUBNAME both become the tenant name. OTPCODE is replaced
                    // first, so a six-digit code cannot contain any placeholder word.
                    Message = Message.Replace("OTPCODE", otp_hexcode)
                                                .Replace("COMPANYNAME", Clubname)
                                                .Replace("CLUBNAME", Clubname)
                                                .Replace("LASTNAME",Memberl_Name)
                                               .Replace("FIRSTNAME", Memberf_Name);
                    // The template row's emstp_Id is stored in LanguageID and later forwarded by
                    // SendMail; a DBNull here throws into the catch.
                    LanguageID = Convert.ToInt32(dt_Template.Rows[0]["emstp_Id"]);
                    if (otp_for.ToLower() == "email")
                    {
                        Subject = Convert.ToString(dt_Template.Rows[0]["emstp_subject"]);
                    }

                    SubTemplateId = Convert.ToInt32(dt_Template.Rows[0]["emstp_SubTemplateId"]);
                }


            }
            catch (Exception ex)
            {
                // Logs under utility tag googleurl and then returns whatever Message held when the
                // exception occurred, which may be empty or already substituted.
                MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", Tenantid),
                                       new MySqlParameter("@Utility", "googleurl"),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

                Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);
            }



            return Message;
        }

        public int GroupID(string GroupName)
        {
            int iRetValue = 0;
           
            return iRetValue;
        } 

        /// <summary>
        /// Returns a shortened URL for the first attachment only when pagename is exactly 'client
        /// form' and that entry is non-empty. Every other case returns an empty string, including a
        /// null Attachment, whose Count() call throws into the catch.
        /// </summary>
        private string Formurl()
        {
            try
            {
                if (Attachment.Count() > 0 && pagename == "client form")
                {
                    if (!string.IsNullOrEmpty(Attachment[0]))
                        return OTP.SmsUrlShortener.Short_URL(Attachment[0]);
                    else
                        return "";
                }
                else
                    return "";
            }
            catch (Exception)
            {
                return "";
            }
           
        }


        /// <summary>
        /// Builds the final text from an already-templated message. It makes a verification URL
        /// from two appSettings entries plus otp_historyid and otp_hexcode, shortens it, fills
        /// placeholders again, and returns plain SMS text or an HTML email form. Any otpfor other
        /// than sms or email returns an empty string.
        /// </summary>
        private string SetMessage(string Message,string otpfor,string otp_historyid,string otp_hexcode)
        {
            string originalurl = System.Configuration.ConfigurationManager.AppSettings["smsemailwebhookurl"];
            string Transferurl = System.Configuration.ConfigurationManager.AppSettings["smsemailwebhookbaseurl"];
            // For otp id 57 and code 482913, this gives base + path + '?id=57&code=482913'; the id
            // and code are appended without URL encoding.
            string url = Transferurl + originalurl + "?id=" + otp_historyid + "&code=" + otp_hexcode; 
        
            

            // The shortened link is appended to SMS text and placed in the email's ConfirmAction
            // markup, while the full URL is used for the form action and the anchor.
            string shorturl = OTP.SmsUrlShortener.Short_URL(url);

            string messageContent = string.Empty;



            //Get Member Name and Club name
            MySqlParameter[] pa1 = new MySqlParameter[2];
            pa1[0] = new MySqlParameter("@MemberID", MemberId);
            // Uses the IsMember field set by the calling send method, not a parameter, to choose
            // between the member and user record.
            pa1[1] = new MySqlParameter("@IsMemberID", IsMember);

            DataTable dt_Member_Company_info = new DataTable();

            dt_Member_Company_info = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Proc_memberOrUser_data"
                                            ,pa1).Tables[0];
            string Memberf_Name= string.Empty;
            string Memberl_Name = string.Empty;
            string Clubname = string.Empty;
            if (dt_Member_Company_info.Rows.Count > 0)
            {
                Memberf_Name = Convert.ToString(dt_Member_Company_info.Rows[0]["Firstname"]);
                Memberl_Name = Convert.ToString(dt_Member_Company_info.Rows[0]["lastname"]);
                Clubname = Convert.ToString(dt_Member_Company_info.Rows[0]["tenantname"]);
          }
            else
            {
                Memberf_Name = "FIRSTNAME";
                Memberl_Name = "LASTNAME";
                Clubname = "CLUBNAME";
            }






            if (otpfor.ToLower() == "sms")
            {

                // URL is replaced first, with Formurl's result, which is an empty string unless
                // pagename is 'client form'; after that, OTPCODE and the name placeholders are
                // filled in.
                Message = Message.Replace("URL", Formurl()).Replace("OTPCODE", otp_hexcode)
                                                           .Replace("CLUBNAME", Clubname).Replace("LASTNAME", Memberl_Name)
                                                           .Replace("FIRSTNAME", Memberf_Name);


                // The verification short URL is always appended after a space, even when the
                // template had no URL placeholder.
                messageContent = Message + " " + shorturl;
            }

            if (otpfor.ToLower() == "email")
            {

                // The email body is a form that POSTs to the full verification URL, holding the
                // ConfirmAction script, the message, and a link to the same URL.
                messageContent = "<form id='form1' method='POST' action='"+url+"' runat='server' >" + ConfirmActionhtml(shorturl) + " " + Message + "<a style='color:#d55601;' href='" + url + "'>Click here to verify your email-id</a></form>";
            

            }

            return messageContent;
        }

        /// <summary>
        /// Builds a schema.org EmailMessage JSON-LD script with a ConfirmAction whose
        /// HttpActionHandler targets webhookurl. The URL is concatenated into the JSON text
        /// unescaped.
        /// </summary>
        public string ConfirmActionhtml(string webhookurl)
        {
            StringBuilder json = new StringBuilder();

          
                json.Append("<script type=\"application/ld+json\">");
                json.Append("{");
                json.Append("\"@context\":\"http://schema.org\",");
                json.Append("\"@type\":\"EmailMessage\",");
                json.Append("\"description\":\"Check this out\",");
                json.Append("\"action\": {");
                json.Append("\"@type\": \"ConfirmAction\",");
                json.Append("\"name\": \"Verify Emailid\",");
                json.Append("\"handler\": {");
                json.Append("\"@type\": \"HttpActionHandler\",");
                json.Append("\"url\": \"" + webhookurl + "\"");
                json.Append("}");
                json.Append("}");
                json.Append("}");
                json.Append("</script>");
           
            return json.ToString();
        }

        #region === send otp SMS ===
        /// <summary>
        /// Sends an SMS OTP to a member and returns otp_id, or 0 on failure before the history row
        /// is read. SetSession runs first so that Validate and the creator fields can read Session
        /// safely.
        /// </summary>
        public int sentotpsms(string _Mobileno)
        {
            IsMember = "member";
            // Must run before Validate, which throws when UserID is empty or 0 unless pagename is
            // 'online_web_page'. Outside the mobile API, SetSession defaults UserID to 0, so
            // member sends without a user id pass validation only from that page.
            SetSession();

                        
            int otp_id = 0;
            string MobileNo = string.Empty;
            int Jobid = 0;

            try
            {
                #region

                string for_type = "SMS";
                string randomNumber = GetUniqueKey(6);
              
                string msg = SetMessageWithotphexcode(randomNumber, for_type.ToLower()
                    ,IsMember);
                string pagename1 = pagename;
                bool status = false;
                // Creator id, name and time zone come from the Session property here, not from the
                // HTTP session used by the user paths.
                int createdby = Convert.ToInt32(Session["UserID"]);
                string createdbyname = Convert.ToString(Session["UserName"]);
                DateTime createdate = Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(Convert.ToString(Session["TimeZone"])).DateTime.ToString());
                var flag = Validate(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);
                // SetHistoryLog's result carries the member's meco_MobileNo and the new otp_id.
                DataTable dt = SetHistoryLog(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);

                if (dt.Rows.Count > 0)
                {
                    MobileNo = Convert.ToString(dt.Rows[0]["meco_MobileNo"]);
                    otp_id = Convert.ToInt32(dt.Rows[0]["otp_id"]);
                    // Mobile API calls send the templated text as is, with no verification short
                    // URL appended.
                    if (!IsMobileAPI)
                    {
                        msg = SetMessage(msg, for_type, Convert.ToString(otp_id), randomNumber);
                    }
                    // true selects the member provider lookup keyed by Tenantid and MemberId.
                    Jobid = SendOTPSMS(MobileNo, MemberId, Tenantid, msg, Convert.ToString(createdby), Convert.ToString(TemplateId), true);
                    LinkOtphistorywithqueue(Jobid, otp_id, msg);
                }
                #endregion
            }
            catch (Exception ex)
            {
                MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", Tenantid),
                                       new MySqlParameter("@Utility", "SMSOTP"),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

                Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);

            }
            return otp_id;
        }


        /// <summary>
        /// Returns a single-purpose status table for an otp id: responseJobId, messageStatus,
        /// otpid, errorMessage and smssentstatus. The mobile-number filter is passed as DBNull.
        /// </summary>
        public static DataTable getOtpData_ByOtpId(int otpid)
        {
            DataTable resultdt = VelneVik.OTP.MobileAPi_OTP.SMSProvider_getall_forTenant(new MySqlParameter[] { 
                                             new MySqlParameter("@otpid",otpid),
                                             new MySqlParameter("@mobileno",DBNull.Value)});

            DataView dv = new DataView(resultdt);
            // Keeps only these four columns, without removing duplicate rows (distinct is false),
            // before renaming them for the caller.
            DataTable DT = dv.ToTable(false, "responseJobId", "StatusId", "otp_id", "ErrorMessage");
            DT.Columns.Add("smssentstatus");
            DT.Columns["responseJobId"].ColumnName = "responseJobId";
            DT.Columns["StatusId"].ColumnName = "messageStatus";
            DT.Columns["otp_id"].ColumnName = "otpid";
            DT.Columns["ErrorMessage"].ColumnName = "errorMessage";

            // Only the first row is marked: smssentstatus 1 and its error cleared. With no data,
            // one blank row is added with smssentstatus 0 and the fixed text 'error message'.
            if (DT.Rows.Count > 0)
            {
                DT.Rows[0]["smssentstatus"] = 1;
                DT.Rows[0]["errorMessage"] = "";
            }
            else
            {
                DT.Rows.Add(DT.NewRow());
                DT.Rows[0]["smssentstatus"] = 0;
                DT.Rows[0]["errorMessage"] = "error message";
            }
            return DT;
        }

        /// <summary>
        /// Prepares Session for member sends. Mobile API calls always get user id 11, name 'admin'
        /// and the tenant's time zone. Other callers keep any non-empty values and get defaults
        /// only for missing or empty keys: 0, 'System generated' and the tenant time zone.
        /// </summary>
        private Dictionary<string, object> SetSession()
        {
            if (IsMobileAPI)
            {
                this.Session["UserID"] = 11;
                this.Session["UserName"] = "admin";
                this.Session["TimeZone"] = GetTenantTimeZone(Tenantid);
            }
            else
            {
                // A key that is present but holds null or an empty string is treated like a
                // missing key and replaced.
                if (!this.Session.ContainsKey("UserID") || string.IsNullOrEmpty(Convert.ToString(this.Session["UserID"])))
                    this.Session["UserID"] = 0;
                if (!this.Session.ContainsKey("UserName") || string.IsNullOrEmpty(Convert.ToString(this.Session["UserName"])))
                    this.Session["UserName"] = "System generated";
                if (!this.Session.ContainsKey("TimeZone") || string.IsNullOrEmpty(Convert.ToString(this.Session["TimeZone"])))
                    this.Session["TimeZone"] = GetTenantTimeZone(Tenantid);
            }





            // Returns the same dictionary instance that is stored in the Session property.
            Dictionary<string, object> Session = this.Session;


            return Session;
        }
        /// <summary>
        /// Reads the tenant's time zone, with 'India Standard Time' substituted for a NULL column.
        /// An unknown tenant id gives no row and therefore an empty string.
        /// </summary>
        public static string GetTenantTimeZone(int tenantid)
        {
            string strSql = "";
            string tent_Timezone = "";
            strSql = "select ifnull(tent_Timezone,'India Standard Time') as tent_Timezone from tenant where tent_tenantId = @tenantid";
            DataTable dt = new DataTable();
            dt = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), CommandType.Text, strSql, new MySqlParameter("@tenantid", tenantid)).Tables[0];
            if (dt.Rows.Count > 0)
            {
                tent_Timezone = dt.Rows[0]["tent_Timezone"].ToString();

            }
            return tent_Timezone;
        }


        /// <summary>
        /// Member email counterpart of sentotpsms. It uses SetSession and Session-based creator
        /// fields, and the recipient is the member's meco_Emailaddress from the history insert.
        /// </summary>
        public int sentotpemail()
        {
          

            
            IsMember = "member";
            SetSession();
            int otp_id = 0;
            string emailid = string.Empty;
            int Jobid = 0;
            
            try
            {
                string for_type = "Email";
                string randomNumber = GetUniqueKey(6);
                string msg = SetMessageWithotphexcode(randomNumber, for_type.ToLower(),IsMember);
                string pagename1 = pagename;
                bool status = false;
                int createdby = Convert.ToInt32(Session["UserID"]);
                string createdbyname = Convert.ToString(Session["UserName"]);
                DateTime createdate = Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(Convert.ToString(Session["TimeZone"])).DateTime.ToString());
                var flag = Validate(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);
                DataTable dt = SetHistoryLog(msg, for_type, pagename1, randomNumber, status, createdby, createdbyname, createdate);
                if (dt.Rows.Count > 0)
                {
                    emailid = Convert.ToString(dt.Rows[0]["meco_Emailaddress"]);
                    otp_id = Convert.ToInt32(dt.Rows[0]["otp_id"]);
                    // Unlike sentotpsms, the email path always applies SetMessage, including for
                    // mobile API calls.
                    msg = SetMessage(msg, for_type, Convert.ToString(otp_id),randomNumber);
                    Jobid = this.SendMail(emailid, msg);
                    LinkOtphistorywithqueue(Jobid, otp_id, msg);
                }
            }
            catch (Exception ex)
            {
                MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", Tenantid),
                                       new MySqlParameter("@Utility", "EmailOTP"),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

                Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);
            }
            return otp_id;
        }
        #endregion
        /// <summary>
        /// Stores the queue job id and the final message against the OTP history row. Database
        /// errors are logged with the job id and otp id in the utility text and are not rethrown,
        /// so the caller still returns its otp_id.
        /// </summary>
        public void LinkOtphistorywithqueue(int Jobid,int otp_id,string otp_message)
        {
            MySqlParameter[] parameters = {
                new MySqlParameter("@jobid",Jobid),
                new MySqlParameter("@otp_id",otp_id),
                new MySqlParameter("@otp_message",otp_message)
                                         };

            try
           {
              SqlHelper.ExecuteNonQuery(DataProvider.GetConnection(), "LinkOtpwithqueuetable_sp", parameters);
           }
           catch (Exception ex)
           {
               MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", Tenantid),
                                       new MySqlParameter("@Utility", "At the time of update table LinkOtpwithqueuetable_sp jobid="+Jobid + " And otp_id="+otp_id),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

               Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);
           }
        }

        /// <summary>
        /// Builds the form-encoded request body for provider id 1. It has the form
        /// 'User=..&amp;passwd=..&amp;sid=..&amp;mno_msg=&lt;mobile&gt;^&lt;text&gt;&amp;mtype=N&amp;DR=Y&amp;',
        /// with the credentials URL-encoded and the mobile number inserted as given.
        /// </summary>
        public static string GetSmsMessageParameter(string smsText, int languageId, string userName, string password, string senderId, string mobileNo, string smsProviderUrl)
        {
            string smsMessageType = "User=" + HttpUtility.UrlEncode(userName) + "&passwd=" + HttpUtility.UrlEncode(password) + "&sid=" + HttpUtility.UrlEncode(senderId);
            string messageType = "&mtype=N&DR=Y&";

            StringBuilder bulkMessage = new StringBuilder();


            // Language 1 URL-encodes the text and uses mtype N. Any other language sends the text
            // as hex and switches to mtype L.
            if (Convert.ToInt32(languageId) == 1) //english
            {
                smsText = HttpUtility.UrlEncode(smsText);
            }
            else
            {
                smsText = GetUnicodeMessage(smsText);
                messageType = "&mtype=L&DR=Y&";
            }
            
            // The mobile number and the text are joined by '^' in a single mno_msg field.
            bulkMessage.Append("&mno_msg=" + mobileNo + "^" + smsText);

            return smsMessageType + bulkMessage.ToString() + messageType;

        }

        /// <summary>
        /// Encodes the text as big-endian UTF-16 and returns the bytes as uppercase hex without
        /// separators; for example, 'Hi' gives bytes 00 48 00 69 and therefore '00480069'.
        /// </summary>
        public static string GetUnicodeMessage(string strMessage)
        {
            byte[] bytes = System.Text.Encoding.BigEndianUnicode.GetBytes(strMessage);
            string hex = BitConverter.ToString(bytes);
            hex = hex.Replace("-", "");
            return hex;
        }
        /// <summary>
        /// Sends one SMS through the configured provider and logs the attempt through
        /// InsertLiveSms, whose returned queue job id becomes the result. Every branch ends in
        /// InsertLiveSms with status 3 for success or 11 for failure. Provider errors also trigger
        /// the static SendMail alert, which is the one-argument overload and not the email OTP
        /// sender.
        /// </summary>
        public int SendOTPSMS(string MobileNo, int MemberId, int tenantId, string SMSText, string userId, string templateId,bool Memberstatus)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            DateTime startdate = System.DateTime.Now;
           
            DateTime enddate = System.DateTime.Now;
            string response = string.Empty;
            DataSet ds = new DataSet();
            // Members are looked up by tenant and member id. Users are looked up by the Companyid
            // property and user id, and the tenantId argument is not part of that lookup.
            if (Memberstatus)
            {
                MySqlParameter[] Param = {
                                                      new MySqlParameter("@tenantid",tenantId),
                                                      new MySqlParameter("@memberid",MemberId),
                                                      new MySqlParameter("@templateId",templateId)
                                          };
                ds = VelneVik.OTP.SMSSettingDal.SMSProvider_getall_forTenant_New(Param);
            }
            else
            {
                MySqlParameter[] Param_User = {
                                                      new MySqlParameter("@companyid",Companyid),
                                                      new MySqlParameter("@userid",MemberId),
                                                      new MySqlParameter("@templateId",templateId)
                                          };
                ds = VelneVik.OTP.SMSSettingDal.SMSProvider_getall_forTenant_User_New(Param_User);
            }

            DataTable dtSmsresult = ds.Tables[0];
            // The second result table must contain a row; it supplies the recipient's language and
            // the type that decides where InsertLiveSms logs. If it is missing, an exception
            // propagates to the calling send method.
            string LanguageId = Convert.ToString(ds.Tables[1].Rows[0]["memberLanguageId"]);
            string memberType = Convert.ToString(ds.Tables[1].Rows[0]["meco_Type"]);
            //Start Live Sending
            if (string.IsNullOrEmpty(SMSText))
            {
                // A blank text is logged as failed with job id 0 and no provider call is made.
                dic.Add("responseJobid", "0");
                dic.Add("responseStatusId", "11");
                dic.Add("errorMessage", "Default template is blank");
               
                return InsertLiveSms(MemberId, memberType, Convert.ToInt32(templateId), tenantId, startdate, Convert.ToString(enddate),
                    dic, userId);
            }
            else if (dtSmsresult.Rows.Count > 0)
            {
                // Only a true ProviderFlag on the first settings row leads to a send attempt.
                if (Convert.ToBoolean(dtSmsresult.Rows[0]["ProviderFlag"])) // check authentication
                {
                    string subaccount = Convert.ToString(dtSmsresult.Rows[0]["Acnt_SubAccount"]);
                    string password = Convert.ToString(dtSmsresult.Rows[0]["Acnt_Password"]);
                    string senderid = Convert.ToString(dtSmsresult.Rows[0]["senderid"]);
                    string smsProviderUrl = Convert.ToString(dtSmsresult.Rows[0]["SmsProviderUrl"]);
                    int smsProviderId = Convert.ToInt32(dtSmsresult.Rows[0]["smsProviderid"]);
                    try
                    {
                        // Provider 1 is called with a form-encoded body built by
                        // GetSmsMessageParameter, and its raw reply is turned into status values
                        // by GetSmsStatusId. Any other provider id goes through MiddleSendSmsBLL
                        // in live mode, which returns the dictionary directly.
                        if (smsProviderId == 1)
                        {
                            string strSmsParameters = GetSmsMessageParameter(SMSText, Convert.ToInt32(LanguageId), subaccount, password, senderid, MobileNo, smsProviderUrl);
                            // startdate is reset right before the provider call, so the posted and
                            // response times cover only the HTTP exchange; the other provider
                            // branch keeps the times taken at method entry.
                            startdate = System.DateTime.Now;
                            AlderixSmsApiBLL Oasis = new AlderixSmsApiBLL();
                            response = Oasis.SendSMSManyToMany(smsProviderUrl, strSmsParameters);
                            enddate = System.DateTime.Now;
                            dic = GetSmsStatusId(response);
                        }
                        else
                        {
                            AldeRix.QuavoLin.MiddleSendSmsBLL SendSMS = new AldeRix.QuavoLin.MiddleSendSmsBLL();
                            SendSMS.singlemobilenumber = MobileNo;
                            SendSMS.singlemessage = SMSText;
                            SendSMS.username = subaccount;
                            SendSMS.password = password;
                            SendSMS.SenderName = senderid;
                            SendSMS.smssendingtype = "live";
                            dic = SendSMS.Sendsms();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A provider exception is logged as status 11 with its message, and an
                        // alert mail is sent.
                        dic.Add("responseJobid", "0");
                        dic.Add("responseStatusId", "11");
                        dic.Add("errorMessage", ex.Message.ToString());
                        SendMail("Sms error occured during post the SMS. <br>" + ex.Message.ToString());
                    }
                }
                
                return InsertLiveSms(MemberId, memberType, Convert.ToInt32(templateId), tenantId, startdate,Convert.ToString(enddate),
                    dic,userId);
            }
            else
            {
                // With no provider settings row, the attempt is logged as failed and an alert mail
                // is sent.
                dic.Add("responseJobid", "0");
                dic.Add("responseStatusId", "11");
                dic.Add("errorMessage", "SMS Setting error.");
                SendMail("SMS Setting error. <br>");
                return InsertLiveSms(MemberId, memberType, Convert.ToInt32(templateId), tenantId, startdate, Convert.ToString(enddate),
                    dic, userId);
            }


            
        }

        /// <summary>
        /// Wraps one mobile number in a one-row table with a single Mobileno column.
        /// </summary>
        public static DataTable GetMembDatatable(string Mobileno)
        {

            DataTable dt = new DataTable();
            dt.Columns.Add("Mobileno");
            DataRow dr = null;
            
            dr = dt.NewRow();
            dr["Mobileno"] = Mobileno;
            dt.Rows.Add(dr);
            
            return dt;
        }

        /// <summary>
        /// Sends an HTML, high-priority alert about an SMS error. The SMTP host, port, credentials,
        /// sender and recipient all come from appSettings (smtp, port, mailuserid, mailpass,
        /// datasummaryaccess). Failures are only written to the error log.
        /// </summary>
        public static void SendMail(string bodymMsg)
        {
            try
            {
                SmtpClient Server = new SmtpClient()
                {
                    Host = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["smtp"]),
                    Port = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["port"]),
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Credentials = new System.Net.NetworkCredential(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["mailuserid"]),
                        Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["mailpass"])),
                    UseDefaultCredentials = false

                };

                MailMessage Mail = new MailMessage()
                {
                    From = new MailAddress(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["mailuserid"])),
                    Body = bodymMsg,
                    Subject = "Sms error occured in live sms.",
                    IsBodyHtml = true,
                    Priority = MailPriority.High

                };

                // The recipient is a single address from the datasummaryaccess setting.
                Mail.To.Add(Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["datasummaryaccess"]));
                Server.Send(Mail);
                Mail.Dispose();

            }

            catch (Exception ex)
            {
                MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", ""),
                                       new MySqlParameter("@Utility", "SMSEmailsenderrormailOTP"),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

                Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);
            }


        }

        /// <summary>
        /// Turns a provider-1 reply into responseJobid, responseStatusId and errorMessage. Known
        /// error phrases, matched in lowercase, give status 11 with job id 0. Any other reply is
        /// reduced to its digits and dots: if that parses as an int it becomes the job id with
        /// status 3, otherwise status 11.
        /// </summary>
        private Dictionary<string, string> GetSmsStatusId(string SmsResponse)
        {
            string responseJobid = string.Empty;
            string responseStatusId = string.Empty;
            string errorMessage = string.Empty;
            Dictionary<string, string> dicStatus = new Dictionary<string, string>();

            int responsenumber = 0;
            switch (SmsResponse.ToLower())
            {
                case "invalid user name!!":
                case "your account not activated. please contact webmaster!!":
                case "invalid password!!":
                case "invalid data":
                case "insufficient balance":
                case "invalid mobile number(s) given":
                case "sms message(s) not sent":
                case "mobile number has opted not to receive any sms":
                    responseJobid = "0";
                    responseStatusId = "11";
                    errorMessage = SmsResponse.ToLower();
                    break;
                default:
                    // The same digit extraction decides the result whether or not 'ok' appears in
                    // the reply.
                    if (SmsResponse.ToLower().Contains("ok"))
                    {
                        // For example, 'OK:12345' becomes '12345' and gives status 3. 'ok 1.5'
                        // keeps '1.5', which fails TryParse and gives status 11. A ten-digit
                        // number such as 9999999999 exceeds the int range and also gives status
                        // 11.
                        string strMsg = System.Text.RegularExpressions.Regex.Replace(SmsResponse.ToLower(), "[^.0-9]", "");
                        bool isTypeOk = int.TryParse(strMsg, out responsenumber);
                        if (isTypeOk)
                        {
                            responseJobid = strMsg;
                            responseStatusId = "3";
                            errorMessage = "";
                        }
                        else
                        {
                            responseJobid = "0";
                            responseStatusId = "11";
                            errorMessage = SmsResponse.ToLower();
                        }
                    }
                    else
                    {
                        string strMsg = System.Text.RegularExpressions.Regex.Replace(SmsResponse.ToLower(), "[^.0-9]", "");
                        bool isTypeOk = int.TryParse(strMsg, out responsenumber);
                        if (isTypeOk)
                        {
                            responseJobid = strMsg;
                            responseStatusId = "3";
                            errorMessage = "";
                        }
                        else
                        {
                            responseJobid = "0";
                            responseStatusId = "11";
                            errorMessage = SmsResponse.ToLower();
                        }
                    }
                    break;
            }

            dicStatus.Add("responseJobid", responseJobid);
            dicStatus.Add("responseStatusId", responseStatusId);
            dicStatus.Add("errorMessage", errorMessage);
            return dicStatus;
        }

        /// <summary>
        /// Writes one live SMS log entry and returns the queue job id from the first cell of the
        /// first result row. dicStatus must hold the keys responseStatusId, errorMessage and
        /// responseJobid.
        /// </summary>
        public int InsertLiveSms(int memberId, string memberType, int templateId, int tenantId,DateTime postedDate,string  responseDate, Dictionary<string, string> dicStatus, string userId)
        {           
            DataTable dt= new DataTable();
            try
            {
                // The creation time is the current time in the time zone that
                // Common.GetTenantTimeZone returns for tenantId.
                string CreatedDate = TimeZoneConverter.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Convert.ToInt32(tenantId))).DateTime.ToString();
                MySqlParameter[] param = new MySqlParameter[18];
                // Member, enquiry and trial types, compared after trimming and lowercasing, are
                // logged by member list and tenant; for example, ' Trial ' matches. Any other type
                // is logged by user id and company.
                if (memberType.Trim().ToLower() == "member" | memberType.Trim().ToLower() == "enquiry" | memberType.Trim().ToLower() == "trial")
                {
                    param[0] = new MySqlParameter("@list", memberId);
                    param[7] = new MySqlParameter("@TenantId", tenantId);
                }
                else
                {
                    param[0] = new MySqlParameter("@userid", memberId);
                    param[7] = new MySqlParameter("@CompanyID", tenantId);
                }


                 param[1] = new MySqlParameter("@smstype", "live");
                 param[2] = new MySqlParameter("@smsFor", memberType);
                 param[3] = new MySqlParameter("@pagename", pagename);
                 param[4] = new MySqlParameter("@TemplateId", templateId);
                 param[5] = new MySqlParameter("@CreatedDate", CreatedDate);
                 param[6] = new MySqlParameter("@Variables", "");
                param[8] = new MySqlParameter("@CreatedById", userId);
                param[9] = new MySqlParameter("@CreatedByName","");
                param[10] = new MySqlParameter("@ProviderFlag", 1);
                param[11] = new MySqlParameter("@SmsPerSubjobid", 1);
                // The status and error come from the provider result. responseStatus is true
                // exactly when the status is '11', the failure code.
                param[12] = new MySqlParameter("@Statusid", dicStatus["responseStatusId"]);
                param[13] = new MySqlParameter("@statuserror", dicStatus["errorMessage"]);
                param[14] = new MySqlParameter("@posteddate", postedDate);
                param[16] = new MySqlParameter("@responsejobid", dicStatus["responseJobid"]);
                param[17] = new MySqlParameter("@responseStatus", dicStatus["responseStatusId"] == "11");
                param[15] = new MySqlParameter("@responseDate", responseDate);
                // Members go through EmailDAL.LogQueueSMS, while users go through the
                // company-level queue procedure; both receive the same 18 parameters.
                if (memberType.Trim().ToLower() == "member" | memberType.Trim().ToLower() == "enquiry" | memberType.Trim().ToLower() == "trial")
                {
                    dt = VelneVik.EmailDAL.LogQueueSMS(param);
                }
                else
                {
                    dt = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "QueueOTPForSendingSMS_OTP_CompanyLevel"
                                                            , param).Tables[0];
                }


            }
            catch (Exception ex)
            {
                // A logging failure sends an alert mail, and then the result table is read as
                // usual.
                SendMail(ex.Message.ToString()); 
            }
            return Convert.ToInt32(dt.Rows[0][0]);
          


        }

        /// <summary>
        /// Sends the OTP email through the tenant's or company's email settings and returns the
        /// sender's job id. The result is 0 when there is no settings row, when the active provider
        /// is not 'alderix', or when an exception was logged.
        /// </summary>
        public int SendMail(string Emailid,string _MessageContent)
        {
            int jobid = 0;
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[1];
                // A Tenantid of 0 is treated as company level; the user email path sets it so, and
                // SendMail then uses Companyid.
                if (Tenantid != 0)
                {
                    param[0] = new MySqlParameter("@tenantid", Tenantid);
                    dt = OTP.SmsTemplateBLL.emailSettings_getbyTenantId(param);
                }
                else
                {
                    param[0] = new MySqlParameter("@companyid", Companyid);
                    dt = OTP.SmsTemplateBLL.emailSettings_getbyCompanyId(param);
                }



                string Msgbody = _MessageContent;


                if (dt.Rows.Count > 0)
                {

                    // Only the 'alderix' provider name, compared in lowercase, leads to a send;
                    // the sender address, name, account, password and setting id come from the
                    // settings row.
                    if (Convert.ToString(dt.Rows[0]["bese_activeProvider"]).ToLower() == "alderix")
                    {
                        SendEmail_Mandrill objsendemail = new SendEmail_Mandrill();
                        objsendemail.session = Session;
                        objsendemail.To_EmailID = Emailid;
                        objsendemail.Body = Msgbody;
                        // Subject, SubTemplateId and LanguageID were written by
                        // SetMessageWithotphexcode earlier in the same send, so calling this
                        // method on its own forwards whatever values they last held.
                        objsendemail.Subject = Subject;
                        objsendemail.Tenantid = Tenantid;
                        objsendemail.Companyid = Companyid;
                        objsendemail.From_EmailID = Convert.ToString(dt.Rows[0]["bese_userid"]);
                        objsendemail.From_Name = Convert.ToString(dt.Rows[0]["bese_fromname"]);
                        objsendemail.SubAccount = Convert.ToString(dt.Rows[0]["bese_fromId"]);
                        objsendemail.TemplateId = TemplateId;
                        objsendemail.SubTemplateId = SubTemplateId;
                        objsendemail.LanguageID = LanguageID;
                        objsendemail.pagename = pagename;
                        objsendemail.Password = Convert.ToString(dt.Rows[0]["bese_password"]);
                        objsendemail.settingId = Convert.ToInt32(dt.Rows[0]["bese_settingid"]);
                        objsendemail.MemberId = MemberId;
                        objsendemail.Attachment = Attachment;
                        // Any IsMember value other than 'user', including null, is passed as a
                        // member.
                        objsendemail.IsMember = Convert.ToString(IsMember) == "user" ? false:true;
                        jobid = objsendemail.otp_SendEmail();
                    }

                }
            }
            catch (Exception ex)
            {
                MySqlParameter[] param = { new MySqlParameter("@ErrorExeption", ex.ToString()),
                                       new MySqlParameter("@ErrorURL", ""),
                                       new MySqlParameter("@ErrorDate", DateTime.Now),
                                       new MySqlParameter("@TenantId", Tenantid),
                                       new MySqlParameter("@Utility", "EmailsendmailOTP"),
                                       new MySqlParameter("@TenantIdName",""),
                                       new MySqlParameter("@CreatedBy",""),
                                       new MySqlParameter("@CreatedByName",""),
                                       new MySqlParameter("@CompanyId",""),
                                       new MySqlParameter("@CompanyName",""),
                                       new MySqlParameter("@CenterDate",""),
                                       new MySqlParameter("@DataDetails","")};

                Int32 recId = DenormalizedData_ThreadSQL.ErrorLog_Insert(param);
            }

            return jobid;
        }
        /// <summary>
        /// Checks the message, otp_for, page name and Session user id in that order and stops at
        /// the first failure. It throws an Exception with the collected text rather than returning
        /// false, so callers effectively get either true or an exception.
        /// </summary>
        public bool Validate(string otp_message, string otp_for, string otp_pagename, string otp_hexcode, bool otp_status, int otp_createdby, string otp_createdbyname, DateTime otp_createddate)
        {

            bool flag = true;
            StringBuilder errormessage = new StringBuilder();
            try
            {
                if (string.IsNullOrEmpty(otp_message))
                {
                    flag = false;
                    errormessage.Append("<br>Message Cannot be blank");
                }
                else if (string.IsNullOrEmpty(otp_for))
                {
                    flag = false;
                    errormessage.Append("<br>otp_for Cannot be blank");
                }
                else if (!otp_for.ToLower().Contains("sms") && !otp_for.ToLower().Contains("email"))
                {
                    flag = false;
                    errormessage.Append("<br>otp_for is invalid");
                }
                else if (string.IsNullOrEmpty(otp_pagename))
                {
                    flag = false;
                    errormessage.Append("<br>Pagename Cannot be blank");
                }
                else if (string.IsNullOrEmpty(Convert.ToString(Session["UserID"])) || Convert.ToString(Session["UserID"]) == "0")
                {
                    // An empty or '0' UserID is allowed only for pagename 'online_web_page'.
                    // Session must be non-null here, or the lookup throws.
                    if (otp_pagename == "online_web_page")
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                        errormessage.Append("User id Cannot be blank or 0");
                    }

                }
                if (errormessage.Length > 0 || flag == false)
                {
                    // The message starts with '<br>' for the first four checks but not for the
                    // user id check.
                    throw new Exception(errormessage.ToString());
                }
               

            }
            catch (Exception)
            {
                flag = false;
                // The rethrow keeps the original exception and its stack trace for the caller's
                // catch and error log.
                throw ;
            }
            return flag;
        }
        /// <summary>
        /// Inserts a member OTP history row through EmailDAL.InsertOTPLog and returns its result.
        /// The caller expects the row to carry otp_id and the member's meco_MobileNo or
        /// meco_Emailaddress. Exceptions are rethrown to the calling send method.
        /// </summary>
        public DataTable SetHistoryLog(string otp_message, string otp_for, string otp_pagename, string otp_hexcode, bool otp_status, int otp_createdby, string otp_createdbyname, DateTime otp_createddate)
        {
            DataTable dt = new DataTable();
            // The transaction is committed after a successful insert and always disposed in
            // finally; when the insert throws, it is disposed without a commit.
            MySqlTransaction tran = DataProvider.GetTransaction();
            try
            {
                MySqlParameter[] parameters = new MySqlParameter[11];
                parameters[0] = new MySqlParameter("@otp_message", otp_message);
                parameters[1] = new MySqlParameter("@otp_for", otp_for);
                parameters[2] = new MySqlParameter("@otp_pagename", otp_pagename);
                parameters[3] = new MySqlParameter("@otp_hexcode", otp_hexcode);
                parameters[4] = new MySqlParameter("@otp_status", otp_status);
                parameters[5] = new MySqlParameter("@otp_createdby", otp_createdby);
                parameters[6] = new MySqlParameter("@otp_createdbyname", otp_createdbyname);
                parameters[7] = new MySqlParameter("@otp_createddate", otp_createddate);
                parameters[8] = new MySqlParameter("@MemberID", MemberId);
                parameters[9] = new MySqlParameter("@Tenantid", Tenantid);
                // Stores the first attachment path; a null or empty array stores an empty string.
                parameters[10] = new MySqlParameter("@otp_FilePath", Attachment == null ? "" : Attachment.Count() > 0 ? Attachment[0] : "");
                dt = EmailDAL.InsertOTPLog(parameters);
                tran.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
           }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
            return dt;
        }
        public DataTable SetHistoryUserLog(string otp_message, string otp_for, string otp_pagename, string otp_hexcode, bool otp_status, int otp_createdby, string otp_createdbyname, DateTime otp_createddate)
        {
            DataTable dt = new DataTable();
            MySqlTransaction tran = DataProvider.GetTransaction();
            try
            {
                MySqlParameter[] parameters = new MySqlParameter[11];
                parameters[0] = new MySqlParameter("p_otp_message", otp_message);
                parameters[1] = new MySqlParameter("p_otp_for", otp_for);
                parameters[2] = new MySqlParameter("p_otp_pagename", otp_pagename);
                parameters[3] = new MySqlParameter("p_otp_hexcode", otp_hexcode);
                parameters[4] = new MySqlParameter("p_otp_status", otp_status);
                parameters[5] = new MySqlParameter("p_otp_createdby", otp_createdby);
                parameters[6] = new MySqlParameter("p_otp_createdbyname", otp_createdbyname);
                parameters[7] = new MySqlParameter("p_otp_createddate", otp_createddate);
                parameters[8] = new MySqlParameter("p_userid", MemberId);
                parameters[9] = new MySqlParameter("p_Tenantid", Tenantid);
                parameters[10] = new MySqlParameter("p_otp_FilePath", Attachment == null ? "" : Attachment.Count() > 0 ? Attachment[0] : "");
                dt = EmailDAL.InsertOTPUserLog(parameters);
                tran.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
            return dt;
        }

        /// <summary>
        /// Builds a numeric code of maxSize characters from cryptographically random non-zero
        /// bytes. Each byte b selects "1234567890"[b % 10], so byte 47 gives '8' and byte 200 gives
        /// '1'. If generation throws, 'error' is appended to whatever was built.
        /// </summary>
        public string GetUniqueKey(int maxSize)
        {
            StringBuilder builder = new StringBuilder(maxSize);
            try
            {
                char[] chars = new char[62];
                chars = "1234567890".ToCharArray();
                byte[] data = new byte[1];
                RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider();
                crypto.GetNonZeroBytes(data);
                data = new byte[maxSize];
                crypto.GetNonZeroBytes(data);


                foreach (byte b in data)
                {
                    builder.Append(chars[b % (chars.Length)]);
                }
            }
            catch (Exception)
            {
                builder.Append("error");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns true exactly when the tenant-level OTP skip-settings lookup for GroupName
        /// returns at least one row. Any exception yields false.
        /// </summary>
        public static bool HasOTPrights(int TenantID, string GroupName, string Functionname)
        {

            bool OTPflag = false;
            try
            {
                MySqlParameter[] param = { new MySqlParameter("@otp_tenantid", TenantID),
                                                    new MySqlParameter("@otp_setting_groupname", GroupName)
                                         };

                DataTable dt = MemberCommonBLL.CheckOTPskipsettings(param);

                if (dt.Rows.Count > 0)
                {
                    OTPflag = true;
                 
                }
            }
            catch (Exception ex)
            {

            }

            return OTPflag;
        }
        /// <summary>
        /// Same lookup and result rule as the three-argument overload, for callers without a
        /// function name.
        /// </summary>
        public static bool HasOTPrights(int TenantID, string GroupName)
        {

            bool OTPflag = false;
            try
            {
                MySqlParameter[] param = { new MySqlParameter("@otp_tenantid", TenantID),
                                                    new MySqlParameter("@otp_setting_groupname", GroupName)
                                         };

                DataTable dt = MemberCommonBLL.CheckOTPskipsettings(param);

                if (dt.Rows.Count > 0)
                {
                    OTPflag = true;

                }
            }
            catch (Exception ex)
            {

            }

            return OTPflag;
        }


        /// <summary>
        /// Company-level version: true exactly when the skip-settings lookup for CompanyID and
        /// GroupName returns a row, and false on any exception.
        /// </summary>
        public static bool HasOTPrights_CompanyLevel(int CompanyID, string GroupName, string Functionname)
        {

            bool OTPflag = false;
            try
            {
                MySqlParameter[] param = { new MySqlParameter("@otp_companyid", CompanyID),
                                         new MySqlParameter("@otp_setting_groupname", GroupName)
                                         };

                DataTable dt = MemberCommonBLL.CheckOTPskipsettings_CompanyLevel(param);

                if (dt.Rows.Count > 0)
                {
                    OTPflag = true;
                   
                }
            }
            catch (Exception ex)
            {

            }

            return OTPflag;
        }
        /// <summary>
        /// Maps a member type and OTP type to the group name used by the skip settings and by
        /// GetNonEditableTemplateID. Both inputs are trimmed and lowercased; for example, ('Trial',
        /// 'SMS') gives 'mobileverificationfortrial'. Any other combination gives an empty string.
        /// </summary>
        public static string GetOTPGroupName(string MemberType, string OtpType)
        {

            string GroupName = string.Empty;
            switch (MemberType.ToLower().Trim())
            {
                case "member":
                    if (OtpType.ToLower().Trim() == "sms")
                    {
                        GroupName = "mobileverificationformember";
                    }
                    else if (OtpType.ToLower().Trim() == "email")
                    {
                        GroupName = "emailidverificationformember";
                    }
                    break;

                case "enquiry":
                    if (OtpType.ToLower().Trim() == "sms")
                    {
                        GroupName = "mobileverificationforenquiry";
                    }
                    else if (OtpType.ToLower().Trim() == "email")
                    {
                        GroupName = "emailidverificationforenquiry";
                    }
                    break;
                case "trial":
                    if (OtpType.ToLower().Trim() == "sms")
                    {
                        GroupName = "mobileverificationfortrial";
                    }
                    else if (OtpType.ToLower().Trim() == "email")
                    {
                        GroupName = "emailidverificationfortrial";
                    }
                    break;
            }
            return GroupName;

        }

        /// <summary>
        /// Reads the tenant's 'otp' template-access option. It is true only when OptionValue is
        /// 'yes' after trimming and lowercasing, and with no row the default 'No' makes it false.
        /// </summary>
        public static bool GetSMSEMailGlobalSetting(int TenantID)
        {

            string validvalue = "No";
            DataTable dt = Company.FunGetMembershipTemplateAccess(TenantID, "otp");
            if (dt.Rows.Count > 0)
            {

                validvalue = Convert.ToString(dt.Rows[0]["OptionValue"]);

            }




            return validvalue.Trim().ToLower() == "yes" ? true : false;
        }
        /// <summary>
        /// Company-level form of the same check: true only when the company's 'otp' option value is
        /// 'yes'.
        /// </summary>
        public static bool GetSMSEMailGlobalSetting_CompanyLevel(int CompanyID)
        {

            string validvalue = "No";
            DataTable dt = Company.FunGetMembershipTemplateAccess_CompanyLevel(CompanyID, "otp");
            if (dt.Rows.Count > 0)
                validvalue = Convert.ToString(dt.Rows[0]["OptionValue"]);

            return validvalue.Trim().ToLower() == "yes" ? true : false;
        }
        /// <summary>
        /// Removes control characters 0x00 to 0x1F, backslash, non-breaking space and an optional
        /// extra character c. Each of these is first turned into '*' and then every '*' is deleted,
        /// so asterisks already in the input are removed too; for example, 'a\tb*' becomes 'ab'.
        /// Passing ' ' for c adds nothing.
        /// </summary>
        public static string TrimNonAscii(string value, char c = ' ')
        {
            //http://www.ascii-code.com 
            //the ASCII table 
            var nonAsciiChars = new List<char> { '\0', '\x01', '\x02', '\x03', '\x04', '\x05', '\x06', '\x07',
    '\x08', '\x09', '\x0A', '\x0B', '\x0C', '\x0D', '\x0E', '\x0F', '\x10', '\x11', '\x12', '\x13', '\x14', '\x15',
        '\x16', '\x17', '\x18', '\x19', '\x1A', '\x1B', '\x1C', '\x1D', '\x1E', '\x1F', '\\', '\xA0'};
            if (c != ' ')
            {
                nonAsciiChars.Add(c);
            }
            foreach (char ch in nonAsciiChars)
            {
                value = value.Replace(ch, '*');
            }
            value = value.Replace("*", String.Empty);
            return value;
        }


        public static bool IsValidEmail(ref string email)
        {
            try
            {
                email = TrimNonAscii(email).Trim();
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Keeps only digits; for example, '+91 (98) 765-43210' becomes '919876543210'.
        /// </summary>
        public static string CleanPhone(string phone)
        {
            return System.Text.RegularExpressions.Regex.Replace(phone, @"[^\d]", string.Empty);
        }

        /// <summary>
        /// Returns the 27 SMS placeholder names, each mapped to itself.
        /// </summary>
        public Dictionary<string, string> dicsmsvariable()
        {
            Dictionary<string, string> Resultdic = new Dictionary<string, string>();
            Resultdic.Add("FIRSTNAME", "FIRSTNAME");
            Resultdic.Add("LASTNAME", "LASTNAME");
            Resultdic.Add("MIDDLENAME", "MIDDLENAME");
            Resultdic.Add("MEMBERID", "MEMBERID");
            Resultdic.Add("EXPIRYDATE", "EXPIRYDATE");
            Resultdic.Add("ACTIVATIONDATE", "ACTIVATIONDATE");
            Resultdic.Add("TRIALSTARTDATE", "TRIALSTARTDATE");
            Resultdic.Add("TRIALSESSIONDATE", "TRIALSESSIONDATE");
            Resultdic.Add("TODAYDATE", "TODAYDATE");
            Resultdic.Add("FREEZESTARTDATE", "FREEZESTARTDATE");
            Resultdic.Add("FREEZEENDDATE", "FREEZEENDDATE");
            Resultdic.Add("PRODUCTTYPENAME", "PRODUCTTYPENAME");
            Resultdic.Add("COCONTACTNO", "COCONTACTNO");
            Resultdic.Add("LOC", "LOC");
            Resultdic.Add("COFNAME", "COFNAME");
            Resultdic.Add("COLNAME", "COLNAME");
            Resultdic.Add("PW", "PW");
            Resultdic.Add("BALANCE", "BALANCE");
            Resultdic.Add("RECEIPTDATE", "RECEIPTDATE");
            Resultdic.Add("APPTWITH", "APPTWITH");
            Resultdic.Add("APPTSOURCE", "APPTSOURCE");
            Resultdic.Add("PURPOSENAME", "PURPOSENAME");
            Resultdic.Add("CENTERNAME", "CENTERNAME");
            Resultdic.Add("APPOINTMENTSTATUS", "APPOINTMENTSTATUS");
            Resultdic.Add("ENDTIME", "ENDTIME");
            Resultdic.Add("STARTTIME", "STARTTIME");
            Resultdic.Add("STARTDATE", "STARTDATE");
            return Resultdic;
        }

        /// <summary>
        /// Passes the tenant id, otp id and code to the API-layer OTP check and returns its table
        /// unchanged.
        /// </summary>
        public static DataTable verifyOTP(int tenantid,int otpid,string otphexcode)
        {
            MySqlParameter[] param = { new MySqlParameter("@tenantid", tenantid),
                                      new MySqlParameter("@otpid", otpid),
                                      new MySqlParameter("@otphexcode",otphexcode)
                                     };

            return AldeRix.VelneVik.Api.OTP.verifyOTP(param);
            
        }


        /// <summary>
        /// Same provider-data lookup as getOtpData_ByOtpId but filtered by a real mobile number,
        /// and the raw table is returned without renaming or status columns.
        /// </summary>
        public static DataTable getOtpCode_ByOtpIdMobileNo(int otpid, string mobileno)
        {
            return VelneVik.OTP.MobileAPi_OTP.SMSProvider_getall_forTenant(new MySqlParameter[] { 
                                             new MySqlParameter("@otpid",otpid),
                                             new MySqlParameter("@mobileno",mobileno)
                                             });
        }
    }
}
