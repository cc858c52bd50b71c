/*
 * Turns string inputs from callers into typed MySqlParameter arrays and passes them to
 * AccessControlDAL for clearing member templates, logging those clears, looking up key fobs and
 * auth groups, and recording stock returns. Most methods take the caller's MySqlTransaction and
 * pass it through, so several calls can share one transaction; nothing here commits or rolls it
 * back. The usual mapping sends an empty or null string to DBNull and anything else through
 * Convert.ToInt32, so non-numeric text raises a FormatException before the DAL is reached.
 * getAuthGroupId and GetmemberDetails build DataTables in memory that are sent to the database as
 * JSON text.
 */
using NORROFEN;
using MySql.Data.MySqlClient;
using System;
using System.Data;

namespace PRITANIX
{
    public class AccessControlBLL
    {
        public static int ac_MemberEnrollment_Cleartemplate(MySqlTransaction trans, string TenantId, string MemberId, string UpdatedBy, string CurrentDate, string authgroupid, string companyId)
        {
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(getAuthGroupId(authgroupid));
            int result = 0;

            try
            {
                MySqlParameter[] param = new MySqlParameter[5];
                // MemberId and companyId skip the empty check: a null string converts to 0, while
                // an empty string throws FormatException.
                param[0] = new MySqlParameter("@MemberId", Convert.ToInt32(MemberId));
                param[1] = new MySqlParameter("@UpdatedBy", string.IsNullOrEmpty(UpdatedBy) ? (object)DBNull.Value : Convert.ToInt32(UpdatedBy));
                param[2] = new MySqlParameter("@CurrentDate", !(string.IsNullOrEmpty(CurrentDate)) ? Common.ToDateTime(CurrentDate) : (object)DBNull.Value);
                param[3] = new MySqlParameter("@AuthGroupid", !(string.IsNullOrEmpty(str)) ? Convert.ToString(str) : (object)DBNull.Value);
                param[4] = new MySqlParameter("@companyId", Convert.ToInt32(companyId));


                result = AccessControlDAL.ac_MemberEnrollment_Cleartemplate(trans, param);

            }
            catch (Exception ex)
            {
                // Any failure, including a bad number in the inputs, reaches the caller, which
                // decides what happens to the shared transaction.
                throw ex;
            }
            return result;


        }

