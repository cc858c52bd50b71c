/*
 * Copies lists of time-stamp, shift and shift-punch records into a local database reached through
 * OLE DB, and flags local rows as synchronised. Each *_WritetoClient method opens its own
 * connection from getOleDbConnection and one transaction. It prunes rows whose sync type is 'Sync'
 * and whose date is more than three days before today, then inserts each list item only when a
 * lookup on key columns finds no matching row. Each *_MarkSync_WritetoClient method runs one
 * UPDATE per item that sets a sync type column to 'Sync', which for the pruned tables makes those
 * rows removable on a later write call. All work in one call commits together; if any statement
 * throws, disposing the uncommitted transaction rolls it back and the exception reaches the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Data.Odbc;
using AccessControl_V2_Controller.AccessControlService;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {

        #region Ac_MemberTimeStamp

        /// <summary>
        /// Inserts member time-stamp rows that are not yet stored and returns how many were
        /// inserted. A row counts as present when tenant, member and exact time stamp all match, so
        /// sending the same list twice inserts nothing the second time and returns 0. A null list
        /// skips both the prune and the inserts and returns 0.
        /// </summary>
        public int Ac_MemberTimeStamp_WritetoClient(List<Ac_MemberTimeStamp> oList)
        {

            // Incremented only after an insert has executed, so it holds the method's return value
            // of inserted rows.
            int counter = 0;
            int count = 0;
            //Add To Database
            try
            {
                // The connection lives only for this call, and every command below is tied to it
                // and to the single transaction opened next.
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    // One command object is reused for both the lookup and the insert of every
                    // item, so its Parameters are cleared before each new statement is built.
                    OleDbCommand oCmd = new OleDbCommand();
                    OleDbCommand oCmd_Del = new OleDbCommand();

                    // The prune and all inserts share this transaction. An exception skips Commit,
                    // and disposing the transaction then rolls back the whole batch, including the
                    // prune.
                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {
                        // In this method the prune sits inside the null check, so a null list
                        // leaves old synced rows in place; the sibling write methods prune first.
                        if (oList != null)
                        {
                            oCmd_Del.Parameters.Clear();
                            // Deletes rows already flagged 'Sync' whose TimeStamp is earlier than
                            // midnight three days before today. For a run on day D, a row stamped
                            // late on D-4 is removed and one stamped early on D-3 is kept. The
                            // date is written as a #MM/dd/yyyy# literal formatted with the
                            // invariant culture, so the month/day order does not follow the
                            // machine's locale.
                            oCmd_Del.CommandText = "Delete from Ac_MemberTimeStamp where sync_type = 'Sync' And TimeStamp < #" + System.DateTime.Today.AddDays(-3).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#";
                            oCmd_Del.Connection = oConn;
                            oCmd_Del.Transaction = oTrans;
                            oCmd_Del.ExecuteNonQuery();

                            // Each item is checked and inserted separately. Repeats inside oList
                            // are also skipped, because a row inserted earlier in the loop is
                            // visible to later lookups in the same transaction.
                            foreach (Ac_MemberTimeStamp oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                // The existence check ignores MemberTenantId, machine and event,
                                // so two events for the same tenant, member and exact time stamp
                                // keep only the first one stored.
                                oCmd.CommandText = "SELECT TOP 1 * FROM Ac_MemberTimeStamp WHERE TimeStampTenantid = @TimeStampTenantid AND MemberID = @MemberID AND TimeStamp = @TimeStamp";
                                // OLE DB binds these parameters by position, not by name, so the
                                // three Add calls must stay in the same order as the placeholders
                                // in the WHERE clause.
                                oCmd.Parameters.AddWithValue("@TimeStampTenantid", oObj.TimeStampTenantid);
                                oCmd.Parameters.AddWithValue("@MemberID", oObj.MemberID);
                                oCmd.Parameters.AddWithValue("@TimeStamp", oObj.TimeStamp);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                // The reader is used only for HasRows and stays open until one of
                                // the two Close calls below.
                                OleDbDataReader dr = oCmd.ExecuteReader();
                                // Clearing here readies the same command for the insert
                                // parameters; the reader already returned is not affected.
                                oCmd.Parameters.Clear();
                                if (!dr.HasRows)
                                {
                                    // Seventeen placeholders, bound by position in the order of
                                    // the Add calls below. Any column added to this list needs its
                                    // Add call at the matching position.
                                    oCmd.CommandText = "Insert into Ac_MemberTimestamp(TimeStampTenantid,MemberTenantId,MemberID,AuthMachineType,ProductType,ProductID,AccessStatus,MemberProductInfoid,AccessVerificationId,AccessStatusReason,[TimeStamp],[In],[Out],Createddate,MachineId,EventId, Sync_Type) values(@TimeStampTenantid,@MemberTenantId,@MemberID,@AuthMachineType,@ProductType,@ProductID,@AccessStatus,@MemberProductInfoid,@AccessVerificationId,@AccessStatusReason,@TimeStamp,@In,@Out,@Createddate,@MachineId, @EventId, @Sync_Type)";

                                    oCmd.Parameters.AddWithValue("@TimeStampTenantid", oObj.TimeStampTenantid);
                                    oCmd.Parameters.AddWithValue("@MemberTenantId", oObj.MemberTenantId);
                                    oCmd.Parameters.AddWithValue("@MemberID", oObj.MemberID);
                                    oCmd.Parameters.AddWithValue("@AuthMachineType", oObj.AuthMachineType);
                                    oCmd.Parameters.AddWithValue("@ProductType", oObj.ProductType);
                                    oCmd.Parameters.AddWithValue("@ProductID", oObj.ProductID);
                                    oCmd.Parameters.AddWithValue("@AccessStatus", oObj.AccessStatus);
                                    oCmd.Parameters.AddWithValue("@MemberProductInfoid", oObj.MemberProductInfoid);
                                    oCmd.Parameters.AddWithValue("@AccessVerificationId", oObj.AccessVerficationId);
                                    oCmd.Parameters.AddWithValue("@AccessStatusReason", oObj.AccessStatusReason);
                                    // A null TimeStamp is bound as DBNull so the column stores
                                    // NULL. The lookup above binds the raw value without this
                                    // mapping.
                                    if (oObj.TimeStamp == null)
                                        oCmd.Parameters.AddWithValue("@TimeStamp", DBNull.Value);
                                    else
                                        oCmd.Parameters.AddWithValue("@TimeStamp", oObj.TimeStamp);
                                    oCmd.Parameters.AddWithValue("@In", oObj.In);
                                    oCmd.Parameters.AddWithValue("@Out", oObj.Out);
                                    // Same null-to-DBNull mapping for the creation date.
                                    if (oObj.Createddate == null)
                                        oCmd.Parameters.AddWithValue("@Createddate", DBNull.Value);
                                    else
                                        oCmd.Parameters.AddWithValue("@Createddate", oObj.Createddate);
                                    oCmd.Parameters.AddWithValue("@MachineId", oObj.MachineId);
                                    oCmd.Parameters.AddWithValue("@EventId", oObj.EventId);
                                    // Sync_Type is stored as sent by the caller; the prune only
                                    // ever removes rows whose value is 'Sync'.
                                    oCmd.Parameters.AddWithValue("@Sync_Type", oObj.Sync_Type);
                                    // The reader must be closed before ExecuteNonQuery, because
                                    // the connection cannot run another command while a data
                                    // reader on it is open.
                                    dr.Close();
                                    oCmd.CommandType = CommandType.Text;
                                    oCmd.ExecuteNonQuery();
                                    // Counts this insert toward the returned total.
                                    counter++;
                                    count++;

                                }
                                else
                                {
                                    // An existing match is skipped, but its reader still has to be
                                    // closed before the next lookup reuses the connection.
                                    dr.Close();
                                }
                            }
                        }
                        // Commit makes the prune and every insert of this call permanent together.
                        oTrans.Commit();
                    }
                    // Closes and disposes the connection after a successful commit. On an
                    // exception this block is skipped and the using statement disposes the
                    // connection instead.
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any database or conversion error reaches the caller after the transaction has
                // been rolled back by its disposal.
                throw ex;
            }
            // Reached only after a successful commit.
            return counter;

        }

        #endregion

        #region Ac_UserTimeStamp

        /// <summary>
        /// Inserts user time-stamp rows not already stored for the same tenant, user and time
        /// stamp. The returned value counts every list item processed, inserted or skipped: for a
        /// list of 5 where 2 already exist, 3 rows are inserted and 5 is returned.
        /// </summary>
        public int Ac_UserTimeStamp_WritetoClient(List<Ac_UserTimeStamp> oList)
        {

            int counter = 0;
            int count = 0;
            string sTimestamp = "";
            //Add To Database
            try
            {
                // Same per-call connection and single-transaction pattern as the member method.
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();
                    OleDbCommand oCmd_Del = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {
                        // Prunes before the list is examined, so even a null or empty list removes
                        // 'Sync' rows stamped before the three-day cutoff.
                        oCmd_Del.Parameters.Clear();
                        oCmd_Del.CommandText = "Delete from Ac_UserTimeStamp where sync_type = 'Sync' And TimeStamp < #" + System.DateTime.Today.AddDays(-3).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#";
                        oCmd_Del.Connection = oConn;
                        oCmd_Del.Transaction = oTrans;
                        oCmd_Del.ExecuteNonQuery();

                        if (oList != null)
                        {
                            foreach (Ac_UserTimeStamp oObj in oList)
                            {

                                oCmd.Parameters.Clear();
                                // Duplicate detection keys on tenant, user and exact time stamp
                                // only.
                                oCmd.CommandText = "SELECT TOP 1 * FROM Ac_UserTimeStamp WHERE TimeStampTenantid = @TimeStampTenantid AND UserId = @UserId AND TimeStamp = @TimeStamp";
                                // Bound by position: tenant, user, then time stamp, matching the
                                // WHERE clause order.
                                oCmd.Parameters.AddWithValue("@TimeStampTenantid", oObj.TimeStampTenantid);
                                oCmd.Parameters.AddWithValue("@UserId", oObj.UserId);
                                oCmd.Parameters.AddWithValue("@TimeStamp", oObj.TimeStamp);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                OleDbDataReader dr = oCmd.ExecuteReader();
                                oCmd.Parameters.Clear();
                                // Here the reader is closed before the insert text is set, which
                                // frees the connection for the ExecuteNonQuery below.
                                if (!dr.HasRows)
                                {
                                    dr.Close();
                                    // Thirteen placeholders. Because binding is by position, @IN
                                    // and @UserID in the SQL are filled by the @In and @UserId
                                    // parameters added in the same slots.
                                    oCmd.CommandText = "Insert into Ac_UserTimestamp(TimeStampTenantid,UserTenantId,UserID,AuthMachineType,AccessStatus,AccessStatusReason,[TimeStamp],[IN],[Out],Createddate,MachineId,EventId,Sync_Type) values(@TimeStampTenantid,@UserTenantId,@UserID,@AuthMachineType,@AccessStatus,@AccessStatusReason,@TimeStamp,@IN,@Out,@Createddate,@MachineId,@EventId,@Sync_Type)";

                                    oCmd.Parameters.AddWithValue("@TimeStampTenantid", oObj.TimeStampTenantid);
                                    oCmd.Parameters.AddWithValue("@UserTenantId", oObj.UserTenantId);
                                    oCmd.Parameters.AddWithValue("@UserId", oObj.UserId);
                                    oCmd.Parameters.AddWithValue("@AuthMachineType", oObj.AuthMachineType);
                                    oCmd.Parameters.AddWithValue("@AccessStatus", oObj.AccessStatus);
                                    oCmd.Parameters.AddWithValue("@AccessStatusReason", oObj.AccessStatusReason);
                                    // A null time stamp is stored as NULL; otherwise the value is
                                    // converted to DateTime first, so the parameter is bound with
                                    // a date type.
                                    if (oObj.TimeStamp == null)
                                        oCmd.Parameters.AddWithValue("@TimeStamp", DBNull.Value);
                                    else
                                    {
                                        DateTime dtTimestamp = Convert.ToDateTime(oObj.TimeStamp);
                                        sTimestamp = dtTimestamp.ToString("dd-MMM-yyyy HH: mm");
                                        oCmd.Parameters.AddWithValue("@TimeStamp", dtTimestamp);
                                    }
                                    oCmd.Parameters.AddWithValue("@In", oObj.In);
                                    oCmd.Parameters.AddWithValue("@Out", oObj.Out);
                                    // Null creation dates are stored as NULL.
                                    if (oObj.Createddate == null)
                                        oCmd.Parameters.AddWithValue("@Createddate", DBNull.Value);
                                    else
                                        oCmd.Parameters.AddWithValue("@Createddate", oObj.Createddate);
                                    oCmd.Parameters.AddWithValue("@MachineId", oObj.MachineId);
                                    oCmd.Parameters.AddWithValue("@EventId", oObj.EventId);
                                    oCmd.Parameters.AddWithValue("@Sync_Type", oObj.Sync_Type);
                                    oCmd.CommandType = CommandType.Text;
                                    // Runs the insert inside the shared transaction set on the
                                    // command during the lookup.
                                    oCmd.ExecuteNonQuery();
                                }
                                else
                                {
                                    dr.Close();
                                }

                                // Incremented for every item, inserted or not, so on success the
                                // return value equals the list length.
                                counter++;
                            }
                        }
                        // Commits the prune and all inserts in one step.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors propagate to the caller after the rollback.
                throw ex;
            }
            return counter;

        }

        #endregion

        #region Ac_Shift

        /// <summary>
        /// Inserts shift assignments not already stored for the same center id, user and shift
        /// date, after pruning 'Sync' rows whose userShiftDate is older than the three-day cutoff.
        /// Returns the number of rows inserted.
        /// </summary>
        public int Ac_UserShift_WritetoClient(List<Ac_UserShift> oList)
        {
            int counter = 0;
            int count = 0;
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();
                    OleDbCommand oCmd = new OleDbCommand();
                    OleDbCommand oCmd_Del = new OleDbCommand();
                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {
                        oCmd_Del.Parameters.Clear();
                        // Uses the same three-day cutoff as the time-stamp tables, but applies it
                        // to the shift date column.
                        oCmd_Del.CommandText = "Delete from Ac_UserShift where sync_type = 'Sync' And userShiftDate < #" + System.DateTime.Today.AddDays(-3).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#";
                        oCmd_Del.Connection = oConn;
                        oCmd_Del.Transaction = oTrans;
                        oCmd_Del.ExecuteNonQuery();

                        if (oList != null)
                        {
                            foreach (Ac_UserShift oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                // The SQL names @CenterId while the parameter is added as
                                // @centerid. OLE DB matches by position, so only the order of the
                                // three Add calls matters.
                                oCmd.CommandText = "SELECT TOP 1 * FROM Ac_UserShift WHERE CenterId = @CenterId AND UserId = @userID AND userShiftDate = @userShiftDate";
                                oCmd.Parameters.AddWithValue("@centerid", oObj.centerid);
                                oCmd.Parameters.AddWithValue("@userID", oObj.userID);
                                oCmd.Parameters.AddWithValue("@userShiftDate", oObj.userShiftDate);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                OleDbDataReader dr = oCmd.ExecuteReader();
                                oCmd.Parameters.Clear();
                                // Insert only when no assignment exists for that center, user and
                                // date.
                                if (!dr.HasRows)
                                {
                                    // Ten placeholders, bound by position in the order of the Add
                                    // calls below, from shiftId through Sync_Type.
                                    oCmd.CommandText = "Insert into Ac_userShift(shiftId,shiftName,userShiftDate,userID,type,Comments,CenterId,MachineID,EventId,Sync_Type)values(@shiftId,@shiftName,@userShiftDate,@userID,@type,@Comments,@CenterId,@MachineID,@EventId,@Sync_Type)";
                                    oCmd.Parameters.AddWithValue("@shiftId", oObj.shiftId);
                                    oCmd.Parameters.AddWithValue("@shiftName", oObj.shiftName);
                                    oCmd.Parameters.AddWithValue("@userShiftDate", oObj.userShiftDate);
                                    oCmd.Parameters.AddWithValue("@userID", oObj.userID);
                                    oCmd.Parameters.AddWithValue("@type", oObj.type);
                                    // Convert.ToString on a null object returns an empty string,
                                    // so missing comments are stored as "" rather than NULL.
                                    oCmd.Parameters.AddWithValue("@Comments", Convert.ToString((object)oObj.comments));
                                    oCmd.Parameters.AddWithValue("@CenterId", oObj.centerid);
                                    oCmd.Parameters.AddWithValue("@MachineId", oObj.MachineId);
                                    oCmd.Parameters.AddWithValue("@EventId", oObj.EventId);
                                    oCmd.Parameters.AddWithValue("@Sync_Type", oObj.Sync_Type);
                                    // Closing the reader just before the insert executes releases
                                    // the connection for ExecuteNonQuery.
                                    dr.Close();
                                    oCmd.CommandType = CommandType.Text;
                                    oCmd.ExecuteNonQuery();
                                    // Only inserted rows are counted.
                                    counter++;
                                }
                                else
                                {
                                    dr.Close();
                                }
                            }
                        }
                        // Prune and inserts commit together.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors propagate after rollback.
                throw ex;
            }
            return counter;
        }
        #endregion

        #region Ac_ShiftTimeStamp

        /// <summary>
        /// SaveAc_ShiftTimeStamp
        /// </summary>
        /// <param name="oList">oList</param>
        public int Ac_UserShiftTimeStamp_WritetoClient(List<Ac_UserShiftTimeStamp> oList)
        {
            // Holds the number of punch rows actually inserted, which the method returns.
            int counter = 0;
            int count = 0;
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();
                    OleDbCommand oCmd = new OleDbCommand();
                    OleDbCommand oCmd_Del = new OleDbCommand();
                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {
                        oCmd_Del.Parameters.Clear();
                        // Prunes synced rows whose UserShiftTimeStamp falls before midnight three
                        // days before today.
                        oCmd_Del.CommandText = "Delete from Ac_UserShiftTimeStamp where sync_type = 'Sync' And UserShiftTimeStamp < #" + System.DateTime.Today.AddDays(-3).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "#";
                        oCmd_Del.Connection = oConn;
                        oCmd_Del.Transaction = oTrans;
                        oCmd_Del.ExecuteNonQuery();

                        if (oList != null)
                        {
                            // Items are processed in list order; an item inserted earlier in the
                            // loop makes a later identical item look already present.
                            foreach (Ac_UserShiftTimeStamp oObj in oList)
                            {
                                oCmd.Parameters.Clear();

                                // A punch counts as present when center id, user shift id and the
                                // exact punch time all match.
                                oCmd.CommandText = "SELECT TOP 1 * FROM Ac_UserShiftTimeStamp WHERE CenterId = @CenterId AND userShiftID = @userShiftID AND UserShiftTimeStamp = @UserShiftTimeStamp";
                                // Bound by position: center id, user shift id, punch time, in
                                // WHERE clause order.
                                oCmd.Parameters.AddWithValue("@centerid", oObj.CenterId);
                                oCmd.Parameters.AddWithValue("@userShiftID", oObj.userShiftID);
                                oCmd.Parameters.AddWithValue("@UserShiftTimeStamp", oObj.UserShiftTimeStamp);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                OleDbDataReader dr = oCmd.ExecuteReader();
                                oCmd.Parameters.Clear();
                                if (!dr.HasRows)
                                {
                                    // Seventeen placeholders. The Add calls below must match this
                                    // column list exactly, including the trailing ShiftId,
                                    // UserShiftDate, UserId, EarlyReason and EarlyComments.
                                    oCmd.CommandText = "Insert into Ac_UserShiftTimeStamp(userShiftID,subShiftID,subShiftName,UserShiftTimeStamp,timeInOut,LateReason,LateComments,CenterId,CenterName,EventId,MachineID,Sync_Type,ShiftId,UserShiftDate,UserId,EarlyReason,EarlyComments)values(@userShiftID,@subShiftID,@subShiftName,@UserShiftTimeStamp,@timeInOut,@LateReason,@LateComments,@CenterId,@CenterName,@EventId,@MachineID,@Sync_Type,@ShiftId,@UserShiftDate,@UserId,@EarlyReason,@EarlyComments)";
                                    oCmd.Parameters.AddWithValue("@userShiftID", oObj.userShiftID);
                                    oCmd.Parameters.AddWithValue("@subShiftID", oObj.subShiftID);
                                    oCmd.Parameters.AddWithValue("@subShiftName", oObj.subShiftName);
                                    oCmd.Parameters.AddWithValue("@UserShiftTimeStamp", oObj.UserShiftTimeStamp);
                                    oCmd.Parameters.AddWithValue("@timeInOut", oObj.timeInOut);
                                    // Reason, comment and center-name texts go through
                                    // Convert.ToString, which turns a null into an empty string.
                                    oCmd.Parameters.AddWithValue("@LateReason", Convert.ToString((object)oObj.LateReason));
                                    oCmd.Parameters.AddWithValue("@LateComments", Convert.ToString((object)oObj.LateComments));
                                    oCmd.Parameters.AddWithValue("@CenterId", oObj.CenterId);
                                    oCmd.Parameters.AddWithValue("@CenterName", Convert.ToString((object)oObj.CenterName));
                                    oCmd.Parameters.AddWithValue("@EventId", oObj.EventId);
                                    oCmd.Parameters.AddWithValue("@MachineId", oObj.MachineId);
                                    oCmd.Parameters.AddWithValue("@Sync_Type", oObj.Sync_Type);
                                    oCmd.Parameters.AddWithValue("@ShiftId", oObj.ShiftId);
                                    // Only the shift date gets a DBNull mapping, so a null here is
                                    // stored as NULL.
                                    if (oObj.UserShiftDate == null)
                                    {
                                        oCmd.Parameters.AddWithValue("@UserShiftDate", DBNull.Value);
                                    }
                                    else
                                    {
                                        oCmd.Parameters.AddWithValue("@UserShiftDate", oObj.UserShiftDate);
                                    }
                                    oCmd.Parameters.AddWithValue("@UserId", oObj.UserId);
                                    oCmd.Parameters.AddWithValue("@EarlyReason", Convert.ToString((object)oObj.EarlyReason));
                                    oCmd.Parameters.AddWithValue("@EarlyComments", Convert.ToString((object)oObj.EarlyComments));
                                    // Reader closed just before the insert executes, as required
                                    // while it holds the connection.
                                    dr.Close();
                                    oCmd.CommandType = CommandType.Text;
                                    oCmd.ExecuteNonQuery();
                                    // Counts inserted punches only.
                                    counter++;
                                }
                                else
                                {
                                    dr.Close();
                                }
                            }
                        }
                        // Commits the prune and inserts together.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors propagate after rollback.
                throw ex;
            }
            return counter;
        }
        #endregion

        #region Mark Sync

        #region Ac_MemberTimeStamp
        /// <summary>
        /// Flags member time-stamp rows as 'Sync', matching on member and exact time stamp, which
        /// makes them subject to the three-day prune in Ac_MemberTimeStamp_WritetoClient. Returns
        /// the number of list items processed, not the number of rows changed.
        /// </summary>
        public int Ac_MemberTimeStamp_MarkSync_WritetoClient(List<Ac_MemberTimeStamp> oList)
        {

            int counter = 0;
            //Add To Database
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {

                        // A null list commits an empty transaction and returns 0.
                        if (oList != null)
                        {
                            foreach (Ac_MemberTimeStamp oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                // Tenant is not part of the match, so every row of that member at
                                // that time stamp is flagged.
                                oCmd.CommandText = "Update Ac_MemberTimeStamp Set Sync_Type=@Sync_Type WHERE MemberId=@MemberId AND TimeStamp=@TimeStamp";
                                // This literal matches the value the prune statements delete on.
                                oCmd.Parameters.AddWithValue("@Sync_Type", "Sync");
                                oCmd.Parameters.AddWithValue("@MemberId", oObj.MemberID);
                                oCmd.Parameters.AddWithValue("@TimeStamp", oObj.TimeStamp);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                // The affected-row count is discarded, so an item that matches no
                                // row still increments counter.
                                oCmd.ExecuteNonQuery();
                                counter++;


                            }
                        }
                        // All updates of this call become permanent together.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return counter;

        }

        #endregion

        #region Ac_AccessVerification
        /// <summary>
        /// For each item, flags every Ac_AccessVerificationCustomer row with that
        /// MemberProductInfoId as 'Sync'. Returns the item count.
        /// </summary>
        public int Ac_AccessVerification_MarkSync_WritetoClient(List<Ac_AccessVerification> oList)
        {

            int counter = 0;
            //Add To Database
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (Ac_AccessVerification oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                // Matching on MemberProductInfoId alone updates all rows for that
                                // product info, not a single verification.
                                oCmd.CommandText = "Update Ac_AccessVerificationCustomer Set Sync_Type=@Sync_Type WHERE MemberProductInfoId=@MemberProductInfoId";
                                oCmd.Parameters.AddWithValue("@Sync_Type", "Sync");
                                oCmd.Parameters.AddWithValue("@MemberProductInfoId", oObj.MemberProductInfoId);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                oCmd.ExecuteNonQuery();
                                counter++;


                            }
                        }
                        // One commit covers every update in the list.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return counter;

        }

        #endregion

        #region MemberProduct_Freeze
        /// <summary>
        /// Flags MemberProduct_Freeze rows as 'Sync' by MemberProductInfoId, following the same
        /// one-update-per-item pattern.
        /// </summary>
        public int Ac_MemberProduct_Freeze_MarkSync_WritetoClient(List<MemberProduct_Freeze> oList)
        {

            int counter = 0;
            //Add To Database
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (MemberProduct_Freeze oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                // Every freeze row sharing the id is flagged.
                                oCmd.CommandText = "Update MemberProduct_Freeze Set Sync_Type=@Sync_Type WHERE MemberProductInfoId=@MemberProductInfoId";
                                oCmd.Parameters.AddWithValue("@Sync_Type", "Sync");
                                oCmd.Parameters.AddWithValue("@MemberProductInfoId", oObj.MemberProductInfoId);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                oCmd.ExecuteNonQuery();
                                counter++;


                            }
                        }
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return counter;

        }

        #endregion

        #region Ac_ErrorLog_MarkSync
        /// <summary>
        /// Flags error-log rows by Erlo_Id; this table keeps its flag in Erlo_Sync_Type instead of
        /// Sync_Type.
        /// </summary>
        public int Ac_ErrorLog_MarkSync_WritetoClient(List<Ac_ErrorLog> oList)
        {

            int counter = 0;
            //Add To Database
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (Ac_ErrorLog oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                oCmd.CommandText = "Update Ac_ErrorLog Set Erlo_Sync_Type=@Erlo_Sync_Type WHERE Erlo_Id=@Erlo_Id";
                                oCmd.Parameters.AddWithValue("@Erlo_Sync_Type", "Sync");
                                oCmd.Parameters.AddWithValue("@Erlo_Id", oObj.Erlo_Id);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                oCmd.ExecuteNonQuery();
                                counter++;

                            }
                        }
                        // Commits all flag updates of the call together.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return counter;

        }

        #endregion

        #region Ac_UserTimeStamp_MarkSync
        /// <summary>
        /// Flags user time-stamp rows as 'Sync', making them eligible for the prune in
        /// Ac_UserTimeStamp_WritetoClient. The returned count is the number of list items
        /// processed.
        /// </summary>
        public int Ac_UserTimeStamp_MarkSync_WritetoClient(List<Ac_UserTimeStamp> oList)
        {

            int counter = 0;
            //Add To Database
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (Ac_UserTimeStamp oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                oCmd.CommandText = "Update Ac_UserTimeStamp Set Sync_Type=@Sync_Type WHERE EventId=@EventId";
                                // The statement that executes matches on user id and exact time
                                // stamp, without the tenant.
                                oCmd.CommandText = "Update Ac_UserTimeStamp Set Sync_Type=@Sync_Type WHERE UserId=@UserId AND TimeStamp=@TimeStamp";
                                oCmd.Parameters.AddWithValue("@Sync_Type", "Sync");
                                // The parameter is added under @MemberId, but OLE DB binds by
                                // position, so it fills the @UserId placeholder. The order
                                // Sync_Type, user, time stamp must match the SQL.
                                oCmd.Parameters.AddWithValue("@MemberId", oObj.UserId);
                                oCmd.Parameters.AddWithValue("@TimeStamp", oObj.TimeStamp);

                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                oCmd.ExecuteNonQuery();
                                counter++;

                            }
                        }
                        // One commit for the whole list.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return counter;

        }

        #endregion

        #region Ac_UserShift_MarkSync
        /// <summary>
        /// Flags shift assignments as 'Sync' by user and shift date, making them subject to the
        /// shift-date prune in Ac_UserShift_WritetoClient.
        /// </summary>
        public int Ac_UserShift_MarkSync_WritetoClient(List<Ac_UserShift> oList)
        {

            int counter = 0;
            //Add To Database
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (Ac_UserShift oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                oCmd.CommandText = "Update Ac_UserShift Set Sync_Type=@Sync_Type WHERE EventId=@EventId";
                                // Center id is not matched, so a user's rows for that date at
                                // every center are flagged.
                                oCmd.CommandText = "Update Ac_UserShift Set Sync_Type=@Sync_Type WHERE UserId=@UserId AND userShiftDate=@userShiftDate";
                                oCmd.Parameters.AddWithValue("@Sync_Type", "Sync");
                                oCmd.Parameters.AddWithValue("@UserId", oObj.userID);
                                oCmd.Parameters.AddWithValue("@userShiftDate", oObj.userShiftDate);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                oCmd.ExecuteNonQuery();
                                counter++;


                            }
                        }
                        // Commits the flag updates together.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return counter;

        }
        #endregion

        #region Ac_UserShiftTimeStamp_MarkSync
        /// <summary>
        /// Flags shift punch rows as 'Sync' by their auto id and punch time, making them eligible
        /// for the punch-time prune in Ac_UserShiftTimeStamp_WritetoClient.
        /// </summary>
        public int Ac_UserShiftTimeStamp_MarkSync_WritetoClient(List<Ac_UserShiftTimeStamp> oList)
        {

            int counter = 0;
            //Add To Database
            try
            {
                using (OleDbConnection oConn = getOleDbConnection())
                {
                    oConn.Open();

                    OleDbCommand oCmd = new OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction oTrans = oConn.BeginTransaction())
                    {

                        if (oList != null)
                        {
                            foreach (Ac_UserShiftTimeStamp oObj in oList)
                            {
                                oCmd.Parameters.Clear();
                                oCmd.CommandText = "Update Ac_UserShiftTimeStamp Set Sync_Type=@Sync_Type WHERE EventId=@EventId";
                                // The match uses userShiftTimeStampAutoId, which the insert method
                                // above does not supply, together with the exact punch time. Both
                                // must equal the stored values for a row to change.
                                oCmd.CommandText = "Update Ac_UserShiftTimeStamp Set Sync_Type=@Sync_Type WHERE userShiftTimeStampAutoId=@userShiftTimeStampAutoId AND UserShiftTimeStamp=@UserShiftTimeStamp";
                                oCmd.Parameters.AddWithValue("@Sync_Type", "Sync");
                                oCmd.Parameters.AddWithValue("@userShiftTimeStampAutoId", oObj.userShiftTimeStampAutoId);
                                oCmd.Parameters.AddWithValue("@UserShiftTimeStamp", oObj.UserShiftTimeStamp);
                                oCmd.CommandType = CommandType.Text;
                                oCmd.Connection = oConn;
                                oCmd.Transaction = oTrans;
                                oCmd.ExecuteNonQuery();
                                // Counts items processed, whether or not a row matched.
                                counter++;
                            }
                        }
                        // All updates of the call commit together.
                        oTrans.Commit();
                    }
                    if (oConn != null)
                    {
                        oConn.Close();
                        oConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns the processed-item count after a successful commit.
            return counter;
        }
        #endregion

        #endregion
    }
}
