/*
 * Pairs a sales rep id with target units, both as strings.
 */
namespace CylaRio
{
    public class SalesRepWithTargetUnits
    {
        public string SalesRepID { get; set; }
        public string TargetUnits { get; set; }
    }
}
