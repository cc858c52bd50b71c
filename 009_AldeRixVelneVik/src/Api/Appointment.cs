using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.Api
{
    /// <summary>
    /// Data access for the mobile API's appointment calls; each method runs its stored procedure.
    /// </summary>
    public class Appointment : DataProvider
    {
        private const string S_PROC_GETAPPOINTMENT = "Api_GetAppointment";

        public static DataTable GetAppointment(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETAPPOINTMENT, param).Tables[0];
        }
    }
}
