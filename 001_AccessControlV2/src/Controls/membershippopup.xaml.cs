/*
 * Membership popup that lists access-verification records and disables the active window and the
 * inactive window while it is open. SetProducts fills the list, stores the refusal message and
 * opens the popup; the close button re-enables both windows and raises
 * UserControlCloseButtonClicked so the host can react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2.Helpers;
using AccessControl_V2_Controller;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for membershippopup.xaml
    /// </summary>
    public partial class membershippopup : UserControl
    {
        public int memberid = 0;
        public string FalseMessage;
        AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();
        BrushConverter converter = new BrushConverter();
        /// <summary>
        /// Looked up on every access through Common, so it can be null or change between calls.
        /// </summary>
        public WinMaster winMain
        {
            get
            {
                return Common.getActiveWindow();
            }
        }
        public Window winMainInactive
        {
            get
            {
                return Common.getInactiveWindow();
            }
        }
        public membershippopup()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Call this to show the popup; the list binds directly to the given collection, and
        /// falseMessage is kept for the activate link.
        /// </summary>
        public void SetProducts(List<Ac_AccessVerification> Ac_AccessVerificationCollection, string falseMessage)
        {
            lstmembershipname.ItemsSource = Ac_AccessVerificationCollection;
            FalseMessage = falseMessage;
            membershipactivepopup.IsOpen = true;

            if (winMain != null)
                winMain.IsEnabled = false;

            if (winMainInactive != null)
            {
                winMainInactive.IsEnabled = false;
                // Assumes the inactive window is a WinMaster whose frame holds a Page; if that
                // page has no "ucproductcheckin" element, no product popup is opened.
                productcheckinpopup ucProdPopup = ((Page)(winMainInactive as WinMaster).frmContent.Content).FindName("ucproductcheckin") as productcheckinpopup;
                if (ucProdPopup != null)
                    ucProdPopup.PopUpMessage.IsOpen = true;
            }
        }

        /// <summary>
        /// Reverses SetProducts: closes the popup and re-enables both windows when present, then
        /// notifies listeners.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            membershipactivepopup.IsOpen = false;
            if (winMain != null)
                winMain.IsEnabled = true;
            if (winMainInactive != null)
                winMainInactive.IsEnabled = true;
            OnUserControlCloseButtonClick();
        }
        public event EventHandler UserControlCloseButtonClicked;
        private void OnUserControlCloseButtonClick()
        {
            // Raised only when at least one handler is attached.
            if (UserControlCloseButtonClicked != null)
            {
                UserControlCloseButtonClicked(this, EventArgs.Empty);
            }
        }
        private void lnkActivate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Both branches are empty, so the link currently does nothing; a null FalseMessage
            // would throw here.
            if (FalseMessage.Contains("freeze"))
            {
            }
            else
            {
            }
        }
    }
}
