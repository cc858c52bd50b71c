using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using CylaRio;

namespace NORROFEN
{
    //This is a database access component used for interacting with the CALTAVIA database.

    /// <summary>
    /// This is a database access component used for interacting with the CALTAVIA database.
    /// </summary>
    public class clsDataProvider
    {
        /// <summary>
        /// Shared by every caller on the same thread; GetOleDbConnection and CloseOleDbConnection are
        /// the only members shown that set it.
        /// </summary>
        [ThreadStatic]
        public static OleDbConnection oledbConn;
        /// <summary>
        /// This method will get the database connection string as set in the application config file.  
        /// </summary>
        /// <returns>A connection string for the database.</returns>		
        public static string GetConnectionString()
        {
            // Reads the "ConnectionInfo" key; every write-side connection in this class is built
            // from it.
            return Helper.GetAppConfigValue_bykey("ConnectionInfo");
        }

        public static MySqlConnection GetConnection()
        {
            // The connection is returned unopened; the caller opens and disposes it.
            return new MySqlConnection(GetConnectionString());
        }

        public static string GetConnectionString_Read()
        {
             // Reads the separate "ConnectionInfo_Read" key, so reads can point at a different
             // server than writes.
             return Helper.GetAppConfigValue_bykey("ConnectionInfo_Read");
        }

        public static MySqlConnection GetConnection_Read()// Migrating From SQL to Aurora
        {
            return new MySqlConnection(GetConnectionString_Read());
        }

        public static MySqlTransaction GetTransaction()
        {
            MySqlConnection conn = GetConnection();
            // The connection has to be open before BeginTransaction is called. It is never closed
            // here, so it lives until the caller commits or rolls back and then disposes it
            // through the transaction's Connection.
            conn.Open();

            //why GC.KeepAlive used here, although its not recommended
            //this is to avoid explicit open close of SQL connection, which can degrade the performance
            if (Convert.ToBoolean(Helper.GetAppConfigValue_bykey("GCKeepAlive")))
            {
                // GC.KeepAlive only keeps conn reachable up to this call. The returned transaction
                // still holds the connection either way.
                GC.KeepAlive(conn);
            }

            // The caller owns both the transaction and its connection.
            return conn.BeginTransaction();
        }

        public static MySqlConnection GetReadReplicaConnection_or_Connection()// Read Replica of DB for Load Balancing less usage of intermediate servers - XML Files
        {
            try
            {
                // If the flag is missing or is not "true"/"false", Convert.ToBoolean throws and
                // the catch falls back to the primary connection.
                if (Convert.ToBoolean(Helper.GetAppConfigValue_bykey("isReadReplicaConnection")))//added for read replica implementation
                {
                    return new MySqlConnection(Helper.GetAppConfigValue_bykey("readreplica_connectioninfo"));
                }

                else
                {
                    return new MySqlConnection(GetConnectionString());

                }
            }
            catch (Exception e)
            {
                // Any failure while reading the config gives the primary database, so a bad
                // replica setting never stops a read.
                return new MySqlConnection(GetConnectionString());
            }
        }

        public static MySqlConnection GetReadReplicaConnection_or_Connection_menu()
        {
            try
            {
                // Same fallback as above, but driven by its own flag, so menus can be moved to the
                // replica on their own.
                if (Convert.ToBoolean(Helper.GetAppConfigValue_bykey("isReadReplicaConnection_menu")))//added for read replica implementation
                {

                    return new MySqlConnection(Helper.GetAppConfigValue_bykey("readreplica_connectioninfo"));
                }
                else
                {
                    return new MySqlConnection(GetConnectionString());

                }
            }
            catch (Exception e)
            {
                return new MySqlConnection(GetConnectionString());
            }
        }

        public static MySqlConnection GetReadReplicaConnection_othermodules()
        {
            try
            {
                // Own flag for the other modules; the replica string and the fallback are shared
                // with the two methods above.
                if (Convert.ToBoolean(Helper.GetAppConfigValue_bykey("isReadReplicaConnection_othermodules")))//added for read replica implementation
                {

                    return new MySqlConnection(Helper.GetAppConfigValue_bykey("readreplica_connectioninfo"));
                }
                else
                {
                    return new MySqlConnection(GetConnectionString());

                }
            }
            catch (Exception e)
            {
                return new MySqlConnection(GetConnectionString());
            }
        }

        /// <summary>
        ///     This is one of the Connection string that was passed from the Export.aspx
        /// </summary>
        /// <remarks></remarks>
        public static string GetOleDbConnectionString(string FileName, ref string strLocation)
        {
            string strExcelFileName = string.Empty;
            // FileName is ignored; only strLocation becomes the Data Source. The Jet 4.0 provider
            // with Excel 8.0 opens .xls sheets, and HDR=Yes treats the first row as column names.
            strExcelFileName = "Provider=Microsoft.Jet.OLEDB.4.0;charset=UTF8MB4; Data Source=" + strLocation + "; Extended Properties=\"Excel 8.0;HDR=Yes\";";
            return strExcelFileName;
        }

        // This function is used for Testing whether connection object already exists or not.
        public static OleDbConnection GetOleDbConnection(string OleDbConnStr)
        {
            // Returns the shared connection if it is open, otherwise builds and opens a new one.
            // The connection string of an already open connection is never replaced, so a
            // different file passed while one is open is ignored.
            if (oledbConn == null)
            {
                oledbConn = new OleDbConnection();
                oledbConn.ConnectionString = OleDbConnStr;
                oledbConn.Open();
                return oledbConn;
            }
            else if (oledbConn.State == ConnectionState.Closed)
            {
                // A closed connection is replaced rather than reopened, using the string passed on
                // this call.
                oledbConn = new OleDbConnection();
                oledbConn.ConnectionString = OleDbConnStr;
                oledbConn.Open();
                return oledbConn;
            }
            else
                return oledbConn;
        }

        public static void CloseOleDbConnection()
        {
            // Null is reset afterwards, so the next GetOleDbConnection call opens a fresh
            // connection. Calling this twice is harmless.
            if (oledbConn != null)
            {
                oledbConn.Close();
                oledbConn.Dispose();
                oledbConn = null;
            }
        }

    }
}
