/*
 * Handles the booking side of schedules: it sends push notifications for added members, checks
 * class capacity per booking channel, validates a member's appointment creation and cancellation
 * cutoff, and wraps schedule queries. The methods take most of their input from instance
 * properties inherited from Schedule, such as TenantId, XREF_ScheduleId, LoggedInUser and the
 * Multi* filters, so callers must set those first. The validation steps also use the instance's
 * `tran`, which keeps those queries inside the caller's current transaction. Query wrappers pass
 * their MySqlParameter arrays to ScheduleDAL and rethrow any failure, while the validation methods
 * turn failures into messages or flags.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using PRITANIX;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using System.Collections;
using System.Net.Mail;
using System.Data.Odbc;
using System.Web.UI;
using AldeRix.QuavoLin.Api;
using NORROFEN;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        public string UserLanguage = "en-US";
        
        public string VirtualUrl = "~/MemberAppointmentFullView.aspx";

        public bool ValidateDelayPaymentCreation = true;
        public bool isapirequest = false;
        /// <summary>
        /// Sends one AWSDAL notification per row, using the row's MemberId and PurposeName. A null
        /// or empty table sends nothing. The try sits outside the loop, so an exception on one row
        /// also skips every row after it.
        /// </summary>
        public void SendNotification(DataTable dt)
        {
            try
            {
                string res = "";
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            ApiNotification notification = new ApiNotification();
                            notification.memberid = dt.Rows[i]["MemberId"].ToString();
                            notification.subject = dt.Rows[i]["PurposeName"].ToString();
                            // The GCM entry's value is itself a JSON string embedded in the outer
                            // JSON, which is why its quotes are escaped twice. For PurposeName
                            // "Yoga" the default text reads "You have added in Yoga class."
                            notification.message = "{\n\"default\": \"You have added in " + dt.Rows[i]["PurposeName"].ToString() + " class.\"  , \n\"GCM\": \"{ \\\"data\\\": { \\\"message\\\": \\\"You  have added in " + dt.Rows[i]["PurposeName"].ToString() + " class.  \\\",  \\\"priority\\\": 1    } }\"\n}";
                            res = AWSDAL.SendNotification(notification);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("SendNotification", e.Message);
            }
        }

        /// <summary>
        /// Returns whether another attendee fits under the limit for the booking channel. That
        /// limit is a percentage of MAXCapacity plus MAXWaitList. A limit of zero or less, an
        /// unrecognised protocol, or any exception all yield true. The tenantId argument is not
        /// read here.
        /// </summary>
        public bool IsClassAvailable(long appointmentid, int tenantId, string protocol)
        {            
            bool res = false;
            try
            {

                // Schedule_GetByXREF_ScheduleId reads the id from the instance, so it is assigned
                // first. The instance keeps this value after the call returns.
                this.XREF_ScheduleId = appointmentid;
                Schedule objSchedule = Schedule_GetByXREF_ScheduleId();
                int scheduleLimit = 0;                
                // Protocol is matched after trimming and lowercasing. Any other value leaves
                // scheduleLimit at 0, which leads to the unrestricted branch.
                switch (protocol.ToLower().Trim())
                {
                    case "web":                       
                        scheduleLimit = objSchedule.BookingWithWeb;
                        break;
                    case "device":
                        scheduleLimit = objSchedule.BookingWithDevice;
                        break;
                    case "mobile":                        
                        scheduleLimit = objSchedule.BookingWithMobile;
                        break;
                }
                if (scheduleLimit> 0)
                {                    
                    int classcapacitypercentage = Convert.ToInt32(objSchedule.MAXCapacity) + Convert.ToInt32(objSchedule.MAXWaitList);
                    DataTable dt = Api.Class.AttendeesByClass_Get(appointmentid);
                    decimal capacitycalculation;
                    capacitycalculation = 0;
                    // Dividing by 100m keeps the fraction for the ceiling below. Example: limit
                    // 50, capacity 20 and wait list 5 give 50 * 25 / 100 = 12.5. The ceiling is
                    // 13, so the class is available while it has 12 or fewer attendee rows.
                    capacitycalculation = (scheduleLimit * classcapacitypercentage) / 100m;
                    // A null attendee table makes the class unavailable.
                    if (dt != null && Math.Ceiling(capacitycalculation) > dt.Rows.Count)
                    {
                        res = true;
                    }
                    else
                    {
                        res = false;
                    }
                }
                else
                {
                    res = true;
                }
            }
            catch(Exception ex)
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Looks up session owners from TenantId, PurposeId, MultiMemberId, StartDate and
        /// LoggedInUser. StartDate must have a value, because reading .Value on a null StartDate
        /// throws. .DateTime drops the offset part.
        /// </summary>
        public DataTable dtgetsessionownerBLL()
        {
            DataTable dt = new DataTable();
            try
            {
                MySqlParameter[] param = 
                {                
                new MySqlParameter("@Tenantid",TenantId),
                 new MySqlParameter("@purposeid",PurposeId),
                  new MySqlParameter("@memberid",MultiMemberId),
                  new MySqlParameter("@currentDate",StartDate.Value.DateTime),
                 new MySqlParameter("@userid", LoggedInUser)               
                };
                dt = ScheduleDAL.dtgetsessionownerDAL(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Sets errormessage when cancelling would fall inside the schedule's cancel-before window,
        /// and leaves it untouched otherwise. The check runs only for the "mobileapp" track mode or
        /// when the user's setting does not allow cancelling in the restricted period.
        /// </summary>
        private void Validate_cancelonbefore_in_minute_setting(long xref_scheduleid, string TrackMode, int? tenantid, int? userid, DateTime _currentdatetime, ref string errormessage)
        {
            bool ValidateApptCancelRestrictPeriodAllow = false;

            DataTable dt1 = new DataTable();

            // Only the first settings row is read. A missing or empty
            // can_cancel_appointment_restrict_period value keeps the flag false, so the
            // restriction then applies.
            dt1 = HelperBLL.getTenantUserSettings(Convert.ToString(userid), "0", Convert.ToString(tenantid));

            if (dt1.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dt1.Rows[0]["can_cancel_appointment_restrict_period"].ToString()))
                {
                    ValidateApptCancelRestrictPeriodAllow = Convert.ToBoolean(dt1.Rows[0]["can_cancel_appointment_restrict_period"].ToString());
                }
            }
            if (TrackMode.ToLower().Trim() == "mobileapp" || ValidateApptCancelRestrictPeriodAllow == false)
            {
                string recordtype = "";
                DateTime startdate = new DateTime();
                Nullable<long> cancelonorbefore_minutes = 0;
                DataTable dtValidateSetting = new DataTable();
                // If no row comes back, the window stays 0 and no message is produced.
                dtValidateSetting = ScheduleDAL.Validate_cancelonbefore_in_minute_setting(tran, new MySqlParameter[] { new MySqlParameter("@Xref_ScheduleId", xref_scheduleid) });
                if (dtValidateSetting.Rows.Count > 0)
                {
                    recordtype = dtValidateSetting.Rows[0]["recordtype"].ToString();
                    startdate = Convert.ToDateTime(dtValidateSetting.Rows[0]["startdate"].ToString());
                    cancelonorbefore_minutes = Convert.ToInt64(dtValidateSetting.Rows[0]["cancelonorbefore_minutes"].ToString());
                }
                if (cancelonorbefore_minutes != null)
                {
                    if (Convert.ToInt64(cancelonorbefore_minutes) > 0)
                    {
                        // The minutes left until the start are compared with the window. A start
                        // already in the past gives a negative value, which also falls inside the
                        // window. Example: a window of 120 and a start 90 minutes away gives 90 <=
                        // 120, so an error is set.
                        TimeSpan difference = startdate - _currentdatetime;
                        var minutes = difference.TotalMinutes;
                        if (minutes <= cancelonorbefore_minutes)
                        {
                            string classappointmnet = (recordtype.Trim().ToLower() == "class" ? "Class" : "Appointment") + " cannot be cancelled";
                            string classappt = (recordtype.Trim().ToLower() == "class" ? "Class" : "Appointment");
                            string before = "before";
                            string days = "days";
                            string hours = "hours";
                            string minutes1 = "minutes";
                            string seconds = "seconds";
                            string starttime = "start time";
                            string message = "";

                            // The window is rendered as its nonzero day, hour and minute parts.
                            // Example: 1500 minutes is 1 day 1 hour, giving "1 days 1 hours".
                            TimeSpan span = TimeSpan.FromMinutes(Convert.ToInt64(cancelonorbefore_minutes));
                            if (Convert.ToInt32(span.Days) > 0)
                                message += span.Days + " days";

                            if (Convert.ToInt32(span.Hours) > 0)
                                message = Convert.ToString(message + " " + span.Hours + " hours").Trim();

                            if (Convert.ToInt32(span.Minutes) > 0)
                                message = Convert.ToString(message + " " + span.Minutes + " minutes").Trim();

                            if (Convert.ToInt32(span.Seconds) > 0)
                                message = Convert.ToString(message + " " + span.Seconds + " seconds").Trim();

                            // Example result: "Class cannot be cancelled 1 days 1 hours before
                            // Class start time". Any recordtype other than "class" reads
                            // "Appointment".
                            errormessage = classappointmnet + " " + message + " " + before + " " + classappt + " " + starttime;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when creation may proceed, otherwise a message. Checks run only
        /// when the tenant's ChkBseMemshpWhleCreateAptmnt gym parameter is "yes", compared
        /// case-insensitively. That lookup uses the TenantId argument, but the later queries read
        /// this.TenantId, this.LoggedInUser and this.CompanyId.
        /// </summary>
        public string MemberAppointmentCreateValidation(string LoggedInUser, string CompanyId, string TenantId, long XREF_ScheduleId, int MemberId, int PurposeId)
        {
            string MemberAppointmentCreateValidationResult = "";
            try
            {
                bool hasRefunded = false;
                bool isclsonbutton = false;
                bool isMemberShipsetupAllowinAppt = false;
                string chkarea = "no";
                DataTable gymParameters = global::NORROFEN.Helper.get_gymParameter("ChkBseMemshpWhleCreateAptmnt", false, TenantId);
                if (gymParameters != null && gymParameters.Rows.Count > 0)
                {
                    chkarea = Convert.ToString(gymParameters.Rows[0]["PRM_Value"]);
                }
                if (chkarea.ToLower() == "yes")
                {
                    byte memberCheck = 1;
                    MySqlParameter[] parameters5 = {
                                                   new MySqlParameter("@userId", this.LoggedInUser),
                                                   new MySqlParameter("@comanyId", this.CompanyId),
                                                   new MySqlParameter("@tenantId", this.TenantId)
                                               };
                    hasRefunded = Common.User_hasAccess_toTemplateAttr("DisallowManualStatusUpdate", Convert.ToInt32(this.LoggedInUser), Convert.ToInt32(this.TenantId), Convert.ToInt32(this.CompanyId));
                    isclsonbutton = Schedule_IsManualStatusUpdateDisallowed(tran, PurposeId);
                    MySqlParameter[] parameters = {
                                                  new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId)
                                              };
                    // AllowDelayPaymentCreation comes from the purpose row, and the last row read
                    // wins. The cast requires a non-null boolean column value.
                    using (MySqlDataReader oReader = ScheduleDAL.Schedule_Purpose_GetByXref_ScheduleId(parameters))
                    {

                        if (oReader.HasRows)
                        {
                            while (oReader.Read())
                            {
                                isMemberShipsetupAllowinAppt = (bool)oReader["AllowDelayPaymentCreation"];
                            }
                        }
                    }
                    MySqlParameter[] parameters2 = {
                                                   new MySqlParameter("@MemberId", MemberId),
                                                   new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId),
                                                   new MySqlParameter("@Tenantid", this.TenantId),
                                                   new MySqlParameter("@Param_OldAppointmentStatus", memberCheck),
                                                   new MySqlParameter("@Param_NewAppointmentStatus", memberCheck)
                                               };
                    bool isMemberShipAvailable = false;
                    bool isMemberShipAvailableinnextappt = true;
                    bool isBlocked = false;
                    byte txtstatus = 0;
                    byte apptstatus = 0;
                    byte SalStatus = 0;
                    byte validatemshp = 0;
                    Nullable<DateTimeOffset> APPOINTMENTDATE = null;
                    int VoidStatusCount = 0;
                    bool IsAdvisor = false;
                    string LinkedMEmberId = "";
                    long XrefScheduleIdCheckAval = 0;
                    byte blockauthenticated = 0;
                    string msg = string.Empty;

                    // Old and new appointment status are both sent as 1. For each row returned,
                    // the base membership check runs, and its first failure returns that message
                    // at once. If no rows come back, the base membership check is skipped.
                    using (MySqlDataReader oReader = ScheduleDAL.Schedule_ValidateAppintment(parameters2))
                    {
                        if (oReader.HasRows)
                        {
                            while (oReader.Read())
                            {
                                Hashtable htAvailMemShp = new Hashtable();
                                if (!CheckforBaseMemberShip_New(MemberId, PurposeId, ref htAvailMemShp, ref MemberAppointmentCreateValidationResult))
                                {
                                    return MemberAppointmentCreateValidationResult;
                                }
                            }
                        }
                    }
                    // The further check through Schedule_CanCreateAppointment runs only when the
                    // purpose does not allow delayed payment creation. @Appointment is sent as
                    // null here.
                    if (!isMemberShipsetupAllowinAppt)
                    {
                        string msg2 = "";
                        bool isvalidappt = false;
                        MySqlParameter[] p = { new MySqlParameter("@MemberId", MemberId),
                                           new MySqlParameter("@Tenantid", this.TenantId),
                                       new MySqlParameter("@Purposeid", PurposeId),
                                  new MySqlParameter("@Appointment", APPOINTMENTDATE)};
                        using (MySqlDataReader oReader = ScheduleDAL.Schedule_CanCreateAppointment(p))
                        {

                            if (oReader.HasRows)
                            {
                                // Drains the first result set so that NextResult moves to the
                                // second one, which ValidateAppointment then reads.
                                while (oReader.Read())
                                {
                                }
                                if (oReader.NextResult())
                                {
                                    Hashtable hash = null;
                                    isvalidappt = ValidateAppointment(oReader, true, ref hash, ref MemberAppointmentCreateValidationResult);
                                    if (!isvalidappt)
                                    {
                                        return MemberAppointmentCreateValidationResult;
                                    }

                                }

                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text becomes the return value, so callers see any failure as a
                // non-empty validation message.
                MemberAppointmentCreateValidationResult = ex.Message;
            }
            return MemberAppointmentCreateValidationResult;
        }

        /// <summary>
        /// Returns true unless a base membership is required and missing. Once a row has any
        /// BaseProductType column other than "0", the inner loop walks every remaining result set.
        /// An empty set sets false and the message, while a non-empty set sets true again, so the
        /// last set decides the result. Consuming those sets also ends the outer Read loop after
        /// that row.
        /// </summary>
        public bool CheckforBaseMemberShip_New(int MemberId, int PurposeId, ref Hashtable oResult, ref string msg)
        {
            bool createvalidation = true;
            MySqlParameter[] p3 = { new MySqlParameter("@MemberId", MemberId),
                                                               new MySqlParameter("@Purposeid", PurposeId)};
            using (MySqlDataReader oReader = ScheduleDAL.Schedule_BaseMembership_GetAll_WCreate(p3))
            {

                if (oReader.HasRows)
                {
                    while (oReader.Read())
                    {
                        if ((oReader["BaseProductType1"].ToString() != "0" || oReader["BaseProductType2"].ToString() != "0") ||
                            oReader["BaseProductType3"].ToString() != "0")
                        {
                            while (oReader.NextResult())
                            {
                                if (oReader.HasRows)
                                    createvalidation = true;
                                else
                                {
                                    msg = " Base membership required";
                                    createvalidation = false;
                                }
                            }
                        }
                    }
                }
            }
            return createvalidation;
        }

        /// <summary>
        /// Loads recurring schedules for MultiMemberId, TenantId and vGuid as a DataSet. Any
        /// failure is rethrown to the caller.
        /// </summary>
        public DataSet GetRecurringSchedule()
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] param = {
                  new MySqlParameter("@MemberId",MultiMemberId),
                  new MySqlParameter("@Tenantid",TenantId),
                   new MySqlParameter("@vGuid",vGuid)
                };
                ds = ScheduleDAL.GetRecurringSchedules(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        public DataSet GetSchedulesList()
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] param = {
                new MySqlParameter("@tenantId",MultiTenantId),
                   new MySqlParameter("@checktype","appdate"),
                   new MySqlParameter("@fromdate",Convert.ToDateTime(StartDateString)),
                   new MySqlParameter("@todate",EndDate),
                   new MySqlParameter("@status",(string.IsNullOrEmpty(MultiStatusId))?null:MultiStatusId),
                  new MySqlParameter("@purpose",(string.IsNullOrEmpty(MultiPurposeId))?null:MultiPurposeId),
                  new MySqlParameter("@appwith",(string.IsNullOrEmpty(MultiUserId))?null:MultiUserId),
                  new MySqlParameter("@used",null),
                  new MySqlParameter("@room",null),
                  new MySqlParameter("@columnname",null),
                  new MySqlParameter("@columnvalue",null),
                  new MySqlParameter("@sessionowner",(string.IsNullOrEmpty(MultiUserId))?null:MultiUserId),
                  new MySqlParameter("@billbalance",null),
                  new MySqlParameter("@Trackmode",null),
                  new MySqlParameter("@attendancetype",null),
                new MySqlParameter("@page",StartRowIndex),
                new MySqlParameter("@pagesize",NoofRecords),
                new MySqlParameter("@externalbillno",null)
                };
                ds = ScheduleDAL.GetSchedulesList(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// Loads a single schedule by the instance's XREF_ScheduleId and RecordType. Any failure is
        /// rethrown.
        /// </summary>
        public DataSet GetSchedulesById()
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] param = {
                new MySqlParameter("@Xref_ScheduleId",XREF_ScheduleId),
                   new MySqlParameter("@recordtype",RecordType)
                };
                ds = ScheduleDAL.GetSchedulesById(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
    }
}
