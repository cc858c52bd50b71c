/*
 * Fetches the global gym parameters of one class for one tenant, using the Prm_Class and
 * Prm_Tenantid values inherited from Gym_Parameters, which must be set before
 * Gym_Global_Variables_Get is called.
 */
using System;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using AldeRix.QuavoLin;
using MySql.Data.MySqlClient;
 
namespace AldeRix.QuavoLin
{
    public class Gym_ParametersBLL : Gym_Parameters
    {
        private MySqlParameter[] Gym_Global_Variables_Get_Param()
        {
            //*TABLE: Gym_Parameters
            MySqlParameter[] myparams = new MySqlParameter[]     
                 {
                    new MySqlParameter ("@Prm_Class",Prm_Class),
                    new MySqlParameter ("@Prm_Tenantid",Prm_Tenantid)
                 };

            return myparams;
        }

        public MySqlDataReader Gym_Global_Variables_Get()
        {
            //get the Gym_Global_Variables variables
            MySqlDataReader reader = default(MySqlDataReader);

            try
            {
                reader = Gym_ParametersDAL.Gym_Global_Variables_Get((Gym_Global_Variables_Get_Param()));
            }
            catch(Exception ex)
            {
                // The error is logged and not rethrown, so a failed fetch returns null; callers
                // must check for null before reading, and any returned reader is theirs to close.
                Helper.FFErrorLog.LogError(ex);
            }
            
            return reader;
        }
    }


}
