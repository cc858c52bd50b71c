/*
 * Describes a family or group campaign with its validity window, discount, pricing choices and
 * group category. FamilyCampaignData lets one instance carry an array of further FamilyCampaign
 * records, which gives the class a nested shape.
 */
using System;
namespace CylaRio
{
   public class FamilyCampaign
    {

        public int fcm_id { get; set; }
        public string fcm_name { get; set; }
        /// <summary>
        /// fcm_status and STATUS are separate bools; nothing here keeps them in step.
        /// </summary>
        public bool fcm_status { get; set; }
        public decimal fcm_discount { get; set; }

        public int sourceuniqueid { get; set; }

        /// <summary>
        /// These dates are non-nullable, so an unset window runs from DateTime.MinValue to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime campaignvalidfrom { get; set; }
        public DateTime campaignvalidto { get; set; }
        public bool STATUS { get; set; }
        public int CreatedBy { get; set; }
        public DateTime createddate { get; set; }

        public int groupCategoryId { get; set; }
        public int memberNumber { get; set; }
        public bool isCorporate { get; set; }
        public string groupCategoryName { get; set; }

        public bool pricetype { get; set; }
        public bool offertype { get; set; }

        public int additional_payment_id { get; set; }
        public bool same_center_for_all { get; set; }

        public bool can_master_take_Membership { get; set; }
        public bool can_add_member_later { get; set; }
        public decimal fixedprice { get; set; }
        public bool same_exp_forall { get; set; }

        public FamilyCampaign[] FamilyCampaignData { get; set; }
    }
}
