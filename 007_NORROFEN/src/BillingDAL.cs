/*
 * Groups the billing stored-procedure calls used to create, read and cancel bills. The methods use
 * three connection styles: those taking a MySqlTransaction run inside the caller's unit of work
 * and never commit it, two take an existing MySqlConnection whose lifetime stays with the caller,
 * and the rest open and dispose a connection of their own. Transactional calls such as cancelBill,
 * cancelFreezeoncancelbill and cancelRecurringContract, made on one transaction, therefore commit
 * or roll back together. All catch blocks rethrow, except the one in getTransferDetailsByBillId.
 */
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN

{
    public class BillingDAL
    {
        /// <summary>
        /// The procedure is chosen by an exact, case-sensitive match on mode: only "insert" runs
        /// the insert procedure, and any other value, including null or "Insert", runs the update
        /// one. The result is the count that ExecuteNonQuery reports, not a generated key.
        /// </summary>
        public static int InsertUpdateBillTransaction(MySqlParameter[] param, MySqlTransaction tran, string mode)
        {
            int insertedId = 0;
            try
            {
                if (mode == "insert")
                {
                    insertedId = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERT_BILLTRANSACTION, param);
                }
                else
                {
                    insertedId = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATE_BILLTRANSACTION, param);
                }
            }
            catch (Exception ex)
            {


                throw ex;
            }
            return insertedId;

        }


        /// <summary>
        /// These constants are declared after the method that uses them; const values are fixed at
        /// compile time, so the order makes no difference.
        /// </summary>
        private const string S_PROC_INSERT_BILLTRANSACTION = "Proc_Insert_BillTransaction";
        private const string S_PROC_UPDATE_BILLTRANSACTION = "Proc_Update_BillTransaction";

        /// <summary>
        /// Get Membership status by bill id
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static DataTable GetMembershipStatusByBillingId(MySqlParameter[] param)
        {

            // Builds a new connection from DataProvider's connection string and disposes it on
            // return; only the first result table is kept.
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(con, GETMEMBERSHIPSTATUSBYID, param).Tables[0];
            }

        }

        private const string GETMEMBERSHIPSTATUSBYID = "GetMembershipStatus_FromBillId";

        /// <summary>
        /// Get bill details by billingno
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static DataTable GetBillDetails(MySqlParameter[] param)
        {

            // Gets its connection from clsDataProvider rather than DataProvider; the using block
            // disposes it after the read.
            using (MySqlConnection con = clsDataProvider.GetConnection())
            {
                return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(con, GYM_BILLING_GETBILLINGINFO_HEADER_FORREFUND, param).Tables[0];
            }

        }


        private const string GYM_BILLING_GETBILLINGINFO_HEADER_FORREFUND = "gym_billing_getBillingInfo_header_ForRefund";

        private const string S_GETBILLSTATUS = "GetBillStatus";

        /// <summary>
        /// get bill status
        /// </summary>
        /// <param name="param"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public static DataTable getBillsStatus(MySqlParameter[] param, MySqlConnection con)
        {
            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(con, S_GETBILLSTATUS, param).Tables[0];
        }

        /// <summary>
        /// Get billing receipt detaila by billing id
        /// </summary>
        /// <param name="param"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public static DataTable getBillingReceiptDataByBillingId(MySqlParameter[] param, MySqlConnection con)
        {

            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(con, S_GETBILLINGRECEIPT_BY_BILLINGID, param).Tables[0];
           
        }

        private const string S_GETBILLINGRECEIPT_BY_BILLINGID = "GetbillingReceiptByBillingId";

        private const string S_PROC_PREPAIDBILLINGINFO_BILLID = "Proc_PrepaidBillingInfoByBillId";

        private const string S_PROC_CANCELBILL = "proc_CancelBill";

        private const string S_PROC_advancepaymentcontractbyBillingid = "Proc_AvoidcancelreceiptofadvancepaymentcontractbyBillingid";

        private const string S_PROC_SETNEXTINSTALLMENTDATE = "Proc_setNextinstallmentdate";

        private const string S_PROC_CANCELFREEZONCANCELBILL = "Proc_CancelFreezeoncancelbill";

        private const string S_PROC_GET_BILLCREATEDBYDEAMON = "Proc_getbillcreatedbydaemon";

        private const string S_PROC_CANCEL_RECURRING_CONTRACT = "Proc_CancelRecurringContract";

        private const string S_PROC_MEMBER_CONTRACT = "proc_getmembercontractcontract";




        /// <summary>
        /// get prepaid bill information
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static DataSet getPrepaidBillInfo(MySqlParameter[] param, MySqlTransaction trans)
        {

            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_PROC_PREPAIDBILLINGINFO_BILLID, param);

        }


        /// <summary>
        /// Cancel Bill 
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static int cancelBill(MySqlParameter[] param, MySqlTransaction trans)
        {
            int result = 0;

            try
            {
                result = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteNonQuery(trans, S_PROC_CANCELBILL, param));

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Get contract details 
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static DataSet getcontractdetailsByBillingId(MySqlParameter[] param, MySqlTransaction trans)
        {

            return Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_PROC_advancepaymentcontractbyBillingid, param);
        }



        /// <summary>
        /// Set next installment date
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static int setNextinstallmentdte(MySqlParameter[] param, MySqlTransaction trans)
        {
            int result = 0;

            try
            {
                result = Convert.ToInt32( Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, S_PROC_SETNEXTINSTALLMENTDATE, param));

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return result;
        }


        /// <summary>
        /// Cancel feeze details
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static int cancelFreezeoncancelbill(MySqlParameter[] param, MySqlTransaction trans)
        {
            int result = 0;

            try
            {
                result = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, S_PROC_CANCELFREEZONCANCELBILL, param));

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return result;
        }


        /// <summary>
        ///  get bill information created by daemon
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static DataTable getBillcreatedByDaemon(MySqlParameter[] param,MySqlTransaction trans)
        {
            DataTable result = new DataTable();

            try
            {
                result = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_PROC_GET_BILLCREATEDBYDEAMON, param).Tables[0];

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return result;

        }

        /// <summary>
        /// Cancel Recurring contract
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static int cancelRecurringContract(MySqlParameter[] param, MySqlTransaction trans)
        {
            int result = 0;

            try
            {
                result =  Convert.ToInt32( Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, S_PROC_CANCEL_RECURRING_CONTRACT, param));

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }


        private const string S_PROC_GET_TRANSFERDETAILS_BY_BILLID = "getTransferDetailsByBillId";

        /// <summary>
        /// Get information about past contract
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static DataSet getMembercontract(MySqlParameter[] param, MySqlTransaction trans)
        {
            DataSet ds = new DataSet();

            try
            {
                ds = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_PROC_MEMBER_CONTRACT, param);
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return ds;
        }

        /// <summary>
        /// Get club transfer details of the member by bill id
        /// </summary>
        /// <param name="param"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static DataTable getTransferDetailsByBillId(MySqlParameter[] param,MySqlTransaction trans)
        {
            // This table is what the method returns whenever the read fails, because the catch
            // below does not rethrow.
            DataTable dt = new DataTable();

            try
            {
                dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_PROC_GET_TRANSFERDETAILS_BY_BILLID, param).Tables[0];
            }
            catch (Exception)
            {
                
                
            }

            return dt;
        }


        /// <summary>
        /// Returns the first result table of the receipt-payments procedure declared below and
        /// rethrows any failure, so the caller's transaction handling sees it.
        /// </summary>
        public static DataTable getReceiptPayments(MySqlParameter[] param, MySqlTransaction trans)
        {
            DataTable dt = new DataTable();


            try
            {
                dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_PROC_GET_RECEIPT_PAYMENT_BY_BILLING_ID, param).Tables[0];
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return dt;

        }


        private const string S_PROC_GET_RECEIPT_PAYMENT_BY_BILLING_ID = "Proc_Get_ReceiptPaymentsByBillingId";

        private const string S_PROC_BILLING_RECEIPTCOUNT = "gym_billingReceipt_get_forReceiptCancelPopup";

        private const string S_PROC_GETBILLINGDETAILSFORSMS = "proc_getBillingDetailsForSms";

        /// <summary>
        /// No catch: failures reach the caller, and the connection from DataProvider is disposed on
        /// return.
        /// </summary>
        public static DataTable getBillingDetailsForSms(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, S_PROC_GETBILLINGDETAILSFORSMS, param).Tables[0];
            }
        }

    }
}
