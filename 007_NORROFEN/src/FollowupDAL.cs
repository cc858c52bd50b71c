/*
 * Searches member follow-ups, lists users by follow-up type, loads follow-up field settings for a
 * tenant and page, finds the previous auto-assigned member and inserts a follow-up comment, each
 * through one stored procedure. All but the insert get their connection from DataProvider. The
 * insert runs on a transaction the caller supplies, so commit and rollback stay with the caller.
 */
using System;
using System.Data;
using NORROFEN;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class FollowupDAL
    {
        private static string S_PROC_FOLLOWUPFIELDS_GETALL = "proc_followupfields_getall";
        private static string S_PROC_GETUSERSBYFOLLOWUPTYPE = "proc_GetUsersByFollowupType";
        private static string S_PROC_MEMBERFOLLOWUP_GETALL_SEARCH = "proc_memberfollowup_getall_search";
        private static string S_PROC_GetPreviousAutoAssigned_Followup = "proc_GetPreviousAutoAssigned_Followup"; // In hosted portal show auto assigned member

        #region Followup
        public static DataSet Member_Followup(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
                return SqlHelper.ExecuteDataset(conn, CommandType.StoredProcedure, S_PROC_MEMBERFOLLOWUP_GETALL_SEARCH, param);
        }
        #endregion

        #region Getting Users
        /*2755274 Change - Begin*/
        public static DataTable Users_GetAll_ByFollowupType(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                try
                {
                    return SqlHelper.ExecuteDataset(conn, S_PROC_GETUSERSBYFOLLOWUPTYPE, param).Tables[0];
                }
                catch (Exception ex)
                {
                    
                    throw ex;
                }
            }
        }
        /*2755274 Change - End*/
        #endregion

        #region Settings
        public static DataSet get_FollowupFields_GetAll(Int32 tenantId, string pagename)
        {
            // tenantId and pagename are passed as positional values, so they must stay in the
            // procedure's parameter order.
            return SqlHelper.ExecuteDataset(DataProvider.GetConnection(), S_PROC_FOLLOWUPFIELDS_GETALL, tenantId, pagename);
        }
        #endregion

        #region Followup/Sales Round Robin Assignment Trigger on by Form Submit

        // In hosted portal show auto assigned member
        public static Int32 FunGetAutoAssigneeID_Followup(MySqlParameter[] param)
        {
            int i = 0;
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {
                    // The scalar result is discarded, and the answer comes back through the fourth
                    // parameter instead.
                    SqlHelper.ExecuteScalar(conn, S_PROC_GetPreviousAutoAssigned_Followup, param);
                }

                // The caller must supply at least four parameters, and the fourth must be able to
                // receive an output value. If the procedure sets it to 42, this returns 42. A null
                // Value gives 0, and fewer than four parameters throws.
                i = Convert.ToInt32(param[3].Value);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return i;
        }

        #endregion

        // Show Followup Comment in Title on Hover of Followup Button
        private static string S_PROC_INSERT_GYM_FOLLOWUP_FORCOMMENTS = "proc_insert_gym_followup_forcomments_New";

        /// <summary>
        /// Runs within tran, so the insert becomes permanent only when the caller commits. The
        /// first column of the first row is returned as an int.
        /// </summary>
        public static Int32 gym_followup_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERT_GYM_FOLLOWUP_FORCOMMENTS, param));
        }

    }
}
