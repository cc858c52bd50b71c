/*
 * Turns stored-procedure readers into JSON for appointment purposes and for one member's schedule,
 * and changes the status of one member appointment. The JSON methods project each reader row into
 * an anonymous object and serialize the sequence. If anything throws, they log the error and
 * return an empty string. The status update runs a chain of checks: manual attendance rules,
 * delay-payment validation, base membership, a per-row validation procedure and, for paid attended
 * visits, a booking check. It stops with 0 and a reason in Msg at the first refusal. Its writes
 * run on the instance's tran transaction, which it commits itself only when DontCommitTran is
 * false.
 */
using System.Collections;
using System.Linq;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using AldeRix.CylaRio;
using System;
using System.ServiceModel;
using System.Web;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        /// <summary>
        /// Returns the purposes from Schedule_Purpose_ByAppointment as a JSON array of id, name and
        /// status, or an empty string when reading or converting fails.
        /// </summary>
        public string Schedule_Purpose_ByAppointment_ToJSON()
        {
            string result = string.Empty;
            MySqlParameter[] coll =
            {
                new MySqlParameter("@TenantId",TenantId),
                new MySqlParameter("@CompanyId",CompanyId)
            };
            // Declared outside the try so the catch can close a reader that was opened before the
            // failure.
            MySqlDataReader sDR = null;
            try
            {
                sDR = this.Schedule_Purpose_ByAppointment();
                // Select is deferred, so rows are read only when the serializer enumerates the
                // sequence, and the reader must stay open until the JSON call returns.
                // Convert.ToInt32 and Convert.ToBoolean throw on a DBNull column, which lands in
                // the catch and gives an empty string.
                var scheduleinfo = sDR.Cast<DbDataRecord>().Select(
                    row => new
                    {
                        PurposeId = Convert.ToInt32(row["PurposeId"]),
                        PurposeName = Convert.ToString(row["PurposeName"]),
                        PurposeStatus = Convert.ToBoolean(row["PurposeStatus"]),
                    });
                result = JSONHelper.AnonymousObject_toJson(scheduleinfo);
                // Closed only after serialization has consumed every row.
                sDR.Close();
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown, so the caller sees only the empty result.
                FFErrorLog.LogError(ex);
                if (sDR != null) sDR.Close();
            }
            return result;
        }

        /// <summary>
        /// Fetches the schedule of the first entry in ScheduleMembers for this tenant.
        /// ScheduleMembers must hold at least one member, and entries after the first play no part
        /// in the query.
        /// </summary>
        public MySqlDataReader Schedule_GetSchedule_ByMember()
        {
            MySqlParameter[] coll =
            {
                new MySqlParameter("@MemberId",this.ScheduleMembers[0].MemberId),
                new MySqlParameter("@Tenantid", this.TenantId)
            };

            return ScheduleDAL.Schedule_GetSchedule_ByMember(coll);
        }

        /// <summary>
        /// Serializes the member schedule as JSON. Column values pass through unconverted, so
        /// database nulls reach the serializer as DBNull instead of throwing during the projection.
        /// </summary>
        public string Schedule_GetSchedule_ByMember_ToJson()
        {
            string result = string.Empty;
            MySqlDataReader sDR = null;
            try
            {
                sDR = this.Schedule_GetSchedule_ByMember();
                var scheduleinfo = sDR.Cast<DbDataRecord>().Select(
                    row => new
                    {
                        ScheduleId = row["ScheduleId"],
                        StartDate = row["StartDate"],
                        EndDate = row["EndDate"],
                        Xref_ScheduleId = row["Xref_ScheduleId"],
                        PurposeId = row["PurposeId"],
                        Used = row["Used"],
                        StatusId = row["StatusId"],
                        MemberProductInfoId = row["MemberProductInfoId"],
                        PurposeName = row["PurposeName"],
                        DarkColor = row["DarkColor"],
                        LightColor = row["LightColor"],
                        //Start Modify AppointmentWith to 0,1,2,3,4
                        AppointmentWith = row["AppointmentWith"],
                        //End Modify AppointmentWith to 0,1,2,3,4
                        EntryBy = row["EntryBy"],

                    });
                // As above, the rows are enumerated inside the serializer, so the reader is closed
                // only afterwards.
                result = JSONHelper.AnonymousObject_toJson(scheduleinfo);
                sDR.Close();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the empty string set at the start is
                // returned.
                FFErrorLog.LogError(ex);
                if (sDR != null) sDR.Close();
            }
            return result;
        }

        //Start Added iscancelledinrestrictperiods
        public long Schedule_MemberAppointmentStatus_Update(int MemberId, long XREF_ScheduleId, byte OldAppointmentStatus, byte NewAppointmentStatus, string CancellationReason, bool iscancelledinrestrictperiods, ref string Msg, bool DontCommitTran = false)
        //End Added iscancelledinrestrictperiods
        {
            // Returns the count reported by the final status update, or 0 whenever a check
            // refuses, with Msg holding the reason; callers must treat 0 as failure rather than
            // reading Msg alone.
            Common.getUserLanguage(UserLanguage);

            long result = 0;
            // Stays false unless a validation row sets it, so a validation procedure that returns
            // no rows ends in refusal.
            bool allow = false;

            MySqlParameter[] parameters =
                {
                    new MySqlParameter("@XREF_ScheduleId",XREF_ScheduleId)
                };

            // Marking an appointment attended passes extra gates before the checks that apply to
            // every status change.
            if (NewAppointmentStatus == Constants.AppointmentStatus.Attended)
            {
                bool allowDspaymentcreation = false;
                bool DisallowManualStatusUpdate = false;
                bool isdisallowed = false;
                MySqlParameter[] delaypayparam = new MySqlParameter[3];
                delaypayparam[0] = new MySqlParameter("@userId", LoggedInUser);
                delaypayparam[1] = new MySqlParameter("@comanyId", CompanyId);
                delaypayparam[2] = new MySqlParameter("@tenantId", TenantId);

                // The user-level template flag and the purpose-level flag are combined below;
                // neither one alone blocks the update.
                DisallowManualStatusUpdate = Common.User_hasAccess_toTemplateAttr("DisallowManualStatusUpdate", Convert.ToInt32(LoggedInUser), Convert.ToInt32(TenantId), Convert.ToInt32(CompanyId));
                isdisallowed = Schedule_IsManualStatusUpdateDisallowed(tran, Convert.ToInt64(PurposeId));
                using (MySqlDataReader deldr = ScheduleDAL.Schedule_Purpose_GetByXref_ScheduleId(parameters))
                {
                    if (deldr.HasRows)
                    {
                        while (deldr.Read())
                        {
                            allowDspaymentcreation = Convert.ToBoolean(deldr["AllowDelayPaymentCreation"]);
                        }

                    }
                }


                if (isdisallowed)
                {
                    // Refused only when the purpose disallows manual updates, the user's template
                    // carries the flag and the attendance did not come from a device. TrackMode is
                    // compared in lower case, so "Device" counts as a device too.
                    if (DisallowManualStatusUpdate && TrackMode.ToLower() != "device")
                    {//Manual update is not allowed for this purpose.	
                        // API callers get the literal English text; web callers get the page-local
                        // resource looked up with that same text as its key.
                        if (isapirequest)
                        {
                            Msg = "This purpose cannot be marked as Attended.";
                        }
                        else
                        {
                            Msg = (String)HttpContext.GetLocalResourceObject(VirtualUrl, "This purpose cannot be marked as Attended.");
                        }
                        return 0;
                    }
                }
                // The hashtable carries "success" and "message" entries. Convert.ToBoolean of a
                // missing entry (null) gives false, so an absent success flag also refuses the
                // update.
                Hashtable ht = ValidateDelayPaymentAppointmentCreation(XREF_ScheduleId);
                if (!Convert.ToBoolean(ht["success"]))
                {
                    Msg = Convert.ToString(ht["message"]);
                    return 0;
                }
            }
            MySqlParameter[] coll =
            {
                new MySqlParameter("@MemberId",MemberId),
                new MySqlParameter("@Xref_ScheduleId",XREF_ScheduleId),
                new MySqlParameter("@Tenantid", this.TenantId),
                new MySqlParameter("@Param_OldAppointmentStatus", OldAppointmentStatus),
                new MySqlParameter("@Param_NewAppointmentStatus", NewAppointmentStatus)

            };

            // These hold what the validation procedure returns. The counters are passed by ref to
            // the validators, and the values they leave behind are the ones written by the update.
            bool MemberBaseProductRequired = false;
            bool NoBaseMembership = true;
            bool used = false;
            Int16 InChargeablenoShow = 0;
            Int16 totalused = 0;
            Int16 totalbooked = 0;
            Int16 totalnoshow = 0;
            DateTimeOffset? appointmentTime = null;
            Int32 AppointmentWith = 0; //Change from bool to Int32
            bool iscommission = false;
            string purposeid = "";
            long OtherSchedulXref_MemberidUpdate = 0;


            // Cleared so that, after validation, an empty Msg means no validator explained its
            // refusal.
            Msg = "";

            //Check  Base Membership
            NoBaseMembership = (!CheckBaseMembership(MemberId, XREF_ScheduleId, ref MemberBaseProductRequired));
             
            // CheckBaseMembership reports through its ref argument whether a base membership is
            // required. The update is refused only when one is required, none exists and the new
            // status is not Cancelled, so a cancellation always gets past this check.
            if (MemberBaseProductRequired)
            {
                if (NoBaseMembership && NewAppointmentStatus != (byte)EnumAppointmentStatus.Cancelled)
                {
                    Msg = " Base membership required.";
                    return 0;
                }
            }

            byte memberProductInfoStatus = 0;

            string timeZone = string.Empty;
            bool ManualStatusUpdate = false;
            // Runs on tran, the same transaction that the writes below use.
            using (MySqlDataReader resulttransdr = SqlHelper.ExecuteReader(tran, "Schedule_ValidateAppointmentUpdate", coll))
            {
                if (resulttransdr.HasRows)
                {
                    // Each row overwrites allow and the captured values, so when there are several
                    // rows the last one decides.
                    while (resulttransdr.Read())

                    {
                        /*----------------------------------start  code for delay payment appointment---------------------------------------------------*/
                        if (resulttransdr["PurposeType"].ToString() == "unpaid")
                        {
                            // Unpaid purposes go through a separate validator that reads no
                            // counters or product status from the row. memberProductInfoStatus is
                            // still 0 here unless an earlier paid row set it.
                            timeZone = (string)resulttransdr["timezone"];
                            var convertedAppointmentTime = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(resulttransdr["StartDate"]), timeZone);
                            appointmentTime = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(resulttransdr["StartDate"]), timeZone);
                            AppointmentWith = (Int32)(resulttransdr["AppointmentWith"]);

                            allow = Schedule_ValidateMemberAppointmentStatusUpdate_UnPaid(OldAppointmentStatus, NewAppointmentStatus,
                                timeZone, convertedAppointmentTime, AppointmentWith, memberProductInfoStatus,
                                ref InChargeablenoShow, ref used, ref totalused, ref totalbooked, ref totalnoshow, ref Msg);
                            // Marks the unpaid path, so the booking check for attended status is
                            // skipped later.
                            ManualStatusUpdate = true;
                        }

                        /*----------------------------------end code for delay payment appointment---------------------------------------------------*/
                        else
                        {
                            // Paid path: the counters and product status come from the row. A
                            // DBNull MemberProductStatus keeps the previous value, which is 0 on
                            // the first row.
                            used = Convert.ToBoolean(resulttransdr["used"]);
                            InChargeablenoShow = Convert.ToInt16(resulttransdr["UnChargeablenoShow"]);
                            totalused = Convert.ToInt16(resulttransdr["TotalUsed"]);
                            totalbooked = Convert.ToInt16(resulttransdr["TotalBooked"]);
                            totalnoshow = Convert.ToInt16(resulttransdr["TotalNoShow"]);
                            memberProductInfoStatus = resulttransdr["MemberProductStatus"] == DBNull.Value ? memberProductInfoStatus : Convert.ToByte(resulttransdr["MemberProductStatus"]);
                            timeZone = Convert.ToString(resulttransdr["timezone"]);
                            //Start modified AppointmentWith to 0,1,2,3,4
                            AppointmentWith = Convert.ToInt32(resulttransdr["AppointmentWith"]);
                            //End modified AppointmentWith to 0,1,2,3,4
                            var convertedAppointmentTime = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(resulttransdr["StartDate"]), timeZone);
                            appointmentTime = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(resulttransdr["StartDate"]), timeZone);
                            purposeid = Convert.ToString(resulttransdr["Purposeid"]);
                            iscommission = Convert.ToBoolean(resulttransdr["Commission"]);
                            // Id of another appointment whose charge is updated before the status
                            // write, but only when it is positive and differs from
                            // XREF_ScheduleId.
                            OtherSchedulXref_MemberidUpdate = Convert.ToInt64(resulttransdr["OtherSchedulXref_MemberidUpdate"]);

                            // The validator may change used and the counters; the adjusted values
                            // are the ones that get written.
                            allow = Schedule_ValidateMemberAppointmentStatusUpdate(OldAppointmentStatus, NewAppointmentStatus, timeZone, convertedAppointmentTime, AppointmentWith, memberProductInfoStatus, iscommission, XREF_ScheduleId, OtherSchedulXref_MemberidUpdate,
                                ref InChargeablenoShow, ref used, ref totalused, ref totalbooked, ref totalnoshow, ref Msg);
                        }
                    }
                }
            }

            // A refusal that no validator explained, including an empty result set, gets a generic
            // message; either way 0 is returned.
            if (!allow)
            {
                if (string.IsNullOrEmpty(Msg))
                {
                    if (isapirequest)
                    {
                        Msg = "Unable to read data from server";
                    }
                    else
                    {
                        Msg = (String)HttpContext.GetLocalResourceObject(VirtualUrl, "Unable to read data from server");
                    }
                    return 0;
                }
                else
                {
                    return 0;
                }
            }


            //start code added for delay app dsa on 09-apr-18
            //datasheet no 86
            if (NewAppointmentStatus == Constants.AppointmentStatus.Attended)
            {
                // Only paid purposes re-run the booking check. appointmentTime has a value here,
                // because allow can only be true after a row has set it.
                if (!ManualStatusUpdate)
                {
                    string Msg2 = "";
                    bool allow2 = false;

                    MySqlParameter[] colls =
                          {
                        new MySqlParameter("@MemberId",MemberId),
                        new MySqlParameter("@Tenantid", this.TenantId),
                        new MySqlParameter("@Purposeid", purposeid),
                        new MySqlParameter("@Appointment", appointmentTime.Value.DateTime)

                    };
                    // With no rows the check is skipped and the update goes ahead; otherwise
                    // ValidateAppointment decides, and its message replaces Msg on refusal.
                    using (MySqlDataReader resultdr = ScheduleDAL.Schedule_CanCreateAppointment_New(colls, tran))
                    {
                        if (resultdr.HasRows)
                        {

                            Hashtable ht = null;
                            allow2 = ValidateAppointment(resultdr, true, ref ht, ref Msg2);
                            if (!allow2)
                            {
                                Msg = Msg2;

                                return 0;
                            }
                        }
                    }
                }
            }
            //end  code added for delay app dsa on 09-apr-18


            if (DontCommitTran)
            {
                // With DontCommitTran the caller owns tran, so nothing is committed in this
                // branch; a failed step still rolls the transaction back before returning 0.
                if (OtherSchedulXref_MemberidUpdate > 0)
                {
                    if (XREF_ScheduleId != OtherSchedulXref_MemberidUpdate)
                    {
                        MySqlParameter[] updatear = new MySqlParameter[1];
                        updatear[0] = new MySqlParameter("@Xref_ScheduleID", OtherSchedulXref_MemberidUpdate);

                        // A count of 0 or less means the other appointment could not be marked
                        // charged, and the whole transaction is rolled back.
                        int result_charge = ScheduleDAL.Schedule_Appointment_Updatecharged(tran, updatear);
                        if (result_charge <= 0)
                        {
                            if (isapirequest)
                            {
                                Msg = "Cannot update data of No show that has been charged.";
                            }
                            else
                            {
                                Msg = (String)HttpContext.GetLocalResourceObject(VirtualUrl, "Cannot update data of No show that has been charged.");
                            }
                            tran.Rollback();
                            return 0;
                        }
                    }
                }

                MySqlParameter[] topara = new MySqlParameter[31];
                topara[0] = new MySqlParameter("@TenantId", TenantId);
                topara[1] = new MySqlParameter("@MemberId", MemberId);
                topara[2] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
                topara[3] = new MySqlParameter("@StatusId", NewAppointmentStatus);
                topara[4] = new MySqlParameter("@UpdatedBy", LoggedInUser);
                // The update time is the current time in the appointment's time zone, taken from
                // the last validation row.
                topara[5] = new MySqlParameter("@UpdatedDate", Common.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(timeZone).DateTime));

                topara[6] = new MySqlParameter("@Used", used ? 1 : 0);
                topara[7] = new MySqlParameter("@TotalUsed", totalused);
                // A negative booked total is sent as a Decimal parameter with no value set instead
                // of the number. For example, -1 goes out as null, while 0 and above are sent as
                // they are.
                if (totalbooked < 0)
                    topara[8] = new MySqlParameter("@TotalBooked", MySqlDbType.Decimal);
                else
                    topara[8] = new MySqlParameter("@TotalBooked", totalbooked);
                topara[9] = new MySqlParameter("@TotalNoShow", totalnoshow);
                topara[10] = new MySqlParameter("@TrackMode", TrackMode);
                topara[11] = new MySqlParameter("@MachineID", MachineId);
                // The track mode is recorded as the attendance type only for attended status;
                // every other status sends an empty string.
                topara[12] = new MySqlParameter("@AttendanceType", NewAppointmentStatus == (byte)EnumAppointmentStatus.ATTENDED ? TrackMode : "");
                // Empty optional strings are sent as DBNull, so the columns store NULL instead of
                // an empty string.
                topara[13] = new MySqlParameter("@Reason", string.IsNullOrEmpty(CancellationReason) ? (Object)DBNull.Value : (Object)CancellationReason);
                topara[14] = new MySqlParameter("@MachineTime", MachineTime == null ? (Object)DBNull.Value : (Object)MachineTime.Value.DateTime);
                topara[15] = new MySqlParameter("@ServerTime", ServerTime == null ? (Object)DBNull.Value : (Object)ServerTime.Value.DateTime);
                topara[16] = new MySqlParameter("@TimeType", string.IsNullOrEmpty(TimeType) ? (Object)DBNull.Value : (Object)TimeType);
                topara[17] = new MySqlParameter("@MachineTimeVerifiedby", MachineTimeVerifiedBy);
                topara[18] = new MySqlParameter("@VerifiedTime", VerifiedTime);
                topara[19] = new MySqlParameter("@VerifiedComments", string.IsNullOrEmpty(VerifiedComments) ? (Object)DBNull.Value : (Object)VerifiedComments);
                topara[20] = new MySqlParameter("@ClassSubtype", string.IsNullOrEmpty(ClassSubtype) ? (Object)DBNull.Value : (Object)ClassSubtype);
                topara[21] = new MySqlParameter("@ClassSubId", ClassSubId);
                topara[22] = new MySqlParameter("@Description", string.IsNullOrEmpty(Description) ? (Object)DBNull.Value : (Object)Description);
                topara[23] = new MySqlParameter("@vGuid", string.IsNullOrEmpty(vGuid) ? (Object)DBNull.Value : (Object)vGuid);
                topara[24] = new MySqlParameter("@MAXCapacity", MAXCapacity);
                topara[25] = new MySqlParameter("@MAXWaitList", MAXWaitList);
                topara[26] = new MySqlParameter("@RecordType", string.IsNullOrEmpty(RecordType) ? (Object)DBNull.Value : (Object)RecordType);
                topara[27] = new MySqlParameter("@IsRecurring", IsRecurring ? 1 : 0);
                topara[28] = new MySqlParameter("@SessionNature", string.IsNullOrEmpty(SessionNature) ? (Object)DBNull.Value : (Object)SessionNature);
                topara[29] = new MySqlParameter("@ClassStatus", string.IsNullOrEmpty(ClassStatus) ? (Object)DBNull.Value : (Object)ClassStatus);
                //Start Added iscancelledinrestrictperiods
                topara[30] = new MySqlParameter("@iscancelledinrestrictperiods", iscancelledinrestrictperiods);
                //End Added iscancelledinrestrictperiods
                if (NewAppointmentStatus == (byte)EnumAppointmentStatus.Cancelled)
                {
                    // Cancellation timing is checked only after all parameters are built. Any
                    // message it sets rolls the transaction back and returns 0 before the write.
                    Validate_cancelonbefore_in_minute_setting(XREF_ScheduleId, TrackMode, TenantId, LoggedInUser, TimeZoneConverter.GetCurrentTimeByTimeZone(timeZone).DateTime, ref Msg);
                    if (!string.IsNullOrEmpty(Msg))
                    {
                        tran.Rollback();
                        return 0;
                    }
                }
                // Returns the update count without committing and without calling
                // Common.FunUpdateMemberStatus; both are left to the caller that owns the
                // transaction.
                result = ScheduleDAL.Schedule_MemberAppointmentStatus_Update(tran, topara);
            }
            else
            {
                // The using block disposes tran on every exit, including the early returns, so the
                // instance's transaction is finished once this branch ends.
                using (MySqlTransaction transaction = tran)
                {
                    if (OtherSchedulXref_MemberidUpdate > 0)
                    {
                        if (XREF_ScheduleId != OtherSchedulXref_MemberidUpdate)
                        {
                            MySqlParameter[] updatear = new MySqlParameter[1];
                            updatear[0] = new MySqlParameter("@Xref_ScheduleID", OtherSchedulXref_MemberidUpdate);

                            // Same charge step as in the caller-owned branch, on the same
                            // transaction, so a later rollback also undoes it.
                            int result_charge = ScheduleDAL.Schedule_Appointment_Updatecharged(tran, updatear);
                            if (result_charge <= 0)
                            {
                                if (isapirequest)
                                {
                                    Msg = "Cannot update data of No show that has been charged.";
                                }
                                else
                                {
                                    Msg = (String)HttpContext.GetLocalResourceObject(VirtualUrl, "Cannot update data of No show that has been charged.");
                                }
                                tran.Rollback();
                                return 0;
                            }
                        }
                    }

                    MySqlParameter[] topara = new MySqlParameter[31];
                    topara[0] = new MySqlParameter("@TenantId", TenantId);
                    topara[1] = new MySqlParameter("@MemberId", MemberId);
                    topara[2] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
                    topara[3] = new MySqlParameter("@StatusId", NewAppointmentStatus);
                    topara[4] = new MySqlParameter("@UpdatedBy", LoggedInUser);
                    // As above, the update time uses the appointment's time zone from the
                    // validation row.
                    topara[5] = new MySqlParameter("@UpdatedDate", Common.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(timeZone).DateTime));
                    topara[6] = new MySqlParameter("@Used", used ? 1 : 0);
                    topara[7] = new MySqlParameter("@TotalUsed", totalused);
                    // A negative booked total again becomes a valueless Decimal parameter.
                    if (totalbooked < 0)
                        topara[8] = new MySqlParameter("@TotalBooked", MySqlDbType.Decimal);
                    else
                        topara[8] = new MySqlParameter("@TotalBooked", totalbooked);
                    topara[9] = new MySqlParameter("@TotalNoShow", totalnoshow);
                    topara[10] = new MySqlParameter("@TrackMode", TrackMode);
                    topara[11] = new MySqlParameter("@MachineID", MachineId);
                    topara[12] = new MySqlParameter("@AttendanceType", NewAppointmentStatus == (byte)EnumAppointmentStatus.ATTENDED ? TrackMode : "");
                    topara[13] = new MySqlParameter("@Reason", string.IsNullOrEmpty(CancellationReason) ? null : CancellationReason);
                    topara[14] = new MySqlParameter("@MachineTime", MachineTime == null ? (Object)DBNull.Value : Common.ToDateTime(MachineTime));
                    topara[15] = new MySqlParameter("@ServerTime", ServerTime == null ? (Object)DBNull.Value : Common.ToDateTime(ServerTime));
                    topara[16] = new MySqlParameter("@TimeType", string.IsNullOrEmpty(TimeType) ? (Object)DBNull.Value : (Object)TimeType);
                    topara[17] = new MySqlParameter("@MachineTimeVerifiedby", MachineTimeVerifiedBy);
                    topara[18] = new MySqlParameter("@VerifiedTime", Common.ToDateTime(VerifiedTime));
                    topara[19] = new MySqlParameter("@VerifiedComments", string.IsNullOrEmpty(VerifiedComments) ? (Object)DBNull.Value : (Object)VerifiedComments);
                    topara[20] = new MySqlParameter("@ClassSubtype", string.IsNullOrEmpty(ClassSubtype) ? (Object)DBNull.Value : (Object)ClassSubtype);
                    topara[21] = new MySqlParameter("@ClassSubId", ClassSubId);
                    topara[22] = new MySqlParameter("@Description", string.IsNullOrEmpty(Description) ? (Object)DBNull.Value : (Object)Description);
                    topara[23] = new MySqlParameter("@vGuid", string.IsNullOrEmpty(vGuid) ? (Object)DBNull.Value : (Object)vGuid);
                    topara[24] = new MySqlParameter("@MAXCapacity", MAXCapacity);
                    topara[25] = new MySqlParameter("@MAXWaitList", MAXWaitList);
                    topara[26] = new MySqlParameter("@RecordType", string.IsNullOrEmpty(RecordType) ? (Object)DBNull.Value : (Object)RecordType);
                    topara[27] = new MySqlParameter("@IsRecurring", IsRecurring ? 1 : 0);
                    topara[28] = new MySqlParameter("@SessionNature", string.IsNullOrEmpty(SessionNature) ? (Object)DBNull.Value : (Object)SessionNature);
                    topara[29] = new MySqlParameter("@ClassStatus", string.IsNullOrEmpty(ClassStatus) ? (Object)DBNull.Value : (Object)ClassStatus);
                    //Start Added iscancelledinrestrictperiods
                    topara[30] = new MySqlParameter("@iscancelledinrestrictperiods", iscancelledinrestrictperiods ? 1 : 0);
                    //End Added iscancelledinrestrictperiods

                    if (NewAppointmentStatus == (byte)EnumAppointmentStatus.Cancelled)
                    {
                        // A late cancellation sets Msg, which rolls back everything done so far,
                        // including the charge update.
                        Validate_cancelonbefore_in_minute_setting(XREF_ScheduleId, TrackMode, TenantId, LoggedInUser, TimeZoneConverter.GetCurrentTimeByTimeZone(timeZone).DateTime, ref Msg);
                        if (!string.IsNullOrEmpty(Msg))
                        {
                            tran.Rollback();
                            return 0;
                        }
                    }

                    // The status write and the member-status refresh share the transaction and are
                    // committed together only when the write reports rows. A result of 0 rolls
                    // everything back, including the charge update on the other appointment.
                    result = ScheduleDAL.Schedule_MemberAppointmentStatus_Update(transaction, topara);
                    if (result > 0)
                    {
                        Common.FunUpdateMemberStatus(MemberId, transaction);
                        transaction.Commit();
                    }
                    else
                    {
                        tran.Rollback();
                    }
                }
            }
            // Holds the update count: committed in the self-managed branch, uncommitted in the
            // caller-owned one.
            return result;
        }
    }
}
