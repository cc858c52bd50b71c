/*
 * Defines a price group with member and non-member prices, a discount and a centerids string. It
 * also defines CentersList, a per-center row with its own prices, discount and tax settings.
 */
namespace CylaRio
{
    public class ProductPriceGroup
    {
        public string name { get; set;}
        public bool status { get; set; }
        public double memberprice { get; set; }
        public double nonmemberprice { get; set; }
        public int pricegrpid { get; set; }
        /// <summary>
        /// centerids is one string; how the ids inside it are separated is not fixed here.
        /// </summary>
        public string centerids { get; set; }
        public double discount { get; set; }
    }
    public class CentersList
    {
        public int id { get; set; }
        public string name { get; set; }
        public int status { get; set; }
        public double memberprice { get; set; }
        public double nonmemberprice { get; set; }

        public double discount { get; set; }
        public int taxrateid { get; set; }
        public int taxtype { get; set; }
    }
}
