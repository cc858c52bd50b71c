/*
 * Business-layer wrappers for schedule reports and lookups. Each public method packs its arguments
 * into a MySqlParameter array and hands it to a matching static ScheduleDAL call.
 * Schedule_details_get_all is the exception: it packs the instance's own inherited schedule
 * properties instead. Results come back in one of four forms: a DataSet, an open MySqlDataReader,
 * a bool derived from the returned rows, or an HTML option string built from a reader. The two
 * Check_..._ToBeSendSMS methods read a validation result and treat an empty first table as the
 * signal to send an SMS.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Net;
using System.Text;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        #region Methods

        #region  Public Methods

        /// <summary>
        /// Returns the DataSet from ScheduleDAL unchanged. The tenant, purpose and date are passed
        /// through as given, so any filtering by currentdate happens in the data layer.
        /// </summary>
        public DataSet Schedule_lastClass_Members(int tenantid, int purposeid, DateTime currentdate)
        {
            MySqlParameter[] arrParam ={                                    
                                        new MySqlParameter("@Tenantid",tenantid),
                                        new MySqlParameter("@PurposeId",purposeid),
                                        new MySqlParameter("@CurrentDate",currentdate),
                                   };


            // The whole DataSet from the data layer is returned without checking its table count,
            // so callers must handle an empty result themselves.
            return ScheduleDAL.Schedule_lastClass_Members(arrParam);
        }

        #region Get Membericon Info by Xref Schedule Id

        /// <summary>
        /// Looks up member icon data for one schedule cross-reference. The long Xref_ScheduleId is
        /// passed without narrowing.
        /// </summary>
        public DataSet Schedule_MemberIconInfo_GetByXREF_ScheduleId(int TenantId , long Xref_ScheduleId)
        {           

            MySqlParameter[] arrParam =
                                   {
                                       new MySqlParameter("@Tenantid", TenantId),
                                       new MySqlParameter("@Xref_ScheduleId", Xref_ScheduleId)
                                   };

            return ScheduleDAL.Schedule_MemberIconInfo_GetByXREF_ScheduleId(arrParam);
        }
        #endregion


        #region Create Class Report 
        /// <summary>
        /// Static, so it needs no instance state. tenantid arrives as a string and is sent as a
        /// string parameter, while pageid stays an int.
        /// </summary>
        public static DataSet proc_ClassReport_GetAll_Filter(string userId,
                                                             string tenantCity,
                                                             string accountManager,
                                                             string tenantid,
                                                             string tenantState,
                                                             int pageid)
        {

            MySqlParameter[] arrParam = { new MySqlParameter("@userId",userId),
                                          new MySqlParameter("@tenantCity",tenantCity),
                                          new MySqlParameter("@accountManager",accountManager),
                                          new MySqlParameter("@tenantid",tenantid),
                                          new MySqlParameter("@tenantState", tenantState),
                                          new MySqlParameter("@pageid",pageid)};

            return ScheduleDAL.proc_ClassReport_GetAll_Filter(arrParam);
        }



        /// <summary>
        /// Pass-through: the caller builds the parameter array, so its names and values must
        /// already match what ScheduleDAL.proc_ClassReport_GetAll_Data expects.
        /// </summary>
        public static DataSet ClassReport_GetAll_Data(MySqlParameter[] param)
        {
            return ScheduleDAL.proc_ClassReport_GetAll_Data(param);
        }
        #endregion

        #region Room Availability
        /// <summary>
        /// Pass-through to ScheduleDAL.Room_TrainerAvailability with a caller-built parameter
        /// array. Nothing is validated here.
        /// </summary>
        public static DataSet RoomTrainerAvailability(MySqlParameter[] param)
        {
            return ScheduleDAL.Room_TrainerAvailability(param);
        }

        #endregion

        #region Schedule_details_get_all
        /// <summary>
        /// Sends every schedule property of this instance in one call. It returns true and
        /// overwrites vguid with the first row's vGuid column only when the first returned table
        /// has rows. Otherwise vguid keeps the caller's value and the method returns false.
        /// </summary>
        public Boolean Schedule_details_get_all(ref string vguid)
        {
            #region MyRegion
            // For the optional text fields (TimeType, VerifiedComments, ClassSubtype, Description,
            // vGuid, RecordType, SessionNature, ClassStatus), an empty string is turned into null,
            // so "" and null reach the database the same way. All other properties are sent as
            // they are.
            MySqlParameter[] arrParam =
                                {
                                       new MySqlParameter("@Xref_ScheduleId",XREF_ScheduleId),
                                       new MySqlParameter("@ScheduleId", ScheduleId),
                                       new MySqlParameter("@HostUserId",HostUserId ),
                                       new MySqlParameter("@PurposeId", PurposeId),
                                       new MySqlParameter("@PurposeName", PurposeName),
                                       new MySqlParameter("@StartDate",StartDate ),
                                       new MySqlParameter("@EndDate", EndDate),
                                       new MySqlParameter("@IsSchedule",IsSchedule ),
                                       new MySqlParameter("@UpdatedDate", UpdatedDate),
                                       new MySqlParameter("@UpdatedBy",UpdatedBy ),
                                       new MySqlParameter("@IsAllDay",IsAllDay ),
                                       new MySqlParameter("@Comments",Comments ),
                                       new MySqlParameter("@CompanyId", CompanyId),
                                       new MySqlParameter("@IsMember",IsMember ),
                                       new MySqlParameter("@TenantId",TenantId ),
                                       new MySqlParameter("@TenantName",TenantName ),
                                       new MySqlParameter("@ParentId",ParentId ),
                                       new MySqlParameter("@guid",guid ),
                                       new MySqlParameter("@Title", Title),
                                       new MySqlParameter("@CancellationReason",CancellationReason ),
                                       new MySqlParameter("@RoomId",RoomId ),
                                       new MySqlParameter("@RoomName", RoomName),

                                       new MySqlParameter("@TrackMode",TrackMode ),
                                       new MySqlParameter("@MachineId", MachineId),
                                       new MySqlParameter("@MachineTime",MachineTime ),
                                       new MySqlParameter("@ServerTime", ServerTime),
                                       new MySqlParameter("@TimeType", string.IsNullOrEmpty(TimeType)? null : TimeType),
                                       new MySqlParameter("@MachineTimeVerifiedby", MachineTimeVerifiedBy),
                                       new MySqlParameter("@VerifiedTime",VerifiedTime ),
                                       new MySqlParameter("@VerifiedComments",string.IsNullOrEmpty(VerifiedComments)? null : VerifiedComments ),
                                       new MySqlParameter("@ClassSubtype",string.IsNullOrEmpty(ClassSubtype)? null :ClassSubtype ),
                                       new MySqlParameter("@ClassSubId", ClassSubId),
                                       new MySqlParameter("@Description", string.IsNullOrEmpty(Description)? null : Description),
                                       new MySqlParameter("@vGuid", string.IsNullOrEmpty(vGuid)? null : vGuid),
                                       new MySqlParameter("@MAXCapacity", MAXCapacity),
                                       new MySqlParameter("@MAXWaitList", MAXWaitList),
                                       new MySqlParameter("@RecordType",string.IsNullOrEmpty(RecordType)? null : RecordType),
                                       new MySqlParameter("@IsRecurring",IsRecurring ),
                                       new MySqlParameter("@SessionNature",string.IsNullOrEmpty(SessionNature)? null : SessionNature),
                                       new MySqlParameter("@ClassStatus",string.IsNullOrEmpty(ClassStatus) ? null : ClassStatus),
                                       
                                   };
            #endregion
            DataTable dt = new DataTable();
            // Tables[0] is read directly and outside any try block, so a result with no tables
            // throws to the caller. The DataTable created on the line above is simply replaced.
            dt = ScheduleDAL.Schedule_details_get_all(arrParam).Tables[0];
            Boolean result = false;
            if (dt.Rows.Count > 0)
            {
                // Only the first row is used. For example, if two rows come back, the second row's
                // vGuid is ignored.
                vguid = dt.Rows[0]["vGuid"].ToString();
                result = true;
            }
            return result;
        }
        #endregion Schedule_details_get_all

        #region SCHEDULE_PURPOSE

        /// <summary>
        /// Builds the inner HTML of a purpose dropdown for the tenant. It always starts with a
        /// "Select" option whose value is -1.
        /// </summary>
        public string  Schedule_Purpose_ByTenantid(int tenantid)
        {

            StringBuilder strpur = new StringBuilder();
            MySqlDataReader reader = null;
            try
            {
                // A fresh ScheduleBLL carries the TenantId for the reader call, so this instance's
                // own properties are left untouched.
                ScheduleBLL objschedule = new ScheduleBLL();
                objschedule.TenantId = Convert.ToInt32(tenantid);

                reader = objschedule.Schedule_Purpose_GetByTenantId();
                // The list is started before the loop. If a row throws partway through, the catch
                // still lets the options appended so far be returned. An exception before this
                // point leaves the builder empty, so an empty string is returned.
                strpur = new StringBuilder("<option value='-1'>Select</option>");
                while (reader.Read())
                {
                    // A purpose is listed only if its Status, trimmed and compared
                    // case-insensitively, equals "active" and its showonweb column converts to
                    // true. FutureDateTill goes into a cancreatetill attribute as an int.
                    // PurposeId and PurposeName are HTML-encoded before being written into the
                    // markup.
                    if (reader["Status"].ToString().Trim().ToLower() == "active" && Convert.ToBoolean(reader["showonweb"]))
                        strpur.Append("<option cancreatetill='" + Convert.ToInt32(reader["FutureDateTill"]) + "' value='" + WebUtility.HtmlEncode(Convert.ToString(reader["PurposeId"])) + "'>" + WebUtility.HtmlEncode(Convert.ToString(reader["PurposeName"])) + "</option>");
                }

                // The reader is closed here on success, and in the finally block after an exception.
                reader.Close();


            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers get a string back rather than an
                // exception.
                FFErrorLog.LogError(ex);
                
            }
            finally
            {
                // Closes the reader if an exception left it open. The IsClosed check avoids a
                // second Close after the normal path has already closed it.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
            return strpur.ToString();
        }

        #endregion SCHEDULE_PURPOSE

        #region GetAppointmentMemberData_forweb
        /// <summary>
        /// Used to get the member details for appointment calender.
        /// </summary>
        /// <param name="tenantid"></param>
        /// <param name="contactno"></param>
        /// <param name="regid"></param>
        public MySqlDataReader GetAppointmentMemberData_forweb(int tenantid, string contactno,string regid)
        {
            // The reader returned by ScheduleDAL is handed back still open. The caller owns it and
            // has to close it.
            MySqlParameter[] param = { 
                    new MySqlParameter("@Tenantid",tenantid),
                    new MySqlParameter("@ContactNo",contactno),
                    new MySqlParameter("@Regid",regid)};

            return AldeRix.VelneVik.ScheduleDAL.Schedule_WebAppointment_GetMemberDetails(param); ;
        }
        #endregion

        /// <summary>
        /// Returns true only when the validation result has at least one table and the first table
        /// has no rows. Any exception, or a result with no tables, yields false, so a failed check
        /// never signals an SMS.
        /// </summary>
        public bool Check_Appointment_ToBeSendSMS(long _Xref_ScheduleId,int _TenantId,DateTime? _Startdate,DateTime? _EndDate, int _RoomId,int? _HostuserId,string _MemberIds,string _StatusIds)
        {
            bool _SendSms = false;
            try
            {
                // The nullable start date, end date and host user id are passed as they are.
                // MemberIds and StatusIds are sent as single string values.
                MySqlParameter[] param = { new MySqlParameter("@Xref_ScheduleId",_Xref_ScheduleId),
                                            new MySqlParameter("@TenantId",_TenantId),
                                            new MySqlParameter("@StartDate",_Startdate),
                                            new MySqlParameter("@EndDate",_EndDate),
                                            new MySqlParameter("@RoomId",_RoomId),
                                            new MySqlParameter("@HostUserid",_HostuserId),
                                            new MySqlParameter("@Memberids",_MemberIds),
                                            new MySqlParameter("@StatusIds",_StatusIds)};

                DataSet ds = new DataSet();
                ds =AldeRix.VelneVik.ScheduleDAL.Schedule_Validate_ChangeIn_Appointment(param);

                if (ds.Tables.Count > 0)
                {
                    // An empty first table is the condition for sending. For example, a result
                    // whose first table holds one row returns false.
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        _SendSms = true;
                    }
                }
            }
            catch (Exception)
            {
                _SendSms = false;
            }

            return _SendSms;
        }

        /// <summary>
        /// Same decision as Check_Appointment_ToBeSendSMS, but it uses the class validation call.
        /// It also hands the recipient table back through DtSendSmsTo.
        /// </summary>
        public bool Check_Class_ToBeSendSMS(long _Xref_ScheduleId, int _TenantId, DateTime? _Startdate, DateTime? _EndDate, int _RoomId, int? _HostuserId, string _MemberIds, string _StatusIds,ref DataTable DtSendSmsTo)
        {
            bool _SendSms = false;
            try
            {
                MySqlParameter[] param = { new MySqlParameter("@Xref_ScheduleId",_Xref_ScheduleId),
                                            new MySqlParameter("@TenantId",_TenantId),
                                            new MySqlParameter("@StartDate",_Startdate),
                                            new MySqlParameter("@EndDate",_EndDate),
                                            new MySqlParameter("@RoomId",_RoomId),
                                            new MySqlParameter("@HostUserid",_HostuserId),
                                            new MySqlParameter("@Memberids",_MemberIds),
                                            new MySqlParameter("@StatusIds",_StatusIds)};

                DataSet ds = new DataSet();
                ds =AldeRix.VelneVik.ScheduleDAL.Schedule_Validate_ChangeIn_Class(param);

                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        _SendSms = true;
                    }
                    // This reads the second table even when the first has rows. If only one table
                    // comes back, the access throws, the catch returns false, and DtSendSmsTo
                    // keeps the caller's value.
                    DtSendSmsTo = ds.Tables[1];
                }
            }
            catch (Exception)
            {
                // Exceptions are not logged here, unlike Schedule_Purpose_ByTenantid. The failure
                // only shows up as a false result.
                _SendSms = false;
            }

            return _SendSms;
        }

        #endregion Public Methods

        #endregion Methods

    }
}
