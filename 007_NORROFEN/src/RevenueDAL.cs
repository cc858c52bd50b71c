/*
 * Wraps MySQL stored procedures for revenue recognition, membership transfer, upgrade, refund,
 * cancellation, expiry and period closing behind static methods, each passing the caller's
 * parameter array straight to SqlHelper. Writes run on the caller's MySqlTransaction and return
 * the procedure's scalar result converted to int, so several of them can be committed or rolled
 * back as one unit. Reads return either the whole DataSet or only its first table. Most reads also
 * take the transaction, so they run on its connection and see changes made earlier in it; a few
 * take a plain connection instead. The class keeps no state beyond its procedure-name constants,
 * so the order of calls is set entirely by callers.
 */
using CylaRio;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using Newtonsoft.Json;

namespace NORROFEN
{
    /// <summary>
    /// Every member is static, and each constant below holds the exact procedure name sent to the
    /// server, so renaming a procedure means changing only the string value.
    /// </summary>
    public class RevenueDAL
    {
        #region stored procedure name

        const string Proc_Insert_RevenueRecognition = "Proc_Insert_RevenueRecognition";
        const string Proc_Delete_Update_Rev_Transfer = "Proc_Delete_Update_Rev_Transfer";
        const string Proc_GetTransferToDetails_new = "Proc_GetTransferToDetails_new";
        /// <summary>
        /// Shared by GetUpgradeFromAndToDetails and both GetMembershipAndRevenue overloads, so a
        /// change to this procedure's result shape affects all three.
        /// </summary>
        public const string Proc_GetRevDetails = "Proc_GetRevDetails";
        public const string Proc_Delete_Update_Rev_Upgrade = "Proc_Delete_Update_Rev_Upgrade";
        public const string Proc_Delete_Update_Rev_MembershipCancelled = "Proc_Delete_Update_Rev_MembershipCancelled";
        public const string proc_get_posrevenue_details_new = "proc_get_posrevenue_details_new";
        public const string Proc_Delete_Update_Rev_Refund_Pos = "Proc_Delete_Update_Rev_Refund_Pos";
        public const string Proc_Delete_Update_Rev_Refund = "Proc_Delete_Update_Rev_Refund";
        const string Proc_DeleteUnclosedRevenue = "Proc_DeleteUnclosedRevenue";
        const string Proc_Delete_Update_Rev_ForceExpiry = "Proc_Delete_Update_Rev_ForceExpiry";
        const string Proc_Delete_Update_Rev_ForceExpiry_Bulk = "Proc_Delete_Update_Rev_ForceExpiry_Bulk";
        const string Proc_GetRevDetails_BillCancelled = "Proc_GetRevDetails_BillCancelled";
        const string Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership = "Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership";
        const string Proc_DeleteRevenue_AdditionalPayment_Membership = "Proc_DeleteRevenue_AdditionalPayment_Membership";
        const string Proc_GetRevClosed_Transfer_Upgrade = "Proc_GetRevClosed_Transfer_Upgrade";
       
        const string proc_Insert_Delete_Transfer_Upgrade_Rev = "proc_Insert_Delete_Transfer_Upgrade_Rev";
        const string Proc_Delete_RevenueRecognition_Freez = "Proc_Delete_RevenueRecognition_Freez";
        const string Proc_UpdateFreezCharegeRecognizedDate = "Proc_UpdateFreezCharegeRecognizedDate";
        const string Proc_close_revenue_accountingperioud = "proc_close_revenue_accountingperioud";
        const string Proc_Get_OpenMinMaxMonthYear = "Proc_Get_OpenMinMaxMonthYear";
        const string Proc_GetMemberProductInfoIdAndAdditionalPaymentId = "Proc_GetMemberProductInfoIdAndAdditionalPaymentId";
        const string proc_get_revenue_upload_date = "proc_get_revenue_upload_date";

        public const string Proc_GetMemberProductInfo = "Proc_GetMemberProductInfo";
        const string Proc_GetMemberProductInfo_Bulk = "Proc_GetMemberProductInfo_Bulk";
        const string Proc_GetAdditionalPayment = "Proc_GetAdditionalPayment";
        
        const string Proc_Insert_RevenueRecognition_PosProduct = "Proc_Insert_RevenueRecognition_PosProduct";

