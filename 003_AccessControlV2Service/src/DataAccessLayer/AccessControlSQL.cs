/*
 * Wraps MySQL stored procedures used by access-control sync. Reader methods get a read connection
 * and return a live MySqlDataReader for one procedure. Merge methods push data into procedures and
 * return the scalar result as an int, except one that returns a DateTime. Readers take one of two
 * paths: a direct SqlHelper.ExecuteReader call with the caller's parameters, or a hand-built
 * command that renames each parameter to a 'p_' form and hands off to
 * ExecuteReaderClosingConnection, so the connection lives as long as the reader. Most merges
 * serialize a DataTable to JSON and send it as one parameter, first padding an empty table with a
 * blank row. The error-log merge instead sends a create-table statement and an insert statement
 * built by dttoquery. None of these methods calls Commit or Rollback, so the transaction passed in
 * stays under the caller's control.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using Newtonsoft.Json.Linq;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace AccessControl_V2_Service.DataAccessLayer
{
    /// <summary>
    /// Every member is static and the only fields are constants, so calls share no state beyond the
    /// connection or transaction a caller hands in.
    /// </summary>
    public class AccessControlSQL : DataProvider
    {
        #region Constants
        /// <summary>
        /// Each constant is the exact procedure name sent as command text. The string, not the
        /// constant's name, is what the server resolves, and several differ from their constant,
        /// such as the names ending in 'test' or in a trailing '1'.
        /// </summary>
        private const string S_AC_V2_MEMBERENROLLMENT_MERGE = "AC_V2_MEMBERENROLLMENT_MERGE";
        /// <summary>
        /// Used by the Merge1-style methods, which send two values named as a create-table query
        /// and an insert query instead of a JSON table.
        /// </summary>
        private const string S_AC_V2_MEMBERENROLLMENT_MERGE1 = "Ac_V2_MemberEnrollment_Merge_1_test";
        private const string S_AC_V2_MEMBERTIMESTAMP_MERGE = "AC_V2_MEMBERTIMESTAMP_MERGE";
        private const string S_AC_V2_MEMBERTIMESTAMP_MERGE_test1 = "AC_V2_MEMBERTIMESTAMP_MERGE_test1";
        private const string S_AC_V2_USERTIMESTAMP_MERGE = "AC_V2_USERTIMESTAMP_MERGE";
        private const string S_AC_V2_USERTIMESTAMP_MERGE_test1 = "AC_V2_USERTIMESTAMP_MERGE_test1";
        private const string S_MemberProduct_Info_update_fromPVM = "MemberProduct_Info_update_fromPVM";
        private const string S_MemberProduct_Freeze_Update_fromPVM = "MemberProduct_Freeze_Update_fromPVM";
        private const string S_AC_V2_USERSHIFT_MERGE = "Ac_V2_UserShift_Merge";
        private const string S_AC_V2_USERSHIFT_MERGE1 = "Ac_V2_UserShift_Merge_test";
        private const string S_AC_V2_USERSHIFTTIMESTAMP_MERGE = "Ac_V2_UserShiftTimeStamp_Merge";
        private const string S_AC_V2_USERSHIFTTIMESTAMP_MERGE_1 = "Ac_V2_UserShiftTimeStamp_Merge_1_test";
        private const string S_AC_V2_AUTHMACHINETENANTCONFIG_UPDATE = "Ac_V2_AuthMachineTenantConfig_Update";
        private const string S_AC_V2_ERRORLOG_MERGE = "Ac_V2_ErrorLog_Merge";
        private const string S_Ac_V2_PalmMatchingDetails_Merge = "Ac_V2_PalmMatchingDetails_Merge";
        private const string S_AC_V2_USERS_MERGE = "Ac_V2_Users_Merge";
        private const string S_AC_V2_USERS_MERGE_1 = "Ac_V2_Users_Merge_1";
        private const string S_AC_V2_SCHEDULE_MERGE = "Ac_V2_Schedule_Merge";
        private const string S_AC_V2_SCHEDULEXREF_USERS_MERGE = "Ac_V2_ScheduleXref_Users_Merge";
        private const string S_AC_V2_SCHEDULXREF_MEMBERS_MERGE = "Ac_V2_SchedulXref_Members_Merge";
        private const string S_AC_V2_SCHEDULE_Offline_MERGE = "Ac_V2_Schedule_Offline_Merge";
        private const string S_AC_V2_SCHEDULEXREF_USERS_Offline_MERGE = "Ac_V2_ScheduleXref_Users_Offline_Merge";
        private const string S_AC_V2_SCHEDULXREF_MEMBERS_Offline_MERGE = "Ac_V2_SchedulXref_Members_Offline_Merge";
        private const string S_AC_V2_FaceTemplate_MERGE = "Ac_V2_FaceTemplate_Merge";
        private const string S_AC_V2_FaceImage_MERGE = "Ac_V2_FaceImage_Merge";
        private const string S_AC_V2_SYNC_INSERT = "Ac_V2_Sync_Insert";
        private const string S_AC_V2_AUTHMACHINETENANTCONFIG_GETALL_SYNC = "AC_V2_AuthMachineTenantConfig_GetAll_Sync";
        private const string S_AC_V2_AUTHMACHINETENANTCONFIG_GETRELATEDMACHINES = "Ac_V2_AuthMachineTenantConfig_GetRelatedMachines";
        private const string S_AC_V2_AUTHMACHINETENANTCONFIG_GETRELATEDMACHINES_BYUSER = "Ac_V2_AuthMachineTenantConfig_GetRelatedMachines_ByUser";
        /// <summary>
        /// The hand-built readers use this name and the batchwise and count names below, and add
        /// the 'p_' prefix to every parameter they send.
        /// </summary>
        private const string S_AC_V2_ACCESSVERIFICATIONCUSTOMER_GETALL_SYNC = "AC_V2_centralized_AccessVerificationCustomer_GetAll_Sync";
        private const string S_AC_V2_CENTRALIZED_BATCHWISE_ACCESSVERIFICATIONCUSTOMER_GETALL_SYNC = "AC_V2_centralized_batchwise_AVCustomer_GetAll_Sync";
        private const string S_AC_V2_MemberProduct_Freeze_GetAll_Sync = "AC_V2_MemberProduct_Freeze_GetAll_Sync";
        private const string S_AC_V2_MEMBERENROLLMENT_GETALL_SYNC = "AC_V2_centralized_MemberEnrollment_GetAll_Sync";
        private const string S_AC_V2_CENTRALIZED_BATCHWISE_MEMBERENROLLMENT_GETALL_SYNC = "Ac_V2_centralized_batchwise_MemberEnrollment_GetAll_Sync";
        /// <summary>
        /// Read by Ac_MemberAccessData_Sync; the constant's name does not follow that method's
        /// name, so search by constant when tracing the call.
        /// </summary>
        private const string S_PROC_DATA_GETLIVEMEMBER_FORACCONTROL = "Ac_V2_GetLiveMember_GetAll_Sync_NEWSP";
        private const string S_AC_V2_FaceTemplate_GETALL_SYNC = "Ac_V2_FaceTemplate_GetAll_Sync";
        private const string S_AC_V2_FaceImage_GETALL_SYNC = "Ac_V2_FaceImage_GetAll_Sync";
        private const string S_AC_V2_MEMBERTIMESTAMP_GETALL_SYNC = "Ac_V2_MemberTimeStamp_GetAll_Sync";
        private const string S_AC_V2_USERTIMESTAMP_GETALL_SYNC = "Ac_V2_UserTimeStamp_GetAll_Sync";
        private const string S_AC_V2_USERSHIFT_GETALL_SYNC = "Ac_V2_UserShift_GetAll_Sync";
        private const string S_AC_V2_USERSHIFTTIMESTAMP_GETALL_SYNC = "Ac_V2_UserShiftTimeStamp_GetAll_Sync";
        private const string S_AC_V2_AC_USERS_GETALL_SYNC = "AC_V2_centralized_USERS_GETALL_SYNC";
        private const string S_AC_V2_VALIDATEMACHINECONFIG = "Ac_V2_ValidateMachineConfig";
        private const string S_AC_V2_SYNC_GETLASTSYNCINFO = "Ac_V2_Sync_GetLastSyncInfo";
        private const string S_AC_V2_SCHEDULE_GETALL_SYNC = "AC_V2_Schedule_GetAll_Sync";
        private const string S_AC_V2_ScheduleXref_Members_GetAll_Sync = "AC_V2_ScheduleXref_Members_GetAll_Sync";
        private const string S_AC_V2_ScheduleXref_Users_GetAll_Sync = "AC_V2_ScheduleXref_Users_GetAll_Sync";
        private const string S_AC_V2_Schedule_Purpose_GetAll_Sync = "AC_V2_Schedule_Purpose_GetAll_Sync1";
        private const string S_AC_V2_Schedule_Room_GetAll_Sync = "AC_V2_Schedule_Room_GetAll_Sync";
        private const string S_AC_V2_Schedule_Users_GetAll_Sync = "AC_V2_centralized_Schedule_Users_GetAll_Sync";
        private const string S_AC_V2_COUNTRYMASTER_GETALL_SYNC = "AC_V2_CountryMaster_GetAll_Sync";
        private const string S_AC_V2_STATEMASTER_GETALL_SYNC = "AC_V2_StateMaster_GetAll_Sync";
        private const string S_AC_V2_CITYMASTER_GETALL_SYNC = "AC_V2_CityMaster_GetAll_Sync";
        private const string S_AC_V2_RECIPROCITYTENANTGROUP_GETBYTENANTID = "AC_V2_ReciprocityTenantGroup_GetByTenantId";
        private const string S_AC_V2_SHIFTMASTER_GETALL_SYNC = "AC_V2_ShiftMaster_GetAll_Sync1";
        private const string S_AC_V2_STAFFATTENDACEFIRSTINLASTOUT_GET = "Proc_Ac_StaffAttendanceFirstInLastOut_GET";
        private const string S_AC_V2_STAFFATTENDACEFIRSTINLASTOUT_INSERT = "proc_Ac_StaffAttendanceFirstInLastOut_Insert";
        private const string S_AC_V2_STAFFATTENDACEFIRSTINLASTOUT_UPDATE = "proc_Ac_StaffAttendanceFirstInLastOut_Update";
        private const string S_AC_UPDATEPRODUCTFREEZINGMEMBERSHIP = "Ac_UpdateProductFreezingMembership";
        private const string S_AC_UPDATEFUTUREINACTIVEMEMBERSHIP = "Ac_UpdateFutureinactiveMembership";
        /// <summary>
        /// Read by the two Latest*_GetCount_Sync methods, which build their commands by hand like
        /// the batchwise readers.
        /// </summary>
        private const string S_Ac_V2_CENTRALIZED_LATESTACCESSVERIFICATIONCUSTOMER_GETCOUNT = "AC_V2_centralized_TotalCount_AVCustomer_GetAll_Sync";
        private const string S_Ac_V2_CENTRALIZED_LATESTMEMBERENROLLMENT_GETCOUNT = "Ac_V2_centralized_TotalCount_MemberEnrollment_GetAll_Sync";
        private const string S_AC_V2_GETMEMBERSEARCHRESULT = "Ac_V2_GetMemberSearchResult";
        #endregion

        #region Data Readers
        // Runs the reader so that its connection closes with it, or here when the command fails.
        private static MySqlDataReader ExecuteReaderClosingConnection(MySqlCommand cmd)
        {
            try
            {
                // With CloseConnection, closing or disposing the returned reader also closes its
                // connection. Callers must dispose the reader, because the connection stays open
                // and tied to it until then, and MySQL allows only one open reader per connection.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If ExecuteReader throws, no reader owns the connection yet, so it is closed
                // here. The bare throw then rethrows the original exception with its stack trace.
                cmd.Connection.Close();
                throw;
            }
        }

        // Get AccessControl Values from tenant group database
        public static MySqlDataReader AC_AuthMachineTenantConfig_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // The caller's parameter array goes to SqlHelper as is. Unlike the hand-built readers,
            // no 'p_' prefix is added and null values are not replaced, so names must already
            // match what the procedure declares.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_AUTHMACHINETENANTCONFIG_GETALL_SYNC, param);
        }

        // Get reciprocity and country and head quarter tenant account controls
        public static MySqlDataReader AC_AccessVerificationCustomer_GetAll_Sync(MySqlParameter[] param)
        {
            try
            {
                // Builds the command by hand instead of using SqlHelper so that parameter names
                // can be rewritten and a longer timeout set. The same steps repeat in the other
                // hand-built readers below, with only the procedure and timeout changing.
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                // The connection must be open before ExecuteReader. Once the reader is created it
                // owns the connection, and closing the reader closes it.
                conn.Open();
                cmd.Connection = conn;
                cmd.CommandText = S_AC_V2_ACCESSVERIFICATIONCUSTOMER_GETALL_SYNC;
                // The timeout is in seconds: 300 means five minutes for the procedure to return
                // its first results.
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    // The null check and DBNull assignment act on the caller's own parameter
                    // object, so the caller sees the DBNull value after this returns.
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    // Only the name and value are copied into a new parameter. Every '@' is
                    // stripped and 'p_' is prepended, so '@TenantId' and 'TenantId' both become
                    // 'p_TenantId'. Type, size and direction set on the caller's parameter are not
                    // carried over.
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // Get controlets where rows are segmented in the data table based on batch number
        public static MySqlDataReader AC_AccessVerificationCustomer_GetAll_Sync_Batchwise(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = S_AC_V2_CENTRALIZED_BATCHWISE_ACCESSVERIFICATIONCUSTOMER_GETALL_SYNC;
                // 3000 seconds is ten times the 300 used by every other hand-built reader here,
                // giving this batchwise procedure up to fifty minutes.
                cmd.CommandTimeout = 3000;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Membership product freezing / referred members
        public static MySqlDataReader AC_MemberProduct_Freeze_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Like the other SqlHelper readers, this passes the caller's parameters unchanged and
            // returns whatever reader SqlHelper produces.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_MemberProduct_Freeze_GetAll_Sync, param);
        }

        // Get MemberEnrollment Object from the Account tenant database
        public static MySqlDataReader Ac_MemberEnrollment_GetAll_Sync(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                // Same command setup as AC_AccessVerificationCustomer_GetAll_Sync, with a
                // 300-second timeout; only the procedure differs.
                cmd.CommandText = S_AC_V2_MEMBERENROLLMENT_GETALL_SYNC;
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // Get member enrollments where result will be segmented with batch numbers
        public static MySqlDataReader Ac_MemberEnrollment_GetAll_Sync_Batchwise(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                // The batchwise member-enrollment procedure uses the same 300-second timeout as
                // the non-batchwise one, unlike the batchwise access-verification reader.
                cmd.CommandText = S_AC_V2_CENTRALIZED_BATCHWISE_MEMBERENROLLMENT_GETALL_SYNC;
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // Get Live member details
        public static MySqlDataReader Ac_MemberAccessData_Sync(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                // Live member data comes from the procedure held in
                // S_PROC_DATA_GETLIVEMEMBER_FORACCONTROL, whose name does not follow this method's
                // name.
                cmd.CommandText = S_PROC_DATA_GETLIVEMEMBER_FORACCONTROL;
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // Get Face Template images for the member
        public static MySqlDataReader Ac_FaceTemplate_GetAll_Sync(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                // Face template rows go through the same 'p_' renaming, so callers can pass
                // '@'-style names.
                cmd.CommandText = S_AC_V2_FaceTemplate_GETALL_SYNC;
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // Get Face Image io image for the member 
        public static MySqlDataReader Ac_FaceImage_GetAll_Sync(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                // Same path as the face template reader; the two differ only in the procedure
                // named here.
                cmd.CommandText = S_AC_V2_FaceImage_GETALL_SYNC;
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // Get Member Time Stamps
        public static MySqlDataReader Ac_MemberTimeStamp_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Member time stamps are read through SqlHelper, so the caller's parameter names reach
            // the procedure unchanged.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_MEMBERTIMESTAMP_GETALL_SYNC, param);
        }

        // Get account user time stamps
        public static MySqlDataReader Ac_UserTimeStamp_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Same as the member time stamp reader, but for the user time stamp procedure.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_USERTIMESTAMP_GETALL_SYNC, param);
        }

        // Get account user shifts
        public static MySqlDataReader Ac_UserShift_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // User shift rows come back as a reader the caller must dispose to release the
            // connection, if SqlHelper ties the two together.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_USERSHIFT_GETALL_SYNC, param);
        }

        // Get account user shifts time stamp
        public static MySqlDataReader Ac_UserShiftTimeStamp_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // The shift time stamp procedure takes the caller's parameters without any renaming.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_USERSHIFTTIMESTAMP_GETALL_SYNC, param);
        }

        // Check on if machine is active
        public static MySqlDataReader Ac_ValidateMachineConfig(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();
            // Returns the procedure's rows as a reader; this method does not interpret them, so
            // any active-or-not decision is left to the caller.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_VALIDATEMACHINECONFIG, param);
        }

        // Get Country masters from country master database
        public static MySqlDataReader CountryMaster_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Country rows come from a procedure that receives the caller's parameters as given.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_COUNTRYMASTER_GETALL_SYNC, param);
        }

        // Get State masters from country master database
        public static MySqlDataReader StateMaster_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // State rows, read the same way as the country rows.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_STATEMASTER_GETALL_SYNC, param);
        }

        // Get city masters from country database
        public static MySqlDataReader CityMaster_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // City rows, read the same way as the country and state rows.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_CITYMASTER_GETALL_SYNC, param);
        }

        // Get Shift Masters from head quarter database
        public static MySqlDataReader ShiftMaster_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // The procedure name ends in '1', which is the name the server sees.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_SHIFTMASTER_GETALL_SYNC, param);
        }

        // Get Reciprocity tenant groups
        public static MySqlDataReader ReciprocityTenantGroup_GetByTenantId(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Reciprocity groups for a tenant; the tenant filter must be among the caller's
            // parameters, named as the procedure expects.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_RECIPROCITYTENANTGROUP_GETBYTENANTID, param);
        }

        // Get account tenant users
        public static MySqlDataReader Ac_Users_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Reads the centralized users procedure named in S_AC_V2_AC_USERS_GETALL_SYNC.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_AC_USERS_GETALL_SYNC, param);
        }

        // Get Account tenant schedules
        public static MySqlDataReader Schedule_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Schedules are read through SqlHelper with unchanged parameters.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_SCHEDULE_GETALL_SYNC, param);
        }

        // Get account tenant schedule with schedule x-ref for members
        public static MySqlDataReader ScheduleXref_Members_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Member schedule cross-references, read through SqlHelper.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_ScheduleXref_Members_GetAll_Sync, param);
        }

        // Get Account tenant schedules with schedule x-ref for users
        public static MySqlDataReader ScheduleXref_Users_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // User schedule cross-references, the counterpart of the member reader above.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_ScheduleXref_Users_GetAll_Sync, param);
        }

        // Get schedule purposes from tenant database
        public static MySqlDataReader Schedule_Purpose_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // The purpose procedure name ends in '1', which is the name the server sees.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_Schedule_Purpose_GetAll_Sync, param);
        }

        // Get schedule rooms from account tenant database
        public static MySqlDataReader Schedule_Room_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Room rows for schedules, read through SqlHelper.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_Schedule_Room_GetAll_Sync, param);
        }

        // Get Account schedule users
        public static MySqlDataReader Schedule_Users_GetAll_Sync(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Reads the centralized schedule-users procedure named in
            // S_AC_V2_Schedule_Users_GetAll_Sync.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_Schedule_Users_GetAll_Sync, param);
        }

        // Check for the last sync and retrive
        public static MySqlDataReader Ac_Sync_GetLastSyncInfo(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Returns the last-sync rows as a reader; nothing here checks whether any row came
            // back.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_SYNC_GETLASTSYNCINFO, param);
        }

        // Search the tenant's members
        public static MySqlDataReader Ac_GetMemberSearchResult(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Search criteria reach the procedure only through the caller's parameters.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_GETMEMBERSEARCHRESULT, param);
        }

        // Get related machines
        public static MySqlDataReader Ac_AuthMachineTenantConfig_UsersRelatedMachines()
        {
            MySqlConnection conn = GetConnection_Read();
            // The cast to object[] makes the null resolve to the SqlHelper overload that takes an
            // array of parameter values, here given none.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_AUTHMACHINETENANTCONFIG_GETRELATEDMACHINES_BYUSER, (object[])null);
        }

        // Get Related machines
        public static MySqlDataReader Ac_AuthMachineTenantConfig_GetRelatedMachines(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Same procedure family as the method above, but this one forwards the caller's
            // parameters.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_AUTHMACHINETENANTCONFIG_GETRELATEDMACHINES, param);
        }

        // Get timeclock data
        public static MySqlDataReader Ac_StaffAttendanceFirstInLastOut_Get(MySqlParameter[] param)
        {
            MySqlConnection conn = GetConnection_Read();

            // Reads attendance rows; the Insert and Update methods further down write to the same
            // record kind inside a transaction.
            return SqlHelper.ExecuteReader(conn, S_AC_V2_STAFFATTENDACEFIRSTINLASTOUT_GET, param);
        }

        // Get access verification customer count 
        public static MySqlDataReader LatestAccessVerificationCustomer_GetCount_Sync(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                // Count procedure run with the same hand-built command, 300-second timeout and
                // 'p_' renaming as the full reader.
                cmd.CommandText = S_Ac_V2_CENTRALIZED_LATESTACCESSVERIFICATIONCUSTOMER_GETCOUNT;
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        // Get Latest Member Enrollment Count
        public static MySqlDataReader LatestMemberEnrollment_GetCount_Sync(MySqlParameter[] param)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(); // Setting up command with store procedure 
                MySqlConnection conn = GetConnection_Read(); // Getting Read Connection
                conn.Open();
                cmd.Connection = conn;
                // Member enrollment count, built the same way as the access-verification count
                // above.
                cmd.CommandText = S_Ac_V2_CENTRALIZED_LATESTMEMBERENROLLMENT_GETCOUNT;
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;
                // Setting up Parameters
                foreach (var paramItem in param)
                {
                    if (paramItem.Value == null)
                    {
                        paramItem.Value = DBNull.Value;
                    }
                    cmd.Parameters.AddWithValue("p_" + paramItem.ParameterName.Replace("@", ""), paramItem.Value);
                }
                // Executing Select query
                return ExecuteReaderClosingConnection(cmd);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion

        #region Merge Methods
        /// <summary>
        /// Newtonsoft writes a DataTable as a JSON array with one object per row, keyed by column
        /// name. That text is the single parameter, and the procedure's scalar result is converted
        /// to int.
        /// </summary>
        public static int Ac_MemberEnrollment_Merge(DataTable dtMemberEnrollment, MySqlConnection conn, MySqlTransaction tran)
        {
            // An empty table gets one new row whose fields are DBNull unless the column has a
            // default, so the JSON becomes '[{"Col":null,...}]' instead of '[]'. The row is added
            // to the caller's table and stays there afterwards.
            if (dtMemberEnrollment.Rows.Count == 0)
            {
                var dr = dtMemberEnrollment.NewRow();
                dtMemberEnrollment.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_MemberEnrollment_TVP", JsonConvert.SerializeObject(dtMemberEnrollment)) };

            // The command runs on tran. Convert.ToInt32 turns a null scalar into 0, a DBNull into
            // an InvalidCastException, and a string such as "12" into 12.
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_MEMBERENROLLMENT_MERGE, param));
        }
        public static int Ac_MemberEnrollment_Merge1(object createTemptable, object insertQuery, MySqlTransaction tran)
        {
            MySqlParameter[] param = { new MySqlParameter("@createtableQuery", createTemptable), new MySqlParameter("@InsertDateQuery", insertQuery) };
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_MEMBERENROLLMENT_MERGE1, param));
        }
        /// <summary>
        /// Same pattern as Ac_MemberEnrollment_Merge: pad an empty table, send it as JSON, return
        /// the scalar as int.
        /// </summary>
        public static int Ac_MemberProductInfo_Update(DataTable dtMemberProductInfo, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtMemberProductInfo.Rows.Count == 0)
            {
                var dr = dtMemberProductInfo.NewRow();
                dtMemberProductInfo.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_MemberProductInfo_Type", JsonConvert.SerializeObject(dtMemberProductInfo)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_MemberProduct_Info_update_fromPVM, param));
        }
        public static int Ac_MemberProduct_Freeze_Update(DataTable dtMemberProductFreeze, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtMemberProductFreeze.Rows.Count == 0)
            {
                var dr = dtMemberProductFreeze.NewRow();
                dtMemberProductFreeze.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_MemberProduct_Freeze_Type", JsonConvert.SerializeObject(dtMemberProductFreeze)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_MemberProduct_Freeze_Update_fromPVM, param));
        }
        /// <summary>
        /// Member time stamps are sent as one JSON array, so a large table becomes one large
        /// parameter value.
        /// </summary>
        public static int Ac_MemberTimeStamp_Merge(DataTable dtMemberTimeStamp, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtMemberTimeStamp.Rows.Count == 0)
            {
                var dr = dtMemberTimeStamp.NewRow();
                dtMemberTimeStamp.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_MemberTimeStamp_TVP", JsonConvert.SerializeObject(dtMemberTimeStamp)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_MEMBERTIMESTAMP_MERGE, param));
        }
        /// <summary>
        /// Two-value variant of the member time stamp merge, aimed at the '_test1' procedure.
        /// </summary>
        public static int Ac_MemberTimeStamp_Merge1(object createTemptable, object insertQuery, MySqlTransaction tran)
        {
            MySqlParameter[] param = { new MySqlParameter("@createtableQuery", createTemptable), new MySqlParameter("@InsertDateQuery", insertQuery) };
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_MEMBERTIMESTAMP_MERGE_test1, param));
        }
        /// <summary>
        /// The caller supplies the parameters, and the scalar result becomes the return value
        /// through Convert.ToInt32.
        /// </summary>
        public static int Ac_AuthMachineTenantConfig_Update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_AUTHMACHINETENANTCONFIG_UPDATE, param));
        }
        /// <summary>
        /// Unlike the JSON merges, the padded table is turned into SQL text by dttoquery and sent
        /// as two parameters.
        /// </summary>
        public static int Ac_ErrorLog_Merge(DataTable dtErrorLog, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtErrorLog.Rows.Count == 0)
            {
                var dr = dtErrorLog.NewRow();
                dtErrorLog.Rows.Add(dr);
            }
            MySqlParameter[] param = new MySqlParameter[2];
            // Split with a count of 2 cuts only at the first '|', which dttoquery places between
            // its two statements when column names contain none. Any '|' inside row values
            // therefore stays in the second part.
            var array = dttoquery(dtErrorLog).Split(new[] { '|' }, 2);
            // The parameter names 'query1' and 'query2' have no '@', unlike the other merges.
            param[0] = new MySqlParameter("query1", array[0]);
            param[1] = new MySqlParameter("query2", array[1]);
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_ERRORLOG_MERGE, param));
        }
        /// <summary>
        /// Palm matching rows use the same pad-and-serialize pattern.
        /// </summary>
        public static int Ac_PalmMatchingDetails_Merge(DataTable dtData, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtData.Rows.Count == 0)
            {
                var dr = dtData.NewRow();
                dtData.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_PalmMatchingDetails_TVP", JsonConvert.SerializeObject(dtData)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_Ac_V2_PalmMatchingDetails_Merge, param));
        }
        /// <summary>
        /// Writes one sync record from the caller's parameters inside tran.
        /// </summary>
        public static int Ac_Sync_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_SYNC_INSERT, param));
        }
        public static int Ac_Users_Merge(DataTable dtUsers, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtUsers.Rows.Count == 0)
            {
                var dr = dtUsers.NewRow();
                dtUsers.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_Users_TVP", JsonConvert.SerializeObject(dtUsers)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERS_MERGE, param));

        }
        /// <summary>
        /// Two-value user merge aimed at 'Ac_V2_Users_Merge_1'.
        /// </summary>
        public static int Ac_Users_Merge_1(object createTemptable, object insertQuery, MySqlTransaction tran)
        {
            MySqlParameter[] param = { new MySqlParameter("@createtableQuery", createTemptable), new MySqlParameter("@InsertDateQuery", insertQuery) };
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERS_MERGE_1, param));
        }
        /// <summary>
        /// User time stamps follow the same pad-and-serialize pattern.
        /// </summary>
        public static int Ac_UserTimeStamp_Merge(DataTable dtUserTimeStamp, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtUserTimeStamp.Rows.Count == 0)
            {
                var dr = dtUserTimeStamp.NewRow();
                dtUserTimeStamp.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_UserTimeStamp_TVP", JsonConvert.SerializeObject(dtUserTimeStamp)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERTIMESTAMP_MERGE, param));
        }
        /// <summary>
        /// Two-value user time stamp merge aimed at the '_test1' procedure.
        /// </summary>
        public static int Ac_UserTimeStamp_Merge1(object createTemptable, object insertQuery, MySqlTransaction tran)
        {
            MySqlParameter[] param = { new MySqlParameter("@createtableQuery", createTemptable), new MySqlParameter("@InsertDateQuery", insertQuery) };
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERTIMESTAMP_MERGE_test1, param));
        }
        public static int Ac_UserShift_Merge(DataTable dtUserShift, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtUserShift.Rows.Count == 0)
            {
                var dr = dtUserShift.NewRow();
                dtUserShift.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_UserShift_TVP", JsonConvert.SerializeObject(dtUserShift)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERSHIFT_MERGE, param));
        }
        /// <summary>
        /// Two-value user shift merge aimed at 'Ac_V2_UserShift_Merge_test'.
        /// </summary>
        public static int Ac_UserShift_Merge1(object createTemptable, object insertQuery, MySqlTransaction tran)
        {
            MySqlParameter[] param = { new MySqlParameter("@createtableQuery", createTemptable), new MySqlParameter("@InsertDateQuery", insertQuery) };
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERSHIFT_MERGE1, param));
        }
        /// <summary>
        /// User shift time stamps follow the same pattern.
        /// </summary>
        public static int Ac_UserShiftTimeStamp_Merge(DataTable dtUserShiftTimeStamp, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtUserShiftTimeStamp.Rows.Count == 0)
            {
                var dr = dtUserShiftTimeStamp.NewRow();
                dtUserShiftTimeStamp.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_UserShiftTimeStamp_TVP", JsonConvert.SerializeObject(dtUserShiftTimeStamp)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERSHIFTTIMESTAMP_MERGE, param));
        }
        /// <summary>
        /// Two-value shift time stamp merge aimed at the '_1_test' procedure.
        /// </summary>
        public static int Ac_UserShiftTimeStamp_Merge_1(object createTemptable, object insertQuery, MySqlTransaction tran)
        {
            MySqlParameter[] param = { new MySqlParameter("@createtableQuery", createTemptable), new MySqlParameter("@InsertDateQuery", insertQuery) };
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_USERSHIFTTIMESTAMP_MERGE_1, param));
        }
        /// <summary>
        /// Schedules are merged as one JSON parameter after the empty-table padding.
        /// </summary>
        public static int Schedule_Merge(DataTable dtSchedule, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtSchedule.Rows.Count == 0)
            {
                var dr = dtSchedule.NewRow();
                dtSchedule.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_V2_Schedule_TVP", JsonConvert.SerializeObject(dtSchedule)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_SCHEDULE_MERGE, param));
        }
        public static int ScheduleXref_Users_Merge(DataTable dtScheduleXref_Users, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtScheduleXref_Users.Rows.Count == 0)
            {
                var dr = dtScheduleXref_Users.NewRow();
                dtScheduleXref_Users.Rows.Add(dr);
            }

            // The JSON goes under the generic name '@Parameter' rather than a table-specific name
            // like the other merges.
            MySqlParameter[] param = { new MySqlParameter("@Parameter", JsonConvert.SerializeObject(dtScheduleXref_Users)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_SCHEDULEXREF_USERS_MERGE, param));
        }
        public static int Ac_SchedulXref_Members_Merge(DataTable dtScheduleXref_Members, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtScheduleXref_Members.Rows.Count == 0)
            {
                var dr = dtScheduleXref_Members.NewRow();
                dtScheduleXref_Members.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_V2_SchedulXref_Members_TVP", JsonConvert.SerializeObject(dtScheduleXref_Members)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_SCHEDULXREF_MEMBERS_MERGE, param));
        }
        /// <summary>
        /// Offline schedules use their own procedure and parameter name but the same
        /// pad-and-serialize steps.
        /// </summary>
        public static int Ac_Schedule_Offline_Merge(DataTable dtSchedule, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtSchedule.Rows.Count == 0)
            {
                var dr = dtSchedule.NewRow();
                dtSchedule.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_V2_Schedule_Offline_TVP", JsonConvert.SerializeObject(dtSchedule)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_SCHEDULE_Offline_MERGE, param));
        }
        /// <summary>
        /// Offline member cross-references, same steps as the other offline merges.
        /// </summary>
        public static int Ac_ScheduleXref_Members_Offline_Merge(DataTable dtXrefMembers, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtXrefMembers.Rows.Count == 0)
            {
                var dr = dtXrefMembers.NewRow();
                dtXrefMembers.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_V2_SchedulexrefMember_Offline_TVP", JsonConvert.SerializeObject(dtXrefMembers)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_SCHEDULXREF_MEMBERS_Offline_MERGE, param));
        }
        /// <summary>
        /// Offline user cross-references, same steps as the other offline merges.
        /// </summary>
        public static int Ac_ScheduleXref_Users_Offline_Merge(DataTable dtXrefUsers, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtXrefUsers.Rows.Count == 0)
            {
                var dr = dtXrefUsers.NewRow();
                dtXrefUsers.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_V2_SchedulexrefUser_Offline_TVP", JsonConvert.SerializeObject(dtXrefUsers)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_SCHEDULEXREF_USERS_Offline_MERGE, param));
        }
        /// <summary>
        /// Inserts an attendance record from the caller's parameters inside tran.
        /// </summary>
        public static int Ac_StaffAttendanceFirstInLastOut_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_STAFFATTENDACEFIRSTINLASTOUT_INSERT, param));
        }
        /// <summary>
        /// Updates an attendance record; pairs with the insert above and the Get reader.
        /// </summary>
        public static int Ac_StaffAttendanceFirstInLastOut_Update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_STAFFATTENDACEFIRSTINLASTOUT_UPDATE, param));
        }
        /// <summary>
        /// Runs on a connection with no transaction. Convert.ToDateTime turns a null scalar into
        /// DateTime.MinValue and throws on DBNull or a string it cannot parse as a date.
        /// </summary>
        public static DateTime Ac_UpdateProductFreezingMembership(MySqlConnection conn, MySqlParameter[] param)
        {
            return Convert.ToDateTime(SqlHelper.ExecuteScalar(conn, S_AC_UPDATEPRODUCTFREEZINGMEMBERSHIP, param));
        }
        /// <summary>
        /// Also runs on a connection without a transaction; a null scalar gives 0 and DBNull throws
        /// InvalidCastException.
        /// </summary>
        public static int Ac_UpdateFutureinactiveMembership(MySqlConnection conn, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(conn, S_AC_UPDATEFUTUREINACTIVEMEMBERSHIP, param));
        }
        /// <summary>
        /// Face templates are serialized into the JSON text like the other tables, so the parameter
        /// can grow large.
        /// </summary>
        public static int Ac_FaceTemplate_Merge(DataTable dtFaceTemplate, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtFaceTemplate.Rows.Count == 0)
            {
                var dr = dtFaceTemplate.NewRow();
                dtFaceTemplate.Rows.Add(dr);
            }
            MySqlParameter[] param = { new MySqlParameter("@Ac_FaceTemplate_TVP", JsonConvert.SerializeObject(dtFaceTemplate)) };
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_FaceTemplate_MERGE, param));
        }
        public static int Ac_FaceImage_Merge(DataTable dtFaceImage, MySqlConnection conn, MySqlTransaction tran)
        {
            if (dtFaceImage.Rows.Count == 0)
            {
                var dr = dtFaceImage.NewRow();
                dtFaceImage.Rows.Add(dr);
            }

            MySqlParameter[] param = { new MySqlParameter("@Ac_FaceImage_TVP", JsonConvert.SerializeObject(dtFaceImage)) };

            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_AC_V2_FaceImage_MERGE, param));
        }


        #endregion

        /// <summary>
        /// Builds two statements joined by '|': a temporary table with one longtext column per
        /// DataTable column, then one multi-row insert. For columns Id and Msg with rows (5,"door")
        /// and (7,"  "), it returns "create temporary table temp_data (`Id` longtext,`Msg` longtext
        /// );|insert into temp_data values('5','door'),('7',null);".
        /// </summary>
        public static string dttoquery(DataTable dt)
        {
            var query = "create temporary table temp_data (";

            var insert_query = "insert into temp_data values";
            // The outer loop walks rows and the inner loop walks columns, so values are appended
            // row by row in column order.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                insert_query = insert_query + "(";
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // The last column closes the row's parentheses and adds a trailing comma, and
                    // during the first row it also closes the column list.
                    if (j == dt.Columns.Count - 1)
                    {
                        // The column list is appended only while the first row is processed, so
                        // each column name appears once.
                        if (i == 0)
                        {
                            query = query + QuoteIdentifier(dt.Columns[j].ColumnName) + " longtext );";
                        }

                        // A DBNull value gives an empty ToString, and whitespace-only text trims
                        // to empty, so both become SQL null.
                        if (string.IsNullOrEmpty(dt.Rows[i][j].ToString().Trim()))
                        {
                            insert_query = insert_query + "null),";
                        }
                        else
                        {
                            // Other values keep their untrimmed ToString text, escaped by
                            // MySqlHelper.EscapeString and wrapped in single quotes. Dates and
                            // decimals take the current culture's format.
                            insert_query = insert_query + "'" + MySqlHelper.EscapeString(dt.Rows[i][j].ToString()) + "'),";
                        }

                    }
                    else
                    {
                        if (i == 0)
                        {
                            query = query + QuoteIdentifier(dt.Columns[j].ColumnName) + " longtext,";
                        }

                        if (string.IsNullOrEmpty(dt.Rows[i][j].ToString().Trim()))
                        {
                            insert_query = insert_query + "null,";
                        }
                        else
                        {
                            insert_query = insert_query + "'" + MySqlHelper.EscapeString(dt.Rows[i][j].ToString()) + "',";
                        }
                    }
                }

            }

            // Drops the trailing comma after the last row tuple and ends the insert with ';'.
            insert_query = insert_query.Substring(0, insert_query.Length - 1) + ";";
            // Ac_ErrorLog_Merge splits this result back into its two statements at the first '|'.
            return query + "|" + insert_query;
        }

        /// <summary>
        /// Wraps a column name in backticks and doubles any backtick inside it, so a`b becomes
        /// `a``b`. A null name gives an empty identifier.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "`" + (name ?? string.Empty).Replace("`", "``") + "`";
        }
    }

}
