namespace CylaRio.ENT_API
{
    public partial class ProdPackCamp
    {
        public partial class BaseItem
        {
            /// <summary>
            /// The item's show-on-website flag: a campaign's own flag, passed on to its packages and products.
            /// </summary>
            public int showonwebsite { get; set; }
        }

        public partial class Product
        {
            public string ProductTypeName { get; set; }
        }
    }
}
