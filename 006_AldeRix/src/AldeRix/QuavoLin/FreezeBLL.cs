/*
 * Decides whether chargeable freeze applies to a tenant and, when it does, hands back the tenant's
 * freeze cycle settings through four ref strings. FunSetMembershipTemplates first needs an active
 * freeze template option set to yes, then defers to IsChargebleFreezeEnabled. That method checks
 * the tenant's ChargebleFreeze gym parameter and only then loads the cycle row through
 * getchargablefreezesetting. Missing or unrecognised cycle settings surface as an exception, which
 * both public methods rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;

using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

using System.Data.Common;
using System.Data.OleDb;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using System.Web.UI;

namespace AldeRix.QuavoLin
{
    public class FreezeBLL
    {

        public static bool FunSetMembershipTemplates(int tenantid, ref string Chargablefreezeperiod, ref string ismonthorday, ref string fixedstartday, ref string variblesDay)
        {
            // Stays false when no template row passes the filter, and then
            // IsChargebleFreezeEnabled is not called at all, so the four ref arguments keep
            // whatever values the caller passed in rather than being set to null.
            bool blnAppend = false;


            try
            {
                using (DataTable dt = Company.FunGetMembershipTemplateAccess(tenantid, "freeze"))
                {
                    using (DataView dv = new DataView(dt))
                    {
                        // Both conditions must hold, so a row with status 1 but OptionValue 'no'
                        // is excluded; ToTable below copies only the matching rows.
                        dv.RowFilter = "status = 1 and OptionValue = 'yes'";
                        var dTable = dv.ToTable();
                        if (dTable.Rows.Count > 0)
                        {

                            if (IsChargebleFreezeEnabled(tenantid, ref Chargablefreezeperiod, ref ismonthorday, ref fixedstartday, ref variblesDay) == true)
                                blnAppend = true;


                        }

                    }
                }
                
            }

            catch (Exception ex)
            {
                throw ex;
            }
            return blnAppend;
            
        }

        public static bool IsChargebleFreezeEnabled(int tenantid,ref string Chargablefreezeperiod, ref string ismonthorday, ref string fixedstartday, ref string variblesDay)
        {
          
            // Starts empty and is read only when status becomes true; otherwise the else branch
            // sets the outputs to null without touching it.
            Dictionary<string, string> chargablefreezeTable = new Dictionary<string, string>();
            bool  status = false;
            try
            {

                // Only the first row's PRM_Value decides; the value is trimmed and lowercased
                // first, so " Yes " counts as enabled.
                System.Data.DataTable dt = global::NORROFEN.Helper.get_gymParameter("ChargebleFreeze", false, Convert.ToString(tenantid));
                if (dt.Rows.Count > 0)
                {
                        if (Convert.ToString(dt.Rows[0]["PRM_Value"]).Trim().ToLower() == "yes")
                        {

                             // Throws when the cycle settings are missing or unrecognised, so the
                             // exception leaves before any ref argument is assigned.
                             chargablefreezeTable = getchargablefreezesetting(tenantid);

                            status = true;
                        }
                }
                
            }
            
            catch (Exception ex)
            {
                throw ex;
            }

             if (status == true)
             {
                 // These indexers cannot miss a key, because getchargablefreezesetting seeds all
                 // four keys before reading the database.
                 Chargablefreezeperiod = chargablefreezeTable["Chargablefreezeperiod"];
                 ismonthorday = chargablefreezeTable["ismonthorday"];
                 fixedstartday = chargablefreezeTable["fixedstartday"];
                 variblesDay = chargablefreezeTable["variblesDay"];
             }
             else
             {
                 // A disabled tenant gets null here, which differs from the empty string that a
                 // monthly cycle leaves in variblesDay.
                 Chargablefreezeperiod =null;
                 ismonthorday = null;
                 fixedstartday = null;
                 variblesDay = null;
             }

            
            return status;
            
        }

        private static Dictionary<string, string> getchargablefreezesetting(int tenantid)
        {
            // All four keys are seeded with empty strings, so a monthly cycle, which never sets
            // variblesDay, still returns that key with the value "".
            Dictionary<string, string> chargablefreezeTable = new Dictionary<string, string>();
            chargablefreezeTable.Add("Chargablefreezeperiod","");
            chargablefreezeTable.Add("ismonthorday","");
            chargablefreezeTable.Add("fixedstartday","");
            chargablefreezeTable.Add("variblesDay","");


            // The stored procedure takes the tenant id as its only argument; only the first result
            // table and its first row are used.
            DataTable tblSetting =  SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Proc_getSettingforfreeze", new object[] { Convert.ToInt32(tenantid) }).Tables[0];

            if (tblSetting.Rows.Count > 0)
            {
                // The match ignores case but does not trim, so a value with surrounding spaces
                // falls through to the exception.
                if (Convert.ToString(tblSetting.Rows[0]["freezecycletext"]).ToLower() == "m")
                {
                    // A monthly cycle fixes the period at "1" and does not read freezecyclevalue;
                    // for example "M" with freezefixedcycleDate 5 gives period "1", mode "m",
                    // fixedstartday "5" and variblesDay "".
                    chargablefreezeTable["Chargablefreezeperiod"] = "1";
                    chargablefreezeTable["ismonthorday"] = "m";
                    chargablefreezeTable["fixedstartday"] = Convert.ToString(tblSetting.Rows[0]["freezefixedcycleDate"]);

                    return chargablefreezeTable;
                }
                else if (Convert.ToString(tblSetting.Rows[0]["freezecycletext"]).ToLower() == "d")
                {

                    // For a day cycle, freezecyclevalue becomes the period; for example "d" with
                    // value 15 gives period "15", mode "d", plus the fixed start date and the
                    // variable days.
                    chargablefreezeTable["Chargablefreezeperiod"] = Convert.ToString(tblSetting.Rows[0]["freezecyclevalue"]);
                    chargablefreezeTable["ismonthorday"] = "d";
                    chargablefreezeTable["fixedstartday"] = Convert.ToString(tblSetting.Rows[0]["freezefixedcycleDate"]);
                    chargablefreezeTable["variblesDay"] = Convert.ToString(tblSetting.Rows[0]["freezevariableDays"]);

                    return chargablefreezeTable;
                }

                else
                    throw new Exception("Please complete setting first from global setting.");

            }

            else
                throw new Exception("Please complete setting first from global setting.");

           
        
        }
        
    }

}
