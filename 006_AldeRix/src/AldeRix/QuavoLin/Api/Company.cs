/*
 * Wraps two company-level data operations: reading one company's record and storing an app
 * feedback entry. Each method packs its arguments into a fixed-size array of named MySQL
 * parameters and hands it to the matching VelneVik.Api.Company method, which does the database
 * work. The read path then trims the returned table to a fixed column list and renames those
 * columns to lowercase keys, so callers read the renamed keys rather than the database column
 * names. Neither method keeps state, and any exception is rethrown to the caller.
 */
using AldeRix.CylaRio.Api;
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin.Api
{
    public class Company
    {
        /// <summary>
        /// Get Company Details by companyId and Status
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static DataTable GetCompanyByCompanyId(int companyid, bool? status)
        {
            try
            {
                DataTable dtResult = new DataTable();
                MySqlParameter[] para = new MySqlParameter[2];
                para[0] = new MySqlParameter("@Companyid", companyid);
                // A null status is treated as true, so null and true both send true and only false
                // sends false; for example status = null gives @Status = true.
                para[1] = new MySqlParameter("@Status", (status == null || Convert.ToBoolean(status)));
                dtResult = VelneVik.Api.Company.GetCompanyByCompanyId(para);
                DataView dv = new DataView(dtResult);
                // ToTable(false, ...) copies only the listed columns, in this order, and keeps
                // duplicate rows; each listed name must exist in the returned table or ToTable
                // throws, so a column added here must also come back from the callee.
                DataTable dtFilter = dv.ToTable(false, "comp_CompanyId","comp_Name", "comp_ShortName","comp_Status",
                   "comp_Emailid", "comp_website", "comp_Phone1", "comp_Phone2", "comp_Fax", "comp_Address1",
                   "comp_Address2", "comp_CreatedBy","comp_Updatedby", "comp_CreatedDate", "Comp_UpdatedDate", "comp_imglogo","comp_subDomain"
                   , "comp_SecondCurrency", "comp_authkey", "comp_dbBackup", "comp_Timezone","comp_TimezoneValue","comp_WebsiteSecurityKey",
                   "comp_WebsiteEnqFooter", "Comp_EmailForward_Key", "TemplateType", "MobileApp_AboutUs");
                // The renames below act on the copied table only and give callers their lowercase
                // keys; each rename looks up the source name, so changing a key here changes what
                // every caller has to read.
                dtFilter.Columns["comp_CompanyId"].ColumnName = "companyid";
                dtFilter.Columns["comp_Name"].ColumnName = "name";
                dtFilter.Columns["comp_ShortName"].ColumnName = "shortname";
                dtFilter.Columns["comp_Status"].ColumnName = "status";
                dtFilter.Columns["comp_Emailid"].ColumnName = "emailid";
                dtFilter.Columns["comp_website"].ColumnName = "website";
                dtFilter.Columns["comp_Phone1"].ColumnName = "phone1";
                dtFilter.Columns["comp_Phone2"].ColumnName = "phone2";
                dtFilter.Columns["comp_Fax"].ColumnName = "fax";
                dtFilter.Columns["comp_Address1"].ColumnName = "address1";
                dtFilter.Columns["comp_Address2"].ColumnName = "address2";
                dtFilter.Columns["comp_CreatedBy"].ColumnName = "createdby";
                dtFilter.Columns["comp_Updatedby"].ColumnName = "updatedby";
                dtFilter.Columns["comp_CreatedDate"].ColumnName = "createddate";
                dtFilter.Columns["Comp_UpdatedDate"].ColumnName = "updateddate";
                dtFilter.Columns["comp_imglogo"].ColumnName = "imglogo";
                dtFilter.Columns["comp_subDomain"].ColumnName = "subdomain";
                dtFilter.Columns["comp_SecondCurrency"].ColumnName = "secondcurrency";
                dtFilter.Columns["comp_authkey"].ColumnName = "authkey";
                dtFilter.Columns["comp_dbBackup"].ColumnName = "dbbackup";
                dtFilter.Columns["comp_Timezone"].ColumnName = "timezone";
                dtFilter.Columns["comp_TimezoneValue"].ColumnName = "timezonevalue";
                dtFilter.Columns["comp_WebsiteSecurityKey"].ColumnName = "websitesecuritykey";
                dtFilter.Columns["comp_WebsiteEnqFooter"].ColumnName = "websiteenqfooter";
                dtFilter.Columns["Comp_EmailForward_Key"].ColumnName = "emailforwardKey";
                dtFilter.Columns["TemplateType"].ColumnName = "templatetype";
                dtFilter.Columns["MobileApp_AboutUs"].ColumnName = "mobileapp_aboutus";
                return dtFilter;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Sends the twelve feedback fields of fbm as named parameters and returns the int produced
        /// by VelneVik.Api.Company.StoreFeedbackDetails; fbm must be non-null, since every value is
        /// read from it.
        /// </summary>
        public static int StoreFeedbackDetails(FeedBackModel fbm)
        {
            try
            {
                 // The array is sized for exactly twelve entries, so adding a field means
                 // enlarging it, because an index past 11 throws.
                 MySqlParameter[] para = new MySqlParameter[12];
                para[0] = new MySqlParameter("@FeedbackByID", fbm.FeedbackByID);
                para[1] = new MySqlParameter("@Tenantid", fbm.Tenantid);
                para[2] = new MySqlParameter("@Companyid", fbm.Companyid);
                para[3] = new MySqlParameter("@isbranded", fbm.isbranded);
                para[4] = new MySqlParameter("@MobileNo", fbm.MobileNo);
                para[5] = new MySqlParameter("@FeedbackContent", fbm.FeedbackContent);
                para[6] = new MySqlParameter("@FeedbackBy", fbm.FeedbackBy);
                para[7] = new MySqlParameter("@AppVersion", fbm.AppVersion);
                para[8] = new MySqlParameter("@OSVersion", fbm.OSVersion);
                para[9] = new MySqlParameter("@Device", fbm.Device);
                para[10] = new MySqlParameter("@Devicemodelno", fbm.Devicemodelno);
                para[11] = new MySqlParameter("@DeviceRAWDetails", fbm.DeviceRAWDetails);
                return VelneVik.Api.Company.StoreFeedbackDetails(para);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
    }
}
