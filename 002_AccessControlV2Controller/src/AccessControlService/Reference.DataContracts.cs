namespace AccessControl_V2_Controller.AccessControlService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WPFEmailer", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class WPFEmailer : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_AccessVerification", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_AccessVerification : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long AccessVerficationCustomerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BasePrty1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BasePrty2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BasePrty3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClubNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Max_Freezing_dayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberProductInfoIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Min_Freezing_dayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NoOfSessionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReciprocityUsableDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReciprocityUsedDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SessionDurationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SessionOwnerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SessionOwnerNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SessionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingFrom1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingFrom2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingFrom3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingFrom4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingFrom5Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingsTo1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingsTo2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingsTo3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingsTo4Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimingsTo5Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdateddateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UseableDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UsedDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ValidFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ValidToField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string falseMessageField;
        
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
        public long AccessVerficationCustomerId {
            get {
                return this.AccessVerficationCustomerIdField;
            }
            set {
                if ((this.AccessVerficationCustomerIdField.Equals(value) != true)) {
                    this.AccessVerficationCustomerIdField = value;
                    this.RaisePropertyChanged("AccessVerficationCustomerId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BasePrty1 {
            get {
                return this.BasePrty1Field;
            }
            set {
                if ((this.BasePrty1Field.Equals(value) != true)) {
                    this.BasePrty1Field = value;
                    this.RaisePropertyChanged("BasePrty1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BasePrty2 {
            get {
                return this.BasePrty2Field;
            }
            set {
                if ((this.BasePrty2Field.Equals(value) != true)) {
                    this.BasePrty2Field = value;
                    this.RaisePropertyChanged("BasePrty2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BasePrty3 {
            get {
                return this.BasePrty3Field;
            }
            set {
                if ((this.BasePrty3Field.Equals(value) != true)) {
                    this.BasePrty3Field = value;
                    this.RaisePropertyChanged("BasePrty3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClubName {
            get {
                return this.ClubNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ClubNameField, value) != true)) {
                    this.ClubNameField = value;
                    this.RaisePropertyChanged("ClubName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                if ((this.CompanyIdField.Equals(value) != true)) {
                    this.CompanyIdField = value;
                    this.RaisePropertyChanged("CompanyId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                if ((this.CreatedDateField.Equals(value) != true)) {
                    this.CreatedDateField = value;
                    this.RaisePropertyChanged("CreatedDate");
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
        public int Max_Freezing_day {
            get {
                return this.Max_Freezing_dayField;
            }
            set {
                if ((this.Max_Freezing_dayField.Equals(value) != true)) {
                    this.Max_Freezing_dayField = value;
                    this.RaisePropertyChanged("Max_Freezing_day");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberID {
            get {
                return this.MemberIDField;
            }
            set {
                if ((this.MemberIDField.Equals(value) != true)) {
                    this.MemberIDField = value;
                    this.RaisePropertyChanged("MemberID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MemberName {
            get {
                return this.MemberNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberNameField, value) != true)) {
                    this.MemberNameField = value;
                    this.RaisePropertyChanged("MemberName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberProductInfoId {
            get {
                return this.MemberProductInfoIdField;
            }
            set {
                if ((this.MemberProductInfoIdField.Equals(value) != true)) {
                    this.MemberProductInfoIdField = value;
                    this.RaisePropertyChanged("MemberProductInfoId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Min_Freezing_day {
            get {
                return this.Min_Freezing_dayField;
            }
            set {
                if ((this.Min_Freezing_dayField.Equals(value) != true)) {
                    this.Min_Freezing_dayField = value;
                    this.RaisePropertyChanged("Min_Freezing_day");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NoOfSessions {
            get {
                return this.NoOfSessionsField;
            }
            set {
                if ((this.NoOfSessionsField.Equals(value) != true)) {
                    this.NoOfSessionsField = value;
                    this.RaisePropertyChanged("NoOfSessions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductId {
            get {
                return this.ProductIdField;
            }
            set {
                if ((this.ProductIdField.Equals(value) != true)) {
                    this.ProductIdField = value;
                    this.RaisePropertyChanged("ProductId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductName {
            get {
                return this.ProductNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductNameField, value) != true)) {
                    this.ProductNameField = value;
                    this.RaisePropertyChanged("ProductName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductType {
            get {
                return this.ProductTypeField;
            }
            set {
                if ((this.ProductTypeField.Equals(value) != true)) {
                    this.ProductTypeField = value;
                    this.RaisePropertyChanged("ProductType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductTypeName {
            get {
                return this.ProductTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductTypeNameField, value) != true)) {
                    this.ProductTypeNameField = value;
                    this.RaisePropertyChanged("ProductTypeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReciprocityUsableDays {
            get {
                return this.ReciprocityUsableDaysField;
            }
            set {
                if ((this.ReciprocityUsableDaysField.Equals(value) != true)) {
                    this.ReciprocityUsableDaysField = value;
                    this.RaisePropertyChanged("ReciprocityUsableDays");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReciprocityUsedDays {
            get {
                return this.ReciprocityUsedDaysField;
            }
            set {
                if ((this.ReciprocityUsedDaysField.Equals(value) != true)) {
                    this.ReciprocityUsedDaysField = value;
                    this.RaisePropertyChanged("ReciprocityUsedDays");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SessionDuration {
            get {
                return this.SessionDurationField;
            }
            set {
                if ((this.SessionDurationField.Equals(value) != true)) {
                    this.SessionDurationField = value;
                    this.RaisePropertyChanged("SessionDuration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SessionOwnerId {
            get {
                return this.SessionOwnerIdField;
            }
            set {
                if ((this.SessionOwnerIdField.Equals(value) != true)) {
                    this.SessionOwnerIdField = value;
                    this.RaisePropertyChanged("SessionOwnerId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SessionOwnerName {
            get {
                return this.SessionOwnerNameField;
            }
            set {
                if ((object.ReferenceEquals(this.SessionOwnerNameField, value) != true)) {
                    this.SessionOwnerNameField = value;
                    this.RaisePropertyChanged("SessionOwnerName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SessionType {
            get {
                return this.SessionTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.SessionTypeField, value) != true)) {
                    this.SessionTypeField = value;
                    this.RaisePropertyChanged("SessionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Status {
            get {
                return this.StatusField;
            }
            set {
                if ((object.ReferenceEquals(this.StatusField, value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Tenantid {
            get {
                return this.TenantidField;
            }
            set {
                if ((this.TenantidField.Equals(value) != true)) {
                    this.TenantidField = value;
                    this.RaisePropertyChanged("Tenantid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingFrom1 {
            get {
                return this.TimingFrom1Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingFrom1Field, value) != true)) {
                    this.TimingFrom1Field = value;
                    this.RaisePropertyChanged("TimingFrom1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingFrom2 {
            get {
                return this.TimingFrom2Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingFrom2Field, value) != true)) {
                    this.TimingFrom2Field = value;
                    this.RaisePropertyChanged("TimingFrom2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingFrom3 {
            get {
                return this.TimingFrom3Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingFrom3Field, value) != true)) {
                    this.TimingFrom3Field = value;
                    this.RaisePropertyChanged("TimingFrom3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingFrom4 {
            get {
                return this.TimingFrom4Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingFrom4Field, value) != true)) {
                    this.TimingFrom4Field = value;
                    this.RaisePropertyChanged("TimingFrom4");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingFrom5 {
            get {
                return this.TimingFrom5Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingFrom5Field, value) != true)) {
                    this.TimingFrom5Field = value;
                    this.RaisePropertyChanged("TimingFrom5");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingsTo1 {
            get {
                return this.TimingsTo1Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingsTo1Field, value) != true)) {
                    this.TimingsTo1Field = value;
                    this.RaisePropertyChanged("TimingsTo1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingsTo2 {
            get {
                return this.TimingsTo2Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingsTo2Field, value) != true)) {
                    this.TimingsTo2Field = value;
                    this.RaisePropertyChanged("TimingsTo2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingsTo3 {
            get {
                return this.TimingsTo3Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingsTo3Field, value) != true)) {
                    this.TimingsTo3Field = value;
                    this.RaisePropertyChanged("TimingsTo3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingsTo4 {
            get {
                return this.TimingsTo4Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingsTo4Field, value) != true)) {
                    this.TimingsTo4Field = value;
                    this.RaisePropertyChanged("TimingsTo4");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimingsTo5 {
            get {
                return this.TimingsTo5Field;
            }
            set {
                if ((object.ReferenceEquals(this.TimingsTo5Field, value) != true)) {
                    this.TimingsTo5Field = value;
                    this.RaisePropertyChanged("TimingsTo5");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Updateddate {
            get {
                return this.UpdateddateField;
            }
            set {
                if ((this.UpdateddateField.Equals(value) != true)) {
                    this.UpdateddateField = value;
                    this.RaisePropertyChanged("Updateddate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UseableDays {
            get {
                return this.UseableDaysField;
            }
            set {
                if ((this.UseableDaysField.Equals(value) != true)) {
                    this.UseableDaysField = value;
                    this.RaisePropertyChanged("UseableDays");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UsedDays {
            get {
                return this.UsedDaysField;
            }
            set {
                if ((this.UsedDaysField.Equals(value) != true)) {
                    this.UsedDaysField = value;
                    this.RaisePropertyChanged("UsedDays");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ValidFrom {
            get {
                return this.ValidFromField;
            }
            set {
                if ((this.ValidFromField.Equals(value) != true)) {
                    this.ValidFromField = value;
                    this.RaisePropertyChanged("ValidFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ValidTo {
            get {
                return this.ValidToField;
            }
            set {
                if ((this.ValidToField.Equals(value) != true)) {
                    this.ValidToField = value;
                    this.RaisePropertyChanged("ValidTo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string falseMessage {
            get {
                return this.falseMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.falseMessageField, value) != true)) {
                    this.falseMessageField = value;
                    this.RaisePropertyChanged("falseMessage");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_AuthMachineTenantConfig", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_AuthMachineTenantConfig : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Appointment_AttendanceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AuthGroupIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AuthGroupNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DBVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DefaultProductTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EditableShiftTimingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FirstStartDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FriendlyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HostUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IPAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> LastUsedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LocalizationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MACAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MachineKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ModelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ModelNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MultipleMembershipPopupField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReaderTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RegistrationSecurityLevelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ScreenOptionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecurityLevelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowContainerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SoftwareVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupportiveProductTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] TenantImageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantImagePathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UpdatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UsedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VerificationModeField;
        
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
        public string Appointment_Attendance {
            get {
                return this.Appointment_AttendanceField;
            }
            set {
                if ((object.ReferenceEquals(this.Appointment_AttendanceField, value) != true)) {
                    this.Appointment_AttendanceField = value;
                    this.RaisePropertyChanged("Appointment_Attendance");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AuthGroupId {
            get {
                return this.AuthGroupIdField;
            }
            set {
                if ((this.AuthGroupIdField.Equals(value) != true)) {
                    this.AuthGroupIdField = value;
                    this.RaisePropertyChanged("AuthGroupId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AuthGroupName {
            get {
                return this.AuthGroupNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AuthGroupNameField, value) != true)) {
                    this.AuthGroupNameField = value;
                    this.RaisePropertyChanged("AuthGroupName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                if ((this.CompanyIdField.Equals(value) != true)) {
                    this.CompanyIdField = value;
                    this.RaisePropertyChanged("CompanyId");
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
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                if ((this.CreatedDateField.Equals(value) != true)) {
                    this.CreatedDateField = value;
                    this.RaisePropertyChanged("CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DBVersion {
            get {
                return this.DBVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.DBVersionField, value) != true)) {
                    this.DBVersionField = value;
                    this.RaisePropertyChanged("DBVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultProductType {
            get {
                return this.DefaultProductTypeField;
            }
            set {
                if ((this.DefaultProductTypeField.Equals(value) != true)) {
                    this.DefaultProductTypeField = value;
                    this.RaisePropertyChanged("DefaultProductType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EditableShiftTiming {
            get {
                return this.EditableShiftTimingField;
            }
            set {
                if ((this.EditableShiftTimingField.Equals(value) != true)) {
                    this.EditableShiftTimingField = value;
                    this.RaisePropertyChanged("EditableShiftTiming");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FirstStartDate {
            get {
                return this.FirstStartDateField;
            }
            set {
                if ((this.FirstStartDateField.Equals(value) != true)) {
                    this.FirstStartDateField = value;
                    this.RaisePropertyChanged("FirstStartDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FriendlyName {
            get {
                return this.FriendlyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FriendlyNameField, value) != true)) {
                    this.FriendlyNameField = value;
                    this.RaisePropertyChanged("FriendlyName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostUrl {
            get {
                return this.HostUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.HostUrlField, value) != true)) {
                    this.HostUrlField = value;
                    this.RaisePropertyChanged("HostUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IPAddress {
            get {
                return this.IPAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.IPAddressField, value) != true)) {
                    this.IPAddressField = value;
                    this.RaisePropertyChanged("IPAddress");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> LastUsedDate {
            get {
                return this.LastUsedDateField;
            }
            set {
                if ((this.LastUsedDateField.Equals(value) != true)) {
                    this.LastUsedDateField = value;
                    this.RaisePropertyChanged("LastUsedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Localization {
            get {
                return this.LocalizationField;
            }
            set {
                if ((object.ReferenceEquals(this.LocalizationField, value) != true)) {
                    this.LocalizationField = value;
                    this.RaisePropertyChanged("Localization");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MACAddress {
            get {
                return this.MACAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.MACAddressField, value) != true)) {
                    this.MACAddressField = value;
                    this.RaisePropertyChanged("MACAddress");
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
        public string MachineKey {
            get {
                return this.MachineKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineKeyField, value) != true)) {
                    this.MachineKeyField = value;
                    this.RaisePropertyChanged("MachineKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ModelId {
            get {
                return this.ModelIdField;
            }
            set {
                if ((this.ModelIdField.Equals(value) != true)) {
                    this.ModelIdField = value;
                    this.RaisePropertyChanged("ModelId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModelName {
            get {
                return this.ModelNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ModelNameField, value) != true)) {
                    this.ModelNameField = value;
                    this.RaisePropertyChanged("ModelName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MultipleMembershipPopup {
            get {
                return this.MultipleMembershipPopupField;
            }
            set {
                if ((this.MultipleMembershipPopupField.Equals(value) != true)) {
                    this.MultipleMembershipPopupField = value;
                    this.RaisePropertyChanged("MultipleMembershipPopup");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReaderType {
            get {
                return this.ReaderTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.ReaderTypeField, value) != true)) {
                    this.ReaderTypeField = value;
                    this.RaisePropertyChanged("ReaderType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RegistrationSecurityLevel {
            get {
                return this.RegistrationSecurityLevelField;
            }
            set {
                if ((object.ReferenceEquals(this.RegistrationSecurityLevelField, value) != true)) {
                    this.RegistrationSecurityLevelField = value;
                    this.RaisePropertyChanged("RegistrationSecurityLevel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ScreenOptions {
            get {
                return this.ScreenOptionsField;
            }
            set {
                if ((object.ReferenceEquals(this.ScreenOptionsField, value) != true)) {
                    this.ScreenOptionsField = value;
                    this.RaisePropertyChanged("ScreenOptions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecurityLevel {
            get {
                return this.SecurityLevelField;
            }
            set {
                if ((object.ReferenceEquals(this.SecurityLevelField, value) != true)) {
                    this.SecurityLevelField = value;
                    this.RaisePropertyChanged("SecurityLevel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowContainer {
            get {
                return this.ShowContainerField;
            }
            set {
                if ((this.ShowContainerField.Equals(value) != true)) {
                    this.ShowContainerField = value;
                    this.RaisePropertyChanged("ShowContainer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SoftwareVersion {
            get {
                return this.SoftwareVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.SoftwareVersionField, value) != true)) {
                    this.SoftwareVersionField = value;
                    this.RaisePropertyChanged("SoftwareVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupportiveProductType {
            get {
                return this.SupportiveProductTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.SupportiveProductTypeField, value) != true)) {
                    this.SupportiveProductTypeField = value;
                    this.RaisePropertyChanged("SupportiveProductType");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] TenantImage {
            get {
                return this.TenantImageField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantImageField, value) != true)) {
                    this.TenantImageField = value;
                    this.RaisePropertyChanged("TenantImage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantImagePath {
            get {
                return this.TenantImagePathField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantImagePathField, value) != true)) {
                    this.TenantImagePathField = value;
                    this.RaisePropertyChanged("TenantImagePath");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantName {
            get {
                return this.TenantNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantNameField, value) != true)) {
                    this.TenantNameField = value;
                    this.RaisePropertyChanged("TenantName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UpdatedBy {
            get {
                return this.UpdatedByField;
            }
            set {
                if ((this.UpdatedByField.Equals(value) != true)) {
                    this.UpdatedByField = value;
                    this.RaisePropertyChanged("UpdatedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpdatedDate {
            get {
                return this.UpdatedDateField;
            }
            set {
                if ((this.UpdatedDateField.Equals(value) != true)) {
                    this.UpdatedDateField = value;
                    this.RaisePropertyChanged("UpdatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Used {
            get {
                return this.UsedField;
            }
            set {
                if ((this.UsedField.Equals(value) != true)) {
                    this.UsedField = value;
                    this.RaisePropertyChanged("Used");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VerificationMode {
            get {
                return this.VerificationModeField;
            }
            set {
                if ((object.ReferenceEquals(this.VerificationModeField, value) != true)) {
                    this.VerificationModeField = value;
                    this.RaisePropertyChanged("VerificationMode");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_MemberEnrollment", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_MemberEnrollment : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> AnniversaryDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short AuthGroupidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double Balance_DueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> BirthDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ClientRepIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientRepNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GenderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GeneralInfoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HomeNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Meco_StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MedicalAlertField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long MemberEnrollmentIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberEnrollmentKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberEnrollmentKey_newField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] MemberImageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberImagePathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MobileNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OfficeTelNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonalizedMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReferredByIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReferredByNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> RegistrationDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RegistrationToTenantidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecondLandLineNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecondMobileNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] TemplateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] Template2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] Template3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string cardnumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int createdbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> createddateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int updatedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> updateddateField;
        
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
        public System.Nullable<System.DateTime> AnniversaryDate {
            get {
                return this.AnniversaryDateField;
            }
            set {
                if ((this.AnniversaryDateField.Equals(value) != true)) {
                    this.AnniversaryDateField = value;
                    this.RaisePropertyChanged("AnniversaryDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short AuthGroupid {
            get {
                return this.AuthGroupidField;
            }
            set {
                if ((this.AuthGroupidField.Equals(value) != true)) {
                    this.AuthGroupidField = value;
                    this.RaisePropertyChanged("AuthGroupid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Balance_Due {
            get {
                return this.Balance_DueField;
            }
            set {
                if ((this.Balance_DueField.Equals(value) != true)) {
                    this.Balance_DueField = value;
                    this.RaisePropertyChanged("Balance_Due");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> BirthDate {
            get {
                return this.BirthDateField;
            }
            set {
                if ((this.BirthDateField.Equals(value) != true)) {
                    this.BirthDateField = value;
                    this.RaisePropertyChanged("BirthDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ClientRepId {
            get {
                return this.ClientRepIdField;
            }
            set {
                if ((this.ClientRepIdField.Equals(value) != true)) {
                    this.ClientRepIdField = value;
                    this.RaisePropertyChanged("ClientRepId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClientRepName {
            get {
                return this.ClientRepNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientRepNameField, value) != true)) {
                    this.ClientRepNameField = value;
                    this.RaisePropertyChanged("ClientRepName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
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
        public string Gender {
            get {
                return this.GenderField;
            }
            set {
                if ((object.ReferenceEquals(this.GenderField, value) != true)) {
                    this.GenderField = value;
                    this.RaisePropertyChanged("Gender");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GeneralInfo {
            get {
                return this.GeneralInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.GeneralInfoField, value) != true)) {
                    this.GeneralInfoField = value;
                    this.RaisePropertyChanged("GeneralInfo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HomeNo {
            get {
                return this.HomeNoField;
            }
            set {
                if ((object.ReferenceEquals(this.HomeNoField, value) != true)) {
                    this.HomeNoField = value;
                    this.RaisePropertyChanged("HomeNo");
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
        public string Meco_Status {
            get {
                return this.Meco_StatusField;
            }
            set {
                if ((object.ReferenceEquals(this.Meco_StatusField, value) != true)) {
                    this.Meco_StatusField = value;
                    this.RaisePropertyChanged("Meco_Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MedicalAlert {
            get {
                return this.MedicalAlertField;
            }
            set {
                if ((object.ReferenceEquals(this.MedicalAlertField, value) != true)) {
                    this.MedicalAlertField = value;
                    this.RaisePropertyChanged("MedicalAlert");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long MemberEnrollmentID {
            get {
                return this.MemberEnrollmentIDField;
            }
            set {
                if ((this.MemberEnrollmentIDField.Equals(value) != true)) {
                    this.MemberEnrollmentIDField = value;
                    this.RaisePropertyChanged("MemberEnrollmentID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MemberEnrollmentKey {
            get {
                return this.MemberEnrollmentKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberEnrollmentKeyField, value) != true)) {
                    this.MemberEnrollmentKeyField = value;
                    this.RaisePropertyChanged("MemberEnrollmentKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MemberEnrollmentKey_new {
            get {
                return this.MemberEnrollmentKey_newField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberEnrollmentKey_newField, value) != true)) {
                    this.MemberEnrollmentKey_newField = value;
                    this.RaisePropertyChanged("MemberEnrollmentKey_new");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberId {
            get {
                return this.MemberIdField;
            }
            set {
                if ((this.MemberIdField.Equals(value) != true)) {
                    this.MemberIdField = value;
                    this.RaisePropertyChanged("MemberId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] MemberImage {
            get {
                return this.MemberImageField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberImageField, value) != true)) {
                    this.MemberImageField = value;
                    this.RaisePropertyChanged("MemberImage");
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
        public string MemberName {
            get {
                return this.MemberNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberNameField, value) != true)) {
                    this.MemberNameField = value;
                    this.RaisePropertyChanged("MemberName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MemberType {
            get {
                return this.MemberTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberTypeField, value) != true)) {
                    this.MemberTypeField = value;
                    this.RaisePropertyChanged("MemberType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MobileNo {
            get {
                return this.MobileNoField;
            }
            set {
                if ((object.ReferenceEquals(this.MobileNoField, value) != true)) {
                    this.MobileNoField = value;
                    this.RaisePropertyChanged("MobileNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OfficeTelNo {
            get {
                return this.OfficeTelNoField;
            }
            set {
                if ((object.ReferenceEquals(this.OfficeTelNoField, value) != true)) {
                    this.OfficeTelNoField = value;
                    this.RaisePropertyChanged("OfficeTelNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonalizedMessage {
            get {
                return this.PersonalizedMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonalizedMessageField, value) != true)) {
                    this.PersonalizedMessageField = value;
                    this.RaisePropertyChanged("PersonalizedMessage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReferredById {
            get {
                return this.ReferredByIdField;
            }
            set {
                if ((this.ReferredByIdField.Equals(value) != true)) {
                    this.ReferredByIdField = value;
                    this.RaisePropertyChanged("ReferredById");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferredByName {
            get {
                return this.ReferredByNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ReferredByNameField, value) != true)) {
                    this.ReferredByNameField = value;
                    this.RaisePropertyChanged("ReferredByName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> RegistrationDateTime {
            get {
                return this.RegistrationDateTimeField;
            }
            set {
                if ((this.RegistrationDateTimeField.Equals(value) != true)) {
                    this.RegistrationDateTimeField = value;
                    this.RaisePropertyChanged("RegistrationDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RegistrationToTenantid {
            get {
                return this.RegistrationToTenantidField;
            }
            set {
                if ((this.RegistrationToTenantidField.Equals(value) != true)) {
                    this.RegistrationToTenantidField = value;
                    this.RaisePropertyChanged("RegistrationToTenantid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecondLandLineNo {
            get {
                return this.SecondLandLineNoField;
            }
            set {
                if ((object.ReferenceEquals(this.SecondLandLineNoField, value) != true)) {
                    this.SecondLandLineNoField = value;
                    this.RaisePropertyChanged("SecondLandLineNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecondMobileNo {
            get {
                return this.SecondMobileNoField;
            }
            set {
                if ((object.ReferenceEquals(this.SecondMobileNoField, value) != true)) {
                    this.SecondMobileNoField = value;
                    this.RaisePropertyChanged("SecondMobileNo");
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
        public byte[] Template {
            get {
                return this.TemplateField;
            }
            set {
                if ((object.ReferenceEquals(this.TemplateField, value) != true)) {
                    this.TemplateField = value;
                    this.RaisePropertyChanged("Template");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Template2 {
            get {
                return this.Template2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Template2Field, value) != true)) {
                    this.Template2Field = value;
                    this.RaisePropertyChanged("Template2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Template3 {
            get {
                return this.Template3Field;
            }
            set {
                if ((object.ReferenceEquals(this.Template3Field, value) != true)) {
                    this.Template3Field = value;
                    this.RaisePropertyChanged("Template3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Tenantid {
            get {
                return this.TenantidField;
            }
            set {
                if ((this.TenantidField.Equals(value) != true)) {
                    this.TenantidField = value;
                    this.RaisePropertyChanged("Tenantid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string cardnumber {
            get {
                return this.cardnumberField;
            }
            set {
                if ((object.ReferenceEquals(this.cardnumberField, value) != true)) {
                    this.cardnumberField = value;
                    this.RaisePropertyChanged("cardnumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int createdby {
            get {
                return this.createdbyField;
            }
            set {
                if ((this.createdbyField.Equals(value) != true)) {
                    this.createdbyField = value;
                    this.RaisePropertyChanged("createdby");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> createddate {
            get {
                return this.createddateField;
            }
            set {
                if ((this.createddateField.Equals(value) != true)) {
                    this.createddateField = value;
                    this.RaisePropertyChanged("createddate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int updatedby {
            get {
                return this.updatedbyField;
            }
            set {
                if ((this.updatedbyField.Equals(value) != true)) {
                    this.updatedbyField = value;
                    this.RaisePropertyChanged("updatedby");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> updateddate {
            get {
                return this.updateddateField;
            }
            set {
                if ((this.updateddateField.Equals(value) != true)) {
                    this.updateddateField = value;
                    this.RaisePropertyChanged("updateddate");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_MemberTimeStamp", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_MemberTimeStamp : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AccessStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccessStatusReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccessVerficationIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AuthMachineTypeField;
        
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
        private int MachineTimeVerifiedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberProductInfoidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberTenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long MemberTimeStampIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ServerTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TimeStampField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TimeStampTenantidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VerifiedCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> VerifiedTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string falseMessageField;
        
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
        public int AccessVerficationId {
            get {
                return this.AccessVerficationIdField;
            }
            set {
                if ((this.AccessVerficationIdField.Equals(value) != true)) {
                    this.AccessVerficationIdField = value;
                    this.RaisePropertyChanged("AccessVerficationId");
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
        public int MachineTimeVerifiedby {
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
        public int MemberID {
            get {
                return this.MemberIDField;
            }
            set {
                if ((this.MemberIDField.Equals(value) != true)) {
                    this.MemberIDField = value;
                    this.RaisePropertyChanged("MemberID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberProductInfoid {
            get {
                return this.MemberProductInfoidField;
            }
            set {
                if ((this.MemberProductInfoidField.Equals(value) != true)) {
                    this.MemberProductInfoidField = value;
                    this.RaisePropertyChanged("MemberProductInfoid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberTenantId {
            get {
                return this.MemberTenantIdField;
            }
            set {
                if ((this.MemberTenantIdField.Equals(value) != true)) {
                    this.MemberTenantIdField = value;
                    this.RaisePropertyChanged("MemberTenantId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long MemberTimeStampID {
            get {
                return this.MemberTimeStampIDField;
            }
            set {
                if ((this.MemberTimeStampIDField.Equals(value) != true)) {
                    this.MemberTimeStampIDField = value;
                    this.RaisePropertyChanged("MemberTimeStampID");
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
        public int ProductID {
            get {
                return this.ProductIDField;
            }
            set {
                if ((this.ProductIDField.Equals(value) != true)) {
                    this.ProductIDField = value;
                    this.RaisePropertyChanged("ProductID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductType {
            get {
                return this.ProductTypeField;
            }
            set {
                if ((this.ProductTypeField.Equals(value) != true)) {
                    this.ProductTypeField = value;
                    this.RaisePropertyChanged("ProductType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductTypeName {
            get {
                return this.ProductTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductTypeNameField, value) != true)) {
                    this.ProductTypeNameField = value;
                    this.RaisePropertyChanged("ProductTypeName");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string falseMessage {
            get {
                return this.falseMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.falseMessageField, value) != true)) {
                    this.falseMessageField = value;
                    this.RaisePropertyChanged("falseMessage");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AC_ReciprocityTenantGroup", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class AC_ReciprocityTenantGroup : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CityIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CountryIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GroupNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ReciprocityIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StateIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SupportiveProductTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdatedDateField;
        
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
        public int CityId {
            get {
                return this.CityIdField;
            }
            set {
                if ((this.CityIdField.Equals(value) != true)) {
                    this.CityIdField = value;
                    this.RaisePropertyChanged("CityId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                if ((this.CompanyIdField.Equals(value) != true)) {
                    this.CompanyIdField = value;
                    this.RaisePropertyChanged("CompanyId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CountryId {
            get {
                return this.CountryIdField;
            }
            set {
                if ((this.CountryIdField.Equals(value) != true)) {
                    this.CountryIdField = value;
                    this.RaisePropertyChanged("CountryId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                if ((this.CreatedDateField.Equals(value) != true)) {
                    this.CreatedDateField = value;
                    this.RaisePropertyChanged("CreatedDate");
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
        public string GroupName {
            get {
                return this.GroupNameField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupNameField, value) != true)) {
                    this.GroupNameField = value;
                    this.RaisePropertyChanged("GroupName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReciprocityId {
            get {
                return this.ReciprocityIdField;
            }
            set {
                if ((this.ReciprocityIdField.Equals(value) != true)) {
                    this.ReciprocityIdField = value;
                    this.RaisePropertyChanged("ReciprocityId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int StateId {
            get {
                return this.StateIdField;
            }
            set {
                if ((this.StateIdField.Equals(value) != true)) {
                    this.StateIdField = value;
                    this.RaisePropertyChanged("StateId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SupportiveProductType {
            get {
                return this.SupportiveProductTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.SupportiveProductTypeField, value) != true)) {
                    this.SupportiveProductTypeField = value;
                    this.RaisePropertyChanged("SupportiveProductType");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantName {
            get {
                return this.TenantNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantNameField, value) != true)) {
                    this.TenantNameField = value;
                    this.RaisePropertyChanged("TenantName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpdatedDate {
            get {
                return this.UpdatedDateField;
            }
            set {
                if ((this.UpdatedDateField.Equals(value) != true)) {
                    this.UpdatedDateField = value;
                    this.RaisePropertyChanged("UpdatedDate");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AC_Users", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class AC_Users : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AccessTemplateRightsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short AuthGroupidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> BirthdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreatedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreateddateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultLanguageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DepartmentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmployeeEnrollmentKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EmployeeEnrollmentKey_newField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] EmployeeImageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmployeeImagePathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FirstNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LastNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MobileCountryCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MobileNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrivilegeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RegistrationToTenantidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RoleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] TemplateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] Template2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] Template3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TemplateClearedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TemplateClearedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TemplateUpdatedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TemplateUpdatedby2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TemplateUpdatedby3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TemplateUpdateddateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TemplateUpdateddate2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TemplateUpdateddate3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UpdatedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdateddateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string cardnumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string passwordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string shiftIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string shiftNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subShiftIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subShiftNameField;
        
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
        public string AccessTemplateRights {
            get {
                return this.AccessTemplateRightsField;
            }
            set {
                if ((object.ReferenceEquals(this.AccessTemplateRightsField, value) != true)) {
                    this.AccessTemplateRightsField = value;
                    this.RaisePropertyChanged("AccessTemplateRights");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short AuthGroupid {
            get {
                return this.AuthGroupidField;
            }
            set {
                if ((this.AuthGroupidField.Equals(value) != true)) {
                    this.AuthGroupidField = value;
                    this.RaisePropertyChanged("AuthGroupid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Birthdate {
            get {
                return this.BirthdateField;
            }
            set {
                if ((this.BirthdateField.Equals(value) != true)) {
                    this.BirthdateField = value;
                    this.RaisePropertyChanged("Birthdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                if ((this.CompanyIdField.Equals(value) != true)) {
                    this.CompanyIdField = value;
                    this.RaisePropertyChanged("CompanyId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Createdby {
            get {
                return this.CreatedbyField;
            }
            set {
                if ((this.CreatedbyField.Equals(value) != true)) {
                    this.CreatedbyField = value;
                    this.RaisePropertyChanged("Createdby");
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
        public string DefaultLanguage {
            get {
                return this.DefaultLanguageField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultLanguageField, value) != true)) {
                    this.DefaultLanguageField = value;
                    this.RaisePropertyChanged("DefaultLanguage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Department {
            get {
                return this.DepartmentField;
            }
            set {
                if ((object.ReferenceEquals(this.DepartmentField, value) != true)) {
                    this.DepartmentField = value;
                    this.RaisePropertyChanged("Department");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Designation {
            get {
                return this.DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.DesignationField, value) != true)) {
                    this.DesignationField = value;
                    this.RaisePropertyChanged("Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Emailid {
            get {
                return this.EmailidField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailidField, value) != true)) {
                    this.EmailidField = value;
                    this.RaisePropertyChanged("Emailid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmployeeEnrollmentKey {
            get {
                return this.EmployeeEnrollmentKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.EmployeeEnrollmentKeyField, value) != true)) {
                    this.EmployeeEnrollmentKeyField = value;
                    this.RaisePropertyChanged("EmployeeEnrollmentKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EmployeeEnrollmentKey_new {
            get {
                return this.EmployeeEnrollmentKey_newField;
            }
            set {
                if ((this.EmployeeEnrollmentKey_newField.Equals(value) != true)) {
                    this.EmployeeEnrollmentKey_newField = value;
                    this.RaisePropertyChanged("EmployeeEnrollmentKey_new");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] EmployeeImage {
            get {
                return this.EmployeeImageField;
            }
            set {
                if ((object.ReferenceEquals(this.EmployeeImageField, value) != true)) {
                    this.EmployeeImageField = value;
                    this.RaisePropertyChanged("EmployeeImage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmployeeImagePath {
            get {
                return this.EmployeeImagePathField;
            }
            set {
                if ((object.ReferenceEquals(this.EmployeeImagePathField, value) != true)) {
                    this.EmployeeImagePathField = value;
                    this.RaisePropertyChanged("EmployeeImagePath");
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
        public string FirstName {
            get {
                return this.FirstNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FirstNameField, value) != true)) {
                    this.FirstNameField = value;
                    this.RaisePropertyChanged("FirstName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName {
            get {
                return this.LastNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LastNameField, value) != true)) {
                    this.LastNameField = value;
                    this.RaisePropertyChanged("LastName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Logon {
            get {
                return this.LogonField;
            }
            set {
                if ((object.ReferenceEquals(this.LogonField, value) != true)) {
                    this.LogonField = value;
                    this.RaisePropertyChanged("Logon");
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
        public string MobileCountryCode {
            get {
                return this.MobileCountryCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.MobileCountryCodeField, value) != true)) {
                    this.MobileCountryCodeField = value;
                    this.RaisePropertyChanged("MobileCountryCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MobileNo {
            get {
                return this.MobileNoField;
            }
            set {
                if ((object.ReferenceEquals(this.MobileNoField, value) != true)) {
                    this.MobileNoField = value;
                    this.RaisePropertyChanged("MobileNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Privilege {
            get {
                return this.PrivilegeField;
            }
            set {
                if ((object.ReferenceEquals(this.PrivilegeField, value) != true)) {
                    this.PrivilegeField = value;
                    this.RaisePropertyChanged("Privilege");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RegistrationToTenantid {
            get {
                return this.RegistrationToTenantidField;
            }
            set {
                if ((this.RegistrationToTenantidField.Equals(value) != true)) {
                    this.RegistrationToTenantidField = value;
                    this.RaisePropertyChanged("RegistrationToTenantid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Role {
            get {
                return this.RoleField;
            }
            set {
                if ((this.RoleField.Equals(value) != true)) {
                    this.RoleField = value;
                    this.RaisePropertyChanged("Role");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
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
        public byte[] Template {
            get {
                return this.TemplateField;
            }
            set {
                if ((object.ReferenceEquals(this.TemplateField, value) != true)) {
                    this.TemplateField = value;
                    this.RaisePropertyChanged("Template");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Template2 {
            get {
                return this.Template2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Template2Field, value) != true)) {
                    this.Template2Field = value;
                    this.RaisePropertyChanged("Template2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Template3 {
            get {
                return this.Template3Field;
            }
            set {
                if ((object.ReferenceEquals(this.Template3Field, value) != true)) {
                    this.Template3Field = value;
                    this.RaisePropertyChanged("Template3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TemplateClearedBy {
            get {
                return this.TemplateClearedByField;
            }
            set {
                if ((this.TemplateClearedByField.Equals(value) != true)) {
                    this.TemplateClearedByField = value;
                    this.RaisePropertyChanged("TemplateClearedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TemplateClearedDate {
            get {
                return this.TemplateClearedDateField;
            }
            set {
                if ((this.TemplateClearedDateField.Equals(value) != true)) {
                    this.TemplateClearedDateField = value;
                    this.RaisePropertyChanged("TemplateClearedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TemplateUpdatedby {
            get {
                return this.TemplateUpdatedbyField;
            }
            set {
                if ((this.TemplateUpdatedbyField.Equals(value) != true)) {
                    this.TemplateUpdatedbyField = value;
                    this.RaisePropertyChanged("TemplateUpdatedby");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TemplateUpdatedby2 {
            get {
                return this.TemplateUpdatedby2Field;
            }
            set {
                if ((this.TemplateUpdatedby2Field.Equals(value) != true)) {
                    this.TemplateUpdatedby2Field = value;
                    this.RaisePropertyChanged("TemplateUpdatedby2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TemplateUpdatedby3 {
            get {
                return this.TemplateUpdatedby3Field;
            }
            set {
                if ((this.TemplateUpdatedby3Field.Equals(value) != true)) {
                    this.TemplateUpdatedby3Field = value;
                    this.RaisePropertyChanged("TemplateUpdatedby3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TemplateUpdateddate {
            get {
                return this.TemplateUpdateddateField;
            }
            set {
                if ((this.TemplateUpdateddateField.Equals(value) != true)) {
                    this.TemplateUpdateddateField = value;
                    this.RaisePropertyChanged("TemplateUpdateddate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TemplateUpdateddate2 {
            get {
                return this.TemplateUpdateddate2Field;
            }
            set {
                if ((this.TemplateUpdateddate2Field.Equals(value) != true)) {
                    this.TemplateUpdateddate2Field = value;
                    this.RaisePropertyChanged("TemplateUpdateddate2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TemplateUpdateddate3 {
            get {
                return this.TemplateUpdateddate3Field;
            }
            set {
                if ((this.TemplateUpdateddate3Field.Equals(value) != true)) {
                    this.TemplateUpdateddate3Field = value;
                    this.RaisePropertyChanged("TemplateUpdateddate3");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Updatedby {
            get {
                return this.UpdatedbyField;
            }
            set {
                if ((this.UpdatedbyField.Equals(value) != true)) {
                    this.UpdatedbyField = value;
                    this.RaisePropertyChanged("Updatedby");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Updateddate {
            get {
                return this.UpdateddateField;
            }
            set {
                if ((this.UpdateddateField.Equals(value) != true)) {
                    this.UpdateddateField = value;
                    this.RaisePropertyChanged("Updateddate");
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
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNameField, value) != true)) {
                    this.UserNameField = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string cardnumber {
            get {
                return this.cardnumberField;
            }
            set {
                if ((object.ReferenceEquals(this.cardnumberField, value) != true)) {
                    this.cardnumberField = value;
                    this.RaisePropertyChanged("cardnumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                if ((object.ReferenceEquals(this.passwordField, value) != true)) {
                    this.passwordField = value;
                    this.RaisePropertyChanged("password");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string shiftId {
            get {
                return this.shiftIdField;
            }
            set {
                if ((object.ReferenceEquals(this.shiftIdField, value) != true)) {
                    this.shiftIdField = value;
                    this.RaisePropertyChanged("shiftId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string shiftName {
            get {
                return this.shiftNameField;
            }
            set {
                if ((object.ReferenceEquals(this.shiftNameField, value) != true)) {
                    this.shiftNameField = value;
                    this.RaisePropertyChanged("shiftName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string subShiftID {
            get {
                return this.subShiftIDField;
            }
            set {
                if ((object.ReferenceEquals(this.subShiftIDField, value) != true)) {
                    this.subShiftIDField = value;
                    this.RaisePropertyChanged("subShiftID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string subShiftName {
            get {
                return this.subShiftNameField;
            }
            set {
                if ((object.ReferenceEquals(this.subShiftNameField, value) != true)) {
                    this.subShiftNameField = value;
                    this.RaisePropertyChanged("subShiftName");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_UserShift", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_UserShift : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int centeridField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string commentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string shiftIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string shiftNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string typeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int userIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> userShiftDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long userShiftIdField;
        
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
        public int centerid {
            get {
                return this.centeridField;
            }
            set {
                if ((this.centeridField.Equals(value) != true)) {
                    this.centeridField = value;
                    this.RaisePropertyChanged("centerid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string comments {
            get {
                return this.commentsField;
            }
            set {
                if ((object.ReferenceEquals(this.commentsField, value) != true)) {
                    this.commentsField = value;
                    this.RaisePropertyChanged("comments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string shiftId {
            get {
                return this.shiftIdField;
            }
            set {
                if ((object.ReferenceEquals(this.shiftIdField, value) != true)) {
                    this.shiftIdField = value;
                    this.RaisePropertyChanged("shiftId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string shiftName {
            get {
                return this.shiftNameField;
            }
            set {
                if ((object.ReferenceEquals(this.shiftNameField, value) != true)) {
                    this.shiftNameField = value;
                    this.RaisePropertyChanged("shiftName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string type {
            get {
                return this.typeField;
            }
            set {
                if ((object.ReferenceEquals(this.typeField, value) != true)) {
                    this.typeField = value;
                    this.RaisePropertyChanged("type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int userID {
            get {
                return this.userIDField;
            }
            set {
                if ((this.userIDField.Equals(value) != true)) {
                    this.userIDField = value;
                    this.RaisePropertyChanged("userID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> userShiftDate {
            get {
                return this.userShiftDateField;
            }
            set {
                if ((this.userShiftDateField.Equals(value) != true)) {
                    this.userShiftDateField = value;
                    this.RaisePropertyChanged("userShiftDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long userShiftId {
            get {
                return this.userShiftIdField;
            }
            set {
                if ((this.userShiftIdField.Equals(value) != true)) {
                    this.userShiftIdField = value;
                    this.RaisePropertyChanged("userShiftId");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MemberProduct_Freeze", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class MemberProduct_Freeze : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CampaginIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CustomerIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FreezFromDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FreezToDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GroupPaymentIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberProductInfoIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PackageIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UpdatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdateddateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int tenantIdField;
        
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
        public int CampaginId {
            get {
                return this.CampaginIdField;
            }
            set {
                if ((this.CampaginIdField.Equals(value) != true)) {
                    this.CampaginIdField = value;
                    this.RaisePropertyChanged("CampaginId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment {
            get {
                return this.CommentField;
            }
            set {
                if ((object.ReferenceEquals(this.CommentField, value) != true)) {
                    this.CommentField = value;
                    this.RaisePropertyChanged("Comment");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comments {
            get {
                return this.CommentsField;
            }
            set {
                if ((object.ReferenceEquals(this.CommentsField, value) != true)) {
                    this.CommentsField = value;
                    this.RaisePropertyChanged("Comments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CustomerId {
            get {
                return this.CustomerIdField;
            }
            set {
                if ((this.CustomerIdField.Equals(value) != true)) {
                    this.CustomerIdField = value;
                    this.RaisePropertyChanged("CustomerId");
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
        public System.Nullable<System.DateTime> FreezFromDate {
            get {
                return this.FreezFromDateField;
            }
            set {
                if ((this.FreezFromDateField.Equals(value) != true)) {
                    this.FreezFromDateField = value;
                    this.RaisePropertyChanged("FreezFromDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FreezToDate {
            get {
                return this.FreezToDateField;
            }
            set {
                if ((this.FreezToDateField.Equals(value) != true)) {
                    this.FreezToDateField = value;
                    this.RaisePropertyChanged("FreezToDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GroupPaymentId {
            get {
                return this.GroupPaymentIdField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupPaymentIdField, value) != true)) {
                    this.GroupPaymentIdField = value;
                    this.RaisePropertyChanged("GroupPaymentId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberProductInfoId {
            get {
                return this.MemberProductInfoIdField;
            }
            set {
                if ((this.MemberProductInfoIdField.Equals(value) != true)) {
                    this.MemberProductInfoIdField = value;
                    this.RaisePropertyChanged("MemberProductInfoId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PackageId {
            get {
                return this.PackageIdField;
            }
            set {
                if ((this.PackageIdField.Equals(value) != true)) {
                    this.PackageIdField = value;
                    this.RaisePropertyChanged("PackageId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductId {
            get {
                return this.ProductIdField;
            }
            set {
                if ((this.ProductIdField.Equals(value) != true)) {
                    this.ProductIdField = value;
                    this.RaisePropertyChanged("ProductId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Status {
            get {
                return this.StatusField;
            }
            set {
                if ((object.ReferenceEquals(this.StatusField, value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UpdatedBy {
            get {
                return this.UpdatedByField;
            }
            set {
                if ((this.UpdatedByField.Equals(value) != true)) {
                    this.UpdatedByField = value;
                    this.RaisePropertyChanged("UpdatedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> Updateddate {
            get {
                return this.UpdateddateField;
            }
            set {
                if ((this.UpdateddateField.Equals(value) != true)) {
                    this.UpdateddateField = value;
                    this.RaisePropertyChanged("Updateddate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int tenantId {
            get {
                return this.tenantIdField;
            }
            set {
                if ((this.tenantIdField.Equals(value) != true)) {
                    this.tenantIdField = value;
                    this.RaisePropertyChanged("tenantId");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Schedule", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Schedule : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CancellationReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClassStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ClientXref_ScheduleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CompanyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> CreatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreatedByNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> HostUserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsAllDayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsMemberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsScheduleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> MachineTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineTimeVerifiedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<long> ParentIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PurposeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PurposeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RecordTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> RoomIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RoomNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<long> ScheduleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ServerTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StatusMsgField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> TenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TitleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TrackModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> UpdatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VerifiedCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> VerifiedTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long XREF_ScheduleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string guidField;
        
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
        public string CancellationReason {
            get {
                return this.CancellationReasonField;
            }
            set {
                if ((object.ReferenceEquals(this.CancellationReasonField, value) != true)) {
                    this.CancellationReasonField = value;
                    this.RaisePropertyChanged("CancellationReason");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClassStatus {
            get {
                return this.ClassStatusField;
            }
            set {
                if ((object.ReferenceEquals(this.ClassStatusField, value) != true)) {
                    this.ClassStatusField = value;
                    this.RaisePropertyChanged("ClassStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ClientXref_ScheduleId {
            get {
                return this.ClientXref_ScheduleIdField;
            }
            set {
                if ((this.ClientXref_ScheduleIdField.Equals(value) != true)) {
                    this.ClientXref_ScheduleIdField = value;
                    this.RaisePropertyChanged("ClientXref_ScheduleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comments {
            get {
                return this.CommentsField;
            }
            set {
                if ((object.ReferenceEquals(this.CommentsField, value) != true)) {
                    this.CommentsField = value;
                    this.RaisePropertyChanged("Comments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                if ((this.CompanyIdField.Equals(value) != true)) {
                    this.CompanyIdField = value;
                    this.RaisePropertyChanged("CompanyId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CreatedBy {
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
        public string CreatedByName {
            get {
                return this.CreatedByNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CreatedByNameField, value) != true)) {
                    this.CreatedByNameField = value;
                    this.RaisePropertyChanged("CreatedByName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                if ((this.CreatedDateField.Equals(value) != true)) {
                    this.CreatedDateField = value;
                    this.RaisePropertyChanged("CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.EndDateField;
            }
            set {
                if ((this.EndDateField.Equals(value) != true)) {
                    this.EndDateField = value;
                    this.RaisePropertyChanged("EndDate");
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
        public System.Nullable<int> HostUserId {
            get {
                return this.HostUserIdField;
            }
            set {
                if ((this.HostUserIdField.Equals(value) != true)) {
                    this.HostUserIdField = value;
                    this.RaisePropertyChanged("HostUserId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsAllDay {
            get {
                return this.IsAllDayField;
            }
            set {
                if ((this.IsAllDayField.Equals(value) != true)) {
                    this.IsAllDayField = value;
                    this.RaisePropertyChanged("IsAllDay");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsMember {
            get {
                return this.IsMemberField;
            }
            set {
                if ((this.IsMemberField.Equals(value) != true)) {
                    this.IsMemberField = value;
                    this.RaisePropertyChanged("IsMember");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsSchedule {
            get {
                return this.IsScheduleField;
            }
            set {
                if ((this.IsScheduleField.Equals(value) != true)) {
                    this.IsScheduleField = value;
                    this.RaisePropertyChanged("IsSchedule");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineIdField, value) != true)) {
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
        public int MachineTimeVerifiedby {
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
        public System.Nullable<long> ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                if ((this.ParentIdField.Equals(value) != true)) {
                    this.ParentIdField = value;
                    this.RaisePropertyChanged("ParentId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PurposeId {
            get {
                return this.PurposeIdField;
            }
            set {
                if ((this.PurposeIdField.Equals(value) != true)) {
                    this.PurposeIdField = value;
                    this.RaisePropertyChanged("PurposeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PurposeName {
            get {
                return this.PurposeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PurposeNameField, value) != true)) {
                    this.PurposeNameField = value;
                    this.RaisePropertyChanged("PurposeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecordType {
            get {
                return this.RecordTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.RecordTypeField, value) != true)) {
                    this.RecordTypeField = value;
                    this.RaisePropertyChanged("RecordType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> RoomId {
            get {
                return this.RoomIdField;
            }
            set {
                if ((this.RoomIdField.Equals(value) != true)) {
                    this.RoomIdField = value;
                    this.RaisePropertyChanged("RoomId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RoomName {
            get {
                return this.RoomNameField;
            }
            set {
                if ((object.ReferenceEquals(this.RoomNameField, value) != true)) {
                    this.RoomNameField = value;
                    this.RaisePropertyChanged("RoomName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> ScheduleId {
            get {
                return this.ScheduleIdField;
            }
            set {
                if ((this.ScheduleIdField.Equals(value) != true)) {
                    this.ScheduleIdField = value;
                    this.RaisePropertyChanged("ScheduleId");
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
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.StartDateField;
            }
            set {
                if ((this.StartDateField.Equals(value) != true)) {
                    this.StartDateField = value;
                    this.RaisePropertyChanged("StartDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StatusMsg {
            get {
                return this.StatusMsgField;
            }
            set {
                if ((object.ReferenceEquals(this.StatusMsgField, value) != true)) {
                    this.StatusMsgField = value;
                    this.RaisePropertyChanged("StatusMsg");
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
        public System.Nullable<int> TenantId {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantName {
            get {
                return this.TenantNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantNameField, value) != true)) {
                    this.TenantNameField = value;
                    this.RaisePropertyChanged("TenantName");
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
        public string Title {
            get {
                return this.TitleField;
            }
            set {
                if ((object.ReferenceEquals(this.TitleField, value) != true)) {
                    this.TitleField = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TrackMode {
            get {
                return this.TrackModeField;
            }
            set {
                if ((object.ReferenceEquals(this.TrackModeField, value) != true)) {
                    this.TrackModeField = value;
                    this.RaisePropertyChanged("TrackMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> UpdatedBy {
            get {
                return this.UpdatedByField;
            }
            set {
                if ((this.UpdatedByField.Equals(value) != true)) {
                    this.UpdatedByField = value;
                    this.RaisePropertyChanged("UpdatedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpdatedDate {
            get {
                return this.UpdatedDateField;
            }
            set {
                if ((this.UpdatedDateField.Equals(value) != true)) {
                    this.UpdatedDateField = value;
                    this.RaisePropertyChanged("UpdatedDate");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long XREF_ScheduleId {
            get {
                return this.XREF_ScheduleIdField;
            }
            set {
                if ((this.XREF_ScheduleIdField.Equals(value) != true)) {
                    this.XREF_ScheduleIdField = value;
                    this.RaisePropertyChanged("XREF_ScheduleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string guid {
            get {
                return this.guidField;
            }
            set {
                if ((object.ReferenceEquals(this.guidField, value) != true)) {
                    this.guidField = value;
                    this.RaisePropertyChanged("guid");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Schedule_Purpose", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Schedule_Purpose : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DarkColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LightColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PurposeDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PurposeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PurposeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool PurposeStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SessionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UpdatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdatedDateField;
        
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
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                if ((this.CreatedDateField.Equals(value) != true)) {
                    this.CreatedDateField = value;
                    this.RaisePropertyChanged("CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DarkColor {
            get {
                return this.DarkColorField;
            }
            set {
                if ((object.ReferenceEquals(this.DarkColorField, value) != true)) {
                    this.DarkColorField = value;
                    this.RaisePropertyChanged("DarkColor");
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
        public string LightColor {
            get {
                return this.LightColorField;
            }
            set {
                if ((object.ReferenceEquals(this.LightColorField, value) != true)) {
                    this.LightColorField = value;
                    this.RaisePropertyChanged("LightColor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PurposeDescription {
            get {
                return this.PurposeDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.PurposeDescriptionField, value) != true)) {
                    this.PurposeDescriptionField = value;
                    this.RaisePropertyChanged("PurposeDescription");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PurposeId {
            get {
                return this.PurposeIdField;
            }
            set {
                if ((this.PurposeIdField.Equals(value) != true)) {
                    this.PurposeIdField = value;
                    this.RaisePropertyChanged("PurposeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PurposeName {
            get {
                return this.PurposeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PurposeNameField, value) != true)) {
                    this.PurposeNameField = value;
                    this.RaisePropertyChanged("PurposeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool PurposeStatus {
            get {
                return this.PurposeStatusField;
            }
            set {
                if ((this.PurposeStatusField.Equals(value) != true)) {
                    this.PurposeStatusField = value;
                    this.RaisePropertyChanged("PurposeStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SessionType {
            get {
                return this.SessionTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.SessionTypeField, value) != true)) {
                    this.SessionTypeField = value;
                    this.RaisePropertyChanged("SessionType");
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
        public int UpdatedBy {
            get {
                return this.UpdatedByField;
            }
            set {
                if ((this.UpdatedByField.Equals(value) != true)) {
                    this.UpdatedByField = value;
                    this.RaisePropertyChanged("UpdatedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpdatedDate {
            get {
                return this.UpdatedDateField;
            }
            set {
                if ((this.UpdatedDateField.Equals(value) != true)) {
                    this.UpdatedDateField = value;
                    this.RaisePropertyChanged("UpdatedDate");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Schedule_Room", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Schedule_Room : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CreatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RoomNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RoomValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UpdatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdatedDateField;
        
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
        public System.Nullable<System.DateTime> CreatedDate {
            get {
                return this.CreatedDateField;
            }
            set {
                if ((this.CreatedDateField.Equals(value) != true)) {
                    this.CreatedDateField = value;
                    this.RaisePropertyChanged("CreatedDate");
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
        public int Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RoomName {
            get {
                return this.RoomNameField;
            }
            set {
                if ((object.ReferenceEquals(this.RoomNameField, value) != true)) {
                    this.RoomNameField = value;
                    this.RaisePropertyChanged("RoomName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RoomValue {
            get {
                return this.RoomValueField;
            }
            set {
                if ((object.ReferenceEquals(this.RoomValueField, value) != true)) {
                    this.RoomValueField = value;
                    this.RaisePropertyChanged("RoomValue");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UpdatedBy {
            get {
                return this.UpdatedByField;
            }
            set {
                if ((this.UpdatedByField.Equals(value) != true)) {
                    this.UpdatedByField = value;
                    this.RaisePropertyChanged("UpdatedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpdatedDate {
            get {
                return this.UpdatedDateField;
            }
            set {
                if ((this.UpdatedDateField.Equals(value) != true)) {
                    this.UpdatedDateField = value;
                    this.RaisePropertyChanged("UpdatedDate");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Schedule_Users", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Schedule_Users : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool Can_Take_AppointmentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string User_DepartmentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string User_DesignationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string User_EmployeeEnrollmentKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int User_EmployeeEnrollmentKey_newField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool User_StatusField;
        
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
        public bool Can_Take_Appointment {
            get {
                return this.Can_Take_AppointmentField;
            }
            set {
                if ((this.Can_Take_AppointmentField.Equals(value) != true)) {
                    this.Can_Take_AppointmentField = value;
                    this.RaisePropertyChanged("Can_Take_Appointment");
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
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNameField, value) != true)) {
                    this.UserNameField = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string User_Department {
            get {
                return this.User_DepartmentField;
            }
            set {
                if ((object.ReferenceEquals(this.User_DepartmentField, value) != true)) {
                    this.User_DepartmentField = value;
                    this.RaisePropertyChanged("User_Department");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string User_Designation {
            get {
                return this.User_DesignationField;
            }
            set {
                if ((object.ReferenceEquals(this.User_DesignationField, value) != true)) {
                    this.User_DesignationField = value;
                    this.RaisePropertyChanged("User_Designation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string User_EmployeeEnrollmentKey {
            get {
                return this.User_EmployeeEnrollmentKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.User_EmployeeEnrollmentKeyField, value) != true)) {
                    this.User_EmployeeEnrollmentKeyField = value;
                    this.RaisePropertyChanged("User_EmployeeEnrollmentKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int User_EmployeeEnrollmentKey_new {
            get {
                return this.User_EmployeeEnrollmentKey_newField;
            }
            set {
                if ((this.User_EmployeeEnrollmentKey_newField.Equals(value) != true)) {
                    this.User_EmployeeEnrollmentKey_newField = value;
                    this.RaisePropertyChanged("User_EmployeeEnrollmentKey_new");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool User_Status {
            get {
                return this.User_StatusField;
            }
            set {
                if ((this.User_StatusField.Equals(value) != true)) {
                    this.User_StatusField = value;
                    this.RaisePropertyChanged("User_Status");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScheduleXref_Users", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class ScheduleXref_Users : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClassStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ClientXref_ScheduleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsScheduleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> MachineTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineTimeVerifiedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PurposeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PurposeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RecordTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ScheduleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ScheduleXref_UserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ServerTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte StatusIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StatusMsgField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TrackModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UpdatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long UserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VerifiedCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> VerifiedTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long Xref_ScheduleIdField;
        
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
        public string ClassStatus {
            get {
                return this.ClassStatusField;
            }
            set {
                if ((object.ReferenceEquals(this.ClassStatusField, value) != true)) {
                    this.ClassStatusField = value;
                    this.RaisePropertyChanged("ClassStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ClientXref_ScheduleId {
            get {
                return this.ClientXref_ScheduleIdField;
            }
            set {
                if ((this.ClientXref_ScheduleIdField.Equals(value) != true)) {
                    this.ClientXref_ScheduleIdField = value;
                    this.RaisePropertyChanged("ClientXref_ScheduleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.EndDateField;
            }
            set {
                if ((this.EndDateField.Equals(value) != true)) {
                    this.EndDateField = value;
                    this.RaisePropertyChanged("EndDate");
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
        public long ID {
            get {
                return this.IDField;
            }
            set {
                if ((this.IDField.Equals(value) != true)) {
                    this.IDField = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSchedule {
            get {
                return this.IsScheduleField;
            }
            set {
                if ((this.IsScheduleField.Equals(value) != true)) {
                    this.IsScheduleField = value;
                    this.RaisePropertyChanged("IsSchedule");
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
        public int MachineTimeVerifiedby {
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
        public int PurposeId {
            get {
                return this.PurposeIdField;
            }
            set {
                if ((this.PurposeIdField.Equals(value) != true)) {
                    this.PurposeIdField = value;
                    this.RaisePropertyChanged("PurposeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PurposeName {
            get {
                return this.PurposeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PurposeNameField, value) != true)) {
                    this.PurposeNameField = value;
                    this.RaisePropertyChanged("PurposeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Reason {
            get {
                return this.ReasonField;
            }
            set {
                if ((object.ReferenceEquals(this.ReasonField, value) != true)) {
                    this.ReasonField = value;
                    this.RaisePropertyChanged("Reason");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecordType {
            get {
                return this.RecordTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.RecordTypeField, value) != true)) {
                    this.RecordTypeField = value;
                    this.RaisePropertyChanged("RecordType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ScheduleId {
            get {
                return this.ScheduleIdField;
            }
            set {
                if ((this.ScheduleIdField.Equals(value) != true)) {
                    this.ScheduleIdField = value;
                    this.RaisePropertyChanged("ScheduleId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ScheduleXref_UserId {
            get {
                return this.ScheduleXref_UserIdField;
            }
            set {
                if ((this.ScheduleXref_UserIdField.Equals(value) != true)) {
                    this.ScheduleXref_UserIdField = value;
                    this.RaisePropertyChanged("ScheduleXref_UserId");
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
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.StartDateField;
            }
            set {
                if ((this.StartDateField.Equals(value) != true)) {
                    this.StartDateField = value;
                    this.RaisePropertyChanged("StartDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte StatusId {
            get {
                return this.StatusIdField;
            }
            set {
                if ((this.StatusIdField.Equals(value) != true)) {
                    this.StatusIdField = value;
                    this.RaisePropertyChanged("StatusId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StatusMsg {
            get {
                return this.StatusMsgField;
            }
            set {
                if ((object.ReferenceEquals(this.StatusMsgField, value) != true)) {
                    this.StatusMsgField = value;
                    this.RaisePropertyChanged("StatusMsg");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantName {
            get {
                return this.TenantNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantNameField, value) != true)) {
                    this.TenantNameField = value;
                    this.RaisePropertyChanged("TenantName");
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
        public string TrackMode {
            get {
                return this.TrackModeField;
            }
            set {
                if ((object.ReferenceEquals(this.TrackModeField, value) != true)) {
                    this.TrackModeField = value;
                    this.RaisePropertyChanged("TrackMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UpdatedBy {
            get {
                return this.UpdatedByField;
            }
            set {
                if ((this.UpdatedByField.Equals(value) != true)) {
                    this.UpdatedByField = value;
                    this.RaisePropertyChanged("UpdatedBy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpdatedDate {
            get {
                return this.UpdatedDateField;
            }
            set {
                if ((this.UpdatedDateField.Equals(value) != true)) {
                    this.UpdatedDateField = value;
                    this.RaisePropertyChanged("UpdatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long UserId {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Xref_ScheduleId {
            get {
                return this.Xref_ScheduleIdField;
            }
            set {
                if ((this.Xref_ScheduleIdField.Equals(value) != true)) {
                    this.Xref_ScheduleIdField = value;
                    this.RaisePropertyChanged("Xref_ScheduleId");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShiftMaster", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class ShiftMaster : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int BufferTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IsOpenShiftField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShiftIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShiftNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SubShiftIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SubShiftNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int shiftAutoIdField;
        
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
        public int BufferTime {
            get {
                return this.BufferTimeField;
            }
            set {
                if ((this.BufferTimeField.Equals(value) != true)) {
                    this.BufferTimeField = value;
                    this.RaisePropertyChanged("BufferTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> EndTime {
            get {
                return this.EndTimeField;
            }
            set {
                if ((this.EndTimeField.Equals(value) != true)) {
                    this.EndTimeField = value;
                    this.RaisePropertyChanged("EndTime");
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
        public int IsOpenShift {
            get {
                return this.IsOpenShiftField;
            }
            set {
                if ((this.IsOpenShiftField.Equals(value) != true)) {
                    this.IsOpenShiftField = value;
                    this.RaisePropertyChanged("IsOpenShift");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShiftId {
            get {
                return this.ShiftIdField;
            }
            set {
                if ((object.ReferenceEquals(this.ShiftIdField, value) != true)) {
                    this.ShiftIdField = value;
                    this.RaisePropertyChanged("ShiftId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShiftName {
            get {
                return this.ShiftNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ShiftNameField, value) != true)) {
                    this.ShiftNameField = value;
                    this.RaisePropertyChanged("ShiftName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                if ((this.StartTimeField.Equals(value) != true)) {
                    this.StartTimeField = value;
                    this.RaisePropertyChanged("StartTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubShiftID {
            get {
                return this.SubShiftIDField;
            }
            set {
                if ((object.ReferenceEquals(this.SubShiftIDField, value) != true)) {
                    this.SubShiftIDField = value;
                    this.RaisePropertyChanged("SubShiftID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubShiftName {
            get {
                return this.SubShiftNameField;
            }
            set {
                if ((object.ReferenceEquals(this.SubShiftNameField, value) != true)) {
                    this.SubShiftNameField = value;
                    this.RaisePropertyChanged("SubShiftName");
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
        public string TenantID {
            get {
                return this.TenantIDField;
            }
            set {
                if ((object.ReferenceEquals(this.TenantIDField, value) != true)) {
                    this.TenantIDField = value;
                    this.RaisePropertyChanged("TenantID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int shiftAutoId {
            get {
                return this.shiftAutoIdField;
            }
            set {
                if ((this.shiftAutoIdField.Equals(value) != true)) {
                    this.shiftAutoIdField = value;
                    this.RaisePropertyChanged("shiftAutoId");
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
