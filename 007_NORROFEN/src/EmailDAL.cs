/*
 * Reads email templates and an SMS queue serial number through stored procedures, each call using
 * a connection from DataProvider.GetConnection. The table-returning methods hand back only the
 * first result table, so a procedure that returns no result set makes Tables[0] throw.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    public class EmailDAL
    {

        #region Constants Declaration
        private const string S_PROC_TEMPLATEFORLIVEEMAIL_GETALL = "proc_TemplateForLiveEmail_GetAll";
        private const string S_PROC_QUEUESMSLIST_MANDRILL_SRNO_GETBYJOBID = "proc_QueueSMSList_Mandrill_SrNo_GetByJobId";

        static string S_GetUneditableTemplate = "GetUneditableTemplate";
        static string S_Getnoneditabletemplate_sp = "Getnoneditabletemplate_sp";
        #endregion

        public static DataTable GetUneditableTemplate_NORROFEN(int templateid, int memberid)
        {
            // The two ints go to SqlHelper as plain values, so their order (template id, then
            // member id) must match the procedure's parameter order.
            return (SqlHelper.ExecuteDataset(DataProvider.GetConnection(), S_GetUneditableTemplate, templateid, memberid).Tables[0]);
        }
        public static DataTable Getnoneditabletemplate_DAL(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_Getnoneditabletemplate_sp, param).Tables[0];
            }
        }

        // For generic email template T5 integration
        public static DataTable TemplateForLiveEmail_getall(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_TEMPLATEFORLIVEEMAIL_GETALL, param).Tables[0];
            }
        }

        public static Int64 QueueSMSList_Mandrill_SrNo_GetByJobId(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                // ExecuteScalar returns the first column of the first row. A null result converts
                // to 0, while a DBNull value makes Convert.ToInt64 throw.
                return Convert.ToInt64(SqlHelper.ExecuteScalar(conn, S_PROC_QUEUESMSLIST_MANDRILL_SRNO_GETBYJOBID, param));
            }
        }
    }
}
