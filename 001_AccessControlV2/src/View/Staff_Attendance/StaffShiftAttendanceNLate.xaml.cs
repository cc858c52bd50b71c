/*
 * Collects a late-arrival reason and a comment for a staff attendance entry, then looks up the
 * staff member's records and moves on to the attendance summary page. The page can run in two
 * windows at once. On load it binds its comment and reason controls to the same page shown in the
 * other window. On a user submit it copies its lookup results to that page and raises the same
 * click event there, so both windows validate and navigate together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AccessControl_V2.Controls;
using AccessControl_V2.Entity;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.Common;
using AccessControl_V2.Helpers;

namespace AccessControl_V2.View.Staff_Attendance
{
    /// <summary>
    /// Interaction logic for StaffShiftAttendanceNLate.xaml
    /// </summary>
    public partial class StaffShiftAttendanceNLate : Page
    {
        /// <summary>
        /// Read fresh from the shared helper each time. When it is non-null and its Tag differs
        /// from the active window's, it is treated as the second window showing a copy of this
        /// page.
        /// </summary>
        public Window winInactive
        {
            get
            {
                return AccessControl_V2.Helpers.Common.getInactiveWindow();
            }
        }

        public WinMaster winActive
        {
            get
            {
                return AccessControl_V2.Helpers.Common.getActiveWindow();
            }
        }
        /// <summary>
        /// Backs the reason combo box and is filled by FillLateCombobox when the page loads.
        /// </summary>
        List<comboxItem> cmbLateData = new List<comboxItem>();
        BrushConverter converter = new System.Windows.Media.BrushConverter();

        /// <summary>
        /// When true, Page_Loaded skips binding this page to the other window's page.
        /// </summary>
        public bool isloaded = false;
        private bool isBarcodeReader
        {
            get { return ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader; }
        }
        /// <summary>
        /// Holds the result of the latest submit and is passed along in the event raised on the
        /// other window's page.
        /// </summary>
        public bool issuccess = true;
        List<string> errorList = new List<string>();
        private string RegistrationId;
        private string[] userdetails;
        /// <summary>
        /// Filled by the data-exist lookup on a user submit, or copied in from the other window's
        /// page before its click is raised here. A non-empty list is what lets a submit navigate.
        /// </summary>
        public ArrayList oMember = new ArrayList();
        public ArrayList oPalmVein = new ArrayList();
        public ArrayList oShiftData = new ArrayList();
        /// <summary>
        /// The shift data and user details are only stored here so they can be handed to the
        /// summary page.
        /// </summary>
        public StaffShiftAttendanceNLate(string regId, ArrayList oShftData, string shiftinfo, string[] _userdetails)
        {
            InitializeComponent();
            txtComments.Focus();
            RegistrationId = regId;
            oShiftData = oShftData;
            userdetails = _userdetails;
        }

        private void FillLateCombobox()
        {
            // "-1" is the placeholder value that the submit check treats as no reason chosen.
            cmbLateData.Add(new comboxItem("---Select---", "-1"));

            cmbLateData.Add(new comboxItem("Personal", "Personal"));
            cmbLateData.Add(new comboxItem("Official", "Official"));

            cmbLateReason.ItemsSource = cmbLateData;
            cmbLateReason.DisplayMemberPath = "ComboDisplay";
            cmbLateReason.SelectedValuePath = "ComboValue";
            cmbLateReason.SelectedValue = -1;
        }

        private void txtComments_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // Sends the on-screen keypad's input to the focused text box; LostFocus detaches and
            // disables the keypad again.
            lateKeypad.grdKeyPad.IsEnabled = true;
            lateKeypad.txtKey = txt;
            txt.BorderBrush = converter.ConvertFromString("#D4D4D4") as SolidColorBrush;
            txt.Background = converter.ConvertFromString("#F6F6F6") as SolidColorBrush;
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
            // Moves the caret to the end of the comment whenever keyboard focus enters or leaves
            // the page, so keypad input appends to the text.
            this.IsKeyboardFocusWithinChanged += (objSender, args) =>
                {
                    txtComments.CaretIndex = txtComments.Text.Length;
                };
            if (!isloaded)
            {
                if (winInactive != null)
                {
                    // The two pages are linked only when another window exists, is tagged
                    // differently from the active one, and is currently showing this same page
                    // type.
                    if (winActive.Tag != winInactive.Tag)
                    {
                        StaffShiftAttendanceNLate prev = (((WinMaster)winInactive).frmContent.Content as StaffShiftAttendanceNLate);
                        if (prev != null)
                        {
                            // The comment boxes are bound to each other in both directions, so
                            // typing in either shows in both. The reason combo is bound only on
                            // the other page, so that page's text follows this one's selection.
                            prev.txtComments.SetBinding(TextBox.TextProperty, new Binding
                            {
                                Source = txtComments,
                                Path = new PropertyPath("Text"),
                                Mode = BindingMode.TwoWay
                            });
                            txtComments.SetBinding(TextBox.TextProperty, new Binding
                            {
                                Source = prev.txtComments,
                                Path = new PropertyPath("Text"),
                                Mode = BindingMode.TwoWay
                            });
                            prev.cmbLateReason.SetBinding(ComboBox.TextProperty, new Binding
                            {
                                Source = cmbLateReason,
                                Path = new PropertyPath("Text"),
                                Mode = BindingMode.TwoWay
                            });
                        }
                    }
                }
            }
        }

        private void txtComments_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter counts as a submit only while the box's button is visible, and it calls
                // the click handler with a user-style event.
                if (txtComments.ButtonVisibility == Visibility.Visible)
                    txtComments_Click(txtComments, new RoutedEventArgs(AccessControl_V2.Controls.ClickTextBox.ClickEvent, true));
            }
        }
        private void txtComments_Click(object sender, RoutedEventArgs e)
        {
            // Both checks always run, so every missing field is reported at once. For example, no
            // reason and a blank comment give two errors in one popup.
            issuccess = true;
            errorList.Clear();
            if (cmbLateReason.SelectedValue.ToString() == "-1")
            {
                errorList.Add("errorlatecomboboxnull");
                issuccess = false;
            }
            if (string.IsNullOrEmpty(txtComments.Text.Trim()))
            {
                errorList.Add("errorlatecommentnull");
                issuccess = false;
            }

            if (errorList.Count > 0)
            {
                ucSuccessErrorPopUp.SetError(errorList);
            }

            if (issuccess == true)
            {
                AccessControl_V2_Wrapper oWrapper = new AccessControl_V2_Wrapper();

                AccessControl_V2_Controller.Common.Common.VerificatinoMode oVerificationMode;
                // Only the exact setting "1:1" selects one-to-one verification; any other value
                // falls back to identification.
                switch (ApplicationVariables.staffVarificationMode)
                {
                    case "1:1":
                        oVerificationMode = AccessControl_V2_Controller.Common.Common.VerificatinoMode.VERIFY;
                        break;
                    default:
                        oVerificationMode = AccessControl_V2_Controller.Common.Common.VerificatinoMode.IDENTIFY;
                        break;
                }

                bool IsDataExist;
                // The lookup runs only for a user submit. A raised event comes from the other
                // window, which has already copied its member and palm vein lists to this page.
                if (!(e is RaiseRoutedEventArgs))
                    IsDataExist = oWrapper.Verify_DataExist_ForStaff_Attendance(RegistrationId, oVerificationMode, ref oMember, ref oPalmVein);

                bool IsRaiseArgs = e is RaiseRoutedEventArgs;

                // Navigation depends on the member list, not on the lookup's return value.
                if (oMember.Count > 0)
                {
                    if (isBarcodeReader)
                    {
                        StaffAttendanceSummary oAttendance = new StaffAttendanceSummary(cmbLateReason.SelectedValue.ToString(), txtComments.Text.Trim(), "", "", userdetails, oShiftData);

                        oAttendance.isloaded = true;

                        this.NavigationService.Navigate(oAttendance);
                    }
                    else
                    {
                        StaffAttendanceSummary oAttendance = new StaffAttendanceSummary(cmbLateReason.SelectedValue.ToString(), txtComments.Text.Trim(), "", "", userdetails, oShiftData);

                        // On a reader workstation the summary always gets isloaded set to true.
                        // Otherwise only the copy opened by a raised event gets true, and the
                        // user's own summary gets false.
                        oAttendance.isloaded = IsRaiseArgs;
                        this.NavigationService.Navigate(oAttendance);
                    }
                }
                else if (oMember.Count == 0)
                {
                    // errorList is empty at this point because validation passed, so the popup
                    // shows only this message.
                    errorList.Add("NoRecordFound");
                    ucSuccessErrorPopUp.SetError(errorList);
                    issuccess = false;
                }
            }

            // Only a user submit is forwarded to the other window, so the raised event is never
            // sent back and cannot loop.
            if (!(e is RaiseRoutedEventArgs))
            {
                if (winInactive != null)
                {
                    if (winActive.Tag != winInactive.Tag)
                    {
                        StaffShiftAttendanceNLate prev = (((WinMaster)winInactive).frmContent.Content as StaffShiftAttendanceNLate);
                        if (prev != null)
                        {
                            // The results are copied before the event is raised because the other
                            // page skips its own lookup and decides whether to navigate from
                            // oMember.
                            prev.oMember = oMember;
                            prev.oPalmVein = oPalmVein;
                            prev.oShiftData = oShiftData;
                            // The raised args carry this page's success flag. The other page still
                            // reruns field validation on its own bound controls.
                            prev.txtComments.RaiseEvent(new RaiseRoutedEventArgs(ClickTextBox.ClickEvent, issuccess));
                        }
                    }
                }
            }
        }
    }
}
