/*
 * Builds MySqlParameter arrays from values a caller first places in this object's properties: the
 * caller sets the properties a method reads, then calls that method and uses the returned array.
 * Many properties feed several builders. For example, TimeStamp_userId goes into the timestamp,
 * tenant-list, club-access and center-selection arrays, so one instance can be filled once and
 * reused across related calls. Several filters arrive as strings or ints where -1 (or, for one
 * tenant id, 0) is replaced by a null value. The two bills-numbering builders keep their inputs in
 * private fields behind setters that turn empty strings into null, and each build clears those
 * fields, so their values must be set again before every call.
 */
using System;
using System.Web;

namespace PRITANIX
{
    /// <summary>
    /// Holds no connection or command. Each builder creates a new array on every call, so returned
    /// arrays are never shared between calls.
    /// </summary>
    public class TableParameters
    {

        /// <summary>
        /// Backing fields for the bpFormat_* properties. Only BillsandPaymentsNumberingFormat reads
        /// them, and it resets all four to null after building its array.
        /// </summary>
        private string _strbpFormatdate = null;
        private string _strbpFormattenant = null;
        private string _strbpFormatclub = null;
        private string _strbpFormatheaderinfo = null;

        /// <summary>
        /// Backing fields for the bpNewNumber_* properties, read and reset by Bills_NewNumber. The
        /// bool starts false and returns to false after each build.
        /// </summary>
        private string _strbpNewNumberFormatStartdate = null;
        private string _strbpNewNumberdate = null;
        private string _strbpNewNumbertenant = null;
        private bool _strbpNewNumberTypeinfo = false;
        private string _strbpNewNumberClubid = null;

        /// <summary>
        /// User_ValidateLogin sends the int company id, while User_tenantList sends the string
        /// User_ValidateLogin_strcompanyid, so which one to fill depends on the builder called.
        /// </summary>
        public string User_ValidateLogin_username { get; set; }
        public int User_ValidateLogin_companyid { get; set; }
        public string User_ValidateLogin_strcompanyid { get; set; }
        public string User_ValidateLogin_password { get; set; }
        /// <summary>
        /// Status strings passed unchanged. Company_Status and Tenant_Status go into
        /// User_tenantList and all three center-selection builders, and User_Status goes only into
        /// UserClubAccess.
        /// </summary>
        public string Tenant_Status { get; set; }
        public string User_Status { get; set; }
        public string Company_Status { get; set; }
        /// <summary>
        /// Read by several builders with different sentinels: MCRCenterGetAll sends null for -1,
        /// CenterSelectionMCR sends null for 0, and the others send it as given, including 0.
        /// </summary>
        public int tenantId { get; set; }
        public string TimeStamp_username { get; set; }
        public string TimeStamp_name { get; set; }
        /// <summary>
        /// TimeStamp_userId is also the user id for User_tenantList, UserClubAccess and the
        /// center-selection builders, so it must be set before those calls even when
        /// TimeStamp_Insert is not used.
        /// </summary>
        public int TimeStamp_userId { get; set; }
        public int Timestamp_companyid { get; set; }
        public string TimeStamp_HostAddress { get; set; }
        public string TimeStamp_Companyname { get; set; }
        public string TimeStamp_AccessStatus { get; set; }
        public int memberId { get; set; }
        /// <summary>
        /// BasicInfoBlock parses and reformats this text, while BasicInfoAppointment sends it as
        /// the raw string.
        /// </summary>
        public string TodayDate { get; set; }
        /// <summary>
        /// Paging and sort inputs read by CenterSelection and MCRCenterGetAll. CenterSelectionMCR
        /// does not send them.
        /// </summary>
        public string pagesorting { get; set; }
        public string pagemode { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string purpose { get; set; }
        public int AccountManager { get; set; }
        public int Country { get; set; }
        public int City { get; set; }
        public string Location { get; set; }
        public string Purpose { get; set; }
        /// <summary>
        /// Numeric filters held as text. The center builders run Convert.ToInt32 on them, where a
        /// null string gives 0, "-1" selects a null parameter and non-numeric text throws
        /// FormatException.
        /// </summary>
        public string CentAccountManager { get; set; }
        public string CentCountry { get; set; }
        public string CentCity { get; set; }
        public int scheduleid { get; set; }
        public int appointment_status { get; set; }
        public int userid { get; set; }
        public string appointment_reason { get; set; }
        /// <summary>
        /// Inputs for CenterHeader_QuickSearch. The string ones may be left null because that
        /// builder substitutes DBNull.Value.
        /// </summary>
        public string CenterHeader_TenantId { get; set; }
        public string CenterHeader_UserId { get; set; }
        public string CenterHeader_ColumnName { get; set; }
        public string CenterHeader_ColumnValue { get; set; }
        public string CenterHeader_SortColumn { get; set; }
        public string CenterHeader_SortOrder { get; set; }
        public int CenterHeader_StartRowIndex { get; set; }
        public int CenterHeader_MaximumRows { get; set; }

        /// <summary>
        /// Each null string becomes DBNull.Value through ?? with an object cast, which gives both
        /// operands a common type. The two int row bounds are sent as they are, so they are 0 if
        /// never set.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] CenterHeader_QuickSearch()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                 new MySql.Data.MySqlClient.MySqlParameter("@TenantId",CenterHeader_TenantId ?? (object)System.DBNull.Value)
                ,new MySql.Data.MySqlClient.MySqlParameter("@UserId",CenterHeader_UserId ?? (object)System.DBNull.Value)
                ,new MySql.Data.MySqlClient.MySqlParameter("@ColumnName",CenterHeader_ColumnName ?? (object)System.DBNull.Value)
                ,new MySql.Data.MySqlClient.MySqlParameter("@ColumnValue",CenterHeader_ColumnValue ?? (object)System.DBNull.Value)
                ,new MySql.Data.MySqlClient.MySqlParameter("@SortColumn",CenterHeader_SortColumn ?? (object)System.DBNull.Value)
                ,new MySql.Data.MySqlClient.MySqlParameter("@SortOrder",CenterHeader_SortOrder ?? (object)System.DBNull.Value)
                ,new MySql.Data.MySqlClient.MySqlParameter("@StartRowIndex",CenterHeader_StartRowIndex)
                ,new MySql.Data.MySqlClient.MySqlParameter("@MaximumRows",CenterHeader_MaximumRows)

            };
            return objSqlParams;
        }




