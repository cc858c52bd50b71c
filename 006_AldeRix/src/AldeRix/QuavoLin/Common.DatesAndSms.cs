/*
 * Static helpers that turn database values into fixed-format date strings and 0/1 flags, send
 * appointment and class SMS messages from stored templates, build MySQL statements that load a
 * DataTable into a temporary table, pick a member's home club, and read tenant payment settings.
 * Both SMS senders follow the same path. They fetch the member and schedule row and choose a
 * template: the expiry-change template when the member's product is expired, otherwise the one
 * mapped from the SMS type by ApponintmentStatusType. They send only when the template lists the
 * appointment's status, fill the placeholder tokens, and hand the text to SendSMS. The table
 * formatters call ToDateTime for each cell and rewrite the table in place.
 */
using System;
using System.Data;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using Ionic.Zlib;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using AldeRix.VelneVik;
using PRITANIX;
using AldeRix.CylaRio;
using System.Linq;

namespace AldeRix.QuavoLin
{
    public partial class Common
    {
        /// <summary>
        /// Returns the value as text in yyyy-MM-dd HH:mm:ss (24-hour) form. It returns null for
        /// null, for DBNull, for a value whose string form is empty, and for anything that cannot
        /// be converted. Strings are parsed with the current culture by Convert.ToDateTime.
        /// </summary>
        public static string ToDateTime(object _datetime)
        {
            string strDate = null;

            if (_datetime == null)
            {
                return null;
            }
            else if (_datetime == DBNull.Value)
            {
                return null;
            }
            else if (string.IsNullOrEmpty(Convert.ToString(_datetime)))
            {

                return null;
            }
            else
            {
                try
                {
                    // DateTimeOffset is not IConvertible, so Convert.ToDateTime would throw on it.
                    // This branch takes its DateTime part instead, which keeps the clock time as
                    // stored and drops the offset without converting to UTC or local time.
                    if (_datetime.GetType().ToString().ToLower() == "system.datetimeoffset")
                        strDate = ((DateTimeOffset)_datetime).DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    else
                        strDate = Convert.ToDateTime(_datetime).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception ex)
                {
                    // Any conversion failure, such as an unparseable string or an int, yields null
                    // instead of an exception for the caller.
                    strDate = null;
                }



                return strDate;
            }
        }
        /// <summary>
        /// Same checks and conversion as ToDateTime, but the result keeps only the date as
        /// yyyy-MM-dd; the time is dropped, not rounded.
        /// </summary>
        public static string ToDate(object _datetime)
        {
            string strDate = null;

            if (_datetime == null)
            {
                return null;
            }
            else if (_datetime == DBNull.Value)
            {
                return null;
            }
            else if (string.IsNullOrEmpty(Convert.ToString(_datetime)))
            {

                return null;
            }
            else
            {
                try
                {
                    if (_datetime.GetType().ToString().ToLower() == "system.datetimeoffset")
                        strDate = ((DateTimeOffset)_datetime).DateTime.ToString("yyyy-MM-dd");
                    else
                        strDate = Convert.ToDateTime(_datetime).ToString("yyyy-MM-dd");
                }
                catch (Exception ex)
                {
                    strDate = null;
                }



                return strDate;
            }
        }

