/*
 * Validates a change of class appointment status and writes class status and trainer commission
 * through ScheduleDAL. Both validators share the same gates: a rights lookup for the logged-in
 * user, a check on who the appointment is with, and date checks in the given time zone. They then
 * apply a table of allowed moves from old to new status. The unpaid variant only sets Used. The
 * full variant also checks Memberproductstatus and adjusts the TotalBooked, TotalUsed and
 * TotalNoShow counters, which reach the caller through ref. The validators write nothing to the
 * database; the Update methods build parameter arrays from the class's fields and hand them to
 * ScheduleDAL.
 */
#region NameSpaces
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using AldeRix.VelneVik;
using System.Web;
using AldeRix.QuavoLin.Helper;
#endregion

namespace AldeRix.QuavoLin
{
    public partial class ScheduleBLL : Schedule
    {
        #region Private Methods for updating serviceseanceallocation

        /// <summary>
        /// Checks an old-to-new status move where nothing is charged, and reports through Used
        /// whether the new status consumes the session. It returns true only when every rights and
        /// date gate passes and the pair appears in the transition table below. On a gate failure,
        /// msg carries the localized reason. The counters, UnChargeablenoShow and
        /// Memberproductstatus are not changed on any path of this method.
        /// </summary>
        private bool Class_ValidateMemberAppointmentStatusUpdate_UnPaid(byte oldappointmentstatus, byte newappointmentstatus, string timezone, DateTimeOffset StartDate, int AppointmentWith, byte Memberproductstatus, ref Int16 UnChargeablenoShow, ref bool Used, ref Int16 TotalUsed, ref Int16 TotalBooked, ref Int16 TotalNoShow, ref string msg)
        {
            // Istrue starts false, so each early return taken before a transition branch reports a
            // rejection to the caller.
            bool Istrue = false;
            // The four rights flags default to false. A non-admin user whose row leaves a column
            // NULL therefore keeps that right off.
            bool canEditOtherAppointments = false;
            bool canCreateEditBackDatedAppointments = false;
            bool canChangeStatusOfNoShow = false;
            bool canTakeAppointments = false;
            // Turning null into "" lets the Trim and ToLower comparison inside the loop run
            // without a separate null check.
            if (String.IsNullOrEmpty(LoggedInUserName))
                LoggedInUserName = "";
            // The reader is disposed when this using block ends, before the later checks run.
            // Every right must therefore be copied into a local while the reader is open.
            using (MySqlDataReader dr = Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId(GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param()))
            {
                // With no rows, even the user named admin is rejected, because the admin test sits
                // inside the read loop.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Admin is recognized by user name alone, after trimming and lower-casing,
                        // so " Admin " also matches. The row's columns are ignored, and the loop
                        // goes on reading without a break.
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            canEditOtherAppointments = true;
                            canCreateEditBackDatedAppointments = true;
                            canChangeStatusOfNoShow = true;
                            canTakeAppointments = true;
                        }
                        else
                        {
                            // Only the text "edit anybody", ignoring case and outer spaces, grants
                            // editing of other users' appointments. Any other value leaves the
                            // flag false.
                            if (!dr["User_appointmentsrights"].Equals(DBNull.Value))
                            {
                                if (Convert.ToString(dr["User_appointmentsrights"]).Trim().ToLower() == "edit anybody")
                                {
                                    canEditOtherAppointments = true;
                                }
                            }
                            // Each right column is cast straight to Boolean, so any non-NULL value
                            // must come back from the reader as a Boolean.
                            if (!dr["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                                canCreateEditBackDatedAppointments = (Boolean)dr["CreateEditBackDatedAppointments"];
                            if (!dr["ChangeStatusOfNoShow"].Equals(DBNull.Value))
                                canChangeStatusOfNoShow = (Boolean)dr["ChangeStatusOfNoShow"];
                            if (!dr["CantakeAppointment"].Equals(DBNull.Value))
                                canTakeAppointments = (Boolean)dr["CantakeAppointment"];
                            // For a non-admin, only the first returned row sets the rights. Any
                            // further rows are never read.
                            break;
                        }
                    }
                }         
                else
                {
                    // The English message is the key looked up under VirtualUrl, and the result is
                    // cast to string. Every rejection in this file reports its reason this way.
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");
                    return Istrue;
                }
            }
            // Acting on an appointment assigned to someone else needs the edit-anybody right. A
            // user's own appointments skip this check.
            if (LoggedInUser != AppointmentWith)
            {
                if (!canEditOtherAppointments)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to edit appointment of other users.");
                    return Istrue;
                }
            }
            // An appointment with nobody assigned (0) is refused unless TrackMode reads "deamon",
            // ignoring case and outer spaces. That mode may update unassigned appointments.
            if (AppointmentWith == 0 && Convert.ToString(TrackMode).Trim().ToLower() != "deamon")
            {
                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Please select Appointment with.");
                return Istrue;
            }
            // The right is needed both to set Attended or No Show and to move away from them, so
            // undoing a mark is guarded like making one.
            if (oldappointmentstatus == Constants.AppointmentStatus.Attended || oldappointmentstatus == Constants.AppointmentStatus.NoShow || newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
            {
                if (!canChangeStatusOfNoShow)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You do not have access to mark session as Attended or No Show.");
                    return Istrue;
                }
            }

