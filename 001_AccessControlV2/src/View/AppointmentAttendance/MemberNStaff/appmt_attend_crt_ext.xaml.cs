using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View.AppointmentAttendance.MemberNStaff
{
    /// <summary>
    /// Confirms an appointment attendance for the member (and the staff member met, when the tenant
    /// asks for both) found on the appointment page: confirming records an attended appointment
    /// made at this machine (ScheduleId -1), which the next sync sends to the server. The page then
    /// returns to the appointment page. The copy on the other screen (isLoaded) only shows it.
    /// </summary>
    public partial class appmt_attend_crt_ext : Page
    {
        public bool isLoaded = false;
        private DispatcherTimerClass timer;

        private WinMaster winActive { get { return Helpers.Common.getActiveWindow(); } }
        private Window winInActive { get { return Helpers.Common.getInactiveWindow(); } }

        public appmt_attend_crt_ext()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The staff panel shows only when a staff id was passed in.
            brdUser.Visibility = string.IsNullOrEmpty(lblUserId.Text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping here keeps a pending tick from navigating after the page has already been
            // left.
            if (timer != null) timer.Stop();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            btnConfirm.IsEnabled = false;
            // Only the copy the user clicked writes the record, refreshes the lists and starts the
            // return timer. The mirrored copy gets RaiseRoutedEventArgs and only disables its
            // button and shows success, so the appointment is written once and the mirroring does
            // not bounce back.
            if (!(e is RaiseRoutedEventArgs))
            {
                DateTime now = ApplicationVariables.ServerDateTime;
                // A set OfflineVerifiedTime means the clock was confirmed on the machine. The
                // records are then tagged "MachineTime" along with the verifying admin and
                // comments.
                string timeType = ApplicationVariables.OfflineVerifiedTime == null ? "ServerTime" : "MachineTime";
                // An empty staff id gives 0. That means no staff row is written below, and
                // CreatedBy and UpdatedBy are 0.
                int userId = string.IsNullOrEmpty(lblUserId.Text) ? 0 : Convert.ToInt32(lblUserId.Text);
                Schedule schedule = new Schedule { ScheduleId = -1, HostUserId = userId, StartDate = now, EndDate = now, IsSchedule = true, IsMember = true, IsAllDay = false, CreatedDate = now, UpdatedDate = now, CreatedBy = userId, UpdatedBy = userId, TenantId = ApplicationVariables.TenantId, TenantName = ApplicationVariables.TenantName, Title = lblmembername.Text, Comments = string.Empty, guid = Guid.NewGuid().ToString(), PurposeName = string.Empty, RoomName = string.Empty, CancellationReason = string.Empty, Sync_Type = "Push", MachineTime = DateTime.Now, ServerTime = now, TimeType = timeType, MachineTimeVerifiedby = ApplicationVariables.OfflineAdminID, VerifiedComments = ApplicationVariables.VerifiedComments };
                // lblmemberid must hold a whole number, or Convert.ToInt32 throws before anything
                // is written.
                ScheduleXref_Members member = new ScheduleXref_Members { ScheduleId = -1, MemberId = Convert.ToInt32(lblmemberid.Text), StartDate = now, EndDate = now, StatusId = 2, TenantId = ApplicationVariables.TenantId, TenantName = ApplicationVariables.TenantName, PurposeName = string.Empty, Reason = string.Empty, Used = true, UpdatedBy = userId, UpdatedDate = now, Sync_Type = "Push", MachineTime = DateTime.Now, ServerTime = now, TimeType = timeType, MachineTimeVerifiedby = ApplicationVariables.OfflineAdminID, VerifiedComments = ApplicationVariables.VerifiedComments };
                ScheduleXref_Users user = userId == 0 ? null : new ScheduleXref_Users { ScheduleId = -1, UserId = userId, StartDate = now, EndDate = now, StatusId = 2, IsSchedule = true, TenantId = ApplicationVariables.TenantId, TenantName = ApplicationVariables.TenantName, PurposeName = string.Empty, Reason = string.Empty, UpdatedBy = userId, UpdatedDate = now, Sync_Type = "Push", MachineTime = DateTime.Now, ServerTime = now, TimeType = timeType, MachineTimeVerifiedby = ApplicationVariables.OfflineAdminID, VerifiedComments = ApplicationVariables.VerifiedComments };
                new AccessControl_V2_Wrapper().OfflineSchedule_WritetoClient(schedule, user, member);

                // Mirror only when the other screen is a different window. The cast assumes it is
                // a WinMaster.
                if (winInActive != null && winInActive.Tag != winActive.Tag)
                {
                    appmt_attend_crt_ext mirrored = ((WinMaster)winInActive).frmContent.Content as appmt_attend_crt_ext;
                    if (mirrored != null)
                        mirrored.btnConfirm.RaiseEvent(new RaiseRoutedEventArgs(Button.ClickEvent, true));
                }
                // Every WinMaster reloads its appointment list, so the new attended appointment
                // shows on both screens.
                foreach (WinMaster win in Application.Current.Windows.OfType<WinMaster>())
                    win.appmtmemberstaffattd.refreshAppointments();
                // The timer keeps the windows captured at click time, so the tick sends those two
                // back even if the active window changes. For example, WaitScreen 5 returns after
                // five seconds.
                timer = new DispatcherTimerClass();
                timer.ActiveWin = winActive;
                timer.InActiveWin = winInActive;
                timer.Interval = TimeSpan.FromSeconds(ApplicationVariables.WaitScreen);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
            }
            ucSuccessErrorPopUp.SetSuccess(new List<string>());
        }

        /// <summary>Back to the appointment page on both screens.</summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the return happens once.
            timer.Stop();
            timer.ActiveWin.frmContent.Navigate(new apptmt_attend());
            if (timer.InActiveWin != null)
                ((WinMaster)timer.InActiveWin).frmContent.Navigate(new apptmt_attend { isloading = true });
        }
    }
}
