using System;
using System.Data;
using System.Linq;
using NORROFEN;
namespace PRITANIX
{
    public class Payment
    {
        /// <summary>
        /// Holds the total row count written by objSource_FillGridBrief. Because it is static,
        /// concurrent requests overwrite each other's value.
        /// </summary>
        static int count = 0;
        /// <summary>
        /// get payment types based on id from database
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataTable get_paymentType(int id)
        {
            return PaymentSQL.paymentType_Get(id);
        }
        public static DataTable objSource_FillGridBrief(string strFilter,string tenantid, string memberId, string Bill_ContractId, int startRowIndex, int maximumRows)
        {
             DataSet ds = new DataSet();
            DataView dv = new DataView();
            MySql.Data.MySqlClient.MySqlParameter[] p = new MySql.Data.MySqlClient.MySqlParameter[5];
            // An empty or null tenant, member or contract id is sent as DBNull rather than as an
            // empty string. This lets the procedure treat a missing value as a null parameter.
            p[0] = new MySql.Data.MySqlClient.MySqlParameter("@Bill_TenantId", string.IsNullOrEmpty(tenantid) ? DBNull.Value : (object)tenantid);
            p[1] = new MySql.Data.MySqlClient.MySqlParameter("@Bill_memberCommonID", string.IsNullOrEmpty(memberId) ? DBNull.Value : (object)memberId);
            p[2] = new MySql.Data.MySqlClient.MySqlParameter("@Bill_ContractID", string.IsNullOrEmpty(Bill_ContractId) ? DBNull.Value : (object)Bill_ContractId);
            // Paging values are passed unchanged. For example, startRowIndex 20 with maximumRows
            // 10 asks the data layer for the third page of ten. A filtered list is fetched whole
            // and paged below, after its filter.
            bool filtered = strFilter != "billType In ('All')";
            p[3] = new MySql.Data.MySqlClient.MySqlParameter("@startRowIndex", filtered ? 0 : startRowIndex);
            p[4] = new MySql.Data.MySqlClient.MySqlParameter("@maximumRows", filtered ? int.MaxValue : maximumRows);

            ds = PaymentSQL.objSource_FillGridBriefNew(p);
            
            dv = ds.Tables[0].DefaultView;

            // The "billType In ('All')" filter string is a sentinel that means no filtering, so
            // the row filter is applied only when it differs exactly. Any other spelling, such as
            // different spacing or case, is passed to DataView.RowFilter as an expression and must
            // be valid syntax for it, or an exception is thrown.
            if (filtered)
            {
                dv.RowFilter = strFilter;
            }
            
            // The data layer returns a second result set whose first cell holds the total row
            // count before paging; a filtered list counts the rows that pass its filter. It is
            // stored in the static count field, which is shared by every caller and thread, so it
            // holds the value from the most recent call only. If the second table has no rows,
            // an unfiltered call throws here.
            count = filtered ? dv.Count : Convert.ToInt32(ds.Tables[1].Rows[0][0].ToString());
            if (filtered)
            {
                DataTable page = dv.Table.Clone();
                foreach (DataRowView row in dv.Cast<DataRowView>().Skip(startRowIndex).Take(maximumRows)) page.ImportRow(row.Row);
                return page;
            }
            return dv.ToTable();
        }
        /// <summary>
        /// Fetch billing  aggrement based on BillId
        /// </summary>
        /// <param name="BillID"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>       
        public static DataTable Get_ReceiptDate_ByBillingID_aggr(int BillID, int tenantId, string showcancelled ="No")
        {
            DataTable dt = new DataTable();
            DataView dv= new DataView();
            dt = PaymentSQL.BillingReceipt_GetbyBillId_aggr(BillID, tenantId);
            dv = new DataView(dt);
            // Cancelled rows are hidden unless showcancelled is anything other than "no", compared
            // without regard to case. The default "No" therefore excludes rows whose Status is
            // 'cancel'. A null showcancelled throws on ToLower.
            if (showcancelled.ToLower() == "no")
            {
                dv.RowFilter = "Status <> 'cancel'";
            }
            return dv.ToTable();
        }

        /// <summary>
        /// To get Receipt,bill's product details
        /// </summary>
        /// <param name="BillId"></param>
        /// <returns></returns>
        public static DataTable Get_Billing_Get_BillingInfo(int BillId)
        {
            DataTable dt = new DataTable();
            dt = PaymentSQL.Billing_Get_BillingInfo(BillId);
            return dt;
        }
        /// <summary>
        /// Fetch Receipt details by receipt Id
        /// </summary>
        /// <param name="ReceiptID"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        public static DataTable Get_ReceiptData_ByReceiptID(int ReceiptID, int tenantId)
        {
            return PaymentSQL.BillingReceipt_GetbyReceiptId(ReceiptID, tenantId);
        }
       
