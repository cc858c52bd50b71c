/*
 * Static helpers for the API layer. One checks a request's key directly against the tenant
 * configuration table, and the others pack their arguments into MySQL parameter arrays for
 * VelneVik.Api.Common, returning its table or integer result. No state is shared between calls,
 * and database errors are passed on to the caller.
 */
using AldeRix.CylaRio.Api;
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace AldeRix.QuavoLin.Api
{
    public class Common
    {
        /// <summary>
        /// Method to authenticate the request; its authentication key must be a tenant's enabled API key.
        /// </summary>
        /// <param name="objAuthentication"></param>
        /// <returns></returns>
        public static bool AuthenticateRequest(Authentication objAuthentication)
        {
            bool isValidUser = false;
            try
            {
                // The key is bound as a parameter, not spliced into the SQL, and a null
                // objAuthentication throws before any query runs. Any count above zero yields
                // true, including two rows sharing one key, while rows whose Status is not 1 are
                // not counted.
                isValidUser = Convert.ToInt32(SqlHelper.ExecuteScalar(VelneVik.DataProvider.GetConnectionString(), CommandType.Text,
                    "SELECT COUNT(*) FROM API_TenantConfiguration WHERE AuthenticationKey = @authenticationkey AND Status = 1",
                    new MySqlParameter("@authenticationkey", objAuthentication.authenticationkey))) > 0;
            }
            catch
            {
                // A bare throw passes database errors on with their original stack trace, so a
                // failed query is never returned as false.
                throw;
            }
            return isValidUser;
        }

        /// <summary>
        /// To Get the Admin details of Tenant.
        /// </summary>
        /// <param name="tenantid">tenantid</param>
        /// <returns></returns>
        public static DataTable TenantAdminDetails_Get(int tenantid)
        {
            // Starts empty so that callers get a table with no rows, not null, when the dataset
            // has no tables.
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] para = new MySqlParameter[1];
                para[0] = new MySqlParameter("@tenantid", tenantid);
                DataSet ds = VelneVik.Api.Common.TenantAdminDetails_Get(para);
                if (ds.Tables.Count > 0)
                {
                    // Only the first result table is returned, and any further tables in the
                    // dataset are dropped.
                    dt = ds.Tables[0];
                }
            }
            catch
            {
                throw;
            }
            return dt;
        }

        /// <summary>
        /// To Verify the TrackMode and update if changed.
        /// </summary>
        /// <param name="table_name">table_name</param>
        /// <param name="column_name">column_name</param>
        /// <param name="trackmode">trackmode</param>
        /// <param name="whereclause">whereclause</param>
        /// <returns></returns>
        public static int Trackmode_Update(string table_name, string column_name, string trackmode, string whereclause)
        {
            DataSet ds = new DataSet();
            int outputid = 0;
            try
            {
                // Table name, column name and where clause travel as parameter values, not SQL
                // text. How they are applied is up to VelneVik.Api.Common.Trackmode_Update, whose
                // integer result is returned unchanged.
                MySqlParameter[] para = new MySqlParameter[4];
                para[0] = new MySqlParameter("@table_name", table_name);
                para[1] = new MySqlParameter("@column_name", column_name);
                para[2] = new MySqlParameter("@trackmode", trackmode);
                para[3] = new MySqlParameter("@whereclause", whereclause);
                outputid = VelneVik.Api.Common.Trackmode_Update(para);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return outputid;
        }

        /// <summary>
        /// Records one API call's member, tenant and device details through
        /// VelneVik.Api.Common.ApiLog_Update and returns the integer it gives back.
        /// </summary>
        public static int Api_Log(long memberid, long tenantid, DateTime devicetimestamp, string devicetimezone, string trackmode, string appversion, string osversion, string device, string devicemodelno, string devicerawdetails)
        {
            DataSet ds = new DataSet();
            int outputid = 0;
            try
            {
                // Eleven slots hold ten arguments plus the server time at index 5, so the array
                // size must grow if a field is added.
                MySqlParameter[] para = new MySqlParameter[11];
                para[0] = new MySqlParameter("@memberid", memberid);
                para[1] = new MySqlParameter("@tenantid", tenantid);
                para[2] = new MySqlParameter("@devicetimestamp", devicetimestamp);
                para[3] = new MySqlParameter("@devicetimezone", devicetimezone);
                para[4] = new MySqlParameter("@trackmode", trackmode);
                // The server's local clock at call time is stored beside the device's own
                // timestamp and time zone, so the two can differ in one entry.
                para[5] = new MySqlParameter("@dateval", DateTime.Now);
                para[6] = new MySqlParameter("@appversion", appversion);
                para[7] = new MySqlParameter("@OSVersion", osversion);
                para[8] = new MySqlParameter("@Device", device);
                para[9] = new MySqlParameter("@Devicemodelno", devicemodelno);
                para[10] = new MySqlParameter("@DeviceRAWDetails", devicerawdetails);
                outputid = VelneVik.Api.Common.ApiLog_Update(para);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return outputid;
        }

    }
}
