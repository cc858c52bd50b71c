/*
 * Copies schedule data that arrives as service objects into a local OLE DB database. Most writes
 * look up a row first and then update it or insert a new one, and each public call uses one
 * transaction. Schedule_WritetoClient first prunes old synced rows from the three schedule tables,
 * then writes schedules, members and users in that order. It passes the Autoid and the status
 * dictionary produced by the schedule writer on to the two cross-reference writers.
 * OfflineSchedule_WritetoClient runs the same chain for a single schedule, and the private method
 * here is its user step. The purpose, room and user lookup tables are upserted by key, and the two
 * Local methods set Sync_Type to 'Sync', which makes rows whose message is empty or 'Success'
 * candidates for the ten-day prune.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Security.Cryptography;
using System.Data.OleDb;
using System.Globalization;
using AccessControl_V2_Controller.Common;


namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Upserts one user cross-reference row for a schedule and returns 1 when a row was
        /// written, or 0 when objScheduleUser is null. It runs on the caller's connection and
        /// transaction and never commits, so its write lands or rolls back together with the
        /// caller's other steps. Autoid is the client-side schedule key from the caller: it is part
        /// of the lookup and is stored as ClientXref_ScheduleId on insert.
        /// </summary>
        private int OfflineWriteScheduleXref_Users(AccessControlService.ScheduleXref_Users objScheduleUser, OleDbConnection conn, OleDbTransaction tran, int Autoid)
        {
            // Counts written rows, at most one per call.
            int iresult = 0;

            try
            {
                // One command serves both the lookup and the write. Its Transaction, set below
                // before the reader runs, stays on it for the ExecuteNonQuery at the end.
                OleDbCommand cmdSelect = new OleDbCommand();

                // A null objScheduleUser skips all database work, and the method returns 0.
                if (objScheduleUser != null)
                {
                    cmdSelect.Parameters.Clear();
                    // OLE DB binds these parameters by position, not by name, so the AddWithValue
                    // calls must follow the order of the placeholders in the text. The same holds
                    // for every statement in this file.
                    cmdSelect.CommandText = "SELECT TOP 1 * FROM ScheduleXref_users WHERE ScheduleId=@ScheduleId and UserId=@UserId and ClientXref_ScheduleId = @ClientXref_ScheduleId";
                    cmdSelect.Parameters.AddWithValue("@ScheduleId", objScheduleUser.ScheduleId);
                    cmdSelect.Parameters.AddWithValue("@UserId", objScheduleUser.UserId);
                    cmdSelect.Parameters.AddWithValue("@ClientXref_ScheduleId", Autoid);

                    cmdSelect.CommandType = CommandType.Text;
                    cmdSelect.Connection = conn;
                    cmdSelect.Transaction = tran;
                    OleDbDataReader rd = cmdSelect.ExecuteReader();

                    // The parameters are cleared while the reader is still open so the same
                    // command can be rebuilt for the write. The reader is only needed for HasRows.
                    cmdSelect.Parameters.Clear();
                    // A row matching ScheduleId, UserId and Autoid is updated unless ScheduleId is
                    // -1. A ScheduleId of -1 always takes the insert branch, so repeated calls
                    // with -1 add a new row each time. For example, ScheduleId 42 with an existing
                    // match updates that row, while ScheduleId -1 with the same match inserts
                    // another one.
                    if (rd.HasRows == true && !(objScheduleUser.ScheduleId == -1))
                    {
                        // The WHERE clause uses only ScheduleId and UserId, so this changes every
                        // row for that pair whatever its ClientXref_ScheduleId.
                        // ScheduleXref_UserId, VerifiedTime, VerifiedComments and
                        // ClientXref_ScheduleId are left as they are.
                        cmdSelect.CommandText = "UPDATE ScheduleXref_Users SET Xref_ScheduleId=@Xref_ScheduleId,StartDate=@StartDate,EndDate=@EndDate,PurposeId=@PurposeId,PurposeName=@PurposeName,TenantId=@TenantId,TenantName=@TenantName,IsSchedule=@IsSchedule,StatusId=@StatusId,UpdatedBy=@UpdatedBy,UpdatedDate=@UpdatedDate,Reason=@Reason,Sync_type = @Sync_type,MachineTime=@MachineTime,ServerTime=@ServerTime,TimeType=@TimeType,MachineTimeVerifiedby=@MachineTimeVerifiedby WHERE ScheduleId=@ScheduleId and UserId=@UserId";
                        cmdSelect.Parameters.AddWithValue("@Xref_ScheduleId", objScheduleUser.Xref_ScheduleId);
                        // Empty nullable dates are bound as DBNull.Value, the ADO.NET marker for a
                        // database null. The same pattern repeats for every optional date below.
                        if (!objScheduleUser.StartDate.HasValue)
                            cmdSelect.Parameters.AddWithValue("@StartDate", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@StartDate", objScheduleUser.StartDate.Value);

                        if (!objScheduleUser.EndDate.HasValue)
                            cmdSelect.Parameters.AddWithValue("@EndDate", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@EndDate", objScheduleUser.EndDate.Value);

                        cmdSelect.Parameters.AddWithValue("@PurposeId", objScheduleUser.PurposeId);
                        cmdSelect.Parameters.AddWithValue("@PurposeName", objScheduleUser.PurposeName);
                        cmdSelect.Parameters.AddWithValue("@TenantId", objScheduleUser.TenantId);
                        // A null TenantName is stored as an empty string rather than a database
                        // null, while PurposeName two lines up is bound as it is.
                        cmdSelect.Parameters.AddWithValue("@TenantName", (Convert.ToString(objScheduleUser.TenantName) ?? string.Empty));
                        cmdSelect.Parameters.AddWithValue("@IsSchedule", objScheduleUser.IsSchedule);
                        cmdSelect.Parameters.AddWithValue("@StatusId", objScheduleUser.StatusId);
                        cmdSelect.Parameters.AddWithValue("@UpdatedBy", objScheduleUser.UpdatedBy);

                        if (!objScheduleUser.UpdatedDate.HasValue)
                            cmdSelect.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@UpdatedDate", objScheduleUser.UpdatedDate.Value);


                        // Reason gets the same null-to-empty mapping as TenantName.
                        cmdSelect.Parameters.AddWithValue("@Reason", (Convert.ToString(objScheduleUser.Reason) ?? string.Empty));
                        cmdSelect.Parameters.AddWithValue("@Sync_type", objScheduleUser.Sync_Type);

                        if (!objScheduleUser.MachineTime.HasValue)
                            cmdSelect.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@MachineTime", objScheduleUser.MachineTime.Value);

                        // In the update, ServerTime is written whenever it has a value, whatever
                        // TimeType says. The insert branch treats "Machine" differently.
                        if (!objScheduleUser.ServerTime.HasValue)
                            cmdSelect.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@ServerTime", objScheduleUser.ServerTime.Value);
                        cmdSelect.Parameters.AddWithValue("@TimeType", objScheduleUser.TimeType);
                        cmdSelect.Parameters.AddWithValue("@MachineTimeVerifiedby", objScheduleUser.MachineTimeVerifiedby);

                        // ScheduleId and UserId come last because they fill the WHERE
                        // placeholders, which follow the SET list in the statement text.
                        cmdSelect.Parameters.AddWithValue("@ScheduleId", objScheduleUser.ScheduleId);
                        cmdSelect.Parameters.AddWithValue("@UserId", objScheduleUser.UserId);
                    }
                    else
                    {
                        // The insert writes ClientXref_ScheduleId and the verification fields,
                        // which the update branch never touches.
                        cmdSelect.CommandText = "insert into ScheduleXref_Users(ScheduleXref_UserId,Xref_ScheduleId,ScheduleId,UserId,StartDate,EndDate,PurposeId,PurposeName,TenantId,TenantName,IsSchedule,StatusId,UpdatedBy,UpdatedDate,Reason,Sync_type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments,ClientXref_ScheduleId) " +
                            "VALUES(@ScheduleXref_UserId,@Xref_ScheduleId,@ScheduleId,@UserId,@StartDate,@EndDate,@PurposeId,@PurposeName,@TenantId,@TenantName,@IsSchedule,@StatusId,@UpdatedBy,@UpdatedDate,@Reason,@Sync_type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments,@ClientXref_ScheduleId)";
                        // ScheduleXref_UserId is taken from the object as given; the insert does
                        // not generate it.
                        cmdSelect.Parameters.AddWithValue("@ScheduleXref_UserId", objScheduleUser.ScheduleXref_UserId);
                        cmdSelect.Parameters.AddWithValue("@Xref_ScheduleId", objScheduleUser.Xref_ScheduleId);
                        cmdSelect.Parameters.AddWithValue("@ScheduleId", objScheduleUser.ScheduleId);
                        cmdSelect.Parameters.AddWithValue("@UserId", objScheduleUser.UserId);
                        if (!objScheduleUser.StartDate.HasValue)
                            cmdSelect.Parameters.AddWithValue("@StartDate", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@StartDate", objScheduleUser.StartDate.Value);

                        if (!objScheduleUser.EndDate.HasValue)
                            cmdSelect.Parameters.AddWithValue("@EndDate", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@EndDate", objScheduleUser.EndDate.Value);

                        cmdSelect.Parameters.AddWithValue("@PurposeId", objScheduleUser.PurposeId);
                        cmdSelect.Parameters.AddWithValue("@PurposeName", objScheduleUser.PurposeName);
                        cmdSelect.Parameters.AddWithValue("@TenantId", objScheduleUser.TenantId);
                        cmdSelect.Parameters.AddWithValue("@TenantName", (Convert.ToString(objScheduleUser.TenantName) ?? string.Empty));
                        cmdSelect.Parameters.AddWithValue("@IsSchedule", objScheduleUser.IsSchedule);
                        cmdSelect.Parameters.AddWithValue("@StatusId", objScheduleUser.StatusId);
                        cmdSelect.Parameters.AddWithValue("@UpdatedBy", objScheduleUser.UpdatedBy);

                        if (!objScheduleUser.UpdatedDate.HasValue)
                            cmdSelect.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@UpdatedDate", objScheduleUser.UpdatedDate.Value);

                        cmdSelect.Parameters.AddWithValue("@Reason", (Convert.ToString(objScheduleUser.Reason) ?? string.Empty));
                        cmdSelect.Parameters.AddWithValue("@Sync_type", objScheduleUser.Sync_Type);

                        if (!objScheduleUser.MachineTime.HasValue)
                            cmdSelect.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@MachineTime", objScheduleUser.MachineTime.Value);

                        // On insert, ServerTime is stored as null when TimeType is "Machine", even
                        // if a value is present. Any other TimeType, including null, keeps the
                        // value. The == comparison is ordinal and case-sensitive, so "machine"
                        // keeps the server time.
                        if (!objScheduleUser.ServerTime.HasValue || objScheduleUser.TimeType == "Machine")
                            cmdSelect.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@ServerTime", objScheduleUser.ServerTime.Value);

                        cmdSelect.Parameters.AddWithValue("@TimeType", objScheduleUser.TimeType);
                        cmdSelect.Parameters.AddWithValue("@MachineTimeVerifiedby", objScheduleUser.MachineTimeVerifiedby);

                        // VerifiedTime comes from the application-wide OfflineVerifiedTime, not
                        // from objScheduleUser. It is bound as text: two-digit day, abbreviated
                        // month name, four-digit year, 12-hour clock and AM/PM designator. No
                        // culture is passed, so the month name and designator follow the thread's
                        // current culture.
                        if (!ApplicationVariables.OfflineVerifiedTime.HasValue)
                            cmdSelect.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                        else
                            cmdSelect.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));
                        // Null and empty VerifiedComments both become an empty string.
                        cmdSelect.Parameters.AddWithValue("@VerifiedComments", string.IsNullOrEmpty(objScheduleUser.VerifiedComments) ? string.Empty : objScheduleUser.VerifiedComments);

                        // Autoid ties this row to the client schedule row; the lookup above used
                        // the same value.
                        cmdSelect.Parameters.AddWithValue("@ClientXref_ScheduleId", Autoid);
                    }

                    // The reader is closed before the write, which runs on the same connection
                    // that the reader was using.
                    rd.Close();
                    cmdSelect.CommandType = CommandType.Text;
                    cmdSelect.Connection = conn;
                    cmdSelect.ExecuteNonQuery();
                    // The count rises once ExecuteNonQuery returns, whether or not it affected a
                    // row.
                    iresult++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }

        /// <summary>
        /// Brings a batch from the service into local storage in one transaction: prune, then write
        /// schedules, members and users. It returns the value from the last call,
        /// WriteScheduleXref_Users, because each step overwrites iresult. On any exception the
        /// transaction is disposed uncommitted, which rolls it back, so the prune and all writes
        /// are undone together.
        /// </summary>
        public int Schedule_WritetoClient(List<AccessControlService.Schedule> objSchedules, List<AccessControlService.ScheduleXref_Users> objScheduleUsers, List<AccessControlService.ScheduleXref_Members> objScheduleMembers)
        {
            int iresult = 0;
            // Set by WriteSchedule through ref and then passed by value to the two cross-reference
            // writers. Calling those writers before WriteSchedule would hand them 0.
            int Autoid = 0;
            // Created empty here and passed by ref to WriteSchedule, so that call may fill or
            // replace it before the member and user writers receive it.
            Dictionary<Int64, int> userStatuscode = new Dictionary<long, int>();
            try
            {
                // The connection is opened here, and every command below is enlisted in the one
                // transaction.
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    using (OleDbTransaction tran = conn.BeginTransaction())
                    {
                        OleDbCommand cmdDelete = new OleDbCommand();
                        // Removes rows whose StatusMsg is null, empty or 'Success', whose
                        // Sync_Type is 'Sync', and whose StartDate falls before midnight ten days
                        // ago. The Access date literal between # signs is read month first, and
                        // InvariantCulture keeps the slash separator and plain digits under any
                        // thread culture. A StartDate eleven days ago is deleted; one exactly at
                        // midnight ten days ago is kept. Rows with any other message stay,
                        // whatever their age.
                        cmdDelete.CommandText = "Delete FROM Schedule WHERE (IIF(ISNULL(StatusMsg),'',StatusMsg) = '' OR StatusMsg = 'Success') And Sync_Type = 'Sync' And StartDate < #" + DateTime.Today.AddDays(-10).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
                        cmdDelete.Connection = conn;
                        cmdDelete.Transaction = tran;
                        cmdDelete.ExecuteNonQuery();

                        cmdDelete = new OleDbCommand();
                        // Same rule for member cross-reference rows. Each table is filtered by its
                        // own StartDate column, not by its parent schedule's.
                        cmdDelete.CommandText = "Delete FROM ScheduleXref_Members WHERE (IIF(ISNULL(StatusMsg),'',StatusMsg) = '' OR StatusMsg = 'Success') And Sync_Type = 'Sync' And StartDate < #" + DateTime.Today.AddDays(-10).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
                        cmdDelete.Connection = conn;
                        cmdDelete.Transaction = tran;
                        cmdDelete.ExecuteNonQuery();

                        cmdDelete = new OleDbCommand();
                        // Same rule for user cross-reference rows. All three deletes run before
                        // the writes, so rows written later in this call are not pruned by them.
                        cmdDelete.CommandText = "Delete FROM ScheduleXref_Users WHERE (IIF(ISNULL(StatusMsg),'',StatusMsg) = '' OR StatusMsg = 'Success') And Sync_Type = 'Sync' And StartDate < #" + DateTime.Today.AddDays(-10).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
                        cmdDelete.Connection = conn;
                        cmdDelete.Transaction = tran;
                        cmdDelete.ExecuteNonQuery();

                        // The order matters: WriteSchedule sets Autoid and userStatuscode, which
                        // the member and user writers then read.
                        iresult = WriteSchedule(objSchedules, conn, tran, ref Autoid, ref userStatuscode);
                        iresult = WriteScheduleXref_Members(objScheduleMembers, conn, tran, Autoid, userStatuscode);
                        iresult = WriteScheduleXref_Users(objScheduleUsers, conn, tran, Autoid, userStatuscode);

                        // The commit happens only after all three writes return without throwing.
                        tran.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }

        /// <summary>
        /// Writes one schedule, its member and its user cross-reference in one transaction, with no
        /// pruning. It returns the result of OfflineWriteScheduleXref_Users: 1 when
        /// objScheduleUsers is non-null and written, otherwise 0. Any exception rolls back all
        /// three writes.
        /// </summary>
        public int OfflineSchedule_WritetoClient(AccessControlService.Schedule objSchedules, AccessControlService.ScheduleXref_Users objScheduleUsers, AccessControlService.ScheduleXref_Members objScheduleMembers)
        {
            int iresult = 0;
            int Autoid = 0;
            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    using (OleDbTransaction tran = conn.BeginTransaction())
                    {
                        // OfflineWriteSchedule sets Autoid through ref. The user step uses that
                        // value for its lookup and for the ClientXref_ScheduleId it inserts, so
                        // this call must come first.
                        iresult = OfflineWriteSchedule(objSchedules, conn, tran, ref Autoid);
                        iresult = OfflineWriteScheduleXref_Members(objScheduleMembers, conn, tran, Autoid);
                        iresult = OfflineWriteScheduleXref_Users(objScheduleUsers, conn, tran, Autoid);
                        tran.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }


        /// <summary>
        /// Upserts each purpose by PurposeId in one transaction and returns how many items were
        /// written. A null or empty list commits an empty transaction and returns 0. A failure on
        /// any item rolls back every earlier item of the batch.
        /// </summary>
        public int Schedule_Purpose_WritetoClient(List<AccessControlService.Schedule_Purpose> oList)
        {
            int iresult = 0;

            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    // One command is reused for every item and for both statements per item. Its
                    // parameters are cleared before each statement is built.
                    OleDbCommand cmdSelect = new OleDbCommand();

                    using (OleDbTransaction tran = conn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (AccessControlService.Schedule_Purpose objparent in oList)
                            {

                                cmdSelect.Parameters.Clear();
                                cmdSelect.CommandText = "SELECT TOP 1 * FROM Schedule_Purpose WHERE PurposeId = @PurposeId";
                                cmdSelect.Parameters.AddWithValue("@PurposeId", objparent.PurposeId);
                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Connection = conn;
                                // The transaction set here stays on the command for the
                                // ExecuteNonQuery below.
                                cmdSelect.Transaction = tran;
                                OleDbDataReader rd = cmdSelect.ExecuteReader();

                                cmdSelect.Parameters.Clear();

                                // An existing PurposeId is overwritten with the incoming values in
                                // every column, including CreatedBy and CreatedDate.
                                if (rd.HasRows == true)
                                {
                                    cmdSelect.CommandText = "Update Schedule_Purpose Set PurposeName=@PurposeName,DarkColor=@DarkColor,LightColor=@LightColor,PurposeDescription=@PurposeDescription,PurposeStatus=@PurposeStatus,SessionType=@SessionType,CreatedBy=@CreatedBy,UpdatedBy=@UpdatedBy,CreatedDate=@CreatedDate,UpdatedDate=@UpdatedDate,Sync_Type=@Sync_Type Where PurposeId = @PurposeId";

                                    cmdSelect.Parameters.AddWithValue("@PurposeName", objparent.PurposeName);
                                    cmdSelect.Parameters.AddWithValue("@DarkColor", objparent.DarkColor);
                                    cmdSelect.Parameters.AddWithValue("@LightColor", objparent.LightColor);
                                    cmdSelect.Parameters.AddWithValue("@PurposeDescription", objparent.PurposeDescription);
                                    cmdSelect.Parameters.AddWithValue("@PurposeStatus", objparent.PurposeStatus);
                                    cmdSelect.Parameters.AddWithValue("@SessionType", objparent.SessionType);
                                    cmdSelect.Parameters.AddWithValue("@CreatedBy", objparent.CreatedBy);
                                    cmdSelect.Parameters.AddWithValue("@UpdatedBy", objparent.UpdatedBy);

                                    // The nullable is bound without .Value. Boxing a nullable that
                                    // has a value yields the plain DateTime, so this binds the
                                    // same as the .Value form used elsewhere.
                                    if (!objparent.CreatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", objparent.CreatedDate);

                                    if (!objparent.UpdatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", objparent.UpdatedDate);

                                    cmdSelect.Parameters.AddWithValue("@Sync_Type", objparent.Sync_Type);
                                    cmdSelect.Parameters.AddWithValue("@PurposeId", objparent.PurposeId);
                                }
                                else
                                {
                                    cmdSelect.CommandText = "INSERT INTO Schedule_purpose(PurposeId, PurposeName, DarkColor, LightColor, PurposeDescription, PurposeStatus,SessionType, CreatedBy, UpdatedBy, CreatedDate, UpdatedDate, Sync_Type) " +
                                                            "Values(@PurposeId, @PurposeName, @DarkColor, @LightColor, @PurposeDescription, @PurposeStatus,@SessionType, @CreatedBy, @UpdatedBy, @CreatedDate, @UpdatedDate, @Sync_Type)";

                                    cmdSelect.Parameters.AddWithValue("@PurposeId", objparent.PurposeId);
                                    // A null name or description is stored as an empty string on
                                    // insert. The update branch binds the name and description
                                    // unchanged.
                                    cmdSelect.Parameters.AddWithValue("@PurposeName", Convert.ToString((object)objparent.PurposeName));
                                    cmdSelect.Parameters.AddWithValue("@DarkColor", objparent.DarkColor);
                                    cmdSelect.Parameters.AddWithValue("@LightColor", objparent.LightColor);
                                    cmdSelect.Parameters.AddWithValue("@PurposeDescription", (Convert.ToString(objparent.PurposeDescription) ?? string.Empty));
                                    cmdSelect.Parameters.AddWithValue("@PurposeStatus", objparent.PurposeStatus);
                                    cmdSelect.Parameters.AddWithValue("@SessionType", objparent.SessionType);
                                    cmdSelect.Parameters.AddWithValue("@CreatedBy", objparent.CreatedBy);
                                    cmdSelect.Parameters.AddWithValue("@UpdatedBy", objparent.UpdatedBy);

                                    if (!objparent.CreatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", objparent.CreatedDate);

                                    if (!objparent.UpdatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", objparent.UpdatedDate);

                                    cmdSelect.Parameters.AddWithValue("@Sync_Type", objparent.Sync_Type);

                                }

                                // The reader is closed before the write, which runs on the same
                                // connection.
                                rd.Close();
                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Connection = conn;
                                cmdSelect.ExecuteNonQuery();
                                // The count is per item processed, not per row changed.
                                iresult++;
                            }

                        }
                        tran.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }

        /// <summary>
        /// Upserts each room by Id in one transaction and returns the number of items written; a
        /// null or empty list returns 0. Both branches pass RoomName through the object overload of
        /// Convert.ToString, so a null name is stored as an empty string.
        /// </summary>
        public int Schedule_Room_WritetoClient(List<AccessControlService.Schedule_Room> oList)
        {
            int iresult = 0;

            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    OleDbCommand cmdSelect = new OleDbCommand();

                    using (OleDbTransaction tran = conn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (AccessControlService.Schedule_Room objparent in oList)
                            {
                                // Clearing first matters because the command still holds the
                                // previous item's write parameters.
                                cmdSelect.Parameters.Clear();

                                cmdSelect.CommandText = "SELECT TOP 1 * FROM Schedule_Room WHERE Id = @Id";
                                cmdSelect.Parameters.AddWithValue("@Id", objparent.Id);

                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Connection = conn;
                                cmdSelect.Transaction = tran;
                                OleDbDataReader rd = cmdSelect.ExecuteReader();

                                cmdSelect.Parameters.Clear();

                                if (rd.HasRows == true)
                                {
                                    // Every column except Id is overwritten, CreatedDate and
                                    // CreatedBy included.
                                    cmdSelect.CommandText = "Update Schedule_Room Set TenantId=@TenantId,RoomName=@RoomName,RoomValue=@RoomValue,CreatedDate=@CreatedDate,UpdatedDate=@UpdatedDate,CreatedBy=@CreatedBy,UpdatedBy=@UpdatedBy,Sync_Type=@Sync_Type WHere Id=@Id";

                                    cmdSelect.Parameters.AddWithValue("@TenantId", objparent.TenantId);
                                    cmdSelect.Parameters.AddWithValue("@RoomName", Convert.ToString((object)objparent.RoomName));
                                    cmdSelect.Parameters.AddWithValue("@RoomValue", objparent.RoomValue);

                                    if (!objparent.CreatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", objparent.CreatedDate);

                                    if (!objparent.UpdatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", objparent.UpdatedDate);

                                    cmdSelect.Parameters.AddWithValue("@CreatedBy", objparent.CreatedBy);
                                    cmdSelect.Parameters.AddWithValue("@UpdatedBy", objparent.UpdatedBy);
                                    cmdSelect.Parameters.AddWithValue("@Sync_Type", objparent.Sync_Type);
                                    // Id is bound last to match its place in the WHERE clause
                                    // after the SET list.
                                    cmdSelect.Parameters.AddWithValue("@Id", objparent.Id);

                                }
                                else
                                {
                                    // Id is first here, and the bindings below follow the column
                                    // list in the same order.
                                    cmdSelect.CommandText = "Insert INTO Schedule_Room(Id,TenantId, RoomName, RoomValue, CreatedDate, UpdatedDate, CreatedBy, UpdatedBy, Sync_Type) Values(@Id,@TenantId, @RoomName, @RoomValue, @CreatedDate, @UpdatedDate, @CreatedBy, @UpdatedBy,@Sync_Type)";

                                    cmdSelect.Parameters.AddWithValue("@Id", objparent.Id);
                                    cmdSelect.Parameters.AddWithValue("@TenantId", objparent.TenantId);
                                    cmdSelect.Parameters.AddWithValue("@RoomName", Convert.ToString((object)objparent.RoomName));
                                    cmdSelect.Parameters.AddWithValue("@RoomValue", objparent.RoomValue);

                                    if (!objparent.CreatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@CreatedDate", objparent.CreatedDate);

                                    if (!objparent.UpdatedDate.HasValue)
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                                    else
                                        cmdSelect.Parameters.AddWithValue("@UpdatedDate", objparent.UpdatedDate);

                                    cmdSelect.Parameters.AddWithValue("@CreatedBy", objparent.CreatedBy);
                                    cmdSelect.Parameters.AddWithValue("@UpdatedBy", objparent.UpdatedBy);
                                    cmdSelect.Parameters.AddWithValue("@Sync_Type", objparent.Sync_Type);
                                }

                                rd.Close();
                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Connection = conn;
                                cmdSelect.ExecuteNonQuery();
                                iresult++;
                            }

                        }
                        tran.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }

        /// <summary>
        /// Upserts each schedule user by UserId in one transaction and returns how many items were
        /// written; a null or empty list returns 0.
        /// </summary>
        public int Schedule_Users_WritetoClient(List<AccessControlService.Schedule_Users> oList)
        {
            int iresult = 0;

            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    OleDbCommand cmdSelect = new OleDbCommand();

                    using (OleDbTransaction tran = conn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (AccessControlService.Schedule_Users objparent in oList)
                            {

                                cmdSelect.Parameters.Clear();

                                cmdSelect.CommandText = "SELECT TOP 1 * FROM Schedule_Users WHERE UserId = @UserId";
                                cmdSelect.Parameters.AddWithValue("@UserId", objparent.UserId);

                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Connection = conn;
                                cmdSelect.Transaction = tran;
                                OleDbDataReader rd = cmdSelect.ExecuteReader();

                                cmdSelect.Parameters.Clear();

                                if (rd.HasRows == true)
                                {
                                    // Here Sync_Type comes before the two enrollment-key columns,
                                    // while the insert below lists it last. Each branch binds in
                                    // its own statement's order.
                                    cmdSelect.CommandText = "Update Schedule_Users Set User_Name=@User_Name,User_Department=@User_Department,User_Designation=@User_Designation,User_Status=@User_Status,Can_Take_Appointment=@Can_Take_Appointment,Sync_Type=@Sync_Type, User_EmployeeEnrollmentKey=@User_EmployeeEnrollmentKey, User_EmployeeEnrollmentKey_new=@User_EmployeeEnrollmentKey_new Where UserId=@UserId";

                                    // The object's UserName property is stored in the User_Name
                                    // column.
                                    cmdSelect.Parameters.AddWithValue("@User_Name", Convert.ToString((object)objparent.UserName));
                                    cmdSelect.Parameters.AddWithValue("@User_Department", objparent.User_Department);
                                    cmdSelect.Parameters.AddWithValue("@User_Designation", objparent.User_Designation);
                                    cmdSelect.Parameters.AddWithValue("@User_Status", objparent.User_Status);
                                    cmdSelect.Parameters.AddWithValue("@Can_Take_Appointment", objparent.Can_Take_Appointment);
                                    cmdSelect.Parameters.AddWithValue("@Sync_Type", objparent.Sync_Type);
                                    cmdSelect.Parameters.AddWithValue("@User_EmployeeEnrollmentKey", objparent.User_EmployeeEnrollmentKey);
                                    cmdSelect.Parameters.AddWithValue("@User_EmployeeEnrollmentKey_new", objparent.User_EmployeeEnrollmentKey_new);
                                    cmdSelect.Parameters.AddWithValue("@UserId", objparent.UserId);
                                }
                                else
                                {
                                    cmdSelect.CommandText = "Insert Into Schedule_Users(UserId, User_Name, User_Department, User_Designation, User_Status, Can_Take_Appointment, User_EmployeeEnrollmentKey, User_EmployeeEnrollmentKey_new, Sync_Type) Values(@UserId, @User_Name, @User_Department, @User_Designation, @User_Status, @Can_Take_Appointment,@User_EmployeeEnrollmentKey,@User_EmployeeEnrollmentKey_new, @Sync_Type)";

                                    cmdSelect.Parameters.AddWithValue("@UserId", objparent.UserId);
                                    cmdSelect.Parameters.AddWithValue("@User_Name", Convert.ToString((object)objparent.UserName));
                                    cmdSelect.Parameters.AddWithValue("@User_Department", objparent.User_Department);
                                    cmdSelect.Parameters.AddWithValue("@User_Designation", objparent.User_Designation);
                                    cmdSelect.Parameters.AddWithValue("@User_Status", objparent.User_Status);
                                    cmdSelect.Parameters.AddWithValue("@Can_Take_Appointment", objparent.Can_Take_Appointment);
                                    cmdSelect.Parameters.AddWithValue("@User_EmployeeEnrollmentKey", objparent.User_EmployeeEnrollmentKey);
                                    cmdSelect.Parameters.AddWithValue("@User_EmployeeEnrollmentKey_new", objparent.User_EmployeeEnrollmentKey_new);
                                    cmdSelect.Parameters.AddWithValue("@Sync_Type", objparent.Sync_Type);
                                }

                                rd.Close();
                                cmdSelect.CommandType = CommandType.Text;
                                cmdSelect.Connection = conn;
                                cmdSelect.ExecuteNonQuery();
                                iresult++;
                            }
                        }
                        tran.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }

        /// <summary>
        /// Sets Sync_Type to 'Sync' on every row with ScheduleId -1 in Schedule, ScheduleXref_Users
        /// and ScheduleXref_Members, in one transaction. StatusMsg is left as it is, so rows with
        /// no message then meet the prune rule in Schedule_WritetoClient once their StartDate is
        /// old enough. It returns 3 on success, counting statements rather than rows, even when
        /// nothing matched.
        /// </summary>
        public int Schedule_Local_Update()
        {
            int iresult = 0;
            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    OleDbCommand cmdSelect = new OleDbCommand();
                    using (OleDbTransaction tran = conn.BeginTransaction())
                    {
                        // Connection and transaction are set once because only CommandText changes
                        // between the three statements, which take no parameters.
                        cmdSelect.Connection = conn;
                        cmdSelect.Transaction = tran;

                        cmdSelect.CommandText = "Update Schedule set Sync_Type='Sync' Where ScheduleId=-1";
                        cmdSelect.CommandType = CommandType.Text;
                        cmdSelect.ExecuteNonQuery();
                        iresult++;

                        cmdSelect.CommandText = "Update ScheduleXref_Users set Sync_Type='Sync' Where ScheduleId=-1";
                        cmdSelect.CommandType = CommandType.Text;
                        cmdSelect.ExecuteNonQuery();
                        iresult++;

                        cmdSelect.CommandText = "Update ScheduleXref_Members set Sync_Type='Sync' Where ScheduleId=-1";
                        cmdSelect.CommandType = CommandType.Text;
                        cmdSelect.ExecuteNonQuery();
                        iresult++;

                        // Either all three updates commit or none do.
                        tran.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }

        /// <summary>
        /// Records the service's reply for each appointment and stores the returned StatusMessage
        /// with Sync_Type 'Sync'. The schedule row is matched by ClientXref_ScheduleId, and the
        /// user and member cross-reference rows by their ID columns. It returns three per list item
        /// on success, whatever the row counts; an empty list commits nothing and returns 0.
        /// </summary>
        public int Schedule_Local_UpdateStatusMessage(List<AccessControlService.AppmtSuccessMsgList> lstAppmtSuccessMsgList)
        {
            int iresult = 0;
            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    OleDbCommand cmdSelect = new OleDbCommand();
                    using (OleDbTransaction tran = conn.BeginTransaction())
                    {
                        cmdSelect.Connection = conn;
                        cmdSelect.Transaction = tran;
                        // Each item drives three updates through one command, so the parameters
                        // are cleared before each statement. A failure on any update rolls back
                        // every item.
                        foreach (AccessControlService.AppmtSuccessMsgList result in lstAppmtSuccessMsgList)
                        {
                            cmdSelect.Parameters.Clear();
                            // A message other than empty or 'Success' keeps these rows out of the
                            // ten-day prune in Schedule_WritetoClient.
                            cmdSelect.CommandText = "Update Schedule set Sync_Type = 'Sync', StatusMsg=@StatusMsg Where ClientXref_ScheduleId=@ClientXref_ScheduleId";
                            cmdSelect.Parameters.AddWithValue("@StatusMsg", result.StatusMessage);
                            cmdSelect.Parameters.AddWithValue("@ClientXref_ScheduleId", result.ClientXref_ScheduleId);
                            cmdSelect.CommandType = CommandType.Text;
                            cmdSelect.ExecuteNonQuery();
                            iresult++;

                            cmdSelect.Parameters.Clear();
                            // ID is matched to ScheduleXref_UserAutoId. This is a different column
                            // from the ScheduleId and UserId pair that
                            // OfflineWriteScheduleXref_Users matches on.
                            cmdSelect.CommandText = "Update ScheduleXref_Users set Sync_Type = 'Sync', StatusMsg=@StatusMsg Where ID=@ID";
                            cmdSelect.Parameters.AddWithValue("@StatusMsg", result.StatusMessage);
                            cmdSelect.Parameters.AddWithValue("@ID", result.ScheduleXref_UserAutoId);
                            cmdSelect.CommandType = CommandType.Text;
                            cmdSelect.ExecuteNonQuery();
                            iresult++;

                            cmdSelect.Parameters.Clear();
                            // Same as above, with ScheduleXref_MemberAutoId for the member table.
                            cmdSelect.CommandText = "Update ScheduleXref_Members set Sync_Type = 'Sync',  StatusMsg=@StatusMsg Where ID=@ID";
                            cmdSelect.Parameters.AddWithValue("@StatusMsg", result.StatusMessage);
                            cmdSelect.Parameters.AddWithValue("@ID", result.ScheduleXref_MemberAutoId);
                            cmdSelect.CommandType = CommandType.Text;
                            cmdSelect.ExecuteNonQuery();
                            iresult++;
                        }
                        // The commit comes after the whole list, so a list is stored entirely or
                        // not at all.
                        tran.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iresult;
        }
    }
}