        /// <summary>
        /// Inputs for the Schedule_Purpose_* builders. Unset DateTime properties hold
        /// DateTime.MinValue and unset ints hold 0, and both are sent as such.
        /// </summary>
        public int Schedule_Purpose_CompanyId { get; set; }
        public int Schedule_Purpose_PurposeId { get; set; }
        public string Schedule_Purpose_PurposeName { get; set; }
        public string Schedule_Purpose_PurposeDescription { get; set; }
        public bool Schedule_Purpose_PurposeStatus { get; set; }
        public int Schedule_Purpose_CreatedBy { get; set; }
        public DateTime Schedule_Purpose_CreatedDate { get; set; }
        public int Schedule_Purpose_UpdatedBy { get; set; }
        public DateTime Schedule_Purpose_UpdatedDate { get; set; }
        public string Schedule_Purpose_Color { get; set; }
        public int Schedule_Purpose_TenantId { get; set; }
        public int Schedule_Purpose_ProductTypeId { get; set; }
        public string Schedule_Purpose_BillsReceiptRequired { get; set; }
        /// <summary>
        /// Single-value lookup by company id. The next method does the same by purpose id.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] Schedule_Purpose_GetByCompanyId()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                  new MySql.Data.MySqlClient.MySqlParameter("@CompanyId",Schedule_Purpose_CompanyId)
            };
            return objSqlParams1;
        }
        public MySql.Data.MySqlClient.MySqlParameter[] Schedule_Purpose_GetByPurposeId()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                  new MySql.Data.MySqlClient.MySqlParameter("@PurposeId",Schedule_Purpose_PurposeId)
            };
            return objSqlParams1;
        }

        public MySql.Data.MySqlClient.MySqlParameter[] Schedule_Purpose_Insert()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                 new MySql.Data.MySqlClient.MySqlParameter("@PurposeName",Schedule_Purpose_PurposeName)
                ,new MySql.Data.MySqlClient.MySqlParameter("@CompanyId",Schedule_Purpose_CompanyId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PurposeDescription",Schedule_Purpose_PurposeDescription)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PurposeStatus",Schedule_Purpose_PurposeStatus)
                ,new MySql.Data.MySqlClient.MySqlParameter("@CreatedBy",Schedule_Purpose_CreatedBy)
                ,new MySql.Data.MySqlClient.MySqlParameter("@CreatedDate",Schedule_Purpose_CreatedDate)
                ,new MySql.Data.MySqlClient.MySqlParameter("@Color",Schedule_Purpose_Color)

            };
            return objSqlParams;
        }

        public MySql.Data.MySqlClient.MySqlParameter[] Schedule_Purpose_Update()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                 new MySql.Data.MySqlClient.MySqlParameter("@PurposeName",Schedule_Purpose_PurposeName)
                ,new MySql.Data.MySqlClient.MySqlParameter("@CompanyId",Schedule_Purpose_CompanyId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PurposeDescription",Schedule_Purpose_PurposeDescription)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PurposeStatus",Schedule_Purpose_PurposeStatus)
                ,new MySql.Data.MySqlClient.MySqlParameter("@UpdatedBy",Schedule_Purpose_UpdatedBy)
                ,new MySql.Data.MySqlClient.MySqlParameter("@UpdatedDate",Schedule_Purpose_UpdatedDate)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PurposeId",Schedule_Purpose_PurposeId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@Color",Schedule_Purpose_Color)

            };
            return objSqlParams;
        }
        public MySql.Data.MySqlClient.MySqlParameter[] Schedule_Purpose_Delete()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                  new MySql.Data.MySqlClient.MySqlParameter("@PurposeId",Schedule_Purpose_PurposeId)
            };
            return objSqlParams1;
        }


        public MySql.Data.MySqlClient.MySqlParameter[] Schedule_Purpose_ProductType_Insert()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                 new MySql.Data.MySqlClient.MySqlParameter("@TenantId", Schedule_Purpose_TenantId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PurposeId",Schedule_Purpose_PurposeId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@ProductTypeId", Schedule_Purpose_ProductTypeId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@BillsReceiptRequired",Schedule_Purpose_BillsReceiptRequired)
                ,new MySql.Data.MySqlClient.MySqlParameter("@UpdateBy",Schedule_Purpose_UpdatedBy)

            };
            return objSqlParams;
        }


        public MySql.Data.MySqlClient.MySqlParameter[] Schedule_Purpose_ProductType_GetByTenantId()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                  new MySql.Data.MySqlClient.MySqlParameter("@CompanyId",Schedule_Purpose_CompanyId)
            };
            return objSqlParams1;
        }

        /// <summary>
        /// Username, int company id and password are sent exactly as set, with no conversion in
        /// this class.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] User_ValidateLogin()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                  new MySql.Data.MySqlClient.MySqlParameter("@username",User_ValidateLogin_username)
                ,new MySql.Data.MySqlClient.MySqlParameter("@companyid",User_ValidateLogin_companyid)
                ,new MySql.Data.MySqlClient.MySqlParameter("@password",User_ValidateLogin_password)
            };
            return objSqlParams1;
        }

        public MySql.Data.MySqlClient.MySqlParameter[] TimeStamp_Insert()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                 new MySql.Data.MySqlClient.MySqlParameter("@Login_Id",TimeStamp_username)
                ,new MySql.Data.MySqlClient.MySqlParameter("@UserName",TimeStamp_name)
                ,new MySql.Data.MySqlClient.MySqlParameter("@UserId",TimeStamp_userId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@companyid",Timestamp_companyid)
                ,new MySql.Data.MySqlClient.MySqlParameter("@IP_Address",TimeStamp_HostAddress)
                ,new MySql.Data.MySqlClient.MySqlParameter("@CompanyName",TimeStamp_Companyname)
                ,new MySql.Data.MySqlClient.MySqlParameter("@Message",TimeStamp_AccessStatus)

            };
            return objSqlParams;
        }
        /// <summary>
        /// Sends the company id as the string property, together with TimeStamp_userId and both
        /// status filters.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] User_tenantList()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                   new MySql.Data.MySqlClient.MySqlParameter("@comp_companyid",User_ValidateLogin_strcompanyid) 
                    ,new MySql.Data.MySqlClient.MySqlParameter("@comp_UserID",TimeStamp_userId)
                    ,new MySql.Data.MySqlClient.MySqlParameter("@comp_status",Company_Status)
                    ,new MySql.Data.MySqlClient.MySqlParameter("@tent_status",Tenant_Status)
            };
            return objSqlParams1;
        }

        /// <summary>
        /// Combines TimeStamp_userId with User_Status and tenantId. A tenantId of 0 is sent as 0,
        /// with no sentinel handling.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] UserClubAccess()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                   new MySql.Data.MySqlClient.MySqlParameter("@userid",TimeStamp_userId) 
                    ,new MySql.Data.MySqlClient.MySqlParameter("@status",User_Status)
                    ,new MySql.Data.MySqlClient.MySqlParameter("@tenantid",tenantId)
            };
            return objSqlParams1;
        }

        /// <summary>
        /// Convert.ToDateTime parses TodayDate under the current culture and rewrites it as
        /// yyyy-MM-dd HH:mm:ss text, so any accepted input layout reaches the query in one layout.
        /// A null TodayDate yields DateTime.MinValue, and unparsable text throws FormatException
        /// before the array exists.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] BasicInfoBlock()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                    new MySql.Data.MySqlClient.MySqlParameter("@memberid", memberId) 
                    ,new MySql.Data.MySqlClient.MySqlParameter("@tenantid",tenantId)
                    ,new MySql.Data.MySqlClient.MySqlParameter("@TodayDate",Convert.ToDateTime(TodayDate).ToString("yyyy-MM-dd HH:mm:ss")) 
            };
            return objSqlParams1;
        }
        public MySql.Data.MySqlClient.MySqlParameter[] BasicInfoBlock_New()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                    new MySql.Data.MySqlClient.MySqlParameter("@memberid", memberId) 
                    ,new MySql.Data.MySqlClient.MySqlParameter("@tenantid",tenantId)
            };
            return objSqlParams1;
        }

        /// <summary>
        /// Takes the company id from the int Timestamp_companyid, unlike User_tenantList, which
        /// uses the string property.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] CenterSelection()
        {
            // Each of the last four filters is chosen by a ternary. For example, CentCountry "-1"
            // yields a @tent_Country of DBNull.Value, while "12" is parsed and sent as the int 12.
            // Location is compared as text, so only the exact string "-1" maps to DBNull.Value.
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                new MySql.Data.MySqlClient.MySqlParameter("@comp_CompanyID", Timestamp_companyid) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@comp_UserID", TimeStamp_userId) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@comp_status", Company_Status) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@tent_status", Tenant_Status) 


                ,new MySql.Data.MySqlClient.MySqlParameter("@pagesorting", pagesorting)
                ,new MySql.Data.MySqlClient.MySqlParameter("@pagemode", pagemode)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PageIndex", PageIndex) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@PageSize",PageSize) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@purpose",Purpose)
                
                ,(Convert.ToInt32(CentAccountManager) == -1 ? new MySql.Data.MySqlClient.MySqlParameter ("@tent_AccountManager",System.DBNull.Value) :  new MySql.Data.MySqlClient.MySqlParameter("@tent_AccountManager",Convert.ToInt32(CentAccountManager)))
                ,(Convert.ToInt32(CentCountry) == -1 ? new MySql.Data.MySqlClient.MySqlParameter ("@tent_Country",System.DBNull.Value) :  new MySql.Data.MySqlClient.MySqlParameter("@tent_Country",Convert.ToInt32(CentCountry)))
                ,(Convert.ToInt32(CentCity) == -1 ? new MySql.Data.MySqlClient.MySqlParameter ("@tent_City",System.DBNull.Value) :  new MySql.Data.MySqlClient.MySqlParameter("@tent_City",Convert.ToInt32(CentCity)))
                ,(Convert.ToString(Location)== "-1"? new MySql.Data.MySqlClient.MySqlParameter ("@tent_location",System.DBNull.Value) :  new MySql.Data.MySqlClient.MySqlParameter("@tent_location", Convert.ToString(Location)))
            };
            return objSqlParams1;
        }

        /// <summary>
        /// Unlike CenterSelection, sentinel filters become a plain null, and other filters keep
        /// their original string form instead of a parsed int. No company id is sent. tenantId -1
        /// becomes null and any other value becomes its decimal string, so 7 is sent as "7".
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] MCRCenterGetAll()
        {
            // Convert.ToInt32 runs on the filter strings only to test for -1, yet non-numeric text
            // still throws FormatException even though the text itself is what gets sent.
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                new MySql.Data.MySqlClient.MySqlParameter("@comp_UserID", TimeStamp_userId) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@comp_status", Company_Status) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@tent_status", Tenant_Status) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@pagesorting", pagesorting)
                ,new MySql.Data.MySqlClient.MySqlParameter("@pagemode", pagemode)
                ,new MySql.Data.MySqlClient.MySqlParameter("@PageIndex", PageIndex) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@PageSize",PageSize) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@purpose",Purpose)
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_tenantid", (Convert.ToInt32(tenantId) == -1 ? null :  Convert.ToString(tenantId)))
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_AccountManager",(Convert.ToInt32(CentAccountManager) == -1 ? null :  CentAccountManager))
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_Country",(Convert.ToInt32(CentCountry) == -1 ? null :  CentCountry))
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_City",(Convert.ToInt32(CentCity) == -1 ? null :  CentCity))
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_location", (Location == "-1"? null :Location))
            };
            return objSqlParams1;
        } 
        /// <summary>
        /// Sends no company id or paging values. Its tenant filter replaces 0, not -1, with null,
        /// so a tenantId of -1 is sent as -1.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] CenterSelectionMCR()
        {
            // As in MCRCenterGetAll, the filter strings are parsed only for the -1 test and are
            // otherwise sent unchanged.
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
               (tenantId == 0 ?  new MySql.Data.MySqlClient.MySqlParameter ("@tenantid", null) : new MySql.Data.MySqlClient.MySqlParameter ("@tenantid", tenantId))
                ,new MySql.Data.MySqlClient.MySqlParameter("@comp_UserID", TimeStamp_userId)
                ,new MySql.Data.MySqlClient.MySqlParameter("@comp_status", Company_Status)
                ,new MySql.Data.MySqlClient.MySqlParameter("@tent_status", Tenant_Status)
                ,new MySql.Data.MySqlClient.MySqlParameter("@purpose",Purpose)

                
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_AccountManager",(Convert.ToInt32(CentAccountManager) == -1 ? null :  CentAccountManager))
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_Country",(Convert.ToInt32(CentCountry) == -1 ? null :  CentCountry))
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_City",(Convert.ToInt32(CentCity) == -1 ? null :  CentCity))
                ,new MySql.Data.MySqlClient.MySqlParameter ("@tent_location", (Location == "-1"? null :Location))
            
            };
            return objSqlParams1;
        }


        public MySql.Data.MySqlClient.MySqlParameter[] BasicInfoAppointment() 
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                     new MySql.Data.MySqlClient.MySqlParameter("@memberid",memberId) 
                    ,new MySql.Data.MySqlClient.MySqlParameter("@tenantid",tenantId)
                    ,new MySql.Data.MySqlClient.MySqlParameter("@todaydate",TodayDate) 
            };
            return objSqlParams1;
        }

        public MySql.Data.MySqlClient.MySqlParameter[] update_appointmentstatus()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams1 = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                  new MySql.Data.MySqlClient.MySqlParameter("@scheduleid",scheduleid) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@memberid",memberId) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@statusid",appointment_status) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@updatedby",userid) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@reason",appointment_reason) 
            };
            return objSqlParams1;
        }


        /// <summary>
        /// The setter stores null for both null and empty input, so an empty string never reaches
        /// the numbering-format parameters. The other three bpFormat_* setters follow the same
        /// rule.
        /// </summary>
        public string bpFormat_date
        {
            get
            {
                return this._strbpFormatdate;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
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
                return this._strbpFormattenant;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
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
                return this._strbpFormatclub;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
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
                return this._strbpFormatheaderinfo;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    value = null;
                }
                _strbpFormatheaderinfo = value;
            }
        }
        /// <summary>
        /// Sends the four stored values unchanged, with the tenant id as text, and then resets all
        /// four fields to null. The parameters already hold the values, so the returned array keeps
        /// them. A second call without setting the properties again sends four nulls.
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] BillsandPaymentsNumberingFormat()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                  new MySql.Data.MySqlClient.MySqlParameter("@date",_strbpFormatdate) 
                ,new MySql.Data.MySqlClient.MySqlParameter("@tenantid",_strbpFormattenant)
                , new MySql.Data.MySqlClient.MySqlParameter("@headerinfo",_strbpFormatheaderinfo)
                , new MySql.Data.MySqlClient.MySqlParameter("@club",_strbpFormatclub)
            };
            _strbpFormatdate = null;
            _strbpFormattenant = null;
            _strbpFormatclub = null;
            _strbpFormatheaderinfo = null;
            return objSqlParams;
        }

        /// <summary>
        /// Follows the same empty-to-null rule as the bpFormat_* setters. Only Bills_NewNumber
        /// reads it.
        /// </summary>
        public string bpNewNumber_FormatStartdate
        {
            get
            {
                return this._strbpNewNumberFormatStartdate;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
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
                return this._strbpNewNumberdate;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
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
                return this._strbpNewNumbertenant;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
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
                return this._strbpNewNumberTypeinfo;
            }
            set
            {
                
                _strbpNewNumberTypeinfo = value;
            }
        }
        /// <summary>
        /// Unlike the other bpNewNumber_* setters, this one stores an empty string as is.
        /// Bills_NewNumber then maps null and empty alike to DBNull.Value.
        /// </summary>
        public string bpNewNumber_Clubid
        {
            get
            {
                return this._strbpNewNumberClubid;
            }
            set
            {

                _strbpNewNumberClubid = value;
            }
        }

         

        public MySql.Data.MySqlClient.MySqlParameter[] Bills_NewNumber()
        {
            MySql.Data.MySqlClient.MySqlParameter[] objSqlParams = new MySql.Data.MySqlClient.MySqlParameter[]
            {
                new MySql.Data.MySqlClient.MySqlParameter("@FormatStartdate", (!String.IsNullOrEmpty(_strbpNewNumberFormatStartdate) ? Common.ToDateTime(_strbpNewNumberFormatStartdate) : (object)System.DBNull.Value))
                ,new MySql.Data.MySqlClient.MySqlParameter("@date",(!String.IsNullOrEmpty(_strbpNewNumberdate) ? Common.ToDateTime(_strbpNewNumberdate) : (object)System.DBNull.Value))
                , new MySql.Data.MySqlClient.MySqlParameter("@tenantid",_strbpNewNumbertenant)
                , new MySql.Data.MySqlClient.MySqlParameter("@Type",_strbpNewNumberTypeinfo)
                , new MySql.Data.MySqlClient.MySqlParameter("@clubid",(!String.IsNullOrEmpty(_strbpNewNumberClubid) ? (object)_strbpNewNumberClubid : System.DBNull.Value))


            };
            // The reset follows the build, so the returned parameters keep their values while this
            // instance starts the next request empty, with @Type back at false.
            _strbpNewNumberFormatStartdate = null;
            _strbpNewNumberdate = null;
            _strbpNewNumbertenant = null;
            _strbpNewNumberTypeinfo = false;
            _strbpNewNumberClubid = null;
            return objSqlParams;
        }

    }
}
