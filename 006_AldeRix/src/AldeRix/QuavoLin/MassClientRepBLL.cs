/*
 * Turns the public properties into MySQL parameter arrays for MassClientRepDAL and turns the
 * tables it returns into HTML option markup for drop-down lists. Callers set the properties first
 * and then call a loader or update, because each parameter builder reads the property values at
 * the moment it runs, not when they were assigned. Loaders log errors and return empty results,
 * while the three update wrappers log and rethrow. The markup builders read the session language
 * and set the current thread's UI culture before fetching a localized "Select" or "All" label.
 * They then load centres through CenterGetAll or CenterGetAllNew and HTML-encode every id and name
 * they write.
 */
using AldeRix.QuavoLin.Helper;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Web;
using System.Linq;

namespace AldeRix.QuavoLin
{
  public  class MassClientRepBLL
    {
        #region "Declaration"
        public Int32 userid { get; set; }
        public Int32 tenantid { get; set; }
        /// <summary>
        /// String form of the tenant id, bound only by clientRepAllParam; the Int32 tenantid above
        /// is a separate value and setting one does not change the other.
        /// </summary>
        public String tenantsid { get; set; }
        public Int32 Memberid { get; set; }
        public Int32 hostId { get; set; }
        /// <summary>
        /// FromDate and ToDate stay strings here and are bound exactly as given, so any date format
        /// expected by the query has to be produced by the caller.
        /// </summary>
        public String FromDate { get; set; }
        public String ToDate { get; set; }
        public String ClientStatus { get; set; }
        public String Location { get; set; }
        public String pagesorting { get; set; }
        public String pagemode { get; set; }
        public Int32 PageIndex { get; set; }
        public Int32 PageSize { get; set; }
        /// <summary>
        /// Read only by clientRepUpdateParam, which binds it in the position the paged list binds
        /// PageIndex and PageSize.
        /// </summary>
        public int NoOfRecord { get; set; }
        public Int32 NewHostUserId { get; set; }
        /// <summary>
        /// If never assigned this holds default(DateTime), which is DateTime.MinValue, and that
        /// value is what gets handed to Common.ToDateTime.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public String Selected_Member { get; set; }
        #endregion 

        #region "Parameter"
        /// <summary>
        /// Each builder returns a fresh array sized exactly to its parameters; names must match
        /// what the DAL query expects, since a rename here breaks binding silently.
        /// </summary>
        public MySqlParameter[] CenterGetAllParam()
        {
            MySqlParameter[] param = new MySqlParameter[1];

            param[0] = new MySqlParameter("@userid", userid);

            return param;
        }
        public MySqlParameter[] clientRepParam()
        {
            MySqlParameter[] param = new MySqlParameter[1];

            param[0] = new MySqlParameter("@tenantId", tenantid);

            return param;
        }
        public MySqlParameter[] clientRepAllParam()
        {
            MySqlParameter[] param = new MySqlParameter[1];

            param[0] = new MySqlParameter("@tenantId", tenantsid);

            return param;
        }

        public MySqlParameter[] clientRepHistoryParam()
        {
            MySqlParameter[] param = new MySqlParameter[1];

            param[0] = new MySqlParameter("@MemberId", Memberid);


            return param;
        }

        /// <summary>
        /// Ten parameters for the paged client list: filters, sort settings, then PageIndex and
        /// PageSize last.
        /// </summary>
        public MySqlParameter[] clientParam()
        {
            MySqlParameter[] param = new MySqlParameter[10];

            param[0] = new MySqlParameter("@tenantId", tenantid);
            param[1] = new MySqlParameter("@hostId", hostId);
            param[2] = new MySqlParameter("@FromDate", FromDate);
            param[3] = new MySqlParameter("@ToDate", ToDate);
            param[4] = new MySqlParameter("@ClientStatus", ClientStatus);
            param[5] = new MySqlParameter("@Location", Location);
            param[6] = new MySqlParameter("@pagesorting", pagesorting);
            param[7] = new MySqlParameter("@pagemode", pagemode);
            param[8] = new MySqlParameter("@PageIndex", PageIndex);
            param[9] = new MySqlParameter("@PageSize", PageSize);


            return param;
        }

