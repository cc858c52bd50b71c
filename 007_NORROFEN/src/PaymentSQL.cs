/*
 * Wraps billing, receipt and payment stored procedures as static methods and validates gift
 * vouchers. Each fetch method opens a short-lived connection in a using block, runs one procedure
 * and returns its DataTable or DataSet, which stays usable after the connection is disposed; a few
 * fetches take their connection from the othermodules replica accessor instead of GetConnection.
 * Insert, update and cancel methods take the caller's MySqlTransaction instead, so their work is
 * committed or rolled back by the caller. getgiftvoucher checks a voucher either against the local
 * voucher table or, for ids starting with "vg" followed by digits, through RedeemVouchaGram, which
 * confirms remaining credit with checkvouchagramcreditAvailable (mailing a notice when it has run
 * out) before calling an external HTTP service. Results come back as text fields joined with
 * "~@@~".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using CylaRio;
using System.Data.Sql;
using System.Data.SqlTypes;

/******************************************
 * Purpose: To perform Billing payments realted tasks
 ******************************************/
namespace NORROFEN
{
    public class PaymentSQL : clsDataProvider
    {
        /// <summary>
        /// Procedure names for the fetch methods below; most are passed to SqlHelper with bare
        /// argument values that carry no parameter names, so the order of those values is what ties
        /// each one to a procedure parameter.
        /// </summary>
        private static string S_BILLINGPAYMENT_BRIEF_OBJDATASOURCEFT = "Billing_PaymentInfo_ObjDataSourceFt";
        private const string S_GETPAYMENTMODE = "getPaymentMode";
        private static string S_BILLING_RECEIPT_GET_BYBILLINGID_aggr = "Gym_Billing_Receipt_Info_Get_ByBillId_aggr";
        private static string S_BILLING_GET_BILLINGINFO = "gym_billing_getBillingInfo_Invoice";
        private static string S_BILLING_RECEIPT_GET_BYRECEIPTID = "Gym_Billing_Receipt_Info_Get_ByReceiptId";
        private static string S_BILLING_GETPRODUCTS = "gym_billing_getProductInfo";
        private static string S_BILLING_GETPAYMENT = "gym_billing_getPaymentInfo";
        private static string S_BILLING_GETPAYMENT_SINGLE = "gym_billing_getPaymentInfo_Single";
        private static string S_BILLING_ADDITIONALPAYMENT = "gym_billing_getAddtionalpaymet";
        private static string S_BillTransactionHistory = "BillTransactionHistory";
        private static string S_GetMembershipStatusByBillID = "proc_get_membership_by_billid";
        private const string S_PROC_GETGIFTVOUCHER_BYGIFTVOUCHERID = "proc_getgiftvoucher_bygiftvoucherId";

        private const string S_get_PosDecimal_and_Currency = "get_PosDecimal_and_Currency";
        private const string S_proc_Get_Latest5_Prepaid_Transaction = "proc_Get_Latest5_Prepaid_Transaction";

