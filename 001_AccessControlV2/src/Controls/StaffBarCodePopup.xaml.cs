/*
 * Code-behind for a popup whose close button simply closes the checkinpopup Popup defined in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for StaffBarCodePopup.xaml
    /// </summary>
    public partial class staffbarcodepopup : UserControl, IComponentConnector
    {

        public staffbarcodepopup()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Closing only sets IsOpen; no window state is changed here.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            checkinpopup.IsOpen = false;
        }
    }
}