        /// <summary>
        /// Twelve parameters: the first eight mirror clientParam, then NoOfRecord replaces paging,
        /// and userid, NewHostUserId and CreatedDate are added for the reassignment.
        /// </summary>
        public MySqlParameter[] clientRepUpdateParam()
        {
            MySqlParameter[] param = new MySqlParameter[12];

            param[0] = new MySqlParameter("@tenantId", tenantid);
            param[1] = new MySqlParameter("@hostId", hostId);
            param[2] = new MySqlParameter("@FromDate", FromDate);
            param[3] = new MySqlParameter("@ToDate", ToDate);
            param[4] = new MySqlParameter("@ClientStatus", ClientStatus);
            param[5] = new MySqlParameter("@Location", Location);
            param[6] = new MySqlParameter("@pagesorting", pagesorting);
            param[7] = new MySqlParameter("@pagemode", pagemode);
            param[8] = new MySqlParameter("@NoOfRecord", NoOfRecord);
            param[9] = new MySqlParameter("@userid", userid);
            param[10] = new MySqlParameter("@NewHostUserId", NewHostUserId);
            param[11] = new MySqlParameter("@CreatedDate", Common.ToDateTime(CreatedDate));

            return param;
        }

        public MySqlParameter[] SelectedclientRepUpdateParam()
        {
            MySqlParameter[] param = new MySqlParameter[5];

            param[0] = new MySqlParameter("@tenantId", tenantid);
            param[1] = new MySqlParameter("@Members", Selected_Member);
            param[2] = new MySqlParameter("@userid", userid);
            param[3] = new MySqlParameter("@NewHostUserId", NewHostUserId);
            param[4] = new MySqlParameter("@CreatedDate", Common.ToDateTime(CreatedDate));
            return param;
        }
        public MySqlParameter[] SingleclientRepUpdateParam()
        {
            MySqlParameter[] param = new MySqlParameter[5];

            param[0] = new MySqlParameter("@tenantId", tenantid);
            param[1] = new MySqlParameter("@MemberId", Memberid);
            param[2] = new MySqlParameter("@userid", userid);
            param[3] = new MySqlParameter("@NewHostUserId", NewHostUserId);
            param[4] = new MySqlParameter("@CreatedDate", Common.ToDateTime(CreatedDate));
            return param;
        }

        #endregion

        #region "DataTable"
        /// <summary>
        /// On any exception the error is logged and an empty table is returned, so callers cannot
        /// tell a failure from a query with no rows. The other loaders below behave the same way;
        /// the updates log the exception and pass it on.
        /// </summary>
        public DataTable CenterGetAll()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassClientRepDAL.Center_GetAll(CenterGetAllParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }

        public DataTable CenterGetAllNew()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassClientRepDAL.Center_GetAllNew(CenterGetAllParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }

        /// <summary>
        /// Passes the caller's array straight through with no try/catch, so exceptions reach the
        /// caller without being logged here.
        /// </summary>
        public int ClientRep_Update_Ucl(MySqlParameter[] param)
        {
            return MassClientRepDAL.ClientRep_Update_Ucl(param);
        }

        /// <summary>
        /// Unlike the loaders, the bare throw rethrows after logging and keeps the original stack
        /// trace, so callers can detect a failed update.
        /// </summary>
        public DataTable MassClientRep_Update()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassClientRepDAL.MassClientRep_Update(clientRepUpdateParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
                throw;
            }
            return dt;
        }

