using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        // The save steps below are the ones of 004's ClsMemberBilling (ClsMemberBilling.SaveSteps.cs and ClsMemberBilling.SettingsAndTax.cs).

        /// <summary>
        /// This variant runs over EntMembershipsOrg and rebuilds arr and dt_MemberProductInfoId in
        /// the same way. It does not throw for a closed revenue month. Instead, it adds a message
        /// to ErrorObject for each membership whose purchase date falls in a closed month, and the
        /// insert still goes ahead.
        /// </summary>
        private long[] SaveMembership_Org()
        {
            string ActivationDate = "";
            string ExpiryDate = "";
            long MemberProductInfoId = 0;
            DataTable dt = MemberShip_TableStructure();
            long[] MemberProductInfoIds = new long[EntMembershipsOrg.Length];
            try
            {
                arr = new string[EntMembershipsOrg.Length, 3];
                dt_MemberProductInfoId = new DataTable();
                dt_MemberProductInfoId.Columns.Add("Mepi_MemberProductInfoId");
                dt_MemberProductInfoId.Columns.Add("Mepi_TenantId");
                dt_MemberProductInfoId.Columns.Add("Mepi_IsRecurring");
                dt_MemberProductInfoId.Columns.Add("Mepi_RecurringPrice");

                for (int i = 0; i <= EntMembershipsOrg.Length - 1; i++)
                {
                    dt.Rows.Clear();
                    DataRow dr = dt.NewRow();

                    // Unlike SaveMembership, an empty amount becomes null here, and the column is
                    // then stored as NULL. Convert.ToDecimal(null) gives 0 for the tax base.
                    string Mepi_actualamount = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_ActualAmount) ? null : Convert.ToString(Math.Round(Convert.ToDecimal(EntMembershipsOrg[i].Mepi_ActualAmount), posdecimal));
                    dr["Mepi_tenantId"] = EntMembershipsOrg[i].Mepi_tenantId;
                    dr["Mepi_ProductID"] = EntMembershipsOrg[i].Mepi_ProductID;
                    dr["Mepi_packageId"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_packageId) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_packageId;
                    dr["Mepi_CampaignID"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_CampaignID) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_CampaignID;
                    dr["Mepi_MemberId"] = string.IsNullOrEmpty(EntMembershipsOrg[i].mepi_MemberId) ? (object)DBNull.Value : EntMembershipsOrg[i].mepi_MemberId;
                    dr["Mepi_GroupTypeId"] = EntMembershipsOrg[i].Mepi_GroupTypeId;
                    dr["Mepi_GroupGuid"] = EntMembershipsOrg[i].Mepi_GroupGuid;
                    dr["Mepi_BaseCost"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_BaseCost) ? (object)DBNull.Value : Convert.ToString(Math.Round(Convert.ToDecimal(EntMembershipsOrg[i].Mepi_BaseCost), posdecimal));
                    dr["Mepi_DiscountAmount"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_DiscountAmount) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_DiscountAmount;
                    dr["Mepi_DiscountPercent"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_DiscountPercent) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_DiscountPercent;
                    dr["Mepi_ActualAmount"] = !string.IsNullOrEmpty(Mepi_actualamount) ? Mepi_actualamount : (object)DBNull.Value;
                    dr["Mepi_Status"] = EntMembershipsOrg[i].Mepi_Status;
                    dr["Mepi_ActivationDate"] = Common.ToDateTime(EntMembershipsOrg[i].Mepi_ActivationDate);
                    dr["Mepi_ExpiryDate"] = Common.ToDateTime(EntMembershipsOrg[i].Mepi_ExpiryDate);
                    dr["mepi_Comments"] = EntMembershipsOrg[i].Mepi_Comments;
                    dr["Mepi_CreatedBy"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_CreatedBy) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_CreatedBy;
                    dr["Mepi_CreatedDate"] = Common.ToDateTime(EntMembershipsOrg[i].Mepi_CreatedDate);
                    dr["Mepi_MemberProductType"] = EntMembershipsOrg[i].Mepi_MemberProductType;
                    dr["Mepi_BalanceAmount"] = Math.Round(Convert.ToDecimal(EntMembershipsOrg[i].Mepi_BalanceAmount), posdecimal);
                    dr["Mepi_GroupPaymentId"] = Groupid;
                    dr["Mepi_packageDiscount"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_packageDiscount) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_packageDiscount;
                    dr["Mepi_campaignDiscount"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_campaignDiscount) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_campaignDiscount;
                    dr["Mepi_userdiscount"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_userdiscount) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_userdiscount;
                    dr["Mepi_groupdiscount"] = EntMembershipsOrg[i].Mepi_groupdiscount;
                    dr["Mepi_Max_Freezing_day"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_Max_Freezing_day) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_Max_Freezing_day;
                    dr["Mepi_Min_Freezing_day"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_Min_Freezing_day) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_Min_Freezing_day;
                    dr["Mepi_Transferable"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_Transferable) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_Transferable;
                    dr["Mepi_ProdValidDays"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_ProdValidDays) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_ProdValidDays;
                    dr["Mepi_ProdUsableDays"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_ProdUsableDays) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_ProdUsableDays;
                    dr["Mepi_NoOfSession"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_NoOfSession) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_NoOfSession;
                    dr["Mepi_ProdType"] = EntMembershipsOrg[i].Mepi_ProdType;
                    dr["Mepi_GUID"] = EntMembershipsOrg[i].Mepi_GUID;
                    dr["mepi_column1"] = null;
                    dr["mepi_column2"] = null;
                    dr["mepi_column3"] = null;
                    dr["mepi_column4"] = null;
                    dr["mepi_column5"] = null;
                    dr["mepi_column6"] = null;
                    DateTime ValidityDate = Purchasedate;
                    dr["mepi_column7"] = ValidityDate.ToString("dd-MMM-yyyy");
                    dr["mepi_column8"] = null;
                    dr["mepi_column9"] = null;
                    dr["mepi_column10"] = null;
                    dr["mepi_column25"] = EntMembershipsOrg[i].mepi_column25;
                    dr["mepi_column28"] = null;

                    arr[i, 0] = EntMembershipsOrg[i].Mepi_ProdType != null && EntMembershipsOrg[i].Mepi_ProdType != "-" && !string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_ProdType) ? EntMembershipsOrg[i].Mepi_ProdType : "0";

                    if (!string.IsNullOrEmpty(EntMembershipsOrg[i].Actdate))
                    {

                        ActivationDate = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);
                        arr[i, 1] = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);
                    }
                    else
                    {
                        EntMembershipsOrg[i].Mepi_ActivationDate = null;
                        ActivationDate = "";
                        arr[i, 1] = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);
                    }



                    if (Convert.ToInt32(EntMembershipsOrg[i].Validdays) == 1 || Convert.ToInt32(EntMembershipsOrg[i].Validdays) == 0)
                    {
                        ExpiryDate = EntMembershipsOrg[i].Actdate;
                        arr[i, 2] = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);

                    }
                    else
                    {
                        ValidityDate = Convert.ToDateTime(EntMembershipsOrg[i].Actdate);
                        ValidityDate = ValidityDate.AddDays(Convert.ToInt32(EntMembershipsOrg[i].Validdays) - 1);


                        DateTime dtconvertd1 = Convert.ToDateTime(ValidityDate.ToString("dd-MMM-yyyy"));

                        string dt1 = null;
                        string mM = null;
                        string yyyy = null;
                        dt1 = dtconvertd1.ToString("dd");
                        mM = dtconvertd1.ToString("MM");
                        yyyy = dtconvertd1.ToString("yyyy");

                        if (Convert.ToInt32(dt1) > 28)
                        {
                            if (Convert.ToInt32(mM) > 2)
                            {
                                if (Convert.ToInt32(yyyy) % 4 == 0)
                                {
                                    dtconvertd1.AddDays(1);
                                }
                            }
                        }

                        // Here the expiry is kept as a "dd-MMM-yyyy" string, whereas
                        // SaveMembership stores the result of Common.ToDateTime.
                        ExpiryDate = dtconvertd1.ToString("dd-MMM-yyyy");

                        arr[i, 2] = dtconvertd1.ToString("dd-MMM-yyyy");
                    }


                    dr["mepi_activationdate"] = Common.ToDateTime(ActivationDate.Trim());
                    dr["mepi_expirydate"] = Common.ToDateTime(ExpiryDate.Trim());

                    dt.Rows.Add(dr);

                    // This insert happens before the revenue check below, so the row is saved even
                    // when the month is closed.
                    MemberProductInfoId = MemberCommonBLL.Insert_MemberProductInfo(tran, dt);



                    if (EntMembershipsOrg[i].taxdetails != null)
                    {
                        foreach (TaxDetails t in EntMembershipsOrg[i].taxdetails)
                        {
                            DataRow newRow = _dtMembershipTaxTable.NewRow();

                            newRow["id"] = t.id;
                            newRow["groupid"] = t.groupid;
                            newRow["name"] = t.name;
                            newRow["groupname"] = t.groupname;
                            newRow["percent"] = t.percent;
                            newRow["companyid"] = t.companyid;
                            newRow["value"] = caluclateTaxSingleProduct(Convert.ToDecimal(Mepi_actualamount), t.percent);

                            newRow["memberproductinfoid"] = MemberProductInfoId;

                            _dtMembershipTaxTable.Rows.Add(newRow);
                        }
                    }




                    MemberProductInfoIds[i] = MemberProductInfoId;

                    DataRow dr1 = dt_MemberProductInfoId.NewRow();
                    dr1["Mepi_MemberProductInfoId"] = MemberProductInfoId;
                    dr1["Mepi_TenantId"] = Tenantid;
                    dr1["Mepi_IsRecurring"] = Convert.ToInt16(EntMembershipsOrg[i].Mepi_IsRecurring);
                    dr1["Mepi_RecurringPrice"] = Math.Round(Convert.ToDecimal(EntMembershipsOrg[i].Mepi_RecurringPrice), posdecimal);
                    dt_MemberProductInfoId.Rows.Add(dr1);

                    // The check uses Purchasedate and the class-level Tenantid, not each
                    // membership's activation date. Because it sits inside the loop, one closed
                    // month adds the same message once per membership.
                    if (PRITANIX.RevenueRecognition.IsRevenueClosed(Purchasedate, 0, Tenantid, tran))
                    {
                        ErrorObject.Add("Cannot create the bill revenue of some month of selected date allready has been closed for " + Purchasedate);
                    }
                }

            }
            catch (Exception ex)
            {
                throw;
            }
            return MemberProductInfoIds;
        }

        /// <summary>
        /// Builds the bill row from the POS source or the standard source and saves it on tran. On
        /// a MySqlException numbered 1062, it rebuilds the bill data and tries again. The fifth
        /// such failure is rethrown to the caller, and any other error is rethrown at once.
        /// </summary>
        private int SaveBill()
        {
            int BillingId = 0;
            int ExecBill = 0;
            while (true)
            {
                // BillingId and the data table are reset on every attempt, so nothing from a
                // failed try carries into the next one.
                BillingId = 0;
                DataTable dt = new DataTable();
                try
                {

                    // The bill data is fetched again inside the loop, so each retry saves a
                    // freshly built row rather than repeating the one that failed.
                    if (BillType == "pos")
                        dt = GetBill_Value_POS();
                    else
                        dt = GetBill_Value();
                    BillingId = Save_Bill_tran(tran, dt);

                }
                catch (MySqlException ex)
                {
                    if (ex.Number == 1062) //For duplicate key exception re-trying a max of 5 times.
                    {
                        ExecBill++;
                        if (ExecBill < 5)
                            continue;
                        else
                            throw;
                    }
                    else
                        throw;
                }
                catch (Exception ex)
                {
                    throw;
                }
                // This break is reached only after a successful save. Retries go round the loop
                // through continue.
                break;
            }
            return BillingId;
        }

        /// <summary>
        /// Links the receipt and bill that were already inserted (Ins_ReceiptId and Ins_BillingId)
        /// to the given payment. The bill and receipt must therefore be saved before this is
        /// called.
        /// </summary>
        private int SaveRecieptLink(int PaymentId)
        {
            int RecieptLinkId = 0;
            DataTable dt = new DataTable();
            dt.Columns.Add("Birl_TenantId");
            dt.Columns.Add("Birl_ReceiptId");
            dt.Columns.Add("Birl_BillId");
            dt.Columns.Add("Birl_PaymentId");
            DataRow dr = null;
            dr = dt.NewRow();
            dr["Birl_TenantId"] = Tenantid;
            dr["Birl_ReceiptId"] = Ins_ReceiptId;
            dr["Birl_BillId"] = Ins_BillingId;
            dr["Birl_PaymentId"] = PaymentId;
            dt.Rows.Add(dr);
            MySqlParameter[] objParam = GetParameter(dt);
            RecieptLinkId = MemberCommonDAL.BillingReceiptLink_insert(tran, objParam);
            return RecieptLinkId;

        }
        /// <summary>
        /// Inserts a billing payment from a one-row parameter table on the shared transaction and
        /// returns the new payment id.
        /// </summary>
        public int Save_BillPayment(DataTable dt)
        {
            int PaymentId = 0;
            try
            {
                MySqlParameter[] objParam = GetParameter(dt);
                PaymentId = MemberCommonDAL.Insert_BillingPayment(tran, objParam);

            }
            catch (Exception)
            {
                throw;
            }
            return PaymentId;
        }

        /// <summary>
        /// Records a change-of-payment history entry on the shared transaction and returns the id
        /// reported by the data layer.
        /// </summary>
        public int Save_ChangePaymentHisotry(DataTable dt)
        {
            int Orgi_Id = 0;
            try
            {
                MySqlParameter[] objParam = GetParameter(dt);
                Orgi_Id = MemberCommonDAL.Insert_ChangePaymentHistory_insert(tran, objParam);

            }
            catch (Exception)
            {
                throw;
            }
            return Orgi_Id;
        }



        /// <summary>
        /// Inserts an additional-payment record that references Ins_BillingId and Ins_ReceiptId, so
        /// both ids must already be set.
        /// </summary>
        public void SaveReceiptAdditionalPayment()
        {
            MySqlParameter[] objParam = new MySqlParameter[5];
            try
            {
                objParam[0] = new MySqlParameter("@Tenantid", Tenantid);
                objParam[1] = new MySqlParameter("@Billid", Ins_BillingId);
                objParam[2] = new MySqlParameter("@Receiptid", Ins_ReceiptId);
                objParam[3] = new MySqlParameter("@Createdby", Userid);
                objParam[4] = new MySqlParameter("@CreatedDate", CurrentDateTime);
                MemberCommonDAL.ReceiptAdditionalPayment_Insert(tran, objParam);


            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Writes all collected tax rows in one call per table, each serialized as JSON, on tran.
        /// An empty table is skipped, so no empty JSON array is ever sent. This must run after the
        /// membership saves, which fill _dtMembershipTaxTable.
        /// </summary>
        public void Savetaxes()
        {
            try
            {
                if (_dtMembershipTaxTable.Rows.Count > 0)
                {

                    string membershiptax = JsonConvert.SerializeObject(_dtMembershipTaxTable);
                    MySqlParameter[] objParamMemtax = new MySqlParameter[1];
                    objParamMemtax[0] = new MySqlParameter("p_membership_tax", membershiptax);
                    MemberCommonDAL.Save_Tax_For_MemberShip(tran, objParamMemtax);

                }

                if (_dtAdditonalPaymentTaxTable.Rows.Count > 0)
                {

                    string additionalpaymenttax = JsonConvert.SerializeObject(_dtAdditonalPaymentTaxTable);
                    MySqlParameter[] objParamAddiTax = new MySqlParameter[1];
                    objParamAddiTax[0] = new MySqlParameter("p_additionalpayment_tax", additionalpaymenttax);
                    MemberCommonDAL.Save_Tax_For_AdditionalPayment(tran, objParamAddiTax);

                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the receipt of the bill just saved (Ins_BillingId) on tran and returns its id.
        /// </summary>
        public int SaveReceipt()
        {
            MySqlParameter[] objParam = GetParameter(GetReceiptTable());
            return MemberCommonDAL.Insert_BillingReceipt(tran, objParam);
        }

        /// <summary>
        /// Links each membership saved for this bill (Ins_MemberProductInfoids) to Ins_BillingId.
        /// </summary>
        public void SaveBillLink_Value()
        {
            if (Ins_MemberProductInfoids == null)
                return;
            foreach (long mepiid in Ins_MemberProductInfoids)
            {
                PRITANIX.UpgradeBLL.SaveBillLink_Value(tran, Tenantid, Convert.ToInt32(mepiid), Ins_BillingId);
            }
        }

        /// <summary>
        /// Links all memberships saved for this bill (Ins_MemberProductInfoids) to Ins_BillingId in
        /// one call, the rows going as one JSON array.
        /// </summary>
        public void SaveBillLink_Value_Bulk()
        {
            if (Ins_MemberProductInfoids == null || Ins_MemberProductInfoids.Length == 0)
                return;
            DataTable dt = new DataTable();
            dt.Columns.Add("Libi_TenantId");
            dt.Columns.Add("Libi_memberProductInfoId");
            dt.Columns.Add("Libi_BillingId");
            foreach (long mepiid in Ins_MemberProductInfoids)
            {
                DataRow dr = dt.NewRow();
                dr["Libi_TenantId"] = Tenantid;
                dr["Libi_memberProductInfoId"] = mepiid;
                dr["Libi_BillingId"] = Ins_BillingId;
                dt.Rows.Add(dr);
            }
            MySqlParameter[] objParam = { new MySqlParameter("p_param", JsonConvert.SerializeObject(dt)) };
            MemberCommonDAL.SaveBillLink_Value_Bulk(tran, objParam);
        }

        /// <summary>
        /// Records each cheque payment dated after the purchase date as a post-dated cheque of the
        /// bill's receipt, pending until it clears. Ins_PaymentId must hold the saved payments.
        /// </summary>
        public void SavePDCDetails()
        {
            if (EntPayment == null || Ins_PaymentId == null)
                return;
            for (int i = 0; i < EntPayment.Length && i < Ins_PaymentId.Length; i++)
            {
                DateTime chequedate;
                if (Convert.ToString(EntPayment[i].Bipy_PaymentType).Trim().ToLower() != "cheque"
                    || !DateTime.TryParse(EntPayment[i].Bipy_ChequeDate, out chequedate) || chequedate.Date <= Purchasedate.Date)
                    continue;
                MySqlParameter[] objParam = {
                    new MySqlParameter("@TenantId", Tenantid),
                    new MySqlParameter("@MemberId", Memberid),
                    new MySqlParameter("@BillingId", Ins_BillingId),
                    new MySqlParameter("@ReceiptId", Ins_ReceiptId),
                    new MySqlParameter("@PaymentId", Ins_PaymentId[i]),
                    new MySqlParameter("@ChequeNo", EntPayment[i].Bipy_ChequeNo),
                    new MySqlParameter("@ChequeDate", chequedate),
                    new MySqlParameter("@BankName", EntPayment[i].Bipy_bankName),
                    new MySqlParameter("@Amount", Convert.ToDecimal(EntPayment[i].Bipy_AmountPaid)),
                    new MySqlParameter("@CreatedBy", Userid),
                    new MySqlParameter("@CreatedDate", CurrentDateTime)
                };
                MemberCommonDAL.Insert_PDCDetails(tran, objParam);
            }
        }

        /// <summary>
        /// Records one prepaid (digital wallet) deposit movement of the member: a "credit" adds
        /// to the deposit, a "debit" spends from it. The member's balance itself is updated by
        /// the callers.
        /// </summary>
        public void Save_Prepaid_Amount_Deposit_Transaction(MySqlTransaction tran, string tenantid, string memberid, string amount, string receiptid, string paymentid, string paymenttype, string status, string transactiontype, string billingid, string companyid, string createddate, string comments, int membercontractid)
        {
            MySqlParameter[] objParam = {
                new MySqlParameter("@TenantId", tenantid),
                new MySqlParameter("@MemberId", memberid),
                new MySqlParameter("@Amount", string.IsNullOrEmpty(amount) ? "0" : amount),
                new MySqlParameter("@ReceiptId", receiptid),
                new MySqlParameter("@PaymentId", paymentid),
                new MySqlParameter("@PaymentType", paymenttype),
                new MySqlParameter("@Status", status),
                new MySqlParameter("@TransactionType", transactiontype),
                new MySqlParameter("@BillingId", billingid),
                new MySqlParameter("@CompanyId", companyid),
                new MySqlParameter("@CreatedDate", Common.ToDateTime(createddate)),
                new MySqlParameter("@Comments", comments),
                new MySqlParameter("@MemberContractId", membercontractid)
            };
            MemberCommonDAL.Insert_PrepaidDepositTransaction(tran, objParam);
        }

        /// <summary>
        /// Builds the memberships from dtproductdetails as SetMemberShipData does, then prices each
        /// at the user discount (Userdiscount, in percent): 100 makes the membership free.
        /// </summary>
        public void SetMemberShipData_JanOffer(DataTable dt)
        {
            SetMemberShipData(dt);
            foreach (ClsMembershipData membership in EntMemberships)
            {
                decimal basecost = string.IsNullOrEmpty(membership.Mepi_BaseCost) ? 0 : Convert.ToDecimal(membership.Mepi_BaseCost);
                decimal discount = Math.Round(basecost * Userdiscount / 100, posdecimal);
                membership.Mepi_DiscountPercent = Convert.ToString(Userdiscount);
                membership.Mepi_DiscountAmount = Convert.ToString(discount);
                membership.Mepi_userdiscount = Convert.ToString(discount);
                membership.Mepi_ActualAmount = Convert.ToString(basecost - discount);
            }
        }

        /// <summary>
        /// The single payment entry of a bill that is issued without payment: the receipt's amount
        /// (ReceiptAmtPaid) in cash, so SavePayment records it as cleared, made by the current user
        /// now.
        /// </summary>
        public ClsPaymentData SetBillingPayment()
        {
            return new ClsPaymentData
            {
                Bipy_tenantId = Convert.ToString(Tenantid),
                Bipy_AmountPaid = string.IsNullOrEmpty(ReceiptAmtPaid) ? "0" : ReceiptAmtPaid,
                Bipy_TotalAmountPaidInBill = string.IsNullOrEmpty(ReceiptAmtPaid) ? "0" : ReceiptAmtPaid,
                Bipy_PaymentType = "Cash",
                Bipy_BillComments = ReceiptComments,
                Bipy_Createdby = Convert.ToString(Userid),
                Bipy_CreatedDate = Convert.ToString(CurrentDateTime)
            };
        }

        /// <summary>
        /// Sends each session owner (host user) an SMS about the membership sold to the member.
        /// </summary>
        public void SendSMSToSessionOwners(List<Cls_SMS_Email_To_SessionOwner_Entity> SessionOwners, int tenantid, string sentBy)
        {
            foreach (Cls_SMS_Email_To_SessionOwner_Entity owner in SessionOwners)
            {
                DataTable dtuser = Users.Users_GetSingle(owner.HostUserId, owner.CompanyId);
                if (dtuser.Rows.Count == 0 || string.IsNullOrEmpty(Convert.ToString(dtuser.Rows[0]["user_MobileNo"])))
                    continue;
                string message = owner.MemberName + " has purchased " + owner.ProductTypeName + " from "
                    + owner.ActivationDate.ToString("dd-MMM-yyyy") + " to " + owner.ExpiryDate.ToString("dd-MMM-yyyy")
                    + " for " + owner.TotalAmount + ".";
                Common.SendSMS(Convert.ToString(dtuser.Rows[0]["user_MobileNo"]), Convert.ToString(owner.MemberId), Convert.ToString(tenantid), message, sentBy, "0", "purchase", sentBy);
            }
        }
    }
}
