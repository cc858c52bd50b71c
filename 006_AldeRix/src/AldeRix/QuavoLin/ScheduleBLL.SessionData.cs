/*
 * Packs values from this ScheduleBLL instance, or from method arguments, into MySQL parameters and
 * hands them to matching static ScheduleDAL methods. It also loads one schedule, with its users
 * and members, from a reader that returns several result sets. The update methods read vGuid,
 * Repeat_Summary and TenantId straight from the instance, so a caller must set those properties
 * before calling. Parameter names such as "@vGuid" are passed exactly as written, so renaming one
 * here changes what the DAL receives. The loader reads the schedule row, then the users, then the
 * members, in that fixed order, and closes the reader at the end.
 */
using System;
using System.Globalization;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System.Data;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {

        /// <summary>
        /// Sends this instance's Repeat_Summary and vGuid to the DAL. Nothing is validated here and
        /// nothing is returned, so an unset vGuid goes through as whatever value it holds.
        /// </summary>
        public void RepeatSummary_update()
        {
            //Update Repeat_Summary
            MySqlParameter[] parameters = new MySqlParameter[2];
            parameters[0] = new MySqlParameter("@RepeatSummary", Repeat_Summary);
            parameters[1] = new MySqlParameter("@vGuid", vGuid);

            ScheduleDAL.RepeatSummary_update(parameters);
        }

        /// <summary>
        /// Sends TenantId and vGuid taken from the instance. The method returns void, so a caller
        /// cannot learn from here how many rows the bulk update touched.
        /// </summary>
        public void IntimationDate_Update_Bulk_Recursive()
        {

            MySqlParameter[] parameters = new MySqlParameter[2];
            parameters[0] = new MySqlParameter("@TenantId", TenantId);
            parameters[1] = new MySqlParameter("@vGuid", vGuid);

            ScheduleDAL.IntimationDate_Update_Bulk_Recursive(parameters);

        }

        public DataTable Automated_WaitList_Upgrade(string Xref_ScheduleId)
        {

            DataTable dt = new DataTable();

            MySqlParameter[] parameters = new MySqlParameter[1];
            parameters[0] = new MySqlParameter("@XREF_ScheduleId", Xref_ScheduleId);

            dt = ScheduleDAL.Automated_WaitList_Upgrade(parameters);
            return dt;


        }

        /// <summary>
        /// All three values come from arguments rather than from instance properties, so this call
        /// works without setting vGuid or TenantId first. It returns whatever integer the DAL call
        /// yields.
        /// </summary>
        public int Commision_Status_Update(int Xref_ScheduleId, int CommisionProcessed, int tenantId)
        {
            int count = 0;

            MySqlParameter[] parameters = new MySqlParameter[3];
            // Uses the same parameter name as Automated_WaitList_Upgrade, but the value here is an
            // int rather than a string.
            parameters[0] = new MySqlParameter("@XREF_ScheduleId", Xref_ScheduleId);

            parameters[1] = new MySqlParameter("@CommisionProcessed", CommisionProcessed);
            // The tenant parameter is spelled "@tenantId" here, while
            // IntimationDate_Update_Bulk_Recursive sends "@TenantId".
            parameters[2] = new MySqlParameter("@tenantId", tenantId);

            count = ScheduleDAL.Commision_Status_Update(parameters);
            return count;


        }

        /// <summary>
        /// Only vGuid is sent, so vGuid alone picks which data the DAL updates.
        /// </summary>
        public void Schedule_LiveData_Update()
        {
            MySqlParameter[] parameters = new MySqlParameter[1];
            parameters[0] = new MySqlParameter("@vGuid", vGuid);

            ScheduleDAL.Schedule_LiveData_Update(parameters);

        }

        public void Schedule_OtherData_Update()
        {
            MySqlParameter[] parameters = new MySqlParameter[3];
            parameters[0] = new MySqlParameter("@RepeatSummary", Repeat_Summary);
            parameters[1] = new MySqlParameter("@vGuid", vGuid);
            parameters[2] = new MySqlParameter("@tenantId", TenantId);
            ScheduleDAL.Schedule_OtherData_Update(parameters);

        }

        /// <summary>
        /// Fills a new Schedule keyed by this instance's XREF_ScheduleId and leaves this object's
        /// own fields untouched. The reader must return its result sets in this order: the schedule
        /// row, then users, then members.
        /// </summary>
        public Schedule Schedule_GetByXREF_ScheduleId()
        {
            Schedule schedule = new Schedule();
            MySqlParameter[] parameters = new MySqlParameter[1];
            parameters[0] = new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId);

            MySqlDataReader dr = null;
            // When a transaction is held in tran, the overload that takes it is called. Otherwise
            // the DAL is called without one.
            if (tran != null)
            {
                dr = ScheduleDAL.Schedule_GetByXREF_ScheduleId(parameters, tran);
            }
            else
            {
                dr = ScheduleDAL.Schedule_GetByXREF_ScheduleId(parameters);
            }

            // First result set. Each row overwrites every field, so when there are several rows
            // the last one wins. When there are none, schedule keeps its constructor defaults and
            // the later sets are still read.
            while (dr.Read())
            {
                schedule.XREF_ScheduleId = JSONConversion.assignLong(dr["Xref_ScheduleId"]);
                schedule.ScheduleId = JSONConversion.assignLong(dr["ScheduleId"]);
                schedule.HostUserId = JSONConversion.assignInt(dr["HostUserId"]);
                schedule.PurposeId = JSONConversion.assignInt(dr["PurposeId"]);
                schedule.PurposeName = JSONConversion.assignString(dr["PurposeName"]);
                schedule.StartDate = JSONConversion.assignDateTime(dr["StartDate"]);
                schedule.EndDate = JSONConversion.assignDateTime(dr["EndDate"]);
                // The format gives weekday and month abbreviations, a two-digit day, a four-digit
                // year and 12-hour time with AM/PM, so 14:05 prints as "02:05 PM". It formats the
                // stored clock time of the offset value and does no conversion to local time.
                if (schedule.StartDate != null)
                    schedule.StartDateString = schedule.StartDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                if (schedule.EndDate != null)
                    schedule.EndDateString = schedule.EndDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                schedule.IsSchedule = JSONConversion.assignBool(dr["IsSchedule"]);
                schedule.CreatedDate = JSONConversion.assignDateTime(dr["CreatedDate"]);
                schedule.UpdatedDate = JSONConversion.assignDateTime(dr["UpdatedDate"]);
                // CreatedDate and UpdatedDate get the same format and the same null guard as the
                // start and end dates.
                if (schedule.CreatedDate != null)
                    schedule.CreatedDateString = schedule.CreatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                if (schedule.UpdatedDate != null)
                    schedule.UpdatedDateString = schedule.UpdatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);

                schedule.CreatedBy = JSONConversion.assignInt(dr["CreatedBy"]);
                schedule.UpdatedBy = JSONConversion.assignInt(dr["UpdatedBy"]);
                schedule.IsAllDay = JSONConversion.assignBool(dr["IsAllDay"]);
                schedule.Comments = JSONConversion.assignString(dr["Comments"]);
                schedule.CompanyId = JSONConversion.assignInt(dr["CompanyId"]);
                schedule.IsMember = JSONConversion.assignBool(dr["IsMember"]);
                schedule.TenantId = JSONConversion.assignInt(dr["TenantId"]);
                schedule.TenantName = JSONConversion.assignString(dr["TenantName"]);
                schedule.ParentId = JSONConversion.assignLong(dr["ParentId"]);
                schedule.guid = JSONConversion.assignString(dr["guid"]);
                schedule.CancellationReason = JSONConversion.assignString(dr["CancellationReason"]);
                schedule.RoomId = JSONConversion.assignInt(dr["RoomId"]);
                schedule.RoomName = JSONConversion.assignString(dr["RoomName"]);
                schedule.Color = JSONConversion.assignString(dr["Color"]);
                schedule.IsOverlapping = JSONConversion.assignBool(dr["IsOverlapping"]);
                schedule.CreatedByName = JSONConversion.assignString(dr["CreatedByName"]);
                schedule.UpdatedByName = JSONConversion.assignString(dr["UpdatedByName"]);
                schedule.TrackMode = JSONConversion.assignString(dr["TrackMode"]);
                schedule.MachineId = JSONConversion.assignString(dr["MachineId"]);
                schedule.MachineTime = JSONConversion.assignDateTime(dr["MachineTime"]);
                schedule.ServerTime = JSONConversion.assignDateTime(dr["ServerTime"]);
                schedule.TimeType = JSONConversion.assignString(dr["TimeType"]);
                schedule.MachineTimeVerifiedBy = JSONConversion.assignInt(dr["MachineTimeVerifiedBy"]);
                schedule.VerifiedTime = JSONConversion.assignDateTime(dr["VerifiedTime"]);
                schedule.VerifiedComments = JSONConversion.assignString(dr["VerifiedComments"]);
                // A ClassSubtype of "select", in any letter case, becomes an empty string. A
                // database null comes back as DBNull, whose ToString is empty, so the comparison
                // does not throw.
                schedule.ClassSubtype = JSONConversion.assignString(dr["ClassSubtype"].ToString().ToLower() == "select" ? "" : dr["ClassSubtype"]);
                schedule.ClassSubId = JSONConversion.assignInt(dr["ClassSubId"]);
                schedule.Description = JSONConversion.assignString(dr["Description"]);
                schedule.vGuid = JSONConversion.assignString(dr["vGuid"]);
                schedule.MAXCapacity = JSONConversion.assignShort(dr["MAXCapacity"]);
                schedule.MAXWaitList = JSONConversion.assignShort(dr["MAXWaitList"]);
                schedule.RecordType = JSONConversion.assignString(dr["RecordType"]);
                schedule.IsRecurring = JSONConversion.assignBool(dr["IsRecurring"]);
                schedule.SessionNature = JSONConversion.assignString(dr["SessionNature"]);
                schedule.ClassStatus = JSONConversion.assignString(dr["ClassStatus"]);
                schedule.MemberStatus = JSONConversion.assignString(dr["MemberStatus"]);
                schedule.Repeat_Summary = JSONConversion.assignString(dr["Repeat_Summary"]);
                // One column fills both CommisionCalcMode and CommisionCalculationMode, so the two
                // always hold the same value after a load.
                schedule.CommisionCalcMode = JSONConversion.assignString(dr["Commission_calc_mode"]);
                schedule.CommisionCalculationMode = JSONConversion.assignString(dr["Commission_calc_mode"]);
                // The column value is turned into text before assignString, so this property
                // receives the column's string form whatever its database type is.
                schedule.AllowRoomOverlapping = JSONConversion.assignString(dr["AllowRoomOverlapping"].ToString());
                schedule.AllowTrainerOverlapping = JSONConversion.assignString(dr["AllowTrainerOverlapping"].ToString());
                schedule.IsClassRoomCompulsory = JSONConversion.assignBool(dr["IsClassRoomCompulsory"]);
                schedule.BookingWithWeb = JSONConversion.assignInt(dr["BookingWithWeb"]);
                schedule.BookingWithDevice = JSONConversion.assignInt(dr["BookingWithDevice"]);
                schedule.BookingWithMobile = JSONConversion.assignInt(dr["BookingWithMobile"]);
                schedule.BookingMinuteBefore = JSONConversion.assignInt(dr["BookingMinuteBefore"]);
                schedule.CancelOnOrBefore_Value = JSONConversion.assignLong(dr["CancelOnOrBefore_Value"]);
            }

            // Second result set: the schedule's users. When there is no further set, NextResult is
            // false and ScheduleUsers is not touched.
            if (dr.NextResult())
            {
                // The array starts at length one whenever this set exists. If the set has no rows,
                // ScheduleUsers is left holding a single null entry.
                schedule.ScheduleUsers = new ScheduleXRef_Users[1];
                int scheduleUserIndex = 0;
                while (dr.Read())
                {
                    // Row zero uses the first slot. Each later row grows the array by one, so the
                    // third row, at index 2, resizes it to length 3 before writing. Every resize
                    // copies the array.
                    if (scheduleUserIndex > 0)
                    {
                        Array.Resize(ref schedule.ScheduleUsers, scheduleUserIndex + 1);
                    }
                    schedule.ScheduleUsers[scheduleUserIndex] = new ScheduleXRef_Users();
                    schedule.ScheduleUsers[scheduleUserIndex].Xref_ScheduleId = JSONConversion.assignLong(dr["Xref_ScheduleId"]);
                    schedule.ScheduleUsers[scheduleUserIndex].UserId = JSONConversion.assignInt(dr["UserId"]);
                    schedule.ScheduleUsers[scheduleUserIndex].UserName = JSONConversion.assignString(dr["UserName"]);
                    schedule.ScheduleUsers[scheduleUserIndex].StartDate = JSONConversion.assignDateTime(dr["StartDate"]);
                    schedule.ScheduleUsers[scheduleUserIndex].EndDate = JSONConversion.assignDateTime(dr["EndDate"]);
                    schedule.ScheduleUsers[scheduleUserIndex].PurposeId = JSONConversion.assignInt(dr["PurposeId"]);
                    schedule.ScheduleUsers[scheduleUserIndex].PurposeName = JSONConversion.assignString(dr["PurposeName"]);
                    schedule.ScheduleUsers[scheduleUserIndex].TenantId = JSONConversion.assignInt(dr["TenantId"]);
                    schedule.ScheduleUsers[scheduleUserIndex].TenantName = JSONConversion.assignString(dr["TenantName"]);
                    schedule.ScheduleUsers[scheduleUserIndex].IsSchedule = JSONConversion.assignBool(dr["IsSchedule"]);
                    schedule.ScheduleUsers[scheduleUserIndex].StatusId = JSONConversion.assignByte(dr["StatusId"]);
                    schedule.ScheduleUsers[scheduleUserIndex].UpdatedBy = JSONConversion.assignInt(dr["UpdatedBy"]);
                    schedule.ScheduleUsers[scheduleUserIndex].UpdatedByName = JSONConversion.assignString(dr["UpdatedByName"]);
                    schedule.ScheduleUsers[scheduleUserIndex].Reason = JSONConversion.assignString(dr["Reason"]);
                    schedule.ScheduleUsers[scheduleUserIndex].Department = JSONConversion.assignString(dr["Department"]);
                    schedule.ScheduleUsers[scheduleUserIndex].Device = JSONConversion.assignInt(dr["Device"]);
                    schedule.ScheduleUsers[scheduleUserIndex].Mobile = JSONConversion.assignInt(dr["Mobile"]);
                    schedule.ScheduleUsers[scheduleUserIndex].Web = JSONConversion.assignInt(dr["Web"]);
                    schedule.ScheduleUsers[scheduleUserIndex].Before = JSONConversion.assignInt(dr["Before"]);
                    scheduleUserIndex += 1;
                }
            }

            // Third result set: the members booked on the schedule.
            if (dr.NextResult())
            {
                // The array is allocated only when rows exist. With an empty set, this method
                // never assigns ScheduleMembers.
                if (dr.HasRows)
                {
                    schedule.ScheduleMembers = new ScheduleXRef_Members[1];
                }

                // This counter is one-based, and each row is written at index minus one. The third
                // row has a counter of 3, resizes the array to 3 and fills slot 2. The counter is
                // a short, so it limits how many rows can be counted.
                short scheduleMemberIndex = 1;
                while (dr.Read())
                {
                    if (scheduleMemberIndex > 1)
                    {
                        Array.Resize(ref schedule.ScheduleMembers, scheduleMemberIndex);
                    }

                    schedule.ScheduleMembers[scheduleMemberIndex - 1] = new ScheduleXRef_Members();
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].Xref_ScheduleId = JSONConversion.assignLong(dr["Xref_ScheduleId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberId = JSONConversion.assignInt(dr["MemberId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberName = JSONConversion.assignString(dr["MemberName"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].StartDate = JSONConversion.assignDateTime(dr["StartDate"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].EndDate = JSONConversion.assignDateTime(dr["EndDate"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].PurposeId = JSONConversion.assignInt(dr["PurposeId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].PurposeName = JSONConversion.assignString(dr["PurposeName"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].TenantId = JSONConversion.assignInt(dr["TenantId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].TenantName = JSONConversion.assignString(dr["TenantName"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].StatusId = JSONConversion.assignByte(dr["StatusId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].UpdatedBy = JSONConversion.assignInt(dr["UpdatedBy"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].UpdatedByName = JSONConversion.assignString(dr["UpdatedByName"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].Reason = JSONConversion.assignString(dr["Reason"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberProductInfoId = JSONConversion.assignInt(dr["MemberProductInfoId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].ClientRep = JSONConversion.assignString(dr["ClientRep"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].ClientRepId = JSONConversion.assignInt(dr["ClientRepId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].TrackMode = JSONConversion.assignString(dr["TrackMode"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].AttendanceType = JSONConversion.assignString(dr["AttendanceType"]);

                    // From here on, the member fields come from contact, birthday, enrolment and
                    // centre columns read from the same row.
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].ExtMember = JSONConversion.assignBool(dr["ExtMember"]);




                    // These columns go through Convert.ToString instead of JSONConversion. A
                    // DBNull value therefore becomes an empty string.
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].Userdept = System.Convert.ToString(dr["dept"]);

                    schedule.ScheduleMembers[scheduleMemberIndex - 1].UserEmailid = System.Convert.ToString(dr["user_emailid"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].UserMobileno = System.Convert.ToString(dr["user_MobileNo"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].UserBirthdate = System.Convert.ToString(dr["UserBirthDate"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].UserImagepath = System.Convert.ToString(dr["UserImagePath"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberClienttype = System.Convert.ToString(dr["clienttype"]);

                    // Birthdate, age and the birthday-icon flag are kept as text in whatever form
                    // the database returns them, with no date or number parsing.
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberBirthdate = System.Convert.ToString(dr["birthdate"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberShowbirthdayicon = System.Convert.ToString(dr["ShowBirthdayIcon"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberRegid = System.Convert.ToString(dr["RegId"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberOfficetelno = System.Convert.ToString(dr["meco_officeTelNO"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberHomeno = System.Convert.ToString(dr["Meco_homeno"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberMobileno = System.Convert.ToString(dr["meco_mobileno"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberSecondmobileno = System.Convert.ToString(dr["meco_secondmobileno"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberEmailaddress = System.Convert.ToString(dr["Meco_EmailAddress"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberGender = System.Convert.ToString(dr["meco_Gender"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberImagepath = System.Convert.ToString(dr["MemberImagePath"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberAge = System.Convert.ToString(dr["Age"]);
                    // Both enrolment key columns are copied as text into separate properties, and
                    // neither one falls back to the other.
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberEnrollmentkey = System.Convert.ToString(dr["meco_enrollmentkey"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberEnrollmentkey_new = System.Convert.ToString(dr["meco_enrollmentkey_New"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberCenterid = System.Convert.ToString(dr["centerid"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberCenterlocation = System.Convert.ToString(dr["tent_Location"]);
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].MemberCentername = System.Convert.ToString(dr["centername"]);
                    // Reason was already assigned from the same column through assignString. This
                    // assignment replaces that value with the Convert.ToString result, so a null
                    // Reason ends up as an empty string.
                    schedule.ScheduleMembers[scheduleMemberIndex - 1].Reason = System.Convert.ToString(dr["Reason"]);
                    scheduleMemberIndex += 1;
                }
            }
            // The reader is closed only after all three result sets have been consumed. The
            // returned Schedule holds values copied out of the rows.
            dr.Close();

            return schedule;
        }


    }
}
