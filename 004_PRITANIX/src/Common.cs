using System;
using System.Data;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;
using NORROFEN;

namespace PRITANIX
{
    public partial class Common
    {
        /// <summary>
        /// Formats a date value as "yyyy-MM-dd HH:mm:ss". Returns null for null, DBNull, empty text
        /// or anything that will not convert, and never throws.
        /// </summary>
        public static string ToDateTime(object _datetime)
        {
            string strDate = null;

            if (_datetime == null)
            {
                return null;
            }
            else if (_datetime == DBNull.Value)
            {
                return null;
            }
            else if (string.IsNullOrEmpty(Convert.ToString(_datetime)))
            {

                return null;
            }
            else
            {
                try
                {
                    // A DateTimeOffset is checked by type name because Convert.ToDateTime does not
                    // take it. Only the local DateTime part is kept, so the offset is dropped.
                    if (_datetime.GetType().ToString().ToLower() == "system.datetimeoffset")
                        strDate = ((DateTimeOffset)_datetime).DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    else
                        strDate = Convert.ToDateTime(_datetime).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception ex)
                {
                    // A value that cannot be converted gives null rather than an error.
                    strDate = null;
                }



                return strDate;
            }
        }
        /// <summary>
        /// Same rules as ToDateTime, but keeps only the date part ("yyyy-MM-dd").
        /// </summary>
        public static string ToDate(object _datetime)
        {
            string strDate = null;

            if (_datetime == null)
            {
                return null;
            }
            else if (_datetime == DBNull.Value)
            {
                return null;
            }
            else if (string.IsNullOrEmpty(Convert.ToString(_datetime)))
            {

                return null;
            }
            else
            {
                try
                {
                    if (_datetime.GetType().ToString().ToLower() == "system.datetimeoffset")
                        strDate = ((DateTimeOffset)_datetime).DateTime.ToString("yyyy-MM-dd");
                    else
                        strDate = Convert.ToDateTime(_datetime).ToString("yyyy-MM-dd");
                }
                catch (Exception ex)
                {
                    strDate = null;
                }



                return strDate;
            }
        }

        /// <summary>
        /// Rewrites the listed columns of dt in place and returns the same table. DateTime columns
        /// become formatted strings or null. Bit columns become 0 or 1. An empty table is returned
        /// untouched.
        /// </summary>
        public static DataTable FormatDataTableColumn(Dictionary<DbDataType, string[]> dicColkeyValue, DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                foreach (var clskey in dicColkeyValue.Keys)
                {
                    // This only works if the column can hold a string or null. A strongly typed
                    // DateTime column would reject the formatted text.
                    if (clskey == DbDataType.DateTime)
                    {
                        string[] dtColNames = dicColkeyValue[clskey];
                        foreach (var cl in dtColNames)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                // Unparseable values turn into null here, so the original value is
                                // lost.
                                dr[cl] = Common.ToDateTime(dr[cl]);
                            }
                        }
                    }
                    if (clskey == DbDataType.Bit)
                    {
                        string[] dtColNames = dicColkeyValue[clskey];
                        foreach (var cl in dtColNames)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                // Null, DBNull and empty values count as false.
                                if (string.IsNullOrEmpty(Convert.ToString(dr[cl])))
                                {
                                    dr[cl] = 0;
                                }
                                else
                                {
                                    // Only "true" or "1" count as true, case and spaces ignored.
                                    // Any other text, such as "yes", becomes 0.
                                    if (Convert.ToString(dr[cl]).Trim().ToLower() == "true" || Convert.ToString(dr[cl]).Trim().ToLower() == "1")
                                    {
                                        dr[cl] = 1;
                                    }
                                    else
                                    {
                                        dr[cl] = 0;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Column kinds understood by FormatDataTableColumn. Date is not handled there, so it
        /// leaves values as they are.
        /// </summary>
        public enum DbDataType
        {
            DateTime,
            Date,
            Bit
        }

        /// <summary>
        /// Refreshes the member's overall status from his products, inside the caller's transaction.
        /// </summary>
        public static void FunUpdateMemberStatus(int MemberId, MySqlTransaction tran)
        {
            SqlHelper.ExecuteNonQuery(tran, "FunUpdateMemberStatus", new MySqlParameter("@MemberId", MemberId));
        }

        /// <summary>
        /// Writes the member's outstanding balance (sum of his bill balances) into his enrollment row.
        /// </summary>
        public static void UpdateBalance_InMemberEnrollment(MySqlTransaction tran, int MemberId)
        {
            SqlHelper.ExecuteNonQuery(tran, "UpdateBalance_InMemberEnrollment", new MySqlParameter("@MemberId", MemberId));
        }

        /// <summary>
        /// Recomputes the bill's balance from its amount and its receipts.
        /// </summary>
        public static int UpdateBalanceInBilling(MySqlTransaction tran, int BillingId)
        {
            return Billing.UpdateBalanceInBilling(tran, new MySqlParameter[] { new MySqlParameter("@BillingId", BillingId) });
        }

        public static void UpdateBillDetailsInBilling(MySqlTransaction tran, int BillingId, int BillAtId, int BillForId)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@BillingId", BillingId),
                new MySqlParameter("@BillAtId", BillAtId),
                new MySqlParameter("@BillForId", BillForId)
            };
            SqlHelper.ExecuteNonQuery(tran, "UpdateBillDetailsInBilling", param);
        }

        public static void UpdateMemberBillingInfoAll(MySqlTransaction tran, int MemberId, int BillingId, int TenantId, int BillAtId, int BillForId, int MemberProductInfoId)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@MemberId", MemberId),
                new MySqlParameter("@BillingId", BillingId),
                new MySqlParameter("@TenantId", TenantId),
                new MySqlParameter("@BillAtId", BillAtId),
                new MySqlParameter("@BillForId", BillForId),
                new MySqlParameter("@MemberProductInfoId", MemberProductInfoId)
            };
            SqlHelper.ExecuteNonQuery(tran, "UpdateMemberBillingInfoAll", param);
        }