        /// <summary>
        /// Fetch billing Product details
        /// </summary>
        /// <param name="billingId"></param>
        /// <returns></returns>
        public static DataTable ProductInformation_Get(int billingId, int tenantId)
        {
            return PaymentSQL.Get_ProductInfo(billingId, tenantId);
        }
        /// <summary>
        /// Fetch billing payments
        /// </summary>
        /// <param name="billingId"></param>
        /// <returns></returns>
        public static DataTable BillingPayment_Get(int billingId, int tenantId)
        {
            return PaymentSQL.Get_BillingPaymentInfo(billingId, tenantId);
        }
         /// <summary>
        /// Fetch billing payments
        /// </summary>
        /// <param name="billingId"></param>
        /// <returns></returns>
        public static DataTable BillingPayment_GetSingle(int billingId, int paymentID)
        {
            return PaymentSQL.Get_BillingPaymentInfoSingle(billingId, paymentID);
        }
        /// <summary>
        /// Fetch additional payments
        /// </summary>
        /// <param name="billingId"></param>
        /// <returns></returns>
        public static DataTable AdditionalPayment_Get(int billingId, int tenantId)
        {
            return PaymentSQL.Get_AdditionalPaymentInfo(billingId, tenantId);
        }

        /// <summary>
        /// To get transaction history
        /// </summary>
        /// <param name="billingId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static DataTable BillTransactionHistory(int? billingId, int? count)
        {
            return PaymentSQL.Get_BillTransactionHistory(billingId, count);
        }

        /// <summary>
        /// To get membership status by bilid
        /// </summary>
        /// <param name="billingId"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        public static DataTable GetMembershipStatusByBillID(int? billingId, int? tenantId)
        {
            return PaymentSQL.GetMembershipStatusByBillID(billingId, tenantId);
        }

        /// <summary>
        /// To get gift voucher details based on gift voucher id
        /// </summary>
        /// <param name="gvid"></param>
        /// <param name="amountpaid"></param>
        /// <param name="tenantID"></param>
        /// <param name="timezone"></param>
        /// <returns></returns>
        public static string getgiftvoucher(string gvid, string amountpaid, int tenantID, string timezone)
        {
            return PaymentSQL.getgiftvoucher(gvid, amountpaid, tenantID, timezone);
        }

        /// <summary>
        /// Retrieves the Billing information like product details for a specific billing id or bill no, this bill no and tenant and member details will be specified by ther user and passed as input
        /// </summary>
        /// <param name="tenantId">Logged in tenanid</param>
        /// <param name="memberid"> memberid of the current user</param>
        /// <param name="billid"> Bill Id specified by the user is passed as input to this function.</param>
        public static DataTable Get_BillingInfo_ByBillingId(string tenantId, string memberid, string billid)
        {
            return PaymentSQL.Get_BillingBrief_MakePayment_ByBillingId(tenantId, memberid, billid);
        }

        /// <summary>
        /// To get pos decimal places and currency
        /// </summary>
        /// <param name="tenantid"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DataSet Get_Posdecimal_and_Currency(int tenantid, string value)
        {
            return PaymentSQL.Get_Posdecimal_and_Currency_Getall(tenantid, value);
        }

        /// <summary>
        /// To Fetch getLatestPrepaidTransaction_Getall
        /// </summary>
        /// <param name="_companyid"></param>
        /// <param name="tenantid"></param>
        /// <param name="enquiryid"></param>
        /// <returns></returns>
        public static DataSet Get_LatestPrepaidTransaction(int _companyid, int tenantid, int enquiryid)
        {
            return PaymentSQL.Get_LatestPrepaidTransaction_Getall(_companyid, tenantid, enquiryid);
        }

