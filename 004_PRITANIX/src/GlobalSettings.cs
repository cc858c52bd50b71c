/*
 * Static pass-throughs to NORROFEN.GlobalSettingsDAL: one returns active global settings for the
 * given parameters, and the other forwards a customer owner change and returns its integer result.
 */
using MySql.Data.MySqlClient;
using NORROFEN;
using System.Data;


namespace PRITANIX
{
    public class GlobalSettings
    {

        public static DataTable GetAllActive_GlobalSettings(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            return dt = NORROFEN.GlobalSettingsDAL.gym_globalVariables_GetAllActive(param);
        }

       public static int ChangeCustomerOwnerBLL(int userid, int HostUserid, int memberid,string date)
        {       
             return NORROFEN.GlobalSettingsDAL.ChangeCustomerOwnerNORROFEN(userid, HostUserid, memberid,date);
        }
    }
}
