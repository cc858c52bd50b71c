using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// A bill's details, history, owner and payments, the sessions of a membership and their owner, and the
    /// bill transactions written in the caller's transaction. Plain values go to the procedures by position.
    /// </summary>
    public partial class Billing : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_BILLING_BILLDETAILS_GET = "Billing_BillDetails_Get";
        private const string S_PROC_BILLING_BILLHISTORY_GET = "Billing_BillHistory_Get";
        private const string S_PROC_BILLING_BILLOWNER_UPDATE = "Billing_BillOwner_Update";
        private const string S_PROC_BILLING_SESSIONOWNER_GETALL = "Billing_SessionOwner_GetAll";
        private const string S_PROC_BILLING_SESSIONDETAILS_GET = "Billing_SessionDetails_Get";
        private const string S_PROC_BILLING_SESSIONHISTORY_GET = "Billing_SessionHistory_Get";
        private const string S_PROC_BILLING_SESSIONOWNER_UPDATE = "Billing_SessionOwner_Update";
        private const string S_PROC_BILLING_BILLTRANSACTION_INSERTUPDATE = "Proc_Update_BillTransaction";
        private const string S_PROC_BILLING_BILLTRANSACTION_INSERT = "Proc_Insert_BillTransaction";
        private const string S_PROC_BILLING_RECEIPTPAYMENTS_GET = "Billing_ReceiptPayments_Get";
        private const string S_PROC_BILLING_PAYMENT_GETBYBILLID = "Billing_Payment_GetByBillid";
        private const string S_PROC_BILLING_MEMBERPRODUCTINFO_GETBYBILLID = "Billing_MemberProductInfo_GetByBillid";

        /// <summary>
        /// BillingId is the only parameter, by position; BillDetails and BillHistory differ only in
        /// the procedure they run.
        /// </summary>
        public static DataTable BillDetails(int BillingId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_BILLDETAILS_GET, BillingId).Tables[0];
        }

        public static DataTable BillHistory(int BillingId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_BILLHISTORY_GET, BillingId).Tables[0];
        }

        /// <summary>
        /// Although this updates, it reads Tables[0], so the procedure must end by returning a
        /// result set; with none, Tables[0] throws IndexOutOfRangeException.
        /// </summary>
        public static DataTable BillOwner_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_BILLOWNER_UPDATE, param).Tables[0];
        }

        public static DataTable SessionOwnerGetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_SESSIONOWNER_GETALL, param).Tables[0];
        }

        /// <summary>
        /// Takes a MemberProductInfoId, not a bill id.
        /// </summary>
        public static DataTable SessionDetails(int MemberProductInfoId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_SESSIONDETAILS_GET, MemberProductInfoId).Tables[0];
        }

        public static DataTable SessionHistory(int MemberProductInfoId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_SESSIONHISTORY_GET, MemberProductInfoId).Tables[0];
        }

        /// <summary>
        /// Same rule as BillOwner_Update: the procedure must return a result set after updating.
        /// </summary>
        public static DataTable SessionOwner_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_SESSIONOWNER_UPDATE, param).Tables[0];
        }

        /// <summary>
        /// Runs on the transaction's connection and never commits; the caller commits or rolls
        /// back, including after an exception thrown here. Returns the count ExecuteNonQuery
        /// reports.
        /// </summary>
        public static int InsertUpdateBillTransaction(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_BILLING_BILLTRANSACTION_INSERTUPDATE, param);
        }

        /// <summary>
        /// Same transaction rules as InsertUpdateBillTransaction; only the procedure differs.
        /// </summary>
        public static int InsertBillTransaction(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_BILLING_BILLTRANSACTION_INSERT, param);
        }

        public static DataTable GetReceiptPayments(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_RECEIPTPAYMENTS_GET, param).Tables[0];
        }

        public static DataTable GetBillingPaymentByBillid(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_PAYMENT_GETBYBILLID, param).Tables[0];
        }

        public static DataTable GetMemberProductInfoByBillid(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_MEMBERPRODUCTINFO_GETBYBILLID, param).Tables[0];
        }
    }
}
