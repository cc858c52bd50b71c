/*
 * Wraps three survey and form stored procedures, each returning every result set as a DataSet from
 * a fresh connection that is disposed after the call. The class derives from DataProvider yet
 * calls DataProvider.GetConnection by name, and callers build the parameter arrays.
 */
using CylaRio;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System.Data;
using System.Data.SqlClient;



namespace NORROFEN
{
    public partial class FormsProj : DataProvider
    {
        private const string S_PROC_GETSURVEYNAME = "Proc_GetSurveyName";
        private const string S_PROC_CLIENTFORMFILTERDATA_GETALL = "proc_ClientFormFilterData_GetAll";//industry survey
        private const string GYM_SECTION_QUESTION_RESPONSE_PREVIEW_GET_MULTIPLE = "gym_SECTION_QUESTION_RESPONSE_Preview_get_multiple";//survey for corporate membership

        public static DataSet CLientFormsFilter(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                // Despite the method's name, the procedure run here is the one held in
                // S_PROC_GETSURVEYNAME.
                return SqlHelper.ExecuteDataset(conn, S_PROC_GETSURVEYNAME, param);
            }
        }


        public static DataSet ClientFormFilterData_GetAll(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_CLIENTFORMFILTERDATA_GETALL, param);
            }
        }
        public static DataSet FormsQuestionsPreview(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                // Returns all tables the procedure produces, so callers pick the preview result
                // set by index.
                return SqlHelper.ExecuteDataset(conn, GYM_SECTION_QUESTION_RESPONSE_PREVIEW_GET_MULTIPLE, param);
            }
        }
    }
}
