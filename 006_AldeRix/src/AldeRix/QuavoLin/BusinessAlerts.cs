using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;
namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Data calls use the full AldeRix.VelneVik name because, inside this class, a bare
    /// BusinessAlerts means this class itself.
    /// </summary>
    public class BusinessAlerts
    {
        /// <summary>
        /// Binding a DataSet uses its first table, showing comp_Name and posting comp_CompanyId.
        /// </summary>
        public static void GetALLCompany(MySqlParameter[] param, DropDownList ddAllCompanySelect)
        {
            DataSet Ds1 = AldeRix.VelneVik.BusinessAlerts.GETALLCOMPANY(param);
            ddAllCompanySelect.DataSource = Ds1;
            ddAllCompanySelect.DataTextField = "comp_Name";
            ddAllCompanySelect.DataValueField = "comp_CompanyId";
            ddAllCompanySelect.DataBind();
            // The placeholder is inserted after DataBind because binding rebuilds the item list
            // while AppendDataBoundItems is left false. Its value "0" lets the page detect that no
            // company was chosen.
            ddAllCompanySelect.Items.Insert(0, new ListItem("Select", "0"));

        }

        /// <summary>
        /// Each of Enquiry, Followup and Billing takes two cells, a yes/no icon and the
        /// last-created date, to match the colspan='2' headers.
        /// </summary>
        public static string GET_billing_enquiry_Followupnotcreatednumberofdays(MySqlParameter[] Param)
        {

            StringBuilder innerHtmlTableBillenq = new StringBuilder();
            DataSet DsObj = new DataSet();
            DsObj = AldeRix.VelneVik.BusinessAlerts.GET_billing_enquiry_Followupnotcreatednumberofdays(Param);
            innerHtmlTableBillenq.Append("<table  border='1' style='width:100%;'>");
            innerHtmlTableBillenq.Append("<thead>");
            innerHtmlTableBillenq.Append("<tr>");
            innerHtmlTableBillenq.Append("<th>CompanyName</th>");
            innerHtmlTableBillenq.Append("<th>TenantID</th>");
            innerHtmlTableBillenq.Append("<th>TenantName</th>");
            innerHtmlTableBillenq.Append("<th colspan='2'>Enquiry</th>");
            innerHtmlTableBillenq.Append("<th colspan='2'>Followup</th>");
            innerHtmlTableBillenq.Append("<th colspan='2'>Billing</th>");
            innerHtmlTableBillenq.Append("<th>Companyurl</th>");
            innerHtmlTableBillenq.Append("<tr/>");
            innerHtmlTableBillenq.Append("<thead/>");
            innerHtmlTableBillenq.Append("<tbody>");

            // Both checks guard the Tables[0] access, so an empty DataSet yields a header-only
            // table instead of an exception.
            if (DsObj.Tables.Count > 0)
            {
                if (DsObj.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow Drow in DsObj.Tables[0].Rows)
                    {
                        innerHtmlTableBillenq.Append("<tr >");
                        // Name and ID text is HTML-encoded. The date cells further on are appended
                        // exactly as the query returns them.
                        innerHtmlTableBillenq.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["CompanyName"])) + "</td>");
                        innerHtmlTableBillenq.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["TenantID"])) + "</td>");
                        innerHtmlTableBillenq.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["TenantName"])) + "</td>");
                        // Convert.ToString turns DBNull into an empty string, so a null value
                        // shows no.jpg. Any non-empty value, even "0", shows rightsign.jpg.
                        if (Convert.ToString(Drow["Enquiry"]) != "")
                        {
                            innerHtmlTableBillenq.Append("<td>");
                            innerHtmlTableBillenq.Append("<img src='../images/rightsign.jpg'>");
                            innerHtmlTableBillenq.Append("</td>");
                        }
                        else
                        {
                            innerHtmlTableBillenq.Append("<td>");
                            innerHtmlTableBillenq.Append("<img src='../images/no.jpg'>");
                            innerHtmlTableBillenq.Append("</td>");
                        }

                       
                        innerHtmlTableBillenq.Append("<td>" + Convert.ToString(Drow["Last Created Enquiry"]) + "</td>");

                        // Same icon rule as Enquiry, applied to the "Follow up" column.
                        if (Convert.ToString(Drow["Follow up"]) != "")
                        {
                            innerHtmlTableBillenq.Append("<td>");
                            innerHtmlTableBillenq.Append("<img src='../images/rightsign.jpg'>");
                            innerHtmlTableBillenq.Append("</td>");
                        }
                        else
                        {
                            innerHtmlTableBillenq.Append("<td>");
                            innerHtmlTableBillenq.Append("<img src='../images/no.jpg'>");
                            innerHtmlTableBillenq.Append("</td>");
                        }

                      
                        innerHtmlTableBillenq.Append("<td>" + Convert.ToString(Drow["Last Created Followup"]) + "</td>");

                        // Same icon rule, applied to the "Billing" column.
                        if (Convert.ToString(Drow["Billing"]) != "")
                        {
                            innerHtmlTableBillenq.Append("<td>");
                            innerHtmlTableBillenq.Append("<img src='../images/rightsign.jpg'>");
                            innerHtmlTableBillenq.Append("</td>");
                        }
                        else
                        {
                            innerHtmlTableBillenq.Append("<td>");
                            innerHtmlTableBillenq.Append("<img src='../images/no.jpg'>");
                            innerHtmlTableBillenq.Append("</td>");
                        }

                       
                        innerHtmlTableBillenq.Append("<td>" + Convert.ToString(Drow["Last CreatedBill Date"]) + "</td>");

                        innerHtmlTableBillenq.Append("<td>");
                        innerHtmlTableBillenq.Append("<a href='http://" + HttpUtility.HtmlAttributeEncode(Convert.ToString(Drow["Company Url"])) + "'  target='_blank'>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["Company Url"])) + "</a>");
                        innerHtmlTableBillenq.Append("</td>");
                        innerHtmlTableBillenq.Append("</tr>");
                    }

                }
            }
            innerHtmlTableBillenq.Append("<tbody/>");
            innerHtmlTableBillenq.Append("<table/>");
            return innerHtmlTableBillenq.ToString();
        }

        /// <summary>
        /// Lists companies whose users have not logged in, with the last login date and the number
        /// of days since. It uses the same header, row and empty-result layout as the other
        /// reports.
        /// </summary>
        public static string GET_proc_CompanyUserNotLoggedIN(MySqlParameter[] Param)
        {

            StringBuilder innerHtmlTableloginnotdone = new StringBuilder();
            DataSet DsObj = new DataSet();
            DsObj = AldeRix.VelneVik.BusinessAlerts.GET_proc_CompanyUserNotLoggedIN(Param);
            innerHtmlTableloginnotdone.Append("<table  border='1' style='width:100%;'>");
            innerHtmlTableloginnotdone.Append("<thead>");
            innerHtmlTableloginnotdone.Append("<tr>");
            innerHtmlTableloginnotdone.Append("<th>CompanyID</th>");
            innerHtmlTableloginnotdone.Append("<th>CompanyName</th>");
            innerHtmlTableloginnotdone.Append("<th>LastLoginDate</th>");
            innerHtmlTableloginnotdone.Append("<th>NumberofDays</th>");
            innerHtmlTableloginnotdone.Append("<th>Companyurl</th>");

            innerHtmlTableloginnotdone.Append("<tr/>");
            innerHtmlTableloginnotdone.Append("<thead/>");
            innerHtmlTableloginnotdone.Append("<tbody>");

            if (DsObj.Tables.Count > 0)
            {
                if (DsObj.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow Drow in DsObj.Tables[0].Rows)
                    {
                        innerHtmlTableloginnotdone.Append("<tr>");
                        innerHtmlTableloginnotdone.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["CompanyID"])) + "</td>");
                        // The source column is named CompnyName, even though the header reads
                        // CompanyName.
                        innerHtmlTableloginnotdone.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["CompnyName"])) + "</td>");
                        // Login date and day count go in as returned, without encoding.
                        innerHtmlTableloginnotdone.Append("<td>" + Convert.ToString(Drow["Last Login"]) + "</td>");
                        innerHtmlTableloginnotdone.Append("<td>" + Convert.ToString(Drow["numberofday"]) + "</td>");
                        innerHtmlTableloginnotdone.Append("<td>");
                        innerHtmlTableloginnotdone.Append("<a href='http://" + HttpUtility.HtmlAttributeEncode(Convert.ToString(Drow["Company Url"])) + "'  target='_blank'>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["Company Url"])) + "</a>");
                        innerHtmlTableloginnotdone.Append("</td>");
                        innerHtmlTableloginnotdone.Append("<tr/>");
                    }

                }
            }
            innerHtmlTableloginnotdone.Append("<tbody/>");
            innerHtmlTableloginnotdone.Append("<table/>");
            return innerHtmlTableloginnotdone.ToString();
        }

        /// <summary>
        /// Per-tenant averages for enquiry, follow-up and billing, shown as plain values in single
        /// cells with no icons.
        /// </summary>
        public static string GET_GETAVERAGEFOLLOWUPENQUIRYBILLING(MySqlParameter[] Param)
        {

            StringBuilder innerHtmlTableAverageEnquiryFollowuupBilling = new StringBuilder();
            DataSet DsObj = new DataSet();
            DsObj = AldeRix.VelneVik.BusinessAlerts.GET_GETAVERAGEFOLLOWUPENQUIRYBILLING(Param);
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<table  border='1' style='width:100%;'>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<thead>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<tr>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<th>CompanyName</th>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<th>TenantID</th>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<th>TenantName</th>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<th>Enquiry</th>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<th>Followup</th>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<th>Billing</th>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<th>Companyurl</th>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<tr/>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<thead/>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<tbody>");


            if (DsObj.Tables.Count > 0)
            {
                if (DsObj.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow Drow in DsObj.Tables[0].Rows)
                    {
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<tr>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["CompanyName"])) + "</td>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["TenantID"])) + "</td>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["TenantName"])) + "</td>");
                        // The three average values are appended as returned, without encoding.
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<td>" + Convert.ToString(Drow["Enquiry"]) + "</td>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<td>" + Convert.ToString(Drow["FollowUp"]) + "</td>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<td>" + Convert.ToString(Drow["Billing"]) + "</td>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<td>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<a href='http://" + HttpUtility.HtmlAttributeEncode(Convert.ToString(Drow["Company Url"])) + "'  target='_blank'>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["Company Url"])) + "</a>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("</td>");
                        innerHtmlTableAverageEnquiryFollowuupBilling.Append("<tr/>");
                    }

                }
            }
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<tbody/>");
            innerHtmlTableAverageEnquiryFollowuupBilling.Append("<table/>");
            return innerHtmlTableAverageEnquiryFollowuupBilling.ToString();
        }


        /// <summary>
        /// Per-tenant missed follow-up percentage, with the total and missed counts next to it.
        /// </summary>
        public static string GET_FOLLOWUPMISSEDPERCENTAGE(MySqlParameter[] Param)
        {

            StringBuilder innerHtmlTableMissedPercentage = new StringBuilder();
            DataSet DsObj = new DataSet();
            DsObj = AldeRix.VelneVik.BusinessAlerts.GET_FOLLOWUPMISSEDPERCENTAGE(Param);
            innerHtmlTableMissedPercentage.Append("<table  border='1' style='width:100%;'>");
            innerHtmlTableMissedPercentage.Append("<thead>");
            innerHtmlTableMissedPercentage.Append("<tr>");
            innerHtmlTableMissedPercentage.Append("<th>CompanyName</th>");
            innerHtmlTableMissedPercentage.Append("<th>TenantID</th>");
            innerHtmlTableMissedPercentage.Append("<th>TenantName</th>");
            innerHtmlTableMissedPercentage.Append("<th>Missed Percentage</th>");
            innerHtmlTableMissedPercentage.Append("<th>Total Followup</th>");
            innerHtmlTableMissedPercentage.Append("<th>Total Missed Followup</th>");
            innerHtmlTableMissedPercentage.Append("<th>Companyurl</th>");
            innerHtmlTableMissedPercentage.Append("<tr/>");
            innerHtmlTableMissedPercentage.Append("<thead/>");
            innerHtmlTableMissedPercentage.Append("<tbody>");

            if (DsObj.Tables.Count > 0)
            {
                if (DsObj.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow Drow in DsObj.Tables[0].Rows)
                    {
                        innerHtmlTableMissedPercentage.Append("<tr>");
                        innerHtmlTableMissedPercentage.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["CompanyName"])) + "</td>");
                        innerHtmlTableMissedPercentage.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["TenantID"])) + "</td>");
                        innerHtmlTableMissedPercentage.Append("<td>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["TenantName"])) + "</td>");
                        // Column mapping: "Missed Percentage" fills Missed Percentage, "Total
                        // Count" fills Total Followup, and "Total Missed" fills Total Missed
                        // Followup.
                        innerHtmlTableMissedPercentage.Append("<td>" + Convert.ToString(Drow["Missed Percentage"]) + "</td>");
                        innerHtmlTableMissedPercentage.Append("<td>" + Convert.ToString(Drow["Total Count"]) + "</td>");
                        innerHtmlTableMissedPercentage.Append("<td>" + Convert.ToString(Drow["Total Missed"]) + "</td>");
                        innerHtmlTableMissedPercentage.Append("<td>");
                        innerHtmlTableMissedPercentage.Append("<a href='http://" + HttpUtility.HtmlAttributeEncode(Convert.ToString(Drow["Company Url"])) + "'  target='_blank'>" + HttpUtility.HtmlEncode(Convert.ToString(Drow["Company Url"])) + "</a>");
                        innerHtmlTableMissedPercentage.Append("</td>");
                        innerHtmlTableMissedPercentage.Append("<tr/>");
                    }

                }
            }
            // Closing tags are written whether or not any rows were added.
            innerHtmlTableMissedPercentage.Append("<tbody/>");
            innerHtmlTableMissedPercentage.Append("<table/>");
            return innerHtmlTableMissedPercentage.ToString();
        }

    }
}
