/*
 * Writes schedule cross-reference rows for members and users into a local OLE DB database, as an
 * insert-or-update inside a connection and transaction that the caller supplies. For each record
 * the method first runs a SELECT TOP 1 to find a matching row. If a row exists and ScheduleId is
 * not -1, it builds an UPDATE; otherwise it builds an INSERT. It then closes the reader and runs
 * the new statement on the same command object. Neither method opens, commits or rolls back
 * anything, so the caller owns the transaction and must handle any exception they rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {

        #region Stored Procedures Functions

        /// <summary>
        /// This function for Update ScheduleXref_Member that we stored offline when internet not available and re online.
        /// </summary>
        private int OfflineWriteScheduleXref_Members(ScheduleXref_Members objScheduleMember, System.Data.OleDb.OleDbConnection conn, System.Data.OleDb.OleDbTransaction tran, int Autoid)
        {
            // Counts executed write statements: 0 when objScheduleMember is null, otherwise 1 when
            // the write succeeds.
            int resultcount = 0;
            try
            {
                System.Data.OleDb.OleDbCommand cmd;
                System.Data.OleDb.OleDbDataReader reader;
                // One command serves both the lookup and the write. It keeps the Transaction set
                // below, so the write also joins the caller's transaction.
                cmd = new System.Data.OleDb.OleDbCommand();
                if ((objScheduleMember != null))
                {
                    cmd.Parameters.Clear();
                    // The lookup matches on ScheduleId, MemberId and the caller's Autoid stored as
                    // ClientXref_ScheduleId. A row with the same schedule and member but another
                    // ClientXref_ScheduleId therefore does not count as existing here.
                    cmd.CommandText = "SELECT TOP 1 * FROM ScheduleXref_Members WHERE ScheduleId=@ScheduleId and MemberId=@MemberId and ClientXref_ScheduleId = @ClientXref_ScheduleId";
                    cmd.Parameters.AddWithValue("@ScheduleId", objScheduleMember.ScheduleId);
                    cmd.Parameters.AddWithValue("@MemberId", objScheduleMember.MemberId);
                    // OleDbCommand binds parameters by position, not by name. In every statement
                    // in this file, the order of AddWithValue calls must match the order of the @
                    // placeholders in the SQL text.
                    cmd.Parameters.AddWithValue("@ClientXref_ScheduleId", Autoid);
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    // The reader is used only for HasRows; no column of the found row is read.
                    reader = cmd.ExecuteReader();
                    // Drops the lookup parameters so the write's positional parameters start at
                    // the first placeholder.
                    cmd.Parameters.Clear();
                    // A ScheduleId of -1 always takes the INSERT path, even when a matching row
                    // exists. For example, a record with ScheduleId -1, MemberId 5 and an existing
                    // row still gets a new row.
                    if ((reader.HasRows && !(objScheduleMember.ScheduleId == -1)))
                    {
                        // The UPDATE's WHERE uses only ScheduleId and MemberId, so every row for
                        // that pair is updated whatever its ClientXref_ScheduleId. Xref_ScheduleId
                        // and ClientXref_ScheduleId are left unchanged.
                        cmd.CommandText = "UPDATE ScheduleXref_Members SET ScheduleXref_MemberId=@ScheduleXref_MemberId,StartDate=@StartDate,EndDate=@EndDate,PurposeId=@PurposeId,PurposeName=@PurposeName,TenantId=@TenantId,TenantName=@TenantName,StatusId=@StatusId,UpdatedBy=@UpdatedBy,UpdatedDate=@UpdatedDate,Reason=@Reason,MemberProductInfoId=@MemberProductInfoId,UnChargeablenoShow=@UnChargeablenoShow,Used=@Used,TotalUsed=@TotalUsed,TotalBooked=@TotalBooked,TotalNoShow=@TotalNoShow ,Sync_type = @Sync_type,MachineTime=@MachineTime,ServerTime=@ServerTime,TimeType=@TimeType,MachineTimeVerifiedby=@MachineTimeVerifiedby,VerifiedTime=@VerifiedTime,VerifiedComments=@VerifiedComments WHERE ScheduleId=@ScheduleId and MemberId=@MemberId";
                        cmd.Parameters.AddWithValue("@ScheduleXref_MemberId", objScheduleMember.ScheduleXref_MemberId);
                        // Each nullable date is sent as DBNull when it has no value, so the column
                        // is stored as NULL rather than a default date.
                        if (!objScheduleMember.StartDate.HasValue)
                            cmd.Parameters.AddWithValue("@StartDate", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@StartDate", objScheduleMember.StartDate.Value);

                        if (!objScheduleMember.EndDate.HasValue)
                            cmd.Parameters.AddWithValue("@EndDate", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@EndDate", objScheduleMember.EndDate.Value);

                        cmd.Parameters.AddWithValue("@PurposeId", objScheduleMember.PurposeId);
                        cmd.Parameters.AddWithValue("@PurposeName", objScheduleMember.PurposeName);
                        cmd.Parameters.AddWithValue("@TenantId", objScheduleMember.TenantId);
                        // Convert.ToString turns a null name into an empty string.
                        cmd.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objScheduleMember.TenantName));
                        cmd.Parameters.AddWithValue("@StatusId", objScheduleMember.StatusId);
                        cmd.Parameters.AddWithValue("@UpdatedBy", objScheduleMember.UpdatedBy);

                        if (!objScheduleMember.UpdatedDate.HasValue)
                            cmd.Parameters.AddWithValue("@UpdatedDate", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@UpdatedDate", objScheduleMember.UpdatedDate.Value);

                        // Reason gets the same null-to-empty-string conversion as TenantName.
                        cmd.Parameters.AddWithValue("@Reason", Convert.ToString((object)objScheduleMember.Reason));
                        cmd.Parameters.AddWithValue("@MemberProductInfoId", objScheduleMember.MemberProductInfoId);
                        cmd.Parameters.AddWithValue("@UnChargeablenoShow", objScheduleMember.UnChargeablenoShow);
                        cmd.Parameters.AddWithValue("@Used", objScheduleMember.Used);
                        cmd.Parameters.AddWithValue("@TotalUsed", objScheduleMember.TotalUsed);
                        cmd.Parameters.AddWithValue("@TotalBooked", objScheduleMember.TotalBooked);
                        cmd.Parameters.AddWithValue("@TotalNoShow", objScheduleMember.TotalNoShow);
                        // The column is named Sync_type, but the value comes from the record's
                        // Sync_Type property.
                        cmd.Parameters.AddWithValue("@Sync_type", objScheduleMember.Sync_Type);

                        if (!objScheduleMember.MachineTime.HasValue)
                            cmd.Parameters.AddWithValue("@MachineTime", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@MachineTime", objScheduleMember.MachineTime.Value);

                        // On update, ServerTime is written whenever it has a value, whatever
                        // TimeType is. The insert path below treats TimeType "Machine"
                        // differently.
                        if (!objScheduleMember.ServerTime.HasValue)
                            cmd.Parameters.AddWithValue("@ServerTime", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@ServerTime", objScheduleMember.ServerTime.Value);

                        cmd.Parameters.AddWithValue("@TimeType", objScheduleMember.TimeType);

                        cmd.Parameters.AddWithValue("@MachineTimeVerifiedby", objScheduleMember.MachineTimeVerifiedby);

                        // VerifiedTime comes from the application-wide OfflineVerifiedTime, not
                        // from the record, so every row written while it is set gets the same
                        // value. It is sent as text with a culture-dependent month abbreviation, a
                        // 12-hour clock and an AM/PM designator.
                        if (!ApplicationVariables.OfflineVerifiedTime.HasValue)
                            cmd.Parameters.AddWithValue("@VerifiedTime", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));

                        // A null or empty VerifiedComments is stored as an empty string, never
                        // NULL.
                        cmd.Parameters.AddWithValue("@VerifiedComments", (string.IsNullOrEmpty(objScheduleMember.VerifiedComments) ? string.Empty : objScheduleMember.VerifiedComments));

                        // ScheduleId and MemberId are added last because they fill the WHERE
                        // placeholders at the end of the UPDATE text.
                        cmd.Parameters.AddWithValue("@ScheduleId", objScheduleMember.ScheduleId);
                        cmd.Parameters.AddWithValue("@MemberId", objScheduleMember.MemberId);
                    }
                    else
                    {
                        // The insert stores Autoid as ClientXref_ScheduleId, so a later call with
                        // the same ScheduleId, MemberId and Autoid finds this row and updates it.
                        cmd.CommandText = "insert into ScheduleXref_Members(ScheduleXref_MemberId,Xref_ScheduleId,ScheduleId,MemberId,StartDate,EndDate,PurposeId,PurposeName,TenantId,TenantName,StatusId,UpdatedBy,UpdatedDate,Reason,MemberProductInfoId,UnChargeablenoShow,Used,TotalUsed,TotalBooked,TotalNoShow,Sync_type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments,ClientXref_ScheduleId) VALUES(@ScheduleXref_MemberId,@Xref_ScheduleId,@ScheduleId,@MemberId,@StartDate,@EndDate,@PurposeId,@PurposeName,@TenantId,@TenantName,@StatusId,@UpdatedBy,@UpdatedDate,@Reason,@MemberProductInfoId,@UnChargeablenoShow,@Used,@TotalUsed,@TotalBooked,@TotalNoShow,@Sync_type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments,@ClientXref_ScheduleId)";
                        cmd.Parameters.AddWithValue("@ScheduleXref_MemberId", objScheduleMember.ScheduleXref_MemberId);
                        cmd.Parameters.AddWithValue("@Xref_ScheduleId", objScheduleMember.Xref_ScheduleId);
                        cmd.Parameters.AddWithValue("@ScheduleId", objScheduleMember.ScheduleId);
                        cmd.Parameters.AddWithValue("@MemberId", objScheduleMember.MemberId);

                        if (!objScheduleMember.StartDate.HasValue)
                            cmd.Parameters.AddWithValue("@StartDate", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@StartDate", objScheduleMember.StartDate.Value);

                        if (!objScheduleMember.EndDate.HasValue)
                            cmd.Parameters.AddWithValue("@EndDate", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@EndDate", objScheduleMember.EndDate.Value);

                        cmd.Parameters.AddWithValue("@PurposeId", objScheduleMember.PurposeId);
                        cmd.Parameters.AddWithValue("@PurposeName", objScheduleMember.PurposeName);
                        cmd.Parameters.AddWithValue("@TenantId", objScheduleMember.TenantId);
                        cmd.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objScheduleMember.TenantName));
                        cmd.Parameters.AddWithValue("@StatusId", objScheduleMember.StatusId);
                        cmd.Parameters.AddWithValue("@UpdatedBy", objScheduleMember.UpdatedBy);

                        if (!objScheduleMember.UpdatedDate.HasValue)
                            cmd.Parameters.AddWithValue("@UpdatedDate", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@UpdatedDate", objScheduleMember.UpdatedDate.Value);

                        cmd.Parameters.AddWithValue("@Reason", Convert.ToString((object)objScheduleMember.Reason));
                        cmd.Parameters.AddWithValue("@MemberProductInfoId", objScheduleMember.MemberProductInfoId);
                        cmd.Parameters.AddWithValue("@UnChargeablenoShow", objScheduleMember.UnChargeablenoShow);
                        cmd.Parameters.AddWithValue("@Used", objScheduleMember.Used);
                        cmd.Parameters.AddWithValue("@TotalUsed", objScheduleMember.TotalUsed);
                        cmd.Parameters.AddWithValue("@TotalBooked", objScheduleMember.TotalBooked);
                        cmd.Parameters.AddWithValue("@TotalNoShow", objScheduleMember.TotalNoShow);
                        cmd.Parameters.AddWithValue("@Sync_type", objScheduleMember.Sync_Type);

                        if (!objScheduleMember.MachineTime.HasValue)
                            cmd.Parameters.AddWithValue("@MachineTime", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@MachineTime", objScheduleMember.MachineTime.Value);

                        // The string compare is exact and case-sensitive. When TimeType is
                        // "Machine", ServerTime is stored as NULL even if the record carries one,
                        // so only the machine time is kept for such rows.
                        if ((!objScheduleMember.ServerTime.HasValue) || (objScheduleMember.TimeType == "Machine"))
                            cmd.Parameters.AddWithValue("@ServerTime", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@ServerTime", objScheduleMember.ServerTime.Value);

                        cmd.Parameters.AddWithValue("@TimeType", objScheduleMember.TimeType);

                        cmd.Parameters.AddWithValue("@MachineTimeVerifiedby", objScheduleMember.MachineTimeVerifiedby);

                        if (!ApplicationVariables.OfflineVerifiedTime.HasValue)
                            cmd.Parameters.AddWithValue("@VerifiedTime", System.DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));

                        cmd.Parameters.AddWithValue("@VerifiedComments", (string.IsNullOrEmpty(objScheduleMember.VerifiedComments) ? string.Empty : objScheduleMember.VerifiedComments));

                        // This last parameter fills the final placeholder of the VALUES list.
                        cmd.Parameters.AddWithValue("@ClientXref_ScheduleId", Autoid);

                    }
                    // The reader must be closed before ExecuteNonQuery. OLE DB refuses to run
                    // another command on a connection that still has an open data reader.
                    reader.Close();
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Connection = conn;
                    // The affected-row count is not checked. An UPDATE that matched nothing still
                    // adds one to resultcount.
                    cmd.ExecuteNonQuery();
                    resultcount = resultcount + 1;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or the write reaches the caller, and resultcount is
                // not returned. Undoing earlier writes in the same transaction is left to the
                // caller.
                throw ex;
            }
            return resultcount;
        }

        /// <summary>
        /// This function for Update ScheduleXref_Users that we stored offline when internet not available and re online.
        /// </summary>
        private int WriteScheduleXref_Users(List<ScheduleXref_Users> objScheduleUsers, System.Data.OleDb.OleDbConnection conn, System.Data.OleDb.OleDbTransaction tran, int Autoid, Dictionary<long, int> clientschedule)
        {
            // Counts executed write statements, one per list item. It is 0 for a null or empty
            // list, and a failure partway through throws instead of returning a partial count.
            int resultcount = 0;
            try
            {
                System.Data.OleDb.OleDbCommand cmd;
                System.Data.OleDb.OleDbDataReader reader;
                cmd = new System.Data.OleDb.OleDbCommand();
                // A null list returns 0 without touching the database.
                if ((objScheduleUsers != null))
                {
                    // Each item gets its own lookup followed by its own write, all in one
                    // transaction. If the list holds the same ScheduleId and UserId twice, the
                    // first item inserts and the second sees that row and updates it.
                    foreach (ScheduleXref_Users objXref_UserId in objScheduleUsers)
                    {
                        // The command is reused across iterations. Clearing stops the last item's
                        // write parameters from piling up ahead of this lookup's two positional
                        // parameters.
                        cmd.Parameters.Clear();
                        // Unlike the member lookup, this one does not filter on
                        // ClientXref_ScheduleId. Any row for the schedule and user leads to an
                        // update.
                        cmd.CommandText = "SELECT TOP 1 * FROM ScheduleXref_users WHERE ScheduleId=@ScheduleId and UserId=@UserId";
                        cmd.Parameters.AddWithValue("@ScheduleId", objXref_UserId.ScheduleId);
                        cmd.Parameters.AddWithValue("@UserId", objXref_UserId.UserId);
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Connection = conn;
                        cmd.Transaction = tran;
                        // As in the member method, only the presence of rows matters. The previous
                        // iteration's reader was already closed, so a new reader can open on this
                        // connection.
                        reader = cmd.ExecuteReader();
                        cmd.Parameters.Clear();
                        // The same -1 rule applies: a ScheduleId of -1 always inserts a new row.
                        if ((reader.HasRows && !(objXref_UserId.ScheduleId == -1)))
                        {
                            // The user UPDATE changes Xref_ScheduleId but never writes
                            // ScheduleXref_UserId, VerifiedTime, VerifiedComments or
                            // ClientXref_ScheduleId. Those columns are set only when the row is
                            // first inserted.
                            cmd.CommandText = "UPDATE ScheduleXref_Users SET Xref_ScheduleId=@Xref_ScheduleId,StartDate=@StartDate,EndDate=@EndDate,PurposeId=@PurposeId,PurposeName=@PurposeName,TenantId=@TenantId,TenantName=@TenantName,IsSchedule=@IsSchedule,StatusId=@StatusId,UpdatedBy=@UpdatedBy,UpdatedDate=@UpdatedDate,Reason=@Reason,Sync_type = @Sync_type,MachineTime=@MachineTime,ServerTime=@ServerTime,TimeType=@TimeType,MachineTimeVerifiedby=@MachineTimeVerifiedby,RecordType=@RecordType,classStatus=@classStatus WHERE ScheduleId=@ScheduleId and UserId=@UserId";
                            cmd.Parameters.AddWithValue("@Xref_ScheduleId", objXref_UserId.Xref_ScheduleId);

                            if (!objXref_UserId.StartDate.HasValue)
                                cmd.Parameters.AddWithValue("@StartDate", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@StartDate", objXref_UserId.StartDate.Value);

                            if (!objXref_UserId.EndDate.HasValue)
                                cmd.Parameters.AddWithValue("@EndDate", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@EndDate", objXref_UserId.EndDate.Value);

                            cmd.Parameters.AddWithValue("@PurposeId", objXref_UserId.PurposeId);
                            cmd.Parameters.AddWithValue("@PurposeName", objXref_UserId.PurposeName);
                            cmd.Parameters.AddWithValue("@TenantId", objXref_UserId.TenantId);
                            // Convert.ToString turns a null TenantName into an empty string, as in
                            // the member method.
                            cmd.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objXref_UserId.TenantName));
                            cmd.Parameters.AddWithValue("@IsSchedule", objXref_UserId.IsSchedule);
                            cmd.Parameters.AddWithValue("@StatusId", objXref_UserId.StatusId);
                            cmd.Parameters.AddWithValue("@UpdatedBy", objXref_UserId.UpdatedBy);

                            if (!objXref_UserId.UpdatedDate.HasValue)
                                cmd.Parameters.AddWithValue("@UpdatedDate", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@UpdatedDate", objXref_UserId.UpdatedDate.Value);

                            cmd.Parameters.AddWithValue("@Reason", Convert.ToString((object)objXref_UserId.Reason));
                            cmd.Parameters.AddWithValue("@Sync_type", objXref_UserId.Sync_Type);

                            if (!objXref_UserId.MachineTime.HasValue)
                                cmd.Parameters.AddWithValue("@MachineTime", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@MachineTime", objXref_UserId.MachineTime.Value);

                            if (!objXref_UserId.ServerTime.HasValue)
                                cmd.Parameters.AddWithValue("@ServerTime", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@ServerTime", objXref_UserId.ServerTime.Value);

                            cmd.Parameters.AddWithValue("@TimeType", objXref_UserId.TimeType);

                            cmd.Parameters.AddWithValue("@MachineTimeVerifiedby", objXref_UserId.MachineTimeVerifiedby);

                            // RecordType and ClassStatus come after MachineTimeVerifiedby to match
                            // their placeholder positions in the UPDATE text.
                            cmd.Parameters.AddWithValue("@RecordType", objXref_UserId.RecordType);
                            cmd.Parameters.AddWithValue("@classStatus", objXref_UserId.ClassStatus);

                            // ScheduleId and UserId go last because they fill the WHERE
                            // placeholders.
                            cmd.Parameters.AddWithValue("@ScheduleId", objXref_UserId.ScheduleId);
                            cmd.Parameters.AddWithValue("@UserId", objXref_UserId.UserId);
                        }
                        else
                        {
                            // The column list names ClassStatus while the placeholder is
                            // @classStatus. Because binding is positional, only the order of the
                            // parameter added last matters.
                            cmd.CommandText = "insert into ScheduleXref_Users(ScheduleXref_UserId,Xref_ScheduleId,ScheduleId,UserId,StartDate,EndDate,PurposeId,PurposeName,TenantId,TenantName,IsSchedule,StatusId,UpdatedBy,UpdatedDate,Reason,Sync_type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments,ClientXref_ScheduleId,RecordType,ClassStatus) VALUES(@ScheduleXref_UserId,@Xref_ScheduleId,@ScheduleId,@UserId,@StartDate,@EndDate,@PurposeId,@PurposeName,@TenantId,@TenantName,@IsSchedule,@StatusId,@UpdatedBy,@UpdatedDate,@Reason,@Sync_type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments,@ClientXref_ScheduleId,@RecordType,@classStatus)";
                            cmd.Parameters.AddWithValue("@ScheduleXref_UserId", objXref_UserId.ScheduleXref_UserId);
                            cmd.Parameters.AddWithValue("@Xref_ScheduleId", objXref_UserId.Xref_ScheduleId);
                            cmd.Parameters.AddWithValue("@ScheduleId", objXref_UserId.ScheduleId);
                            cmd.Parameters.AddWithValue("@UserId", objXref_UserId.UserId);

                            if (!objXref_UserId.StartDate.HasValue)
                                cmd.Parameters.AddWithValue("@StartDate", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@StartDate", objXref_UserId.StartDate.Value);

                            if (!objXref_UserId.EndDate.HasValue)
                                cmd.Parameters.AddWithValue("@EndDate", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@EndDate", objXref_UserId.EndDate.Value);

                            cmd.Parameters.AddWithValue("@PurposeId", objXref_UserId.PurposeId);
                            cmd.Parameters.AddWithValue("@PurposeName", objXref_UserId.PurposeName);
                            cmd.Parameters.AddWithValue("@TenantId", objXref_UserId.TenantId);
                            cmd.Parameters.AddWithValue("@TenantName", Convert.ToString((object)objXref_UserId.TenantName));
                            cmd.Parameters.AddWithValue("@IsSchedule", objXref_UserId.IsSchedule);
                            cmd.Parameters.AddWithValue("@StatusId", objXref_UserId.StatusId);
                            cmd.Parameters.AddWithValue("@UpdatedBy", objXref_UserId.UpdatedBy);

                            if (!objXref_UserId.UpdatedDate.HasValue)
                                cmd.Parameters.AddWithValue("@UpdatedDate", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@UpdatedDate", objXref_UserId.UpdatedDate.Value);

                            cmd.Parameters.AddWithValue("@Reason", Convert.ToString((object)objXref_UserId.Reason));
                            cmd.Parameters.AddWithValue("@Sync_type", objXref_UserId.Sync_Type);

                            if (!objXref_UserId.MachineTime.HasValue)
                                cmd.Parameters.AddWithValue("@MachineTime", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@MachineTime", objXref_UserId.MachineTime.Value);

                            // Unlike the member insert, the user insert stores ServerTime whenever
                            // it has a value, with no exception for TimeType "Machine".
                            if (!objXref_UserId.ServerTime.HasValue)
                                cmd.Parameters.AddWithValue("@ServerTime", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@ServerTime", objXref_UserId.ServerTime.Value);

                            cmd.Parameters.AddWithValue("@TimeType", objXref_UserId.TimeType);

                            cmd.Parameters.AddWithValue("@MachineTimeVerifiedby", objXref_UserId.MachineTimeVerifiedby);

                            // The user insert also takes VerifiedTime from the shared
                            // OfflineVerifiedTime and formats it the same way as the member
                            // methods.
                            if (!ApplicationVariables.OfflineVerifiedTime.HasValue)
                                cmd.Parameters.AddWithValue("@VerifiedTime", System.DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));

                            // As in the schedule methods, a null or empty VerifiedComments is
                            // stored as an empty string.
                            cmd.Parameters.AddWithValue("@VerifiedComments", (string.IsNullOrEmpty(objXref_UserId.VerifiedComments) ? string.Empty : objXref_UserId.VerifiedComments));
                            // With more than one clientschedule entry, the value comes from the
                            // entry whose key equals the user's Xref_ScheduleId. For example,
                            // {101:7, 102:8} with Xref_ScheduleId 102 gives 8, and with 103
                            // FirstOrDefault yields a default pair, giving 0. With zero or one
                            // entry, Autoid is used. Only this insert path reads clientschedule.
                            cmd.Parameters.AddWithValue("@ClientXref_ScheduleId", (clientschedule.Count > 1 ? clientschedule.Where(i => i.Key == objXref_UserId.Xref_ScheduleId).FirstOrDefault().Value : Autoid));
                            cmd.Parameters.AddWithValue("@RecordType", objXref_UserId.RecordType);
                            // The parameter name differs in case from the column name but fills
                            // the last placeholder by position.
                            cmd.Parameters.AddWithValue("@ClassStatus", objXref_UserId.ClassStatus);
                        }
                        // The reader must be closed before the write, or the connection rejects
                        // ExecuteNonQuery while a data reader is open.
                        reader.Close();
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Connection = conn;
                        cmd.ExecuteNonQuery();
                        // This counts once per item written, whether it was an insert or an
                        // update.
                        resultcount = resultcount + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on any item ends the loop. Rows written for earlier items stay in
                // the caller's transaction until the caller commits or rolls back.
                throw ex;
            }
            return resultcount;
        }
        #endregion
    }
}
