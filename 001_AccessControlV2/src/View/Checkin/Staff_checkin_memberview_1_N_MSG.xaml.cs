/*
 * Shows the granted or denied result of a check-in and returns to a check-in screen after
 * ApplicationVariables.WaitScreen seconds, or earlier when a verification mode label is tapped. On
 * load it colours the banner from isgranted, highlights the current mode label and, unless
 * isloaded is set, starts a timer holding the active and inactive windows. When the workstation's
 * AuthGroupId marks it as a barcode reader, the mode labels are hidden and the timer's non-palm
 * return goes to the barcode identity page in the active window. Mode changes made by a real click
 * are replayed on the same page type in the other window.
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
    /// Interaction logic for Staff_checkin_memberview_1_N_MSG.xaml
    /// </summary>
    public partial class Staff_checkin_memberview_1_N_MSG : System.Windows.Controls.Page
    {

        #region Property

        /// <summary>
        /// When true, no timer is created in Loaded, and the handlers' null checks skip stopping
        /// it.
        /// </summary>
        public bool isloaded = false;
        DispatcherTimerClass timer;

        System.Windows.Forms.RichTextBox rtbDisplayData;
        /// <summary>
        /// Read once by changestatusmessage during Loaded, so it must be set before the page is
        /// shown.
        /// </summary>
        public bool isgranted;

        /// <summary>
        /// True when ApplicationVariables.AuthGroupId equals WorkstationStatus.Reader. It is
        /// checked on load to hide the mode labels and on each tick to choose the return page.
        /// </summary>
        bool isBarcodeReader { get { return ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader; } }

        /// <summary>
        /// Resolved through Common on every access rather than cached.
        /// </summary>
        private Window winInActive
        {
            get { return Common.getInactiveWindow(); }
        }
        private WinMaster winActive
        {
            get { return Common.getActiveWindow(); }
        }

        public Application current
        {
            get { return Application.Current; }
        }

        #endregion

        #region Constructor

        public Staff_checkin_memberview_1_N_MSG()
        {
            InitializeComponent();

            rtbDisplayData = new System.Windows.Forms.RichTextBox();
            rtbDisplayData.Width = 100;
            rtbDisplayData.Height = 100;
            rtbDisplayData.Name = "rtbDisplayData";

            this.Loaded += new RoutedEventHandler(Staff_checkin_memberview_1_N_MSG_Loaded);
        }
        #endregion
        #region Function
        /// <summary>
        /// The labels are greyed first so that only the one picked by the switch ends orange. On a
        /// barcode reader all three are collapsed, although their styles are still set.
        /// </summary>
        private void Staff_checkin_memberview_1_N_MSG_Loaded(object sender, RoutedEventArgs e)
        {   
            lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
            lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");
            lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Grey");

            WindowsFormsHost objWinFormHost1 = new WindowsFormsHost();
            objWinFormHost1.Child = rtbDisplayData;
            grdrelay.Children.Add(objWinFormHost1);

            if (isBarcodeReader)
                lbl1to1.Visibility = lbl1toG.Visibility = lbl1toN.Visibility = Visibility.Collapsed;
            changestatusmessage();
            // The mode is lower-cased. Any value other than 1:g or 1:1 highlights lbl1toN.
            switch ((ApplicationVariables.CurrentVerificationMode).ToLower())
            {
                case "1:g": lbl1toG.SetResourceReference(Label.StyleProperty, "CheckinType_Orange");
                    break;
                case "1:1": lbl1to1.SetResourceReference(Label.StyleProperty, "CheckinType_Orange");
                    break;
                default: lbl1toN.SetResourceReference(Label.StyleProperty, "CheckinType_Orange");
                    break;
            }

            if (!isloaded)
            {
                timer = new DispatcherTimerClass();
                timer.ActiveWin = winActive;
                timer.InActiveWin = winInActive;
                // For example, a WaitScreen of 10 returns from this page after 10 seconds.
                timer.Interval = TimeSpan.FromSeconds(ApplicationVariables.WaitScreen);
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
            }
        }
        /// <summary>
        /// Stopping the timer here keeps a later tick from navigating the windows once this page
        /// has been left.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
            }
        }
        /// <summary>
        /// The granted path pads txtContent by 100 on the left, and the denied path pads
        /// lblAccessMessage instead. The text comes from the "accessgranted" or "contactreception"
        /// resource, and the ellipse shows a check mark or a cross.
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
                colorgranted = (Brush)bcgranted.ConvertFromString("#708914"); lblAccessMessage.Foreground = colorgranted;
                txtContent.SetResourceReference(TextBlock.TextProperty, "accessgranted");
                txtContent.Padding = new Thickness(100, 0, 0, 0);
                colorgranted = (Brush)bcgranted.ConvertFromString("#FF73930A"); ellipseYesNo.Fill = colorgranted; txtYesNo.Text = "√";
                lblAccessMessage.Visibility = Visibility.Visible;
                ellipseYesNo.Visibility = Visibility.Visible;


            }
            else
            {
                BrushConverter bcdenied = new BrushConverter(); Brush colordenied;
                colordenied = (Brush)bcdenied.ConvertFromString("#FFFCDFE3"); lblAccessMessage.Background = colordenied;
                colordenied = (Brush)bcdenied.ConvertFromString("#FFC12727"); lblAccessMessage.BorderBrush = colordenied;
                colordenied = (Brush)bcdenied.ConvertFromString("#FFC72425"); lblAccessMessage.Foreground = colordenied;
                lblAccessMessage.Padding = new Thickness(100, 0, 0, 0);
                txtContent.SetResourceReference(TextBlock.TextProperty, "contactreception");
                colordenied = (Brush)bcdenied.ConvertFromString("#FFC12727"); ellipseYesNo.Fill = colordenied; txtYesNo.Text = "Х";
                lblAccessMessage.Visibility = Visibility.Visible;
                ellipseYesNo.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles real clicks and the replayed call from the other window. A
        /// RaiseMouseButtonEventArgs marks the replay, keeps the replay from being forwarded again,
        /// and sets isLoaded on a new palm page.
        /// </summary>
        private void lblVerificationMode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (timer != null)
                timer.Stop();

            if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:g" || ((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:1")
            {
                // If this page has no NavigationService, navigation goes through the page
                // currently shown in the active window's frame.
                if (NavigationService != null)
                    NavigationService.Navigate(new Checkin_Group(((System.Windows.Controls.Label)sender).Content.ToString().ToLower()));
                else
                    ((Page)winActive.frmContent.Content).NavigationService.Navigate(new Checkin_Group(((System.Windows.Controls.Label)sender).Content.ToString().ToLower()));
            }
            else if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:n")
            {
                // isLoaded is true only for the replayed call. The registration box on the palm
                // page is hidden in both cases.
                Checkin_Palm ucCheckin_Palm = new Checkin_Palm("1:n") { isLoaded = (e is RaiseMouseButtonEventArgs) ? true : false };
                ucCheckin_Palm.txtRegistrationId.Visibility = Visibility.Hidden;
                if (NavigationService != null)
                    NavigationService.Navigate(ucCheckin_Palm);
                else
                    ((Page)winActive.frmContent.Content).NavigationService.Navigate(ucCheckin_Palm);
            }
            // Only a real click is forwarded, and only when the windows' Tag objects differ and
            // the inactive window shows this page type.
            if (!(e is RaiseMouseButtonEventArgs))
            {
                if (winInActive != null)
                {
                    if (winInActive.Tag != winActive.Tag)
                    {
                        if (((WinMaster)winInActive).frmContent.Content as Staff_checkin_memberview_1_N_MSG != null)
                        {
                            // The label text is matched in upper case to the other page's own
                            // label. "1:N" passes its lbl1toN, and text matching none of the three
                            // passes this sender.
                            string strMsg = Convert.ToString(((System.Windows.Controls.Label)sender).Content);
                        (((WinMaster)winInActive).frmContent.Content as Staff_checkin_memberview_1_N_MSG).lblVerificationMode_MouseUp(strMsg == "1:N" ? ((Staff_checkin_memberview_1_N_MSG)((WinMaster)winInActive).frmContent.Content).lbl1toN : strMsg == "1:G" ? ((Staff_checkin_memberview_1_N_MSG)((WinMaster)winInActive).frmContent.Content).lbl1toG : strMsg == "1:1" ? ((Staff_checkin_memberview_1_N_MSG)((WinMaster)winInActive).frmContent.Content).lbl1to1 : sender
                                , new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fires once, since it stops the timer after navigating. The target comes from
        /// VerificationMode, not from the CurrentVerificationMode used for highlighting.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (ApplicationVariables.VerificationMode.ToLower() == "1:n")
            {
                timer.ActiveWin.frmContent.Navigate(new Checkin_Palm(ApplicationVariables.VerificationMode.ToLower()) { isLoaded = false });

                if (timer.InActiveWin != null)
                {
                    ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin_Palm(ApplicationVariables.VerificationMode.ToLower()) { isLoaded = true });
                }
            }
            else
            {
                // A barcode reader goes to the barcode identity page instead of a group check-in
                // page. This choice applies to the active window only.
                if (isBarcodeReader)
                {
                    timer.ActiveWin.frmContent.Navigate(new AccessControl_V2.View.Barcode.checkidentitybybarcode());
                }
                else
                {
                    timer.ActiveWin.frmContent.Navigate(new Checkin_Group(ApplicationVariables.VerificationMode) { isloading = false });
                }

                // The inactive window, when captured, always receives a Checkin_Group with
                // isloading true on this branch, whatever isBarcodeReader is.
                if (timer.InActiveWin != null)
                    ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin_Group(ApplicationVariables.VerificationMode.ToLower()) { isloading = true });
            }
            timer.Stop();
        }
        #endregion
    }
}
