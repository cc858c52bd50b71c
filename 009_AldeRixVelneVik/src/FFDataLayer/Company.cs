using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace FFDataLayer
{
    /// <summary>
    /// Companies and tenants a user reaches, and the membership templates (type and access options) of a tenant or company.
    /// </summary>
    public partial class Company : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_COMPANY_GETALLTENANTUSERSWISE = "Company_GetALLTenantUsersWise";
        private const string S_PROC_MEMBERSHIPTEMPLATETYPE_GET = "MembershipTemplateType_Get";
        private const string S_PROC_MEMBERSHIPTEMPLATEACCESS_GET = "MembershipTemplateAccess_Get";
        private const string S_PROC_MEMBERSHIPTEMPLATEACCESS_COMPANYLEVEL_GET = "MembershipTemplateAccess_CompanyLevel_Get";

        /// <summary>
        /// Unlike the same-named CenterSelection method, this runs Company_GetALLTenantUsersWise
        /// and keeps only the first result set; Tables[0] throws if there is none.
        /// </summary>
        public static DataTable Company_GetALLTenantUsersWise(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COMPANY_GETALLTENANTUSERSWISE, param).Tables[0];
        }

        public static DataTable GetMembershipTemplateType(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MEMBERSHIPTEMPLATETYPE_GET, param).Tables[0];
        }

        public static DataTable GetMembershipTemplateAccess(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MEMBERSHIPTEMPLATEACCESS_GET, param).Tables[0];
        }

        /// <summary>
        /// Company-level variant of GetMembershipTemplateAccess with its own procedure; the
        /// caller's array must match that procedure's parameters.
        /// </summary>
        public static DataTable GetMembershipTemplateAccess_CompanyLevel(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MEMBERSHIPTEMPLATEACCESS_COMPANYLEVEL_GET, param).Tables[0];
        }
    }
}
