/*
 * Builds MySQL connections and transactions from appSettings keys. Writes always use the primary
 * string, while reads use the replica string only when the replication flag is on. GetTransaction
 * returns a transaction on a connection it has already opened.
 */
using System;
using MySql.Data.MySqlClient;
using System.Configuration;



namespace AccessControl_V2_Service.DataAccessLayer
{
    public class DataProvider
    {
        public static string GetConnectionstring()
        {
            return ConfigurationManager.AppSettings["ConnectionInfo"];
        }
        public static string GetConnectionstring_Read()
        {
            return ConfigurationManager.AppSettings["readreplica_connectioninfo"];
        }

        /// <summary>
        /// Only the text "true", in any casing, turns replication on. A missing key, "yes" or "1"
        /// all give false.
        /// </summary>
        public static bool IsReplicationEnabled
        {
            get { return string.Equals("true", Convert.ToString(ConfigurationManager.AppSettings["isreplicationenabled"]), StringComparison.InvariantCultureIgnoreCase); }
        }

        /// <summary>
        /// Returns an unopened connection, so the caller must open and dispose it.
        /// </summary>
        public static MySqlConnection GetConnection()
        {
            return new MySqlConnection(GetConnectionstring());
        }

        public static MySqlConnection GetConnection_Read()
        {
            if (IsReplicationEnabled)
            {
                return new MySqlConnection(GetConnectionstring_Read());
            }
            else
            {
                return new MySqlConnection(GetConnectionstring());
            }
        }

        /// <summary>
        /// GetTransaction Does the actual work of returning SQLTransaction and it can be passed as param to direct Database call methods
        /// </summary>
        public static MySqlTransaction GetTransaction()
        {
            var connobj = GetConnection();
            connobj.Open();
            // A missing key reads as false. Any text other than true or false makes
            // Convert.ToBoolean throw, and by then the connection is already open.
            if (Convert.ToBoolean(ConfigurationManager.AppSettings["GCKeepAlive"]))
            {
                GC.KeepAlive(connobj);
            }
            return connobj.BeginTransaction();
        }
    }
}
