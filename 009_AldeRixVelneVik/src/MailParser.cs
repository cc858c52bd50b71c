using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Mails read from the companies' inboxes: what to read, the parsed rows saved (as a JSON row array) and
    /// the outcome lists, the branches and the companies' mail ids. Plain values go to the procedures by position.
    /// </summary>
    public partial class MailParser : DataProvider
    {
        private const string S_PROC_MAILPARSER_READMAIL_FROMDATE = "MailParser_ReadMail_fromDate";
        private const string S_PROC_MAILPARSER_COMPANYDETAILS_GET = "MailParser_CompanyDetails_Get";
        private const string S_PROC_MAILPARSER_DETAILS_SAVE = "MailParser_Details_Save";
        private const string S_PROC_MAILPARSER_READMAIL_SUCCESS = "MailParser_ReadMail_Success";
        private const string S_PROC_MAILPARSER_READMAIL_ERRORVALIDBRANCH = "MailParser_ReadMail_ErrorValidBranch";
        private const string S_PROC_MAILPARSER_READMAIL_ERRORINVALIDBRANCH = "MailParser_ReadMail_ErrorInvalidBranch";
        private const string S_PROC_MAILPARSER_BRANCHRECORD_GET = "MailParser_BranchRecord_Get";
        private const string S_PROC_MAILPARSER_EMAILID_GET = "MailParser_EmailID_Get";
        private const string S_PROC_MAILPARSER_COMPANYLEVELEMAILID_GET = "MailParser_CompanyLevelEmailID_Get";

        /// <summary>
        /// Takes no parameters. Tables[0] throws if the procedure returns no result set.
        /// </summary>
        public static DataTable ReadMail_fromDate()
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_MAILPARSER_READMAIL_FROMDATE).Tables[0];
        }

        public static DataTable Get_Mail_CompanyDetails()
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), CommandType.StoredProcedure, S_PROC_MAILPARSER_COMPANYDETAILS_GET).Tables[0];
        }

        /// <summary>
        /// The table goes as one JSON array with one object per row, keyed by column name. For
        /// example, two rows with columns A and B give [{"A":..,"B":..},{"A":..,"B":..}]. Renaming
        /// a column changes the key the procedure reads, and an empty table sends [].
        /// </summary>
        public static int Save_MailParser_Details(MySqlTransaction tran, DataTable dt, DateTime? lastMailDate)
        {
            // The cast to object is needed because both branches of a conditional must share a
            // type, and DateTime and DBNull have none. A null date goes as SQL NULL.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_MAILPARSER_DETAILS_SAVE,
                new MySqlParameter("p_jsondata", JsonConvert.SerializeObject(dt)),
                new MySqlParameter("p_lastmaildate", lastMailDate.HasValue ? (object)lastMailDate.Value : DBNull.Value));
        }

        /// <summary>
        /// MaxID is a plain value, passed by position to the procedure's first parameter. The two
        /// ReadMail_Error lists below work the same way.
        /// </summary>
        public static DataTable ReadMail_Success(int MaxID)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MAILPARSER_READMAIL_SUCCESS, MaxID).Tables[0];
        }

        public static DataTable ReadMail_ErrorValidBranch(int MaxID)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MAILPARSER_READMAIL_ERRORVALIDBRANCH, MaxID).Tables[0];
        }

        public static DataTable ReadMail_ErrorInvalidBranch(int MaxID)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MAILPARSER_READMAIL_ERRORINVALIDBRANCH, MaxID).Tables[0];
        }

        public static DataTable GetBranchRecord(int CompanyID)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MAILPARSER_BRANCHRECORD_GET, CompanyID).Tables[0];
        }

        public static DataTable GetEmailID(string CompanyID)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MAILPARSER_EMAILID_GET, CompanyID).Tables[0];
        }

        /// <summary>
        /// A null BranchId goes as SQL NULL. The object cast lets both branches of the conditional
        /// share a type.
        /// </summary>
        public static DataTable getcompanylevelemailid(int Companyid, int? BranchId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MAILPARSER_COMPANYLEVELEMAILID_GET, Companyid, BranchId.HasValue ? (object)BranchId.Value : DBNull.Value).Tables[0];
        }
    }
}
