/*
 * Builds the MySQL connections the data layer uses and keeps one Excel OLE DB connection per
 * thread. The primary and read connection strings come from settings looked up through Helper.
 * Three selector methods use a boolean setting to choose between a separately configured replica
 * connection string and the primary one, and fall back to the primary when the setting cannot be
 * read. These methods return unopened connections, except GetTransaction, which opens one and
 * starts a transaction on it. The OLE DB pair works as a lifecycle: GetOleDbConnection lazily
 * opens and caches a connection in a thread-static field, and CloseOleDbConnection disposes it and
 * clears the field so the next call opens a new one.
 */
using System;
using System.Data;
using System.Configuration;
using System.Net.Mail;
using System.Data.OleDb;
using System.Data.SqlClient;
using MySql.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class DataProvider
    {
        /// <summary>
        /// ThreadStatic gives every thread its own copy, starting as null, so two threads never
        /// share one Excel connection; a connection opened on one thread cannot be seen or closed
        /// by CloseOleDbConnection running on another.
        /// </summary>
        [ThreadStatic]
        public static OleDbConnection oledbConn;

        public static string GetConnectionString()
        {
            return Helper.GetAppConfigValue_bykey("ConnectionInfo");
        }
        /// <summary>
        /// Each call builds a new, unopened connection from the primary string; the caller opens it
        /// and owns its disposal.
        /// </summary>
        public static MySqlConnection GetConnection()
        {
            return new MySqlConnection(GetConnectionString());
        }
        public static string GetConnectionString_Read()
        {
            return Helper.GetAppConfigValue_bykey("ConnectionInfo_Read");
        }
        public static MySqlConnection GetConnection_Read()
        {
            return new MySqlConnection(GetConnectionString_Read());
        }

        /// <summary>
        /// A missing setting reads as null, which Convert.ToBoolean turns into false, so the
        /// primary string is used; a value such as "yes" that is not a boolean throws
        /// FormatException, and the catch turns that into the same primary fallback.
        /// </summary>
        public static MySqlConnection GetReadReplicaConnection_or_Connection()
        {
            try
            {
                if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["isReadReplicaConnection"]) == true)
                {
                    return new MySqlConnection(System.Configuration.ConfigurationManager.AppSettings["readreplica_connectioninfo"]);
                }
                else
                {
                    return new MySqlConnection(GetConnectionString());
                }
            }
            catch (Exception eee)
            {
                return new MySqlConnection(GetConnectionString());
            }
        }
        /// <summary>
        /// Opens a fresh primary connection and begins a transaction on it; the connection is then
        /// reachable only through the returned transaction's Connection property, so the code that
        /// commits or rolls back is also the code that must close it.
        /// </summary>
        public static MySqlTransaction GetTransaction()
        {
            MySqlConnection myConnection = GetConnection();
            myConnection.Open();

            if (Convert.ToBoolean(Helper.GetAppConfigValue_bykey("GCKeepAlive")) == true)
            {
                GC.KeepAlive(myConnection);
            }

            return myConnection.BeginTransaction();
        }
        public static MySqlConnection GetReadReplicaConnection_or_Connection_menu()
        {
            try
            {
                if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["isReadReplicaConnection_menu"]) == true)
                {
                    return new MySqlConnection(System.Configuration.ConfigurationManager.AppSettings["readreplica_connectioninfo"]);
                }
                else
                {
                    return new MySqlConnection(GetConnectionString());
                }
            }
            catch (Exception eee)
            {
                return new MySqlConnection(GetConnectionString());
            }
        }
        /// <summary>
        /// Makes the same choice as the two selectors above, but both the flag and the replica
        /// string are read through Helper rather than straight from AppSettings, and any exception,
        /// including one from those lookups, falls back to the primary string.
        /// </summary>
        public static MySqlConnection GetReadReplicaConnection_othermodules()
        {
            try
            {
                if (Convert.ToBoolean(Helper.GetAppConfigValue_bykey("isReadReplicaConnection_othermodules")) == true)
                {
                    return new MySqlConnection(Helper.GetAppConfigValue_bykey("readreplica_connectioninfo"));
                }
                else
                {
                    return new MySqlConnection(GetConnectionString());
                }
            }
            catch (Exception eee)
            {
                return new MySqlConnection(GetConnectionString());
            }
        }

        /// <summary>
        /// oleDb connection string for Excel 
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static string GetOleDbConnectionString(string FileName, ref string strLocation)
        {
            // Only strLocation reaches the string, as the workbook path; HDR=Yes tells the Jet
            // provider to treat each sheet's first row as column names.
            return "Provider=Microsoft.Jet.OLEDB.4.0;charset=UTF8MB4; Data Source=" + strLocation + "; Extended Properties=\"Excel 8.0;HDR=Yes\";";
        }
        /// <summary>
        /// Get a active OLE db Connection Object
        /// </summary>
        /// <param name="OleDbConnStr"></param>
        /// <returns>open OleDbConnection</returns>

        public static OleDbConnection GetOleDbConnection(string OleDbConnStr)
        {
            // Whenever the cached connection is in any state other than Closed, it is returned as
            // is and OleDbConnStr is ignored, so a later call on the same thread with another
            // workbook's string still gets the first workbook until CloseOleDbConnection runs.
            if (oledbConn == null)
            {
                oledbConn = new OleDbConnection();
                oledbConn.ConnectionString = OleDbConnStr;
                oledbConn.Open();
                return oledbConn;
            }
            else if (oledbConn.State == ConnectionState.Closed)
            {
                oledbConn = new OleDbConnection();
                oledbConn.ConnectionString = OleDbConnStr;
                oledbConn.Open();
                return oledbConn;
            }
            else
            {
                return oledbConn;
            }
        }
        /// <summary>
        /// Setting the field back to null is what lets the next GetOleDbConnection on this thread
        /// open a new connection; when nothing is cached this does nothing.
        /// </summary>
        public static void CloseOleDbConnection()
        {
            if (oledbConn != null)
            {
                oledbConn.Close();
                oledbConn.Dispose();
                oledbConn = null;
            }
        }
    }
}
