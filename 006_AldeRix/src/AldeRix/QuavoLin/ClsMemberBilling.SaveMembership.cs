/*
 * Saves a member's purchased memberships inside a MySQL transaction, either one row per insert
 * call (SaveMembership) or as one JSON batch (SaveMembership_Bulk), and returns the new member
 * product info ids. Both save paths turn each EntMemberships entry into a table row, recompute
 * activation and expiry dates, and refuse to save when the activation month's revenue is already
 * closed. As side outputs they also rebuild the shared arr and dt_MemberProductInfoId fields and
 * append tax rows to _dtMembershipTaxTable. UpdateOverlappingMembership pushes overlap date
 * changes and the matching revenue recognition through the same kind of transaction.
 * GetReceiptContent fetches receipt text from a web endpoint.
 */
using System;
using System.Linq;
using System.Text;
using AldeRix.NORROFEN;
using System.Data;
using System.IO;
using AldeRix.CylaRio;
using Newtonsoft.Json;
using System.Net;

namespace AldeRix.QuavoLin
{
    public partial class ClsMemberBilling
    {
        /// <summary>
        /// Sends EntMembershipActivationExpiryUpdate to the database as JSON, then records
        /// days-based revenue recognition for the same member product info ids. It returns the
        /// update's result, 1 when there is nothing to update, or 0 after any exception, which is
        /// swallowed here, so callers must check the value.
        /// </summary>
        private long UpdateOverlappingMembership(MySql.Data.MySqlClient.MySqlTransaction tran)
        {
            // Starting at 1 means a null update list counts as success without any database call.
            long rs = 1;
            String _jsonObj = "";
            String _memberproductinfoids;
            if (EntMembershipActivationExpiryUpdate != null)
            {
                try
                {
                    _jsonObj = JsonConvert.SerializeObject(EntMembershipActivationExpiryUpdate);
                    // rs keeps this call's result; the recognition call below does not change it.
                    rs = MemberCommonBLL.Overlappingproduct_update(tran, _jsonObj);

                    // Builds a comma-separated id list, for example ids 101 and 102 give
                    // "101,102".
                    _memberproductinfoids = string.Join(",", EntMembershipActivationExpiryUpdate.Select(mepi => mepi.MemberProductinfoid).ToArray());
                    // The creator id of the first entry is used for the whole batch. With an empty
                    // list, the [0] index throws after the overlap update has already run, so the
                    // method returns 0.
                    PRITANIX.RevenueRecognition.Insert_MemberShipRecognition_DaysBasedProduct_Bulk("", _memberproductinfoids, tran, Convert.ToInt32(EntMembershipActivationExpiryUpdate[0].Mepi_CreatedBy));
                }
                catch (Exception)
                {
                    rs = 0;
                }
            }
            return rs;
        }

