/*
 * Reads tenant and center data through eight stored procedures, one per static method. The class
 * derives from clsDataProvider, so the unqualified GetConnection calls come from that base class.
 * Every method opens a connection in a using block, runs its procedure with the caller's
 * parameters, and disposes the connection once the data is loaded. Six methods return only the
 * first result table; the two API methods return the whole DataSet so callers can read several
 * result sets.
 */
using MySql.Data.MySqlClient;
using System.Data;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
   public class TenantDAL : clsDataProvider
    {
        #region Constant Stored Procedures

        /// <summary>
        /// Each name must match its database routine exactly. The two API names below are used only
        /// by the methods in the Api procedures region.
        /// </summary>
        const string S_gym_Tenant_GetAll = "gym_Tenant_GetAll";
        const string S_PROC_GETTENANT_BYID = "proc_GetTenant_ById";
        const string S_PROC_GET_ALLCENTER_USERID = "proc_get_allCenters_byUserid";
        const string S_PROC_GetTenantIsoCode = "GetTenantIsoCode";
        const string S_PROC_GETALLTENANT_BYCOMPANYID = "proc_getalltenant_bycompanyid";
        const string S_PROC_GETALLTENANT_BYTenantID = "proc_getalltenant_bytenantid";

        //Api procedures
        const string S_PROC_API_GetCenterById = "demo_apiproc_getcenterbyid";
        const string S_PROC_API_GetCenters = "demo_apiproc_getcenterslist";

        #endregion

        /// <summary>
        /// A result set with no rows still yields an empty table rather than none, so callers check
        /// Rows.Count before reading Rows[0].
        /// </summary>
        public static DataTable gym_TenantGetAll(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_gym_Tenant_GetAll, param)
                                .Tables[0];

            }
        }

        /// <summary>
        /// Returns only the first table; any further result sets the procedure selects are dropped.
        /// </summary>
        public static DataTable GetTenantById(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_GETTENANT_BYID, param)
                                .Tables[0];

            }
        }

        public static DataTable GetCenterByUserId(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_GET_ALLCENTER_USERID, param)
                                .Tables[0];

            }
        }

        public static DataTable GetTenantIsoCode(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_GetTenantIsoCode, param)
                                .Tables[0];

            }
        }

        /// <summary>
        /// Differs from getALLTenant_tenantid only in the procedure it runs; the caller's
        /// parameters must match that procedure's parameter list.
        /// </summary>
        public static DataTable getALLTenant(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_GETALLTENANT_BYCOMPANYID, param)
                                .Tables[0];

            }
        }


        public static DataTable getALLTenant_tenantid(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_GETALLTENANT_BYTenantID, param)
                                .Tables[0];

            }
        }



        #region Api procedures

        /// <summary>
        /// Returns the whole DataSet, so each result set the procedure selects arrives as its own
        /// table in order: Tables[0], Tables[1] and so on.
        /// </summary>
        public static DataSet GetCenterById(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_API_GetCenterById, param);

            }
        }


        /// <summary>
        /// Same shape as GetCenterById; the caller indexes the tables it needs and checks
        /// Tables.Count first.
        /// </summary>
        public static DataSet GetCentersList(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_API_GetCenters, param);

            }
        }

        #endregion
    }

}
