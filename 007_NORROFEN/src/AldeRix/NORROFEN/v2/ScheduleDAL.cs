/*
 * Reads schedule lists through two stored procedures, each call on its own DataProvider connection
 * that the using block disposes afterwards. Both methods are instance members and return the whole
 * DataSet, so callers choose which result tables to read.
 */
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using CylaRio;

namespace AldeRix.NORROFEN.v2
{
    public class ScheduleDAL
    {

        private static string s_proc_getschedulesList = "demo_apiproc_schedules_getscheduleslist";
       
        private static string s_proc_getschedulesListByMemberid = "demo_apiproc_getschedulelistbymemberid";

        
        /// <summary>
        /// Returns every result set the procedure produced; the empty DataSet made first is never
        /// returned on failure, since the catch rethrows.
        /// </summary>
        public System.Data.DataSet GetScheduleList(MySqlParameter[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                using (MySqlConnection sqlCon = DataProvider.GetConnection())
                {
                    ds = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(sqlCon, s_proc_getschedulesList, param);
                }
            }
            catch (Exception ex)
            {


                throw ex;
            }
            return ds;



        }
        /// <summary>
        /// Follows the same pattern with a different procedure; the param array must match the
        /// parameters that procedure expects.
        /// </summary>
        public System.Data.DataSet GetScheduleListByMemberId(MySqlParameter[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                using (MySqlConnection sqlCon = DataProvider.GetConnection())
                {
                    ds = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(sqlCon, s_proc_getschedulesListByMemberid, param);
                }
            }
            catch (Exception ex)
            {
                
                
                throw ex;
            }
            return ds;

        }
    }
}
