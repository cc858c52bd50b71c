/*
 * Holds the input values for many MySQL queries as settable properties and turns them into
 * MySqlParameter arrays, one builder method per query. A caller sets the properties a query needs,
 * calls the matching method, and passes the array on. Each builder reads only its own properties,
 * but several share fields such as TimeStamp_userId, tenantId, Schedule_Purpose_PurposeId and
 * Schedule_Purpose_UpdatedBy. Unset values are sent in different ways: some builders map null
 * strings, a -1 text or a 0 to DBNull or null, while others pass the property as it is. The
 * bills-and-payments builders clear their backing fields after building, so each call uses the
 * values set just before it.
 */
using MySql.Data.MySqlClient;
using System;
namespace AldeRix.QuavoLin.Helper
{
    /// <summary>
    /// A table parameters.
    /// </summary>
    public class TableParameters
    {
        #region user

        /// <summary>
        /// Gets or sets the user Login Username.
        /// </summary>
        ///
        /// <value>
        /// The m strname login.
        /// </value>
        public string User_ValidateLogin_username { get; set; }

        /// <summary>
        /// Gets or sets the user Login company id.
        /// </summary>
        /// <value>
        /// The m intcompanyid.
        /// </value>
        public int User_ValidateLogin_companyid { get; set; }

        /// <summary>
        /// The str company id.
        /// </summary>
        public string User_ValidateLogin_strcompanyid { get; set; }

        /// <summary>
        /// Gets or sets the user Login Password.
        /// </summary>
        ///
        /// <value>
        /// The m password.
        /// </value>
        public string User_ValidateLogin_password { get; set; }
        #endregion

        #region Member
        /// <summary>
        /// Gets or sets the member List Status .
        /// </summary>
        /// <value>
        /// The m Member List status  .
        /// </value>
        public string Tenant_Status { get; set; }
        #endregion

        #region User List
        /// <summary>
        /// Gets or sets the user List Status .
        /// </summary>
        /// <value>
        /// The m User List status  .
        /// </value>
        public string User_Status { get; set; }
        #endregion

        #region Company List
        /// <summary>
        /// Gets or sets the Company List Status .
        /// </summary>
        /// <value>
        /// The m Company List status  .
        /// </value>
        public string Company_Status { get; set; }
        #endregion


        /// <summary>
        /// Gets the tenant Id.
        /// </summary>
        /// <value>
        /// The Tanent profile Id .
        /// </value>
        public int tenantId { get; set; }




        /// <summary>
        /// TimeStamp User name
        /// </summary>
        public string TimeStamp_username { set; get; }
        /// <summary>
        /// TimeStamp User name
        /// </summary>
        public string TimeStamp_name { set; get; }
        /// <summary>
        /// TimeStamp user Id
        /// </summary>
        /// <value>
        /// The Time Stamp user Id.
        /// </value>
        public int TimeStamp_userId { get; set; }
        ///<summary>
        /// Time stamp company id
        /// </summary>
        /// <value>
        /// Time stamp company Id 
        /// </value>
        public int Timestamp_companyid { get; set; }
        /// <summary>
        /// Timestamp HostAddress
        /// </summary>
        /// <value>
        /// Host Address value
        /// </value>
        public string TimeStamp_HostAddress { get; set; }
        /// <summary>
        /// Timestamp Company name
        /// </summary>
        public string TimeStamp_Companyname { get; set; }
        /// <summary>
        /// Timestamp Access Status
        /// </summary>
        public string TimeStamp_AccessStatus { get; set; }
        /// <summary>
        /// Gets or sets the member profile id.
        /// </summary>
        ///
        /// <value>
        /// The n member profile id.
        /// </value>
        public int memberId { get; set; }

        /// <summary>
        /// Gets or sets the today date.
        /// </summary>
        ///
        /// <value>
        /// The Today Date.
        /// </value>
        public string TodayDate { get; set; }

        /// <summary>
        /// The Sort By.
        /// </summary>
        public string pagesorting { get; set; }