        /// <summary>
        /// Writes one history row for a template clear. Every argument is optional: empty ids,
        /// date, comment or name are stored as NULL, not as 0 or an empty string.
        /// </summary>
        public static int ClearTemplateHistory_Insert(MySqlTransaction trans, string MemberId, string TemplateClearedby_Id, string TenantId, string CreatedDate, string Comment, string TemplateClearby_Name)
        {

            int result = 0;

            try
            {
                MySqlParameter[] param = new MySqlParameter[6];
                param[0] = new MySqlParameter("@MemberId", string.IsNullOrEmpty(MemberId) ? (object)DBNull.Value : Convert.ToInt32(MemberId));
                param[1] = new MySqlParameter("@TemplateClearedby_Id", string.IsNullOrEmpty(TemplateClearedby_Id) ? (object)DBNull.Value : Convert.ToInt32(TemplateClearedby_Id));
                param[2] = new MySqlParameter("@TenantId", string.IsNullOrEmpty(TenantId) ? (object)DBNull.Value : Convert.ToInt32(TenantId));
                param[3] = new MySqlParameter("@CreatedDate", !(string.IsNullOrEmpty(CreatedDate)) ? Common.ToDateTime(CreatedDate) : (object)DBNull.Value);
                param[4] = new MySqlParameter("@Comment", !(string.IsNullOrEmpty(Comment)) ? Convert.ToString(Comment) : (object)DBNull.Value);
                param[5] = new MySqlParameter("@TemplateClearby_Name", !(string.IsNullOrEmpty(TemplateClearby_Name)) ? Convert.ToString(TemplateClearby_Name) : (object)DBNull.Value);



                result = AccessControlDAL.clearTemplateHistory_Insert(trans, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;


        }

        /// <summary>
        /// Passes the tenant and member ids to the DAL and returns its table unchanged. The empty
        /// table set first is always replaced by the DAL's result.
        /// </summary>
        public static DataTable checkoutward_keyfob(MySqlTransaction trans, string tenantid, string memberid)
        {
            DataTable result = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@tenantid", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                param[1] = new MySqlParameter("@memberid", string.IsNullOrEmpty(memberid) ? (object)DBNull.Value : Convert.ToInt32(memberid));

                result = AccessControlDAL.checkoutward_keyfob(trans,param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;

        }

        public static DataTable GetMemberTemplatesTypes(MySqlTransaction trans, string tenantid, string memberid)
        {
            DataTable result = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@TenantId", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                param[1] = new MySqlParameter("@MemberId", string.IsNullOrEmpty(memberid) ? (object)DBNull.Value : Convert.ToInt32(memberid));
                result = AccessControlDAL.GetMemberTemplatesTypes(trans, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;

        }

        /// <summary>
        /// The key fob number is parsed as an int, so a fob value with letters or leading symbols
        /// throws here.
        /// </summary>
        public static DataTable GetfobDetails(MySqlTransaction trans, string tenantid, string keyfob)
        {
            DataTable result = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@tenantid", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                param[1] = new MySqlParameter("@keyfob", string.IsNullOrEmpty(keyfob) ? (object)DBNull.Value : Convert.ToInt32(keyfob));

                result = AccessControlDAL.GetfobDetails(trans, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Builds, without touching the database, a one-row table describing a single key fob
        /// handed back: RecordType "Return", ReturnStock 1, and AssignedStock and GivenStock 0.
        /// Unlike the other methods, it parses memberid, tenantId, stockid and userId with no empty
        /// check.
        /// </summary>
        public static DataTable GetmemberDetails(string memberid, string tenantId, string stockid, string userId, string CreatedDate, string userName)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("MemberId", typeof(int));
            dt.Columns.Add("CenterId", typeof(int));
            dt.Columns.Add("RecordType", typeof(string));
            dt.Columns.Add("GroupRecord", typeof(string));
            dt.Columns.Add("MemberProductInfoId", typeof(int));
            dt.Columns.Add("StockId", typeof(int));
            dt.Columns.Add("StockStatus", typeof(bool));
            dt.Columns.Add("AssignedStock", typeof(decimal));
            dt.Columns.Add("GivenStock", typeof(decimal));
            dt.Columns.Add("ReturnStock", typeof(decimal));
            dt.Columns.Add("RecordTypeCategory", typeof(string));
            dt.Columns.Add("RecordTypeReason", typeof(string));
            dt.Columns.Add("CreatedBy", typeof(int));
            dt.Columns.Add("CreatedByName", typeof(string));
            dt.Columns.Add("CreatedDate", typeof(DateTime));
            dt.Columns.Add("MemberRecordType", typeof(string));
            dt.Columns.Add("AutoId", typeof(int));
            dt.Columns.Add("lotno", typeof(string));
            dt.Columns.Add("GroupID", typeof(int));

            DataRow dr = dt.NewRow();
            dr["MemberId"] = Convert.ToInt32(memberid);
            dr["CenterId"] = Convert.ToInt32(tenantId);
            dr["RecordType"] = "Return";
            // A fresh GUID on each call gives every return its own group value.
            dr["GroupRecord"] = Guid.NewGuid();
            dr["MemberProductInfoId"] = 0;
            dr["StockId"] = Convert.ToInt32(stockid);
            dr["StockStatus"] = true;
            dr["AssignedStock"] = 0.00;
            dr["GivenStock"] = 0.00;
            dr["ReturnStock"] = 1;
            dr["RecordTypeCategory"] = "Key fob returned";
            dr["RecordTypeReason"] = "";
            dr["CreatedBy"] = Convert.ToInt32(userId);
            dr["CreatedByName"] = userName;
            dr["CreatedDate"] = Common.ToDateTime(CreatedDate);
            dr["MemberRecordType"] = "Purchase";
            dr["AutoId"] = 0;
            dr["lotno"] = "";
            // The column was added as "GroupID"; DataRow lookup by name ignores case when only one
            // column matches, so this sets that column.
            dr["GroupId"] = 0;
            dt.Rows.Add(dr);
            return dt;
        }

        /// <summary>
        /// The table is passed whole as the value of a single parameter (as JSON rows: MySQL has no
        /// table-valued parameters), and no rows are checked here, so an empty table is handed on unchanged.
        /// </summary>
        public static int stockreturn_Insert(MySqlTransaction trans, DataTable memberDt)
        {
            int result = 0;

            try
            {
                MySqlParameter[] param = new MySqlParameter[1];
                // Newtonsoft serializes a DataTable as an array of row objects keyed by column
                // name, so the column names become the JSON field names.
                param[0] = new MySqlParameter("@tvpMemberStockDetails", Newtonsoft.Json.JsonConvert.SerializeObject(memberDt));

                result = AccessControlDAL.stockreturn_Insert(trans, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// All three values, including the key fob number, are parsed as ints or sent as NULL when
        /// empty.
        /// </summary>
        public static int Update_Stock_Record_Details(MySqlTransaction trans, string tenant, string memberid, string keyfobno)
        {

            int result = 0;

            try
            {
                MySqlParameter[] param = new MySqlParameter[3];
                param[0] = new MySqlParameter("@tenantid", string.IsNullOrEmpty(tenant) ? (object)DBNull.Value : Convert.ToInt32(tenant));
                param[1] = new MySqlParameter("@memberid", string.IsNullOrEmpty(memberid) ? (object)DBNull.Value : Convert.ToInt32(memberid));
                param[2] = new MySqlParameter("@keyfobno", string.IsNullOrEmpty(keyfobno) ? (object)DBNull.Value : Convert.ToInt32(keyfobno));



                result = AccessControlDAL.Update_Stock_Record_Details(trans, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;


        }

        /// <summary>
        /// Runs without a transaction, so it does not see uncommitted changes made through the
        /// other methods' transaction.
        /// </summary>
        public static DataTable GetRecipientEmailIdForClearTemplateIntimation(string tenantid)
        {
            DataTable result = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[1];
                param[0] = new MySqlParameter("@tenantId", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));

                result = AccessControlDAL.GetRecipientEmailIdForClearTemplateIntimation(param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;

        }

        public static int clearTemplate_Users(MySqlTransaction trans, string userId, string id)
        {

            int result = 0;

            try
            {
                MySqlParameter[] param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@tenantid", string.IsNullOrEmpty(userId) ? (object)DBNull.Value : Convert.ToInt32(userId));
                param[1] = new MySqlParameter("@memberid", string.IsNullOrEmpty(id) ? (object)DBNull.Value : Convert.ToInt32(id));



                result = AccessControlDAL.clearTemplate_Users(trans, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;


        }

        /// <summary>
        /// Reads auth group details outside any transaction; each of the three ids becomes NULL
        /// when empty.
        /// </summary>
        public static DataTable GetAuthgroupdetails(string tenantid, string memberid, string companyId)
        {
            DataTable result = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[3];
                param[0] = new MySqlParameter("@memberId", string.IsNullOrEmpty(memberid) ? (object)DBNull.Value : Convert.ToInt32(memberid));
                param[1] = new MySqlParameter("@tenantId", string.IsNullOrEmpty(tenantid) ? (object)DBNull.Value : Convert.ToInt32(tenantid));
                param[2] = new MySqlParameter("@companyId", string.IsNullOrEmpty(companyId) ? (object)DBNull.Value : Convert.ToInt32(companyId));
                result = AccessControlDAL.GetAuthGroupDetails(param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;

        }

        /// <summary>
        /// Produces one AuthGroupid row per comma-separated item, in input order, keeping
        /// duplicates. Convert.ToInt32 allows surrounding spaces, so "3, 7" gives rows 3 and 7. An
        /// empty item, as in "3,,7" or "", throws FormatException, and a null argument throws on
        /// Split.
        /// </summary>
        public static DataTable getAuthGroupId(string authgrouids)
        {
            DataTable result = new DataTable();
            result.Columns.Add("AuthGroupid", typeof(int));
            string[] authgroup = authgrouids.Split(',');
            foreach (var ids in authgroup)
            {
                DataRow dr = result.NewRow();
                dr["AuthGroupid"] = Convert.ToInt32(ids);
                result.Rows.Add(dr);

            }
            return result;
        }





    }
}
