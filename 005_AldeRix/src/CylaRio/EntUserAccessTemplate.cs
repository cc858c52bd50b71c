/*
 * Holds one user access template for a company: its identity, name and status, and a flat set of
 * permission switches, mostly nullable ints, with a few string-valued settings. Nothing in the
 * class checks or combines the switches. Code reading them must handle null separately from any
 * number, since an int? that was never set is null, not 0. Dates are kept as strings, so parsing
 * and format are up to the caller.
 */
namespace CylaRio
{
    public class EntUserAccessTemplate
    {
        /// <summary>
        /// Non-nullable, so a new instance has id 0 until one is set.
        /// </summary>
        public int accesstemplateId { get; set; }
        public int companyId { get; set; }
        public string templateName { get; set; }
        public string description { get; set; }
        /// <summary>
        /// status is a plain int; its codes are not defined in this class.
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// Double, so a discount such as 0.1 is held in binary floating point and may not be exact.
        /// </summary>
        public double userDiscount { get; set; }
        public int? cancelbillsandreceipts { get; set; }
        public int? cancelreceipts { get; set; }
        public int? exporttoexcel { get; set; }
        public int? unlimitedfreeze { get; set; }
        public int? backdatedfreeze { get; set; }
        public int? changebillowner { get; set; }
        public int? changeclassappointment { get; set; }
        public int? changeCustomerOwner { get; set; }
        public int? changeServiceOwner { get; set; }
        public int? activationofActiveMembership { get; set; }
        public int? smsCustomer { get; set; }
        public int? createSmsTemplate { get; set; }
        public int? openCloseAccPeriod { get; set; }
        public int? recieveDailyReport { get; set; }
        public int? smsconfirmationreprotbyemail { get; set; }
        public int? createUpdateUser { get; set; }
        /// <summary>
        /// createdby is non-nullable while updatedby is int?, so a fresh instance reports creator 0
        /// but no updater.
        /// </summary>
        public int createdby { get; set; }
        /// <summary>
        /// Created and updated dates are strings, not DateTime, so no format is enforced here.
        /// </summary>
        public string createdDate { get; set; }
        public int? updatedby { get; set; }
        public string updateddate { get; set; }
        /// <summary>
        /// Module and page lists are single strings; any separator inside them is not defined by
        /// this class.
        /// </summary>
        public string moduleList { get; set; }
        public string pagelist { get; set; }
        public int? oldTemplateid { get; set; }
        public int? Writeoff { get; set; }
        public int? ClearTemplate { get; set; }
        public int? AddSessionOwner { get; set; }
        public int? ChangeStatusOfNoShow { get; set; }
        public int? BackDatedEntry { get; set; }
        public int? EditCustomer { get; set; }

        /// <summary>
        /// This one is a string, while most neighbouring switches are int?; the same holds for
        /// changebillownerOnPage, canviewfollowups_dashboard and sensitivedata.
        /// </summary>
        public string ReceiveCDR { get; set; }

        public int? CantakeAppointment { get; set; }


        public int? CanChangePaymentDetails { get; set; }
        public int? ReverseDepostionPaymentStatus { get; set; }
        public int? CreateEditBackDatedAppointments { get; set; }
        public int? modifyMembershipDates { get; set; }
        public int? showInManageTenantUser { get; set; }
        public int? forceactivate { get; set; }

        public int? CanBeClientRep { get; set; }


        public int? CanBeSessionOwner { get; set; }
        public int? UserDis_OnCampaign { get; set; }

        public int? CanProcessCommission { get; set; }

        public int? ReceiveAttendanceEmailAlert { get; set; }

        public int? EditStaffAttendance { get; set; }
        public int? MarkAttendance { get; set; }


        public int? WebsiteEmailNotification { get; set; }

        public int? CanReceiveClearTemplateEmail { get; set; }

