/*
 * Provides tenant and center lookups for the business layer. Static methods wrap an id or filter
 * values into MySqlParameter arrays and return the DataTable from TenantDAL. Instance methods map
 * TenantDAL DataSets onto AldeRix.CylaRio.v2 Center and Address objects. Get_CenterById and
 * Get_CentersList build their parameters through Get_CenterByIdParam and Get_CentersParam and read
 * only the first result table. Both return null, rather than an empty object or list, when that
 * table has no rows. Both use the same column-to-property mapping, so a column change has to be
 * made in both places.
 */
using CylaRio;
using System;
using System.Collections.Generic;
using System.Data;
using NORROFEN;
using MySql.Data.MySqlClient;
using Razorpay.Api;
using AldeRix.CylaRio.v2;

namespace PRITANIX
{
    public class TenantBLL
    {
        public static DataTable GetAll_Tenant(MySqlParameter[] param)
        {
            return TenantDAL.gym_TenantGetAll(param);

           
        }

        public static DataTable GetTenantById(int tenantid)
        {
            MySqlParameter[] param = new MySqlParameter[1];
           
            param[0] = new MySqlParameter("@Tenantid", tenantid);
            return TenantDAL.GetTenantById(param);
        }

        public static DataTable GetCenterByUserId(int companyId, int userid)
        {
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@p_comp_CompanyID", companyId);
            param[1] = new MySqlParameter("@p_comp_UserID", userid);
            return TenantDAL.GetCenterByUserId(param);

        }

        public static DataTable GetTenantIsoCode(int tenantid)
        {
            MySqlParameter[] param = new MySqlParameter[]
            { new MySqlParameter("@p_tenantid", tenantid)};
            return TenantDAL.GetTenantIsoCode(param);
        }

        /// <summary>
        /// The tenantid string is parsed as an int, so a non-numeric value throws FormatException.
        /// The method returns iso_code from the first row; an empty result throws, because Rows[0]
        /// is read without a count check.
        /// </summary>
        public static string GetIsocode(string tenantid)
        {
            DataTable dt = new DataTable();
            dt = GetTenantIsoCode(Convert.ToInt32(tenantid));
            return Convert.ToString(dt.Rows[0]["iso_code"]);
        }

        public static DataTable GetAllTenant_bycompanyid(int companyid,int userid,string status)
        {
            MySqlParameter[] param = new MySqlParameter[]
            {
               new MySqlParameter("p_companyid",companyid),
                new MySqlParameter("p_userid",userid),
                  new MySqlParameter("p_status", status)

            };
            return TenantDAL.getALLTenant(param);
        }

        /// <summary>
        /// The tenant id is sent under the parameter name p_companyid.
        /// </summary>
        public static DataTable GetAllTenant_bytenantid(int tenantid, int userid, string status)
        {
            MySqlParameter[] param = new MySqlParameter[]
            {
               new MySqlParameter("p_companyid",tenantid),
                new MySqlParameter("p_userid",userid),
                  new MySqlParameter("p_status", status)

            };
            return TenantDAL.getALLTenant_tenantid(param);
        }

        /// <summary>
        /// Only the first row is mapped, and null is returned when there is no row. contactno is a
        /// one-element array holding tent_phone1. The int and UInt64 conversions throw on DBNull,
        /// and pincode also throws on a negative value.
        /// </summary>
        public AldeRix.CylaRio.v2.Center Get_CenterById(int centerid)
        {
            AldeRix.CylaRio.v2.Center objcenter = new AldeRix.CylaRio.v2.Center();

            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                //Executing SP

                ds = NORROFEN.TenantDAL.GetCenterById(Get_CenterByIdParam(centerid));

                //Loading Data in DataAccessObject
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The address is filled separately and attached to the center once every field
                    // is set.
                    AldeRix.CylaRio.v2.Address address = new AldeRix.CylaRio.v2.Address();
                    objcenter.id = Convert.ToInt32(ds.Tables[0].Rows[0]["tent_tenantID"]);
                    objcenter.name = Convert.ToString(ds.Tables[0].Rows[0]["tent_Name"]);
                    objcenter.email = Convert.ToString(ds.Tables[0].Rows[0]["tent_emailid"]);
                    objcenter.image = Convert.ToString(ds.Tables[0].Rows[0]["tent_image"]);
                    objcenter.contactno = new string[] { Convert.ToString(ds.Tables[0].Rows[0]["tent_phone1"]) };
                    objcenter.active_members = Convert.ToInt32(ds.Tables[0].Rows[0]["tent_livemembers"]);
                    objcenter.min_age = Convert.ToInt32(ds.Tables[0].Rows[0]["tent_minage"]);
                    objcenter.status = Convert.ToString(ds.Tables[0].Rows[0]["tent_Status"]);
                    objcenter.brand_id =  Convert.ToInt32(ds.Tables[0].Rows[0]["tent_brand"]);
                    objcenter.brand_name = Convert.ToString(ds.Tables[0].Rows[0]["tent_brandname"]);
                    address.address1 = Convert.ToString(ds.Tables[0].Rows[0]["tent_Address"]);
                    address.city_code = Convert.ToInt32(ds.Tables[0].Rows[0]["tent_city_code"]);
                    address.city = Convert.ToString(ds.Tables[0].Rows[0]["tent_cityname"]); 
                    address.state_code = Convert.ToInt32(ds.Tables[0].Rows[0]["tent_State"]);
                    address.state = Convert.ToString(ds.Tables[0].Rows[0]["tent_statename"]);
                    address.country_code = Convert.ToInt32(ds.Tables[0].Rows[0]["tent_Country"]);
                    address.country = Convert.ToString(ds.Tables[0].Rows[0]["tent_countryname"]);
                    address.location = Convert.ToString(ds.Tables[0].Rows[0]["tent_Location"]);
                    address.pincode = Convert.ToUInt64(ds.Tables[0].Rows[0]["tent_branch_pincode"]);
                    objcenter.address = address;
                }
                else return null;
            }
            // On Expection to Web Layer

