using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Campaigns: the eligibility report requests and their members, the campaign screens and searches, campaign
    /// validation against a member, the campaign's contract details, and the group enquiry form.
    /// Tables of rows go to their procedure as one JSON array.
    /// </summary>
    public partial class CampaignDAL : DataProvider
    {
        private const string S_PROC_FUNGETREPORTREQUESTS = "FunGetReportRequests";
        private const string S_PROC_FUNGETELIGIBLECAMPAIGNMEMBERS = "FunGetEligibleCampaignMembers";
        private const string S_PROC_FUNPROCESSELIGIBLECAMPAIGNMEMBER_REPORT = "FunProcessEligibleCampaignMember_Report";
        private const string S_PROC_FUNCANCELREPORTREQUEST = "FunCancelReportRequest";
        private const string S_PROC_FUNSAVEELIGIBLECAMPAIGNFORMEMBERREQUESTINSERT = "FunSaveEligibleCampaignForMemberRequestInsert";
        private const string S_PROC_FUNGETGENERATEDELIGIBLEMEMBEFORCAMPAIGN = "FunGetGeneratedEligibleMembeForCampaign";
        private const string S_PROC_GETCAMPAIGNSEARCH_NEW = "getCampaignSearch_New";
        private const string S_PROC_GETALL_PRODUCT_NEW = "Getall_Product_New";
        private const string S_PROC_GETALL_CAMPAIGN_NEW = "Getall_Campaign_New";
        private const string S_PROC_GETUSER = "GetUser";
        private const string S_PROC_UPDATE_CAMPAIGN_NEW = "Update_Campaign_New";
        private const string S_PROC_INSERT_CAMPAIGN_NEW = "Insert_Campaign_New";
        private const string S_PROC_GETREFFERDBY = "getrefferdby";
        private const string S_PROC_GETORGANASATION = "GetOrganasation";
        private const string S_PROC_GETCAMPAIGN = "getcampaign";
        private const string S_PROC_MEMBERDETAILAUTO = "MemberDetailAuto";
        private const string S_PROC_BINDADDITIONALPAYMENTGROUP = "BindAdditionalpaymentgroup";
        private const string S_PROC_BINDADDITIONALPAYMENT = "BindAdditionalpayment";
        private const string S_PROC_GETCAMPAIGNATTRIBUTES = "GetCampaignAttributes";
        private const string S_PROC_GETSINGLE_CAMPAIGN_NEW = "GetSingle_Campaign_New";
        private const string S_PROC_FUNVALIDATECAMPAIGN = "FunValidateCampaign";
        private const string S_PROC_FUNGETMEMBERDATAILLIGIBLECAMPAIGN = "FunGetMemberDataIlligibleCampaign";
        private const string S_PROC_CAMPAIGNCONTRACTLINKDELETE = "CampaignContractLinkDelete";
        private const string S_PROC_INSERTCAMPAIGNCONTRACTDETAILS = "InsertCampaignContractDetails";
        private const string S_PROC_GETCAMPAIGNDETAILS_BYCAMPAIGNID = "GetCampaignDetails_byCampaignId";
        private const string S_PROC_GETGROUPENQUIRYFORM = "GETGROUPENQUIRYFORM";
        private const string S_PROC_GETEDITGROUPENQUIRYFORM = "GETEDITGROUPENQUIRYFORM";
        private const string S_PROC_SAVEINSERTMEMBERCOMMON = "SaveInsertMemberCommon";
        private const string S_PROC_UPDATEMEMBERCOMMON = "UpdateMemberCommon";
        private const string S_PROC_GETMEMBERDATA = "getmemberdata";
        private const string S_PROC_GETGROUPNAMEAUTO = "GetGroupNameAuto";

        #region Eligibility report

        /// <summary>
        /// Shared by the reader and the table version so both send the same four values. A null
        /// parameters string is sent as NULL.
        /// </summary>
        private static MySqlParameter[] ReportRequestParams(int status, int centerId, string parameters, int requestType)
        {
            return new MySqlParameter[] {
                new MySqlParameter("@Status", status),
                new MySqlParameter("@CenterID", centerId),
                new MySqlParameter("@Parameters", (object)parameters ?? DBNull.Value),
                new MySqlParameter("@RequestType", requestType)
            };
        }

        /// <summary>
        /// The report requests of a centre in one status (0 queued); the reader owns its connection.
        /// </summary>
        public static MySqlDataReader FunGetReportRequests(int status, int centerId, string parameters, int requestType)
        {
            // The connection is made from the string and opened here, and closing the reader
            // closes it. The caller must therefore always close or dispose the reader.
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_FUNGETREPORTREQUESTS, ReportRequestParams(status, centerId, parameters, requestType));
        }

        public static DataTable FunGetReportRequests_Datatable(int status, int centerId, string parameters, int requestType)
        {
            // The same request as FunGetReportRequests, read fully into the first table so no
            // connection stays open.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FUNGETREPORTREQUESTS, ReportRequestParams(status, centerId, parameters, requestType)).Tables[0];
        }

        public static DataSet FunGetEligibleCampaignMembers(int tenantId, int campaignId)
        {
            // Two parameters passed one by one arrive as an object[] of parameters and are
            // attached by name.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FUNGETELIGIBLECAMPAIGNMEMBERS,
                new MySqlParameter("@TenantID", tenantId), new MySqlParameter("@CampaignID", campaignId));
        }

        /// <summary>
        /// Saves all the collected eligible members in one call (the rows as one JSON array).
        /// </summary>
        public static int FunProcessEligibleCampaignMember_Report(DataTable dt)
        {
            // Newtonsoft writes a DataTable as an array of objects keyed by column name. For
            // example, two rows with columns MemberID and CampaignID give
            // [{"MemberID":1,"CampaignID":7},{"MemberID":2,"CampaignID":7}].
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_FUNPROCESSELIGIBLECAMPAIGNMEMBER_REPORT,
                new MySqlParameter("@p_members", JsonConvert.SerializeObject(dt)));
        }

        public static int FunCancelReportRequest(int requestId)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_FUNCANCELREPORTREQUEST, new MySqlParameter("@RequestID", requestId));
        }

        /// <summary>
        /// Queues a report request and returns its id.
        /// </summary>
        public static int FunSaveEligibleCampaignForMemberRequestInsert(MySqlParameter[] param, MySqlTransaction tran)
        {
            // Runs inside the caller's transaction on its open connection. No row gives 0, and a
            // NULL id throws.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_FUNSAVEELIGIBLECAMPAIGNFORMEMBERREQUESTINSERT, param));
        }

        /// <summary>
        /// One page of a request's eligible members; no maximum gives all from the start index.
        /// </summary>
        public static DataTable FunGetGeneratedEligibleMembeForCampaign(int requestId, int startIndex, int? maxRows)
        {
            // Boxing a null int? gives null, so the ?? sends DBNull.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FUNGETGENERATEDELIGIBLEMEMBEFORCAMPAIGN,
                new MySqlParameter("@RequestID", requestId), new MySqlParameter("@StartIndex", startIndex),
                new MySqlParameter("@MaxRows", (object)maxRows ?? DBNull.Value)).Tables[0];
        }

        #endregion

        #region Campaign

        public static DataTable getCampaignSearch_New(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETCAMPAIGNSEARCH_NEW, param).Tables[0];
        }

        public static DataTable Getall_Product_New(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETALL_PRODUCT_NEW, param).Tables[0];
        }

        public static DataTable Getall_Campaign_New(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETALL_CAMPAIGN_NEW, param).Tables[0];
        }

        public static DataTable GetUserDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETUSER, param).Tables[0];
        }

        public static int Update_Campaign_New(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Runs on the transaction's connection, which stays open; the update commits or rolls
            // back with the caller's other work.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATE_CAMPAIGN_NEW, param);
        }

        /// <summary>
        /// Inserts the campaign and returns its id; without a transaction it runs on its own connection.
        /// </summary>
        public static int Insert_Campaign_New(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Without a transaction the insert stands on its own and is not undone if later work
            // fails.
            if (tran == null)
                return Convert.ToInt32(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_INSERT_CAMPAIGN_NEW, param));
            // No row gives 0, a NULL id makes Convert.ToInt32 throw, and an id beyond the int
            // range throws OverflowException.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERT_CAMPAIGN_NEW, param));
        }

        public static DataTable getrefferdbyDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETREFFERDBY, param).Tables[0];
        }

        public static DataTable GetOrganasationDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETORGANASATION, param).Tables[0];
        }

        public static DataSet getcampaignDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETCAMPAIGN, param);
        }

        public static DataSet MemberDetailAutoDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_MEMBERDETAILAUTO, param);
        }

        public static DataSet BindAdditionalpaymentgroupDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_BINDADDITIONALPAYMENTGROUP, param);
        }

        public static DataSet BindAdditionalpaymentDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_BINDADDITIONALPAYMENT, param);
        }

        public static DataSet GetCampaignAttributesDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETCAMPAIGNATTRIBUTES, param);
        }

        /// <summary>
        /// The campaign rows of a tenant, on the caller's connection.
        /// </summary>
        public static DataTable GetSingle_Campaign_New(MySqlParameter[] param, MySqlConnection connection)
        {
            // A caller's open connection stays open; a closed one is opened and closed again for
            // this call.
            return SqlHelper.ExecuteDataset(connection, S_PROC_GETSINGLE_CAMPAIGN_NEW, param).Tables[0];
        }

        /// <summary>
        /// The member's data the campaign's rules are checked against (member, memberships, bills, counts,
        /// revenue, sessions); the campaign's own values come in the parameters.
        /// </summary>
        public static DataSet FunValidateCampaign(DataTable campaign, MySqlParameter[] param, MySqlConnection connection)
        {
            // Runs on the caller's connection, left open if it was open; each result set becomes
            // one table, in order.
            return SqlHelper.ExecuteDataset(connection, S_PROC_FUNVALIDATECAMPAIGN, param);
        }

        public static DataSet FunGetMemberDataIlligibleCampaign(MySqlParameter[] param, MySqlConnection connection)
        {
            return SqlHelper.ExecuteDataset(connection, S_PROC_FUNGETMEMBERDATAILLIGIBLECAMPAIGN, param);
        }

        public static int CampaignContractLinkDelete(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Deletes within the caller's transaction, so a rollback of that transaction restores
            // the links.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_CAMPAIGNCONTRACTLINKDELETE, param);
        }

        /// <summary>
        /// Stores the campaign's contract products and additional payments (each table as one JSON array).
        /// </summary>
        public static int InsertCampaignContractDetails(MySqlTransaction tran, DataTable dt_products, DataTable dtadditionalpayment, int campaignid, int tenantid)
        {
            // A null table is sent as SQL NULL rather than serialized. A table goes as one JSON
            // array with an object per row, keyed by column name.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERTCAMPAIGNCONTRACTDETAILS,
                new MySqlParameter("@p_products", dt_products == null ? (object)DBNull.Value : JsonConvert.SerializeObject(dt_products)),
                new MySqlParameter("@p_additionalpayments", dtadditionalpayment == null ? (object)DBNull.Value : JsonConvert.SerializeObject(dtadditionalpayment)),
                new MySqlParameter("@p_campaignid", campaignid),
                new MySqlParameter("@p_tenantid", tenantid));
        }

        public static DataTable GetCampaignDetails_byCampaignId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETCAMPAIGNDETAILS_BYCAMPAIGNID, param).Tables[0];
        }

        #endregion

        #region Group enquiry

        public static DataSet GETGROUPENQUIRYFORMDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETGROUPENQUIRYFORM, param);
        }

        public static DataSet GETEDITGROUPENQUIRYFORMDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETEDITGROUPENQUIRYFORM, param);
        }

        /// <summary>
        /// Saves the enquiry and returns the new member's id.
        /// </summary>
        public static int SaveInsertMemberCommonDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // No row gives 0, and a NULL id makes Convert.ToInt32 throw.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_SAVEINSERTMEMBERCOMMON, param));
        }

        public static int UpdateMemberCommonDAL(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Runs on the transaction's connection, which stays open; commit or rollback is the
            // caller's.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEMEMBERCOMMON, param);
        }

        public static DataSet getmemberdataDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETMEMBERDATA, param);
        }

        public static DataSet GetGroupNameDALAuto(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETGROUPNAMEAUTO, param);
        }

        #endregion
    }
}
