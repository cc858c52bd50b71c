using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// The loyalty card links and redemptions written with a bill, in the caller's transaction.
    /// </summary>
    public partial class LoyaltyProgram
    {
        public static int FunLinkLoyaltyCard(MySqlTransaction tran, LoyaltyProgramInfo lpinfo)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@LoyaltyProgramCode", lpinfo.LoyaltyProgramCode),
                new MySqlParameter("@LoyaltyProgramCardNo", lpinfo.LoyaltyProgramCardNo),
                new MySqlParameter("@TenantID", lpinfo.TenantID),
                new MySqlParameter("@MemberID", lpinfo.MemberID),
                new MySqlParameter("@MobileNo", lpinfo.MobileNo),
                new MySqlParameter("@Status", lpinfo.Status),
                new MySqlParameter("@CreatedBy", lpinfo.CreatedBy),
                new MySqlParameter("@CreatedDate", lpinfo.CreatedDate)
            };
            return SqlHelper.ExecuteNonQuery(tran, "FunLinkLoyaltyCard", param);
        }

        /// <summary>
        /// Marks the loyalty transactions of the comma list as redeemed against the receipt.
        /// </summary>
        public static int FunUpdateRedemtionDetails(MySqlTransaction tran, string LoyaltyTransactionIDs, string ReceiptID)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@LoyaltyTransactionIDs", LoyaltyTransactionIDs),
                new MySqlParameter("@ReceiptID", ReceiptID)
            };
            return SqlHelper.ExecuteNonQuery(tran, "FunUpdateRedemtionDetails", param);
        }
    }
}
