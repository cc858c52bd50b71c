using System.Windows;
using System.Windows.Controls;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// On-screen keypad: letters (grpAlpha) for a name search, digits (grpNumeric) for an id. A key
    /// types into txtKey, the text box the page hands it; "Del" removes the last character.
    /// </summary>
    public partial class Keypad : UserControl
    {
        public TextBox txtKey;

        public Keypad()
        {
            InitializeComponent();
            for (char c = 'A'; c <= 'Z'; c++)
                grpAlpha.Children.Add(new Button { Content = c.ToString() });
            grpAlpha.Children.Add(new Button { Content = "Del" });
            foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", ".", "0", "Del" })
                grpNumeric.Children.Add(new Button { Content = key });
        }

        private void Key_Click(object sender, RoutedEventArgs e)
        {
            Button key = e.OriginalSource as Button;
            if (txtKey == null || key == null) return;
            string text = txtKey.Text;
            if (key.Content.ToString() == "Del")
                txtKey.Text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            else
                txtKey.Text = text + key.Content;
            txtKey.CaretIndex = txtKey.Text.Length;
            txtKey.Focus();
        }
    }
}
