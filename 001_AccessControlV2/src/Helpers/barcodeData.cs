using System.ComponentModel;

namespace AccessControl_V2.Helpers
{
    /// <summary>The last text a barcode/card reader sent, bound to the barcode page.</summary>
    public class barcodeData : INotifyPropertyChanged
    {
        private string getData;

        public string GetData
        {
            get { return getData; }
            set
            {
                getData = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("GetData"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
