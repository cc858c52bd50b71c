/*
 * Shows sync progress by binding its status panel to the progress object held by the currently
 * active main window, fetched through a helper each time winActive is read.
 */
using System.Windows;
using System.Windows.Controls;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using AccessControl_V2.Controls;

namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for SyncProgressPage.xaml
    /// </summary>
    public partial class SyncProgressPage : Page
    {
       private WinMaster winActive
       {
           get
           {
               return AccessControl_V2.Helpers.Common.getActiveWindow();
           }
       }

       public SyncProgressPage()
        {
            InitializeComponent();
            // Bound once at construction, so later changes inside that same pstatus object show
            // here, but a replaced pstatus object would not.
            stkStatus.DataContext = winActive.pstatus;
        }
    }
}
