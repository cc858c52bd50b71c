/*
 * Builds a JSON catalogue of a tenant's products and packages from one stored-procedure call.
 * GetAllProd runs the procedure and returns its result sets. GetProdPack splits the first table in
 * memory into three groups: rows tied to a campaign, packages outside any campaign, and loose
 * products. It also reads a currency from the second table. GetProd and GetPackage then flatten
 * the campaign contents ahead of the standalone lists, so the returned JSON holds flat Product and
 * Package lists plus Currency, not the nested campaign tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using static CylaRio.ENT_API.ProdPackCamp;

namespace AldeRix.QuavoLin
{
    public class ProdPackCamp
    {

        /// <summary>
        /// Runs the eligible-campaign product procedure for one tenant and fills a DataSet with
        /// every result set it returns. The connection is opened before the try block and closed in
        /// finally, whether the fill succeeds or throws.
        /// </summary>
        public DataSet GetAllProd(int tenantid, int productype)
        {
            DataSet ds = new DataSet();
            MySqlCommand cmd = new MySqlCommand();
            MySqlConnection con = null;
            con = DataProvider.GetConnection();
            con.Open();
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("Id", typeof(string));
                cmd.Connection = con;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "Proc_purchase_getproductpackagebyproducttype_elligiblecampaign";
                // The table was just created, so this branch always runs. It adds one blank row,
                // so the serialized parameter below is a one-element JSON array whose Id has no
                // value.
                if (dt.Rows.Count == 0)
                {
                    DataRow drowspoleling = dt.NewRow();
                    dt.Rows.Add(drowspoleling);
                }
                MySqlParameter p_ElligibleCampaignIDs = null;
                // Newtonsoft serializes a DataTable as an array of row objects, so the procedure
                // receives the campaign-ID list as JSON text.
                p_ElligibleCampaignIDs = new MySqlParameter("P_ElligibleCampaignIDs", JsonConvert.SerializeObject(dt));
                cmd.Parameters.AddWithValue("P_TenantID", tenantid);
                // A product type of 0 is sent as database NULL, not as the number 0.
                cmd.Parameters.AddWithValue("P_ProductType", productype == 0 ? (object)DBNull.Value : productype);
                cmd.Parameters.Add(p_ElligibleCampaignIDs);
                cmd.Parameters.AddWithValue("P_MemberID", DBNull.Value);
                cmd.Parameters.AddWithValue("P_IsAgreement", DBNull.Value);
                // The current time is the server's local clock, taken at the moment of the call.
                cmd.Parameters.AddWithValue("P_Now", DateTime.Now);
                cmd.Parameters.AddWithValue("P_AgreementGraceDays", DBNull.Value);
                cmd.Parameters.AddWithValue("P_ShowOnWebsite", DBNull.Value);
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                // Each result set becomes its own table, in order. GetProdPack reads table 0 as
                // the product rows and table 1 as the currency row.
                da.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                // The exception is absorbed, so the caller receives whatever the DataSet holds at
                // that point, possibly no tables at all.
                string msg = ex.Message;

            }
            finally
            {
                con.Close();
            }
            return ds;
        }

        /// <summary>
        /// Turns the procedure's rows into the catalogue JSON. Every row lands in exactly one of
        /// three groups, based on whether CampaignID and packageId are positive. For example, a row
        /// with CampaignID 5 and packageId 0 becomes a campaign-level product, while CampaignID 0
        /// with packageId 7 becomes part of standalone package 7.
        /// </summary>
        public string GetProdPack(int tenantid, int producttype)
        {

            string json = "";
            string monymg = "";
            // Collects the campaign, package and product groups as they are built. GetProd and
            // GetPackage later flatten it.
            FFProducts _ffproducts = new FFProducts();
            DataSet source2 = GetAllProd(tenantid, producttype);
            DataTable tblpro = source2.Tables[0];
            // Reads the first currency row when one exists; otherwise the currency stays an
            // empty string.
            if (source2.Tables.Count > 1 && source2.Tables[1].Rows.Count > 0)
                monymg = Convert.ToString(source2.Tables[1].Rows[0]["Currency"]);
            DataView dvCampaign = new DataView(tblpro);
            // A row belongs to a campaign only when CampaignID is present and positive, so null
            // and 0 both mean no campaign.
            dvCampaign.RowFilter = " CampaignID is not null AND CampaignID > 0 ";
            if (dvCampaign.Count > 0)
            {
                // The distinct projection gives one entry per campaign. For example, twelve rows
                // for campaign 5 with the same name yield a single campaign row.
                DataTable dtCampInfo = dvCampaign.ToTable(true, "CampaignID", "CampaignName");
                if (dtCampInfo.Rows.Count > 0)
                {
                    List<Campaign> clcamp = new List<Campaign>();
                    foreach (DataRow drCamp in dtCampInfo.Rows)
                    {
                        Campaign _cObj = new Campaign();
                        _cObj.id = Convert.ToInt32(drCamp["CampaignID"]);
                        _cObj.name = Convert.ToString(drCamp["CampaignName"]);
                        _cObj.icon = "images/camp.jpg";
                        DataView dvCampPack = new DataView(tblpro);
                        // The filter is built by splicing in the campaign's ID. Each package row
                        // inside a campaign needs a positive packageId.
                        dvCampPack.RowFilter = " CampaignID = " + drCamp["CampaignID"] + " AND (packageId IS NOT NULL AND packageId > 0)";
                        if (dvCampPack.Count > 0)
                        {
                            // Distinct is taken over all four columns. A package whose rows differ
                            // in name, total or base cost therefore produces one entry per
                            // distinct combination.
                            DataTable dtCampPack = dvCampPack.ToTable(true, "packageId", "pack_Name", "pack_Total", "originalprodbasecost");
                            if (dtCampPack.Rows.Count > 0)
                            {
                                _cObj.packages = new List<Package>();
                                foreach (DataRow drCampPack in dtCampPack.Rows)
                                {
                                    Package _pObj = new Package();
                                    _pObj.id = Convert.ToInt32(drCampPack["packageId"]);
                                    _pObj.name = Convert.ToString(drCampPack["Pack_Name"]);
                                    _pObj.icon = "images/pack-ico.png";
                                    _pObj.basecost = Convert.ToDecimal(drCampPack["originalprodbasecost"]);
                                    // Campaign packages are priced from pack_Total, while base
                                    // cost comes from originalprodbasecost.
                                    _pObj.price = Convert.ToDecimal(drCampPack["pack_Total"]);
                                    _pObj.Isoffer = true;
                                    _pObj.campaignId = _cObj.id;
                                    DataView dvPackChild = new DataView(tblpro);
                                    // Every row with this campaign and package becomes one product
                                    // inside the package, with no further deduplication.
                                    dvPackChild.RowFilter = "CampaignID = " + drCamp["CampaignID"] + " AND packageId = " + drCampPack["packageId"] + "";
                                    DataTable dtPackChild = dvPackChild.ToTable();
                                    if (dtPackChild.Rows.Count > 0)
                                    {
                                        _pObj.products = new List<Product>();
                                        foreach (DataRow drProd in dtPackChild.Rows)
                                        {
                                            Product pro = new Product();
                                            // Convert.ToInt32 throws on a DBNull, so ProductID,
                                            // prod_type, validdays and noofsessions must be
                                            // non-null in every row that is read.
                                            pro.id = Convert.ToInt32(drProd["ProductID"]);
                                            pro.name = Convert.ToString(drProd["Prod_Name"]);
                                            // Convert.ToString turns a null Icon into an empty
                                            // string, leaving just the folder path.
                                            pro.icon = "/ProductType/icons/" + Convert.ToString(drProd["Icon"]);
                                            pro.ProductType = Convert.ToInt32(drProd["prod_type"]);
                                            pro.ProdValidDays = Convert.ToInt32(drProd["validdays"]);
                                            pro.ProdNoofSession = Convert.ToInt32(drProd["noofsessions"]);
                                            pro.basecost = Convert.ToDecimal(drProd["originalprodbasecost"]);
                                            // Inside campaigns, both price and base cost come from
                                            // originalprodbasecost. Discount is never set here, so
                                            // it stays null.
                                            pro.price = Convert.ToDecimal(drProd["originalprodbasecost"]);
                                            _pObj.products.Add(pro);
                                        }
                                    }
                                    _cObj.packages.Add(_pObj);
                                }
                            }
                        }
                        DataView dvCampProd = new DataView(tblpro);
                        // Campaign rows with no package (null or 0) become products attached
                        // directly to the campaign and tagged with its ID.
                        dvCampProd.RowFilter = "CampaignID = " + drCamp["CampaignID"] + " AND (packageId IS NULL OR packageId = 0)";
                        if (dvCampProd.Count > 0)
                        {
                            DataTable dtCampProd = dvCampProd.ToTable();
                            if (dtCampProd.Rows.Count > 0)
                            {
                                _cObj.products = new List<Product>();
                                foreach (DataRow drProdInn in dtCampProd.Rows)
                                {
                                    Product pro = new Product();
                                    pro.id = Convert.ToInt32(drProdInn["ProductID"]);
                                    pro.name = Convert.ToString(drProdInn["Prod_Name"]);
                                    pro.icon = "/ProductType/icons/" + Convert.ToString(drProdInn["Icon"]);
                                    pro.ProductType = Convert.ToInt32(drProdInn["prod_type"]);
                                    pro.ProdValidDays = Convert.ToInt32(drProdInn["validdays"]);
                                    pro.ProdNoofSession = Convert.ToInt32(drProdInn["noofsessions"]);
                                    pro.Isoffer = true;
                                    pro.CampaignId = _cObj.id;
                                    pro.basecost = Convert.ToDecimal(drProdInn["originalprodbasecost"]);
                                    pro.price = Convert.ToDecimal(drProdInn["originalprodbasecost"]);
                                    _cObj.products.Add(pro);
                                }
                            }
                        }
                        clcamp.Add(_cObj);
                    }
                    _ffproducts.Campaign = clcamp;
                }
            }

            DataView dvPackage = new DataView(tblpro);
            // Standalone packages are rows with no campaign but a positive packageID.
            dvPackage.RowFilter = " (CampaignID is null OR CampaignID = 0) AND (packageID is not null AND packageID > 0)";
            if (dvPackage.Count > 0)
            {
                DataTable dtPackage = dvPackage.ToTable(true, "packageID", "Pack_Name", "originalprodbasecost");
                if (dtPackage.Rows.Count > 0)
                {
                    List<Package> lspackage = new List<Package>();
                    foreach (DataRow drPack in dtPackage.Rows)
                    {
                        Package _pObj = new Package();
                        _pObj.id = Convert.ToInt32(drPack["packageID"]);
                        _pObj.name = Convert.ToString(drPack["Pack_Name"]);
                        _pObj.icon = "images/pack-ico.png";
                        _pObj.basecost = Convert.ToDecimal(drPack["originalprodbasecost"]);
                        // Unlike campaign packages, a standalone package's price is its
                        // originalprodbasecost, not pack_Total, and Isoffer is false.
                        _pObj.price = Convert.ToDecimal(drPack["originalprodbasecost"]);
                        _pObj.Isoffer = false;

                        DataView dvPackProd = new DataView(tblpro);

                        // The package's contents are all campaign-free rows carrying this
                        // packageID.
                        dvPackProd.RowFilter = " (CampaignID is null OR CampaignID = 0) AND packageID = " + drPack["packageID"];

                        DataTable dtPackProd = dvPackProd.ToTable();
                        if (dtPackProd.Rows.Count > 0)
                        {
                            _pObj.products = new List<Product>();
                            foreach (DataRow drPackProd in dtPackProd.Rows)
                            {
                                Product pro = new Product();
                                pro.id = Convert.ToInt32(drPackProd["ProductID"]);
                                pro.name = Convert.ToString(drPackProd["Prod_Name"]);
                                pro.icon = "/ProductType/icons/" + Convert.ToString(drPackProd["Icon"]);
                                pro.ProductType = Convert.ToInt32(drPackProd["prod_type"]);
                                pro.ProdValidDays = Convert.ToInt32(drPackProd["validdays"]);
                                pro.ProdNoofSession = Convert.ToInt32(drPackProd["noofsessions"]);
                                // Base cost is read as a decimal, so cents are kept.
                                pro.basecost = Convert.ToDecimal(drPackProd["prod_basecost"]);
                                pro.price = Convert.ToDecimal(drPackProd["prod_basecost"]);
                                _pObj.products.Add(pro);
                            }
                        }
                        lspackage.Add(_pObj);
                    }
                    _ffproducts.Package = lspackage;
                }
            }

            DataView dvLoan = new DataView(tblpro);
            // Rows with neither a campaign nor a package become plain products, also priced at
            // prod_basecost.
            dvLoan.RowFilter = " (CampaignID is null OR CampaignID = 0) AND (packageID is null OR packageID = 0)";
            DataTable dtProd2 = dvLoan.ToTable();
            if (dtProd2.Rows.Count > 0)
            {
                List<Product> lsproduct = new List<Product>();
                foreach (DataRow drLoan in dtProd2.Rows)
                {
                    Product _pObj = new Product();
                    _pObj.id = Convert.ToInt32(drLoan["ProductID"]);
                    _pObj.name = Convert.ToString(drLoan["Prod_Name"]);
                    _pObj.icon = "/ProductType/icons/" + Convert.ToString(drLoan["Icon"]);
                    // Read as a decimal, as for package contents, so cents are kept.
                    _pObj.basecost = Convert.ToDecimal(drLoan["prod_basecost"]);
                    _pObj.price = Convert.ToDecimal(drLoan["prod_basecost"]);
                    _pObj.ProductType = Convert.ToInt32(drLoan["prod_type"]);
                    _pObj.ProdValidDays = Convert.ToInt32(drLoan["validdays"]);
                    _pObj.ProdNoofSession = Convert.ToInt32(drLoan["noofsessions"]);
                    _pObj.Isoffer = false;

                    lsproduct.Add(_pObj);
                }
                _ffproducts.Products = lsproduct;
            }

            ProductPackage obj = new ProductPackage();
            // The flat product list puts campaign products first, in campaign order, followed by
            // the standalone products.
            obj.Product = GetProd(_ffproducts.Campaign, _ffproducts.Products);
            obj.Package = GetPackage(_ffproducts.Campaign, _ffproducts.Package);
            // Currency is the value read from the second result set, or an empty string when that
            // set is absent or empty.
            obj.Currency = monymg;

            JavaScriptSerializer jss = new JavaScriptSerializer();
            json = jss.Serialize(_ffproducts);

            JavaScriptSerializer js = new JavaScriptSerializer();
            // The returned string is the serialized ProductPackage, with Product, Package and
            // Currency as its top-level members.
            json = js.Serialize(obj);
            return json;
        }

        /// <summary>
        /// Concatenates packages into one list: every campaign's packages in campaign order, then
        /// the standalone packages in their given order. Package objects are added as-is, without
        /// copying, and duplicates are kept.
        /// </summary>
        public List<Package> GetPackage(List<Campaign> lcamp, List<Package> lpackage)
        {
            List<Package> tes = new List<Package>();
            foreach (var item in lcamp)
            {
                foreach (var itex in item.packages)
                {
                    tes.Add(itex);
                }
            }

            foreach (var itme in lpackage)
            {
                tes.Add(itme);
            }

            return tes;
        }

        /// <summary>
        /// Concatenates products the same way: every campaign's own products in campaign order,
        /// then the standalone products. No deduplication is applied.
        /// </summary>
        public List<Product> GetProd(List<Campaign> lcamp, List<Product> lprod)
        {
            List<Product> tes = new List<Product>();
            foreach (var item in lcamp)
            {
                foreach (var itex in item.products)
                {
                    tes.Add(itex);
                }
            }

            foreach (var itx in lprod)
            {
                tes.Add(itx);
            }

            return tes;
        }
    }

    /// <summary>
    /// Common fields of a catalogue entry: an integer id, display icon and name, three nullable
    /// decimal amounts, an offer flag and an integer website-visibility value.
    /// </summary>
    public class BaseItem
    {
        public int id { get; set; }
        public string icon { get; set; }
        public string name { get; set; }
        /// <summary>
        /// The amounts are nullable, so an entry can leave base cost, discount or price unset
        /// rather than zero.
        /// </summary>
        public decimal? basecost { get; set; }
        public decimal? discount { get; set; }
        public decimal? price { get; set; }
        public bool Isoffer { get; set; }
        public int showonwebsite { get; set; }
    }
}
