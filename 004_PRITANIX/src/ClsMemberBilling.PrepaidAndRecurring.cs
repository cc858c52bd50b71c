/*
 * Debits a member's prepaid balance when a bill is paid with the "prepaid" payment type, and
 * writes the receipt, payment, group and link records for recurring contract billing through
 * stored procedures. Most methods take their inputs from instance fields of the partial class
 * (tran, Tenantid, Memberid, MemberContractId, Groupid, Purchasedate and the numbering fields
 * strNewNumber and strGeneratedNo), so callers must set those fields before calling. The two
 * prepaid debit methods each handle one payment row (dtrow): every call checks the balance against
 * the whole prepaid total and writes a ledger entry, and only the call flagged islastcounter
 * reduces the stored balance. CreateContractBalancePaymentReceipt drives the recurring helpers one
 * data row at a time, in a fixed order, and commits each row separately when usetransaction is
 * set.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using NORROFEN;
using Newtonsoft.Json;
using AldeRix.CylaRio;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        #region Methods
        #region DebitPrepaidfunction
        /// <summary>
        /// Checks and debits the member's common prepaid balance for one payment row. It sums every
        /// prepaid entry in Payment_Data, not just dtrow, so all calls for the same bill compare
        /// the same total against the same stored balance. The stored balance is reduced only on
        /// the call where islastcounter is true. Nothing happens when prepaid is disabled for
        /// Tenantid or when IsPrepaidDepostAmount is true. Results come only through side effects
        /// and the debitcounter field.
        /// </summary>
        public object Debit_Prepaid(MySqlTransaction tran, string paymentid, string recieptid, DataRow dtrow, string[] Payment_Data, string[] Payment_Header, string MemberID, string BillingId, string companyid, string createddate, bool islastcounter)
        {
            // objDebit is never reassigned, so the method returns null on every path.
            object objDebit = null;

        
                bool ispreapidvalid;
                // The tenant-level switch gates all of the work. When it is off, no balance is
                // read and no exception is thrown.
                ispreapidvalid = IsPrepaidEnable(Convert.ToString(Tenantid));
                if (ispreapidvalid)
                {
                    Double sumpayemnt = 0.0d;
                    string adpy_fkBillId = null;
                    bool isprepaidenterd = false;
                    decimal GymMemberBalance = 0;
                    decimal prevmemcomBalance = 0;
                    string balanceamount = null;
                    DataTable dt = new DataTable();
                    // Takes Balance from the first row of the first result table. If the member
                    // has no row, Rows[0] throws, and the exception ends the whole debit.
                    string memberbalance = Convert.ToString((SqlHelper.ExecuteDataset(tran, "Gym_MemberCommon_Get_Data", MemberID, Tenantid)).Tables[0].Rows[0]["Balance"]);
                    // A NULL or DBNull balance becomes an empty string after Convert.ToString, so
                    // it is treated as 0 rather than failing the decimal conversion.
                    GymMemberBalance = Convert.ToDecimal(string.IsNullOrEmpty(memberbalance) ? "0" : memberbalance);
                    // When IsPrepaidDepostAmount is true, the method reads the balance and then
                    // stops, writing nothing.
                    if (IsPrepaidDepostAmount == false)
                    {
                        string strremarks = string.Empty;
                        string AdditionalPaymentNames = string.Empty;
                        string strnoteid = string.Empty;
                        // Each Membership_Data entry is one record with fields separated by
                        // "#@@#". The position of membership_productname comes from
                        // Membership_Header. If that header is missing, Array.IndexOf returns -1
                        // and the indexing throws.
                        if (Membership_Data != null)
                        {
                            if (Membership_Data.Length > 0)
                            {
                                for (int j = 0; j <= Membership_Data.Length - 1; j++)
                                {
                                    if (AdditionalPaymentNames.Length > 0)
                                    {
                                        AdditionalPaymentNames = AdditionalPaymentNames + "," + Convert.ToString(Membership_Data[j].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_productname")]).Trim().ToLower();
                                    }
                                    else
                                    {
                                        AdditionalPaymentNames = Convert.ToString(Membership_Data[j].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_productname")]).Trim().ToLower();
                                    }
                                }
                            }
                        }

                        // Additional payment names are collected the same way, using the adpy_name
                        // column from AdditionalPayment_Header, trimmed, lower-cased and
                        // comma-joined.
                        if (AdditionalPayment_Data != null)
                        {
                            if (AdditionalPayment_Data.Length > 0)
                            {
                                for (int k = 0; k <= AdditionalPayment_Data.Length - 1; k++)
                                {
                                    if (strremarks.Length > 0)
                                    {
                                        strremarks = strremarks + "," + Convert.ToString(AdditionalPayment_Data[k].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_name")]).Trim().ToLower();
                                    }
                                    else
                                    {
                                        strremarks = Convert.ToString(AdditionalPayment_Data[k].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_name")]).Trim().ToLower();
                                    }
                                }
                            }
                        }

                        // The note text passed to the ledger is the membership names followed
                        // directly by the additional-payment names, or only the latter when there
                        // are no membership names.
                        if (AdditionalPaymentNames.Length > 0)
                        {
                            strnoteid = AdditionalPaymentNames + strremarks;
                        }
                        else
                        {
                            strnoteid = strremarks;
                        }

                        // Totals all rows whose paymenttype is "prepaid", compared
                        // case-insensitively after trimming. Example: rows prepaid 300, cash 200,
                        // prepaid 100 give sumpayemnt 400 and set isprepaidenterd.
                        for (int i = 0; i <= Payment_Data.Length - 1; i++)
                        {
                            string strpaymenttype = Convert.ToString(Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "paymenttype")]).Trim().ToLower();
                            Double sumpayemntintable = 0.0d;
                            if (strpaymenttype == "prepaid")
                            {
                                sumpayemntintable = Convert.ToDouble(Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "amountpaid")].Trim());
                                sumpayemnt = sumpayemnt + sumpayemntintable;
                                isprepaidenterd = true;
                            }
                        }

                        if (isprepaidenterd)
                        {
                        
                                if (ispreapidvalid)
                                {
                                    // The balance must cover the whole prepaid total, and that
                                    // total must be above zero. Prepaid rows that add up to 0
                                    // therefore throw the low-balance exception. The decimal
                                    // balance is compared as a double. The non-short-circuit &
                                    // evaluates both sides, which has no side effects here.
                                    if (Convert.ToDouble(GymMemberBalance) >= sumpayemnt & sumpayemnt > 0)
                                    {
                                        // Rows of other payment types pass the balance check but
                                        // write no ledger entry. Only a prepaid row records a
                                        // debit.
                                        if (Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "prepaid")
                                        {
                                            // adpy_fkBillId receives this row's paid amount as
                                            // text, and that value is what is passed to the
                                            // deposit transaction.
                                            adpy_fkBillId = Convert.ToString(dtrow["Bipy_AmountPaid"]).Trim();

                                            Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), MemberID, adpy_fkBillId, recieptid, paymentid, "", "", "debit", BillingId, companyid, createddate, strnoteid,0);
                                            // debitcounter goes up once for each ledger entry and
                                            // once more for the balance update on the last call.
                                            debitcounter = debitcounter + 1;
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Your prepaid balance is low.");
                                    }
                                }
                                else
                                {
                                    throw new Exception("prepaid not configured for this center.");
                                }
                            
                        }

                        // Because the stored balance changes only here, earlier calls in the same
                        // transaction still see the balance before any debit. Example: balance 500
                        // with prepaid rows 300 and 100. Each call checks 500 >= 400, two ledger
                        // entries of 300 and 100 are written, and the last call reduces the
                        // balance by 400, leaving 100.
                        if (islastcounter & isprepaidenterd)
                        {
                            if (ispreapidvalid)
                            {
                                Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), MemberID, "debit", sumpayemnt);

                                debitcounter = debitcounter + 1;
                            }
                            else
                            {
                                throw new Exception("prepaid not configured for this center.");
                            }
                        }
                    }
                }
            return objDebit;
        }

        /// <summary>
        /// Handles the same per-row prepaid debit as Debit_Prepaid. Here the switch is checked for
        /// BillForId, prepaid amounts are summed from the EntPayment entities, and the balance can
        /// come from a contract wallet when usecontractdigtalwallet is set. Ledger entries are
        /// written with the payment type and a "cleared" status. The common member balance is
        /// reduced by the full total when islastcounter is true.
        /// </summary>
        public void _Debit_Prepaid(MySqlTransaction tran, string paymentid, string recieptid, DataRow dtrow, string[] Payment_Data, string[] Payment_Header, string MemberID, string BillingId, string companyid, string createddate, bool islastcounter)
        {
                bool ispreapidvalid;
                // Enablement is looked up with BillForId here, while Debit_Prepaid uses Tenantid.
                ispreapidvalid = IsPrepaidEnable(Convert.ToString(BillForId));
                if (ispreapidvalid)
                {
                    Double sumpayemnt = 0.0d;
                    string adpy_fkBillId = null;
                    bool isprepaidenterd = false;
                    decimal GymMemberBalance = 0;
                    decimal prevmemcomBalance = 0;
                    string balanceamount = null;
                    DataTable dt = new DataTable();
                string contractwalletbalance = "";
                decimal contractwalletbal = 0;

                // Only one of the two balances is loaded. The other stays 0, so the later
                // comparison uses whichever source the flag selects.
                if (usecontractdigtalwallet)
                {
                    // Reads the wallet balance for this member and MemberContractId. An empty
                    // result throws on Rows[0]. NULL or DBNull becomes 0, as in the member-balance
                    // path.
                    contractwalletbalance = Convert.ToString((SqlHelper.ExecuteDataset(tran, "Proc_GetContractDeposit", MemberID, MemberContractId)).Tables[0].Rows[0]["Contractwalletbalance"]);
                    contractwalletbal = Convert.ToDecimal(string.IsNullOrEmpty(contractwalletbalance) ? "0" : contractwalletbalance);
                }
                else
                {
                    string memberbalance = Convert.ToString((SqlHelper.ExecuteDataset(tran, "Gym_MemberCommon_Get_Data", MemberID, Tenantid)).Tables[0].Rows[0]["Balance"]);
                    GymMemberBalance = Convert.ToDecimal(string.IsNullOrEmpty(memberbalance) ? "0" : memberbalance);
                }
                string memcomments = string.Empty;
                    string AdditionalPaymentNames = string.Empty;
                    string strnoteid = string.Empty;

                    AdditionalPaymentNames = "";
                    memcomments = "";
                    // The ledger note defaults to productselected. Any positive MemberContractId
                    // replaces it with a fixed contract text.
                    strnoteid = productselected;
                    if (MemberContractId > 0)
                    {
                         strnoteid ="Advance contract payment";
                    }
                    // Sums Bipy_AmountPaid over every EntPayment entry whose type is "prepaid".
                    // Example: entries prepaid 250 and card 100 give 250.
                    for (int i = 0; i < EntPayment.Length; i++)
                    {
                        string strpaymenttype = Convert.ToString(EntPayment[i].Bipy_PaymentType).Trim().ToLower();
                        Double sumpayemntintable = 0.0d;
                        if (strpaymenttype == "prepaid")
                        {
                            sumpayemntintable = Convert.ToDouble(EntPayment[i].Bipy_AmountPaid);
                            sumpayemnt = sumpayemnt + sumpayemntintable;
                            isprepaidenterd = true;
                        }
                    }

                    if (isprepaidenterd)
                    {
                        if (!usecontractdigtalwallet)
                        {
                            // The digital-wallet permission is checked only for the member-balance
                            // path, and only when a prepaid amount is present. Without the right,
                            // the whole operation fails before any ledger write.
                            if (!ClsHelper.HasAccessToGiveAdvancePaymentFromDigitalWallet(Convert.ToString(Userid), Convert.ToString(companyid), Convert.ToString(Tenantid)))
                            {
                                throw new Exception("You don't have rights to give advance payment from digital wallet.");
                            }
                            if (ispreapidvalid)
                            {
                                    // As in Debit_Prepaid, the member balance must cover the full
                                    // prepaid total, and that total must be positive.
                                    if (Convert.ToDouble(GymMemberBalance) >= sumpayemnt & sumpayemnt > 0)
                                    {
                                        if (Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "prepaid")
                                        {
                                            adpy_fkBillId = Convert.ToString(dtrow["Bipy_AmountPaid"]).Trim();
                                            // Writes the ledger entry with contract id 0, so it is
                                            // tied to the member balance rather than a contract
                                            // wallet.
                                            Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), MemberID, adpy_fkBillId, recieptid, paymentid, Convert.ToString(dtrow["Bipy_PaymentType"]).Trim(), "cleared", "debit", BillingId, companyid, createddate, strnoteid, 0);
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Your prepaid balance is low.");
                                    }
                                
                            }
                            else
                            {
                                throw new Exception("prepaid not configured for this center.");
                            }
                        }
                        else
                        {
                            // The contract wallet must hold at least the full prepaid total, and
                            // the total must be positive, or the low-balance exception is thrown.
                            if (Convert.ToDouble(contractwalletbal) >= sumpayemnt & sumpayemnt > 0)
                            {
                            if (Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "prepaid")
                            {
                                adpy_fkBillId = Convert.ToString(dtrow["Bipy_AmountPaid"]).Trim();

                                if (usecontractdigtalwallet)
                                {
                                    // Passes MemberContractId so the debit is recorded against the
                                    // contract wallet.
                                    Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), MemberID, adpy_fkBillId, recieptid, paymentid, Convert.ToString(dtrow["Bipy_PaymentType"]).Trim(), "cleared", "debit", BillingId, companyid, createddate, strnoteid, MemberContractId);
                                }
                                else
                                {
                                    Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), MemberID, adpy_fkBillId, recieptid, paymentid, Convert.ToString(dtrow["Bipy_PaymentType"]).Trim(), "cleared", "debit", BillingId, companyid, createddate, strnoteid, 0);
                                }
                            }
                            }
                            else
                            {
                                throw new Exception("Your prepaid balance is low.");
                            }
                        }
                    }

                    // This update runs whenever islastcounter is true and a prepaid amount exists,
                    // whichever balance source was used for the check above.
                    if (islastcounter & isprepaidenterd)
                    {
                        if (ispreapidvalid)
                        {
                            Update_gym_membercommonbalance(tran, Convert.ToString(Tenantid), MemberID, "debit", sumpayemnt);
                        }
                        else
                        {
                            throw new Exception("prepaid not configured for this center.");
                        }
                    }
                }
        }
        /// <summary>
        /// Applies a debit or credit of the given amount to the member's common balance through
        /// MemberCommonDAL, inside the caller's transaction. It returns the DAL's integer result.
        /// The tran_type string, such as "debit", is passed through unchanged. Any exception from
        /// the DAL reaches the caller.
        /// </summary>
        public int Update_gym_membercommonbalance(MySqlTransaction tran, string tenantid, string memberid, string trantype, double amount)
        {
            int retval = 0;
            try
            {
                MySqlParameter[] param = new MySqlParameter[4];
                param[0] = new MySqlParameter("@meco_commonid", memberid);
                param[1] = new MySqlParameter("@tenantid", tenantid);
                param[2] = new MySqlParameter("@tran_type", trantype);
                param[3] = new MySqlParameter("@amount", amount);
                retval = NORROFEN.MemberCommonDAL.Update_gym_membercommon_balance(tran, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retval;
        }
        #endregion
        /// <summary>
        /// Builds an empty payment DataTable with 42 columns and no rows. Columns added by name
        /// only are typed as string, so callers store amounts and dates as text. The names match
        /// the fields read from dtrow above, such as Bipy_PaymentType and Bipy_AmountPaid.
        /// </summary>
        private DataTable GetPaymentTable()
        {
            DataTable dtPaymentTable = new DataTable();
            dtPaymentTable.Columns.Add("Bipy_tenantId");
            dtPaymentTable.Columns.Add("Bipy_BillNo");
            dtPaymentTable.Columns.Add("Bipy_AmountPaid");
            dtPaymentTable.Columns.Add("Bipy_PaymentType");
            dtPaymentTable.Columns.Add("Bipy_bankName");
            dtPaymentTable.Columns.Add("Bipy_branchName");
            dtPaymentTable.Columns.Add("Bipy_CreditCardType");
            dtPaymentTable.Columns.Add("Bipy_CreaditCardNo");
            dtPaymentTable.Columns.Add("Bipy_AuthenticNo");
            dtPaymentTable.Columns.Add("Bipy_issueBank");
            dtPaymentTable.Columns.Add("Bipy_Createdby");
            dtPaymentTable.Columns.Add("Bipy_CreatedDate");
            dtPaymentTable.Columns.Add("Bipy_ChequeDate");
            dtPaymentTable.Columns.Add("Bipy_ChequeNo");
            dtPaymentTable.Columns.Add("Bipy_ChequeStatus");
            dtPaymentTable.Columns.Add("Bipy_BillComments");
            dtPaymentTable.Columns.Add("Bipy_col1");
            dtPaymentTable.Columns.Add("Bipy_col2");
            dtPaymentTable.Columns.Add("Bipy_col3");
            dtPaymentTable.Columns.Add("Bipy_col4");
            dtPaymentTable.Columns.Add("Bipy_col5");
            dtPaymentTable.Columns.Add("Bipy_col6");
            dtPaymentTable.Columns.Add("Bipy_col7");
            dtPaymentTable.Columns.Add("Bipy_col8");
            dtPaymentTable.Columns.Add("Bipy_col9");
            dtPaymentTable.Columns.Add("Bipy_col10");
            dtPaymentTable.Columns.Add("Bipy_col11");
            dtPaymentTable.Columns.Add("Bipy_col12");
            dtPaymentTable.Columns.Add("Bipy_col13");
            dtPaymentTable.Columns.Add("Bipy_col14");
            dtPaymentTable.Columns.Add("Bipy_col15");
            dtPaymentTable.Columns.Add("Bipy_col16");
            dtPaymentTable.Columns.Add("Bipy_col17");
            dtPaymentTable.Columns.Add("Bipy_col18");
            dtPaymentTable.Columns.Add("Bipy_col19");
            dtPaymentTable.Columns.Add("Bipy_col20");
            dtPaymentTable.Columns.Add("Bipy_col21");
            dtPaymentTable.Columns.Add("Bipy_col22");
            dtPaymentTable.Columns.Add("Bipy_col23");
            dtPaymentTable.Columns.Add("Bipy_col24");
            dtPaymentTable.Columns.Add("Bipy_col25");
            dtPaymentTable.Columns.Add("Bipy_PaymentTerminal");          
            return dtPaymentTable;
        }
        /// <summary>
        /// Maps a date to its half-month period and returns "from~~to" in dd-MMM-yyyy form. Days
        /// 1–15 map to 01–15 of that month, and days 16 onward map to 16 through the month's last
        /// day. Example: the 20th of a 29-day month gives
        /// "16-&lt;Mon&gt;-&lt;yyyy&gt;~~29-&lt;Mon&gt;-&lt;yyyy&gt;". Parsing and month
        /// abbreviations follow the current culture, and an unparsable string throws
        /// FormatException.
        /// </summary>
        public static string getDateRange_forbillclosing(string strdate)
        {
            string fromdate = "";
            string todate = "";
            DateTime dt = Convert.ToDateTime(strdate);
            if (dt.Day <= 15)
            {
                fromdate = "01" + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));
                todate = "15" + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));
            }
            else
            {
                fromdate = "16" + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));
                // DaysInMonth accounts for month length and leap years, so the second half ends on
                // the 28th, 29th, 30th or 31st.
                todate = Convert.ToString(DateTime.DaysInMonth(dt.Year, dt.Month)) + "-" + Convert.ToString(dt.ToString("MMM")) + "-" + Convert.ToString(dt.ToString("yyyy"));
            }

            return fromdate + "~~" + todate;
        }
        #region reccuringbilling
       /// <summary>
       /// Inserts the member product record for a contract purchase and returns the first result
       /// table. It reads the fields tran, Groupid, Purchasedate, Tenantid, MemberContractId,
       /// Memberid and membershipcomment. Groupid should be set first, for example by SaveGroup.
       /// </summary>
       private DataTable SaveMembership_Recurring(string strGUID, DateTime ActivationDate, DateTime ExpiryDate)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] param = new MySqlParameter[11];
            param[0] = new MySqlParameter("@Mepi_Status", 1);
            // With the literal 0, C# would choose the MySqlParameter(string, MySqlDbType)
            // overload, because a constant 0 converts implicitly to any enum. Casting to object
            // keeps 0 as the parameter value. The literal 1 above has no such conversion, so it
            // already binds as a value.
            if(isadvancepaymentforcontract==true)
            {
                param[0] = new MySqlParameter("@Mepi_Status", (object)0);
            }
            param[1] = new MySqlParameter("@Mepi_ActivationDate", ActivationDate);
            param[2] = new MySqlParameter("@Mepi_ExpiryDate", ExpiryDate);
            param[3] = new MySqlParameter("@Mepi_GroupPaymentId", Groupid);
            param[4] = new MySqlParameter("@Mepi_GUID", strGUID);
            // The purchase date is sent as dd-MMM-yyyy text, with month names from the current
            // culture.
            param[5] = new MySqlParameter("@Mepi_Column7", Purchasedate.ToString("dd-MMM-yyyy"));
            param[6] = new MySqlParameter("@Mepi_tenantId", Tenantid);
            param[7] = new MySqlParameter("@ContractId", MemberContractId);
            param[8] = new MySqlParameter("@MemberId", Memberid);
            param[9] = new MySqlParameter("@CreatedDate", Common.ToDateTime(CurrentDateTime));
            param[10] = new MySqlParameter("@comment", membershipcomment);
            dt = SqlHelper.ExecuteDataset(tran, "Proc_MemberProductInfo_Insert_ForContract", param).Tables[0];

            return dt;
        }
       /// <summary>
       /// Inserts a "Billed" bill row for the current group, contract and member, storing
       /// BillingAmt and the two numbering fields. It returns the new bill id.
       /// </summary>
       private long SaveBill_Recurring()
        {
            long lngBillingNo = 0;
            MySqlParameter[] param = new MySqlParameter[10];
            param[0] = new MySqlParameter("@Bill_Status", "Billed");
            param[1] = new MySqlParameter("@Bill_GroupId", Groupid);
            param[2] = new MySqlParameter("@tenantId", Tenantid);
            param[3] = new MySqlParameter("@ContractId", MemberContractId);
            param[4] = new MySqlParameter("@MemberId", Memberid);
            param[5] = new MySqlParameter("@Bill_Col1", Purchasedate.ToString("dd-MMM-yyyy"));
            param[6] = new MySqlParameter("@Bill_Col2", BillingAmt);
            param[7] = new MySqlParameter("@Bill_Col11", strNewNumber);
            param[8] = new MySqlParameter("@Bill_Col12", strGeneratedNo);
            param[9] = new MySqlParameter("@CreatedDate", Common.ToDateTime(CurrentDateTime));
            // The scalar passes through Convert.ToInt32. A null result gives 0, and a value
            // outside Int32 range throws OverflowException.
            lngBillingNo = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_Billing_Insert_ForContract", param));

            return lngBillingNo;
        }
       /// <summary>
       /// Links a member product record to a bill and returns the id of the link row.
       /// </summary>
       private long SaveLinkBilling_Recurring(long MemberProductInfo, long BillingId)
        {
            long lngLinkBillingId = 0;
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@tenantId", Tenantid);
            param[1] = new MySqlParameter("@MemberProductInfo", MemberProductInfo);
            param[2] = new MySqlParameter("@BillingId", BillingId);
            lngLinkBillingId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_LinkBilling_Insert_ForContract", param));

            return lngLinkBillingId;
        }
       /// <summary>
       /// Inserts a receipt for the given bill, numbered from strNewNumber and strGeneratedNo as
       /// they are at call time, and returns its id.
       /// </summary>
       private long SaveReceipt_Recurring(long BillingId)
        {
            long lngReceiptId = 0;
            MySqlParameter[] param = new MySqlParameter[7];
            param[0] = new MySqlParameter("@TenantId", Tenantid);
            param[1] = new MySqlParameter("@BillingId", BillingId);
            // Purchasedate is passed as a DateTime here, while most other helpers send it as
            // dd-MMM-yyyy text.
            param[2] = new MySqlParameter("@CreatedDate", Purchasedate);
            param[3] = new MySqlParameter("@ReceiptNo", strNewNumber);
            param[4] = new MySqlParameter("@ReceiptGeneratedNo", strGeneratedNo);
            param[5] = new MySqlParameter("@ContractId", MemberContractId);
            param[6] = new MySqlParameter("@MemberId", Memberid);

            lngReceiptId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_BillingReceipt_Insert_ForContract", param));

            return lngReceiptId;
        }
       /// <summary>
       /// Inserts a payment against the bill, with the current numbering fields and the given
       /// token, and returns the payment id. An empty token is sent as is.
       /// </summary>
       private long SavePayment_Recurring(long BillingId, string TokenNo)
       {
           long lngPaymentId = 0;
           MySqlParameter[] param = new MySqlParameter[7];
           param[0] = new MySqlParameter("@CreatedDate", Purchasedate.ToString("dd-MMM-yyyy"));
           param[1] = new MySqlParameter("@PaymentNo", strNewNumber);
           param[2] = new MySqlParameter("@PaymentGeneratedNo", strGeneratedNo);
           param[3] = new MySqlParameter("@ContractId", MemberContractId);
           param[4] = new MySqlParameter("@MemberId", Memberid);
           param[5] = new MySqlParameter("@TokenNo", TokenNo);
           param[6] = new MySqlParameter("@BillNo", BillingId);
           lngPaymentId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_BillingPayment_Insert_ForContract", param));

           return lngPaymentId;
       }
       /// <summary>
       /// Links a receipt, bill and payment for the current member and contract through
       /// Proc_BillingReceiptLink_Insert_ForContract, and returns that row's id.
       /// </summary>
       private long SaveReceiptAdditionalPayment_Recurring(long BillingId, long ReceiptId, long PaymentId)
        {
            long lngRecAPId = 0;
            MySqlParameter[] param = new MySqlParameter[5];
            param[0] = new MySqlParameter("@ReceiptId", ReceiptId);
            param[1] = new MySqlParameter("@BillingId", BillingId);
            param[2] = new MySqlParameter("@PaymentId", PaymentId);
            param[3] = new MySqlParameter("@MemberId", Memberid);
            param[4] = new MySqlParameter("@ContractId", MemberContractId);
            lngRecAPId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_BillingReceiptLink_Insert_ForContract", param));

            return lngRecAPId;
        }
       /// <summary>
       /// Converts Memberid, BillingId and Tenantid to Int32 and hands them to
       /// Common.UpdateMemerProductInfo_ForMemberType inside the shared transaction. A BillingId
       /// above Int32 range throws OverflowException.
       /// </summary>
       private void UpdateAdditionlData(long BillingId)
       {
           Common.UpdateMemerProductInfo_ForMemberType(tran, Convert.ToInt32(Memberid), Convert.ToInt32(BillingId), Convert.ToInt32(Tenantid));
       }
       /// <summary>
       /// Records the receipt/bill/payment trio in the receipt-additional-payment table, with an
       /// explicit creation date, and returns the new id.
       /// </summary>
       private long SaveReceiptAdditionalPaymentRecurring(long BillingId, long ReceiptId, long PaymentId,DateTime CreatedDate)
       {
           long lngAdditionalPaymentId = 0;
           MySqlParameter[] param = new MySqlParameter[6];
           param[0] = new MySqlParameter("@MemberId", Memberid);
           param[1] = new MySqlParameter("@ContractId", MemberContractId);
           param[2] = new MySqlParameter("@BillingId", BillingId);
           param[3] = new MySqlParameter("@ReceiptId", ReceiptId);
           param[4] = new MySqlParameter("@PaymentId", PaymentId);
           param[5] = new MySqlParameter("@CreatedDate", CreatedDate);

           lngAdditionalPaymentId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_ReceiptAdditionalPayment_Insert_ForContract", param));

           return lngAdditionalPaymentId;
       }
       /// <summary>
       /// Takes a new billing group id, stores it in the Groupid field, and inserts the group row.
       /// Later helpers that read Groupid, such as SaveBill_Recurring and the additional-payment
       /// inserts, get this group only if SaveGroup runs before them. It returns the insert's
       /// scalar as an int.
       /// </summary>
       private int SaveGroup()
        {
            Groupid = purchase.SetBillingGroupID(tran, Tenantid);
            int lngresult = 0;
            MySqlParameter[] param = new MySqlParameter[4];
            param[0] = new MySqlParameter("@grup_groupID", Groupid);
            param[1] = new MySqlParameter("@grup_tenantId", Tenantid);
            param[2] = new MySqlParameter("@grup_createdby", Userid);
            param[3] = new MySqlParameter("@grup_Createddate", Common.ToDateTime(CurrentDateTime));
            lngresult = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "group_insert", param));


            return lngresult;

        }
       /// <summary>
       /// Inserts the additional payment rows for the current Groupid, member and bill through
       /// Proc_AdditionalPayment_Insert_ForContract_New, and returns the scalar id.
       /// </summary>
       private long SaveAdditionalPayment_Recurring(long BillingId)
        {
            long lngAdditionalPaymentId = 0;
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@MemberProductGroupID", Groupid);
            param[1] = new MySqlParameter("@MemberCommonID", Memberid);
            param[2] = new MySqlParameter("@BillNo", BillingId);
            lngAdditionalPaymentId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_AdditionalPayment_Insert_ForContract_New", param));

            return lngAdditionalPaymentId;
        }
       /// <summary>
       /// Takes the same inputs as SaveAdditionalPayment_Recurring but calls the multiple-payment
       /// variant of the procedure.
       /// </summary>
       private long SaveAdditionalPayment_RecurringWithMultiplePayment(long BillingId)
       {
           long lngAdditionalPaymentId = 0;
           MySqlParameter[] param = new MySqlParameter[3];
           param[0] = new MySqlParameter("@MemberProductGroupID", Groupid);
           param[1] = new MySqlParameter("@MemberCommonID", Memberid);
           param[2] = new MySqlParameter("@BillNo", BillingId);
           lngAdditionalPaymentId = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_AdditionalPayment_Insert_ForContract_New_multiplepayment", param));

           return lngAdditionalPaymentId;
       }



        #endregion

        /// <summary>
        /// Records through Proc_UpdateDeclinesuccesscontract that the contract payment for this
        /// bill and receipt succeeded. It passes the nextinstallmentdatepublic field as the
        /// installment date, so that field must be set before the call. The scalar result is read
        /// but not returned.
        /// </summary>
        private void updateprevioussuccuessstatus(long Billid, long receiptid, long Paymentid)
        {
            int result = 0;

            try
            {
                MySqlParameter[] param = new MySqlParameter[]{
               new MySqlParameter("@memberid",Memberid),
               new MySqlParameter("@tenantid",Tenantid),
               new MySqlParameter("@Billid",Billid),
               new MySqlParameter("@MemberContractId",MemberContractId),
               new MySqlParameter("@Receiptid",receiptid),
               new MySqlParameter("@installmentdate",nextinstallmentdatepublic)
           };

                result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_UpdateDeclinesuccesscontract", param));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Creates the receipt and payment records for each row of
        /// dtrecurringBalancePaymentReceipt, then recomputes the balances, member status and search
        /// index. Each row is a separate unit of work. When usetransaction is set, a row's
        /// transaction is committed before the next row starts. A failure rolls back only the
        /// current row, leaves earlier rows committed, and stops the loop.
        /// </summary>
        public void  CreateContractBalancePaymentReceipt()
        {
            
            long lngSave_receiptid = 0;
            long lngSave_paymentid = 0;
             int singlebilledid = 0;
            string tokenNo = "";
            
            try
            {

                // The loop overwrites the shared fields for every row, so the helpers called below
                // always act on the member and contract of the current row.
                for (int j = 0; j < dtrecurringBalancePaymentReceipt.Rows.Count; j++)
                {
                    if (usetransaction)
                    {
                        // A new transaction is opened for each row. When usetransaction is false,
                        // the helpers use whatever the tran field already holds.
                        tran = NORROFEN.DataProvider.GetTransaction();
                    }

                    singlebilledid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[j]["Billid"]);
                    tokenNo = "";
                    // Tenantid, Memberid, MemberContractId and Purchasedate must be assigned
                    // before the save helpers run, because those helpers read them from fields
                    // rather than parameters.
                    Tenantid=Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[j]["Tenantid"]);
                    Memberid = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[j]["Memberid"]);
                    MemberContractId = Convert.ToInt32(dtrecurringBalancePaymentReceipt.Rows[j]["membercontractid"]);
                    Purchasedate = Convert.ToDateTime(dtrecurringBalancePaymentReceipt.Rows[j]["Purchasedate"]);
                    // SaveReceipt_Recurring and SavePayment_Recurring read strNewNumber and
                    // strGeneratedNo when they run. The order of each GenerateNumbering call
                    // relative to these saves therefore decides which numbers the receipt and the
                    // payment record.
                    GenerateNumbering("receiptgroup", Convert.ToDateTime(Purchasedate));
                   
                    lngSave_receiptid = SaveReceipt_Recurring(singlebilledid);

                    GenerateNumbering("receipt", Purchasedate);
                    // tokenNo is reset to an empty string for every row, so these payments carry
                    // no token.
                    lngSave_paymentid = SavePayment_Recurring(singlebilledid,tokenNo);
                    SaveReceiptAdditionalPaymentRecurring(singlebilledid, lngSave_receiptid, lngSave_paymentid, Purchasedate);


                    // Additional payment rows are created only after the receipt and payment
                    // exist, and then linked to both in the next step.
                    SaveAdditionalPayment_Recurring(singlebilledid);
                    SaveReceiptAdditionalPayment_Recurring(singlebilledid, lngSave_receiptid, lngSave_paymentid);
                    // Balances are recomputed after all inserts, so they include this row's new
                    // receipt and payment.
                    Common.UpdateBalance_InMemberEnrollment(tran, Memberid);
                    Common.UpdateBalanceInBilling(tran, singlebilledid);
                    Common.FunUpdateMemberStatus(Memberid, tran);
                    // A failed search-index update is logged instead of thrown, so it does not
                    // roll back the billing records.
                    if (iselasticsearchenable)
                    {
                        if (!Common.Elastic_MemberDataUpdate(es_index, Memberid, tran))
                            Common.BLL_ElasticSearch_ErrorLog(Memberid, tran);
                    }
                    // The success status is written last, once all records for the row exist in
                    // the same transaction.
                    updateprevioussuccuessstatus(singlebilledid, lngSave_receiptid, lngSave_paymentid);
                    if (usetransaction)
                    {
                        tran.Commit();
                    }
                }
            }
            catch(Exception ex)
            {
                // Only the transaction of the failing row is rolled back. Rows committed earlier
                // stay, and the exception is rethrown to the caller.
                if (usetransaction)
                {
                    tran.Rollback();
                }
                throw ex;
            }

        }
        #endregion
    }


}
