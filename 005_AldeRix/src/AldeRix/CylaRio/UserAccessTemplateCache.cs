/*
 * Holds one access template's settings in short-named properties, plus two small link records and
 * a static class of lookup maps from longer column keys to those short names. The maps and classes
 * line up only by their strings. For instance, the UserAccessTemplateCache map sends
 * "templateName" to "tname", the property of that name, and "PageAccessTemplateCache" to "pat",
 * the list of page rows. Template, tenant-link and page rows each carry a tempid, which is the
 * only thing relating them; no code here joins, filters or validates them.
 */
using System.Collections.Generic;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// The flags are non-nullable bools, so an instance made with new and never set reads false for
    /// each one, and the numeric properties read 0. Only the strings and pat start null.
    /// </summary>
    public class UserAccessTemplateCache
    {
        public int tempid { get; set; }
        public int cid { get; set; }
        public string tname { get; set; }
        /// <summary>
        /// udis is a decimal paired in the map with "userDiscount". Nothing here fixes whether it
        /// is an amount or a percentage, or bounds its range.
        /// </summary>
        public decimal udis { get; set; }
        public bool cbr { get; set; }
        public bool ete { get; set; }
        public bool ulf { get; set; }
        public bool bdf { get; set; }
        public bool cbo { get; set; }
        public bool cco { get; set; }
        public bool cso { get; set; }
        public bool aam { get; set; }
        public bool sc { get; set; }
        public bool cst { get; set; }
        public bool ocap { get; set; }
        public bool rdr { get; set; }
        public bool scre { get; set; }
        public bool cus { get; set; }
        public string ml { get; set; }
        public string pl { get; set; }
        public int otid { get; set; }
        public bool wo { get; set; }
        public bool ct { get; set; }
        public bool aso { get; set; }
        public bool csns { get; set; }
        public bool bde { get; set; }
        public bool ec { get; set; }
        public string rcdr { get; set; }
        public bool cta { get; set; }
        public bool ccpd { get; set; }
        public bool rdps { get; set; }
        public bool cebda { get; set; }
        public bool mmd { get; set; }
        public bool simtu { get; set; }
        public bool fc { get; set; }
        public bool cbcr { get; set; }
        public bool cbso { get; set; }
        /// <summary>
        /// ulfd is an int while nifd is a string, so comparing the two numerically needs a parse
        /// first.
        /// </summary>
        public int ulfd { get; set; }
        public bool udoc { get; set; }
        public bool cpc { get; set; }
        public bool raea { get; set; }
        public bool esa { get; set; }
        public bool ma { get; set; }
        public bool wen { get; set; }
        public bool crcte { get; set; }
        public bool cefn { get; set; }
        public bool cugdt { get; set; }
        public string cbop { get; set; }
        public bool cuembw { get; set; }
        public bool cuucs { get; set; }
        public bool cucc { get; set; }
        public bool cucec { get; set; }
        public bool upc { get; set; }
        public bool cuvqs { get; set; }
        public bool ctp { get; set; }
        public bool cmli { get; set; }
        public bool ctuecpp { get; set; }
        public bool ctupr { get; set; }
        public bool ctuer { get; set; }
        public bool cmc { get; set; }
        public bool cterb { get; set; }
        public bool cualtt { get; set; }
        public bool ctbc { get; set; }
        public bool ews { get; set; }
        public string sd { get; set; }
        public bool cuuemn { get; set; }
        public bool dmsu { get; set; }
        public bool rsae { get; set; }
        public bool cuceb { get; set; }
        public bool cueeb { get; set; }
        public bool cucer { get; set; }
        public bool cueer { get; set; }
        public bool cucrw0v { get; set; }
        /// <summary>
        /// eid is a non-nullable long paired with "EventId" in the map, so an unset value reads 0
        /// rather than null.
        /// </summary>
        public long eid { get; set; }
        public bool cbbo { get; set; }
        public bool cuucc { get; set; }
        public bool cudrf { get; set; }
        public bool cucb { get; set; }
        public bool cuurf { get; set; }
        public string cvfd { get; set; }
        public bool curb { get; set; }
        public bool cutap { get; set; }
        public bool cufm { get; set; }
        public string nifd { get; set; }
        public bool cc { get; set; }
        public bool ac { get; set; }
        public bool cugadw { get; set; }
        public bool ccemv { get; set; }
        public bool cccm { get; set; }
        public bool ccwb { get; set; }
        public bool cugba { get; set; }
        public bool nai { get; set; }
        public bool cmp { get; set; }
        public bool cr { get; set; }
        public bool cuscd { get; set; }
        /// <summary>
        /// cuvfao is a byte, so it holds 0 to 255. Assigning 256 from an int needs a cast and wraps
        /// to 0 unless the cast is checked.
        /// </summary>
        public byte cuvfao { get; set; }
        /// <summary>
        /// Starts null. Nothing stops a row whose tempid differs from this template's tempid from
        /// being added.
        /// </summary>
        public List<PageAccessTemplateCache> pat { get; set; }
    }

    /// <summary>
    /// Links a tenant (tentid) to a template (tempid). Nothing here is keyed, so several rows may
    /// share the same tentid or the same tempid.
    /// </summary>
    public class UserTenantAccessLinkCache
    {
        public int id { get; set; }
        public int tentid { get; set; }
        public int tempid { get; set; }
    }

    /// <summary>
    /// The template is referenced only by the int tempid. Finding a template's pages means
    /// comparing values, for example keeping rows whose tempid equals
    /// UserAccessTemplateCache.tempid.
    /// </summary>
    public class PageAccessTemplateCache
    {
        public int id { get; set; }
        public int tempid { get; set; }
        public int pageid { get; set; }
        public int modid { get; set; }
    }

    /// <summary>
    /// Holds four static string-to-string maps, read with the indexer or TryGetValue. The indexer
    /// throws KeyNotFoundException for an unknown key. Keys compare case-sensitively, so
    /// "user_LastName" misses the "user_lastName" entry, while UserCache["user_logon"] gives "ul".
    /// </summary>
    public class CachingGetColumnName
    {
        /// <summary>
        /// The fields are public, static and not readonly, so every caller in the process shares
        /// one instance, and any reassignment or Add changes lookups for all of them. Entries go
        /// through Add, so a duplicate key would throw while the type initializes and surface as a
        /// TypeInitializationException on first use of the class.
        /// </summary>
        public static Dictionary<string, string> UserCache = new Dictionary<string, string>
        {
            { "user_FirstName","ufm"},
            { "user_lastName","ulm"},
            { "user_logon","ul"},
            { "UserTenantAccessLinkCache","utal"},
        };

        /// <summary>
        /// Inside this class the simple name UserAccessTemplateCache binds to this field, not to
        /// the class of the same name, so the type must be qualified here, e.g.
        /// AldeRix.CylaRio.UserAccessTemplateCache. The values are short property names of that
        /// class; for example, "exporttoexcel" gives "ete".
        /// </summary>
        public static Dictionary<string, string> UserAccessTemplateCache = new Dictionary<string, string>
        {
            { "accesstemplateId","tempid"},
            { "companyId","cid"},
            { "templateName","tname"},
            { "userDiscount","udis"},
            { "cancelbillsandreceipts","cbr"},
            { "exporttoexcel","ete"},
            { "unlimitedfreeze","ulf"},
            { "backdatedfreeze","bdf"},
            { "changebillowner","cbo"},
            { "changeCustomerOwner","cco"},
            { "changeServiceOwner","cso"},
            { "activationofActiveMembership","aam"},
            { "smsCustomer","sc"},
            { "createSmsTemplate","cst"},
            { "openCloseAccPeriod","ocap"},
            { "recieveDailyReport","rdr"},
            { "smsconfirmationreprotbyemail","scre"},
            { "moduleList","ml"},
            { "pagelist","pl"},
            { "oldTemplateid","otid"},
            { "Writeoff","wo"},
            { "ClearTemplate","ct"},
            { "AddSessionOwner","aso"},
            { "ChangeStatusOfNoShow","csns"},
            { "BackDatedEntry","bde"},
            { "EditCustomer","ec"},
            { "ReceiveCDR","rcdr"},
            { "CantakeAppointment","cta"},
            { "CanChangePaymentDetails","ccpd"},
            { "ReverseDepostionPaymentStatus","rdps"},
            { "CreateEditBackDatedAppointments","cebda"},
            { "modifyMembershipDates","mmd"},
            { "showInManageTenantUser","simtu"},
            { "forceactivate","fc"},
            { "CanBeClientRep","cbcr"},
            { "CanBeSessionOwner","cbso"},
            { "UnlimitedFreezingDays","ulfd"},
            { "UserDis_OnCampaign","udoc"},
            { "CanProcessCommission","cpc"},
            { "ReceiveAttendanceEmailAlert","raea"},
            { "MarkAttendance","ma"},
            { "WebsiteEmailNotification","wen"},
            { "CanReceiveClearTemplateEmail","crcte"},
            { "CanEditFirst_Middle_last_Name","cefn"},
            { "CanUserGiveDiscountonTransfer","cugdt"},
            { "changebillownerOnPage","cbop"},
            { "canusereditmaxbook_and_wait","cuembw"},
            { "canuserupdateclass_status","cuucs"},
            { "canusercancel_class","cucc"},
            { "canusercreateedit_class","cucec"},
            { "UndoProcessCommission","upc"},
            { "CanUserViewQuickSearch","cuvqs"},
            { "CanTransferProduct","ctp"},
            { "CanModifyLoyaltyInfo","cmli"},
            { "Canthisusereditclientprofilepage","ctuecpp"},
            { "Canthisuserprintreciept","ctupr"},
            { "Canthisuseremailreciept","ctuer"},
            { "Canmodifycommission","cmc"},
            { "canthiseditrefferdby","cterb"},
            { "can_user_add_language_to_tenant","cualtt"},
            { "canthisbouncecheck","ctbc"},
            { "export_withsensitive","ews"},
            { "sensitivedata","sd"},
            { "can_user_update_emailidandmobilenumber","cuuemn"},
            { "DisallowManualStatusUpdate","dmsu"},
            { "renew_sms_and_email","rsae"},
            { "can_user_create_ExternalbillingNo","cuceb"},
            { "can_user_edit_ExternalbillingNo","cueeb"},
            { "can_user_create_externalreceiptno","cucer"},
            { "can_user_edit_externalreceiptno","cueer"},
            { "Can_user_create_receipt_with_0_value","cucrw0v"},
            { "EventId","eid"},
            { "CanBeBillOwner","cbbo"},
            { "can_user_update_Credit_Card","cuucc"},
            { "can_user_download_rcc_file","cudrf"},
            { "can_user_create_Bill","cucb"},
            { "can_user_upload_rcc_file","cuurf"},
            { "canviewfollowups_dashboard","cvfd"},
            { "can_user_refund_bill","curb"},
            { "canusertakeadvancepayment","cutap"},
            { "canuserfreemembership","cufm"},
            { "NoOfInstanceFreezingDays","nifd"},
            { "cancelcontract","cc"},
            { "activatecontract","ac"},
            { "can_user_give_advancepayment_fromdigitalwallet","cugadw"},
            { "can_change_expiry_morethanvaliddays","ccemv"},
            { "cancelcontractincurrentmonth","cccm"},
            { "cancelcontractwithbalance","ccwb"},
            { "can_user_give_backdatedadvance","cugba"},
            { "no_of_advanceinstance","nai"},
            { "ChangeMemberPhoto","cmp"},
            { "cancelreceipts","cr"},
            { "can_user_search_all_center_data","cuscd"},
            { "can_user_view_followupcomment_AllOrOwn","cuvfao"},
            { "PageAccessTemplateCache","pat"}
        };

        /// <summary>
        /// Values overlap with the other maps: "tempid" also appears in the template and page maps,
        /// and "id" in the page map. Merging the maps into one reverse lookup would collide on
        /// those values.
        /// </summary>
        public static Dictionary<string, string> UserTenantAccessLinkCache = new Dictionary<string, string>
        {
            { "utal_id","id"},
            { "utal_tenantId","tentid"},
            { "utal_accesstemplateId","tempid"}
        };

        /// <summary>
        /// A lookup of "paac_moduleID" needs that exact casing. "paac_moduleId" is a different key
        /// and throws with the indexer.
        /// </summary>
        public static Dictionary<string, string> PageAccessTemplateCache = new Dictionary<string, string>
        {
            { "paac_id","id"},
            { "paac_templateId","tempid"},
            { "paac_modulePageid","pageid"},
            { "paac_moduleID","modid"}
        };
    }
}
