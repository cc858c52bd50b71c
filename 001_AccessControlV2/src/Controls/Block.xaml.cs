/*
 * Code-behind for a user control with no logic of its own; the constructor only loads its XAML
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
    
namespace AccessControl_V2.Controls
{
    /// <summary>
    /// Interaction logic for Block.xaml
    /// </summary>
    public partial class Block : UserControl
    {
        public Block()
        {
            InitializeComponent();
        }
    }
}
