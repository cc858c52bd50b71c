using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Coupon codes: the master row (its new id is returned), code lists, products/packages, brands and centers
    /// (as JSON), statuses and the lookups of the coupon screens. Plain values go to the procedures by position.
    /// </summary>
    public partial class CouponCode : DataProvider
    {
        /// <summary>
        /// Each plain-value call below passes its arguments in the order the procedure declares its
        /// parameters, so reordering a parameter in a procedure silently shifts every value after
        /// it.
        /// </summary>
        private const string S_PROC_COUPON_GETMEMBERS = "Coupon_GetMembers";
        private const string S_PROC_COUPONCODEMASTER_INSERT = "CouponCodeMaster_Insert";
        private const string S_PROC_COUPONCODELIST_INSERT = "CouponCodeList_Insert";
        private const string S_PROC_COUPONPRODUCTPACKAGE_INSERT = "CouponProductPackage_Insert";
        private const string S_PROC_COUPONCATEGORY_GETLIST = "CouponCategory_GetList";
        private const string S_PROC_COUPONPRODUCTPACKAGE_GETLIST = "CouponProductPackage_GetList";
        private const string S_PROC_COUPONSTATUS_UPDATE = "CouponStatus_Update";
        private const string S_PROC_COUPONCATEGORY_ISPRESENT = "CouponCategory_IsPresent";
        private const string S_PROC_COUPONVALUE_GETALL = "CouponValue_GetAll";
        private const string S_PROC_COUPONSTATUS_EDIT = "CouponStatus_Edit";
        private const string S_PROC_COUPONBRAND_INSERT = "CouponBrand_Insert";
        private const string S_PROC_COUPONBRANDCENTER_INSERT = "CouponBrandCenter_Insert";
        private const string S_PROC_COUPONPREFIX_ISPRESENT = "CouponPrefix_IsPresent";
        private const string S_PROC_COUPON_CATEGORYGROUPS_GET = "Coupon_CategoryGroups_Get";
        private const string S_PROC_COUPON_CENTERSBYCATEGORYGROUP_GET = "Coupon_CentersByCategoryGroup_Get";
        private const string S_PROC_COUPON_PRODUCTBYTYPEANDCENTERS_GET = "Coupon_ProductByTypeAndCenters_Get";
        private const string S_PROC_COUPON_PACKAGESBYTENANT_GET = "Coupon_PackagesByTenant_Get";

        /// <summary>
        /// Tables[0] throws IndexOutOfRangeException when the procedure returns no result set; an
        /// empty result still gives a table with zero rows.
        /// </summary>
        public static DataTable GetMembers(string searchText, int companyID)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPON_GETMEMBERS, searchText, companyID).Tables[0];
        }

        /// <summary>
        /// Convert.ToInt32 maps a null scalar to 0, throws on DBNull, and throws OverflowException
        /// past int.MaxValue, so a 0 here means the procedure returned no row.
        /// </summary>
        public static int InsertCouponCodeMaster(MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(GetConnectionString(), S_PROC_COUPONCODEMASTER_INSERT, param));
        }

        /// <summary>
        /// The whole list goes over as one JSON string in a single parameter; its shape is set by
        /// the procedure and is not checked here.
        /// </summary>
        public static void InsertCouponCodeList(string CouponCodeJson)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_COUPONCODELIST_INSERT, CouponCodeJson);
        }

        public static void InsertProductPackage(string ProductPackageJson)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_COUPONPRODUCTPACKAGE_INSERT, ProductPackageJson);
        }

        /// <summary>
        /// The CommandType overload sends no parameters, so the procedure must take none.
        /// </summary>
        public static DataTable GetCouponCategoryList()
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_COUPONCATEGORY_GETLIST).Tables[0];
        }

        /// <summary>
        /// Returns every result set of the procedure, not only the first as the other getters do.
        /// </summary>
        public static DataSet GetCouponProductPackageList(int couponid)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPONPRODUCTPACKAGE_GETLIST, couponid);
        }

        /// <summary>
        /// Status goes as an int here and as a bool in EditCouponStatus; the two run different
        /// procedures and are not interchangeable.
        /// </summary>
        public static void UpdateCouponStatus(int couponID, int status)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_COUPONSTATUS_UPDATE, couponID, status);
        }

        public static DataTable CheckCouponCategoryIsPresent(string couponCategory)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPONCATEGORY_ISPRESENT, couponCategory).Tables[0];
        }

        public static DataTable GetAllCouponValue(int couponID)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPONVALUE_GETALL, couponID).Tables[0];
        }

        public static void EditCouponStatus(int couponID, bool status)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_COUPONSTATUS_EDIT, couponID, status);
        }

        public static void InsertCouponBrand(string brandJson)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_COUPONBRAND_INSERT, brandJson);
        }

        public static void InsertCouponBrandCenter(string BrandCentersJson)
        {
            SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_COUPONBRANDCENTER_INSERT, BrandCentersJson);
        }

        public static DataTable CheckCouponPrefixIsPresent(string couponPrefix)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPONPREFIX_ISPRESENT, couponPrefix).Tables[0];
        }

        public static DataTable GetCategoryGroups(string p_companyid)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPON_CATEGORYGROUPS_GET, p_companyid).Tables[0];
        }

        public static DataTable GetCentersByCategoryGroup(string CategoryGroupJson)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPON_CENTERSBYCATEGORYGROUP_GET, CategoryGroupJson).Tables[0];
        }

        /// <summary>
        /// centerList is passed as one string whose format is set by the procedure.
        /// </summary>
        public static DataTable GetProductByTypeAndCenters(int productTypeId, string centerList)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPON_PRODUCTBYTYPEANDCENTERS_GET, productTypeId, centerList).Tables[0];
        }

        public static DataTable GetPackagesByTenant(int tenantId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COUPON_PACKAGESBYTENANT_GET, tenantId).Tables[0];
        }
    }
}
