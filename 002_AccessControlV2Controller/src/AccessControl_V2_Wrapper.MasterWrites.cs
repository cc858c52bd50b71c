/*
 * Copies lists of state, city and shift master records into a local OleDb database, inserting each
 * record whose key is absent and updating it otherwise. Each method opens one connection from
 * getOleDbConnection, starts one transaction, and reuses a single command for every record. For
 * each record, a keyed SELECT TOP 1 decides between UPDATE and INSERT, the reader is closed, and
 * the write then runs inside the same transaction. All writes commit together after the loop, so a
 * failure on any record leaves none of that call's writes in place. Each method returns the number
 * of records it processed.
 */
namespace AccessControl_V2_Controller
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using AccessControl_V2_Controller.AccessControlService;

    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Upserts each StateMaster keyed by Stma_StateCode. It returns the number of list items
        /// written, which is the count of items handled rather than the rows ExecuteNonQuery
        /// reports. A null or empty list commits an empty transaction and returns 0.
        /// </summary>
        public int StateMaster_WritetoClient(List<StateMaster> oList)
        {
            int rowCount = 0;
            try
            {
                using (OleDbConnection objConnection = getOleDbConnection())
                {
                    objConnection.Open();
                    // One command serves both the lookup and the write for every item, so its text
                    // and parameters are reset at the start of each pass.
                    OleDbCommand objCommand = new OleDbCommand();

                    OleDbDataReader objDataReader;
                    // Every SELECT and write joins this transaction. If anything throws before
                    // Commit, the using block disposes the transaction uncommitted, and every row
                    // written so far is rolled back.
                    using (OleDbTransaction transaction = objConnection.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (StateMaster item in oList)
                            {
                                // Clears the previous item's write parameters, which would
                                // otherwise be bound ahead of the lookup key.
                                objCommand.Parameters.Clear();
                                objCommand.CommandText = "SELECT TOP 1 * FROM StateMaster WHERE Stma_StateCode = @Stma_StateCode";
                                objCommand.Parameters.AddWithValue("@Stma_StateCode", item.Stma_StateCode);
                                objCommand.CommandType = CommandType.Text;
                                objCommand.Connection = objConnection;
                                // The command is enlisted in the transaction each time because
                                // ADO.NET refuses to execute a command on a connection with a
                                // pending local transaction unless the command carries that
                                // transaction.
                                objCommand.Transaction = transaction;

                                // The lookup runs inside the same transaction, so it sees rows
                                // this call has already written. For example, two items with code
                                // X, where X is not yet in the table, give one insert, then one
                                // update, and a return value of 2.
                                objDataReader = objCommand.ExecuteReader();
                                // Drops the lookup key now that the reader has been produced, so
                                // the write below starts from an empty parameter list.
                                objCommand.Parameters.Clear();
                                if (objDataReader.HasRows == true)
                                {

                                    // OleDb binds parameters by position, not by name, so they are
                                    // added in the order their placeholders appear: the SET
                                    // columns first and the key last, to match the WHERE clause.
                                    objCommand.CommandText = @"Update StateMaster SET Stma_StateName=@Stma_StateName, Stma_CountryCode=@Stma_CountryCode, Stma_CreatedDate=@Stma_CreatedDate, Stma_UpdatedDate=@Stma_UpdatedDate, Sync_Type=@Sync_Type WHERE Stma_StateCode=@Stma_StateCode";
                                    objCommand.Parameters.AddWithValue("@Stma_StateName", Convert.ToString(item.Stma_StateName));
                                    objCommand.Parameters.AddWithValue("@Stma_CountryCode", item.Stma_CountryCode);

                                    // A nullable with no value is sent as DBNull.Value, because a
                                    // parameter whose Value is null is treated as not supplied
                                    // rather than as a database null.
                                    if (!item.Stma_CreatedDate.HasValue) objCommand.Parameters.AddWithValue("@Stma_CreatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Stma_CreatedDate", item.Stma_CreatedDate);

                                    if (!item.Stma_UpdatedDate.HasValue) objCommand.Parameters.AddWithValue("@Stma_UpdatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Stma_UpdatedDate", item.Stma_UpdatedDate);

                                    objCommand.Parameters.AddWithValue("@Sync_Type", item.Sync_Type);
                                    objCommand.Parameters.AddWithValue("@Stma_StateCode", item.Stma_StateCode);
                                }
                                else
                                {
                                    // The insert names the key as its first column, so the key's
                                    // parameter is added first here, unlike the update, where it
                                    // comes last.
                                    objCommand.CommandText = @"insert into StateMaster(Stma_StateCode,Stma_StateName,Stma_CountryCode,Stma_CreatedDate,Stma_UpdatedDate, Sync_Type) values(@Stma_StateCode,@Stma_StateName,@Stma_CountryCode,@Stma_CreatedDate,@Stma_UpdatedDate,@Sync_Type)";
                                    objCommand.Parameters.AddWithValue("@Stma_StateCode", item.Stma_StateCode);
                                    objCommand.Parameters.AddWithValue("@Stma_StateName", Convert.ToString(item.Stma_StateName));
                                    objCommand.Parameters.AddWithValue("@Stma_CountryCode", item.Stma_CountryCode);

                                    if (!item.Stma_CreatedDate.HasValue) objCommand.Parameters.AddWithValue("@Stma_CreatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Stma_CreatedDate", item.Stma_CreatedDate);

                                    if (!item.Stma_UpdatedDate.HasValue) objCommand.Parameters.AddWithValue("@Stma_UpdatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Stma_UpdatedDate", item.Stma_UpdatedDate);

                                    objCommand.Parameters.AddWithValue("@Sync_Type", item.Sync_Type);
                                }
                                // The reader has to be closed before ExecuteNonQuery, because the
                                // connection cannot run another command while a reader is open on
                                // it.
                                objDataReader.Close();

                                objCommand.CommandType = CommandType.Text;
                                objCommand.Connection = objConnection;
                                // The affected-row count returned here is ignored; rowCount grows
                                // by one per item whether the write was an insert or an update.
                                objCommand.ExecuteNonQuery();
                                rowCount = rowCount + 1;
                            }
                        }
                        transaction.Commit();
                    }
                    if (objConnection != null)
                    {
                        objConnection.Close();
                        objConnection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure on any item ends up here after the transaction block has been left
                // without Commit, so the caller gets the exception and no count.
                throw ex;
            }
            return rowCount;
        }

        /// <summary>
        /// Upserts each CityMaster keyed by Cima_CityCode, using the same lookup-then-write
        /// sequence and single commit as the state method. It returns the number of list items
        /// written, or 0 for a null or empty list.
        /// </summary>
        public int CityMaster_WritetoClient(List<CityMaster> oList)
        {
            int rowCount = 0;
            try
            {
                using (OleDbConnection objConnection = getOleDbConnection())
                {
                    objConnection.Open();
                    OleDbCommand objCommand = new OleDbCommand();

                    OleDbDataReader objDataReader;
                    using (OleDbTransaction transaction = objConnection.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (CityMaster item in oList)
                            {
                                objCommand.Parameters.Clear();
                                objCommand.CommandText = "SELECT TOP 1 * FROM CityMaster WHERE Cima_CityCode = @Cima_CityCode";
                                objCommand.Parameters.AddWithValue("@Cima_CityCode", item.Cima_CityCode);
                                objCommand.CommandType = CommandType.Text;
                                objCommand.Connection = objConnection;
                                objCommand.Transaction = transaction;

                                objDataReader = objCommand.ExecuteReader();
                                objCommand.Parameters.Clear();
                                // HasRows only tells whether the code exists. No column of the
                                // found row is read, and every non-key column is overwritten from
                                // the item, including the created date.
                                if (objDataReader.HasRows == true)
                                {
                                    // The SET list and the parameter list both run name, state,
                                    // country, STD code, created, updated, sync type, then the
                                    // key. Reordering one without the other would write values
                                    // into the wrong columns.
                                    objCommand.CommandText = @"Update CityMaster SET Cima_CityName=@Cima_CityName,Cima_StateCode=@Cima_StateCode,Cima_CountryCode=@Cima_CountryCode,Cima_City_stdcode=@Cima_City_StdCode,Cima_CreatedDate=@Cima_CreatedDate,Cima_UpdatedDate=@Cima_UpdatedDate, Sync_Type=@Sync_Type WHERE Cima_CityCode = @Cima_CityCode";
                                    objCommand.Parameters.AddWithValue("@Cima_CityName", Convert.ToString(item.Cima_CityName));
                                    objCommand.Parameters.AddWithValue("@Cima_StateCode", item.Cima_StateCode);
                                    objCommand.Parameters.AddWithValue("@Cima_CountryCode", item.Cima_CountryCode);
                                    objCommand.Parameters.AddWithValue("@Cima_City_StdCode", item.Cima_City_StdCode);

                                    if (!item.Cima_CreatedDate.HasValue) objCommand.Parameters.AddWithValue("@Cima_CreatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Cima_CreatedDate", item.Cima_CreatedDate);

                                    if (!item.Cima_UpdatedDate.HasValue) objCommand.Parameters.AddWithValue("@Cima_UpdatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Cima_UpdatedDate", item.Cima_UpdatedDate);

                                    objCommand.Parameters.AddWithValue("@Sync_Type", item.Sync_Type);
                                    objCommand.Parameters.AddWithValue("@Cima_CityCode", item.Cima_CityCode);
                                }
                                else
                                {
                                    // The insert's placeholder is spelled @Cima_City_stdcode while
                                    // the parameter added for it is named @Cima_City_StdCode.
                                    // Because binding is positional, only its fifth place in the
                                    // list matters.
                                    objCommand.CommandText = @"insert into CityMaster(Cima_CityCode,Cima_CityName,Cima_StateCode,Cima_CountryCode,Cima_City_stdcode,Cima_CreatedDate,Cima_UpdatedDate,Sync_Type) values(@Cima_CityCode,@Cima_CityName,@Cima_StateCode,@Cima_CountryCode,@Cima_City_stdcode,@Cima_CreatedDate,@Cima_UpdatedDate,@Sync_Type)";
                                    objCommand.Parameters.AddWithValue("@Cima_CityCode", item.Cima_CityCode);
                                    objCommand.Parameters.AddWithValue("@Cima_CityName", Convert.ToString(item.Cima_CityName));
                                    objCommand.Parameters.AddWithValue("@Cima_StateCode", item.Cima_StateCode);
                                    objCommand.Parameters.AddWithValue("@Cima_CountryCode", item.Cima_CountryCode);
                                    objCommand.Parameters.AddWithValue("@Cima_City_StdCode", item.Cima_City_StdCode);

                                    if (!item.Cima_CreatedDate.HasValue) objCommand.Parameters.AddWithValue("@Cima_CreatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Cima_CreatedDate", item.Cima_CreatedDate);

                                    if (!item.Cima_UpdatedDate.HasValue) objCommand.Parameters.AddWithValue("@Cima_UpdatedDate", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@Cima_UpdatedDate", item.Cima_UpdatedDate);

                                    objCommand.Parameters.AddWithValue("@Sync_Type", item.Sync_Type);
                                }
                                objDataReader.Close();

                                objCommand.CommandType = CommandType.Text;
                                objCommand.Connection = objConnection;
                                objCommand.ExecuteNonQuery();
                                rowCount = rowCount + 1;
                            }
                        }
                        // This is reached only after every item has been written; for a null list
                        // it commits a transaction that holds nothing.
                        transaction.Commit();
                    }
                    if (objConnection != null)
                    {
                        objConnection.Close();
                        objConnection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // A lookup or write failure on any city leaves this call's earlier inserts and
                // updates rolled back before the exception reaches the caller.
                throw ex;
            }
            return rowCount;
        }

        /// <summary>
        /// Upserts each ShiftMaster keyed by shiftAutoId, which the insert writes explicitly rather
        /// than leaving to the database. It returns the item count, or 0 for a null or empty list.
        /// </summary>
        public int ShiftMaster_WritetoClient(List<ShiftMaster> oList)
        {
            int rowCount = 0;
            try
            {
                using (OleDbConnection objConnection = getOleDbConnection())
                {
                    objConnection.Open();
                    OleDbCommand objCommand = new OleDbCommand();

                    OleDbDataReader objDataReader;
                    using (OleDbTransaction transaction = objConnection.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (ShiftMaster item in oList)
                            {
                                objCommand.Parameters.Clear();
                                // The lookup key is shiftAutoId alone, not ShiftId or TenantID.
                                // Two items that share a ShiftId but carry different shiftAutoId
                                // values end up as two separate rows.
                                objCommand.CommandText = "SELECT TOP 1 * FROM ShiftMaster WHERE shiftAutoId = @shiftAutoId";
                                objCommand.Parameters.AddWithValue("@shiftAutoId", item.shiftAutoId);
                                objCommand.CommandType = CommandType.Text;
                                objCommand.Connection = objConnection;
                                objCommand.Transaction = transaction;

                                objDataReader = objCommand.ExecuteReader();
                                objCommand.Parameters.Clear();
                                if (objDataReader.HasRows == true)
                                {
                                    // Eleven SET values are added in placeholder order, followed
                                    // by shiftAutoId for the WHERE clause, for twelve parameters
                                    // in all. A new column needs its parameter added at the
                                    // matching position in both this branch and the insert.
                                    objCommand.CommandText = @"Update ShiftMaster SET TenantID=@TenantID,ShiftId=@ShiftId,ShiftName=@ShiftName,SubShiftID=@SubShiftID,SubShiftName=@SubShiftName,StartTime=@StartTime,EndTime=@EndTime,BufferTime=@BufferTime,Status=@Status,Sync_Type=@Sync_Type,IsOpenShift=@IsOpenShift WHERE shiftAutoId = @shiftAutoId";
                                    objCommand.Parameters.AddWithValue("@TenantID", item.TenantID);
                                    objCommand.Parameters.AddWithValue("@ShiftId", item.ShiftId);
                                    objCommand.Parameters.AddWithValue("@ShiftName", Convert.ToString(item.ShiftName));
                                    objCommand.Parameters.AddWithValue("@SubShiftID", item.SubShiftID);
                                    objCommand.Parameters.AddWithValue("@SubShiftName", Convert.ToString(item.SubShiftName));

                                    // StartTime and EndTime are nullable and are sent as
                                    // DBNull.Value when empty. BufferTime, Status and IsOpenShift
                                    // are passed exactly as the item holds them.
                                    if (!item.StartTime.HasValue) objCommand.Parameters.AddWithValue("@StartTime", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@StartTime", item.StartTime);

                                    if (!item.EndTime.HasValue) objCommand.Parameters.AddWithValue("@EndTime", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@EndTime", item.EndTime);

                                    objCommand.Parameters.AddWithValue("@BufferTime", item.BufferTime);
                                    objCommand.Parameters.AddWithValue("@Status", item.Status);
                                    objCommand.Parameters.AddWithValue("@Sync_Type", item.Sync_Type);
                                    objCommand.Parameters.AddWithValue("@IsOpenShift", item.IsOpenShift);
                                    objCommand.Parameters.AddWithValue("@shiftAutoId", item.shiftAutoId);
                                }
                                else
                                {
                                    // The insert lists shiftAutoId first, so its parameter leads
                                    // here, followed by the same eleven values in the same order
                                    // as the update.
                                    objCommand.CommandText = @"insert into ShiftMaster(shiftAutoId,TenantID,ShiftId,ShiftName,SubShiftID,SubShiftName,StartTime,EndTime,BufferTime,Status,Sync_Type,IsOpenShift) values(@shiftAutoId,@TenantID,@ShiftId,@ShiftName,@SubShiftID,@SubShiftName,@StartTime,@EndTime,@BufferTime,@Status,@Sync_Type,@IsOpenShift)";
                                    objCommand.Parameters.AddWithValue("@shiftAutoId", item.shiftAutoId);
                                    objCommand.Parameters.AddWithValue("@TenantID", item.TenantID);
                                    objCommand.Parameters.AddWithValue("@ShiftId", item.ShiftId);
                                    objCommand.Parameters.AddWithValue("@ShiftName", Convert.ToString(item.ShiftName));
                                    objCommand.Parameters.AddWithValue("@SubShiftID", item.SubShiftID);
                                    objCommand.Parameters.AddWithValue("@SubShiftName", Convert.ToString(item.SubShiftName));

                                    if (!item.StartTime.HasValue) objCommand.Parameters.AddWithValue("@StartTime", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@StartTime", item.StartTime);

                                    if (!item.EndTime.HasValue) objCommand.Parameters.AddWithValue("@EndTime", System.DBNull.Value);
                                    else objCommand.Parameters.AddWithValue("@EndTime", item.EndTime);

                                    objCommand.Parameters.AddWithValue("@BufferTime", item.BufferTime);
                                    objCommand.Parameters.AddWithValue("@Status", item.Status);
                                    objCommand.Parameters.AddWithValue("@Sync_Type", item.Sync_Type);
                                    objCommand.Parameters.AddWithValue("@IsOpenShift", item.IsOpenShift);
                                }
                                // The reader is closed only after the write parameters are built;
                                // the write is not executed until this point.
                                objDataReader.Close();

                                objCommand.CommandType = CommandType.Text;
                                objCommand.Connection = objConnection;
                                objCommand.ExecuteNonQuery();
                                rowCount = rowCount + 1;
                            }
                        }
                        // All shift rows become visible together here; an exception on any earlier
                        // item skips this commit.
                        transaction.Commit();
                    }
                    if (objConnection != null)
                    {
                        objConnection.Close();
                        objConnection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on any shift discards the whole batch, because the transaction was
                // never committed.
                throw ex;
            }
            return rowCount;
        }
    } 
}
