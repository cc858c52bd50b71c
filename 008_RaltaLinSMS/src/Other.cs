/*
 * Sends a message in one of two ways: it builds a gateway URL from field fragments, or, for one
 * matched host, it calls RaltaLin.omantel.IBulkSMS.PushMessage and makes no HTTP request. A
 * non-empty ParameterOrder lists which fields join the URL and in what order, and AppendParameter
 * places the '&' separators. An empty ParameterOrder uses a fixed layout instead. Field text is
 * appended verbatim, so any parameter name must already be part of the field. The HTTP reply, or
 * the PushMessage return code as text, is kept for smsresult.
 */
using System;
using System.Web;
namespace RaltaLin.SMS
{
    class Other : RaltaLin.SMS.ISynoLin
    {
        #region Constructor-Private Variables
        private string _providerIpAddress = "";
        private string _userName = "";
        private string _password = "";
        private string _senderId = "";
        private string _mobileNo = "";
        private string _message = "";
        private string _CDMAHeader = "";
        private string _appendurl = "";
        private string _url = "";
        private string _result = ""; //response String from the provider
        private bool _isbulksms = false;
        private bool _isSent = false;
        #endregion
        #region IBSMessaging Members
        /// <summary>
        /// A comma-separated token list, for example "url, username, password, senderid, mobileno,
        /// msg". Tokens are trimmed and matched without regard to case, and unknown tokens are
        /// skipped.
        /// </summary>
        private string _ParameterOrder = "";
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

        public string ParameterOrder
        {
            get
            {
                return _ParameterOrder;
            }
            set
            {
                _ParameterOrder = value;
            }
        }
        /// <summary>
        /// Returns Control + value, with a leading '&amp;' unless this is the first fragment, and
        /// sets the flag when it adds the first one. It returns empty when Url or Control is empty,
        /// so an unset field, or any field before the URL is started, adds nothing and leaves the
        /// first-fragment slot free.
        /// </summary>
        private string AppendParameter(string Url, string Control, string value, ref bool isApersendadded)
        {
            string appendText = "";
            if ((Url.Length > 0) && (Control.Length > 0))
            {
                if (isApersendadded)
                {
                    appendText = "&" + Control + value;
                }
                else
                {
                    appendText = Control + value;
                    isApersendadded = true;
                }
            }

            return appendText;
        }
        #region ICBSMessaging Members

        public void sendSMS()
        {
            // Records whether a fragment has been added yet, so the first fragment gets no leading
            // '&'.
            bool isAparamAdded = false;
            if (ParameterOrder != string.Empty)
            {
                string[] arygsParameters;
                arygsParameters = ParameterOrder.Trim().Split(',');
                foreach (string item in arygsParameters)
                {
                    switch (item.Trim().ToLower())
                    {
                        case "url":
                            // Resets _url to the provider text, which must end with whatever comes
                            // before the first parameter, such as '?'. Tokens listed before url
                            // append to the _url left from an earlier call, or to nothing on a new
                            // instance.
                            _url = this._providerIpAddress;
                            break;
                        case "username":
                            // For example, order url,username,password with username u=1 and
                            // password p=2 gives provider + "u=1&p=2".
                            _url += AppendParameter(_url, username, "", ref isAparamAdded); ;
                            break;
                        case "password":
                            _url += AppendParameter(_url, password, "", ref isAparamAdded); ;
                            break;
                        case "senderid":
                            _url += AppendParameter(_url, senderId, "", ref isAparamAdded); ;
                            break;
                        case "mobileno":
                            // Here appendurl acts as the recipient parameter name and the number
                            // is appended raw, so appendurl to= with number 123 gives to=123.
                            _url += AppendParameter(_url, this._appendurl, this._mobileNo, ref isAparamAdded); ;
                            break;
                        case "msg":
                            // CDMAHeader acts as the message parameter name, and only the message
                            // text is URL-encoded.
                            _url += AppendParameter(_url, this._CDMAHeader, HttpUtility.UrlEncode(this._message), ref isAparamAdded); ;
                            break;
                        default: /* nothing */
                            break;
                    }

                }
            }
            else
            {
                if (this._providerIpAddress.Contains("ismartsms.net"))
                {

                    RaltaLin.omantel.IBulkSMS obSMS = new RaltaLin.omantel.IBulkSMS();
                    // Recipients are split on commas and empty entries are dropped, so "1,,2,"
                    // gives two numbers.
                    string[] strMobileNo = this._mobileNo.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    int ret = obSMS.PushMessage(this._userName, _password, _message, 0, DateTime.Now, strMobileNo, 1);
                    // The integer that PushMessage returns becomes the result text and is not
                    // checked here.
                    this._result = Convert.ToString(ret);
                    
                }
                else
                {
                    // The fixed layout joins provider, username, password and senderId with '&',
                    // then appendurl followed directly by the number, then '&', then CDMAHeader
                    // followed by the encoded message.
                    this._url = this._providerIpAddress + this._userName + "&" + this._password +
                    "&" + this._senderId + "&" + this._appendurl + this._mobileNo + "&" + this._CDMAHeader + HttpUtility.UrlEncode(this._message);
                }
            }
            // This repeats the host test above so the PushMessage path does not also send an HTTP
            // request.
            if (this._providerIpAddress.Contains("ismartsms.net") == false)
            {
                _result = Common.send_HTMLRequest(_url);
            }
            // Set on both paths, but an exception thrown earlier leaves it unchanged.
            _isSent = true;
        }
        #endregion
        #endregion
    }
}
