using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The member form, enquiry, check-in and look-up calls of QuavoLin's MemberCommonBLL. Those NORROFEN's
    /// MemberCommonDAL already holds go to it.
    /// </summary>
    public partial class MemberCommonDAL
    {
        private const string S_PROC_GETCHECKINDATA = "GetCheckinData";
        private const string S_PROC_CHECKIN_INSERT = "Checkin_Insert";
        private const string S_PROC_CHECKININSERT = "CheckinInsert";
        private const string S_PROC_GETFREEZESTATUS_ONDATE = "GetFreezeStatus_onDate";
        private const string S_PROC_VALIDATEMEMBERSHIP_BYMEMBERPRODUCTINFOID = "ValidateMembership_ByMemberProductInfoId";
        private const string S_PROC_CHECKOTPSKIPSETTINGS = "CheckOTPskipsettings";
        private const string S_PROC_CHECKOTPSKIPSETTINGS_CHECKBOX = "CheckOTPskipsettings_checkbox";
        private const string S_PROC_CHECKOTPSKIPSETTINGS_COMPANYLEVEL = "CheckOTPskipsettings_CompanyLevel";
        private const string S_PROC_CHECKDUPLICATEMOBILENO = "CheckDuplicateMobileNo";
        private const string S_PROC_CHECKDUPLICATEMOBILENONEW = "CheckDuplicateMobileNoNew";
        private const string S_PROC_CHECKDUPLICATEMOBILENOCHANGED = "CheckDuplicateMobileNoChanged";
        private const string S_PROC_UPDATEMEMBERCOMMON = "UpdateMemberCommon";
        private const string S_PROC_UPDATEENQUIRYHISTORY = "UpdateEnquiryHistory";
        private const string S_PROC_INSERTMEMBERCOMMON = "InsertMemberCommon";
        private const string S_PROC_INSERTMEMBERCOMMON_WEBPURCHASE = "InsertMemberCommon_webpurchase";
        private const string S_PROC_INSERTMEMBERCOMMON_POS = "InsertMemberCommon_POS";
        private const string S_PROC_GETMEMBERTYPE = "GetMemberType";
        private const string S_PROC_CENTER_ASSIGNEDTOUSER_GETALL = "Center_AssignedToUser_GetAll";
        private const string S_PROC_CENTER_ASSIGNEDTOUSER_GETALL_NEW = "Center_AssignedToUser_GetAll_New";
        private const string S_PROC_CLIENTREPNEW_GETALL = "proc_ClientRepNew_GetAll";
        private const string S_PROC_MEMBERCOMMON_FIELDS_ENQUIRYPOS = "MEMBERCOMMON_FIELDS_ENQUIRYPOS";
        private const string S_PROC_GETMEMBERBYIDS = "GetMemberByIds";
        private const string S_PROC_ELASTICSEARCH_GETMEMBERDETAILS = "ElasticSearch_GetMemberDetails";
        private const string S_PROC_ELASTICSEARCH_ERRORLOG = "ElasticSearch_ErrorLog";
        private const string S_PROC_GETREFERREDBY = "GetReferredBy";
        private const string S_PROC_GETNAMEOFORGANIZATION = "GetNameOfOrganization";
        private const string S_PROC_GETLANGUAGELIST = "GetlanguageList";

        /// <summary>
        /// The reader holds its connection until the caller closes it.
        /// </summary>
        public static MySqlDataReader GetCheckinData(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_GETCHECKINDATA, param);
        }

        public static int Checkin_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Convert.ToInt32 turns a missing row into 0 and throws on NULL. Checkin_Insert and
            // CheckinInsert call different procedures.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_CHECKIN_INSERT, param));
        }

        public static int CheckinInsert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_CHECKININSERT, param));
        }

        /// <summary>
        /// This method and ValidateMembership_ByMemberProductInfoId return open readers, like
        /// GetCheckinData. Each reader holds a connection until the caller disposes it.
        /// </summary>
        public static MySqlDataReader GetFreezeStatus_onDate(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_GETFREEZESTATUS_ONDATE, param);
        }

        public static MySqlDataReader ValidateMembership_ByMemberProductInfoId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_VALIDATEMEMBERSHIP_BYMEMBERPRODUCTINFOID, param);
        }

        public static DataTable MEMBERCOMMON_FIELDS(MySqlParameter[] param)
        {
            // The NORROFEN qualification is required. Without it, MemberCommonDAL here would name
            // this class, and the call would invoke this same method again, recursing until the
            // stack overflows.
            return global::NORROFEN.MemberCommonDAL.MEMBERCOMMON_FIELDS(param);
        }

        public static DataTable CheckOTPskipsettings(MySqlParameter[] param)
        {
            // The three OTP-skip checks call separate procedures. Each returns only its first
            // result set and throws if there is none.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CHECKOTPSKIPSETTINGS, param).Tables[0];
        }

        public static DataTable CheckOTPskipsettings_checkbox(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CHECKOTPSKIPSETTINGS_CHECKBOX, param).Tables[0];
        }

        public static DataTable CheckOTPskipsettings_CompanyLevel(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CHECKOTPSKIPSETTINGS_COMPANYLEVEL, param).Tables[0];
        }

        public static DataTable GlobalParameters_GetAll(MySqlParameter[] param)
        {
            return global::NORROFEN.MemberCommonDAL.GlobalParameters_GetAll(param);
        }

        /// <summary>
        /// The members of the tenant holding this mobile number.
        /// </summary>
        public static DataTable CheckDuplicateMobileNo(int tenantid, string MobileNo)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CHECKDUPLICATEMOBILENO, new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@MobileNo", MobileNo)).Tables[0];
        }

        /// <summary>
        /// The other members of the tenant (not MemberId) holding this mobile number.
        /// </summary>
        public static DataTable CheckDuplicateMobileNoNew(int tenantid, string MobileNo, string MemberId)
        {
            // MemberId is left out of the match so the member being edited does not count against
            // its own number. It goes as a string.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CHECKDUPLICATEMOBILENONEW, new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@MobileNo", MobileNo), new MySqlParameter("@MemberId", MemberId)).Tables[0];
        }

        public static DataSet CheckDuplicateMobileNoChanged(int tenantid, string MemberId)
        {
            // Returns every result set, and callers index them by position.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CHECKDUPLICATEMOBILENOCHANGED, new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@MemberId", MemberId));
        }

        public static Int64 Member_Images_Insert(MySqlParameter[] param)
        {
            // Runs on its own connection, not in a transaction, so the image row stays even if the
            // caller's member transaction rolls back. The id is read as Int64: 0 when no row
            // returns, and InvalidCastException on NULL.
            return Convert.ToInt64(SqlHelper.ExecuteScalar(GetConnectionString(), S_PROC_MEMBER_IMAGES_INSERT, param));
        }

        public static int UpdateMemberCommon(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Returns the procedure's scalar as an int, not the affected-row count ExecuteNonQuery
            // would give. A NULL result throws.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_UPDATEMEMBERCOMMON, param));
        }

        public static int UpdateEnquiryHistory(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEENQUIRYHISTORY, param);
        }

        /// <summary>
        /// Inserts the enquiry/member row and returns its common id.
        /// </summary>
        public static int InsertMemberCommon(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERTMEMBERCOMMON, param));
        }

        public static int InsertMemberCommon_webpurchase(MySqlTransaction tran, MySqlParameter[] param)
        {
            // The web-purchase and POS inserts call their own procedures with the same
            // scalar-to-int handling.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERTMEMBERCOMMON_WEBPURCHASE, param));
        }

        public static int InsertMemberCommon_POS(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERTMEMBERCOMMON_POS, param));
        }

        public static int InsertEnquiryHistory(MySqlTransaction tran, MySqlParameter[] param)
        {
            return global::NORROFEN.MemberCommonDAL.InsertEnquiryHistory(tran, param);
        }

        public static DataTable MemberCommon_GetAll(int memberCommonId, int tenantid, string userid)
        {
            return global::NORROFEN.MemberCommonDAL.MemberCommon_GetAll(memberCommonId, tenantid, userid);
        }

        public static DataTable GetMemberType(int CommonId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBERTYPE, new MySqlParameter("@CommonId", CommonId)).Tables[0];
        }

        public static DataTable GetMemberCommonDetails(int memberCommonId, string tenantid, DateTime CurrentDate)
        {
            return global::NORROFEN.MemberCommonDAL.GetMemberCommonDetails(memberCommonId, tenantid, CurrentDate);
        }

        public static DataTable GetMemberSurvey(int memberCommonId, string guid)
        {
            return global::NORROFEN.MemberCommonDAL.GetMemberSurvey(memberCommonId, guid);
        }

        public static DataSet Get_MemberPackages_All(int memberCommonId, int tenantid)
        {
            return global::NORROFEN.MemberCommonDAL.Get_MemberPackages_All(memberCommonId, tenantid);
        }

        /// <summary>
        /// The centres assigned to the user (one page of them), and the master lists named in masCat.
        /// </summary>
        public static DataSet Center_AssignedToUser_GetAll(string userId, string tenantCity, string accountManager, string masCat, string tenantid, string tenantState, int pageid)
        {
            // All seven slots must be filled; an unset slot would stay null in the array. tenantid
            // is a string here, unlike the int tenantid of the mobile-number checks.
            MySqlParameter[] param = new MySqlParameter[7];
            param[0] = new MySqlParameter("@userId", userId);
            param[1] = new MySqlParameter("@tenantCity", tenantCity);
            param[2] = new MySqlParameter("@accountManager", accountManager);
            param[3] = new MySqlParameter("@masCat", masCat);
            param[4] = new MySqlParameter("@tenantid", tenantid);
            param[5] = new MySqlParameter("@tenantState", tenantState);
            param[6] = new MySqlParameter("@pageid", pageid);
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CENTER_ASSIGNEDTOUSER_GETALL, param);
        }

        public static DataSet Center_AssignedToUser_GetAll_New(string userId, string tenantCity, string accountManager, string masCat, string tenantid, string tenantState)
        {
            // Same as above without @pageid, so the array has six slots.
            MySqlParameter[] param = new MySqlParameter[6];
            param[0] = new MySqlParameter("@userId", userId);
            param[1] = new MySqlParameter("@tenantCity", tenantCity);
            param[2] = new MySqlParameter("@accountManager", accountManager);
            param[3] = new MySqlParameter("@masCat", masCat);
            param[4] = new MySqlParameter("@tenantid", tenantid);
            param[5] = new MySqlParameter("@tenantState", tenantState);
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CENTER_ASSIGNEDTOUSER_GETALL_NEW, param);
        }

        /// <summary>
        /// The staff of the tenant (@tenantid, @club), as NORROFEN's ClientRepNew_GetAll reads them.
        /// </summary>
        public static DataTable ClientRepNew_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_CLIENTREPNEW_GETALL, param).Tables[0];
        }

        public static DataTable ClientRep_GetAll(MySqlParameter[] param)
        {
            // Keeps only the first table of the DataSet that NORROFEN.MembershipDetailsDAL
            // returns. ClientRepNew_GetAll above calls its procedure directly.
            return global::NORROFEN.MembershipDetailsDAL.ClientRep_GetAll(param).Tables[0];
        }

        public static DataSet MEMBERCOMMON_FIELDS_ENQUIRYPOS(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MEMBERCOMMON_FIELDS_ENQUIRYPOS, param);
        }

        /// <summary>
        /// The members whose common ids are listed (comma-separated) in clientIds.
        /// </summary>
        public static DataSet GetMemberByIds(string clientIds)
        {
            // The ids go as one string parameter, not one per id, so any number of ids takes one
            // call.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBERBYIDS, new MySqlParameter("@clientIds", clientIds));
        }

        /// <summary>
        /// The member's search record; inside the caller's transaction when one is given.
        /// </summary>
        public static DataTable ElasticSearch_GetMemberDetails(int MemberId, MySqlTransaction tran)
        {
            // With a transaction, the read sees that transaction's uncommitted changes to the
            // member, for example right after UpdateMemberCommon. Without one, it sees only
            // committed data.
            if (tran == null)
            {
                return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_ELASTICSEARCH_GETMEMBERDETAILS, new MySqlParameter("@MemberId", MemberId)).Tables[0];
            }
            return SqlHelper.ExecuteDataset(tran, S_PROC_ELASTICSEARCH_GETMEMBERDETAILS, new MySqlParameter("@MemberId", MemberId)).Tables[0];
        }

        /// <summary>
        /// Logs a failed index operation of the member with the server's reply and the operation type.
        /// </summary>
        public static int DAL_ElasticSearch_ErrorLog(int MemberId, string response, string optType)
        {
            // Never takes a transaction: the log row is written on its own connection and stays
            // when the caller's transaction rolls back.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_ELASTICSEARCH_ERRORLOG, new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@response", response), new MySqlParameter("@optType", optType));
        }

        public static DataTable GetReferredBy(int tenantid, string text)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETREFERREDBY, new MySqlParameter("@tenantid", tenantid), new MySqlParameter("@text", text)).Tables[0];
        }

        public static DataTable servicesInterestedIn_GetAll(string tenantid)
        {
            // The lower-case servicesInterestedIn_GetAll forwards to NORROFEN's
            // ServicesInterestedIn_GetAll.
            return global::NORROFEN.MemberCommonDAL.ServicesInterestedIn_GetAll(tenantid);
        }

        public static DataTable GetNameOfOrganization(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETNAMEOFORGANIZATION, param).Tables[0];
        }

        public static DataTable GetlanguageList(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETLANGUAGELIST, param).Tables[0];
        }
    }
}