        /// <summary>
        /// The page mode.
        /// </summary>
        public string pagemode { get; set; }
        /// <summary>
        /// The Page Index.
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// The Page Size.
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// Gets or sets the Purpose Id.
        /// </summary>
        public string purpose { get; set; }

        /// <summary>
        /// The Account Manager.
        /// </summary>
        public int AccountManager { get; set; }
        /// <summary>
        /// The Country.
        /// </summary>
        public int Country { get; set; }
        /// <summary>
        /// The City.
        /// </summary>
        public int City { get; set; }
        /// <summary>
        /// The Location.
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// The Purpose.
        /// </summary>
        public string Purpose { get; set; }
        
        /// <summary>
        /// The Account Manager.
        /// </summary>
        public string CentAccountManager { get; set; }
        /// <summary>
        /// The Country.
        /// </summary>
        public string CentCountry { get; set; }
        /// <summary>
        /// The City.
        /// </summary>
        public string CentCity { get; set; }
        /// <summary>
        /// The scheduleid.
        /// </summary>
        public int scheduleid { get; set; }
        /// <summary>
        /// The appointment_status.
        /// </summary>
        public int appointment_status { get; set; }
        /// <summary>
        /// The User Id.
        /// </summary>
        public int userid { get; set; }
        /// <summary>
        /// The appointment_reason.
        /// </summary>
        public string appointment_reason { get; set; }
        #region getCenterHeader

        /// <summary>
        /// Quick-search inputs read only by CenterHeader_QuickSearch. The string ones are sent as
        /// DBNull.Value when left null.
        /// </summary>
        public string CenterHeader_TenantId { get; set; }

        public string CenterHeader_UserId { get; set; }

        public string CenterHeader_ColumnName { get; set; }

        public string CenterHeader_ColumnValue { get; set; }

        public string CenterHeader_SortColumn { get; set; }

        public string CenterHeader_SortOrder { get; set; }

        /// <summary>
        /// The paging values are ints, so an unset value is sent as 0 rather than as NULL.
        /// </summary>
        public int CenterHeader_StartRowIndex { get; set; }

        public int CenterHeader_MaximumRows { get; set; }

        public MySqlParameter[] CenterHeader_QuickSearch()
        {
            // Builds eight parameters in a fixed order. The (object) cast lets a string and
            // DBNull.Value share one ?: expression, so a null property reaches the query as SQL
            // NULL.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[8];
            _arrMySqlParameter[0] = new MySqlParameter("@TenantId",
                                    CenterHeader_TenantId != null ? CenterHeader_TenantId : (object)DBNull.Value);
            _arrMySqlParameter[1] = new MySqlParameter("@UserId",
                                    CenterHeader_UserId != null ? CenterHeader_UserId : (object)DBNull.Value);
            _arrMySqlParameter[2] = new MySqlParameter("@ColumnName",
                                    CenterHeader_ColumnName != null ? CenterHeader_ColumnName : (object)DBNull.Value);
            _arrMySqlParameter[3] = new MySqlParameter("@ColumnValue",
                                    CenterHeader_ColumnValue != null ? CenterHeader_ColumnValue : (object)DBNull.Value);
            _arrMySqlParameter[4] = new MySqlParameter("@SortColumn",
                                    CenterHeader_SortColumn != null ? CenterHeader_SortColumn : (object)DBNull.Value);
            _arrMySqlParameter[5] = new MySqlParameter("@SortOrder",
                                    CenterHeader_SortOrder != null ? CenterHeader_SortOrder : (object)DBNull.Value);
            _arrMySqlParameter[6] = new MySqlParameter("@StartRowIndex", CenterHeader_StartRowIndex);
            _arrMySqlParameter[7] = new MySqlParameter("@MaximumRows", CenterHeader_MaximumRows);
            return _arrMySqlParameter;
        }

