using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using AccessControl_V2.Helpers;
using AccessControl_V2.View.Checkin;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View
{
    /// <summary>
    /// Check-in of a member of another center of the tenant's reciprocity group: the member picks
    /// the home center and types the registration number; the member's enrolment and memberships
    /// are fetched from the server into the local database, then the member is checked in as at
    /// this center's own check-in. The copy on the other screen (isLoaded) only shows the page.
    /// </summary>
    public partial class MultiCenter : IdentifyPage
    {
        public bool isLoaded = false;
        private List<string> ErrorList = new List<string>();

        public MultiCenter()
        {
            InitializeComponent();
        }

        protected override TextBlock MessageText
        {
            get { return txtmsg; }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            winActive.HeaderVisible("multicenter");
            SetMessage("Info_1to1");
            ucKeypad.grpAlpha.Visibility = Visibility.Hidden;
            ucKeypad.grpNumeric.Visibility = Visibility.Visible;
            ucKeypad.txtKey = txtRegistrationId;
            List<comboxItem> centers = new List<comboxItem>();
            // The kiosk's own tenant is left out, so only the other centers of the reciprocity
            // group can be picked, ordered by name.
            foreach (DataRow row in AccessControl_V2_Controller.Common.Common.oleDbExecuteDataSet("SELECT TenantId, TenantName FROM AC_ReciprocityTenantGroup WHERE TenantId <> ? ORDER BY TenantName",
                new OleDbParameter[] { new OleDbParameter("@TenantId", ApplicationVariables.TenantId) }).Rows)
                centers.Add(new comboxItem(Convert.ToString(row["TenantName"]), Convert.ToString(row["TenantId"])));
            cmbCenter.ItemsSource = centers;
            cmbCenter.DisplayMemberPath = "ComboDisplay";
            cmbCenter.SelectedValuePath = "ComboValue";
            // The mirrored copy only shows the page: with both inputs disabled, the member can
            // type and choose only on the screen that does the check-in.
            cmbCenter.IsEnabled = txtRegistrationId.IsEnabled = !isLoaded;
        }

        private void txtRegistrationId_Click(object sender, RoutedEventArgs e)
        {
            string regId = txtRegistrationId.Text.Trim();
            ErrorList.Clear();
            // SelectedValue stays null until a center is picked, so a number with no center is
            // refused the same way as an empty number.
            if (regId == string.Empty || cmbCenter.SelectedValue == null)
            {
                ErrorList.Add("RequiredField");
                ucSuccessErrorPopUp.SetError(ErrorList);
                return;
            }
            // The combo's value is the TenantId text set as ComboValue above.
            int homeTenant = Convert.ToInt32(cmbCenter.SelectedValue);
            AC_ProxyContainer proxy = AC_ProxyContainer.GetInstance();
            // Whatever the server returns is written to the local database before the lookup. A
            // null or empty reply leaves local rows as they are, so a member copied on an earlier
            // visit can still be found.
            List<Ac_MemberEnrollment> enrolments = proxy.Ac_MemberEnrollment_ReadFromServer(ApplicationVariables.TenantId, homeTenant, ApplicationVariables.MachineId, ApplicationVariables.MachineKey, regId);
            if (enrolments != null && enrolments.Count > 0)
                ClientWrapper.Ac_MemberEnrollment_WritetoClient(enrolments);
            List<Ac_AccessVerification> memberships = proxy.Ac_AccessVerification_ReadFromServer(ApplicationVariables.TenantId, homeTenant, ApplicationVariables.MachineId, ApplicationVariables.MachineKey, regId);
            if (memberships != null && memberships.Count > 0)
                ClientWrapper.Ac_AccessVerification_WritetoClient(memberships);

            // The lookup reads only the local database. A failed fetch with no earlier copy shows
            // as NoRecordFound.
            if (!ClientWrapper.Verify_DataExist(regId, ref oUser, "Member") || oUser.Count == 0)
            {
                ErrorList.Add("NoRecordFound");
                ucSuccessErrorPopUp.SetError(ErrorList);
                return;
            }
            OnIdentified((string[])oUser[0]);
        }

        protected override void OnIdentified(string[] record)
        {
            // The member was found by a typed number, not by the sensor, so the check-in is
            // recorded as 1:1.
            ApplicationVariables.CurrentVerificationMode = "1:1";
            CheckinMember(record, record[16]);
        }
    }
}
