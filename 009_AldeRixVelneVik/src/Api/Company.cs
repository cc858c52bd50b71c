using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.Api
{
    /// <summary>
    /// Data access for the mobile API's company calls; each method runs its stored procedure.
    /// </summary>
    public class Company : DataProvider
    {
        private const string S_PROC_GETCOMPANYBYCOMPANYID = "Api_GetCompanyByCompanyId";
        private const string S_PROC_STOREFEEDBACKDETAILS = "Api_StoreFeedbackDetails";

        public static DataTable GetCompanyByCompanyId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETCOMPANYBYCOMPANYID, param).Tables[0];
        }

        public static int StoreFeedbackDetails(MySqlParameter[] param)
        {
            // The first column of the first row as an int: no row gives 0, a NULL value throws,
            // and a value beyond the int range throws OverflowException.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_STOREFEEDBACKDETAILS, param));
        }
    }
}
