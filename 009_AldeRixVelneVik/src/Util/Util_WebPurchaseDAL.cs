using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.Util
{
    /// <summary>
    /// Data access for the web purchase pages (products, members, payment gateway, error log); each method runs its stored procedure.
    /// </summary>
    public partial class Util_WebPurchaseDAL : DataProvider
    {
        private const string S_PROC_WEBPURCHASE_CHECKBYMOBILENO = "WebPurchase_CheckByMobileNo";
        private const string S_PROC_PRODUCTGETALL = "ProductGetall";
        private const string S_PROC_WEBPURCHASE_GETTERMS_CONDITION = "WebPurchase_GetTerms_Condition";
        private const string S_PROC_WEBPURCHASE_PRODUCTTYPE_GETALL = "WebPurchase_ProductType_Getall";
        private const string S_PROC_GYM_MEMBERCOMMON_WEBPURCHASE_BYID = "Gym_MemberCommon_WebPurchase_Byid";
        private const string S_PROC_GYM_MEMBERCOMMON_WEBPURCHASE_BYKEY = "Gym_MemberCommon_WebPurchase_Bykey";
        private const string S_PROC_UPDATE_WEBPURCHASE_DATAVALUE = "Update_Webpurchase_DataValue";
        private const string S_PROC_WEBPURCHASE_GETTENANTIDANDCOMPANYID = "WebPurchase_GetTenantIdAndCompanyId";
        private const string S_PROC_GYM_MEMBERCOMMON_WEBPURCHASE_INSERT_INTO_MEMBECOMMON = "Gym_MemberCommon_WebPurchase_Insert_Into_MembeCommon";
        private const string S_PROC_GETCLIENTREP_FORWEBPURCHASE = "GetClientRep_ForWebPurchase";
        private const string S_PROC_WEBPURCHASE_GETPAYMENTGATEWAYDETAILS = "WebPurchase_GetpaymentGatewayDetails";
        private const string S_PROC_WEBPURCHASE_FILLDROPDOWN = "WebPurchase_FillDropDown";
        private const string S_PROC_WEBPURCHASE_GETPRODUCTS = "WebPurchase_GetProducts";
        private const string S_PROC_WEBPURCHASE_GETCAMPAIGNPRODUCTS = "WebPurchase_GetCampaignProducts";
        private const string S_PROC_WEBPURCHASE_GETACTIVATIONDATE = "WebPurchase_GetActivationDate";
        private const string S_PROC_WEBPURCHASE_SAVEPRODUCTSITEM = "WebPurchase_SaveProductsItem";
        private const string S_PROC_GETBILLINGDETAILS_BYREF = "GetBillingDetails_ByRef";
        private const string S_PROC_WEBPURCHASE_WRITETOERRORLOG = "WebPurchase_WriteToErrorLog";

        /// <summary>
        /// The reader holds its connection open until the caller closes it.
        /// </summary>
        public static MySqlDataReader WebPurchase_CheckByMobileNo(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_WEBPURCHASE_CHECKBYMOBILENO, param);
        }

        public static MySqlDataReader ProductGetall(MySqlParameter[] param)
        {
            // Like the mobile-number check, this reader keeps its connection open until closed.
            // The caller must read it through and close it.
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_PRODUCTGETALL, param);
        }

        public static MySqlDataReader WebPurchase_GetTerms_Condition(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_WEBPURCHASE_GETTERMS_CONDITION, param);
        }

        public static MySqlDataReader WebPurchase_ProductType_Getall(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_WEBPURCHASE_PRODUCTTYPE_GETALL, param);
        }

        public static DataTable Gym_MemberCommon_WebPurchase_Byid(MySqlParameter[] param)
        {
            // Only the first result set is returned. A procedure that returns none makes Tables[0]
            // throw IndexOutOfRangeException.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GYM_MEMBERCOMMON_WEBPURCHASE_BYID, param).Tables[0];
        }

        public static DataTable Gym_MemberCommon_WebPurchase_Bykey(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GYM_MEMBERCOMMON_WEBPURCHASE_BYKEY, param).Tables[0];
        }

        public static int Update_Webpurchase_DataValue(MySqlParameter[] param)
        {
            // This runs on its own connection without a transaction. It does not roll back with a
            // failed member insert or item save.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_UPDATE_WEBPURCHASE_DATAVALUE, param);
        }

        public static DataTable WebPurchase_GetTenantIdAndCompanyId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_GETTENANTIDANDCOMPANYID, param).Tables[0];
        }

        /// <summary>
        /// Runs in the caller's transaction; returns the id the procedure gives back.
        /// </summary>
        public static int Gym_MemberCommon_WebPurchase_Insert_Into_MembeCommon(MySqlTransaction tran, MySqlParameter[] param)
        {
            // A null scalar (no row) converts to 0 and DBNull throws InvalidCastException. A value
            // above 2147483647 throws OverflowException. An exception leaves the transaction open
            // for the caller to roll back.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_GYM_MEMBERCOMMON_WEBPURCHASE_INSERT_INTO_MEMBECOMMON, param));
        }

        public static DataTable GetClientRep_ForWebPurchase(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETCLIENTREP_FORWEBPURCHASE, param).Tables[0];
        }

        public static DataTable WebPurchase_GetpaymentGatewayDetails(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_GETPAYMENTGATEWAYDETAILS, param).Tables[0];
        }

        public static DataSet WebPurchase_FillDropDown(MySqlParameter[] param)
        {
            // All result sets come back in one DataSet. Callers take each list's table by its
            // position in the procedure's output.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_FILLDROPDOWN, param);
        }

        public static DataSet WebPurchase_GetProducts(MySqlParameter[] param)
        {
            // Callers index the result sets by the procedure's SELECT order, so reordering that
            // output breaks them.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_GETPRODUCTS, param);
        }

        public static DataSet WebPurchase_GetCampaignProducts(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_GETCAMPAIGNPRODUCTS, param);
        }

        public static DataTable WebPurchase_GetActivationDate(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_WEBPURCHASE_GETACTIVATIONDATE, param).Tables[0];
        }

        /// <summary>
        /// Runs in the caller's transaction; returns the id the procedure gives back.
        /// </summary>
        public static int WebPurchase_SaveProductsItem(MySqlTransaction tran, MySqlParameter[] param)
        {
            // The conversion is the same as for the member insert. No row gives 0, so a 0 id may
            // mean nothing was returned rather than a real id.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_WEBPURCHASE_SAVEPRODUCTSITEM, param));
        }

        public static DataTable GetBillingDetails_ByRef(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETBILLINGDETAILS_BYREF, param).Tables[0];
        }

        public static int WebPurchase_WriteToErrorLog(MySqlParameter[] param)
        {
            // The entry is written on a fresh connection outside any caller transaction. It is
            // kept even if the caller's work is rolled back.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_WEBPURCHASE_WRITETOERRORLOG, param);
        }
    }
}
