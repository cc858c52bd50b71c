/*
 * Runs named database procedures for member records through SqlHelper and hands back a DataTable,
 * a DataSet, a scalar or a row count. Most methods open a connection from DataProvider in a using
 * block, run one procedure and return the first result table or the whole DataSet, so the
 * connection is released before the caller reads the disconnected data. Methods that take a
 * MySqlTransaction run on the caller's transaction and leave commit, rollback and disposal to the
 * caller. The only state is the procedure-name constants, so the methods can be called in any
 * order.
 */
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System;
using System.Data;

namespace NORROFEN
{
    /// <summary>
    /// Stateless static class: each public method maps one call to one database procedure, except
    /// Update_gym_membercommon_balance, which forwards to PaymentSQL.
    /// </summary>
    public class MemberCommonDAL
    {
        /// <summary>
        /// Each constant is the procedure name passed to SqlHelper. Renaming a procedure in the
        /// database means changing only its constant here.
        /// </summary>
        const string S_MEMBERCOMMON_GETALL = "memberCommon_GetAll";
        const string S_PROC_GLOBALPARAMETERS_GETALL = "Proc_GlobalParameters_GetAll";
        const string S_PROC_MEMBERCOMMON_FIELDS = "Proc_MemberCommon_Fields";
        const string S_PROC_getCountryStateAndCityData_GETALL = "Proc_getCountryStateAndCityData";
        const string S_GYM_MEMBERCOMMON_GET_DATA = "Gym_MemberCommon_Get_Data";
        const string S_PROC_GETRECEIPTDETAILSFORORIGINAL = "proc_GetReceiptDetailsForOriginal";
        /// <summary>
        /// Holds the same procedure name as S_GetMemberlanguage_sp, so Getmemberlanguage and
        /// GetMemberlanguage_DAL run the same procedure.
        /// </summary>
        const string S_GETMEMBERLANGUAGE_SP = "GetMemberlanguage_sp";
        const string S_UPDATE_GYM_MEMBERCOMMON_EMAILID = "Gym_Update_MemberCommon_Emailid";
        const string S_PROC_CLIENTREPNEW_GETALL = "proc_ClientRepNew_GetAll";
        const string S_GetAllServicesInterestedIn = "servicesInterestedIn_GetAll";
        const string S_GYM_ENQUIRYVISITED = "gym_get_enquiryVisited_New";
        const string S_GET_PROC_GYM_MEMBERCOMMON_GETSINGLE = "proc_gym_membercommon_getsingle";
        const string S_GetMemberlanguage_sp = "GetMemberlanguage_sp";
        const string S_Proc_GetReqField = "Proc_GetReqField";
        const string S_GYM_MEMBERCOMMON_UPDATEREPEATENQUIRY = "Gym_MemberCommon_UpdateRepeatEnquiry";
        const string S_GYM_ENQUIRYHISTORY_INSERT = "Gym_EnquiryHistory_Insert";
        const string S_GYM_ENQ_PROMISED_INSERT = "gym_promised_Insert";
        const string S_GYM_MEMBER_COMMON_GET = "gym_membercommon_get";
        const string S_GYM_MEMBER_SURVEY = "getMemberSurvey_forMemberSummary";
        const string S_GYM_MEMBER_GETPACKAGEDETAILS_ALL = "gym_getMemberPackageDetails_All";
        const string S_PRODUCTTYPE_GETALL_ACTIVE_NONACTIVE = "producttype_getall_active_nonactive";
        const string S_proc_Data_for_Basicinfoblock = "proc_Data_for_Basicinfoblock";
        const string S_getmobileinstalldetails = "getmobileinstalldetails";
        const string S_par_response_getsingle = "par_response_getsingle";
        const string S_par_question_getsingle = "par_question_getsingle";
        const string S_par_attachment_getsingle = "par_attachment_getsingle";
        const string S_Schedule_GetSchedule_LIST = "Schedule_GetSchedule_LIST";
        const string S_GetRelatedMembers = "GetRelatedMembers";
        const string S_AddRelatedMember = "AddRelatedMember";
        const string S_RemoveRelatedMember = "RemoveRelatedMember";
        const string S_GetBasicInfo_Followup_Data = "proc_memberAppointment_for_Basicinfoblock_returntable";
        const string S_PROC_GYMPARAM_GETALL = "proc_gymparam_getall";
        const string GETMEMBERWALLETBALANCE = "GetMemberWalletBalance";
        const string S_GETMEMBER_REGULARITY = "getmember_regularity";
        const string S_CHECKMEMBERPRODUCTINFOID_APPOINTMENT_WITHNOACTION = "check_memberproductinfoId_appointment_withNoAction";
        const string S_UpdateParq = "Proc_update_parq";
        const string S_Update_attachment_parq = "Proc_update_attachment_parq";
        const string S_PROC_CARDNO_UPDATE = "Proc_CardNo_Update";
        const string S_PROC_CARDNO_GET = "Proc_CardNo_GET";
        const string S_GETMOBCOUNTRYCODE_BY_TENANTID = "GetMobCountry_Code_ByTenantId";
        const string S_PROC_ELASTICSEARCH_ERRORLOG = "proc_ElasticSearch_Errorlog";
        const string S_PROC_GETDISCOUNTCOUPONDETAILS = "proc_getDiscountCouponDetails";