        public DataTable Selected_MassClientRep_Update()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassClientRepDAL.Selected_MassClientRep_Update(SelectedclientRepUpdateParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
                throw;
            }
            return dt;
        }

        public DataTable ClientRep_Update()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassClientRepDAL.ClientRep_Update(SingleclientRepUpdateParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
                throw;
            }
            return dt;
        }

        #endregion

        #region "Dataset"
        /// <summary>
        /// error is set to Success before the query and is not changed in the catch block, so a
        /// caller sees Success together with an empty DataSet when loading fails.
        /// </summary>
        public DataSet ClientRepGetAll(out ErrorCodes error)
        {
            error = ErrorCodes.Success;

            DataSet dsClient = new DataSet();
            try
            {
                dsClient = MassClientRepDAL.ClientRep_GetAll(clientRepParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dsClient;
        }

        public DataSet GetAllClientRep()
        {
            DataSet dsClient = new DataSet();
            try
            {
                dsClient = MassClientRepDAL.ClientRepGetAll(clientRepAllParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dsClient;
        }
        #endregion
        //Change User level
        #region users
        public string GetAllClientRep(System.Data.DataTable dt)
        {
            // The resource page defaults to the standard report page and switches to the Edu page
            // only when the session language, lowercased, is exactly "eduforce".
            string currentPageName = "~/FollowupReport_ff.aspx";
            if ((System.Convert.ToString(HttpContext.Current.Session["userLanguage"]).ToLower() == "eduforce"))
            {
                currentPageName = "~/FollowupReport_Edu_ff.aspx";
            }
            // The culture is set before GetLocalResourceObject runs so the label comes from the
            // resources for that language.
            getUserLanguage(System.Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string SelectStr = System.Convert.ToString(HttpContext.GetLocalResourceObject(currentPageName, "Select"));
            string PriorUser = "";
            string NextUser = "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The placeholder option with value -1 is written even when the table has no rows.
            sb.Append("<option value='-1' >" + SelectStr + "</option>");
            // PriorUser and NextUser let each row decide whether it starts or ends a group; for
            // departments A, A, B the output opens A at row 0, closes it after row 1, then opens
            // and closes B at row 2 because the last row's NextUser is empty.
            for (int z = 0; (z <= (dt.Rows.Count - 1)); z++)
            {
                if ((z == (dt.Rows.Count - 1)))
                {
                    NextUser = "";
                }
                else
                {
                    NextUser = System.Convert.ToString(dt.Rows[(z + 1)]["user_Department"]);
                }

                if (System.Convert.ToString(dt.Rows[z]["user_Department"]) != PriorUser)
                {
                    sb.Append(("<optgroup runat='server' label='" + (Encode(dt.Rows[z]["user_Department"]) + "'>")));
                }
                // A user_status of 0 gets a black style and group=InActive; any other status is
                // tagged group=Active.
                if ((System.Convert.ToInt32(dt.Rows[z]["user_status"]) == 0))
                {
                    sb.Append(("<option style='color:black' value='" + (Encode(dt.Rows[z]["user_userId"]) + ("' group=InActive>" + (Encode(dt.Rows[z]["Client_Rep"]) + "</option>")))));
                }
                else
                {
                    sb.Append(("<option value='" + (Encode(dt.Rows[z]["user_userId"]) + ("' group=Active>" + (Encode(dt.Rows[z]["Client_Rep"]) + "</option>")))));
                }
                if (System.Convert.ToString(dt.Rows[z]["user_Department"]) != NextUser)
                {
                    sb.Append("</optgroup>");
                }
                PriorUser = System.Convert.ToString(dt.Rows[z]["user_Department"]);
            }
            sb.Append("</select>");
            return sb.ToString();
        }
        #endregion
        #region "Dataset"
        /// <summary>
        /// Same shape as ClientRepGetAll: error is set to Success up front and any load failure is
        /// only logged, leaving an empty DataSet.
        /// </summary>
        public DataSet ClientGetAll(out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataSet dsClient = new DataSet();
            try
            {
                dsClient = MassClientRepDAL.Client_GetAll(clientParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dsClient;
        }

        public DataTable ClientRepHistoryGetAll()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassClientRepDAL.ClientRep_History(clientRepHistoryParam());
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dt;
        }
        #endregion


        
        /// <summary>
        ///  To display dropdown
        /// </summary>
        /// <returns></returns>
        public string fillDropDown()
        {
            string currentPageName = "~/FollowupReport_ff.aspx";
            if ((System.Convert.ToString(HttpContext.Current.Session["userLanguage"]).ToLower() == "eduforce"))
            {
                currentPageName = "~/FollowupReport_Edu_ff.aspx";
            }
            getUserLanguage(System.Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string SelectStr = System.Convert.ToString(HttpContext.GetLocalResourceObject(currentPageName, "Select"));
            DataTable resultdt = new DataTable();
            StringBuilder sb = new StringBuilder("");
            // An empty centre table yields an empty string, without even the -1 placeholder,
            // because the placeholder is only written inside the loop at i == 0.
            resultdt = CenterGetAll();
            if ((resultdt.Rows.Count > 0))
            {
                for (int i = 0; (i <= (resultdt.Rows.Count - 1)); i++)
                {
                    // Both branches write the same centre option; the i == 0 branch exists only to
                    // put the placeholder first.
                    if ((i == 0))
                    {
                        sb.Append("<option  value='-1'>" + SelectStr + "</option>");
                        sb.Append(("<option  value='" + (Encode(resultdt.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(resultdt.Rows[i]["tent_Name"]) + "</option>")))));
                    }
                    else
                    {
                        sb.Append(("<option  value='" + (Encode(resultdt.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(resultdt.Rows[i]["tent_Name"]) + "</option>")))));
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// To display the dropdown
        /// </summary>
        /// <param name="tenantid"></param>
        /// <returns></returns>
        public string fillDropDown(string tenantid)
        {
            string currentPageName = "~/FollowupReport_ff.aspx";
            if ((System.Convert.ToString(HttpContext.Current.Session["userLanguage"]).ToLower() == "eduforce"))
            {
                currentPageName = "~/FollowupReport_Edu_ff.aspx";
            }
            getUserLanguage(System.Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string SelectStr = System.Convert.ToString(HttpContext.GetLocalResourceObject(currentPageName, "Select"));
            DataTable dt = new DataTable();
            DataTable dtresult = new DataTable();
            StringBuilder sb = new StringBuilder("");
            // Convert.ToInt32 throws on a non-numeric value or one outside the Int32 range. Zero
            // or a negative value lists every centre.
            if (Convert.ToInt32(tenantid) > 0)
            {
                dt = CenterGetAll();
                DataView view = new DataView(dt);
                // The id is concatenated into the filter expression; by this point Convert.ToInt32
                // has already accepted it as an integer.
                view.RowFilter = "tent_tenantId = " + tenantid;
                dtresult = view.ToTable();
            }
            else
            {
                dtresult = CenterGetAll();
            }
            if ((dtresult.Rows.Count > 0))
            {
                for (int i = 0; (i <= (dtresult.Rows.Count - 1)); i++)
                {
                    if ((i == 0))
                    {

                        sb.Append("<option  value='-1'>" + SelectStr + "</option>");

                        // Ids are compared as text, so an argument "07" would not select a row
                        // whose id converts to "7" even if the filter kept it.
                        if (System.Convert.ToString(tenantid) == System.Convert.ToString(dtresult.Rows[i]["tent_tenantId"]))
                        {
                            sb.Append(("<option selected='selected' value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                        else
                        {
                            sb.Append(("<option  value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                    }
                    else
                    {
                        if (System.Convert.ToString(tenantid) == System.Convert.ToString(dtresult.Rows[i]["tent_tenantId"]))
                        {
                            sb.Append(("<option selected='selected' value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                        else
                        {
                            sb.Append(("<option  value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// To change UIculture
        /// </summary>
        /// <param name="UserLanguage"></param>
        private void getUserLanguage(string UserLanguage)
        {
            string CurrLanguageName = null;
            CurrLanguageName = UserLanguage;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(CurrLanguageName);
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, and HtmlEncode escapes characters such
        /// as quotes and angle brackets, which keeps names and ids from ending the surrounding
        /// attribute or tag.
        /// </summary>
        private static string Encode(object value)
        {
            return HttpUtility.HtmlEncode(System.Convert.ToString(value));
        }

        /// <summary>
        ///  To display the dropdown
        /// </summary>
        /// <param name="tenantid"></param>
        /// <returns></returns>
        public string fillDropDown_Load(string tenantid)
        {
            string currentPageName = "~/FollowupReport_ff.aspx";
            if ((System.Convert.ToString(HttpContext.Current.Session["userLanguage"]).ToLower() == "eduforce"))
            {
                currentPageName = "~/FollowupReport_Edu_ff.aspx";
            }
            getUserLanguage(System.Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string SelectStr = System.Convert.ToString(HttpContext.GetLocalResourceObject(currentPageName, "All"));
            DataTable dt = new DataTable();
            DataTable dtresult = new DataTable();
            StringBuilder sb = new StringBuilder("");
            dtresult = CenterGetAll();
            if ((dtresult.Rows.Count > 0))
            {
                for (int i = 0; (i <= (dtresult.Rows.Count - 1)); i++)
                {
                    if ((i == 0))
                    {

                        sb.Append("<option  value='-1'>" + SelectStr + "</option>");

                        if (System.Convert.ToString(tenantid) == System.Convert.ToString(dtresult.Rows[i]["tent_tenantId"]))
                        {
                            sb.Append(("<option selected='selected' value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                        else
                        {
                            sb.Append(("<option  value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                    }
                    else
                    {
                        if (System.Convert.ToString(tenantid) == System.Convert.ToString(dtresult.Rows[i]["tent_tenantId"]))
                        {
                            sb.Append(("<option selected='selected' value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                        else
                        {
                            sb.Append(("<option  value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                    }
                }
            }
            return sb.ToString();
        }


        //Report For mass update
        public string fillDropDown_Load_New(string tenantid)
        {
            string currentPageName = "~/FollowupReport_ff.aspx";
            if ((System.Convert.ToString(HttpContext.Current.Session["userLanguage"]).ToLower() == "eduforce"))
            {
                currentPageName = "~/FollowupReport_Edu_ff.aspx";
            }
            getUserLanguage(System.Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string SelectStr = System.Convert.ToString(HttpContext.GetLocalResourceObject(currentPageName, "All"));
            DataTable dt = new DataTable();
            DataTable dtresult = new DataTable();
            StringBuilder sb = new StringBuilder("");
            dtresult = CenterGetAllNew();
            if ((dtresult.Rows.Count > 0))
            {
                for (int i = 0; (i <= (dtresult.Rows.Count - 1)); i++)
                {
                    if ((i == 0))
                    {

                        sb.Append("<option  value='-1'>" + SelectStr + "</option>");

                        if (System.Convert.ToString(tenantid) == System.Convert.ToString(dtresult.Rows[i]["tent_tenantId"]))
                        {
                            sb.Append(("<option selected='selected' value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                        else
                        {
                            sb.Append(("<option  value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                    }
                    else
                    {
                        if (System.Convert.ToString(tenantid) == System.Convert.ToString(dtresult.Rows[i]["tent_tenantId"]))
                        {
                            sb.Append(("<option selected='selected' value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                        else
                        {
                            sb.Append(("<option  value='" + (Encode(dtresult.Rows[i]["tent_tenantId"]) + ("'>" + (Encode(dtresult.Rows[i]["tent_Name"]) + "</option>")))));
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the ids from CenterGetAllNew joined by commas, for example 3, 8 and 12 become
        /// "3,8,12"; no rows gives an empty string and the tenantid argument plays no part.
        /// </summary>
        public String GetAllCenters(String tenantid)
        {
            
            DataTable dt = new DataTable();
            DataTable dtresult = new DataTable();
            StringBuilder sb = new StringBuilder("");
            dtresult = CenterGetAllNew();

            if ((dtresult.Rows.Count > 0))
            {
                for (int i = 0; (i <= (dtresult.Rows.Count - 1)); i++)
                {
                    if ((i == 0))
                    {
                        // Ids are appended raw with no HTML encoding, so the result is a plain
                        // list and not markup.
                        sb.Append(dtresult.Rows[i]["tent_tenantId"]);
                    }
                    else
                    {
                        sb.Append(",");
                        sb.Append(dtresult.Rows[i]["tent_tenantId"]);
                    }
                }
            }
            return sb.ToString();
        }


        //To get the client rep
        public DataSet GetClientRepInfo(MySqlParameter[] param)
        {
            DataSet dscourse = new DataSet();
            try
            {
                dscourse = MassClientRepDAL.GetClientRepInfo(param);
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            return dscourse;
        }
    }
}
