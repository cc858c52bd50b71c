using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AccessControl_V2.Helpers;
using AccessControl_V2.View.Checkin;
using AccessControl_V2.View.Staff_Attendance;
using AccessControl_V2_Controller.Common;
using Common = AccessControl_V2.Helpers.Common;

namespace AccessControl_V2.View
{
    /// <summary>
    /// The staff window's home. The entries shared with the member menu open the same pages and
    /// repeat the choice on the member screen (Common.RaiseEvent); a choice repeated from the member
    /// screen (RaiseMouseButtonEventArgs) opens the page as the mirrored copy and goes no further.
    /// The staff-only entries open the maintenance pages.
    /// </summary>
    public partial class Staff_menu : Page
    {
        private WinMaster winActive
        {
            get { return Common.getActiveWindow(); }
        }

        public Staff_menu()
        {
            InitializeComponent();
        }

        private void Staff_menu_Loaded(object sender, RoutedEventArgs e)
        {
            // A barcode reader has no enrolment.
            brdregistration.Visibility = ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader ? Visibility.Collapsed : Visibility.Visible;
            // getActiveWindow may return null, so the loading panel is hidden only when a window
            // is found.
            if (winActive != null)
                winActive.ctlloading.Visibility = Visibility.Collapsed;
        }

        private void staffcheckinmenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A barcode reader always gets the barcode page, whatever the verification mode.
            if (ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader)
                NavigationService.Navigate(new AccessControl_V2.View.Barcode.checkidentitybybarcode());
            else if (ApplicationVariables.VerificationMode == "1:N")
                NavigationService.Navigate(new Checkin_Palm("1:N") { isLoaded = e is RaiseMouseButtonEventArgs });
            else
                NavigationService.Navigate(new Checkin_Group { isloading = e is RaiseMouseButtonEventArgs });
            // Repeated only for a real click. The repeated event arrives as
            // RaiseMouseButtonEventArgs and is not sent back, so the two screens do not echo the
            // choice to each other.
            if (!(e is RaiseMouseButtonEventArgs)) Common.RaiseEvent("lblCheckin", "checkin");
        }

        private void staffappattdmenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new apptmt_attend { isloading = e is RaiseMouseButtonEventArgs });
            if (!(e is RaiseMouseButtonEventArgs)) Common.RaiseEvent("lblAppointmentAttendance", "appointmentattendance");
        }

        private void staffstaffattdmenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new StaffAttendancePalmProcess { isloaded = e is RaiseMouseButtonEventArgs });
            if (!(e is RaiseMouseButtonEventArgs)) Common.RaiseEvent("lblStaffAttendance", "staffattendance");
        }

        private void staffregmenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Registration is built without a mirrored flag, so both screens open it the same way.
            NavigationService.Navigate(new Registration.MemberRegistration());
            if (!(e is RaiseMouseButtonEventArgs)) Common.RaiseEvent("lblRegistration", "registration");
        }

        private void staffmultimenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new MultiCenter { isLoaded = e is RaiseMouseButtonEventArgs });
            if (!(e is RaiseMouseButtonEventArgs)) Common.RaiseEvent("lblMulticenter", "multicenter");
        }

        /// <summary>
        /// The maintenance entries below are staff-only and are never repeated on the member
        /// screen.
        /// </summary>
        private void staffsyncmenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Manual_sync());
        }

        private void stafferrorlogmenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The header is switched before navigating, so the error log page opens under the
            // error log header.
            winActive.HeaderVisible("errorlogs");
            NavigationService.Navigate(new error_logs());
        }

        private void staffdoorlockmenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // ShowDialog blocks the menu until the dialog closes; Owner ties the dialog to the
            // active window.
            new OpenDoorLock { Owner = winActive }.ShowDialog();
        }

        private void staffupdateinfomenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            new SoftwareUpdateInfo.UpdatedFeatureInfo(AppDomain.CurrentDomain.BaseDirectory, Convert.ToString(ConfigurationManager.AppSettings["AutoUpdateVersionURL"])) { Owner = winActive }.ShowDialog();
        }
    }
}