            // Backdated means the start's calendar date falls before today's date in the given
            // time zone. This test compares only the dates.
            if (DateTime.Compare(StartDate.Date, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).Date) < 0)
            {
                if (!canCreateEditBackDatedAppointments)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have access to create or update backdated appointments.");
                    return Istrue;
                }
            }
            else if (DateTime.Compare(StartDate.DateTime, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).DateTime) > 0)
            {
                // The future test compares full date and time, so a start earlier today passes
                // both tests. For example, at 10:00 a start of 09:00 today is allowed to become
                // Attended, while a start of 11:00 today is refused.
                if (newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You cannot mark future appointment as Attended or No Show.");
                    return Istrue;
                }
            }
            // In this table Used becomes true only when the new status is Attended and the old one
            // is Booked, Confirmed, Waitlist or Hold. Every other allowed move leaves Used false.
            if (oldappointmentstatus == Constants.AppointmentStatus.Cancelled)
            {
                if (newappointmentstatus == Constants.AppointmentStatus.Booked)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended)
                {
                    // Even a move from Cancelled straight to Attended leaves Used false in this
                    // variant.
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Confirmed || newappointmentstatus == Constants.AppointmentStatus.Waitlist || newappointmentstatus == Constants.AppointmentStatus.Hold)
                {
                    Used = false;
                    Istrue = true;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Booked)
            {
                // From Booked, any of the other statuses is accepted. Only Attended consumes the
                // session.
                if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended)
                {
                    // This is the one move from Booked that marks the session as used.
                    Used = true;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    // No Show never sets Used here, so a missed session is not counted as consumed
                    // in this variant.
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Confirmed || newappointmentstatus == Constants.AppointmentStatus.Waitlist || newappointmentstatus == Constants.AppointmentStatus.Hold)
                {
                    Used = false;
                    Istrue = true;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Attended)
            {
                // From Attended, only Booked, Cancelled or Confirmed are accepted. Any other
                // target, such as No Show, Waitlist, Hold or Attended itself, gets the rejection
                // message in the else branch.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Confirmed)
                {
                    // Every allowed move out of Attended clears Used and hands the session back.
                    Used = false;
                    Istrue = true;
                }
                else
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to Booked, Confirmed or Cancelled.");
                    return Istrue;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.NoShow)
            {
                // No Show follows the same rule as Attended: only Booked, Cancelled or Confirmed,
                // and each clears Used.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Confirmed)
                {
                    Used = false;
                    Istrue = true;
                }
                else
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to Booked, Confirmed or Cancelled.");
                    return Istrue;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Confirmed)
            {
                // Confirmed, Waitlist and Hold share one pattern: Attended sets Used, and
                // Cancelled, No Show and the other open statuses clear it.
                if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended)
                {
                    Used = true;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Booked || newappointmentstatus == Constants.AppointmentStatus.Waitlist || newappointmentstatus == Constants.AppointmentStatus.Hold)
                {
                    Used = false;
                    Istrue = true;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Waitlist)
            {
                // From Waitlist, Attended consumes the session as it does from Booked.
                if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended)
                {
                    Used = true;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Booked || newappointmentstatus == Constants.AppointmentStatus.Confirmed || newappointmentstatus == Constants.AppointmentStatus.Hold)
                {
                    Used = false;
                    Istrue = true;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Hold)
            {
                // From Hold the rules match Waitlist, with Waitlist itself among the open targets.
                if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended)
                {
                    Used = true;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    Used = false;
                    Istrue = true;
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Booked || newappointmentstatus == Constants.AppointmentStatus.Confirmed || newappointmentstatus == Constants.AppointmentStatus.Waitlist)
                {
                    Used = false;
                    Istrue = true;
                }
            }
            // A move the table does not list, such as a status to itself, reaches here with Istrue
            // false and msg unchanged.
            return Istrue;
        }

        /// <summary>
        /// Applies the same rights and date gates as the unpaid variant, then checks the member's
        /// product status and moves the session counters for the transition. On entry, Used is read
        /// in the No Show branch as whether that no-show was charged. On exit it holds whether the
        /// new status consumes the session. A set CommissionPaid blocks every move away from No
        /// Show. The counters return through ref, so the caller must persist them.
        /// </summary>
        private bool Class_ValidateMemberAppointmentStatusUpdate(byte oldappointmentstatus, byte newappointmentstatus, string timezone, DateTimeOffset StartDate, int AppointmentWith, byte Memberproductstatus, bool CommissionPaid, long OrgXREF_ScheduleId,long OtherXREF_ScheduleId, ref Int16 UnChargeablenoShow, ref bool Used, ref Int16 TotalUsed, ref Int16 TotalBooked, ref Int16 TotalNoShow, ref string msg)
        {
            bool Istrue = false;
            bool canEditOtherAppointments = false;
            bool canCreateEditBackDatedAppointments = false;
            bool canChangeStatusOfNoShow = false;
            bool canTakeAppointments = false;
            if (String.IsNullOrEmpty(LoggedInUserName))
                LoggedInUserName = "";
            // This is the same rights lookup as in the unpaid variant: only the first row counts
            // for a non-admin, and an empty result rejects every user, admin included.
            using (MySqlDataReader dr = Users.GetUserDetails_WithAccessTemplatesRights_ByTenantId(GetUserDetails_WithAccessTemplatesRights_ByTenantId_Param()))
            {
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        if (LoggedInUserName.Trim().ToLower() == "admin")
                        {
                            canEditOtherAppointments = true;
                            canCreateEditBackDatedAppointments = true;
                            canChangeStatusOfNoShow = true;
                            canTakeAppointments = true;
                        }
                        else
                        {
                            if (!dr["User_appointmentsrights"].Equals(DBNull.Value))
                            {
                                if (Convert.ToString(dr["User_appointmentsrights"]).Trim().ToLower() == "edit anybody")
                                {
                                    canEditOtherAppointments = true;
                                }
                            }
                            if (!dr["CreateEditBackDatedAppointments"].Equals(DBNull.Value))
                                canCreateEditBackDatedAppointments = (Boolean)dr["CreateEditBackDatedAppointments"];
                            if (!dr["ChangeStatusOfNoShow"].Equals(DBNull.Value))
                                canChangeStatusOfNoShow = (Boolean)dr["ChangeStatusOfNoShow"];
                            if (!dr["CantakeAppointment"].Equals(DBNull.Value))
                                canTakeAppointments = (Boolean)dr["CantakeAppointment"];
                            break;
                        }
                    }
                }         
                else
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "You do not have access to template rights.");
                    return Istrue;
                }
            }
            // Ownership is checked before the unassigned check. An unassigned appointment handled
            // by a user without the edit-anybody right is therefore rejected with the other-users
            // message first.
            if (LoggedInUser != AppointmentWith)
            {
                if (!canEditOtherAppointments)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have the rights to edit appointment of other users.");
                    return Istrue;
                }
            }
            if (AppointmentWith == 0 && Convert.ToString(TrackMode).Trim().ToLower() != "deamon")
            {
                msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Please select Appointment with.");
                return Istrue;
            }
            // Both leaving and entering Attended or No Show need the no-show right, exactly as in
            // the unpaid variant.
            if (oldappointmentstatus == Constants.AppointmentStatus.Attended || oldappointmentstatus == Constants.AppointmentStatus.NoShow || newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    if (!canChangeStatusOfNoShow)
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You do not have access to mark session as Attended or No Show.");
                        return Istrue;
                    }
                }

            // The backdated test compares dates only, and the future test compares full
            // timestamps, so a start earlier today passes both.
            if (DateTime.Compare(StartDate.Date, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).Date) < 0)
            {
                if (!canCreateEditBackDatedAppointments)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! you do not have access to create or update backdated appointments.");
                    return Istrue;
                }
            }
            else if (DateTime.Compare(StartDate.DateTime, TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).DateTime) > 0)
            {
                if (newappointmentstatus == Constants.AppointmentStatus.Attended || newappointmentstatus == Constants.AppointmentStatus.NoShow)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! You cannot mark future appointment as Attended or No Show.");
                    return Istrue;
                }
            }
            // This group covers old statuses that hold no booking. Moving to Booked, Confirmed,
            // Attended or No Show adds to the counters. Moving among Cancelled, Waitlist and Hold
            // changes none.
            if (oldappointmentstatus == Constants.AppointmentStatus.Cancelled || oldappointmentstatus == Constants.AppointmentStatus.Waitlist || oldappointmentstatus == Constants.AppointmentStatus.Hold){
                // The old status always satisfies this test inside the outer branch, so Istrue is
                // set for every path into this group before any target or membership is checked.
                if (oldappointmentstatus == Constants.AppointmentStatus.Cancelled || oldappointmentstatus == Constants.AppointmentStatus.Waitlist || oldappointmentstatus == Constants.AppointmentStatus.Hold || newappointmentstatus == Constants.AppointmentStatus.Cancelled || newappointmentstatus == Constants.AppointmentStatus.Waitlist || newappointmentstatus == Constants.AppointmentStatus.Hold)
                    Istrue = true;
                if (newappointmentstatus == Constants.AppointmentStatus.Booked || newappointmentstatus == Constants.AppointmentStatus.Confirmed){
                    // A membership counts as valid for booking when it is Active, FrezeeStart,
                    // FrezeeEnd or CanceledEnd. Renewed is also accepted, but only for Waitlist
                    // and Hold targets and for moves out of Booked or Confirmed.
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd){
                        // The (Int16) cast is needed because adding an int to an Int16 gives an
                        // int.
                        TotalBooked = (Int16)(TotalBooked + 1);
                        Used = false;
                        Istrue = true;
                    }
                    else{
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Booked or Confirmed.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended){
                    // Attended from an unbooked state takes a booking and uses it at once, so
                    // TotalBooked and TotalUsed each rise by one.
                    if ( Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd){
                        Used = true;
                        TotalUsed = (Int16)(TotalUsed + 1);
                        TotalBooked = (Int16)(TotalBooked + 1);
                        Istrue = true;
                    }
                    else{
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Attended.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow){
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd){
                        // The first UnChargeablenoShow no-shows are free. For example, with
                        // UnChargeablenoShow 2 and TotalNoShow 1, 2 > 1 holds, so the no-show is
                        // free and TotalNoShow becomes 2. The next no-show fails 2 > 2 and is
                        // charged.
                        if (UnChargeablenoShow > TotalNoShow){
                            Used = false;
                        }
                        else{
                            // A charged no-show counts as both booked and used, the same as an
                            // Attended would.
                            TotalBooked = (Int16)(TotalBooked + 1);
                            TotalUsed = (Int16)(TotalUsed + 1);
                            Used = true;
                        }
                        // TotalNoShow rises for free and charged no-shows alike, and that is how
                        // the free allowance is used up.
                        TotalNoShow = (Int16)(TotalNoShow + 1);
                        Istrue = true;
                    }
                    else{
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to No Show.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Waitlist)
                {
                    // Waitlist only needs the membership gate. No counter moves, because this
                    // status holds no booking.
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd || Memberproductstatus == Constants.ClientProduct.Renewed)
                    {
                        Used = false;
                        Istrue = true;
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Waitlist.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Hold)
                {
                    // Hold is handled like Waitlist, with Renewed accepted and no counter change.
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd || Memberproductstatus == Constants.ClientProduct.Renewed)
                    {
                        Used = false;
                        Istrue = true;
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Hold.");
                        return Istrue;
                    }
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Booked || oldappointmentstatus == Constants.AppointmentStatus.Confirmed){
                // From Booked or Confirmed, Istrue is set at once. A move between these two
                // statuses, or to the same one, is accepted with no counter change.
                if (oldappointmentstatus == Constants.AppointmentStatus.Booked || oldappointmentstatus == Constants.AppointmentStatus.Confirmed || newappointmentstatus == Constants.AppointmentStatus.Booked || newappointmentstatus == Constants.AppointmentStatus.Confirmed)
                    Istrue = true;
                // Moving to Cancelled, Waitlist or Hold gives the booking back, so TotalBooked
                // falls by one and Used is cleared.
                if (newappointmentstatus == Constants.AppointmentStatus.Cancelled || newappointmentstatus == Constants.AppointmentStatus.Waitlist || newappointmentstatus == Constants.AppointmentStatus.Hold ){
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd || Memberproductstatus == Constants.ClientProduct.Renewed){
                        TotalBooked = (Int16)(TotalBooked - 1);
                        Used = false;
                        Istrue = true;
                    }
                    else{
                        // The message wording follows the target status, and within this branch
                        // one of the three always matches.
                        if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Waitlist)
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Waitlist.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Hold)
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Hold.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Attended){
                    // Attended from a booked state uses the booking that already exists, so only
                    // TotalUsed rises.
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd){
                        Used = true;
                        TotalUsed = (Int16)(TotalUsed + 1);
                        Istrue = true;
                    }
                    else{
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Attended.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.NoShow){
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd){
                        // This uses the same free allowance as above, but the appointment already
                        // holds a booking. A free no-show releases it (TotalBooked down by one). A
                        // charged one keeps the booking and adds to TotalUsed. With
                        // UnChargeablenoShow 0, no no-show is ever free.
                        if (UnChargeablenoShow > TotalNoShow){
                            TotalBooked = (Int16)(TotalBooked - 1);
                            Used = false;
                        }
                        else{
                            TotalUsed = (Int16)(TotalUsed + 1);
                            Used = true;
                        }
                        TotalNoShow = (Int16)(TotalNoShow + 1);
                        Istrue = true;
                    }
                    else{
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to No Show.");
                        return Istrue;
                    }
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.Attended)
            {
                // Leaving Attended undoes the use. Booked and Confirmed keep the booking, so only
                // TotalUsed drops.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked || newappointmentstatus == Constants.AppointmentStatus.Confirmed)
                {
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd)
                    {
                        TotalUsed = (Int16)(TotalUsed - 1);
                        Used = false;
                        Istrue = true;
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Booked or Confirmed.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Waitlist || newappointmentstatus == Constants.AppointmentStatus.Hold)
                {
                    // Waitlist and Hold release both the use and the booking. Unlike a move out of
                    // Booked or Confirmed, Renewed is not accepted here.
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd)
                    {
                        TotalUsed = (Int16)(TotalUsed - 1);
                        TotalBooked = (Int16)(TotalBooked - 1);
                        Used = false;
                        Istrue = true;
                    }
                    else
                    {
                        if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Waitlist)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Waitlist.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Hold)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Hold.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                {
                    // Cancelling an attended session reverses both counters, the same as moving it
                    // to Waitlist or Hold.
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd)
                    {
                        TotalUsed = (Int16)(TotalUsed - 1);
                        TotalBooked = (Int16)(TotalBooked - 1);
                        Used = false;
                        Istrue = true;
                    }
                    else
                    {
                        if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Waitlist)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Waitlist.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Hold)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Hold.");
                        return Istrue;
                    }
                }
                else
                {
                    // Any other target, such as No Show or Attended itself, is refused.
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to Booked or Cancelled.");
                    return Istrue;
                }
            }
            else if (oldappointmentstatus == Constants.AppointmentStatus.NoShow)
            {
                // A paid commission blocks every move away from No Show before the target or the
                // membership is examined.
                if (CommissionPaid)
                {
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Please reverse commission for at least one No Show appointment in order to cancel this appointment.");
                    return Istrue;
                }
                // Moving back to Booked or Confirmed undoes the no-show. How the counters change
                // depends on Used as it arrived and on OtherXREF_ScheduleId.
                if (newappointmentstatus == Constants.AppointmentStatus.Booked || newappointmentstatus == Constants.AppointmentStatus.Confirmed)
                {
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd)
                    {
                        // On entry, Used holds whether this no-show was charged. If it was, or if
                        // OtherXREF_ScheduleId links another schedule, TotalUsed is also taken
                        // back by one. TotalNoShow is always reduced by one. A free No Show had
                        // released the booking, so TotalBooked takes it back.
                        TotalNoShow = (Int16)(TotalNoShow - 1);
                        // Example: start with TotalBooked 3, TotalUsed 2 and TotalNoShow 1. With
                        // Used false and OtherXREF_ScheduleId 0, the result is 4, 2, 0. With Used
                        // true, the result is 3, 1, 0.
                        if (!Used && OtherXREF_ScheduleId <= 0)
                            TotalBooked = (Int16)(TotalBooked + 1);
                        if (Used)
                        {
                            TotalUsed = (Int16)(TotalUsed - 1);
                        }
                        else
                        {
                            if (OtherXREF_ScheduleId > 0)
                            {
                                TotalUsed = (Int16)(TotalUsed - 1);
                            }
                        }
                        // Used is cleared because the appointment is booked again but not yet
                        // consumed.
                        Used = false;
                        Istrue = true;
                    }
                    else
                    {
                        msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Booked or Confirmed.");
                        return Istrue;
                    }
                }
                else if (newappointmentstatus == Constants.AppointmentStatus.Waitlist || newappointmentstatus == Constants.AppointmentStatus.Hold||newappointmentstatus==Constants.AppointmentStatus.Cancelled)
                {
                    if (Memberproductstatus == Constants.ClientProduct.Active || Memberproductstatus == Constants.ClientProduct.FrezeeStart || Memberproductstatus == Constants.ClientProduct.FrezeeEnd || Memberproductstatus == Constants.ClientProduct.CanceledEnd)
                    {
                        // The no-show is removed first whatever the target, so TotalNoShow always
                        // falls by one in this branch.
                        TotalNoShow = (Int16)(TotalNoShow - 1);
                        // Leaving a charged No Show for a non-booked status also releases the
                        // booking, so TotalBooked drops along with TotalNoShow.
                        if (Used || OtherXREF_ScheduleId > 0)
                            TotalBooked = (Int16)(TotalBooked - 1);
                        // Example: with TotalBooked 3, TotalUsed 2 and TotalNoShow 1, Used true
                        // gives 2, 1, 0. Used false with OtherXREF_ScheduleId 0 only lowers
                        // TotalNoShow, because a free no-show had already released its booking.
                        if (Used)
                        {
                            TotalUsed = (Int16)(TotalUsed - 1);
                        }
                        else
                        {
                            if (OtherXREF_ScheduleId > 0)
                            {
                                TotalUsed = (Int16)(TotalUsed - 1);
                            }
                        }
                        Used = false;
                        Istrue = true;
                    }
                    else
                    {
                        if (newappointmentstatus == Constants.AppointmentStatus.Cancelled)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Cancelled.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Waitlist)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Waitlist.");
                        else if (newappointmentstatus == Constants.AppointmentStatus.Hold)
                            msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The client does not have a valid membership in order to update the appointment status to Hold.");
                        return Istrue;
                    }
                }
                else
                {
                    // Attended, or No Show itself, is refused as a target from No Show.
                    msg = (string)HttpContext.GetLocalResourceObject(VirtualUrl, "Sorry! The status for this appointment can only be changed to No Action or Cancelled.");
                    return Istrue;
                }
            }
            // An old status outside every handled group reaches here with Istrue still false and
            // msg unchanged.
            return Istrue;
        }

        /// <summary>
        /// Writes ClassStatus for the schedule inside the shared tran transaction, so the write
        /// commits or rolls back together with other work on that transaction. The Int64 result is
        /// whatever ScheduleDAL returns.
        /// </summary>
        public Int64 Class_Status_Update()
        {
            MySqlParameter[] param = new MySqlParameter[5];
            param[0] = new MySqlParameter("@TenantId", TenantId);
            param[1] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
            param[2] = new MySqlParameter("@ClassStatus", ClassStatus);
            param[3] = new MySqlParameter("@UpdatedBy", UpdatedBy);
            // UpdatedDate must hold a value here, because .Value is read. Only its DateTime part
            // is sent, so the offset is dropped.
            param[4] = new MySqlParameter("@UpdatedDate", UpdatedDate.Value.DateTime);
            return ScheduleDAL.Class_Status_Update(tran, param);
        }

        public DataTable Trainer_Commission_Update()
        {
            // This empty table is replaced by the DAL's result before it is returned.
            DataTable dt = new DataTable();
            MySqlParameter[] param = new MySqlParameter[4];
            param[0] = new MySqlParameter("@TenantId", TenantId);
            param[1] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
            param[2] = new MySqlParameter("@UserId", UpdatedBy);
            // A null UpdatedDate falls back to DateTime.Now, the server's local clock, not the
            // tenant's time zone.
            param[3] = new MySqlParameter("@Date", UpdatedDate == null ? DateTime.Now : UpdatedDate.Value.DateTime);
            dt = ScheduleDAL.Trainer_Commission_Update(param);
            return dt;
        }

        /// <summary>
        /// Takes the same parameters as Class_Status_Update inside tran, but passes UpdatedDate as
        /// it is instead of taking .Value.DateTime, and returns the DAL's string result.
        /// </summary>
        public string Class_Status_Update_Cancelled()
        {
            MySqlParameter[] param = new MySqlParameter[5];
            param[0] = new MySqlParameter("@TenantId", TenantId);
            param[1] = new MySqlParameter("@Xref_ScheduleId", XREF_ScheduleId);
            param[2] = new MySqlParameter("@ClassStatus", ClassStatus);
            param[3] = new MySqlParameter("@UpdatedBy", UpdatedBy);
            param[4] = new MySqlParameter("@UpdatedDate", UpdatedDate);
            return ScheduleDAL.Class_Status_Update_Cancelled(tran, param);
        }

        /// <summary>
        /// A static pass-through. The caller builds the parameters and must dispose of the returned
        /// reader, which keeps its connection busy while open.
        /// </summary>
        public static MySqlDataReader Schedule_Purpose_GetById(MySqlParameter[] param)
        {
            return ScheduleDAL.Schedule_Purpose_GetById(param);
        }

        /// <summary>
        /// A static pass-through that returns the DataSet built by ScheduleDAL from the caller's
        /// parameters.
        /// </summary>
        public static DataSet Room_TrainerAvailability(MySqlParameter[] param)
        {
            return ScheduleDAL.Room_TrainerAvailability(param);
        }
        public Boolean isCancelledByMember { get; set; }
        #endregion
        #region Param
        /// <summary>
        /// Builds the one-element parameter array from the CompanyId field.
        /// </summary>
        private MySqlParameter[] Schedule_Purpose_GetByCompanyId_Param()
        {
            MySqlParameter[] param = new MySqlParameter[1];
            param[0] = new MySqlParameter("@CompanyId", CompanyId);
            return param;
        }

        private MySqlParameter[] Schedule_Purpose_GetByTenantId_Param()
        {
            MySqlParameter[] param = new MySqlParameter[1];
            param[0] = new MySqlParameter("@Tenantid", TenantId);
            return param;
        }

        #endregion
    }
}
