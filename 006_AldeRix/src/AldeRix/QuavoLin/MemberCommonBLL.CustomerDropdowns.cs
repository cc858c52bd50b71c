/*
 * Builds HTML option markup for customer-form select boxes from MemberCommonDAL tables, tenant
 * parameter rows held in dtMasters, and fixed lists. Populate_MasterDropDown dispatches on a field
 * name. It either filters dtMasters by PRM_Class for PopulateMasters or calls a dedicated builder,
 * passing the stored value so matching options get selected=selected. Builders set the ref flag
 * disabled to true when they match a stored value other than "0" or "-1", and the fixed two-choice
 * lists reset it to false when nothing matches. The dispatcher sets CountryCode, StateCode and
 * tent_city_code, which GetState and GetCity then read, so country should be handled before state,
 * and state before city.
 */
using System;
using System.Linq;
using System.Text;
using AldeRix.CylaRio;
using System.Data;
using AldeRix.VelneVik;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        #region  ------------CreateCustomer.aspx
        /// <summary>
        /// String Builder to fill the list box for states
        /// </summary>
        /// <returns></returns>
        public string GetState()
        {
            // Two page-resource sets are used: the "Select" placeholder comes from the
            // MemberCommon_ff.aspx resources, and each state label is looked up in the state.aspx
            // resources using the database state name as the key, so the visible text is the
            // resource value rather than the raw name.
            string FileName = "~/MemberCommon_ff.aspx";
            string FileNameState = "~/state.aspx";
            // Runs before any resource lookup below. A missing session entry is passed as an empty
            // string, because Convert.ToString of a null object returns an empty string.
            getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "Select"));
            bool statecode_alreadyFound = false;     
            DataTable dt;            
            StringBuilder ltrdata = new StringBuilder("");
             // The placeholder is always the first option and posts 0, so a form where no state
             // was chosen submits 0.
             ltrdata = ltrdata.Append("<option value='0'>" + get_select + "</option>");
             // States are fetched for whatever CountryCode holds at this moment;
             // Populate_MasterDropDown sets it for the meco_addrcountry field before the state
             // field is rendered.
             dt = MemberCommonDAL.State_Getall(Convert.ToInt32(CountryCode));
            // With no rows, only the placeholder option is returned.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ltrdata = ltrdata.Append("<option value='");
                    ltrdata = ltrdata.Append(dt.Rows[i]["stma_stateCode"]);
                    // The comparison is numeric on both sides, so StateCode 5 selects the row
                    // whose stma_stateCode converts to 5, whether the column holds 5 or the text
                    // "05".
                    if (StateCode == Convert.ToInt32(dt.Rows[i]["stma_stateCode"]))
                    {
                        ltrdata = ltrdata.Append("' selected=selected>");

                    }
                    else
                    {
                        ltrdata = ltrdata.Append("'>");
                    }

                    // The label is the resource text keyed by the state name, so a state is shown
                    // under its translated name when the resource set provides one.
                    ltrdata = ltrdata.Append(Convert.ToString(HttpContext.GetLocalResourceObject(FileNameState, (dt.Rows[i]["stma_stateName"]).ToString() )));
                    ltrdata = ltrdata.Append("</option>");
                }
            }

            // The result holds only option elements; the caller places it inside its own select
            // element.
            return ltrdata.ToString();
        }


        /// <summary>
        /// String Builder to fill the list box for cities
        /// </summary>
        /// <returns></returns>
        public string GetCity()
        {
            string FileName = "~/MemberCommon_ff.aspx";
            // City labels are looked up as keys in the City.aspx page resources, using the
            // database city name as the key.
            string FileNameCity = "~/City.aspx";
            getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "Select"));

            DataTable dt;
            
            StringBuilder ltrdata = new StringBuilder("");
            ltrdata = ltrdata.Append("<option value='0'>" + get_select + "</option>");
            // Cities follow StateCode, not tent_city_code. With StateCode 12, only the cities
            // returned for state 12 are listed, after the placeholder that posts 0.
            dt = MemberCommonDAL.City_GetAll(Convert.ToInt32(StateCode));

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ltrdata = ltrdata.Append("<option value='");
                    ltrdata = ltrdata.Append(dt.Rows[i]["cima_cityCode"]  );
                    // tent_city_code picks the preselected city; Populate_MasterDropDown sets it
                    // from the stored value for the meco_addrcity field.
                    if (tent_city_code == Convert.ToInt32(dt.Rows[i]["cima_cityCode"]))
                    {
                        ltrdata = ltrdata.Append( "' selected=selected " );
                        ltrdata = ltrdata.Append( "' name='" );
                        ltrdata = ltrdata.Append(dt.Rows[i]["cima_city_stdcode"] );
                        ltrdata = ltrdata.Append( "'>");
                    }
                    else
                    {
                        // Each city option carries cima_city_stdcode in a name attribute, so the
                        // option element exposes the city's std code besides its cityCode value.
                        ltrdata = ltrdata.Append("' name='");
                        ltrdata = ltrdata.Append(dt.Rows[i]["cima_city_stdcode"]);
                        ltrdata = ltrdata.Append("'>");
                    }
                   
                    ltrdata = ltrdata.Append(Convert.ToString(HttpContext.GetLocalResourceObject(FileNameCity, (dt.Rows[i]["cima_cityName"]).ToString())));
                    ltrdata = ltrdata.Append("</option>");
                }
            }

            // Returns the placeholder plus one option per city row, in the order the DAL returned
            // them.
            return ltrdata.ToString();
        }


        /// <summary>
        /// Overloaded function.
        /// </summary>
        /// <param name="NotFilledReq"></param>
        /// <returns></returns>
        public string GetState(bool NotFilledReq)
        {

            string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            // Differs from GetState() in two ways: the first entry is the "All" resource text, and
            // labels are HTML-encoded database names instead of resource lookups.
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "All"));

            DataTable dt;
            StringBuilder ltrdata = new StringBuilder("");
            // "All" posts -1 and the optional "Not Filled" entry 0, as in the city filter.
            ltrdata = ltrdata.Append("<option value='-1'>" + get_select + "</option>");
            // With NotFilledReq true the list reads All (-1), Not Filled (0), then the states;
            // with false, the Not Filled entry is left out.
            if (NotFilledReq)
            {
                ltrdata = ltrdata.Append("<option value='0'>Not Filled</option>");
            }
            // Still keyed on CountryCode, so the country must be set on this instance before the
            // call.
            dt = MemberCommonDAL.State_Getall(Convert.ToInt32(CountryCode));

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ltrdata = ltrdata.Append("<option value='");
                    ltrdata = ltrdata.Append(dt.Rows[i]["stma_stateCode"]);
                    if (StateCode == Convert.ToInt32(dt.Rows[i]["stma_stateCode"]))
                    {
                        ltrdata = ltrdata.Append("' selected=selected>");

                    }
                    else
                    {
                        ltrdata = ltrdata.Append("'>");
                    }

                    // Encoding makes a name containing & or < display as text instead of being
                    // parsed as markup.
                    ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["stma_stateName"])));
                    ltrdata = ltrdata.Append("</option>");
                }
            }

            return ltrdata.ToString();
        }

        /// <summary>
        /// String Builder to fill the list box for cities
        /// </summary>
        /// <returns></returns>
        public string GetCity(bool NotFilledReq)
        {
            string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            // Mirrors GetCity(), but starts with an "All" entry posting -1 and an optional Not
            // Filled entry posting 0.
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "All"));

            DataTable dt;
             StringBuilder ltrdata = new StringBuilder("");
            ltrdata = ltrdata.Append("<option value='-1'>" + get_select + "</option>");
            if (NotFilledReq)
            {
                ltrdata = ltrdata.Append("<option value='0'>Not Filled</option>");
            }
            // The list depends on StateCode, so StateCode must be set before this call or the
            // cities of whatever state it already holds are listed.
            dt = MemberCommonDAL.City_GetAll(Convert.ToInt32(StateCode));

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ltrdata = ltrdata.Append("<option value='");
                    ltrdata = ltrdata.Append(dt.Rows[i]["cima_cityCode"]);
                    // Preselection and the std-code name attribute work as in GetCity(); only the
                    // label source differs, being the encoded database city name.
                    if (tent_city_code == Convert.ToInt32(dt.Rows[i]["cima_cityCode"]))
                    {
                        ltrdata = ltrdata.Append("' selected=selected ");
                        ltrdata = ltrdata.Append("' name='");
                        ltrdata = ltrdata.Append(dt.Rows[i]["cima_city_stdcode"]);
                        ltrdata = ltrdata.Append("'>");
                    }
                    else
                    {
                        ltrdata = ltrdata.Append("' name='");
                        ltrdata = ltrdata.Append(dt.Rows[i]["cima_city_stdcode"]);
                        ltrdata = ltrdata.Append("'>");
                    }
                    ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["cima_cityName"])));
                    ltrdata = ltrdata.Append("</option>");
                }
            }

            return ltrdata.ToString();
        }


        /// <summary>
        /// Fills Nationality
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string fillNationality(string value,ref bool disabled)
        {
            // Nationality names from coma_nationality serve as both the posted value and the
            // label, after the "Select" placeholder posting 0.
            string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "Select"));

            DataTable dt;
            StringBuilder ltrdata = new StringBuilder("");
            ltrdata = ltrdata.Append("<option value='0'>" + get_select + "</option>");
            dt = MemberCommonDAL.nationality_getAll();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ltrdata = ltrdata.Append("<option value='");
                ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["coma_nationality"])));
                // The comparison with value is exact and case-sensitive, unlike the trimmed,
                // case-insensitive multi-value matching in PopulateMasters.
                if (Convert.ToString(dt.Rows[i]["coma_nationality"]) == value)
                {
                    // The flag only moves from false to true. An already true flag stays true, and
                    // a stored "0" or "-1" leaves it false. For example, value "French" matching a
                    // row sets disabled to true.
                    if (!disabled)
                    {
                        if (value != "0" && value != "-1")
                            disabled = true;
                    }
                    ltrdata = ltrdata.Append("' selected= selected>");
                }
                else
                {
                    ltrdata = ltrdata.Append("'>");
                }
                ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["coma_nationality"])));
                ltrdata = ltrdata.Append("</option>");
            }
            return ltrdata.ToString();
        }

        /// <summary>
        /// Builds multi-select options from servicesInterestedIn_GetAll for the tenant, with no
        /// placeholder entry. value holds comma-separated names, and each row whose prty_name
        /// equals any trimmed entry, ignoring case, is selected: "Yoga, swim" selects rows "yoga"
        /// and "Swim". value must not be null, because Split is called on it directly.
        /// </summary>
        public string ServiceIntrestedIn(string tenantid,string value, ref bool disabled)
        {
            bool alreadyFound = false;
            // StringSplitOptions.None keeps empty entries, so an empty value becomes one empty
            // entry, which can only match a row with an empty name.
            string[] values = value.Split(new String[] { "," }, StringSplitOptions.None);
            DataTable dt;
            StringBuilder ltrdata = new StringBuilder("");
            dt = MemberCommonDAL.servicesInterestedIn_GetAll(tenantid);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Reset for every row so that a match on one row does not stop the next row from
                // getting its closing "'>".
                alreadyFound = false;
                ltrdata = ltrdata.Append("<option value='");
                ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prty_name"])));
                if (values.Length > 0)
                {
                    for (int k = 0; k < values.Length; k++)
                    {
                        // Only the stored entries are trimmed; row names are lowercased but not
                        // trimmed, so a row name with surrounding spaces never matches.
                        if (values[k].Trim().ToLower() == Convert.ToString(dt.Rows[i]["prty_name"]).ToLower())
                        {
                            if (!disabled)
                            {
                                // The test uses the whole value string, not the matched entry.
                                // Only a value that is exactly "0" or "-1" keeps the flag unset;
                                // "0,Yoga" matching Yoga still sets it.
                                if (value != "0" && value != "-1")
                                    disabled = true;
                            }
                            ltrdata = ltrdata.Append("' selected=selected>");
                            alreadyFound = true;
                            // break stops at the first matching entry, so the selected attribute
                            // is written once even if value lists the same name twice.
                            break;
                        }
                    }
                }

                if (!alreadyFound)
                {
                    ltrdata = ltrdata.Append("'>");
                }
                ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prty_name"])));
                ltrdata = ltrdata.Append("</option>");
            }

            return ltrdata.ToString();
        }
        /// <summary>
        /// Builds an in-memory table with the prm_text/prm_value columns that PopulateMasters
        /// reads, holding four fixed entries in the order SMS, Email, Phone, Mobile Notification.
        /// </summary>
        public DataTable MarketingPref()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("prm_text");
            dt.Columns.Add("prm_value");
            DataRow val1 = dt.NewRow();
            val1["prm_text"] = "SMS";
            val1["prm_value"] = "sms";
            dt.Rows.Add(val1);
            DataRow val2 = dt.NewRow();
            val2["prm_text"] = "Email";

            val2["prm_value"] = "email";

            dt.Rows.Add(val2);
            DataRow val3 = dt.NewRow();
            val3["prm_text"] = "Phone";
            val3["prm_value"] = "phone";
            dt.Rows.Add(val3);
            // This value keeps its capitals and space, unlike the lower-case values above.
            // PopulateMasters compares ignoring case, so a stored "mobile notification" still
            // selects it.
            DataRow val4 = dt.NewRow(); 
            val4["prm_text"] = "Mobile Notification";
            val4["prm_value"] = "Mobile Notification";
            dt.Rows.Add(val4);

            return dt;
        }
        /// <summary>
        /// Builds the staff-owner select, grouped into optgroup blocks by user_Department. An empty
        /// value means no stored owner: the session user becomes the value to preselect, and
        /// ClientRepNew_GetAll supplies the rows. Otherwise ClientRep_GetAll does. The "Select"
        /// placeholder here posts -1, not 0.
        /// </summary>
        public string CreateCustomerOwner(int tenantid, string value, ref bool disabled)
        {         
            string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "Select"));

            DataTable dt;
            MySqlParameter[] paramvalues = new MySqlParameter[2];
            paramvalues[0] = new MySqlParameter("@tenantid", Convert.ToInt32(tenantid));
            paramvalues[1] = new MySqlParameter("@club", null);
            if (value == "")
            {
                // SessionUserID is turned into text so it can be compared as a string with each
                // row's user_userId below.
                value = Convert.ToString(SessionUserID);
                dt = MemberCommonDAL.ClientRepNew_GetAll(paramvalues);
            }
            else
            {
                dt = MemberCommonDAL.ClientRep_GetAll(paramvalues);
            }
            String IsActive = "active";
            DataTable dt2 = new DataTable();
            // When value is still empty at this point, the view keeps only rows with user_status
            // 1. ToTable then copies the visible rows into dt2, which the loop reads.
            DataView dv = new DataView(dt);
            string sort = "";
            if (value == "")
            {
                if (IsActive == "active")
                {
                    sort = "user_status = 1";
                }
                else
                {
                    sort = "user_status = 0";
                }
                dv.RowFilter = sort;
            }
            dt2 = dv.ToTable();
            string previousdpt = "";
            string nextdpt = "";
            StringBuilder HTMl = new StringBuilder();
            HTMl.Append("<option value='-1' >" + get_select + "</option>");
            for (int i = 0; i < dt2.Rows.Count; i++)
            {
                // nextdpt looks one row ahead; on the last row it is "", so a last row with a
                // non-empty department closes its group.
                if (i != dt2.Rows.Count - 1)
                {
                    nextdpt = Convert.ToString(dt2.Rows[i+ 1]["user_Department"]);
                }
                else
                {
                    nextdpt = "";
                }
                // A group opens when the department differs from the previous row and closes when
                // it differs from the next, so rows must arrive sorted by department. Sales,
                // Sales, Ops gives one Sales group with two options and one Ops group. Sales, Ops,
                // Sales would give two separate Sales groups.
                if (Convert.ToString(dt2.Rows[i]["user_Department"]) != previousdpt)
                {
                    HTMl.Append("<optgroup runat='server' label='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["user_Department"])) + "'>");
                }
                // Rows with user_status "0" take this branch. Both branches match user_userId to
                // value as strings, and only the selected row of the other branch is written
                // without the inline black colour.
                if (Convert.ToString(dt2.Rows[i]["user_status"]) == "0")
                {
                    if (Convert.ToString(dt2.Rows[i]["user_userId"]) == value)
                    {
                        // As in the other builders, a matched value other than "0" or "-1" sets
                        // disabled, and nothing in this method clears it.
                        if (!disabled)
                        {
                            if (value != "0" && value != "-1")
                                disabled = true;
                        }
                        HTMl.Append("<option style='color:black' selected=selected value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["user_userId"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["UsreName"])) + "</option>");
                    }
                    else
                    {

                        HTMl.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["user_userId"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["UsreName"])) + "</option>");
                    }
                }
                else
                {

                    if (Convert.ToString(dt2.Rows[i]["user_userId"]) == value)
                    {
                        if (!disabled)
                        {
                            if (value != "0" && value != "-1")
                                disabled = true;
                        }
                        HTMl.Append("<option  selected=selected value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["user_userId"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["UsreName"])) + "</option>");
                    }
                    else
                    {

                        HTMl.Append("<option style='color:black' value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["user_userId"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["UsreName"])) + "</option>");
                    }
                }
                if (Convert.ToString(dt2.Rows[i]["user_Department"]) != nextdpt)
                {
                    HTMl.Append("</optgroup>");
                }
                previousdpt = Convert.ToString(dt2.Rows[i]["user_Department"]);
            }
            // Unlike the other builders in this class, the returned markup ends with a closing
            // select tag after the last option.
            HTMl.Append("</select>");
            return HTMl.ToString();


        }


        /// <summary>
        /// Function to get the values in the database table and display it in a datatable
        /// </summary>
        /// <returns></returns>
        public DataTable GetMasters(string tenantid,string Page_Name)
        {
            StringBuilder sb = new StringBuilder("");
             MySqlParameter[] paramvalues = new MySqlParameter[2];
             paramvalues[0] = new MySqlParameter("@tenantid", Convert.ToInt32(tenantid));
             paramvalues[1] = new MySqlParameter("@PRM_Class", Page_Name);
            dtMasters = GlobalParametersGetAll(paramvalues);
            return dtMasters;
        }


        /// <summary>
        /// To fill the select box.
        /// </summary>
        /// <param name="IsSelectRequired"></param>
        /// <param name="Dt"></param>
        /// <returns></returns>
        public string PopulateMasters(bool IsSelectRequired, DataTable dt,string value, ref bool disabled)
        {
            // Renders rows with prm_value and prm_text columns. IsSelectRequired prepends a
            // placeholder posting 0, and value may list several comma-separated choices, so
            // multi-select fields can preselect several rows.
            string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "Select"));

            bool alreadyFound = false;
            // Example: with the MarketingPref table, value "SMS, email" splits into "SMS" and "
            // email". Trimmed and lowered, these match rows sms and email, which both get
            // selected=selected, while phone does not.
            string[] values = value.Split(new String[] { "," }, StringSplitOptions.None);
            StringBuilder ltrdata = new StringBuilder("");

                if (IsSelectRequired)
                {
                    ltrdata = ltrdata.Append("<option value='0'>" + get_select + "</option>");
                }
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Reset for every row so that each row decides on its own whether to
                            // write the plain closing "'>".
                            alreadyFound = false;
                            ltrdata = ltrdata.Append("<option value='");
                            ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prm_value"])));
                            if (values.Length > 0)
                            {
                                for (int k = 0; k < values.Length; k++)
                                {
                                    if (values[k].Trim().ToLower() == Convert.ToString(dt.Rows[i]["prm_value"]).ToLower())
                                    {
                                        if (!disabled)
                                        {
                                            // Checks the whole value string, so a stored "0" or
                                            // "-1" on its own keeps disabled false, but any list
                                            // in which a name matched sets it.
                                            if (value != "0" && value != "-1")
                                                disabled = true;
                                        }
                                        ltrdata = ltrdata.Append("' selected=selected>");
                                        alreadyFound = true;
                                        break;
                                    }
                                }
                            }

                            if (!alreadyFound)
                            {
                                ltrdata = ltrdata.Append("'>");
                            }
                            // The label comes from prm_text and the posted value from prm_value;
                            // both are HTML-encoded.
                            ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prm_text"])));
                            ltrdata = ltrdata.Append("</option>");
                        }
                    }
            return ltrdata.ToString();
        }



        /// <summary>
        ///  To populate the page load data for the select boxes
        /// </summary>
        /// <param name="Dt"></param>
        /// <returns></returns>
        public string PopulateMasters_Load(DataTable dt)
        {
            // A filter variant with no preselection: always All (-1), then Not Filled (0), then
            // every row. No value is matched, and no disabled flag is involved.
            string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "All"));

            StringBuilder ltrdata = new StringBuilder("");

           ltrdata = ltrdata.Append("<option value='-1'>" + get_select + "</option>");
            ltrdata = ltrdata.Append("<option value='0'>Not Filled</option>");

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ltrdata = ltrdata.Append("<option value='");
                    ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prm_value"])));
                    ltrdata = ltrdata.Append("'>");
                    ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prm_text"])));
                    ltrdata = ltrdata.Append("</option>");
                }
            }
            return ltrdata.ToString();
        }

        /// <summary>
        /// to populate the selec box contents
        /// </summary>
        /// <param name="IsAllRequired"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string PopulateMasters(bool IsAllRequired, DataTable dt)
        {
           // Like PopulateMasters_Load without Not Filled; the All entry (-1) is added only when
           // IsAllRequired is true. With false and an empty table, the result is an empty string.
           string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "All"));

            StringBuilder ltrdata = new StringBuilder("");
          
                if (IsAllRequired)
                {
                    ltrdata = ltrdata.Append("<option value='-1'>" + get_select + "</option>");
                }                    

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ltrdata = ltrdata.Append("<option value='");
                        ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prm_value"])));
                        ltrdata = ltrdata.Append("'>");
                        ltrdata = ltrdata.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["prm_text"])));
                        ltrdata = ltrdata.Append("</option>");
                    }
                }            
            return ltrdata.ToString();
        }


        /// <summary>
        /// Populate the select box with all the details based on given fieldname
        /// </summary>
        /// <param name="FieldName"></param>
        /// <param name="tenantid"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public string Populate_MasterDropDown(string FieldName, string tenantid, string value, ref bool disabled)
        {
            // Returns option markup for the form field named FieldName, matched ignoring case.
            // Unknown names reach the default branch and return an empty string. value is the
            // field's stored value and must not be null, because several cases call ToLower or
            // Trim on it.
            string FileName = "~/MemberCommon_ff.aspx";
             getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            var get_select = Convert.ToString(HttpContext.GetLocalResourceObject(FileName, "Select"));

            String stringHTML = "";
            // The view wraps dtMasters as last loaded by GetMasters. Each PRM_Class case sets a
            // row filter, and ToTable copies only the matching rows for PopulateMasters.
            DataView dv = new DataView(dtMasters);

            switch (FieldName.ToLower())
            {   //Comboboxes
                case "meco_gender":
                    // Gender matches "m" or "f" ignoring case. Any other value, including "" and
                    // "0", gives the unselected list and forces disabled to false, whatever
                    // earlier fields set.
                    if (value.ToLower() == "f")
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option>" +
                                "<option value='M'>Male</option>" +
                                "<option selected=selected value='F'>Female</option>";
                    }
                    else if (value.ToLower() == "m")
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option>" +
                            "<option selected=selected value='M'>Male</option>" +
                            "<option  value='F'>Female</option>";
                    }
                    else
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option>" +
                              "<option value='M'>Male</option>" +
                              "<option value='F'>Female</option>";
                        disabled = false; 
                    }
                    break;
                        
                case "meco_fitnessgoal":
                    dv.RowFilter = "PRM_Class = 'fitnessgoal'";
                    // Cases calling PopulateMasters with false get no placeholder; cases with true
                    // add "Select" posting 0.
                    stringHTML = PopulateMasters(false,dv.ToTable(), value, ref disabled);
                    break;

                case "meco_addrlocatoin":
                    dv.RowFilter = "PRM_Class = 'Loc'";
                    stringHTML = PopulateMasters(true, dv.ToTable(), value, ref disabled);
                    break;

                case "meco_occuption":
                    dv.RowFilter = "PRM_Class = 'occupation'";
                    stringHTML = PopulateMasters(true, dv.ToTable(), value, ref disabled);
                    break;

                case "meco_preferred_language":
                    dv.RowFilter = "PRM_Class = 'preferred_language'";
                    stringHTML = PopulateMasters(false, dv.ToTable(), value, ref disabled);
                    break;

                case "meco_addrcountry":
                    // An empty value keeps the code already held, and a non-numeric value makes
                    // Convert.ToInt32 throw a FormatException. GetState later reads the
                    // CountryCode set here.
                    if (value.ToString().Trim() != "")
                    {
                        CountryCode = Convert.ToInt32(value);
                    }

                    // The country, state and city cases never change disabled.
                    stringHTML = GetCountry();
                    break;

                case "meco_addrstate":
                    if (value.ToString().Trim() != "")
                    {
                        // The StateCode set here drives both GetState's preselection and the list
                        // of cities that GetCity returns.
                        StateCode = Convert.ToInt32(value);
                    }
                    stringHTML = GetState();
                    break;

                case "meco_addrcity":
                    if (value.ToString().Trim() != "")
                    {
                        tent_city_code = Convert.ToInt32(value);
                    }
                    stringHTML = GetCity();
                    break;

                case "chklstmarketingpreferences": //MarketingPrefrences
                    // Marketing preferences come from the fixed MarketingPref table, not from
                    // dtMasters.
                    stringHTML = PopulateMasters(false, MarketingPref(), value, ref disabled);
                    break;

                case "meco_preferredworkouttime":
                    dv.RowFilter = "PRM_Class = 'PWT'";
                    stringHTML = PopulateMasters(false, dv.ToTable(), value, ref disabled);
                    break;

                case "meco_source":
                    dv.RowFilter = "PRM_Class = 'src_enquiry'";
                    stringHTML = PopulateMasters(true, dv.ToTable(), value, ref disabled);
                    break;

                case "meco_ethnicity":
                    dv.RowFilter = "PRM_Class = 'ethnicity'";
                    stringHTML = PopulateMasters(true, dv.ToTable(), value, ref disabled);
                    break;

                case "chklstpersonalinterest":
                    dv.RowFilter = "PRM_Class = 'PersonalInterest'";
                    stringHTML = PopulateMasters(false, dv.ToTable(), value, ref disabled);
                    break;

                case "chklstservicesinterestedin":
                    // For tenant types "gym" and "eduforce", in any case, services come from their
                    // own table; every other tenant uses the preferred_course parameter rows.
                    if (TenantType.ToLower() == "gym" || TenantType.ToLower()== "eduforce")
                    {
                        stringHTML = ServiceIntrestedIn(tenantid, value, ref disabled);
                    }
                    else
                    {
                        dv.RowFilter = "PRM_Class = 'preferred_course'";
                         stringHTML = PopulateMasters(false, dv.ToTable(), value, ref disabled);
                    }
                    break;

                case "meco_hostuserid":
                    // value is trimmed first, so " " becomes "" and takes CreateCustomerOwner's
                    // empty-value path, with the session user preselected.
                    stringHTML = CreateCustomerOwner(Convert.ToInt32(tenantid), value.Trim(), ref disabled);
                    break;
                case "meco_nationality":
                    stringHTML = fillNationality(value, ref disabled);
                    break;
                case "meco_bloodgroup":
                    dv.RowFilter = "PRM_Class = 'bloodgrp'";
                    stringHTML = PopulateMasters(true, dv.ToTable(), value, ref disabled);
                    break;

                case "meco_enquirytype":
                    dv.RowFilter = "PRM_Class = 'enquiry_type'";
                    stringHTML = PopulateMasters(true, dv.ToTable(), value, ref disabled);
                    break;
                case "meco_clientlanguage":
                    // Uses the instance's _Memberid instead of value, so the preselected language
                    // depends on the query rows, and disabled is left unchanged.
                    stringHTML = Populateclientlanguage(Convert.ToInt32(tenantid),_Memberid);
                    break;
                case "meco_maritalstatus":
                    if (value.ToLower() == "unmarried")
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option><option value='Married'>Married</option><option selected=selected value='Unmarried'>Unmarried</option>";
                    }
                    else if (value.ToLower() == "married")
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option><option selected=selected value='Married'>Married</option><option  value='Unmarried'>Unmarried</option>";
                    }
                    else
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option><option value='Married'>Married</option><option value='Unmarried'>Unmarried</option>";
                        disabled = false;
                    }
                    break;

                case "meco_nameoforg":
                    // Organisation names are matched against value inside PopulateOrganization;
                    // disabled is left unchanged.
                    stringHTML = PopulateOrganization(Convert.ToInt32(tenantid), value);
                    break;

                case "meco_clienttype_corporate":
                    dv.RowFilter = "PRM_Class = 'Corporate'";
                    stringHTML = PopulateMasters(true, dv.ToTable(), value, ref disabled);
                    break;

                case "meco_clienttype":
                    if (value.ToLower() == "individual")
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option><option value='Corporate'>Corporate</option><option selected=selected value='Individual'>Individual</option>";
                    }
                    else if (value.ToLower() == "corporate")
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option><option selected=selected value='Corporate'>Corporate</option><option  value='Individual'>Individual</option>";
                    }
                    else
                    {
                        stringHTML = "<option value='0'>" + get_select + "</option><option value='Corporate'>Corporate</option><option value='Individual'>Individual</option>";
                        disabled = false;
                    }
                    break;
                case "meco_idtype":
                    // ID types come from the helper's nationalidtype parameters for the tenant.
                    // Because IsActive is fixed to "active", only rows whose prm_Status is like
                    // 'Active' are listed.
                    DataTable dtnationality = global::NORROFEN.Helper.get_gymParameter("nationalidtype", true, Convert.ToString(tenantid));
                    String IsActive = "active";
                    DataTable dt2 = new DataTable();
                    if (dtnationality.Rows.Count > 0)
                    {

                        DataView dv2 = new DataView(dtnationality);
                        string sort = "";
                        if (IsActive == "active")
                        {
                            sort = "prm_Status like 'Active'";
                        }
                        else
                        {
                            sort = "prm_Status like 'InActive'";
                        }

                        dv2.RowFilter = sort;
                        dt2 = dv2.ToTable();
                        for (int i = 0; i < dt2.Rows.Count; i++)
                        {
                            // A value of "~" lists every type with none selected. Otherwise value
                            // is compared, ignoring case, with PRM_TEXT rather than PRM_value, so
                            // a stored label selects its row. disabled is not changed in this
                            // case.
                            if (value.Trim() == "~")
                            {
                                // Labels are MemberCommon_ff.aspx local resources keyed by the
                                // lowercase PRM_TEXT, while the posted value is the encoded
                                // PRM_value.
                                stringHTML = stringHTML + "<option value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["PRM_value"])) + "'>" + HttpContext.GetLocalResourceObject(FileName, dt2.Rows[i]["PRM_TEXT"].ToString().ToLower()) + "</option> ";
                            }
                            else if (value.ToLower() == Convert.ToString(dt2.Rows[i]["PRM_TEXT"]).ToLower())
                            {

                                stringHTML = stringHTML + "<option selected=selected value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["PRM_value"])) + "'>" + HttpContext.GetLocalResourceObject(FileName, dt2.Rows[i]["PRM_TEXT"].ToString().ToLower()) + "</option> ";
                            }
                            else
                            {
                                stringHTML = stringHTML + "<option value='" + HttpUtility.HtmlEncode(Convert.ToString(dt2.Rows[i]["PRM_value"])) + "'>" + HttpContext.GetLocalResourceObject(FileName, dt2.Rows[i]["PRM_TEXT"].ToString().ToLower()) + "</option> ";
                            }
                        }
                    }
                    else
                        stringHTML = stringHTML ?? "";
                    break;
                // Text-box fields and unrecognised names leave stringHTML empty, so the caller
                // receives an empty string.
                default:

                    //txtbox Generally Fill value for this
                    break;
            }
            return stringHTML;
        }
        /// <summary>
        /// Lists organisation names from GetNameOfOrganization for the tenant, using each name as
        /// both value and label. An empty val adds a blank, selected first option; otherwise the
        /// name equal to val after trimming and lowercasing is selected. With no rows the result is
        /// empty, without the blank entry.
        /// </summary>
        public string PopulateOrganization(int tenantid, string val)
        {
            DataTable dt = new DataTable();

             MySqlParameter[] paramvalues = new MySqlParameter[1];

             paramvalues[0] = new MySqlParameter("@tenantId",  tenantid);

             dt = MemberCommonDAL.GetNameOfOrganization(paramvalues);

             StringBuilder sb = new StringBuilder();
             if (dt.Rows.Count > 0)
             {

                 if (string.IsNullOrEmpty(val))
                     sb.Append("<option selected = 'selected' value=' '> </option>");
                 foreach (DataRow item in dt.Rows)
                 {

                     // Both sides are trimmed and lowercased, so a stored " Acme " selects the row
                     // "acme".
                     if (Convert.ToString(item["meco_NameofOrg"]).Trim().ToLower() == val.Trim().ToLower())
                         sb.Append("<option selected = 'selected' value='" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "</option>");
                     else
                         sb.Append("<option  value='" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "</option>");
                 }
             }
             return sb.ToString();
        }
        /// <summary>
        /// Produces the same markup as PopulateOrganization(int, string), from the same query and
        /// with the same matching rules.
        /// </summary>
        public string Populatecorporate(int tenantid, string val)
        {
            DataTable dt = new DataTable();

            MySqlParameter[] paramvalues = new MySqlParameter[1];

            paramvalues[0] = new MySqlParameter("@tenantId", tenantid);

            dt = MemberCommonDAL.GetNameOfOrganization(paramvalues);

            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count > 0)
            {

                if (string.IsNullOrEmpty(val))
                    sb.Append("<option selected = 'selected' value=' '> </option>");
                foreach (DataRow item in dt.Rows)
                {

                    if (Convert.ToString(item["meco_NameofOrg"]).Trim().ToLower() == val.Trim().ToLower())
                        sb.Append("<option selected = 'selected' value='" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "</option>");
                    else
                        sb.Append("<option  value='" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(item["meco_NameofOrg"])) + "</option>");
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Lists the languages returned by GetlanguageList for the tenant and member. A row is
        /// selected when its language column equals its id, so the query decides the preselection.
        /// Both columns go through Convert.ToInt32, so a DBNull in either one throws an
        /// InvalidCastException.
        /// </summary>
        public string Populateclientlanguage(int tenantid, int memberid)
        {
              DataTable dt = new DataTable();

              MySqlParameter[] paramvalues = new MySqlParameter[2];

              paramvalues[0] = new MySqlParameter("@TenantId", tenantid);
              paramvalues[1] = new MySqlParameter("@MemberID", memberid);
              dt = MemberCommonDAL.GetlanguageList(paramvalues);

            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (Convert.ToInt32(dt.Rows[i]["language"]) == Convert.ToInt32(dt.Rows[i]["id"]))
                        sb.Append("<option selected = 'selected' value='" + Convert.ToString(dt.Rows[i]["id"]) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["name"])) + "</option>");
                    else
                        sb.Append("<option  value='" + Convert.ToString(dt.Rows[i]["id"]) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["name"])) + "</option>");
                }
            }
            return sb.ToString();
        }
        public string PopulateOrganization(int tenantid)
        {
            DataTable dt = new DataTable();

            MySqlParameter[] paramvalues = new MySqlParameter[1];

            paramvalues[0] = new MySqlParameter("@TenantId", tenantid);
            dt = MemberCommonDAL.GetlanguageList(paramvalues);

            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (Convert.ToInt32(dt.Rows[i]["language"]) == Convert.ToInt32(dt.Rows[i]["id"]))
                        sb.Append("<option selected = 'selected' value='" + Convert.ToString(dt.Rows[i]["id"]) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["name"])) + "</option>");
                    else
                        sb.Append("<option  value='" + Convert.ToString(dt.Rows[i]["id"]) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["name"])) + "</option>");
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Static copy of Populateclientlanguage that can be called without an instance; for the
        /// same arguments it issues the same query and builds the same markup.
        /// </summary>
        public static string Populateclientlanguage_static(int tenantid, int memberid)
        {
            DataTable dt = new DataTable();

            MySqlParameter[] paramvalues = new MySqlParameter[2];

            paramvalues[0] = new MySqlParameter("@TenantId", tenantid);
            paramvalues[1] = new MySqlParameter("@MemberID", memberid);
            dt = MemberCommonDAL.GetlanguageList(paramvalues);

            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    if (Convert.ToInt32(dt.Rows[i]["language"]) == Convert.ToInt32(dt.Rows[i]["id"]))
                        sb.Append("<option selected = 'selected' value='" + Convert.ToString(dt.Rows[i]["id"]) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["name"])) + "</option>");
                    else
                        sb.Append("<option  value='" + Convert.ToString(dt.Rows[i]["id"]) + "'>" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["name"])) + "</option>");
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reports whether the session user may edit the client profile, asking
        /// QuavoLin.Common.User_hasAccess_toTemplateAttr about the attribute
        /// Canthisusereditclientprofilepage. If UserID or CompanyID is missing from the session,
        /// Convert.ToString gives "" and Convert.ToInt32 then throws a FormatException.
        /// </summary>
        public bool hasEditclientprofile(int Tenant)
        {
            string userid = Convert.ToString(System.Web.HttpContext.Current.Session["UserID"]);
            string cp = Convert.ToString(System.Web.HttpContext.Current.Session["CompanyID"]);

            MySqlParameter[] paramvalues = new MySqlParameter[3];

            paramvalues[0] = new MySqlParameter("@userId", userid);
            paramvalues[1] = new MySqlParameter("@companyId", cp);
            paramvalues[2] = new MySqlParameter("@tenantid", Tenant);

            // The user, tenant and company ids go to the access check as integers; the result of
            // that check is returned unchanged.
            return QuavoLin.Common.User_hasAccess_toTemplateAttr("Canthisusereditclientprofilepage", Convert.ToInt32(userid), Convert.ToInt32(Tenant), Convert.ToInt32(cp));

        }
       #endregion
    }


     }
