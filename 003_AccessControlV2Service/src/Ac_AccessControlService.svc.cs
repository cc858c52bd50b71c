/*
 * Writes records pushed by an attendance feed or by a machine into MySQL for the access control
 * service. The attendance method goes through a DataTable one row at a time. For each row it reads
 * the existing first-in/last-out record and the shift settings through AccessControlSQL. It then
 * either updates that record with a computed status or inserts a new Incomplete one, using one
 * transaction per row and keeping any failure local to that row. The four WritetoServer methods
 * first pass the tenant and machine key to ValidateMachine, and only on true build parameters or a
 * DataTable and hand them to an AccessControlSQL call inside a DataProvider transaction, rolling
 * back and rethrowing on failure.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Net;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using System.Data;
using AccessControl_V2_Service.Entities;
using AccessControl_V2_Service.DataAccessLayer;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using AccessControl_V2_Service.Common;

namespace AccessControl_V2_Service
{
    public partial class Ac_AccessControlService : IAc_AccessControlService
    {
        /// <summary>
        /// Returns the count from the last row's update or insert, because _RowCount is overwritten
        /// on each row. If the last row fails, the value from an earlier row is kept, and an empty
        /// table returns 0.
        /// </summary>
        public int Ac_StaffAttendanceFirstInLastOut_Insert_for_Essl(DataTable dt)
        {
            // Shared across loop iterations and set back to null after each commit, so the catch
            // blocks roll back only a transaction that is still open.
            MySqlTransaction oMySqlTransaction = null;

            int _RowCount = 0;

            try
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        MySqlDataReader dr = null;
                        // Each row has its own try, so a bad value or a failed query is logged and
                        // the loop moves on to the next row.
                        try
                        {
                            // Lookup keys for the existing record; the date here keeps its time
                            // part, while the update parameters below send only the date.
                            MySqlParameter[] oMySqlParameter =
                            {
                                new MySqlParameter("@UserId",Convert.ToInt32(dt.Rows[i]["UserId"])),
                                new MySqlParameter("@AttendanceDate",Convert.ToDateTime(dt.Rows[i]["userShiftDate"]).ToString("yyyy-MM-dd HH:mm:ss")),
                                new MySqlParameter("@ShiftId",dt.Rows[i]["ShiftId"]),
                                new MySqlParameter("@SubShiftId",dt.Rows[i]["SubShiftId"]),
                                new MySqlParameter("@CenterId",dt.Rows[i]["CenterID"])
                            };
                            // The reader is read as two result sets: first the existing record
                            // with InTime and OutTime, then, after NextResult, the shift settings
                            // with IsOpenShift.
                            dr = AccessControlSQL.Ac_StaffAttendanceFirstInLastOut_Get(oMySqlParameter);
                            // A matching record makes this punch an update of the existing row;
                            // with no rows the else branch inserts a new record instead.
                            if (dr.HasRows)
                            {
                                // Defaults used when the shift settings set is missing or empty:
                                // typeofshift stays null, which forces the Incomplete status
                                // below.
                                int buffertime = 0;
                                int no_of_hours = 0;
                                int? typeofshift = null;
                                int OutTimeCal = 0;
                                TimeSpan check_early_exit_time;
                                int check_late_login_time = 0;
                                var check_time = "";

                                while (dr.Read())
                                {
                                    // Only a punch later than the stored OutTime counts.
                                    // OutTimeCal becomes the minutes from InTime to this punch, so
                                    // InTime 09:00 and a punch at 17:10 give 490; with several
                                    // records the last qualifying one wins.
                                    if (Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]) > Convert.ToDateTime(dr["OutTime"]))
                                    {
                                        check_early_exit_time = Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]) - Convert.ToDateTime(dr["InTime"]);
                                        // Convert.ToInt16 rounds fractional minutes and throws
                                        // OverflowException above 32767 minutes, which the per-row
                                        // catch handles.
                                        OutTimeCal = Convert.ToInt16(check_early_exit_time.TotalMinutes);
                                    }
                                }

                                if (dr.NextResult())
                                {
                                    while (dr.Read())
                                    {
                                        // IsOpenShift selects how the required duration is
                                        // computed: 0 uses a fixed hour count, while 1 and 2 use
                                        // the span between the shift's start and end times.
                                        typeofshift = Convert.ToInt32(dr["IsOpenShift"]);

                                        if (typeofshift == 0)
                                        {
                                            buffertime = Convert.ToInt32(dr["buffertime"]);
                                            // Required minutes for a fixed-length shift: 8 hours
                                            // with a 15-minute buffer gives 8*60+15 = 495.
                                            no_of_hours = Convert.ToInt32(dr["No_Of_Hours"]) * 60 + Convert.ToInt32(dr["buffertime"]);
                                        }
                                        if (typeofshift == 1 || typeofshift == 2)
                                        {
                                            buffertime = Convert.ToInt32(dr["buffertime"]);
                                            // Note the order: end minus start, so for a shift from
                                            // 09:00 to 17:00 on the same day this span is 480
                                            // minutes, and with a 15-minute buffer
                                            // check_late_login_time is 495.
                                            check_early_exit_time = Convert.ToDateTime(dr["endtime"]) - Convert.ToDateTime(dr["starttime"]);
                                            check_late_login_time = Convert.ToInt16(check_early_exit_time.TotalMinutes) + buffertime;
                                        }
                                    }
                                }

                                // The status is at index 6, and the blocks below replace that slot
                                // by index, so reordering this initializer changes which parameter
                                // they overwrite. @OutTime and @inTime both carry the punch time.
                                MySqlParameter[] oMySqlParameter1 =
                                {
                                    new MySqlParameter("@UserId",dt.Rows[i]["UserId"]),
                                    new MySqlParameter("@AttendanceDate",Convert.ToDateTime(dt.Rows[i]["userShiftDate"]).ToString("yyyy-MM-dd")),
                                    new MySqlParameter("@CenterId",dt.Rows[i]["CenterID"]),
                                    new MySqlParameter("@ShiftId",dt.Rows[i]["ShiftId"]),
                                    new MySqlParameter("@SubShiftId",dt.Rows[i]["SubShiftId"]),
                                    new MySqlParameter("@OutTime",Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]).ToString("yyyy-MM-dd HH:mm:ss")),
                                    new MySqlParameter("@AttendanceStatus","Ontime"),
                                    new MySqlParameter("@EarlyReason",dt.Rows[i]["EarlyReason"]),
                                    new MySqlParameter("@EarlyComments",dt.Rows[i]["EarlyComments"]),
                                    new MySqlParameter("@inTime",Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]).ToString("yyyy-MM-dd HH:mm:ss")),
                                    new MySqlParameter("@LateReason",dt.Rows[i]["LateReason"]),
                                    new MySqlParameter("@LateComments",dt.Rows[i]["LateComments"]),
                                    new MySqlParameter("@InOut",dt.Rows[i]["timeInOut"])
                                };

                                // Starting status is Late / Early Exit when the row carries an
                                // early-exit reason, otherwise Ontime; the shift-type checks below
                                // override it whenever shift settings were read.
                                if (check_time != "" || Convert.ToString(dt.Rows[i]["EarlyReason"]) != "")
                                {
                                    oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                }
                                else
                                {
                                    oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "Ontime");
                                }

                                // Fixed shift with no_of_hours 495: a stay of 490 minutes is Late
                                // / Early Exit, and 495 or more is OnTime. OutTimeCal stays 0 when
                                // the punch was not after the stored OutTime, so that case is Late
                                // / Early Exit for any positive required duration.
                                if (typeofshift == 0)
                                {
                                    if (OutTimeCal < no_of_hours)
                                    {
                                        oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                    }
                                    else if (OutTimeCal == no_of_hours || OutTimeCal > no_of_hours)
                                    {
                                        oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "OnTime");
                                    }
                                }
                                // Shift types 1 and 2 compare the stay against the shift span plus
                                // buffer. With a 09:00 to 17:00 shift and a 15-minute buffer, a
                                // 490-minute stay is under 495 and is marked Late / Early Exit.
                                if (typeofshift == 1)
                                {
                                    if (OutTimeCal < check_late_login_time)
                                    {
                                        oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                    }
                                    else if (OutTimeCal == no_of_hours || OutTimeCal > no_of_hours)
                                    {
                                        oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "OnTime");
                                    }
                                }
                                // Same comparison as for type 1.
                                if (typeofshift == 2)
                                {
                                    if (OutTimeCal < check_late_login_time)
                                    {
                                        oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "Late / Early Exit");
                                    }
                                    else if (OutTimeCal == no_of_hours || OutTimeCal > no_of_hours)
                                    {
                                        oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "OnTime");
                                    }
                                }

                                // No shift settings row was read, so the status is Incomplete
                                // whatever the earlier checks set.
                                if (typeofshift == null)
                                {
                                    oMySqlParameter1[6] = new MySqlParameter("@AttendanceStatus", "Incomplete");
                                }
                                // The update runs through SqlHelper on the connection from
                                // DataProvider.GetConnection while the lookup reader is still
                                // open. A null scalar result would throw at ToString and be
                                // handled by the per-row catch.
                                oMySqlTransaction = DataProvider.GetTransaction();
                                _RowCount = Convert.ToInt32(SqlHelper.ExecuteScalar(DataProvider.GetConnection(), "proc_Ac_StaffAttendanceFirstInLastOut_UpdateFor_Essl", oMySqlParameter1).ToString());
                                // Committing and clearing the field before the next row keeps a
                                // later row's failure from rolling this row back.
                                oMySqlTransaction.Commit();
                                oMySqlTransaction = null;
                            }
                            else
                            {
                                // With no existing record, the punch is inserted as an Incomplete
                                // record. InTime and OutTime are both set to the punch time, or
                                // both are null when the row has no timestamp.
                                MySqlParameter[] oMySqlParameter1 = new MySqlParameter[18];
                                oMySqlParameter1[0] = new MySqlParameter("@UserId", dt.Rows[i]["UserId"]);
                                oMySqlParameter1[1] = new MySqlParameter("@AttendanceDate", Convert.ToDateTime(dt.Rows[i]["userShiftDate"]).ToString("yyyy-MM-dd"));
                                oMySqlParameter1[2] = new MySqlParameter("@CenterId", dt.Rows[i]["CenterID"]);
                                oMySqlParameter1[3] = new MySqlParameter("@ShiftId", dt.Rows[i]["ShiftId"]);
                                oMySqlParameter1[4] = new MySqlParameter("@SubShiftId", dt.Rows[i]["SubShiftId"]);

                                if (dt.Rows[i]["UserShiftTimeStamp"] != null && dt.Rows[i]["UserShiftTimeStamp"] != DBNull.Value)
                                {
                                    oMySqlParameter1[5] = new MySqlParameter("@InTime", Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]));
                                    oMySqlParameter1[6] = new MySqlParameter("@OutTime", Convert.ToDateTime(dt.Rows[i]["UserShiftTimeStamp"]));
                                }
                                else
                                {
                                    oMySqlParameter1[5] = new MySqlParameter("@InTime", DBNull.Value);
                                    oMySqlParameter1[6] = new MySqlParameter("@OutTime", DBNull.Value);
                                }

                                oMySqlParameter1[7] = new MySqlParameter("@AttendanceStatus", "Incomplete");
                                oMySqlParameter1[8] = new MySqlParameter("@LateReason", dt.Rows[i]["LateReason"]);
                                oMySqlParameter1[9] = new MySqlParameter("@LateComments", dt.Rows[i]["LateComments"]);
                                oMySqlParameter1[10] = new MySqlParameter("@EarlyReason", dt.Rows[i]["EarlyReason"]);
                                oMySqlParameter1[11] = new MySqlParameter("@EarlyComments", dt.Rows[i]["EarlyComments"]);

                                // Convert.ToString turns null and DBNull into an empty string, so
                                // a missing MachineTime is sent as DBNull instead of reaching
                                // Convert.ToDateTime. ServerTime and VerifiedTime below follow the
                                // same rule.
                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["MachineTime"])))
                                {
                                    oMySqlParameter1[12] = new MySqlParameter("@MachineTime", DBNull.Value);
                                }
                                else
                                {
                                    oMySqlParameter1[12] = new MySqlParameter("@MachineTime", Convert.ToDateTime(dt.Rows[i]["MachineTime"]));
                                }

                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["ServerTime"])))
                                {
                                    oMySqlParameter1[13] = new MySqlParameter("@ServerTime", DBNull.Value);
                                }
                                else
                                {
                                    oMySqlParameter1[13] = new MySqlParameter("@ServerTime", Convert.ToDateTime(dt.Rows[i]["ServerTime"]));
                                }

                                oMySqlParameter1[14] = new MySqlParameter("@TimeType", dt.Rows[i]["TimeType"]);
                                oMySqlParameter1[15] = new MySqlParameter("@MachineTimeVerifiedby", dt.Rows[i]["MachineTimeVerifiedby"]);

                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[i]["VerifiedTime"])))
                                {
                                    oMySqlParameter1[16] = new MySqlParameter("@VerifiedTime", DBNull.Value);
                                }
                                else
                                {
                                    oMySqlParameter1[16] = new MySqlParameter("@VerifiedTime", Convert.ToDateTime(dt.Rows[i]["VerifiedTime"]));
                                }

                                oMySqlParameter1[17] = new MySqlParameter("@VerifiedComments", dt.Rows[i]["VerifiedComments"]);


                                // In this branch the transaction is passed to the data layer call
                                // itself.
                                oMySqlTransaction = DataProvider.GetTransaction();
                                _RowCount = AccessControlSQL.Ac_StaffAttendanceFirstInLastOut_Insert(oMySqlTransaction, oMySqlParameter1);
                                oMySqlTransaction.Commit();
                                oMySqlTransaction = null;
                            }
                        }
                        catch (Exception Ex)
                        {
                            // The exception text and row index are written to the console, and the
                            // row's transaction, if still open, is rolled back.
                            string check = Ex.ToString() + i;
                            if (oMySqlTransaction != null)
                            {
                                oMySqlTransaction.Rollback();
                                oMySqlTransaction = null;
                            }
                            System.Console.Write(check);
                        }
                        finally
                        {
                            // Runs for both branches and for failed rows, so each row's lookup
                            // reader is closed before the next row opens another.
                            if (dr != null)
                                dr.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only by errors outside the per-row try, such as a null table; any open
                // transaction is rolled back before the exception is rethrown.
                if (oMySqlTransaction != null)
                    oMySqlTransaction.Rollback();

                throw ex;
            }
            return _RowCount;
        }

        /// <summary>
        /// Returns the merge result, or 0 when ValidateMachine rejects the tenant and key, in which
        /// case nothing is written.
        /// </summary>
        public int Ac_ErrorLog_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_ErrorLog> oData)
        {
            MySqlTransaction oMySqlTransaction = null;
            int i = 0;
            try
            {
                if (ValidateMachine(TenantId, MachineKey))
                {
                    DataTable dt = new DataTable();
                    dt.Columns.Add("erlo_Id", typeof(int));
                    dt.Columns.Add("erlo_ErrorMessage", typeof(string));
                    dt.Columns.Add("erlo_MachineId", typeof(string));
                    dt.Columns.Add("erlo_CreatedDate", typeof(string));
                    dt.Columns.Add("erlo_tenantId", typeof(int));
                    dt.Columns.Add("erlo_SoftwareVersion", typeof(string));
                    dt.Columns.Add("erlo_ExceptionCategory", typeof(string));
                    dt.Columns.Add("TZ_erlo_CreatedDate", typeof(string));
                    foreach (Ac_ErrorLog v in oData)
                    {
                        DataRow _row = dt.NewRow();
                        _row["erlo_Id"] = v.Erlo_Id;
                        _row["erlo_ErrorMessage"] = v.Erlo_ErrorMessage;
                        _row["erlo_MachineId"] = v.Erlo_MachineId;
                        // A missing creation date is stored as DBNull; otherwise Helper.ToDateTime
                        // converts the value before it goes into the string-typed column.
                        if (v.Erlo_CreatedDate == null)
                            _row["erlo_CreatedDate"] =DBNull.Value;
                        else
                            _row["erlo_CreatedDate"] = Helper.ToDateTime(v.Erlo_CreatedDate);
                        // The tenant comes from the call argument for every row, not from the log
                        // entry.
                        _row["erlo_tenantId"] = TenantId;
                        _row["erlo_SoftwareVersion"] = v.Erlo_SoftwareVersion;
                        _row["erlo_ExceptionCategory"] = v.Erlo_ExceptionCategory;
                        if (v.TZ_Erlo_CreatedDate == null)
                            _row["TZ_erlo_CreatedDate"] = DBNull.Value;
                        else
                            _row["TZ_erlo_CreatedDate"] = Helper.ToDateTime(v.TZ_Erlo_CreatedDate);
                        dt.Rows.Add(_row);
                    }

                    // The whole batch goes to Ac_ErrorLog_Merge in one call on the transaction's
                    // own connection; a failure before Commit rolls the transaction back.
                    oMySqlTransaction = DataProvider.GetTransaction();
                    i = AccessControlSQL.Ac_ErrorLog_Merge(dt, oMySqlTransaction.Connection, oMySqlTransaction);
                    oMySqlTransaction.Commit();
                }


            }
            catch (Exception ex)
            {
                // If Commit itself throws, the transaction is still set, so a rollback is
                // attempted before rethrowing.
                if (oMySqlTransaction != null)
                    oMySqlTransaction.Rollback();
                throw ex;
            }
            return i;
        }

        /// <summary>
        /// Follows the same validate, build, merge and commit sequence as the error-log method,
        /// this time for palm matching records, and then sends a mail on a separate thread.
        /// </summary>
        public int Ac_PalmMatchingDetails_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_PalmMatchingDetails> oData)
        {
            MySqlTransaction oMySqlTransaction = null;
            int i = 0;
            try
            {
                if (ValidateMachine(TenantId, MachineKey))
                {
                    DataTable dt = new DataTable();
                    dt.Columns.Add("AutoId", typeof(int));
                    dt.Columns.Add("Tenantid", typeof(int));
                    dt.Columns.Add("Memberid", typeof(int));
                    dt.Columns.Add("MemberName", typeof(string));
                    dt.Columns.Add("MatchingMemberid", typeof(int));
                    dt.Columns.Add("MatchingMemberName", typeof(string));
                    dt.Columns.Add("CreatedDate", typeof(string));
                    dt.Columns.Add("RecordType", typeof(string));
                    foreach (Ac_PalmMatchingDetails v in oData)
                    {
                        DataRow _row = dt.NewRow();
                        _row["AutoId"] = v.AutoId;
                        _row["Tenantid"] = TenantId;
                        _row["Memberid"] = v.Memberid;
                        _row["MemberName"] = v.MemberName;
                        _row["MatchingMemberid"] = v.MatchingMemberid;
                        _row["MatchingMemberName"] = v.MatchingMemberName;
                        // CreatedDate is copied as given, without the Helper.ToDateTime conversion
                        // the error-log method applies.
                        _row["CreatedDate"] = v.CreatedDate;
                        _row["RecordType"] = v.RecordType;
                        dt.Rows.Add(_row);
                    }

                    oMySqlTransaction = DataProvider.GetTransaction();
                    i = AccessControlSQL.Ac_PalmMatchingDetails_Merge(dt, oMySqlTransaction.Connection, oMySqlTransaction);
                    oMySqlTransaction.Commit();
                    // The mail thread starts only after Commit succeeds and receives the same
                    // DataTable plus the tenant id as text. The method returns without waiting for
                    // it, and anything thrown on that thread is outside this try block.
                    sendmailwiththread tt = new sendmailwiththread();
                    tt.dt = dt;
                    tt.TenantId = Convert.ToString(TenantId);
                    Thread s = new Thread(tt.sendmail_palmmatch);
                    s.Start();
                }


            }
            catch (Exception ex)
            {
                if (oMySqlTransaction != null)
                    oMySqlTransaction.Rollback();
                throw ex;
            }
            return i;
        }

        /// <summary>
        /// Updates one machine's configuration from oData. A null oData throws inside the try
        /// before any transaction exists, so it is rethrown with nothing to roll back.
        /// </summary>
        public int Ac_AuthMachineTenantConfig_WritetoServer(int TenantId, int MachineId, string MachineKey, Ac_AuthMachineTenantConfig oData)
        {
            MySqlTransaction oMySqlTransaction = null;
            int i = 0;
            try
            {
                if (ValidateMachine(TenantId, MachineKey))
                {
                    // Tenant and machine key come from the call arguments; every other value comes
                    // from oData.
                    MySqlParameter[] oMySqlParameters =
                    {
                        new MySqlParameter("@tenantid",TenantId),
                        new MySqlParameter("@MachineKey",MachineKey),
                        new MySqlParameter("@IPAddress",oData.IPAddress),
                        new MySqlParameter("@SoftwareVersion",oData.SoftwareVersion),
                        new MySqlParameter("@ScreenOptions",oData.ScreenOptions),
                        new MySqlParameter("@Localization",oData.Localization),
                        new MySqlParameter("@Appointment_Attendance",oData.Appointment_Attendance),
                        new MySqlParameter("@SecurityLevel",oData.SecurityLevel),
                        new MySqlParameter("@VerificationMode",oData.VerificationMode),
                        new MySqlParameter("@DBVersion",oData.DBVersion),

                    };
                    oMySqlTransaction = DataProvider.GetTransaction();
                    i = AccessControlSQL.Ac_AuthMachineTenantConfig_Update(oMySqlTransaction, oMySqlParameters);
                    oMySqlTransaction.Commit();
                }


            }
            catch (Exception ex)
            {
                if (oMySqlTransaction != null)
                    oMySqlTransaction.Rollback();
                throw ex;
            }
            return i;
        }

        /// <summary>
        /// Records one sync event for the tenant; the MachineId sent to the insert is read from
        /// oData, not from the MachineId argument.
        /// </summary>
        public int Ac_Sync_WritetoServer(int TenantId, int MachineId, string MachineKey, Ac_Sync oData)
        {
            MySqlTransaction oMySqlTransaction = null;
            int i = 0;
            try
            {
                if (ValidateMachine(TenantId, MachineKey))
                {
                    MySqlParameter[] oMySqlParameters =
                    {
                        new MySqlParameter("@Sync_For_Date",oData.Sync_For_Date),
                        new MySqlParameter("@TenantId",TenantId),
                        new MySqlParameter("@MachineId",oData.MachineId),
                        new MySqlParameter("@EventId",oData.EventId),
                        new MySqlParameter("@TableName",oData.TableName),
                        new MySqlParameter("@MachineTime",oData.MachineTime),
                        new MySqlParameter("@ServerTime",oData.ServerTime)
                    };
                    // Returns the value from Ac_Sync_Insert once the commit succeeds, or 0 when
                    // validation fails.
                    oMySqlTransaction = DataProvider.GetTransaction();
                    i = AccessControlSQL.Ac_Sync_Insert(oMySqlTransaction, oMySqlParameters);
                    oMySqlTransaction.Commit();
                }


            }
            catch (Exception ex)
            {
                if (oMySqlTransaction != null)
                    oMySqlTransaction.Rollback();
                throw ex;
            }
            return i;
        }
    }
}
