/*
 * Sends one SMS through a provider's HTTPS query-string interface using user, password, mobiles,
 * message and sender parameters. It is internal, so only code in this assembly can create it.
 * Callers set the properties, then call sendSMS, which builds the URL, passes it to
 * Common.send_HTMLRequest and stores the reply for smsresult and the flag for isSent. Fields start
 * as empty strings or false, so a property left unset becomes an empty query value.
 */
using System;
using System.Web;
namespace RaltaLin.SMS
{
    internal class bookingdomain : RaltaLin.SMS.ISynoLin
    {
        #region Constructor-Private Variables
        private string _providerIpAddress = "";
        private string _userName = "";
        private string _password = "";
        private string _senderId = "";
        private string _mobileNo = "";
        private string _message = "";
        private string _CDMAHeader = "";
        /// <summary>
        /// Path text inserted between the host and "user=".
        /// </summary>
        private string _appendurl = "";
        /// <summary>
        /// Full URL from the most recent sendSMS call.
        /// </summary>
        private string _url = "";
        private string _result = ""; //response String from the provider
        private bool _isbulksms = false;
        /// <summary>
        /// Set to true only by sendSMS; isSent has no setter.
        /// </summary>
        private bool _isSent = false;
        private string _parameterOrder = "";
        public bookingdomain() { }
        #endregion
        #region IBSMessaging Members

        public string cdmaheader
        {
            get
            {
                return _CDMAHeader;
            }
            set
            {
                _CDMAHeader = value;
            }
        }

        public string message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        public string mobileno
        {
            get
            {
                return _mobileNo;
            }
            set
            {
                _mobileNo = value;
            }
        }

        public string password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        public string providerIPAddress
        {
            get
            {
                return _providerIpAddress;
            }
            set
            {
                _providerIpAddress = value;
            }
        }

        public string username
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
        public string appendurl
        {
            get
            {
                return _appendurl;
            }
            set
            {
                _appendurl = value;
            }
        }
        public bool isBulkSMS
        {
            get
            {
                return _isbulksms;
            }
            set
            {
                _isbulksms = value;
            }
        }
        /// <summary>
        /// Empty until sendSMS stores the text returned by Common.send_HTMLRequest.
        /// </summary>
        public string smsresult
        {
            get
            {
                return _result;
            }

        }

        public bool isSent
        {
            get
            {
                return _isSent;
            }
        }

        public string senderId
        {
            get
            {
                return _senderId;
            }
            set
            {
                _senderId = value;
            }
        }

        /// <summary>
        /// Builds the URL from the current fields, sends it, and records the reply and the sent
        /// flag.
        /// </summary>
        public void sendSMS()
        {
            if (this._isbulksms)
            {
                // Parameter order is user, password, mobiles, message, sender. Every value except
                // the mobile number is URL-encoded, so a list of numbers must already be in
                // query-safe form.
                this._url = "https://" + this._providerIpAddress + this._appendurl + "user=" + HttpUtility.UrlEncode(this._userName) + "&password=" + HttpUtility.UrlEncode(this._password) + "&mobiles=" + this._mobileNo + "&message=" + HttpUtility.UrlEncode(this._message) + "&sender=" + HttpUtility.UrlEncode(this._senderId);
            }
            else
            {
                this._url = "https://" + this._providerIpAddress + this._appendurl + "user=" + HttpUtility.UrlEncode(this._userName) + "&password=" + HttpUtility.UrlEncode(this._password) + "&mobiles=" + this._mobileNo + "&message=" + HttpUtility.UrlEncode(this._message) + "&sender=" + HttpUtility.UrlEncode(this._senderId);

            }

            // An exception here leaves _result and _isSent unchanged from any earlier call.
            _result = Common.send_HTMLRequest(_url);
            _isSent = true;
        }

        /// <summary>
        /// Kept only as a property; the URL built in sendSMS does not use it.
        /// </summary>
        public string ParameterOrder
        {
            get
            {
                return _parameterOrder;
            }
            set
            {
                _parameterOrder = value;
            }
        }

        #endregion
    }
}
