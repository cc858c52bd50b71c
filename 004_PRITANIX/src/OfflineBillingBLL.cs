/*
 * Records a sync error by mapping a dictionary of error details onto the parameters of
 * OfflineBillingDAL.Log_SyncError. It returns that call's integer result, or 0 when anything
 * fails.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using NORROFEN;
using System.Xml.Serialization;

namespace PRITANIX
{
    public class OfflineBillingBLL
    {
        /// <summary>
        /// Keys are looked up exactly as written in lowercase, so whether other casings match
        /// depends on the dictionary's comparer. Missing keys become empty strings, except
        /// errordate, which falls back to the server's DateTime.Now.
        /// </summary>
        public static int Log_SyncError(IDictionary<string, object> odata)
        {
            int _result = 0;
            try
            {
                // Values go in as the stored objects, so their types are whatever the caller put
                // in the dictionary.
                MySqlParameter[] param =
                                        {
                                        new MySqlParameter("@ErrorExeption",odata.ContainsKey("errorexeption")?odata["errorexeption"]:""),
                                        new MySqlParameter("@ErrorURL",odata.ContainsKey("errorurl")?odata["errorurl"]:""),
                                        new MySqlParameter("@ErrorDate",odata.ContainsKey("errordate")?odata["errordate"]:DateTime.Now),
                                        new MySqlParameter("@TenantId",odata.ContainsKey("tenantid")?odata["tenantid"]:""),
                                        new MySqlParameter("@Utility",odata.ContainsKey("utility")?odata["utility"]:""),
                                        new MySqlParameter("@TenantIdName",odata.ContainsKey("tenantidname")?odata["tenantidname"]:""),
                                        new MySqlParameter("@CreatedBy",odata.ContainsKey("createdby")?odata["createdby"]:""),
                                        new MySqlParameter("@CreatedByName",odata.ContainsKey("createdbyname")?odata["createdbyname"]:""),
                                        new MySqlParameter("@CompanyId",odata.ContainsKey("companyid")?odata["companyid"]:""),
                                        new MySqlParameter("@CompanyName",odata.ContainsKey("companyname")?odata["companyname"]:""),
                                        new MySqlParameter("@CenterDate",odata.ContainsKey("centerdate")?odata["centerdate"]:""),
                                        new MySqlParameter("@DataDetails",odata.ContainsKey("datadetails")?odata["datadetails"]:"")
                                        };
                _result = OfflineBillingDAL.Log_SyncError(param);
            }
            catch (Exception ex)
            {
                
            }
            // Any exception while building or logging is swallowed and leaves the result at 0. A
            // failed log therefore never interrupts the caller, and it looks the same as a DAL
            // result of 0.
            return _result;
        }
       
    }
}
