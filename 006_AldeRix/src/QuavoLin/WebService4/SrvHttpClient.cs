/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
public delegate void FunGetDataForTallySyncCompletedEventHandler(object sender, FunGetDataForTallySyncCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
public delegate void MakeHttpClientRequestCompletedEventHandler(object sender, MakeHttpClientRequestCompletedEventArgs e);

namespace QuavoLin.WebService4 {
    using PRITANIX.WebService4;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WebService4.SrvHttpClientSoap")]
    public interface SrvHttpClientSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (MakeHttpClientRequestRequest) of message MakeHttpClientRequestRequest does not match the default value (MakeHttpClientRequest)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MakeHttpClientRequest", ReplyAction="*")]
        MakeHttpClientRequestResponse MakeHttpClientRequest(MakeHttpClientRequestRequest request);

        // CODEGEN: Generating message contract since the wrapper name (sendmailRequest) of message sendmailRequest does not match the default value (sendmail)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/sendmail", ReplyAction="*")]
        sendmailResponse sendmail(sendmailRequest request);
    }
}