        #region ############FETCH SQL PROC METHODS ############
        //Fetch payment modes
        public static DataTable paymentType_Get(int Id)
        {

            using (MySqlConnection con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, S_GETPAYMENTMODE, Id).Tables[0];
            }
        }
        // For billing payment brief
        public static DataSet objSource_FillGridBriefNew(MySqlParameter[] param)
        {
            using (MySqlConnection con = clsDataProvider.GetConnection())
            {
                // The caller builds the named parameter array, so its names must match the
                // procedure's own parameters.
                return SqlHelper.ExecuteDataset(con, S_BILLINGPAYMENT_BRIEF_OBJDATASOURCEFT, param);
            }
        }
        //fetch Receipt on the basis of billId
        public static DataTable BillingReceipt_GetbyBillId_aggr(int BillId, int tenantId)
        {
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLING_RECEIPT_GET_BYBILLINGID_aggr, BillId, tenantId).Tables[0];
            }
        }
        //Fetches billing
        public static DataTable Billing_Get_BillingInfo(int BillId)
        {
            // Reads through clsDataProvider's othermodules replica accessor, as Get_ProductInfo,
            // Get_BillingPaymentInfo and Get_AdditionalPaymentInfo also do, while the other
            // fetches here use GetConnection.
            using (MySqlConnection Con = clsDataProvider.GetReadReplicaConnection_othermodules())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLING_GET_BILLINGINFO, BillId).Tables[0];
            }
        }
        //Fetch Receipt on the basis of receiptId
        public static DataTable BillingReceipt_GetbyReceiptId(int ReceiptId, int tenantId)
        {
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLING_RECEIPT_GET_BYRECEIPTID, ReceiptId, tenantId).Tables[0];
            }
        }
        //Fetch Billing Product Info
        public static DataTable Get_ProductInfo(int billingId, int tenantId)
        {
            using (MySqlConnection Con = clsDataProvider.GetReadReplicaConnection_othermodules())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLING_GETPRODUCTS, billingId, tenantId).Tables[0];
            }
        }
        //Fetch Billing payment Info
        public static DataTable Get_BillingPaymentInfo(int billingId, int tenantId)
        {
            using (MySqlConnection Con = clsDataProvider.GetReadReplicaConnection_othermodules())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLING_GETPAYMENT, billingId, tenantId).Tables[0];
            }
        }
        //Fetch Billing payment Info
        public static DataTable Get_BillingPaymentInfoSingle(int billingId, int paymentID)
        {
            // Unlike Get_BillingPaymentInfo, which passes a tenant id and reads through the
            // replica accessor, this passes a payment id as its second argument and reads through
            // GetConnection.
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLING_GETPAYMENT_SINGLE, billingId, paymentID).Tables[0];
            }
        }
        //Fetch Additional payment Info
        public static DataTable Get_AdditionalPaymentInfo(int billingId, int paymentID)
        {
            using (MySqlConnection Con = clsDataProvider.GetReadReplicaConnection_othermodules())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLING_ADDITIONALPAYMENT, billingId,paymentID).Tables[0];
            }
        }
        //Fetch BillTransaction History Info
        public static DataTable Get_BillTransactionHistory(int? billingId,int? count)
        {
            // Nullable arguments are passed through as they are; a null billingId or count is not
            // replaced with a default here.
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(Con, S_BillTransactionHistory, billingId,count).Tables[0];
            }
        }

        public static DataTable GetMembershipStatusByBillID(int? billingId,int? tenantid)
        {
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(Con, S_GetMembershipStatusByBillID, billingId, tenantid).Tables[0];
            }
        }

        /// <summary>
        /// Fetches the detail of provided gift voucher
        /// </summary>
        /// <param name="gvid">gift voucher id</param>
        /// <param name="amountpaid">amount</param>
        /// <param name="tenantID">tenant identity</param>
        /// <param name="timezone">timezone</param>
        /// <returns>used to get status</returns>
        ///

        public static string getgiftvoucher(string gvid, string amountpaid, int tenantID, string timezone)
        {
            // strResult starts as "success" and is overwritten by each failing check, so on the
            // local-table path a value still equal to "success" at the end means every check
            // passed, and it is then replaced by the success text; the invalid-id result alone
            // carries a trailing "-1" field.
            DataTable dt = new DataTable();
            string strResult = "success";
            string gvexpiredate = null;

            string strResult1 = "";
            string strMessage = "";
            string strErrorMsg = "";
            string strValue = "";
            string strauthcode = "";

            // Only the emptiness test uses the trimmed id; the length test, the split below and
            // both lookups use gvid untrimmed.
            if (!string.IsNullOrEmpty(gvid.Trim()) && gvid.Length >= 2)
            {
                // The voucher id must have at least two characters; the first two decide the
                // route, so "VG123" goes to the external service with "123" as the numeric part,
                // and a one-character id is reported as invalid.
                string strcheck = gvid.Substring(0, gvid.Length - (gvid.Length - 2));
                string checkinteger = gvid.Substring(2, gvid.Length - 2);
                // The prefix test is case-insensitive, and if Helper.IsNumeric rejects the
                // remainder, the id goes to the local voucher table instead.
                if (strcheck.ToLower() == "vg" && Helper.IsNumeric(checkinteger))
                {
                    //call vouchagram api to check whether voucher is valid or not
                    strMessage = RedeemVouchaGram(Convert.ToString(tenantID), gvid, ref strResult1, ref strMessage, ref strErrorMsg, ref strValue, ref strauthcode);
                    // strMessage now holds the return value of RedeemVouchaGram, which overwrites
                    // whatever that method wrote through the ref strMessage. That value is the
                    // result code ("Failed" for local rejections) or an exception's message, so
                    // any failure yields strErrorMsg followed by "~@@~error"; an empty return
                    // leaves strResult as the bare strErrorMsg.
                    strResult = strErrorMsg;
                    if (!string.IsNullOrEmpty(strMessage) && strMessage.ToLower() != "success")
                    {
                        strResult = strErrorMsg + "~@@~error";
                    }
                    if (strMessage.ToLower() == "success")
                    {
                        // strResult1 carries the same result code the call returned. For example,
                        // amountpaid "500" against voucher value "300" gives the over-amount
                        // error, while "300" gives " ~@@~success~@@~300~@@~" plus the
                        // authorization code; a non-numeric amount or value throws FormatException
                        // out of this method.
                        if (Convert.ToDecimal(amountpaid) > Convert.ToDecimal(strValue) && strResult1 == "success")
                        {
                            strResult = "Value of the Gift Voucher is less than the amount entered in the Amount Paid~@@~error";
                        }
                        else
                        {
                            strResult = " ~@@~success~@@~" + Convert.ToString(strValue) + "~@@~" + strauthcode;
                        }
                    }
                }
                else
                {
                    // On the local path the procedure is called with explicit named parameters,
                    // including a status argument of "1", and only the first returned row is
                    // examined.
                    MySqlParameter[] param = new MySqlParameter[3];
                    param[0] = new MySqlParameter("@par_giftvoucherId", gvid);
                    param[1] = new MySqlParameter("@par_Status", "1");
                    param[2] = new MySqlParameter("@par_Tenantid", tenantID);
                    using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
                    {
                        dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, S_PROC_GETGIFTVOUCHER_BYGIFTVOUCHERID, param).Tables[0];
                    }
                    if (dt.Rows.Count > 0)
                    {
                        // Used = 0 is the only value that lets the voucher continue; any other
                        // value reports it as already used without checking expiry.
                        if (Convert.ToInt16(dt.Rows[0]["Used"]) == 0)
                        {
                            gvexpiredate = Helper.GetValue_Normal(dt.Rows[0]["GVExpiryDate"]);
                            if (!string.IsNullOrEmpty(gvexpiredate))
                            {
                                // Both the expiry and the current time in the given timezone are
                                // formatted as dd-MMM-yyyy and parsed back, which drops the time
                                // of day. A voucher expiring on day D is therefore accepted
                                // throughout D and rejected from D+1, and an empty expiry skips
                                // the check.
                                DateTime svcenddate = Convert.ToDateTime(Convert.ToDateTime(gvexpiredate).ToString("dd-MMM-yyyy"));
                                if (System.DateTime.Compare(svcenddate, Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).DateTime.ToString("dd-MMM-yyyy"))) < 0)
                                {
                                    strResult = "GV has expired~@@~error";
                                }
                            }
                        }
                        else
                        {
                            strResult = "This GV is already used~@@~error";
                        }
                        if (strResult == "success")
                        {
                            // Paying exactly the stored Amount is allowed because the test is
                            // strictly greater: Amount 1000 with amountpaid 1000 returns the
                            // success text with the amount, while 1200 returns the over-amount
                            // error.
                            if (Convert.ToDecimal(amountpaid) > Convert.ToDecimal(dt.Rows[0]["Amount"]) && strResult == "success")
                            {
                                strResult = "Value of the Gift Voucher is less than the amount entered in the Amount Paid~@@~error";
                            }
                            else
                            {
                                strResult = " ~@@~success~@@~" + Convert.ToString(dt.Rows[0]["Amount"]);
                            }
                        }
                    }
                    else
                    {
                        // No matching row gives the same invalid-id result as an id that is too
                        // short.
                        strResult = "Invalid GV Id.~@@~error~@@~-1";
                    }
                }
            }
            else
            {
                strResult = "Invalid GV Id.~@@~error~@@~-1";
            }
            return strResult;

        }

        /// <summary>
        /// Queries the external voucher service about voucherno and reports through the ref
        /// arguments. The return value is the final strResult, or an exception's message (also
        /// copied to strErrorMsg) if anything in the try throws.
        /// </summary>
        private static string RedeemVouchaGram(string tenantid, string voucherno, ref string strResult, ref string strMessage, ref string strErrorMsg, ref string strValue, ref string strauthcode)
        {
            string output = "";
            string url;
            DataTable dtUrl = null;
            System.Net.HttpWebResponse response;
            System.IO.Stream resStream;
            System.IO.StreamReader sr;
            string result;
            string URL_Audit;
            string URL_Check;
            string NoASCII;
            System.Net.HttpWebRequest request;
            try
            {
                url = "";
                dtUrl = null;
                // The service URL is prm_text from the first row of the tenant's gym parameter;
                // with no row, url stays empty, so building the request throws and the catch
                // returns that message.
                dtUrl = Helper.get_gymParameter("Vouchagram", false, tenantid);
                if (dtUrl.Rows.Count > 0)
                {
                    url = Convert.ToString(dtUrl.Rows[0]["prm_text"]);
                }

                //checking voucghagram credit balance is less than debit balance
                Boolean VGCheckStatus = checkvouchagramcreditAvailable(tenantid);

                // Credit is checked before any HTTP call; when it is used up, no request is sent
                // and the method returns "Failed" with the refill message.
                if (VGCheckStatus)
                {
                    response = null;
                    resStream = null;
                    sr = null;
                    result = null;
                    // Both URLs start out identical, and the audit URL differs only if the
                    // configured URL contains "Consume", which is replaced by "QueryHistory". The
                    // first request therefore queries history, and the second, made only for a
                    // valid voucher, goes to the unchanged URL.
                    URL_Check = url + "&shopcode=" + tenantid + "&voucherNumber=" + voucherno;
                    URL_Audit = url + "&shopcode=" + tenantid + "&voucherNumber=" + voucherno;
                    URL_Audit = URL_Audit.Replace("Consume", "QueryHistory");

                    request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL_Audit);
                    request.Method = "GET";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = 0;
                    response = (System.Net.HttpWebResponse)request.GetResponse();
                    resStream = response.GetResponseStream();
                    sr = new System.IO.StreamReader(resStream);
                    result = sr.ReadToEnd();
                    sr.Close();
                    response.Close();
                    NoASCII = null;
                    string[] NoASCII_Split = null;
                    // The response body is trimmed by fixed counts, 20 characters from the front
                    // and 3 from the end, then split on commas into pieces and each piece on
                    // colons, with double quotes removed. A piece "Status":"Valid" yields key
                    // Status and value Valid, a value containing a comma or colon is cut at that
                    // character, and a body shorter than 23 characters throws into the catch.
                    NoASCII = result.Substring(20, result.Length - 20).Substring(0, result.Substring(20, result.Length - 20).Length - 3);
                    NoASCII_Split = NoASCII.Split(new string[] { "," }, StringSplitOptions.None);
                    foreach (string row in NoASCII_Split)
                    {
                        var parts = row.Split(new string[] { ":" }, StringSplitOptions.None);
                        if (parts[0].Replace("\"", "") == "Status")
                        {
                            strResult = parts[1].Replace("\"", "");
                        }
                    }
                    // Status is compared case-insensitively; if no Status key was found, strResult
                    // keeps the value the caller passed in, which from getgiftvoucher is empty,
                    // and control falls to the last else branch.
                    if (strResult.ToLower() == "valid")
                    {
                        // Only a valid voucher triggers the second request; its ResultType,
                        // Message, Value, ErrorMsg and AuthorizationCode fill the ref outputs, and
                        // other keys are ignored.
                        request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL_Check);
                        request.Method = "GET";
                        request.ContentType = "application/x-www-form-urlencoded";
                        request.ContentLength = 0;
                        response = (System.Net.HttpWebResponse)request.GetResponse();
                        resStream = response.GetResponseStream();
                        sr = new System.IO.StreamReader(resStream);
                        result = sr.ReadToEnd();
                        sr.Close();
                        response.Close();
                        NoASCII = result.Substring(20, result.Length - 20).Substring(0, result.Substring(20, result.Length - 20).Length - 3);
                        NoASCII_Split = NoASCII.Split(new string[] { "," }, StringSplitOptions.None);

                        foreach (string row in NoASCII_Split)
                        {
                            var parts_ = row.Split(new string[] { ":" }, StringSplitOptions.None);
                            if (parts_[0].Replace("\"", "") == "ResultType")
                            {
                                strResult = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "Message")
                            {
                                strMessage = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "Value")
                            {
                                strValue = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "ErrorMsg")
                            {
                                strErrorMsg = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "AuthorizationCode")
                            {
                                strauthcode = parts_[1].Replace("\"", "");
                            }
                        }
                    }
                    else if (strResult.ToLower() == "consumed")
                    {
                        // A voucher reported as consumed is rejected if
                        // proc_getGiftVoucher_voucherid returns rows for it locally. Otherwise the
                        // history response already parsed is reused, and the authorization code is
                        // the third colon-separated part of the VoucherHistory piece, so a piece
                        // with fewer parts throws into the catch.
                        MySqlDataReader dr = null;
                        MySqlConnection myNewDbConnection = new MySqlConnection(DataProvider.GetConnectionString());
                        dr = SqlHelper.ExecuteReader(myNewDbConnection, "proc_getGiftVoucher_voucherid", voucherno);

                        if (dr.HasRows)
                        {
                            strMessage = "This voucher is already consumed.";
                            strErrorMsg = "This voucher is already consumed.";
                            strResult = "Failed";
                            strValue = "0";
                        }
                        else
                        {
                            foreach (string row in NoASCII_Split)
                            {
                                var parts_ = row.Split(new string[] { ":" }, StringSplitOptions.None);
                                if (parts_[0].Replace("\"", "") == "ResultType")
                                {
                                    strResult = parts_[1].Replace("\"", "");
                                }
                                else if (parts_[0].Replace("\"", "") == "Message")
                                {
                                    strMessage = parts_[1].Replace("\"", "");
                                }
                                else if (parts_[0].Replace("\"", "") == "Value")
                                {
                                    strValue = parts_[1].Replace("\"", "");
                                }
                                else if (parts_[0].Replace("\"", "") == "ErrorMsg")
                                {
                                    strErrorMsg = parts_[1].Replace("\"", "");
                                }
                                else if (parts_[0].Replace("\"", "") == "VoucherHistory")
                                {
                                    strauthcode = parts_[2].Replace("\"", "");
                                }
                            }
                        }
                        myNewDbConnection.Close();
                        myNewDbConnection.Dispose();
                    }
                    else if (strResult.ToLower() == "invalid")
                    {
                        // Invalid and expired statuses become "Failed" with fixed messages and
                        // value "0", and no second request is made.
                        strMessage = "This voucher is invalid.";
                        strErrorMsg = "This voucher is invalid.";
                        strResult = "Failed";
                        strValue = "0";

                    }
                    else if (strResult.ToLower() == "expired")
                    {
                        strMessage = "This voucher is expired.";
                        strErrorMsg = "This voucher is expired.";
                        strResult = "Failed";
                        strValue = "0";
                    }
                    else
                    {
                        // Any other status reuses the history response as the consumed case does,
                        // but accepts a VoucherHistory piece of two parts (quotes and "[]"
                        // removed) or three parts (the last one taken); other lengths leave the
                        // authorization code unchanged.
                        foreach (string row in NoASCII_Split)
                        {
                            var parts_ = row.Split(new string[] { ":" }, StringSplitOptions.None);
                            if (parts_[0].Replace("\"", "") == "ResultType")
                            {
                                strResult = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "Message")
                            {
                                strMessage = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "Value")
                            {
                                strValue = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "ErrorMsg")
                            {
                                strErrorMsg = parts_[1].Replace("\"", "");
                            }
                            else if (parts_[0].Replace("\"", "") == "VoucherHistory")
                            {
                                if (parts_.Length == 2)
                                {
                                    strauthcode = parts_[1].Replace("\"", "").Replace("[]", "");
                                }
                                else if (parts_.Length == 3)
                                {
                                    strauthcode = parts_[2].Replace("\"", "");
                                }
                            }
                        }
                    }
                }
                else
                {
                    strMessage = "The credit limit for redeeming Vouchgram vouchers has been crossed. In order to redeem further vouchers, kindly refill the credit.";
                    strErrorMsg = "The credit limit for redeeming Vouchgram vouchers has been crossed. In order to redeem further vouchers, kindly refill the credit.";
                    strResult = "Failed";
                    strValue = "0";
                }
                // Returning strResult itself means the ref strResult seen by getgiftvoucher and
                // the returned text are the same string on this path.
                output = strResult;

                return output;
            }
            catch (Exception ex)
            {
                // Any failure lands here: a bad URL, an HTTP error status (which GetResponse
                // raises as WebException), a short body or a missing split part. The message
                // becomes both the return value and strErrorMsg, which getgiftvoucher turns into
                // an error result.
                output = ex.Message;
                strErrorMsg = output;
                return output;
            }
        }

        private static bool checkvouchagramcreditAvailable(string tenantId)
        {
            // Credit counts as available only while debit stays below credit, both read from the
            // first row of proc_getvgamountused. With no row both stay 0 and the check fails; for
            // example, credit 10000 with debit 9999.50 passes and debit 10000 fails.
            bool bStatus = true;
            decimal credit, debit;
            credit = 0;
            debit = 0;
            using (MySqlConnection Con = DataProvider.GetConnection())
            {
                using (MySqlDataReader Dr = SqlHelper.ExecuteReader(Con, "proc_getvgamountused", tenantId))
                {
                    if (Dr.HasRows)
                    {
                        Dr.Read();
                        credit = Convert.ToDecimal(Dr["credit"]);
                        debit = Convert.ToDecimal(Dr["debit"]);
                    }

                    // Every failed check sends the notification again, so each blocked redemption
                    // attempt produces one mail.
                    if (debit >= credit)
                    {
                        bStatus = false;
                        sendVouchagramNotification(tenantId);
                    }
                    Dr.Close();
                }
            }

            return bStatus;
        }

        private static void sendVouchagramNotification(string tenantid)
        {

            // Recipients come from the Emails column of the first row of
            // Proc_vauchagramnotification_mail and are passed as one string to
            // Helper.SendMailWithAnyMailId; with no row, an empty recipient string is passed. The
            // subject and body are fixed text that repeat the message RedeemVouchaGram reports.
            string mailid = "";

            MySqlDataReader dr = null;

            dr = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), "Proc_vauchagramnotification_mail");
            if (dr.HasRows)
            {
                dr.Read();
                mailid = Convert.ToString(dr["Emails"]);
            }
            dr.Close();
            string mailContent = "Dear All <br /><br /> The credit limit for redeeming Vouchgram vouchers has been crossed. In order to redeem further vouchers, kindly refill the credit.<br /><br /> Best Regards";

            Helper.SendMailWithAnyMailId("no-reply@notifications.example", mailid, mailContent, "Vauchagram credit is not available", tenantid, null, null);
          
        }
        /// <summary>
        /// Get all the BILLING PAYMENT Brief
        /// </summary>
        /// <returns>DataTable</returns>
        public static DataTable Get_BillingBrief_MakePayment_ByBillingId(string tenantid, string memberId, string bill_id)
        {
            // S_BILLINGPAYMENT_BRIEF_ByBillingId is declared after this method; that works because
            // static field initializers run before the class's static members are first used.
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(Con, S_BILLINGPAYMENT_BRIEF_ByBillingId, tenantid, memberId, bill_id).Tables[0];
            }
        }
        private static string S_BILLINGPAYMENT_BRIEF_ByBillingId = "Billing_PaymentInfo_ByBillingId";
        #endregion

        public static DataSet Get_Posdecimal_and_Currency_Getall(int tenantid, string value)
        {
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                // Returns the whole DataSet, so every result set the procedure produces is kept,
                // unlike the Tables[0] fetches above.
                return SqlHelper.ExecuteDataset(Con, S_get_PosDecimal_and_Currency, tenantid, value);
            }
        }
        public static DataSet Get_LatestPrepaidTransaction_Getall(int _companyid, int tenantid, int enquiryid)
        {
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(Con, S_proc_Get_Latest5_Prepaid_Transaction, _companyid, tenantid, enquiryid);
            }
        }

        #region ############INSERT SQL PROC METHODS ############

        public static string S_BILLLINK_INSERT = "gym_billingLink_insert";
        public static int Insert_BillingLink(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Runs on the caller's transaction and its connection; the scalar is converted through
            // its string form, so it must read as an integer such as "42".
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_BILLLINK_INSERT, param).ToString());
        }

        public static string S_PROC_UPDATE_GYM_MEMBERCOMMON_BALANCE = "proc_update_gym_membercommon_balance";
        public static int update_Member_Common_balance(MySqlTransaction tran, MySqlParameter[] param)
        {
            // If the scalar comes back null, Convert.ToInt32 yields 0, so a procedure that returns
            // no value reads as 0 here.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_UPDATE_GYM_MEMBERCOMMON_BALANCE, param));
        }

        public static string S_PROC_PREPAID_DEPOSIT_AMOUNT_TRANSACTION_INSERT = "proc_prepaid_deposit_amount_transaction_insert";
        public static int insert_Prepaid_Deposit_Ampunt_transaction(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_PREPAID_DEPOSIT_AMOUNT_TRANSACTION_INSERT, param));
        }
        #endregion

        #region ############SELECT SQL PROC METHODS ############
        public static string S_PROC_billing_Payment_Count = "billing_Payment_Count";
        public static DataTable getpaymentDetails(MySqlParameter[] Param)
        {
            using (MySqlConnection Con = clsDataProvider.GetConnection())
            {
                // Param is a named parameter array built by the caller; only the first result
                // table is returned.
                return SqlHelper.ExecuteDataset(Con, S_PROC_billing_Payment_Count, Param).Tables[0];
            }
        }



        /// <summary>
        /// The procedure name contains spaces, so it is wrapped in MySQL backticks to form a valid
        /// identifier.
        /// </summary>
        public static string S_PROC_CANCEL_SINGLE_PAYMENT = "`Cancel single payment`";
        public static int cancelPayment(MySqlParameter[] param, MySqlTransaction trans)
        {
            int value = 0;
            try
            {
                // A failure propagates to the caller with its exception type unchanged, leaving
                // commit or rollback of trans to the caller; on success the scalar becomes the
                // return value.
                value = Convert.ToInt32(SqlHelper.ExecuteScalar(trans, S_PROC_CANCEL_SINGLE_PAYMENT, param));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }

        public static string S_PROC_GET_RECEIPT_PAYMENTS_BYPAYMENT_ID = "Proc_Get_ReceiptPaymentsBypaymentId";
        public static DataTable getPaymentsDetailsByPaymentId(MySqlParameter[] param, MySqlTransaction trans)
        {
            DataTable value = new DataTable();
            try
            {
                // Running on trans means the query sees changes made earlier in the same
                // transaction, such as a cancelPayment call on it, before they are committed.
                value = SqlHelper.ExecuteDataset(trans, S_PROC_GET_RECEIPT_PAYMENTS_BYPAYMENT_ID, param).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }
        #endregion
    }
}
