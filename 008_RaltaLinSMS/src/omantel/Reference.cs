namespace RaltaLin.omantel {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.Web.Services.WebServiceBindingAttribute(Name="IBulkSMSSoap", Namespace="http://tempuri.org/")]
    public partial class IBulkSMS : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public IBulkSMS() {
            // The endpoint comes from the appSettings key named after this class's full name. When
            // the key is absent, Url stays as the base class leaves it.
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["RaltaLin.omantel.IBulkSMS"];
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/PushMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int PushMessage(string UserID, string Password, string Message, int Language, System.DateTime ScheddateTime, string[] Recipients, int RecipientType) {
            // Arguments are sent in the order of the operation's parameters; a SOAP fault surfaces
            // as a SoapException from Invoke.
            object[] results = this.Invoke("PushMessage", new object[] {
                        UserID,
                        Password,
                        Message,
                        Language,
                        ScheddateTime,
                        Recipients,
                        RecipientType});
            // The single result is the int return value.
            return ((int)(results[0]));
        }
    }
}
