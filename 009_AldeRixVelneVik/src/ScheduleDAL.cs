using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Data access for schedules, appointments and classes. Each method runs the stored procedure
    /// of its own name; methods that take a transaction run inside the caller's unit of work.
    /// </summary>
    public class ScheduleDAL : DataProvider
    {
        #region Constant

        /// <summary>
        /// Each constant must equal a stored procedure name in the database. The _New and plain
        /// variants name different procedures, not versions of one.
        /// </summary>
        private const string S_PROC_SCHEDULE_GETFOLLOWING = "Schedule_GetFollowing";
        private const string S_PROC_SCHEDULE_HISTORY_GETBYHISTORYID = "Schedule_History_GetByHistoryId";
        private const string S_PROC_SCHEDULE_HISTORY_GETBYXREF_SCHEDULEID = "Schedule_History_GetByXREF_ScheduleId";
        private const string S_PROC_SCHEDULE_USERS_BYAPPOINTMENT = "Schedule_Users_ByAppointment";
        private const string S_PROC_SCHEDULE_PURPOSE_BYAPPOINTMENT = "Schedule_Purpose_ByAppointment";
        private const string S_PROC_SCHEDULE_GETSCHEDULE_BYMEMBER = "Schedule_GetSchedule_ByMember";
        private const string S_PROC_SCHEDULE_PURPOSE_GETBYXREF_SCHEDULEID = "Schedule_Purpose_GetByXref_ScheduleId";
        private const string S_PROC_SCHEDULE_CANCREATEAPPOINTMENT_NEW = "Schedule_CanCreateAppointment_New";
        private const string S_PROC_SCHEDULE_APPOINTMENT_UPDATECHARGED = "Schedule_Appointment_Updatecharged";
        private const string S_PROC_SCHEDULE_MEMBERAPPOINTMENTSTATUS_UPDATE = "Schedule_MemberAppointmentStatus_Update";
        private const string S_PROC_SCHEDULE_CALANDER_FV_GETMEMBERLIST = "Schedule_Calander_FV_GetMemberList";
        private const string S_PROC_SCHEDULE_ISMANUALSTATUSUPDATEDISALLOWED = "Schedule_IsManualStatusUpdateDisallowed";
        private const string S_PROC_SCHEDULE_LASTCLASS_MEMBERS = "Schedule_lastClass_Members";
        private const string S_PROC_SCHEDULE_MEMBERICONINFO_GETBYXREF_SCHEDULEID = "Schedule_MemberIconInfo_GetByXREF_ScheduleId";
        private const string S_PROC_PROC_CLASSREPORT_GETALL_FILTER = "proc_ClassReport_GetAll_Filter";
        private const string S_PROC_PROC_CLASSREPORT_GETALL_DATA = "proc_ClassReport_GetAll_Data";
        private const string S_PROC_ROOM_TRAINERAVAILABILITY = "Room_TrainerAvailability";
        private const string S_PROC_SCHEDULE_DETAILS_GET_ALL = "Schedule_details_get_all";
        private const string S_PROC_SCHEDULE_WEBAPPOINTMENT_GETMEMBERDETAILS = "Schedule_WebAppointment_GetMemberDetails";
        private const string S_PROC_SCHEDULE_VALIDATE_CHANGEIN_APPOINTMENT = "Schedule_Validate_ChangeIn_Appointment";
        private const string S_PROC_SCHEDULE_VALIDATE_CHANGEIN_CLASS = "Schedule_Validate_ChangeIn_Class";
        private const string S_PROC_DTGETSESSIONOWNERDAL = "dtgetsessionownerDAL";
        private const string S_PROC_VALIDATE_CANCELONBEFORE_IN_MINUTE_SETTING = "Validate_cancelonbefore_in_minute_setting";
        private const string S_PROC_SCHEDULE_VALIDATEAPPINTMENT = "Schedule_ValidateAppintment";
        private const string S_PROC_SCHEDULE_CANCREATEAPPOINTMENT = "Schedule_CanCreateAppointment";
        private const string S_PROC_SCHEDULE_BASEMEMBERSHIP_GETALL_WCREATE = "Schedule_BaseMembership_GetAll_WCreate";
        private const string S_PROC_GETRECURRINGSCHEDULES = "GetRecurringSchedules";
        private const string S_PROC_GETSCHEDULESLIST = "GetSchedulesList";
        private const string S_PROC_GETSCHEDULESBYID = "GetSchedulesById";
        private const string S_PROC_CLASS_STATUS_UPDATE = "Class_Status_Update";
        private const string S_PROC_TRAINER_COMMISSION_UPDATE = "Trainer_Commission_Update";
        private const string S_PROC_CLASS_STATUS_UPDATE_CANCELLED = "Class_Status_Update_Cancelled";
        private const string S_PROC_SCHEDULE_PURPOSE_GETBYID = "Schedule_Purpose_GetById";
        private const string S_PROC_SCHEDULE_PURPOSE_GETBYCOMPANYID = "Schedule_Purpose_GetByCompanyId";
        private const string S_PROC_SCHEDULE_PURPOSE_GETBYTENANTID = "Schedule_Purpose_GetByTenantId";
        private const string S_PROC_SCHEDULE_HISTORY_GETDATES = "Schedule_History_GetDates";
        private const string S_PROC_SCHEDULE_GETSCHEDULE = "Schedule_GetSchedule";
        private const string S_PROC_SCHEDULE_GETSCHEDULE_NEW = "Schedule_GetSchedule_New";
        private const string S_PROC_SCHEDULE_GETSCHEDULE_LIST = "Schedule_GetSchedule_List";
        private const string S_PROC_SCHEDULE_INSERT = "Schedule_Insert";
        private const string S_PROC_SCHEDULE_UPDATE = "Schedule_Update";
        private const string S_PROC_SCHEDULE_RECURRING_INSERT = "Schedule_Recurring_Insert";
        private const string S_PROC_SCHEDULE_RECURRING_UPDATE = "Schedule_Recurring_Update";
        private const string S_PROC_SCHEDULEXREF_USERS_RECURRING_INSERT = "ScheduleXRef_Users_Recurring_Insert";
        private const string S_PROC_SCHEDULEXREF_USERS_RECURRING_UPDATE = "ScheduleXRef_Users_Recurring_Update";
        private const string S_PROC_SCHEDULEXREF_MEMBERS_RECURRING_INSERT = "ScheduleXref_Members_Recurring_Insert";
        private const string S_PROC_SCHEDULEXREF_MEMBERS_RECURRING_UPDATE = "ScheduleXref_Members_Recurring_Update";
        private const string S_PROC_SCHEDULE_ISOVERLAPPING = "Schedule_IsOverLapping";
        private const string S_PROC_SCHEDULE_PURPOSE_GETBYPURPOSEID = "Schedule_Purpose_GetByPurposeId";
        private const string S_PROC_SCHEDULEXREF_MEMBERS_GETALL = "ScheduleXref_Members_GetAll";
        private const string S_PROC_BLOCKAPPOINTMENTSLOT = "BlockAppointmentSlot";
        private const string S_PROC_BLOCKAPPOINTMENTSLOT_APPOINTMENTWITH = "BlockAppointmentSlot_AppointmentWith";
        private const string S_PROC_BLOCKAPPOINTMENTSLOT_ROOM = "BlockAppointmentSlot_Room";
        private const string S_PROC_SCHEDULE_GETBYXREF_SCHEDULEID_VALIDATE = "Schedule_GetByXREF_ScheduleId_Validate";
        private const string S_PROC_DELAIEDPAYMENTMEMBERLIST_GETALL = "DelaiedPaymentMemberList_GetAll";
        private const string S_PROC_DELAIEDPAYMENTMEMBERLIST_UPDATEBOOKEDINFO = "DelaiedPaymentMemberList_UpdateBookedInfo";
        private const string S_PROC_REPEATSUMMARY_UPDATE = "RepeatSummary_update";
        private const string S_PROC_INTIMATIONDATE_UPDATE_BULK_RECURSIVE = "IntimationDate_Update_Bulk_Recursive";
        private const string S_PROC_AUTOMATED_WAITLIST_UPGRADE = "Automated_WaitList_Upgrade";
        private const string S_PROC_COMMISION_STATUS_UPDATE = "Commision_Status_Update";
        private const string S_PROC_SCHEDULE_LIVEDATA_UPDATE = "Schedule_LiveData_Update";
        private const string S_PROC_SCHEDULE_OTHERDATA_UPDATE = "Schedule_OtherData_Update";
        private const string S_PROC_SCHEDULE_GETBYXREF_SCHEDULEID = "Schedule_GetByXREF_ScheduleId";
        private const string S_PROC_COMMISION_STATUS_UPDATE_BULK = "Commision_Status_Update_bulk";
        private const string S_PROC_SCHEDULEXREF_USERS_INSERT = "ScheduleXRef_Users_Insert";
        private const string S_PROC_SCHEDULEXREF_USERS_UPDATE = "ScheduleXref_Users_Update";
        private const string S_PROC_SCHEDULEXREF_MEMBERS_INSERT = "ScheduleXref_Members_Insert";
        private const string S_PROC_SCHEDULEXREF_MEMBERS_UPDATE = "ScheduleXref_Members_Update";
        private const string S_PROC_SCHEDULE_BASEMEMBERSHIP_GETALL = "Schedule_BaseMembership_GetAll";

        #endregion

        #region Public Functions

        /// <summary>
        /// The caller owns the returned reader and must dispose it once the rows are read. Its
        /// connection stays busy until then.
        /// </summary>
        public static MySqlDataReader Schedule_GetFollowing(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_GETFOLLOWING, param);
        }

        public static MySqlDataReader Schedule_History_GetByHistoryId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_HISTORY_GETBYHISTORYID, param);
        }

        public static MySqlDataReader Schedule_History_GetByXREF_ScheduleId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_HISTORY_GETBYXREF_SCHEDULEID, param);
        }

        public static MySqlDataReader Schedule_Users_ByAppointment(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_USERS_BYAPPOINTMENT, param);
        }

        public static MySqlDataReader Schedule_Purpose_ByAppointment(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_PURPOSE_BYAPPOINTMENT, param);
        }

        public static MySqlDataReader Schedule_GetSchedule_ByMember(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_GETSCHEDULE_BYMEMBER, param);
        }

        public static MySqlDataReader Schedule_Purpose_GetByXref_ScheduleId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_PURPOSE_GETBYXREF_SCHEDULEID, param);
        }

        /// <summary>
        /// Runs on its own connection outside any transaction. Under the default isolation it
        /// cannot see rows another transaction has written but not committed, so use the overload
        /// below from inside one.
        /// </summary>
        public static MySqlDataReader Schedule_CanCreateAppointment_New(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_CANCREATEAPPOINTMENT_NEW, param);
        }

        /// <summary>
        /// Runs on the transaction's connection and sees its uncommitted rows. MySQL allows one
        /// open reader per connection, so this reader must be closed before the next command on the
        /// same transaction.
        /// </summary>
        public static MySqlDataReader Schedule_CanCreateAppointment_New(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteReader(tran, S_PROC_SCHEDULE_CANCREATEAPPOINTMENT_NEW, param);
        }

        /// <summary>
        /// Returns the affected-row count. The change is kept only when the caller commits tran.
        /// </summary>
        public static int Schedule_Appointment_Updatecharged(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_PROC_SCHEDULE_APPOINTMENT_UPDATECHARGED, param);
        }

        /// <summary>
        /// No row (null) becomes 0 through Convert.ToInt64. A NULL value (DBNull) throws
        /// InvalidCastException.
        /// </summary>
        public static long Schedule_MemberAppointmentStatus_Update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULE_MEMBERAPPOINTMENTSTATUS_UPDATE, param));
        }

        public static MySqlDataReader Schedule_Calander_FV_GetMemberList(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_CALANDER_FV_GETMEMBERLIST, param);
        }

        /// <summary>
        /// Convert.ToBoolean maps 1 to true, 0 to false and a missing row (null) to false, so no
        /// answer reads as allowed. A NULL value (DBNull) throws.
        /// </summary>
        public static bool Schedule_IsManualStatusUpdateDisallowed(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToBoolean(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULE_ISMANUALSTATUSUPDATEDISALLOWED, param));
        }

        /// <summary>
        /// Returns every result set of the procedure fully read, so no reader has to be disposed.
        /// Callers index Tables by position.
        /// </summary>
        public static DataSet Schedule_lastClass_Members(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULE_LASTCLASS_MEMBERS, param);
        }

        public static DataSet Schedule_MemberIconInfo_GetByXREF_ScheduleId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULE_MEMBERICONINFO_GETBYXREF_SCHEDULEID, param);
        }

        public static DataSet proc_ClassReport_GetAll_Filter(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_PROC_CLASSREPORT_GETALL_FILTER, param);
        }

        public static DataSet proc_ClassReport_GetAll_Data(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_PROC_CLASSREPORT_GETALL_DATA, param);
        }

        public static DataSet Room_TrainerAvailability(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_ROOM_TRAINERAVAILABILITY, param);
        }

        public static DataSet Schedule_details_get_all(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULE_DETAILS_GET_ALL, param);
        }

        public static MySqlDataReader Schedule_WebAppointment_GetMemberDetails(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_WEBAPPOINTMENT_GETMEMBERDETAILS, param);
        }

        public static DataSet Schedule_Validate_ChangeIn_Appointment(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULE_VALIDATE_CHANGEIN_APPOINTMENT, param);
        }

        public static DataSet Schedule_Validate_ChangeIn_Class(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULE_VALIDATE_CHANGEIN_CLASS, param);
        }

        public static DataTable dtgetsessionownerDAL(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_DTGETSESSIONOWNERDAL, param).Tables[0];
        }

        /// <summary>
        /// Read inside tran, so the check sees what earlier steps of the same transaction wrote.
        /// </summary>
        public static DataTable Validate_cancelonbefore_in_minute_setting(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(tran, S_PROC_VALIDATE_CANCELONBEFORE_IN_MINUTE_SETTING, param).Tables[0];
        }

        public static MySqlDataReader Schedule_ValidateAppintment(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_VALIDATEAPPINTMENT, param);
        }

        public static MySqlDataReader Schedule_CanCreateAppointment(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_CANCREATEAPPOINTMENT, param);
        }

        public static MySqlDataReader Schedule_BaseMembership_GetAll_WCreate(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_BASEMEMBERSHIP_GETALL_WCREATE, param);
        }

        public static DataSet GetRecurringSchedules(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETRECURRINGSCHEDULES, param);
        }

        public static DataSet GetSchedulesList(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETSCHEDULESLIST, param);
        }

        public static DataSet GetSchedulesById(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_GETSCHEDULESBYID, param);
        }

        public static long Class_Status_Update(MySqlTransaction tran, MySqlParameter[] param)
        {
            // Changes the class status inside tran. No row yields 0, a NULL value throws, and
            // nothing is kept until the caller commits.
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_CLASS_STATUS_UPDATE, param));
        }

        /// <summary>
        /// Runs on its own connection with autocommit, outside any caller transaction, and returns
        /// the first result set.
        /// </summary>
        public static DataTable Trainer_Commission_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_TRAINER_COMMISSION_UPDATE, param).Tables[0];
        }

        /// <summary>
        /// Convert.ToString turns both null and DBNull into an empty string, so callers never get
        /// null back.
        /// </summary>
        public static string Class_Status_Update_Cancelled(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToString(SqlHelper.ExecuteScalar(tran, S_PROC_CLASS_STATUS_UPDATE_CANCELLED, param));
        }

        public static MySqlDataReader Schedule_Purpose_GetById(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_PURPOSE_GETBYID, param);
        }

        public static MySqlDataReader Schedule_Purpose_GetByCompanyId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_PURPOSE_GETBYCOMPANYID, param);
        }

        public static MySqlDataReader Schedule_Purpose_GetByTenantId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_PURPOSE_GETBYTENANTID, param);
        }

        public static MySqlDataReader Schedule_History_GetDates(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_HISTORY_GETDATES, param);
        }

        public static MySqlDataReader Schedule_GetSchedule(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_GETSCHEDULE, param);
        }

        public static MySqlDataReader Schedule_GetSchedule_New(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_GETSCHEDULE_NEW, param);
        }

        public static MySqlDataReader Schedule_GetSchedule_List(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_GETSCHEDULE_LIST, param);
        }

        /// <summary>
        /// The procedure's result comes back as reader rows on tran's connection. Close the reader
        /// before the next call on tran, for example ScheduleXRef_Users_Insert.
        /// </summary>
        public static MySqlDataReader Schedule_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(tran, S_PROC_SCHEDULE_INSERT, param);
        }

        /// <summary>
        /// The scalar result becomes a long. No row gives 0, and a NULL value throws.
        /// </summary>
        public static long Schedule_Update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULE_UPDATE, param));
        }

        public static MySqlDataReader Schedule_Recurring_Insert(MySqlTransaction tran, string data)
        {
            // The whole batch goes as one string in @data, so one call and one round trip carry
            // every row. The procedure parses the text, so its layout must match what the
            // procedure expects.
            MySqlParameter[] param = { new MySqlParameter("@data", data) };
            return SqlHelper.ExecuteReader(tran, S_PROC_SCHEDULE_RECURRING_INSERT, param);
        }

        public static MySqlDataReader Schedule_Recurring_Update(MySqlTransaction tran, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@data", data) };
            return SqlHelper.ExecuteReader(tran, S_PROC_SCHEDULE_RECURRING_UPDATE, param);
        }

        public static long ScheduleXRef_Users_Recurring_Insert(MySqlTransaction tran, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_USERS_RECURRING_INSERT, param));
        }

        public static long ScheduleXRef_Users_Recurring_Update(MySqlTransaction tran, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_USERS_RECURRING_UPDATE, param));
        }

        public static long ScheduleXref_Members_Recurring_Insert(MySqlTransaction tran, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_MEMBERS_RECURRING_INSERT, param));
        }

        public static long ScheduleXref_Members_Recurring_Update(MySqlTransaction tran, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_MEMBERS_RECURRING_UPDATE, param));
        }

        /// <summary>
        /// Reads on its own connection, so it sees only committed rows and is not part of any
        /// caller's transaction.
        /// </summary>
        public static MySqlDataReader Schedule_IsOverLapping(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_ISOVERLAPPING, param);
        }

        public static DataSet Schedule_Purpose_GetByPurposeId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULE_PURPOSE_GETBYPURPOSEID, param);
        }

        public static DataTable ScheduleXref_Members_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULEXREF_MEMBERS_GETALL, param).Tables[0];
        }

        /// <summary>
        /// BlockAppointmentSlot and _AppointmentWith return the first table only, while _Room
        /// returns the whole DataSet.
        /// </summary>
        public static DataTable BlockAppointmentSlot(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_BLOCKAPPOINTMENTSLOT, param).Tables[0];
        }

        public static DataTable BlockAppointmentSlot_AppointmentWith(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_BLOCKAPPOINTMENTSLOT_APPOINTMENTWITH, param).Tables[0];
        }

        public static DataSet BlockAppointmentSlot_Room(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_BLOCKAPPOINTMENTSLOT_ROOM, param);
        }

        public static DataSet Schedule_GetByXREF_ScheduleId_Validate(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_SCHEDULE_GETBYXREF_SCHEDULEID_VALIDATE, param);
        }

        public static DataSet DelaiedPaymentMemberList_GetAll(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_DELAIEDPAYMENTMEMBERLIST_GETALL, param);
        }

        /// <summary>
        /// Each of these non-query calls autocommits on its own connection and returns the
        /// affected-row count.
        /// </summary>
        public static int DelaiedPaymentMemberList_UpdateBookedInfo(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_DELAIEDPAYMENTMEMBERLIST_UPDATEBOOKEDINFO, param);
        }

        public static int RepeatSummary_update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_REPEATSUMMARY_UPDATE, param);
        }

        public static int IntimationDate_Update_Bulk_Recursive(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_INTIMATIONDATE_UPDATE_BULK_RECURSIVE, param);
        }

        /// <summary>
        /// Returns the first table. It runs on its own connection, so whatever it changes commits
        /// at once.
        /// </summary>
        public static DataTable Automated_WaitList_Upgrade(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_AUTOMATED_WAITLIST_UPGRADE, param).Tables[0];
        }

        /// <summary>
        /// This single form runs outside any transaction. Commision_Status_Update_bulk below runs
        /// the batch inside the caller's transaction instead.
        /// </summary>
        public static int Commision_Status_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_COMMISION_STATUS_UPDATE, param);
        }

        public static int Schedule_LiveData_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_SCHEDULE_LIVEDATA_UPDATE, param);
        }

        public static int Schedule_OtherData_Update(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(GetConnection(), S_PROC_SCHEDULE_OTHERDATA_UPDATE, param);
        }

        public static MySqlDataReader Schedule_GetByXREF_ScheduleId(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_GETBYXREF_SCHEDULEID, param);
        }

        /// <summary>
        /// This overload sees the transaction's uncommitted changes, and its reader must be closed
        /// before tran runs another command.
        /// </summary>
        public static MySqlDataReader Schedule_GetByXREF_ScheduleId(MySqlParameter[] param, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteReader(tran, S_PROC_SCHEDULE_GETBYXREF_SCHEDULEID, param);
        }

        public static long Commision_Status_Update_bulk(MySqlTransaction tran, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_COMMISION_STATUS_UPDATE_BULK, param));
        }

        /// <summary>
        /// The rows of one schedule arrive as a JSON array (one object per row, keyed by column).
        /// </summary>
        public static long ScheduleXRef_Users_Insert(MySqlTransaction tran, long ScheduleId, string data)
        {
            // ScheduleId travels as its own parameter beside the JSON rows in @data.
            MySqlParameter[] param = { new MySqlParameter("@ScheduleId", ScheduleId), new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_USERS_INSERT, param));
        }

        public static long ScheduleXref_Users_Update(MySqlTransaction tran, long ScheduleId, long Xref_ScheduleId, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@ScheduleId", ScheduleId), new MySqlParameter("@Xref_ScheduleId", Xref_ScheduleId), new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_USERS_UPDATE, param));
        }

        public static long ScheduleXref_Members_Insert(MySqlTransaction tran, long ScheduleId, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@ScheduleId", ScheduleId), new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_MEMBERS_INSERT, param));
        }

        public static long ScheduleXref_Members_Update(MySqlTransaction tran, long ScheduleId, long Xref_ScheduleId, string data)
        {
            MySqlParameter[] param = { new MySqlParameter("@ScheduleId", ScheduleId), new MySqlParameter("@Xref_ScheduleId", Xref_ScheduleId), new MySqlParameter("@data", data) };
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_SCHEDULEXREF_MEMBERS_UPDATE, param));
        }

        public static MySqlDataReader Schedule_BaseMembership_GetAll(long XREF_ScheduleId, int MemberId)
        {
            // MySqlParameter infers its type from the value, so the long XREF_ScheduleId goes as a
            // 64-bit integer and the int MemberId as a 32-bit one.
            MySqlParameter[] param = { new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId), new MySqlParameter("@MemberId", MemberId) };
            return SqlHelper.ExecuteReader(GetConnection(), S_PROC_SCHEDULE_BASEMEMBERSHIP_GETALL, param);
        }

        /// <summary>
        /// Runs the same query inside tran. Close the reader before the next command on that
        /// transaction.
        /// </summary>
        public static MySqlDataReader Schedule_BaseMembership_GetAll(long XREF_ScheduleId, int MemberId, MySqlTransaction tran)
        {
            MySqlParameter[] param = { new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId), new MySqlParameter("@MemberId", MemberId) };
            return SqlHelper.ExecuteReader(tran, S_PROC_SCHEDULE_BASEMEMBERSHIP_GETALL, param);
        }

        #endregion
    }
}
