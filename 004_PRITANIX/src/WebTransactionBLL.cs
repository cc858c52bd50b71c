/*
 * Sends a member a payment link for the outstanding balance on their bills, by SMS and by email,
 * and records the link in the workflow tables. SendBalancePaymentLink gathers member, tenant and
 * bill data and builds the message text with GetSMSEmailContent_balancepayment. If a pending log
 * row already matches, it resends that row's short link; otherwise it inserts a workflow request
 * and a log row inside one MySQL transaction. LogLinkSMSDetails inserts the log first because
 * GetSMSActualLink puts that log's Id into the link. The SMS and mail serial numbers are then
 * mapped onto the log row, and send or mapping failures go to Log_Error.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using AldeRix.CylaRio;
using System.Configuration;
using NORROFEN;
using System.Reflection;
using System.Web;
using PRITANIX.Core;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using System.Xml.Serialization;
using System.Web.Script.Serialization;

namespace PRITANIX
{
    /// <summary>
    /// Holds only static members and keeps no state between calls. GetSMSActualLink reads
    /// HttpContext.Current.Request and Mail_Link reads HttpContext.Current.Session, so the
    /// link-sending path must run on a web request that has session state.
    /// </summary>
    public class WebTransactionBLL
    {

        /// <summary>
        /// Resource page that Common.GetLocalResourceObject uses to localize the result messages
        /// returned by SendBalancePaymentLink.
        /// </summary>
        public const string VirtualUrl_SmsPurchase = "~/SmsPurchase.aspx";

        #region bill balance payment link
        /// <summary>
        /// Returns a JsonResult with isSuccess and message set when a link is sent, or when the
        /// member has no balance. Exceptions from the new-request path are rethrown after the
        /// transaction is rolled back. Errors from sending or from mapping the serial numbers are
        /// logged and not rethrown.
        /// </summary>
        public  static JsonResult SendBalancePaymentLink(int MemberID, int TenantID, int userID, string UserName, string pageName ,  string billid)
        {
            JsonResult ret = new JsonResult();

            // Zero means no row was created. A zero requestLogid after the transaction skips all
            // sending, and ret is then returned without this method setting it.
            int requestid = 0;
            long requestLogid = 0;
            DateTime StartDate, ExpiryDate;
            string RequestType = "",
                Status = "";
            long SMS_SrNo = 0;
            long Mail_SrNo = 0;
            System.Data.DataTable dt_member = new System.Data.DataTable();
            System.Data.DataTable dtCenter = new System.Data.DataTable();
            // ShortLink stays empty until it is read from an existing log row or filled by
            // reference in LogLinkSMSDetails.
            string ShortLink = "", MembershipName = "", MobileNo = "";
            decimal balanceamount;
            balanceamount = 0;
            int PosDecimal = 0;
            // Starts as a single comma. GetSMSEmailContent_balancepayment appends item names to it
            // by reference and then trims the commas. For example, "," plus "Gold," gives
            // ",Gold,", which becomes "Gold", and that text fills MEMBERSHIPNAME in the SMS.
            string comma = ",";
            // Collects one HTML fieldset per bill and is passed to Mail_Link, where it fills
            // MEMBERSHIPNAME in the email.
            string Email_Content = "";
            string Currency = "";
            string TenantName = "";

            //check balance
            balanceamount = PRITANIX.MemberCommonBLL.Get_MemberBalance(MemberID, TenantID);
            if (balanceamount <= 0)
            {
                ret.isSuccess = false;
                ret.message = Common.GetLocalResourceObject(VirtualUrl_SmsPurchase, "Member does not have any balance!");
                return ret;
            }


            // get validity from config
            var value = System.Configuration.ConfigurationManager.AppSettings["bitly_paylink_valid_days"];
            int days;
            // Falls back to 2 days when the setting is missing or is not an integer. Values such
            // as "0" or "-1" parse and are used as they are.
            if (string.IsNullOrEmpty(value) || !(int.TryParse(value, out days)))
            {
                days = 2;
            }

            // StartDate keeps the tenant's local time of day.
            DateTimeOffset defaultcurrenttime = TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(TenantID)));
            StartDate = defaultcurrenttime.DateTime;
            defaultcurrenttime = TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(TenantID)));
            defaultcurrenttime = defaultcurrenttime.AddDays(days);
            // ExpiryDate keeps only the date of now plus days, which is midnight. With a tenant
            // time of 15:30 and days = 2, expiry is 00:00 two days later, which leaves 32.5 hours
            // rather than 48.
            ExpiryDate = defaultcurrenttime.Date;

            RequestType = "balancepayment";
            Status = "pending";
                        
            //get member details
            dt_member = MemberCommonBLL.MemberCommon_GetData(Convert.ToInt32(MemberID), TenantID);
            // Uses the primary mobile number and falls back to the second one, without a country
            // code; this value is only stored on the log row. With no member row, MobileNo stays
            // empty, and SMS_Link and Mail_Link both return 0.
            if(dt_member.Rows.Count > 0)
            {
                if(!string.IsNullOrEmpty(Convert.ToString(dt_member.Rows[0]["meco_mobileno"])))
                    MobileNo = Convert.ToString(dt_member.Rows[0]["meco_mobileno"]);
                else
                    MobileNo = Convert.ToString(dt_member.Rows[0]["meco_SecondMobileNo"]);                
            }

            //get gymparameter posdecimal value
            dtCenter = MemberCommonBLL.get_gymParameter("posdecimal", Convert.ToString(TenantID)).Tables[0];
            // Number of decimal places used to round each bill balance. It stays 0 when the tenant
            // has no posdecimal parameter.
            if (dtCenter.Rows.Count > 0)
            {
                PosDecimal = Convert.ToInt32(dtCenter.Rows[0]["Prm_value"]);
            }


            //get tenant details
            dtCenter = new System.Data.DataTable();
            dtCenter = TenantBLL.GetTenantById(TenantID);
            if (dtCenter.Rows.Count > 0)
            {
                TenantName = Convert.ToString(dtCenter.Rows[0]["tent_Name"]);
                Currency = Convert.ToString(dtCenter.Rows[0]["tent_Currency"]);


                // Keeps the text before the first '~'. A value without '~' is kept whole.
                if (!string.IsNullOrEmpty(Currency))
                    Currency = Currency.Split('~')[0];
            }



            // prepare content
            System.Data.DataTable dtBalanceBills = new System.Data.DataTable();
            dtBalanceBills = GetMemberBalanceBills(MemberID, TenantID);
            // Sums the bill balances, rounding each one first, and fills comma and Email_Content
            // with the item text in the same pass.
            balanceamount = GetSMSEmailContent_balancepayment(dtBalanceBills, Currency, PosDecimal, ref comma, ref Email_Content);
            // Amount
            MembershipName = Currency + " " + balanceamount;


            #region Get Request log if not expired

            // Matches the member's pending "balancepayment" logs for this tenant. Id and RequestID
            // are null so that they do not narrow the search. The tenant's local time is passed
            // with the criteria, the same clock used for StartDate and ExpiryDate.
            TblWorkflowRequestLog workflowcriteria = new TblWorkflowRequestLog();
            workflowcriteria.Id = null;
            workflowcriteria.Tenantid = TenantID;
            workflowcriteria.MemberID = Convert.ToInt64(MemberID);
            workflowcriteria.RequestID = null;
            workflowcriteria.RequestType = "balancepayment";
            workflowcriteria.Status = "pending";

            DateTimeOffset TimezoneTime = TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(TenantID));
            DateTime currenttime = TimezoneTime.DateTime;

            DataSet requestlogs = WorkflowBLL.Get_WorkflowRequestLog(workflowcriteria, currenttime);
            // Reuses the first matching row. No new request or log row is written, so repeated
            // calls resend the same short link, here with the "Bill Payment URL" template.
            if (requestlogs.Tables.Count > 0 && requestlogs.Tables[0].Rows.Count > 0)
            {
                //previous request log found
                ShortLink = Convert.ToString(requestlogs.Tables[0].Rows[0]["ShortLink"]);
                StartDate = (DateTime)requestlogs.Tables[0].Rows[0]["StartDate"];
                requestLogid = Convert.ToInt64(requestlogs.Tables[0].Rows[0]["Id"]);


                SMS_SrNo = SMS_Link(dt_member, Convert.ToString(TenantID), ShortLink, MembershipName, comma, TenantName, pageName, Convert.ToString(userID), UserName, "Bill Payment URL");
                Mail_SrNo = Mail_Link(dt_member, Convert.ToString(TenantID), ShortLink, MembershipName, Email_Content, TenantName, pageName, Convert.ToString(userID), UserName, "Bill Payment URL");

                //Log sms and mail id
                try
                {
                    MapWorkflowRequestLogID_SMS(requestLogid, SMS_SrNo);
                    MapWorkflowRequestLogID_Mail(requestLogid, Mail_SrNo);
                }
                catch(Exception ex)
                {
                    string datadetails = "";

                    datadetails = "WorkflowRequestLogID : " + requestLogid + ", SMS_SrNo : " + SMS_SrNo + ", Mail_SrNo : " + Mail_SrNo ;
                    Log_Error(ex.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + MethodBase.GetCurrentMethod().Name, datadetails, TenantID);                    
                }                                
               

                ret.isSuccess = true;
                ret.message = Common.GetLocalResourceObject(VirtualUrl_SmsPurchase, "Link sent successfully");

                return ret;
            }

            #endregion

            // The request insert and the log insert, including the link update, share this
            // transaction, so a failure in any of them rolls back both rows.
            MySqlTransaction tran = DataProvider.GetTransaction();

            try
            {
                #region Insert workflow requests

                // Builds a request that is already approved. StartDate is stored as a
                // "dd-MMM-yyyy" string, ExpiryDate as a DateTime, and CreatedDate uses server time
                // rather than the tenant's time zone.
                TblWorkflowRequests requests = new TblWorkflowRequests()
                {
                    CenterID = TenantID,
                    JSON = "{data:" + 0 + "}",
                    ApprovalType = "none",
                    CreatedDate = DateTime.Now,
                    CreatedBy = Convert.ToInt32(userID),
                    ApprovalFor = null,
                    MemberID = MemberID,
                    StartDate = StartDate.ToString("dd-MMM-yyyy"),
                    ReasonForApproval = "preapproved",
                    ExpiryDate = ExpiryDate,
                    RequestType = RequestType,
                    Status = Status,
                    Amount = 0, // default 0 so that frond end can know request amount is not set
                    BillNo = 0,
                    RequestStatus = "approved"
                };


                // A returned id of 0 skips the log insert, which leaves requestLogid at 0 so
                // nothing is sent.
                requestid = Convert.ToInt32(WorkflowBLL.InsertWorkflowrequest(tran, requests));

                #endregion

                #region Insert workflow request log

                if (requestid > 0)
                {
                    // Passes true so that a short link is generated. On return, ShortLink holds
                    // the short link, or the full link when shortening returned nothing.
                    requestLogid = LogLinkSMSDetails(tran, TenantID, requestid, Convert.ToString(MemberID), MobileNo, StartDate, ExpiryDate, RequestType, Status, true, Convert.ToString(userID),ref ShortLink);
                }

                #endregion

                #region Commit

                // Commits only when the connection exists and is not closed.
                if (tran.Connection != null)
                {
                    if (!(tran.Connection.State == System.Data.ConnectionState.Closed))
                    {
                        tran.Commit();



                    }
                }

                #endregion

                // Sending happens only after the commit, so the request and log ids in the link
                // already exist in committed rows when the member opens it.
                if (requestLogid > 0)
                {
                    SMS_SrNo = SMS_Link(dt_member, Convert.ToString(TenantID), ShortLink, MembershipName, comma, TenantName, pageName, Convert.ToString(userID), UserName, "Balance Payment URL");
                    Mail_SrNo = Mail_Link(dt_member, Convert.ToString(TenantID), ShortLink, MembershipName, Email_Content, TenantName, pageName, Convert.ToString(userID), UserName, "Balance Payment URL");

                    //Log sms and mail id
                    try
                    {
                        MapWorkflowRequestLogID_SMS(requestLogid, SMS_SrNo);
                        MapWorkflowRequestLogID_Mail(requestLogid, Mail_SrNo);
                    }
                    catch (Exception ex)
                    {
                        string datadetails = "";

                        datadetails = "WorkflowRequestLogID : " + requestLogid + ", SMS_SrNo : " + SMS_SrNo + ", Mail_SrNo : " + Mail_SrNo;
                        Log_Error(ex.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + MethodBase.GetCurrentMethod().Name, datadetails, TenantID);
                    }
                    ret.isSuccess = true;
                    ret.message = Common.GetLocalResourceObject(VirtualUrl_SmsPurchase, "Link sent successfully");
                }
            }
            catch (Exception ex)
            {
                #region Rollback on exception

                // SMS_Link and Mail_Link catch their own errors and the mapping calls are wrapped,
                // so failures that reach this block come from the inserts, the link building or
                // the shortening.
                if (tran.Connection != null)
                {
                    if (!(tran.Connection.State == System.Data.ConnectionState.Closed))
                    {
                        tran.Rollback();
                    }
                }

                #endregion

                throw ex;
            }
            return ret;
        }
        #endregion


        #region GetMemberBalanceBills(int MemberID, int TenantID)
        /// <summary>
        /// Returns the member's balance bills. GetSMSEmailContent_balancepayment reads the columns
        /// Bill_Col11, Bill_Balance, campaign, package and product from this table.
        /// </summary>
        public static System.Data.DataTable GetMemberBalanceBills(int MemberID, int TenantID)
        {
            System.Data.DataTable dt_new = new System.Data.DataTable();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] parameters = new MySql.Data.MySqlClient.MySqlParameter[2];
                parameters[0] = new MySql.Data.MySqlClient.MySqlParameter("@MemberID", MemberID);
                parameters[1] = new MySql.Data.MySqlClient.MySqlParameter("@TenantID", TenantID);

                dt_new = WebTransactionDAL.GetMemberBalanceBills(parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt_new;
        }
        #endregion


        #region get balance payment emailsms content

        /// <summary>
        /// Returns the sum of Bill_Balance, with each value rounded to posdecimal places, and
        /// appends to both ref strings instead of replacing them. An empty table returns 0 and
        /// leaves membershipnameHTML unchanged, while membershipname is still trimmed and
        /// shortened.
        /// </summary>
        public static decimal GetSMSEmailContent_balancepayment(System.Data.DataTable dtBalanceBills, string currency, int posdecimal, ref string membershipname, ref string membershipnameHTML)
        {
            decimal totalbalance;
            totalbalance = 0;
            try
            {
                if (dtBalanceBills.Rows.Count > 0)
                {
                    totalbalance = 0;
                    foreach (DataRow row in dtBalanceBills.Rows)
                    {
                        // Each bill becomes one fieldset, with Bill_Col11 as its legend.
                        membershipnameHTML = membershipnameHTML + "<fieldset>";
                        membershipnameHTML = membershipnameHTML + "<legend><b><small>" + Convert.ToString(row["Bill_Col11"]) + "</small></b></legend>";


                        //balance
                        if (row["Bill_Balance"] != System.DBNull.Value)
                            totalbalance = totalbalance + Math.Round(Convert.ToDecimal(row["Bill_Balance"]), posdecimal);

                        //campaign
                        if (row["campaign"] != System.DBNull.Value)
                        {
                            // Splitting with RemoveEmptyEntries and joining again drops empty
                            // items, so "A,,B," becomes "A,B". The trailing comma separates it
                            // from the next item and is trimmed at the end.
                            membershipname = membershipname + string.Join(",", Convert.ToString(row["campaign"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) + ",";
                            membershipnameHTML = membershipnameHTML + "<b>Campaign</b> : <br>" + string.Join(",", Convert.ToString(row["campaign"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) + "<br>";
                        }


                        //package
                        if (row["package"] != System.DBNull.Value)
                        {
                            membershipname = membershipname + string.Join(",", Convert.ToString(row["package"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) + ",";
                            membershipnameHTML = membershipnameHTML + "<b>Package</b> : <br>" + string.Join(",", Convert.ToString(row["package"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) + "<br>";
                        }


                        //product
                        if (row["product"] != System.DBNull.Value)
                        {
                            // In the SMS list each product keeps only the text before "(Act:", so
                            // "Shake(Act:2)" becomes "Shake". The HTML keeps the full entry.
                            string[] products = Convert.ToString(row["product"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            membershipnameHTML = membershipnameHTML + "<b>Product(s)</b> : <br>";
                            foreach (string product in products)
                            {
                                membershipname = membershipname + product.Substring(0, product.IndexOf("(Act:")) + ",";

                                membershipnameHTML = membershipnameHTML + product + "<br>";
                            }
                        }
                        // Adds the bill's own rounded balance at the end of its fieldset.
                        membershipnameHTML = membershipnameHTML + "<b>Balance</b> : <br>" + currency + " " + Math.Round(Convert.ToDecimal(row["Bill_Balance"]), posdecimal);
                        membershipnameHTML = membershipnameHTML + "</fieldset>";
                    }
                }

                // Removes the leading comma that came from the caller's starting value, and the
                // trailing separator.
                membershipname = membershipname.Trim(new char[] { ',' });
                //if name is too large, showing partially
                membershipname = membershipname.Length > 18 ? membershipname.Substring(0, 15) + "..." : membershipname;
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return totalbalance;
        }
        #endregion


        #region SMS SEND
        /// <summary>
        /// Fills the tenant's named SMS template for the first member row and sends it. Returns the
        /// SrNo from Common.SendSMS, or 0 when there is no member row, no template, or an
        /// exception. It never throws to the caller.
        /// </summary>
        public static long SMS_Link(System.Data.DataTable dt_member,string tenantID, string ShortLink, string PaymentAmount, string MembershipName, string TenantName, string pageName, string userID, string userName, string TemplateName)
        {
            string smscontent = string.Empty;
            long smssrno = 0;
            try
            {
                if (dt_member.Rows.Count > 0)
                {
                    string MobileNo = "";                    
                    // Emptiness is checked on the primary number. The number sent joins the
                    // country code and the number with no separator, so code C and number N give
                    // CN.
                    if (!string.IsNullOrEmpty(Convert.ToString(dt_member.Rows[0]["meco_mobileno"])))
                        MobileNo = Convert.ToString(dt_member.Rows[0]["meco_MobileCountryCode"]) + Convert.ToString(dt_member.Rows[0]["meco_MobileNo"]);
                    else
                        MobileNo = Convert.ToString(dt_member.Rows[0]["meco_SecondMobileCountryCode"]) + Convert.ToString(dt_member.Rows[0]["meco_SecondMobileNo"]);


                    // meco_Commonid selects the member-specific template and is also logged with
                    // the SMS.
                    int memberid = Convert.ToInt32(dt_member.Rows[0]["meco_Commonid"]);

                    System.Data.DataTable dt1 = new System.Data.DataTable();
                    dt1 = SMSBll.TemplateForLiveSms_getall(Convert.ToInt32(tenantID), TemplateName, memberid);

                    if (dt1.Rows.Count > 0)
                    {
                        // string.Replace is ordinal and case-sensitive, so the tokens must appear
                        // in the template exactly in upper case. Every occurrence of each token is
                        // replaced.
                        smscontent = Convert.ToString(dt1.Rows[0]["smtp_Template_Text"]);
                        smscontent = smscontent.Replace("FIRSTNAME", Convert.ToString(dt_member.Rows[0]["meco_FirstName"]));
                        smscontent = smscontent.Replace("PAYMENTURL", ShortLink);
                        smscontent = smscontent.Replace("PAYMENTAMOUNT", PaymentAmount);
                        smscontent = smscontent.Replace("MEMBERSHIPNAME", MembershipName);
                        smscontent = smscontent.Replace("CENTERNAME", TenantName);

                        // smtp_Id is passed as the template id. The returned value is what the
                        // caller maps onto the workflow log row.
                        smssrno = Common.SendSMS(MobileNo, Convert.ToString(memberid), Convert.ToString(tenantID), smscontent, userID, Convert.ToString(dt1.Rows[0]["smtp_Id"]), pageName, userName);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with empty data details and then swallowed, so a failed SMS
                // does not stop the email or the mapping that follow.
                string datadetails = "";
                Log_Error(ex.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + MethodBase.GetCurrentMethod().Name, datadetails, tenantID);

                //do not throw error to caller
                Console.Write("DO NOT THROW: " + ex.Message);

            }
            return smssrno;
        }
        #endregion


        #region mail send

        /// <summary>
        /// Fills the tenant's named email template and sends it through the tenant's active
        /// provider. Returns the mail log serial number, or 0 when there is no member row, no email
        /// address, no template, no provider job id, or any exception.
        /// </summary>
        private static long Mail_Link(System.Data.DataTable dt_member, string tenantID, string ShortLink, string PaymentAmount, string MembershipName, string TenantName, string pageName, string userID, string UserName, string TemplateName)
        {
            if (dt_member.Rows.Count <= 0)
                return 0;


            long logSrNo = 0;
            string subject = "";
            string mailcontent = "";
            int TemplateID = 0;
            int subTemplateid = 0;
            int templateLanguageID = 0;
           
            try
            {

                // Convert.ToString turns DBNull into an empty string, so a missing address stops
                // at the empty check after Trim.
                string toEmailID = Convert.ToString(dt_member.Rows[0]["meco_emailaddress"] ?? "");
                string MemberID = Convert.ToString(dt_member.Rows[0]["meco_commonid"]);
                if (toEmailID != null)
                {
                    if (!string.IsNullOrEmpty(toEmailID.Trim()))
                    {

                        System.Data.DataTable dtemailsettings1 = new System.Data.DataTable();
                        dtemailsettings1 = EMailBll.TemplateForLiveEmail_getall(Convert.ToInt32(tenantID), TemplateName, Convert.ToInt32(MemberID));

                        if (dtemailsettings1.Rows.Count > 0)
                        {
                            subject = Convert.ToString(dtemailsettings1.Rows[0]["emstp_subject"]);
                            mailcontent = Convert.ToString(dtemailsettings1.Rows[0]["emstp_text"]);
                            // The template id, sub-template id and emstp_id, which is sent as
                            // LanguageID, go to the provider sender. TemplateID is also used when
                            // the mail is logged.
                            TemplateID = Convert.ToInt32(dtemailsettings1.Rows[0]["emtp_id"]);
                            subTemplateid = Convert.ToInt32(dtemailsettings1.Rows[0]["emstp_SubTemplateId"]);
                            templateLanguageID = Convert.ToInt32(dtemailsettings1.Rows[0]["emstp_id"]);


                            mailcontent = mailcontent.Replace("FIRSTNAME", Convert.ToString(dt_member.Rows[0]["meco_FirstName"]));

                            //mail tag
                            mailcontent = mailcontent.Replace("PAYMENTURL", ShortLink);

                            mailcontent = mailcontent.Replace("PAYMENTAMOUNT", PaymentAmount);
                            mailcontent = mailcontent.Replace("MEMBERSHIPNAME", MembershipName);
                            mailcontent = mailcontent.Replace("CENTERNAME", TenantName);
                            
                        }
                        else
                        {
                            return logSrNo;
                        }

                        #region Send mail
                        // Copies four session values for the provider sender. Without a
                        // session-enabled request this throws, and the catch below turns that into
                        // a return of 0.
                        Dictionary<string, object> session = new Dictionary<string, object>();
                        session.Add("UserID", HttpContext.Current.Session["UserID"]);
                        session.Add("companyId", HttpContext.Current.Session["companyId"]);
                        session.Add("TimeZone", HttpContext.Current.Session["TimeZone"]);
                        session.Add("UserName", HttpContext.Current.Session["UserName"]);



                        System.Data.DataTable emailsettings_table = new System.Data.DataTable();
                        MySqlParameter[] emailSettingsParams = new MySqlParameter[1];
                        emailSettingsParams[0] = new MySqlParameter("@tenantid", tenantID);
                        // When the active provider compares equal to "alderix" ignoring case, the
                        // SendEmail_Mandrill path is used. Any other provider, or no settings row
                        // at all, uses the background-thread path.
                        emailsettings_table = PRITANIX.SMSTemplateBLL.emailSettings_getbyTenantId(emailSettingsParams);
                        if (emailsettings_table.Rows.Count > 0)
                        {
                            if ((Convert.ToString(emailsettings_table.Rows[0]["bese_activeProvider"])).ToLower() == "alderix")
                            {
                                PRITANIX.OTP.SendEmail_Mandrill sendemails = new PRITANIX.OTP.SendEmail_Mandrill();
                                sendemails.To_EmailID = toEmailID;
                                sendemails.Body = mailcontent;
                                sendemails.Subject = subject;
                                sendemails.Tenantid = Convert.ToInt32(tenantID);
                                sendemails.From_EmailID = Convert.ToString(emailsettings_table.Rows[0]["bese_userid"]);
                                sendemails.From_Name = Convert.ToString(emailsettings_table.Rows[0]["bese_fromname"]);
                                sendemails.SubAccount = Convert.ToString(emailsettings_table.Rows[0]["bese_fromId"]);
                                sendemails.TemplateId = TemplateID;
                                sendemails.SubTemplateId = subTemplateid;
                                sendemails.LanguageID = templateLanguageID;
                                sendemails.pagename = pageName;
                                sendemails.Password = Convert.ToString(emailsettings_table.Rows[0]["bese_password"]);
                                sendemails.settingId = Convert.ToInt32(emailsettings_table.Rows[0]["bese_settingid"]);
                                sendemails.MemberId = Convert.ToInt32(MemberID);

                                sendemails.session = session;
                                sendemails.LogInUserId = Convert.ToInt32(userID);
                                int jobid = 0;
                                // A job id above 0 is turned into the queue SrNo. Otherwise
                                // logSrNo stays 0 and the caller maps 0.
                                jobid = sendemails.otp_SendEmail();


                                if (jobid > 0)
                                    logSrNo = EMailBll.QueueSMSList_Mandrill_SrNo_GetByJobId(jobid); //SrNo of QueueSMSList_Mandrill for BalancePayment email
                            }
                            else
                            {
                                #region Bcpolicy Auto From Settings     

                                // Reads the tenant's MailParam parameters, matching the "fromid"
                                // and "ccallreceipt" texts ignoring case. If several rows match,
                                // the last one wins, and each value stays null when no row
                                // matches.
                                string fromId = null;
                                string ccBcpolicy = null;
                                System.Data.DataTable emailparams = new System.Data.DataTable();
                                emailparams = NORROFEN.MemberCommonDAL.gymparam_getall("MailParam", tenantID).Tables[0];
                                if (emailparams.Rows.Count > 0)
                                {
                                    foreach (DataRow row in emailparams.Rows)
                                    {
                                        if (row["PRM_Text"].ToString().ToLower() == "fromid")
                                        {
                                            fromId = row["prm_value"].ToString();
                                        }
                                        if (row["PRM_Text"].ToString().ToLower() == "ccallreceipt")
                                        {
                                            ccBcpolicy = row["prm_value"].ToString();
                                        }
                                    }
                                }
                                GripThreadingBLL objGripThreading = new GripThreadingBLL();
                                objGripThreading.EmailID = toEmailID;
                                objGripThreading.MailContent = mailcontent;
                                objGripThreading.MailHeader = subject;
                                objGripThreading.MailTenantID = tenantID;
                                objGripThreading.MailFromId = fromId;
                                objGripThreading.BCC = ccBcpolicy;

                                // The mail is sent on a separate thread, so this method neither
                                // waits for delivery nor sees its errors. LogEmail records the
                                // mail at once, and its result becomes the serial number whatever
                                // the delivery outcome.
                                Thread thr = new Thread(new ThreadStart(objGripThreading.SendMailWithoutSMTP));
                                thr.Start();

                                #endregion
                                logSrNo = Common.LogEmail(Convert.ToInt32(MemberID), mailcontent, subject, Convert.ToString(TemplateID), pageName, tenantID, userID, UserName);
                            }
                        }
                        else
                        {
                            #region Bcpolicy Auto From Settings    

                            // Same sender setup as the non-"alderix" branch, used when the tenant
                            // has no email settings row. Changes to one block need to be copied to
                            // the other.
                            string fromId = null;
                            string ccBcpolicy = null;
                            System.Data.DataTable emailparams = new System.Data.DataTable();
                            emailparams = NORROFEN.MemberCommonDAL.gymparam_getall("MailParam", tenantID).Tables[0];
                            if (emailparams.Rows.Count > 0)
                            {
                                foreach (DataRow row in emailparams.Rows)
                                {
                                    if (row["PRM_Text"].ToString().ToLower() == "fromid")
                                    {
                                        fromId = row["prm_value"].ToString();
                                    }
                                    if (row["PRM_Text"].ToString().ToLower() == "ccallreceipt")
                                    {
                                        ccBcpolicy = row["prm_value"].ToString();
                                    }
                                }
                            }
                            GripThreadingBLL objGripThreading = new GripThreadingBLL();
                            objGripThreading.EmailID = toEmailID;
                            objGripThreading.MailContent = mailcontent;
                            objGripThreading.MailHeader = subject;
                            objGripThreading.MailTenantID = tenantID;
                            objGripThreading.MailFromId = fromId;
                            objGripThreading.BCC = ccBcpolicy;

                            Thread thr = new Thread(new ThreadStart(objGripThreading.SendMailWithoutSMTP));
                            thr.Start();

                            #endregion
                            logSrNo = Common.LogEmail(Convert.ToInt32(MemberID), mailcontent, subject, Convert.ToString(TemplateID), pageName, tenantID, userID, UserName);
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                string datadetails = "";
                Log_Error(ex.ToString(), MethodBase.GetCurrentMethod().DeclaringType.Name + "_" + MethodBase.GetCurrentMethod().Name, datadetails, tenantID);


                //do not throw error to caller
                Console.Write("DO NOT THROW: " + ex.Message);
            }

            return logSrNo; ;
        }

        #endregion

        #region Workflow request SMS, Mail Log

        /// <summary>
        /// Stores the pair of workflow log id and SMS serial number through the DAL and returns the
        /// DAL's count. A serial number of 0 is passed on as it is. Exceptions are rethrown, and
        /// both callers catch and log them.
        /// </summary>
        public static int MapWorkflowRequestLogID_SMS(long WorkflowRequestLogID, long SMS_SrNo)
        {
            int ret = 0;
            try
            {
                MySqlParameter[] parameters = new MySqlParameter[2];
                parameters[0] = new MySqlParameter("@WorkflowRequestLogID", WorkflowRequestLogID);
                parameters[1] = new MySqlParameter("@SrNo", SMS_SrNo);

                ret = WebTransactionDAL.MapWorkflowRequestLogID_SMS(parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Mail counterpart of MapWorkflowRequestLogID_SMS, with the same parameter shape and the
        /// same rethrow behavior.
        /// </summary>
        public static int MapWorkflowRequestLogID_Mail(long WorkflowRequestLogID, long Mail_SrNo)
        {
            int ret = 0;
            try
            {
                MySqlParameter[] parameters = new MySqlParameter[2];
                parameters[0] = new MySqlParameter("@WorkflowRequestLogID", WorkflowRequestLogID);
                parameters[1] = new MySqlParameter("@SrNo", Mail_SrNo);

                ret = WebTransactionDAL.MapWorkflowRequestLogID_Mail(parameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        #endregion

        #region Log SMS, Email request

        /// <summary>
        /// Writes the log row inside the caller's transaction in two steps and returns its Id, or 0
        /// when the link update changed no rows. ShortLink is read only when generateShortLink is
        /// false or shortening returns nothing; in every case it holds the stored link on return.
        /// </summary>
        static long LogLinkSMSDetails(MySql.Data.MySqlClient.MySqlTransaction tran,int TenantID, int RequestID, string memberid,  string mobileNo, DateTime StartDate,  DateTime ExpiryDate, 
                                       string RequestType, string Status, bool generateShortLink, string userID,
                                       ref string ShortLink)
        {
            long RequestLogID = 0;

            string ActualLink = string.Empty;

            try
            {
                TblWorkflowRequestLog requestlog = new TblWorkflowRequestLog();
                requestlog.Tenantid = TenantID;
                requestlog.MemberID = Convert.ToInt64(memberid);
                requestlog.RequestType = RequestType;
                requestlog.ActualLink = ActualLink;
                requestlog.ShortLink = ShortLink;
                requestlog.StartDate = StartDate;
                requestlog.ExpiryDate = ExpiryDate;
                requestlog.CreatedBy = Convert.ToInt32(userID);
                requestlog.CreatedDate = DateTime.Now;
                requestlog.Status = Status;
                requestlog.RequestID = RequestID;
                requestlog.MobileNo = mobileNo;
                requestlog.RequestCount = 0;

                // The row is inserted before the links exist because the link has to contain this
                // row's Id. ActualLink is still empty at this insert.
                RequestLogID = Convert.ToInt64(WorkflowBLL.InsertWorkflowrequestLog(tran, requestlog));
                ActualLink = GetSMSActualLink(TenantID, RequestID, RequestLogID);
                if (generateShortLink)
                    ShortLink = GetSMSShortLink(ActualLink);
                // The full link is always non-empty because it at least carries the scheme, so
                // this fallback means the stored ShortLink is never empty.
                if (string.IsNullOrEmpty(ShortLink))
                    ShortLink = ActualLink; //if short link is not returned, storing actual link itself with same column name

                // A fresh object carrying only the Id and the two links is passed to the update.
                requestlog = new TblWorkflowRequestLog();
                requestlog.ActualLink = ActualLink;
                requestlog.ShortLink = ShortLink;
                requestlog.Id = RequestLogID;

                int retresult = WorkflowBLL.WorkflowrequestLog_UpdateLinks(tran, requestlog);
                // A zero result makes the caller skip sending, even though its transaction still
                // commits.
                if(retresult <= 0)
                {
                    RequestLogID = 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return RequestLogID;
        }



        /// <summary>
        /// Builds the purchase page link from the current request's scheme, host and port. The
        /// query carries source=sms and the three ids: tenant 5, request 12 and log 34 give
        /// "?source=sms&amp;tenantid=5&amp;requestid=12&amp;requestlogid=34".
        /// </summary>
        public static string GetSMSActualLink(int TenantID, int RequestID, long RequestLogID)
        {
            string ActualLink = string.Empty;

            try
            {
                // Hosts in this list get the application path added, the same as local requests.
                List<string> LocalHostPath = new List<string>(){ "192.168.1.2" ,   "dev.gymsuite.example" };
                string domainname = HttpContext.Current.Request.IsLocal ? "dev.gymsuite.example" : HttpContext.Current.Request.Url.Host;
                // Local requests use a fixed host and port 8088. Otherwise Url.Port is an int, so
                // its string is never empty and a port is always appended: 8443 gives ":8443" and
                // 80 gives ":80". Only 443 is dropped, by the check below.
                string port = HttpContext.Current.Request.IsLocal ? ":8088" : (!string.IsNullOrEmpty(Convert.ToString(HttpContext.Current.Request.Url.Port)) ? ":" + Convert.ToString(HttpContext.Current.Request.Url.Port) : "");
                if (port == ":443")
                    port = "";

                string applicationpath = "";
                // Elsewhere the application path is left out and the page sits at the site root. A
                // root path of "/" or "" becomes "/fcm".
                if (HttpContext.Current.Request.IsLocal || LocalHostPath.Contains(domainname)) // for local and test setup only
                {
                    applicationpath = HttpContext.Current.Request.ApplicationPath;
                    if (applicationpath == "/" || applicationpath == "")
                        applicationpath = "/fcm"; // for local // setting only
                }
                
                ActualLink = (HttpContext.Current.Request.IsSecureConnection ? "https://" : "http://") + domainname + port + applicationpath +
                    @"/WebPurchase/WebTransaction.aspx?source=sms&tenantid=" + TenantID + "&requestid=" + RequestID + "&requestlogid=" +
                    RequestLogID;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ActualLink;
        }

        /// <summary>
        /// Returns the shortened URL only when status_code equals the string "200" and data.url is
        /// non-empty. Otherwise it returns an empty string, and the caller then stores the full
        /// link. Exceptions are rethrown, so in the new-request path they roll back the
        /// transaction.
        /// </summary>
        public static string GetSMSShortLink(string ActualLink)
        {
            string ShortLink = string.Empty;

            try
            {
                bitly_api_response response = PRITANIX.BitLy.shorten(ActualLink);
                if (response.status_code == "200")
                {
                    if (response.data != null && !string.IsNullOrEmpty(response.data.url))
                    {
                        ShortLink = response.data.url;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ShortLink;
        }


        #endregion

        /// <summary>
        /// Sends the error text, source name, data details and tenant to
        /// OfflineBillingBLL.Log_SyncError, tagged with the utility "webtransaction". Its own
        /// failures are written to the console and swallowed, so calling it from inside catch
        /// blocks cannot raise a second exception.
        /// </summary>
        public static void Log_Error(object ex, string errorUrl, string dataDetails, object tenantid)
        {
            try
            {
                string errorexeption = Convert.ToString(ex);
                string errorurl = errorUrl;
                string datadetails = dataDetails;
                
                IDictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    { "tenantid", tenantid},
                    { "errorexeption", errorexeption},
                    { "errorurl", errorurl },
                    { "datadetails", datadetails },
                    { "utility", "webtransaction" }
                };
                OfflineBillingBLL.Log_SyncError(parameters);
            }
            catch (Exception e)
            {
                Console.WriteLine("DO NOT THROW ERROR: " + e.Message);
            }
        }

        #region Get Payment gateway details
        /// <summary>
        /// Reads the payment gateway settings for a company and tenant from the first row of the
        /// DAL reader, which the using block disposes. It throws when no row exists. Key is read
        /// from the merchant account number column and Secret from the merchant IFC code column.
        /// </summary>
        public static CylaRio.PaylinkDetails_BankFileSettings Get_PG_details_contract(int Companyid, int tenantid)
        {
            using (MySqlDataReader reader = WebTransactionDAL.Get_PG_details_contract(Companyid, tenantid))
            {
                //throws if rows not found
                if (!reader.HasRows)
                {
                    throw new Exception("Payment Gateway  not found");
                }

                reader.Read();

                return new CylaRio.PaylinkDetails_BankFileSettings()
                {
                     Tenant_id= Convert.ToInt32(reader["obfs_tenantid"])
                    ,Company_id= Convert.ToInt32(reader["obfs_companyid"])
                    ,Status= Convert.ToBoolean(reader["obfs_status"])
                    ,Merchantid= Convert.ToString(reader["obfs_merchantid"])
                    ,MerchantName= Convert.ToString(reader["obfs_merchantname"])
                    ,Currency_code= Convert.ToString(reader["obfs_currencycode"])
                    ,Key= Convert.ToString(reader["obfs_merchantaccountnumber"])
                    ,Secret= Convert.ToString(reader["obfs_merchantifccode"])
                    ,PG_Name = Convert.ToString(reader["PG_Name"])

                };
                
            }
        }
        #endregion
    }
}
