/*
 * Shows the member menu page and sends each tile click to its screen. On load it hides the
 * registration tile and moves the multicenter tile when the workstation's AuthGroupId marks it as
 * a barcode reader. Each click handler creates the target page, navigates to it and calls
 * Common.RaiseEvent with a menu key and a section key. The multicenter, appointment, staff
 * attendance and non-barcode check-in handlers also set the target's loading flag when the click
 * arrived as RaiseMouseButtonEventArgs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AccessControl_V2.Helpers;
using AccessControl_V2.View.Checkin;
using AccessControl_V2.View;
using AccessControl_V2.View.Staff_Attendance;

namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for Member_Menu.xaml
    /// </summary>
    public partial class Member_Menu : Page
    {
        #region Property

        /// <summary>
        /// Calls Common.getActiveWindow on every access instead of caching, so it reflects
        /// whichever window is active at that moment and may be null.
        /// </summary>
        private WinMaster winActive
        {
            get { return Common.getActiveWindow(); }
        }

        /// <summary>
        /// Reads ApplicationVariables live, so a change to AuthGroupId takes effect on the next
        /// click without reloading the page.
        /// </summary>
        private bool isBarcodeReader
        {
            get
            {
                return AccessControl_V2_Controller.Common.ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader;//Barcode Reader
            }
        }
        #endregion

        #region Constructor
        public Member_Menu()
        {
            InitializeComponent();

            // Visibility decisions wait for Loaded so the named XAML elements and the hosting
            // window exist when they run.
            this.Loaded += new RoutedEventHandler(Member_Menu_Loaded);

        }
        #endregion

        #region Events

        private void Member_Menu_Loaded(object sender, RoutedEventArgs e)
        {
            if (winActive != null)
            {
                // Resetting to Visible first means that a later Loaded under a non-reader group
                // shows the tile again after an earlier hide.
                brdregistration.Visibility = Visibility.Visible;
                if (AccessControl_V2_Controller.Common.ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader)//Barcode Reader
                {
                    brdregistration.Visibility = Visibility.Collapsed;
                    // Left margin 500 and top 15 reposition the multicenter tile for the layout
                    // without registration.
                    brdmulti.Margin = new Thickness(500, 15, 0, 0);
                }
                // The host window's loading indicator is only hidden when an active window was
                // found.
                winActive.ctlloading.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void lblRegistration_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Registration.MemberRegistration wMemberRegistration = new Registration.MemberRegistration();
            NavigationService.Navigate(wMemberRegistration);
            Common.RaiseEvent("staffregmenu", "registration");
        }
     
        private void lblMulticenter_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MultiCenter wMultiCenter = new MultiCenter();
            // True only for RaiseMouseButtonEventArgs, not for an ordinary mouse click.
            wMultiCenter.isLoaded = e is RaiseMouseButtonEventArgs;
            Common.RaiseEvent("staffmultimenu", "multicenter");
            NavigationService.Navigate(wMultiCenter);
        }

        private void lblCheckin_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Barcode workstations skip the verification mode check and raise no menu event.
            if (isBarcodeReader)//if its barcode reader
            {
                winActive.HeaderVisible("checkin");
                NavigationService.Navigate(new AccessControl_V2.View.Barcode.checkidentitybybarcode());
                return;
            }
            // Only the exact string "1:N" selects palm check-in. Any other value, including null,
            // falls through to group check-in.
            if (AccessControl_V2_Controller.Common.ApplicationVariables.VerificationMode == "1:N")
            {
                NavigationService.Navigate(new AccessControl_V2.View.Checkin.Checkin_Palm("1:N") { isLoaded = e is RaiseMouseButtonEventArgs });
                Common.RaiseEvent("staffcheckinmenu", "checkin");
            }
            else
            {
                NavigationService.Navigate(new Checkin_Group { isloading = e is RaiseMouseButtonEventArgs });
                Common.RaiseEvent("staffcheckinmenu", "checkin");
            }
        }

        private void lblAppointmentAttendance_MouseUp(object sender, MouseButtonEventArgs e)
        {
            apptmt_attend wapptmt_attend = new apptmt_attend();
            wapptmt_attend.isloading = e is RaiseMouseButtonEventArgs;
            NavigationService.Navigate(wapptmt_attend);
            Common.RaiseEvent("staffappattdmenu", "appointmentattendance");
        }

        private void lblStaffAttendance_MouseUp(object sender, MouseButtonEventArgs e)
        {

            StaffAttendancePalmProcess stfAtt = new StaffAttendancePalmProcess();
            stfAtt.isloaded = e is RaiseMouseButtonEventArgs;
            NavigationService.Navigate(stfAtt);
            Common.RaiseEvent("staffstaffattdmenu", "staffattendance");
        }

        #endregion
    }

}
