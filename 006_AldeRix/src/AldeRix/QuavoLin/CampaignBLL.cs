/*
 * Campaign business logic that wraps CampaignDAL calls with MySQL parameters and decides whether
 * members qualify for campaigns. The batch report path reads queued report requests and loads
 * candidate members for each request. It checks each member through
 * FunValidateEligibleCampaignForReport and FunValidateCampaignCriteria, then hands the qualifying
 * rows to the DAL in one save call. FunValidateCampaign and the two FunGetElligibleCampaigns
 * methods run the same criteria for a single member, storing the number of failed criteria in an
 * IsValid column, where 0 means eligible. The other methods shape parameters for searches, inserts
 * and lookups, and every catch block rethrows.
 */
using AldeRix.QuavoLin.Helper;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Timers;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Cryptography;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Every member is static, so the class keeps no state between calls. Anything shared lives in
    /// the DataSets, DataTables, connections and transactions that callers pass in.
    /// </summary>
    public class CampaignBLL
    {
        #region ====================== CAMPAIGN REQUEST ============================
        #region ============== CAMPAIGN ELIGIBILITY REPORT ========================
        #region "-- Report Section --"
        /// <summary>
        /// Runs the batch eligibility report for one center. It reads the request rows with mode 0
        /// and no parameter string, and each row must expose ReqDate, RequestID, CenterID and
        /// CampaignID. Every request appends its qualifying members to one shared table, and that
        /// table is saved once after the reader is exhausted. A failure in any request rethrows
        /// before the save, so nothing from the batch is stored. When the reader has no rows,
        /// nothing is saved at all.
        /// </summary>
        public static void FunProcessEligibleCampaignForMemberRequest(int IntPriCenterID)
        {
            try
            {
                using (MySqlDataReader ObjPriReader = CampaignDAL.FunGetReportRequests(0, IntPriCenterID, null,1))
                {
                    if (ObjPriReader.HasRows)
                    {
                        // These column names are the keys FunGetEligibleCampaignMember_Report
                        // writes into each new row. Renaming one here breaks that method's
                        // assignments with an ArgumentException. The columns are added by name
                        // only, so each one has type string and stored values are converted to
                        // text.
                        DataTable ObjPriDtCampaign = new DataTable();
                        ObjPriDtCampaign.Columns.Add("requestid");
                        ObjPriDtCampaign.Columns.Add("campaignid");
                        ObjPriDtCampaign.Columns.Add("centerid");
                        ObjPriDtCampaign.Columns.Add("memberid");
                        ObjPriDtCampaign.Columns.Add("firstname");
                        ObjPriDtCampaign.Columns.Add("lastname");
                        ObjPriDtCampaign.Columns.Add("gender");
                        ObjPriDtCampaign.Columns.Add("DateOfBirth");
                        ObjPriDtCampaign.Columns.Add("email");
                        ObjPriDtCampaign.Columns.Add("mobile");
                        ObjPriDtCampaign.Columns.Add("homeno");
                        ObjPriDtCampaign.Columns.Add("officeno");
                        ObjPriDtCampaign.Columns.Add("requestdate");
                        ObjPriDtCampaign.Columns.Add("clienttype");
                        ObjPriDtCampaign.Columns.Add("clientrep");
                        ObjPriDtCampaign.Columns.Add("createddate");

                        // One connection is opened for the whole batch and passed down into
                        // validation for every request. It is disposed before the save call below,
                        // so the save does not use it.
                        using (MySqlConnection ObjPriCon = DataProvider.GetConnection())
                        {

                            while (ObjPriReader.Read())
                            {
                                // CampaignID goes through Convert.ToString before Convert.ToInt32.
                                // A DBNull therefore becomes an empty string, which makes
                                // Convert.ToInt32 throw FormatException and abort the whole batch.
                                // The request date is passed on as the text the reader returns.
                                FunGetEligibleCampaignMember_Report(Convert.ToString(ObjPriReader["ReqDate"]), Convert.ToInt32(ObjPriReader["RequestID"]), Convert.ToInt32(ObjPriReader["CenterID"]), Convert.ToInt32(Convert.ToString(ObjPriReader["CampaignID"])), ref ObjPriDtCampaign, ObjPriCon);
                            }
                        }
                        // This runs whenever the reader had rows, even if no member passed. In
                        // that case it receives a table with the schema above and zero rows.
                        FunProcessEligibleCampaignMember_Report(ObjPriDtCampaign);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Collects the qualifying members for a single report request. The tenant parameter
        /// receives the request's CenterID. It loads one DataSet of candidate members plus their
        /// campaign data, validates each row of table 0, and appends a report row only when the
        /// validation result reports zero failed criteria. The DataTable is passed by ref, but the
        /// method only adds rows to it and never replaces it.
        /// </summary>
        private static void FunGetEligibleCampaignMember_Report(string RequestDate, int RequestID, int IntPriTenantID, int IntPriCampaignID, ref DataTable ObjPriDt, MySqlConnection ObjPriCon)
        {
            try
            {
                DataTable ObjPriDtValidateStatus = new DataTable();
                // The DataSet must keep the table order that FunValidateEligibleCampaignForReport
                // relies on. Table 0 holds the members, tables 1 to 6 hold per-member data keyed
                // by member ID, and table 7 holds the campaign row.
                using (DataSet ObjPriDs = CampaignDAL.FunGetEligibleCampaignMembers(IntPriTenantID, IntPriCampaignID))
                {
                    if (ObjPriDs.Tables.Count > 0)
                    {
                        using (DataTable ObjPriDtMember = ObjPriDs.Tables[0])
                        {
                            if (ObjPriDs.Tables[0].Rows.Count > 0)
                            {
                                //Start validating each member to confirm whether the campaign is eligibe to him or not.
                                foreach (DataRow DrMember in ObjPriDtMember.Rows)
                                {
                                    // The same DataSet is passed for every member, and user ID 0
                                    // disables the CanBeSoldBy filter. The campaign ID comes from
                                    // the member row rather than from the request.
                                    ObjPriDtValidateStatus = CampaignBLL.FunValidateEligibleCampaignForReport(ObjPriDs, 0, Convert.ToInt32(DrMember["meco_commonid"]), IntPriTenantID, Convert.ToInt32(DrMember["CampaignID"]), DrMember, ObjPriCon);
                                    if (ObjPriDtValidateStatus.Rows.Count > 0)
                                    {
                                        // IsValid holds the count of failed criteria, so 0 means
                                        // the member passed every check. Rows[0] is the first row
                                        // after the result table is sorted ascending by IsValid.
                                        // For example, a member whose age falls outside the
                                        // campaign range gets IsValid 1 and is not added.
                                        if (Convert.ToInt32(ObjPriDtValidateStatus.Rows[0]["IsValid"]) == 0)
                                        {
                                            DataRow DrNewRow = ObjPriDt.NewRow();
                                            DrNewRow["requestid"] = RequestID;
                                            DrNewRow["campaignid"] = Convert.ToInt32(DrMember["CampaignID"]);
                                            DrNewRow["centerid"] = IntPriTenantID;
                                            DrNewRow["memberid"] = Convert.ToInt32(DrMember["meco_commonid"]);
                                            DrNewRow["firstname"] = Convert.ToString(DrMember["FirstName"]);
                                            DrNewRow["lastname"] = Convert.ToString(DrMember["LastName"]);
                                            DrNewRow["gender"] = Convert.ToString(DrMember["Gender"]);
                                            DrNewRow["DateOfBirth"] = Convert.ToString(DrMember["meco_DateOfBirth"]);
                                            DrNewRow["email"] = Convert.ToString(DrMember["meco_Emailaddress"]);
                                            DrNewRow["mobile"] = Convert.ToString(DrMember["meco_MobileNo"]);
                                            DrNewRow["homeno"] = Convert.ToString(DrMember["meco_HomeNo"]);
                                            DrNewRow["officeno"]  = Convert.ToString(DrMember["meco_OfficeTelno"]);
                                            DrNewRow["requestdate"]  = RequestDate;
                                            DrNewRow["clienttype"] = Convert.ToString(DrMember["meco_type"]);
                                            DrNewRow["clientrep"]  = Convert.ToString(DrMember["meco_HostuserID"]);
                                            // The local server time is stored. Because the column
                                            // is string-typed, the value is converted to text with
                                            // the current culture.
                                            DrNewRow["createddate"] = System.DateTime.Now;
                                            ObjPriDt.Rows.Add(DrNewRow);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Validates one member row against the campaign held in table 7 of the supplied DataSet.
        /// Tables 1 to 6 are filtered to this member through DataViews, and counts for bills,
        /// referrals, revenue and sessions are read from tables 3 to 6. The first campaign row is
        /// then checked, its failure count is stored in IsValid, and a sorted copy of table 7 is
        /// returned. When the DataSet has no tables or table 0 has no rows, an empty DataTable with
        /// no columns is returned.
        /// </summary>
        public static DataTable FunValidateEligibleCampaignForReport(DataSet ObjPriCampDs, int IntPriUserID, int IntPriMemberID, int IntPriTenantID, int? IntPriCampaignID, DataRow DrMember, MySqlConnection ObjPriCon)
        {
            DataTable ObjPriDt = new DataTable();
            MySqlParameter[] ObjPriSqlParams = new MySqlParameter[2];
            DataView ObjPriMemberFilter = new DataView();
            DataView ObjPriMemberMemberShipFilter = new DataView();
            DataTable ObjPriErrDt = new DataTable();
            ArrayList ObjPriErrors = new ArrayList();
            int IntPriNoOfBills = 0;
            int IntPriNoOfRefferedBy = 0;
            int IntPriTotalRevenue=0;
            int IntPriSessionCount = 0;
            DataView ObjPriFilter = new DataView();
            DataTable ObjPriCampDt = new DataTable();
            try
            {
                if (ObjPriCampDs.Tables.Count > 0)
                {
                    if (ObjPriCampDs.Tables[0].Rows.Count > 0)
                    {
                        // Table 7 must already contain an IsValid column, because the error count
                        // is written into it further down. Without that column the assignment
                        // throws.
                        ObjPriCampDt = ObjPriCampDs.Tables[7];
                        //MEMBER  FILTER
                        ObjPriMemberFilter = new DataView(ObjPriCampDs.Tables[1]);
                        ObjPriMemberMemberShipFilter = new DataView(ObjPriCampDs.Tables[2]);
                        // Each table uses a different key column for the member: table 1 uses
                        // QR_MBR_ID, table 2 uses MemberID, and tables 3 to 6 use meco_commonid.
                        // The value is concatenated into the filter as a bare number.
                        ObjPriMemberFilter.RowFilter = "QR_MBR_ID=" + DrMember["meco_commonid"];
                        ObjPriMemberMemberShipFilter.RowFilter = "MemberID=" + DrMember["meco_commonid"];

                        //Get no. of bills
                        if (ObjPriCampDs.Tables[3].Rows.Count > 0)
                        {
                            ObjPriFilter = new DataView(ObjPriCampDs.Tables[3]);
                            ObjPriFilter.RowFilter = "meco_commonid=" + Convert.ToString(DrMember["meco_commonid"]);
                            if (ObjPriFilter.Count > 0)
                            {
                                IntPriNoOfBills = Convert.ToInt32(ObjPriFilter[0]["NoOfBills"]);
                            }
                        }

                        // Get reffered by count
                        if (ObjPriCampDs.Tables[4].Rows.Count > 0)
                        {
                            ObjPriFilter = new DataView(ObjPriCampDs.Tables[4]);
                            ObjPriFilter.RowFilter = "meco_commonid=" + Convert.ToString(DrMember["meco_commonid"]);
                            if (ObjPriFilter.Count > 0)
                            {
                                IntPriNoOfRefferedBy = Convert.ToInt32(ObjPriFilter[0]["NoOfRefferedBY"]);
                            }
                        }

                        //Get Revenue count
                        if (ObjPriCampDs.Tables[5].Rows.Count > 0)
                        {
                            ObjPriFilter = new DataView(ObjPriCampDs.Tables[5]);
                            ObjPriFilter.RowFilter = "meco_commonid=" + Convert.ToString(DrMember["meco_commonid"]);
                            if (ObjPriFilter.Count > 0)
                            {
                                // If TotalRevenue holds a fraction, Convert.ToInt32 rounds it to
                                // the nearest integer, with halves going to the even neighbour.
                                // For example, 1500.5 becomes 1500 and 1501.5 becomes 1502.
                                IntPriTotalRevenue = Convert.ToInt32(ObjPriFilter[0]["TotalRevenue"]);
                            }
                        }
                        // Get NoofSessions count
                        if (ObjPriCampDs.Tables[6].Rows.Count > 0)
                        {
                            ObjPriFilter = new DataView(ObjPriCampDs.Tables[6]);
                            ObjPriFilter.RowFilter = "meco_commonid=" + Convert.ToString(DrMember["meco_commonid"]);
                            if (ObjPriFilter.Count > 0)
                            {
                                IntPriSessionCount = Convert.ToInt32(ObjPriFilter[0]["NoofSessions"]);
                            }
                        }

                        // FunAddErrorRowCampaign writes into exactly these two columns, so the
                        // table needs them before any criterion can fail.
                        ObjPriErrDt.Columns.Add("ColumnName");
                        ObjPriErrDt.Columns.Add("Error");

                        //check for each criteria
                        DataRow DrCurrentCampDSRow = ObjPriCampDt.Rows[0];
                        // Exit-on-first-error is true here, so the check usually stops at the
                        // first failure. The filtered table 1 is passed as the document table,
                        // searched for SurveyID, and the filtered table 2 is passed as the
                        // membership table, searched for ProductType and ValidDays.
                        ObjPriErrors = FunValidateCampaignCriteria(DrCurrentCampDSRow, DrMember, ObjPriMemberFilter.ToTable(), ObjPriMemberMemberShipFilter.ToTable(), IntPriNoOfBills, IntPriNoOfRefferedBy, true, ref ObjPriErrDt, IntPriTotalRevenue, IntPriSessionCount);
                        // This writes into the shared DataSet's row itself. Every later member
                        // overwrites the value left by the previous one, so the result must be
                        // copied out before the next call, which ToTable below does.
                        DrCurrentCampDSRow["IsValid"] = ObjPriErrors.Count;

                        // Sorting ascending on IsValid places rows with zero failures first, which
                        // is why callers read Rows[0].
                        using (DataView ObjPriDvFilter = new DataView(ObjPriCampDt))
                        {
                            ObjPriDvFilter.Sort = "IsValid";
                            if (IntPriUserID > 0)
                            {
                                // The seller list is wrapped in commas so that only whole IDs
                                // match. For example, CanBeSoldBy "3,12" becomes ",3,12,": user 12
                                // matches "%,12,%", but user 2 does not, because ",2," never
                                // appears. An empty list or an entry of -1 lets any user through.
                                ObjPriDvFilter.RowFilter = "CanBeSoldBy = '' OR (',' + CanBeSoldBy + ',') LIKE '%," + IntPriUserID + ",%' OR  (',' + CanBeSoldBy + ',') LIKE '%,-1,%'";
                            }
                            // ToTable returns a separate copy. Later changes to the shared
                            // DataSet's row therefore do not alter the table already returned.
                            ObjPriDt = ObjPriDvFilter.ToTable();
                        }
                    }
                }
                return ObjPriDt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Setting these locals to null has no effect on the caller's objects. In
                // particular, ObjPriCampDs is only the method's own copy of the reference.
                ObjPriMemberMemberShipFilter = null;
                ObjPriCampDs = null;
                ObjPriSqlParams = null;
                ObjPriMemberFilter = null;
                ObjPriErrors = null;
                ObjPriErrDt = null;
            }

        }
        #endregion
        #region "-- Process Eligible Campaigns and Save As Report Section --"
        /// <summary>
        /// Appends one failure to an error table that must already have ColumnName and Error
        /// columns. The message comes before the column key in the argument list, the reverse of
        /// the table's column order.
        /// </summary>
        private static void FunAddErrorRowCampaign(ref DataTable ObjPriErrorDt, string StrPriError, string StrPriColumnName)
        {
            try
            {
                DataRow DrRow = ObjPriErrorDt.NewRow();
                DrRow["ColumnName"] = StrPriColumnName;
                DrRow["Error"] = StrPriError;
                ObjPriErrorDt.Rows.Add(DrRow);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Hands the collected report rows to the DAL in a single call, including when the table
        /// has no rows.
        /// </summary>
        public static void FunProcessEligibleCampaignMember_Report(DataTable ObjPriDt)
        {
            try
            {
                CampaignDAL.FunProcessEligibleCampaignMember_Report(ObjPriDt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Forwards the request ID unchanged. All the cancel behaviour lives in the DAL.
        /// </summary>
        public static void FunCancelReportRequest(int IntPriRequestID)
        {
            try
            {
                CampaignDAL.FunCancelReportRequest(IntPriRequestID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region "-- Folder Management --"
        public static int FunSaveEligibleCampaignForMemberRequestInsert(DateTime RequestDate, int RequestedBy, int CenterID, string StrPriParams, int RequestType)
        {

            MySqlTransaction ObjPriTran = null;
            MySqlParameter[] ObjPriSqlParams;
            int IntPriReturn = 0;
            try
            {
                ObjPriSqlParams = new MySqlParameter[6];
                ObjPriSqlParams[0] = new MySqlParameter("@RequestDate", MySqlDbType.DateTime);
                ObjPriSqlParams[1] = new MySqlParameter("@RequestedBy", SqlDbType.Int);
                ObjPriSqlParams[2] = new MySqlParameter("@CenterID", SqlDbType.Int);
                ObjPriSqlParams[3] = new MySqlParameter("@Parameters", MySqlDbType.Text);
                ObjPriSqlParams[4] = new MySqlParameter("@UniqueParameterID", MySqlDbType.VarChar, 50);
                ObjPriSqlParams[5] = new MySqlParameter("@RequestType", SqlDbType.Int);

                // Every occurrence of the placeholder is replaced, and a string without one is
                // stored unchanged. For example, center 5 and user 9 turn "@predefprm" into
                // requestdate, centerid 5, requestedby 9 and status 0 elements. The date uses the
                // dd-MMM-yyyy pattern with the current culture's month abbreviation. A null
                // parameter string throws NullReferenceException before any database work starts.
                StrPriParams = StrPriParams.Replace("@predefprm", "<requestdate>" + DateTime.Now.ToString("dd-MMM-yyyy") + "</requestdate><centerid>" + CenterID + "</centerid><requestedby>" + RequestedBy + "</requestedby><status>0</status>");
                ObjPriSqlParams[0].Value = RequestDate;
                ObjPriSqlParams[1].Value = RequestedBy;
                ObjPriSqlParams[2].Value = CenterID;
                ObjPriSqlParams[3].Value = StrPriParams;
                // The digest is taken after the expansion, so it covers today's date, the center
                // and the user. Identical requests from the same user on the same day produce the
                // same value. A 32-byte SHA-256 digest is 44 Base64 characters, which fits the
                // 50-character column.
                ObjPriSqlParams[4].Value = Encrypt(StrPriParams);
                ObjPriSqlParams[5].Value = RequestType;

                ObjPriTran = DataProvider.GetTransaction();
                IntPriReturn = CampaignDAL.FunSaveEligibleCampaignForMemberRequestInsert(ObjPriSqlParams, ObjPriTran);
                // The commit runs only when the transaction still reports a connection. If the DAL
                // call throws, the catch rethrows before this point and the finally disposes the
                // transaction without committing it.
                if (ObjPriTran != null)
                {
                    if (ObjPriTran.Connection != null)
                    {
                        ObjPriTran.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ObjPriSqlParams = null;
                if (ObjPriTran != null)
                {
                    ObjPriTran.Dispose();
                }
            }
            return (IntPriReturn);
        }
        /// <summary>
        /// Calls the DAL's report-request query with mode 1 and the caller's parameter string,
        /// whereas the batch report uses mode 0 and null. Any effect comes from that DAL call, and
        /// nothing is returned to the caller.
        /// </summary>
        public static void FunGetEligibleCampaignForMemberRequest(int IntPriCenterID, string StrPriParameters)
        {
            MySqlDataReader ObjPriReader;
            try
            {
                // The reader that is returned is not read here; closing it releases its connection.
                ObjPriReader = CampaignDAL.FunGetReportRequests(1, IntPriCenterID, StrPriParameters,1);
                ObjPriReader.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The status is forwarded in the same first slot where the batch path passes 0 and the
        /// request path passes 1. The last argument is fixed at 1, as in those calls.
        /// </summary>
        public static DataTable FunGetCampaignRequests(int IntPriStatus, int IntPriCenterID, int IntPriCampaignID, string StrPriParameters)
        {
            DataTable ObjPriDt = new DataTable();
            try
            {
                ObjPriDt = CampaignDAL.FunGetReportRequests_Datatable(IntPriStatus, IntPriCenterID, StrPriParameters,1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ObjPriDt;
        }
        /// <summary>
        /// Paging values are forwarded as given, including a null maximum row count.
        /// </summary>
        public static DataTable FunGetGeneratedEligibleMembeForCampaign(int IntPriRequestID, int IntPriStartIndex, int? IntPriMaxRows)
        {
            DataTable ObjPriDt = new DataTable();
            try
            {
                ObjPriDt = CampaignDAL.FunGetGeneratedEligibleMembeForCampaign(IntPriRequestID, IntPriStartIndex, IntPriMaxRows);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ObjPriDt;
        }
        #endregion

        #endregion
        #endregion
        #region ====================== CAMPAIGN =============================
        #region ================= CAMPAIGN-NEW ================
        public static DataTable getCampaignSearch_New(string TenantID, string Type, string Name, string CampaignID, string SelectedProducts, string StrPriSelectedPackages, string StrPriSelectedContract, string Status, string StrPriMode)
        {
            DataTable dt = null;
            try
            {
                MySqlParameter[] param = new MySqlParameter[9];
                param[0] = new MySqlParameter("@TenantID", string.IsNullOrEmpty(TenantID) ? (object)DBNull.Value : TenantID);
                param[1] = new MySqlParameter("@Type", string.IsNullOrEmpty(Type) ? (object)DBNull.Value : Type);
                param[2] = new MySqlParameter("@Name", string.IsNullOrEmpty(Name) ? (object)DBNull.Value : Name);
                param[3] = new MySqlParameter("@CampaignID", string.IsNullOrEmpty(CampaignID) ? (object)DBNull.Value : CampaignID);
                param[4] = new MySqlParameter("@SelectedProducts", string.IsNullOrEmpty(SelectedProducts) ? (object)DBNull.Value : SelectedProducts);
                param[5] = new MySqlParameter("@SelectedPackage", string.IsNullOrEmpty(StrPriSelectedPackages) ? (object)DBNull.Value : StrPriSelectedPackages);
                param[6] = new MySqlParameter("@SelectedContract", string.IsNullOrEmpty(StrPriSelectedContract) ? (object)DBNull.Value : StrPriSelectedContract);
                param[7] = new MySqlParameter("@Status", string.IsNullOrEmpty(Status) ? (object)DBNull.Value : Status);
                param[8] = new MySqlParameter("@Mode", StrPriMode);
                dt = CampaignDAL.getCampaignSearch_New(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// The caller builds the whole parameter array. This method only forwards it to the DAL.
        /// </summary>
        public static DataTable GetAll_Product_New(MySqlParameter[] param)
        {
            return (CampaignDAL.Getall_Product_New(param));
        }
        public static DataTable GetAll_Campaign_New(MySqlParameter[] param)
        {
            return (CampaignDAL.Getall_Campaign_New(param));
        }
        /// <summary>
        /// The IDs are converted before the try block. A non-numeric string throws FormatException
        /// straight to the caller, and a null string converts to 0.
        /// </summary>
        public static DataTable GetUserBLL(string CompanyID, string tenantID)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@CompanyID", Convert.ToInt32(CompanyID));
            param[1] = new MySqlParameter("@TenantID", Convert.ToInt32(tenantID));

            try
            {
                dt = CampaignDAL.GetUserDAL(param);

            }
            catch (Exception ex)
            {
                throw ex;

            }
            return dt;
        }
        /// <summary>
        /// Column names of the one-row table become parameter names through GetParameter. The
        /// caller owns the transaction and must commit or roll it back.
        /// </summary>
        public static int Update_Campaign_New(DataTable dt, MySqlTransaction tran)
        {
            try
            {
                MySqlParameter[] param = GetParameter(dt);
                int i = CampaignDAL.Update_Campaign_New(tran, param);
                return (i);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// When no transaction is given, null is passed on to the DAL.
        /// </summary>
        public static int Insert_Campaign_New(DataTable dt, MySqlTransaction tran = null)
        {
            int i = 0;
            try
            {
                MySqlParameter[] param = GetParameter(dt);
                i = CampaignDAL.Insert_Campaign_New(tran, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return i;
        }
        public static MySqlParameter[] GetParameter(DataTable dt)
        {
            MySqlParameter[] para = new MySqlParameter[dt.Columns.Count];
            for (int i = 0; i <= dt.Columns.Count - 1; i++)
            {
                para[i] = new MySqlParameter("@" + dt.Columns[i].ColumnName, dt.Rows[0][i]);
            }
            return para;
        }

        /// <summary>
        /// Returns the first cell of the first row as text, or "" when the lookup finds nothing.
        /// The tenant string must be numeric for Convert.ToInt32.
        /// </summary>
        public static string getreferredby(string TenantId, string refferrdby)
        {
            string refferedby = "";
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@tenantId", Convert.ToInt32(TenantId));
            param[1] = new MySqlParameter("@text", refferrdby);
            DataTable dt = CampaignDAL.getrefferdbyDAL(param);
            if (dt.Rows.Count > 0)
            {
                refferedby = Convert.ToString(dt.Rows[0][0]);
            }
            return refferedby;
        }

        public static string GetOrganasationBLL(string TenantId, string keyword)
        {
            string hst = "";
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@tenantId", Convert.ToInt32(TenantId));
            param[1] = new MySqlParameter("@text", keyword);
            DataTable dt = CampaignDAL.GetOrganasationDAL(param);
            if (dt.Rows.Count > 0)
            {
                hst = Convert.ToString(dt.Rows[0][0]).TrimStart('@');
            }
            return hst;
        }

        /// <summary>
        /// An empty or null campaign ID or user ID is sent as SQL NULL, while the tenant is always
        /// sent.
        /// </summary>
        public static DataSet GetCampaignBLL(int tenantID, string CampaignID, string UserID)
        {
            DataSet ds = new DataSet();
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@TenantID", tenantID);
            param[1] = new MySqlParameter("@CampaignID", string.IsNullOrEmpty(CampaignID) ? (object)DBNull.Value : CampaignID);
            param[2] = new MySqlParameter("@UserID", string.IsNullOrEmpty(UserID) ? (object)DBNull.Value : UserID);

            try
            {
                ds = CampaignDAL.getcampaignDAL(param);

            }
            catch (Exception ex)
            {
                throw ex;

            }
            return ds;
        }

        public static DataSet MemberDetailAutoBLL(string tenantID, string KeyWord, string userid, int PageIndex)
        {
            string columnname = "";
            string columnvalue = "";
            if (!string.IsNullOrEmpty(KeyWord))
            {
                // A keyword is treated as a contact number when it is an optional '+', digits, an
                // optional decimal point and at least one digit. For example, "+9198" and "98.5"
                // match. "12-34" and " 123" (with a leading space) go to the Name search.
                if (Regex.IsMatch(KeyWord, "^[+]?[0-9]*\\.?[0-9]+$"))
                {
                    columnname = "ContactNo";
                    columnvalue = KeyWord;
                }
                else
                {
                    columnname = "Name";
                    columnvalue = KeyWord;
                }
            }
            DataSet ds = new DataSet();
            MySqlParameter[] param = new MySqlParameter[8];
            param[0] = new MySqlParameter("@TenantId", tenantID);
            param[1] = new MySqlParameter("@userid", userid);
            param[2] = new MySqlParameter("@columnname", columnname);
            param[3] = new MySqlParameter("@columnvalue", columnvalue);
            param[4] = new MySqlParameter("@sortcolumn", "memberid");
            param[5] = new MySqlParameter("@sortorder", "asc");
            param[6] = new MySqlParameter("@startRowIndex", PageIndex);
            param[7] = new MySqlParameter("@maximumRows", 50);
            try
            {
                ds = CampaignDAL.MemberDetailAutoDAL(param);

            }
            catch (Exception ex)
            {
                throw ex;

            }
            return ds;
        }

        public static DataSet BindAdditionalpaymentgroupBLL(string tenantID)
        {
            DataSet ds = new DataSet();
            MySqlParameter[] param = new MySqlParameter[1];
            param[0] = new MySqlParameter("@TenantId", tenantID);
            try
            {
                ds = CampaignDAL.BindAdditionalpaymentgroupDAL(param);

            }
            catch (Exception ex)
            {
                throw ex;

            }
            return ds;
        }


        /// <summary>
        /// Unlike the search method, these values are forwarded unchanged, with no conversion of
        /// null or empty strings to DBNull.
        /// </summary>
        public static DataSet BindAdditionalpaymentBLL(string TenantID, string Name, string AdditionalPaymenttype, string selectedadditionalayment, string GroupID)
        {
            DataSet ds = new DataSet();
            MySqlParameter[] param = new MySqlParameter[5];
            param[0] = new MySqlParameter("@TenantID", TenantID);
            param[1] = new MySqlParameter("@Name", Name);
            param[2] = new MySqlParameter("@AdditionalPaymenttype", AdditionalPaymenttype);
            param[3] = new MySqlParameter("@selectAdditionalPayments", selectedadditionalayment);
            param[4] = new MySqlParameter("@Groupid", GroupID);
            try
            {
                ds = CampaignDAL.BindAdditionalpaymentDAL(param);

            }
            catch (Exception ex)
            {
                throw ex;

            }
            return ds;
        }

        public static DataSet GetCampaignAttributesBLL(int Campaignid, int tenantid,int GroupMembershipID)
        {
            DataSet dt = new DataSet();
            try
            {
                MySqlParameter[] param = new MySqlParameter[3];
                param[0] = new MySqlParameter("@IntPriCampaignID", Campaignid);
                param[1] = new MySqlParameter("@TenantID", tenantid);
                param[2] = new MySqlParameter("@GroupMembershipID", GroupMembershipID);
                dt = CampaignDAL.GetCampaignAttributesDAL(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        #endregion ================= CAMPAIGN-NEW ================
        /// <summary>
        /// Checks one campaign row against one member row in a fixed order. Most failures add a row
        /// to the error table and an entry to the returned list, whose Count callers store as
        /// IsValid. With BlnPriExitOnFirstError set, most checks return right after their first
        /// failure. The required-document and client-type checks do not consult the flag, so the
        /// list can still reach two entries. Numeric campaign columns go through Convert.ToInt32,
        /// so a DBNull in one of them throws InvalidCastException.
        /// </summary>
        public static ArrayList FunValidateCampaignCriteria(DataRow ObjPriCamptRow, DataRow ObjPriMemberRow,DataTable ObjPriReqDocsDt,
            DataTable ObjPriMemberSessionDt, int IntPriNoOfBills, int IntPriRefferedByCount, bool BlnPriExitOnFirstError, ref DataTable ObjPriErrDt, int DecPriRevenueCount,
            int IntPriSession)
        {

            ArrayList ObjPriErrors = new ArrayList();
            try
            {
                // ItemArray is empty only when the member row's table has no columns. In that case
                // every check is skipped and the empty list means the member passed.
                if (ObjPriMemberRow.ItemArray.Length != 0)
                {
                    #region === check for gender ==========
                    // Gender is enforced only when the campaign value is M or F, compared
                    // case-insensitively. Any other campaign value skips the check.
                    if (Convert.ToString(ObjPriCamptRow["gender"]).ToUpper() == "M" || Convert.ToString(ObjPriCamptRow["gender"]).ToUpper() == "F")
                    {
                        if (Convert.ToString(ObjPriMemberRow["meco_gender"]).ToUpper() != Convert.ToString(ObjPriCamptRow["gender"]).ToUpper())
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "Gender is not proper.", "gender");
                            ObjPriErrors.Add("gender");
                            if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                        }
                    }
                    #endregion === check for gender ==========
                    #region === check for age ==========
                    // The age check runs only when both bounds are positive, and both bounds are
                    // inclusive. For example, with minage 18 and maxage 35, ages 18 and 35 pass
                    // and 17 fails. If minage is 18 and maxage is 0, the check is skipped
                    // entirely.
                    if (Convert.ToInt32(ObjPriCamptRow["minage"]) > 0 && Convert.ToInt32(ObjPriCamptRow["maxage"]) > 0)
                    {
                        if (Convert.ToInt32(ObjPriMemberRow["age"]) < Convert.ToInt32(ObjPriCamptRow["minage"]) || Convert.ToInt32(ObjPriMemberRow["age"]) > Convert.ToInt32(ObjPriCamptRow["maxage"]))
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "Member age(" + Convert.ToString(ObjPriMemberRow["age"]) + ") is not between " + Convert.ToString(ObjPriCamptRow["minage"]) + " and  " + Convert.ToString(ObjPriCamptRow["maxage"]) + ".", "age");
                            ObjPriErrors.Add("age");
                            if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                        }
                    }
                    #endregion === check for age ==========
                    #region === check for BILLING ==========
                    // When the types differ after trimming and lowercasing, an error is raised
                    // only for ENQUIRY, TRIAL or MEMBER campaigns. A mismatch against any other
                    // campaign type passes. When the types match and the type is MEMBER, the bill
                    // count is checked instead.
                    if(Convert.ToString(ObjPriCamptRow["CustomerType"]).Trim() != string.Empty)
                    {
                        if(Convert.ToString(ObjPriCamptRow["CustomerType"]).Trim().ToLower() != Convert.ToString(ObjPriMemberRow["meco_Type"]).Trim().ToLower())
                        {
                            if (Convert.ToString(ObjPriCamptRow["CustomerType"]).Trim().ToUpper() == "ENQUIRY")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer type should be Enquiry.", "customettype");
                                ObjPriErrors.Add("Customer type should be Enquiry.");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                            else if (Convert.ToString(ObjPriCamptRow["CustomerType"]).Trim().ToUpper() == "TRIAL")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer type should be Trial.", "customettype");
                                ObjPriErrors.Add("Customer type should be Trial.");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                            else if (Convert.ToString(ObjPriCamptRow["CustomerType"]).Trim().ToUpper() == "MEMBER")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer type should be a member need to purchase membership.", "customettype");
                                ObjPriErrors.Add("Customer type should be member a need to purchase membership.");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                        }
                        else
                        {
                            if (Convert.ToString(ObjPriCamptRow["CustomerType"]).Trim().ToUpper() == "MEMBER")
                            {
                                // NoOfBills 0 disables the bill check. Otherwise, a member with 2
                                // bills fails a campaign that requires 3. This failure is added
                                // only to the returned list, not to the error table.
                                if (Convert.ToInt32(ObjPriCamptRow["NoOfBills"]) != 0)
                                {
                                    if (IntPriNoOfBills < Convert.ToInt32(ObjPriCamptRow["NoOfBills"]))
                                    {
                                        ObjPriErrors.Add("Min No. of bills criteria doesn't meet.");
                                        if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                                    }
                                }
                            }

                        }
                    }
                    #endregion === check for BILLING ==========
                    #region === check for product and Session 30082016  ==========
                    // The tenure check needs both tenure bounds above 0 and a ProductType whose
                    // text is not "0". A member with no rows in the membership table fails
                    // outright. Otherwise, only rows whose ProductType equals the campaign's are
                    // compared.
                    if(Convert.ToInt32(ObjPriCamptRow["MinMemberSince"]) > 0 && Convert.ToInt32(ObjPriCamptRow["MaxMemberSince"]) > 0 && Convert.ToString(ObjPriCamptRow["ProductType"]) != "0")
                    {
                        if(ObjPriMemberSessionDt.Rows.Count>0)
                        {
                            string campprodget="";
                            string campprod = "";
                            foreach (DataRow mbr in ObjPriMemberSessionDt.Rows)
                            {
                                if(Convert.ToInt32(ObjPriCamptRow["ProductType"]) > 0)
                                {
                                    campprod = "campget";
                                    if (Convert.ToInt32(ObjPriCamptRow["ProductType"]) == Convert.ToInt32(mbr["ProductType"]))
                                    {
                                        campprodget = "get";
                                        #region === check for Membership/Tenure ==========
                                        if (Convert.ToInt32(ObjPriCamptRow["MinMemberSince"]) > 0 && Convert.ToInt32(ObjPriCamptRow["MaxMemberSince"]) > 0)
                                        {
                                            // The tenure bounds are inclusive. For example, with
                                            // MinMemberSince 30 and MaxMemberSince 365, a matching
                                            // row with ValidDays 400 fails. With the exit flag
                                            // off, every matching row that is out of range adds
                                            // its own error.
                                            if (Convert.ToInt32(mbr["ValidDays"]) < Convert.ToInt32(ObjPriCamptRow["MinMemberSince"]) ||
                                                Convert.ToInt32(mbr["ValidDays"]) > Convert.ToInt32(ObjPriCamptRow["MaxMemberSince"]))
                                            {
                                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Member tenure  " + Convert.ToString(mbr["ValidDays"]) + " is not between " + Convert.ToString(ObjPriCamptRow["MinMemberSince"]) + " and  " + Convert.ToString(ObjPriCamptRow["MaxMemberSince"]) + ".", "tenure");
                                                ObjPriErrors.Add("Member tenure " + Convert.ToString(mbr["ValidDays"]) + "  is not between " + Convert.ToString(ObjPriCamptRow["MinMemberSince"]) + " and  " + Convert.ToString(ObjPriCamptRow["MaxMemberSince"]) + ".");
                                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                                            }
                                        }
                                        #endregion === check for Membership/Tenure ==========
                                    }
                                }
                            }
                            // campprod is set once any row is looked at under a positive campaign
                            // ProductType, and campprodget is set only on a matching ProductType.
                            // Both conditions together mean the campaign wants a product the
                            // member does not hold. A negative campaign ProductType sets neither,
                            // so this check passes.
                            if(campprodget =="" && campprod == "campget")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, " Product type is not as per campaign tenure", "tenure");
                                ObjPriErrors.Add("Product type is not as per campaign tenure.");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                            
                        }
                        else
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "No membership found for selected customer.", "tenure");
                            ObjPriErrors.Add("No membership found for selected customer.");
                            if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                        }
                    }
                    #region === check for campaign session ==========
                    // The session check runs when neither bound is 0, so negative bounds also
                    // enable it. For example, with MinSession 5 and MaxSession 20, a member with 3
                    // sessions fails and a member with 20 passes.
                    if (Convert.ToInt32(ObjPriCamptRow["MinSession"]) != 0 && Convert.ToInt32(ObjPriCamptRow["MaxSession"]) != 0)
                    {
                        if (IntPriSession < Convert.ToInt32(ObjPriCamptRow["MinSession"]) ||
                            IntPriSession > Convert.ToInt32(ObjPriCamptRow["MaxSession"]))
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "Member session " + IntPriSession + "  is not between " + Convert.ToString(ObjPriCamptRow["MinSession"]) + " and  " + Convert.ToString(ObjPriCamptRow["MaxSession"]) + ".", "session");
                            ObjPriErrors.Add("Member session " + IntPriSession + "  is not between " + Convert.ToString(ObjPriCamptRow["MinSession"]) + " and  " + Convert.ToString(ObjPriCamptRow["MaxSession"]) + ".");
                            if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                        }
                    }
                    #endregion === check for campaign session ==========
                    #endregion === check for product and Session 30082016  ==========
                    #region === check for revenue ==========
                    // Revenue is compared as an integer against inclusive bounds, and the check
                    // runs only when both bounds are non-zero. For example, bounds 1000 and 5000
                    // reject a revenue of 999.
                    if (Convert.ToInt32(ObjPriCamptRow["MinRevenue"])  != 0 && Convert.ToInt32(ObjPriCamptRow["MaxRevenue"]) != 0)
                    {
                        if (DecPriRevenueCount < Convert.ToInt32(ObjPriCamptRow["MinRevenue"]) ||
                                DecPriRevenueCount > Convert.ToInt32(ObjPriCamptRow["MaxRevenue"]))
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "Member Revenue  " + System.Convert.ToString(DecPriRevenueCount) + "  is not between " + Convert.ToInt32(ObjPriCamptRow["MinRevenue"]) + " and  " + Convert.ToInt32(ObjPriCamptRow["MaxRevenue"]) + ".", "revenue");
                            ObjPriErrors.Add("Member Revenue  " + System.Convert.ToString(DecPriRevenueCount) + "  is not between " + Convert.ToInt32(ObjPriCamptRow["MinRevenue"]) + " and  " + Convert.ToInt32(ObjPriCamptRow["MaxRevenue"]) + ".");
                            if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                        }
                    }
                    #endregion === check for revenue ==========
                    #region === check for reference ==========
                    // ReferredBy is compared case-sensitively with the exact text "true" or
                    // "false", and any other text skips both branches. "true" requires a non-blank
                    // meco_ReferredBy on the member. "false" requires the member to have referred
                    // at least ReferredByCount others, but only when that count is positive and a
                    // source is set. For example, a count of 2 fails a member with 1 referral.
                    if (Convert.ToString(ObjPriCamptRow["ReferredBy"]) == "true" && Convert.ToString(ObjPriMemberRow["meco_ReferredBy"]).Trim() == string.Empty)
                    {
                        FunAddErrorRowCampaign(ref ObjPriErrDt, "Member must be refrenced by some other member.", "referredby");
                        ObjPriErrors.Add("Member must be refrenced by some other member.");
                        if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                    }
                    else if (Convert.ToString(ObjPriCamptRow["ReferredBy"]) == "false" && Convert.ToInt32(ObjPriCamptRow["ReferredByCount"]) > 0 && Convert.ToString(ObjPriCamptRow["ReferredBySource"]).Trim() != string.Empty)
                    {
                        if (IntPriRefferedByCount < Convert.ToInt32(ObjPriCamptRow["ReferredByCount"]))
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "Must refer at least " + Convert.ToString(ObjPriCamptRow["ReferredByCount"]) + ".", "referredbycount");
                            ObjPriErrors.Add("Member must refer at least " + Convert.ToString(ObjPriCamptRow["ReferredByCount"]) + ".");
                            if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                        }
                    }
                    #endregion === check for reference ==========
               

                    #region === check for occupation and enqury source and type ==========
                    #region ======================== Occupation =============================

                    // The campaign occupations are a comma list, compared trimmed and
                    // case-insensitively with the part of the member value before its first '~'.
                    // For example, "Doctor,Teacher" matches a member value of "teacher~12". A
                    // member with no occupation fails whenever the campaign lists one.
                    if (Convert.ToString(ObjPriCamptRow["Occupation"]).Trim() != string.Empty)
                    {
                        string prtmoc = "";
                        string[] occptar = Convert.ToString(ObjPriCamptRow["Occupation"]).Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (occptar.Length != 0)
                        {
                            foreach (string val in occptar)
                            {
                                string occno = Convert.ToString(ObjPriMemberRow["meco_Occuption"]).Trim();
                                string[] numoc = occno.Split(new string[] { "~" }, StringSplitOptions.None);
                                if (Convert.ToString(numoc[0]).Trim().ToLower() == Convert.ToString(val).Trim().ToLower())
                                {
                                    prtmoc = "yes";
                                    break;
                                }
                            }
                            if (prtmoc == "")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer is not in list of Occupation for campaign.", "occupation");
                                ObjPriErrors.Add("occupation");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                        }
                    }
                    #endregion ======================== Occupation =============================
                    #region ======================== Source =============================

                    // The source check matches the same way as occupation. A member source value
                    // that is exactly "0" fails as well, even when "0" appears in the campaign's
                    // list. With the exit flag off, a member value "0" that also misses the list
                    // adds two errors.
                    if (Convert.ToString(ObjPriCamptRow["Source"]).Trim() != string.Empty)
                    {
                        string prtmsrc = "";
                        string sour = "";
                        string[] srcr = Convert.ToString(ObjPriCamptRow["Source"]).Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (srcr.Length != 0)
                        {
                            foreach (string val in srcr)
                            {
                                sour = Convert.ToString(ObjPriMemberRow["meco_Source"]).Trim();
                                string[] numsr = sour.Split(new string[] { "~" }, StringSplitOptions.None);
                                if (Convert.ToString(numsr[0]).Trim().ToLower() == Convert.ToString(val).Trim().ToLower())
                                {
                                    prtmsrc = "yes";
                                    break;
                                }
                            }
                            if (prtmsrc == "")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer is not in list of enquiry source  for campaign.", "source");
                                ObjPriErrors.Add("Customer is not in list of enquiry source for campaign.");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                            if (sour == "0")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer is not in list of enquiry source  for campaign.", "source");
                                ObjPriErrors.Add("enquirysource");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                        }
                    }
                    #endregion ======================== Source =============================
                    #region ======================== EnquiryType =============================

                    // Enquiry types are compared exactly and case-sensitively. The campaign's list
                    // entries are not trimmed, so a campaign value "1, 2" yields " 2", which a
                    // member value "2" does not equal. As with source, a member value of exactly
                    // "0" adds a further failure.
                    if (Convert.ToString(ObjPriCamptRow["EnquiryType"]).Trim() != string.Empty)
                    {
                        string entype = "";
                        string etyp = "";
                        string[] entypr = Convert.ToString(ObjPriCamptRow["EnquiryType"]).Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (entypr.Length != 0)
                        {
                            foreach (string val in entypr)
                            {
                                etyp = Convert.ToString(ObjPriMemberRow["meco_EnquiryType"]).Trim();
                                if (etyp == val)
                                {
                                    entype = "yes";
                                    break;
                                }
                            }
                            if (entype == "")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer is not in list of enquiry type for campaign.", "enquerytype");
                                ObjPriErrors.Add("Customer is not in list of enquiry type for campaign.");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                            if (etyp == "0")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Customer is not in list of enquiry type for campaign.", "enquerytype");
                                ObjPriErrors.Add("enquirytype");
                                if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                            }
                        }
                    }
                    #endregion ======================== EnquiryType =============================
                    #endregion === check for occupation ==========

                    #region === check for organization ==========
                    // The campaign organization is trimmed but the member's value is not, and the
                    // comparison is case-sensitive. So "abc " on the member does not match "abc"
                    // on the campaign.
                    if (Convert.ToString(ObjPriCamptRow["Organization"]).Trim() != string.Empty)
                    {
                        if (Convert.ToString(ObjPriMemberRow["meco_NameofOrg"]) != Convert.ToString(ObjPriCamptRow["Organization"]).Trim())
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "Organization is not as per campaign.", "organisation");
                            ObjPriErrors.Add("organization");
                            if (BlnPriExitOnFirstError) { return ObjPriErrors; }
                        }
                    }
                    #endregion === check for organization ==========
                    #region === check for required document ==========
                    // The member passes when any one listed document ID appears as a SurveyID in
                    // the document table; the list does not require all of them. For example, a
                    // list of "4,7" passes a member who has only 7.
                    if (Convert.ToString(ObjPriCamptRow["RequiredDocs"]).Trim() != string.Empty)
                    {
                        string[] strarray = Convert.ToString(ObjPriCamptRow["RequiredDocs"]).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (strarray.Length != 0)
                        {
                            string spg = "";
                            foreach (string reqid in strarray)
                            {
                                foreach (DataRow dr in ObjPriReqDocsDt.Rows)
                                {
                                    string sur = Convert.ToString(dr["SurveyID"]);
                                    if (sur == reqid)
                                    {
                                        spg = "get";
                                    }
                                }
                            }
                            if (spg == "")
                            {
                                FunAddErrorRowCampaign(ref ObjPriErrDt, "Insufficient required documents.", "requireddocs");
                                ObjPriErrors.Add("Insufficient required documents.");
                            }
                        }

                    }
                    #endregion === check for required document ==========

                    #region === check for Client Type ==========
             
                    // The client-type check is skipped when the campaign value is "0". The member
                    // value is read as type~subtype, and its type must equal the campaign's,
                    // ignoring case. For corporate members, the subtype must also appear in the
                    // comma list clienttypecorporate. A corporate member value without '~' has no
                    // second part, so indexing it throws IndexOutOfRangeException.
                    if (Convert.ToString(ObjPriCamptRow["clienttype"]).Trim() != "0")
                    {
                        string[] ClienttypearrayMember = Convert.ToString(ObjPriMemberRow["meco_clienttype"]).Split('~');
                        string[] ClienttypearrayCampaign = Convert.ToString(ObjPriCamptRow["clienttypecorporate"]).Split(',');
                        string clttype = "";
                        if (ClienttypearrayMember[0].ToLower() == Convert.ToString(ObjPriCamptRow["clienttype"]).ToLower())
                        {
                            if (ClienttypearrayMember[0].ToLower() == "corporate")
                            {
                                for (int i = 0; i < ClienttypearrayCampaign.Length; i++)
                                {
                                    if (ClienttypearrayMember[1].ToLower() == ClienttypearrayCampaign[i].ToLower())
                                    {
                                        clttype = "yes";
                                        break;

                                    }

                                }
                                if (clttype == "")
                                {
                                    FunAddErrorRowCampaign(ref ObjPriErrDt, "Client Type is not as per campaign.", "ClientType");
                                    ObjPriErrors.Add("Client Type is not as per campaign.");
                                }
                            }

                        }
                        else
                        {
                            FunAddErrorRowCampaign(ref ObjPriErrDt, "Client Type is not as per campaign.", "ClientType");
                            ObjPriErrors.Add("Client Type is not as per campaign.");
                        }



                    }
                   

                    #endregion === check for Client Type ==========
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return (ObjPriErrors);

        }
        /// <summary>
        /// Loads a campaign with status fixed at 1 on the caller's open connection, which the
        /// caller keeps owning. A null campaign ID is sent as a null parameter value.
        /// </summary>
        public static DataTable GetSingle_Campaign_New(int? IntPriCampaignID, int IntPriTenantID,MySqlConnection ObjPriCon)
        {
            
            MySqlParameter[] ObjPriSqlParams = new MySqlParameter[3];
            try
            {
                ObjPriSqlParams[0] = new MySqlParameter("@Camp_CampaignId", System.Data.SqlDbType.Int);
                ObjPriSqlParams[1] = new MySqlParameter("@Camp_TenantId", System.Data.SqlDbType.Int);                
                ObjPriSqlParams[2] = new MySqlParameter("@Camp_Status", System.Data.SqlDbType.Int);
                ObjPriSqlParams[0].Value = IntPriCampaignID;
                ObjPriSqlParams[1].Value = IntPriTenantID;
                ObjPriSqlParams[2].Value = 1;
                return (CampaignDAL.GetSingle_Campaign_New(ObjPriSqlParams, ObjPriCon));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Checks one member against one campaign and reports every failing criterion, because the
        /// exit flag is false. It returns the failure messages and hands the member table back
        /// through ObjPriMember. An empty list comes back both when all criteria pass and when the
        /// campaign or the member data is not found. Callers cannot tell those cases apart from the
        /// list alone.
        /// </summary>
        public static ArrayList FunValidateCampaign(int IntPriCampaignID, int IntPriMemberID, int IntPriTenantID, ref DataTable ObjPriMember)
        {
            MySqlParameter[] ObjPriSqlParams = new MySqlParameter[4];
            ArrayList ObjPriErrors = new ArrayList();
            DataRow ObjPriCampaign;
            DataSet ObjPriCampaignData = new DataSet();
            DataTable dtMember = new DataTable();
            DataTable dtMemberShips = new DataTable();
            DataTable dtMemberBills = new DataTable();
            DataTable ObjPriErrorDt = new DataTable();
            int IntPriNoOfBills = 0;
            int IntPriNoOfRefferedBy = 0;
            int IntPriTotalRevenue = 0;
            int IntPriNoofSessions = 0;


            try
            {

                using (MySqlConnection ObjPriCon = DataProvider.GetConnection())
                {
                    using (DataTable ObjPriDt = GetSingle_Campaign_New(IntPriCampaignID, IntPriTenantID, ObjPriCon))
                    {
                        if (ObjPriDt.Rows.Count > 0)
                        {
                            ObjPriSqlParams[0] = new MySqlParameter("@MemberId", System.Data.SqlDbType.Int);
                            ObjPriSqlParams[1] = new MySqlParameter("@TenantID", System.Data.SqlDbType.Int);
                            ObjPriSqlParams[2] = new MySqlParameter("@Mepi_ProdType", System.Data.SqlDbType.Int);
                            ObjPriSqlParams[3] = new MySqlParameter("@RefferedBySource", MySqlDbType.VarChar, 500);
                            ObjPriSqlParams[0].Value = IntPriMemberID;
                            ObjPriSqlParams[1].Value = IntPriTenantID;
                            // The campaign's product type and referral source are sent to the DAL,
                            // so the membership and referral data it returns are scoped to this
                            // campaign.
                            ObjPriSqlParams[2].Value = ObjPriDt.Rows[0]["ProductType"];
                            ObjPriSqlParams[3].Value = ObjPriDt.Rows[0]["ReferredBySource"];

                            ObjPriCampaignData = CampaignDAL.FunValidateCampaign(ObjPriDt, ObjPriSqlParams, ObjPriCon);
                            if (ObjPriCampaignData.Tables.Count > 0)
                            {
                                if (ObjPriCampaignData.Tables[0].Rows.Count > 0)
                                {
                                    dtMember = ObjPriCampaignData.Tables[0];
                                    // ObjPriMember is replaced only when member data is found.
                                    // Otherwise the caller's table is left as it was.
                                    ObjPriMember = dtMember;
                                    dtMemberShips = ObjPriCampaignData.Tables[1];
                                    dtMemberBills = ObjPriCampaignData.Tables[2];
                                    // Tables 3 and 4 must each hold a row at this point, or the
                                    // indexing throws. Tables 5 and 6 may be empty, in which case
                                    // their counts stay 0.
                                    IntPriNoOfBills = Convert.ToInt32(ObjPriCampaignData.Tables[3].Rows[0]["NoOfBills"]);
                                    IntPriNoOfRefferedBy = Convert.ToInt32(ObjPriCampaignData.Tables[4].Rows[0]["NoOfRefferedBY"]);

                                    if (ObjPriCampaignData.Tables[5].Rows.Count > 0)
                                    {
                                        IntPriTotalRevenue = Convert.ToInt32(ObjPriCampaignData.Tables[5].Rows[0]["TotalRevenue"]);
                                    }
                                    if(ObjPriCampaignData.Tables[6].Rows.Count > 0)
                                    {
                                        IntPriNoofSessions = Convert.ToInt32(ObjPriCampaignData.Tables[6].Rows[0]["NoofSessions"]);
                                    }
                                    
                                    ObjPriCampaign = ObjPriDt.Rows[0];
                                    ObjPriErrorDt.Columns.Add("ColumnName");
                                    ObjPriErrorDt.Columns.Add("Error");
                                    // The failures are written to a local error table that is
                                    // discarded in the finally. Only the list of messages reaches
                                    // the caller.
                                    ObjPriErrors = FunValidateCampaignCriteria(ObjPriCampaign, dtMember.Rows[0], dtMemberShips, dtMemberBills, IntPriNoOfBills, IntPriNoOfRefferedBy, false, ref ObjPriErrorDt, IntPriTotalRevenue,IntPriNoofSessions);
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ObjPriSqlParams = null;
                ObjPriCampaign = null;
                ObjPriCampaignData = null;
                dtMember = null;
                dtMemberShips = null;
                dtMemberBills = null;
                ObjPriErrorDt = null;
            }
            return (ObjPriErrors);
        }






        /// <summary>
        /// Lists campaigns with a per-campaign IsValid count for one member. Campaigns are loaded
        /// for the IntPriBilledFor tenant, kept only if active on the purchase date, and checked
        /// one by one against member data fetched on the same connection. The result is sorted so
        /// that campaigns with zero failures come first. An empty table with no columns is returned
        /// when no campaign is active or the member query does not return exactly seven tables.
        /// </summary>
        public static DataTable FunGetElligibleCampaigns(DateTime purchaseDate, int IntPriUserID, int IntPriMemberID, int? IntPriTenantID, int? IntPriCampaignID, int IntPriBilledFor, bool? iscentralized = null)
        {

            DataTable ObjPriValidCampaignsDt = new DataTable();
            MySqlParameter[] ObjPriSqlParams = new MySqlParameter[2];
            DataSet ObjPriCampaignData = new DataSet();
            DataTable ObjPriMemberDt = new DataTable();
            DataTable ObjPriMemberShipsDt = new DataTable();
            DataTable ObjPriMemberBillsDt = new DataTable();
            DataTable ObjPriErrorDt = new DataTable();
            ArrayList ObjPriErrors = new ArrayList();
            int IntPriNoOfBills = 0;
            int IntPriNoOfRefferedBy = 0;
            int IntPriTotalRevenue = 0;
            int IntPriNoofSessions=0;
            DataTable dt = new DataTable();
            try
            {
                using (MySqlConnection ObjPriCon = DataProvider.GetConnection())
                {
                    dt = GetSingle_Campaign_New(IntPriCampaignID, IntPriBilledFor, ObjPriCon);
                    using (DataView ObjPriCampDt = new DataView(dt))
                    {
                        // Both bounds are inclusive and the purchase time is dropped. So a
                        // campaign that ends on the purchase day is still kept, even for a
                        // purchase late that evening.
                        ObjPriCampDt.RowFilter = "#" + purchaseDate.ToString("dd MMM yyyy") + "# >= Camp_StartDate and #" + purchaseDate.ToString("dd MMM yyyy") + "# <=Camp_EndDate";
                        dt = ObjPriCampDt.ToTable();
                        // Because the default is 0, IsValid reads 0 on every row until validation
                        // overwrites it.
                        DataColumn dt1 = new DataColumn("IsValid", typeof(int));
                        dt1.DefaultValue = 0;
                        dt.Columns.Add(dt1);                        
                        dt.Columns.Add("Errors");
                        ObjPriErrorDt.Columns.Add("ColumnName");
                        ObjPriErrorDt.Columns.Add("Error");
                        if (dt.Rows.Count > 0)
                        {
                            ObjPriSqlParams[0] = new MySqlParameter("@MemberId", MySqlDbType.Int64);                            
                            ObjPriSqlParams[1] = new MySqlParameter("@TenantID", MySqlDbType.Int32);
                            ObjPriSqlParams[0].Value = IntPriMemberID;
                            // A null iscentralized converts to false, which keeps the member query
                            // tenant-scoped. true sends a null tenant to the DAL.
                            ObjPriSqlParams[1].Value = Convert.ToBoolean(iscentralized) ? null : IntPriTenantID;
                            ObjPriCampaignData = CampaignDAL.FunGetMemberDataIlligibleCampaign(ObjPriSqlParams,ObjPriCon);
                            // The exact count of seven tables guards the fixed table indexes used
                            // below. Any other shape leaves the result empty.
                            if (ObjPriCampaignData.Tables.Count == 7)
                            {
                                ObjPriMemberDt = ObjPriCampaignData.Tables[0];
                                ObjPriMemberShipsDt = ObjPriCampaignData.Tables[1];
                                ObjPriMemberBillsDt = ObjPriCampaignData.Tables[2];
                                if (ObjPriCampaignData.Tables[3].Rows.Count > 0)
                                {
                                    IntPriNoOfBills = Convert.ToInt32(ObjPriCampaignData.Tables[3].Rows[0]["NoOfBills"]);
                                }
                                if (ObjPriCampaignData.Tables[4].Rows.Count > 0)
                                {
                                    IntPriNoOfRefferedBy = Convert.ToInt32(ObjPriCampaignData.Tables[4].Rows[0]["NoOfRefferedBY"]);
                                }
                                if (ObjPriCampaignData.Tables[5].Rows.Count > 0)
                                {
                                    IntPriTotalRevenue = Convert.ToInt32(ObjPriCampaignData.Tables[5].Rows[0]["TotalRevenue"]);
                                }

                                if (ObjPriCampaignData.Tables[6].Rows.Count > 0)
                                {
                                    IntPriNoofSessions = Convert.ToInt32(ObjPriCampaignData.Tables[6].Rows[0]["NoofSessions"]);
                                }

                                //Let's start campaign validation
                                foreach (DataRow CampaignRow in dt.Rows)
                                {
                                    // The member table must hold at least one row. The error table
                                    // is shared across campaigns and grows with each failure, but
                                    // it is never returned.
                                    ObjPriErrors = FunValidateCampaignCriteria(CampaignRow, ObjPriMemberDt.Rows[0], ObjPriMemberShipsDt, ObjPriMemberBillsDt, IntPriNoOfBills, IntPriNoOfRefferedBy, true, ref ObjPriErrorDt, IntPriTotalRevenue, IntPriNoofSessions);
                                    CampaignRow["IsValid"] = ObjPriErrors.Count;
                                }

                                using (DataView ObjPriDvFilter = new DataView(dt))
                                {
                                    // The sort is ascending, so campaigns with zero failures
                                    // appear first. The seller filter applies only when a positive
                                    // user ID is given, and it uses the same comma-wrapped
                                    // matching as the report path.
                                    ObjPriDvFilter.Sort = "IsValid";
                                    if (IntPriUserID > 0)
                                    {
                                        ObjPriDvFilter.RowFilter = "CanBeSoldBy = '' OR (',' + CanBeSoldBy + ',') LIKE '%," + IntPriUserID + ",%' OR  (',' + CanBeSoldBy + ',') LIKE '%,-1,%'";
                                    }
                                    ObjPriValidCampaignsDt = ObjPriDvFilter.ToTable();
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

                dt = null;
                ObjPriMemberBillsDt = null;
                ObjPriErrorDt = null;
                ObjPriMemberDt = null;
                ObjPriCampaignData = null;
                ObjPriSqlParams = null;
                ObjPriMemberShipsDt = null;
                ObjPriErrors = null;
            }
            return ObjPriValidCampaignsDt;
        }

        /// <summary>
        /// This variant works the same way as FunGetElligibleCampaigns, with two tenant values:
        /// IntPriTenantID selects the campaigns and IntTenantID scopes the member data. It has no
        /// centralized option. The IsValid and Errors columns are added only after the member data
        /// arrives with seven tables, so every other outcome returns an empty table with no
        /// columns.
        /// </summary>
        public static DataTable FunGetElligibleCampaigns_Revised(DateTime purchaseDate, int IntPriUserID, int IntPriMemberID, int IntPriTenantID, int IntTenantID, int? IntPriCampaignID)
        {
            DataTable ObjPriValidCampaignsDt = new DataTable();
            MySqlParameter[] ObjPriSqlParams = new MySqlParameter[2];
            DataSet ObjPriCampaignData = new DataSet();
            DataTable ObjPriMemberDt = new DataTable();
            DataTable ObjPriMemberShipsDt = new DataTable();
            DataTable ObjPriMemberBillsDt = new DataTable();
            DataTable ObjPriErrorDt = new DataTable();
            ArrayList ObjPriErrors = new ArrayList();
            int IntPriNoOfBills = 0;
            int IntPriNoOfRefferedBy = 0;
            int IntPriTotalRevenue = 0;
            int IntPriNoofSessions = 0;
            DataTable dt = new DataTable();
            try
            {
                using (MySqlConnection ObjPriCon = DataProvider.GetConnection())
                {
                    dt = GetSingle_Campaign_New(IntPriCampaignID, IntPriTenantID, ObjPriCon); 
                    using (DataView ObjPriCampDt = new DataView(dt))
                    {
                        ObjPriCampDt.RowFilter = "#" + purchaseDate.ToString("dd MMM yyyy") + "# >= Camp_StartDate and #" + purchaseDate.ToString("dd MMM yyyy") + "# <=Camp_EndDate";
                        dt = ObjPriCampDt.ToTable();
                        if (dt.Rows.Count > 0)
                        {
                            ObjPriSqlParams[0] = new MySqlParameter("@MemberId", System.Data.SqlDbType.Int);
                            ObjPriSqlParams[1] = new MySqlParameter("@TenantID", System.Data.SqlDbType.Int);
                            ObjPriSqlParams[0].Value = IntPriMemberID;
                            ObjPriSqlParams[1].Value = IntTenantID;

                            ObjPriCampaignData = CampaignDAL.FunGetMemberDataIlligibleCampaign(ObjPriSqlParams, ObjPriCon);
                            if (ObjPriCampaignData.Tables.Count == 7)
                            {
                                ObjPriMemberDt = ObjPriCampaignData.Tables[0];
                                ObjPriMemberShipsDt = ObjPriCampaignData.Tables[1];
                                ObjPriMemberBillsDt = ObjPriCampaignData.Tables[2];
                                if (ObjPriCampaignData.Tables[3].Rows.Count > 0)
                                {
                                    IntPriNoOfBills = Convert.ToInt32(ObjPriCampaignData.Tables[3].Rows[0]["NoOfBills"]);
                                }
                                if (ObjPriCampaignData.Tables[4].Rows.Count > 0)
                                {
                                    IntPriNoOfRefferedBy = Convert.ToInt32(ObjPriCampaignData.Tables[4].Rows[0]["NoOfRefferedBY"]);
                                }
                                if (ObjPriCampaignData.Tables[5].Rows.Count > 0)
                                {
                                    IntPriTotalRevenue = Convert.ToInt32(ObjPriCampaignData.Tables[5].Rows[0]["TotalRevenue"]);
                                }

                                if (ObjPriCampaignData.Tables[6].Rows.Count > 0)
                                {
                                    IntPriNoofSessions = Convert.ToInt32(ObjPriCampaignData.Tables[6].Rows[0]["NoofSessions"]);
                                }
                                // This IsValid column is Int16 and has no default. Each row gets
                                // its value from the validation loop below, with the failure count
                                // converted to a short.
                                dt.Columns.Add("IsValid", Type.GetType("System.Int16"));
                                dt.Columns.Add("Errors");
                                ObjPriErrorDt.Columns.Add("ColumnName");
                                ObjPriErrorDt.Columns.Add("Error");

                                //Let's start campaign validation
                                foreach (DataRow CampaignRow in dt.Rows)
                                {
                                    ObjPriErrors = FunValidateCampaignCriteria(CampaignRow, ObjPriMemberDt.Rows[0], ObjPriMemberShipsDt, ObjPriMemberBillsDt, IntPriNoOfBills, IntPriNoOfRefferedBy, true, ref ObjPriErrorDt, IntPriTotalRevenue, IntPriNoofSessions);
                                    CampaignRow["IsValid"] = ObjPriErrors.Count;
                                }

                                using (DataView ObjPriDvFilter = new DataView(dt))
                                {
                                    ObjPriDvFilter.Sort = "IsValid";
                                    if (IntPriUserID > 0)
                                    {
                                        ObjPriDvFilter.RowFilter = "CanBeSoldBy = '' OR (',' + CanBeSoldBy + ',') LIKE '%," + IntPriUserID + ",%' OR  (',' + CanBeSoldBy + ',') LIKE '%,-1,%'";
                                    }
                                    ObjPriValidCampaignsDt = ObjPriDvFilter.ToTable();
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

                dt = null;
                ObjPriMemberBillsDt = null;
                ObjPriErrorDt = null;
                ObjPriMemberDt = null;
                ObjPriCampaignData = null;
                ObjPriSqlParams = null;
                ObjPriMemberShipsDt = null;
                ObjPriErrors = null;
            }
            return ObjPriValidCampaignsDt;
        }
        /// <summary>
        /// Returns a one-way SHA-256 digest of the string's UTF-16 bytes as 44 Base64 characters.
        /// The same input always gives the same output. A null input throws ArgumentNullException
        /// from Encoding.GetBytes, and the finally clears the hash object in every case.
        /// </summary>
        public static string Encrypt(string password)
        {
            string strmsg = null;
            SHA256Managed hashstring = null;
            try
            {
                byte[] message;
                message = Encoding.Unicode.GetBytes(password);
                hashstring = new SHA256Managed();
                hashstring.Initialize();

                message = hashstring.ComputeHash(message);
                strmsg = Convert.ToBase64String(message);
            }
            finally { if (hashstring != null) { hashstring.Clear(); hashstring = null; } }

            return strmsg;
        }
        #region ======================== CAMPAIGN CONTRACT DETAILS ======================
        /// <summary>
        /// Runs inside the caller's transaction with no catch. The caller decides whether to commit
        /// or roll back.
        /// </summary>
        public static void CampaignContractLinkDelete(MySqlTransaction tran, MySqlParameter[] _param)
        {
             CampaignDAL.CampaignContractLinkDelete(tran, _param);
        }
        /// <summary>
        /// The caller's transaction wraps the product and additional-payment inserts. On failure
        /// the exception propagates and the caller must roll back.
        /// </summary>
        public static int InsertCampaignContractDetails(MySqlTransaction tran, DataTable dt_products, DataTable dtadditionalpayment, int campaignid, int tenantid)
        {
            int i = 0;
            try
            {
                

                 i = CampaignDAL.InsertCampaignContractDetails(tran, dt_products, dtadditionalpayment, campaignid, tenantid);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return i;
        }

        #endregion ======================== CAMPAIGN CONTRACT DETAILS ======================
        #endregion ================= CAMPAIGN ================

        #region =========== Packages ==========
        /// <summary>
        /// Builds the parameters and lets any DAL exception reach the caller directly.
        /// </summary>
        public static DataTable GetCampaignDetails_byCampaignId(int tenantid, int campaignid, string userid)
        {


            MySqlParameter[] param = new MySqlParameter[3]
            {
                new MySqlParameter("@TenantID", tenantid),
                new MySqlParameter("@CampaignID", campaignid),
                new MySqlParameter("@UserID", userid)
            };
            return CampaignDAL.GetCampaignDetails_byCampaignId(param);

        }

        #endregion =========== Packages ==========
        #region ======================== MemberBulkData ============================

        /// <summary>
        /// Stores photo metadata for a member within the caller's transaction and returns the DAL's
        /// long result. The upload time is the current time in the tenant's time zone. Because it
        /// is formatted with DateTime.ToString and parsed back, fractional seconds are lost.
        /// </summary>
        public static long SavePhoto(MySqlTransaction tran, int Memberid, string ImageExtension, int meco_CreatedBy, int meco_tenantid)
        {
            MySqlParameter[] Param = new MySqlParameter[5];
            Param[0] = new MySqlParameter("@MemberId", Memberid);
            Param[1] = new MySqlParameter("@ImageExtension", ImageExtension);
            Param[2] = new MySqlParameter("@UploadedBy", meco_CreatedBy);
            Param[3] = new MySqlParameter("@TenantId", meco_tenantid);
            Param[4] = new MySqlParameter("@CurrentDate", Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(Convert.ToInt32(meco_tenantid))).DateTime.ToString()));
            return MemberCommonDAL.Member_Images_Insert(tran, Param);

        }
       

        #endregion ======================== MemberBulkData ============================

        #region ========================= ADD ENQUIRY WITH GROUP MEMBERSHIPS =============================
      
        public static DataSet GetGroupEnquiryFormBLL(string TenantId,string pageName)
        {
            DataSet ds = new DataSet();
            MySqlParameter[] param = new MySqlParameter[]
            {
                new MySqlParameter("@TenantID",TenantId),
                new MySqlParameter("@PageName",pageName)
            };            
            try
            {
                ds = CampaignDAL.GETGROUPENQUIRYFORMDAL(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// All the IDs are forwarded as strings. Their conversion is left to the DAL and the
        /// database.
        /// </summary>
        public static DataSet GetEditgroupEnquiryBLL(string Tenantd, string MemberID, string CampaignId,string pageName)
        {

            MySqlParameter[] param = new MySqlParameter[]
            {
                new MySqlParameter("@TenantID", Tenantd),
                new MySqlParameter("@MemberID", MemberID),
                new MySqlParameter("@CampaignID", CampaignId),
                new MySqlParameter("@PageName", pageName)
            };
            DataSet ds = new DataSet();            
            try
            {
                ds = CampaignDAL.GETEDITGROUPENQUIRYFORMDAL(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return ds;
        }        
        /// <summary>
        /// Inserts through the caller's transaction and returns the DAL's integer result.
        /// </summary>
        public static int ShortSaveEnquiryBLL(MySqlTransaction tran,MySqlParameter[] param)
        {
            int i = 0;
            try
            {
                i = CampaignDAL.SaveInsertMemberCommonDAL(tran, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return i;
        }
        /// <summary>
        /// Updates through the caller's transaction. Commit or rollback is left to the caller.
        /// </summary>
        public static int UpdateEnquiryBll( MySqlTransaction tran,MySqlParameter[] param)
        {
            int i = 0;
            try
            {
                i = CampaignDAL.UpdateMemberCommonDAL(tran,param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return i;
        }
        /// <summary>
        /// Returns only the first table of the DAL's DataSet. A DataSet with no tables makes the
        /// indexing throw.
        /// </summary>
        public static DataTable  getmemberdataBLL(string  tenantid,string  Memberid)
        {
            DataTable dt = new DataTable();
            
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@tenantid", tenantid);
            param[1] = new MySqlParameter("@Memberid", Memberid);
            try
            {
                dt = CampaignDAL.getmemberdataDAL(param).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// The numeric and text type filters are forwarded together with the user ID.
        /// </summary>
        public static DataSet  GetGroupNameBLLAuto(int tenantid, int inttypevalue, string  Keytypestring, string userid)
        {
            
            MySqlParameter[] param = new MySqlParameter[4];
            DataSet ds = new DataSet();
            param[0] = new MySqlParameter("@TenantId", tenantid);
            param[1] = new MySqlParameter("@inttypevalue", inttypevalue);
            param[2] = new MySqlParameter("@stringtypevalue",Keytypestring);
            param[3] = new MySqlParameter("@userid", userid);
            
            try
            {
                ds = CampaignDAL.GetGroupNameDALAuto(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        #endregion ========================= ADD ENQUIRY WITH GROUP MEMBERSHIPS =============================
        #region == Functions ==
        /// <summary>
        /// Works like GetSingle_Campaign_New, but takes a caller-chosen and possibly null status,
        /// and gets its connection from DataProvider instead of from the caller. Null campaign or
        /// tenant IDs are sent as null parameter values.
        /// </summary>
        public static DataTable Get_Campaign_all_new(int? IntPriCampaignID, int? IntPriTenantID, int? IntPriStatus)
        {
            
            MySqlParameter[] ObjPriSqlParams = new MySqlParameter[3];
            try
            {
                ObjPriSqlParams[0] = new MySqlParameter("@Camp_CampaignId", System.Data.SqlDbType.Int);
                ObjPriSqlParams[1] = new MySqlParameter("@Camp_TenantId", System.Data.SqlDbType.Int);
                ObjPriSqlParams[2] = new MySqlParameter("@Camp_Status", System.Data.SqlDbType.Int);
                ObjPriSqlParams[0].Value = IntPriCampaignID;
                ObjPriSqlParams[1].Value = IntPriTenantID;
                ObjPriSqlParams[2].Value = IntPriStatus;
                return (CampaignDAL.GetSingle_Campaign_New(ObjPriSqlParams, DataProvider.GetConnection()));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion == Functions ==
    }
}
