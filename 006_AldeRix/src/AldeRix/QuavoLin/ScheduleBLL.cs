/*
 * Validates a change to a member's appointment status, such as marking it attended or cancelled,
 * and then applies it. The validate method runs access, payment, base-membership and usage checks
 * and reports any failure through the ref Msg. It returns a small JSON string holding the usage
 * counters, the timezone and any linked schedule entry it computed. The update method takes that
 * string as its data argument, so it must run after validation and with the public tran field
 * already holding an open MySQL transaction. It rolls that transaction back on its own failures
 * but never commits it, and it sends a push notification after a cancellation.
 */
using AldeRix.VelneVik;
using System;
using System.Collections;
using MySql.Data;
using MySql;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
using System.Web.Configuration;
using AldeRix.QuavoLin.Helper;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : AldeRix.CylaRio.Schedule
    {

        /// <summary>
        /// Must hold an open transaction before Class_MemberAppointmentStatus_Update_New runs,
        /// because its DAL writes go through it and its failure paths roll it back; no method here
        /// commits it.
        /// </summary>
        public MySqlTransaction tran;
        public string MultiUserId;
        public string MultiMemberId;
        public string MultiPurposeId;
        public string MultiRoom;
        public string MultiTenantId;
        public string MultiStatusId;
        public DateTimeOffset CurrentDate;
        public string StatusId;
        public Nullable<Int16> NoofRecords;
        public Nullable<Int32> LoggedInUser;
        public string LoggedInUserName;
        public string TenantType;
        /// <summary>
        /// Success shows only as Msg staying empty, because the JSON string is built and returned
        /// even after a failed check; when the database validation was skipped, it holds zeros, an
        /// empty timezone and "False".
        /// </summary>
        public string Class_MemberAppointmentStatus_Validate_Update(int MemberId, long XREF_ScheduleId, Byte OldAppointmentStatus, Byte NewAppointmentStatus, string CancellationReason, bool iscancelledinrestrictperiods, ref string Msg)
        {
            // Becomes true only when a per-row validator accepts the change; it stays false when
            // the validation query is skipped or returns no rows.
            bool msgstatus = false;
            Msg = "";
            MySqlParameter[] paras = new MySqlParameter[1];
            paras[0] = new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId);

            // Attended gets extra gates, and each failing gate overwrites Msg rather than
            // appending to it, so if both fail the caller sees only the delay-payment message, not
            // the access one.
            if (NewAppointmentStatus == Constants.AppointmentStatus.Attended)
            {
                bool disallowManualStatusUpdate = false;
                bool allowDelayPaymentCreation = false;
                MySqlParameter[] userParams = new MySqlParameter[3];
                userParams[0] = new MySqlParameter("@userId", LoggedInUser);
                userParams[1] = new MySqlParameter("@comanyId", CompanyId);
                userParams[2] = new MySqlParameter("@tenantId", TenantId);
                // Template attribute check for the acting user in this tenant and company; null
                // ids convert to 0.
                disallowManualStatusUpdate = Common.User_hasAccess_toTemplateAttr("DisallowManualStatusUpdate", Convert.ToInt32(LoggedInUser), Convert.ToInt32(TenantId), Convert.ToInt32(CompanyId));
                using (MySqlDataReader data_reader = AldeRix.VelneVik.ScheduleDAL.Schedule_Purpose_GetByXref_ScheduleId(paras))
                {
                    if (data_reader.HasRows)
                    {
                        while (data_reader.Read())
                        {
                            allowDelayPaymentCreation = Convert.ToBoolean(data_reader["AllowDelayPaymentCreation"]);
                        }
                    }
                }

                // Devices may still record attendance when the user's template forbids manual
                // updates, while any other TrackMode is refused; TrackMode must not be null here.
                if (disallowManualStatusUpdate && TrackMode.ToLower() != "device")
                {
                    Msg = "This purpose cannot be marked as 'Attended'.";
                }

                Hashtable delayPaymentResult = ValidateDelayPaymentAppointmentCreation(XREF_ScheduleId, MemberId);

                // A missing "success" entry converts to false, so it counts as a failure.
                if (!Convert.ToBoolean(delayPaymentResult["success"]))
                {
                    Msg = Convert.ToString(delayPaymentResult["message"]);
                }
            }

            MySqlParameter[] p = new MySqlParameter[5];
            p[0] = new MySqlParameter("@MemberId", MemberId);
            p[1] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
            p[2] = new MySqlParameter("@Tenantid", TenantId);
            p[3] = new MySqlParameter("@Param_OldAppointmentStatus", OldAppointmentStatus);
            p[4] = new MySqlParameter("@Param_NewAppointmentStatus", NewAppointmentStatus);

            bool showpop = false;
            bool isused = true;
            bool used = false;
            short unchargeablenoshow = 0;
            short TotalUsed = 0;
            short TotalBooked = 0;
            short TotalNoShow = 0;
            DateTimeOffset? appointmentStart = null; // MAIN APPOINTMENT START DATETIME
            int tenantstaffId = 0;
            bool Commission = false;
            string Purposeid = "";
            long otherScheduleXrefId = 0;
            // Msg was reset at the start, so the order of these steps decides which messages reach
            // the caller.

            isused = CheckBaseMembership(MemberId, XREF_ScheduleId, ref showpop);

            // showpop tells whether the base-membership rule applies at all, and cancellations are
            // exempt from it.
            if (showpop)
            {
                if (!isused && NewAppointmentStatus != Constants.AppointmentStatus.Cancelled)
                {
                    Msg = " Base membership required.";
                }
            }

            // Stays 0 unless a paid row supplies a value, and the unpaid validator receives
            // whatever has been read so far.
            Byte memberProductStatus = 0;
            string timezone = string.Empty;
            bool isUnpaid = false;

            // The database validation runs only when no earlier check has failed, so an earlier
            // message is not replaced by the validators.
            if (string.IsNullOrEmpty(Msg))
            {
                using (MySqlDataReader dataReader = AldeRix.VelneVik.ScheduleDAL.Schedule_ValidateAppintment(p))
                {
                    if (dataReader.HasRows)
                    {
                        // With several rows, each pass overwrites the counters, timezone, start
                        // and msgstatus, so the last row decides the result.
                        while (dataReader.Read())
                        {
                            // Unpaid rows supply only timezone, start and staff, and their
                            // counters come solely from the unpaid validator's ref arguments;
                            // isUnpaid later skips the slot check.
                            if (dataReader["PurposeType"].ToString() == "unpaid")
                            {
                                timezone = (string)dataReader["timezone"];
                                var startDate = TimeZoneConverter.ConvertTimeByTimeZone(timezone, (DateTime)dataReader["StartDate"]);
                                appointmentStart = TimeZoneConverter.ConvertTimeByTimeZone(timezone, (DateTime)dataReader["StartDate"]);
                                tenantstaffId = Convert.ToInt32(dataReader["AppointmentWith"]);

                                // The validator fills the counters and Msg through ref arguments,
                                // and its return value becomes msgstatus.
                                msgstatus = Class_ValidateMemberAppointmentStatusUpdate_UnPaid(OldAppointmentStatus, NewAppointmentStatus, timezone, startDate, tenantstaffId, memberProductStatus, ref unchargeablenoshow, ref used, ref TotalUsed, ref TotalBooked, ref TotalNoShow, ref Msg);
                                isUnpaid = true;
                            }
                            else
                            {
                                used = Convert.ToBoolean(dataReader["used"]);
                                unchargeablenoshow = Convert.ToInt16(dataReader["UnChargeablenoShow"]);
                                TotalUsed = Convert.ToInt16(dataReader["TotalUsed"]);
                                TotalBooked = Convert.ToInt16(dataReader["TotalBooked"]);
                                TotalNoShow = Convert.ToInt16(dataReader["TotalNoShow"]);

                                // A NULL product status keeps the previous value, which is 0 on
                                // the first row.
                                memberProductStatus = dataReader["MemberProductStatus"] == DBNull.Value ? memberProductStatus : Convert.ToByte(dataReader["MemberProductStatus"]);
                                timezone = (string)dataReader["timezone"];
                                tenantstaffId = Convert.ToInt32(dataReader["AppointmentWith"]);
                                var startDate = TimeZoneConverter.ConvertTimeByTimeZone(timezone, (DateTime)dataReader["StartDate"]);
                                appointmentStart = TimeZoneConverter.ConvertTimeByTimeZone(timezone, (DateTime)dataReader["StartDate"]);
                                Purposeid = Convert.ToString(dataReader["Purposeid"]);
                                Commission = Convert.ToBoolean(dataReader["Commission"]);
                                // Id of another schedule entry that the update marks as charged;
                                // it reaches the update method through the returned JSON.
                                otherScheduleXrefId = Convert.ToInt64(dataReader["OtherSchedulXref_MemberidUpdate"]);

                                // The counters read from the row are handed in by ref, so the
                                // validator may change them before they go into the JSON.
                                msgstatus = Class_ValidateMemberAppointmentStatusUpdate(OldAppointmentStatus, NewAppointmentStatus, timezone, startDate, tenantstaffId, memberProductStatus, Commission, XREF_ScheduleId, otherScheduleXrefId, ref unchargeablenoshow, ref used, ref TotalUsed, ref TotalBooked, ref TotalNoShow, ref Msg);
                            }



                        }
                    }
                }
            }
            #region "validate slot"

            // A false msgstatus with no message still needs a reason for the caller, so a generic
            // one is supplied.
            if (!msgstatus)
            {
                if (string.IsNullOrEmpty(Msg))
                {
                    Msg = "Unable to read data from server";
                }
            }
            else
            {
                // The slot check runs only for paid purposes being marked attended, and only after
                // the row validators have passed.
                if (NewAppointmentStatus == Constants.AppointmentStatus.Attended && !isUnpaid)
                {
                    string validationMessage = "";
                    bool isValid = false;

                    MySqlParameter[] appointmentParams = new MySqlParameter[4];
                    appointmentParams[0] = new MySqlParameter("@MemberId", MemberId);
                    appointmentParams[1] = new MySqlParameter("@Tenantid", TenantId);
                    appointmentParams[2] = new MySqlParameter("@Purposeid", Purposeid);
                    // msgstatus can only be true after the read loop has assigned
                    // appointmentStart, so .Value does not hit null here.
                    appointmentParams[3] = new MySqlParameter("@Appointment", appointmentStart.Value.DateTime);

                    using (MySqlDataReader data_reader = ScheduleDAL.Schedule_CanCreateAppointment_New(appointmentParams))
                    {
                        if (data_reader.HasRows)
                        {
                            Hashtable validationResult = null;
                            // On rejection only the validation message is kept, and the hashtable
                            // result is not read afterwards.
                            isValid = ValidateAppointment(data_reader, true, ref validationResult, ref validationMessage);

                            if (!isValid)
                            {
                                Msg = validationMessage;
                            }
                        }
                    }
                }
            }

            #endregion
            // Built by concatenation: the counters are bare numbers and Used is the quoted text of
            // bool.ToString(). For example, used=true with 3 used, 1 no-show and 5 booked gives
            // "Used":"True","TotalUsed":3,"TotalNoShow":1,"TotalBooked":5.
            return "{\"OtherSchedulXref_MemberidUpdate\":" + otherScheduleXrefId + ",\"timezone\":\"" + timezone + "\",\"Used\":\"" + used.ToString() + "\",\"TotalUsed\":" + TotalUsed + ",\"TotalNoShow\":" + TotalNoShow + ",\"TotalBooked\":" + TotalBooked + "}";
        }

        /// <summary>
        /// Applies the status change inside tran, using the counters computed during validation. It
        /// returns the DAL result, or 0 after rolling tran back when the charged update or the
        /// cancellation window check fails.
        /// </summary>
        public long Class_MemberAppointmentStatus_Update_New(int MemberId, long XREF_ScheduleId, Byte OldAppointmentStatus, Byte NewAppointmentStatus, string CancellationReason, bool iscancelledinrestrictperiods, string data, ref string Msg)
        {
            long li = 0;
            // data must be the JSON returned by Class_MemberAppointmentStatus_Validate_Update, and
            // every key read below is cast directly, so all of them must be present.
            JObject o = JObject.Parse(data);
            if ((int)o["OtherSchedulXref_MemberidUpdate"] > 0)
            {
                // Example: with 42 in the data and an XREF_ScheduleId of 17, entry 42 is marked
                // charged first; a value of 0 or 17 skips this step.
                if (XREF_ScheduleId != (int)o["OtherSchedulXref_MemberidUpdate"])
                {
                    MySqlParameter[] chargedParams = new MySqlParameter[1];
                    chargedParams[0] = new MySqlParameter("@Xref_ScheduleID", (int)o["OtherSchedulXref_MemberidUpdate"]);


                    int updatedRows = ScheduleDAL.Schedule_Appointment_Updatecharged(tran, chargedParams);

                    // Zero affected rows aborts the whole update, and the transaction is rolled
                    // back before returning.
                    if (updatedRows <= 0)
                    {
                        Msg = "Cannot update data of No show that has been charged.";
                        tran.Rollback();
                        return 0;
                    }
                }
            }

            // Optional strings become DBNull when null or empty, and nullable values become DBNull
            // when they have no value.
            MySqlParameter[] p = new MySqlParameter[31];
            p[0] = new MySqlParameter("@TenantId", TenantId);
            p[1] = new MySqlParameter("@MemberId", MemberId);
            p[2] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
            p[3] = new MySqlParameter("@StatusId", NewAppointmentStatus);
            p[4] = new MySqlParameter("@UpdatedBy", LoggedInUser);
            // The update time is the current time in the appointment's timezone taken from the
            // validation data, stored without its offset.
            p[5] = new MySqlParameter("@UpdatedDate", TimeZoneConverter.GetCurrentTimeByTimeZone((string)o["timezone"]).DateTime);
            // Used arrives as the text "True" or "False", and Json.NET's bool conversion parses
            // that text.
            p[6] = new MySqlParameter("@Used", ((bool)o["Used"]) ? 1 : 0);
            p[7] = new MySqlParameter("@TotalUsed", (int)o["TotalUsed"]);
            // A negative total such as -1 yields a Decimal-typed parameter with no value set,
            // while 0 or more, such as 5, is passed as the number.
            if ((int)o["TotalBooked"] < Convert.ToInt16(0))
                p[8] = new MySqlParameter("@TotalBooked", MySqlDbType.Decimal);
            else
                p[8] = new MySqlParameter("@TotalBooked", (int)o["TotalBooked"]);

            p[9] = new MySqlParameter("@TotalNoShow", (int)o["TotalNoShow"]);

            p[10] = new MySqlParameter("@TrackMode", TrackMode);
            p[11] = new MySqlParameter("@MachineID", (object)MachineId ?? DBNull.Value);
            // The attendance type records how attendance was tracked only when the new status is
            // Attended; otherwise it is an empty string.
            p[12] = new MySqlParameter("@AttendanceType", NewAppointmentStatus == Constants.AppointmentStatus.Attended ? TrackMode : "");
            p[13] = new MySqlParameter("@Reason", !string.IsNullOrEmpty(CancellationReason) ? (object)CancellationReason : DBNull.Value);
            p[14] = new MySqlParameter("@MachineTime", !MachineTime.HasValue ? DBNull.Value : (object)MachineTime.Value.DateTime);
            p[15] = new MySqlParameter("@ServerTime", !ServerTime.HasValue ? DBNull.Value : (object)ServerTime.Value.DateTime);

            p[16] = new MySqlParameter("@TimeType", !string.IsNullOrEmpty(TimeType) ? (object)TimeType : DBNull.Value);
            p[17] = new MySqlParameter("@MachineTimeVerifiedby", !MachineTimeVerifiedBy.HasValue ? DBNull.Value : (object)MachineTimeVerifiedBy);
            p[18] = new MySqlParameter("@VerifiedTime", !VerifiedTime.HasValue ? DBNull.Value : (object)VerifiedTime);
            p[19] = new MySqlParameter("@VerifiedComments", !string.IsNullOrEmpty(VerifiedComments) ? (object)VerifiedComments : DBNull.Value);

            p[20] = new MySqlParameter("@ClassSubtype", !string.IsNullOrEmpty(ClassSubtype) ? (object)ClassSubtype : DBNull.Value);
            p[21] = new MySqlParameter("@ClassSubId", (object)ClassSubId);

            p[22] = new MySqlParameter("@Description", !string.IsNullOrEmpty(Description) ? (object)Description : DBNull.Value);
            p[23] = new MySqlParameter("@vGuid", !string.IsNullOrEmpty(vGuid) ? (object)vGuid : DBNull.Value);

            p[24] = new MySqlParameter("@MAXCapacity", (object)MAXCapacity);
            p[25] = new MySqlParameter("@MAXWaitList", (object)MAXWaitList);
            p[26] = new MySqlParameter("@RecordType", !string.IsNullOrEmpty(RecordType) ? (object)RecordType : DBNull.Value);
            p[27] = new MySqlParameter("@IsRecurring", IsRecurring ? 1 : 0);
            p[28] = new MySqlParameter("@SessionNature", !string.IsNullOrEmpty(SessionNature) ? (object)SessionNature : DBNull.Value);
            p[29] = new MySqlParameter("@ClassStatus", !string.IsNullOrEmpty(ClassStatus) ? (object)ClassStatus : DBNull.Value);
            p[30] = new MySqlParameter("@iscancelledinrestrictperiods", iscancelledinrestrictperiods);

            // The cancel-before window is checked against the same timezone-based current time,
            // and a non-empty Msg afterwards rolls tran back and returns 0 before the status is
            // written. This method never clears Msg, so it should be empty on entry.
            if (NewAppointmentStatus == Constants.AppointmentStatus.Cancelled)
            {
                Validate_cancelonbefore_in_minute_setting(XREF_ScheduleId, TrackMode, TenantId, LoggedInUser, TimeZoneConverter.GetCurrentTimeByTimeZone((string)o["timezone"]).DateTime, ref Msg);
                if (!string.IsNullOrEmpty(Msg))
                {
                    tran.Rollback();
                    return 0;
                }
            }
            li = AldeRix.VelneVik.ScheduleDAL.Schedule_MemberAppointmentStatus_Update(tran, p);
            // The member's overall status is refreshed in the same transaction after the
            // appointment row changes.
            Common.FunUpdateMemberStatus(MemberId, tran);
            // This if governs the whole try block, so a notification goes out only for
            // cancellations and only after the write. Any exception from building or sending it is
            // swallowed, and li is still returned.
            if (NewAppointmentStatus == Constants.AppointmentStatus.Cancelled)
            try
            {
                AldeRix.CylaRio.ApiNotification mdl = new AldeRix.CylaRio.ApiNotification();
                mdl.memberid = MemberId.ToString().Trim();
                mdl.subject = PurposeName + "(Cancelled)";
                // The payload holds a plain default message and a GCM entry whose value is itself
                // a JSON string, hence the escaped quotes.
                mdl.message = "{\n\"default\": \"Your class " + PurposeName+ " is cancelled. \" , \n\"GCM\": \"{ \\\"data\\\": { \\\"message\\\": \\\"Your class " + PurposeName + "is cancelled. \\\",  \\\"priority\\\": 1    } }\"\n}";
                string status = AldeRix.VelneVik.AWSDAL.SendNotification(mdl);
            }
            catch (Exception) { }
            return li;
        }
    }
}
