using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Member check-in by what the member types: 1:1 the registration number, 1:G the first letters
    /// of the name (at least 3). The records found are the candidates the sensor then matches, as
    /// on the appointment page. The copy on the other screen (isloading) only mirrors the text.
    /// </summary>
    public partial class Checkin_Group : IdentifyPage
    {
        public bool isloading = false;
        private List<string> ErrorList = new List<string>();
        private string pageMode;

        public Checkin_Group()
            : this(ApplicationVariables.VerificationMode)
        {
        }

        public Checkin_Group(string mode)
        {
            InitializeComponent();
            // A missing mode falls back to "1:g". Lowercasing lets "1:1", "1:g" and "1:n" compare
            // whatever the label case. The mode is stored globally because CheckinMember picks its
            // message page from it.
            pageMode = string.IsNullOrEmpty(mode) ? "1:g" : mode.ToLower();
            ApplicationVariables.CurrentVerificationMode = pageMode;
        }

        protected override TextBlock MessageText
        {
            get { return txtmsg; }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            bool oneToOne = pageMode == "1:1";
            lbl1toN.SetResourceReference(StyleProperty, "CheckinType_Grey");
            lbl1toG.SetResourceReference(StyleProperty, oneToOne ? "CheckinType_Grey" : "CheckinType_Orange");
            lbl1to1.SetResourceReference(StyleProperty, oneToOne ? "CheckinType_Orange" : "CheckinType_Grey");
            SetMessage(oneToOne ? "Info_1to1" : "Info_1tog");
            // 1:1 takes a numeric registration number and 1:G takes letters of the name, so only
            // the matching keypad is shown.
            ucKeypad.grpAlpha.Visibility = oneToOne ? Visibility.Hidden : Visibility.Visible;
            ucKeypad.grpNumeric.Visibility = oneToOne ? Visibility.Visible : Visibility.Hidden;
            ucKeypad.txtKey = txtRegistrationId;
            // Only the primary copy binds the mirror's box two-way to its own, so typing shows on
            // both screens. The mirror, loaded with isloading, binds nothing back.
            if (!isloading && winInActive != null)
            {
                Checkin_Group mirrored = ((WinMaster)winInActive).frmContent.Content as Checkin_Group;
                if (mirrored != null)
                    mirrored.txtRegistrationId.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("Text") { Source = txtRegistrationId, Mode = System.Windows.Data.BindingMode.TwoWay });
            }
            txtRegistrationId.Focus();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            StopSensor();
        }

        private void txtRegistrationId_Click(object sender, RoutedEventArgs e)
        {
            string key = txtRegistrationId.Text.Trim();
            bool oneToOne = pageMode == "1:1";
            ErrorList.Clear();
            // The 1:1 key must be digits with at most one dot. "123", "12.5" and "12." pass; ".5"
            // and "1a" fail.
            if (key == string.Empty)
                ErrorList.Add("RequiredField");
            else if (oneToOne && !System.Text.RegularExpressions.Regex.IsMatch(key, @"^[0-9]+[.]?[0-9]*$"))
                ErrorList.Add("onlynumberallow");
            else if (!ClientWrapper.Verify_DataExist(key, oneToOne ? AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoOne : AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoGroup, ref oUser, ref oUserPalmVein) || oUser.Count == 0)
                ErrorList.Add("NoRecordFound");
            if (ErrorList.Count > 0)
            {
                ucSuccessErrorPopUp.SetError(ErrorList);
                return;
            }
            // Any sensor session from an earlier search is released before a new one starts with
            // the new candidates.
            StopSensor();
            StartSensor();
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
            // Clicking the mode already shown does nothing.
            if (mode == pageMode) return;
            // The page the mirror opens gets the flag, so it only mirrors. It loads no candidates
            // and starts no sensor.
            if (mode == "1:n")
                NavigationService.Navigate(new Checkin_Palm(mode) { isLoaded = e is RaiseMouseButtonEventArgs });
            else
                NavigationService.Navigate(new Checkin_Group(mode) { isloading = e is RaiseMouseButtonEventArgs });
            // Only a real click is passed on. The raised click on the mirror carries
            // RaiseMouseButtonEventArgs and stops there.
            if (!(e is RaiseMouseButtonEventArgs) && winInActive != null)
            {
                Checkin_Group mirrored = ((WinMaster)winInActive).frmContent.Content as Checkin_Group;
                // The mirror's own label of the same mode is passed, because the handler reads the
                // mode from the label's Content.
                if (mirrored != null)
                    mirrored.lblVerificationMode_MouseUp(mode == "1:n" ? mirrored.lbl1toN : mode == "1:g" ? mirrored.lbl1toG : mirrored.lbl1to1, new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true));
            }
        }
    }
}
