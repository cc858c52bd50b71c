/*
 * Checks a member's prepaid or digital-wallet balance while a bill's payment rows are saved, and
 * debits it, with one DebitPrepaid call per row. Each call reads the stored balance and tests it
 * against the row's amount plus the running total held in prepaidRunningTotal. It then records a
 * debit deposit transaction for the row. The stored balance itself is reduced once, on the call
 * flagged as the last counter. The class also keeps billing options and working tables as public
 * fields, plus a DateOut formatter that Local_Conversion repeats as a static method.
 */
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using AldeRix.VelneVik;
using AldeRix.CylaRio.v2;
using System.Xml.Serialization;
using CylaRio;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Call this on the same instance for every row of one bill, because prepaidRunningTotal
        /// carries the sum from call to call. It throws when prepaid is not enabled for BillForId,
        /// when the user lacks wallet advance rights, or when the total would pass the balance. The
        /// last two throws first reset the running total to 0.
        /// </summary>
        public void DebitPrepaid(MySqlTransaction tran, string paymentid, string recieptid, DataRow dtrow, string[] Payment_Data, string[] Payment_Header, string MemberID, string BillingId, string companyid, string createddate, bool islastcounter, UC_Payment payment)
        {
            bool isPrepaid = IsPrepaidEnable(Convert.ToString(BillForId));
            if (isPrepaid)
            {
                double totalprepaidamt = 0;
                string prepaidamount = null;

                bool haveprepaid = false;
                decimal balance = 0;
                DataTable dtbalance = MemberCommonBLL.MemberCommon_GetData(Convert.ToInt32(MemberID), Convert.ToInt32(Tenantid));
                if (dtbalance != null && dtbalance.Rows.Count > 0)
                {
                    // A blank Balance value counts as 0, and so does a member with no row. Such a
                    // member then fails the check below for any prepaid row, since amt must be
                    // above 0. The balance is read again on each call and is not yet reduced by
                    // earlier rows.
                    balance = Convert.ToDecimal(string.IsNullOrEmpty(Convert.ToString(dtbalance.Rows[0]["Balance"])) ? "0" : Convert.ToString(dtbalance.Rows[0]["Balance"]));
                }

                // productselected, not the row's payment type, goes into the deposit transaction
                // as its payment-type argument.
                string paymenttype = productselected;
                double amt = 0;
                // Only prepaid and digital wallet payments, compared case-insensitively, add to
                // the total. Any other type skips the checks but still reaches the last-counter
                // step below.
                if (payment.paymenttype.ToLower() == "prepaid" || payment.paymenttype.ToLower() == "digital wallet")
                {
                    amt = Convert.ToDouble(payment.amount);
                    // Rows of 30, 40 and 20 against a balance of 100 are checked as totals of 30,
                    // 70 and 90, and the last call debits 90.
                    totalprepaidamt = prepaidRunningTotal + amt;
                    haveprepaid = true;
                }

                if (haveprepaid)
                {
                    if (!ClsHelper.HasAccessToGiveAdvancePaymentFromDigitalWallet(Convert.ToString(Userid), Convert.ToString(Companyid), Convert.ToString(Tenantid)))
                    {
                        prepaidRunningTotal = 0;
                        throw new Exception("You don't have rights to give advance payment from digital wallet.");
                    }
                    else
                    {
                        // The amount must be positive and, with earlier rows of this bill, no
                        // larger than the balance. For example, a balance of 100 allows 100 and
                        // refuses 100.01. A zero amount also throws the low-balance message.
                        if (Convert.ToDouble(balance) >= totalprepaidamt && amt > 0)
                        {
                            prepaidRunningTotal = totalprepaidamt;
                            // The deposit row is written only when dtrow's own Bipy_PaymentType is
                            // also prepaid or digital wallet. It records dtrow's Bipy_AmountPaid
                            // text, not payment.amount.
                            if (Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "digital wallet" || Convert.ToString(dtrow["Bipy_PaymentType"]).Trim().ToLower() == "prepaid")
                            {
                                prepaidamount = Convert.ToString(dtrow["Bipy_AmountPaid"]).Trim();
                                Save_Prepaid_Amount_Deposit_Transaction(tran, Convert.ToString(Tenantid), MemberID, prepaidamount, recieptid, paymentid,
                                    Convert.ToString(dtrow["Bipy_PaymentType"]).Trim(), "cleared", "debit", BillingId, companyid, createddate, paymenttype, 0);
                            }

                        }
                        else {
                            prepaidRunningTotal = 0;
                            throw new Exception("Your prepaid balance is low.");
                        }
                    }
                }

                // The stored balance is debited only on the last counter, with the total of all
                // rows. Earlier calls record the deposit transaction and add to that total, so the
                // caller must set islastcounter on exactly one call for the debit to happen once.
                if (islastcounter)
                {
                    if (prepaidRunningTotal > 0)
                    {
                        Update_gym_membercommon_balance(tran, Convert.ToString(Tenantid), MemberID, "debit", prepaidRunningTotal);
                    }
                    prepaidRunningTotal = 0;
                }
            }
            else
            {
                throw new Exception("prepaid not configured for this center.");
            }
        }
        /// <summary>
        /// Sum of the prepaid amounts accepted so far for the current bill. It is reset to 0 after
        /// the last counter and before each refusal.
        /// </summary>
        private double prepaidRunningTotal = 0;
        public bool OrgMemb = false;
        public decimal userdiscountpercentage = 0;
        public decimal userdiscountamt = 0;
        public bool lastmonthdeposit = false;
        public List<string> ErrorObject = new List<string>();
        public bool AddAdditionalpaymentamt = true;
        public bool removeAddAdditionalpaymentamt = false;
        public bool iscreditcarddeailscompulsory = true;
        public bool isdebitcarddeailscompulsory = true;
        public bool isadvancepaymentforcontract = false;
        public string paymentforadvanceorfree = "";
        public decimal advancerecurringamount = 0;
        public int createdby = 0;
        public bool isadvancePaymentFromDigitalWallet = false;
        public string membershipcomment = "";
        public MySqlTransaction tran = null;
        public string debitedamount = "";
        public bool usetransaction = true;
        public bool usecontractdigtalwallet = false;
        public int BillingcycleDays = 0;
        public bool isagreementenabled = false;
        public string createdByName = "";
        public string ac_CardNo = "";
        public string BillType = "membership";
        public DataTable _dtMembershipTaxTable = GetMembershipDataTable();
        public DataTable _dtAdditonalPaymentTaxTable = GetAdditionalPaymentTable();

        public bool isFamilyOrCorpMembership = false;

        public bool iselasticsearchenable = false;
        public string es_index = "";

        /// <summary>
        /// Null or empty input gives an empty string. Any other text goes through DateTime.Parse
        /// and comes out as a two-digit day, a short month name and a four-digit year. Text that
        /// cannot be parsed throws a FormatException, and both parsing and the month name follow
        /// the current culture.
        /// </summary>
        public Func<string, string> DateOut = str => string.IsNullOrEmpty(str) ? string.Empty : DateTime.Parse(str).ToString("dd-MMM-yyyy");
    }
    public class Local_Conversion
    {
        /// <summary>
        /// Same conversion as the DateOut field, usable without an instance.
        /// </summary>
        public static string DateOut(string str)
        {
            return string.IsNullOrEmpty(str) ? string.Empty : DateTime.Parse(str).ToString("dd-MMM-yyyy");
        }
    }
}
