/*
 * Holds static helpers and number formatters for a member-billing web app. ClsHelper builds MySQL
 * parameter arrays, reads per-user tenant settings, reads session and query-string values, and
 * fetches HTML over HTTP. ImportDataBLL forwards import queries to ImportDataDAL and keeps path,
 * batch and member-id values in static fields. DataSetToHtml renders every non-empty table of a
 * DataSet as HTML. The two IClsBillPayment_Format classes need HeaderInfoType and the transaction
 * set before ProcessNumber, which fetches the next counter for a bill, receipt group or receipt
 * and fills NewNumber and NewNumberWithMonth.
 */
using AldeRix.QuavoLin;
using AldeRix.VelneVik;
using Microsoft.VisualBasic;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace QuavoLin
{
    /// <summary>
    /// Stateless static helpers; most methods only shape arguments for NORROFEN.Helper or read the
    /// first row of the table it returns.
    /// </summary>
    public class ClsHelper
    {
        /// <summary>
        /// Sends tenant, follow-up type and member as inputs plus an output slot to
        /// NORROFEN.Helper, and returns whatever that call yields; any exception propagates to the
        /// caller.
        /// </summary>
        public static int FunGetAutoAssigneeID_Followup(int tenantid, string followuptype, int MemberID)
        {
            // Serves both as the initial value of the output parameter and as the variable that
            // receives the helper's result.
            int assigneeid = 0;
            MySqlParameter[] param = new MySqlParameter[4];
            try
            {
                param[0] = new MySqlParameter("@TenantID", tenantid);
                param[1] = new MySqlParameter("@FollowupType", followuptype);
                param[2] = new MySqlParameter("@MemberID", MemberID);
                param[3] = new MySqlParameter("@AssignToUser", assigneeid);
                // Only the direction makes @AssignToUser an output; the 0 passed above is just its
                // starting value.
                param[3].Direction = ParameterDirection.Output;

                assigneeid = NORROFEN.Helper.FunGetAutoAssigneeID_Followup(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return assigneeid;
        }

        /// <summary>
        /// Runs inside the caller's transaction, so committing or rolling back stays with the
        /// caller; the seven parameters must keep these names for the helper that consumes them.
        /// </summary>
        public static int FunSetAutoAssignee_ByType(MySqlTransaction tran, int companyid, int tenantid, int userid, string followuptype, short createdby, string type)
        {

            int value = 0;
     
            MySqlParameter[] param = new MySqlParameter[7];
            try
            {
                param[0] = new MySqlParameter("@CompanyID", companyid);
                param[1] = new MySqlParameter("@TenantID", tenantid);
                param[2] = new MySqlParameter("@UserID", userid);
                param[3] = new MySqlParameter("@FollowupType", followuptype);
                param[4] = new MySqlParameter("@CreatedBy", createdby);
                // DateTime.Now stamps the server's local time, not UTC.
                param[5] = new MySqlParameter("@CreatedDate", DateTime.Now);
                param[6] = new MySqlParameter("@Type", type);

                value = NORROFEN.Helper.FunSetAutoAssignee_ByType(tran, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return value;
        }

        public static DataTable get_gymParameter(string _class, bool blnBlank, string _tenantid)
        {
            return NORROFEN.Helper.get_gymParameter(_class, blnBlank, _tenantid);
        }

        /// <summary>
        /// Reads the first settings row for the user and turns its two boolean columns into "1" or
        /// "0" through the ref arguments; with no row, both ref values keep what the caller passed
        /// in.
        /// </summary>
        public static void SetPrintRecieptSetting(string _userid, string _companyid, string _tenantid, ref string _isPrintRecieptEnabled, ref string _isEmailRecieptEnabled)
        {
            DataTable dtPrintRecieptSetting = new DataTable();
            dtPrintRecieptSetting = NORROFEN.Helper.getTenantUserSettings(_userid, _companyid, _tenantid); ;
            if (dtPrintRecieptSetting.Rows.Count > 0)
            {
                // For example, a stored true becomes "1"; a DBNull value would make
                // Convert.ToBoolean throw instead.
                _isPrintRecieptEnabled = (Convert.ToBoolean(dtPrintRecieptSetting.Rows[0]["Canthisuserprintreciept"])) ? "1" : "0";
                _isEmailRecieptEnabled = (Convert.ToBoolean(dtPrintRecieptSetting.Rows[0]["Canthisuseremailreciept"])) ? "1" : "0";
            }
        }

        /// <summary>
        /// Returns the raw response body fetched from the URL, with no parsing.
        /// </summary>
        public static string PrintReceiptContent(string _strurl)
        {
            return RetriveHTMLContent(_strurl);
        }

        /// <summary>
        /// Issues an HttpWebRequest (GET unless changed) and reads the whole response stream into a
        /// string; GetResponse throws a WebException for error status codes, and that exception is
        /// rethrown to the caller.
        /// </summary>
        public static string RetriveHTMLContent(string url)
        {

            string result = "";
            try
            {

                System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)webRequest.GetResponse();

                System.IO.Stream newStream = response.GetResponseStream();
                System.IO.StreamReader sr = new System.IO.StreamReader(newStream);
                result = sr.ReadToEnd();

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;

        }

        /// <summary>
        /// Only when the session flag "Centralized" equals "true" after trimming and lower-casing,
        /// and the query string has a non-empty BillAtId, does BillAtId replace the tenant id. For
        /// example, "True " with BillAtId=12 returns "12"; in every other case the argument comes
        /// back unchanged. Must run inside a request, since it reads HttpContext.Current.
        /// </summary>
        public static string GetCentralizedTenantid(string Tenantid)
        {
            if (Convert.ToString(HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
            {
                if (!string.IsNullOrEmpty(Convert.ToString(HttpContext.Current.Request.QueryString["BillAtId"])))
                {
                    Tenantid = Convert.ToString(HttpContext.Current.Request.QueryString["BillAtId"]);
                }
            }
            return Tenantid;
        }

        /// <summary>
        /// Returns false unless the first settings row grants the digital-wallet advance-payment
        /// permission.
        /// </summary>
        public static bool HasAccessToGiveAdvancePaymentFromDigitalWallet(string userID, string companyId, string tenantID)
        {
            DataTable dtUserSetting = new DataTable();
            bool _access = false;
            dtUserSetting = NORROFEN.Helper.getTenantUserSettings(userID, companyId, tenantID);
            if (dtUserSetting.Rows.Count > 0)
            {
                // The value goes through Convert.ToInt32 first, so a stored number converts to a
                // boolean: 0 gives false and any other integer gives true.
                _access = Convert.ToBoolean(Convert.ToInt32(dtUserSetting.Rows[0]["can_user_give_advancepayment_fromdigitalwallet"]));
            }

            return _access;
        }

        /// <summary>
        /// Pass-through to the payment-type lookup for the given id.
        /// </summary>
        public static DataTable get_paymentType(int id)
        {
            return NORROFEN.Helper.paymentType_Get(id);
        }

        /// <summary>
        /// Pass-through to the freeze-specific payment-type lookup.
        /// </summary>
        public static DataTable paymentType_Get_For_Freeze(int id)
        {
            return NORROFEN.Helper.paymentType_Get_For_Freeze(id);
        }


    }

    /// <summary>
    /// All members are static, so the path, batch and member-id fields are shared by every caller
    /// in the process, not kept per request.
    /// </summary>
    public class ImportDataBLL
    {
        /// <summary>
        /// Holds the single renamed member-reference column that bindMemberID builds.
        /// </summary>
        public static DataTable dt_memberid;
        public static string _path = null;
        public static string _path2 = null;
        public static int batchID, batchID2;
        public static string MemberID;

        /// <summary>
        /// Stores the path in _path only; no other field is touched.
        /// </summary>
        public static void GetPath(string Path)
        {
            _path = Path;
        }
        /// <summary>
        /// Copies only the "Party Original System Reference" column into a new table, keeping
        /// duplicate rows because distinct is false. It then renames the column without spaces. The
        /// source table must contain that column or the projection throws.
        /// </summary>
        public static void bindMemberID(DataTable dt_hz_imp_parties_t)
        {
            dt_memberid = dt_hz_imp_parties_t.DefaultView.ToTable(false, new String[] { "Party Original System Reference" });
            dt_memberid.Columns["Party Original System Reference"].ColumnName = "PartyOriginalSystemReference";
        }

        /// <summary>
        /// Creates the batch inside the caller's transaction, so it becomes permanent only if the
        /// caller commits.
        /// </summary>
        public static int CreateBatchID(MySqlTransaction tran, int CreatedBy)
        {


            return ImportDataDAL.CreateBatchID(tran, CreatedBy);
        }
        public static int UpdateBatchID(MySqlTransaction tran, int BatchID)
        {
            return ImportDataDAL.UpdateBatchID(tran, BatchID);
        }


        /// <summary>
        /// Each get_ method below forwards the date range, batch id and, where present, member id
        /// to the matching ImportDataDAL query, inside the same transaction.
        /// </summary>
        public static DataTable get_hz_imp_parties_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID)
        {

            return ImportDataDAL.Get_hz_imp_parties_t_data(tran, FromDate, ToDate, BatchID);
        }
        public static DataTable get_hz_imp_partysites_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return ImportDataDAL.Get_hz_imp_partysites_t_data(tran, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable get_hz_imp_partysiteuses_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return ImportDataDAL.Get_hz_imp_partysiteuses_t_data(tran, FromDate, ToDate, BatchID, Memberid); ;
        }

        public static DataTable get_hz_imp_accounts_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return ImportDataDAL.Get_hz_imp_accounts_t_data(tran, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable get_hz_imp_acctsites_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return ImportDataDAL.Get_hz_imp_acctsites_t_data(tran, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable get_hz_imp_acctsiteuses_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return ImportDataDAL.Get_hz_imp_acctsiteuses_t_data(tran, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable get_hz_imp_locations_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return ImportDataDAL.Get_hz_imp_locations_t_data(tran, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable get_ra_customer_profiles_int_all_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return ImportDataDAL.Get_ra_customer_profiles_int_all_data(tran, FromDate, ToDate, BatchID, Memberid);
        }

    }

    public class DataSetToHtml
    {
        /// <summary>
        /// Tables with no rows are skipped entirely, so an empty DataSet yields "". Each remaining
        /// table becomes a fieldset titled by its TableName, holding a header row of column names
        /// followed by one row per record.
        /// </summary>
        public static string ConvertDataSetToHTML(DataSet ds)
        {
            StringBuilder allData = new StringBuilder();
            foreach (DataTable dataTable in ds.Tables)
            {
                if (dataTable.Rows.Count > 0)
                {
                    StringBuilder dsData = new StringBuilder();
                    dsData.Append("<tr>");
                    for (int i = 0; i < dataTable.Columns.Count; i++)
                    {
                        dsData.Append("<th valign=\"top\">" + Convert.ToString(dataTable.Columns[i].ColumnName) + "</th>");
                    }
                    dsData.Append("</tr>");

                    //Append data
                    for (int j = 0; j < dataTable.Rows.Count; j++)
                    {
                        // Row classes alternate starting at index 0, so rows 0, 1 and 2 get even,
                        // odd and even.
                        dsData.Append("<tr class=\"" + (j % 2 == 0 ? "even" : "odd") + "\">");
                        for (int k = 0; k < dataTable.Columns.Count; k++)
                        {
                            // Convert.ToString turns DBNull into an empty string, so null cells
                            // render as empty td elements.
                            dsData.Append("<td valign=\"top\">" + Convert.ToString(dataTable.Rows[j][k]) + "</td>");
                        }
                        dsData.Append("</tr>");
                    }

                    allData.Append("<fieldset>");
                    allData.Append("<legend>" + Convert.ToString(dataTable.TableName) + "</legend>");
                    allData.Append("<div style=\"width: 1000px; overflow: -y:hidden;\">");
                    allData.Append("<table width=\"100%\" class=\"dbgrdhd\">" + dsData.ToString() + "</table>");
                    allData.Append("</div>");
                    allData.Append("</fieldset>");
                    // Each table's block ends with three line breaks, which separate consecutive
                    // tables in the output.
                    allData.Append("</br></br></br>");
                }
            }

            return allData.ToString();

        }
    }

    /// <summary>
    /// Builds a composite number by joining optional prefix parts and the fetched counter with
    /// slashes.
    /// </summary>
    public class ClsExtendedBill_Format : IClsBillPayment_Format
    {
        /// <summary>
        /// Selects which counter ProcessNumber fetches; it must be set through HeaderInfoType
        /// first, because ToLower on a null value throws.
        /// </summary>
        private string strheadertype;
        int iNormalFormatstartnumber = 0;
        int iNextGeneratedNumber = 0;
        int iNextGeneratedNumberWithMonth = 0;
        private string strMonth = "";
        private string strTenantPrefix = "";
        private string strTypePrefix = "";
        private string strYear = "";
        private string strNewNumber = "";
        private string strNewNumberWithMonth = "";
        DataTable dtNumberingSystemSetting = new DataTable();
        private string strPurchaseDate = "";
        /// <summary>
        /// Assigned only through the explicit interface property; ProcessNumber reads
        /// _tran.Connection, so a transaction object must be set before the call.
        /// </summary>
        private MySqlTransaction _tran = null;

        /// <summary>
        /// Fetches the counter from the first cell of the first row, then appends each non-empty
        /// part followed by a slash. For example, TypePrefix "INV", TenantPrefix "T1", Year "2024",
        /// Month "05" and counter 17 give NewNumber "INV/T1/2024/05/17" and NewNumberWithMonth
        /// "05/17". An unmatched header type leaves the counter at its previous value.
        /// </summary>
        public void ProcessNumber(MySqlParameter[] param)
        {

            DataTable dt = new DataTable();
            switch (strheadertype.ToLower())
            {
                case "bill":
                    // A transaction with no connection takes the ClsMemberBilling path, which runs
                    // without the transaction.
                    if (this._tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForBillsandPayment(param);
                    }
                    else
                    {
                        // Runs the named stored procedure on the transaction's connection and uses
                        // the first result table.
                        dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(this._tran, "GetNextNumberForBills", param).Tables[0];
                    }
                    this.iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;

                case "receiptgroup":
                    if (this._tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptMaster(param); 
                    }
                    else
                    {
                        dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(this._tran, "GetNextNumberForPayments", param).Tables[0];
                    }
                    dt = ClsMemberBilling.GetNextNumberForReceiptMaster(param);
                    this.iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;

                case "receipt":
                    if (this._tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptLinkMaster(param); 
                    }
                    else
                    {
                        dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(this._tran, "GetNextNumberForReceiptLink", param).Tables[0];
                    }
                    this.iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;


            }

            StringBuilder sbNumber = new StringBuilder();
            StringBuilder sbNumberWithMonthId = new StringBuilder();

            if (!string.IsNullOrEmpty(this.TypePrefix))
            {
                sbNumber.Append(this.TypePrefix + "/");
            }
            if (!string.IsNullOrEmpty(this.TenantPrefix))
            {
                sbNumber.Append(this.TenantPrefix + "/");
            }
            if (!string.IsNullOrEmpty(this.Year))
            {
                // A Year longer than four characters is shortened to its first five characters
                // plus characters 7 and 8, so "2023-2024" becomes "2023-24"; such a value must
                // therefore be at least nine characters long.
                if (this.Year.Length > 4)
                {
                    sbNumber.Append(this.Year.Substring(0, 5) + this.Year.Substring(7, 2) + "/");
                }
                else
                {
                    sbNumber.Append(this.Year + "/");
                }
            }
            if (!string.IsNullOrEmpty(this.Month))
            {
                sbNumber.Append(this.Month + "/");
                sbNumberWithMonthId.Append(this.Month + "/");
            }
            // A counter of 0 appends nothing, so the number ends with the last prefix's slash, or
            // is empty if every part is empty.
            if (this.iNextGeneratedNumber != 0)
            {
                
                sbNumber.Append(this.iNextGeneratedNumber);
                sbNumberWithMonthId.Append(this.iNextGeneratedNumber);
            }
            this.strNewNumber = sbNumber.ToString();
            this.strNewNumberWithMonth = sbNumberWithMonthId.ToString();

        }

        /// <summary>
        /// Write-only; it can only be set, and ProcessNumber reads the stored value.
        /// </summary>
        public string HeaderInfoType
        {
            set { this.strheadertype = value; }
        }

        public string NewNumber
        {
            get { return this.strNewNumber; }
        }

        public string NewNumberWithMonth
        {
            get { return this.strNewNumberWithMonth; }
        }

        public int counter
        {
            get { return this.iNextGeneratedNumber; }
            set { this.iNextGeneratedNumber = value; }
        }

        /// <summary>
        /// The interface's counter property maps onto counter, so both read and write the same
        /// field.
        /// </summary>
        int IClsBillPayment_Format.iNextGeneratedNumber
        {
            get { return this.counter; }
            set { this.counter = value; }
        }

        public string Month
        {
            get { return this.strMonth; }
            set { this.strMonth = value; }
        }
        public string TenantPrefix
        {
            get { return this.strTenantPrefix; }
            set { this.strTenantPrefix = value; }
        }

        public string TypePrefix
        {
            get { return this.strTypePrefix; }
            set { this.strTypePrefix = value; }
        }
        public string Year
        {
            get { return this.strYear; }
            set { this.strYear = value; }
        }

        public int NormalFormatstartnumber
        {
            get { return this.iNormalFormatstartnumber; }
            set { this.iNormalFormatstartnumber = value; }
        }

        public DataTable SettingsForNumberingSystem
        {
            get { return this.dtNumberingSystemSetting; }
            set { this.dtNumberingSystemSetting = value; }
        }
        /// <summary>
        /// Exposes the same settings table under the interface's property name.
        /// </summary>
        DataTable IClsBillPayment_Format.SettingoforNumberingFormat
        {
            get { return this.SettingsForNumberingSystem; }
            set { this.SettingsForNumberingSystem = value; }
        }
        public string PurchaseDate
        {
            get { return this.strPurchaseDate; }
            set { this.strPurchaseDate = value; }
        }

        MySqlTransaction IClsBillPayment_Format.tran
        {
            get { return this._tran; }
            set { this._tran = value; }
        }
    }

    /// <summary>
    /// Produces a plain numeric counter, which a GST-enabled row returned by the lookup may replace
    /// with a prefixed, year-labelled number.
    /// </summary>
    public class ClsNormalBill_Format : IClsBillPayment_Format
    {
        private string strheadertype;
        int iNormalFormatstartnumber = 0;
        int iNextGeneratedNumber = 0;
        private string strMonth = "";
        private string strTenantPrefix = "";
        private string strTypePrefix = "";
        private string strYear = "";
        private string strNewNumber = "";
        private string strNewNumberWithMonth = "";
        /// <summary>
        /// Unlike the extended format, this table starts as null until it is assigned.
        /// </summary>
        DataTable dtNumberingSystemSetting;
        private string strPurchaseDate = "";
        private MySqlTransaction _tran = null;

        MySqlTransaction IClsBillPayment_Format.tran
        {
            get { return this._tran; }
            set { this._tran = value; }
        }

        /// <summary>
        /// Fetches the counter through ClsMemberBilling, passing the transaction when it has a
        /// connection. It then formats the plain number, works out a year label from param[1] or
        /// Year, and for GST-enabled rows overwrites NewNumber with the prefixed pattern for the
        /// header type.
        /// </summary>
        public void ProcessNumber(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            switch (strheadertype.ToLower())
            {
                case "bill":
                    if (this._tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForBillsandPayment(param);
                    }
                    else
                    {
                        dt = ClsMemberBilling.GetNextNumberForBillsandPayment(this._tran, param);
                    }
                    this.iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;

                case "receiptgroup":
                    if (this._tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptMaster(param); 
                    }
                    else
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptMaster(this._tran, param); 
                    }
                    this.iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;

                case "receipt":
                    if (this._tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptLinkMaster(param); 
                    }
                    else
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptLinkMaster(this._tran, param); 
                    }
                    this.iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;
            }

            StringBuilder sbNumber = new StringBuilder();
            StringBuilder sbNumberWithMonthId = new StringBuilder();

            
            // A counter above 1 is used as is. A counter of exactly 1 is replaced by
            // NormalFormatstartnumber when that is non-zero, so counter 1 with start 1001 yields
            // "1001", and counter then reads 1001. A counter of 0 leaves the number empty.
            if (this.iNextGeneratedNumber != 0)
            {
                if ((this.iNextGeneratedNumber) > 1)
                {
                    sbNumber.Append(this.iNextGeneratedNumber);

                }
                else
                {
                    if (this.iNormalFormatstartnumber != 0)
                    {
                        this.iNextGeneratedNumber = (this.iNormalFormatstartnumber);
                        sbNumber.Append(this.iNormalFormatstartnumber);
                    }
                    else
                    {
                        sbNumber.Append(this.iNextGeneratedNumber);
                    }

                    
                }
            }
            this.strNewNumber = sbNumber.ToString();
            // The month builder is never filled here, so NewNumberWithMonth is just the start
            // number as text; with a start of 0 it is "0".
            this.strNewNumberWithMonth = sbNumberWithMonthId.Append(iNormalFormatstartnumber).ToString();

            // to create only with specific company.
            string custom_companyid = System.Configuration.ConfigurationManager.AppSettings["TentPrefix_Custom"];
            // A missing setting becomes "". Company ids are matched as ",id,", so the setting must
            // be a comma-wrapped list such as ",12,34," for company 34 to match.
            custom_companyid = string.IsNullOrEmpty(custom_companyid) ? "" : custom_companyid;

            string fromdate_year = "";
            // Requires at least two parameters and a non-null param[1].Value holding a date. A 1
            // January date gives the four-digit year, such as "2024"; any other date gives
            // two-digit years, such as 2024-04-01 giving "24-25".
            if (!string.IsNullOrEmpty(((param[1]).Value.ToString())))
            {
                if (Convert.ToDateTime((param[1]).Value).ToString("dd-MMM") == "01-Jan")
                {
                    fromdate_year = Convert.ToString(Convert.ToDateTime((param[1]).Value).ToString("yyyy"));
                }
                else
                {
                    string fromdate_section = Convert.ToDateTime((param[1]).Value).ToString("yyyy").Substring(2, 2);
                    fromdate_year = fromdate_section + "-" + Convert.ToString(Convert.ToInt32(fromdate_section) + 1);
                }
            }
            else
            {
                // Without a date, the label comes from Year's third and fourth characters plus its
                // last two, so "2024-2025" gives "24-25" and "2024" gives "24-24".
                if (!string.IsNullOrEmpty(this.Year))
                {
                    fromdate_year = this.Year.Substring(2, 2) + "-" + this.Year.Substring(this.Year.Length - 2);
                }
            }
            // Read after any start-number substitution, so the formatted ids below use the
            // substituted value.
            string id = Convert.ToString(this.iNextGeneratedNumber);

            // For GST-enabled bills, CompanyId "400" gives tent_Prefix + label + "/" + id, such as
            // "XY24-25/7". CompanyId "76" or "59" drops the dash, giving "XY2425/7". A company in
            // the custom list gives "B/XY/7", and any other gives "B24-25/7".
            if (strheadertype.ToLower() == "bill")
            {
                if (dt.Rows.Count > 0)
                {
                    if (Convert.ToString(dt.Rows[0]["IsGstEnabled"]) == "1")
                    {
                        if (Convert.ToString(dt.Rows[0]["CompanyId"]) == "400")
                            strNewNumber = Convert.ToString(dt.Rows[0]["tent_Prefix"]) + fromdate_year + "/" + id;
                        else if (Convert.ToString(dt.Rows[0]["CompanyId"]) == "76" || Convert.ToString(dt.Rows[0]["CompanyId"]) == "59")
                            strNewNumber = Convert.ToString(dt.Rows[0]["tent_Prefix"]) + (fromdate_year.Replace("-", "")) + "/" + id;
                        else if (custom_companyid.Contains("," + Convert.ToString(dt.Rows[0]["CompanyId"]) + ","))
                            strNewNumber = "B" + "/" + Convert.ToString(dt.Rows[0]["tent_Prefix"]) + "/" + id;
                        else
                            strNewNumber = "B" + fromdate_year + "/" + id;
                    }
                }
            }
            // Receipt groups follow the same rule with an "R" prefix, either "R/" + tent_Prefix +
            // "/" + id for listed companies or "R" + label + "/" + id.
            if (strheadertype.ToLower() == "receiptgroup")
            {
                if (dt.Rows.Count > 0)
                {
                    if (Convert.ToString(dt.Rows[0]["IsGstEnabled"]) == "1")
                    {
                        if (Convert.ToString(dt.Rows[0]["IsGstEnabled"]) == "1")
                        {
                            if (custom_companyid.Contains("," + Convert.ToString(dt.Rows[0]["CompanyId"]) + ","))
                                strNewNumber = "R" + "/" + Convert.ToString(dt.Rows[0]["tent_Prefix"]) + "/" + id;
                            else
                                strNewNumber = "R" + fromdate_year + "/" + id;
                        }
                    }
                }
            }
            // Receipts use a "P" prefix in the same two shapes. When the lookup table has no rows,
            // the plain number built above is kept.
            if (strheadertype.ToLower() == "receipt")
            {
                if (dt.Rows.Count > 0)
                {
                    if (Convert.ToString(dt.Rows[0]["IsGstEnabled"]) == "1")
                    {
                        if (custom_companyid.Contains("," + Convert.ToString(dt.Rows[0]["CompanyId"]) + ","))
                                strNewNumber = "P" + "/" + Convert.ToString(dt.Rows[0]["tent_Prefix"]) + "/" + id;
                            else
                                strNewNumber = "P" + fromdate_year + "/" + id;
                    }
                }
            }
        }

        public string HeaderInfoType
        {
            set { this.strheadertype = value; }
        }

        public string NewNumber
        {
            get { return this.strNewNumber; }
        }
        public string NewNumberWithMonth
        {
            get { return this.strNewNumberWithMonth; }
        }

        public int counter
        {
            get { return this.iNextGeneratedNumber; }
            set { this.iNextGeneratedNumber = value; }
        }

        int IClsBillPayment_Format.iNextGeneratedNumber
        {
            get { return this.counter; }
            set { this.counter = value; }
        }

        public string Month
        {
            get { return this.strMonth; }
            set { this.strMonth = value; }
        }
        public string TenantPrefix
        {
            get { return this.strTenantPrefix; }
            set { this.strTenantPrefix = value; }
        }

        public string TypePrefix
        {
            get { return this.strTypePrefix; }
            set { this.strTypePrefix = value; }
        }
        public string Year
        {
            get { return this.strYear; }
            set { this.strYear = value; }
        }

        public int NormalFormatstartnumber
        {
            get { return this.iNormalFormatstartnumber; }
            set { this.iNormalFormatstartnumber = value; }
        }

        public DataTable SettingsForNumberingSystem
        {
            get { return this.dtNumberingSystemSetting; }
            set { this.dtNumberingSystemSetting = value; }
        }

        DataTable IClsBillPayment_Format.SettingoforNumberingFormat
        {
            get { return this.SettingsForNumberingSystem; }
            set { this.SettingsForNumberingSystem = value; }
        }

        public string PurchaseDate
        {
            get { return this.strPurchaseDate; }
            set { this.strPurchaseDate = value; }
        }
    }

    public class EBS_Payment
    {
    }
}
