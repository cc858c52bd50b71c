/*
 * Reads and updates member upgrade data through MySQL stored procedures whose names are held in
 * the private string fields, running them with SqlHelper. Each lookup builds a parameter array
 * with a private helper, runs a procedure, and turns every reader row into a MemberProduct or an
 * UpgradeToProductsAndCampaign through one of the two row mappers. The package methods then group
 * those flat rows by package id, name and guid (or campaign id) into package objects. Single-item
 * lookups throw when the procedure returns no rows, while list lookups return an empty list. The
 * two write methods run on a MySqlTransaction supplied by the caller, so their updates commit or
 * roll back with the caller's other work.
 */
using CylaRio;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace NORROFEN
{
  /// <summary>
  /// Every member is static and the class holds no state beyond the procedure names, so methods can
  /// be called in any order; each reader-based call opens its own reader from the connection string
  /// and disposes it before mapping or grouping.
  /// </summary>
  public class UpgradeDAL
    {
        #region Stored Procedures
        /// <summary>
        /// Each field is passed to SqlHelper as the name of the procedure to run, so its value must
        /// match the database procedure name exactly.
        /// </summary>
        private static string S_PROC_DETAILS_OFPRODUCT_FORUPGRADE = "proc_Details_ofProduct_forUpgrade_newui";
        private static string S_PROC_GET_ALLCENTERS_BYUSERID = "proc_get_allCenters_byUserid";
        private static string S_PROC_GETALLPROD_TYPE_BYTENANTID = "proc_getallProd_type_bytenantid";
        /// <summary>
        /// Shared by GetMemberProducts and TryGetMemberProducts_byid, which differ only in whether
        /// p_MemberProductInfoid carries an id or is left null.
        /// </summary>
        private static string S_PROC_UPGRADE_EXISTING_MEMBERPRODUCT_REV = "proc_Upgrade_existing_memberProduct_Rev";
        /// <summary>
        /// Shared by the three product and campaign lookups; the readers consume up to two result
        /// sets from it, and GetUpgradeToProductsAndCampaign_CampProdId reads only the second.
        /// </summary>
        private static string S_PROC_GETPRODUCTANDCAMPAIGNFORUPGRADE = "Proc_GetProductAndCampaignForUpgrade";
        private static string S_PROC_UPDATEMEMBERPRODUCTINFOBYID = "proc_updateMemberProductinfobyID";
        /// <summary>
        /// Shared by GetMemberPackage and GetMemberPackage_ByMepiIds, which differ only in whether
        /// a comma-joined id list is sent.
        /// </summary>
        private static string S_PROC_UPGRADE_EXISTING_MEMBERPACKAGE_REV = "proc_Upgrade_existing_memberPackage_Rev";
        /// <summary>
        /// Read like the product procedure, with both result sets mapped through
        /// UpgradeToProductsAndCampaign_Mapper and then grouped into packages.
        /// </summary>
        private static string S_PROC_GETPACKAGEFORUPGRADE = "Proc_GetPackageForUpgrade";
        private static string S_PROC_UPDATE_MEPI_ACTUALREVISED_AMOUNT = "S_PROC_UPDATE_MEPI_ACTUALREVISED_AMOUNT";
        #endregion
        /// <summary>
        /// Only the first table of the returned DataSet is kept, and any further result sets are
        /// dropped; the caller builds the parameter array and its names must match the procedure.
        /// </summary>
        public static DataTable GetDetails_ofProduct_forUpgrade(MySqlParameter[] param)
        {
            return (SqlHelper.ExecuteDataset(DataProvider.GetConnection(), S_PROC_DETAILS_OFPRODUCT_FORUPGRADE, param).Tables[0]);
        }

        public static DataTable getAllCenter_forddl(MySqlParameter[] param)
        {
            return (SqlHelper.ExecuteDataset(DataProvider.GetConnection(), S_PROC_GET_ALLCENTERS_BYUSERID, param).Tables[0]);
        }
        public static DataTable getallProd_type_bytenantid(MySqlParameter[] param)
        {
            return (SqlHelper.ExecuteDataset(DataProvider.GetConnection(), S_PROC_GETALLPROD_TYPE_BYTENANTID, param).Tables[0]);
        }
        /// <summary>
        /// Runs inside the caller's transaction, so the update is not committed here; a null scalar
        /// converts to 0 through Convert.ToInt32.
        /// </summary>
        public static int UpdateMepiReviseActualAmount(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_UPDATE_MEPI_ACTUALREVISED_AMOUNT, param));
        }

        /// <summary>
        /// Returns one MemberProduct per row for the member and tenant, with no single-record
        /// filter, because the third parameter is left null.
        /// </summary>
        public static List<MemberProduct> GetMemberProducts(int Memberid, int Tenantid)
        {
            List<MemberProduct> ListMemberProducts = new List<MemberProduct>();
            var param = GetParamForMemberProducts(Memberid, Tenantid);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_UPGRADE_EXISTING_MEMBERPRODUCT_REV, param))
            {
                // An empty result returns the empty list at once, which is the same outcome as
                // falling through to the final return.
                if (Reader.HasRows) { 
	                while (Reader.Read())
	                {
	                    ListMemberProducts.Add(MemberProuct_RowMapper(Reader));
	                }
	             }
	             else {
			         return ListMemberProducts;
			     }
            }
            return (ListMemberProducts);
        }

    /// <summary>
    /// Looks up one member product record by id and maps only the first row, even if the procedure
    /// returns more than one.
    /// </summary>
    public static MemberProduct TryGetMemberProducts_byid(int Memberid, int Tenantid,int memberProductInfoId)
    {
      var param = GetParamForMemberProducts(Memberid, Tenantid, memberProductInfoId);
      using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_UPGRADE_EXISTING_MEMBERPRODUCT_REV, param))
      {
        // HasRows is checked before Read so that a missing id raises this exception instead of the
        // mapper failing on a reader that has no current row.
        if (!Reader.HasRows)
          throw new Exception("Unable To find Specified MemberProductinfoId ");
     
        Reader.Read();
        return MemberProuct_RowMapper(Reader);      
      }
        
    }



        /// <summary>
        /// Fetches the member's package rows as flat MemberProduct records and folds them into one
        /// MemberPackage per distinct package id, package name and guid.
        /// </summary>
        public static List<MemberPackage> GetMemberPackage(int Memberid, int Tenantid)
        {
            List<MemberPackage> ListMemberPackages = new List<MemberPackage>();
            // Collects the flat rows first, because grouping can only happen once every row has
            // been read.
            List<MemberProduct> ListMemberProducts = new List<MemberProduct>();
            var param = GetParamForMemberPackage(Memberid, Tenantid);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_UPGRADE_EXISTING_MEMBERPACKAGE_REV, param))
            {
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        ListMemberProducts.Add(MemberProuct_RowMapper(Reader));
                    }
                }
                else
                {
                    return ListMemberPackages;
                }
            }
          
            // Grouping uses the anonymous key's value equality, so rows (5, "Gold", g1), (5,
            // "Gold", g1) and (5, "Gold", g2) give two packages, the first holding two products;
            // rows whose mepi_packageid is null were mapped to 0 and group under PackageId 0.
            var package = ListMemberProducts.GroupBy(p => new {p.Mepi_packageid, p.Pack_name,p.Mepi_Guid})
                            .Select(prod => new MemberPackage()
                            {
                                PackageId = prod.Key.Mepi_packageid,
                                PackageName = prod.Key.Pack_name,
                                Guid = prod.Key.Mepi_Guid,
                                Packageproducts = prod.ToList()
                            }).ToList();
            return package;
        }


        /// <summary>
        /// Loads the rows for the given member product ids and returns them as a single package; it
        /// throws when no row matches.
        /// </summary>
        public static MemberPackage GetMemberPackage_ByMepiIds(int Memberid, int Tenantid,int[] mepiIds)
        {
            List<MemberProduct> ListMemberProducts = new List<MemberProduct>();
            // The ids reach the procedure as one string; for example, { 4, 7 } becomes ",4,7" (see
            // GetParamForMemberPackage).
            var param = GetParamForMemberPackage(Memberid, Tenantid,mepiIds);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_UPGRADE_EXISTING_MEMBERPACKAGE_REV, param))
            {
    
                if (!Reader.HasRows)
                        throw new Exception("unable To find specified ids");
                while (Reader.Read())
                {
                    ListMemberProducts.Add(MemberProuct_RowMapper(Reader));
                }
            }

            // First keeps only the group holding the first row read, so rows belonging to other
            // packages or guids in the same result are discarded; HasRows above guarantees at
            // least one group exists.
            MemberPackage package = ListMemberProducts.GroupBy(p => new {p.Mepi_packageid, p.Pack_name,p.Mepi_Guid})
                            .Select(prod => new MemberPackage()
                            {
                                PackageId = prod.Key.Mepi_packageid,
                                PackageName = prod.Key.Pack_name,
                                Guid = prod.Key.Mepi_Guid,
                                Packageproducts = prod.ToList()
                            }).First();
            return package;
        }




        /// <summary>
        /// Lists upgrade target packages for a tenant and candidate package id, amount and upgrade
        /// date, with one UpgradeToPackage per package and campaign pair.
        /// </summary>
        public static List<UpgradeToPackage> GetUpgradeToPackage(int Tenantid, int? packageid,decimal Amount ,DateTime UpgradeDate)
        {
            List<UpgradeToProductsAndCampaign> usingProducts = new List<UpgradeToProductsAndCampaign>();
            // The package id goes into the par_productid slot, and UpgradeDate is passed by name
            // because the single-item parameters sit before it in the helper's list.
            var param = getUpgradetopackageParam(Tenantid, packageid,Amount,UpgradeDate:UpgradeDate);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_GETPACKAGEFORUPGRADE,param))
            {
              
                 while (Reader.Read())
                {
                    usingProducts.Add(UpgradeToProductsAndCampaign_Mapper(Reader));
                }

                // Rows from the second result set are appended to the same list, so both sets must
                // carry every column the mapper reads.
                if (Reader.NextResult())
                {
                    while (Reader.Read())
                    {
                        usingProducts.Add(UpgradeToProductsAndCampaign_Mapper(Reader));
                    }
                    
                }
            }
            // Campaign id is part of the key, so a package offered under campaigns 0 and 3 yields
            // two UpgradeToPackage entries, each holding only its own rows.
            var pack = usingProducts.GroupBy(p => new { p.pack_packageid, p.pack_name, p.camp_campaignid})
                            .Select(prod => new UpgradeToPackage()
                            {
                                PackageId = prod.Key.pack_packageid,
                                PackageName = prod.Key.pack_name,
                                CampaignId = prod.Key.camp_campaignid,
                                Packageproducts = prod.ToList()
                            }).ToList();
            return pack;

        }



        /// <summary>
        /// Fetches one package, optionally narrowed to a campaign, by sending the single-package
        /// parameters and leaving the list filters null with a zero amount.
        /// </summary>
        public static UpgradeToPackage GetUpgradeToPackage_ById(int Tenantid, int packageid,int? campaignId = null)
        {
            List<UpgradeToProductsAndCampaign> usingProducts = new List<UpgradeToProductsAndCampaign>();
            // Upgrade date is omitted, so Par_UpgradeDate is sent with a null value.
            var param = getUpgradetopackageParam(Tenantid, null, 0, SinglePackageid: packageid, SingleCampaignid: campaignId);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_GETPACKAGEFORUPGRADE, param))
            {
              
                 while (Reader.Read())
                {
                    usingProducts.Add(UpgradeToProductsAndCampaign_Mapper(Reader));
                }

                if (Reader.NextResult())
                {
                    while (Reader.Read())
                    {
                        usingProducts.Add(UpgradeToProductsAndCampaign_Mapper(Reader));
                    }
                    
                }
            
            }
            // With no rows in either result set, First throws InvalidOperationException; with
            // several package or campaign groups, only the first one read is returned.
            var pack = usingProducts.GroupBy(p => new { p.pack_packageid, p.pack_name, p.camp_campaignid})
                            .Select(prod => new UpgradeToPackage()
                            {
                                PackageId = prod.Key.pack_packageid,
                                PackageName = prod.Key.pack_name,
                                CampaignId = prod.Key.camp_campaignid,
                                Packageproducts = prod.ToList()
                            }).First();
            return pack;

        }

        /// <summary>
        /// Returns the flat list of upgrade products and campaigns from both result sets without
        /// grouping; an empty result gives an empty list.
        /// </summary>
        public static List<UpgradeToProductsAndCampaign> GetUpgradeToProductsAndCampaign(int Tenantid, int? Productid, decimal Amount, int? Prod_type,DateTime UpgradeDate)
        {
            List<UpgradeToProductsAndCampaign> ListProductAndCampaigns = new List<UpgradeToProductsAndCampaign>();
            var param = getUpgradetoParam(Tenantid, Productid, Amount, Prod_type,UpgradeDate:UpgradeDate);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_GETPRODUCTANDCAMPAIGNFORUPGRADE,param))
            {
              
                while (Reader.Read())
                {
                    ListProductAndCampaigns.Add(UpgradeToProductsAndCampaign_Mapper(Reader));
                }

                if (Reader.NextResult())
                {
                    while (Reader.Read())
                    {
                        ListProductAndCampaigns.Add(UpgradeToProductsAndCampaign_Mapper(Reader));
                    }
                    
                }
            }
            return (ListProductAndCampaigns);
        }



        /// <summary>
        /// Looks up one product by id and maps the first row of the first result set, ignoring any
        /// second set.
        /// </summary>
        public static UpgradeToProductsAndCampaign GetUpgradeToProductsAndCampaign_ProdId(int Tenantid,int SingleProductId)
        {
            var param = getUpgradetoParam(Tenantid, null, 0, null, Singleproductid:SingleProductId);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_GETPRODUCTANDCAMPAIGNFORUPGRADE, param))
            {
                // HasRows refers to the current, first result set, so a product with no rows there
                // throws even if the second set has rows.
                if (!Reader.HasRows)
                    throw new Exception("Unable To find Specified Product Id");
                Reader.Read();
              return  UpgradeToProductsAndCampaign_Mapper(Reader);                 
            }

            


        }

        /// <summary>
        /// Looks up one product and campaign pair, reading only from the second result set of the
        /// procedure.
        /// </summary>
        public static UpgradeToProductsAndCampaign GetUpgradeToProductsAndCampaign_CampProdId(int Tenantid, int SingleProductId,int Campaignid)
        {
            var param = getUpgradetoParam(Tenantid, null, 0, null, Singleproductid: SingleProductId,SingleCampaignid:Campaignid);
            using (MySqlDataReader Reader = SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_GETPRODUCTANDCAMPAIGNFORUPGRADE, param))
            {
                 // Advances past the first result set so that the HasRows check and the mapping
                 // below apply to the second; the return value of NextResult is not checked.
                 Reader.NextResult();
                if (!Reader.HasRows)
                    throw new Exception("Unable To find Specified Campaign Id");
                Reader.Read();              
                return UpgradeToProductsAndCampaign_Mapper(Reader);
            }
        }


        /// <summary>
        /// Builds six parameters in a fixed order for the package procedure, reusing the product
        /// parameter names, so the package id travels as par_productid and par_SingleProductId; the
        /// nullable ones are sent as null when omitted.
        /// </summary>
        private static MySqlParameter[] getUpgradetopackageParam(int Tenantid, int? packageid,decimal Amount,int? SinglePackageid = null , int? SingleCampaignid = null,DateTime? UpgradeDate=null)
        {
            MySqlParameter[] param = new MySqlParameter[]{
                new MySqlParameter("par_tenantid",Tenantid),
                new MySqlParameter("par_productid",packageid),
                new MySqlParameter("par_productamount",Amount),                
                new MySqlParameter("par_SingleProductId",SinglePackageid),
                 new MySqlParameter("Par_SingleCampaignID",SingleCampaignid),
                new MySqlParameter("Par_UpgradeDate",UpgradeDate)
                };
                 return param;
        }

        /// <summary>
        /// Same as the package version plus par_prod_type, giving seven parameters; null product
        /// id, type, single ids and date are sent as null values.
        /// </summary>
        private static MySqlParameter[] getUpgradetoParam(int Tenantid, int? Productid, decimal Amount, int? Prod_type,int? Singleproductid = null, int? SingleCampaignid = null,DateTime? UpgradeDate = null)
        {
            MySqlParameter[] param = new MySqlParameter[]{
                new MySqlParameter("par_tenantid",Tenantid),
                new MySqlParameter("par_productid",Productid),
                new MySqlParameter("par_productamount",Amount),
                new MySqlParameter("par_prod_type",Prod_type),
                new MySqlParameter("par_SingleProductId",Singleproductid),
                 new MySqlParameter("Par_SingleCampaignID",SingleCampaignid),
                new MySqlParameter("par_UpgradeDate",UpgradeDate)
                };
                 return param;
        }
        /// <summary>
        /// Maps the current reader row; only the package, campaign, session used, session count,
        /// locking days and valid days columns default to 0 on DBNull, while a DBNull in the other
        /// numeric or date columns makes the Convert call throw.
        /// </summary>
        private static MemberProduct MemberProuct_RowMapper(MySqlDataReader Reader)
        {
            return new MemberProduct()
            {
                Mepi_tenantId = Convert.ToInt32(Reader["Mepi_tenantId"]),
                Mepi_memberProductInfoId = Convert.ToInt32(Reader["Mepi_memberProductInfoId"]),
                Mepi_packageid =  Reader["mepi_packageid"] == DBNull.Value? 0 : Convert.ToInt32(Reader["mepi_packageid"]),
                Mepi_campaignid = Reader["mepi_campaignid"] == DBNull.Value ? 0 : Convert.ToInt32(Reader["mepi_campaignid"]),
                Mepi_productId = Convert.ToInt32(Reader["mepi_productId"]),
                Mepi_memberId = Convert.ToInt32(Reader["mepi_memberId"]),
                Mepi_ActivationDate = Convert.ToDateTime(Reader["mepi_ActivationDate"]),
                Mepi_expiryDate = Convert.ToDateTime(Reader["mepi_expiryDate"]),
                GroupType = Convert.ToString(Reader["mepi_grouptypeId"]),
                Prod_Type = Convert.ToInt32(Reader["Prod_Type"]),
                Mepi_actualAmount = Convert.ToDouble(Reader["mepi_actualamount"]),
                IsSessionbased = Convert.ToString(Reader["issessionbased"]),
                Sessionused = Reader["sessionused"] == DBNull.Value ? 0 : Convert.ToInt32(Reader["sessionused"]),
                Mepi_BaseCost = Convert.ToDecimal(Reader["Mepi_BaseCost"]),
                Mepi_NoOfSession =Convert.ToInt32(Reader["mepi_noofsession"] == DBNull.Value ? 0 : Convert.ToInt32(Reader["mepi_noofsession"])),
                Prod_name = Convert.ToString(Reader["prod_name"]),
                Prod_UpgradeLockingDays = Reader["Prod_UpgradeLockingDays"] == DBNull.Value? 0 : Convert.ToInt32(Reader["Prod_UpgradeLockingDays"]),
                Mepi_prodvaliddays = Reader["mepi_prodvaliddays"] == DBNull.Value ? 0 : Convert.ToInt32(Reader["mepi_prodvaliddays"]),
                Mepi_Guid = Convert.ToString(Reader["mepi_guid"]),
                Pack_name = Convert.ToString(Reader["pack_name"]),
                Prty_name = Convert.ToString(Reader["prty_name"]),
                PurchaseDate = Convert.ToDateTime(Convert.ToDateTime(Reader["mepi_column7"])),
                Bill_billingid = Convert.ToInt32(Reader["Bill_billingid"])
            };
        }

        /// <summary>
        /// A null MemberproductInfoid sends the third parameter with a null value, which is how the
        /// list lookup is told apart from the single-record lookup on the same procedure.
        /// </summary>
        private static MySqlParameter[] GetParamForMemberProducts(int Memberid, int Tenantid, int? MemberproductInfoid = null)
        {
            MySqlParameter[] param = new MySqlParameter[]{
                new MySqlParameter("p_mepi_memberId",Memberid),
                new MySqlParameter("p_mepi_tenantId",Tenantid),
                new MySqlParameter("p_MemberProductInfoid",MemberproductInfoid),
                };

            return param;
        }


        /// <summary>
        /// Aggregate starts from an empty string and prefixes each id with a comma, so { 4, 7 }
        /// becomes ",4,7" and an empty array becomes ""; a null array sends null.
        /// </summary>
        private static MySqlParameter[] GetParamForMemberPackage(int Memberid, int Tenantid,int[] MemberproductInfoid = null)
        {
            MySqlParameter[] param = new MySqlParameter[]{
                new MySqlParameter("p_mepi_memberId",Memberid),
                new MySqlParameter("p_mepi_tenantId",Tenantid),
                new MySqlParameter("p_MemberProductInfoids",MemberproductInfoid != null ? MemberproductInfoid.Aggregate("",(sum,id) => sum+","+id) : null),
                };

            return param;
        }

        /// <summary>
        /// Maps one product row from either result set; prod_updatedby alone defaults to 0 on
        /// DBNull, and the other integer columns must be non-null for Convert.ToInt32 to succeed.
        /// </summary>
        private static UpgradeToProductsAndCampaign UpgradeToProductsAndCampaign_Mapper(MySqlDataReader Reader)
        {
            return new UpgradeToProductsAndCampaign()
            {
                prod_productid = Convert.ToInt32(Reader["prod_productid"]),
                prod_name = Convert.ToString(Reader["prod_name"]),
                prod_basecost = Convert.ToDouble(Reader["prod_basecost"]),
                prod_validdays = Convert.ToInt32(Reader["prod_validdays"]),
                prod_usabledays = Convert.ToInt32(Reader["prod_usabledays"]),
                prod_sessions = Convert.ToInt32(Reader["prod_sessions"]),
                prod_status = Convert.ToString(Reader["prod_status"]),
                prod_description = Convert.ToString(Reader["prod_description"]),
                prod_type = Convert.ToString(Reader["prod_type"]),
                prod_createdby = Convert.ToInt32(Reader["prod_createdby"]),
                prod_updatedby = Convert.ToInt32((Reader["prod_updatedby"] == DBNull.Value ? 0 : Reader["prod_updatedby"])),
                prod_createddate = Convert.ToString(Reader["prod_createddate"]),
                prod_updateddate = Convert.ToString(Reader["prod_updateddate"]),
                prod_max_freezing_day = Convert.ToInt32(Reader["prod_max_freezing_day"]),
                prod_min_freezing_day = Convert.ToInt32(Reader["prod_min_freezing_day"]),
                prod_transferable = Convert.ToInt32(Reader["prod_transferable"]),
                prod_oldproductid = Convert.ToString(Reader["prod_oldproductid"]),
                prod_reciprocitydays = Convert.ToInt32(Reader["prod_reciprocitydays"]),
                prod_category = Convert.ToString(Reader["prod_category"]),
                prod_sessionduration = Convert.ToInt32(Reader["prod_sessionduration"]),
                prod_unchargablenoshows = Convert.ToString(Reader["prod_unchargablenoshows"]),
                prod_standalone = Convert.ToInt32(Reader["prod_standalone"]),
                prod_showonwebsite = Convert.ToString(Reader["prod_showonwebsite"]),
                prod_paymenttype = Convert.ToString(Reader["prod_paymenttype"]),
                prod_noofinstallment = Convert.ToString(Reader["prod_noofinstallment"]),
                prod_checkin_appt = Convert.ToString(Reader["prod_checkin_appt"]),
                prod_session_days = Convert.ToString(Reader["prod_session_days"]),
                prod_recurringproduct = Convert.ToString(Reader["prod_recurringproduct"]),
                prod_tally_ledger = Convert.ToString(Reader["prod_tally_ledger"]),
                prod_canbepurchaseasnonmember = Convert.ToInt32(Reader["prod_canbepurchaseasnonmember"]),
                prod_copyid = Convert.ToString(Reader["prod_copyid"]),
                contracttype = Convert.ToInt32(Reader["contracttype"]),
                eventid = Convert.ToInt32(Reader["eventid"]),
                prod_bgcolor = Convert.ToString(Reader["prod_bgcolor"]),
                prod_icon = Convert.ToString(Reader["prod_icon"]),
                prod_productmonth = Convert.ToString(Reader["prod_productmonth"]),
                prod_commissionvalue = Convert.ToString(Reader["prod_commissionvalue"]),
                prod_commissioncalculationtype = Convert.ToString(Reader["prod_commissioncalculationtype"]),
                prod_freezingvalue = Convert.ToString(Reader["prod_freezingvalue"]),
                prod_freezingoption = Convert.ToString(Reader["prod_freezingoption"]),
                prod_fromamount = Convert.ToString(Reader["prod_fromamount"]),
                prod_freezingcycle = Convert.ToString(Reader["prod_freezingcycle"]),
                prod_standalone_info = Convert.ToInt32(Reader["prod_standalone_info"]),
                prty_name = Convert.ToString(Reader["prty_name"]),
                icon = Convert.ToString(Reader["icon"]),
                prod_upgradelockingdays = Convert.ToInt32(Reader["prod_upgradelockingdays"]),
                taxdata = JsonConvert.DeserializeObject<List<AldeRix.CylaRio.TaxDetails>>(Convert.ToString(Reader["taxdata"])) ?? new List<AldeRix.CylaRio.TaxDetails>(),
                camp_name = Convert.ToString(Reader["camp_name"]),
                camp_campaignid = Convert.ToInt32(Reader["camp_campaignid"]),
                pack_name = Convert.ToString(Reader["pack_name"]),
                pack_packageid = Convert.ToInt32(Reader["pack_packageid"]),
                PackagelinkId = Convert.ToInt32(Reader["PackagelinkId"])
            };
        }


        /// <summary>
        /// Joins the ids without a leading comma, so { 3, 9 } becomes "3,9" and an empty array
        /// sends ""; it runs on the caller's transaction and returns the affected-row count that
        /// ExecuteNonQuery reports.
        /// </summary>
        public static int updateMemberProductinfobyID(MySqlTransaction tran, int[] mepi_ids, int updatedby, DateTime updatedDate)
        {
            MySqlParameter[] param = new MySqlParameter[]{
                new MySqlParameter("@MemberProductids",string.Join(",", mepi_ids.Select(i=>(i.ToString())).ToArray())),                
                new MySqlParameter("@updatedby",updatedby),
                new MySqlParameter("@updateddate",updatedDate)                
                };                
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_UPDATEMEMBERPRODUCTINFOBYID, param);

        }
    }
}
