using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The basic-info block of a member (details, follow-ups, appointments) and the appointment status list.
    /// </summary>
    public partial class BasicInfoBlock : DataProvider
    {
        private const string S_PROC_BASICINFODATA_GET = "proc_BasicInfoData_byMemberId_TenantId";
        private const string S_PROC_DATA_FOR_BASICINFOBLOCK = "proc_Data_for_Basicinfoblock";
        private const string S_PROC_BASICINFO_FOLLOWUP_DATA = "proc_memberAppointment_for_Basicinfoblock_returntable";
        private const string S_PROC_BASICINFO_APPOINTMENT_DATA = "proc_BasicInfo_appointment_Data_byMemberId_TenantId";
        private const string S_PROC_APPOINTMENT_STATUS_GET = "proc_appointment_Status_Get";
        private const string S_PROC_APPOINTMENT_STATUS_UPDATE = "proc_appointment_Status_Update";

        public static DataTable getBasicInfoData_byMemberId_TenantId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BASICINFODATA_GET, param).Tables[0];
        }

        /// <summary>
        /// The whole DataSet comes back, one table per result set of the procedure, in order.
        /// </summary>
        public static DataSet Data_for_Basicinfoblock(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_DATA_FOR_BASICINFOBLOCK, param);
        }

        public static DataTable getBasicInfo_Followup_Data_byMemberId_TenantId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BASICINFO_FOLLOWUP_DATA, param).Tables[0];
        }

        public static DataTable getBasicInfo_appointment_Data_byMemberId_TenantId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BASICINFO_APPOINTMENT_DATA, param).Tables[0];
        }

        public static DataTable appointment_Status_data
        {
            // Runs the procedure on every read and passes no parameters, so no procedure parameter
            // is filled with NULL.
            get { return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_APPOINTMENT_STATUS_GET).Tables[0]; }
        }

        /// <summary>
        /// Runs on the transaction's connection, which stays open; committing or rolling back is
        /// the caller's job. The return is the affected-row count that ExecuteNonQuery reports.
        /// </summary>
        public static int appointment_Status_update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_APPOINTMENT_STATUS_UPDATE, param);
        }
    }
}
