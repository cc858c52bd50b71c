/*
 * Sends one SMS text to the mobile numbers in a member table through a provider class loaded by
 * reflection, and logs each send. SendSMS reads the tenant's provider settings, picks the matching
 * type from an external assembly, then walks MemberData in batches whose size comes from the
 * provider's bulkcount. Each send that returns is collected into an in-memory log table, which is
 * written in one stored-procedure call after the loop. A send that throws is logged at once with
 * its own call, and any other failure is logged by the outer catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using MySql.Data.MySqlClient;
using AldeRix.QuavoLin.Helper;

namespace QuavoLin.OTP
{
    public class SMSMEMBERWrapper
    {

        #region "Properties"

        /// <summary>
        /// This is only checked for being non-blank before sending; the numbers actually sent come
        /// from MemberData.
        /// </summary>
        public string MemberList
        {
            get;
            set;
        }

        /// <summary>
        /// This message text is sent unchanged to every batch and stored in each log row.
        /// </summary>
        public string _Message
        {
            get;
            set;
        }

        public string Tenantid
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as the sentby value of every log row.
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// Must contain a Mobileno column; each row supplies one recipient number.
        /// </summary>
        public DataTable MemberData
        {
            get;
            set;
        }

        /// <summary>
        /// Logged as smsTemplateId, with "0" used when it is null or empty.
        /// </summary>
        public string TemplateID
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing is sent or logged when MemberList is empty or whitespace.
        /// </summary>
        public void SendSMS()
        {
            if (!string.IsNullOrEmpty(MemberList.Trim()))
            {
                DataTable dtsms = new DataTable();
                MySqlParameter[] sqlparam = new MySqlParameter[1];
                string strUserName = string.Empty;
                string strPassword = string.Empty;
                string strProvider = string.Empty;
                string strProviderIP = string.Empty;
                string strSenderId = string.Empty;
                string _cdmaHeader = string.Empty;
                string _strMessage = string.Empty;
                StringBuilder sbs = new StringBuilder();
                string additionalurl = string.Empty;
                bool _isbulksms = false;
                int _bulkcount = 1;
                string ParameterOrder = string.Empty;

                // Server local time is the fallback: if the tenant time-zone lookup throws, the
                // outer catch logs with this value.
                DateTime mydatetime = System.DateTime.Now;
                try
                {

                    mydatetime = TimeZoneConverter.GetCurrentTimeByTimeZone(AldeRix.QuavoLin.Common.GetTenantTimeZone(Convert.ToInt32(Tenantid))).DateTime;
                    sqlparam[0] = new MySqlParameter("@tenantid", Tenantid);
                    // Only the first returned row is used for provider settings.
                    dtsms = SmsTemplateBLL.SMSProvider_getall_forTenant(sqlparam);


                    // Collects one row per send that returned without an exception. Its column
                    // names, including tenanatid, are what the JSON passed to
                    // Autosmslog_insert_bulk carries.
                    DataTable dtautosms = new DataTable();
                    dtautosms.Columns.Add("mobileno");
                    dtautosms.Columns.Add("msgStatus");
                    dtautosms.Columns.Add("tenanatid");
                    dtautosms.Columns.Add("date");
                    dtautosms.Columns.Add("message");
                    dtautosms.Columns.Add("sentby");
                    dtautosms.Columns.Add("smsTemplateId");
                    dtautosms.Columns.Add("API");

                    if (dtsms.Rows.Count > 0)
                    {
                        strUserName = Convert.ToString(dtsms.Rows[0]["username"]);
                        strPassword = Convert.ToString(dtsms.Rows[0]["password"]);
                        strProvider = Convert.ToString(dtsms.Rows[0]["smsproviderid"]);
                        strProviderIP = Convert.ToString(dtsms.Rows[0]["providerIPAddress"]);
                        strSenderId = Convert.ToString(dtsms.Rows[0]["senderid"]);
                        _cdmaHeader = Convert.ToString(dtsms.Rows[0]["cdmaheader"]);
                        additionalurl = Convert.ToString(dtsms.Rows[0]["AdditionalURL"]);
                        ParameterOrder = Convert.ToString(dtsms.Rows[0]["ParameterOrder"]);
                        
                        _strMessage = _Message;
                        // A bulkcount of NULL, 0 or 1 keeps single-number sends with _bulkcount at
                        // 1. A value above 1 turns on batching with that many numbers per send.
                        if (!dtsms.Rows[0]["bulkcount"].Equals(DBNull.Value))
                        {
                            _isbulksms = (Convert.ToInt32(dtsms.Rows[0]["bulkcount"]) > 1 ? true : false);
                            _bulkcount = Convert.ToInt32(dtsms.Rows[0]["bulkcount"]) > 1 ? Convert.ToInt32(dtsms.Rows[0]["bulkcount"]):1;
                        }
                    }

                    RaltaLin.SMS.ISynoLin ds = null;

                    if (MemberData.Rows.Count > 0)
                    {
                        // The provider assembly is loaded from the app domain's relative search
                        // path with a backslash separator. Loading and the type search happen once
                        // per call, not once per batch.
                        Assembly assembly = Assembly.LoadFrom(AppDomain.CurrentDomain.RelativeSearchPath.ToString() + @"\GripSMS.dll");
                        Type[] types = assembly.GetTypes();

                        // Matches on full type name, case-insensitive, so ClassName must name a
                        // type in the RaltaLin.SMS namespace.
                        foreach (Type t in types)
                        {
                            if (t.FullName.ToLower().CompareTo("raltalin.sms." + Convert.ToString(dtsms.Rows[0]["ClassName"]).Trim().ToLower()) == 0)
                            {
                                // One provider instance is reused for every batch, and its
                                // properties are overwritten before each send.
                                ds = (RaltaLin.SMS.ISynoLin)Activator.CreateInstance(t);
                                break;
                            }

                        }
                        // In bulk mode the inner loop advances i itself; the decrement after it
                        // keeps the rows in step.
                        for (int i = 0; i <= MemberData.Rows.Count - 1; i++) //Row Iterator
                        {
                            // Clears the number list left from the previous batch.
                            sbs.Remove(0, sbs.Length);
                            if (_isbulksms)
                            {
                                // Takes up to _bulkcount rows starting at i and stops early at the
                                // end of the table. For example, with bulkcount 3 and 5 rows, the
                                // first pass reads rows 0, 1 and 2 and leaves i at 3.
                                for (int j = 0; j <= _bulkcount - 1; j++) //Column Iterator..
                                {
                                    //Check Row Value exist or not...
                                    if ((MemberData.Rows.Count - 1) >= i)
                                    {
                                        // The first number has no leading comma, which gives a
                                        // list such as a,b,c.
                                        if (string.IsNullOrEmpty(sbs.ToString().Trim()))
                                        {
                                            sbs.Append(Convert.ToString(MemberData.Rows[i]["Mobileno"]));
                                        }
                                        else
                                        {
                                            sbs.Append("," + Convert.ToString(MemberData.Rows[i]["Mobileno"]));
                                        }
                                        i++;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                                // The inner loop leaves i one past the last row it read; this step
                                // undoes that so the for loop's own increment lands on the next
                                // unread row. In the example, i goes from 3 to 2 and then back to
                                // 3, so the second batch reads rows 3 and 4 before the end check
                                // breaks it.
                                i--;
                            }
                            else
                            {
                                // Non-bulk mode sends one number per iteration.
                                sbs.Append(Convert.ToString(MemberData.Rows[i]["Mobileno"]));
                            }
                            // Every setting is reassigned for each batch because the same instance
                            // is reused.
                            ds.username = strUserName;
                            ds.password = strPassword;
                            ds.senderId = strSenderId;
                            ds.providerIPAddress = strProviderIP;
                            ds.message = _strMessage;
                            ds.cdmaheader = _cdmaHeader;
                            ds.appendurl = additionalurl;
                            ds.mobileno = sbs.ToString();
                            ds.isBulkSMS = _isbulksms;

                            ds.ParameterOrder = ParameterOrder;

                            try
                            {
                                // The send result is read afterwards from ds.smsresult and stored
                                // as msgStatus.
                                ds.sendSMS();

                                // Builds a readable record of the request for the log. Each
                                // non-empty part is prefixed with &, empty parts add nothing, the
                                // password is replaced by ****, and the message is URL-encoded.
                                // For example, with only providerIPAddress h, mobileno 9 and
                                // message hi set, the result is h&9&hi.
                                string APIString = ds.providerIPAddress + (string.IsNullOrEmpty(ds.appendurl) == true ? ds.appendurl : "&" + ds.appendurl) + (string.IsNullOrEmpty(ds.username) == true ? ds.username : "&" + ds.username) + (string.IsNullOrEmpty(ds.password) == true ? ds.password : "&****") + (string.IsNullOrEmpty(ds.mobileno) == true ? ds.mobileno : "&" + ds.mobileno) + (string.IsNullOrEmpty(ds.cdmaheader) == true ? ds.cdmaheader : "&" + ds.cdmaheader) + (string.IsNullOrEmpty(System.Web.HttpUtility.UrlEncode(ds.message)) == true ? System.Web.HttpUtility.UrlEncode(ds.message) : "&" + System.Web.HttpUtility.UrlEncode(ds.message)) + (string.IsNullOrEmpty(ds.senderId) == true ? ds.senderId : "&" + ds.senderId);

                                DataRow dr = null;
                                dr = dtautosms.NewRow();
                                dr["mobileno"] = sbs.ToString();
                                dr["msgStatus"] = ds.smsresult;

                                #region "new entry"

                                dr["tenanatid"] = Tenantid;
                                dr["date"] = mydatetime;
                                dr["message"] = _strMessage;
                                dr["sentby"] = UserId;
                                dr["smsTemplateId"] = string.IsNullOrEmpty(TemplateID) ? "0" : TemplateID;
                                dr["API"] = APIString;
                                #endregion
                                dtautosms.Rows.Add(dr);
                            }
                            catch (Exception ex)
                            {
                                // A batch whose send throws is logged at once through
                                // smslog_Insert, with the exception text as msgStatus. It is not
                                // added to dtautosms, and the loop goes on to the next batch.
                                string APIString = ds.providerIPAddress + (string.IsNullOrEmpty(ds.appendurl) == true ? ds.appendurl : "&" + ds.appendurl) + (string.IsNullOrEmpty(ds.username) == true ? ds.username : "&" + ds.username) + (string.IsNullOrEmpty(ds.password) == true ? ds.password : "&****") + (string.IsNullOrEmpty(ds.mobileno) == true ? ds.mobileno : "&" + ds.mobileno) + (string.IsNullOrEmpty(ds.cdmaheader) == true ? ds.cdmaheader : "&" + ds.cdmaheader) + (string.IsNullOrEmpty(System.Web.HttpUtility.UrlEncode(ds.message)) == true ? System.Web.HttpUtility.UrlEncode(ds.message) : "&" + System.Web.HttpUtility.UrlEncode(ds.message)) + (string.IsNullOrEmpty(ds.senderId) == true ? ds.senderId : "&" + ds.senderId);

                                MySqlParameter[] param = new MySqlParameter[8];
                                param[0] = new MySqlParameter("@mobileno", sbs.ToString());
                                param[1] = new MySqlParameter("@msgStatus", ex.ToString());
                                param[2] = new MySqlParameter("@tenanatid", Tenantid);
                                param[3] = new MySqlParameter("@date", mydatetime);
                                param[4] = new MySqlParameter("@message", _strMessage);
                                param[5] = new MySqlParameter("@sentby", UserId);
                                param[6] = new MySqlParameter("@smsTemplateId", string.IsNullOrEmpty(TemplateID) ? "0" : TemplateID);
                                param[7] = new MySqlParameter("@API", APIString);

                                Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteNonQuery(AldeRix.VelneVik.DataProvider.GetConnection(), "smslog_Insert", param);
                            }


                        }

                        #region "Bulk Insert"
                        // Runs once, after every batch has been attempted, and only when
                        // MemberData had rows. If no send succeeded, the JSON holds an empty
                        // array.
                        MySqlCommand cmd = new MySqlCommand();
                        MySqlConnection sqlCon = null;
                        try
                        {
                        sqlCon = AldeRix.VelneVik.DataProvider.GetConnection();
                        sqlCon.Open();
                        cmd.Connection = sqlCon;
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = "Autosmslog_insert_bulk";

                        MySqlParameter tvpParam = null;
                        // The whole DataTable is passed as a single parameter value to the stored
                        // procedure, as JSON rows (MySQL has no table-valued parameters).
                        tvpParam = new MySqlParameter("@SMSLOGINSERT_TVP", Newtonsoft.Json.JsonConvert.SerializeObject(dtautosms));
                        cmd.Parameters.Add(tvpParam);
                        cmd.ExecuteNonQuery();
                        }
                        finally
                        {
                            // The finally closes the connection and disposes the command even when
                            // the insert throws; that exception then reaches the outer catch.
                            if (sqlCon != null)
                            {
                                sqlCon.Close();
                            }
                            cmd.Dispose();
                        }
                    #endregion

                    }
                }
            catch (Exception ex)
            {
                // Logs a failure anywhere else in the method, including the settings lookup,
                // assembly loading and the bulk insert. mobileno holds whatever batch sbs held at
                // that moment, which may be empty, and API is left empty. Because the bulk insert
                // comes after the loop, an exception escaping the loop means the rows collected in
                // dtautosms are not written.
                MySqlParameter[] param = new MySqlParameter[8];
                param[0] = new MySqlParameter("@mobileno", sbs.ToString());
                param[1] = new MySqlParameter("@msgStatus", ex.ToString());
                param[2] = new MySqlParameter("@tenanatid", Tenantid);
                param[3] = new MySqlParameter("@date", mydatetime);
                param[4] = new MySqlParameter("@message", _strMessage);
                param[5] = new MySqlParameter("@sentby", UserId);
                param[6] = new MySqlParameter("@smsTemplateId", string.IsNullOrEmpty(TemplateID) ? "0" : TemplateID);
                param[7] = new MySqlParameter("@API", "");
                Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteNonQuery(AldeRix.VelneVik.DataProvider.GetConnection(), "smslog_Insert", param);
            }
        }
    }
    
    #endregion
}
}
