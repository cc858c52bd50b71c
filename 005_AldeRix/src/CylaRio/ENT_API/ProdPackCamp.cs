/*
 * Nests the product, package and campaign shapes inside ProdPackCamp. BaseItem carries the shared
 * id, icon, name and pricing, and Product, Package and Campaign extend it; FFProducts and
 * ProductPackage group lists of them. Every list is created in its owner's constructor, so a new
 * object holds empty lists rather than null, though a setter can still replace a list with null.
 */
using System.Collections.Generic;

namespace CylaRio.ENT_API
{
    public partial class ProdPackCamp
    {
        public ProdPackCamp()
        {

        }

        public partial class BaseItem
        {
            public int id { get; set; }
            public string icon { get; set; }
            public string name { get; set; }
            /// <summary>
            /// The pricing fields are nullable, so cost, discount and price can each be left unset.
            /// Nothing here derives price from basecost and discount.
            /// </summary>
            public decimal? basecost { get; set; }
            public decimal? discount { get; set; }
            public decimal? price { get; set; }
            public bool Isoffer { get; set; }
        }

        public partial class Product: BaseItem
        {
            public int ProductType { get; set; }
            public int ProdValidDays { get; set; }
            public int ProdNoofSession { get; set; }
            public int CampaignId { get; set; }
        }

        public class Package: BaseItem
        {
            /// <summary>
            /// PackageId and PackageName are separate from the inherited id and name. Setting one
            /// does not change the other.
            /// </summary>
            public int PackageId { get; set; }
            public string PackageName { get; set; }
            public int PackageTotal { get; set; }
            /// <summary>
            /// This is lower-case campaignId, whereas Product and Campaign declare CampaignId.
            /// </summary>
            public int campaignId { get; set; }
            public Package()
            {
                products = new List<Product>();
            }
            public List<Product> products { get; set; }
        }

        public class Campaign: BaseItem
        {
            public int CampaignId { get; set; }
            public string CampaignName { get; set; }
            public Campaign()
            {
                packages= new List<Package>();
                products = new List<Product>();
            }
            public List<Package> packages { get; set; }
            public List<Product> products { get; set; }
        }

        public class FFProducts
        {
            public FFProducts()
            {
                Products = new List<Product>();
                Campaign = new List<Campaign>();
                Package = new List<Package>();
            }
            public List<Product> Products { get; set; }
            public List<Campaign> Campaign { get; set; }
            public List<Package> Package { get; set; }
        }

        public class ProductPackage
        {
            public ProductPackage()
            {
                Package = new List<Package>();
                Product = new List<Product>();
                // Currency starts as an empty string, not null.
                Currency = "";
            }
            public List<Package> Package { get; set; }
            public List<Product> Product { get; set; }
            public string Currency { get; set; }
        }

    }
}