        /// <summary>
        /// Save billing link details
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="dt"></param>
        public static int Save_BillLink(MySql.Data.MySqlClient.MySqlTransaction tran, DataTable dt)
        {
            // Billing link insert
            int result = 0;
            try
            {

                // The parameters come straight from the table's columns and first row. Callers
                // control which fields are inserted by shaping the DataTable.
                MySql.Data.MySqlClient.MySqlParameter[] parameters = GetParameter(dt);
                // This runs inside the caller's transaction. Commit or rollback is left to the
                // caller.
                result = PaymentSQL.Insert_BillingLink(tran, parameters);
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the exception's stack trace to this point.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// pass parameters
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static MySql.Data.MySqlClient.MySqlParameter[] GetParameter(DataTable dt)
        {
            // The array is sized to the column count, so a table with zero columns yields an empty
            // parameter array.
            MySql.Data.MySqlClient.MySqlParameter[] parameters = new MySql.Data.MySqlClient.MySqlParameter[dt.Columns.Count];
            for (int i = 0; i <= dt.Columns.Count - 1; i++)
            {
                // One parameter is built per column, named "@" plus the column name and taking its
                // value from the first row only. Any further rows are ignored, and a table with no
                // rows throws here. The column names must therefore match the parameter names the
                // data layer expects.
                parameters[i] = new MySql.Data.MySqlClient.MySqlParameter("@" + dt.Columns[i].ColumnName, dt.Rows[0][i]);
            }
            return parameters;
        }

        /// <summary>
        /// To update member common balance
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="memberId"></param>
        /// <param name="billTenantId"></param>
        /// <param name="billBalance"></param>
        /// <param name="transtype"></param>
        /// <returns></returns>
        public static int update_Member_Common_balance(MySql.Data.MySqlClient.MySqlTransaction trans, string memberId, string billTenantId, decimal billBalance, string transtype)
        {
            int result = 0;
            try
            {

                MySql.Data.MySqlClient.MySqlParameter[] parameters = new MySql.Data.MySqlClient.MySqlParameter[4];
                // Ids arrive as strings and are converted with Convert.ToInt32. Empty or null
                // becomes DBNull, while non-numeric or out-of-range text throws FormatException or
                // OverflowException.
                parameters[0] = new MySql.Data.MySqlClient.MySqlParameter("@meco_commonid", string.IsNullOrEmpty(memberId) ? DBNull.Value : (object)Convert.ToInt32(memberId));
                parameters[1] = new MySql.Data.MySqlClient.MySqlParameter("@tenantid", string.IsNullOrEmpty(billTenantId) ? DBNull.Value : (object)Convert.ToInt32(billTenantId));
                // The transaction type is passed unchanged, including null, so its meaning is
                // decided by the data layer.
                parameters[2] = new MySql.Data.MySqlClient.MySqlParameter("@tran_type", transtype);
                parameters[3] = new MySql.Data.MySqlClient.MySqlParameter("@amount", billBalance);
                result = PaymentSQL.update_Member_Common_balance(trans, parameters);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// To insert prepaid amount
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="tenantId"></param>
        /// <param name="memberid"></param>
        /// <param name="userID"></param>
        /// <param name="receiptid"></param>
        /// <param name="receiptamtpaid"></param>
        /// <param name="paymentid"></param>
        /// <param name="status"></param>
        /// <param name="trantype"></param>
        /// <param name="billingId"></param>
        /// <param name="companyID"></param>
        /// <param name="trandis"></param>
        /// <returns></returns>
        public static int insert_Prepaid_Deposit_Amount_transaction(MySql.Data.MySqlClient.MySqlTransaction trans,
            string tenantId, string memberid, string userID, string receiptid, decimal receiptamtpaid,
            string paymentid, string status, string trantype, string billingId, string companyID, string trandis)
        {
            int result = 0;
            try
            {
                // There are fourteen parameters, and their order and names must match what
                // insert_Prepaid_Deposit_Ampunt_transaction expects.
                MySql.Data.MySqlClient.MySqlParameter[] parameters = new MySql.Data.MySqlClient.MySqlParameter[14];
                parameters[0] = new MySql.Data.MySqlClient.MySqlParameter("@TenantId", string.IsNullOrEmpty(tenantId) ? DBNull.Value : (object)Convert.ToInt32(tenantId));
                parameters[1] = new MySql.Data.MySqlClient.MySqlParameter("@MemberId", string.IsNullOrEmpty(memberid) ? DBNull.Value : (object)Convert.ToInt32(memberid));
                parameters[2] = new MySql.Data.MySqlClient.MySqlParameter("@CreatedBy", string.IsNullOrEmpty(userID) ? DBNull.Value : (object)Convert.ToInt32(userID));
                parameters[3] = new MySql.Data.MySqlClient.MySqlParameter("@ReceiptId", string.IsNullOrEmpty(receiptid) ? DBNull.Value : (object)Convert.ToInt32(receiptid));
                parameters[4] = new MySql.Data.MySqlClient.MySqlParameter("@Amount", receiptamtpaid);
                parameters[5] = new MySql.Data.MySqlClient.MySqlParameter("@Paymentid", string.IsNullOrEmpty(paymentid) ? DBNull.Value : (object)Convert.ToInt32(paymentid));
                // The payment mode is always sent as DBNull by this method.
                parameters[6] = new MySql.Data.MySqlClient.MySqlParameter("@Paymentmode", DBNull.Value );
                parameters[7] = new MySql.Data.MySqlClient.MySqlParameter("@status", string.IsNullOrEmpty(status) ? DBNull.Value : (object)Convert.ToString(status));
                parameters[8] = new MySql.Data.MySqlClient.MySqlParameter("@trantype", string.IsNullOrEmpty(trantype) ? DBNull.Value : (object)Convert.ToString(trantype));
                parameters[9] = new MySql.Data.MySqlClient.MySqlParameter("@BillId", string.IsNullOrEmpty(billingId) ? DBNull.Value : (object)Convert.ToInt32(billingId));
                parameters[10] = new MySql.Data.MySqlClient.MySqlParameter("@CompanyId", string.IsNullOrEmpty(companyID) ? DBNull.Value : (object)Convert.ToInt32(companyID));
                // The creation time is taken in the tenant's time zone and formatted as text, such
                // as "05-Mar-2024 14:30:00", using the current culture's month names. Unlike the
                // other ids, tenantId is converted here without the empty check, so an empty or
                // null tenantId fails when it reaches this conversion.
                parameters[11] = new MySql.Data.MySqlClient.MySqlParameter("@CreatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(tenantId))).DateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                parameters[12] = new MySql.Data.MySqlClient.MySqlParameter("@TranDis", string.IsNullOrEmpty(trandis) ? DBNull.Value : (object)Convert.ToString(trandis));
                // This parameter is created with only a type and no value. The MySqlDbType
                // overload sets the type, not the value, so whether it carries data depends on how
                // the data layer uses it, for example as an output.
                parameters[13] = new MySql.Data.MySqlClient.MySqlParameter("@membercontractid", MySql.Data.MySqlClient.MySqlDbType.Decimal);
                result = PaymentSQL.insert_Prepaid_Deposit_Ampunt_transaction(trans, parameters);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// To get payment details
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="receiptId"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        public static DataTable getpaymentDetails(string tenantId, string receiptId, string billId)
        {
            DataTable dt = new DataTable();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] parameters = new MySql.Data.MySqlClient.MySqlParameter[3];
                parameters[0] = new MySql.Data.MySqlClient.MySqlParameter("@tenantId", string.IsNullOrEmpty(tenantId) ? DBNull.Value : (object)Convert.ToInt32(tenantId));
                parameters[1] = new MySql.Data.MySqlClient.MySqlParameter("@receiptid", string.IsNullOrEmpty(receiptId) ? DBNull.Value : (object)Convert.ToInt32(receiptId));
                // The bill id is sent under the name @billNo and converted to an integer, so a
                // non-numeric bill number throws.
                parameters[2] = new MySql.Data.MySqlClient.MySqlParameter("@billNo", string.IsNullOrEmpty(billId) ? DBNull.Value : (object)Convert.ToInt32(billId));
                dt = PaymentSQL.getpaymentDetails(parameters);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// To cancel payment
        /// </summary>
        /// <param name="billing"></param>
        /// <param name="receiptid"></param>
        /// <param name="paymentId"></param>
        /// <param name="tenantid"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static int cancelPayment(string billing, string receiptid, string paymentId, string tenantid,
            MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            int result = 0;
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] parameters = new MySql.Data.MySqlClient.MySqlParameter[4];
                // All four ids are optional. Each empty one is sent as DBNull, and the
                // cancellation runs inside the caller's transaction.
                parameters[0] = new MySql.Data.MySqlClient.MySqlParameter("@billing", string.IsNullOrEmpty(billing) ? DBNull.Value : (object)Convert.ToInt32(billing));
                parameters[1] = new MySql.Data.MySqlClient.MySqlParameter("@receiptid", string.IsNullOrEmpty(receiptid) ? DBNull.Value : (object)Convert.ToInt32(receiptid));
                parameters[2] = new MySql.Data.MySqlClient.MySqlParameter("@paymentId", string.IsNullOrEmpty(paymentId) ? DBNull.Value : (object)Convert.ToInt32(paymentId));
                parameters[3] = new MySql.Data.MySqlClient.MySqlParameter("@tenantid", string.IsNullOrEmpty(tenantid) ? DBNull.Value : (object)Convert.ToInt32(tenantid));
                result = PaymentSQL.cancelPayment(parameters, trans);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// to get payments details
        /// </summary>
        /// <param name="paymentId"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static DataTable getPaymentsDetails(string paymentId, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            DataTable dt = new DataTable();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] parameters = new MySql.Data.MySqlClient.MySqlParameter[1];
                // The query runs on the given transaction, so it can read rows changed earlier in
                // that transaction that are not yet committed.
                parameters[0] = new MySql.Data.MySqlClient.MySqlParameter("@paymentId", string.IsNullOrEmpty(paymentId) ? DBNull.Value : (object)Convert.ToInt32(paymentId));
                dt = PaymentSQL.getPaymentsDetailsByPaymentId(parameters, trans);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
    }
}
