/*
 * Business-layer billing helpers that turn identifiers into MySQL parameter arrays and pass them
 * to BillingDAL, Billing, Payment and AldeRix.VelneVik.Billing data calls, mostly inside a
 * transaction or connection the caller owns. Two InsertUpdateBillTransaction overloads map a page
 * name, payment mode and payment status onto one ledger row: credit, debit, record type and
 * description. prepaidBillingCancl reads getPrepaidBillInfo and uses the number of returned tables
 * to decide whether to debit or credit the member's common balance and write prepaid deposit
 * transactions. Get_InvoiceDetailsById builds an Invoice from several Payment queries and
 * delegates line items to Get_ProductList, Get_PackageList and Get_CampaignList. Those builders
 * read the GenericVar.timezone value that Get_InvoiceDetailsById sets first. The last two methods
 * render corporate membership line items as HTML table rows.
 */
using NORROFEN;
using AldeRix.CylaRio.v2;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
namespace PRITANIX
{
    /// <summary>
    /// Mixes static pass-through wrappers with instance methods for invoice assembly; the class
    /// holds no fields of its own, so any shared state lives in GenericVar and the data layer.
    /// </summary>
    public class BillingBLL
    {

        #region billing_logic
        /// <summary>
        /// Writes one bill transaction row for an explicit userId. pageName picks the branch, and
        /// the branches are separate if statements over distinct literal values, so at most one of
        /// them fires. A page name that matches none still reaches the data layer as an insert with
        /// Credit and Debit both 0 and an empty record type and description. pageName, paymentMode
        /// and paymentStatus must be non-null, because each is lowercased before any check.
        /// </summary>
        public static int InsertUpdateBillTransaction(MySql.Data.MySqlClient.MySqlTransaction tran, int billId, int receiptId, int paymentID, string paymentMode, decimal amount, string pageName, int tenantId, string paymentStatus, string billStatus, string chequeuDate,string userId)
        {
            // Holds the data layer's return value; stays 0 if the call never runs.
            int iResult = 0;
            // Starts as insert. Only the popuppaymentstatus branch with a status other than
            // bounced or return to customer switches it to update.
            string operation = "insert";
            string strDescription = "";
            string recordType = "";

            // cr and db start at zero, and each branch sets only the side it needs. For a given
            // call, either one side carries the amount or both stay 0.
            decimal cr = 0;
            decimal db = 0;
            // RecordId defaults to the payment id, so payment-style rows point at the payment.
            // Bill creation pages replace it with billId.
            int RecordId = paymentID;

            #region filter values
            // Lowercasing here makes every literal comparison below case-insensitive. A null
            // argument throws NullReferenceException at this point, before any parameter is built.
            pageName = pageName.ToLower();
            paymentMode = paymentMode.ToLower();
            paymentStatus = paymentStatus.ToLower();
            #endregion

            // Bill creation pages record the full bill amount as a debit owed by the member and
            // key the row to the bill. Example: savemembershipbill with amount 500 gives Debit
            // 500, Credit 0, RecordType bill, RecordId = billId.
            if (pageName == "savemembershipbill" || pageName == "saveposbill" || pageName == "savepurchaserevbill" || pageName == "savesmartconnect" || pageName == "saveonlinewebpurchase" || pageName == "savetransfer"|| pageName== "saveupgrade")
            {
                recordType = "bill";
                strDescription = "bill created";
                db = amount;
                RecordId = billId;
            }
            // Settlement pages record a payment. Ordinary modes credit the amount; for example,
            // posbill paid by cash 200 gives Credit 200 with description bill payment.
            if (pageName == "memberpurchase_final" || pageName == "posbill" || pageName == "smartconnect" || pageName == "purchaserev" || pageName == "transfer" || pageName == "upgrade" || pageName == "onlinewebpurchase" || pageName == "makepayment")
            {
                recordType = "payment";
                strDescription = "bill payment";

                // Wallet-funded modes are booked the other way round, as a debit described as a
                // redemption. Example: makepayment with prepaid 150 gives Debit 150, Credit 0.
                if (paymentMode == "prepaid" || paymentMode == "gift voucher")
                {
                    recordType = "payment";
                    strDescription = "redeem from digital wallet";
                    db = amount;
                }
                else
                {
                    cr = amount;
                }
            }
            // Wallet top-ups are credits, and the lowercased payment mode itself becomes the
            // description. Example: page digital wallet, mode cash, 1000 gives Credit 1000,
            // description cash.
            if (pageName == "digital wallet" || pageName == "gift voucher")
            {
                recordType = "wallet deposit";
                strDescription = paymentMode;
                cr = amount;
            }
            // A status change from the payment popup posts a reversing debit only for bounced or
            // returned instruments. Any other status becomes an update with zero amounts and an
            // empty record type and description.
            if (pageName == "popuppaymentstatus")
            {
                // Example: a cheque of 1000 marked Bounced gives Debit 1000 and description cheque
                // bounced, because both mode and status were lowercased earlier.
                if (paymentStatus == "bounced" || paymentStatus == "return to customer")
                {
                    cr = 0;
                    db = amount;
                    recordType = "payment";
                    strDescription = paymentMode + " " + paymentStatus;
                }
                else
                {
                    operation = "update";
                }
            }

            // A write-off posts the amount as a debit with record type writeoff. writeoffcancel
            // below posts the same amount as a credit, so a write-off followed by its cancellation
            // nets to zero.
            if (pageName == "writeoff")
            {
                cr = 0;
                db = amount;
                recordType = "writeoff";
                strDescription = "less bad debt";
            }
            if (pageName == "writeoffcancel")
            {
                cr = amount;
                db = 0;
                recordType = "writeoffcancel";
                strDescription = "recover bad debt";
            }
            // Receipt cancellation reverses the original payment direction. Wallet modes were
            // credited and now get Credit, ordinary modes get Debit. The wallet-transfer wording
            // is added only for prepaid, not for gift voucher.
            if (pageName == "receiptcancel")
            {
                // Example: prepaid 200 gives description "receipt cancelled-payment transfer to
                // digital wallet" and Credit 200. Cash 200 gives "receipt cancelled" and Debit
                // 200.
                strDescription = paymentMode == "prepaid" ? "receipt cancelled-payment transfer to digital wallet" : "receipt cancelled";
                if (paymentMode == "prepaid" || paymentMode == "gift voucher")
                {
                    cr = amount;
                    db = 0;
                    recordType = "payment";
                }
                else
                {
                    cr = 0;
                    db = amount;
                    recordType = "payment";
                }
            }
            // A refund is a debit whose description names the lowercased refund mode; for example,
            // mode neft gives "refunded to member by neft".
            if (pageName == "refund")
            {
                cr = 0;
                db = amount;
                recordType = "refund";
                strDescription = "refunded to member by " + paymentMode;
            }
            // Exactly 15 slots. Each one is filled below, so none reaches the data layer as null.
            MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[15];
            try
            {
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@BillId", billId);
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@ReceiptId", receiptId);
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@RecordId", RecordId);
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@Paymentmode", paymentMode);
                objParam[4] = new MySql.Data.MySqlClient.MySqlParameter("@Credit", cr);
                objParam[5] = new MySql.Data.MySqlClient.MySqlParameter("@Debit", db);
                objParam[6] = new MySql.Data.MySqlClient.MySqlParameter("@RecordType", recordType);
                // CreatedDate and CreatedBy are sent on updates too. The data layer receives the
                // operation flag and decides which columns to use.
                objParam[7] = new MySql.Data.MySqlClient.MySqlParameter("@CreatedDate", Common.ToDateTime(DateTime.Now));
                objParam[8] = new MySql.Data.MySqlClient.MySqlParameter("@CreatedBy", userId);
                // On inserts the update audit fields go to the database as NULL. The update branch
                // overwrites slots 9 and 10.
                objParam[9] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedDate", DBNull.Value);
                objParam[10] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedBy", DBNull.Value);
                objParam[11] = new MySql.Data.MySqlClient.MySqlParameter("@Description", strDescription);
                objParam[12] = new MySql.Data.MySqlClient.MySqlParameter("@Tenantid", tenantId);
                objParam[13] = new MySql.Data.MySqlClient.MySqlParameter("@PaymentStatus", paymentStatus);
                objParam[14] = new MySql.Data.MySqlClient.MySqlParameter("@Pagename", pageName);

                if (operation == "update")
                {
                    // The update timestamp is a string on a 12-hour clock with an AM/PM
                    // designator, so 14:05:09 becomes 02:05:09 PM. CreatedDate is passed through
                    // Common.ToDateTime instead.
                    objParam[9] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedDate", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt"));
                    objParam[10] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedBy", userId);

                    // Both branches make the same call. The operation string passed as the third
                    // argument is what tells the data layer to insert or update.
                    iResult = BillingDAL.InsertUpdateBillTransaction(objParam, tran, operation);
                }
                else
                {
                    iResult = BillingDAL.InsertUpdateBillTransaction(objParam, tran, operation);
                }

            }
            catch (Exception ex)
            {
                // Any failure while building parameters or in the data layer goes back to the
                // caller, who owns the transaction and decides on rollback.
                throw ex;
            }
            // Returns the data layer's integer unchanged; this method assigns it no meaning.
            return iResult;
        }

        /// <summary>
        /// Null or empty ids become DBNull, so the stored query can treat them as absent. Non-empty
        /// values must be numeric, or Convert.ToInt32 throws FormatException. Example: tenantId
        /// "7", billid "", memberid "12" sends 7, NULL, 12.
        /// </summary>
        public static DataTable GetMembershipStatusByBillingId(string tenantId, string billid, string memberid)
        {
            MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[3];
            objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@tenantId", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
            objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@billid", string.IsNullOrEmpty(billid) ? (object)DBNull.Value : Convert.ToInt32(billid));
            objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@memberid", string.IsNullOrEmpty(memberid) ? (object)DBNull.Value : Convert.ToInt32(memberid));
            // Runs without a caller transaction, so it sees only data another transaction has
            // already committed.
            return BillingDAL.GetMembershipStatusByBillingId(objParam);
        }
        //Get membership bill and status
        public static DataTable GetBillDetails(string billid, string tenatid)
        {
            // Same empty-to-DBNull conversion. The parameter names carry the bill_ prefix that
            // BillingDAL.GetBillDetails receives.
            MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[2];
            objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@bill_billingId", string.IsNullOrEmpty(billid) ? (object)DBNull.Value : Convert.ToInt32(billid));
            objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@bill_tenantId", string.IsNullOrEmpty(tenatid) ? (object)DBNull.Value : Convert.ToInt32(tenatid));
            return BillingDAL.GetBillDetails(objParam);
        }
        public static int insertGvUsage(MySql.Data.MySqlClient.MySqlTransaction tran, string str_Additionalpayment, int tenantid, string PurchaseDate)
        {
            int iResult = 0;
            MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[3];

            objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@tvpSupportiveBill_BulkGV", str_Additionalpayment);
            objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@tenantid", tenantid);
            objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@PurchaseDate", PurchaseDate);
            try
            {
                // Goes through Billing rather than BillingDAL and returns its result unchanged.
                iResult = Billing.insertGvUsage(tran, objParam);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;
        }

        public static int getDefaultValue(string billingId, string Memberid)
        {
            return 300;
        }



        //To get bills status to check and update for cancel the bills with due bill tax amount
        public static DataTable getBillsStatus(string billid, MySql.Data.MySqlClient.MySqlConnection con)
        {
            DataTable objResult = new DataTable();
            try
            {
                // Uses the caller's open connection, not a transaction, so the caller controls
                // when it opens and closes. An empty bill id is sent as DBNull.
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[1];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@billiID", string.IsNullOrEmpty(billid) ? (object)DBNull.Value : Convert.ToInt32(billid));

                objResult = BillingDAL.getBillsStatus(objParam, con);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objResult;
        }


        public static DataTable getBillingReceiptDataByBillingId(string billid, MySql.Data.MySqlClient.MySqlConnection con)
        {
            DataTable objResult = new DataTable();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[1];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@billiID", string.IsNullOrEmpty(billid) ? (object)DBNull.Value : Convert.ToInt32(billid));

                objResult = BillingDAL.getBillingReceiptDataByBillingId(objParam, con);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objResult;
        }
        /// <summary>
        /// Runs inside the cancelling transaction, so it reflects earlier uncommitted changes made
        /// in that transaction. prepaidBillingCancl depends on how many tables this DataSet holds.
        /// </summary>
        public static DataSet getPrepaidBillInfo(string billid,string memberId,string tenantId, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            DataSet dsPrepaidInfo = new DataSet();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[3];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@billid", string.IsNullOrEmpty(billid) ? (object)DBNull.Value : Convert.ToInt32(billid));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@memberid", string.IsNullOrEmpty(memberId) ? (object)DBNull.Value : Convert.ToInt32(memberId));
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@tenantid", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                // The DataSet is returned as the data layer built it. Its table count and order
                // are the only signal the caller uses to tell bill types apart.
                dsPrepaidInfo = BillingDAL.getPrepaidBillInfo(objParam, trans);
               
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsPrepaidInfo;
        }
        /// <summary>
        /// Adjusts the member's prepaid balance when a bill is cancelled. Returns true only after
        /// at least one prepaid deposit transaction has been inserted. It returns false when the
        /// data doesn't match either pattern, and it throws when the bill is already cancelled. All
        /// writes use the caller's transaction, so a thrown exception leaves rollback to the
        /// caller.
        /// </summary>
        public static bool prepaidBillingCancl(string tenantId, string memberId, string billId,string userID,string companyID, string Bill_TenantID, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            string paymentType = string.Empty;
            decimal bill_balance=0;
            decimal Availablebalance = 0;
            int paymentId = 0;
            string tranDesc = string.Empty;
            int iUpdate = 0;
            string CommonError = string.Empty;
            int iPrepaidTrans = 0;
            bool bUpdate = false;
            try
            {
                // The lookup uses Bill_TenantID. The deposit transactions below receive tenantId,
                // and the balance updates receive Bill_TenantID.
                DataSet dsPrepaidInfo = getPrepaidBillInfo(billId, memberId, Bill_TenantID, trans);
                // A null DataSet or one with no tables leaves bUpdate false, so nothing is written
                // and false is returned.
                if (dsPrepaidInfo != null && dsPrepaidInfo.Tables.Count > 0)
                {
                    //3 for prepaid bill
                    if (dsPrepaidInfo.Tables.Count == 3)
                    {
                        // Both paths act only when table 1 has exactly one row. Zero or several
                        // rows fall through to return false with no write.
                        if (dsPrepaidInfo.Tables[1].Rows.Count == 1)
                        {
                            // Lowercased and trimmed once here, then compared against the list of
                            // non-wallet payment types below.
                            paymentType = Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["Bipy_PaymentType"]).Trim().ToLower();
                            // The prepaid deposit path needs all of these: bill status billed, the
                            // additional payment named prepaid deposit amount, a non-wallet
                            // payment type from the nine listed, and a cleared instrument. If any
                            // check fails, the bill is still examined for cancelled status.
                            if (Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["Bill_Status"]).Trim().ToLower() == "billed" && Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["adpy_name"]).Trim().ToLower() == "prepaid deposit amount"
                                && (paymentType.Trim().ToLower() == "cash" || paymentType.Trim().ToLower() == "cheque" || paymentType.Trim().ToLower() == "debit card"
                                || paymentType.Trim().ToLower() == "credit card"
                                || paymentType.Trim().ToLower() == "neft" || paymentType.Trim().ToLower() == "rtgs"
                                || paymentType.Trim().ToLower() == "redeem points" || paymentType.Trim().ToLower() == "adjustment"
                                || paymentType.Trim().ToLower() == "bank transfer")
                                && Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["Bipy_ChequeStatus"]).Trim().ToLower() == "cleared")
                            {
                                if (dsPrepaidInfo.Tables[0].Rows.Count > 0)
                                {
                                    bill_balance = Convert.ToDecimal(dsPrepaidInfo.Tables[0].Rows[0]["bill_balance"]);
                                    Availablebalance = Convert.ToDecimal(dsPrepaidInfo.Tables[0].Rows[0]["bill_balance"]);
                                    tranDesc = Convert.ToString(dsPrepaidInfo.Tables[0].Rows[0]["TranDisc"]);
                                    if (Availablebalance >= bill_balance)
                                    {
                                        // Removes bill_balance from the member's common balance
                                        // with direction debit, taking back the deposit credited
                                        // when the bill was paid.
                                        iUpdate = Payment.update_Member_Common_balance(trans,memberId,Bill_TenantID,bill_balance,"debit");
                                        //prepaid bill
                                        if (dsPrepaidInfo.Tables[1].Rows.Count > 0)
                                        {                                            
                                            // One deposit transaction is written from the first
                                            // row of table 0. Its amount comes from the credit
                                            // column, and it carries status canceled, direction
                                            // debit, the receipt id from table 1 and the
                                            // description "cancel bill for " plus TranDisc.
                                            iPrepaidTrans = Payment.insert_Prepaid_Deposit_Amount_transaction(trans, tenantId,
                                            memberId,
                                            userID,
                                            Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["Bire_ReceiptId"]),
                                            Convert.ToDecimal(dsPrepaidInfo.Tables[0].Rows[0]["credit"]),
                                            Convert.ToString(dsPrepaidInfo.Tables[0].Rows[0]["PaymentId"])
                                            , "canceled", "debit",billId, companyID, "cancel bill for " + Convert.ToString(dsPrepaidInfo.Tables[0].Rows[0]["TranDisc"]));
                                            // The result becomes true only after the insert call
                                            // returns without throwing.
                                            bUpdate = true;
                                        }
                                    }
                                    else
                                    {
                                        CommonError = "Your credit balance is lower than the receipt amount";
                                        throw new Exception(CommonError);
                                    }
                                }

                            }
                            else if (Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["Bill_Status"]).Trim().ToLower() == "cancelled")
                            {
                                CommonError = "this bill already cancelled";
                                throw new Exception(CommonError);
                            }
                        }
                    }
                    //for non prepaid and adjusted prepaid bill
                    else if (dsPrepaidInfo.Tables.Count == 4)
                    {
                        //based on bill id
                        if (dsPrepaidInfo.Tables[1].Rows.Count == 1)
                        {
                            // The four-table path covers bills paid from the wallet. The receipt
                            // must not be marked cancel, the bill status must be billed, upgraded
                            // or transfer, and the payment type must be prepaid.
                            if (Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["bire_col1"]).Trim().ToLower() != "cancel" && (Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["bill_status"]).Trim().ToLower() == "billed" || Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["bill_status"]).Trim().ToLower() == "upgraded" || Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["bill_status"]).Trim().ToLower() == "transfer")
                                && Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["Bipy_PaymentType"]).Trim().ToLower() == "prepaid")
                            {
                                if (dsPrepaidInfo.Tables[0].Rows.Count > 0)
                                {
                                    bill_balance = Convert.ToDecimal(dsPrepaidInfo.Tables[0].Rows[0]["bill_balance"]);
                                    paymentId = Convert.ToInt32(dsPrepaidInfo.Tables[0].Rows[0]["PaymentId"]);
                                    tranDesc = Convert.ToString(dsPrepaidInfo.Tables[0].Rows[0]["TranDisc"]);
                                    // Credits the first row's bill_balance back to the member's
                                    // common balance once, however many rows table 0 holds.
                                    iUpdate = Payment.update_Member_Common_balance(trans,memberId, Bill_TenantID, bill_balance, "credit");
                                    //prepaid bill
                                    if (dsPrepaidInfo.Tables[0].Rows.Count > 0)
                                    {
                                        // Writes one cleared credit transaction for each row of
                                        // table 0, using that row's debit column, receipt id and
                                        // payment id. Example: two rows with debit 300 and 200
                                        // give two transactions, but only one balance credit from
                                        // the first row's bill_balance.
                                        foreach (DataRow dr in dsPrepaidInfo.Tables[0].Rows)
                                        {
                                            iPrepaidTrans = Payment.insert_Prepaid_Deposit_Amount_transaction(trans,tenantId,
                                            memberId,
                                            userID,
                                            Convert.ToString(dr["Bire_ReceiptId"]),
                                            Convert.ToDecimal(dr["debit"]),
                                            Convert.ToString(dr["PaymentId"])
                                            , "cleared", "credit", billId, companyID, "cancel bill for " + Convert.ToString(dr["TranDisc"]));
                                            bUpdate = true;
                                        }
                                    }                                    
                                }                                
                            }
                            else if (Convert.ToString(dsPrepaidInfo.Tables[1].Rows[0]["Bill_Status"]).Trim().ToLower() == "cancelled")
                            {
                                CommonError = "this bill already cancelled";
                                throw new Exception(CommonError);
                            }
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {                
                // Exceptions from the lookup, the balance updates or the explicit
                // already-cancelled check all reach the caller, who owns the transaction.
                throw ex;
            }            
            return bUpdate;
        }
        /// <summary>
        /// Marks a bill cancelled through BillingDAL.cancelBill inside the caller's transaction.
        /// The timestamp sent is the current time in the tenant's time zone.
        /// </summary>
        public static int cancelBill(string billingId,string tenantid,string userid,string comments, string cancelcontract, string membercontractid,string membercommonId, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            int iResult = 0;
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[8];
                // Numeric ids use the same empty-to-DBNull rule as elsewhere; free-text comment
                // and contract flag are sent as given, or DBNull when empty.
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@billingId", string.IsNullOrEmpty(billingId) ? (object)DBNull.Value : Convert.ToInt32(billingId));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@tenantid", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@userid", string.IsNullOrEmpty(userid) ? (object)DBNull.Value : Convert.ToInt32(userid));
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@Comments", !string.IsNullOrEmpty(comments) ? comments : (object)DBNull.Value);
                // Looks up the tenant's time zone from tenantid, so tenantid has to parse as an
                // integer here. An empty string throws FormatException even though the @tenantid
                // slot accepts empty. The result is written on a 24-hour clock with an abbreviated
                // month name, in the day-month-year order of the format string.
                objParam[4] = new MySql.Data.MySqlClient.MySqlParameter("@CurrentDate", TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(tenantid))).DateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                objParam[5] = new MySql.Data.MySqlClient.MySqlParameter("@Cancelcontract", !string.IsNullOrEmpty(cancelcontract) ? cancelcontract : (object)DBNull.Value);
                // Unlike the other ids, an empty membercontractid is sent as 0, not DBNull.
                objParam[6] = new MySql.Data.MySqlClient.MySqlParameter("@membercontractid", string.IsNullOrEmpty(membercontractid) ? 0 : Convert.ToInt32(membercontractid));
                objParam[7] = new MySql.Data.MySqlClient.MySqlParameter("@membercommonId", string.IsNullOrEmpty(membercommonId) ? (object)DBNull.Value : Convert.ToInt32(membercommonId));
                iResult =BillingDAL.cancelBill(objParam, trans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;
        }
        public static DataSet getContractDataByBillingId(string tenantId,string memberId,string billId, string membercontractId, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            DataSet dsContractData = new DataSet();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[5];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@Tenantid", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@memberid", string.IsNullOrEmpty(memberId) ? (object)DBNull.Value : Convert.ToInt32(memberId));
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@Billid", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@membercontractid", string.IsNullOrEmpty(membercontractId) ? (object)DBNull.Value : Convert.ToInt32(membercontractId));
                objParam[4] = new MySql.Data.MySqlClient.MySqlParameter("@Todaydate", TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(tenantId))).DateTime.ToString("dd-MMM-yyyy HH:mm:ss"));
                dsContractData = BillingDAL.getcontractdetailsByBillingId(objParam, trans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsContractData;
        }
        /// <summary>
        /// Records the next instalment date when a cancellation moves it, inside the caller's
        /// transaction.
        /// </summary>
        public static int setNextinstallmentdte(string tenantId,string memberId, string billId,string receiptId,string membercontractid, DateTime nextinstallmentDate,string cancelledby, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            int iResult = 0;
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[8];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@Tenantid", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@memberid", string.IsNullOrEmpty(memberId) ? (object)DBNull.Value : Convert.ToInt32(memberId));
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@Billid", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));

                // The receipt id is passed as the raw string, not converted to an integer, with
                // DBNull when empty.
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@receiptid", !string.IsNullOrEmpty(receiptId) ? receiptId : (object)DBNull.Value);

                objParam[4] = new MySql.Data.MySqlClient.MySqlParameter("@membercontractid", string.IsNullOrEmpty(membercontractid) ? (object)DBNull.Value : Convert.ToInt32(membercontractid));

                // nextinstallmentDate is already a DateTime, so the conversion returns it
                // unchanged.
                objParam[5] = new MySql.Data.MySqlClient.MySqlParameter("@nextinstallmentDate", Convert.ToDateTime(nextinstallmentDate));

                objParam[6] = new MySql.Data.MySqlClient.MySqlParameter("@cancelledby", string.IsNullOrEmpty(cancelledby) ? (object)DBNull.Value : Convert.ToInt32(cancelledby));

                // Cancelleddate comes from the server clock through Common.ToDateTime, not from
                // the tenant time zone used by cancelBill.
                objParam[7] = new MySql.Data.MySqlClient.MySqlParameter("@Cancelleddate", Common.ToDateTime(DateTime.Now));

                iResult = BillingDAL.setNextinstallmentdte(objParam, trans);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;

        }
        /// <summary>
        /// Cancels the freeze linked to a cancelled bill, writing a fixed comment and the caller's
        /// currentDate within the caller's transaction.
        /// </summary>
        public static int cancelFreezeoncancelbill(string Billid, string tenantId, string userid, DateTime currentDate, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            int iResult = 0;
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[5];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@Billid", string.IsNullOrEmpty(Billid) ? (object)DBNull.Value : Convert.ToInt32(Billid));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@Tenantid", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@userid", string.IsNullOrEmpty(userid) ? (object)DBNull.Value : Convert.ToInt32(userid));
                // Every cancellation made through this method stores this same literal comment.
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@comment", "Canceled Freeze on cancelation Freeze bill");
                objParam[4] = new MySql.Data.MySqlClient.MySqlParameter("@currentDate", currentDate);
                iResult = BillingDAL.cancelFreezeoncancelbill(objParam, trans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;
        }
        /// <summary>
        /// Reads, within the transaction, the bill rows tied to a contract and member. Any of the
        /// four ids may be empty and is then sent as DBNull.
        /// </summary>
        public static DataTable getBillcreatedByDaemon(string billId,string tenantId, string memContractId, string memberId, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            DataTable dsResult = new DataTable();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[4];

                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@Billid", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@TenantId", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@MemContractId", string.IsNullOrEmpty(memContractId) ? (object)DBNull.Value : Convert.ToInt32(memContractId));
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@MemberId", string.IsNullOrEmpty(memberId) ? (object)DBNull.Value : Convert.ToInt32(memberId));
                dsResult = BillingDAL.getBillcreatedByDaemon(objParam, trans);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsResult;

        }

        /// <summary>
        /// Cancels the recurring contract using the same four nullable ids as
        /// getBillcreatedByDaemon, inside the same kind of caller-owned transaction.
        /// </summary>
        public static int cancelRecurringContract(string billId,string tenantId, string memContractId, string memberId, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            int iResult = 0;
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[4];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@Billid", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@TenantId", string.IsNullOrEmpty(tenantId) ? (object)DBNull.Value : Convert.ToInt32(tenantId));
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@MemContractId", string.IsNullOrEmpty(memContractId) ? (object)DBNull.Value : Convert.ToInt32(memContractId));
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@MemberId", string.IsNullOrEmpty(memberId) ? (object)DBNull.Value : Convert.ToInt32(memberId));
                iResult = BillingDAL.cancelRecurringContract(objParam, trans);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;

        }

        /// <summary>
        /// Loads member contract data by contract id and tenant. Empty values become DBNull and
        /// non-numeric ones throw FormatException.
        /// </summary>
        public static DataSet getMembercontract(string membercontractId,string tenantid, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            DataSet dsResult = new DataSet();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[2];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@Membercontractid", string.IsNullOrEmpty(membercontractId) ? (object)DBNull.Value : Convert.ToInt32(membercontractId));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@Tenantid", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                dsResult = BillingDAL.getMembercontract(objParam, trans);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsResult;

        }

        /// <summary>
        /// Loads transfer details for a bill within the caller's transaction, with both ids
        /// nullable.
        /// </summary>
        public static DataTable getTransferDetailsByBillId(string tenantid,string billId, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            DataTable dsResult = new DataTable();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[2];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@tenantId", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@billId", string.IsNullOrEmpty(billId) ? (object)DBNull.Value : Convert.ToInt32(billId));
                dsResult = BillingDAL.getTransferDetailsByBillId(objParam, trans);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsResult;

        }

        /// <summary>
        /// Loads the payments recorded against a bill's receipts within the caller's transaction,
        /// with both ids nullable.
        /// </summary>
        public static DataTable getReceiptPayments(string billID, string tenantid, MySql.Data.MySqlClient.MySqlTransaction trans)
        {
            DataTable objResult = new DataTable();
            try
            {
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[2];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@billID", string.IsNullOrEmpty(billID) ? (object)DBNull.Value : Convert.ToInt32(billID));
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@tenantID", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));

                objResult = BillingDAL.getReceiptPayments(objParam, trans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return objResult;
        }
        #endregion

        #region Bill Transaction (session user)
        /// <summary>
        /// Session-based overload. It books the same ledger rows as the userId overload but takes
        /// the acting user from HttpContext.Current.Session["UserID"], so it works only during a
        /// web request with session state. It also handles billcancel, and it calls
        /// AldeRix.VelneVik.Billing instead of BillingDAL.
        /// </summary>
        public static int InsertUpdateBillTransaction(MySql.Data.MySqlClient.MySqlTransaction tran, int billId, int receiptId, int paymentID, string paymentMode, decimal amount, string pageName, int tenantId, string paymentStatus, string billStatus, string chequeuDate)
        {
            int iResult = 0;
            string operation = "insert";
            string strDescription = "";
            string recordType = "";

            decimal cr = 0;
            decimal db = 0;
            int RecordId = paymentID;

            #region filter values
            pageName = pageName.ToLower();
            paymentMode = paymentMode.ToLower();
            paymentStatus = paymentStatus.ToLower();
            #endregion

            // Computed after lowercasing, so "Prepaid" and "GIFT VOUCHER" count as wallet modes
            // too. Reused by the payment and cancel branches.
            bool isWalletMode = paymentMode == "prepaid" || paymentMode == "gift voucher";

            if (pageName == "savemembershipbill" || pageName == "saveposbill" || pageName == "savepurchaserevbill" || pageName == "savesmartconnect" || pageName == "saveonlinewebpurchase" || pageName == "savetransfer" || pageName == "saveupgrade")
            {
                recordType = "bill";
                strDescription = "bill created";
                db = amount;
                RecordId = billId;
            }
            // For settlement pages, wallet modes debit with description "redeem from digital
            // wallet"; all other modes credit with "bill payment".
            if (pageName == "memberpurchase_final" || pageName == "posbill" || pageName == "smartconnect" || pageName == "purchaserev" || pageName == "transfer" || pageName == "upgrade" || pageName == "onlinewebpurchase" || pageName == "makepayment")
            {
                recordType = "payment";
                if (isWalletMode)
                {
                    strDescription = "redeem from digital wallet";
                    db = amount;
                }
                else
                {
                    strDescription = "bill payment";
                    cr = amount;
                }
            }
            if (pageName == "digital wallet" || pageName == "gift voucher")
            {
                recordType = "wallet deposit";
                strDescription = paymentMode;
                cr = amount;
            }
            if (pageName == "popuppaymentstatus")
            {
                if (paymentStatus == "bounced" || paymentStatus == "return to customer")
                {
                    cr = 0;
                    db = amount;
                    recordType = "payment";
                    strDescription = paymentMode + " " + paymentStatus;
                }
                else
                {
                    operation = "update";
                }
            }
            if (pageName == "writeoff")
            {
                cr = 0;
                db = amount;
                recordType = "writeoff";
                strDescription = "less bad debt";
            }
            if (pageName == "writeoffcancel")
            {
                cr = amount;
                db = 0;
                recordType = "writeoffcancel";
                strDescription = "recover bad debt";
            }
            // Bill and receipt cancellation share one rule: wallet modes credit and other modes
            // debit. Example: billcancel, prepaid, 300 gives Credit 300 and "bill
            // cancelled-payment transfer to digital wallet". Gift voucher 300 gives Credit 300
            // with just "bill cancelled". Cash 300 gives Debit 300.
            if (pageName == "receiptcancel" || pageName == "billcancel")
            {
                string cancelledItem = pageName == "receiptcancel" ? "receipt cancelled" : "bill cancelled";
                strDescription = paymentMode == "prepaid" ? cancelledItem + "-payment transfer to digital wallet" : cancelledItem;
                recordType = "payment";
                cr = isWalletMode ? amount : 0;
                db = isWalletMode ? 0 : amount;
            }
            if (pageName == "refund")
            {
                cr = 0;
                db = amount;
                recordType = "refund";
                strDescription = "refunded to member by " + paymentMode;
            }
            MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[15];
            try
            {
                // Read inside the try block. With no current request or session, the
                // NullReferenceException reaches the caller through the catch. The value is passed
                // as stored, so its type is whatever the session holds.
                object sessionUser = HttpContext.Current.Session["UserID"];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("@BillId", billId);
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("@ReceiptId", receiptId);
                objParam[2] = new MySql.Data.MySqlClient.MySqlParameter("@RecordId", RecordId);
                objParam[3] = new MySql.Data.MySqlClient.MySqlParameter("@Paymentmode", paymentMode);
                objParam[4] = new MySql.Data.MySqlClient.MySqlParameter("@Credit", cr);
                objParam[5] = new MySql.Data.MySqlClient.MySqlParameter("@Debit", db);
                objParam[6] = new MySql.Data.MySqlClient.MySqlParameter("@RecordType", recordType);
                objParam[7] = new MySql.Data.MySqlClient.MySqlParameter("@CreatedDate", Common.ToDateTime(DateTime.Now));
                objParam[8] = new MySql.Data.MySqlClient.MySqlParameter("@CreatedBy", sessionUser);
                objParam[9] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedDate", DBNull.Value);
                objParam[10] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedBy", DBNull.Value);
                objParam[11] = new MySql.Data.MySqlClient.MySqlParameter("@Description", strDescription);
                objParam[12] = new MySql.Data.MySqlClient.MySqlParameter("@Tenantid", tenantId);
                objParam[13] = new MySql.Data.MySqlClient.MySqlParameter("@PaymentStatus", paymentStatus);
                objParam[14] = new MySql.Data.MySqlClient.MySqlParameter("@Pagename", pageName);

                if (operation == "update")
                {
                    // Same 12-hour string format as the userId overload. UpdatedBy re-reads the
                    // session instead of reusing sessionUser.
                    objParam[9] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedDate", DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt"));
                    objParam[10] = new MySql.Data.MySqlClient.MySqlParameter("@UpdatedBy", HttpContext.Current.Session["UserID"]);

                    // The update and insert paths call two separate data methods, so no operation
                    // string is passed here.
                    iResult = AldeRix.VelneVik.Billing.InsertUpdateBillTransaction(objParam, tran);
                }
                else
                {
                    iResult = AldeRix.VelneVik.Billing.InsertBillTransaction(objParam, tran);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return iResult;
        }
        #endregion

        #region Invoice Details
        /// <summary>
        /// Builds an Invoice for one bill id and returns null when no billing row exists. As a side
        /// effect it sets GenericVar.timezone to the bill tenant's time zone. All later date
        /// conversions in this method and in the list builders it calls use that value, so the
        /// assignment has to come first.
        /// </summary>
        public Invoice Get_InvoiceDetailsById(int invoiceId)
        {
            Invoice invoiceDetails = new Invoice();
            try
            {
                Dictionary<string, decimal> pairs = new Dictionary<string, decimal>();
                int tenantId = 0;
                // The first query supplies both the time zone and the tenant id. The three
                // following queries are scoped by that tenant id.
                DataTable dtBillingInfo = Payment.Get_Billing_Get_BillingInfo(invoiceId);
                if (dtBillingInfo != null && dtBillingInfo.Rows.Count > 0)
                {
                    // Assigned before any conversion below. Get_ProductList reads the same
                    // GenericVar.timezone.
                    GenericVar.timezone = Convert.ToString(dtBillingInfo.Rows[0]["tent_timezone"]);
                    tenantId = Convert.ToInt32(dtBillingInfo.Rows[0]["Bill_TenantID"]);
                }
                else
                    return null;

                // Payments, products and additional payments are fetched up front. The
                // additional-payment table is fetched but not read anywhere below.
                DataTable dtPayments = Payment.BillingPayment_Get(invoiceId, tenantId);
                DataTable dtproducts = Payment.ProductInformation_Get(invoiceId, tenantId);
                DataTable dtadditionalpayment = Payment.AdditionalPayment_Get(invoiceId, tenantId);
                #region Misc
                String strCratedDate = "";
                #endregion

                #region invoice
                if (dtBillingInfo != null & dtBillingInfo.Rows.Count > 0)
                {
                    invoiceDetails.id = invoiceId;
                    invoiceDetails.billno = Convert.ToString(dtBillingInfo.Rows[0]["BillNo"]);
                    invoiceDetails.purchasedate = Convert.ToString(dtBillingInfo.Rows[0]["PurchaseDate"]);
                    invoiceDetails.createdbyid = Convert.ToInt64(dtBillingInfo.Rows[0]["Bill_CreatedBy"]);
                    invoiceDetails.createdby = Convert.ToString(dtBillingInfo.Rows[0]["BillCreatedBy"]);
                    // The purchase date string goes through TimeZoneConverter.ConvertToUtcDateTime
                    // with the tenant time zone set above.
                    invoiceDetails.createddate = TimeZoneConverter.ConvertToUtcDateTime(Convert.ToString(dtBillingInfo.Rows[0]["PurchaseDate"]), GenericVar.timezone);
                    invoiceDetails.billed_at_center = Convert.ToString(dtBillingInfo.Rows[0]["BillAtcenter"]);
                    invoiceDetails.billed_for_center = Convert.ToString(dtBillingInfo.Rows[0]["Billforcenter"]);
                    invoiceDetails.balance = Convert.ToDecimal(dtBillingInfo.Rows[0]["BillBalance"]);
                    invoiceDetails.termsandcondition = Convert.ToString(dtBillingInfo.Rows[0]["TermsAndCondition"]);
                    invoiceDetails.logo = Convert.ToString(dtBillingInfo.Rows[0]["comp_imglogo"]);
                    strCratedDate = TimeZoneConverter.ConvertToUtcDateTime(Convert.ToString(dtBillingInfo.Rows[0]["PurchaseDate"]), GenericVar.timezone);
                    #region member
                    Member member = new Member();
                    member.id = Convert.ToInt64(dtBillingInfo.Rows[0]["Meco_CommonId"]);
                    member.firstname = Convert.ToString(dtBillingInfo.Rows[0]["Meco_FirstName"]);
                    member.middlename = Convert.ToString(dtBillingInfo.Rows[0]["meco_middlename"]);
                    member.lastname = Convert.ToString(dtBillingInfo.Rows[0]["meco_lastname"]);
                    member.email = Convert.ToString(dtBillingInfo.Rows[0]["EmailId"]);
                    // Only the mobile number is exposed, as a one-element array.
                    member.contactno = new string[] { Convert.ToString(dtBillingInfo.Rows[0]["Meco_MobileNo"]) };
                    member.homeclubid = Convert.ToInt32(dtBillingInfo.Rows[0]["Bill_TenantID"]);
                    member.homeclub = Convert.ToString(dtBillingInfo.Rows[0]["HomeClub"]);
                    #region address
                    Address address = new Address();
                    // Four address columns are joined in order with no separator between them.
                    address.address1 = Convert.ToString(dtBillingInfo.Rows[0]["MemberAddress"])
                        + Convert.ToString(dtBillingInfo.Rows[0]["meco_addrFlatno"])
                        + Convert.ToString(dtBillingInfo.Rows[0]["meco_addrResi_building"])
                        + Convert.ToString(dtBillingInfo.Rows[0]["meco_addrlandMark"]);
                    address.location = Convert.ToString(dtBillingInfo.Rows[0]["meco_addrLocatoin"]);
                    // City, state and country are converted with Convert.ToInt32, so a DBNull in
                    // any of these columns throws InvalidCastException and aborts the whole
                    // invoice.
                    address.city_code = Convert.ToInt32(dtBillingInfo.Rows[0]["meco_addrCity"]);
                    address.state_code = Convert.ToInt32(dtBillingInfo.Rows[0]["meco_addrState"]);
                    address.country_code = Convert.ToInt32(dtBillingInfo.Rows[0]["meco_addrCountry"]);
                    member.address = address;
                    #endregion address
                    invoiceDetails.member = member;
                    #endregion member
                }
                #endregion invoice
                #region Payment
                List<AldeRix.CylaRio.v2.Payment> payment = new List<AldeRix.CylaRio.v2.Payment>();
                // payments is assigned only when rows exist; otherwise the Invoice keeps whatever
                // default its payments property has.
                if (dtPayments != null && dtPayments.Rows.Count > 0)
                {


                    foreach (DataRow dr in dtPayments.Rows)
                    {
                        AldeRix.CylaRio.v2.Payment _payment = new AldeRix.CylaRio.v2.Payment();

                        _payment.paymentmode = Convert.ToString(dr["Bipy_PaymentType"]);
                        // Stored as double on the payment model, while balance and rates elsewhere
                        // use decimal.
                        _payment.amountpaid = Convert.ToDouble(dr["Bipy_AmountPaid"]);
                        _payment.comments = Convert.ToString(dr["Bipy_Comments"]);
                        _payment.status = Convert.ToString(dr["Bipy_Status"]);
                        _payment.cardtype = Convert.ToString(dr["Bipy_CreditCardType"]);
                        _payment.authcode = Convert.ToString(dr["Bipy_AuthenticNo"]);
                        // Cheque and instrument dates use the same tenant time zone conversion as
                        // the purchase date.
                        _payment.instrumentdate = TimeZoneConverter.ConvertToUtcDateTime(Convert.ToString(dr["Bipy_ChequeDate"]), GenericVar.timezone);
                        _payment.instrumentno = Convert.ToString(dr["Bipy_ChequeNo"]);
                        _payment.bankname = Convert.ToString(dr["Bipy_bankName"]);
                        _payment.branchname = Convert.ToString(dr["Bipy_branchName"]);
                        payment.Add(_payment);
                    }
                    invoiceDetails.payments = payment;
                }
                #endregion Payment

                #region membership
                Membership Membership = new Membership();
                // Product rows are split three ways by the package and campaign name columns:
                // standalone products, package rows outside any campaign, and campaign rows.
                if (dtproducts != null & dtproducts.Rows.Count > 0)
                {
                    #region products

                    DataRow[] productdr = dtproducts.Select(@"Pack_Name is  null and Camp_Name is null");
                    DataRow[] packagedr = dtproducts.Select(@"Pack_Name is not null and  ( Camp_Name is null or  Camp_Name = '' )");
                    DataRow[] campaigndr = dtproducts.Select(@"Camp_Name is not null or  Camp_Name <> null or  Camp_Name <> '' ");
                    List<Product> productslist = new List<Product>();
                    if (productdr.Length > 0)
                        productslist = Get_ProductList(productdr.CopyToDataTable<DataRow>());
                    Membership.products = productslist;
                    #endregion products
                    #region packages
                    List<Package> packagelist = new List<Package>();
                    if (packagedr.Length > 0)
                        packagelist = Get_PackageList(packagedr.CopyToDataTable<DataRow>());
                    Membership.packages = packagelist;
                    #endregion packages
                    #region campaigns
                    List<Campaign> campaignlist = new List<Campaign>();
                    if (campaigndr.Length > 0)
                        campaignlist = Get_CampaignList(campaigndr.CopyToDataTable<DataRow>());
                    Membership.campaigns = campaignlist;
                    #endregion campaigns
                    // Set only when the product table has rows; otherwise membership is left
                    // unassigned on the invoice.
                    invoiceDetails.membership = Membership;
                }


                #endregion membership
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return invoiceDetails;
        }
        /// <summary>
        /// Maps each row to a Product, converting activation and expiry dates with
        /// GenericVar.timezone, so the caller must set that value first. Sessions are fetched only
        /// when memberid is not 0. The invoice path leaves it at the default 0 and gets no session
        /// data. A null memberid also compares as not 0, and Convert then turns it into member id
        /// 0.
        /// </summary>
        public List<Product> Get_ProductList(DataTable dt, long? memberid = 0, int? tenantid = 0)
        {
            List<Product> pkgproducts = new List<Product>();
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Product product = new Product();
                    product.id = Convert.ToInt32(dr["Prod_productid"]);
                    product.name = Convert.ToString(dr["Prod_name"]);
                    product.status = Convert.ToString(dr["mepi_Status"]);
                    product.activation_date = TimeZoneConverter.ConvertToUtcDateTime(Convert.ToString(dr["mepi_ActivationDate"]), GenericVar.timezone);
                    product.expiry_date = TimeZoneConverter.ConvertToUtcDateTime(Convert.ToString(dr["mepi_ExpiryDate"]), GenericVar.timezone);
                    // Rate and discount come from base cost and user discount. A DBNull in either
                    // column throws InvalidCastException.
                    product.rate = Convert.ToDecimal(dr["mepi_BaseCost"]);

                    product.discount = Convert.ToDecimal(dr["mepi_userDiscount"]);
                    if (memberid != 0)
                        product.sessions = MembershipDetailsBLL.Get_sessionDetails(Convert.ToInt64(memberid), Convert.ToInt32(tenantid), Convert.ToInt32(dr["mepi_memberproductinfoid"]));
                    pkgproducts.Add(product);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return pkgproducts;
        }
        public List<Package> Get_PackageList(DataTable dt, long? memberid = 0, int? tenantid = 0)
        {
            List<Package> packages = new List<Package>();
            try
            {
                // Reduces rows to distinct package id and name pairs, then fetches each package's
                // products from the full table. Example: rows (p1,A), (p1,B), (p2,C) give two
                // packages, p1 with products A and B, p2 with C.
                DataTable PackageDistinct = dt.DefaultView.ToTable(true, "pack_packageid", "Pack_Name");
                for (int i = 0; i < PackageDistinct.Rows.Count; i++)
                {
                    // Each distinct id was taken from dt itself, so the Select filter always
                    // matches at least one row, and CopyToDataTable never sees an empty result
                    // here. memberid and tenantid pass through for session lookups.
                    var package = new Package();
                    package.id = Convert.ToInt32(PackageDistinct.Rows[i]["pack_packageid"]);
                    package.name = Convert.ToString(PackageDistinct.Rows[i]["Pack_Name"]);
                    package.products = Get_ProductList((dt.Select("pack_packageid  =  " + PackageDistinct.Rows[i]["pack_packageid"])).CopyToDataTable(), memberid, tenantid);
                    packages.Add(package);
                }
            }
            catch (Exception)
            {
                // Bare rethrow keeps the original exception and stack for the caller.
                throw;
            }
            return packages;
        }
        public List<Campaign> Get_CampaignList(DataTable dt, long? memberid = 0, int? tenantid = 0)
        {
            List<Campaign> campaignslist = new List<Campaign>();
            try
            {
                // Groups rows by distinct campaign id and name. Within each campaign, rows without
                // a package name become direct products and rows with one become packages.
                DataTable CampaignDistinct = dt.DefaultView.ToTable(true, "Camp_CampaignId", "Camp_Name");

                for (int i = 0; i < CampaignDistinct.Rows.Count; i++)
                {
                    var campaign = new Campaign();
                    campaign.id = Convert.ToInt32(CampaignDistinct.Rows[i]["Camp_CampaignId"]);
                    campaign.name = Convert.ToString(CampaignDistinct.Rows[i]["Camp_Name"]);
                    // The filter is built by concatenating the campaign id from the same table, so
                    // at least one row always matches.
                    DataTable dtnew = (dt.Select("Camp_CampaignId =  " + CampaignDistinct.Rows[i]["Camp_CampaignId"])).CopyToDataTable();
                    DataRow[] productdr = dtnew.Select(@"Pack_Name is null");
                    // products and packages on a campaign are left unset when the campaign has no
                    // rows of that kind.
                    if (productdr.Length > 0)
                        campaign.products = Get_ProductList(productdr.CopyToDataTable<DataRow>(), memberid, tenantid);
                    DataRow[] packagedr = dtnew.Select(@"Pack_Name is not null");
                    if (packagedr.Length > 0)
                        campaign.packages = Get_PackageList(packagedr.CopyToDataTable<DataRow>(), memberid, tenantid);
                    campaignslist.Add(campaign);


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return campaignslist;
        }
        #endregion Invoice Details

        #region Bind_Decremental_Campaignsfor_Pakages

        /// <summary>
        /// Passes the caller's parameter array straight to NORROFEN.Billing and returns its table
        /// unchanged.
        /// </summary>
        public static DataTable GetDecrementalCampaignData(MySql.Data.MySqlClient.MySqlParameter[] param)
        {
            return NORROFEN.Billing.GetDecrementalCampaignData(param);
        }
        #endregion Decremental Campaign BInding

        #region bizbilldetails
        //To Get Billing Details
        public static DataTable getBillingDetailsForSms(int billingId, int tenantId)
        {
            DataTable dtResult = new DataTable();
            try
            {
                // Both parameter names are given without the @ prefix used in the other methods,
                // in the form BillingDAL.getBillingDetailsForSms receives.
                MySql.Data.MySqlClient.MySqlParameter[] objParam = new MySql.Data.MySqlClient.MySqlParameter[2];
                objParam[0] = new MySql.Data.MySqlClient.MySqlParameter("bill_billingId", billingId);
                objParam[1] = new MySql.Data.MySqlClient.MySqlParameter("bill_tenantId", tenantId);

                dtResult = BillingDAL.getBillingDetailsForSms(objParam);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtResult;
        }

        #endregion

        #region For Corporate WF Member Emails (Multiple Members in Purchase)
        /// <summary>
        /// Retuns html for corporate workflow - Membership Line Items
        /// </summary>
        public static string GetMembershipLineItemhtml(int billid, int tenantid, int posdecimal)
        {
            // Runs Proc_GetCorporateMembershipData with bill id and tenant id as positional
            // values. Table 0, row 0 supplies the single membership line and table 1 the enrolled
            // members. An empty first table throws IndexOutOfRangeException before any HTML is
            // built. The connection is disposed by the using block when the method returns.
            using (var connection = DataProvider.GetConnection())
            {
                var ds = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(connection, "Proc_GetCorporateMembershipData", new object[] { billid, tenantid });
                var bilRow = ds.Tables[0].Rows[0];
                var memberData = ds.Tables[1];

                // The line always shows serial 1 and quantity 1. Amounts are rounded to posdecimal
                // places with Math.Round's default midpoint-to-even rule, so 1234.5678 with
                // posdecimal 2 shows 1234.57, and 2.125 shows 2.12.
                var html = $@"
                <tr>
                    <td valign='top' class=''> 1</td>
                    <td valign = 'top' class=''>
                        <strong> { HttpUtility.HtmlEncode(Convert.ToString(bilRow["prod_name"])) } </strong>
                    </td>
                    <td valign = 'top' class=''>{HttpUtility.HtmlEncode(Convert.ToString(bilRow["mepi_activationdate"]))}</td>
                    <td valign = 'top' class=''>{HttpUtility.HtmlEncode(Convert.ToString(bilRow["mepi_expirydate"]))}</td>
                    <td valign = 'top' class='ffamt'>{ Math.Round(Convert.ToDecimal(bilRow["mepi_BaseCost"]), posdecimal) }</td>
                    <td valign = 'top' class='ffamt'>{ Math.Round(Convert.ToDecimal(bilRow["mepi_userDiscount"]), posdecimal)  } </td>
                    <td valign = 'top' class=''>1</td>
                    <td valign = 'top' class=''>
                        <div class='ffamt'>{ Math.Round(Convert.ToDecimal(bilRow["mepi_ActualAmount"]), posdecimal) }</div><div class='cleardiv'></div>
                    </td>
                </tr>
                ";

                // The member list spans the remaining seven columns under an empty first cell,
                // matching the eight cells of the membership line above. Every database value is
                // HTML-encoded before insertion, and an empty image falls back to the default
                // picture path.
                var html1 = $@"
                    <tr>
                       <td valign='top' class='greyborbot1'> </td>
                       <td colspan = '7' valign = 'top' class='greyborbot1 ' align='' style='padding-top:0px;'>
                          <table border = '0' width='95%' cellspacing='0' cellpadding='0' style='border-bottom:none; margin:0px;' class='negamargtop5 ltr-fr'>
                             <tbody>{
                        string.Join("", memberData.AsEnumerable().Select(dr => $@"<tr>
                                                <td width = '4%' valign='top' class='bordashed' style='padding:0px; '>
                                                    <div class='padbot10 margtop10'> <img alt = '' class='img-circle' src='{
                        HttpUtility.HtmlEncode(string.IsNullOrEmpty(Convert.ToString(dr["img"])) ? "../assets/pages/img/default-pict-smll.png" : Convert.ToString(dr["img"]))
                    }'> </div>
                                                </td>
                                                <td width = '25%' valign='top' class='bordashed' style='padding:0px;'>
                                                    <div class='margtop10'>{HttpUtility.HtmlEncode(Convert.ToString(dr["MemberName"]))}</div>
                                                </td>
                                                <td width = '15%' valign= 'top' class='bordashed' style='padding:0px;'>
                                                    <div class='margtop10'> {HttpUtility.HtmlEncode(Convert.ToString(dr["meco_commonid"]))} </div>
                                                    <div class='arlfont size11 gryclr8'>[Client-ID] </div>
                                                </td>
                                                <td width = '15%' valign='top' class='bordashed' style='padding:0px;'>
                                                    <div class='margtop10'> {HttpUtility.HtmlEncode(Convert.ToString(dr["AddedOn"]))}</div>
                                                    <div class='arlfont size11 gryclr8'>[Added On] </div>
                                                </td>
                                                <td width = '15%' valign='top' class='bordashed' style='padding:0px;'>
                                                </td>
                                            </tr>")).ToString()
                    }
                             </tbody>
                          </table>
                       </td>
                    </tr>
                ";

                // Returns two rows in order, the membership line then the member list, for the
                // caller to place inside its own table.
                return html + html1;
            }
        }
        /// <summary>
        /// Retuns html for corporate workflow - Membership Line Items
        /// </summary>
        public static string GetMembershipLineItemhtml_InlineStyle(int billid, int tenantid, int posdecimal)
        {
            // Same query and structure as GetMembershipLineItemhtml, but every cell carries inline
            // styles instead of CSS classes, so the markup keeps its look where no stylesheet is
            // available.
            using (var connection = DataProvider.GetConnection())
            {
                var ds = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(connection, "Proc_GetCorporateMembershipData", new object[] { billid, tenantid });
                var bilRow = ds.Tables[0].Rows[0];
                var memberData = ds.Tables[1];

                // Serial and quantity are again fixed at 1, and the three amounts use the same
                // posdecimal rounding as the class-based version.
                var html = $@"
                <tr>
                    <td valign='top' width='10' style='padding:10px 5px; background-color:#fff;'>
                       <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> 1</div> 
                    </td>
                    <td valign='top' width='150' style='padding:10px 5px; background-color:#fff;'> 
                       <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> {HttpUtility.HtmlEncode(Convert.ToString(bilRow["prod_name"]))} 
                       </div> 
                    </td>
                    <td valign='top' width='80' style='padding:10px 5px; background-color:#fff; '>
                       <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> {HttpUtility.HtmlEncode(Convert.ToString(bilRow["mepi_activationdate"]))}</div>   
                    </td>
                    <td valign='top' width='80' style='padding:10px 5px; background-color:#fff; '> 
                       <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> {HttpUtility.HtmlEncode(Convert.ToString(bilRow["mepi_expirydate"]))} </div>  
                    </td>
                    <td valign='top' width='50' style='padding:10px 5px; background-color:#fff; '> 
                        <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> {Math.Round(Convert.ToDecimal(bilRow["mepi_BaseCost"]), posdecimal)} </div> 
                    </td>
                    <td valign='top' width='50' style='padding:10px 5px; background-color:#fff; '> 
                        <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> {Math.Round(Convert.ToDecimal(bilRow["mepi_userDiscount"]), posdecimal)}</div> 
                    </td>
                    <td valign='top' width='50' style='padding:10px 5px; background-color:#fff; '> 
                       <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> 1</div> 
                    </td>
                    <td align='right' valign='top' width='80' style='padding:10px 5px; background-color:#fff; '> 
                        <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> {Math.Round(Convert.ToDecimal(bilRow["mepi_ActualAmount"]), posdecimal)}</div> 
                    </td>
                </tr>
                ";

                // The member list spans six columns between an empty leading cell and an empty
                // trailing cell, again making eight cells. Member values are HTML-encoded, and the
                // same default image is used when img is empty.
                var html1 = $@"
                    <tr>
                        <td valign='top' width='10' style='padding:10px 5px; background-color:#fff; border-bottom:1px solid #dddddd;'>
                            <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> </div>
                        </td>
                        <td valign='top' colspan='6' align='center' style='padding:10px 5px; background-color:#fff; border-bottom:1px solid #dddddd;'>
                            <div style='font-family: Arial, helvetica; font-size:13px; color:#666666;'>
                                <table border='0' width='90%' cellspacing='0' cellpadding='0' style='border-bottom:none; margin:0px;'>
                                    <tbody> {
                        string.Join("", memberData.AsEnumerable().Select(dr => $@"<tr>
                                                    <td width='4%' valign='top' style='border-bottom: 1px dashed #d7d7d7;'>
                                                        <div style='padding-bottom:10px;'>
                                                            <img alt='' src='{ HttpUtility.HtmlEncode(string.IsNullOrEmpty(Convert.ToString(dr["img"])) ? "../assets/pages/img/default-pict-smll.png" : Convert.ToString(dr["img"])) }'>
                                                        </div>
                                                    </td>
                                                    <td width='25%' valign='top' style='border-bottom: 1px dashed #d7d7d7;'>
                                                        <div style='font-family: Arial, helvetica; font-size:13px; color:#666666; margin-top:10px; width:200px; word-wrap: break-word;'>{HttpUtility.HtmlEncode(Convert.ToString(dr["MemberName"]))}</div>
                                                    </td>
                                                    <td width='15%' valign='top' style='border-bottom: 1px dashed #d7d7d7;'>
                                                        <div style='font-family: Arial, helvetica; font-size:13px; color:#666666; margin-top:10px;'>
                                                            {HttpUtility.HtmlEncode(Convert.ToString(dr["meco_commonid"]))}
                                                        </div>
                                                        <div style='font-family: Arial, helvetica; font-size:11px; color:#bbbbbb; margin-top:1px;'>
                                                            [Client-Id]
                                                        </div>
                                                    </td>
                                                    <td width='15%' valign='top' style='border-bottom: 1px dashed #d7d7d7;'>
                                                        <div style='font-family: Arial, helvetica; font-size:13px; color:#666666; margin-top:10px;'>{HttpUtility.HtmlEncode(Convert.ToString(dr["AddedOn"]))}</div>
                                                        <div style='font-family: Arial, helvetica; font-size:11px; color:#bbbbbb; margin-top:1px;'>
                                                            [Added On]
                                                        </div>
                                                    </td>
                                                    <td width='15%' valign='top' style='border-bottom: 1px dashed #d7d7d7;'>
                                                    </td>
                                                </tr>")).ToString()
                    }
                                    </tbody>
                                </table>
                            </div>
                        </td>
                        <td align='right' valign='top' width='80' style='padding:10px 5px; background-color:#fff; border-bottom:1px solid #dddddd;'>
                            <div style='font-family: Arial, helvetica; font-size:13px; color:#666666'> </div>
                        </td>
                    </tr>
                ";

                // As in the class-based version, the membership line comes first and the member
                // list row second.
                return html + html1;
            }
        }
        #endregion
    }
}
