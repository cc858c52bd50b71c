using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Users: login by company, time stamps, tenant IP addresses and host headers, the users for appointments
    /// and bill owners, account details and their updates, and the forgot-password/post-data checks.
    /// Plain values go to the procedures by position; a reader owns its connection (or the caller's).
    /// </summary>
    public partial class Users : DataProvider
    {
        private const string S_PROC_USERS_GETBYCOMPANY = "Users_GetByCompany";
        private const string S_PROC_USERTIMESTAMP_INSERT = "UserTimeStamp_Insert";
        private const string S_PROC_TENANT_IPADDRESS_GET = "Tenant_IPAddress_Get";
        private const string S_PROC_HOSTHEADER_GET = "HostHeader_Get";
        private const string S_PROC_COMPANY_USERS_FORAPPOINTMENT = "Company_Users_forAppointment";
        private const string S_PROC_COMPANY_USERS_FORAPPOINTMENT_NEW = "Company_Users_forAppointment_New";
        private const string S_PROC_ACTIVEUSER_FORBILLOWNER = "ActiveUser_ForBillOwner";
        private const string S_PROC_USERACCOUNTINFO_GET = "UserAccountInfo_Get";
        private const string S_PROC_USERPASSWORD_UPDATE = "UserPassword_Update";
        private const string S_PROC_USERLANGUAGE_UPDATE = "UserLanguage_Update";
        private const string S_PROC_USERMOBILENO_UPDATE = "UserMobileNo_Update";
        private const string S_PROC_USERBIRTHDATE_UPDATE = "UserBirthdate_Update";
        private const string S_PROC_USERPHOTO_UPDATE = "UserPhoto_Update";
        private const string S_PROC_USERS_GETBYID = "Users_GetById";
        private const string S_PROC_USERS_GETDETAILS = "Users_GetDetails";
        private const string S_PROC_USERS_VALIDATEFORGOT = "Users_ValidateForgot";
        private const string S_PROC_USERS_VALIDATEPOSTDATA = "Users_ValidatePostData";
        private const string S_PROC_USERS_VERIFYKEY = "Users_VerifyKey";
        private const string S_PROC_USERS_GETSINGLE = "Users_GetSingle";

        public static DataTable Users_GetByCompany(MySqlParameter[] param)
        {
            // Only the first result set is kept. If the procedure returns none, Tables[0] throws
            // IndexOutOfRangeException instead of giving an empty table.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERS_GETBYCOMPANY, param).Tables[0];
        }

        public static int UserTimeStamp_insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            // This runs on the transaction's connection, so the caller must commit or roll back.
            // The result is the count ExecuteNonQuery reports, not a new id.
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_USERTIMESTAMP_INSERT, param);
        }

        public static DataTable getTenantIPAddress(int userid)
        {
            // The id is a plain value, so it fills the procedure's first parameter. A parameter
            // added ahead of it on the procedure would receive it instead.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_TENANT_IPADDRESS_GET, userid).Tables[0];
        }

        public static DataTable getHostHeader(string strHost)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_HOSTHEADER_GET, strHost).Tables[0];
        }

        public static MySqlDataReader Company_Users_forAppointment(MySqlConnection connection, MySqlParameter[] param)
        {
            // The reader runs on the caller's connection, and a MySqlConnection allows only one
            // open reader at a time. Close this reader before running another command on that
            // connection.
            return SqlHelper.ExecuteReader(connection, S_PROC_COMPANY_USERS_FORAPPOINTMENT, param);
        }

        public static MySqlDataReader Company_Users_forAppointment_New(MySqlConnection connection, MySqlParameter[] param)
        {
            // The same rule applies as for the reader above: one open reader per connection, and
            // the caller closes both.
            return SqlHelper.ExecuteReader(connection, S_PROC_COMPANY_USERS_FORAPPOINTMENT_NEW, param);
        }

        public static DataTable ActiveUser_ForBillOwner(int companyId)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_ACTIVEUSER_FORBILLOWNER, companyId).Tables[0];
        }

        public static DataTable GetUserAccountInfo(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERACCOUNTINFO_GET, param).Tables[0];
        }

        public static int UserPassword_Update(MySqlParameter[] param)
        {
            // This runs outside any transaction, so the new password stands on its own once the
            // call returns.
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_USERPASSWORD_UPDATE, param);
        }

        public static int UserLanguage_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_USERLANGUAGE_UPDATE, param);
        }

        public static int UserMobileNo_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_USERMOBILENO_UPDATE, param);
        }

        public static int UserBirthdate_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_USERBIRTHDATE_UPDATE, param);
        }

        public static int UserPhoto_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnectionString(), S_PROC_USERPHOTO_UPDATE, param);
        }

        public static MySqlDataReader GetUserById(MySqlParameter[] param)
        {
            // The reader opens its own connection from the string. That connection stays out of
            // the pool until the caller closes the reader.
            return SqlHelper.ExecuteReader(GetConnectionString(), S_PROC_USERS_GETBYID, param);
        }

        public static DataTable getUserDetails(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERS_GETDETAILS, param).Tables[0];
        }

        public static DataSet ValidateUserForgot(MySqlParameter[] param)
        {
            // Every result set is returned. Callers pick tables by the order in which the
            // procedure selects them.
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERS_VALIDATEFORGOT, param);
        }

        public static DataSet ValidatePostData(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERS_VALIDATEPOSTDATA, param);
        }

        public static DataSet verifyKey(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERS_VERIFYKEY, param);
        }

        public static DataTable Users_GetSingle(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_USERS_GETSINGLE, param).Tables[0];
        }
    }
}
