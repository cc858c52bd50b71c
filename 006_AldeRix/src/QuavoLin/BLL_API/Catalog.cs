/*
 * Builds a JSON catalogue of what a tenant can buy, grouping products and packages under
 * campaigns. GetProdPack calls GetAllProd, which picks campaign IDs (every tenant campaign when
 * memberId is 0, otherwise those from FunGetEligibleCampaignsIds), serializes them to JSON and
 * passes them to a stored procedure; its first result set is cut down to rows with contractid 0
 * and its second carries the currency. GetProdPack then slices those flat rows with DataView
 * filters into campaign, standalone package and standalone product lists. GetProd and GetPackage
 * merge campaign-owned items with standalone ones before serialization. The remaining public
 * methods each wrap one data-layer lookup with a MySqlParameter array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AldeRix.QuavoLin;
using AldeRix.CylaRio;
using AldeRix.DAL_API;
using static CylaRio.ENT_API.ProdPackCamp;
using Helper = NORROFEN.Helper;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System.Web.Services;
using System.Web.Script.Serialization;


namespace QuavoLin.BLL_API
{
    public class Catalog
    {
        /// <summary>
        /// Returns a DataSet whose table 0 holds the catalogue rows with contractid 0 and whose
        /// table 1 holds the currency, or an empty Currency-column table when the procedure
        /// returned only one result set. Any exception inside the try is caught, so the caller may
        /// receive an empty or partly filled DataSet.
        /// </summary>
        private static DataSet GetAllProd(int tenantid, int productype, int memberId, short? showonwebsite)
        {
            DataSet ds = new DataSet();
            DataSet dsreturn = new DataSet();
            MySqlCommand mySqlCommand = new MySqlCommand();
            MySqlConnection mySqlConnection = null;
            // The connection is opened before the try, so a failure to open reaches the caller,
            // while everything after it ends in the finally block that disposes the command and
            // closes the connection.
            mySqlConnection = DataProvider.GetConnection(); //Get myslconnection 
            mySqlConnection.Open();
            try
            {

                DataTable dt = new DataTable();
                dt.Columns.Add("Id", typeof(string));
                mySqlCommand.Connection = mySqlConnection;
                mySqlCommand.CommandType = CommandType.StoredProcedure;
                // A memberId of 0 formats as "0", so this branch means no member: every campaign
                // for the tenant at the current time, narrowed by showonwebsite. Any other id gets
                // only that member's eligible campaigns.
                if (Convert.ToString(memberId) == "0")
                {
                    dt = AldeRix.DAL_API.Catalog.GetCampaingId(tenantid, DateTime.Now, showonwebsite);
                }
                else
                {
                    // The tenant id is passed twice, as the tenant and as the billed-for argument
                    // of the eligibility lookup.
                    dt = FunGetEligibleCampaignsIds(memberId, tenantid, DateTime.Now, tenantid);
                }

                // With no campaigns, one blank row is added, so the serialized array holds a
                // single object with null values instead of being empty.
                if (dt.Rows.Count == 0)
                {
                    DataRow dr = dt.NewRow();
                    dt.Rows.Add(dr);
                }

                string JSONresult;
                JSONresult = JsonConvert.SerializeObject(dt);
                // Renames the key the procedure expects, e.g. [{"Camp_CampaignId":5}] becomes
                // [{"id":5}]. The replace works on the whole JSON text, so any other occurrence of
                // that text is renamed too.
                JSONresult = JSONresult.Replace("Camp_CampaignId", "id");

                mySqlCommand.CommandText = "Proc_purchase_getproductpackagebyproducttype_elligiblecampaign";
                MySqlParameter ParaIds = null;
                ParaIds = new MySqlParameter("@P_ElligibleCampaignIDs", JSONresult);
                mySqlCommand.Parameters.AddWithValue("@P_TenantID", tenantid);
                // An int never formats as an empty string, so only a product type of 0 sends
                // DBNull, which leaves the type unrestricted.
                mySqlCommand.Parameters.AddWithValue("@P_ProductType", !((string.IsNullOrEmpty(Convert.ToString(productype)) || productype == 0)) ? (object)productype : DBNull.Value);
                mySqlCommand.Parameters.Add(ParaIds);
                mySqlCommand.Parameters.AddWithValue("@P_MemberID", DBNull.Value);
                mySqlCommand.Parameters.AddWithValue("@P_IsAgreement", DBNull.Value);
                mySqlCommand.Parameters.AddWithValue("@P_Now", DateTime.Now);
                mySqlCommand.Parameters.AddWithValue("@P_AgreementGraceDays", DBNull.Value);
                mySqlCommand.Parameters.AddWithValue("@P_ShowOnWebsite", DBNull.Value);
                MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter(mySqlCommand);
                // Fill adds one DataTable per result set returned by the procedure, which is why
                // tables 0 and 1 are read separately below.
                mySqlDataAdapter.Fill(ds);

                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataTable dtProd = new DataTable();
                        DataView dv = new DataView(ds.Tables[0]);

                        // Only rows whose contractid is 0 are kept; when the first table is empty,
                        // its copy keeps the schema so later column filters still work.
                        dv.RowFilter = "contractid=0";

                        dtProd = dv.ToTable();

                        dsreturn.Tables.Add(dtProd);
                    }
                    else
                    {
                        dsreturn.Tables.Add(ds.Tables[0].Copy());
                    }


                    // A placeholder table with a Currency column stands in for a missing second
                    // result set, so callers checking Tables[1] find the expected column and zero
                    // rows.
                    if (ds.Tables.Count > 1)
                    {
                        dsreturn.Tables.Add(ds.Tables[1].Copy());
                    }
                    else
                    {
                        DataTable _dt = new DataTable();
                        _dt.Columns.Add("Currency");
                        dsreturn.Tables.Add(_dt);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                mySqlCommand.Dispose();
                mySqlConnection.Close();
            }

            return dsreturn;
        }


        /// <summary>
        /// Returns null only when GetAllProd produced no tables; otherwise returns a serialized
        /// ProductPackage, which holds just the currency when there are no catalogue rows.
        /// </summary>
        public static string GetProdPack(CylaRio.ENT_API.Catalog obj)
        {
            string strProdPack = ""; string strCurr = "";
            var _baseUrl = "";
            FFProducts prodpack = new FFProducts();
            DataSet dsprodpack = GetAllProd(obj.tenantid, obj.producttype, obj.memberid, obj.showonwebsite);
            DataTable dtprodpack = new DataTable();
            if (dsprodpack != null && dsprodpack.Tables.Count > 0)
            {
                dtprodpack = dsprodpack.Tables[0];
            }
            else
            {
                return null;
            }
            if (dtprodpack.Rows.Count > 0)
            {
                // Reads the first currency row when one exists; otherwise the currency stays
                // an empty string.
                if (dsprodpack.Tables.Count > 1 && dsprodpack.Tables[1].Rows.Count > 0)
                    strCurr = Convert.ToString(dsprodpack.Tables[1].Rows[0]["Currency"]);
                // The base URL depends on the "environment" config value matched
                // case-insensitively against "production", and it prefixes every icon path built
                // below.
                if (string.Equals(Helper.GetAppConfigValue_bykey("environment"), "production", StringComparison.InvariantCultureIgnoreCase))
                    _baseUrl = "https://static.gymcatalog.example";
                else
                    _baseUrl = "http://dev.gymcatalog.example:8088/fcm";

                DataView view = new DataView(dtprodpack);
                // First section: rows tied to a campaign. Rows with a null or zero CampaignID are
                // handled by the standalone sections further down.
                view.RowFilter = " CampaignID is not null AND CampaignID > 0 ";
                if (view.Count > 0)
                {
                    // The distinct projection yields one row per (CampaignID, CampaignName,
                    // showonwebsite) combination, so a campaign whose rows disagree on name or
                    // showonwebsite shows up more than once.
                    DataTable dtCamp = view.ToTable(true, new string[] { "CampaignID", "CampaignName", "showonwebsite" });
                    if (dtCamp.Rows.Count > 0)
                    {
                        List<Campaign> lCamp = new List<Campaign>();
                        foreach (DataRow drCamp in dtCamp.Rows)
                        {

                            Campaign campitem = new Campaign();

                            campitem.id = Convert.ToInt32(drCamp["CampaignID"]);
                            campitem.name = Convert.ToString(drCamp["CampaignName"]);
                            campitem.icon = _baseUrl + "/webpurchase/images/camp.jpg";
                            campitem.showonwebsite = Convert.ToInt32(drCamp["showonwebsite"]);



                            DataView viewpack = new DataView(dtprodpack);
                            // The campaign id is concatenated into the filter text, e.g.
                            // "CampaignID = 7 AND (packageId IS NOT NULL AND packageId > 0)", to
                            // pick that campaign's packaged rows.
                            viewpack.RowFilter = " CampaignID = " + drCamp["CampaignID"] + " AND (packageId IS NOT NULL AND packageId > 0)";
                            if (viewpack.Count > 0)
                            {
                                // Each product inside a package repeats the package columns, so
                                // the distinct projection collapses them to one row per package.
                                DataTable dtpack = viewpack.ToTable(true, new string[] { "packageId", "pack_Name", "pack_Total", "originalprodbasecost" });
                                if (dtpack.Rows.Count > 0)
                                {
                                    campitem.packages = new List<Package>();

                                    foreach (DataRow dr in dtpack.Rows)
                                    {
                                        Package packageitem = new Package();
                                        packageitem.id = Convert.ToInt32(dr["packageId"]);
                                        // DataRow lookup by name falls back to a case-insensitive
                                        // match, so "Pack_Name" reads the same column that was
                                        // projected as "pack_Name".
                                        packageitem.name = Convert.ToString(dr["Pack_Name"]);
                                        packageitem.icon = _baseUrl + "/webpurchase/images/pack-ico.png";
                                        // The package base cost comes from originalprodbasecost
                                        // and the price from pack_Total; products inside use
                                        // originalBaseCost and prod_basecost instead.
                                        packageitem.basecost = Convert.ToDecimal(dr["originalprodbasecost"]);
                                        packageitem.price = Convert.ToDecimal(dr["pack_Total"]);
                                        packageitem.Isoffer = true;
                                        packageitem.campaignId = campitem.id;
                                        packageitem.showonwebsite = campitem.showonwebsite;


                                        DataView viewprod = new DataView(dtprodpack);
                                        // Every row for this campaign and package pair becomes a
                                        // product of the package, with no distinct step, so
                                        // repeated rows give repeated products.
                                        viewprod.RowFilter = "CampaignID = " + drCamp["CampaignID"] + " AND packageId = " + dr["packageId"];

                                        DataTable dtprod = viewprod.ToTable();

                                        if (dtprod.Rows.Count > 0)
                                        {
                                            packageitem.products = new List<Product>();
                                            foreach (DataRow drprod in dtprod.Rows)
                                            {
                                                Product prod = new Product();

                                                prod.id = Convert.ToInt32(drprod["ProductID"]);
                                                prod.name = Convert.ToString(drprod["Prod_Name"]);

                                                // An icon is set only when the column is neither
                                                // DBNull nor empty; otherwise the product's icon
                                                // keeps its default value.
                                                if (!drprod["Icon"].Equals(DBNull.Value) && Convert.ToString(drprod["Icon"]) != "")
                                                    prod.icon = _baseUrl + "/ProductType/icons/" + Convert.ToString(drprod["Icon"]);

                                                prod.ProductType = Convert.ToInt32(drprod["prod_type"]);
                                                prod.ProdValidDays = Convert.ToInt32(drprod["validdays"]);
                                                prod.ProdNoofSession = Convert.ToInt32(drprod["noofsessions"]);
                                                prod.basecost = Convert.ToDecimal(drprod["originalBaseCost"]);
                                                prod.ProductTypeName = Convert.ToString(drprod["Prty_Name"]);
                                                prod.showonwebsite = campitem.showonwebsite;

                                                prod.price = Convert.ToDecimal(drprod["prod_basecost"]);
                                                packageitem.products.Add(prod);
                                            }
                                        }
                                        campitem.packages.Add(packageitem);
                                    }
                                }
                            }

                            // Products of the campaign sold without a package (packageId null or
                            // 0) go straight into the campaign's own product list.
                            DataView viewProd = new DataView(dtprodpack);
                            viewProd.RowFilter = "CampaignID = " + drCamp["CampaignID"] + " AND (packageId IS NULL OR packageId = 0)";
                            if (viewProd.Count > 0)
                            {
                                DataTable dtProds = viewProd.ToTable();
                                if (dtProds.Rows.Count > 0)
                                {
                                    campitem.products = new List<Product>();

                                    foreach (DataRow drProds in dtProds.Rows)
                                    {
                                        Product prods = new Product();
                                        prods.id = Convert.ToInt32(drProds["ProductID"]);
                                        prods.name = Convert.ToString(drProds["Prod_Name"]);
                                        if (!drProds["Icon"].Equals(DBNull.Value) && Convert.ToString(drProds["Icon"]) != "")
                                            prods.icon = _baseUrl + "/ProductType/icons/" + Convert.ToString(drProds["Icon"]);
                                        prods.ProductType = Convert.ToInt32(drProds["prod_type"]);
                                        prods.ProdValidDays = Convert.ToInt32(drProds["validdays"]);
                                        prods.ProdNoofSession = Convert.ToInt32(drProds["noofsessions"]);
                                        prods.ProductTypeName = Convert.ToString(drProds["Prty_Name"]);
                                        prods.Isoffer = true;
                                        prods.CampaignId = campitem.id;
                                        prods.showonwebsite = campitem.showonwebsite;
                                        prods.basecost = Convert.ToDecimal(drProds["originalprodbasecost"]);
                                        prods.price = Convert.ToDecimal(drProds["prod_basecost"]);
                                        campitem.products.Add(prods);
                                    }
                                }
                            }
                            // The campaign is added even when neither filter matched, leaving its
                            // packages and products as the Campaign constructor sets them.
                            lCamp.Add(campitem);
                        }
                        prodpack.Campaign = lCamp;
                    }
                }

                // Second section: packages with no campaign. Their showonwebsite comes from their
                // own row rather than from a campaign.
                DataView viewpckInd = new DataView(dtprodpack);
                viewpckInd.RowFilter = " (CampaignID is null OR CampaignID = 0) AND (packageID is not null AND packageID > 0)";
                if (viewpckInd.Count > 0)
                {
                    // showonwebsite is part of the distinct key, so one package with differing
                    // showonwebsite values yields two Package entries.
                    DataTable dtpacks = viewpckInd.ToTable(true, new string[] { "packageID", "Pack_Name", "pack_total", "originalprodbasecost", "showonwebsite" });
                    if (dtpacks.Rows.Count > 0)
                    {
                        List<Package> lpack = new List<Package>();

                        foreach (DataRow drpacks in dtpacks.Rows)
                        {
                            Package pkgs = new Package();
                            pkgs.id = Convert.ToInt32(drpacks["packageId"]);
                            pkgs.name = Convert.ToString(drpacks["Pack_Name"]);
                            pkgs.icon = _baseUrl + "/webpurchase/images/pack-ico.png";
                            pkgs.basecost = Convert.ToDecimal(drpacks["originalprodbasecost"]);
                            pkgs.price = Convert.ToDecimal(drpacks["pack_total"]);
                            // Isoffer false marks these as regular packages, while packages and
                            // products under a campaign are marked true.
                            pkgs.Isoffer = false;
                            pkgs.showonwebsite = Convert.ToInt32(drpacks["showonwebsite"]);

                            DataView viewpckProd = new DataView(dtprodpack);
                            // Products of a standalone package are matched on the package id with
                            // the same no-campaign condition, so a campaign row that shares this
                            // package id is not pulled in.
                            viewpckProd.RowFilter = " (CampaignID is null OR CampaignID = 0) AND packageID = " + drpacks["packageID"];
                            DataTable dtpackProd = viewpckProd.ToTable();
                            if (dtpackProd.Rows.Count > 0)
                            {
                                pkgs.products = new List<Product>();

                                foreach (DataRow drpackProd in dtpackProd.Rows)
                                {
                                    Product pkgProd = new Product();

                                    pkgProd.id = Convert.ToInt32(drpackProd["ProductID"]);
                                    pkgProd.name = Convert.ToString(drpackProd["Prod_Name"]);

                                    if (!drpackProd["Icon"].Equals(DBNull.Value) && Convert.ToString(drpackProd["Icon"]) != "")
                                        pkgProd.icon = _baseUrl + "/ProductType/icons/" + Convert.ToString(drpackProd["Icon"]);

                                    pkgProd.ProductType = Convert.ToInt32(drpackProd["prod_type"]);
                                    pkgProd.ProdValidDays = Convert.ToInt32(drpackProd["validdays"]);
                                    pkgProd.ProdNoofSession = Convert.ToInt32(drpackProd["noofsessions"]);
                                    pkgProd.basecost = Convert.ToDecimal(drpackProd["originalBaseCost"]);
                                    pkgProd.price = Convert.ToDecimal(drpackProd["prod_basecost"]);
                                    pkgProd.ProductTypeName = Convert.ToString(drpackProd["Prty_Name"]);
                                    pkgProd.showonwebsite = pkgs.showonwebsite;
                                    pkgs.products.Add(pkgProd);
                                }

                            }

                            lpack.Add(pkgs);
                        }
                        prodpack.Package = lpack;
                    }
                }


                // Third section: rows with neither a campaign nor a package are standalone
                // products, taken one per row without a distinct step.
                DataView viewProdInd = new DataView(dtprodpack);
                viewProdInd.RowFilter = " (CampaignID is null OR CampaignID = 0) AND (packageID is null OR packageID = 0)";
                DataTable dtprodInd = viewProdInd.ToTable();
                if (dtprodInd.Rows.Count > 0)
                {
                    List<Product> lprodInd = new List<Product>();
                    foreach (DataRow drprodInd in dtprodInd.Rows)
                    {
                        Product prodInd = new Product();

                        prodInd.id = Convert.ToInt32(drprodInd["ProductID"]);
                        prodInd.name = Convert.ToString(drprodInd["Prod_Name"]);

                        if (!drprodInd["Icon"].Equals(DBNull.Value) && Convert.ToString(drprodInd["Icon"]) != "")
                            prodInd.icon = _baseUrl + "/ProductType/icons/" + Convert.ToString(drprodInd["Icon"]);

                        prodInd.basecost = Convert.ToDecimal(drprodInd["originalBaseCost"]);
                        prodInd.price = Convert.ToDecimal(drprodInd["prod_basecost"]);
                        prodInd.ProductType = Convert.ToInt32(drprodInd["prod_type"]);
                        prodInd.ProdValidDays = Convert.ToInt32(drprodInd["validdays"]);
                        prodInd.ProdNoofSession = Convert.ToInt32(drprodInd["noofsessions"]);
                        prodInd.ProductTypeName = Convert.ToString(drprodInd["Prty_Name"]);
                        prodInd.Isoffer = false;
                        prodInd.showonwebsite = Convert.ToInt32(drprodInd["showonwebsite"]);

                        lprodInd.Add(prodInd);
                    }
                    prodpack.Products = lprodInd;
                }


                // The campaign structure is flattened here: Product and Package each list campaign
                // items first, then the standalone ones, and the Campaign list itself is not part
                // of the output.
                ProductPackage jsonreturn = new ProductPackage();
                jsonreturn.Product = GetProd(prodpack.Campaign, prodpack.Products);
                jsonreturn.Package = GetPackage(prodpack.Campaign, prodpack.Package);
                jsonreturn.Currency = strCurr;
                JavaScriptSerializer ser = new JavaScriptSerializer();
                strProdPack = ser.Serialize(jsonreturn);
            }
            else
            {
                // With no catalogue rows, only the currency is filled in, read from table 1 when
                // it has a row, otherwise left empty.
                ProductPackage jsonreturn = new ProductPackage();
                if (dsprodpack.Tables.Count > 1 && dsprodpack.Tables[1].Rows.Count>0)
                {
                     strCurr = Convert.ToString(dsprodpack.Tables[1].Rows[0]["Currency"]);
                }
                jsonreturn.Currency = strCurr;
                JavaScriptSerializer ser = new JavaScriptSerializer();
                strProdPack = ser.Serialize(jsonreturn);
            }

            return strProdPack;
        }

        /// <summary>
        /// Concatenates every campaign's packages, in campaign order, followed by the standalone
        /// packages; for example campaign packages [A, B] and [C] plus standalone [D] give A, B, C,
        /// D.
        /// </summary>
        private static List<Package> GetPackage(List<Campaign> lcamp,
                                                List<Package> lpackage)
        {
            List<Package> package = new List<Package>();
            foreach (Campaign camp in lcamp)
            {
                foreach (Package pack in camp.packages)
                {
                    package.Add(pack);
                }
            }

            // lpackage is the standalone package list from GetProdPack, which is set only when the
            // no-campaign package filter found rows.
            foreach (Package pack in lpackage)
            {
                package.Add(pack);
            }
            return package;
        }

        /// <summary>
        /// Same merge as GetPackage for products: every campaign's direct products first, then
        /// standalone products, keeping their original order.
        /// </summary>
        private static List<Product> GetProd(List<Campaign> lcamp,
                                                List<Product> lprod)
        {
            List<Product> productlist = new List<Product>();

            foreach (Campaign camp in lcamp)
            {
                foreach (Product product in camp.products)
                {
                    productlist.Add(product);
                }
            }
            foreach (Product prod in lprod)
            {
                productlist.Add(prod);
            }
            return productlist;
        }


        /// <summary>
        /// Looks up the product types of a tenant, sending the tenant id as a string parameter; a
        /// failure is rethrown to the caller.
        /// </summary>
        public static DataTable GetProductType(int tenantid)
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[1];
                param[0] = new MySqlParameter("@TenantId", Convert.ToString(tenantid));
                dt = AldeRix.DAL_API.Catalog.GetProductType(param);
                return dt;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Looks up the products of one product type for a tenant; the type goes as an int and the
        /// tenant id as a string.
        /// </summary>
        public static DataTable GetProductByProductTypes(int productytpe, int tenantid)
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@ProductType", productytpe);
                param[1] = new MySqlParameter("@tenantid", Convert.ToString(tenantid));
                dt = AldeRix.DAL_API.Catalog.GetProductByProductTypes(param);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Returns the membership rows for a member of a tenant, as the data layer returns them.
        /// </summary>
        public static DataTable GetMember_Membership(int tenantid, int memberid)
        {
            DataTable dt_member_membership = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[2];
                param[0] = new MySqlParameter("@tenantid", tenantid);
                param[1] = new MySqlParameter("@memberid", memberid);
                dt_member_membership = AldeRix.DAL_API.Catalog.GetMember_Membership(param);
                return dt_member_membership;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Builds the campaign-id table that GetAllProd serializes for a member. The invoice id is
        /// fixed at 0 and no single campaign is requested, so the lookup covers every campaign at
        /// the given date.
        /// </summary>
        private static DataTable FunGetEligibleCampaignsIds(int IntPriMemberID, int IntPriTenantID, DateTime StrPriPurchaseDate,
            int IntPriBilledFor)
        {
            int IntPriInvoiceID = 0;
            DataTable dtEligible = new DataTable();
            try
            {

                DataTable dttemp = CampaignBLL.FunGetElligibleCampaigns(StrPriPurchaseDate, IntPriInvoiceID, IntPriMemberID, IntPriTenantID,
                                                                          IntPriCampaignID: null, IntPriBilledFor: IntPriBilledFor);
                using (DataView dvtemp = new DataView(dttemp))
                {
                    // The IsValid=0 filter is applied only after the unfiltered view is known to
                    // have rows; if none of them has IsValid 0, the result is an empty table with
                    // the Camp_CampaignId column, and GetAllProd then adds its blank row.
                    if (dvtemp.Count > 0)
                    {
                        dvtemp.RowFilter = "IsValid=0";
                        // The distinct projection keeps one row per campaign id, even when the
                        // lookup returned several rows for the same campaign.
                        dtEligible = dvtemp.ToTable(true, new string[] { "Camp_CampaignId" });
                    }
                    else
                    {
                        // With no campaign rows at all, a single id of "0" is returned, so the
                        // JSON sent to the procedure lists campaign 0 rather than being empty.
                        dtEligible.Columns.Add("Camp_CampaignId");
                        DataRow dr = dtEligible.NewRow();
                        dr["Camp_CampaignId"] = "0";
                        dtEligible.Rows.Add(dr);
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtEligible;
        }
        /// <summary>
        /// Looks up a member's membership contracts by member id alone, with no tenant parameter,
        /// unlike GetMember_Membership.
        /// </summary>
        public static DataTable GetMember_MembershipContract(int memberid)
        {
            DataTable dt_member_membership = new DataTable();
            try
            {
                MySqlParameter[] param = new MySqlParameter[1];
                param[0] = new MySqlParameter("@memberid", memberid);
                dt_member_membership = AldeRix.DAL_API.Catalog.GetMember_MembershipContract(param);
                return dt_member_membership;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



    }
}
