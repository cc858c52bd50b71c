/*
 * Loads active global variables as a table and reassigns a customer's owner, each through one
 * stored procedure on a connection from DataProvider that is disposed after the call.
 */
using CylaRio;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Data.SqlClient;
using NORROFEN;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
   public class GlobalSettingsDAL
    {
       private const string S_GYM_GLOBALVARIABLES_GETALLACTIVE = "gym_GlobalVariables_GetAllActive";
               private const string S_Proc_ChangeCustomerOwner = "Proc_ChangeCustomerOwner";

        public static DataTable gym_globalVariables_GetAllActive(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_GYM_GLOBALVARIABLES_GETALLACTIVE, param).Tables[0];
            }
        }

        // Redirect to module Page instead of Home Page For Assign Member
        public static Int32 ChangeCustomerOwnerNORROFEN(Int32 userid, Int32 HostUserid, Int32 memberid, string date)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                // The four values go in positionally as userid, HostUserid, memberid and date. The
                // result is the affected-row count that ExecuteNonQuery reports, and date is
                // passed as text in whatever format the caller gives.
                return SqlHelper.ExecuteNonQuery(conn, S_Proc_ChangeCustomerOwner, userid, HostUserid, memberid, date);                
            }
        }
    }
}
