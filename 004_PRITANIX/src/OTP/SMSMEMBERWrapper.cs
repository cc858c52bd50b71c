/*
 * Sends one text message to every row of MemberData through a gateway class loaded by reflection,
 * then logs each send. Provider settings are read for Tenantid, and the gateway type is chosen
 * from an external assembly by the provider's ClassName. Members are sent one per call, or in
 * comma-joined batches of up to the provider's bulkcount. Successful sends are collected in a
 * table and written in one call to a bulk procedure at the end. Each failed batch is logged
 * straight away through smslog_Insert with the exception text, and any other exception is logged
 * the same way with an empty API value.
 */
using System;
using System.Web;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;
using System.Reflection;
using NORROFEN;
using Microsoft.ApplicationBlocks.Data;

using System.Text;

namespace PRITANIX.OTP
{
    /// <summary>
    /// Inherits from DataProvider, whose static GetConnection supplies the MySQL connections used
    /// for every log write in SendSMS.
    /// </summary>
    public class SMSMEMBERWrapper : DataProvider
    {
        /// <summary>
        /// Only checked for being blank; the numbers actually sent come from MemberData, not from
        /// this string.
        /// </summary>
        public string MemberList { get; set; }
        /// <summary>
        /// The text sent to every batch and stored as the message column of each log row.
        /// </summary>
        public string _Message { get; set; }
        /// <summary>
        /// Must hold an integer, because Convert.ToInt32 parses it to find the tenant's time zone;
        /// a non-numeric value throws and ends up in the outer catch.
        /// </summary>
        public string Tenantid { get; set; }
        /// <summary>
        /// Written to the sentby column of every log row, on success or failure.
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Each row must have a Mobileno column; rows are sent in table order.
        /// </summary>
        public DataTable MemberData { get; set; }
        /// <summary>
        /// A null or empty value is logged as "0" in the smsTemplateId column.
        /// </summary>
        public string TemplateID { get; set; }