        /// <summary>
        /// Used only by Get_MemberById.
        /// </summary>
        const string S_PROC_getmemberbyid = "demo_apiproc_getmemberbyid";

        /// <summary>
        /// The three values are passed to SqlHelper in this order, so they must line up with the
        /// procedure's parameter order.
        /// </summary>
        public static DataTable MemberCommon_GetAll(int memberCommonId, int tenantid, string userid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                // Only the first result set is kept. If the procedure returns no result set,
                // Tables[0] throws IndexOutOfRangeException instead of returning an empty table.
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_MEMBERCOMMON_GETALL, memberCommonId, tenantid, userid).Tables[0];
            }
        }

        /// <summary>
        /// The caller builds the parameter array, so its names and values must match the
        /// procedure's parameters; this method forwards it unchanged.
        /// </summary>
        public static DataTable GlobalParameters_GetAll(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_GLOBALPARAMETERS_GETALL, param).Tables[0];
            }
        }

        public static DataTable MEMBERCOMMON_FIELDS(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_MEMBERCOMMON_FIELDS, param).Tables[0];
            }
        }

        /// <summary>
        /// Returns the whole DataSet rather than Tables[0], so every result set the procedure
        /// produces reaches the caller, in the order the procedure returns them.
        /// </summary>
        public static DataSet getCountryStateAndCityData(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_getCountryStateAndCityData_GETALL, param);
            }
        }

        /// <summary>
        /// Runs the same procedure as Get; the two methods return the same table for the same
        /// parameters.
        /// </summary>
        public static DataTable MemberCommon_Getdata(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GYM_MEMBERCOMMON_GET_DATA, param).Tables[0];
            }
        }

        /// <summary>
        /// Keeps every result set, so callers index the returned tables by the procedure's output
        /// order.
        /// </summary>
        public static DataSet GetReceiptDetailsForOriginal(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_GETRECEIPTDETAILSFORORIGINAL, param);
            }
        }

        /// <summary>
        /// Same procedure and same result as MemberCommon_Getdata.
        /// </summary>
        public static DataTable Get(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GYM_MEMBERCOMMON_GET_DATA, param).Tables[0];
            }
        }

        public static DataTable Getmemberlanguage(MySqlParameter[] param)
        {            
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, S_GETMEMBERLANGUAGE_SP, param).Tables[0];
            }            
        }

        /// <summary>
        /// Returns the count from ExecuteNonQuery rather than a table, so callers can check whether
        /// any row was changed.
        /// </summary>
        public static int Updateemailid(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteNonQuery(con, MemberCommonDAL.S_UPDATE_GYM_MEMBERCOMMON_EMAILID, param);
            }
        }

        /// <summary>
        /// Tenant id and club travel as strings here, while other methods pass the tenant id as an
        /// int.
        /// </summary>
        public static DataTable ClientRepNew_GetAll(string tenantid, string club)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_CLIENTREPNEW_GETALL, tenantid, club).Tables[0];
            }
        }

        public static DataTable ServicesInterestedIn_GetAll(string tenantid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GetAllServicesInterestedIn, tenantid).Tables[0];
            }
        }

        public static DataTable EnquiryVisited_GetAll(string tenantid, string enquiryid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GYM_ENQUIRYVISITED, tenantid, enquiryid).Tables[0];
            }
        }

        /// <summary>
        /// Two int values, commonid then tenantid, passed positionally.
        /// </summary>
        public static DataTable get_Membercommon_Data(int commonid, int tenantid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GET_PROC_GYM_MEMBERCOMMON_GETSINGLE, commonid, tenantid).Tables[0];
            }
        }

        public static DataTable GetMemberlanguage_DAL(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GetMemberlanguage_sp, param).Tables[0];
            }
        }

        /// <summary>
        /// Takes only the tenant id, so the result is per tenant and not per member.
        /// </summary>
        public static DataTable GetReqField_DAL(int tenantid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_Proc_GetReqField, tenantid).Tables[0];
            }
        }

        /// <summary>
        /// Joins the caller's transaction and opens no connection. Convert.ToInt32 turns a null
        /// scalar into 0 and converts other numeric types that fit, but throws on DBNull.
        /// </summary>
        public static int InsertEnquiryHistory(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, MemberCommonDAL.S_GYM_ENQUIRYHISTORY_INSERT, param));
        }

        /// <summary>
        /// The (int) cast unboxes, so it works only when the scalar is a boxed Int32. A null result
        /// throws NullReferenceException, and a long or decimal throws InvalidCastException.
        /// </summary>
        public static int Gym_MemberCommon_UpdateRepeatEnquiry(MySqlTransaction tran, MySqlParameter[] param)
        {
            return (int)SqlHelper.ExecuteScalar(tran, MemberCommonDAL.S_GYM_MEMBERCOMMON_UPDATEREPEATENQUIRY, param);
        }

        /// <summary>
        /// Runs inside the caller's transaction, so the insert is undone if the caller rolls back.
        /// </summary>
        public static int SavePromised(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, MemberCommonDAL.S_GYM_ENQ_PROMISED_INSERT, param);
        }

        /// <summary>
        /// CurrentDate is sent as text rather than as a DateTime value.
        /// </summary>
        public static DataTable GetMemberCommonDetails(int memberCommonId, string tenantid, DateTime CurrentDate)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                // The fixed format uses a 24-hour clock with zero padding, so 2:07:09 PM becomes
                // "14:07:09" whatever the thread culture.
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GYM_MEMBER_COMMON_GET, memberCommonId, tenantid, CurrentDate.ToString("yyyy-MM-dd HH:mm:ss")).Tables[0];
            }
        }

        public static DataTable GetMemberSurvey(int memberCommonId, string guid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GYM_MEMBER_SURVEY, memberCommonId, guid).Tables[0];
            }
        }

        /// <summary>
        /// All ten arguments are strings, passed unconverted in exactly this order. Date text and
        /// the record count are handed to the procedure as given.
        /// </summary>
        public static DataTable Schedule_GetSchedule_Param(string MultiUserId, string MultiMemberId, string IsSchedule, string StartDate, string EndDate, string MultiPurposeId, string MultiTenantId, string MultiStatusId, string CurrentDate, string NoofRecords)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_Schedule_GetSchedule_LIST, MultiUserId, MultiMemberId, IsSchedule, StartDate, EndDate, MultiPurposeId, MultiTenantId, MultiStatusId, CurrentDate, NoofRecords).Tables[0];
            }
        }

        /// <summary>
        /// Returns every result set from the procedure, not only the first.
        /// </summary>
        public static DataSet Get_MemberPackages_All(int memberCommonId, int tenantid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GYM_MEMBER_GETPACKAGEDETAILS_ALL, memberCommonId, tenantid);
            }
        }

        public static DataTable Producttype_getall_active_nonactive_GETALL(int memberCommonId, int tenantid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PRODUCTTYPE_GETALL_ACTIVE_NONACTIVE, memberCommonId, tenantid).Tables[0];
            }
        }

        /// <summary>
        /// CurrentDate is passed as the caller's string with no formatting, unlike
        /// GetMemberCommonDetails, which formats a DateTime itself.
        /// </summary>
        public static DataSet Get_BasicInfoBlock_Getall(string memberCommonId, string tenantid, string CurrentDate)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_proc_Data_for_Basicinfoblock, memberCommonId, tenantid, CurrentDate);
            }
        }

        public static DataTable Get_MobileInstalldetails_DAL(string tenantid, string memberCommonId)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_getmobileinstalldetails, tenantid, memberCommonId).Tables[0];
            }
        }

        /// <summary>
        /// Member id comes first and tenant id second, which is the reverse of
        /// Get_MobileInstalldetails_DAL.
        /// </summary>
        public static DataTable Get_MemberParqData_DAL(int memberCommonId, int tenantid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_par_response_getsingle, memberCommonId, tenantid).Tables[0];
            }
        }

        /// <summary>
        /// The status value is passed through as given, with no checks here.
        /// </summary>
        public static DataTable Get_ParqQuestions_DAL(int tenantid, int status)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_par_question_getsingle, tenantid, status).Tables[0];
            }
        }

        public static DataTable Get_MemberParqAttachment_DAL(int memberCommonId, int tenantid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_par_attachment_getsingle, memberCommonId, tenantid).Tables[0];
            }
        }

        /// <summary>
        /// All three values are strings passed positionally, and only the first table is returned.
        /// </summary>
        public static DataTable getBasicInfo_appointment_Data_byMemberId_TenantId_DAL(string memberCommonId, string tenantid, string CurrentDate)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GetBasicInfo_Followup_Data, memberCommonId, tenantid, CurrentDate).Tables[0];
            }
        }
        /// <summary>
        /// relatedmemberid is sent along with the member id, so the procedure receives both ids in
        /// this order.
        /// </summary>
        public static DataTable GetMemberRelation_getall(int memberCommonId, string tenantid, string relatedmemberid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GetRelatedMembers, memberCommonId, tenantid, relatedmemberid).Tables[0];
            }
        }
        
        /// <summary>
        /// ExecuteScalar's result is unboxed with (int), so the procedure must return an Int32
        /// scalar. Null or another numeric type throws.
        /// </summary>
        public static int AddMemberRelation_DAL(string tenantId, string memberID, string relatedmemberid, string relationname, string userId)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return (int)SqlHelper.ExecuteScalar(con, MemberCommonDAL.S_AddRelatedMember, tenantId, memberID, relatedmemberid, relationname, userId);
            }
        }

        /// <summary>
        /// Same unboxing rule as AddMemberRelation_DAL. The relation name is not passed, so only
        /// the ids and the user reach the procedure.
        /// </summary>
        public static int RemoveMemberRelation_DAL(string tenantId, string memberID, string relatedmemberid, string userId)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return (int)SqlHelper.ExecuteScalar(con, MemberCommonDAL.S_RemoveRelatedMember, tenantId, memberID, relatedmemberid, userId);
            }
        }

        /// <summary>
        /// The tenant id is a string here, while Gymparam_Getall_Reader calls the same procedure
        /// with an int.
        /// </summary>
        public static DataSet gymparam_getall(string Class, string tenantId)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_GYMPARAM_GETALL, Class, tenantId);
            }
        }

        /// <summary>
        /// Only the member id is passed, with no tenant id.
        /// </summary>
        public static DataTable GetDigitalWalletBalance(int MemberId)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.GETMEMBERWALLETBALANCE, MemberId).Tables[0];
            }
        }

        /// <summary>
        /// Tenant id first, then member id, both ints.
        /// </summary>
        public static DataSet GetMember_Regularity_DAL(int Tenantid, int Mewmberid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GETMEMBER_REGULARITY, Tenantid, Mewmberid);
            }
        }

        /// <summary>
        /// The product-info id is a string and the status an int, passed in that order.
        /// </summary>
        public static DataTable checkAppointment_withStatusOnly(string memberproductinfoid,int statusid)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_CHECKMEMBERPRODUCTINFOID_APPOINTMENT_WITHNOACTION, memberproductinfoid, statusid).Tables[0];
            }
        }

        /// <summary>
        /// Sends the whole DataTable to the procedure as one JSON string, not one call per row,
        /// inside the caller's transaction.
        /// </summary>
        public static int Updateparq(MySqlTransaction tran, DataTable parqdata, int memberid, int tenantid)
        {
            // Json.NET writes a DataTable as an array of objects keyed by column name. One row
            // with columns QuestionId=1 and Answer="Yes" becomes
            // [{"QuestionId":1,"Answer":"Yes"}].
            string jsonparqdata = JsonConvert.SerializeObject(parqdata);

            // Parameters are named, so these names must match the procedure's parameter names;
            // their order here does not matter.
            MySqlParameter[] param =
            {   new MySqlParameter("p_jsonparqdata", jsonparqdata),                
                new MySqlParameter("p_memberid", memberid),
                new MySqlParameter("p_tenantid", tenantid)                
            };

            // A null scalar becomes 0 and DBNull throws, as in InsertEnquiryHistory.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, MemberCommonDAL.S_UpdateParq, param));
        }

        /// <summary>
        /// Same JSON-in-one-parameter pattern as Updateparq, applied to the attachment table and
        /// its own procedure.
        /// </summary>
        public static int UpdateparqAttachment(MySqlTransaction tran, DataTable attachmentparqdata, int memberid, int tenantid)
        {
            string jsonattachmentparqdata = JsonConvert.SerializeObject(attachmentparqdata);

            MySqlParameter[] param =
            {   new MySqlParameter("p_jsonattachmentparqdata", jsonattachmentparqdata),
                new MySqlParameter("p_memberid", memberid),
                new MySqlParameter("p_tenantid", tenantid)                
            };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, MemberCommonDAL.S_Update_attachment_parq, param));
        }

        /// <summary>
        /// Takes every value as a string and converts it before the call. A null or empty string
        /// becomes a database NULL rather than a default value.
        /// </summary>
        public static int UpdateCardNo(string cardval, string memberid, string tenantid, string updatedby, string currentdate)
        {
            // Stays 0 only if the procedure returns a null scalar; any exception leaves the method
            // before the return.
            int i = 0;
            try
            {
                using (MySqlConnection con = DataProvider.GetConnection())
                {
                    // Member id and card number are sent as text, while tenant id and updated-by
                    // are parsed to int and the date with Convert.ToDateTime under the current
                    // culture. So "12" becomes 12 and "" becomes NULL, but "abc" throws
                    // FormatException before the procedure runs. The old card number is always
                    // NULL.
                    MySqlParameter[] param =
                    {
                        new MySqlParameter("par_NewCardNo", (!string.IsNullOrEmpty(cardval) ? cardval : (object)DBNull.Value)),
                        new MySqlParameter("par_OldCardNo", (object)DBNull.Value),
                        new MySqlParameter("par_MemberId", (!string.IsNullOrEmpty(memberid) ? memberid : (object)DBNull.Value)),
                        new MySqlParameter("par_TenantId", (string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid))),
                        new MySqlParameter("par_UpdatedBy", (string.IsNullOrEmpty(updatedby) ? (object)DBNull.Value : Convert.ToInt32(updatedby))),
                        new MySqlParameter("par_CurrentDate", (string.IsNullOrEmpty(currentdate) ? (object)DBNull.Value : Convert.ToDateTime(currentdate)))
                   };
                    // Runs on its own connection, not a transaction, so the update commits
                    // independently of any caller transaction.
                    i = Convert.ToInt32(SqlHelper.ExecuteScalar(con, MemberCommonDAL.S_PROC_CARDNO_UPDATE,param));
                }
            }
            catch (Exception e)
            {
                // Exceptions, including conversion failures from the parameter list, reach the
                // caller; nothing is swallowed.
                throw e;
            }
            return i;
        }

        /// <summary>
        /// Same empty-to-NULL and int-parsing rules for member and tenant id as UpdateCardNo.
        /// </summary>
        public static string GetCardNumber(string memberid, string tenantid)
        {
            string Cardnumber;
            try
            {
                using (MySqlConnection con = DataProvider.GetConnection())
                {
                    MySqlParameter[] param =
                    {
                        new MySqlParameter("par_MemberId", (!string.IsNullOrEmpty(memberid) ? memberid : (object)DBNull.Value)),
                        new MySqlParameter("par_TenantId", (string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid)))
                    };
                    // Convert.ToString turns a null scalar into an empty string, so callers get ""
                    // rather than null when no value comes back.
                    Cardnumber = Convert.ToString(SqlHelper.ExecuteScalar(con, MemberCommonDAL.S_PROC_CARDNO_GET, param));
                }
            }
            catch (Exception e)
            {
                // Any failure propagates, so Cardnumber is always assigned when the return is
                // reached.
                throw e;
            }
            return Cardnumber;
        }

        /// <summary>
        /// The caller supplies the parameter array, which is forwarded unchanged.
        /// </summary>
        public static DataTable getMobileCountry_Code_ByTenantId(MySqlParameter[] param)
        {
            // The empty table is returned only if it is never overwritten, which cannot happen:
            // the call either assigns a result or throws.
            DataTable result = new DataTable();
            try
            {
                using (MySqlConnection con = DataProvider.GetConnection())
                {
                    result = SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_GETMOBCOUNTRYCODE_BY_TENANTID, param).Tables[0];
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Works with or without a transaction. Passing null opens and disposes its own connection;
        /// passing a transaction makes the write part of the caller's unit of work.
        /// </summary>
        public static int DAL_ElasticSearch_ErrorLog(int MemberId, MySqlTransaction tran = null)
        {
            // With no transaction the write commits on its own, even if the caller later fails.
            if (tran == null)
            {
                using (MySqlConnection con = DataProvider.GetConnection())
                {
                    return SqlHelper.ExecuteNonQuery(con, S_PROC_ELASTICSEARCH_ERRORLOG, MemberId);
                }
            }
            else
            {
                // Uses the transaction's connection, so a rollback by the caller also undoes this
                // log write.
                return SqlHelper.ExecuteNonQuery(tran, S_PROC_ELASTICSEARCH_ERRORLOG, MemberId);
            }
        }

        /// <summary>
        /// Returns a live reader rather than a filled table, and there is no using block, so the
        /// caller must dispose the reader.
        /// </summary>
        public static MySqlDataReader Gymparam_Getall_Reader(string Class, int tenantId)
        {
            // Builds the connection from DataProvider.GetConnectionString instead of
            // GetConnection, and passes tenantId as an int.
            return SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), MemberCommonDAL.S_PROC_GYMPARAM_GETALL, Class, tenantId);
        }

        /// <summary>
        /// Forwards the caller's parameter array and returns only the first result table.
        /// </summary>
        public static DataTable Get_MemberById(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_getmemberbyid, param).Tables[0];
            }
        }

        /// <summary>
        /// Unlike the other methods, reads through the connection from
        /// GetReadReplicaConnection_othermodules.
        /// </summary>
        public static DataTable getDiscountCouponDetails(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetReadReplicaConnection_othermodules())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_PROC_GETDISCOUNTCOUPONDETAILS, param).Tables[0];
            }
        }

        /// <summary>
        /// Constant placement does not matter in C#, so this one can sit beside its only user.
        /// </summary>
        const string S_gettotalpaymentforonemember = "gettotalpaymentforonemember";

        /// <summary>
        /// Tenant id comes before member id, both as strings.
        /// </summary>
        public static DataTable GetTotalpaymentforOneMemberFor_dal(string tenantid, string memberCommonId)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, MemberCommonDAL.S_gettotalpaymentforonemember, tenantid, memberCommonId).Tables[0];
            }
        }

        /// <summary>
        /// The same procedure as PaymentSQL.update_Member_Common_balance, inside the caller's transaction.
        /// </summary>
        public static int Update_gym_membercommon_balance(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Adds no logic of its own: it returns whatever
            // PaymentSQL.update_Member_Common_balance returns for the same transaction and
            // parameters.
            return PaymentSQL.update_Member_Common_balance(tran, param);
        }
    }
}