        /// <summary>
        /// Rewrites the listed columns of dt in place and returns the same table. Only DateTime and
        /// Bit keys change cells. Each named column must exist, or the row indexer throws.
        /// </summary>
        public static DataTable FormatDataTableColumn(Dictionary<DbDataType, string[]> dicColkeyValue, DataTable dt)
        {
            // A table with no rows is returned untouched, so the column names are never checked
            // against it.
            if (dt.Rows.Count > 0)
            {
                foreach (var clskey in dicColkeyValue.Keys)
                {
                    if (clskey == DbDataType.DateTime)
                    {
                        string[] dtColNames = dicColkeyValue[clskey];
                        foreach (var cl in dtColNames)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                // Each cell is replaced by ToDateTime's formatted string, or by
                                // null when the value is empty or cannot be converted.
                                dr[cl] = Common.ToDateTime(dr[cl]);
                            }
                        }
                    }
                    // Bit columns collapse to 0 or 1. Empty or DBNull becomes 0, and 'true' or '1'
                    // in any case and with surrounding spaces becomes 1. Anything else, e.g.
                    // 'false', 'yes' or '2', becomes 0.
                    if (clskey == DbDataType.Bit)
                    {
                        string[] dtColNames = dicColkeyValue[clskey];
                        foreach (var cl in dtColNames)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                if (string.IsNullOrEmpty(Convert.ToString(dr[cl])))
                                {
                                    dr[cl] = 0;
                                }
                                else
                                {
                                    if (Convert.ToString(dr[cl]).Trim().ToLower() == "true" || Convert.ToString(dr[cl]).Trim().ToLower() == "1")
                                    {
                                        dr[cl] = 1;
                                    }
                                    else
                                    {
                                        dr[cl] = 0;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// Sends one SMS to the member's mobile number for the given schedule entry. Nothing is
        /// sent when the details query returns no row, no template row comes back, or the template
        /// does not list the appointment's status. Only the first row of each result set is read.
        /// </summary>
        public static void SendAppointmentSMS(string smstype, long xrefScheduleId, int memberid, int tenantid, int userid, string pagename, string username)
        {
            String countrycodeStatus = null;
            String countrycodeField = "";
            countrycodeStatus = MemberCommonDAL.GetCountryCode(tenantid);
            string templatetext = null;
            string msgdestination = "";
            DateTimeOffset StartDate = new DateTimeOffset();
            DateTimeOffset EndDate = new DateTimeOffset();
            DataTable dtForUsers = new DataTable();
            string multistatus = "";

            if (countrycodeStatus == "yes")
            {
                countrycodeField = " isnull(meco_MobileCountryCode,'')";
            }

            MySqlParameter[] parameters = new MySqlParameter[] { new MySqlParameter("@memberid", memberid), new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@XrefScheduleId", xrefScheduleId) };
            // The procedure takes the member, tenant and schedule ids. Its first result table must
            // carry every member, appointment and product column read below by name, otherwise the
            // row indexer throws.
            DataSet ds = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Proc_getMemberDetialstoSendSMS_New", parameters);
            DataTable dtblDetails = ds.Tables[0];
            if (dtblDetails != null)
            {
                if (dtblDetails.Rows.Count > 0)
                {
                    // These conversions throw if the procedure returns a null date.
                    StartDate = Convert.ToDateTime(dtblDetails.Rows[0]["StartDate"]);
                    EndDate = Convert.ToDateTime(dtblDetails.Rows[0]["EndDate"]);
                    DataTable dtblTempType = new DataTable();
                    // An expired product overrides the SMS type: the template is looked up under
                    // the fixed key 'Membership expiry date change' instead of the key mapped from
                    // smstype.
                    if (Convert.ToInt16(dtblDetails.Rows[0]["mepi_status"]) == (int)MemberProductStatus.EXPIRED)
                    {
                        // Values are passed positionally as tenant id, template key and member id.
                        dtblTempType = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "proc_TemplateForLiveSMS_GetAll", new object[] { tenantid, "Membership expiry date change", memberid }).Tables[0];
                    }
                    else
                    {
                        dtblTempType = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "proc_TemplateForLiveSMS_GetAll", new object[] { tenantid, ApponintmentStatusType(smstype), memberid }).Tables[0];
                    }
                    if (dtblTempType.Rows.Count > 0)
                    {
                        multistatus = Convert.ToString(dtblTempType.Rows[0]["smtp_appointmentstatus_multi"]);
                        if (dtblDetails.Rows.Count > 0)
                        {
                            // smtp_appointmentstatus_multi holds the statuses the template applies
                            // to. IndexOf is a plain substring search, so the status id only needs
                            // to occur somewhere in that text, e.g. '5' is found in '2,5,7'.
                            if (multistatus.IndexOf(Convert.ToString(dtblDetails.Rows[0]["AppStatusId"])) > -1)
                            {
                                templatetext = Convert.ToString(dtblTempType.Rows[0]["smtp_Template_text"]);
                                // Tokens are replaced one after another, each call replacing every
                                // occurrence. DBNull columns become empty text.
                                templatetext = templatetext.Replace("MEMBERID", dtblDetails.Rows[0]["memberid"].ToString());
                                templatetext = templatetext.Replace("FIRSTNAME", dtblDetails.Rows[0]["meco_FirstName"].ToString());
                                templatetext = templatetext.Replace("LASTNAME", dtblDetails.Rows[0]["meco_LastName"].ToString());
                                templatetext = templatetext.Replace("CENTERNAME", dtblDetails.Rows[0]["tent_Name"].ToString());
                                templatetext = templatetext.Replace("PURPOSENAME", dtblDetails.Rows[0]["PurposeName"].ToString());
                                // 't' gives the short time and 'D' the long date in the current
                                // thread culture, so the wording follows that culture. Only the
                                // time part of EndDate is used.
                                templatetext = templatetext.Replace("STARTTIME", StartDate.ToString("t"));
                                templatetext = templatetext.Replace("STARTDATE", StartDate.ToString("D"));
                                templatetext = templatetext.Replace("ENDTIME", EndDate.ToString("t"));
                                templatetext = templatetext.Replace("APPOINTMENTSTATUS", dtblDetails.Rows[0]["AppStatus"].ToString());
                                templatetext = templatetext.Replace("APPTSOURCE", dtblDetails.Rows[0]["APPTSOURCE"].ToString());
                                templatetext = templatetext.Replace("APPTWITH", dtblDetails.Rows[0]["APPTWITH"].ToString());
                                // Product tokens are filled only for expired products; for other
                                // products they stay literal in the text. ACTIVATIONDATE and
                                // EXPIRYDATE are replaced before OLDACTIVATION_DATE and
                                // OLDEXPIRY_DATE, and the underscore in the old tokens keeps them
                                // from containing the shorter ones. These dates go in with their
                                // default string form, not ToDate's yyyy-MM-dd.
                                if (Convert.ToInt16(dtblDetails.Rows[0]["mepi_status"]) == (int)MemberProductStatus.EXPIRED)
                                {
                                    templatetext = templatetext.Replace("ACTIVATIONDATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ActivationDate"]));
                                    templatetext = templatetext.Replace("EXPIRYDATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ExpiryDate"]));
                                    templatetext = templatetext.Replace("OLDACTIVATION_DATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ActivationDate_Old"]));
                                    templatetext = templatetext.Replace("OLDEXPIRY_DATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ExpiryDate_Old"]));
                                    templatetext = templatetext.Replace("MEMBERSHIPNAME", Convert.ToString(dtblDetails.Rows[0]["ProductName"]));
                                    templatetext = templatetext.Replace("MEMBERSHIPTYPE", Convert.ToString(dtblDetails.Rows[0]["ProductType"]));
                                }
                                #region send sms

                                // The template's smtp_Id goes along with the caller's user id,
                                // page name and user name; all ids are passed as strings.
                                SendSMS(
                                  Convert.ToString(dtblDetails.Rows[0]["meco_MobileNo"]),
                                    Convert.ToString(memberid), Convert.ToString(tenantid),
                                 templatetext, Convert.ToString(userid), Convert.ToString(dtblTempType.Rows[0]["smtp_Id"]),pagename,username);
                                #endregion
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Same lookup, template choice, status check and token filling as SendAppointmentSMS, but
        /// the message goes to the user's mobile number from the details row instead of the
        /// member's. The MEMBERID token is not replaced here, so it stays literal.
        /// </summary>
        public static void SendAppointmentSMS_ForUsers(string smstype, long xrefScheduleId, int memberid, int tenantid, int userid, string pagename, string username)
        {
            String countrycodeField = "";
            string templatetext = null;
            string msgdestination = "";
            DateTimeOffset StartDate = new DateTimeOffset();
            DateTimeOffset EndDate = new DateTimeOffset();
            DataTable dtForUsers = new DataTable();
            string multistatus = "";

            MySqlParameter[] parameters = new MySqlParameter[] { new MySqlParameter("@memberid", memberid), new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@XrefScheduleId", xrefScheduleId) };
            DataSet ds = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Proc_getMemberDetialstoSendSMS_New", parameters);
            DataTable dtblDetails = ds.Tables[0];
            if (dtblDetails != null)
            {
                if (dtblDetails.Rows.Count > 0)
                {
                    StartDate =  Convert.ToDateTime(dtblDetails.Rows[0]["StartDate"]);
                    EndDate = Convert.ToDateTime(dtblDetails.Rows[0]["EndDate"]);
                    DataTable dtblTempType = new DataTable();
                    if (Convert.ToInt16(dtblDetails.Rows[0]["mepi_status"]) == (int)MemberProductStatus.EXPIRED)
                    {
                        dtblTempType = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "proc_TemplateForLiveSMS_GetAll", new object[] { tenantid, "Membership expiry date change", memberid }).Tables[0];
                    }
                    else
                    {
                        dtblTempType = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "proc_TemplateForLiveSMS_GetAll", new object[] { tenantid, ApponintmentStatusType(smstype), memberid }).Tables[0];
                    }
                    if (dtblTempType.Rows.Count > 0)
                    {
                        multistatus = Convert.ToString(dtblTempType.Rows[0]["smtp_appointmentstatus_multi"]);
                        if (dtblDetails.Rows.Count > 0)
                        {
                            if (multistatus.IndexOf(Convert.ToString(dtblDetails.Rows[0]["AppStatusId"])) > -1)
                            {
                                // With a country code and a number, the two are joined with
                                // nothing between, e.g. 'CC' and 'NNN' give 'CCNNN'. With a
                                // country code but no number the destination stays empty, and with
                                // no country code the bare number is used, possibly empty. SendSMS
                                // is still called when the destination is empty.
                                if (!string.IsNullOrEmpty(Convert.ToString(dtblDetails.Rows[0]["user_MobileCountryCode"])))
                                {
                                    if (!string.IsNullOrEmpty(Convert.ToString(dtblDetails.Rows[0]["user_MobileNo"])))
                                    {
                                        msgdestination = Convert.ToString(dtblDetails.Rows[0]["user_MobileCountryCode"]) + Convert.ToString(dtblDetails.Rows[0]["user_MobileNo"]);
                                    }
                                }
                                else
                                {
                                    msgdestination = Convert.ToString(dtblDetails.Rows[0]["user_MobileNo"]);
                                }

                                templatetext = Convert.ToString(dtblTempType.Rows[0]["smtp_Template_text"]);
                                templatetext = templatetext.Replace("FIRSTNAME", dtblDetails.Rows[0]["meco_FirstName"].ToString());
                                templatetext = templatetext.Replace("LASTNAME", dtblDetails.Rows[0]["meco_LastName"].ToString());
                                templatetext = templatetext.Replace("CENTERNAME", dtblDetails.Rows[0]["tent_Name"].ToString());
                                templatetext = templatetext.Replace("PURPOSENAME", dtblDetails.Rows[0]["PurposeName"].ToString());
                                templatetext = templatetext.Replace("STARTTIME", StartDate.ToString("t"));
                                templatetext = templatetext.Replace("STARTDATE", StartDate.ToString("D"));
                                templatetext = templatetext.Replace("ENDTIME", EndDate.ToString("t"));
                                templatetext = templatetext.Replace("APPOINTMENTSTATUS", dtblDetails.Rows[0]["AppStatus"].ToString());
                                templatetext = templatetext.Replace("APPTSOURCE", dtblDetails.Rows[0]["APPTSOURCE"].ToString());
                                templatetext = templatetext.Replace("APPTWITH", dtblDetails.Rows[0]["APPTWITH"].ToString());
                                if (Convert.ToInt16(dtblDetails.Rows[0]["mepi_status"]) == (int)MemberProductStatus.EXPIRED)
                                {
                                    templatetext = templatetext.Replace("ACTIVATIONDATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ActivationDate"]));
                                    templatetext = templatetext.Replace("EXPIRYDATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ExpiryDate"]));
                                    templatetext = templatetext.Replace("OLDACTIVATION_DATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ActivationDate_Old"]));
                                    templatetext = templatetext.Replace("OLDEXPIRY_DATE", Convert.ToString(dtblDetails.Rows[0]["Mepi_ExpiryDate_Old"]));
                                    templatetext = templatetext.Replace("MEMBERSHIPNAME", Convert.ToString(dtblDetails.Rows[0]["ProductName"]));
                                    templatetext = templatetext.Replace("MEMBERSHIPTYPE", Convert.ToString(dtblDetails.Rows[0]["ProductType"]));
                                }
                                #region send sms
                                SendSMS(msgdestination, Convert.ToString(memberid), Convert.ToString(tenantid),
                                 templatetext, Convert.ToString(userid), Convert.ToString(dtblTempType.Rows[0]["smtp_Id"]), pagename, username);
                                #endregion
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Maps a lower-cased SMS type key to the template key passed to
        /// proc_TemplateForLiveSMS_GetAll; single and recurring variants of the same event share
        /// one key. An unmatched key is returned unchanged, with its original casing, and a null
        /// argument throws at ToLower.
        /// </summary>
        public static string ApponintmentStatusType(string SMStype)
        {
            switch (SMStype.ToLower())
            {
                case "single_appointment_creation":
                    {
                        SMStype = "Appointment Creation";
                        break;
                    }
                case "single_appointment_update":
                    {
                        SMStype = "Appointment Update";
                        break;
                    }
                case "recurr_appointment_creation":
                    {
                        SMStype = "Appointment Creation";
                        break;
                    }
                case "recurr_appointment_udpate":
                    {
                        SMStype = "Appointment Update";
                        break;
                    }
                case "appointment_status_update":
                    {
                        SMStype = "Appointment Status Update";
                        break;
                    }
                case "appointment_creation_for_apptwith":
                   {
                        SMStype = "Appointment Creation for ApptWith";
                        break;
                   }
                case "appointment_removed_for_apptwith":
                    {
                        SMStype = "Appointment removed for ApptWith";
                        break;
                    }
                case "appointment_cancelled_for_apptwith":
                    {
                        SMStype = "Appointment Cancelled for ApptWith";
                        break;
                    }
                   
                // Class events map to the SENDSMS_FOR_CLASS_ constants instead of literals, and
                // class status updates share the update constant with edits.
                case "single_class_creation":
                    {
                        SMStype = SENDSMS_FOR_CLASS_CREATION;
                        break;
                    }
                case "single_class_update":
                    {
                        SMStype = SENDSMS_FOR_CLASS_UPDATE;
                        break;
                    }
                case "class_status_update":
                    {
                        SMStype = SENDSMS_FOR_CLASS_UPDATE;
                        break;
                    }
                case "class_client_added":
                    {
                        SMStype = SENDSMS_FOR_CLASS_Client_ADDED;
                        break;
                    }
                case "class_client_removed":
                    {
                        SMStype = SENDSMS_FOR_CLASS_Client_REMOVED;
                        break;
                    }
                case "class_creation_for_apptwith":
                   {
                        SMStype = "Class Creation for ApptWith";
                        break;
                   }
                case "class_removed_for_apptwith":
                    {
                        SMStype = "Class removed for ApptWith";
                        break;
                    }
                case "class_cancelled_for_apptwith":
                    {
                        SMStype = "Class Cancelled for ApptWith";
                        break;
                    }
                   
                case "recurr_class_creation":
                    {
                        SMStype = SENDSMS_FOR_CLASS_CREATION;
                        break;
                    }
                case "recurr_class_udpate":
                    {
                        SMStype = SENDSMS_FOR_CLASS_UPDATE;
                        break;
                    }
            }
            return SMStype;
        }
        /// <summary>
        /// Builds two MySQL statements that copy dt into a temporary table named temp_data. Element
        /// 0 creates it with one text column per DataTable column, and element 1 inserts every row
        /// in one multi-row insert. Run element 0 first on the same connection, because a MySQL
        /// temporary table is visible only to the session that created it.
        /// </summary>
        public static String[] dttoquery(DataTable dt)
        {
            String createtemp = "create temporary table temp_data (";
            String insertintotemp = "insert into temp_data values";
            // Example: columns A and B with rows (x, empty) and (y, z) yield 'create temporary
            // table temp_data (`A` text,`B` text );' and 'insert into temp_data
            // values('x',null),('y','z');'.
            for (int rows = 0; rows < dt.Rows.Count; rows++)
            {
                insertintotemp = insertintotemp + "(";
                for (int col = 0; col < dt.Columns.Count; col++)
                {
                    if (col == dt.Columns.Count - 1)
                    {
                        // The column list is written only while handling row 0, so dt needs at
                        // least one row for the create statement to be complete. Backticks in a
                        // name are doubled so it stays one quoted identifier.
                        if (rows == 0)
                            createtemp = createtemp + "`" + dt.Columns[col].ColumnName.Replace("`", "``") + "` text );";
                        // Empty or whitespace-only values, DBNull included, become SQL null. Other
                        // values keep their spaces and are escaped by MySqlHelper.EscapeString
                        // before quoting.
                        if (string.IsNullOrEmpty(dt.Rows[rows][col].ToString().Trim()))
                        {
                            insertintotemp = insertintotemp + "null),";
                        }
                        else
                        {
                            insertintotemp = insertintotemp + "'" + MySqlHelper.EscapeString(Convert.ToString(dt.Rows[rows][col])) + "'),";
                        }
                    }
                    else
                    {
                        if (rows == 0)
                            createtemp = createtemp + "`" + dt.Columns[col].ColumnName.Replace("`", "``") + "` text,";
                        if (string.IsNullOrEmpty(dt.Rows[rows][col].ToString().Trim()))
                        {
                            insertintotemp = insertintotemp + "null,";
                        }
                        else
                        {
                            insertintotemp = insertintotemp + "'" + MySqlHelper.EscapeString(Convert.ToString(dt.Rows[rows][col])) + "',";
                        }

                    }
                }
            }
            // Drops the comma after the last row tuple and ends the statement.
            insertintotemp = (insertintotemp.Substring(0, insertintotemp.Length - 1)) + ";";

            String[] arrquery = new String[2];
            arrquery[0] = createtemp; arrquery[1] = insertintotemp;

            return arrquery;
        }

