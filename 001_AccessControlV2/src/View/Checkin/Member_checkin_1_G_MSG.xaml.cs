/*
 * Shows the result screen after a check-in attempt. A status banner is coloured as granted or
 * refused from isgranted, the current verification mode is highlighted, and after
 * ApplicationVariables.WaitScreen seconds the page returns to a check-in screen. Loaded builds the
 * banner and the mode labels, and starts a one-shot timer unless isloaded is true. timer_Tick, a
 * mode-label click or typing a registration id each stop that timer and navigate away. Navigation
 * on the active window is repeated on the inactive window when one exists: the active page gets a
 * false loading flag and the copy a true one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Net.NetworkInformation;
using System.Threading;

using AccessControl_V2_Controller.Common;
using AccessControl_V2.Helpers;

using System.Windows.Threading;

using System.Drawing.Imaging;

namespace AccessControl_V2.View.Checkin
{
    public partial class Member_checkin_1_G_MSG : System.Windows.Controls.Page
    {
        
        /// <summary>
        /// When true, Loaded creates no timer, so the page stays until a mode click, typed text or
        /// some other screen moves it on.
        /// </summary>
        public bool isloaded = false;

        /// <summary>
        /// One-shot return timer created in Loaded; it stores the active and inactive windows as
        /// they were at load time, and timer_Tick navigates those stored windows.
        /// </summary>
        Helpers.DispatcherTimerClass timer;
        /// <summary>
        /// Windows Forms control that Loaded places in grdrelay; the constructor only names it and
        /// sizes it 100 by 100.
        /// </summary>
        System.Windows.Forms.RichTextBox rtbDisplayData;
        
        /// <summary>
        /// Read by changestatusmessage during Loaded; left false, the page shows the refused
        /// banner.
        /// </summary>
        public bool isgranted = false;

        /// <summary>
        /// Both window properties are fetched from Helpers.Common anew on each access rather than
        /// cached.
        /// </summary>
        private System.Windows.Window winInActive
        {
            get { return Helpers.Common.getInactiveWindow(); }
        }
        private WinMaster winActive
        {
            get { return Helpers.Common.getActiveWindow(); }
        }
        

        public Member_checkin_1_G_MSG()
        {
            InitializeComponent();
            
            rtbDisplayData =new System.Windows.Forms.RichTextBox();
            rtbDisplayData.Width = 100;
            rtbDisplayData.Height = 100;
            rtbDisplayData.Name = "rtbDisplayData";

            // The handler is attached before Focus is called, so this initial focus, if it takes
            // effect, already binds the keypad to the textbox.
            txtRegistrationId.GotFocus += txtRegistrationId_GotFocus;
            txtRegistrationId.Focus();
             this.Loaded += Member_checkin_1_G_MSG_Loaded;
             this.Unloaded += Member_checkin_1_G_MSG_Unloaded;
        }

        /// <summary>
        /// Stopping here keeps a pending tick from navigating away from whatever page has replaced
        /// this one.
        /// </summary>
        private void Member_checkin_1_G_MSG_Unloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null) timer.Stop();
        }

        void Member_checkin_1_G_MSG_Loaded(object sender, RoutedEventArgs e)
        {

            // All three mode labels are reset to grey first, so only the one picked by the switch
            // below ends up orange.
            lbl1to1.SetResourceReference(StyleProperty, "CheckinType_Grey");
            lbl1toG.SetResourceReference(StyleProperty, "CheckinType_Grey");
            lbl1toN.SetResourceReference(StyleProperty, "CheckinType_Grey");

            // A WindowsFormsHost is needed to place the Windows Forms rich text box inside the WPF
            // grid.
            System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
            host.Child = rtbDisplayData;
            grdrelay.Children.Add(host);
            
            changestatusmessage();

            // The mode is lower-cased, so "1:G" and "1:g" both highlight lbl1toG; any other value,
            // including "1:n" or an unknown mode, highlights lbl1toN.
            switch (ApplicationVariables.CurrentVerificationMode.ToLower())
            {
                case "1:g": lbl1toG.SetResourceReference(StyleProperty, "CheckinType_Orange"); break;
                case "1:1": lbl1to1.SetResourceReference(StyleProperty, "CheckinType_Orange"); break;
                default: lbl1toN.SetResourceReference(StyleProperty, "CheckinType_Orange"); break;
            }

            if (!isloaded)
            {
                timer = new DispatcherTimerClass();
                timer.ActiveWin = winActive;
                timer.InActiveWin = winInActive;
                // WaitScreen counts seconds; a value of 5 makes the tick fire 5 seconds after
                // load.
                timer.Interval = TimeSpan.FromSeconds(ApplicationVariables.WaitScreen);
                timer.Tick += timer_Tick;
                timer.Start();
            }

        }

        /// <summary>
        /// Handles clicks on the mode labels and is also the entry point for the call replayed from
        /// the other window.
        /// </summary>
        private void lblVerificationMode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //Stop Timer
            if (timer != null) timer.Stop();

            // The label text picks the target: "1:g" or "1:1" opens Checkin_Group with that mode,
            // "1:n" opens Checkin_Palm with its registration box hidden, and any other text
            // navigates nowhere here.
            if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:g"
                               || ((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:1")
            {
                NavigationService.Navigate(new View.Checkin.Checkin_Group(((System.Windows.Controls.Label)sender).Content.ToString().ToLower()));
            }
            else if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:n")
            {
                // isLoaded is true only when this call was replayed from the other window, marking
                // this side as the copy.
                Checkin.Checkin_Palm checkidentity = new View.Checkin.Checkin_Palm("1:n") { isLoaded = (e is RaiseMouseButtonEventArgs) ? true : false };
                checkidentity.txtRegistrationId.Visibility = Visibility.Hidden;
                NavigationService.Navigate(checkidentity);
            }
            //Synchronize Screen Code
            if (!(e is RaiseMouseButtonEventArgs))
            {
                // A real click is replayed by calling this handler on the inactive window's
                // Member_checkin_1_G_MSG, passing the matching label and a
                // RaiseMouseButtonEventArgs; the replayed call fails the check above, so it does
                // not bounce back. Example: clicking "1:N" here opens Checkin_Palm with isLoaded
                // false, and the other window opens one with isLoaded true.
                if (winInActive != null)
                {
                    if (winInActive.Tag != winActive.Tag)
                    {
                        // If the inactive window shows any other page, the cast yields null and
                        // nothing is replayed; the label match below is case-sensitive and
                        // otherwise passes this window's sender.
                        var uc = ((WinMaster)winInActive).frmContent.Content as View.Checkin.Member_checkin_1_G_MSG;
                        if (uc != null)
                            uc.lblVerificationMode_MouseUp(
                            Convert.ToString(((System.Windows.Controls.ContentControl)(sender)).Content) == "1:N"
                            ? uc.lbl1toN
                            : Convert.ToString(((System.Windows.Controls.ContentControl)(sender)).Content) == "1:G"
                            ? uc.lbl1toG
                            : Convert.ToString(((System.Windows.Controls.ContentControl)(sender)).Content) == "1:1"
                            ? uc.lbl1to1
                            : sender
                            , new RaiseMouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left, true));

                    }
                }
            }
        }

       // Determine:: Access Granted Styling > set 'isgranted' property before routing to screen
        private void changestatusmessage()
        {
            var testImagesDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
             if (isgranted)
            {

                BrushConverter bc = new BrushConverter();
            Brush brushes; brushes = (Brush)bc.ConvertFromString("#E9F5CD");
            lblAccessMessage.Background = brushes;
            brushes = (Brush)bc.ConvertFromString("#FF73930A");
            lblAccessMessage.BorderBrush = brushes;
            brushes = (Brush)bc.ConvertFromString("#708914");
            lblAccessMessage.Foreground = brushes;
            
            // SetResourceReference keeps the text tied to the resource key rather than copying its
            // current value.
            txtContent.SetResourceReference(TextBlock.TextProperty, "accessgranted");
            brushes = (Brush)bc.ConvertFromString("#FF73930A");
            ellipseYesNo.Fill = brushes;
            txtYesNo.Text = "√";
            lblAccessMessage.Visibility = System.Windows.Visibility.Visible;
            ellipseYesNo.Visibility = System.Windows.Visibility.Visible;

             }
            else
                {

                // The refused branch sets the same elements as the granted one with another
                // palette, the contactreception text and a cross, so the banner and ellipse become
                // visible either way.
                BrushConverter bc = new BrushConverter();
                Brush brushes; brushes = (Brush)bc.ConvertFromString("#FFFCDFE3");
                lblAccessMessage.Background = brushes;
                brushes = (Brush)bc.ConvertFromString("#FFC12727");
                lblAccessMessage.BorderBrush = brushes;
                brushes = (Brush)bc.ConvertFromString("#FFC72425");
                lblAccessMessage.Foreground = brushes;

                txtContent.SetResourceReference(TextBlock.TextProperty, "contactreception");
                brushes = (Brush)bc.ConvertFromString("#FFC12727");
                ellipseYesNo.Fill = brushes;
                txtYesNo.Text = "Х";

                lblAccessMessage.Visibility = System.Windows.Visibility.Visible;
                ellipseYesNo.Visibility = System.Windows.Visibility.Visible;

                }
        
        }

        
         /// <summary>
         /// Runs once: Checkin_Group is chosen for "1:g" or "1:1" and Checkin_Palm for any other
         /// mode, both windows are navigated, and the timer is then stopped so it fires no second
         /// time.
         /// </summary>
         void timer_Tick(object sender, EventArgs e)
         {
             //Sync code:
             if (ApplicationVariables.VerificationMode.ToLower() == "1:g"
              || ApplicationVariables.VerificationMode == "1:1")
             {
                   // The active window's page gets isloading false and the inactive copy true, the
                   // same split used for mode clicks.
                   timer.ActiveWin.frmContent.Navigate(new Checkin.Checkin_Group(ApplicationVariables.VerificationMode.ToLower()) { isloading=false });
                     if (timer.InActiveWin != null)
                     {
                         ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin.Checkin_Group(ApplicationVariables.VerificationMode.ToLower()) {isloading=true });
                     }
             }
             else
             {
                 timer.ActiveWin.frmContent.Navigate(new Checkin.Checkin_Palm(ApplicationVariables.VerificationMode) { isLoaded = false });
                 if (timer.InActiveWin != null)
                 {
                     ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin.Checkin_Palm(ApplicationVariables.VerificationMode) { isLoaded = true });
                 }
             }

             timer.Stop();

         }
               

         /// <summary>
         /// Enables the on-screen keypad and hands it the focused textbox as its target.
         /// </summary>
         private void txtRegistrationId_GotFocus(object sender, RoutedEventArgs e)
         {
             //key board
             ucKeypad.grdKeyPad.IsEnabled = true;
             ucKeypad.txtKey = (System.Windows.Controls.TextBox)sender;
           
         }

         /// <summary>
         /// Any change, even a single character, leaves this page at once for Checkin_Group
         /// carrying the text so far; the timer is stopped first so its tick cannot override that
         /// navigation.
         /// </summary>
         private void txtRegistrationId_TextChanged(object sender, TextChangedEventArgs e)
         {
             //Stop Timer
             if (timer != null) timer.Stop();

             Checkin.Checkin_Group checkidentity = new Checkin.Checkin_Group(ApplicationVariables.VerificationMode) { isloading=false};
             checkidentity.txtRegistrationId.Text = txtRegistrationId.Text;
             NavigationService.Navigate(checkidentity);

             // The inactive window gets its own Checkin_Group with the same text and isloading
             // true, so both screens show the same registration id.
             if (winInActive != null)
             {
                 if (winInActive.Tag != winActive.Tag)
                 {
                     Checkin.Checkin_Group checkidentityinactive = new Checkin.Checkin_Group(ApplicationVariables.VerificationMode);
                     checkidentityinactive.isloading = true;
                     checkidentityinactive.txtRegistrationId.Text = txtRegistrationId.Text;
                     ((WinMaster)winInActive).frmContent.Navigate(checkidentityinactive);
                 }
             }
         }
         
     }
}
