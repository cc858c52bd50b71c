/*
 * Check-in user control whose close button closes the embedded memberpopup popup;
 * InitializeComponent wires the XAML before the handler can run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for MemberPopupCheckin.xaml
    /// </summary>
    public partial class MemberPopupCheckin : UserControl
    {

        public MemberPopupCheckin()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Only the popup closes here; the hosting control itself stays in place.
            memberpopup.IsOpen = false;
        }
    }
}
