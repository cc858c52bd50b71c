/*
 * WPF user control for the loading animation; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for loadinganimation.xaml
    /// </summary>
    public partial class LoadingAnimation : UserControl
    {
        public LoadingAnimation()
        {
            InitializeComponent();
        }
    }
}
