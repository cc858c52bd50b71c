/*
 * Builds the HTML for a member's required-fields form as one string: a table of label and input
 * cells driven by a field-definition table and filled from the first row of a values table. Each
 * table row takes up to three fields, chosen by walking the definitions in order and pulling the
 * next one or two fields into the same row. Contact numbers, the photo field and the ID-type field
 * get their own layouts; every other field is one label cell plus one control cell. The actual
 * inputs come from CreateControlRequired, the photo-change rule from ChangeMemberPhoto and the OTP
 * option from GetOTPskipcheckbox. Layout mirrors for right-to-left when the active language is
 * "ar-sa".
 */
using System;
using AldeRix.CylaRio;
using PRITANIX;
using AldeRix.VelneVik;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.Mail;


namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Reads dt row by row, using the columns ControlType, Field_Name, Field_Caption and
        /// Page_Name. Every stored value comes from dtVal.Rows[0], looked up by Field_Name or by
        /// fixed companion column names such as meco_MobileCountryCode and CanEditRec. So dtVal
        /// needs at least one row and a column for every field named in dt.
        /// CanEditFirstMiddlelastName is passed unchanged to every CreateControlRequired call. The
        /// result is one HTML table string, with each label and control already in place.
        /// </summary>
        private string CreateDynamicFields_MC_Required(DataTable dt, int tenantid, DataTable dtVal, bool CanEditFirstMiddlelastName)
        {
            // Holds either "" for left-to-right or "rtl". Later steps compare against both of
            // these, so no other value may be assigned here.
            string rtl = "";
            // This guard covers only the language lookup. Later code reads dtVal.Rows[0] without a
            // check, so an empty dtVal with a non-empty dt throws inside the try. The method then
            // returns only the markup built up to that point.
            if (dtVal.Rows.Count > 0)
            {
                // The stored language preference is handed to getUserLanguage first. Only after
                // that is the active language read through Common.setUserLanguage on the next
                // step.
                getUserLanguage(dtVal.Rows[0]["UserLanguage"].ToString());
            }

            // The comparison is case-insensitive but exact. "AR-SA" switches to right-to-left,
            // while another Arabic culture such as "ar-eg" keeps the left-to-right layout.
            if (Common.setUserLanguage().ToLower() == "ar-sa")
            {
                rtl = "rtl";
            }
            // Every label is looked up in this page's local resources, keyed by the field's
            // Field_Name. If the lookup returns null, StringBuilder.Append(object) adds nothing,
            // and the label cell is left empty.
            string lclpage = "~/MemberCommon_ff.aspx";
            // This is the total number of field definitions, taken before the loop. It is used
            // only by the padding step at the end of each row, not as a per-row count.
            int count = dt.Rows.Count;
            StringBuilder sb = new StringBuilder("");
            // Any exception while building is swallowed by the empty catch. The method then
            // returns whatever was appended so far, which can be an unclosed table.
            try
            {
                sb = sb.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='nwclnt'>");
                // Each pass opens one table row and fills it with field j. It may then consume up
                // to two more fields by advancing j inside the body. Example with five plain
                // fields: pass one renders 0, 1 and 2 and leaves j at 2; the loop moves j to 3,
                // and pass two renders 3 and 4.
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    sb = sb.Append("<tr class='rowht'>");

                    // The photo field is matched case-insensitively, so "File" or "FILE" also
                    // selects this layout.
                    if (Convert.ToString(dt.Rows[j]["ControlType"]).ToLower() == "file")
                    {
                        sb = sb.Append("<td valign='top' width='91' align='right'>");
                        // The label text is the resource whose key equals the field name, not the
                        // caption column.
                        sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j]["Field_Name"].ToString()));
                        sb = sb.Append("</td>");
                        // The label cell plus this cell with colspan 5 fill the six cells of a
                        // full row (three label and control pairs). The photo therefore takes the
                        // whole row.
                        sb = sb.Append("<td valign='top' width='239' colspan='5'>");

                        sb = sb.Append(" <div class='margleft18'> ");
                        // The hover handlers are client-side functions. This method only wires
                        // them to the photo frame.
                        sb = sb.Append(" <div class='out-pic collage' style=' margin-bottom:22px;' onmouseover='hoverimage(this);' onmouseout='hoveroutimage(this);'>");
                        // The stored value of the photo field is used as the image URL. When it is
                        // empty, the image tag gets an empty src.
                        if ((System.Convert.ToString(dtVal.Rows[0][System.Convert.ToString(dt.Rows[j]["Field_Name"])])) == "")
                        {
                            sb = sb.Append("<img alt='' id='mcpicurl' src='' style=' position: absolute; width: 193px; height: 128px;' >");
                        }
                        else
                        {
                            // The stored URL is passed through HtmlAttributeEncode before it is
                            // placed inside the single-quoted src attribute.
                            sb = sb.Append("<img alt='' id='mcpicurl' src='" + HttpUtility.HtmlAttributeEncode(System.Convert.ToString(dtVal.Rows[0][System.Convert.ToString(dt.Rows[j]["Field_Name"])])) + "' style=' position: absolute; width: 193px; height: 128px;' >");
                        }
                        // Only the side of the 45px padding changes between the left-to-right and
                        // right-to-left layouts.
                        if (rtl == "")
                        {
                            sb = sb.Append(" <div style='padding-top:38px; padding-left:45px;'>");
                        }
                        else
                        {
                            sb = sb.Append(" <div style='padding-top:38px; padding-right:45px;'>");
                        }

                        // The same stored URL is read again to decide which controls to show. With
                        // no photo, upload and capture are always offered. With a photo, they
                        // appear only when ChangeMemberPhoto(tenantid) returns true; otherwise the
                        // current picture is shown with no way to change it.
                        string imgurl = Convert.ToString(dtVal.Rows[0][System.Convert.ToString(dt.Rows[j]["Field_Name"])]);
                        if (string.IsNullOrEmpty(imgurl))
                        {
                            sb = sb.Append(" <div class='leftFloat upload-ico collage'></div>");
                            // The fixed id upload_button is how client script finds this link. A
                            // second file field in the same table would repeat this id.
                            sb = sb.Append(" <div class='leftFloat margleft5'><a href='javascript:void(0);' id='upload_button'>Upload Photo</a></div> <br>");
                            sb = sb.Append(" <div class='margtop10 margleft35' id ='divor'>OR</div> <br>   ");
                            sb = sb.Append(" <div class='leftFloat cam-pic collage margleft10'></div>");

                            if (rtl == "")
                            {
                                // showcapturediv is expected to reveal the hidden divCaptureimage
                                // panel built below. Only the padding side differs between the two
                                // direction branches.
                                sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-left: 25px;'><a href='javascript:void(0);'>Capture</a></div> ");
                            }
                            else
                            {
                                sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-right: 25px;'><a href='javascript:void(0);'>Capture</a></div> ");
                            }

                        }
                        else
                        {
                            // This is the same upload and capture block as the empty-photo branch.
                            // Here it is gated by the tenant-level ChangeMemberPhoto check.
                            if (ChangeMemberPhoto(tenantid))
                            {
                                sb = sb.Append(" <div class='leftFloat upload-ico collage'></div>");
                                sb = sb.Append(" <div class='leftFloat margleft5'><a href='javascript:void(0);' id='upload_button'>Upload Photo</a></div> <br>");
                                sb = sb.Append(" <div class='margtop10 margleft35' id ='divor'>OR</div> <br>   ");
                                sb = sb.Append(" <div class='leftFloat cam-pic collage margleft10'></div>");
                                if (rtl == "")
                                {
                                    sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-left: 25px;'><a href='javascript:void(0);'>Capture</a></div> ");
                                }
                                else
                                {
                                    sb = sb.Append(" <div class='leftFloat margleft5' onclick='showcapturediv();' style='position: absolute; padding-right: 25px;'><a href='javascript:void(0);'>Capture</a></div> ");
                                }
                            }
                        }
                        // These three closing tags end the padding div, the photo frame and the
                        // margleft18 wrapper, in that order.
                        sb = sb.Append(" </div>");
                        sb = sb.Append(" </div>");
                        sb = sb.Append(" </div>");
                        // The camera panel starts hidden. It is emitted for every file field,
                        // whether or not the upload controls above were shown. Its fixed ids
                        // (divCaptureimage, campvideo, campcanvas and the button ids) are what the
                        // client functions look up.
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
                        // The live video and the hidden canvas share the same 350 by 250 size. A
                        // frame drawn from one onto the other therefore keeps its scale.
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
                        // Submit start with display:none, so client script must toggle them as the
                        // user steps through.
                        sb = sb.Append("<div align='center' class='orngbtn margtop2 cursor' onclick='captureimage();' id='btncapture'>");
                        sb = sb.Append("<div class='leftFloat catcam-pic collage margtop5 margleft4'></div>");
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
                        // Cancel calls the same CancelCapturediv handler as the cross icon at the
                        // top of the panel.
                        sb = sb.Append("<div class='rightFloat margright10 margtop10' onclick='CancelCapturediv();'><a href='javascript:void(0);'>Cancel</a>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("<div class='cleardiv'>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append(" </div>");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</td>");
                        // The photo field closes its own row here. The remaining steps still run
                        // for this j. Because of the file checks below, a following field that is
                        // not a contact number is not pulled into this closed row and starts the
                        // next row instead.
                        sb = sb.Append("</tr>");
                    }

                    // This match is exact and case-sensitive, unlike the file check.
                    // "TextBox_ContactNo" would fall through to the generic branch.
                    if (Convert.ToString(dt.Rows[j]["ControlType"]) == "textbox_contactno")
                    {
                        // The mobile or landline layout is chosen by caption, not by field name. A
                        // caption "Mobile No" gives the mobile layout with only a country code;
                        // "Home Phone" gives the landline layout with country and area codes.
                        if (Convert.ToString(dt.Rows[j]["Field_Caption"]).ToLower().Contains("mobile"))
                        {
                            sb = sb.Append("<td valign='top' width='91' align='right'>");

                            sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j]["Field_Name"].ToString()));
                            sb = sb.Append("</td>");
                            sb = sb.Append("<td valign='top' width='239'>");
                            // The condition here tests for "rtl", unlike the landline branch,
                            // which tests for "". The effect is the same mirrored 16px margin.
                            if (rtl == "rtl")
                            {
                                sb = sb.Append("<div class='leftFloat' style='margin-right: 16px;'>");
                            }
                            else
                            {
                                sb = sb.Append("<div class='leftFloat' style='margin-left: 16px;'>");
                            }

                            // Only the two mobile field names get a country-code box. Any other
                            // mobile-captioned field renders just the number control.
                            switch (Convert.ToString(dt.Rows[j]["Field_Name"]))
                            {
                                case "meco_MobileNo":
                                    // The arguments are passed in this order: the control type to
                                    // build, the field name, the tenant, the stored value, the
                                    // record's CanEditRec flag and the name-edit flag. The country
                                    // code value comes from its own companion column.
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_MobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    break;
                                case "meco_SecondMobileNo":
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondMobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    break;
                            }
                            sb = sb.Append("</div>");
                            // When MobileNoStatus is set, the primary mobile number uses a fixed
                            // 79px right margin in both directions. Every other case uses a margin
                            // on the direction-dependent side.
                            if (MobileNoStatus && Convert.ToString(dt.Rows[j]["Field_Name"]) == "meco_MobileNo")
                            {
                                sb = sb.Append("<div class='rightFloat' style='margin-right:79px;'>");
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j]["ControlType"]), Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                            }
                            else
                            {
                                if (rtl == "rtl")
                                {
                                    sb = sb.Append("<div class='rightFloat' style='margin-left:85px;'>");
                                }
                                else
                                {
                                    sb = sb.Append("<div class='rightFloat' style='margin-right:101px;'>");
                                }
                                // This is the number input itself. It gets the field's real
                                // control type and the value stored under its own name.
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j]["ControlType"]), Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                sb = sb.Append("</div>");
                            }

                            // The OTP skip checkbox is added only after the primary mobile field.
                            // It is built for the "SMS" channel with the record's meco_Commonid
                            // and meco_Type.
                            switch (Convert.ToString(dt.Rows[j]["Field_Name"]))
                            {
                                case "meco_MobileNo":
                                    sb = sb.Append(GetOTPskipcheckbox(Convert.ToInt32(tenantid), @Convert.ToString(dt.Rows[j]["Page_Name"]), Convert.ToString(dtVal.Rows[0]["meco_Commonid"]), "SMS", Convert.ToString(dtVal.Rows[0]["meco_Type"])));
                                    break;
                            }
                            sb = sb.Append("</td>");
                        }
                        else
                        {
                            // This is the landline layout: a country code box, an area code box,
                            // then the number.
                            sb = sb.Append("<td valign='top' width='91' align='right'>");

                            sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j]["Field_Name"].ToString()));
                            sb = sb.Append("</td>");
                            sb = sb.Append("<td valign='top' width='239'>");
                            if (rtl == "")
                            {
                                sb = sb.Append("<div class='leftFloat' style='margin-left: 11px;'>");
                            }
                            else
                            {
                                sb = sb.Append("<div class='leftFloat' style='margin-right: 11px;'>");
                            }
                            // Each landline family reads two companion columns, a country code and
                            // an STD code. For example, meco_HomeNo takes its values from
                            // meco_HomeCountryCode and meco_HomeSTDCode. Names outside these four
                            // cases get no code boxes.
                            switch (Convert.ToString(dt.Rows[j]["Field_Name"]))
                            {
                                case "meco_HomeNo":
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    break;
                                case "meco_SecondLandlineNo":
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    break;
                                case "meco_OfficeTelno":
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    break;
                                case "meco_Fax":
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    break;
                            }
                            sb = sb.Append("</div>");
                            // The 46px margin flips side with the text direction.
                            if (rtl == "")
                            {
                                sb = sb.Append("<div class='margleft2' style='margin-right:46px;'>");
                            }
                            else
                            {
                                sb = sb.Append("<div class='margleft2' style='margin-left:46px;'>");
                            }
                            // The number box comes after the code boxes, so the three inputs read
                            // in the order country code, area code, number.
                            sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j]["ControlType"]), Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                            sb = sb.Append("</div>");
                            sb = sb.Append("</td>");
                        }
                    }
                    else
                    {
                        // File rows also reach this else branch, because they are not contact
                        // numbers. This check stops them from being rendered a second time as a
                        // generic field.
                        if (Convert.ToString(dt.Rows[j]["ControlType"]).ToLower() != "file")
                        {
                            // The ID-type field gets a row of its own. The current row is closed
                            // before it, and the same happens after it.
                            if (dt.Rows[j]["Field_name"].ToString().ToLower() == "meco_idtype")
                            {
                                sb = sb.Append("</tr><tr class='rowht'>");
                            }

                            // The label cell gets the id "td" plus the field name, so client
                            // script can address it. Only generic fields get this id.
                            sb = sb.Append("<td valign='top' width='91' align='right' id='td" + Convert.ToString(dt.Rows[j]["Field_Name"]) + "'>");

                            sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j]["Field_Name"].ToString()));
                            sb = sb.Append("</td>");
                            sb = sb.Append("<td valign='top' width='239'>");
                            sb = sb.Append("<div class='margleft18'>");

                            if (Convert.ToString(dt.Rows[j]["Field_Name"]).ToLower() == "meco_idtype")
                            {
                                // The ID type's control receives two values joined by a tilde. For
                                // example, a type value "a" with meco_NationalIn "b" is passed as
                                // "a~b".
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j]["ControlType"]), Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j]["Field_Name"])] + "~" + Convert.ToString(dtVal.Rows[0]["meco_NationalIn"])), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                            }

                            else
                            {

                                // For ordinary fields, the control gets the value stored in the
                                // dtVal column of the same name.
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j]["ControlType"]), Convert.ToString(dt.Rows[j]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                            }

                            sb = sb.Append("</div>");
                            sb = sb.Append("</td>");

                            // The row break after the ID type means any field pulled in below
                            // lands on a fresh row, not beside it.
                            if (dt.Rows[j]["Field_name"].ToString().ToLower() == "meco_idtype")
                            {
                                sb = sb.Append("</tr><tr class='rowht'>");
                            }
                        }
                    }
                    // The second slot of the row takes field j+1, with narrower 84 and 214 widths.
                    // It only runs when a next field exists.
                    if (j < dt.Rows.Count - 1)
                    {
                        // The same exact, case-sensitive contact test as for the first slot,
                        // applied to the next field.
                        if (Convert.ToString(dt.Rows[j + 1]["ControlType"]) == "textbox_contactno")
                        {
                            // The mobile layout is repeated for the second slot. Apart from the
                            // cell widths and the 102px margin, it matches the first-slot version.
                            if (Convert.ToString(dt.Rows[j + 1]["Field_Caption"]).ToLower().Contains("mobile"))
                            {
                                sb = sb.Append("<td valign='top' width='84' align='right'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='214'>");
                                if (rtl == "")
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-left: 16px;'>");
                                }
                                else
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-right: 16px;'>");
                                }
                                switch (Convert.ToString(dt.Rows[j + 1]["Field_Name"]))
                                {
                                    case "meco_MobileNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_MobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_SecondMobileNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondMobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                }
                                sb = sb.Append("</div>");
                                // The MobileNoStatus rule here matches the first slot, applied to
                                // the next field's name.
                                if (MobileNoStatus && Convert.ToString(dt.Rows[j + 1]["Field_Name"]) == "meco_MobileNo")
                                {
                                    sb = sb.Append("<div class='rightFloat' style='margin-right:79px;'>");
                                    sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                }
                                else
                                {
                                    if (rtl == "")
                                    {
                                        sb = sb.Append("<div class='rightFloat margleft2' style='margin-right:102px;'>");
                                    }
                                    else
                                    {
                                        sb = sb.Append("<div class='rightFloat margleft2' style='margin-left:85px;'>");
                                    }
                                    sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    sb = sb.Append("</div>");
                                }
                                // The OTP checkbox again follows only the primary mobile number
                                // when it sits in the second slot.
                                switch (Convert.ToString(dt.Rows[j + 1]["Field_Name"]))
                                {
                                    case "meco_MobileNo":
                                        sb = sb.Append(GetOTPskipcheckbox(Convert.ToInt32(tenantid), @Convert.ToString(dt.Rows[j]["Page_Name"]), Convert.ToString(dtVal.Rows[0]["meco_Commonid"]), "SMS", Convert.ToString(dtVal.Rows[0]["meco_Type"])));
                                        break;
                                }
                                sb = sb.Append("</td>");
                                // Advancing j marks field j+1 as used. The third-slot check below
                                // and the loop's own increment then move past it.
                                j++;
                            }
                            else
                            {
                                // The landline layout is repeated for the second slot, with the
                                // same companion columns as the first.
                                sb = sb.Append("<td valign='top' width='84' align='right'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='214'>");
                                if (rtl == "")
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-left: 11px;'>");
                                }
                                else
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-right: 11px;'>");
                                }
                                switch (Convert.ToString(dt.Rows[j + 1]["Field_Name"]))
                                {
                                    case "meco_HomeNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_SecondLandlineNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_OfficeTelno":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_Fax":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                }
                                sb = sb.Append("</div>");
                                if (rtl == "")
                                {
                                    sb = sb.Append("<div class='margleft2' style='margin-right:46px;'>");
                                }
                                else
                                {
                                    sb = sb.Append("<div class='margleft2' style='margin-left:46px;'>");
                                }
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Advancing j consumes the landline field that was just placed in
                                // the second slot.
                                j++;
                            }
                        }
                        else
                        {
                            // This tests the current field j, not the next one. After a photo row,
                            // a non-contact next field is left for the following pass and begins
                            // its own row.
                            if (Convert.ToString(dt.Rows[j]["ControlType"]).ToLower() != "file")
                            {
                                // The label cell gets the same td id scheme as the first slot,
                                // using the next field's name.
                                sb = sb.Append("<td valign='top' width='84' align='right' id='td" + Convert.ToString(dt.Rows[j + 1]["Field_Name"]) + "'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='214'>");

                                sb = sb.Append("<div class='margleft18'>");
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Advancing j consumes the generic field placed in the second
                                // slot.
                                j++;
                            }
                        }

                    }


                    // The third slot looks one past the current j. After a second slot was filled,
                    // j already points at it. Example: with j at 0 and fields 0 to 2, the second
                    // slot moves j to 1, and this slot renders field 2 and moves j to 2.
                    if (j < dt.Rows.Count - 1)
                    {
                        if (Convert.ToString(dt.Rows[j + 1]["ControlType"]) == "textbox_contactno")
                        {
                            if (Convert.ToString(dt.Rows[j + 1]["Field_Caption"]).ToLower().Contains("mobile"))
                            {
                                // The third slot uses 95 and 142 widths, so the three label
                                // columns are 91, 84 and 95 wide.
                                sb = sb.Append("<td valign='top' width='95' align='right'>");

                                sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='142'>");
                                if (rtl == "")
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-left: 16px;'>");
                                }
                                else
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-right: 16px;'>");
                                }
                                switch (Convert.ToString(dt.Rows[j + 1]["Field_Name"]))
                                {
                                    case "meco_MobileNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_MobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_SecondMobileNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondMobileCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                }
                                sb = sb.Append("</div>");
                                // The same primary-mobile margin rule, applied to the third slot.
                                if (MobileNoStatus && Convert.ToString(dt.Rows[j + 1]["Field_Name"]) == "meco_MobileNo")
                                {
                                    sb = sb.Append("<div class='rightFloat' style='margin-right:79px;'>");
                                    sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                }
                                else
                                {
                                    if (rtl == "")
                                    {
                                        sb = sb.Append("<div class='rightFloat margleft2' style='margin-right:102px;'>");
                                    }
                                    else
                                    {
                                        sb = sb.Append("<div class='rightFloat margleft2' style='margin-left:97px;'>");
                                    }
                                    sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                    sb = sb.Append("</div>");
                                }
                                switch (Convert.ToString(dt.Rows[j + 1]["Field_Name"]))
                                {
                                    case "meco_MobileNo":
                                        sb = sb.Append(GetOTPskipcheckbox(Convert.ToInt32(tenantid), @Convert.ToString(dt.Rows[j]["Page_Name"]), Convert.ToString(dtVal.Rows[0]["meco_Commonid"]), "SMS", Convert.ToString(dtVal.Rows[0]["meco_Type"])));
                                        break;
                                }
                                sb = sb.Append("</td>");
                                // Advancing j consumes the mobile field placed in the third slot.
                                j++;
                            }
                            else
                            {
                                // This is the landline layout for the third slot. Only the right
                                // margin around the number (2px, or none in right-to-left) differs
                                // from the earlier slots.
                                sb = sb.Append("<td valign='top' width='95' align='right'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='142'>");
                                if (rtl == "")
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-left: 11px;'>");
                                }
                                else
                                {
                                    sb = sb.Append("<div class='leftFloat' style='margin-right: 11px;'>");
                                }
                                switch (Convert.ToString(dt.Rows[j + 1]["Field_Name"]))
                                {
                                    case "meco_HomeNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_HomeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_SecondLandlineNo":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_SecondLandLineSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_OfficeTelno":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_OfficeSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                    case "meco_Fax":
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_countrycode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxCountryCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        sb = sb.Append(CreateControlRequired("textbox_contactno_areacode", Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0]["meco_FaxSTDCode"]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                        break;
                                }
                                sb = sb.Append("</div>");
                                if (rtl == "")
                                {
                                    sb = sb.Append("<div class='margleft2' style='margin-right:2px;'>");
                                }
                                else
                                {
                                    sb = sb.Append("<div class='margleft2' style=''>");
                                }
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Advancing j consumes the landline field placed in the third
                                // slot.
                                j++;
                            }
                        }
                        else
                        {
                            // As in the second slot, this test is on field j. A photo row
                            // therefore never gets a generic field added after it.
                            if (Convert.ToString(dt.Rows[j]["ControlType"]).ToLower() != "file")
                            {
                                sb = sb.Append("<td valign='top' width='95' align='right' id='td" + Convert.ToString(dt.Rows[j + 1]["Field_Name"]) + "'>");
                                sb = sb.Append(HttpContext.GetLocalResourceObject(lclpage, dt.Rows[j + 1]["Field_Name"].ToString()));
                                sb = sb.Append("</td>");
                                sb = sb.Append("<td valign='top' width='142'>");
                                // In left-to-right, every control in this slot gets the margleft18
                                // wrapper.
                                if (rtl == "")
                                {
                                    sb = sb.Append("<div class='margleft18'>");
                                }
                                else
                                {
                                    // In right-to-left, a date control in the third slot is
                                    // wrapped without the margleft18 margin. Every other control
                                    // type keeps it.
                                    if (Convert.ToString(dt.Rows[j + 1]["ControlType"]).ToLower() != "date")
                                    {
                                        sb = sb.Append("<div class='margleft18'>");
                                    }
                                    else
                                    {
                                        sb = sb.Append("<div>");
                                    }
                                }
                                sb = sb.Append(CreateControlRequired(Convert.ToString(dt.Rows[j + 1]["ControlType"]), Convert.ToString(dt.Rows[j + 1]["Field_Name"]), tenantid, Convert.ToString(dtVal.Rows[0][Convert.ToString(dt.Rows[j + 1]["Field_Name"])]), Convert.ToString(dtVal.Rows[0]["CanEditRec"]), CanEditFirstMiddlelastName));
                                sb = sb.Append("</div>");
                                sb = sb.Append("</td>");
                                // Advancing j consumes the generic field placed in the third slot.
                                j++;
                            }
                        }
                    }


                    // Padding depends on the total field count, not on how full this row is. With
                    // exactly one field, two empty label and control pairs are added so the row
                    // still has six cells.
                    if (count == 1)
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
                    // With exactly two fields, one empty pair completes the row. With three or
                    // more fields no padding is added, so a short last row stays short.
                    if (count == 2)
                    {
                        sb = sb.Append("<td align='right' valign='top'>&nbsp;</td>");
                        sb = sb.Append("<td valign='top'>");
                        sb = sb.Append("<div class='margleft18'>&nbsp;");
                        sb = sb.Append("</div>");
                        sb = sb.Append("</td>");
                    }

                    // Every pass closes its row here, including a pass that already closed one for
                    // the photo or ID-type layout.
                    sb = sb.Append("</tr>");
                }

                // With an empty dt the loop never runs, and the result is just the opening and
                // closing table tags.
                sb = sb.Append("</table>");
            }
            catch (Exception)
            {
            }
            // The builder's contents are returned whether the loop finished or an exception cut it
            // short.
            return sb.ToString();
        }

    }
}
