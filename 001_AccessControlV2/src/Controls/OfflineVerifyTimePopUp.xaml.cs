/*
 * Offline verification window with a live clock and a password box that is styled red while empty.
 * On load it starts a one-second DispatcherTimer that refreshes the time text, and it puts focus
 * on the user name box. No verification logic runs in the code shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2.Helpers;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for OfflineVerifyTimePopUp.xaml
    /// </summary>
    public partial class OfflineVerifyTimePopUp : Window
    {
        public OfflineVerifyTimePopUp()
        {
            InitializeComponent();
            // Loaded is used so the timer starts and focus is set only once the window's elements
            // are ready.
            Loaded += new RoutedEventHandler(OfflineVerifyTimePopUp_Loaded);
            txtpassword.PasswordChanged += new RoutedEventHandler(txtpassword_PasswordChanged);
        }

        #region Text Box Events

        /// <summary>
        /// Shared converter that turns the hex colour strings below into brushes.
        /// </summary>
        BrushConverter converter = new BrushConverter();
        private void txtpassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var txt = ((PasswordBox)sender);
            // An empty password gets a red border and pink background; any text restores the grey
            // style.
            if (txt.Password == "")
            {
                txt.BorderBrush = converter.ConvertFromString("#BE2527") as Brush;
                txt.Background = converter.ConvertFromString("#FCDFE3") as Brush;
            }
            else
            {
                txt.BorderBrush = converter.ConvertFromString("#D4D4D4") as Brush;
                txt.Background = converter.ConvertFromString("#F6F6F6") as Brush;
            }
        }

        #endregion

        #region Loaded Events

        private void OfflineVerifyTimePopUp_Loaded(object sender, RoutedEventArgs e)
        {
            // The timer is local and not stored, so nothing here stops it.
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            dispatcherTimer.Start();
            // Shows 12-hour time with AM/PM at once, so the text is filled before the first tick.
            txttime.Text = DateTime.Now.ToString("hh:mm tt");
            txtusername.Focus();
        }

        #endregion

        #region Timer

        /// <summary>
        /// Refreshes the clock every second.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            txttime.Text = DateTime.Now.ToString("hh:mm tt");
        }

        #endregion
    }
}
