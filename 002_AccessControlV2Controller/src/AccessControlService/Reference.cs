namespace AccessControl_V2_Controller.AccessControlService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MemberCommon", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.En" +
        "tities")]
    [System.SerializableAttribute()]
    public class MemberCommon : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AgeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BirthdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CenteridField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CenternameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientrepField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClienttypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_EmailAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_GenderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_enrollmentkeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long Meco_enrollmentkey_NewField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_homenoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_mobilenoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_officeTelNOField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_secondmobilenoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberImagePathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MembernameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShowBirthdayIconField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantLocationField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Age {
            get {
                return this.AgeField;
            }
            set {
                if ((object.ReferenceEquals(this.AgeField, value) != true)) {
                    this.AgeField = value;
                    this.RaisePropertyChanged("Age");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Birthdate {
            get {
                return this.BirthdateField;
            }
            set {
                if ((object.ReferenceEquals(this.BirthdateField, value) != true)) {
                    this.BirthdateField = value;
                    this.RaisePropertyChanged("Birthdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Centerid {
            get {
                return this.CenteridField;
            }
            set {
                if ((this.CenteridField.Equals(value) != true)) {
                    this.CenteridField = value;
                    this.RaisePropertyChanged("Centerid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Centername {
            get {
                return this.CenternameField;
            }
            set {
                if ((object.ReferenceEquals(this.CenternameField, value) != true)) {
                    this.CenternameField = value;
                    this.RaisePropertyChanged("Centername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Clientrep {
            get {
                return this.ClientrepField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientrepField, value) != true)) {
                    this.ClientrepField = value;
                    this.RaisePropertyChanged("Clientrep");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Clienttype {
            get {
                return this.ClienttypeField;
            }
            set {
                if ((object.ReferenceEquals(this.ClienttypeField, value) != true)) {
                    this.ClienttypeField = value;
                    this.RaisePropertyChanged("Clienttype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Meco_EmailAddress {
            get {
                return this.Meco_EmailAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_EmailAddressField, value) != true)) {
                    this.Meco_EmailAddressField = value;
                    this.RaisePropertyChanged("Meco_EmailAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Meco_Gender {
            get {
                return this.Meco_GenderField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_GenderField, value) != true)) {
                    this.Meco_GenderField = value;
                    this.RaisePropertyChanged("Meco_Gender");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Meco_enrollmentkey {
            get {
                return this.Meco_enrollmentkeyField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_enrollmentkeyField, value) != true)) {
                    this.Meco_enrollmentkeyField = value;
                    this.RaisePropertyChanged("Meco_enrollmentkey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Meco_enrollmentkey_New {
            get {
                return this.Meco_enrollmentkey_NewField;
            }
            set {
                if ((this.Meco_enrollmentkey_NewField.Equals(value) != true)) {
                    this.Meco_enrollmentkey_NewField = value;
                    this.RaisePropertyChanged("Meco_enrollmentkey_New");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Meco_homeno {
            get {
                return this.Meco_homenoField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_homenoField, value) != true)) {
                    this.Meco_homenoField = value;
                    this.RaisePropertyChanged("Meco_homeno");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Meco_mobileno {
            get {
                return this.Meco_mobilenoField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_mobilenoField, value) != true)) {
                    this.Meco_mobilenoField = value;
                    this.RaisePropertyChanged("Meco_mobileno");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Meco_officeTelNO {
            get {
                return this.Meco_officeTelNOField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_officeTelNOField, value) != true)) {
                    this.Meco_officeTelNOField = value;
                    this.RaisePropertyChanged("Meco_officeTelNO");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Meco_secondmobileno {
            get {
                return this.Meco_secondmobilenoField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_secondmobilenoField, value) != true)) {
                    this.Meco_secondmobilenoField = value;
                    this.RaisePropertyChanged("Meco_secondmobileno");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MemberImagePath {
            get {
                return this.MemberImagePathField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberImagePathField, value) != true)) {
                    this.MemberImagePathField = value;
                    this.RaisePropertyChanged("MemberImagePath");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Memberid {
            get {
                return this.MemberidField;
            }
            set {
                if ((this.MemberidField.Equals(value) != true)) {
                    this.MemberidField = value;
                    this.RaisePropertyChanged("Memberid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Membername {
            get {
                return this.MembernameField;
            }
            set {
                if ((object.ReferenceEquals(this.MembernameField, value) != true)) {
                    this.MembernameField = value;
                    this.RaisePropertyChanged("Membername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShowBirthdayIcon {
            get {
                return this.ShowBirthdayIconField;
            }
            set {
                if ((object.ReferenceEquals(this.ShowBirthdayIconField, value) != true)) {
                    this.ShowBirthdayIconField = value;
                    this.RaisePropertyChanged("ShowBirthdayIcon");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantLocation {
            get {
                return this.TenantLocationField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantLocationField, value) != true)) {
                    this.TenantLocationField = value;
                    this.RaisePropertyChanged("TenantLocation");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_Sync", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.En" +
        "tities")]
    [System.SerializableAttribute()]
    public class Ac_Sync : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CurrentSyncField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> MachineTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ServerTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Sync_For_DateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Sync_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Sync_On_DateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantIdField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CurrentSync {
            get {
                return this.CurrentSyncField;
            }
            set {
                if ((this.CurrentSyncField.Equals(value) != true)) {
                    this.CurrentSyncField = value;
                    this.RaisePropertyChanged("CurrentSync");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long EventId {
            get {
                return this.EventIdField;
            }
            set {
                if ((this.EventIdField.Equals(value) != true)) {
                    this.EventIdField = value;
                    this.RaisePropertyChanged("EventId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                if ((this.MachineIdField.Equals(value) != true)) {
                    this.MachineIdField = value;
                    this.RaisePropertyChanged("MachineId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> MachineTime {
            get {
                return this.MachineTimeField;
            }
            set {
                if ((this.MachineTimeField.Equals(value) != true)) {
                    this.MachineTimeField = value;
                    this.RaisePropertyChanged("MachineTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ServerTime {
            get {
                return this.ServerTimeField;
            }
            set {
                if ((this.ServerTimeField.Equals(value) != true)) {
                    this.ServerTimeField = value;
                    this.RaisePropertyChanged("ServerTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Sync_For_Date {
            get {
                return this.Sync_For_DateField;
            }
            set {
                if ((this.Sync_For_DateField.Equals(value) != true)) {
                    this.Sync_For_DateField = value;
                    this.RaisePropertyChanged("Sync_For_Date");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Sync_Id {
            get {
                return this.Sync_IdField;
            }
            set {
                if ((this.Sync_IdField.Equals(value) != true)) {
                    this.Sync_IdField = value;
                    this.RaisePropertyChanged("Sync_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Sync_On_Date {
            get {
                return this.Sync_On_DateField;
            }
            set {
                if ((this.Sync_On_DateField.Equals(value) != true)) {
                    this.Sync_On_DateField = value;
                    this.RaisePropertyChanged("Sync_On_Date");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TableName {
            get {
                return this.TableNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TableNameField, value) != true)) {
                    this.TableNameField = value;
                    this.RaisePropertyChanged("TableName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                if ((this.TenantIdField.Equals(value) != true)) {
                    this.TenantIdField = value;
                    this.RaisePropertyChanged("TenantId");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
