/*
 * Turns billing input into entity objects held on the class, stamped with shared fields such as
 * Tenantid, Userid, Ins_BillingId, Purchasedate and CurrentDateTime, so those must be set before
 * any Set method runs. Payments arrive in two shapes: DataTable rows, or "#@@#"-delimited strings
 * whose fields are found by looking up a column name in a matching header array. Memberships,
 * additional payments and follow-ups use the string shape, and contract data comes from a
 * DataTable. Each Set method builds its result locally and assigns the Ent property only at the
 * end, so a throw partway leaves the previous value in place. Renew_Contract is the one method
 * that calls the database.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.CylaRio;
namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// method to feed value to array[] entittilement property
        /// </summary>
        /// <param name="dt">datatable which contains value for feeding array</param>
        public void SetPaymentData(DataTable dt)
        {
            // This is a full timestamp on a 12-hour clock with an AM/PM marker. It is built once
            // per call, so every row shares the same strcreateddate. Bipy_CreatedDate below uses
            // the shorter day-month-year form instead.
            string createddate = CurrentDateTime.ToString("yyyy/MM/dd hh:mm:ss tt");
            string chequedate = "";
            string pmType = "";
            // There is one entity per table row, in row order. With zero rows the loop does not
            // run and EntPayment becomes an empty array.
            ClsPaymentData[] payments = new ClsPaymentData[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                payments[i] = new ClsPaymentData();
                // The payment type drives the branches below. Comparisons trim and lowercase it,
                // so " Cash " and "cash" are treated the same.
                pmType = dt.Rows[i]["paymenttype"].ToString();
                payments[i].Bipy_tenantId = Convert.ToString(Tenantid);
                payments[i].Bipy_BillNo = Ins_BillingId.ToString();
                payments[i].Bipy_AmountPaid = dt.Rows[i]["amountpaid"].ToString();
                payments[i].Bipy_PaymentType = dt.Rows[i]["paymenttype"].ToString();
                payments[i].Bipy_bankName = dt.Rows[i]["bankname"].ToString();
                payments[i].Bipy_branchName = dt.Rows[i]["branchname"].ToString();
                payments[i].Bipy_CreditCardType = dt.Rows[i]["creditcardtype"].ToString();
                // Only card types pass the number through EncryptWithKey. For every other type it
                // starts as null, and some branches further down replace that null with an empty
                // string.
                if (pmType.Trim().ToLower() == "credit card" || pmType.Trim().ToLower() == "debit card")
                {
                    payments[i].Bipy_CreaditCardNo = EncryptWithKey(dt.Rows[i]["creditcardno"].ToString());
                }
                else
                {
                    payments[i].Bipy_CreaditCardNo = null;
                }
                payments[i].Bipy_AuthenticNo = dt.Rows[i]["authcode"].ToString();
                payments[i].Bipy_issueBank = dt.Rows[i]["bankname"].ToString();
                payments[i].Bipy_Createdby = Convert.ToString(Userid);
                // Bipy_CreatedDate uses the dd-MMM-yyyy form, while strcreateddate keeps the full
                // timestamp.
                payments[i].Bipy_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");
                payments[i].Bipy_ChequeDate = dt.Rows[i]["chequedate"].ToString().Trim();
                // The creditcardno column feeds both the card number above and this cheque number.
                // The branches below blank whichever one does not apply to the payment type.
                payments[i].Bipy_ChequeNo = dt.Rows[i]["creditcardno"].ToString();
                // Each known type gets a cheque status and some fields blanked. Cheque, ECS and
                // the two recurring types start as "Pending". Cash, both card types and gift
                // voucher are "Cleared", and so is any unlisted type, which falls to the final
                // else.
                if (pmType.Trim().ToLower() == "cheque")
                {
                    // A cheque keeps its number from the creditcardno column but drops the issuing
                    // bank and the card number.
                    payments[i].Bipy_ChequeStatus = "Pending";
                    payments[i].Bipy_issueBank = "";
                    payments[i].Bipy_CreaditCardNo = "";
                }
                else if (pmType.Trim().ToLower() == "cash")
                {
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "credit card")
                {
                    payments[i].Bipy_ChequeNo = "";
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "debit card")
                {
                    // Debit card blanks the bank name but keeps Bipy_issueBank, which was also
                    // filled from the bankname column.
                    payments[i].Bipy_bankName = "";
                    payments[i].Bipy_ChequeNo = "";
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "gift voucher")
                {
                    payments[i].Bipy_CreaditCardNo = "";
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "cc recurring")
                {
                    payments[i].Bipy_bankName = "";
                    payments[i].Bipy_ChequeStatus = "Pending";
                }
                else if (pmType.Trim().ToLower() == "cash recurring")
                {
                    payments[i].Bipy_bankName = "";
                    payments[i].Bipy_ChequeStatus = "Pending";
                }
                else if (pmType.Trim().ToLower() == "ecs")
                {
                    payments[i].Bipy_issueBank = "";
                    payments[i].Bipy_CreaditCardNo = "";
                    payments[i].Bipy_ChequeStatus = "Pending";
                }
                else
                {
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                payments[i].Bipy_BillComments = dt.Rows[i]["comments"].ToString();
                payments[i].Bipy_col1 = strNewNumber;
                // chequedate is the local set to empty at the top of the method, not the row's
                // chequedate column, so this test decides which date feeds col2. The value is the
                // year and abbreviated month of the chosen date, then "-", then strGeneratedNo.
                // Convert.ToDateTime throws if Purchasedate cannot be parsed.
                if (string.IsNullOrEmpty(chequedate.Trim()))
                {
                    payments[i].Bipy_col2 = Convert.ToDateTime(Purchasedate).ToString("yyyy-MMM") + "-" + strGeneratedNo;
                }
                else
                {
                    payments[i].Bipy_col2 = Convert.ToDateTime(chequedate.Trim()).ToString("yyyy-MMM") + "-" + strGeneratedNo;
                }
                // Gift voucher rows replace both col1 and col2 with two fresh GUIDs joined by
                // "--", so each voucher row gets its own value rather than the shared
                // strNewNumber.
                if (pmType.ToLower() == "gift voucher")
                {
                    string uniquestr = System.Guid.NewGuid().ToString() + "--" + System.Guid.NewGuid().ToString();
                    payments[i].Bipy_col1 = uniquestr;
                    payments[i].Bipy_col2 = uniquestr;
                }
                // The remaining columns get fixed defaults. col6 always starts as "Pending", col10
                // takes the purchase date through Common.ToDateTime, and col21 carries the row's
                // machinetype.
                payments[i].Bipy_col3 = null;
                payments[i].Bipy_col4 = "";
                payments[i].Bipy_col5 = "";
                payments[i].Bipy_col6 = "Pending";
                payments[i].Bipy_col7 = "";
                payments[i].Bipy_col8 = "";
                // An empty expiry cell is stored as null rather than an empty string. A DBNull
                // cell also becomes null, because its ToString is empty.
                payments[i].Bipy_col9 = string.IsNullOrEmpty(dt.Rows[i]["ccexpirydate"].ToString()) ? null : dt.Rows[i]["ccexpirydate"].ToString();
                payments[i].Bipy_col10 = Common.ToDateTime(Purchasedate);
                payments[i].Bipy_col11 = "";
                payments[i].Bipy_col12 = "";
                payments[i].Bipy_col13 = "";
                payments[i].Bipy_col14 = "";
                payments[i].Bipy_col15 = "";
                payments[i].Bipy_col16 = "";
                payments[i].Bipy_col17 = "";
                payments[i].Bipy_col18 = "";
                payments[i].Bipy_col19 = "";
                payments[i].Bipy_col20 = "";
                payments[i].Bipy_col21 = dt.Rows[i]["machinetype"].ToString();
                payments[i].Bipy_col22 = "";
                payments[i].Bipy_col23 = "";
                payments[i].Bipy_col24 = "";
                payments[i].Bipy_col25 = "";
                payments[i].strcreateddate = createddate;

            }
            // The array is published only after every row has converted, so an exception in any
            // row leaves EntPayment unchanged.
            EntPayment = payments;
        }

        /// <summary>
        /// Runs the stored procedure Proc_Renew_Contract through the shared tran object and returns
        /// whatever DataSet it produces. tran must be set up before this call.
        /// </summary>
        public DataSet Renew_Contract(int MemberId, DateTimeOffset ContractStartDate, DateTimeOffset CreatedDate, int tenantId)
        {
            DataSet ds = new DataSet();

            // The parameter names must match those declared by Proc_Renew_Contract. The two
            // DateTimeOffset values are passed as they are, without any formatting here.
            MySqlParameter[] Parameters = new MySqlParameter[4];
            Parameters[0] = new MySqlParameter("@MemberId", MemberId);
            Parameters[1] = new MySqlParameter("@ContractStartDate", ContractStartDate);
            Parameters[2] = new MySqlParameter("@CreatedDate", CreatedDate);
            Parameters[3] = new MySqlParameter("@tenantId", tenantId);

            // This replaces the empty DataSet created above, so the caller gets the helper's
            // result directly.
            ds = SqlHelper.ExecuteDataset(tran, "Proc_Renew_Contract", Parameters);

            return ds;

        }

        /// <summary>
        /// Copies the first row of dt into one ClsContractManagementENT and stores it as
        /// EntContractData. Any further rows are ignored. An empty table throws on the Rows[0]
        /// access.
        /// </summary>
        public void SetFollowupData(DataTable dt)
        {
            ClsContractManagementENT ent = new ClsContractManagementENT();

            ent = new ClsContractManagementENT();
            // Convert.ToInt32, ToDecimal, ToInt16 and ToDateTime throw on a DBNull cell, so every
            // numeric and date column must be filled. String columns read through ToString turn
            // DBNull into an empty string instead.
            ent.Contractid = Convert.ToInt32(dt.Rows[0]["Contractid"]);
            ent.Tenantid = Convert.ToInt32(dt.Rows[0]["Tenantid"]);
            ent.ProductId = Convert.ToInt32(dt.Rows[0]["ProductId"]);
            ent.MemberId = Convert.ToInt32(dt.Rows[0]["MemberId"]);
            ent.Status = dt.Rows[0]["Status"].ToString();
            ent.TotalOccurance = Convert.ToInt32(dt.Rows[0]["TotalOccurance"]);
            ent.CommittedOccurance = Convert.ToInt32(dt.Rows[0]["CommittedOccurance"]);
            ent.ContractPrice = dt.Rows[0]["ContractPrice"].ToString();
            ent.AfterContractOption = dt.Rows[0]["AfterContractOption"].ToString();
            ent.RenewalContractId = Convert.ToInt32(dt.Rows[0]["RenewalContractId"]);
            ent.AdjusementType = dt.Rows[0]["AdjusementType"].ToString();
            ent.AdjustPriceOption = dt.Rows[0]["AdjustPriceOption"].ToString();
            ent.AdjustPriceValue = Convert.ToDecimal(dt.Rows[0]["AdjustPriceValue"]);
            ent.ContractStartDate = Convert.ToDateTime(dt.Rows[0]["ContractStartDate"]);
            ent.ContractEndDate = Convert.ToDateTime(dt.Rows[0]["ContractEndDate"]);
            ent.TerminateOnline = Convert.ToInt16(dt.Rows[0]["TerminateOnline"]);
            ent.CreatedBy = Convert.ToInt32(dt.Rows[0]["CreatedBy"]);
            ent.CreatedDate = Convert.ToDateTime(dt.Rows[0]["CreatedDate"]);
            ent.UpdatedBy = Convert.ToInt32(dt.Rows[0]["UpdatedBy"]);
            ent.UpdatedDate = Convert.ToDateTime(dt.Rows[0]["UpdatedDate"]);
            ent.Member_TokenId = Convert.ToInt32(dt.Rows[0]["Member_TokenId"]);
            ent.ProductType = dt.Rows[0]["ProductType"].ToString();
            ent.MasterContractId = Convert.ToInt32(dt.Rows[0]["MasterContractId"]);
            ent.RenewalMasterContractId = Convert.ToInt32(dt.Rows[0]["RenewalMasterContractId"]);
            // The entity is assigned only after all columns convert, so a bad cell leaves the
            // previous EntContractData in place.
            EntContractData = ent;
        }

        /// <summary>
        /// method to feed value to array[] entittilement property
        /// </summary>
        public void SetMemberShipData()
        {

            // prev holds the previous row's membership_uniquerecordid and uniquestr holds the GUID
            // of the current run of rows. Both start empty.
            string prev = "";
            string uniquestr = "";
            // Each Membership_Data entry is one "#@@#"-delimited row. Fields are located by name
            // in Membership_Header, so a missing header name gives index -1 and an
            // IndexOutOfRangeException, and a row with too few fields throws the same way.
            ClsMembershipData[] memberships = new ClsMembershipData[Membership_Data.Length];
            for (int i = 0; i <= Membership_Data.Length - 1; i++)
            {
                // A new GUID starts whenever the unique record id differs from the previous row's,
                // so adjacent rows with the same id share one Mepi_GUID. For ids A, A, B, A the
                // GUIDs come out g1, g1, g2, g3. If the first rows have an empty id, they match
                // the initial prev and keep an empty GUID.
                if (prev != Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_uniquerecordid")])
                {
                    uniquestr = Guid.NewGuid().ToString();
                }
                memberships[i] = new ClsMembershipData();
                memberships[i].Productid = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_productid")];
                memberships[i].ProductName = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_productname")];
                memberships[i].Actdate = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_activationdate")];
                memberships[i].Validdays = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_validdays")];
                // An empty or "1" valid-days value makes the expiry the activation string exactly
                // as given. Any other value counts Validdays days, including the activation day.
                // For example, activation on the 1st with Validdays 30 adds 30 days and subtracts
                // one, so expiry falls on the 30th, formatted dd-MMM-yyyy.
                if (String.IsNullOrEmpty(memberships[i].Validdays.Trim()) || memberships[i].Validdays.Trim() == "1")
                {
                    memberships[i].Expdate = memberships[i].Actdate;
                }
                else
                {
                    memberships[i].Expdate = Convert.ToDateTime(memberships[i].Actdate).AddDays(Convert.ToDouble(memberships[i].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }
                memberships[i].Producttype = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_producttypeid")];
                // Rowid is filled from the product id column, the same source as Productid and
                // Mepi_ProductID.
                memberships[i].Rowid = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_productid")];
                string Validdays = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_validdays")];
                string activationdate = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_activationdate")];
                memberships[i].Mepi_tenantId = Convert.ToString(Tenantid);
                memberships[i].Mepi_ProductID = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_productid")];
                memberships[i].Mepi_packageId = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_packageid")];
                memberships[i].Mepi_CampaignID = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_campaignid")];
                // The activation date may be at most Activationearlierthenpurchasedate days before
                // Purchasedate. With an allowance of 7, activation 8 days before purchase throws,
                // and 7 days before passes. The exception message shows the earliest allowed day,
                // and because it escapes the loop, EntMemberships is left unchanged.
                DateTime dt = Convert.ToDateTime(activationdate);
                if (dt < Convert.ToDateTime(Purchasedate).AddDays(-Convert.ToInt32(Activationearlierthenpurchasedate)))
                {
                    throw new Exception("Activation date cannot be earlier than " + Convert.ToDateTime(Purchasedate).AddDays(-Convert.ToInt32(Activationearlierthenpurchasedate)).ToString("dd-MMM-yyyy"));
                }
                memberships[i].mepi_MemberId = Convert.ToString(Memberid);
                memberships[i].Mepi_ProductTypeInfo = null;
                memberships[i].Mepi_GroupTypeId = MembershipType;
                memberships[i].Mepi_GroupGuid = null;
                memberships[i].Mepi_BaseCost = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_basecost")];
                memberships[i].Mepi_DiscountAmount = "";
                memberships[i].Mepi_DiscountPercent = "";
                memberships[i].Mepi_ActualAmount = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_netcost")];
                // The status depends on Mpd and balance against minbal, both shared with the rest
                // of the class. With Mpd "0", balance 50 and minbal 20 it is "6". With balance 0
                // and minbal 0 it is "0" through the inner check. With balance 10 and minbal 20,
                // or any Mpd other than "0", it is "0".
                if (Mpd == "0" && balance >= minbal)
                {
                    memberships[i].Mepi_Status = Convert.ToString(6);
                    if (balance == 0)
                    {
                        memberships[i].Mepi_Status = Convert.ToString(0);
                    }
                }
                else
                {
                    memberships[i].Mepi_Status = Convert.ToString(0);
                }
                memberships[i].Mepi_ActivationDate = activationdate;
                // This repeats the expiry rule used for Expdate, so Mepi_ExpiryDate always equals
                // Expdate for the same row.
                if (String.IsNullOrEmpty(memberships[i].Validdays.Trim()) || memberships[i].Validdays.Trim() == "1")
                {
                    memberships[i].Mepi_ExpiryDate = memberships[i].Actdate;
                }
                else
                {
                    memberships[i].Mepi_ExpiryDate = Convert.ToDateTime(memberships[i].Actdate).AddDays(Convert.ToDouble(memberships[i].Validdays)).AddDays(-1).ToString("dd-MMM-yyyy");
                }
                memberships[i].Mepi_Comments = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_comments")];
                memberships[i].Mepi_CreatedBy = Convert.ToString(Userid);
                memberships[i].Mepi_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");
                memberships[i].Mepi_MemberProductType = "purchase";
                memberships[i].Mepi_BalanceAmount = null;
                // Every membership in one call shares the same Groupid and MembershipType.
                memberships[i].Mepi_GroupPaymentId = Groupid;
                // These three discount headers keep their mixed-case names. Array.IndexOf matches
                // case-sensitively, so the header array must use the same spelling.
                memberships[i].Mepi_packageDiscount = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "Mepi_PackageDiscount")];
                memberships[i].Mepi_campaignDiscount = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "Mepi_CampaignDiscount")];
                memberships[i].Mepi_userdiscount = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "Mepi_UserDiscount")];
                memberships[i].Mepi_groupdiscount = null;
                memberships[i].Mepi_Max_Freezing_day = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_maxfreezingday")];
                memberships[i].Mepi_Min_Freezing_day = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_minfreezingday")];
                memberships[i].Mepi_Transferable = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_transferable")];
                memberships[i].Mepi_ProdValidDays = Validdays;
                memberships[i].Mepi_ProdUsableDays = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_usabledays")];
                memberships[i].Mepi_NoOfSession = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_session")];
                memberships[i].Mepi_ProdType = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_producttypeid")];
                memberships[i].mepi_column25 = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_sessionowner")];
                memberships[i].Mepi_GUID =uniquestr;
                // prev is updated after the row is built, so the next iteration compares against
                // this row's id.
                prev = Membership_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Membership_Header, "membership_uniquerecordid")];
            }

            // EntMemberships is replaced only when every row has passed parsing and the activation
            // check.
            EntMemberships = memberships;
        }

        /// <summary>
        /// Parses AdditionalPayment_Data rows against AdditionalPayment_Header in the same "#@@#"
        /// format as memberships. It copies each field as a string without conversion and publishes
        /// the result as EntAdditionalPayments.
        /// </summary>
        public void SetAdditionalPaymentData()
        {

            ClsAdditionalPaymentData[] AdditionalPayments = new ClsAdditionalPaymentData[AdditionalPayment_Data.Length];
            // IsPrepaidDepostAmount becomes true only when there is exactly one row and its
            // adpy_name is exactly "Prepaid Deposit Amount", with the case matching. With no rows
            // the flag is not touched and keeps whatever value it had before.
            if (AdditionalPayment_Data.Length != 0)
            {
                IsPrepaidDepostAmount = (AdditionalPayment_Data[0].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_name")] == "Prepaid Deposit Amount" && AdditionalPayment_Data.Length == 1) ? true : false;
            }
            // Field lookups work as in SetMemberShipData, so a header missing any of these names
            // throws IndexOutOfRangeException on the first row.
            for (int i = 0; i <= AdditionalPayment_Data.Length - 1; i++)
            {
                AdditionalPayments[i] = new ClsAdditionalPaymentData();
                AdditionalPayments[i].adpy_Name = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_name")];
                AdditionalPayments[i].adpy_Type = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_type")];
                AdditionalPayments[i].adpy_comuteType = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_comutetype")];
                AdditionalPayments[i].adpy_comuteAmount = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_comuteamount")];
                AdditionalPayments[i].adpy_multiplicity = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_multiplicity")];
                AdditionalPayments[i].adpy_status = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_status")];
                AdditionalPayments[i].adpy_MemberProductGroupID = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_memberproductgroupid")];
                AdditionalPayments[i].adpy_description = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_description")];
                AdditionalPayments[i].adpy_ServiceOwner = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_serviceowner")];
                AdditionalPayments[i].adpy_RateServices = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_rateservices")];
                AdditionalPayments[i].adpy_Comments = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_comments")];
                AdditionalPayments[i].adpy_discount = AdditionalPayment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(AdditionalPayment_Header, "adpy_discount")];
            }
            // With no input rows this assigns an empty array, not null.
            EntAdditionalPayments = AdditionalPayments;

        }

        /// <summary>
        /// Reads a single "#@@#"-delimited Followup_Data string, not an array, into one
        /// ClsFollowupData, looking up each field by name in Followup_Header. It stores the result
        /// as EntFollowupData.
        /// </summary>
        public void SetFollowupData()
        {
            ClsFollowupData ent = new ClsFollowupData();
            ent = new ClsFollowupData();
            // Every field, the dates and the amount included, is kept as a string, so no format is
            // checked here. A header name absent from Followup_Header makes the lookup throw.
            ent.followuptype = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "followuptype")];
            ent.followupstatus = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "followupstatus")];
            ent.callresponse = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "callresponse")];
            ent.callcomments = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "callcomments")];
            ent.callconvertibility = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "callconvertibility")];
            ent.followupdate = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "followupdate")];
            ent.nextfollowupdate = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "nextfollowupdate")];
            ent.nextdate = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "nextdate")];
            ent.expecteddate = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "expecteddate")];
            ent.expectedamt = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "expectedamt")];
            ent.contacttype = Followup_Data.Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Followup_Header, "contacttype")];
            EntFollowupData = ent;
        }

        /// <summary>
        /// Performs the same mapping as the DataTable overload, but the rows are "#@@#"-delimited
        /// strings in Payment_Data with columns located through Payment_Header. The payment-type
        /// branches and column defaults match that overload, so a change to one usually belongs in
        /// both.
        /// </summary>
        public void SetPaymentData()
        {
            string createddate = CurrentDateTime.ToString("yyyy/MM/dd hh:mm:ss tt");
            string chequedate = "";
            string pmType = "";
            // An empty Payment_Data produces an empty EntPayment array.
            ClsPaymentData[] payments = new ClsPaymentData[Payment_Data.Length];
            for (int i = 0; i < Payment_Data.Length; i++)
            {

                payments[i] = new ClsPaymentData();
                // Each row string is split again for every field. A header missing any looked-up
                // name, or a row with too few fields, throws IndexOutOfRangeException.
                pmType = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "paymenttype")];
                payments[i].Bipy_tenantId = Convert.ToString(Tenantid);
                payments[i].Bipy_BillNo = Ins_BillingId.ToString();
                payments[i].Bipy_AmountPaid = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "amountpaid")];
                payments[i].Bipy_PaymentType = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "paymenttype")];
                payments[i].Bipy_bankName = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "bankname")];
                payments[i].Bipy_branchName = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "branchname")];
                payments[i].Bipy_CreditCardType = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "creditcardtype")];
                // Only credit and debit card numbers are encrypted. For the other types the field
                // starts as null and is set to an empty string by some branches below.
                if (pmType.Trim().ToLower() == "credit card" || pmType.Trim().ToLower() == "debit card")
                {
                    payments[i].Bipy_CreaditCardNo = EncryptWithKey(Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "creditcardno")]);
                }
                else
                {
                    payments[i].Bipy_CreaditCardNo = null;
                }
                payments[i].Bipy_AuthenticNo = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "authcode")];
                payments[i].Bipy_issueBank = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "bankname")];
                payments[i].Bipy_Createdby = Convert.ToString(Userid);
                payments[i].Bipy_CreatedDate = CurrentDateTime.ToString("dd-MMM-yyyy");
                payments[i].Bipy_ChequeDate = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "chequedate")].Trim();
                // As in the DataTable overload, the creditcardno field doubles as the cheque
                // number, and the type branches clear whichever of the two does not apply.
                payments[i].Bipy_ChequeNo = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "creditcardno")];
                if (pmType.Trim().ToLower() == "cheque")
                {
                    payments[i].Bipy_ChequeStatus = "Pending";
                    payments[i].Bipy_issueBank = "";
                    payments[i].Bipy_CreaditCardNo = "";
                }
                else if (pmType.Trim().ToLower() == "cash")
                {
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "credit card")
                {
                    payments[i].Bipy_ChequeNo = "";
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "debit card")
                {
                    payments[i].Bipy_bankName = "";
                    payments[i].Bipy_ChequeNo = "";
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "gift voucher")
                {
                    payments[i].Bipy_CreaditCardNo = "";
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                else if (pmType.Trim().ToLower() == "cc recurring")
                {
                    payments[i].Bipy_bankName = "";
                    payments[i].Bipy_ChequeStatus = "Pending";
                }
                else if (pmType.Trim().ToLower() == "cash recurring")
                {
                    payments[i].Bipy_bankName = "";
                    payments[i].Bipy_ChequeStatus = "Pending";
                }
                else if (pmType.Trim().ToLower() == "ecs")
                {
                    payments[i].Bipy_issueBank = "";
                    payments[i].Bipy_CreaditCardNo = "";
                    payments[i].Bipy_ChequeStatus = "Pending";
                }
                else
                {
                    payments[i].Bipy_ChequeStatus = "Cleared";
                }
                payments[i].Bipy_BillComments = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "comments")];
                payments[i].Bipy_col1 = strNewNumber;
                // col2 follows the same rule as the DataTable overload, using the local chequedate
                // set at the top of the method and formatting the date as year and abbreviated
                // month followed by strGeneratedNo.
                if (string.IsNullOrEmpty(chequedate.Trim()))
                {
                    payments[i].Bipy_col2 = Convert.ToDateTime(Purchasedate).ToString("yyyy-MMM") + "-" + strGeneratedNo;
                }
                else
                {
                    payments[i].Bipy_col2 = Convert.ToDateTime(chequedate.Trim()).ToString("yyyy-MMM") + "-" + strGeneratedNo;
                }

                // Gift voucher rows get a fresh pair of GUIDs in both col1 and col2, replacing the
                // values set just above.
                if (pmType.ToLower() == "gift voucher")
                {
                    string uniquestr = System.Guid.NewGuid().ToString() + "--" + System.Guid.NewGuid().ToString();
                    payments[i].Bipy_col1 = uniquestr;
                    payments[i].Bipy_col2 = uniquestr;
                }
                payments[i].Bipy_col3 = null;
                payments[i].Bipy_col4 = "";
                payments[i].Bipy_col5 = "";
                payments[i].Bipy_col6 = "Pending";
                payments[i].Bipy_col7 = "";
                payments[i].Bipy_col8 = "";
                // The expiry is trimmed only for the emptiness test, so a whitespace-only value
                // becomes null, while a non-empty value is stored untrimmed.
                payments[i].Bipy_col9 = string.IsNullOrEmpty(Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "ccexpirydate")].Trim()) ? null : Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "ccexpirydate")];
                payments[i].Bipy_col10 = Common.ToDateTime(Purchasedate);
                payments[i].Bipy_col11 = "";
                payments[i].Bipy_col12 = "";
                payments[i].Bipy_col13 = "";
                payments[i].Bipy_col14 = "";
                payments[i].Bipy_col15 = "";
                payments[i].Bipy_col16 = "";
                payments[i].Bipy_col17 = "";
                payments[i].Bipy_col18 = "";
                payments[i].Bipy_col19 = "";
                payments[i].Bipy_col20 = "";
                payments[i].Bipy_col21 = Payment_Data[i].Split(new string[] { "#@@#" }, StringSplitOptions.None)[Array.IndexOf(Payment_Header, "machinetype")];
                payments[i].Bipy_col22 = "";
                payments[i].Bipy_col23 = "";
                payments[i].Bipy_col24 = "";
                payments[i].Bipy_col25 = "";
                payments[i].strcreateddate = createddate;

            }
            // EntPayment is replaced only after all rows succeed. A parse failure in any row keeps
            // the earlier array.
            EntPayment = payments;
        }
    }
}
