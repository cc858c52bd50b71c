/*
 * Runs four stored procedures for member balance bills, workflow request log mapping and bank file
 * settings. Three methods dispose their connection through a using block. Get_PG_details_contract
 * instead returns an open MySqlDataReader, so its connection stays open while the caller reads.
 */
using MySql.Data.MySqlClient;
using System.Data;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
    public class WebTransactionDAL : clsDataProvider
    {
        private const string S_PROC_GETMEMBERBALANCEBILLS = "PROC_GetMemberBalanceBills";
        private const string S_PROC_MAPWORKFLOWREQUESTLOGID_SMS = "PROC_MapWorkflowRequestLogID_SMS";
        private const string S_PROC_MAPWORKFLOWREQUESTLOGID_EMAIL = "PROC_MapWorkflowRequestLogID_Email";
        private const string S_PROC_GETBANKFILESETTINGDETAILS = "Proc_GetBankfilesettingdetails";

        /// <summary>
        /// Only the first result table is kept; the connection is disposed once the fill completes.
        /// </summary>
        public static DataTable GetMemberBalanceBills(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_GETMEMBERBALANCEBILLS, param).Tables[0];
            }
        }


        /// <summary>
        /// Returns the count reported by ExecuteNonQuery rather than a value the procedure selects;
        /// the email variant below works the same way.
        /// </summary>
        public static int MapWorkflowRequestLogID_SMS(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteNonQuery(conn, S_PROC_MAPWORKFLOWREQUESTLOGID_SMS, param);
            }
        }

        public static int MapWorkflowRequestLogID_Mail(MySqlParameter[] param)
        {
            using (MySqlConnection conn = GetConnection())
            {
                return SqlHelper.ExecuteNonQuery(conn, S_PROC_MAPWORKFLOWREQUESTLOGID_EMAIL, param);
            }
        }

        /// <summary>
        /// Builds the named parameters p_CompanyID and p_TenantID itself, so the procedure's
        /// parameter names must match these strings. The reader comes back unread, and the caller
        /// iterates and disposes it.
        /// </summary>
        public static MySqlDataReader Get_PG_details_contract(int Companyid, int tenantid)
        {
            MySqlParameter[] param = new MySqlParameter[] { new MySqlParameter("p_CompanyID", Companyid), new MySqlParameter("p_TenantID", tenantid) };
            MySqlConnection conn = GetConnection();
            {
                return SqlHelper.ExecuteReader(conn, CommandType.StoredProcedure, S_PROC_GETBANKFILESETTINGDETAILS, param);
            }
        }


    }
}
