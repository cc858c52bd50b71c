/*
 * Fetches a user's access-template settings for one company and tenant. It packs the three ids as
 * MySQL parameters for UserAccessTemplateDAL and returns that table unchanged.
 */
using NORROFEN.Settings;
using System.Data;

namespace PRITANIX.Settings
{
    public class UserAccessTemplateBLL
    {
        public static DataTable GetUserSetting(int userId,int comanyId,int tenantId)
        {
            MySql.Data.MySqlClient.MySqlParameter[] param = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                new MySql.Data.MySqlClient.MySqlParameter("@userId",userId),
                new MySql.Data.MySqlClient.MySqlParameter("@companyId",comanyId),
                new MySql.Data.MySqlClient.MySqlParameter("@tenantId",tenantId)
            };
            return UserAccessTemplateDAL.GetUserSetting(param);
        }
    }
}