        /// <summary>
        /// autocommit is a MySQL session setting, so this applies to the session behind the
        /// transaction's connection and lasts until changed there.
        /// </summary>
        public static void setAutoCommit0(MySqlTransaction mytran)
        {
            SqlHelper.ExecuteNonQuery(mytran, CommandType.Text, "SET autocommit = 0");
        }
        /// <summary>
        /// Runs on a connection from DataProvider.GetConnection, so it sets autocommit for that
        /// connection's session only.
        /// </summary>
        public static void setAutoCommit1()
        {
            SqlHelper.ExecuteNonQuery(DataProvider.GetConnection(), CommandType.Text, "SET autocommit = 1");
        }
        /// <summary>
        /// Rewrites the cells at the given column indexes in place with ToDateTime's string or
        /// null, then returns the same table. Each cell is turned into a string first, so DBNull
        /// becomes empty and then null. A DateTimeOffset goes through string parsing, not
        /// ToDateTime's offset branch.
        /// </summary>
        public static DataTable dt_dateformater(DataTable dt, int[] cols)
        {
            for (int dtcol = 0; dtcol < cols.Length; dtcol++)
            {
                for (int row = 0; row < dt.Rows.Count; row++)
                {
                    dt.Rows[row][cols[dtcol]] = Common.ToDateTime(dt.Rows[row][cols[dtcol]].ToString());
                }
            }
            return dt;
        }

