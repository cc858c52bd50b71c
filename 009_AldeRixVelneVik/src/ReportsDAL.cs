using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The report queue: a report asked for now or on a schedule is saved with its parameters as XML.
    /// </summary>
    public partial class ReportsDAL : DataProvider
    {
        private const string S_PROC_SAVE_EMAILQUEUE = "Save_EmailQueue";

        /// <summary>
        /// Saves the queue row and returns what the procedure selects (the saved request).
        /// </summary>
        public static DataSet Save_EmailQueue(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SAVE_EMAILQUEUE, param);
        }
    }
}
