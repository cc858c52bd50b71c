/*
 * Copies lists of records into a local OleDb database, with one method per table:
 * access-verification entries, product freezes, reciprocity groups and country rows. Each method
 * opens a connection from getOleDbConnection and begins one transaction. For each list item it
 * runs a SELECT TOP 1 on the item's key, then uses the same command object for either an UPDATE or
 * an INSERT. The transaction commits only after the whole list has been written, so a failure on
 * any item leaves the batch uncommitted and it is rolled back. Each method returns how many items
 * were written, counting updates and inserts alike.
 */
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Upserts access-verification rows matched on MemberID, MemberProductInfoId and
        /// AccessVerficationCustomerId, and stamps every row written in this call with one shared
        /// event id. A null list still opens the connection and commits an empty transaction,
        /// returning 0.
        /// </summary>
        public Int32 Ac_AccessVerification_WritetoClient(List<Ac_AccessVerification> oList)
        {
            // Counts every item written, whether updated or inserted. It is returned only if the
            // transaction commits, because any exception leaves the method before the return.
            int InsertCount = 0;
            int eventid = 0;
            Ac_AccessVerification ac_Access = new Ac_AccessVerification();
            string insertOrUpdate = string.Empty;
            // Holds the next event id as text. It is read once, before the loop, so every row in
            // the batch gets the same value.
            string eventId = "";
            try
            {
                // The using block disposes the connection even when a write throws. The explicit
                // Close and Dispose below run only on the success path.
                using (OleDbConnection Conn = getOleDbConnection())
                {
                    // The connection must be open before BeginTransaction can start a transaction
                    // on it.
                    Conn.Open();
                    OleDbCommand Cmd = new OleDbCommand();
                    // One transaction covers the event id lookup and every upsert. The connection
                    // has a pending local transaction, so every command run on it must carry that
                    // transaction, which is why Cmd.Transaction is assigned before each execution.
                    using (OleDbTransaction Leb_trans = Conn.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            try
                            {
                                // Computes the next event id as the table's highest eventid plus
                                // one. iif and isnull turn the empty-table case into 0, so an
                                // empty table yields 1, and a highest value of 41 yields 42. The
                                // query runs before any row of this batch is written, so the
                                // batch's own rows cannot raise the value it returns.
                                Cmd.CommandText = "select iif(isnull(max(eventid)),0,max(eventid)) +1 as maxeventid from ac_accessverificationcustomer";
                                Cmd.CommandType = CommandType.Text;
                                Cmd.Connection = Conn;
                                Cmd.Transaction = Leb_trans;
                                OleDbDataReader dr_eid = Cmd.ExecuteReader();
                                // An aggregate query without GROUP BY returns a single row, so
                                // eventId is assigned once. The reader is closed here so that the
                                // command can be reused in the loop.
                                if (dr_eid.HasRows)
                                {
                                    while (dr_eid.Read())
                                    {
                                        eventId = Convert.ToString(dr_eid["maxeventid"]);
                                    }
                                    dr_eid.Close();
                                    dr_eid.Dispose();
                                }
                                // Items are written in list order. If two items share a key, the
                                // first is inserted and the second finds that row inside the same
                                // transaction and updates it, giving a count of 2 for the pair.
                                foreach (Ac_AccessVerification objAc_Access in oList)
                                {


                                    // Removes the previous item's write parameters. Without this,
                                    // the leftover parameters would be bound by position ahead of
                                    // the three key values added below.
                                    Cmd.Parameters.Clear();
                                    // The row's content is never read. The query only tests
                                    // whether a row with this three-part key already exists.
                                    Cmd.CommandText = "SELECT TOP 1 * FROM AC_AccessVerificationCustomer WHERE MemberID = @MemberID And MemberProductInfoId = @MemberProductInfoId AND AccessVerificationCustomerId=@AccessVerificationCustomerId";
                                    // The property is spelled AccessVerficationCustomerId, while
                                    // the column and parameter use AccessVerificationCustomerId.
                                    // The value is bound by position either way.
                                    Cmd.Parameters.AddWithValue("@MemberID", objAc_Access.MemberID);
                                    Cmd.Parameters.AddWithValue("@MemberProductInfoId", objAc_Access.MemberProductInfoId);
                                    Cmd.Parameters.AddWithValue("@AccessVerificationCustomerId", objAc_Access.AccessVerficationCustomerId);

                                    Cmd.CommandType = CommandType.Text;
                                    Cmd.Connection = Conn;
                                    Cmd.Transaction = Leb_trans;
                                    OleDbDataReader dr = Cmd.ExecuteReader();

                                    // Drops the three lookup parameters so each branch can add its
                                    // own full set starting at position one. HasRows on the
                                    // already-opened reader is unaffected.
                                    Cmd.Parameters.Clear();
                                    if (dr.HasRows)
                                    {

                                        insertOrUpdate = "Update";
                                        ac_Access = objAc_Access;
                                        // OleDb binds these placeholders by position, not by name.
                                        // The AddWithValue calls below therefore follow the SET
                                        // list and then the WHERE key in exactly this order.
                                        // Moving a column in the text without moving its parameter
                                        // would put values into the wrong columns.
                                        Cmd.CommandText = "UPDATE AC_AccessVerificationCustomer SET Tenantid = @Tenantid, CompanyId = @CompanyId, MemberName = @MemberName, ProductId = @ProductId, ProductName = @ProductName, ValidFrom = @ValidFrom, ValidTo = @ValidTo, ProductType = @ProductType, [Status] = @Status, CreatedDate = @CreatedDate, Updateddate = @Updateddate, TimingFrom1 = @TimingFrom1, TimingsTo1 = @TimingsTo1, TimingFrom2 = @TimingFrom2, TimingsTo2 = @TimingsTo2, TimingFrom3 = @TimingFrom3, TimingsTo3 = @TimingsTo3, TimingFrom4 = @TimingFrom4, TimingsTo4 = @TimingsTo4, TimingFrom5 = @TimingFrom5, TimingsTo5 = @TimingsTo5, UseableDays = @UseableDays , UsedDays = @UsedDays,  ReciprocityUsableDays = @ReciprocityUsableDays, ReciprocityUsedDays = @ReciprocityUsedDays, SessionDuration=@SessionDuration, NoOfSessions=@NoOfSessions, SessionOwnerId=@SessionOwnerId, SessionOwnerName=@SessionOwnerName, Max_Freezing_day = @Max_Freezing_day,Min_Freezing_day = @Min_Freezing_day,SessionType = @SessionType, ProductTypeName = @ProductTypeName, BasePrty1 = @BasePrty1, BasePrty2 = @BasePrty2, BasePrty3 = @BasePrty3,eventid=@eventid where MemberID = @MemberID And MemberProductInfoId = @MemberProductInfoId AND AccessVerificationCustomerId= @AccessVerificationCustomerId";


                                        Cmd.Parameters.AddWithValue("@Tenantid", objAc_Access.Tenantid);
                                        Cmd.Parameters.AddWithValue("@CompanyId", objAc_Access.CompanyId);
                                        Cmd.Parameters.AddWithValue("@MemberName", Convert.ToString(objAc_Access.MemberName));
                                        Cmd.Parameters.AddWithValue("@ProductId", objAc_Access.ProductId);
                                        Cmd.Parameters.AddWithValue("@ProductName", Convert.ToString(objAc_Access.ProductName));
                                        // Null dates are sent as DBNull.Value, because ADO.NET
                                        // does not treat a parameter whose value is a plain null
                                        // as SQL NULL.
                                        if (objAc_Access.ValidFrom == null) Cmd.Parameters.AddWithValue("@ValidFrom", DBNull.Value); else Cmd.Parameters.AddWithValue("@ValidFrom", objAc_Access.ValidFrom);
                                        if (objAc_Access.ValidTo == null) Cmd.Parameters.AddWithValue("@ValidTo", DBNull.Value); else Cmd.Parameters.AddWithValue("@ValidTo", objAc_Access.ValidTo);
                                        Cmd.Parameters.AddWithValue("@ProductType", objAc_Access.ProductType);
                                        Cmd.Parameters.AddWithValue("@Status", objAc_Access.Status);
                                        if (objAc_Access.CreatedDate == null) Cmd.Parameters.AddWithValue("@CreatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@CreatedDate", objAc_Access.CreatedDate);
                                        if (objAc_Access.Updateddate == null) Cmd.Parameters.AddWithValue("@Updateddate", DBNull.Value); else Cmd.Parameters.AddWithValue("@Updateddate", objAc_Access.Updateddate);
                                        Cmd.Parameters.AddWithValue("@TimingFrom1", objAc_Access.TimingFrom1);
                                        Cmd.Parameters.AddWithValue("@TimingsTo1", objAc_Access.TimingsTo1);
                                        Cmd.Parameters.AddWithValue("@TimingFrom2", objAc_Access.TimingFrom2);
                                        Cmd.Parameters.AddWithValue("@TimingsTo2", objAc_Access.TimingsTo2);
                                        Cmd.Parameters.AddWithValue("@TimingFrom3", objAc_Access.TimingFrom3);
                                        Cmd.Parameters.AddWithValue("@TimingsTo3", objAc_Access.TimingsTo3);
                                        Cmd.Parameters.AddWithValue("@TimingFrom4", objAc_Access.TimingFrom4);
                                        Cmd.Parameters.AddWithValue("@TimingsTo4", objAc_Access.TimingsTo4);
                                        Cmd.Parameters.AddWithValue("@TimingFrom5", objAc_Access.TimingFrom5);
                                        Cmd.Parameters.AddWithValue("@TimingsTo5", objAc_Access.TimingsTo5);
                                        Cmd.Parameters.AddWithValue("@UseableDays", objAc_Access.UseableDays);
                                        Cmd.Parameters.AddWithValue("@UsedDays", objAc_Access.UsedDays);
                                        Cmd.Parameters.AddWithValue("@ReciprocityUsableDays", objAc_Access.ReciprocityUsableDays);
                                        Cmd.Parameters.AddWithValue("@ReciprocityUsedDays", objAc_Access.ReciprocityUsedDays);
                                        Cmd.Parameters.AddWithValue("@SessionDuration", objAc_Access.SessionDuration);
                                        Cmd.Parameters.AddWithValue("@NoOfSessions", objAc_Access.NoOfSessions);
                                        Cmd.Parameters.AddWithValue("@SessionOwnerId", objAc_Access.SessionOwnerId);
                                        Cmd.Parameters.AddWithValue("@SessionOwnerName", objAc_Access.SessionOwnerName);
                                        Cmd.Parameters.AddWithValue("@Max_Freezing_day", objAc_Access.Max_Freezing_day);
                                        Cmd.Parameters.AddWithValue("@Min_Freezing_day", objAc_Access.Min_Freezing_day);
                                        Cmd.Parameters.AddWithValue("@SessionType", objAc_Access.SessionType);
                                        Cmd.Parameters.AddWithValue("@ProductTypeName", objAc_Access.ProductTypeName);
                                        Cmd.Parameters.AddWithValue("@BasePrty1", objAc_Access.BasePrty1);
                                        Cmd.Parameters.AddWithValue("@BasePrty2", objAc_Access.BasePrty2);
                                        Cmd.Parameters.AddWithValue("@BasePrty3", objAc_Access.BasePrty3);
                                        // Every updated row is restamped with this call's event
                                        // id, replacing the value it held before.
                                        Cmd.Parameters.AddWithValue("@eventid", eventId);
                                        // The three key values come last because the WHERE clause
                                        // is the last part of the UPDATE text.
                                        Cmd.Parameters.AddWithValue("@MemberID", objAc_Access.MemberID);
                                        Cmd.Parameters.AddWithValue("@MemberProductInfoId", objAc_Access.MemberProductInfoId);
                                        Cmd.Parameters.AddWithValue("@AccessVerificationCustomerId", objAc_Access.AccessVerficationCustomerId);
                                    }
                                    else
                                    {
                                        insertOrUpdate = "insert";
                                        ac_Access = objAc_Access;
                                        // The insert lists AccessVerificationCustomerId first and
                                        // MemberProductInfoId twelfth. The parameters below are
                                        // added in that same column order, which is what decides
                                        // the binding.
                                        Cmd.CommandText = "insert into AC_AccessVerificationCustomer(AccessVerificationCustomerId, Tenantid, CompanyId, MemberID, MemberName, ProductId, ProductName, ValidFrom, ValidTo, ProductType,[Status], MemberProductInfoId, CreatedDate, Updateddate, TimingFrom1, TimingsTo1, TimingFrom2, TimingsTo2, TimingFrom3, TimingsTo3, TimingFrom4, TimingsTo4, TimingFrom5, TimingsTo5, UseableDays, UsedDays, ReciprocityUsableDays, ReciprocityUsedDays, SessionDuration, NoOfSessions, SessionOwnerId, SessionOwnerName, Max_Freezing_day, Min_Freezing_day, SessionType, ProductTypeName,BasePrty1, BasePrty2, BasePrty3,eventid) values(@AccessVerificationCustomerId, @Tenantid, @CompanyId, @MemberID, @MemberName, @ProductId, @ProductName, @ValidFrom, @ValidTo, @ProductType, @Status, @MemberProductInfoId, @CreatedDate, @Updateddate, @TimingFrom1, @TimingsTo1, @TimingFrom2, @TimingsTo2, @TimingFrom3, @TimingsTo3, @TimingFrom4, @TimingsTo4, @TimingFrom5, @TimingsTo5, @UseableDays, @UsedDays, @ReciprocityUsableDays, @ReciprocityUsedDays, @SessionDuration, @NoOfSessions, @SessionOwnerId, @SessionOwnerName, @Max_Freezing_day, @Min_Freezing_day, @SessionType, @ProductTypeName,@BasePrty1, @BasePrty2, @BasePrty3,@eventid)";
                                        Cmd.Parameters.AddWithValue("@AccessVerificationCustomerId", objAc_Access.AccessVerficationCustomerId);
                                        Cmd.Parameters.AddWithValue("@Tenantid", objAc_Access.Tenantid);
                                        Cmd.Parameters.AddWithValue("@CompanyId", objAc_Access.CompanyId);
                                        Cmd.Parameters.AddWithValue("@MemberID", objAc_Access.MemberID);
                                        Cmd.Parameters.AddWithValue("@MemberName", Convert.ToString(objAc_Access.MemberName));
                                        Cmd.Parameters.AddWithValue("@ProductId", objAc_Access.ProductId);
                                        Cmd.Parameters.AddWithValue("@ProductName", Convert.ToString(objAc_Access.ProductName));
                                        // As on the update path, null dates become DBNull.Value so
                                        // the columns are stored as NULL.
                                        if (objAc_Access.ValidFrom == null) Cmd.Parameters.AddWithValue("@ValidFrom", DBNull.Value); else Cmd.Parameters.AddWithValue("@ValidFrom", objAc_Access.ValidFrom);
                                        if (objAc_Access.ValidTo == null) Cmd.Parameters.AddWithValue("@ValidTo", DBNull.Value); else Cmd.Parameters.AddWithValue("@ValidTo", objAc_Access.ValidTo);
                                        Cmd.Parameters.AddWithValue("@ProductType", objAc_Access.ProductType);
                                        Cmd.Parameters.AddWithValue("@Status", objAc_Access.Status);
                                        Cmd.Parameters.AddWithValue("@MemberProductInfoId", objAc_Access.MemberProductInfoId);
                                        if (objAc_Access.CreatedDate == null) Cmd.Parameters.AddWithValue("@CreatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@CreatedDate", objAc_Access.CreatedDate);
                                        if (objAc_Access.Updateddate == null) Cmd.Parameters.AddWithValue("@Updateddate", DBNull.Value); else Cmd.Parameters.AddWithValue("@Updateddate", objAc_Access.Updateddate);
                                        Cmd.Parameters.AddWithValue("@TimingFrom1", objAc_Access.TimingFrom1);
                                        Cmd.Parameters.AddWithValue("@TimingsTo1", objAc_Access.TimingsTo1);
                                        Cmd.Parameters.AddWithValue("@TimingFrom2", objAc_Access.TimingFrom2);
                                        Cmd.Parameters.AddWithValue("@TimingsTo2", objAc_Access.TimingsTo2);
                                        Cmd.Parameters.AddWithValue("@TimingFrom3", objAc_Access.TimingFrom3);
                                        Cmd.Parameters.AddWithValue("@TimingsTo3", objAc_Access.TimingsTo3);
                                        Cmd.Parameters.AddWithValue("@TimingFrom4", objAc_Access.TimingFrom4);
                                        Cmd.Parameters.AddWithValue("@TimingsTo4", objAc_Access.TimingsTo4);
                                        Cmd.Parameters.AddWithValue("@TimingFrom5", objAc_Access.TimingFrom5);
                                        Cmd.Parameters.AddWithValue("@TimingsTo5", objAc_Access.TimingsTo5);
                                        Cmd.Parameters.AddWithValue("@UseableDays", objAc_Access.UseableDays);
                                        Cmd.Parameters.AddWithValue("@UsedDays", objAc_Access.UsedDays);
                                        Cmd.Parameters.AddWithValue("@ReciprocityUsableDays", objAc_Access.ReciprocityUsableDays);
                                        Cmd.Parameters.AddWithValue("@ReciprocityUsedDays", objAc_Access.ReciprocityUsedDays);
                                        Cmd.Parameters.AddWithValue("@SessionDuration", objAc_Access.SessionDuration);
                                        Cmd.Parameters.AddWithValue("@NoOfSessions", objAc_Access.NoOfSessions);
                                        Cmd.Parameters.AddWithValue("@SessionOwnerId", objAc_Access.SessionOwnerId);
                                        Cmd.Parameters.AddWithValue("@SessionOwnerName", objAc_Access.SessionOwnerName);
                                        Cmd.Parameters.AddWithValue("@Max_Freezing_day", objAc_Access.Max_Freezing_day);
                                        Cmd.Parameters.AddWithValue("@Min_Freezing_day", objAc_Access.Min_Freezing_day);
                                        Cmd.Parameters.AddWithValue("@SessionType", objAc_Access.SessionType);
                                        Cmd.Parameters.AddWithValue("@ProductTypeName", objAc_Access.ProductTypeName);
                                        Cmd.Parameters.AddWithValue("@BasePrty1", objAc_Access.BasePrty1);
                                        Cmd.Parameters.AddWithValue("@BasePrty2", objAc_Access.BasePrty2);
                                        Cmd.Parameters.AddWithValue("@BasePrty3", objAc_Access.BasePrty3);
                                        // New rows get the same event id as the rows updated in
                                        // this batch.
                                        Cmd.Parameters.AddWithValue("@eventid", eventId);
                                    }
                                    // The lookup reader was opened from this same command, so it
                                    // is closed before the command executes again. Connection and
                                    // Transaction still hold the values set before the lookup.
                                    dr.Close();
                                    Cmd.CommandType = CommandType.Text;
                                    Cmd.Connection = Conn;
                                    // Runs under the batch transaction assigned before the lookup,
                                    // so it is undone if a later item fails.
                                    Cmd.ExecuteNonQuery();
                                    // The affected-row count from ExecuteNonQuery is not checked,
                                    // so each executed item adds exactly one.
                                    InsertCount++;
                                }
                            }
                            catch (Exception con)
                            {   
                                con.ToString();
                                string lastOperation = insertOrUpdate;
                                int processedCount = InsertCount;
                                Ac_AccessVerification lastRecord = ac_Access;
                                // A bare throw rethrows the same exception with its stack trace.
                                // The transaction stays uncommitted, and its disposal by the using
                                // block rolls it back.
                                throw;
                            }
                        }
                        // Reached only if every item was written. A null list also reaches this
                        // point and commits an empty transaction.
                        Leb_trans.Commit();
                    }

                    // Conn cannot be null here, since Open already ran on it. The connection is
                    // closed on the success path, and the using block then disposes it on exit.
                    if (Conn != null)
                    {
                        Conn.Close();
                        Conn.Dispose();
                    }
                }
            }
            catch (Exception ext)
            {
                // Any failure, including one from getOleDbConnection, Open or Commit, reaches the
                // caller as an exception instead of a count.
                throw ext;
            }
            return InsertCount;
        }

        /// <summary>
        /// Upserts freeze records matched on the item's CustomerId (against the MemberID column),
        /// MemberProductInfoId and Id. Unlike the access-verification writer, it binds each item's
        /// own EventId rather than computing one.
        /// </summary>
        public Int32 Ac_MemberProduct_Freeze_WritetoClient(List<MemberProduct_Freeze> oList)
        {
            int InsertCount = 0;
            try
            {
                using (OleDbConnection Conn = getOleDbConnection())
                {
                    Conn.Open();
                    OleDbCommand Cmd = new OleDbCommand();
                    using (OleDbTransaction Leb_trans = Conn.BeginTransaction())
                    {
                        // With a null list the loop is skipped and the empty transaction is
                        // committed, returning 0.
                        if (oList != null)
                        {
                            foreach (MemberProduct_Freeze objListPlanner in oList)
                            {

                                Cmd.Parameters.Clear();
                                // Used only as an existence test. The item's CustomerId is the
                                // value that fills @MemberID.
                                Cmd.CommandText = "SELECT TOP 1 * FROM MemberProduct_Freeze WHERE MemberID = @MemberID And MemberProductInfoId = @MemberProductInfoId AND ID = @ID";
                                Cmd.Parameters.AddWithValue("@MemberID", objListPlanner.CustomerId);
                                Cmd.Parameters.AddWithValue("@MemberProductInfoId", objListPlanner.MemberProductInfoId);
                                Cmd.Parameters.AddWithValue("@ID", objListPlanner.Id);

                                Cmd.CommandType = CommandType.Text;
                                Cmd.Connection = Conn;
                                Cmd.Transaction = Leb_trans;
                                // Only HasRows is read from this reader. It stays open until the
                                // write statement has been prepared.
                                OleDbDataReader dr = Cmd.ExecuteReader();

                                // Drops the lookup parameters so the branch below can add its own
                                // set from position one.
                                Cmd.Parameters.Clear();
                                if (dr.HasRows)
                                {
                                    // The WHERE clause lists MemberID, MemberProductInfoId and
                                    // ID in that order. Because binding is positional, the parameters
                                    // below are added in the order MemberID, MemberProductInfoId,
                                    // ID, and positions decide which value goes into which
                                    // placeholder. Keep the SQL text and the AddWithValue order in
                                    // step when changing either.
                                    Cmd.CommandText = "UPDATE MemberProduct_Freeze SET FreezFromDate = @FreezFromDate, FreezToDate = @FreezToDate, UpdatedDate = @UpdatedDate, Status = @Status  WHERE  MemberID = @MemberID AND MemberProductInfoId = @MemberProductInfoId AND ID = @ID";

                                    // The UPDATE changes only the two freeze dates, UpdatedDate
                                    // and Status, so all other stored columns keep their values.
                                    // Null dates are sent as DBNull.Value.
                                    if (objListPlanner.FreezFromDate == null) Cmd.Parameters.AddWithValue("@FreezFromDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@FreezFromDate", objListPlanner.FreezFromDate);
                                    if (objListPlanner.FreezToDate == null) Cmd.Parameters.AddWithValue("@FreezToDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@FreezToDate", objListPlanner.FreezToDate);
                                    if (objListPlanner.Updateddate == null) Cmd.Parameters.AddWithValue("@UpdatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@UpdatedDate", objListPlanner.Updateddate);
                                    // Status is converted to a string
                                    // on the update path. The insert path binds it unchanged.
                                    Cmd.Parameters.AddWithValue("@Status", Convert.ToString(objListPlanner.Status));
                                    Cmd.Parameters.AddWithValue("@MemberID", objListPlanner.CustomerId);
                                    Cmd.Parameters.AddWithValue("@MemberProductInfoId", objListPlanner.MemberProductInfoId);
                                    Cmd.Parameters.AddWithValue("@ID", objListPlanner.Id);
                                }
                                else
                                {
                                    // The insert writes sixteen columns, including both Comments
                                    // and Comment, each filled from its own property. The sixteen
                                    // AddWithValue calls below follow the column list order.
                                    Cmd.CommandText = "insert into MemberProduct_Freeze(id, CustomerId, ProductId, FreezFromDate, FreezToDate, UpdatedBy, UpdatedDate, PackageId, CampaginId, tenantId,[Status], Comments, MemberProductInfoId, GroupPaymentId, Comment, EventId) values(@id, @CustomerId, @ProductId, @FreezFromDate, @FreezToDate, @UpdatedBy, @UpdatedDate, @PackageId, @CampaginId, @tenantId, @Status, @Comments, @MemberProductInfoId, @GroupPaymentId, @Comment, @EventId)";
                                    Cmd.Parameters.AddWithValue("@id", objListPlanner.Id);
                                    Cmd.Parameters.AddWithValue("@CustomerId", objListPlanner.CustomerId);
                                    Cmd.Parameters.AddWithValue("@ProductId", objListPlanner.ProductId);
                                    if (objListPlanner.FreezFromDate == null) Cmd.Parameters.AddWithValue("@FreezFromDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@FreezFromDate", objListPlanner.FreezFromDate);
                                    if (objListPlanner.FreezToDate == null) Cmd.Parameters.AddWithValue("@FreezToDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@FreezToDate", objListPlanner.FreezToDate);
                                    Cmd.Parameters.AddWithValue("@UpdatedBy", objListPlanner.UpdatedBy);
                                    if (objListPlanner.Updateddate == null) Cmd.Parameters.AddWithValue("@UpdatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@UpdatedDate", objListPlanner.Updateddate);
                                    Cmd.Parameters.AddWithValue("@PackageId", objListPlanner.PackageId);
                                    Cmd.Parameters.AddWithValue("@CampaginId", objListPlanner.CampaginId);
                                    Cmd.Parameters.AddWithValue("@tenantId", objListPlanner.tenantId);
                                    Cmd.Parameters.AddWithValue("@Status", objListPlanner.Status);
                                    Cmd.Parameters.AddWithValue("@Comments", objListPlanner.Comments);
                                    Cmd.Parameters.AddWithValue("@MemberProductInfoId", objListPlanner.MemberProductInfoId);
                                    Cmd.Parameters.AddWithValue("@GroupPaymentId", objListPlanner.GroupPaymentId);
                                    Cmd.Parameters.AddWithValue("@Comment", objListPlanner.Comment);
                                    // EventId comes from the item itself, so inserted rows carry
                                    // whatever event id the source supplied.
                                    Cmd.Parameters.AddWithValue("@EventId", objListPlanner.EventId);
                                }
                                // The lookup reader must be closed before the same command
                                // executes the write.
                                dr.Close();
                                Cmd.CommandType = CommandType.Text;
                                Cmd.Connection = Conn;
                                Cmd.ExecuteNonQuery();
                                // Updates and inserts are counted alike, one per item.
                                InsertCount++;
                            }
                        }
                        // Commit happens once, after the loop. An exception from any item skips
                        // this call, and disposing the transaction rolls back everything written
                        // earlier in the batch.
                        Leb_trans.Commit();
                    }

                    if (Conn != null)
                    {
                        Conn.Close();
                        Conn.Dispose();
                    }
                }
            }
            catch (Exception ext)
            {
                // Every failure reaches the caller as an exception, and no count is returned.
                throw ext;
            }
            return InsertCount;
        }

        /// <summary>
        /// Upserts reciprocity groups keyed by ReciprocityId in one transaction. Unlike the other
        /// writers, it reports a failure through a message box instead of rethrowing, and returns
        /// 0, as the rolled-back batch writes nothing.
        /// </summary>
        public Int32 AC_ReciprocityTenantGroup_WritetoClient(List<AC_ReciprocityTenantGroup> oList)
        {
            // ReciprocityId records the key of the item being written so the error message can
            // name it. It stays 0 if the first item fails before its branch runs.
            int InsertCount = 0, ReciprocityId = 0;
            try
            {
                using (OleDbConnection Conn = getOleDbConnection())
                {
                    Conn.Open();
                    OleDbCommand Cmd = new OleDbCommand();
                    // As in the other writers, the lookup and every write share this one
                    // transaction, so the batch is saved or discarded as a whole.
                    using (OleDbTransaction Leb_trans = Conn.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (AC_ReciprocityTenantGroup objReci in oList)
                            {

                                // Clears the previous item's write parameters so the lookup binds
                                // only @ReciprocityId.
                                Cmd.Parameters.Clear();
                                // ReciprocityId alone is the key. The SELECT only tests whether
                                // that group already exists.
                                Cmd.CommandText = "SELECT TOP 1 * FROM AC_ReciprocityTenantGroup WHERE ReciprocityId = @ReciprocityId";
                                Cmd.Parameters.AddWithValue("@ReciprocityId", objReci.ReciprocityId);
                                Cmd.CommandType = CommandType.Text;
                                Cmd.Connection = Conn;
                                Cmd.Transaction = Leb_trans;
                                OleDbDataReader dr = Cmd.ExecuteReader();

                                Cmd.Parameters.Clear();
                                if (dr.HasRows)
                                {
                                    // The parameters below are bound by position. They follow the
                                    // SET order and end with @ReciprocityId for the WHERE clause.
                                    Cmd.CommandText = "UPDATE AC_ReciprocityTenantGroup SET GroupName = @GroupName,TenantId = @TenantId,TenantName = @TenantName,CompanyId = @CompanyId,[Status] = @Status,CountryId = @CountryId,StateId  = @StateId,CityId = @CityId,CreatedDate = @CreatedDate,UpdatedDate = @UpdatedDate, SupportiveProductType = @SupportiveProductType where ReciprocityId = @ReciprocityId";

                                    Cmd.Parameters.AddWithValue("@GroupName", Convert.ToString(objReci.GroupName));
                                    Cmd.Parameters.AddWithValue("@TenantId", objReci.TenantId);
                                    Cmd.Parameters.AddWithValue("@TenantName",Convert.ToString(objReci.TenantName));
                                    Cmd.Parameters.AddWithValue("@CompanyId", objReci.CompanyId);
                                    Cmd.Parameters.AddWithValue("@Status", objReci.Status);
                                    Cmd.Parameters.AddWithValue("@CountryId",objReci.CountryId );
                                    Cmd.Parameters.AddWithValue("@StateId",objReci.StateId);
                                    Cmd.Parameters.AddWithValue("@CityId",objReci.CityId);
                                    // Null dates are sent as DBNull.Value so the columns are
                                    // stored as NULL.
                                    if (objReci.CreatedDate == null) Cmd.Parameters.AddWithValue("@CreatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@CreatedDate", objReci.CreatedDate);
                                    if (objReci.UpdatedDate == null) Cmd.Parameters.AddWithValue("@UpdatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@UpdatedDate", objReci.UpdatedDate);
                                    Cmd.Parameters.AddWithValue("@SupportiveProductType", objReci.SupportiveProductType);
                                    Cmd.Parameters.AddWithValue("@ReciprocityId", objReci.ReciprocityId);

                                    // Set before ExecuteNonQuery, so if this item's write throws,
                                    // the message shows this item's id. If the next item's lookup
                                    // throws, the message still shows this id.
                                    ReciprocityId = objReci.ReciprocityId;
                                }
                                else
                                {                                    
                                    // The insert puts ReciprocityId first, matching the first
                                    // AddWithValue below. The remaining eleven parameters follow
                                    // the column list in order.
                                    Cmd.CommandText = "insert into AC_ReciprocityTenantGroup(ReciprocityId,GroupName,TenantId,TenantName,CompanyId,[Status],CountryId,StateId,CityId,CreatedDate,UpdatedDate,SupportiveProductType) values(@ReciprocityId,@GroupName,@TenantId,@TenantName,@CompanyId,@Status,@CountryId,@StateId,@CityId,@CreatedDate,@UpdatedDate,@SupportiveProductType)";
                                    Cmd.Parameters.AddWithValue("@ReciprocityId", objReci.ReciprocityId);
                                    Cmd.Parameters.AddWithValue("@GroupName", Convert.ToString(objReci.GroupName));
                                    Cmd.Parameters.AddWithValue("@TenantId", objReci.TenantId);
                                    Cmd.Parameters.AddWithValue("@TenantName", Convert.ToString(objReci.TenantName));
                                    Cmd.Parameters.AddWithValue("@CompanyId", objReci.CompanyId);
                                    Cmd.Parameters.AddWithValue("@Status", objReci.Status);
                                    Cmd.Parameters.AddWithValue("@CountryId", objReci.CountryId);
                                    Cmd.Parameters.AddWithValue("@StateId", objReci.StateId);
                                    Cmd.Parameters.AddWithValue("@CityId", objReci.CityId);
                                    if (objReci.CreatedDate == null) Cmd.Parameters.AddWithValue("@CreatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@CreatedDate", objReci.CreatedDate);
                                    if (objReci.UpdatedDate == null) Cmd.Parameters.AddWithValue("@UpdatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@UpdatedDate", objReci.UpdatedDate);
                                    Cmd.Parameters.AddWithValue("@SupportiveProductType", objReci.SupportiveProductType);                               
                                    ReciprocityId = objReci.ReciprocityId;
                                }
                                dr.Close();
                                Cmd.CommandType = CommandType.Text;
                                Cmd.Connection = Conn;
                                // Runs under the transaction assigned at the lookup. The reader
                                // was closed just above so the command can execute again.
                                Cmd.ExecuteNonQuery();
                                InsertCount++;
                            }
                        }
                        // Commit is the last step inside the try that can fail. If it throws, the
                        // catch below still reports the error and returns 0.
                        Leb_trans.Commit();
                    }

                    if (Conn != null)
                    {
                        Conn.Close();
                        Conn.Dispose();
                    }
                }
            }
            catch (Exception ext)
            {
                // The message box is shown unless ScreenOption contains "No". Either way, the
                // exception is not rethrown, and the caller receives 0, since the transaction rolled
                // back every write in the batch.
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show(ext.ToString() + Convert.ToString(ReciprocityId));
                // Discards the count of items written before the failure. For example, if the
                // fourth of five items fails, the 3 already counted becomes 0.
                InsertCount = 0;
            }
            return InsertCount;
        }

        /// <summary>
        /// Upserts country rows keyed on Coma_Id, using the same lookup, branch, execute and
        /// single-commit flow as the other writers. Any failure is rethrown.
        /// </summary>
        public Int32 CountryMaster_WritetoClient(List<CountryMaster> oList)
        {
            int InsertCount = 0, Coma_Id = 0;
            try
            {
                using (OleDbConnection Conn = getOleDbConnection())
                {
                    Conn.Open();
                    OleDbCommand Cmd = new OleDbCommand();
                    using (OleDbTransaction Leb_trans = Conn.BeginTransaction())
                    {
                        if (oList != null)
                        {                                                        
                            foreach (CountryMaster objCM in oList)
                            {   
                                Cmd.Parameters.Clear();
                                // An existence test on Coma_Id only.
                                Cmd.CommandText = "SELECT TOP 1 * FROM CountryMaster WHERE Coma_Id = @Coma_Id";
                                Cmd.Parameters.AddWithValue("@Coma_Id", objCM.Coma_Id);
                                Cmd.CommandType = CommandType.Text;
                                Cmd.Connection = Conn;
                                Cmd.Transaction = Leb_trans;
                                // Only HasRows is read from this reader. It is closed before the
                                // write runs on the same command.
                                OleDbDataReader dr = Cmd.ExecuteReader();

                                // Drops @Coma_Id from the lookup so the branch can add its
                                // parameters from position one.
                                Cmd.Parameters.Clear();
                                if (dr.HasRows)
                                {                                    
                                    // The parameters below follow the SET order and end with
                                    // @Coma_Id for the WHERE clause, as positional binding
                                    // requires.
                                    Cmd.CommandText = "UPDATE CountryMaster SET Coma_Name = @Coma_Name,Coma_Status = @Coma_Status,Coma_StdCode = @Coma_StdCode,Coma_CreatedDate = @Coma_CreatedDate,Coma_UpdatedDate = @Coma_UpdatedDate, Coma_Nationality = @Coma_Nationality, Sync_Type=@Sync_Type  where Coma_Id =@Coma_Id";
                                    
                                    Cmd.Parameters.AddWithValue("@Coma_Name", Convert.ToString(objCM.Coma_Name));
                                    Cmd.Parameters.AddWithValue("@Coma_Status", objCM.Coma_Status);
                                    Cmd.Parameters.AddWithValue("@Coma_StdCode", objCM.Coma_StdCode);
                                    // Null dates are sent as DBNull.Value so the columns are
                                    // stored as NULL.
                                    if (objCM.Coma_CreatedDate == null) Cmd.Parameters.AddWithValue("@Coma_CreatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@Coma_CreatedDate", objCM.Coma_CreatedDate);
                                    if (objCM.Coma_UpdatedDate == null) Cmd.Parameters.AddWithValue("@Coma_UpdatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@Coma_UpdatedDate", objCM.Coma_UpdatedDate);
                                    Cmd.Parameters.AddWithValue("@Coma_Nationality", Convert.ToString(objCM.Coma_Nationality));
                                    Cmd.Parameters.AddWithValue("@Sync_Type", objCM.Sync_Type);
                                    Cmd.Parameters.AddWithValue("@Coma_Id", objCM.Coma_Id);
                                }
                                else
                                {
                                    // The VALUES list spells the second placeholder @coma_name,
                                    // while the parameter is added as @Coma_Name. Binding goes by
                                    // position, so the second parameter added fills the second
                                    // placeholder whatever its spelling.
                                    Cmd.CommandText = "insert into CountryMaster(Coma_Id, coma_name, Coma_Status, Coma_StdCode, Coma_CreatedDate, Coma_UpdatedDate, Coma_Nationality,Sync_Type) values(@Coma_Id, @coma_name, @Coma_Status,@Coma_StdCode, @Coma_CreatedDate, @Coma_UpdatedDate, @Coma_Nationality, @Sync_Type)";

                                    Cmd.Parameters.AddWithValue("@Coma_Id", objCM.Coma_Id);
                                    Cmd.Parameters.AddWithValue("@Coma_Name", Convert.ToString(objCM.Coma_Name));
                                    
                                    Cmd.Parameters.AddWithValue("@Coma_Status", objCM.Coma_Status);
                                    Cmd.Parameters.AddWithValue("@Coma_StdCode", objCM.Coma_StdCode);
                                    if (objCM.Coma_CreatedDate == null) Cmd.Parameters.AddWithValue("@Coma_CreatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@Coma_CreatedDate", objCM.Coma_CreatedDate);
                                    if (objCM.Coma_UpdatedDate == null) Cmd.Parameters.AddWithValue("@Coma_UpdatedDate", DBNull.Value); else Cmd.Parameters.AddWithValue("@Coma_UpdatedDate", objCM.Coma_UpdatedDate);
                                    Cmd.Parameters.AddWithValue("@Coma_Nationality", Convert.ToString(objCM.Coma_Nationality));
                                    Cmd.Parameters.AddWithValue("@Sync_Type", objCM.Sync_Type);
                                }
                                dr.Close();
                                Cmd.CommandType = CommandType.Text;
                                Cmd.Connection = Conn;
                                // Runs under the transaction set during the lookup, after the
                                // reader has been closed.
                                Cmd.ExecuteNonQuery();
                                InsertCount++;
                            }
                        }
                        // Reached only when every row has been written. A null or empty list
                        // commits an empty transaction and returns 0.
                        Leb_trans.Commit();
                    }

                    if (Conn != null)
                    {
                        Conn.Close();
                        Conn.Dispose();
                    }
                }
            }
            catch (Exception ext)
            {
                // Any failure, including one from Open or Commit, reaches the caller as an
                // exception, and no count is returned.
                throw ext;
            }
            return InsertCount;
        }
    }
}
