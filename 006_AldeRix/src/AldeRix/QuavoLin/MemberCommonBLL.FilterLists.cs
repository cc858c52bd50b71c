/*
 * Builds the HTML fragments behind the member and follow-up filter screens: `<option>` lists for
 * tenants, cities, states, account managers and users, a colour legend table, and a
 * personal-information form. Most builders take a DataTable, optionally filter it with a DataView
 * on `user_status`, and walk the rows in order, HTML-encoding each value into a StringBuilder. The
 * user lists nest options in `<optgroup>` blocks by comparing each row's `user_Department` with
 * the previous and next rows. Several methods call into the data layer with MySqlParameter arrays
 * and then feed the result to the same builders. Every method that reads
 * `HttpContext.Current.Session` or page-local resources needs a live ASP.NET request.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Text;
using System.Web;
using AldeRix.MasterBusinessLogic.Helper;
using AldeRix.AldeRixBLL;


namespace AldeRix.QuavoLin
{

    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Returns tenant `&lt;option&gt;` tags for a centre dropdown, or an empty string when `dt`
        /// has no rows. A null `tenantid` makes the leading "All" option (value -1) the selected
        /// one. A non-null `tenantid` selects the row whose `tent_tenantId` matches it. The "All"
        /// text is the local resource "All" of `~/ClientForm.aspx`.
        /// </summary>
        public static string PopulateCenters(DataTable dt, string tenantid)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            StringBuilder str = new StringBuilder("");


            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        // With no tenant chosen, "All" is the preselected entry. This branch runs
                        // only while handling row 0, so "All" is written once, ahead of every
                        // tenant.
                        if (tenantid == null)
                        {
                            str.Append("<option selected='selected'  value='-1'>" + _OptionAll + "</option>");
                        }
                        else
                        {
                            // With a tenant chosen, "All" is offered only when there is something
                            // to choose between. For example, one row plus tenantid "7" gives just
                            // the tenant option, while rows 3 and 7 plus tenantid "7" give All, 3,
                            // and 7 with 7 selected.
                            if (dt.Rows.Count > 1)
                            {
                                str.Append("<option  value='-1'>" + _OptionAll + "</option>");
                            }
                        }

                        // The tenant id is compared as a string with the row's id, so "7" matches
                        // a numeric 7 from the database. Any row can be the selected one,
                        // including row 0.
                        if (Convert.ToString(tenantid) == Convert.ToString(dt.Rows[i]["tent_tenantId"]))
                        {
                            str.Append("<option selected='selected' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_tenantId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_Name"])
                                   + "</option>");
                        }
                        else
                        {
                            str.Append("<option  value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_tenantId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_Name"])
                                   + "</option>");
                        }

                    }
                    else
                    {
                        if (Convert.ToString(tenantid) == Convert.ToString(dt.Rows[i]["tent_tenantId"]))
                        {
                            str.Append("<option selected='selected' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_tenantId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_Name"])
                                   + "</option>");
                        }
                        else
                        {
                            str.Append("<option  value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_tenantId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_Name"])
                                   + "</option>");
                        }
                    }
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Returns city `&lt;option&gt;` tags: an "All" option (value -1) followed by one option
        /// per row, with the value from `tent_city` and the text from `cima_cityName`. No option is
        /// marked selected. An empty table yields an empty string with no "All".
        /// </summary>
        public static string PopulateCity(DataTable dt)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            StringBuilder str = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        // "All" is emitted together with the first row, so it appears only when at
                        // least one city exists.
                        str.Append("<option  value='-1'>" + _OptionAll + "</option>");
                        str.Append("<option  value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_city"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["cima_cityName"])
                                + "</option>");
                    }
                    else
                    {
                        str.Append("<option  value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_city"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["cima_cityName"])
                                + "</option>");
                    }
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Same shape as PopulateCity, but the value comes from `tent_state` and the text from
        /// `stma_stateName`. The "All" option (value -1) is written only when the table has rows,
        /// and nothing is preselected.
        /// </summary>
        public static string PopulateState(DataTable dt)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            StringBuilder str = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        str.Append("<option  value='-1'>" + _OptionAll + "</option>");
                        str.Append("<option  value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_state"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["stma_stateName"])
                                + "</option>");
                    }
                    else
                    {
                        str.Append("<option  value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_state"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["stma_stateName"])
                                + "</option>");
                    }
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Returns account-manager `&lt;option&gt;` tags: "All" (value -1) first, then one option
        /// per row, valued by `tent_AccountManager` and labelled by `AccountManager`. An empty
        /// table gives an empty string.
        /// </summary>
        public static string PopulateAccountManager(DataTable dt)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            StringBuilder str = new StringBuilder("");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        str.Append("<option  value='-1'>" + _OptionAll + "</option>");
                        // Each manager option carries an inline `onChange` handler calling the
                        // page script `GetCheckedVal` with the option element; the "All" option
                        // has none.
                        str.Append("<option onChange=\"GetCheckedVal(this);\" value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_AccountManager"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["AccountManager"])
                                + "</option>");
                    }
                    else
                    {
                        str.Append("<option onChange=\"GetCheckedVal(this);\"  value='" + HttpUtility.HtmlEncode(dt.Rows[i]["tent_AccountManager"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["AccountManager"])
                                + "</option>");
                    }
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Loads the follow-up filter data for the tenant held in this instance's `meco_tenantid`,
        /// which must be set before the call. `error` is set to Success up front and is not changed
        /// afterwards.
        /// </summary>
        public DataSet FollowupFilterData_GetAll(out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataSet datatable = new DataSet();
            try
            {
                datatable = FollowUpDAL.FollowupFilterData_GetAll(FollowupFilterDataParam());
            }
            catch (Exception ex)
            {
                // A failure in the data call is logged and swallowed. The caller then receives the
                // empty DataSet created above rather than an exception, so callers must be ready
                // for a DataSet with no tables.
                Helper.FFErrorLog.LogError(ex);
            }
            return datatable;
        }

        public MySqlParameter[] FollowupFilterDataParam()
        {
            MySqlParameter[] para = new MySqlParameter[1];

            //Creating New Parameter
            para[0] = new MySqlParameter("@tenantid", meco_tenantid);

            return para;
        }

        /// <summary>
        /// Returns a "comment added by" user list, grouped by department, for either active users
        /// (`_status == "active"`, status 1) or, for any other value including null, inactive users
        /// (status 0). Each option is valued by `user_userId` and labelled by `CommentAddedby`. The
        /// list always starts with an "All" option (value -1), even when no users remain after
        /// filtering.
        /// </summary>
        public string CreateCommentAddedby(DataTable dttemp, string _status)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            DataTable dt = new DataTable();
            DataView dataview = new DataView(dttemp);
            string filter = "";

            // Only the exact lowercase string "active" selects status 1. "Active" or "all" fall
            // through to the inactive filter.
            if (_status == "active")
            {
                filter = "user_status = 1";
            }
            else
            {
                filter = "user_status = 0";
            }
            dataview.RowFilter = filter;
            dt = dataview.ToTable();
            string _previous = "";
            string _nextValue = "";
            StringBuilder actstr = new StringBuilder();
            actstr.Append("<option value='-1' >" + _OptionAll + "</option>");
            // DataView.ToTable keeps the view's row order, so departments form one optgroup only
            // when `dttemp` already arrives sorted by department. For example, departments A, A, B
            // produce two groups (A with two options, B with one). Departments A, B, A produce
            // three groups, with two separate A groups.
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                // Looks one row ahead so the group can be closed on its last member. On the final
                // row the look-ahead is an empty string, which closes the last open group.
                if (i != (dt.Rows.Count - 1))
                {
                    _nextValue = Convert.ToString(dt.Rows[i + 1]["user_Department"]);
                }
                else
                {
                    _nextValue = "";
                }
                // Opens a new group whenever the department differs from the previous row's.
                // `_previous` starts empty, so the first row always opens a group unless its
                // department is itself empty.
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _previous)
                {
                    actstr.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_Department"]) + "'>");
                }
                // `user_status` is converted to an int here, so a non-numeric status would throw.
                // Inactive rows get black text and the attribute `group=InActive`, and active rows
                // get `group=Active`, which the page can read back.
                if (Convert.ToInt32(dt.Rows[i]["user_status"]) == 0)
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "' group=InActive>" + HttpUtility.HtmlEncode(dt.Rows[i]["CommentAddedby"])
                  + "</option>");
                }
                else
                {
                    actstr.Append("<option value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "' group=Active>" + HttpUtility.HtmlEncode(dt.Rows[i]["CommentAddedby"])
                        + "</option>");
                }
                // Closes the current group when the next row belongs to a different department or
                // when this is the last row.
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _nextValue)
                {
                    actstr.Append("</optgroup>");
                }
                _previous = Convert.ToString(dt.Rows[i]["user_Department"]);

            }
            return actstr.ToString();
        }

        /// <summary>
        /// Works like CreateCommentAddedby, with labels from the `Createdby` column, but `_status`
        /// has three outcomes. "active" keeps status 1, "alldata" applies no filter and returns
        /// every user, and anything else keeps status 0. The RowFilter is set inside each branch so
        /// that the "alldata" path leaves the view unfiltered.
        /// </summary>
        public string Createdby(DataTable dttemp, string _status)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            DataTable dt = new DataTable();
            DataView dataview = new DataView(dttemp);
            string filter = "";

            if (_status == "active")
            {
                filter = "user_status = 1";
                dataview.RowFilter = filter;
            }
            else if (_status == "alldata")
            {

            }
            else
            {
                filter = "user_status = 0";
                dataview.RowFilter = filter;
            }

            // With "alldata", active and inactive users of one department share a group. Their
            // `group` attributes still tell them apart per option.
            dt = dataview.ToTable();
            string _previous = "";
            string _nextValue = "";
            StringBuilder actstr = new StringBuilder();
            actstr.Append("<option value='-1' >" + _OptionAll + "</option>");
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                if (i != (dt.Rows.Count - 1))
                {
                    _nextValue = Convert.ToString(dt.Rows[i + 1]["user_Department"]);
                }
                else
                {
                    _nextValue = "";
                }
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _previous)
                {
                    actstr.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_Department"]) + "'>");
                }
                if (Convert.ToInt32(dt.Rows[i]["user_status"]) == 0)
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "' group=InActive>" + HttpUtility.HtmlEncode(dt.Rows[i]["Createdby"])
                  + "</option>");
                }
                else
                {
                    actstr.Append("<option value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "' group=Active>" + HttpUtility.HtmlEncode(dt.Rows[i]["Createdby"])
                        + "</option>");
                }
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _nextValue)
                {
                    actstr.Append("</optgroup>");
                }
                _previous = Convert.ToString(dt.Rows[i]["user_Department"]);

            }
            return actstr.ToString();
        }

        public string CreateCustomerOwner(int tenantid, string status)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            DataTable dt;
            MySqlParameter[] para = new MySqlParameter[2];
            //Creating New Parameter
            para[0] = new MySqlParameter("@tenantid", Convert.ToInt32(tenantid));
            // The `@club` parameter is passed as null, so the club value is left to whatever the
            // stored routine does with a null argument.
            para[1] = new MySqlParameter("@club", null);
            dt = MemberCommonDAL.ClientRepNew_GetAll(para);
            DataTable dtview = new DataTable();
            DataView dataview = new DataView(dt);
            string filter = "";
            // The filter relies on the result set having a `user_status` column;
            // DataView.RowFilter throws if the column is missing.
            if (status == "active")
            {
                filter = "user_status = 1";
            }
            else
            {
                filter = "user_status = 0";
            }
            dataview.RowFilter = filter;
            dtview = dataview.ToTable();
            string _previous = "";
            string _nextValue = "";
            StringBuilder actstr = new StringBuilder();
            actstr.Append("<option value='-1' >" + _OptionAll + "</option>");
            for (int i = 0; i <= dtview.Rows.Count - 1; i++)
            {
                if (i != (dtview.Rows.Count - 1))
                {
                    _nextValue = Convert.ToString(dtview.Rows[i + 1]["user_Department"]);
                }
                else
                {
                    _nextValue = "";
                }
                if (Convert.ToString(dtview.Rows[i]["user_Department"]) != _previous)
                {
                    actstr.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_Department"]) + "'>");
                }
                // Both branches write the same black-text option from `user_userId` and
                // `UsreName`, so active and inactive entries look alike in this list.
                if (Convert.ToString(dtview.Rows[i]["user_status"]) == "0")
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dtview.Rows[i]["UsreName"])
                  + "</option>");
                }
                else
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dtview.Rows[i]["UsreName"])
                 + "</option>");
                }

                if (Convert.ToString(dtview.Rows[i]["user_Department"]) != _nextValue)
                {
                    actstr.Append("</optgroup>");
                }
                _previous = Convert.ToString(dtview.Rows[i]["user_Department"]);
            }
            return actstr.ToString();
        }

        /// <summary>
        /// Builds the department-grouped user list from a table the caller already holds, keeping
        /// status 1 for "active" and status 0 otherwise. Values come from `user_userId` and labels
        /// from `UsreName`.
        /// </summary>
        public string CreateCustomerOwner(DataTable dttemp, string status)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            DataTable dt = new DataTable();
            DataView dataview = new DataView(dttemp);
            string filter = "";
            if (status == "active")
            {
                filter = "user_status = 1";
            }
            else
            {
                filter = "user_status = 0";
            }
            dataview.RowFilter = filter;
            dt = dataview.ToTable();
            string _previous = "";
            string _nextValue = "";
            StringBuilder actstr = new StringBuilder();
            // Unlike the tenant-id overload, the leading "All" option is marked selected, so the
            // dropdown defaults to no owner filter.
            actstr.Append("<option value='-1' selected=selected>" + _OptionAll + "</option>");
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                if (i != (dt.Rows.Count - 1))
                {
                    _nextValue = Convert.ToString(dt.Rows[i + 1]["user_Department"]);
                }
                else
                {
                    _nextValue = "";
                }
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _previous)
                {
                    actstr.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_Department"]) + "'>");
                }
                if (Convert.ToString(dt.Rows[i]["user_status"]) == "0")
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["UsreName"])
                  + "</option>");
                }
                else
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["UsreName"])
                 + "</option>");
                }

                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _nextValue)
                {
                    actstr.Append("</optgroup>");
                }
                _previous = Convert.ToString(dt.Rows[i]["user_Department"]);
            }
            return actstr.ToString();
        }

        /// <summary>
        /// Same as the DataTable CreateCustomerOwner overload, but it adds a second catch-all entry
        /// with value -2, placed right after "All" (-1). That entry stands for every user in the
        /// chosen status group. Its text is the resource "All Active" or "All In-Active" from
        /// `~/ClientForm.aspx`.
        /// </summary>
        public string CreateCustomerOwner_CDR(DataTable dttemp, string status)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            DataTable dt = new DataTable();
            DataView dataview = new DataView(dttemp);
            string filter = "";
            string _filteroption = "";
            // The -2 caption follows the same test as the row filter, so the caption always
            // matches the users that are listed.
            if (status == "active")
            {
                filter = "user_status = 1";
                _filteroption = "<option value='-2'>" + Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All Active")) + "</option>";
            }
            else
            {
                filter = "user_status = 0";
                _filteroption = "<option value='-2'>" + Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All In-Active")) + "</option>";
            }
            dataview.RowFilter = filter;
            dt = dataview.ToTable();
            string _previous = "";
            string _nextValue = "";
            StringBuilder actstr = new StringBuilder();
            // Order of the fixed entries is "All" (selected, -1), then the -2 status entry, then
            // the grouped users.
            actstr.Append("<option value='-1' selected=selected>" + _OptionAll + "</option>");
            actstr.Append(_filteroption);

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                if (i != (dt.Rows.Count - 1))
                {
                    _nextValue = Convert.ToString(dt.Rows[i + 1]["user_Department"]);
                }
                else
                {
                    _nextValue = "";
                }
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _previous)
                {
                    actstr.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_Department"]) + "'>");
                }
                if (Convert.ToString(dt.Rows[i]["user_status"]) == "0")
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["UsreName"])
                  + "</option>");
                }
                else
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["UsreName"])
                 + "</option>");
                }

                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _nextValue)
                {
                    actstr.Append("</optgroup>");
                }
                _previous = Convert.ToString(dt.Rows[i]["user_Department"]);
            }
            return actstr.ToString();
        }

        /// <summary>
        /// Builds the department-grouped user list from every row of `dttemp`. `status` is accepted
        /// but not used for filtering. "All" (value -1) is preselected, and entries are valued by
        /// `user_userId` and labelled by `UsreName`.
        /// </summary>
        public string CreateRequestedBy_CompanyLevel(DataTable dttemp, string status)
        {
            String strFileName = "~/ClientForm.aspx";
            string Language = MasterBAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionAll = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "All"));
            DataTable dt = new DataTable();
            DataView dataview = new DataView(dttemp);
            // The DataView has no RowFilter, so ToTable simply copies all rows in their current
            // order. Grouping by department is contiguous only when the input is already sorted
            // that way.
            dt = dataview.ToTable();
            string _previous = "";
            string _nextValue = "";
            StringBuilder actstr = new StringBuilder();
            actstr.Append("<option value='-1' selected=selected>" + _OptionAll + "</option>");
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                if (i != (dt.Rows.Count - 1))
                {
                    _nextValue = Convert.ToString(dt.Rows[i + 1]["user_Department"]);
                }
                else
                {
                    _nextValue = "";
                }
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _previous)
                {
                    actstr.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_Department"]) + "'>");
                }
                if (Convert.ToString(dt.Rows[i]["user_status"]) == "0")
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["UsreName"])
                  + "</option>");
                }
                else
                {
                    actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dt.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dt.Rows[i]["UsreName"])
                 + "</option>");
                }

                if (Convert.ToString(dt.Rows[i]["user_Department"]) != _nextValue)
                {
                    actstr.Append("</optgroup>");
                }
                _previous = Convert.ToString(dt.Rows[i]["user_Department"]);
            }
            return actstr.ToString();
        }

        /// <summary>
        /// Returns the `user_userId` values of the active ("active", status 1) or inactive (any
        /// other value, status 0) users as a comma-separated string with no spaces. For example,
        /// ids 5 and 9 give "5,9", and an empty result gives "".
        /// </summary>
        public string GetClientActiveInActiveCR(DataTable dttemp, string status)
        {
            DataTable dt = new DataTable();
            DataView dataview = new DataView(dttemp);
            string filter = "";
            if (status == "active")
            {
                filter = "user_status = 1";
            }
            else
            {
                filter = "user_status = 0";
            }
            dataview.RowFilter = filter;
            dt = dataview.ToTable();

            string data = "";
            // The first id is written bare and each later one is prefixed with a comma, so there
            // is no leading or trailing separator.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    data = dt.Rows[i]["user_userId"].ToString();
                }
                else
                {
                    data = data + "," + dt.Rows[i]["user_userId"].ToString();
                }
            }
            return data;
        }

        /// <summary>
        /// Renders follow-up types as a three-column legend table. Each cell has a div whose CSS
        /// class is the row's `foma_colour`, followed by the `foma_FollowupType` text. Each table
        /// row holds three consecutive data rows, and cells past the end are written with an empty
        /// class and text so every row has three cells.
        /// </summary>
        public string GetLegend(DataTable dt)
        {
            StringBuilder strlegend = new StringBuilder();
            strlegend = strlegend.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='legentab'>");
            // The loop index is also advanced inside the body: after the first and second cells,
            // and then by the for statement after the third. Each pass therefore consumes three
            // data rows. For example, five rows give table row one with rows 0, 1, 2, and table
            // row two with rows 3, 4 and one blank cell. The loop then ends at i = 6.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strlegend = strlegend.Append("<tr class='legtds'>");
                if (i <= dt.Rows.Count - 1)
                {
                    strlegend = strlegend.Append("<td width='33%' valign='top'>");
                    strlegend = strlegend.Append("<div class='");
                    strlegend = strlegend.Append(HttpUtility.HtmlEncode(dt.Rows[i]["foma_colour"]));
                    strlegend = strlegend.Append(" leftFloat margright7'>");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("<div class='leftFloat'>");
                    strlegend = strlegend.Append(HttpUtility.HtmlEncode(dt.Rows[i]["foma_FollowupType"]));
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("</td>");
                    // Advances to the data row for the second column of the same table row.
                    i++;
                }
                else
                {


                    strlegend = strlegend.Append("<td width='33%' valign='top'>");
                    strlegend = strlegend.Append("<div class='");
                    strlegend = strlegend.Append("");
                    strlegend = strlegend.Append(" leftFloat margright7'>");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("<div class='leftFloat'>");
                    strlegend = strlegend.Append("");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("</td>");

                }
                // Re-checks the bound after the increment, because the table may have run out
                // partway through a row.
                if (i <= dt.Rows.Count - 1)
                {
                    strlegend = strlegend.Append("<td width='33%' valign='top'>");
                    strlegend = strlegend.Append("<div class='");
                    strlegend = strlegend.Append(HttpUtility.HtmlEncode(dt.Rows[i]["foma_colour"]));
                    strlegend = strlegend.Append(" leftFloat margright7'>");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("<div class='leftFloat'>");
                    strlegend = strlegend.Append(HttpUtility.HtmlEncode(dt.Rows[i]["foma_FollowupType"]));
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("</td>");
                    i++;
                }
                else
                {


                    strlegend = strlegend.Append("<td width='33%' valign='top'>");
                    strlegend = strlegend.Append("<div class='");
                    strlegend = strlegend.Append("");
                    strlegend = strlegend.Append(" leftFloat margright7'>");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("<div class='leftFloat'>");
                    strlegend = strlegend.Append("");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("</td>");

                }
                // The third cell does not increment i itself; the for statement's i++ moves on to
                // the first cell of the next table row.
                if (i <= dt.Rows.Count - 1)
                {
                    strlegend = strlegend.Append("<td width='34%' valign='top'>");
                    strlegend = strlegend.Append("<div class='");
                    strlegend = strlegend.Append(HttpUtility.HtmlEncode(dt.Rows[i]["foma_colour"]));
                    strlegend = strlegend.Append(" leftFloat margright7'>");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("<div class='leftFloat'>");
                    strlegend = strlegend.Append(HttpUtility.HtmlEncode(dt.Rows[i]["foma_FollowupType"]));
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("</td>");

                }
                else
                {
                    // A blank third cell is given width 33%, while a filled third cell is given
                    // 34%.
                    strlegend = strlegend.Append("<td width='33%' valign='top'>");
                    strlegend = strlegend.Append("<div class='");
                    strlegend = strlegend.Append("");
                    strlegend = strlegend.Append(" leftFloat margright7'>");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("<div class='leftFloat'>");
                    strlegend = strlegend.Append("");
                    strlegend = strlegend.Append("</div>");
                    strlegend = strlegend.Append("</td>");
                }
                strlegend = strlegend.Append("</tr>");
            }
            strlegend = strlegend.Append("</table>");
            return strlegend.ToString();
        }

        /// <summary>
        /// Builds the personal-information entry form for a tenant from field metadata returned by
        /// `MEMBERCOMMON_FIELDS_ENQUIRYPOS`. The form HTML, the first value of table 1, the first
        /// value of table 2, and table 4's `tent_mobiledigit` and `tent_phonedigit` are joined with
        /// the separator "#@@#". The caller must split on that separator and expect five parts in
        /// this order.
        /// </summary>
        public static string CreatePersonalInfo_POS_Dynamic(string tenantid)
        {
            DataTable dtlist = new DataTable();
            DataSet dsdefaults = new DataSet();
            DataTable DtSelClub = new DataTable();
            DataTable DtAge = new DataTable();
            MySqlParameter[] para = new MySqlParameter[1];
            para[0] = new MySqlParameter("@tenantid", tenantid);
            // The returned DataSet must contain at least five tables, with table 4 holding at
            // least one row. Index access below throws otherwise.
            dsdefaults = MemberCommonDAL.MEMBERCOMMON_FIELDS_ENQUIRYPOS(para);
            // Table 3 lists the form fields in display order with `Field_Name`, `Field_Caption`,
            // `REQ_VALIDATE` and `ControlType`. Tables 1 and 2 supply the single values returned
            // after the form.
            dtlist = dsdefaults.Tables[3];
            DtSelClub = dsdefaults.Tables[1];
            DtAge = dsdefaults.Tables[2];
            StringBuilder strper = new StringBuilder();
            strper = strper.Append("<div class='margleft10 margtop10 margright15'>");
            strper = strper.Append("<div class='brwnpatch'>");
            strper = strper.Append("<div class='padtop9 padleft10'>");
            strper = strper.Append("<div class='brwntrngl-right leftFloat margtop3 collage'>");
            strper = strper.Append("</div>");
            strper = strper.Append("<div class='leftFloat padleft5'>");
            strper = strper.Append("<strong>");
            strper = strper.Append("Personal Information");
            strper = strper.Append("</strong>");
            strper = strper.Append("</div>");
            strper = strper.Append("</div>");
            strper = strper.Append("</div>");
            strper = strper.Append("</div>");
            strper = strper.Append("<div style=' padding:20px 30px 20px 41px;'>");
            strper = strper.Append("<table width='100%' border='0' cellpadding='0' cellspacing='0'>");

            // Lays out fields three per table row by starting a new `<tr>` at every index
            // divisible by 3. A field named `meco_idtype` instead forces a row break before it and
            // closes its own row after it. That row also gets an extra "ID number" text box with
            // id `meco_NationalIn`.
            for (int i = 0; i < dtlist.Rows.Count; i++)
            {

                // Row 0 only opens the first `<tr>`. Later rows close and reopen one before
                // `meco_idtype` or at every third index; `meco_idtype` is checked first, so it
                // breaks the row regardless of its index.
                if (i == 0)
                {
                    strper = strper.Append("<tr>");
                }
                else if (dtlist.Rows[i]["Field_Name"].ToString().ToLower() == "meco_idtype")
                {
                    strper = strper.Append("</tr>");
                    strper = strper.Append("<tr>");

                }
                else if (i % 3 == 0)
                {

                    strper = strper.Append("</tr>");
                    strper = strper.Append("<tr>");

                }
                // Fields among the first three get no `padtop20` top padding, so the first visual
                // row sits flush. When `meco_idtype` is one of the first three, an extra `<tr>` is
                // written before its cell.
                if (i < 3)
                {
                    if (dtlist.Rows[i]["Field_Name"].ToString().ToLower() == "meco_idtype")
                    {
                        strper = strper.Append("<tr>");
                    }
                    strper = strper.Append("<td valign='top' width='310' align='right'>");
                }
                else
                {
                    strper = strper.Append("<td valign='top' class='padtop20' width='310' align='right'>");
                }
                strper = strper.Append("<div class='leftFloat' style='width:80px;'>");
                strper = strper.Append(HttpUtility.HtmlEncode(dtlist.Rows[i]["Field_Caption"].ToString()));
                strper = strper.Append("</div>");
                strper = strper.Append("<div class='margleft18 leftFloat'>");

                // Only fields whose `REQ_VALIDATE` reads "true" (case-insensitive) get an input
                // control; for any other field only the caption is written, with an empty control
                // div.
                if (dtlist.Rows[i]["REQ_VALIDATE"].ToString().ToLower() == "true")
                {
                    if (dtlist.Rows[i]["ControlType"].ToString() == "dropdown")
                    {
                        strper = strper.Append("<select id='" + HttpUtility.HtmlEncode(dtlist.Rows[i]["Field_Name"].ToString()) + "' class='input-red-smp pad3' style='width:148px;' onchange=\"DropdownChange(this);\" name='" + HttpUtility.HtmlEncode(dtlist.Rows[i]["Field_Name"].ToString()) + "'>");

                        // Dropdown fields are filled by field name. `meco_clientlanguage` uses
                        // Populateclientlanguage_static, `meco_idtype` uses Get_MemberIDType, and
                        // any other dropdown gets the customer-owner list. `tenantid` is parsed
                        // with Convert.ToInt32, so a non-numeric tenant id throws here.
                        if (dtlist.Rows[i]["Field_Name"].ToString().ToLower() == "meco_clientlanguage")
                        {
                            strper = strper.Append(Populateclientlanguage_static(Convert.ToInt32(tenantid), 0));
                        }

                        else if (dtlist.Rows[i]["Field_Name"].ToString().ToLower() == "meco_idtype")
                        {
                            strper = strper.Append(Get_MemberIDType(Convert.ToInt32(tenantid)));
                        }

                        else
                        {
                            // The customer-owner options come from the single-argument
                            // CreateCustomerOwner, which appends its own closing `</select>`. That
                            // tag is written in addition to the one on the next line.
                            strper = strper.Append(CreateCustomerOwner(Convert.ToInt32(tenantid)));
                        }

                        strper = strper.Append("</select>");
                    }
                    else if (dtlist.Rows[i]["ControlType"].ToString() == "email")
                    {

                        strper = strper.Append("<input type='text' value='' style='width:140px;' class='input-red-smp pad3' id='");
                        strper = strper.Append(HttpUtility.HtmlEncode(dtlist.Rows[i]["Field_Name"].ToString()));
                        strper = strper.Append("' onblur=\"ValidateTxtIsFilled(this,'orange');\">");
                        strper = strper.Append("<div class='cleardiv'></div>");
                        strper = strper.Append("<div class='margtop8 leftFloat'>");
                        strper = strper.Append("<input id='chkNoEmail' type='checkbox' value='' class='resmarpad' /> ");
                        strper = strper.Append(" No Email");
                        strper = strper.Append("</div>");
                    }
                    else
                    {
                        strper = strper.Append("<input type='text' value='' style='width:140px;' class='input-red-smp pad3' id='");
                        strper = strper.Append(HttpUtility.HtmlEncode(dtlist.Rows[i]["Field_Name"].ToString()));
                        strper = strper.Append("' onblur=\"ValidateTxtIsFilled(this,'orange');\">");
                    }
                }

                strper = strper.Append("</div>");

                // For the ID-type field, the current cell is closed and a second cell holding the
                // "ID number" text box is added in the same table row. The closing `</td>` below
                // then ends that second cell.
                if (dtlist.Rows[i]["Field_Name"].ToString().ToLower() == "meco_idtype")
                {
                    strper = strper.Append("</td>");
                    strper = strper.Append("<td valign='top' class='padtop20' width='310' align='right'><div class='leftFloat' style='width: 80px; '>ID number</div><div class='margleft18 leftFloat'>");
                    strper = strper.Append("<input type='text' value='' style='width:140px;'class='input-red-smp pad3' id='meco_NationalIn'></div>");

                }


                strper = strper.Append("</td>");
                if (dtlist.Rows[i]["Field_Name"].ToString().ToLower() == "meco_idtype")
                {

                    strper = strper.Append("</tr>");
                }
            }

            // Closes the last open row after the loop. This happens even when the table has no
            // fields, in which case no `<tr>` was ever opened.
            strper = strper.Append("</tr>");

            strper = strper.Append("</table>");

            strper = strper.Append("</div>");
            string tempclubstr = "";
            string defaultage = "";
            if (DtSelClub.Rows.Count > 0)
            {
                tempclubstr = DtSelClub.Rows[0][0].ToString();
            }
            if (DtAge.Rows.Count > 0)
            {
                defaultage = DtAge.Rows[0][0].ToString();
            }
            // Missing values from tables 1 and 2 become empty strings, so the separators are still
            // present. Table 4's row 0 is read without a count check and must exist.
            return strper.ToString() + "#@@#" + tempclubstr + "#@@#" + defaultage + "#@@#" + dsdefaults.Tables[4].Rows[0]["tent_mobiledigit"] + "#@@#" + dsdefaults.Tables[4].Rows[0]["tent_phonedigit"];
        }

        /// <summary>
        /// Builds the active customer-owner dropdown for a tenant, headed by a "Select" option
        /// (value -1). The option text is the local resource "Select" of `~/MemberCommon_ff.aspx`.
        /// Users come from `ClientRepNew_GetAll`, are filtered to status 1, and are grouped by
        /// department like the other user lists. An option is marked selected when its
        /// `user_userId` equals `customerOwner`.
        /// </summary>
        public static string CreateCustomerOwner(int tenantid)
        {
            String strFileName = "~/MemberCommon_ff.aspx";
            string Language = BAL.getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            string _OptionSelect = Convert.ToString(HttpContext.GetLocalResourceObject(strFileName, "Select"));

            string customerOwner = "";
            DataTable dt;
            MySqlParameter[] para = new MySqlParameter[2];
            //Creating New Parameter
            para[0] = new MySqlParameter("@tenantid", Convert.ToInt32(tenantid));
            para[1] = new MySqlParameter("@club", null);
            // `customerOwner` is the empty string at this point, so this test picks
            // `ClientRepNew_GetAll`.
            if (customerOwner == "")
            {
                dt = MemberCommonDAL.ClientRepNew_GetAll(para);
            }
            else
            {
                dt = MemberCommonDAL.ClientRep_GetAll(para);
            }
            string isActive = "active";
            DataTable dtview = new DataTable();
            DataView dataview = new DataView(dt);
            string filter = "";
            // With `customerOwner` empty and `isActive` set to "active", the view keeps only rows
            // with `user_status = 1`.
            if (customerOwner == "")
            {
                if (isActive == "active")
                {
                    filter = "user_status = 1";
                }
                else
                {
                    filter = "user_status = 0";
                }
                dataview.RowFilter = filter;
            }
            dtview = dataview.ToTable();
            string _previous = "";
            string _nextValue = "";
            StringBuilder actstr = new StringBuilder();
            // The first entry is "Select" rather than "All" and is not marked selected.
            actstr.Append("<option value='-1' >" + _OptionSelect + "</option>");
            for (int i = 0; i <= dtview.Rows.Count - 1; i++)
            {
                if (i != (dtview.Rows.Count - 1))
                {
                    _nextValue = Convert.ToString(dtview.Rows[i + 1]["user_Department"]);
                }
                else
                {
                    _nextValue = "";
                }
                if (Convert.ToString(dtview.Rows[i]["user_Department"]) != _previous)
                {
                    actstr.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_Department"]) + "'>");
                }
                // Status is compared as the string "0". An option gets `selected=selected` only
                // when its user id text equals `customerOwner`. Selected active options carry no
                // black-text style, while every other option does.
                if (Convert.ToString(dtview.Rows[i]["user_status"]) == "0")
                {
                    if (Convert.ToString(dtview.Rows[i]["user_userId"]) == customerOwner)
                    {
                        actstr.Append("<option style='color:black' selected=selected value='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dtview.Rows[i]["UsreName"])
                                + "</option>");
                    }
                    else
                    {
                        actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dtview.Rows[i]["UsreName"])
                      + "</option>");
                    }
                }
                else
                {
                    if (Convert.ToString(dtview.Rows[i]["user_userId"]) == customerOwner)
                    {
                        actstr.Append("<option  selected=selected value='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dtview.Rows[i]["UsreName"])
                                + "</option>");
                    }
                    else
                    {
                        actstr.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(dtview.Rows[i]["user_userId"]) + "'>" + HttpUtility.HtmlEncode(dtview.Rows[i]["UsreName"])
                      + "</option>");
                    }
                }

                if (Convert.ToString(dtview.Rows[i]["user_Department"]) != _nextValue)
                {
                    actstr.Append("</optgroup>");
                }
                _previous = Convert.ToString(dtview.Rows[i]["user_Department"]);
            }
            // The returned markup ends with a closing `</select>` tag after the last option or
            // group, so callers receive option markup followed by that tag.
            actstr.Append("</select>");
            return actstr.ToString();
        }

    }
}
