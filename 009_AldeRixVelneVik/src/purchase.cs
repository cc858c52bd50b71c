using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Look-ups behind PRITANIX.purchase and ClsMemberBilling: sellable memberships, taxes, stock.
    /// </summary>
    public partial class purchase : DataProvider
    {
        /// <summary>
        /// Each constant must match the stored procedure's name exactly, since the calls below run
        /// it by this name.
        /// </summary>
        private const string S_PROC_GETMEMBERSHIPS = "purchase_GetMemberships";
        private const string S_PROC_GETMEMBERSHIPS_OFFLINE = "purchase_GetMemberships_Offline";
        private const string S_PROC_GETTAXDETAILS = "purchase_GetTaxDetails";
        private const string S_PROC_CHECKDUPLICATECONTRACTGROUPNAME = "CheckDuplicateContractGroupName";
        private const string S_PROC_GETSTOCKBYKEYFOBID = "FunGetStockByKeyFobID";
        private const string S_PROC_CHECKBASEMEMBERSHIPAVAILABLE = "CheckBaseMemberShipAvailable";
        private const string S_PROC_CHECKBASEMEMBERSHIPAVAILABLECENTRALIZED = "CheckBaseMemberShipAvailableCentralized";
        private const string S_PROC_GETMEMBERDETAILS_WITHHOSTUSERID = "GetMemberDetails_WithHostUserid";

        /// <summary>
        /// The memberships the tenant sells of the product type; the eligible campaigns go as one JSON array.
        /// </summary>
        public static DataSet GetMemberships(int TenantID, string ProductTypeID, DataTable ElligibleCampDt, int MemberID, bool IsAgreement, string Now, int AgreementGraceDays, string ShowOnWebsite)
        {
            // A null table goes to the procedure as null. A table is sent as a JSON array of row
            // objects. Now is passed as text, so the procedure sees the caller's format unchanged.
            MySqlParameter[] param = {
                new MySqlParameter("@TenantID", TenantID),
                new MySqlParameter("@ProductTypeID", ProductTypeID),
                new MySqlParameter("@ElligibleCamp", ElligibleCampDt == null ? null : JsonConvert.SerializeObject(ElligibleCampDt)),
                new MySqlParameter("@MemberID", MemberID),
                new MySqlParameter("@IsAgreement", IsAgreement),
                new MySqlParameter("@Now", Now),
                new MySqlParameter("@AgreementGraceDays", AgreementGraceDays),
                new MySqlParameter("@ShowOnWebsite", ShowOnWebsite)
            };
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETMEMBERSHIPS, param);
        }

        /// <summary>
        /// Only tenant and product type are passed here, so no campaign, member or agreement filter
        /// is applied.
        /// </summary>
        public static DataSet GetMemberships_Offline(int TenantID, string ProductTypeID)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@TenantID", TenantID),
                new MySqlParameter("@ProductTypeID", ProductTypeID)
            };
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETMEMBERSHIPS_OFFLINE, param);
        }

        /// <summary>
        /// The caller builds the parameters, and their names must match those of
        /// purchase_GetTaxDetails.
        /// </summary>
        public static DataSet GetTaxDetails(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETTAXDETAILS, param);
        }

        /// <summary>
        /// The number of contract groups of the center that already carry the name.
        /// </summary>
        public static int CheckDuplicateContractGroupName(int CenterID, string ContractGroupName)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@CenterID", CenterID),
                new MySqlParameter("@ContractGroupName", ContractGroupName)
            };
            // If no row comes back, ExecuteScalar gives null, which Convert turns into 0. A DBNull
            // result throws InvalidCastException instead.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_CHECKDUPLICATECONTRACTGROUPNAME, param));
        }

        public static DataTable FunGetStockByKeyFobID(MySqlParameter[] param)
        {
            // Tables[0] throws when the procedure returns no result set.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETSTOCKBYKEYFOBID, param).Tables[0];
        }

        /// <summary>
        /// The member's running base memberships, for the comma-separated product ids being sold.
        /// </summary>
        public static DataTable CheckBaseMemberShipAvailable(int MemberID, string ProductIDs)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@MemberID", MemberID),
                new MySqlParameter("@ProductIDs", ProductIDs)
            };
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_CHECKBASEMEMBERSHIPAVAILABLE, param).Tables[0];
        }

        /// <summary>
        /// Takes the same parameters as CheckBaseMemberShipAvailable but runs the centralized
        /// procedure.
        /// </summary>
        public static DataTable CheckBaseMemberShipAvailableCentralized(int MemberID, string ProductIDs)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@MemberID", MemberID),
                new MySqlParameter("@ProductIDs", ProductIDs)
            };
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_CHECKBASEMEMBERSHIPAVAILABLECENTRALIZED, param).Tables[0];
        }

        /// <summary>
        /// Per product info (comma-separated ids): member, product, dates, amount and the session
        /// owner (host user) with his mobile number.
        /// </summary>
        public static DataTable GetMemberDetails_WithHostUserid(string MemberProductInfoIds)
        {
            // The single-parameter overload is used; the ids are passed as one comma-separated
            // string.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETMEMBERDETAILS_WITHHOSTUSERID, new MySqlParameter("@MemberProductInfoIds", MemberProductInfoIds)).Tables[0];
        }
    }
}
