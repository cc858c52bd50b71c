/*
 * Saves the membership products, bill, payments, receipt links, change-payment history and taxes
 * of a member purchase on the shared transaction tran. SaveMembership and SaveMembership_Org each
 * walk one membership array and insert one product row per entry. Along the way they fill three
 * class-level tables: arr (product type, activation and expiry text per entry),
 * dt_MemberProductInfoId (new ids with recurring data) and _dtMembershipTaxTable (tax rows keyed
 * by the new id). Savetaxes sends the collected tax rows as JSON, so it only has membership taxes
 * to send after a membership save has run. SaveRecieptLink and SaveReceiptAdditionalPayment read
 * Ins_BillingId and Ins_ReceiptId, so those must already hold the saved bill and receipt ids. No
 * method here commits or rolls back; exceptions are rethrown to the caller with tran still open.
 */
using AldeRix.NORROFEN;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Web;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using System.Net.Mail;
using Newtonsoft.Json;

namespace PRITANIX
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Inserts one member product row per EntMemberships entry and returns the new ids in input
        /// order. For an entry whose activation month is closed it throws before that entry's
        /// insert, but rows already inserted for earlier entries stay in tran.
        /// </summary>
        private long[] SaveMembership()
        {
            // Both strings live outside the loop and are reassigned on every pass: ActivationDate
            // in both Actdate branches, ExpiryDate in both Validdays branches.
            string ActivationDate = "";
            string ExpiryDate = "";
            long MemberProductInfoId = 0;
            // One table is reused for every entry; it is cleared at the top of each pass so each
            // insert call sees exactly one row.
            DataTable dt = MemberShip_TableStructure();
            // Slot i receives the id generated for EntMemberships[i]; an empty input gives an
            // empty array and no inserts.
            long[] MemberProductInfoIds = new long[EntMemberships.Length];
            try
            {
                // Reallocated on each call, so values from an earlier call are lost. Per entry:
                // column 0 product type, column 1 activation date, column 2 expiry date, all as
                // text.
                arr = new string[EntMemberships.Length, 3];
                // Rebuilt from scratch on each call with four untyped columns, so only this call's
                // ids remain in it afterwards.
                dt_MemberProductInfoId = new DataTable();
                dt_MemberProductInfoId.Columns.Add("Mepi_MemberProductInfoId");
                dt_MemberProductInfoId.Columns.Add("Mepi_TenantId");
                dt_MemberProductInfoId.Columns.Add("Mepi_IsRecurring");
                dt_MemberProductInfoId.Columns.Add("Mepi_RecurringPrice");


                for (int i = 0; i <= EntMemberships.Length - 1; i++)
                {
                    dt.Rows.Clear();
                    DataRow dr = dt.NewRow();

                    // An empty amount becomes "0"; otherwise it is rounded to posdecimal places
                    // with decimal's default to-even rounding, e.g. "12.345" with posdecimal 2
                    // gives "12.34". The "0" fallback also lets the tax calculation below convert
                    // it to 0 instead of failing.
                    string Mepi_actualamount = string.IsNullOrEmpty(EntMemberships[i].Mepi_ActualAmount) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount), posdecimal));
                    dr["Mepi_tenantId"] = EntMemberships[i].Mepi_tenantId;
                    dr["Mepi_ProductID"] = EntMemberships[i].Mepi_ProductID;
                    // Empty optional ids and amounts are stored as DBNull rather than empty
                    // strings. Fields assigned without this check, such as GroupGuid, Status and
                    // ProdType, are written as they are.
                    dr["Mepi_packageId"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_packageId) ? (object)DBNull.Value : EntMemberships[i].Mepi_packageId;
                    dr["Mepi_CampaignID"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_CampaignID) ? (object)DBNull.Value : EntMemberships[i].Mepi_CampaignID;
                    dr["Mepi_MemberId"] = string.IsNullOrEmpty(EntMemberships[i].mepi_MemberId) ? (object)DBNull.Value : EntMemberships[i].mepi_MemberId;
                    dr["Mepi_GroupTypeId"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_GroupTypeId) ? (object)DBNull.Value : EntMemberships[i].Mepi_GroupTypeId;
                    dr["Mepi_GroupGuid"] = EntMemberships[i].Mepi_GroupGuid;
                    dr["Mepi_BaseCost"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_BaseCost) ? (object)DBNull.Value : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost), posdecimal));
                    dr["Mepi_DiscountAmount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_DiscountAmount) ? (object)DBNull.Value : EntMemberships[i].Mepi_DiscountAmount;
                    dr["Mepi_DiscountPercent"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_DiscountPercent) ? (object)DBNull.Value : EntMemberships[i].Mepi_DiscountPercent;
                    // Only the exact string "0" becomes DBNull, which covers the empty-input
                    // fallback and an input of "0". An input of "0.00" keeps its scale through
                    // rounding and is stored as "0.00".
                    dr["Mepi_ActualAmount"] = Mepi_actualamount == "0" ? (object)DBNull.Value : Mepi_actualamount;
                    dr["Mepi_Status"] = EntMemberships[i].Mepi_Status;
                    dr["Mepi_ActivationDate"] = Common.ToDateTime(EntMemberships[i].Mepi_ActivationDate);
                    dr["Mepi_ExpiryDate"] = Common.ToDateTime(EntMemberships[i].Mepi_ExpiryDate);
                    dr["mepi_Comments"] = EntMemberships[i].Mepi_Comments;
                    dr["Mepi_CreatedBy"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_CreatedBy) ? (object)DBNull.Value : EntMemberships[i].Mepi_CreatedBy;
                    dr["Mepi_CreatedDate"] = Common.ToDateTime(EntMemberships[i].Mepi_CreatedDate);
                    dr["Mepi_MemberProductType"] = EntMemberships[i].Mepi_MemberProductType;
                    // Unlike the other amounts this has no empty check; it is always converted and
                    // rounded to posdecimal places.
                    dr["Mepi_BalanceAmount"] = Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_BalanceAmount), posdecimal);
                    // Every row of this call shares the same Groupid.
                    dr["Mepi_GroupPaymentId"] = Groupid;
                    dr["Mepi_packageDiscount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_packageDiscount) ? (object)DBNull.Value : EntMemberships[i].Mepi_packageDiscount;
                    dr["Mepi_campaignDiscount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_campaignDiscount) ? (object)DBNull.Value : EntMemberships[i].Mepi_campaignDiscount;
                    dr["Mepi_userdiscount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_userdiscount) ? (object)DBNull.Value : EntMemberships[i].Mepi_userdiscount;
                    dr["Mepi_groupdiscount"] = EntMemberships[i].Mepi_groupdiscount;
                    dr["Mepi_Max_Freezing_day"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_Max_Freezing_day) ? (object)DBNull.Value : EntMemberships[i].Mepi_Max_Freezing_day;
                    dr["Mepi_Min_Freezing_day"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_Min_Freezing_day) ? (object)DBNull.Value : EntMemberships[i].Mepi_Min_Freezing_day;
                    dr["Mepi_Transferable"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_Transferable) ? (object)DBNull.Value : EntMemberships[i].Mepi_Transferable;
                    dr["Mepi_ProdValidDays"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_ProdValidDays) ? (object)DBNull.Value : EntMemberships[i].Mepi_ProdValidDays;
                    dr["Mepi_ProdUsableDays"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_ProdUsableDays) ? (object)DBNull.Value : EntMemberships[i].Mepi_ProdUsableDays;
                    dr["Mepi_NoOfSession"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_NoOfSession) ? (object)DBNull.Value : EntMemberships[i].Mepi_NoOfSession;
                    dr["Mepi_ProdType"] = EntMemberships[i].Mepi_ProdType;
                    dr["Mepi_GUID"] = EntMemberships[i].Mepi_GUID;
                    dr["mepi_column1"] = null;
                    dr["mepi_column2"] = null;
                    dr["mepi_column3"] = null;
                    dr["mepi_column4"] = null;
                    dr["mepi_column5"] = null;
                    dr["mepi_column6"] = null;
                    // ValidityDate starts as Purchasedate only to fill mepi_column7; the multi-day
                    // expiry branch overwrites it.
                    DateTime ValidityDate = Purchasedate;
                    dr["mepi_column7"] = ValidityDate.ToString("dd-MMM-yyyy");
                    dr["mepi_column8"] = null;
                    dr["mepi_column9"] = null;
                    dr["mepi_column10"] = null;
                    dr["mepi_column25"] = EntMemberships[i].mepi_column25;
                    dr["mepi_column28"] = null;


                    // The product type text is kept unless it is null, empty or "-", which all
                    // become "0".
                    arr[i, 0] = EntMemberships[i].Mepi_ProdType != null && EntMemberships[i].Mepi_ProdType != "-" && !string.IsNullOrEmpty(EntMemberships[i].Mepi_ProdType) ? EntMemberships[i].Mepi_ProdType : "0";



                    // ActivationDate is declared outside the loop. If an entry has no Actdate,
                    // the else branch resets it to "", so no earlier membership's activation date
                    // is written to mepi_activationdate.
                    if (!string.IsNullOrEmpty(EntMemberships[i].Actdate))
                    {

                        // Column 1 of arr and ActivationDate both take the DateOut form of
                        // Actdate.
                        ActivationDate = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                        arr[i, 1] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }
                    else
                    {
                        // Clearing Mepi_ActivationDate also affects the revenue check below:
                        // Convert.ToDateTime of null yields DateTime.MinValue, and that is the
                        // date IsRevenueClosed then receives.
                        EntMemberships[i].Mepi_ActivationDate = null;
                        ActivationDate = "";
                        arr[i, 1] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }



                    // A validity of 0 or 1 day expires on the activation day itself. ExpiryDate
                    // takes the raw Actdate string here, while arr gets its DateOut form.
                    if (Convert.ToInt32(EntMemberships[i].Validdays) == 1 || Convert.ToInt32(EntMemberships[i].Validdays) == 0)
                    {
                        ExpiryDate = EntMemberships[i].Actdate;
                        arr[i, 2] = Local_Conversion.DateOut(EntMemberships[i].Actdate);

                    }
                    else
                    {
                        // Actdate is parsed with Convert.ToDateTime, so it must be text the
                        // current culture can read as a date.
                        ValidityDate = Convert.ToDateTime(EntMemberships[i].Actdate);
                        // The start day counts as day one, so Validdays 30 adds 29 days and
                        // Validdays 2 adds 1.
                        ValidityDate = ValidityDate.AddDays(Convert.ToInt32(EntMemberships[i].Validdays) - 1);


                        // Formatting and reparsing the date drops any time-of-day part, leaving
                        // midnight.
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

                        // SaveMembership_Org formats this same value with dd-MMM-yyyy instead of
                        // Common.ToDateTime.
                        ExpiryDate = Common.ToDateTime(dtconvertd1);

                        arr[i, 2] = Common.ToDateTime(dtconvertd1);
                    }


                    // These lowercase names come after the Mepi_ActivationDate and Mepi_ExpiryDate
                    // assignments above. DataTable column lookup falls back to a case-insensitive
                    // match, so if the structure holds one column per name, these Actdate-derived
                    // values are the ones saved.
                    dr["mepi_activationdate"] = Common.ToDateTime(ActivationDate.Trim());
                    dr["mepi_expirydate"] = Common.ToDateTime(ExpiryDate.Trim());

                    dt.Rows.Add(dr);


                    // The check uses the entity's Mepi_ActivationDate and tenant and runs before
                    // the insert, so a closed month stops the whole loop at this entry.
                    if (RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(EntMemberships[i].Mepi_ActivationDate), 0, Convert.ToInt32(EntMemberships[i].Mepi_tenantId), tran))
                    {
                        throw new Exception("Activation date of month allready has been closed.");
                    }
                    // The table holds only this entry's row, so the returned id belongs to it.
                    MemberProductInfoId = MemberCommonBLL.Insert_MemberProductInfo(tran, dt);
                    MemberProductInfoIds[i] = MemberProductInfoId;

                    // Tax rows are built after the insert because each needs the new id.
                    // _dtMembershipTaxTable is never cleared here, so rows pile up across entries
                    // and across calls until Savetaxes sends them.
                    if (EntMemberships[i].taxdetails != null)
                    {
                        foreach (TaxDetails t in EntMemberships[i].taxdetails)
                        {
                            DataRow newRow = _dtMembershipTaxTable.NewRow();

                            newRow["id"] = t.id;
                            newRow["groupid"] = t.groupid;
                            newRow["name"] = t.name;
                            newRow["groupname"] = t.groupname;
                            newRow["percent"] = t.percent;
                            newRow["companyid"] = t.companyid;
                            // Each tax value comes from the rounded actual amount and the line's
                            // percent, one call per tax line.
                            newRow["value"] = caluclateTaxSingleProduct(Convert.ToDecimal(Mepi_actualamount), t.percent);

                            newRow["memberproductinfoid"] = MemberProductInfoId;

                            _dtMembershipTaxTable.Rows.Add(newRow);
                        }
                    }


                    // The tenant comes from the class-level Tenantid, not from the entry's
                    // Mepi_tenantId; recurring price is rounded to posdecimal places like the
                    // other amounts.
                    DataRow dr1 = dt_MemberProductInfoId.NewRow();
                    dr1["Mepi_MemberProductInfoId"] = MemberProductInfoId;
                    dr1["Mepi_TenantId"] = Tenantid;
                    dr1["Mepi_IsRecurring"] = Convert.ToInt16(EntMemberships[i].Mepi_IsRecurring);
                    dr1["Mepi_RecurringPrice"] = Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_RecurringPrice), posdecimal);
                    dt_MemberProductInfoId.Rows.Add(dr1);

                }

            }
            catch (Exception ex)
            {
                throw;
            }
            return MemberProductInfoIds;
        }

        /// <summary>
        /// Does the same per-entry work as SaveMembership, but over EntMembershipsOrg. Its
        /// differences: empty amount handling, no DBNull mapping for GroupTypeId, dd-MMM-yyyy
        /// expiry text, and no throw on a closed month. For a closed month it inserts every entry
        /// and only adds a message to ErrorObject.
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

                    // An empty amount stays null here rather than "0". The tax step still works,
                    // since Convert.ToDecimal of a null string returns 0.
                    string Mepi_actualamount = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_ActualAmount) ? null : Convert.ToString(Math.Round(Convert.ToDecimal(EntMembershipsOrg[i].Mepi_ActualAmount), posdecimal));
                    dr["Mepi_tenantId"] = EntMembershipsOrg[i].Mepi_tenantId;
                    dr["Mepi_ProductID"] = EntMembershipsOrg[i].Mepi_ProductID;
                    dr["Mepi_packageId"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_packageId) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_packageId;
                    dr["Mepi_CampaignID"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_CampaignID) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_CampaignID;
                    dr["Mepi_MemberId"] = string.IsNullOrEmpty(EntMembershipsOrg[i].mepi_MemberId) ? (object)DBNull.Value : EntMembershipsOrg[i].mepi_MemberId;
                    // An empty GroupTypeId is stored as an empty string, not DBNull as in
                    // SaveMembership.
                    dr["Mepi_GroupTypeId"] = EntMembershipsOrg[i].Mepi_GroupTypeId;
                    dr["Mepi_GroupGuid"] = EntMembershipsOrg[i].Mepi_GroupGuid;
                    dr["Mepi_BaseCost"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_BaseCost) ? (object)DBNull.Value : Convert.ToString(Math.Round(Convert.ToDecimal(EntMembershipsOrg[i].Mepi_BaseCost), posdecimal));
                    dr["Mepi_DiscountAmount"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_DiscountAmount) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_DiscountAmount;
                    dr["Mepi_DiscountPercent"] = string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_DiscountPercent) ? (object)DBNull.Value : EntMembershipsOrg[i].Mepi_DiscountPercent;
                    // Only a null or empty amount becomes DBNull, so a value of "0" is stored as
                    // "0".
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

                    // Same rule as SaveMembership: null, empty or "-" becomes "0".
                    arr[i, 0] = EntMembershipsOrg[i].Mepi_ProdType != null && EntMembershipsOrg[i].Mepi_ProdType != "-" && !string.IsNullOrEmpty(EntMembershipsOrg[i].Mepi_ProdType) ? EntMembershipsOrg[i].Mepi_ProdType : "0";

                    if (!string.IsNullOrEmpty(EntMembershipsOrg[i].Actdate))
                    {

                        ActivationDate = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);
                        arr[i, 1] = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);
                    }
                    else
                    {
                        // Cleared as in SaveMembership; no revenue check here reads this field
                        // afterwards.
                        EntMembershipsOrg[i].Mepi_ActivationDate = null;
                        ActivationDate = "";
                        arr[i, 1] = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);
                    }



                    // Same 0-or-1-day rule: expiry equals the raw Actdate string, with arr given
                    // the DateOut form.
                    if (Convert.ToInt32(EntMembershipsOrg[i].Validdays) == 1 || Convert.ToInt32(EntMembershipsOrg[i].Validdays) == 0)
                    {
                        ExpiryDate = EntMembershipsOrg[i].Actdate;
                        arr[i, 2] = Local_Conversion.DateOut(EntMembershipsOrg[i].Actdate);

                    }
                    else
                    {
                        ValidityDate = Convert.ToDateTime(EntMembershipsOrg[i].Actdate);
                        // Inclusive count again: Validdays 10 adds 9 days to the parsed Actdate.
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

                        // Both ExpiryDate and arr column 2 hold the same dd-MMM-yyyy text.
                        ExpiryDate = dtconvertd1.ToString("dd-MMM-yyyy");

                        arr[i, 2] = dtconvertd1.ToString("dd-MMM-yyyy");
                    }


                    dr["mepi_activationdate"] = Common.ToDateTime(ActivationDate.Trim());
                    dr["mepi_expirydate"] = Common.ToDateTime(ExpiryDate.Trim());

                    dt.Rows.Add(dr);

                    // The insert has no revenue check in front of it, so every entry is inserted
                    // whatever the period state.
                    MemberProductInfoId = MemberCommonBLL.Insert_MemberProductInfo(tran, dt);



                    // Taxes go into the same shared _dtMembershipTaxTable and are linked to the id
                    // just returned.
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
                    // IsRecurring is stored as a 16-bit number, and recurring price is rounded to
                    // posdecimal places.
                    dr1["Mepi_IsRecurring"] = Convert.ToInt16(EntMembershipsOrg[i].Mepi_IsRecurring);
                    dr1["Mepi_RecurringPrice"] = Math.Round(Convert.ToDecimal(EntMembershipsOrg[i].Mepi_RecurringPrice), posdecimal);
                    dt_MemberProductInfoId.Rows.Add(dr1);

                    // The check uses Purchasedate and the class Tenantid and runs inside the loop.
                    // With a closed period and three entries, ErrorObject receives the same
                    // message three times and nothing is thrown.
                    if (RevenueRecognition.IsRevenueClosed(Purchasedate, 0, Tenantid, tran))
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
            // Each retry rebuilds the bill data from scratch, since the loop body recreates the
            // table.
            while (true)
            {
                // Reset so a failed attempt leaves no id behind for the next pass.
                BillingId = 0;
                DataTable dt = new DataTable();
                try
                {

                    // Only the exact lowercase value "pos" selects the POS source; any other
                    // BillType uses GetBill_Value.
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
                        // Failures one to four retry. The fifth raises ExecBill to 5 and is
                        // rethrown, so at most five attempts are made.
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
                // Reached only when Save_Bill_tran returned without an exception.
                break;
            }
            return BillingId;
        }

        /// <summary>
        /// Links the current receipt, bill and the given payment in one row for the tenant and
        /// returns the id the insert reports. Ins_ReceiptId and Ins_BillingId must already be set,
        /// or the stored link points at whatever those fields hold.
        /// </summary>
        private int SaveRecieptLink(int PaymentId)
        {
            int RecieptLinkId = 0;
            DataTable dt = new DataTable();
            // The columns are untyped, so every value goes into the row as given and GetParameter
            // turns the single row into insert parameters.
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
        /// Saves a caller-built payment table on tran and returns the new payment id. The table's
        /// columns drive the parameters through GetParameter, so their names must be ones the
        /// insert accepts.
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
        /// Same pattern as Save_BillPayment for change-payment history: the caller's table becomes
        /// parameters and the insert's id is returned.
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
        /// Records the current bill and receipt pair for the tenant, stamped with Userid and
        /// CurrentDateTime. It returns nothing, so callers cannot read back an id.
        /// </summary>
        public void SaveReceiptAdditionalPayment()
        {
            // Exactly five named parameters are filled by position below; adding one means
            // resizing this array.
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
        /// Sends all collected tax rows in at most two calls, one per table, each only when that
        /// table has rows.
        /// </summary>
        public void Savetaxes()
        {
            try
            {
                if (_dtMembershipTaxTable.Rows.Count > 0)
                {

                    // Json.NET writes a DataTable as a JSON array of row objects keyed by column
                    // name. The stored procedure therefore gets every membership tax row, with its
                    // memberproductinfoid, in one string.
                    string membershiptax = JsonConvert.SerializeObject(_dtMembershipTaxTable);
                    MySqlParameter[] objParamMemtax = new MySqlParameter[1];
                    objParamMemtax[0] = new MySqlParameter("p_membership_tax", membershiptax);
                    MemberCommonDAL.Save_Tax_For_MemberShip(tran, objParamMemtax);

                }

                // Additional-payment taxes are saved after the membership taxes on the same tran.
                // Neither table is cleared afterwards, so a second call sends the same rows again.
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


    }
}
