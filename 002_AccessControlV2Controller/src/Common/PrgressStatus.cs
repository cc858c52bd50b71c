/*
 * Holds three text values that describe the progress of a loading operation and raises
 * PropertyChanged whenever any of them is set, so that data-bound views refresh.
 */
using System.ComponentModel;

namespace AccessControl_V2_Controller.Common
{
    public class PrgressStatus : INotifyPropertyChanged
    {
        private string progressPercentage;
        private string loadingcomponent;
        private string progressstatus;

        public string ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                progressPercentage = value;
                // The event fires on every assignment, even when the new value equals the old one.
                // The name string must match the property name exactly or bindings will not
                // update.
                OnPropertyChanged(new PropertyChangedEventArgs("ProgressPercentage"));
            }
        }
        public string Loadingcomponent
        {
            get { return loadingcomponent; }
            set
            {
                loadingcomponent = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Loadingcomponent"));
            }
        }

        public string ProgressStatus
        {
            get { return progressstatus; }
            set
            {
                progressstatus = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProgressStatus"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Listeners get the event only if at least one handler is attached.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
