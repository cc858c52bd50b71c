/*
 * Lets a staff member who is leaving early pick a reason (Personal or Official), type a comment on
 * an on-screen keypad, and, once both are valid and the service finds the member's data, move on
 * to the attendance summary page. When a second, inactive window shows this same page, Page_Loaded
 * binds its comment and reason text to this page, and txtComments_Click repeats the submit there.
 * The active page queries the service, copies its member, palm vein and shift lists to the other
 * page, then raises a click carrying RaiseRoutedEventArgs. That event tells the mirrored page to
 * skip the service call and reuse the copied lists.
 */
using AccessControl_V2.Controls;
using AccessControl_V2.Entity;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using ApplicationVariables = AccessControl_V2_Controller.Common.ApplicationVariables;
using System.Collections;


namespace AccessControl_V2.View.Staff_Attendance
{
    /// <summary>
    /// Interaction logic for StaffAttendanceEarly.xaml
    /// </summary>
    public partial class StaffAttendanceEarly : Page
    {
        /// <summary>
        /// Passed to the service lookup when the comment is submitted.
        /// </summary>
        private string RegistrationId;
        /// <summary>
        /// Backs the reason combo; the "-1" item is the placeholder that validation treats as no
        /// choice.
        /// </summary>
        List<comboxItem> cmbLateData = new List<comboxItem>();
        string shiftInfo;
        string[] userdetails;
        BrushConverter converter = new BrushConverter();
        public bool isloaded = false;
        public bool issuccess = true;
        List<string> errorList = new List<string>();
        public Window winInactive { get{ return Helpers.Common.getInactiveWindow();}}
        private bool isBarcodeReader { get{ return (ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader)? true : false;}}
        /// <summary>
        /// Filled through ref parameters by the service lookup; a non-empty list is what lets the
        /// page move on to the summary. On a mirrored page it is replaced by the active page's list
        /// before the click is raised there.
        /// </summary>
        public ArrayList oMember = new ArrayList();
        public ArrayList oPalmVein = new ArrayList();
        public ArrayList oShiftData = new ArrayList();

        public StaffAttendanceEarly(string regId, ArrayList oShftData, string shiftinfo, string[] _userdetails)
        {
            InitializeComponent();
            txtComments.Focus();
            RegistrationId = regId;
            oShiftData = oShftData;
            shiftInfo = shiftinfo;
            userdetails = _userdetails;
        }
        public WinMaster winActive { get { return Helpers.Common.getActiveWindow(); } }

       

        /// <summary>
        /// Items show ComboDisplay and store ComboValue, so SelectedValue yields strings such as
        /// "Official" or the placeholder "-1".
        /// </summary>
        void FillLateCombobox()
        {
            cmbLateData.Add(new comboxItem("---Select---", "-1"));
            cmbLateData.Add(new comboxItem("Personal", "Personal"));
            cmbLateData.Add(new comboxItem("Official", "Official"));

            cmbEarlyReason.ItemsSource = cmbLateData;
            cmbEarlyReason.DisplayMemberPath = "ComboDisplay";
            cmbEarlyReason.SelectedValuePath = "ComboValue";
            cmbEarlyReason.SelectedValue = -1;
        }

        private void txtComments_GotFocus(object sender, RoutedEventArgs e)
        {

            TextBox txtKey =(TextBox) sender;
            // Points the shared keypad at the focused box so its keys type into it; LostFocus
            // detaches it again.
            lateKeypad.grdKeyPad.IsEnabled = true;
            lateKeypad.txtKey = txtKey;
            txtKey.BorderBrush = converter.ConvertFromString("#D4D4D4") as System.Windows.Media.Brush;
            txtKey.Background = converter.ConvertFromString("#F6F6F6") as System.Windows.Media.Brush;

        }



