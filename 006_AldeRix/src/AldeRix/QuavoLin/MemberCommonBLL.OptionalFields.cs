/*
 * Builds the HTML for a member's optional fields as one table string, using a field-definition
 * table and a one-row table of the member's current values. Each loop pass opens a table row and
 * fills up to three label/value cell pairs, pulling the following definitions forward and
 * advancing the index for each one it uses. A photo field instead gets a whole row holding a
 * preview image, upload and capture links, and a hidden camera panel. Labels come from local
 * resources keyed by field name, and each input comes from CreateControlOptional with the field's
 * value and the CanEditRec column. Contact numbers get extra country-code and, for landlines,
 * area-code controls.
 */
using AldeRix.CylaRio;
using AldeRix.NORROFEN;
using System;
using System.Data;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Data.Sql;
using System.Data.SqlClient; 

namespace AldeRix.QuavoLin
{
   public partial class MemberCommonBLL:MemberCommon_Entity

    {
        #region Dynamic Control Generation

        /// <summary>
        /// Returns the markup for the fields listed in dt, in dt's row order, filled from
        /// dtVal.Rows[0]. dt must supply ControlType, Field_Name and Field_Caption columns. dtVal
        /// must supply a column for every field name, plus UserLanguage, CanEditRec, NationalIn and
        /// the country and STD code columns used by the contact-number cases. Each row has six
        /// columns, as three label/value pairs. For example, five plain text fields A to E give one
        /// row with A, B and C, then a second row with D and E.
        /// </summary>
        private string CreateDynamicFields_MC_Optional(DataTable dt, int tenantid, DataTable dtVal)
        {
           
            // Holds "" for left-to-right layout or "rtl" for Arabic (Saudi Arabia). The code only
            // ever tests it against the empty string, so any non-empty value switches padding-left
            // to padding-right in the photo block.
            string str1 = "";
            if (dtVal.Rows.Count > 0)
            {
                // The stored language is passed on only when a value row exists. If dtVal is
                // empty, this call is skipped, but the first field still reads dtVal.Rows[0]
                // inside the try block below.
                getUserLanguage(dtVal.Rows[0]["UserLanguage"].ToString());
            }

            // Virtual path whose local resources supply every label. The key is the field name for
            // field labels, plus the fixed keys "Upload Photo", "OR" and "Capture" used by the
            // photo block.
            string resource = "~/MemberCommon_ff.aspx";

            // Runs after getUserLanguage. The culture string is lowered before comparing, so
            // "AR-SA" also matches, while any other culture keeps the left-to-right paddings.
            if (Common.setUserLanguage().ToLower() == "ar-sa")
            {
                str1 = "rtl";
            }


            StringBuilder sb = new StringBuilder("");
            // All reads of dtVal.Rows[0] happen inside this block. With an empty dtVal, the first
            // field throws, the catch swallows it, and the method returns only the opening table
            // tag and first row tag built so far.
            try
            {
                // The table is closed only after the loop completes. An exception part-way through
                // leaves it unclosed in the returned string.
                sb = sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='nwclnt'>");
                // i is also advanced inside the body each time a neighbouring field is placed in
                // the current row. So one pass can consume one, two or three definitions, and the
                // loop condition sees the advanced value.
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // Every pass opens exactly one row here, and the final append of the pass
                    // closes it.
                    sb = sb.Append("<tr class='rowht'>");

                    //***********************FILE UPLOAD******************
                    if (Convert.ToString(dt.Rows[i]["ControlType"]).ToLower() == "file")
                    {
                        // A 91-wide label cell plus the value cell with colspan 5 covers all six
                        // columns, so the photo field fills the row alone.
                        sb = sb.Append("<td valign='top' width='91' align='right'>");
                        sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i]["Field_Name"].ToString()));
                        sb = sb.Append("</td>");

