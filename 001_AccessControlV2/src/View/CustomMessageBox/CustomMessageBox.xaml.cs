using System.Windows;

namespace AccessControl_V2.View.CustomMessageBox
{
    /// <summary>A message with an OK button, shown above the kiosk's full-screen windows.</summary>
    public partial class CustomMessageBox : Window
    {
        public CustomMessageBox(string message, string title)
        {
            InitializeComponent();
            txtMessage.Text = message;
            Title = title;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
