/*
 * Loads a saved schedule snapshot into an AldeRix.CylaRio.Schedule and offers permission and
 * lookup helpers for appointments. Each loader sends one @HistoryId parameter to ScheduleDAL and
 * reads up to three result sets from the same MySqlDataReader, in order: the schedule row, a user
 * row, then member rows. Every date is shifted using the timezone string on its own row before it
 * is stored. The lookup helpers read TenantId and CompanyId from this instance, so those must be
 * set first, and the JSON helper is built on the user lookup reader. The loaders and the JSON
 * helper log any exception and return a default or partly filled result.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using AldeRix.VelneVik;
using System.Data;
using MySql.Data.MySqlClient;
using System.Globalization;
using AldeRix.QuavoLin.Helper;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : AldeRix.CylaRio.Schedule
    {

        #region 2016-10-11
        /// <summary>
        /// Description: <Member Appointments are greyed out when loading them for edit>
       /// </summary>
       /// <param name="HistoryId"></param>
       /// <returns></returns>
        public AldeRix.CylaRio.Schedule Schedule_History_GetByHistoryId(long Historyid)
        {
            // The object is created before the try, so callers always get a Schedule back, never
            // null, even when no rows come back or the load fails partway.
            AldeRix.CylaRio.Schedule objSchedule = new AldeRix.CylaRio.Schedule();
            MySqlParameter[] parameter = new MySqlParameter[1];
            parameter[0] = new MySqlParameter("@HistoryId", Historyid);
            // Holds the timezone of the row being read. Each row refreshes it before its dates are
            // converted, so each row uses its own zone.
            string time = "";
            MySqlDataReader objReader=null;

            try
            {
                // The reader carries several result sets. The code below depends on their order:
                // schedule first, then users, then members.
                objReader = ScheduleDAL.Schedule_History_GetByHistoryId(parameter);

           
            // Every row writes to the same objSchedule, so if this set returns several rows, the
            // last row's values stay. If it returns no rows, the object keeps its defaults.
            while (objReader.Read())
            {
                // The timezone must be read before the date columns, because each
                // TimeZoneConverter call below uses it.
                time = JSONConversion.assignString(objReader["timezone"]);
                objSchedule.XREF_ScheduleId = JSONConversion.assignLong(objReader["XREF_ScheduleId"]);
                objSchedule.ScheduleId = JSONConversion.assignLong(objReader["ScheduleId"]);
                objSchedule.HostUserId = JSONConversion.assignInt(objReader["HostUserId"]);
                objSchedule.PurposeId = JSONConversion.assignInt(objReader["PurposeId"]);
                objSchedule.PurposeName = JSONConversion.assignString(objReader["PurposeName"]);
                // Convert.ToDateTime on a DBNull value throws InvalidCastException. That ends the
                // read at this column, and the catch below returns whatever was filled so far.
                objSchedule.StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["StartDate"]), time);
                objSchedule.EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["EndDate"]), time);
                
                // Added for DayView/WeekView formatting on Calendar
                if (objSchedule.StartDate.HasValue)
                    objSchedule.StartDateString = objSchedule.StartDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                // The format gives a day abbreviation, two-digit day, month abbreviation,
                // four-digit year and 12-hour time with AM/PM, so 14:30 prints as 02:30 PM.
                // .DateTime takes the wall-clock time in the converted offset. InvariantCulture
                // keeps English names whatever the server culture is.
                if (objSchedule.EndDate.HasValue)
                    objSchedule.EndDateString = objSchedule.EndDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);

                objSchedule.IsSchedule = JSONConversion.assignBool(objReader["IsSchedule"]);
                // Audit dates use the same row timezone as the start and end dates, so all four
                // strings are in one zone.
                objSchedule.CreatedDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["CreatedDate"]), time);
                objSchedule.UpdatedDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["UpdatedDate"]), time);
                // Added for DayView/WeekView formatting on Calendar
                if (objSchedule.CreatedDate.HasValue)
                    objSchedule.CreatedDateString = objSchedule.CreatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                if (objSchedule.UpdatedDate.HasValue)
                    objSchedule.UpdatedDateString = objSchedule.UpdatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);

                objSchedule.CreatedBy = JSONConversion.assignInt(objReader["CreatedBy"]);
                objSchedule.UpdatedBy = JSONConversion.assignInt(objReader["UpdatedBy"]);
                objSchedule.IsAllDay = JSONConversion.assignBool(objReader["IsAllDay"]);
                objSchedule.Comments = JSONConversion.assignString(objReader["Comments"]);
                objSchedule.CompanyId = JSONConversion.assignInt(objReader["CompanyId"]);
                objSchedule.IsMember = JSONConversion.assignBool(objReader["IsMember"]);
                objSchedule.TenantId = JSONConversion.assignInt(objReader["TenantId"]);
                objSchedule.TenantName = JSONConversion.assignString(objReader["TenantName"]);


                #region rev_07July2016  USE Rowversion instead of Timestamp and some new fields

                // Every column named here must exist in the result set. An unknown name makes the
                // reader's indexer throw, which skips the rest of the load through the catch.
                objSchedule.ParentId = JSONConversion.assignLong(objReader["ParentId"]);
                objSchedule.guid = JSONConversion.assignString(objReader["guid"]);
                objSchedule.CancellationReason = JSONConversion.assignString(objReader["CancellationReason"]);
                objSchedule.RoomId = JSONConversion.assignInt(objReader["RoomId"]);
                objSchedule.RoomName = JSONConversion.assignString(objReader["RoomName"]);

                objSchedule.CreatedByName = JSONConversion.assignString(objReader["CreatedByName"]);
                objSchedule.UpdatedByName = JSONConversion.assignString(objReader["UpdatedByName"]);
                objSchedule.ClassStatus = JSONConversion.assignString(objReader["ClassStatus"]);
                objSchedule.Description = JSONConversion.assignString(objReader["Description"]);
                objSchedule.ClassSubtype = JSONConversion.assignString(objReader["ClassSubtype"]); 


                objSchedule.MAXCapacity = JSONConversion.assignShort(objReader["MAXCapacity"]);
                objSchedule.MAXWaitList = JSONConversion.assignShort(objReader["MAXWaitList"]);
                objSchedule.SessionNature = JSONConversion.assignString(objReader["SessionNature"]);
                objSchedule.Comments = JSONConversion.assignString(objReader["Comments"]);
                // Both commission properties are filled from the same Commission_calc_mode column,
                // so they always hold equal values after this load.
                objSchedule.CommisionCalcMode = JSONConversion.assignString(objReader["Commission_calc_mode"]);
                objSchedule.CommisionCalculationMode = JSONConversion.assignString(objReader["Commission_calc_mode"]);
               
          

                #endregion //rev_07July2016
            }

            // NextResult moves to the second result set. If there is none, it returns false and
            // ScheduleUsers is left as the default object had it.
            if (objReader.NextResult())
            {
           
                // Only one slot is allocated, and each row replaces slot 0, so only the last user
                // row is kept. If this set has no rows, slot 0 stays null.
                objSchedule.ScheduleUsers = new AldeRix.CylaRio.ScheduleXRef_Users[1];
                while (objReader.Read())
                {
                    // This set carries its own timezone column, read per row, so user dates can be
                    // in a different zone from the schedule row.
                    time = JSONConversion.assignString(objReader["timezone"]);
                    objSchedule.ScheduleUsers[0] = new AldeRix.CylaRio.ScheduleXRef_Users();
                    objSchedule.ScheduleUsers[0].Xref_ScheduleId = JSONConversion.assignLong(objReader["Xref_ScheduleId"]);
                    objSchedule.ScheduleUsers[0].UserId = JSONConversion.assignInt(objReader["UserId"]);
                    objSchedule.ScheduleUsers[0].UserId = JSONConversion.assignInt(objReader["UserId"]);
                    objSchedule.ScheduleUsers[0].UserName = JSONConversion.assignString(objReader["UserName"]);
                    objSchedule.ScheduleUsers[0].StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["StartDate"]), time);
                    objSchedule.ScheduleUsers[0].EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["EndDate"]), time);
                    objSchedule.ScheduleUsers[0].PurposeId = JSONConversion.assignInt(objReader["PurposeId"]);
                    objSchedule.ScheduleUsers[0].PurposeName = JSONConversion.assignString(objReader["PurposeName"]);
                    objSchedule.ScheduleUsers[0].TenantId = JSONConversion.assignInt(objReader["TenantId"]);
                    objSchedule.ScheduleUsers[0].TenantName = JSONConversion.assignString(objReader["TenantName"]);
                    objSchedule.ScheduleUsers[0].IsSchedule = JSONConversion.assignBool(objReader["IsSchedule"]);
                    objSchedule.ScheduleUsers[0].StatusId = JSONConversion.assignByte(objReader["StatusId"]);

                    #region  rev_13_15sep2016

                    objSchedule.ScheduleUsers[0].UpdatedBy = JSONConversion.assignInt(objReader["UpdatedBy"]);
                    objSchedule.ScheduleUsers[0].UpdatedByName = JSONConversion.assignString(objReader["UpdatedByName"]);
                    objSchedule.ScheduleUsers[0].Reason = JSONConversion.assignString(objReader["Reason"]);
                    objSchedule.ScheduleUsers[0].Department = JSONConversion.assignString(objReader["Department"]);

                    #endregion
                    #region rev_12July 2016
                    objSchedule.ScheduleUsers[0].ClassStatus = JSONConversion.assignString(objReader["ClassStatus"]);
                    objSchedule.ScheduleUsers[0].Description = JSONConversion.assignString(objReader["Description"]);
                    objSchedule.ScheduleUsers[0].ClassSubtype = JSONConversion.assignString(objReader["ClassSubtype"]);


                    objSchedule.ScheduleUsers[0].MAXCapacity = JSONConversion.assignShort(objReader["MAXCapacity"]);
                    objSchedule.ScheduleUsers[0].MAXWaitList = JSONConversion.assignShort(objReader["MAXWaitList"]);
                    objSchedule.ScheduleUsers[0].SessionNature = JSONConversion.assignString(objReader["SessionNature"]);
                    #endregion //rev_12July 2016


                }
             
            }
            // The third result set holds member rows, and each row gets its own array element.
            if (objReader.NextResult())
            {
                #region 2016-10-24
                // Filtering should be done at DB level
                objSchedule.ScheduleMembers = new AldeRix.CylaRio.ScheduleXRef_Members[1];
                // i is the one-based number of the row being read, and its element sits at index i
                // - 1.
                short i = 1;
                while (objReader.Read())
                {
                    #region 2016-10-24
                    // The array grows by one for each row after the first. Row 1 uses the initial
                    // length 1 at index 0, row 2 resizes to 2 and writes index 1, and row 3
                    // resizes to 3. Array.Resize needs ref, so ScheduleMembers has to be a field,
                    // not a property. If this set has no rows, the array keeps one null slot.
                    if (i > 1)
                        Array.Resize(ref objSchedule.ScheduleMembers, i);
                    #endregion

                    // The element must be created before any field is set, because a resized slot
                    // or the initial slot starts out null.
                    objSchedule.ScheduleMembers[i - 1] = new AldeRix.CylaRio.ScheduleXRef_Members();
                    // The member row's own timezone is read before its start and end dates are
                    // converted.
                    time = JSONConversion.assignString(objReader["timezone"]);
                    objSchedule.ScheduleMembers[i - 1].Xref_ScheduleId = JSONConversion.assignLong(objReader["Xref_ScheduleId"]);
                    objSchedule.ScheduleMembers[i - 1].MemberId = JSONConversion.assignInt(objReader["MemberId"]);
                    objSchedule.ScheduleMembers[i - 1].MemberName = JSONConversion.assignString(objReader["MemberName"]);
                    objSchedule.ScheduleMembers[i - 1].StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["StartDate"]), time);
                    objSchedule.ScheduleMembers[i - 1].EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["EndDate"]), time);
                    objSchedule.ScheduleMembers[i - 1].PurposeId = JSONConversion.assignInt(objReader["PurposeId"]);
                    objSchedule.ScheduleMembers[i - 1].PurposeName = JSONConversion.assignString(objReader["PurposeName"]);
                    objSchedule.ScheduleMembers[i - 1].TenantId = JSONConversion.assignInt(objReader["TenantId"]);
                    objSchedule.ScheduleMembers[i - 1].TenantName = JSONConversion.assignString(objReader["TenantName"]);
                    objSchedule.ScheduleMembers[i - 1].StatusId = JSONConversion.assignByte(objReader["StatusId"]);
                    #region  rev_13_15sep2016
                    objSchedule.ScheduleMembers[i - 1].UpdatedBy = JSONConversion.assignInt(objReader["UpdatedBy"]);
                    objSchedule.ScheduleMembers[i - 1].UpdatedByName = JSONConversion.assignString(objReader["UpdatedByName"]);
                    objSchedule.ScheduleMembers[i - 1].Reason = JSONConversion.assignString(objReader["Reason"]);

                    #endregion

                    #region  rev_06july2016
                    // Links the member row to a product record by id.
                    objSchedule.ScheduleMembers[i - 1].MemberProductInfoId = JSONConversion.assignInt(objReader["MemberProductInfoId"]);
      
                    #endregion


                    #region rev_12July 2016

                    objSchedule.ScheduleMembers[i - 1].ClassStatus = JSONConversion.assignString(objReader["ClassStatus"]);
                    objSchedule.ScheduleMembers[i - 1].Description = JSONConversion.assignString(objReader["Description"]);
                    objSchedule.ScheduleMembers[i - 1].ClassSubtype = JSONConversion.assignString(objReader["ClassSubtype"]);


                    objSchedule.ScheduleMembers[i - 1].MAXCapacity = JSONConversion.assignShort(objReader["MAXCapacity"]);
                    objSchedule.ScheduleMembers[i - 1].MAXWaitList = JSONConversion.assignShort(objReader["MAXWaitList"]);
                    objSchedule.ScheduleMembers[i - 1].SessionNature = JSONConversion.assignString(objReader["SessionNature"]);
                    #endregion

                    #region 2016-10-24
                    // The counter is bumped last, so on the next row the resize length equals that
                    // row's one-based position.
                    i++;
                    #endregion
                }
                #endregion
            }

            // Close is reached only when every read succeeds. An exception jumps straight to the
            // catch.
            objReader.Close();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. Callers cannot tell a failed load from
                // a sparse one except by default values.
                FFErrorLog.LogError(ex);
            }

            // Returns the object in whatever state the reads left it: filled, partly filled, or
            // all defaults.
            return objSchedule;
        }
        #endregion


        #region 2016-10-11
        /// <summary>
        /// Description: <Member Appointments are greyed out when loading them for edit>
        /// </summary>
        /// <param name="HistoryId"></param>
        /// <returns></returns>
        public AldeRix.CylaRio.Schedule Schedule_History_GetByXREF_ScheduleId(long HistoryId)
        {
            // Reads the same three result sets as Schedule_History_GetByHistoryId, but through
            // Schedule_History_GetByXREF_ScheduleId and with fewer columns. The schedule level has
            // no class status, description, subtype, capacity, wait list, session nature or
            // commission fields. The user has no Department or class fields, and members have no
            // class fields.
            AldeRix.CylaRio.Schedule objSchedule = new AldeRix.CylaRio.Schedule();
            MySqlParameter[] parameter = new MySqlParameter[1];
            // The value is sent as @HistoryId even though the DAL method is keyed by
            // XREF_ScheduleId, so the procedure's parameter name must match this string.
            parameter[0] = new MySqlParameter("@HistoryId", HistoryId);
            string time = "";
            MySqlDataReader objReader = null;
            try
            {

           
            // Depends on the procedure returning the schedule, user and member sets in that order.
            objReader = ScheduleDAL.Schedule_History_GetByXREF_ScheduleId(parameter);

            // As in the first loader, several schedule rows overwrite each other, and the last one
            // stays.
            while (objReader.Read())
            {
                time = JSONConversion.assignString(objReader["timezone"]);
                objSchedule.XREF_ScheduleId = JSONConversion.assignLong(objReader["XREF_ScheduleId"]);
                objSchedule.ScheduleId = JSONConversion.assignLong(objReader["ScheduleId"]);
                objSchedule.HostUserId = JSONConversion.assignInt(objReader["HostUserId"]);
                objSchedule.PurposeId = JSONConversion.assignInt(objReader["PurposeId"]);
                objSchedule.PurposeName = JSONConversion.assignString(objReader["PurposeName"]);
                objSchedule.StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["StartDate"]), time);
                objSchedule.EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["EndDate"]), time);

                #region 2016-10-11
                // Formatted only when a value is present. Otherwise the string properties keep
                // their defaults.
                if (objSchedule.StartDate.HasValue)
                    objSchedule.StartDateString = objSchedule.StartDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                if (objSchedule.EndDate.HasValue)
                    objSchedule.EndDateString = objSchedule.EndDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                #endregion


                objSchedule.IsSchedule = JSONConversion.assignBool(objReader["IsSchedule"]);
                objSchedule.CreatedDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["CreatedDate"]), time);
                objSchedule.UpdatedDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["UpdatedDate"]), time);


                #region 2016-10-11
                if (objSchedule.CreatedDate.HasValue)
                    objSchedule.CreatedDateString = objSchedule.CreatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                if (objSchedule.UpdatedDate.HasValue)
                    objSchedule.UpdatedDateString = objSchedule.UpdatedDate.Value.DateTime.ToString("ddd dd MMM yyyy hh:mm tt", CultureInfo.InvariantCulture);
                #endregion


                objSchedule.CreatedBy = JSONConversion.assignInt(objReader["CreatedBy"]);
                objSchedule.UpdatedBy = JSONConversion.assignInt(objReader["UpdatedBy"]);
                objSchedule.IsAllDay = JSONConversion.assignBool(objReader["IsAllDay"]);
                objSchedule.Comments = JSONConversion.assignString(objReader["Comments"]);
                objSchedule.CompanyId = JSONConversion.assignInt(objReader["CompanyId"]);
                objSchedule.IsMember = JSONConversion.assignBool(objReader["IsMember"]);
                objSchedule.TenantId = JSONConversion.assignInt(objReader["TenantId"]);
                objSchedule.TenantName = JSONConversion.assignString(objReader["TenantName"]);


                #region rev_07July2016  USE Rowversion instead of Timestamp and some new fields

                objSchedule.ParentId = JSONConversion.assignLong(objReader["ParentId"]);
                objSchedule.guid = JSONConversion.assignString(objReader["guid"]);
                objSchedule.CancellationReason = JSONConversion.assignString(objReader["CancellationReason"]);
                objSchedule.RoomId = JSONConversion.assignInt(objReader["RoomId"]);
                objSchedule.RoomName = JSONConversion.assignString(objReader["RoomName"]);

                objSchedule.CreatedByName = JSONConversion.assignString(objReader["CreatedByName"]);
                objSchedule.UpdatedByName = JSONConversion.assignString(objReader["UpdatedByName"]);


                #endregion //rev_07July2016
            }

            // The user set fills a single slot that each row replaces, so the last user row wins.
            // An empty set leaves a null entry.
            if (objReader.NextResult())
            {

                objSchedule.ScheduleUsers = new AldeRix.CylaRio.ScheduleXRef_Users[1];
                while (objReader.Read())
                {
                    objSchedule.ScheduleUsers[0] = new AldeRix.CylaRio.ScheduleXRef_Users();
                    time = JSONConversion.assignString(objReader["timezone"]);
                    objSchedule.ScheduleUsers[0].Xref_ScheduleId = JSONConversion.assignLong(objReader["Xref_ScheduleId"]);
                    objSchedule.ScheduleUsers[0].UserId = JSONConversion.assignInt(objReader["UserId"]);
                    objSchedule.ScheduleUsers[0].UserId = JSONConversion.assignInt(objReader["UserId"]);
                    objSchedule.ScheduleUsers[0].UserName = JSONConversion.assignString(objReader["UserName"]);
                    objSchedule.ScheduleUsers[0].StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["StartDate"]), time);
                    objSchedule.ScheduleUsers[0].EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["EndDate"]), time);
                    objSchedule.ScheduleUsers[0].PurposeId = JSONConversion.assignInt(objReader["PurposeId"]);
                    objSchedule.ScheduleUsers[0].PurposeName = JSONConversion.assignString(objReader["PurposeName"]);
                    objSchedule.ScheduleUsers[0].TenantId = JSONConversion.assignInt(objReader["TenantId"]);
                    objSchedule.ScheduleUsers[0].TenantName = JSONConversion.assignString(objReader["TenantName"]);
                    objSchedule.ScheduleUsers[0].IsSchedule = JSONConversion.assignBool(objReader["IsSchedule"]);
                    objSchedule.ScheduleUsers[0].StatusId = JSONConversion.assignByte(objReader["StatusId"]);
                    #region  rev_13_15sep2016

                    objSchedule.ScheduleUsers[0].UpdatedBy = JSONConversion.assignInt(objReader["UpdatedBy"]);
                    objSchedule.ScheduleUsers[0].UpdatedByName = JSONConversion.assignString(objReader["UpdatedByName"]);
                    objSchedule.ScheduleUsers[0].Reason = JSONConversion.assignString(objReader["Reason"]);
                    #endregion
                }

            }
            if (objReader.NextResult())
            {
                // The member set starts with one slot and grows per row, following the same
                // counter scheme as the first loader.
                objSchedule.ScheduleMembers = new AldeRix.CylaRio.ScheduleXRef_Members[1];

                short i = 1;
                while (objReader.Read())
                {
                    // Row n resizes the array to length n before writing index n - 1. For example,
                    // a third row makes the length 3 and fills index 2.
                    if (i > 1)
                        Array.Resize(ref objSchedule.ScheduleMembers, i);

                    objSchedule.ScheduleMembers[i - 1] = new AldeRix.CylaRio.ScheduleXRef_Members();
                    time = JSONConversion.assignString(objReader["timezone"]);
                    objSchedule.ScheduleMembers[i - 1].Xref_ScheduleId = JSONConversion.assignLong(objReader["Xref_ScheduleId"]);
                    objSchedule.ScheduleMembers[i - 1].MemberId = JSONConversion.assignInt(objReader["MemberId"]);
                    objSchedule.ScheduleMembers[i - 1].MemberName = JSONConversion.assignString(objReader["MemberName"]);
                    objSchedule.ScheduleMembers[i - 1].StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["StartDate"]), time);
                    objSchedule.ScheduleMembers[i - 1].EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(objReader["EndDate"]), time);
                    objSchedule.ScheduleMembers[i - 1].PurposeId = JSONConversion.assignInt(objReader["PurposeId"]);
                    objSchedule.ScheduleMembers[i - 1].PurposeName = JSONConversion.assignString(objReader["PurposeName"]);
                    objSchedule.ScheduleMembers[i - 1].TenantId = JSONConversion.assignInt(objReader["TenantId"]);
                    objSchedule.ScheduleMembers[i - 1].TenantName = JSONConversion.assignString(objReader["TenantName"]);
                    objSchedule.ScheduleMembers[i - 1].StatusId = JSONConversion.assignByte(objReader["StatusId"]);
                    #region  rev_13_15sep2016

                    objSchedule.ScheduleMembers[i - 1].UpdatedBy = JSONConversion.assignInt(objReader["UpdatedBy"]);
                    objSchedule.ScheduleMembers[i - 1].UpdatedByName = JSONConversion.assignString(objReader["UpdatedByName"]);
                    objSchedule.ScheduleMembers[i - 1].Reason = JSONConversion.assignString(objReader["Reason"]);

                    #endregion

                    #region  rev_06july2016
                    objSchedule.ScheduleMembers[i - 1].MemberProductInfoId = JSONConversion.assignInt(objReader["MemberProductInfoId"]);
                    #endregion
                    // Incremented after the row is stored, so the next row's resize length matches
                    // its position.
                    i++;
                }

            }

            // Skipped when an exception occurs, since control passes directly to the catch.
            objReader.Close();
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }


            // Returns the result even after a logged failure.
            return objSchedule;
        }
        #endregion

        /// <summary>
        /// Description : Check Data Access permissions
        /// </summary>
        /// <param name="isCentrlise"></param>
        /// <returns></returns>
        public Boolean Can_Create_Backdated_Appointment(Boolean isCentrlise)
        {
            // Picks which id is passed in the tenant position of the template-attribute check for
            // CreateEditBackDatedAppointments.
            if(isCentrlise)
            {
                // In centralised mode, a BillAtId of 0 falls back to TenantId. For example, with
                // TenantId 5: BillAtId 0 checks tenant 5, while BillAtId 9 checks 9 instead.
                if (BillAtId == 0)
                {
                    // Convert.ToInt32 throws OverflowException for values outside the int range.
                    // Nothing here catches it, so it reaches the caller.
                    return Common.User_hasAccess_toTemplateAttr("CreateEditBackDatedAppointments", Convert.ToInt32(LoggedInUser), Convert.ToInt32(TenantId), Convert.ToInt32(CompanyId));
                }
                else
                {
                    return Common.User_hasAccess_toTemplateAttr("CreateEditBackDatedAppointments", Convert.ToInt32(LoggedInUser), Convert.ToInt32(BillAtId), Convert.ToInt32(CompanyId));
                }
            }
            else
            {              
                // Non-centralised mode always checks against TenantId and ignores BillAtId.
                return Common.User_hasAccess_toTemplateAttr("CreateEditBackDatedAppointments", Convert.ToInt32(LoggedInUser), Convert.ToInt32(TenantId), Convert.ToInt32(CompanyId));
            }
        }

        /// <summary>
        /// Builds its parameters from this instance's TenantId and CompanyId and returns the reader
        /// still open. The caller must read and close it.
        /// </summary>
        public MySqlDataReader Schedule_User_ByAppointment()
        {
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@TenantId", TenantId);
            param[1] = new MySqlParameter("@CompanyId", CompanyId);
            return ScheduleDAL.Schedule_Users_ByAppointment(param);
        }

        /// <summary>
        /// Same pattern as the user lookup, but returns purposes. The returned reader is open, and
        /// closing it is the caller's job.
        /// </summary>
        public MySqlDataReader Schedule_Purpose_ByAppointment()
        {
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@TenantId", TenantId);
            param[1] = new MySqlParameter("@CompanyId", CompanyId);
            return ScheduleDAL.Schedule_Purpose_ByAppointment(param);
        }
        
        public string Schedule_User_ByAppointment_ToJSON()
        {
            // Starts empty, so any failure before serialization completes returns String.Empty.
            String Json = String.Empty;
            try
            {
                // The reader comes from the instance-scoped user lookup, so TenantId and CompanyId
                // must already be set.
                MySqlDataReader objReader = Schedule_User_ByAppointment();
                // Enumerating a DbDataReader yields one DbDataRecord per row, which is why the
                // Cast works. The query is deferred and reads nothing until it is enumerated.
                var result = (from r in objReader.Cast<System.Data.Common.DbDataRecord>()
                              select new
                              {
                                  // Convert.ToInt32 on a DBNull id throws, and the catch then
                                  // returns an empty string. Convert.ToString turns DBNull into an
                                  // empty string. Convert.ToBoolean maps a numeric status to true
                                  // when it is non-zero.
                                  UserId = Convert.ToInt32(r["user_userId"]),
                                  FullName = Convert.ToString(r["FullName"]),
                                  Department = Convert.ToString(r["user_Department"]),
                                  IsActive = Convert.ToBoolean(r["user_status"])
                              });
                // Serializing enumerates the query, so rows are pulled from the reader here, while
                // it is still open.
                Json = JSONHelper.AnonymousObject_toJson(result);
                // Close comes after serialization because the lazy query needs the open reader. On
                // an exception this line is skipped.
                objReader.Close();
            }
            catch (Exception ex)
            {
                FFErrorLog.LogError(ex);
            }
            // Returns the JSON array text on success, or an empty string after a logged failure.
            return Json;
        }
    }
}