        /// <summary>
        /// Inserts each membership entry as its own one-row table through
        /// MemberCommonBLL.Insert_MemberProductInfo on the class's transaction. It returns the new
        /// ids in entry order and fills arr, dt_MemberProductInfoId and _dtMembershipTaxTable along
        /// the way.
        /// </summary>
        private Int64[] SaveMembership()
        {
            String _activationDate = "";
            String _expiryDate = "";
            Int64 _prodmemberid = 0;
            // The table from MemberShip_TableStructure is reused as a one-row buffer for every
            // entry.
            DataTable dt = MemberShip_TableStructure();
            // Slot i receives the id inserted for EntMemberships[i].
            Int64[] _memberproductinfoidarray = new Int64[EntMemberships.Length];
            try
            {
                // Each arr row holds three strings: product type, activation date and expiry date
                // for the matching entry.
                arr = new string[EntMemberships.Length, 3];
                // Recreated on every call, so it only ever lists ids from this save.
                dt_MemberProductInfoId = new DataTable();
                dt_MemberProductInfoId.Columns.Add("Mepi_MemberProductInfoId");
                dt_MemberProductInfoId.Columns.Add("Mepi_TenantId");
                dt_MemberProductInfoId.Columns.Add("Mepi_IsRecurring");
                dt_MemberProductInfoId.Columns.Add("Mepi_RecurringPrice");
                for (int i = 0; i <= EntMemberships.Length - 1; i++)
                {
                    // Clearing keeps exactly one row in the table, so each insert call writes only
                    // the current entry.
                    dt.Rows.Clear();
                    DataRow dr = dt.NewRow();
                    // The amount is rounded to posdecimal places and kept as text, with an empty
                    // amount becoming "0". This text also drives the tax values below.
                    var _amount = string.IsNullOrEmpty(EntMemberships[i].Mepi_ActualAmount) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount), posdecimal));
                    dr["Mepi_tenantId"] = EntMemberships[i].Mepi_tenantId;
                    dr["Mepi_ProductID"] = EntMemberships[i].Mepi_ProductID;
                    dr["Mepi_packageId"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_packageId) ? (object)DBNull.Value : EntMemberships[i].Mepi_packageId;
                    dr["Mepi_CampaignID"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_CampaignID) ? (object)DBNull.Value : EntMemberships[i].Mepi_CampaignID;
                    dr["Mepi_MemberId"] = string.IsNullOrEmpty(EntMemberships[i].mepi_MemberId) ? (object)DBNull.Value : EntMemberships[i].mepi_MemberId;
                    dr["Mepi_GroupTypeId"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_GroupTypeId) ? (object)DBNull.Value : EntMemberships[i].Mepi_GroupTypeId;
                    dr["Mepi_GroupGuid"] = EntMemberships[i].Mepi_GroupGuid;
                    dr["Mepi_BaseCost"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_BaseCost) ? (object)DBNull.Value : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost), posdecimal));
                    dr["Mepi_DiscountAmount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_DiscountAmount) ? (object)DBNull.Value : EntMemberships[i].Mepi_DiscountAmount;
                    dr["Mepi_DiscountPercent"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_DiscountPercent) ? (object)DBNull.Value : EntMemberships[i].Mepi_DiscountPercent;
                    // An amount whose text is exactly "0", including one from an empty input, is
                    // stored as DBNull. A value such as "0.00" keeps its scale after rounding and
                    // is stored as given.
                    dr["Mepi_ActualAmount"] = _amount == "0" ? (object)DBNull.Value : _amount;
                    dr["Mepi_Status"] = EntMemberships[i].Mepi_Status;
                    // DataTable column lookup falls back to a case-insensitive match. Unless the
                    // table defines a separate column differing only in case, the recomputed dates
                    // written further down overwrite this value and the expiry below.
                    dr["Mepi_ActivationDate"] = Common.ToDateTime(EntMemberships[i].Mepi_ActivationDate);
                    dr["Mepi_ExpiryDate"] = Common.ToDateTime(EntMemberships[i].Mepi_ExpiryDate);
                    dr["mepi_Comments"] = EntMemberships[i].Mepi_Comments;
                    dr["Mepi_CreatedBy"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_CreatedBy) ? (object)DBNull.Value : EntMemberships[i].Mepi_CreatedBy;
                    dr["Mepi_CreatedDate"] = Common.ToDateTime(EntMemberships[i].Mepi_CreatedDate);
                    dr["Mepi_MemberProductType"] = EntMemberships[i].Mepi_MemberProductType;
                    dr["Mepi_BalanceAmount"] = Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_BalanceAmount), posdecimal);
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
                    // Every entry gets the same purchase date, formatted with the current
                    // culture's month abbreviation, for example "05-Mar-2024".
                    dr["mepi_column7"] = Purchasedate.ToString("dd-MMM-yyyy");
                    dr["mepi_column8"] = null;
                    dr["mepi_column9"] = null;
                    dr["mepi_column10"] = null;
                    dr["mepi_column25"] = EntMemberships[i].mepi_column25;
                    dr["mepi_column28"] = null;
                    dr["mepi_billed_at_center"] = BillAtId;

                    // A null, empty or "-" product type is stored as "0".
                    arr[i, 0] = ((EntMemberships[i].Mepi_ProdType != null) && (EntMemberships[i].Mepi_ProdType != "-") && (!string.IsNullOrEmpty(EntMemberships[i].Mepi_ProdType))) ? EntMemberships[i].Mepi_ProdType : "0";

                    // An empty Actdate leaves the activation date blank and also nulls
                    // Mepi_ActivationDate on the entry itself. This changes the caller's object.
                    if (!string.IsNullOrEmpty(EntMemberships[i].Actdate))
                    {
                        _activationDate = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                        arr[i, 1] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }
                    else
                    {
                        EntMemberships[i].Mepi_ActivationDate = null;
                        _activationDate = "";
                        arr[i, 1] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }
                    // A null Validdays converts to 0 and follows this branch, like 1: the expiry
                    // is the activation day itself.
                    if (Convert.ToInt32(EntMemberships[i].Validdays) == 1 || Convert.ToInt32(EntMemberships[i].Validdays) == 0)
                    {
                        // _expiryDate takes the raw Actdate here, while arr gets the DateOut form.
                        _expiryDate = EntMemberships[i].Actdate;
                        arr[i, 2] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }
                    else
                    {
                        // Convert.ToDateTime throws FormatException on an empty Actdate, so an
                        // entry with no activation date and more than one valid day ends the save
                        // with an exception.
                        DateTime _purchasedate = Convert.ToDateTime(EntMemberships[i].Actdate);
                        // Validdays counts the activation day itself. For example, 10 Jan with 30
                        // valid days adds 29 days and gives 8 Feb.
                        _purchasedate = _purchasedate.AddDays(Convert.ToInt32(EntMemberships[i].Validdays) - 1);
                        // Round-tripping through "dd-MMM-yyyy" drops any time of day from the
                        // computed expiry.
                        DateTime _dtexpirydate = Convert.ToDateTime(_purchasedate.ToString("dd-MMM-yyyy"));
                        String _cdd = null;
                        String _cmm = null;
                        String _cyy = null;
                        _cdd = _dtexpirydate.ToString("dd");
                        _cmm = _dtexpirydate.ToString("MM");
                        _cyy = _dtexpirydate.ToString("yyyy");

                        if (Convert.ToInt32(_cdd) > 28)
                        {
                            if (Convert.ToInt32(_cmm) > 2)
                            {
                                if (Convert.ToInt32(_cyy) % 4 == 0)
                                {
                                    _dtexpirydate.AddDays(1);
                                }
                            }
                        }
                        _expiryDate = Common.ToDateTime(_dtexpirydate);
                        arr[i, 2] = Common.ToDateTime(_dtexpirydate);
                    }

                    // These recomputed dates are the ones finally stored for the row, since they
                    // are written last.
                    dr["mepi_activationdate"] = Common.ToDateTime(_activationDate.Trim());
                    dr["mepi_expirydate"] = Common.ToDateTime(_expiryDate.Trim());
                    dt.Rows.Add(dr);
                    // The check runs before the insert, so an entry in a closed month writes
                    // nothing. Entries earlier in the loop have already been inserted through
                    // tran. If Mepi_ActivationDate was nulled above, Convert.ToDateTime yields
                    // DateTime.MinValue.
                    if (PRITANIX.RevenueRecognition.IsRevenueClosed(Convert.ToDateTime(EntMemberships[i].Mepi_ActivationDate), 0, Convert.ToInt32(EntMemberships[i].Mepi_tenantId), tran))
                    {
                        throw new Exception("Activation date of month allready has been closed.");
                    }
                    // The returned id links the tax rows and recurrence row built next to this
                    // entry.
                    _prodmemberid = MemberCommonBLL.Insert_MemberProductInfo(tran, dt);
                    _memberproductinfoidarray[i] = _prodmemberid;

                    #region tax Entry
                    // Each TaxDetails item becomes one row in the shared tax table, tagged with
                    // this entry's new id.
                    if (EntMemberships[i].taxdetails != null)
                    {
                        foreach (TaxDetails tax in EntMemberships[i].taxdetails)
                        {
                            DataRow Newrow = _dtMembershipTaxTable.NewRow();
                            Newrow["id"] = tax.id;
                            Newrow["groupid"] = tax.groupid;
                            Newrow["name"] = tax.name;
                            Newrow["groupname"] = tax.groupname;
                            Newrow["percent"] = tax.percent;
                            Newrow["companyid"] = tax.companyid;
                            // The tax value is computed from the rounded amount text, so an empty
                            // amount produces a tax base of 0.
                            Newrow["value"] = caluclateTaxSingleProduct(Convert.ToDecimal(_amount), tax.percent);
                            Newrow["memberproductinfoid"] = _prodmemberid;
                            _dtMembershipTaxTable.Rows.Add(Newrow);
                        }
                    }

                    #endregion

                    // Records the new id with the class-level Tenantid, the recurring flag and the
                    // rounded recurring price. Tenantid can differ from the entry's own
                    // Mepi_tenantId.
                    var row = dt_MemberProductInfoId.NewRow();
                    row["Mepi_MemberProductInfoId"] = _prodmemberid;
                    row["Mepi_TenantId"] = Tenantid;
                    row["Mepi_IsRecurring"] = Convert.ToInt16(EntMemberships[i].Mepi_IsRecurring);
                    row["Mepi_RecurringPrice"] = Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_RecurringPrice), posdecimal);
                    dt_MemberProductInfoId.Rows.Add(row);
                }

            }

            catch (Exception ex)
            {
                // Any failure propagates to the caller. Rows already inserted in this loop are not
                // removed here.
                throw ex;
            }
            return _memberproductinfoidarray;
        }

        /// <summary>
        /// POSTs the bill id and tenant id as JSON to url and returns the "d" property of the JSON
        /// reply. GetResponse throws WebException for error statuses, and nothing here catches it.
        /// </summary>
        public String GetReceiptContent(String url, String billId, String tenantId)
        {
            string d = string.Empty;
            var request = WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            request.Headers.Add(HttpRequestHeader.Pragma, "no-cache");
            using (var streamWriter = request.GetRequestStream())
            {
                string json = null;
                // The JSON is built by string concatenation, so billId and tenantId must not
                // contain characters that need JSON escaping, such as quotes or backslashes.
                json = "{\"BillId\":\"" + billId + "\",\"tenantID\":\"" + tenantId + "\"}";
                // ASCII encoding turns any non-ASCII character into '?', both in this request and
                // when the reply is decoded below.
                byte[] b1 = System.Text.Encoding.ASCII.GetBytes(json);
                streamWriter.Write(b1, 0, b1.Length);
            }
            var httpResponse = (HttpWebResponse)request.GetResponse();
            var encoding = Encoding.ASCII;
            using (var httpResponseReader = new StreamReader(httpResponse.GetResponseStream(), encoding))
            {
                d = httpResponseReader.ReadToEnd();
            }
            // A reply without a "d" property returns null. A reply body of "null" makes the
            // deserialized object null, and reading .d then throws.
            d = (JsonConvert.DeserializeObject<ReceiptContent>(d)).d;
            return d;
        }
        /// <summary>
        /// Builds every membership row into one table, checks closed revenue months for the whole
        /// batch at once, and inserts everything with one JSON call. It then uses column34
        /// (UniqueId) to match the returned ids back to entries before filling the tax and
        /// recurrence tables.
        /// </summary>
        private Int64[] SaveMembership_Bulk()
        {
            String _activationDate = "";
            String _expiryDate = "";
            // The bulk structure uses column names without the Mepi_ prefix and adds column34.
            DataTable dt = MemberShip_TableStructure_Bulk();
            Int64[] _memberproductinfoidarray = new Int64[EntMemberships.Length];
            // Computed once for the whole batch: purchased 3 days ago gives -3, purchased today
            // gives 0.
            int _daysdiff = (Purchasedate.Date - DateTime.Today).Days;
            try
            {
                arr = new string[EntMemberships.Length, 3];
                // Collects one month/year/tenant row per entry, used for the single closed-revenue
                // check before the insert.
                DataTable dtPaymentMonthYear = new DataTable();
                dtPaymentMonthYear.Columns.Add("p_Month");
                dtPaymentMonthYear.Columns.Add("p_year");
                dtPaymentMonthYear.Columns.Add("p_tenantId");
                dtPaymentMonthYear.Columns.Add("p_memberprodinfoid");
                dt_MemberProductInfoId = new DataTable();
                dt_MemberProductInfoId.Columns.Add("Mepi_MemberProductInfoId");
                dt_MemberProductInfoId.Columns.Add("Mepi_TenantId");
                dt_MemberProductInfoId.Columns.Add("Mepi_IsRecurring");
                dt_MemberProductInfoId.Columns.Add("Mepi_RecurringPrice");
                for (int i = 0; i <= EntMemberships.Length - 1; i++)
                {
                    DataRow dr = dt.NewRow();
                    DataRow dr1 = dtPaymentMonthYear.NewRow();
                    var _amount = string.IsNullOrEmpty(EntMemberships[i].Mepi_ActualAmount) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_ActualAmount), posdecimal));
                    dr["tenantId"] = EntMemberships[i].Mepi_tenantId;
                    dr["ProductID"] = EntMemberships[i].Mepi_ProductID;
                    dr["packageId"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_packageId) ? (object)DBNull.Value : EntMemberships[i].Mepi_packageId;
                    dr["CampaignID"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_CampaignID) ? (object)DBNull.Value : EntMemberships[i].Mepi_CampaignID;
                    dr["MemberId"] = string.IsNullOrEmpty(EntMemberships[i].mepi_MemberId) ? (object)DBNull.Value : EntMemberships[i].mepi_MemberId;
                    dr["GroupTypeId"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_GroupTypeId) ? (object)DBNull.Value : EntMemberships[i].Mepi_GroupTypeId;
                    dr["GroupGuid"] = EntMemberships[i].Mepi_GroupGuid;
                    dr["BaseCost"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_BaseCost) ? (object)DBNull.Value : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_BaseCost), posdecimal));
                    dr["DiscountAmount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_DiscountAmount) ? (object)DBNull.Value : EntMemberships[i].Mepi_DiscountAmount;
                    dr["DiscountPercent"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_DiscountPercent) ? (object)DBNull.Value : EntMemberships[i].Mepi_DiscountPercent;
                    dr["ActualAmount"] = _amount == "0" ? (object)DBNull.Value : _amount;
                    // Status is derived here instead of taken from Mepi_Status. "6" applies when
                    // the purchase is no more than Mpd days ahead (Mpd counts as 0 when empty) and
                    // Balance is positive and at least MinsuspendBalance. For example, Mpd "5",
                    // purchase today, Balance 100 and MinsuspendBalance 50 give "6".
                    if (_daysdiff <= (String.IsNullOrEmpty(Mpd) ? 0 : Convert.ToInt32(Mpd)) && Balance >= Convert.ToDecimal(MinsuspendBalance) && Balance > 0)
                    {
                        dr["Status"] = Convert.ToString(6);
                    }
                    else
                    {
                        // Past the expiry date gives "5". These checks use the entry's incoming
                        // dates, not the recomputed ones below, and run before any nulling of
                        // Mepi_ActivationDate.
                        if (Convert.ToDateTime(EntMemberships[i].Mepi_ExpiryDate) < DateTime.Now.Date)
                        {
                            dr["Status"] = Convert.ToString(5);
                        }
                        else
                        {
                            // Today falling within activation and expiry gives "1". The only case
                            // left, an activation date after today, gives "0".
                            if (Convert.ToDateTime(EntMemberships[i].Mepi_ActivationDate) <= DateTime.Now.Date && Convert.ToDateTime(EntMemberships[i].Mepi_ExpiryDate) >= DateTime.Now.Date)
                            {
                                dr["Status"] = Convert.ToString(1);
                            }
                            else
                            {
                                dr["Status"] = Convert.ToString(0);
                            }
                        }
                    }
                    // As in SaveMembership, the case-insensitive lookup lets the "activationdate"
                    // and "expirydate" writes further down replace these values.
                    dr["ActivationDate"] = Common.ToDateTime(EntMemberships[i].Mepi_ActivationDate);
                    dr["ExpiryDate"] = Common.ToDateTime(EntMemberships[i].Mepi_ExpiryDate);
                    dr["Comments"] = EntMemberships[i].Mepi_Comments;
                    dr["CreatedBy"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_CreatedBy) ? (object)DBNull.Value : EntMemberships[i].Mepi_CreatedBy;
                    dr["CreatedDate"] = Common.ToDateTime(EntMemberships[i].Mepi_CreatedDate);
                    dr["MemberProductType"] = EntMemberships[i].Mepi_MemberProductType;
                    dr["BalanceAmount"] = Math.Round(Convert.ToDecimal(EntMemberships[i].Mepi_BalanceAmount), posdecimal);
                    dr["GroupPaymentId"] = Groupid;
                    dr["packageDiscount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_packageDiscount) ? (object)DBNull.Value : EntMemberships[i].Mepi_packageDiscount;
                    dr["campaignDiscount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_campaignDiscount) ? (object)DBNull.Value : EntMemberships[i].Mepi_campaignDiscount;
                    dr["userdiscount"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_userdiscount) ? (object)DBNull.Value : EntMemberships[i].Mepi_userdiscount;
                    dr["groupdiscount"] = EntMemberships[i].Mepi_groupdiscount;
                    dr["Max_Freezing_day"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_Max_Freezing_day) ? (object)DBNull.Value : EntMemberships[i].Mepi_Max_Freezing_day;
                    dr["Min_Freezing_day"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_Min_Freezing_day) ? (object)DBNull.Value : EntMemberships[i].Mepi_Min_Freezing_day;
                    dr["Transferable"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_Transferable) ? (object)DBNull.Value : EntMemberships[i].Mepi_Transferable;
                    dr["ProdValidDays"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_ProdValidDays) ? (object)DBNull.Value : EntMemberships[i].Mepi_ProdValidDays;
                    dr["ProdUsableDays"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_ProdUsableDays) ? (object)DBNull.Value : EntMemberships[i].Mepi_ProdUsableDays;
                    dr["NoOfSession"] = string.IsNullOrEmpty(EntMemberships[i].Mepi_NoOfSession) ? (object)DBNull.Value : EntMemberships[i].Mepi_NoOfSession;
                    dr["ProdType"] = EntMemberships[i].Mepi_ProdType;
                    dr["GUID"] = EntMemberships[i].Mepi_GUID;
                    dr["column1"] = null;
                    dr["column2"] = null;
                    dr["column3"] = null;
                    dr["column4"] = null;
                    dr["column5"] = null;
                    dr["column6"] = null;
                    dr["column7"] = Purchasedate.ToString("dd-MMM-yyyy");
                    dr["column8"] = null;
                    dr["column9"] = null;
                    dr["column10"] = null;
                    dr["column25"] = EntMemberships[i].mepi_column25;
                    dr["column28"] = null;
                    // UniqueId travels with the row so that the rows returned by the bulk insert
                    // can be matched back to their entries.
                    dr["column34"] = EntMemberships[i].UniqueId;
                    dr["billed_at_center"] = BillAtId;
                    arr[i, 0] = ((EntMemberships[i].Mepi_ProdType != null) && (EntMemberships[i].Mepi_ProdType != "-") && (!string.IsNullOrEmpty(EntMemberships[i].Mepi_ProdType))) ? EntMemberships[i].Mepi_ProdType : "0";
                    if (!string.IsNullOrEmpty(EntMemberships[i].Actdate))
                    {
                        _activationDate = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                        arr[i, 1] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }
                    else
                    {
                        EntMemberships[i].Mepi_ActivationDate = null;
                        _activationDate = "";
                        arr[i, 1] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }
                    if (Convert.ToInt32(EntMemberships[i].Validdays) == 1 || Convert.ToInt32(EntMemberships[i].Validdays) == 0)
                    {
                        _expiryDate = EntMemberships[i].Actdate;
                        arr[i, 2] = Local_Conversion.DateOut(EntMemberships[i].Actdate);
                    }
                    else
                    {
                        DateTime _purchasedate = Convert.ToDateTime(EntMemberships[i].Actdate);
                        _purchasedate = _purchasedate.AddDays(Convert.ToInt32(EntMemberships[i].Validdays) - 1);
                        DateTime _dtexpirydate = Convert.ToDateTime(_purchasedate.ToString("dd-MMM-yyyy"));
                        String _cdd = null;
                        String _cmm = null;
                        String _cyy = null;
                        _cdd = _dtexpirydate.ToString("dd");
                        _cmm = _dtexpirydate.ToString("MM");
                        _cyy = _dtexpirydate.ToString("yyyy");
                        if (Convert.ToInt32(_cdd) > 28)
                        {
                            if (Convert.ToInt32(_cmm) > 2)
                            {
                                if (Convert.ToInt32(_cyy) % 4 == 0)
                                {
                                    _dtexpirydate.AddDays(1);
                                }
                            }
                        }
                        _expiryDate = Common.ToDateTime(_dtexpirydate);
                        arr[i, 2] = Common.ToDateTime(_dtexpirydate);
                    }
                    dr["activationdate"] = Common.ToDateTime(_activationDate.Trim());
                    dr["expirydate"] = Common.ToDateTime(_expiryDate.Trim());
                    // Month and year come from the recomputed activation date. If Actdate is
                    // empty, _activationDate is cleared for this entry.
                    dr1["p_Month"] = Convert.ToDateTime(Common.ToDateTime(_activationDate.Trim())).Month;
                    dr1["p_year"] = Convert.ToDateTime(Common.ToDateTime(_activationDate.Trim())).Year;
                    dr1["p_tenantId"] = EntMemberships[i].Mepi_tenantId;
                    // Ids do not exist yet at this point, so 0 is sent.
                    dr1["p_memberprodinfoid"] = 0;
                    dtPaymentMonthYear.Rows.Add(dr1);
                    dt.Rows.Add(dr);
                }

                String _MonthYear = JsonConvert.SerializeObject(dtPaymentMonthYear);
                // One closed month anywhere in the batch throws before anything in this method is
                // inserted.
                if (PRITANIX.RevenueRecognition.IsRevenueClosed_Bulk(_MonthYear, tran))
                {
                    throw new Exception("Activation date of month allready has been closed.");
                }
                // Newtonsoft serializes the DataTable as an array of row objects, one per entry.
                String json = JsonConvert.SerializeObject(dt);
                DataTable productInfoDT = new DataTable();
                productInfoDT = MemberCommonBLL.Insert_MemberProductInfo_Bulk(tran, json);
                if (productInfoDT.Rows.Count > 0)
                {
                    for (int i = 0; i <= productInfoDT.Rows.Count - 1; i++)
                    {
                        // Array slots follow the order of the returned rows, not of
                        // EntMemberships. Slots beyond the returned row count stay 0.
                        _memberproductinfoidarray[i] = Convert.ToInt64(productInfoDT.Rows[i]["mepi_memberproductinfoid"]);
                        for (int k = 0; k <= EntMemberships.Length - 1; k++)
                        {
                            // Every entry whose UniqueId equals the row's column34 gets tax rows
                            // under that id. If UniqueIds repeat, each matching entry receives
                            // rows for every matching id. The amount is rounded the same way as in
                            // the first loop.
                            if (EntMemberships[k].taxdetails != null && EntMemberships[k].UniqueId == Convert.ToInt32(productInfoDT.Rows[i]["column34"]))
                            {
                                var _amount = string.IsNullOrEmpty(EntMemberships[k].Mepi_ActualAmount) ? "0" : Convert.ToString(Math.Round(Convert.ToDecimal(EntMemberships[k].Mepi_ActualAmount), posdecimal));
                                foreach (TaxDetails tax in EntMemberships[k].taxdetails)
                                {
                                    DataRow Newrow = _dtMembershipTaxTable.NewRow();
                                    Newrow["id"] = tax.id;
                                    Newrow["groupid"] = tax.groupid;
                                    Newrow["name"] = tax.name;
                                    Newrow["groupname"] = tax.groupname;
                                    Newrow["percent"] = tax.percent;
                                    Newrow["companyid"] = tax.companyid;
                                    Newrow["value"] = caluclateTaxSingleProduct(Convert.ToDecimal(_amount), tax.percent);
                                    Newrow["memberproductinfoid"] = Convert.ToInt64(productInfoDT.Rows[i]["mepi_memberproductinfoid"]);
                                    _dtMembershipTaxTable.Rows.Add(Newrow);
                                }
                            }
                            // The recurrence row is added even when the entry has no tax details.
                            if (EntMemberships[k].UniqueId == Convert.ToInt32(productInfoDT.Rows[i]["column34"]))
                            {
                                var row = dt_MemberProductInfoId.NewRow();
                                row["Mepi_MemberProductInfoId"] = Convert.ToInt64(productInfoDT.Rows[i]["mepi_memberproductinfoid"]);
                                row["Mepi_TenantId"] = Tenantid;
                                row["Mepi_IsRecurring"] = Convert.ToInt16(EntMemberships[k].Mepi_IsRecurring);
                                row["Mepi_RecurringPrice"] = Math.Round(Convert.ToDecimal(EntMemberships[k].Mepi_RecurringPrice), posdecimal);
                                dt_MemberProductInfoId.Rows.Add(row);
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Failures, including the closed-month exception, propagate to the caller, and the
                // transaction is left to its owner.
                throw ex;
            }
            return _memberproductinfoidarray;
        }
    }

}
