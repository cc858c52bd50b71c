using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Product types and their groups. A table of rows goes to its procedure as a JSON row array (p_jsondata).
    /// </summary>
    public partial class ProductTypemasterDAL : DataProvider
    {
        private const string S_PROC_PRODUCTTYPENAME_VERIFYDUPLICATE = "ProductTypeName_VerifyDuplicate";
        private const string S_PROC_PRODUCTTYPEMASTER_SAVE = "ProductTypeMaster_Save";
        private const string S_PROC_PRODUCTTYPEMASTER_TENANTLIST = "ProductTypeMaster_TenantList";
        private const string S_PROC_PRODUCTTYPEMASTER_GETALL = "ProductTypeMaster_GetAll";
        private const string S_PROC_PRODUCTTYPEMASTER_UPDATE = "ProductTypeMaster_Update";
        private const string S_PROC_PRODUCTTYPEGROUP_VERIFYDUPLICATEANDSAVE = "ProductTypeGroup_VerifyDuplicateAndSave";

        public static DataTable VerifyDuplicateProductTypenameDAL(DataTable dt)
        {
            // Json.NET writes the table as an array of row objects keyed by column name. For
            // example, a Name column with one row Yoga becomes [{"Name":"Yoga"}], and an empty
            // table becomes [].
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PRODUCTTYPENAME_VERIFYDUPLICATE, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt))).Tables[0];
        }

        public static DataSet SaveProductTyeMasterDAL(DataTable dt, MySqlTransaction tran)
        {
            // Runs on the caller's transaction, so the save commits or rolls back with whatever
            // else the caller runs on it. Nothing is kept until the caller commits.
            return SqlHelper.ExecuteDataset(tran, S_PROC_PRODUCTTYPEMASTER_SAVE, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }

        public static DataTable GettenantlistDAL(MySqlParameter[] param)
        {
            // Only the first result set is used. Tables[0] throws when the procedure yields none.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PRODUCTTYPEMASTER_TENANTLIST, param).Tables[0];
        }

        public static DataSet GetProducttypelistDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PRODUCTTYPEMASTER_GETALL, param);
        }

        public static DataSet UpdateProductTyeMasterDAL(DataTable dt, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_PRODUCTTYPEMASTER_UPDATE, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }

        public static DataSet VerifyDuplicateGroupnameandsaveDAL(DataTable dt, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_PRODUCTTYPEGROUP_VERIFYDUPLICATEANDSAVE, new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)));
        }
    }
}
