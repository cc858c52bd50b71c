/*
 * Runs a manual sync against the server and reports the outcome on this page and on the master
 * window. On Loaded, unless SyncChecker.IsSyncing is set, each device in winActive.deviceIdList
 * stops log monitoring and is disconnected. A background thread then calls
 * ProxySingleton.Subsequent_Sync with pstatus, and a 30-second timer starts. Sync_Complete is
 * posted onto the UI dispatcher, where it reconnects devices, shows success or an error text and
 * refreshes master data. The timer covers the case where the status text reports a sync session
 * already running, polling the wrapper until that sync ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data.OleDb;
using AccessControl_V2.Properties;
using AccessControl_V2.Entity;
using AccessControl_V2.Helpers;
using System.Windows.Threading;
using System.Threading;
using System.Collections;
using AccessControl_V2.Controls;
using System.ComponentModel;
using System.Configuration;

using Suprema;
using AccessControl_V2_Controller;
using AccessControl_V2_Controller.Common;
using Common = AccessControl_V2.Helpers.Common;



namespace AccessControl_V2.View
{
    /// <summary>
    /// Interaction logic for manualsync.xaml
    /// </summary>
    public partial class Manual_sync : Page
    {
        #region declaration

        #region delegate call
        /// <summary>
        /// Resolved through Common.getActiveWindow on every access rather than stored, so each use
        /// gets whatever window that call returns at the time.
        /// </summary>
        private WinMaster winActive
        {
            get { return Common.getActiveWindow(); }
        }
        public Window winInactive { get { return Common.getInactiveWindow(); } }

        /// <summary>
        /// Represents Database string
        /// </summary>
        public string ConnectionString
        {
            get { return Settings.Default.ConnectionString; }
        }

        #endregion

        #region zk variable
        public IntPtr sdkContext = IntPtr.Zero;

        /// <summary>
        /// Device fingerprint list
        /// </summary>
        List<BS2Fingerprint> fingerprintList = new List<BS2Fingerprint>();

        /// <summary>
        /// Device card list
        /// </summary>
        List<BS2Card> CardList = new List<BS2Card>();
        #endregion

        #region ArrayList
        /// <summary>
        /// Filled by reference from ClientWrapper.Verify_DataExist and then handed to the master
        /// window's device-connect methods.
        /// </summary>
        ArrayList MemberDetails;
        ArrayList MemberPalmVeinDetails;

        /// <summary>
        /// Verify_BackgroundWorker
        /// </summary>
        private BackgroundWorker Verify_bkWorker = null;

        /// <summary>
        /// Reads and writes the shared sync-progress record: the timer reads it, and Sync_Complete
        /// resets it.
        /// </summary>
        private AccessControl_V2_Controller.AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Controller.AccessControl_V2_Wrapper();

        /// <summary>
        /// Runs Subsequent_Sync off the UI thread.
        /// </summary>
        private System.Threading.Thread FirstSysncProcess;

        /// <summary>
        /// Ticks every 30 seconds once Loaded starts it, and is stopped only when its poll finds
        /// the running sync finished.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Captured during construction, on the thread that owns the page's controls; Sync_Complete
        /// may be raised on the sync thread, so it posts its UI work here.
        /// </summary>
        Dispatcher _mainDispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Shared proxy instance that outlives the page, so the Sync_Complete subscription is
        /// removed once the event has fired.
        /// </summary>
        AC_ProxyContainer ProxySingleton = AC_ProxyContainer.GetInstance();

        #endregion

        #region BrushConverter

        /// <summary>
        /// Turns hex colour strings into brushes; ConvertFromString returns object, hence the 'as
        /// Brush' casts.
        /// </summary>
        BrushConverter converter = new BrushConverter();

        #endregion

        /// <summary>
        /// Progress_Status
        /// </summary>
        public PrgressStatus pstatus = new PrgressStatus();

        public static Hashtable deviceHashTable = new Hashtable();

        #endregion


        #region constructor
        /// <summary>
        /// Only wires Loaded and Unloaded; releasing the devices and starting the sync wait until
        /// Loaded.
        /// </summary>
        public Manual_sync()
        {
            this.InitializeComponent();
            Verify_bkWorker = new BackgroundWorker();
            this.Loaded += new RoutedEventHandler(Manual_sync_Loaded);
            this.Unloaded += new RoutedEventHandler(Manual_sync_Unloaded);
        }

    
        /// <summary>
        /// Hides the master window's loading indicator when the page is left, whether or not the
        /// sync has finished.
        /// </summary>
        private void Manual_sync_Unloaded(object sender, RoutedEventArgs e)
        {
             if (winActive != null)
            {
                winActive.ctlloading.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region event

        #region window loaded
        /// <summary>
        /// Binds the status grid, shows the header and loading indicator, and releases the devices
        /// unless a sync is already flagged. Then it starts the sync thread and the poll timer.
        /// </summary>
        private void Manual_sync_Loaded(object sender, RoutedEventArgs e)
        {
            #region setting the datacontext
            // grdstatus shows pstatus, the same object passed to Subsequent_Sync and inspected by
            // the timer.
            grdstatus.DataContext = pstatus;
            #endregion

            #region making the header visible for this screen

            winActive.HeaderVisible("manualsync");

            if (winInactive != null)
                ((WinMaster)winInactive).txtfriendlyname.Visibility = Visibility.Collapsed;

            #endregion
            
            pstatus.Loadingcomponent = "Connecting to server...";
            winActive.ctlloading.Visibility = Visibility.Visible;
           
            // Devices are released only when no sync is flagged; each is told to stop monitoring
            // logs and is then disconnected through the SDK, using the master window's SDK
            // context.
            if (!SyncChecker.IsSyncing)
            {
                foreach (uint deviceId in winActive.deviceIdList)
                {
                    BS2ErrorCode result_stopmonitoring = (BS2ErrorCode)API.BS2_StopMonitoringLog(winActive.sdkcontext, deviceId);
                    BS2ErrorCode result = (BS2ErrorCode)API.BS2_DisconnectDevice(winActive.sdkcontext, deviceId);
                  }

                // Blocks the UI thread for two seconds after the disconnects, before the sync
                // thread is created.
                System.Threading.Thread.Sleep(2000);

            }

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // TimeSpan(hours, minutes, seconds), so one tick every 30 seconds.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 30);

            FirstSysncProcess = new System.Threading.Thread(delegate()
            {
                // Tenant, machine and key come from ApplicationVariables and are converted on the
                // sync thread; the fourth argument is null.
                ProxySingleton.Subsequent_Sync(Convert.ToInt32(ApplicationVariables.TenantId), Convert.ToInt32(ApplicationVariables.MachineId), Convert.ToString(ApplicationVariables.MachineKey), null, pstatus);
            });

            // A background thread does not keep the process alive if the application closes
            // mid-sync.
            FirstSysncProcess.IsBackground = true;
            // Attached before Start so that even a sync that finishes at once finds the handler in
            // place.
            ProxySingleton.SubsequentSync_Complete += new AC_ProxyContainer.SubsequentSync_EventHandler(Sync_Complete);
            FirstSysncProcess.Start();
            dispatcherTimer.Start();

        }
        #endregion

        /// <summary>
        /// Acts only when pstatus says a sync session is already running; otherwise each tick does
        /// nothing. It then reads the progress record, and once Item1 reports no sync in progress,
        /// it stops the timer and repeats the success steps of Sync_Complete, without reconnecting
        /// devices or fetching server time.
        /// </summary>
        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (pstatus.Loadingcomponent.Contains("Sync session already running on "))
            {
                bool is_in_sync = false;

                Tuple<bool, string, string, string> SyncProgressData = ClientWrapper.Get_SyncProgressData();

                if (SyncProgressData != null)
                {
                    is_in_sync = SyncProgressData.Item1;

                    if (!is_in_sync)
                    {
                        dispatcherTimer.Stop();
                      
                        // Reloads member and palm-vein data into the two ArrayLists, with an empty
                        // first argument and both verification modes.
                        ClientWrapper.Verify_DataExist(string.Empty, AccessControl_V2_Controller.Common.Common.VerificatinoMode.Both, ref  MemberDetails, ref MemberPalmVeinDetails);
                        winActive.ctlloading.Visibility = Visibility.Collapsed;
                        txtmessage.Visibility = Visibility.Collapsed;
                        txtpercentage.Visibility = Visibility.Collapsed;
                        txtloadingcomponant.Visibility = Visibility.Collapsed;
                        brdEmailError.BorderBrush = converter.ConvertFromString("#7A8654") as Brush;
                        brdEmailError.Background = converter.ConvertFromString("#E9F5CD") as Brush;
                        brdEmailError.Height = 38;
                        brdEmailError.Visibility = Visibility.Visible;
                        winActive.txtlastsynctime.Text = AccessControl_V2.Helpers.Common.GetLastSyncedTime();
                        txtemailerror.Foreground = converter.ConvertFromString("#759600") as Brush;
                        winActive.appmtmemberstaffattd.refreshAppointments();
                        winActive.appmtmemberstaffattd.refreshMemberAttendance();

                        txtemailerror.Text = "Sync completed successfully.";
                        winActive.lastSyncDatetime.Text = Common.GetLastSyncedTime();
                        ErrorImage.Source = new BitmapImage(new Uri(@"/AccessControl_V2;component/Images/right-tick.png", UriKind.Relative));
                        ErrorImage.Margin = new Thickness(2, 7, 5, 8);
                        // Clears the flag so the next Loaded releases the devices again.
                        SyncChecker.IsSyncing = false;
                        // Recreates the image directory and reloads global variables before the
                        // master window rebinds its details.
                        Common.CreateFFImages_Directory();
                        Common.BindGlobalVariables();
                        winActive.bindMasterDetails();
                    }
                }

            }
        }

        /// <summary>
        /// Handler for the proxy's SubsequentSync_Complete event. An empty message takes the
        /// success path; 'invalidmachinekey', 'NoDevice' and 'DeviceDisconnected' each get their
        /// own error text.
        /// </summary>
        private void Sync_Complete(string message)
        {
            // All UI work is posted with BeginInvoke to the captured dispatcher, so this method
            // returns before that work runs.
            _mainDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
           {
               ClientWrapper.Verify_DataExist(string.Empty, AccessControl_V2_Controller.Common.Common.VerificatinoMode.Both, ref  MemberDetails, ref MemberPalmVeinDetails);
               // Devices are reconnected only when the issyncenable setting converts to true; a
               // missing key gives null, which Convert.ToBoolean turns into false.
               if (Convert.ToBoolean(ConfigurationManager.AppSettings["issyncenable"]))
               {

                   // AuthGroupId selects the reconnect path: Biometric, RFID, Keypad or the value
                   // 8 use EsslDeviceConnected, SUPREMA uses SupremaDeviceConnected, and any other
                   // group reconnects nothing.
                   if (ApplicationVariables.AuthGroupId == (int)AC_MachineType.Biometric || ApplicationVariables.AuthGroupId == (int)AC_MachineType.RFID || ApplicationVariables.AuthGroupId == (int)AC_MachineType.Keypad || ApplicationVariables.AuthGroupId == 8)
                   {
                       winActive.EsslDeviceConnected(MemberDetails, MemberPalmVeinDetails);
                   }
                   else if (ApplicationVariables.AuthGroupId == (int)AC_MachineType.SUPREMA)
                   winActive.SupremaDeviceConnected(MemberDetails, MemberPalmVeinDetails);
               }
            
               // The progress texts are hidden on every outcome, success or failure.
               winActive.ctlloading.Visibility = Visibility.Collapsed;
               txtmessage.Visibility = Visibility.Collapsed;
               txtpercentage.Visibility = Visibility.Collapsed;
               txtloadingcomponant.Visibility = Visibility.Collapsed;
               if (message == string.Empty)
               {
                   brdEmailError.BorderBrush = converter.ConvertFromString("#7A8654") as Brush;
                   brdEmailError.Background = converter.ConvertFromString("#E9F5CD") as Brush;
                   brdEmailError.Height = 38;
                   brdEmailError.Visibility = Visibility.Visible;
                   winActive.txtlastsynctime.Text = AccessControl_V2.Helpers.Common.GetLastSyncedTime();
                   txtemailerror.Foreground = converter.ConvertFromString("#759600") as Brush;
                   winActive.appmtmemberstaffattd.refreshAppointments();
                   winActive.appmtmemberstaffattd.refreshMemberAttendance();



                   txtemailerror.Text = "Sync completed successfully.";

                // Server time is fetched only when both tenant and machine ids are set. Element 1
                // of the result is parsed and rebuilt to whole seconds, which drops fractions and
                // leaves DateTimeKind Unspecified; for example, a parsed 14:05:09.750 becomes
                // 14:05:09.
                if (ApplicationVariables.TenantId != 0 && ApplicationVariables.MachineId != 0)
                {
                    var TimeOffset = ProxySingleton.GetServerTimeBytimeZone(ApplicationVariables.TenantId, ApplicationVariables.MachineId);

                    if (TimeOffset != null && TimeOffset[1] != null && TimeOffset.Length > 0)
                    {
                        DateTime UTCTimeZone = Convert.ToDateTime(TimeOffset[1]);
                        winActive.CurrentDT = new DateTime(UTCTimeZone.Year, UTCTimeZone.Month, UTCTimeZone.Date.Day, UTCTimeZone.Hour, UTCTimeZone.Minute, UTCTimeZone.Second);
                        ApplicationVariables.IsServerTime = true;
                        ApplicationVariables.ServerDateTime = new DateTime(UTCTimeZone.Year, UTCTimeZone.Month, UTCTimeZone.Date.Day, UTCTimeZone.Hour, UTCTimeZone.Minute, UTCTimeZone.Second);

                    }

                }

                // Marks the shared record as not syncing and stores ServerDateTime as 'dd-MMM-yyyy
                // HH:mm' (24-hour). If no server time was fetched on this call, the value already
                // held in ApplicationVariables is stored.
                ClientWrapper.Update_SyncProgressData(false, string.Empty, ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"));
                   winActive.lastSyncDatetime.Text = Common.GetLastSyncedTime();
                   AccessControl_V2.Helpers.Common.SetLastSyncedTime();
                   ErrorImage.Source = new BitmapImage(new Uri(@"/AccessControl_V2;component/Images/right-tick.png", UriKind.Relative));
                   ErrorImage.Margin = new Thickness(2, 7, 5, 8);
                   SyncChecker.IsSyncing = false;

                Common.CreateFFImages_Directory();
                Common.BindGlobalVariables();
                winActive.bindMasterDetails();

                // A successful sync hides the update-version button if it was showing.
                if (winActive.btnupdateversion.Visibility == Visibility.Visible)
                    winActive.btnupdateversion.Visibility = Visibility.Collapsed;


            }
               else
               {
                   // Each known failure message sets a resource key through SetResourceReference,
                   // so the text follows resource changes, and resets the progress record with an
                   // empty time. Any other non-empty message still shows the border, with whatever
                   // text and styling it already had.
                   if (message == "invalidmachinekey")
                   {
                       if (winActive.btnupdateversion.Visibility == Visibility.Visible)
                           winActive.btnupdateversion.Visibility = Visibility.Collapsed;

                       brdEmailError.Height = 40;
                       txtemailerror.SetResourceReference(TextBlock.TextProperty, "invalidmachinekey");
                       ErrorImage.Margin = new Thickness(10, 8, 5, 8);
                       ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);

                   }
                   else if (message == "NoDevice")
                   {
                       if (winActive.btnupdateversion.Visibility == Visibility.Visible)
                           winActive.btnupdateversion.Visibility = Visibility.Collapsed;

                       brdEmailError.Height = 40;
                       txtemailerror.SetResourceReference(TextBlock.TextProperty, "nodevice");
                       ErrorImage.Margin = new Thickness(10, 8, 5, 8);
                       ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);

                   }
                   else if (message == "DeviceDisconnected")
                   {
                       if (winActive.btnupdateversion.Visibility == Visibility.Visible)
                           winActive.btnupdateversion.Visibility = Visibility.Collapsed;

                       brdEmailError.Height = 40;
                       txtemailerror.SetResourceReference(TextBlock.TextProperty, "devicedisconnected");
                       ErrorImage.Margin = new Thickness(10, 8, 5, 8);
                       ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);

                   }

                   brdEmailError.Visibility = Visibility.Visible;
               }


           }));
            // Runs on the raising thread right after posting, before the queued UI work. Removing
            // an equal delegate detaches the handler, so each Loaded subscription handles one
            // completion.
            ProxySingleton.SubsequentSync_Complete -= new AC_ProxyContainer.SubsequentSync_EventHandler(Sync_Complete);
        }

        #endregion

    }
}
