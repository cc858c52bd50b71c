/*
 * Code-behind for a check-in page that shows an access result banner and lets a keypad control
 * fill in a registration ID. On load it styles the banner for a denied result and then for a
 * granted one, so the page opens with the granted look. Clicking or typing in the ID box clears it
 * while it still holds the localized placeholder text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using AccessControl_V2.Controls;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Interaction logic for MemberChecking_1G.xaml
    /// </summary>
    public partial class MemberChecking_1G : Page
    {
        private System.Media.SoundPlayer simpleSound;
        /// <summary>
        /// Shortcut to the running WPF Application, used to read its resource dictionary.
        /// </summary>
        public Application current { get { return Application.Current; } }

        public MemberChecking_1G()
        {
            InitializeComponent();
        }


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            changestatusmessage("failed");
            changestatusmessage("granted");
            // Hands the keypad control this text box through its txtKey member, then collapses the
            // box so it takes no layout space.
            ucKeypad.txtKey = txtRegistrationId;
            txtRegistrationId.Visibility = System.Windows.Visibility.Collapsed;
        }


        private void txtRegistrationId_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears the box only while it still shows the text of the registrationrfv resource.
            // That key must exist: a missing key gives null, and ToString then throws.
            if (txtRegistrationId.Text == current.Resources["registrationrfv"].ToString())
            {
                txtRegistrationId.Text = "";
            }
        }

        /// <summary>
        /// Same placeholder clearing as on mouse down, so input typed from the keyboard starts from
        /// an empty box.
        /// </summary>
        private void txtRegistrationId_KeyDown(object sender, KeyEventArgs e)
        {
            if (txtRegistrationId.Text == current.Resources["registrationrfv"].ToString())
            {
                txtRegistrationId.Text = "";
            }
        }

        /// <summary>
        /// Restyles the banner, its message text and the round indicator. The comparison is exact
        /// and case-sensitive, so any value other than "granted", such as "failed", gives the
        /// denied look. Both branches end by making the banner and indicator visible.
        /// </summary>
        private void changestatusmessage(string messageType)
        {
            string BasePath = AppDomain.CurrentDomain.BaseDirectory;
            if (messageType == "granted")
            {
                BrushConverter brush = new BrushConverter();
                Brush background = (Brush)brush.ConvertFromString("#FF9DBA08");
                lblAccessMessage.Background = background;

                Brush borderbrush = (Brush)brush.ConvertFromString("#FF73930A");
                lblAccessMessage.BorderBrush = borderbrush;

                Brush foreground = (Brush)brush.ConvertFromString("#FFFFFFFD");
                txtaccessmsg.Foreground = foreground;
                // A resource reference rather than a copied string, so the message follows later
                // changes to the accessgranted resource.
                txtaccessmsg.SetResourceReference(TextBlock.TextProperty, "accessgranted");

                Brush fill = (Brush)brush.ConvertFromString("#FF73930A");
                ellipseYesNo.Fill = fill;
                txtYesNo.Text = "√";
                lblAccessMessage.Visibility = System.Windows.Visibility.Visible;
                ellipseYesNo.Visibility = System.Windows.Visibility.Visible;
            }

            else
            {
                BrushConverter brush = new BrushConverter();
                Brush background = (Brush)brush.ConvertFromString("#FFFCDFE3");
                lblAccessMessage.Background = background;

                Brush borderbrush = (Brush)brush.ConvertFromString("#FFC12727");
                lblAccessMessage.BorderBrush = borderbrush;

                Brush foreground = (Brush)brush.ConvertFromString("#FFC72425");
                txtaccessmsg.Foreground = foreground;
                txtaccessmsg.SetResourceReference(TextBlock.TextProperty, "accessdenied");

                Brush fill = (Brush)brush.ConvertFromString("#FFC12727");
                ellipseYesNo.Fill = fill;
                txtYesNo.Text = "Х";
                lblAccessMessage.Visibility = System.Windows.Visibility.Visible;
                ellipseYesNo.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void txtRegistrationId_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
