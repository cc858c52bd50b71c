using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// Categories, category groups and regions; plain values go to the procedures by position.
    /// </summary>
    public partial class Categories : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_CATEGORY_INSERT = "Category_Insert";
        private const string S_PROC_CATEGORY_GETALL = "Category_GetAll";
        private const string S_PROC_CATEGORY_UPDATE = "Category_Update";
        private const string S_PROC_CATEGORY_GETACTIVE = "Category_GetActive";
        private const string S_PROC_CATEGORYGROUP_SAVE = "CategoryGroup_Save";
        private const string S_PROC_CATEGORYGROUP_GETALL = "CategoryGroup_GetAll";
        private const string S_PROC_CATEGORYGROUP_GETBYCOMPANY = "CategoryGroup_GetByCompany";
        private const string S_PROC_REGIONS_GETALL = "Regions_GetAll";

        /// <summary>
        /// Name then status, in the procedure's parameter order.
        /// </summary>
        public static void InsertCategory(string categoryName, bool categoryStatus)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_CATEGORY_INSERT, categoryName, categoryStatus);
        }

        public static DataTable GetAllCategories()
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_CATEGORY_GETALL).Tables[0];
        }

        public static void UpdateCategory(int categoryID, string categoryName, bool categoryStatus)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_CATEGORY_UPDATE, categoryID, categoryName, categoryStatus);
        }

        /// <summary>
        /// Runs Category_GetActive, whereas GetAllCategories runs Category_GetAll.
        /// </summary>
        public static DataTable GetCategories()
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_CATEGORY_GETACTIVE).Tables[0];
        }

        /// <summary>
        /// GroupCategories and GroupGender go as plain strings whose format is set by the
        /// procedure; the four values must stay in the procedure's parameter order.
        /// </summary>
        public static void SaveCategoryGroup(string GroupName, string GroupCategories, string GroupGender, bool status)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_CATEGORYGROUP_SAVE, GroupName, GroupCategories, GroupGender, status);
        }

        /// <summary>
        /// The no-argument overload runs CategoryGroup_GetAll; the array overload runs a different
        /// procedure, by company.
        /// </summary>
        public static DataTable GetCategoryGroups()
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_CATEGORYGROUP_GETALL).Tables[0];
        }

        public static DataTable GetCategoryGroups(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CATEGORYGROUP_GETBYCOMPANY, param).Tables[0];
        }

        public static DataTable GetAllRegions(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_REGIONS_GETALL, param).Tables[0];
        }
    }
}
