/*
 * Turns data-access results for a web purchase flow into the strings a page consumes: rows are
 * read from Util_WebPurchaseDAL and MemberCommonDAL and joined into delimited text, HTML table
 * rows or option lists, or handed back as DataTables. For the product listings, the string
 * overloads of WebPurchase_GetProducts and WebPurchase_GetCampaignProducts walk the product rows.
 * When a row carries a package id, they pass the shared table and their loop index by ref to
 * WebPurchase_GetPackageItems, which renders the whole package and moves the index to its last
 * row. The member insert and the multi-product save run on a transaction the caller supplies,
 * while the follow-up insert gets its connection from DataProvider. Every member is static and the
 * class keeps no fields, so no state carries over between calls.
 */
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Data;
using AldeRix.QuavoLin;
using AldeRix.QuavoLin.Helper;
using AldeRix.VelneVik.Util;
using Microsoft.ApplicationBlocks.Data;

namespace QuavoLin
{
    /// <summary>
    /// Stateless helper; callers use it only through static methods, and each method builds its own
    /// parameters, readers and builders per call.
    /// </summary>
    public class WebPurchase
    {
        #region client marketing

        public static String Check_byMobileNo(MySqlParameter[] param)
        {
            MySqlDataReader getResult = null;

            StringBuilder sb = new StringBuilder();
            // The reader comes back open, and this method is responsible for closing it once the
            // rows are consumed.
            getResult = Util_WebPurchaseDAL.WebPurchase_CheckByMobileNo(param);
           
            // Only the reader's rows are checked here; an empty result skips straight to closing
            // and returns an empty builder.
            if (getResult.HasRows)
            {
                // Each row contributes ten fields in a fixed order, so a reader that splits a row
                // on " @$@" relies on that order: common id, mobile, enrollment key, first name,
                // last name, tenant name, web terms, time zone, time zone value, email.
                while (getResult.Read())
                {
                    // The builder is empty only before the first row is written, so its length
                    // decides whether a "$$$$" row separator is needed in front of the row.
                    if (sb.Length > 0)
                    {
                        // Rows after the first keep the common id untrimmed, unlike the first
                        // row's id below.
                        sb.Append("$$$$" + Convert.ToString(getResult["meco_Commonid"]) + " @$@" + Convert.ToString(getResult["meco_MobileNo"]) + " @$@" + Convert.ToString(getResult["meco_enrollmentkey_New"]) + " @$@" + Convert.ToString(getResult["meco_Firstname"]) + " @$@" + Convert.ToString(getResult["meco_lastname"]) + " @$@" + Convert.ToString(getResult["tent_Name"]) + " @$@" + Convert.ToString(getResult["tent_TermsNConditions_web"]) + " @$@" + Convert.ToString(getResult["tent_timezone"]) + " @$@" + Convert.ToString(getResult["tent_timezoneValue"]) + " @$@" + Convert.ToString(getResult["meco_emailaddress"]));
                    }
                    else
                    {
                        // The first row has no leading separator, and its common id is trimmed
                        // before the other fields are appended.
                        sb.Append(Convert.ToString(getResult["meco_Commonid"]).Trim() + " @$@" + Convert.ToString(getResult["meco_MobileNo"]) + " @$@" + Convert.ToString(getResult["meco_enrollmentkey_New"]) + " @$@" + Convert.ToString(getResult["meco_Firstname"]) + " @$@" + Convert.ToString(getResult["meco_lastname"]) + " @$@" + Convert.ToString(getResult["tent_Name"]) + " @$@" + Convert.ToString(getResult["tent_TermsNConditions_web"]) + " @$@" + Convert.ToString(getResult["tent_timezone"]) + " @$@" + Convert.ToString(getResult["tent_timezoneValue"]) + " @$@" + Convert.ToString(getResult["meco_emailaddress"]));

                    }
                }
            }

            // Closing releases the reader so the connection can run another command.
            getResult.Close();
            return sb.ToString();
        }

        #endregion



