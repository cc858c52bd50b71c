/*
 * Reads class lists for the API by packing request values into MySQL parameters for
 * AldeRix.VelneVik.Api.Class, and adds members to an existing class. AddMemberToClass first pushes
 * status changes for requested members already in the class through
 * Schedule_MemberAppointmentStatus_Update. It then re-checks room, trainer, purpose and capacity
 * and rewrites the session with its host and member rows in one transaction. Each status change
 * first runs UpdateSchedule_DelayPayment, which rebuilds the class's member rows from its
 * delayed-payment list in a transaction of its own. Members and statuses travel as parallel comma
 * lists, and the entries at one position belong together.
 */
using System;
using System.Collections.Generic;
using AldeRix.VelneVik;
using AldeRix.CylaRio;
using AldeRix.QuavoLin.Helper;
using MySql.Data.MySqlClient;
using System.Data;
using System.Collections;
using System.Linq;

namespace AldeRix.QuavoLin.Api
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls beyond what the database holds.
    /// The three methods that write each open their own transaction through
    /// DataProvider.GetTransaction.
    /// </summary>
    public class Class
    {
        /// <summary>
        /// Returns the club's classes as a table cut down to a fixed set of columns, in the order
        /// listed below.
        /// </summary>
        public static System.Data.DataTable GetClubClassList(AldeRix.CylaRio.Api.ClubClassList ccl)
        {
            // The request's noofrecords goes in as @no_of_record. These parameter names are what
            // the data-layer query receives, so renaming one here changes what that query gets.
            MySqlParameter[] parameters = { new MySqlParameter("@no_of_record", ccl.noofrecords) ,
                                             new MySqlParameter("@tenantid", ccl.tenantid),
                                             new MySqlParameter("@startdate", ccl.startdate)
                                          };

            // The data layer returns every column its query selects; the projection below narrows
            // that set.
            System.Data.DataTable dt = AldeRix.VelneVik.Api.Class.GetClubClassDetails(parameters);

            DataView view = new DataView(dt);

            // ToTable(false, ...) keeps all rows, duplicates included, in their original order,
            // with only the named columns. If the source table lacks one of these names, ToTable
            // throws, so a change to the query's columns must be matched in this list.
            DataTable resultdt = view.ToTable(false,
                "Xref_ScheduleId",
                "companyid",
                "recordtype",
                "classsubtype",
                "tenantid",
                "HostUserId",
                "startdate",
                "enddate",
                "createdby",
                "purposeid",
                "purposename",
                "classstatus",
                "purposedarkcolor",
                "purposelightcolor",
                "maxcapacity",
                "maxwaitlist",
                "roomid",
                "roomname",
                "description");
            // The renames come after the projection because ToTable needs the source names. API
            // clients then see xrefscheduleid and userid in place of Xref_ScheduleId and
            // HostUserId.
            resultdt.Columns["Xref_ScheduleId"].ColumnName = "xrefscheduleid";
            resultdt.Columns["HostUserId"].ColumnName = "userid";
            return resultdt;
        }

        /// <summary>
        /// Returns classes tied to the given Facebook user ids for one tenant. The whole id list
        /// goes to the query as one comma-separated string parameter, however many ids there are.
        /// </summary>
        public static System.Data.DataTable FBFriendsClasses_Get(List<long> fbuserid, int no, int tenantid, DateTime? startdate)
        {
            MySqlParameter[] parameters = new MySqlParameter[4];

            // A list of 12 and 34 becomes "12,34" and an empty list becomes an empty string. A
            // null list is sent as DBNull rather than as text.
            if (fbuserid != null)
                parameters[0] = new MySqlParameter("@fbuserid", string.Join(",", fbuserid.Select(x => Convert.ToString(x)).ToArray()));
            else
                parameters[0] = new MySqlParameter("@fbuserid", DBNull.Value);
            parameters[1] = new MySqlParameter("@no", no);
            parameters[2] = new MySqlParameter("@tenantid", tenantid);
            // startdate is nullable and is passed as it is; the other three parameters are always
            // set.
            parameters[3] = new MySqlParameter("@startdate", startdate);
            return AldeRix.VelneVik.Api.Class.FBFriendsClasses_Get(parameters);
        }

        /// <summary>
        /// Returns the attendee table for one class occurrence, identified by its XREF schedule id.
        /// </summary>
        public static System.Data.DataTable AttendeesByClass_Get(long xrefscheduleid)
        {
            MySqlParameter[] parameters = new MySqlParameter[1];
            parameters[0] = new MySqlParameter("@xrefscheduleid", xrefscheduleid);
            return AldeRix.VelneVik.Api.Class.AttendeesByClass_Get(parameters);
        }

        /// <summary>
        /// Takes the same four parameters as GetMemberClasses and differs from it only in the
        /// data-layer call it makes.
        /// </summary>
        public static System.Data.DataTable GetClubClasses(long memberid, int no, int tenantid, DateTime? startdate)
        {
            MySqlParameter[] parameters = new MySqlParameter[4];
            parameters[0] = new MySqlParameter("@memberid", memberid);
            parameters[1] = new MySqlParameter("@no", no);
            parameters[2] = new MySqlParameter("@tenantid", tenantid);
            parameters[3] = new MySqlParameter("@startdate", startdate);
            return AldeRix.VelneVik.Api.Class.GetClubClasses(parameters);
        }

        /// <summary>
        /// Returns classes for one member, up to the count in no, for a tenant and an optional
        /// start date.
        /// </summary>
        public static System.Data.DataTable GetMemberClasses(long memberid, int no, int tenantid, DateTime? startdate)
        {
            MySqlParameter[] parameters = new MySqlParameter[4];
            parameters[0] = new MySqlParameter("@memberid", memberid);
            parameters[1] = new MySqlParameter("@no", no);
            parameters[2] = new MySqlParameter("@tenantid", tenantid);
            parameters[3] = new MySqlParameter("@startdate", startdate);
            return AldeRix.VelneVik.Api.Class.GetMemberClasses(parameters);
        }

        /// <summary>
        /// Checks an add-members request and returns every problem it finds, not just the first. An
        /// empty list means the request passed. The method reads the class from the database but
        /// writes nothing.
        /// </summary>
        public static List<string> Validate_AddMemberToClass_Create(AldeRix.CylaRio.Api.Class objClass)
        {
            List<string> errors = new List<string>();

            try
            {
                // A classid of zero or less is reported without a lookup. Otherwise the class is
                // loaded, and a loaded XREF_ScheduleId that differs from the requested id counts
                // as not found.
                if (objClass.classid <= 0)
                {
                    errors.Add("classid is invalid");
                }
                else
                {
                    ScheduleBLL sch_check1 = new ScheduleBLL();
                    sch_check1.XREF_ScheduleId = objClass.classid;
                    AldeRix.CylaRio.Schedule objSchedule_check1 = sch_check1.Schedule_GetByXREF_ScheduleId();
                    if (objSchedule_check1.XREF_ScheduleId != objClass.classid)
                    {
                        errors.Add("class not found");
                    }
                }

                // The tenant check does not depend on the class check, so both messages can appear
                // together.
                if (objClass.tenantid <= 0)
                    errors.Add("tenantid is invalid");


                // Count is read directly, so classmembers must not be null. An empty list gives a
                // single message and skips the per-member checks.
                if (objClass.classmembers.Count <= 0)
                    errors.Add("at least one member is required");
                else
                {
                    foreach (var classmem in objClass.classmembers)
                    {
                        // Each non-positive id gets its own message, so two members with id 0
                        // produce two messages.
                        if (classmem.memberid <= 0)
                        {

                            errors.Add("memberid : " + classmem.memberid + " is invalid");
                        }

                    }

                    // Groups members by id and keeps the groups with more than one entry. For
                    // members 5, 5, 7 the result is one entry, MemberId 5 with MemberCount 2,
                    // which gives the message "memberid 5 appears 2 times".
                    var duplicates = (from mem in objClass.classmembers
                                      group mem by mem.memberid into g
                                      where g.Count() > 1
                                      select new
                                      {
                                          MemberId = g.Key,
                                          MemberCount = g.Count()
                                      });

                    foreach (var dup in duplicates)
                    {
                        errors.Add("memberid " + dup.MemberId + " appears " + dup.MemberCount + " times");
                    }

                    var query = from n in objClass.classmembers
                                group n by n.memberid into g
                                select new
                                {
                                    MemberId = g.Key,
                                    MemberCount = g.Count()
                                } into memberlist
                                where memberlist.MemberCount > 1
                                select memberlist;
                    foreach (var list in query)
                    {
                        errors.Add("memberid " + list.MemberId + " appears " + list.MemberCount + " times");
                    }
                }
            }

            catch
            {
                throw;
            }

            // Returned after all checks have run. The messages follow the order of the checks
            // above.
            return errors;
        }

        /// <summary>
        /// Adds the requested members to an existing class and saves the class again with the
        /// request's times, host and room. It first applies status changes for requested members
        /// already in the class. It then rebuilds the session from the stored schedule plus the
        /// request and checks room and trainer overlap, purpose rules and capacity. Last, it writes
        /// the session, its host row and all member rows in one transaction. Each refusal returns
        /// success = false with a message. On success the data carries the XREF id and
        /// session_updated = true.
        /// </summary>
        public static AldeRix.CylaRio.Api.Response AddMemberToClass(AldeRix.CylaRio.Api.Class objClass)
        {
            AldeRix.CylaRio.Api.Response sr = new AldeRix.CylaRio.Api.Response();
            MySqlTransaction Tran = null;
            System.Data.DataTable dt_AllMembersStatus = new System.Data.DataTable();
            Hashtable objhashtable_MemberSchedule = new Hashtable();
            // This fresh value becomes the session's vGuid unless the request's start and end both
            // equal the stored ones.
            string gp_uniqueguid = System.Guid.NewGuid().ToString();       //Unique guid value for group schedule
            bool isMember = true;                                      //True for members
            bool ForClassSMS = false;
            bool NeedForSendMail = false;
            DataTable dt_SendSMS = new DataTable();
            // newHostUserId receives the stored host below and newHostUserId1 the request's first
            // host. newHostUserId1 stays 0 when the request lists no hosts, and that 0 is then
            // saved as the host.
            int? newHostUserId = 0;
            int? newHostUserId1 = 0;
            // SelectedMemberStatuses and OldSelectedMemberIDs are built as parallel comma lists:
            // the entry at position i of the first is the status of the member at position i of
            // the second.
            string SelectedMemberStatuses = "";
            string OldSelectedMemberIDs = "";
            try
            {
                string s_Message = "";
                ScheduleBLL sch_class_update = new ScheduleBLL();
                sch_class_update.XREF_ScheduleId = objClass.classid;

                // The stored schedule supplies every field the request does not, and its XREF id
                // drives the member-list query below.
                Schedule objSchedule_class_update = sch_class_update.Schedule_GetByXREF_ScheduleId();

                MySqlParameter[] parameters ={ new MySqlParameter("@XrefScheduleId", objSchedule_class_update.XREF_ScheduleId)};

                // Repeats until a pass changes nothing. Each successful status change can alter
                // other members' statuses, for example through the waitlist upgrade, so the lists
                // are read again before the next pass.
                while (true)
                {
                    // The first row carries All_Memberids and All_Statusids as comma lists. It
                    // also carries the class settings used after the loop: MaxCapacity,
                    // MaxWaitList, the two overlap flags and CommisionCalculationMode.
                    dt_AllMembersStatus = AldeRix.VelneVik.Api.Class.GetSchedule_MembersCommaSeparated(parameters);

                    // No row means the class id does not resolve. Nothing has been changed yet at
                    // this point.
                    if (dt_AllMembersStatus.Rows.Count == 0)
                    {
                        sr = new AldeRix.CylaRio.Api.Response();
                        sr.success = false;
                        sr.message = "no class found";
                        return sr;
                    }

                    bool anyErrors = false;

                    bool someSuccess = false;

                    Dictionary<int, string> dic = new Dictionary<int, string>();

                    // When the class has no members, no requested member can already be in it, so
                    // the pass changes nothing and the loop ends.
                    if (!String.IsNullOrEmpty(Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Memberids"])))
                    {
                        string[] memberids = Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Memberids"]).Split(',');

                        string[] statusids = Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Statusids"]).Split(',');

                        foreach (AldeRix.CylaRio.Api.ClassMembers classmem in objClass.classmembers)
                        {
                            // Matches by exact string, so the id must be formatted the way the
                            // list stores it. A result of -1 means the member is new to the class
                            // and is handled further down.
                            int i_index = Array.IndexOf(memberids, Convert.ToString(classmem.memberid));

                            if (i_index != -1)
                            {
                                // Example: All_Memberids "10,11" and All_Statusids "1,6". A
                                // request for member 11 with status 1 finds index 1, reads 6, and
                                // updates from 6 to 1. A non-numeric or out-of-range status makes
                                // Convert.ToByte throw.
                                byte? b_MembersStatus = Convert.ToByte(statusids[i_index]);

                                if (classmem.statusid != b_MembersStatus)
                                {
                                    AldeRix.CylaRio.Api.Response r;

                                    // For a class, this call commits its own transaction. A change
                                    // saved here stays saved even if a later member in the same
                                    // pass fails.
                                    r = Schedule_MemberAppointmentStatus_Update(objClass, classmem.memberid, (byte)b_MembersStatus, classmem.statusid, "", "class");

                                    if (r.success)
                                    {
                                        someSuccess = true;
                                    }
                                    else
                                    {
                                        anyErrors = true;
                                        // Messages for the same member are joined with new lines,
                                        // so a member repeated in the request keeps every failure.
                                        if (dic.ContainsKey(classmem.memberid))
                                        {
                                            dic[classmem.memberid] = dic[classmem.memberid] + System.Environment.NewLine + r.message;
                                        }
                                        else
                                        {
                                            dic[classmem.memberid] = r.message;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Any failure ends the whole call before the class itself is touched. The
                    // response data maps each failed member id to its messages.
                    if (anyErrors)
                    {
                        sr = new AldeRix.CylaRio.Api.Response();
                        sr.success = false;
                        sr.message = "error occured while updating existing member's class booking status";
                        sr.data = dic;
                        return sr;
                    }

                    // No failure and no success means every requested member already in the class
                    // had the requested status, or none of them was in it.
                    if (!someSuccess)
                    {
                        break;
                    }

                    // Reached only after a change. The break above comes before this reset, so
                    // after the loop dt_AllMembersStatus holds the last table read, which the
                    // later steps rely on.
                    dt_AllMembersStatus = new System.Data.DataTable();
                }


                // Both request times are converted with the tenant's time zone before they are
                // compared with the stored ones. If the start or end moves, the class gets the
                // fresh vGuid and IsRecurring is set to false.
                if (TimeZoneConverter.ToDateTimeOffset(objClass.startdate, objClass.tenantadmin.tenanttimezone) == objSchedule_class_update.StartDate
                    && TimeZoneConverter.ToDateTimeOffset(objClass.enddate, objClass.tenantadmin.tenanttimezone) == objSchedule_class_update.EndDate)
                {
                    gp_uniqueguid = objSchedule_class_update.vGuid;          //Copy existing schedule's vguid
                    isMember = objSchedule_class_update.IsRecurring;                                                 //Copy existing schedule's member/group flag (Members:- False, Groups:- True) 
                }
                else
                {
                    isMember = false;                                       //group
                }

                #region Set existing session propertys

                // The stored host is kept apart from the new one, so the old and the new host are
                // both still known after saving.
                newHostUserId = objSchedule_class_update.HostUserId;

                if (objClass.classhosts.Count > 0)
                {
                    newHostUserId1 = objClass.classhosts[0].hostid;
                }

                // The session object starts from the stored schedule. From the request it takes
                // only the host, times, company, tenant, room id and track mode.
                sch_class_update.XREF_ScheduleId = objSchedule_class_update.XREF_ScheduleId;
                sch_class_update.ScheduleId = objSchedule_class_update.ScheduleId;
                sch_class_update.HostUserId = newHostUserId1;
                sch_class_update.PurposeId = objSchedule_class_update.PurposeId;
                sch_class_update.PurposeName = objSchedule_class_update.PurposeName;
                // The saved times are the request's, not the stored ones, so this call can also
                // reschedule the class.
                sch_class_update.StartDate = TimeZoneConverter.ToDateTimeOffset(objClass.startdate, objClass.tenantadmin.tenanttimezone);
                sch_class_update.EndDate = TimeZoneConverter.ToDateTimeOffset(objClass.enddate, objClass.tenantadmin.tenanttimezone);
                sch_class_update.IsSchedule = objSchedule_class_update.IsSchedule;
                sch_class_update.IsAllDay = objSchedule_class_update.IsAllDay;
                // guid is blanked, while vGuid below carries the group value.
                sch_class_update.guid = "";
                sch_class_update.Title = objSchedule_class_update.Title;
                sch_class_update.CancellationReason = objSchedule_class_update.CancellationReason;
                sch_class_update.Comments = objSchedule_class_update.Comments;
                sch_class_update.CompanyId = objClass.tenantadmin.companyid;
                sch_class_update.IsMember = objSchedule_class_update.IsMember;
                sch_class_update.TenantId = objClass.tenantadmin.tenantid;
                sch_class_update.TenantName = objClass.tenantadmin.tenantname;
                sch_class_update.RoomId = objClass.roomid;
                sch_class_update.RoomName = objSchedule_class_update.RoomName;
                sch_class_update.Repeat_Summary = objSchedule_class_update.Repeat_Summary;


                sch_class_update.isapirequest = true;

                // Equal times are refused as well: a start and an end at the same instant make
                // Compare return 0, which fails the check. Both values were just set from the
                // request, so Value is present.
                if (DateTimeOffset.Compare(sch_class_update.StartDate.Value, sch_class_update.EndDate.Value) >= 0)
                {
                    sr = new AldeRix.CylaRio.Api.Response();
                    sr.success = false;
                    sr.message = "Start time needs to be less then end time";
                    return sr;
                }

                // A stored room name of "select", in any letter case, is treated as no room, and
                // both the room id and the name are cleared.
                if (sch_class_update.RoomName.ToString().ToLower() == "select")
                {
                    sch_class_update.RoomId = null;
                    sch_class_update.RoomName = null;
                }

                // A ScheduleId of -1 marks a schedule not yet saved, so the creator fields are
                // filled. Otherwise the updater fields are filled. Both are stamped with the
                // tenant's current time.
                if (sch_class_update.ScheduleId == -1)
                {
                    sch_class_update.CreatedBy = objClass.tenantadmin.adminid;
                    sch_class_update.CreatedDate = TimeZoneConverter.GetCurrentTimeByTimeZone(objClass.tenantadmin.tenanttimezone);
                }
                else
                {
                    sch_class_update.UpdatedBy = objClass.tenantadmin.adminid;
                    sch_class_update.UpdatedDate = TimeZoneConverter.GetCurrentTimeByTimeZone(objClass.tenantadmin.tenanttimezone);
                }
                sch_class_update.TrackMode = objClass.trackmode;
                sch_class_update.MachineId = null;
                sch_class_update.ClassSubtype = objSchedule_class_update.ClassSubtype;
                sch_class_update.ClassSubId = objSchedule_class_update.ClassSubId;
                sch_class_update.Description = objSchedule_class_update.Description;
                sch_class_update.vGuid = gp_uniqueguid;
                // Capacity and waitlist come from the last member-list read, not from the stored
                // schedule. The overall limit check below uses these values.
                sch_class_update.MAXCapacity = Convert.ToInt16(dt_AllMembersStatus.Rows[0]["MaxCapacity"]);
                sch_class_update.MAXWaitList = Convert.ToInt16(dt_AllMembersStatus.Rows[0]["MaxWaitList"]);
                sch_class_update.RecordType = "class";
                sch_class_update.IsRecurring = isMember;
                sch_class_update.ClassStatus = objSchedule_class_update.ClassStatus;
                sch_class_update.SessionNature = "";
                sch_class_update.LoggedInUser = Convert.ToInt32(objClass.tenantadmin.adminid);
                sch_class_update.LoggedInUserName = Convert.ToString(objClass.tenantadmin.adminlogon);

                sch_class_update.CommisionCalcMode = Convert.ToString(dt_AllMembersStatus.Rows[0]["CommisionCalculationMode"]);
                #endregion

                #region Room & trainer availability check
                bool IsRoomNotAvailable = false;
                bool IsHostNotAvailable = false;
                string NotAvailableDate = "";
                // Only one date is checked. The request's start date is the single entry, and
                // splitting on commas with empty entries removed yields one element. openHr and
                // closeHr are 12-hour clock times taken from the request's start and end.
                string selectedSessionDates = objClass.startdate.ToString("dd-MMM-yyyy");
                string openHr = objClass.startdate.ToString("hh:mm tt");
                string closeHr = objClass.enddate.ToString("hh:mm tt");

                string[] tmpSelectedDates = JSONConversion.assignString(selectedSessionDates).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // The overlap flags are read as text. Only "false" or "0", in any letter case,
                // forbid an overlap, so any other value, including an empty one, lets the clash
                // through.
                string available_Trainer = Convert.ToString(dt_AllMembersStatus.Rows[0]["AllowTrainerOverlapping"]);

                string available_Room = Convert.ToString(dt_AllMembersStatus.Rows[0]["AllowRoomOverlapping"]);

                // The availability check reports through its ref arguments: the two flags and
                // NotAvailableDate, which the messages below include. The current XREF id is
                // passed along with the room, the host and the times.
                ScheduleBLL.CheckRoom_TrainerAvailability(tmpSelectedDates, Convert.ToInt32(sch_class_update.TenantId), Convert.ToInt32(sch_class_update.HostUserId), Convert.ToInt32(sch_class_update.RoomId), JSONConversion.assignString(openHr), JSONConversion.assignString(closeHr), JSONConversion.assignLong(objSchedule_class_update.XREF_ScheduleId), ref IsRoomNotAvailable, ref IsHostNotAvailable, ref NotAvailableDate);

                // The room is checked before the trainer, so when both clash only the room message
                // is returned.
                if (IsRoomNotAvailable && (available_Room.ToLower() == "false" || available_Room.ToLower() == "0"))
                {
                    sr = new AldeRix.CylaRio.Api.Response();
                    sr.success = false;
                    sr.message = "Room is not available on " + NotAvailableDate;
                    return sr;
                }

                if (IsHostNotAvailable && (available_Trainer.ToLower() == "false" || available_Trainer.ToLower() == "0"))
                {
                    sr = new AldeRix.CylaRio.Api.Response();
                    sr.success = false;
                    sr.message = "Trainer is not available on " + NotAvailableDate;
                    return sr;
                }
                #endregion

                // RecordType was set to "class" above, so this block runs on every call that
                // reaches it.
                if (sch_class_update.RecordType.ToLower() == "class")
                {
                    // The comparison is case-sensitive. A Completed or Cancelled class may be
                    // saved only with a start no later than the tenant's current time.
                    if (sch_class_update.ClassStatus == "Completed"
                        || sch_class_update.ClassStatus == "Cancelled")
                    {
                        if (sch_class_update.StartDate > TimeZoneConverter.GetCurrentTimeByTimeZone(objClass.tenantadmin.tenanttimezone))
                        {
                            sr = new AldeRix.CylaRio.Api.Response();
                            sr.success = false;
                            sr.message = "Completed class cannot be future dated";
                            return sr;
                        }
                    }


                    #region Purpose info and class Capacity check
                    // The validation returns a Hashtable. Its "result" entry decides the outcome
                    // and its "message" entry becomes the error. It receives the current time, the
                    // purpose and the last-read capacity and waitlist.
                    Hashtable htClassCreateUpdate = sch_class_update.Class_CreateUpdate_Validate(TimeZoneConverter.GetCurrentTimeByTimeZone(objClass.tenantadmin.tenanttimezone),
                                                                              JSONConversion.assignInt(sch_class_update.PurposeId),
                                                                              JSONConversion.assignShort(dt_AllMembersStatus.Rows[0]["MaxCapacity"]),
                                                                              JSONConversion.assignShort(dt_AllMembersStatus.Rows[0]["MaxWaitList"]));


                    if (!Convert.ToBoolean(htClassCreateUpdate["result"]))
                    {
                        sr = new AldeRix.CylaRio.Api.Response();
                        sr.success = false;
                        sr.message = Convert.ToString(htClassCreateUpdate["message"]);
                        return sr;
                    }

                    #endregion

                    #region Validate Class Attendee
                    String ErrMsg = "";   //To show alert for creating/updating attendees

                    // Checks the statuses already in the class against the waitlist and capacity
                    // before any new member is counted. On failure, ErrMsg holds the message.
                    bool validationResult = ScheduleBLL.ValidateCalssAttendee(JSONConversion.assignString(dt_AllMembersStatus.Rows[0]["All_Statusids"]),
                                                                                          Convert.ToInt16(dt_AllMembersStatus.Rows[0]["MaxWaitList"]),
                                                                                          Convert.ToInt16(dt_AllMembersStatus.Rows[0]["MaxCapacity"]),
                                                                                          ref ErrMsg);
                    if (!validationResult)
                    {
                        sr = new AldeRix.CylaRio.Api.Response();
                        sr.success = false;
                        sr.message = ErrMsg;
                        return sr;
                    }
                    // Counts the entries equal to "3" in the status list; those members are left
                    // out of the capacity counts below. For "1,3,3,6" the count is 2. The loop can
                    // stop at the first match because each key forms exactly one group.
                    int iClearClassAttendee = 0;
                    string[] arallstatus = new string[0];
                    arallstatus = JSONConversion.assignString(dt_AllMembersStatus.Rows[0]["All_Statusids"]).Split(',');
                    var groups = from z in arallstatus
                                 group z by z;

                    foreach (var grp in groups)
                    {
                        if (grp.Key == "3")
                        {
                            iClearClassAttendee = Convert.ToInt32(grp.Count());
                            break;
                        }

                    }

                    // This step builds OldSelectedMemberIDs, the comma-separated member list saved
                    // for the session. Existing ids come first, and then ids from the request are
                    // appended. The Trim(',') afterwards removes the leading comma that appears
                    // when the list started empty. iAdded counts the appended ids, one status each.
                    int iAdded = 0;
                    if (!string.IsNullOrEmpty(Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Memberids"])))
                    {
                        OldSelectedMemberIDs = Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Memberids"]);
                        if (objClass.classmembers.Count > 0)
                        {
                            foreach (AldeRix.CylaRio.Api.ClassMembers classmem in objClass.classmembers)
                            {
                                // The list is split again on each pass, so an id appended earlier
                                // in this loop is found and a member listed twice in the request
                                // is added once. The empty-list branch below has no such check and
                                // appends every request entry.
                                int i_index = Array.IndexOf(OldSelectedMemberIDs.Split(','), Convert.ToString(classmem.memberid));
                                if (i_index == -1)
                                {
                                    OldSelectedMemberIDs = OldSelectedMemberIDs + "," + Convert.ToString(classmem.memberid);
                                    iAdded++;
                                }
                            }
                        }

                        OldSelectedMemberIDs = OldSelectedMemberIDs.Trim(',');
                    }
                    else
                    {

                        if (objClass.classmembers.Count > 0)
                        {
                            foreach (AldeRix.CylaRio.Api.ClassMembers classmem in objClass.classmembers)
                            {
                                OldSelectedMemberIDs = OldSelectedMemberIDs + "," + Convert.ToString(classmem.memberid);
                                iAdded++;
                            }
                        }

                        OldSelectedMemberIDs = OldSelectedMemberIDs.Trim(',');

                    }

                    // Example: 9 ids, one of them with status "3", capacity 5 and waitlist 2. Then
                    // 9 - 1 = 8 exceeds 7, so the request is refused. With 8 ids the count is 7,
                    // which passes.
                    if(OldSelectedMemberIDs.Split(',').Length - iClearClassAttendee > Convert.ToInt32(sch_class_update.MAXCapacity) + Convert.ToInt32(sch_class_update.MAXWaitList))
                    {

                        sr = new AldeRix.CylaRio.Api.Response();
                        sr.success = false;
                        sr.message = "Can't add attendee more than class capacity " + (Convert.ToInt32(sch_class_update.MAXCapacity) + Convert.ToInt32(sch_class_update.MAXWaitList));
                        return sr;
                    }

                    // This comparison uses the stored schedule's MAXCapacity. All newly added
                    // members get the same status: "1" when the whole list fits within capacity,
                    // otherwise "6". With statuses "1,1,1", capacity 4 and two new members, 5
                    // exceeds 4, so the list becomes "1,1,1,6,6".
                    if (OldSelectedMemberIDs.Split(',').Length - iClearClassAttendee <= objSchedule_class_update.MAXCapacity)
                    {
                        if (!string.IsNullOrEmpty(Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Statusids"])))
                        {
                            SelectedMemberStatuses = Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Statusids"]) + string.Concat(Enumerable.Repeat(",1", iAdded));
                        }
                        else
                        {
                            // Join keeps an empty existing list from producing a leading comma;
                            // two added members give "1,1".
                            SelectedMemberStatuses = string.Join(",", Enumerable.Repeat("1", iAdded));
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Statusids"])))
                        {
                            SelectedMemberStatuses = Convert.ToString(dt_AllMembersStatus.Rows[0]["All_Statusids"]) + string.Concat(Enumerable.Repeat(",6", iAdded));
                        }
                        else
                        {
                            SelectedMemberStatuses = string.Join(",", Enumerable.Repeat("6", iAdded));
                        }
                    }

                    #endregion
                }

                #region Send SMS
                // The branch follows the stored schedule's record type. The check receives the new
                // times, room and host plus the full member and status lists, and fills dt_SendSMS
                // with the recipients.
                if (Convert.ToString(objSchedule_class_update.RecordType).ToLower() == "class")
                {
                    ForClassSMS = sch_class_update.Check_Class_ToBeSendSMS(objSchedule_class_update.XREF_ScheduleId,
                                                                    Convert.ToInt32(objSchedule_class_update.TenantId),
                                                                    sch_class_update.StartDate.Value.DateTime,
                                                                    sch_class_update.EndDate.Value.DateTime,
                                                                    Convert.ToInt32(sch_class_update.RoomId),
                                                                    sch_class_update.HostUserId.Value,
                                                                    Convert.ToString(string.Join(",", JSONConversion.assignString(OldSelectedMemberIDs).Split(','))),
                                                                    string.Join(",", JSONConversion.assignString(SelectedMemberStatuses).Split(',')),
                                                                    ref dt_SendSMS);
                    // When no SMS is due, any recipient row with SendMail = 1 still sets
                    // NeedForSendMail.
                    if (!ForClassSMS)
                    {
                        if (dt_SendSMS.Rows.Count > 0)
                        {
                            DataView dv_SendMail = new DataView(dt_SendSMS);
                            dv_SendMail.RowFilter = "SendMail=1";
                            if (dv_SendMail.Count > 0)
                            {
                                NeedForSendMail = true;
                            }
                        }
                    }
                }
                else
                {
                    // For an appointment, only the first member id and a status of -1 are passed.
                    ForClassSMS = sch_class_update.Check_Appointment_ToBeSendSMS(objSchedule_class_update.XREF_ScheduleId,
                                                                    Convert.ToInt32(objSchedule_class_update.TenantId),
                                                                    sch_class_update.StartDate.Value.DateTime,
                                                                    sch_class_update.EndDate.Value.DateTime,
                                                                    Convert.ToInt32(sch_class_update.RoomId),
                                                                    sch_class_update.HostUserId.Value,
                                                                    Convert.ToString(JSONConversion.assignString(OldSelectedMemberIDs).Split(',')[0]),
                                                                    Convert.ToString(-1));
                }
                #endregion

                // The transaction opens only after every check, so the early returns above leave
                // nothing to roll back. It is handed to the BLL object that performs the writes
                // that follow.
                Tran = DataProvider.GetTransaction();
                sch_class_update.tran = Tran;

                // The returned XREF id is stamped on every host row and member row built below.
                Int64 Xref_ScheduleId = sch_class_update.Schedule_Update();




                Int32 Results = 0;

                string tempMembers = JSONConversion.assignString(OldSelectedMemberIDs);

                string tempStatuses = JSONConversion.assignString(SelectedMemberStatuses);

                // This string only ever holds one host id, so objXrefUsers has one slot. Splitting
                // an empty string also gives one element.
                string sAllHosts = JSONConversion.assignString(newHostUserId1);

                ScheduleXRef_Members[] objXrefMembers = new ScheduleXRef_Members[tempMembers.Split(',').Length];

                string[] statuses = tempStatuses.Split(',');

                ScheduleXRef_Users[] objXrefUsers = new ScheduleXRef_Users[sAllHosts.Split(',').Length];
                // IsMember comes from the stored schedule. When it is false, no host or member
                // rows are written, Results stays 0, and only the schedule update is committed.
                if (sch_class_update.IsMember.Value)
                {
                    if (!String.IsNullOrEmpty(sAllHosts))
                    {
                        // Each host row takes HostUserId, not the split value; with one host these
                        // are the same id. The host row is written with status 1.
                        for (short i = 0; i <= sAllHosts.Split(',').Length - 1; i++)
                        {
                            objXrefUsers[i] = new ScheduleXRef_Users();
                            objXrefUsers[i].Xref_ScheduleId = Xref_ScheduleId;
                            objXrefUsers[i].ScheduleId = sch_class_update.ScheduleId;
                            objXrefUsers[i].UserId = sch_class_update.HostUserId.Value;
                            objXrefUsers[i].StatusId = 1;
                            objXrefUsers[i].PurposeId = sch_class_update.PurposeId.Value;
                            objXrefUsers[i].PurposeName = sch_class_update.PurposeName;
                            objXrefUsers[i].TenantId = sch_class_update.TenantId.Value;
                            objXrefUsers[i].TenantName = sch_class_update.TenantName;
                            objXrefUsers[i].StartDate = sch_class_update.StartDate.Value;
                            objXrefUsers[i].EndDate = sch_class_update.EndDate.Value;
                            objXrefUsers[i].UpdatedBy = Convert.ToInt32(objClass.tenantadmin.adminid);
                            objXrefUsers[i].UpdatedDate = TimeZoneConverter.GetCurrentTimeByTimeZone(objClass.tenantadmin.tenanttimezone);
                            sch_class_update.ScheduleUsers = objXrefUsers;

                            objXrefUsers[i].ClassSubtype = sch_class_update.ClassSubtype;
                            objXrefUsers[i].ClassSubId = sch_class_update.ClassSubId;
                            objXrefUsers[i].Description = sch_class_update.Description;
                            objXrefUsers[i].vGuid = sch_class_update.vGuid;
                            objXrefUsers[i].MAXCapacity = sch_class_update.MAXCapacity;
                            objXrefUsers[i].MAXWaitList = sch_class_update.MAXWaitList;
                            objXrefUsers[i].RecordType = sch_class_update.RecordType;
                            objXrefUsers[i].IsRecurring = sch_class_update.IsRecurring;
                            objXrefUsers[i].SessionNature = sch_class_update.SessionNature;
                            objXrefUsers[i].ClassStatus = sch_class_update.ClassStatus;

                        }
                        sch_class_update.ScheduleUsers = objXrefUsers;
                        // When there are members, Results is overwritten by the member update
                        // below, so its final value reflects the member rows.
                        Results = (int)sch_class_update.ScheduleXRef_Users_Update();
                    }

                    if (!String.IsNullOrEmpty(tempMembers))
                    {
                        // Each iteration builds one member row. The row at index ictr takes the
                        // member and the status at the same position in the two lists.
                        for (short ictr = 0; ictr <= tempMembers.Split(',').Length - 1; ictr++)
                        {
                            objXrefMembers[ictr] = new ScheduleXRef_Members();
                            objXrefMembers[ictr].MemberId = Convert.ToInt32(tempMembers.Split(',')[ictr]);
                            objXrefMembers[ictr].Xref_ScheduleId = Xref_ScheduleId;
                            objXrefMembers[ictr].ScheduleId = sch_class_update.ScheduleId;
                            objXrefMembers[ictr].PurposeId = sch_class_update.PurposeId.Value;
                            objXrefMembers[ictr].PurposeName = sch_class_update.PurposeName;
                            objXrefMembers[ictr].TenantId = sch_class_update.TenantId.Value;
                            objXrefMembers[ictr].TenantName = sch_class_update.TenantName;
                            objXrefMembers[ictr].StartDate = sch_class_update.StartDate.Value;
                            objXrefMembers[ictr].EndDate = sch_class_update.EndDate.Value;
                            // A blank status entry falls back to ScheduleStatus.NO_ACTION; any
                            // other entry is converted directly.
                            if (string.IsNullOrEmpty(tempStatuses))
                            {
                                if (string.IsNullOrEmpty(statuses[ictr]))
                                {
                                    objXrefMembers[ictr].StatusId =
                                        Convert.ToByte(ScheduleStatus.NO_ACTION);
                                }
                                else
                                {
                                    objXrefMembers[ictr].StatusId = Convert.ToByte(statuses[ictr]);
                                }
                            }
                            else
                            {
                                objXrefMembers[ictr].StatusId = Convert.ToByte(statuses[ictr]);
                            }

                            objXrefMembers[ictr].UpdatedBy = Convert.ToInt32(objClass.tenantadmin.adminid);
                            objXrefMembers[ictr].UpdatedDate = TimeZoneConverter.GetCurrentTimeByTimeZone(objClass.tenantadmin.tenanttimezone);
                            objXrefMembers[ictr].Reason = "";

                            // Checks the member's package for this session and fills
                            // objhashtable_MemberSchedule with its usage counters. A failure rolls
                            // back the whole save, including the schedule update, and returns the
                            // check's message.
                            if (!sch_class_update.IsSessionAvailable(objXrefMembers[ictr].MemberId, ref objhashtable_MemberSchedule, ref s_Message))
                            {
                                Tran.Rollback();
                                sr = new AldeRix.CylaRio.Api.Response();
                                sr.success = false;
                                sr.message = s_Message;
                                return sr;
                            }

                            // Unboxing needs the exact stored types: these entries must hold an
                            // int, a short, a bool and shorts, or the casts throw
                            // InvalidCastException.
                            objXrefMembers[ictr].MemberProductInfoId = (int)objhashtable_MemberSchedule["MemberProductinfoId"];
                            objXrefMembers[ictr].UnChargeablenoShow = (short)objhashtable_MemberSchedule["UnChargeablenoShow"];
                            objXrefMembers[ictr].Used = (bool)objhashtable_MemberSchedule["Used"];
                            objXrefMembers[ictr].TotalUsed = (short)objhashtable_MemberSchedule["TotalUsed"];
                            objXrefMembers[ictr].TotalNoShow = (short)objhashtable_MemberSchedule["TotalNoShow"];
                            // The booking being saved is counted here: a stored TotalBooked of 4
                            // is written as 5.
                            objXrefMembers[ictr].TotalBooked = (short)(1 + (short)objhashtable_MemberSchedule["TotalBooked"]);
                            objXrefMembers[ictr].IsLatest = true;
                            objXrefMembers[ictr].TrackMode = objClass.trackmode;
                            objXrefMembers[ictr].MachineId = null;
                            // A member already attached to the stored schedule keeps its
                            // attendance type. A new member, or any member when the schedule has
                            // no member list, gets "Manual".
                            if (objSchedule_class_update.ScheduleMembers != null)
                            {
                                ScheduleXRef_Members curScheduleMember = objSchedule_class_update.ScheduleMembers.Where(i => i.MemberId == objXrefMembers[ictr].MemberId).FirstOrDefault();

                                if (curScheduleMember != null)
                                {
                                    objXrefMembers[ictr].AttendanceType = curScheduleMember.AttendanceType;
                                }
                                else
                                {
                                    objXrefMembers[ictr].AttendanceType = "Manual";
                                }

                            }
                            else
                            {
                                objXrefMembers[ictr].AttendanceType = "Manual";
                            }
                            objXrefMembers[ictr].ClassSubtype = sch_class_update.ClassSubtype;
                            objXrefMembers[ictr].ClassSubId = sch_class_update.ClassSubId;
                            objXrefMembers[ictr].Description = sch_class_update.Description;
                            objXrefMembers[ictr].vGuid = sch_class_update.vGuid;
                            objXrefMembers[ictr].MAXCapacity = sch_class_update.MAXCapacity;
                            objXrefMembers[ictr].MAXWaitList = sch_class_update.MAXWaitList;
                            objXrefMembers[ictr].RecordType = sch_class_update.RecordType;
                            objXrefMembers[ictr].IsRecurring = sch_class_update.IsRecurring;
                            objXrefMembers[ictr].SessionNature = sch_class_update.SessionNature;
                            objXrefMembers[ictr].ClassStatus = sch_class_update.ClassStatus;
                        }
                        // The array is assigned only after every member has passed the session
                        // check, so a partly built array is never saved.
                        sch_class_update.ScheduleMembers = objXrefMembers;

                        Results = (int)sch_class_update.ScheduleXRef_Members_Update();
                    }
                }



                // Commits the schedule, host and member writes together.
                Tran.Commit();
                if (Results > 0)
                {
                    if (Convert.ToString(sch_class_update.RecordType).ToLower() == "class")
                    {
                        if (ForClassSMS || NeedForSendMail)
                        {
                            if (dt_SendSMS.Rows.Count > 0 && !ForClassSMS)
                            {

                                Hashtable sendparameters = new Hashtable();
                                sendparameters.Add("memberlist", tempMembers);
                                sendparameters.Add("sendclasssmsto", dt_SendSMS);
                                sendparameters.Add("newhostuserid", newHostUserId1);
                                sendparameters.Add("oldhostuserid", newHostUserId);
                                sendparameters.Add("classstatus", objSchedule_class_update.ClassStatus);
                                sendparameters.Add("updatedby", sch_class_update.UpdatedBy);
                                sendparameters.Add("doweneedtosendsms", false);
                                sendparameters.Add("xrefscheduleid", objSchedule_class_update.XREF_ScheduleId);
                                sendparameters.Add("tenantid", objSchedule_class_update.TenantId);
                                sendparameters.Add("smstemplate", "CLASS UPDATE");
                                sendparameters.Add("smstype", "class");
                            }
                            else
                            {
                                Hashtable sendparameters = new Hashtable();
                                sendparameters.Add("memberlist", tempMembers);
                                sendparameters.Add("sendclasssmsto", dt_SendSMS);
                                sendparameters.Add("newhostuserid", newHostUserId1);
                                sendparameters.Add("oldhostuserid", newHostUserId);
                                sendparameters.Add("classstatus", objSchedule_class_update.ClassStatus);
                                sendparameters.Add("updatedby", sch_class_update.UpdatedBy);
                                sendparameters.Add("doweneedtosendsms", ForClassSMS);
                                sendparameters.Add("xrefscheduleid", objSchedule_class_update.XREF_ScheduleId);
                                sendparameters.Add("tenantid", objSchedule_class_update.TenantId);
                                sendparameters.Add("smstemplate", "CLASS UPDATE");
                                sendparameters.Add("smstype", "class");
                            }
                        }
                    }
                }


                // Reached whether or not host or member rows were written. The data names the
                // saved XREF id.
                sr = new AldeRix.CylaRio.Api.Response();
                sr.success = true;
                sr.message = "Data saved successfully";
                sr.data = new { Xref_ScheduleId = Xref_ScheduleId, session_updated = true };
                return sr;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Disposing here on every exit releases the transaction after a commit, a rollback
                // or an exception alike.
                if (Tran != null)
                {
                    Tran.Dispose();
                }

            }
        }

        /// <summary>
        /// Checks whether one member may attend the class described by the request. It fills a
        /// ScheduleBLL with the request's tenant, purpose and converted times and returns the BLL's
        /// answer and message as a response. The usage counters the BLL fills are discarded.
        /// </summary>
        private static AldeRix.CylaRio.Api.Response IsSessionAvailable(int memberid, AldeRix.CylaRio.Api.Class objClass)
        {
            AldeRix.CylaRio.Api.Response r = new AldeRix.CylaRio.Api.Response();
            try
            {
                int iMemberId=memberid;
                
                int iTenantId = objClass.tenantid;
                int iPurposeId = Convert.ToInt32(objClass.purposeid);
                // Times are converted with the tenant admin's time zone, the same conversion
                // AddMemberToClass uses.
                DateTimeOffset StartDateTime = TimeZoneConverter.ToDateTimeOffset(objClass.startdate, objClass.tenantadmin.tenanttimezone);
                DateTimeOffset EndDateTime = TimeZoneConverter.ToDateTimeOffset(objClass.enddate, objClass.tenantadmin.tenanttimezone);
                Hashtable objhashtable_MemberSchedule = new Hashtable();
                string s_Message = string.Empty;

                ScheduleBLL s = new ScheduleBLL();
                s.TenantId = iTenantId;
                s.PurposeId = iPurposeId;
                s.StartDate = StartDateTime;
                s.EndDate = EndDateTime;

                bool confirms = s.IsSessionAvailable(iMemberId, ref objhashtable_MemberSchedule, ref s_Message);

                r.success = confirms;
                r.message = s_Message;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return r;
        }

        /// <summary>
        /// Moves one member of a class or an appointment from OldAppointmentStatus to
        /// NewAppointmentStatus. It refreshes the delayed-payment rows, refuses cancelled classes
        /// and moves that break capacity, writes the change in a transaction, and then sends the
        /// SMS. For a class, a move from Booked or Confirmed to Cancelled also runs the waitlist
        /// upgrade and returns the promoted member.
        /// </summary>
        private static AldeRix.CylaRio.Api.Response Schedule_MemberAppointmentStatus_Update(AldeRix.CylaRio.Api.Class objClass, int MemberId, byte OldAppointmentStatus, byte NewAppointmentStatus, string CancellationReason, string RecordType)
        {

            AldeRix.CylaRio.Api.Response r = new AldeRix.CylaRio.Api.Response();

            string AdminName = "API";

            // Runs first on every call, before any check, so the delayed-payment rows are rebuilt
            // even if the move below is refused. Its response is not used.
            UpdateSchedule_DelayPayment(objClass);

            long lSchedule_XREF_ScheduleId = objClass.classid;
            // iAppointmentResultId holds the request's tenant id. It is passed to the SMS calls
            // and later set as sch.TenantId.
            int iAppointmentResultId = objClass.tenantid;
            string s_Message = string.Empty;
            string TrackMode = "Manual";
            string classStatus = objClass.classstatus;
            bool cancelFlag = true;

            // Uses the request's classstatus, not the stored one, and refuses "cancelled" in any
            // letter case.
            if (classStatus.ToLower() == "cancelled")
            {
                r = new AldeRix.CylaRio.Api.Response();
                r.success = false;
                r.message = "Sorry! You cannot join a cancelled class.";
                return r;
            }

            if (RecordType.ToLower() == "class")
            {
                string s_message = "";
                // Decides from both statuses and the class id whether the move fits capacity.
                // s_message carries the reason when it does not.
                cancelFlag = ScheduleBLL.ClassCapacity_Validate(OldAppointmentStatus, NewAppointmentStatus, lSchedule_XREF_ScheduleId, ref s_message);
                //If Class Size Exceeds Class Attendees
                if (!cancelFlag)
                {

                    r = new AldeRix.CylaRio.Api.Response();
                    r.success = false;
                    r.message = s_message;
                    return r;
                }
            }

            ScheduleBLL sch = new ScheduleBLL();
            sch.LoggedInUser = Convert.ToInt32(objClass.tenantadmin.adminid);
            sch.LoggedInUserName = Convert.ToString(objClass.tenantadmin.adminlogon);
            sch.TenantId = objClass.tenantid;
            sch.TrackMode = TrackMode;

            try
            {
                // The transaction opens only after the checks above, which return without one.
                sch.tran = DataProvider.GetTransaction();

                if (RecordType.ToLower() == "class")
                {
                    ScheduleBLL schBLl = new ScheduleBLL();
                    schBLl.XREF_ScheduleId = lSchedule_XREF_ScheduleId;
                    // The stored class supplies the fields copied onto sch, so the status write
                    // carries the class's current settings.
                    Schedule schObj = schBLl.Schedule_GetByXREF_ScheduleId();
                    sch.ClassSubtype = schObj.ClassSubtype;
                    sch.ClassSubId = schObj.ClassSubId;
                    sch.Description = schObj.Description;
                    sch.vGuid = schObj.vGuid;
                    sch.MAXCapacity = schObj.MAXCapacity;
                    sch.MAXWaitList = schObj.MAXWaitList;
                    sch.RecordType = schObj.RecordType;
                    sch.IsRecurring = schObj.IsRecurring;
                    sch.SessionNature = schObj.SessionNature;
                    sch.ClassStatus = schObj.ClassStatus;
                    //Record In XRef Table
                    long results = sch.Class_MemberAppointmentStatus_Update(
                                                        MemberId,
                                                        lSchedule_XREF_ScheduleId,
                                                        OldAppointmentStatus,
                                                        NewAppointmentStatus,
                                                        CancellationReason,
                                                        false,
                                                        ref s_Message);

                    // A positive count means the status row was written.
                    if (results > 0)
                    {


                        if (results > 0)
                        {
                            int waitlistmemberid = 0;
                            string waitliststatus = "";
                            int waitliststatusid = 0;
                            DataTable dt_Whichmovetoclass = new DataTable();
                            // The commit comes before the upgrade (it runs on its own connection and
                            // must see the freed place) and before the SMS so that the message
                            // reflects saved data.
                            sch.tran.Commit();
                            // The upgrade runs only when a held place is given up. The first row
                            // returned names the promoted member, its status and its status id;
                            // these stay 0 and empty when nobody moves up.
                            if ((OldAppointmentStatus == Constants.AppointmentStatus.Booked || OldAppointmentStatus == Constants.AppointmentStatus.Confirmed) && (NewAppointmentStatus == Constants.AppointmentStatus.Cancelled))
                            {
                                dt_Whichmovetoclass = schBLl.Automated_WaitList_Upgrade(lSchedule_XREF_ScheduleId.ToString());
                                if (dt_Whichmovetoclass.Rows.Count > 0)
                                {
                                    waitlistmemberid = Convert.ToInt32(dt_Whichmovetoclass.Rows[0]["MemberId"]);
                                    waitliststatus = dt_Whichmovetoclass.Rows[0]["Status"].ToString();
                                    waitliststatusid = Convert.ToInt32(dt_Whichmovetoclass.Rows[0]["StatusId"]);
                                }
                            }
                            //sendmobiletext
                            AldeRix.QuavoLin.Common.SendAppointmentSMS("CLASS STATUS UPDATE", lSchedule_XREF_ScheduleId, MemberId, iAppointmentResultId, objClass.tenantadmin.adminid, "API", objClass.tenantadmin.adminname);
                            // presentstatusid echoes the new status, and the waitlist fields let
                            // the caller report a promotion.
                            r = new AldeRix.CylaRio.Api.Response();
                            r.success = true;
                            r.message = "true.";
                            r.data = new { confirm = true, lSchedule_XREF_ScheduleId = lSchedule_XREF_ScheduleId, results = results, presentstatusid = NewAppointmentStatus, waitlistmemberid = waitlistmemberid, waitlistmemberstatus = waitliststatus, waitlistmemberstatusid = waitliststatusid };
                            
                            return r;
                        }
                        else
                        {
                            r = new AldeRix.CylaRio.Api.Response();
                            r.success = false;
                            r.message = s_Message;
                            return r;
                        }
                    }

                    else
                    {
                        // A count of zero or less rolls back and returns the data layer's message.
                        r = new AldeRix.CylaRio.Api.Response();
                        r.success = false;
                        r.message = s_Message;
                        sch.tran.Rollback();
                        return r;
                    }
                }
                else
                {
                    //Record In XRef Table
                    long results = sch.Schedule_MemberAppointmentStatus_Update(MemberId,
                                                        lSchedule_XREF_ScheduleId,
                                                        OldAppointmentStatus,
                                                        NewAppointmentStatus,
                                                        CancellationReason,
                                                        false,
                                                        ref s_Message, false);

                    // For an appointment, the SMS to users depends on the new status. Cancelled
                    // and Booked each send their own template, and every status sends the
                    // status-update SMS.
                    if (results > 0)
                    {
                        if (NewAppointmentStatus == Constants.AppointmentStatus.Cancelled)
                        {
                            AldeRix.QuavoLin.Common.SendAppointmentSMS_ForUsers("Appointment Cancelled for ApptWith", lSchedule_XREF_ScheduleId, MemberId, iAppointmentResultId, objClass.tenantadmin.adminid, "API", objClass.tenantadmin.adminname);
                        }
                        else if (NewAppointmentStatus == Constants.AppointmentStatus.Booked)
                        {
                            AldeRix.QuavoLin.Common.SendAppointmentSMS_ForUsers("Appointment Creation for ApptWith", lSchedule_XREF_ScheduleId, MemberId, iAppointmentResultId, objClass.tenantadmin.adminid, "API", objClass.tenantadmin.adminname);
                        }
                        //This is for sending mobile text message.
                        AldeRix.QuavoLin.Common.SendAppointmentSMS("Appointment Status Update", lSchedule_XREF_ScheduleId, MemberId, iAppointmentResultId, objClass.tenantadmin.adminid, "API", objClass.tenantadmin.adminname);

                        //For trainer commission updation.
                        sch.TenantId = iAppointmentResultId;
                        // The commission update needs the tenant and the XREF id set on sch first.
                        sch.XREF_ScheduleId = lSchedule_XREF_ScheduleId;
                        sch.Trainer_Commission_Update();

                        r = new AldeRix.CylaRio.Api.Response();
                        r.success = true;
                        r.message = "true.";
                        r.data = new { confirm = true, lSchedule_XREF_ScheduleId = lSchedule_XREF_ScheduleId, results = results, presentstatusid = NewAppointmentStatus};
                        return r;
                    }
                    else
                    {
                        r = new AldeRix.CylaRio.Api.Response();
                        r.success = false;
                        r.message = s_Message;
                        return r;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception the transaction is disposed, the error is logged, and the
                // exception is thrown on to the caller.
                if (sch.tran != null)
                {
                    sch.tran.Dispose();
                }
                AldeRix.QuavoLin.Helper.FFErrorLog.LogError(ex);
                throw ex;
            }
        }

        /// <summary>
        /// This rebuilds the class's member rows from the delayed-payment list. Each member's pass
        /// is checked and the rows are saved in one transaction; the booked info is updated after it.
        /// If the list is empty, nothing is written and an empty response is returned.
        /// </summary>
        private static AldeRix.CylaRio.Api.Response UpdateSchedule_DelayPayment(AldeRix.CylaRio.Api.Class objClass)
        {

            // r is returned unchanged when the list is empty or every row saves; only a failed
            // session check fills it in.
            AldeRix.CylaRio.Api.Response r = new AldeRix.CylaRio.Api.Response();
            MySqlTransaction Tran = null;
            string sIDs = "";
            string sStatus = "";
            Hashtable objhashtable_MemberSchedule = new Hashtable();
            string TrackMode = "Manual";
            string GpUniqueGuid = System.Guid.NewGuid().ToString();       //Unique guid value for group schedule
            ScheduleBLL sch = new ScheduleBLL();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            
            try
            {
                string s_Message = "";
                // The XREF id set here selects both the stored schedule and the delayed-payment
                // list.
                sch.XREF_ScheduleId = objClass.classid;
                Schedule objExistSchedule = sch.Schedule_GetByXREF_ScheduleId();
                // Only the first table and its first row are read. That row holds the comma lists
                // MemberIds and StatusIds and the class fields copied onto every member row.
                ds = sch.DelaiedPaymentMemberList_GetAll();
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];

                    if (dt.Rows.Count > 0)
                    {
                        sIDs = dt.Rows[0]["MemberIds"].ToString();
                        sStatus = dt.Rows[0]["StatusIds"].ToString();

                        Tran = DataProvider.GetTransaction();
                        sch.tran = Tran;
                        // Only the class's id is set on sch here: its row is kept as it is (saving sch
                        // would blank every other field of the class).
                        Int64 Xref_ScheduleId = sch.XREF_ScheduleId;

                        Int32 Results = 0;

                        // The two lists are parallel: the status at index i belongs to the member
                        // at index i.
                        string[] tempMembers = sIDs.Split(',');
                        string[] statuses = sStatus.Split(',');    //in event update we need status for save in is_latest 
                        ScheduleXRef_Members[] objXrefMembers = new ScheduleXRef_Members[tempMembers.Length];

                        if (!String.IsNullOrEmpty(sIDs))
                        {
                            // Each row copies the class fields from the list row and takes its
                            // member and status from the lists. For example, MemberIds "21,22"
                            // with StatusIds "1,6" give member 21 with status 1 and member 22 with
                            // status 6.
                            for (short ictr = 0; ictr <= tempMembers.Length - 1; ictr++)
                            {
                                objXrefMembers[ictr] = new ScheduleXRef_Members();
                                objXrefMembers[ictr].MemberId = Convert.ToInt32(tempMembers[ictr]);
                                objXrefMembers[ictr].Xref_ScheduleId = Xref_ScheduleId;
                                objXrefMembers[ictr].ScheduleId = Convert.ToInt64(dt.Rows[0]["ScheduleId"]);
                                objXrefMembers[ictr].PurposeId = Convert.ToInt32(dt.Rows[0]["PurposeId"]);
                                objXrefMembers[ictr].PurposeName = dt.Rows[0]["PurposeName"].ToString();
                                objXrefMembers[ictr].TenantId = Convert.ToInt32(dt.Rows[0]["TenantId"]);
                                objXrefMembers[ictr].TenantName = dt.Rows[0]["TenantName"].ToString();
                                objXrefMembers[ictr].StartDate = (System.DateTime)dt.Rows[0]["StartDate"];
                                objXrefMembers[ictr].EndDate = (System.DateTime)dt.Rows[0]["EndDate"];
                                if (string.IsNullOrEmpty(sStatus))
                                {
                                    if (string.IsNullOrEmpty(statuses[ictr]))
                                    {
                                        objXrefMembers[ictr].StatusId =
                                            Convert.ToByte(ScheduleStatus.NO_ACTION);
                                    }
                                    else
                                    {
                                        objXrefMembers[ictr].StatusId = Convert.ToByte(statuses[ictr]);
                                    }
                                }
                                else
                                {
                                    objXrefMembers[ictr].StatusId = Convert.ToByte(statuses[ictr]);
                                }

                                objXrefMembers[ictr].UpdatedBy = objClass.tenantadmin.adminid;
                                objXrefMembers[ictr].UpdatedDate = TimeZoneConverter.GetCurrentTimeByTimeZone(objClass.tenantadmin.tenanttimezone);
                                objXrefMembers[ictr].Reason = "";
                                // sch's tenant, purpose and times are set again from the list row
                                // before each session check.
                                sch.TenantId = Convert.ToInt32(dt.Rows[0]["TenantId"]);
                                sch.PurposeId = Convert.ToInt32(dt.Rows[0]["PurposeId"]);
                                sch.StartDate = (System.DateTime)dt.Rows[0]["StartDate"];
                                sch.EndDate = (System.DateTime)dt.Rows[0]["EndDate"];
                                // A failed check rolls back the transaction, so no member row from
                                // the list is saved, and the check's message is returned.
                                if (!sch.IsSessionAvailable(objXrefMembers[ictr].MemberId, ref objhashtable_MemberSchedule, ref s_Message))
                                {
                                    Tran.Rollback();
                                    r = new AldeRix.CylaRio.Api.Response();
                                    r.success = false;
                                    r.message = s_Message;
                                    return r;
                                }
                                // The same exact-type unboxing rule as in AddMemberToClass applies
                                // to these counters.
                                objXrefMembers[ictr].MemberProductInfoId = (int)objhashtable_MemberSchedule["MemberProductinfoId"];
                                objXrefMembers[ictr].UnChargeablenoShow = (short)objhashtable_MemberSchedule["UnChargeablenoShow"];
                                objXrefMembers[ictr].Used = (bool)objhashtable_MemberSchedule["Used"];
                                objXrefMembers[ictr].TotalUsed = (short)objhashtable_MemberSchedule["TotalUsed"];
                                objXrefMembers[ictr].TotalNoShow = (short)objhashtable_MemberSchedule["TotalNoShow"];
                                objXrefMembers[ictr].TotalBooked = (short)(1 + (short)objhashtable_MemberSchedule["TotalBooked"]);
                                objXrefMembers[ictr].TotalBooked = (short)objhashtable_MemberSchedule["TotalBooked"];
                                objXrefMembers[ictr].IsLatest = true;
                                objXrefMembers[ictr].TrackMode = TrackMode;
                                objXrefMembers[ictr].MachineId = null;
                                // A member already on the stored class keeps its attendance type;
                                // every other member gets "Manual".
                                if (objExistSchedule.ScheduleMembers != null)
                                {
                                    ScheduleXRef_Members curScheduleMember = objExistSchedule.ScheduleMembers.FirstOrDefault(i => i.MemberId == objXrefMembers[ictr].MemberId);

                                    if (curScheduleMember != null)
                                    {
                                        objXrefMembers[ictr].AttendanceType = curScheduleMember.AttendanceType;
                                    }
                                    else
                                    {
                                        objXrefMembers[ictr].AttendanceType = "Manual";
                                    }

                                }
                                else
                                {
                                    objXrefMembers[ictr].AttendanceType = "Manual";
                                }

                                objXrefMembers[ictr].ClassSubtype = dt.Rows[0]["ClassSubtype"].ToString();
                                objXrefMembers[ictr].ClassSubId = Convert.ToInt32(dt.Rows[0]["ClassSubId"]);
                                objXrefMembers[ictr].Description = dt.Rows[0]["Description"].ToString();
                                objXrefMembers[ictr].vGuid = dt.Rows[0]["vGuid"].ToString();
                                objXrefMembers[ictr].MAXCapacity = Convert.ToInt16(dt.Rows[0]["MAXCapacity"]);
                                objXrefMembers[ictr].MAXWaitList = Convert.ToInt16(dt.Rows[0]["MAXWaitList"]);
                                objXrefMembers[ictr].RecordType = dt.Rows[0]["RecordType"].ToString();
                                objXrefMembers[ictr].IsRecurring = Convert.ToBoolean(dt.Rows[0]["IsRecurring"]);
                                objXrefMembers[ictr].SessionNature = dt.Rows[0]["SessionNature"].ToString();
                                objXrefMembers[ictr].ClassStatus = dt.Rows[0]["ClassStatus"].ToString();

                            }
                        }
                        // sch's ids are reset from the list row before the save, and the
                        // transaction is attached again.
                        sch.ScheduleMembers = objXrefMembers;
                        sch.ScheduleId = Convert.ToInt32(dt.Rows[0]["ScheduleId"]);
                        sch.XREF_ScheduleId = Convert.ToInt32(dt.Rows[0]["XREF_ScheduleId"]);
                        sch.tran = Tran;
                        Results = (int)sch.ScheduleXRef_Members_Update();
                        Tran.Commit();
                        // The booked info for the delayed-payment list is updated on its own
                        // connection, so after the commit of the member rows it reads and writes.
                        sch.DelaiedPaymentMemberList_UpdateBookedInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                // If the transaction was opened, it is rolled back before the exception is thrown
                // on.
                if (Tran != null)
                    Tran.Rollback();

                throw ex;
            }
            return r;
        }

    }
}
