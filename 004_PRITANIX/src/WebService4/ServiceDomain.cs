namespace PRITANIX.WebService4 {
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WebService4.SrvHttpClientSoap")]
    public interface SrvHttpClientSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MakeHttpClientRequest", ReplyAction="*")]
        MakeHttpClientRequestResponse MakeHttpClientRequest(MakeHttpClientRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MakeHttpClientRequest", ReplyAction="*")]
        System.Threading.Tasks.Task<MakeHttpClientRequestResponse> MakeHttpClientRequestAsync(MakeHttpClientRequestRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sendmail", ReplyAction="*")]
        sendmailResponse sendmail(sendmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sendmail", ReplyAction="*")]
        System.Threading.Tasks.Task<sendmailResponse> sendmailAsync(sendmailRequest request);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SrvHttpClientSoapClient : System.ServiceModel.ClientBase<SrvHttpClientSoap>, SrvHttpClientSoap {
        
        public SrvHttpClientSoapClient() {
        }
        
        public SrvHttpClientSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SrvHttpClientSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SrvHttpClientSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SrvHttpClientSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PRITANIX.WebService4.MakeHttpClientRequestResponse PRITANIX.WebService4.SrvHttpClientSoap.MakeHttpClientRequest(PRITANIX.WebService4.MakeHttpClientRequestRequest request) {
            return base.Channel.MakeHttpClientRequest(request);
        }
        
        public string MakeHttpClientRequest(MyKeyValue[] oPriQueryString, string StrPriRequestUrl) {
            MakeHttpClientRequestRequest inValue = new MakeHttpClientRequestRequest();
            inValue.Body = new MakeHttpClientRequestRequestBody();
            inValue.Body.oPriQueryString = oPriQueryString;
            inValue.Body.StrPriRequestUrl = StrPriRequestUrl;
            MakeHttpClientRequestResponse retVal = ((SrvHttpClientSoap)(this)).MakeHttpClientRequest(inValue);
            return retVal.Body.MakeHttpClientRequestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<MakeHttpClientRequestResponse> SrvHttpClientSoap.MakeHttpClientRequestAsync(MakeHttpClientRequestRequest request) {
            return base.Channel.MakeHttpClientRequestAsync(request);
        }
        
        public System.Threading.Tasks.Task<MakeHttpClientRequestResponse> MakeHttpClientRequestAsync(MyKeyValue[] oPriQueryString, string StrPriRequestUrl) {
            MakeHttpClientRequestRequest inValue = new MakeHttpClientRequestRequest();
            inValue.Body = new MakeHttpClientRequestRequestBody();
            inValue.Body.oPriQueryString = oPriQueryString;
            inValue.Body.StrPriRequestUrl = StrPriRequestUrl;
            return ((SrvHttpClientSoap)(this)).MakeHttpClientRequestAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PRITANIX.WebService4.sendmailResponse PRITANIX.WebService4.SrvHttpClientSoap.sendmail(PRITANIX.WebService4.sendmailRequest request) {
            return base.Channel.sendmail(request);
        }
        
        public PRITANIX.WebService4.RecipientReturn[] sendmail(string _ApiKey, string Body, string Subject, string From_EmailID, string To_EmailID, string CC_EmailID, string To_Name, PRITANIX.WebService4.ArrayOfAttachment attachment, PRITANIX.WebService4.ArrayOfImage image, string emailtype, string SubAccount, string async, string ip_pool, string send_at) {
            PRITANIX.WebService4.sendmailRequest inValue = new PRITANIX.WebService4.sendmailRequest();
            inValue.Body = new PRITANIX.WebService4.sendmailRequestBody();
            inValue.Body._ApiKey = _ApiKey;
            inValue.Body.Body = Body;
            inValue.Body.Subject = Subject;
            inValue.Body.From_EmailID = From_EmailID;
            inValue.Body.To_EmailID = To_EmailID;
            inValue.Body.CC_EmailID = CC_EmailID;
            inValue.Body.To_Name = To_Name;
            inValue.Body.attachment = attachment;
            inValue.Body.image = image;
            inValue.Body.emailtype = emailtype;
            inValue.Body.SubAccount = SubAccount;
            inValue.Body.async = async;
            inValue.Body.ip_pool = ip_pool;
            inValue.Body.send_at = send_at;
            PRITANIX.WebService4.sendmailResponse retVal = ((PRITANIX.WebService4.SrvHttpClientSoap)(this)).sendmail(inValue);
            return retVal.Body.sendmailResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PRITANIX.WebService4.sendmailResponse> PRITANIX.WebService4.SrvHttpClientSoap.sendmailAsync(PRITANIX.WebService4.sendmailRequest request) {
            return base.Channel.sendmailAsync(request);
        }
        
        public System.Threading.Tasks.Task<PRITANIX.WebService4.sendmailResponse> sendmailAsync(string _ApiKey, string Body, string Subject, string From_EmailID, string To_EmailID, string CC_EmailID, string To_Name, PRITANIX.WebService4.ArrayOfAttachment attachment, PRITANIX.WebService4.ArrayOfImage image, string emailtype, string SubAccount, string async, string ip_pool, string send_at) {
            PRITANIX.WebService4.sendmailRequest inValue = new PRITANIX.WebService4.sendmailRequest();
            inValue.Body = new PRITANIX.WebService4.sendmailRequestBody();
            inValue.Body._ApiKey = _ApiKey;
            inValue.Body.Body = Body;
            inValue.Body.Subject = Subject;
            inValue.Body.From_EmailID = From_EmailID;
            inValue.Body.To_EmailID = To_EmailID;
            inValue.Body.CC_EmailID = CC_EmailID;
            inValue.Body.To_Name = To_Name;
            inValue.Body.attachment = attachment;
            inValue.Body.image = image;
            inValue.Body.emailtype = emailtype;
            inValue.Body.SubAccount = SubAccount;
            inValue.Body.async = async;
            inValue.Body.ip_pool = ip_pool;
            inValue.Body.send_at = send_at;
            return ((PRITANIX.WebService4.SrvHttpClientSoap)(this)).sendmailAsync(inValue);
        }
    }
}
