/*
 * Bills membership contracts, point-of-sale sales and frozen-contract payments. It also checks
 * whether a member holds the base memberships that requested products need. The methods share
 * instance fields: the save steps set tran, ErrorObject, the Ins_ ids, BillingAmt and
 * Additionalpaymentamt, and later steps read them. Each billing method saves in this order: the
 * group, the bill, the additional payments, the receipt, then payments and the member and bill
 * balance updates. ContractDeposit and MakePayment_FreezedContract open and commit their own
 * transactions. CreateMembershipBill and CreatePOSBill only use whatever tran already holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System.Web.Script.Serialization;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Bills several contract instalments up front as one deposit, then commits, or rolls back
        /// and rethrows on error. It returns true after a full save. It returns false without
        /// saving when MinimumInstallmentToBeDeposited is 1 or less.
        /// </summary>
        public bool ContractDeposit(bool decrement_installment = true)
        {
            if (MinimumInstallmentToBeDeposited > 1)
            {
                // With decrement_installment set, one instalment is left out of the deposit. For
                // example, a minimum of 4 gives InstallmentNo 3, and false gives 4.
                int InstallmentNo = decrement_installment ? (MinimumInstallmentToBeDeposited - 1) : MinimumInstallmentToBeDeposited;

                // This is the per-instalment price summed over recurring memberships only.
                // Recurring prices of 50 and 30 give 80. With no recurring membership the sum is
                // 0, so every deposit amount below is 0.
                decimal RecurringAmount = EntMemberships.Where(o => o.Mepi_IsRecurring).Select(s => Convert.ToDecimal(s.Mepi_RecurringPrice)).Sum();
                // This is the deposit alone, without other payments. 80 × 3 gives "240", which
                // later becomes Additionalpaymentamt, the prepaid credit and the common balance
                // credit.
                string AdditionalPaymentAmount = Convert.ToString(RecurringAmount * InstallmentNo);
                // UpdateContract receives this single-instalment amount, not the multiplied
                // deposit.
                decimal ContractAmount = RecurringAmount;
                bool res = false;
                // These flags and fields are reset here because the object can be reused. This
                // keeps values from an earlier bill out of this one.
                AddAdditionalpaymentamt = true;
                // With this false, receivable_amt further down is BillingAmt plus
                // Additionalpaymentamt, not the difference of the two.
                removeAddAdditionalpaymentamt = false;
                productselected = null;
                BillingAmt = null;
                // External bill and receipt numbers stay empty unless external billing is
                // required; in that case each gets a new GUID.
                ExternalBillno = string.Empty;
                ExternalReceiptno = string.Empty;
                if (ExternalBillingReq)
                {
                    ExternalBillno = Guid.NewGuid().ToString();
                    ExternalReceiptno = Guid.NewGuid().ToString();
                }

                // depositLines[0] is the deposit line at the single-instalment amount. Every line collected
                // here is multiplied by the instalment count later.
                List<ClsAdditionalPaymentData> depositLines;
                depositLines = new List<ClsAdditionalPaymentData>();
                depositLines.Add(new ClsAdditionalPaymentData()
                {
                    adpy_Comments = null,
                    adpy_comuteAmount = Convert.ToString(RecurringAmount),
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


                // Only recurring additional payments are carried into the deposit, followed by the
                // deposit line. Non-recurring ones are dropped unless they are deposit-flagged
                // further down.
                List<ClsAdditionalPaymentData> lstApdys = _AllAdditionalPayment.Where(o => o.IsRecurring == true).ToList();
                lstApdys.Add(depositLines[0]);
                EntAdditionalPayments = lstApdys.ToArray();
                // For each recurring original payment, this pass recomputes the per-instalment
                // amount when its compute type is neither a fixed nor a variable amount.
                for (int i = 0; i <= EntAdditionalPaymentsOrg.Length - 1; i++)
                {
                    if (EntAdditionalPaymentsOrg[i].IsRecurring == true)
                    {
                        // The compute type is compared in lower case, so "Fixed Amt" and "fixed
                        // amt" are both skipped.
                        if (!new[] { "fixed amt", "variable amt" }.Contains((Convert.ToString(EntAdditionalPaymentsOrg[i].adpy_comuteType)).ToLower()))
                        {
                            ClsAdditionalPaymentDataOrg[] EntAdditionalPaymentsOrgDeposit = new ClsAdditionalPaymentDataOrg[1];
                            EntAdditionalPaymentsOrgDeposit[0] = EntAdditionalPaymentsOrg[i];
                            // caluclateTax is given a zero base and a one-element array holding
                            // only this payment, so the result is computed for that payment alone.
                            string adpy_comuteAmount = Convert.ToString(caluclateTax(Convert.ToDecimal(0), 0, EntAdditionalPaymentsOrgDeposit));
                            foreach (ClsAdditionalPaymentData _adpy in EntAdditionalPayments)
                            {
                                // Matching is by name. The objects in EntAdditionalPayments are
                                // shared with _AllAdditionalPayment, because the assignment to a
                                // foreach variable's member only compiles for a reference type. So
                                // the new amount is seen through both lists.
                                if (_adpy.adpy_Name == EntAdditionalPaymentsOrgDeposit[0].adpy_Name) _adpy.adpy_comuteAmount = adpy_comuteAmount;
                            }
                        }
                    }
                }

                if (_AllAdditionalPayment != null)
                {
                    // Deposit-flagged payments are added to depositLines, so they are also multiplied by
                    // the instalment count.
                    if (_AllAdditionalPayment.Count() > 0)
                    {
                        for (int i = 0; i < _AllAdditionalPayment.Count(); i++)
                        {
                            if (_AllAdditionalPayment[i].isDepositePayment)
                            {
                                depositLines.Add(_AllAdditionalPayment[i]);
                            }
                        }
                    }
                }

                // The deposit line is dropped here because depositLines[0] already holds it. Without this
                // step it would be billed twice.
                EntAdditionalPayments = EntAdditionalPayments.Where(o => o.adpy_Name != "Contract Deposit Amount").ToArray();

                // The remaining recurring payments follow the deposit line and the deposit-flagged
                // payments in depositLines. All of them are scaled together in the next step.
                foreach (ClsAdditionalPaymentData items in EntAdditionalPayments)
                {
                    depositLines.Add(items);
                }

                // recalculate amount based on minimum installment deposit.!
                EntAdditionalPayments = depositLines.Select(_adpy => new ClsAdditionalPaymentData()
                {
                    adpy_Comments = _adpy.adpy_Comments,
                    adpy_comuteAmount = Convert.ToString(Convert.ToDecimal(_adpy.adpy_comuteAmount) * InstallmentNo),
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
                // This is the total the payments must add up to. A deposit line of 240 plus a
                // recurring payment of 10 scaled to 30 gives 270.
                decimal tobebilledAmount=EntAdditionalPayments.Select(o => Convert.ToDecimal(o.adpy_comuteAmount)).Sum();
                // Additionalpaymentamt holds only the deposit amount (240 in the example), not the
                // 270 total.
                Additionalpaymentamt = AdditionalPaymentAmount;
                // Without usetransaction, no transaction is opened here, and the save calls use
                // whatever tran already holds.
                if (usetransaction)
                    tran = NORROFEN.DataProvider.GetTransaction();
                try
                {

                    decimal runningTotal = 0m;
                    // EntPaymentOrg supplies the entered amounts, and EntPayment receives the
                    // adjusted ones. Both arrays are indexed together, so EntPayment must be at
                    // least as long.
                    for (int j = 0; j <= EntPaymentOrg.Length - 1; j++)
                    {
                        // When membershiptotal is 0 or less, every payment is left as it was.
                        if (Convert.ToDecimal(membershiptotal) > 0)
                        {
                            EntPayment[j].Bipy_AmountPaid = Convert.ToString(Convert.ToDecimal(EntPaymentOrg[j].Bipy_AmountPaid) - Convert.ToDecimal(EntPayment[j].Bipy_TotalAmountPaidInBill));
                            // The last payment takes the remainder so the payments add up to
                            // exactly tobebilledAmount. For example, with 270 to bill and a first
                            // payment of 150, the last becomes 120.
                            if (j == EntPaymentOrg.Length - 1)
                            {
                                EntPayment[j].Bipy_AmountPaid = Convert.ToString(Math.Round(Convert.ToDecimal(tobebilledAmount) - runningTotal, posdecimal));
                            }
                            else
                            {
                                // The running total adds the value before rounding, and the last
                                // payment's remainder is then rounded to posdecimal places.
                                runningTotal = runningTotal + Convert.ToDecimal(EntPayment[j].Bipy_AmountPaid);
                            }
                            EntPayment[j].Bipy_AmountPaid = Math.Round(Convert.ToDecimal(EntPayment[j].Bipy_AmountPaid), posdecimal).ToString();


                        }

                    }
                    // A missing group id is generated first, because SaveGroup needs one in both
                    // branches.
                    if (!string.IsNullOrEmpty(Groupid))
                    {
                        SaveGroup();
                    }
                    else
                    {

                        SetBillingGroupID();
                        SaveGroup();
                    }
                    // The bill id, additional payment ids and receipt id are kept in fields. The
                    // bill transaction, payments, balance updates and contract update below all
                    // read them, so this order must hold.
                    Ins_BillingId = SaveBill();
                    Ins_AdditionalPayments = SaveAdditionalPayment();

                    Ins_ReceiptId = SaveReceipt();

                    decimal receivable_amt = 0.0m;
                    // When the flag is set, the deposit is subtracted from the bill amount.
                    // Otherwise it is added, so for a bill of 100 and a deposit of 240,
                    // receivable_amt is 340.
                    if (removeAddAdditionalpaymentamt)
                        receivable_amt = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
                    else
                        receivable_amt = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);
                    // An empty Additionalpaymentamt counts as 0 instead of failing conversion.
                    receivable_amt = receivable_amt + Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));

                    BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", receivable_amt, "savepurchaserevbill", Tenantid, "", "billed", "");

                    /* Payment*/
                    SavePayment();
                    SaveReceiptAdditionalPayment();
                    SavePDCDetails();

                    // The prepaid credit is the deposit alone and is recorded as a cleared cash
                    // credit. It is linked to the first saved payment id, so SavePayment must run
                    // first.
                    Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), Convert.ToString(Convert.ToDecimal(AdditionalPaymentAmount)),
                        Convert.ToString(Ins_ReceiptId), Convert.ToString(Ins_PaymentId[0]), "cash", "cleared", "Credit", Convert.ToString(Ins_BillingId), Convert.ToString(Companyid), Convert.ToString(CurrentDateTime), null, MemberContractId);

                    // res is set before the balance and contract updates. If any of them throws,
                    // the catch rethrows, so the method never returns true after a failure.
                    res = true;

                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, Ins_BillingId);
                    Common.UpdateBillDetailsInBilling(tran, Ins_BillingId, BillAtId, BillForId);

                    Common.FunUpdateMemberStatus(Memberid, tran);
                    // If lastmonthdeposit is false, the contract is updated with the
                    // single-instalment amount. Otherwise only the contract id is written into
                    // billing.
                    if (!lastmonthdeposit)
                    {
                        UpdateContract(ContractAmount);
                    }
                    else
                    {
                        UpdateContractidinbilling();
                    }
                  
                    // The member's common balance is credited with the deposit amount, converted
                    // to double.
                    Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), "Credit", Convert.ToDouble(AdditionalPaymentAmount));
                    // A failed search index update is logged and does not stop the commit.
                    if (iselasticsearchenable)
                    {
                        if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                        {
                            Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                        }
                    }
                    // Without usetransaction, nothing is committed here.
                    if (usetransaction)
                    {
                        tran.Commit();
                    }
                }
                catch (Exception ex)
                {
                    if (usetransaction)
                    {
                        // Rollback is tried only when the connection still exists and is open.
                        // Otherwise the error is rethrown without a rollback.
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
                return res;
            }
            else
            {
                // One instalment or fewer leaves nothing to deposit, so nothing is saved.
                return false;
            }
            
        }

        /// <summary>
        /// Records payments for rows of dt_RecurringMem, one transaction per row. One row failing
        /// does not stop the others. Each row's outcome is written back into the table:
        /// BillCreated, plus Message on failure.
        /// </summary>
        public void MakePayment_FreezedContract()
        {
            string _ReceiptGroupNo = "";
            string strnumberrecgroup = "";
            string strgeneratednumberrecgroup = "";
            string strnumberrec = "";
            string strgeneratednumberrec = "";
            // The number variables are cleared at the start of each row, so a failed row cannot
            // pass its numbers on to the next one.
            for (int i = 0; i < dt_RecurringMem.Rows.Count; i++)
            {
                strnumberrecgroup = "";
                strgeneratednumberrecgroup = "";
                strnumberrec = "";
                strgeneratednumberrec = "";
                try
                {
                    // A new transaction is opened for each row, so each row is committed or rolled
                    // back on its own.
                    tran = NORROFEN.DataProvider.GetTransaction();
                    _ReceiptGroupNo = Guid.NewGuid().ToString();
                    // Both numbering calls leave their results in strNewNumber and strGeneratedNo.
                    // So each pair is copied out before the next call overwrites it. Both use the
                    // row's purchase date.
                    GenerateNumbering("receiptgroup", Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]));
                    strnumberrecgroup = strNewNumber;
                    strgeneratednumberrecgroup = strGeneratedNo;
                    GenerateNumbering("receipt", Convert.ToDateTime(dt_RecurringMem.Rows[i]["PurchaseDate"]));
                    strnumberrec = strNewNumber;
                    strgeneratednumberrec = strGeneratedNo;
                    long retValue = 0;
                    MySqlParameter[] p = new MySqlParameter[10];
                    p[0] = new MySqlParameter("@BillNo", dt_RecurringMem.Rows[i]["BillNo"].ToString());
                    p[1] = new MySqlParameter("@MemberId", dt_RecurringMem.Rows[i]["MemberId"].ToString());
                    p[2] = new MySqlParameter("@PaymentNo", strnumberrec);
                    p[3] = new MySqlParameter("@PaymentGeneratedNo", strgeneratednumberrec);
                    p[4] = new MySqlParameter("@ReceiptNo", strnumberrecgroup);
                    p[5] = new MySqlParameter("@ReceiptNoGenerated", strgeneratednumberrecgroup);
                    p[6] = new MySqlParameter("@AmountPaid", dt_RecurringMem.Rows[i]["Amount"].ToString());
                    p[7] = new MySqlParameter("@TokenNo", dt_RecurringMem.Rows[i]["TokenNo"].ToString());
                    p[8] = new MySqlParameter("@CreatedDate", dt_RecurringMem.Rows[i]["PurchaseDate"].ToString());
                    p[9] = new MySqlParameter("@TenantId", dt_RecurringMem.Rows[i]["TenantId"].ToString());
                    // The procedure's scalar result decides success. Only a value of 1 marks the
                    // row as billed.
                    retValue = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "proc_MakePaymentForFreezedContract", p));
                    dt_RecurringMem.Rows[i]["BillCreated"] = retValue==1?true:false;
                    dt_RecurringMem.Rows[i]["BillId"] = dt_RecurringMem.Rows[i]["BillNo"];
                    dt_RecurringMem.Rows[i]["UserId"] = Userid;
                    dt_RecurringMem.AcceptChanges();
                    // A one-row copy of the current row is built with the same column names.
                    // Columns not needed by the insert are then removed.
                    DataTable Dt = new DataTable();
                    DataTable dtTempBilling = new DataTable();
                    for (int dtcol = 0; dtcol < dt_RecurringMem.Columns.Count; dtcol++)
                    {
                        dtTempBilling.Columns.Add(dt_RecurringMem.Columns[dtcol].ColumnName);
                    }
                    dtTempBilling.ImportRow(dt_RecurringMem.Rows[i]);
                    DataView dv22 = new DataView(dtTempBilling);
                    Dt = dv22.ToTable();
                    // Each removed column must exist in dt_RecurringMem. If one is missing, the
                    // row falls into the catch and is marked as not billed.
                    Dt.Columns.Remove("PurchaseDate");
                    Dt.Columns.Remove("ActivationDate");
                    Dt.Columns.Remove("ExpiryDate");
                    Dt.Columns.Remove("TokenNo");
                    Dt.Columns.Remove("UserId");
                    Dt.Columns.Remove("CompanyId");
                    Dt.AcceptChanges();
                    // The insert runs before the commit, so the row is kept in the same
                    // transaction as the payment.
                    RecurringBillingMembers_Insert(Dt);

                    tran.Commit();

                }
                catch (Exception ex)
                {
                    // The failure is recorded on the row itself, so callers read results from
                    // dt_RecurringMem, not from a return value.
                    dt_RecurringMem.Rows[i]["BillCreated"] = false;
                    dt_RecurringMem.Rows[i]["Message"] =ex.Message ;
                    dt_RecurringMem.AcceptChanges();
                    tran.Rollback();
                    
                }
            }
         
        }

        #region Payment In Member Creation
        #region CheckMembershipAvailable
        /// <summary>
        /// Returns an empty string when every requested product is covered by a base membership.
        /// Otherwise it returns a message listing the products that are not covered. The check only
        /// runs when the tenant's sold_when_basemembership_available parameter is "yes". A missing
        /// parameter row or any other value returns "".
        /// </summary>
        public static string CheckBaseMemberShipAvailable(int Memberid, int tenantid, string productids)
        {
            DataTable dtParameter = get_gymParameter("sold_when_basemembership_available", false, Convert.ToString(tenantid));
            List<string> listProductNames = new List<string>();
            if (dtParameter.Rows.Count > 0)
            {
                if (Convert.ToString(dtParameter.Rows[0]["prm_value"]).ToLower() == "yes")
                {
                    DataTable dtMembership = new DataTable();
                    // A session value of "true" selects the centralized lookup. This needs an
                    // active HTTP context.
                    if (Convert.ToString(System.Web.HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
                    {
                        dtMembership = AldeRix.VelneVik.purchase.CheckBaseMemberShipAvailableCentralized(Memberid, productids);
                    }
                    else
                    {
                        dtMembership = AldeRix.VelneVik.purchase.CheckBaseMemberShipAvailable(Memberid, productids);
                    }
                    // productids is a comma-separated id list, for example "5,9".
                    string[] prodids = productids.Split(',');
                    foreach (string prodid in prodids)
                    {

                        DataView dv = new DataView(dtMembership);
                        // The id is put into the filter text as it is, so every product found for
                        // that id is checked.
                        dv.RowFilter = "Prod_ProductId = " + prodid;
                        if (dv.ToTable().Rows.Count > 0)
                        {
                            // The product name is added first as not covered. It is removed as
                            // soon as one of its rows shows coverage. A product with no rows is
                            // never added, so it passes.
                            listProductNames.Add(Convert.ToString(dv.ToTable().Rows[0]["Prod_Name"]));
                            foreach (DataRow drItem in dv.ToTable().Rows)
                            {
                                // A row with no member product info id means the member has no
                                // such product yet. It counts as covered only when its base
                                // product is in the same request.
                                if (string.IsNullOrEmpty(Convert.ToString(drItem["Mepi_MemberProductInfoId"])))
                                {
                                    // Both sides are wrapped in commas so ids match whole. ",5,9,"
                                    // contains ",9," but not ",19,".
                                    if (("," + productids + ",").Contains("," + Convert.ToString(drItem["BaseProductIdId"]) + ","))
                                    {
                                        listProductNames.Remove(Convert.ToString(drItem["Prod_Name"]));
                                        break;
                                    }
                                }
                                else
                                {
                                    // An existing member product covers the request if its status
                                    // is inactive, active, frozen or suspended.
                                    if ((Convert.ToInt32(drItem["mepi_Status"]) == ClsMemberProductStatus.IN_ACTIVE || Convert.ToInt32(drItem["mepi_Status"]) == ClsMemberProductStatus.ACTIVE || Convert.ToInt32(drItem["mepi_Status"]) == ClsMemberProductStatus.FREEZED) || Convert.ToInt32(drItem["mepi_Status"]) == ClsMemberProductStatus.SUSPENDED)
                                    {
                                        listProductNames.Remove(Convert.ToString(drItem["Prod_Name"]));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The message lists each uncovered product name, joined by commas.
            if (listProductNames.Count > 0)
            {
                return "Member dont have base membership for products : " + string.Join(",", listProductNames.ToArray<string>());
            }
            else
            { return ""; }
        }

        #endregion CheckMembershipAvailable
        /// <summary>
        /// Validates and saves a new membership with its bill, receipt, payments and related
        /// records. It uses the transaction in tran and neither opens nor commits it. Validation
        /// problems go into ErrorObject, and saving happens only if that list is empty. On an
        /// exception, the message is added to ErrorObject and the exception is rethrown.
        /// </summary>
        public bool CreateMembershipBill()
        {
            bool res = false;
            string membershiperrorobject = "";

            try
            {
                #region CheckBalance

                // Follow-up data is checked only when a balance is left unpaid. The "@$$@"
                // separators in its error text become commas.
                if (Balance > 0)
                {
                    membershiperrorobject = validateFollowupData();
                    if (membershiperrorobject != "")
                    {
                        membershiperrorobject = membershiperrorobject.Replace("@$$@", ",");
                        ErrorObject.Add(membershiperrorobject);
                        res = false;
                    }
                }
                #endregion

                // Each validator adds to ErrorObject. Nothing is saved until all of them have run.
                SetGlobalParameters();
                ValidateMembership();
                Process_OverlappingProducts_SetEntMessage();
                ValidateBilling();
                ValidateReceipt();
                // EntMemberships must hold at least one entry, because the member and tenant are
                // taken from the first one.
                string[] prodids = EntMemberships.Select(Ent => Ent.Mepi_ProductID).Distinct().ToArray();
                int memberid = Convert.ToInt32(EntMemberships[0].mepi_MemberId);
                int tenantid = Convert.ToInt32(EntMemberships[0].Mepi_tenantId);
                ValidateBaseMemberShipAvailable(memberid, tenantid, string.Join(",", prodids));
                SaveGroup();
                // The member's total tax is taken off BillingAmt before receivable_amt is computed
                // from it.
                BillingAmt = Convert.ToString(Convert.ToDecimal(BillingAmt) - getTotalTax(Memberid, tenantid ));
                if (ErrorObject.Count == 0)
                {
                    if (OrgMemb)
                    {
                        Ins_MemberProductInfoids = SaveMembership_Org();
                    }
                    else
                    {
                        Ins_MemberProductInfoids = SaveMembership();
                    }

                    Ins_BillingId = SaveBill();
                    Ins_AdditionalPayments = SaveAdditionalPayment();
                    SaveBillLink_Value();
                    Ins_ReceiptId = SaveReceipt();
                    // receivable_amt is computed here, before the payments are saved, and recorded
                    // in the bill transaction after the taxes are saved.
                    decimal receivable_amt = 0.0m;
                    if (removeAddAdditionalpaymentamt)
                        receivable_amt = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal) - Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal);
                    else
                        receivable_amt = Math.Round(Convert.ToDecimal(BillingAmt), posdecimal);
                    receivable_amt = receivable_amt + Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));

                    SavePayment();
                    SaveReceiptAdditionalPayment();
                    SavePDCDetails();

                    if (Balance > 0)
                    {
                        SaveComments();
                    }
                    Savetaxes();
                    
                    BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", receivable_amt, "savepurchaserevbill", Tenantid, "", "billed", "");

                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, Ins_BillingId);

                    Common.UpdateMemberBillingInfoAll(tran, Memberid, Ins_BillingId, Tenantid, BillAtId, BillForId, 0);

                    if (isagreementenabled)
                    {
                        // A billing agreement is written only when the first membership has a
                        // non-blank package id greater than zero.
                        if (Convert.ToString(EntMemberships[0].Mepi_packageId).Trim() != string.Empty)
                        {
                            int packageid = Convert.ToInt32(EntMemberships[0].Mepi_packageId);
                            int newagreement = Convert.ToInt32(EntMemberships[0].newagreement);
                            if (packageid > 0)
                            {
                                Common.FunUpdateBillingAgreement(tran, Ins_BillingId, packageid, Tenantid, Memberid, newagreement, Userid);
                            }
                        }
                    }

                    if (EntGroupMembersForContract != null)
                    {
                        int chk = 0;
                        // A duplicate group name gets the duplicate count plus one added to it.
                        // For example, "Team" with a count of 2 becomes "Team3".
                        chk = purchase.CheckDuplicateContractGroupName(Tenantid, EntGroupMembersForContract.GroupNameForContract);
                        if (chk > 0)
                        {
                            EntGroupMembersForContract.GroupNameForContract = EntGroupMembersForContract.GroupNameForContract + (chk + 1);
                        }

                       Common.UpdateGroupInfoContract(tran, Ins_BillingId, EntGroupMembersForContract.GroupNameForContract, EntGroupMembersForContract.GroupGuidForContract,
                           EntGroupMembersForContract.MemberIDsForContract, EntGroupMembersForContract.ContractID, Memberid, Userid, 
                           EntGroupMembersForContract.JSON, Tenantid ,MemberContractId);
                    }

                    if (EntContractData != null)
                    {
                        // The contract data is linked only when a contract group guid is set.
                        if (EntContractData.contractgroupguid != "")
                        {
                            Common.UpdateContractDatainContractGroup_Member(tran, Ins_BillingId, EntContractData.contractgroupguid, Memberid, MemberContractId);
                        }
                    }
                    Common.FunUpdateMemberStatus(Memberid, tran);

                    if (iselasticsearchenable)
                    {
                        if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                        {
                            Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                        }
                    }

                    savekeyfobs(Memberid, ac_CardNo, Tenantid, Userid,createdByName,CurrentDateTime, tran);
                    // Comments are saved here again only when a balance is left and follow-up
                    // validation gave no error.
                    if (Balance > 0)
                    {
                        if (membershiperrorobject == "")
                        {
                            SaveComments();
                        }
                    }
                    res = true;
                }

            }
            catch (Exception ex)
            {
                // res is set, but the rethrow means callers never receive it. Callers see the
                // exception instead.
                res = false;
                ErrorObject.Add(ex.Message);
                throw ex;
            }
            return res;

        }
        #endregion Payment In Member Creation
        #region POS
        /// <summary>
        /// Bills a point-of-sale purchase: it saves the bill, receipt, payments and taxes, then the
        /// outward stock. It uses the transaction already in tran. It returns true only when stock
        /// saving reports no error. On an exception, the message is added to ErrorObject and the
        /// exception is rethrown.
        /// </summary>
        public bool CreatePOSBill()
        {
            bool res = false;
            try
            {
                SetGlobalParameters();
                
                // A purchase dated before the enquiry adds an error. That blocks saving through
                // the ErrorObject check below.
                if (DateTime.Compare(Enquirydate, Convert.ToDateTime(Purchasedate)) > 0)
                {
                    ErrorObject.Add("Purchase date cannot be earlier than Enquiry date " + Enquirydate.ToString("dd-MMM-yyyy"));
                    res = true;
                }
                ValidateBilling();
                ValidateReceipt();



                if (ErrorObject.Count == 0)
                {


                    Ins_BillingId = SaveBill();
                    Ins_AdditionalPayments = SaveAdditionalPayment();
                    Ins_ReceiptId = SaveReceipt();

                    decimal receivable_amt = 0.0m;
                    // Unlike the contract and membership paths, receivable_amt here is only the
                    // rounded additional payment amount. BillingAmt is not added, and an empty
                    // value counts as 0.
                    receivable_amt = Convert.ToDecimal(string.IsNullOrEmpty(Additionalpaymentamt) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(Additionalpaymentamt), posdecimal)));

                    BillingBLL.InsertUpdateBillTransaction(tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", receivable_amt, "savepurchaserevbill", Tenantid, "", "billed", "");

                    SavePayment();
                    SaveReceiptAdditionalPayment();
                    SavePDCDetails();
                    Savetaxes();

                    if (Balance > 0)
                    {
                        SaveComments();
                    }

                    Common.UpdateMemberBillingInfoAll(tran, Memberid, Ins_BillingId, Tenantid, BillAtId, BillForId, 0);

                    Common.FunUpdateMemberStatus(Memberid, tran);
                    if (iselasticsearchenable)
                    {
                        if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                        {
                            Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                        }
                    }
                    
                    savekeyfobs(Memberid, ac_CardNo, Tenantid, Userid,createdByName,CurrentDateTime, tran);
                    string strErr = "";
                    // Stock saving reports problems through strErr, not by throwing. Any text left
                    // in strErr makes the result false.
                    SaveOutwardStock(ref strErr);
                    if(string.IsNullOrEmpty(strErr))
                    {
                        res = true;
                    }
                    else
                    {
                        res = false;
                    }
                }
            }
            catch (Exception ex)
            {
                res = false;
                ErrorObject.Add(ex.Message);
                throw ex;
            }
            return res;
        }
        #endregion POS

        #region Log
        /// <summary>
        /// Appends a line to a fixed log file. All errors are swallowed, so a failed write never
        /// interrupts the caller.
        /// </summary>
        private void LogTime(string mesgs)
        {
            try
            {
                System.IO.File.AppendAllText(@"E:\EvtaRio - Don't Delete\Logtimefile.txt", mesgs + Environment.NewLine);
            }
            catch (Exception)
            { }
        }
        #endregion Log
    }


}