        /// <summary>
        /// Fixed codes for the two sources: Campaign is 1 and EmailScheduler is 2.
        /// </summary>
        public static class CampaignOREmailScheduler
        {
            public static int Campaign
            {
                get
                {
                    return 1;
                }
            }
            public static int EmailScheduler
            {
                get
                {
                    return 2;
                }
            }
        }
        /// <summary>
        /// Picks the member's home club tenant id from GetMemberHomeClub_SP inside the given
        /// transaction, or 0 when no row qualifies. Rows are read in the procedure's order, and the
        /// first row with status 3, 6, 1 or 0 is returned at once. Row order, not the status value,
        /// decides between those, e.g. a status 1 row ahead of a status 3 row is returned.
        /// </summary>
        public int GethomeclubId(int MemberId, MySqlTransaction tran)
        {
            int homeclubid = 0;
            string Expirydate = "";
            MySqlParameter[] parameters = new MySqlParameter[] { new MySqlParameter("@MemberId", MemberId) };
            DataTable dt = SqlHelper.ExecuteDataset(tran, "GetMemberHomeClub_SP", parameters).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    // principle status
                    if (dt.Rows[i]["Status"].ToString() == "3" | dt.Rows[i]["Status"].ToString() == "6")
                    {
                        homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        return homeclubid;
                    }
                    // temp transfered
                    if (dt.Rows[i]["Status"].ToString() == "1")
                    {
                        homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        return homeclubid;
                    }
                    // pending
                    if (dt.Rows[i]["Status"].ToString() == "0")
                    {
                        homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        return homeclubid;
                    }
                    // expired, current
                    if (dt.Rows[i]["Status"].ToString() == "2" | dt.Rows[i]["Status"].ToString() == "5")
                    {
                        // Among status 2 and 5 rows, the one with the latest ProductExpiryDate
                        // wins, and on equal dates the earlier row is kept. Example: (2, tenant 7,
                        // earlier date) then (5, tenant 9, later date) yields 9. Dates are held as
                        // text and parsed back with the current culture. A later row with status
                        // 3, 6, 1 or 0 still returns immediately and overrides this choice.
                        if (Expirydate == "")
                        {
                            Expirydate = dt.Rows[i]["ProductExpiryDate"].ToString();
                            homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        }
                        else
                        {
                            if (DateTime.Parse(Expirydate) < Convert.ToDateTime(dt.Rows[i]["ProductExpiryDate"].ToString()))
                            {
                                Expirydate = dt.Rows[i]["ProductExpiryDate"].ToString();
                                homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                            }
                        }
                    }
                }
            }

