/*
 * Reads transfer history rows for a common id through one stored procedure and returns a live data
 * reader.
 */
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class TransferDAL
    {
        #region Constants

        private const string S_GYM_TRANSFERHISTORY_BYCOMMONID = "gym_TransferHistory_ByCommonId";
        #endregion

        #region Public Function

        public static MySqlDataReader Get_Transfer_Details_rdr(MySqlParameter[] param)
        {
            // The reader holds an open query on the database, so the caller should read it and
            // dispose it promptly.
            return SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_GYM_TRANSFERHISTORY_BYCOMMONID, param);
        }
               

        #endregion
    }
}
