/*
 * Reads schedule rows, and the member and user rows linked to schedules, from a local OleDb
 * database and turns each row into the matching AccessControlService object. Each public read
 * method follows the same path: open a fresh connection, pick one of three queries from IsOffline
 * and ScheduleId, copy each row field by field through FFConversion, then close and dispose the
 * connection in finally. IsOffline is checked first, so a supplied ScheduleId has no effect in
 * offline mode, where only rows with a StatusMsg that is set and not 'success' come back. A query
 * that yields no rows makes its method return null, not an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;



namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Keeps only the comma-separated tokens that parse as a long, trimmed and rejoined with
        /// commas, because the result is spliced straight into SQL text. For example, " 12, abc
        /// ,7,, -3" splits into " 12", " abc ", "7", "", " -3"; trimming gives "12", "abc", "7",
        /// "", "-3"; TryParse keeps 12, 7 and -3, so the result is "12,7,-3".
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            // Null or empty input is returned unchanged; concatenation treats null as empty, so
            // the caller's SQL then ends in "In ()".
            if (string.IsNullOrEmpty(ids))
                return ids;
            // If every token is rejected, joining the empty array gives "", which also leaves the
            // IN list empty in the caller's query.
            return string.Join(",", ids.Split(',')
                .Select(id => id.Trim())
                .Where(id => { long number; return long.TryParse(id, out number); })
                .ToArray());
        }

        /// <summary>
        /// Returns the Schedule rows for one of three modes: offline rows with a pending status for
        /// the given ids, all 'Push' rows of the tenant when ScheduleId is null, or the single
        /// schedule with that ScheduleId. The result is null when the query returns no rows.
        /// </summary>
        public List<Schedule> Schedule_ReadFromClient(int TenantId, int MachineId, long? ScheduleId, bool IsOffline, string ids)
        {
            // Stays null unless the reader reports rows, which is how callers see an empty result.
            List<AccessControlService.Schedule> varSchedule = null;
            // Each call opens its own connection, and the finally block below closes and disposes
            // it, so no connection outlives the call.
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand command = new OleDbCommand();

                // Offline mode is tested before ScheduleId, so in offline mode ScheduleId is
                // ignored even when it has a value.
                if (IsOffline)
                {
                    // A NULL StatusMsg fails both <> comparisons in SQL, so only rows with a
                    // non-empty status other than 'success' match; ids are matched against
                    // ClientXref_ScheduleId and enter the text through ToSafeIdList, not as a
                    // parameter.
                    command.CommandText = "SELECT * FROM Schedule WHERE TENANTID = @TenantId " +
                   " AND StatusMsg <> '' AND StatusMsg <> 'success'" +
                   " AND ClientXref_ScheduleId In (" + ToSafeIdList(ids) + ")";
                    // TenantId is the only bound parameter here, so the placeholder and the single
                    // AddWithValue line up.
                    command.Parameters.AddWithValue("@TenantId", TenantId);

                }
                else if (!ScheduleId.HasValue)
                {
                    // With no ScheduleId, every row of the tenant marked Sync_Type 'Push' is
                    // returned, whatever its status.
                    command.CommandText = "SELECT * FROM Schedule WHERE TENANTID = @TenantId  AND Sync_Type ='Push'";
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                }
                else
                {
                    // This branch filters on ScheduleId alone, with no tenant condition.
                    command.CommandText = "SELECT * FROM Schedule WHERE ScheduleId=@ScheduleId";
                    // The long? has a value in this branch, so a boxed long is bound.
                    command.Parameters.AddWithValue("@ScheduleId", ScheduleId);
                }
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                // A missing or misspelled column in the mapping below makes the reader's name
                // indexer throw, which reaches the caller through the catch.
                OleDbDataReader rd = command.ExecuteReader() as OleDbDataReader;

                // When HasRows is false the loop is skipped and varSchedule stays null.
                if (rd != null && rd.HasRows)
                {
                    varSchedule = new List<AccessControlService.Schedule>();
                    while (rd.Read())
                    {
                        AccessControlService.Schedule varSchedule2 = new AccessControlService.Schedule();
                        // SELECT * is read by column name, so the order of columns in the table
                        // does not matter, but every name used here must exist in it.
                        varSchedule2.ClientXref_ScheduleId = FFConversion.AssignInt(rd["ClientXref_ScheduleId"]);
                        varSchedule2.XREF_ScheduleId = FFConversion.AssignInt(rd["XREF_ScheduleId"]);
                        varSchedule2.ScheduleId = FFConversion.AssignInt(rd["ScheduleId"]);
                        varSchedule2.HostUserId = FFConversion.AssignInt(rd["HostUserId"]);
                        varSchedule2.PurposeId = FFConversion.AssignInt(rd["PurposeId"]);
                        varSchedule2.PurposeName = FFConversion.AssignString(rd["PurposeName"]);
                        // Nullable dates are set to null for DBNull before conversion; CreatedDate
                        // and UpdatedDate below go straight to AssignDateTime without that check.
                        if (rd["StartDate"].Equals(DBNull.Value))
                            varSchedule2.StartDate = null;
                        else
                            varSchedule2.StartDate = FFConversion.AssignDateTime(rd["StartDate"]);
                        if (rd["EndDate"].Equals(DBNull.Value))
                            varSchedule2.EndDate = null;
                        else
                            varSchedule2.EndDate = FFConversion.AssignDateTime(rd["EndDate"]);
                        varSchedule2.IsSchedule = FFConversion.AssignBool(rd["IsSchedule"]);
                        varSchedule2.CreatedDate = FFConversion.AssignDateTime(rd["CreatedDate"]);
                        varSchedule2.UpdatedDate = FFConversion.AssignDateTime(rd["UpdatedDate"]);
                        // CreatedBy and CreatedByName come from ApplicationVariables for every
                        // row, while CreatedDate is taken from the row.
                        varSchedule2.CreatedBy = ApplicationVariables.AdminId;
                        varSchedule2.CreatedByName = ApplicationVariables.AdminName;
                        varSchedule2.UpdatedBy = FFConversion.AssignInt(rd["UpdatedBy"]);
                        varSchedule2.IsAllDay = FFConversion.AssignBool(rd["IsAllDay"]);
                        varSchedule2.Comments = FFConversion.AssignString(rd["Comments"]);
                        varSchedule2.CompanyId = FFConversion.AssignInt(rd["CompanyId"]);
                        varSchedule2.IsMember = FFConversion.AssignBool(rd["IsMember"]);
                        varSchedule2.TenantId = FFConversion.AssignInt(rd["TenantId"]);
                        varSchedule2.TenantName = FFConversion.AssignString(rd["TenantName"]);
                        varSchedule2.ParentId = FFConversion.AssignInt(rd["ParentId"]);
                        varSchedule2.guid = FFConversion.AssignString(rd["guid"]);
                        varSchedule2.Title = FFConversion.AssignString(rd["Title"]);
                        varSchedule2.CancellationReason = FFConversion.AssignString(rd["CancellationReason"]);
                        varSchedule2.RoomId = FFConversion.AssignInt(rd["Roomid"]);
                        varSchedule2.RoomName = FFConversion.AssignString(rd["RoomName"]);
                        // MachineId is stamped from ApplicationVariables.MachineId as a string
                        // rather than read from the row.
                        varSchedule2.MachineId = Convert.ToString(ApplicationVariables.MachineId);
                        // Every object read by this method is marked with TrackMode "Device".
                        varSchedule2.TrackMode = "Device";
                        if (rd["MachineTime"].Equals(DBNull.Value))
                            varSchedule2.MachineTime = null;
                        else
                            varSchedule2.MachineTime = FFConversion.AssignDateTime(rd["MachineTime"]);
                        if (rd["ServerTime"].Equals(DBNull.Value))
                            varSchedule2.ServerTime = null;
                        else
                            varSchedule2.ServerTime = FFConversion.AssignDateTime(rd["ServerTime"]);
                        varSchedule2.TimeType = FFConversion.AssignString(rd["TimeType"]);
                        varSchedule2.MachineTimeVerifiedby = FFConversion.AssignInt(rd["MachineTimeVerifiedby"]);
                        if (rd["VerifiedTime"].Equals(DBNull.Value))
                            varSchedule2.VerifiedTime = null;
                        else
                            varSchedule2.VerifiedTime = FFConversion.AssignDateTime(rd["VerifiedTime"]);
                        varSchedule2.VerifiedComments = FFConversion.AssignString(rd["VerifiedComments"]);
                        // StatusMsg is copied only in offline mode; in the other modes it keeps
                        // whatever value a new Schedule has.
                        if (IsOffline) varSchedule2.StatusMsg = FFConversion.AssignString(rd["StatusMsg"]);
                        varSchedule2.RecordType = FFConversion.AssignString(rd["RecordType"]);
                        varSchedule2.ClassStatus = FFConversion.AssignString(rd["ClassStatus"]);
                        varSchedule.Add(varSchedule2);
                    }
                }
                // The reader is closed before the finally block closes the connection.
                rd.Close();
            }
            catch (Exception ex)
            {
                // Any failure, from Open, the query or a conversion, goes back to the caller; the
                // finally block still runs.
                throw ex;
            }
            finally
            {
                // Close then Dispose releases the connection whether the read succeeded or threw.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
             }
            // Null when no rows matched, otherwise one Schedule per row in reader order.
            return varSchedule;
        }

        /// <summary>
        /// Returns ScheduleXref_Members rows in the same three modes as Schedule_ReadFromClient,
        /// with null for an empty result. Here the offline id list is matched on ID, and the
        /// ScheduleId mode also filters by tenant.
        /// </summary>
        public List<ScheduleXref_Members> ScheduleXref_Members_ReadFromClient(int TenantId, int MachineId, long? ScheduleId, bool IsOffline, string ids)
        {
            List<AccessControlService.ScheduleXref_Members> varScheduleXref_Members = null;
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand command = new OleDbCommand();
                // As above, offline mode takes precedence over ScheduleId.
                if (IsOffline)
                {
                    // Offline ids are compared with the ID column, not ClientXref_ScheduleId as in
                    // the schedule query, so callers must pass ids of that kind.
                    command.CommandText = "SELECT * FROM ScheduleXref_Members WHERE TENANTID = @TenantId " +
                    " AND StatusMsg <> '' AND StatusMsg <> 'success'" +
                    " AND ID In (" + ToSafeIdList(ids) + ")";
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                }
                else if (!ScheduleId.HasValue)
                {
                    // With no ScheduleId, every 'Push' member row of the tenant is returned.
                    command.CommandText = "SELECT * FROM ScheduleXref_Members WHERE TENANTID = @TenantId AND Sync_Type ='Push'";
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                }
                else
                {
                    // Unlike the schedule and user readers, this branch restricts the ScheduleId
                    // lookup to the tenant as well.
                    command.CommandText = "SELECT * FROM ScheduleXref_Members WHERE TENANTID = @TenantId AND ScheduleId=@ScheduleId";
                    // OleDb binds parameters by position rather than by name, so TenantId must be
                    // added before ScheduleId to match the order of the placeholders.
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                    command.Parameters.AddWithValue("@ScheduleId", ScheduleId);
                }
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                OleDbDataReader rd = command.ExecuteReader() as OleDbDataReader;
                // No rows leaves varScheduleXref_Members null.
                if (rd != null && rd.HasRows)
                {
                    varScheduleXref_Members = new List<AccessControlService.ScheduleXref_Members>();
                    while (rd.Read())
                    {
                        AccessControlService.ScheduleXref_Members varScheduleXref_Member = new AccessControlService.ScheduleXref_Members();
                        varScheduleXref_Member.ID = FFConversion.AssignInt(rd["ID"]);
                        varScheduleXref_Member.ScheduleXref_MemberId = FFConversion.AssignInt(rd["ScheduleXref_MemberId"]);
                        varScheduleXref_Member.Xref_ScheduleId = FFConversion.AssignInt(rd["Xref_ScheduleId"]);
                        varScheduleXref_Member.ScheduleId = FFConversion.AssignInt(rd["ScheduleId"]);
                        varScheduleXref_Member.MemberId = FFConversion.AssignInt(rd["MemberId"]);
                        // StartDate and EndDate go straight to AssignDateTime without the DBNull
                        // check used for MachineTime, ServerTime and VerifiedTime below.
                        varScheduleXref_Member.StartDate = FFConversion.AssignDateTime(rd["StartDate"]);
                        varScheduleXref_Member.EndDate = FFConversion.AssignDateTime(rd["EndDate"]);
                        varScheduleXref_Member.PurposeId = FFConversion.AssignInt(rd["PurposeId"]);
                        varScheduleXref_Member.PurposeName = FFConversion.AssignString(rd["PurposeName"]);
                        varScheduleXref_Member.TenantId = FFConversion.AssignInt(rd["TenantId"]);
                        varScheduleXref_Member.TenantName = FFConversion.AssignString(rd["TenantName"]);
                        // StatusId is converted to a byte and the usage counters below to shorts,
                        // so the column values must fit those ranges.
                        varScheduleXref_Member.StatusId = FFConversion.AssignByte(rd["StatusId"]);
                        varScheduleXref_Member.UpdatedBy = FFConversion.AssignInt(rd["UpdatedBy"]);
                        varScheduleXref_Member.UpdatedDate = FFConversion.AssignDateTime(rd["UpdatedDate"]);
                        varScheduleXref_Member.Reason = FFConversion.AssignString(rd["Reason"]);
                        // MachineId comes from ApplicationVariables, not from the row.
                        varScheduleXref_Member.MachineId = Convert.ToString(ApplicationVariables.MachineId);
                        varScheduleXref_Member.MemberProductInfoId = FFConversion.AssignInt(rd["MemberProductInfoId"]);
                        varScheduleXref_Member.UnChargeablenoShow = FFConversion.AssignShort(rd["UnChargeablenoShow"]);
                        varScheduleXref_Member.Used = FFConversion.AssignBool(rd["Used"]);
                        varScheduleXref_Member.TotalUsed = FFConversion.AssignShort(rd["TotalUsed"]);
                        varScheduleXref_Member.TotalBooked = FFConversion.AssignShort(rd["TotalBooked"]);
                        varScheduleXref_Member.TotalNoShow = FFConversion.AssignShort(rd["TotalNoShow"]);
                        varScheduleXref_Member.IsLatest = FFConversion.AssignBool(rd["IsLatest"]);
                        varScheduleXref_Member.MachineId = Convert.ToString(ApplicationVariables.MachineId);
                        // Every member object read here is marked with TrackMode "Device".
                        varScheduleXref_Member.TrackMode = "Device";
                        // A DBNull MachineTime becomes null; any other value is converted.
                        if (rd["MachineTime"].Equals(DBNull.Value))
                            varScheduleXref_Member.MachineTime = null;
                        else
                            varScheduleXref_Member.MachineTime = FFConversion.AssignDateTime(rd["MachineTime"]); ;
                        if (rd["ServerTime"].Equals(DBNull.Value))
                            varScheduleXref_Member.ServerTime = null;
                        else
                            varScheduleXref_Member.ServerTime = FFConversion.AssignDateTime(rd["ServerTime"]);
                        varScheduleXref_Member.TimeType = FFConversion.AssignString(rd["TimeType"]);
                        varScheduleXref_Member.MachineTimeVerifiedby = FFConversion.AssignInt(rd["MachineTimeVerifiedby"]);
                        if (rd["VerifiedTime"].Equals(DBNull.Value))
                            varScheduleXref_Member.VerifiedTime = null;
                        else
                            varScheduleXref_Member.VerifiedTime = FFConversion.AssignDateTime(rd["VerifiedTime"]);
                        varScheduleXref_Member.VerifiedComments = FFConversion.AssignString(rd["VerifiedComments"]);
                        // ClientXref_ScheduleId is copied from the row along with the server-side
                        // ids above.
                        varScheduleXref_Member.ClientXref_ScheduleId = FFConversion.AssignInt(rd["ClientXref_ScheduleId"]);
                        // StatusMsg is filled only in offline mode, where it was also part of the
                        // filter.
                        if (IsOffline) varScheduleXref_Member.StatusMsg = FFConversion.AssignString(rd["StatusMsg"]);
                        varScheduleXref_Member.RecordType = FFConversion.AssignString(rd["RecordType"]);
                        varScheduleXref_Member.ClassStatus = FFConversion.AssignString(rd["ClassStatus"]);
                        varScheduleXref_Members.Add(varScheduleXref_Member);
                    }
                }
                // Closed here on success; on failure the connection is still closed in finally.
                rd.Close();
            }
            catch (Exception ex)
            {
                // Failures go back to the caller after the finally block has run.
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            // Null when no rows matched, otherwise one object per row.
            return varScheduleXref_Members;
        }

        /// <summary>
        /// Same three modes and the same row mapping as ScheduleXref_Members_ReadFromClient, but
        /// each query is narrowed to one member instead of an id list. memberid is converted to an
        /// int in every branch.
        /// </summary>
        public List<ScheduleXref_Members> ScheduleXref_Members_ReadFromClient_Class(int TenantId, int MachineId, long? ScheduleId, bool IsOffline, string memberid)
        {
            List<AccessControlService.ScheduleXref_Members> varScheduleXref_Members = null;
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand command = new OleDbCommand();
                // Offline mode still wins over ScheduleId; the member filter replaces the id list.
                if (IsOffline)
                {
                    command.CommandText = "SELECT * FROM ScheduleXref_Members WHERE TENANTID = @TenantId " +
                    " AND StatusMsg <> '' AND StatusMsg <> 'success'" +
                    " AND MemberId = @MemberId";
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                    // Convert.ToInt32 returns 0 for a null memberid and throws for text that is
                    // not an integer or is out of range; this happens after Open, inside the try,
                    // so the connection is still closed.
                    command.Parameters.AddWithValue("@MemberId", Convert.ToInt32(memberid));
                }
                else if (!ScheduleId.HasValue)
                {
                    // Rows of the tenant marked 'Push' for this member only.
                    command.CommandText = "SELECT * FROM ScheduleXref_Members WHERE TENANTID = @TenantId AND Sync_Type ='Push' AND MemberId = @MemberId";
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                    command.Parameters.AddWithValue("@MemberId", Convert.ToInt32(memberid));
                }
                else
                {
                    // The ScheduleId lookup here has no tenant condition, unlike the corresponding
                    // branch of ScheduleXref_Members_ReadFromClient.
                    command.CommandText = "SELECT * FROM ScheduleXref_Members WHERE ScheduleId=@ScheduleId AND MemberId = @MemberId";
                    // Bound by position, so ScheduleId must stay ahead of MemberId to match the
                    // placeholders.
                    command.Parameters.AddWithValue("@ScheduleId", ScheduleId);
                    command.Parameters.AddWithValue("@MemberId", Convert.ToInt32(memberid));
                }
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                OleDbDataReader rd = command.ExecuteReader() as OleDbDataReader;
                // No rows leaves the result null.
                if (rd != null && rd.HasRows)
                {
                    varScheduleXref_Members = new List<AccessControlService.ScheduleXref_Members>();
                    while (rd.Read())
                    {
                        AccessControlService.ScheduleXref_Members varScheduleXref_Member = new AccessControlService.ScheduleXref_Members();
                        varScheduleXref_Member.ID = FFConversion.AssignInt(rd["ID"]);
                        varScheduleXref_Member.ScheduleXref_MemberId = FFConversion.AssignInt(rd["ScheduleXref_MemberId"]);
                        varScheduleXref_Member.Xref_ScheduleId = FFConversion.AssignInt(rd["Xref_ScheduleId"]);
                        varScheduleXref_Member.ScheduleId = FFConversion.AssignInt(rd["ScheduleId"]);
                        varScheduleXref_Member.MemberId = FFConversion.AssignInt(rd["MemberId"]);
                        // As in the other member reader, these dates skip the DBNull check.
                        varScheduleXref_Member.StartDate = FFConversion.AssignDateTime(rd["StartDate"]);
                        varScheduleXref_Member.EndDate = FFConversion.AssignDateTime(rd["EndDate"]);
                        varScheduleXref_Member.PurposeId = FFConversion.AssignInt(rd["PurposeId"]);
                        varScheduleXref_Member.PurposeName = FFConversion.AssignString(rd["PurposeName"]);
                        varScheduleXref_Member.TenantId = FFConversion.AssignInt(rd["TenantId"]);
                        varScheduleXref_Member.TenantName = FFConversion.AssignString(rd["TenantName"]);
                        varScheduleXref_Member.StatusId = FFConversion.AssignByte(rd["StatusId"]);
                        varScheduleXref_Member.UpdatedBy = FFConversion.AssignInt(rd["UpdatedBy"]);
                        varScheduleXref_Member.UpdatedDate = FFConversion.AssignDateTime(rd["UpdatedDate"]);
                        varScheduleXref_Member.Reason = FFConversion.AssignString(rd["Reason"]);
                        varScheduleXref_Member.MachineId = Convert.ToString(ApplicationVariables.MachineId);
                        varScheduleXref_Member.MemberProductInfoId = FFConversion.AssignInt(rd["MemberProductInfoId"]);
                        varScheduleXref_Member.UnChargeablenoShow = FFConversion.AssignShort(rd["UnChargeablenoShow"]);
                        varScheduleXref_Member.Used = FFConversion.AssignBool(rd["Used"]);
                        varScheduleXref_Member.TotalUsed = FFConversion.AssignShort(rd["TotalUsed"]);
                        varScheduleXref_Member.TotalBooked = FFConversion.AssignShort(rd["TotalBooked"]);
                        varScheduleXref_Member.TotalNoShow = FFConversion.AssignShort(rd["TotalNoShow"]);
                        varScheduleXref_Member.IsLatest = FFConversion.AssignBool(rd["IsLatest"]);
                        varScheduleXref_Member.MachineId = Convert.ToString(ApplicationVariables.MachineId);
                        varScheduleXref_Member.TrackMode = "Device";
                        // A DBNull MachineTime becomes null; any other value is converted.
                        if (rd["MachineTime"].Equals(DBNull.Value))
                            varScheduleXref_Member.MachineTime = null;
                        else
                            varScheduleXref_Member.MachineTime = FFConversion.AssignDateTime(rd["MachineTime"]); ;
                        if (rd["ServerTime"].Equals(DBNull.Value))
                            varScheduleXref_Member.ServerTime = null;
                        else
                            varScheduleXref_Member.ServerTime = FFConversion.AssignDateTime(rd["ServerTime"]);
                        varScheduleXref_Member.TimeType = FFConversion.AssignString(rd["TimeType"]);
                        varScheduleXref_Member.MachineTimeVerifiedby = FFConversion.AssignInt(rd["MachineTimeVerifiedby"]);
                        if (rd["VerifiedTime"].Equals(DBNull.Value))
                            varScheduleXref_Member.VerifiedTime = null;
                        else
                            varScheduleXref_Member.VerifiedTime = FFConversion.AssignDateTime(rd["VerifiedTime"]);
                        varScheduleXref_Member.VerifiedComments = FFConversion.AssignString(rd["VerifiedComments"]);
                        varScheduleXref_Member.ClientXref_ScheduleId = FFConversion.AssignInt(rd["ClientXref_ScheduleId"]);
                        // StatusMsg is copied only in offline mode.
                        if (IsOffline) varScheduleXref_Member.StatusMsg = FFConversion.AssignString(rd["StatusMsg"]);
                        varScheduleXref_Member.RecordType = FFConversion.AssignString(rd["RecordType"]);
                        varScheduleXref_Member.ClassStatus = FFConversion.AssignString(rd["ClassStatus"]);
                        varScheduleXref_Members.Add(varScheduleXref_Member);
                    }
                }
                rd.Close();
            }
            catch (Exception ex)
            {
                // Failures reach the caller; the finally block still closes the connection.
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            // Null when this member has no matching rows.
            return varScheduleXref_Members;
        }

        /// <summary>
        /// Returns ScheduleXref_Users rows in the same three modes, with null for an empty result.
        /// The offline id list is matched on ID, and the ScheduleId lookup has no tenant filter.
        /// </summary>
        public List<ScheduleXref_Users> ScheduleXref_Users_ReadFromClient(int TenantId, int MachineId, long? ScheduleId, bool IsOffline, string ids)
        {
            List<AccessControlService.ScheduleXref_Users> varScheduleXref_Users = null;
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand command = new OleDbCommand();
                // Offline mode takes precedence over ScheduleId here as well.
                if (IsOffline)
                {
                    // Offline ids are compared with the ID column and pass through ToSafeIdList
                    // first.
                    command.CommandText = "SELECT * FROM ScheduleXref_Users WHERE TENANTID = @TenantId " +
                    " AND StatusMsg <> '' AND StatusMsg <> 'success'" +
                    " AND ID In (" + ToSafeIdList(ids) + ")";
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                }
                else if (!ScheduleId.HasValue)
                {
                    // With no ScheduleId, every 'Push' user row of the tenant is returned.
                    command.CommandText = "SELECT * FROM ScheduleXref_Users WHERE TENANTID = @TenantId  AND sync_type='Push'";
                    command.Parameters.AddWithValue("@TenantId", TenantId);
                }
                else
                {
                    // This branch filters on ScheduleId alone, with no tenant condition.
                    command.CommandText = "SELECT * FROM ScheduleXref_Users WHERE ScheduleId=@ScheduleId";
                    command.Parameters.AddWithValue("@ScheduleId", ScheduleId);
                }
                command.CommandType = CommandType.Text;
                command.Connection = conn;
                OleDbDataReader rd = command.ExecuteReader() as OleDbDataReader;
                // No rows leaves varScheduleXref_Users null.
                if (rd != null && rd.HasRows)
                {
                    varScheduleXref_Users = new List<AccessControlService.ScheduleXref_Users>();
                    while (rd.Read())
                    {
                        AccessControlService.ScheduleXref_Users varScheduleXref_User = new AccessControlService.ScheduleXref_Users();
                        varScheduleXref_User.ID = FFConversion.AssignInt(rd["ID"]);
                        varScheduleXref_User.ScheduleXref_UserId = FFConversion.AssignInt(rd["ScheduleXref_UserId"]);
                        varScheduleXref_User.Xref_ScheduleId = FFConversion.AssignInt(rd["Xref_ScheduleId"]);
                        varScheduleXref_User.ScheduleId = FFConversion.AssignInt(rd["ScheduleId"]);
                        varScheduleXref_User.UserId = FFConversion.AssignInt(rd["UserId"]);
                        // StartDate and EndDate are converted without a DBNull check, unlike the
                        // time fields below.
                        varScheduleXref_User.StartDate = FFConversion.AssignDateTime(rd["StartDate"]);
                        varScheduleXref_User.EndDate = FFConversion.AssignDateTime(rd["EndDate"]);
                        varScheduleXref_User.PurposeId = FFConversion.AssignInt(rd["PurposeId"]);
                        varScheduleXref_User.PurposeName = FFConversion.AssignString(rd["PurposeName"]);
                        varScheduleXref_User.TenantId = FFConversion.AssignInt(rd["TenantId"]);
                        varScheduleXref_User.TenantName = FFConversion.AssignString(rd["TenantName"]);
                        // IsSchedule appears on user rows and schedule rows but not on member
                        // rows.
                        varScheduleXref_User.IsSchedule = FFConversion.AssignBool(rd["IsSchedule"]);
                        varScheduleXref_User.StatusId = FFConversion.AssignByte(rd["StatusId"]);
                        varScheduleXref_User.UpdatedBy = FFConversion.AssignInt(rd["UpdatedBy"]);
                        varScheduleXref_User.UpdatedDate = FFConversion.AssignDateTime(rd["UpdatedDate"]);
                        varScheduleXref_User.Reason = FFConversion.AssignString(rd["Reason"]);
                        // TrackMode is set to "Device", but unlike the other three readers this
                        // mapping sets no MachineId.
                        varScheduleXref_User.TrackMode = "Device";
                        // A DBNull MachineTime becomes null; any other value is converted.
                        if (rd["MachineTime"].Equals(DBNull.Value))
                            varScheduleXref_User.MachineTime = null;
                        else
                            varScheduleXref_User.MachineTime = FFConversion.AssignDateTime(rd["MachineTime"]); ;

                        if (rd["ServerTime"].Equals(DBNull.Value))
                            varScheduleXref_User.ServerTime = null;
                        else
                            varScheduleXref_User.ServerTime = FFConversion.AssignDateTime(rd["ServerTime"]);
                        varScheduleXref_User.TimeType = FFConversion.AssignString(rd["TimeType"]);
                        varScheduleXref_User.MachineTimeVerifiedby = FFConversion.AssignInt(rd["MachineTimeVerifiedby"]);
                        // VerifiedTime follows the same DBNull-to-null rule.
                        if (rd["VerifiedTime"].Equals(DBNull.Value))
                            varScheduleXref_User.VerifiedTime = null;
                        else
                            varScheduleXref_User.VerifiedTime = FFConversion.AssignDateTime(rd["VerifiedTime"]);
                        varScheduleXref_User.VerifiedComments = FFConversion.AssignString(rd["VerifiedComments"]);
                        varScheduleXref_User.ClientXref_ScheduleId = FFConversion.AssignInt(rd["ClientXref_ScheduleId"]);
                        // StatusMsg is filled only in offline mode.
                        if (IsOffline) varScheduleXref_User.StatusMsg = FFConversion.AssignString(rd["StatusMsg"]);
                        varScheduleXref_User.RecordType = FFConversion.AssignString(rd["RecordType"]);
                        varScheduleXref_User.ClassStatus = FFConversion.AssignString(rd["ClassStatus"]);
                        varScheduleXref_Users.Add(varScheduleXref_User);
                    }
                }
                // The reader is closed before the finally block releases the connection.
                rd.Close();
            }
            catch (Exception ex)
            {
                // Failures reach the caller after the finally block has run.
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            // Null when no rows matched, otherwise one ScheduleXref_Users per row.
            return varScheduleXref_Users;
        }
    }
}