            return homeclubid;
        }

        /// <summary>
        /// Same selection as the transaction overload, run on the given connection, except that
        /// status 2 rows are skipped whenever the result has any status 5 row.
        /// </summary>
        public int GethomeclubId(int MemberId, MySqlConnection conn)
        {
            int homeclubid = 0;
            string Expirydate = "";
            MySqlParameter[] parameters = new MySqlParameter[] { new MySqlParameter("@MemberId", MemberId) };
            DataTable dt = SqlHelper.ExecuteDataset(conn, "GetMemberHomeClub_SP", parameters).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    // principle status
                    if (dt.Rows[i]["Status"].ToString() == "3" | dt.Rows[i]["Status"].ToString() == "6")
                    {
                        homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        return homeclubid;
                    }
                    // temp transfered
                    if (dt.Rows[i]["Status"].ToString() == "1")
                    {
                        homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        return homeclubid;
                    }
                    // pending
                    if (dt.Rows[i]["Status"].ToString() == "0")
                    {
                        homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        return homeclubid;
                    }
                    // expired, current
                    if (dt.Rows[i]["Status"].ToString() == "2" | dt.Rows[i]["Status"].ToString() == "5")
                    {
                        // The filter counts status 5 rows across the whole table, not only those
                        // before row i, so the skip applies even when the status 5 row comes
                        // later. Example: (2, tenant 7, later date) then (5, tenant 9, earlier
                        // date) gives 9 here but 7 in the transaction overload.
                        DataView dv = new DataView(dt);
                        dv.RowFilter = "status = 5";
                        // skip expired rows when a current membership exists
                        if (dv.ToTable().Rows.Count > 0 && dt.Rows[i]["Status"].ToString() == "2") continue;
                        if (Expirydate == "")
                        {
                            Expirydate = dt.Rows[i]["ProductExpiryDate"].ToString();
                            homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                        }
                        else
                        {
                            if (DateTime.Parse(Expirydate) < Convert.ToDateTime(dt.Rows[i]["ProductExpiryDate"].ToString()))
                            {
                                Expirydate = dt.Rows[i]["ProductExpiryDate"].ToString();
                                homeclubid = Convert.ToInt32(dt.Rows[i]["TenantId"].ToString());
                            }
                        }
                    }
                }
            }
            return homeclubid;
        }

        /// <summary>
        /// Asks Billing for the tenant's setting text for settingfor and deserializes it as JSON
        /// into CreditDebitPaymentMode, so that text must be JSON matching the type.
        /// </summary>
        public static CreditDebitPaymentMode getCreditDebitPaymentModeSetting(int tenantid, String settingfor)
        {
            String getText = Billing.getCreditDebitPaymentModeSetting(new[] { new MySqlParameter("p_tenantid", tenantid), new MySqlParameter("p_settingfor", settingfor) });
            return JsonConvert.DeserializeObject<CreditDebitPaymentMode>(getText);
        }

        /// <summary>
        /// Returns the tenant's payment account parameters keyed by the lower-cased class name
        /// ccaccount, dcaccount, caccount or btaccount. Each key maps to its (PRM_TEXT, prm_Value)
        /// pairs in row order. A class with no rows is absent from the dictionary rather than
        /// mapped to an empty array, so callers need to check the key.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, string>[]> Get_allPaymenterminal(int tenantid)
        {
            using (DataTable dtb = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "proc_gymparam_getall", new object[] { "ccaccount,dcaccount,caccount,btaccount", tenantid }).Tables[0])
            {
                // Grouping on the lower-cased class merges rows that differ only in case, such as
                // 'CCAccount' and 'ccaccount', while duplicate texts inside a class stay as
                // separate pairs. The Where drops any other class the procedure returns, and
                // ToDictionary runs before the using block disposes the table.
                return dtb.AsEnumerable().Select(dr => new { _class = Convert.ToString(dr["PRM_Class"]), _text = Convert.ToString(dr["PRM_TEXT"]), _value = Convert.ToString(dr["prm_Value"]) })
                    .GroupBy(cl => cl._class.ToLower(), cl => new KeyValuePair<string, string>(cl._text, cl._value))
                    .Where(clss => clss.Key == "ccaccount" || clss.Key == "dcaccount" || clss.Key == "caccount" || clss.Key == "btaccount")
                    .ToDictionary(clss => clss.Key, clss => clss.ToArray());
            }
        }

        /// <summary>
        /// Column kinds used as keys by FormatDataTableColumn.
        /// </summary>
        public enum DbDataType
        {
            DateTime,
            Date,
            Bit
        }
    }
}
