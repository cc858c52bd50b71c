/*
 * Writes schedule rows and their member cross-reference rows into a local OleDb database, inside a
 * connection and transaction that the caller owns. Both methods use the same pattern: look up the
 * row by its key, then run an UPDATE if it exists or an INSERT if not. OfflineWriteSchedule writes
 * one Schedule row and reports that row's local number through the ref Autoid.
 * WriteScheduleXref_Members writes the member rows, and on insert it stores that number, or one
 * taken from the clientschedule map, in ClientXref_ScheduleId. To link new members to a schedule,
 * a caller writes the schedule first and passes its Autoid on. Neither method commits or rolls
 * back, and VerifiedTime always comes from the shared ApplicationVariables.OfflineVerifiedTime.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using AccessControl_V2_Controller.Common;
using AccessControl_V2_Controller.AccessControlService;
using System.Data.OleDb;
using System.Data;
#endregion
namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Returns 1 after one successful write, or 0 when objSchedule is null, in which case
        /// nothing runs and Autoid keeps the caller's value. Every command is enlisted in tran, so
        /// all of its work rolls back if the caller rolls back. Any database or conversion error is
        /// rethrown to the caller, and the caller then decides the fate of the transaction.
        /// </summary>
        private int OfflineWriteSchedule(Schedule objSchedule, OleDbConnection conn, OleDbTransaction tran, ref int Autoid)
        {
            string strQuery = string.Empty;
            int iRecordsAffected = 0;
            try
            {
                // One command object serves the lookup, the write and the number read-back, which
                // is why Parameters.Clear() runs before each new CommandText. OleDb binds
                // parameters in the order they are added, not by name. In every statement below,
                // the AddWithValue calls must therefore follow the order in which the @ names
                // appear in the SQL text.
                OleDbCommand comm = new OleDbCommand();

                if (objSchedule != null)
                {
                    //Check if the record exists. If it does then Update else Insert.
                    comm.Parameters.Clear();
                    comm.CommandText = "SELECT TOP 1 * FROM Schedule WHERE ScheduleId = @ScheduleId";
                    comm.Parameters.AddWithValue("@ScheduleId", objSchedule.ScheduleId);

                    comm.CommandType = CommandType.Text;
                    comm.Connection = conn;
                    // A command on a connection with a pending transaction must carry that
                    // transaction, or OleDb refuses to execute it. The later statements reuse this
                    // same setting.
                    comm.Transaction = tran;

                    // The reader is used only for HasRows and stays open until after the
                    // parameters are built. It is closed before ExecuteNonQuery runs on the same
                    // connection.
                    OleDbDataReader reader = comm.ExecuteReader();

                    comm.Parameters.Clear();

                    //If it already exists.
                    bool updated = reader != null && reader.HasRows && objSchedule.ScheduleId != -1;
                    if (updated)
                    {
                        // The SET list ends with VerifiedComments and the WHERE clause uses
                        // ScheduleId last. The parameters below are added in exactly that order,
                        // with @ScheduleId added at the very end.
                        comm.CommandText = "UPDATE Schedule SET XREF_ScheduleId=@XREF_ScheduleId,HostUserId=@HostUserId,PurposeId=@PurposeId,PurposeName=@PurposeName,StartDate=@StartDate,EndDate=@EndDate,IsSchedule=@IsSchedule,CreatedDate=@CreatedDate,UpdatedDate=@UpdatedDate,CreatedBy=@CreatedBy,UpdatedBy=@UpdatedBy,IsAllDay=@IsAllDay,Comments=@Comments,CompanyId=@CompanyId,IsMember=@IsMember,TenantId=@TenantId,TenantName=@TenantName,ParentId=@ParentId,[guid]=@guid,Title=@Title,CancellationReason=@CancellationReason,Roomid=@Roomid,RoomName=@RoomName,Sync_type=@Sync_type,MachineTime=@MachineTime,ServerTime=@ServerTime,TimeType=@TimeType,MachineTimeVerifiedby=@MachineTimeVerifiedby,VerifiedTime=@VerifiedTime,VerifiedComments=@VerifiedComments  where ScheduleId=@ScheduleId";
                        comm.Parameters.AddWithValue("@XREF_ScheduleId", objSchedule.XREF_ScheduleId);
                        comm.Parameters.AddWithValue("@HostUserId", objSchedule.HostUserId);
                        comm.Parameters.AddWithValue("@PurposeId", objSchedule.PurposeId);
                        // Convert.ToString turns a null name into an empty string, so the
                        // column gets "" instead of NULL.
                        comm.Parameters.AddWithValue("@PurposeName", Convert.ToString((object)objSchedule.PurposeName));
                        // For each nullable value, null is replaced by DBNull.Value so the column
                        // receives SQL NULL. A plain null Value would leave the parameter without
                        // a value when the command executes.
                        if (objSchedule.StartDate == null)
                            comm.Parameters.AddWithValue("@StartDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@StartDate", objSchedule.StartDate);
                        if (objSchedule.EndDate == null)
                            comm.Parameters.AddWithValue("@EndDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@EndDate", objSchedule.EndDate);
                        comm.Parameters.AddWithValue("@IsSchedule", objSchedule.IsSchedule);
                        if (objSchedule.CreatedDate == null)
                            comm.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@CreatedDate", objSchedule.CreatedDate);
                        if (objSchedule.UpdatedDate == null)
                            comm.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@UpdatedDate", objSchedule.UpdatedDate);
                        if (objSchedule.CreatedBy == null)
                            comm.Parameters.AddWithValue("@CreatedBy", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@CreatedBy", objSchedule.CreatedBy);
                        if (objSchedule.UpdatedBy == null)
                            comm.Parameters.AddWithValue("@UpdatedBy", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@UpdatedBy", objSchedule.UpdatedBy);
                        if (objSchedule.IsAllDay == null)
                            comm.Parameters.AddWithValue("@IsAllDay", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@IsAllDay", objSchedule.IsAllDay);
                        // Comments, TenantName and Title go through Convert.ToString the same way
                        // as PurposeName, so a null is stored as an empty string.
                        comm.Parameters.AddWithValue("@Comments", Convert.ToString((object)objSchedule.Comments));
                        comm.Parameters.AddWithValue("@CompanyId", objSchedule.CompanyId);
                        comm.Parameters.AddWithValue("@IsMember", objSchedule.IsMember);
                        comm.Parameters.AddWithValue("@TenantId", objSchedule.TenantId);
                        comm.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objSchedule.TenantName));
                        comm.Parameters.AddWithValue("@ParentId", objSchedule.ParentId);
                        comm.Parameters.AddWithValue("@guid", objSchedule.guid);
                        comm.Parameters.AddWithValue("@Title", Convert.ToString((object)objSchedule.Title));
                        // In this update branch, a null CancellationReason is stored as NULL. The
                        // insert branch converts it with Convert.ToString, which stores an empty
                        // string instead.
                        comm.Parameters.AddWithValue("@CancellationReason", (object)objSchedule.CancellationReason ?? DBNull.Value);
                        comm.Parameters.AddWithValue("@Roomid", objSchedule.RoomId);
                        comm.Parameters.AddWithValue("@RoomName", Convert.ToString((object)objSchedule.RoomName));
                        comm.Parameters.AddWithValue("@Sync_type", objSchedule.Sync_Type);

                        // MachineTime and ServerTime are written here whenever they are non-null,
                        // whatever TimeType holds.
                        if (objSchedule.MachineTime == null)
                            comm.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@MachineTime", objSchedule.MachineTime);
                        if (objSchedule.ServerTime == null)
                            comm.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@ServerTime", objSchedule.ServerTime);
                        comm.Parameters.AddWithValue("@TimeType", objSchedule.TimeType);
                        comm.Parameters.AddWithValue("@MachineTimeVerifiedby", objSchedule.MachineTimeVerifiedby);
                        // The verified time is the same application-wide value for every row
                        // written, not a field of the schedule. It is sent as text in the current
                        // culture. For example, hour 14 becomes "02" through hh and "PM" through
                        // tt in an English culture.
                        if (ApplicationVariables.OfflineVerifiedTime == null)
                            comm.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@VerifiedTime", ((DateTime)ApplicationVariables.OfflineVerifiedTime).ToString("dd-MMM-yyyy hh:mm:ss tt"));

                        // A null VerifiedComments becomes an empty string, so this column never
                        // receives NULL from either branch.
                        comm.Parameters.AddWithValue("@VerifiedComments", (string.IsNullOrEmpty(objSchedule.VerifiedComments) ? string.Empty : objSchedule.VerifiedComments));
                        

                        // This parameter is added last because it fills the WHERE clause, which
                        // comes after every SET parameter in the SQL text.
                        comm.Parameters.AddWithValue("@ScheduleId", objSchedule.ScheduleId);
                    }
                    else
                    {
                        // The insert supplies ScheduleId explicitly. ClientXref_ScheduleId is not
                        // in the column list, so its value comes from the database and is read
                        // back after the write.
                        comm.CommandText = "insert into Schedule(XREF_ScheduleId,ScheduleId,HostUserId,PurposeId,PurposeName,StartDate,EndDate,IsSchedule,CreatedDate,UpdatedDate,CreatedBy,UpdatedBy,IsAllDay,Comments,CompanyId,IsMember,TenantId,TenantName,ParentId,[guid],Title,CancellationReason,Roomid,RoomName,Sync_type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments) VALUES(@XREF_ScheduleId,@ScheduleId,@HostUserId,@PurposeId,@PurposeName,@StartDate,@EndDate,@IsSchedule,@CreatedDate,@UpdatedDate,@CreatedBy,@UpdatedBy,@IsAllDay,@Comments,@CompanyId,@IsMember,@TenantId,@TenantName,@ParentId,@guid,@Title,@CancellationReason,@Roomid,@RoomName,@Sync_type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments)";
                        comm.Parameters.AddWithValue("@XREF_ScheduleId", objSchedule.XREF_ScheduleId);
                        // @ScheduleId comes second here, matching its second place in both the
                        // column list and the VALUES list.
                        comm.Parameters.AddWithValue("@ScheduleId", objSchedule.ScheduleId);
                        comm.Parameters.AddWithValue("@HostUserId", objSchedule.HostUserId);
                        comm.Parameters.AddWithValue("@PurposeId", objSchedule.PurposeId);
                        comm.Parameters.AddWithValue("@PurposeName", objSchedule.PurposeName);
                        if (objSchedule.StartDate == null)
                            comm.Parameters.AddWithValue("@StartDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@StartDate", objSchedule.StartDate);
                        if (objSchedule.EndDate == null)
                            comm.Parameters.AddWithValue("@EndDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@EndDate", objSchedule.EndDate);
                        comm.Parameters.AddWithValue("@IsSchedule", objSchedule.IsSchedule);
                        if (objSchedule.CreatedDate == null)
                            comm.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@CreatedDate", objSchedule.CreatedDate);
                        if (objSchedule.UpdatedDate == null)
                            comm.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@UpdatedDate", objSchedule.UpdatedDate);
                        if (objSchedule.CreatedBy == null)
                            comm.Parameters.AddWithValue("@CreatedBy", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@CreatedBy", objSchedule.CreatedBy);
                        if (objSchedule.UpdatedBy == null)
                            comm.Parameters.AddWithValue("@UpdatedBy", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@UpdatedBy", objSchedule.UpdatedBy);
                        if (objSchedule.IsAllDay == null)
                            comm.Parameters.AddWithValue("@IsAllDay", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@IsAllDay", objSchedule.IsAllDay);
                        // The string fields here follow the update branch: Comments, TenantName
                        // and Title are turned into empty strings when null.
                        comm.Parameters.AddWithValue("@Comments", Convert.ToString((object)objSchedule.Comments));
                        comm.Parameters.AddWithValue("@CompanyId", objSchedule.CompanyId);
                        comm.Parameters.AddWithValue("@IsMember", objSchedule.IsMember);
                        comm.Parameters.AddWithValue("@TenantId", objSchedule.TenantId);
                        comm.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objSchedule.TenantName));
                        comm.Parameters.AddWithValue("@ParentId", objSchedule.ParentId);
                        comm.Parameters.AddWithValue("@guid", objSchedule.guid);
                        comm.Parameters.AddWithValue("@Title", Convert.ToString((object)objSchedule.Title));
                        // Here a null CancellationReason is stored as an empty string, not as
                        // NULL.
                        comm.Parameters.AddWithValue("@CancellationReason", Convert.ToString((object)objSchedule.CancellationReason));
                        comm.Parameters.AddWithValue("@Roomid", objSchedule.RoomId);
                        comm.Parameters.AddWithValue("@RoomName", objSchedule.RoomName);
                        comm.Parameters.AddWithValue("@Sync_type", objSchedule.Sync_Type);

                        if (objSchedule.MachineTime == null)
                            comm.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@MachineTime", objSchedule.MachineTime);
                        // On insert, ServerTime is stored as NULL whenever TimeType is exactly
                        // "Machine", even if a server time was supplied. The comparison is ordinal
                        // and case-sensitive, so "machine" does not match.
                        if ((objSchedule.ServerTime == null) || (objSchedule.TimeType == "Machine"))
                            comm.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@ServerTime", objSchedule.ServerTime);
                        comm.Parameters.AddWithValue("@TimeType", objSchedule.TimeType);
                        comm.Parameters.AddWithValue("@MachineTimeVerifiedby", objSchedule.MachineTimeVerifiedby);
                        // The same shared verified time and text format are used as in the update
                        // branch.
                        if (ApplicationVariables.OfflineVerifiedTime == null)
                            comm.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                        else
                            comm.Parameters.AddWithValue("@VerifiedTime", ((DateTime)ApplicationVariables.OfflineVerifiedTime).ToString("dd-MMM-yyyy hh:mm:ss tt"));
                        comm.Parameters.AddWithValue("@VerifiedComments", (string.IsNullOrEmpty(objSchedule.VerifiedComments) ? string.Empty : objSchedule.VerifiedComments));
                    }
                    // The reader is closed only after both branches have built their parameters,
                    // and before the write runs on this connection.
                    reader.Close();

                    // Transaction is not set again here; it still holds tran from the lookup.
                    comm.CommandType = CommandType.Text;
                    comm.Connection = conn;
                    comm.ExecuteNonQuery();

                    //Always use the Scheduleid as autonumber and the ScheduleId as bigint are not mapping properly. Hence using the Scheduleid in ScheduleXref_Members for Foreign key Constraint.
                    comm.Parameters.Clear();
                    // @@IDENTITY returns the last autonumber generated on this connection. It must
                    // run right after the write, on the same connection and before any other
                    // insert, so Autoid belongs to this schedule. An update generates none, so the
                    // updated row's own autonumber is read back by its ScheduleId instead.
                    comm.CommandText = updated ? "SELECT TOP 1 ClientXref_ScheduleId FROM Schedule WHERE ScheduleId = @ScheduleId" : "SELECT @@IDENTITY";
                    if (updated) comm.Parameters.AddWithValue("@ScheduleId", objSchedule.ScheduleId);
                    comm.Connection = conn;
                    // The scalar is turned into text and then parsed. A value outside the Int32
                    // range raises OverflowException, which propagates through the rethrow below
                    // and leaves Autoid unchanged.
                    Autoid = Convert.ToInt32(comm.ExecuteScalar().ToString());

                    // At most one row is written per call, so the result is either 0 or 1.
                    iRecordsAffected++;
                }
            }
            catch (Exception ex)
            {
                // Rethrowing leaves the transaction open, so the caller can roll back anything
                // already written with tran.
                throw ex;
            }
            return iRecordsAffected;
        }

        /// <summary>
        /// Processes each member in list order and returns the number of members written. A null or
        /// empty list returns 0 without touching the database. If any member fails, the loop stops
        /// with the earlier members already written inside tran. Autoid and clientschedule are used
        /// only when a member row is inserted.
        /// </summary>
        private int WriteScheduleXref_Members(List<ScheduleXref_Members> objScheduleMembers, OleDbConnection conn, OleDbTransaction tran,int Autoid,Dictionary<long,int> clientschedule)
        {
            int iRecordsAffected = 0;
            try
            {
                // A single command is reused across all iterations. Clearing the parameters at the
                // start of each pass keeps one member's values out of the next member's statement.
                OleDbCommand comm = new OleDbCommand();

                if (objScheduleMembers != null)
                {
                    foreach (ScheduleXref_Members objXref_MemberId in objScheduleMembers)
                    {
                        //Check if the record exists. If it does then Update else Insert.
                        comm.Parameters.Clear();
                        // A member row is identified by the pair ScheduleId and MemberId, so one
                        // schedule can hold many members and one member can belong to many
                        // schedules.
                        comm.CommandText = "SELECT TOP 1 * FROM ScheduleXref_Members WHERE ScheduleId=@ScheduleId and MemberId=@MemberId";
                        comm.Parameters.AddWithValue("@ScheduleId", objXref_MemberId.ScheduleId);
                        comm.Parameters.AddWithValue("@MemberId", objXref_MemberId.MemberId);

                        comm.CommandType = CommandType.Text;
                        comm.Connection = conn;
                        // Every lookup and write in the loop joins the caller's transaction.
                        comm.Transaction = tran;

                        // This reader must be closed before the write on the same connection,
                        // which happens further down in each pass.
                        OleDbDataReader reader = comm.ExecuteReader();

                        comm.Parameters.Clear();

                        //If it already exists.
                        if (reader.HasRows && objXref_MemberId.ScheduleId != -1)
                        {
                            // This branch runs when the pair already exists and ScheduleId is not
                            // -1. The SET list does not include Xref_ScheduleId or
                            // ClientXref_ScheduleId, so an update keeps the stored links.
                            // Parameters follow the SET order, then ScheduleId and MemberId for
                            // the WHERE clause.
                            comm.CommandText = "UPDATE ScheduleXref_Members SET ScheduleXref_MemberId=@ScheduleXref_MemberId,StartDate=@StartDate,EndDate=@EndDate,PurposeId=@PurposeId,PurposeName=@PurposeName,TenantId=@TenantId,TenantName=@TenantName,StatusId=@StatusId,UpdatedBy=@UpdatedBy,UpdatedDate=@UpdatedDate,Reason=@Reason,MemberProductInfoId=@MemberProductInfoId,UnChargeablenoShow=@UnChargeablenoShow,Used=@Used,TotalUsed=@TotalUsed,TotalBooked=@TotalBooked,TotalNoShow=@TotalNoShow ,Sync_type = @Sync_type,MachineTime=@MachineTime,ServerTime=@ServerTime,TimeType=@TimeType,MachineTimeVerifiedby=@MachineTimeVerifiedby,VerifiedTime=@VerifiedTime,VerifiedComments=@VerifiedComments,RecordType=@RecordType,ClassStatus=@ClassStatus WHERE ScheduleId=@ScheduleId and MemberId=@MemberId";

                            comm.Parameters.AddWithValue("@ScheduleXref_MemberId", objXref_MemberId.ScheduleXref_MemberId);
                            if (objXref_MemberId.StartDate == null)
                                comm.Parameters.AddWithValue("@StartDate", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@StartDate", objXref_MemberId.StartDate);
                            if (objXref_MemberId.EndDate == null)
                                comm.Parameters.AddWithValue("@EndDate", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@EndDate", objXref_MemberId.EndDate);
                            comm.Parameters.AddWithValue("@PurposeId", objXref_MemberId.PurposeId);
                            comm.Parameters.AddWithValue("@PurposeName", objXref_MemberId.PurposeName);
                            comm.Parameters.AddWithValue("@TenantId", objXref_MemberId.TenantId);
                            // Only TenantName and Reason are normalised with Convert.ToString
                            // here. PurposeName is passed as given.
                            comm.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objXref_MemberId.TenantName));
                            comm.Parameters.AddWithValue("@StatusId", objXref_MemberId.StatusId);
                            comm.Parameters.AddWithValue("@UpdatedBy", objXref_MemberId.UpdatedBy);
                            if (objXref_MemberId.UpdatedDate == null)
                                comm.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@UpdatedDate", objXref_MemberId.UpdatedDate);
                            comm.Parameters.AddWithValue("@Reason", Convert.ToString((object)objXref_MemberId.Reason));
                            comm.Parameters.AddWithValue("@MemberProductInfoId", objXref_MemberId.MemberProductInfoId);
                            comm.Parameters.AddWithValue("@UnChargeablenoShow", objXref_MemberId.UnChargeablenoShow);
                            comm.Parameters.AddWithValue("@Used", objXref_MemberId.Used);
                            comm.Parameters.AddWithValue("@TotalUsed", objXref_MemberId.TotalUsed);
                            comm.Parameters.AddWithValue("@TotalBooked", objXref_MemberId.TotalBooked);
                            comm.Parameters.AddWithValue("@TotalNoShow", objXref_MemberId.TotalNoShow);
                            comm.Parameters.AddWithValue("@Sync_type", objXref_MemberId.Sync_Type);
                            // As in the schedule update, MachineTime and ServerTime are written
                            // whenever they are non-null, regardless of TimeType.
                            if (objXref_MemberId.MachineTime == null)
                                comm.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@MachineTime", objXref_MemberId.MachineTime);
                            if (objXref_MemberId.ServerTime == null)
                                comm.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@ServerTime", objXref_MemberId.ServerTime);
                            comm.Parameters.AddWithValue("@TimeType", objXref_MemberId.TimeType);
                            comm.Parameters.AddWithValue("@MachineTimeVerifiedby", objXref_MemberId.MachineTimeVerifiedby);
                            // Member rows receive the same shared verified time, in the same text
                            // format, as schedule rows.
                            if (ApplicationVariables.OfflineVerifiedTime == null)
                                comm.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@VerifiedTime", ((DateTime)ApplicationVariables.OfflineVerifiedTime).ToString("dd-MMM-yyyy hh:mm:ss tt"));
                            // As in the schedule methods, a null or empty VerifiedComments is
                            // stored as an empty string.
                            comm.Parameters.AddWithValue("@VerifiedComments", (string.IsNullOrEmpty(objXref_MemberId.VerifiedComments) ? string.Empty : objXref_MemberId.VerifiedComments));
                            // RecordType and ClassStatus come last in the SET list, so their
                            // parameters follow VerifiedComments in the same order.
                            comm.Parameters.AddWithValue("@RecordType", objXref_MemberId.RecordType);
                            comm.Parameters.AddWithValue("@ClassStatus", objXref_MemberId.ClassStatus);
                            // The key parameters go last, in WHERE-clause order: ScheduleId first,
                            // then MemberId.
                            comm.Parameters.AddWithValue("@ScheduleId", objXref_MemberId.ScheduleId);
                            comm.Parameters.AddWithValue("@MemberId", objXref_MemberId.MemberId);
                        }
                        else
                        {
                            // The insert adds Xref_ScheduleId and ClientXref_ScheduleId, which the
                            // update never changes. The column list spells the last column
                            // classStatus while the parameter is @ClassStatus. Binding is by
                            // position, so only the order of the parameters matters.
                            comm.CommandText = "insert into ScheduleXref_Members(ScheduleXref_MemberId,Xref_ScheduleId,ScheduleId,MemberId,StartDate,EndDate,PurposeId,PurposeName,TenantId,TenantName,StatusId,UpdatedBy,UpdatedDate,Reason,MemberProductInfoId,UnChargeablenoShow,Used,TotalUsed,TotalBooked,TotalNoShow,Sync_type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments,ClientXref_ScheduleId,RecordType,classStatus) VALUES(@ScheduleXref_MemberId,@Xref_ScheduleId,@ScheduleId,@MemberId,@StartDate,@EndDate,@PurposeId,@PurposeName,@TenantId,@TenantName,@StatusId,@UpdatedBy,@UpdatedDate,@Reason,@MemberProductInfoId,@UnChargeablenoShow,@Used,@TotalUsed,@TotalBooked,@TotalNoShow,@Sync_type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments,@ClientXref_ScheduleId,@RecordType,@ClassStatus)";
                            comm.Parameters.AddWithValue("@ScheduleXref_MemberId", objXref_MemberId.ScheduleXref_MemberId);
                            comm.Parameters.AddWithValue("@Xref_ScheduleId", objXref_MemberId.Xref_ScheduleId);
                            comm.Parameters.AddWithValue("@ScheduleId", objXref_MemberId.ScheduleId);
                            comm.Parameters.AddWithValue("@MemberId", objXref_MemberId.MemberId);
                            // Dates and times follow the same null-to-DBNull rule as in the update
                            // branch.
                            if (objXref_MemberId.StartDate == null)
                                comm.Parameters.AddWithValue("@StartDate", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@StartDate", objXref_MemberId.StartDate);
                            if (objXref_MemberId.EndDate == null)
                                comm.Parameters.AddWithValue("@EndDate", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@EndDate", objXref_MemberId.EndDate);
                            comm.Parameters.AddWithValue("@PurposeId", objXref_MemberId.PurposeId);
                            comm.Parameters.AddWithValue("@PurposeName", objXref_MemberId.PurposeName);
                            comm.Parameters.AddWithValue("@TenantId", objXref_MemberId.TenantId);
                            comm.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objXref_MemberId.TenantName));
                            comm.Parameters.AddWithValue("@StatusId", objXref_MemberId.StatusId);
                            comm.Parameters.AddWithValue("@UpdatedBy", objXref_MemberId.UpdatedBy);
                            if (objXref_MemberId.UpdatedDate == null)
                                comm.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@UpdatedDate", objXref_MemberId.UpdatedDate);
                            comm.Parameters.AddWithValue("@Reason", Convert.ToString((object)objXref_MemberId.Reason));
                            comm.Parameters.AddWithValue("@MemberProductInfoId", objXref_MemberId.MemberProductInfoId);
                            comm.Parameters.AddWithValue("@UnChargeablenoShow", objXref_MemberId.UnChargeablenoShow);
                            comm.Parameters.AddWithValue("@Used", objXref_MemberId.Used);
                            comm.Parameters.AddWithValue("@TotalUsed", objXref_MemberId.TotalUsed);
                            comm.Parameters.AddWithValue("@TotalBooked", objXref_MemberId.TotalBooked);
                            comm.Parameters.AddWithValue("@TotalNoShow", objXref_MemberId.TotalNoShow);
                            comm.Parameters.AddWithValue("@Sync_type", objXref_MemberId.Sync_Type);
                            if (objXref_MemberId.MachineTime == null)
                                comm.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@MachineTime", objXref_MemberId.MachineTime);
                            if (objXref_MemberId.ServerTime == null)
                                comm.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@ServerTime", objXref_MemberId.ServerTime);
                            comm.Parameters.AddWithValue("@TimeType", objXref_MemberId.TimeType);
                            comm.Parameters.AddWithValue("@MachineTimeVerifiedby", objXref_MemberId.MachineTimeVerifiedby);
                            if (ApplicationVariables.OfflineVerifiedTime == null)
                                comm.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                            else
                                comm.Parameters.AddWithValue("@VerifiedTime", ((DateTime)ApplicationVariables.OfflineVerifiedTime).ToString("dd-MMM-yyyy hh:mm:ss tt"));
                            // VerifiedComments is stored as an empty string when null or empty,
                            // and is never stored as NULL.
                            comm.Parameters.AddWithValue("@VerifiedComments", (string.IsNullOrEmpty(objXref_MemberId.VerifiedComments) ? string.Empty : objXref_MemberId.VerifiedComments));
                            // With more than one map entry, the member's Xref_ScheduleId is looked
                            // up among the map keys; otherwise Autoid is used. For example, with a
                            // map {10→5, 11→6}, a member with Xref_ScheduleId 11 gets 6. A member
                            // with Xref_ScheduleId 12 matches no key and gets 0, the Value of the
                            // default pair. With a map {10→5} and Autoid 7, every inserted member
                            // gets 7.
                            comm.Parameters.AddWithValue("@ClientXref_ScheduleId", (clientschedule.Count > 1 ? clientschedule.Where(i => i.Key == objXref_MemberId.Xref_ScheduleId).FirstOrDefault().Value : Autoid));
                            comm.Parameters.AddWithValue("@RecordType", objXref_MemberId.RecordType);
                            comm.Parameters.AddWithValue("@ClassStatus", objXref_MemberId.ClassStatus);
                        }
                        // The reader is closed only after the branch has built its parameters, and
                        // just before the write runs on the same connection.
                        reader.Close();

                        comm.CommandType = CommandType.Text;
                        comm.Connection = conn;
                        // Each member is written on its own, so a failure here leaves the earlier
                        // members written but not committed.
                        comm.ExecuteNonQuery();

                        // Counts one for each member processed, whether it was updated or
                        // inserted.
                        iRecordsAffected++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes back to the caller with the transaction still open, so the caller
                // can roll back the whole batch.
                throw ex;
            }
            return iRecordsAffected;
        }
    }
}
