/*
 * Fetches tenant lists and membership templates. The instance method reads a dictionary into
 * TableParameters, calls FFDataLayer.Company, logs any error and returns an empty table. The
 * static methods build MySqlParameter arrays by hand and pass errors back to the caller rather
 * than logging them.
 */
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace AldeRix.QuavoLin
{
    public class Company
    {
        TableParameters objparam;

        public DataTable UserClubAccess(IDictionary<string, Object> odata)
        {
            DataTable dtt = new DataTable();
            objparam = new TableParameters();
            try
            {
                // The explicit null check keeps a null company id as null. Convert.ToString on its
                // own would have turned it into "".
                objparam.User_ValidateLogin_strcompanyid = (odata["companyid"])!=null?Convert.ToString(odata["companyid"]):null;
                objparam.TimeStamp_userId = Convert.ToInt32(odata["userid"]);
                objparam.Tenant_Status = Convert.ToString(odata["tenantstatus"]);
                objparam.Company_Status = Convert.ToString(odata["companystatus"]);
                dtt = FFDataLayer.Company.Company_GetALLTenantUsersWise(objparam.User_tenantList());
                return dtt;
            }
            catch (Exception ex1)
            {
                FFErrorLog.LogError(ex1);
                return dtt;
            }
            finally
            { }
        }

        /// <summary>
        /// Blank or whitespace-only names are sent as null. A null status is sent as a null value.
        /// </summary>
        public static DataTable FunGetMembershipTemplates(string TemplateName,Int32 companyID,Nullable<Int32> status, string OptionName)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] param = new MySqlParameter[4];

            try
            {
                param[0] = new MySqlParameter("@CompanyID", SqlDbType.Int);
                param[1] = new MySqlParameter("@TemplateName", MySqlDbType.VarChar);
                param[2] = new MySqlParameter("@TemplateStatus", SqlDbType.Bit);
                param[3] = new MySqlParameter("@OptionName", MySqlDbType.VarChar);

                param[0].Value = companyID;              
                // For example, "  " becomes null, while "Gold" is sent as is.
                param[1].Value = (string.IsNullOrWhiteSpace(TemplateName) ? null : TemplateName);
                param[2].Value = (status);
                param[3].Value = (string.IsNullOrWhiteSpace(OptionName) ? null : OptionName);

                dt = FFDataLayer.Company.GetMembershipTemplateType(param);

            }
            catch (Exception ex)
            {
                // The exception goes back to the caller unlogged, so callers must handle failures
                // themselves.
                throw ex;
            }
            return dt;
        }

        public static DataTable FunGetMembershipTemplateAccess(int TenantID, string OptionName)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] param = new MySqlParameter[2];

            try
            {
                param[0] = new MySqlParameter("@CompanyID", SqlDbType.Int);
                param[1] = new MySqlParameter("@TemplateName", MySqlDbType.VarChar);

                param[0].Value = TenantID;
                param[1].Value = OptionName;

                dt = FFDataLayer.Company.GetMembershipTemplateAccess(param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        public static DataTable FunGetMembershipTemplateAccess_CompanyLevel(int TenantID, string OptionName)
        {
            DataTable dt = new DataTable();
            MySqlParameter[] param = new MySqlParameter[2];

            try
            {
                param[0] = new MySqlParameter("@CompanyID", SqlDbType.Int);
                param[1] = new MySqlParameter("@OptionName", MySqlDbType.VarChar);

                param[0].Value = TenantID;
                param[1].Value = OptionName;

                dt = FFDataLayer.Company.GetMembershipTemplateAccess_CompanyLevel(param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

    }
}
