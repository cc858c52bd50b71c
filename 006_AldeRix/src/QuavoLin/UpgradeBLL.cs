/*
 * Computes the tax on an amount by summing the percentages of a set of tax entries, after dropping
 * entries that do not apply given where the member and the tenant are located. Both locations come
 * from stored procedure calls, each on its own short-lived connection, and only the first row of
 * each result is read. A second helper runs any stored procedure and returns its first result
 * table.
 */
using System;
using System.Linq;
using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using System.Data;
using NORROFEN;

namespace QuavoLin 
{
    class UpgradeBLL
    {
        public static decimal GetTotalTax(decimal ActualAmount, TaxDetails[] taxdetails, int memberid, int tenantid)
        {
            decimal amount = 0;
            string complaincename = "";
            int tentcountryid = 0;
            int tentstateid = 0;
            int meccountryid = 0;
            int mecstateid = 0;
            DataTable dt = new DataTable();
            DataTable tentdt = new DataTable();

            using (var conn = DataProvider.GetConnection())
            {
                dt = SqlHelper.ExecuteDataset(conn, "Gym_MemberCommon_Get_Data", memberid, tenantid).Tables[0];
            }
            using (var conn = DataProvider.GetConnection())
            {
                tentdt = SqlHelper.ExecuteDataset(conn, "proc_GetTenant_ById", tenantid).Tables[0];
            }
            // With no member row, the member country and state stay 0, so they match the tenant's
            // only if the tenant's ids are also 0.
            if (dt.Rows.Count > 0)
            {
                meccountryid = Convert.ToInt32(dt.Rows[0]["meco_addrCountry"]);
                mecstateid = Convert.ToInt32(dt.Rows[0]["meco_addrState"]);
            }
            if (tentdt.Rows.Count > 0)
            {
                // Lowercased so the comparison below ignores case; with no tenant row the name
                // stays empty and no entries are filtered.
                complaincename = Convert.ToString(tentdt.Rows[0]["ComplainceName"]).ToLower();
                tentcountryid = Convert.ToInt32(tentdt.Rows[0]["tent_Country"]);
                tentstateid = Convert.ToInt32(tentdt.Rows[0]["tent_State"]);
            }

            if (complaincename == "india")
            {
                if (meccountryid != tentcountryid)
                {
                    if (taxdetails != null)
                    {
                        // SingleOrDefault throws if more than one entry has type IGST; the filter
                        // builds a new array, so the caller's array is not changed.
                        var itemToRemove = taxdetails.SingleOrDefault(r => r.taxtype == "IGST");
                        if (itemToRemove != null)
                            taxdetails = taxdetails.Where(val => val != itemToRemove).ToArray();
                    }
                }
                else
                {
                    if (mecstateid == tentstateid)
                    {
                        if (taxdetails != null)
                        {
                            var itemToRemove = taxdetails.SingleOrDefault(r => r.taxtype == "IGST");
                            if (itemToRemove != null)
                                taxdetails = taxdetails.Where(val => val != itemToRemove).ToArray();
                        }
                    }
                    else
                    {
                        if (taxdetails != null)
                        {
                            // Same country but a different state: the CGST and SGST entries are
                            // removed and IGST is kept.
                            taxdetails = taxdetails.Where(r => r.taxtype != "CGST" && r.taxtype != "SGST").ToArray();
                        }
                    }
                }
            }

            if (taxdetails != null)
            {
                foreach (var mytax in taxdetails)
                {
                    // Each entry adds its own share: for example, an amount of 1000 with two
                    // entries at 9 gives 90 + 90 = 180.
                    amount = amount + (ActualAmount * mytax.percent) / 100;
                }
            }
            return amount;
        }
        public static DataTable GetDatatable(string ProcName, params object[] arguments)
        {
            using (var conn = DataProvider.GetConnection())
            {
                // The table is taken from the dataset before the connection is disposed on return.
                return SqlHelper.ExecuteDataset(conn, ProcName, arguments).Tables[0];
            }
        }            
    }
}	
