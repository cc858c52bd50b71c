/*
 * Holds a product's target unit band, number, value and type, all as strings, so range checks need
 * parsing first.
 */
namespace CylaRio
{
    public class TargetUnitsWiseProducts
    {
        public string ProductTypeID { get; set; }
        public string ProductID { get; set; }
        public string TargetUnitFrom { get; set; }
        public string TargetUnitNo { get; set; }
        public string TargetUnitTo { get; set; }
        public string TargetUnitValue { get; set; }
        public string TargetUnitType { get; set; }
    }
}
