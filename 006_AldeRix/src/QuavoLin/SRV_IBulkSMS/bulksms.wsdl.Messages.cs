namespace QuavoLin.SRV_IBulkSMS {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PushMessageRequest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class PushMessageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string UserID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string Password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string Message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public int Language;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public System.DateTime ScheddateTime;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public string[] Recipients;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public int RecipientType;
        
        public PushMessageRequest() {
        }
        
        public PushMessageRequest(string UserID, string Password, string Message, int Language, System.DateTime ScheddateTime, string[] Recipients, int RecipientType) {
            this.UserID = UserID;
            this.Password = Password;
            this.Message = Message;
            this.Language = Language;
            this.ScheddateTime = ScheddateTime;
            this.Recipients = Recipients;
            this.RecipientType = RecipientType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PushMessageResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class PushMessageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int PushMessageResult;
        
        public PushMessageResponse() {
        }
        
        public PushMessageResponse(int PushMessageResult) {
            this.PushMessageResult = PushMessageResult;
        }
    }
}
