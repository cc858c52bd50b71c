/*
 * Wraps billing data-layer calls for three jobs: a bill's owner, a member product's session owner,
 * and the ledger rows written when bills, payments, wallet deposits, write-offs, cancellations and
 * refunds happen. Instance methods read properties that the caller sets first. BillingId drives
 * the bill-owner lookups, MemberProductInfoId drives the session-owner lookups, and TenantId with
 * ClubId selects the candidate users. The *Param methods turn those properties into MySQL
 * parameter arrays, which the matching update or lookup method passes to FFDataLayer.Billing. Most
 * instance lookups log failures and return an empty DataTable, while the static methods let
 * exceptions reach the caller.
 */
using System;
using System.Data;
using System.Text;
using MySql.Data.MySqlClient;
namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Instance state is only a set of inputs: nothing here loads or checks the properties, so set
    /// the ones a method reads before calling it.
    /// </summary>
    public class BillingBLL
    {
        public int TenantId { get; set; }
        public string ClubId { get; set; }
        public int CompanyId { get; set; }
        public int BillingId { get; set; }
        public int BillOwner { get; set; }
        public int SessionOwner { get; set; }
        /// <summary>
        /// Only the DateTime part of this offset is sent. BillOwnerUpdateParam keeps the time of
        /// day; SessionOwnerUpdateParam keeps only the date.
        /// </summary>
        public DateTimeOffset UpdatedDate { get; set; }
        public int CreatedBy { get; set; }
        public int MemberProductInfoId { get; set; }

        /// <summary>
        /// Returns the current bill-owner rows for BillingId. On failure the error is logged and an
        /// empty table comes back, so callers cannot tell a failure from a bill with no rows.
        /// </summary>
        public DataTable CurrentBillOwnerDetails()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = FFDataLayer.Billing.BillDetails(this.BillingId);
            }
            catch (Exception ex)
            {
                Helper.FFErrorLog.LogError(ex);
            }

            return dt;
        }

        /// <summary>
        /// Same pattern as CurrentBillOwnerDetails, but returns the bill-owner change history for
        /// BillingId.
        /// </summary>
        public DataTable CurrentBillOwnerHistory()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = FFDataLayer.Billing.BillHistory(this.BillingId);
            }
            catch (Exception ex)
            {
                Helper.FFErrorLog.LogError(ex);
            }

            return dt;
        }

        /// <summary>
        /// Names and order must match what FFDataLayer.Billing.BillOwner_Update reads. The array
        /// has exactly four slots, so adding a value means growing the size as well.
        /// </summary>
        public MySqlParameter[] BillOwnerUpdateParam()
        {
            MySqlParameter[] param = new MySqlParameter[4];
            param[0] = new MySqlParameter("@BillOwner", this.BillOwner);
            param[1] = new MySqlParameter("@BillId", this.BillingId);
            // .DateTime drops the offset and keeps the clock time as written, so 10:30 at +05:30
            // is sent as 10:30 with no zone.
            param[2] = new MySqlParameter("@UpdatedDate", this.UpdatedDate.DateTime);
            param[3] = new MySqlParameter("@updatedBy", this.CreatedBy);

            return param;
        }


        /// <summary>
        /// Lists users who can be chosen as owner within one tenant and club.
        /// GetUsersForSessionOwner and fillBillOwnerDropdown both use it.
        /// </summary>
        public MySqlParameter[] SessionOwnerGetParam()
        {
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@tenantId", this.TenantId);
            param[1] = new MySqlParameter("@club", this.ClubId);

            return param;
        }

        /// <summary>
        /// Builds parameters from the current properties and runs the bill-owner update. Errors are
        /// logged and an empty table is returned.
        /// </summary>
        public DataTable BillOwner_Update()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = FFDataLayer.Billing.BillOwner_Update(BillOwnerUpdateParam());

            }
            catch (Exception ex)
            {
                Helper.FFErrorLog.LogError(ex);
            }

            return dt;
        }

        /// <summary>
        /// Unlike the other instance lookups, this has no try/catch, so data-layer exceptions reach
        /// the caller.
        /// </summary>
        public DataTable GetUsersForSessionOwner()
        {
            DataTable dt = new DataTable();
            dt = FFDataLayer.Billing.SessionOwnerGetAll(SessionOwnerGetParam());

            return dt;
        }

        /// <summary>
        /// Renders the tenant and club's users as HTML option elements, with values from
        /// user_userid and text from usreName, both encoded. A "Select" option with value -1 is
        /// written once, before the first user. With no rows the result is therefore an empty
        /// string, not a lone placeholder. Example: two users give "Select", then user one, then
        /// user two.
        /// </summary>
        public string fillBillOwnerDropdown()
        {
            DataTable dt = new DataTable();
            StringBuilder builder = new StringBuilder("");
            dt = FFDataLayer.Billing.SessionOwnerGetAll(SessionOwnerGetParam());

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    // The i == 0 branch only adds the placeholder first; the user option it writes
                    // is the same as in the else branch.
                    if ((i == 0))
                    {
                        builder.Append("<option  value='-1'>Select</option>");
                        builder.Append("<option  value='" + System.Web.HttpUtility.HtmlAttributeEncode(Convert.ToString(dt.Rows[i]["user_userid"])) + "'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["usreName"])) + "</option>");
                    }
                    else
                    {
                        builder.Append("<option  value='" + System.Web.HttpUtility.HtmlAttributeEncode(Convert.ToString(dt.Rows[i]["user_userid"])) + "'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["usreName"])) + "</option>");
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Reads the current session owner for MemberProductInfoId. On failure it logs and returns
        /// an empty table.
        /// </summary>
        public DataTable CurrentSessionOwnerDetails()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = FFDataLayer.Billing.SessionDetails(this.MemberProductInfoId);
            }
            catch (Exception ex)
            {
                Helper.FFErrorLog.LogError(ex);
            }

            return dt;
        }

        /// <summary>
        /// Session-owner change history for MemberProductInfoId, with the same log-and-return-empty
        /// handling.
        /// </summary>
        public DataTable SessionOwnerHistory()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = FFDataLayer.Billing.SessionHistory(this.MemberProductInfoId);
            }
            catch (Exception ex)
            {
                Helper.FFErrorLog.LogError(ex);
            }

            return dt;
        }

        /// <summary>
        /// Five parameters for the session-owner update, keyed by tenant and MemberProductInfoId.
        /// Keep names and order in step with FFDataLayer.Billing.SessionOwner_Update.
        /// </summary>
        public MySqlParameter[] SessionOwnerUpdateParam()
        {
            MySqlParameter[] param = new MySqlParameter[5];
            param[0] = new MySqlParameter("@tenantid", this.TenantId);
            param[1] = new MySqlParameter("@memberproductinfoid", this.MemberProductInfoId);
            param[2] = new MySqlParameter("@sessionOwner", this.SessionOwner);
            // .Date drops the time of day and the value is sent as a formatted string, so an
            // update at 14:45 goes out as that day's 00:00:00.
            param[3] = new MySqlParameter("@UpdatedDate", this.UpdatedDate.Date.ToString("yyyy-MM-dd HH:mm:ss"));
            param[4] = new MySqlParameter("@updatedBy", this.CreatedBy);

            return param;
        }
        /// <summary>
        /// Runs the session-owner update from the current properties. Errors are logged and an
        /// empty table is returned.
        /// </summary>
        public DataTable SessionOwner_Update()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = FFDataLayer.Billing.SessionOwner_Update(SessionOwnerUpdateParam());

            }
            catch (Exception ex)
            {
                Helper.FFErrorLog.LogError(ex);
            }

            return dt;
        }

        /// <summary>
        /// Maps the calling page name and payment mode to one ledger row: record type, description,
        /// debit or credit. It then inserts the row, or updates it for the payment-status path. All
        /// work runs on the caller's transaction, which this method neither commits nor rolls back.
        /// </summary>
        public static int InsertUpdateBillTransaction(MySqlTransaction tran, int billId, int receiptId, int paymentID, string paymentMode,
   decimal amount, string pageName, int tenantId, string paymentStatus, string billStatus, string chequeuDate)
        {
            int Result = 0;
            string recordAction = "insert";
            string Description = "";
            string recordType = "";
            decimal debitAmount = new decimal();
            debitAmount = 0;
            decimal creditAmount = new decimal();
            creditAmount = 0;
            int recordId = paymentID;
            // Lowercasing makes the matches below case-insensitive. These calls run before the
            // try, so a null pageName, paymentMode or paymentStatus throws NullReferenceException
            // at once.
            pageName = pageName.ToLower();
            paymentMode = paymentMode.ToLower();
            paymentStatus = paymentStatus.ToLower();
            MySqlParameter[] param = new MySqlParameter[15];

            try
            {
                // Each page-name literal appears in only one block below, so at most one block
                // sets the row. An unknown name leaves recordType and Description empty and both
                // amounts zero, keeps recordId as paymentID, and still inserts.
                if (pageName == "savemembershipbill" || pageName == "saveposbill"
                || pageName == "savepurchaserevbill" || pageName == "savesmartconnect" || pageName == "saveonlinewebpurchase"
                || pageName == "savetransfer" || pageName == "saveupgrade")
                {
                    // Bill-creation pages debit the full amount and key the row by billId instead
                    // of paymentID.
                    recordType = "bill";
                    Description = "bill created";
                    debitAmount = amount;
                    recordId = billId;
                }

                // Example: "MakePayment" with mode "Cash" and amount 500 becomes a "bill payment"
                // row with credit 500 and debit 0. With mode "Prepaid" it becomes a debit of 500
                // described as a wallet redemption.
                if (pageName == "memberpurchase_final" || pageName == "posbill" || pageName == "smartconnect"
                || pageName == "purchaserev" || pageName == "transfer" || pageName == "upgrade" || pageName == "onlinewebpurchase" || pageName == "makepayment")
                {
                    recordType = "payment";
                    Description = "bill payment";
                    if (paymentMode == "prepaid" || paymentMode == "gift voucher")
                    {
                        recordType = "payment";
                        Description = "redeem from digital wallet";
                        debitAmount = amount;

                    }
                    else
                    {
                        creditAmount = amount;
                    }
                }

                // Here the page name carries the deposit kind. The description is simply the
                // lowercased payment mode, and the amount is credited.
                if (pageName == "digital wallet" || pageName == "gift voucher")
                {
                    recordType = "wallet deposit";
                    Description = paymentMode;
                    creditAmount = amount;
                }

                // Only "bounced" and "return to customer" reverse the payment as a debit. Any
                // other status switches to the update path, with recordType and Description left
                // empty and both amounts zero.
                if (pageName == "popuppaymentstatus")
                {
                    if (paymentStatus == "bounced" || paymentStatus == "return to customer")
                    {
                        creditAmount = new decimal();
                        debitAmount = amount;
                        recordType = "payment";
                        Description = paymentMode + " " + paymentStatus;

                    }
                    else
                    {
                        recordAction = "update";
                    }
                }
                if (pageName == "writeoff")
                {
                    creditAmount = new decimal();
                    debitAmount = amount;
                    recordType = "writeoff";
                    Description = "less bad debt";
                }

                if (pageName == "writeoffcancel")
                {
                    creditAmount = amount;
                    debitAmount = new decimal();
                    recordType = "writeoffcancel";
                    Description = "recover bad debt";
                }

                // Prepaid and gift-voucher cancellations credit the amount back; other modes debit
                // it. Only "prepaid" gets the wallet wording, so a cancelled gift voucher is
                // credited under the plain "receipt cancelled" text.
                if (pageName == "receiptcancel")
                {
                    Description = paymentMode == "prepaid" ? "receipt cancelled-payment transfer to digital wallet" : "receipt cancelled";

                    if (paymentMode == "prepaid" || paymentMode == "gift voucher")
                    {
                        creditAmount = amount;
                        debitAmount = new decimal();
                        recordType = "payment";

                    }
                    else
                    {
                        creditAmount = new decimal();
                        debitAmount = amount;
                        recordType = "payment";
                    }
                }

                // Same credit/debit and description rules as receiptcancel, applied to a bill
                // cancellation.
                if (pageName == "billcancel")
                {
                    Description = paymentMode == "prepaid" ? "bill cancelled-payment transfer to digital wallet" : "bill cancelled";

                    if (paymentMode == "prepaid" || paymentMode == "gift voucher")
                    {
                        creditAmount = amount;
                        debitAmount = new decimal();
                        recordType = "payment";

                    }
                    else
                    {
                        creditAmount = new decimal();
                        debitAmount = amount;
                        recordType = "payment";
                    }
                }

                // Refunds always debit. For example, mode "cash" gives the description "refunded
                // to member by cash".
                if (pageName == "refund")
                {
                    creditAmount = new decimal();
                    debitAmount = amount;
                    recordType = "refund";
                    Description = "refunded to member by " + paymentMode;
                }

                param[0] = new MySqlParameter("@BillId", billId);
                param[1] = new MySqlParameter("@ReceiptId", receiptId);
                param[2] = new MySqlParameter("@RecordId", recordId);
                param[3] = new MySqlParameter("@Paymentmode", paymentMode);
                param[4] = new MySqlParameter("@Credit", creditAmount);
                param[5] = new MySqlParameter("@Debit", debitAmount);
                param[6] = new MySqlParameter("@RecordType", recordType);
                param[7] = new MySqlParameter("@CreatedDate", PRITANIX.Common.ToDateTime(System.DateTime.Now));
                // Reads the user from the current HTTP session, so this must run inside a request
                // that has session state. Outside one, HttpContext.Current is null and this line
                // throws.
                param[8] = new MySqlParameter("@CreatedBy", System.Web.HttpContext.Current.Session["UserID"]);
                // Inserts send database NULL for the update stamps; only the update branch below
                // replaces them.
                param[9] = new MySqlParameter("@UpdatedDate", System.DBNull.Value);
                param[10] = new MySqlParameter("@UpdatedBy", System.DBNull.Value);
                param[11] = new MySqlParameter("@Description", Description);
                param[12] = new MySqlParameter("@Tenantid", tenantId);
                param[13] = new MySqlParameter("@PaymentStatus", paymentStatus);
                param[14] = new MySqlParameter("@Pagename", pageName);
                if (recordAction == "update")
                {
                    // Uses the 12-hour clock with an AM/PM marker, formatted under the current
                    // culture.
                    param[9] = new MySqlParameter("@UpdatedDate", System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt"));
                    param[10] = new MySqlParameter("@UpdatedBy", System.Web.HttpContext.Current.Session["UserID"]);
                    Result = FFDataLayer.Billing.InsertUpdateBillTransaction(param, tran);
                }
                else
                {
                    Result = FFDataLayer.Billing.InsertBillTransaction(param, tran);
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the caller, whose transaction handling decides what happens to work
                // already done.
                throw ex;
            }
            return Result;
        }




        /// <summary>
        /// The IDs arrive as strings and are bound as string parameters unchanged. Data-layer
        /// errors are rethrown.
        /// </summary>
        public static DataTable GetReceiptPayments(string receiptId, string billID, string tenantID)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@receiptId", receiptId);
            param[1] = new MySqlParameter("@billID", billID);
            param[2] = new MySqlParameter("@tenantID", tenantID);
            try
            {
                dt = FFDataLayer.Billing.GetReceiptPayments(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Payments recorded for one bill within a tenant. There is no try/catch, so errors
        /// propagate.
        /// </summary>
        public static DataTable GetBillingPaymentByBillid(int billid, int tenantid)
        {
            MySqlParameter[] param = new MySqlParameter[] {

                new MySqlParameter("@Bipy_BillNo", billid),
                   new MySqlParameter("@Bipy_tenantid", tenantid)

            };


            return FFDataLayer.Billing.GetBillingPaymentByBillid(param);
        }
        /// <summary>
        /// Member product rows linked to a bill. Errors from the data layer propagate to the
        /// caller.
        /// </summary>
        public static DataTable GetMemberProductInfoByBillid(int billid)
        {
            MySqlParameter[] param = new MySqlParameter[] {

                new MySqlParameter("@billid", billid)

            };


            return FFDataLayer.Billing.GetMemberProductInfoByBillid(param);
        }
    }
}
