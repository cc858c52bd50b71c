/*
 * Saves the payment entries in EntPayment against the bill in Ins_BillingId, one database row per
 * entry, and checks that a contract has its required fields. SavePayment and
 * SavePaymentWithPrepaid take the entries in order. For each entry they validate the instrument
 * date, call GenerateNumbering, set status fields by payment mode and pass a one-row table to
 * Save_BillPayment. They then write a receipt link, a one-row history table and, for gift
 * vouchers, a usage row, with the database calls that take tran sharing that transaction. A
 * duplicate-key MySqlException repeats the current entry from the top, and both methods return
 * Ins_PaymentId, the saved ids in entry order.
 */
using AldeRix.CylaRio;
using Ionic.Zlib;
using Microsoft.ApplicationBlocks.Data;
using Microsoft.VisualBasic;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Net.Mail;
namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        #region SavePayment

        /// <summary>
        /// Saves every EntPayment entry and returns the new ids in the same order as the entries.
        /// Ins_BillingId, Ins_ReceiptId, tran, Purchasedate and posdecimal are read here but never
        /// assigned, so the caller must set them first. Prepaid and refund steps are optional: the
        /// deposit needs IsPrepaidEnable and IsPrepaidDepostAmount, the debit needs IsPrepaidEnable
        /// and a positive amount, and the bill transaction needs isrefundenable. An empty
        /// EntPayment skips the loop and returns an empty array.
        /// </summary>
        public int[] SavePayment()
        {
            // Every exception raised while saving, whether from validation, numbering or the
            // database, leaves the method through this outer try, so the caller gets the exception
            // and never a partly filled array.
            try
            {
                // A fresh array replaces the ids from any earlier call. Slot i is filled only once
                // entry i has saved.
                Ins_PaymentId = new int[EntPayment.Length];
                DataTable dtPayment = new DataTable();
                // GetPaymentTable supplies the column layout. The same table is cleared and reused
                // for each entry, so Save_BillPayment always receives exactly one row.
                dtPayment = GetPaymentTable();
                DataRow drPayment = null;
                int retrycount = 0;
                // Holds the trimmed, lower-cased payment type, so " Cheque" and "cheque" follow
                // the same branches below.
                string paymentmode = "";
                for (int Index = 0; Index <= EntPayment.Length - 1; Index++)
                {
                    // Reset for each entry, so every entry gets its own allowance of duplicate-key
                    // retries, however many earlier entries needed.
                    retrycount = 1;
                    // Left only by the break after a complete save, or by a throw. The
                    // duplicate-key catch continues this loop to redo the same entry, including a
                    // new GenerateNumbering call.
                    while (true)
                    {
                        try
                        {
                            // Starts at the purchase date and changes only for instrument modes
                            // that carry a cheque date. It feeds GenerateNumbering and is also the
                            // fallback cheque date for cards and points.
                            DateTime chequedate = Purchasedate;
                            paymentmode = EntPayment[Index].Bipy_PaymentType.Trim().ToLower();
                            // An empty col10 is filled with the purchase date on the entity
                            // itself. The value stays in EntPayment after the call and is written
                            // to the row through Common.ToDateTime.
                            if (string.IsNullOrEmpty(EntPayment[Index].Bipy_col10)) { EntPayment[Index].Bipy_col10 = Convert.ToString(Purchasedate); }
                            // These seven modes carry a dated instrument. Cash, gift voucher and
                            // any other mode skip this block and keep the purchase date.
                            if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cheque" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "ecs" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cash recurring" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cc recurring" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "credit card" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "debit card" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                // Information.IsDate is false for an empty or missing value, so a
                                // blank date usually triggers these checks. Cheque, ecs, cash
                                // recurring and cc recurring always throw here. Credit card, debit
                                // card and redeem points throw only when their compulsory flag is
                                // on, and otherwise go on with no date.
                                if (!Information.IsDate(EntPayment[Index].Bipy_ChequeDate))
                                {
                                    if (paymentmode == "credit card")
                                    {
                                        if (iscreditcarddeailscompulsory)
                                        {
                                            // A plain Exception, not a MySqlException, so it
                                            // passes through both catches to the caller with no
                                            // retry.
                                            throw (new Exception("Please provide instrument no for " + paymentmode + "."));
                                        }
                                    }
                                    else if (paymentmode == "debit card")
                                    {
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw (new Exception("Please provide instrument no for " + paymentmode + "."));
                                        }
                                    }
                                    else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                                    {
                                        // Redeem points is checked against
                                        // isdebitcarddeailscompulsory, the same flag used for
                                        // debit card.
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw (new Exception("Please provide instrument no for " + EntPayment[Index].Bipy_PaymentType.Trim().ToLower() + "."));
                                        }
                                    }
                                    else
                                        throw (new Exception("Please provide instrument no for " + paymentmode + "."));
                                }

                                // Reached with a valid date, or with a blank optional date for
                                // cards or points. Example: a credit card with a blank date and
                                // the flag off leaves chequedate equal to Purchasedate.
                                if (!string.IsNullOrEmpty(EntPayment[Index].Bipy_ChequeDate))
                                {
                                    chequedate = Convert.ToDateTime(EntPayment[Index].Bipy_ChequeDate);
                                }                                
                            }
                            // Gift vouchers get no receipt number and take a GUID pair into col1
                            // and col2 instead. Every other mode calls GenerateNumbering with
                            // chequedate, and strNewNumber and strGeneratedNo are later copied
                            // into col1 and col2.
                            if (paymentmode != "gift voucher")
                            {
                                GenerateNumbering("receipt", chequedate);
                            }

                            // Sets the entity's fields by mode before the row is built. Cheque,
                            // ecs and both recurring modes start as Pending and every other mode
                            // as Cleared. Fields that do not apply to the mode are blanked, and
                            // these writes change EntPayment itself.
                            if (paymentmode == "cheque")
                            {
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                                EntPayment[Index].Bipy_issueBank = "";
                                EntPayment[Index].Bipy_CreaditCardNo = "";
                            }
                            else if (paymentmode == "cash")
                            {
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (paymentmode == "credit card")
                            {
                                EntPayment[Index].Bipy_ChequeNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (paymentmode == "debit card")
                            {
                                EntPayment[Index].Bipy_bankName = "";
                                EntPayment[Index].Bipy_ChequeNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (paymentmode == "gift voucher")
                            {
                                // Two GUIDs joined by "--" give a value unique to this attempt,
                                // and a retry makes a new pair. The same value goes into both col1
                                // and col2.
                                string giftvoucherno = System.Guid.NewGuid().ToString() + "--" + System.Guid.NewGuid().ToString();
                                EntPayment[Index].Bipy_col1 = giftvoucherno;
                                EntPayment[Index].Bipy_col2 = giftvoucherno;
                                EntPayment[Index].Bipy_CreaditCardNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (paymentmode == "cc recurring")
                            {
                                EntPayment[Index].Bipy_bankName = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                            }
                            else if (paymentmode == "cash recurring")
                            {
                                EntPayment[Index].Bipy_bankName = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                            }
                            else if (paymentmode == "ecs")
                            {
                                EntPayment[Index].Bipy_issueBank = "";
                                EntPayment[Index].Bipy_CreaditCardNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                EntPayment[Index].Bipy_ChequeNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else
                            {
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            // Clearing first keeps the table at one row when the while loop
                            // repeats after a duplicate key.
                            dtPayment.Rows.Clear();
                            drPayment = dtPayment.NewRow();
                            drPayment["Bipy_tenantId"] = Tenantid;
                            drPayment["Bipy_BillNo"] = Ins_BillingId;
                            // Rounded to posdecimal places with Math.Round's default
                            // round-half-to-even rule. With posdecimal 2, "10.125" becomes 10.12
                            // and "10.135" becomes 10.14. A non-numeric amount throws
                            // FormatException here.
                            drPayment["Bipy_AmountPaid"] = Math.Round(Convert.ToDecimal(EntPayment[Index].Bipy_AmountPaid), posdecimal);
                            drPayment["Bipy_PaymentType"] = EntPayment[Index].Bipy_PaymentType;
                            drPayment["Bipy_bankName"] = EntPayment[Index].Bipy_bankName;
                            drPayment["Bipy_branchName"] = EntPayment[Index].Bipy_branchName;
                            drPayment["Bipy_CreditCardType"] = EntPayment[Index].Bipy_CreditCardType;
                            drPayment["Bipy_CreaditCardNo"] = EntPayment[Index].Bipy_CreaditCardNo;
                            // For credit and debit cards, the plain number written just above is
                            // replaced by the EncryptWithKey result, so only that result reaches
                            // the row.
                            if (paymentmode == "credit card" || paymentmode == "debit card")
                            {
                                drPayment["Bipy_CreaditCardNo"] = EncryptWithKey(EntPayment[Index].Bipy_CreaditCardNo);
                            }
                            drPayment["Bipy_AuthenticNo"] = EntPayment[Index].Bipy_AuthenticNo;
                            drPayment["Bipy_IssueBank"] = EntPayment[Index].Bipy_issueBank;
                            drPayment["Bipy_Createdby"] = EntPayment[Index].Bipy_Createdby;
                            drPayment["Bipy_CreatedDate"] = Common.ToDateTime(EntPayment[Index].Bipy_CreatedDate);

                            // The entered text is stored unparsed when present, otherwise null.
                            drPayment["Bipy_ChequeDate"] = string.IsNullOrEmpty(EntPayment[Index].Bipy_ChequeDate) ? (object)null : EntPayment[Index].Bipy_ChequeDate;

                            // Card and points rows always get a cheque date: the entered one, or
                            // chequedate (the purchase date) when none was entered. This lets the
                            // receipt-date line below convert Bipy_ChequeDate for these modes.
                            if (EntPayment[Index].Bipy_PaymentType.ToLower() == "credit card" || EntPayment[Index].Bipy_PaymentType.ToLower() == "debit card" || EntPayment[Index].Bipy_PaymentType.ToLower() == "redeem points")
                            {
                                if (string.IsNullOrEmpty(EntPayment[Index].Bipy_ChequeDate))
                                {
                                    drPayment["Bipy_ChequeDate"] = chequedate;
                                }
                                else
                                {
                                    drPayment["Bipy_ChequeDate"] = EntPayment[Index].Bipy_ChequeDate;
                                }
                            }
                            drPayment["Bipy_ChequeNo"] = EntPayment[Index].Bipy_ChequeNo;
                            drPayment["Bipy_ChequeStatus"] = EntPayment[Index].Bipy_ChequeStatus;
                            drPayment["Bipy_BillComments"] = EntPayment[Index].Bipy_BillComments;
                            // col1 and col2 take the values left by GenerateNumbering. Gift
                            // vouchers override them with the GUID pair set on the entity above.
                            drPayment["Bipy_col1"] = strNewNumber;
                            drPayment["Bipy_col2"] = strGeneratedNo;
                            if (paymentmode == "gift voucher")
                            {
                                drPayment["Bipy_col1"] = EntPayment[Index].Bipy_col1;
                                drPayment["Bipy_col2"] = EntPayment[Index].Bipy_col2;
                            }
                            // Only col3, col6, col9, col10 and col21 carry values from the entity.
                            // The other numbered columns are written as empty strings.
                            drPayment["Bipy_col3"] = EntPayment[Index].Bipy_col3;
                            drPayment["Bipy_col4"] = "";
                            drPayment["Bipy_col5"] = "";
                            drPayment["Bipy_col6"] = EntPayment[Index].Bipy_col6;
                            drPayment["Bipy_col7"] = "";
                            drPayment["Bipy_col8"] = "";
                            drPayment["Bipy_col9"] = EntPayment[Index].Bipy_col9;
                            drPayment["Bipy_col10"] = Common.ToDateTime(EntPayment[Index].Bipy_col10);
                            drPayment["Bipy_col11"] = "";
                            drPayment["Bipy_col12"] = "";
                            drPayment["Bipy_col13"] = "";
                            drPayment["Bipy_col14"] = "";
                            drPayment["Bipy_col15"] = "";
                            drPayment["Bipy_col16"] = "";
                            drPayment["Bipy_col17"] = "";
                            drPayment["Bipy_col18"] = "";
                            drPayment["Bipy_col19"] = "";
                            drPayment["Bipy_col20"] = "";
                            drPayment["Bipy_col21"] = EntPayment[Index].Bipy_col21;
                            drPayment["Bipy_col22"] = "";
                            drPayment["Bipy_col23"] = "";
                            drPayment["Bipy_col24"] = "";
                            drPayment["Bipy_col25"] = "";
                            drPayment["Bipy_PaymentTerminal"] = EntPayment[Index].Bipy_PaymentTerminal;
                            drPayment["bipy_billed_at_center"] = BillAtId;
                            // For the seven instrument modes the receipt date is the row's cheque
                            // date, and for other modes it is Purchasedate. Example: a credit card
                            // with a blank date got Purchasedate above, so its receipt date is
                            // Purchasedate, while a cheque with an entered date uses that date.
                            // Cheque, ecs and recurring rows always have a valid date here,
                            // because validation threw otherwise.
                            drPayment["bipy_receiptdate"] = paymentmode == "cheque" || paymentmode == "ecs" || paymentmode == "cash recurring" || paymentmode == "cc recurring" || paymentmode == "credit card" || paymentmode == "debit card" || paymentmode == "redeem points" ? Convert.ToDateTime(drPayment["Bipy_ChequeDate"]) : Purchasedate;

                            dtPayment.Rows.Add(drPayment);

                            int InsertedBillID = 0;

                            // Save_BillPayment's return value is taken as the new payment id. A
                            // duplicate key raised as a MySqlException is retried below, but a
                            // result below 1 becomes a plain Exception that is not retried.
                            InsertedBillID = Save_BillPayment(dtPayment);
                            if (InsertedBillID < 1)
                            {
                                throw (new Exception("Unable to Make Payment error Occured"));
                            }

                            // Reads back the rounded amount from the row, treating an empty value
                            // as zero.
                            decimal amount = string.IsNullOrEmpty(Convert.ToString(drPayment["Bipy_AmountPaid"])) ? 0 : Convert.ToDecimal(drPayment["Bipy_AmountPaid"]);
                            // Only with refunds enabled is the payment recorded through
                            // BillingBLL.InsertUpdateBillTransaction. The call links bill, receipt
                            // and payment id under the type "purchaserev walletdeposit", inside
                            // tran.
                            if (isrefundenable)
                            {
                                BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, InsertedBillID, Convert.ToString(drPayment["Bipy_PaymentType"]), amount, "purchaserev walletdeposit", Tenantid, "", "billed", Convert.ToString(drPayment["Bipy_ChequeDate"]));
                            }
                            // The id is stored before the follow-up steps run. A failure later in
                            // this iteration still ends the whole method with an exception.
                            Ins_PaymentId[Index] = InsertedBillID;

                            //Save Recipt Link
                            SaveRecieptLink(InsertedBillID);

                            // Both prepaid flags must be set. The amount is logged as a Credit
                            // deposit and then added to the member's common balance.
                            if (IsPrepaidEnable)
                                if (IsPrepaidDepostAmount)
                                {
                                    string status = "cleared";
                                    // Only cheques are logged as pending, and every other mode as
                                    // cleared.
                                    if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cheque")
                                        status = "pending";

                                    // The payment id passed is Ins_PaymentId[0], the first entry's
                                    // id, for every entry in the loop.
                                    Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), Convert.ToString(Convert.ToDecimal(amount)), Convert.ToString(Ins_ReceiptId), Convert.ToString(Ins_PaymentId[0]), EntPayment[Index].Bipy_PaymentType.Trim().ToLower(), status, "Credit", Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), Convert.ToString(CurrentDateTime), "prepaid deposit amount", MemberContractId);
                                    Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(amount));
                                }

                            // Runs for each entry with a positive amount when prepaid is enabled.
                            // The final argument is true only on the last entry; with three
                            // entries it is true at Index 2.
                            if (IsPrepaidEnable)
                                if (Convert.ToDecimal(EntPayment[Index].Bipy_AmountPaid) > 0)
                                    _Debit_Prepaid(tran, Convert.ToString(InsertedBillID), Convert.ToString(Ins_ReceiptId), dtPayment.Rows[0], Payment_Data, Payment_Header,
                                                    Convert.ToString(Memberid), Convert.ToString(Ins_BillingId), Convert.ToString(Companyid),
                                                    EntPayment[Index].strcreateddate, (EntPayment.Length - 1) == Index);


                            // A one-row table for Save_ChangePaymentHisotry. Columns added by name
                            // alone are string-typed, so every value below is stored as text.
                            DataTable dt = new DataTable();
                            dt.Columns.Add("paymentId");
                            dt.Columns.Add("amount");
                            dt.Columns.Add("chequedate");
                            dt.Columns.Add("chequeno");
                            dt.Columns.Add("updatedby");
                            dt.Columns.Add("updateddate");
                            dt.Columns.Add("ccexpirydate");
                            dt.Columns.Add("tenantId");

                            DataRow dr2 = null;
                            dr2 = dt.NewRow();
                            dr2["paymentId"] = InsertedBillID;
                            // Uses the same rounding as the payment row, so the history amount
                            // matches the saved amount.
                            dr2["amount"] = Math.Round(Convert.ToDecimal(EntPayment[Index].Bipy_AmountPaid), posdecimal);

                            // A blank cheque date is stored as null, otherwise as the entered
                            // text.
                            dr2["chequedate"] = string.IsNullOrEmpty(EntPayment[Index].Bipy_ChequeDate) ? (object)null : EntPayment[Index].Bipy_ChequeDate;


                            // Cards get the encrypted card number and cheques the cheque number.
                            // For any other mode the column is left at its default.
                            if (paymentmode == "credit card" || paymentmode == "debit card")
                            {
                                dr2["chequeno"] = EncryptWithKey(EntPayment[Index].Bipy_CreaditCardNo);
                            }
                            else if (paymentmode == "cheque")
                            {
                                dr2["chequeno"] = EntPayment[Index].Bipy_ChequeNo;
                            }

                            dr2["updatedby"] = Userid;
                            // The update date is written as text in day, abbreviated-month, year
                            // order.
                            dr2["updateddate"] = CurrentDateTime.ToString("dd-MMM-yyyy");
                            // col9 is recorded in the history row as the card expiry when present,
                            // otherwise null.
                            dr2["ccexpirydate"] = string.IsNullOrEmpty(EntPayment[Index].Bipy_col9) ? (object)null : EntPayment[Index].Bipy_col9;

                            dr2["tenantId"] = Tenantid;
                            dt.Rows.Add(dr2);

                            Save_ChangePaymentHisotry(dt);

                            // Gift vouchers also get a usage record through proc_gvUsage_Insert,
                            // inside tran. The voucher id comes from Bipy_ChequeNo and the used
                            // amount is the rounded payment amount.
                            if (paymentmode == "gift voucher")
                            {
                                MySqlParameter[] parmGVUsage = new MySqlParameter[9];
                                parmGVUsage[0] = new MySqlParameter("@MemberId", Memberid);
                                parmGVUsage[1] = new MySqlParameter("@GVID", EntPayment[Index].Bipy_ChequeNo);
                                parmGVUsage[2] = new MySqlParameter("@TenantId", Tenantid);
                                parmGVUsage[3] = new MySqlParameter("@BillId", Ins_BillingId);
                                parmGVUsage[4] = new MySqlParameter("@UsedAmount", Math.Round(Convert.ToDecimal(EntPayment[Index].Bipy_AmountPaid), posdecimal));
                                parmGVUsage[5] = new MySqlParameter("@Comments", null);
                                parmGVUsage[6] = new MySqlParameter("@UsedType", "System");
                                parmGVUsage[7] = new MySqlParameter("@CreatedBy", Userid);
                                parmGVUsage[8] = new MySqlParameter("@CreatedDate", CurrentDateTime.ToString("dd-MMM-yyyy"));
                                SqlHelper.ExecuteNonQuery(tran, "proc_gvUsage_Insert", parmGVUsage);
                            }
                            // Leaves the retry loop once the entry and all its follow-up rows are
                            // written, and the for loop moves on to the next entry.
                            break;
                        }
                        catch (MySqlException ex)
                        {
                            // MySqlException number 1062 is MySQL's duplicate-key error,
                            // taken here to mean the receipt number is already used.
                            // retrycount starts at 1 for each entry, so an entry gets at most four
                            // attempts. After the fourth duplicate the count reaches 5 and the
                            // method throws, quoting the col1 and col2 of the last attempt.
                            if (ex.Number == 1062)
                            {
                                retrycount = retrycount + 1;
                                if (retrycount < 5)
                                    continue;
                                else
                                {
                                    if (dtPayment.Rows.Count < 0)
                                        throw (new Exception("Issue in Payment numbering system."));
                                    else
                                        throw (new Exception("Issue in Payment numbering system :  " + Convert.ToString(dtPayment.Rows[0]["Bipy_col1"]) + " : " + Convert.ToString(dtPayment.Rows[0]["Bipy_col2"])));
                                }
                            }
                            else
                                throw (ex);
                        }
                        catch (Exception ex)
                        {
                            // Any exception other than a MySqlException, including the validation
                            // messages, goes to the caller unchanged.
                            throw (ex);
                        }
                    }//while end
                }// for end
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            // Reached only when every entry has saved. Each slot then holds the id returned for
            // the entry at the same index.
            return Ins_PaymentId;
        }

        #endregion

        #region SavePaymentWithPrepaid
        /// <summary>
        /// Does the same work as SavePayment, but the prepaid debit and the bill transaction always
        /// run. InsertUpdateBillTransaction runs for each entry with the type "purchaserev", and
        /// _Debit_Prepaid runs for each entry whatever its amount, with no flag checks. Gift
        /// vouchers are numbered like other modes, and no billed-at-centre or receipt-date columns
        /// are written. Dates go through Common.ToDate or Common.ToDateTime before being stored.
        /// The preconditions are the same as SavePayment's.
        /// </summary>
        public int[] SavePaymentWithPrepaid()
        {
            try
            {
                // Replaces ids from any earlier call, one slot per entry.
                Ins_PaymentId = new int[EntPayment.Length];
                DataTable dtPayment = new DataTable();
                dtPayment = GetPaymentTable();
                DataRow drPayment = null;
                int retrycount = 0;
                for (int Index = 0; Index <= EntPayment.Length - 1; Index++)
                {
                    // Reset per entry, so each entry allows up to four attempts, counted as in
                    // SavePayment.
                    retrycount = 1;
                    while (true)
                    {
                        try
                        {
                            // Starts at the purchase date and changes only for an instrument mode
                            // with an entered cheque date.
                            DateTime chequedate = Purchasedate;
                            if (string.IsNullOrEmpty(EntPayment[Index].Bipy_col10)) { EntPayment[Index].Bipy_col10 = Convert.ToString(Purchasedate); }
                            if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cheque" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "ecs" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cash recurring" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cc recurring" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "credit card" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "debit card" || EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                // Same date rules as SavePayment: the four strict modes always
                                // throw on a missing date, and cards and points throw only when
                                // their flag is on.
                                if (!Information.IsDate(EntPayment[Index].Bipy_ChequeDate))
                                {
                                    if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "credit card")
                                    {
                                        if (iscreditcarddeailscompulsory)
                                        {
                                            throw (new Exception("Please provide instrument no for " + EntPayment[Index].Bipy_PaymentType.Trim().ToLower() + "."));
                                        }
                                    }
                                    else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "debit card")
                                    {
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw (new Exception("Please provide instrument no for " + EntPayment[Index].Bipy_PaymentType.Trim().ToLower() + "."));
                                        }
                                    }
                                    else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                                    {
                                        if (isdebitcarddeailscompulsory)
                                        {
                                            throw (new Exception("Please provide instrument no for " + EntPayment[Index].Bipy_PaymentType.Trim().ToLower() + "."));
                                        }
                                    }
                                    else
                                        throw (new Exception("Please provide instrument no for " + EntPayment[Index].Bipy_PaymentType.Trim().ToLower() + "."));

                                }
                                if (!string.IsNullOrEmpty(EntPayment[Index].Bipy_ChequeDate))
                                {
                                    chequedate = Convert.ToDateTime(EntPayment[Index].Bipy_ChequeDate);
                                }
                                
                            }                            
                            // Unlike SavePayment, every mode, gift voucher included, gets a
                            // receipt number here. This means gift vouchers can also hit the
                            // duplicate-key retry.
                            GenerateNumbering("receipt", chequedate);

                            if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cheque")
                            {
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                                EntPayment[Index].Bipy_issueBank = "";
                                EntPayment[Index].Bipy_CreaditCardNo = "";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cash")
                            {
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "credit card")
                            {
                                EntPayment[Index].Bipy_ChequeNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "debit card")
                            {
                                EntPayment[Index].Bipy_bankName = "";
                                EntPayment[Index].Bipy_ChequeNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "gift voucher")
                            {
                                // No GUID pair is made here, so a gift voucher keeps whatever col1
                                // and col2 the entity already holds.
                                EntPayment[Index].Bipy_CreaditCardNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cc recurring")
                            {
                                EntPayment[Index].Bipy_bankName = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "cash recurring")
                            {
                                EntPayment[Index].Bipy_bankName = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "ecs")
                            {
                                EntPayment[Index].Bipy_issueBank = "";
                                EntPayment[Index].Bipy_CreaditCardNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Pending";
                            }
                            else if (EntPayment[Index].Bipy_PaymentType.Trim().ToLower() == "redeem points")
                            {
                                EntPayment[Index].Bipy_ChequeNo = "";
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            else
                            {
                                // Any mode not listed is treated as Cleared.
                                EntPayment[Index].Bipy_ChequeStatus = "Cleared";
                            }
                            // Keeps the table at one row across retries of the same entry.
                            dtPayment.Rows.Clear();
                            drPayment = dtPayment.NewRow();
                            drPayment["Bipy_tenantId"] = Tenantid;
                            drPayment["Bipy_BillNo"] = Ins_BillingId;
                            // Same banker's rounding to posdecimal places as SavePayment.
                            drPayment["Bipy_AmountPaid"] = Math.Round(Convert.ToDecimal(EntPayment[Index].Bipy_AmountPaid), posdecimal);
                            drPayment["Bipy_PaymentType"] = EntPayment[Index].Bipy_PaymentType;
                            drPayment["Bipy_bankName"] = EntPayment[Index].Bipy_bankName;
                            drPayment["Bipy_branchName"] = EntPayment[Index].Bipy_branchName;
                            drPayment["Bipy_CreditCardType"] = EntPayment[Index].Bipy_CreditCardType;
                            drPayment["Bipy_CreaditCardNo"] = EntPayment[Index].Bipy_CreaditCardNo;
                            if (EntPayment[Index].Bipy_PaymentType.ToLower() == "credit card" || EntPayment[Index].Bipy_PaymentType.ToLower() == "debit card")
                            {
                                drPayment["Bipy_CreaditCardNo"] = EncryptWithKey(EntPayment[Index].Bipy_CreaditCardNo);
                            }
                            drPayment["Bipy_AuthenticNo"] = EntPayment[Index].Bipy_AuthenticNo;
                            drPayment["Bipy_IssueBank"] = EntPayment[Index].Bipy_issueBank;
                            drPayment["Bipy_Createdby"] = EntPayment[Index].Bipy_Createdby;
                            drPayment["Bipy_CreatedDate"] = Common.ToDateTime(EntPayment[Index].Bipy_CreatedDate);
                            // A blank cheque date is stored as DBNull. Otherwise the text is
                            // converted by Common.ToDate before storing.
                            if (string.IsNullOrEmpty(EntPayment[Index].Bipy_ChequeDate))
                            {
                                drPayment["Bipy_ChequeDate"] = DBNull.Value;
                            }
                            else
                            {
                                drPayment["Bipy_ChequeDate"] = Common.ToDate(EntPayment[Index].Bipy_ChequeDate);
                            }
                            if (EntPayment[Index].Bipy_PaymentType.ToLower() == "credit card" || EntPayment[Index].Bipy_PaymentType.ToLower() == "debit card" || EntPayment[Index].Bipy_PaymentType.ToLower() == "redeem points")
                            {
                                // For cards and points, the entered date converted by
                                // Common.ToDateTime is used, or chequedate when that conversion
                                // yields null.
                                if (Common.ToDateTime(EntPayment[Index].Bipy_ChequeDate) == null)
                                {
                                    drPayment["Bipy_ChequeDate"] = Common.ToDateTime(chequedate);
                                }
                                else
                                {
                                    drPayment["Bipy_ChequeDate"] = Common.ToDateTime(EntPayment[Index].Bipy_ChequeDate);
                                }
                            }
                            drPayment["Bipy_ChequeNo"] = EntPayment[Index].Bipy_ChequeNo;
                            drPayment["Bipy_ChequeStatus"] = EntPayment[Index].Bipy_ChequeStatus;
                            drPayment["Bipy_BillComments"] = EntPayment[Index].Bipy_BillComments;
                            // Receipt numbers from GenerateNumbering go into col1 and col2.
                            drPayment["Bipy_col1"] = strNewNumber;
                            drPayment["Bipy_col2"] = strGeneratedNo;
                            // This override applies only when Bipy_PaymentType is exactly "gift
                            // voucher", compared without trimming or lower-casing. In that case
                            // the entity's own col1 and col2 replace the generated numbers.
                            if (EntPayment[Index].Bipy_PaymentType == "gift voucher")
                            {
                                drPayment["Bipy_col1"] = EntPayment[Index].Bipy_col1;
                                drPayment["Bipy_col2"] = EntPayment[Index].Bipy_col2;
                            }
                            drPayment["Bipy_col3"] = EntPayment[Index].Bipy_col3;
                            drPayment["Bipy_col4"] = "";
                            drPayment["Bipy_col5"] = "";
                            drPayment["Bipy_col6"] = EntPayment[Index].Bipy_col6;
                            drPayment["Bipy_col7"] = "";
                            drPayment["Bipy_col8"] = "";
                            drPayment["Bipy_col9"] = EntPayment[Index].Bipy_col9;
                            drPayment["Bipy_col10"] = Common.ToDateTime(EntPayment[Index].Bipy_col10);
                            drPayment["Bipy_col11"] = "";
                            drPayment["Bipy_col12"] = "";
                            drPayment["Bipy_col13"] = "";
                            drPayment["Bipy_col14"] = "";
                            drPayment["Bipy_col15"] = "";
                            drPayment["Bipy_col16"] = "";
                            drPayment["Bipy_col17"] = "";
                            drPayment["Bipy_col18"] = "";
                            drPayment["Bipy_col19"] = "";
                            drPayment["Bipy_col20"] = "";
                            drPayment["Bipy_col21"] = EntPayment[Index].Bipy_col21;
                            drPayment["Bipy_col22"] = "";
                            drPayment["Bipy_col23"] = "";
                            drPayment["Bipy_col24"] = "";
                            drPayment["Bipy_col25"] = "";
                            // bipy_billed_at_center and bipy_receiptdate are not assigned here, so
                            // they keep the new row's defaults.
                            drPayment["Bipy_PaymentTerminal"] = EntPayment[Index].Bipy_PaymentTerminal;
                            dtPayment.Rows.Add(drPayment);

                            int InsertedBillID = 0;

                            // Same failure rule as SavePayment: a result below 1 throws and is not
                            // retried.
                            InsertedBillID = Save_BillPayment(dtPayment);
                            if (InsertedBillID < 1)
                            {
                                throw (new Exception("Unable to Make Payment error Occured"));
                            }

                            decimal amount = string.IsNullOrEmpty(Convert.ToString(drPayment["Bipy_AmountPaid"])) ? 0 : Convert.ToDecimal(drPayment["Bipy_AmountPaid"]);
                            // Recorded for every entry, with the type "purchaserev" and the row's
                            // cheque date as text.
                            BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, InsertedBillID, Convert.ToString(drPayment["Bipy_PaymentType"]), amount, "purchaserev", Tenantid, "", "billed", Convert.ToString(drPayment["Bipy_ChequeDate"]));
                            Ins_PaymentId[Index] = InsertedBillID;
                            //Save Recipt Link
                            SaveRecieptLink(InsertedBillID);

                            // Runs for every entry, including a zero amount, with the final
                            // argument true only on the last entry.
                            _Debit_Prepaid(tran, Convert.ToString(InsertedBillID), Convert.ToString(Ins_ReceiptId), dtPayment.Rows[0], Payment_Data, Payment_Header,
                                           Convert.ToString(Memberid), Convert.ToString(Ins_BillingId), Convert.ToString(Companyid),
                                           EntPayment[Index].strcreateddate, (EntPayment.Length - 1) == Index);

                            // A one-row, string-typed history table for Save_ChangePaymentHisotry.
                            DataTable dt = new DataTable();
                            dt.Columns.Add("paymentId");
                            dt.Columns.Add("amount");
                            dt.Columns.Add("chequedate");
                            dt.Columns.Add("chequeno");
                            dt.Columns.Add("updatedby");
                            dt.Columns.Add("updateddate");
                            dt.Columns.Add("ccexpirydate");
                            dt.Columns.Add("tenantId");

                            DataRow dr2 = null;
                            dr2 = dt.NewRow();
                            dr2["paymentId"] = InsertedBillID;
                            dr2["amount"] = Math.Round(Convert.ToDecimal(EntPayment[Index].Bipy_AmountPaid), posdecimal);
                            // Blank becomes DBNull; otherwise Common.ToDate converts the entered
                            // date.
                            if (string.IsNullOrEmpty(EntPayment[Index].Bipy_ChequeDate))
                            {
                                dr2["chequedate"] = DBNull.Value;
                            }
                            else
                            {
                                dr2["chequedate"] = Common.ToDate(EntPayment[Index].Bipy_ChequeDate);
                            }
                            // Here redeem points also stores an encrypted card number. The match
                            // is exact and case-sensitive on the raw payment type.
                            if (EntPayment[Index].Bipy_PaymentType == "credit card" || EntPayment[Index].Bipy_PaymentType == "debit card" || EntPayment[Index].Bipy_PaymentType == "redeem points")
                            {
                                dr2["chequeno"] = EncryptWithKey(EntPayment[Index].Bipy_CreaditCardNo);
                            }
                            else if (EntPayment[Index].Bipy_PaymentType == "cheque")
                            {
                                dr2["chequeno"] = EntPayment[Index].Bipy_ChequeNo;
                            }

                            dr2["updatedby"] = Userid;
                            // The update date goes through Common.ToDateTime instead of a
                            // day-month-year string.
                            dr2["updateddate"] = Common.ToDateTime(CurrentDateTime);
                            // Blank expiry becomes DBNull; otherwise col9 is converted by
                            // Common.ToDate.
                            if (string.IsNullOrEmpty(EntPayment[Index].Bipy_col9))
                            {
                                dr2["ccexpirydate"] = DBNull.Value;
                            }
                            else
                            {
                                dr2["ccexpirydate"] = Common.ToDate(EntPayment[Index].Bipy_col9);
                            }
                            dr2["tenantId"] = Tenantid;
                            dt.Rows.Add(dr2);

                            Save_ChangePaymentHisotry(dt);

                            // Gift voucher usage is recorded only for an exact "gift voucher"
                            // match. Its created date goes through Common.ToDate.
                            if (EntPayment[Index].Bipy_PaymentType == "gift voucher")
                            {
                                MySqlParameter[] parmGVUsage = new MySqlParameter[9];
                                parmGVUsage[0] = new MySqlParameter("@MemberId", Memberid);
                                parmGVUsage[1] = new MySqlParameter("@GVID", EntPayment[Index].Bipy_ChequeNo);
                                parmGVUsage[2] = new MySqlParameter("@TenantId", Tenantid);
                                parmGVUsage[3] = new MySqlParameter("@BillId", Ins_BillingId);
                                parmGVUsage[4] = new MySqlParameter("@UsedAmount", Math.Round(Convert.ToDecimal(EntPayment[Index].Bipy_AmountPaid), posdecimal));
                                parmGVUsage[5] = new MySqlParameter("@Comments", null);
                                parmGVUsage[6] = new MySqlParameter("@UsedType", "System");
                                parmGVUsage[7] = new MySqlParameter("@CreatedBy", Userid);
                                parmGVUsage[8] = new MySqlParameter("@CreatedDate", Common.ToDate(CurrentDateTime));
                                SqlHelper.ExecuteNonQuery(tran, "proc_gvUsage_Insert", parmGVUsage);
                            }
                            // Ends the retry loop for this entry after all of its writes are done.
                            break;
                        }
                        catch (MySqlException ex)
                        {
                            // Same duplicate-key rule as SavePayment: up to four attempts, then an
                            // exception naming the last row's col1 and col2.
                            if (ex.Number == 1062)
                            {
                                retrycount = retrycount + 1;
                                if (retrycount < 5)
                                    continue;
                                else
                                {
                                    if (dtPayment.Rows.Count < 0)
                                        throw (new Exception("Issue in Payment numbering system."));
                                    else
                                        throw (new Exception("Issue in Payment numbering system :  " + Convert.ToString(dtPayment.Rows[0]["Bipy_col1"]) + " : " + Convert.ToString(dtPayment.Rows[0]["Bipy_col2"])));
                                }
                            }
                            else
                                throw (ex);

                        }
                        catch (Exception ex)
                        {
                            // Any other exception reaches the caller unchanged.
                            throw (ex);
                        }
                    }//while end

                }//for loop ending

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            // Reached only when every entry has saved.
            return Ins_PaymentId;
        }




        #endregion

        #region SaveContract_Validate
        /// <summary>
        /// Checks BillingCycleDate and EntContractData for required values and adds one message to
        /// ErrorObject for each missing item. Every check runs, so the caller sees all the problems
        /// at once, not just the first. ErrorObject is only appended to here, so messages from
        /// earlier calls stay in it.
        /// </summary>
        public Boolean SaveContract_Validate()
        {
            // Starts as valid. Any failed check sets it to false, and nothing sets it back.
            bool flag = true;
            try
            {

                if (BillingCycleDate.ToString() == "")
                {
                    ErrorObject.Add("Contract billing cycle date required.");
                    flag = false;
                }
                // A zero contract id counts as missing.
                if (EntContractData.Contractid == 0)
                {
                    ErrorObject.Add("Contract id required.");
                    flag = false;
                }
                // A zero occurrence count counts as missing.
                if (EntContractData.TotalOccurance == 0)
                {
                    ErrorObject.Add("Total occurrance of contract required.");
                    flag = false;
                }
                // ContractPrice is compared with the empty string, so only "" counts as missing
                // here.
                if (EntContractData.ContractPrice == "")
                {
                    ErrorObject.Add("Contract price required.");
                    flag = false;
                }
                // The start and end dates count as missing only when their ToString result is
                // empty.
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
                // ProductType is missing only when it equals "".
                if (EntContractData.ProductType == "")
                {
                    ErrorObject.Add("Product Type required.");
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown during the checks goes to the caller, and no flag is
                // returned.
                throw (ex);
            }
            // True only when all seven checks passed.
            return flag;
        }
        #endregion
    }
}
