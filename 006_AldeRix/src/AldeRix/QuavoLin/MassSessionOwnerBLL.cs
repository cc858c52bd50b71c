/*
 * Collects the inputs of a session-owner change as settable properties, turns them into MySQL
 * parameter arrays, and hands those arrays to MassSessionOwnerDAL to read tenants, owners, clients
 * and history or to reassign owners. Callers set the needed properties first and then call a
 * method, because every builder reads the property values at the moment it runs. The read methods
 * log failures and return an empty DataTable or DataSet. The update methods log and rethrow, and
 * two of them run inside a transaction that they commit and dispose. The fillDropDown family and
 * GetAllClientRep turn rows into HTML option markup and pass each value through HtmlText.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using AldeRix.QuavoLin.Helper;
using AldeRix.VelneVik;

using MySql.Data;
using MySql.Data.MySqlClient;
namespace AldeRix.QuavoLin
{
    /// <summary>
    /// An instance keeps its property values between calls, so anything set for one call is still
    /// in place for the next call on the same object unless it is overwritten.
    /// </summary>
    public class MassSessionOwnerBLL
    {

        #region Properties

        public int userid { get; set; }

        public int tenantid { get; set; }
        public string tenantsid { get; set; }
        public int Memberid { get; set; }
        public int SessioOwnerId { get; set; }

        public int MemberProdInfoId { get; set; }

        /// <summary>
        /// FromDate and ToDate are passed as the raw strings the caller set; nothing here parses or
        /// checks them.
        /// </summary>
        public string FromDate { get; set; }

        public String ToDate { get; set; }

        public String MembershipStatus { get; set; }

        public String MembershipName { get; set; }

        public string MembershipType { get; set; }
        public string pagesorting { get; set; }
        public string pagemode { get; set; }
        /// <summary>
        /// PageIndex and PageSize reach only clientParam, and NoOfRecord reaches only
        /// SessionOwnerUpdateParam.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int NoOfRecord { get; set; }

        public int NewSessionOwnerId { get; set; }

        /// <summary>
        /// Two builders send this as formatted text without its offset, while
        /// SingleSessionOwnerUpdateParam sends the DateTimeOffset value itself.
        /// </summary>
        public DateTimeOffset CreatedDate { get; set; }

        public int CreatedBy { get; set; }

        public string Selected_MemberProdInfoIds { get; set; }

        #endregion
        
        #region Methods

        /// <summary>
        /// Used by both tenant reads, so every dropdown builder below lists tenants for whatever
        /// userid is set at that moment.
        /// </summary>
        public MySqlParameter[] CenterGetAllParam()
        {
           return new MySqlParameter[] 
			{
           
				new MySqlParameter("@userid",userid)
                                
             };
           
        }

        public MySqlParameter[] SessionOwnerParam()
        {
            return new MySqlParameter[] 
			{
           
				new MySqlParameter("@tenantId",tenantid)
                                
             };
        }

        /// <summary>
        /// Same parameter name as SessionOwnerParam, but the value comes from the string tenantsid
        /// rather than the int tenantid.
        /// </summary>
        public MySqlParameter[] SessionOwnerAllParam()
        {
            return new MySqlParameter[] 
			{
           
				new MySqlParameter("@tenantId",tenantsid)
                                
             };
        }

        public MySqlParameter[] SessionOwnerHistoryParam()
        {
            return new MySqlParameter[] 
			{
           
				new MySqlParameter("@MembershipInfoId",MemberProdInfoId)                                
             };
        }

        /// <summary>
        /// Carries filters, sorting and paging for the client list. Parameter names must match the
        /// ones the DAL query binds, because MySqlParameter matches by name and not by position.
        /// </summary>
        public MySqlParameter[] clientParam()
        {

            return new MySqlParameter[] 
			{
           
				new MySqlParameter("@tenantId",tenantid),
                new MySqlParameter("@hostId",SessioOwnerId),
                new MySqlParameter("@FromDate",FromDate),
                new MySqlParameter("@ToDate",ToDate),
                new MySqlParameter("@MembershipType",MembershipType),
                new MySqlParameter("@MembershipStatus",MembershipStatus),
                new MySqlParameter("@pagesorting",pagesorting),
                new MySqlParameter("@pagemode",pagemode),
                new MySqlParameter("@PageIndex",PageIndex),
                new MySqlParameter("@PageSize",PageSize)

             };
        }

        public MySqlParameter[] SessionOwnerUpdateParam()
        {

            // CreatedDate.DateTime drops the offset and keeps the clock time, and the format
            // string keeps whole seconds only, so a time of 14:05:09.750 is sent as 14:05:09.
            return new MySqlParameter[] 
			{
           
				new MySqlParameter("@tenantId",tenantid),
                new MySqlParameter("@hostId",SessioOwnerId),
                new MySqlParameter("@FromDate",FromDate),
                new MySqlParameter("@ToDate",ToDate),
                new MySqlParameter("@MembershipType",MembershipType),
                new MySqlParameter("@MembershipStatus",MembershipStatus),
                new MySqlParameter("@Memberproductinfoid",MemberProdInfoId),
                new MySqlParameter("@pagesorting",pagesorting),
                new MySqlParameter("@pagemode",pagemode),
                new MySqlParameter("@NoOfRecord",NoOfRecord),
                new MySqlParameter("@userid",userid),
                new MySqlParameter("@NewHostUserId",NewSessionOwnerId),
                new MySqlParameter("@CreatedBy",CreatedBy),
                new MySqlParameter("@CreatedDate",Convert.ToDateTime(CreatedDate.DateTime).ToString("yyyy-MM-dd HH:mm:ss"))

             };
        }


        public MySqlParameter[] SelectedSessionOwnerUpdateParam()
        {

            // Differs from the mass update by taking an explicit id list instead of the filter
            // fields, and by naming the new owner @NewSessionOwnerId.
            return new MySqlParameter[] 
			{
           
				new MySqlParameter("@tenantId",tenantid),
                new MySqlParameter("@MemberProductInfoIds",Selected_MemberProdInfoIds),
                new MySqlParameter("@userid",userid),
                new MySqlParameter("@NewSessionOwnerId",NewSessionOwnerId),
                new MySqlParameter("@CreatedBy",CreatedBy),
                new MySqlParameter("@CreatedDate",Convert.ToDateTime(CreatedDate.DateTime).ToString("yyyy-MM-dd HH:mm:ss"))

             };
        }

        public MySqlParameter[] SingleSessionOwnerUpdateParam()
        {
            // CreatedBy is not among these five parameters, and CreatedDate is passed unformatted.
            return new MySqlParameter[] 
			{
           
				new MySqlParameter("@tenantId",tenantid),
                new MySqlParameter("@memberproductinfoid",MemberProdInfoId),
                new MySqlParameter("@userid",userid),
                new MySqlParameter("@NewHostUserId",NewSessionOwnerId),
                new MySqlParameter("@CreatedDate",CreatedDate)
             };
        }

        /// <summary>
        /// Any exception is logged and swallowed, and the empty table created first is returned.
        /// Callers therefore cannot tell a failure from a tenant list with no rows.
        /// </summary>
        public DataTable Center_GetAll_SessionOwnerChange()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassSessionOwnerDAL.Center_GetAll_SessionOwnerChange(CenterGetAllParam());
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); }
            return dt;
        }

        public DataTable CenterGetAllNew()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassSessionOwnerDAL.Center_GetAllNew_SessionOwnerChange(CenterGetAllParam());
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); }
            return dt;
        }

        /// <summary>
        /// Unlike the reads, this method rethrows after logging. It opens no transaction here; the
        /// DAL call runs with only the parameter array.
        /// </summary>
        public DataTable MassSessionOwner_Update()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassSessionOwnerDAL.MassSessionOwner_Update(SessionOwnerUpdateParam());
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); throw; }
            return dt;
        }

        public DataTable Selected_MassSessionOwner_Update()
        {
            DataTable dt = new DataTable();

            // The transaction is obtained before the try block, so if GetTransaction itself
            // throws, this method logs nothing and the finally block is not entered.
            MySqlTransaction objTrans = DataProvider.GetTransaction();
            try
            {

                // The DAL call gets the open transaction. Commit runs only if the call returns
                // normally, so a failure inside it leaves the work uncommitted.
                dt = MassSessionOwnerDAL.Selected_MassSessioOwner_Update(objTrans, SelectedSessionOwnerUpdateParam());
                // Commit Work
                objTrans.Commit();
            }
            catch (Exception ex)
            {
                // On an exception Commit is never reached, and the transaction is only disposed in
                // finally. The exception is logged and then passed on to the caller.
                FFErrorLog.LogError(ex);              
                throw;
            }
            finally
            {
                if (objTrans != null)
                {
                    objTrans.Dispose();
                }
            }
            // Reached only after a successful commit, because every exception path rethrows.
            return dt;
        }


        public DataTable SessionOwner_Update()
        {
            DataTable dt = new DataTable();

            MySqlTransaction objTrans = DataProvider.GetTransaction();
            try
            {

                // Same commit-then-dispose pattern as Selected_MassSessionOwner_Update, but it
                // uses the five single-record parameters.
                dt = MassSessionOwnerDAL.SessionOwner_Update(objTrans, SingleSessionOwnerUpdateParam());
                // Commit Work
                objTrans.Commit();
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, and the transaction is disposed in finally
                // without being committed.
                FFErrorLog.LogError(ex);             
                throw;
            }
            finally
            {
                if (objTrans != null)
                {
                    objTrans.Dispose();
                }
            }
            return dt;
        }

        /// <summary>
        /// error is set to Success before the query and never changed afterwards, even when the
        /// catch block swallows an exception and the empty DataSet is returned.
        /// </summary>
        public DataSet SessionOwnerChange_GetAll(out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataSet ds = new DataSet();
            try
            {
               ds = MassSessionOwnerDAL.SessionOwnerChange_GetAll(SessionOwnerParam());
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); }
            return ds;
        }
        
        public DataSet GetAllSessionOwner()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = MassSessionOwnerDAL.SessionOwnerGetAll(SessionOwnerAllParam());
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); }
            return ds;
        }

        /// <summary>
        /// Builds option markup grouped by user_Department. It relies on rows with the same
        /// department being adjacent. For the departments A, A, B it opens an A group at row 0,
        /// closes it after row 1 because the next row is B, and then opens and closes a B group
        /// around row 2.
        /// </summary>
        public String GetAllClientRep(DataTable dt)
        {
            String strDepartment = "";
            String strDepartment1 = "";
            StringBuilder sbEmployeeList = new StringBuilder();
            // The Select option is always first, so an empty table yields only this option and the
            // closing tag.
            sbEmployeeList.Append("<option value='-1' >Select</option>");
            for (Int32 i = 0; i <= dt.Rows.Count - 1; i++)
            {
                // Looks one row ahead. The last row compares with an empty string, so its group is
                // closed unless its own department is also empty.
                if (i != dt.Rows.Count - 1)
                { strDepartment1 = Convert.ToString(dt.Rows[i + 1]["user_Department"]); }
                else
                { strDepartment1 = ""; }
                // strDepartment holds the previous row's department and starts empty, so the first
                // row opens a group unless its department is itself empty.
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != strDepartment)
                {
                    sbEmployeeList.Append("<optgroup runat='server' label='" + HtmlText(dt.Rows[i]["user_Department"]) + "'>");
                }
                // Convert.ToInt32 throws on a DBNull status. Status 0 marks the user InActive with
                // black text, and any other value marks the user Active.
                if (Convert.ToInt32(dt.Rows[i]["user_status"]) == 0)
                { sbEmployeeList.Append("<option style='color:black' value='" + HtmlText(dt.Rows[i]["user_userId"]) + "' group=InActive>" + HtmlText(dt.Rows[i]["Client_Rep"]) + "</option>"); }
                else
                { sbEmployeeList.Append("<option value='" + HtmlText(dt.Rows[i]["user_userId"]) + "' group=Active>" + HtmlText(dt.Rows[i]["Client_Rep"]) + "</option>"); }
                if (Convert.ToString(dt.Rows[i]["user_Department"]) != strDepartment1)
                {
                    sbEmployeeList.Append("</optgroup>");
                }
                strDepartment = Convert.ToString(dt.Rows[i]["user_Department"]);
            }
            // Closes a select element that this method never opens.
            sbEmployeeList.Append("</select>");
            return sbEmployeeList.ToString();
        }

        /// <summary>
        /// Convert.ToString turns null and DBNull into an empty string, so missing values become
        /// empty text before HTML encoding.
        /// </summary>
        private static string HtmlText(object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Like SessionOwnerChange_GetAll, it reports Success in error whatever happens, and
        /// returns an empty DataSet on failure.
        /// </summary>
        public DataSet ClientGetAll_SessionOwnerChange(out ErrorCodes error)
        {
            error = ErrorCodes.Success;
            DataSet ds = new DataSet();
            try
            {
                ds = MassSessionOwnerDAL.Client_GetAll_SessionOwnerChange(clientParam());
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); }
            return ds;
        }

        /// <summary>
        /// Reads history for the single MemberProdInfoId only; failures are logged and an empty
        /// table is returned.
        /// </summary>
        public DataTable SessionOwnerHistoryGetAll()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = MassSessionOwnerDAL.SessionOwner_History(SessionOwnerHistoryParam());
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); }
            return dt;
        }

        /// <summary>
        /// The Select option is written together with the first row, so an empty tenant list
        /// produces an empty string rather than a lone Select option.
        /// </summary>
        public string fillDropDown()
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder("");
            dt = Center_GetAll_SessionOwnerChange();

            if (dt.Rows.Count > 0)
            {
                for (int j = 0; j <= dt.Rows.Count - 1; j++)
                {
                    if (j == 0)
                    {
                       
                        sb.Append("<option  value='-1'>Select</option>");
                        sb.Append("<option  value='" + HtmlText(dt.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt.Rows[j]["tent_Name"]) + "</option>");

                    }
                    else
                    {
                        sb.Append("<option  value='" + HtmlText(dt.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt.Rows[j]["tent_Name"]) + "</option>");
                    }
                }

            }
            return sb.ToString();
        }

        public string fillDropDown(string tenantid)
        {
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            StringBuilder sb = new StringBuilder("");

            // Convert.ToInt16 throws on non-numeric text or on values above 32767, and gives 0 for
            // a null string, which takes the unfiltered branch. For example, "-1" lists every
            // tenant.
            if (Convert.ToInt16(tenantid) > 0)
            {
                dt = Center_GetAll_SessionOwnerChange();

                DataView dv = new DataView(dt);

                // The filter is reached only when the parse succeeded, so tenantid is numeric
                // here. For example, "7" keeps only rows whose tent_tenantId is 7.
                dv.RowFilter = "tent_tenantId = " + tenantid;

                dt1 = dv.ToTable();
            }
            else
            {
                dt1 = Center_GetAll_SessionOwnerChange();
            }
            if (dt1.Rows.Count > 0)
            {
                for (int j = 0; j <= dt1.Rows.Count - 1; j++)
                {
                    if (j == 0)
                    {
                        sb.Append("<option  value='-1'>Select</option>");

                        // Matching is plain text equality, so "7" selects the tenant with id 7 but
                        // "07" selects nothing.
                        if (Convert.ToString(tenantid) == Convert.ToString(dt1.Rows[j]["tent_tenantId"]))
                        {
                            sb.Append("<option selected='selected' value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                        else
                        {
                            sb.Append("<option  value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }

                    }
                    else
                    {
                        if (Convert.ToString(tenantid) == Convert.ToString(dt1.Rows[j]["tent_tenantId"]))
                        {
                            sb.Append("<option selected='selected' value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                        else
                        {
                            sb.Append("<option  value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                    }
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// Lists every tenant without filtering and starts with an All option instead of Select.
        /// tenantid only chooses which option is marked selected.
        /// </summary>
        public string fillDropDown_Load(string tenantid)
        {
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            StringBuilder sb = new StringBuilder("");

            dt1 = Center_GetAll_SessionOwnerChange();
            if (dt1.Rows.Count > 0)
            {
                for (int j = 0; j <= dt1.Rows.Count - 1; j++)
                {
                    if (j == 0)
                    {
                        sb.Append("<option  value='-1'>All</option>");

                        if (Convert.ToString(tenantid) == Convert.ToString(dt1.Rows[j]["tent_tenantId"]))
                        {
                            sb.Append("<option selected='selected' value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                        else
                        {
                            sb.Append("<option  value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }

                    }
                    else
                    {
                        if (Convert.ToString(tenantid) == Convert.ToString(dt1.Rows[j]["tent_tenantId"]))
                        {
                            sb.Append("<option selected='selected' value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                        else
                        {
                            sb.Append("<option  value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                    }
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// Same markup as fillDropDown_Load, but the rows come from the CenterGetAllNew query.
        /// </summary>
        public string fillDropDown_Load_New(string tenantid)
        {
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            StringBuilder sb = new StringBuilder("");

            dt1 = CenterGetAllNew();
            if (dt1.Rows.Count > 0)
            {
                for (int j = 0; j <= dt1.Rows.Count - 1; j++)
                {
                    if (j == 0)
                    {
                        sb.Append("<option  value='-1'>All</option>");

                        if (Convert.ToString(tenantid) == Convert.ToString(dt1.Rows[j]["tent_tenantId"]))
                        {
                            sb.Append("<option selected='selected' value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                        else
                        {
                            sb.Append("<option  value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }

                    }
                    else
                    {
                        if (Convert.ToString(tenantid) == Convert.ToString(dt1.Rows[j]["tent_tenantId"]))
                        {
                            sb.Append("<option selected='selected' value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                        else
                        {
                            sb.Append("<option  value='" + HtmlText(dt1.Rows[j]["tent_tenantId"]) + "'>" + HtmlText(dt1.Rows[j]["tent_Name"]) + "</option>");
                        }
                    }
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// Joins the tent_tenantId values from CenterGetAllNew with commas: ids 3, 5 and 9 give
        /// "3,5,9", and an empty list gives an empty string. The tenantid argument does not affect
        /// the result.
        /// </summary>
        public string GetAllCenters(string tenantid)
        {
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            StringBuilder sb = new StringBuilder("");
            
            dt1 = CenterGetAllNew();
            if (dt1.Rows.Count > 0)
            {
                for (int j = 0; j <= dt1.Rows.Count - 1; j++)
                {
                    if (j == 0)
                    {                        
                        sb.Append(dt1.Rows[j]["tent_tenantId"]);
                    }
                    else
                    {                        
                        sb.Append(",");
                        sb.Append(dt1.Rows[j]["tent_tenantId"]);
                    }
                }

            }
            return sb.ToString();
        }

        /// <summary>
        /// Takes a parameter array built by the caller instead of one built from this object's
        /// properties. Failures are logged and an empty DataSet is returned.
        /// </summary>
        public DataSet GetSessionOwnerInfo(MySqlParameter[] param)
        {
            DataSet dsSessionowner = new DataSet();
            try
            {
                dsSessionowner = MassSessionOwnerDAL.GetSessionOwnerInfo(param);
            }
            catch (Exception ex) { FFErrorLog.LogError(ex); }
            return dsSessionowner;
        }

        #endregion
    }

}