        /// <summary>
        /// Renders one HTML table row per product whose prod_showonwebsite reads "1", with
        /// alternating odd/even classes and a radio input whose attributes carry the product's
        /// data. For prod_paymenttype "1" the per-installment amount is prod_basecost divided by
        /// Prod_noofinstallment and rounded to posdecimal places: 1000 / 3 with posdecimal 2 gives
        /// 333.33. Math.Round on a decimal uses banker's rounding, so a value of 2.345 at 2 places
        /// becomes 2.34. A zero installment count throws DivideByZeroException.
        /// </summary>
        public static string WebPurchase_GetProducts(MySqlParameter[] param,int posdecimal)
        {
            StringBuilder sbproductTable = new StringBuilder();


            MySqlDataReader getResult = null;
            getResult = Util_WebPurchaseDAL.ProductGetall(param);
            // Starts false so the first shown product gets the 'odd' class; it flips only for rows
            // that pass the website filter, so hidden products do not break the stripe pattern.
            Boolean alt = false;
            if (getResult.HasRows)
            {
                while (getResult.Read())
                {
                    // Rows hidden from the website are skipped entirely and produce no markup.
                    if (Convert.ToString(getResult["prod_showonwebsite"]) == "1")
                    {

                        if (!alt)
                        {
                            sbproductTable.Append("<tr class='odd'>");
                            alt = true;
                        }
                        else
                        {
                            sbproductTable.Append("<tr class='even'>");
                            alt = false;
                        }
                        // Monthly products put the rounded per-installment figure into the amt
                        // attribute, and full-payment products put the raw base cost there. The
                        // onclick handler on the input reads these attributes.
                        if (Convert.ToString(getResult["prod_paymenttype"]) == "1")
                        {
                            // Values are concatenated into single-quoted attributes as they come
                            // from the reader.
                            sbproductTable.Append("<td width='25' valign='middle'><input type='radio' onclick='WebPurchase_ProductSelected(this)'  prod_installment='" + Convert.ToString(getResult["Installment"]) + "' prod_paymenttype='" + Convert.ToString(getResult["prod_paymenttype"]) + "'  id='webpurchase_productid_" + getResult["prod_Productid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + getResult["prod_Productid"] + "' producttype='" + getResult["Prod_type"] + "'  validdays='" + getResult["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(getResult["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(getResult["Prod_Name"]) + "' paymentmode='Monthly (Auto)' amt='" + Math.Round(Convert.ToDecimal(getResult["prod_basecost"]) / Convert.ToInt32(getResult["Prod_noofinstallment"]), posdecimal) + "' ></td>");
                        }
                        else
                        {
                            sbproductTable.Append("<td width='25' valign='middle'><input type='radio' onclick='WebPurchase_ProductSelected(this)'  prod_installment='" + Convert.ToString(getResult["Installment"]) + "' prod_paymenttype='" + Convert.ToString(getResult["prod_paymenttype"]) + "'  id='webpurchase_productid_" + getResult["prod_Productid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + getResult["prod_Productid"] + "' producttype='" + getResult["Prod_type"] + "'  validdays='" + getResult["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(getResult["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(getResult["Prod_Name"]) + "'  paymentmode='Full Payment'  amt='" + Convert.ToString(getResult["prod_basecost"]) + "'  ></td>");

                        }

                        sbproductTable.Append("<td width='218' valign='middle'>" + Convert.ToString(getResult["Prod_Name"]) + "</td>");
                        sbproductTable.Append("<td width='190' valign='middle'>" + Convert.ToString(getResult["Prod_typeName"]) + "</td>");
                        // The same payment-type test is repeated for the visible cells: monthly
                        // rows show the per-installment amount, and full-payment rows leave that
                        // cell empty.
                        if (Convert.ToString(getResult["prod_paymenttype"]) == "1")
                        {
                            sbproductTable.Append("<td width='200' valign='middle'>Monthly (Auto)</td>");
                            // This uses the same formula as the amt attribute above, so the
                            // visible amount and the attribute stay equal for a given posdecimal.
                            sbproductTable.Append("<td width='118' valign='middle'>" + Math.Round(Convert.ToDecimal(getResult["prod_basecost"]) / Convert.ToInt32(getResult["Prod_noofinstallment"]), posdecimal) + "</td>");
                        }
                        else
                        {
                            sbproductTable.Append("<td width='200' valign='middle'>Full Payment</td>");
                            sbproductTable.Append("<td width='118' valign='middle'></td>");
                        }

                        // The last cell always shows the undivided base cost, whatever the payment
                        // type.
                        sbproductTable.Append("<td  valign='middle'>" + Convert.ToDecimal(getResult["prod_basecost"]) + "</td>");
                        sbproductTable.Append("</tr>");
                    }
                }
            }

            // The reader is closed after all rows are consumed.
            getResult.Close();

            return sbproductTable.ToString();
        }

        /// <summary>
        /// Returns the first column of the first row as a string, or "" when the query yields no
        /// row. Any further rows are ignored.
        /// </summary>
        public static string WebPurchase_TermsCondition(MySqlParameter[] param)
        {
            MySqlDataReader getResult = null;

            // The using block disposes the reader on both the empty path and the normal path.
            using (getResult = Util_WebPurchaseDAL.WebPurchase_GetTerms_Condition(param))
                return getResult.Read() ? Convert.ToString(getResult[0]) : "";
        }

        public static string WebPurchase_MemberDetails(int Memberid, int tenantid, string userid)
        {
            DataTable dt = new DataTable();
            StringBuilder strJson = new StringBuilder();

            // The table returned here replaces the one created above; every field below reads row
            // 0 of this result.
            dt = AldeRix.VelneVik.MemberCommonDAL.MemberCommon_GetAll(Memberid, tenantid, userid);

            // The first pair has no leading "@##@", so each later pair begins with the separator.
            // Values are inserted as-is, so splitting on "$$" and "@##@" assumes no value contains
            // those markers.
            strJson.Append("meco_Commonid$$" + Convert.ToString(dt.Rows[0]["meco_Commonid"]));
            strJson.Append("@##@meco_tenantid$$" + Convert.ToString(dt.Rows[0]["meco_tenantid"]));
            strJson.Append("@##@meco_Lastname$$" + Convert.ToString(dt.Rows[0]["meco_Lastname"]));
            strJson.Append("@##@meco_Firstname$$" + Convert.ToString(dt.Rows[0]["meco_Firstname"]));
            strJson.Append("@##@meco_MiddleName$$" + Convert.ToString(dt.Rows[0]["meco_MiddleName"]));
            // Convert.ToString formats DateTime values with the current culture, so date fields in
            // the output follow the server's culture settings.
            strJson.Append("@##@meco_EnrollmentDate$$" + Convert.ToString(dt.Rows[0]["meco_EnrollmentDate"]));
            // A DBNull column converts to "", so null fields still appear as "name$$" with an
            // empty value.
            strJson.Append("@##@meco_DateOfBirth$$" + Convert.ToString(dt.Rows[0]["meco_DateOfBirth"]));
            strJson.Append("@##@meco_Gender$$" + Convert.ToString(dt.Rows[0]["meco_Gender"]));
            strJson.Append("@##@meco_Anniversary$$" + Convert.ToString(dt.Rows[0]["meco_Anniversary"]));
            strJson.Append("@##@meco_SpouseName$$" + Convert.ToString(dt.Rows[0]["meco_SpouseName"]));
            strJson.Append("@##@meco_Age$$" + Convert.ToString(dt.Rows[0]["meco_Age"]));
            strJson.Append("@##@meco_EnquiryDate$$" + Convert.ToString(dt.Rows[0]["meco_EnquiryDate"]));
            strJson.Append("@##@meco_OfficeTelno$$" + Convert.ToString(dt.Rows[0]["meco_OfficeTelno"]));
            strJson.Append("@##@meco_HomeNo$$" + Convert.ToString(dt.Rows[0]["meco_HomeNo"]));
            strJson.Append("@##@meco_MobileNo$$" + Convert.ToString(dt.Rows[0]["meco_MobileNo"]));
            strJson.Append("@##@meco_Fax$$" + Convert.ToString(dt.Rows[0]["meco_Fax"]));
            strJson.Append("@##@meco_Source$$" + Convert.ToString(dt.Rows[0]["meco_Source"]));
            strJson.Append("@##@meco_addrFlatno$$" + Convert.ToString(dt.Rows[0]["meco_addrFlatno"]));
            strJson.Append("@##@meco_addrResi_building$$" + Convert.ToString(dt.Rows[0]["meco_addrResi_building"]));
            strJson.Append("@##@meco_addrlandMark$$" + Convert.ToString(dt.Rows[0]["meco_addrlandMark"]));
            strJson.Append("@##@meco_addrRoad$$" + Convert.ToString(dt.Rows[0]["meco_addrRoad"]));
            strJson.Append("@##@meco_Emailaddress$$" + Convert.ToString(dt.Rows[0]["meco_Emailaddress"]));
            strJson.Append("@##@meco_addrLocatoin$$" + Convert.ToString(dt.Rows[0]["meco_addrLocatoin"]));
            strJson.Append("@##@meco_addrCountry$$" + Convert.ToString(dt.Rows[0]["meco_addrCountry"]));
            strJson.Append("@##@meco_addrCity$$" + Convert.ToString(dt.Rows[0]["meco_addrCity"]));
            strJson.Append("@##@meco_addrState$$" + Convert.ToString(dt.Rows[0]["meco_addrState"]));
            strJson.Append("@##@meco_addrPinCode$$" + Convert.ToString(dt.Rows[0]["meco_addrPinCode"]));
            strJson.Append("@##@meco_Type$$" + Convert.ToString(dt.Rows[0]["meco_Type"]));
            strJson.Append("@##@meco_NameofOrg$$" + Convert.ToString(dt.Rows[0]["meco_NameofOrg"]));
            strJson.Append("@##@meco_Designation$$" + Convert.ToString(dt.Rows[0]["meco_Designation"]));
            strJson.Append("@##@meco_Salary$$" + Convert.ToString(dt.Rows[0]["meco_Salary"]));
            strJson.Append("@##@meco_Occuption$$" + Convert.ToString(dt.Rows[0]["meco_Occuption"]));
            strJson.Append("@##@meco_FitnessGoal$$" + Convert.ToString(dt.Rows[0]["meco_FitnessGoal"]));
            strJson.Append("@##@meco_bloodgroup$$" + Convert.ToString(dt.Rows[0]["meco_bloodgroup"]));
            strJson.Append("@##@meco_Height$$" + Convert.ToString(dt.Rows[0]["meco_Height"]));
            strJson.Append("@##@meco_weight$$" + Convert.ToString(dt.Rows[0]["meco_weight"]));
            strJson.Append("@##@meco_PreferredWorkOuttime$$" + Convert.ToString(dt.Rows[0]["meco_PreferredWorkOuttime"]));
            strJson.Append("@##@meco_Comments$$" + Convert.ToString(dt.Rows[0]["meco_Comments"]));
            strJson.Append("@##@meco_Promised$$" + Convert.ToString(dt.Rows[0]["meco_Promised"]));
            strJson.Append("@##@meco_HostuserID$$" + Convert.ToString(dt.Rows[0]["meco_HostuserID"]));
            strJson.Append("@##@meco_deleted$$" + Convert.ToString(dt.Rows[0]["meco_deleted"]));
            strJson.Append("@##@meco_Status$$" + Convert.ToString(dt.Rows[0]["meco_Status"]));
            strJson.Append("@##@meco_MembershipType$$" + Convert.ToString(dt.Rows[0]["meco_MembershipType"]));
            strJson.Append("@##@meco_EnquiryType$$" + Convert.ToString(dt.Rows[0]["meco_EnquiryType"]));
            strJson.Append("@##@meco_CreatedBy$$" + Convert.ToString(dt.Rows[0]["meco_CreatedBy"]));
            strJson.Append("@##@meco_UpdatedBy$$" + Convert.ToString(dt.Rows[0]["meco_UpdatedBy"]));
            strJson.Append("@##@meco_CreatedDate$$" + Convert.ToString(dt.Rows[0]["meco_CreatedDate"]));
            strJson.Append("@##@meco_UpdatedDate$$" + Convert.ToString(dt.Rows[0]["meco_UpdatedDate"]));
            strJson.Append("@##@meco_OfficeSTDCode$$" + Convert.ToString(dt.Rows[0]["meco_OfficeSTDCode"]));
            strJson.Append("@##@meco_HomeSTDCode$$" + Convert.ToString(dt.Rows[0]["meco_HomeSTDCode"]));
            strJson.Append("@##@meco_FaxSTDCode$$" + Convert.ToString(dt.Rows[0]["meco_FaxSTDCode"]));
            strJson.Append("@##@meco_OfficeCountryCode$$" + Convert.ToString(dt.Rows[0]["meco_OfficeCountryCode"]));
            strJson.Append("@##@meco_HomeCountryCode$$" + Convert.ToString(dt.Rows[0]["meco_HomeCountryCode"]));
            strJson.Append("@##@meco_FaxCountryCode$$" + Convert.ToString(dt.Rows[0]["meco_FaxCountryCode"]));
            strJson.Append("@##@meco_MobileCountryCode$$" + Convert.ToString(dt.Rows[0]["meco_MobileCountryCode"]));
            strJson.Append("@##@meco_preferred_course$$" + Convert.ToString(dt.Rows[0]["meco_preferred_course"]));
            strJson.Append("@##@meco_preferred_language$$" + Convert.ToString(dt.Rows[0]["meco_preferred_language"]));
            strJson.Append("@##@meco_preferred_timingsFirst$$" + Convert.ToString(dt.Rows[0]["meco_preferred_timingsFirst"]));
            strJson.Append("@##@meco_preferred_timingsScnd$$" + Convert.ToString(dt.Rows[0]["meco_preferred_timingsScnd"]));
            strJson.Append("@##@meco_workshop_intrestedIn$$" + Convert.ToString(dt.Rows[0]["meco_workshop_intrestedIn"]));
            strJson.Append("@##@meco_InterestedInJobWithUs$$" + Convert.ToString(dt.Rows[0]["meco_InterestedInJobWithUs"]));
            strJson.Append("@##@meco_hostelAccommodation$$" + Convert.ToString(dt.Rows[0]["meco_hostelAccommodation"]));
            strJson.Append("@##@meco_productInterestedIn$$" + Convert.ToString(dt.Rows[0]["meco_productInterestedIn"]));
            strJson.Append("@##@meco_migrationId$$" + Convert.ToString(dt.Rows[0]["meco_migrationId"]));
            strJson.Append("@##@meco_exportedby$$" + Convert.ToString(dt.Rows[0]["meco_exportedby"]));
            strJson.Append("@##@meco_exporteddate$$" + Convert.ToString(dt.Rows[0]["meco_exporteddate"]));
            strJson.Append("@##@meco_sheet$$" + Convert.ToString(dt.Rows[0]["meco_sheet"]));
            strJson.Append("@##@meco_exportedForFollowUpby$$" + Convert.ToString(dt.Rows[0]["meco_exportedForFollowUpby"]));
            strJson.Append("@##@meco_exportedForFolloUpdate$$" + Convert.ToString(dt.Rows[0]["meco_exportedForFolloUpdate"]));
            strJson.Append("@##@meco_FollowupType$$" + Convert.ToString(dt.Rows[0]["meco_FollowupType"]));
            strJson.Append("@##@meco_SecondMobileCountryCode$$" + Convert.ToString(dt.Rows[0]["meco_SecondMobileCountryCode"]));
            strJson.Append("@##@meco_SecondMobileNo$$" + Convert.ToString(dt.Rows[0]["meco_SecondMobileNo"]));
            strJson.Append("@##@meco_SecondLandLineCountryCode$$" + Convert.ToString(dt.Rows[0]["meco_SecondLandLineCountryCode"]));
            strJson.Append("@##@meco_SecondLandLineSTDCode$$" + Convert.ToString(dt.Rows[0]["meco_SecondLandLineSTDCode"]));
            strJson.Append("@##@meco_SecondLandlineNo$$" + Convert.ToString(dt.Rows[0]["meco_SecondLandlineNo"]));
            // Both the old and the new enrollment key columns are emitted under their own names,
            // the new one further down.
            strJson.Append("@##@meco_enrollmentkey$$" + Convert.ToString(dt.Rows[0]["meco_enrollmentkey"]));
            strJson.Append("@##@meco_EmergencyContactNo$$" + Convert.ToString(dt.Rows[0]["meco_EmergencyContactNo"]));
            strJson.Append("@##@meco_EmergencyContactPerson$$" + Convert.ToString(dt.Rows[0]["meco_EmergencyContactPerson"]));
            strJson.Append("@##@meco_addressline1$$" + Convert.ToString(dt.Rows[0]["meco_addressline1"]));
            strJson.Append("@##@meco_addressline2$$" + Convert.ToString(dt.Rows[0]["meco_addressline2"]));
            strJson.Append("@##@meco_addressline3$$" + Convert.ToString(dt.Rows[0]["meco_addressline3"]));
            strJson.Append("@##@meco_Club$$" + Convert.ToString(dt.Rows[0]["meco_Club"]));
            strJson.Append("@##@meco_facebookId$$" + Convert.ToString(dt.Rows[0]["meco_facebookId"]));
            strJson.Append("@##@meco_twitterId$$" + Convert.ToString(dt.Rows[0]["meco_twitterId"]));
            strJson.Append("@##@meco_orkutId$$" + Convert.ToString(dt.Rows[0]["meco_orkutId"]));
            strJson.Append("@##@meco_linkedinId$$" + Convert.ToString(dt.Rows[0]["meco_linkedinId"]));
            // The new-style enrollment key appears here in addition to meco_enrollmentkey above.
            strJson.Append("@##@meco_enrollmentkey_New$$" + Convert.ToString(dt.Rows[0]["meco_enrollmentkey_New"]));
            strJson.Append("@##@meco_medicalAlert$$" + Convert.ToString(dt.Rows[0]["meco_medicalAlert"]));
            strJson.Append("@##@meco_personalInterest$$" + Convert.ToString(dt.Rows[0]["meco_personalInterest"]));
            strJson.Append("@##@meco_NationalIn$$" + Convert.ToString(dt.Rows[0]["meco_NationalIn"]));
            strJson.Append("@##@meco_Nationality$$" + Convert.ToString(dt.Rows[0]["meco_Nationality"]));
            strJson.Append("@##@meco_ReferredBy$$" + Convert.ToString(dt.Rows[0]["meco_ReferredBy"]));
            strJson.Append("@##@meco_accesscardissued$$" + Convert.ToString(dt.Rows[0]["meco_accesscardissued"]));
            strJson.Append("@##@meco_accesscardissuedate$$" + Convert.ToString(dt.Rows[0]["meco_accesscardissuedate"]));
            strJson.Append("@##@meco_ethnicity$$" + Convert.ToString(dt.Rows[0]["meco_ethnicity"]));
            strJson.Append("@##@meco_generalInfo$$" + Convert.ToString(dt.Rows[0]["meco_generalInfo"]));
            strJson.Append("@##@meco_personalizeMessage$$" + Convert.ToString(dt.Rows[0]["meco_personalizeMessage"]));
            strJson.Append("@##@meco_marketingPreferences$$" + Convert.ToString(dt.Rows[0]["meco_marketingPreferences"]));
            // The remaining keys lack the meco_ prefix; they are read from columns of the same
            // names in the returned row, so the data-access result must contain them.
            strJson.Append("@##@chklstServicesInterestedIn$$" + Convert.ToString(dt.Rows[0]["chklstServicesInterestedIn"]));
            strJson.Append("@##@chklstPersonalInterest$$" + Convert.ToString(dt.Rows[0]["chklstPersonalInterest"]));
            strJson.Append("@##@chkLstMarketingPreferences$$" + Convert.ToString(dt.Rows[0]["chkLstMarketingPreferences"]));
            strJson.Append("@##@chkPWT$$" + Convert.ToString(dt.Rows[0]["chkPWT"]));
            strJson.Append("@##@FileUpload$$" + Convert.ToString(dt.Rows[0]["FileUpload"]));
            strJson.Append("@##@FollowupReq$$" + Convert.ToString(dt.Rows[0]["FollowupReq"]));
            strJson.Append("@##@FirstName$$" + Convert.ToString(dt.Rows[0]["FirstName"]));
            strJson.Append("@##@Lastname$$" + Convert.ToString(dt.Rows[0]["Lastname"]));
            strJson.Append("@##@Referedby$$" + Convert.ToString(dt.Rows[0]["Referedby"]));
            strJson.Append("@##@Changable$$" + Convert.ToString(dt.Rows[0]["Changable"]));
            strJson.Append("@##@Type$$" + Convert.ToString(dt.Rows[0]["Type"]));
            strJson.Append("@##@CanEditRec$$" + Convert.ToString(dt.Rows[0]["CanEditRec"]));

            return strJson.ToString();

        }


        /// <summary>
        /// Builds an HTML option list of product types, using Prod_Type as the option value and
        /// Prty_Name as the text.
        /// </summary>
        public static string WebPurchase_GetProductType(MySqlParameter[] param)
        {
            StringBuilder sbproducttype = new StringBuilder();


            MySqlDataReader getResult = null;

            // The "Select" option with value 0 is written before the query runs, so the list
            // contains at least this placeholder even when no product types come back.
            sbproducttype.Append("<option value='0'>Select</option>");
            getResult = Util_WebPurchaseDAL.WebPurchase_ProductType_Getall(param);
            if (getResult.HasRows)
            {
                while (getResult.Read())
                {

                    sbproducttype.Append("<option value='" + Convert.ToString(getResult["Prod_Type"]) + "'>" + Convert.ToString(getResult["Prty_Name"]) + "</option>");

                }
            }

            // The reader is closed after the loop so the connection is free again.
            getResult.Close();

            return sbproducttype.ToString();
        }



        /// <summary>
        /// Pass-through to the data layer; the DataTable created first is replaced by the one the
        /// DAL returns.
        /// </summary>
        public static DataTable Gym_MemberCommon_WebPurchase_Byid(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            dt = Util_WebPurchaseDAL.Gym_MemberCommon_WebPurchase_Byid(param);
            return dt;
        }

        /// <summary>
        /// Same pattern as the by-id lookup, but with the DAL's key-based query.
        /// </summary>
        public static DataTable Gym_MemberCommon_WebPurchase_Bykey(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            dt = Util_WebPurchaseDAL.Gym_MemberCommon_WebPurchase_Bykey(param);
            return dt;
        }

        public static int Update_Webpurchase_DataValue(string id, string value, string type)
        {
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@id", id);
            param[1] = new MySqlParameter("@RefValue", value);
            param[2] = new MySqlParameter("@RefTYPE", type);


            return Util_WebPurchaseDAL.Update_Webpurchase_DataValue(param);
        }

        /// <summary>
        /// Resolves the company and tenant for a web purchase id, picks a client rep through the
        /// round-robin query, and inserts the member on the caller's transaction. Only the final
        /// insert receives tran; the two lookups are called without it. When either lookup returns
        /// no rows, the corresponding value stays 0 and is still passed on, so the insert runs with
        /// ClientRep 0 if no rep is found.
        /// </summary>
        public static int Gym_MemberCommon_WebPurchase_Insert_Into_MembeCommon(MySqlTransaction tran, string id,string imageextension, string overlapping)
        {
            try
            {



                int companyid = 0;
                int tenantid = 0;
                int ClientRep = 0;
                MySqlParameter[] param = new MySqlParameter[1];
                param[0] = new MySqlParameter("@WebpurchaseId", id);
                // The company id and tenant id both come from the first row of this lookup.
                DataTable dtCompTen = Util_WebPurchaseDAL.WebPurchase_GetTenantIdAndCompanyId(param);
                if (dtCompTen.Rows.Count > 0)
                {
                    // Convert.ToInt32 throws InvalidCastException if the column holds DBNull, and
                    // the catch below passes that exception on.
                    companyid = Convert.ToInt32(dtCompTen.Rows[0]["CompanyId"]);
                    tenantid = Convert.ToInt32(dtCompTen.Rows[0]["TenantId"]);
                }

                // The parameter array is replaced, not resized, for each call, because each query
                // expects a different set of named parameters.
                param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@CompanyId", companyid);
                param[1] = new MySqlParameter("@TenantID", tenantid);
                // Only the first table of the returned DataSet is used, and only its first row
                // supplies the rep.
                DataTable dt = MemberCommonDAL.GetClientRep_RoundRobin(param).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    ClientRep = Convert.ToInt32(dt.Rows[0]["user_userId"]);
                }

                // The insert is keyed by the web purchase id and also receives the image extension
                // and the rep chosen above.
                param = new MySqlParameter[3];
                param[0] = new MySqlParameter("@id", id);
                param[1] = new MySqlParameter("@imageExtension", imageextension);
                param[2] = new MySqlParameter("@ClientRep", ClientRep);

                return Util_WebPurchaseDAL.Gym_MemberCommon_WebPurchase_Insert_Into_MembeCommon(tran, param);

            }
            catch (Exception sqlex)
            {
                // Any exception from the lookups or the insert goes back to the caller, who owns
                // the transaction and decides whether to roll back.
                throw sqlex;
            }
        }

        /// <summary>
        /// This two-argument overload reads a value instead of updating one: it returns the ID
        /// column of the first row from GetClientRep_ForWebPurchase, or 0 when no row comes back.
        /// The overload is chosen by argument count, three strings for the update and two for this
        /// lookup.
        /// </summary>
        public static int Update_Webpurchase_DataValue(string companyid, string tenantid)
        {

            int rep = 0;
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@Companyid", companyid);
            param[1] = new MySqlParameter("@Tenantid", tenantid);

            DataTable dt = Util_WebPurchaseDAL.GetClientRep_ForWebPurchase(param);
            if (dt.Rows.Count > 0)
            {
                // A DBNull ID would throw InvalidCastException here instead of falling back to 0.
                rep = Convert.ToInt32(dt.Rows[0]["ID"]);
            }
            return rep;

        }

        /// <summary>
        /// Writes the first row of dtMember as a brace-wrapped string of segments shaped
        /// "\"key:\"value\"", placed one after another with no separator, so a marketing preference
        /// of "a,b" yields "chkLstMarketingPreferences:"a,b" inside quotes. Before writing, it
        /// clears list columns whose trimmed value is exactly ",". That change is made to the
        /// caller's DataTable, so the caller sees the blanked values afterwards. An empty table
        /// throws on Rows[0].
        /// </summary>
        public static string GetMemberDetails_Json(DataTable dtMember, string tenanttype)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            // The guard skips null or empty values; a value of " , " trims to "," and is cleared,
            // while ",a" keeps its content.
            if (!string.IsNullOrEmpty(Convert.ToString(dtMember.Rows[0]["meco_marketingPreferences"]))) if (Convert.ToString(dtMember.Rows[0]["meco_marketingPreferences"]).Trim() == ",") dtMember.Rows[0]["meco_marketingPreferences"] = "";
            if (!string.IsNullOrEmpty(Convert.ToString(dtMember.Rows[0]["meco_personalInterest"]))) if (Convert.ToString(dtMember.Rows[0]["meco_personalInterest"]).Trim() == ",") dtMember.Rows[0]["meco_personalInterest"] = "";
            // ToLower makes the tenant type test case-insensitive, so "Gym" and "GYM" both take
            // the workshop branch. A null tenanttype throws NullReferenceException.
            if (tenanttype.ToLower() == "gym")
            {
                // Gym tenants clean the workshop interest column, and other tenants clean the
                // preferred course column; only the column that feeds chklstServicesInterestedIn
                // is touched.
                if (!string.IsNullOrEmpty(Convert.ToString(dtMember.Rows[0]["meco_workshop_intrestedIn"]))) if (Convert.ToString(dtMember.Rows[0]["meco_workshop_intrestedIn"]).Trim() == ",") dtMember.Rows[0]["meco_workshop_intrestedIn"] = "";
            }
            else
            {
                if (!string.IsNullOrEmpty(Convert.ToString(dtMember.Rows[0]["meco_preferred_course"]))) if (Convert.ToString(dtMember.Rows[0]["meco_preferred_course"]).Trim() == ",") dtMember.Rows[0]["meco_preferred_course"] = "";
            }
            // Each segment opens with a quote, puts the colon inside the key's closing quote, and
            // ends with one quote after the raw value; values are not escaped.
            sb.Append("\"chkLstMarketingPreferences:\"" + Convert.ToString(dtMember.Rows[0]["meco_marketingPreferences"]) + "\"");
            sb.Append("\"chklstPersonalInterest:\"" + Convert.ToString(dtMember.Rows[0]["meco_personalInterest"]) + "\"");
            if (tenanttype.ToLower() == "gym")
            {
                // Both branches write the same key, so a consumer reads chklstServicesInterestedIn
                // whatever the tenant type and gets a different source column.
                sb.Append("\"chklstServicesInterestedIn:\"" + Convert.ToString(dtMember.Rows[0]["meco_workshop_intrestedIn"]) + "\"");
            }
            else
            {
                sb.Append("\"chklstServicesInterestedIn:\"" + Convert.ToString(dtMember.Rows[0]["meco_preferred_course"]) + "\"");
            }
            // The workout-time cleanup runs here, after the interest keys, and still before
            // meco_PreferredWorkOuttime is written further down, so the cleared value is the one
            // emitted.
            if (!string.IsNullOrEmpty(Convert.ToString(dtMember.Rows[0]["meco_PreferredWorkOuttime"]))) if (Convert.ToString(dtMember.Rows[0]["meco_PreferredWorkOuttime"]).Trim() == ",") dtMember.Rows[0]["meco_PreferredWorkOuttime"] = "";
            sb.Append("\"chkPWT:\"" + Convert.ToString(dtMember.Rows[0][""]) + "\"");
            sb.Append("\"meco_accesscardissuedate:\"" + Convert.ToString(dtMember.Rows[0]["meco_accesscardissuedate"]) + "\"");
            // The address keys here are fed from columns named city, country and state, so
            // dtMember must carry those columns besides the meco_ ones.
            sb.Append("\"meco_addrCity:\"" + Convert.ToString(dtMember.Rows[0]["city"]) + "\"");
            sb.Append("\"meco_addrCountry:\"" + Convert.ToString(dtMember.Rows[0]["country"]) + "\"");
            sb.Append("\"meco_addressline1:\"" + Convert.ToString(dtMember.Rows[0]["state"]) + "\"");
            sb.Append("\"meco_AddressLine2:\"" + Convert.ToString(dtMember.Rows[0]["meco_AddressLine2"]) + "\"");
            sb.Append("\"meco_AddressLine3:\"" + Convert.ToString(dtMember.Rows[0]["meco_AddressLine3"]) + "\"");
            sb.Append("\"meco_addrLocatoin:\"" + Convert.ToString(dtMember.Rows[0]["meco_addrLocatoin"]) + "\"");
            sb.Append("\"meco_addrPinCode:\"" + Convert.ToString(dtMember.Rows[0]["meco_addrPinCode"]) + "\"");
            sb.Append("\"meco_addrState:\"" + Convert.ToString(dtMember.Rows[0]["meco_addrState"]) + "\"");
            sb.Append("\"meco_Anniversary:\"" + Convert.ToString(dtMember.Rows[0]["meco_Anniversary"]) + "\"");
            sb.Append("\"meco_bloodgroup:\"" + Convert.ToString(dtMember.Rows[0]["meco_bloodgroup"]) + "\"");
            sb.Append("\"meco_Comments:\"" + Convert.ToString(dtMember.Rows[0]["meco_Comments"]) + "\"");
            sb.Append("\"meco_DateOfBirth:\"" + Convert.ToString(dtMember.Rows[0]["meco_DateOfBirth"]) + "\"");
            sb.Append("\"meco_Designation:\"" + Convert.ToString(dtMember.Rows[0]["meco_Designation"]) + "\"");
            sb.Append("\"meco_Emailaddress:\"" + Convert.ToString(dtMember.Rows[0]["meco_Emailaddress"]) + "\"");
            sb.Append("\"meco_emergencyContactNo:\"" + Convert.ToString(dtMember.Rows[0]["meco_emergencyContactNo"]) + "\"");
            sb.Append("\"meco_emergencyContactPerson:\"" + Convert.ToString(dtMember.Rows[0]["meco_EmergencyContactPerson"]) + "\"");
            // meco_enquiryHandeledBy is filled from a column named Hostuserid, which must be
            // present in the row.
            sb.Append("\"meco_enquiryHandeledBy:\"" + Convert.ToString(dtMember.Rows[0]["Hostuserid"]) + "\"");
            sb.Append("\"meco_EnquiryType:\"" + Convert.ToString(dtMember.Rows[0]["meco_EnquiryType"]) + "\"");
            sb.Append("\"meco_EnrollmentDate:\"" + Convert.ToString(dtMember.Rows[0]["meco_EnrollmentDate"]) + "\"");
            sb.Append("\"meco_ethnicity:\"" + Convert.ToString(dtMember.Rows[0]["meco_ethnicity"]) + "\"");
            sb.Append("\"meco_facebookId:\"" + Convert.ToString(dtMember.Rows[0]["meco_facebookId"]) + "\"");
            sb.Append("\"meco_Fax:\"" + Convert.ToString(dtMember.Rows[0]["meco_Fax"]) + "\"");
            sb.Append("\"meco_FaxCountryCode:\"" + Convert.ToString(dtMember.Rows[0]["meco_FaxCountryCode"]) + "\"");
            sb.Append("\"meco_FaxSTDCode:\"" + Convert.ToString(dtMember.Rows[0]["meco_FaxSTDCode"]) + "\"");
            sb.Append("\"meco_Firstname:\"" + Convert.ToString(dtMember.Rows[0]["meco_Firstname"]) + "\"");
            sb.Append("\"meco_FitnessGoal:\"" + Convert.ToString(dtMember.Rows[0]["meco_FitnessGoal"]) + "\"");
            sb.Append("\"meco_Gender:\"" + Convert.ToString(dtMember.Rows[0]["meco_Gender"]) + "\"");
            sb.Append("\"meco_generalInfo:\"" + Convert.ToString(dtMember.Rows[0]["meco_generalInfo"]) + "\"");
            sb.Append("\"meco_Height:\"" + Convert.ToString(dtMember.Rows[0]["meco_Height"]) + "\"");
            sb.Append("\"meco_HomeCountryCode:\"" + Convert.ToString(dtMember.Rows[0]["meco_HomeCountryCode"]) + "\"");
            sb.Append("\"meco_HomeNo:\"" + Convert.ToString(dtMember.Rows[0]["meco_HomeNo"]) + "\"");
            sb.Append("\"meco_HomeSTDCode:\"" + Convert.ToString(dtMember.Rows[0]["meco_HomeSTDCode"]) + "\"");
            sb.Append("\"meco_HostuserID:\"" + Convert.ToString(dtMember.Rows[0]["meco_EnquiryType"]) + "\"");
            sb.Append("\"meco_lastName:\"" + Convert.ToString(dtMember.Rows[0]["meco_lastName"]) + "\"");
            sb.Append("\"meco_linkedinId:\"" + Convert.ToString(dtMember.Rows[0]["meco_linkedinId"]) + "\"");
            sb.Append("\"meco_MedicalAlert:\"" + Convert.ToString(dtMember.Rows[0]["meco_MedicalAlert"]) + "\"");
            sb.Append("\"meco_MiddleName:\"" + Convert.ToString(dtMember.Rows[0]["meco_MiddleName"]) + "\"");
            sb.Append("\"meco_MobileNo:\"" + Convert.ToString(dtMember.Rows[0]["meco_MobileNo"]) + "\"");
            sb.Append("\"meco_NameofOrg:\"" + Convert.ToString(dtMember.Rows[0]["meco_NameofOrg"]) + "\"");
            sb.Append("\"meco_nationalIn:\"" + Convert.ToString(dtMember.Rows[0]["meco_nationalIn"]) + "\"");
            sb.Append("\"meco_Nationality:\"" + Convert.ToString(dtMember.Rows[0]["meco_Nationality"]) + "\"");
            sb.Append("\"meco_Occuption:\"" + Convert.ToString(dtMember.Rows[0]["meco_Occuption"]) + "\"");
            sb.Append("\"meco_OfficeCountryCode:\"" + Convert.ToString(dtMember.Rows[0]["meco_OfficeCountryCode"]) + "\"");
            sb.Append("\"meco_OfficeSTDCode:\"" + Convert.ToString(dtMember.Rows[0]["meco_OfficeSTDCode"]) + "\"");
            sb.Append("\"meco_OfficeTelno:\"" + Convert.ToString(dtMember.Rows[0]["meco_OfficeTelno"]) + "\"");
            sb.Append("\"meco_orkutId:\"" + Convert.ToString(dtMember.Rows[0]["meco_orkutId"]) + "\"");
            sb.Append("\"meco_personalizeMessage:\"" + Convert.ToString(dtMember.Rows[0]["meco_personalizeMessage"]) + "\"");
            sb.Append("\"meco_preferred_language:\"" + Convert.ToString(dtMember.Rows[0]["meco_preferred_language"]) + "\"");
            sb.Append("\"meco_PreferredWorkOuttime:\"" + Convert.ToString(dtMember.Rows[0]["meco_PreferredWorkOuttime"]) + "\"");
            sb.Append("\"meco_Promised:\"" + Convert.ToString(dtMember.Rows[0]["meco_Promised"]) + "\"");
            sb.Append("\"meco_ReferredBy:\"" + Convert.ToString(dtMember.Rows[0]["meco_ReferredBy"]) + "\"");
            sb.Append("\"meco_Salary:\"" + Convert.ToString(dtMember.Rows[0]["meco_Salary"]) + "\"");
            sb.Append("\"meco_SecondLandlineNo:\"" + Convert.ToString(dtMember.Rows[0]["meco_SecondLandlineNo"]) + "\"");
            sb.Append("\"meco_SecondMobileNo:\"" + Convert.ToString(dtMember.Rows[0][""]) + "\"");
            sb.Append("\"meco_Source:\"" + Convert.ToString(dtMember.Rows[0]["meco_Source"]) + "\"");
            sb.Append("\"meco_SpouseName:\"" + Convert.ToString(dtMember.Rows[0]["meco_SpouseName"]) + "\"");
            sb.Append("\"meco_twitterId:\"" + Convert.ToString(dtMember.Rows[0]["meco_twitterId"]) + "\"");
            sb.Append("\"meco_weight:\"" + Convert.ToString(dtMember.Rows[0]["meco_weight"]) + "\"");
            sb.Append("}");


            return sb.ToString();

        }

        /// <summary>
        /// Thin pass-through returning the payment gateway DataTable from the DAL unchanged.
        /// </summary>
        public static DataTable Get_PaymentGateway_Details(MySqlParameter[] param)
        {
            return Util_WebPurchaseDAL.WebPurchase_GetpaymentGatewayDetails(param);
        }

        #region Reset and Go

        /// <summary>
        /// Returns the raw DataSet; WebPurchase_FillDropDown depends on the order of its tables.
        /// </summary>
        public static DataSet WebPurchase_GetDropDown(MySqlParameter[] param)
        {

            return Util_WebPurchaseDAL.WebPurchase_FillDropDown(param);
        }

        /// <summary>
        /// Turns the dropdown DataSet into four option lists keyed "country", "city", "location"
        /// and "center". The DataSet must hold at least four tables in that order, or ds.Tables[n]
        /// throws. The Hashtable values are StringBuilder instances, not strings, so callers must
        /// call ToString on them.
        /// </summary>
        public static Hashtable WebPurchase_FillDropDown(MySqlParameter[] param)
        {
            Hashtable fillTable = new Hashtable();

            DataSet ds = WebPurchase_GetDropDown(param);
            DataTable dtCountry = ds.Tables[0];
            DataTable dtCity = ds.Tables[1];
            DataTable dtLocation = ds.Tables[2];
            DataTable dtCenter = ds.Tables[3];

            // Every list starts with a "Select" option of value 0 followed by a space, so an empty
            // table still yields that placeholder.
            StringBuilder city = new StringBuilder("<option value='0'>Select</option> ");
            StringBuilder location = new StringBuilder("<option value='0'>Select</option> ");
            StringBuilder center = new StringBuilder("<option value='0'>Select</option> ");
            StringBuilder country = new StringBuilder("<option value='0'>Select</option> ");

            // Countries use tent_Country as the value and coma_name as the display text.
            foreach (DataRow dr in dtCountry.Rows)
            {
                country.Append("<option value='" + Convert.ToString(dr["tent_Country"]) + "'>" + Convert.ToString(dr["coma_name"]) + "</option>");
            }

            foreach (DataRow dr in dtCity.Rows)
            {
                city.Append("<option value='" + Convert.ToString(dr["tent_city"]) + "'>" + Convert.ToString(dr["cima_cityName"]) + "</option>");
            }
            foreach (DataRow dr in dtLocation.Rows)
            {
                // Locations use the same column for both value and text.
                location.Append("<option value='" + Convert.ToString(dr["tent_Location"]) + "'>" + Convert.ToString(dr["tent_Location"]) + "</option>");
            }

            foreach (DataRow dr in dtCenter.Rows)
            {
                // Centers use the tenant id as the value, so a chosen center maps directly to a
                // tenant.
                center.Append("<option value='" + Convert.ToString(dr["tent_tenantID"]) + "'>" + Convert.ToString(dr["tent_Name"]) + "</option>");
            }


            // Hashtable.Add would throw on a repeated key; the four keys here are distinct.
            fillTable.Add("country", country);
            fillTable.Add("city", city);
            fillTable.Add("location", location);
            fillTable.Add("center", center);
            return fillTable;


        }

        #endregion


        /// <summary>
        /// Renders one package as a header row followed by one row per product in it. The package
        /// id is read from the row at recordIncrement, and every row of ProductsTable with that
        /// Pack_PackageId is collected. recordIncrement is then moved forward by the package's row
        /// count minus one, so the caller's for-loop increment lands just past the package. This
        /// jump assumes the package's rows sit next to each other in ProductsTable.
        /// </summary>
        public static string WebPurchase_GetPackageItems(int posdecimal, string lastclass, ref int recordIncrement, DataTable ProductsTable)
        {
            StringBuilder sbproductTable = new StringBuilder();
            // The precondition is that recordIncrement indexes an existing row; a DBNull package
            // id throws InvalidCastException.
            int packid = Convert.ToInt32(ProductsTable.Rows[recordIncrement]["pack_Packageid"]);
            DataView dv = new DataView(ProductsTable);
            // The filter uses the integer id directly; DataView column names are matched
            // case-insensitively, so "Pack_PackageId" finds the pack_Packageid column. The row at
            // recordIncrement always matches, so dt has at least one row.
            dv.RowFilter = "Pack_PackageId = " + packid;

            DataTable dt = dv.ToTable();
            Decimal totalAmtPerMonth; totalAmtPerMonth = 0;
            Decimal equalAmtcost; equalAmtcost = 0;
            // For package rows at indexes 3, 4 and 5 the count is 3 and recordIncrement becomes 5;
            // the caller's i++ then moves to 6. A single-row package leaves the index unchanged.
            if (dt.Rows.Count > 1)
            {
                recordIncrement = recordIncrement + dt.Rows.Count - 1;
            }
            // Monthly rows add CostPerMonth to the monthly total and prod_basecost to the overall
            // total, while full-payment rows add only their base cost. Example: a monthly row with
            // CostPerMonth 100 and base 1200 plus a full row with base 500 gives a monthly total
            // of 100 and an overall total of 1700.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (Convert.ToString(dt.Rows[i]["prod_paymenttype"]) == "1") // billing type == monthly
                {
                    totalAmtPerMonth = totalAmtPerMonth + Convert.ToDecimal(dt.Rows[i]["CostPerMonth"]);
                    equalAmtcost = equalAmtcost + Convert.ToDecimal(dt.Rows[i]["prod_basecost"]);
                }
                else
                {// billing type == full  payment
                    equalAmtcost = equalAmtcost + Convert.ToDecimal(dt.Rows[i]["prod_basecost"]);
                }
            }
            // The header row takes the caller's stripe class with "noborderbottom" appended, "odd"
            // becoming "oddnoborderbottom", so no border is drawn between the header and its item
            // rows.
            sbproductTable.Append("<tr class='" + lastclass.Replace("even", "evennoborderbottom").Replace("odd", "oddnoborderbottom") + "'>");
            // The payment type of the package's first row decides the header mode for the whole
            // package.
            if (Convert.ToString(dt.Rows[0]["prod_paymenttype"]) == "1")
            {
                // In monthly mode the onclick passes the overall total as the cost, amt holds the
                // monthly total, and productid carries the package id.
                sbproductTable.Append("<td width='25' valign='top'><input type='radio' onclick=WebPurchase_SelectedProduct('package','" + Convert.ToString(dt.Rows[0]["pack_Packageid"]) + "','" + Convert.ToString(equalAmtcost) + "','0')  prod_installment='" + Convert.ToString(dt.Rows[0]["Installment"]) + "' prod_paymenttype='" + Convert.ToString(dt.Rows[0]["prod_paymenttype"]) + "'  id='webpurchase_productid_" + dt.Rows[0]["pack_packageid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + dt.Rows[0]["pack_packageid"] + "' producttype='" + dt.Rows[0]["Prod_type"] + "'  validdays='" + dt.Rows[0]["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(dt.Rows[0]["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(dt.Rows[0]["Prod_Name"]) + "' paymentmode='Monthly (Auto)' amt='" + Convert.ToString(totalAmtPerMonth) + "' ></td>");
            }
            else
            {
                // In full-payment mode the onclick passes the first row's TotalCost, amt holds the
                // overall total, and productid is the first product's id while the input id still
                // uses the package id.
                sbproductTable.Append("<td width='25' valign='top'><input type='radio' onclick=WebPurchase_SelectedProduct('package','" + Convert.ToString(dt.Rows[0]["pack_Packageid"]) + "','" + Convert.ToString(dt.Rows[0]["TotalCost"]) + "','0')   prod_installment='" + Convert.ToString(dt.Rows[0]["Installment"]) + "' prod_paymenttype='" + Convert.ToString(dt.Rows[0]["prod_paymenttype"]) + "'  id='webpurchase_productid_" + dt.Rows[0]["pack_packageid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + dt.Rows[0]["prod_Productid"] + "' producttype='" + dt.Rows[0]["Prod_type"] + "'  validdays='" + dt.Rows[0]["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(dt.Rows[0]["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(dt.Rows[0]["Prod_Name"]) + "'  paymentmode='Full Payment'  amt='" + Convert.ToString(equalAmtcost) + "'  ></td>");
            }

            sbproductTable.Append("	<td width='218' valign='top'>" + Convert.ToString(dt.Rows[0]["Pack_Name"]) + "</td>");
            sbproductTable.Append("	<td width='190' valign='top'></td>");
            sbproductTable.Append("	<td width='200' valign='top'>" + Convert.ToString(dt.Rows[0]["PaymentType"]) + "</td>");
            // The monthly column is blank only when the first row's PaymentType text is exactly
            // "Full Month"; any other text shows the summed monthly total.
            if (Convert.ToString(dt.Rows[0]["PaymentType"]) == "Full Month")
            {
                sbproductTable.Append("	<td width='118' valign='top'></td>");
            }
            else
            {
                sbproductTable.Append("	<td width='118' valign='top'>" + Convert.ToString(totalAmtPerMonth) + "</td>");
            }
            // The last header cell shows the overall total computed in the loop above.
            sbproductTable.Append("	<td valign='top'>" + Convert.ToString(equalAmtcost) + "</td>");
            sbproductTable.Append("</tr>");

            string classname = "";


            // Item rows repeat the products of the package with no radio input, so only the header
            // row can be selected.
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                // Only the last item row keeps the plain stripe class, which closes the package
                // group with a bottom border; earlier item rows use the no-border variant.
                if (j == dt.Rows.Count - 1)
                    classname = lastclass;
                else
                    classname = lastclass.Replace("even", "evennoborderbottom").Replace("odd", "oddnoborderbottom");

                sbproductTable.Append("<tr class='" + classname + "'>");
                if (Convert.ToString(dt.Rows[j]["prod_paymenttype"]) == "1")
                {
                    sbproductTable.Append("<td width='25' valign='top'></td>");
                }
                else
                {
                    sbproductTable.Append("<td width='25' valign='top'></td>");
                }
                sbproductTable.Append("	<td width='218' valign='top'>" + Convert.ToString(dt.Rows[j]["Prod_Name"]) + "</td>");
                sbproductTable.Append("	<td width='190' valign='top'>" + Convert.ToString(dt.Rows[j]["Prod_typeName"]) + "</td>");
                sbproductTable.Append("	<td width='200' valign='top'></td>");
                // Each item row applies its own PaymentType test to decide whether its
                // CostPerMonth is shown.
                if (Convert.ToString(dt.Rows[j]["PaymentType"]) == "Full Month")
                {
                    sbproductTable.Append("	<td width='118' valign='top'></td>");
                }
                else
                {
                    sbproductTable.Append("	<td width='118' valign='top'>" + Convert.ToString(dt.Rows[j]["CostPerMonth"]) + "</td>");
                }
                // The last cell of each item row shows that product's own base cost.
                sbproductTable.Append("	<td valign='top'>" + Convert.ToDecimal(dt.Rows[j]["prod_basecost"]) + "</td>");
                sbproductTable.Append("</tr>");
            }

            return sbproductTable.ToString();
        }

        /// <summary>
        /// Fills two outputs through ref parameters: ProductsTable holds the HTML rows from the
        /// first table of the DataSet, and ProductType holds options from the second table, headed
        /// by an "All" entry. Standalone products get one row each. Package rows are handed to
        /// WebPurchase_GetPackageItems with the loop index by ref, and it consumes the package's
        /// remaining rows. If the first table is empty, ProductsTable ends up as "".
        /// </summary>
        public static void WebPurchase_GetProducts(string _tenantid, string _producttype, int posdecimal, string CurrentDatetime
                                                    , ref string ProductType, ref string ProductsTable)
        {
            StringBuilder sbproducttype = new StringBuilder();
            StringBuilder sbproductTable = new StringBuilder();
            DataTable dt = new DataTable();



            DataSet ds = new DataSet();
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@tenantid", _tenantid);
            param[1] = new MySqlParameter("@productType", _producttype);
            param[2] = new MySqlParameter("@CurrentDate", CurrentDatetime);

            // The returned DataSet must contain at least two tables: products first, product types
            // second.
            ds = Util_WebPurchaseDAL.WebPurchase_GetProducts(param);
            // Starts at "even" and flips before each entry, so the first product or package is
            // 'odd'. A package consumes several rows but takes a single stripe.
            string lastclass = "even";
            sbproductTable.Append("");
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                lastclass = lastclass == "even" ? "odd" : "even";
                // A package id above zero marks the row as part of a package; standalone products
                // are expected to carry 0 here, and DBNull would throw.
                if (Convert.ToInt32(ds.Tables[0].Rows[i]["pack_PackageID"]) > 0)
                {

                    // Passing the for-loop variable by ref is legal for a for loop, unlike
                    // foreach. The callee moves i to the package's last row, and the loop's
                    // increment steps past it.
                    sbproductTable.Append(WebPurchase_GetPackageItems(posdecimal, lastclass, ref i, ds.Tables[0]));
                }
                else
                {
                    sbproductTable.Append("<tr class='" + lastclass + "'>");
                    // Monthly products put CostPerMonth into amt and full-payment products put
                    // prod_basecost there; both pass TotalCost as the onclick cost, with '0' as
                    // the fourth argument.
                    if (Convert.ToString(ds.Tables[0].Rows[i]["prod_paymenttype"]) == "1")
                    {
                        sbproductTable.Append("<td width='25' valign='top'><input type='radio' onclick=WebPurchase_SelectedProduct('Product','" + Convert.ToString(ds.Tables[0].Rows[i]["prod_Productid"]) + "','" + Convert.ToString(ds.Tables[0].Rows[i]["TotalCost"]) + "','0')  prod_installment='" + Convert.ToString(ds.Tables[0].Rows[i]["Installment"]) + "' prod_paymenttype='" + Convert.ToString(ds.Tables[0].Rows[i]["prod_paymenttype"]) + "'  id='webpurchase_productid_" + ds.Tables[0].Rows[i]["prod_Productid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + ds.Tables[0].Rows[i]["prod_Productid"] + "' producttype='" + ds.Tables[0].Rows[i]["Prod_type"] + "'  validdays='" + ds.Tables[0].Rows[i]["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_Name"]) + "' paymentmode='Monthly (Auto)' amt='" + Convert.ToString(ds.Tables[0].Rows[i]["CostPerMonth"]) + "' ></td>");
                    }
                    else
                    {
                        sbproductTable.Append("<td width='25' valign='top'><input type='radio' onclick=WebPurchase_SelectedProduct('Product','" + Convert.ToString(ds.Tables[0].Rows[i]["prod_Productid"]) + "','" + Convert.ToString(ds.Tables[0].Rows[i]["TotalCost"]) + "','0')   prod_installment='" + Convert.ToString(ds.Tables[0].Rows[i]["Installment"]) + "' prod_paymenttype='" + Convert.ToString(ds.Tables[0].Rows[i]["prod_paymenttype"]) + "'  id='webpurchase_productid_" + ds.Tables[0].Rows[i]["prod_Productid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + ds.Tables[0].Rows[i]["prod_Productid"] + "' producttype='" + ds.Tables[0].Rows[i]["Prod_type"] + "'  validdays='" + ds.Tables[0].Rows[i]["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_Name"]) + "'  paymentmode='Full Payment'  amt='" + Convert.ToString(ds.Tables[0].Rows[i]["prod_basecost"]) + "'  ></td>");
                    }

                    sbproductTable.Append("	<td width='218' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_Name"]) + "</td>");
                    sbproductTable.Append("	<td width='190' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_typeName"]) + "</td>");
                    sbproductTable.Append("	<td width='200' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["PaymentType"]) + "</td>");
                    // The monthly column stays blank only for the exact text "Full Month".
                    if (Convert.ToString(ds.Tables[0].Rows[i]["PaymentType"]) == "Full Month")
                    {
                        sbproductTable.Append("	<td width='118' valign='top'></td>");
                    }
                    else
                    {
                        sbproductTable.Append("	<td width='118' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["CostPerMonth"]) + "</td>");
                    }
                    // Standalone rows show TotalCost in the last column, while package item rows
                    // show prod_basecost.
                    sbproductTable.Append("	<td valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["TotalCost"]) + "</td>");
                    sbproductTable.Append("</tr>");
                }
            }

            // "All" comes first so the filter can offer every type, followed by one option per row
            // of the second table.
            sbproducttype.Append("<option value='All'>All</option>");
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                sbproducttype.Append("<option value='" + Convert.ToString(dr["Prod_Type"]) + "'>" + Convert.ToString(dr["Prty_Name"]) + "</option>");
            }


            // The outputs are assigned only at the end, so an exception part-way leaves the
            // caller's strings unchanged.
            ProductType = sbproducttype.ToString();
            ProductsTable = sbproductTable.ToString();

        }

        /// <summary>
        /// Works like the product listing above, but is keyed by a campaign id. The onclick uses
        /// 'product' in lower case and passes camp_campaignid as its fourth argument, and
        /// full-payment rows use TotalCost for amt. When the first table is empty, a single "No
        /// data found." row replaces the listing.
        /// </summary>
        public static void WebPurchase_GetCampaignProducts(string _tenantid, string _producttype, string _campaignid
                                                            , ref string ProductType, ref string ProductsTable)
        {
            StringBuilder sbproducttype = new StringBuilder();
            StringBuilder sbproductTable = new StringBuilder();

            DataSet ds = new DataSet();
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@tenantid", _tenantid);
            param[1] = new MySqlParameter("@productType", _producttype);
            param[2] = new MySqlParameter("@campaignid", _campaignid);

            ds = Util_WebPurchaseDAL.WebPurchase_GetCampaignProducts(param);
            string lastclass = "even";
            sbproductTable.Append("");
            // Unlike the non-campaign listing, an empty product table renders a message row here.
            if (ds.Tables[0].Rows.Count > 0)
            {

                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    lastclass = lastclass == "even" ? "odd" : "even";
                    if (Convert.ToInt32(ds.Tables[0].Rows[i]["pack_PackageID"]) > 0)
                    {

                        // The package renderer gets 0 for posdecimal here; the loop index is again
                        // passed by ref so the package's rows are skipped.
                        sbproductTable.Append(WebPurchase_GetPackageItems(0, lastclass, ref i, ds.Tables[0]));
                    }
                    else
                    {
                        sbproductTable.Append("<tr class='" + lastclass + "'>");

                        if (Convert.ToString(ds.Tables[0].Rows[i]["prod_paymenttype"]) == "1")
                        {
                            sbproductTable.Append("<td width='25' valign='top'><input type='radio' onclick=WebPurchase_SelectedProduct('product','" + Convert.ToString(ds.Tables[0].Rows[i]["prod_Productid"]) + "','" + Convert.ToString(ds.Tables[0].Rows[i]["TotalCost"]) + "','" + Convert.ToString(ds.Tables[0].Rows[i]["camp_campaignid"]) + "')  prod_installment='" + Convert.ToString(ds.Tables[0].Rows[i]["Installment"]) + "' prod_paymenttype='" + Convert.ToString(ds.Tables[0].Rows[i]["prod_paymenttype"]) + "'  id='webpurchase_productid_" + ds.Tables[0].Rows[i]["prod_Productid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + ds.Tables[0].Rows[i]["prod_Productid"] + "' producttype='" + ds.Tables[0].Rows[i]["Prod_type"] + "'  validdays='" + ds.Tables[0].Rows[i]["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_Name"]) + "' paymentmode='Monthly (Auto)' amt='" + Convert.ToString(ds.Tables[0].Rows[i]["CostPerMonth"]) + "' ></td>");
                        }
                        else
                        {
                            sbproductTable.Append("<td width='25' valign='top'><input type='radio' onclick=WebPurchase_SelectedProduct('product','" + Convert.ToString(ds.Tables[0].Rows[i]["prod_Productid"]) + "','" + Convert.ToString(ds.Tables[0].Rows[i]["TotalCost"]) + "','" + Convert.ToString(ds.Tables[0].Rows[i]["camp_campaignid"]) + "')   prod_installment='" + Convert.ToString(ds.Tables[0].Rows[i]["Installment"]) + "' prod_paymenttype='" + Convert.ToString(ds.Tables[0].Rows[i]["prod_paymenttype"]) + "'  id='webpurchase_productid_" + ds.Tables[0].Rows[i]["prod_Productid"] + "'  value=''  name='webpurchase_selectcontrol' productid='" + ds.Tables[0].Rows[i]["prod_Productid"] + "' producttype='" + ds.Tables[0].Rows[i]["Prod_type"] + "'  validdays='" + ds.Tables[0].Rows[i]["Prod_ValidDays"] + "' prodtype = '" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_typeName"]) + "'  ProdName='" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_Name"]) + "'  paymentmode='Full Payment'  amt='" + Convert.ToString(ds.Tables[0].Rows[i]["TotalCost"]) + "'  ></td>");
                        }

                        sbproductTable.Append("	<td width='218' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_Name"]) + "</td>");
                        sbproductTable.Append("	<td width='190' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["Prod_typeName"]) + "</td>");
                        sbproductTable.Append("	<td width='200' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["PaymentType"]) + "</td>");
                        if (Convert.ToString(ds.Tables[0].Rows[i]["PaymentType"]) == "Full Month")
                        {
                            sbproductTable.Append("	<td width='118' valign='top'></td>");
                        }
                        else
                        {
                            sbproductTable.Append("	<td width='118' valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["CostPerMonth"]) + "</td>");
                        }
                        sbproductTable.Append("	<td valign='top'>" + Convert.ToString(ds.Tables[0].Rows[i]["TotalCost"]) + "</td>");
                        sbproductTable.Append("</tr>");
                    }




                }
            }
            else
            {
                // The message row spans two cells, an icon cell at 3% and a text cell at 97%,
                // instead of the product columns.
                sbproductTable.Append("<tr>");
                sbproductTable.Append("    <td width='3%' valign='top'>");
                sbproductTable.Append("	<div class='pad5'><div class='infico'></div></div>");
                sbproductTable.Append("    </td>");

                sbproductTable.Append("    <td width='97%' valign='top'>");
                sbproductTable.Append("	<div class='padtop5'><strong>No data found.</strong></div>");
                sbproductTable.Append("    </td>");
                sbproductTable.Append("  </tr>");

            }
            // The type list is built even when there are no products, so the filter dropdown is
            // still populated.
            sbproducttype.Append("<option value='All'>All</option>");
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                sbproducttype.Append("<option value='" + Convert.ToString(dr["Prod_Type"]) + "'>" + Convert.ToString(dr["Prty_Name"]) + "</option>");
            }


            ProductType = sbproducttype.ToString();
            ProductsTable = sbproductTable.ToString();

        }

        /// <summary>
        /// Returns the DAL's activation date table unchanged.
        /// </summary>
        public static DataTable WebPurchase_GetActivationDate(MySqlParameter[] param)
        {
            return Util_WebPurchaseDAL.WebPurchase_GetActivationDate(param);
        }

        /// <summary>
        /// Saves one product row on the caller's transaction and returns the DAL's integer result.
        /// </summary>
        public static int Save_WebPurchase_Products(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Util_WebPurchaseDAL.WebPurchase_SaveProductsItem(tran, param);
        }

        /// <summary>
        /// Saves many product rows in one stored procedure call by serializing the whole DataTable
        /// to JSON with Json.NET, which writes it as an array with one object per row keyed by
        /// column name. The command runs on the transaction's connection, and the caller keeps
        /// ownership of commit and rollback. The first column of the first result row is returned
        /// as an int; a null scalar becomes 0, while DBNull throws InvalidCastException.
        /// </summary>
        public static int Save_WebPurchase_Products_Multiple(MySqlTransaction tran, DataTable dt)
        {
            string strItems = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            MySqlCommand sqlCmd = new MySqlCommand();
            MySqlConnection connection = null;
            // The connection is taken from the transaction so the command runs inside it; MySQL
            // requires the command's connection and transaction to match.
            connection = tran.Connection;
            sqlCmd.Transaction = tran;
            sqlCmd.Connection = connection;
            sqlCmd.CommandText = "Proc_WebPurchase_Gym_MemberCommon_WebPurchaseProducts_Multiple";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            MySqlParameter spTVP_Items = null;
            // The JSON string is passed as a single parameter, and the stored procedure is
            // responsible for unpacking the rows.
            spTVP_Items = new MySqlParameter("@P_TVP_Gym_MemberCommon_WebPurchaseProducts", strItems);
            sqlCmd.Parameters.Add(spTVP_Items);
            return Convert.ToInt32(sqlCmd.ExecuteScalar());
        }

        public static DataTable WebPurchase_GetpaymentGatewayDetails(MySqlParameter[] param)
        {
            return Util_WebPurchaseDAL.WebPurchase_GetpaymentGatewayDetails(param);
        }

        /// <summary>
        /// Maps a theme name to its id: "red" gives "0", "navyblue" gives "1", and anything else,
        /// null included, gives "0". The match is case-sensitive after trimming, so "Navyblue"
        /// returns "0".
        /// </summary>
        public static string GetTheme(string value)
        {
            string ret = "0";

            // Replacing null with "0" keeps Trim from throwing; "0" matches no case and so returns
            // the default.
            if (value == null)
                value = ret;
            switch (value.Trim())
            {
                case "red":
                    ret = "0";
                    break;
                case "navyblue":
                    ret = "1";
                    break;

            }
            return ret;
        }

        /// <summary>
        /// Reverse of GetTheme: "0" gives "red", "1" gives "navyblue", and any other id falls back
        /// to "red". There is no null guard here, so a null value throws NullReferenceException at
        /// Trim.
        /// </summary>
        public static string GetTheme_ById(string value)
        {
            string ret = "red";
            switch (value.Trim())
            {
                case "0":
                    ret = "red";
                    break;
                case "1":
                    ret = "navyblue";
                    break;

            }
            return ret;
        }

        /// <summary>
        /// Returns the billing details table from the DAL unchanged.
        /// </summary>
        public static DataTable GetBillingDetails_ByRef(MySqlParameter[] param)
        {
            return Util_WebPurchaseDAL.GetBillingDetails_ByRef(param);
        }

        /// <summary>
        /// Writes one error-log row. Each null or empty argument becomes DBNull, so the column
        /// stores NULL instead of an empty string. Only createddate is converted, through
        /// Common.ToDateTime, and only when it is non-empty. The DAL's integer result is returned.
        /// </summary>
        public static int WebPurchase_WriteToErrorLog(string merchantRefid, string MschedulePaymentid, string Memberid, string Tenantid
                            , string Error, string createdby, string createddate)
        {
            MySqlParameter[] param = new MySqlParameter[7];
            param[0] = new MySqlParameter("@MerchantReferenceID", (!string.IsNullOrEmpty(merchantRefid)) ? (object)merchantRefid : System.DBNull.Value);
            param[1] = new MySqlParameter("@MshedulePaymentid", (!string.IsNullOrEmpty(MschedulePaymentid)) ? (object)MschedulePaymentid : System.DBNull.Value);
            param[2] = new MySqlParameter("@Memberid", (!string.IsNullOrEmpty(Memberid)) ? (object)Memberid : System.DBNull.Value);
            param[3] = new MySqlParameter("@Tenantid", (!string.IsNullOrEmpty(Tenantid)) ? (object)Tenantid : System.DBNull.Value);
            param[4] = new MySqlParameter("@ErrorDetails", (!string.IsNullOrEmpty(Error)) ? (object)Error : System.DBNull.Value);
            param[5] = new MySqlParameter("@CreatedBy", (!string.IsNullOrEmpty(createdby)) ? (object)createdby : System.DBNull.Value);
            // The conversion runs only for non-empty text; an empty date string skips it and is
            // stored as NULL.
            param[6] = new MySqlParameter("@CreatedDate", (!string.IsNullOrEmpty(createddate)) ? (object)Common.ToDateTime(createddate) : System.DBNull.Value);
            return Util_WebPurchaseDAL.WebPurchase_WriteToErrorLog(param);
        }

        /// <summary>
        /// Records an open "Web Transaction" follow-up for a member after an unsuccessful
        /// transaction. It runs only when web_memberid is neither null, empty nor "0". The call
        /// comment is HTML built from &lt;br&gt;-separated lines with the user-supplied values
        /// HTML-encoded. Any exception is caught and written to the console, so the caller sees no
        /// failure.
        /// </summary>
        public static void CreateFollowup_ForTransaction(string trantype
                                                            , string web_producttypeName
                                                            , string ProductName
                                                            , string ProductCost
                                                            , string web_tenantid
                                                            , string web_memberid
                                                            , string web_comments
                                                            , string web_timezone
                                                            , string web_userid
                                                            )
        {
            // Null, empty and "0" member ids all skip the insert without any signal to the caller.
            if (!string.IsNullOrEmpty(web_memberid))
            {
                if (Convert.ToString(web_memberid) != "0" && Convert.ToString(web_memberid) != "")
                {
                    try
                    {
                        StringBuilder sbfollowupcomment = new StringBuilder();
                        sbfollowupcomment.Append("Transaction : UnSuccessful");
                        // The member comment line is added only when web_comments is not an empty
                        // string; the product type, product and cost lines are added in every
                        // case.
                        if (web_comments != "")
                            sbfollowupcomment.Append("<br>Member Comment : " + System.Net.WebUtility.HtmlEncode(web_comments));
                        sbfollowupcomment.Append("<br>Product Type : " + System.Net.WebUtility.HtmlEncode(web_producttypeName));
                        sbfollowupcomment.Append("<br>Product : " + System.Net.WebUtility.HtmlEncode(ProductName));
                        sbfollowupcomment.Append("<br>Cost : " + System.Net.WebUtility.HtmlEncode(ProductCost));
                        // Status, response and convertibility are fixed values: a follow-up opened
                        // as "open", "follow up again" and "hot".
                        MySqlParameter[] param = new MySqlParameter[12];
                        param[0] = new MySqlParameter("@memberid", web_memberid);
                        param[1] = new MySqlParameter("@membertype", "Member");
                        param[2] = new MySqlParameter("@followuptype", "Web Transaction");
                        param[3] = new MySqlParameter("@followupstatus", "open");
                        param[4] = new MySqlParameter("@callresponse", "follow up again");
                        param[5] = new MySqlParameter("@callcomments", sbfollowupcomment.ToString());
                        param[6] = new MySqlParameter("@callconvertibility", "hot");
                        // The follow-up and next follow-up times are the current time in
                        // web_timezone, formatted day, abbreviated month, four-digit year, two
                        // spaces, then 24-hour hours and minutes.
                        param[7] = new MySqlParameter("@followupdate", TimeZoneConverter.GetCurrentTimeByTimeZone(web_timezone).DateTime.ToString("dd-MMM-yyyy  HH:mm"));
                        param[8] = new MySqlParameter("@nextfollowupdate", TimeZoneConverter.GetCurrentTimeByTimeZone(web_timezone).DateTime.ToString("dd-MMM-yyyy  HH:mm"));
                        // The created date uses the same pattern but with a single space between
                        // date and time.
                        param[9] = new MySqlParameter("@createddate", TimeZoneConverter.GetCurrentTimeByTimeZone(web_timezone).DateTime.ToString("dd-MMM-yyyy HH:mm"));
                        param[10] = new MySqlParameter("@createdby", web_userid);
                        param[11] = new MySqlParameter("@tenantId", web_tenantid);

                        // The insert uses a connection from DataProvider.GetConnection, not a
                        // caller transaction, so it is not rolled back together with any purchase
                        // work.
                        int ret = SqlHelper.ExecuteNonQuery(DataProvider.GetConnection(), "Proc_WebPurchase_FollowUp_Insert", param);

                    }
                    catch (Exception ex)
                    {
                        // Failures are only printed to the console; nothing is rethrown or
                        // returned.
                        Console.WriteLine(ex.ToString());
                    }
                }

            }

        }





    }
}
