/*
 * Builds the HTML for one required field of a member form and returns it as a string. The
 * ControlType keyword picks the markup, and FieldName adds special cases for names such as the
 * referrer, national ID, ID type and client type fields. Input ids and names come from FieldName,
 * and most names get a "_Required" suffix. Option lists come from Populate_MasterDropDown, and
 * labels come from the page's local resources and session entries. The method also reads the class
 * members DisableField, CanEditReferredBy, CanEditnationalId and caneditclienttype. A ref flag
 * carries Populate_MasterDropDown's answer forward, so later selects in the same call can become
 * disabled.
 */
using System;
using System.Linq;
using System.Text;
using AldeRix.CylaRio;
using System.Resources;
using System.Web;
using System.Data.SqlClient;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Globalization;

using System.Web.Configuration;




namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Returns the markup for one field. ControlType is matched case-sensitively against the
        /// case labels, and any other value yields an empty string. An empty val usually gives a
        /// red-styled, enabled control. A non-empty val gives an orange-styled control that may be
        /// disabled by DisableField or by CanEditRec being "0". val must not be null, because the
        /// dropdown and date branches call Trim, EndsWith and Convert.ToDateTime on it.
        /// </summary>
        private string CreateControlRequired(string ControlType, string FieldName, int tenantid, string val, string CanEditRec, bool CanEditFirstMiddlelastName)
        {

            string htmldata = "";
            // App-relative path of the page whose local resource file supplies every label text
            // looked up with GetLocalResourceObject below.
            string page = "~/MemberCommon_ff.aspx";
            // Convert.ToString turns a missing session entry into an empty string before it
            // reaches getUserLanguage, so no null is passed on.
            string userlang = getUserLanguage(Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            // Passed by ref to every Populate_MasterDropDown call. Whatever value that call leaves
            // behind, together with CanEditRec, decides whether the select it fills gets
            // disabled='true'.
            bool existing_newclienttype = false;

            string selectstring = "";
            string disabled = "";
            string strstyle = "";

            // The disabled attribute is worked out once, up front. The dropdown case later sets
            // CanEditRec to "0" for client types, but that does not change this string. It only
            // affects the later CanEditRec checks.
            if (CanEditRec == "0")
            {
                disabled = "disabled='true'";
            }

            // One builder collects the whole result. The referrer and national ID cases swap in a
            // fresh builder to throw away the generic markup built before them.
            StringBuilder strBuilder = new StringBuilder();

            // Each case writes only into strBuilder. Nothing is written to the response here; the
            // caller decides where the returned markup goes.
            switch (ControlType)
            {
                // Plain text box. A generic input is built first, and for the referrer or national
                // ID fields it is then replaced entirely.
                case "textbox":
                    // DisableField is a member, not a local. This case sets it, while the other
                    // cases only read whatever value it holds when they run.
                    DisableField = false;
                    // Checks whether the lower-cased field name is in the list GetStringList
                    // builds from these names. Only the address pin code field matches, and it
                    // switches the input type.
                    bool Isstringzip = GetStringList(new string[] { "meco_addrpincode" }).Any(FieldName.ToLower().Equals);
                    bool labelnotocombineInname = GetStringList(new string[] { "meco_lastname", "meco_firstname", "meco_middlename" }).Any(FieldName.ToLower().Equals);

                    // Only the first, middle and last name fields take their lock state from
                    // CanEditFirstMiddlelastName: false there disables them. Every other text box
                    // stays enabled here.
                    DisableField = labelnotocombineInname ? !CanEditFirstMiddlelastName : DisableField;

                    // The pin code field renders as type='number', so the browser limits what can
                    // be typed. All other text boxes use type='text'.
                    string zip = Isstringzip ? "number" : "text";

                    // An empty value always produces an enabled red input, even when DisableField
                    // is true. A disabled empty required field could never be filled in.
                    if (val == "")
                    {
                        strBuilder = strBuilder.Append("<input type='" + zip + "' id='" + FieldName + "' name='" + FieldName + "_Required' class='input-red-smp pad3' style='width: 120px;' onblur='CheckValue_textbox(this);'  value ='' />");
                    }
                    else
                    {
                        // With a value present, the value is HTML-encoded into the attribute.
                        // DisableField then chooses between the disabled grey class and the orange
                        // filled class. The bare EditRec token is emitted as a valueless
                        // attribute.
                        strBuilder = strBuilder.Append("<input type='" + zip + "' value='" + HttpUtility.HtmlEncode(val) + "' " + (DisableField ? " disabled='disabled' " : string.Empty) + " EditRec id='" + FieldName + "' name='" + FieldName + "_Required'   class='" + (DisableField ? "input-red-smp-disbld" : "input-orange-smp") + " pad3' style='width: 120px;' onblur='CheckValue_textbox(this);' />");
                    }

                    // The referrer field discards the generic input and is rebuilt with an onkeyup
                    // hook to Getreferredby. It also gets a "no referrer" checkbox whose label
                    // comes from the resource key noreferredby.
                    if (FieldName.ToLower() == "meco_referredby")
                    {
                        // A new builder, rather than Clear, drops the generic input appended
                        // above. Nothing built earlier in this call is kept.
                        strBuilder = new StringBuilder();

                        // A filled referrer field gets the orange class. The no-referrer checkbox
                        // is offered only when CanEditReferredBy is false.
                        if (val != "")
                        {
                            strBuilder = strBuilder.Append("<input " + (CanEditReferredBy ? " disabled=disabled " : "") + " type='text' id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(val != "" ? "input-orange-smp" : "input-red-smp") + " pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  onkeyup=\"Getreferredby(this);\" value =\"");
                            strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                            strBuilder = strBuilder.Append("\">");

                            strBuilder = strBuilder.Append("<div class='margtop8'>");

                            // Only the checkbox and its label depend on this flag. The wrapping
                            // margtop8 div and the trailing line break are emitted either way.
                            if (CanEditReferredBy == false)
                            {
                                strBuilder = strBuilder.Append("<input id='chkNoReferedBy' type='checkbox' value='' class='resmarpad' /> ");
                                strBuilder = strBuilder.Append(HttpContext.GetLocalResourceObject(page, "noreferredby"));
                            }
                            strBuilder = strBuilder.Append("</div><br/>");
                        }
                        else
                        {
                            // An empty referrer field always shows the red input followed by the
                            // no-referrer checkbox, whatever the edit flags say.
                            strBuilder = strBuilder.Append("<input " + (CanEditReferredBy ? " disabled=disabled " : "") + " type='text' id=" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\" onkeyup=\"Getreferredby(this);\"  value =\"");
                            strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                            strBuilder = strBuilder.Append("\">");

                            strBuilder = strBuilder.Append("<div class='margtop8'>");

                            strBuilder = strBuilder.Append("<input id='chkNoReferedBy' type='checkbox' value='' class='resmarpad' /> ");
                            strBuilder = strBuilder.Append(HttpContext.GetLocalResourceObject(page, "noreferredby"));

                            strBuilder = strBuilder.Append("</div><br/>");
                        }
                    }

                    // The national ID field also drops the generic input and is rebuilt. It uses
                    // CanEditnationalId for its disabled attribute and has no extra checkbox.
                    if (FieldName.ToLower() == "meco_nationalin")
                    {
                        // Fresh builder so that only the national ID markup is returned for this
                        // field.
                        strBuilder = new StringBuilder();

                        if (val != "")
                        {
                            strBuilder = strBuilder.Append("<input " + (CanEditnationalId ? " disabled=disabled " : "") + " type='text' id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(val != "" ? "input-orange-smp" : "input-red-smp") + " pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                            strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                            strBuilder = strBuilder.Append("\">");
                        }
                        else
                        {
                            strBuilder = strBuilder.Append("<input " + (CanEditnationalId ? " disabled=disabled " : "") + " type='text' id=" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                            strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                            strBuilder = strBuilder.Append("\">");
                        }

                    }

                    break;
                // Email box with a "no email" checkbox below it. It then appends whatever markup
                // GetEmailOTPskipcehckbox returns for this tenant, page type and member.
                case "email":

                    // An empty email gives an enabled red input. Only the filled case honours
                    // DisableField and the record-level disabled string.
                    if (val == "")
                    {
                        strBuilder = strBuilder.Append("<input type='text' id=" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3' style='width: 120px;' onblur=\"ValidateEMail(this);\"  value =\"");
                    }
                    else
                    {
                        // The ValidateEMail client handler runs on blur in both variants. Only the
                        // disabled attributes and the class differ.
                        strBuilder = strBuilder.Append("<input " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  type='text' " + disabled + " id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' style='width: 120px;' onblur=\"ValidateEMail(this);\"  value =\"");
                    }

                    strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                    strBuilder = strBuilder.Append("\">");

                    strBuilder = strBuilder.Append("<div class='margtop8'>");

                    // The no-email checkbox is disabled under the same condition as the filled
                    // input, so a locked email cannot be cleared through it.
                    strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + " id='chkNoEmail' type='checkbox' value='' class='resmarpad' /> ");
                    strBuilder = strBuilder.Append(HttpContext.GetLocalResourceObject(page, "noemail"));
                    strBuilder = strBuilder.Append("</div><br/>");

                    // Uses the members _Page_Type and _Memberid, with the literal "Email" as the
                    // last argument. The result is appended after the checkbox block.
                    strBuilder = strBuilder.Append(GetEmailOTPskipcehckbox(tenantid, _Page_Type, Convert.ToString(_Memberid), "Email"));

                    break;
                // Single-select dropdown. First the main select is built, with options from
                // Populate_MasterDropDown. Then, for the address location, source, occupation and
                // client type fields, a second control is appended after it.
                case "dropdown":

                    // Client type gets normalising first. An empty value becomes "0", so it is
                    // treated as "nothing chosen" in the check below.
                    if (FieldName.ToLower() == "meco_clienttype")
                    {
                        val = val == "" ? "0" : val.Trim();

                        // A chosen client type locks the dropdown when caneditclienttype is true.
                        // Setting CanEditRec to "0" here makes the later ternaries emit
                        // disabled='true', unless Populate_MasterDropDown clears the flag through
                        // its ref parameter.
                        if (val!= "0")
                        {
                            if (caneditclienttype==true)
                            {
                                existing_newclienttype = true;
                                CanEditRec = "0";
                            }
                        }
                    }

                    // These values count as "nothing selected yet": empty, "new", "0", "-1", "~",
                    // or anything ending in "~". For example, an ID type value "3~" has a type but
                    // no number, so it takes this branch and gets a blank ID-number box.
                    if (val.Trim() == "" || val.Trim() == "new" || val.Trim() == "0" || val.Trim() == "-1" || val.Trim() == "~" || val.EndsWith("~"))
                    {
                        // This is an exact, case-sensitive comparison, unlike the lower-cased
                        // checks elsewhere. Only the exact spellings meco_IDType and
                        // meco_HostuserID get the orange class while unselected.
                        if (("meco_IDType" == FieldName) || ("meco_HostuserID" == FieldName))
                        {
                            strBuilder = strBuilder.Append("<select id=" + FieldName + " style='width: 127px;' class='" + "input-orange-smp" + " pad3' name=" + FieldName + "_Required onchange=\"DropdownChange(this);\"   onblur=\"CheckValue_dropdown(this);\"");
                        }
                        else
                        {
                            strBuilder = strBuilder.Append("<select id=" + FieldName + " style='width: 127px;' class='input-red-smp pad3' name=" + FieldName + "_Required onchange=\"DropdownChange(this);\"   onblur=\"CheckValue_dropdown(this);\"");
                        }

                        // Option markup is fetched with the whole val, so Populate_MasterDropDown
                        // can mark the current choice. It may also change existing_newclienttype.
                        selectstring = Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), val, ref existing_newclienttype);

                        // The select tag above was left open on purpose. This line closes it,
                        // adding disabled='true' first when the ref flag and CanEditRec both ask
                        // for it, and then appends the options.
                        strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                        strBuilder = strBuilder.Append("</select>");

                        // The ID type select is followed by two table cells: the "id number" label
                        // and the national ID input. The caller's markup must therefore place this
                        // control inside a table row.
                        if (FieldName.ToLower() == "meco_idtype")
                        {
                            // Taken when val starts with "~" but is not just "~", for example
                            // "~A1~". The whole val, HTML-encoded, goes into the ID-number box.
                            if (val != "" && val != "~" && val.IndexOf("~") == 0)
                            {
                                strBuilder = strBuilder.Append("<td valign=top width=91 align=right id=tdmeco_IDType>" + (string)HttpContext.GetLocalResourceObject(page, "id number") + "</td>");

                                strBuilder = strBuilder.Append("<td valign=top width=214><div class=margleft18><input " + (CanEditnationalId ? "  " : " disabled=disabled ") + " type='text' id=meco_nationalIn name=meco_nationalIn_Required class='" + Convert.ToString(val != "" ? "input-orange-smp" : "input-red-smp") + " pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                                strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                                strBuilder = strBuilder.Append("\">");
                            }
                            else
                            {
                                // Any other unselected ID type, such as "", "0" or "3~", gets an
                                // empty, enabled red ID-number box.
                                strBuilder = strBuilder.Append("<td valign=top width=91 align=right id=tdmeco_IDType>" + (string)HttpContext.GetLocalResourceObject(page, "id number") + "</td>");

                                strBuilder = strBuilder.Append("<td valign=top width=214><div class=margleft18><input  type='text' id=meco_nationalIn name=meco_nationalIn_Required class='input-red-smp pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                                strBuilder = strBuilder.Append("");
                                strBuilder = strBuilder.Append("\">");
                            }
                        }
                    }
                    else
                    {
                        // A real selection is present from here on. Client type and ID type values
                        // may hold two parts joined by "~".
                        if (FieldName.ToLower() == "meco_clienttype")
                        {
                            string[] strarr = new string[0];

                            // Only the first part chooses the preselected option. For example,
                            // "5~12" preselects 5 here, and the 12 is used later for the corporate
                            // select.
                            strarr = val.Split('~');

                            // The client type select's name has no "_Required" suffix and no
                            // onblur check, unlike the generic branch. It locks only when
                            // DisableField is set and the first part is non-empty.
                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[0] != "" ? " disabled=disabled " : "") + "  id=" + FieldName + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[0] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");

                            selectstring = Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);
                            strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                            strBuilder = strBuilder.Append("</select>");
                        }
                        else if (FieldName.ToLower() == "meco_idtype")
                        {
                            // ID type values hold the type and the number, as in "3~A123". The
                            // select preselects 3 and the ID-number box is filled with A123.
                            string[] strarr = new string[0];

                            strarr = val.Split('~');

                            // Always orange here, because a type is already chosen. This select is
                            // never disabled by DisableField, only by the ref flag together with
                            // CanEditRec.
                            strBuilder = strBuilder.Append("<select id=" + FieldName + " style='width: 127px;' class='" + "input-orange-smp" + " pad3' name=" + FieldName + "_Required onchange=\"DropdownChange(this);\"   onblur=\"CheckValue_dropdown(this);\"");

                            // strarr[0] is the type code; for "3~A123" that is "3".
                            selectstring = Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);

                            strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                            strBuilder = strBuilder.Append("</select>");

                            string page1 = "~/MemberCommon_ff.aspx";
                            // Same label-and-input cell pair as in the unselected branch, but
                            // pre-filled from the second part of val.
                            strBuilder = strBuilder.Append("<td valign=top width=91 align=right id=tdmeco_IDType>" + (string)HttpContext.GetLocalResourceObject(page1, "ID Number") + "</td>");

                            strBuilder = strBuilder.Append("<td valign=top width=214><div class=margleft18><input " + (CanEditnationalId ? " " : " disabled=disabled ") + " type='text' id=meco_nationalIn name=meco_nationalIn_Required class='" + Convert.ToString(val != "" ? "input-orange-smp" : "input-red-smp") + " pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                            // A value with no "~", such as "3", splits into one element, so the
                            // box is left empty instead of indexing past the end.
                            strBuilder = strBuilder.Append(strarr.Length < 2 || strarr[1] == null ? "" : HttpUtility.HtmlEncode(strarr[1]));
                            strBuilder = strBuilder.Append("\">");
                        }
                        else
                        {
                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  id=" + FieldName + " style='width: 127px;' class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + "_Required onchange=\"DropdownChange(this);\"   onblur=\"CheckValue_dropdown(this);\"");

                            selectstring = Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), val, ref existing_newclienttype);
                            strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                            strBuilder = strBuilder.Append("</select>");
                        }
                    }

                    // These four fields get a second control after the main select. Client type
                    // gets a second "corporate" select, and the others get an "_other" free-text
                    // box.
                    if (FieldName.ToLower() == "meco_addrlocatoin" || FieldName.ToLower() == "meco_source" || FieldName.ToLower() == "meco_occuption" || FieldName.ToLower() == "meco_clienttype")
                    {
                        // "new" produces an empty follow-up control. For client type, an empty
                        // value was already turned into "0" above, so this branch is reached only
                        // when "new" is passed in directly.
                        if (val == "new")
                        {
                            // A second select with the fixed id meco_clienttype_corporate. It is
                            // filled by Populate_MasterDropDown using the corporate list key and
                            // "new".
                            if (FieldName.ToLower() == "meco_clienttype")
                            {
                                strBuilder = strBuilder.Append("<select id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='input-red-smp pad3' name=" + FieldName + "_Required onchange=\"DropdownChange(this);\"   onblur=\"CheckValue_dropdown(this);\"");

                                selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), val, ref existing_newclienttype);

                                strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);
                                strBuilder = strBuilder.Append("</select>");
                            }
                            else
                            {
                                // For location, source and occupation with "new", the "_other"
                                // text box is emitted hidden (display:none) and empty.
                                strBuilder = strBuilder.Append("<input id=" + FieldName + "_other type='text' style='width:120px;display:none;' onblur=\"CheckValue_textbox(this);\"");
                                strBuilder = strBuilder.Append(" class='input-red-smp pad3 margtop1 margbot10'>");
                            }
                        }
                        else
                        {
                            // Text-box fields are HTML-encoded here because val is appended raw
                            // below. Client type is left alone because it is split on "~" and
                            // handed to Populate_MasterDropDown.
                            if (FieldName.ToLower() != "meco_clienttype")
                            {
                                val = HttpUtility.HtmlEncode(val);
                            }

                            // The ref flag may have been changed by the earlier
                            // Populate_MasterDropDown calls. That decides which of the two outer
                            // branches runs.
                            if (!existing_newclienttype)
                            {
                                // A value with a locked record. Client type gets the corporate
                                // select, and the other fields get a visible "_other" box showing
                                // the encoded value.
                                if (val != "" && CanEditRec == "0")
                                {
                                    if (FieldName.ToLower() == "meco_clienttype")
                                    {
                                        string[] strarr = new string[0];

                                        strarr = val.Split('~');

                                        // With two parts the corporate select preselects the
                                        // second, otherwise the first. For example, "5~12"
                                        // preselects 12, while "5", or "0" from an originally
                                        // empty value, preselects that same value.
                                        if (strarr.Length > 1)
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[1] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[1] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[1], ref existing_newclienttype);
                                        }
                                        else
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[0] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[0] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);
                                        }

                                        strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                                        strBuilder = strBuilder.Append("</select>");
                                    }
                                    else
                                    {
                                        strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + " id=" + FieldName + "_other type='text' style='width:120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                                        strBuilder = strBuilder.Append(val);
                                        strBuilder = strBuilder.Append("\" class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3 margtop2 margbot10'>");
                                    }
                                }
                                else if (val != "" && CanEditRec == "1")
                                {
                                    // The editable-record case builds the same corporate select or
                                    // "_other" box. Locking depends only on DisableField and the
                                    // ref flag.
                                    if (FieldName.ToLower() == "meco_clienttype")
                                    {
                                        string[] strarr = new string[0];

                                        strarr = val.Split('~');

                                        if (strarr.Length > 1)
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[1] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[1] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[1], ref existing_newclienttype);
                                        }
                                        else
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[0] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[0] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);
                                        }

                                        strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                                        strBuilder = strBuilder.Append("</select>");
                                    }
                                    else
                                    {
                                        strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + " id=" + FieldName + "_other type='text' style='width:120px;'  onblur=\"CheckValue_textbox(this);\" value =\"");
                                        strBuilder = strBuilder.Append(val);
                                        strBuilder = strBuilder.Append("\" class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3 margtop2 margbot10'>");
                                    }
                                }
                                else
                                {
                                    // Reached when val is empty or CanEditRec is neither "0" nor
                                    // "1". A non-client-type field then gets a visible, enabled
                                    // red "_other" box; for an empty address location that box is
                                    // blank.
                                    if (FieldName.ToLower() == "meco_clienttype")
                                    {
                                        string[] strarr = new string[0];

                                        strarr = val.Split('~');

                                        if (strarr.Length > 1)
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[1] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[1] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[1], ref existing_newclienttype);
                                        }
                                        else
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[0] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[0] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);
                                        }

                                        strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                                        strBuilder = strBuilder.Append("</select>");
                                    }
                                    else
                                    {
                                        strBuilder = strBuilder.Append("<input id=" + FieldName + "_other type='text' style='width:120px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                                        strBuilder = strBuilder.Append(val);
                                        strBuilder = strBuilder.Append("\" class='input-red-smp pad3 margtop1 margbot10'>");
                                    }
                                }
                            }
                            else
                            {
                                // This runs when the ref flag is set. It covers the same three
                                // cases for the corporate select and the "_other" box, and again
                                // the ref flag plus CanEditRec decide disabled='true'.
                                if (val != "" && CanEditRec == "0")
                                {
                                    if (FieldName.ToLower() == "meco_clienttype")
                                    {
                                        string[] strarr = new string[0];

                                        strarr = val.Split('~');

                                        if (strarr.Length > 1)
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[1] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[1] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[1], ref existing_newclienttype);
                                        }
                                        else
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[0] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[0] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);
                                        }

                                        strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                                        strBuilder = strBuilder.Append("</select>");
                                    }
                                    else
                                    {
                                        strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + " id=" + FieldName + "_other type='text' style='width:120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                                        strBuilder = strBuilder.Append(val);
                                        strBuilder = strBuilder.Append("\" class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3 margtop2 margbot10'>");
                                    }
                                }
                                else if (val != "" && CanEditRec == "1")
                                {
                                    if (FieldName.ToLower() == "meco_clienttype")
                                    {
                                        string[] strarr = new string[0];

                                        strarr = val.Split('~');

                                        if (strarr.Length > 1)
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[1] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[1] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[1], ref existing_newclienttype);
                                        }
                                        else
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[0] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[0] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);
                                        }

                                        strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                                        strBuilder = strBuilder.Append("</select>");
                                    }
                                    else
                                    {
                                        strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + " id=" + FieldName + "_other type='text' style='width:120px;'  onblur=\"CheckValue_textbox(this);\" value =\"");
                                        strBuilder = strBuilder.Append(val);
                                        strBuilder = strBuilder.Append("\" class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3 margtop2 margbot10'>");
                                    }
                                }
                                else
                                {
                                    if (FieldName.ToLower() == "meco_clienttype")
                                    {
                                        string[] strarr = new string[0];

                                        strarr = val.Split('~');

                                        if (strarr.Length > 1)
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[1] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[1] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[1], ref existing_newclienttype);
                                        }
                                        else
                                        {
                                            strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && strarr[0] != "" ? " disabled=disabled " : "") + "  id=" + "meco_clienttype_corporate" + " style='width: 127px;' class='" + Convert.ToString(DisableField && strarr[0] != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                            selectstring = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), strarr[0], ref existing_newclienttype);
                                        }

                                        strBuilder.Append((existing_newclienttype && CanEditRec == "0") ? "disabled='true' >" + selectstring : " >" + selectstring);

                                        strBuilder = strBuilder.Append("</select>");
                                    }
                                    else
                                    {
                                        strBuilder = strBuilder.Append("<input id=" + FieldName + "_other type='text' style='width:120px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                                        strBuilder = strBuilder.Append(val);
                                        strBuilder = strBuilder.Append("\" class='input-red-smp pad3 margtop1 margbot10'>");
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Multi-select list. Its name has no "_Required" suffix, and the whole val is
                // passed to Populate_MasterDropDown to mark the chosen entries.
                case "dropdownmulti":
                    // When empty, the multi-select is always enabled and red. The record-level
                    // disabled string applies only once something is selected.
                    if (val == "")
                    {
                        strBuilder = strBuilder.Append("<select id=" + FieldName + " class='input-red-smp pad3' multiple = 'multiple' onchange=\"DropdownChange(this);\" name=" + FieldName + ">");
                    }
                    else
                    {
                        strBuilder = strBuilder.Append("<select  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  " + disabled + " id=" + FieldName + " class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' multiple = 'multiple' onchange=\"DropdownChange(this);\" name=" + FieldName + ">");
                    }
                    // This call also receives existing_newclienttype by ref. Nothing after it in
                    // this case reads the flag.
                    strBuilder = strBuilder.Append(Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), val, ref existing_newclienttype));

                    strBuilder = strBuilder.Append("</select>");

                    break;
                // Textarea whose name is always the literal 'textarea', whatever the field. Its
                // content is the HTML-encoded value placed between the tags.
                case "textarea":

                    if (val == "")
                    {
                        // Empty textareas are red and enabled. Filled ones honour DisableField and
                        // the record-level disabled string.
                        strBuilder = strBuilder.Append("<textarea id=" + FieldName + " name='textarea' cols='5' rows='2' class='input-red-smp pad3' style='width: 120px;'onblur=\"CheckValue_textarea(this);\">");
                    }
                    else
                    {
                        strBuilder = strBuilder.Append("<textarea  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + " " + disabled + " id=" + FieldName + " name='textarea' cols='5' rows='2' class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' style='width: 120px;' onblur=\"CheckValue_textarea(this);\">");
                    }

                    strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                    strBuilder = strBuilder.Append("</textarea>");

                    break;
                // Read-only date box: onkeydown and onfocus blur it straight away, so the value
                // can only come from the picker tied to the img_ div.
                case "date":

                    // An empty date shows the red date style and an error-style icon. It also
                    // emits the hidden dateofBirthNew element, whatever the field.
                    if (val == "")
                    {
                        strBuilder = strBuilder.Append("<div class='leftFloat'><input onkeydown='this.blur();' onfocus='this.blur();' type='text' id=" + FieldName + " name=" + FieldName + "_Required class='pros-input-dte-red' style='width: 105px;' onblur=\"CheckValue_date(this);\" value =\"");
                        strBuilder = strBuilder.Append(val);
                        strBuilder = strBuilder.Append("\"/></div><div id=img_" + FieldName + " class='collage errdtimg cursor  leftFloat'></div>");
                        // The hidden element carries no value in the empty case.
                        strBuilder = strBuilder.Append("<input type='hidden' id='dateofBirthNew' />");
                    }
                    else
                    {
                        // Date of birth is matched case-insensitively through ToUpper. Only it
                        // gets culture-specific display and the hidden raw copy.
                        if (FieldName.ToUpper() == "MECO_DATEOFBIRTH")
                        {
                            // Convert.ToDateTime parses val with the current culture and throws on
                            // text it cannot read. A non-empty date-of-birth value must therefore
                            // be parseable.
                            DateTime dt = Convert.ToDateTime(val);

                            strBuilder = strBuilder.Append("<div class='leftFloat'><input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  " + disabled + " onkeydown='this.blur();' onfocus='this.blur();' type='text' id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-date-disbld" : "pros-input-dte") + "' style='width: 105px;' onblur=\"CheckValue_date(this);\" value =\"");

                            String strDt =String.Empty;

                            // For Arabic (Saudi) users the date is re-formatted as dd/MM/yyyy
                            // under the ar-SA culture's default calendar, so the shown text can
                            // differ from val. Other users see val unchanged.
                            if (Common.setUserLanguage().ToLower() == "ar-sa" && val != "01-Jan-0001")
                            {
                                strDt = dt.ToString("dd/MM/yyyy", new System.Globalization.CultureInfo("ar-SA"));
                            }
                            else
                            {
                                strDt = val;
                            }

                            // "01-Jan-0001" stands for no date. strDt becomes null,
                            // HttpUtility.HtmlEncode returns null for it, and appending null adds
                            // nothing, so the box shows empty.
                            if (val == "01-Jan-0001")
                            {
                                strDt = null;
                            }

                            // The displayed text is encoded because it goes inside the quoted
                            // value attribute.
                            strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(strDt));

                            strBuilder = strBuilder.Append("\"/></div><div " + strstyle + " id=img_" + FieldName + " class='collage pros-dtimg cursor  leftFloat'></div>");

                            // The hidden element keeps the raw, untranslated val, even when the
                            // visible box shows the ar-SA formatted date or nothing at all.
                            strBuilder = strBuilder.Append("<input type='hidden' id='dateofBirthNew' value='" + HttpUtility.HtmlEncode(val) + "' />");
                        }
                        else
                        {
                            // Other date fields show the encoded val exactly as given, with no
                            // culture conversion and no hidden copy.
                            strBuilder = strBuilder.Append("<div class='leftFloat'><input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  " + disabled + " onkeydown='this.blur();' onfocus='this.blur();' type='text' id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-date-disbld" : "pros-input-dte") + "' style='width: 105px;' onblur=\"CheckValue_date(this);\" value =\"");
                            strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                            strBuilder = strBuilder.Append("\"/></div><div " + strstyle + " id=img_" + FieldName + " class='collage pros-dtimg cursor  leftFloat'></div>");
                        }
                    }

                    break;

                // Same structure as the generic text box, but with no pin-code or name special
                // cases, and the record-level disabled string is added when filled.
                case "textbox_auto":
                    if (val == "")
                    {
                        strBuilder = strBuilder = strBuilder.Append("<input type='text' id=" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                    }
                    else
                    {
                        strBuilder = strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  " + disabled + " type='text' id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                    }

                    strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                    strBuilder = strBuilder.Append("\">");
                    break;

                // Phone number part. Fields whose name contains "Mobile" (case-sensitive) get a
                // 78px box, and all others a 47px box.
                case "textbox_contactno":

                    // String.Contains is ordinal and case-sensitive, so a name with "mobile" in
                    // lower case takes the narrow 47px branch.
                    if (FieldName.Contains("Mobile"))
                    {
                        if (val == "")
                        {
                            strBuilder = strBuilder.Append("<input type='text' id=" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3 margleft5' style='width: 78px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                        }
                        else
                        {
                            strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  type='text' " + disabled + " id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + "   pad3 margleft5' style='width: 78px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                        }
                        strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                        strBuilder = strBuilder.Append("\">");
                    }
                    else
                    {
                        // Non-mobile numbers use the same empty and filled logic, differing only
                        // in width.
                        if (val == "")
                        {
                            strBuilder = strBuilder.Append("<input type='text' id=" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3 margleft5' style='width: 47px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                        }
                        else
                        {
                            strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  type='text' " + disabled + " id=" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + " pad3 margleft5' style='width: 47px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                        }
                        strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                        strBuilder = strBuilder.Append("\">");
                    }

                    break;

                // Area-code box: its id is FieldName prefixed with "Code_Area_", while its name
                // keeps the plain FieldName plus "_Required".
                case "textbox_contactno_areacode":
                    if (val == "")
                    {
                        // Only 25px wide. Like the other empty boxes, it is never disabled.
                        strBuilder = strBuilder.Append("<input type='text' id=" + "Code_Area_" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3 margleft5' style='width: 25px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                    }
                    else
                    {
                        strBuilder = strBuilder.Append("<input  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  " + disabled + " type='text' id=" + "Code_Area_" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + " pad3 margleft5' style='width: 25px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                    }
                    strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                    strBuilder = strBuilder.Append("\">");

                    break;

                // Country-code box: its id is prefixed with "Code_", and a literal "+" is written
                // before the input for either value.
                case "textbox_contactno_countrycode":
                    // The plus sign is plain text outside the input, so it is never part of the
                    // submitted value.
                    strBuilder = strBuilder.Append("+");
                    if (val == "")
                    {
                        strBuilder = strBuilder.Append("<input type='text' id=" + "Code_" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3' style='width: 20px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                    }
                    else
                    {
                        strBuilder = strBuilder.Append("<input   " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  " + Convert.ToString(DisableField && val != "" ? " disabled=disabled " : "") + "  " + disabled + " type='text' id=" + "Code_" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString(DisableField && val != "" ? "input-red-smp-disbld" : "input-orange-smp") + " pad3' style='width: 20px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                    }
                    strBuilder = strBuilder.Append(HttpUtility.HtmlEncode(val));
                    strBuilder = strBuilder.Append("\">");

                    break;
                // Corporate flag checkbox with the fixed id chkIsCorporate. Only val "1" renders
                // it checked; any other value, including empty, leaves it unchecked.
                case "checkbox":

                    // Both branches build the same wrapper, label and closing divs. The only
                    // difference is the checked attribute.
                    if (val == "1")
                    {
                        strBuilder = strBuilder.Append("<div class='leftFloat'>");

                        strBuilder = strBuilder.Append("<div class='margtop8'><input id='chkIsCorporate' type='checkbox' checked='checked' class='resmarpad'>");

                        strBuilder = strBuilder.Append(" ");
                        // The label depends on the Centralized session entry. "true", ignoring
                        // case and spaces, shows the corporate-account text; anything else,
                        // including a missing entry, shows the group-master text.
                        if (Convert.ToString(HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
                        {
                            strBuilder = strBuilder.Append(HttpContext.GetLocalResourceObject(page, "Is corporate Account"));
                        }
                        else
                        {
                            strBuilder = strBuilder.Append(HttpContext.GetLocalResourceObject(page, "Is group master"));
                        }

                        strBuilder = strBuilder.Append("</div>");
                        strBuilder = strBuilder.Append("</div>");
                    }
                    else
                    {
                        strBuilder = strBuilder.Append("<div class='leftFloat'>");

                        strBuilder = strBuilder.Append("<div class='margtop8'><input id='chkIsCorporate' type='checkbox'  class='resmarpad'>");

                        strBuilder = strBuilder.Append(" ");
                        if (Convert.ToString(HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
                        {
                            strBuilder = strBuilder.Append(HttpContext.GetLocalResourceObject(page, "Is corporate Account"));
                        }
                        else
                        {
                            strBuilder = strBuilder.Append(HttpContext.GetLocalResourceObject(page, "Is group master"));
                        }

                        strBuilder = strBuilder.Append("</div>");
                        strBuilder = strBuilder.Append("</div>");
                    }
                    break;

                // An unknown ControlType appends nothing, so the caller gets an empty string for
                // that field.
                default:
                    strBuilder = strBuilder.Append("");
                    break;
            }

            // The returned markup contains the attribute values and, in the "_other" boxes, the
            // values encoded above. Field names and resource texts are inserted without encoding.
            return strBuilder.ToString();

        }
    }
}
