/*
 * Holds the state for recording a member's purchase: ids, flags, delimited header and data
 * strings, entity arrays and result ids. It also supplies helpers that the rest of the partial
 * class uses. GenerateNumbering reads the tenant's numbering settings and checks that their
 * financial year covers the purchase date. It then lets a format object produce the next bill or
 * receipt number, and leaves the result in strNewNumber, strGeneratedNo and NewNumberWithMonth
 * instead of returning it. The overlap check sends one JSON row per membership to a stored
 * procedure on the shared `tran` and renders any hits as an HTML table. The table-structure
 * builders define the columns that GetParameter turns into @-named MySQL parameters, which
 * Save_Bill_tran hands to the bill insert. Tenantid, Memberid, TenantPrefix and `tran` must be set
 * before numbering or overlap checks run.
 */
using System;
using System.Linq;
using System.Text;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using System.Data;
using MySql.Data.MySqlClient;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Web;
using System.Reflection;
using Razorpay.Api;
using System.Configuration;
using System.Web;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json;


namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// To Update Bill and Receipt
        /// </summary>
        public Int64[] Ins_MemberProductInfoids;
        public Int32 Ins_BillingId;
        public Int32 Ins_ReceiptId;
        /// <summary>
        /// These id arrays and scalar ids are public result slots. None of the methods shown read
        /// or write them.
        /// </summary>
        public Int32[] Ins_PaymentId;
        public Int32[] Ins_AdditionalPayments;
        public DateTime CurrentDateTime;
        string[,] arr;
        #region Properties

        #region Parameters
        public int Userid { get; set; }
        public int Companyid { get; set; }
        /// <summary>
        /// Used as the member key in each overlap-check row, and as the leading text of the
        /// GUID-based numbers that GenerateNumbering builds in its family/corporate branch.
        /// </summary>
        public Int32 Memberid { get; set; }
        /// <summary>
        /// Tenant key used by the numbering settings lookup, the numbering sequence, the membership
        /// type lookup and every overlap-check row.
        /// </summary>
        public Int32 Tenantid { get; set; }
        /// <summary>
        /// Copied onto the extended-format numbering object only. The regular format path never
        /// reads it.
        /// </summary>
        public String TenantPrefix { get; set; }
        /// <summary>
        /// Inside GenerateNumbering a parameter with the same name hides this property, so the
        /// number is based on the date the caller passes, not on this value.
        /// </summary>
        public DateTime Purchasedate { get; set; }
        public String Billingname { get; set; }
        public String ReceiptComments { get; set; }
        public String hidcompulsoryfield { get; set; }
        public String ExternalReceiptno { get; set; }
        public string linkedSplitPaymentsReceipt_Guid { get; set; }
        public String ExternalBillno { get; set; }
        public Int32 ContractId { get; set; }
        public Int32 MemberContractId { get; set; }
        public Boolean IsRecurring { get; set; }
        public Int32 BillAtId { get; set; }
        public Int32 BillForId { get; set; }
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
        public String BillOwner { get; set; }
        public String Groupid { get; set; }
        public string MemberProductIds { get; set; }
        //Indicates which Time zone added memberships
        public String TimeZone { get; set; }
        public Boolean GroupBilling { get; set; }

        /// <summary>
        /// Number Formatting When M Format
        /// </summary>
        public string strNewNumber { get; set; }
        /// <summary>
        /// Built by GenerateNumbering as purchase year, month abbreviation and next sequence value.
        /// For example, a purchase on 15-Mar-2024 with next number 42 gives "2024-Mar-42" (month
        /// text follows the current culture). Each call overwrites it, so read it before generating
        /// another number.
        /// </summary>
        public string strGeneratedNo { get; set; }
        #endregion

        #region Properties Related to Package Free Items
        /// <summary>
        /// Set only by the regular-format branch of GenerateNumbering. The extended branch and the
        /// family/corporate branch leave whatever an earlier call stored.
        /// </summary>
        public string NewNumberWithMonth { get; set; }
        public Int32 Free_PackageItemsCount { get; set; }
        public Int32 Free_PackageId { get; set; }
        public Int32 Free_CampaignId { get; set; }
        public String Free_Memberid { get; set; }
        public String Free_Productid { get; set; }//Product Id of the Product Which Has Free Items
        public Int32 Free_Productnew { get; set; }
        public Boolean BlnCreateDynamic_FreeBill { get; set; }//If FALSE; Places Membership in Pending Status;TRUE inserts Membership with active status
        #endregion

        #region Other Properties

        //added for debit balance allow fun.
        public Int32 debitcounter { get; set; }
        public Boolean IsPrepaidDepostAmount { get; set; }
        private decimal balance { get; set; }
        private decimal minbal { get; set; }
        public Int32 posdecimal { get; set; }//Removed Static. Need for multiple Threads
        /// <summary>
        /// Filled by Membershiptype() with the MST_Id of the first matching row. If no row comes
        /// back, it keeps its previous value.
        /// </summary>
        public string MembershipType { get; set; }
        public string PercentageOf_Days_ForInstallment { get; set; }

        //added for recurring billing failure scenario mailing
        public DataTable dt_RecurringMem { get; set; }
        public DataTable dt_MemberProductInfoId;
        public DataTable dtrecurringBalancePaymentReceipt;
        private DataTable MailParam { get; set; }
        private string Mpd { get; set; }
        private string MinsuspendBalance { get; set; }
        private Boolean AutoEmailReceipt { get; set; }
        private Boolean ExternalReceiptReq { get; set; }
        private Boolean ExternalBillingReq { get; set; }
        private Boolean cc_contact { get; set; }
        private Int32 Activationearlierthenpurchasedate { get; set; }
        private Int32 xDaysBackdatedEntry { get; set; }
        private Boolean SessionOwnerReq { get; set; }
        private Int32 MinimumInstallmentToBeDeposited { get; set; }
        public string objectpaymenttype;
        public DateTime AdvanceFreeFrom;
        public DateTime AdvanceFreeTo;
        public DateTime nextinstallmentdatepublic;

        #endregion

        #region Data Table Related To Membership,Additional Payment,Receipt,Followup
        /// <summary>
        /// Each *_Header array names the fields of a record. Each element of the matching *_Data
        /// array is one record whose values are joined by "#@@#". A field is read by splitting a
        /// record and taking the position of its name in the header, as SetCampaignData does.
        /// </summary>
        public string[] Membership_Header { get; set; }
        public string[] AdditionalPayment_Header { get; set; }
        public string[] Receipt_Header { get; set; }
        public string[] Membership_Data { get; set; }
        public string[] AdditionalPayment_Data { get; set; }
        public string[] Receipt_Data { get; set; }
        public string[] Followup_Header { get; set; }
        public String Followup_Data { get; set; }
        public string[] Payment_Header { get; set; }
        public string[] Payment_Data { get; set; }
        #endregion
        #region AutoRenewal
        public Decimal ContractPrice { get; set; }
        public Int32 Occurrance { get; set; }
        public DateTime ContractStartDate { get; set; }
        public DateTime ContractEndDate { get; set; }
        public DateTime BillingCycleDate { get; set; }
        public ClsAdditionalPaymentData[] _AllAdditionalPayment;
        #endregion


        #endregion
        #region Entities
        /// <summary>
        /// The overlap check reads dontcheckoverlapping, Actdate, Expdate and Producttype from each
        /// element and writes OverlappingMsg and Message. Element 0 carries the combined overlap
        /// message for the whole purchase.
        /// </summary>
        public ClsMembershipData[] EntMemberships;
        public ClsBillingData[] EntBilling;
        public ClsReceipt[] EntReceipt;
        public ClsPaymentData[] EntPayment;
        public ClsPaymentDataOrg[] EntPaymentOrg;
        public ClsAdditionalPaymentData[] EntAdditionalPayments;
        public ClsPayment[] EntPaymentData;
        public ClsAdditionalPaymentDataOrg[] EntAdditionalPaymentsOrg;
        public ClsFollowupData EntFollowupData;
        public ClsContractManagementENT EntContractData;
        public ClsMembershipDataOrg[] EntMembershipsOrg;
        public ClsGroupMembersForContract EntGroupMembersForContract;
        #endregion
        #region "Methods"

        #region Data Tables For Membership,AdditionalPayment,Receipt
        /// <summary>
        /// Builds an empty, untyped table with one column per public property of TaxDetails, plus a
        /// memberproductinfoid key column. GetProperties does not promise an order, so look these
        /// columns up by name, not by position.
        /// </summary>
        private static DataTable GetMembershipDataTable()
        {
            DataTable table = new DataTable();
            foreach (PropertyInfo info in typeof(TaxDetails).GetProperties())
            {
                table.Columns.Add(info.Name);
            }
            table.Columns.Add("memberproductinfoid");
            return table;
        }
        /// <summary>
        /// Same TaxDetails-based column set as GetMembershipDataTable, but keyed by an
        /// additionalpaymentid column instead, so additional-payment rows can be told apart from
        /// membership rows.
        /// </summary>
        private static DataTable GetAdditionalPaymentTable()
        {
            DataTable table = new DataTable();
            foreach (PropertyInfo info in typeof(TaxDetails).GetProperties())
            {
                table.Columns.Add(info.Name);
            }
            table.Columns.Add("additionalpaymentid");
            return table;
        }
        #endregion
        #region "Entity Methods"
        /// <summary>
        /// Generating New Bill Number
        /// </summary>
        /// <param name="headerInfo"></param>
        /// <param name="Purchasedate"></param>
        /// <returns></returns>
        private string GenerateNumbering(string headerInfo, DateTime Purchasedate)
        {
            string RefStr;
            IClsBillPayment_Format objclsbillpaymentformat;
            DataTable dt = new DataTable();
            TableParameters objparam = new TableParameters();
            // Family and corporate purchases skip the settings lookup and the sequence entirely.
            // Each field gets Memberid followed by its own fresh GUID, so for member 57 both start
            // with "57" but end differently.
            if (isFamilyOrCorpMembership)
            {
                strNewNumber = (Convert.ToString(this.Memberid) + System.Guid.NewGuid().ToString());
                strGeneratedNo = (Convert.ToString(this.Memberid) + System.Guid.NewGuid().ToString());
                return "";
            }
            else
            {
                RefStr = "";
                // The trimmed, lower-cased comparison only picks the label used in error messages.
                // The raw headerInfo goes unchanged to the settings lookup and the format object.
                // Any other value leaves RefStr empty.
                if (headerInfo.Trim().ToLower() == "bill")
                    RefStr = "Billing";
                else if (headerInfo.Trim().ToLower() == "receipt")
                    RefStr = "receipt";
                else if (headerInfo.Trim().ToLower() == "receiptgroup")
                    RefStr = "receiptgroup";
                objclsbillpaymentformat = null;
                dt = new DataTable();
                objparam = new TableParameters();
                // The settings lookup gets the purchase date as the current culture's default
                // string form, the tenant id as text, and the header type, with no club.
                objparam.bpFormat_date = Purchasedate.ToString();
                objparam.bpFormat_tenant = System.Convert.ToString(this.Tenantid);
                objparam.bpFormat_headerinfo = headerInfo;
                objparam.bpFormat_club = null;
                dt = GetbillsandpaymentsNumberingFormat(objparam.BillsandPaymentsNumberingFormat());
                if (dt.Rows.Count > 0)
                {
                    #region CheckYear Format
                    // Formatting to "dd-MMM-yyyy" and parsing back drops the time of day, so only
                    // the calendar date is compared against the year end.
                    DateTime LoggedIndate = Convert.ToDateTime(Purchasedate.ToString("dd-MMM-yyyy"));
                    // FinancialYear in the first settings row is the year's start date, so its end
                    // is one year later minus one day. For example, 01-Apr-2023 gives 31-Mar-2024.
                    DateTime currentFinancialYearAddOne = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).AddYears(1).AddDays(-1);//End date
                    // Only a purchase strictly after the year end fails. A purchase on 31-Mar-2024
                    // passes and 01-Apr-2024 throws. A date before the start date is not tested
                    // here.
                    if (DateTime.Compare(LoggedIndate, Convert.ToDateTime(currentFinancialYearAddOne.ToString("dd-MMM-yyyy"))) > 0)
                    {
                        throw new Exception("Please Provide Setting of " + RefStr + " for Year " + Purchasedate.ToString("yyyy"));
                    }
                    #endregion

                    #region Extended Format. PaymentNumber_Format == 1 = Extended Format
                    // A format value of "1" in the settings row selects the extended numbering
                    // object. Any other value, including null, takes the regular branch below.
                    if ((dt.Rows[0]["format"].ToString() == "1"))
                    {
                        objclsbillpaymentformat = new ClsExtendedBill_Format();
                        objclsbillpaymentformat.HeaderInfoType = headerInfo;
                        objclsbillpaymentformat.TypePrefix = Convert.ToString(dt.Rows[0]["typePrefix"]);
                        // A financial year starting 01-Jan labels numbers with the plain calendar
                        // year of the purchase. Any other start date gives a "yyyy-yyyy" span.
                        if (Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).ToString("dd-MMM") == "01-Jan")
                        {
                            objclsbillpaymentformat.Year = Purchasedate.ToString("yyyy");
                        }
                        else
                        {
                            // The start day and month are put into the purchase's year and
                            // compared with the full purchase date. With a 01-Apr start,
                            // 15-Feb-2024 is before 01-Apr-2024, so the label is "2023-2024".
                            // 10-May-2024 gives "2024-2025", and so does 01-Apr-2024 at any time
                            // of day.
                            if (DateTime.Compare(Convert.ToDateTime(Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy")), Purchasedate) > 0)
                            {
                                objclsbillpaymentformat.Year = (Convert.ToInt64(Purchasedate.ToString("yyyy")) - 1) + "-" + Purchasedate.ToString("yyyy");
                            }
                            else
                            {
                                objclsbillpaymentformat.Year = Purchasedate.ToString("yyyy") + "-" + (Convert.ToInt64(Purchasedate.ToString("yyyy")) + 1);
                            }
                        }
                        // A NULL start number in the settings row makes numbering begin at 1.
                        if (dt.Rows[0]["NormalFormatStartNumber"].Equals(System.DBNull.Value))
                        {
                            objclsbillpaymentformat.NormalFormatstartnumber = 1;
                        }
                        else
                        {
                            objclsbillpaymentformat.NormalFormatstartnumber = Convert.ToInt32(dt.Rows[0]["NormalFormatStartNumber"]);
                        }
                        objclsbillpaymentformat.Month = Purchasedate.ToString("MMM");
                        // The extended path passes the purchase date as the format start date and
                        // leaves the sequence date null. The regular path below does the reverse.
                        objparam.bpNewNumber_FormatStartdate = Purchasedate.ToString("dd-MMM-yyyy");
                        objparam.bpNewNumber_date = null;
                        objparam.bpNewNumber_tenant = Convert.ToString(this.Tenantid);
                        // Always true here, because this branch runs only when format is "1".
                        objparam.bpNewNumber_TypeSelected = (Convert.ToString(dt.Rows[0]["format"]) == "1");//Type Selected 1 = Extended Format
                        objclsbillpaymentformat.TenantPrefix = this.TenantPrefix;
                        // The format object gets the shared `tran`, so its sequence work joins the
                        // caller's transaction.
                        objclsbillpaymentformat.tran = tran;
                        // ProcessNumber must run before NewNumber and iNextGeneratedNumber are
                        // read, because both are read straight after it.
                        objclsbillpaymentformat.ProcessNumber(objparam.Bills_NewNumber());
                        this.strNewNumber = objclsbillpaymentformat.NewNumber;//used while sinserting into table
                        this.strGeneratedNo = Convert.ToDateTime(Purchasedate).ToString("yyyy-MMM") + "-" + Convert.ToString(objclsbillpaymentformat.iNextGeneratedNumber);//used while sending email
                    }
                    #endregion

                    #region Regular Format
                    else
                    {
                        // The regular format gets only the header type, the start number and the
                        // transaction. TypePrefix, Year, Month and TenantPrefix are not set on
                        // this path.
                        objclsbillpaymentformat = new ClsNormalBill_Format();
                        objclsbillpaymentformat.HeaderInfoType = headerInfo;
                        if (dt.Rows[0]["NormalFormatStartNumber"].Equals(System.DBNull.Value))
                        {
                            objclsbillpaymentformat.NormalFormatstartnumber = 1;
                        }
                        else
                        {
                            objclsbillpaymentformat.NormalFormatstartnumber = Convert.ToInt32(dt.Rows[0]["NormalFormatStartNumber"]);
                        }
                        objparam.bpNewNumber_FormatStartdate = null;
                        // The sequence date is the start of the financial year that contains the
                        // purchase, as "dd-MMM-yyyy". With a 01-Apr start, 15-Feb-2024 gives
                        // "01-Apr-2023" and 10-May-2024 gives "01-Apr-2024". With 01-Jan, any 2024
                        // purchase gives "01-Jan-2024".
                        if (Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).ToString("dd-MMM") == "01-Jan")
                        {
                            objparam.bpNewNumber_date = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy");
                        }
                        else
                        {
                            if (DateTime.Compare(Convert.ToDateTime(Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy")), Purchasedate) > 0)
                            {
                                objparam.bpNewNumber_date = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).ToString("dd-MMM") + "-" + (Convert.ToInt64(Purchasedate.ToString("yyyy")) - 1);
                            }
                            else
                            {
                                objparam.bpNewNumber_date = Convert.ToDateTime(dt.Rows[0]["FinancialYear"]).ToString("dd-MMM") + "-" + Purchasedate.ToString("yyyy");
                            }
                        }
                        objparam.bpNewNumber_tenant = System.Convert.ToString(this.Tenantid);
                        // Always false here, since this branch runs only when format is not "1".
                        objparam.bpNewNumber_TypeSelected = (System.Convert.ToString(dt.Rows[0]["format"]) == "1");
                        objclsbillpaymentformat.tran = tran;
                        objclsbillpaymentformat.ProcessNumber(objparam.Bills_NewNumber());
                        this.strNewNumber = objclsbillpaymentformat.NewNumber;//used while inserting into table
                        this.strGeneratedNo = Convert.ToDateTime(Purchasedate).ToString("yyyy-MMM") + "-" + Convert.ToString(objclsbillpaymentformat.iNextGeneratedNumber);//used while sending email
                        // Only this branch copies NewNumberWithMonth. The extended branch does not
                        // touch it.
                        this.NewNumberWithMonth = objclsbillpaymentformat.NewNumberWithMonth;//used while sending email
                    }
                    #endregion
                }
                else
                {
                    // An empty settings result gives the same message as the year-range check, so
                    // both cases read as missing settings for the purchase year.
                    throw new Exception("Please Provide Setting of " + RefStr + " for Year " + Purchasedate.ToString("yyyy"));
                }
                return "";
            }
        }

        /// <summary>
        /// Validates Data In Followup Entity
        /// </summary>
        /// <returns>Message String</returns>
        public string validateFollowupData()
        {
            try
            {
                string contacttype = EntFollowupData.contacttype;
                // When cc_contact is on, the fixed marker "##@" is passed in place of the entity's
                // contact type. The entity itself keeps its original contact type.
                if (cc_contact)
                {
                    contacttype = "##@";
                }
                EntFollowupData.message = Common.ValidateFollowup(EntFollowupData.followuptype,
                                     EntFollowupData.followupstatus,
                                     EntFollowupData.callresponse,
                                     EntFollowupData.callcomments,
                                     EntFollowupData.callconvertibility,
                                     EntFollowupData.followupdate,
                                     EntFollowupData.nextfollowupdate,
                                     EntFollowupData.expecteddate,
                                     EntFollowupData.expectedamt,
                                     EntFollowupData.nextdate, contacttype);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return EntFollowupData.message;
        }

        /// <summary>
        /// Turns the first row of dt into parameters and inserts it through Insert_Bills on the
        /// caller's transaction, returning that call's value. Rows after the first are ignored, and
        /// an empty table fails when GetParameter reads row 0.
        /// </summary>
        public static int Save_Bill_tran(MySql.Data.MySqlClient.MySqlTransaction tran, DataTable dt)
        {
            int retValue = 0;
            try
            {
                MySqlParameter[] parameter = GetParameter(dt);
                retValue = MemberCommonDAL.Insert_Bills(tran, parameter);
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return retValue;
        }

        public static MySqlParameter[] GetParameter(DataTable dt)
        {
            MySqlParameter[] param = new MySqlParameter[dt.Columns.Count];
            for (int i = 0; i <= dt.Columns.Count - 1; i++)
            {
                param[i] = new MySqlParameter("@" + dt.Columns[i].ColumnName.ToString(), dt.Rows[0][i]);
            }

            return param;
        }

        /// <summary>
        /// Looks up the tenant's membership types with status 1 and the name "Individual", passing
        /// a null id. It keeps only the first row's MST_Id.
        /// </summary>
        private void Membershiptype()
        {
            DataTable dt = new DataTable();
            MySqlParameter[] objmemshippara = new MySqlParameter[4];
            objmemshippara[0] = new MySqlParameter("@MST_Id", null);
            objmemshippara[1] = new MySqlParameter("@MST_Tenant_Id", Tenantid);
            objmemshippara[2] = new MySqlParameter("@MST_Status", 1);
            objmemshippara[3] = new MySqlParameter("@MST_Name", "Individual");
            dt = MemberCommonDAL.GetAll_Gym_MembershipType(objmemshippara);
            if (dt.Rows.Count > 0)
            {
                MembershipType = dt.Rows[0]["MST_Id"].ToString();
            }

        }

        /// <summary>
        /// Builds one entity per Membership_Data record and fills only campaignid, netcost and
        /// basecost. All other fields keep their defaults.
        /// </summary>
        private ClsMembershipData[] SetCampaignData()
        {
            ClsMembershipData[] mem = new ClsMembershipData[Membership_Data.Length];
            for (int i = 0; i <= Membership_Data.Length - 1; i++)
            {
                mem[i] = new ClsMembershipData();
                // Splitting with StringSplitOptions.None keeps empty fields, so positions stay
                // aligned with the header. With header {membership_campaignid, membership_netcost,
                // membership_basecost} and record "12#@@#900#@@#1000", the values are "12", "900"
                // and "1000". If a name is absent from the header, IndexOf returns -1 and the
                // indexing throws.
                mem[i].campaignid = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_campaignid")];
                mem[i].netcost = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_netcost")];
                mem[i].basecost = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_basecost")];
            }
            return mem;
        }

        /// <summary>
        /// Checks for Product overlapping using json instead tvp. 
        /// Need to make the dateTime has proper 24 hour format.
        /// Just to handle to convert string to dateTime from err in case of 
        /// dynamic conversion failure from sql proc
        /// </summary>
        private void Process_OverlappingProducts_SetEntMessage()
        {
            MySql.Data.MySqlClient.MySqlTransaction tranNew = null;
            DataTable dt_ProductOverlappingCheck = new DataTable();
            dt_ProductOverlappingCheck.Columns.Add("Memberid");
            dt_ProductOverlappingCheck.Columns.Add("Activationfrom");
            dt_ProductOverlappingCheck.Columns.Add("Activationto");
            dt_ProductOverlappingCheck.Columns.Add("Prodtype");
            dt_ProductOverlappingCheck.Columns.Add("Tenantid");
            try
            {
                for (int k = 0; k <= EntMemberships.Length - 1; k++)
                {
                    // Memberships flagged dontcheckoverlapping add no row and get no message.
                    if (EntMemberships[k].dontcheckoverlapping == true)
                    { }
                    else if (string.IsNullOrEmpty(EntMemberships[k].Actdate) || string.IsNullOrEmpty(EntMemberships[k].Expdate))
                    {
                        this.EntMemberships[k].OverlappingMsg = false;
                        this.EntMemberships[k].Message = "Please enter Activation date";
                        continue;
                    }
                    else
                    {
                        // The table's columns are untyped, so the parsed dates are stored as text.
                        // The JSON sent to the procedure therefore carries them as strings.
                        DataRow dr = dt_ProductOverlappingCheck.NewRow();
                        dr["Memberid"] = Convert.ToString(this.Memberid);
                        dr["Activationfrom"] = Common.ToDateTime(EntMemberships[k].Actdate);
                        dr["Activationto"] = Common.ToDateTime(EntMemberships[k].Expdate);
                        dr["Prodtype"] = EntMemberships[k].Producttype;
                        dr["Tenantid"] = Convert.ToString(this.Tenantid);
                        dt_ProductOverlappingCheck.Rows.Add(dr);
                    }
                }

                // The command takes its connection from the transaction, so `tran` must be open
                // before this method runs.
                tranNew = tran;

                MySqlCommand myCommand = new MySqlCommand();
                myCommand.Transaction = tranNew;
                myCommand.Connection = myCommand.Transaction.Connection;
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.CommandText = "Proc_Overlapping_Product_Check";

                MySqlParameter mysqlparam = null;
                // Newtonsoft serializes a DataTable as a JSON array with one object per row, keyed
                // by column name. The procedure receives every row in a single string parameter.
                mysqlparam = new MySqlParameter("p_tvp_Overlapping_Products_Check", JsonConvert.SerializeObject(dt_ProductOverlappingCheck));
                myCommand.Parameters.Add(mysqlparam);

                MySqlDataReader sqlDataReader = myCommand.ExecuteReader();
                DataTable dt_CheckDuplicateForProduct = new DataTable();
                // Each row returned by the procedure is an existing product that overlaps the
                // submitted ranges.
                dt_CheckDuplicateForProduct.Load(sqlDataReader);
                // The compact layout is used. This assignment replaces any message the loop set on
                // element 0, including the missing-date text, and with no overlaps it stores "".
                // An empty EntMemberships fails here, after the query has already run.
                EntMemberships[0].Message = CheckOverLappingProducts(dt_CheckDuplicateForProduct, false);

                // Only a non-empty overlap message clears OverlappingMsg on element 0. Otherwise
                // the flag keeps its earlier value.
                if (!string.IsNullOrEmpty(EntMemberships[0].Message))
                {
                    this.EntMemberships[0].OverlappingMsg = false;
                }
            }
            catch (Exception Ex)
            {
                tranNew.Rollback();
                throw Ex;
            }
        }

        /// <summary>
        /// Builds the overlapping products message for the given rows.
        /// </summary>
        /// <param name="dtGetdata"></param>
        /// <returns></returns>
        public static string CheckOverLappingProducts(DataTable dtGetdata, bool NewPopup = false)
        {
            bool blnProductAvailable = true;
            string strmessage = "";
            if (dtGetdata.Rows.Count > 0)
            {
                blnProductAvailable = false;
            }
            if ((dtGetdata.Rows.Count > 0))
            {
                StringBuilder strMessage = new StringBuilder();
                // The popup layout has six columns including the package name, ordered name,
                // package, type, activation, expiry, status. The compact layout below drops the
                // package and orders product, type, status, activation, expiry.
                if (NewPopup == true)
                {
                    strMessage.Append("<table width=100% cellspacing=1 cellpadding=0 border=0 class=\"errtxt lht18\">");
                    strMessage.Append("<tr>");
                    strMessage.Append("<th colspan=6>");
                    strMessage.Append("<div class=\\'margbot5\\'><strong>Membership Overlapping</strong></div>");
                    strMessage.Append("</th>");
                    strMessage.Append("</tr>");
                    strMessage.Append("<tr>");
                    strMessage.Append("<th class=fontblk11 align=left width=21% valign=top>Name</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=21% valign=top>Package</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=15% valign=top>Membership Type</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=17% valign=top>Activation Date</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=17% valign=top>Expiry Date </th>");
                    strMessage.Append("<th class=fontblk11  align=left width=10% valign=top>Status</th>");
                    strMessage.Append("</tr>");
                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strMessage.Append("<tr>");
                        strMessage.Append("<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strMessage.Append("<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["pack_name"]) + "</td>");
                        strMessage.Append("<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strMessage.Append("<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strMessage.Append("<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strMessage.Append("<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strMessage.Append("</tr>");
                    }
                    strMessage.Append("</table>");
                }
                else
                {
                    strMessage.Append("<table><tr><td colspan=5 class=gridheaderL>Products overlapping with below list of products?</td></tr><tr class=gridheaderL><td>Products</td><td>Product Type</td><td>Status</td><td>Activation Date</td><td>Expiry Date</td></tr>");
                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strMessage.Append("<tr  class=tablerightL>");
                        strMessage.Append("<td>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strMessage.Append("</tr>");
                    }
                    strMessage.Append("</table>");
                }
                strmessage = strMessage.ToString();
            }
            return strmessage;
        }

        /// <summary>
        /// Runs CheckDuplicate_ForProduct for one member, product type and date range, optionally
        /// passing memberProductInfoId (null by default). The dates go through as the caller's
        /// strings. It then renders the same HTML as the DataTable overload, so a markup change
        /// must be made in both to keep them identical.
        /// </summary>
        public static string CheckOverLappingProducts(string memberid, string tenantid, string producttype, string actdate, string expdate, string memberProductInfoId = null, bool NewPopup = false)
        {
            bool blnProductAvailable = true;
            DataTable dtGetdata = new DataTable();
            MySqlParameter[] objsqlparam = new MySqlParameter[6];
            string strmessage = "";
            objsqlparam[0] = new MySqlParameter("@MemberProductinfoid", memberProductInfoId);
            objsqlparam[1] = new MySqlParameter("@Memberid", memberid);
            objsqlparam[2] = new MySqlParameter("@activationfrom", actdate);
            objsqlparam[3] = new MySqlParameter("@activationto", expdate);
            objsqlparam[4] = new MySqlParameter("@mepi_prodtype", producttype);
            objsqlparam[5] = new MySqlParameter("@tenantid", tenantid);
            dtGetdata = MemberCommonBLL.CheckDuplicate_ForProduct(objsqlparam);
            if (dtGetdata.Rows.Count > 0)
            {
                blnProductAvailable = false;
            }
            if ((dtGetdata.Rows.Count > 0))
            {
                StringBuilder strMessage = new StringBuilder();
                if (NewPopup == true)
                {
                    strMessage.Append("<table width=100% cellspacing=1 cellpadding=0 border=0 class=\"errtxt lht18\">");
                    strMessage.Append("<tr>");
                    strMessage.Append("<th colspan=6>");
                    strMessage.Append("<div class=\\'margbot5\\'><strong>Membership Overlapping</strong></div>");
                    strMessage.Append("</th>");
                    strMessage.Append("</tr>");
                    strMessage.Append("<tr>");
                    strMessage.Append("<th class=fontblk11 align=left width=21% valign=top>Name</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=21% valign=top>Package</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=15% valign=top>Membership Type</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=17% valign=top>Activation Date</th>");
                    strMessage.Append("<th class=fontblk11  align=left width=17% valign=top>Expiry Date </th>");
                    strMessage.Append("<th class=fontblk11  align=left width=10% valign=top>Status</th>");
                    strMessage.Append("</tr>");
                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strMessage.Append("<tr>");
                        strMessage.Append("<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strMessage.Append("<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["pack_name"]) + "</td>");
                        strMessage.Append("<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strMessage.Append("<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strMessage.Append("<td  class=fontblk11 align=left valign=top>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strMessage.Append("<td class=fontblk11  align=left valign=top>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strMessage.Append("</tr>");
                    }
                    strMessage.Append("</table>");
                }
                else
                {
                    strMessage.Append("<table><tr><td colspan=5 class=gridheaderL>Products overlapping with below list of products?</td></tr><tr class=gridheaderL><td>Products</td><td>Product Type</td><td>Status</td><td>Activation Date</td><td>Expiry Date</td></tr>");
                    foreach (DataRow dr in dtGetdata.Rows)
                    {
                        strMessage.Append("<tr  class=tablerightL>");
                        strMessage.Append("<td>" + Convert.ToString(dr["prod_name"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["prty_name"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["mepi_status"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["mepi_activationdate"]) + "</td>");
                        strMessage.Append("<td>" + Convert.ToString(dr["mepi_expirydate"]) + "</td>");
                        strMessage.Append("</tr>");
                    }
                    strMessage.Append("</table>");
                }
                strmessage = strMessage.ToString();
            }
            return strmessage;
        }
        #region "Memebership Table structure"
        /// <summary>
        /// Defines the untyped membership row columns. If a table built here is passed to
        /// GetParameter, each name becomes an @-prefixed parameter in this exact order.
        /// </summary>
        private DataTable MemberShip_TableStructure()
        {
            DataTable dtmembership = new DataTable();

            dtmembership.Columns.Add("Mepi_tenantId");
            dtmembership.Columns.Add("Mepi_ProductID");
            dtmembership.Columns.Add("Mepi_packageId");

            dtmembership.Columns.Add("Mepi_CampaignID");
            dtmembership.Columns.Add("Mepi_MemberId");

            dtmembership.Columns.Add("Mepi_GroupTypeId");
            dtmembership.Columns.Add("Mepi_GroupGuid");
            dtmembership.Columns.Add("Mepi_BaseCost");

            dtmembership.Columns.Add("Mepi_DiscountAmount");
            dtmembership.Columns.Add("Mepi_DiscountPercent");
            dtmembership.Columns.Add("Mepi_ActualAmount");

            dtmembership.Columns.Add("Mepi_Status");
            dtmembership.Columns.Add("Mepi_ActivationDate");
            dtmembership.Columns.Add("Mepi_ExpiryDate");

            dtmembership.Columns.Add("mepi_Comments");
            dtmembership.Columns.Add("Mepi_CreatedBy");
            dtmembership.Columns.Add("Mepi_CreatedDate");

            dtmembership.Columns.Add("Mepi_MemberProductType");
            dtmembership.Columns.Add("Mepi_BalanceAmount");
            dtmembership.Columns.Add("Mepi_GroupPaymentID");

            dtmembership.Columns.Add("Mepi_packageDiscount");
            dtmembership.Columns.Add("Mepi_campaignDiscount");
            dtmembership.Columns.Add("Mepi_userdiscount");

            dtmembership.Columns.Add("Mepi_groupdiscount");
            dtmembership.Columns.Add("Mepi_Max_Freezing_day");
            dtmembership.Columns.Add("Mepi_Min_Freezing_day");

            dtmembership.Columns.Add("Mepi_Transferable");
            dtmembership.Columns.Add("Mepi_ProdValidDays");
            dtmembership.Columns.Add("Mepi_ProdUsableDays");

            dtmembership.Columns.Add("Mepi_NoOfSession");
            dtmembership.Columns.Add("Mepi_ProdType");
            dtmembership.Columns.Add("Mepi_GUID");

            dtmembership.Columns.Add("Mepi_Column1");
            dtmembership.Columns.Add("Mepi_Column2");
            dtmembership.Columns.Add("Mepi_Column3");

            dtmembership.Columns.Add("Mepi_Column4");
            dtmembership.Columns.Add("Mepi_Column5");
            dtmembership.Columns.Add("Mepi_Column6");

            dtmembership.Columns.Add("Mepi_Column7");
            dtmembership.Columns.Add("Mepi_Column8");
            dtmembership.Columns.Add("Mepi_Column9");

            dtmembership.Columns.Add("Mepi_Column10");
            dtmembership.Columns.Add("Mepi_Column25");
            dtmembership.Columns.Add("mepi_column28");
            return dtmembership;
        }
        #endregion
        #region "Billing Table structure"

        /// <summary>
        /// Defines the bill row columns for tables passed to Save_Bill_tran. GetParameter turns
        /// each column name, including the unprefixed BillOwner, into an @-named parameter in this
        /// order, so renaming or reordering a column changes the parameters sent to Insert_Bills.
        /// </summary>
        private DataTable Billing_TableStructure()
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Bill_TenantId");
            dt.Columns.Add("Bill_BillMemberName");
            dt.Columns.Add("Bill_MemberCommonID");
            dt.Columns.Add("Bill_InstallmentType");

            dt.Columns.Add("Bill_Comments");
            dt.Columns.Add("Bill_OrigenalType");
            dt.Columns.Add("Bill_CreatedBy");

            dt.Columns.Add("Bill_CreatedDate");
            dt.Columns.Add("Bill_Notes");
            dt.Columns.Add("Bill_Status");

            dt.Columns.Add("Bill_GroupId");
            dt.Columns.Add("Bill_Products");
            dt.Columns.Add("Bill_MasterID");

            dt.Columns.Add("Bill_Text");
            dt.Columns.Add("Bill_isBillLinked");

            dt.Columns.Add("bill_col1");
            dt.Columns.Add("bill_col2");
            dt.Columns.Add("bill_col3");

            dt.Columns.Add("bill_col4");
            dt.Columns.Add("bill_col5");
            dt.Columns.Add("bill_col6");

            dt.Columns.Add("bill_col7");
            dt.Columns.Add("bill_col11");
            dt.Columns.Add("bill_col12");

            dt.Columns.Add("bill_col14");
            dt.Columns.Add("bill_col15");
            dt.Columns.Add("bill_col20");
            dt.Columns.Add("BillOwner");

            return dt;
        }

        #endregion
        #endregion	
        #endregion
    }
}
