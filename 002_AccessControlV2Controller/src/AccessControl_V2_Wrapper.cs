/*
 * Reads and writes the sync-status table ac_syncstatus and sets the Sync_Type column, per EventId,
 * in four tables. The status table holds whether a sync is running, its start and end times, and
 * the IP of the host that started it. Get_SyncProgressData reads that status, and
 * Update_SyncProgressData writes it, stamping the local host address from GetHostIP. Each MarkSync
 * method writes one list to its own table inside a single transaction and returns how many items
 * it sent. Every method opens its own connection and closes it before returning, so no state is
 * shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Net;
using System.ServiceModel;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2_Controller
{
	public partial class AccessControl_V2_Wrapper
	{
		/// <summary>
		/// Returns the connection built by the shared helper; every method below opens it, uses it
		/// for one operation and disposes it.
		/// </summary>
		public System.Data.OleDb.OleDbConnection getOleDbConnection()
		{
			return Common.Common.getOleDbConnection();
		}

        /// <summary>
        /// Returns (in progress, start, end, initiating host) as trimmed strings, or null when the
        /// table has no rows or any step throws, because the empty catch discards the exception;
        /// callers must test for null.
        /// </summary>
        public Tuple<bool, string, string, string> Get_SyncProgressData()
        {
            Tuple<bool, string, string, string> Info = null;
            try
            {
                using (System.Data.OleDb.OleDbConnection dbConn = getOleDbConnection())
                {
                    dbConn.Open();
                    using (System.Data.OleDb.OleDbCommand cmd = dbConn.CreateCommand())
                    {
                        // The query has no WHERE clause, so every row of ac_syncstatus is read.
                        cmd.CommandText = "Select SyncInProgress,StartDateTime,EndDateTime,SyncInitBy From ac_syncstatus";
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Connection = dbConn;
                        System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader();
                        if (reader != null && reader.HasRows)
                        {
                            // Each row replaces Info, so if several rows exist the last one read
                            // is returned.
                            while (reader.Read())
                            {
                                // The date columns are passed through ToString, so a DBNull value
                                // becomes an empty string rather than an error.
                                Info = new Tuple<bool, string, string, string>
                                (
                                    FFConversion.AssignBool(reader["SyncInProgress"]),
                                    reader["StartDateTime"].ToString().Trim(),
                                    reader["EndDateTime"].ToString().Trim(),
                                    reader["SyncInitBy"].ToString().Trim()
                                );
                            }
                            reader.Close();
                        }

                        if (dbConn != null)
                        {
                            dbConn.Close();
                            dbConn.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return Info;
        }

        /// <summary>
        /// Resolves the local host name and returns the last address in its list; for a list of
        /// three addresses, index 2 is returned.
        /// </summary>
        public string GetHostIP()
        {
            IPAddress[] ip_list = Dns.GetHostByName(Dns.GetHostName()).AddressList;
            // An empty address list makes this index -1 and throws; inside Update_SyncProgressData
            // that exception is swallowed, so nothing is written.
            return ip_list[ip_list.Length - 1].ToString();
        }

        /// <summary>
        /// Writes the status to every row of ac_syncstatus, or inserts a first row when the table
        /// is empty; an empty string for a time means "do not set" in some branches and "clear" in
        /// others, as traced below.
        /// </summary>
        public void Update_SyncProgressData(bool syncStatus, string startDateTime,string endDateTime)
        {
            try
            {
                using (System.Data.OleDb.OleDbConnection dbConn = getOleDbConnection())
                {
                    dbConn.Open();

                    using (System.Data.OleDb.OleDbCommand cmd = dbConn.CreateCommand())
                    {
                        cmd.CommandText = "Select SyncInProgress From ac_syncstatus";
                        cmd.CommandType = System.Data.CommandType.Text;

                        // The reader only tells whether any row exists; it must be closed before
                        // the same connection can run the update or insert below.
                        System.Data.OleDb.OleDbDataReader reader = cmd.ExecuteReader();
                        cmd.Parameters.Clear();
                        bool recExists = reader.HasRows;
                        reader.Close();
                        if (recExists)
                        {
                            // Start given (a sync beginning): status, start time and initiating
                            // host are written, and EndDateTime keeps its old value.
                            if (startDateTime != string.Empty)
                            {
                                cmd.CommandText = "Update ac_syncstatus Set SyncInProgress=@SyncStatus,StartDateTime=@StartDateTime,SyncInitBy=@SyncInitBy";
                                cmd.Parameters.AddWithValue("@SyncStatus", syncStatus);
                                cmd.Parameters.AddWithValue("@StartDateTime", startDateTime);
                            
                                // startDateTime is non-empty in this branch, so this expression
                                // always yields GetHostIP().
                                cmd.Parameters.AddWithValue("@SyncInitBy", (startDateTime == string.Empty && endDateTime == string.Empty) ? string.Empty :
                                    ((startDateTime != string.Empty) ? GetHostIP() :string.Empty));
                            }
                            else if (startDateTime == string.Empty && endDateTime == string.Empty)
                            {
                                // Both times empty: only the in-progress flag changes, leaving
                                // times and host as they were.
                                cmd.CommandText = "Update ac_syncstatus Set SyncInProgress=@SyncStatus";
                                cmd.Parameters.AddWithValue("@SyncStatus", syncStatus);
                            }
                            else
                            {
                                // Start empty but end given (a sync finishing): for example,
                                // (false, "", endTime) writes false, clears StartDateTime, stores
                                // endTime, and sets SyncInitBy to empty, since the start is empty.
                                cmd.CommandText = "Update ac_syncstatus Set SyncInProgress=@SyncStatus,StartDateTime=@StartDateTime,EndDateTime=@EndDateTime,SyncInitBy=@SyncInitBy";
                                cmd.Parameters.AddWithValue("@SyncStatus", syncStatus);
                                // OleDb binds parameters by position, not by name, so AddWithValue
                                // calls must follow the order of the placeholders in CommandText.
                                cmd.Parameters.AddWithValue("@StartDateTime", startDateTime);
                                cmd.Parameters.AddWithValue("@EndDateTime", endDateTime);
                                cmd.Parameters.AddWithValue("@SyncInitBy", (startDateTime == string.Empty && endDateTime == string.Empty) ? string.Empty :
                                   ((startDateTime != string.Empty) ? GetHostIP() : string.Empty));
                            }
                            cmd.CommandType = System.Data.CommandType.Text;
                            cmd.Connection = dbConn;
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            // With no existing row, a row is inserted with the host IP whatever
                            // the times are; endDateTime is not stored in this case.
                            cmd.CommandText = "Insert Into ac_syncstatus(SyncInProgress,StartDateTime,SyncInitBy) Values(@SyncStatus,@StartDateTime,@SyncInitBy)";
                            cmd.Parameters.AddWithValue("@SyncStatus", syncStatus);
                            cmd.Parameters.AddWithValue("@StartDateTime", startDateTime);
                            cmd.Parameters.AddWithValue("@SyncInitBy", GetHostIP());
                            cmd.CommandType = System.Data.CommandType.Text;
                            cmd.Connection = dbConn;
                            cmd.ExecuteNonQuery();
                        }
                    }

                    if (dbConn != null)
                    {
                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets Ac_Users.Sync_Type for each item's EventId inside one transaction; the return value
        /// counts items sent, not rows matched, so an EventId with no row still adds one.
        /// </summary>
        public int Ac_Users_MarkSync_WritetoClient(List<AC_Users> oList)
        {
            int NoOfRecs = 0;
            try
            {
                using (System.Data.OleDb.OleDbConnection dbConn = getOleDbConnection())
                {
                    dbConn.Open();
                    // The command is created unbound; its Connection and Transaction are assigned
                    // on each loop pass before it runs.
                    System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction trans = dbConn.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (AC_Users collItem in oList)
                            {
                                cmd.Parameters.Clear();
                                cmd.CommandText = "Update Ac_Users Set Sync_Type=@Sync_Type WHERE EventId=@EventId";
                                cmd.Parameters.AddWithValue("@Sync_Type", collItem.Sync_Type);
                                cmd.Parameters.AddWithValue("@EventId", collItem.EventId);
                                cmd.CommandType = System.Data.CommandType.Text;
                                cmd.Connection = dbConn;
                                // OleDb rejects a command on a connection with a pending local
                                // transaction unless the command is enlisted in it, so this line
                                // is required.
                                cmd.Transaction = trans;
                                cmd.ExecuteNonQuery();
                                NoOfRecs += 1;
                            }
                        }
                        // A null list still reaches here and commits an empty transaction,
                        // returning 0.
                        trans.Commit();
                    }

                    if (dbConn != null)
                    {
                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // If any update fails, Commit is never reached and disposing the transaction rolls
                // back the earlier updates from this call, so returning 0 matches the table's
                // state.
                NoOfRecs = 0;
            }
            return NoOfRecs;
        }

        /// <summary>
        /// Same transactional per-EventId update as Ac_Users_MarkSync_WritetoClient, applied to the
        /// Schedule table, with the same counting and rollback rules.
        /// </summary>
        public int Schedule_MarkSync_WritetoClient(List<Schedule> oList)
        {
            int NoOfRecs = 0;
            try
            {
                using (System.Data.OleDb.OleDbConnection dbConn = getOleDbConnection())
                {
                    dbConn.Open();
                    System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction trans = dbConn.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (Schedule collItem in oList)
                            {
                                cmd.Parameters.Clear();
                                cmd.CommandText = "Update Schedule Set Sync_Type=@Sync_Type WHERE EventId=@EventId";
                                cmd.Parameters.AddWithValue("@Sync_Type", collItem.Sync_Type);
                                cmd.Parameters.AddWithValue("@EventId", collItem.EventId);
                                cmd.CommandType = System.Data.CommandType.Text;
                                cmd.Connection = dbConn;
                                cmd.Transaction = trans;
                                // The affected-row count from ExecuteNonQuery is ignored, so the
                                // count below rises even when no Schedule row matches.
                                cmd.ExecuteNonQuery();
                                NoOfRecs += 1;
                            }
                        }
                        trans.Commit();
                    }

                    if (dbConn != null)
                    {
                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                NoOfRecs = 0;
            }
            return NoOfRecs;
        }

        /// <summary>
        /// Same per-EventId Sync_Type update for the ScheduleXref_Members table, in one transaction
        /// that is rolled back on any failure.
        /// </summary>
        public int ScheduleXref_Members_MarkSync_WritetoClient(List<ScheduleXref_Members> oList)
        {
            int NoOfRecs = 0;
            try
            {
                using (System.Data.OleDb.OleDbConnection dbConn = getOleDbConnection())
                {
                    dbConn.Open();
                    System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction trans = dbConn.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (ScheduleXref_Members collItem in oList)
                            {
                                cmd.Parameters.Clear();
                                cmd.CommandText = "Update ScheduleXref_Members Set Sync_Type=@Sync_Type WHERE EventId=@EventId";
                                cmd.Parameters.AddWithValue("@Sync_Type", collItem.Sync_Type);
                                cmd.Parameters.AddWithValue("@EventId", collItem.EventId);
                                cmd.CommandType = System.Data.CommandType.Text;
                                cmd.Connection = dbConn;
                                // Enlisting each command in the open transaction is required here
                                // as well, or the first ExecuteNonQuery throws and the method
                                // returns 0.
                                cmd.Transaction = trans;
                                cmd.ExecuteNonQuery();
                                NoOfRecs += 1;
                            }
                        }
                        trans.Commit();
                    }

                    if (dbConn != null)
                    {
                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                NoOfRecs = 0;
            }
            return NoOfRecs;
        }

        /// <summary>
        /// Same per-EventId Sync_Type update for the ScheduleXref_Users table; it returns the
        /// number of list items processed, or 0 on any exception.
        /// </summary>
        public int ScheduleXref_Users_MarkSync_WritetoClient(List<ScheduleXref_Users> oList)
        {
            int NoOfRecs = 0;
            try
            {
                using (System.Data.OleDb.OleDbConnection dbConn = getOleDbConnection())
                {
                    dbConn.Open();
                    System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();

                    using (System.Data.OleDb.OleDbTransaction trans = dbConn.BeginTransaction())
                    {
                        if (oList != null)
                        {
                            foreach (ScheduleXref_Users collItem in oList)
                            {
                                cmd.Parameters.Clear();
                                cmd.CommandText = "Update ScheduleXref_Users Set Sync_Type=@Sync_Type WHERE EventId=@EventId";
                                cmd.Parameters.AddWithValue("@Sync_Type", collItem.Sync_Type);
                                cmd.Parameters.AddWithValue("@EventId", collItem.EventId);
                                cmd.CommandType = System.Data.CommandType.Text;
                                cmd.Connection = dbConn;
                                cmd.Transaction = trans;
                                cmd.ExecuteNonQuery();
                                NoOfRecs += 1;
                            }
                        }
                        // All updates for the list become visible together at this commit; an
                        // exception before it leaves the table unchanged.
                        trans.Commit();
                    }

                    if (dbConn != null)
                    {
                        dbConn.Close();
                        dbConn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                NoOfRecs = 0;
            }
            return NoOfRecs;
        }
	}
}
