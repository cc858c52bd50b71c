/*
 * Category operations pass straight through to FFDataLayer.Categories, so this class adds no
 * checks of its own. The two company-scoped lookups first wrap the company id in a one-element
 * MySqlParameter array, and the data layer runs its query with that array. CategoryGroup and
 * GroupCategories hold data only: a group name and a list of category id and level pairs.
 */
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System.Collections.Generic;
using System.Data;

namespace AldeRix.QuavoLin
{
    public class Categories
    {
        public static void InsertCategory(string categoryName, bool categoryStatus)
        {
            FFDataLayer.Categories.InsertCategory(categoryName, categoryStatus);
        }

        public static DataTable GetAllCategories()
        {
            return FFDataLayer.Categories.GetAllCategories();
        }

        public static void UpdateCategory(int categoryID, string categoryName, bool categoryStatus)
        {
            FFDataLayer.Categories.UpdateCategory(categoryID, categoryName, categoryStatus);
        }

        public static DataTable GetCategories()
        {
            return FFDataLayer.Categories.GetCategories();
        }

        public static void SaveCategoryGroup(string GroupName, string GroupCategories, string GroupGender, bool status)
        {
            FFDataLayer.Categories.SaveCategoryGroup(GroupName, GroupCategories, GroupGender, status);
        }

        public static DataTable GetCategoryGroups()
        {
            return FFDataLayer.Categories.GetCategoryGroups();
        }

        /// <summary>
        /// The data layer binds the parameter by name, so "p_companyid" must match the name its
        /// query uses. The overload with no arguments calls a separate data-layer method that takes
        /// no parameters.
        /// </summary>
        public static DataTable GetCategoryGroups(int CompanyId)
        {
            MySqlParameter[] param = new MySqlParameter[1];
            param[0] = new MySqlParameter("p_companyid", CompanyId);

            return FFDataLayer.Categories.GetCategoryGroups(param);
        }

        /// <summary>
        /// Builds a single-element array in the same way as the company-scoped GetCategoryGroups.
        /// The parameter name is passed to the data layer exactly as written here.
        /// </summary>
        public static DataTable GetAllRegions(int CompanyId)
        {
            MySqlParameter[] param = new MySqlParameter[1];
            param[0] = new MySqlParameter("p_compnayid", CompanyId);

            return FFDataLayer.Categories.GetAllRegions(param);
        }
    }

    /// <summary>
    /// Holds a group name and its categories, each given as a category id with a level.
    /// </summary>
    public class CategoryGroup
    {
        public string GroupName;
        public List<GroupCategories> GroupCategories;
    }
    public class GroupCategories
    {
        public int categoryID;
        public int level;
    }
}
