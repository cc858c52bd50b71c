using System.Windows;

namespace AccessControl_V2.View
{
    /// <summary>
    /// Shown on its own thread while the kiosk starts, and behind the offline sign-in; App finds it
    /// by its title "splashscreen".
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
