/*
 * Code-behind for a pop-up panel whose close button hides the element named checkinpopup by
 * setting its IsOpen to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for barcodepopup.xaml
    /// </summary>
    public partial class barcodepopup : UserControl
    {
        public barcodepopup()
        {
            InitializeComponent();
           
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            checkinpopup.IsOpen = false;
        }
    }
}
