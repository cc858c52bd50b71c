/*
 * Builds the class and tenant parameters from the inherited Prm_Class and Prm_Tenantid and fetches
 * the matching global variables as a reader from Gym_ParametersDAL.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;

namespace PRITANIX
{
    public class Gym_ParametersBLL : Gym_Parameters
    {
        MySqlParameter[] Gym_Global_Variables_Get_Param()
        {
            MySqlParameter[] arrPram = new MySqlParameter[2];
            arrPram[0] = new MySqlParameter("@Prm_Class", Prm_Class);
            arrPram[1] = new MySqlParameter("@Prm_Tenantid", Prm_Tenantid);
            return arrPram;
        }

        /// <summary>
        /// Any exception from the DAL call is logged through FFErrorLog and null is returned, so
        /// callers must check for null before reading.
        /// </summary>
        public MySqlDataReader Gym_Global_Variables_Get()
        {
            MySqlDataReader oMySqlDataReader = null;
            try
            {
                oMySqlDataReader = Gym_ParametersDAL.Gym_Global_Variables_Get(Gym_Global_Variables_Get_Param());
            }
            catch (System.Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return oMySqlDataReader;
        }
    }
}
