/*
 * Reads a member's appointments and creates one single-day appointment with its hosts and members.
 * GetMemberApointment passes request fields as MySQL parameters to a stored-data read and cuts the
 * result down to a fixed column list. Validate_Appointment_Create only collects error messages,
 * and CreateAppointmentMobels does not call it. CreateAppointmentMobels fills a ScheduleBLL from
 * the request, rejects bad times and blocked room or trainer clashes found by
 * CheckRoom_TrainerAvailability, then writes the schedule, host-user and member rows on one
 * transaction. After the commit it refreshes the repeat summary and live data outside that
 * transaction.
 */
using AldeRix.CylaRio;
using AldeRix.CylaRio.Api;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using AldeRix.VelneVik.Api;
using AldeRix.QuavoLin.Helper;
namespace AldeRix.QuavoLin.Api

{
    public class Appointment
    {
        /// <summary>
        /// Builds four parameters from the request and returns the appointments read for that
        /// member, tenant and start date.
        /// </summary>
        public static DataTable GetMemberApointment(AldeRix.CylaRio.Api.Appointment objclass)
        {
            try
            {
              DataTable  dt = new DataTable();
                MySqlParameter[] param = new MySqlParameter[4];
                param[0] = new MySqlParameter("@MemberId", objclass.memberid);
                param[1] = new MySqlParameter("@NoReocords", objclass.noofrecords);
                param[2] = new MySqlParameter("@tenantId", objclass.tenantid);
                // The start date is sent as text in this pattern, so only its date part reaches
                // the query.
                param[3] = new MySqlParameter("@StartDate", objclass.startdate.ToString("dd-MMM-yyy"));

                // The first DataTable assigned to dt is dropped here and replaced by the read
                // result.
                dt = AldeRix.VelneVik.Api.Appointment.GetAppointment(param);

                DataView view = new DataView(dt);
                // ToTable with false keeps duplicate rows and keeps only these 15 columns in this
                // order. If any listed column is absent from the result, ToTable throws.
                return view.ToTable(false, "appointmentid", "classsubtype", "appointmentwith", "startdate", "enddate", "purposeid", "purposename", "classstatus", "purposedarkcolor", "purposelightcolor","maxcapacity","maxwaitlist","roomid","roomname", "description");
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns every rule the request breaks as a message; an empty list means the request
        /// passed. Several messages can come back together.
        /// </summary>
        public static List<string> Validate_Appointment_Create(AldeRix.CylaRio.Api.Appointment objAppointment)
        {
            List<string> listvalidation = new List<string>();
            try
            {
                if(objAppointment.tenantid <= 0)
                    listvalidation.Add("tenantid is invalid");
                if (objAppointment.memberid <= 0)
                    listvalidation.Add("memberid is invalid");
                // Compares calendar days only, so 23:00 to 01:00 the next day is reported even
                // though its length is two hours.
                if(objAppointment.startdate.Date != objAppointment.enddate.Date)
                    listvalidation.Add("startdate and enddate should be the same day");

                // Equal start and end pass here, though CreateAppointmentMobels rejects them
                // later.
                if (objAppointment.startdate > objAppointment.enddate)
                    listvalidation.Add("startdate cannot be greater than enddate");

            }
            catch
            {
                throw;
            }

            return listvalidation;
        }

        /// <summary>
        /// Returns an anonymous object whose result flag reports success; rule failures return
        /// false with a message instead of throwing, while other errors are rethrown.
        /// </summary>
        public static object CreateAppointmentMobels(AldeRix.CylaRio.Api.Appointment objAppointment)
        {
            MySqlTransaction tran1 = null;
            Hashtable htOut = new Hashtable();
            string TrackMode = objAppointment.trackmode;
            // One GUID is shared by the schedule, every host row and every member row, and is set
            // again before the post-commit updates.
            string vGuid = Guid.NewGuid().ToString();
            bool updatenow = true;
            // RoomId stays 0 and is what the auto assignment call receives; HostUserId is copied
            // from the request below.
            int? RoomId = 0;
            int? HostUserId = 0;
            string sessionowner = objAppointment.sessionowner;

            try
            {
                string message = "";
                ScheduleBLL objSchedulebll = new ScheduleBLL();
                // ScheduleId -1 makes the create branch below run, so CreatedBy and CreatedDate
                // are set rather than the update fields.
                objSchedulebll.ScheduleId = -1;

                HostUserId = objAppointment.hostuserid;
                objSchedulebll.HostUserId = objAppointment.hostuserid;
                objSchedulebll.PurposeId = Convert.ToInt32(objAppointment.purposeid);
                objSchedulebll.PurposeName = objAppointment.purposename;
                // The request's date and its time as "hh:mm tt" are joined and parsed again, so
                // seconds are dropped, for example 14:30:45 becomes 14:30:00. The offset is then
                // taken from the request's time zone for that moment.
                objSchedulebll.StartDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(JSONConversion.assignString(objAppointment.startdate.Date) + " " + JSONConversion.assignString(objAppointment.startdate.ToString("hh:mm tt"))), objAppointment.timezone);
                objSchedulebll.EndDate = TimeZoneConverter.ToDateTimeOffset(Convert.ToDateTime(JSONConversion.assignString(objAppointment.enddate.Date) + " " + JSONConversion.assignString(objAppointment.enddate.ToString("hh:mm tt"))), objAppointment.timezone);
                objSchedulebll.IsSchedule = false;
                objSchedulebll.Comments = objAppointment.comments;
                objSchedulebll.CompanyId = objAppointment.companyid;
                objSchedulebll.IsMember = objAppointment.ismember;
                objSchedulebll.TenantId = objAppointment.tenantid;
                objSchedulebll.TenantName = objAppointment.tenantname;
                objSchedulebll.RoomId = 0;
                objSchedulebll.RoomName = "select";
                objSchedulebll.AllowRoomOverlapping = "1";
                objSchedulebll.AllowTrainerOverlapping = "1";
                objSchedulebll.UserLanguage = "en-US";
                objSchedulebll.VirtualUrl = "";
                objSchedulebll.isapirequest = true;
                // RoomName was just set to "select", so both room fields end up null before
                // saving.
                if (objSchedulebll.RoomName.ToString().ToLower() == "select")
                {
                    objSchedulebll.RoomId = null;
                    objSchedulebll.RoomName = null;
                }
                // Current time in the request's time zone, used as the created date and as the
                // updated date on every host and member row.
                DateTimeOffset date1 = TimeZoneConverter.GetCurrentTimeByTimeZone(objAppointment.timezone);
                if (objSchedulebll.ScheduleId == -1)
                {
                    objSchedulebll.CreatedBy = objAppointment.userid;
                    objSchedulebll.CreatedDate = date1;
                }
                else
                {
                    objSchedulebll.UpdatedBy = objAppointment.userid;
                    objSchedulebll.UpdatedDate = date1;
                }
                // Start must be strictly before end, so 10:00 to 10:00 is rejected as well as
                // 11:00 to 10:00.
                if (!(DateTimeOffset.Compare(objSchedulebll.StartDate.Value, objSchedulebll.EndDate.Value) < 0))
                {
                        return new { result = false, message = "Start time needs to be less then end time." };
                }
                objSchedulebll.TrackMode = TrackMode;
                objSchedulebll.MachineId = null;
                objSchedulebll.ClassSubtype = null;
                objSchedulebll.ClassSubId = null;
                objSchedulebll.Description = "";
                objSchedulebll.vGuid = vGuid;
                objSchedulebll.MAXCapacity = Convert.ToInt16(0);
                objSchedulebll.MAXWaitList = Convert.ToInt16(0);
                objSchedulebll.RecordType = "";
                objSchedulebll.IsRecurring = false;
                objSchedulebll.ClassStatus = "";
                objSchedulebll.SessionNature = "";

                objSchedulebll.Repeat_Summary = "";
                objSchedulebll.CommisionCalculationMode = "fixed";
                objSchedulebll.LoggedInUser = objAppointment.userid;
                objSchedulebll.LoggedInUserName = objAppointment.userlogon;
               
                // Class-only validation runs only when RecordType is "class", ignoring case.
                if(objSchedulebll.RecordType.ToLower() == "class")
                {
                    Hashtable htValidation = objSchedulebll.Class_CreateUpdate_Validate(date1, JSONConversion.assignInt(objSchedulebll.PurposeId), JSONConversion.assignShort(0), JSONConversion.assignShort(0));
                    if(! Convert.ToBoolean(htValidation["result"]))
                    {
                        return new { result = false, message = Convert.ToString(htValidation["message"]) };
                    }
                }

                bool Room_Overlapping = false;
                bool Trainer_Overlapping = false;         
             
                string strDates = "";
                // The date is put in a list that can be split on commas; one date gives a single
                // entry, so the check below covers one day.
                string str = objAppointment.startdate.ToString("dd-MMM-yyyy");
               string  starttime1 = objAppointment.startdate.ToString("hh:mm tt");
                string endtime = objAppointment.enddate.ToString("hh:mm tt");
                var Dates = JSONConversion.assignString(str).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                string roomdoublebookingService = "1";
                string trainerdoublebookingservice = "1";

                // Fills the two clash flags and strDates; the returns below use them. The -1 means
                // no existing schedule is left out of the check.
                CheckRoom_TrainerAvailability(Dates, Convert.ToInt32(objSchedulebll.TenantId), Convert.ToInt32(objSchedulebll.HostUserId), Convert.ToInt32(objSchedulebll.RoomId), JSONConversion.assignString(starttime1), JSONConversion.assignString(endtime), JSONConversion.assignLong(-1), ref Room_Overlapping, ref Trainer_Overlapping, ref strDates);
               
                // A room or trainer clash rejects the request only when the matching
                // double-booking setting is "0".
                if (Room_Overlapping == true && roomdoublebookingService == "0")
                {
                        return new { result = false, message = "Room is not available on " + strDates };
                }
                if (Trainer_Overlapping == true && trainerdoublebookingservice == "0")
                {
                        return new { result = false, message = "Trainer is not available on " + strDates };
                }             

                if (objSchedulebll.RecordType.ToLower() == "class")
                {
                    string[] customerIds = Convert.ToString(objAppointment.memberid).Split(',');
                    // Example: 5 member ids with capacity 3 and wait list 1 give 5 > 4, so the
                    // request is rejected.
                    if(customerIds.Length > (Convert.ToInt32(objSchedulebll.MAXCapacity) + Convert.ToInt32(objSchedulebll.MAXWaitList)))
                    {
                            return new { result = false, message = "Can't add attendee more than class capacity " + (Convert.ToInt32(objSchedulebll.MAXCapacity) + Convert.ToInt32(objSchedulebll.MAXWaitList)) };
                    }
                    
                }

                // Every database write from here until the commit shares this transaction through
                // objSchedulebll.tran.
                tran1 = DataProvider.GetTransaction();
                objSchedulebll.tran = tran1;
               
                // The new schedule id is written into each host and member row as Xref_ScheduleId.
                Int64 ScheduleId = objSchedulebll.Schedule_Insert();

                Int32 xref_scheduleid = 0;
                string memberIds = Convert.ToString(objAppointment.memberid);
                string statusIds = "";
               
                
                // Both arrays are sized by the number of comma-separated ids, so their lengths
                // match the loops that fill them.
                ScheduleXRef_Members[] objScheduleMembers = new ScheduleXRef_Members[memberIds.Split(',').Length];
                string[] statuss = statusIds.Split(',');

                ScheduleXRef_Users[] objScheduleUsers = new ScheduleXRef_Users[Convert.ToString(objSchedulebll.HostUserId).Split(',').Length];


                // Host and member rows are written only when IsMember is true; otherwise only the
                // schedule row is saved.
                if ((bool)objSchedulebll.IsMember)
                {
                    if (Convert.ToString(objSchedulebll.HostUserId).Split(',').Length - 1 >= 0 && Convert.ToString(objSchedulebll.HostUserId).ToString().Trim() != "")
                    {
                        for (short i = 0; i <= Convert.ToString(objSchedulebll.HostUserId).Split(',').Length - 1; i++)
                        {
                            objScheduleUsers[i] = new ScheduleXRef_Users();
                            objScheduleUsers[i].Xref_ScheduleId = ScheduleId;
                            objScheduleUsers[i].ScheduleId = objSchedulebll.ScheduleId;
                            // Each comma-separated host id becomes its own row with status 1,
                            // copying purpose, tenant, times and class fields from the schedule.
                            objScheduleUsers[i].UserId = Convert.ToInt32(Convert.ToString(objSchedulebll.HostUserId).Split(',')[i]);
                            objScheduleUsers[i].StatusId = 1;


                            objScheduleUsers[i].PurposeId = (int)objSchedulebll.PurposeId;
                            objScheduleUsers[i].PurposeName = objSchedulebll.PurposeName;
                            objScheduleUsers[i].TenantId = (int)objSchedulebll.TenantId;
                            objScheduleUsers[i].TenantName = objSchedulebll.TenantName;
                            objScheduleUsers[i].StartDate = objSchedulebll.StartDate;
                            objScheduleUsers[i].EndDate = objSchedulebll.EndDate;
                            objScheduleUsers[i].UpdatedBy = Convert.ToInt32(objAppointment.userid);
                            objScheduleUsers[i].UpdatedDate = date1;
                            objScheduleUsers[i].ClassSubtype = objSchedulebll.ClassSubtype;
                            objScheduleUsers[i].ClassSubId = objSchedulebll.ClassSubId;
                            objScheduleUsers[i].Description = objSchedulebll.Description;
                            objScheduleUsers[i].vGuid = vGuid;
                            objScheduleUsers[i].MAXCapacity = objSchedulebll.MAXCapacity;
                            objScheduleUsers[i].MAXWaitList = objSchedulebll.MAXWaitList;
                            objScheduleUsers[i].RecordType = objSchedulebll.RecordType;
                            objScheduleUsers[i].IsRecurring = objSchedulebll.IsRecurring;
                            objScheduleUsers[i].SessionNature = objSchedulebll.SessionNature;
                            objScheduleUsers[i].ClassStatus = objSchedulebll.ClassStatus;
                        }

                        objSchedulebll.ScheduleUsers = objScheduleUsers;
                        // Writes all host rows on the shared transaction.
                        xref_scheduleid = (int)objSchedulebll.ScheduleXRef_Users_Insert();
                    }



                    if (Convert.ToString(objAppointment.memberid).Split(',').Length - 1 >= 0 && Convert.ToString(objAppointment.memberid).ToString().Trim() != "")
                    {
                        for (short i = 0; i <= Convert.ToString(objAppointment.memberid).Split(',').Length - 1; i++)
                        {
                            objScheduleMembers[i] = new ScheduleXRef_Members();
                            objScheduleMembers[i].MemberId = Convert.ToInt32(Convert.ToString(objAppointment.memberid).Split(',')[i]);
                            objScheduleMembers[i].Xref_ScheduleId = ScheduleId;
                            objScheduleMembers[i].ScheduleId = objSchedulebll.ScheduleId;
                            objScheduleMembers[i].PurposeId = (int)objSchedulebll.PurposeId;
                            objScheduleMembers[i].PurposeName = objSchedulebll.PurposeName;
                            objScheduleMembers[i].TenantId = (int)objSchedulebll.TenantId;
                            objScheduleMembers[i].TenantName = objSchedulebll.TenantName;
                            objScheduleMembers[i].StartDate = objSchedulebll.StartDate;
                            objScheduleMembers[i].EndDate = objSchedulebll.EndDate;


                                // With statusIds empty, each member's status is read from statuss,
                                // which then holds a single empty entry, so the first member gets
                                // NO_ACTION.
                                if (string.IsNullOrEmpty(statusIds))
                                {
                                    if (string.IsNullOrEmpty(statuss[i]))
                                        objScheduleMembers[i].StatusId = Convert.ToByte(ScheduleStatus.NO_ACTION);
                                    else
                                        objScheduleMembers[i].StatusId = Convert.ToByte(statuss[i]);
                                }
                                else
                                {
                                    objScheduleMembers[i].StatusId = Convert.ToByte(statuss[i]);
                                }



                            objScheduleMembers[i].UpdatedBy = Convert.ToInt32(objAppointment.userid);
                            objScheduleMembers[i].UpdatedDate = date1;

                            objScheduleMembers[i].Reason = "";

                            // Checks that the member can book this session and fills htOut with
                            // the product and usage counts read below. On failure the transaction
                            // is rolled back and the reason is returned, so no row written earlier
                            // is kept.
                            if (!objSchedulebll.IsSessionAvailable(objScheduleMembers[i].MemberId, ref htOut, ref message))
                            {
                                tran1.Rollback();
                                    return new { result = false, message = message };


                            }


                            // These casts need htOut to hold these keys with these exact types, or
                            // they throw and the catch rethrows.
                            objScheduleMembers[i].MemberProductInfoId = (int)htOut["MemberProductinfoId"];

                            objScheduleMembers[i].UnChargeablenoShow = (short)htOut["UnChargeablenoShow"];
                            objScheduleMembers[i].Used = (bool)htOut["Used"];
                            objScheduleMembers[i].TotalUsed = (short)htOut["TotalUsed"];
                            // Counts this booking, so a member with 3 earlier bookings is saved
                            // with 4.
                            objScheduleMembers[i].TotalBooked = (short)(1 + (short)htOut["TotalBooked"]);
                            objScheduleMembers[i].TotalNoShow = (short)htOut["TotalNoShow"];


                            // Marks this member row as the latest row for the member.
                            objScheduleMembers[i].IsLatest = true;
                            objScheduleMembers[i].TrackMode = TrackMode;
                            objScheduleMembers[i].MachineId = null;
                            objScheduleMembers[i].ClassSubtype = objSchedulebll.ClassSubtype;
                            objScheduleMembers[i].ClassSubId = objSchedulebll.ClassSubId;
                            objScheduleMembers[i].Description = objSchedulebll.Description;
                            objScheduleMembers[i].vGuid = vGuid;
                            objScheduleMembers[i].MAXCapacity = objSchedulebll.MAXCapacity;
                            objScheduleMembers[i].MAXWaitList = objSchedulebll.MAXWaitList;
                            objScheduleMembers[i].RecordType = objSchedulebll.RecordType;
                            objScheduleMembers[i].IsRecurring = objSchedulebll.IsRecurring;
                            objScheduleMembers[i].SessionNature = objSchedulebll.SessionNature;
                            objScheduleMembers[i].ClassStatus = objSchedulebll.ClassStatus;

                        }
                        objSchedulebll.ScheduleMembers = objScheduleMembers;
                        // Writes all member rows on the same transaction as the schedule and host
                        // rows.
                        xref_scheduleid = (int)objSchedulebll.ScheduleXRef_Members_Insert();
                    }
                }

                // With sessionowner "auto" the transaction commits only if the auto assignment
                // touched at least one row; otherwise everything is rolled back and the method
                // reports failure. A null sessionowner throws here.
                if ((sessionowner.ToLower() == "auto"))
                {
                    int answer = 0;


                    // Passes the tenant, purpose, the local RoomId of 0 and the host id; the
                    // number returned decides below whether to commit.
                    answer = Apppointmenttrainer.updateautoappointwiththime(Convert.ToInt32(objSchedulebll.TenantId), Convert.ToInt32(objSchedulebll.PurposeId), (int)RoomId, (int)HostUserId, objAppointment.userid, "Create", date1, tran1);
                    if (answer > 0)
                    {
                        tran1.Commit();
                    }
                    else
                    {
                        tran1.Rollback();
                        return new { result = false, message = "Appointment could not be assigned." };
                    }

                }
                else
                {
                    // Any sessionowner other than "auto", ignoring case, commits with no
                    // assignment step.
                    tran1.Commit();
                }
                // These updates run after the commit, without the transaction, so if one of them
                // throws, the saved schedule stays in place and the catch rethrows.
                if (objSchedulebll.IsRecurring)
                {
                    objSchedulebll.vGuid = vGuid;
                    objSchedulebll.RepeatSummary_update();
                }

                objSchedulebll.vGuid = vGuid;
                objSchedulebll.Schedule_LiveData_Update();                

                // updatenow decides whether the new ScheduleId is included in the success result.
                if(updatenow)
                    return new { result = true, message = "Data saved successfully.", ScheduleId = ScheduleId, IS_RANDAM = true };
                else
                    return new { result = true, message = "Data saved successfully.", IS_RANDAM = false };

               
            }
            catch
            {
                // The transaction is disposed here and again in finally before the exception goes
                // on to the caller.
                if (tran1 != null)
                {
                    if (tran1 != null) tran1.Dispose();
                }
                throw;

            }
            finally
            {
                // Runs on every path, including early returns, so the transaction is always
                // disposed once the method ends.
                if (tran1 != null)
                {
                    if (tran1 != null) tran1.Dispose();
                }
            }

        }

        /// <summary>
        /// Sets Room_Overlapping or Trainer_Overlapping when the given times on any of Dates clash
        /// with a booking returned by the availability read. strDates is overwritten each time a
        /// clash is found. The flags are only ever set to true, so the caller should start them at
        /// false.
        /// </summary>
        private static void CheckRoom_TrainerAvailability(string[] Dates, int tenantId, int HostUserId, int? roomid, string starttime, string endtime, long? xref_ScheduleId, ref bool Room_Overlapping, ref bool Trainer_Overlapping, ref string strDates)
        {
            MySqlParameter[] param = new MySqlParameter[6];
            // The query range runs from the first to the last entry of Dates, which must parse as
            // dates.
            param[0] = new MySqlParameter("@StartDate", Convert.ToDateTime(Dates[0]));
            param[1] = new MySqlParameter("@EndDate", Convert.ToDateTime(Dates[Dates.Length - 1]));
            param[2] = new MySqlParameter("@Roomid", roomid);
            param[3] = new MySqlParameter("@HostuserId", HostUserId);
            param[4] = new MySqlParameter("@TenantId", tenantId);
            // -1 is sent as NULL, so no existing schedule is left out of the clash search.
            param[5] = new MySqlParameter("@xref_ScheduleId", (xref_ScheduleId == -1 ? DBNull.Value : (object)xref_ScheduleId));
            DataSet ds = new DataSet();
            try
            {
                ds = ScheduleBLL.RoomTrainerAvailability(param);
                DateTime InputStartD;
                DateTime InputEndD;
                DateTime OStartD;
                DateTime OEndD;
                DataTable dt = new DataTable();
                if (ds.Tables.Count > 0)
                {
                    // Room bookings come from the first table and are checked only for a room id
                    // above zero; a null or 0 room skips this check.
                    if (roomid > 0)
                    {
                        dt = ds.Tables[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            for (int j = 0; j < Dates.Length; j++)
                            {

                                InputStartD = Convert.ToDateTime(JSONConversion.assignString(Dates[j]) + " " + JSONConversion.assignString(starttime));
                                InputEndD = Convert.ToDateTime(JSONConversion.assignString(Dates[j]) + " " + JSONConversion.assignString(endtime));
                                OStartD = Convert.ToDateTime(dt.Rows[i]["StartDate"]);
                                OEndD = Convert.ToDateTime(dt.Rows[i]["EndDate"]);
                                // Two ranges clash unless one ends at or before the other starts.
                                // Example: new 10:00 to 11:00 and existing 11:00 to 12:00 do not
                                // clash, while existing 10:30 to 11:30 does.
                                if (InputEndD <= OStartD) { }
                                else if (InputStartD >= OEndD) { }
                                else
                                {
                                    Room_Overlapping = true;
                                    strDates = JSONConversion.assignString(Dates[j]) + " between " + starttime + " and " + endtime;

                                    // After the first clash the inner loop stops and the outer
                                    // check ends the row loop, so strDates names the first
                                    // clashing date found.
                                    break;
                                }
                            }
                            if (Room_Overlapping)
                            {
                                break;
                            }
                        }
                    }
                    // Trainer bookings come from the second table and are always checked.
                    dt = ds.Tables[1];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int j = 0; j < Dates.Length; j++)
                        {

                            InputStartD = Convert.ToDateTime(JSONConversion.assignString(Dates[j]) + " " + JSONConversion.assignString(starttime));
                            InputEndD = Convert.ToDateTime(JSONConversion.assignString(Dates[j]) + " " + JSONConversion.assignString(endtime));
                            // The trainer check trims one minute from each end of the new range.
                            // Example: new 10:00 to 11:00 becomes 10:01 to 10:59, so an existing
                            // booking from 10:59 to 12:00 is not counted as a clash.
                            InputStartD = InputStartD.AddMinutes(1);
                            InputEndD = InputEndD.AddMinutes(-1);
                            OStartD = Convert.ToDateTime(dt.Rows[i]["StartDate"]);
                            OEndD = Convert.ToDateTime(dt.Rows[i]["EndDate"]);
                            if (InputEndD <= OStartD) { }
                            else if (InputStartD >= OEndD) { }
                            else
                            {
                                Trainer_Overlapping = true;
                                strDates = JSONConversion.assignString(Dates[j]) + " between " + starttime + " and " + endtime;

                                break;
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

    }
}
