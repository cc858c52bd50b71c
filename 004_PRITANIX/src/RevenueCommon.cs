/*
 * Computes membership revenue figures: it builds empty DataTable schemas for revenue rows, expands
 * freeze ranges into distinct per-day dates, counts freeze days inside a date window, and derives
 * recognized, unrecognized and deferred quantities for day-based or session-based products.
 * GetTotalDeferred loads products, freeze ranges and session usage through one stored procedure
 * and stores the freeze table in the static dtFreezDetails. It then calls GetFreeDate and
 * GetSessions for each product, and these filter that loaded data. GetFreeDate reads whatever
 * GetTotalDeferred last stored, so that call must run first. Freeze days found by GetNoofFreezDay
 * are subtracted from the day counts.
 */
using CylaRio;
using NORROFEN;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace PRITANIX
{
   public class RevenueCommon
    {

        /// <summary>
        /// Freeze ranges from the second result table of the last GetTotalDeferred call. Being
        /// static, it is shared by all callers and replaced on every such call.
        /// </summary>
        public static DataTable dtFreezDetails;
        /// <summary>
        /// Returns one {"MM", "yyyy"} pair per calendar month from dtStart's month through dtEnd's
        /// month, inclusive.
        /// </summary>
        public static List<string[]> GetMonthYear(DateTime dtStart, DateTime dtEnd)
        {
            List<string[]> lstMonth = new List<string[]>();
            // AddMonths keeps dtStart's day, so the last step can pass dtEnd while still in
            // dtEnd's month; the second clause keeps that month. Example: start 15 January, end 10
            // March gives 15 Jan, 15 Feb, then 15 Mar, which is later than 10 Mar but is still
            // included. A start day of 31 is clamped to shorter months and stays clamped
            // afterwards.
            for (DateTime dt = dtStart; dt <= dtEnd || (dtEnd.Year == dt.Year && dtEnd.Month == dt.Month); dt = dt.AddMonths(1))
            {
                lstMonth.Add(new string[] { dt.ToString("MM"), dt.ToString("yyyy") });
            }

            return lstMonth;
        }

        /// <summary>
        /// Returns an empty schema for per-product monthly recognition rows; only ids, flags and
        /// the session count are typed int, and every other value is stored as a string.
        /// </summary>
        public static DataTable GetRevenueRecognitionStructure()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("MemberProductInfoId", typeof(int));
            dt.Columns.Add("Month",typeof(string));
            dt.Columns.Add("year",typeof(string));
            dt.Columns.Add("Days",typeof(string));
            dt.Columns.Add("ValidDays",typeof(string));
            dt.Columns.Add("ActiveDays",typeof(string));
            dt.Columns.Add("OldActiveDays",typeof(string));
            dt.Columns.Add("ActivationDate",typeof(string));
            dt.Columns.Add("ExpiryDate",typeof(string));
            dt.Columns.Add("ProductID",typeof(string));
            dt.Columns.Add("ProductType",typeof(string));
            dt.Columns.Add("PerDayValue",typeof(string));
            dt.Columns.Add("DiscountPerDayValue",typeof(string));
            dt.Columns.Add("OldPerDayValue",typeof(string));
            dt.Columns.Add("OldDiscountPerDayValue",typeof(string));
            dt.Columns.Add("CreatedDate",typeof(string));
            dt.Columns.Add("CreatedBy",typeof(string));
            dt.Columns.Add("IsFreez",typeof(int));
            dt.Columns.Add("TenantId",typeof(int));
            dt.Columns.Add("MemberId", typeof(int));
            dt.Columns.Add("BillNo", typeof(int));
            dt.Columns.Add("IsSessionBased", typeof(int));
            dt.Columns.Add("NoofSessions", typeof(int));

            return dt;
        }

        /// <summary>
        /// Returns the days (or sessions) recognized in impactDate's month up to impactDate, with
        /// `days` added to the elapsed day difference and freeze days removed.
        /// </summary>
        public static int GetCurrentRecognizedDays(bool isSessionBased,DataTable dtFreeze,DataTable dtOlRevenue,DateTime activationDate,DateTime expiryDate,DateTime impactDate,int days)
        {
            int recognizedDays = 0;
            if (isSessionBased)
            {
                DataView dv = new DataView(dtOlRevenue);
                // Session-based products take the stored ActiveDays for impactDate's month and
                // year instead of computing from dates.
                dv.RowFilter = "Month=" + impactDate.Month + " and Year=" + impactDate.Year;
                DataTable dtCurrentRevenue = dv.ToTable();
                if(dtCurrentRevenue.Rows.Count>0)
                {
                    // Only the first matching row is read; with no row for that month the result
                    // stays 0.
                    recognizedDays = Convert.ToInt32(dtCurrentRevenue.Rows[0]["ActiveDays"]);
                }
            }
             else
            {
                // An impactDate outside the activation–expiry window recognizes nothing and
                // returns 0. The date part of impactDate is compared with activationDate and
                // expiryDate as passed.
                if (impactDate.Date >= activationDate && impactDate.Date <= expiryDate)
                {
                    if (impactDate.Month == activationDate.Month && impactDate.Year == activationDate.Year)
                    {
                        // The count starts at activation when impact falls in the activation
                        // month. Example: activation on the 10th, impact on the 25th, days=1 gives
                        // 15+1=16, minus freeze dates from the 10th to the 25th.
                        recognizedDays = (impactDate - activationDate).Days+days;
                        recognizedDays -= GetNoofFreezDay(activationDate, impactDate, dtFreeze);
                    }
                    else
                    {
                        // In later months the count starts at the 1st of impactDate's month.
                        DateTime firstDate=new DateTime(impactDate.Year,impactDate.Month,1).Date;
                        recognizedDays = (impactDate - firstDate).Days + days;
                        recognizedDays -= GetNoofFreezDay(firstDate, impactDate, dtFreeze);
                    }
                }
            }
            return recognizedDays;
        }

        /// <summary>
        /// Returns what remains unrecognized at impactDate: remaining sessions for session-based
        /// products, otherwise days left to expiry net of freezes, or the sum of stored ActiveDays
        /// when impactDate is outside the product window.
        /// </summary>
        private int GetNonRecognizedDay(bool isSessionBased, int noOfSessions,int totalUsedSessions,DataTable dtOlRevenue,DataTable dtFreeze,DateTime impactDate,DateTime activationDate,DateTime expiryDate)
        {
            int nonRecognizedDays = 0;

            if (impactDate >= activationDate && impactDate <= expiryDate)
            {
                if (isSessionBased)
                {
                    nonRecognizedDays = noOfSessions - totalUsedSessions;
                }
                else
                {
                    // Counts days after impactDate up to expiryDate (impact on the 20th, expiry on
                    // the 30th gives 10). The freeze window passed next includes impactDate
                    // itself.
                    nonRecognizedDays = (expiryDate - impactDate).Days;
                    nonRecognizedDays -= GetNoofFreezDay(impactDate, expiryDate, dtFreeze);
                }
            }
            else
            {
                if (isSessionBased)
                {
                    nonRecognizedDays = noOfSessions - totalUsedSessions;
                }
                else
                {
                    // Outside the window, the day count is the total ActiveDays over every row of
                    // dtOlRevenue.
                    nonRecognizedDays = Convert.ToInt32(dtOlRevenue.Compute("Sum(ActiveDays)", ""));
                    
                }
            }
            return nonRecognizedDays;
        }

        /// <summary>
        /// Sums TotalUsed over the given session rows. The result is 0 for day-based products or
        /// when the table is null or empty.
        /// </summary>
        public int GetUsedSession(bool isSessionBased,DataTable sessions)
        {
            int usedSession = 0;
            if (isSessionBased)
            {
                if(sessions!=null && sessions.Rows.Count>0)
                {
                    usedSession = Convert.ToInt32(sessions.Compute("Sum(TotalUsed)", ""));
                }
            }
            return usedSession;
        }


        /// <summary>
        /// Counts rows whose FreezDate date part lies from startDate to endDate, both ends
        /// included. Each row counts once, so a repeated date would count twice; the tables built
        /// by GetFreezDate and GetFreeDate are already distinct.
        /// </summary>
        public static int GetNoofFreezDay(DateTime startDate, DateTime endDate, DataTable dtFreeze)
        {
            int freezedays = 0;
            if (dtFreeze.Rows.Count > 0)
            {
                for (int j = 0; j < dtFreeze.Rows.Count; j++)
                {
                        DateTime date = Convert.ToDateTime(dtFreeze.Rows[j]["FreezDate"]).Date;

                        if (date >= startDate.Date && date <= endDate.Date)
                        {
                            freezedays++;
                        }
                }
            }
            return freezedays;
        }

        /// <summary>
        /// Expands every prfr_FreezFromDate–prfr_FreezToDate range into one row per day. The result
        /// is an empty one-column table when the input is null or has no rows.
        /// </summary>
        public static DataTable GetFreezDate(DataTable dtFreeze)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FreezDate",typeof(DateTime));
            if (dtFreeze != null && dtFreeze.Rows.Count > 0)
            {

                DataView dv = new DataView();
                foreach (DataRow row in dtFreeze.Rows)
                {

                    DateTime startDate = Convert.ToDateTime(row["prfr_FreezFromDate"]).Date;
                    DateTime endDate = Convert.ToDateTime(row["prfr_FreezToDate"]).Date;

                    // Both ends are included, so a range from the 3rd to the 5th adds three rows;
                    // a range whose end is before its start adds none.
                    for (DateTime date = startDate; date <= endDate; date = date.AddDays(1).Date)
                    {
                        dt.Rows.Add(date);
                    }
                }
                 dv = new DataView(dt);
                // The distinct table is returned, so a date in overlapping ranges is kept once.
                dt = dv.ToTable(true, new string[] { "FreezDate" });

            }

            return dt; ;
        }

        /// <summary>
        /// Returns an empty schema for recognition rows of point-of-sale purchases, with Month,
        /// Year and Amount typed int and the per-day values typed decimal.
        /// </summary>
        public static DataTable GetRevenueRecognitionStructure_PosProduct()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("AdditionalPaymentId", typeof(int));
            dt.Columns.Add("PurchaseDate", typeof(string));
            dt.Columns.Add("ExpiryDate", typeof(string));
            dt.Columns.Add("RecognizedDate", typeof(string));
            dt.Columns.Add("Month", typeof(int));
            dt.Columns.Add("Year", typeof(int));
            dt.Columns.Add("Amount", typeof(int));
            dt.Columns.Add("DiscountAmount", typeof(string));
            dt.Columns.Add("PerDayValue", typeof(decimal));
            dt.Columns.Add("DiscountPerDayValue", typeof(decimal));
            dt.Columns.Add("CreatedDate", typeof(string));
            dt.Columns.Add("CreatedBy", typeof(int));
            dt.Columns.Add("AdditionalPaymentMasterId", typeof(int));
            dt.Columns.Add("TenantId", typeof(int));
            dt.Columns.Add("MemberId", typeof(int));
            dt.Columns.Add("BillNo", typeof(int));

            return dt;
        }

        /// <summary>
        /// Returns an empty schema holding revised actual and discount amounts and the deferred
        /// amounts carried from an upgraded product, keyed by product info id and tenant.
        /// </summary>
        public static DataTable GetMemberProductinfoRevisedAmountStructrue()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("mepi_memberproductinfoid", typeof(int));
            dt.Columns.Add("mepi_revise_actualamount", typeof(decimal));
            dt.Columns.Add("mepi_revise_discountamount", typeof(decimal));
            dt.Columns.Add("mepi_from_deferredamount", typeof(decimal));
            dt.Columns.Add("mepi_from_deferreddiscountamount", typeof(decimal));
            dt.Columns.Add("mepi_tenantId",typeof(int));
            return dt;
        }

        /// <summary>
        /// Returns the first table the data layer gives for this product info id, or null when no
        /// dataset or table comes back.
        /// </summary>
        public static DataTable GetUpgradeMemberProductinfoFromAndToDetails(int memberproductinfoid, MySqlTransaction tran = null)
        {
            DataTable product = null;
            MySqlParameter[] objParam = new MySqlParameter[1];
            objParam[0] = new MySqlParameter("p_memberproductinfoid", memberproductinfoid);

            // The optional transaction is passed straight through, so the query can run inside a
            // caller's transaction.
            DataSet ds = NORROFEN.RevenueDAL.GetUpgradeMemberProductinfoFromAndToDetails(objParam,tran);
            if (ds != null && ds.Tables.Count > 0)
            {
                product = ds.Tables[0];
            }

            return product;
        }

        /// <summary>
        /// Same per-day expansion as GetFreezDate, but its source is the freeze rows in
        /// dtFreezDetails for one product info id. dtFreezDetails must already be loaded by
        /// GetTotalDeferred.
        /// </summary>
        public static DataTable GetFreeDate(int memberProductinfoId)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FreezDate", typeof(DateTime));

            DataView dv = new DataView();
            DataView dv1 = new DataView(dtFreezDetails);
            // The id is concatenated into the filter expression as a number.
            dv1.RowFilter = "prfr_MemberProductInfoId="+memberProductinfoId;
            DataTable dtResult = new DataTable();
            dtResult = dv1.ToTable();

            foreach (DataRow row in dtResult.Rows)
            {
                DateTime startDate = Convert.ToDateTime(row["prfr_FreezFromDate"]).Date;
                DateTime endDate = Convert.ToDateTime(row["prfr_FreezToDate"]).Date;

                for (DateTime date = startDate; date <= endDate; date = date.AddDays(1).Date)
                {
                    dt.Rows.Add(date);
                }
            }
            dv = new DataView(dt);
            // The distinct table is returned, so overlapping freeze ranges do not repeat dates.
            dt = dv.ToTable(true, new string[] { "FreezDate" });

            return dt;
        }

        /// <summary>
        /// Returns a copy of the session rows whose memberproductinfoid equals the given id.
        /// </summary>
        public static DataTable GetSessions(int memberProductinfoId,DataTable dtSessions)
        {
            DataTable dt = new DataTable();
            DataView dv = new DataView(dtSessions);
            dv.RowFilter = "memberproductinfoid="+ memberProductinfoId;
            dt = dv.ToTable();
            return dt;
        }

        /// <summary>
        /// Sums the deferred value at upgradeDate for the listed product info ids. Each product's
        /// unused sessions or remaining non-frozen days are multiplied by its per-unit price.
        /// </summary>
        public static decimal GetTotalDeferred(int bill_BillingID,string membershipsid,MySqlConnection con,DateTime upgradeDate)
        {
            decimal deferred = 0;
            MySqlParameter[] objParam = new MySqlParameter[2];
            // A billing id of 0 is sent as database NULL.
            objParam[0] = new MySqlParameter("p_RevRecog",bill_BillingID==0?(object)DBNull.Value: bill_BillingID);
            objParam[1] = new MySqlParameter("p_memberproductinfoid", DBNull.Value);
            DataTable product = new DataTable();
             DataSet ds = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(con, "Proc_GetMemberProductInfo", objParam);
            product = ds.Tables[0];
            // The procedure's result tables are read by position: 0 products, 1 freeze ranges
            // (kept in the shared field for GetFreeDate), 2 session usage.
            dtFreezDetails= ds.Tables[1];
            if (product != null && product.Rows.Count > 0)
            {
                DataView dv = new DataView(product);
                // membershipsid is inserted as the body of an IN list, so it is expected as
                // comma-separated ids such as "12,15".
                dv.RowFilter = " Mepi_MemberProductInfoId in (" + membershipsid + ")";
                product = dv.ToTable();

                for (int i = 0; i < product.Rows.Count; i++)
                {
                    int memberProductinfoId = Convert.ToInt32(product.Rows[i]["Mepi_MemberProductInfoId"]);
                    DataTable dtFreez  = GetFreeDate(memberProductinfoId);
                    DataTable dtSessions = GetSessions(memberProductinfoId,ds.Tables[2]);
                    DateTime activationDate = Convert.ToDateTime(product.Rows[i]["Mepi_ActivationDate"]).Date;
                    DateTime expiryDate = Convert.ToDateTime(product.Rows[i]["Mepi_ExpiryDate"]).Date;
                    decimal packageAmount = product.Rows[i]["Mepi_ActualAmount"] == DBNull.Value ? 0 : Convert.ToDecimal(product.Rows[i]["Mepi_ActualAmount"]);
                    string billingType = Convert.ToString(product.Rows[i]["Mepi_Column33"]).ToLower();
                    // An empty billing type means "days"; any other value makes the product
                    // session-based.
                    billingType = string.IsNullOrEmpty(billingType) ? "days" : billingType.ToLower();
                    bool isSessionBased = (billingType == "days" ? false : true);
                    int noofsessions = Convert.ToInt32(product.Rows[i]["mepi_noofsession"]);
                    // Inclusive length of the product minus its freeze days. Example: activation
                    // on the 1st, expiry on the 30th, two freeze dates gives 30-2=28.
                    int days = (expiryDate.Date - activationDate.Date).Days + 1 - RevenueCommon.GetNoofFreezDay(activationDate.Date, expiryDate.Date, dtFreez);
                    // Per-unit price: amount per session, or amount per non-frozen day.
                    decimal actualPackagePerDayValue = isSessionBased==true?(packageAmount / noofsessions): (packageAmount / days);

                    if (isSessionBased)
                    {
                        int usedDays = 0;
                        if(dtSessions!=null && dtSessions.Rows.Count > 0)
                        {
                            usedDays = Convert.ToInt32(dtSessions.Compute("Sum(TotalUsed)", ""));
                        }
                        
                        // Unused sessions times price. Example: amount 2000 over 10 sessions with
                        // 3 used gives 200×7=1400.
                        deferred += actualPackagePerDayValue * (noofsessions - usedDays);
                    }
                    else
                    {
                        // An upgrade before activation defers the whole value (per-day price ×
                        // days). Otherwise it defers the inclusive days from upgradeDate to expiry
                        // less freezes in that span. Example: 3000 over 30 unfrozen days, upgrade
                        // on the 21st gives (30−21+1)×100=1000.
                        if (upgradeDate.Date < activationDate.Date)
                            deferred += (actualPackagePerDayValue * (days));
                        else
                            deferred += ((((expiryDate.Date - upgradeDate.Date).Days+1) - RevenueCommon.GetNoofFreezDay(upgradeDate.Date, expiryDate.Date, dtFreez)) * actualPackagePerDayValue);

                    }
                }
            }


            return deferred;
        }




    }
}
