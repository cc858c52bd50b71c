using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Web;
using AldeRix.VelneVik;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.CylaRio;
using Newtonsoft.Json;

namespace PRITANIX
{
    /// <summary>
    /// ClsMemberBilling members the other pieces call and no piece of PRITANIX held; in the same
    /// form as QuavoLin's ClsMemberBilling.
    /// </summary>
    public partial class ClsMemberBilling
    {
        public void SetMemberEnquiryDate()
        {
            // Loads the member's enquiry date into Enquirydate for this tenant. If no row comes
            // back, or the column is null, Enquirydate keeps whatever value it already held.
            DataTable dt = new DataTable();
            MySqlParameter[] param=new MySqlParameter[3];
             param[0] = new MySqlParameter("@meco_commonid",Memberid);
            param[1]=new MySqlParameter("@meco_tenantid",Tenantid);
            // The current date is passed through Common.ToDate so the lookup is made against the
            // same date form the data layer uses elsewhere.
            param[2] = new MySqlParameter("@CurrentDate", Common.ToDate(CurrentDateTime));
            dt = MemberCommonDAL.GetMemberDetails(param,tran);
            if (dt.Rows.Count > 0)
            {
                // A null enquiry date leaves the property untouched, because Convert.ToDateTime
                // would throw on DBNull.
                if (!dt.Rows[0]["meco_enquiryDate"].Equals(DBNull.Value))
                {

                    Enquirydate = Convert.ToDateTime(dt.Rows[0]["meco_enquiryDate"]);
                }
            }
        }

