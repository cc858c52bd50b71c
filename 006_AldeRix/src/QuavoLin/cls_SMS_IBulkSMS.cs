
/*
 * Holds the settings and message fields for an SMS provider as public read/write properties, with
 * smsresult and isSent exposed read-only. A private helper builds "&"-joined key/value fragments
 * one at a time, using a shared ref flag to know when a separator is needed.
 */
namespace QuavoLin
{
    public class cls_SMS_IBulkSMS
    {
        #region Member Variables
        string _providerIpAddress = "";
        string _userName = "";
        string _password = "";
        string _senderId = "";

        string _mobileNo = "";
        string _message = "";
        string _CDMAHeader = "";
        string _appendurl = "";

        string _url = "";
        string _result = "";
        bool _isbulksms = false;
        bool _isSent = false;
        private string _ParameterOrder = "";
        #endregion

        #region Properties
        public string cdmaheader
        {
            get { return _CDMAHeader; }
            set { _CDMAHeader = value; }
        }
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
        public string mobileno
        {
            get { return _mobileNo; }
            set { _mobileNo = value; }
        }
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        public string providerIPAddress
        {
            get { return _providerIpAddress; }
            set { _providerIpAddress = value; }
        }
        public string username
        {
            get { return _userName; }
            set { _userName = value; }
        }
        public string appendurl
        {
            get { return _appendurl; }
            set { _appendurl = value; }
        }
        public bool isBulkSMS
        {
            get { return _isbulksms; }
            set { _isbulksms = value; }
        }
        /// <summary>
        /// Read-only from outside, so only code inside this class can change the result text and
        /// the sent flag.
        /// </summary>
        public string smsresult
        {
            get { return _result; }
        }
        public bool isSent
        {
            get { return _isSent; }
        }
        public string senderId
        {
            get { return _senderId; }
            set { _senderId = value; }
        }
        public string ParameterOrder
        {
            get { return _ParameterOrder; }
            set { _ParameterOrder = value; }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Returns Control followed by value, with a leading "&amp;" once isApersendadded is
        /// already true; the first fragment built clears the way by setting the flag. For example,
        /// with a non-empty Url and a false flag, Control "to=" and value "123" give "to=123" and
        /// set the flag, and a next call with "msg=" and "hi" gives "&amp;msg=hi".
        /// </summary>
        private string AppendParameter(string Url, string Control, string value, ref bool isApersendadded)
        {
            string ParameterString = "";
            // Url is only checked for being non-empty and is not part of the returned text; an
            // empty Url or Control returns "" and leaves the flag unchanged.
            if (Url.Length > 0 && Control.Length > 0)
            {
                if (isApersendadded) ParameterString = "&" + Control + value;
                else
                {
                    ParameterString = Control + value;
                    isApersendadded = true;
                }

            }
            return ParameterString;
        }
        #endregion

        #region Public Methos

        public void sendSMS()
        {

        }

        #endregion
    }
}
