/*
 * Code-behind for a check-in popup control with no logic of its own; its constructor only loads
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for StaffPopupCheckin.xaml
    /// </summary>
    public partial class StaffPopupCheckin : UserControl, IComponentConnector
    {

        public StaffPopupCheckin()
        {
            InitializeComponent();
        }
    }
}
