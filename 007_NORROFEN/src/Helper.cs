/*
 * Static helpers for application settings, MySQL stored-procedure and query calls, tenant
 * parameter lookup and outgoing email. The email path runs in three steps: SendMailWithAnyMailId
 * calls SetValue, which reads the tenant's "MailParam" rows through get_gymParameter, and then
 * hands those SMTP settings to SendMailWithoutSMTP. SendMailWithoutSMTP builds and sends the
 * message, and on failure it writes the exception to an error-log procedure. Two connection
 * providers are used: clsDataProvider for parameter and follow-up queries, and DataProvider for
 * logging and scheduling. The methods that take a MySqlTransaction leave commit and rollback to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using System.Net;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;
using System.Configuration;

namespace NORROFEN
{
    public class Helper
    {
        /// <summary>
        /// Stored procedure that LogEmail runs to queue a single email row.
        /// </summary>
        private const string PROC_MEMBER_QUEUEEMAIL_FORSENDINGEMAIL_SINGLE = "proc_member_Queueemail_forsendingEmail_Single";
        /// <summary>
        /// Returns null when the key is absent from appSettings, so callers must handle a missing
        /// key themselves.
        /// </summary>
        public static string GetAppConfigValue_bykey(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public static int FunSaveBatchData(DataTable ObjPriDt, string StrPriCommanyText, string StrPriTypeName, MySqlTransaction ObjPriTran, MySqlParameter[] ObjPriArrParam)
        {
            int IntResult = 0;
            MySqlParameter ParamData = null;

            try
            {
                using (MySqlCommand cmd = new MySqlCommand())
                {
                    cmd.Transaction = ObjPriTran;
                    // The command borrows the transaction's open connection so that it joins that
                    // transaction; a null transaction throws here, before anything runs.
                    cmd.Connection = cmd.Transaction.Connection;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = StrPriCommanyText;

                    ParamData = new MySqlParameter("@ObjPriTbl", ObjPriDt);
                    cmd.Parameters.Add(ParamData);
                    cmd.Parameters.AddRange(ObjPriArrParam);
                    IntResult = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                ParamData = null;
            }

            return IntResult;
        }

        /// <summary>
        /// Procedure names read by paymentType_Get and paymentType_Get_For_Freeze; each is called
        /// with only an Id value.
        /// </summary>
        private static string PaymentType = "getPaymentMode";
        private static string PaymentTypeForFreeze = "PaymentTypeForFreeze";
        /// <summary>
        /// Returns the tenant's active parameter rows whose trimmed PRM_Class equals the trimmed
        /// class name. Line feeds, carriage returns and tabs are removed from PRM_Value and
        /// PRM_TEXT, and PRM_Value is also trimmed.
        /// </summary>
        public static DataTable get_gymParameter(string parametre, bool blnBlank, string TENANTID)
        {

            string sql_query = "";
            string strTenantID = TENANTID;
            // With blnBlank set, a placeholder row (0, '0', 'Select', blanks) is unioned in.
            // Because rows are ordered by PRM_Id, that row sorts ahead of any row with a positive
            // id.
            if (blnBlank)
            {
                // The placeholder row must keep exactly eight columns to match the select list;
                // adding a column to the select without adding one here breaks the UNION.
                sql_query = "SELECT PRM_Id, ltrim(rtrim(REPLACE(REPLACE(REPLACE(PRM_Value, CHAR(10), ''), CHAR(13), ''), CHAR(9), ''))) as 'PRM_value',REPLACE(REPLACE(REPLACE(PRM_TEXT, CHAR(10), ''), CHAR(13), ''), CHAR(9), '') as 'PRM_TEXT' ,prm_Ed1,prm_Ed2,prm_Ed3,prm_Ed4,prm_Status FROM gym_Parameters where LTrim(RTrim(PRM_Class)) = @parametre and PRM_TenantID = @tenantId and prm_status = 'Active'  union select 0 , '0', 'Select','','','','','' order by PRM_Id Asc";
            }
            else
            {
                sql_query = "SELECT PRM_Id, ltrim(rtrim(REPLACE(REPLACE(REPLACE(PRM_Value, CHAR(10), ''), CHAR(13), ''), CHAR(9), ''))) as 'PRM_value',REPLACE(REPLACE(REPLACE(PRM_TEXT, CHAR(10), ''), CHAR(13), ''), CHAR(9), '') as 'PRM_TEXT',prm_Ed1,prm_Ed2,prm_Ed3,prm_Ed4,prm_Status FROM gym_Parameters where LTrim(RTrim(PRM_Class)) = @parametre and PRM_TenantID = @tenantId and prm_status = 'Active' order by PRM_Id Asc";
            }
            MySqlParameter[] sqlParams = new MySqlParameter[2];
            // The class name is trimmed before binding, so " MailParam " matches rows stored as
            // "MailParam"; a null class name throws here.
            sqlParams[0] = new MySqlParameter("@parametre", parametre.Trim());
            sqlParams[1] = new MySqlParameter("@tenantId", strTenantID);
            using (MySqlConnection con = clsDataProvider.GetConnection())
            {
                // Only the first result set is returned; the table is already filled before the
                // using block disposes the connection.
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(con, CommandType.Text, sql_query, sqlParams).Tables[0];
            }
        }
        /// <summary>
        /// Runs the follow-up auto-assign procedure and ignores its scalar result. The answer is
        /// read from param[3] after the call, so the caller must pass at least four parameters,
        /// with the fourth one receiving output. A null Value converts to 0.
        /// </summary>
        public static int FunGetAutoAssigneeID_Followup(MySqlParameter[] param)
        {
            int OutparamValue = 0;
            try
            {
                using (MySqlConnection connx = clsDataProvider.GetConnection())
                {
                    SqlHelper.ExecuteScalar(connx, "proc_GetPreviousAutoAssigned_Followup", param);
                }
                OutparamValue = Convert.ToInt32(param[3].Value);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return OutparamValue;
        }

        /// <summary>
        /// Runs the auto-assign procedure in the caller's transaction and returns the affected-row
        /// count; nothing is committed here.
        /// </summary>
        public static int FunSetAutoAssignee_ByType(MySqlTransaction tran, MySqlParameter[] param)
        {
            int retValue = 0;
            try
            {
                retValue = SqlHelper.ExecuteNonQuery(tran, "proc_SetAutoAssign_ByType", param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retValue;
        }

        /// <summary>
        /// Uses the read-replica-or-primary connection from clsDataProvider. The three values are
        /// passed positionally, so their order must match the procedure's parameter order.
        /// </summary>
        public static DataTable getTenantUserSettings(string userid, string companyid, string tenantId)
        {
            using (MySqlConnection connx = clsDataProvider.GetReadReplicaConnection_or_Connection_menu())
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(connx, "userAccessTemplate_getUserSettings", userid, companyid, tenantId).Tables[0];
            }
        }
        public static DataTable paymentType_Get(int Id)
        {
            using (MySqlConnection connx = clsDataProvider.GetConnection())
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(connx, PaymentType, Id).Tables[0];
            }
        }
        public static DataTable paymentType_Get_For_Freeze(int Id)
        {
            using (MySqlConnection connx = clsDataProvider.GetConnection())
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(connx, PaymentTypeForFreeze, Id).Tables[0];
            }
        }
        /// <summary>
        /// Returns "" for DBNull and for whitespace-only values; any other value comes back
        /// untrimmed. For example, "  5 " stays "  5 " and "   " becomes "".
        /// </summary>
        public static string GetValue_Normal(object objvalue)
        {
            string strvalue = "";

            // The Equals call is made on objvalue itself, so a C# null argument throws rather than
            // returning "".
            if (!objvalue.Equals(DBNull.Value))
            {
                if (!string.IsNullOrEmpty(Convert.ToString(objvalue).Trim()))
                {
                    strvalue = objvalue.ToString();
                }
            }
            else
            {
                strvalue = "";
            }

            return strvalue;
        }
        /// <summary>
        /// True only for whole numbers in Int32 range: "42" is true, while "3.5", "2147483648" and
        /// null are false.
        /// </summary>
        public static bool IsNumeric(string input)
        {
            int test;
            return int.TryParse(input, out test);
        }
        /// <summary>
        /// fromMail becomes the visible sender, while the tenant's MailFrom setting is used only as
        /// the SMTP login name. Exceptions from loading the settings are wrapped in "Unable to send
        /// Mail.". Send failures are handled inside SendMailWithoutSMTP, and this method does not
        /// read its return value.
        /// </summary>
        public static void SendMailWithAnyMailId(string fromMail, string strTo, string strBody, string strSubject, string Tenantid = "", string[] strAttachment = null, string bcc = null)
        {
            string MailFrom = "", MailPassword = "", MailSmtpServer = "";
            int Mailport = 0;
            string isssl = "";
            try
            {
                SetValue(ref MailFrom, ref MailPassword, ref MailSmtpServer, ref Mailport, ref isssl, Tenantid);
                DataTable Dt = new DataTable();
                SendMailWithoutSMTP(fromMail, MailFrom, MailPassword, strTo, strBody, strSubject, MailSmtpServer, Mailport, isssl, strAttachment, bcc);
            }
            catch (Exception Ex)
            {
                throw new Exception("Unable to send Mail.", Ex);
            }
        }

        /// <summary>
        /// Sends an HTML message. It returns 1 after a successful send and 0 after a failed send
        /// has been logged; if the logging itself throws, it returns that exception object.
        /// </summary>
        private static object SendMailWithoutSMTP(string mailFrom, string strFrom, string strPwd, string strTo, string strBody, string strSub, string smtpServer, int portNo, string IsSSL, string[] mailattacch = null, string bcc = null)
        {
            try
            {
                try
                {
                    //Create a new mail message
                    MailMessage ObjMsg = new MailMessage(mailFrom, strTo, strSub, strBody);
                    // bcc is added as one address string.
                    if (bcc != null)
                    {
                        ObjMsg.Bcc.Add(bcc);
                    }

                    ObjMsg.IsBodyHtml = true;

                    System.Net.Mail.Attachment Att = null;
                    string Fname = "";
                    if (mailattacch != null)
                    {
                        // Each entry is treated as a file path, and the file is opened when its
                        // Attachment is created.
                        foreach (string s in mailattacch)
                        {
                            Fname = s;
                            Att = new System.Net.Mail.Attachment(s);
                            ObjMsg.Attachments.Add(Att);
                        }
                    }
                    var Credential = new NetworkCredential(strFrom, strPwd);

                    //Create the smtp object
                    var Smtp = new SmtpClient(smtpServer, portNo);
                    // SSL is enabled only when the setting equals "yes" in any letter case; any
                    // other value, including "", leaves SSL off.
                    if (IsSSL.ToLower() == "yes") Smtp.EnableSsl = true;
                    // Default credentials are turned off so that the tenant's login and password
                    // are the ones sent to the server.
                    Smtp.UseDefaultCredentials = false;

                    Smtp.Credentials = Credential;

                    //send the mail
                    Smtp.Send(ObjMsg);
                    return 1;

                }
                catch (Exception ex)
                {
                    // The log row holds the full exception text, an empty URL and the local time
                    // of the failure.
                    MySqlParameter[] paramArr = new MySqlParameter[3];
                    paramArr[0] = new MySqlParameter("@ErrorExeption", ex.ToString());
                    paramArr[1] = new MySqlParameter("@ErrorURL", "");
                    paramArr[2] = new MySqlParameter("@ErrorDate", DateTime.Now);
                    int count;
                    // The error is logged on a new connection built from the connection string,
                    // separate from any caller transaction.
                    using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
                    {
                        count = SqlHelper.ExecuteNonQuery(con, "errorLog_Insert", paramArr);
                    }

                    return 0;
                }
            }
            catch (Exception logEx)
            {
                return logEx;
            }

        }

        /// <summary>
        /// Fills the five SMTP settings from the tenant's "MailParam" rows by matching PRM_Text
        /// case-insensitively. Rows that match no setting are skipped. If a setting appears twice,
        /// the later row in PRM_Id order wins; a missing setting keeps the caller's initial value
        /// ("" or 0).
        /// </summary>
        private static void SetValue(ref string MailFrom, ref string MailPassword, ref string MailSmtpServer, ref int Mailport, ref string isssl, string tenantid = "")
        {
            var Dt = new DataTable();
            try
            {

                Dt = get_gymParameter("MailParam", false, tenantid);

                if (Dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in Dt.Rows)
                    {
                        // "PRM_Text" and "prm_value" differ in case from the query aliases;
                        // DataRow lookup falls back to a case-insensitive column match, so they
                        // still resolve.
                        if (Convert.ToString(dr["PRM_Text"]).ToLower() == "mailfrom")
                            MailFrom = Convert.ToString(dr["prm_value"]);
                        if (Convert.ToString(dr["PRM_Text"]).ToLower() == "mailpassword")
                            MailPassword = Convert.ToString(dr["prm_value"]);
                        if (Convert.ToString(dr["PRM_Text"]).ToLower() == "mailsmtpserver")
                            MailSmtpServer = Convert.ToString(dr["prm_value"]);
                        // A non-numeric port value makes Convert.ToInt32 throw a FormatException,
                        // which is then rethrown.
                        if (Convert.ToString(dr["PRM_Text"]).ToLower() == "mailportno")
                            Mailport = Convert.ToInt32(dr["prm_value"]);
                        if (Convert.ToString(dr["PRM_Text"]).ToLower() == "isssl")
                            isssl = Convert.ToString(dr["prm_value"]);


                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Queues one email through the single-email procedure on a DataProvider connection and
        /// returns the affected-row count.
        /// </summary>
        public static int LogEmail(MySqlParameter[] param)
        {
            int iRowAffected = 0;

            using (MySqlConnection con = DataProvider.GetConnection())
            {
                try
                {
                    iRowAffected = SqlHelper.ExecuteNonQuery(con, PROC_MEMBER_QUEUEEMAIL_FORSENDINGEMAIL_SINGLE, param);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return iRowAffected;
        }
        public static MySqlParameter[] GetParameter(DataTable dt)
        {

            MySqlParameter[] destinationParent_ParamObj = new MySqlParameter[dt.Columns.Count];


            for (int i = 0; i <=
            (dt.Columns.Count - 1); i++)
            {
                destinationParent_ParamObj[i] = new MySqlParameter("@" + dt.Columns[i].ColumnName, dt.Rows[0][i]);
            }


            return destinationParent_ParamObj;
        }
        //get future datedd scedule for all details for new email
        private static string S_PROC_GETAPPOINMENTOF_MEMBERSHIP_BYDATE = "proc_GetAppoinmentOf_Membership_bydate";
        /// <summary>
        /// Runs the future-dated schedule procedure and returns only its first result set.
        /// </summary>
        public static DataTable Get_FutureDated_Schedule(MySqlParameter[] param)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(connx, S_PROC_GETAPPOINMENTOF_MEMBERSHIP_BYDATE, param).Tables[0];
            }
        }
    }
}
