/*
 * Turns the in-memory lists of user and member attendee records into JSON and hands each list,
 * with the instance's tran, to ScheduleDAL for bulk recurring inserts and updates. It also runs
 * two checks: a database overlap lookup for the current schedule, and a duration lookup in a table
 * the caller supplies. Each of the four bulk methods builds a DataTable whose column names become
 * the JSON property names. It then copies the entries into rows and skips the DAL call, returning
 * 0, when no rows result. The user and member pairs differ in their columns, and the member pair
 * also drops entries flagged through Member_Validate. The bulk methods read ScheduleUsers or
 * ScheduleMembers from the instance, so those lists must be populated before the call.
 */
using System;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;

using System.Data;

using Newtonsoft.Json;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : AldeRix.CylaRio.Schedule
    {
        /// <summary>
        /// Sends every entry of ScheduleUsers to ScheduleDAL.ScheduleXRef_Users_Recurring_Insert as
        /// one JSON array and returns that call's long result unchanged. When the list is empty it
        /// returns 0 without touching the database.
        /// </summary>
        public long ScheduleXRef_Users_Recurring_Insert()
        {
            // The table serves only as a shape for serialization. Json.NET writes each row as an
            // object keyed by column name, so these names are the keys the DAL receives, including
            // the lower-case b in MachineTimeVerifiedby and the casing of vGuid and MAXCapacity.
            // Renaming a column changes the JSON.
            DataTable dt = new DataTable();
            // Type.GetType with a full system type name resolves to the built-in CLR type, so this
            // is the same as typeof(long). A misspelled name yields null, and adding a column with
            // no data type throws.
            dt.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("UserId", Type.GetType("System.Int32"));
            dt.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeName", Type.GetType("System.String"));
            dt.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantName", Type.GetType("System.String"));            
            // IsSchedule is held as Int32 rather than Boolean, so the loop writes 1 or 0 and the
            // JSON carries a number instead of true or false.
            dt.Columns.Add("IsSchedule", Type.GetType("System.Int32"));
            // Values are converted to the column type when assigned to a row, so a StatusId
            // outside -32768..32767 cannot be stored in this Int16 column and the assignment
            // throws.
            dt.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dt.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("Reason", Type.GetType("System.String"));
            dt.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("TimeType", Type.GetType("System.String"));
            dt.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dt.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dt.Columns.Add("Description", Type.GetType("System.String"));
            dt.Columns.Add("vGuid", Type.GetType("System.String"));
            dt.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dt.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dt.Columns.Add("RecordType", Type.GetType("System.String"));
            dt.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dt.Columns.Add("SessionNature", Type.GetType("System.String"));
            dt.Columns.Add("ClassStatus", Type.GetType("System.String"));

            // Every ScheduleUsers entry becomes exactly one row, in list order, with no filtering
            // or de-duplication. A null list throws here before any JSON is built.
            foreach (ScheduleXRef_Users scheduleRef in ScheduleUsers)
            {
                // NewRow only creates a row with this table's schema. The row joins Rows only when
                // Rows.Add runs at the end of the iteration, so an exception partway through
                // leaves it out.
                DataRow dr = dt.NewRow();
                dr["Xref_ScheduleId"] = scheduleRef.Xref_ScheduleId;
                dr["ScheduleId"] = scheduleRef.ScheduleId;
                dr["UserId"] = scheduleRef.UserId;
                // StartDate, EndDate and UpdatedDate are read through .Value with no HasValue
                // check, so each entry must carry all three or Nullable.Value throws. Only their
                // DateTime property is stored in the row.
                dr["StartDate"] = scheduleRef.StartDate.Value.DateTime;
                dr["EndDate"] = scheduleRef.EndDate.Value.DateTime;
                dr["PurposeId"] = scheduleRef.PurposeId;
                dr["PurposeName"] = scheduleRef.PurposeName;
                dr["TenantId"] = scheduleRef.TenantId;
                dr["TenantName"] = scheduleRef.TenantName;                
                // The boolean is mapped by hand to match the Int32 column: true becomes 1 and
                // false becomes 0.
                dr["IsSchedule"] = scheduleRef.IsSchedule ? 1 : 0;
                dr["StatusId"] = scheduleRef.StatusId;
                dr["UpdatedBy"] = scheduleRef.UpdatedBy;
                dr["UpdatedDate"] = scheduleRef.UpdatedDate.Value.DateTime;
                dr["Reason"] = scheduleRef.Reason;
                // Empty nullable time fields are stored as DBNull.Value. With the default
                // serializer settings used below, Json.NET writes these as null, so the key still
                // appears in every row object.
                if (!scheduleRef.MachineTime.HasValue)
                    dr["MachineTime"] = DBNull.Value;
                else
                    dr["MachineTime"] = scheduleRef.MachineTime.Value.DateTime;
                if (!scheduleRef.ServerTime.HasValue)
                    dr["ServerTime"] = DBNull.Value;
                else
                    dr["ServerTime"] = scheduleRef.ServerTime.Value.DateTime;
                dr["TimeType"] = scheduleRef.TimeType;
                // Unlike MachineTime and ServerTime, this field, VerifiedTime and ClassSubId are
                // assigned as the nullable itself. Once HasValue is true, boxing a nullable yields
                // its underlying value, so the row receives the plain value.
                if (!scheduleRef.MachineTimeVerifiedBy.HasValue)
                    dr["MachineTimeVerifiedby"] = DBNull.Value;
                else
                    dr["MachineTimeVerifiedby"] = scheduleRef.MachineTimeVerifiedBy;
                if (!scheduleRef.VerifiedTime.HasValue)
                    dr["VerifiedTime"] = DBNull.Value;
                else
                    dr["VerifiedTime"] = scheduleRef.VerifiedTime;
                dr["VerifiedComments"] = scheduleRef.VerifiedComments;
                dr["ClassSubtype"] = scheduleRef.ClassSubtype;
                if (!scheduleRef.ClassSubId.HasValue)
                    dr["ClassSubId"] = DBNull.Value;
                else
                    dr["ClassSubId"] = scheduleRef.ClassSubId;
                dr["Description"] = scheduleRef.Description;
                dr["vGuid"] = scheduleRef.vGuid;
                // MAXCapacity and MAXWaitList go into Int16 columns, so they must fit
                // -32768..32767 when converted on assignment.
                dr["MAXCapacity"] = scheduleRef.MAXCapacity;
                dr["MAXWaitList"] = scheduleRef.MAXWaitList;
                dr["RecordType"] = scheduleRef.RecordType;
                dr["IsRecurring"] = scheduleRef.IsRecurring ? 1 : 0;
                dr["SessionNature"] = scheduleRef.SessionNature;
                dr["ClassStatus"] = scheduleRef.ClassStatus;
                dt.Rows.Add(dr);
            }


            // Rows.Count here equals the number of ScheduleUsers entries. An empty list therefore
            // returns 0 and ScheduleDAL is never called, and the return value alone cannot tell
            // that case apart from a DAL result of 0.
            if (dt.Rows.Count > 0)
            {
                
                // Serializing the DataTable gives a single JSON array. For example, two users
                // produce [{...},{...}], and each object has the 30 keys defined above, in that
                // column order.
                string jsonResult = JsonConvert.SerializeObject(dt);
                // The JSON string is passed together with the instance's tran, and the DAL's long
                // result becomes this method's result.
                return ScheduleDAL.ScheduleXRef_Users_Recurring_Insert(tran, jsonResult);
            }
            else
            {
                return 0;
            }


        }

        /// <summary>
        /// Builds exactly the same 30-column payload from ScheduleUsers as the insert method and
        /// differs only in calling ScheduleDAL.ScheduleXRef_Users_Recurring_Update. A column change
        /// made in only one of the two lets the insert and update JSON shapes drift apart.
        /// </summary>
        public long ScheduleXRef_Users_Recurring_Update()
        {


            // A new table is created on each call, so rows from an earlier call never reach this
            // payload.
            DataTable dt = new DataTable();
            dt.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("UserId", Type.GetType("System.Int32"));
            dt.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeName", Type.GetType("System.String"));
            dt.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantName", Type.GetType("System.String"));
            dt.Columns.Add("IsSchedule", Type.GetType("System.Int32"));
            dt.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dt.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("Reason", Type.GetType("System.String"));
            dt.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("TimeType", Type.GetType("System.String"));
            dt.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dt.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dt.Columns.Add("Description", Type.GetType("System.String"));
            dt.Columns.Add("vGuid", Type.GetType("System.String"));
            dt.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dt.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dt.Columns.Add("RecordType", Type.GetType("System.String"));
            dt.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dt.Columns.Add("SessionNature", Type.GetType("System.String"));
            dt.Columns.Add("ClassStatus", Type.GetType("System.String"));
            // As in the insert, every entry is sent. The loop does not check which entries
            // changed, and a null list throws here.
            foreach (ScheduleXRef_Users scheduleRef in ScheduleUsers)
            {
                DataRow dr = dt.NewRow();
                dr["Xref_ScheduleId"] = scheduleRef.Xref_ScheduleId;
                dr["ScheduleId"] = scheduleRef.ScheduleId;
                dr["UserId"] = scheduleRef.UserId;
                // The same precondition applies as in the insert: StartDate, EndDate and
                // UpdatedDate must have values, or .Value throws.
                dr["StartDate"] = scheduleRef.StartDate.Value.DateTime;
                dr["EndDate"] = scheduleRef.EndDate.Value.DateTime;
                dr["PurposeId"] = scheduleRef.PurposeId;
                dr["PurposeName"] = scheduleRef.PurposeName;
                dr["TenantId"] = scheduleRef.TenantId;
                dr["TenantName"] = scheduleRef.TenantName;
                dr["IsSchedule"] = scheduleRef.IsSchedule ? 1 : 0;
                dr["StatusId"] = scheduleRef.StatusId;
                dr["UpdatedBy"] = scheduleRef.UpdatedBy;
                dr["UpdatedDate"] = scheduleRef.UpdatedDate.Value.DateTime;
                dr["Reason"] = scheduleRef.Reason;
                if (!scheduleRef.MachineTime.HasValue)
                    dr["MachineTime"] = DBNull.Value;
                else
                    dr["MachineTime"] = scheduleRef.MachineTime.Value.DateTime;
                if (!scheduleRef.ServerTime.HasValue)
                    dr["ServerTime"] = DBNull.Value;
                else
                    dr["ServerTime"] = scheduleRef.ServerTime.Value.DateTime;
                dr["TimeType"] = scheduleRef.TimeType;
                if (!scheduleRef.MachineTimeVerifiedBy.HasValue)
                    dr["MachineTimeVerifiedby"] = DBNull.Value;
                else
                    dr["MachineTimeVerifiedby"] = scheduleRef.MachineTimeVerifiedBy;
                if (!scheduleRef.VerifiedTime.HasValue)
                    dr["VerifiedTime"] = DBNull.Value;
                else
                    dr["VerifiedTime"] = scheduleRef.VerifiedTime;
                dr["VerifiedComments"] = scheduleRef.VerifiedComments;
                dr["ClassSubtype"] = scheduleRef.ClassSubtype;
                if (!scheduleRef.ClassSubId.HasValue)
                    dr["ClassSubId"] = DBNull.Value;
                else
                    dr["ClassSubId"] = scheduleRef.ClassSubId;
                dr["Description"] = scheduleRef.Description;
                dr["vGuid"] = scheduleRef.vGuid;
                dr["MAXCapacity"] = scheduleRef.MAXCapacity;
                dr["MAXWaitList"] = scheduleRef.MAXWaitList;
                dr["RecordType"] = scheduleRef.RecordType;
                dr["IsRecurring"] = scheduleRef.IsRecurring ? 1 : 0;
                dr["SessionNature"] = scheduleRef.SessionNature;
                dr["ClassStatus"] = scheduleRef.ClassStatus;
                dt.Rows.Add(dr);
            }


            // With no ScheduleUsers entries the update is skipped and 0 is returned.
            if (dt.Rows.Count > 0)
            {

                string jsonResult = JsonConvert.SerializeObject(dt);
                // The update DAL call receives the same JSON shape the insert would, together with
                // tran, and its long result is returned unchanged.
                return ScheduleDAL.ScheduleXRef_Users_Recurring_Update(tran, jsonResult);
            }
            else
            {
                return 0;
            }


        }

        /// <summary>
        /// Member counterpart of the user insert. It reads ScheduleMembers, drops entries flagged
        /// by Member_Validate, and sends the rest as JSON with tran to
        /// ScheduleDAL.ScheduleXref_Members_Recurring_Insert.
        /// </summary>
        public long ScheduleXRef_Members_Recurring_Insert()
        {

            // The member schema has 40 columns. It replaces UserId with MemberId, has no
            // IsSchedule, and adds the eleven columns from MemberProductInfoId to AttendanceType.
            DataTable dt = new DataTable();
            dt.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("MemberId", Type.GetType("System.Int32"));
            dt.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeName", Type.GetType("System.String"));
            dt.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantName", Type.GetType("System.String"));
            dt.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dt.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("Reason", Type.GetType("System.String"));
            dt.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
            dt.Columns.Add("UnChargeablenoShow", Type.GetType("System.Int16"));
            // Used, IsLatest and Commission are booleans on the entry but Int32 here, and the loop
            // writes them as 1 or 0. UnChargeablenoShow and the three Total columns are Int16, so
            // their values must fit that range.
            dt.Columns.Add("Used", Type.GetType("System.Int32"));
            dt.Columns.Add("TotalUsed", Type.GetType("System.Int16"));
            dt.Columns.Add("TotalBooked", Type.GetType("System.Int16"));
            dt.Columns.Add("TotalNoShow", Type.GetType("System.Int16"));
            dt.Columns.Add("IsLatest", Type.GetType("System.Int32"));
            dt.Columns.Add("Commission", Type.GetType("System.Int32"));
            dt.Columns.Add("TrackMode", Type.GetType("System.String"));
            dt.Columns.Add("MachineId", Type.GetType("System.String"));
            dt.Columns.Add("AttendanceType", Type.GetType("System.String"));
            dt.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("TimeType", Type.GetType("System.String"));
            dt.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dt.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dt.Columns.Add("Description", Type.GetType("System.String"));
            dt.Columns.Add("vGuid", Type.GetType("System.String"));
            dt.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dt.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dt.Columns.Add("RecordType", Type.GetType("System.String"));
            dt.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dt.Columns.Add("SessionNature", Type.GetType("System.String"));
            dt.Columns.Add("ClassStatus", Type.GetType("System.String"));

            foreach (ScheduleXRef_Members memberXref in ScheduleMembers)
            {
                // Entries whose Member_Validate is exactly "remove99" or "remove100" are left out
                // of the payload. String == is ordinal and case-sensitive, so "Remove99" is still
                // sent. If every entry is flagged, the table stays empty and the method returns 0.
                if (memberXref.Member_Validate == "remove99" || memberXref.Member_Validate == "remove100")
                {
                    continue;
                }
                DataRow dr = dt.NewRow();
                dr["Xref_ScheduleId"] = memberXref.Xref_ScheduleId;
                dr["ScheduleId"] = memberXref.ScheduleId;
                dr["MemberId"] = memberXref.MemberId;
                // StartDate, EndDate and UpdatedDate are read through .Value, so every member
                // entry that is not skipped must carry all three.
                dr["StartDate"] = memberXref.StartDate.Value.DateTime;
                dr["EndDate"] = memberXref.EndDate.Value.DateTime;
                dr["PurposeId"] = memberXref.PurposeId;
                dr["PurposeName"] = memberXref.PurposeName;
                dr["TenantId"] = memberXref.TenantId;
                dr["TenantName"] = memberXref.TenantName;
                dr["StatusId"] = memberXref.StatusId;
                dr["UpdatedBy"] = memberXref.UpdatedBy;
                dr["UpdatedDate"] = memberXref.UpdatedDate.Value.DateTime;
                dr["Reason"] = memberXref.Reason;
                dr["MemberProductInfoId"] = memberXref.MemberProductInfoId;
                dr["UnChargeablenoShow"] = memberXref.UnChargeablenoShow;
                // This boolean-to-1/0 mapping keeps the value within the Int32 column, and
                // IsLatest and Commission below follow the same rule.
                dr["Used"] = memberXref.Used ? 1 : 0;
                dr["TotalUsed"] = memberXref.TotalUsed;
                dr["TotalBooked"] = memberXref.TotalBooked;
                dr["TotalNoShow"] = memberXref.TotalNoShow;
                dr["IsLatest"] = memberXref.IsLatest ? 1 : 0;
                dr["Commission"] = memberXref.Commission ? 1 : 0;
                dr["TrackMode"] = memberXref.TrackMode;
                dr["MachineId"] = memberXref.MachineId;
                dr["AttendanceType"] = memberXref.AttendanceType;
                // Missing times become DBNull.Value and appear as null in the JSON. Present times
                // store only their DateTime property.
                if (!memberXref.MachineTime.HasValue)
                    dr["MachineTime"] = DBNull.Value;
                else
                    dr["MachineTime"] = memberXref.MachineTime.Value.DateTime;
                if (!memberXref.ServerTime.HasValue)
                    dr["ServerTime"] = DBNull.Value;
                else
                    dr["ServerTime"] = memberXref.ServerTime.Value.DateTime;
                dr["TimeType"] = memberXref.TimeType;
                if (!memberXref.MachineTimeVerifiedBy.HasValue)
                    dr["MachineTimeVerifiedby"] = DBNull.Value;
                else
                    dr["MachineTimeVerifiedby"] = memberXref.MachineTimeVerifiedBy;
                if (!memberXref.VerifiedTime.HasValue)
                    dr["VerifiedTime"] = DBNull.Value;
                else
                    dr["VerifiedTime"] = memberXref.VerifiedTime;
                dr["VerifiedComments"] = memberXref.VerifiedComments;
                dr["ClassSubtype"] = memberXref.ClassSubtype;
                if (!memberXref.ClassSubId.HasValue)
                    dr["ClassSubId"] = DBNull.Value;
                else
                    dr["ClassSubId"] = memberXref.ClassSubId;
                dr["Description"] = memberXref.Description;
                dr["vGuid"] = memberXref.vGuid;
                dr["MAXCapacity"] = memberXref.MAXCapacity;
                dr["MAXWaitList"] = memberXref.MAXWaitList;
                dr["RecordType"] = memberXref.RecordType;
                dr["IsRecurring"] = memberXref.IsRecurring ? 1 : 0;
                dr["SessionNature"] = memberXref.SessionNature;
                dr["ClassStatus"] = memberXref.ClassStatus;
                dt.Rows.Add(dr);
            }


            // Rows.Count here is the number of unflagged members. For example, 5 members with 2
            // marked "remove99" give 3 rows, 3 JSON objects and one DAL call.
            if (dt.Rows.Count > 0)
            {

                string jsonResult = JsonConvert.SerializeObject(dt);
                // The DAL method name spells Xref with a lower-case f, unlike this method's name.
                // Its long result is returned as is.
                return ScheduleDAL.ScheduleXref_Members_Recurring_Insert(tran, jsonResult);
            }
            else
            {
                return 0;
            }


        }

        /// <summary>
        /// Mirrors the member insert: same 40 columns, same skip rule and same empty-table
        /// handling. It differs only in calling ScheduleDAL.ScheduleXref_Members_Recurring_Update.
        /// </summary>
        public long ScheduleXRef_Members_Recurring_Update()
        {

            // A new table on each call keeps this payload independent of any earlier insert or
            // update call.
            DataTable dt = new DataTable();

            dt.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("MemberId", Type.GetType("System.Int32"));
            dt.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeName", Type.GetType("System.String"));
            dt.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantName", Type.GetType("System.String"));
            dt.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dt.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("Reason", Type.GetType("System.String"));
            dt.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
            dt.Columns.Add("UnChargeablenoShow", Type.GetType("System.Int16"));
            dt.Columns.Add("Used", Type.GetType("System.Int32"));
            dt.Columns.Add("TotalUsed", Type.GetType("System.Int16"));
            dt.Columns.Add("TotalBooked", Type.GetType("System.Int16"));
            dt.Columns.Add("TotalNoShow", Type.GetType("System.Int16"));
            dt.Columns.Add("IsLatest", Type.GetType("System.Int32"));
            dt.Columns.Add("Commission", Type.GetType("System.Int32"));
            dt.Columns.Add("TrackMode", Type.GetType("System.String"));
            dt.Columns.Add("MachineId", Type.GetType("System.String"));
            dt.Columns.Add("AttendanceType", Type.GetType("System.String"));
            dt.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("TimeType", Type.GetType("System.String"));
            dt.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dt.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dt.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dt.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dt.Columns.Add("Description", Type.GetType("System.String"));
            dt.Columns.Add("vGuid", Type.GetType("System.String"));
            dt.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dt.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dt.Columns.Add("RecordType", Type.GetType("System.String"));
            dt.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dt.Columns.Add("SessionNature", Type.GetType("System.String"));
            dt.Columns.Add("ClassStatus", Type.GetType("System.String"));
            foreach (ScheduleXRef_Members memberXref in ScheduleMembers)
            {
                // The same two markers are skipped as in the insert, so a member excluded from the
                // insert payload is also excluded here.
                if (memberXref.Member_Validate == "remove99" || memberXref.Member_Validate == "remove100")
                {
                    continue;
                }
                DataRow dr = dt.NewRow();
                dr["Xref_ScheduleId"] = memberXref.Xref_ScheduleId;
                dr["ScheduleId"] = memberXref.ScheduleId;
                dr["MemberId"] = memberXref.MemberId;
                // Each member entry that is not skipped must have StartDate, EndDate and
                // UpdatedDate set, or .Value throws.
                dr["StartDate"] = memberXref.StartDate.Value.DateTime;
                dr["EndDate"] = memberXref.EndDate.Value.DateTime;
                dr["PurposeId"] = memberXref.PurposeId;
                dr["PurposeName"] = memberXref.PurposeName;
                dr["TenantId"] = memberXref.TenantId;
                dr["TenantName"] = memberXref.TenantName;
                dr["StatusId"] = memberXref.StatusId;
                dr["UpdatedBy"] = memberXref.UpdatedBy;
                dr["UpdatedDate"] = memberXref.UpdatedDate.Value.DateTime;
                dr["Reason"] = memberXref.Reason;
                dr["MemberProductInfoId"] = memberXref.MemberProductInfoId;
                dr["UnChargeablenoShow"] = memberXref.UnChargeablenoShow;
                dr["Used"] = memberXref.Used ? 1 : 0;
                dr["TotalUsed"] = memberXref.TotalUsed;
                dr["TotalBooked"] = memberXref.TotalBooked;
                dr["TotalNoShow"] = memberXref.TotalNoShow;
                dr["IsLatest"] = memberXref.IsLatest ? 1 : 0;
                dr["Commission"] = memberXref.Commission ? 1 : 0;
                dr["TrackMode"] = memberXref.TrackMode;
                dr["MachineId"] = memberXref.MachineId;
                dr["AttendanceType"] = memberXref.AttendanceType;
                if (!memberXref.MachineTime.HasValue)
                    dr["MachineTime"] = DBNull.Value;
                else
                    dr["MachineTime"] = memberXref.MachineTime.Value.DateTime;
                if (!memberXref.ServerTime.HasValue)
                    dr["ServerTime"] = DBNull.Value;
                else
                    dr["ServerTime"] = memberXref.ServerTime.Value.DateTime;
                dr["TimeType"] = memberXref.TimeType;
                if (!memberXref.MachineTimeVerifiedBy.HasValue)
                    dr["MachineTimeVerifiedby"] = DBNull.Value;
                else
                    dr["MachineTimeVerifiedby"] = memberXref.MachineTimeVerifiedBy;
                if (!memberXref.VerifiedTime.HasValue)
                    dr["VerifiedTime"] = DBNull.Value;
                else
                    dr["VerifiedTime"] = memberXref.VerifiedTime;
                dr["VerifiedComments"] = memberXref.VerifiedComments;
                dr["ClassSubtype"] = memberXref.ClassSubtype;
                if (!memberXref.ClassSubId.HasValue)
                    dr["ClassSubId"] = DBNull.Value;
                else
                    dr["ClassSubId"] = memberXref.ClassSubId;
                dr["Description"] = memberXref.Description;
                dr["vGuid"] = memberXref.vGuid;
                dr["MAXCapacity"] = memberXref.MAXCapacity;
                dr["MAXWaitList"] = memberXref.MAXWaitList;
                dr["RecordType"] = memberXref.RecordType;
                dr["IsRecurring"] = memberXref.IsRecurring ? 1 : 0;
                dr["SessionNature"] = memberXref.SessionNature;
                dr["ClassStatus"] = memberXref.ClassStatus;
                dt.Rows.Add(dr);
            }


            // When every member is flagged or the list is empty, the update returns 0 without
            // calling the DAL.
            if (dt.Rows.Count > 0)
            {

                string jsonResult = JsonConvert.SerializeObject(dt);
                // The filtered JSON and tran go to the update DAL method, whose long result is
                // returned.
                return ScheduleDAL.ScheduleXref_Members_Recurring_Update(tran, jsonResult);
            }
            else
            {
                return 0;
            }


        }

        /// <summary>
        /// Asks the database whether this schedule's time span overlaps. It sends ScheduleId,
        /// HostUserId, both dates converted through Common.ToDateTime, and IsSchedule as five named
        /// parameters to ScheduleDAL.Schedule_IsOverLapping, then returns the IsOverLapping value
        /// read back.
        /// </summary>
        public bool IsOverLapping()
        {
            bool isOverLap = false;
            // The array size of 5 matches the five assignments below, so adding a parameter
            // requires changing both.
            MySqlParameter[] myParms = new MySqlParameter[5];
            myParms[0] = new MySqlParameter("@ScheduleId", ScheduleId);
            myParms[1] = new MySqlParameter("@HostUserId", HostUserId);
            myParms[2] = new MySqlParameter("@StartDate", Common.ToDateTime(StartDate));
            myParms[3] = new MySqlParameter("@EndDate", Common.ToDateTime(EndDate));
            myParms[4] = new MySqlParameter("@IsSchedule", IsSchedule);

            // The using block disposes the reader when reading ends or throws, so the result is
            // copied into isOverLap before the block is left.
            using (MySqlDataReader dr = ScheduleDAL.Schedule_IsOverLapping(myParms))
            {
                // When no rows come back, the initial false is returned, so an empty result counts
                // as no overlap.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Each row overwrites isOverLap, so if several rows return, only the last
                        // one decides. Convert.ToBoolean turns a numeric 0 into false and any
                        // other number into true.
                        isOverLap = Convert.ToBoolean(dr["IsOverLapping"]);
                    }
                }
            }

            return isOverLap;
        }


        /// <summary>
        /// Returns true when at least one row of dt has a sessionDuration equal to timeDiff. It
        /// checks this by filtering a DataView over the caller's table, which leaves dt itself
        /// unchanged.
        /// </summary>
        public bool ValidateSessionDuration(DataTable dt, int timeDiff)
        {
            // accepted time duration = true;
            // other wise false 

            bool isAccepted = false;

            // dt must contain a column named sessionDuration, or setting RowFilter throws. An
            // empty table yields false.
            DataView dv = new DataView(dt);
            // Because timeDiff is an int, the filter text is always a plain numeric comparison.
            // For example, 45 gives "sessionDuration = 45", which matches only rows whose value is
            // exactly 45.
            dv.RowFilter = "sessionDuration = " + timeDiff;

            // ToTable copies the matching rows into a new table, and a copy with any rows at all
            // marks the duration as accepted.
            if (dv.ToTable().Rows.Count > 0)
            {
                isAccepted = true;
            }

            return isAccepted;
        }
    }
}
