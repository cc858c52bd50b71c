using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System.Data;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The offline billing client's sync: the tables it pulls, the bills it pushes, its id mappings and
    /// sync markers. One procedure per method, named after it.
    /// </summary>
    public partial class OfflineBillingDAL : DataProvider
    {
        /// <summary>
        /// Every call opens its own connection from the connection string, and no transaction spans
        /// two calls. A pull, a push and a marker update each commit on their own.
        /// </summary>
        public static DataSet Products_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "Products_sync_pull", param);
        }

        public static DataSet ProductType_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "ProductType_sync_pull", param);
        }

        public static DataSet UserTenantAccessLink_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "UserTenantAccessLink_sync_pull", param);
        }

        public static DataSet UserAccessTemplate_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "UserAccessTemplate_sync_pull", param);
        }

        public static DataSet ACUsers_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "ACUsers_sync_pull", param);
        }

        public static DataSet BPAddPaymentmst_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "BPAddPaymentmst_sync_pull", param);
        }

        public static DataSet BPAddPaymentGroupmst_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "BPAddPaymentGroupmst_sync_pull", param);
        }

        public static DataSet GymParameters_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "GymParameters_sync_pull", param);
        }

        public static DataSet GymMemberCommon_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "GymMemberCommon_sync_pull", param);
        }

        public static DataSet PaymentType_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "PaymentType_sync_pull", param);
        }

        /// <summary>
        /// Commits by itself. Billing_UpdateOfflineMappings and Update_LastSyncedEventID are
        /// separate calls, so a failure after this one leaves the push in place without them.
        /// </summary>
        public static DataSet Billing_sync_push(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "Billing_sync_push", param);
        }

        public static DataSet Billing_CheckOfflineIdMapping(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "Billing_CheckOfflineIdMapping", param);
        }

        public static DataSet Tenant_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "Tenant_sync_pull", param);
        }

        public static DataSet Package_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "Package_sync_pull", param);
        }

        public static DataSet Campaign_sync_pull(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "Campaign_sync_pull", param);
        }

        public static DataSet Get_CompanyTenantIPs(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), "Get_CompanyTenantIPs", param);
        }

        public static int Billing_UpdateOfflineMappings(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), "Billing_UpdateOfflineMappings", param);
        }

        /// <summary>
        /// Returns the raw first column of the first row. That is null when no row comes back and
        /// DBNull when the column is NULL, and the caller must tell both apart from a real value.
        /// </summary>
        public static object CheckTenantTokenCombination(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteScalar(GetConnectionString(), "CheckTenantTokenCombination", param);
        }

        public static object Get_LastSyncedEventID(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteScalar(GetConnectionString(), "Get_LastSyncedEventID", param);
        }

        /// <summary>
        /// Runs through ExecuteScalar, so the result is whatever the procedure selects first, or
        /// null if it selects nothing.
        /// </summary>
        public static object Update_LastSyncedEventID(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteScalar(GetConnectionString(), "Update_LastSyncedEventID", param);
        }

        public static object Get_LastSyncedClientMaxID(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteScalar(GetConnectionString(), "Get_LastSyncedClientMaxID", param);
        }

        /// <summary>
        /// Records a sync failure in the error log (NORROFEN's).
        /// </summary>
        public static int Log_SyncError(MySqlParameter[] param)
        {
            // global:: is required here. A plain OfflineBillingDAL would bind to this class, and
            // global:: makes NORROFEN resolve from the root namespace only.
            return global::NORROFEN.OfflineBillingDAL.Log_SyncError(param);
        }
    }
}
