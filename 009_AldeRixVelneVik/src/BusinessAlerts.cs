using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The business alerts across companies: companies, activity not created for a number of days,
    /// users not logged in, average follow-ups and missed follow-ups.
    /// </summary>
    public partial class BusinessAlerts : DataProvider
    {
        private const string S_PROC_GETALLCOMPANY = "proc_GetAllCompany";
        private const string S_PROC_BILLING_ENQUIRY_FOLLOWUPNOTCREATEDNUMBEROFDAYS = "proc_billing_enquiry_Followupnotcreatednumberofdays";
        private const string S_PROC_COMPANYUSERNOTLOGGEDIN = "proc_CompanyUserNotLoggedIN";
        private const string S_PROC_GETAVERAGEFOLLOWUPENQUIRYBILLING = "proc_GETAVERAGEFOLLOWUPENQUIRYBILLING";
        private const string S_PROC_FOLLOWUPMISSEDPERCENTAGE = "proc_FOLLOWUPMISSEDPERCENTAGE";

        /// <summary>
        /// Every method here returns the whole DataSet, one table per result set in the procedure's
        /// order. The array is attached by name; a null array calls the procedure with no
        /// parameters.
        /// </summary>
        public static DataSet GETALLCOMPANY(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETALLCOMPANY, param);
        }

        public static DataSet GET_billing_enquiry_Followupnotcreatednumberofdays(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_BILLING_ENQUIRY_FOLLOWUPNOTCREATEDNUMBEROFDAYS, param);
        }

        public static DataSet GET_proc_CompanyUserNotLoggedIN(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_COMPANYUSERNOTLOGGEDIN, param);
        }

        public static DataSet GET_GETAVERAGEFOLLOWUPENQUIRYBILLING(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_GETAVERAGEFOLLOWUPENQUIRYBILLING, param);
        }

        public static DataSet GET_FOLLOWUPMISSEDPERCENTAGE(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_FOLLOWUPMISSEDPERCENTAGE, param);
        }
    }
}
