using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// The bill and member updates the billing pieces ask of Common; the work is PRITANIX.Common's.
    /// </summary>
    public partial class Common
    {
        /// <summary>
        /// Each wrapper passes the caller's transaction through unchanged; committing or rolling
        /// back stays with whoever owns it.
        /// </summary>
        public static void UpdateBalance_InMemberEnrollment(MySqlTransaction tran, int MemberId)
        {
            PRITANIX.Common.UpdateBalance_InMemberEnrollment(tran, MemberId);
        }

        /// <summary>
        /// Returns whatever PRITANIX.Common reports for this bill, unchanged.
        /// </summary>
        public static int UpdateBalanceInBilling(MySqlTransaction tran, int BillingId)
        {
            return PRITANIX.Common.UpdateBalanceInBilling(tran, BillingId);
        }

        public static void UpdateBillDetailsInBilling(MySqlTransaction tran, long BillingId, int BillAtId, int BillForId)
        {
            // The billing id arrives as long but goes on as int, so an id above int.MaxValue (e.g.
            // 3,000,000,000) throws OverflowException here instead of updating a wrong bill.
            PRITANIX.Common.UpdateBillDetailsInBilling(tran, System.Convert.ToInt32(BillingId), BillAtId, BillForId);
        }

        public static void UpdateMemberBillingInfoAll(MySqlTransaction tran, int MemberId, int BillingId, int TenantId, int BillAtId, int BillForId, int offerbilltype)
        {
            PRITANIX.Common.UpdateMemberBillingInfoAll(tran, MemberId, BillingId, TenantId, BillAtId, BillForId, offerbilltype);
        }

        public static void FunUpdateBillingAgreement(MySqlTransaction tran, int BillingId, int PackageId, int TenantId, int MemberId, int Agreement, int UserId)
        {
            PRITANIX.Common.FunUpdateBillingAgreement(tran, BillingId, PackageId, TenantId, MemberId, Agreement, UserId);
        }

        public static void UpdateGroupInfoContract(MySqlTransaction tran, int BillingId, string GroupName, string GroupGuid, string MemberIds, int ContractId, int MemberId, int UserId, string JSON, int TenantId, int MemberContractId)
        {
            PRITANIX.Common.UpdateGroupInfoContract(tran, BillingId, GroupName, GroupGuid, MemberIds, ContractId, MemberId, UserId, JSON, TenantId, MemberContractId);
        }

        public static void UpdateContractDatainContractGroup_Member(MySqlTransaction tran, int BillingId, string ContractGroupGuid, int MemberId, int MemberContractId)
        {
            PRITANIX.Common.UpdateContractDatainContractGroup_Member(tran, BillingId, ContractGroupGuid, MemberId, MemberContractId);
        }

        public static void UpdateMemerProductInfo_ForMemberType(MySqlTransaction tran, int MemberId, int BillingId, int TenantId)
        {
            PRITANIX.Common.UpdateMemerProductInfo_ForMemberType(tran, MemberId, BillingId, TenantId);
        }

        public static void Update_Member_FromMembershipRecord(MySqlTransaction tran, int MemberId, int TenantId)
        {
            PRITANIX.Common.Update_Member_FromMembershipRecord(tran, MemberId, TenantId);
        }

        /// <summary>
        /// The follow-up's validation message (empty when it is valid).
        /// </summary>
        public string ValidateFollowup(string followuptype, string followupstatus, string callresponse, string callcomments, string callconvertibility, string followupdate, string nextfollowupdate, string expecteddate, string expectedamt, string nextdate, string contacttype)
        {
            // Uses no instance state, though it is called through an instance while its neighbours
            // are static. An empty result means the follow-up passed.
            return PRITANIX.Common.ValidateFollowup(followuptype, followupstatus, callresponse, callcomments, callconvertibility, followupdate, nextfollowupdate, expecteddate, expectedamt, nextdate, contacttype);
        }
    }
}
