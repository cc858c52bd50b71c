/*
 * Charges a member a prepaid contract deposit, bills frozen contracts month by month, writes a
 * timing log and checks products against their base membership. ContractDeposit builds a deposit
 * line plus related additional-payment entries and scales them to N-1 installments. It spreads the
 * total over the bill payments, then saves group, bill, additional payments, receipt, billing
 * transaction, payments, PDC details and the prepaid credit, in that order, inside an optional
 * transaction. MakePayment_FreezedContract gives each row of dt_RecurringMem its own transaction,
 * receipt and payment numbers and a stored-procedure call, and writes the outcome back to the row.
 * The methods share class fields such as tran, the Ent* arrays and the numbering outputs
 * strNewNumber and strGeneratedNo.
 */
using PRITANIX;
using AldeRix.CylaRio;
using AldeRix.NORROFEN;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Security;
using System.Web;
using System.Web.UI.WebControls;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        #region Contract Deposit

        /// <summary>
        /// Returns true after every save and balance update has finished, and after the commit when
        /// usetransaction is set. Returns false without touching anything when
        /// MinimumInstallmentToBeDeposited is 1 or less. Any failure during saving is rethrown.
        /// </summary>
        public bool ContractDeposit()
        {
            // One installment counts as the current one, so only N-1 are held as deposit; with N
            // of 1 or less there is nothing to deposit.
            if (MinimumInstallmentToBeDeposited > 1)
            {
                // One installment is the sum of the recurring prices of the recurring memberships;
                // non-recurring ones are skipped. Example: recurring prices 50 and 30 with
                // MinimumInstallmentToBeDeposited 3 give minimum_amount 80 and deposit_amount 80 ×
                // 2 = 160.
                decimal minimum_amount = EntMemberships.Where(o => o.Mepi_IsRecurring).Select(o => Convert.ToDecimal(o.Mepi_RecurringPrice)).Sum();
                string deposit_amount = Convert.ToString(minimum_amount * (MinimumInstallmentToBeDeposited - 1));
                // Keeps a single installment (80 in the example), not the scaled deposit, for
                // UpdateContract below.
                var deposittotal = minimum_amount;

                Boolean blnResult = false;
                // Resets shared fields that the Save methods read, so values from an earlier call
                // on this object don't carry into this bill.
                AddAdditionalpaymentamt = true;
                removeAddAdditionalpaymentamt = false;
                productselected = null;
                BillingAmt = null;
                ExternalBillno = string.Empty;
                ExternalReceiptno = string.Empty;
                // When external billing is required, the bill and receipt get fresh unique
                // numbers; otherwise both stay empty.
                if (ExternalBillingReq)
                {
                    ExternalBillno = Guid.NewGuid().ToString();
                    ExternalReceiptno = Guid.NewGuid().ToString();
                }
                List<ClsAdditionalPaymentData> newadditionalpayment = new List<ClsAdditionalPaymentData>();
                // The deposit line starts at one installment and is multiplied by N-1 together
                // with the other entries below.
                newadditionalpayment.Add(new ClsAdditionalPaymentData
                {
                    adpy_Comments = null,
                    adpy_comuteAmount = Convert.ToString(minimum_amount),
                    adpy_comuteType = "variable Amt",
                    adpy_description = null,
                    adpy_discount = "0.00",
                    adpy_MemberProductGroupID = "0",
                    adpy_multiplicity = "1",
                    adpy_Name = "Contract Deposit Amount",
                    adpy_RateServices = null,
                    adpy_ServiceOwner = null,
                    adpy_status = "Available",
                    adpy_Type = "Non refundable",
                    IsRecurring = false,
                    ContractId = Convert.ToString(MemberContractId)
                });

                // Only the recurring entries of _AllAdditionalPayment go into the bill, followed
                // by the deposit line.
                var rAdditionalPayment = _AllAdditionalPayment.Where(o => o.IsRecurring).ToList();
                rAdditionalPayment.Add(newadditionalpayment[0]);
                EntAdditionalPayments = rAdditionalPayment.ToArray();


                #region // adjust recurring entries...

                // Recurring entries whose compute type is neither fixed nor variable amount
                // (compared in lower case) are recomputed through caluclateTax on a zero base. The
                // result replaces the amount of every same-named entry in EntAdditionalPayments.
                for (int i = 0; i <= EntAdditionalPaymentsOrg.Length - 1; i++)
                {
                    var ct = Convert.ToString(EntAdditionalPaymentsOrg[i].adpy_comuteType).ToLower();
                    if (EntAdditionalPaymentsOrg[i].IsRecurring && (ct != "fixed amt" && ct != "variable amt"))
                    {
                        ClsAdditionalPaymentDataOrg[] xy = new ClsAdditionalPaymentDataOrg[1];
                        xy[0] = EntAdditionalPaymentsOrg[i];
                        var o_amount = Convert.ToString(caluclateTax(Convert.ToDecimal(0), 0, xy));
                        foreach (var o in EntAdditionalPayments)
                        {
                            if (o.adpy_Name == xy[0].adpy_Name)
                                o.adpy_comuteAmount = o_amount;
                        }
                    }
                }

                #endregion

                #region if additional other additional payment (hold amt) is set for this member then add them

                // Entries flagged isDepositePayment are held as well, whether recurring or not,
                // and are placed after the deposit line.
                if (_AllAdditionalPayment != null)
                {
                    if (_AllAdditionalPayment.Count() > 0)
                    {
                        for (int i = 0; i < _AllAdditionalPayment.Count(); i++)
                        {
                            if (_AllAdditionalPayment[i].isDepositePayment)
                            {
                                newadditionalpayment.Add(_AllAdditionalPayment[i]);

                            }
                        }
                    }
                }
                #endregion

                #region amounts

                // The deposit line is already first in newadditionalpayment, so it is removed here
                // to keep it from being added twice.
                EntAdditionalPayments = EntAdditionalPayments.Where(o => o.adpy_Name != "Contract Deposit Amount").ToArray();

                foreach (var x in EntAdditionalPayments)
                {
                    newadditionalpayment.Add(x);
                }

                // Every entry, the deposit included, is copied with its amount multiplied by N-1.
                // With N of 3, the 80 deposit line becomes 160 and a recurring 20 entry becomes
                // 40. New objects are built, so the source entries keep their per-installment
                // amounts.
                EntAdditionalPayments = newadditionalpayment.Select(
                                           _adpy => new ClsAdditionalPaymentData
                                           {
                                               adpy_Comments = _adpy.adpy_Comments,
                                               adpy_comuteAmount = Convert.ToString(Convert.ToDecimal(_adpy.adpy_comuteAmount) * (MinimumInstallmentToBeDeposited - 1)),
                                               adpy_comuteType = _adpy.adpy_comuteType,
                                               adpy_description = _adpy.adpy_description,
                                               adpy_discount = _adpy.adpy_discount,
                                               adpy_MemberProductGroupID = _adpy.adpy_MemberProductGroupID,
                                               adpy_multiplicity = _adpy.adpy_multiplicity,
                                               adpy_Name = _adpy.adpy_Name,
                                               adpy_RateServices = _adpy.adpy_RateServices,
                                               adpy_ServiceOwner = _adpy.adpy_ServiceOwner,
                                               adpy_status = _adpy.adpy_status,
                                               adpy_Type = _adpy.adpy_Type,
                                               IsRecurring = _adpy.IsRecurring,
                                               ContractId = _adpy.ContractId
                                           }).ToArray();

                // The sum of the scaled amounts. This value, not membershiptotal, is the total
                // that the bill payments below must add up to.
                var rAdditionalPaymentTotal = EntAdditionalPayments.Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();



                // Later steps read this string as the additional payment amount: FinalTotal adds
                // it, and the balance credit converts it again.
                Additionalpaymentamt = deposit_amount;

                #endregion




                // Every save below passes tran. It is opened here only when usetransaction is set,
                // and only then committed or disposed.
                if (usetransaction) tran = DataProvider.GetTransaction();

                try
                {
                    decimal rounded_payment_amt = 0;

                    #region Bill

                    // EntPaymentOrg and EntPayment are walked together by index, so EntPayment
                    // needs at least as many entries. No payment changes when membershiptotal is
                    // zero or less.
                    for (int i = 0; i <= EntPaymentOrg.Length - 1; i++)
                    {

                        if (Convert.ToDecimal(membershiptotal) > 0)
                        {
                            // Each payment starts as its original amount minus what the bill
                            // already shows as paid.
                            EntPayment[i].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[i].Bipy_AmountPaid) - Convert.ToDecimal(EntPayment[i].Bipy_TotalAmountPaidInBill));


                            // The last payment takes the total minus the earlier payments, so any
                            // rounding difference ends up there. For example, with a total of
                            // 100.00 and earlier payments of 33.33 and 33.33, the last payment is
                            // 33.34. The earlier values are added after they are rounded, so the
                            // stored payments add up to the total.
                            if (i == (EntPaymentOrg.Length - 1))
                            {
                                EntPayment[i].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(rAdditionalPaymentTotal) - rounded_payment_amt, posdecimal));
                            }
                            else
                            {
                                rounded_payment_amt = rounded_payment_amt + Math.Round(Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid), posdecimal);
                            }


                            // Every payment, the last one included, is stored rounded to
                            // posdecimal places.
                            EntPayment[i].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid), posdecimal).ToString();

                        }
                    }

                    #endregion

                    #region First Save Group - Second Save Billing - Third Save Additional Payments - Fourth Save Receipt
                    if (!string.IsNullOrEmpty(Groupid))
                    {
                        SaveGroup();
                    }
                    else
                    {
                        SetBillingGroupID();
                        SaveGroup();
                    }
                    #region save billing table

                    // The save order matters: the bill id and receipt id returned here feed the
                    // billing transaction, the prepaid credit and the balance updates below.
                    Ins_BillingId = SaveBill();

                    #endregion
                    #region save additional payment

                    Ins_AdditionalPayments = SaveAdditionalPayment();

                    #endregion
                    #region save receipt table

                    Ins_ReceiptId = SaveReceipt();

                    #endregion
                    #endregion
                    #region insert billing transaction
                    decimal FinalTotal;
                    // removeAddAdditionalpaymentamt is set false at the start, so unless a save
                    // step changes it, the rounded bill amount is used as it is and the rounded
                    // deposit is added. With posdecimal 2, a BillingAmt of 100.004 and a deposit
                    // of 160 give 260.00; when the flag is true, the subtraction and the addition
                    // cancel out.
                    if (removeAddAdditionalpaymentamt)
                        FinalTotal = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
                    else
                        FinalTotal = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);

                    FinalTotal = FinalTotal + Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));
                    BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", FinalTotal, "savepurchaserevbill", Tenantid, "", "billed", "");
                    #endregion
                    #region Fifth Save Payment
                    SavePayment();
                    #endregion



                    #region 6. save receiptadditionalpayment

                    SaveReceiptAdditionalPayment();
                    #endregion

                    #region save pdc details

                    SavePDCDetails();

                    #endregion
                    #region Save_Prepaid_Amount_Deposit_Transaction

                    // Records the deposit as a cleared cash credit tied to the receipt, bill and
                    // contract, using the first payment id, so SavePayment must have produced at
                    // least one.
                    Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), Convert.ToString(Convert.ToDecimal(deposit_amount)), Convert.ToString(Ins_ReceiptId), Convert.ToString(Ins_PaymentId[0]), "cash", "cleared", "Credit", Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), Convert.ToString(CurrentDateTime), null, MemberContractId);

                    #endregion

                    // Set before the balance updates, but a failure in them is caught and
                    // rethrown, so true is returned only after they all finish.
                    blnResult = true;
                    // These run after all the saves, so the balances they recompute can see the
                    // new bill, receipt and payments in the same transaction.
                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                    Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);
                    Common.FunUpdateMemberStatus(Memberid, tran);

                    // Without the last-month flag, the contract is updated with one installment
                    // (deposittotal); with it, only the contract id on the bill is set.
                    if (!lastmonthdeposit)
                    {
                        UpdateContract(deposittotal);
                    }
                    else
                    {
                        UpdateContractidinbilling();
                    }

                    //Prepaid Balance Additional Deposit Amount
                    Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(deposit_amount)); 

                    #region Save transaction .

                    // The search index is synced only after the commit. Its failures are logged
                    // with code C and swallowed, so they don't undo the saved billing or change
                    // the result.
                    if (usetransaction)
                    {
                        tran.Commit();
                        try
                        {
                            if (iselasticsearchenable)
                            {
                                string jsonmsg = "";
                                if (!MemberCommonBLL.Elastic_MemberDataUpdate(es_index, Memberid, ref jsonmsg))
                                {
                                    MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, jsonmsg, "C");
                                }
                            }
                        }
                        catch (Exception _e) 
                        {
                            MemberCommonBLL.BLL_ElasticSearch_ErrorLog(Memberid, _e.Message, "C"); 
                        }
                    }
                    #endregion


                }
                catch (Exception ex)
                {
                    // Disposing the uncommitted transaction discards its work before the exception
                    // goes back to the caller.
                    if (usetransaction)
                    {
                        if (tran != null)
                        {
                            tran.Dispose();
                        }
                    }
                    throw ex;

                }
                return blnResult;
            }
            else
                return false;
        }
        #endregion

        #region Process monthly billing for freezed contract.

        /// <summary>
        /// Each row of dt_RecurringMem is billed in its own transaction, so a failing row is marked
        /// and the loop moves on to the next. The outcome is written to the row's BillCreated and
        /// Message columns.
        /// </summary>
        public void MakePayment_FreezedContract()
        {
            string ReceiptNumber = "";
            string receiptGeneratedNumber = "";
            string PaymentNumber = "";
            string strGeneratedNumber = "";

            for (int n = 0; n < dt_RecurringMem.Rows.Count; n++)
            {
                // Cleared for each row so numbers from an earlier row don't carry over.
                ReceiptNumber = ""; receiptGeneratedNumber = ""; PaymentNumber = ""; strGeneratedNumber = "";
                try
                {
                    tran = DataProvider.GetTransaction();

                    String memid = Guid.NewGuid().ToString();
                    // GenerateNumbering leaves its result in strNewNumber and strGeneratedNo, so
                    // each pair is read right after its call, before the next call overwrites it.
                    // Both numbers are dated by the row's PurchaseDate.
                    GenerateNumbering("receiptgroup", Convert.ToDateTime(dt_RecurringMem.Rows[n]["PurchaseDate"]));
                    ReceiptNumber = strNewNumber;
                    receiptGeneratedNumber = strGeneratedNo;

                    GenerateNumbering("receipt", Convert.ToDateTime(dt_RecurringMem.Rows[n]["PurchaseDate"]));
                    PaymentNumber = strNewNumber;
                    strGeneratedNumber = strGeneratedNo;

                    long funresult = 0;
                    MySqlParameter[] sparam = new MySqlParameter[10];
                    sparam[0] = new MySqlParameter("@BillNo", dt_RecurringMem.Rows[n]["BillNo"].ToString());
                    sparam[1] = new MySqlParameter("@MemberId", dt_RecurringMem.Rows[n]["MemberId"].ToString());
                    sparam[2] = new MySqlParameter("@PaymentNo", PaymentNumber);
                    sparam[3] = new MySqlParameter("@PaymentGeneratedNo", strGeneratedNumber);
                    sparam[4] = new MySqlParameter("@ReceiptNo", ReceiptNumber);
                    sparam[5] = new MySqlParameter("@ReceiptNoGenerated", receiptGeneratedNumber);
                    sparam[6] = new MySqlParameter("@AmountPaid", dt_RecurringMem.Rows[n]["Amount"].ToString());
                    sparam[7] = new MySqlParameter("@TokenNo", dt_RecurringMem.Rows[n]["TokenNo"].ToString());
                    sparam[8] = new MySqlParameter("@CreatedDate", dt_RecurringMem.Rows[n]["PurchaseDate"].ToString());
                    sparam[9] = new MySqlParameter("@TenantId", dt_RecurringMem.Rows[n]["TenantId"].ToString());

                    // The procedure's scalar result is read as a flag: 1 marks the bill as
                    // created, and any other value marks it as not created.
                    funresult = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "proc_MakePaymentForFreezedContract", sparam));

                    dt_RecurringMem.Rows[n]["BillCreated"] = funresult == 1 ? true : false;
                    dt_RecurringMem.Rows[n]["BillId"] = dt_RecurringMem.Rows[n]["BillNo"];
                    dt_RecurringMem.Rows[n]["UserId"] = Userid;
                    dt_RecurringMem.AcceptChanges();


                    DataTable dt = new DataTable();
                    DataTable dtnew = new DataTable();

                    // A one-row copy is built with the same column names, typed as string by
                    // default, so columns can be dropped without touching dt_RecurringMem.
                    for (int j = 0; j < dt_RecurringMem.Columns.Count; j++) { dtnew.Columns.Add(dt_RecurringMem.Columns[j].ColumnName); }

                    dtnew.ImportRow(dt_RecurringMem.Rows[n]);
                    System.Data.DataView view = new System.Data.DataView(dtnew);
                    dt = view.ToTable();
                    // These six columns are removed, so RecurringBillingMembers_Insert receives
                    // only the remaining ones.
                    dt.Columns.Remove("PurchaseDate");
                    dt.Columns.Remove("ActivationDate");
                    dt.Columns.Remove("ExpiryDate");
                    dt.Columns.Remove("TokenNo");
                    dt.Columns.Remove("UserId");
                    dt.Columns.Remove("CompanyId");
                    dt.AcceptChanges();

                    RecurringBillingMembers_Insert(dt);

                    tran.Commit();
                }
                catch (Exception _e)
                {
                    // The error stays on the row and the loop continues; finally disposes the
                    // transaction without a commit.
                    dt_RecurringMem.Rows[n]["BillCreated"] = false;
                    dt_RecurringMem.Rows[n]["Message"] = _e.Message;
                    dt_RecurringMem.AcceptChanges();
                }
                finally
                {
                    if (tran != null)
                    {
                        tran.Dispose();
                    }
                }
            }
        }
        #endregion

        #region Log time

        /// <summary>
        /// When the startlogging setting trims to 1, the list is appended as one JSON line between
        /// START and END markers. Any other value, or a missing key (read as an empty string),
        /// deletes the log file instead. Every exception is swallowed, so logging cannot fail the
        /// caller.
        /// </summary>
        public void LogTime(List<LogTime> mesgs)
        {
            try
            {
                if (Convert.ToString(System.Web.Configuration.WebConfigurationManager.AppSettings["startlogging"]).Trim() == "1")
                {
                    string p = createfileifnotexists();
                    System.IO.File.AppendAllText(p, "------------------------------------------------------- START -------------------------------------------------------" + System.Environment.NewLine);
                    System.IO.File.AppendAllText(p, JsonConvert.SerializeObject(mesgs) + System.Environment.NewLine);
                    System.IO.File.AppendAllText(p, "------------------------------------------------------- END -------------------------------------------------------" + System.Environment.NewLine);
                }
                else
                {
                    if (System.IO.File.Exists(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile\EvtaRio - Don't Delete\Logtimefile.txt"))) System.IO.File.Delete(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile\EvtaRio - Don't Delete\Logtimefile.txt"));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the folders and an empty file when they are missing, then returns the mapped
        /// path. The writer from CreateText is disposed at once so the file isn't held open for the
        /// appends.
        /// </summary>
        private string createfileifnotexists()
        {
            if (!System.IO.Directory.Exists(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile"))) System.IO.Directory.CreateDirectory(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile"));
            if (!System.IO.Directory.Exists(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile\EvtaRio - Don't Delete"))) System.IO.Directory.CreateDirectory(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile\EvtaRio - Don't Delete"));
            if (!System.IO.File.Exists(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile\EvtaRio - Don't Delete\Logtimefile.txt"))) System.IO.File.CreateText(System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile\EvtaRio - Don't Delete\Logtimefile.txt")).Dispose();
            return System.Web.Hosting.HostingEnvironment.MapPath(@"~\LogFile\EvtaRio - Don't Delete\Logtimefile.txt");
        }
        #endregion  

        #region Check Base MemberShip Is available for member

        /// <summary>
        /// Returns an empty string when sold_when_basemembership_available is off or when every
        /// product has its base. Otherwise it returns a message listing the names of the products
        /// that lack one.
        /// </summary>
        public string CheckBaseMemberShipAvailable(int Memberid, int tenantid, string productids)
        {
            List<string> lst = new List<string>();
            if (sold_when_basemembership_available)
            {
                DataTable dt = new DataTable();

                // The session's Centralized flag, trimmed and compared case-insensitively, picks
                // which data-layer query loads the rows.
                if (Convert.ToString(System.Web.HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
                {
                    dt = FFDataLayer.purchase.CheckBaseMemberShipAvailableCentralized(Memberid, productids);
                }
                else
                    dt = FFDataLayer.purchase.CheckBaseMemberShipAvailable(Memberid, productids);

                // Each requested product with matching rows is first listed as missing its base.
                // It is taken off the list as soon as one row shows the base is satisfied.
                string[] list = productids.Split(',');
                foreach (string prod in list)
                {
                    DataView dtview = new DataView(dt);
                    dtview.RowFilter = "Prod_ProductId = " + prod;
                    if (dtview.ToTable().Rows.Count > 0)
                    {

                        lst.Add(Convert.ToString(dtview.ToTable().Rows[0]["Prod_Name"]));
                        foreach (DataRow dr in dtview.ToTable().Rows)
                        {
                            // A row without a member product info id means the member doesn't hold
                            // the base. It still counts when that base product is part of the same
                            // request.
                            if (string.IsNullOrEmpty(Convert.ToString(dr["Mepi_MemberProductInfoId"])))
                            {
                                // Wrapping both sides in commas matches whole ids only: productids
                                // 12,3 becomes ,12,3, which contains ,3, but not ,2,.
                                if (("," + productids + ",").Contains("," + Convert.ToString(dr["BaseProductIdId"]) + ","))
                                {
                                    lst.Remove(Convert.ToString(dr["Prod_Name"]));
                                    break;
                                }
                            }
                            else
                            {
                                // A held base counts when its status is inactive, active, frozen
                                // or suspended; any other status leaves the product on the list.
                                if (
                                     (Convert.ToInt32(dr["mepi_Status"]) == (int)MemberProductStatus.IN_ACTIVE ||
                                    Convert.ToInt32(dr["mepi_Status"]) == (int)MemberProductStatus.ACTIVE ||
                                    Convert.ToInt32(dr["mepi_Status"]) == (int)MemberProductStatus.FREEZED) || Convert.ToInt32(dr["mepi_Status"]) == (int)MemberProductStatus.SUSPENDED
                                   )
                                {
                                    lst.Remove(Convert.ToString(dr["Prod_Name"]));
                                    break;
                                }
                            }
                        }

                    }

                }
            }

            if (lst.Count > 0)
            {
                return "Member dont have base membership for products : " + String.Join(",", lst.ToArray());
            }
            else
            { return ""; }

        }
        #endregion
    }
}
