using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System.Data;

namespace NORROFEN
{
    /// <summary>
    /// The form questions and uploaded forms FormsProjBLL reads and writes.
    /// </summary>
    public partial class FormsProj
    {
        private const string S_PROC_FORMSQUSETION_GETALL = "FormsQusetion_GetAll";
        private const string S_PROC_FORMSQUSETION_CLONE_GETALL = "FormsQusetion_Clone_GetAll";
        private const string S_PROC_FORMSUPLOAD_INSERT = "FormsUpload_Insert";
        private const string S_PROC_FORMS_UPLOADFORM_GET = "Forms_UploadForm_get";

        /// <summary>
        /// The survey's questions, sections and responses, one result set per table.
        /// </summary>
        public static DataSet FormsQusetion_GetAll(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_FORMSQUSETION_GETALL, param);
            }
        }

        /// <summary>
        /// As FormsQusetion_GetAll, with the member's own answers of the filled form (GUID).
        /// </summary>
        public static DataSet FormsQusetion_Clone_GetAll(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_FORMSQUSETION_CLONE_GETALL, param);
            }
        }

        /// <summary>
        /// The uploaded forms go to the procedure as a JSON row array (p_jsondata); returns the rows stored.
        /// </summary>
        public static int FormsUpload_Insert(DataTable dt)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteNonQuery(conn, S_PROC_FORMSUPLOAD_INSERT, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
            }
        }

        public static DataTable Forms_UploadForm_get(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_FORMS_UPLOADFORM_GET, param).Tables[0];
            }
        }
    }
}
