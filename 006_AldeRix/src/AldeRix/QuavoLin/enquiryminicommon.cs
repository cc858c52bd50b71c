/*
 * Builds HTML option markup for dropdowns from lookup tables: masters, services, nationality,
 * country, state and city. An entry is marked selected when it matches the caller's value, and a
 * ref flag is raised once a real choice is preselected. It also sends email and SMS one-time codes
 * for a member. It loads the member record, gates each channel on company-level settings,
 * delegates to SMSotp and Emailotp, and returns a hand-built JSON string. The photo path runs
 * SavePhoto, then UploadPhoto, then CreateThumbnail, which leaves only a padded thumbnail on disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using System.IO;
using MySql.Data.MySqlClient;
using System.Drawing;
using AldeRix.VelneVik;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Mixes static option-list builders with instance methods for the OTP and photo work, so the
    /// OTP and photo members need an instance.
    /// </summary>
    public class enquiryminicommon
    {
        /// <summary>
        /// Emits one option per row, using prm_value as the value and prm_text as the label. Value
        /// may hold several comma-separated selections, compared trimmed and case-insensitively.
        /// For example, value "sms, Email" against MarketingPref rows selects sms and email but not
        /// phone. Value must not be null, because Split is called on it directly.
        /// </summary>
        public static string PopulateMasters(bool IsSelectRequired, DataTable dt, string value, ref bool disabled, string virtualurl)
        {
            bool isExists = false;
            // StringSplitOptions.None keeps empty entries, so "a,,b" yields an empty entry that
            // can only match a row whose prm_value is empty.
            string[] values = value.Split(new[] { "," }, StringSplitOptions.None);

            StringBuilder sbuf = new StringBuilder("");

            if (IsSelectRequired)
            {
                // With no virtual path the placeholder text is the literal "Select". Otherwise it
                // is read from the local resource file of the page at that path.
                if (string.IsNullOrEmpty(virtualurl))
                {
                    sbuf = sbuf.Append("<option value='0'>Select</option>");
                }
                else
                {
                    sbuf = sbuf.Append("<option value='0'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "Select")) + "</option>");
                }
            }

            // An empty table yields only the placeholder, or an empty string when IsSelectRequired
            // is false.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    isExists = false;
                    // The value attribute is opened here and left unclosed; exactly one of the two
                    // later branches closes it, either with the selected marker or with a plain
                    // "'>".
                    sbuf = sbuf.Append("<option value='");
                    sbuf = sbuf.Append(dt.Rows[i]["prm_value"]);
                    if (values.Length > 0)
                    {
                        for (int ctr = 0; ctr < values.Length; ctr++)
                        {
                            // Only the caller's entry is trimmed; the row value is lower-cased but
                            // not trimmed, so a row value with surrounding spaces never matches.
                            if (Convert.ToString(values[ctr].Trim().ToLower()) == Convert.ToString(dt.Rows[i]["prm_value"]).ToLower())
                            {
                                // The flag is only ever raised here, never cleared, so an earlier
                                // true from the caller survives. The check uses the whole value,
                                // so value "0" matching a row "0" selects that row without
                                // disabling, while "0,5" still disables.
                                if (!disabled)
                                {
                                    if (value != "0" && value != "-1")
                                        disabled = true;
                                }
                                sbuf = sbuf.Append("' selected=selected>");
                                isExists = true;
                                // Stops at the first matching entry; duplicate entries in value
                                // cannot emit the selected marker twice.
                                break;
                            }
                        }
                    }
                    if (!isExists)
                    {
                        sbuf = sbuf.Append("'>");
                    }
                    sbuf = sbuf.Append(dt.Rows[i]["prm_text"]);
                    sbuf = sbuf.Append("</option>");
                }
            }
            return (sbuf.ToString());
        }
        /// <summary>
        /// Works like PopulateMasters, but rows come from the tenant's services list and prty_name
        /// serves as both value and label. No placeholder option is added, so an empty table yields
        /// an empty string.
        /// </summary>
        public static string ServiceIntrestedIn(string tenantid, string value, ref bool disabled)
        {
            bool isExists = false;
            string[] values = value.Split(new[] { "," }, StringSplitOptions.None);
            DataTable dt;

            StringBuilder sbuf = new StringBuilder("");
            dt = global::NORROFEN.MemberCommonDAL.ServicesInterestedIn_GetAll(tenantid);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                isExists = false;
                sbuf = sbuf.Append("<option value='");
                sbuf = sbuf.Append(dt.Rows[i]["prty_name"]);
                if (values.Length > 0)
                {
                    for (int ctr = 0; ctr < values.Length; ctr++)
                    {
                        if (Convert.ToString(values[ctr].Trim().ToLower()) == Convert.ToString(dt.Rows[i]["prty_name"]).ToLower())
                        {
                            if (!disabled)
                            {
                                if (value != "0" && value != "-1")
                                    disabled = true;
                            }
                            sbuf = sbuf.Append("' selected=selected>");
                            isExists = true;
                            break;
                        }
                    }
                }
                if (!isExists)
                {
                    sbuf = sbuf.Append("'>");
                }
                sbuf = sbuf.Append(dt.Rows[i]["prty_name"]);
                sbuf = sbuf.Append("</option>");
            }

            return (sbuf.ToString());
        }

        /// <summary>
        /// Builds an in-memory table with the same prm_text and prm_value columns that
        /// PopulateMasters reads. The three fixed rows can therefore feed that method, with
        /// lower-case values and capitalised labels.
        /// </summary>
        public static DataTable MarketingPref()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("prm_text");
            dt.Columns.Add("prm_value");

            DataRow dr1 = dt.NewRow();
            dr1["prm_text"] = "SMS"; dr1["prm_value"] = "sms";
            dt.Rows.Add(dr1);

            DataRow dr2 = dt.NewRow();
            dr2["prm_text"] = "Email"; dr2["prm_value"] = "email";
            dt.Rows.Add(dr2);

            DataRow dr3 = dt.NewRow();
            dr3["prm_text"] = "Phone"; dr3["prm_value"] = "phone";
            dt.Rows.Add(dr3);
            return dt;
        }

        private static string EscapeJson(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Matches a single value exactly and case-sensitively, with no comma splitting, against
        /// the nationality text. That text is both the option value and the label, and a Select
        /// placeholder with value 0 always comes first.
        /// </summary>
        private static string fillNationality(string value, ref bool disabled, string virtualurl)
        {
            DataTable dt;


            StringBuilder sbuf = new StringBuilder("");

            if (string.IsNullOrEmpty(virtualurl))
            {
                sbuf = sbuf.Append("<option value='0'>Select</option>");
            }
            else
            {
                sbuf = sbuf.Append("<option value='0'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "Select")) + "</option>");
            }

            dt = MemberCommonDAL.nationality_getAll();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sbuf = sbuf.Append("<option value='");
                sbuf = sbuf.Append(dt.Rows[i]["coma_nationality"]);
                // Only the first exact match is needed, but the loop does not break, so a
                // duplicated nationality row would be marked selected each time.
                if (Convert.ToString(dt.Rows[i]["coma_nationality"]) == value)
                {
                    if (!disabled)
                    {
                        if (value != "0" && value != "-1")
                            disabled = true;
                    }
                    sbuf = sbuf.Append("' selected= selected>");
                }
                else
                {
                    sbuf = sbuf.Append("'>");
                }
                sbuf = sbuf.Append(dt.Rows[i]["coma_nationality"]);
                sbuf = sbuf.Append("</option>");
            }

            return (sbuf.ToString());
        }

        /// <summary>
        /// Chooses channels from the stored record: email is tried only if the member has an
        /// address and SMS only if a mobile number is stored. Both channels also need the
        /// company-level switch and a per-channel rights check. Without a member row it returns
        /// defaults, for example
        /// {"success":"false","emailotp":"0","smsotp":"0","errormessage":"","memberid":"12"}.
        /// </summary>
        private String SendTwoFactorEmailAndSMS(Int32 memberid, Int32 TenantID)
        {

            DataTable dt = new DataTable();
            Boolean Emailexist = false;
            Boolean SMSexist = false;
            Dictionary<string, string> response = new Dictionary<string, string>();
            response.Add("success", "false");
            response.Add("emailotp", "0");
            response.Add("smsotp", "0");
            response.Add("memberid", Convert.ToString(memberid));
            response.Add("errormessage", "");
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] spparams = { 
                new MySqlParameter("@meco_commonid", memberid),
                new MySqlParameter("@meco_tenantid", TenantID)
            };
                // Runs the stored procedure and uses the first result set; row 0 is treated as the
                // member, and any further rows are ignored.
                dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Gym_MemberCommon_Get_Data", spparams).Tables[0];

                // Convert.ToString turns DBNull into an empty string, so a NULL email or mobile
                // column counts as missing just like an empty one.
                Emailexist = dt.Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["meco_Emailaddress"]));
                SMSexist = dt.Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["meco_MobileNo"]));

                if (dt.Rows.Count > 0)
                {
                    String respMobile = String.Empty;
                    String respEmail = String.Empty;
                    String Name = Convert.ToString(dt.Rows[0]["meco_Firstname"]) + " " + Convert.ToString(dt.Rows[0]["meco_Lastname"]);
                    try
                    {
                        // When the company-level switch is off, neither channel runs and success
                        // stays "false". The errormessage field is still filled, with empty texts
                        // for both channels.
                        if (global::QuavoLin.TwoFactorVerification.GetSMSEMailGlobalSetting_CompanyLevel(Convert.ToInt32(TenantID)))
                        {
                            if (Emailexist)
                            {
                                // The rights lookup uses a group name derived from the member's
                                // meco_Type plus the channel word, and the same group name also
                                // picks the template id passed on.
                                if (global::QuavoLin.TwoFactorVerification.HasOTPrights_CompanyLevel(Convert.ToInt32(TenantID), global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "email"), "otp_setting_priority"))
                                {
                                    // Emailotp catches its own exceptions and returns 0, putting
                                    // the exception text into respEmail, so a send failure does
                                    // not reach the catch below.
                                    response["emailotp"] = Convert.ToString(Emailotp(memberid, "campaign assigning", Convert.ToInt32(dt.Rows[0]["meco_clientlanguage"]),
                                        "Verify EmailAddress", global::QuavoLin.TwoFactorVerification.GetNonEditableTemplateID(global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "email")), TenantID, Convert.ToString(dt.Rows[0]["meco_Emailaddress"]),
                                        Name, Convert.ToString(dt.Rows[0]["meco_MobileNo"]), ref respEmail));
                                    // Success is set once the rights check passes, whatever
                                    // Emailotp returned, so "true" means a channel was attempted;
                                    // a zero emailotp with a non-empty email text shows that
                                    // attempt failed.
                                    response["success"] = "true";
                                }
                            }
                            if (SMSexist)
                            {
                                if (global::QuavoLin.TwoFactorVerification.HasOTPrights_CompanyLevel(TenantID, global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "sms"), "otp_setting_priority"))
                                {
                                    response["smsotp"] = Convert.ToString(SMSotp(memberid, "campaign assigning", Convert.ToInt32(dt.Rows[0]["meco_clientlanguage"]),
                                        "Verify Mobile no", global::QuavoLin.TwoFactorVerification.GetNonEditableTemplateID(global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "sms")), TenantID, Convert.ToString(dt.Rows[0]["meco_Emailaddress"]),
                                        Name, Convert.ToString(dt.Rows[0]["meco_MobileNo"]), ref respMobile));
                                    response["success"] = "true";
                                }
                            }
                        }
                        // The per-channel error texts are wrapped as an escaped JSON object,
                        // because this whole string is embedded as one string value in the outer
                        // JSON below. The texts themselves are escaped for both levels.
                        response["errormessage"] = "{\\\"email\\\":\\\"" + EscapeJson(EscapeJson(respEmail)) + "\\\",\\\"sms\\\":\\\"" + EscapeJson(EscapeJson(respMobile)) + "\\\"}";
                    }
                    catch (Exception Ex)
                    {
                        // Exceptions from the settings or rights lookups land here. They are
                        // logged with only the exception text, the time and a utility label; every
                        // other field is an empty string. They are not rethrown, so errormessage
                        // stays empty and any success already set is kept.
                        MySql.Data.MySqlClient.MySqlParameter[] spErrorParams = { new MySqlParameter("@ErrorExeption", Ex.ToString()), new MySqlParameter("@ErrorURL", ""),
                                                                                    new MySqlParameter("@ErrorDate",DateTime.Now),new MySqlParameter("@TenantId", ""),
                                                                                    new MySqlParameter("@Utility", "SMS Email OTP campaign assigning"), new MySqlParameter("@TenantIdName", ""),
                                                                                    new MySqlParameter("@CreatedBy", ""), new MySqlParameter("@CreatedByName", ""),
                                                                                    new MySqlParameter("@CompanyId", ""), new MySqlParameter("@CompanyName", ""),
                                                                                    new MySqlParameter("@CenterDate", ""), new MySqlParameter("@DataDetails", "") 
                                                                                 };
                        Int32 ret = global::FFDataLayer.DenormalizedData_ThreadSQL.ErrorLog_Insert(spErrorParams);
                    }
                }
            }
            catch (Exception)
            {
                // Failures of the member lookup itself, outside the inner try, are rethrown
                // unchanged to the caller.
                throw;
            }

            // Built by concatenation rather than a serializer. The success, emailotp, smsotp and
            // memberid values are plain flags or numbers needing no escaping, and errormessage
            // arrives already escaped for embedding.
            return "{\"success\":\"" + Convert.ToString(response["success"]) + "\",\"emailotp\":\"" + Convert.ToString(response["emailotp"]) + "\",\"smsotp\":\"" +
                               Convert.ToString(response["smsotp"]) + "\",\"errormessage\":\"" + Convert.ToString(response["errormessage"]) + "\",\"memberid\":\"" + Convert.ToString(memberid) + "\"}";
        }

        /// <summary>
        /// Same flow as the other overload, except the caller chooses channels through EmailStatus
        /// and SMSStatus instead of the stored address or number deciding. An empty address or
        /// number is still skipped inside Emailotp or SMSotp, which then return 0.
        /// </summary>
        private String SendTwoFactorEmailAndSMS(Int32 memberid, Int32 TenantID, Boolean EmailStatus, Boolean SMSStatus)
        {

            DataTable dt = new DataTable();
            Dictionary<string, string> response = new Dictionary<string, string>();
            response.Add("success", "false");
            response.Add("emailotp", "0");
            response.Add("smsotp", "0");
            response.Add("memberid", Convert.ToString(memberid));
            response.Add("errormessage", "");
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] spparams = { 
                new MySqlParameter("@meco_commonid", memberid),
                new MySqlParameter("@meco_tenantid", TenantID)
            };
                dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Gym_MemberCommon_Get_Data", spparams).Tables[0];

                if (dt.Rows.Count > 0)
                {
                    String respMobile = String.Empty;
                    String respEmail = String.Empty;
                    String Name = Convert.ToString(dt.Rows[0]["meco_Firstname"]) + " " + Convert.ToString(dt.Rows[0]["meco_Lastname"]);
                    try
                    {
                        if (global::QuavoLin.TwoFactorVerification.GetSMSEMailGlobalSetting_CompanyLevel(Convert.ToInt32(TenantID)))
                        {
                            if (EmailStatus)
                            {
                                if (global::QuavoLin.TwoFactorVerification.HasOTPrights_CompanyLevel(Convert.ToInt32(TenantID), global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "email"), "otp_setting_priority"))
                                {
                                    // The page name "update campaign assigning" is what tells
                                    // these sends apart from the other overload's "campaign
                                    // assigning" in TwoFactorVerification.
                                    response["emailotp"] = Convert.ToString(Emailotp(memberid, "update campaign assigning", Convert.ToInt32(dt.Rows[0]["meco_clientlanguage"]),
                                        "Verify EmailAddress", global::QuavoLin.TwoFactorVerification.GetNonEditableTemplateID(global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "email")), TenantID, Convert.ToString(dt.Rows[0]["meco_Emailaddress"]),
                                        Name, Convert.ToString(dt.Rows[0]["meco_MobileNo"]), ref respEmail));
                                    response["success"] = "true";
                                }
                            }
                            if (SMSStatus)
                            {
                                if (global::QuavoLin.TwoFactorVerification.HasOTPrights_CompanyLevel(TenantID, global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "sms"), "otp_setting_priority"))
                                {
                                    response["smsotp"] = Convert.ToString(SMSotp(memberid, "update campaign assigning", Convert.ToInt32(dt.Rows[0]["meco_clientlanguage"]),
                                        "Verify Mobile no", global::QuavoLin.TwoFactorVerification.GetNonEditableTemplateID(global::QuavoLin.TwoFactorVerification.GetOTPGroupName(Convert.ToString(dt.Rows[0]["meco_Type"]), "sms")), TenantID, Convert.ToString(dt.Rows[0]["meco_Emailaddress"]),
                                        Name, Convert.ToString(dt.Rows[0]["meco_MobileNo"]), ref respMobile));
                                    response["success"] = "true";
                                }
                            }
                        }
                        // Example: an email text a"b becomes a\\\"b after double escaping. The
                        // outer JSON parse turns it into a\"b inside the inner object text, and
                        // parsing that object yields a"b.
                        response["errormessage"] = "{\\\"email\\\":\\\"" + EscapeJson(EscapeJson(respEmail)) + "\\\",\\\"sms\\\":\\\"" + EscapeJson(EscapeJson(respMobile)) + "\\\"}";
                    }
                    catch (Exception Ex)
                    {
                        MySql.Data.MySqlClient.MySqlParameter[] spErrorParams = { new MySqlParameter("@ErrorExeption", Ex.ToString()), new MySqlParameter("@ErrorURL", ""),
                                                                                    new MySqlParameter("@ErrorDate",DateTime.Now),new MySqlParameter("@TenantId", ""),
                                                                                    new MySqlParameter("@Utility", "SMS Email OTP campaign assigning"), new MySqlParameter("@TenantIdName", ""),
                                                                                    new MySqlParameter("@CreatedBy", ""), new MySqlParameter("@CreatedByName", ""),
                                                                                    new MySqlParameter("@CompanyId", ""), new MySqlParameter("@CompanyName", ""),
                                                                                    new MySqlParameter("@CenterDate", ""), new MySqlParameter("@DataDetails", "") 
                                                                                 };
                        Int32 ret = global::FFDataLayer.DenormalizedData_ThreadSQL.ErrorLog_Insert(spErrorParams);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return "{\"success\":\"" + Convert.ToString(response["success"]) + "\",\"emailotp\":\"" + Convert.ToString(response["emailotp"]) + "\",\"smsotp\":\"" +
                               Convert.ToString(response["smsotp"]) + "\",\"errormessage\":\"" + Convert.ToString(response["errormessage"]) + "\",\"memberid\":\"" + Convert.ToString(memberid) + "\"}";
        }

        /// <summary>
        /// Needs HttpContext.Current and its session. The session values are copied before the try,
        /// so a missing context or session here throws to the caller instead of being reported
        /// through ErrorMessage, unlike Emailotp.
        /// </summary>
        public Int32 SMSotp(Int32 MemberID, string pagename, Int32 LanguageID, string Message, int TemplateID, int TenantID, string To_EmailID, string To_Name, string MobileNo, ref string ErrorMessage)
        {
            Dictionary<string, object> LoginInfo = new Dictionary<string, object>();
            LoginInfo.Add("UserID", HttpContext.Current.Session["UserID"]);
            LoginInfo.Add("companyId", HttpContext.Current.Session["companyId"]);
            LoginInfo.Add("TimeZone", HttpContext.Current.Session["TimeZone"]);
            LoginInfo.Add("UserName", HttpContext.Current.Session["UserName"]);

            Int32 S = 0;
            try
            {
                // An empty mobile number skips the send and returns 0 without touching
                // ErrorMessage, so the caller's text stays as it was.
                if (!string.IsNullOrEmpty(MobileNo))
                {
                    global::QuavoLin.TwoFactorVerification TV = new global::QuavoLin.TwoFactorVerification();
                    TV.Session = LoginInfo; TV.MemberId = MemberID; TV.pagename = pagename; TV.LanguageID = LanguageID;
                    TV.Body = Message; TV.TemplateId = TemplateID; TV.Tenantid = TenantID; TV.To_EmailID = To_EmailID; TV.To_Name = To_Name;
                    // Whatever sentotpsms returns is passed back unchanged; this method itself
                    // only ever supplies 0, on skip or on exception.
                    S = TV.sentotpsms(MobileNo);
                }
            }
            catch (Exception Ex)
            {
                S = 0;
                ErrorMessage = Ex.ToString();
            }
            return S;
        }

        /// <summary>
        /// Mirrors SMSotp, keyed on To_EmailID instead of the mobile number. The session copy sits
        /// inside the try, so a missing context is caught and reported through ErrorMessage with a
        /// 0 result.
        /// </summary>
        public Int32 Emailotp(Int32 MemberID, string pagename, Int32 LanguageID, string Message, int TemplateID, int TenantID, string To_EmailID, string To_Name, string MobileNo, ref string ErrorMessage)
        {
            Int32 s = 0;

            try
            {
                if (!string.IsNullOrEmpty(To_EmailID))
                {
                    Dictionary<string, object> LoginInfo = new Dictionary<string, object>();
                    LoginInfo.Add("UserID", HttpContext.Current.Session["UserID"]);
                    LoginInfo.Add("companyId", HttpContext.Current.Session["companyId"]);
                    LoginInfo.Add("TimeZone", HttpContext.Current.Session["TimeZone"]);
                    LoginInfo.Add("UserName", HttpContext.Current.Session["UserName"]);

                    global::QuavoLin.TwoFactorVerification TV = new global::QuavoLin.TwoFactorVerification()
                    { Session = LoginInfo, MemberId = MemberID, pagename = pagename, LanguageID = LanguageID, Body = Message, TemplateId = TemplateID, Tenantid = TenantID, To_EmailID = To_EmailID, To_Name = To_Name };
                    s = TV.sentotpemail();
                }
            }
            catch (Exception Ex)
            {
                s = 0;
                ErrorMessage = Ex.ToString();
            }
            return s;

        }

        #region "Save and Upload Image Method"
        /// <summary>
        /// ImageExtension is the temporary file name; only its extension, such as ".jpg" with the
        /// dot, is stored through CampaignBLL inside the caller's transaction. A name with no
        /// extension does nothing. The file move and thumbnail below act immediately on disk and
        /// are not part of tran.
        /// </summary>
        public void SavePhoto(MySqlTransaction tran, Int32 Memberid, string ImageExtension, Int32 meco_CreatedBy, Int32 meco_tenantid, string iscrropednote)
        {
            string photoExt = Path.GetExtension(ImageExtension);
            if (photoExt != "")
            {
                long ret = CampaignBLL.SavePhoto(tran, Memberid, photoExt, Convert.ToInt32(meco_CreatedBy), Convert.ToInt32(meco_tenantid));
                if (ret > 0)
                {
                    // The stored record id becomes the file name: id 57 with ".png" gives
                    // "57.png". A non-positive result skips the upload entirely.
                    string fileName = Convert.ToString(ret) + photoExt;
                    UploadPhoto(Convert.ToString(Memberid), fileName, ImageExtension, meco_tenantid, iscrropednote);
                }
            }
        }
        /// <summary>
        /// Moves the temporary upload into Images/Member_Images/tenant/member under the new name.
        /// It then writes a thumbnail with the same name into that member's Thumbnail subfolder.
        /// Each folder level is created if missing.
        /// </summary>
        public void UploadPhoto(string MemberId, string fileName, string fileName_temp, int meco_tenantid, string iscrropednote)
        {
            string FolderPath, FolderPath_temp, FilenameWithPath, NewFileName, ThumbsFolderName;
            string StrTenantId = Convert.ToString(meco_tenantid);
            FolderPath = HttpContext.Current.Server.MapPath("~\\Images\\Member_Images");
            FolderPath = FolderPath + "\\" + StrTenantId;
            FolderPath_temp = HttpContext.Current.Server.MapPath("~\\UserImages_temp");
            if (!Directory.Exists(FolderPath))
            {
                Directory.CreateDirectory(FolderPath);
            }
            FolderPath = FolderPath + "\\" + MemberId;
            if (!Directory.Exists(FolderPath))
            {
                Directory.CreateDirectory(FolderPath);
            }

            ThumbsFolderName = FolderPath + "\\Thumbnail";
            if (!Directory.Exists(ThumbsFolderName))
            {
                Directory.CreateDirectory(ThumbsFolderName);
            }
            NewFileName = fileName;
            FilenameWithPath = FolderPath + "\\" + NewFileName;
            NewFileName = ThumbsFolderName + "\\" + NewFileName;
            // The temp root is normalised to end with exactly one separator. Without it, a sibling
            // folder such as UserImages_temp2 would pass the prefix test below.
            string TempRoot = Path.GetFullPath(FolderPath_temp).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Path.GetFullPath resolves ".." segments, so a name like "..\\x.jpg" resolves outside
            // the temp root and is rejected before any file is moved.
            FolderPath_temp = Path.GetFullPath(FolderPath_temp + "\\" + fileName_temp);
            if (!FolderPath_temp.StartsWith(TempRoot, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid temporary file name.", "fileName_temp");
            }
            // File.Move throws if a file of that name already exists in the member folder. In that
            // case the thumbnail is not produced and the temp file stays where it was.
            File.Move(FolderPath_temp, FilenameWithPath);
            CreateThumbnail(FilenameWithPath, NewFileName, iscrropednote);
        }
        /// <summary>
        /// Reads the full-size image, writes a padded thumbnail to saveFile and then deletes the
        /// full-size file, so only the thumbnail remains. The note is compared case-insensitively
        /// to "yes" and must not be null.
        /// </summary>
        public string CreateThumbnail(string filename, string saveFile, string iscrropednote)
        {
            System.Drawing.Image img = null;
            System.Drawing.Image.GetThumbnailImageAbort callBack = null;
            callBack =new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
            img = System.Drawing.Image.FromFile(filename);
            System.Drawing.Image thumb = null;
            System.Drawing.Size size;
            // A "yes" note gives a 90x90 square thumbnail; any other value gives 336x198.
            if (iscrropednote.ToLower() == "yes")
            {
                size = new System.Drawing.Size() { Width = 90, Height = 90 };
            }
            else
            {
                size = new System.Drawing.Size() { Width = 336, Height = 198 };
            }
            iscrropednote = "";
            thumb = GetPaddedAspectRatioThumbnail(img, size);
            thumb.Save(saveFile);
            thumb.Dispose();
            // The source image is disposed before the delete because Image.FromFile holds the file
            // open until disposal.
            img.Dispose();
            File.Delete(filename);
            return (saveFile);
        }

        /// <summary>
        /// Serves as the GetThumbnailImageAbort delegate target; returning false means a thumbnail
        /// request is never aborted.
        /// </summary>
        public static bool ThumbnailCallback()
        {
            return false;
        }
        /// <summary>
        /// Scales by the side that is tighter against the target so the image fits, and draws at the top-left of a
        /// blank bitmap. For example, a 1000x500 image in 336x198 uses 336/1000 = 0.336 and draws
        /// 336x168, which leaves the bottom 30 rows blank. A square image takes the height branch.
        /// </summary>
        private System.Drawing.Image GetPaddedAspectRatioThumbnail(System.Drawing.Image img, System.Drawing.Size newSize)
        {
            // The canvas is always exactly the target size; any area outside the scaled drawing is
            // left unpainted.
            System.Drawing.Bitmap newImage = new System.Drawing.Bitmap(newSize.Width, newSize.Height);
            double scalingFactor = 0;
            // Compares aspect ratios to choose the limiting side. A 500x1000 image into 90x90
            // gives 0.5, which is not above 1.0, so the factor is 90/1000 = 0.09. It draws 45x90,
            // leaving the right 45 columns unpainted.
            if (Convert.ToDouble(img.Width) / Convert.ToDouble(img.Height) > Convert.ToDouble(newSize.Width) / Convert.ToDouble(newSize.Height))
            {
                scalingFactor = Convert.ToDouble(newSize.Width) / Convert.ToDouble(img.Width);
            }
            else
            {
                scalingFactor = Convert.ToDouble(newSize.Height) / Convert.ToDouble(img.Height);
            }

            using (System.Drawing.Graphics graphicsHandle = System.Drawing.Graphics.FromImage(newImage))
            {
                graphicsHandle.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphicsHandle.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphicsHandle.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphicsHandle.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                // Convert.ToInt32 rounds to the nearest integer, with ties going to the even
                // number, so a scaled width of 167.5 becomes 168.
                graphicsHandle.DrawImage(img, 0, 0, Convert.ToInt32(img.Width * scalingFactor), Convert.ToInt32(img.Height * scalingFactor));
            }
            return newImage;
        }
        #endregion
        /// <summary>
        /// Each option carries the country id as its value and the STD code in a name attribute.
        /// The matching country's STD code is also written to CountryCode_Contact; if no row
        /// matches, that ref value is left as the caller passed it. The placeholder is always the
        /// literal "Select".
        /// </summary>
        public static string GetCountry(Int32 CountryCode, ref Int32 CountryCode_Contact)
        {
            DataTable dt;

            StringBuilder sbuf = new StringBuilder("");
            sbuf = sbuf.Append("<option value='0'>Select</option>");

            dt = MemberCommonDAL.Country_Getall();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sbuf = sbuf.Append("<option value='");
                    sbuf = sbuf.Append(dt.Rows[i]["coma_id"]);
                    if (CountryCode == Convert.ToInt32(dt.Rows[i]["coma_id"]))
                    {
                        sbuf = sbuf.Append("' selected=selected  name='");
                        sbuf = sbuf.Append(dt.Rows[i]["coma_stdCode"]);
                        sbuf = sbuf.Append("'>");
                        // Convert.ToInt32 requires the stored STD code to parse as a whole number;
                        // otherwise this throws and no markup is returned.
                        CountryCode_Contact = Convert.ToInt32(dt.Rows[i]["coma_stdCode"]);
                    }
                    else
                    {
                        sbuf = sbuf.Append("' name='");
                        sbuf = sbuf.Append(dt.Rows[i]["coma_stdCode"]);
                        sbuf = sbuf.Append("'>");
                    }
                    sbuf = sbuf.Append(dt.Rows[i]["coma_name"]);
                    sbuf = sbuf.Append("</option>");
                }
            }
            return (sbuf.ToString());
        }

        /// <summary>
        /// Filter variant with an "All" option valued -1 first and no preselection; rows carry id
        /// values and STD-code name attributes like GetCountry.
        /// </summary>
        public static string Country_GetAll(string virtualurl)
        {
            DataTable dt;

            StringBuilder sbuf = new StringBuilder("");

            if (string.IsNullOrEmpty(virtualurl))
            {
                sbuf = sbuf.Append("<option value='-1'>All</option>");
            }
            else
            {
                sbuf = sbuf.Append("<option value='-1'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "All")) + "</option>");
            }

            dt = MemberCommonDAL.Country_Getall();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sbuf = sbuf.Append("<option value='");
                    sbuf = sbuf.Append(dt.Rows[i]["coma_id"]);
                    sbuf = sbuf.Append("' name='");
                    sbuf = sbuf.Append(dt.Rows[i]["coma_stdCode"]);
                    sbuf = sbuf.Append("'>");
                    sbuf = sbuf.Append(dt.Rows[i]["coma_name"]);
                    sbuf = sbuf.Append("</option>");
                }
            }
            return (sbuf.ToString());
        }
        /// <summary>
        /// Lists states for the given country with a placeholder valued 0. It preselects the row
        /// whose code equals StateCode, so passing 0 preselects no data row.
        /// </summary>
        public static string GetState(Int32 CountryCode, Int32 StateCode, string virtualurl)
        {
            DataTable dt;

            StringBuilder sbuf = new StringBuilder("");
            if (string.IsNullOrEmpty(virtualurl))
            {
                sbuf = sbuf.Append("<option value='0'>Select</option>");
            }
            else
            {
                sbuf = sbuf.Append("<option value='0'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "Select")) + "</option>");
            }

            dt = MemberCommonDAL.State_Getall(Convert.ToInt32(CountryCode));
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sbuf = sbuf.Append("<option value='");
                    sbuf = sbuf.Append(dt.Rows[i]["stma_stateCode"]);
                    if (StateCode == Convert.ToInt32(dt.Rows[i]["stma_stateCode"]))
                    {
                        sbuf = sbuf.Append("' selected=selected>");
                    }
                    else
                    {
                        sbuf = sbuf.Append("'>");
                    }
                    sbuf = sbuf.Append(dt.Rows[i]["stma_stateName"]);
                    sbuf = sbuf.Append("</option>");
                }
            }
            return (sbuf.ToString());
        }
        /// <summary>
        /// Lists cities for the given state; the name attribute carries the city STD code and the
        /// row equal to tent_city_code is preselected.
        /// </summary>
        public static string GetCity(Int32 StateCode, Int32 tent_city_code, string virtualurl)
        {
            DataTable dt;

            StringBuilder sbuf = new StringBuilder("");
            if (string.IsNullOrEmpty(virtualurl))
            {
                sbuf = sbuf.Append("<option value='0'>Select</option>");
            }
            else
            {
                sbuf = sbuf.Append("<option value='0'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "Select")) + "</option>");
            }

            dt = MemberCommonDAL.City_GetAll(Convert.ToInt32(StateCode));
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sbuf = sbuf.Append("<option value='");
                    sbuf = sbuf.Append(dt.Rows[i]["cima_cityCode"]);
                    if (tent_city_code == Convert.ToInt32(dt.Rows[i]["cima_cityCode"]))
                    {
                        // The selected branch writes the marker and then the same name-attribute
                        // text as the other branch, so both emit the city STD code.
                        sbuf = sbuf.Append("' selected=selected ");
                        sbuf = sbuf.Append("' name='");
                        sbuf = sbuf.Append(dt.Rows[i]["cima_city_stdcode"]);
                        sbuf = sbuf.Append("'>");
                    }
                    else
                    {
                        sbuf = sbuf.Append("' name='");
                        sbuf = sbuf.Append(dt.Rows[i]["cima_city_stdcode"]);
                        sbuf = sbuf.Append("'>");
                    }
                    sbuf = sbuf.Append(dt.Rows[i]["cima_cityName"]);
                    sbuf = sbuf.Append("</option>");
                }
            }
            return (sbuf.ToString());
        }
        /// <summary>
        /// Filter variant. "All" is -1 and "Not Filled" is 0, as in the city filter below.
        /// </summary>
        public static string GetState(bool NotFilledReq, Int32 CountryCode, Int32 StateCode, string virtualurl)
        {
            DataTable dt;

            StringBuilder sbuf = new StringBuilder("");
            if (string.IsNullOrEmpty(virtualurl))
            {
                sbuf = sbuf.Append("<option value='-1'>All</option>");
            }
            else
            {
                sbuf = sbuf.Append("<option value='-1'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "All")) + "</option>");
            }

            // When requested, "Not Filled" goes directly after "All" and before any data row,
            // giving a fixed order of -1, 0, then the states.
            if (NotFilledReq)
            {
                if (string.IsNullOrEmpty(virtualurl))
                {
                    sbuf = sbuf.Append("<option value='0'>Not Filled</option>");
                }
                else
                {
                    sbuf = sbuf.Append("<option value='0'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "Not Filled")) + "</option>");
                }

            }

            dt = MemberCommonDAL.State_Getall(Convert.ToInt32(CountryCode));
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sbuf = sbuf.Append("<option value='");
                    sbuf = sbuf.Append(dt.Rows[i]["stma_stateCode"]);
                    if (StateCode == Convert.ToInt32(dt.Rows[i]["stma_stateCode"]))
                    {
                        sbuf = sbuf.Append("' selected=selected>");
                    }
                    else
                    {
                        sbuf = sbuf.Append("'>");
                    }
                    sbuf = sbuf.Append(dt.Rows[i]["stma_stateName"]);
                    sbuf = sbuf.Append("</option>");
                }
            }
            return (sbuf.ToString());
        }
        /// <summary>
        /// Filter variant of GetCity with the same -1 "All" and optional 0 "Not Filled" options
        /// ahead of the data rows. It preselects and adds name attributes exactly as GetCity does.
        /// </summary>
        public static string GetCity(bool NotFilledReq, Int32 StateCode, Int32 tent_city_code, string virtualurl)
        {
            DataTable dt;

            StringBuilder sbuf = new StringBuilder("");
            if (string.IsNullOrEmpty(virtualurl))
            {
                sbuf = sbuf.Append("<option value='-1'>All</option>");
            }
            else
            {
                sbuf = sbuf.Append("<option value='-1'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "All")) + "</option>");
            }

            if (NotFilledReq)
            {
                if (string.IsNullOrEmpty(virtualurl))
                {
                    sbuf = sbuf.Append("<option value='0'>Not Filled</option>");
                }
                else
                {
                    sbuf = sbuf.Append("<option value='0'>" + Convert.ToString(HttpContext.GetLocalResourceObject(virtualurl, "Not Filled")) + "</option>");
                }

            }
            // Rows come from the same city lookup as GetCity; an empty result leaves just the
            // "All" and optional "Not Filled" options.
            dt = MemberCommonDAL.City_GetAll(Convert.ToInt32(StateCode));
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sbuf = sbuf.Append("<option value='");
                    sbuf = sbuf.Append(dt.Rows[i]["cima_cityCode"]);
                    if (tent_city_code == Convert.ToInt32(dt.Rows[i]["cima_cityCode"]))
                    {
                        sbuf = sbuf.Append("' selected=selected ");
                        sbuf = sbuf.Append("' name='");
                        sbuf = sbuf.Append(dt.Rows[i]["cima_city_stdcode"]);
                        sbuf = sbuf.Append("'>");
                    }
                    else
                    {
                        sbuf = sbuf.Append("' name='");
                        sbuf = sbuf.Append(dt.Rows[i]["cima_city_stdcode"]);
                        sbuf = sbuf.Append("'>");
                    }
                    sbuf = sbuf.Append(dt.Rows[i]["cima_cityName"]);
                    sbuf = sbuf.Append("</option>");
                }
            }
            return (sbuf.ToString());
        }

    }

}
