namespace PRITANIX.WebService4 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public class sendmailRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _ApiKey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Body;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Subject;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string From_EmailID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string To_EmailID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string CC_EmailID;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string To_Name;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public PRITANIX.WebService4.ArrayOfAttachment attachment;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public PRITANIX.WebService4.ArrayOfImage image;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string emailtype;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string SubAccount;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string async;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public string ip_pool;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public string send_at;
        
        public sendmailRequestBody() {
        }
        
        public sendmailRequestBody(string _ApiKey, string Body, string Subject, string From_EmailID, string To_EmailID, string CC_EmailID, string To_Name, PRITANIX.WebService4.ArrayOfAttachment attachment, PRITANIX.WebService4.ArrayOfImage image, string emailtype, string SubAccount, string async, string ip_pool, string send_at) {
            this._ApiKey = _ApiKey;
            this.Body = Body;
            this.Subject = Subject;
            this.From_EmailID = From_EmailID;
            this.To_EmailID = To_EmailID;
            this.CC_EmailID = CC_EmailID;
            this.To_Name = To_Name;
            this.attachment = attachment;
            this.image = image;
            this.emailtype = emailtype;
            this.SubAccount = SubAccount;
            this.async = async;
            this.ip_pool = ip_pool;
            this.send_at = send_at;
        }
    }
}
