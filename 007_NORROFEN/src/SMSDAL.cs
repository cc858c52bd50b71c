/*
 * Fetches every live SMS template row through one stored procedure and returns its first result
 * table.
 */
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using CylaRio;

namespace NORROFEN
{
    public class SMSDAL
    {
        #region Constants
        private const string S_PROC_TEMPLATEFORLIVESMS_GETALL = "proc_TemplateForLiveSMS_GetAll";
        #endregion


        
        public static DataTable TemplateForLiveSms_getall(MySqlParameter[] param)
        {

            // Takes a ready connection from DataProvider rather than a connection string, and
            // disposes it when the read ends.
            using (MySqlConnection myConnection = DataProvider.GetConnection())
            {
                // A call with no result set leaves no first table, and the indexer throws.
                return SqlHelper.ExecuteDataset(myConnection, S_PROC_TEMPLATEFORLIVESMS_GETALL, param).Tables[0];
            }
        }        
    }
}
