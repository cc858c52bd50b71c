using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        // The state the billing steps share, as 004's ClsMemberBilling keeps it (MemberBilling.cs).
        public bool OrgMemb = false;
        public decimal userdiscountpercentage = 0;
        public decimal userdiscountamt = 0;
        public bool lastmonthdeposit = false;
        /// <summary>
        /// Collects messages as a list, so several problems can be reported together rather than
        /// only the first.
        /// </summary>
        public List<string> ErrorObject = new List<string>();
        public bool AddAdditionalpaymentamt = true;
        public bool removeAddAdditionalpaymentamt = false;
        public bool iscreditcarddeailscompulsory = true;
        public bool isdebitcarddeailscompulsory = true;
        public bool isadvancepaymentforcontract = false;
        public string paymentforadvanceorfree = "";
        public decimal advancerecurringamount = 0;
        public int createdby = 0;
        public string membershipcomment = "";
        /// <summary>
        /// Starts null and nothing in this class opens, commits or rolls it back.
        /// </summary>
        public MySqlTransaction tran = null;
        public string debitedamount = "";
        public bool usetransaction = true;
        public bool usecontractdigtalwallet = false;
        public int BillingcycleDays = 0;
        public bool isagreementenabled = false;
        public string createdByName = "";
        public string ac_CardNo = "";
        public string BillType = "membership";
        /// <summary>
        /// Both tax tables come from their factories once, when the instance is constructed, not
        /// once per purchase.
        /// </summary>
        public DataTable _dtMembershipTaxTable = GetMembershipDataTable();
        public DataTable _dtAdditonalPaymentTaxTable = GetAdditionalPaymentTable();
        public bool isFamilyOrCorpMembership = false;
        public bool iselasticsearchenable = false;
        public string es_index = "";

        // Set from the bill (BillingModel / ClsBillingData) and the gym parameters.
        public string BILL_STATUS = "Billed";
        public int offerbilltype = 0;
        public string ac_authgroupid = "";
        public string PinNo = "";
        public bool iskeyfobactive = false;
        public bool isrefundenable = false;
        public bool sold_when_basemembership_available = false;
        public bool IsSendSmsToSessionOwner = false;
        public bool IsPrepaidEnable = false;

        /// <summary>
        /// The timed steps of the current purchase, written out by LogTime.
        /// </summary>
        public List<LogTime> _logtime = new List<LogTime>();
    }
}
