/*
 * Wraps the freeze workflow's database calls. Each method turns ids and dates, often passed as
 * strings, into a MySqlParameter array and hands it to FreezeDAL or SqlHelper, returning a
 * DataTable, DataSet, int or JSON string. Reads cover a member's products, freeze history and
 * settings, plus validation lookups for overlaps, appointments and club attendance. Writes take
 * the caller's MySqlTransaction, so a freeze insert, status change, expiry update and history row
 * can commit or roll back together. The class keeps no state; FreezeStatus, GetFreezeRecordType,
 * GetAppoinment and OverllapCheckWithfroozenMembership work only in memory on the values passed
 * in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using CylaRio;
using NORROFEN;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;




namespace PRITANIX
{
    public class FreezeBLL
    {
        /// <summary>
        /// Check freeze additional payment for billid
        /// </summary>
        public static bool CheckFreezeAdditionalPayment(string billingid, string tenantid)
        {
            // Stays false unless the DAL reports exactly one match below.
            bool returnobj = false;
            int result = 0;
            // Null or empty ids become DBNull so the procedure receives SQL NULL; any other text
            // goes through Convert.ToInt32, so "12" becomes 12 while "abc" throws FormatException
            // before the database is reached. The same empty-to-NULL rule recurs throughout the
            // class.
            MySqlParameter[] parameter = {
                new MySqlParameter("@Billid", (string.IsNullOrEmpty(Convert.ToString(billingid)) ? DBNull.Value : (object)Convert.ToInt32(billingid))),
                new MySqlParameter("@TenantId", (string.IsNullOrEmpty(Convert.ToString(tenantid)) ? DBNull.Value : (object)Convert.ToInt32(tenantid)))
                };
            result = FreezeDAL.CheckFreezeAdditionalPayment(parameter);
            // Only a result of exactly 1 maps to true; 0, 2 or any other value returns false.
            if (result == 1)
            {
                returnobj = true;
            }
            return returnobj;
        }


        /// <summary>
        /// Returns four JSON fragments joined by the "#@@@#" separator, always in this order:
        /// product rows, freezing fee rows, configuration rows and freeze step rows. Callers split
        /// on the separator and rely on the positions. When the DataSet has no tables, all four
        /// parts stay empty and the result is just the three separators, "#@@@##@@@##@@@#".
        /// </summary>
        public static string GetMemberProducts(int MemberId, int TenantId, string memberproductinfoid)
        {
            DataTable dtSales = new DataTable();
            DataSet ds = new DataSet();
            string displayProductInfoJson = "";
            string displayProductInfoJsonAdeepen = "";
            string displayProductInfoJsonConfig = "";
            string displayProductInfoJsonfreezestep = "";
            MySqlParameter[] parameter = { new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@TenantId", TenantId), new MySqlParameter("@memberproductinfoid", (string.IsNullOrEmpty(Convert.ToString(memberproductinfoid)) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid))) };
            // The same DAL call also feeds GetMember_Products, which keeps only the first table.
            ds = FreezeDAL.GetMemberProductForFreeze(parameter);
            // Once any table is present, the code below indexes tables 1 to 3 as well, so the
            // procedure must return at least four result sets whenever it returns one.
            if (ds.Tables.Count > 0)
            {
                // The product table is serialized even when it has no rows, giving "[]" rather
                // than a placeholder.
                displayProductInfoJson = JsonConvert.SerializeObject(ds.Tables[0]);
                if (ds.Tables[1].Rows.Count > 0)
                {
                    // A filled table serializes as a JSON array of row objects.
                    displayProductInfoJsonAdeepen = JsonConvert.SerializeObject(ds.Tables[1]);
                }
                else
                {
                    // An empty fee table is replaced by a KeyValuePair, which Json.NET writes as
                    // an object with Key 0 and the message as Value. The caller therefore gets an
                    // object instead of an array and can show the message.
                    displayProductInfoJsonAdeepen = JsonConvert.SerializeObject(new KeyValuePair<int, string>(0, "Freezing Fees has not been configured in additional payment master"));
                }
                if (ds.Tables[2].Rows.Count > 0)
                {
                    displayProductInfoJsonConfig = JsonConvert.SerializeObject(ds.Tables[2]);
                }
                else
                {
                    // Same placeholder shape with an empty message, so the third part is never an
                    // empty string once tables exist.
                    displayProductInfoJsonConfig = JsonConvert.SerializeObject(new KeyValuePair<int, string>(0, ""));
                }
                if (ds.Tables[3].Rows.Count > 0)
                {
                    displayProductInfoJsonfreezestep = JsonConvert.SerializeObject(ds.Tables[3]);
                }
                else
                {
                    // The freeze step part follows the same rule as the configuration part.
                    displayProductInfoJsonfreezestep = JsonConvert.SerializeObject(new KeyValuePair<int, string>(0, ""));
                }
            }
            // The separator must not appear inside any serialized table value, or the caller's
            // split would return more than four parts.
            return displayProductInfoJson + "#@@@#" + displayProductInfoJsonAdeepen + "#@@@#" + displayProductInfoJsonConfig + "#@@@#" + displayProductInfoJsonfreezestep;
        }

        /// <summary>
        /// Returns the freeze history as a JSON array, or an empty string when the DAL returns no
        /// tables.
        /// </summary>
        public static string GetFreezedProductHistory(int MemberId, int TenantId, string memberproductinfoid)
        {
            DataTable dtSales = new DataTable();
            DataSet ds = new DataSet();
            string displayProductInfoJson = "";
            MySqlParameter[] parameter = { new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@TenantId", TenantId), new MySqlParameter("@memberproductinfoid", (string.IsNullOrEmpty(Convert.ToString(memberproductinfoid)) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid))) };
            ds = FreezeDAL.GetMemberProductFreezeHistory(parameter);
            if (ds.Tables.Count > 0)
            {
                // Only the first table is serialized; any further result sets are ignored.
                displayProductInfoJson = JsonConvert.SerializeObject(ds.Tables[0]);
            }
            return displayProductInfoJson;
        }

        /// <summary>
        /// Passes the proposed freeze window and freeze id to the validation procedure and hands
        /// the DataTable itself back to the caller. Parameter names here carry a p_ prefix for
        /// member, tenant and user, unlike the other lookups.
        /// </summary>
        public static DataTable GetMemberProductInfo_ForFreeze_validation(int MemberId, int TenantId, string memberproductinfoid, int userid, DateTime FreezeFromDate, DateTime FreezeToDate, int freezeid)
        {
            DataTable dtSales = new DataTable();
            string displayProductInfoJson = "";
            MySqlParameter[] parameter = {   new MySqlParameter("@p_MemberId", MemberId), 
                                           new MySqlParameter("@p_TenantId", TenantId), 
                                           new MySqlParameter("@memberproductinfoid", (string.IsNullOrEmpty(Convert.ToString(memberproductinfoid)) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid))), 
                                           new MySqlParameter("@p_userId", userid), 
                                           new MySqlParameter("@FreezeFromDate", FreezeFromDate), 
                                           new MySqlParameter("@FreezeToDate", FreezeToDate),
                                           new MySqlParameter("@freezeid", freezeid)

            };
            dtSales = FreezeDAL.GetMemberProductInfo_ForFreeze_validation(parameter);
            displayProductInfoJson = JsonConvert.SerializeObject(dtSales);
            return dtSales;
        }


        /// <summary>
        /// Returns only the first table of the same DataSet that GetMemberProducts serializes in
        /// full.
        /// </summary>
        public static DataTable GetMember_Products(int MemberId, int TenantId)
        {
            DataTable dtSales = new DataTable();
            DataSet ds = new DataSet();
            MySqlParameter[] parameter = { new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@TenantId", TenantId) };
            ds = FreezeDAL.GetMemberProductForFreeze(parameter);
            return ds.Tables[0];
        }

        /// <summary>
        /// Insert into MemberProduct_Freeze
        /// </summary>
        public static int SaveFreeze(string memberproductinfoid, int memberid, string grouppaymentid, int FreezedDays, DateTime freezefromdate, DateTime freezetodate, int userid, long BillId, int tenantid, string comments, string freezestatus, int prodid, int packid, int campid, DateTime currentdate, MySqlTransaction tran)
        {
            // Holds the DAL's return value, which is passed back unchanged.
            int ret = 0;
            // Parameter names have no "@" prefix. memberproductinfoid and grouppaymentid are sent
            // as the raw strings, without the empty-to-NULL conversion used elsewhere.
            MySqlParameter[] parameter = {
                                         new MySqlParameter("prfr_CustomerId", memberid),
                                         new MySqlParameter("prfr_ProductId", prodid),
                                         new MySqlParameter("prfr_FreezFromDate", freezefromdate),
                                         new MySqlParameter("prfr_FreezToDate", freezetodate),
                                         new MySqlParameter("prfr_CreatedBy", userid),
                                         new MySqlParameter("prfr_UpdatedBy", null),
                                         new MySqlParameter("prfr_CreatedDate", System.DateTime.Today),
                                         new MySqlParameter("prfr_UpdatedDate", null),
                                         new MySqlParameter("prfr_PackageId", packid),
                                         new MySqlParameter("prfr_CampaginId", campid),
                                         new MySqlParameter("prfr_tenantId", tenantid),
                                         new MySqlParameter("prfr_Status", freezestatus),
                                         new MySqlParameter("prfr_Comments", comments),
                                         new MySqlParameter("prfr_MemberProductInfoId", memberproductinfoid),
                                         new MySqlParameter("prfr_GroupPaymentId", grouppaymentid),
                                         new MySqlParameter("prfr_Billid", BillId)
                                     };
            // The caller's transaction is passed through, so this insert commits or rolls back
            // with the caller's other writes.
            ret = FreezeDAL.MemberProduct_Freeze_Insert(tran, parameter);
            return ret;
        }

        /// <summary>
        /// update memberproduct expirydate
        /// </summary>
        public static int FreezedProductInfo_update(string memberproductinfoid, int tenantid, int status, DateTime NewExpiryDate, MySqlTransaction tran)
        {
            int ret = 0;
            // The product info id stays a string here, while the tenant id is already an int.
            MySqlParameter[] parameter = {
                                         new MySqlParameter("par_Mepi_MemberProductInfoId", memberproductinfoid),
                                         new MySqlParameter("par_Mepi_tenantId", tenantid),
                                         new MySqlParameter("par_status", (status == 0 ? DBNull.Value : (object)Convert.ToInt32(status))),
                                         new MySqlParameter("par_Mepi_ExpiryDate", Common.ToDateTime(NewExpiryDate))
                                     };
            ret = FreezeDAL.FreezedProductInfo_update(tran, parameter);
            return ret;
        }

        /// <summary>
        /// Classifies a freeze by comparing CurrentDate with its window. The switch on true tests
        /// the cases in order and the first match wins. Example with FromDate on day 1, ToDate on
        /// day 31 and minfreezedays 7: day 31 or later is "completed"; any day before day 1 is
        /// "scheduled"; day 5 gives 4 elapsed days, and since 7 &gt;= 4 it is "Underway"; day 20
        /// gives 19 days, so "In Progress".
        /// </summary>
        public static string FreezeStatus(int tenantId, DateTime ToDate, DateTime FromDate, int minfreezedays,DateTime CurrentDate)
        {
            int freezedays = 0;
            var d1 = CurrentDate;
            string status = "In Progress";
            switch (true)
            {
                // Checked first, so a current date on or after ToDate is "completed" even if
                // FromDate were later. The comparison includes time of day.
                case bool _ when (DateTime.Compare(d1, ToDate) >= 0):
                    status = ("completed");
                    break;
                // Strictly later FromDate only; a current date equal to FromDate falls through to
                // the next case with 0 elapsed days.
                case bool _ when (DateTime.Compare(FromDate, d1) > 0):
                    status = ("scheduled");
                    break;
                // After the two earlier cases, this case matches when the current date is on or
                // after FromDate and before ToDate. Elapsed days up to minfreezedays give
                // "Underway".
                case bool _ when (DateTime.Compare(d1, FromDate) >= 0):
                    // TimeSpan.Days counts whole days only, so 4 days and 23 hours counts as 4.
                    freezedays = (d1 - FromDate).Days;
                    // The comparison is inclusive, so exactly minfreezedays elapsed still gives
                    // "Underway".
                    if (minfreezedays >= freezedays)
                    {
                        status = ("Underway");
                    }
                    else
                    {
                        status = ("In Progress");
                    }
                    break;
            }
            // If no case matches, the initial "In Progress" is returned.
            return status;
        }

        /// <summary>
        /// Only member, tenant and optionally the product info id carry values; every other filter
        /// is passed as null. Omitting MemberProductInfo leaves that filter null too.
        /// </summary>
        public static DataTable GetMemberProductFreezeHistory(int memberid, int tenantid, int? MemberProductInfo = null)
        {
            MySqlParameter[] parameter = {
                                         new MySqlParameter("p_prfr_id", null),
                                         new MySqlParameter("p_prfr_CustomerId", memberid),
                                         new MySqlParameter("p_prfr_ProductId", null),
                                         new MySqlParameter("p_prfr_FreezFromDate", null),
                                         new MySqlParameter("p_prfr_FreezToDate",null),
                                         new MySqlParameter("p_prfr_CreatedBy",null),
                                         new MySqlParameter("p_prfr_UpdatedBy", null),
                                         new MySqlParameter("p_prfr_CreatedDate", null),
                                         new MySqlParameter("p_prfr_UpdatedDate", null),
                                         new MySqlParameter("p_prfr_PackageId", null),
                                         new MySqlParameter("p_prfr_CampaginId", null),
                                         new MySqlParameter("p_prfr_tenantId", tenantid),
                                         new MySqlParameter("p_prfr_Status", null),
                                         new MySqlParameter("p_prfr_MemberProductInfoId", MemberProductInfo),
                                         new MySqlParameter("p_prfr_GroupPaymentId", null),
                                     };
            return FreezeDAL.Get_FreezedProd_byMemberid(parameter);
        }


        /// <summary>
        /// Reads the "cancel freeze" global setting and returns true only when its value is "yes"
        /// in any letter case. The argument is sent as the TenantId parameter.
        /// </summary>
        public static bool CancreateFreez(int billforid)
        {
            MySqlParameter[] sqlCancelFreeze = {new MySqlParameter("prm_Status", "active"),
                                             new MySqlParameter("PRM_Class", "cancel freeze"),
                                             new MySqlParameter("TenantId", billforid)};
            // Runs proc_GlobalSetting directly through SqlHelper on a connection from
            // DataProvider, outside FreezeDAL and without any transaction.
            DataTable dtglobalsettings = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "proc_GlobalSetting", sqlCancelFreeze).Tables[0];
            if (dtglobalsettings.Rows.Count == 0)
                throw new Exception("Cancel Freeze not configured in" + billforid.ToString() + "- Global setting");
            // Only the first row is read. A DBNull value turns into an empty string through
            // ToString and so gives false.
            return dtglobalsettings.Rows[0]["prm_value"].ToString().ToLower() == "yes";
        }

        public static DataTable getFreez_freezid(int freezid)
        {
            // Returns the first table of the result for one freeze id.
            return SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Proc_getFreezebyFreezeid",
           new MySqlParameter("P_Freezeid", freezid)).Tables[0];
        }

        /// <summary>
        /// Item1 of the tuple is the new from date and Item2 is the new to date. A null tuple
        /// throws NullReferenceException while the array is built, before any database call.
        /// </summary>
        public static int MemberProduct_Freeze_Status_update(MySqlTransaction tran,int freezid,int tenantid,string status,string comments,Tuple<DateTime,DateTime> fromNtodate)
        {
            MySqlParameter[] parameter = {
                                         new MySqlParameter("prfr_Id", freezid),
                                         new MySqlParameter("prfr_tenantId", tenantid),
                                         new MySqlParameter("prfr_Status", status),
                                         new MySqlParameter("prfr_Comments", comments),
                                         new MySqlParameter("prfr_FreezToDate", fromNtodate.Item2),
                                         new MySqlParameter("prfr_FreezFromDate", fromNtodate.Item1)
                                         };
            return FreezeDAL.MemberProduct_Freeze_Status_update(tran, parameter);
        }

        /// <summary>
        /// Maps an event key to the label stored in freeze history. Matching ignores case, so
        /// "StopFreeze" and "stopfreeze" give the same label.
        /// </summary>
        public static string GetFreezeRecordType(string type)
        {
            try
            {
                Dictionary<string, string> list = new Dictionary<string, string>
                {
                    { "changefreeze","Freeze Date Change" },
                    { "stopfreeze","Freeze Stop" },
                    { "cancelfreeze","Freeze Cancelled" },
                    { "createfreeze","Freeze Created" }
                };
                // A null type throws NullReferenceException from ToLower. Any key outside the four
                // throws "Unknown Freeze Type".
                if (list.TryGetValue(type.ToLower(), out string val)) return val;
                else throw new Exception("Unknown Freeze Type");
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so callers see the same exception the
                // try block raised.
                throw;
            }
        }

        /// <summary>
        /// Writes a history row for a freeze inside the caller's transaction.
        /// </summary>
        public static int MemberProduct_Freeze_History_insert(MySqlTransaction tran,int freezid,string _event)
        {
            MySqlParameter[] parameter = {
                                         new MySqlParameter("prfr_Id", freezid),
                                         new MySqlParameter("p_recordfrom", GetFreezeRecordType(_event))
                                         };
            return FreezeDAL.MemberProduct_Freeze_History_Insert(tran, parameter);
        }

        /// <summary>
        /// Sends the new expiry date and status together with the product info id, inside the
        /// caller's transaction.
        /// </summary>
        public static int Update_Mepi_IncAttempt(MySqlTransaction tran,int Mepi_Id,DateTime expirydate,int status)
        {
            MySqlParameter[] parameter = {
                                         new MySqlParameter("p_mepiid", Mepi_Id),
                                         new MySqlParameter("p_mepi_expirydate", expirydate),
                                         new MySqlParameter("p_mepi_status", status)
                                         };
            return FreezeDAL.Update_Mepi_IncAttempt(tran, parameter);
        }

        /// <summary>
        /// Sends only the product info id, inside the caller's transaction.
        /// </summary>
        public static int Update_Mepi_DecAttempt(MySqlTransaction tran, int Mepi_Id)
        {
            MySqlParameter[] parameter = {
                                         new MySqlParameter("p_mepiid", Mepi_Id)
                                         };
            return FreezeDAL.Update_Mepi_DecAttempt(tran, parameter);
        }
        
        public static DataTable GetMepi_single(int tenantid, int mepi_id)
        {
            MySqlParameter[] parameter = {
                                         new MySqlParameter("par_Mepi_tenantId", tenantid),
                                         new MySqlParameter("par_Mepi_MemberProductInfoId", mepi_id),
                                         new MySqlParameter("par_Mepi_MemberId", DBNull.Value)
                                         };
            return FreezeDAL.GetMepi_single(parameter);
        }

        /// <summary>
        /// Looks up the freeze window for a bill, member and contract inside the caller's
        /// transaction, using the empty-to-NULL rule for all three ids.
        /// </summary>
        public static DataTable getcancelfreezefromandtodate(string billId, string memberid, string mcontractid, MySqlTransaction trans)
        {
            DataTable dtresult = new DataTable();
            try
            {
                MySqlParameter[] param =
                 {
                    new MySqlParameter("@Billid", (string.IsNullOrEmpty(billId) ? DBNull.Value : (object)Convert.ToInt32(billId))),
                    new MySqlParameter("@memberid", (string.IsNullOrEmpty(memberid) ? DBNull.Value : (object)Convert.ToInt32(memberid))),
                    new MySqlParameter("@mcontractid", (string.IsNullOrEmpty(mcontractid) ? DBNull.Value : (object)Convert.ToInt32(mcontractid)))

                };
                // Conversion errors such as FormatException and DAL errors all reach the caller
                // through the catch below.
                dtresult = FreezeDAL.getcancelfreezefromandtodate(param, trans);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return dtresult;
        }

        /// <summary>
        /// Fetches membership rows inside the caller's transaction. Each empty id is sent as NULL,
        /// so that filter is left unset.
        /// </summary>
        public static DataTable GetMembership(string memberid, string memberproductinfoid, string companyId, MySqlTransaction trans)
        {
            DataTable dtresult = new DataTable();
            
                try
                {
                    MySqlParameter[] param = {
                                        new MySqlParameter("@memberId", string.IsNullOrEmpty(memberid) ? DBNull.Value : (object)Convert.ToInt32(memberid)),
                                        new MySqlParameter("@memberproductinfoid", string.IsNullOrEmpty(memberproductinfoid) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid)),
                                        new MySqlParameter("@companyId", string.IsNullOrEmpty(companyId) ? DBNull.Value : (object)Convert.ToInt32(companyId))
                                      };
                    dtresult = FreezeDAL.GetMembership(param, trans);
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }
            return dtresult;
        }

        /// <summary>
        /// Returns a DataSet of appointments for a member's product between two dates, with both
        /// dates sent as "yyyy-MM-dd HH:mm:ss" strings rather than DateTime values.
        /// </summary>
        public static DataSet checkAppoinment(string memberid, string memberproductinfoid, string startdate, string enddate)
        {
            DataSet dtresult = new DataSet();
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberid", string.IsNullOrEmpty(memberid) ? DBNull.Value : (object)Convert.ToInt32(memberid)),
                                    new MySqlParameter("@memberproductinfoid", string.IsNullOrEmpty(memberproductinfoid) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid)),
                                    new MySqlParameter("@startdate", (string.IsNullOrEmpty(startdate) ? DBNull.Value : (object)Convert.ToDateTime(startdate).ToString("yyyy-MM-dd HH:mm:ss"))),
                                    new MySqlParameter("@enddate", (string.IsNullOrEmpty(enddate) ? DBNull.Value : (object)Convert.ToDateTime(enddate).AddHours(23).AddMinutes(59).AddSeconds(59).ToString("yyyy-MM-dd HH:mm:ss")))

                                  };
                dtresult = FreezeDAL.checkAppoinment(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtresult;

        }

        /// <summary>
        /// Uses the same parameters and end-of-day widening as checkAppoinment but returns a single
        /// DataTable of attended appointments.
        /// </summary>
        public static DataTable checkAttendedAppoinment(string memberid, string memberproductinfoid, string startdate, string enddate)
        {
            DataTable dtresult = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberid", string.IsNullOrEmpty(memberid) ? DBNull.Value : (object)Convert.ToInt32(memberid)),
                                    new MySqlParameter("@memberproductinfoid", string.IsNullOrEmpty(memberproductinfoid) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid)),
                                    new MySqlParameter("@startdate", (string.IsNullOrEmpty(startdate) ? DBNull.Value : (object)Convert.ToDateTime(startdate).ToString("yyyy-MM-dd HH:mm:ss"))),
                                    new MySqlParameter("@enddate", (string.IsNullOrEmpty(enddate) ? DBNull.Value : (object)Convert.ToDateTime(enddate).AddHours(23).AddMinutes(59).AddSeconds(59).ToString("yyyy-MM-dd HH:mm:ss")))

                                  };
                dtresult = FreezeDAL.checkAttendedAppoinment(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtresult;

        }

        /// <summary>
        /// Dates go through as DateTime values without end-of-day widening, so a date-only end
        /// string means midnight at the start of that day.
        /// </summary>
        public static DataTable CheckFreezePriodOverlaping(string memberId, string memberproductinfoid, string freezefromdate, string freezetodate)
        {
            DataTable dtresult = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberId", string.IsNullOrEmpty(memberId) ? DBNull.Value : (object)Convert.ToInt32(memberId)),
                                    new MySqlParameter("@memberproductinfoid", string.IsNullOrEmpty(memberproductinfoid) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid)),
                                    new MySqlParameter("@freezefromdate", string.IsNullOrEmpty(freezefromdate) ? DBNull.Value : (object)Convert.ToDateTime(freezefromdate)),
                                    new MySqlParameter("@freezetodate", string.IsNullOrEmpty(freezetodate) ? DBNull.Value : (object)Convert.ToDateTime(freezetodate))
                                  };
                dtresult = FreezeDAL.CheckFreezePriodOverlaping(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtresult;
        }

        /// <summary>
        /// Same parameter building as CheckFreezePriodOverlaping, sent to the attendance check
        /// instead.
        /// </summary>
        public static DataTable CheckAttendedClub(string memberId, string memberproductinfoid, string freezefromdate, string freezetodate)
        {
            DataTable dtresult = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberId", string.IsNullOrEmpty(memberId) ? DBNull.Value : (object)Convert.ToInt32(memberId)),
                                    new MySqlParameter("@memberproductinfoid", string.IsNullOrEmpty(memberproductinfoid) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid)),
                                    new MySqlParameter("@freezefromdate", string.IsNullOrEmpty(freezefromdate) ? DBNull.Value : (object)Convert.ToDateTime(freezefromdate)),
                                    new MySqlParameter("@freezetodate", string.IsNullOrEmpty(freezetodate) ? DBNull.Value : (object)Convert.ToDateTime(freezetodate))
                                  };
                dtresult = FreezeDAL.CheckAttendedClub(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtresult;
        }

        public static DataTable GetProductInfoForfreeze(string memberId, string memberproductinfoid,string startDate,string endDate)
        {
            DataTable dtresult = new DataTable();
            try
            {
                // Only the member id and product info id are sent, each by the empty-to-NULL rule.
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberId", string.IsNullOrEmpty(memberId) ? DBNull.Value : (object)Convert.ToInt32(memberId)),
                                    new MySqlParameter("@memberproductinfoid", string.IsNullOrEmpty(memberproductinfoid) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid))
                                  };
                dtresult = FreezeDAL.GetProductInfoForfreeze(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtresult;
        }

        /// <summary>
        /// Changes appointments in the given window to statusId inside the caller's transaction.
        /// The end date is not widened to the end of the day.
        /// </summary>
        public static int cancelAppoinment(string memberId, string memberproductInfoId, string startDate, string endDate, int statusId, MySqlTransaction trans)
        {
            int result = 0;
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberId", string.IsNullOrEmpty(memberId) ? DBNull.Value : (object)Convert.ToInt32(memberId)),
                                    new MySqlParameter("@memberproductInfoId", string.IsNullOrEmpty(memberproductInfoId) ? DBNull.Value : (object)Convert.ToInt32(memberproductInfoId)),
                                    new MySqlParameter("@startDate", string.IsNullOrEmpty(startDate) ? DBNull.Value : (object)Convert.ToDateTime(startDate)),
                                    new MySqlParameter("@endDate", string.IsNullOrEmpty(endDate) ? DBNull.Value : (object)Convert.ToDateTime(endDate)),
                                    new MySqlParameter("@statusId",statusId)
                                  };
                result = FreezeDAL.cancelAppoinment(param, trans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        
        /// <summary>
        /// Sends the caller's JSON string as one parameter inside the caller's transaction; the
        /// string is passed through unchanged.
        /// </summary>
        public static int ResetActivation_Expairydate_on_Freeze(string Json_mepi_Data, MySqlTransaction trans)
        {
            var result = 0;
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@mepi_jsondata", Json_mepi_Data)
                                  };
                result = FreezeDAL.ResetActivation_Expairydate_on_Freeze(param, trans);
            }
            catch (Exception ex)
            { throw ex; }
            return result;
        }

        /// <summary>
        /// Builds a new table holding the schedule, member and product info ids of each appointment
        /// row, with every row's status set to the given value. Columns added by name only are
        /// string typed, so the ints are stored as text.
        /// </summary>
        public static DataTable GetAppoinment(DataTable dtappoinment,int status)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("scheduleid");
            dt.Columns.Add("memberid");
            dt.Columns.Add("memberproductinfoid");
            dt.Columns.Add("statusid");
            // An empty source yields an empty table with the four columns. A DBNull id in the
            // source makes Convert.ToInt32 throw InvalidCastException.
            foreach (DataRow dr in dtappoinment.Rows)
            {
                DataRow drNew = dt.NewRow();
                drNew["scheduleid"] = Convert.ToInt32(dr["scheduleid"]);
                drNew["memberid"] = Convert.ToInt32(dr["memberid"]);
                drNew["memberproductinfoid"] = Convert.ToInt32(dr["memberproductinfoid"]);
                drNew["statusid"] = status;
                dt.Rows.Add(drNew);
            }
            return dt;
        }

        /// <summary>
        /// Sends the product info id, status and expiry date inside the caller's transaction and
        /// returns the resulting table.
        /// </summary>
        public static DataTable GetFreezedMepiProductInfo_update(string Mepi_MemberProductInfoId, int status, DateTime Mepi_ExpiryDate, MySqlTransaction trans)
        {
            
            DataTable dtresult = new DataTable();

            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@Mepi_MemberProductInfoId", (string.IsNullOrEmpty(Mepi_MemberProductInfoId) ? DBNull.Value : (object)Convert.ToInt32(Mepi_MemberProductInfoId))),
                                    new MySqlParameter("@status", status),
                                    new MySqlParameter("@Mepi_ExpiryDate",Mepi_ExpiryDate)
                                 };
                dtresult = FreezeDAL.GetFreezedMepiProductInfo_update(param, trans);

            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return dtresult;
        }

        /// <summary>
        /// Returns the upgrade date for a product info id, or null when the reader has no rows. The
        /// using block disposes the reader on both paths.
        /// </summary>
        public static DateTime? TryGet_Memberproductinfo_upgradedDate(int Mepi_id)
        {
            using (MySqlDataReader rdr = FreezeDAL.Get_UpgradedDate_rdr(Mepi_id))
            { 
            // Read moves to the first row when one exists. Its return value is ignored because
            // HasRows decides the outcome.
            rdr.Read();
            if (rdr.HasRows)
            {
                // Only the first row is used. A DBNull date makes Convert.ToDateTime throw
                // InvalidCastException instead of returning null.
                return Convert.ToDateTime(rdr["updg_upgradedate"]);
            }
            else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Typed counterpart of CheckAttendedClub: the values are already int and DateTime, so
        /// there is no string parsing and no NULL substitution.
        /// </summary>
        public static DataTable check_attended_club(int memberId, int memberproductinfoid, DateTime freezefromdate, DateTime freezetodate)
        {
            DataTable dtresult = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberId",(memberId)),
                                    new MySqlParameter("@memberproductinfoid",(memberproductinfoid)),
                                    new MySqlParameter("@freezefromdate",(freezefromdate)),
                                    new MySqlParameter("@freezetodate",(freezetodate))
                                 };
                dtresult = FreezeDAL.check_attended_club(param);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return dtresult;
        }

        /// <summary>
        /// Typed overlap check that also sends the freeze id along with the window.
        /// </summary>
        public static DataTable checkFreezeOverllaping(int memberId, int memberproductinfoid, DateTime freezefromdate, DateTime freezetodate,int freezeid)
        {
            DataTable dtresult = new DataTable();
            try
            {
                MySqlParameter[] param = {
                                    new MySqlParameter("@memberId",(memberId)),
                                    new MySqlParameter("@memberproductinfoid",(memberproductinfoid)),
                                    new MySqlParameter("@freezefromdate",(freezefromdate)),
                                    new MySqlParameter("@freezetodate",(freezetodate)),
                                    new MySqlParameter("@freezeid", freezeid)
                                 };
                dtresult = FreezeDAL.checkFreezeOverllaping(param);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return dtresult;
        }

        /// <summary>
        /// Same id handling as GetMembership but reads frozen memberships, inside the caller's
        /// transaction.
        /// </summary>
        public static DataTable Get_frozenMembership(string memberId, string memberproductinfoid, string companyId, MySqlTransaction trans)
        {
            DataTable dtresult = new DataTable();

            try
            {
                MySqlParameter[] param = {
                                        new MySqlParameter("@memberId", string.IsNullOrEmpty(memberId) ? DBNull.Value : (object)Convert.ToInt32(memberId)),
                                        new MySqlParameter("@memberproductinfoid", string.IsNullOrEmpty(memberproductinfoid) ? DBNull.Value : (object)Convert.ToInt32(memberproductinfoid)),
                                        new MySqlParameter("@companyId", string.IsNullOrEmpty(companyId) ? DBNull.Value : (object)Convert.ToInt32(companyId))
                                      };
                dtresult = FreezeDAL.Get_frozenMembership(param, trans);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            return dtresult;
        }

        /// <summary>
        /// Returns a three-element array: "true" or "false" as text, then the from and to dates of
        /// the matching freeze. With no match it stays {"false", "", ""}.
        /// </summary>
        public static string[] OverllapCheckWithfroozenMembership(DataTable dtfrozenMembership, DateTime activationDate, DateTime expairydate)
        {
            string[] ret_string = new string[3];
            ret_string[0] = "false";
            ret_string[1] = "";
            ret_string[2] = "";
            foreach (DataRow dr in dtfrozenMembership.Rows)
            { 
                // Tests only whether the expiry date falls inside a freeze range, with both ends
                // inclusive. A range of day 10 to day 20 with expiry on day 20 counts as a match.
                if (Convert.ToDateTime(dr["prfr_freezfromdate"]) <= expairydate && expairydate <= Convert.ToDateTime(dr["prfr_freeztodate"]))
                {
                    // Each match replaces the array, so when several rows match, the last one in
                    // table order is reported.
                    ret_string = new string[3];
                    ret_string[0] = "true";
                    // Convert.ToString formats the dates with the current culture, so callers
                    // parsing them back must use the same culture.
                    ret_string[1] = Convert.ToString(dr["prfr_freezfromdate"]);
                    ret_string[2] = Convert.ToString(dr["prfr_freeztodate"]);
                }
            }
            return ret_string;
        }

    }
}
