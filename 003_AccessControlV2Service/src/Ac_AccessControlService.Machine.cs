using System;
using AccessControl_V2_Service.DataAccessLayer;
using MySql.Data.MySqlClient;

namespace AccessControl_V2_Service
{
    public partial class Ac_AccessControlService : IAc_AccessControlService
    {
        /// <summary>
        /// True when the tenant has an active machine with this key.
        /// </summary>
        public bool ValidateMachine(int TenantId, string MachineKey)
        {
            MySqlParameter[] param = { new MySqlParameter("@TenantId", TenantId), new MySqlParameter("@MachineKey", MachineKey) };
            using (MySqlDataReader dr = AccessControlSQL.Ac_ValidateMachineConfig(param))
            {
                return dr.HasRows;
            }
        }
    }
}
