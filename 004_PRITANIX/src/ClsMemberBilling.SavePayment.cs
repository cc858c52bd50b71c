/*
 * Records every payment in EntPayment against the bill in Ins_BillingId and returns the new
 * payment ids in Ins_PaymentId, in the same order as the input. For each payment it checks the
 * instrument date, asks for a receipt number, sets a status and blanks fields that do not apply to
 * that payment type, and saves a one-row payment table. It then links the payment to the bill
 * transaction and the receipt, writes a payment-history row and, for gift vouchers, a
 * voucher-usage row. Most writes go through the shared tran. SavePayment touches prepaid balances
 * only when the tenant has prepaid enabled, while SavePaymentWithPrepaid always debits prepaid.
 * SaveContract_Validate separately collects contract-field errors into ErrorObject.
 */
using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using Microsoft.VisualBasic;
using MySql.Data.MySqlClient;
using System;
using System.Data;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Works on instance state that must already be set: EntPayment, Ins_BillingId,
        /// Ins_ReceiptId, Tenantid, Purchasedate and tran among others. Payments are handled one at
        /// a time. Any exception other than a retried duplicate stops the loop, so later payments
        /// are not attempted, while whatever earlier iterations wrote through tran stays in that
        /// transaction.
        /// </summary>
        public int[] SavePayment()
        {
            try
            {
                // Reallocated on every call and sized to EntPayment, so an empty EntPayment
                // returns an empty array without touching the database.
                Ins_PaymentId = new int[EntPayment.Length];
                DataTable dtPaymentInit = new DataTable();
                // The schema comes from GetPaymentTable. This one table is reused for every
                // payment and every retry, so it is cleared before each row is built.
                dtPaymentInit = GetPaymentTable();
                DataRow dr = null;
                int iRecursiveCounter = 0;
                string strPaymentType = "";

                for (int iCount = 0; iCount < EntPayment.Length; iCount++)
                {
                    // Reset for each payment, so every payment gets its own retry budget and a
                    // duplicate on one payment does not use up the attempts of the next.
                    iRecursiveCounter = 1;
                    // This loop exists only for retries. A MySqlException numbered 1062 is handled
                    // as a duplicate key from the receipt numbering, and the body is run again to
                    // get a fresh number.
                    while (true)
                    {
                        try
                        {
                            // Defaults to Purchasedate and changes only when an instrument type
                            // supplies a non-empty cheque date. It feeds both GenerateNumbering
                            // and the cheque date stored for card and redeem-points payments.
                            DateTime appliedDate = Purchasedate;
                            // Trimmed and lowercased once so that the comparisons below match
                            // regardless of padding or case; for example "  Cheque " becomes
                            // "cheque".
                            strPaymentType = EntPayment[iCount].Bipy_PaymentType.Trim().ToLower();
                            // Writes back into the entity, so a retry finds Bipy_col10 already
                            // filled with the Purchasedate text and leaves it alone.
                            if (string.IsNullOrEmpty(EntPayment[iCount].Bipy_col10))
                            {
                                EntPayment[iCount].Bipy_col10 = Convert.ToString(Purchasedate);
                            }
                            // These seven types carry an instrument date; all other types, cash
                            // and gift voucher included, skip the date check entirely and keep
                            // Purchasedate as appliedDate.
                            if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cheque" || 
                                EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "ecs" ||
                                EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cash recurring" || 
                                EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cc recurring" || 
                                EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "credit card" || 
                                EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "debit card" || 
                                EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                // IsDate is false for an empty, null or unparseable value. Credit
                                // card, debit card and redeem points may then continue when their
                                // compulsory flag is off; cheque, ecs and both recurring types
                                // always throw here.
                                if (Information.IsDate(EntPayment[iCount].Bipy_ChequeDate) != true)
                                {
                                    if (strPaymentType == "credit card")
                                    {
                                        if (iscreditcarddeailscompulsory)
                                        {
                                            throw new Exception("Please provide instrument no for " + strPaymentType + ".");
                                        }
                                    }
                                    else if (strPaymentType == "debit card")
                                    {
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw new Exception("Please provide instrument no for " + strPaymentType + ".");
                                        }
                                    }
                                    else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                                    {
                                        // Redeem points is gated by isdebitcarddeailscompulsory,
                                        // the same flag as debit card.
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw new Exception("Please provide instrument no for " + EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() + ".");
                                        }
                                    }
                                    else
                                    {
                                        // Reached for cheque, ecs, cash recurring and cc
                                        // recurring. For example, a cheque with an empty
                                        // Bipy_ChequeDate always stops the whole save here.
                                        throw new Exception("Please provide instrument no for " + strPaymentType + ".");
                                    }
                                }
                                // A card payment whose date check was waived can still hold a
                                // non-empty but unparseable string. Convert.ToDateTime then throws
                                // a FormatException, which is not a MySqlException and so is not
                                // retried.
                                if (!string.IsNullOrEmpty(EntPayment[iCount].Bipy_ChequeDate))
                                {
                                    appliedDate = Convert.ToDateTime(EntPayment[iCount].Bipy_ChequeDate);
                                }
                            }
                            if (strPaymentType != "gift voucher")
                            {
                                // Called on every attempt, so a retry after a duplicate asks for
                                // numbering again. Gift vouchers are not numbered; their numbering
                                // columns get GUIDs below instead.
                                GenerateNumbering("receipt", appliedDate);
                            }

                            // Sets status and blanks fields that do not apply, writing them back
                            // to the entity. Cheque, ecs, cc recurring and cash recurring become
                            // Pending; cash, both card types, gift voucher, redeem points and any
                            // unrecognised type become Cleared.
                            if (strPaymentType == "cheque")
                            {
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                                EntPayment[iCount].Bipy_issueBank = "";
                                EntPayment[iCount].Bipy_CreaditCardNo = "";
                            }
                            else if (strPaymentType == "cash")
                            {
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (strPaymentType == "credit card")
                            {
                                EntPayment[iCount].Bipy_ChequeNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (strPaymentType == "debit card")
                            {
                                EntPayment[iCount].Bipy_bankName = "";
                                EntPayment[iCount].Bipy_ChequeNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (strPaymentType == "gift voucher")
                            {
                                // Two GUIDs joined by "--". The value is made again on each
                                // attempt, so a retried gift voucher is saved with a different
                                // value than the attempt that failed.
                                string guidPassed = Guid.NewGuid().ToString() + "--" + Guid.NewGuid().ToString();
                                EntPayment[iCount].Bipy_col1 = guidPassed;
                                EntPayment[iCount].Bipy_col2 = guidPassed; // gift voucher no
                                EntPayment[iCount].Bipy_CreaditCardNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (strPaymentType == "cc recurring")
                            {
                                EntPayment[iCount].Bipy_bankName = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                            }
                            else if (strPaymentType == "cash recurring")
                            {
                                EntPayment[iCount].Bipy_bankName = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                            }
                            else if (strPaymentType == "ecs")
                            {
                                EntPayment[iCount].Bipy_issueBank = "";
                                EntPayment[iCount].Bipy_CreaditCardNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                EntPayment[iCount].Bipy_ChequeNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else
                            {
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }

                            // Leaves the table holding exactly the row for this payment and
                            // attempt. Save_BillPayment receives the whole table, and
                            // _Debit_Prepaid and the duplicate-error message both read Rows[0].
                            dtPaymentInit.Rows.Clear();
                            dr = dtPaymentInit.NewRow();
                            dr["Bipy_tenantId"] = Tenantid;
                            dr["Bipy_BillNo"] = Ins_BillingId;
                            // Rounded to posdecimal places with Math.Round's default midpoint
                            // handling; with posdecimal 2, "100.456" is stored as 100.46. A
                            // non-numeric amount throws a FormatException here.
                            dr["Bipy_AmountPaid"] = Math.Round(Convert.ToDecimal(EntPayment[iCount].Bipy_AmountPaid), posdecimal);
                            dr["Bipy_PaymentType"] = EntPayment[iCount].Bipy_PaymentType;
                            dr["Bipy_bankName"] = EntPayment[iCount].Bipy_bankName;
                            dr["Bipy_branchName"] = EntPayment[iCount].Bipy_branchName;
                            dr["Bipy_CreditCardType"] = EntPayment[iCount].Bipy_CreditCardType;
                            // The plain value is written first and then replaced for card types
                            // only. The entity keeps the plain number, which the history row
                            // encrypts again on its own.
                            dr["Bipy_CreaditCardNo"] = EntPayment[iCount].Bipy_CreaditCardNo;
                            if (strPaymentType == "credit card" || strPaymentType == "debit card")
                            {
                                dr["Bipy_CreaditCardNo"] = EncryptWithKey(EntPayment[iCount].Bipy_CreaditCardNo);
                            }
                            dr["Bipy_AuthenticNo"] = EntPayment[iCount].Bipy_AuthenticNo;
                            dr["Bipy_IssueBank"] = EntPayment[iCount].Bipy_issueBank;
                            dr["Bipy_Createdby"] = EntPayment[iCount].Bipy_Createdby;
                            dr["Bipy_CreatedDate"] = Common.ToDateTime(EntPayment[iCount].Bipy_CreatedDate);
                            // An empty date is stored as null, not as an empty string.
                            dr["Bipy_ChequeDate"] = string.IsNullOrEmpty(EntPayment[iCount].Bipy_ChequeDate) ? null : EntPayment[iCount].Bipy_ChequeDate;
                            // For card and redeem-points payments an empty date is filled with
                            // appliedDate. That is always Purchasedate in this case, because
                            // appliedDate changes only when a date was given.
                            if (EntPayment[iCount].Bipy_PaymentType.ToLower() == "credit card" || EntPayment[iCount].Bipy_PaymentType.ToLower() == "debit card" || EntPayment[iCount].Bipy_PaymentType.ToLower() == "redeem points")
                            {
                                if (string.IsNullOrEmpty(EntPayment[iCount].Bipy_ChequeDate))
                                {
                                    dr["Bipy_ChequeDate"] = appliedDate;
                                }
                                else
                                {
                                    dr["Bipy_ChequeDate"] = EntPayment[iCount].Bipy_ChequeDate;
                                }
                            }
                            dr["Bipy_ChequeNo"] = EntPayment[iCount].Bipy_ChequeNo;
                            dr["Bipy_ChequeStatus"] = EntPayment[iCount].Bipy_ChequeStatus;
                            dr["Bipy_BillComments"] = EntPayment[iCount].Bipy_BillComments;

                            // Takes strNewNumber and strGeneratedNo as they stand after the
                            // GenerateNumbering call above, which is why that call must stay ahead
                            // of these lines. Gift vouchers overwrite both with their GUID value
                            // just below.
                            dr["Bipy_col1"] = strNewNumber;
                            dr["Bipy_col2"] = strGeneratedNo;

                            if (strPaymentType == "gift voucher")
                            {
                                dr["Bipy_col1"] = EntPayment[iCount].Bipy_col1; // gift guid
                                dr["Bipy_col2"] = EntPayment[iCount].Bipy_col2; // gift voucher no
                            }
                            dr["Bipy_col3"] = EntPayment[iCount].Bipy_col3;
                            // Only col3, col6, col9, col10 and col21 carry entity data; the
                            // remaining numbered columns are always saved as empty strings.
                            dr["Bipy_col4"] = "";
                            dr["Bipy_col5"] = "";
                            dr["Bipy_col6"] = EntPayment[iCount].Bipy_col6;
                            dr["Bipy_col7"] = "";
                            dr["Bipy_col8"] = "";
                            dr["Bipy_col9"] = EntPayment[iCount].Bipy_col9; // cc expiry date.
                            dr["Bipy_col10"] = Common.ToDateTime(EntPayment[iCount].Bipy_col10); // date on which it should be applied...set null if default date is to be used..
                            dr["Bipy_col11"] = "";
                            dr["Bipy_col12"] = "";
                            dr["Bipy_col13"] = "";
                            dr["Bipy_col14"] = "";
                            dr["Bipy_col15"] = "";
                            dr["Bipy_col16"] = "";
                            dr["Bipy_col17"] = "";
                            dr["Bipy_col18"] = "";
                            dr["Bipy_col19"] = "";
                            dr["Bipy_col20"] = "";
                            dr["Bipy_col21"] = EntPayment[iCount].Bipy_col21; // baepayment id
                            dr["Bipy_col22"] = "";
                            dr["Bipy_col23"] = "";
                            dr["Bipy_col24"] = "";
                            dr["Bipy_col25"] = "";
                            dr["Bipy_PaymentTerminal"] = EntPayment[iCount].Bipy_PaymentTerminal;
                            dtPaymentInit.Rows.Add(dr);
                            int ins_id1;//Inserting payment and bill data
                            // An id below 1 is treated as failure and thrown as a plain Exception,
                            // so it is never retried the way a duplicate-key error is.
                            ins_id1 = Save_BillPayment(dtPaymentInit);
                            decimal tempamt;
                            if (ins_id1 < 1)
                            {
                                throw new Exception("Unable to Make Payment error Occured");
                            }
                            else
                            {
                                // Read back from the row, so this is the rounded amount rather
                                // than the raw text; an empty value counts as 0.
                                tempamt = String.IsNullOrEmpty(Convert.ToString(dr["Bipy_AmountPaid"])) ? 0 : Convert.ToDecimal(dr["Bipy_AmountPaid"]);
                                // Ties this payment to the bill and to Ins_ReceiptId under tran,
                                // with the label "purchaserev walletdeposit". The cheque date is
                                // passed as the string form of whatever the row holds.
                                BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, ins_id1, Convert.ToString(dr["Bipy_PaymentType"]), tempamt, "purchaserev walletdeposit", Tenantid, "", "billed", Convert.ToString(dr["Bipy_ChequeDate"]));
                            }
                            // Index iCount of the result always matches index iCount of
                            // EntPayment.
                            Ins_PaymentId[iCount] = ins_id1; //Inserting payment related data.
                            // Runs only after the payment id exists, because the link is keyed on
                            // ins_id1.
                            SaveRecieptLink(ins_id1); // Payment and receipt linking.

                            // Looked up again for every payment and every attempt, using the
                            // tenant id as a string.
                            bool blnIsPrepaidEnable = IsPrepaidEnable(Convert.ToString(Tenantid));
                            if (blnIsPrepaidEnable)
                            {
                                // Cheque deposits are recorded as pending and every other type as
                                // cleared. The member's common balance is then credited with the
                                // same rounded amount, converted to double.
                                if (IsPrepaidDepostAmount)
                                {
                                    string status = "cleared";
                                    if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cheque")
                                    {
                                        status = "pending";
                                    }
                                    Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), Convert.ToString(Convert.ToDecimal(tempamt)), Convert.ToString(Ins_ReceiptId), Convert.ToString(Ins_PaymentId[0]), EntPayment[iCount].Bipy_PaymentType.Trim().ToLower(), status, "Credit", Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), Convert.ToString(CurrentDateTime), "prepaid deposit amount", MemberContractId);
                                    Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(tempamt));
                                }

                                // Only positive amounts are debited, so zero or negative payments
                                // skip this step. The last argument is true only for the final
                                // payment; with three payments it is false, false, true.
                                if (Convert.ToDecimal(EntPayment[iCount].Bipy_AmountPaid) > 0)
                                {
                                    _Debit_Prepaid(tran, Convert.ToString(ins_id1), Convert.ToString(Ins_ReceiptId), dtPaymentInit.Rows[0], Payment_Data, Payment_Header, Convert.ToString(Memberid), Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), EntPayment[iCount].strcreateddate, ((EntPayment.Length - 1) == iCount));
                                }
                            }

                            // A new history table is built for each payment. Columns added by name
                            // alone are string-typed, so amount and ids are stored as text.
                            DataTable dtChequeHis = new DataTable();
                            dtChequeHis.Columns.Add("paymentId");
                            dtChequeHis.Columns.Add("amount");
                            dtChequeHis.Columns.Add("chequedate");
                            dtChequeHis.Columns.Add("chequeno");
                            dtChequeHis.Columns.Add("updatedby");
                            dtChequeHis.Columns.Add("updateddate");
                            dtChequeHis.Columns.Add("ccexpirydate");
                            dtChequeHis.Columns.Add("tenantId");
                            DataRow drChequeHis = null;
                            drChequeHis = dtChequeHis.NewRow();
                            drChequeHis["paymentId"] = ins_id1;
                            drChequeHis["amount"] = Math.Round(Convert.ToDecimal(EntPayment[iCount].Bipy_AmountPaid), posdecimal);
                            drChequeHis["chequedate"] = string.IsNullOrEmpty(EntPayment[iCount].Bipy_ChequeDate) ? null : EntPayment[iCount].Bipy_ChequeDate;
                            // Card numbers are encrypted, cheques keep their number, and every
                            // other type leaves chequeno unset, which a new DataRow holds as
                            // DBNull.
                            if (strPaymentType == "credit card" || strPaymentType == "debit card")
                            {
                                drChequeHis["chequeno"] = EncryptWithKey(EntPayment[iCount].Bipy_CreaditCardNo);
                            }
                            else if (strPaymentType == "cheque")
                            {
                                drChequeHis["chequeno"] = EntPayment[iCount].Bipy_ChequeNo;
                            }
                            drChequeHis["updatedby"] = Userid;
                            // Stored as text in day, abbreviated month, four-digit year form, not
                            // as a DateTime.
                            drChequeHis["updateddate"] = CurrentDateTime.ToString("dd-MMM-yyyy");
                            drChequeHis["ccexpirydate"] = string.IsNullOrEmpty(EntPayment[iCount].Bipy_col9) ? null : EntPayment[iCount].Bipy_col9;
                            drChequeHis["tenantId"] = Tenantid;
                            dtChequeHis.Rows.Add(drChequeHis);
                            // Called once per successful payment, after the payment id is known,
                            // since the row is keyed on ins_id1.
                            Save_ChangePaymentHisotry(dtChequeHis);

                            // Gift voucher usage
                            if (strPaymentType == "gift voucher")
                            {
                                // Records voucher usage under tran. The voucher id is taken from
                                // Bipy_ChequeNo, and the used amount gets the same posdecimal
                                // rounding as the payment row.
                                SqlHelper.ExecuteNonQuery(tran, "proc_gvUsage_Insert",
                                               new MySqlParameter("@MemberId", Memberid),
                                               new MySqlParameter("@GVID", EntPayment[iCount].Bipy_ChequeNo),
                                               new MySqlParameter("@TenantId", Tenantid),
                                               new MySqlParameter("@BillId", Ins_BillingId),
                                               new MySqlParameter("@UsedAmount", Math.Round(Convert.ToDecimal(EntPayment[iCount].Bipy_AmountPaid), posdecimal)),
                                               new MySqlParameter("@Comments", null),
                                               new MySqlParameter("@UsedType", "System"),
                                               new MySqlParameter("@CreatedBy", Userid),
                                               new MySqlParameter("@CreatedDate", CurrentDateTime.ToString("dd-MMM-yyyy")));
                            }
                        }
                        catch (MySqlException exMy)
                        {
                            // duplicate enter exception handling 
                            if (exMy.Number == 1062)
                            {
                                // The counter starts at 1, so failures move it to 2, 3 and 4, each
                                // followed by a retry, and the fourth failure reaches 5 and
                                // throws. Each payment therefore gets four attempts in all.
                                iRecursiveCounter = iRecursiveCounter + 1;
                                if (iRecursiveCounter < 5)
                                {
                                    continue;
                                }
                                if (dtPaymentInit.Rows.Count < 0)
                                {
                                    throw new Exception("Issue in Payment numbering system.");
                                }
                                // Reports the two numbering values from the last attempt's row,
                                // which is still in the table because the duplicate came after the
                                // row was added.
                                throw new Exception("Issue in Payment numbering system :  " + Convert.ToString(dtPaymentInit.Rows[0]["Bipy_col1"]) + " : " + Convert.ToString(dtPaymentInit.Rows[0]["Bipy_col2"]));
                            }
                            else
                            {
                                // Any other MySQL error is passed up unchanged and ends the whole
                                // save.
                                throw exMy;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        // Reached only when the body ran to the end, which ends the retry loop for
                        // this payment and moves on to the next one.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // On success every slot holds a saved id. On failure this line is skipped, though the
            // Ins_PaymentId field still holds the ids written before the exception.
            return Ins_PaymentId;
        }
        /// <summary>
        /// Follows the same per-payment steps and retry rule as SavePayment, with these
        /// differences. Every payment type, gift voucher included, goes through GenerateNumbering,
        /// and _Debit_Prepaid runs for every payment with no prepaid-enabled or amount check. No
        /// deposit credit is made, the transaction label is "purchaserev", and dates go through
        /// Common.ToDate or Common.ToDateTime instead of raw strings.
        /// </summary>
        public int[] SavePaymentWithPrepaid()
        {
            try
            {
                Ins_PaymentId = new int[EntPayment.Length];
                DataTable dtPaymentInit = new DataTable();
                dtPaymentInit = GetPaymentTable();
                DataRow dr = null;
                int iRecursiveCounter = 0;

                for (int iCount = 0; iCount < EntPayment.Length; iCount++)
                {
                    // Reset per payment; with the checks in the catch block this again allows four
                    // attempts for each payment.
                    iRecursiveCounter = 1;
                    while (true)
                    {
                        try
                        {
                            DateTime appliedDate = Purchasedate;
                            if (string.IsNullOrEmpty(EntPayment[iCount].Bipy_col10))
                            {
                                EntPayment[iCount].Bipy_col10 = Convert.ToString(Purchasedate);
                            }
                            // Same seven instrument types as SavePayment. The type is trimmed and
                            // lowercased again at each comparison, since no cached variable is
                            // kept here.
                            if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cheque" || EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "ecs" || EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cash recurring" || EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cc recurring" || EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "credit card" || EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "debit card" || EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                // Same outcome as SavePayment: cheque, ecs and both recurring
                                // types with no valid date always throw, and the card types and
                                // redeem points throw only when their flag is set.
                                if (Information.IsDate(EntPayment[iCount].Bipy_ChequeDate) != true)
                                {
                                    if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "credit card")
                                    {
                                        if (iscreditcarddeailscompulsory)
                                        {
                                            throw new Exception("Please provide instrument no for " + EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() + ".");
                                        }
                                    }
                                    else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "debit card")
                                    {
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw new Exception("Please provide instrument no for " + EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() + ".");
                                        }
                                    }
                                    else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                                    {
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw new Exception("Please provide instrument no for " + EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() + ".");
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Please provide instrument no for " + EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() + ".");
                                    }
                                }
                                if (!string.IsNullOrEmpty(EntPayment[iCount].Bipy_ChequeDate))
                                {
                                    appliedDate = Convert.ToDateTime(EntPayment[iCount].Bipy_ChequeDate);
                                }
                            }
                                // Unlike SavePayment, this runs for every payment type, so a gift
                                // voucher also consumes a receipt number on each attempt.
                                GenerateNumbering("receipt", appliedDate);

                            if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cheque")
                            {
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                                EntPayment[iCount].Bipy_issueBank = "";
                                EntPayment[iCount].Bipy_CreaditCardNo = "";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cash")
                            {
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "credit card")
                            {
                                EntPayment[iCount].Bipy_ChequeNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "debit card")
                            {
                                EntPayment[iCount].Bipy_bankName = "";
                                EntPayment[iCount].Bipy_ChequeNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "gift voucher")
                            {
                                EntPayment[iCount].Bipy_CreaditCardNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cc recurring")
                            {
                                EntPayment[iCount].Bipy_bankName = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "cash recurring")
                            {
                                EntPayment[iCount].Bipy_bankName = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "ecs")
                            {
                                EntPayment[iCount].Bipy_issueBank = "";
                                EntPayment[iCount].Bipy_CreaditCardNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                EntPayment[iCount].Bipy_ChequeNo = "";
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }
                            else
                            {
                                EntPayment[iCount].Bipy_ChequeStatus = "Cleared";
                            }

                            dtPaymentInit.Rows.Clear();
                            dr = dtPaymentInit.NewRow();
                            dr["Bipy_tenantId"] = Tenantid;
                            dr["Bipy_BillNo"] = Ins_BillingId;
                            dr["Bipy_AmountPaid"] = Math.Round(Convert.ToDecimal(EntPayment[iCount].Bipy_AmountPaid), posdecimal);
                            dr["Bipy_PaymentType"] = EntPayment[iCount].Bipy_PaymentType;
                            dr["Bipy_bankName"] = EntPayment[iCount].Bipy_bankName;
                            dr["Bipy_branchName"] = EntPayment[iCount].Bipy_branchName;
                            dr["Bipy_CreditCardType"] = EntPayment[iCount].Bipy_CreditCardType;
                            dr["Bipy_CreaditCardNo"] = EntPayment[iCount].Bipy_CreaditCardNo;
                            // Lowercased but not trimmed, so a type with surrounding spaces keeps
                            // its card number unencrypted in the payment row.
                            if (EntPayment[iCount].Bipy_PaymentType.ToLower() == "credit card" || EntPayment[iCount].Bipy_PaymentType.ToLower() == "debit card")
                            {
                                dr["Bipy_CreaditCardNo"] = EncryptWithKey(EntPayment[iCount].Bipy_CreaditCardNo);
                            }
                            dr["Bipy_AuthenticNo"] = EntPayment[iCount].Bipy_AuthenticNo;
                            dr["Bipy_IssueBank"] = EntPayment[iCount].Bipy_issueBank;
                            dr["Bipy_Createdby"] = EntPayment[iCount].Bipy_Createdby;
                            dr["Bipy_CreatedDate"] = Common.ToDateTime(EntPayment[iCount].Bipy_CreatedDate);
                            

                            // An empty cheque date becomes DBNull; any other value is passed
                            // through Common.ToDate.
                            if (string.IsNullOrEmpty(EntPayment[iCount].Bipy_ChequeDate))
                            {
                                dr["Bipy_ChequeDate"] = DBNull.Value;
                            }
                            else
                            {
                                dr["Bipy_ChequeDate"] = Common.ToDate(EntPayment[iCount].Bipy_ChequeDate);
                            }
                            if (EntPayment[iCount].Bipy_PaymentType.ToLower() == "credit card" || EntPayment[iCount].Bipy_PaymentType.ToLower() == "debit card" || EntPayment[iCount].Bipy_PaymentType.ToLower() == "redeem points")
                            {
                                // When Common.ToDateTime yields null for the given date, the
                                // stored date falls back to appliedDate, the same fallback rule as
                                // in SavePayment.
                                if (Common.ToDateTime(EntPayment[iCount].Bipy_ChequeDate) == null)
                                {
                                    dr["Bipy_ChequeDate"] = Common.ToDateTime(appliedDate);
                                }
                                else
                                {
                                    dr["Bipy_ChequeDate"] = Common.ToDateTime(EntPayment[iCount].Bipy_ChequeDate);
                                }
                            }
                            dr["Bipy_ChequeNo"] = EntPayment[iCount].Bipy_ChequeNo;
                            dr["Bipy_ChequeStatus"] = EntPayment[iCount].Bipy_ChequeStatus;
                            dr["Bipy_BillComments"] = EntPayment[iCount].Bipy_BillComments;

                            dr["Bipy_col1"] = strNewNumber;
                            dr["Bipy_col2"] = strGeneratedNo;

                            // This is an exact, case-sensitive comparison with no trim. A type
                            // such as "Gift Voucher" keeps the numbering values set just above
                            // instead of the entity's columns.
                            if (EntPayment[iCount].Bipy_PaymentType == "gift voucher")
                            {
                                dr["Bipy_col1"] = EntPayment[iCount].Bipy_col1; // gift guid
                                dr["Bipy_col2"] = EntPayment[iCount].Bipy_col2; // gift voucher no
                            }
                            dr["Bipy_col3"] = EntPayment[iCount].Bipy_col3;
                            dr["Bipy_col4"] = "";
                            dr["Bipy_col5"] = "";
                            dr["Bipy_col6"] = EntPayment[iCount].Bipy_col6;
                            dr["Bipy_col7"] = "";
                            dr["Bipy_col8"] = "";
                            dr["Bipy_col9"] = EntPayment[iCount].Bipy_col9; // cc expiry date.
                            dr["Bipy_col10"] = Common.ToDateTime(EntPayment[iCount].Bipy_col10); // date on which it should be applied...set null if default date is to be used..
                            dr["Bipy_col11"] = "";
                            dr["Bipy_col12"] = "";
                            dr["Bipy_col13"] = "";
                            dr["Bipy_col14"] = "";
                            dr["Bipy_col15"] = "";
                            dr["Bipy_col16"] = "";
                            dr["Bipy_col17"] = "";
                            dr["Bipy_col18"] = "";
                            dr["Bipy_col19"] = "";
                            dr["Bipy_col20"] = "";
                            dr["Bipy_col21"] = EntPayment[iCount].Bipy_col21; // baepayment id
                            dr["Bipy_col22"] = "";
                            dr["Bipy_col23"] = "";
                            dr["Bipy_col24"] = "";
                            dr["Bipy_col25"] = "";
                            dtPaymentInit.Rows.Add(dr);
                            int ins_id1;//Inserting payment and bill data
                            ins_id1 = Save_BillPayment(dtPaymentInit);
                            if (ins_id1 < 1)
                            {
                                throw new Exception("Unable to Make Payment error Occured");
                            }
                            else
                            {
                                // Same bill-transaction link as SavePayment, but labelled
                                // "purchaserev".
                                decimal tempamt = String.IsNullOrEmpty(Convert.ToString(dr["Bipy_AmountPaid"])) ? 0 : Convert.ToDecimal(dr["Bipy_AmountPaid"]);
                                BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, ins_id1, Convert.ToString(dr["Bipy_PaymentType"]), tempamt, "purchaserev", Tenantid, "", "billed", Convert.ToString(dr["Bipy_ChequeDate"]));
                            }
                            
                            Ins_PaymentId[iCount] = ins_id1; //Inserting payment related data.
                            SaveRecieptLink(ins_id1); // Payment and receipt linking.
                            // Runs for every payment, including zero amounts, and regardless of
                            // whether the tenant has prepaid enabled. The final flag is true only
                            // on the last payment.
                            _Debit_Prepaid(tran, Convert.ToString(ins_id1), Convert.ToString(Ins_ReceiptId), dtPaymentInit.Rows[0], Payment_Data, Payment_Header, Convert.ToString(Memberid), Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), EntPayment[iCount].strcreateddate, ((EntPayment.Length - 1) == iCount));


                            DataTable dtChequeHis = new DataTable();
                            dtChequeHis.Columns.Add("paymentId");
                            dtChequeHis.Columns.Add("amount");
                            dtChequeHis.Columns.Add("chequedate");
                            dtChequeHis.Columns.Add("chequeno");
                            dtChequeHis.Columns.Add("updatedby");
                            dtChequeHis.Columns.Add("updateddate");
                            dtChequeHis.Columns.Add("ccexpirydate");
                            dtChequeHis.Columns.Add("tenantId");
                            DataRow drChequeHis = null;
                            drChequeHis = dtChequeHis.NewRow();
                            drChequeHis["paymentId"] = ins_id1;
                            // Rounded with the same posdecimal rule as the payment row, so the
                            // history amount matches the saved payment.
                            drChequeHis["amount"] = Math.Round(Convert.ToDecimal(EntPayment[iCount].Bipy_AmountPaid), posdecimal);
                            if (string.IsNullOrEmpty(EntPayment[iCount].Bipy_ChequeDate))
                            {
                                drChequeHis["chequedate"] = DBNull.Value;
                            }
                            else
                            {
                                drChequeHis["chequedate"] = Common.ToDate(EntPayment[iCount].Bipy_ChequeDate);
                            }
                            // Also exact and case-sensitive. Redeem points is included here, so
                            // its Bipy_CreaditCardNo is encrypted into chequeno, which SavePayment
                            // does not do.
                            if (EntPayment[iCount].Bipy_PaymentType == "credit card" || EntPayment[iCount].Bipy_PaymentType == "debit card" || EntPayment[iCount].Bipy_PaymentType == "redeem points")
                            {
                                drChequeHis["chequeno"] = EncryptWithKey(EntPayment[iCount].Bipy_CreaditCardNo);
                            }
                            else if (EntPayment[iCount].Bipy_PaymentType == "cheque")
                            {
                                drChequeHis["chequeno"] = EntPayment[iCount].Bipy_ChequeNo;
                            }
                            drChequeHis["updatedby"] = Userid;
                            // Stored through Common.ToDateTime instead of the text form used in
                            // SavePayment.
                            drChequeHis["updateddate"] = Common.ToDateTime(CurrentDateTime);
                            // An empty expiry becomes DBNull; otherwise the value goes through
                            // Common.ToDate.
                            if (string.IsNullOrEmpty(EntPayment[iCount].Bipy_col9))
                            {
                                drChequeHis["ccexpirydate"] = DBNull.Value;
                            }
                            else
                            {
                                drChequeHis["ccexpirydate"] = Common.ToDate(EntPayment[iCount].Bipy_col9);
                            }
                            drChequeHis["tenantId"] = Tenantid;
                            dtChequeHis.Rows.Add(drChequeHis);
                            Save_ChangePaymentHisotry(dtChequeHis);

                            // Gift voucher usage
                            if (EntPayment[iCount].Bipy_PaymentType == "gift voucher")
                            {
                                // Same voucher-usage call as SavePayment, but only for an exact
                                // lowercase "gift voucher" type, and the created date goes through
                                // Common.ToDate.
                                SqlHelper.ExecuteNonQuery(tran, "proc_gvUsage_Insert",
                                               new MySqlParameter("@MemberId", Memberid),
                                               new MySqlParameter("@GVID", EntPayment[iCount].Bipy_ChequeNo),
                                               new MySqlParameter("@TenantId", Tenantid),
                                               new MySqlParameter("@BillId", Ins_BillingId),
                                               new MySqlParameter("@UsedAmount", Math.Round(Convert.ToDecimal(EntPayment[iCount].Bipy_AmountPaid), posdecimal)),
                                               new MySqlParameter("@Comments", null),
                                               new MySqlParameter("@UsedType", "System"),
                                               new MySqlParameter("@CreatedBy", Userid),
                                               new MySqlParameter("@CreatedDate", Common.ToDate(CurrentDateTime)));
                            }
                        }
                        catch (MySqlException exMy)
                        {
                            // duplicate enter exception handling 
                            if (exMy.Number == 1062)
                            {
                                // Same counting as SavePayment: three retries, then the fourth
                                // duplicate throws with the last attempt's numbering values.
                                iRecursiveCounter = iRecursiveCounter + 1;
                                if (iRecursiveCounter < 5)
                                {
                                    continue;
                                }
                                if (dtPaymentInit.Rows.Count < 0)
                                {
                                    throw new Exception("Issue in Payment numbering system.");
                                }
                                throw new Exception("Issue in Payment numbering system :  " + Convert.ToString(dtPaymentInit.Rows[0]["Bipy_col1"]) + " : " + Convert.ToString(dtPaymentInit.Rows[0]["Bipy_col2"]));
                            }
                            else
                            {
                                throw exMy;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Ins_PaymentId;
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so the caller sees all
        /// missing contract fields at once. Each failure appends its own message to ErrorObject,
        /// which is never cleared here, so messages add to whatever it already holds. It returns
        /// true only when every check passes.
        /// </summary>
        public bool SaveContract_Validate()
        {
            bool flag = true;
            try
            {
                if (BillingCycleDate.ToString() == "")
                {
                    ErrorObject.Add("Contract billing cycle date required.");
                    flag = false;
                }
                // A zero Contractid or TotalOccurance counts as missing.
                if (EntContractData.Contractid == 0)
                {
                    ErrorObject.Add("Contract id required.");
                    flag = false;
                }
                if (EntContractData.TotalOccurance == 0)
                {
                    ErrorObject.Add("Total occurrance of contract required.");
                    flag = false;
                }
                // ContractPrice is compared with the empty string, so an empty string is reported
                // as missing.
                if (EntContractData.ContractPrice == "")
                {
                    ErrorObject.Add("Contract price required.");
                    flag = false;
                }
                if (EntContractData.ContractStartDate.ToString() == "")
                {
                    ErrorObject.Add("Contract Start Date required.");
                    flag = false;
                }
                if (EntContractData.ContractEndDate.ToString() == "")
                {
                    ErrorObject.Add("Contract End Date required.");
                    flag = false;
                }
                if (EntContractData.ProductType == "")
                {
                    ErrorObject.Add("Product Type required.");
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }
    }
}
