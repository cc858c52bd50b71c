/*
 * Runs paged, sorted quick searches over header data. Three of the methods read the same eight
 * keys from the caller's dictionary into a new TableParameters, call CenterHeader_QuickSearch() to
 * turn those values into database parameters, and hand them to one of three CenterHeaderDAL
 * queries. The fourth method takes parameters the caller has already built. Every method catches
 * any exception, logs it through FFErrorLog and returns a DataSet instead of throwing. On failure
 * that DataSet is the empty one created at the start.
 */
using AldeRix.QuavoLin.Helper;
using AldeRix.VelneVik;
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public class CenterHeaderBLL
    {
        /// <summary>
        /// Replaced at the start of each quick-search call. It holds the parsed request only
        /// between the dictionary reads and the CenterHeader_QuickSearch() call.
        /// </summary>
        TableParameters objparam;


        /// <summary>
        /// If a key is missing, the IDictionary indexer throws. That lands in the catch, so the
        /// caller gets an empty DataSet rather than an exception.
        /// </summary>
        public DataSet QuickSearch_Filter(IDictionary<string, Object> odata)
        {
            DataSet datascript = new DataSet();
            objparam = new TableParameters();
            try
            {
                // Convert.ToString turns a null value into "", so both null and "" end up as null
                // here. For example, a TenantId of "" becomes null and "12" stays "12".
                objparam.CenterHeader_TenantId = string.IsNullOrEmpty(Convert.ToString(odata["TenantId"])) ? null : Convert.ToString(odata["TenantId"]);
                objparam.CenterHeader_UserId = string.IsNullOrEmpty(Convert.ToString(odata["UserId"])) ? null : Convert.ToString(odata["UserId"]);
                // ColumnName skips the empty-to-null step, so a null value reaches the parameters
                // as "" rather than null.
                objparam.CenterHeader_ColumnName = Convert.ToString(odata["ColumnName"]);
                objparam.CenterHeader_ColumnValue = string.IsNullOrEmpty(Convert.ToString(odata["ColumnValue"])) ? null : Convert.ToString(odata["ColumnValue"]);
                objparam.CenterHeader_SortColumn= string.IsNullOrEmpty(Convert.ToString(odata["SortColumn"])) ? null : Convert.ToString(odata["SortColumn"]);
                objparam.CenterHeader_SortOrder= string.IsNullOrEmpty(Convert.ToString(odata["SortOrder"])) ? null : Convert.ToString(odata["SortOrder"]);
                // Convert.ToInt32 gives 0 for null and 20 for "20". Text that is not a number,
                // such as "abc", throws a FormatException, which is caught below.
                objparam.CenterHeader_StartRowIndex = Convert.ToInt32(odata["StartRowIndex"]);
                objparam.CenterHeader_MaximumRows = Convert.ToInt32(odata["MaximumRows"]);
                // CenterHeader_QuickSearch() reads the fields set above, so every assignment has
                // to come before this call.
                datascript = CenterHeaderDAL.QuickSearch_Filter(objparam.CenterHeader_QuickSearch());
                
                return datascript;
            }
            catch (Exception ex1)
            {
                // If the DAL call throws, the assignment above never finishes, so datascript is
                // still the empty DataSet from the start.
                FFErrorLog.LogError(ex1);
                return datascript;
            }
            finally
            { }
        }


        /// <summary>
        /// Maps the dictionary exactly as QuickSearch_Filter does; only the CenterHeaderDAL query
        /// it calls is different.
        /// </summary>
        public DataSet QuickSearch_Filter_Inner(IDictionary<string, Object> odata)
        {
            DataSet datascript = new DataSet();
            objparam = new TableParameters();
            try
            {
                objparam.CenterHeader_TenantId = string.IsNullOrEmpty(Convert.ToString(odata["TenantId"])) ? null : Convert.ToString(odata["TenantId"]);
                objparam.CenterHeader_UserId = string.IsNullOrEmpty(Convert.ToString(odata["UserId"])) ? null : Convert.ToString(odata["UserId"]);
                objparam.CenterHeader_ColumnName = Convert.ToString(odata["ColumnName"]);
                objparam.CenterHeader_ColumnValue =string.IsNullOrEmpty(Convert.ToString(odata["ColumnValue"])) ? null : Convert.ToString(odata["ColumnValue"]);
                objparam.CenterHeader_SortColumn = string.IsNullOrEmpty(Convert.ToString(odata["SortColumn"])) ? null : Convert.ToString(odata["SortColumn"]);
                objparam.CenterHeader_SortOrder = string.IsNullOrEmpty(Convert.ToString(odata["SortOrder"])) ? null : Convert.ToString(odata["SortOrder"]);
                objparam.CenterHeader_StartRowIndex = Convert.ToInt32(odata["StartRowIndex"]);
                objparam.CenterHeader_MaximumRows = Convert.ToInt32(odata["MaximumRows"]);
                datascript = CenterHeaderDAL.QuickSearch_Filter_Inner(objparam.CenterHeader_QuickSearch());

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
        /// Same mapping again, sent to the Revised query.
        /// </summary>
        public DataSet QuickSearch_Filter_revised(IDictionary<string, Object> odata)
        {
            DataSet datascript = new DataSet();
            objparam = new TableParameters();
            try
            {
                objparam.CenterHeader_TenantId = string.IsNullOrEmpty(Convert.ToString(odata["TenantId"])) ? null : Convert.ToString(odata["TenantId"]);
                objparam.CenterHeader_UserId = string.IsNullOrEmpty(Convert.ToString(odata["UserId"])) ? null : Convert.ToString(odata["UserId"]);
                objparam.CenterHeader_ColumnName = Convert.ToString(odata["ColumnName"]);
                objparam.CenterHeader_ColumnValue = string.IsNullOrEmpty(Convert.ToString(odata["ColumnValue"])) ? null : Convert.ToString(odata["ColumnValue"]);
                objparam.CenterHeader_SortColumn = string.IsNullOrEmpty(Convert.ToString(odata["SortColumn"])) ? null : Convert.ToString(odata["SortColumn"]);
                objparam.CenterHeader_SortOrder = string.IsNullOrEmpty(Convert.ToString(odata["SortOrder"])) ? null : Convert.ToString(odata["SortOrder"]);
                objparam.CenterHeader_StartRowIndex = Convert.ToInt32(odata["StartRowIndex"]);
                objparam.CenterHeader_MaximumRows = Convert.ToInt32(odata["MaximumRows"]);
                datascript = CenterHeaderDAL.QuickSearch_Filter_Revised(objparam.CenterHeader_QuickSearch());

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
        /// Does not touch objparam. The caller's parameter array goes to the DAL unchanged, and
        /// errors are logged and an empty DataSet returned as in the other methods.
        /// </summary>
        public DataSet QuickSearch_Filter_revised_MemberData(MySqlParameter[] param)
        {
            DataSet datascript = new DataSet();
            try
            {
                datascript = CenterHeaderDAL.QuickSearch_Filter_Revised_MemberData(param);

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