        public SMSMEMBERWrapper()
        {

        }
        /// <summary>
        /// Set every property before calling, since the tenant, message, members and template are
        /// all read from properties. Nothing is sent when MemberList is blank.
        /// </summary>
        public void SendSMS()
        {
            if (string.IsNullOrEmpty(MemberList.Trim()))
            {
                // No Mobile Number
            }
            else
            {
                DataTable smsproviderdata = new DataTable();


                MySqlParameter[] param = new MySqlParameter[1];

                // The server time is a fallback: it stays in the log when the tenant time-zone
                // lookup below throws.
                DateTime datetimeNow = DateTime.Now;
                string username = string.Empty;
                string password = string.Empty;
                string smsproviderid = string.Empty;
                string providerIPAddress = string.Empty;
                string senderid = string.Empty;
                string cdmaheader = string.Empty;
                string smsragstatus = string.Empty;


                // Holds the numbers of the current batch. It lives outside the try, so the outer
                // catch can log the batch that was being built when the error happened.
                StringBuilder mobilenos = new StringBuilder();





                string appendURL = string.Empty;
                bool IsBulkSMS = false;


                // The batch size. It stays 1 unless the provider row has a bulkcount greater than
                // 1.
                int Maxlimitsms = 1;

                string Parameterorder = string.Empty;

                try
                {

                    // Every log row written by this call gets this one tenant-local timestamp, not
                    // the time of its own send.
                    datetimeNow = TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(Tenantid))).DateTime;

                    param[0] = new MySqlParameter("@tenantid", Tenantid);
                    // Only the first row of the returned provider settings is used.
                    smsproviderdata = SMSTemplateBLL.SMSProvider_getall_forTenant(param);

                    // Collects one row per successful send, for the bulk insert after the loop.
                    // The column names mirror the smslog_Insert parameters without the @.
                    DataTable smsLogsData = new DataTable();

                    smsLogsData.Columns.Add("mobileno");
                    smsLogsData.Columns.Add("msgStatus");
                    smsLogsData.Columns.Add("tenanatid");
                    smsLogsData.Columns.Add("date");
                    smsLogsData.Columns.Add("message");
                    smsLogsData.Columns.Add("sentby");
                    smsLogsData.Columns.Add("smsTemplateId");
                    smsLogsData.Columns.Add("API");

                    if (smsproviderdata.Rows.Count > 0)
                    {
                        username = Convert.ToString(smsproviderdata.Rows[0]["username"]);
                        password = Convert.ToString(smsproviderdata.Rows[0]["password"]);
                        smsproviderid = Convert.ToString(smsproviderdata.Rows[0]["smsproviderid"]);
                        providerIPAddress = Convert.ToString(smsproviderdata.Rows[0]["providerIPAddress"]);
                        senderid = Convert.ToString(smsproviderdata.Rows[0]["senderid"]);
                        cdmaheader = Convert.ToString(smsproviderdata.Rows[0]["cdmaheader"]);
                        appendURL = Convert.ToString(smsproviderdata.Rows[0]["AdditionalURL"]);
                        Parameterorder = Convert.ToString(smsproviderdata.Rows[0]["ParameterOrder"]);


                        smsragstatus = _Message;

                        // A DBNull bulkcount leaves single sends in place. Example: bulkcount 5
                        // gives IsBulkSMS true and Maxlimitsms 5, while bulkcount 1 gives false
                        // and 1.
                        if (!smsproviderdata.Rows[0]["bulkcount"].Equals(System.DBNull.Value))
                        {
                            IsBulkSMS = Convert.ToInt32(smsproviderdata.Rows[0]["bulkcount"]) > 1 ? true : false;
                            Maxlimitsms = Convert.ToInt32(smsproviderdata.Rows[0]["bulkcount"]) > 1 ? Convert.ToInt32(smsproviderdata.Rows[0]["bulkcount"]) : 1;
                        }
                    }
                    // One gateway instance is created and reused for every batch; its properties
                    // are overwritten before each send.
                    RaltaLin.SMS.ISynoLin obj = null;
                    if (MemberData.Rows.Count > 0)
                    {
                        //---------------------------------------------------
                        //Reflection Started for GripTech SMS Send

                        Assembly sms = Assembly.LoadFrom(AppDomain.CurrentDomain.RelativeSearchPath.ToString() + @"\GripSMS.dll");

                        Type[] AllTypes = sms.GetTypes();
                        foreach (Type t in AllTypes)
                        {
                            // The gateway class is chosen by matching the provider's ClassName,
                            // case-insensitive and trimmed, against type names under
                            // raltalin.sms. If no type matches, obj stays null.
                            if (t.FullName.ToLower().CompareTo("raltalin.sms." + Convert.ToString(smsproviderdata.Rows[0]["ClassName"]).Trim().ToLower()) == 0)
                            {
                                // The matched type must implement RaltaLin.SMS.ISynoLin, or the
                                // cast throws and the outer catch logs it.
                                obj = (RaltaLin.SMS.ISynoLin)Activator.CreateInstance(t);
                                break;
                            }
                        }

                        //---------------------------------------------------

                        for (int i = 0; i <= MemberData.Rows.Count - 1; i++)
                        {
                            // Clears the previous batch so each send carries only its own numbers.
                            mobilenos.Remove(0, mobilenos.Length);
                            if (IsBulkSMS)
                            {
                                // Moves i forward once for each number it takes, and stops early
                                // when the rows run out. Example: with bulkcount 3 and 7 rows, the
                                // batches are rows 0–2, 3–5 and then row 6 alone.
                                for (int j = 0; j <= Maxlimitsms - 1; j++)
                                {
                                    if (MemberData.Rows.Count - 1 >= i)
                                    {

                                        // The first number of a batch is added without a leading
                                        // comma, and later ones with one, giving "n1,n2,n3".
                                        if (string.IsNullOrEmpty(mobilenos.ToString().Trim()))
                                        {
                                            mobilenos.Append(Convert.ToString(MemberData.Rows[i]["Mobileno"]));
                                        }
                                        else
                                        {
                                            mobilenos.Append("," + Convert.ToString(MemberData.Rows[i]["Mobileno"]));
                                        }
                                        i++;
                                    }
                                    else
                                        break;
                                }
                                // Steps back one, because the for loop's own i++ would otherwise
                                // skip the first row of the next batch.
                                i--;
                            }
                            else
                            {
                                mobilenos.Append(Convert.ToString(MemberData.Rows[i]["Mobileno"]));
                            }

                            obj.username = username;
                            obj.password = password;
                            obj.senderId = senderid;
                            obj.providerIPAddress = providerIPAddress;
                            obj.message = smsragstatus;
                            obj.cdmaheader = cdmaheader;
                            obj.appendurl = appendURL;
                            // For bulk sends this is the comma-joined batch; otherwise it is a
                            // single number.
                            obj.mobileno = mobilenos.ToString();
                            obj.isBulkSMS = IsBulkSMS;
                            obj.ParameterOrder = Parameterorder;
                            try
                            {
                                // If this throws, the batch is not added to smsLogsData; it is
                                // logged right away in the catch below, and the loop moves on to
                                // the next batch.
                                obj.sendSMS();

                                // Builds the text stored in the log: the fields joined with "&",
                                // skipping empty ones, with the password masked as **** and the
                                // message URL-encoded. Example: address "h", empty appendurl and
                                // username "u" give "h&u&****…".
                                var API = obj.providerIPAddress + (string.IsNullOrEmpty(obj.appendurl) ? obj.appendurl : ("&" + obj.appendurl)) + (string.IsNullOrEmpty(obj.username) ? obj.username : ("&" + obj.username)) + (string.IsNullOrEmpty(obj.password) ? obj.password : "&****") + (string.IsNullOrEmpty(obj.mobileno) ? obj.mobileno : ("&" + obj.mobileno)) + (string.IsNullOrEmpty(obj.cdmaheader) ? obj.cdmaheader : ("&" + obj.cdmaheader)) + (string.IsNullOrEmpty(HttpUtility.UrlEncode(obj.message)) ? HttpUtility.UrlEncode(obj.message) : ("&" + HttpUtility.UrlEncode(obj.message))) + (string.IsNullOrEmpty(obj.senderId) ? obj.senderId : ("&" + obj.senderId));                            
                                //add smslogs to list
                                var smsData = null as DataRow;
                                smsData = smsLogsData.NewRow();
                                smsData["mobileno"] = mobilenos.ToString();
                                // Read after sendSMS, so it holds the gateway's result for this
                                // batch.
                                smsData["msgStatus"] = obj.smsresult;
                                smsData["tenanatid"] = Tenantid;
                                smsData["date"] = datetimeNow;
                                smsData["message"] = smsragstatus;
                                smsData["sentby"] = UserId;
                                smsData["smsTemplateId"] = string.IsNullOrEmpty(TemplateID) ? "0" : TemplateID;
                                smsData["API"] = API;

                                smsLogsData.Rows.Add(smsData);

                                //the above code (smsLogsData) was mainlly used in bulk insertion
                            }
                            catch (Exception ex)
                            {

                                var API = obj.providerIPAddress + (string.IsNullOrEmpty(obj.appendurl) ? obj.appendurl : ("&" + obj.appendurl)) + (string.IsNullOrEmpty(obj.username) ? obj.username : ("&" + obj.username)) + (string.IsNullOrEmpty(obj.password) ? obj.password : "&****") + (string.IsNullOrEmpty(obj.mobileno) ? obj.mobileno : ("&" + obj.mobileno)) + (string.IsNullOrEmpty(obj.cdmaheader) ? obj.cdmaheader : ("&" + obj.cdmaheader)) + (string.IsNullOrEmpty(HttpUtility.UrlEncode(obj.message)) ? HttpUtility.UrlEncode(obj.message) : ("&" + HttpUtility.UrlEncode(obj.message))) + (string.IsNullOrEmpty(obj.senderId) ? obj.senderId : ("&" + obj.senderId));
                                // A failed batch is written on its own connection at once, with
                                // the full exception text as its status.
                                SqlHelper.ExecuteNonQuery(DataProvider.GetConnection(), "smslog_Insert", new MySqlParameter[]
                                { 
                                    new MySqlParameter("@mobileno", mobilenos.ToString()),
                                    new MySqlParameter("@msgStatus", ex.ToString()),
                                    new MySqlParameter("@tenanatid", Tenantid),
                                    new MySqlParameter("@date", datetimeNow),
                                    new MySqlParameter("@message",smsragstatus),
                                    new MySqlParameter("@sentby",UserId),
                                    new MySqlParameter("@smsTemplateId",string.IsNullOrEmpty(TemplateID) ? "0" : TemplateID),
                                     new MySqlParameter("@API",API)
                                });
                            }

                        }

                        #region Bulk SMS Insertion Query

                        // Runs after every batch has been tried, even when none succeeded and the
                        // table is empty.
                        MySqlCommand objCmnd = new MySqlCommand();
                        MySqlConnection objConn = null;
                        try
                        {
                        objConn = DataProvider.GetConnection();

                        objConn.Open();
                        objCmnd.Connection = objConn;
                        objCmnd.CommandType = CommandType.StoredProcedure;
                        objCmnd.CommandText = "Autosmslog_insert_bulk";

                        MySqlParameter ODataP = null;
                        // The whole table of successful sends is passed as one parameter to the
                        // bulk-insert procedure, as JSON rows (MySQL has no table-valued parameters).
                        ODataP = new MySqlParameter("@SMSLOGINSERT_TVP", Newtonsoft.Json.JsonConvert.SerializeObject(smsLogsData));

                        objCmnd.Parameters.Add(ODataP);

                        // An exception here is not caught locally; the finally block still runs,
                        // and the outer catch then logs the error.
                        objCmnd.ExecuteNonQuery();
                        }
                        finally
                        {
                            // objConn can still be null here if GetConnection threw, so the check
                            // is needed before closing.
                            if (objConn != null)
                            {
                                objConn.Close();
                            }
                            objCmnd.Dispose();
                        }

                        #endregion Bulk SMS Insertion Query
                    }
                }
                catch (Exception ex)
                {
                    // Catches errors from the provider lookup, time-zone conversion, assembly
                    // loading, the cast or the bulk insert. The API column is left empty, and
                    // mobilenos holds whatever batch was last built, possibly none.
                    SqlHelper.ExecuteNonQuery(DataProvider.GetConnection(), "smslog_Insert", new MySqlParameter[]
                         { 
                                new MySqlParameter("@mobileno", mobilenos.ToString()),
                                new MySqlParameter("@msgStatus", ex.ToString()),
                                new MySqlParameter("@tenanatid", Tenantid),
                                new MySqlParameter("@date", datetimeNow),
                                new MySqlParameter("@message",smsragstatus),
                                new MySqlParameter("@sentby",UserId),
                                new MySqlParameter("@smsTemplateId",string.IsNullOrEmpty(TemplateID) ? "0" : TemplateID),
                                new MySqlParameter("@API","")
                         });
                }
            }
        }
    }
}
