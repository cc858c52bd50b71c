using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Payment gateway integrations of a company/tenant and the web purchases waiting for payment.
    /// </summary>
    public partial class PaymentGateWayDemonDAL : DataProvider
    {
        private const string S_PROC_WEBPURCHASE_GETBILLSWITHRECURRING = "Proc_WebPurchase_GetBillswithRecurring";
        private const string S_PROC_WEBPURCHASE_GETPAYMENTSTOBEUPDATED = "Proc_WebPurchase_GetPaymentsTobeUpdated";
        private const string S_PROC_PAYMENTOPTION_GET = "PaymentOption_Get";
        private const string S_PROC_PAYMENTINTEGRATION_SAVE = "PaymentIntegration_Save";
        private const string S_PROC_PAYMENTINTEGRATION_UPDATE = "PaymentIntegration_Update";
        private const string S_PROC_PAYMENTINTEGRATION_GET = "PaymentIntegration_Get";
        private const string S_PROC_PAYMENTINTEGRATION_GETALL = "PaymentIntegration_GetAll";
        private const string S_PROC_PAYMENTINTEGRATION_GETBYID = "PaymentIntegration_GetById";
        private const string S_PROC_PAYMENTGATEWAY_PROCESSDATA_GET = "PaymentGateway_ProcessData_Get";

        /// <summary>
        /// Only the first result set is returned. Tables[0] throws if the procedure yields none,
        /// while a match of zero rows gives an empty table.
        /// </summary>
        public static DataTable Proc_WebPurchase_GetBillswithRecurring(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_GETBILLSWITHRECURRING, param).Tables[0];
        }

        public static DataTable Proc_WebPurchase_GetPaymentsTobeUpdated(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_GETPAYMENTSTOBEUPDATED, param).Tables[0];
        }

        public static DataTable GetPaymentoption(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PAYMENTOPTION_GET, param).Tables[0];
        }

        public static int SavePaymentIntegration(MySqlParameter[] param)
        {
            // ExecuteNonQuery returns the affected-row count, not a new id. Each call commits on
            // its own connection, with no transaction shared with the other methods here.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_PAYMENTINTEGRATION_SAVE, param);
        }

        public static int UpdatePaymentIntegeration(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_PAYMENTINTEGRATION_UPDATE, param);
        }

        public static DataSet GetPaymentIntegeration(MySqlParameter[] param)
        {
            // The whole DataSet is returned, so callers pick tables by index and depend on the
            // order in which the procedure selects them.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PAYMENTINTEGRATION_GET, param);
        }

        public static DataSet GetAllPaymentIntegeration(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PAYMENTINTEGRATION_GETALL, param);
        }

        public static DataSet FillPaymentIntegerationEdit(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PAYMENTINTEGRATION_GETBYID, param);
        }

        public static DataSet Get_PaymentGateway_ProcessData(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_PAYMENTGATEWAY_PROCESSDATA_GET, param);
        }
    }
}
