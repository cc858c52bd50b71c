/*
 * Checks and applies changes to class schedules as part of ScheduleBLL.
 * Class_MemberAppointmentStatus_Update runs a chain of checks in order: attendance rules, the
 * base-membership rule, per-row appointment validation and a booking check for attendance. It then
 * writes the new status through the shared transaction tran, refreshes the member's status and,
 * for a cancellation, sends a push notification. The other four methods read the logged-in user's
 * access-template rights and return a Hashtable whose "result" and "message" keys report the first
 * failing check. All of them depend on instance state the caller must set first, such as TenantId,
 * LoggedInUser, LoggedInUserName, StartDate and ClassStatus.
 */
using System;
using System.Collections;
using System.Linq;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using System.Data.Common;
using System.Web;


namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : AldeRix.CylaRio.Schedule
    {
        #region Class_MemberAppointmentStatus_Update
        /// <summary>
        /// Returns the row count from the status update, or 0 with Msg explaining why when a check
        /// stops the update. Every check runs before any write. The only write on a failure path is
        /// the charged no-show update, and when it fails the method rolls tran back itself.
        /// </summary>
        public long Class_MemberAppointmentStatus_Update(int MemberId, long XREF_ScheduleId, byte OldAppointmentStatus, byte NewAppointmentStatus, string CancellationReason, bool iscancelledinrestrictperiods, ref string Msg)
        {
            // Rows stays 0 on every early return, so callers can read 0 as failure. Result is set
            // only by the validators called inside the row loop below.
            long Rows = 0; bool Result = false;
            // This parameter array is shared by the purpose lookup in the attendance branch.
            MySqlParameter[] paraSchedule_Xref_ScheduleDetails = { new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId) };

            // These extra checks run only when the member is being marked Attended. Other status
            // changes go straight to the membership rule.
            if (NewAppointmentStatus == Constants.AppointmentStatus.Attended)
            {
              
                    bool isdisallowmanualupdate = false;

                    MySqlParameter[] paramraDateExceptions_GetByMemberId =
                  {
                                                    new MySqlParameter("@userId", LoggedInUser),
                                                    new MySqlParameter("@comanyId", CompanyId),
                                                    new MySqlParameter("@tenantId", TenantId),
                                                    };

                    // Looks up the DisallowManualStatusUpdate template attribute for the logged-in
                    // user. The user, tenant and company ids are converted to int for the call.
                    isdisallowmanualupdate = AldeRix.QuavoLin.Common.User_hasAccess_toTemplateAttr("DisallowManualStatusUpdate", Convert.ToInt32(LoggedInUser), Convert.ToInt32(TenantId), Convert.ToInt32(CompanyId));
                    bool isallowdelaypayment = false;
                    // If the purpose query returns several rows, the last row's
                    // AllowDelayPaymentCreation value is the one kept.
                    using (MySqlDataReader drPurpose = ScheduleDAL.Schedule_Purpose_GetByXref_ScheduleId(paraSchedule_Xref_ScheduleDetails))
                    {
                        if (drPurpose.HasRows)
                        {
                            while (drPurpose.Read())
                            {
                                isallowdelaypayment = Convert.ToBoolean(drPurpose["AllowDelayPaymentCreation"]);
                            }
                        }
                    }
                    // The manual-update restriction does not apply when TrackMode is "device",
                    // compared ignoring case. Every other track mode is refused with a message.
                    if (isdisallowmanualupdate && TrackMode.ToLower() != "device")
                    {
                        Msg = "This purpose cannot be marked as 'Attended'.";
                        return Rows;
                    }
                    // The delay-payment check returns a Hashtable with "success" and "message"
                    // keys. When success is false, its message becomes Msg and nothing is updated.
                    Hashtable ht = ValidateDelayPaymentAppointmentCreation(XREF_ScheduleId, MemberId);

                    if (!Convert.ToBoolean(ht["success"]))
                    {
                        Msg = Convert.ToString(ht["message"]);
                        return Rows;
                    }
                
            }


            MySqlParameter[] para_Xref_ScheduleDetails = { new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId),new MySqlParameter("@Tenantid",TenantId), 
                                                new MySqlParameter("@Param_OldAppointmentStatus",OldAppointmentStatus),new MySqlParameter("@Param_NewAppointmentStatus",NewAppointmentStatus)
                                                         };
            // hasBaseMembership starts true, but CheckBaseMembership below overwrites it. Each
            // counter is passed by ref to the validators, which may change it before it is written
            // back.
            bool isDeleted = false, hasBaseMembership = true, hasFiveBookingRule = false; 
            short totunchargednoshow = 0;
            short totalBooked = 0, totalunchargednoshow = 0, totalnoshow = 0;
            DateTimeOffset? apptstartdate = null; int appointmentwith = 0;bool iscommission = false;
            string purposeId = "";
            long childXref_ScheduleId = 0;
            // Msg is cleared here so the check after the loop can tell whether a validator left
            // its own explanation.
            Msg = "";

            // CheckBaseMembership returns whether the member holds a base membership and reports
            // through the ref argument whether the five-booking rule applies. Membership is
            // enforced only under that rule, and a change to Cancelled is always let through.
            hasBaseMembership=CheckBaseMembership(MemberId, XREF_ScheduleId,ref hasFiveBookingRule);
            if (hasFiveBookingRule)
            {
                if (!hasBaseMembership && !(NewAppointmentStatus==Constants.AppointmentStatus.Cancelled))
                {
                    Msg = " Base membership required.";
                    return Rows;
                }
            }

            byte MembStatus = 0;
            string _TimeZone = string.Empty;
            Boolean _isPaid=false;

           

            // Every row is validated in turn, so Result, the counters and apptstartdate end up
            // holding the last row's values. If the query returns no rows, Result stays false and
            // the generic message below is used.
            using (MySqlDataReader dr = ScheduleDAL.Schedule_ValidateAppintment(para_Xref_ScheduleDetails))
            {
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Rows with PurposeType "unpaid" skip the counter columns. MembStatus is
                        // still 0 here unless an earlier row set it. Setting _isPaid makes the
                        // booking check further down skip this appointment.
                        if (dr["PurposeType"].ToString() == "unpaid")
                        {
                            _TimeZone = (string)dr["timezone"];
                            // The stored start date is converted into the row's own timezone
                            // before validation, so time comparisons use that zone.
                            apptstartdate = TimeZoneConverter.ConvertTimeByTimeZone(_TimeZone, (DateTime)dr["StartDate"]);
                            apptstartdate = TimeZoneConverter.ConvertTimeByTimeZone(_TimeZone, (DateTime)dr["StartDate"]);
                            appointmentwith = (int)dr["AppointmentWith"];

                            Result = Class_ValidateMemberAppointmentStatusUpdate_UnPaid(OldAppointmentStatus, NewAppointmentStatus, _TimeZone, 
                                apptstartdate.Value, appointmentwith, MembStatus, ref totunchargednoshow, ref isDeleted,
                                ref totalunchargednoshow, ref totalBooked, ref totalnoshow, ref Msg);
                            _isPaid = true;
                        }
                        else
                        {
                            // For other purpose types, the usage and no-show counters are loaded
                            // from the row, and the validator may adjust them through ref.
                            isDeleted = Convert.ToBoolean(dr["used"]);
                            totunchargednoshow = Convert.ToInt16(dr["UnChargeablenoShow"]);
                            totalunchargednoshow = Convert.ToInt16(dr["TotalUsed"]);
                            totalBooked = Convert.ToInt16(dr["TotalBooked"]);
                            totalnoshow = Convert.ToInt16(dr["TotalNoShow"]);
                            // A NULL MemberProductStatus keeps the previous value, which is 0 for
                            // the first row.
                            MembStatus = dr["MemberProductStatus"] == DBNull.Value ? MembStatus : Convert.ToByte(dr["MemberProductStatus"]);
                            _TimeZone = (string)dr["timezone"];
                            appointmentwith = Convert.ToInt32(dr["AppointmentWith"]);
                            apptstartdate = TimeZoneConverter.ConvertTimeByTimeZone(_TimeZone, (DateTime)dr["StartDate"]);
                            apptstartdate = TimeZoneConverter.ConvertTimeByTimeZone(_TimeZone, (DateTime)dr["StartDate"]);
                            purposeId = Convert.ToString(dr["Purposeid"]);
                            iscommission = Convert.ToBoolean(dr["Commission"]);
                            // OtherSchedulXref_MemberidUpdate names a linked schedule. When it
                            // differs from XREF_ScheduleId, that schedule is marked charged before
                            // the status write.
                            childXref_ScheduleId = Convert.ToInt64(dr["OtherSchedulXref_MemberidUpdate"]);
                            Result = Class_ValidateMemberAppointmentStatusUpdate(OldAppointmentStatus, NewAppointmentStatus, _TimeZone, 
                                apptstartdate.Value, appointmentwith, MembStatus,
                                iscommission, XREF_ScheduleId, childXref_ScheduleId, ref totunchargednoshow, ref isDeleted, ref totalunchargednoshow, ref totalBooked, ref totalnoshow,
                                ref  Msg);
                        }
                    }
                }
            }

            // An empty Msg here means no validator gave a reason, for example when the validation
            // query returned no rows. In that case the generic read error is reported.
            if (!Result)
            {
                if (string.IsNullOrEmpty(Msg))
                {
                    Msg = "Unable to read data from server";
                    return Rows;
                }
                else
                {
                    return Rows;
                }
            }

            // Attendance on a purpose that is not unpaid must still pass the booking rules for
            // that purpose and start time. apptstartdate has a value here because Result can only
            // be true after a row has set it.
            if (NewAppointmentStatus == Constants.AppointmentStatus.Attended && !_isPaid)
            {
                string canAppointmentErrorMsg = "";
                bool canBook = false;

                MySqlParameter[] parasSchedule_CanCreateAppointment_New =
                    {
                        new MySqlParameter("@MemberId", MemberId), new MySqlParameter("@Tenantid",TenantId),
                        new MySqlParameter("@Purposeid",purposeId),new MySqlParameter("@Appointment",apptstartdate.Value.DateTime)
                        };

                using (MySqlDataReader drAppointment = ScheduleDAL.Schedule_CanCreateAppointment_New(parasSchedule_CanCreateAppointment_New))
                {
                    // If the booking query returns no rows, nothing blocks the update. Only a
                    // negative answer from ValidateAppointment stops it, with that method's
                    // message.
                    if (drAppointment.HasRows)
                    {
                        Hashtable htappointmentResult = null;
                        canBook = ValidateAppointment(drAppointment, true, ref htappointmentResult, ref canAppointmentErrorMsg);
                        if (!canBook)
                        {
                            Msg = canAppointmentErrorMsg;
                            return 0;
                        }
                    }
                }
            }

            // A linked schedule of 0 means there is none. A link pointing back at the same
            // schedule is also skipped.
            if (childXref_ScheduleId > 0)
            {
                if (XREF_ScheduleId != childXref_ScheduleId)
                {
                    MySqlParameter[] parasSchedule_Appointment_Updatecharged = { new MySqlParameter("@Xref_ScheduleID", childXref_ScheduleId) };
                    // If no row is marked charged, the change is refused and tran is rolled back
                    // here before returning 0.
                    int rowsupdated = ScheduleDAL.Schedule_Appointment_Updatecharged(tran, parasSchedule_Appointment_Updatecharged);
                    if (!(rowsupdated > 0))
                    {
                        Msg = "Cannot update data of No show that has been charged.";
                        tran.Rollback();
                        return 0;
                    }
                }
            }

            // UpdatedDate is the current time in the row's timezone. A negative TotalBooked is
            // sent as 0, so -1 is stored as 0. Null or empty optional values are sent as DBNull,
            // and AttendanceType carries TrackMode only for attendance.
            MySqlParameter[] paraSchedule_MemberAppointmentStatus_Update = { 
                            new MySqlParameter("@TenantId",TenantId), new MySqlParameter("@MemberId", MemberId),
                            new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId), new MySqlParameter("@StatusId", NewAppointmentStatus),
                            new MySqlParameter("@UpdatedBy", LoggedInUser), new MySqlParameter("@UpdatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone(_TimeZone).DateTime),
                            new MySqlParameter("@Used", isDeleted ? 1 : 0), new MySqlParameter("@TotalUsed", totalunchargednoshow),
                            totalBooked >= 0 ? new MySqlParameter("@TotalBooked", totalBooked) : new MySqlParameter("@TotalBooked", (object)0), 
                            new MySqlParameter("@TotalNoShow", totalnoshow),
                            new MySqlParameter("@TrackMode", TrackMode), 
                            new MySqlParameter("@MachineID", MachineId ?? (object)DBNull.Value),
                            new MySqlParameter("@AttendanceType", NewAppointmentStatus == Constants.AppointmentStatus.Attended ? TrackMode : ""),
                            
                            new MySqlParameter("@Reason", !string.IsNullOrEmpty(CancellationReason)? CancellationReason: (object)DBNull.Value),
                            new MySqlParameter("@MachineTime",!MachineTime.HasValue ? (object)DBNull.Value: MachineTime.Value.DateTime  ),
                            new MySqlParameter("@ServerTime", !ServerTime.HasValue ? (object)DBNull.Value: ServerTime.Value.DateTime ),
                            new MySqlParameter("@TimeType",!string.IsNullOrEmpty(TimeType)? TimeType: (object)DBNull.Value),
                            new MySqlParameter("@MachineTimeVerifiedby",!MachineTimeVerifiedBy.HasValue ? (object)DBNull.Value: MachineTimeVerifiedBy ),
                            new MySqlParameter("@VerifiedTime", !VerifiedTime.HasValue ? (object)DBNull.Value: VerifiedTime),
                            new MySqlParameter("@VerifiedComments",!string.IsNullOrEmpty(VerifiedComments)? VerifiedComments: (object)DBNull.Value),
                           new MySqlParameter("@ClassSubtype",!string.IsNullOrEmpty(ClassSubtype)? ClassSubtype: (object)DBNull.Value), 
                           new MySqlParameter("@ClassSubId", ClassSubId),
                           new MySqlParameter("@Description",!string.IsNullOrEmpty(Description)? Description: (object)DBNull.Value),
                           new MySqlParameter("@vGuid",!string.IsNullOrEmpty(vGuid)? vGuid: (object)DBNull.Value),
                            new MySqlParameter("@MAXCapacity",MAXCapacity),new MySqlParameter("@MAXWaitList",MAXWaitList),
                            new MySqlParameter("@RecordType",!string.IsNullOrEmpty(RecordType)? RecordType: (object)DBNull.Value), 
                            new MySqlParameter("@IsRecurring",IsRecurring?1:0),new MySqlParameter("@SessionNature",!string.IsNullOrEmpty(SessionNature)? SessionNature: (object)DBNull.Value),new MySqlParameter("@ClassStatus",!string.IsNullOrEmpty(ClassStatus)? ClassStatus: (object)DBNull.Value),
                        new MySqlParameter("@iscancelledinrestrictperiods",iscancelledinrestrictperiods) };

            // The status write runs inside tran, together with the charged update above and the
            // member status refresh below.
            Rows = ScheduleDAL.Schedule_MemberAppointmentStatus_Update(tran, paraSchedule_MemberAppointmentStatus_Update);

            // The member's overall status is recalculated after every status write on the same
            // transaction, even when Rows is 0.
            Common.FunUpdateMemberStatus(MemberId, tran);

            // This condition governs the whole try block, so a notification is sent only for a
            // cancellation that updated at least one row. Any exception while building or sending
            // it is swallowed, so the returned Rows is unaffected.
            if (Rows > 0 && NewAppointmentStatus == Constants.AppointmentStatus.Cancelled)
            try
            {
                AldeRix.CylaRio.ApiNotification objEntityApiNotification = new AldeRix.CylaRio.ApiNotification();
                objEntityApiNotification.memberid = MemberId.ToString().Trim();
                objEntityApiNotification.subject = PurposeName + "(Cancelled)";
                // The message is a JSON document with a "default" text and a "GCM" entry holding a
                // nested JSON string, escaped inside the outer string. PurposeName is inserted
                // into both texts.
                objEntityApiNotification.message = "{\n\"default\": \"Your class " + PurposeName + " is cancelled. \" , \n\"GCM\": \"{ \\\"data\\\": { \\\"message\\\": \\\"Your class " + PurposeName + "is cancelled. \\\",  \\\"priority\\\": 1    } }\"\n}";
                string retPNMsg = AldeRix.VelneVik.AWSDAL.SendNotification(objEntityApiNotification);
            }
            catch (Exception)
            {
            }

            return Rows;
        }
        #endregion

        /// <summary>
        /// Checks only that the access-template query returns rows. When it does, the result is
        /// true with the message "validated". When it does not, the result is false with a
        /// localized "no access" message.
        /// </summary>
        public Hashtable Appointment_CreateUpdate_Validate()
        {
            Hashtable htResult = new Hashtable();

            string message = string.Empty; bool result = false;
            // A null LoggedInUserName becomes empty so the Trim and ToLower calls below do not
            // fail.
            bool backdatedappointments = false, cantakeappointment = false;  if (string.IsNullOrEmpty(LoggedInUserName)) LoggedInUserName = ""; 
           

            using(MySqlDataReader daTemplate =   Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId(GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param()))
            {
                if (daTemplate.HasRows)
                {                    
                    while (daTemplate.Read())
                    {
                        // For the user name "admin" (ignoring case and surrounding spaces), every
                        // right is granted and the loop moves on without breaking, reading every
                        // row. Other users take their rights from the first row only.
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            backdatedappointments = true; cantakeappointment = true; continue;
                        }
   

                        if (!daTemplate["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                            backdatedappointments = (bool)daTemplate["CreateEditBackDatedAppointments"];
                        if (!daTemplate["CantakeAppointment"].Equals(DBNull.Value))
                            cantakeappointment = (bool)daTemplate["CantakeAppointment"];                      

                        break;
                    }
                }
                else
                {

                    // The English text doubles as the resource key for a page-level localized
                    // string found through VirtualUrl. The result is cast to string.
                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }

            htResult["result"] = true;
            htResult["message"] = "validated";
            return htResult;
        }
       
        /// <summary>
        /// Runs the create or edit checks for a class in order: template rows exist, the right to
        /// edit other users' appointments, the class create/edit right, unchanged capacity limits
        /// and the backdating right. The last check rejects a cancelled class. The first failure
        /// returns result false with its localized message.
        /// </summary>
        public Hashtable Class_CreateUpdate_Validate(DateTimeOffset CurrentDateTimeOffset, int PurposeId, int maxcapacity, int maxwaitlist)
        {
            Hashtable htResult = new Hashtable();

            string message = string.Empty; bool result = false;
            bool useredit = false, backdatedappointments = false, cantakeappointment = false, cancreateedit_class = false, canusereditmaxbook_and_wait = false;
            if (string.IsNullOrEmpty(LoggedInUserName)) LoggedInUserName = ""; 
             // These parameters are used only when the user lacks the right to change max bookings
             // and waitlist.
             MySqlParameter[] parasSchedule_Purpose_GetById =
                { 
                    new MySqlParameter("@PurposeId",PurposeId)
                };


            using(MySqlDataReader daTemplate =   Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId(GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param()))
            {
                if (daTemplate.HasRows)
                {                    
                    while (daTemplate.Read())
                    {
                        // The admin user name grants every right and skips reading the row, as in
                        // Appointment_CreateUpdate_Validate.
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            useredit = true; backdatedappointments = true; cantakeappointment = true;
                            cancreateedit_class = true; canusereditmaxbook_and_wait = true;
                            continue;
                        }


                        // The "edit anybody" value is compared after trimming and ignoring case.
                        // Any other value leaves useredit false.
                        if (!daTemplate["User_appointmentsrights"].Equals(DBNull.Value))
                        {
                            if (Convert.ToString(daTemplate["User_appointmentsrights"]).Trim().ToLower() == "edit anybody")
                            {
                                useredit = true;
                            }
                        }

                        if (!daTemplate["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                            backdatedappointments = (bool)daTemplate["CreateEditBackDatedAppointments"];
                        if (!daTemplate["CantakeAppointment"].Equals(DBNull.Value))
                            cantakeappointment = (bool)daTemplate["CantakeAppointment"];
                        if (!daTemplate["canusercreateedit_class"].Equals(DBNull.Value))
                            cancreateedit_class = (bool)daTemplate["canusercreateedit_class"];
                        if (!daTemplate["canusereditmaxbook_and_wait"].Equals(DBNull.Value))
                            canusereditmaxbook_and_wait = (bool)daTemplate["canusereditmaxbook_and_wait"];

                        break;
                    }
                }
                else
                {

                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }

            // The host user may always continue. Anyone else needs the "edit anybody" right.
            if(LoggedInUser!=HostUserId)
            {
                if (!(useredit))
                {
                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to edit appointment of other users.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }

            if (!cancreateedit_class)
            {
                message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to create or edit a class.");
                htResult["result"] = result;
                htResult["message"] = message;
                return htResult;
            }

            // Without the right to edit limits, the submitted maxcapacity and maxwaitlist must
            // equal the stored ones. For example, a stored capacity of 20 and a submitted 25
            // rejects the request.
            if (!canusereditmaxbook_and_wait)
            {
                int _maxcapacity = 0; int _maxwaitlist = 0;

                // This reader is not wrapped in a using block, so it is closed explicitly after
                // the loop.
                MySqlDataReader drMaxpk = Schedule_Purpose_GetById(parasSchedule_Purpose_GetById);

                if (drMaxpk.HasRows)
                {
                    while (drMaxpk.Read())
                    {
                        // TryParse sets the output to 0 when the column is NULL or not a number.
                        // Such a stored value therefore matches only a submitted 0. If the purpose
                        // has no rows, both stored values stay 0.
                        bool isvalid = Int32.TryParse(Convert.ToString(drMaxpk["MaxCapacity"]), out  _maxcapacity);
                        isvalid = Int32.TryParse(Convert.ToString(drMaxpk["MaxWaitlist"]), out  _maxwaitlist);
                    }

                }
                drMaxpk.Close();
                if (_maxcapacity != maxcapacity || _maxwaitlist != maxwaitlist)
                {
                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to edit the max bookings and max waitlist of a class");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }

            // Only calendar dates are compared, so a start earlier on the current day is not
            // backdated. A start on any earlier day needs the backdating right.
            if (DateTimeOffset.Compare((DateTimeOffset)StartDate.Value.Date, (DateTimeOffset)CurrentDateTimeOffset.Date) < 0) 
            {
                if (!backdatedappointments)
                {
                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have access to create or update backdated appointments.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }

            }

            // The class status is compared ignoring case, so "Cancelled" is rejected too. This
            // runs after every rights check has passed.
            if (ClassStatus.ToLower() == "cancelled")
            {
                message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You cannot make any changes to a cancelled class.");
                htResult["result"] = result;
                htResult["message"] = message;
                return htResult;
            }

            htResult["result"] = true;
            htResult["message"] = "validated";
            return htResult;
        }

        /// <summary>
        /// Checks a class status change in order: template rows exist, the right to edit other
        /// users' appointments, then both the update-status and cancel-class rights, and finally
        /// the backdating right. The first failure returns result false with its message.
        /// </summary>
        public Hashtable Class_StatusUpdate_Validate(DateTimeOffset CurrentDateTimeOffset)
        {
            Hashtable htResult = new Hashtable();

            string message = string.Empty; bool result = false;
            bool useredit = false, backdatedappointments = false, cantakeappointment = false, canuserupdateclass_status = false;
            bool canusercancel_class = false;
            if (string.IsNullOrEmpty(LoggedInUserName)) LoggedInUserName = ""; 
           


            using(MySqlDataReader daTemplate =   Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId(GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param()))
            {
                if (daTemplate.HasRows)
                {                    
                    while (daTemplate.Read())
                    {
                        // Admin gets every right, and the loop reads on through all rows instead
                        // of stopping at the first.
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            useredit = true; backdatedappointments = true; cantakeappointment = true;
                            canuserupdateclass_status = true; canusercancel_class = true;
                            continue;
                        }


                        if (!daTemplate["User_appointmentsrights"].Equals(DBNull.Value))
                        {
                            if (Convert.ToString(daTemplate["User_appointmentsrights"]).Trim().ToLower() == "edit anybody")
                            {
                                useredit = true;
                            }
                        }

                        if (!daTemplate["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                            backdatedappointments = (bool)daTemplate["CreateEditBackDatedAppointments"];
                        if (!daTemplate["CantakeAppointment"].Equals(DBNull.Value))
                            cantakeappointment = (bool)daTemplate["CantakeAppointment"];
                        if (!daTemplate["canuserupdateclass_status"].Equals(DBNull.Value))
                            canuserupdateclass_status = (bool)daTemplate["canuserupdateclass_status"]; 
                        if (!daTemplate["canusercancel_class"].Equals(DBNull.Value))
                            canusercancel_class = (bool)daTemplate["canusercancel_class"];


                        break;
                    }
                }
                else
                {

                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }


            // As in Class_CreateUpdate_Validate, only users other than the host user need the
            // "edit anybody" right.
            if(LoggedInUser!=HostUserId)
            {
                if (!(useredit))
                {
                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to edit appointment of other users.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }

         

            // Both the status-update right and the cancel right are required here, whatever the
            // new status is.
            if (!canuserupdateclass_status)
            {
                message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to update class status.");
                htResult["result"] = result;
                htResult["message"] = message;
                return htResult;
            }

            if (!canusercancel_class)
            {
                message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to cancel a class");
                htResult["result"] = result;
                htResult["message"] = message;
                return htResult;
            }

            // A class starting on an earlier calendar day needs the backdating right. The time of
            // day is ignored.
            if (DateTimeOffset.Compare((DateTimeOffset)StartDate.Value.Date, (DateTimeOffset)CurrentDateTimeOffset.Date) < 0) 
            {
                if (!backdatedappointments)
                {
                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have access to create or update backdated appointments.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }

            
            htResult["result"] = true;
            htResult["message"] = "validated";
            return htResult;
        }
        /// <summary>
        /// Checks a change to Cancelled. Only two things are tested: that template rows exist and
        /// that the user holds the cancel-class right. The other-user, status-update and backdating
        /// rights read from the row do not affect the result.
        /// </summary>
        public Hashtable Class_StatusUpdate_Validate_ToCancelled(DateTimeOffset CurrentDateTimeOffset)
        {
            Hashtable htResult = new Hashtable();

            string message = string.Empty; bool result = false;
            bool useredit = false, backdatedappointments = false, cantakeappointment = false, canuserupdateclass_status = false;
            bool canusercancel_class = false;
            if (string.IsNullOrEmpty(LoggedInUserName)) LoggedInUserName = "";
              


            using(MySqlDataReader daTemplate =   Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId(GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param()))
            {
                if (daTemplate.HasRows)
                {                    
                    while (daTemplate.Read())
                    {
                        // The admin user name grants the cancel right along with the rest, so
                        // admins always pass.
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            useredit = true; backdatedappointments = true; cantakeappointment = true;
                            canuserupdateclass_status = true; canusercancel_class = true;
                            continue;
                        }


                        if (!daTemplate["User_appointmentsrights"].Equals(DBNull.Value))
                        {
                            if (Convert.ToString(daTemplate["User_appointmentsrights"]).Trim().ToLower() == "edit anybody")
                            {
                                useredit = true;
                            }
                        }

                        if (!daTemplate["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                            backdatedappointments = (bool)daTemplate["CreateEditBackDatedAppointments"];
                        if (!daTemplate["CantakeAppointment"].Equals(DBNull.Value))
                            cantakeappointment = (bool)daTemplate["CantakeAppointment"];
                        if (!daTemplate["canuserupdateclass_status"].Equals(DBNull.Value))
                            canuserupdateclass_status = (bool)daTemplate["canuserupdateclass_status"]; 
                        if (!daTemplate["canusercancel_class"].Equals(DBNull.Value))
                            canusercancel_class = (bool)daTemplate["canusercancel_class"];


                        break;
                    }
                }
                else
                {

                    message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");
                    htResult["result"] = result;
                    htResult["message"] = message;
                    return htResult;
                }
            }


            // Without the cancel right, the request fails with a localized message. Otherwise the
            // method returns result true and "validated".
            if (!canusercancel_class)
            {
                message = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to cancel a class");
                htResult["result"] = result;
                htResult["message"] = message;
                return htResult;
            }
            
            htResult["result"] = true;
            htResult["message"] = "validated";
            return htResult;
        }
    }
}
