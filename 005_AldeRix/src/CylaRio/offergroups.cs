/*
 * Describes an offer group that links an offer, group, category, product and brand with a decimal
 * discount. offergroupsData lets one instance carry an array of further offergroups records.
 */
using System;
namespace CylaRio
{
    public class offergroups
    {
        public int offerid { get; set; }
        public string offername { get; set; }
        public int groupid { get; set; }
        public string groupname { get; set; }
        public int producttype { get; set; }
        public bool Status { get; set; }
        public int CreatedBy { get; set; }
        public int categoryId { get; set; }
        public string brandname { get; set; }
        public DateTime createddate { get; set; }

        public int productid { get; set; }

        public decimal discountvalue { get; set; }

        public offergroups[] offergroupsData { get; set; }
        
    }
}
