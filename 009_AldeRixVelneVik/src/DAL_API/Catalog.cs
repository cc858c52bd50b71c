using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.DAL_API
{
    /// <summary>
    /// Data access for the web shop catalogue; each method runs its stored procedure.
    /// </summary>
    public class Catalog : AldeRix.VelneVik.DataProvider
    {
        private const string S_PROC_GETCAMPAINGID = "GetCampaingId";
        private const string S_PROC_GETPRODUCTTYPE = "GetProductType";
        private const string S_PROC_GETPRODUCTBYPRODUCTTYPES = "GetProductByProductTypes";
        private const string S_PROC_GETMEMBER_MEMBERSHIP = "GetMember_Membership";
        private const string S_PROC_GETMEMBER_MEMBERSHIPCONTRACT = "GetMember_MembershipContract";

        /// <summary>
        /// The tenant's campaigns running at the given time (filtered on the website flag when one is given), in an Id column.
        /// </summary>
        public static DataTable GetCampaingId(int tenantid, DateTime now, short? showonwebsite)
        {
            // Stored-procedure parameters are bound by name, so these names must match the
            // procedure's declarations exactly.
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@p_TenantId", tenantid);
            param[1] = new MySqlParameter("@p_Now", now);
            // An absent flag is sent explicitly as DBNull.Value, which the procedure receives as
            // SQL NULL.
            param[2] = new MySqlParameter("@p_ShowOnWebsite", showonwebsite.HasValue ? (object)showonwebsite.Value : DBNull.Value);
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETCAMPAINGID, param).Tables[0];
        }

        /// <summary>
        /// The parameter arrays of the methods below are built by the caller; each keeps only the
        /// first result set, and Tables[0] throws if there is none.
        /// </summary>
        public static DataTable GetProductType(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETPRODUCTTYPE, param).Tables[0];
        }

        public static DataTable GetProductByProductTypes(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETPRODUCTBYPRODUCTTYPES, param).Tables[0];
        }

        public static DataTable GetMember_Membership(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBER_MEMBERSHIP, param).Tables[0];
        }

        public static DataTable GetMember_MembershipContract(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETMEMBER_MEMBERSHIPCONTRACT, param).Tables[0];
        }
    }
}
