namespace QuavoLin.SRV_IBulkSMS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="SRV_IBulkSMS.IBulkSMSSoap")]
    public interface IBulkSMSSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (PushMessageRequest) of message PushMessageRequest does not match the default value (PushMessage)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PushMessage", ReplyAction="*")]
        PushMessageResponse PushMessage(PushMessageRequest request);
    }
}
