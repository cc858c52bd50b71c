using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using AccessControl_V2_Controller.Common;
using Suprema;
using zkemkeeper;

namespace AccessControl_V2
{
    /// <summary>
    /// The kiosk's window: a header (tenant logo and names, clock, connection and last sync), the
    /// page frame, and the staff window's panel of today's appointments and attendance. The staff
    /// window keeps the clock (ApplicationVariables.ServerDateTime) running; the member window
    /// mirrors it. PageName is the home page the pages return to.
    /// </summary>
    public partial class WinMaster : CustomWin
    {
        public string PageName;
        public DateTime CurrentDT;
        public string Last_Sync_Date;
        public PrgressStatus pstatus = new PrgressStatus();
        public IntPtr sdkcontext { get { return Helpers.GlobleVariables.SdkContext; } }
        public List<UInt32> deviceIdList = new List<UInt32>();
        /// <summary>Terminals connected by EsslDeviceConnected, and the records they identify against.</summary>
        public List<CZKEM> esslDevices = new List<CZKEM>();
        public ArrayList MemberDetails = new ArrayList();
        public ArrayList MemberPalmVeinDetails = new ArrayList();

        private bool isMemberWindow;
        private bool isStaffWindow;
        private DispatcherTimer clock = new DispatcherTimer();

        public WinMaster(string pageUri, bool isMemberWindow, bool isStaffWindow)
        {
            InitializeComponent();
            this.PageName = pageUri;
            this.isMemberWindow = isMemberWindow;
            this.isStaffWindow = isStaffWindow;
            CurrentDT = ApplicationVariables.ServerDateTime;
            appmtmemberstaffattd.Visibility = isStaffWindow ? Visibility.Visible : Visibility.Collapsed;
            frmContent.Navigate(new Uri(pageUri, UriKind.Relative));
        }

        private void WinMaster_Loaded(object sender, RoutedEventArgs e)
        {
            bindMasterDetails();
            if (!isMemberWindow)
            {
                clock.Interval = TimeSpan.FromSeconds(1);
                clock.Tick += new EventHandler(clock_Tick);
                clock.Start();
            }
            if (isStaffWindow)
            {
                appmtmemberstaffattd.refreshAppointments();
                appmtmemberstaffattd.refreshMemberAttendance();
                appmtmemberstaffattd.refreshStaffAttendance();
            }
        }

        private void WinMaster_Closed(object sender, EventArgs e)
        {
            clock.Stop();
            foreach (CZKEM device in esslDevices) device.Disconnect();
            if (isStaffWindow || !isMemberWindow)
                Application.Current.Shutdown();
        }

        /// <summary>Advances the kiosk clock a second; every minute the connection status is checked.</summary>
        private void clock_Tick(object sender, EventArgs e)
        {
            CurrentDT = CurrentDT.AddSeconds(1);
            ApplicationVariables.ServerDateTime = CurrentDT;
            txtcurrentdate.Text = CurrentDT.ToString("dd MMM yyyy hh:mm:ss tt");
            if (CurrentDT.Second == 0 || lblConnectionStatus.Tag == null)
                lblConnectionStatus.Tag = IsConnectedToInternet() ? "Online" : "Offline";
        }

        /// <summary>Shows the tenant's logo and names and the last sync time.</summary>
        public void bindMasterDetails()
        {
            txtcompanyname.Text = ApplicationVariables.TenantName ?? string.Empty;
            txtfriendlyname.Text = ApplicationVariables.FriendlyName ?? string.Empty;
            if (!string.IsNullOrEmpty(ApplicationVariables.TenantImagePath))
            {
                try
                {
                    imgLogo.Source = new BitmapImage(new Uri(ApplicationVariables.TenantImagePath, UriKind.RelativeOrAbsolute));
                }
                catch (Exception)
                {
                }
            }
            Last_Sync_Date = Helpers.Common.GetLastSyncedTime();
            txtlastsynctime.Text = lastSyncDatetime.Text = Last_Sync_Date;
        }

        /// <summary>Shows the title of the screen now open (a string resource key) and the way home.</summary>
        public void HeaderVisible(string header)
        {
            txtpagetitle.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, header);
            btnhome.Visibility = Visibility.Visible;
        }

        private void btnhome_Click(object sender, RoutedEventArgs e)
        {
            txtpagetitle.Text = string.Empty;
            btnhome.Visibility = Visibility.Collapsed;
            frmContent.Navigate(new Uri(PageName, UriKind.RelativeOrAbsolute));
        }

        public bool IsConnectedToInternet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Connects the ZK/eSSL terminals listed in ac_devices (port 4370) after a sync, keeping the
        /// member records they identify against.
        /// </summary>
        public void EsslDeviceConnected(ArrayList MemberDetails, ArrayList MemberPalmVeinDetails)
        {
            this.MemberDetails = MemberDetails;
            this.MemberPalmVeinDetails = MemberPalmVeinDetails;
            foreach (CZKEM device in esslDevices) device.Disconnect();
            esslDevices.Clear();
            foreach (DataRow row in AccessControl_V2_Controller.Common.Common.oleDbExecuteDataSet("select * from ac_devices").Rows)
            {
                CZKEM device = new CZKEM();
                if (device.Connect_Net(Convert.ToString(row["IPAddress"]), 4370))
                    esslDevices.Add(device);
            }
        }

        /// <summary>
        /// Connects the Suprema devices listed in ac_devices (port 51211) after a sync;
        /// deviceIdList keeps them so a sync can disconnect them first.
        /// </summary>
        public void SupremaDeviceConnected(ArrayList MemberDetails, ArrayList MemberPalmVeinDetails)
        {
            this.MemberDetails = MemberDetails;
            this.MemberPalmVeinDetails = MemberPalmVeinDetails;
            deviceIdList.Clear();
            foreach (DataRow row in AccessControl_V2_Controller.Common.Common.oleDbExecuteDataSet("select * from ac_devices").Rows)
            {
                UInt32 deviceId;
                if ((BS2ErrorCode)API.BS2_ConnectDeviceViaIP(sdkcontext, Convert.ToString(row["IPAddress"]), 51211, out deviceId) == BS2ErrorCode.BS_SDK_SUCCESS)
                    deviceIdList.Add(deviceId);
            }
        }
    }
}
