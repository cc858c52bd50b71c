/*
 * Builds HTML markup for the optional fields of a member form, checks whether a half-month
 * bill-closing period is closed, and passes member and center lookups through to MemberCommonDAL.
 * CreateControlOptional chooses markup by control type and field name. It reads instance state of
 * the partial class (DisableField, the CanEdit flags, _Page_Type, _Memberid) and fills its select
 * lists through Populate_MasterDropDown, which can change the local isdisabled flag by reference.
 * The closing check first turns a date into a half-month range with getDateRange_forbillclosing,
 * then asks the DAL for that period's status row. The other static methods return the DAL's
 * DataTable or DataSet unchanged, and GetCenterState turns a state table into option tags.
 */
using System;
using System.Linq;
using System.Text;
using System.ServiceModel.Web;
using System.IO;
using System.Web;
using System.Web.UI;
using System.ServiceModel.Activation;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Globalization;
using System.Resources;
using MySql.Data.MySqlClient;
using System.IO.Compression;
using Ionic.Zlib;


using AldeRix.CylaRio;
using PRITANIX;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using System.Data.SqlTypes;
using System.Net.NetworkInformation;

using AldeRix.NORROFEN;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        #region GetControlOptional
        /// <summary>
        /// Returns the HTML for one optional field. ControlType selects the markup, FieldName
        /// becomes the element id and triggers field-specific cases, val is the stored value shown
        /// in the control, and CanEditRec is compared with "0" and "1" to decide locking. Unknown
        /// control types give an empty string. Where val is written into the page it is
        /// HTML-encoded first, except the client-type value, which only goes to
        /// Populate_MasterDropDown.
        /// </summary>
        private string CreateControlOptional(string ControlType, string FieldName, int tenantid, string val, string CanEditRec)
        {
            // Local resources of this page supply the upload link text and the no-email label used
            // below.
            string ResFile = "~/MemberCommon_ff.aspx";
            String userLanguage = getUserLanguage(System.Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            // Set by the client-type rule in the dropdown case and passed by reference to every
            // Populate_MasterDropDown call, so each later test reads whatever the most recent call
            // left in it.
            bool isdisabled = false;
            // Disabled attribute shared by most input kinds; it stays empty unless the locking
            // rule below fills it.
            string isd = "";
            string DateSrc = "";
            string dropdownoption = "";


                // A record that cannot be edited locks only fields that already hold a value, so
                // an empty field can still be filled in. Example: CanEditRec "0" with val ""
                // leaves isd empty, while CanEditRec "0" with val "5" makes isd disabled='true'.
                // CanEditRec "1" never sets it.
                if (CanEditRec == "0" && val != "")
                {
                    isd = "disabled='true'";
                }

                // Accumulates the markup. Each case appends to it and the method returns its text
                // once the switch ends.
                StringBuilder resultControl = new StringBuilder();
                switch (ControlType)
                {

                    #region 1.Textbox
                    // Plain text box. val is encoded once here and the encoded text is reused by
                    // every branch below.
                    case "textbox":
                        val = HttpUtility.HtmlEncode(val);
                        // For the referred-by and national ID fields, a stored value takes its
                        // disabled attribute from CanEditReferredBy or CanEditnationalId instead
                        // of isd. An empty value falls back to isd like any other textbox.
                        if (FieldName.ToLower() == "meco_referredby")
                        {
                            if (val != "")
                            {
                                // When CanEditReferredBy is true the box gets disabled=disabled
                                // whatever CanEditRec says. When it is false the box is enabled
                                // even on a locked record.
                                resultControl = resultControl.Append("<input type='text' " + (this.CanEditReferredBy == true ? " disabled=disabled " : "") + " id=" + FieldName + " name='' class='input-txt-smp pad3' style='width: 120px;' value =\"");
                                resultControl = resultControl.Append(val);
                            }
                            else
                            {
                                resultControl = resultControl.Append("<input type='text' " + isd + " id=" + FieldName + " name='' class='input-txt-smp pad3' style='width: 120px;' value =\"");
                                resultControl = resultControl.Append(val);
                            }

                        }

                        else if (FieldName.ToLower() == "meco_nationalin")
                        {
                            if (val != "")
                            {
                                // Same rule as the referred-by field, driven by CanEditnationalId.
                                resultControl = resultControl.Append("<input type='text' " + (this.CanEditnationalId == true ? " disabled=disabled " : "") + " id=" + FieldName + " name='' class='input-txt-smp pad3' style='width: 120px;' value =\"");
                                resultControl = resultControl.Append(val);
                            }
                            else
                            {
                                resultControl = resultControl.Append("<input type='text' " + isd + " id=" + FieldName + " name='' class='input-txt-smp pad3' style='width: 120px;' value =\"");
                                resultControl = resultControl.Append(val);
                            }

                        }
                        else
                        {
                            resultControl = resultControl.Append("<input type='text' " + isd + " id=" + FieldName + " name='' class='input-txt-smp pad3' style='width: 120px;' value =\"");
                            resultControl = resultControl.Append(val);
                        }
                        // Closes the value attribute and the input tag opened by whichever branch
                        // ran above.
                        resultControl = resultControl.Append("\">");
                        break;
                    #endregion

                    #region 2.Dropdown
                    // Renders one select, then, for four named fields, a companion control. The
                    // first select's markup depends on whether val is a placeholder or a stored
                    // choice.
                    case "dropdown":
                        if (FieldName.ToLower() == "meco_clienttype")
                        {
                            // An empty client type is turned into "0" so the placeholder test
                            // below matches it. Any other value is trimmed, and the trimmed text
                            // is what every later client-type step uses.
                            val = val == "" ? "0" : val.Trim();

                            // An existing client type is locked when caneditclienttype is true.
                            // Forcing CanEditRec to "0" makes each later (isdisabled && CanEditRec
                            // == "0") test true unless a Populate_MasterDropDown call resets
                            // isdisabled. isd was computed earlier and does not change.
                            if (val != "0")
                            {
                                if (caneditclienttype == true)
                                {
                                    isdisabled = true;
                                    CanEditRec = "0";
                                }
                            }
                        }

                        // Placeholder values ("", "new", "0", "-1", "~") mean no real selection.
                        // val is still passed as given to Populate_MasterDropDown.
                        if ((val.Trim() == "" || val.Trim() == "new" || val.Trim() == "0" || val.Trim() == "-1") || val.Trim() == "~")
                        {
                            resultControl = resultControl.Append("<select   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + "  id=" + FieldName + " " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " style='width: 127px;' class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3' onchange=\"DropdownChange(this);\" name=" + FieldName + " " + "");
                            dropdownoption = Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), val, ref isdisabled);
                            // Adds disabled='true' only when the options call left isdisabled true
                            // and the record is locked (CanEditRec "0"). It then closes the tag
                            // and appends the returned options.
                            resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                            resultControl = resultControl.Append("</select>");


                            //idtype treatment
                            if (FieldName.ToLower() == "meco_idtype")
                            {
                                // The ID type select is followed by ID Number cells and a
                                // meco_nationalIn input whose disabled state follows
                                // CanEditnationalId. In this branch val can only be a placeholder.
                                // With "0", "new" or "-1" the input gets class input-orange-smp
                                // and that text as its value. With "" or "~" it gets input-txt-smp
                                // and an empty value.
                                if (val != "" && val != "~")
                                {
                                    resultControl = resultControl.Append("<td valign=top width=91 align=right id=tdmeco_IDType>ID Number</td>");
                                    resultControl = resultControl.Append("<td valign=top width=214><div class=margleft18><input " + (this.CanEditnationalId == true ? " disabled=disabled " : "") + " type='text' id=meco_nationalIn name=meco_nationalIn_Required class='" + Convert.ToString(val != "" ? "input-orange-smp" : "input-red-smp") + " pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                                    resultControl = resultControl.Append(HttpUtility.HtmlEncode(val));
                                    resultControl = resultControl.Append("\">");
                                }
                                else
                                {
                                    resultControl = resultControl.Append("<td valign=top width=91 align=right id=tdmeco_IDType>ID Number</td>");
                                    resultControl = resultControl.Append("<td valign=top width=214><div class=margleft18><input " + (this.CanEditnationalId == true ? " disabled=disabled " : "") + " type='text' id=meco_nationalIn name=meco_nationalIn_Required class='input-txt-smp pad3' style='width: 120px;' onblur=\"CheckValue_textbox(this);\"  value =\"");
                                    resultControl = resultControl.Append("");
                                    resultControl = resultControl.Append("\">");
                                }
                            }
                        }
                        else
                        {
                            // A stored client type can hold two parts joined by '~'. Only the part
                            // before the first '~' selects the main option. Example: "3~7" passes
                            // "3", and "3" alone also passes "3".
                            if (FieldName.ToLower() == "meco_clienttype")
                            {
                                string[] myOptions = new string[0];
                                myOptions = val.Split('~');

                                // Unlike the other selects, the disabled attribute and class here
                                // test the first part of val rather than the whole string.
                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[0] != "") ? " disabled=disabled " : "")) + "  id=" + FieldName + " style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[0] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                dropdownoption = Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), myOptions[0], ref isdisabled);

                                // isdisabled now reflects both the client-type rule and whatever
                                // the options call just set.
                                resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                resultControl = resultControl.Append("</select>");


                            }
                            else
                            {
                                // Same markup as the placeholder branch, used for a real stored
                                // value of any other field.
                                resultControl = resultControl.Append("<select   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + "  id=" + FieldName + " " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " style='width: 127px;' class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3' onchange=\"DropdownChange(this);\" name=" + FieldName + " " + "");
                                dropdownoption = Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), val, ref isdisabled);
                                resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                resultControl = resultControl.Append("</select>");
                            }
                        }


                        // These four fields get a companion control after the select. Client type
                        // gets a second select with id meco_clienttype_corporate. The other three
                        // get a free-text input with id FieldName_other.
                        if (FieldName.ToLower() == "meco_addrlocatoin" || FieldName.ToLower() == "meco_source" || FieldName.ToLower() == "meco_occuption" || FieldName.ToLower() == "meco_clienttype")
                        {
                            // For "new", client type gets a red-styled corporate select whose
                            // options come from the meco_clienttype_corporate list with val "new".
                            // The other three fields get a hidden, empty _other text box.
                            if (val == "new")
                            {
                                if (FieldName.ToLower() == "meco_clienttype")
                                {
                                    resultControl = resultControl.Append("<select id=meco_clienttype_corporate style='width: 127px;' class='input-red-smp pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                    dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), val, ref isdisabled);
                                    resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                    resultControl = resultControl.Append("</select>");
                                }
                                    else
                                {
                                resultControl = resultControl.Append("<input id="+FieldName+"_other type='text' style='width:120px;display:none;' onblur=\"CheckValue_textbox(this);\" ");
                                resultControl = resultControl.Append(" class='input-red-smp pad3 margtop2 margbot10'>");
                                }
                            }
                            else
                            {
                                // Client type stays unencoded because its parts only go to
                                // Populate_MasterDropDown. For the other fields the encoded value
                                // is written into the _other input.
                                if (FieldName.ToLower() != "meco_clienttype")
                                {
                                    val = HttpUtility.HtmlEncode(val);
                                }
                                // The branches below split on isdisabled and then on val and
                                // CanEditRec. For client type, each branch selects the part after
                                // the first '~' when there is one, and otherwise the whole value.
                                // Example: "3~7" selects "7" in the corporate list, while "3"
                                // selects "3".
                                if (isdisabled == false)
                                {
                                    // With a stored value and CanEditRec "1", the other three
                                    // fields show a visible _other box holding the encoded value.
                                    // It is disabled only when DisableField is set.
                                    if (val != "" && CanEditRec == "1")
                                    {
                                        if (FieldName.ToLower() == "meco_clienttype")
                                        {
                                            string[] myOptions = new string[0];
                                            myOptions = val.Split('~');
                                            if (myOptions.Length > 1)
                                            {
                                                // Only the second part drives the corporate select's
                                                // disabled attribute and class here.
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[1] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[1] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[1], ref isdisabled);
                                            }
                                            else
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[0] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[0] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[0], ref isdisabled);
                                            
                                            }
                                            // isdisabled is read after the corporate options call,
                                            // so that call decides whether this select is locked.
                                            resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                            resultControl = resultControl.Append("</select>");
                                        }
                                        else
                                        {
                                        // The free-text box ignores isd and CanEditRec. Only
                                        // DisableField disables it.
                                        resultControl = resultControl.Append("<input id="+FieldName+"_other "+Convert.ToString(DisableField ? " disabled=disabled " : "")+" type='text' style='width:120px;' value =\"");
                                        resultControl = resultControl.Append(val);
                                        resultControl = resultControl.Append("\" class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3 margtop2 margbot10'>");
                                        }
                                       
                                    }
                                    else if (val != "" && CanEditRec == "0")
                                    {
                                        // The locked-record case builds the same markup as the
                                        // editable one. The lock shows only through the
                                        // disabled='true' test after the options call, which can
                                        // pass here because CanEditRec is "0".
                                        if (FieldName.ToLower() == "meco_clienttype")
                                        {
                                            string[] myOptions = new string[0];
                                            myOptions = val.Split('~');
                                            if (myOptions.Length > 1)
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[1] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[1] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[1], ref isdisabled);
                                            }
                                            else
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[0] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[0] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[0], ref isdisabled);
                                            }
                                            resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                            resultControl = resultControl.Append("</select>");
                                        }
                                        else
                                        {
                                        // Same visible _other box as the editable case.
                                        resultControl = resultControl.Append("<input id="+FieldName+"_other "+Convert.ToString(DisableField ? " disabled=disabled " : "")+" type='text' style='width:120px;' value =\"");
                                        resultControl = resultControl.Append(val);
                                        resultControl = resultControl.Append("\" class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3 margtop2 margbot10'>");
                                        }
                                    
                                    }
                                    else
                                    {
                                        // Reached when val is empty or CanEditRec is neither "0"
                                        // nor "1". Client type, whose empty value was already
                                        // turned into "0", still gets the corporate select.
                                        if (FieldName.ToLower() == "meco_clienttype")
                                        {
                                            string[] myOptions = new string[0];
                                            myOptions = val.Split('~');
                                            if (myOptions.Length > 1)
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[1] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[1] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[1], ref isdisabled);
                                            }
                                            else
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[0] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[0] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[0], ref isdisabled);
                                            }
                                            resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                            resultControl = resultControl.Append("</select>");
                                        }
                                        else
                                        {
                                        // display:none keeps the free-text box in the page but
                                        // hidden, carrying the encoded value, which is empty when
                                        // val was empty.
                                        resultControl = resultControl.Append("<input id="+FieldName+"_other type='text' style='width:120px;display:none;' value =\"");
                                        resultControl = resultControl.Append(val);
                                        resultControl = resultControl.Append("\" class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3 margtop2 margbot10'>");
                                        }
                                    }


                                }
                                else  //isdisabled==true
                                {
                                    // For each combination of val and CanEditRec, this isdisabled
                                    // == true block emits the same markup as the block above. The
                                    // flag matters only through the disabled='true' test after
                                    // each options call.
                                    if (val != "" && CanEditRec == "1")
                                    {
                                        if (FieldName.ToLower() == "meco_clienttype")
                                        {
                                            string[] myOptions = new string[0];
                                            myOptions = val.Split('~');
                                            if (myOptions.Length > 1)
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[1] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[1] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[1], ref isdisabled);
                                            }
                                            else
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[0] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[0] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[0], ref isdisabled);
                                            }
                                            resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                            resultControl = resultControl.Append("</select>");
                                        }
                                        else
                                        {
                                        // Visible _other box for a stored value on an editable
                                        // record, disabled only by DisableField.
                                        resultControl = resultControl.Append("<input id="+FieldName+"_other "+Convert.ToString(DisableField ? " disabled=disabled " : "")+" type='text' style='width:120px;' value =\"");
                                        resultControl = resultControl.Append(val);
                                        resultControl = resultControl.Append("\" class='"+ Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp"))+ " pad3 margtop2 margbot10'>");
                                        }
                                    }
                                    else if (val != "" && CanEditRec == "0")
                                    {
                                        if (FieldName.ToLower() == "meco_clienttype")
                                        {
                                            string[] myOptions = new string[0];
                                            myOptions = val.Split('~');
                                            if (myOptions.Length > 1)
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[1] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[1] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[1], ref isdisabled);
                                            }
                                            else {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[0] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[0] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[0], ref isdisabled);
                                            }
                                            resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                            resultControl = resultControl.Append("</select>");
                                        }
                                        else
                                        {
                                        // Visible _other box for a stored value on a locked
                                        // record, with the same rule.
                                        resultControl = resultControl.Append("<input id="+FieldName+"_other "+Convert.ToString(DisableField ? " disabled=disabled " : "")+" type='text' style='width:120px;' value =\"");
                                        resultControl = resultControl.Append(val);
                                        resultControl = resultControl.Append("\" class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3 margtop2 margbot10'>");
                                        }                                   
                                    }
                                    else
                                    {
                                        if (FieldName.ToLower() == "meco_clienttype")
                                        {
                                            string[] myOptions = new string[0];
                                            myOptions = val.Split('~');
                                            if (myOptions.Length > 1)
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[1] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[1] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[1], ref isdisabled);
                                            }
                                            else
                                            {
                                                resultControl = resultControl.Append("<select  " + Convert.ToString((DisableField && (myOptions[0] != "") ? " disabled=disabled " : "")) + "  id=meco_clienttype_corporate style='width: 127px;' class='" + Convert.ToString((DisableField && (myOptions[0] != "") ? "input-red-smp-disbld" : "input-txt-smp")) + "   pad3' name=" + FieldName + " onchange=\"DropdownChange(this);\"");
                                                dropdownoption = Populate_MasterDropDown("meco_clienttype_corporate", Convert.ToString(tenantid), myOptions[0], ref isdisabled);
                                            }
                                            resultControl.Append((isdisabled == true && CanEditRec == "0") ? "disabled='true' >" + dropdownoption : " >" + dropdownoption);
                                            resultControl = resultControl.Append("</select>");
                                        }
                                        else
                                        {
                                        // Hidden _other box for an empty value or an unrecognised
                                        // CanEditRec.
                                        resultControl = resultControl.Append("<input id="+FieldName+"_other type='text' style='width:120px;display:none;' value =\"");
                                        resultControl = resultControl.Append(val);
                                        resultControl = resultControl.Append("\" class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3 margtop2 margbot10'>");
                                        }

                                    }
                                }

                            }

                        }

                        break;
                    #endregion

                    #region 3.DropdwonMult
                    // Multi-select list. It applies both the DisableField test and isd, its
                    // options come from Populate_MasterDropDown with the whole val, and no
                    // onchange handler is attached.
                    case "dropdownmulti":
                        resultControl = resultControl.Append("<select   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " " + isd + "  id=" + FieldName + " class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3' multiple = 'multiple'  name=" + FieldName + ">" + "");
                        resultControl = resultControl.Append(Populate_MasterDropDown(FieldName, Convert.ToString(tenantid), val, ref isdisabled));
                        resultControl = resultControl.Append("</select>");
                        break;
                    #endregion

                    #region 4.TextArea
                    // Text area named 'textarea' whatever the field. val is encoded before both
                    // the disabled test and the content.
                    case "textarea":
                        val = HttpUtility.HtmlEncode(val);
                        resultControl = resultControl.Append("<textarea   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " " + isd + " id=" + FieldName + " name='textarea' cols='5' rows='2' class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3' style='width: 120px;'>");
                        resultControl = resultControl.Append(val);
                        resultControl = resultControl.Append("</textarea>");
                        break;
                    #endregion

                    #region 5.Date
                    case "date":
                        // Date of birth is the only date field whose shown text can differ from
                        // val. Convert.ToDateTime parses val with the current culture and throws
                        // on text it cannot read, so val must be a parseable date or empty. An
                        // empty val leaves strDate empty.
                        if (FieldName.ToUpper() == "MECO_DATEOFBIRTH")
                        {
                            string strDate = string.Empty;
                            DateTime dt = new DateTime();
                            if (!String.IsNullOrEmpty(val))
                            {
                                dt = Convert.ToDateTime(val);
                                // For ar-sa users the date is re-formatted as dd/MM/yyyy under the
                                // ar-SA culture. The literal 01-Jan-0001 is excluded and shown
                                // unchanged, as is every value for other languages.
                                if (Common.setUserLanguage().ToLower() == "ar-sa" && val != "01-Jan-0001")
                                {
                                    strDate = dt.ToString("dd/MM/yyyy", new CultureInfo("ar-SA"));
                                }
                                else
                                {
                                    strDate = val;
                                }
                            }

                            // Key presses and focus both blur the input, so the date cannot be
                            // typed. The img_ div beside it is the clickable element.
                            resultControl = resultControl.Append("<div   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " class='leftFloat'><input " + isd + "  onkeydown='this.blur();' onfocus='this.blur();' type='text' id=" + FieldName + " name='' class='input-dte' style='width: 105px;' value =\"");
                            resultControl = resultControl.Append(HttpUtility.HtmlEncode(strDate));
                            resultControl = resultControl.Append("\"/></div><div " + isd + " id=img_" + FieldName + " class='collage dtimg  cursor  leftFloat' " + DateSrc + "></div>");
                            // The hidden dateofBirthNew input keeps the stored val, so the
                            // untransformed date stays in the page next to the possibly
                            // re-formatted display text.
                            resultControl = resultControl.Append("<input type='hidden' id='dateofBirthNew' value='" + HttpUtility.HtmlEncode(val) + "' />");
                        }
                        else
                        {
                            // Other date fields show val encoded but otherwise as given.
                            resultControl = resultControl.Append("<div   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " class='leftFloat'><input " + isd + "  onkeydown='this.blur();' onfocus='this.blur();' type='text' id=" + FieldName + " name='' class='input-dte' style='width: 105px;' value =\"");
                            resultControl = resultControl.Append(HttpUtility.HtmlEncode(val));
                            resultControl = resultControl.Append("\"/></div><div " + isd + " id=img_" + FieldName + " class='collage dtimg  cursor  leftFloat' " + DateSrc + "></div>");
                        }                        
                        break;
                    #endregion

                    #region 6.File
                    // Picture field. val is the image URL placed, encoded, in the src of the
                    // mcpicurl img.
                    case "file":
                        resultControl = resultControl.Append("<div class='leftFloat'>");
                        resultControl = resultControl.Append("<img  width='50' height='42' alt='' id='mcpicurl' src='");
                        resultControl = resultControl.Append(HttpUtility.HtmlEncode(val));
                        resultControl = resultControl.Append("'/></div>");
                        resultControl = resultControl.Append("<div class='leftFloat margleft5' id='mcpicedit'>");
                        // When the field is disabled and already has a picture, the link is
                        // rendered without id='upload_button'. Only the other case carries that
                        // id.
                        if (DisableField && (val != ""))
                            resultControl = resultControl.Append("<a href='javascript:void(0);'>" + Convert.ToString(HttpContext.GetLocalResourceObject(ResFile, "Upload Image")) + "</a>");
                        else
                        resultControl = resultControl.Append("<a href='javascript:void(0);'  id='upload_button'>" + Convert.ToString(HttpContext.GetLocalResourceObject(ResFile, "Upload Image")) + "</a>");
                        // The mc-file-uploader container is emitted empty.
                        resultControl = resultControl.Append("<div class='margtop2 leftFloat' id='mc-file-uploader' style='cursor: pointer;'>");
                        resultControl = resultControl.Append("</div></div>");
                        break;
                    #endregion

                    #region 7.Textbox_Auto
                    // Same as a plain textbox, but it always applies both the DisableField test
                    // and isd and has no field-specific cases.
                    case "textbox_auto":
                        val = HttpUtility.HtmlEncode(val);
                        resultControl = resultControl.Append("<input   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " " + isd + " type='text'  id=" + FieldName + " name='' class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3' style='width: 120px;' value =\"");
                        resultControl = resultControl.Append(val);
                        resultControl = resultControl.Append("\">");
                        break;
                    #endregion

                    #region 8.Textbox_contactno
                    case "textbox_contactno":

                        // Contact number parts. A field name containing "Mobile" (case-sensitive)
                        // gets a 90px box and any other gets a 57px one. Both run
                        // CheckValue_textbox_optional on blur.
                        if (FieldName.Contains("Mobile"))
                        {
                            resultControl = resultControl.Append("<input   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " " + isd + " type='text'  id=" + FieldName + " name='' class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3 margleft5' style='width: 90px;' onblur=\"CheckValue_textbox_optional(this);\" value =\"");
                            resultControl = resultControl.Append(HttpUtility.HtmlEncode(val));
                            resultControl = resultControl.Append("\">");
                        }
                        else
                        {
                            resultControl = resultControl.Append("<input   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " " + isd + " type='text'  id=" + FieldName + " name='' class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3 margleft5' style='width: 57px;' onblur=\"CheckValue_textbox_optional(this);\" value =\"");
                            resultControl = resultControl.Append(HttpUtility.HtmlEncode(val));
                            resultControl = resultControl.Append("\">");
                        }
                        break;
                    #endregion

                    #region 9.Email
                    // Email input, then a no-email checkbox, then the markup returned by
                    // GetEmailOTPskipcehckbox for this tenant, page type and member, appended
                    // last.
                    case "email":
                        val = HttpUtility.HtmlEncode(val);
                        resultControl = resultControl.Append("<input   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " " + isd + " type='text'  id=" + FieldName + " name=" + FieldName + " class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-txt-smp")) + " pad3' style='width: 120px;' onblur=\"ValidateEMailOpt(this);\"  value =\"");
                        resultControl = resultControl.Append(val);
                        resultControl = resultControl.Append("\">");
                        resultControl = resultControl.Append("<div class='margtop8 '>");

                        // The checkbox uses the same DisableField test as the email, so a disabled
                        // stored email also disables the checkbox.
                        resultControl = resultControl.Append("<input   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " id='chkNoEmail' type='checkbox' value='' class='resmarpad' /> ");
                        resultControl = resultControl.Append(System.Web.HttpContext.GetLocalResourceObject(ResFile, "noemail"));
                        resultControl = resultControl.Append("</div>");
                        resultControl = resultControl.Append(GetEmailOTPskipcehckbox(tenantid, _Page_Type, _Memberid.ToString(), "Email"));
                        break;
                    #endregion

                    #region 10.Textbox_contactno_areacode
                    case "textbox_contactno_areacode":
                        // The area code field is required, as its _Required name shows. An empty
                        // value gets the red class and no disabled attributes, so it can always be
                        // entered. A stored value gets the orange class, or the disabled style and
                        // attribute when DisableField is set, plus isd.
                        if (val == "")
                        {
                            resultControl = resultControl.Append("<input type='text' id=Code_Area_" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3 margleft5' style='width: 25px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                        } else {
                            resultControl = resultControl.Append("<input   " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + " " + isd + " type='text' id=Code_Area_" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-orange-smp")) + " pad3 margleft5' style='width: 25px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                        }
                        resultControl = resultControl.Append(HttpUtility.HtmlEncode(val));
                        resultControl = resultControl.Append("\">");
                        break;
                    #endregion

                    #region 11.Textbox_contactno_countrycode
                    case "textbox_contactno_countrycode":
                        // The country code renders a literal '+' before its input and follows the
                        // same empty-versus-stored rule as the area code, with the id Code_ plus
                        // the field name.
                        resultControl = resultControl.Append("+");
                        if (val == "")
                        {
                            resultControl = resultControl.Append("<input type='text' id=Code_" + FieldName + " name=" + FieldName + "_Required class='input-red-smp pad3' style='width: 20px;' onblur=\"CheckValue_textbox(this);\" value =\"");

                        }

                        else
                        {
                            resultControl = resultControl.Append("<input  " + Convert.ToString((DisableField && (val != "") ? " disabled=disabled " : "")) + "  " + isd + " type='text' id=Code_" + FieldName + " name=" + FieldName + "_Required class='" + Convert.ToString((DisableField && (val != "") ? "input-red-smp-disbld" : "input-orange-smp")) + " pad3' style='width: 20px;' onblur=\"CheckValue_textbox(this);\" value =\"");
                        }

                        resultControl = resultControl.Append(HttpUtility.HtmlEncode(val));
                        resultControl = resultControl.Append("\">");
                        break;
                    #endregion

                    #region Default
                    // Unrecognised control types add nothing, so the method returns an empty
                    // string.
                    default:
                        resultControl = resultControl.Append("");
                        break;
                    #endregion
                }
            

            return resultControl.ToString();
        }


        #endregion

        #region Bill Closing Session 

        /// <summary>
        /// Returns a message when the half-month period containing strdate is closed for the
        /// tenant, and an empty string otherwise. strdate must be parseable by Convert.ToDateTime.
        /// The range strings built from it are parsed back with the same current culture, so their
        /// month names round-trip.
        /// </summary>
        public static string checkifthesessionisclosed(string strdate, int tenantid)
        {
            string status = "";
            string strdateargument = getDateRange_forbillclosing(strdate);
            // The range comes back as from~~to, and splitting on the two-character separator
            // yields those two parts.
            string[] splitdate = strdateargument.Split(new string[] { "~~" }, StringSplitOptions.None);
            MySqlParameter[] Parameter = new MySqlParameter[3];

            Parameter[0] = new MySqlParameter("@brcp_tenantid", tenantid);
            Parameter[1] = new MySqlParameter("@brcp_fromdate", Convert.ToDateTime(splitdate[0]));
            Parameter[2] = new MySqlParameter("@brcp_todate", Convert.ToDateTime(splitdate[1]));
            DataTable DT = new DataTable();

            //For getting the Details.....
            DT = MemberCommonDAL.mstBillReceiptClosingPeriod_checkifexist(Parameter);
            // No matching row, or a null brcp_status, leaves the result empty, so entry is
            // allowed. Only the first row is inspected.
            if (DT.Rows.Count > 0)
            {
                if (!DT.Rows[0]["brcp_status"].Equals(DBNull.Value)) //status is false then it is closed
                {
                    if (Convert.ToBoolean(DT.Rows[0]["brcp_status"]) == false)
                    {
                        // The message shows the dd-MMM-yyyy range strings as built, not the parsed
                        // DateTimes.
                        status = "The accounts has been closed for the period from " + splitdate[0] + " to " + splitdate[1] + ".Therefore no entry will be possible.";
                    }
                }
            }
 
            return status;
        }

        /// <summary>
        /// Splits a month into two halves: days 1 to 15, and day 16 to month end. Example: day 20
        /// of a month with 29 days gives 16-MMM-yyyy~~29-MMM-yyyy, and day 15 gives
        /// 01-MMM-yyyy~~15-MMM-yyyy. The month abbreviation comes from the current culture.
        /// </summary>
        public static string getDateRange_forbillclosing(string strdate)
        {
            string Fromdate = "";
            string ToDate = "";
            // Throws when strdate is text the current culture cannot parse as a date.
            DateTime Totaldate = Convert.ToDateTime(strdate);

            if (Totaldate.Day <= 15)
            {
                Fromdate = "01-" + Totaldate.ToString("MMM") + "-" + Totaldate.ToString("yyyy");
                ToDate = "15-" + Totaldate.ToString("MMM") + "-" + Totaldate.ToString("yyyy");
            }
            else if (Totaldate.Day >= 16)
            {
                // Any day from 16 on lands here. DaysInMonth sets the end day to 28, 29, 30 or 31
                // as the month and year require.
                Fromdate = "16-" + Totaldate.ToString("MMM") + "-" + Totaldate.ToString("yyyy");
                ToDate = Convert.ToString(DateTime.DaysInMonth(Totaldate.Year, Totaldate.Month)) + "-" + Totaldate.ToString("MMM") + "-" + Totaldate.ToString("yyyy");
            }

            return Fromdate + "~~" + ToDate;
        }
        #endregion

        #region Member

        /// <summary>
        /// Returns the DAL's member details table for the member, tenant and date unchanged.
        /// </summary>
        public static DataTable Get_MemberCommonDetails(int memberCommonId, string tenantid, DateTime CurrentDate)
        {
            DataTable dt = new DataTable();
            dt = MemberCommonDAL.GetMemberCommonDetails(memberCommonId, tenantid, CurrentDate);
            return dt;
        }

        /// <summary>
        /// Returns the DAL's survey table for the member and guid unchanged.
        /// </summary>
        public static DataTable GetMemberSurvey(int memberCommonId, string guid)
        {
            DataTable dt = new DataTable();
            dt = MemberCommonDAL.GetMemberSurvey(memberCommonId, guid);
            return dt;
        }

        /// <summary>
        /// Returns the DAL's package DataSet for the member and tenant unchanged.
        /// </summary>
        public static DataSet Get_MemberPackages_All(int memberCommonId, int tenantid)
        {
            DataSet ds = new DataSet();
            ds = MemberCommonDAL.Get_MemberPackages_All(memberCommonId, tenantid);
            return ds;
        }

        public static DataSet Center_AssignedToUser_GetAll(string userId, string tenantCity, string accountManager, string tenantid, string tenantState, int pageid)
        {
            // The DAL receives this fixed comma-separated list of master categories along with the
            // user and tenant filters. Both GetAll variants send the same list, and the _New
            // variant omits pageid.
            string masCat = "src_enquiry,occupation,PWT,enquiry_type,fitnessgoal,Loc,preferred_language,ethnicity,PersonalInterest,bloodgrp,preferred_course,membertype,followconvertibility";
            DataSet ds = new DataSet();
            ds = MemberCommonDAL.Center_AssignedToUser_GetAll(userId, tenantCity, accountManager, masCat, tenantid, tenantState, pageid);

            return ds;
        }

        public static DataSet Center_AssignedToUser_GetAll_New(string userId, string tenantCity, string accountManager, string tenantid, string tenantState)
        {
            string masCat = "src_enquiry,occupation,PWT,enquiry_type,fitnessgoal,Loc,preferred_language,ethnicity,PersonalInterest,bloodgrp,preferred_course,membertype,followconvertibility";
            DataSet ds = new DataSet();
            ds = MemberCommonDAL.Center_AssignedToUser_GetAll_New(userId, tenantCity, accountManager, masCat, tenantid, tenantState);

            return ds;
        }

        /// <summary>
        /// Builds state options: a selected 'All' option with value 0 first, then one option per
        /// row with tent_state as the value and stma_stateName as the text, both HTML-encoded. dt
        /// must not be null, and an empty table yields only the 'All' option.
        /// </summary>
        public string GetCenterState(DataTable dt)
        {
            string ResFile = "~/ClientForm.aspx";
            String userLanguage = getUserLanguage(System.Convert.ToString(HttpContext.Current.Session["userLanguage"]));
            // The 'All' label is read from the local resources of ClientForm.aspx.
            string all = System.Convert.ToString(HttpContext.GetLocalResourceObject(ResFile, "All"));
            StringBuilder stateOptions = new StringBuilder("");
            stateOptions = stateOptions.Append("<option selected='selected' value='0'>"+all+"</option>");
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    stateOptions = stateOptions.Append("<option value='");
                    stateOptions = stateOptions.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["tent_state"])));
                    stateOptions = stateOptions.Append("'>");
                    stateOptions = stateOptions.Append(HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["stma_stateName"])));
                    stateOptions = stateOptions.Append("</option>");
                }
            }
            return stateOptions.ToString();
        }

        #endregion
    }
}
