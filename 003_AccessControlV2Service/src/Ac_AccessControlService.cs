/*
 * Takes batches of shift and shift-timestamp records sent by an access-control device and writes
 * them to MySQL. Each upload checks the machine with ValidateMachine, flattens the records into a
 * DataTable, and builds a temporary-table create statement and a multi-row insert from that
 * table's columns. The timestamp upload then commits, looks up an authgroupid that picks one of
 * two attendance routines, and, if any late or early reasons were sent, starts a background thread
 * to mail them. Ac_StaffAttendanceFirstInLastOut_Insert works through the timestamp rows one at a
 * time, updating an existing attendance record or inserting a new one, each in its own
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using AccessControl_V2_Service.Common;
using AccessControl_V2_Service.DataAccessLayer;
using AccessControl_V2_Service.Entities;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using System.Data;

namespace AccessControl_V2_Service
{
    public partial class Ac_AccessControlService : IAc_AccessControlService
    {
        #region Transactional Data from Device to Database Methods

        /// <summary>
        /// To copy user shift data from device to the server.
        /// </summary>
        public int Ac_UserShift_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_UserShift> oData)
        {
            // Stays null until the rows are built, so the catch rolls back only when a transaction
            // was actually opened.
            MySqlTransaction _myTransaction = null;
            int _intResult = 0;
            try
            {
                // If the tenant and key fail validation, nothing is written and the method returns
                // 0.
                if (ValidateMachine(TenantId, MachineKey))
                {
                    // Column order here fixes the column order of the temporary table and of every
                    // VALUES tuple built below, so rows and columns must be added in matching
                    // order.
                    DataTable oAc_UserShiftDT = new DataTable();
                    oAc_UserShiftDT.Columns.Add("userShiftId", typeof(long));
                    oAc_UserShiftDT.Columns.Add("shiftId");
                    oAc_UserShiftDT.Columns.Add("shiftName");
                    oAc_UserShiftDT.Columns.Add("userShiftDate");
                    oAc_UserShiftDT.Columns.Add("userID", typeof(int));
                    oAc_UserShiftDT.Columns.Add("type");
                    oAc_UserShiftDT.Columns.Add("comments");
                    oAc_UserShiftDT.Columns.Add("CenterID", typeof(int));
                    oAc_UserShiftDT.Columns.Add("MachineId", typeof(int));
                    oAc_UserShiftDT.Columns.Add("EventId", typeof(long));
                    
                    foreach (Ac_UserShift item in oData)
                    {
                        DataRow drnewrow = oAc_UserShiftDT.NewRow();
                        drnewrow["userShiftId"] = item.userShiftId;
                        drnewrow["shiftId"] = item.shiftId;
                        drnewrow["shiftName"] = item.shiftName;
                        // Written to an untyped (string) column, so the value is stored as the
                        // DateTime's string form and quoted like every other cell in the insert.
                        drnewrow["userShiftDate"] = item.userShiftDate.ToDateTime();
                        drnewrow["userID"] = item.userID;
                        drnewrow["type"] = item.type;
                        drnewrow["comments"] = item.comments;
                        drnewrow["CenterID"] = item.centerid;
                        drnewrow["MachineId"] = item.MachineId;
                        // The DataRow indexer falls back to a case-insensitive name match, so
                        // "EventID" resolves to the "EventId" column added above.
                        drnewrow["EventID"] = item.EventId;
                        oAc_UserShiftDT.Rows.Add(drnewrow);
                    }

                    // The transaction is opened only after the table is fully built, so a failure
                    // while mapping the input needs no rollback.
                    _myTransaction = DataProvider.GetTransaction();
                    string createTableString;
                    string insertTableString;
                    String sTablename = "Temp_Data";
                    // Produces "create temporary table `Temp_Data`(" and "insert into Temp_Data(",
                    // which the loop below extends one column at a time.
                    createTableString = "create temporary table `" + sTablename + "`(";
                    insertTableString = "insert into " + sTablename + "(";
                    // Only int columns become SQL int; long and untyped columns become text. For
                    // example, userShiftId (long) becomes text, while userID, CenterID and
                    // MachineId become int.
                    Func<Type, string> GetSqlType = t =>
                    {
                        return t == typeof(int) ? "int" : "text";
                    };

                    foreach (DataColumn column in oAc_UserShiftDT.Columns)
                    {
                        createTableString += "`" + column.ColumnName + "` " + GetSqlType(column.DataType) + ",";
                        insertTableString += "`" + column.ColumnName + "`,";
                    }

                    // Drops the trailing comma left by the loop, giving for example
                    // "...`MachineId` int,`EventId` text);".
                    createTableString = createTableString.Remove(createTableString.Length - 1) + ");";
                    insertTableString = insertTableString.Remove(insertTableString.Length - 1) + ")";

                    // Each row becomes one tuple in which every cell is converted to a string,
                    // escaped with MySqlHelper.EscapeString and single-quoted, even for int
                    // columns. A DBNull cell converts to the empty string and becomes ''. Two rows
                    // give "values ('1','4',...),('2','4',...)".
                    insertTableString = insertTableString + " values " + string.Join(",", oAc_UserShiftDT.AsEnumerable().Select(
                                   dr => "(" + string.Join(",", dr.ItemArray.Select(i => "'" + MySqlHelper.EscapeString(Convert.ToString(i)) + "'")) + ")"));
                    // The create and insert text, together with the open transaction, go to the
                    // merge routine; its return value becomes the method's result, and the commit
                    // follows only if it does not throw.
                    _intResult = AccessControlSQL.Ac_UserShift_Merge1(createTableString, insertTableString, _myTransaction);
                    _myTransaction.Commit();
                }
            }
            catch (Exception _ex)
            {
                if (_myTransaction != null)
                {
                    _myTransaction.Rollback();
                }
                // Rolls back first if needed, then rethrows to the caller, unlike the timestamp
                // upload, which only logs the exception.
                throw _ex;
            }
            // This is 0 when validation fails; otherwise it is whatever Ac_UserShift_Merge1
            // returned.
            return _intResult;
        }
        /// <summary>
        /// To copy user shift timestamp data from device to the server.
        /// </summary>
        public int Ac_UserShiftTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_UserShiftTimeStamp> oData)
        {
            MySqlTransaction _myTransaction = null;
            int _intResult = 0;
            // Builds a comma-separated list of the user ids that sent reasons, passed to the mail
            // thread as one string.
            StringBuilder UserID = new StringBuilder();
            // Holds one row per reason for the mail. Each row fills only its late pair or its
            // early pair and leaves the other pair empty.
            DataTable dtReason = new DataTable();
            dtReason.Columns.Add("UserId");
            dtReason.Columns.Add("LateReason");
            dtReason.Columns.Add("LateComments");
            dtReason.Columns.Add("EarlyReason");
            dtReason.Columns.Add("EarlyComments");
            try
            {
                // With a failed validation, no data is written, no mail is sent and the method
                // returns 0.
                if (ValidateMachine(TenantId, MachineKey))
                {
                    // Besides the merge, this table is handed unchanged to the attendance routine,
                    // which reads columns such as userShiftDate, SubShiftId, timeInOut and the
                    // time columns by name.
                    DataTable oAc_UserShiftTimeStampDT = new DataTable();
                    oAc_UserShiftTimeStampDT.Columns.Add("userShiftTimeStampAutoId", typeof(long));
                    oAc_UserShiftTimeStampDT.Columns.Add("userShiftID", typeof(long));
                    oAc_UserShiftTimeStampDT.Columns.Add("subShiftID");
                    oAc_UserShiftTimeStampDT.Columns.Add("subShiftName");
                    oAc_UserShiftTimeStampDT.Columns.Add("UserShiftTimeStamp");
                    oAc_UserShiftTimeStampDT.Columns.Add("TZ_UserShiftTimeStamp");
                    oAc_UserShiftTimeStampDT.Columns.Add("timeInOut");
                    oAc_UserShiftTimeStampDT.Columns.Add("LateReason");
                    oAc_UserShiftTimeStampDT.Columns.Add("LateComments");
                    oAc_UserShiftTimeStampDT.Columns.Add("CenterID", typeof(int));
                    oAc_UserShiftTimeStampDT.Columns.Add("CenterName");
                    oAc_UserShiftTimeStampDT.Columns.Add("EventId", typeof(long));
                    oAc_UserShiftTimeStampDT.Columns.Add("MachineId", typeof(int));
                    oAc_UserShiftTimeStampDT.Columns.Add("ShiftId");
                    oAc_UserShiftTimeStampDT.Columns.Add("UserShiftDate");
                    oAc_UserShiftTimeStampDT.Columns.Add("UserId", typeof(int));
                    oAc_UserShiftTimeStampDT.Columns.Add("EarlyReason");
                    oAc_UserShiftTimeStampDT.Columns.Add("EarlyComments");
                    oAc_UserShiftTimeStampDT.Columns.Add("MachineTime");
                    oAc_UserShiftTimeStampDT.Columns.Add("ServerTime");
                    oAc_UserShiftTimeStampDT.Columns.Add("TimeType");
                    oAc_UserShiftTimeStampDT.Columns.Add("MachineTimeVerifiedby", typeof(int));
                    oAc_UserShiftTimeStampDT.Columns.Add("VerifiedTime");
                    oAc_UserShiftTimeStampDT.Columns.Add("VerifiedComments");
                    

                    // A single item can add up to three rows in total: one timestamp row and up to
                    // two reason rows.
                    foreach (Ac_UserShiftTimeStamp item in oData)
                    {
                        DataRow drnewrow2 = oAc_UserShiftTimeStampDT.NewRow();
                        drnewrow2["userShiftTimeStampAutoId"] = item.userShiftTimeStampAutoId;
                        drnewrow2["userShiftID"] = item.userShiftID;
                        drnewrow2["subShiftID"] = item.subShiftID;
                        drnewrow2["subShiftName"] = item.subShiftName;
                        // Each missing nullable timestamp becomes DBNull. It is later written as
                        // '' in the insert, and the attendance routine turns it into a null
                        // parameter.
                        if (!item.UserShiftTimeStamp.HasValue)
                        {
                            drnewrow2["UserShiftTimeStamp"] = DBNull.Value;
                        }
                        else
                        {
                            drnewrow2["UserShiftTimeStamp"] = item.UserShiftTimeStamp.ToDateTime();
                        }

                        if (!item.TZ_UserShiftTimeStamp.HasValue)
                        {
                            drnewrow2["TZ_UserShiftTimeStamp"] = DBNull.Value;
                        }
                        else
                        {
                            drnewrow2["TZ_UserShiftTimeStamp"] = item.TZ_UserShiftTimeStamp.ToDateTime();
                        }
                        drnewrow2["timeInOut"] = item.timeInOut;
                        drnewrow2["LateReason"] = item.LateReason;
                        drnewrow2["LateComments"] = item.LateComments;
                        drnewrow2["CenterID"] = item.CenterId;
                        drnewrow2["CenterName"] = item.CenterName;
                        drnewrow2["EventId"] = item.EventId;
                        drnewrow2["MachineId"] = item.MachineId;
                        drnewrow2["ShiftId"] = item.ShiftId;
                        if (item.UserShiftDate.HasValue)
                        {
                            drnewrow2["UserShiftDate"] = item.UserShiftDate.ToDateTime();
                        }
                        else
                        {
                            drnewrow2["UserShiftDate"] = DBNull.Value;
                        }
                        // A null or empty user id is stored as "0" so the int column accepts it.
                        // The reason table and the mail list below still use the raw item.UserId.
                        drnewrow2["UserId"] = String.IsNullOrEmpty(item.UserId) ? "0" : item.UserId;
                        drnewrow2["EarlyReason"] = item.EarlyReason;
                        drnewrow2["EarlyComments"] = item.EarlyComments;
                        if (!item.MachineTime.HasValue)
                        {
                            drnewrow2["MachineTime"] = DBNull.Value;
                        }
                        else
                        {
                            drnewrow2["MachineTime"] = item.MachineTime.ToDateTime();
                        }

                        if (!item.ServerTime.HasValue)
                        {
                            drnewrow2["ServerTime"] = DBNull.Value;
                        }
                        else
                        {
                            drnewrow2["ServerTime"] = item.ServerTime.ToDateTime();
                        }
                        drnewrow2["TimeType"] = item.TimeType;
                        drnewrow2["MachineTimeVerifiedby"] = item.MachineTimeVerifiedby;
                        if (!item.VerifiedTime.HasValue)
                        {
                            drnewrow2["VerifiedTime"] = DBNull.Value;
                        }
                        else
                        {
                            drnewrow2["VerifiedTime"] = item.VerifiedTime.ToDateTime();
                        }
                        drnewrow2["VerifiedComments"] = item.VerifiedComments;
                        oAc_UserShiftTimeStampDT.Rows.Add(drnewrow2);

                        // collect late arrival reason for the email
                        if (item.LateReason != "")
                        {
                            // Only an empty string skips this. A null LateReason differs from ""
                            // and also adds a row.
                            DataRow drnewrow = dtReason.NewRow();
                            drnewrow["UserId"] = item.UserId;
                            drnewrow["LateReason"] = item.LateReason;
                            drnewrow["LateComments"] = item.LateComments;
                            drnewrow["EarlyReason"] = "";
                            drnewrow["EarlyComments"] = "";
                            dtReason.Rows.Add(drnewrow);
                            // get userid
                            if (UserID.ToString() == "")
                            {
                                UserID.Append(item.UserId);
                            }
                            else
                            {
                                UserID.Append(",");
                                UserID.Append(item.UserId);
                            }
                        }
                        // collect early leaving reason for the email
                        if (item.EarlyReason != "")
                        {
                            // An item with both reasons adds its user id twice. For example, user
                            // 7 late and user 9 late and early give "7,9,9".
                            DataRow drnewrow = dtReason.NewRow();
                            drnewrow["UserId"] = item.UserId;
                            drnewrow["LateReason"] = "";
                            drnewrow["LateComments"] = "";
                            drnewrow["EarlyReason"] = item.EarlyReason;
                            drnewrow["EarlyComments"] = item.EarlyComments;
                            dtReason.Rows.Add(drnewrow);
                            if (UserID.ToString() == "")
                            {
                                UserID.Append(item.UserId);
                            }
                            else
                            {
                                UserID.Append(",");
                                UserID.Append(item.UserId);
                            }
                        }
                    }

                    // Everything from here to the commit runs in one transaction. The auth-group
                    // lookup and the attendance writes run after that commit and are not covered
                    // by it.
                    _myTransaction = DataProvider.GetTransaction();
                    string createTableString;
                    string insertTableString;
                    // Unlike the shift upload, this method uses its own temporary table name for
                    // the same column-driven statements.
                    String sTablename = "temp_Ac_UserShiftTimeStamp_TVP";
                    createTableString = "create temporary table `" + sTablename + "`(";
                    insertTableString = "insert into " + sTablename + "(";
                    // Typing follows the same rule as in the shift upload: only int columns become
                    // int, so the long IDs and every DateTime string become text.
                    Func<Type, string> GetSqlType = t =>
                    {
                        return t == typeof(int) ? "int" : "text";
                    };

                    foreach (DataColumn column in oAc_UserShiftTimeStampDT.Columns)
                    {
                        createTableString += "`" + column.ColumnName + "` " + GetSqlType(column.DataType) + ",";
                        insertTableString += "`" + column.ColumnName + "`,";
                    }

                    createTableString = createTableString.Remove(createTableString.Length - 1) + ");";
                    insertTableString = insertTableString.Remove(insertTableString.Length - 1) + ")";

                    // Quoting and escaping follow the shift upload, and the null timestamps become
                    // ''.
                    insertTableString = insertTableString + " values " + string.Join(",", oAc_UserShiftTimeStampDT.AsEnumerable().Select(
                                    dr => "(" + string.Join(",", dr.ItemArray.Select(i => "'" + MySqlHelper.EscapeString(Convert.ToString(i)) + "'")) + ")"));


                    // The merge result is the method's return value. The calls below do not change
                    // it.
                    _intResult = AccessControlSQL.Ac_UserShiftTimeStamp_Merge_1(createTableString, insertTableString, _myTransaction);
                    _myTransaction.Commit();
                    DataTable dtAuthGroupID = new DataTable();
                    // ExecuteDataset passes MachineId and TenantId positionally to the procedure,
                    // and the first table's first row supplies authgroupid.
                    dtAuthGroupID = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "proc_getnewauthgroupid",
                            new object[] { MachineId, TenantId }).Tables[0];
                    // The authgroupid values 12 and 3 choose the _for_Essl attendance routine;
                    // every other value uses Ac_StaffAttendanceFirstInLastOut_Insert below.
                    if (Convert.ToInt32(dtAuthGroupID.Rows[0]["authgroupid"]) == 12 || Convert.ToInt32(dtAuthGroupID.Rows[0]["authgroupid"]) == 3)
                    {
                        Ac_StaffAttendanceFirstInLastOut_Insert_for_Essl(oAc_UserShiftTimeStampDT);
                    }
                    else
                    {
                        Ac_StaffAttendanceFirstInLastOut_Insert(oAc_UserShiftTimeStampDT);
                    }
                    // send the late or early leaving reasons by mail in the background
                    // only if there is at least one reason
                    if (dtReason.Rows.Count > 0)
                    {
                        // The reason table, the tenant as a string and the comma-separated user
                        // list are set on the mailer before its thread starts.
                        sendmailwiththread _automail = new sendmailwiththread();
                        _automail.dt = dtReason;
                        _automail.TenantId = Convert.ToString(TenantId);
                        _automail.UserId = UserID.ToString();
                        // The thread is started and never joined, so the method returns without
                        // waiting for the mail and never sees whether sending succeeds.
                        Thread backgroundThread = new Thread(_automail.SendMail);
                        backgroundThread.Start();
                    }
                }
            }
            catch (Exception _ex)
            {
                // Rollback happens only while the transaction is still set. An exception after the
                // commit, such as from the auth-group lookup or the attendance routine, still
                // calls Rollback on the committed transaction object.
                if (_myTransaction != null)
                {
                    _myTransaction.Rollback();
                }
                // The exception is written to the console and not rethrown, so the caller gets 0
                // or the merge result instead of an error.
                System.Console.Write( _ex);
            }
            // This is 0 when validation fails or the merge throws; otherwise it is the merge
            // result, even if later steps failed.
            return _intResult;
        }

        /// <summary>
        /// Takes the timestamp table built by the upload above and returns the result of the last
        /// successful row write, or 0 if no row was written.
        /// </summary>
        public int Ac_StaffAttendanceFirstInLastOut_Insert(System.Data.DataTable dt)
        {
            int Result = 0;
            MySqlTransaction _myTransaction = null;
            try
            {
                // An empty table writes nothing and returns 0.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Declared outside the try so the finally can close it whether the row
                        // succeeds or fails.
                        MySqlDataReader dr = null;
                        try
                        {
                            MySqlParameter[] oSearchAttendance = new MySqlParameter[5];
                            oSearchAttendance[0] = new MySqlParameter("@UserId", Convert.ToInt32(dt.Rows[i]["UserId"]));
                            // The DataRow indexer resolves "userShiftDate" case-insensitively to
                            // the UserShiftDate column. A DBNull date makes Convert.ToDateTime
                            // throw, and the row-level catch below handles it.
                            oSearchAttendance[1] = new MySqlParameter("@AttendanceDate", Convert.ToDateTime(dt.Rows[i]["userShiftDate"]).ToString("yyyy-MM-dd HH:mm:ss"));
                            oSearchAttendance[2] = new MySqlParameter("@ShiftId", dt.Rows[i]["ShiftId"]);
                            oSearchAttendance[3] = new MySqlParameter("@SubShiftId", dt.Rows[i]["SubShiftId"]);
                            oSearchAttendance[4] = new MySqlParameter("@CenterId", dt.Rows[i]["CenterID"]);
                            // The returned reader decides the path: rows mean an attendance record
                            // already exists for this user, date, shift, sub-shift and center, so
                            // it is updated; no rows mean a new record is inserted.
                            dr = AccessControlSQL.Ac_StaffAttendanceFirstInLastOut_Get(oSearchAttendance);
                            // From here the reader is read as two result sets: first the existing
                            // attendance rows, then the shift settings.
                            if (dr.HasRows)
                            {
                                int Buffertime = 0;
                                int EarlyExistTime = 0;
                                int? shiftFlg = null;
                                int LateInTime = 0;
                                TimeSpan ts = new TimeSpan();
                                int diffMinutes = 0;
                                TimeSpan diff = new TimeSpan();
                                string strLateReason = "";
                                // If several rows come back, the last one wins for both
                                // strLateReason and diffMinutes.
                                while (dr.Read())
                                {
                                    strLateReason = Convert.ToString(dr["LateReason"]);
                                    // Only an OUT punch measures time worked. For IN punches
                                    // diffMinutes stays 0.
                                    if (Convert.ToString(dt.Rows[i]["timeInOut"]) == "OUT")
                                    {
                                        // Minutes between the incoming timestamp and the stored
                                        // InTime. For example, InTime 09:00 and an OUT at 17:30
                                        // give 510.
                                        diff = Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]) - Convert.ToDateTime(dr["InTime"]);
                                        diffMinutes = Convert.ToInt16(diff.TotalMinutes);
                                    }

                                }
                                // The second result set holds the shift definition. If it is
                                // absent, shiftFlg stays null and the status becomes "Incomplete".
                                if (dr.NextResult())
                                {
                                    while (dr.Read())
                                    {
                                        // IsOpenShift picks the rule: 0 uses hours plus buffer, 1
                                        // or 2 use end minus start plus buffer, and any other
                                        // value leaves the status set below.
                                        shiftFlg = Convert.ToInt32(dr["IsOpenShift"]);
                                       
                                        if (shiftFlg == 0)
                                        {
                                            Convert.ToInt32(dr["No_Of_Hours"]);
                                            Buffertime = Convert.ToInt32(dr["buffertime"]);
                                            // The required minutes for a fixed-hours shift. For
                                            // example, 8 hours with a buffer of 15 gives 8*60+15 =
                                            // 495.
                                            EarlyExistTime = (Convert.ToInt32(dr["No_Of_Hours"]) * 60) + Convert.ToInt32(dr["buffertime"]);
                                        }
                                        else if (shiftFlg == 1 || shiftFlg == 2)
                                        {
                                            Buffertime = Convert.ToInt32(dr["buffertime"]);
                                            // For example, a start of 09:00, an end of 17:00 and a
                                            // buffer of 10 give 480+10 = 490.
                                            ts = Convert.ToDateTime(dr["endtime"]) - Convert.ToDateTime(dr["starttime"]);
                                            // For open shifts, this is the end minus the start in
                                            // minutes, plus the buffer. It is compared against the
                                            // minutes worked below.
                                            LateInTime = Convert.ToInt16(ts.TotalMinutes) + Buffertime;
                                        }

                                    }
                                }
                                // These are the update parameters. The status in slot 6 is first
                                // set from the reasons, then may be overwritten by the shift rule
                                // below.
                                MySqlParameter[] oStaffAttendanceFirstInLastOut = new MySqlParameter[13];
                                oStaffAttendanceFirstInLastOut[0] = new MySqlParameter("@UserId", dt.Rows[i]["UserId"]);
                                // The search above passes the date with a time part, but the write
                                // passes it as a date only.
                                oStaffAttendanceFirstInLastOut[1] = new MySqlParameter("@AttendanceDate", Convert.ToDateTime(dt.Rows[i]["userShiftDate"]).ToString("yyyy-MM-dd"));
                                oStaffAttendanceFirstInLastOut[2] = new MySqlParameter("@CenterId", dt.Rows[i]["CenterID"]);
                                oStaffAttendanceFirstInLastOut[3] = new MySqlParameter("@ShiftId", dt.Rows[i]["ShiftId"]);
                                oStaffAttendanceFirstInLastOut[4] = new MySqlParameter("@SubShiftId", dt.Rows[i]["SubShiftId"]);
                                // @OutTime and @inTime below both carry the incoming timestamp,
                                // while @InOut carries the punch direction.
                                oStaffAttendanceFirstInLastOut[5] = new MySqlParameter("@OutTime", Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]).ToString("yyyy-MM-dd HH:mm:ss"));
                                // Uses the stored LateReason from the existing record together
                                // with the incoming EarlyReason to set the default status.
                                if (strLateReason != "" || Convert.ToString(dt.Rows[i]["EarlyReason"]) != "")
                                {
                                    oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                }
                                else
                                {
                                    oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "Ontime");
                                }
                                // Only OUT punches reach the minute comparisons. An IN punch keeps
                                // the reason-based status from above.
                                if (shiftFlg == 0)
                                {
                                    if (Convert.ToString(dt.Rows[i]["timeInOut"]) == "OUT")
                                    {
                                        // With 495 required, an OUT after 480 minutes is marked
                                        // "Late / Early Exit", while 495 or 510 minutes are marked
                                        // "OnTime".
                                        if (diffMinutes < EarlyExistTime)
                                        {
                                            oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                            
                                        }
                                        else if (diffMinutes == EarlyExistTime || diffMinutes > EarlyExistTime)
                                        {
                                            oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "OnTime");
                                        }
                                    }
                                }
                                else if (shiftFlg == 1)
                                {
                                    if (Convert.ToString(dt.Rows[i]["timeInOut"]) == "OUT")
                                    {
                                        // Falling short of LateInTime marks the early exit.
                                        // Otherwise the OnTime test compares against
                                        // EarlyExistTime, which is still 0 unless a row with
                                        // IsOpenShift 0 set it earlier.
                                        if (diffMinutes < LateInTime)
                                        {
                                            oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                        }
                                        else if (diffMinutes == EarlyExistTime || diffMinutes > EarlyExistTime)
                                        {
                                            oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "OnTime");
                                        }
                                    }
                                }
                                else if (shiftFlg == 2)
                                {
                                    // Shift type 2 applies exactly the same comparisons as type 1.
                                    if (Convert.ToString(dt.Rows[i]["timeInOut"]) == "OUT")
                                    {
                                        if (diffMinutes < LateInTime)
                                        {
                                            oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                        }
                                        else if (diffMinutes == EarlyExistTime || diffMinutes > EarlyExistTime)
                                        {
                                            oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "OnTime");
                                        }
                                    }
                                }
                                else if (!shiftFlg.HasValue)
                                {
                                    // Reached when the second result set was missing or empty, and
                                    // it overrides the reason-based status.
                                    oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@AttendanceStatus", "Incomplete");
                                }
                                oStaffAttendanceFirstInLastOut[7] = new MySqlParameter("@EarlyReason", dt.Rows[i]["EarlyReason"]);
                                oStaffAttendanceFirstInLastOut[8] = new MySqlParameter("@EarlyComments", dt.Rows[i]["EarlyComments"]);
                                // The in-time is sent with the same formatted timestamp as
                                // @OutTime.
                                oStaffAttendanceFirstInLastOut[9] = new MySqlParameter("@inTime", Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]).ToString("yyyy-MM-dd HH:mm:ss"));
                                oStaffAttendanceFirstInLastOut[10] = new MySqlParameter("@LateReason", dt.Rows[i]["LateReason"]);
                                oStaffAttendanceFirstInLastOut[11] = new MySqlParameter("@LateComments", dt.Rows[i]["LateComments"]);
                                oStaffAttendanceFirstInLastOut[12] = new MySqlParameter("@InOut", dt.Rows[i]["timeInOut"]);
                                // Each row's write gets its own transaction, committed at once, so
                                // earlier rows stay saved even if a later row fails.
                                _myTransaction = DataProvider.GetTransaction();
                                Result = AccessControlSQL.Ac_StaffAttendanceFirstInLastOut_Update(_myTransaction, oStaffAttendanceFirstInLastOut);
                                _myTransaction.Commit();
                                // Cleared after the commit so that a failure on a later row never
                                // rolls back a transaction that has already committed.
                                _myTransaction = null;
                            }
                            else
                            {
                                // These are the parameters for a new attendance record, used when
                                // no existing record was found.
                                MySqlParameter[] oStaffAttendanceFirstInLastOut = new MySqlParameter[18];
                                oStaffAttendanceFirstInLastOut[0] = new MySqlParameter("@UserId", dt.Rows[i]["UserId"]);
                                oStaffAttendanceFirstInLastOut[1] = new MySqlParameter("@AttendanceDate", Convert.ToDateTime(dt.Rows[i]["userShiftDate"]).ToString("yyyy-MM-dd"));
                                oStaffAttendanceFirstInLastOut[2] = new MySqlParameter("@CenterId", dt.Rows[i]["CenterID"]);
                                oStaffAttendanceFirstInLastOut[3] = new MySqlParameter("@ShiftId", dt.Rows[i]["ShiftId"]);
                                oStaffAttendanceFirstInLastOut[4] = new MySqlParameter("@SubShiftId", dt.Rows[i]["SubShiftId"]);
                                // The direction is compared case-insensitively. Only "in" fills
                                // @InTime and only "out" fills @OutTime; any other value leaves
                                // both null.
                                if (dt.Rows[i]["timeInOut"].ToString().ToLower() == "in")
                                {
                                    oStaffAttendanceFirstInLastOut[5] = new MySqlParameter("@InTime", Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]));
                                }
                                else
                                {
                                    oStaffAttendanceFirstInLastOut[5] = new MySqlParameter("@InTime", DBNull.Value);
                                }
                                if (dt.Rows[i]["timeInOut"].ToString().ToLower() == "out")
                                {
                                    oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@OutTime", Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]));
                                }
                                else
                                {
                                    oStaffAttendanceFirstInLastOut[6] = new MySqlParameter("@OutTime", DBNull.Value);
                                }
                                // A newly inserted record always starts as "Incomplete", whatever
                                // reasons were sent.
                                oStaffAttendanceFirstInLastOut[7] = new MySqlParameter("@AttendanceStatus", "Incomplete");
                                oStaffAttendanceFirstInLastOut[8] = new MySqlParameter("@LateReason", dt.Rows[i]["LateReason"]);
                                oStaffAttendanceFirstInLastOut[9] = new MySqlParameter("@LateComments", dt.Rows[i]["LateComments"]);
                                oStaffAttendanceFirstInLastOut[10] = new MySqlParameter("@EarlyReason", dt.Rows[i]["EarlyReason"]);
                                oStaffAttendanceFirstInLastOut[11] = new MySqlParameter("@EarlyComments", dt.Rows[i]["EarlyComments"]);
                                // DBNull converts to the empty string, so a missing machine time
                                // is sent as a null parameter instead of failing in
                                // Convert.ToDateTime.
                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["MachineTime"])))
                                {
                                    oStaffAttendanceFirstInLastOut[12] = new MySqlParameter("@MachineTime", DBNull.Value);
                                }
                                else
                                {
                                    oStaffAttendanceFirstInLastOut[12] = new MySqlParameter("@MachineTime", Convert.ToDateTime(dt.Rows[i]["MachineTime"]));
                                }
                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["ServerTime"])))
                                {
                                    oStaffAttendanceFirstInLastOut[13] = new MySqlParameter("@ServerTime", DBNull.Value);
                                }
                                else
                                {
                                    oStaffAttendanceFirstInLastOut[13] = new MySqlParameter("@ServerTime", Convert.ToDateTime(dt.Rows[i]["ServerTime"]));
                                }
                                oStaffAttendanceFirstInLastOut[14] = new MySqlParameter("@TimeType", dt.Rows[i]["TimeType"]);
                                oStaffAttendanceFirstInLastOut[15] = new MySqlParameter("@MachineTimeVerifiedby", dt.Rows[i]["MachineTimeVerifiedby"]);
                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["VerifiedTime"])))
                                {
                                    oStaffAttendanceFirstInLastOut[16] = new MySqlParameter("@VerifiedTime", DBNull.Value);
                                }
                                else
                                {
                                    oStaffAttendanceFirstInLastOut[16] = new MySqlParameter("@VerifiedTime", Convert.ToDateTime(dt.Rows[i]["VerifiedTime"]));
                                }
                                oStaffAttendanceFirstInLastOut[17] = new MySqlParameter("@VerifiedComments", dt.Rows[i]["VerifiedComments"]);
                                // The insert follows the same transaction-per-row pattern as the
                                // update, including clearing the field after the commit.
                                _myTransaction = DataProvider.GetTransaction();
                                Result = AccessControlSQL.Ac_StaffAttendanceFirstInLastOut_Insert(_myTransaction, oStaffAttendanceFirstInLastOut);
                                _myTransaction.Commit();
                                _myTransaction = null;

                            }

                        }
                        catch (Exception _rowEx)
                        {
                            // The field is cleared before the rollback, so the outer catch cannot
                            // roll back the same transaction again.
                            if (_myTransaction != null)
                            {
                                MySqlTransaction _rowTransaction = _myTransaction;
                                _myTransaction = null;
                                _rowTransaction.Rollback();
                            }
                            // A failed row is logged and skipped, and the loop continues with the
                            // next row.
                            System.Console.Write(_rowEx);
                        }
                        finally
                        {
                            // Each reader is closed before the next row opens a new one.
                            if (dr != null)
                            {
                                dr.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception _ex)
            {
                if (_myTransaction != null)
                {
                    _myTransaction.Rollback();
                }
                // Only failures outside the per-row handler get here, and they are rethrown to the
                // caller.
                throw _ex;
            }
            // Each successful update or insert overwrites Result, so the value reflects the last
            // row that was written.
            return Result;
        }
        #endregion Transaction Data Methods...
    }
}
