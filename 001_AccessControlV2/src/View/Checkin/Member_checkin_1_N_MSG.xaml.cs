/*
 * Shows the 1:N result screen after a check-in attempt. A status banner is coloured as granted or
 * refused, a sound plays on refusal, and after ApplicationVariables.WaitScreen seconds the page
 * returns to a check-in screen. On a barcode-reader workstation the mode labels are hidden, and
 * the timer sends the active window to the barcode identity page instead. Loaded builds the banner
 * and starts a one-shot timer unless isloaded is true; the tick or a mode-label click navigates
 * away, and a mode click stops the timer first. A real mode click is replayed on the inactive
 * window's matching page.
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
    public partial class Member_checkin_1_N_MSG : System.Windows.Controls.Page
    {
        
        /// <summary>
        /// Holds the player created for the refusal sound; the page keeps it referenced after Play
        /// returns.
        /// </summary>
        System.Media.SoundPlayer simpleSound;
        /// <summary>
        /// True when the workstation's AuthGroupId equals the Reader status; it hides the mode
        /// labels and routes the timer to the barcode page.
        /// </summary>
        bool isBarcodeReader
        {
            get { return ApplicationVariables.AuthGroupId == (int)WorkstationStatus.Reader; }
        }

        /// <summary>
        /// When true, Loaded starts no timer, so the page stays until a mode click or another
        /// screen moves it on.
        /// </summary>
        public bool isloaded = false;

        /// <summary>
        /// One-shot return timer; it keeps the windows seen at load time, and timer_Tick navigates
        /// those windows.
        /// </summary>
        Helpers.DispatcherTimerClass timer;
        

        /// <summary>
        /// Read only by changestatusmessage during Loaded; left false, the refused banner and sound
        /// are used.
        /// </summary>
        public bool isgranted = false;

        private System.Windows.Window winInActive
        {
            get { return Helpers.Common.getInactiveWindow(); }
        }
        private WinMaster winActive
        {
            get { return Helpers.Common.getActiveWindow(); }
        }

        /// <summary>
        /// Hosted in grdrelay through a WindowsFormsHost in Loaded; the constructor only names it
        /// and sizes it 100 by 100.
        /// </summary>
        System.Windows.Forms.RichTextBox rtbDisplayData;
        public Member_checkin_1_N_MSG()
        {
            InitializeComponent();
            
            rtbDisplayData =new System.Windows.Forms.RichTextBox();
            rtbDisplayData.Width = 100;
            rtbDisplayData.Height = 100;
            rtbDisplayData.Name = "rtbDisplayData";

             this.Loaded += new RoutedEventHandler(Member_checkin_1_N_MSG_Loaded);
             this.Unloaded += Member_checkin_1_N_MSG_Unloaded;
        }
               
        private void Member_checkin_1_N_MSG_Loaded(object sender, RoutedEventArgs e)
        {
            
            // Resetting all three labels to grey first leaves only the label chosen by the switch
            // orange.
            lbl1to1.SetResourceReference(StyleProperty, "CheckinType_Grey");
            lbl1toG.SetResourceReference(StyleProperty, "CheckinType_Grey");
            lbl1toN.SetResourceReference(StyleProperty, "CheckinType_Grey");

            System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
            host.Child = rtbDisplayData;
            grdrelay.Children.Add(host);
            
            changestatusmessage();
            // On a reader all three labels collapse, but the switch below still restyles one of
            // them.
            if (isBarcodeReader) { lbl1to1.Visibility = lbl1toG.Visibility =lbl1toN.Visibility = Visibility.Collapsed; }
                        
            // Lower-cased, so "1:G" and "1:g" highlight lbl1toG; every other value, including
            // "1:n", highlights lbl1toN.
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
                // WaitScreen counts seconds; 5 fires the tick 5 seconds after load.
                timer.Interval = TimeSpan.FromSeconds(ApplicationVariables.WaitScreen);
                timer.Tick += timer_Tick;
                timer.Start();
            }
        }

        /// <summary>
        /// Stops the timer so a pending tick cannot navigate away from the page that replaced this
        /// one.
        /// </summary>
        private void Member_checkin_1_N_MSG_Unloaded(object sender, RoutedEventArgs e)
        {

            if (timer != null)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Besides the palette, text and sign, each branch shifts text by a 100-unit left padding:
        /// on txtContent when granted, on lblAccessMessage when refused.
        /// </summary>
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
                
                txtContent.SetResourceReference(TextBlock.TextProperty, "accessgranted");
                txtContent.Padding = new Thickness(100, 0, 0, 0);
                brushes = (Brush)bc.ConvertFromString("#FF73930A");
                ellipseYesNo.Fill = brushes;
                txtYesNo.Text = "√";
                lblAccessMessage.Visibility = System.Windows.Visibility.Visible;
                ellipseYesNo.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // The tune is loaded from Images/Tune/CR.wav under the application base directory;
                // SoundPlayer.Play does not wait for playback, so styling continues at once.
                simpleSound = new System.Media.SoundPlayer(testImagesDirectory+"Images/Tune/CR.wav");
                simpleSound.Play();

                BrushConverter bc = new BrushConverter();
                Brush brushes; brushes = (Brush)bc.ConvertFromString("#FFFCDFE3");
                lblAccessMessage.Background = brushes;
                brushes = (Brush)bc.ConvertFromString("#FFC12727");
                lblAccessMessage.BorderBrush = brushes;
                brushes = (Brush)bc.ConvertFromString("#FFC72425");
                lblAccessMessage.Foreground = brushes;
                lblAccessMessage.Padding = new Thickness(100, 0, 0, 0);
                txtContent.SetResourceReference(TextBlock.TextProperty, "contactreception");
                brushes = (Brush)bc.ConvertFromString("#FFC12727");
                ellipseYesNo.Fill = brushes;
                txtYesNo.Text = "Х";

                lblAccessMessage.Visibility = System.Windows.Visibility.Visible;
                ellipseYesNo.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles label clicks and also the replayed call from the other window.
        /// </summary>
        private void lblVerificationMode_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //Stop Timer
            if (timer != null) timer.Stop();

            if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:g"
                               || ((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:1")
            {
                View.Checkin.Checkin_Group checkidentity = new View.Checkin.Checkin_Group(((System.Windows.Controls.Label)sender).Content.ToString().ToLower());
                // When this page has no NavigationService, the navigation goes through the page
                // currently shown in winActive.frmContent instead.
                if (NavigationService != null) NavigationService.Navigate(checkidentity);
                else ((System.Windows.Controls.Page)winActive.frmContent.Content).NavigationService.Navigate(checkidentity);
            }
            else if (((System.Windows.Controls.Label)sender).Content.ToString().ToLower() == "1:n")
            {
                // isLoaded is true only for the replayed call, marking this window's page as the
                // copy.
                Checkin.Checkin_Palm checkidentity = new View.Checkin.Checkin_Palm("1:n") { isLoaded = (e is RaiseMouseButtonEventArgs) ? true : false };
                checkidentity.txtRegistrationId.Visibility = Visibility.Hidden;
                if (NavigationService != null) NavigationService.Navigate(checkidentity);
                else ((System.Windows.Controls.Page)winActive.frmContent.Content).NavigationService.Navigate(checkidentity);
            }
            //Synchronize Screen Code
            if (!(e is RaiseMouseButtonEventArgs))
            {
                // A real click is replayed by calling this handler on the inactive window's
                // Member_checkin_1_N_MSG with the matching label (case-sensitive "1:N", "1:G",
                // "1:1") and a RaiseMouseButtonEventArgs, which stops a further replay.
                if (winInActive != null)
                {
                    if (winInActive.Tag != winActive.Tag)
                    {
                        var uc = ((WinMaster)winInActive).frmContent.Content as View.Checkin.Member_checkin_1_N_MSG;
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

        /// <summary>
        /// Runs once after WaitScreen seconds. For "1:g" or "1:1", the active window goes to
        /// Checkin_Group, or to the barcode page on a reader, and the inactive window always goes
        /// to Checkin_Group. For other modes only the active window moves, to Checkin_Palm with the
        /// mode lower-cased, or to the barcode page on a reader.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            
            //Sync code:
            if (ApplicationVariables.VerificationMode.ToLower() == "1:g"
                || ApplicationVariables.VerificationMode == "1:1")
            {
                if (isBarcodeReader)
                {
                    timer.ActiveWin.frmContent.Navigate(new AccessControl_V2.View.Barcode.checkidentitybybarcode());
                }
                else
                {
                    timer.ActiveWin.frmContent.Navigate(new Checkin.Checkin_Group(ApplicationVariables.VerificationMode) { isloading = false });
                }
                if (timer.InActiveWin != null)
                {
                    ((WinMaster)timer.InActiveWin).frmContent.Navigate(new Checkin.Checkin_Group(ApplicationVariables.VerificationMode) { isloading = true });
                }
            }
            else
            {
                if (isBarcodeReader)
                {
                    timer.ActiveWin.frmContent.Navigate(new AccessControl_V2.View.Barcode.checkidentitybybarcode());
                }
                else
                {
                    timer.ActiveWin.frmContent.Navigate(new Checkin.Checkin_Palm(ApplicationVariables.VerificationMode.ToLower()) { isLoaded = false });
                }
            }

            // Stopping after navigation keeps the return from repeating.
            timer.Stop();

        }
    }
}
