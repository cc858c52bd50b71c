/*
 * Posts recurring and deposit billing for members. Each path writes receipts, payments and
 * additional-payment records through the class's shared Save helpers, and also writes a group and
 * a bill where a new bill is needed. It then refreshes balances and member status, and updates the
 * search index when iselasticsearchenable is set. The helpers read their inputs from instance
 * fields rather than arguments, so Tenantid, Memberid, MemberContractId, Purchasedate,
 * Ins_BillingId, Ins_ReceiptId and tran must be assigned before each call, and the order of steps
 * matters. Deposit and ContractDeposit bill a single one-line charge for the given amount and
 * record it as a prepaid credit.
 */
using AldeRix.CylaRio;
using NORROFEN;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using System.Web;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {

        /// <summary>
        /// Settles balances on existing bills listed in dtrecurringBalancePaymentReceipt by adding
        /// a receipt, a prepaid payment and additional-payment links to each bill, then refreshing
        /// balances and reactivating membership. Each row gets its own transaction when
        /// usetransaction is true. The catch sits outside the loop, so a failure rolls back only
        /// the current row's work and rethrows, which stops the loop and leaves earlier rows
        /// committed.
        /// </summary>
        public void Ajustcontractbalancewithlastmonthdeposit()
        {
            long ins_receiptid = 0;
            int[] paymentid;

            int billid = 0;
            string latterdate = "";
            try
            {
                for (int i = 0; i < dtrecurringBalancePaymentReceipt.Rows.Count; i++)
                {
                    if (usetransaction)
                    {
                        // A new transaction is taken for every row and stored in the shared tran
                        // field, which all later helper calls in this iteration use.
                        tran = DataProvider.GetTransaction();
                    }
                    billid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["Billid"]);
                    // These shared fields are read by ActivateMembership and the Save helpers, so
                    // they must be loaded from the row before those calls run.
                    Ins_BillingId = billid;
                    latterdate = "";
                    Tenantid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["TenantId"]);
                    Memberid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["MemberId"]);
                    MemberContractId = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["MemberContractId"]);
                    Purchasedate = Convert.ToDateTime(dtrecurringBalancePaymentReceipt.Rows[i]["PurchaseDate"]);


                    // Each number is generated just before the record it numbers: the
                    // receipt-group number before SaveReceipt_Recurring, and the receipt number
                    // before SavePaymentWithPrepaid. Both are dated by the row's PurchaseDate.
                    GenerateNumbering("receiptgroup", Convert.ToDateTime(Purchasedate));
                    ins_receiptid = SaveReceipt_Recurring(billid);
                    Ins_ReceiptId = Convert.ToInt32(ins_receiptid);
                    GenerateNumbering("receipt", Purchasedate);
                    // Only the first element of the returned id array is used as the payment id
                    // for the links below. An empty array throws IndexOutOfRangeException, which
                    // rolls back the row.
                    paymentid = SavePaymentWithPrepaid();
                    SaveReceiptAdditionalPaymentRecurring(billid, ins_receiptid, paymentid[0], Purchasedate);
                    SaveAdditionalPayment_Recurring(billid);
                    SaveReceiptAdditionalPayment_Recurring(billid, ins_receiptid, paymentid[0]);

                    // Balances are recomputed only after all receipt and payment rows exist:
                    // member enrollment first, then the bill.
                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, billid);

                    // Relies on Ins_ReceiptId set above, and on AdvanceFreeFrom, AdvanceFreeTo and
                    // membershipcomment set by the caller.
                    ActivateMembership();
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    // A failed index update does not abort the row; it is only logged, inside the
                    // same transaction.
                    if (iselasticsearchenable)
                    {
                        if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                        {
                            Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                        }
                    }
                    // Runs last before the commit, so this status update is written in the same
                    // transaction as the receipt and payment.
                    updateprevioussuccuessstatus(billid, ins_receiptid, paymentid[0]);
                    if (usetransaction)
                    {
                        tran.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // tran here is the transaction of the row that failed; rows committed in earlier
                // iterations are not undone.
                if (usetransaction)
                {
                    tran.Rollback();
                }
                throw ex;
            }
        }

        /// <summary>
        /// Calls the stored procedure Proc_Updatememberproductinfostatus on the shared tran and
        /// takes every argument from instance fields. Callers must first set Memberid,
        /// Ins_BillingId, Purchasedate, MemberContractId, Tenantid, Ins_ReceiptId and the advance
        /// dates. Purchasedate is passed as the procedure's current date.
        /// </summary>
        public void ActivateMembership()
        {
            int res = 0;
            MySqlParameter[] objActivate_Membership ={
                                                       new MySqlParameter("@Memberid", Memberid),
                                                       new MySqlParameter("@billid",Ins_BillingId),
                                                       new MySqlParameter("@CurrentDate",Purchasedate),
                                                       new MySqlParameter("@Changedby",Userid),
                                                        new MySqlParameter("@membercontractid",MemberContractId),
                                                         new MySqlParameter("@FromDate",AdvanceFreeFrom),
                                                         new MySqlParameter("@ToDate",AdvanceFreeTo),
                                                         new MySqlParameter("@Tenantid",Tenantid),
                                                         new MySqlParameter("@receiptid",Ins_ReceiptId),
                                                         new MySqlParameter("@comment",membershipcomment),

                                                   };
            res = SqlHelper.ExecuteNonQuery(tran, "Proc_Updatememberproductinfostatus", objActivate_Membership);
        }

        /// <summary>
        /// Creates a new bill for each row of dt_RecurringMem: group, membership period, bill,
        /// product links, receipt, payment and additional payments, after which the row is marked
        /// billed. In advance mode (isadvancepaymentforcontract) the period comes from
        /// AdvanceFreeFrom and AdvanceFreeTo and billing is dated CurrentDateTime. Otherwise both
        /// come from the row. Errors are handled per row: that row's transaction is rolled back and
        /// the loop continues.
        /// </summary>
        public void CreateRecurringBill()
        {

            string groupid = "";
            long insmemberproductinfoid = 0;
            DataTable dt_membership = new DataTable();
            long insbillid = 0;
            long insreceiptid = 0;
            long inspaymentid = 0;
            // Set once, before the loop, and reassigned only in the non-advance branch. In advance
            // mode every row therefore receives this start-of-method value in its
            // NextInstallmentDate column.
            DateTime nextinstallmentdate = DateTime.Now;
            for (int i = 0; i < dt_RecurringMem.Rows.Count; i++)
            {
                Tenantid = Convert.ToInt32(dt_RecurringMem.Rows[i]["TenantId"]);
                ContractId = Convert.ToInt32(dt_RecurringMem.Rows[i]["ContractId"]);
                MemberContractId = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberContractId"]);
                Memberid = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberId"]);
                if (!isadvancepaymentforcontract)
                {
                     nextinstallmentdatepublic = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                    DateTime temstart = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                    DateTime temend = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                    temend = temend.AddDays(0);
                    temend = temend.AddMonths(1);

                    // The next installment is computed from a one-month window that starts on the
                    // purchase date and ends the day before the same day next month. For a
                    // PurchaseDate of 15 March, the window is 15 March to 14 April.
                    nextinstallmentdate = getnextinstallmentdateforcontract(temstart, temend.AddDays(-1));
                    Purchasedate = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                    

                }
                else
                {
                    // In advance mode the row's stored NextInstallmentDate goes into
                    // nextinstallmentdatepublic, and billing is dated now rather than at the row's
                    // purchase date.
                    nextinstallmentdatepublic = Convert.ToDateTime(dt_RecurringMem.Rows[i]["NextInstallmentDate"]);
                    Purchasedate = CurrentDateTime;
                }
                try
                {
                    if (usetransaction)
                    {
                        tran = DataProvider.GetTransaction();
                    }
                    // A fresh GUID per row is handed to SaveMembership_Recurring for this bill's
                    // membership rows.
                    groupid = Guid.NewGuid().ToString();
                    SetBillingGroupID();
                    SaveGroup();
                    if (!isadvancepaymentforcontract)
                    {
                        dt_membership = SaveMembership_Recurring(groupid, Convert.ToDateTime(dt_RecurringMem.Rows[i]["ActivationDate"]), Convert.ToDateTime(dt_RecurringMem.Rows[i]["ExpiryDate"]));
                    }
                    else
                    {
                        dt_membership = SaveMembership_Recurring(groupid, Convert.ToDateTime(AdvanceFreeFrom), Convert.ToDateTime(AdvanceFreeTo));
                    }
                    // Bill numbering comes right before SaveBill_Recurring. Ins_BillingId then
                    // carries the new id to later field-based helpers such as
                    // UpdateBillDetailsInBilling.
                    GenerateNumbering("bill", Purchasedate);
                    insbillid = SaveBill_Recurring();
                    Ins_BillingId = Convert.ToInt32(insbillid);
                    // Every product row returned by SaveMembership_Recurring is linked to the new
                    // bill; an empty table leaves the bill with no links.
                    for (int j = 0; j < dt_membership.Rows.Count; j++)
                    {
                        insmemberproductinfoid = Convert.ToInt64(dt_membership.Rows[j]["MemberProductInfoId"]);
                        SaveLinkBilling_Recurring(insmemberproductinfoid, insbillid);
                    }
                    GenerateNumbering("receiptgroup", Convert.ToDateTime(Purchasedate));
                    insreceiptid = SaveReceipt_Recurring(insbillid);

                    // Chooses the date used for receipt numbering. The JSON in objectpaymenttype
                    // is read only in advance mode with paymentforadvanceorfree equal to "1". Card
                    // types (credit card, debit card, cc recurring) use Purchasedate. The other
                    // listed types use Bipy_ChequeDate when it is non-empty, and every other case
                    // uses Purchasedate. For example, an advance cheque payment with a cheque date
                    // is numbered by that date rather than by today.
                    if (isadvancepaymentforcontract)
                    {
                        var EntPayment = JsonConvert.DeserializeObject<ClsPaymentData>(objectpaymenttype);
                        if (paymentforadvanceorfree == "1")
                        {
                            // Matching is case-insensitive through ToLower. A null payment type
                            // throws here, and the catch then rolls back the row.
                            switch (EntPayment.Bipy_PaymentType.ToLower())
                            {
                                case "cheque":
                                case "ecs":
                                case "cash recurring":
                                case "cc recurring":
                                case "credit card":
                                case "debit card":
                                case "neft":
                                case "rtgs":
                                    if (EntPayment.Bipy_PaymentType.ToLower()=="credit card" || EntPayment.Bipy_PaymentType.ToLower() == "debit card" || EntPayment.Bipy_PaymentType.ToLower() == "cc recurring")
                                    {
                                        GenerateNumbering("receipt", Convert.ToDateTime(Purchasedate));
                                    }
                                    else
                                    {
                                        if(!string.IsNullOrEmpty(EntPayment.Bipy_ChequeDate))
                                        {
                                            GenerateNumbering("receipt", Convert.ToDateTime(EntPayment.Bipy_ChequeDate));
                                        }
                                        else
                                        {
                                            GenerateNumbering("receipt", Convert.ToDateTime(Purchasedate));
                                        }
                                    }
                                    break;
                                default:
                                    GenerateNumbering("receipt", Purchasedate);
                                    break;

                            }
                        }
                        else
                        {
                            GenerateNumbering("receipt", Purchasedate);
                        }
                    }
                    else
                    {
                        GenerateNumbering("receipt", Purchasedate);
                    }
                    // TokenNo is passed as text; a DBNull value becomes an empty string.
                    inspaymentid = SavePayment_Recurring(insbillid, Convert.ToString(dt_RecurringMem.Rows[i]["TokenNo"]));
                    // Receipt links are dated by the row's CreatedDate, not by Purchasedate.
                    SaveReceiptAdditionalPaymentRecurring(insbillid, insreceiptid, inspaymentid, Convert.ToDateTime(dt_RecurringMem.Rows[i]["CreatedDate"]));
                    SaveAdditionalPayment_Recurring(insbillid);
                    SaveReceiptAdditionalPayment_Recurring(insbillid, insreceiptid, inspaymentid);
                    UpdateAdditionlData(insbillid);
                    if (isadvancepaymentforcontract)
                    {
                        // Only advance mode records the advance payment, using
                        // advancerecurringamount and the advance-or-free flag set by the caller.
                        saveadvancepaymentforcontract(insbillid, insreceiptid, inspaymentid, Convert.ToDateTime(dt_RecurringMem.Rows[i]["CreatedDate"]), Userid, paymentforadvanceorfree, advancerecurringamount);
                    }
                    // Results are written back into the caller's table, and AcceptChanges marks
                    // them unchanged. These in-memory values stay in place even if a later step
                    // throws and the catch rolls back the database work.
                    dt_RecurringMem.Rows[i]["BillCreated"] = true;
                    dt_RecurringMem.Rows[i]["BillId"] = insbillid;
                    dt_RecurringMem.Rows[i]["ReceiptId"] = insreceiptid;
                    dt_RecurringMem.Rows[i]["PaymentId"] = inspaymentid;
                    dt_RecurringMem.Rows[i]["UserId"] = Userid;
                    dt_RecurringMem.Rows[i]["NextInstallmentDate"] = nextinstallmentdate;
                    dt_RecurringMem.AcceptChanges();

                    // Builds a one-row copy of the current row for RecurringBillingMembers_Insert.
                    // Columns are added by name only, so every column in the copy is typed string
                    // and values are converted by ImportRow. ToTable then yields a separate table,
                    // from which the date, token, user and company columns are dropped. Each
                    // removed column must exist in dt_RecurringMem, or Remove throws and the row
                    // is rolled back.
                    DataTable dt_RecurringMems = new DataTable();
                    DataTable dt_RecurringMem_New = new DataTable();
                    for (int j = 0; j < dt_RecurringMem.Columns.Count; j++)
                    {
                        dt_RecurringMem_New.Columns.Add(dt_RecurringMem.Columns[j].ColumnName);
                    }
                    dt_RecurringMem_New.ImportRow(dt_RecurringMem.Rows[i]); // import required row only
                    DataView view = new DataView(dt_RecurringMem_New);
                    dt_RecurringMems = view.ToTable();
                    dt_RecurringMems.Columns.Remove("PurchaseDate");
                    dt_RecurringMems.Columns.Remove("ActivationDate");
                    dt_RecurringMems.Columns.Remove("ExpiryDate");
                    dt_RecurringMems.Columns.Remove("TokenNo");
                    dt_RecurringMems.Columns.Remove("UserId");
                    dt_RecurringMems.Columns.Remove("CompanyId");
                    dt_RecurringMems.AcceptChanges();
                    // Advance-mode bills are not passed to RecurringBillingMembers_Insert.
                    if (!isadvancepaymentforcontract)
                    {
                        RecurringBillingMembers_Insert(dt_RecurringMems);
                    }
                    // BillAtId and BillForId come from instance fields, not from the row.
                    Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    if (iselasticsearchenable)
                    {
                        if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                        {
                            Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                        }
                    }
                    if (usetransaction)
                    {
                        tran.Commit();
                    }
                }
                catch (Exception)
                {

                    // The exception is not rethrown, so a failing row is rolled back and
                    // processing simply moves to the next row.
                    if (usetransaction)
                    {
                        tran.Rollback();
                    }

                }

            }
        }


        /// <summary>
        /// Variant of CreateRecurringBill built on the general SaveBill, SaveReceipt and
        /// SavePaymentWithPrepaid helpers, with the membership period always taken from
        /// AdvanceFreeFrom and AdvanceFreeTo. It opens no transaction and never commits or rolls
        /// back, so every write goes through whatever tran the caller set. The first failure is
        /// rethrown and stops the loop.
        /// </summary>
        public void CreateRecurringBillWithMultiplePaymentMode()
        {

            string groupid = "";
            long insmemberproductinfoid = 0;
            DataTable dt_membership = new DataTable();
            long insbillid = 0;
            long insreceiptid = 0;
            long inspaymentid = 0;
            DateTime nextinstallmentdate = DateTime.Now;
            for (int i = 0; i < dt_RecurringMem.Rows.Count; i++)

            {
               // Purchasedate is loaded from the row before the Save helpers run, because they
               // read it from the field.
               Purchasedate= Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                Tenantid = Convert.ToInt32(dt_RecurringMem.Rows[i]["TenantId"]);
                MemberContractId = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberContractId"]);
                Memberid = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberId"]);

                try
                {
                    groupid = Guid.NewGuid().ToString();
                    SetBillingGroupID();
                    SaveGroup();

                        dt_membership = SaveMembership_Recurring(groupid, Convert.ToDateTime(AdvanceFreeFrom), Convert.ToDateTime(AdvanceFreeTo));
                    // The unboxing cast (int) requires MemberProductInfoId to be stored as a boxed
                    // int; a long or decimal value throws InvalidCastException. The array is
                    // filled before SaveBill and SaveBillLink_Value run.
                    Ins_MemberProductInfoids = new long[dt_membership.Rows.Count];
                    for (int j = 0; j < dt_membership.Rows.Count; j++)
                    {
                        Ins_MemberProductInfoids[j] = (int)dt_membership.Rows[j]["MemberProductInfoId"];
                    }

                    // Ins_BillingId and Ins_ReceiptId hold the new ids for the field-based
                    // helpers. insbillid and insreceiptid keep local copies for the calls that
                    // take them as arguments.
                    Ins_BillingId = SaveBill();
                    insbillid = Ins_BillingId;
                    SaveBillLink_Value();
                    Ins_ReceiptId = SaveReceipt();
                    insreceiptid = Ins_ReceiptId;

                    SavePaymentWithPrepaid();

                    SaveReceiptAdditionalPayment();
                    SavePDCDetails();

                    SaveAdditionalPayment_RecurringWithMultiplePayment(insbillid);

                    // The row's CreatedDate is the date handed to the advance-payment record.
                    saveadvancepaymentforcontractWithMultiplePaymentMode(insbillid, insreceiptid, inspaymentid,Convert.ToDateTime(dt_RecurringMem.Rows[i]["CreatedDate"]), Userid, paymentforadvanceorfree, advancerecurringamount);
                    Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                    Common.FunUpdateMemberStatus(Memberid, tran);
                }
                catch (Exception ex)
                {

                    throw ex;

                }

            }
        }



        #region Generic Deposit

        /// <summary>
        /// Bills DepositAmt as a single additional charge, records it as a prepaid credit and adds
        /// it to the member's common balance, all in one transaction when usetransaction is true. A
        /// zero amount returns false before anything is written. A null string also converts to
        /// zero, while non-numeric text throws FormatException before any transaction is opened.
        /// True is returned only after the commit; any failure is rethrown rather than reported as
        /// false.
        /// </summary>
        public bool Deposit(string DepositAmt)
        {
            if (Convert.ToDecimal(DepositAmt) == 0)
                return false;

            bool status = false;
            decimal Active_Exp_MemPLID;
            Active_Exp_MemPLID = 0;

            // External numbers are cleared on every call and filled with fresh GUIDs only when
            // ExternalBillingReq is set.
            ExternalBillno = string.Empty;
            ExternalReceiptno = string.Empty;
            AddAdditionalpaymentamt = true;
            if (ExternalBillingReq)
            {
                ExternalBillno = Guid.NewGuid().ToString();
                ExternalReceiptno = Guid.NewGuid().ToString();
            }

            // The deposit becomes the only additional-payment entry: a variable amount equal to
            // DepositAmt, with discount 0.00 and multiplicity 1. productselected and BillingAmt
            // are then reset before SaveBill runs.
            ClsAdditionalPaymentData EntAdditionalPayment = new ClsAdditionalPaymentData();
            ClsAdditionalPaymentData[] objarr = new ClsAdditionalPaymentData[1];

            EntAdditionalPayment.adpy_Comments = null;
            EntAdditionalPayment.adpy_comuteAmount = DepositAmt;
            EntAdditionalPayment.adpy_comuteType = "Variable Amt";
            EntAdditionalPayment.adpy_description = null;
            EntAdditionalPayment.adpy_discount = "0.00";
            EntAdditionalPayment.adpy_MemberProductGroupID = "0";
            EntAdditionalPayment.adpy_multiplicity = "1";
            EntAdditionalPayment.adpy_Name = "Prepaid Deposit Amount";
            EntAdditionalPayment.adpy_RateServices = null;
            EntAdditionalPayment.adpy_ServiceOwner = null;
            EntAdditionalPayment.adpy_status = "Available";
            EntAdditionalPayment.adpy_Type = "Non Refundable";
            EntAdditionalPayment.IsRecurring = false;
            EntAdditionalPayment.ContractId = Convert.ToString(MemberContractId);
            objarr[0] = EntAdditionalPayment;

            EntAdditionalPayments = objarr;

            productselected = null;
            BillingAmt = null;

            Additionalpaymentamt = DepositAmt;

            Additionalpaymentamt = DepositAmt;
            if (usetransaction)
            {
                // Opened before the try, so a failure to obtain the transaction propagates without
                // any rollback attempt.
                tran = DataProvider.GetTransaction();
            }
            try
            {

                // An existing Groupid is reused; otherwise SetBillingGroupID assigns one before
                // the group is saved.
                if (!string.IsNullOrEmpty(Groupid))
                {
                    SaveGroup();
                }
                else
                {
                    SetBillingGroupID();
                    SaveGroup();
                }
                
                // Each new id is stored in a shared field (Ins_BillingId, Ins_AdditionalPayments,
                // Ins_ReceiptId) for the steps that follow, such as the bill transaction below.
                Ins_BillingId = SaveBill();
                Ins_AdditionalPayments = SaveAdditionalPayment();
                Ins_ReceiptId = SaveReceipt();

                decimal Billamt;

                Billamt = 0;

                // The bill-transaction amount is BillingAmt, minus the deposit when
                // removeAddAdditionalpaymentamt is true, then plus the deposit, each rounded to
                // posdecimal places; a null BillingAmt counts as 0. With BillingAmt 1000, a
                // deposit of 250 and posdecimal 2, the result is 1000 when the flag is true and
                // 1250 when it is false.
                if (removeAddAdditionalpaymentamt)
                    Billamt = (Math.Round((Convert.ToDecimal(BillingAmt)), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal));
                else
                    Billamt = (Math.Round((Convert.ToDecimal(BillingAmt)), posdecimal) - Math.Round(Convert.ToDecimal(0), posdecimal));
                // An empty Additionalpaymentamt adds 0 instead of failing to convert.
                Billamt = Billamt + Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) == true ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));
                BillingBLL.InsertUpdateBillTransaction(
                               tran,
                               Ins_BillingId,
                               Ins_ReceiptId,
                               Ins_BillingId,
                               "",
                               Billamt,
                               "savepurchaserevbill",
                               Tenantid,
                               "",
                               "billed",
                               "");

                // The prepaid record below reads the first entries of Ins_PaymentId and
                // EntPayment, so at least one payment must exist by then.
                SavePayment();
                SaveReceiptAdditionalPayment();
                SavePDCDetails();


                #region PrepaidBalance
                // The credit is recorded as cleared, with the first payment's type trimmed and
                // lowercased. DepositAmt is converted to decimal and back, so the stored text is a
                // normalized number rather than the caller's raw string.
                Save_Prepaid_Amount_Deposit_Transaction(tran,
                                                        Convert.ToString(Tenantid),
                                                        Convert.ToString(Memberid),
                                                        Convert.ToString(Convert.ToDecimal(DepositAmt)),
                                                        Convert.ToString(Ins_ReceiptId),
                                                        Convert.ToString(Ins_PaymentId[0]),
                                                        EntPayment[0].Bipy_PaymentType.Trim().ToLower(),
                                                        "cleared",
                                                        "Credit",
                                                        Convert.ToString(Ins_BillingId),
                                                        Convert.ToString(Companyid),
                                                        Convert.ToString(CurrentDateTime),
                                                        null, 0);
                #endregion
                // Set before the balance updates, but any later exception is rethrown, so true is
                // returned only after a successful commit.
                status = true;

                Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                Common.FunUpdateMemberStatus(Memberid, tran);



                // The member's common balance is credited with the deposit as a double, after the
                // prepaid record exists.
                Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(DepositAmt));
                if (iselasticsearchenable)
                {
                    if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                    {
                        Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                    }
                }

                if (usetransaction)
                {
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                if (usetransaction)
                {

                    // Rollback is attempted only while the transaction's connection exists and is
                    // open; in every case the caught exception is rethrown.
                    if (tran.Connection != null)
                    {
                        if (tran.Connection.State == ConnectionState.Open)
                        {
                            tran.Rollback();
                        }
                    }
                }
                throw ex;
            }
            return status;

        }



        /// <summary>
        /// Contract version of Deposit. The charge is named "Contract Deposit Amount", the prepaid
        /// record uses payment type "cash" and carries MemberContractId, and
        /// UpdateContractidinbilling or UpdateContract runs after the balances. When
        /// lastmonthdeposit is false, the method returns the result of the ContractDeposit(bool)
        /// overload at once, before the zero check. The body below therefore runs only when
        /// lastmonthdeposit is true on entry.
        /// </summary>
        public bool ContractDeposit(string DepositAmt)
        {
            if (lastmonthdeposit==false)
            {
                return (ContractDeposit(true));
            }
            if (Convert.ToDecimal(DepositAmt) == 0)
                return false;

            bool status = false;
            decimal Active_Exp_MemPLID;
            Active_Exp_MemPLID = 0;

            ExternalBillno = string.Empty;
            ExternalReceiptno = string.Empty;
            AddAdditionalpaymentamt = true;
            if (ExternalBillingReq)
            {
                ExternalBillno = Guid.NewGuid().ToString();
                ExternalReceiptno = Guid.NewGuid().ToString();
            }

            ClsAdditionalPaymentData EntAdditionalPayment = new ClsAdditionalPaymentData();
            ClsAdditionalPaymentData[] objarr = new ClsAdditionalPaymentData[1];

            EntAdditionalPayment.adpy_Comments = null;
            EntAdditionalPayment.adpy_comuteAmount = DepositAmt;
            EntAdditionalPayment.adpy_comuteType = "Variable Amt";
            EntAdditionalPayment.adpy_description = null;
            EntAdditionalPayment.adpy_discount = "0.00";
            EntAdditionalPayment.adpy_MemberProductGroupID = "0";
            EntAdditionalPayment.adpy_multiplicity = "1";
            EntAdditionalPayment.adpy_Name = "Contract Deposit Amount";
            EntAdditionalPayment.adpy_RateServices = null;
            EntAdditionalPayment.adpy_ServiceOwner = null;
            EntAdditionalPayment.adpy_status = "Available";
            EntAdditionalPayment.adpy_Type = "Non Refundable";
            EntAdditionalPayment.IsRecurring = false;
            EntAdditionalPayment.ContractId = Convert.ToString(MemberContractId);
            objarr[0] = EntAdditionalPayment;

            EntAdditionalPayments = objarr;

            productselected = null;
            BillingAmt = null;

            Additionalpaymentamt = DepositAmt;

            Additionalpaymentamt = DepositAmt;
            if (usetransaction)
            {
                tran = DataProvider.GetTransaction();
            }
            try
            {

                // As in Deposit, an existing Groupid is reused; otherwise one is assigned first.
                if (!string.IsNullOrEmpty(Groupid))
                {
                    SaveGroup();
                }
                else
                {
                    SetBillingGroupID();
                    SaveGroup();
                }
               
                Ins_BillingId = SaveBill();
                Ins_AdditionalPayments = SaveAdditionalPayment();
                Ins_ReceiptId = SaveReceipt();

                decimal Billamt;

                Billamt = 0;

                // Same amount rule as Deposit: for BillingAmt 1000 and a deposit of 250, this
                // gives 1000 with removeAddAdditionalpaymentamt set and 1250 without it.
                if (removeAddAdditionalpaymentamt)
                    Billamt = (Math.Round((Convert.ToDecimal(BillingAmt)), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal));
                else
                    Billamt = (Math.Round((Convert.ToDecimal(BillingAmt)), posdecimal) - Math.Round(Convert.ToDecimal(0), posdecimal));
                Billamt = Billamt + Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) == true ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));
                BillingBLL.InsertUpdateBillTransaction(
                               tran,
                               Ins_BillingId,
                               Ins_ReceiptId,
                               Ins_BillingId,
                               "",
                               Billamt,
                               "savepurchaserevbill",
                               Tenantid,
                               "",
                               "billed",
                               "");

                SavePayment();
                SaveReceiptAdditionalPayment();
                SavePDCDetails();


                #region PrepaidBalance
                // Unlike Deposit, the payment type is fixed as "cash" instead of coming from
                // EntPayment, and MemberContractId is passed as the last argument.
                Save_Prepaid_Amount_Deposit_Transaction(tran,
                                                        Convert.ToString(Tenantid),
                                                        Convert.ToString(Memberid),
                                                        Convert.ToString(Convert.ToDecimal(DepositAmt)),
                                                        Convert.ToString(Ins_ReceiptId),
                                                        Convert.ToString(Ins_PaymentId[0]),
                                                        "cash",
                                                        "cleared",
                                                        "Credit",
                                                        Convert.ToString(Ins_BillingId),
                                                        Convert.ToString(Companyid),
                                                        Convert.ToString(CurrentDateTime),
                                                        null,
                                                        MemberContractId);
                #endregion
                status = true;

                Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                Common.FunUpdateMemberStatus(Memberid, tran);
                // The field is read again after the saves. Because execution only reaches this
                // point when lastmonthdeposit was true on entry, UpdateContract runs only if a
                // call in between changed the field. Active_Exp_MemPLID is still 0 here.
                if (lastmonthdeposit == false)
                {
                    UpdateContract(Active_Exp_MemPLID);
                }
                else
                {
                    UpdateContractidinbilling();
                }

                // The common balance is credited only after the contract step, inside the same
                // transaction.
                Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(DepositAmt));
                if (iselasticsearchenable)
                {
                    if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                    {
                        Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                    }
                }

                if (usetransaction)
                {
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                if (usetransaction)
                {

                    // Same guarded rollback as Deposit: rollback happens only on an open
                    // connection, and the exception is always rethrown.
                    if (tran.Connection != null)
                    {
                        if (tran.Connection.State == ConnectionState.Open)
                        {
                            tran.Rollback();
                        }
                    }
                }
                throw ex;
            }
            return status;

        }

        #endregion

    }
}
