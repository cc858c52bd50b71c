/*
 * Loads user access settings by running one stored procedure on a connection from clsDataProvider,
 * and returns the first result table.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN.Settings
{
    public class UserAccessTemplateDAL
    {
        #region Store Procedure
        private const String USERSETTINGSFORTENANT = "userAccessTemplate_getUserSettings";

        #endregion
        public static DataTable GetUserSetting(MySqlParameter[] param)
        {
            // The using block disposes the connection after the fill; the DataTable lives in
            // memory, so it stays readable afterwards.
            using (MySqlConnection conn = clsDataProvider.GetReadReplicaConnection_or_Connection_menu())
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(conn, USERSETTINGSFORTENANT, param).Tables[0];
            }
        }
    }
}
