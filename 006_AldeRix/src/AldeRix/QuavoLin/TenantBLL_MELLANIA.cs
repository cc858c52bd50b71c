/*
 * Builds the parameter list for the tenant search and passes it to the tenant data layer, which
 * returns the matching tenants as a table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;


namespace AldeRix.QuavoLin
{
    public class TenantBLL_MELLANIA
    {
        
        /// <summary>
        /// Tenant ID is sent as given, while an empty name or status, and a company ID that is null
        /// or 0, are sent as null. For example, (5, "", 0, "A") sends 5, null, null, "A".
        /// Exceptions are rethrown to the caller.
        /// </summary>
        public static DataTable Gym_Tenant_GetAll(int TenantID, string TenantName, int? CompanyID, string TenantStatus)
        {

            DataTable dt = new DataTable();

            try
            {

                MySqlParameter[] arParms = new MySqlParameter[4] { 
                                new MySqlParameter("@tent_tenantID", TenantID),
                                new MySqlParameter("@tent_Name", (!string.IsNullOrEmpty(TenantName)?TenantName:null)),
                                new MySqlParameter("@tent_CompanyId",(CompanyID.HasValue  && CompanyID!=0 ?CompanyID:null)),
                                new MySqlParameter("@tent_status", (!string.IsNullOrEmpty(TenantStatus)?TenantStatus:null))
                            };
                dt = TenantDAL_FFD.Gym_Tenant_GetAll(arParms);
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return dt;
        }
    }
}
