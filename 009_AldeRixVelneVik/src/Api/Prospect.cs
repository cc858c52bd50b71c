using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.Api
{
    /// <summary>
    /// Data access for the mobile API's prospect calls; each method runs its stored procedure.
    /// </summary>
    public class Prospect : DataProvider
    {
        private const string S_PROC_LINKMEMBER_DEVICEDETAILS_INSERT = "Api_LinkMember_DeviceDetails_Insert";
        private const string S_PROC_MEMBERBYID_GET = "Api_MemberById_Get";
        private const string S_PROC_MEMBERBYMOBILENO_GET = "Api_MemberByMobileNo_Get";
        private const string S_PROC_MEMBERFBID_UPDATE = "Api_MemberFbId_Update";
        private const string S_PROC_GETTENANTCLASSPERCENTAGE = "Api_GetTenantClassPercentage";

        /// <summary>
        /// The insert procedure must end with a result set, since its first table is returned.
        /// </summary>
        public static DataTable LinkMember_DeviceDetails_Insert(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_LINKMEMBER_DEVICEDETAILS_INSERT, param).Tables[0];
        }

        public static DataTable MemberById_Get(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_MEMBERBYID_GET, param).Tables[0];
        }

        /// <summary>
        /// Unlike the other methods, this returns the whole DataSet, one table per result set in
        /// order.
        /// </summary>
        public static DataSet MemberByMobileNo_Get(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_MEMBERBYMOBILENO_GET, param);
        }

        /// <summary>
        /// An update read as a table: the procedure must select a result set, or Tables[0] throws.
        /// </summary>
        public static DataTable MemberFbId_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_MEMBERFBID_UPDATE, param).Tables[0];
        }

        public static DataTable GetTenantClassPercentage(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETTENANTCLASSPERCENTAGE, param).Tables[0];
        }
    }
}
