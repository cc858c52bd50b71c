using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Member check-in without typing (1:N): every enrolled member and staff member is a candidate
    /// and the sensor picks one. A member is checked in (CheckinMember), a staff member gets the
    /// staff check-in screen. The copy on the other screen (isLoaded) only shows the prompt.
    /// </summary>
    public partial class Checkin_Palm : IdentifyPage
    {
        public bool isLoaded = false;

        public Checkin_Palm(string mode)
        {
            InitializeComponent();
            // Lowercased so CheckinMember's "1:g" test matches. Here the mode is normally "1:n",
            // which gives the 1:N message page.
            ApplicationVariables.CurrentVerificationMode = mode.ToLower();
        }

        protected override TextBlock MessageText
        {
            get { return txtmsg; }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            lbl1to1.SetResourceReference(StyleProperty, "CheckinType_Grey");
            lbl1toG.SetResourceReference(StyleProperty, "CheckinType_Grey");
            lbl1toN.SetResourceReference(StyleProperty, "CheckinType_Orange");
            SetMessage("placepalmonsensor");
            // The mirrored copy loads no candidates and starts no sensor, so only one screen
            // drives the device.
            if (!isLoaded)
            {
                // An empty key in OnetoN mode loads every enrolled person. The result is not
                // checked; an empty list makes StartSensor show NoRecordFound.
                ClientWrapper.Verify_DataExist(string.Empty, AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoN, ref oUser, ref oUserPalmVein);
                StartSensor();
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            StopSensor();
        }

        protected override void OnIdentified(string[] record)
        {
            if (record[0] == "User")
                NavigationService.Navigate(new Staff_CheckIn_Member { varUserId = record[11] });
            else
                CheckinMember(record, record[13]);
        }

        public void lblVerificationMode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            string mode = ((Label)sender).Content.ToString().ToLower();
            // Already in 1:N.
            if (mode == "1:n") return;
            NavigationService.Navigate(new Checkin_Group(mode) { isloading = e is RaiseMouseButtonEventArgs });
            // Only a real click is passed on. The mirror gets RaiseMouseButtonEventArgs and does
            // not echo back.
            if (!(e is RaiseMouseButtonEventArgs) && winInActive != null)
            {
                Checkin_Palm mirrored = ((WinMaster)winInActive).frmContent.Content as Checkin_Palm;
                if (mirrored != null)
                    mirrored.lblVerificationMode_MouseUp(mode == "1:g" ? mirrored.lbl1toG : mirrored.lbl1to1, new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true));
            }
        }
    }
}
