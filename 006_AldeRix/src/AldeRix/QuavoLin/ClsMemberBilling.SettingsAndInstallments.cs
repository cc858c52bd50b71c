/*
 * Loads tenant and member settings into the fields of this billing object, and records advance and
 * free-period payments against a member contract, all through MySQL stored procedures. The setter
 * methods fill fields such as Enquirydate, Mpd, AutoEmailReceipt, the card-detail flags and
 * IsSendSmsToSessionOwner, which later calls in the class read. The save methods first work out
 * the next installment date through getnextinstallmentdateforcontract and then run their
 * procedures on the shared transaction tran. They therefore need tran open and MemberContractId,
 * AdvanceFreeFrom and AdvanceFreeTo already set. getSessionOwnerDetails does nothing unless
 * IsSendSmsToSessionOwner is true, a flag SetGlobalParameters can turn on, so that setter has to
 * run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MySql.Data.MySqlClient;
using System.Web;
using System.Web.Security;
using AldeRix.VelneVik;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.CylaRio;
using AldeRix.QuavoLin;
using System.Net.Mail;
using System.Diagnostics;
using Newtonsoft.Json;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Reads the member's common record inside the current transaction tran and copies
        /// meco_enquiryDate from the first row into Enquirydate. If no row comes back, or the
        /// column holds DBNull, Enquirydate keeps whatever value it already had.
        /// </summary>
        public void SetMemberEnquiryDate()
        {
            DataTable dt = new DataTable();
            MySqlParameter[] param=new MySqlParameter[3];
             param[0] = new MySqlParameter("@meco_commonid",Memberid);
            param[1]=new MySqlParameter("@meco_tenantid",Tenantid);
            param[2] = new MySqlParameter("@CurrentDate", Common.ToDate(CurrentDateTime));
            dt = MemberCommonDAL.GetMemberDetails(param,tran);
            if (dt.Rows.Count > 0)
            {
                if (!dt.Rows[0]["meco_enquiryDate"].Equals(DBNull.Value))
                {

                    Enquirydate = Convert.ToDateTime(dt.Rows[0]["meco_enquiryDate"]);
                }
            }
        }

        /// <summary>
        /// Fetches every parameter class named below for the tenant in one call and splits the
        /// first result table into one table per class. It then copies the values into instance
        /// fields. Each boolean flag here is only ever set to true, never back to false, so a flag
        /// already true stays true whatever the data says. Timings for the fetch, the split and the
        /// assignment go into _logtime, tagged with _guid.
        /// </summary>
        public void SetGlobalParameters()
        {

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
                // These strings must equal the prm_Class values in the data. The switch below
                // compares them lowercased, so "Activate Prepaid" is handled by case "activate
                // prepaid". A new class needs an entry here and a matching case.
                string[] prmClasses = { "MailParam", "AutoEmailReceipt", "mpd", "minsuspendbalance", "activationearlierthanpurchase", "ExternalReceiptNo", "backdatedentry", "sessionowner", "ExternalBillingNo", "contact_type", "keyfobstock", "sold_when_basemembership_available" ,"Activate Prepaid", "SendSmsToSessionOwner" };
                DataSet dsGlobalParam = new DataSet();

                Stopwatch stoplogic = Stopwatch.StartNew();
                // The class names are sent as one comma-joined string. The code below reads
                // Tables[0] as the parameter rows and Tables[1] only to test whether it has any
                // row.
                dsGlobalParam = MemberCommonDAL.gymparam_getall(string.Join(",", prmClasses), Convert.ToString(Tenantid));
                stoplogic.Stop();
                _logtime.Add(new LogTime() { time = stoplogic.ElapsedMilliseconds, functionname = "newpurchase:SetGlobalParameters:dsGlobalParam", guid = _guid });

                stoplogic = Stopwatch.StartNew();
                for (int i = 0; i < prmClasses.Length; i++)
                {
                    // A fresh view over the same parameter table is made for each class. ToTable
                    // copies only the rows whose prm_Class equals that class, so editing those
                    // copies later leaves dsGlobalParam unchanged.
                    DataView dvGlobalParam = new DataView(dsGlobalParam.Tables[0]);
                    dvGlobalParam.RowFilter = " prm_Class = '" + prmClasses[i] + "'";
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
                            // The Centralized session value counts as true only when it reads
                            // "true" after trimming and lowercasing. A missing value becomes an
                            // empty string and counts as false. This line needs
                            // HttpContext.Current, so the method depends on running inside a web
                            // request.
                            bool _iscentralized = Convert.ToString(HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true" ? true : false;
                            dtactivationdate = dvGlobalParam.ToTable();
                            // In centralized mode every activationearlierthanpurchase row is
                            // forced to 0 in its copied table. Activationearlierthenpurchasedate
                            // below then becomes 0 whatever the stored setting is.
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
                stoplogic.Stop();
                _logtime.Add(new LogTime() { time = stoplogic.ElapsedMilliseconds, functionname = "newpurchase:SetGlobalParameters:dsGlobalParam:DataViewLoop", guid = _guid });

                stoplogic = Stopwatch.StartNew();
                if (dsGlobalParam.Tables.Count > 0)
                {
                    // MailParam receives the whole filtered table, even when it has no rows,
                    // unlike the other fields, which are set only when a row exists.
                    MailParam = dtMailParam;

                    if (dtMpd.Rows.Count > 0)
                    {
                        // Mpd and MinsuspendBalance are kept as strings taken from the first row's
                        // prm_value. With no row they keep their previous values.
                        Mpd = dtMpd.Rows[0]["prm_value"].ToString();
                    }
                    if (dtMinBal.Rows.Count > 0)
                    {
                        MinsuspendBalance = dtMinBal.Rows[0]["prm_value"].ToString();
                    }
                    if (dtactivationdate.Rows.Count > 0)
                    {
                        // The value is parsed with Convert.ToInt32 on its string form. A DBNull
                        // value turns into an empty string, and that or any non-numeric text
                        // throws a FormatException, which propagates out of the method.
                        Activationearlierthenpurchasedate = Convert.ToInt32(dtactivationdate.Rows[0]["prm_value"].ToString());
                    }
                    // The yes/no parameters here and below set their flag only when the first
                    // row's prm_value is "yes" in any letter case. Any other value, including
                    // DBNull, leaves the flag as it was.
                    if (dtAutoEmailReceipt.Rows.Count > 0)
                    {
                        if (!dtAutoEmailReceipt.Rows[0]["prm_value"].Equals(DBNull.Value))
                        {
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
                            // Only a positive day count is stored. For example "3" sets
                            // xDaysBackdatedEntry to 3, while "0" or "-2" leaves its earlier value
                            // in place.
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
                    // cc_contact depends only on whether any contact_type parameter row exists. It
                    // becomes true when the tenant has no such row, and the row's value is never
                    // read.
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
                    if (dtkeyfob.Rows.Count > 0)
                    {
                        // The keyfob, base-membership, prepaid and session-owner SMS flags each
                        // need two things on the first row: prm_value equal to "yes" and
                        // prm_status equal to "active", both compared in lowercase.
                        if (Convert.ToString(dtkeyfob.Rows[0]["prm_value"]).ToLower() == "yes" && Convert.ToString(dtkeyfob.Rows[0]["prm_status"]).ToLower() == "active")
                        {
                            iskeyfobactive = true;
                        }
                    }
                    // Refund is enabled by the mere presence of any row in the second result
                    // table. No column of that table is inspected.
                    if (dsGlobalParam.Tables[1].Rows.Count > 0)
                    {
                        isrefundenable = true;
                    }
                    if (dtsold_when_basemembership_available.Rows.Count > 0)
                    {
                        if (Convert.ToString(dtsold_when_basemembership_available.Rows[0]["prm_value"]).ToLower() == "yes" && Convert.ToString(dtsold_when_basemembership_available.Rows[0]["prm_status"]).ToLower() == "active")
                        {
                            sold_when_basemembership_available = true;
                        }
                    }
                    if (dtActivatePrepaid.Rows.Count > 0)
                    {
                        if (Convert.ToString(dtActivatePrepaid.Rows[0]["prm_value"]).ToLower() == "yes" && Convert.ToString(dtActivatePrepaid.Rows[0]["prm_status"]).ToLower() == "active")
                        {
                            IsPrepaidEnable = true;
                        }
                    }
                    if (dtSendSmsToSessionOwner.Rows.Count > 0)
                    {
                        if (Convert.ToString(dtSendSmsToSessionOwner.Rows[0]["prm_value"]).ToLower() == "yes" && Convert.ToString(dtSendSmsToSessionOwner.Rows[0]["prm_status"]).ToLower() == "active")
                        {
                            IsSendSmsToSessionOwner = true;
                        }
                    }

                    stoplogic.Stop();
                    _logtime.Add(new LogTime() { time = stoplogic.ElapsedMilliseconds, functionname = "newpurchase:SetGlobalParameters:dsGlobalParam:AssignVariable", guid = _guid });

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores the first column of the first row returned for this tenant, within tran, into
        /// Groupid as a string. With no rows, Groupid keeps its previous value.
        /// </summary>
        public void SetBillingGroupID()
        {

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
        /// Records an advance or free-period payment for the member contract. The payment details
        /// come from deserializing the JSON string objectpaymenttype into ClsPaymentData. When
        /// paymentfor is "1" it runs Proc_updateFullRecurringpayment, and for a prepaid payment it
        /// also posts a deposit debit. When paymentfor is "2" it runs
        /// proc_recurringfreemonthmembership. For any other value no procedure runs and 0 is
        /// returned. The result is the scalar the procedure returns, converted to int.
        /// </summary>
        public int saveadvancepaymentforcontract(long billid, long receiptid, long paymentid, DateTime createddate, int createdby, string paymentfor, decimal recurringamaount)
        {
            int returnvalue = 0;
            var paymenttypeobject = JsonConvert.DeserializeObject<ClsPaymentData>(objectpaymenttype);
            string st_ChequeDate = null;
            // The next installment date is computed before any branching from AdvanceFreeFrom and
            // AdvanceFreeTo. Its read query therefore runs even when paymentfor matches neither
            // case.
            DateTime nextinstallmentdate = getnextinstallmentdateforcontract(AdvanceFreeFrom, AdvanceFreeTo);

            if (paymentfor == "1")
            {

                string paymentType = paymenttypeobject.Bipy_PaymentType.ToLower();
                // For the listed payment types with no cheque date given, the cheque date defaults
                // to CurrentDateTime. Otherwise the given date is kept, with an empty string
                // mapped to null. For example, type "Cash" with an empty date falls into the else
                // branch and yields null.
                if (string.IsNullOrEmpty(paymenttypeobject.Bipy_ChequeDate) && (paymentType == "cheque" || paymentType == "ecs" || paymentType == "cash recurring" || paymentType == "cc recurring" || paymentType == "credit card" || paymentType == "debit card" || paymentType == "neft" || paymentType == "rtgs"))
                {
                    st_ChequeDate = Convert.ToString(CurrentDateTime);
                }
                else
                {
                    st_ChequeDate = paymenttypeobject.Bipy_ChequeDate == "" ? null : paymenttypeobject.Bipy_ChequeDate;
                }

            }
            else
            {
                // For a paymentfor other than "1", the cheque date is always CurrentDateTime. The
                // creator comes from the createdby field of this object, not from the method's
                // createdby argument, and the created date is overwritten with CurrentDateTime.
                st_ChequeDate = Convert.ToString(CurrentDateTime);
                paymenttypeobject.Bipy_Createdby = Convert.ToString(this.createdby);
                paymenttypeobject.Bipy_CreatedDate = Convert.ToString(CurrentDateTime);
            }

            // The card number is replaced by the output of EncryptWithKey only for credit card and
            // debit card types. For any other type it is passed on exactly as received.
            if (!string.IsNullOrEmpty(paymenttypeobject.Bipy_CreaditCardNo))
            {
                if (paymenttypeobject.Bipy_PaymentType.ToLower() == "credit card" || paymenttypeobject.Bipy_PaymentType.ToLower() == "debit card")
                {
                    paymenttypeobject.Bipy_CreaditCardNo = EncryptWithKey(paymenttypeobject.Bipy_CreaditCardNo);
                }
            }

            try
            {


                // The same parameter array feeds both procedures, so the names must match what
                // each procedure declares. @createddate is taken from CurrentDateTime, not from
                // the createddate argument, and @Bipy_ChequeDate carries the string chosen above.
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
                    // The prepaid debit uses debitedamount, the createddate argument and
                    // MemberContractId. It is written on the same transaction tran, so it commits
                    // or rolls back together with the payment update.
                    returnvalue = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_updateFullRecurringpayment", param));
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
        /// Variant used when the payment itself is recorded through several payment modes
        /// elsewhere, so no payment details are sent here. When userdiscountpercentage is positive
        /// it runs Updatemembershipdetailsofdiscount with the discount values. Otherwise it runs
        /// Proc_updateFullRecurringpayment_multiplepayment. It returns the ExecuteNonQuery count
        /// from whichever ran.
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

                // Only one of the two procedures runs. The discount array adds @discountpercentage
                // and @discount but carries no @comment, so ReceiptComments reaches the database
                // only on the non-discount path.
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
        /// Works out the next installment date from the contract's advance and free periods. It
        /// reads those periods over a separate read connection, outside tran. Each candidate date
        /// is built from the first row's nextinstallmentDate by adding one day, adding N months and
        /// then subtracting one day. This keeps month-end alignment: a base on the 30th of a 30-day
        /// month becomes the 1st of the next month, then the 1st of the month after, then the last
        /// day of the next month. When no periods exist, the date is derived from
        /// nextinstallmentdatepublic and the Fromdate..Todate span.
        /// </summary>
        public DateTime getnextinstallmentdateforcontract_old(DateTime Fromdate, DateTime Todate)
        {
            DateTime installmentdate = DateTime.Now;
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = {  new MySqlParameter("@membercontractid",  MemberContractId),
                                            new MySqlParameter("@memberid",  Memberid),
                                            new MySqlParameter("@tenantid",  Tenantid),
                                        };
                dt = SqlHelper.ExecuteDataset(DataProvider.GetConnection_Read(), "proc_getAdvanceandfreeperiodforcontract", param).Tables[0];


                if (dt.Rows.Count > 0)
                {
                    // Branch for when the stored next installment date equals Fromdate. Row z is
                    // expected to start z+1 months after the base. At the first row whose FromDate
                    // differs, that candidate becomes the result and the loop stops. If every row
                    // lines up, the last row z gives the base plus z+2 months, one cycle past the
                    // final period.
                    if (Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]) == Fromdate)
                    {

                        for (int z = 0; z < dt.Rows.Count; z++)
                        {
                            DateTime ss = Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]);
                            ss = ss.AddDays(1);
                            ss = ss.AddMonths((z + 1));

                            if (ss.AddDays(-1) != Convert.ToDateTime(dt.Rows[z]["FromDate"]))
                            {
                                ss = Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]);
                                ss = ss.AddDays(1);
                                ss = ss.AddMonths((z + 1));
                                installmentdate = ss.AddDays(-1);
                                break;
                            }
                            if (z == 0)
                            {
                                // At z == 0, the starting point depends on
                                // nextinstallmentdatepublic. If it is earlier than the first
                                // period's FromDate, the date is one month on from that FromDate.
                                // Otherwise it is one month on from the stored base.
                                if (nextinstallmentdatepublic < Convert.ToDateTime(dt.Rows[z]["FromDate"]))
                                {
                                    ss = Convert.ToDateTime(dt.Rows[z]["FromDate"]);
                                    ss = ss.AddDays(1);
                                    ss = ss.AddMonths((z + 1));
                                    installmentdate = ss.AddDays(-1);
                                }
                                else
                                {
                                    ss = Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]);
                                    ss = ss.AddDays(1);
                                    ss = ss.AddMonths((z + 1));
                                    installmentdate = ss.AddDays(-1);
                                }
                            }
                            else if (z == (dt.Rows.Count) - 1)
                            {
                                ss = Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]);
                                ss = ss.AddDays(1);
                                ss = ss.AddMonths((z + 2));
                                installmentdate = ss.AddDays(-1);
                            }
                        }
                    }
                    else
                    {

                        // Branch for when the stored next installment date differs from Fromdate.
                        // Any mismatch found at z == 0 ends with nextinstallmentdatepublic. A
                        // mismatch with row z's FromDate at a later z gives the base plus z+1
                        // months.
                        for (int z = 0; z < dt.Rows.Count; z++)
                        {
                            DateTime ss = Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]);
                            ss = ss.AddDays(1);
                            ss = ss.AddMonths((z + 1));

                            if (ss.AddDays(-1) != Fromdate)
                            {
                                ss = Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]);
                                ss = ss.AddDays(1);
                                ss = ss.AddMonths((z + 1));

                                if (ss.AddDays(-1) != Convert.ToDateTime(dt.Rows[z]["FromDate"]))
                                {
                                    if (z == 0)
                                    {
                                        installmentdate = nextinstallmentdatepublic;
                                    }
                                    else
                                    {
                                        ss = Convert.ToDateTime(dt.Rows[0]["nextinstallmentDate"]);
                                        ss = ss.AddDays(1);
                                        ss = ss.AddMonths((z + 1));
                                        installmentdate = ss.AddDays(-1);
                                    }
                                    break;
                                }
                                else
                                {
                                    if (z == 0)
                                    {
                                        installmentdate = nextinstallmentdatepublic;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (z == 0)
                                {
                                    installmentdate = nextinstallmentdatepublic;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no stored periods, the count of calendar months spanned by
                    // Fromdate..Todate, inclusive, is added when nextinstallmentdatepublic equals
                    // Fromdate. For example, a Fromdate in November and a Todate in January of the
                    // next year gives 1 - 11 + 12 + 1 = 3 months. Otherwise
                    // nextinstallmentdatepublic is returned unchanged.
                    if (nextinstallmentdatepublic == Fromdate)
                    {
                        int month = Todate.Month - Fromdate.Month + (12 * (Todate.Year - Fromdate.Year)) + 1;
                        DateTime ss = nextinstallmentdatepublic.AddDays(1);
                        ss = ss.AddMonths(month);
                        installmentdate = ss.AddDays(-1);
                    }
                    else
                    {
                        installmentdate = nextinstallmentdatepublic;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return installmentdate;
        }

        /// <summary>
        /// Asks GetNextBillingCycleAvialableslot for the first free billing slot given the period
        /// bounds. The bounds are sent as yyyy-MM-dd strings, so any time of day is dropped. The
        /// query runs on a read connection, not tran. With no row returned, the result is
        /// DateTime.Now, including the current time.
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
        /// Chooses the installment date after a bill cancellation without touching the database. If
        /// nextinstallmentdatepublic is later than Fromdate, Fromdate is returned. Otherwise
        /// Fromdate is compared with today by calendar day only. A Fromdate after today returns
        /// nextinstallmentdatepublic, and today or earlier returns Fromdate.
        /// </summary>
        public DateTime getnextinstallmentdateforcontractafterbillcancel(DateTime Fromdate, DateTime Todate)
        {
            DateTime installmentdate = DateTime.Now;



            if (nextinstallmentdatepublic > Fromdate)
            {
                installmentdate = Fromdate;
            }
            else
            {
                // Formatting to dd-MMM-yyyy and parsing back strips the time of day. For example,
                // a Fromdate of today at 15:00 and a now of today at 09:00 compare as equal, so
                // the result is Fromdate.
                if (Convert.ToDateTime(Fromdate.ToString("dd-MMM-yyyy")) > Convert.ToDateTime(DateTime.Now.ToString("dd-MMM-yyyy")))
                {
                    installmentdate = nextinstallmentdatepublic;
                }
                else
                {
                    installmentdate = Fromdate;
                }
            }

            return installmentdate;
        }


        /// <summary>
        /// Sets iscreditcarddeailscompulsory and isdebitcarddeailscompulsory from the tenant's
        /// payment-type table. A nonzero paty_isrequired gives true and 0 gives false. A type with
        /// no row leaves its flag unchanged, and if a type appears in more than one row, the last
        /// row read wins.
        /// </summary>
        public void SetCreditAndDebitFieldsReqOrNot()
        {

            DataTable dtpaytype = global::QuavoLin.ClsHelper.get_paymentType(Tenantid);
            if (dtpaytype.Rows.Count > 0)
            {
                DataView dvpaytype = new DataView(dtpaytype);
                // The filter keeps only the two card types, and the loop below then tells them
                // apart by lowercased name.
                dvpaytype.RowFilter = " paty_type='credit card' OR paty_type='debit card' ";
                DataTable dtfiltered = dvpaytype.ToTable();
                if (dtfiltered.Rows.Count > 0)
                {
                    for (int i = 0; i < dtfiltered.Rows.Count; i++)
                    {
                        if (Convert.ToString(dtfiltered.Rows[i]["paty_type"]).ToLower() == "credit card")
                        {
                            iscreditcarddeailscompulsory = Convert.ToBoolean((Convert.ToInt32(dtfiltered.Rows[i]["paty_isrequired"])));
                        }
                        else if (Convert.ToString(dtfiltered.Rows[i]["paty_type"]).ToLower() == "debit card")
                        {

                            isdebitcarddeailscompulsory = Convert.ToBoolean((Convert.ToInt32(dtfiltered.Rows[i]["paty_isrequired"])));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it uses no instance state. It opens its own connection from
        /// DataProvider.GetConnection rather than using tran, so its update commits apart from any
        /// billing transaction in progress. createddate is sent as text in 12-hour format with
        /// AM/PM, and canceldate is passed through as the string given. It returns the procedure's
        /// scalar result as an int.
        /// </summary>
        public static int UpdateMemberProductStatus(int billid, int tenantid, string comment, int createdby, DateTime createddate, string recordfrom, string expiryreason, int status, string canceldate)
        {
            MySqlParameter[] param = {  new MySqlParameter("@BillId",billid),
		                            new MySqlParameter("@tenantId",tenantid),
                                    new MySqlParameter("@Comments",comment),
                                    new MySqlParameter("@Createdby",createdby),
                                    new MySqlParameter("@CreatedDate",createddate.ToString("dd-MMM-yyyy hh:mm tt")),
                                    new MySqlParameter("@RecordFrom",recordfrom),
                                    new MySqlParameter("@peah_ExpiryReason",expiryreason),
                                    new MySqlParameter("@status",status),
                                    new MySqlParameter("@peah_canceldate",canceldate)
			                                           };
            using (MySqlConnection objConn = DataProvider.GetConnection())
            {
                return Convert.ToInt32(
                        SqlHelper.ExecuteScalar(objConn, "proc_updateMemberproductInfo_Status", param)
                        );
            }
        }

        /// <summary>
        /// Builds one SMS entry per row returned for the given product info ids and hands the list
        /// to SendSMSToSessionOwners. The ids are joined into one comma-separated string for the
        /// lookup, so an empty array sends an empty string.
        /// </summary>
        public void getSessionOwnerDetails(string[] MemberProductInfoIds, int tenantid,string sentBy)
        {
            if (IsSendSmsToSessionOwner)
            {
                string _smproids = string.Join(",", MemberProductInfoIds);

                using (System.Data.DataTable dt = purchase.GetMemberDetails_WithHostUserid(_smproids))
                {
                    if (dt.Rows.Count > 0)
                    {
                        List<Cls_SMS_Email_To_SessionOwner_Entity> _sessionOwners = new List<Cls_SMS_Email_To_SessionOwner_Entity>();
                        // The member name is looked up once, using the MemberId of the first row,
                        // and reused for every entry. If that lookup returns no row, Rows[0]
                        // throws before any message is sent.
                        using (DataTable _dtmem = MemberCommonDAL.MEMBERCOMMON_BY_MEMBERID(Convert.ToInt32(dt.Rows[0]["MemberId"])))
                        {
                            string _Membername = string.Concat(Convert.ToString(_dtmem.Rows[0]["meco_FirstName"]), " ", Convert.ToString(_dtmem.Rows[0]["meco_Lastname"]));
                            for (int i = 0; i <= dt.Rows.Count - 1; i++)
                            {
                                _sessionOwners.Add(new Cls_SMS_Email_To_SessionOwner_Entity()
                                {
                                    MemberId = Convert.ToInt32(dt.Rows[i]["MemberId"]),
                                    MemberName = _Membername,
                                    TotalAmount = Convert.ToString(dt.Rows[i]["ProductAmount"]),
                                    CompanyId = Convert.ToInt32(dt.Rows[i]["CompanyId"]),
                                    TenantId = Convert.ToInt32(dt.Rows[i]["TenantId"]),
                                    HostUserId = Convert.ToInt32(dt.Rows[i]["HostUserId"]),
                                    ProductTypeName = Convert.ToString(dt.Rows[i]["ProductTypeName"]),
                                    ActivationDate = Convert.ToDateTime(dt.Rows[i]["ActivationDate"]),
                                    ExpiryDate = Convert.ToDateTime(dt.Rows[i]["ExpiryDate"]),
                                    UserFirstname = Convert.ToString(dt.Rows[i]["UserFirstname"]),
                                    UserLastName = Convert.ToString(dt.Rows[i]["UserLastName"])
                                });
                            }
                        }
                        // The send happens only when the lookup returned at least one row, and it
                        // receives the tenantid and sentBy given to this method.
                        SendSMSToSessionOwners(_sessionOwners, tenantid, sentBy);
                    }
                }
            }
        }
    }

}