        /// <summary>
        /// Member names mix casing and underscores, so serializers that match names exactly need
        /// the exact spelling, such as CanEditFirst_Middle_last_Name.
        /// </summary>
        public int? CanEditFirst_Middle_last_Name { get; set; }
        public int? CanUserGiveDiscountonTransfer { get; set; }
        public string changebillownerOnPage { get; set; }
        public int? CanTransferProduct { get; set; }

        public int? Canthisusereditclientprofilepage { get; set; }

        public int? Canthisuserprintreciept { get; set; }
        public int? Canthisuseremailreciept { get; set; }
        public int? Canmodifycommission { get; set; }
        public int? canthiseditrefferdby { get; set; }

        public int? can_user_add_language_to_tenant { get; set; }
        public int? canthisbouncecheck { get; set; }

        public int? export_withsensitive { get; set; }
        /// <summary>
        /// A string alongside the int? export_withsensitive; the class does not relate the two.
        /// </summary>
        public string sensitivedata { get; set; }
        public int? can_user_update_emailidandmobilenumber { get; set; }
        public int? DisallowManualStatusUpdate { get; set; }
        public int? renew_sms_and_email { get; set; }
        public int? can_user_create_ExternalbillingNo { get; set; }
        public int? can_user_edit_ExternalbillingNo { get; set; }
        public int? can_user_create_externalreceiptno { get; set; }
        public int? can_user_edit_externalreceiptno { get; set; }
        public int? Can_user_create_receipt_with_0_value { get; set; }
        public int? CanBeBillOwner { get; set; }
        public int? can_user_update_Credit_card { get; set; }
        public int? can_user_download_rcc_file { get; set; }
        public int? can_user_upload_rcc_file { get; set; }
        public int? can_user_create_Bill { get; set; }
        public string canviewfollowups_dashboard { get; set; }
        public int? can_user_refund_bill { get; set; }
        /// <summary>
        /// UnlimitedFreezingDays sits apart from unlimitedfreeze near the top; the two differ only
        /// in name, and this class keeps them independent.
        /// </summary>
        public int? UnlimitedFreezingDays { get; set; }
        public int? canusertakeadvancepayment { get; set; }
        public int? canuserfreemembership { get; set; }
        public int? cancelcontract { get; set; }
        public int? activatecontract { get; set; }
        public int? can_user_give_advancepayment_fromdigitalwallet { get; set; }
        public int? can_change_expiry_morethanvaliddays { get; set; }
        public int? cancelcontractincurrentmonth { get; set; }
        public int? cancelcontractwithbalance { get; set; }
        public int? can_user_give_backdatedadvance { get; set; }
        /// <summary>
        /// Typed as int? like the switches; no range is set, so negative values are not rejected
        /// here.
        /// </summary>
        public int? no_of_advanceinstance { get; set; }
        public int? ChangeMemberPhoto { get; set; }
        public int? can_user_view_followupcomment_AllOrOwn { get; set; }
        public int? can_this_user_edit_client_type { get; set; }
        public int? can_user_view_workflowrequest_All_Own_Dept { get; set; }
        public int? can_user_give_backdatedrefund { get; set; }
        /// <summary>
        /// no_of_refunddays, like no_of_advanceinstance, has no bounds enforced here.
        /// </summary>
        public int? no_of_refunddays { get; set; }
        public int? Can_This_User_Create_Quote { get; set; }
        public int? Can_This_User_Delete_Quote { get; set; }
        public int? Can_this_user_edit_nationalid { get; set; }
        public int? Can_this_user_freeze_membership { get; set; }
        public int? can_this_user_change_appointment_with_SessionOwner { get; set; }
        public int? can_cancel_appointment_restrict_period { get; set; }
        public int? can_this_User_Terminate_a_member { get; set; }
        public int? can_this_User_Revoke_Termination_of_a_member { get; set; }
        public int? can_this_user_approve_sales_commission { get; set; }
        public int? can_this_user_process_sales_commission { get; set; }
        public int? can_this_user_cancel_freeze { get; set; }
        public int? can_this_user_override_transfer { get; set; }
        public int? can_this_user_do_this_adjustment_upgrade { get; set; }

    }
}
