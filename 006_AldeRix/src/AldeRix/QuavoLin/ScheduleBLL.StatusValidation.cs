/*
 * Checks whether a member's appointment may move between the Booked, Attended, No Show and
 * Cancelled states, and keeps the member's session counters in step when it may.
 * Schedule_MemberAppointmentStatus_getValues sends the request to a lighter validator when the
 * member has no product info id, and otherwise to the full validator, which also checks membership
 * status and adjusts the counters passed by reference. Both validators first apply the logged-in
 * user's template rights, then the appointment owner, date and commission rules, then the
 * transition table. The delay payment methods reload a schedule, re-run session availability for
 * its members and save refreshed counters in a new transaction. The last methods are thin builders
 * over ScheduleDAL.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using AldeRix.CylaRio;
using AldeRix.QuavoLin.Helper;
using System.Data;
using System.Text;
using System.Net.Mail;
using PRITANIX;

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        /// <summary>
        /// Used when the member has no product info id: applies the same rights and date rules as
        /// the full validator but only sets Used and never touches the counters it receives by
        /// reference. Returns true only for an allowed transition; on rejection msg holds the
        /// reason. A transition no branch matches, such as Booked to Booked, returns false with msg
        /// unchanged, and the caller then supplies a generic message.
        /// </summary>
        private bool Schedule_ValidateMemberAppointmentStatusUpdate_UnPaid(
            byte oldappointmentstatus,
            byte newappointmentstatus,
            string timezone,
            DateTimeOffset StartDate,
            int AppointmentWith,
            byte Memberproductstatus,
            ref short UnChargeablenoShow,
            ref bool Used,
            ref short TotalUsed,
            ref short TotalBooked,
            ref short TotalNoShow,
            ref string msg)
        {
            // Each flag starts false, so a right the rights row leaves NULL stays denied.
            bool toret = false;
            bool canupdateapp = false;
            bool canbackdatdapp = false;
            bool canupdatenoshow = false;
            bool cantakeapp = false;


            // Sets the user's language before any localized message is looked up below.
            Common.getUserLanguage(UserLanguage);

            // Replaces a null user name with an empty one so the Trim and ToLower in the admin
            // check below cannot throw.
            if (string.IsNullOrEmpty(LoggedInUserName))
                LoggedInUserName = "";

            // The using block disposes the reader on every path, including the early return when
            // it has no rows.
            using (MySqlDataReader dr = Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId((GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param())))
            {
                // With no rights rows the method stops here even for the admin user, because the
                // admin test runs only inside the read loop.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // The user named admin gets all four rights whatever the row holds; this
                        // branch does not break, so the loop reads every row and sets the same
                        // flags each time.
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            canupdateapp = true;
                            canbackdatdapp = true;
                            canupdatenoshow = true;
                            cantakeapp = true;
                        }
                        else
                        {
                            // Only the exact value edit anybody, compared after trimming and
                            // lowercasing, grants editing of other users' appointments; any other
                            // value leaves canupdateapp false.
                            if (!dr["User_appointmentsrights"].Equals(DBNull.Value))
                            {
                                if (Convert.ToString(dr["User_appointmentsrights"]).Trim().ToLower() == "edit anybody")
                                {
                                    // full access rights
                                    canupdateapp = true;
                                }
                            }

                            // The three bit columns are cast straight to bool and read only when
                            // not NULL.
                            if (!dr["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                                canbackdatdapp = (bool)dr["CreateEditBackDatedAppointments"];

                            if (!dr["ChangeStatusOfNoShow"].Equals(DBNull.Value))
                                canupdatenoshow = (bool)dr["ChangeStatusOfNoShow"];

                            if (!dr["CantakeAppointment"].Equals(DBNull.Value))
                                cantakeapp = (bool)dr["CantakeAppointment"];

                            // A non-admin user takes rights from the first row only.
                            break;
                        }

                    }
                }
                else
                {
                    // API callers get the plain English text; web callers get the same text looked
                    // up as a local resource of the current page, with the English string as the
                    // key.
                    if (isapirequest)
                    {
                        msg = "You do not have access to template rights.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");                    
                    }
                    return toret;
                }
            }

            // Editing an appointment held by another user needs the edit anybody right. This runs
            // before the empty owner check, so a user without that right who sends AppointmentWith
            // 0 sees this message first.
            if (LoggedInUser != AppointmentWith)
            {
                if (!canupdateapp)
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! you do not have the rights to edit appointment of other users.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to edit appointment of other users.");                    
                    }
                    return toret;
                }
            }


            // An owner id of 0 is accepted only when TrackMode, trimmed and lowercased, equals
            // deamon as spelled here.
            if (AppointmentWith == (int)0 && Convert.ToString(this.TrackMode).Trim().ToLower()!="deamon")
            {
                msg = "Please select Appointment with.";
                return toret;
            }

            // Any change with Attended or No Show on either side needs the no-show right, so No
            // Show to Cancelled is refused without it even though Cancelled is neither of those
            // states.
            if (oldappointmentstatus == Constants.AppointmentStatus.Attended || oldappointmentstatus == Constants.AppointmentStatus.NoShow || newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
            {
                if (!canupdatenoshow)
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! You do not have access to mark session as Attended or No Show.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You do not have access to mark session as Attended or No Show.");                    
                    }
                    return toret;
                }
            }

            // A cancelled appointment is final; every change away from Cancelled is rejected
            // before the date and transition rules.
            if (oldappointmentstatus == Constants.AppointmentStatus.Cancelled)
            {
                if (isapirequest)
                {
                    msg = "Sorry!You cannot update a cancelled appointment. Please create a new Appointment.";
                }
                else
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry!You cannot update a cancelled appointment. Please create a new Appointment."); 
                }
                return toret;
            }

            // Compares calendar dates only: a start on an earlier day than today in the given time
            // zone counts as backdated and needs the backdate right. The else-if then compares
            // clock times without offsets, so with now at 10:00, a start today at 15:00 counts as
            // future, while one today at 09:00 falls to the empty today branch with no date
            // restriction.
            if (DateTimeOffset.Compare(StartDate.Date, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).Date) < 0)
            {
                if (!canbackdatdapp)
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! you do not have access to create or update backdated appointments.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have access to create or update backdated appointments.");                    
                    }
                    return toret;
                }
            }
            else if (DateTime.Compare(StartDate.DateTime, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).DateTime) > 0)
            {
                // futuredatd
                if (newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    // Attended and No Show describe a session that has happened, so a future start
                    // may only become Booked or Cancelled here.
                    if (isapirequest)
                    {
                        msg = "Sorry! You cannot mark future appointment as Attended or No Show.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You cannot mark future appointment as Attended or No Show.");                    
                    }
                    return toret;
                }
            }
            else
            {
                // todays date
            }

            // Transition table. From Booked, Cancelled and No Show leave Used false and Attended
            // sets it true; Booked to Booked matches nothing and returns false.
            if (oldappointmentstatus == Constants.AppointmentStatus.Booked)
            {
                if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    toret = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended)
                {
                    Used = true;
                    toret = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    Used = false;
                    toret = true;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Attended)
            {
                // From Attended, only Booked (No Action) or Cancelled are accepted and both clear
                // Used; a repeated Attended is rejected with the message.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked)
                {
                    Used = false;
                    toret = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    toret = true;
                }
                else
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! The status for this appointment can only be changed to No Action or Cancelled.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to No Action or Cancelled.");                    
                    }
                    return toret;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.NoShow)
            {
                // No Show follows the same rule as Attended; there is no commission check on this
                // path.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked)
                {
                    Used = false;
                    toret = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    toret = true;
                }
                else
                {
                    if (isapirequest)
                    {
                        msg = " Sorry! The status for this appointment can only be changed to No Action or Cancelled.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to No Action or Cancelled.");                    
                    }
                    return toret;
                }
            }

            // Reached with true after an accepted transition, or with false when no rule matched
            // and msg is still empty.
            return toret;
        }

        /// <summary>
        /// Full validator for members with a product info id. It runs the same rights, owner, date
        /// and cancelled checks as the unpaid validator, then checks commission and membership
        /// status and adjusts TotalUsed, TotalBooked and TotalNoShow by reference. The incoming
        /// Used value tells a No Show whether it had been charged. OrgXREF_ScheduleId is received
        /// but not read here.
        /// </summary>
        private bool Schedule_ValidateMemberAppointmentStatusUpdate(
            byte oldappointmentstatus,
            byte newappointmentstatus,
            string timezone,
            DateTimeOffset StartDate,
            int AppointmentWith,
            byte Memberproductstatus,
            bool CommissionPaid,
            long OrgXREF_ScheduleId,
            long OtherXREF_ScheduleId,
            ref short UnChargeablenoShow,
            ref bool Used,
            ref short TotalUsed,
            ref short TotalBooked,
            ref short TotalNoShow,
            ref string msg)
        {
            // Each right starts false, as in the unpaid validator, so a NULL column leaves it
            // denied.
            bool toret = false;
            bool canupdateapp = false;
            bool canbackdatdapp = false;
            bool canupdatenoshow = false;
            bool cantakeapp = false;


            Common.getUserLanguage(UserLanguage);

            if (string.IsNullOrEmpty(LoggedInUserName))
                LoggedInUserName = "";

            // The rights lookup, admin override and first-row rule below match the unpaid
            // validator line for line.
            using (MySqlDataReader dr = Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId((GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param())))
            {
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            canupdateapp = true;
                            canbackdatdapp = true;
                            canupdatenoshow = true;
                            cantakeapp = true;
                        }
                        else
                        {
                            if (!dr["User_appointmentsrights"].Equals(DBNull.Value))
                            {
                                if (Convert.ToString(dr["User_appointmentsrights"]).Trim().ToLower() == "edit anybody")
                                {
                                    // full access rights
                                    canupdateapp = true;
                                }
                            }

                            if (!dr["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                                canbackdatdapp = (bool)dr["CreateEditBackDatedAppointments"];

                            if (!dr["ChangeStatusOfNoShow"].Equals(DBNull.Value))
                                canupdatenoshow = (bool)dr["ChangeStatusOfNoShow"];

                            if (!dr["CantakeAppointment"].Equals(DBNull.Value))
                                cantakeapp = (bool)dr["CantakeAppointment"];

                            break;
                        }

                    }
                }
                else
                {
                    // A user with no rights rows is stopped here, before any owner, date or status
                    // rule applies.
                    if (isapirequest)
                    {
                        msg = "You do not have access to template rights.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");                    
                    }
                    return toret;
                }
            }

            // Editing another user's appointment needs the edit anybody right or the admin name.
            if (LoggedInUser != AppointmentWith)
            {
                if (!canupdateapp)
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! you do not have the rights to edit appointment of other users.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to edit appointment of other users.");                    
                    }
                    return toret;
                }
            }


            // Unlike the unpaid validator, this message is localized for web callers.
            if (AppointmentWith == (int)0 && Convert.ToString(this.TrackMode).Trim().ToLower()!="deamon")
            {
                if (isapirequest)
                {
                    msg = "Please select Appointment with.";
                }
                else
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Please select Appointment with.");                    
                }
                return toret;
            }

            // Changes touching Attended or No Show on either side need the no-show right.
            if (oldappointmentstatus == Constants.AppointmentStatus.Attended || oldappointmentstatus == Constants.AppointmentStatus.NoShow || newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
            {
                if (!canupdatenoshow)
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! You do not have access to mark session as Attended or No Show.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You do not have access to mark session as Attended or No Show.");                    
                    }
                    return toret;
                }
            }

            // Cancelled is final here too, so the counters below never see a transition out of
            // Cancelled.
            if (oldappointmentstatus == Constants.AppointmentStatus.Cancelled)
            {
                if (isapirequest)
                {
                    msg = "Sorry!You cannot update a cancelled appointment. Please create a new Appointment.";
                }
                else
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry!You cannot update a cancelled appointment. Please create a new Appointment.");                    
                }
                return toret;
            }

            // Same date split as the unpaid validator: an earlier calendar day needs the backdate
            // right, a later clock time forbids Attended and No Show, and an earlier time today
            // has no date restriction.
            if (DateTimeOffset.Compare(StartDate.Date, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).Date) < 0)
            {
                if (!canbackdatdapp)
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! you do not have access to create or update backdated appointments.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have access to create or update backdated appointments.");
                    }
                    return toret;
                }
            }
            else if (DateTime.Compare(StartDate.DateTime, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).DateTime) > 0)
            {
                // futuredatd
                if (newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    if (isapirequest)
                    {
                        msg = "Sorry! You cannot mark future appointment as Attended or No Show.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You cannot mark future appointment as Attended or No Show.");
                    }
                    return toret;
                }
            }
            else
            {
                // todays date
            }
            
            // Every accepted change from Booked below first needs a valid membership status.
            if (oldappointmentstatus == Constants.AppointmentStatus.Booked)
            {
                if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    // Cancelling a booking is the only change that also accepts a membership
                    // status of 0; Attended and No Show require one of the four named statuses.
                    if (Memberproductstatus == (byte)MemberProductStatus.Active ||
                        Memberproductstatus == (byte)MemberProductStatus.InFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.AdvanceFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.EndOfSession ||
                        Memberproductstatus == 0)
                    {
                        // Cancelling frees the booked session, so one is taken off TotalBooked.
                        // Example: TotalBooked 3 becomes 2.
                        TotalBooked--;
                        Used = false;
                        toret = true;
                    }
                    else
                    {
                        if (isapirequest)
                        {
                            msg = "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.";
                        }
                        else
                        {
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.");                    
                        }
                        return toret;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended)
                {
                    // With status 0 this test fails, so Booked to Attended is refused with the
                    // membership message.
                    if (Memberproductstatus == (byte)MemberProductStatus.Active ||
                        Memberproductstatus == (byte)MemberProductStatus.InFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.AdvanceFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.EndOfSession)
                    {
                        Used = true;
                        TotalUsed++;
                        toret = true;
                    }
                    else
                    {
                        if (isapirequest)
                        {
                            msg = "Sorry! The client does not have a valid membership in order to update the appointment status to Attended.";
                        }
                        else
                        {
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Attended.");                    
                        }
                        return toret;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    // A No Show is charged or free depending on how many free no-shows remain.
                    if (Memberproductstatus == (byte)MemberProductStatus.Active ||
                        Memberproductstatus == (byte)MemberProductStatus.InFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.AdvanceFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.EndOfSession)
                    {
                        // While the free allowance UnChargeablenoShow is above the no-shows
                        // already counted, the booking is released instead of charged. Example:
                        // allowance 2 and TotalNoShow 1 gives 2 > 1, so TotalBooked drops and Used
                        // stays false; TotalNoShow then becomes 2, so the next No Show gives 2 >
                        // 2, false, and is charged.
                        if (UnChargeablenoShow > TotalNoShow)
                        {
                            TotalBooked--;
                            Used = false;
                        }
                        else
                        {
                            // A charged No Show counts as a used session, as Attended does.
                            TotalUsed++;
                            Used = true;
                        }

                        // Counted for free and charged no-shows alike, so the allowance test sees
                        // every earlier No Show.
                        TotalNoShow++;

                        toret = true;
                    }
                    else
                    {
                        if (isapirequest)
                        {
                            msg = "Sorry! The client does not have a valid membership in order to update the appointment status to No Show.";
                        }
                        else
                        {
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to No Show.");                    
                        }
                        return toret;
                    }
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Attended)
            {
                // From Attended, No Action and Cancelled both need a valid membership status, and
                // any other target is rejected.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked)
                {
                    if (Memberproductstatus == (byte)MemberProductStatus.Active ||
                        Memberproductstatus == (byte)MemberProductStatus.InFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.AdvanceFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.EndOfSession)
                    {
                        // Undoes the use counted when the session was marked Attended, while the
                        // booking stays counted.
                        TotalUsed--;
                        Used = false;
                        toret = true;
                    }
                    else
                    {
                        if (isapirequest)
                        {
                            msg = "Sorry! The client does not have a valid membership in order to update the appointment status to No Action.";
                        }
                        else
                        {
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to No Action.");                    
                        }
                        return toret;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    if (Memberproductstatus == (byte)MemberProductStatus.Active ||
                        Memberproductstatus == (byte)MemberProductStatus.InFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.AdvanceFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.EndOfSession)
                    {
                        // Cancelling an attended session removes both the use and the booking.
                        // Example: TotalUsed 5 and TotalBooked 6 become 4 and 5.
                        TotalUsed--;
                        TotalBooked--;
                        Used = false;
                        toret = true;
                    }
                    else
                    {
                        if (isapirequest)
                        {
                            msg = "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.";
                        }
                        else
                        {
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.");                    
                        }
                        return toret;
                    }
                }
                else
                {
                    // Reached for Attended to Attended or No Show; no counter has been changed at
                    // this point.
                    if (isapirequest)
                    {
                        msg = "Sorry! The status for this appointment can only be changed to No Action or Cancelled.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to No Action or Cancelled.");                    
                    }
                    return toret;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.NoShow)
            {
                // A paid commission blocks every change away from No Show, checked before the
                // target status, so even an invalid target gets this message.
                if (CommissionPaid)
                {
                    if (isapirequest)
                    {
                        msg = "Please reverse commission for at least one No Show appointment in order to cancel this appointment.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Please reverse commission for at least one No Show appointment in order to cancel this appointment.");
                    }
                    return toret;
                }

                // Leaving No Show reverses what the earlier No Show did, read from the incoming
                // Used flag: false means the free branch, which released the booking, and true
                // means the charged branch, which counted a use.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked)
                {
                    if (Memberproductstatus == (byte)MemberProductStatus.Active ||
                        Memberproductstatus == (byte)MemberProductStatus.InFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.AdvanceFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.EndOfSession)
                    {
                        // Removes the no-show counted when the appointment was marked No Show.
                        TotalNoShow--;
                        // A free no-show had released its booking, so returning to No Action books
                        // it again. Example: Used false with a non-positive other schedule id
                        // turns TotalBooked 2 into 3 and leaves TotalUsed alone.
                        if (!Used && OtherXREF_ScheduleId <= 0)
                        {
                            TotalBooked++;
                        }
                        // A charged no-show had counted a use, so returning to No Action takes it
                        // off while TotalBooked stays.
                        if (Used)
                        {
                            TotalUsed--;
                        }
                        else
                        {
                            // A positive other schedule id also takes a use off when Used is
                            // false.
                            if (OtherXREF_ScheduleId > 0)
                            {
                                TotalUsed--;
                            }
                        }

                        // Used is cleared for every accepted return to No Action.
                        Used = false;
                        toret = true;
                    }
                    else
                    {
                        if (isapirequest)
                        {
                            msg = "Sorry! The client does not have a valid membership in order to update the appointment status to No Action.";
                        }
                        else
                        {
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to No Action.");                    
                        }
                        return toret;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    // Cancelling a No Show needs a valid membership status, like the other
                    // changes.
                    if (Memberproductstatus == (byte)MemberProductStatus.Active ||
                        Memberproductstatus == (byte)MemberProductStatus.InFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.AdvanceFreeze ||
                        Memberproductstatus == (byte)MemberProductStatus.EndOfSession)
                    {
                        // The no-show count drops for cancellation just as for a return to No
                        // Action.
                        TotalNoShow--;
                        // A free no-show had already released its booking, so only a charged one,
                        // or one with a positive other schedule id, takes the booking off here.
                        // Example: Used true turns TotalBooked 4 into 3 and TotalUsed 2 into 1.
                        if (Used || OtherXREF_ScheduleId > 0)
                        {
                            TotalBooked--;
                        }
                        // The use counted by a charged no-show is removed on cancellation as well.
                        if (Used)
                        {
                            TotalUsed--;
                        }
                        else
                        {
                            if (OtherXREF_ScheduleId > 0)
                            {
                                TotalUsed--;
                            }
                        }

                        // Cancelled leaves the session unused whichever branch ran above.
                        Used = false;
                        toret = true;
                    }
                    else
                    {
                        if (isapirequest)
                        {
                            msg = "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.";
                        }
                        else
                        {
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.");                    
                        }
                        return toret;
                    }
                }
                else
                {
                    // Reached for No Show to No Show or Attended after the commission check has
                    // passed.
                    if (isapirequest)
                    {
                        msg = "Sorry! The status for this appointment can only be changed to No Action or Cancelled.";
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to No Action or Cancelled.");                    
                    }
                    return toret;
                }
            }

            // Only the accepted transitions set toret, so an unmatched pair such as Booked to
            // Booked ends here false with msg empty.
            return toret;
        }

        /// <summary>
        /// Rechecks session availability for every member of one schedule and saves refreshed
        /// product and counter values. Returns a Hashtable with success and message keys and
        /// reports failures through it, not by throwing.
        /// </summary>
        public Hashtable ValidateDelayPaymentAppointmentCreation(long XREF_ScheduleId)
        {
            string msg = "";
            Hashtable Result = new Hashtable();
            Hashtable memberPdfDetails = new Hashtable();
            Common.getUserLanguage(UserLanguage);

            try
            {
                // A fresh ScheduleBLL holds the reloaded schedule, so this instance's own fields
                // are left as they were.
                ScheduleBLL sch = new ScheduleBLL();
                // Set before the load and the availability checks below run on this instance.
                sch.ValidateDelayPaymentCreation = false;
                sch.XREF_ScheduleId = XREF_ScheduleId;
                // Reuses this instance's transaction for the read; the save below opens its own.
                sch.tran = tran;
                // Loads the schedule by XREF_ScheduleId; its fields are then copied one by one
                // onto sch.
                Schedule m = sch.Schedule_GetByXREF_ScheduleId();
                sch.XREF_ScheduleId = m.XREF_ScheduleId;
                sch.ScheduleId = m.ScheduleId;
                sch.HostUserId = m.HostUserId;
                sch.PurposeId = m.PurposeId;
                sch.PurposeName = m.PurposeName;
                sch.StartDate = m.StartDate;
                sch.EndDate = m.EndDate;
                sch.IsSchedule = m.IsSchedule;
                sch.IsAllDay = m.IsAllDay;
                sch.guid = m.guid;
                sch.Title = m.Title;
                sch.CancellationReason = m.CancellationReason;
                sch.Comments = m.Comments;
                sch.CompanyId = m.CompanyId;
                sch.IsMember = m.IsMember;
                sch.TenantId = m.TenantId;
                sch.TenantName = m.TenantName;
                sch.RoomId = m.RoomId;
                sch.RoomName = m.RoomName;
                // A room named Select, in any case, is treated as no room and cleared. RoomName
                // must be non-null here, or ToString throws and the catch returns the exception
                // text.
                if (sch.RoomName.ToString().ToLower() == "select")
                {
                    sch.RoomId = null;
                    sch.RoomName = null;
                }
                sch.TrackMode = m.TrackMode;
                // MachineId is cleared rather than copied.
                sch.MachineId = null;

                // Changes below are made to the member objects of this array in place.
                ScheduleXRef_Members[] memblist = m.ScheduleMembers;
                bool MemberProductInfoIdUpdated = false;
                // memberPdfDetails and msg are shared across loop passes, so each pass reads
                // whatever IsSessionAvailable last wrote into them.
                for (short i2 = 0; i2 <= memblist.Length - 1; i2++)
                {
                    // Fills memberPdfDetails with the member's product and counter values and
                    // returns false with msg when no session can be given.
                    if (!sch.IsSessionAvailable(memblist[i2].MemberId, ref memberPdfDetails, ref msg))
                    {
                        // A fully booked purpose, compared case-insensitively, is tolerated and
                        // the loop goes on to copy the details; any other failure ends the whole
                        // call with success false and that message.
                        if (msg.ToLower() != "sorry! all available appointments for this purpose have been booked.")
                        {
                            Result.Add("success", false);
                            Result.Add("message", msg);
                            return Result;
                        }
                    }
                    // A product info id of -1 marks a member not yet linked to a product; only
                    // such a member makes the save below happen.
                    if (memblist[i2].MemberProductInfoId == -1)
                    {
                        MemberProductInfoIdUpdated = true;
                    }
                    // Casts assume the keys exist with these exact types; a missing key or other
                    // type throws and the catch reports it.
                    memblist[i2].MemberProductInfoId = (int)memberPdfDetails["MemberProductinfoId"];
                    memblist[i2].UnChargeablenoShow = (Int16)memberPdfDetails["UnChargeablenoShow"];
                    memblist[i2].Used = (bool)memberPdfDetails["Used"];
                    memblist[i2].TotalUsed = (Int16)memberPdfDetails["TotalUsed"];
                    // Adds this appointment to the booked total. Example: TotalBooked 4 from the
                    // lookup is stored as 5.
                    memblist[i2].TotalBooked = (Int16)(1 + (Int16)memberPdfDetails["TotalBooked"]);
                    memblist[i2].TotalNoShow = (Int16)memberPdfDetails["TotalNoShow"];
                    // Each processed member is flagged as the latest row and stamped with the
                    // current time.
                    memblist[i2].IsLatest = true;
                    memblist[i2].UpdatedDate = DateTimeOffset.Now;
                }

                // The updated array is attached to sch, which the save below writes.
                sch.ScheduleMembers = memblist;

                // When no member had -1, nothing is written and the refreshed values stay in
                // memory only, yet success is still returned.
                if (MemberProductInfoIdUpdated)
                {
                    // A new local transaction, separate from the field used for the read, is
                    // opened for the update and committed right after it.
                    MySqlTransaction tran = DataProvider.GetTransaction();
                    sch.tran = tran;
                    var save = sch.ScheduleXRef_Members_Update();
                    tran.Commit();
                }
                Result.Add("success", true);
                Result.Add("message", "Data saved successfully.");
                return Result;
            }
            catch (Exception ex)
            {
                // Single and double quotes are removed from the full exception text, stack trace
                // included, before it is returned as the message.
                Result.Add("success", false);
                Result.Add("message", ex.ToString().Replace("'", "").Replace("\"", ""));
                return Result;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Same as the overload above, but only the member whose MemberId matches
        /// MemberIdtobeValidated is rechecked and can be saved.
        /// </summary>
        public Hashtable ValidateDelayPaymentAppointmentCreation(long XREF_ScheduleId, int MemberIdtobeValidated)
        {
            string msg = "";
            Hashtable Result = new Hashtable();
            Hashtable memberPdfDetails = new Hashtable();
            try
            {
                ScheduleBLL sch = new ScheduleBLL();
                sch.ValidateDelayPaymentCreation = false;
                sch.XREF_ScheduleId = XREF_ScheduleId;
                sch.tran = tran;
                // Loaded through this instance's transaction, as in the overload above.
                Schedule m = sch.Schedule_GetByXREF_ScheduleId();
                sch.XREF_ScheduleId = m.XREF_ScheduleId;
                sch.ScheduleId = m.ScheduleId;
                sch.HostUserId = m.HostUserId;
                sch.PurposeId = m.PurposeId;
                sch.PurposeName = m.PurposeName;
                sch.StartDate = m.StartDate;
                sch.EndDate = m.EndDate;
                sch.IsSchedule = m.IsSchedule;
                sch.IsAllDay = m.IsAllDay;
                sch.guid = m.guid;
                sch.Title = m.Title;
                sch.CancellationReason = m.CancellationReason;
                sch.Comments = m.Comments;
                sch.CompanyId = m.CompanyId;
                sch.IsMember = m.IsMember;
                sch.TenantId = m.TenantId;
                sch.TenantName = m.TenantName;
                sch.RoomId = m.RoomId;
                sch.RoomName = m.RoomName;
                if (sch.RoomName.ToString().ToLower() == "select")
                {
                    sch.RoomId = null;
                    sch.RoomName = null;
                }
                sch.TrackMode = m.TrackMode;
                sch.MachineId = null;
                ScheduleXRef_Members[] memblist;
                // Takes the first member with that id; with no match the element is null, reading
                // its MemberId below throws, and the catch returns success false.
                var tempMemblist = m.ScheduleMembers.Where(i => i.MemberId == MemberIdtobeValidated).FirstOrDefault();
                // A one-element array lets the loop and the save run unchanged for a single
                // member.
                memblist = new ScheduleXRef_Members[1];
                memblist[0] = tempMemblist;
                bool MemberProductInfoIdUpdated = false;
                // One pass at most; the fully booked tolerance and the copy rules match the
                // overload above, TotalBooked again gaining one.
                for (short i2 = 0; i2 <= memblist.Length - 1; i2++)
                {
                    if (!sch.IsSessionAvailable(memblist[i2].MemberId, ref memberPdfDetails, ref msg))
                    {
                        if (msg.ToLower() != "sorry! all available appointments for this purpose have been booked.")
                        {
                            Result.Add("success", false);
                            Result.Add("message", msg);
                            return Result;
                        }
                    }
                    if (memblist[i2].MemberProductInfoId == -1)
                    {
                        MemberProductInfoIdUpdated = true;
                    }
                    memblist[i2].MemberProductInfoId = (int)memberPdfDetails["MemberProductinfoId"];
                    memblist[i2].UnChargeablenoShow = (Int16)memberPdfDetails["UnChargeablenoShow"];
                    memblist[i2].Used = (bool)memberPdfDetails["Used"];
                    memblist[i2].TotalUsed = (Int16)memberPdfDetails["TotalUsed"];
                    memblist[i2].TotalBooked = (Int16)(1 + (Int16)memberPdfDetails["TotalBooked"]);
                    memblist[i2].TotalNoShow = (Int16)memberPdfDetails["TotalNoShow"];
                    memblist[i2].IsLatest = true;
                    memblist[i2].UpdatedDate = DateTimeOffset.Now;
                }
                sch.ScheduleMembers = memblist;
                // Saved only when that member's product info id was -1, in a new transaction
                // committed at once.
                if (MemberProductInfoIdUpdated)
                {
                    MySqlTransaction tran = DataProvider.GetTransaction();
                    sch.tran = tran;
                    var save = sch.ScheduleXRef_Members_Update();
                    tran.Commit();
                }
                Result.Add("success", true);
                Result.Add("message", "Data saved successfully.");
                return Result;
            }
            catch (Exception ex)
            {
                // Failure is reported with quote characters removed from the exception text, as
                // above.
                Result.Add("success", false);
                Result.Add("message", ex.ToString().Replace("'", "").Replace("\"", ""));
                return Result;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Builds HTML option elements for a member drop-down from the DAL reader.
        /// </summary>
        public static string Schedule_Calander_FV_GetMemberList(MySqlParameter[] param)
        {
            StringBuilder str = new StringBuilder();
            MySqlDataReader dr = ScheduleDAL.Schedule_Calander_FV_GetMemberList(param);
            // The first entry is always Select with value 0, even when the reader returns no rows.
            str.Append("<option value=" + 0 + ">" + "Select" + "</option>");
            while (dr.Read())
            {
                // Each value is the meco_Commonid column, attribute-encoded; the text is FullName
                // followed by the id in square brackets, both HTML-encoded.
                str.Append("<option value=\"" +
                    HttpUtility.HtmlAttributeEncode(Convert.ToString(dr["meco_Commonid"])) + "\">" + HttpUtility.HtmlEncode(Convert.ToString(dr["FullName"])) + " [" + HttpUtility.HtmlEncode(Convert.ToString(dr["meco_Commonid"])) + "]" + "</option> ");
            }
            // The reader is closed here; an exception while reading leaves it open.
            dr.Close();
            return str.ToString();
        }

        /// <summary>
        /// Entry point for checking a status change. Counters and Used come back through the ref
        /// parameters, and Msg is the only outcome: it is cleared first and left empty when the
        /// change is accepted.
        /// </summary>
        public void Schedule_MemberAppointmentStatus_getValues(
            int MemberId,
            long XREF_ScheduleId,
            byte OldAppointmentStatus,
            byte NewAppointmentStatus,
            int _MemberProductinfoid,
            int AppointmentWith,
            byte MemberProductStatus,
            bool CommissionPaid,
            DateTimeOffset StartDate,
            string timezone,
            ref bool Used,
            ref short UnChargeablenoShow,
            ref short TotalUsed,
            ref short TotalBooked,
            ref short TotalNoShow,
            ref string Msg)
        {
            bool toret = false;
            // This negative value goes to the full validator, so its checks for
            // OtherXREF_ScheduleId above zero do not hold for calls from here.
            long OtherXREF_ScheduleId = -999999;

            Msg = "";

            // A product info id of 0 goes to the validator that leaves the counters untouched; any
            // other id, negative ones included, goes to the full validator.
            if (_MemberProductinfoid == 0)
            {
                toret = Schedule_ValidateMemberAppointmentStatusUpdate_UnPaid(
                  OldAppointmentStatus,
                  NewAppointmentStatus,
                  timezone,
                  StartDate,
                  AppointmentWith,
                  MemberProductStatus,
                  ref UnChargeablenoShow,
                  ref Used,
                  ref TotalUsed,
                  ref TotalBooked,
                  ref TotalNoShow,
                  ref Msg);
            }
            else
            {
                // XREF_ScheduleId is passed in the OrgXREF_ScheduleId position.
                toret = Schedule_ValidateMemberAppointmentStatusUpdate(
                  OldAppointmentStatus,
                  NewAppointmentStatus,
                  timezone,
                  StartDate,
                  AppointmentWith,
                  MemberProductStatus,
                  CommissionPaid,
                  XREF_ScheduleId,
                  OtherXREF_ScheduleId,
                  ref UnChargeablenoShow,
                  ref Used,
                  ref TotalUsed,
                  ref TotalBooked,
                  ref TotalNoShow,
                  ref Msg);
            }
            // Neither validator sets Msg when it accepts, so after this block Msg stays empty for
            // an accepted change and is non-empty for a rejected one.
            if (!toret)
            {
                // A rejection with no reason, such as a transition no rule matches, gets this
                // generic text so callers never see an empty message on failure.
                if (string.IsNullOrEmpty(Msg))
                {
                    Msg = "Unable to read data from server";
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Asks the DAL, inside the caller's transaction, whether manual status changes are barred
        /// for the purpose.
        /// </summary>
        public bool Schedule_IsManualStatusUpdateDisallowed(MySqlTransaction tran, long PurposeId)
        {
            // The id is sent as the single parameter @PurposeId.
            MySqlParameter[] param = new MySqlParameter[1]
            {   
                new MySqlParameter("@PurposeId",PurposeId)
            };

            return ScheduleDAL.Schedule_IsManualStatusUpdateDisallowed(tran, param);
        }

        /// <summary>
        /// Returns the purpose data for one schedule cross reference as an open reader, which the
        /// caller must read and close.
        /// </summary>
        public MySqlDataReader Schedule_Purpose_GetByXref_ScheduleId(long Xref_ScheduleId)
        {
            MySqlParameter[] param = new MySqlParameter[1]
            {         	
                    new MySqlParameter("@XREF_ScheduleId",Xref_ScheduleId)
            };

            // Runs without a transaction, unlike the manual update check above.
            return ScheduleDAL.Schedule_Purpose_GetByXref_ScheduleId(param);
        }

    }
}