        #endregion
        #region Schedule Purpose
        /// <summary>
        /// Values for the schedule-purpose builders. Each builder copies only the subset it needs:
        /// insert ignores PurposeId and the Updated fields, while update ignores the Created
        /// fields.
        /// </summary>
        public int Schedule_Purpose_CompanyId { get; set; }
        public int Schedule_Purpose_PurposeId { get; set; }
        public string Schedule_Purpose_PurposeName { get; set; }
        public string Schedule_Purpose_PurposeDescription { get; set; }
        public bool Schedule_Purpose_PurposeStatus { get; set; }
        public int Schedule_Purpose_CreatedBy { get; set; }
        /// <summary>
        /// A DateTime left unset holds DateTime.MinValue, and that value is sent as it is by insert
        /// or update.
        /// </summary>
        public DateTime Schedule_Purpose_CreatedDate { get; set; }
        public int Schedule_Purpose_UpdatedBy { get; set; }
        public DateTime Schedule_Purpose_UpdatedDate { get; set; }
        public string Schedule_Purpose_Color { get; set; }    

        public MySqlParameter[] Schedule_Purpose_GetByCompanyId()
        {
            // Looks purposes up by company only. An unset CompanyId is sent as 0.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[1];
            _arrMySqlParameter[0] = new MySqlParameter("@CompanyId", Schedule_Purpose_CompanyId);
            return _arrMySqlParameter;
        }
        public MySqlParameter[] Schedule_Purpose_GetByPurposeId()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[1];
            _arrMySqlParameter[0] = new MySqlParameter("@PurposeId", Schedule_Purpose_PurposeId);
            return _arrMySqlParameter;
        }
        public MySqlParameter[] Schedule_Purpose_Insert()
        {
            // Seven insert values. The row id is not sent here, so the query itself must supply
            // the new PurposeId.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[7];
            _arrMySqlParameter[0] = new MySqlParameter("@PurposeName", Schedule_Purpose_PurposeName);
            _arrMySqlParameter[1] = new MySqlParameter("@CompanyId", Schedule_Purpose_CompanyId);
            _arrMySqlParameter[2] = new MySqlParameter("@PurposeDescription", Schedule_Purpose_PurposeDescription);
            _arrMySqlParameter[3] = new MySqlParameter("@PurposeStatus", Schedule_Purpose_PurposeStatus);
            _arrMySqlParameter[4] = new MySqlParameter("@CreatedBy", Schedule_Purpose_CreatedBy);
            _arrMySqlParameter[5] = new MySqlParameter("@CreatedDate", Schedule_Purpose_CreatedDate);
            _arrMySqlParameter[6] = new MySqlParameter("@Color", Schedule_Purpose_Color);
            return _arrMySqlParameter;
        }
        public MySqlParameter[] Schedule_Purpose_Update()
        {
            // Sends the same name, company, description, status and colour as insert, but uses the
            // Updated fields in place of the Created ones. It adds @PurposeId to pick the row to
            // change.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[8];
            _arrMySqlParameter[0] = new MySqlParameter("@PurposeName", Schedule_Purpose_PurposeName);
            _arrMySqlParameter[1] = new MySqlParameter("@CompanyId", Schedule_Purpose_CompanyId);
            _arrMySqlParameter[2] = new MySqlParameter("@PurposeDescription", Schedule_Purpose_PurposeDescription);
            _arrMySqlParameter[3] = new MySqlParameter("@PurposeStatus", Schedule_Purpose_PurposeStatus);
            _arrMySqlParameter[4] = new MySqlParameter("@UpdatedBy", Schedule_Purpose_UpdatedBy);
            _arrMySqlParameter[5] = new MySqlParameter("@UpdatedDate", Schedule_Purpose_UpdatedDate);
            _arrMySqlParameter[6] = new MySqlParameter("@PurposeId", Schedule_Purpose_PurposeId);
            _arrMySqlParameter[7] = new MySqlParameter("@Color", Schedule_Purpose_Color);
            return _arrMySqlParameter;
        }

