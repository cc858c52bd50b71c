/*
 * Shows the granted or denied result of a check-in, then leaves for a check-in screen. It leaves
 * when a timer set to ApplicationVariables.WaitScreen seconds fires, when the user taps a
 * verification mode label, or when text is typed into txtRegistrationId. On load the page colours
 * the result banner from isgranted, highlights the current mode label and starts the timer unless
 * isloaded is set. Navigations are repeated in the inactive window from Common when it exists. The
 * active window's new page gets false in its flag and the mirrored page gets true.
 */
using AccessControl_V2.Controls;
using AccessControl_V2.Helpers;
using AccessControl_V2.View;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Security.Cryptography;
using System.Xml.Serialization;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.Common;
using Common = AccessControl_V2.Helpers.Common;
using System.Windows.Media.Effects;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Interaction logic for Staff_checkin_memberview_1_G_MSG.xaml
    /// </summary>
    public partial class Staff_checkin_memberview_1_G_MSG : Page
    {
        #region Property

        /// <summary>
        /// When true, Loaded neither creates nor starts the timer, so timer stays null and the null
        /// checks in the handlers skip stopping it.
        /// </summary>
        public bool isloaded = false;
        /// <summary>
        /// Return timer. It also holds the active and inactive windows captured at load, and
        /// timer_Tick navigates those rather than asking Common again.
        /// </summary>
        DispatcherTimerClass timer;

        /// <summary>
        /// WinForms rich text box built here and placed into grdrelay through a WindowsFormsHost
        /// during Loaded.
        /// </summary>
        System.Windows.Forms.RichTextBox rtbDisplayData;

        public string strDisplay { get; set; }
        /// <summary>
        /// Must be set before the page loads, because changestatusmessage reads it once from Loaded
        /// to pick the green or red banner.
        /// </summary>
        public bool isgranted = false;

        /// <summary>
        /// Read through Common on every access, so it reflects the windows at the moment of use
        /// rather than at construction.
        /// </summary>
        private Window winInActive
        {
            get { return Common.getInactiveWindow(); }
        }
        private WinMaster winActive
        {
            get { return Common.getActiveWindow(); }
        }
        #endregion

        #region Constructor

        public Staff_checkin_memberview_1_G_MSG()
        {
            InitializeComponent();

            rtbDisplayData = new System.Windows.Forms.RichTextBox();
            rtbDisplayData.Width = 100;
            rtbDisplayData.Height = 100;
            rtbDisplayData.Name = "rtbDisplayData";
            // The keypad grid is enabled and focus is sent to txtregid, whose GotFocus handler
            // then points the keypad at that box.
            ucKeypad.grdKeyPad.IsEnabled = true;
            this.Loaded += new RoutedEventHandler(Staff_checkin_memberview_1_G_MSG_Loaded);
            txtregid.GotFocus += new RoutedEventHandler(txtregid_GotFocus);
            txtregid.Focus();
        }

        /// <summary>
        /// Retargets the shared on-screen keypad at whichever box raised GotFocus and enables its
        /// key grid, so key presses land in the focused box.
        /// </summary>
        private void txtregid_GotFocus(object sender, RoutedEventArgs e)
        {
            ucKeypad.grdKeyPad.IsEnabled = true;
            ucKeypad.txtKey = (TextBox)sender;
        }
        #endregion

        #region Private Function

        private void Staff_checkin_memberview_1_G_MSG_Loaded(object sender, RoutedEventArgs e)
        {
            // All three mode labels are reset to grey first, so only the one picked by the switch
            // below ends up orange.
            lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
            lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
            lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");

            WindowsFormsHost objWinFormHost1 = new WindowsFormsHost();
            objWinFormHost1.Child = rtbDisplayData;
            grdrelay.Children.Add(objWinFormHost1);

            changestatusmessage();

            // After load the keypad writes into txtRegistrationId, so the first key press fires
            // txtRegistrationId_TextChanged and leaves this page.
            ucKeypad.txtKey = txtRegistrationId;

            // The mode is lower-cased before matching, so "1:G" matches "1:g". Any value other
            // than 1:g or 1:1, including 1:n, highlights the 1:N label.
            switch ((ApplicationVariables.CurrentVerificationMode).ToLower())
            {
                case "1:g": lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Orange");
                    break;
                case "1:1": lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Orange"); 
                    break;
                default : lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Orange"); 
                    break;
            }

            if (!isloaded)
            {
                timer = new DispatcherTimerClass();
                timer.ActiveWin = winActive;
                timer.InActiveWin = winInActive;
                // For example, a WaitScreen of 5 makes the tick fire 5 seconds after load.
                timer.Interval = TimeSpan.FromSeconds(ApplicationVariables.WaitScreen);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
            }
        }

        /// <summary>
        /// Stopping here keeps a pending tick from navigating both windows after this page has been
        /// left.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null)
                timer.Stop();
        }

        /// <summary>
        /// Colours are fixed hex strings, the message text is the "accessgranted" or
        /// "contactreception" resource, and the ellipse shows a check mark or a cross.
        /// </summary>
        private void changestatusmessage()
        {
            string apppath = AppDomain.CurrentDomain.BaseDirectory;

            if (isgranted)
            {
                BrushConverter bcgranted = new BrushConverter();
                Brush colorgranted;
                colorgranted = (Brush)bcgranted.ConvertFromString("#E9F5CD"); lblAccessMessage.Background = colorgranted;
                colorgranted = (Brush)bcgranted.ConvertFromString("#FF73930A"); lblAccessMessage.BorderBrush = colorgranted;
                colorgranted = (Brush)bcgranted.ConvertFromString("#738D10"); txtaccessmsg.Foreground = colorgranted;
                txtaccessmsg.SetResourceReference(TextBlock.TextProperty, "accessgranted");
                colorgranted = (Brush)bcgranted.ConvertFromString("#FF73930A"); ellipseYesNo.Fill = colorgranted; txtYesNo.Text = "√";
                lblAccessMessage.Visibility = Visibility.Visible;
                ellipseYesNo.Visibility = Visibility.Visible;


            }
            else
            {
                BrushConverter bcdenied = new BrushConverter(); Brush colordenied;
                colordenied = (Brush)bcdenied.ConvertFromString("#FFFCDFE3"); lblAccessMessage.Background = colordenied;
                colordenied = (Brush)bcdenied.ConvertFromString("#FFC12727"); lblAccessMessage.BorderBrush = colordenied;
                colordenied = (Brush)bcdenied.ConvertFromString("#FFC72425"); txtaccessmsg.Foreground = colordenied;
                txtaccessmsg.SetResourceReference(TextBlock.TextProperty, "contactreception");
                colordenied = (Brush)bcdenied.ConvertFromString("#FFC12727"); ellipseYesNo.Fill = colordenied; txtYesNo.Text = "Х";
                lblAccessMessage.Visibility = Visibility.Visible;
                ellipseYesNo.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Event

        private void timer_Tick(object sender, EventArgs e)
        {
            // The target is chosen by VerificationMode, not by CurrentVerificationMode, which only
            // picks the highlighted label.
            if (ApplicationVariables.VerificationMode.ToLower() == "1:n")
            {
                timer.ActiveWin.frmContent.Navigate(new Checkin_Palm(ApplicationVariables.VerificationMode.ToLower()) { isLoaded = false });

                // The mirrored page is sent to the inactive window whenever one was captured,
                // without the Tag comparison the click handler uses.
                if (timer.InActiveWin != null)
                    ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin_Palm(ApplicationVariables.VerificationMode.ToLower()) { isLoaded = true });
            }
            else
            {
                timer.ActiveWin.frmContent.Navigate(new Checkin_Group(ApplicationVariables.VerificationMode) { isloading = false });

                if (timer.InActiveWin != null)
                    ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin_Group(ApplicationVariables.VerificationMode.ToLower()) { isloading = true });
            }
            // Stopped after navigating, so the timer leads to exactly one navigation.
            timer.Stop();
        }

        /// <summary>
        /// Runs for a real click and for the replayed call coming from the other window's page. The
        /// replay is recognised by its RaiseMouseButtonEventArgs, which stops it being forwarded
        /// back again.
        /// </summary>
        private void lblVerificationMode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (timer != null)
                timer.Stop();

            // The label text is lower-cased, so a label reading "1:G" becomes "1:g" and opens
            // Checkin_Group("1:g").
            if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:g" || ((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:1")
            {
                Checkin_Group ucCheckin_Group = new Checkin_Group(((System.Windows.Controls.Label)sender).Content.ToString().ToLower());
                NavigationService.Navigate(ucCheckin_Group);
            }
            else if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:n")
            {
                // isLoaded is true only when this is the replayed call from the other window.
                Checkin_Palm ucCheckin_Palm = new Checkin_Palm("1:n") { isLoaded = (e is RaiseMouseButtonEventArgs) ? true : false };
                ucCheckin_Palm.txtRegistrationId.Visibility = Visibility.Hidden;
                NavigationService.Navigate(ucCheckin_Palm);
            }

            // Only a real click is forwarded to the inactive window.
            if (!(e is RaiseMouseButtonEventArgs))
            {
                if (winInActive != null)
                {
                    // Forwarding happens only when the two windows hold different Tag objects and
                    // the inactive window currently shows this same page type.
                    if (winInActive.Tag != winActive.Tag)
                    {
                        if (((WinMaster)winInActive).frmContent.Content as Staff_checkin_memberview_1_G_MSG != null)
                        {
                            // The label text is matched in upper case to the other page's own
                            // label, so "1:G" passes that page's lbl1toG. Text matching none of
                            // the three passes this sender unchanged.
                            string strMsg = Convert.ToString(((System.Windows.Controls.Label)sender).Content);
                            (((WinMaster)winInActive).frmContent.Content as Staff_checkin_memberview_1_G_MSG).lblVerificationMode_MouseUp(strMsg == "1:N" ? ((Staff_checkin_memberview_1_G_MSG)((WinMaster)winInActive).frmContent.Content).lbl1toN : strMsg == "1:G" ? ((Staff_checkin_memberview_1_G_MSG)((WinMaster)winInActive).frmContent.Content).lbl1toG : strMsg == "1:1" ? ((Staff_checkin_memberview_1_G_MSG)((WinMaster)winInActive).frmContent.Content).lbl1to1 : sender
                                , new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any change to the registration text stops the timer and leaves for a check-in page that
        /// carries the text typed so far.
        /// </summary>
        private void txtRegistrationId_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (timer != null)
                timer.Stop();
            // The first test lower-cases VerificationMode and the second compares it as stored.
            if (ApplicationVariables.VerificationMode.ToLower() == "1:g" || ApplicationVariables.VerificationMode == "1:1")
            {
                Checkin_Group ucCheckin_Group = new Checkin_Group(ApplicationVariables.VerificationMode) { isloading = false };
                ucCheckin_Group.txtRegistrationId.Text = txtRegistrationId.Text;
                NavigationService.Navigate(ucCheckin_Group);

                if (winInActive != null)
                {
                    if (winInActive.Tag != winActive.Tag)
                    {
                        // The mirrored group page gets isloading true and the same text, and is
                        // sent only when the windows' Tags differ.
                        Checkin_Group ucCheckin_Group1 = new Checkin_Group(ApplicationVariables.VerificationMode) { isloading = true };
                        ucCheckin_Group1.txtRegistrationId.Text = this.txtRegistrationId.Text;
                        ((WinMaster)winInActive).frmContent.Navigate(ucCheckin_Group1);
                    }
                }
            }
            else
            {
                // In the palm branch the typed text is not carried over. The inactive window is
                // navigated whenever it exists.
                NavigationService.Navigate(new Checkin_Palm(ApplicationVariables.VerificationMode) { isLoaded = false });

                if (winInActive != null)
                {
                    ((WinMaster)winInActive).frmContent.Navigate(new Checkin_Palm(ApplicationVariables.VerificationMode) { isLoaded = true});
                }
            }
        }
        #endregion
    }
}