        public static void FunUpdateBillingAgreement(MySqlTransaction tran, int BillingId, int PackageId, int TenantId, int MemberId, int Agreement, int UserId)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@BillingId", BillingId),
                new MySqlParameter("@PackageId", PackageId),
                new MySqlParameter("@TenantId", TenantId),
                new MySqlParameter("@MemberId", MemberId),
                new MySqlParameter("@Agreement", Agreement),
                new MySqlParameter("@UserId", UserId)
            };
            SqlHelper.ExecuteNonQuery(tran, "FunUpdateBillingAgreement", param);
        }

        public static void UpdateGroupInfoContract(MySqlTransaction tran, int BillingId, string GroupName, string GroupGuid, string MemberIds, int ContractId, int MemberId, int UserId, string JSON, int TenantId, int MemberContractId)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@BillingId", BillingId),
                new MySqlParameter("@GroupName", GroupName),
                new MySqlParameter("@GroupGuid", GroupGuid),
                new MySqlParameter("@MemberIds", MemberIds),
                new MySqlParameter("@ContractId", ContractId),
                new MySqlParameter("@MemberId", MemberId),
                new MySqlParameter("@UserId", UserId),
                new MySqlParameter("@JSON", JSON),
                new MySqlParameter("@TenantId", TenantId),
                new MySqlParameter("@MemberContractId", MemberContractId)
            };
            SqlHelper.ExecuteNonQuery(tran, "UpdateGroupInfoContract", param);
        }

        public static void UpdateContractDatainContractGroup_Member(MySqlTransaction tran, int BillingId, string ContractGroupGuid, int MemberId, int MemberContractId)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@BillingId", BillingId),
                new MySqlParameter("@ContractGroupGuid", ContractGroupGuid),
                new MySqlParameter("@MemberId", MemberId),
                new MySqlParameter("@MemberContractId", MemberContractId)
            };
            SqlHelper.ExecuteNonQuery(tran, "UpdateContractDatainContractGroup_Member", param);
        }

        public static void UpdateMemerProductInfo_ForMemberType(MySqlTransaction tran, int MemberId, int BillingId, int TenantId)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@MemberId", MemberId),
                new MySqlParameter("@BillingId", BillingId),
                new MySqlParameter("@TenantId", TenantId)
            };
            SqlHelper.ExecuteNonQuery(tran, "UpdateMemerProductInfo_ForMemberType", param);
        }

        public static void Update_Member_FromMembershipRecord(MySqlTransaction tran, int MemberId, int TenantId)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@MemberId", MemberId),
                new MySqlParameter("@TenantId", TenantId)
            };
            SqlHelper.ExecuteNonQuery(tran, "Update_Member_FromMembershipRecord", param);
        }

        /// <summary>
        /// Sends the member's search record to the index of the search server (appSettings ElasticSearchURL).
        /// False when the server refuses it.
        /// </summary>
        public static bool Elastic_MemberDataUpdate(string index, int MemberId, MySqlTransaction tran)
        {
            DataTable dt = SqlHelper.ExecuteDataset(tran, "ElasticSearch_GetMemberDetails", new MySqlParameter("@MemberId", MemberId)).Tables[0];
            if (dt.Rows.Count == 0)
                return false;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.UploadString(ConfigurationManager.AppSettings["ElasticSearchURL"] + index + "/_doc/" + MemberId, "PUT", JsonConvert.SerializeObject(dt).TrimStart('[').TrimEnd(']'));
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        public static int BLL_ElasticSearch_ErrorLog(int MemberId, MySqlTransaction tran)
        {
            return MemberCommonDAL.DAL_ElasticSearch_ErrorLog(MemberId, tran);
        }

        public static string ValidateFollowup(string followuptype, string followupstatus, string callresponse, string callcomments, string callconvertibility, string followupdate, string nextfollowupdate, string expecteddate, string expectedamt, string nextdate, string contacttype)
        {
            return FollowupBLL.ValidateFollowup(followuptype, followupstatus, callresponse, callcomments, callconvertibility, followupdate, nextfollowupdate, expecteddate, expectedamt, nextdate, contacttype);
        }

        public static DataTable getTenantCurrency(int TenantId)
        {
            return SqlHelper.ExecuteDataset(DataProvider.GetConnectionString(), "getTenantCurrency", new MySqlParameter("@TenantId", TenantId)).Tables[0];
        }

        /// <summary>
        /// The page's local resource text for the key; the key itself where the page has none
        /// (or where no web request runs).
        /// </summary>
        public static string GetLocalResourceObject(string VirtualUrl, string key)
        {
            string text = null;
            try
            {
                text = Convert.ToString(System.Web.HttpContext.GetLocalResourceObject(VirtualUrl, key));
            }
            catch (Exception)
            {
            }
            return string.IsNullOrEmpty(text) ? key : text;
        }

        /// <summary>
        /// Logs a live member e-mail that has been sent and returns the log's serial number.
        /// </summary>
        public static long LogEmail(int MemberId, string Message, string subject, string TemplateId, string pagename, string tenantid, string userid, string username)
        {
            MySqlParameter[] prm = new MySqlParameter[17];
            prm[0] = new MySqlParameter("@list", MemberId);
            prm[1] = new MySqlParameter("@Emailtype", "live");
            prm[2] = new MySqlParameter("@EmailFor", "member");
            prm[3] = new MySqlParameter("@pagename", pagename);
            prm[4] = new MySqlParameter("@TemplateId", TemplateId);
            prm[5] = new MySqlParameter("@CreatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZoneConverter.GetTenantTimeZone(Convert.ToInt32(tenantid))).DateTime);
            prm[6] = new MySqlParameter("@Variables", DBNull.Value);
            prm[7] = new MySqlParameter("@TemplateText", Message);
            prm[8] = new MySqlParameter("@Subject", subject);
            prm[9] = new MySqlParameter("@HeaderFooterRequired", false);
            prm[10] = new MySqlParameter("@EMailHeader", DBNull.Value);
            prm[11] = new MySqlParameter("@EMailFooter", DBNull.Value);
            prm[12] = new MySqlParameter("@FileName", DBNull.Value);
            prm[13] = new MySqlParameter("@FilePath", DBNull.Value);
            prm[14] = new MySqlParameter("@tenantId", tenantid);
            prm[15] = new MySqlParameter("@CreatedById", userid);
            prm[16] = new MySqlParameter("@CreatedByName", username);
            return Convert.ToInt64(SqlHelper.ExecuteScalar(DataProvider.GetConnectionString(), "proc_member_Queueemail_forsendingEmail_Single", prm));
        }

        /// <summary>
        /// Sends one templated SMS to the member through the tenant's SMS provider (which logs it)
        /// and returns the serial number of that log row.
        /// </summary>
        public static long SendSMS(string mobileno, string memberid, string tenantid, string message, string userid, string templateid, string pagename, string username)
        {
            DataTable member = new DataTable();
            member.Columns.Add("Mobileno");
            member.Rows.Add(mobileno);
            PRITANIX.OTP.SMSMEMBERWrapper sms = new PRITANIX.OTP.SMSMEMBERWrapper();
            sms.MemberList = memberid;
            sms.MemberData = member;
            sms._Message = message;
            sms.Tenantid = tenantid;
            sms.UserId = userid;
            sms.TemplateID = templateid;
            sms.SendSMS();
            return Convert.ToInt64(SqlHelper.ExecuteScalar(DataProvider.GetConnectionString(), "smslogs_getlastsrno", new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@mobileno", mobileno)));
        }
    }
}
