using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik.Api
{
    /// <summary>
    /// Data access for the mobile API's class calls; each method runs its stored procedure.
    /// </summary>
    public class Class : DataProvider
    {
        private const string S_PROC_GETCLUBCLASSDETAILS = "Api_GetClubClassDetails";
        private const string S_PROC_FBFRIENDSCLASSES_GET = "Api_FBFriendsClasses_Get";
        private const string S_PROC_ATTENDEESBYCLASS_GET = "Api_AttendeesByClass_Get";
        private const string S_PROC_GETCLUBCLASSES = "Api_GetClubClasses";
        private const string S_PROC_GETMEMBERCLASSES = "Api_GetMemberClasses";
        private const string S_PROC_GETSCHEDULE_MEMBERSCOMMASEPARATED = "Proc_GetSchedule_MembersCommaSepated";

        /// <summary>
        /// Each method returns only the first result set. A procedure that returns none leaves the
        /// DataSet without tables, and Tables[0] then throws. The array goes by name, and a null
        /// array sends no parameters.
        /// </summary>
        public static DataTable GetClubClassDetails(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETCLUBCLASSDETAILS, param).Tables[0];
        }

        public static DataTable FBFriendsClasses_Get(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_FBFRIENDSCLASSES_GET, param).Tables[0];
        }

        public static DataTable AttendeesByClass_Get(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_ATTENDEESBYCLASS_GET, param).Tables[0];
        }

        public static DataTable GetClubClasses(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETCLUBCLASSES, param).Tables[0];
        }

        public static DataTable GetMemberClasses(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETMEMBERCLASSES, param).Tables[0];
        }

        public static DataTable GetSchedule_MembersCommaSeparated(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETSCHEDULE_MEMBERSCOMMASEPARATED, param).Tables[0];
        }
    }
}
