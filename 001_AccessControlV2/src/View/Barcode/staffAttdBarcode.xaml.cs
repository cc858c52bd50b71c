using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AccessControl_V2.View.Staff_Attendance;
using AccessControl_V2_Controller;

namespace AccessControl_V2.View.Barcode
{
    /// <summary>
    /// Staff shift attendance at a barcode/card reader workstation: the staff card's number (typed
    /// by the reader, Enter ends it) finds the staff member, then the punch goes on as on the palm
    /// attendance page.
    /// </summary>
    public partial class staffAttdBarcode : Page
    {
        private AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();
        private ArrayList oMember = new ArrayList();
        private List<string> ErrorList = new List<string>();

        public staffAttdBarcode()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            txtmsg.SetResourceReference(TextBlock.TextProperty, "barcoderfv");
            txtRegistration.Focus();
        }

        private void txtRegistration_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter with only whitespace does nothing.
            if (e.Key == Key.Return && txtRegistration.Text.Trim() != string.Empty)
                txtRegistration_Click(sender, e);
        }

        private void txtRegistration_Click(object sender, RoutedEventArgs e)
        {
            string key = txtRegistration.Text.Trim();
            // Cleared before the lookup so the next scan starts empty, even after an error.
            txtRegistration.Text = string.Empty;
            ErrorList.Clear();
            // The "Staff" type limits the lookup to staff. Only the first row found is used.
            if (key == string.Empty)
                ErrorList.Add("barcoderfv");
            else if (!ClientWrapper.Verify_DataExist(key, ref oMember, "Staff") || oMember.Count == 0)
                ErrorList.Add("NoRecordFound");
            if (ErrorList.Count > 0)
            {
                ucSuccessErrorPopUp.SetError(ErrorList);
                return;
            }
            // A null page means the staff member has no shift to punch. The message then replaces
            // the prompt and the page stays.
            Page next = StaffAttendancePalmProcess.NextAttendancePage((string[])oMember[0]);
            if (next == null)
                txtmsg.SetResourceReference(TextBlock.TextProperty, "noshiftfound");
            else
                NavigationService.Navigate(next);
        }
    }
}
