/*
 * Hides the main window's loading indicator as soon as this page is constructed; the page has no
 * other logic.
 */
using AccessControl_V2.Controls;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using AccessControl_V2.Properties;
using AccessControl_V2.Entity;
using AccessControl_V2_Controller.Common;
using AccessControl_V2.Helpers;
using System.Windows.Threading;

namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for machinedisabled.xaml
    /// </summary>
    public partial class machineDisabled : Page
    {
        #region declaration

        public WinMaster winActive = null;


        #endregion


        #region constructor
        public machineDisabled()
        {
            InitializeComponent();
            // MainWindow is cast directly, so a main window of another type throws here; a null
            // window skips the hide.
            winActive = (WinMaster)Application.Current.MainWindow;
            if (winActive != null)
            {
                winActive.ctlloading.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

    }
}