        public void SetGlobalParameters()
        {

            // Reads all branch billing settings in one call, then splits the result by prm_Class.
            // Every flag set below starts from its existing value and is only ever switched on
            // here, never off.
            DataTable dtMailParam = new DataTable();
            DataTable dtAutoEmailReceipt = new DataTable();
            DataTable dtMpd = new DataTable();
            DataTable dtMinBal = new DataTable();
            DataTable dtactivationdate = new DataTable();
            DataTable dtExternalReceiptReq = new DataTable();
            DataTable dtxDaysBackdatedEntry = new DataTable();
            DataTable dtSessionOwnerReq = new DataTable();
            DataTable dtExternalBillingReq = new DataTable();
            DataTable dtContactType = new DataTable();
            DataTable dtkeyfob = new DataTable();
            DataTable dtsold_when_basemembership_available = new DataTable();
            DataTable dtActivatePrepaid = new DataTable();
            DataTable dtSendSmsToSessionOwner = new DataTable();

            try
            {
                // Each entry must match a prm_Class value in the parameter table, because it is
                // used both in the row filter and, lower-cased, as the switch label. A new setting
                // needs an entry here and a matching case below, or it is silently ignored.
                string[] prmClasses = { "MailParam", "AutoEmailReceipt", "mpd", "minsuspendbalance", "activationearlierthanpurchase", "ExternalReceiptNo", "backdatedentry", "sessionowner", "ExternalBillingNo", "contact_type", "keyfobstock", "sold_when_basemembership_available" ,"Activate Prepaid", "SendSmsToSessionOwner" };
                DataSet dsGlobalParam = new DataSet();

                // All class names go in one comma-joined string, so a single round trip returns
                // every setting in table 0.
                dsGlobalParam = MemberCommonDAL.gymparam_getall(string.Join(",", prmClasses), Convert.ToString(Tenantid));

                for (int i = 0; i < prmClasses.Length; i++)
                {
                    // A fresh view is built for each class so that each filter runs against the
                    // whole table and not against an earlier filter.
                    DataView dvGlobalParam = new DataView(dsGlobalParam.Tables[0]);
                    dvGlobalParam.RowFilter = " prm_Class = '" + prmClasses[i] + "'";
                    // Matching is done on the lower-cased name, so the labels below must be in
                    // lower case, including the embedded space in "activate prepaid".
                    switch (prmClasses[i].ToLower())
                    {
                        case "mailparam":
                            dtMailParam = dvGlobalParam.ToTable();
                            break;
                        case "autoemailreceipt":
                            dtAutoEmailReceipt = dvGlobalParam.ToTable();
                            break;
                        case "mpd":
                            dtMpd = dvGlobalParam.ToTable();
                            break;
                        case "minsuspendbalance":
                            dtMinBal = dvGlobalParam.ToTable();
                            break;
                        case "activationearlierthanpurchase":
                            // A missing session value converts to an empty string and counts as
                            // not centralized.
                            bool _iscentralized = Convert.ToString(HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true" ? true : false;
                            dtactivationdate = dvGlobalParam.ToTable();
                            // For centralized sessions the setting is forced to 0.
                            // Activationearlierthenpurchasedate then becomes 0 whatever the branch
                            // has stored. Only the copied table changes; the dataset itself is
                            // left as it was.
                            if (_iscentralized && dtactivationdate.Rows.Count>0)
                            {
                                foreach (DataRow _drow in dtactivationdate.Rows)
                                {
                                    _drow["PRM_TEXT"] = 0;
                                    _drow["PRM_value"] = 0;
                                }
                            }
                            break;
                        case "externalreceiptno":
                            dtExternalReceiptReq = dvGlobalParam.ToTable();
                            break;
                        case "backdatedentry":
                            dtxDaysBackdatedEntry = dvGlobalParam.ToTable();
                            break;
                        case "sessionowner":
                            dtSessionOwnerReq = dvGlobalParam.ToTable();
                            break;
                        case "externalbillingno":
                            dtExternalBillingReq = dvGlobalParam.ToTable();
                            break;
                        case "contact_type":
                            dtContactType = dvGlobalParam.ToTable();
                            break;
                        case "keyfobstock":
                            dtkeyfob = dvGlobalParam.ToTable();
                            break;
                        case "sold_when_basemembership_available":
                            dtsold_when_basemembership_available = dvGlobalParam.ToTable();
                            break;
                        case "activate prepaid":
                            dtActivatePrepaid = dvGlobalParam.ToTable();
                            break;
                        case "sendsmstosessionowner":
                            dtSendSmsToSessionOwner = dvGlobalParam.ToTable();
                            break;
                    }
                }

                // The whole assignment block is skipped when the call returns no tables. Even
                // then, every table above is read from Tables[0], so the loop has already run by
                // this point.
                if (dsGlobalParam.Tables.Count > 0)
                {
                    // MailParam is assigned even when it has no rows, so callers must check for an
                    // empty table.
                    MailParam = dtMailParam;

                    if (dtMpd.Rows.Count > 0)
                    {
                        Mpd = dtMpd.Rows[0]["prm_value"].ToString();
                    }
                    if (dtMinBal.Rows.Count > 0)
                    {
                        MinsuspendBalance = dtMinBal.Rows[0]["prm_value"].ToString();
                    }
                    if (dtactivationdate.Rows.Count > 0)
                    {
                        // Convert.ToInt32 is applied to the string form of the value. A null or
                        // non-numeric value becomes an empty or non-numeric string, and the
                        // conversion throws.
                        Activationearlierthenpurchasedate = Convert.ToInt32(dtactivationdate.Rows[0]["prm_value"].ToString());
                    }
                    if (dtAutoEmailReceipt.Rows.Count > 0)
                    {
                        if (!dtAutoEmailReceipt.Rows[0]["prm_value"].Equals(DBNull.Value))
                        {
                            // Yes/no settings only turn on for "yes" in any letter case. Any other
                            // value, including null, leaves the flag as it was.
                            if (Convert.ToString(dtAutoEmailReceipt.Rows[0]["prm_value"]).ToLower() == "yes")
                                AutoEmailReceipt = true;
                        }
                    }
                    if (dtExternalReceiptReq.Rows.Count > 0)
                    {
                        if (!dtExternalReceiptReq.Rows[0]["prm_value"].Equals(DBNull.Value))
                        {
                            if (Convert.ToString(dtExternalReceiptReq.Rows[0]["prm_value"]).ToLower() == "yes")
                                ExternalReceiptReq = true;
                        }
                    }
                    if (dtxDaysBackdatedEntry.Rows.Count > 0)
                    {
                        if (!dtxDaysBackdatedEntry.Rows[0]["prm_value"].Equals(DBNull.Value))
                        {
                            // Only a positive day count is stored. Zero or a negative value leaves
                            // xDaysBackdatedEntry unchanged.
                            if (Convert.ToInt32(dtxDaysBackdatedEntry.Rows[0]["prm_value"]) > 0)
                                xDaysBackdatedEntry = Convert.ToInt32(dtxDaysBackdatedEntry.Rows[0]["prm_value"]);
                        }
                    }
                    if (dtExternalBillingReq.Rows.Count > 0)
                    {
                        if (!dtExternalBillingReq.Rows[0]["prm_value"].Equals(DBNull.Value))
                        {
                            if (Convert.ToString(dtExternalBillingReq.Rows[0]["prm_value"]).ToLower() == "yes")
                                ExternalBillingReq = true;
                        }
                    }
                    // cc_contact is set when no contact_type setting exists at all. The presence
                    // of a row, not its value, is what decides this.
                    if (!(dtContactType.Rows.Count > 0))
                    {
                        cc_contact = true;
                    }
                    if (dtSessionOwnerReq.Rows.Count > 0)
                    {
                        if (Convert.ToString(dtSessionOwnerReq.Rows[0]["prm_value"]).ToLower() == "yes")
                        {
                            SessionOwnerReq = true;
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this line.
                throw ex;
            }
        }

        public void SetBillingGroupID()
        {

            // Sets Groupid from the first column of the first row returned for this tenant within
            // the current transaction. With no rows, Groupid keeps its previous value.
            DataTable dtgroupid = new DataTable();
            try
            {

                dtgroupid = MemberCommonDAL.Get_Group_UniqueGroupID(tran, Tenantid);
                if (dtgroupid.Rows.Count > 0)
                {
                    Groupid = dtgroupid.Rows[0][0].ToString();
                }

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Records an advance or free-period contract payment inside the open transaction.
        /// paymentfor "1" is a full recurring payment and "2" is a free-month membership. Any other
        /// value writes nothing and returns 0. The createdby and recurringamaount arguments are not
        /// read.
        /// </summary>
        public int saveadvancepaymentforcontract(long billid, long receiptid, long paymentid, DateTime createddate, int createdby, string paymentfor, decimal recurringamaount)
        {
            int returnvalue = 0;
            // Payment details arrive as JSON in objectpaymenttype. A null result makes the
            // property accesses below throw.
            var paymenttypeobject = JsonConvert.DeserializeObject<ClsPaymentData>(objectpaymenttype);
            string st_ChequeDate = null;
            // The next instalment date is worked out before anything is saved. That lookup uses
            // its own read connection, so it does not see uncommitted changes made in tran.
            DateTime nextinstallmentdate = getnextinstallmentdateforcontract(AdvanceFreeFrom, AdvanceFreeTo);

            if (paymentfor == "1")
            {

                string paymentType = paymenttypeobject.Bipy_PaymentType.ToLower();
                // For these payment types, a missing cheque date falls back to the current
                // date-time so the stored payment always has a date. Other types keep a null date
                // when none is given.
                if (string.IsNullOrEmpty(paymenttypeobject.Bipy_ChequeDate) && (paymentType == "cheque" || paymentType == "ecs" || paymentType == "cash recurring" || paymentType == "cc recurring" || paymentType == "credit card" || paymentType == "debit card" || paymentType == "neft" || paymentType == "rtgs"))
                {
                    st_ChequeDate = Convert.ToString(CurrentDateTime);
                }
                else
                {
                    // An empty string is stored as null rather than as an empty date text.
                    st_ChequeDate = paymenttypeobject.Bipy_ChequeDate == "" ? null : paymenttypeobject.Bipy_ChequeDate;
                }

            }
            else
            {
                // Free-month entries are always stamped with the current time and the object's
                // creator, replacing whatever came in the JSON.
                st_ChequeDate = Convert.ToString(CurrentDateTime);
                paymenttypeobject.Bipy_Createdby = Convert.ToString(this.createdby);
                paymenttypeobject.Bipy_CreatedDate = Convert.ToString(CurrentDateTime);
            }

            if (!string.IsNullOrEmpty(paymenttypeobject.Bipy_CreaditCardNo))
            {
                // The card number is encrypted only for credit and debit card types. A number
                // given with any other payment type is saved as it came.
                if (paymenttypeobject.Bipy_PaymentType.ToLower() == "credit card" || paymenttypeobject.Bipy_PaymentType.ToLower() == "debit card")
                {
                    paymenttypeobject.Bipy_CreaditCardNo = EncryptWithKey(paymenttypeobject.Bipy_CreaditCardNo);
                }
            }

            try
            {


                MySqlParameter[] param = {  new MySqlParameter("@Memberid",  Memberid),
		                            new MySqlParameter("@Tenantid",  Tenantid),
                                    new MySqlParameter("@billid",  billid),
                                    new MySqlParameter("@receiptid",  receiptid),
                                   new MySqlParameter("@paymentid",  paymentid),
				                    new MySqlParameter("@createddate",  CurrentDateTime),
				                    new MySqlParameter("@createdby",  paymenttypeobject.Bipy_Createdby),
                                    new MySqlParameter("@Bipy_PaymentType",  paymenttypeobject.Bipy_PaymentType),
                                    new MySqlParameter("@Bipy_amount",  Convert.ToDecimal(paymenttypeobject.Bipy_AmountPaid)),
                                    new MySqlParameter("@Bipy_bankName",  paymenttypeobject.Bipy_bankName),
                                    new MySqlParameter("@Bipy_branchName",  paymenttypeobject.Bipy_branchName),
                                   new MySqlParameter("@Bipy_CreditCardType",  paymenttypeobject.Bipy_CreditCardType),
                                    new MySqlParameter("@Bipy_CreditCardNo",  paymenttypeobject.Bipy_CreaditCardNo),
                                    new MySqlParameter("@Bipy_AuthenticNo",  paymenttypeobject.Bipy_AuthenticNo),
                                    new MySqlParameter("@Bipy_IssueBank",  paymenttypeobject.Bipy_issueBank),
		                            new MySqlParameter("@Bipy_Createdby",  paymenttypeobject.Bipy_Createdby),
				                    new MySqlParameter("@Bipy_CreatedDate",  paymenttypeobject.Bipy_CreatedDate),
                                     new MySqlParameter("@Bipy_ChequeNo",  paymenttypeobject.Bipy_ChequeNo),
                                    new MySqlParameter("@Bipy_ChequeStatus",  paymenttypeobject.Bipy_ChequeStatus),
                                    new MySqlParameter("@Bipy_ChequeDate",  st_ChequeDate),
                                    new MySqlParameter("@Bipy_BillComments",  paymenttypeobject.Bipy_BillComments),
                                    new MySqlParameter("@membercontracitd",  MemberContractId),
                                    new MySqlParameter("@FromDate",  AdvanceFreeFrom),
                                    new MySqlParameter("@ToDate",  AdvanceFreeTo),
                                    new MySqlParameter("@nextinstallmentdate",  nextinstallmentdate),
                                    new MySqlParameter("@BillAtId",  BillAtId)
			                                           };
                if (paymentfor == "1")
                {
                    returnvalue = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_updateFullRecurringpayment", param));
                    // A prepaid payment also writes a debit against the member's deposit, using
                    // debitedamount, in the same transaction as the payment update.
                    if (paymenttypeobject.Bipy_PaymentType.ToLower().ToLower() == "prepaid")
                    {
                        Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), Convert.ToString(Memberid), debitedamount, Convert.ToString(receiptid), Convert.ToString(paymentid), "", "Contract", "debit", Convert.ToString(billid), Convert.ToString(Companyid), Convert.ToString(createddate), "Deposit Adjusted with contract cancel", MemberContractId);
                    }
                }
                else if (paymentfor == "2")
                {

                    returnvalue = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "proc_recurringfreemonthmembership", param));
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            return returnvalue;
        }

        /// <summary>
        /// Multi-mode version of the advance payment save. When a user discount is present it calls
        /// the discount procedure instead of the plain update, so only one of the two ever runs. It
        /// returns the affected row count from ExecuteNonQuery, not a scalar id.
        /// </summary>
        public int saveadvancepaymentforcontractWithMultiplePaymentMode(long billid, long receiptid, long paymentid, DateTime createddate, int createdby, string paymentfor, decimal recurringamaount)
        {
            int returnvalue = 0;
            DateTime nextinstallmentdate = getnextinstallmentdateforcontract(AdvanceFreeFrom, AdvanceFreeTo);

            try
            {
                MySqlParameter[] param = {  new MySqlParameter("@Memberid",  Memberid),
		                                    new MySqlParameter("@Tenantid",  Tenantid),
                                            new MySqlParameter("@billid",  billid),
                                            new MySqlParameter("@receiptid",  receiptid),
				                            new MySqlParameter("@createddate",  CurrentDateTime),
				                            new MySqlParameter("@createdby",  Userid),
                                            new MySqlParameter("@membercontracitd",  MemberContractId),
                                            new MySqlParameter("@FromDate",  AdvanceFreeFrom),
                                            new MySqlParameter("@ToDate",  AdvanceFreeTo),
                                            new MySqlParameter("@nextinstallmentdate",  nextinstallmentdate),
                                            new MySqlParameter("@BillAtId",  BillAtId),
                                            new MySqlParameter("@comment",ReceiptComments),
                                            new MySqlParameter("@paymentforadvanceorfree",Convert.ToInt32(paymentforadvanceorfree))    	                                              
			                                           };

                // A discount percentage of zero or less takes the plain path, and userdiscountamt
                // is then ignored.
                if (userdiscountpercentage > 0)
                {
                    MySqlParameter[] param_ = {  new MySqlParameter("@Memberid",  Memberid),
		                                    new MySqlParameter("@Tenantid",  Tenantid),
                                            new MySqlParameter("@billid",  billid),
                                            new MySqlParameter("@receiptid",  receiptid),
				                            new MySqlParameter("@createddate",  CurrentDateTime),
				                            new MySqlParameter("@createdby",  Userid),
                                            new MySqlParameter("@membercontracitd",  MemberContractId),
                                            new MySqlParameter("@FromDate",  AdvanceFreeFrom),
                                            new MySqlParameter("@ToDate",  AdvanceFreeTo),
                                            new MySqlParameter("@nextinstallmentdate",  nextinstallmentdate),
                                            new MySqlParameter("@BillAtId",  BillAtId),
                                            new MySqlParameter("@discountpercentage",  userdiscountpercentage),
                                            new MySqlParameter("@discount",  userdiscountamt),
                                            new MySqlParameter("@paymentforadvanceorfree",Convert.ToInt32(paymentforadvanceorfree))
			                                           };
                    returnvalue = SqlHelper.ExecuteNonQuery(tran, "Updatemembershipdetailsofdiscount", param_);
                }
                else
                {
                    returnvalue = SqlHelper.ExecuteNonQuery(tran, "Proc_updateFullRecurringpayment_multiplepayment", param);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return returnvalue;
        }

        /// <summary>
        /// Asks the database for the next free billing slot for the period, using date-only
        /// strings. When no row comes back, the result is the current local time.
        /// </summary>
        public DateTime getnextinstallmentdateforcontract(DateTime Fromdate, DateTime Todate)
        {
            DateTime installmentdate = DateTime.Now;
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = {  new MySqlParameter("@membercontractid",  MemberContractId),
                                            new MySqlParameter("@memberid",  Memberid),
                                            new MySqlParameter("@tenantid",  Tenantid),
                                        new MySqlParameter("@FromDate",  Convert.ToDateTime(Fromdate).ToString("yyyy-MM-dd")),
                                        new MySqlParameter("@ToDate",  Convert.ToDateTime(Todate).ToString("yyyy-MM-dd")),
                                        };
                dt = SqlHelper.ExecuteDataset(DataProvider.GetConnection_Read(), "GetNextBillingCycleAvialableslot", param).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    installmentdate = Convert.ToDateTime(dt.Rows[0]["Avialableslot"]);
                }
            }
            catch (Exception ex)
            {
                dt.Dispose();
                throw ex;
            }
            return installmentdate;
        }


     /// <summary>
     /// Mutates the taxdetails lists on EntMemberships and EntAdditionalPayments before summing
     /// them, so the rows filtered here are also the ones SaveAdditionalPayment writes out later.
     /// Returns 0 when no payment carries tax rows.
     /// </summary>
     private decimal getTotalTax(int memberid,int tenantid)
     {

       

         decimal tax;

         tax = 0;
         string complaint = "";
         int memberCountry = 0;
         int tenantCountry = 0;

         int memberstate = 0;
         int tenantstate = 0;

         // Both lookups run on the shared transaction, so they see rows not yet committed in the
         // current bill. A missing member or tenant row leaves the codes at 0.
         DataTable dtmembertentant = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "Gym_MemberCommon_Get_Data", memberid, tenantid).Tables[0];
         DataTable dttenanTable = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(tran, "proc_GetTenant_ById", tenantid).Tables[0];       

         if (dtmembertentant.Rows.Count > 0)
         {
             memberCountry = Convert.ToInt32(dtmembertentant.Rows[0]["meco_addrCountry"]);
             memberstate= Convert.ToInt32(dtmembertentant.Rows[0]["meco_addrState"]);
         }
         if (dttenanTable.Rows.Count > 0)
         {
             complaint = Convert.ToString(dttenanTable.Rows[0]["ComplainceName"]).ToLower();
             tenantCountry = Convert.ToInt32(dttenanTable.Rows[0]["tent_Country"]);
             tenantstate = Convert.ToInt32(dttenanTable.Rows[0]["tent_State"]);

         }

         if (complaint == "india")
         {

             // For "india" compliance the tax kind depends on location. A different country drops
             // IGST, the same state drops IGST, and a different state drops CGST and SGST. Other
             // compliance names leave every tax row as it came in.
             if (memberCountry != tenantCountry)
             {
                 #region remove igst tax for memberships

                 // POS bills never touch EntMemberships, either here or in the totals, so that
                 // array may be null for them. Any other bill type needs it non-null.
                 if (BillType != "pos")
                 {
                 for (int i = 0; i <= EntMemberships.Length - 1; i++)
                 {
                     if (EntMemberships[i].taxdetails != null)
                     {
                         // SingleOrDefault throws if a list holds more than one IGST row, so each
                         // payment must carry at most one.
                         TaxDetails entity1 = EntMemberships[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));

                         if (entity1 != null)
                         {
                             EntMemberships[i].taxdetails.Remove(entity1);
                         }
                     }  
                 }
                 }
                #endregion

                 #region remove igst for addtional payments
                 if (EntAdditionalPayments!=null)
                 {
                 for (int i = 0; i <EntAdditionalPayments.Length; i++)
                 {
                     if (EntAdditionalPayments[i].taxdetails != null)
                     {
                         TaxDetails entity1 = EntAdditionalPayments[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));

                         if (entity1 != null)
                         {
                             EntAdditionalPayments[i].taxdetails.Remove(entity1);
                         }
                      
                     }
                 
                 }
                 }
                 #endregion
             }
             else
             {

                 // Same state keeps CGST and SGST and drops IGST. The state codes are compared
                 // only when the countries already match.
                 if (memberstate == tenantstate)
                 {
                     if (BillType != "pos")
                     {
                     for (int i = 0; i <= EntMemberships.Length - 1; i++)
                     {
                         if (EntMemberships[i].taxdetails != null)
                         {
                             TaxDetails entity1 = EntMemberships[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));
                             if (entity1 != null)
                             {
                                 EntMemberships[i].taxdetails.Remove(entity1);
                             }
                         }
                     }
                     }
                    
                     if (EntAdditionalPayments != null)
                     {
                         for (int i = 0; i < EntAdditionalPayments.Length; i++)
                         {
                             if (EntAdditionalPayments[i].taxdetails != null)
                             {
                                 TaxDetails entity1 = EntAdditionalPayments[i].taxdetails.SingleOrDefault(r => (r.taxtype == "IGST"));

                                 if (entity1 != null)
                                 {
                                     EntAdditionalPayments[i].taxdetails.Remove(entity1);
                                 }

                             }

                         }
                     }

                   

                 }
                 else
                 {
                     if (BillType != "pos")
                     {
                     for (int i = 0; i <= EntMemberships.Length - 1; i++)
                     {
                         if (EntMemberships[i].taxdetails != null)
                         {
                             // Different state in the same country: CGST and SGST are stripped and
                             // IGST is left in place, so only the interstate levy is summed below.
                             EntMemberships[i].taxdetails = EntMemberships[i].taxdetails.Where(r => r.taxtype != "CGST" && r.taxtype != "SGST")
                                                                                 .ToList();
                         }
                     }
                     }
                     if (EntAdditionalPayments != null)
                     {
                         for (int i = 0; i < EntAdditionalPayments.Length; i++)
                         {
                             if (EntAdditionalPayments[i].taxdetails != null)
                             {
                                 EntAdditionalPayments[i].taxdetails = EntAdditionalPayments[i].taxdetails.Where(r => r.taxtype != "CGST" && r.taxtype != "SGST")
                                                                                 .ToList();
                             }

                         }
                     }
                 }
                

             }
         }

         #region Total Memebership Tax

         if (BillType != "pos")
         {
         for (int i = 0; i <= EntMemberships.Length - 1; i++)
         {

             if (EntMemberships[i].taxdetails != null)
             {
                 foreach (TaxDetails tx in EntMemberships[i].taxdetails)
                 {
                     // The membership base is Mepi_ActualAmount rounded to posdecimal, with empty
                     // or null treated as 0. Each tax row then adds its own rounded share, e.g.
                     // 1000 at 9% CGST plus 9% SGST gives 90 + 90 = 180.
                     string memadjustedamt = (EntMemberships[i].Mepi_ActualAmount == "" || EntMemberships[i].Mepi_ActualAmount == null) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount), posdecimal));
                     tax = tax + caluclateTaxSingleProduct(Convert.ToDecimal(memadjustedamt),
                         tx.percent);
                 }

             }



         }
         }

         #endregion



         #region additional payment total tax

         if (EntAdditionalPayments != null)
         {
             for (int i = 0; i < EntAdditionalPayments.Length; i++)
             {

                 if (EntAdditionalPayments[i].taxdetails != null)
                 {
                     foreach (TaxDetails tx in EntAdditionalPayments[i].taxdetails)
                     {
                         // Additional payments use adpy_comuteAmount unrounded, with empty or null
                         // treated as 0. A non-numeric string throws a FormatException.
                         tax = tax + caluclateTaxSingleProduct(
                             EntAdditionalPayments[i].adpy_comuteAmount == "" || EntAdditionalPayments[i].adpy_comuteAmount == null ? 0 : Convert.ToDecimal(EntAdditionalPayments[i].adpy_comuteAmount),
                             tx.percent);
                     }

                 }



             }
         }
         #endregion

         return tax;

     }

     public decimal caluclateTaxSingleProduct(decimal ProductCost, decimal Percent)
     {
         // Rounds each tax line on its own. Summing lines can therefore differ by a unit of
         // posdecimal from taxing the total; at 2 places, 333.33 at 9% gives 30.00.
         return Math.Round((ProductCost) * Percent / 100, posdecimal);

     }

     public int[] SaveAdditionalPayment()
     {
         int[] id = new int[] { };
         try
         {
             if (this.EntAdditionalPayments != null)
             {



                 // Saves nothing when the first entry is the "defaultadditionalpayments"
                 // placeholder or AddAdditionalpaymentamt is false. In that case an empty array is
                 // returned.
                 if (this.EntAdditionalPayments.Length > 0 && this.EntAdditionalPayments[0].adpy_Name != "defaultadditionalpayments" && this.AddAdditionalpaymentamt==true)
                 {

                     // Only the first payment's name sets IsPrepaidDepostAmount, even when several
                     // payments are saved.
                     IsPrepaidDepostAmount = (this.EntAdditionalPayments[0].adpy_Name.ToLower() == "digital wallet deposit amount" ? true : false);

                     id = new int[this.EntAdditionalPayments.Length];


                     DataTable dt = new DataTable();
                     dt.Columns.Add("adpy_tenantId");
                     dt.Columns.Add("adpy_BillNo");
                     dt.Columns.Add("adpy_Name");
                     dt.Columns.Add("adpy_Type");
                     dt.Columns.Add("adpy_comuteType");
                     dt.Columns.Add("adpy_comuteAmount");
                     dt.Columns.Add("adpy_multiplicity");
                     dt.Columns.Add("adpy_status");
                     dt.Columns.Add("adpy_MemberProductGroupID");
                     dt.Columns.Add("adpy_description");
                     dt.Columns.Add("adpy_ServiceOwner");
                     dt.Columns.Add("adpy_RateServices");
                     dt.Columns.Add("adpy_Comments");
                     dt.Columns.Add("adpy_discount");
                     dt.Columns.Add("adpy_Purchasedate");



                     // The table holds one row at a time. It is filled, inserted, and then cleared
                     // at the end of each pass, so every insert returns the id of exactly one
                     // payment and id[i] lines up with EntAdditionalPayments[i].
                     for (int i = 0; i < this.EntAdditionalPayments.Length; i++)
                     {
                         DataRow dr = dt.NewRow();


                         dr["adpy_tenantId"] = this.Tenantid;
                         dr["adpy_BillNo"] = this.Ins_BillingId;
                         // DataTable column names are case-insensitive, so "adpy_name" here writes
                         // to the "adpy_Name" column.
                         dr["adpy_name"] = EntAdditionalPayments[i].adpy_Name;
                         dr["adpy_Type"] = EntAdditionalPayments[i].adpy_Type;
                         dr["adpy_comuteType"] = EntAdditionalPayments[i].adpy_comuteType;
                         dr["adpy_comuteAmount"] = (EntAdditionalPayments[i].adpy_comuteAmount == "" || EntAdditionalPayments[i].adpy_comuteAmount == null) ? "0" : EntAdditionalPayments[i].adpy_comuteAmount;
                         dr["adpy_multiplicity"] = EntAdditionalPayments[i].adpy_multiplicity;
                         dr["adpy_status"] = "Available";
                         dr["adpy_MemberProductGroupID"] = this.Groupid;
                         dr["adpy_Description"] = EntAdditionalPayments[i].adpy_description;
                         dr["adpy_ServiceOwner"] = EntAdditionalPayments[i].adpy_ServiceOwner;
                         // "-1" from the caller means no value for both rate services and
                         // comments.
                         if (EntAdditionalPayments[i].adpy_RateServices == "-1")
                         {
                             dr["adpy_RateServices"] = null;
                         }
                         else
                         {
                             dr["adpy_RateServices"] = EntAdditionalPayments[i].adpy_RateServices;

                         }
                         if (EntAdditionalPayments[i].adpy_Comments == "-1")
                         {
                             dr["adpy_Comments"] = null;
                         }
                         else
                         {
                             dr["adpy_Comments"] = EntAdditionalPayments[i].adpy_Comments;

                         }

                         if (string.IsNullOrEmpty(EntAdditionalPayments[i].adpy_discount))
                         {
                             dr["adpy_discount"] = 0;
                         }

                         else
                         {
                             dr["adpy_discount"] = EntAdditionalPayments[i].adpy_discount;
                         }
                         dr["adpy_PurchaseDate"] = Common.ToDateTime(this.Purchasedate);
                         dt.Rows.Add(dr);


                         // The insert runs on the shared transaction. A failure throws, and the
                         // tax rows already queued for earlier payments stay in
                         // _dtAdditonalPaymentTaxTable.
                         id[i] = Save_BillingAdditionalWithServiceOwner(tran, dt);

                         //*************** Tax Details for additional payments********************

                         if (EntAdditionalPayments[i].taxdetails != null)
                         {
                             foreach (TaxDetails tx in EntAdditionalPayments[i].taxdetails)
                             {
                                 DataRow dr1 = _dtAdditonalPaymentTaxTable.NewRow();


                                 dr1["id"] = tx.id;
                                 dr1["groupid"] = tx.groupid;
                                 dr1["name"] = tx.name;
                                 dr1["groupname"] = tx.groupname;
                                 dr1["percent"] = tx.percent;
                                 dr1["companyid"] = tx.companyid;
                                 // Tax is recomputed from the value actually stored, where empty
                                 // is already "0". This keeps the saved tax in step with
                                 // getTotalTax for the same percent.
                                 dr1["value"] = caluclateTaxSingleProduct(
                                     Convert.ToDecimal(dr["adpy_comuteAmount"]),
                                     tx.percent);
                                 // Links each tax row to the id just returned for its payment, so
                                 // it must come after the insert above.
                                 dr1["additionalpaymentid"] = id[i];
                                 _dtAdditonalPaymentTaxTable.Rows.Add(dr1);


                             }

                         }




                         dt.Rows.Clear();




                     }


                     // Called with every id collected, after all payments and their tax rows have
                     // been queued.
                     UpdateAdditionalPayment(id);







                 }
             }
         }
         catch (Exception err)
         {
             throw err;
         }
         return id;


     }

     /// <summary>
     /// Writes one outward row for each additional payment that is a stock item, each giving out
     /// one unit. All rows in one call share a GroupRecord guid and a CreatedDate. Returns true
     /// without a database call when nothing qualifies.
     /// </summary>
     private bool SaveOutwardStock(ref string message)
     {
         bool flag = false;
         try
         {


             DataTable dtOutwardStock = new DataTable();
             DateTime now = CurrentDateTime;
             object guid = Guid.NewGuid();

             dtOutwardStock.Columns.Add("MemberId", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("CenterId", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("RecordType", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("GroupRecord", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("StockId", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("StockStatus", Type.GetType("System.Boolean"));
             dtOutwardStock.Columns.Add("AssignedStock", Type.GetType("System.Decimal"));
             dtOutwardStock.Columns.Add("GivenStock", Type.GetType("System.Decimal"));
             dtOutwardStock.Columns.Add("ReturnStock", Type.GetType("System.Decimal"));
             dtOutwardStock.Columns.Add("CreatedBy", Type.GetType("System.Int32"));
             dtOutwardStock.Columns.Add("CreatedByName", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("CreatedDate", Type.GetType("System.DateTime"));
             dtOutwardStock.Columns.Add("MemberRecordType", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("LotNo", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("SubLotNo", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("MfgDate", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("MfgBy", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("ExpDate", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("GroupId", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("BarcodeNo", Type.GetType("System.String"));
             dtOutwardStock.Columns.Add("EntryType", Type.GetType("System.String"));

             // EntAdditionalPayments must be non-null here, because unlike the other methods this
             // loop does not check for null.
             for (int i = 0; i < EntAdditionalPayments.Length; i++)
             {

                 // "notastock" in mfgby marks a service line that has no stock to move.
                 if (EntAdditionalPayments[i].mfgby != "notastock")
                 {
                     DataRow dr = dtOutwardStock.NewRow();
                     dr["MemberId"] = Convert.ToInt32(Memberid);
                     dr["CenterId"] = Convert.ToInt32(Tenantid);
                     dr["RecordType"] = "Outward";
                     dr["GroupRecord"] = guid;
                     dr["MemberProductInfoId"] = 0;
                     dr["StockId"] = EntAdditionalPayments[i].stockid;
                     dr["StockStatus"] = true;
                     dr["AssignedStock"] = 0;
                     dr["GivenStock"] = 1;
                     dr["ReturnStock"] = 0.0;
                     dr["CreatedBy"] = Convert.ToInt32(Userid);
                     dr["CreatedByName"] = createdByName;
                     dr["CreatedDate"] = now;
                     dr["MemberRecordType"] = "Purchase";
                     dr["LotNo"] = Convert.ToString(EntAdditionalPayments[i].mainlotno);
                     // The sub-lot number is the additional payment's own adpy_id.
                     dr["SubLotNo"] = Convert.ToString(EntAdditionalPayments[i].adpy_id);
                     dr["MfgDate"] = EntAdditionalPayments[i].mfgdate;
                     dr["MfgBy"] = "0";
                     dr["ExpDate"] = EntAdditionalPayments[i].expdate;
                     dr["GroupId"] = EntAdditionalPayments[i].groupid;
                     dr["BarcodeNo"] = null;
                     dr["EntryType"] = null;
                     dtOutwardStock.Rows.Add(dr);
                 }
             }
             if (dtOutwardStock.Rows.Count > 0)
             {
                 flag = OutwardStock_Insert(dtOutwardStock, ref message, tran);
             }
             else
             {
                 flag = true;
             }
         }
         catch (Exception ex)
         {
             flag = false;
             throw ex;
         }
         return flag;
     }


     /// <summary>
     /// Expects dt to hold exactly one payment row, as SaveAdditionalPayment builds it, and returns
     /// the id produced by the insert.
     /// </summary>
     public static int Save_BillingAdditionalWithServiceOwner(MySqlTransaction tran, DataTable dt)
     {
         MySqlParameter[] prams = GetParameter(dt);
         return MemberCommonDAL.Insert_BillingAdditionalPaymentWithServiceOwner(tran, prams);
     }

        /// <summary>
        /// Sends an SMS to the session owner (host user) of each given product info, but only when
        /// the branch setting SendSmsToSessionOwner is "yes" and active.
        /// </summary>
        public static void getSessionOwnerDetails(string[] MemberProductInfoIds, int tenantid, string sentBy)
        {
            DataTable dtParam = NORROFEN.Helper.get_gymParameter("SendSmsToSessionOwner", false, Convert.ToString(tenantid));
            if (dtParam.Rows.Count == 0 || Convert.ToString(dtParam.Rows[0]["prm_value"]).ToLower() != "yes" || Convert.ToString(dtParam.Rows[0]["prm_status"]).ToLower() != "active")
                return;
            using (DataTable dt = AldeRix.VelneVik.purchase.GetMemberDetails_WithHostUserid(string.Join(",", MemberProductInfoIds)))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string message = Convert.ToString(dr["MemberName"]) + " has purchased " + Convert.ToString(dr["ProductTypeName"]) + " from "
                        + Convert.ToDateTime(dr["ActivationDate"]).ToString("dd-MMM-yyyy") + " to " + Convert.ToDateTime(dr["ExpiryDate"]).ToString("dd-MMM-yyyy")
                        + " for " + Convert.ToString(dr["ProductAmount"]) + ".";
                    Common.SendSMS(Convert.ToString(dr["UserMobileNo"]), Convert.ToString(dr["MemberId"]), Convert.ToString(tenantid), message, sentBy, "0", "purchase", sentBy);
                }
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
                UpgradeBLL.SaveBillLink_Value(tran, Tenantid, Convert.ToInt32(mepiid), Ins_BillingId);
            }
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
    }
}
