/*
 * Holds one eligibility row for an incentive plan: a user, a target band, an attribute match and a
 * commission, with tenant, company and audit fields.
 */
using System;
namespace CylaRio
{
    public class IncentivePlan_Eligibility
    {
        public Nullable<int> SrNo { get; set; }
        public Nullable<int> SrNo_link { get; set; }
        public Nullable<int> UserId { get; set; }
        /// <summary>
        /// The target bounds and Commission are strings, so comparing them as numbers needs parsing
        /// by the caller.
        /// </summary>
        public string Target_From { get; set; }
        public string Target_To { get; set; }
        public string Target_Type { get; set; }
        public string Attribute { get; set; }
        public string Attribute_Value { get; set; }
        public string Commission { get; set; }
        public Nullable<int> TenantId { get; set; }
        public Nullable<int> CompanyId { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<int> Createdby { get; set; }
        public Nullable<int> Updatedby { get; set; }
        public Nullable<int> Status { get; set; }
        public string AddUserFrom { get; set; }
    }
}
