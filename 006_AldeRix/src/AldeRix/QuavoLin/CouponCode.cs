/*
 * Coupon business calls that hand each request to the same-named static method of
 * AldeRix.VelneVik.CouponCode and return its DataTable, DataSet or id unchanged.
 * InsertCouponCodeMaster is the one method that does work of its own: it turns a CouponCodeEntity
 * into a MySqlParameter array before the hand-off. Methods that take JSON pass their strings
 * through unparsed. The class keeps no state, so its calls can be made in any order.
 */
using AldeRix.CylaRio.Api;
using AldeRix.VelneVik;
using Ionic.Zlib;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using AldeRix.CylaRio.Api;

namespace AldeRix.QuavoLin
{
    /// <summary>
    /// This is a static pass-through with no validation, so null or empty arguments reach the data
    /// layer exactly as given.
    /// </summary>
    public class CouponCode
    {
        /// <summary>
        /// The result is the table the data layer returns for the search text within the given
        /// company id.
        /// </summary>
        public static DataTable GetMembers(string searchText, int companyID)
        {
            DataTable dt = new DataTable();
            dt = AldeRix.VelneVik.CouponCode.GetMembers(searchText, companyID);
            return dt;
        }


        /// <summary>
        /// The method binds each entity field to a p_-prefixed parameter and returns the Int32 that
        /// the data layer's insert gives back. A null obj throws NullReferenceException while the
        /// array is built, before any database call.
        /// </summary>
        public static Int32 InsertCouponCodeMaster(CouponCodeEntity obj)
        {
            // Parameter names do not all mirror field names: CouponSubType is sent as p_SubType
            // and CouponCode as p_Code. StartDate and EndDate are already DateTime, so
            // Convert.ToDateTime returns them as they are. Status goes as a bool and Value as a
            // decimal.
            MySqlParameter[] param = new MySqlParameter[] {
                new MySqlParameter("p_companyid",obj.companyid),
                 new MySqlParameter("p_tenantid",obj.tenantid),
               
                 new MySqlParameter("p_CreatedBy",obj.CreatedBy),
                 new MySqlParameter("p_CouponType",obj.CouponType),
                 new MySqlParameter("p_SubType",obj.CouponSubType),
                 new MySqlParameter("p_Code",obj.CouponCode),
                 new MySqlParameter("p_AssignTo",obj.AssignTo),
                 new MySqlParameter("p_Description",obj.Description),
                 new MySqlParameter("p_NoOfTimes",obj.NoOfTimes),
                 new MySqlParameter("p_Prefix",obj.Prefix),
                 new MySqlParameter("p_Category",obj.Category),
                 new MySqlParameter("p_StartDate", Convert.ToDateTime(obj.StartDate)),
                 new MySqlParameter("p_EndDate", Convert.ToDateTime(obj.EndDate)),
                 new MySqlParameter("p_DiscountType",obj.DiscountType),
                 new MySqlParameter("p_Status",obj.Status),
                 new MySqlParameter("p_Value",obj.Value),
                 new MySqlParameter("p_ApplyFor",obj.ApplyFor)
            };

            return AldeRix.VelneVik.CouponCode.InsertCouponCodeMaster(param);
        }

        /// <summary>
        /// The coupon code list arrives as one JSON string and is forwarded without parsing.
        /// </summary>
        public static void InsertCouponCodeList(string CouponCodeJson)
        {
            AldeRix.VelneVik.CouponCode.InsertCouponCodeList(CouponCodeJson);
        }


        /// <summary>
        /// Product and package links also travel as a single JSON string.
        /// </summary>
        public static void InsertProductPackage(string ProductPackageJson)
        {
            AldeRix.VelneVik.CouponCode.InsertProductPackage(ProductPackageJson);
        }



        public static DataTable GetCouponCategoryList()
        {
           

            return AldeRix.VelneVik.CouponCode.GetCouponCategoryList();
        }



        /// <summary>
        /// Unlike its neighbours, this call returns a whole DataSet from the data layer for one
        /// coupon id.
        /// </summary>
        public static DataSet GetCouponProductPackageList(int couponid)
        {


            return AldeRix.VelneVik.CouponCode.GetCouponProductPackageList(couponid);
        }

        /// <summary>
        /// The status is an int here, while EditCouponStatus below takes a bool. Both forward the
        /// value unchanged.
        /// </summary>
        public static void UpdateCouponStatus(int couponID, int status)
        {
            AldeRix.VelneVik.CouponCode.UpdateCouponStatus(couponID, status);
        }

        public static DataTable CheckCouponCategoryIsPresent(string couponCategory)
        {
            return AldeRix.VelneVik.CouponCode.CheckCouponCategoryIsPresent(couponCategory);
        }

        public static DataTable GetAllCouponValue(int couponID)
        {
            return AldeRix.VelneVik.CouponCode.GetAllCouponValue(couponID);
        }
        public static void EditCouponStatus(int couponID, bool status)
        {
            AldeRix.VelneVik.CouponCode.EditCouponStatus(couponID, status);
        }

        /// <summary>
        /// Brands and brand centers are each sent as one JSON string.
        /// </summary>
        public static void InsertCouponBrand(string brandJson)
        {
            AldeRix.VelneVik.CouponCode.InsertCouponBrand(brandJson);
        }

        public static void InsertCouponBrandCenter(string BrandCentersJson)
        {
            AldeRix.VelneVik.CouponCode.InsertCouponBrandCenter(BrandCentersJson);
        }

        public static DataTable CheckCouponPrefixIsPresent(string couponPrefix)
        {
            return AldeRix.VelneVik.CouponCode.CheckCouponPrefixIsPresent(couponPrefix);
        }

        /// <summary>
        /// The company id is a string here, unlike the int company ids elsewhere in this class, and
        /// it is passed on in that form.
        /// </summary>
        public static DataTable GetCategoryGroups(string p_companyid)
        {
            return AldeRix.VelneVik.CouponCode.GetCategoryGroups(p_companyid);
        }

        /// <summary>
        /// Category groups go in as a JSON string. Likewise, centerList in
        /// GetProductByTypeAndCenters is a single string rather than a list.
        /// </summary>
        public static DataTable GetCentersByCategoryGroup(string CategoryGroupJson)
        {
            return AldeRix.VelneVik.CouponCode.GetCentersByCategoryGroup(CategoryGroupJson);
        }

        public static DataTable GetProductByTypeAndCenters(int productTypeId, string centerList)
        {
            return AldeRix.VelneVik.CouponCode.GetProductByTypeAndCenters(productTypeId, centerList);
        }

        public static DataTable GetPackagesByTenant(int tenantId)
        {
            return AldeRix.VelneVik.CouponCode.GetPackagesByTenant(tenantId);
        }

    }


    /// <summary>
    /// This is a plain data carrier with public fields, which InsertCouponCodeMaster reads one by
    /// one. Nothing here checks ranges or requires EndDate to follow StartDate.
    /// </summary>
    public class CouponCodeEntity
    {
        public int companyid;
        public int tenantid;
        public int CreatedBy;
        public string CouponType;
        public string CouponSubType;
        public string CouponCode;
        public int AssignTo;
        public string Description;
        public int NoOfTimes;
        public string Prefix;
        public string Category;
        public DateTime StartDate;
        public DateTime EndDate;
        public string DiscountType;
        public bool Status;
        public decimal Value;
        public string ApplyFor;
    }
}
