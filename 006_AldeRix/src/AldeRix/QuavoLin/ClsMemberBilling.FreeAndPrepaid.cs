/*
 * Records member purchases inside a MySQL transaction supplied by the caller, using instance
 * fields of the partial class as shared state. FreeMembership runs the whole purchase chain for a
 * zero-amount membership: membership rows, bill, additional payment, bill link, receipt, payment,
 * PDC details and taxes. It then updates the bill transaction, agreement, contract group, member
 * status and revenue recognition, and returns a JSON result. Debit_Prepaid and _Debit_Prepaid
 * check a member's prepaid or contract wallet balance against the wallet payment lines, and write
 * one debit per payment row. The recurring helpers insert contract billing records through stored
 * procedures, each feeding its new id into the next.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System.Web.Services;
using System.Data.SqlClient;
using Ionic.Zlib;
using Newtonsoft.Json;
using System.Net.Mail;
using AldeRix.VelneVik;
using AldeRix.CylaRio;
using AldeRix.NORROFEN;
using QuavoLin;
namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {

        /// <summary>
        /// Builds a free membership purchase from dtproductdetails and writes it in tran. It fills
        /// the instance fields that the Save* helpers read, so those fields must be set before any
        /// save step runs. It returns JSON: success true with BillID and receiptid, or success
        /// false with the exception message.
        /// </summary>
        public string FreeMembership(DataTable dtproductdetails, MySqlTransaction tran, string TenantID, string MemberID, string UserID, string MemberName, int PosDecimal, string BillForID)
        {
            // Stored on the instance because every Save* helper and Common call below reads
            // this.tran, not a parameter.
            this.tran = tran;
            try
            {
                // Runs first so that the per-call values assigned below overwrite anything it
                // loads into the same fields.
                SetGlobalParameters();

                // Convert.ToInt16 throws on non-numeric text or values outside the Int16 range;
                // the catch block turns that into a success=false JSON result.
                Tenantid = Convert.ToInt16(TenantID);

                // The bill is raised at the same tenant it belongs to; BillForID can name a
                // different one.
                BillAtId = Convert.ToInt16(TenantID);
                BillForId = Convert.ToInt16(BillForID);

                Memberid = Convert.ToInt32(MemberID);

                // Purchase time is taken in the tenant's time zone, looked up by the same tenant
                // id; Purchasedate below repeats the lookup.
                CurrentDateTime = PRITANIX.Common.GetCurrentTimeByTimeZone(PRITANIX.Common.GetTenantTimeZone(Convert.ToInt16(TenantID))).DateTime;

                Userid = Convert.ToInt32(UserID);
                // These fields are reset on every call so that values left from an earlier use of
                // the same instance do not reach the save steps.
                hidcompulsoryfield = "";

                BillOwner = "";
                productselected = "";
                Balance = 0;
                ReceiptAmtPaid = "0";
                BillingAmt = "0";

                Additionalpaymentamt = "0";

                membershiptotal = "0";


                Emailid = "";
                Memberpurchase_sessionownerrequired = "false";
                // A discount of 100 is set together with zero billing, receipt and membership
                // totals, matching the receipt comment below.
                Userdiscount = 100;
                ReceiptComments = "Free Membership Provided";

                Billingname = MemberName;
                Purchasedate = PRITANIX.Common.GetCurrentTimeByTimeZone(PRITANIX.Common.GetTenantTimeZone(Convert.ToInt16(TenantID))).DateTime;
                ExternalBillno = "";
                ExternalReceiptno = "";
                BillType = "";
                // Reads the first row only; an empty table throws here and the call returns
                // success=false.
                TenantPrefix = Convert.ToString(dtproductdetails.Rows[0]["TenantPrefix"]);


                posdecimal = PosDecimal;
                Additionalpaymentamt = null;
                offerbilltype = 0;

                // SetMemberShipData_JanOffer fills EntMemberships from the product rows, and the
                // agreement check further down reads EntMemberships[0], so this order matters.
                SetMemberEnquiryDate();

                SetMemberShipData_JanOffer(dtproductdetails);

                // The save order follows id dependencies: the membership ids come first, then the
                // bill id. The additional payments, bill link, receipt and payment all hang off
                // Ins_BillingId.
                Ins_MemberProductInfoids = SaveMembership();



                Ins_BillingId = SaveBill();
                Ins_AdditionalPayments = SaveAdditionalPayment();
                SaveBillLink_Value();
                Ins_ReceiptId = SaveReceipt();
                // Passed as the next-status value to the bill transaction update below and never
                // changed in this method.
                decimal BillingNextStatus = 0;

                // SavePayment reads EntPayment, so the single payment entry built by
                // SetBillingPayment must be assigned before that call.
                EntPayment = new ClsPaymentData[1] { SetBillingPayment() };

                SavePayment();

                SaveReceiptAdditionalPayment();

                SavePDCDetails();
                Savetaxes();



                // Runs only after every insert has produced its id, because it needs both
                // Ins_BillingId and Ins_ReceiptId.
                BillingBLL.InsertUpdateBillTransaction(this.tran, Ins_BillingId, Ins_ReceiptId, Ins_BillingId, "", BillingNextStatus, "savepurchaserevbill", Tenantid, "", "billed", "");
                Common.UpdateMemberBillingInfoAll(this.tran, Memberid, Ins_BillingId, Tenantid, BillAtId, BillForId, offerbilltype);
                // The agreement is linked only when agreements are enabled and the first
                // membership carries a non-blank package id greater than 0. A null package id
                // converts to an empty string and is skipped.
                if (isagreementenabled)
                {
                    if (Convert.ToString(EntMemberships[0].Mepi_packageId).Trim() != string.Empty)
                    {
                        int packageid = Convert.ToInt32(EntMemberships[0].Mepi_packageId);
                        int newagreement = Convert.ToInt32(EntMemberships[0].newagreement);
                        if (packageid > 0)
                        {
                            Common.FunUpdateBillingAgreement(this.tran, Ins_BillingId, packageid, Tenantid, Memberid, newagreement, Userid);
                        }
                    }
                }
                #region "Contract for group"


                if (EntGroupMembersForContract != null)
                {
                    // When the contract group name is already in use, the duplicate count plus one
                    // is appended. For example, if 2 groups are named Gold, this group becomes
                    // Gold3.
                    int sameNameCount = 0;
                    sameNameCount = purchase.CheckDuplicateContractGroupName(Tenantid, EntGroupMembersForContract.GroupNameForContract);

                    if (sameNameCount > 0)
                    {
                        EntGroupMembersForContract.GroupNameForContract = EntGroupMembersForContract.GroupNameForContract + (sameNameCount + 1);
                    }


                    Common.UpdateGroupInfoContract(this.tran, Ins_BillingId, EntGroupMembersForContract.GroupNameForContract, EntGroupMembersForContract.GroupGuidForContract, EntGroupMembersForContract.MemberIDsForContract, EntGroupMembersForContract.ContractID, Memberid, Userid, EntGroupMembersForContract.JSON, Tenantid, MemberContractId);
                }



                #endregion

                if (EntContractData != null)
                {
                    // Only a contract that belongs to a contract group is tied to this bill and
                    // member.
                    if (EntContractData.contractgroupguid != "")
                    {
                        Common.UpdateContractDatainContractGroup_Member(this.tran, Ins_BillingId, EntContractData.contractgroupguid, Memberid, MemberContractId);
                    }
                }
                // After billing, the member status is refreshed. Revenue recognition rows are then
                // written for day-based membership products and for POS products on the same bill.
                Common.FunUpdateMemberStatus(Memberid, this.tran);
                PRITANIX.RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct(Ins_BillingId, 0, tran, Convert.ToInt32(UserID));
                PRITANIX.RevenueRecognition.Insert_PosRecognition_Product(Ins_BillingId, tran, Convert.ToInt32(UserID));



                return JsonConvert.SerializeObject(new { success = true, infor = new { BillID = Ins_BillingId, receiptid = Ins_ReceiptId } });
            }
            catch (Exception ex1)
            {
                // Any exception becomes a JSON failure with its message. The method never rolls
                // back tran, so committing or rolling back stays with the caller.
                return JsonConvert.SerializeObject(new { success = false, infor = ex1.Message });
            }
        }
        /// <summary>
        /// Marks loyalty redemptions as used by the given receipt. Nothing is done for a null or
        /// empty list.
        /// </summary>
        public void FunUpdateRedemption(MySqlTransaction ObjPriTran, string StrPriReceiptID, string LoyaltyTransactionIDs)
        {
            try
            {
                if (!string.IsNullOrEmpty(LoyaltyTransactionIDs))
                {
                    // RemoveEmptyEntries drops blank items, so "12,,15," becomes "12,15" before it
                    // is passed on.
                    string[] strLoyaltyTransIDs = LoyaltyTransactionIDs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    if (strLoyaltyTransIDs.Length > 0)
                    {
                        LoyaltyProgram.FunUpdateRedemtionDetails(ObjPriTran, string.Join(",", strLoyaltyTransIDs), StrPriReceiptID);
                    }
                }
            }
            catch (Exception OBJ)
            {
                throw OBJ;
            }
        }

        /// <summary>
        /// Reads active gym_Parameters rows of one class for a tenant, with line feeds, carriage
        /// returns and tabs removed from the value and text, ordered by value. It uses its own
        /// connection rather than a transaction.
        /// </summary>
        public static DataTable get_gymParameter(string parametre, bool blnBlank, string TENANTID = "")
        {
            string sql = "";

            string strTenantid = "";
            if (!string.IsNullOrEmpty(TENANTID.Trim()))
            {
                strTenantid = TENANTID;
            }
            else
            {

                strTenantid = TENANTID;
            }



            // With blnBlank, a placeholder row (id 0, value '0', text 'Select') is unioned in and
            // sorted with the real rows by PRM_value. UNION also removes exact duplicate rows.
            if (blnBlank)
            {
                sql = "SELECT PRM_Id, ltrim(rtrim(REPLACE(REPLACE(REPLACE(PRM_Value, CHAR(10), ''), CHAR(13), ''), CHAR(9), ''))) as 'PRM_value',REPLACE(REPLACE(REPLACE(PRM_TEXT, CHAR(10), ''), CHAR(13), ''), CHAR(9), '') as 'PRM_TEXT' ,prm_Ed1,prm_Ed2,prm_Ed3,prm_Ed4,prm_Status FROM gym_Parameters where LTrim(RTrim(PRM_Class)) = @prmclass and PRM_TenantID = @tenantid and prm_status = 'Active'  union select 0 , '0', 'Select','','','','','' order by PRM_value Asc";
            }
            else
            {
                sql = "SELECT PRM_Id, ltrim(rtrim(REPLACE(REPLACE(REPLACE(PRM_Value, CHAR(10), ''), CHAR(13), ''), CHAR(9), ''))) as 'PRM_value',REPLACE(REPLACE(REPLACE(PRM_TEXT, CHAR(10), ''), CHAR(13), ''), CHAR(9), '') as 'PRM_TEXT',prm_Ed1,prm_Ed2,prm_Ed3,prm_Ed4,prm_Status FROM gym_Parameters where LTrim(RTrim(PRM_Class)) = @prmclass and PRM_TenantID = @tenantid and prm_status = 'Active' order by PRM_value Asc";

            }

            // The class name is trimmed before binding, to match the LTrim/RTrim applied to
            // PRM_Class in the query.
            DataSet ds = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), CommandType.Text, sql,
                new MySqlParameter("@prmclass", parametre.Trim()),
                new MySqlParameter("@tenantid", strTenantid));
            return ds.Tables[0];
        }

        /// <summary>
        /// Debits a member's prepaid balance for one payment row (dtrow) of a bill; the return
        /// value is objreturnVal, which is null. Nothing happens when prepaid is disabled or when
        /// this is a prepaid deposit.
        /// </summary>
        public object Debit_Prepaid(MySqlTransaction tran, string paymentid, string recieptid, DataRow dtrow, string[] Payment_Data, string[] Payment_Header, string MemberID, string BillingId, string companyid, string createddate, bool islastcounter)
        {
            object objreturnVal = null;
            if (IsPrepaidEnable)
            {
                double temtotalrefund = 0;
                string examt = null;
                bool isProductMemberShip = false;
                decimal finalopbal;
                decimal delksum;
                string PropertyID;
                DataTable dtTemp = new DataTable();
                // The current balance comes from the first row of Gym_MemberCommon_Get_Data; an
                // empty or null Balance is treated as 0.
                string TotalPrepaid = System.Convert.ToString(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "Gym_MemberCommon_Get_Data", new object[] { MemberID, Tenantid }).Tables[0].Rows[0]["Balance"]);
                decimal memberpreomoney = System.Convert.ToDecimal(string.IsNullOrEmpty(TotalPrepaid) ? "0" : TotalPrepaid);
                if (!IsPrepaidDepostAmount)
                {
                    string strAdditionalsNames = System.String.Empty;
                    string strProductNames = System.String.Empty;
                    string strProductAdditionalsNames = System.String.Empty;

                    // Collects the lowercased product names, looking up each field's position in
                    // the header array and splitting every row on "#@@#". For example, rows for
                    // Gold and Silver give "gold,silver". The names become the description of the
                    // prepaid transaction.
                    if (Membership_Data != null)
                    {
                        if (Membership_Data.Length > 0)
                        {
                            for (int i = 0; i <= Membership_Data.Length - 1; i++)
                            {
                                if (strAdditionalsNames.Length > 0)
                                {
                                    strAdditionalsNames = strAdditionalsNames + "," + System.Convert.ToString(Membership_Data[i].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf<string>(Membership_Header, "membership_productname")].Trim()).ToLower();
                                }
                                else
                                {
                                    strAdditionalsNames = System.Convert.ToString(Membership_Data[i].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf<string>(Membership_Header, "membership_productname")].Trim()).ToLower();
                                }
                            }
                        }
                    }
                    if (AdditionalPayment_Data != null)
                    {
                        if (AdditionalPayment_Data.Length > 0)
                        {
                            for (int i = 0; i <= AdditionalPayment_Data.Length - 1; i++)
                            {
                                if (strProductNames.Length > 0)
                                {
                                    strProductNames = strProductNames + "," + System.Convert.ToString(AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf<string>(AdditionalPayment_Header, "adpy_name")].Trim()).ToLower();
                                }
                                else
                                {
                                    strProductNames = System.Convert.ToString(AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf<string>(AdditionalPayment_Header, "adpy_name")].Trim()).ToLower();
                                }
                            }
                        }
                    }
                    if (strAdditionalsNames.Length > 0)
                    {
                        strProductAdditionalsNames = strAdditionalsNames + strProductNames;
                    }
                    else
                    {
                        strProductAdditionalsNames = strProductNames;
                    }


                    // Adds up every prepaid line across all of Payment_Data, not just dtrow. For
                    // example, prepaid lines of 300 and 200 give 500, which the balance must cover
                    // as a whole.
                    for (int j = 0; j <= Payment_Data.Length - 1; j++)
                    {
                        string Bipy_PaymentType = System.Convert.ToString(Payment_Data[j].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf<string>(Payment_Header, "paymenttype")]).Trim().ToLower();
                        double Bipy_AmtPaid = 0;
                        if (Bipy_PaymentType == "prepaid")
                        {
                            Bipy_AmtPaid = System.Convert.ToDouble(Payment_Data[j].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf<string>(Payment_Header, "amountpaid")].Trim());
                            temtotalrefund += Bipy_AmtPaid;
                            isProductMemberShip = true;
                        }
                    }
                    if (isProductMemberShip)
                    {
                        if (IsPrepaidEnable)
                        {
                            // The balance must cover the full prepaid total and the total must be
                            // above 0; otherwise the whole call fails with a low-balance
                            // exception.
                            if ((System.Convert.ToDouble(memberpreomoney) >= temtotalrefund) && (temtotalrefund > 0))
                            {
                                // Only the current dtrow is recorded, so each call writes one
                                // debit transaction for its own row's amount.
                                if (System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "prepaid")
                                {

                                    examt = System.Convert.ToString(dtrow["Bipy_AmountPaid"]).Trim();
                                    Save_Prepaid_Amount_Deposit_Transaction(tran, System.Convert.ToString(Tenantid),
                                                                            MemberID,
                                                                            examt,
                                                                            recieptid, paymentid, "", "", "debit",
                                                                            BillingId,
                                                                            companyid, createddate, strProductAdditionalsNames, 0);
                                    // debitcounter is an instance field, so it keeps counting
                                    // across calls on the same object.
                                    debitcounter += 1;
                                }
                            }
                            else
                            {
                                throw new System.Exception("Your prepaid balance is low.");
                            }
                        }
                        else
                        {
                            throw new System.Exception("prepaid not configured for this center.");
                        }

                    }

                    // The stored balance is reduced by the full prepaid total only when
                    // islastcounter is true. The per-row debits above are written on every call,
                    // but the balance changes once if only the final call passes true.
                    if (islastcounter && (isProductMemberShip == true))
                    {
                        if (IsPrepaidEnable)
                        {
                            Update_gym_membercommon_balance(tran, System.Convert.ToString(Tenantid),
                                                                       MemberID, "debit", temtotalrefund);
                            debitcounter += 1;
                        }
                        else
                        {
                            throw new System.Exception("prepaid not configured for this center.");
                        }

                    }

                }

            }
            return objreturnVal;
        }

        /// <summary>
        /// Variant of the prepaid debit that reads its payment lines from EntPayment rather than
        /// Payment_Data. It accepts both "digital wallet" and "prepaid" types, and it can draw on a
        /// contract wallet.
        /// </summary>
        public void _Debit_Prepaid(MySqlTransaction tran, string paymentid, string recieptid, DataRow dtrow, string[] Payment_Data, string[] Payment_Header, string MemberID, string BillingId, string companyid, string createddate, bool islastcounter)
        {
            if (IsPrepaidEnable)
            {
                double temtotalrefund = 0;
                string examt = null;
                bool isProductMemberShip = false;
                decimal finalopbal;
                decimal delksum;
                string PropertyID;
                DataTable dtTemp = new DataTable();
                string TotalPrepaid = "";
                decimal memberpreomoney = 0;
                // With a contract wallet, the available amount is Contractwalletbalance for
                // MemberContractId; otherwise it is the member's common balance. In both cases an
                // empty value counts as 0.
                if (usecontractdigtalwallet)
                {
                    TotalPrepaid = System.Convert.ToString(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "Proc_GetContractDeposit", new object[] { MemberID, MemberContractId }).Tables[0].Rows[0]["Contractwalletbalance"]);
                    memberpreomoney = System.Convert.ToDecimal(string.IsNullOrEmpty(TotalPrepaid) ? "0" : TotalPrepaid);
                }
                else
                {
                    TotalPrepaid = System.Convert.ToString(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "Gym_MemberCommon_Get_Data", new object[] { MemberID, Tenantid }).Tables[0].Rows[0]["Balance"]);
                    memberpreomoney = System.Convert.ToDecimal(string.IsNullOrEmpty(TotalPrepaid) ? "0" : TotalPrepaid);
                }              
              
                string strAdditionalsNames = System.String.Empty;
                string strProductNames = System.String.Empty;
                string strProductAdditionalsNames = System.String.Empty;
               
                        // The transaction description is the selected product text, replaced by
                        // "Advance contract payment" whenever a contract id is set.
                        strProductAdditionalsNames = "";
                        strAdditionalsNames = "";
                        strProductNames = productselected;
                        if (MemberContractId > 0)
                            strProductNames = "Advance contract payment";
               

                // Totals every wallet-type payment line in EntPayment. The comparison is
                // case-insensitive after trimming.
                for (int j = 0; j <= EntPayment.Length - 1; j++)
                {
                    string Bipy_PaymentType = System.Convert.ToString(EntPayment[j].Bipy_PaymentType).Trim().ToLower();
                    double Bipy_AmtPaid = 0;
                    if ((Bipy_PaymentType.ToLower() == "digital wallet") || (Bipy_PaymentType.ToLower() == "prepaid"))
                    {
                        Bipy_AmtPaid = System.Convert.ToDouble(EntPayment[j].Bipy_AmountPaid);
                        temtotalrefund += Bipy_AmtPaid;
                        isProductMemberShip = true;
                    }
                }
                if (isProductMemberShip)
                {
                    // Outside the contract wallet, the user must hold the
                    // advance-payment-from-wallet right before any balance check. Without it the
                    // call throws.
                    if (!usecontractdigtalwallet)
                    {
                        if (!global::QuavoLin.ClsHelper.HasAccessToGiveAdvancePaymentFromDigitalWallet(System.Convert.ToString(Userid), System.Convert.ToString(Companyid), System.Convert.ToString(Tenantid)))
                            throw new Exception("You don't have rights to give advance payment from digital wallet.");

                        if (IsPrepaidEnable)
                        {
                            // The same all-or-nothing rule applies: the wallet must cover the
                            // total of all wallet lines, and that total must be positive.
                            if ((System.Convert.ToDouble(memberpreomoney) >= temtotalrefund) && (temtotalrefund > 0))
                            {
                                if ((System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "digital wallet" || System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "prepaid"))
                                {

                                    examt = System.Convert.ToString(dtrow["Bipy_AmountPaid"]).Trim();
                                    Save_Prepaid_Amount_Deposit_Transaction(tran, System.Convert.ToString(Tenantid),
                                                                            MemberID,
                                                                            examt,
                                                                            recieptid, paymentid, System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim(), "cleared", "debit",
                                                                            BillingId,
                                                                            companyid, createddate, strProductNames, 0);
                                }
                            }
                            else
                            {
                                throw new Exception("Your prepaid balance is low.");
                            }
                        }
                        else
                        {
                            throw new System.Exception("prepaid not configured for this center.");
                        }
                    }
                    else
                    {

                        // In the contract wallet path there is no permission check. The balance
                        // tested is the contract wallet balance read above.
                        if ((System.Convert.ToDouble(memberpreomoney) >= temtotalrefund) && (temtotalrefund > 0))
                        {
                            if ((System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "digital wallet" || System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "prepaid"))
                            {

                                examt = System.Convert.ToString(dtrow["Bipy_AmountPaid"]).Trim();
                                // Passing MemberContractId ties the debit row to the contract
                                // wallet instead of the member's general balance.
                                if (usecontractdigtalwallet)
                                {
                                    Save_Prepaid_Amount_Deposit_Transaction(tran, System.Convert.ToString(Tenantid),
                                                                            MemberID,
                                                                            examt,
                                                                            recieptid, paymentid, System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim(), "cleared", "debit",
                                                                            BillingId,
                                                                            companyid, createddate, strProductNames, MemberContractId);
                                }
                                else
                                {

                                    Save_Prepaid_Amount_Deposit_Transaction(tran, System.Convert.ToString(Tenantid),
                                                                          MemberID,
                                                                          examt,
                                                                          recieptid, paymentid, System.Convert.ToString(dtrow["Bipy_PaymentType"]).Trim(), "cleared", "debit",
                                                                          BillingId,
                                                                          companyid, createddate, strProductNames, 0);
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("Your prepaid balance is low.");
                        }

                    }

                }

                // As in Debit_Prepaid, the aggregated total is deducted through the balance update
                // only on the call flagged as last.
                if (islastcounter && (isProductMemberShip == true))
                {
                    if (IsPrepaidEnable)
                    {
                        Update_gym_membercommon_balance(tran, System.Convert.ToString(Tenantid),
                                                                   MemberID, "debit", temtotalrefund);

                    }
                    else
                    {
                        throw new System.Exception("prepaid not configured for this center.");
                    }

                }

            }


        }

        /// <summary>
        /// Wraps the member balance update. It binds member id, tenant, transaction type and
        /// amount, and returns the integer result from MemberCommonDAL.
        /// </summary>
        public int Update_gym_membercommonbalance(MySqlTransaction tran, string tenantid, string memberid, string trantype, double amount)
        {
            int retval = 0;
            try
            {
                MySqlParameter[] pram = new MySqlParameter[4];
                pram[0] = new MySqlParameter("@meco_commonid", memberid);
                pram[1] = new MySqlParameter("@tenantid", tenantid);
                pram[2] = new MySqlParameter("@tran_type", trantype);
                pram[3] = new MySqlParameter("@amount", amount);
                retval = MemberCommonDAL.Update_gym_membercommon_balance(tran, pram);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retval;
        }

        /// <summary>
        /// Returns an empty payment-row schema with no rows. Columns.Add(name) creates string-typed
        /// columns, so callers store every value as text.
        /// </summary>
        private DataTable GetPaymentTable()
        {
            DataTable objDT = new DataTable();
            objDT.Columns.Add("Bipy_tenantId");
            objDT.Columns.Add("Bipy_BillNo");
            objDT.Columns.Add("Bipy_AmountPaid");
            objDT.Columns.Add("Bipy_PaymentType");
            objDT.Columns.Add("Bipy_bankName");
            objDT.Columns.Add("Bipy_branchName");
            objDT.Columns.Add("Bipy_CreditCardType");
            objDT.Columns.Add("Bipy_CreaditCardNo");
            objDT.Columns.Add("Bipy_AuthenticNo");
            objDT.Columns.Add("Bipy_issueBank");
            objDT.Columns.Add("Bipy_Createdby");
            objDT.Columns.Add("Bipy_CreatedDate");
            objDT.Columns.Add("Bipy_ChequeDate");
            objDT.Columns.Add("Bipy_ChequeNo");
            objDT.Columns.Add("Bipy_ChequeStatus");
            objDT.Columns.Add("Bipy_BillComments");
            objDT.Columns.Add("Bipy_col1");
            objDT.Columns.Add("Bipy_col2");
            objDT.Columns.Add("Bipy_col3");
            objDT.Columns.Add("Bipy_col4");
            objDT.Columns.Add("Bipy_col5");
            objDT.Columns.Add("Bipy_col6");
            objDT.Columns.Add("Bipy_col7");
            objDT.Columns.Add("Bipy_col8");
            objDT.Columns.Add("Bipy_col9");
            objDT.Columns.Add("Bipy_col10");
            objDT.Columns.Add("Bipy_col11");
            objDT.Columns.Add("Bipy_col12");
            objDT.Columns.Add("Bipy_col13");
            objDT.Columns.Add("Bipy_col14");
            objDT.Columns.Add("Bipy_col15");
            objDT.Columns.Add("Bipy_col16");
            objDT.Columns.Add("Bipy_col17");
            objDT.Columns.Add("Bipy_col18");
            objDT.Columns.Add("Bipy_col19");
            objDT.Columns.Add("Bipy_col20");
            objDT.Columns.Add("Bipy_col21");
            objDT.Columns.Add("Bipy_col22");
            objDT.Columns.Add("Bipy_col23");
            objDT.Columns.Add("Bipy_col24");
            objDT.Columns.Add("Bipy_col25");

            objDT.Columns.Add("Bipy_PaymentTerminal");
            objDT.Columns.Add("bipy_billed_at_center");
            objDT.Columns.Add("bipy_receiptdate");
            return objDT;
        }

        /// <summary>
        /// Returns the half-month window containing strdate as "start~~end" in dd-MMM-yyyy form.
        /// Days 1 to 15 map to 01–15. Later days map to 16 up to the month's last day; for example,
        /// day 20 of a 30-day month gives 16-MMM-yyyy~~30-MMM-yyyy. Both parsing and the month name
        /// follow the current culture.
        /// </summary>
        public static string getDateRange_forbillclosing(string strdate)
        {
            string strDate1 = "";
            string strDate2 = "";
            DateTime dt = Convert.ToDateTime(strdate);
            if (dt.Day <= 15)
            {

                strDate1 = "01" + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));
                strDate2 = "15" + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));

            }
            else
            {
                strDate1 = "16" + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));
                strDate2 = Convert.ToString(DateTime.DaysInMonth(dt.Year, dt.Month)) + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));
            }
            return strDate1 + "~~" + strDate2;
        }

        #region For Recurring_Billing
        /// <summary>
        /// Inserts the contract's membership record for one period and returns the procedure's
        /// first result table. The recurring chain runs membership, bill, link (membership id with
        /// bill id), receipt, payment, then receipt link. Each step needs ids from the earlier
        /// ones.
        /// </summary>
        private DataTable SaveMembership_Recurring(string strGUID, DateTime ActivationDate, DateTime ExpiryDate)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] pram = new MySqlParameter[11];
            pram[0] = new MySqlParameter("@Mepi_Status", 1);
            // An advance payment for a contract inserts the membership with status 0 instead of 1.
            if (isadvancepaymentforcontract)
            {
                pram[0] = new MySqlParameter { ParameterName = "@Mepi_Status", Value = 0 };
            }


            pram[1] = new MySqlParameter("@Mepi_ActivationDate", ActivationDate);
            pram[2] = new MySqlParameter("@Mepi_ExpiryDate", ExpiryDate);
            pram[3] = new MySqlParameter("@Mepi_GroupPaymentId", Groupid);

            pram[4] = new MySqlParameter("@Mepi_GUID", strGUID);
            // The purchase date is sent as dd-MMM-yyyy text here, while CreatedDate is sent as a
            // DateTime.
            pram[5] = new MySqlParameter("@Mepi_Column7", Purchasedate.ToString("dd-MMM-yyyy"));
            pram[6] = new MySqlParameter("@Mepi_tenantId", Tenantid);
            pram[7] = new MySqlParameter("@ContractId", MemberContractId);
            pram[8] = new MySqlParameter("@MemberId", Memberid);
            pram[9] = new MySqlParameter("@CreatedDate", AldeRix.QuavoLin.Common.ToDateTime(CurrentDateTime));
            pram[10] = new MySqlParameter("@comment", membershipcomment);
            dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "Proc_MemberProductInfo_Insert_ForContract", pram).Tables[0];

            return dt;
        }
        /// <summary>
        /// Inserts a Billed bill for the contract and returns the id from ExecuteScalar.
        /// strNewNumber and strGeneratedNo must already be set, because the receipt and payment
        /// inserts reuse the same two numbers.
        /// </summary>
        private long SaveBill_Recurring()
        {
            long Ins_BillingId = 0;


            MySqlParameter[] pram = new MySqlParameter[10];
            pram[0] = new MySqlParameter("@Bill_Status", "Billed");
            pram[1] = new MySqlParameter("@Bill_GroupId", Groupid);
            pram[2] = new MySqlParameter("@tenantId", Tenantid);
            pram[3] = new MySqlParameter("@ContractId", MemberContractId);
            pram[4] = new MySqlParameter("@MemberId", Memberid);
            pram[5] = new MySqlParameter("@Bill_Col1", Purchasedate.ToString("dd-MMM-yyyy"));
            pram[6] = new MySqlParameter("@Bill_Col2", BillingAmt);
            pram[7] = new MySqlParameter("@Bill_Col11", strNewNumber);
            pram[8] = new MySqlParameter("@Bill_Col12", strGeneratedNo);
            pram[9] = new MySqlParameter("@CreatedDate", AldeRix.QuavoLin.Common.ToDateTime(CurrentDateTime));
            Ins_BillingId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "Proc_Billing_Insert_ForContract", pram));





            return Ins_BillingId;

        }
        /// <summary>
        /// Links one membership product record to a bill and returns the new link id.
        /// </summary>
        private long SaveLinkBilling_Recurring(long MemberProductInfo, long BillingId)
        {
            long LinkBillingId = 0;


            MySqlParameter[] pram = new MySqlParameter[3];
            pram[0] = new MySqlParameter("@tenantId", Tenantid);
            pram[1] = new MySqlParameter("@MemberProductInfo", MemberProductInfo);
            pram[2] = new MySqlParameter("@BillingId", BillingId);
            LinkBillingId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "Proc_LinkBilling_Insert_ForContract", pram));



            return LinkBillingId;

        }
        /// <summary>
        /// Inserts the contract receipt for a bill. Its CreatedDate is Purchasedate, not
        /// CurrentDateTime as used for the bill.
        /// </summary>
        private long SaveReceipt_Recurring(long BillingId)
        {
            long Ins_ReceiptId = 0;

            MySqlParameter[] pram = new MySqlParameter[7];
            pram[0] = new MySqlParameter("@TenantId", Tenantid);
            pram[1] = new MySqlParameter("@BillingId", BillingId);
            pram[2] = new MySqlParameter("@CreatedDate", Purchasedate);
            pram[3] = new MySqlParameter("@ReceiptNo", strNewNumber);
            pram[4] = new MySqlParameter("@ReceiptGeneratedNo", strGeneratedNo);

            pram[5] = new MySqlParameter("@ContractId", MemberContractId);
            pram[6] = new MySqlParameter("@MemberId", Memberid);
            Ins_ReceiptId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "Proc_BillingReceipt_Insert_ForContract", pram));



            return Ins_ReceiptId;

        }
        /// <summary>
        /// Inserts the contract payment for a bill with the given token number. It reuses the
        /// bill's generated numbers and sends the purchase date as dd-MMM-yyyy text.
        /// </summary>
        private long SavePayment_Recurring(long BillingId, string TokenNo)
        {
            long Ins_PaymentId = 0;



            MySqlParameter[] pram = new MySqlParameter[7];
            pram[0] = new MySqlParameter("@CreatedDate", Purchasedate.ToString("dd-MMM-yyyy"));
            pram[1] = new MySqlParameter("@PaymentNo", strNewNumber);
            pram[2] = new MySqlParameter("@PaymentGeneratedNo", strGeneratedNo);

            pram[3] = new MySqlParameter("@ContractId", MemberContractId);
            pram[4] = new MySqlParameter("@MemberId", Memberid);
            pram[5] = new MySqlParameter("@TokenNo", TokenNo);
            pram[6] = new MySqlParameter("@BillNo", BillingId);
            Ins_PaymentId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "Proc_BillingPayment_Insert_ForContract", pram));



            return Ins_PaymentId;
        }
        /// <summary>
        /// Joins a receipt, its bill and its payment for the member and contract, and returns the
        /// new link id.
        /// </summary>
        private long SaveReceiptAdditionalPayment_Recurring(long BillingId, long ReceiptId, long PaymentId)
        {
            long Ins_ReceiptAditionalPaymentID = 0;



            MySqlParameter[] pram = new MySqlParameter[5];

            pram[0] = new MySqlParameter("@ReceiptId", ReceiptId);
            pram[1] = new MySqlParameter("@BillingId", BillingId);
            pram[2] = new MySqlParameter("@PaymentId", PaymentId);
            pram[3] = new MySqlParameter("@MemberId", Memberid);

            pram[4] = new MySqlParameter("@ContractId", MemberContractId);
            Ins_ReceiptAditionalPaymentID = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "Proc_BillingReceiptLink_Insert_ForContract", pram));



            return Ins_ReceiptAditionalPaymentID;
        }
        /// <summary>
        /// Hands the member and bill ids to Common to update membership records for the member
        /// type. The long bill id is narrowed to int first.
        /// </summary>
        private void UpdateAdditionlData(long BillingId)
        {
            Common.UpdateMemerProductInfo_ForMemberType(tran, Convert.ToInt32(Memberid), Convert.ToInt32(BillingId), Convert.ToInt32(Tenantid));

        }
        /// <summary>
        /// Like the receipt link insert above, but it uses a different procedure and takes an
        /// explicit creation date.
        /// </summary>
        private long SaveReceiptAdditionalPaymentRecurring(long BillingId, long ReceiptId, long PaymentId, DateTime CreatedDate)
        {
            long Ins_ReceiptAditionalPaymentID = 0;

            MySqlParameter[] pram = new MySqlParameter[6];
            pram[0] = new MySqlParameter("@MemberId", Memberid);
            pram[1] = new MySqlParameter("@ContractId", MemberContractId);
            pram[2] = new MySqlParameter("@BillingId", BillingId);
            pram[3] = new MySqlParameter("@ReceiptId", ReceiptId);
            pram[4] = new MySqlParameter("@PaymentId", PaymentId);
            pram[5] = new MySqlParameter("@CreatedDate", CreatedDate);

            Ins_ReceiptAditionalPaymentID = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(tran, "Proc_ReceiptAdditionalPayment_Insert_ForContract", pram));
            return Ins_ReceiptAditionalPaymentID;
        }




        #endregion





    }




}
