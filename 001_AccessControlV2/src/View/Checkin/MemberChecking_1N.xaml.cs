/*
 * Code-behind for a check-in page that shows a member's name, date and time and switches an access
 * banner between granted, denied and hidden as the user clicks three labels. Loading fills the
 * fields and hides the banner. A click on lbl1toN shows granted, lbl1toG shows denied, and lbl1to1
 * hides the banner again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AccessControl_V2.View.Checkin
{
    /// <summary>
    /// Interaction logic for MemberChecking_1N.xaml
    /// </summary>
    public partial class MemberChecking_1N : Page
    {
        public Application current { get { return Application.Current; } }

        public MemberChecking_1N()
        {
            InitializeComponent();
        }


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            txtblockMemberName.Text = "Jane Sample Doe";
            // The labels are read once from the resources and joined with literal text, so unlike
            // the banner they do not follow later resource changes. Each key must exist, or
            // ToString on null throws.
            txtblockDate.Text = current.Resources["date"].ToString()+" - Sat 20 Jan 2011";
            txtblockTime.Text = current.Resources["time"].ToString()+" - 10:00 PM";
            // Hidden rather than Collapsed keeps the banner's layout space, so nothing shifts when
            // it appears.
            lblAccessMessage.Visibility = System.Windows.Visibility.Hidden;
            ellipseYesNo.Visibility = System.Windows.Visibility.Hidden;

        }

        private void lbl1toN_MouseUp(object sender, MouseButtonEventArgs e)
        {
            changestatusmessage("granted");
        }

        private void lbl1toG_MouseUp(object sender, MouseButtonEventArgs e)
        {
            changestatusmessage("failed");
        }

        /// <summary>
        /// Here the banner element itself carries the message as Button content, rather than a
        /// separate text block. Any messageType other than the exact string "granted" takes the
        /// denied branch.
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
                lblAccessMessage.Foreground = foreground;
                // A dynamic reference, so the content tracks later changes to the accessgranted
                // resource.
                lblAccessMessage.SetResourceReference(Button.ContentProperty, "accessgranted");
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
                lblAccessMessage.Foreground = foreground;
                lblAccessMessage.SetResourceReference(Button.ContentProperty, "accessdenied");
                Brush fill = (Brush)brush.ConvertFromString("#FFC12727");
                ellipseYesNo.Fill = fill;
                txtYesNo.Text = "Х";
                lblAccessMessage.Visibility = System.Windows.Visibility.Visible;
                ellipseYesNo.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns to the state set on load by hiding the banner and indicator while leaving their
        /// styling as it is. The next status click restyles them in any case.
        /// </summary>
        private void lbl1to1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            lblAccessMessage.Visibility = System.Windows.Visibility.Hidden;
            ellipseYesNo.Visibility = System.Windows.Visibility.Hidden;
        }


    }
}
