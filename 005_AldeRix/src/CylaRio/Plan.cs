/*
 * Holds one commission plan's tenant, month, name, type and status, all as strings except the int
 * tenant id.
 */
namespace CylaRio
{
    public class Plan
    {
        public int TenantID { get; set; }
        public string PlanMonth { get; set; }
        public string PlanName { get; set; }
        public string CommissionOn { get; set; }
        public string PlanStatus { get; set; }
        public string CommissionType { get; set; }
        public string PlanType { get; set; }




    }
}
