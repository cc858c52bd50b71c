/*
 * Holds machine and connection details as strings for display, and raises PropertyChanged on every
 * set so bound views refresh. Each setter stores the value and then calls OnPropertyChanged with
 * the property's own name. The event fires even when the new value equals the old one, and no
 * value is checked or parsed.
 */
using System;

namespace AccessControl_V2.Entity
{
    public class TechInfo : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These private fields are written only by their property setters, so every change made
        /// through this class sends a notification.
        /// </summary>
        private string operatingSystem;
        private string lastSyncedTime;
        private string softwareVersion; 
        private string internetConnectivity;
        private string serverConnectionStatus;
        private string frameworkVersion;
        private string screenResolution;
        /// <summary>
        /// Backing field for ServerConnected, kept apart from serverConnectionStatus; each of the
        /// two is set on its own.
        /// </summary>
        private string serverconnected;
        public string OperatingSystem
        {
            get
            {
                return operatingSystem;
            }
            set
            {
                operatingSystem = value;
                // The name passed here must match the property name exactly, or bound controls
                // will not pick up the change; the same holds in each setter below.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("OperatingSystem"));
            }
        }
        public string LastSyncedTime
        {
            get
            {
                return lastSyncedTime;
            }
            set
            {
                lastSyncedTime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("LastSyncedTime"));
            }
        }
        public string SoftwareVersion
        {
            get
            {
                return softwareVersion;
            }
            set
            {
                softwareVersion = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SoftwareVersion"));
            }
        }
        public string InternetConnectivity
        {
            get
            {
                return internetConnectivity;
            }
            set
            {
                internetConnectivity = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("InternetConnectivity"));
            }
        }

        public string ServerConnectionStatus
        {
            get
            {
                return serverConnectionStatus;
            }
            set
            {
                serverConnectionStatus = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ServerConnectionStatus"));
            }
        }
        public string FrameworkVersion
        {
            get
            {
                return frameworkVersion;
            }
            set
            {
                frameworkVersion = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("FrameworkVersion"));
            }
        }
        public string ScreenResolution
        {
            get
            {
                return screenResolution;
            }
            set
            {
                screenResolution = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ScreenResolution"));
            }
        }
        public string ServerConnected
        {
            get
            {
                return serverconnected;
            }
            set
            {
                serverconnected = value;
                // Notifies under the property name ServerConnected, not under the lowercase field
                // name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ServerConnected"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so code outside the setters can also raise notifications.
        /// </summary>
        public void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PropertyChanged is null when nothing has subscribed, so this check skips raising the
            // event in that case.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
