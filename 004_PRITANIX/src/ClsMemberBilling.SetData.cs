/*
 * Turns billing input held on this partial class into the entity objects it stores: payments from
 * a DataTable or from '#@@#'-delimited strings looked up by header name, memberships, additional
 * payments, follow-up details and contract data. It also calls a contract-renewal stored
 * procedure. The Set methods take most values from shared fields such as Tenantid, Userid,
 * Purchasedate, CurrentDateTime, Ins_BillingId, strNewNumber and strGeneratedNo, so those need
 * values before the methods run. Each Set method replaces its target field with a new array or
 * object instead of adding to it, and Renew_Contract runs through the shared tran field.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using PRITANIX;


namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        #region NewComponentReady

        /// <summary>
        /// Builds one ClsPaymentData in EntPayment per row of dt, replacing any earlier array; an
        /// empty table leaves an empty array. Every row needs the columns paymenttype, amountpaid,
        /// bankname, branchname, creditcardtype, creditcardno, authcode, chequedate, comments,
        /// ccexpirydate and machinetype, or the row indexer throws. Cells are read with ToString,
        /// so a DBNull cell becomes an empty string rather than null. The parameterless overload
        /// below applies the same rules to delimited strings, so changes to payment handling need
        /// to be made in both.
        /// </summary>
        public void SetPaymentData(DataTable dt)
        {
            // Formatted once before the loop so every payment built in this call carries the same
            // creation stamp; hh with tt gives a 12-hour clock, so only the AM/PM marker separates
            // morning from afternoon.
            string strCreatedDateTime = CurrentDateTime.ToString("yyyy/MM/dd hh:mm:ss tt");
            string strPlanPstDt = "";
            string strPayType = "";
            // Sized from the row count, so index Pay in the loop lines up with row Pay of dt.
            EntPayment = new ClsPaymentData[dt.Rows.Count];

            for (int Pay = 0; Pay < dt.Rows.Count; Pay++)
            {
                EntPayment[Pay] = new ClsPaymentData();
                // Kept raw here; the branch tests below trim and lowercase it, so 'Credit Card'
                // and ' credit card ' select the same branch.
                strPayType = (dt.Rows[Pay]["paymenttype"].ToString());
                EntPayment[Pay].Bipy_tenantId = Convert.ToString(Tenantid);
                // Every payment in the batch is tied to the same bill through Ins_BillingId, which
                // needs to be set before this call.
                EntPayment[Pay].Bipy_BillNo = Ins_BillingId.ToString();
                EntPayment[Pay].Bipy_AmountPaid = (dt.Rows[Pay]["amountpaid"].ToString());
                EntPayment[Pay].Bipy_PaymentType = (dt.Rows[Pay]["paymenttype"].ToString());
                EntPayment[Pay].Bipy_bankName = (dt.Rows[Pay]["bankname"].ToString());
                EntPayment[Pay].Bipy_branchName = (dt.Rows[Pay]["branchname"].ToString());
                EntPayment[Pay].Bipy_CreditCardType = (dt.Rows[Pay]["creditcardtype"].ToString());

                // Only the two card types pass the card number through EncryptWithKey; every other
                // type starts with null here, and several branches below then overwrite that with
                // an empty string.
                if (strPayType.Trim().ToLower() == "credit card" || strPayType.Trim().ToLower() == "debit card")
                {
                    EntPayment[Pay].Bipy_CreaditCardNo = EncryptWithKey(dt.Rows[Pay]["creditcardno"].ToString());
                }
                else
                {
                    EntPayment[Pay].Bipy_CreaditCardNo = null;
                }

                EntPayment[Pay].Bipy_AuthenticNo = dt.Rows[Pay]["authcode"].ToString();
                // Issue bank starts as a copy of bankname; the cheque and ecs branches below blank
                // it again.
                EntPayment[Pay].Bipy_issueBank = dt.Rows[Pay]["bankname"].ToString();
                EntPayment[Pay].Bipy_Createdby = Convert.ToString(Userid);
                EntPayment[Pay].Bipy_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");

                // Trimmed, unlike most other columns copied in this method.
                EntPayment[Pay].Bipy_ChequeDate = dt.Rows[Pay]["chequedate"].ToString().Trim();

                // The creditcardno column doubles as the cheque number: it is copied unencrypted
                // here, then the credit card and debit card branches clear it so those rows keep
                // only the encrypted copy in Bipy_CreaditCardNo.
                EntPayment[Pay].Bipy_ChequeNo = dt.Rows[Pay]["creditcardno"].ToString();

                // Sets Bipy_ChequeStatus per payment type and blanks fields that do not apply:
                // cheque, cc recurring, cash recurring and ecs start Pending, while cash, credit
                // card, debit card, gift voucher and any unlisted type start Cleared. For example
                // a row typed 'Cheque' ends with status Pending, an empty issue bank and an empty
                // card number, but keeps its bank name and cheque number.
                if (strPayType.Trim().ToLower() == "cheque")
                {
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                    EntPayment[Pay].Bipy_issueBank = "";
                    EntPayment[Pay].Bipy_CreaditCardNo = "";
                }
                else if (strPayType.Trim().ToLower() == "cash")
                {
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "credit card")
                {
                    EntPayment[Pay].Bipy_ChequeNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "debit card")
                {
                    // Debit card rows keep the issue bank copied above but lose bankName, whereas
                    // credit card rows keep both.
                    EntPayment[Pay].Bipy_bankName = "";
                    EntPayment[Pay].Bipy_ChequeNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "gift voucher")
                {
                    EntPayment[Pay].Bipy_CreaditCardNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "cc recurring")
                {
                    // Both recurring types blank only bankName; their card number stays null from
                    // the earlier step and their cheque number keeps the raw creditcardno value.
                    EntPayment[Pay].Bipy_bankName = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                }
                else if (strPayType.Trim().ToLower() == "cash recurring")
                {
                    EntPayment[Pay].Bipy_bankName = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                }
                else if (strPayType.Trim().ToLower() == "ecs")
                {
                    // Ecs clears the same two fields as cheque and is also left Pending.
                    EntPayment[Pay].Bipy_issueBank = "";
                    EntPayment[Pay].Bipy_CreaditCardNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                }
                else
                {
                    // Fallback for any type not named above, including an empty paymenttype.
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }

                EntPayment[Pay].Bipy_BillComments = (dt.Rows[Pay]["comments"].ToString());
                // Bipy_col1 and Bipy_col2 hold reference numbers built from strNewNumber and
                // strGeneratedNo, which come from class state and are the same for every row in
                // the call unless the gift voucher step below replaces them.
                EntPayment[Pay].Bipy_col1 = strNewNumber;

                if (string.IsNullOrEmpty(strPlanPstDt.Trim()))
                {
                    // Joins the purchase month and strGeneratedNo: under an English culture a
                    // March purchase gives the four-digit year, '-Mar-' and then strGeneratedNo.
                    // Convert.ToDateTime throws if Purchasedate does not parse.
                    EntPayment[Pay].Bipy_col2 = (Convert.ToDateTime(Purchasedate).ToString("yyyy-MMM") + "-" + strGeneratedNo);
                }
                else
                {
                    EntPayment[Pay].Bipy_col2 = (Convert.ToDateTime(strPlanPstDt.Trim()).ToString("yyyy-MMM") + "-" + strGeneratedNo);
                }

                // This test lowercases but does not trim, so it matches only when paymenttype has
                // no surrounding spaces. A matching row gets one fresh id, two GUIDs joined by
                // '--' (74 characters), written to both col1 and col2 so each voucher payment
                // differs from every other row.
                if (strPayType.ToLower() == "gift voucher")
                {
                    string strTransactionId = Guid.NewGuid().ToString() + "--" + Guid.NewGuid().ToString();
                    EntPayment[Pay].Bipy_col1 = strTransactionId;
                    EntPayment[Pay].Bipy_col2 = strTransactionId;
                }

                //BankName
                EntPayment[Pay].Bipy_col3 = null;
                //due date
                EntPayment[Pay].Bipy_col4 = "";
                //cleared by
                EntPayment[Pay].Bipy_col5 = "";
                //status
                EntPayment[Pay].Bipy_col6 = "Pending";

                // Of the placeholder columns, col3 is null, col6 is Pending, and col4 to col8 and
                // col11 to col25 other than col21 are empty strings rather than null.
                EntPayment[Pay].Bipy_col7 = "";
                // col9 below becomes null only when ccexpirydate is empty; in this overload a
                // whitespace-only value is kept as text.
                EntPayment[Pay].Bipy_col8 = "";
                //exp date

                EntPayment[Pay].Bipy_col9 = (string.IsNullOrEmpty(dt.Rows[Pay]["ccexpirydate"].ToString())) ? null : dt.Rows[Pay]["ccexpirydate"].ToString();
                //transaction date
                EntPayment[Pay].Bipy_col10 = Common.ToDateTime(Purchasedate);
                //Ccvoucher IsredeemInfo
                EntPayment[Pay].Bipy_col11 = "";
                //ccvouher leftover value
                EntPayment[Pay].Bipy_col12 = "";
                //CCvoucher issue date
                EntPayment[Pay].Bipy_col13 = "";
                //CCVourcher expdate
                EntPayment[Pay].Bipy_col14 = "";
                //Swingpin mainid
                EntPayment[Pay].Bipy_col15 = "";
                //Swingpin Transecid
                EntPayment[Pay].Bipy_col16 = "";
                //SwingpinRef ID
                EntPayment[Pay].Bipy_col17 = "";
                //swingpinresponse
                EntPayment[Pay].Bipy_col18 = "";
                //Swingpin failure comments
                EntPayment[Pay].Bipy_col19 = "";
                //Swingpin Payment errorcode
                EntPayment[Pay].Bipy_col20 = "";
                //machine type
                EntPayment[Pay].Bipy_col21 = dt.Rows[Pay]["machinetype"].ToString();
                //Autoclearfindate
                EntPayment[Pay].Bipy_col22 = "";
                // col23 to col25 carry nothing from the input; setting them to empty strings keeps
                // them non-null.
                EntPayment[Pay].Bipy_col23 = "";
                EntPayment[Pay].Bipy_col24 = "";
                EntPayment[Pay].Bipy_col25 = "";

                // Same stamp for every row, taken from strCreatedDateTime computed before the
                // loop; Bipy_CreatedDate above holds only the day in dd-MMM-yyyy.
                EntPayment[Pay].strcreateddate = strCreatedDateTime;
            }
        }

        /// <summary>
        /// Runs the stored procedure Proc_Renew_Contract with the member, contract start date,
        /// creation date and tenant, and returns the DataSet that SqlHelper.ExecuteDataset gives
        /// back. It passes the class's tran field, so it runs within whatever transaction that
        /// field holds at call time and needs tran set first. The four parameter names must match
        /// the procedure's own.
        /// </summary>
        public DataSet Renew_Contract(int MemberId, DateTimeOffset ContractStartDate, DateTimeOffset CreatedDate, int tenantId)
        {
            // The empty DataSet created here is replaced by the one ExecuteDataset returns.
            DataSet ds = new DataSet();
            MySqlParameter[] paramList = new MySqlParameter[4];
            paramList[0] = new MySqlParameter("@MemberId", MemberId);
            paramList[1] = new MySqlParameter("@ContractStartDate", ContractStartDate);
            paramList[2] = new MySqlParameter("@CreatedDate", CreatedDate);
            paramList[3] = new MySqlParameter("@tenantId", tenantId);
            ds = SqlHelper.ExecuteDataset(tran, "Proc_Renew_Contract", paramList);
            return ds;
        }

        /// <summary>
        /// Despite the name, this overload fills EntContractData, a ClsContractManagementENT, from
        /// the first row of dt; any further rows are ignored. An empty table makes dt.Rows[0]
        /// throw, and every column below must exist. Numeric and date columns go through Convert,
        /// so a DBNull cell in any of them, such as RenewalContractId or UpdatedDate, throws
        /// InvalidCastException, while text columns turn DBNull into an empty string.
        /// </summary>
        public void SetFollowupData(DataTable dt)
        {
            ClsContractManagementENT contractInContractEntity;
            contractInContractEntity = new ClsContractManagementENT();
            contractInContractEntity.Contractid = Convert.ToInt32(dt.Rows[0]["Contractid"]);
            contractInContractEntity.Tenantid = Convert.ToInt32(dt.Rows[0]["Tenantid"]);
            contractInContractEntity.ProductId = Convert.ToInt32(dt.Rows[0]["ProductId"]);
            contractInContractEntity.MemberId = Convert.ToInt32(dt.Rows[0]["MemberId"]);
            contractInContractEntity.Status = dt.Rows[0]["Status"].ToString();
            contractInContractEntity.TotalOccurance = Convert.ToInt32(dt.Rows[0]["TotalOccurance"]);
            contractInContractEntity.CommittedOccurance = Convert.ToInt32(dt.Rows[0]["CommittedOccurance"]);
            contractInContractEntity.ContractPrice = dt.Rows[0]["ContractPrice"].ToString();
            contractInContractEntity.AfterContractOption = dt.Rows[0]["AfterContractOption"].ToString();
            contractInContractEntity.RenewalContractId = Convert.ToInt32(dt.Rows[0]["RenewalContractId"]);
            contractInContractEntity.AdjusementType = dt.Rows[0]["AdjusementType"].ToString();
            contractInContractEntity.AdjustPriceOption = dt.Rows[0]["AdjustPriceOption"].ToString();
            contractInContractEntity.AdjustPriceValue = Convert.ToDecimal(dt.Rows[0]["AdjustPriceValue"]);
            contractInContractEntity.ContractStartDate = Convert.ToDateTime(dt.Rows[0]["ContractStartDate"]);
            contractInContractEntity.ContractEndDate = Convert.ToDateTime(dt.Rows[0]["ContractEndDate"]);
            // Stored as a 16-bit integer, so a value outside the Int16 range throws
            // OverflowException.
            contractInContractEntity.TerminateOnline = Convert.ToInt16(dt.Rows[0]["TerminateOnline"]);
            contractInContractEntity.CreatedBy = Convert.ToInt32(dt.Rows[0]["CreatedBy"]);
            contractInContractEntity.CreatedDate = Convert.ToDateTime(dt.Rows[0]["CreatedDate"]);
            contractInContractEntity.UpdatedBy = Convert.ToInt32(dt.Rows[0]["UpdatedBy"]);
            contractInContractEntity.UpdatedDate = Convert.ToDateTime(dt.Rows[0]["UpdatedDate"]);
            contractInContractEntity.Member_TokenId = Convert.ToInt32(dt.Rows[0]["Member_TokenId"]);
            contractInContractEntity.ProductType = dt.Rows[0]["ProductType"].ToString();
            contractInContractEntity.MasterContractId = Convert.ToInt32(dt.Rows[0]["MasterContractId"]);
            contractInContractEntity.RenewalMasterContractId = Convert.ToInt32(dt.Rows[0]["RenewalMasterContractId"]);
            // Assigned only after every conversion succeeds, so a failure partway leaves the
            // previous EntContractData in place.
            EntContractData = contractInContractEntity;
        }

        /// <summary>
        /// Builds one ClsMembershipData in EntMemberships for each entry of Membership_Data. Each
        /// entry is one row whose fields are separated by '#@@#'; a field's position is looked up
        /// by name in Membership_Header, so the header and every row must list fields in the same
        /// order. A name missing from the header gives IndexOf -1 and the index throws
        /// IndexOutOfRangeException, and the lookup is exact and case-sensitive. The row is
        /// re-split for every field read.
        /// </summary>
        public void SetMemberShipData()
        {
            // Holds the unique record id of the previous row, so the loop can tell when a new
            // group of rows starts.
            string strUniqueRecordid = "";
            string strGuid = "";
            // Replaced before any row is parsed, so an exception partway through leaves a partly
            // filled array whose later slots are null.
            EntMemberships = new ClsMembershipData[Membership_Data.Length];
            for (int Mmship = 0; Mmship <= Membership_Data.Length - 1; Mmship++)
            {
                // A new group GUID is made only when this row's unique record id differs from the
                // previous row's. With ids A, A, B the first two rows share one GUID and the third
                // gets another; non-adjacent repeats such as A, B, A get separate GUIDs. If the
                // first row's id is empty it equals the initial value, so strGuid stays empty for
                // that row.
                if (strUniqueRecordid != Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_uniquerecordid")])
                {
                    strGuid = Guid.NewGuid().ToString();
                }
                EntMemberships[Mmship] = new ClsMembershipData();
                EntMemberships[Mmship].Productid = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_productid")];
                EntMemberships[Mmship].ProductName = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_productname")];
                EntMemberships[Mmship].Actdate = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_activationdate")];
                // Validdays is kept as text and parsed only when needed for the expiry date.
                EntMemberships[Mmship].Validdays = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_validdays")];

                // An empty valid-days value or exactly '1' makes the membership expire on its
                // activation day, copying the activation text unchanged. Any other value counts
                // the activation day as day one: activation on the 1st with Validdays 30 expires
                // on the 30th, formatted dd-MMM-yyyy. A value of '0' yields the day before
                // activation, and a non-numeric value throws.
                if (string.IsNullOrEmpty(EntMemberships[Mmship].Validdays.Trim()) || EntMemberships[Mmship].Validdays.Trim() == "1")
                {
                    EntMemberships[Mmship].Expdate = EntMemberships[Mmship].Actdate;
                }
                else
                {
                    EntMemberships[Mmship].Expdate = Convert.ToDateTime(EntMemberships[Mmship].Actdate).AddDays(Convert.ToDouble(EntMemberships[Mmship].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }

                EntMemberships[Mmship].Producttype = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_producttypeid")];
                // Rowid takes the product id column, the same value as Productid and
                // Mepi_ProductID.
                EntMemberships[Mmship].Rowid = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_productid")];
                // These two repeat the text already held in Validdays and Actdate; they feed the
                // validity fields and the activation check below.
                string strProdVaidDays = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_validdays")];
                string strMmshipStDt = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_activationdate")];

                EntMemberships[Mmship].Mepi_tenantId = Convert.ToString(Tenantid);
                EntMemberships[Mmship].Mepi_ProductID = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_productid")];
                EntMemberships[Mmship].Mepi_packageId = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_packageid")];
                EntMemberships[Mmship].Mepi_CampaignID = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_campaignid")]; ;

                // Rejects an activation date more than Activationearlierthenpurchasedate days
                // before Purchasedate. With an allowance of 7, activation may fall at most 7 days
                // before purchase and one day earlier throws. The exception stops the loop, so
                // earlier rows stay in EntMemberships and later slots remain null.
                if (Convert.ToDateTime(strMmshipStDt) < Convert.ToDateTime(Purchasedate).AddDays(-Convert.ToInt32(Activationearlierthenpurchasedate)))
                    throw new Exception("Activation date cannot be earlier than " + Convert.ToDateTime(Purchasedate).AddDays(-Convert.ToInt32(Activationearlierthenpurchasedate)).ToString("dd-MMM-yyyy"));

                EntMemberships[Mmship].mepi_MemberId = Convert.ToString(Memberid);

                EntMemberships[Mmship].Mepi_ProductTypeInfo = null;
                // Group type comes from the shared MembershipType field, so every row in one call
                // carries the same value.
                EntMemberships[Mmship].Mepi_GroupTypeId = MembershipType;
                EntMemberships[Mmship].Mepi_GroupGuid = null;

                //Amount calculation is here
                EntMemberships[Mmship].Mepi_BaseCost = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_basecost")];

                EntMemberships[Mmship].Mepi_DiscountAmount = "";
                EntMemberships[Mmship].Mepi_DiscountPercent = "";
                // Actual amount takes the net cost column as is, while the discount amount and
                // percent fields are left as empty strings; the package, campaign and user
                // discounts are copied further down.
                EntMemberships[Mmship].Mepi_ActualAmount = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_netcost")];

                //Memb status 6 defreezed

                if (Mpd == "0" & balance >= minbal)
                {
                    // Reached only when Mpd is '0' and balance is at least minbal; the single &
                    // evaluates both comparisons. For example balance 500 with minbal 100 keeps
                    // status 6. Every other case, including any Mpd other than '0', falls to the
                    // else and gets status 0.
                    EntMemberships[Mmship].Mepi_Status = Convert.ToString(6);

                    // A zero balance overrides the status just set: with minbal 0 and balance 0
                    // the outer test passes but the row still ends with status 0.
                    if (balance == 0)
                        EntMemberships[Mmship].Mepi_Status = Convert.ToString(0);
                }

                else
                    EntMemberships[Mmship].Mepi_Status = Convert.ToString(0);

                //calculate expiry date

                EntMemberships[Mmship].Mepi_ActivationDate = strMmshipStDt;

                // Same rule as Expdate above, applied again to fill Mepi_ExpiryDate, so the two
                // hold equal values; a change to one calculation needs the same change in the
                // other.
                if (string.IsNullOrEmpty(EntMemberships[Mmship].Validdays.Trim()) || EntMemberships[Mmship].Validdays.Trim() == "1")
                {
                    EntMemberships[Mmship].Mepi_ExpiryDate = EntMemberships[Mmship].Actdate;
                }
                else
                {
                    EntMemberships[Mmship].Mepi_ExpiryDate = Convert.ToDateTime(EntMemberships[Mmship].Actdate).AddDays(Convert.ToDouble(EntMemberships[Mmship].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }

                EntMemberships[Mmship].Mepi_Comments = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_comments")];
                // Creator and creation day come from Userid and CurrentDateTime, matching the
                // payment records built in this class.
                EntMemberships[Mmship].Mepi_CreatedBy = Convert.ToString(Userid);
                EntMemberships[Mmship].Mepi_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");
                // Every membership built here is recorded as a purchase.
                EntMemberships[Mmship].Mepi_MemberProductType = "purchase";

                EntMemberships[Mmship].Mepi_BalanceAmount = null;
                // Groupid is shared by every row in this call.
                EntMemberships[Mmship].Mepi_GroupPaymentId = Groupid;

                // These three header names use mixed case, so Membership_Header must contain them
                // exactly as written, unlike the lowercase membership_ names.
                EntMemberships[Mmship].Mepi_packageDiscount = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "Mepi_PackageDiscount")];
                EntMemberships[Mmship].Mepi_campaignDiscount = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "Mepi_CampaignDiscount")];
                EntMemberships[Mmship].Mepi_userdiscount = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "Mepi_UserDiscount")];
                EntMemberships[Mmship].Mepi_groupdiscount = null;
                EntMemberships[Mmship].Mepi_Max_Freezing_day = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_maxfreezingday")];
                EntMemberships[Mmship].Mepi_Min_Freezing_day = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_minfreezingday")];
                EntMemberships[Mmship].Mepi_Transferable = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_transferable")];
                // strProdVaidDays is the same text as Validdays.
                EntMemberships[Mmship].Mepi_ProdValidDays = strProdVaidDays;
                EntMemberships[Mmship].Mepi_ProdUsableDays = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_usabledays")];
                EntMemberships[Mmship].Mepi_NoOfSession = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_session")];
                EntMemberships[Mmship].Mepi_ProdType = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_producttypeid")];
                // mepi_column25 stores the session owner field.
                EntMemberships[Mmship].mepi_column25 = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_sessionowner")];
                // Rows in the same consecutive group receive the same GUID, decided at the top of
                // the loop.
                EntMemberships[Mmship].Mepi_GUID = strGuid;
                // Saved after the row is built so the next iteration compares against this row's
                // id.
                strUniqueRecordid = Membership_Data[Mmship].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Membership_Header, "membership_uniquerecordid")];
            }
        }
        /// <summary>
        /// Builds EntAdditionalPayments with one ClsAdditionalPaymentData per '#@@#'-delimited
        /// entry of AdditionalPayment_Data, reading each field by its position in
        /// AdditionalPayment_Header. All values are copied as text without conversion, so nothing
        /// here rejects a malformed amount; a header name missing from AdditionalPayment_Header
        /// makes the index throw.
        /// </summary>
        public void SetAdditionalPaymentData()
        {
            EntAdditionalPayments = new ClsAdditionalPaymentData[AdditionalPayment_Data.Length];
            #region Prepaid Deposit Amount changes
            // IsPrepaidDepostAmount becomes true only when there is exactly one entry and its
            // adpy_name equals 'Prepaid Deposit Amount' with that exact case and no extra spaces;
            // two entries give false even if the first matches. With no entries the flag is not
            // assigned and keeps its previous value.
            if (AdditionalPayment_Data.Length > 0)
                IsPrepaidDepostAmount = (AdditionalPayment_Data[0].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_name")] == "Prepaid Deposit Amount") && (AdditionalPayment_Data.Length == 1);
            #endregion

            // An empty AdditionalPayment_Data skips the loop and leaves an empty
            // EntAdditionalPayments.
            for (int mapt = 0; mapt <= AdditionalPayment_Data.Length - 1; mapt++)
            {
                EntAdditionalPayments[mapt] = new ClsAdditionalPaymentData();
                EntAdditionalPayments[mapt].adpy_Name = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_name")];
                EntAdditionalPayments[mapt].adpy_Type = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_type")];
                EntAdditionalPayments[mapt].adpy_comuteType = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_comutetype")];
                EntAdditionalPayments[mapt].adpy_comuteAmount = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_comuteamount")];
                EntAdditionalPayments[mapt].adpy_multiplicity = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_multiplicity")];
                EntAdditionalPayments[mapt].adpy_status = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_status")];
                EntAdditionalPayments[mapt].adpy_MemberProductGroupID = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_memberproductgroupid")];
                EntAdditionalPayments[mapt].adpy_description = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_description")];
                EntAdditionalPayments[mapt].adpy_ServiceOwner = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_serviceowner")];
                EntAdditionalPayments[mapt].adpy_RateServices = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_rateservices")];
                EntAdditionalPayments[mapt].adpy_Comments = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_comments")];
                EntAdditionalPayments[mapt].adpy_discount = AdditionalPayment_Data[mapt].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(AdditionalPayment_Header, "adpy_discount")];
            }
        }
        /// <summary>
        /// Fills EntFollowupData from the single '#@@#'-delimited string Followup_Data, reading
        /// eleven fields by their position in Followup_Header. The values stay as text, dates
        /// included, so no parsing happens here. This is the overload without parameters; the
        /// DataTable overload of the same name fills contract data instead.
        /// </summary>
        public void SetFollowupData()
        {
            ClsFollowupData followupInFollowupEntity;
            followupInFollowupEntity = new ClsFollowupData();
            // If Followup_Data has fewer '#@@#' separators than the header position requires, the
            // index throws IndexOutOfRangeException.
            followupInFollowupEntity.followuptype = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "followuptype")];
            followupInFollowupEntity.followupstatus = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "followupstatus")];
            followupInFollowupEntity.callresponse = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "callresponse")];
            followupInFollowupEntity.callcomments = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "callcomments")];
            followupInFollowupEntity.callconvertibility = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "callconvertibility")];
            followupInFollowupEntity.followupdate = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "followupdate")];
            followupInFollowupEntity.nextfollowupdate = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "nextfollowupdate")];
            followupInFollowupEntity.nextdate = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "nextdate")];
            followupInFollowupEntity.expecteddate = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "expecteddate")];
            followupInFollowupEntity.expectedamt = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "expectedamt")];
            followupInFollowupEntity.contacttype = Followup_Data.Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Followup_Header, "contacttype")];
            // Assigned after every field is read, so a failed lookup leaves the previous
            // EntFollowupData untouched.
            EntFollowupData = followupInFollowupEntity;
        }
        /// <summary>
        /// Same payment rules as the DataTable overload, but each payment comes from a
        /// '#@@#'-delimited entry of Payment_Data with fields located through Payment_Header. A
        /// header name that Payment_Header lacks makes IndexOf return -1 and the index throw; an
        /// entry with too few separators does the same. Changes to the payment-type branches need
        /// to be mirrored in both overloads.
        /// </summary>
        public void SetPaymentData()
        {
            string strCreatedDateTime = CurrentDateTime.ToString("yyyy/MM/dd hh:mm:ss tt");
            string strPlanPstDt = "";
            string strPayType = "";
            // Sized to Payment_Data, so an empty array yields an empty EntPayment.
            EntPayment = new ClsPaymentData[Payment_Data.Length];

            for (int Pay = 0; Pay < Payment_Data.Length; Pay++)
            {
                EntPayment[Pay] = new ClsPaymentData();
                // The branches below compare the trimmed, lowercased form of this value;
                // Bipy_PaymentType stores it as given.
                strPayType = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "paymenttype")]);
                EntPayment[Pay].Bipy_tenantId = Convert.ToString(Tenantid);

                EntPayment[Pay].Bipy_BillNo = Ins_BillingId.ToString();

                EntPayment[Pay].Bipy_AmountPaid = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "amountpaid")]);
                EntPayment[Pay].Bipy_PaymentType = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "paymenttype")]);
                EntPayment[Pay].Bipy_bankName = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "bankname")]);
                EntPayment[Pay].Bipy_branchName = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "branchname")]);
                EntPayment[Pay].Bipy_CreditCardType = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "creditcardtype")]);

                if (strPayType.Trim().ToLower() == "credit card" || strPayType.Trim().ToLower() == "debit card")
                {
                    // Encrypts the raw creditcardno field for card types only; the same field is
                    // also copied unencrypted into Bipy_ChequeNo below, where the card branches
                    // clear it.
                    EntPayment[Pay].Bipy_CreaditCardNo = EncryptWithKey(Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "creditcardno")]);
                }
                else
                {
                    EntPayment[Pay].Bipy_CreaditCardNo = null;
                }

                EntPayment[Pay].Bipy_AuthenticNo = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "authcode")]);
                EntPayment[Pay].Bipy_issueBank = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "bankname")]);
                EntPayment[Pay].Bipy_Createdby = Convert.ToString(Userid);
                EntPayment[Pay].Bipy_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");
                // Cheque date is trimmed; other copied fields keep any surrounding spaces.
                EntPayment[Pay].Bipy_ChequeDate = Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "chequedate")].Trim();

                EntPayment[Pay].Bipy_ChequeNo = Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "creditcardno")];

                // Status choice matches the other overload: cheque, cc recurring, cash recurring
                // and ecs are Pending; cash, credit card, debit card, gift voucher and any other
                // type are Cleared.
                if (strPayType.Trim().ToLower() == "cheque")
                {
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                    EntPayment[Pay].Bipy_issueBank = "";
                    EntPayment[Pay].Bipy_CreaditCardNo = "";
                }
                else if (strPayType.Trim().ToLower() == "cash")
                {
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "credit card")
                {
                    EntPayment[Pay].Bipy_ChequeNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "debit card")
                {
                    EntPayment[Pay].Bipy_bankName = "";
                    EntPayment[Pay].Bipy_ChequeNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "gift voucher")
                {
                    EntPayment[Pay].Bipy_CreaditCardNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }
                else if (strPayType.Trim().ToLower() == "cc recurring")
                {
                    EntPayment[Pay].Bipy_bankName = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                }
                else if (strPayType.Trim().ToLower() == "cash recurring")
                {
                    EntPayment[Pay].Bipy_bankName = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                }
                else if (strPayType.Trim().ToLower() == "ecs")
                {
                    EntPayment[Pay].Bipy_issueBank = "";
                    EntPayment[Pay].Bipy_CreaditCardNo = "";
                    EntPayment[Pay].Bipy_ChequeStatus = "Pending";
                }
                else
                {
                    EntPayment[Pay].Bipy_ChequeStatus = "Cleared";
                }

                EntPayment[Pay].Bipy_BillComments = (Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "comments")]);

                // col2 joins the purchase year and abbreviated month with strGeneratedNo, giving
                // the year, '-Mar-' and the number for a March purchase under an English culture.
                EntPayment[Pay].Bipy_col1 = strNewNumber;
                if (string.IsNullOrEmpty(strPlanPstDt.Trim()))
                    EntPayment[Pay].Bipy_col2 = (Convert.ToDateTime(Purchasedate).ToString("yyyy-MMM") + "-" + strGeneratedNo);
                else
                    EntPayment[Pay].Bipy_col2 = (Convert.ToDateTime(strPlanPstDt.Trim()).ToString("yyyy-MMM") + "-" + strGeneratedNo);



                //Gift Voucher
                if (strPayType.ToLower() == "gift voucher")
                {
                    // Only reached when the lowercased but untrimmed type is exactly 'gift
                    // voucher'; both reference columns then get the same new value of two GUIDs
                    // joined by '--'.
                    string strTransactionId = Guid.NewGuid().ToString() + "--" + Guid.NewGuid().ToString();
                    EntPayment[Pay].Bipy_col1 = strTransactionId;
                    EntPayment[Pay].Bipy_col2 = strTransactionId;
                }
                //BankName
                EntPayment[Pay].Bipy_col3 = null;
                //due date
                EntPayment[Pay].Bipy_col4 = "";
                //cleared by
                EntPayment[Pay].Bipy_col5 = "";
                //status
                EntPayment[Pay].Bipy_col6 = "Pending";

                // Placeholders match the DataTable overload: col3 null, col6 Pending, and empty
                // strings elsewhere except col9, col10 and col21.
                EntPayment[Pay].Bipy_col7 = "";
                // col9 below treats a whitespace-only expiry as empty and stores null, but
                // otherwise keeps the untrimmed text.
                EntPayment[Pay].Bipy_col8 = "";
                //exp date

                EntPayment[Pay].Bipy_col9 = (string.IsNullOrEmpty(Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "ccexpirydate")].Trim())) ? null : Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "ccexpirydate")]; ;
                //transaction date
                EntPayment[Pay].Bipy_col10 = Common.ToDateTime(Purchasedate);
                //Ccvoucher IsredeemInfo
                EntPayment[Pay].Bipy_col11 = "";
                //ccvouher leftover value
                EntPayment[Pay].Bipy_col12 = "";
                //CCvoucher issue date
                EntPayment[Pay].Bipy_col13 = "";
                //CCVourcher expdate
                EntPayment[Pay].Bipy_col14 = "";
                //Swingpin mainid
                EntPayment[Pay].Bipy_col15 = "";
                //Swingpin Transecid
                EntPayment[Pay].Bipy_col16 = "";
                //SwingpinRef ID
                EntPayment[Pay].Bipy_col17 = "";
                //swingpinresponse
                EntPayment[Pay].Bipy_col18 = "";
                //Swingpin failure comments
                EntPayment[Pay].Bipy_col19 = "";
                //Swingpin Payment errorcode
                EntPayment[Pay].Bipy_col20 = "";
                //machine type
                EntPayment[Pay].Bipy_col21 = Payment_Data[Pay].Split(new string[] { "#@@#" }, System.StringSplitOptions.None)[System.Array.IndexOf(Payment_Header, "machinetype")];
                //Autoclearfindate
                EntPayment[Pay].Bipy_col22 = "";
                EntPayment[Pay].Bipy_col23 = "";
                EntPayment[Pay].Bipy_col24 = "";
                EntPayment[Pay].Bipy_col25 = "";

                // Shared stamp from before the loop, identical for every payment in this call.
                EntPayment[Pay].strcreateddate = strCreatedDateTime;
            }
        }
        #endregion

    }
}