            catch (Exception ex)
            {
                throw ex;
            }
            //Returning The Business Entities
            return objcenter;
        }

        public MySqlParameter[] Get_CenterByIdParam(int centerid)
        {
            try
            {
                // Creating and loading Sp parameters
                MySqlParameter[] param = new MySqlParameter[]
                {
                    new MySqlParameter("@Tenantid",centerid)            
                };
                return param;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds one Center and one Address per row of the first table, kept in the order the DAL
        /// returns. The paging and sort values travel only as parameters and are not applied here.
        /// </summary>
        public List< AldeRix.CylaRio.v2.Center> Get_CentersList(AldeRix.CylaRio.v2.Center obj)
        {
            System.Collections.Generic.List<AldeRix.CylaRio.v2.Center> objcenter_list = new System.Collections.Generic.List<AldeRix.CylaRio.v2.Center>();

            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                ds = NORROFEN.TenantDAL.GetCentersList(Get_CentersParam(obj));

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    AldeRix.CylaRio.v2.Center objcenterdetails = null;
                    AldeRix.CylaRio.v2.Address address = null;
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // New objects are created on each pass, so list entries never share a
                        // Center or an Address.
                        objcenterdetails = new AldeRix.CylaRio.v2.Center();
                        address = new AldeRix.CylaRio.v2.Address();
                        objcenterdetails.id = Convert.ToInt32(ds.Tables[0].Rows[i]["tent_tenantID"]);
                        objcenterdetails.name  = Convert.ToString(ds.Tables[0].Rows[i]["tent_Name"]);
                        objcenterdetails.email = Convert.ToString(ds.Tables[0].Rows[i]["tent_emailid"]);
                        objcenterdetails.image = Convert.ToString(ds.Tables[0].Rows[i]["tent_image"]);
                        objcenterdetails.contactno = new string[] { Convert.ToString(ds.Tables[0].Rows[i]["tent_phone1"]) };
                        objcenterdetails.active_members = Convert.ToInt32(ds.Tables[0].Rows[i]["tent_livemembers"]);
                        objcenterdetails.min_age = Convert.ToInt32(ds.Tables[0].Rows[i]["tent_minage"]);
                        objcenterdetails.status = Convert.ToString(ds.Tables[0].Rows[i]["tent_Status"]);
                        objcenterdetails.brand_id = Convert.ToInt32(ds.Tables[0].Rows[i]["tent_brand"]);
                        objcenterdetails.brand_name = Convert.ToString(ds.Tables[0].Rows[i]["tent_brandname"]);
                        address.address1 = Convert.ToString(ds.Tables[0].Rows[i]["tent_Address"]);
                        address.city_code = Convert.ToInt32(ds.Tables[0].Rows[i]["tent_city_code"]);
                        address.city = Convert.ToString(ds.Tables[0].Rows[i]["tent_cityname"]);
                        address.state_code = Convert.ToInt32(ds.Tables[0].Rows[i]["tent_State"]);
                        address.state = Convert.ToString(ds.Tables[0].Rows[i]["tent_statename"]);
                        address.country_code = Convert.ToInt32(ds.Tables[0].Rows[i]["tent_Country"]);
                        address.country = Convert.ToString(ds.Tables[0].Rows[i]["tent_countryname"]);
                        address.location = Convert.ToString(ds.Tables[0].Rows[i]["tent_Location"]);
                        address.pincode = Convert.ToUInt64(ds.Tables[0].Rows[i]["tent_branch_pincode"]);
                        objcenterdetails.address = address;
                        objcenter_list.Add(objcenterdetails);
                    }

                }
                else return null;
            }
            // On Expection to Web Layer

            catch (Exception ex)
            {
                throw ex;
            }
            //Returning The Business Entities
            return objcenter_list;
        }

        /// <summary>
        /// obj.address must not be null, because building the array reads city_code, state_code,
        /// country_code and location from it. brand is sent by name, not by id.
        /// </summary>
        public MySqlParameter[] Get_CentersParam(AldeRix.CylaRio.v2.Center obj)
        {

            try
            {
                MySqlParameter[] param = new MySqlParameter[]
                {
                    new MySqlParameter("@brand",obj.brand_name),           
                    new MySqlParameter("@citycode",obj.address.city_code),
                    new MySqlParameter("@statecode",obj.address.state_code),            
                    new MySqlParameter("@countrycode",obj.address.country_code),
                    new MySqlParameter("@location",obj.address.location),
                    new MySqlParameter("@page",obj.page),
                    new MySqlParameter("@pagesize",obj.pagesize),
                      new MySqlParameter("@sort",obj.sort),
                    new MySqlParameter("@sortcolumn",obj.sortcolumn)
                };
                return param;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
