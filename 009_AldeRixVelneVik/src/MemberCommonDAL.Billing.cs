using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The member billing writes and look-ups of PRITANIX's ClsMemberBilling, purchase and MemberCommonBLL.
    /// </summary>
    public partial class MemberCommonDAL
    {
        private const string S_PROC_INSERT_BILLS = "gym_billing_insert";
        private const string S_PROC_BILLINGRECEIPTLINK_INSERT = "gym_billingreceiptlink_insert";
        private const string S_PROC_INSERT_BILLINGPAYMENT = "gym_billingpayment_insert";
        private const string S_PROC_CHANGEPAYMENTHISTORY_INSERT = "gym_changepaymenthistory_insert";
        private const string S_PROC_RECEIPTADDITIONALPAYMENT_INSERT = "gym_receiptadditionalpayment_insert";
        private const string S_PROC_SAVE_TAX_FOR_MEMBERSHIP = "Save_Tax_For_MemberShip";
        private const string S_PROC_SAVE_TAX_FOR_ADDITIONALPAYMENT = "Save_Tax_For_AdditionalPayment";
        private const string S_PROC_MEMBERSHIPTYPE_GETALL = "gym_membershiptype_getall";
        private const string S_PROC_GROUP_UNIQUEGROUPID = "Get_Group_UniqueGroupID";
        private const string S_PROC_CHECKDUPLICATE_FORPRODUCT = "CheckDuplicate_ForProduct";
        private const string S_PROC_INSERT_MEMBERPRODUCTINFO = "gym_memberproductinfo_insert";
        private const string S_PROC_OVERLAPPINGPRODUCT_UPDATE = "Overlappingproduct_update";
        private const string S_PROC_NUMBERINGFORMAT = "GetbillsandpaymentsNumberingFormat";
        private const string S_PROC_NEXTNUMBER_BILLSANDPAYMENT = "GetNextNumberForBillsandPayment";
        private const string S_PROC_NEXTNUMBER_RECEIPTMASTER = "GetNextNumberForReceiptMaster";
        private const string S_PROC_NEXTNUMBER_RECEIPTLINKMASTER = "GetNextNumberForReceiptLinkMaster";
        private const string S_PROC_GETMEMBERDETAILS = "gym_membercommon_getdetails";
        private const string S_PROC_INSERT_BILLINGRECEIPT = "gym_billingreceipt_insert";
        private const string S_PROC_INSERT_PDCDETAILS = "gym_pdcdetails_insert";
        private const string S_PROC_INSERT_PREPAIDDEPOSITTRANSACTION = "gym_prepaiddeposittransaction_insert";
        private const string S_PROC_INSERT_ADDITIONALPAYMENT_SERVICEOWNER = "gym_billingadditionalpayment_insert";

        /// <summary>
        /// Inserts one bill and returns its id.
        /// </summary>
        public static int Insert_Bills(MySqlTransaction tran, MySqlParameter[] param)
        {
            // The first column of the first row becomes the id. Convert.ToInt32 gives 0 when no
            // row comes back, throws InvalidCastException on NULL (DBNull) and throws
            // OverflowException above 2,147,483,647. The same holds for the other int-returning
            // scalar inserts here.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERT_BILLS, param));
        }

        public static int BillingReceiptLink_insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_BILLINGRECEIPTLINK_INSERT, param));
        }

        public static int Insert_BillingPayment(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERT_BILLINGPAYMENT, param));
        }

        public static int Insert_ChangePaymentHistory_insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_CHANGEPAYMENTHISTORY_INSERT, param));
        }

        public static int ReceiptAdditionalPayment_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Returns the affected-row count, not an id, unlike the scalar inserts above.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_RECEIPTADDITIONALPAYMENT_INSERT, param);
        }

        /// <summary>
        /// Stores the membership tax rows given as one JSON array (p_membership_tax).
        /// </summary>
        public static int Save_Tax_For_MemberShip(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_SAVE_TAX_FOR_MEMBERSHIP, param);
        }

        public static int Save_Tax_For_AdditionalPayment(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_SAVE_TAX_FOR_ADDITIONALPAYMENT, param);
        }

        public static DataTable GetAll_Gym_MembershipType(MySqlParameter[] param)
        {
            // Reads through GetConnection() rather than the transaction, so it does not see the
            // caller's uncommitted billing rows. The same holds for the other GetConnection()
            // reads here.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_MEMBERSHIPTYPE_GETALL, param).Tables[0];
        }

        /// <summary>
        /// The next free billing group id of the tenant (first column of the first row).
        /// </summary>
        public static DataTable Get_Group_UniqueGroupID(MySqlTransaction tran, int Tenantid)
        {
            // Read inside the caller's transaction, so it sees the rows that transaction has
            // written but not yet committed.
            return SqlHelper.ExecuteDataset(tran, S_PROC_GROUP_UNIQUEGROUPID, new MySqlParameter("@Tenantid", Tenantid)).Tables[0];
        }

        public static DataTable mstBillReceiptClosingPeriod_checkifexist(MySqlParameter[] param)
        {
            // global:: starts the name lookup at the root namespace. Methods like this one only
            // forward to NORROFEN.
            return global::NORROFEN.BPAddPaymentMstDAL.mstBillReceiptClosingPeriod_checkifexist(param);
        }

        public static DataTable CheckDuplicate_ForProduct(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_CHECKDUPLICATE_FORPRODUCT, param).Tables[0];
        }

        public static object Insert_MemberProductinfo(MySqlTransaction tran, MySqlParameter[] param)
        {
            // The scalar is returned raw: null when the procedure returns no row, and DBNull.Value
            // when the value is NULL. The caller converts it.
            return SqlHelper.ExecuteScalar(tran, S_PROC_INSERT_MEMBERPRODUCTINFO, param);
        }

        public static object Overlappingproduct_update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteScalar(tran, S_PROC_OVERLAPPINGPRODUCT_UPDATE, param);
        }

        public static DataTable getTenantUserSettings(string userid, string companyid, string tenantId)
        {
            return global::NORROFEN.Helper.getTenantUserSettings(userid, companyid, tenantId);
        }

        public static DataSet gymparam_getall(string Class, string tenantId)
        {
            return global::NORROFEN.MemberCommonDAL.gymparam_getall(Class, tenantId);
        }

        /// <summary>
        /// This overload reads outside any transaction. The overload with tran reads on the
        /// caller's connection and sees its uncommitted rows. The next-number methods below pair
        /// the same way, but there tran comes first.
        /// </summary>
        public static DataTable GetbillsandpaymentsNumberingFormat(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_NUMBERINGFORMAT, param).Tables[0];
        }

        public static DataTable GetbillsandpaymentsNumberingFormat(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_NUMBERINGFORMAT, param).Tables[0];
        }

        public static DataTable GetNextNumberForBillsandPayment(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_NEXTNUMBER_BILLSANDPAYMENT, param).Tables[0];
        }

        public static DataTable GetNextNumberForBillsandPayment(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_NEXTNUMBER_BILLSANDPAYMENT, param).Tables[0];
        }

        public static DataTable GetNextNumberForReceiptMaster(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_NEXTNUMBER_RECEIPTMASTER, param).Tables[0];
        }

        public static DataTable GetNextNumberForReceiptMaster(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_NEXTNUMBER_RECEIPTMASTER, param).Tables[0];
        }

        public static DataTable GetNextNumberForReceiptLinkMaster(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_NEXTNUMBER_RECEIPTLINKMASTER, param).Tables[0];
        }

        public static DataTable GetNextNumberForReceiptLinkMaster(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_NEXTNUMBER_RECEIPTLINKMASTER, param).Tables[0];
        }

        /// <summary>
        /// The member's row (meco_enquiryDate ...) read inside the caller's transaction.
        /// </summary>
        public static DataTable GetMemberDetails(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_GETMEMBERDETAILS, param).Tables[0];
        }

        /// <summary>
        /// Inserts one additional payment (with its service owner) of a bill; returns its id.
        /// </summary>
        public static int Insert_BillingAdditionalPaymentWithServiceOwner(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERT_ADDITIONALPAYMENT_SERVICEOWNER, param));
        }

        /// <summary>
        /// Inserts one receipt of a bill; returns its id.
        /// </summary>
        public static int Insert_BillingReceipt(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_INSERT_BILLINGRECEIPT, param));
        }

        public static int Insert_PDCDetails(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERT_PDCDETAILS, param);
        }

        public static int Insert_PrepaidDepositTransaction(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_INSERT_PREPAIDDEPOSITTRANSACTION, param);
        }
    }
}
