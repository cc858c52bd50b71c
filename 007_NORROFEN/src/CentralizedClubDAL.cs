/*
 * Reads which clubs a user can access and looks up clubs per tenant, and changes user club access,
 * through stored procedures. The read methods each open and dispose a connection built from
 * DataProvider's connection string and return the first result table. The delete and insert for
 * user club access run on a transaction the caller supplies, so both changes commit or roll back
 * together when made on one transaction. No method catches exceptions.
 */
using System.Data;
using Microsoft.ApplicationBlocks.Data;

using MySql.Data.MySqlClient;
namespace NORROFEN
{
    public class CentralizedClubDAL
    {
        /// <summary>
        /// Each constant names the stored procedure that one method runs; the strings are sent as
        /// written.
        /// </summary>
        private const string S_PROC_USERCLUBACCESS = "proc_UserClubAccess";
        private const string S_proc_getclubbytenant = "proc_getclubbytenant";
        private const string S_PROC_GETUSERACCESSTOCLUB = "proc_getuseraccesstoclub";
        private const string S_PROC_BILLING_CLUBACCESS = "Proc_Billing_ClubAccess";
        private const string S_PROC_CENTUSERCLUBACCESS_DELETE = "proc_centUserclubaccess_Delete";
        private const string S_PROC_CENTUSERCLUBACCESS_INSERT = "proc_CentuserClubAccess_insert";
        private const string S_PROC_CENTCLUBINFO_GETBYTENANT = "proc_centClubInfo_GetByTenant";
        private const string S_PROC_GETCLUBNAME = "Proc_GetCLubName";

        /// <summary>
        /// Only Tables[0] is returned; if the procedure returns no result set, the indexer throws
        /// to the caller.
        /// </summary>
        public static DataTable GetUserClubAccess(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, S_PROC_USERCLUBACCESS, param).Tables[0];
            }
        }

        public static DataTable Get_ClubbyTenant(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, S_proc_getclubbytenant, param).Tables[0];
            }
        }


        public static DataTable Get_Useraccesstoclub(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, S_PROC_GETUSERACCESSTOCLUB, param).Tables[0];
            }
        }

        public static DataTable Get_Billing_ClubAccess(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, S_PROC_BILLING_CLUBACCESS, param).Tables[0];
            }
        }

        /// <summary>
        /// delete userclubaccess
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int CentUserclubaccess_Delete(MySqlTransaction tran,MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_CENTUSERCLUBACCESS_DELETE, param);
        }

        /// <summary>
        /// Insert userclubaccess
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int CentuserClubAccess_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_CENTUSERCLUBACCESS_INSERT, param);

        }

        /// <summary>
        /// Get club info of the center
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static DataTable centClubInfo_GetByTenant(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, S_PROC_CENTCLUBINFO_GETBYTENANT, param).Tables[0];
            }
        }
        /// <summary>
        /// Passes strClub itself, not a MySqlParameter array, as the value list after the procedure
        /// name, then returns the first result table.
        /// </summary>
        public static DataTable Get_ClubNameById(string strClub)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, S_PROC_GETCLUBNAME, strClub).Tables[0];
            }
        }

        private const string GETSTATUSFORSMSEMAILGROUP_SP = "GetStuausForSMSEmailGroup_Sp";
        /// <summary>
        /// Uses the same read pattern as the other lookups: a new connection, the first result
        /// table, and the connection disposed on return.
        /// </summary>
        public static DataTable GetStatusforEmailGroup(MySqlParameter[] param)
        {
            using (MySqlConnection sqlCon = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(sqlCon, GETSTATUSFORSMSEMAILGROUP_SP, param).Tables[0];
            }
        }
    }
}
