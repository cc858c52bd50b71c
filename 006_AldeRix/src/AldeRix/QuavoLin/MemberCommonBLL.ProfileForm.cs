/*
 * Decides whether a member's stored profile fills the required fields the tenant has set up, and
 * builds the delimited field-definition string that a member profile form uses.
 * GetMemberCommonFields loads the member record and the tenant's field definitions, filters them
 * by Section and Req_Validate, and passes each slice to the dynamic-field builders. When status is
 * true, it also passes the required rows and the member record to Checkurl. Checkurl and
 * Checkurl_NewPurchasePage apply the same completeness rules to the first member row; the first
 * redirects to a purchase page and the second only returns the result. The entity base holds
 * shared state such as _Memberid, _Page_Type and the CanEdit flags, which GetMemberCommonFields
 * sets before it builds any fields.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Web;
using System.Web.Configuration;
using Elmah;
namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Works out whether the profile in dt is complete against the required fields in dt11, and
        /// redirects to a purchase page under MemberData when it is. dt must hold the member's
        /// values in row 0 with one column per Field_Name, and dt11 must have Section and
        /// Field_Name columns. Any exception during the check counts as incomplete, so no redirect
        /// takes place.
        /// </summary>
        public void Checkurl(int Memberid, int Tenant, DataTable dt, DataView dt11)
        {
            // The default target when the session switch holds neither of the two recognised
            // values.
            string page = "memberpurchase.aspx";
            bool val = true;
            try
            {
                // The comparison is exact and case-sensitive, so any other session text, or a
                // missing session key, keeps the default page.
                if (Convert.ToString(System.Web.HttpContext.Current.Session["SwitchNewMemberPurchasePage"]) == "new memberpurchase page")
                {
                    page = "purchaserev.aspx";
                }
                else if (Convert.ToString(System.Web.HttpContext.Current.Session["SwitchNewMemberPurchasePage"]) == "purchaserev page")
                {
                    page = "purchaserev.aspx";
                    if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["switchtopurchaserev_tenants"]))
                    {
                        // The setting is matched as a comma-wrapped list. Tenant 12 matches
                        // ",5,12," because ",12," occurs in it, but a list written as "5,12" has
                        // no comma after its last entry and so never matches 12.
                        if (ConfigurationManager.AppSettings["switchtopurchaserev_tenants"].Contains("," + Convert.ToString(Tenant) + ","))
                        {
                            page = "purchaserev.aspx";
                        }
                    }
                }
                // When the tenant does not have this permission, none of the checks below run and
                // val stays true, so the redirect goes ahead.
                if (hasEditclientprofile(Tenant))
                {

                    DataTable Oth_dt = new DataTable();
                    // CopyToDataTable throws on an empty sequence. If the required fields have no
                    // rows outside Contact_Info, the catch below sets val to false and no redirect
                    // happens. Contact_Info rows are copied only when there are any.
                    var Oth_query = from dr in dt11.ToTable().AsEnumerable() where dr.Field<string>("Section") != "Contact_Info" select dr;
                    Oth_dt = Oth_query.CopyToDataTable<DataRow>();

                    DataTable Conn_dt = new DataTable();
                    // Contact_Info rows are split out because phone-type contact fields follow an
                    // "at least one" rule, while every other required field must be filled one by
                    // one.
                    var Conn_query = from dr in dt11.ToTable().AsEnumerable() where dr.Field<string>("Section") == "Contact_Info" select dr;
                    if (Conn_query.Any())
                        Conn_dt = Conn_query.CopyToDataTable<DataRow>();

                    // Once the required set has any contact rows, val starts false and becomes
                    // true only when a listed phone-type field has a value. For example, if mobile
                    // and home numbers are both required and only the home number is filled, val
                    // becomes true at the home-number row and the loop stops.
                    if (Conn_dt.Rows.Count > 0)
                    {
                        val = false;
                        for (int i = 0; i < Conn_dt.Rows.Count; i++)
                        {
                            // dt.Rows[0] is indexed by the configured field name. An empty dt, or
                            // a Field_Name that is not a column of dt, throws here, and the catch
                            // treats the profile as incomplete.
                            if (!string.IsNullOrEmpty(Convert.ToString(dt.Rows[0][Convert.ToString(Conn_dt.Rows[i]["Field_Name"])]).Trim()))
                            {
                                // A filled contact field outside these six cases leaves val
                                // unchanged, so the loop goes on to look for a filled phone-type
                                // field.
                                switch (Convert.ToString(Conn_dt.Rows[i]["Field_Name"]).Trim().ToLower())
                                {
                                    case "meco_mobileno": val = true; break;
                                    case "meco_secondmobileno": val = true;  break;
                                    case "meco_homeno": val = true; break;
                                    case "meco_secondlandlineno": val = true; break;
                                    case "meco_officetelno": val = true; break;
                                    case "meco_fax": val = true; break;
                                }
                                if (val)
                                    break;
                            }
                        }
                    }
                    // This second pass runs whatever the first one found. Any empty required
                    // contact field that is not one of the six phone types sets val to false. An
                    // empty phone-type field does not fail the check on its own.
                    for (int j = 0; j < Conn_dt.Rows.Count; j++)
                    {
                        if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[0][Convert.ToString(Conn_dt.Rows[j]["Field_Name"])]).Trim()))
                        {
                            switch (Convert.ToString(Conn_dt.Rows[j]["Field_Name"]).Trim().ToLower())
                            {
                                case "meco_mobileno": break;
                                case "meco_secondmobileno": break;
                                case "meco_homeno": break;
                                case "meco_secondlandlineno": break;
                                case "meco_officetelno": break;
                                case "meco_fax": break;
                                default: val = false; break; ;
                            }
                            // This also stops the loop at the first empty field when val is
                            // already false from the phone check; the result stays false either
                            // way.
                            if (!val)
                                break;
                        }


                    }
                    // The profile fails when the member table has no rows or when no required
                    // field falls outside Contact_Info.
                    if (dt.Rows.Count > 0 && Oth_dt.Rows.Count > 0)
                    {
                        if (val)
                        {
                            for (int i = 0; i < Oth_dt.Rows.Count; i++)
                            {
                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[0][Convert.ToString(Oth_dt.Rows[i]["Field_Name"])]).Trim()))
                                {
                                    // These names are compared without ToLower, unlike the contact
                                    // cases, so only these exact spellings are exempt from the
                                    // must-be-filled rule.
                                    switch (Convert.ToString(Oth_dt.Rows[i]["Field_Name"]).Trim())
                                    {
                                        case "meco_PaybackNo": break;
                                        case "meco_referredby": break;
                                        default: val = false; break; ;
                                    }
                                    if (!val)
                                        break;
                                }


                            }
                        }
                    }
                    else
                    {
                        val = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is discarded, and a failed check means no redirect.
                val = false;
            }
            if (val)
            {
                try
                {
                    // The session value is trimmed and compared without case, so " TRUE " also
                    // selects the longer URL.
                    if (Convert.ToString( System.Web.HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
                    {
                        // BillAtId and BillForId are copied from the current query string. A
                        // missing parameter converts to an empty string, so the key is still sent
                        // with no value.
                        System.Web.HttpContext.Current.Response.Redirect("~/MemberData/" + page + "?pagevalue=" + WebConfigurationManager.AppSettings["Customer"] + "&enquiryid=" + Memberid + "&TenantId=" + Tenant + "&BillAtId=" + Convert.ToString(System.Web.HttpContext.Current.Request.QueryString["BillAtId"]) + "&BillForId=" + Convert.ToString(System.Web.HttpContext.Current.Request.QueryString["BillForId"]));
                    }
                    else
                    {
                        System.Web.HttpContext.Current.Response.Redirect("~/MemberData/" + page + "?pagevalue=" + WebConfigurationManager.AppSettings["Customer"] + "&enquiryid=" + Memberid + "&TenantId=" + Tenant);
                    }
                }
                catch (Exception ex)
                { }
            }
        }
        /// <summary>
        /// Applies the same completeness rules as Checkurl and returns the result instead of
        /// redirecting. It returns true when the tenant lacks the edit-profile permission, and
        /// false when any step throws.
        /// </summary>
        public bool Checkurl_NewPurchasePage(int Memberid, int Tenant, DataTable dt, DataView dt11)
        {
            bool val = true;
            try
            {
                if (hasEditclientprofile(Tenant))
                {
                    DataTable Oth_dt = new DataTable();
                    var Oth_query = from dr in dt11.ToTable().AsEnumerable() where dr.Field<string>("Section") != "Contact_Info" select dr;
                    Oth_dt = Oth_query.CopyToDataTable<DataRow>();

                    DataTable Conn_dt = new DataTable();
                    var Conn_query = from dr in dt11.ToTable().AsEnumerable() where dr.Field<string>("Section") == "Contact_Info" select dr;
                    if (Conn_query.Any())
                        Conn_dt = Conn_query.CopyToDataTable<DataRow>();

                    if (Conn_dt.Rows.Count > 0)
                    {
                        val = false;
                        for (int i = 0; i < Conn_dt.Rows.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(Convert.ToString(dt.Rows[0][Convert.ToString(Conn_dt.Rows[i]["Field_Name"])]).Trim()))
                            {
                                switch (Convert.ToString(Conn_dt.Rows[i]["Field_Name"]).Trim().ToLower())
                                {
                                    case "meco_mobileno": val = true; break;
                                    case "meco_secondmobileno": val = true;  break;
                                    case "meco_homeno": val = true; break;
                                    case "meco_secondlandlineno": val = true; break;
                                    case "meco_officetelno": val = true; break;
                                    case "meco_fax": val = true; break;
                                }
                                if (val)
                                    break;
                            }
                        }
                    }
                    for (int j = 0; j < Conn_dt.Rows.Count; j++)
                    {
                        if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[0][Convert.ToString(Conn_dt.Rows[j]["Field_Name"])]).Trim()))
                        {
                            switch (Convert.ToString(Conn_dt.Rows[j]["Field_Name"]).Trim().ToLower())
                            {
                                case "meco_mobileno": break;
                                case "meco_secondmobileno": break;
                                case "meco_homeno": break;
                                case "meco_secondlandlineno": break;
                                case "meco_officetelno": break;
                                case "meco_fax": break;
                                default: val = false; break; ;
                            }
                            if (!val)
                                break;
                        }


                    }
                    if (dt.Rows.Count > 0 && Oth_dt.Rows.Count > 0)
                    {
                        if (val)
                        {
                            for (int i = 0; i < Oth_dt.Rows.Count; i++)
                            {
                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[0][Convert.ToString(Oth_dt.Rows[i]["Field_Name"])]).Trim()))
                                {
                                    switch (Convert.ToString(Oth_dt.Rows[i]["Field_Name"]).Trim())
                                    {
                                        case "meco_PaybackNo": break;
                                        case "meco_referredby": break;
                                        default: val = false; break; ;
                                    }
                                    if (!val)
                                        break;
                                }


                            }
                        }
                    }
                    else
                    {
                        val = false;
                    }
                }
            }
            catch (Exception ex)
            {
                val = false;
            }
            return val;
        }
        /// <summary>
        /// Builds a single string for the profile form. The first half holds the required-field
        /// markup for personal, contact, other and address sections, each followed by "#@@#". After
        /// "##$$$##" come the optional-field markup, the required field names and tenant and member
        /// settings, also joined by "#@@#". Returns an empty string when the tenant has no field
        /// definitions. The CanEdit flags and _Memberid are stored on the instance first, so the
        /// builders called later can read them.
        /// </summary>
        public string GetMemberCommonFields(string tenantid, string Page_Name, int Memberid,string userid,bool status,bool iseditrefferdby,bool iseditclienttype,bool caneditnationalid,bool CanEditFirstMiddlelastName)
        {
            _Memberid = Memberid;
            _Page_Type = Page_Name;
            GetMasters(tenantid, "src_enquiry,occupation,PWT,enquiry_type,fitnessgoal,Loc,preferred_language,ethnicity,PersonalInterest,bloodgrp,preferred_course,Corporate");
            CanEditReferredBy = iseditrefferdby;
            CanEditnationalId = caneditnationalid;
            CanEditClientType = iseditclienttype;
            StringBuilder str = new StringBuilder("");

            // dt11 holds the member's current values. For an existing member, row 0 must exist,
            // because the code below reads meco_type from it without a row check.
            DataTable dt11 = MemberCommon_All(Memberid, Convert.ToInt32(tenantid), userid);
            MySqlParameter[] paramet = new MySqlParameter[2];
            paramet[0] = new MySqlParameter("@tenantid", Convert.ToInt32(tenantid));
            // An existing member with a non-empty meco_type loads the field set for that type. New
            // members, and members with no type, use the Page_Name passed in.
            if (Memberid > 0)
            {
                if ((Convert.ToString(dt11.Rows[0]["meco_type"]) != ""))
                {
                    paramet[1] = new MySqlParameter("@Page_Name", Convert.ToString(dt11.Rows[0]["meco_type"]));
                }
                else
                {
                    paramet[1] = new MySqlParameter("@Page_Name", Page_Name);
                }
            }
            else
            {
                paramet[1] = new MySqlParameter("@Page_Name", Page_Name);
            }
            DataTable dt = MEMBERCOMMON_FIELDS(paramet);
            if (dt.Rows.Count > 0)
            { 
                DataView dv2 = new DataView(dt);
                // The personal section is always built, even when its filtered table is empty,
                // while the other required sections are built only when they have rows.
                dv2.RowFilter = "Req_Validate = 1 and Section = 'Personal_Info'";
                string personalinfo = CreateDynamicFields_MC_Required(dv2.ToTable(), Convert.ToInt32(tenantid), dt11, CanEditFirstMiddlelastName);


                if (status == true)
                {
                    DataView dvvvv2 = new DataView(dt);
                    dvvvv2.RowFilter = "Req_Validate = 1";
                    // Checkurl gets every required row across all sections, with the member's
                    // values, so its completeness check covers more than the personal section
                    // built above.
                    Checkurl(Memberid, Convert.ToInt32(tenantid), dt11, dvvvv2);
                }

                DataView dv3 = new DataView(dt);
                string contactinfo = "";
                dv3.RowFilter = "Req_Validate = 1 and Section = 'Contact_Info'";
                if (dv3.ToTable().Rows.Count > 0)
                {
                    contactinfo = CreateDynamicFields_MC_Required(dv3.ToTable(), Convert.ToInt32(tenantid), dt11, CanEditFirstMiddlelastName);


                }

                DataView dv4 = new DataView(dt);
                string addressinfo = "";
                dv4.RowFilter = "Req_Validate = 1 and Section = 'Address_Info'";
                // Any required address field causes the whole address section, optional rows
                // included, to be rendered through the required-field builder.
                if (dv4.ToTable().Rows.Count > 0)
                {
                    DataView dddd = new DataView(dt);
                    dddd.RowFilter = "Section = 'Address_Info'";
                    addressinfo = CreateDynamicFields_MC_Required(dddd.ToTable(), Convert.ToInt32(tenantid), dt11, CanEditFirstMiddlelastName);


                }
                DataView dv8 = new DataView(dt);
                string otherinfo = "";
                dv8.RowFilter = "Req_Validate = 1 and Section = 'Other_Info'";
                if (dv8.ToTable().Rows.Count > 0)
                {
                    otherinfo = CreateDynamicFields_MC_Required(dv8.ToTable(), Convert.ToInt32(tenantid), dt11, CanEditFirstMiddlelastName);

                }

                // The order here is personal, contact, other, address, which differs from the
                // optional half below, where address comes before other. Consumers must split by
                // position.
                str.Append(personalinfo);
                str.Append("#@@#");
                str.Append(contactinfo);
                str.Append("#@@#");
                str.Append(otherinfo);
                str.Append("#@@#");
                str.Append(addressinfo);
                // This trailing separator means splitting the first half on "#@@#" gives five
                // parts, the last one empty.
                str.Append("#@@#");


                DataView dv5 = new DataView(dt);
                dv5.RowFilter = "Req_Validate = 0 and Section = 'Personal_Info' ";
                string personalinfo_op = CreateDynamicFields_MC_Optional(dv5.ToTable(), Convert.ToInt32(tenantid), dt11);

                DataView dv6 = new DataView(dt);
                string contactinfo_op = "";
                dv6.RowFilter = "Req_Validate = 0 and Section = 'Contact_Info'";
                if (dv6.ToTable().Rows.Count > 0)
                {
                    contactinfo_op = CreateDynamicFields_MC_Optional(dv6.ToTable(), Convert.ToInt32(tenantid), dt11);

                }

                DataView dv7 = new DataView(dt);
                string addressin_op = "";
                dv7.RowFilter = "Req_Validate = 0 and Section = 'Address_Info'";
                // Optional address fields are rendered only when exactly seven such rows exist.
                // Any other count, zero included, leaves this part empty.
                if (dv7.ToTable().Rows.Count == 7)
                {
                    addressin_op = CreateDynamicFields_MC_Optional(dv7.ToTable(), Convert.ToInt32(tenantid), dt11);


                }
                DataView dv9 = new DataView(dt);
                string Otherinfo_op = "";
                dv9.RowFilter = "Req_Validate = 0 and Section = 'Other_Info'";
                if (dv9.ToTable().Rows.Count > 0)
                {
                    Otherinfo_op = CreateDynamicFields_MC_Optional(dv9.ToTable(), Convert.ToInt32(tenantid), dt11);

                }

                DataView dv10 = new DataView(dt);

                string reqfiled_s = "";
                string mulmobilenodigit_s = "0";
                string duplphonedigit_s = "0";

                // These defaults are what the caller receives when the tenant has no required
                // fields at all.
                string mulmobilenodigit_s_min = "0"; string duplphonedigit_s_min = "0"; string min_age = "0"; string max_age = "0"; string minbillmonth = "0";
                string trekkingBillMonth = "0";
                string followup = "";
                string firstname = "";
                string lastname = "";
                string referby = "";
                string changeble = "";
                string type = "";
                string CanEditmemrec = "";

                // The tenant-wide digit and age limits are read from the first required row, so
                // they are expected to repeat on every row of the field definitions.
                dv10.RowFilter = "Req_Validate = 1";
                if (dv10.ToTable().Rows.Count > 0)
                {
                    reqfiled_s = CreateReqFiled(dv10.ToTable());
                    mulmobilenodigit_s = Convert.ToString(dv10.ToTable().Rows[0]["tent_MobileDigit"]);
                    duplphonedigit_s = Convert.ToString(dv10.ToTable().Rows[0]["tent_PhoneDigit"]);
                    // Member-specific values are read only when the member table has a row, so a
                    // new member gets empty strings for them.
                    if (dt11.Rows.Count > 0)
                    {
                        followup = Convert.ToString(dt11.Rows[0]["FollowupReq"]);
                        firstname = Convert.ToString(dt11.Rows[0]["FirstName"]);
                        lastname = Convert.ToString(dt11.Rows[0]["Lastname"]);
                        referby = Convert.ToString(dt11.Rows[0]["Referedby"]);
                        changeble = Convert.ToString(dt11.Rows[0]["Changable"]);
                        type = Convert.ToString(dt11.Rows[0]["Type"]);
                        CanEditmemrec = Convert.ToString(dt11.Rows[0]["CanEditRec"]);
                    }
                    mulmobilenodigit_s_min = Convert.ToString(dv10.ToTable().Rows[0]["tent_MobileDigit_Min"]);
                    duplphonedigit_s_min = Convert.ToString(dv10.ToTable().Rows[0]["tent_PhoneDigit_Min"]);
                    min_age = Convert.ToString(dv10.ToTable().Rows[0]["tent_minage"]);
                    max_age = Convert.ToString(dv10.ToTable().Rows[0]["tent_maxage"]);
                    // Both minbillmonth and trekkingBillMonth are read from MinbufferMonth, so the
                    // last two output values are always equal.
                    minbillmonth = Convert.ToString(dv10.ToTable().Rows[0]["MinbufferMonth"]);
                    trekkingBillMonth = Convert.ToString(dv10.ToTable().Rows[0]["MinbufferMonth"]);
                }

                // After this marker come twenty values joined by "#@@#": four optional sections,
                // the required-name list, and fifteen settings, in the order appended below.
                str.Append("##$$$##");
                str.Append(personalinfo_op);
                str.Append("#@@#");
                str.Append(contactinfo_op);
                str.Append("#@@#");
                str.Append(addressin_op);
                str.Append("#@@#");
                str.Append(Otherinfo_op);
                str.Append("#@@#");
                str.Append(reqfiled_s);
                str.Append("#@@#");
                str.Append(mulmobilenodigit_s);
                str.Append("#@@#");
                str.Append(duplphonedigit_s);
                str.Append("#@@#");
                str.Append(followup);
                str.Append("#@@#");
                str.Append(firstname);
                str.Append("#@@#");
                str.Append(lastname);
                str.Append("#@@#");
                str.Append(referby);
                str.Append("#@@#");
                str.Append(changeble);
                str.Append("#@@#");
                str.Append(type);
                str.Append("#@@#");
                str.Append(CanEditmemrec);
                str.Append("#@@#");
                str.Append(mulmobilenodigit_s_min);
                str.Append("#@@#");
                str.Append(duplphonedigit_s_min);
                str.Append("#@@#");
                str.Append(min_age);
                str.Append("#@@#");
                str.Append(max_age);
                str.Append("#@@#");
                str.Append(minbillmonth);
                str.Append("#@@#");
                str.Append(trekkingBillMonth);
            }
            return str.ToString();
        }
        /// <summary>
        /// Joins the Field_Name values of dt in row order with commas and no spaces. Rows A, B and
        /// C give "A,B,C", and an empty table gives an empty string.
        /// </summary>
        public string CreateReqFiled(DataTable dt)
        {
            string reqfield="";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    reqfield = Convert.ToString(dt.Rows[i]["Field_Name"]);
                }
                else
                {
                    reqfield=reqfield+","+ Convert.ToString(dt.Rows[i]["Field_Name"]);
                }
            }
            return reqfield;
        }
    }
}
