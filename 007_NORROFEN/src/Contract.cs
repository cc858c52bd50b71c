using Microsoft.ApplicationBlocks.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class Contract
    {
        private const string S_PROC_GETCONTRACTMASTER = "proc_GetContractMaster";

        // Showing Renewal Charge on Details for Corporate Membership page for India Timezone
        public static MySqlDataReader GetContractMaster(MySqlParameter[] param)
        {
            // Builds the reader from the connection string, so the connection stays open until the
            // caller closes the returned reader.
            return SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_GETCONTRACTMASTER, param);
        }
    }
}
