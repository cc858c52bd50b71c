/*
 * Builds the HTML for a member check-in table from a data reader, and passes inserts, lookups and
 * settings queries on to MemberCommonDAL. FillMemberCheckin puts together a header, the rows from
 * Get_Checkin_TableRows and a closing table tag. The rows come from GetCheckinData, which logs any
 * data-layer exception and returns null instead of throwing. The parameter builders read the
 * instance's meco_ fields, so those fields must be set before SaveEnquiry, SaveEnquiryHistory,
 * SavePhoto or UpdateEnquiryHistory is called. Most static members pass their arguments, and any
 * caller transaction, straight through.
 */
using System;
using AldeRix.CylaRio;
using AldeRix.QuavoLin.Helper;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System.Data;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {

        public int _Memberid { get; set; }
        public string _Page_Type { get; set; }

        private DataTable dtMasters;
        
        public int CountryCode=0;
        public int StateCode = 0;
        public int tent_city_code = 0;
        public string AreaCode = "";
        public string CountryCode_Contact = "";
        
        public string TenantType = "";
        public bool CanEditClientType = false;
        /// <summary>
        /// Static, so every instance and every request in the process shares this one value. It
        /// starts as true, unlike the instance flag CanEditClientType above, which starts as false.
        /// </summary>
        public static bool caneditclienttype=true;
        public bool CanEditReferredBy = false;
        public bool CanEditnationalId = false;
        public bool MobileNoStatus { get; set; }
        public bool EmailIDStatus { get; set; }
        public string meco_bldngName { get; set; }
        /// <summary>
        /// Nullable, and stays null until a caller assigns a user id.
        /// </summary>
        public int? SessionUserID=null;

        #region "HoverInfo"
        /// <summary>
        /// Copies the localised hover-card labels from the local resources of ~/Hover.aspx into
        /// static fields. Because the fields are static, one load serves every instance, and it
        /// must happen before the labels are read. Each resource key is the label's English text,
        /// passed verbatim.
        /// </summary>
        public static void InitialiseHoverData()
        {
            string file_Name = "~/Hover.aspx";
            Birth_Date_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "Birth Date");
            Registration_Id_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "Registration Id");
            Name_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "Name");
            Center_Name_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "Center Name");
            R_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "R");
            O_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "O");
            M1_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "M1");
            M2_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "M2");
            E_Loc = (string)System.Web.HttpContext.GetLocalResourceObject(file_Name, "E");
        }

        #endregion

        // Fill CheckIn Data
        public static MySqlDataReader GetCheckinData(MySqlParameter[] param, out ErrorCodes error)
        {
            // Stays Success unless the data call throws, so callers can tell failure only from
            // this flag or from a null reader.
            error = ErrorCodes.Success;
            MySqlDataReader dr = null;
            try
            {
                // The reader is returned open. Whoever receives it owns it and must close it, as
                // Get_Checkin_TableRows does once it has read the rows.
                dr = MemberCommonDAL.GetCheckinData(param);
            }
            catch (Exception ex)
            {
                // On an exception dr is still null, so the method returns null together with
                // Failure and does not rethrow.
                error = ErrorCodes.Failure;
                FFErrorLog.LogError(ex);
            }
            return dr;
        }

        /// <summary>
        /// Member Check In - Body
        /// </summary>
        public string FillMemberCheckin(string tenantid, string Memberid, string Checkoutdate, DateTimeOffset currentdate, out bool rowfounds)
        {
            // This assignment is overwritten by the out argument of Get_Checkin_TableRows below.
            // The header opens the table and this method closes it, so the three appends must stay
            // in this order.
            rowfounds = false;
            var body = new System.Text.StringBuilder();
            body.Append(Get_Checkin_TableHeader());
            body.Append(Get_Checkin_TableRows(tenantid, Memberid, Checkoutdate, currentdate, out rowfounds));
            body.Append("</table>");
            return body.ToString();
        }

        /// <summary>
        /// Member Check In - Table header
        /// </summary>
        private string Get_Checkin_TableHeader()
        {
            // Emits eight columns whose widths add up to 100% (15+13+12+12+12+15+13+8). The
            // empty-result message in Get_Checkin_TableRows spans colspan='8' to match this count.
            var strRetVal = new System.Text.StringBuilder();

            strRetVal.Append("<table cellspacing='0' cellpadding='0' border='0' width='100%' class='org-grd-head'>");
            strRetVal.Append("<tbody>");
            strRetVal.Append("<tr>");

            // product name / prod type
            strRetVal.Append("<th width='15%' valign='top'  align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Membership<br>");
            strRetVal.Append("Name</div>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");

            // Purchase At
            strRetVal.Append("<th width='13%' valign='top'  align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Purchase At<br>");
            strRetVal.Append("</div>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");

            // Activation Date
            strRetVal.Append("<th width='12%' valign='top'  align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Activation<br>");
            strRetVal.Append("Date</div>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");

            // Expiry Date
            strRetVal.Append("<th width='12%' valign='top' align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Expiry<br>");
            strRetVal.Append("Date</div>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");


            // Session Owner (comingsession_SessionOwner)
            strRetVal.Append("<th width='12%' valign='top'  align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Session<br>");
            strRetVal.Append("Owner</div>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");

            // Membership Status (comingsession_MembershipStatus)
            strRetVal.Append("<th width='15%' valign='top'  align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Membership<br>");
            strRetVal.Append("Status</div>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");

            // Time
            strRetVal.Append("<th width='13%' valign='top'  align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Time<br>");
            strRetVal.Append("</div>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");

            // Checkin
            strRetVal.Append("<th width='8%' valign='top'  align='left'>");
            strRetVal.Append("<div class='leftFloat cursor margtop5 margbot5 margleft2'>");
            strRetVal.Append("Checkin<br>");
            strRetVal.Append("<div class='collage leftFloat margtop4 margleft5 dwnarrico cursor'>&nbsp;</div>");
            strRetVal.Append("</th>");
            strRetVal.Append("</tr>");
            return strRetVal.ToString();
        }

        /// <summary>
        /// Member Check In - Table Rows
        /// </summary>
        private string Get_Checkin_TableRows(string tenantid, string Memberid, string Checkoutdate, DateTimeOffset currentdate, out bool rowfounds)
        {
            // Starts false so the first row gets class 'odd'. Each row flips the flag, so three
            // rows come out as odd, even, odd.
            bool oddEven = false;
            MySqlParameter[] param = new MySqlParameter[3];
            var strRetVal = new System.Text.StringBuilder("");
            rowfounds = false;

            // The three names must match what the data layer expects. @CheckInDate takes the
            // Checkoutdate argument as the string it was received as.
            param[0] = new MySqlParameter("@TenantId", tenantid);
            param[1] = new MySqlParameter("@MemberId", Memberid);
            param[2] = new MySqlParameter("@CheckInDate", Checkoutdate);

            ErrorCodes error;
            MySqlDataReader drMemberPkg = GetCheckinData(param, out error);

            // GetCheckinData returns null when the data layer throws, so a null reader is treated
            // like an empty one and shows the empty-table message.
            if (drMemberPkg != null && drMemberPkg.HasRows)
            {
                // Set as soon as the reader has any rows, even if every row is suspended and so
                // gets no check-in checkbox.
                rowfounds = true;

                while (drMemberPkg.Read())
                {
                    if (oddEven)
                    {
                        //Even Row
                        strRetVal.Append("<tr class='even'>");
                        oddEven = false;
                    }
                    else
                    {
                        //Odd Row
                        strRetVal.Append("<tr class='odd'>");
                        oddEven = true;
                    }

                    // product name / prod type
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div>");
                    // Free-text columns are HTML-encoded before being embedded. The date columns
                    // below are converted and formatted, not encoded.
                    strRetVal.Append(System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Prod_Name"])) + "</div>");
                    strRetVal.Append("</td>");

                    // Purchase At
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div>");
                    strRetVal.Append(System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Location"])) + "</div>");
                    strRetVal.Append("</td>");

                    // Activation Date = Mepi_activationDate
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div>");
                    // Formats with "dd-MMM-yyyy": two-digit day, abbreviated month name from the
                    // current culture, four-digit year. Convert.ToDateTime throws on a DBNull
                    // value, so the query must return a date here.
                    strRetVal.Append(Convert.ToDateTime(drMemberPkg["Mepi_activationDate"]).ToString("dd-MMM-yyyy") + "</div>");
                    strRetVal.Append("</td>");

                    // Expiry Date = Mepi_ExpiryDate
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div>");
                    strRetVal.Append(Convert.ToDateTime(drMemberPkg["Mepi_ExpiryDate"]).ToString("dd-MMM-yyyy") + "</div>");
                    strRetVal.Append("</td>");


                    // Session Owner (comingsession_SessionOwner)
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div>");
                    strRetVal.Append(System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["SessionOwnerName"])) + "</div>");
                    strRetVal.Append("</td>");

                    // Membership Status (comingsession_MembershipStatus)
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div>");
                    strRetVal.Append(System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Status"])) + "</div>");
                    strRetVal.Append("</td>");

                    // Time
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div>");
                    // The time box's id is 'membercheckin_time' plus the member product info id,
                    // which keeps it unique per row, and that same id is passed twice to
                    // validateTime. Its initial value is currentdate on a 12-hour clock, so 14:05
                    // shows as "02:05 PM" under an English culture.
                    strRetVal.Append("<input onchange=validateTime('membercheckin_time" + Convert.ToString(drMemberPkg["Mepi_MemberProductInfoId"]) + "','membercheckin_time" + Convert.ToString(drMemberPkg["Mepi_MemberProductInfoId"]) + "')  id='membercheckin_time" + Convert.ToString(drMemberPkg["Mepi_MemberProductInfoId"]) + "' name='membercheckin_time' type='text' class='inputtxt' size='8' value='" + currentdate.ToString("hh:mm tt") + "' />");
                    strRetVal.Append("</select></div>");
                    strRetVal.Append("</td>");

                    // memberCheckin Check
                    strRetVal.Append("<td valign='top' class='tdodd'>");
                    strRetVal.Append("<div align='center'>");
                    // The comparison lowercases the status, so "Suspended" and "SUSPENDED" both
                    // skip the checkbox. A suspended row still gets its closing cell and row tags
                    // below.
                    if (Convert.ToString(drMemberPkg["Status"]).ToLower() != "suspended")
                    {
                        // Each checkbox carries status, product type, product id, member id,
                        // tenant id and member product info id as custom attributes, so client
                        // script can read them from the checked boxes. Every checkbox shares the
                        // name chk_popup_membercheckin, and each id is 'chk' plus the info id.
                        strRetVal.Append("<input  status='" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Status"])) + "' ");
                        strRetVal.Append(" ProductType='" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Mepi_ProdType"])) + "' ");
                        strRetVal.Append(" ProductID='" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Mepi_ProductID"])) + "'");
                        strRetVal.Append(" Memberid='" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Mepi_MemberId"])) + "'");
                        strRetVal.Append(" Tenantid='" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Mepi_tenantId"])) + "'");
                        strRetVal.Append(" MemberProductInfoid='" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Mepi_MemberProductInfoId"])) + "'");
                        strRetVal.Append(" type='checkbox' id='chk" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(drMemberPkg["Mepi_MemberProductInfoId"])) + "' value='' name='chk_popup_membercheckin'></div>");
                    }
                    strRetVal.Append("</td>");
                    strRetVal.Append("</tr>");
                }
            }
            else
            {
                // Shown both for no rows and for a null reader. The message spans all eight header
                // columns after a blank odd row, which keeps the striping pattern.
                strRetVal.Append("<tr class='odd'><td valign='top' colspan='8'>&nbsp;</td></tr>");
                strRetVal.Append("<tr class='even'><td valign='top' colspan='8'>");
                strRetVal.Append("<div style='width:98%;' class='inftxt margbot5 padbot5'>");
                strRetVal.Append("<div class='margtop4 padbot4 infico collage leftFloat'></div>");
                strRetVal.Append("<div class='padtop5 padbot4 leftFloat margleft5'><strong>No valid membership found.</strong></div>");
                strRetVal.Append("<div class='cleardiv'></div>");
                strRetVal.Append("</div>");
                strRetVal.Append("</td>");
                strRetVal.Append("</tr>");
            }
            // Closes the open reader handed over by GetCheckinData. The null check covers the
            // failure path.
            if (drMemberPkg != null)
                drMemberPkg.Close();

            return strRetVal.ToString();
        }

        /// <summary>
        /// Both insert wrappers run inside the caller's transaction. Committing or rolling back is
        /// left to the caller.
        /// </summary>
        public static int Checkin_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return MemberCommonDAL.Checkin_Insert(tran, param);
        }
        public static int CheckinInsert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return MemberCommonDAL.CheckinInsert(tran, param);
        }

        /// <summary>
        /// Returns an open reader straight from the data layer. The caller must close it.
        /// </summary>
        public static MySqlDataReader GetFreezeStatus_onDate(MySqlParameter[] param)
        {
            return MemberCommonDAL.GetFreezeStatus_onDate(param);
        }

        /// <summary>
        /// Also hands back an open reader that the caller has to close.
        /// </summary>
        public static MySqlDataReader ValidateMembership_ByMemberProductInfoId(MySqlParameter[] param)
        {
            return MemberCommonDAL.ValidateMembership_ByMemberProductInfoId(param);
        }

        /// <summary>
        /// Returns the data layer's DataTable unchanged.
        /// </summary>
        public static DataTable MEMBERCOMMON_FIELDS(MySqlParameter[] param)
        {
            return MemberCommonDAL.MEMBERCOMMON_FIELDS(param);
        }

        public static DataTable CheckOTPskipsettings(MySqlParameter[] param)
        {
            return MemberCommonDAL.CheckOTPskipsettings(param);
        }

        public static DataTable CheckOTPskipsettings_checkbox(MySqlParameter[] param)
        {
            return MemberCommonDAL.CheckOTPskipsettings_checkbox(param);
        }

        public static DataTable CheckOTPskipsettings_CompanyLevel(MySqlParameter[] param)
        {
            return MemberCommonDAL.CheckOTPskipsettings_CompanyLevel(param);
        }

        /// <summary>
        /// Passes through to MemberCommonDAL.GlobalParameters_GetAll, whose name differs from this
        /// wrapper's.
        /// </summary>
        public static DataTable GlobalParametersGetAll(MySqlParameter[] param)
        {
            return MemberCommonDAL.GlobalParameters_GetAll(param);
        }

        /// <summary>
        /// Returns true when the lookup for this tenant and mobile number returns at least one row,
        /// and false when it returns none.
        /// </summary>
        public static bool CheckDuplicateMobileNo(int tenantid, string MobileNo)
        {
            bool retVal = false;
            DataTable dtMemberBasic;
            dtMemberBasic = MemberCommonDAL.CheckDuplicateMobileNo(tenantid, MobileNo);

            if (dtMemberBasic.Rows.Count > 0)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Same row-count test as CheckDuplicateMobileNo, but MemberId is also passed to the
        /// lookup.
        /// </summary>
        public static bool CheckDuplicateMobileNoNew(int tenantid, string MobileNo,string MemberId)
        {
            bool retVal = false;
            DataTable dtMemberBasic;
            dtMemberBasic = MemberCommonDAL.CheckDuplicateMobileNoNew(tenantid, MobileNo,MemberId);

            if (dtMemberBasic.Rows.Count > 0)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the whole DataSet from the data layer without interpreting it.
        /// </summary>
        public static DataSet CheckDuplicateMobileNoChanged(int tenantid, string MemberId)
        {
            return MemberCommonDAL.CheckDuplicateMobileNoChanged(tenantid, MemberId);
        }

        /// <summary>
        /// This overload runs inside the caller's transaction. The overload below calls the data
        /// layer without one. Both build their parameters through paramSavePhoto and return the
        /// Int64 the insert gives back.
        /// </summary>
        public Int64 SavePhoto(MySqlTransaction tran, int Memberid)
        {
            return MemberCommonDAL.Member_Images_Insert(tran, paramSavePhoto(Memberid));
        }

        public Int64 SavePhoto(int Memberid)
        {
            return MemberCommonDAL.Member_Images_Insert(paramSavePhoto(Memberid));
        }

        /// <summary>
        /// Parameters come from UpdateEnquiryParam, built from this instance's fields plus
        /// commonid, and the update runs in the caller's transaction.
        /// </summary>
        public int Update_MemberCommon(MySqlTransaction tran, int commonid)
        {
            int retVal = 0;
            retVal = MemberCommonDAL.UpdateMemberCommon(tran, UpdateEnquiryParam(commonid));
            return retVal;
        }

        /// <summary>
        /// Writes the enquiry type and source currently held on this instance, keyed by commonid.
        /// </summary>
        public void UpdateEnquiryHistory(MySqlTransaction tran, int commonid)
        {
            MemberCommonDAL.UpdateEnquiryHistory(tran, paramEnquiryHistory(commonid));
        }

        /// <summary>
        /// Inserts a record from this instance's fields inside the caller's transaction, returning
        /// the int the data layer reports.
        /// </summary>
        public int SaveEnquiry(MySqlTransaction tran)
        {
            int retVal = 0;
            retVal = MemberCommonDAL.InsertMemberCommon(tran, SaveEnquiryParam());
            return retVal;
        }

        /// <summary>
        /// Unlike SaveEnquiry, the parameters are built from the supplied MemberCommon_WebPurchase
        /// object and sent to a separate insert.
        /// </summary>
        public int SaveEnquiry_WebPurchase(MySqlTransaction tran, MemberCommon_WebPurchase oData)
        {
            int retVal = 0;
            retVal = MemberCommonDAL.InsertMemberCommon_webpurchase(tran, SaveEnquiryParam_Web(oData));
            return retVal;
        }
        /// <summary>
        /// Variant using its own parameter builder and insert call, again inside the caller's
        /// transaction.
        /// </summary>
        public int SaveEnquiry_POS(MySqlTransaction tran)
        {
            int retVal = 0;
            retVal = MemberCommonDAL.InsertMemberCommon_POS(tran, SaveEnquiryParam_POS());
            return retVal;
        }

        /// <summary>
        /// The history row is linked to the commonId the caller passes, with the other values taken
        /// from this instance.
        /// </summary>
        public int SaveEnquiryHistory(MySqlTransaction tran, int commonId)
        {
            int retVal = 0;
            retVal = MemberCommonDAL.InsertEnquiryHistory(tran, SaveEnquiryHistoryParam(commonId));
            return retVal;
        }

        public DataTable MemberCommon_All(int CommonId, int tenantid,string userid)
        {
            return MemberCommonDAL.MemberCommon_GetAll(CommonId, tenantid, userid);
        }
        public DataTable GetMemberType(int CommonId)
        {
            return MemberCommonDAL.GetMemberType(CommonId);
        }

        /// <summary>
        /// Enquiry History Param
        /// </summary> 
        public MySqlParameter[] paramEnquiryHistory(int commonId)
        {
            // The id goes in as @MemberId even though the argument is named commonId. The other
            // two values are read from the instance at call time.
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@MemberId", commonId);
            param[1] = new MySqlParameter("@enhi_EnquiryType", meco_EnquiryType);
            param[2] = new MySqlParameter("@enhi_Source", meco_Source);
            return param;
        }

        /// <summary>
        /// Save Photo Param
        /// </summary> 
        public MySqlParameter[] paramSavePhoto(int commonId)
        {
            // ImageExtension and meco_CreatedBy are read from the instance, so they must be set
            // before SavePhoto is called.
            MySqlParameter[] param = new MySqlParameter[5];
            param[0] = new MySqlParameter("@MemberId", commonId);
            param[1] = new MySqlParameter("@ImageExtension", ImageExtension);
            param[2] = new MySqlParameter("@UploadedBy", meco_CreatedBy);
            param[3] = new MySqlParameter("@TenantId", meco_tenantid);
            // The upload time is the current time in the tenant's own time zone, looked up from
            // meco_tenantid. The offset is then dropped through .DateTime before Common.ToDateTime
            // converts it.
            param[4] = new MySqlParameter("@CurrentDate", Common.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(Common.GetTenantTimeZone(meco_tenantid)).DateTime));
            return param;
        }

        /// <summary>
        /// Save Enquiry History
        /// </summary>
        public MySqlParameter[] SaveEnquiryHistoryParam(int commonId)
        {
            // Exactly 21 parameters, indexes 0 to 20. The comments and text1–text10 slots are
            // always sent with a null value, so only the instance's enquiry fields carry data.
            MySqlParameter[] param = new MySqlParameter[21];

            param[0] = new MySqlParameter("@enhi_commonId", commonId);
            param[1] = new MySqlParameter("@enhi_enquiryDate", meco_EnquiryDate);
            param[2] = new MySqlParameter("@enhi_tenantId", meco_tenantid);
            param[3] = new MySqlParameter("@enhi_Source", meco_Source);
            param[4] = new MySqlParameter("@enhi_EnquiryType", meco_EnquiryType);
            param[5] = new MySqlParameter("@enhi_PreferredWorkOuttime", meco_PreferredWorkOuttime);
            param[6] = new MySqlParameter("@enhi_HostuserID", meco_HostuserID);
            param[7] = new MySqlParameter("@enhi_FitnessGoal", meco_FitnessGoal);
            param[8] = new MySqlParameter("@enhi_Comments", null);
            param[9] = new MySqlParameter("@enhi_text1", null);
            param[10] = new MySqlParameter("@enhi_text2", null);
            param[11] = new MySqlParameter("@enhi_text3", null);
            param[12] = new MySqlParameter("@enhi_text4", null);
            param[13] = new MySqlParameter("@enhi_text5", null);
            param[14] = new MySqlParameter("@enhi_text6", null);
            param[15] = new MySqlParameter("@enhi_text7", null);
            param[16] = new MySqlParameter("@enhi_text8", null);
            param[17] = new MySqlParameter("@enhi_text9", null);
            param[18] = new MySqlParameter("@enhi_text10", null);
            param[19] = new MySqlParameter("@enhi_createdBy", meco_CreatedBy);

            // meco_CreatedDate is nullable. When present, only its clock time is sent, with the
            // offset dropped. When absent, the parameter goes out with a null value.
            if (meco_CreatedDate != null)
                param[20] = new MySqlParameter("@enhi_createdDate", meco_CreatedDate.Value.DateTime);
            else
                param[20] = new MySqlParameter("@enhi_createdDate", null);

            return param;
        }
    }
}
