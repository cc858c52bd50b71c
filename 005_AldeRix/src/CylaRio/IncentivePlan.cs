/*
 * Holds one incentive plan header: name, type, date range, team lead and manager ids, tenant,
 * processing state and audit fields. Every member is nullable, so any of them can be absent.
 */
using System;
namespace CylaRio
{
    public class IncentivePlan
    {
        public Nullable<int> SrNo { get; set; }
        public string Incentive_Plan { get; set; }
        /// <summary>
        /// Because the dates are nullable, an open-ended or unset range shows as null; nothing
        /// checks that StartFrom comes before EndsTo.
        /// </summary>
        public Nullable<System.DateTime> StartFrom { get; set; }
        public Nullable<System.DateTime> EndsTo { get; set; }
        public string Incentive_Type { get; set; }
        public Nullable<int> TeamLead { get; set; }
        public Nullable<int> Manager { get; set; }
        public Nullable<int> TenantId { get; set; }
        public Nullable<bool> IncentiveProcessed { get; set; }
        public Nullable<int> ProcessingDays { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public Nullable<System.DateTime> UpdatedDate { get; set; }
        public Nullable<int> Createdby { get; set; }
        public Nullable<int> Updatedby { get; set; }
        public Nullable<int> Status { get; set; }      
    }
}