        const string proc_update_delete_gifvoucher_recognition = "proc_update_delete_gifvoucher_recognition";
        const string proc_update_memberproductinfo_revised_amount = "proc_update_memberproductinfo_revised_amount";
        const string proc_getmemberproductinfofromandtodetails = "proc_getmemberproductinfofromandtodetails";
        const string proc_gettransferfromTo_memberships = "proc_gettransferfromTo_memberships";
        /// <summary>
        /// The identifier and the string are spelled differently; only the string value is sent to
        /// the server, so a rename must change the value.
        /// </summary>
        const string proc_get_transferfrom_revenue_transfert_omemberships = "proc_get_transferfrom_revenue_transferto_memberships";
        const string proc_get_all_used_dyas_upgradedfrom_membership = "proc_get_all_used_dyas_upgradedfrom_membership";
        #endregion
        /// <summary>
        /// Runs the insert inside the caller's transaction and converts the scalar with
        /// Convert.ToInt32: a null result becomes 0, while a DBNull result throws
        /// InvalidCastException.
        /// </summary>
        public static int InsertRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Insert_RevenueRecognition, prm));
        }

        /// <summary>
        /// As with the other int-returning wrappers, the value is whatever the procedure selects
        /// first, not a count of affected rows, because ExecuteScalar is used rather than
        /// ExecuteNonQuery.
        /// </summary>
        public static int UpdateDeleteTransferRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Transfer, prm));
        }
        /// <summary>
        /// Takes a connection instead of a transaction, so this read is not tied to a caller's unit
        /// of work.
        /// </summary>
        public static DataSet GetTransferFromAndToDetails(MySqlParameter[] prm, MySqlConnection con)
        {
            return (SqlHelper.ExecuteDataset(con, Proc_GetTransferToDetails_new, prm));
        }
        /// <summary>
        /// Calls the same procedure as GetMembershipAndRevenue(tran); the two differ only in name,
        /// so the parameters alone decide which rows come back.
        /// </summary>
        public static DataSet GetUpgradeFromAndToDetails(MySqlParameter[] prm, MySqlTransaction tran)
        {

            return (SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails, prm));
        }

        public static int UpdateDeleteUpgradeRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Upgrade, prm));
        }
        public static DataSet GetMembershipAndRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return (SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails, prm));
        }
        public static int UpdateDeleteMembershipCancelledTerminateRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_MembershipCancelled, prm));
        }
        /// <summary>
        /// Returns only the first result table; if the procedure yields no result set, Tables[0]
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static System.Data.DataTable GetAdditionalPaymentRevenue(MySqlConnection con, MySqlParameter[] prm)
        {
            return (SqlHelper.ExecuteDataset(con, proc_get_posrevenue_details_new, prm)).Tables[0];
        }
        /// <summary>
        /// Overloads the transaction version by taking a MySqlConnection first; the compiler picks
        /// between them by parameter types, not by order.
        /// </summary>
        public static DataSet GetMembershipAndRevenue(MySqlConnection con, MySqlParameter[] prm)
        {
            return (SqlHelper.ExecuteDataset(con, Proc_GetRevDetails, prm));
        }
        public static int UpdateDeleteMembershipRefundRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Refund, prm));
        }
        public static int UpdateDeletePosRefundRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_Refund_Pos, prm));
        }
        /// <summary>
        /// Shares the caller's transaction so the deletion can be rolled back together with the
        /// writes around it.
        /// </summary>
        public static int DeleteUnclosedRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_DeleteUnclosedRevenue, prm));
        }
        public static int UpdateDeleteExpiryDateChangeRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_ForceExpiry, prm));
        }
        /// <summary>
        /// Bulk counterpart of UpdateDeleteExpiryDateChangeRevenue; the call shape is identical,
        /// but the array must match this other procedure's parameters.
        /// </summary>
        public static int UpdateDeleteExpiryDateChangeRevenue_bulk(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Delete_Update_Rev_ForceExpiry_Bulk, prm));
        }
        public static DataSet GetRevenueForbillCancelled(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return (SqlHelper.ExecuteDataset(tran, Proc_GetRevDetails_BillCancelled, prm));
        }
        public static int DeleteRevenueAdditionalPaymentAndMembership(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_DeleteRevenue_AdditionalPayment_Membership, prm));
        }
        public static System.Data.DataTable GetRevenueClosedAgainstPosAndMembership(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return (SqlHelper.ExecuteDataset(tran, Proc_GetRevenueClosedOrNot_AdditionalPayment_Membership, prm)).Tables[0];
        }

         public static int ReverseUpgradeAndTransferMembership(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, proc_Insert_Delete_Transfer_Upgrade_Rev, prm));
        }

        #region CloseRevnueBatch
        public static int UpdateFreezeChargeRecognizedDate(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_UpdateFreezCharegeRecognizedDate, prm));
        }
        public static int CloseOpenRevenue(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_close_revenue_accountingperioud, prm));
        }
        /// <summary>
        /// Reads through a connection rather than the transaction the two writes above use, and
        /// returns only the first table.
        /// </summary>
        public static System.Data.DataTable GetOpenMinAndMaxMonthYear(MySqlParameter[] prm, MySqlConnection con)
        {
            return (SqlHelper.ExecuteDataset(con, Proc_Get_OpenMinMaxMonthYear, prm)).Tables[0];
        }
        #endregion

        public static System.Data.DataTable GetMemberProductInfoIdAndAdditionalPaymentId(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return (SqlHelper.ExecuteDataset(tran, Proc_GetMemberProductInfoIdAndAdditionalPaymentId, prm)).Tables[0];
        }
        public static System.Data.DataTable GetRevenueUploadDate(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return (SqlHelper.ExecuteDataset(tran, proc_get_revenue_upload_date, prm)).Tables[0];
        }
        public static DataSet GetMembershipDetails(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return (SqlHelper.ExecuteDataset(tran, Proc_GetMemberProductInfo, prm));
        }
         /// <summary>
         /// Bulk variant of GetMembershipDetails; both return the full DataSet, so callers can read
         /// every result table.
         /// </summary>
         public static DataSet GetMembershipDetails_Bulk(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return (SqlHelper.ExecuteDataset(tran, Proc_GetMemberProductInfo_Bulk, prm));
        }
         public static System.Data.DataTable GetPosBillingDetails(MySqlParameter[] prm, MySqlTransaction tran)
        {
            return (SqlHelper.ExecuteDataset(tran, Proc_GetAdditionalPayment, prm)).Tables[0];
        }

         /// <summary>
         /// Point-of-sale product insert, with the same scalar-to-int conversion as InsertRevenue.
         /// </summary>
         public static int InsertRevenueForPosProduct(MySqlParameter[] prm, MySqlTransaction tran)
         {
             return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, Proc_Insert_RevenueRecognition_PosProduct, prm));
         }

         public static int UpdateDeleteGiftVoucherRecognition(MySqlParameter[] prm, MySqlTransaction tran)
         {
             return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, proc_update_delete_gifvoucher_recognition, prm));
         }


         public static int UpdateMemberProductInfo(MySqlParameter[] prm, MySqlTransaction tran)
         {
             return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, proc_update_memberproductinfo_revised_amount, prm));
         }

         /// <summary>
         /// The transaction is optional. With null, the query runs on a connection from
         /// DataProvider.GetConnection(). With a transaction, it runs on that transaction's
         /// connection and so sees the transaction's own uncommitted changes.
         /// </summary>
         public static DataSet GetUpgradeMemberProductinfoFromAndToDetails(MySqlParameter[] prm, MySqlTransaction tran = null)
         {
             if (tran == null)
             {
                 MySqlConnection con = DataProvider.GetConnection();
                 return (SqlHelper.ExecuteDataset(con, proc_getmemberproductinfofromandtodetails, prm));
             }
             else
             {
                 return (SqlHelper.ExecuteDataset(tran, proc_getmemberproductinfofromandtodetails, prm));
             }
         }


         /// <summary>
         /// Returns only the first table the procedure yields; any further result sets are dropped.
         /// </summary>
         public static DataTable GetPreviousUpgradedFromMemberships(MySqlParameter[] prm, MySqlTransaction tran)
         {
             return (SqlHelper.ExecuteDataset(tran, proc_get_all_used_dyas_upgradedfrom_membership, prm)).Tables[0];
         }
         /// <summary>
         /// The only method here that builds its own parameters. The names
         /// p_transferfrom_grouppaymentid and p_transferfrom_memberid must match the procedure's
         /// parameter names, and the group payment id is passed as a string.
         /// </summary>
         public static DataSet GetTransferFromAndtoMemberships(string transferFromGroupPaymentId,int MemberId, MySqlTransaction tran)
         {
             MySqlParameter[] prm = new MySqlParameter[]
                                       {
                                       new MySqlParameter("p_transferfrom_grouppaymentid",transferFromGroupPaymentId),
                                       new MySqlParameter("p_transferfrom_memberid",MemberId),
                                       };
             return (SqlHelper.ExecuteDataset(tran, proc_gettransferfromTo_memberships, prm));
         }


         /// <summary>
         /// Returns the whole DataSet, so callers must know which table index holds which result.
         /// </summary>
         public static DataSet GetTransferFromRevenue_TranferToMembershipDetails(MySqlParameter[] prm, MySqlTransaction tran)
         {
             return (SqlHelper.ExecuteDataset(tran, proc_get_transferfrom_revenue_transfert_omemberships, prm));
         }
    }
}
