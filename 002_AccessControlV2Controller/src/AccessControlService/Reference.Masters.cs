namespace AccessControl_V2_Controller.AccessControlService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_UserTimeStamp", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    public class Ac_UserTimeStamp : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AccessStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccessStatusReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AuthMachineTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreateddateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool InField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> MachineTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long MachineTimeVerifiedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ServerTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TZ_CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TZ_TimeStampField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TimeStampField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TimeStampTenantidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserTenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long UserTimeStampIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VerifiedCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> VerifiedTimeField;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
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
        public bool AccessStatus {
            get {
                return this.AccessStatusField;
            }
            set {
                if ((this.AccessStatusField.Equals(value) != true)) {
                    this.AccessStatusField = value;
                    this.RaisePropertyChanged("AccessStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccessStatusReason {
            get {
                return this.AccessStatusReasonField;
            }
            set {
                if ((object.ReferenceEquals(this.AccessStatusReasonField, value) != true)) {
                    this.AccessStatusReasonField = value;
                    this.RaisePropertyChanged("AccessStatusReason");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AuthMachineType {
            get {
                return this.AuthMachineTypeField;
            }
            set {
                if ((this.AuthMachineTypeField.Equals(value) != true)) {
                    this.AuthMachineTypeField = value;
                    this.RaisePropertyChanged("AuthMachineType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CreatedBy {
            get {
                return this.CreatedByField;
            }
            set {
                if ((this.CreatedByField.Equals(value) != true)) {
                    this.CreatedByField = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Createddate {
            get {
                return this.CreateddateField;
            }
            set {
                if ((this.CreateddateField.Equals(value) != true)) {
                    this.CreateddateField = value;
                    this.RaisePropertyChanged("Createddate");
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
        public bool In {
            get {
                return this.InField;
            }
            set {
                if ((this.InField.Equals(value) != true)) {
                    this.InField = value;
                    this.RaisePropertyChanged("In");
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
        public long MachineTimeVerifiedby {
            get {
                return this.MachineTimeVerifiedbyField;
            }
            set {
                if ((this.MachineTimeVerifiedbyField.Equals(value) != true)) {
                    this.MachineTimeVerifiedbyField = value;
                    this.RaisePropertyChanged("MachineTimeVerifiedby");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Out {
            get {
                return this.OutField;
            }
            set {
                if ((this.OutField.Equals(value) != true)) {
                    this.OutField = value;
                    this.RaisePropertyChanged("Out");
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
        public string Sync_Type {
            get {
                return this.Sync_TypeField;
            }
            set {
                if ((object.ReferenceEquals(this.Sync_TypeField, value) != true)) {
                    this.Sync_TypeField = value;
                    this.RaisePropertyChanged("Sync_Type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TZ_CreatedDate {
            get {
                return this.TZ_CreatedDateField;
            }
            set {
                if ((this.TZ_CreatedDateField.Equals(value) != true)) {
                    this.TZ_CreatedDateField = value;
                    this.RaisePropertyChanged("TZ_CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TZ_TimeStamp {
            get {
                return this.TZ_TimeStampField;
            }
            set {
                if ((this.TZ_TimeStampField.Equals(value) != true)) {
                    this.TZ_TimeStampField = value;
                    this.RaisePropertyChanged("TZ_TimeStamp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TimeStamp {
            get {
                return this.TimeStampField;
            }
            set {
                if ((this.TimeStampField.Equals(value) != true)) {
                    this.TimeStampField = value;
                    this.RaisePropertyChanged("TimeStamp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TimeStampTenantid {
            get {
                return this.TimeStampTenantidField;
            }
            set {
                if ((this.TimeStampTenantidField.Equals(value) != true)) {
                    this.TimeStampTenantidField = value;
                    this.RaisePropertyChanged("TimeStampTenantid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimeType {
            get {
                return this.TimeTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.TimeTypeField, value) != true)) {
                    this.TimeTypeField = value;
                    this.RaisePropertyChanged("TimeType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserId {
            get {
                return this.UserIdField;
            }
            set {
                if ((this.UserIdField.Equals(value) != true)) {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UserTenantId {
            get {
                return this.UserTenantIdField;
            }
            set {
                if ((this.UserTenantIdField.Equals(value) != true)) {
                    this.UserTenantIdField = value;
                    this.RaisePropertyChanged("UserTenantId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long UserTimeStampId {
            get {
                return this.UserTimeStampIdField;
            }
            set {
                if ((this.UserTimeStampIdField.Equals(value) != true)) {
                    this.UserTimeStampIdField = value;
                    this.RaisePropertyChanged("UserTimeStampId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VerifiedComments {
            get {
                return this.VerifiedCommentsField;
            }
            set {
                if ((object.ReferenceEquals(this.VerifiedCommentsField, value) != true)) {
                    this.VerifiedCommentsField = value;
                    this.RaisePropertyChanged("VerifiedComments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> VerifiedTime {
            get {
                return this.VerifiedTimeField;
            }
            set {
                if ((this.VerifiedTimeField.Equals(value) != true)) {
                    this.VerifiedTimeField = value;
                    this.RaisePropertyChanged("VerifiedTime");
                }
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CountryMaster", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entitie" +
        "s")]
    public class CountryMaster : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Coma_CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Coma_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Coma_NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Coma_NationalityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool Coma_StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Coma_StdCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Coma_UpdatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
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
        public System.Nullable<System.DateTime> Coma_CreatedDate {
            get {
                return this.Coma_CreatedDateField;
            }
            set {
                if ((this.Coma_CreatedDateField.Equals(value) != true)) {
                    this.Coma_CreatedDateField = value;
                    this.RaisePropertyChanged("Coma_CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Coma_Id {
            get {
                return this.Coma_IdField;
            }
            set {
                if ((this.Coma_IdField.Equals(value) != true)) {
                    this.Coma_IdField = value;
                    this.RaisePropertyChanged("Coma_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Coma_Name {
            get {
                return this.Coma_NameField;
            }
            set {
                if ((object.ReferenceEquals(this.Coma_NameField, value) != true)) {
                    this.Coma_NameField = value;
                    this.RaisePropertyChanged("Coma_Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Coma_Nationality {
            get {
                return this.Coma_NationalityField;
            }
            set {
                if ((object.ReferenceEquals(this.Coma_NationalityField, value) != true)) {
                    this.Coma_NationalityField = value;
                    this.RaisePropertyChanged("Coma_Nationality");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Coma_Status {
            get {
                return this.Coma_StatusField;
            }
            set {
                if ((this.Coma_StatusField.Equals(value) != true)) {
                    this.Coma_StatusField = value;
                    this.RaisePropertyChanged("Coma_Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Coma_StdCode {
            get {
                return this.Coma_StdCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.Coma_StdCodeField, value) != true)) {
                    this.Coma_StdCodeField = value;
                    this.RaisePropertyChanged("Coma_StdCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Coma_UpdatedDate {
            get {
                return this.Coma_UpdatedDateField;
            }
            set {
                if ((this.Coma_UpdatedDateField.Equals(value) != true)) {
                    this.Coma_UpdatedDateField = value;
                    this.RaisePropertyChanged("Coma_UpdatedDate");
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
        public string Sync_Type {
            get {
                return this.Sync_TypeField;
            }
            set {
                if ((object.ReferenceEquals(this.Sync_TypeField, value) != true)) {
                    this.Sync_TypeField = value;
                    this.RaisePropertyChanged("Sync_Type");
                }
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StateMaster", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entitie" +
        "s")]
    public class StateMaster : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Stma_CountryCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Stma_CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Stma_StateCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Stma_StateNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Stma_UpdatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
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
        public int Stma_CountryCode {
            get {
                return this.Stma_CountryCodeField;
            }
            set {
                if ((this.Stma_CountryCodeField.Equals(value) != true)) {
                    this.Stma_CountryCodeField = value;
                    this.RaisePropertyChanged("Stma_CountryCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Stma_CreatedDate {
            get {
                return this.Stma_CreatedDateField;
            }
            set {
                if ((this.Stma_CreatedDateField.Equals(value) != true)) {
                    this.Stma_CreatedDateField = value;
                    this.RaisePropertyChanged("Stma_CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Stma_StateCode {
            get {
                return this.Stma_StateCodeField;
            }
            set {
                if ((this.Stma_StateCodeField.Equals(value) != true)) {
                    this.Stma_StateCodeField = value;
                    this.RaisePropertyChanged("Stma_StateCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Stma_StateName {
            get {
                return this.Stma_StateNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Stma_StateNameField, value) != true)) {
                    this.Stma_StateNameField = value;
                    this.RaisePropertyChanged("Stma_StateName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Stma_UpdatedDate {
            get {
                return this.Stma_UpdatedDateField;
            }
            set {
                if ((this.Stma_UpdatedDateField.Equals(value) != true)) {
                    this.Stma_UpdatedDateField = value;
                    this.RaisePropertyChanged("Stma_UpdatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Sync_Type {
            get {
                return this.Sync_TypeField;
            }
            set {
                if ((object.ReferenceEquals(this.Sync_TypeField, value) != true)) {
                    this.Sync_TypeField = value;
                    this.RaisePropertyChanged("Sync_Type");
                }
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CityMaster", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entitie" +
        "s")]
    public class CityMaster : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Cima_CityCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cima_CityNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Cima_City_StdCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Cima_CountryCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Cima_CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Cima_StateCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Cima_UpdatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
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
        public int Cima_CityCode {
            get {
                return this.Cima_CityCodeField;
            }
            set {
                if ((this.Cima_CityCodeField.Equals(value) != true)) {
                    this.Cima_CityCodeField = value;
                    this.RaisePropertyChanged("Cima_CityCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cima_CityName {
            get {
                return this.Cima_CityNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Cima_CityNameField, value) != true)) {
                    this.Cima_CityNameField = value;
                    this.RaisePropertyChanged("Cima_CityName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cima_City_StdCode {
            get {
                return this.Cima_City_StdCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.Cima_City_StdCodeField, value) != true)) {
                    this.Cima_City_StdCodeField = value;
                    this.RaisePropertyChanged("Cima_City_StdCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Cima_CountryCode {
            get {
                return this.Cima_CountryCodeField;
            }
            set {
                if ((this.Cima_CountryCodeField.Equals(value) != true)) {
                    this.Cima_CountryCodeField = value;
                    this.RaisePropertyChanged("Cima_CountryCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Cima_CreatedDate {
            get {
                return this.Cima_CreatedDateField;
            }
            set {
                if ((this.Cima_CreatedDateField.Equals(value) != true)) {
                    this.Cima_CreatedDateField = value;
                    this.RaisePropertyChanged("Cima_CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Cima_StateCode {
            get {
                return this.Cima_StateCodeField;
            }
            set {
                if ((this.Cima_StateCodeField.Equals(value) != true)) {
                    this.Cima_StateCodeField = value;
                    this.RaisePropertyChanged("Cima_StateCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Cima_UpdatedDate {
            get {
                return this.Cima_UpdatedDateField;
            }
            set {
                if ((this.Cima_UpdatedDateField.Equals(value) != true)) {
                    this.Cima_UpdatedDateField = value;
                    this.RaisePropertyChanged("Cima_UpdatedDate");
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
        public string Sync_Type {
            get {
                return this.Sync_TypeField;
            }
            set {
                if ((object.ReferenceEquals(this.Sync_TypeField, value) != true)) {
                    this.Sync_TypeField = value;
                    this.RaisePropertyChanged("Sync_Type");
                }
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
