/*
 * Reads a user's access template settings and a single user record through stored procedures. In
 * both cases the first result row is mapped onto an entity with the AutoMap extension, which
 * matches column names to property names regardless of case.
 */
using System;
using System.Linq;
using NORROFEN;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using CylaRio;
using AldeRix.CylaRio;



namespace PRITANIX
{
    public class UserAccessTemplateBLL
    {
        private static String S_USERACCESSTEMPLATE_GETUSERSETTINGS ="userAccessTemplate_getUserSettings";

        public static EntUserAccessTemplate GetUserAccessTemplate_OrNull(Int32 Userid, int tenantid, Int32 Companyid)
        {
            using (MySqlConnection myConnection = DataProvider.GetConnection())
            {
                // The positional arguments follow the procedure's order of user, company and
                // tenant, not this method's parameter order.
                using (MySqlDataReader reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(),
                   S_USERACCESSTEMPLATE_GETUSERSETTINGS,
                   new object[] { Userid, Companyid, tenantid }))
                {
                    // No rows means no template for this user, company and tenant, so null is
                    // returned instead of throwing. Otherwise only the first row is mapped.
                    if (reader.HasRows == false) return null;
                    return reader.AutoMap<EntUserAccessTemplate>().First();
                }
            }
        }

        public static Users Get_User(Int32 UserId, int CompanyId)
        {
            MySqlParameter[] parms = new MySqlParameter[]
            {
                new MySqlParameter("par_User_Userid",UserId),
                new MySqlParameter("par_user_companyId",CompanyId),
            };
            using (MySqlConnection myConnection = DataProvider.GetConnection())
            using (MySqlDataReader reader = SqlHelper.ExecuteReader(myConnection, "proc_users_GetSingle", parms))
            {
                // Unlike the template lookup, a missing user raises an Exception with the message
                // UserId Not Found instead of returning null.
                if (reader.HasRows == false) throw new Exception("UserId Not Found");
                return reader.AutoMap<Users>().First();
            }

        }
    }
}
