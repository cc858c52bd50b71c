using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    public partial class Gym_ParametersDAL : DataProvider
    {
        private const string S_PROC_GYM_GLOBAL_VARIABLES_GET = "Gym_Global_Variables_Get";

        /// <summary>
        /// The tenant's parameters of a class (@Prm_Class, @Prm_Tenantid); the reader owns its connection.
        /// </summary>
        public static MySqlDataReader Gym_Global_Variables_Get(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_GYM_GLOBAL_VARIABLES_GET, param);
        }
    }
}
