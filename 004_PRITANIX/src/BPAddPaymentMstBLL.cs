/*
 * Checks whether the accounts have been closed for the billing period that contains a given date,
 * before a payment or write-off is entered. It picks a tenant id from the session's centralized
 * flag and the passed ids. It asks ClsMemberBilling for that date's period and looks the period up
 * through BPAddPaymentMstDAL. It returns an empty string when entry is allowed, or a user-facing
 * message when the period is closed.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using NORROFEN;
using System.Web;

namespace PRITANIX
{
    public class BPAddPaymentMstBLL
    {
        public static string checkifthesessionisclosed(string strdate, string billforid, string billatId, string tenantId)
        {
            string strResult = "";
            // Both ids start as the caller's tenant; only mainparenttenant is sent to the query
            // below.
            int mainparenttenant = Convert.ToInt32(tenantId);
            int billatparenttenant = Convert.ToInt32(tenantId);
            // In centralized mode a non-null billforid becomes the tenant whose closing periods
            // are checked; otherwise the caller's own tenant is used.
            if (Convert.ToString(HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
            {
                if (billforid != null)
                {
                    mainparenttenant = Convert.ToInt32(billforid);
                }
                billatparenttenant = Convert.ToInt32(billatId);
            }
            else
            {
                mainparenttenant = Convert.ToInt32(tenantId);
            }
            String strPeiodinfos = ClsMemberBilling.getDateRange_forbillclosing(strdate);
            // The range string is split on "~~" into a from part and a to part, which become the
            // query bounds and appear in the message.
            string[] periodinfo = strPeiodinfos.Split(new string[] { "~~" }, StringSplitOptions.None);
            MySqlParameter[] paramcol = new MySqlParameter[3];
            paramcol[0] = new MySqlParameter("@brcp_tenantid", mainparenttenant);
            paramcol[1] = new MySqlParameter("@brcp_fromdate", Common.ToDateTime(periodinfo[0]));
            paramcol[2] = new MySqlParameter("@brcp_todate", Common.ToDateTime(periodinfo[1]));
            DataTable dt = new DataTable();
            dt = BPAddPaymentMstDAL.mstBillReceiptClosingPeriod_checkifexist(paramcol);
            if (dt.Rows.Count > 0)
            {
                // A null status or no matching row counts as open; only a status that converts to
                // false yields the closed message.
                if (!dt.Rows[0]["brcp_status"].Equals(DBNull.Value))
                {
                    if (!Convert.ToBoolean(dt.Rows[0]["brcp_status"]))
                    {
                        strResult = "The accounts has been closed for the period from " + periodinfo[0] + " to " + periodinfo[1] + ".Therefore no entry will be possible.";
                    }
                }
            }

            return strResult;
        }
    }
}
