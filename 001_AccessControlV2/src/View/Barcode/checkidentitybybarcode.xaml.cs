using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using AccessControl_V2.View.Checkin;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2.View.Barcode
{
    /// <summary>
    /// Check-in at a barcode/card reader workstation (AuthGroupId 8): the card's number arrives
    /// typed by the reader (Enter ends it) or on the reader's serial port. A member is checked in
    /// (CheckinMember), a staff member gets the staff check-in screen.
    /// </summary>
    public partial class checkidentitybybarcode : IdentifyPage
    {
        private SerialPort comport;
        private string barvalue = string.Empty;
        private List<string> ErrorList = new List<string>();

        public checkidentitybybarcode()
        {
            InitializeComponent();
        }

        protected override TextBlock MessageText
        {
            get { return txtmsg; }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            winActive.HeaderVisible("checkin");
            SetMessage("barcoderfv");
            txtRegistration.Focus();
            // As on the appointment barcode page: a serial reader is used only when a port other
            // than the default one is configured.
            if (!string.IsNullOrEmpty(ApplicationVariables.PortName) && ApplicationVariables.PortName != Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["DefaultPort"]))
            {
                try
                {
                    // Enum.Parse throws on a Parity or StopBit name it does not know. That and any
                    // open failure are caught below.
                    comport = new SerialPort(ApplicationVariables.PortName, ApplicationVariables.BaudRate, (Parity)Enum.Parse(typeof(Parity), ApplicationVariables.Parity), ApplicationVariables.DataBit, (StopBits)Enum.Parse(typeof(StopBits), ApplicationVariables.StopBit));
                    comport.DtrEnable = true;
                    comport.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
                    comport.Open();
                }
                catch (Exception)
                {
                    // With no port, only the keyboard-wedge text box feeds Data_Received.
                    comport = null;
                }
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Closing on leave frees the port for the next page that opens it.
            if (comport != null && comport.IsOpen)
                comport.Close();
        }

        /// <summary>
        /// This runs on the port's thread. Chunks collect in barvalue until a CR or LF arrives; for
        /// example, "12" then "34\r\n" gives "1234".
        /// </summary>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            barvalue += comport.ReadExisting();
            if (!barvalue.Contains("\r") && !barvalue.Contains("\n")) return;
            string value = barvalue.Replace("\r", string.Empty).Replace("\n", string.Empty);
            barvalue = string.Empty;
            // The lookup and navigation touch controls, so they go to the UI thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => Data_Received(value)));
        }

        private void txtRegistration_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtRegistration.Text.Trim() != string.Empty)
                Data_Received(txtRegistration.Text);
        }

        private void txtRegistration_Click(object sender, RoutedEventArgs e)
        {
            Data_Received(txtRegistration.Text);
        }

        /// <summary>
        /// For example, "%A/12345?" becomes "12345". With no '/', the whole text is kept minus '?'.
        /// </summary>
        private void Data_Received(string barcodeval)
        {
            // Card framing ('%', '/', '?') is dropped as on the appointment barcode page.
            if (barcodeval.IndexOfAny("?%/".ToCharArray()) != -1)
                barcodeval = barcodeval.Substring(barcodeval.LastIndexOf('/') + 1).Replace("?", "");
            // Cleared before the lookup so the next scan starts empty, even after an error.
            txtRegistration.Text = string.Empty;
            ErrorList.Clear();
            // A null type looks up members and staff alike. A false result or an empty list both
            // show NoRecordFound.
            if (barcodeval.Trim() == string.Empty)
                ErrorList.Add("barcoderfv");
            else if (!ClientWrapper.Verify_DataExist(barcodeval.Trim(), ref oUser, null) || oUser.Count == 0)
                ErrorList.Add("NoRecordFound");
            if (ErrorList.Count > 0)
            {
                ucSuccessErrorPopUp.SetError(ErrorList);
                return;
            }
            // Only the first matching row is used.
            OnIdentified((string[])oUser[0]);
        }

        protected override void OnIdentified(string[] record)
        {
            // Any mode other than "1:g" makes CheckinMember show the 1:N message page.
            ApplicationVariables.CurrentVerificationMode = "1:1";
            // A staff row goes to staff check-in with its id at [11]. This lookup's member rows
            // carry the enrolment key at [16], not [13] as on the sensor pages.
            if (record[0] == "User")
                NavigationService.Navigate(new Staff_CheckIn_Member { varUserId = record[11] });
            else
                CheckinMember(record, record[16]);
        }
    }
}
