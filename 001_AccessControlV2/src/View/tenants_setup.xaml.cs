/*
 * Registers a kiosk machine for a tenant from a center ID and machine key, then syncs its data and
 * moves on to the staff menu. btnEnter_Click disables the form and starts a background thread that
 * asks the shared proxy to connect the machine. ProxySingleton_ConnectMachineComplete moves onto
 * the UI thread: a null reply or an already-used key shows an error and re-enables the form, and
 * any other reply starts Subsequent_Sync on a second background thread. That sync writes progress
 * into pstatus, which the loading panel shows, and on completion UpdateUI loads tenant details
 * into the main window and navigates away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.Common;
using System.Windows.Threading;
using AccessControl_V2_Controller.AccessControlService;
namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for tenants_setup.xaml
    /// </summary>
    public partial class tenants_setup : System.Windows.Controls.Page
    {
        /// <summary>
        /// Held in a field because UpdateUI, which runs later on the UI thread, calls Abort on it
        /// after the window has been updated.
        /// </summary>
        Thread TenantSetupSysncProcess;
        /// <summary>
        /// The same object goes to Subsequent_Sync and is bound to dploading in the Loaded handler,
        /// so status text such as "Connecting to server..." appears in the loading panel.
        /// </summary>
        public PrgressStatus pstatus = new PrgressStatus();
        System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
        /// <summary>
        /// Captured when the page is constructed on the UI thread, so the connect callback, which
        /// may arrive on a background thread, can post its control updates back to it.
        /// </summary>
        private Dispatcher _mainDispatcher = Dispatcher.CurrentDispatcher;
        AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();
        /// <summary>
        /// One list is reused for every popup and cleared before each Add, so each error shows
        /// exactly one key.
        /// </summary>
        List<string> errorList = new List<string>();
        /// <summary>
        /// The cast in the constructor throws InvalidCastException if the application's main window
        /// is not a WinMaster.
        /// </summary>
        public WinMaster winActive = null;
        /// <summary>
        /// Comes from GetInstance, and the events this page subscribes to are on that shared proxy
        /// object.
        /// </summary>
        AC_ProxyContainer ProxySingleton = AC_ProxyContainer.GetInstance();
        /// <summary>
        /// Constructor
        /// </summary>
        public tenants_setup()
        {
            InitializeComponent();
            // Both boxes share these handlers, so the on-screen keypad types into whichever box
            // currently has focus.
            txtCenterID.GotFocus += new RoutedEventHandler(txt_GotFocus);
            txtMachineKey.GotFocus += new RoutedEventHandler(txt_GotFocus);
            txtCenterID.LostFocus += new RoutedEventHandler(txt_LostFocus);
            txtMachineKey.LostFocus += new RoutedEventHandler(txt_LostFocus);

            txtCenterID.Focus();
            winActive = (WinMaster)Application.Current.MainWindow;
        }

        /// <summary>
        /// Detaching the keypad and disabling its grid means key presses go nowhere until a box
        /// gains focus again.
        /// </summary>
        private void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            ucKeypad.txtKey = null;
            ucKeypad.grdKeyPad.IsEnabled = false;
        }
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            ucKeypad.grdKeyPad.IsEnabled = true;
            ucKeypad.txtKey = (TextBox)sender;
        }
        /// <summary>
        /// Hides the date, loading control, tenant image and attendance button and gives the header
        /// a plain white, borderless look during setup, and UpdateUI restores each of these.
        /// </summary>
        void tenants_setup_Loaded(object sender, RoutedEventArgs e)
        {
            dploading.DataContext = pstatus;
            imgLoader.ImageLocation = Convert.ToString(AppDomain.CurrentDomain.BaseDirectory+"Images\\ajax_loader.gif");
            winActive.txtcurrentdate.Visibility = Visibility.Hidden;
            winActive.ctlloading.Visibility = Visibility.Hidden;
            winActive.brdHeader.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
            winActive.brdHeader.BorderThickness = new Thickness(0);
            winActive.brdtenantimage.Visibility = Visibility.Hidden;
            //Member-Staff Attendance
            winActive.appmtmemberstaffattd.Visibility = Visibility.Hidden;
        }
        private void btnEnter_Click(object sender, RoutedEventArgs e)
        {
            // If either box is empty, the click does nothing and shows no message.
            if ((string.IsNullOrEmpty(txtCenterID.Text) == false) && (string.IsNullOrEmpty(txtMachineKey.Text) == false))
            {
                // The form is disabled before parsing, which is why the parse-failure path below
                // has to call enableControls.
                disableControls();
                pstatus.Loadingcomponent = "Connecting to server...";
                // Text that is not a whole number within the Int32 range shows an error,
                // re-enables the controls and stops here.
                int centerid;
                if (!int.TryParse(txtCenterID.Text, out centerid))
                {
                    errorList.Clear();
                    errorList.Add("onlynumberallow");
                    ucSuccessErrorPopUp.SetError(errorList);
                    enableControls();
                    return;
                }
                // Both inputs are read into locals on the UI thread, so the background delegate
                // never touches the text boxes, which WPF only allows from their owning thread.
                string machinekeystr = Convert.ToString(txtMachineKey.Text);
                
                Thread thrd = new Thread(delegate()
                {
                    ProxySingleton.ConnectMachineInThread(
                        new Ac_AuthMachineTenantConfig { TenantId = centerid,MachineKey = machinekeystr });
                });

                thrd.IsBackground = true;
                // Removing the handler before adding it leaves exactly one subscription on the
                // shared proxy, even after repeated clicks, because removing a handler that is not
                // attached does nothing.
                ProxySingleton.ConnectMachineComplete
                    -= new AC_ProxyContainer.EventHandlerConnectMachine(ProxySingleton_ConnectMachineComplete);
                ProxySingleton.ConnectMachineComplete
                    += new AC_ProxyContainer.EventHandlerConnectMachine(ProxySingleton_ConnectMachineComplete);
                // A background thread does not keep the process alive if the application closes
                // while the connection is still pending.
                thrd.Start();
            }
        }

        /// <summary>
        /// Purpose:To validate machinekey
        /// </summary>
        void ProxySingleton_ConnectMachineComplete(Ac_AuthMachineTenantConfig omachineTenantConfig)
        {
            // Every branch touches controls, so the whole decision runs on the UI dispatcher.
            _mainDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // A null reply means the key was rejected, Used true means the key is already
                // registered, and any other reply proceeds to sync.
                if (omachineTenantConfig != null)
                {
                    if (omachineTenantConfig.Used == true)
                    {
                        errorList.Clear();
                        errorList.Add("machinekeyused");
                        enableControls();
                        ucSuccessErrorPopUp.SetError(errorList);

                    }
                    else
                    {
                        // The sync uses the tenant and machine IDs returned by the server, not the
                        // typed ones, and the form stays disabled until UpdateUI finishes or
                        // fails.
                        TenantSetupSysncProcess = new Thread(delegate()
                        {
                            ProxySingleton.Subsequent_Sync(Convert.ToInt32(omachineTenantConfig.TenantId),
                                                Convert.ToInt32(omachineTenantConfig.MachineId),
                                               omachineTenantConfig.MachineKey,
                                                null, pstatus);

                        });
                        TenantSetupSysncProcess.IsBackground = true;
                        // The handler is attached before Start, so completion cannot be raised
                        // before anyone is listening.
                        ProxySingleton.SubsequentSync_Complete += new AC_ProxyContainer.SubsequentSync_EventHandler(SubsequentSync_Complete);

                        TenantSetupSysncProcess.Start();
                    }
                }
                else
                {
                    errorList.Clear();
                    errorList.Add("invalidmachinekey");
                    ucSuccessErrorPopUp.SetError(errorList);
                    enableControls();
                }
            }));

        }

        /// <summary>
        /// The message is ignored and UpdateUI is queued on this page's dispatcher.
        /// </summary>
        private void SubsequentSync_Complete(string message)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            new UpdateUIDelegate(UpdateUI));
        }

        public delegate void UpdateUIDelegate();

        /// <summary>
        /// Runs the steps in order: copy the auth group, prepare images and globals, apply logo and
        /// names, take server time, restore the header, then navigate. Any exception re-enables the
        /// form so the user can retry, and shows its message.
        /// </summary>
        private void UpdateUI()
        {
            try
            {
                //Login Type AuthGroupId from Login menu
                ApplicationVariables.AuthGroupId = AccessControl_V2_Controller.Common.Common.AuthGroupId;

                //Pre-Load
                AccessControl_V2.Helpers.Common.CreateFFImages_Directory();
                AccessControl_V2.Helpers.Common.BindGlobalVariables();

                if (ApplicationVariables.TenantImagePath != null)
                {
                    // A malformed path or an image that fails to load is swallowed, so the default
                    // logo remains and setup still continues.
                    try
                    {
                        Uri TenantImageuri = new Uri(ApplicationVariables.TenantImagePath);
                        winActive.imgLogo.Source = new System.Windows.Media.Imaging.BitmapImage(TenantImageuri);

                    }
                    catch (Exception e)
                    {

                    }
                }
                // Null and empty names both end up as an empty string.
                winActive.txtcompanyname.Text = string.IsNullOrEmpty(ApplicationVariables.TenantName) == false ? ApplicationVariables.TenantName : string.Empty;
                winActive.txtfriendlyname.Text = string.IsNullOrEmpty(ApplicationVariables.FriendlyName) == false ? ApplicationVariables.FriendlyName : string.Empty;

                winActive.ctlloading.Visibility = Visibility.Hidden;
                winActive.brdtenantimage.Visibility = Visibility.Visible;

                #region Temp

                //------------------------------Pre-loading END---------------------------

                if ((ApplicationVariables.TenantId != 0) && (ApplicationVariables.MachineId != 0))
                {
                    // Only asked when both IDs are nonzero, and element 1 of the result is parsed
                    // as the server's local date-time.
                    String[] ServerTimeInfo = ProxySingleton.GetServerTimeBytimeZone(
                                                ApplicationVariables.TenantId,
                                                ApplicationVariables.MachineId);
                    if (ServerTimeInfo.Length > 0)
                    {
                        DateTime dtlocal = Convert.ToDateTime(ServerTimeInfo[1]);
                        // Rebuilding from its parts drops sub-second precision, so 10:15:30.750
                        // becomes 10:15:30.
                        winActive.CurrentDT = new DateTime(dtlocal.Year, dtlocal.Month, dtlocal.Date.Day, dtlocal.Hour, dtlocal.Minute, dtlocal.Second);

                        // Marks the clock as server-sourced and clears any offline verification
                        // left from earlier.
                        ApplicationVariables.ServerDateTime = winActive.CurrentDT;
                        ApplicationVariables.IsServerTime = true;
                        ApplicationVariables.OfflineVerifiedTime = null;
                        ApplicationVariables.VerifiedComments = string.Empty;
                    }
                }
                #endregion
                ctltenantloading.Visibility = Visibility.Hidden;
                dploading.Visibility = Visibility.Hidden;
                winActive.PageName = "View/Staff_menu.xaml";
                winActive.txtcurrentdate.Visibility = Visibility.Visible;
                //Member-Staff Attendance
                winActive.appmtmemberstaffattd.Visibility = Visibility.Visible;
                //Header color transparent
                winActive.brdHeader.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                winActive.brdHeader.BorderThickness = new Thickness(1);
                //Motherboard serial change : TenantSetupSyscProcess thread stuck
                TenantSetupSysncProcess.Abort();
                // NavigationService is null when the page is not hosted in a navigation container,
                // and then no navigation happens.
                if (NavigationService != null)
                    NavigationService.Navigate(new Staff_menu());
            }
            catch (Exception ex)
            {
                enableControls();
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Timer Expire after Time sync
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            // Shows the server time unless ScreenOption contains the text "No".
            if (ApplicationVariables.ScreenOption.Contains("No") == false)
            {
                System.Windows.MessageBox.Show(ApplicationVariables.ServerDateTime.ToLongTimeString());
            }
        }
        /// <summary>
        /// To Disable Controls
        /// </summary>
        private void disableControls()
        {
            // Shows the loader, makes both boxes read-only and disables the button and keypad, and
            // enableControls undoes each of these.
            ctltenantloading.Visibility = Visibility.Visible;
            btnEnter.IsEnabled = false;
            dploading.Visibility = Visibility.Visible;
            txtCenterID.IsReadOnly = true;
            txtMachineKey.IsReadOnly = true;
            ucKeypad.IsEnabled = false;
        }
        /// <summary>
        /// To enable Controls
        /// </summary>
        private void enableControls()
        {
            ctltenantloading.Visibility = Visibility.Hidden;
            dploading.Visibility = Visibility.Hidden;
            txtCenterID.IsReadOnly = false;
            btnEnter.IsEnabled = true;
            txtMachineKey.IsReadOnly = false;
            ucKeypad.IsEnabled = true;
        }
    }
}
