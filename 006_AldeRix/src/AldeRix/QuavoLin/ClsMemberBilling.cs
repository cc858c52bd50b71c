/*
 * Builds and checks the data for a member's purchase. It generates bill and receipt numbers from
 * the tenant's numbering settings for the financial year of the purchase date. It also checks a
 * member's new product date ranges against existing ones and renders any overlaps as HTML tables,
 * validates follow-up fields and builds the DataTables and MySQL parameters used for inserts. Raw
 * header and data string arrays are parsed into entity arrays, and the results are written back
 * into this object's fields. GenerateNumbering and Process_OverlappingProducts_New both run on
 * this.tran, so an open transaction must be assigned before either is called.
 */
using System;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using System.Data;
using AldeRix.CylaRio;
using AldeRix.QuavoLin.Helper;
using AldeRix.VelneVik;
using QuavoLin;
using System.Web;
using System.Configuration;
using Newtonsoft.Json;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        #region Data members
        public int Userid { get; set; }
        public int Companyid { get; set; }
        public int Memberid { get; set; }
        public int Tenantid { get; set; }
        public string TenantPrefix { get; set; }
        public DateTime Purchasedate { get; set; }
        public string Billingname { get; set; }
        public string ReceiptComments { get; set; }
        public string hidcompulsoryfield { get; set; }
        public string ExternalReceiptno { get; set; }
        public string linkedSplitPaymentsReceipt_Guid { get; set; }       
        public string ExternalBillno { get; set; }
        public int ContractId { get; set; }
        public int MemberContractId { get; set; }
        public bool IsRecurring { get; set; }
        public int BillAtId { get; set; }
        public int BillForId { get; set; }
        public string Memberpurchase_sessionownerrequired { get; set; }
        public decimal Userdiscount { get; set; }
        public DateTime Enquirydate { get; set; }
        public string Emailid { get; set; }
        public string membershiptotal { get; set; }
        public string Additionalpaymentamt { get; set; }
        public string BillingAmt { get; set; }
        public string ReceiptAmtPaid { get; set; }
        public decimal Balance { get; set; }
        public string productselected { get; set; }
        public string BillOwner { get; set; }
        public string Groupid { get; set; }
        public string MemberProductIds { get; set; }
        public string TimeZone { get; set; }
        public bool GroupBilling { get; set; }
        /// <summary>
        /// strNewNumber, strGeneratedNo and NewNumberWithMonth are outputs of GenerateNumbering;
        /// read them after that call, since the method itself returns an empty string.
        /// </summary>
        public string strNewNumber { get; set; }
        public string strGeneratedNo { get; set; }
        public string NewNumberWithMonth { get; set; }
        public int Free_PackageItemsCount { get; set; }
        public int Free_PackageId { get; set; }
        public int Free_CampaignId { get; set; }
        public string Free_Memberid { get; set; }
        public string Free_Productid { get; set; }
        public int Free_Productnew { get; set; }
        public bool BlnCreateDynamic_FreeBill { get; set; }
        public int debitcounter { get; set; }
        public bool IsPrepaidDepostAmount { get; set; }
        private decimal balance { get; set; }
        private decimal minbal { get; set; }
        public int posdecimal { get; set; }
        public string MembershipType { get; set; }
        public string PercentageOf_Days_ForInstallment { get; set; }
        public DataTable dt_RecurringMem { get; set; }
        private DataTable MailParam { get; set; }
        private string Mpd { get; set; }
        private string MinsuspendBalance { get; set; }
        private bool AutoEmailReceipt { get; set; }
        private bool ExternalReceiptReq { get; set; }
        private bool ExternalBillingReq { get; set; }
        private bool cc_contact { get; set; }
        private int Activationearlierthenpurchasedate { get; set; }
        private int xDaysBackdatedEntry { get; set; }
        private bool SessionOwnerReq { get; set; }
        private int MinimumInstallmentToBeDeposited { get; set; }
        /// <summary>
        /// Each *_Data row is one delimited string whose fields are found by name in the matching
        /// *_Header array, as SetCampaignData shows for memberships, so header order and data order
        /// must agree.
        /// </summary>
        public string[] Membership_Header { get; set; }
        public string[] AdditionalPayment_Header { get; set; }
        public string[] Receipt_Header { get; set; }
        public string[] Membership_Data { get; set; }
        public string[] AdditionalPayment_Data { get; set; }
        public string[] Receipt_Data { get; set; }
        public string[] Followup_Header { get; set; }
        public string Followup_Data { get; set; }
        public string[] Payment_Header { get; set; }
        public string[] Payment_Data { get; set; }
        public decimal ContractPrice { get; set; }
        public int Occurrance { get; set; }
        public DateTime ContractStartDate { get; set; }
        public DateTime ContractEndDate { get; set; }
        public DateTime BillingCycleDate { get; set; }
        public long[] Ins_MemberProductInfoids;
        public Int32 Ins_BillingId;
        public Int32 Ins_ReceiptId;
        public Int32[] Ins_PaymentId;
        public Int32[] Ins_AdditionalPayments;
        public DateTime CurrentDateTime;
        private string[,] arr;
        public DataTable dt_MemberProductInfoId;
        public DataTable dtrecurringBalancePaymentReceipt;
        /// <summary>
        /// Process_OverlappingProducts_New reads each entry's dates, product type and
        /// dontcheckoverlapping flag, but writes the combined overlap result only into element 0.
        /// </summary>
        public ClsMembershipData[] EntMemberships;
        public ClsBillingData[] EntBilling;
        public ClsReceipt[] EntReceipt;
        public ClsPaymentData[] EntPayment;
        public ClsPaymentDataOrg[] EntPaymentOrg;
        public ClsAdditionalPaymentData[] EntAdditionalPayments;
        public ClsPayment[] EntPaymentData;
        public ClsAdditionalPaymentData[] _AllAdditionalPayment;

        public ClsAdditionalPaymentDataOrg[] EntAdditionalPaymentsOrg;
        public ClsFollowupData EntFollowupData;
        public ClsContractManagementENT EntContractData;
        public ClsMembershipDataOrg[] EntMembershipsOrg;
        public ClsGroupMembersForContract EntGroupMembersForContract;
        public string objectpaymenttype;
        public DateTime AdvanceFreeFrom;
        public DateTime AdvanceFreeTo;
        public DateTime nextinstallmentdatepublic;
        public ClsMembershipActivationExpiryUpdate[] EntMembershipActivationExpiryUpdate;
        public string _guid;
        /// <summary>
        /// One untyped (string) column per public property of TaxDetails, in reflection order, plus
        /// a trailing memberproductinfoid column; the table starts with no rows.
        /// </summary>
        private static DataTable GetMembershipDataTable()
        {
            DataTable dt = new DataTable();
            foreach (System.Reflection.PropertyInfo taxprop in typeof(TaxDetails).GetProperties())
            {
                dt.Columns.Add(taxprop.Name);
            }
            dt.Columns.Add("memberproductinfoid");
            return dt;
        }
        /// <summary>
        /// Same tax columns as GetMembershipDataTable, but the trailing key column is
        /// additionalpaymentid, so one table shape serves rows keyed to additional payments.
        /// </summary>
        private static DataTable GetAdditionalPaymentTable()
        {
            DataTable dt = new DataTable();
            foreach (System.Reflection.PropertyInfo taxprop in typeof(TaxDetails).GetProperties())
            {
                dt.Columns.Add(taxprop.Name);
            }
            dt.Columns.Add("additionalpaymentid");
            return dt;
        }
        /// <summary>
        /// Fills strNewNumber and strGeneratedNo (and NewNumberWithMonth for the normal format) and
        /// returns "" on every path that does not throw; it throws when no settings row exists or
        /// the purchase date is past the end of the configured financial year.
        /// </summary>
        private string GenerateNumbering(string headerInfo, DateTime Purchasedate)
        {
            // Family or corporate memberships skip the settings lookup and the year check; each
            // number is Memberid followed by its own fresh GUID, so the two values differ from
            // each other.
            if (isFamilyOrCorpMembership)
            {
                strNewNumber = Convert.ToString(this.Memberid) + System.Guid.NewGuid().ToString();
                strGeneratedNo = Convert.ToString(this.Memberid) + System.Guid.NewGuid().ToString();
                return "";
            }
            // objectname is used only in the error messages; the match is trimmed and
            // case-insensitive, and any other headerInfo leaves it empty while headerInfo itself
            // is still sent unchanged to the settings query.
            string objectname = "";
            if (headerInfo.Trim().ToLower() == "bill")
                objectname = "Billing";
            else if (headerInfo.Trim().ToLower() == "receipt")
                objectname = "receipt";
            else if (headerInfo.Trim().ToLower() == "receiptgroup")
                objectname = "receiptgroup";


            IClsBillPayment_Format FormatsettingSelected = null;
            DataTable dt_RecurringMem = null;
            #region To set the General Formatting for Billing........
            DataTable dt = new DataTable();

            // cc carries the inputs for both queries: first the format lookup by date, tenant and
            // header type, then the new-number request filled in later on each branch.
            TableParameters cc = new TableParameters();
            cc.bpFormat_date = Purchasedate.ToString();
            cc.bpFormat_tenant = Tenantid.ToString();
            cc.bpFormat_headerinfo = headerInfo;
            cc.bpFormat_club = null;

            // Only row 0 of the returned settings is read below: FinancialYear, format, typePrefix
            // and NormalFormatStartNumber.
            dt = GetbillsandpaymentsNumberingFormat(cc.BillsandPaymentsNumberingFormat());
            #endregion
            if (dt.Rows.Count > 0)
            {
                // if the purchase date is after the end of the financial year, block a new bill/payment generation
                DateTime dtCurrentDate = Convert.ToDateTime(Purchasedate.ToString("dd-MMM-yyyy"));
                // The year end is the FinancialYear date plus one year minus one day; for a
                // FinancialYear of 01-Apr-2023 that is 31-Mar-2024, and a purchase on 02-Apr-2024
                // throws. Only this end bound is checked here.
                DateTime fyr = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]);
                fyr = fyr.AddYears(1);
                fyr = fyr.AddDays(-1);

                if (DateTime.Compare(dtCurrentDate, Convert.ToDateTime(fyr.ToString("dd-MMM-yyyy"))) > 0)
                {
                    throw new Exception("Please Provide Setting of " + objectname + " for Year " + Purchasedate.ToString("yyyy"));
                }


                // A format value of "1" selects the extended format with a prefix and a year
                // label; any other value, including null, uses the normal format.
                if ((Convert.ToString(dt.Rows[0]["format"]) == "1" ? true : false))
                {
                    FormatsettingSelected = new ClsExtendedBill_Format();
                    FormatsettingSelected.HeaderInfoType = headerInfo;
                    FormatsettingSelected.TypePrefix = Convert.ToString(dt.Rows[0]["typePrefix"]);

                    fyr = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]);
                    // A year starting on 01-Jan is a calendar year, so the label is just the
                    // purchase year, for example "2024".
                    if (fyr.ToString("dd-MMM") == "01-Jan")
                    {
                        FormatsettingSelected.Year = Convert.ToString(Purchasedate.ToString("yyyy"));
                    }
                    else
                    {
                        fyr = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]);
                        // Otherwise the year start's day and month are placed in the purchase
                        // year. If that date is after the purchase, the purchase belongs to the
                        // year that began the year before. With a 01-Apr start, 15-Feb-2024 gives
                        // "2023-2024" and 10-May-2024 gives "2024-2025". On 01-Apr-2024 at any
                        // time, midnight is not later, so the result is "2024-2025".
                        if (DateTime.Compare(Convert.ToDateTime(fyr.ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy")), Purchasedate) > 0)
                        {
                            FormatsettingSelected.Year = Convert.ToString(Convert.ToInt64(Purchasedate.ToString("yyyy")) - 1) + "-" + Convert.ToString(Purchasedate.ToString("yyyy"));
                        }
                        else
                        {
                            FormatsettingSelected.Year = Convert.ToString(Purchasedate.ToString("yyyy")) + "-" + Convert.ToString(Convert.ToInt64(Purchasedate.ToString("yyyy")) + 1);
                        }
                    }

                    // A missing start number defaults to 1; the normal branch below applies the
                    // same rule.
                    if (dt.Rows[0]["NormalFormatStartNumber"].Equals(DBNull.Value))
                        FormatsettingSelected.NormalFormatstartnumber = 1;
                    else
                        FormatsettingSelected.NormalFormatstartnumber = Convert.ToInt32(dt.Rows[0]["NormalFormatStartNumber"]);
                    FormatsettingSelected.Month = Purchasedate.ToString("MMM");

                    // The extended request passes the purchase date as the format start date and
                    // leaves bpNewNumber_date null; the normal branch does the reverse.
                    cc.bpNewNumber_FormatStartdate = Purchasedate.ToString("dd-MMM-yyyy");
                    cc.bpNewNumber_date = null;
                    cc.bpNewNumber_tenant = Convert.ToString(Tenantid);
                    cc.bpNewNumber_TypeSelected = (Convert.ToString(dt.Rows[0]["format"]) == "1" ? true : false);
                    FormatsettingSelected.TenantPrefix = this.TenantPrefix;
                    // ProcessNumber gets this.tran so the numbering query runs on the same
                    // transaction as the caller's other statements.
                    FormatsettingSelected.tran = this.tran;
                    FormatsettingSelected.ProcessNumber(cc.Bills_NewNumber());
                    // The casts rely on the concrete type created just above in this branch.
                    strNewNumber = ((ClsExtendedBill_Format)FormatsettingSelected).NewNumber;
                    fyr = Convert.ToDateTime(Purchasedate);
                    // strGeneratedNo is the purchase year and month plus the counter; a March 2024
                    // purchase with counter 17 gives "2024-Mar-17", with the month name taken from
                    // the current culture.
                    strGeneratedNo = fyr.ToString("yyyy-MMM") + "-" + Convert.ToString(((ClsExtendedBill_Format)FormatsettingSelected).counter);
                }
                else
                {
                    FormatsettingSelected = new ClsNormalBill_Format();
                    FormatsettingSelected.HeaderInfoType = headerInfo;
                    if (dt.Rows[0]["NormalFormatStartNumber"].Equals(DBNull.Value))
                        FormatsettingSelected.NormalFormatstartnumber = 1;
                    else
                        FormatsettingSelected.NormalFormatstartnumber = Convert.ToInt32(dt.Rows[0]["NormalFormatStartNumber"]);

                    cc.bpNewNumber_FormatStartdate = null;
                    fyr = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]);
                    // For the normal format, bpNewNumber_date is the start date of the financial
                    // year that holds the purchase. With a 01-Apr start, a purchase on 15-Feb-2024
                    // gives "01-Apr-2023". With a calendar year it gives "01-Jan-2024".
                    if (fyr.ToString("dd-MMM") == "01-Jan")
                        cc.bpNewNumber_date = fyr.ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy");
                    else
                    {
                        fyr = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]);
                        if (DateTime.Compare(Convert.ToDateTime(fyr.ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy")), Purchasedate) > 0)
                            cc.bpNewNumber_date = fyr.ToString("dd-MMM") + "-" + Convert.ToString((Convert.ToInt64(Purchasedate.ToString("yyyy")) - 1));
                        else
                            cc.bpNewNumber_date = fyr.ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy");
                    }

                    cc.bpNewNumber_tenant = Convert.ToString(Tenantid);
                    cc.bpNewNumber_TypeSelected = (Convert.ToString(dt.Rows[0]["format"]) == "1" ? true : false);

                    FormatsettingSelected.tran = this.tran;
                    FormatsettingSelected.ProcessNumber(cc.Bills_NewNumber());
                    strNewNumber = ((ClsNormalBill_Format)FormatsettingSelected).NewNumber;
                    fyr = Convert.ToDateTime(Purchasedate);
                    strGeneratedNo = fyr.ToString("yyyy-MMM") + "-" + Convert.ToString(((ClsNormalBill_Format)FormatsettingSelected).counter);
                    // Only the normal format sets NewNumberWithMonth; the extended branch leaves
                    // whatever value it already held.
                    NewNumberWithMonth = ((ClsNormalBill_Format)FormatsettingSelected).NewNumberWithMonth;
                }

            }
            else
            {
                // No settings row for this tenant, date and header type gives the same message as
                // a date past the year end.
                throw new Exception("Please Provide Setting of " + objectname + " for Year " + Purchasedate.ToString("yyyy"));
            }
            return "";
        }
        /// <summary>
        /// Sends the follow-up entity's fields to Common.ValidateFollowup, stores its result in
        /// EntFollowupData.message and returns that same string; EntFollowupData must be set before
        /// the call.
        /// </summary>
        public string validateFollowupData()
        {
            try
            {
                string contacttype = this.EntFollowupData.contacttype;
                // When cc_contact is set, a fixed marker string is sent in place of the entity's
                // own contact type; the entity's contacttype field itself is not changed.
                if (this.cc_contact)
                {
                    contacttype = "##@";
                }
                Common common = new Common();
                this.EntFollowupData.message = common.ValidateFollowup(
                                                                this.EntFollowupData.followuptype,
                                                                this.EntFollowupData.followupstatus,
                                                                this.EntFollowupData.callresponse,
                                                                this.EntFollowupData.callcomments,
                                                                this.EntFollowupData.callconvertibility,
                                                                this.EntFollowupData.followupdate,
                                                                this.EntFollowupData.nextfollowupdate,
                                                                this.EntFollowupData.expecteddate,
                                                                this.EntFollowupData.expectedamt,
                                                                this.EntFollowupData.nextdate,
                                                                contacttype);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return this.EntFollowupData.message;
        }
        /// <summary>
        /// Turns the first row of dt into named parameters and inserts them through
        /// MemberCommonDAL.Insert_Bills on the caller's transaction, returning that call's Int32
        /// result.
        /// </summary>
        public static Int32 Save_Bill_tran(MySqlTransaction tran, DataTable dt)
        {
            Int32 result = 0;
            try
            {
                MySqlParameter[] param = GetParameter(dt);
                result = MemberCommonDAL.Insert_Bills(tran, param);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return result;
        }
        /// <summary>
        /// Creates one parameter per column, named "@" plus the column name, with its value from
        /// row 0 only. Later rows are ignored. A table with columns but no rows throws when Rows[0]
        /// is read, while a table with no columns yields an empty array.
        /// </summary>
        public static MySqlParameter[] GetParameter(DataTable dt)
        {
            MySqlParameter[] param = new MySqlParameter[dt.Columns.Count];
            for (int i = 0; i <= dt.Columns.Count - 1; i++)
            {
                param[i] = new MySqlParameter("@" + dt.Columns[i].ColumnName, dt.Rows[0][i]);
            }
            return param;
        }
        /// <summary>
        /// Looks up the tenant's active (status 1) membership type named "Individual", with no id
        /// filter, and stores the MST_Id of the first match in MembershipType; when nothing
        /// matches, MembershipType keeps its previous value.
        /// </summary>
        private void Membershiptype()
        {
            DataTable dt_MemType = new DataTable();
            MySqlParameter[] parameters = new MySqlParameter[4];
            parameters[0] = new MySqlParameter("@MST_Id", null);
            parameters[1] = new MySqlParameter("@MST_Tenant_Id", Tenantid);
            parameters[2] = new MySqlParameter("@MST_Status", 1);
            parameters[3] = new MySqlParameter("@MST_Name", "Individual");

            dt_MemType = MemberCommonDAL.GetAll_Gym_MembershipType(parameters);
            if (dt_MemType.Rows.Count > 0)
                MembershipType = dt_MemType.Rows[0]["MST_Id"].ToString();
        }
        /// <summary>
        /// Makes one ClsMembershipData per Membership_Data row, taking only campaign id, net cost
        /// and base cost as strings. Each row is split on "#@@#", and each field's position is its
        /// column name's index in Membership_Header. With that header order, "5#@@#900#@@#1000"
        /// gives campaignid "5", netcost "900" and basecost "1000". A column name missing from the
        /// header gives index -1 and throws.
        /// </summary>
        private ClsMembershipData[] SetCampaignData()
        {
            ClsMembershipData[] arrENTMemberships = new ClsMembershipData[Membership_Data.Length];
            for (int i = 0; i <= Membership_Data.Length - 1; i++)
            {
                string[] arrmembershipdata = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None);
                arrENTMemberships[i] = new ClsMembershipData();
                arrENTMemberships[i].campaignid = arrmembershipdata[Array.IndexOf(Membership_Header, "membership_campaignid")];
                arrENTMemberships[i].netcost = arrmembershipdata[Array.IndexOf(Membership_Header, "membership_netcost")];
                arrENTMemberships[i].basecost = arrmembershipdata[Array.IndexOf(Membership_Header, "membership_basecost")];
            }
            return arrENTMemberships;
        }

        #endregion 

        #region Create Jason object and call procedure to validate. 
        /// <summary>
        /// Collects each checked membership's date range into a table, sends it as JSON to
        /// Proc_Overlapping_Product_Check on this.tran, and renders any rows it returns through
        /// CheckOverLappingProducts into EntMemberships[0]. The method returns "" unless it throws.
        /// </summary>
        private string Process_OverlappingProducts_New(ref bool overlappingmsg)
        {
            MySqlTransaction mytransation = null;
            DataTable myDataTable = new DataTable();
            myDataTable.Columns.Add("Memberid");
            myDataTable.Columns.Add("Activationfrom");
            myDataTable.Columns.Add("Activationto");
            myDataTable.Columns.Add("Prodtype");
            myDataTable.Columns.Add("Tenantid");
            try
            {
                for (int i = 0; i <= EntMemberships.Length - 1; i++)
                {
                    // Entries flagged dontcheckoverlapping are left out of the table and keep
                    // their own message fields.
                    if (EntMemberships[i].dontcheckoverlapping)
                        continue;
                    // An entry missing either date is given a prompt message and OverlappingMsg
                    // false, and is not sent to the procedure.
                    if (string.IsNullOrEmpty(EntMemberships[i].Actdate) | string.IsNullOrEmpty(EntMemberships[i].Expdate))
                    {
                        EntMemberships[i].OverlappingMsg = false;
                        EntMemberships[i].Message = "Please enter Activation date";
                    }
                    else
                    {
                        DataRow dr = myDataTable.NewRow();
                        dr["Memberid"] = Convert.ToString(Memberid);
                        // Dates are parsed with Common.ToDateTime; Memberid and Tenantid come from
                        // this object, so every row belongs to the same member and tenant.
                        dr["Activationfrom"] = Common.ToDateTime(EntMemberships[i].Actdate);
                        dr["Activationto"] = Common.ToDateTime(EntMemberships[i].Expdate);
                        dr["Prodtype"] = EntMemberships[i].Producttype;
                        dr["Tenantid"] = Convert.ToString(Tenantid);
                        myDataTable.Rows.Add(dr);
                    }
                }

                // The command borrows the connection from this.tran, so the transaction must
                // already be open here or the Connection line fails.
                mytransation = this.tran;
                int result = 0;
                MySqlCommand myCommand = new MySqlCommand();
                myCommand.Transaction = mytransation;
                myCommand.Connection = myCommand.Transaction.Connection;
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.CommandText = "Proc_Overlapping_Product_Check";
                MySqlParameter param = null;


                // Json.NET writes the DataTable as an array of objects, one per row, keyed by the
                // five column names added above; an empty table is sent as an empty array.
                param = new MySqlParameter("p_tvp_Overlapping_Products_Check",  JsonConvert.SerializeObject(myDataTable));
                myCommand.Parameters.Add(param);
                MySqlDataReader myReader = myCommand.ExecuteReader();
                DataTable dtGetdata = new DataTable();
                dtGetdata.Load(myReader);
                // Element 0's message is always overwritten, including a date prompt set on it in
                // the loop, and it becomes an empty string when the procedure returns no rows.
                EntMemberships[0].Message = CheckOverLappingProducts(dtGetdata); // if blank then no over lapping
                if (!string.IsNullOrEmpty(EntMemberships[0].Message))
                {
                    // OverlappingMsg is set to false only when an overlap was found; otherwise
                    // element 0 keeps the value it already had.
                    EntMemberships[0].OverlappingMsg = false;
                }

            }
            catch (Exception ex)
            {
                // The shared transaction is disposed before the exception is rethrown, so the
                // caller cannot keep using this.tran after a failure here.
                if (mytransation != null)
                {
                    mytransation.Dispose();
                }
                throw ex;
            }
            return "";

        }
        /// <summary>
        /// Returns "" for an empty table; otherwise returns an HTML table with one row per
        /// overlapping product. NewPopup selects a six-column layout that adds the package name,
        /// while the default shows five columns with status placed before the dates.
        /// </summary>
        public static string CheckOverLappingProducts(DataTable dtGetdata, bool NewPopup = false)
        {
            bool dvtxtLocalityDisplay = true;
            string strMessage = "";
            if (dtGetdata.Rows.Count > 0)
            {
                dvtxtLocalityDisplay = false;
            }
            if (dtGetdata.Rows.Count > 0)
            {
                StringBuilder strbuild = new StringBuilder();
                if (NewPopup)
                {
                    strbuild.Append(@"<table width=100% cellspacing=1 cellpadding=0 border=0 class=""errtxt lht18"">");
                    strbuild.Append("<tr>");
                    strbuild.Append("<th colspan=6>");
                    strbuild.Append(@"<div class=\'margbot5\'><strong>Membership Overlapping</strong></div>");
                    strbuild.Append("</th>");
                    strbuild.Append("</tr>");
                    strbuild.Append("<tr>");
                    strbuild.Append(@"<th class=fontblk11 align=left width=21% valign=top>Name</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=21% valign=top>Package</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=15% valign=top>Membership Type</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=17% valign=top>Activation Date</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=17% valign=top>Expiry Date </th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=10% valign=top>Status</th>");
                    strbuild.Append("</tr>");

                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strbuild.Append("<tr>");
                        // Cell values are inserted as returned, and Convert.ToString turns DBNull
                        // into an empty cell.
                        strbuild.Append(@"<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strbuild.Append(@"<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["pack_name"]) + "</td>");
                        strbuild.Append(@"<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strbuild.Append(@"<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strbuild.Append(@"<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strbuild.Append(@"<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strbuild.Append("</tr>");
                    }
                    strbuild.Append("</table>");
                }
                else
                {
                    strbuild.Append("<table>");
                    strbuild.Append("<tr>");
                    strbuild.Append("<td colspan=5 class=gridheaderL>Products overlapping with below list of products?</td>");
                    strbuild.Append("</tr>");
                    strbuild.Append("<tr class=gridheaderL>");
                    strbuild.Append("<td>Products</td>");
                    strbuild.Append("<td>Product Type</td>");
                    strbuild.Append("<td>Status</td>");
                    strbuild.Append("<td>Activation Date</td>");
                    strbuild.Append("<td>Expiry Date</td>");
                    strbuild.Append("</tr>");

                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strbuild.Append(@"<tr  class=tablerightL>");
                        // The default layout reads no pack_name, so the table only needs that
                        // column when NewPopup is true.
                        strbuild.Append(@"<td>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strbuild.Append("</tr>");
                    }
                    strbuild.Append("</table>");
                }
                strMessage = strbuild.ToString();
            }
            return strMessage;
        }
        /// <summary>
        /// Checks one date range for a member. The arguments go unparsed to
        /// MemberCommonBLL.CheckDuplicate_ForProduct, with memberProductInfoId passed as null when
        /// omitted. The rows it returns are rendered exactly as in the DataTable overload, and ""
        /// means no overlap.
        /// </summary>
        public static string CheckOverLappingProducts(string memberid, string tenantid, string producttype, string actdate, string expdate, string memberProductInfoId=null, bool NewPopup = false)
        {
            bool dvtxtLocalityDisplay = true;
           
            DataTable dtGetdata = new DataTable();
            MySqlParameter[] Parameters = new MySqlParameter[6];
            string strMessage = "";
            // The parameter order and names must match what CheckDuplicate_ForProduct expects;
            // dates are sent as the caller's strings.
            Parameters[0] = new MySqlParameter("@MemberProductinfoid", memberProductInfoId);
            Parameters[1] = new MySqlParameter("@Memberid", memberid);
            Parameters[2] = new MySqlParameter("@activationfrom", actdate);
            Parameters[3] = new MySqlParameter("@activationto", expdate);
            Parameters[4] = new MySqlParameter("@mepi_prodtype", producttype);
            Parameters[5] = new MySqlParameter("@tenantid", tenantid);
            dtGetdata = MemberCommonBLL.CheckDuplicate_ForProduct(Parameters);
            if (dtGetdata.Rows.Count > 0)
            {
                dvtxtLocalityDisplay = false;
            }
            if (dtGetdata.Rows.Count > 0)
            {
                StringBuilder strbuild = new StringBuilder();
                // This markup repeats the popup layout of the DataTable overload, so a change to
                // one layout must be made in both methods.
                if (NewPopup)
                {
                    strbuild.Append(@"<table width=100% cellspacing=1 cellpadding=0 border=0 class=""errtxt lht18"">");
                    strbuild.Append("<tr>");
                    strbuild.Append("<th colspan=6>");
                    strbuild.Append(@"<div class=\'margbot5\'><strong>Membership Overlapping</strong></div>");
                    strbuild.Append("</th>");
                    strbuild.Append("</tr>");
                    strbuild.Append("<tr>");
                    strbuild.Append(@"<th class=fontblk11 align=left width=21% valign=top>Name</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=21% valign=top>Package</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=15% valign=top>Membership Type</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=17% valign=top>Activation Date</th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=17% valign=top>Expiry Date </th>");
                    strbuild.Append(@"<th class=fontblk11  align=left width=10% valign=top>Status</th>");
                    strbuild.Append("</tr>");

                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strbuild.Append("<tr>");
                        strbuild.Append(@"<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strbuild.Append(@"<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["pack_name"]) + "</td>");
                        strbuild.Append(@"<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strbuild.Append(@"<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strbuild.Append(@"<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strbuild.Append(@"<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strbuild.Append("</tr>");
                    }
                    strbuild.Append("</table>");
                }
                else
                {
                    strbuild.Append("<table>");
                    strbuild.Append("<tr>");
                    strbuild.Append("<td colspan=5 class=gridheaderL>Products overlapping with below list of products?</td>");
                    strbuild.Append("</tr>");
                    strbuild.Append("<tr class=gridheaderL>");
                    strbuild.Append("<td>Products</td>");
                    strbuild.Append("<td>Product Type</td>");
                    strbuild.Append("<td>Status</td>");
                    strbuild.Append("<td>Activation Date</td>");
                    strbuild.Append("<td>Expiry Date</td>");
                    strbuild.Append("</tr>");

                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strbuild.Append(@"<tr  class=tablerightL>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strbuild.Append(@"<td>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strbuild.Append("</tr>");
                    }
                    strbuild.Append("</table>");
                }
                strMessage = strbuild.ToString();
            }

            return strMessage;
        }
        #endregion Create Jason object and call procedure to validate.

        #region Tablecreation
        /// <summary>
        /// Returns an empty table with 45 untyped membership-product columns; if it is filled and
        /// passed to GetParameter, each column becomes a parameter named "@" plus that column name.
        /// </summary>
        private DataTable MemberShip_TableStructure()
        {
            DataTable dt_Details = new DataTable();
            dt_Details.Columns.Add("Mepi_tenantId");
            dt_Details.Columns.Add("Mepi_ProductID");
            dt_Details.Columns.Add("Mepi_packageId");
            dt_Details.Columns.Add("Mepi_CampaignID");
            dt_Details.Columns.Add("Mepi_MemberId");
            dt_Details.Columns.Add("Mepi_GroupTypeId");
            dt_Details.Columns.Add("Mepi_GroupGuid");
            dt_Details.Columns.Add("Mepi_BaseCost");
            dt_Details.Columns.Add("Mepi_DiscountAmount");
            dt_Details.Columns.Add("Mepi_DiscountPercent");
            dt_Details.Columns.Add("Mepi_ActualAmount");
            dt_Details.Columns.Add("Mepi_Status");
            dt_Details.Columns.Add("Mepi_ActivationDate");
            dt_Details.Columns.Add("Mepi_ExpiryDate");
            dt_Details.Columns.Add("mepi_Comments");
            dt_Details.Columns.Add("Mepi_CreatedBy");
            dt_Details.Columns.Add("Mepi_CreatedDate");
            dt_Details.Columns.Add("Mepi_MemberProductType");
            dt_Details.Columns.Add("Mepi_BalanceAmount");
            dt_Details.Columns.Add("Mepi_GroupPaymentID");
            dt_Details.Columns.Add("Mepi_packageDiscount");
            dt_Details.Columns.Add("Mepi_campaignDiscount");
            dt_Details.Columns.Add("Mepi_userdiscount");
            dt_Details.Columns.Add("Mepi_groupdiscount");

            dt_Details.Columns.Add("Mepi_Max_Freezing_day");
            dt_Details.Columns.Add("Mepi_Min_Freezing_day");
            dt_Details.Columns.Add("Mepi_Transferable");
            dt_Details.Columns.Add("Mepi_ProdValidDays");
            dt_Details.Columns.Add("Mepi_ProdUsableDays");
            dt_Details.Columns.Add("Mepi_NoOfSession");
            dt_Details.Columns.Add("Mepi_ProdType");
            dt_Details.Columns.Add("Mepi_GUID");
            dt_Details.Columns.Add("Mepi_Column1");
            dt_Details.Columns.Add("Mepi_Column2");
            dt_Details.Columns.Add("Mepi_Column3");
            dt_Details.Columns.Add("Mepi_Column4");
            dt_Details.Columns.Add("Mepi_Column5");
            dt_Details.Columns.Add("Mepi_Column6");
            dt_Details.Columns.Add("Mepi_Column7");
            dt_Details.Columns.Add("Mepi_Column8");
            dt_Details.Columns.Add("Mepi_Column9");
            dt_Details.Columns.Add("Mepi_Column10");
            dt_Details.Columns.Add("Mepi_Column25");
            dt_Details.Columns.Add("mepi_column28");
            dt_Details.Columns.Add("mepi_billed_at_center");
            return dt_Details;
        }
        #endregion
    }
}
