/*
 * Reads the schedules related to the current instance's XREF_ScheduleId from a query that returns
 * up to three result sets, and builds a list of Schedule objects from them. The first set creates
 * one Schedule per row, converting its dates with the timezone column of that row. The second set
 * gives a matching schedule a single user entry. The third set appends member entries to a
 * matching schedule. Rows in the later sets find their schedule by XREF_ScheduleId, and rows with
 * no match are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using System.Globalization;
using AldeRix.CylaRio;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        /// <summary>
        /// The only input is the XREF_ScheduleId already set on this instance, passed as the single
        /// query parameter. If the first result set has no rows, the method returns an empty list,
        /// and any later result sets can attach nothing.
        /// </summary>
        public List<Schedule> Schedule_GetFollowing()
        {
            List<Schedule> list = new List<Schedule>();
            // One timeZone variable is shared by every row of all three result sets. Each row
            // reassigns it before converting its own dates, so a row's dates always use that row's
            // timezone value.
            string timeZone = "";
            MySqlParameter[] oParams = new MySqlParameter[1];
            oParams[0] = new MySqlParameter("@XREF_ScheduleId", XREF_ScheduleId);
            // The data layer returns an open reader that this method must close. The close happens
            // at the end, only after every result set has been consumed.
            MySqlDataReader oReader = ScheduleDAL.Schedule_GetFollowing(oParams);
            while (oReader.Read())
            {
                Schedule v = new Schedule();
                // The timezone is read before any date column because the conversions later in
                // this row depend on it.
                timeZone = JSONConversion.assignString(oReader["timezone"]);
                v.XREF_ScheduleId = JSONConversion.assignLong(oReader["XREF_ScheduleId"]);
                v.ScheduleId = JSONConversion.assignLong(oReader["ScheduleId"]);
                v.HostUserId = JSONConversion.assignInt(oReader["HostUserId"]);
                v.PurposeId = JSONConversion.assignInt(oReader["PurposeId"]);
                v.PurposeName = JSONConversion.assignString(oReader["PurposeName"]);
                // StartDate and EndDate are passed to Convert.ToDateTime with no null check, so
                // the query must return them as non-null values for every row.
                v.StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["StartDate"]), timeZone);
                v.EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["EndDate"]), timeZone);
                // The display string uses the DateTime part of the converted offset, which is the
                // clock time in the row's timezone rather than UTC. The format gives a weekday
                // abbreviation, a two-digit day, a month abbreviation, a four-digit year and a
                // 12-hour time with AM or PM, and InvariantCulture keeps the names in English.
                if (v.StartDate.HasValue) v.StartDateString = v.StartDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                if (v.EndDate.HasValue) v.EndDateString = v.EndDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                v.IsSchedule = JSONConversion.assignBool(oReader["IsSchedule"]);
                // CreatedDate is converted without a guard, unlike UpdatedDate below, so the query
                // must always supply it.
                v.CreatedDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["CreatedDate"]), timeZone);
                // UpdatedDate is converted only when assignDateTime yields a value. Otherwise
                // UpdatedDate stays unset, and UpdatedDateString is then skipped by its HasValue
                // check.
                if (JSONConversion.assignDateTime(oReader["UpdatedDate"]).HasValue)
                {
                    v.UpdatedDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["UpdatedDate"]), timeZone);
                }
                if (v.CreatedDate.HasValue) v.CreatedDateString = v.CreatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                if (v.UpdatedDate.HasValue) v.UpdatedDateString = v.UpdatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                v.CreatedBy = JSONConversion.assignInt(oReader["CreatedBy"]);
                v.UpdatedBy = JSONConversion.assignInt(oReader["UpdatedBy"]);
                v.IsAllDay = JSONConversion.assignBool(oReader["IsAllDay"]);
                v.Comments = JSONConversion.assignString(oReader["Comments"]);
                v.CompanyId = JSONConversion.assignInt(oReader["CompanyId"]);
                v.IsMember = JSONConversion.assignBool(oReader["IsMember"]);
                v.TenantId = JSONConversion.assignInt(oReader["TenantId"]);
                v.TenantName = JSONConversion.assignString(oReader["TenantName"]);

                v.ParentId = JSONConversion.assignLong(oReader["ParentId"]);
                v.guid = JSONConversion.assignString(oReader["guid"]);
                v.CancellationReason = JSONConversion.assignString(oReader["CancellationReason"]);
                v.RoomId = JSONConversion.assignInt(oReader["RoomId"]);
                v.RoomName = JSONConversion.assignString(oReader["RoomName"]);
                v.Color = JSONConversion.assignString(oReader["Color"]);
                v.IsOverlapping = JSONConversion.assignBool(oReader["IsOverlapping"]);

                v.CreatedByName = JSONConversion.assignString(oReader["CreatedByName"]);
                v.UpdatedByName = JSONConversion.assignString(oReader["UpdatedByName"]);

                v.TrackMode = JSONConversion.assignString(oReader["TrackMode"]);
                v.MachineId = JSONConversion.assignString(oReader["MachineId"]);
                // MachineTime and ServerTime are converted only when their string form from
                // assignString is not empty. Otherwise they keep their default values.
                if (JSONConversion.assignString(oReader["MachineTime"]) != "") v.MachineTime = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["MachineTime"]), timeZone);
                if (JSONConversion.assignString(oReader["ServerTime"]) != "") v.ServerTime = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["ServerTime"]), timeZone);
                v.TimeType = JSONConversion.assignString(oReader["TimeType"]);
                v.MachineTimeVerifiedBy = JSONConversion.assignInt(oReader["MachineTimeVerifiedBy"]);
                // VerifiedTime is taken directly from assignDateTime and is not passed through the
                // timezone conversion that the other timestamps use.
                v.VerifiedTime = JSONConversion.assignDateTime(oReader["VerifiedTime"]);
                v.VerifiedComments = JSONConversion.assignString(oReader["VerifiedComments"]);
                v.ClassSubtype = JSONConversion.assignString(oReader["ClassSubtype"]);
                v.ClassSubId = JSONConversion.assignInt(oReader["ClassSubId"]);
                v.Description = JSONConversion.assignString(oReader["Description"]);

                v.vGuid = JSONConversion.assignString(oReader["vGuid"]);

                v.MAXCapacity = JSONConversion.assignShort(oReader["MAXCapacity"]);
                v.MAXWaitList = JSONConversion.assignShort(oReader["MAXWaitList"]);
                v.RecordType = JSONConversion.assignString(oReader["RecordType"]);
                v.IsRecurring = JSONConversion.assignBool(oReader["IsRecurring"]);
                 v.SessionNature = JSONConversion.assignString(oReader["SessionNature"]);
                v.ClassStatus = JSONConversion.assignString(oReader["ClassStatus"]);
                 v.MemberStatus = JSONConversion.assignString(oReader["MemberStatus"]);

                list.Add(v);
            }
            // NextResult moves to the second result set, which holds user rows. If the query
            // returned only one set, this block and the member block are both skipped.
            if (oReader.NextResult())
            {
                while (oReader.Read())
                {
                    // This is a linear search over the list for each row, so the cost grows with
                    // schedules times rows, and assignLong is evaluated again for every list
                    // element. If two schedules share an XREF_ScheduleId, only the first one in
                    // list order receives the row.
                    Schedule match = list.Where(i => i.XREF_ScheduleId == JSONConversion.assignLong(oReader["Xref_ScheduleId"])).FirstOrDefault();
                    if (match != null)
                    {
                        // A new one-element array replaces ScheduleUsers on every matching row.
                        // When several user rows share an id, the last row read is the one that
                        // remains.
                        match.ScheduleUsers = new ScheduleXRef_Users[1];
                        match.ScheduleUsers[0] = new ScheduleXRef_Users();
                        // The timezone here comes from the user row itself. Only this row's
                        // StartDate and EndDate are affected, because the schedule rows have
                        // already been built.
                        timeZone = JSONConversion.assignString(oReader["timezone"]);
                        match.ScheduleUsers[0].Xref_ScheduleId = JSONConversion.assignLong(oReader["Xref_ScheduleId"]);
                        match.ScheduleUsers[0].UserId = JSONConversion.assignInt(oReader["UserId"]);
                        match.ScheduleUsers[0].UserName = JSONConversion.assignString(oReader["UserName"]);
                        match.ScheduleUsers[0].StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["StartDate"]), timeZone);
                        match.ScheduleUsers[0].EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["EndDate"]), timeZone);
                        match.ScheduleUsers[0].PurposeId = JSONConversion.assignInt(oReader["PurposeId"]);
                        match.ScheduleUsers[0].PurposeName = JSONConversion.assignString(oReader["PurposeName"]);
                        match.ScheduleUsers[0].TenantId = JSONConversion.assignInt(oReader["TenantId"]);
                        match.ScheduleUsers[0].TenantName = JSONConversion.assignString(oReader["TenantName"]);
                        match.ScheduleUsers[0].IsSchedule = JSONConversion.assignBool(oReader["IsSchedule"]);
                        match.ScheduleUsers[0].StatusId = JSONConversion.assignByte(oReader["StatusId"]);
                        match.ScheduleUsers[0].UpdatedBy = JSONConversion.assignInt(oReader["UpdatedBy"]);
                        match.ScheduleUsers[0].UpdatedByName = JSONConversion.assignString(oReader["UpdatedByName"]);
                        match.ScheduleUsers[0].Reason = JSONConversion.assignString(oReader["Reason"]);
                        match.ScheduleUsers[0].Department = JSONConversion.assignString(oReader["Department"]);
                    }
                }
            }
            // The third result set holds member rows. It is read only if the reader can advance
            // again, and each row adds one entry to its matching schedule's ScheduleMembers.
            if (oReader.NextResult())
            {
                while (oReader.Read())
                {
                    Schedule match = list.Where(i => i.XREF_ScheduleId == JSONConversion.assignLong(oReader["Xref_ScheduleId"])).FirstOrDefault();
                    if (match != null)
                    {
                        // Array.Resize on a null reference allocates a new one-element array. For
                        // an existing array it allocates a copy that is one slot longer. For
                        // example, three member rows for the same schedule leave arrays of length
                        // 1, then 2, then 3, in the order the rows are read.
                        if (match.ScheduleMembers == null)
                        {
                            Array.Resize(ref match.ScheduleMembers, 1);

                        }
                        else
                        {
                            Array.Resize(ref match.ScheduleMembers, match.ScheduleMembers.Length + 1);


                        }


                        // Length - 1 is the slot just added by the resize, so this row fills the
                        // newest entry and earlier members are left untouched.
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1] = new ScheduleXRef_Members();
                        // As in the user block, the member row's own timezone is used for its
                        // StartDate and EndDate.
                        timeZone = JSONConversion.assignString(oReader["timezone"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].Xref_ScheduleId = JSONConversion.assignLong(oReader["Xref_ScheduleId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberId = JSONConversion.assignInt(oReader["MemberId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberName = JSONConversion.assignString(oReader["MemberName"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["StartDate"]), timeZone);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(oReader["EndDate"]), timeZone);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].PurposeId = JSONConversion.assignInt(oReader["PurposeId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].PurposeName = JSONConversion.assignString(oReader["PurposeName"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].TenantId = JSONConversion.assignInt(oReader["TenantId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].TenantName = JSONConversion.assignString(oReader["TenantName"]);

                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].StatusId = JSONConversion.assignByte(oReader["StatusId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].UpdatedBy = JSONConversion.assignInt(oReader["UpdatedBy"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].UpdatedByName = JSONConversion.assignString(oReader["UpdatedByName"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].Reason = JSONConversion.assignString(oReader["Reason"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberProductInfoId = JSONConversion.assignInt(oReader["MemberProductInfoId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].ClientRep = JSONConversion.assignString(oReader["ClientRep"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].ClientRepId = JSONConversion.assignInt(oReader["ClientRepId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].TrackMode = JSONConversion.assignString(oReader["TrackMode"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].AttendanceType = JSONConversion.assignString(oReader["AttendanceType"]);

                        // The contact and profile columns from here on use Convert.ToString
                        // instead of the JSONConversion helpers. A database null therefore becomes
                        // an empty string, because DBNull converts to an empty string.
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].Userdept = Convert.ToString(oReader["dept"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].UserEmailid = Convert.ToString(oReader["user_emailid"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].UserMobileno = Convert.ToString(oReader["user_MobileNo"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].UserBirthdate = Convert.ToString(oReader["UserBirthDate"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].UserImagepath = Convert.ToString(oReader["UserImagePath"]);

                        // Member fields hold the raw string form of each column, including
                        // birthdate, age and the birthday-icon flag. No date or number parsing
                        // happens here, so callers receive the text exactly as the query returns
                        // it.
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberClienttype = Convert.ToString(oReader["clienttype"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberBirthdate = Convert.ToString(oReader["birthdate"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberShowbirthdayicon = Convert.ToString(oReader["ShowBirthdayIcon"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberRegid = Convert.ToString(oReader["RegId"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberOfficetelno = Convert.ToString(oReader["meco_officeTelNO"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberHomeno = Convert.ToString(oReader["Meco_homeno"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberMobileno = Convert.ToString(oReader["meco_mobileno"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberSecondmobileno = Convert.ToString(oReader["meco_secondmobileno"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberEmailaddress = Convert.ToString(oReader["Meco_EmailAddress"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberGender = Convert.ToString(oReader["meco_Gender"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberImagepath = Convert.ToString(oReader["MemberImagePath"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberAge = Convert.ToString(oReader["Age"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberEnrollmentkey = Convert.ToString(oReader["meco_enrollmentkey"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberEnrollmentkey_new = Convert.ToString(oReader["meco_enrollmentkey_New"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberCenterid = Convert.ToString(oReader["centerid"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberCenterlocation = Convert.ToString(oReader["tent_Location"]);
                        match.ScheduleMembers[match.ScheduleMembers.Length - 1].MemberCentername = Convert.ToString(oReader["centername"]);


                    }



                }


            }

            // The reader is closed only here, after the last result set. The list's order is the
            // row order of the first result set.
            oReader.Close();
            return list;
        }




    }
}
