/*
 * Looks up centers for a user. Each method reads dictionary keys into a new TableParameters, calls
 * one of its builder methods (CenterSelection, CenterSelectionMCR or MCRCenterGetAll) and passes
 * the result to the matching FFDataLayer.CenterSelection query. The methods differ in what they
 * read. The account-manager search uses "companyid" plus paging. The MCR search uses "tenantid"
 * without paging. UsersCenter_GetAll reads both "tenantid" and paging. Any exception is logged and
 * an empty DataSet is returned.
 */
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace AldeRix.QuavoLin
{
    public class CenterSelection
    {
        /// <summary>
        /// Replaced at the start of every call, and then read only by the builder method that call
        /// uses.
        /// </summary>
        TableParameters objparam;
        /// <summary>
        /// Key names are read exactly as written, mixed case included ("companyid", "userId",
        /// "AccountManager"). A missing key throws inside the try.
        /// </summary>
        public DataSet CenterSearch_GetAccountManager(IDictionary<string, Object> odata)
        {
            DataSet datascript = new DataSet();
            objparam = new TableParameters();
            try
            {
                // Convert.ToInt32 turns a null value into 0, so a company id that is present but
                // null is sent as 0.
                objparam.Timestamp_companyid = Convert.ToInt32(odata["companyid"]);
                objparam.TimeStamp_userId = Convert.ToInt32(odata["userId"]);
                // Unlike the header search, text values are not changed to null: a null value
                // arrives as "".
                objparam.Company_Status = Convert.ToString(odata["Company_Status"]);
                objparam.Tenant_Status = Convert.ToString(odata["Tenant_Status"]);
                objparam.pagesorting = Convert.ToString(odata["pagesorting"]);
                objparam.pagemode = Convert.ToString(odata["pagemode"]);
                // PageIndex and PageSize are passed through as given. No range is checked here, so
                // 0 or negative values reach the data layer.
                objparam.PageIndex = Convert.ToInt32(odata["PageIndex"]);
                objparam.PageSize = Convert.ToInt32(odata["PageSize"]);
                objparam.Purpose = Convert.ToString(odata["Purpose"]);
                objparam.CentAccountManager = Convert.ToString(odata["AccountManager"]);
                objparam.CentCountry = Convert.ToString(odata["Country"]);
                objparam.CentCity = Convert.ToString(odata["City"]);
                objparam.Location = Convert.ToString(odata["Location"]);
                // The builder reads the fields set above, so it has to run after them.
                datascript = FFDataLayer.CenterSelection.Company_GetALLTenantUsersWise(objparam.CenterSelection());

                return datascript;
            }
            catch (Exception ex1)
            {
                // Logs the exception and returns the empty DataSet created at the start of the
                // method.
                FFErrorLog.LogError(ex1);
                return datascript;
            }
            finally
            { }
        }

        /// <summary>
        /// Sets tenantId in place of the company id and leaves the paging and sort fields unset,
        /// because CenterSelectionMCR is the builder used here.
        /// </summary>
        public DataSet CenterSearch_MCR(IDictionary<string, Object> odata)
        {
            DataSet datascript = new DataSet();
            objparam = new TableParameters();
            try
            {
                // Note the lower-case "tenantid" key, while "userId" has a capital I.
                objparam.tenantId = Convert.ToInt32(odata["tenantid"]);
                objparam.TimeStamp_userId = Convert.ToInt32(odata["userId"]);
                objparam.Company_Status = Convert.ToString(odata["Company_Status"]);
                objparam.Tenant_Status = Convert.ToString(odata["Tenant_Status"]);
                objparam.Purpose = Convert.ToString(odata["Purpose"]);
                objparam.CentAccountManager = Convert.ToString(odata["AccountManager"]);
                objparam.CentCountry = Convert.ToString(odata["Country"]);
                objparam.CentCity = Convert.ToString(odata["City"]);
                objparam.Location = Convert.ToString(odata["Location"]);
                datascript = FFDataLayer.CenterSelection.Company_GetALLTenantMCR(objparam.CenterSelectionMCR());

                return datascript;
            }
            catch (Exception ex1)
            {
                FFErrorLog.LogError(ex1);
                return datascript;
            }
            finally
            { }
        }

        /// <summary>
        /// Reads every filter the other two methods read except "companyid", including both paging
        /// and tenantid.
        /// </summary>
        public DataSet UsersCenter_GetAll(IDictionary<string, Object> odata)
        {

            DataSet datascript = new DataSet();
            objparam = new TableParameters();
            try
            {
                objparam.TimeStamp_userId = Convert.ToInt32(odata["userId"]);
                objparam.Company_Status = Convert.ToString(odata["Company_Status"]);
                objparam.Tenant_Status = Convert.ToString(odata["Tenant_Status"]);
                objparam.pagesorting = Convert.ToString(odata["pagesorting"]);
                objparam.pagemode = Convert.ToString(odata["pagemode"]);
                objparam.PageIndex = Convert.ToInt32(odata["PageIndex"]);
                objparam.PageSize = Convert.ToInt32(odata["PageSize"]);
                objparam.Purpose = Convert.ToString(odata["Purpose"]);
                objparam.tenantId = Convert.ToInt32(odata["tenantid"]);
                objparam.CentAccountManager = Convert.ToString(odata["AccountManager"]);
                objparam.CentCountry = Convert.ToString(odata["Country"]);
                objparam.CentCity = Convert.ToString(odata["City"]);
                objparam.Location = Convert.ToString(odata["Location"]);
                // MCRCenterGetAll builds the parameters from the fields assigned above.
                datascript = FFDataLayer.CenterSelection.UsersCenter_GetAll(objparam.MCRCenterGetAll());

                return datascript;
            }
            catch (Exception ex1)
            {
                FFErrorLog.LogError(ex1);
                return datascript;
            }
            finally
            { }
        }
    }
}
