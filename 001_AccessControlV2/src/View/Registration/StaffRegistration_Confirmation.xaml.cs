/*
 * Shows a staff member's details so the operator can confirm them. Yes moves on to palm
 * registration and No goes back to member registration. The details are looked up by registration
 * id when the page loads. When an inactive master window with a different Tag is also showing this
 * page, each click is repeated on that window's matching button through a raised mouse-up event.
 * That event is recognised by its RaiseMouseButtonEventArgs type, so the repeated click does not
 * bounce back.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using AccessControl_V2.Controler;
using AccessControl_V2.Entity;
using AccessControl_V2_Controller.Common;
using Common = AccessControl_V2.Helpers.Common;
using AccessControl_V2.Helpers;

namespace AccessControl_V2.View.Registration
{
    /// <summary>
    /// Interaction logic for StaffRegistration_Confirmation.xaml
    /// </summary>
    public partial class StaffRegistration_Confirmation
    {
        #region Class Objects
        /// <summary>
        /// Both window properties ask Common again on every access instead of keeping a reference.
        /// </summary>
        Window winInactive
        {
            get { return Common.getInactiveWindow(); }
        }
        WinMaster winActive
        {
            get { return Common.getActiveWindow(); }
        }
        CustomerInformation objCustomerInformation;
        /// <summary>
        /// Only the constructor that takes an id sets this; with the parameterless constructor it
        /// stays null when Page_Loaded copies it into the text box.
        /// </summary>
        string registrationid;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor With Registration id
        /// </summary>
        /// <param name="val">It will represent registraion id of client</param>
        public StaffRegistration_Confirmation(string val)
            : this()
        {
            registrationid = val;
        }
        /// <summary>
        /// StaffRegistration_Confirmation Constructor
        /// </summary>
        public StaffRegistration_Confirmation()
        {
            InitializeComponent();

        }
        #endregion

        #region Controls Events
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            txtRegistrationId.Text = registrationid;
            // The lookup uses the trimmed text box value, and its members are read straight away
            // with no null check on the result.
            objCustomerInformation = MemberInformation.GetCustomerInformation(txtRegistrationId.Text.Trim());
            txtName.ToolTip = txtName.Text = objCustomerInformation.MemberName;
            txtClientId.Text = objCustomerInformation.ClientID;
            txtRegId.Text = objCustomerInformation.RegistrationId;
            txtDepartment.Text = objCustomerInformation.UserDepartment;
            if (objCustomerInformation.MemberImagePath != null)
            {
                try
                {
                    // The stored image path is joined to the lowercased application base directory
                    // by plain string concatenation. Any failure to build or load the image is
                    // swallowed, and the image is left unset.
                    Uri iUri = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower()) + Convert.ToString(objCustomerInformation.MemberImagePath));
                    imgStaff.Source = new BitmapImage(iUri);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region ButtonEvents
        private void btnYes_MouseUp(object sender, MouseButtonEventArgs e)
        {
            RegistrationPlacePalm frm;
            // For auth groups 3, 5, 8 and 12 the id passed on comes from the loaded customer
            // record; every other group passes the text box value.
            if (ApplicationVariables.AuthGroupId == 3 || ApplicationVariables.AuthGroupId == 5 ||
                            ApplicationVariables.AuthGroupId == 12 || ApplicationVariables.AuthGroupId == 8)
                frm = new RegistrationPlacePalm(objCustomerInformation.RegistrationId.Trim(), objCustomerInformation.RecordType, txtClientId.Text, txtName.Text);
            else
                frm = new RegistrationPlacePalm(txtRegistrationId.Text.Trim(), objCustomerInformation.RecordType, txtClientId.Text, txtName.Text);

            // A repeated click marks the palm page as loaded before navigating to it.
            if (e is RaiseMouseButtonEventArgs)
                frm.isLoaded = true;
            NavigationService.Navigate(frm);
            // Returning here stops a repeated click from being sent back to the window it came
            // from.
            if (e is RaiseMouseButtonEventArgs)
                return;

            // Clicks are repeated only when an inactive window exists and its Tag is a different
            // object from the active window's Tag.
            if (winInactive != null)
                if (winActive.Tag != winInactive.Tag)
                {
                    StaffRegistration_Confirmation objMain = ((winInactive as WinMaster).frmContent.Content) as StaffRegistration_Confirmation;
                    if (objMain != null)
                    {
                        // The id and customer record are copied to the other page before raising
                        // the event, so its Yes handler builds the palm page from the same data.
                        objMain.txtRegistrationId.Text = txtRegistrationId.Text.Trim();
                        objMain.objCustomerInformation = objCustomerInformation;
                        objMain.btnYes.RaiseEvent(new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true)
                        {
                            RoutedEvent = Mouse.MouseUpEvent,
                            Source = objMain.btnYes
                        });
                    }
                }
        }

        private void btnNo_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // No always opens a new registration page, then repeats the click only on an inactive
            // window that is showing this confirmation page.
            MemberRegistration frm = new MemberRegistration();
            NavigationService.Navigate(frm);
            if (e is RaiseMouseButtonEventArgs)
                return;

            if (winInactive != null)
                if (winActive.Tag != winInactive.Tag)
                {
                    StaffRegistration_Confirmation objMain = ((winInactive as WinMaster).frmContent.Content) as StaffRegistration_Confirmation;
                    if (objMain != null)
                        objMain.btnNo.RaiseEvent(new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true)
                        {
                            RoutedEvent = Mouse.MouseUpEvent,
                            Source = objMain.btnNo
                        });
                }
        }

        #endregion
    }
}
