/*
 * Builds HTML report tables of per-center figures (collections, enquiries, follow-ups) and checks
 * whether a login query returns any rows. Each report method asks the data-access class aliased as
 * Data_Access_Layer for a DataSet, reads only its first table, and appends a jQuery Mobile
 * column-toggle table to a StringBuilder. That table has a header row, one body row per data row,
 * and a grey footer row whose totals are summed inside the same row loop. When the first table has
 * no rows, a single message row replaces the header, body and footer. The methods are static and
 * share no state, and each call starts with fresh totals. The collection methods also return the
 * first table through a ref DataTable parameter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;
using Data_Access_Layer = AldeRix.VelneVik.Malderix;

namespace AldeRix.QuavoLin 
{
    /// <summary>
    /// Summary description for Malderix
    /// </summary>
    public class Malderix
    {
        /// <summary>
        /// here get the month collection and user collection and create table
        /// </summary>
        public static string GetCollection(MySqlParameter[] Param,ref DataTable dt)
        { 
            // Running totals for the footer, both starting at zero on each call. Decimal adds
            // amounts such as 10.10 and 20.20 exactly to 30.30, where float or double could drift
            // after many rows.
            decimal Tcollection=0,mCollection = 0;
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // The DataSet created above is replaced at once by the one the data-access call
            // returns. The code below needs that result to be non-null, because a null would throw
            // at dsreturn.Tables before any markup is returned.
            dsreturn = Data_Access_Layer.GetCollection(Param);
            //create table format
            sb.Append("<table data-role='table' id='table-custom-2' cellspacing='0' cellpadding='0' border='0' data-mode='columntoggle' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-column-btn-theme='b' data-column-btn-text='Columns to display...' data-column-popup-theme='a' style='font-size:13px;'>");
            // The opening table tag has already been written. If the DataSet holds no tables, the
            // result is just that tag followed by the closing tbody and table tags, and dt keeps
            // whatever the caller passed in.
            if (dsreturn.Tables.Count > 0)
            {
                // dt refers to the same DataTable object that the header code adds columns to, so
                // the caller's dt also holds those three extra empty columns. dt is assigned even
                // when the table has no rows.
                dt = dsreturn.Tables[0];
                // The row count alone chooses between the data grid and the message row. A table
                // that exists but is empty never produces an empty grid.
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");               
                    // Columns.Add(name) appends a new empty column to the first table and returns
                    // the DataColumn, whose ToString gives that name, so the header text is the
                    // string passed in. Adding a name the table already has (compared without
                    // regard to case) throws DuplicateNameException. "Center Name" with its space
                    // does not clash with the CenterName column read below.
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    // Header order must match the cell order in the row loop and in the footer
                    // (center, today, total), because nothing ties a cell to its header except
                    // position.
                    sb.Append("<th class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Today Collection") + "</th>");
                        // data-priority on each header cell lets jQuery Mobile list the column in
                        // the popup opened by the "Columns to display..." button, so the user can
                        // hide it.
                        sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Total Collection") + "</th>");
                   
                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // Each data row writes one body row and also adds to both running totals. The
                    // footer therefore sums exactly the rows that were displayed.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr>");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                        // CenterName is HTML-encoded before it is written into the markup.
                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        // Convert.ToString turns a DBNull cell into an empty string, so a null
                        // amount shows as a blank cell. The body value is written in its default
                        // string form and is not rounded the way the footer is.
                        sb.Append("<td  class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1' >" + Convert.ToString(dr["TodayCollection"]) + "</td>");
                            sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  >" + Convert.ToString(dr["MonthCollection"]) + "</td>");
                        sb.Append("</tr>");
                        // Convert.ToDecimal throws InvalidCastException on DBNull and
                        // FormatException on text that is not a number. Every row therefore needs
                        // numeric TodayCollection and MonthCollection values, or the method throws
                        // and returns no markup.
                        Tcollection += Convert.ToDecimal(dr["TodayCollection"]);
                        mCollection += Convert.ToDecimal(dr["MonthCollection"]);
                    }
                    //for footer total
                    sb.Append("<tr style='background-color:#DDDDDD' >");
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    // The footer's first cell holds a fixed bold label instead of a center name,
                    // and the grey background set on the row sets it apart from the data rows.
                    sb.Append("<a data-rel='external'><strong> Total</strong></a>");
                    sb.Append("</td>");
                    // Math.Round with no rounding mode uses banker's rounding on decimals. Today's
                    // total is shown as a whole number, so 1234.5 shows as 1234 and 1235.5 as
                    // 1236.
                    sb.Append("<td class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>" + Math.Round(Tcollection,0) + "</strong></td>");
                        // The total collection keeps one decimal place under the same
                        // midpoint-to-even rule. For example, 1234.56 shows as 1234.6 and 1234.25
                        // as 1234.2.
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  ><strong>" + Math.Round(mCollection,1) + "</strong></td>");
                    sb.Append("</tr>");
                }
                else 
                {
                    // This single row takes the place of the header, body and footer, so the
                    // caller gets a table with no thead and only this message.
                    sb.Append("<tr>");
                    sb.Append("<td colspan='4'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    // The image path is relative and is resolved against the URL of the page that
                    // renders the markup, one folder above it.
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    // This text appears whenever the first table is empty. The branch is chosen
                    // only by the row count above, not by any permission check made in this
                    // method.
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            // These closing tags are appended on every path, whichever branch ran above.
            sb.Append("</tbody>");
            sb.Append("</table>");
            // Only the markup is returned. The raw rows reach the caller through dt, which was set
            // earlier.
            return sb.ToString();
        }

        /// <summary>
        /// Builds the same three-column table as GetCollection, with the same totals and rounding.
        /// The only difference is that its DataSet comes from
        /// Data_Access_Layer.GetCollection_Tenantwise. Because the markup is written out again in
        /// this method, a layout change made in GetCollection has to be repeated here.
        /// </summary>
        public static string GetCollection_Tenantwise(MySqlParameter[] Param, ref DataTable dt)
        {
            // Totals are local and reset on every call, so concurrent requests do not share sums.
            decimal Tcollection = 0, mCollection = 0;
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // The first table returned by the tenant-wise query must contain CenterName,
            // TodayCollection and MonthCollection columns, because the loop reads them by name and
            // a missing column throws ArgumentException.
            dsreturn = Data_Access_Layer.GetCollection_Tenantwise(Param);
            //create table format
            sb.Append("<table data-role='table' id='table-custom-2' cellspacing='0' cellpadding='0' border='0' data-mode='columntoggle' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-column-btn-theme='b' data-column-btn-text='Columns to display...' data-column-popup-theme='a' style='font-size:13px;'>");
            // With no tables, only the table shell is returned and dt keeps its incoming value.
            if (dsreturn.Tables.Count > 0)
            {
                // The caller's dt becomes this same table object, including the header columns
                // added to it below.
                dt = dsreturn.Tables[0];
                // An empty first table leads to the message row instead of a grid.
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");
                    // Each Columns.Add call both creates an empty column in the first table and
                    // returns the text for the header cell.
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    sb.Append("<th class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Today Collection") + "</th>");
                    sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Total Collection") + "</th>");

                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // The body rows and the footer totals are built in the same pass, so both use
                    // the same set of rows.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr>");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                       
                        // The center name is HTML-encoded so that characters such as < or & in the
                        // data show as text instead of becoming markup.
                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        // A DBNull today amount shows as an empty cell, because Convert.ToString
                        // returns an empty string for it.
                        sb.Append("<td  class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1' >" + Convert.ToString(dr["TodayCollection"]) + "</td>");
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  >" + Convert.ToString(dr["MonthCollection"]) + "</td>");
                        sb.Append("</tr>");
                        // The same amounts are also converted to decimal here, and this throws if
                        // a value is null or not numeric.
                        Tcollection += Convert.ToDecimal(dr["TodayCollection"]);
                        mCollection += Convert.ToDecimal(dr["MonthCollection"]);
                    }
                    //for footer total
                    sb.Append("<tr style='background-color:#DDDDDD' >");
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    sb.Append("<a data-rel='external'><strong> Total</strong></a>");
                    sb.Append("</td>");
                    // Today's total is rounded to a whole number, with midpoints going to the even
                    // neighbour: 99.5 shows as 100 and 98.5 as 98.
                    sb.Append("<td class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>" + Math.Round(Tcollection, 0) + "</strong></td>");
                    // The total collection is rounded to one decimal place, for example 500.45
                    // shows as 500.4 and 500.55 as 500.6.
                    sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  ><strong>" + Math.Round(mCollection, 1) + "</strong></td>");
                    sb.Append("</tr>");
                }
                else
                {
                    // The message row is used when the tenant-wise query returns a table with no
                    // rows.
                    sb.Append("<tr>");
                    sb.Append("<td colspan='4'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            // These closing tags end the markup on every path through the method.
            sb.Append("</tbody>");
            sb.Append("</table>");
            return sb.ToString();
        }
        /// <summary>
        /// GetMontlyCollection
        /// </summary>
        public static string GetMontlyCollection(MySqlParameter[] Param, ref DataTable dt)
        {
            // Builds a two-column table from the same data-access call as GetCollection, showing
            // only the center name and its MonthCollection value. The footer sums MonthCollection
            // across rows and shows it to one decimal place.
            decimal Tcollection = 0, mCollection = 0;
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // This is the same GetCollection query as the daily view, so Param alone decides which
            // centers and amounts come back.
            dsreturn = Data_Access_Layer.GetCollection(Param);
            //create table format
            sb.Append("<table data-role='table' id='table-custom-2' cellspacing='0' cellpadding='0' border='0' data-mode='columntoggle' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-column-btn-theme='b' data-column-btn-text='Columns to display...' data-column-popup-theme='a' style='font-size:13px;'>");
            if (dsreturn.Tables.Count > 0)
            {
                // The caller's dt receives the first table, which will also carry the two columns
                // added for the header.
                dt = dsreturn.Tables[0];
                // No rows leads to the message row instead of a grid.
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");
                    // Only two header cells are written here, and they must line up with the two
                    // cells written in each body row.
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Total Collection") + "</th>");

                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // Each row writes a center cell and a month cell and adds its MonthCollection
                    // to the footer sum.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr>");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                       
                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        // The month value is written as returned, without rounding.
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  >" + Convert.ToString(dr["MonthCollection"]) + "</td>");
                        sb.Append("</tr>");
                        Tcollection += Convert.ToDecimal(dr["TodayCollection"]);
                        // MonthCollection must be numeric in every row; a DBNull or non-numeric
                        // value throws here and no markup is returned.
                        mCollection += Convert.ToDecimal(dr["MonthCollection"]);
                    }
                    //for footer total
                    sb.Append("<tr style='background-color:#DDDDDD' >");
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    sb.Append("<a data-rel='external'><strong> Total</strong></a>");
                    sb.Append("</td>");
                    // The month total is rounded to one decimal place, midpoint to even, so 75.25
                    // shows as 75.2.
                    sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  ><strong>" + Math.Round(mCollection, 1) + "</strong></td>");
                    sb.Append("</tr>");
                }
                else
                {
                    sb.Append("<tr>");
                    // The message cell spans the table width with colspan so it is not squeezed
                    // into the first column.
                    sb.Append("<td colspan='3'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            return sb.ToString();
        }
        /// <summary>
        /// Same two-column month table as GetMontlyCollection, with its data coming from
        /// Data_Access_Layer.GetCollection_Tenantwise. Its header, cells, footer rounding and
        /// message row follow that method step for step.
        /// </summary>
        public static string GetMontlyCollection_Tenantwise(MySqlParameter[] Param, ref DataTable dt)
        {
            decimal Tcollection = 0, mCollection = 0;
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // The tenant-wise query has to supply CenterName, TodayCollection and MonthCollection
            // in its first table for the loop below to run.
            dsreturn = Data_Access_Layer.GetCollection_Tenantwise(Param);
            //create table format
            sb.Append("<table data-role='table' id='table-custom-2' cellspacing='0' cellpadding='0' border='0' data-mode='columntoggle' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-column-btn-theme='b' data-column-btn-text='Columns to display...' data-column-popup-theme='a' style='font-size:13px;'>");
            if (dsreturn.Tables.Count > 0)
            {
                // dt is set before the row-count check, so an empty table is still handed back to
                // the caller.
                dt = dsreturn.Tables[0];
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");
                    // Header text comes from the names of the columns being added, which also
                    // become empty columns of the returned dt.
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Total Collection") + "</th>");

                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // Rows are written in the order the query returns them; nothing here sorts
                    // them.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr>");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");

                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  >" + Convert.ToString(dr["MonthCollection"]) + "</td>");
                        sb.Append("</tr>");
                        Tcollection += Convert.ToDecimal(dr["TodayCollection"]);
                        // Only MonthCollection feeds the footer cell written below.
                        mCollection += Convert.ToDecimal(dr["MonthCollection"]);
                    }
                    //for footer total
                    sb.Append("<tr style='background-color:#DDDDDD' >");
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    sb.Append("<a data-rel='external'><strong> Total</strong></a>");
                    sb.Append("</td>");
                    // The footer shows the month sum to one decimal place, for example 1200.75
                    // shows as 1200.8.
                    sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  ><strong>" + Math.Round(mCollection, 1) + "</strong></td>");
                    sb.Append("</tr>");
                }
                else
                {
                    sb.Append("<tr>");
                    // Spans the table width so the single message cell is not confined to the
                    // first column.
                    sb.Append("<td colspan='3'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            return sb.ToString();
        }

        /// <summary>
        /// here get user's today enquiry and month enquiry and create table
        /// </summary>
        public static string GetEnquiry(MySqlParameter[] Param)
        {
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // No DataTable is returned here, so the columns added for the header change only this
            // local DataSet.
            dsreturn = Data_Access_Layer.GetEnquiry(Param);
            // Integer counters for today's and the month's enquiries. In C#'s default unchecked
            // context an int sum past 2147483647 wraps around instead of throwing.
            int Tmean = 0;
            int tmonth=0;
            //create table format
            sb.Append("<table data-role='table' id='table-custom-2' data-mode='columntoggle' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-column-btn-theme='b' data-column-btn-text='Columns to display...' data-column-popup-theme='a' style='font-size:13px;'>");
            // With no tables, the method returns only the table shell.
            if (dsreturn.Tables.Count > 0)
            {
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");
                    // The header names the center, today's enquiries and the month total, matching
                    // the three cells written per row.
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    sb.Append("<th class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Today Enquiry") + "</th>");
                        sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Total Enquiry") + "</th>");

                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // Each row writes its counts and adds them to the two footer counters.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr>");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        // A DBNull count shows as an empty cell here, but the conversion below
                        // throws on it.
                        sb.Append("<td  class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1' >" + Convert.ToString(dr["TodayEnquiry"]) + "</td>");
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  >" + Convert.ToString(dr["MonthEnquiry"]) + "</td>");
                        sb.Append("</tr>");
                        // Convert.ToInt32 throws on DBNull and on text that is not a whole number.
                        // A decimal or double value is rounded half to even first, so 2.5 counts
                        // as 2.
                        Tmean += Convert.ToInt32(dr["TodayEnquiry"]);
                        tmonth += Convert.ToInt32(dr["MonthEnquiry"]);
                    }
                    //for footer total
                    sb.Append("<tr style='background-color:#DDDDDD' >");
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    sb.Append("<a data-rel='external'><strong>Total</strong></a>");
                    sb.Append("</td>");
                    // Integer totals are written as they are, with no rounding step.
                    sb.Append("<td class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>" + Tmean + "</strong></td>");
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>" + tmonth + "</strong></td>");
                    sb.Append("</tr>");
                }
                else {
                    sb.Append("<tr>");
                    // The message cell spans the table width with colspan.
                    sb.Append("<td colspan='4'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            return sb.ToString();
        }
        /// <summary>
        /// here get user's month enquiry and create table
        /// </summary>
        public static string GetMonthlyEnquiry(MySqlParameter[] Param)
        {
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // Uses the same GetEnquiry query as the daily enquiry table and shows only the center
            // and month columns.
            dsreturn = Data_Access_Layer.GetEnquiry(Param);
            int Tmean = 0;
            int tmonth = 0;
            //create table format
            sb.Append("<table data-role='table' id='table-custom-2' data-mode='columntoggle' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-column-btn-theme='b' data-column-btn-text='Columns to display...' data-column-popup-theme='a' style='font-size:13px;'>");
            // With no tables, the result is only the table shell.
            if (dsreturn.Tables.Count > 0)
            {
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    // Two header cells, matching the two body cells written per row.
                    sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Total Enquiry") + "</th>");

                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // Each row writes its center and month count and adds to the footer sum.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr>");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        // The month count is shown as returned by the query.
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  >" + Convert.ToString(dr["MonthEnquiry"]) + "</td>");
                        sb.Append("</tr>");
                        Tmean += Convert.ToInt32(dr["TodayEnquiry"]);
                        // A DBNull or non-numeric MonthEnquiry throws here and stops the whole
                        // table.
                        tmonth += Convert.ToInt32(dr["MonthEnquiry"]);
                    }
                    //for footer total
                    sb.Append("<tr style='background-color:#DDDDDD' >");
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    sb.Append("<a data-rel='external'><strong>Total</strong></a>");
                    sb.Append("</td>");
                    // The footer shows the integer month total of the displayed rows, for example
                    // 3 + 5 + 4 = 12.
                    sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>" + tmonth + "</strong></td>");
                    sb.Append("</tr>");
                }
                else
                {
                    sb.Append("<tr>");
                    // The message spans the table width.
                    sb.Append("<td colspan='3'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            return sb.ToString();
        }
        /// <summary>
        /// here get users today's follow up and create table
        /// </summary>
        public static string GetTodayFollowup(MySqlParameter[] Param)
        {
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // The first table from the follow-up query must contain CenterName, DoneFU and
            // PendingFU columns, because they are read by name below.
            dsreturn = Data_Access_Layer.GetTodayFollowup(Param);
            //create table format
            sb.Append("<table data-role='table' id='table-custom-2' data-mode='columntoggle' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-column-btn-theme='b' data-column-btn-text='Columns to display...' data-column-popup-theme='a' style='font-size:13px;'>");
            // Integer sums of done and pending follow-ups for the footer, reset on each call.
            int TDoneFollowup = 0;
            int TPendingFollowup = 0;
            // With no tables, the markup is only the table shell.
            if (dsreturn.Tables.Count > 0)
            {
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    // Columns are center, done and pending, in the same order as the row cells and
                    // footer cells.
                    sb.Append("<th class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Done Followup") + "</th>");
                        sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Pending Followup") + "</th>");

                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // One body row per center, plus running sums for the footer.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr>");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        // Done and pending counts are written as returned; a DBNull shows as
                        // blank.
                        sb.Append("<td  class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1' >" + Convert.ToString(dr["DoneFU"]) + "</td>");
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  >" + Convert.ToString(dr["PendingFU"]) + "</td>");
                        sb.Append("</tr>");
                        // Both counts must convert to int, otherwise this throws and no markup is
                        // returned. For example, rows with 4 and 6 done give a footer value of 10.
                        TDoneFollowup +=Convert.ToInt32(dr["DoneFU"]);
                        TPendingFollowup += Convert.ToInt32(dr["PendingFU"]);
                    }
                    //for footer total
                    sb.Append("<tr  style='background-color:#DDDDDD'>");
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    sb.Append("<a data-rel='external'><strong>Total</strong> </a>");
                    sb.Append("</td>");
                    // Totals are plain integers, so no rounding applies.
                    sb.Append("<td class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>" + TDoneFollowup + "</strong></td>");
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  ><strong>" + TPendingFollowup + "</strong></td>");
                    sb.Append("</tr>");
                }
                else {
                    sb.Append("<tr>");
                    // The message cell spans the table width with colspan.
                    sb.Append("<td colspan='4'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            return sb.ToString();
        }
        /// <summary>
        /// here get user's month followup and create table
        /// </summary>
        public static string GetMontlyFollowup(MySqlParameter[] Param)
        {
            StringBuilder sb = new StringBuilder();
            System.Data.DataSet dsreturn = new System.Data.DataSet();
            // The data comes from Data_Access_Layer.GetMonthlyFollowup, whose first table must
            // supply CenterName, DoneFU, PendingFU and AvgFU.
            dsreturn = Data_Access_Layer.GetMonthlyFollowup(Param);
            //create table format
            sb.Append("<table data-column-popup-theme='a'  data-column-btn-theme='b' class='ui-body-d ui-shadow table-stripe ui-responsive ui-table ui-table-columntoggle' data-mode='columntoggle' id='table-custom-2' data-role='table' style='font-size:12px;'>");
            // Sums for the four-column footer. The sum of AvgFU is held in a float but only ever
            // receives whole numbers.
            int Tdone = 0;
            int Tpending = 0;
            float Tavg = 0;
            // With no tables, the result is only the table shell.
            if (dsreturn.Tables.Count > 0)
            {
                if (dsreturn.Tables[0].Rows.Count > 0)
                {
                    //create table header part
                    sb.Append("<thead>");
                    sb.Append("<tr class='ui-bar-d'>");                
                    // Four header cells are written here, so the message row's four-column span
                    // lines up with this table.
                    sb.Append("<th class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Center Name") + "</th>");
                    sb.Append("<th class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Done Followup") + "</th>");
                        sb.Append("<th class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Pending Followup") + "</th>");
                    // The average column has its own priority class but the same data-priority as
                    // the others, so it can also be toggled.
                    sb.Append("<th class='ui-table-priority-2 ui-table-cell-visible ui-table-priority-1'  data-priority='1'>" + dsreturn.Tables[0].Columns.Add("Average Followup") + "</th>");
                   
                    sb.Append("</tr>");
                    sb.Append("</thead>");
                    //end

                    sb.Append("<tbody>");
                    // Each row writes four cells and adds all three numeric values to the footer
                    // sums.
                    foreach (DataRow dr in dsreturn.Tables[0].Rows)
                    {
                        sb.Append("<tr >");
                        sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1'>");                       
                        sb.Append("<a data-rel='external'>" + HttpUtility.HtmlEncode(Convert.ToString(dr["CenterName"])) + "</a>");
                        sb.Append("</td>");
                        sb.Append("<td class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'>" + Convert.ToString(dr["DoneFU"]) + "</td>");
                            sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1' >" + Convert.ToString(dr["PendingFU"]) + "</td>");   
                        // AvgFU is written as the query returns it, so a fractional average keeps
                        // its decimals here.
                        sb.Append("<td class='ui-table-priority-2 ui-table-cell-visible ui-table-priority-1' data-priority='1' >" + Convert.ToString(dr["AvgFU"]) + "</td>");
                       
                        sb.Append("</tr>");
                        Tdone += Convert.ToInt32(dr["DoneFU"]);
                        Tpending += Convert.ToInt32(dr["PendingFU"]);
                        // Convert.ToInt32 rounds each AvgFU half to even before adding, so the
                        // footer is a sum of whole numbers. For example, rows with 2.5 and 3.5 add
                        // 2 + 4 = 6, while the body cells still show 2.5 and 3.5.
                        Tavg += Convert.ToInt32(dr["AvgFU"]);
                    }
                    //for footer total
                    sb.Append("<tr style='background-color:#DDDDDD' >");               
                    sb.Append("<td class='ui-table-priority-1 ui-table-cell-visible ui-table-priority-1' data-priority='1' >");
                    sb.Append("<a data-rel='external'><strong> Total</strong> </a>");   
                    sb.Append("</td>");
                    sb.Append("<td class='ui-table-priority-3 ui-table-cell-visible ui-table-priority-1' data-priority='1'><strong>" + Tdone + "</strong></td>");
                        sb.Append("<td class='ui-table-priority-5 ui-table-cell-visible ui-table-priority-1' data-priority='1'  ><strong>" + Tpending + "</strong></td>");
                    // The footer prints the float sum of those rounded values, for example 6.
                    sb.Append("<td class='ui-table-priority-2 ui-table-cell-visible ui-table-priority-1' data-priority='1' ><strong>" + Tavg + "</strong></td>");
                    sb.Append("</tr>");
                }
                else
                {
                    sb.Append("<tr>");
                    // The message cell spans four columns, matching this table's four header
                    // cells.
                    sb.Append("<td colspan='4'>");
                    sb.Append("<div class='ui-grid-a errtxt' style='margin-top: 7px;'>");
                    sb.Append(" <div class='ui-block-a' style='width: 10%; float:left;' id='Deleteimage'>");
                    sb.Append(" <img src='../includes/images/delete.png' width='20' height='20' style='padding-top: 3px;' />");
                    sb.Append(" </div>");
                    sb.Append("<div class='ui-block-b' style='width: 90%; float:left; padding-top: 5px; text-align: left;'>");
                    sb.Append("<a>You don't have permission to view this report.</a>");
                    sb.Append("</div>");
                    sb.Append("<div style='clear:both;'></div>");
                    sb.Append("</div>");
                    sb.Append("</td>");
                    sb.Append("</tr>");
                }
            }
            sb.Append("</tbody>");
            sb.Append("</table>");
            return sb.ToString();
        }
        /// <summary>
        /// MloginBLL
        /// </summary>
        public static bool MLoginBLL(MySqlParameter[] Param)
        {
            // Only HasRows is checked. The row contents are not read, and the reader is disposed
            // here.
            using (var reader = Data_Access_Layer.Mloigin(Param))
            {
            // The result depends only on whether the query returns at least one row, so an empty
            // result gives false. Nothing here catches exceptions, so a failing data-access call
            // throws out of this method instead of returning false.
            if (reader.HasRows)
            {
                    return true;
            }
            else
            {
                return false;
            }
            }
        }
    }
}
