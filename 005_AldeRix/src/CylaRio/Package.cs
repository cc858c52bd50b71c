/*
 * Defines a package record, plus PackageLink, which ties a product to a package by packageid and
 * holds its member, non-member and base costs.
 */
namespace CylaRio
{
    public class Package
    {
        public int tenantid { get; set; }
        public int packageid { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Flags such as status, standalone and showonwebsite are ints, not bools, so any nonzero
        /// value is possible.
        /// </summary>
        public int status { get; set; }
        public int validdays { get; set; }
        public int freezingvalue { get; set; }
        public string freezingoption { get; set; }
        public string fromamount { get; set; }
        public int freezingcycle { get; set; }
        public int standalone { get; set; }
        public int showonwebsite { get; set; }
        public int freezallproduct { get; set; }
        public string upgradelockdays { get; set; }
        public int groupid { get; set; }
    }

    public class PackageLink
    {
        public int tenantid { get; set; }
        public int productid { get; set; }
        public int companyproductid { get; set; }
        public int packageid { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Costs use double, so sums of amounts may show binary rounding.
        /// </summary>
        public double membercost { get; set; }
        public double nonmembercost { get; set; }
        public double memberbasecost { get; set; }
        public double nonmemberbasecost { get; set; }

    }
}
