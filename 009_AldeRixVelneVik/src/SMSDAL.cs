/*
 * Wraps stored-procedure calls for SMS templates and live SMS records: two readers pass the
 * caller's parameters straight through and return the first result table, and one builds a fixed
 * parameter set from a send result and returns an int read from the first cell. Each call opens
 * its connection through the inherited GetConnection.
 */
using System;
using System.Collections.Generic;
using Microsoft.ApplicationBlocks.Data;
using System.Data.SqlClient;
using System.Data;


namespace AldeRix.VelneVik
{
    public class SMSDAL : DataProvider
    {
        #region Constant

        private const string S_PROC_SMSTEMPLATE_GETALL = "proc_SmSTemplate_getall";
        private const string S_PROC_TEMPLATEFORLIVESMS_GETALL = "proc_TemplateForLiveSMS_GetAll";

        #endregion

        #region Public Functions
        /// <summary>
        /// To get all the SmSTemplate
        /// </summary>
        public static DataTable SmSTemplate_getall(SqlParameter[] param)
        {
            // Tables[0] throws if the procedure returns no result set; the same holds for the
            // method below.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SMSTEMPLATE_GETALL, param).Tables[0];
        }
        public static DataTable TemplateForLiveSms_getall(SqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_TEMPLATEFORLIVESMS_GETALL, param).Tables[0];
        }

        /// <summary>
        /// dicStatus must contain the keys responseStatusId, errorMessage and responseJobid, or the
        /// indexer throws KeyNotFoundException before the procedure runs.
        /// </summary>
        public static int InsertLiveSms_ForUsers(int Userid, int templateId, int tenantId, DateTime postedDate, string responseDate, Dictionary<string, string> dicStatus, string sentby,string pagename ,string createdDate,int ProviderFlag, string TemplateText,int LanguageID)
        {
            DataTable dt = new DataTable();            
            // The array size must match the highest index plus one, so adding a parameter means
            // raising 19.
            SqlParameter[] prms = new SqlParameter[19];
            prms[0] = new SqlParameter("@list", Userid);
            prms[1] = new SqlParameter("@smstype", "live");
            prms[2] = new SqlParameter("@pagename", pagename);             
            prms[3] = new SqlParameter("@TemplateId", templateId);            
            prms[4] = new SqlParameter("@CreatedDate", createdDate);            
            prms[5] = new SqlParameter("@Variables", "");
            prms[6] = new SqlParameter("@tenantid", tenantId);
            prms[7] = new SqlParameter("@CreatedById", sentby);
            prms[8] = new SqlParameter("@CreatedByName", "");
            prms[9] = new SqlParameter("@ProviderFlag",ProviderFlag);
            prms[10] = new SqlParameter("@SmsPerSubjobid", 1);
            prms[11] = new SqlParameter("@Statusid", dicStatus["responseStatusId"]);
            prms[12] = new SqlParameter("@statuserror", dicStatus["errorMessage"]);
            prms[13] = new SqlParameter("@posteddate", postedDate);
            prms[14] = new SqlParameter("@responseDate", responseDate);
            prms[15] = new SqlParameter("@responsejobid", dicStatus["responseJobid"]);
            // The check is an exact string comparison: "11" gives true, while "011" or "12" gives
            // false.
            prms[16] = new SqlParameter("@responseStatus", dicStatus["responseStatusId"] == "11" ? true : false);
            prms[17] = new SqlParameter("@TemplateText", TemplateText);
            prms[18] = new SqlParameter("@LanguageId", LanguageID);

            dt = SqlHelper.ExecuteDataset(GetConnection(), "proc_user_Queuemobileno_forsendingsms_subjobid_live", prms).Tables[0];
            // Throws if the first table has no rows; a DBNull in the first cell makes
            // Convert.ToInt32 throw InvalidCastException.
            return Convert.ToInt32(dt.Rows[0][0]);
        }
        #endregion
    }
}