                        sb = sb.Append("<td valign='top' width='239' colspan='5'>");
                        sb = sb.Append(" <div class='margleft18'> ");
                        // Wraps the preview and the links. Its mouse handlers call the client
                        // functions hoverimage and hoveroutimage with the element itself.
                        sb = sb.Append(" <div class='out-pic collage' style=' margin-bottom:22px;' onmouseover='hoverimage(this);' onmouseout='hoveroutimage(this);'>");
                        // Convert.ToString turns a DBNull column into "", so a null photo value
                        // and an empty one both render an image with an empty src.
                        if (Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i]["Field_Name"])]) == "")
                        {
                            sb = sb.Append("<img alt='' id='mcpicurl' src='' style=' position: absolute; width: 193px; height: 128px;' >");
                        }
                        else
                        {
                            // The stored value goes through HttpUtility.HtmlAttributeEncode before
                            // it is placed in the single-quoted src attribute of the mcpicurl
                            // image.
                            sb = sb.Append("<img alt='' id='mcpicurl' src='" + HttpUtility.HtmlAttributeEncode(Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i]["Field_Name"])])) + "' style=' position: absolute; width: 193px; height: 128px;' >");
                        }

                        // Left-to-right languages indent the link block from the left, and the rtl
                        // setting moves the same 45px to the right.
                        if (str1 == "")
                        {
                            sb = sb.Append(" <div style='padding-top:38px; padding-left:45px;'>");
                        }
                        else
                        {
                            sb = sb.Append(" <div style='padding-top:38px; padding-right:45px;'>");
                        }

                        // Reads the same photo column again. Whether it is empty decides whether
                        // the upload and capture links are always offered or depend on a tenant
                        // check.
                        string value = Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i]["Field_Name"])]);
                        // With no stored photo, the Upload Photo link, the OR text and the Capture
                        // link are always rendered.
                        if (string.IsNullOrEmpty(value))
                        {
                            sb = sb.Append(" <div class='leftFloat upload-ico collage'></div>");
                            // The link has the element id upload_button, and its text is the local
                            // resource "Upload Photo".
                            sb = sb.Append(" <div class='leftFloat margleft5'><a href='javascript:void(0);' id='upload_button'>" + HttpContext.GetLocalResourceObject(resource, "Upload Photo") + "</a></div> <br>");
                            sb = sb.Append(" <div class='margtop10 margleft35' id ='divor'>" + HttpContext.GetLocalResourceObject(resource, "OR") + "</div> <br>   ");
                            sb = sb.Append(" <div class='leftFloat cam-pic collage margleft10'></div>");
                            // Only the padding side of the Capture link changes with direction.
                            // Its click handler, showcapturediv(), is the same in both branches.
                            if (str1 == "")
                            {
                                sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-left: 25px;'><a href='javascript:void(0);'>" + HttpContext.GetLocalResourceObject(resource, "Capture") + "</a></div> ");
                            }
                            else
                            {
                                sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-right: 25px;'><a href='javascript:void(0);'>" + HttpContext.GetLocalResourceObject(resource, "Capture") + "</a></div> ");
                            }
                        }
                        else
                        {
                            // With a photo already stored, the same upload and capture links are
                            // emitted only when ChangeMemberPhoto(tenantid) returns true.
                            // Otherwise the block shows just the preview image.
                            if (ChangeMemberPhoto(tenantid))
                            {
                                sb = sb.Append(" <div class='leftFloat upload-ico collage'></div>");
                            sb = sb.Append(" <div class='leftFloat margleft5'><a href='javascript:void(0);' id='upload_button'>" + HttpContext.GetLocalResourceObject(resource, "Upload Photo") + "</a></div> <br>");
                            sb = sb.Append(" <div class='margtop10 margleft35' id ='divor'>" + HttpContext.GetLocalResourceObject(resource, "OR") + "</div> <br>   ");
                            sb = sb.Append(" <div class='leftFloat cam-pic collage margleft10'></div>");
                            if (str1 == "")
                            {
                                sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-left: 25px;'><a href='javascript:void(0);'>" + HttpContext.GetLocalResourceObject(resource, "Capture") + "</a></div> ");
                            }
                            else
                            {
                                sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-right: 25px;'><a href='javascript:void(0);'>" + HttpContext.GetLocalResourceObject(resource, "Capture") + "</a></div> ");
                            }
                            }
                        }
                        // Closes, in order, the inner padding div, the out-pic collage div and the
                        // margleft18 div opened above.
                        sb = sb.Append(" </div>");
                        sb = sb.Append(" </div>");
                        sb = sb.Append(" </div>");

                        // The camera panel, with id divCaptureimage, starts hidden with
                        // display:none. The Capture link's showcapturediv(), and the cross and
                        // Cancel with CancelCapturediv(), are the client functions named to act on
                        // it.
                        sb = sb.Append("<div class='margleft18 margtop30 margbot10' style='display:none;' id='divCaptureimage'> ");
                        sb = sb.Append("<div class='ccgbg'>");
                        sb = sb.Append("<div class='whtbg' style='width:100%; height:100%;'>");
                        sb = sb.Append("<div class='rightFloat'>");
                        sb = sb.Append(" <div class='wht-cross collage cursor' style=' z-index:9999; right:0px;' onclick='CancelCapturediv();'> ");
                        sb = sb.Append(" </div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append(" <div class='cleardiv'></div> ");
                        sb = sb.Append(" <div align='center' class=''>");
                        sb = sb.Append("<div class='ccdahed'>");
                        // The video and canvas elements share the 350x250 size, and the canvas
                        // starts hidden. Client code reaches them through the ids campvideo and
                        // campcanvas.
                        sb = sb.Append("<video id='campvideo'  width='350' height='250' autoplay=''></video>");
                        sb = sb.Append("<canvas id='campcanvas'  width='350' height='250' style='display:none;'></canvas>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("<div class='margtop13 margbot10' style='border-bottom:2px solid #e9e9eb;'>");
                        sb = sb.Append("</div>\t");
                        sb = sb.Append("<div class='leftFloat'>");
                        sb = sb.Append("<div class='margleft30' style=''>\t");
                        sb = sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0'>");
                        sb = sb.Append("<tbody>");
                        sb = sb.Append("<tr>");
                        sb = sb.Append("<td valign='top'>");
                        // Only the Capture button is visible at first. Re capture, Crop Image and
                        // Submit are rendered with display:none, and their onclick attributes name
                        // recaptureimage, Cropimage and Savetempimage.
                        sb = sb.Append("<div align='center' class='orngbtn margtop2 cursor' onclick='captureimage();' id='btncapture'>");
                        sb = sb.Append("<div class='leftFloat catcam-pic collage margtop5 margleft4'></div>");
                        // These button captions are literal English text, unlike the labels above,
                        // which come from the resource file.
                        sb = sb.Append("<div class='leftFloat fontblk9 margleft3 margtop5' >Capture</div>");
                        sb = sb.Append("<div class='cleardiv'></div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("<div align='center' class='orngbtn margtop2 cursor' style='display:none;' onclick='recaptureimage();' id='btnrecapture'>");
                        sb = sb.Append("<div class='leftFloat catcam-pic collage margtop5 margleft4'></div>");
                        sb = sb.Append("<div class='leftFloat fontblk9 margleft3 margtop5'>Re capture</div>");
                        sb = sb.Append("<div class='cleardiv'></div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</td>");
                        sb = sb.Append("<td valign='top' class='padleft10'>");
                        sb = sb.Append("<div align='center' class='orngbtn margtop2 cursor' style='display:none;' onclick='Cropimage();' id='btnCropimage'>");
                        sb = sb.Append("<div class='leftFloat collage margtop5 margleft4'></div>");
                        sb = sb.Append("<div class='leftFloat fontblk9 margleft3 margtop5'>Crop Image</div>");
                        sb = sb.Append("<div class='cleardiv'></div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</td>");
                        sb = sb.Append("<td valign='top' class='padleft10'>");
                        sb = sb.Append("<div align='center' class='orngbtn margtop2 cursor' style='display:none;' id='btncaptureimg' onclick='Savetempimage();'>");
                        sb = sb.Append("<div class='leftFloat sub-pic collage margtop5 margleft12'></div>");
                        sb = sb.Append("<div class='leftFloat fontblk9 margleft3 margtop5'>Submit</div>");
                        sb = sb.Append("<div class='cleardiv'></div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append(" </td>");
                        sb = sb.Append("</tr>");
                        sb = sb.Append("</tbody>");
                        sb = sb.Append("</table>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</div>");
                        // A second way to close the panel, calling the same CancelCapturediv() as
                        // the cross icon at the top.
                        sb = sb.Append("<div class='rightFloat margright10 margtop10' onclick='CancelCapturediv();'><a href='javascript:void(0);'>Cancel</a>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("<div class='cleardiv'>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append(" </div>");
                        sb = sb.Append("</div>");

                        // Ends the value cell and the row, so the photo field takes a whole row by
                        // itself.
                        sb = sb.Append("</td>");
                        sb = sb.Append("</tr>");
                    }
                    //*********************END FILE UPLOAD******************
                    

                    if (Convert.ToString(dt.Rows[i]["ControlType"]) == "textbox_contactno")
                    {
                        // The lowercased caption, not the field name, picks the layout. A caption
                        // such as "Mobile No" gets only a country-code prefix, and any other
                        // caption gets both country-code and area-code prefixes.
                        if (Convert.ToString(dt.Rows[i]["Field_Caption"]).ToLower().Contains("mobile"))
                        {

                            // A contact field in the first slot uses the same 91/239 widths as a
                            // plain field in that slot.
                            sb = sb.Append("<td valign='top' width='91' align='right'>");
                            sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i]["Field_Name"].ToString()));
                            sb = sb.Append("</td>");
                            sb = sb.Append("<td valign='top' width='239'>");
                            sb = sb.Append("<div class='leftFloat' style='margin-left: 18px;'>");
                            // The field name picks which companion column of the value row fills
                            // the prefix. A mobile-captioned field with any other name gets no
                            // prefix control.
                            switch ((Convert.ToString(dt.Rows[i]["Field_Name"])))
                            {
                                case "meco_MobileNo":
                                    // For example, meco_MobileNo renders a country-code box filled
                                    // from meco_MobileCountryCode, and then the number box below
                                    // is filled from meco_MobileNo.
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_MobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    break;
                                case "meco_SecondMobileNo":
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondMobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    break;
                                default:
                                    break;
                            }

                            sb = sb.Append("</div>");

                            sb = sb.Append("<div class='rightFloat' style='margin-right:102px;'>");
                            // The number itself is passed the original control type, and its value
                            // comes from the value-row column named after the field.
                            sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i]["ControlType"]), Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                            sb = sb.Append("</div>");
                            sb = sb.Append("</td>");

                        }
                        else
                        {
                            // Landline layout. Known names get a country-code and an STD area-code
                            // prefix, each read from its own companion column.
                            sb = sb.Append("<td valign='top' width='91' align='right'>");
                            sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i]["Field_Name"].ToString()));
                            sb = sb.Append("</td>");
                            sb = sb.Append("<td valign='top' width='239'>");
                            sb = sb.Append("<div class='leftFloat' style='margin-left: 11px;'>");
                            switch ((Convert.ToString(dt.Rows[i]["Field_Name"])))
                            {
                                case "meco_HomeNo":
                                    // For example, meco_HomeNo emits a country code from
                                    // meco_HomeCountryCode, then an area code from
                                    // meco_HomeSTDCode, then the number from meco_HomeNo.
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    break;
                                case "meco_SecondLandlineNo":
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    break;
                                case "meco_OfficeTelno":
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    break;
                                case "meco_Fax":
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                    break;
                                // A landline-captioned field with an unlisted name gets no
                                // prefixes, only the number box.
                                default:
                                    break;
                            }
                            sb = sb.Append("</div>");
                            sb = sb.Append("<div class='margleft2' style='margin-right:46px;'>");


                            sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i]["ControlType"]), Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                            sb = sb.Append("</div>");
                            sb = sb.Append("</td>");
                        }
                    }
                    else
                    {
                        // Photo rows were completed above. This guard stops them from getting a
                        // second label and value cell.
                        if (Convert.ToString(dt.Rows[i]["ControlType"]).ToLower() != "file")
                        {
                            // Reads the column as Field_name. DataTable column lookup falls back
                            // to a case-insensitive match, so this reaches the same Field_Name
                            // column.
                            if(dt.Rows[i]["Field_name"].ToString().ToLower() == "meco_idtype")
                            {
                                // Closes the current row and starts a new one, so the ID-type
                                // field begins a fresh row. It does this only when ID type is the
                                // field that starts a pass, not when it is pulled in as a
                                // neighbour below.
                                sb = sb.Append("</tr><tr class='rowht'>");
                            }
                            // Plain first-slot labels get an id of "td" plus the field name, for
                            // example tdmeco_X for a field named meco_X, so client code can target
                            // the cell.
                            sb = sb.Append("<td valign='top' width='91' align='right' id='td" + Convert.ToString(dt.Rows[i]["Field_Name"]) + "'>");
                            sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i]["Field_Name"].ToString()));
                            sb = sb.Append("</td>");
                            sb = sb.Append("<td valign='top' width='239'>");
                            sb = sb.Append("<div class='margleft18'>");
                            if (Convert.ToString(dt.Rows[i]["Field_name"]).ToLower() == "meco_idtype")
                            {
                                // The ID-type control receives two values joined with a tilde. A
                                // stored type "X" and a meco_NationalIn value "Y" arrive as "X~Y".
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i]["ControlType"]), Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i]["Field_Name"])] + "~" + Convert.ToString(dtVal.Rows[0]["meco_NationalIn"])), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                            }
                            else
                            {
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i]["ControlType"]), Convert.ToString(dt.Rows[i]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                            }
                            
                            sb = sb.Append("</div>");
                            sb = sb.Append("</td>");
                            // Breaks the row again after the ID-type cells. Any neighbours this
                            // pass pulls in therefore start a new row, leaving the ID type alone
                            // in its row.
                            if (dt.Rows[i]["Field_name"].ToString().ToLower() == "meco_idtype")
                            {
                                sb = sb.Append("</tr><tr class='rowht'>");
                            }
                        }

                    }

                    // Second slot. The guard ensures dt has a row at i + 1 before that row is
                    // read.
                    if (i < dt.Rows.Count - 1)
                    {
                        if (Convert.ToString(dt.Rows[i + 1]["ControlType"]) == "textbox_contactno")
                        {
                            if (Convert.ToString(dt.Rows[i + 1]["Field_Caption"]).ToLower().Contains("mobile"))
                            {

                                // Second-slot cells are narrower, at 84/214, than first-slot
                                // cells.
                                sb = sb.Append("<td valign='top' width='84' align='right'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='214'>");
                                sb = sb.Append("<div class='leftFloat' style='margin-left: 16px;'>");
                                switch ((Convert.ToString(dt.Rows[i + 1]["Field_Name"])))
                                {
                                    case "meco_MobileNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_MobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_SecondMobileNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondMobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    default:
                                        break;
                                }
                                sb = sb.Append("</div>");

                                sb = sb.Append("<div class='rightFloat margleft2' style='margin-right:102px;'>");
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i + 1]["ControlType"]), Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Marks the next definition as used so the following pass does not
                                // render it again.
                                i = i + 1;
                            }
                            else
                            {

                                // Same landline handling as the first slot, applied to row i + 1
                                // with the narrower second-slot widths.
                                sb = sb.Append("<td valign='top' width='84' align='right'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='214'>");
                                sb = sb.Append("<div class='leftFloat' style='margin-left: 11px;'>");
                                switch ((Convert.ToString(dt.Rows[i + 1]["Field_Name"])))
                                {
                                    case "meco_HomeNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_SecondLandlineNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_OfficeTelno":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_Fax":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    default:
                                        break;
                                }
                                sb = sb.Append("</div>");

                                sb = sb.Append("<div class='margleft2' style='margin-right:46px;'>");
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i + 1]["ControlType"]), Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Consumes the landline neighbour just rendered.
                                i = i + 1;
                            }
                        }
                        else
                        {
                            // This checks both the current field and the next one. After a file row, a
                            // following plain field is left for the next pass, because that row is
                            // already closed.
                            if (Convert.ToString(dt.Rows[i]["ControlType"]).ToLower() != "file" && Convert.ToString(dt.Rows[i + 1]["ControlType"]).ToLower() != "file")
                            {
                                // A plain neighbour's label cell gets the same "td" plus field
                                // name id as a first-slot field.
                                sb = sb.Append("<td valign='top' width='84' align='right' id='td" + Convert.ToString(dt.Rows[i + 1]["Field_Name"]) + "'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='214'>");
                                sb = sb.Append("<div class='margleft18'>");
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i + 1]["ControlType"]), Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Consumes the plain neighbour, so the third-slot check below
                                // looks one row further on.
                                i = i + 1;
                            }
                        }
                    }









                    // Third slot. The guard is checked again because i may have advanced above.
                    // For example, with i at 0 and fields A, B, C, the second slot moved i to 1,
                    // so i + 1 now names C.
                    if (i < dt.Rows.Count - 1)
                    {
                        if (Convert.ToString(dt.Rows[i + 1]["ControlType"]) == "textbox_contactno")
                        {
                            if (Convert.ToString(dt.Rows[i + 1]["Field_Caption"]).ToLower().Contains("mobile"))
                            {
                                // Third-slot cells use 91/142 widths and tighter right margins
                                // than the other slots.
                                sb = sb.Append("<td valign='top' width='91' align='right' >");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='142'>");
                                sb = sb.Append("<div class='leftFloat' style='margin-left: 16px;'>");
                                switch ((Convert.ToString(dt.Rows[i + 1]["Field_Name"])))
                                {
                                    case "meco_MobileNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_MobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_SecondMobileNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondMobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    default:
                                        break;
                                }
                                sb = sb.Append("</div>");
                                // The number box here has a 2px right margin, compared with 102px
                                // in the earlier mobile slots.
                                sb = sb.Append("<div class='rightFloat margleft2' style='margin-right:2px;'>");
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i + 1]["ControlType"]), Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                i = i + 1;
                            }
                            else
                            {

                                sb = sb.Append("<td valign='top' width='91' align='right'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='142'>");
                                sb = sb.Append("<div class='leftFloat' style='margin-left: 11px;'>");
                                switch ((Convert.ToString(dt.Rows[i + 1]["Field_Name"])))
                                {
                                    case "meco_HomeNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_SecondLandlineNo":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_OfficeTelno":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    case "meco_Fax":
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_countrycode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        sb = sb.Append(CreateControlOptional("textbox_contactno_areacode", Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                        break;
                                    default:
                                        break;
                                }
                                sb = sb.Append("</div>");
                                sb = sb.Append("<div class='margleft2' style='margin-right:2px;'>");
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i + 1]["ControlType"]), Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Consumes the third landline field. The next pass starts a new
                                // row with the definition after it.
                                i = i + 1;
                            }
                        }
                        else
                        {
                            // Same rule as the second slot. A photo field on either side stops the
                            // neighbour from joining this row.
                            if (Convert.ToString(dt.Rows[i]["ControlType"]).ToLower() != "file" && Convert.ToString(dt.Rows[i + 1]["ControlType"]).ToLower() != "file")
                            {
                                sb = sb.Append("<td valign='top' width='91' align='right' id='td" + Convert.ToString(dt.Rows[i + 1]["Field_Name"]) + "'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(resource, dt.Rows[i + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='142'>");
                                sb = sb.Append("<div class='margleft18'>");
                                sb = sb.Append(CreateControlOptional(Convert.ToString(dt.Rows[i + 1]["ControlType"]), Convert.ToString(dt.Rows[i + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[i + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"])));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Advances past the third field. A full row has now used three
                                // definitions in one pass.
                                i = i + 1;
                            }
                        }
                    }

                    // Fillers depend on the total field count, not on how many cells this row
                    // holds. A single field gets two empty label/value pairs to make up six
                    // columns.
                    if (dt.Rows.Count == 1)
                    {
                        sb = sb.Append("<td align='right' valign='top'>&nbsp;</td>");
                        sb = sb.Append("<td valign='top'>");
                        sb = sb.Append("<div class='margleft18'>&nbsp;");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</td>");

                        sb = sb.Append("<td align='right' valign='top'>&nbsp;</td>");
                        sb = sb.Append("<td valign='top'>");
                        sb = sb.Append("<div class='margleft18'>&nbsp;");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</td>");
                    }
                    // Two fields in total share one row, so one empty pair fills the third slot. A
                    // short last row in a longer list, such as the two-field row from five fields,
                    // gets no filler.
                    if (dt.Rows.Count == 2)
                    {
                        sb = sb.Append("<td align='right' valign='top'>&nbsp;</td>");
                        sb = sb.Append("<td valign='top'>");
                        sb = sb.Append("<div class='margleft18'>&nbsp;");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</td>");
                    }
                    // Closes the row this pass opened, after all slots and fillers.
                    sb = sb.Append("</tr>");
                }

                // Reached only when every definition was rendered without an exception.
                sb = sb.Append("</table>");
            }
            catch (Exception)
            {
            }
            // Returns whatever was built. After a swallowed exception this is a partial table
            // without its closing tags.
            return sb.ToString();
        }
        #endregion
    }
}