        public MySqlParameter[] Schedule_Purpose_Delete()
        {
            // Delete needs only Schedule_Purpose_PurposeId. Every other purpose field is ignored.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[1];
            _arrMySqlParameter[0] = new MySqlParameter("@PurposeId", Schedule_Purpose_PurposeId);
            return _arrMySqlParameter;
        }

        #endregion

        #region Schedule Product Type Link
        /// <summary>
        /// The product-type link insert also reads Schedule_Purpose_PurposeId and
        /// Schedule_Purpose_UpdatedBy from the purpose region. Those must be set as well as these
        /// three.
        /// </summary>
        public int Schedule_Purpose_TenantId { get; set; }
        public int Schedule_Purpose_ProductTypeId { get; set; }
        public string Schedule_Purpose_BillsReceiptRequired { get; set; }

        public MySqlParameter[] Schedule_Purpose_ProductType_Insert()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[5];
            _arrMySqlParameter[0] = new MySqlParameter("@TenantId", Schedule_Purpose_TenantId);
            _arrMySqlParameter[1] = new MySqlParameter("@PurposeId", Schedule_Purpose_PurposeId);
            _arrMySqlParameter[2] = new MySqlParameter("@ProductTypeId", Schedule_Purpose_ProductTypeId);
            _arrMySqlParameter[3] = new MySqlParameter("@BillsReceiptRequired", Schedule_Purpose_BillsReceiptRequired);
            // The updater id comes from Schedule_Purpose_UpdatedBy, the same field the purpose
            // update sends as @UpdatedBy.
            _arrMySqlParameter[4] = new MySqlParameter("@UpdateBy", Schedule_Purpose_UpdatedBy);
            return _arrMySqlParameter;
        }

        public MySqlParameter[] Schedule_Purpose_ProductType_GetByTenantId()
        {
            // Despite the method name, this sends Schedule_Purpose_CompanyId as @CompanyId.
            // Schedule_Purpose_TenantId is read only by the link insert.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[1];
            _arrMySqlParameter[0] = new MySqlParameter("@CompanyId", Schedule_Purpose_CompanyId);
            return _arrMySqlParameter;
        }

        #endregion
        /// <summary>
        /// Method to validate user login
        /// </summary>
        /// <returns></returns>

        public MySqlParameter[] User_ValidateLogin()
        {
            // Uses the int User_ValidateLogin_companyid. The string
            // User_ValidateLogin_strcompanyid goes only to User_tenantList.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[3];
            _arrMySqlParameter[0] = new MySqlParameter("@username", User_ValidateLogin_username);
            _arrMySqlParameter[1] = new MySqlParameter("@companyid", User_ValidateLogin_companyid);
            _arrMySqlParameter[2] = new MySqlParameter("@password", User_ValidateLogin_password);
            return _arrMySqlParameter;
        }

        public MySqlParameter[] TimeStamp_Insert()
        {
            // Maps the TimeStamp_ properties onto one record. TimeStamp_username goes to
            // @Login_Id, TimeStamp_name to @UserName, TimeStamp_HostAddress to @IP_Address and
            // TimeStamp_AccessStatus to @Message.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[7];
            _arrMySqlParameter[0] = new MySqlParameter("@Login_Id", TimeStamp_username);
            _arrMySqlParameter[1] = new MySqlParameter("@UserName", this.TimeStamp_name);
            _arrMySqlParameter[2] = new MySqlParameter("@UserId", this.TimeStamp_userId);
            _arrMySqlParameter[3] = new MySqlParameter("@companyid", this.Timestamp_companyid);
            _arrMySqlParameter[4] = new MySqlParameter("@IP_Address", this.TimeStamp_HostAddress);
            _arrMySqlParameter[5] = new MySqlParameter("@CompanyName", this.TimeStamp_Companyname);
            _arrMySqlParameter[6] = new MySqlParameter("@Message", this.TimeStamp_AccessStatus);
            return _arrMySqlParameter;
        }

        /// <summary>
        /// Method to get TANENT list
        /// </summary>
        /// <returns></returns>
        public MySqlParameter[] User_tenantList()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[4];
            _arrMySqlParameter[0] = new MySqlParameter("@comp_companyid", this.User_ValidateLogin_strcompanyid);
            _arrMySqlParameter[1] = new MySqlParameter("@comp_UserID", this.TimeStamp_userId);
            // Here @comp_status is filled from Tenant_Status and @tent_status from Company_Status.
            // CenterSelection, MCRCenterGetAll and CenterSelectionMCR pair them the other way, so
            // the same object gives different status filters across these builders.
            _arrMySqlParameter[2] = new MySqlParameter("@comp_status", this.Tenant_Status);
            _arrMySqlParameter[3] = new MySqlParameter("@tent_status", this.Company_Status);
            return _arrMySqlParameter;
        }
        public MySqlParameter[] UserClubAccess()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[3];
            // The user comes from TimeStamp_userId, not from userid, which only
            // update_appointmentstatus reads.
            _arrMySqlParameter[0] = new MySqlParameter("@userid", this.TimeStamp_userId);
            _arrMySqlParameter[1] = new MySqlParameter("@status", this.User_Status);
            _arrMySqlParameter[2] = new MySqlParameter("@tenantid", this.tenantId);
            return _arrMySqlParameter;
        }
        /// <summary>
        /// get member basic information
        /// </summary>
        /// <returns></returns>
        public MySqlParameter[] BasicInfoBlock()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[3];
            _arrMySqlParameter[0] = new MySqlParameter("@memberid", this.memberId);
            _arrMySqlParameter[1] = new MySqlParameter("@tenantid", this.tenantId);
            // TodayDate is parsed with Convert.ToDateTime under the current culture and resent as
            // text in yyyy-MM-dd HH:mm:ss form. A null TodayDate becomes DateTime.MinValue, and
            // text that does not parse throws FormatException here.
            _arrMySqlParameter[2] = new MySqlParameter("@TodayDate", Convert.ToDateTime(this.TodayDate).ToString("yyyy-MM-dd HH:mm:ss"));
            return _arrMySqlParameter;
        }
        public MySqlParameter[] BasicInfoBlock_New()
        {
            // Same member and tenant pair as BasicInfoBlock, but without any date, so TodayDate
            // need not be set or parseable.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[2];
            _arrMySqlParameter[0] = new MySqlParameter("@memberid", this.memberId);
            _arrMySqlParameter[1] = new MySqlParameter("@tenantid", this.tenantId);
            return _arrMySqlParameter;
        }
        /// <summary>
        /// Method to get center list
        /// </summary>
        /// <returns></returns>
        public MySqlParameter[] CenterSelection()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[13];
            // Company and user come from the TimeStamp_ fields set at login, not from the
            // User_ValidateLogin_ ones.
            _arrMySqlParameter[0] = new MySqlParameter("@comp_CompanyID", this.Timestamp_companyid);
            _arrMySqlParameter[1] = new MySqlParameter("@comp_UserID", this.TimeStamp_userId);
            _arrMySqlParameter[2] = new MySqlParameter("@comp_status", this.Company_Status);
            _arrMySqlParameter[3] = new MySqlParameter("@tent_status", this.Tenant_Status);
            _arrMySqlParameter[4] = new MySqlParameter("@pagesorting", this.pagesorting);
            _arrMySqlParameter[5] = new MySqlParameter("@pagemode", this.pagemode);
            _arrMySqlParameter[6] = new MySqlParameter("@PageIndex", this.PageIndex);
            _arrMySqlParameter[7] = new MySqlParameter("@PageSize", this.PageSize);
            // Reads Purpose (capital P), not the lower-case purpose property.
            _arrMySqlParameter[8] = new MySqlParameter("@purpose", this.Purpose);
            // CentAccountManager is text parsed as an int. "-1" sends DBNull.Value, and "7" is
            // sent as the int 7. A null string converts to 0, not -1, so it is sent as the value
            // 0. Non-numeric text throws FormatException.
            if (Convert.ToInt32(this.CentAccountManager) == -1)
                _arrMySqlParameter[9] = new MySqlParameter("@tent_AccountManager", DBNull.Value);
            else
                _arrMySqlParameter[9] = new MySqlParameter("@tent_AccountManager", Convert.ToInt32(this.CentAccountManager));

            // Country follows the same -1 rule and conversion as the account manager above.
            if (Convert.ToInt32(this.CentCountry) == -1)
                _arrMySqlParameter[10] = new MySqlParameter("@tent_Country", DBNull.Value);
            else
                _arrMySqlParameter[10] = new MySqlParameter("@tent_Country", Convert.ToInt32(this.CentCountry));

            // The city is a name, compared as text like the location.
            if (Convert.ToString(this.CentCity) == "-1")
                _arrMySqlParameter[11] = new MySqlParameter("@tent_City", DBNull.Value);
            else
                _arrMySqlParameter[11] = new MySqlParameter("@tent_City", this.CentCity);

            // A null Location is not "-1", so it passes through as a null parameter value rather
            // than DBNull.Value.
            if (Convert.ToString(this.Location) == "-1")
                _arrMySqlParameter[12] = new MySqlParameter("@tent_location", DBNull.Value);
            else
                _arrMySqlParameter[12] = new MySqlParameter("@tent_location", Convert.ToString(this.Location));

            return _arrMySqlParameter;
        }

        /// <summary>
        /// Method to get MCR center list
        /// </summary>
        /// <returns></returns>
        public MySqlParameter[] MCRCenterGetAll()
        {
            // Same filters as CenterSelection without @comp_CompanyID, plus a tenant filter. The
            // sentinel values map to a C# null here rather than DBNull.Value.
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[13];
            _arrMySqlParameter[0] = new MySqlParameter("@comp_UserID", this.TimeStamp_userId);
            _arrMySqlParameter[1] = new MySqlParameter("@comp_status", this.Company_Status);
            _arrMySqlParameter[2] = new MySqlParameter("@tent_status", this.Tenant_Status);
            _arrMySqlParameter[3] = new MySqlParameter("@pagesorting", this.pagesorting);
            _arrMySqlParameter[4] = new MySqlParameter("@pagemode", this.pagemode);
            _arrMySqlParameter[5] = new MySqlParameter("@PageIndex", this.PageIndex);
            _arrMySqlParameter[6] = new MySqlParameter("@PageSize", this.PageSize);
            _arrMySqlParameter[7] = new MySqlParameter("@purpose", this.Purpose);
            // tenantId is already an int. -1 sends null; any other value goes as its decimal text,
            // so 42 becomes "42".
            _arrMySqlParameter[8] = new MySqlParameter("@tent_tenantid", (Convert.ToInt32(this.tenantId) == -1) ? null : Convert.ToString(this.tenantId));
            // "-1" is detected by parsing, but any other value is sent as the original string
            // rather than the parsed int. Non-numeric text still throws FormatException during the
            // check.
            _arrMySqlParameter[9] = new MySqlParameter("@tent_AccountManager", Convert.ToInt32(this.CentAccountManager) == -1 ? null : this.CentAccountManager);
            _arrMySqlParameter[10] = new MySqlParameter("@tent_Country", Convert.ToInt32(this.CentCountry) == -1 ? null : this.CentCountry);
            // City and location are compared directly as strings, so they do not throw on
            // non-numeric text.
            _arrMySqlParameter[11] = new MySqlParameter("@tent_City", this.CentCity == "-1" ? null : this.CentCity);
            _arrMySqlParameter[12] = new MySqlParameter("@tent_location", this.Location == "-1" ? null : this.Location);

            return _arrMySqlParameter;
        }

        public MySqlParameter[] CenterSelectionMCR()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[9];
            // Here 0, which is also an unset tenantId, sends null for @tenantid. MCRCenterGetAll
            // uses -1 for the same purpose.
            if (this.tenantId == 0)
            {
                _arrMySqlParameter[0] = new MySqlParameter("@tenantid", null);
            }
            else
            {
                _arrMySqlParameter[0] = new MySqlParameter("@tenantid", this.tenantId);
            }
            _arrMySqlParameter[1] = new MySqlParameter("@comp_UserID", this.TimeStamp_userId);
            _arrMySqlParameter[2] = new MySqlParameter("@comp_status", this.Company_Status);
            _arrMySqlParameter[3] = new MySqlParameter("@tent_status", this.Tenant_Status);
            _arrMySqlParameter[4] = new MySqlParameter("@purpose", this.Purpose);
            // The sentinel handling matches MCRCenterGetAll, but there is no paging, sorting or
            // pagemode parameter in this builder.
            _arrMySqlParameter[5] = new MySqlParameter("@tent_AccountManager", Convert.ToInt32(this.CentAccountManager) == -1 ? null : this.CentAccountManager);
            _arrMySqlParameter[6] = new MySqlParameter("@tent_Country", Convert.ToInt32(this.CentCountry) == -1 ? null : this.CentCountry);
            _arrMySqlParameter[7] = new MySqlParameter("@tent_City", this.CentCity == "-1" ? null : this.CentCity);
            _arrMySqlParameter[8] = new MySqlParameter("@tent_location", this.Location == "-1" ? null : this.Location);

            return _arrMySqlParameter;
        }
        /// <summary>
        /// Method to get Appointment
        /// </summary>
        /// <returns></returns>
        public MySqlParameter[] BasicInfoAppointment()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[3];
            _arrMySqlParameter[0] = new MySqlParameter("@memberid", this.memberId);
            _arrMySqlParameter[1] = new MySqlParameter("@tenantid", this.tenantId);
            // TodayDate is sent as the raw string here, unlike BasicInfoBlock, which parses and
            // reformats it. The text must already be in a form the query accepts.
            _arrMySqlParameter[2] = new MySqlParameter("@todaydate", this.TodayDate);
            return _arrMySqlParameter;
        }
        /// <summary>
        /// Method to update Appointment status
        /// </summary>
        /// <returns></returns>
        public MySqlParameter[] update_appointmentstatus()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[5];
            // @statusid takes appointment_status and @updatedby takes userid. All five values go
            // as given, including a null reason.
            _arrMySqlParameter[0] = new MySqlParameter("@scheduleid", this.scheduleid);
            _arrMySqlParameter[1] = new MySqlParameter("@memberid", this.memberId);
            _arrMySqlParameter[2] = new MySqlParameter("@statusid", this.appointment_status);
            _arrMySqlParameter[3] = new MySqlParameter("@updatedby", this.userid);
            _arrMySqlParameter[4] = new MySqlParameter("@reason", this.appointment_reason);
            return _arrMySqlParameter;
        }

        #region Varialbles
        /// <summary>
        /// Backing fields for the bpFormat_ properties. They hold null when unset or set to an
        /// empty string, and BillsandPaymentsNumberingFormat clears them after each use.
        /// </summary>
        string _strbpFormatdate = null;
        string _strbpFormattenant = null;
        string _strbpFormatclub = null;
        string _strbpFormatheaderinfo = null;

        #endregion

        public MySqlParameter[] BillsandPaymentsNumberingFormat()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[4];
            // The array order is date, tenant, headerinfo, club, which differs from the order of
            // the backing fields above.
            _arrMySqlParameter[0] = new MySqlParameter("@date", _strbpFormatdate);
            _arrMySqlParameter[1] = new MySqlParameter("@tenantid", _strbpFormattenant);
            _arrMySqlParameter[2] = new MySqlParameter("@headerinfo", _strbpFormatheaderinfo);

            _arrMySqlParameter[3] = new MySqlParameter("@club", _strbpFormatclub);

            // Clearing after building means each call uses only values set since the previous
            // call. A second call with no new values sends all four as null. The returned
            // parameters keep the strings read before clearing.
            _strbpFormatdate = null;
            _strbpFormattenant = null;
            _strbpFormatclub = null;
            _strbpFormatheaderinfo = null;

            return _arrMySqlParameter;

        }

        public string bpFormat_date
        {
            get
            {
                return _strbpFormatdate;
            }
            set
            {
                // An empty string is stored as null, so "" and null reach the query in the same
                // way. The three bpFormat_ setters below do the same.
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpFormatdate = value;
            }
        }

        public string bpFormat_tenant
        {
            get
            {
                return _strbpFormattenant;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpFormattenant = value;
            }
        }

        public string bpFormat_club
        {
            get
            {
                return _strbpFormatclub;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpFormatclub = value;
            }
        }

        public string bpFormat_headerinfo
        {
            get
            {
                return _strbpFormatheaderinfo;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpFormatheaderinfo = value;
            }
        }

        #region Variables

        /// <summary>
        /// Backing fields for Bills_NewNumber. The two date fields hold text and are only parsed
        /// when the parameters are built.
        /// </summary>
        string _strbpNewNumberFormatStartdate = null;
        string _strbpNewNumberdate = null;
        string _strbpNewNumbertenant = null;
        bool _strbpNewNumberTypeinfo = false;
        string _strbpNewNumberClubid = null;


        #endregion
        public MySqlParameter[] Bills_NewNumber()
        {
            MySqlParameter[] _arrMySqlParameter = new MySqlParameter[5];
            // The start date is parsed with Common.ToDateTime only when non-empty; otherwise
            // DBNull.Value is sent. The (object) cast gives both branches of ?: one type.
            _arrMySqlParameter[0] = new MySqlParameter("@FormatStartdate",
                                     !string.IsNullOrEmpty(_strbpNewNumberFormatStartdate) ? Common.ToDateTime(_strbpNewNumberFormatStartdate) : (object)DBNull.Value);

            _arrMySqlParameter[1] = new MySqlParameter("@date",
                                                  !string.IsNullOrEmpty(_strbpNewNumberdate) ? Common.ToDateTime(_strbpNewNumberdate) : (object)DBNull.Value);

            // The tenant string is passed as it is; its setter has already turned "" into null.
            _arrMySqlParameter[2] = new MySqlParameter("@tenantid", _strbpNewNumbertenant);
            _arrMySqlParameter[3] = new MySqlParameter("@Type", _strbpNewNumberTypeinfo);
            // The club id is checked for empty text here because its setter, unlike the others,
            // stores "" as given.
            _arrMySqlParameter[4] = new MySqlParameter("@clubid", !string.IsNullOrEmpty(_strbpNewNumberClubid) ? _strbpNewNumberClubid : (object)DBNull.Value);
            // All five fields are reset after building. The type flag returns to false, so the
            // next call sends false unless bpNewNumber_TypeSelected is set again.
            _strbpNewNumberFormatStartdate = null;

            _strbpNewNumberdate = null;
            _strbpNewNumbertenant = null;
            _strbpNewNumberTypeinfo = false;
            _strbpNewNumberClubid = null;

            return _arrMySqlParameter;

        }
        public string bpNewNumber_FormatStartdate
        {
            get
            {
                return _strbpNewNumberFormatStartdate;
            }
            set
            {
                // An empty value is stored as null, which Bills_NewNumber then sends as
                // DBNull.Value without parsing.
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpNewNumberFormatStartdate = value;
            }
        }
        public string bpNewNumber_date
        {
            get
            {
                return _strbpNewNumberdate;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpNewNumberdate = value;
            }
        }

        public string bpNewNumber_tenant
        {
            get
            {
                return _strbpNewNumbertenant;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpNewNumbertenant = value;
            }
        }

        public bool bpNewNumber_TypeSelected
        {
            get
            {
                return _strbpNewNumberTypeinfo;
            }
            set
            {
                _strbpNewNumberTypeinfo = value;
            }
        }
        public string bpNewNumber_Clubid
        {
            get { return _strbpNewNumberClubid; }
            // No conversion here. Bills_NewNumber maps both "" and null to DBNull.Value itself.
            set
            {
                _strbpNewNumberClubid = value;
            }
        }
    }
}
