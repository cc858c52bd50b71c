/*
 * Reads a user id, user status and tenant id from a dictionary into TableParameters and fetches
 * the user's club access through FFDataLayer.CentralizedClub. Any error is logged and an empty
 * DataTable is returned.
 */
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;

namespace AldeRix.QuavoLin
{
    public class CentralizedClub
    {
        TableParameters objparam;

        public DataTable UserClubAccess(IDictionary<string, Object> odata)
        {
            DataTable dtt = new DataTable();
            objparam = new TableParameters();
            try
            {
                objparam.TimeStamp_userId = Convert.ToInt32(odata["userid"]);
                objparam.User_Status = Convert.ToString(odata["userstatus"]);
                objparam.tenantId = Convert.ToInt32(odata["tenantId"]);
                // UserClubAccess() builds the parameters from the three fields just set. If a key
                // is missing or a number can't be converted, the code goes to the catch.
                dtt = FFDataLayer.CentralizedClub.Company_GetALLTenantUsersWise(objparam.UserClubAccess());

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
    }
}
