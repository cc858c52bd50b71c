/*
 * Adds one member to an existing class or appointment schedule, and provides the validation
 * helpers that this path uses. member_join_class loads the schedule and the comma-separated member
 * and status lists for it. It copies the schedule onto a fresh ScheduleBLL and runs several checks
 * in order: time order, room and trainer overlap, status date, class state and capacity. Only
 * after all of them pass does it open a MySQL transaction and rewrite the schedule, its host row
 * and every member row. The member and status lists must stay aligned by position, because the
 * write loop indexes both with the same counter. ValidateCalssAttendee,
 * CheckRoom_TrainerAvailability and ClassCapacity_Validate are static and share no state with the
 * instance method beyond their arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Collections;
using System.Web;
using Microsoft.ApplicationBlocks.Data;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : AldeRix.CylaRio.Schedule
    {
        /// <summary>
        /// Returns the value from ScheduleXRef_Members_Update on success, with Msg set to empty.
        /// Every rejection and every caught exception returns 0 with a reason in Msg. The instance
        /// this is called on is not modified; all work goes through the separate objbll object
        /// built below.
        /// </summary>
        public long member_join_class(long scheduleid, long memberid, string trackmode, int loggedinuserid, string loggedinusername, DateTimeOffset currentdatetime, int classmemberstatusid, ref string Msg)
        {
            // Stays null through all validation, so the early returns before the transaction opens
            // need no rollback; finally disposes it only if it was opened.
            MySqlTransaction tran = null;
            Hashtable htSchedulesessioninformation = new Hashtable();
            DataTable dtas = new DataTable();
            Hashtable SessionInfo = new Hashtable();
            // This fresh value is replaced by the schedule's stored vGuid once the schedule is
            // loaded, so members keep the schedule's identifier.
            string vGuid = Guid.NewGuid().ToString();
            bool isrecurring = true;
            bool doweneedtosendsms = false;
            bool doweneedtosendmail = false;
            DataTable oMembersPhones = new DataTable();
            int? oldhostuserid = 0;
            int? newhostuserid = 0;
            string Newmemberstatus = "";
            string newmemberlist = "";
            htSchedulesessioninformation.Add("Event", "UpdateSchedule");

            try
            {
                string strMsg = "";
                // objbll is both the loader and the object that gets persisted; its fields are
                // filled from the loaded entity, and only a few of them are overridden.
                AldeRix.QuavoLin.ScheduleBLL objbll = new AldeRix.QuavoLin.ScheduleBLL();
                objbll.XREF_ScheduleId = scheduleid;
                AldeRix.CylaRio.Schedule objScheduleEntity = objbll.Schedule_GetByXREF_ScheduleId();

                // Only row 0 is read. It supplies the comma-separated All_Memberids and
                // All_Statusids, the capacity and waitlist limits, the two overlap flags and the
                // commission mode.
                dtas = SqlHelper.ExecuteDataset(DataProvider.GetConnection(), "Proc_GetSchedule_MembersCommaSepated", objScheduleEntity.XREF_ScheduleId).Tables[0];
                
              


                // No row means there are no limits or lists to work from, so the join stops before
                // anything is written.
                if (dtas.Rows.Count == 0)
                {
                    Msg = "error in Proc_GetSchedule_MembersCommaSepated";
                    return 0;
                }

                vGuid = objScheduleEntity.vGuid;
                isrecurring = objScheduleEntity.IsRecurring;
                // Old and new host are set to the same id, because joining a member never changes
                // the host; both values are only carried into the notification data.
                oldhostuserid = objScheduleEntity.HostUserId;
                newhostuserid = objScheduleEntity.HostUserId;
                objbll.XREF_ScheduleId = objScheduleEntity.XREF_ScheduleId;
                objbll.ScheduleId = objScheduleEntity.ScheduleId;
                objbll.HostUserId = objScheduleEntity.HostUserId;
                objbll.PurposeId = objScheduleEntity.PurposeId;
                objbll.PurposeName = objScheduleEntity.PurposeName;
                objbll.StartDate = objScheduleEntity.StartDate;
                objbll.EndDate = objScheduleEntity.EndDate;
                objbll.IsSchedule = objScheduleEntity.IsSchedule;
                objbll.IsAllDay = objScheduleEntity.IsAllDay;
                objbll.guid = "";
                objbll.Title = objScheduleEntity.Title;
                objbll.CancellationReason = objScheduleEntity.CancellationReason;
                objbll.Comments = "";
                objbll.CompanyId = objScheduleEntity.CompanyId;
                objbll.IsMember = true;
                objbll.TenantId = objScheduleEntity.TenantId;
                objbll.TenantName = objScheduleEntity.TenantName;
                objbll.RoomId = objScheduleEntity.RoomId;
                // With no room, the placeholder "select" is stored so that the check further down
                // can turn it into a null room.
                objbll.RoomName = objScheduleEntity.RoomId > 0 ? (objScheduleEntity.RoomName ?? "") : "select";
                objbll.Repeat_Summary = "";


                // Equal start and end are rejected as well, e.g. 10:00 to 10:00. A null StartDate
                // or EndDate throws here and ends in the generic catch.
                if (DateTimeOffset.Compare(objbll.StartDate.Value, objbll.EndDate.Value) >= 0)
                {
                    Msg = "Start time needs to be less then end time.";

                    return 0;
                }


                // Clearing RoomId here makes Convert.ToInt32 pass 0 to the availability check
                // below, which then skips the room table entirely.
                if (objbll.RoomName.ToString().ToLower() == "select")
                {
                    objbll.RoomId = null;
                    objbll.RoomName = null;
                }

                // A ScheduleId of -1 keeps the original creation audit; any other id is stamped as
                // updated by the caller at currentdatetime.
                if (objbll.ScheduleId == -1)
                {
                    objbll.CreatedBy = objScheduleEntity.CreatedBy;
                    objbll.CreatedDate = objScheduleEntity.CreatedDate;
                }
                else
                {
                    objbll.UpdatedBy = loggedinuserid;
                    objbll.UpdatedDate = currentdatetime;
                }
                objbll.TrackMode = trackmode;
                objbll.MachineId = null;
                objbll.ClassSubtype = objScheduleEntity.ClassSubtype;
                objbll.ClassSubId = objScheduleEntity.ClassSubId;
                objbll.Description = objScheduleEntity.Description;
                objbll.vGuid = vGuid;
                // Limits come from the procedure row rather than the loaded entity.
                // Convert.ToInt16 throws for values outside the short range, and that lands in the
                // catch.
                objbll.MAXCapacity = Convert.ToInt16(dtas.Rows[0]["MaxCapacity"]);
                objbll.MAXWaitList = Convert.ToInt16(dtas.Rows[0]["MaxWaitList"]);
                objbll.RecordType = "Class";
                objbll.IsRecurring = isrecurring;
                objbll.ClassStatus = objScheduleEntity.ClassStatus;
                objbll.SessionNature = ""; 
                objbll.LoggedInUser = Convert.ToInt32(loggedinuserid);
                objbll.LoggedInUserName = loggedinusername;
                objbll.CommisionCalcMode = Convert.ToString(dtas.Rows[0]["CommisionCalculationMode"]);
                bool Trainer_Overlapping = false;
                bool Room_Overlapping = false;
                string strDates = "";

                // Only the schedule's own start date is checked for overlap, even when the
                // schedule is recurring, so Dates below holds a single entry.
                string Recurring_OnDates = objScheduleEntity.StartDate.Value.DateTime.ToString("dd-MMM-yyyy");



                string startTime = objScheduleEntity.StartDate.Value.DateTime.ToString("hh:mm tt");
                string endTime = objScheduleEntity.StartDate.Value.DateTime.ToString("hh:mm tt");
                // RemoveEmptyEntries drops blank segments; with one formatted date the array has
                // exactly one element.
                string[] Dates = JSONConversion.assignString(Recurring_OnDates).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                string Room_Overlapping_String = Convert.ToString(dtas.Rows[0]["AllowRoomOverlapping"]);
                string Trainer_Overlapping_String = Convert.ToString(dtas.Rows[0]["AllowTrainerOverlapping"]);
                // The times are passed as hh:mm tt text and recombined with each date inside the
                // helper. The overlap flags start false, and the helper can only set them to true.
                CheckRoom_TrainerAvailability(Dates, Convert.ToInt32(objbll.TenantId), Convert.ToInt32(objbll.HostUserId), Convert.ToInt32(objbll.RoomId), JSONConversion.assignString(objScheduleEntity.StartDate.Value.DateTime.ToString("hh:mm tt")), JSONConversion.assignString(objScheduleEntity.EndDate.Value.DateTime.ToString("hh:mm tt")), JSONConversion.assignLong(objScheduleEntity.XREF_ScheduleId), ref Room_Overlapping, ref  Trainer_Overlapping, ref  strDates);

                // An overlap blocks the join only when the tenant flag reads "0" or "false" in any
                // case. Any other value, such as "1" or "True", allows the overlap.
                if (Room_Overlapping && (Room_Overlapping_String.ToLower() == "0" || Room_Overlapping_String.ToLower() == "false"))
                {
                    Msg = "Room is not available on " + strDates;
                    return 0;
                }

                if (Trainer_Overlapping && (Trainer_Overlapping_String.ToLower() == "0" || Trainer_Overlapping_String.ToLower() == "false"))
                {
                    Msg = "Trainer is not available on " + strDates;
                    return 0;
                }

                // classmemberstatusid is consulted only in this check; the status actually stored
                // for the new member comes from the capacity count further down.
                if (objbll.StartDate > currentdatetime)
                {
                    if (classmemberstatusid == Constants.AppointmentStatus.Attended || classmemberstatusid == Constants.AppointmentStatus.NoShow)
                    {
                        // The message text is looked up from the local resources of VirtualUrl,
                        // keyed by the English sentence.
                        Msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You cannot mark future appointment as Attended or No Show.");
                        return 0;
                    }
                }

                // RecordType was set to "Class" on objbll just above, so this branch is always
                // taken here.
                if (objbll.RecordType.ToLower() == "class")
                {
                    // The inner if has no braces and binds to this condition: a Completed or
                    // Cancelled class is rejected only when its start is still in the future.
                    if (objbll.ClassStatus == "Completed" || objbll.ClassStatus == "Cancelled")
                        if (objbll.StartDate > currentdatetime)
                        {
                            Msg = "Completed class cannot be future dated";
                            return 0;
                        }


                    // Class_CreateUpdate_Validate reports through a Hashtable; "result" decides
                    // the outcome and "message" becomes Msg.
                    Hashtable output = objbll.Class_CreateUpdate_Validate(currentdatetime, JSONConversion.assignInt(objbll.PurposeId), JSONConversion.assignShort(dtas.Rows[0]["MaxCapacity"]), JSONConversion.assignShort(dtas.Rows[0]["MaxWaitList"]));


                    if (!Convert.ToBoolean(output["result"]))
                    {
                        Msg = Convert.ToString(output["message"]);
                        return 0;
                    }
                    else
                    {
                        string s = "";
                        // The existing status list is validated before the new member is added, so
                        // this check does not see the new member.
                        bool check = QuavoLin.ScheduleBLL.ValidateCalssAttendee(JSONConversion.assignString(dtas.Rows[0]["All_Statusids"]), Convert.ToInt16(dtas.Rows[0]["MaxWaitList"]), Convert.ToInt16(dtas.Rows[0]["MaxCapacity"]), ref s);
                        if (!check)
                        {
                            Msg = s;
                            return 0;
                        }

                        int CanceData = 0;


                        string[] Class_StatusIds = new string[0];
                        // The same status string is split again so that entries equal to "3" can
                        // be counted and left out of the headcount.
                        Class_StatusIds = JSONConversion.assignString(dtas.Rows[0]["All_Statusids"]).Split(',');



                        // Grouping by value and taking the count of the "3" group gives the number
                        // of such entries; e.g. "1,3,1,3" gives CanceData 2. If no group matches,
                        // the value stays 0.
                        var result = from e in Class_StatusIds

                                     group e by e;
                        foreach (var group in result)
                        {
                            if (group.Key == "3")
                            {
                                CanceData = Convert.ToInt32(group.Count());
                                break;
                            }

                        }




                        // The new id goes at the end of the list. An id that is already present is
                        // appended again and is counted twice.
                        if (!string.IsNullOrEmpty(Convert.ToString(dtas.Rows[0]["All_Memberids"])))
                            newmemberlist = Convert.ToString(dtas.Rows[0]["All_Memberids"]) + "," + Convert.ToString(memberid);
                        else
                            newmemberlist = Convert.ToString(memberid);

                        string strMemberIds = newmemberlist;
                        int strMemberIds_Len = strMemberIds.Split(',').Length - CanceData;

                        // The headcount includes the new member. Example: existing "1,3,1" plus
                        // one new member gives 4 entries minus 1, so 3. With MaxCapacity 2 and
                        // MaxWaitList 1, 3 > 3 is false and the join continues.
                        if (strMemberIds.Split(',').Length - CanceData > Convert.ToInt32(objbll.MAXCapacity) + Convert.ToInt32(objbll.MAXWaitList))
                        {
                            Msg = "Can't add attendee more than class capacity " + (Convert.ToInt32(objbll.MAXCapacity) + Convert.ToInt32(objbll.MAXWaitList));
                            return 0;

                        }

                        // Uses the same count as the capacity check, so it already includes the
                        // new member. The new member is given status 1 while that count is at most
                        // MaxCapacity and status 6 once it exceeds it. Example: capacity 5, count
                        // 6 gives status 6.
                        if ((strMemberIds.Split(',').Length - CanceData) <= Convert.ToInt32(objScheduleEntity.MAXCapacity))
                        {
                            // The status is appended at the same position as the id appended to
                            // newmemberlist, which keeps the two lists aligned for the write loop.
                            if (!string.IsNullOrEmpty(Convert.ToString(dtas.Rows[0]["All_Statusids"])))
                                Newmemberstatus = Convert.ToString(dtas.Rows[0]["All_Statusids"]) + ",1";
                            else
                                Newmemberstatus = "1";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(Convert.ToString(dtas.Rows[0]["All_Statusids"])))
                                Newmemberstatus = Convert.ToString(dtas.Rows[0]["All_Statusids"]) + ",6";
                            else
                                Newmemberstatus = "6";
                        }


                    }
                }


                // This branch reads RecordType from the loaded entity rather than from objbll,
                // whose RecordType is always "Class".
                if (Convert.ToString(objScheduleEntity.RecordType).ToLower() == "class")
                {
                    // The Split and Join pairs hand the lists through unchanged. The call returns
                    // whether SMS is due, and it fills oMembersPhones through the ref parameter.
                    doweneedtosendsms = objbll.Check_Class_ToBeSendSMS(objScheduleEntity.XREF_ScheduleId, Convert.ToInt32(objScheduleEntity.TenantId), objbll.StartDate.Value.DateTime, objbll.EndDate.Value.DateTime, Convert.ToInt32(objbll.RoomId), objbll.HostUserId.Value, Convert.ToString(string.Join(",", JSONConversion.assignString(newmemberlist).Split(','))), string.Join(",", JSONConversion.assignString(Newmemberstatus).Split(',')), ref oMembersPhones);

                    // When SMS is not due, mail is still flagged if any returned phone row has
                    // SendMail=1.
                    if (!doweneedtosendsms)
                    {
                        if (oMembersPhones.Rows.Count > 0)
                        {
                            DataView dv = new DataView(oMembersPhones);
                            dv.RowFilter = "SendMail=1";
                            if (dv.Count > 0)
                                doweneedtosendmail = true;
                        }

                    }

                }
                else
                {
                    // The appointment check receives only the first member id and -1, and it does
                    // not fill oMembersPhones.
                    doweneedtosendsms = objbll.Check_Appointment_ToBeSendSMS(objScheduleEntity.XREF_ScheduleId, Convert.ToInt32(objScheduleEntity.TenantId), objbll.StartDate.Value.DateTime, objbll.EndDate.Value.DateTime, Convert.ToInt32(objbll.RoomId), objbll.HostUserId.Value, Convert.ToString(JSONConversion.assignString(newmemberlist).Split(',')[0]), Convert.ToString(-1));

                }




                #region ""

                // The transaction starts only after every validation has passed; from here on the
                // schedule, host and member writes share it.
                tran = DataProvider.GetTransaction();

                objbll.tran = tran;
                // The id returned by the schedule update becomes the Xref_ScheduleId of every host
                // and member row built below.
                long Shedule_Old_XREFID = objbll.Schedule_Update();
                int result1 = 0;

                string usersList = JSONConversion.assignString(newmemberlist);
                string users_status = JSONConversion.assignString(Newmemberstatus);
                // userList holds a single host id, so the host array has one slot. A null host
                // gives an empty string, and the host block is then skipped.
                string userList = Convert.ToString(objbll.HostUserId);
                // Both arrays are sized from the split counts, so each slot must be filled by the
                // loops below before the arrays are saved.
                ScheduleXRef_Members[] objXrefMembers = new ScheduleXRef_Members[(usersList.Split(',').Length)];
                string[] Mem_StatusIds = users_status.Split(',');
                ScheduleXRef_Users[] objXRefUser = new ScheduleXRef_Users[(userList.Split(',').Length)];

                // IsMember was set to true above, so this block always runs.
                if (objbll.IsMember.Value)
                {
                    #region " HostUsers "

                    if (!string.IsNullOrEmpty(userList))
                    {

                        // Every slot takes HostUserId with status 1, whatever the text of the list
                        // element.
                        for (short i = 0; i <= (userList.Split(',').Length - 1); i++)
                        {
                            objXRefUser[i] = new ScheduleXRef_Users();
                            objXRefUser[i].Xref_ScheduleId = Shedule_Old_XREFID;
                            objXRefUser[i].ScheduleId = objbll.ScheduleId;
                            objXRefUser[i].UserId = objbll.HostUserId.Value;
                            objXRefUser[i].StatusId = 1;
                            objXRefUser[i].PurposeId = objbll.PurposeId.Value;
                            objXRefUser[i].PurposeName = objbll.PurposeName;
                            objXRefUser[i].TenantId = objbll.TenantId.Value;
                            objXRefUser[i].TenantName = objbll.TenantName;


                            objXRefUser[i].StartDate = objbll.StartDate.Value;
                            objXRefUser[i].EndDate = objbll.EndDate.Value;
                            objXRefUser[i].UpdatedBy = Convert.ToInt32(loggedinuserid);
                            objXRefUser[i].UpdatedDate = currentdatetime;

                            objbll.ScheduleUsers = objXRefUser;
                            objXRefUser[i].ClassSubtype = objbll.ClassSubtype;
                            objXRefUser[i].ClassSubId = objbll.ClassSubId;
                            objXRefUser[i].Description = objbll.Description;
                            objXRefUser[i].vGuid = objbll.vGuid;
                            objXRefUser[i].MAXCapacity = objbll.MAXCapacity;
                            objXRefUser[i].MAXWaitList = objbll.MAXWaitList;
                            objXRefUser[i].RecordType = objbll.RecordType;
                            objXRefUser[i].IsRecurring = objbll.IsRecurring;
                            objXRefUser[i].SessionNature = objbll.SessionNature;
                            objXRefUser[i].ClassStatus = objbll.ClassStatus;

                        }

                        objbll.ScheduleUsers = objXRefUser;

                        // This result is overwritten by the member update below, so the method's
                        // return value reflects the member write.
                        result1 = (int)objbll.ScheduleXRef_Users_Update();

                    }
                    #endregion

                    #region " Member User "

                    if (!string.IsNullOrEmpty(usersList))
                    {


                        // ictr indexes both usersList and Mem_StatusIds. If the status list is
                        // shorter, an IndexOutOfRangeException reaches the catch.
                        for (short ictr = 0; ictr <= (usersList.Split(',').Length - 1); ictr++)
                        {
                            objXrefMembers[ictr] = new ScheduleXRef_Members();
                            // Each id must parse as an int; a non-numeric entry throws and ends in
                            // the generic catch.
                            objXrefMembers[ictr].MemberId = Convert.ToInt32(usersList.Split(',')[ictr]);
                            objXrefMembers[ictr].Xref_ScheduleId = Shedule_Old_XREFID;
                            objXrefMembers[ictr].ScheduleId = objbll.ScheduleId;
                            objXrefMembers[ictr].PurposeId = objbll.PurposeId.Value;
                            objXrefMembers[ictr].PurposeName = objbll.PurposeName;
                            objXrefMembers[ictr].TenantId = objbll.TenantId.Value;
                            objXrefMembers[ictr].TenantName = objbll.TenantName;
                            objXrefMembers[ictr].StartDate = objbll.StartDate.Value;
                            objXrefMembers[ictr].EndDate = objbll.EndDate.Value;
                            //if member list is null then allow from screen 

                            if (string.IsNullOrEmpty(users_status))
                            {
                                if (!string.IsNullOrEmpty(Mem_StatusIds[ictr]))
                                {
                                    objXrefMembers[ictr].StatusId = Convert.ToByte(Mem_StatusIds[ictr]);
                                }
                                else
                                {
                                    objXrefMembers[ictr].StatusId = Convert.ToByte(Mem_StatusIds[ictr]);
                                }
                            }
                            else
                            {
                                objXrefMembers[ictr].StatusId = Convert.ToByte(Mem_StatusIds[ictr]);
                            }
                            objXrefMembers[ictr].UpdatedBy = Convert.ToInt32(loggedinuserid);
                            objXrefMembers[ictr].UpdatedDate = currentdatetime;
                            objXrefMembers[ictr].Reason = "";

                            // Each member in the list needs an available session. On failure, the
                            // schedule and host writes already made in this transaction are rolled
                            // back.
                            if (!objbll.IsSessionAvailable(objXrefMembers[ictr].MemberId, ref SessionInfo, ref strMsg))
                            {
                                Msg = strMsg;
                                tran.Rollback();
                                return 0;
                            }

                            // These are unboxing casts, so SessionInfo must hold exactly int,
                            // Int16 and bool values under these keys, or an InvalidCastException
                            // is thrown.
                            objXrefMembers[ictr].MemberProductInfoId = (int)SessionInfo["MemberProductinfoId"];
                            objXrefMembers[ictr].UnChargeablenoShow = (Int16)SessionInfo["UnChargeablenoShow"];
                            objXrefMembers[ictr].Used = (bool)SessionInfo["Used"];
                            objXrefMembers[ictr].TotalUsed = (Int16)SessionInfo["TotalUsed"];
                            objXrefMembers[ictr].TotalNoShow = (Int16)SessionInfo["TotalNoShow"];
                            // TotalBooked is raised by one for every member in the list, not only
                            // for the member who is joining.
                            objXrefMembers[ictr].TotalBooked = (Int16)(1 + (Int16)SessionInfo["TotalBooked"]);

                            objXrefMembers[ictr].IsLatest = true;

                            objXrefMembers[ictr].TrackMode = trackmode;
                            objXrefMembers[ictr].MachineId = null;

                            if (objScheduleEntity.ScheduleMembers != null)
                            {

                                // A member already on the schedule keeps their previous
                                // AttendanceType; a member who is not found is given "Device".
                                CylaRio.ScheduleXRef_Members objScheduleXRef_Members = (from i in objScheduleEntity.ScheduleMembers
                                                                                                 where i.MemberId == objXrefMembers[ictr].MemberId
                                                                                                 select i).FirstOrDefault();

                                //check the exist memberid and new memberid value same or not;

                                if (objScheduleXRef_Members != null)
                                    objXrefMembers[ictr].AttendanceType = objScheduleXRef_Members.AttendanceType;
                                else
                                    objXrefMembers[ictr].AttendanceType = "Device";
                            }
                            else
                            {
                                objXrefMembers[ictr].AttendanceType = "Device";
                            }

                            objXrefMembers[ictr].ClassSubtype = objbll.ClassSubtype;
                            objXrefMembers[ictr].ClassSubId = objbll.ClassSubId;
                            objXrefMembers[ictr].Description = objbll.Description;
                            objXrefMembers[ictr].vGuid = objbll.vGuid;
                            objXrefMembers[ictr].MAXCapacity = objbll.MAXCapacity;
                            objXrefMembers[ictr].MAXWaitList = objbll.MAXWaitList;
                            objXrefMembers[ictr].RecordType = objbll.RecordType;
                            objXrefMembers[ictr].IsRecurring = objbll.IsRecurring;
                            objXrefMembers[ictr].SessionNature = objbll.SessionNature;
                            objXrefMembers[ictr].ClassStatus = objbll.ClassStatus;
                        }
                        // The whole array, with the existing members and the new one, is submitted
                        // in a single update call.
                        objbll.ScheduleMembers = objXrefMembers;
                        result1 = (int)objbll.ScheduleXRef_Members_Update();

                    }
                }

            #endregion


                // The commit happens before the result is inspected, so a zero result from the
                // member update is still committed.
                tran.Commit();

                // Notification data is built only after a positive member update, and only for
                // class records.
                if (result1 > 0)
                {
                    if (Convert.ToString(objbll.RecordType).ToLower() == "class")
                    {
                        if (doweneedtosendsms | doweneedtosendmail)
                        {
                            // This branch is the mail-only case, SMS not due but phone rows
                            // present, so doweneedtosendsms is stored as false.
                            if (oMembersPhones.Rows.Count > 0 && !doweneedtosendsms)
                            {



                                Hashtable objHT_Status_Type = new Hashtable();
                                objHT_Status_Type.Add("memberlist", usersList);
                                objHT_Status_Type.Add("sendclasssmsto", oMembersPhones);
                                objHT_Status_Type.Add("newhostuserid", newhostuserid);
                                objHT_Status_Type.Add("oldhostuserid", oldhostuserid);
                                objHT_Status_Type.Add("classstatus", objScheduleEntity.ClassStatus);
                                objHT_Status_Type.Add("updatedby", objbll.UpdatedBy);
                                objHT_Status_Type.Add("doweneedtosendsms", false);
                                objHT_Status_Type.Add("xrefscheduleid", objScheduleEntity.XREF_ScheduleId);
                                objHT_Status_Type.Add("tenantid", objScheduleEntity.TenantId);
                                objHT_Status_Type.Add("smstemplate", "CLASS UPDATE");
                                objHT_Status_Type.Add("smstype", "class");
                            }
                            else
                            {
                                // SMS is due here, or no phone rows came back; the real SMS flag
                                // is stored alongside the same template and type.
                                Hashtable objHT_Status_Type = new Hashtable();
                                objHT_Status_Type.Add("memberlist", usersList);
                                objHT_Status_Type.Add("sendclasssmsto", oMembersPhones);
                                objHT_Status_Type.Add("newhostuserid", newhostuserid);
                                objHT_Status_Type.Add("oldhostuserid", oldhostuserid);
                                objHT_Status_Type.Add("classstatus", objScheduleEntity.ClassStatus);
                                objHT_Status_Type.Add("updatedby", objbll.UpdatedBy);
                                objHT_Status_Type.Add("doweneedtosendsms", doweneedtosendsms);
                                objHT_Status_Type.Add("xrefscheduleid", objScheduleEntity.XREF_ScheduleId);
                                objHT_Status_Type.Add("tenantid", objScheduleEntity.TenantId);
                                objHT_Status_Type.Add("smstemplate", "CLASS UPDATE");
                                objHT_Status_Type.Add("smstype", "class");
                            }
                        }
                    }
                }

                Msg = "";
                return result1;

                #endregion
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the full exception text, including the stack trace, into Msg.
                Msg = "Error in saving data." + ex.ToString();
                return 0;
            }
            finally
            {

                // Disposal is the only step done here; commit and rollback happen only on the
                // paths above.
                if (tran != null)
                {
                    if (tran != null)
                    {
                        tran.Dispose();
                    }
                }

            }


        }


        // < Summary  for Memberstatus Validation>
        public static bool ValidateCalssAttendee(string MemberStatusList, int MaxWaitList, int MaxCapacity, ref string message)
        {
            bool allowValidation = true;
            //Before Update Check Validate Class Schedule

            string[] Mem_StatusIds = MemberStatusList.Split(',');

            // These LINQ queries are lazy; each Count() call enumerates the array again.
            System.Collections.Generic.IEnumerable<string> WaitListsStatuses = (from element in (Mem_StatusIds) where element == "6" select element);

            System.Collections.Generic.IEnumerable<string> MaxWaitListTimesStatuses = (from element in (Mem_StatusIds) where element == "7" select element);

            System.Collections.Generic.IEnumerable<string> Booked_MaxCapacityStatuses = (from element in (Mem_StatusIds) where element == "1" select element);

            if (WaitListsStatuses.Count() + MaxWaitListTimesStatuses.Count() > MaxWaitList + MaxCapacity)
            {
                allowValidation = false;
                message = "Max waitlist can't be more than " + Convert.ToString(MaxWaitList + MaxCapacity);
            }
            if (Booked_MaxCapacityStatuses.Count() > MaxCapacity)
            {
                allowValidation = false;
                // The capacity text is appended with " and" only when the waitlist text was
                // already set; the caller is expected to pass an empty message.
                if (message == "")
                {
                    message = " Max capacity can't be more than " + Convert.ToString(MaxCapacity);
                }
                else
                {
                    message = message + " and max capacity can't be more than " + Convert.ToString(MaxCapacity);
                }
            }

            return allowValidation;


        }

        /// <summary>
        /// Returns a lazy sequence of the elements equal to Val, in the same form as the count
        /// queries above.
        /// </summary>
        protected static IEnumerable<string> GetStringParts(string[] stringValue, string Val)
        {
            return (from element in stringValue
                    where element == Val
                    select element);

        }
        /// <summary>
        /// Sets the ref flags to true when the proposed time on any date overlaps a stored room
        /// booking in table 0 or trainer booking in table 1. The flags are never reset to false, so
        /// the caller must start them false. Dates must not be empty and must parse with
        /// Convert.ToDateTime under the current culture.
        /// </summary>
        public static void CheckRoom_TrainerAvailability(string[] Dates, int tenantId, int HostUserId, int? roomid, string starttime, string endtime, long? xref_ScheduleId, ref bool Room_Overlapping, ref bool Trainer_Overlapping, ref string strDates)
        {
            MySqlParameter[] CheckRoom_Trainer_Class = new MySqlParameter[6];
            CheckRoom_Trainer_Class[0] = new MySqlParameter("@StartDate", Convert.ToDateTime(Dates[0]));
            // The first and last dates bound the query range, which assumes the dates are in
            // ascending order.
            CheckRoom_Trainer_Class[1] = new MySqlParameter("@EndDate", Convert.ToDateTime(Dates[Dates.Length - 1]));
            CheckRoom_Trainer_Class[2] = new MySqlParameter("@Roomid", roomid);
            CheckRoom_Trainer_Class[3] = new MySqlParameter("@HostuserId", HostUserId);
            CheckRoom_Trainer_Class[4] = new MySqlParameter("@TenantId", tenantId);
            // A schedule id of -1 is sent as null; any other id is passed through as given.
            CheckRoom_Trainer_Class[5] = new MySqlParameter("@xref_ScheduleId", xref_ScheduleId == -1 ? null : xref_ScheduleId);
            DataSet ds = new DataSet();
            try
            {
                ds = RoomTrainerAvailability(CheckRoom_Trainer_Class);

                if (ds.Tables.Count > 0)
                {

                    // A null roomid compares false here, so room bookings are checked only for a
                    // positive room id.
                    if (roomid > 0)
                    {
                        DataTable dtRoom = ds.Tables[0];

                        for (int i = 0; i < dtRoom.Rows.Count; i++)
                        {
                            for (int j = 0; j < Dates.Length; j++)
                            {
                                DateTime newstartdate = Convert.ToDateTime((string.Concat(JSONConversion.assignString(Dates[j]), " ", JSONConversion.assignString(starttime))));
                                DateTime newenddate = Convert.ToDateTime((string.Concat(JSONConversion.assignString(Dates[j]), " ", JSONConversion.assignString(endtime))));
                                DateTime dbstartdate = Convert.ToDateTime(dtRoom.Rows[i]["StartDate"]);
                                DateTime dbenddate = Convert.ToDateTime(dtRoom.Rows[i]["EndDate"]);

                                // Two intervals overlap unless one ends at or before the other
                                // starts. Example: 10:00 to 11:00 against a stored 11:00 to 12:00
                                // gives newenddate <= dbstartdate, so there is no overlap.
                                if (!(newenddate <= dbstartdate))
                                {
                                    if (!(newstartdate >= dbenddate))
                                    {

                                        Room_Overlapping = true;
                                        // When both room and trainer overlap, the trainer text
                                        // written later replaces this one.
                                        strDates = JSONConversion.assignString(Dates[j]) + " between " + starttime + " and " + endtime;
                                        break;
                                    }
                                }
                            }
                            // The inner break leaves only the date loop; this check also stops the
                            // scan of the remaining rows.
                            if (Room_Overlapping)
                            {
                                break;
                            }

                        }

                    }
                    // This table is read whenever any table came back, so the procedure must
                    // return at least two tables.
                    DataTable dtTrainer = ds.Tables[1];
                    for (int i = 0; i < dtTrainer.Rows.Count; i++)
                    {
                        for (int j = 0; j < Dates.Length; j++)
                        {
                            DateTime newstartdate = Convert.ToDateTime(string.Concat(JSONConversion.assignString(Dates[j]), " ", JSONConversion.assignString(starttime)));
                            DateTime newenddate = Convert.ToDateTime(string.Concat(JSONConversion.assignString(Dates[j]), " ", JSONConversion.assignString(endtime)));
                            
                            // The proposed slot is narrowed by one minute at each end before the
                            // test. Example: 10:00 to 11:00 becomes 10:01 to 10:59, so a stored
                            // trainer booking from 10:59 gives 10:59 <= 10:59 and does not count
                            // as an overlap.
                            newstartdate = newstartdate.AddMinutes(1);
                            newenddate = newenddate.AddMinutes(-1);

                            DateTime dbstartdate = Convert.ToDateTime(dtTrainer.Rows[i]["StartDate"]);
                            DateTime dbenddate = Convert.ToDateTime(dtTrainer.Rows[i]["EndDate"]);

                            if (!(newenddate <= dbstartdate))
                            {
                                if (!(newstartdate >= dbenddate))
                                {
                                    Trainer_Overlapping = true;
                                    strDates = JSONConversion.assignString(Dates[j]) + " between " + starttime + " and " + endtime;
                                    break;
                                }
                            }
                        }

                        if (Trainer_Overlapping)
                        {
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Predicts whether changing one booking's status would push the class over either limit,
        /// using the current totals from the third table of ValiateClass. The booked group is
        /// Booked, Attended, NoShow and Confirmed; the waitlist group is Waitlist and Hold. If the
        /// dataset lacks three tables or that table has no row, the method returns true and leaves
        /// msg unchanged.
        /// </summary>
        public static bool ClassCapacity_Validate(byte OldAppointmentStatus, byte NewAppointmentStatus, long XREF_ScheduleId, ref string msg)
        {
            bool output = true;
            QuavoLin.ScheduleBLL objScheduleBLL = new ScheduleBLL();
            objScheduleBLL.XREF_ScheduleId = XREF_ScheduleId;


            DataSet ds = new DataSet();

            ds = objScheduleBLL.ValiateClass();

            int Current_Booked = 0;
            int Current_WaitListed = 0;
            int Max_WaitList = 0;
            int Max_Capacity = 0;


            if (ds.Tables.Count == 3)
            {
                if (ds.Tables[2].Rows.Count > 0)
                {
                    Current_Booked = Convert.ToInt32(ds.Tables[2].Rows[0]["TotalCapacity"]);
                    Current_WaitListed = Convert.ToInt32(ds.Tables[2].Rows[0]["TotalWaitList"]);
                    Max_WaitList = Convert.ToInt32(ds.Tables[2].Rows[0]["MAXWaitList"]);
                    Max_Capacity = Convert.ToInt32(ds.Tables[2].Rows[0]["MAXCapacity"]);

                    //if previous status id was booked[4,1,2,5] then decrease current booked count by 1
                    //we are not checking waitlist only booked, attended, no show, check in etc are to be counted

                    // if previous status id was booked[4,1,2,5] and new status id is waitlisted[6,7] then increase current waitlist count by 1;

                    if ((OldAppointmentStatus==Constants.AppointmentStatus.Booked | OldAppointmentStatus==Constants.AppointmentStatus.Attended | OldAppointmentStatus==Constants.AppointmentStatus.NoShow | OldAppointmentStatus==Constants.AppointmentStatus.Confirmed))
                    {
                        // A move within the booked group, e.g. Booked to Attended, lowers
                        // Current_Booked by one and does not add it back.
                        Current_Booked = Current_Booked - 1;

                        if (NewAppointmentStatus == Constants.AppointmentStatus.Waitlist | NewAppointmentStatus == Constants.AppointmentStatus.Hold)
                            Current_WaitListed = Current_WaitListed + 1;
                    }
                    //if previous status id was waitlist [6,7] and new status id is [1,2,4,5] then 
                    if ((OldAppointmentStatus == Constants.AppointmentStatus.Waitlist | OldAppointmentStatus == Constants.AppointmentStatus.Hold) && (NewAppointmentStatus != Constants.AppointmentStatus.Waitlist && NewAppointmentStatus != Constants.AppointmentStatus.Hold))
                    {
                        Current_WaitListed = Current_WaitListed - 1;

                        if (NewAppointmentStatus == Constants.AppointmentStatus.Booked | NewAppointmentStatus == Constants.AppointmentStatus.Attended | NewAppointmentStatus == Constants.AppointmentStatus.NoShow | NewAppointmentStatus == Constants.AppointmentStatus.Confirmed)
                            Current_Booked = Current_Booked + 1;
                    }

                    // A cancelled booking coming back adds one to whichever group the new status
                    // belongs to; nothing is subtracted.
                    if (OldAppointmentStatus == Constants.AppointmentStatus.Cancelled && (NewAppointmentStatus == Constants.AppointmentStatus.Booked | NewAppointmentStatus == Constants.AppointmentStatus.Attended | NewAppointmentStatus == Constants.AppointmentStatus.NoShow | NewAppointmentStatus == Constants.AppointmentStatus.Confirmed))
                        Current_Booked = Current_Booked + 1;
                    else if (OldAppointmentStatus == Constants.AppointmentStatus.Cancelled && (NewAppointmentStatus == Constants.AppointmentStatus.Waitlist | NewAppointmentStatus == Constants.AppointmentStatus.Hold))
                        Current_WaitListed = Current_WaitListed + 1;


                    if (Current_Booked > Max_Capacity)
                    {
                        output = false;
                        msg = "Can't exceed from max class capacity.";
                    }
                    // The waitlist limit is tested only when the capacity test passed, so msg
                    // carries at most one reason.
                    if (output)
                    {
                        if (Current_WaitListed > Max_WaitList)
                        {
                            output = false;
                            msg = "Can't exceed from max wait list capacity.";
                        }
                    }



                }
            }

            return output;
        }
    }
}