        private void txtComments_LostFocus(object sender, RoutedEventArgs e)
        {
            lateKeypad.txtKey = null;
            lateKeypad.grdKeyPad.IsEnabled = false;

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            lateKeypad.grpAlpha.Visibility = Visibility.Visible;
            lateKeypad.grpNumeric.Visibility = Visibility.Collapsed;
            FillLateCombobox();
            // Whenever keyboard focus enters or leaves the page, the caret jumps to the end of the
            // comment, so keypad input keeps appending.
            this.IsKeyboardFocusWithinChanged += delegate(object objSender, DependencyPropertyChangedEventArgs args)
            {
                txtComments.CaretIndex = txtComments.Text.Length;
            };

            if (!isloaded)
            {
                // Mirroring is set up only when another window exists and its Tag differs from the
                // active window's, and only when isloaded has not been set by whoever created the
                // page.
                if (winInactive != null && winActive.Tag != winInactive.Tag)
                {
                    var frmActiveLate = (((WinMaster)winInactive).frmContent.Content as StaffAttendanceEarly);
                    if (frmActiveLate != null)
                    {
                        // The comment text is bound both ways from both pages, so typing in either
                        // window shows in the other; the reason is bound by its display Text from
                        // the inactive page only.
                        frmActiveLate.txtComments.SetBinding(ClickTextBox.TextProperty, new Binding() { Source = this.txtComments, Path = new PropertyPath("Text"), Mode = BindingMode.TwoWay });
                        this.txtComments.SetBinding(ClickTextBox.TextProperty, new Binding() { Source = frmActiveLate.txtComments, Path = new PropertyPath("Text"), Mode = BindingMode.TwoWay });
                     
                        frmActiveLate.cmbEarlyReason.SetBinding(ComboBox.TextProperty, new Binding() { Source = this.cmbEarlyReason, Path = new PropertyPath("Text"), Mode = BindingMode.TwoWay });
                    }
                }
            }
          
          
           
        }

        private void txtComments_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return submits only while the text box's button is shown, and then follows the same
            // path as a click.
            if (e.Key == Key.Return)
            if (txtComments.ButtonVisibility == Visibility.Visible)
                txtComments_Click(txtComments, new RoutedEventArgs(ClickTextBox.ClickEvent, true));
        }



        private void txtComments_Click(object sender, RoutedEventArgs e)
        {
            // Both checks always run, so an empty reason and an empty comment give two error keys
            // shown together.
            issuccess = true;
            errorList.Clear();

            if (cmbEarlyReason.SelectedValue == null || cmbEarlyReason.SelectedValue.ToString() == "-1")
            {
                errorList.Add("errorearlycomboboxnull");
                issuccess = false;
            }

            if (string.IsNullOrEmpty(txtComments.Text.Trim()))
            {
                errorList.Add("errorearlycommentnull");
                issuccess = false;
            }
            if (errorList.Count > 0)
            {
                ucSuccessErrorPopUp.SetError(errorList);
            }
                


           if (issuccess)
            {
              
                AccessControl_V2_Wrapper Client = new AccessControl_V2_Wrapper();
                AccessControl_V2_Controller.Common.Common.VerificatinoMode verificationMode;
                // Any setting other than exactly "1:1" falls back to one-to-many verification.
                switch (ApplicationVariables.staffVarificationMode)
                {
                    case "1:1":
                        verificationMode = AccessControl_V2_Controller.Common.Common.VerificatinoMode.OneToOne;
                        break;
                    default:
                        verificationMode = AccessControl_V2_Controller.Common.Common.VerificatinoMode.OneToMany;
                        break;
                }
                // A mirrored click skips the service call and relies on the oMember and oPalmVein
                // lists that the active page copied in.
                if (!(e is RaiseRoutedEventArgs))
                    Client.Verify_DataExist_ForStaff_Attendance(RegistrationId, verificationMode, ref oMember, ref oPalmVein);

                if (oMember.Count > 0)
                {
                    // Navigating to Summary page
                    StaffAttendanceSummary frmSummaryPage = new StaffAttendanceSummary("", "", cmbEarlyReason.SelectedValue.ToString(),txtComments.Text.Trim() ,userdetails, oShiftData);

                    // True only for a summary page opened by a mirrored click; a directly opened
                    // one gets false.
                    frmSummaryPage.isloaded = (e is RaiseRoutedEventArgs) ? true : false; 

                    NavigationService.Navigate(frmSummaryPage);
                }
                else
                {
                    errorList.Add("NoRecordFound");
                    ucSuccessErrorPopUp.SetError(errorList);
                    issuccess = false;
                }
            }

           // Only the page that got the real click forwards it; a mirrored page stops here, so the
           // event is not sent back.
           if (!(e is RaiseRoutedEventArgs))
           {
               if (winInactive != null && winActive.Tag != winInactive.Tag)
               {
                   var frmActiveEarly = (((WinMaster)winInactive).frmContent.Content as StaffAttendanceEarly);
                   if (frmActiveEarly != null)
                   {
                       // The lists must be copied before RaiseEvent, because the mirrored handler
                       // checks oMember right away instead of calling the service.
                       frmActiveEarly.oMember = oMember;
                       frmActiveEarly.oPalmVein = oPalmVein;
                       frmActiveEarly.oShiftData = oShiftData;

                       frmActiveEarly.txtComments.RaiseEvent(new RaiseRoutedEventArgs(ClickTextBox.ClickEvent, issuccess));
                   }
               }
           }
        }

    }
}
