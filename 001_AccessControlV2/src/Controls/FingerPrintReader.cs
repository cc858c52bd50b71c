/*
 * Windows Forms user control whose designer part hosts the fingerprint ActiveX control.
 */
using System.Windows.Forms;

namespace AccessControl_V2.Controls
{
    public partial class FingerPrintReader : UserControl
    {
        public FingerPrintReader()
        {
            InitializeComponent();
        }
    }
}
