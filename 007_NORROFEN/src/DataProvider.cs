using System;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.Common;
using CylaRio;

namespace NORROFEN
{
    /// <summary>
    /// This is a database access component used for interacting with the CALTAVIA database.
    /// </summary>
    public class DataProvider
    {
        /// <summary>
        /// This method will get the database connection string as set in the application config file.  
        /// </summary>
        /// <returns>A connection string for the database.</returns>		
        public static string GetConnectionString()
        {
            
            // Same key as clsDataProvider.GetConnectionString, so both classes reach the same
            // database.
            return Helper.GetAppConfigValue_bykey("ConnectionInfo");
        }

        
        public static MySqlConnection GetConnection()
        {
            // Returned unopened; the caller opens and disposes it.
            MySqlConnection conn = new MySqlConnection(GetConnectionString());
            return conn;
        }

      

        public static string GetConnectionString_Read()
        {
            // Separate read key, as in clsDataProvider.
            return Helper.GetAppConfigValue_bykey("ConnectionInfo_Read");
        }


        public static MySqlConnection GetConnection_Read()// Migrating From SQL to Aurora
        {
            MySqlConnection conn = new MySqlConnection(GetConnectionString_Read());
            return conn;
        }

        public static MySqlTransaction GetTransaction()
        {
            MySqlConnection conn = GetConnection();
            // Opened and left open, as in clsDataProvider.GetTransaction. The connection is
            // released only when the caller disposes the transaction's Connection.
            conn.Open();

            //why GC.KeepAlive used here, although its not recommended
            //this is to avoid explicit open close of SQL connection, which can degrade the performance
            if (Convert.ToBoolean(Helper.GetAppConfigValue_bykey("GCKeepAlive")))
            {
                GC.KeepAlive(conn);
            }

            // The caller owns the transaction and its connection.
            return conn.BeginTransaction();
        }
    }
}
