/*
 * Shows the customer found for a registration id so the operator can confirm it before palm
 * registration. On load the record is looked up again, and its name, client id, registration id,
 * representative and photo are displayed. Yes opens RegistrationPlacePalm, and No returns to a
 * fresh MemberRegistration. A real click in one window is replayed on the confirmation page in the
 * other window through RaiseMouseButtonEventArgs. Replayed clicks are not sent back, which keeps
 * both windows in step without looping.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using AccessControl_V2.Entity;
using AccessControl_V2.Controler;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller.Common;
using System.Windows.Media.Animation;
using System.Windows.Threading;
namespace AccessControl_V2.View.Registration
{
    /// <summary>
    /// Interaction logic for MemberRegistration_Confirmation.xaml
    /// </summary>
    public partial class MemberRegistration_Confirmation : Page
    {
        /// <summary>
        /// Filled in Page_Loaded. On a mirrored page it is overwritten by the page that replays
        /// Yes.
        /// </summary>
        CustomerInformation objCustomerInformation;
        string registrationid;
        Window winInactive
        {
            get
            {
                return AccessControl_V2.Helpers.Common.getInactiveWindow();
            }
        }

        WinMaster WinActive
        {
            get
            {
                return AccessControl_V2.Helpers.Common.getActiveWindow();
            }
        }
        public MemberRegistration_Confirmation()
        {
            InitializeComponent();
        }
        public MemberRegistration_Confirmation(string val)
            : this()
        {
            // Kept until Page_Loaded, which fills the id box from it and looks the record up.
            registrationid = val;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            txtRegistrationId.Text = registrationid;
            objCustomerInformation = AccessControl_V2.Controler.MemberInformation.GetCustomerInformation(txtRegistrationId.Text.Trim());

            // The tooltip shows the full name as well.
            this.txtName.ToolTip = this.txtName.Text = objCustomerInformation.MemberName;
            txtClientId.Text = objCustomerInformation.ClientID;
            txtRegId.Text = objCustomerInformation.RegistrationId;
            txtClientRep.Text = objCustomerInformation.ClientRep;

            // With no image path the image keeps its default. Otherwise the path is appended to
            // the lower-cased application base directory. If building the URI or the bitmap
            // throws, the exception is caught and the image is left unset.
            if (objCustomerInformation.MemberImagePath != null)
            {
                try
                {
                    Uri uri = new Uri(Convert.ToString(AppDomain.CurrentDomain.BaseDirectory.ToLower()) + Convert.ToString(objCustomerInformation.MemberImagePath));
                    imgMember.Source = new BitmapImage(uri);
                }
                catch (Exception)
                {

                }
            }

        }
        private void btnYes_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e is AccessControl_V2.Helpers.RaiseMouseButtonEventArgs)
            {
                // For auth groups 3, 5, 8 and 12, the palm page receives the trimmed
                // RegistrationId from the record. Every other group receives the trimmed id from
                // the box. Group 5, for example, takes objCustomerInformation.RegistrationId.
                RegistrationPlacePalm optForm = ApplicationVariables.AuthGroupId == 3
                                                 || ApplicationVariables.AuthGroupId == 5
                                                 || ApplicationVariables.AuthGroupId == 12
                                                 || ApplicationVariables.AuthGroupId == 8
                                                ? new RegistrationPlacePalm(this.objCustomerInformation.RegistrationId.Trim(), objCustomerInformation.RecordType, this.txtClientId.Text, this.txtName.Text)
                                                : new RegistrationPlacePalm(this.txtRegistrationId.Text.Trim(), objCustomerInformation.RecordType, this.txtClientId.Text, this.txtName.Text);
                                                
                // Only the replayed navigation sets isLoaded on the palm page.
                optForm.isLoaded = true;
                this.NavigationService.Navigate(optForm);
                
            }
            else
            {
                RegistrationPlacePalm optForm = ApplicationVariables.AuthGroupId == 3
                                                 || ApplicationVariables.AuthGroupId == 5
                                                 || ApplicationVariables.AuthGroupId == 12
                                                 || ApplicationVariables.AuthGroupId == 8
                                                 ? new RegistrationPlacePalm(this.objCustomerInformation.RegistrationId.Trim(), objCustomerInformation.RecordType, this.txtClientId.Text, this.txtName.Text)
                                                : new RegistrationPlacePalm(this.txtRegistrationId.Text.Trim(), objCustomerInformation.RecordType, this.txtClientId.Text, this.txtName.Text);

                this.NavigationService.Navigate(optForm);
                // If the other window shows a confirmation page, it receives this page's id and
                // record plus a replayed Yes, so both windows move to the palm page together.
                if (this.winInactive != null)
                {
                    if (this.WinActive.Tag != this.winInactive.Tag)
                    {
                        
                        MemberRegistration_Confirmation MemberRegistrationConfirmationInactive = ((WinMaster)this.winInactive).frmContent.Content as MemberRegistration_Confirmation;

                        if (MemberRegistrationConfirmationInactive != null)
                        {
                            MemberRegistrationConfirmationInactive.txtRegistrationId.Text = this.txtRegistrationId.Text.Trim();
                            MemberRegistrationConfirmationInactive.objCustomerInformation = this.objCustomerInformation;
                            MemberRegistrationConfirmationInactive.btnYes.RaiseEvent(new AccessControl_V2.Helpers.RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true)
                            {
                                RoutedEvent = Mouse.MouseUpEvent,
                                Source = MemberRegistrationConfirmationInactive.btnYes
                            });

                        }
                    }
                }
                
            }

        }

        private void btnNo_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MemberRegistration optForm = new MemberRegistration();
            this.NavigationService.Navigate(optForm);

            // Both real and replayed clicks navigate back, but only a real click is passed on to
            // the other window.
            if (!(e is AccessControl_V2.Helpers.RaiseMouseButtonEventArgs))
            {
                if (this.winInactive != null)
                {
                    if (this.WinActive.Tag != this.winInactive.Tag)
                    {
                        MemberRegistration_Confirmation MemberRegistrationConfirmationInactive = ((WinMaster)this.winInactive).frmContent.Content as MemberRegistration_Confirmation;

                        if (MemberRegistrationConfirmationInactive != null)
                            MemberRegistrationConfirmationInactive.btnNo.RaiseEvent(new AccessControl_V2.Helpers.RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true)
                            {
                                RoutedEvent = Mouse.MouseUpEvent,
                                Source = MemberRegistrationConfirmationInactive.btnNo
                            });
                    }
                }
            }
        }
    }
}
