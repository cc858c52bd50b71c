/*
 * Turns the schedule's in-memory objects into JSON tables and passes them to ScheduleDAL for
 * storage. ScheduleXRef_Members_Update writes the members attached to one cross-referenced
 * schedule, while Schedule_Recurring_Insert and Schedule_Recurring_Update write whole batches of
 * recurring schedule rows. Each method first declares a DataTable whose columns fix the property
 * names and types that appear in the JSON. It then copies one row per source object, mapping null
 * values to DBNull and booleans to 1 or 0. All three read their input from instance state
 * (ScheduleMembers or Schedules) and pass the instance's tran to the DAL, so that state must be
 * set before the call. The member update can also refuse the change through a tenant parameter
 * and, after writing, sends a notification for each member row that has an attendance type.
 */
using System;
using AldeRix.CylaRio;
using System.Data;
using AldeRix.VelneVik;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        /// <summary>
        /// Validates, serializes and stores every entry of ScheduleMembers, then notifies members.
        /// It returns the value from ScheduleDAL.ScheduleXref_Members_Update, or 0 when
        /// ScheduleMembers is empty and the DAL is never called. A rule rejection throws before any
        /// row is built, so nothing is written and no notification goes out.
        /// </summary>
        public  Int64 ScheduleXRef_Members_Update()
        {
            // Filled through ref by validateappointmentwithandsessionowner; any non-empty text
            // here counts as a rejection and becomes the message of the exception thrown below.
            string reasondata = "";

            // The column names declared here become the JSON property names the DAL receives.
            // Renaming, adding or dropping a column changes that payload.
            DataTable dsClassMembers = new DataTable();

            // Assignments in the loop are converted to these column types. A value that cannot be
            // converted makes the assignment throw, for example a count above 32767 in one of the
            // Int16 columns.
            dsClassMembers.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dsClassMembers.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dsClassMembers.Columns.Add("MemberId", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dsClassMembers.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dsClassMembers.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("PurposeName", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("TenantName", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("StatusId", Type.GetType("System.Int16"));
            dsClassMembers.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dsClassMembers.Columns.Add("Reason", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("MemberProductInfoId", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("UnChargeablenoShow", Type.GetType("System.Int16"));
            dsClassMembers.Columns.Add("Used", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("TotalUsed", Type.GetType("System.Int16"));
            dsClassMembers.Columns.Add("TotalBooked", Type.GetType("System.Int16"));
            dsClassMembers.Columns.Add("TotalNoShow", Type.GetType("System.Int16"));
            dsClassMembers.Columns.Add("IsLatest", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("Commission", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("TrackMode", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("MachineId", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("AttendanceType", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("MachineTime", Type.GetType("System.DateTime"));
            dsClassMembers.Columns.Add("ServerTime", Type.GetType("System.DateTime"));
            dsClassMembers.Columns.Add("TimeType", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("MachineTimeVerifiedby", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("VerifiedTime", Type.GetType("System.DateTime"));
            dsClassMembers.Columns.Add("VerifiedComments", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("ClassSubtype", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("ClassSubId", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("Description", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("vGuid", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("MAXCapacity", Type.GetType("System.Int16"));
            dsClassMembers.Columns.Add("MAXWaitList", Type.GetType("System.Int16"));
            dsClassMembers.Columns.Add("RecordType", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("IsRecurring", Type.GetType("System.Int32"));
            dsClassMembers.Columns.Add("SessionNature", Type.GetType("System.String"));
            dsClassMembers.Columns.Add("ClassStatus", Type.GetType("System.String"));

            // Stays 0 unless exactly one member is present. With two or more members, or none, the
            // rule check below runs with MultiMemberId set to "0".
            Int64 memberid = 0;
           
            if (ScheduleMembers.Length == 1 )
            {
                memberid = ScheduleMembers[0].MemberId;
            }
            
            DataTable Ruleresult = new DataTable();
           
            // Looks up the tenant-specific parameter, keyed by the instance's TenantId as a
            // string. An empty result table skips the whole check.
            Ruleresult = global::NORROFEN.Helper.get_gymParameter("checksessionownerproductwiseforappointmentwith", false, Convert.ToString(TenantId));
            if (Ruleresult.Rows.Count > 0)
            {
                // Only the first row is read, and the comparison is case-insensitive: "Yes" or
                // "YES" enable the check, while any other value, including an empty one, skips it.
                if (Convert.ToString(Ruleresult.Rows[0]["PRM_Value"]).ToLower() == "yes")
                {
                    // MultiMemberId is assigned right before the validator runs and holds the
                    // single member id, or "0" as described above.
                    MultiMemberId = Convert.ToString(memberid);
                    validateappointmentwithandsessionowner(ref reasondata);

                    if (!string.IsNullOrEmpty(reasondata))
                    {
                      
                        // The method throws here, before the loop, so a rejected booking adds no
                        // rows, makes no DAL call and sends no notification.
                        throw new Exception(reasondata);
                    }
                }
            }

           
            // Builds one row per member in array order; the JSON array keeps the same order.
            foreach (ScheduleXRef_Members tempobj in ScheduleMembers)
            {
                DataRow drclassmember = dsClassMembers.NewRow();
                
                drclassmember["Xref_ScheduleId"] = tempobj.Xref_ScheduleId;
                drclassmember["ScheduleId"] = tempobj.ScheduleId;

                drclassmember["MemberId"] = tempobj.MemberId;
                // StartDate and EndDate are read through .Value with no null check, so every
                // member must have both set; a missing one throws InvalidOperationException. The
                // .DateTime part keeps the clock time and drops the offset.
                drclassmember["StartDate"] = tempobj.StartDate.Value.DateTime;
                drclassmember["EndDate"] = tempobj.EndDate.Value.DateTime;

                drclassmember["PurposeId"] = tempobj.PurposeId;
                drclassmember["PurposeName"] = tempobj.PurposeName;
                drclassmember["TenantId"] = tempobj.TenantId;
                drclassmember["TenantName"] = tempobj.TenantName;
                drclassmember["StatusId"] = tempobj.StatusId;
                drclassmember["UpdatedBy"] = tempobj.UpdatedBy;
                // A missing UpdatedDate is stored as DBNull so it serializes as JSON null rather
                // than as a default date.
                drclassmember["UpdatedDate"] = tempobj.UpdatedDate == null ? DBNull.Value : (object)tempobj.UpdatedDate.Value.DateTime;
                drclassmember["Reason"] = tempobj.Reason;
                drclassmember["MemberProductInfoId"] = tempobj.MemberProductInfoId;
                drclassmember["UnChargeablenoShow"] = tempobj.UnChargeablenoShow;
                // The boolean flags are stored as 1 or 0 because their columns are Int32.
                drclassmember["Used"] = tempobj.Used ? 1 : 0;
                drclassmember["TotalUsed"] = tempobj.TotalUsed;
                drclassmember["TotalBooked"] = tempobj.TotalBooked;
                drclassmember["TotalNoShow"] = tempobj.TotalNoShow;
                drclassmember["IsLatest"] = tempobj.IsLatest ? 1 : 0;
                drclassmember["Commission"] = tempobj.Commission ? 1 : 0;
                drclassmember["TrackMode"] = tempobj.TrackMode;
                drclassmember["MachineId"] = tempobj.MachineId;
                drclassmember["AttendanceType"] = tempobj.AttendanceType;
                // Each optional time or id is checked for null first, because a null cannot go
                // into the typed column and must be written as DBNull.
                if (tempobj.MachineTime == null)
                {
                    drclassmember["MachineTime"] = DBNull.Value;

                }
                else
                {
                    drclassmember["MachineTime"] = tempobj.MachineTime.Value.DateTime;
                }
                
                if (tempobj.ServerTime == null)
                {
                    drclassmember["ServerTime"] = DBNull.Value;
                   
                }
                else
                {
                    drclassmember["ServerTime"] = tempobj.ServerTime.Value.DateTime;
                }
                drclassmember["TimeType"] = tempobj.TimeType;

                if (tempobj.MachineTimeVerifiedBy == null)
                {
                    drclassmember["MachineTimeVerifiedby"] = DBNull.Value;

                }
                else
                {
                    drclassmember["MachineTimeVerifiedby"] = tempobj.MachineTimeVerifiedBy;

                }

                if (tempobj.VerifiedTime == null)
                {
                    drclassmember["VerifiedTime"] = DBNull.Value;
                   
                }
                else
                {
                    // VerifiedTime is assigned as is, without the .Value.DateTime step used for
                    // MachineTime and ServerTime just above.
                    drclassmember["VerifiedTime"] = tempobj.VerifiedTime;
                }
                drclassmember["VerifiedComments"] = tempobj.VerifiedComments;
                drclassmember["ClassSubtype"] = tempobj.ClassSubtype;
               

                if (tempobj.ClassSubId == null)
                {
                    drclassmember["ClassSubId"] = DBNull.Value;
                   
                }
                else
                {
                    drclassmember["ClassSubId"] = tempobj.ClassSubId;
                }

                drclassmember["Description"] = tempobj.Description;

                drclassmember["vGuid"] = tempobj.vGuid;
                drclassmember["MAXCapacity"] = tempobj.MAXCapacity;
                drclassmember["MAXWaitList"] = tempobj.MAXWaitList;
                drclassmember["RecordType"] = tempobj.RecordType;
                // The comparison with true maps both false and null to 0, so an unset IsRecurring
                // is written as non-recurring.
                drclassmember["IsRecurring"] = tempobj.IsRecurring == true ? 1 : 0;
                drclassmember["SessionNature"] = tempobj.SessionNature;
                drclassmember["ClassStatus"] = tempobj.ClassStatus;

                // Rows are only added after all their fields are assigned. An exception on one
                // member stops the loop, and the DAL is never reached.
                dsClassMembers.Rows.Add(drclassmember);
            }

            DataSet dsmember = new DataSet();
            try
            {
                // Reads the existing member rows for the instance's XREF_ScheduleId through a
                // stored procedure. It uses its own connection from DataProvider rather than tran,
                // and any exception is caught so the method carries on to the update.
                MySqlParameter[] p = new MySqlParameter[1];
                p[0] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
                using (MySqlConnection conn = DataProvider.GetConnection())
                {
                    dsmember = SqlHelper.ExecuteDataset(conn, "ScheduleXref_Members_Get_Xref_ScheduleId", p);
                }
            }
            catch (Exception ex)
            {
            }


            // Remains 0 when there are no member rows, which is also what the caller gets back in
            // that case.
            Int64 ReturnVal = 0;
            if (dsClassMembers.Rows.Count > 0)
            {
                // Newtonsoft writes a DataTable as an array of objects keyed by column name, with
                // DBNull cells written as null.
                string su = JsonConvert.SerializeObject(dsClassMembers);

                // The ScheduleId and Xref_ScheduleId arguments come from the first row only. Any
                // differing values in later rows reach the DAL only inside the JSON.
                ReturnVal = ScheduleDAL.ScheduleXref_Members_Update(tran, Convert.ToInt64(dsClassMembers.Rows[0]["ScheduleId"]), Convert.ToInt64(dsClassMembers.Rows[0]["Xref_ScheduleId"]), su);

            }
            // Notifications are sent after the update call, and any exception from them is caught.
            // A failed send therefore never changes ReturnVal or undoes the write.
            try
            {
                string notificationresponse = "";
                if (dsClassMembers != null && dsClassMembers.Rows.Count > 0)
                {
                    for (int k = 0; k < dsClassMembers.Rows.Count; k++)
                    {
                        // A DBNull AttendanceType converts to an empty string, so members with no
                        // attendance type, as well as those with an empty one, get no
                        // notification.
                        if (!string.IsNullOrEmpty(dsClassMembers.Rows[k]["AttendanceType"].ToString()))
                        {
                            ApiNotification request = new ApiNotification();
                            request.memberid = dsClassMembers.Rows[k]["MemberId"].ToString();
                            request.subject = dsClassMembers.Rows[k]["PurposeName"].ToString();
                            // Builds a JSON document with a "default" text and a "GCM" entry whose
                            // value is itself a JSON string, hence the escaped quotes. For
                            // PurposeName "Yoga", default reads "You have added in Yoga class."
                            // and the GCM data carries the same message with priority 1.
                            request.message = "{\n\"default\": \"You have added in " + dsClassMembers.Rows[k]["PurposeName"].ToString() + " class.\"  , \n\"GCM\": \"{ \\\"data\\\": { \\\"message\\\": \\\"You  have added in " + dsClassMembers.Rows[k]["PurposeName"].ToString() + " class.  \\\",  \\\"priority\\\": 1   } }\"\n}";
                            // Sends one notification per qualifying member; each response replaces
                            // the previous one in notificationresponse.
                            notificationresponse = AWSDAL.SendNotification(request);
                        }

                    }

                }
            }
            catch (Exception e)
            {

            }

            return ReturnVal;
        }
        /// <summary>
        /// Serializes every non-null entry of Schedules into one JSON table and passes it with tran
        /// to ScheduleDAL.Schedule_Recurring_Insert. It returns the DAL's reader, or null when no
        /// rows were built, so callers must check for null before reading.
        /// </summary>
        public MySqlDataReader Schedule_Recurring_Insert()
        {
            // Uses the same column set as Schedule_Recurring_Update, so both DAL calls receive
            // JSON in the same shape.
            DataTable dt = new DataTable();
            dt.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("HostUserId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeName", Type.GetType("System.String"));
            dt.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("IsSchedule", Type.GetType("System.Int32"));
            dt.Columns.Add("CreatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("CreatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("IsAllDay", Type.GetType("System.Int32"));
            dt.Columns.Add("Comments", Type.GetType("System.String"));
            dt.Columns.Add("CompanyId", Type.GetType("System.Int32"));
            dt.Columns.Add("IsMember", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantName", Type.GetType("System.String"));
            dt.Columns.Add("ParentId", Type.GetType("System.Int64"));
            dt.Columns.Add("guid", Type.GetType("System.String"));
            dt.Columns.Add("Title", Type.GetType("System.String"));
            dt.Columns.Add("CancellationReason", Type.GetType("System.String"));
            dt.Columns.Add("RoomId", Type.GetType("System.String"));
            dt.Columns.Add("RoomName", Type.GetType("System.String"));
            dt.Columns.Add("TrackMode", Type.GetType("System.String"));
            dt.Columns.Add("MachineId", Type.GetType("System.String"));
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

            // Iterates the instance's Schedules collection; an empty collection leads straight to
            // the null return below.
            foreach (Schedule tempobj in Schedules)
            {
                // Null entries are skipped rather than failing, so a collection holding only nulls
                // also ends in a null return.
                if (tempobj == null)
                    continue;

                DataRow dr = dt.NewRow();
                dr["Xref_ScheduleId"] = tempobj.XREF_ScheduleId;
                dr["ScheduleId"] = tempobj.ScheduleId;
                dr["HostUserId"] = tempobj.HostUserId;
                dr["PurposeId"] = tempobj.PurposeId;
                dr["PurposeName"] = tempobj.PurposeName;
                // StartDate and EndDate use .Value with no null check, so each schedule must have
                // both. Their clock times, without offset, are passed through Common.ToDateTime
                // before storage.
                dr["StartDate"] = Common.ToDateTime(tempobj.StartDate.Value.DateTime);
                dr["EndDate"] = Common.ToDateTime(tempobj.EndDate.Value.DateTime);
                // IsSchedule maps null as well as false to 0, whereas IsAllDay and IsMember below
                // keep null as DBNull.
                dr["IsSchedule"] = tempobj.IsSchedule == true ? 1 : 0;

                // Every nullable field below follows the same rule: null becomes DBNull (JSON
                // null), and a value is copied, with dates passed through Common.ToDateTime.
                if (tempobj.CreatedDate == null)
                {
                    dr["CreatedDate"] = DBNull.Value;
                }
                else
                {

                    dr["CreatedDate"] = Common.ToDateTime(tempobj.CreatedDate.Value.DateTime);
                }

                if (tempobj.UpdatedDate == null)
                {
                    dr["UpdatedDate"] = DBNull.Value;

                }
                else
                {
                    dr["UpdatedDate"] = Common.ToDateTime(tempobj.UpdatedDate.Value.DateTime);
                }
                if (tempobj.CreatedBy == null)
                {
                    dr["CreatedBy"] = DBNull.Value;

                }
                else
                {
                    dr["CreatedBy"] = tempobj.CreatedBy;
                }
                if (tempobj.UpdatedBy == null)
                {
                    dr["UpdatedBy"] = DBNull.Value;

                }
                else
                {
                    dr["UpdatedBy"] = tempobj.UpdatedBy;
                }
                if (tempobj.IsAllDay == null)
                {
                    dr["IsAllDay"] = DBNull.Value;

                }
                else
                {
                    // Unlike IsSchedule, an unset IsAllDay stays DBNull, so the DAL can tell "not
                    // given" apart from false (0).
                    dr["IsAllDay"] = tempobj.IsAllDay == true ? 1 : 0;
                }
                dr["Comments"] = tempobj.Comments;
                if (tempobj.CompanyId == null)
                {
                    dr["CompanyId"] = DBNull.Value;

                }
                else
                {
                    dr["CompanyId"] = tempobj.CompanyId;
                }
                if (tempobj.IsMember == null)
                {
                    dr["IsMember"] = DBNull.Value;

                }
                else
                {
                    dr["IsMember"] = tempobj.IsMember == true ? 1 : 0;
                }
                if (tempobj.TenantId == null)
                {
                    dr["TenantId"] = DBNull.Value;

                }
                else
                {
                    dr["TenantId"] = tempobj.TenantId;
                }
                dr["TenantName"] = tempobj.TenantName;
                if (tempobj.ParentId == null)
                {
                    dr["ParentId"] = DBNull.Value;

                }
                else
                {
                    dr["ParentId"] = tempobj.ParentId;
                }
                dr["guid"] = tempobj.guid;
                dr["Title"] = tempobj.Title;
                dr["CancellationReason"] = tempobj.CancellationReason;
                // RoomId goes into a String column, so a non-null value is converted to its text
                // form when assigned.
                if (tempobj.RoomId == null)
                {
                    dr["RoomId"] = DBNull.Value;

                }
                else
                {
                    dr["RoomId"] = tempobj.RoomId;
                }
                dr["RoomName"] = tempobj.RoomName;
                dr["TrackMode"] = tempobj.TrackMode;
                dr["MachineId"] = tempobj.MachineId;
                if (tempobj.MachineTime == null)
                {
                    dr["MachineTime"] = DBNull.Value;

                }
                else
                {
                    dr["MachineTime"] = Common.ToDateTime(tempobj.MachineTime.Value.DateTime);
                }
                if (tempobj.ServerTime == null)
                {
                    dr["ServerTime"] = DBNull.Value;

                }
                else
                {
                    dr["ServerTime"] = Common.ToDateTime(tempobj.ServerTime.Value.DateTime);
                }
                dr["TimeType"] = tempobj.TimeType;
                if (tempobj.MachineTimeVerifiedBy == null)
                {
                    dr["MachineTimeVerifiedby"] = DBNull.Value;

                }
                else
                {
                    dr["MachineTimeVerifiedby"] = tempobj.MachineTimeVerifiedBy;
                }
                if (tempobj.VerifiedTime == null)
                {
                    dr["VerifiedTime"] = DBNull.Value;

                }
                else
                {
                    // VerifiedTime goes through Common.ToDateTime here, whereas the update method
                    // assigns it directly.
                    dr["VerifiedTime"] = Common.ToDateTime(tempobj.VerifiedTime);
                }
                dr["VerifiedComments"] = tempobj.VerifiedComments;
                dr["ClassSubtype"] = tempobj.ClassSubtype;
                if (tempobj.ClassSubId == null)
                {
                    dr["ClassSubId"] = DBNull.Value;

                }
                else
                {
                    dr["ClassSubId"] = tempobj.ClassSubId;
                }
                dr["Description"] = tempobj.Description;
                dr["vGuid"] = tempobj.vGuid;
                if (tempobj.MAXCapacity == null)
                {
                    dr["MAXCapacity"] = DBNull.Value;

                }
                else
                {
                    dr["MAXCapacity"] = tempobj.MAXCapacity;
                }
                if (tempobj.MAXWaitList == null)
                {
                    dr["MAXWaitList"] = DBNull.Value;

                }
                else
                {
                    dr["MAXWaitList"] = tempobj.MAXWaitList;
                }
                dr["RecordType"] = tempobj.RecordType;
                // IsRecurring, like IsSchedule, maps null to 0 instead of DBNull.
                dr["IsRecurring"] = tempobj.IsRecurring == true ? 1 : 0;
                dr["SessionNature"] = tempobj.SessionNature;
                dr["ClassStatus"] = tempobj.ClassStatus;
                dt.Rows.Add(dr);
            }
            // The DAL is only called when at least one row was built; otherwise the method returns
            // null without touching tran.
            if (dt.Rows.Count > 0)
            {
                string su = JsonConvert.SerializeObject(dt);
                // The whole batch goes to the DAL as one JSON string inside the instance's tran,
                // and the resulting reader is returned to the caller unread.
                return ScheduleDAL.Schedule_Recurring_Insert(tran, su);
            }

            else {
                return null; 
            }



        }

        /// <summary>
        /// Builds the same JSON table as Schedule_Recurring_Insert from Schedules and passes it to
        /// ScheduleDAL.Schedule_Recurring_Update, returning the reader or null when Schedules is
        /// empty. There are two differences: entries are not checked for null, and VerifiedTime is
        /// not passed through Common.ToDateTime.
        /// </summary>
        public MySqlDataReader Schedule_Recurring_Update()
        {
            // The columns must stay in step with the insert method, since both send the same row
            // shape.
            DataTable dt = new DataTable();
            dt.Columns.Add("Xref_ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("ScheduleId", Type.GetType("System.Int64"));
            dt.Columns.Add("HostUserId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeId", Type.GetType("System.Int32"));
            dt.Columns.Add("PurposeName", Type.GetType("System.String"));
            dt.Columns.Add("StartDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("EndDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("IsSchedule", Type.GetType("System.Int32"));
            dt.Columns.Add("CreatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("UpdatedDate", Type.GetType("System.DateTime"));
            dt.Columns.Add("CreatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("UpdatedBy", Type.GetType("System.Int32"));
            dt.Columns.Add("IsAllDay", Type.GetType("System.Int32"));
            dt.Columns.Add("Comments", Type.GetType("System.String"));
            dt.Columns.Add("CompanyId", Type.GetType("System.Int32"));
            dt.Columns.Add("IsMember", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantId", Type.GetType("System.Int32"));
            dt.Columns.Add("TenantName", Type.GetType("System.String"));
            dt.Columns.Add("ParentId", Type.GetType("System.Int64"));
            dt.Columns.Add("guid", Type.GetType("System.String"));
            dt.Columns.Add("Title", Type.GetType("System.String"));
            dt.Columns.Add("CancellationReason", Type.GetType("System.String"));
            dt.Columns.Add("RoomId", Type.GetType("System.String"));
            dt.Columns.Add("RoomName", Type.GetType("System.String"));
            dt.Columns.Add("TrackMode", Type.GetType("System.String"));
            dt.Columns.Add("MachineId", Type.GetType("System.String"));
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

            // There is no null check on tempobj here, so every entry must be non-null; a null
            // entry throws at the first property read.
            foreach (Schedule tempobj in Schedules)
            {
                DataRow dr = dt.NewRow();
                dr["Xref_ScheduleId"] = tempobj.XREF_ScheduleId;
                dr["ScheduleId"] = tempobj.ScheduleId;
                dr["HostUserId"] = tempobj.HostUserId;
                dr["PurposeId"] = tempobj.PurposeId;
                dr["PurposeName"] = tempobj.PurposeName;
                // As in the insert, StartDate and EndDate must both have values, or .Value throws.
                dr["StartDate"] = Common.ToDateTime(tempobj.StartDate.Value.DateTime);
                dr["EndDate"] = Common.ToDateTime(tempobj.EndDate.Value.DateTime);
                dr["IsSchedule"] = tempobj.IsSchedule == true ? 1 : 0;
                // Each nullable field below is written as DBNull when null and copied otherwise,
                // with dates passed through Common.ToDateTime.
                if (tempobj.CreatedDate == null)
                {
                    dr["CreatedDate"] = DBNull.Value;
                }
                else
                {

                    dr["CreatedDate"] = Common.ToDateTime(tempobj.CreatedDate.Value.DateTime);
                }

                if (tempobj.UpdatedDate == null)
                {
                    dr["UpdatedDate"] = DBNull.Value;

                }
                else
                {
                    dr["UpdatedDate"] = Common.ToDateTime(tempobj.UpdatedDate.Value.DateTime);
                }
                if (tempobj.CreatedBy == null)
                {
                    dr["CreatedBy"] = DBNull.Value;

                }
                else
                {
                    dr["CreatedBy"] = tempobj.CreatedBy;
                }
                if (tempobj.UpdatedBy == null)
                {
                    dr["UpdatedBy"] = DBNull.Value;

                }
                else
                {
                    dr["UpdatedBy"] = tempobj.UpdatedBy;
                }
                if (tempobj.IsAllDay == null)
                {
                    dr["IsAllDay"] = DBNull.Value;

                }
                else
                {
                    // A null IsAllDay or IsMember stays DBNull, while IsSchedule and IsRecurring
                    // map null to 0.
                    dr["IsAllDay"] = tempobj.IsAllDay == true ? 1 : 0;
                }
                dr["Comments"] = tempobj.Comments;
                if (tempobj.CompanyId == null)
                {
                    dr["CompanyId"] = DBNull.Value;

                }
                else
                {
                    dr["CompanyId"] = tempobj.CompanyId;
                }
                if (tempobj.IsMember == null)
                {
                    dr["IsMember"] = DBNull.Value;

                }
                else
                {
                    dr["IsMember"] = tempobj.IsMember == true ? 1 : 0;
                }
                if (tempobj.TenantId == null)
                {
                    dr["TenantId"] = DBNull.Value;

                }
                else
                {
                    dr["TenantId"] = tempobj.TenantId;
                }
                dr["TenantName"] = tempobj.TenantName;
                if (tempobj.ParentId == null)
                {
                    dr["ParentId"] = DBNull.Value;

                }
                else
                {
                    dr["ParentId"] = tempobj.ParentId;
                }
                dr["guid"] = tempobj.guid;
                dr["Title"] = tempobj.Title;
                dr["CancellationReason"] = tempobj.CancellationReason;
                if (tempobj.RoomId == null)
                {
                    dr["RoomId"] = DBNull.Value;

                }
                else
                {
                    dr["RoomId"] = tempobj.RoomId;
                }
                dr["RoomName"] = tempobj.RoomName;
                dr["TrackMode"] = tempobj.TrackMode;
                dr["MachineId"] = tempobj.MachineId;
                if (tempobj.MachineTime == null)
                {
                    dr["MachineTime"] = DBNull.Value;

                }
                else
                {
                    dr["MachineTime"] = Common.ToDateTime(tempobj.MachineTime.Value.DateTime);
                }
                if (tempobj.ServerTime == null)
                {
                    dr["ServerTime"] = DBNull.Value;

                }
                else
                {
                    dr["ServerTime"] = Common.ToDateTime(tempobj.ServerTime.Value.DateTime);
                }
                dr["TimeType"] = tempobj.TimeType;
                if (tempobj.MachineTimeVerifiedBy == null)
                {
                    dr["MachineTimeVerifiedby"] = DBNull.Value;

                }
                else
                {
                    dr["MachineTimeVerifiedby"] = tempobj.MachineTimeVerifiedBy;
                }
                if (tempobj.VerifiedTime == null)
                {
                    dr["VerifiedTime"] = DBNull.Value;

                }
                else
                {
                    // VerifiedTime is stored without the Common.ToDateTime step that the insert
                    // method applies.
                    dr["VerifiedTime"] = tempobj.VerifiedTime;
                }
                dr["VerifiedComments"] = tempobj.VerifiedComments;
                dr["ClassSubtype"] = tempobj.ClassSubtype;
                if (tempobj.ClassSubId == null)
                {
                    dr["ClassSubId"] = DBNull.Value;

                }
                else
                {
                    dr["ClassSubId"] = tempobj.ClassSubId;
                }
                dr["Description"] = tempobj.Description;
                dr["vGuid"] = tempobj.vGuid;
                if (tempobj.MAXCapacity == null)
                {
                    dr["MAXCapacity"] = DBNull.Value;

                }
                else
                {
                    dr["MAXCapacity"] = tempobj.MAXCapacity;
                }
                if (tempobj.MAXWaitList == null)
                {
                    dr["MAXWaitList"] = DBNull.Value;

                }
                else
                {
                    dr["MAXWaitList"] = tempobj.MAXWaitList;
                }
                dr["RecordType"] = tempobj.RecordType;
                dr["IsRecurring"] = tempobj.IsRecurring == true ? 1 : 0;
                dr["SessionNature"] = tempobj.SessionNature;
                dr["ClassStatus"] = tempobj.ClassStatus;
                dt.Rows.Add(dr);
            }
            // The DAL is only called when at least one schedule row was built; the returned reader
            // comes from that call.
            if (dt.Rows.Count > 0)
            {
                string su = JsonConvert.SerializeObject(dt);
                return ScheduleDAL.Schedule_Recurring_Update(tran, su);
            }
            else {
                // An empty Schedules collection yields null instead of a reader, so callers must
                // check for null before reading.
                return null;
            }

        }
    }
}
