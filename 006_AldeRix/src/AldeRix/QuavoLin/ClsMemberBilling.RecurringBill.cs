/*
 * Creates recurring contract bills and deposit bills for members as chains of stored-procedure
 * writes, which share instance state such as Tenantid, Memberid, MemberContractId, Groupid,
 * Purchasedate and the transaction field tran. The batch methods walk a DataTable row by row and
 * load each row's ids into those fields. Three of the four batch methods open a transaction per
 * row when usetransaction is set, save the receipt and payment records (and, for new bills, the
 * group, membership and bill), refresh balances and member status, then commit and push the member
 * to the search index. In the loops that number records, GenerateNumbering("receiptgroup") runs
 * before the receipt save and GenerateNumbering("receipt") before the payment save. The deposit
 * methods build one additional-payment entry from the amount and run a bill, receipt and payment
 * chain once.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.CylaRio;
using PRITANIX;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Replaces Groupid with a new billing group id from purchase.SetBillingGroupID on the
        /// current transaction, then inserts the group row through group_insert with the tenant,
        /// user and current time. Because Groupid is overwritten here, the later steps of the same
        /// bill that send Groupid read this new value. SaveGroup must therefore run after Tenantid
        /// is set and before those steps. Returns the procedure's scalar result converted to int.
        /// </summary>
        private int SaveGroup()
        {
            Groupid = purchase.SetBillingGroupID(tran,Tenantid);
            int result = 0;
            MySqlParameter[] oparam = {
                                   new MySqlParameter("@grup_groupID",Groupid),
                                   new MySqlParameter("@grup_tenantId",Tenantid),
                                   new MySqlParameter("@grup_createdby",Userid),
                                   new MySqlParameter("@grup_Createddate",Common.ToDateTime(CurrentDateTime))
                               };

            result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "group_insert", oparam));

            return result;
        }

        /// <summary>
        /// Calls Proc_AdditionalPayment_Insert_ForContract_New with the current Groupid and
        /// Memberid and the given bill id, and returns its scalar result. It depends on Groupid
        /// being current for this bill. The contract-balance loops call no SaveGroup, so there it
        /// sends whatever Groupid the object already holds.
        /// </summary>
        private long SaveAdditionalPayment_Recurring(long BillingId)
        {
            long result = 0;
            MySqlParameter[] oparam = {
                                   new MySqlParameter("@MemberProductGroupID",Groupid ),
                                   new MySqlParameter("@MemberCommonID",Memberid),
                                   new MySqlParameter("@BillNo",BillingId)};

            result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_AdditionalPayment_Insert_ForContract_New", oparam));

            return result;
        }

        /// <summary>
        /// Sends the same parameters as SaveAdditionalPayment_Recurring but runs the
        /// multiple-payment variant of the procedure. Only
        /// CreateRecurringBillWithMultiplePaymentMode calls it.
        /// </summary>
        private long SaveAdditionalPayment_RecurringWithMultiplePayment(long BillingId)
        {
            long result = 0;
            MySqlParameter[] oparam = {
                                   new MySqlParameter("@MemberProductGroupID",Groupid ),
                                   new MySqlParameter("@MemberCommonID",Memberid),
                                   new MySqlParameter("@BillNo",BillingId)};

            result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_AdditionalPayment_Insert_ForContract_New_multiplepayment", oparam));

            return result;
        }


        /// <summary>
        /// Runs Proc_UpdateDeclinesuccesscontract for the current member, tenant and contract with
        /// the new bill and receipt ids. The installment date is read from the field
        /// nextinstallmentdatepublic. Neither caller sets that field inside its loop, so it must
        /// already hold the intended date.
        /// </summary>
        private void updateprevioussuccuessstatus(long Billid, long receiptid, long Paymentid)
        {
            int result = 0;
            try
            {
                MySqlParameter[] oparam = {
                                   new MySqlParameter("@memberid",Memberid),
                                   new MySqlParameter("@tenantid",Tenantid),
                                   new MySqlParameter("@Billid",Billid),
                                   new MySqlParameter("@MemberContractId",MemberContractId),
                                   new MySqlParameter("@Receiptid",receiptid),
                                   new MySqlParameter("@installmentdate",nextinstallmentdatepublic)
                                   };

                result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_UpdateDeclinesuccesscontract", oparam));

            }
            catch (Exception ex)
            {
                // Rethrown so the calling loop's catch can dispose the row's transaction before it
                // is committed.
                throw ex;
            }
        }
        /// <summary>
        /// For each row of dtrecurringBalancePaymentReceipt, records a receipt and payment against
        /// the existing bill named by the row's Billid rather than creating a bill. It then links
        /// additional payments, refreshes member and bill balances and member status, and updates
        /// the earlier contract status through updateprevioussuccuessstatus. With usetransaction
        /// set, each row gets its own transaction, committed at the end of that row, so rows
        /// already processed stay saved when a later row fails. The failure disposes the open
        /// transaction and is rethrown, which ends the loop.
        /// </summary>
        public void CreateContractBalancePaymentReceipt()
        {
            long Ins_ReceiptId = 0;
            long Ins_PaymentId = 0;
            int Ins_BillingId = 0;
            string tokenNo = "";
            try
            {

                for (int i = 0; i < dtrecurringBalancePaymentReceipt.Rows.Count; i++)
                {

                    if (usetransaction)
                    {
                        // A fresh transaction per row; every save below passes the shared tran
                        // field, so it must be assigned before the first save.
                        tran = DataProvider.GetTransaction();
                    }

                    // Loads the row into the shared fields that the save methods read. A DBNull or
                    // a missing column throws here and ends the whole batch through the catch.
                    Ins_BillingId = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["Billid"]);
                    tokenNo = "";
                    Tenantid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["Tenantid"]);
                    Memberid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["Memberid"]);
                    MemberContractId = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["membercontractid"]);
                    Purchasedate = Convert.ToDateTime(dtrecurringBalancePaymentReceipt.Rows[i]["Purchasedate"]);
                    // The receipt-group number is generated from the row's purchase date before
                    // the receipt is saved; the other numbering loops in this class keep the same
                    // order.
                    GenerateNumbering("receiptgroup", Convert.ToDateTime(Purchasedate));
                    Ins_ReceiptId = SaveReceipt_Recurring(Ins_BillingId);

                    GenerateNumbering("receipt", Purchasedate);
                    // tokenNo is passed as empty, so the payment is saved without the token value
                    // that CreateRecurringBill passes in this position.
                    Ins_PaymentId = SavePayment_Recurring(Ins_BillingId, tokenNo);
                    SaveReceiptAdditionalPaymentRecurring(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId, Purchasedate);
                    SaveAdditionalPayment_Recurring(Ins_BillingId);
                    SaveReceiptAdditionalPayment_Recurring(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId);
                    // Balances are refreshed only after every receipt and payment link of this row
                    // is written: member enrollment balance first, then the bill's balance, then
                    // member status.
                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    updateprevioussuccuessstatus(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId);
                    if (usetransaction)
                    {
                        // The commit comes before the search-index update, so a failed index call
                        // cannot undo this row's payment. Index failures reported or thrown by the
                        // update are logged, and the loop moves on.
                        tran.Commit();
                        try
                        {
                            if (iselasticsearchenable)
                            {
                                string es_Msg = "";
                                if (!MemberCommonBLL.Elastic_MemberDataUpdate(es_index, Memberid, ref es_Msg))
                                {
                                    MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, es_Msg, "C");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, ex.Message, "C");
                        }
                    }

                }

            }
            catch (Exception ex)
            {

                // Disposes the open transaction without committing it. Rows committed in earlier
                // iterations are not affected.
                if (usetransaction)
                {
                    if (tran != null)
                    {
                        tran.Dispose();
                    }
                }
                throw ex;
            }
        }


        /// <summary>
        /// Follows the same per-row flow as CreateContractBalancePaymentReceipt, with two
        /// differences. The payment comes from SavePaymentWithPrepaid, which returns an array of
        /// ids; only its first id is used for the links and the status update. ActivateMembership
        /// also runs after the balances are refreshed and before member status is recalculated.
        /// </summary>
        public void Ajustcontractbalancewithlastmonthdeposit()
        {
            try
            {
                long Ins_ReceiptId = 0;
                int[] Ins_PaymentId;
                int Ins_BillingId = 0;
                string tokenNo = "";

                for (int i = 0; i < dtrecurringBalancePaymentReceipt.Rows.Count; i++)
                {

                    if (usetransaction)
                    {
                        tran = DataProvider.GetTransaction();
                    }

                    Ins_BillingId = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["Billid"]);
                    // The local Ins_BillingId hides the field of the same name, so the value is
                    // also copied to this.Ins_BillingId, which ActivateMembership reads.
                    this.Ins_BillingId = Ins_BillingId;
                    tokenNo = "";
                    Tenantid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["TenantId"]);
                    Memberid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["MemberId"]);
                    MemberContractId = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[i]["MemberContractId"]);
                    Purchasedate = Convert.ToDateTime(dtrecurringBalancePaymentReceipt.Rows[i]["PurchaseDate"]);
                    GenerateNumbering("receiptgroup", Convert.ToDateTime(Purchasedate));
                    Ins_ReceiptId = SaveReceipt_Recurring(Ins_BillingId);
                    // Copied to the field for ActivateMembership as well. Convert.ToInt32 throws
                    // OverflowException if the id exceeds int.MaxValue.
                    this.Ins_ReceiptId = Convert.ToInt32(Ins_ReceiptId);
                    GenerateNumbering("receipt", Purchasedate);
                    // The returned array must have at least one entry, because index 0 is read
                    // three times below.
                    Ins_PaymentId = SavePaymentWithPrepaid();
                    SaveReceiptAdditionalPaymentRecurring(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId[0], Purchasedate);
                    SaveAdditionalPayment_Recurring(Ins_BillingId);
                    SaveReceiptAdditionalPayment_Recurring(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId[0]);
                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                    ActivateMembership();
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    updateprevioussuccuessstatus(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId[0]);


                    if (usetransaction)
                    {
                        tran.Commit();
                        try
                        {
                            if (iselasticsearchenable)
                            {
                                string es_msg = "";
                                if (!MemberCommonBLL.Elastic_MemberDataUpdate(es_index, Memberid, ref es_msg))
                                {
                                    MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, es_msg, "C");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, ex.Message, "C");
                        }
                    }

                }



            }
            catch (Exception ex)
            {

                if (usetransaction)
                {
                    if (tran != null)
                    {
                        tran.Dispose();
                    }
                }
                throw ex;
            }
        }


        /// <summary>
        /// Runs Proc_Updatememberproductinfostatus on the current transaction using only instance
        /// fields. The caller must first set Memberid, Ins_BillingId, Ins_ReceiptId, Purchasedate,
        /// MemberContractId, Tenantid, the period AdvanceFreeFrom to AdvanceFreeTo, and
        /// membershipcomment. Purchasedate is sent as the procedure's current date and Userid as
        /// the person making the change.
        /// </summary>
        public void ActivateMembership()
        {
            int result = 0;
            MySqlParameter[] oParams ={
                                           new MySqlParameter("@Memberid",Memberid),
                                           new MySqlParameter("@billid",Ins_BillingId),                  
                                           new MySqlParameter("@CurrentDate",Purchasedate),                        
                                           new MySqlParameter("@Changedby",Userid), 
                                           new MySqlParameter("@membercontractid",MemberContractId),
                                           new MySqlParameter("@FromDate",AdvanceFreeFrom),
                                           new MySqlParameter("@ToDate",AdvanceFreeTo),
                                           new MySqlParameter("@Tenantid",Tenantid),
                                           new MySqlParameter("@receiptid",Ins_ReceiptId),
                                           new MySqlParameter("@comment",membershipcomment)
                               
                               };
            result = SqlHelper.ExecuteNonQuery(tran, "Proc_Updatememberproductinfostatus", oParams);

        }

        /// <summary>
        /// Creates a complete new bill for each row of dt_RecurringMem: group, membership products,
        /// bill, bill links, receipt, payment and additional payments. It then writes the new ids
        /// back into the row and, for regular recurring billing, inserts a trimmed copy of the row
        /// through RecurringBillingMembers_Insert. isadvancepaymentforcontract switches the dates
        /// used. Regular rows use the row's purchase, activation and expiry dates, while advance
        /// rows bill at CurrentDateTime for the period AdvanceFreeFrom to AdvanceFreeTo. A failing
        /// row is disposed and skipped rather than rethrown, so the remaining rows are still
        /// processed.
        /// </summary>
        public void CreateRecurringBill()
        {
            string _Groupid;
            long productid;
            DataTable dt = new DataTable();
            long Ins_BillingId;
            long Ins_ReceiptId;
            long Ins_PaymentId;
            // Kept across rows and recomputed only for regular rows. After the bill is saved, it
            // is written to each row's NextInstallmentDate.
            DateTime nectinstallmentdatetemp = DateTime.Now;
            for (int i = 0; i < dt_RecurringMem.Rows.Count; i++)
            {
                Tenantid = Convert.ToInt32(dt_RecurringMem.Rows[i]["TenantId"]);
                ContractId = Convert.ToInt32(dt_RecurringMem.Rows[i]["ContractId"]);
                MemberContractId = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberContractId"]);
                Memberid = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberId"]);
                if (!isadvancepaymentforcontract)
                {
                    // For regular rows, the next installment is computed from the purchase date
                    // and from one day before the same day of the next month. For example, day 15
                    // gives day 14 of the following month. Day 31, when the next month has 30
                    // days, is clamped by AddMonths to day 30 and then becomes day 29.
                    nextinstallmentdatepublic = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                    DateTime Todate = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                    DateTime fromdate = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                    fromdate = fromdate.AddMonths(1);
                    nectinstallmentdatetemp = getnextinstallmentdateforcontract(Todate, fromdate.AddDays(-1));
                    Purchasedate = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                }

                else
                {
                    // Advance rows keep the row's stored next installment date and bill at the
                    // current time.
                    nextinstallmentdatepublic = Convert.ToDateTime(dt_RecurringMem.Rows[i]["NextInstallmentDate"]);
                    Purchasedate = CurrentDateTime;
                }

                try
                {
                    if (usetransaction)
                    {
                        tran = DataProvider.GetTransaction();
                    }

                    // A new GUID string per row is handed to SaveMembership_Recurring as its group
                    // key.
                    _Groupid = Guid.NewGuid().ToString();

                    // SetBillingGroupID runs before SaveGroup, which then replaces Groupid with
                    // the tenant's next billing group id before inserting the group row.
                    SetBillingGroupID();
                    SaveGroup();
                    if (!isadvancepaymentforcontract)
                    {
                        // Returns the saved membership product rows. Each row's
                        // MemberProductInfoId is linked to the bill below, so an empty table
                        // leaves the bill with no product links.
                        dt = SaveMembership_Recurring(_Groupid, Convert.ToDateTime(dt_RecurringMem.Rows[i]["ActivationDate"]),
                  Convert.ToDateTime(dt_RecurringMem.Rows[i]["ExpiryDate"]));

                    }
                    else
                    {
                        dt = SaveMembership_Recurring(_Groupid, Convert.ToDateTime(AdvanceFreeFrom),
                 Convert.ToDateTime(AdvanceFreeTo));
                    }

                    // The bill number is generated from Purchasedate immediately before the bill
                    // is saved.
                    GenerateNumbering("bill", Purchasedate);
                    Ins_BillingId = SaveBill_Recurring();
                    // Mirrored into the int field this.Ins_BillingId. Convert.ToInt32 throws
                    // OverflowException for ids above int.MaxValue, and that exception lands in
                    // this row's catch.
                    this.Ins_BillingId = Convert.ToInt32(Ins_BillingId);
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        productid = Convert.ToInt64(dt.Rows[j]["MemberProductInfoId"]);
                        SaveLinkBilling_Recurring(productid, Ins_BillingId);
                    }

                    GenerateNumbering("receiptgroup", Convert.ToDateTime(Purchasedate));
                    Ins_ReceiptId = SaveReceipt_Recurring(Ins_BillingId);


                    // Picks the date for receipt numbering. Only advance rows with
                    // paymentforadvanceorfree equal to "1" can use a different date: cheque, ecs,
                    // cash recurring, neft and rtgs payments use a non-empty Bipy_ChequeDate. Card
                    // types, cc recurring, types outside the list, and every other case use
                    // Purchasedate. For example, an advance cheque payment with a cheque date
                    // numbers its receipt by that date, while an advance credit card payment uses
                    // the current time held in Purchasedate.
                    if (isadvancepaymentforcontract)
                    {
                        ClsPaymentData payobj = JsonConvert.DeserializeObject<ClsPaymentData>(objectpaymenttype);

                        if (paymentforadvanceorfree == "1")
                        {
                            // The comparisons are made on the lowercased type, so a null
                            // Bipy_PaymentType throws here and the row's catch skips the row.
                            if (payobj.Bipy_PaymentType.ToLower() == "cheque" || payobj.Bipy_PaymentType.ToLower() == "ecs" || payobj.Bipy_PaymentType.ToLower() == "cash recurring" ||
                             payobj.Bipy_PaymentType.ToLower() == "cc recurring"
                            || payobj.Bipy_PaymentType.ToLower() == "credit card"
                            || payobj.Bipy_PaymentType.ToLower() == "debit card"
                            || payobj.Bipy_PaymentType.ToLower() == "neft"
                            || payobj.Bipy_PaymentType.ToLower() == "rtgs")
                            {
                                if (payobj.Bipy_PaymentType.ToLower() == "credit card" || payobj.Bipy_PaymentType.ToLower() == "debit card" || payobj.Bipy_PaymentType.ToLower() == "cc recurring")
                                {
                                    GenerateNumbering("receipt", Convert.ToDateTime(Purchasedate));
                                }

                                else
                                {
                                    if (!string.IsNullOrEmpty(payobj.Bipy_ChequeDate))
                                    {
                                        // Convert.ToDateTime parses the cheque date string using
                                        // the current culture. Text it cannot parse throws
                                        // FormatException and ends this row.
                                        GenerateNumbering("receipt", Convert.ToDateTime(payobj.Bipy_ChequeDate));
                                    }
                                    else
                                    {
                                        GenerateNumbering("receipt", Convert.ToDateTime(Purchasedate));
                                    }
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


                    }
                    else
                    {
                        GenerateNumbering("receipt", Purchasedate);
                    }

                    // The row's TokenNo goes to the payment. The date for the
                    // receipt-additional-payment link is the row's CreatedDate, not Purchasedate.
                    Ins_PaymentId = SavePayment_Recurring(Ins_BillingId, Convert.ToString(dt_RecurringMem.Rows[i]["TokenNo"]));
                    SaveReceiptAdditionalPaymentRecurring(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId, Convert.ToDateTime(dt_RecurringMem.Rows[i]["CreatedDate"]));
                    SaveAdditionalPayment_Recurring(Ins_BillingId);
                    SaveReceiptAdditionalPayment_Recurring(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId);
                    UpdateAdditionlData(Ins_BillingId);

                    if (isadvancepaymentforcontract)
                    {
                        // Advance rows also record the advance or free payment, using
                        // paymentforadvanceorfree and advancerecurringamount.
                        saveadvancepaymentforcontract(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId, Convert.ToDateTime(dt_RecurringMem.Rows[i]["CreatedDate"]), Userid, paymentforadvanceorfree, advancerecurringamount);
                    }


                    // Writes the new ids back into the in-memory row and accepts the changes, so
                    // the row reads as unchanged while holding the new values. The caller's table
                    // therefore shows which rows were billed.
                    dt_RecurringMem.Rows[i]["BillCreated"] = true;
                    dt_RecurringMem.Rows[i]["BillId"] = Ins_BillingId;
                    dt_RecurringMem.Rows[i]["ReceiptId"] = Ins_ReceiptId;
                    dt_RecurringMem.Rows[i]["PaymentId"] = Ins_PaymentId;
                    dt_RecurringMem.Rows[i]["UserId"] = Userid;
                    dt_RecurringMem.Rows[i]["NextInstallmentDate"] = nectinstallmentdatetemp;
                    dt_RecurringMem.AcceptChanges();
                    DataTable dt_RecurringIns = new DataTable();
                    DataTable dtupdate = new DataTable();
                    // Builds a one-row copy with the same column names. Columns added by name only
                    // are of type string, so the imported values are held as strings in the copy.
                    for (int j = 0; j < dt_RecurringMem.Columns.Count; j++)
                    {
                        dtupdate.Columns.Add(dt_RecurringMem.Columns[j].ColumnName);
                    }
                    dtupdate.ImportRow(dt_RecurringMem.Rows[i]);
                    DataView dvupdat = new DataView(dtupdate);
                    dt_RecurringIns = dvupdat.ToTable();

                    // These six columns are removed from the copy before it is inserted. The
                    // insert receives the remaining columns, including BillId, ReceiptId,
                    // PaymentId and NextInstallmentDate. Each removed name must exist in
                    // dt_RecurringMem, or Remove throws.
                    dt_RecurringIns.Columns.Remove("PurchaseDate");
                    dt_RecurringIns.Columns.Remove("ActivationDate");
                    dt_RecurringIns.Columns.Remove("ExpiryDate");
                    dt_RecurringIns.Columns.Remove("TokenNo");
                    dt_RecurringIns.Columns.Remove("UserId");
                    dt_RecurringIns.Columns.Remove("CompanyId");

                    dt_RecurringIns.AcceptChanges();

                    // Only regular recurring rows get this record; advance rows skip it.
                    if (!isadvancepaymentforcontract)
                    {
                        RecurringBillingMembers_Insert(dt_RecurringIns);
                    }
                    // Sets BillAtId and BillForId on the bill and then recalculates member status,
                    // both inside the row's transaction before it is committed.
                    Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    if (usetransaction)
                    {
                        tran.Commit();
                        try
                        {
                            if (iselasticsearchenable)
                            {
                                string es_Msg = "";
                                if (!MemberCommonBLL.Elastic_MemberDataUpdate(es_index, Memberid, ref es_Msg))
                                {
                                    MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, es_Msg, "C");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, ex.Message, "C");
                        }
                    }

                }
                catch (Exception)
                {

                    // The exception is not rethrown. The open transaction is disposed without a
                    // commit and the loop continues with the next row. The failed row's
                    // BillCreated stays unset unless the failure came after the write-back above.
                    if (usetransaction)
                    {
                        if (tran != null)
                        {
                            tran.Dispose();
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Bills each row of dt_RecurringMem through the general SaveBill, SaveReceipt and
        /// SavePaymentWithPrepaid path instead of the recurring-specific saves, always for the
        /// period AdvanceFreeFrom to AdvanceFreeTo. It neither opens nor commits a transaction, so
        /// all writes go through whatever tran already holds, and the caller owns the commit and
        /// disposal. The first failing row is rethrown and stops the loop.
        /// </summary>
        public void CreateRecurringBillWithMultiplePaymentMode()
        {
            string _Groupid;
            long productid;
            DataTable dt = new DataTable();
            long Ins_BillingId;
            long Ins_ReceiptId;
            long Ins_PaymentId = 0;

            DateTime nectinstallmentdatetemp = DateTime.Now;
            for (int i = 0; i < dt_RecurringMem.Rows.Count; i++)
            {
                Purchasedate = Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]);
                Tenantid = Convert.ToInt32(dt_RecurringMem.Rows[i]["TenantId"]);
                MemberContractId = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberContractId"]);
                Memberid = Convert.ToInt32(dt_RecurringMem.Rows[i]["MemberId"]);

                try
                {
                    _Groupid = Guid.NewGuid().ToString();
                    SetBillingGroupID();
                    SaveGroup();


                    dt = SaveMembership_Recurring(_Groupid, Convert.ToDateTime(AdvanceFreeFrom),
                                                     Convert.ToDateTime(AdvanceFreeTo));
             
                    // Fills Ins_MemberProductInfoids from the saved membership rows before
                    // SaveBill and SaveBillLink_Value run. The (int) cast unboxes the value, so
                    // the column must hold Int32 values.
                    this.Ins_MemberProductInfoids = new Int64[dt.Rows.Count];
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        this.Ins_MemberProductInfoids[j] = (int)dt.Rows[j]["MemberProductInfoId"];  
                    }

                    this.Ins_BillingId = SaveBill();
                    Ins_BillingId = this.Ins_BillingId;
                    SaveBillLink_Value();
                    this.Ins_ReceiptId = SaveReceipt();
                    Ins_ReceiptId = this.Ins_ReceiptId;
                    SavePaymentWithPrepaid();
                    SaveReceiptAdditionalPayment();
                    SavePDCDetails();
                    SaveAdditionalPayment_RecurringWithMultiplePayment(Ins_BillingId);
                    saveadvancepaymentforcontractWithMultiplePaymentMode(Ins_BillingId, Ins_ReceiptId, Ins_PaymentId, Convert.ToDateTime(dt_RecurringMem.Rows[i]["CreatedDate"]), Userid, paymentforadvanceorfree, advancerecurringamount);


                    Common.UpdateBillDetailsInBilling(tran, this.Ins_BillingId, BillAtId, BillForId);
                    Common.FunUpdateMemberStatus(Memberid, tran);

                }
               
                catch (Exception ex)
                {

                    throw ex;
                }

            }
        }

        #region <<<<<<------------------------------Deposit--------------------------->>>>>>
        /// <summary>
        /// Bills a prepaid deposit of DepositAmt as a single additional payment and credits it to
        /// the member. A zero amount returns false without writing anything. Otherwise the whole
        /// chain runs in one transaction when usetransaction is set, and any failure disposes that
        /// transaction uncommitted and is rethrown. DepositAmt is parsed with Convert.ToDecimal, so
        /// text that is not a number throws FormatException before any state changes.
        /// </summary>
        public bool Deposit(string DepositAmt)
        {
            if (Convert.ToDecimal(DepositAmt) != 0)
            {
                bool isSuccess = false;
                decimal Discount = 0;
                ExternalBillno = string.Empty;
                ExternalReceiptno = string.Empty;
                AddAdditionalpaymentamt = true;
                // External bill and receipt numbers are fresh GUID strings only when
                // ExternalBillingReq is set; otherwise they stay empty.
                if (ExternalBillingReq)
                {
                    ExternalBillno = Guid.NewGuid().ToString();
                    ExternalReceiptno = Guid.NewGuid().ToString();
                }

                // The deposit is the only additional payment: a variable amount equal to
                // DepositAmt, multiplicity 1, no discount, group id "0", non-recurring, and tied
                // to MemberContractId.
                ClsAdditionalPaymentData[] AdditionalPaymentData = new ClsAdditionalPaymentData[1];
                ClsAdditionalPaymentData deposit = new ClsAdditionalPaymentData();
                deposit.adpy_Comments = null;
                deposit.adpy_comuteAmount = DepositAmt;
                deposit.adpy_comuteType = "Variable Amt";
                deposit.adpy_description = null;
                deposit.adpy_discount = "0.00";
                deposit.adpy_MemberProductGroupID = "0";
                deposit.adpy_multiplicity = "1";
                deposit.adpy_Name = "Prepaid Deposit Amount";
                deposit.adpy_RateServices = null;
                deposit.adpy_ServiceOwner = null;
                deposit.adpy_status = "Available";
                deposit.adpy_Type = "Non Refundable";
                deposit.IsRecurring = false;

                deposit.ContractId = Convert.ToString(MemberContractId);

                AdditionalPaymentData[0] = deposit;
                EntAdditionalPayments = AdditionalPaymentData;

                // Clears the product selection and BillingAmt and sets Additionalpaymentamt to the
                // deposit, so no product is selected and the additional amount equals the deposit.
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
                    // Both branches end in SaveGroup, which assigns Groupid anew. When Groupid is
                    // empty, SetBillingGroupID is called first.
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

                    // OrderAmount is the rounded BillingAmt, minus the rounded additional amount
                    // when removeAddAdditionalpaymentamt is set, plus the rounded additional
                    // amount. For example, with posdecimal 2, BillingAmt 1500 and a 500 deposit,
                    // the result is 1500 with the flag set and 2000 without it. An empty
                    // Additionalpaymentamt adds 0.
                    decimal OrderAmount = 0;

                    if (removeAddAdditionalpaymentamt)
                        OrderAmount = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
                    else
                        OrderAmount = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);

                    OrderAmount = OrderAmount + Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));
                    // Records the bill transaction as billed for OrderAmount, passing the bill id
                    // both as the bill and as the reference.
                    BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", OrderAmount, "savepurchaserevbill", Tenantid, "", "billed", "");

                    // The payment, receipt-additional-payment and PDC rows are saved after the
                    // bill transaction. The prepaid transaction below reads Ins_PaymentId[0] and
                    // EntPayment[0], so both must hold at least one entry by then.
                    SavePayment();
                    SaveReceiptAdditionalPayment();
                    SavePDCDetails();

                    // Records the deposit as a cleared credit, using the first payment's type
                    // trimmed and lowercased, with contract id 0.
                    Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), Convert.ToString(Convert.ToDecimal(DepositAmt)), Convert.ToString(Ins_ReceiptId),
                    Convert.ToString(Ins_PaymentId[0]), EntPayment[0].Bipy_PaymentType.Trim().ToLower(), "cleared", "Credit", Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), Convert.ToString(CurrentDateTime), null, 0);


                    // isSuccess becomes true before the balance updates. If any later step throws,
                    // the exception propagates and no value is returned.
                    isSuccess = true;
                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                    Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                    Common.FunUpdateMemberStatus(Memberid, tran);

                    // Credits the member's common balance by the deposit, converted to double,
                    // inside the same transaction as the bill.
                    Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(DepositAmt));

                    if (usetransaction)
                    {

                        // The commit comes before the search-index update. Failures reported or
                        // thrown by that update are logged rather than undoing the deposit.
                        tran.Commit();
                        try
                        {
                            if (iselasticsearchenable)
                            {
                                string es_Msg = "";
                                if (!MemberCommonBLL.Elastic_MemberDataUpdate(es_index, Memberid, ref es_Msg))
                                {
                                    MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, es_Msg, "C");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, ex.Message, "C");
                        }
                    }


                }
                catch (Exception ex)
                {

                    if (usetransaction)
                    {
                        if (tran != null)
                        {
                            // Disposes the transaction without committing it, then rethrows to the
                            // caller.
                            tran.Dispose();
                        }
                    }
                    throw ex;
                }

                return isSuccess;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// When lastmonthdeposit is false, delegates to the parameterless ContractDeposit overload
        /// and ignores DepositAmt. Otherwise it runs the same chain as Deposit, with three
        /// differences. The entry is named "Contract Deposit Amount". The prepaid transaction is
        /// recorded as cash and carries MemberContractId. The bill is tied to the contract after
        /// the balance updates.
        /// </summary>
        public bool ContractDeposit(string DepositAmt)
        {
            if (!lastmonthdeposit)
            {
                return ContractDeposit();
            }
            else
            {

                // A zero amount returns false with nothing written; non-numeric text throws
                // FormatException here.
                if (Convert.ToDecimal(DepositAmt) != 0)
                {
                    bool isSuccess = false;
                    decimal Discount = 0;
                    ExternalBillno = string.Empty;
                    ExternalReceiptno = string.Empty;
                    AddAdditionalpaymentamt = true;
                    if (ExternalBillingReq)
                    {
                        ExternalBillno = Guid.NewGuid().ToString();
                        ExternalReceiptno = Guid.NewGuid().ToString();
                    }

                    ClsAdditionalPaymentData[] AdditionalPaymentData = new ClsAdditionalPaymentData[1];
                    ClsAdditionalPaymentData deposit = new ClsAdditionalPaymentData();
                    deposit.adpy_Comments = null;
                    deposit.adpy_comuteAmount = DepositAmt;
                    deposit.adpy_comuteType = "Variable Amt";
                    deposit.adpy_description = null;
                    deposit.adpy_discount = "0.00";
                    deposit.adpy_MemberProductGroupID = "0";
                    deposit.adpy_multiplicity = "1";
                    deposit.adpy_Name = "Contract Deposit Amount";
                    deposit.adpy_RateServices = null;
                    deposit.adpy_ServiceOwner = null;
                    deposit.adpy_status = "Available";
                    deposit.adpy_Type = "Non Refundable";
                    deposit.IsRecurring = false;

                    deposit.ContractId = Convert.ToString(MemberContractId);

                    AdditionalPaymentData[0] = deposit;
                    EntAdditionalPayments = AdditionalPaymentData;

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

                        decimal OrderAmount = 0;

                        // Same OrderAmount rule as in Deposit: the rounded bill amount, optionally
                        // minus the rounded additional amount, plus the rounded additional amount.
                        if (removeAddAdditionalpaymentamt)
                            OrderAmount = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
                        else
                            OrderAmount = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);

                        OrderAmount = OrderAmount + Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));
                        BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", OrderAmount, "savepurchaserevbill", Tenantid, "", "billed", "");

                        SavePayment();
                        SaveReceiptAdditionalPayment();
                        SavePDCDetails();

                        // Recorded as a cash credit carrying this contract's id, whatever payment
                        // type EntPayment holds.
                        Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), Convert.ToString(Convert.ToDecimal(DepositAmt)), Convert.ToString(Ins_ReceiptId),
                        Convert.ToString(Ins_PaymentId[0]), "cash", "cleared", "Credit", Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), Convert.ToString(CurrentDateTime), null, this.MemberContractId);


                        isSuccess = true;
                        Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                        Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                        Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                        Common.FunUpdateMemberStatus(Memberid, tran);
                        // This branch was entered with lastmonthdeposit true. Unless a call above
                        // changed the field, the bill is linked to the contract by
                        // UpdateContractidinbilling.
                        if (!lastmonthdeposit)
                        {
                            UpdateContract(Discount);
                        }
                        else
                        {
                            UpdateContractidinbilling();
                        }

                        // Credits the member's common balance by the deposit inside the same
                        // transaction, after the contract link.
                        Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(DepositAmt));

                        if (usetransaction)
                        {
                            tran.Commit();
                            try
                            {
                                if (iselasticsearchenable)
                                {
                                    string es_Msg = "";
                                    if (!MemberCommonBLL.Elastic_MemberDataUpdate(es_index, Memberid, ref es_Msg))
                                    {
                                        MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, es_Msg, "C");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, ex.Message, "C");
                            }
                        }


                    }
                    catch (Exception ex)
                    {

                        if (usetransaction)
                        {
                            if (tran != null)
                            {
                                // Disposes the uncommitted transaction before rethrowing, so
                                // nothing from this deposit is committed.
                                tran.Dispose();
                            }
                        }
                        throw ex;
                    }

                    return isSuccess;
                }
                else
                {
                    return false;
                }
            }



        }


        #endregion <<<deposit Close>>>

    }
}
