namespace AccessControl_V2_Controller.AccessControlService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_UserShiftTimeStamp", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_UserShiftTimeStamp : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CenterIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CenterNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EarlyCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EarlyReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LateCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LateReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> MachineTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long MachineTimeVerifiedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ServerTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShiftIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Sync_TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TZ_UserShiftTimeStampField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TimeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UserShiftDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UserShiftTimeStampField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VerifiedCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> VerifiedTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subShiftIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subShiftNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string timeInOutField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long userShiftIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long userShiftTimeStampAutoIdField;
        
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
        public int CenterId {
            get {
                return this.CenterIdField;
            }
            set {
                if ((this.CenterIdField.Equals(value) != true)) {
                    this.CenterIdField = value;
                    this.RaisePropertyChanged("CenterId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CenterName {
            get {
                return this.CenterNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CenterNameField, value) != true)) {
                    this.CenterNameField = value;
                    this.RaisePropertyChanged("CenterName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EarlyComments {
            get {
                return this.EarlyCommentsField;
            }
            set {
                if ((object.ReferenceEquals(this.EarlyCommentsField, value) != true)) {
                    this.EarlyCommentsField = value;
                    this.RaisePropertyChanged("EarlyComments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EarlyReason {
            get {
                return this.EarlyReasonField;
            }
            set {
                if ((object.ReferenceEquals(this.EarlyReasonField, value) != true)) {
                    this.EarlyReasonField = value;
                    this.RaisePropertyChanged("EarlyReason");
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
        public string LateComments {
            get {
                return this.LateCommentsField;
            }
            set {
                if ((object.ReferenceEquals(this.LateCommentsField, value) != true)) {
                    this.LateCommentsField = value;
                    this.RaisePropertyChanged("LateComments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LateReason {
            get {
                return this.LateReasonField;
            }
            set {
                if ((object.ReferenceEquals(this.LateReasonField, value) != true)) {
                    this.LateReasonField = value;
                    this.RaisePropertyChanged("LateReason");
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
        public System.Nullable<System.DateTime> TZ_UserShiftTimeStamp {
            get {
                return this.TZ_UserShiftTimeStampField;
            }
            set {
                if ((this.TZ_UserShiftTimeStampField.Equals(value) != true)) {
                    this.TZ_UserShiftTimeStampField = value;
                    this.RaisePropertyChanged("TZ_UserShiftTimeStamp");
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
        public string UserId {
            get {
                return this.UserIdField;
            }
            set {
                if ((object.ReferenceEquals(this.UserIdField, value) != true)) {
                    this.UserIdField = value;
                    this.RaisePropertyChanged("UserId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UserShiftDate {
            get {
                return this.UserShiftDateField;
            }
            set {
                if ((this.UserShiftDateField.Equals(value) != true)) {
                    this.UserShiftDateField = value;
                    this.RaisePropertyChanged("UserShiftDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UserShiftTimeStamp {
            get {
                return this.UserShiftTimeStampField;
            }
            set {
                if ((this.UserShiftTimeStampField.Equals(value) != true)) {
                    this.UserShiftTimeStampField = value;
                    this.RaisePropertyChanged("UserShiftTimeStamp");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string timeInOut {
            get {
                return this.timeInOutField;
            }
            set {
                if ((object.ReferenceEquals(this.timeInOutField, value) != true)) {
                    this.timeInOutField = value;
                    this.RaisePropertyChanged("timeInOut");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long userShiftID {
            get {
                return this.userShiftIDField;
            }
            set {
                if ((this.userShiftIDField.Equals(value) != true)) {
                    this.userShiftIDField = value;
                    this.RaisePropertyChanged("userShiftID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long userShiftTimeStampAutoId {
            get {
                return this.userShiftTimeStampAutoIdField;
            }
            set {
                if ((this.userShiftTimeStampAutoIdField.Equals(value) != true)) {
                    this.userShiftTimeStampAutoIdField = value;
                    this.RaisePropertyChanged("userShiftTimeStampAutoId");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_LiveMemberData", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_LiveMemberData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int EventIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int GroupOrderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberProductinfoidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MembernameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProductTypeidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string STATUSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SessionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StatusIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] TemplateField;
        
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
        private int UseableDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UsedDaysField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ValidFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ValidToField;
        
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
        public int EventID {
            get {
                return this.EventIDField;
            }
            set {
                if ((this.EventIDField.Equals(value) != true)) {
                    this.EventIDField = value;
                    this.RaisePropertyChanged("EventID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GroupOrder {
            get {
                return this.GroupOrderField;
            }
            set {
                if ((this.GroupOrderField.Equals(value) != true)) {
                    this.GroupOrderField = value;
                    this.RaisePropertyChanged("GroupOrder");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MemberProductinfoid {
            get {
                return this.MemberProductinfoidField;
            }
            set {
                if ((this.MemberProductinfoidField.Equals(value) != true)) {
                    this.MemberProductinfoidField = value;
                    this.RaisePropertyChanged("MemberProductinfoid");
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
        public int ProductTypeid {
            get {
                return this.ProductTypeidField;
            }
            set {
                if ((this.ProductTypeidField.Equals(value) != true)) {
                    this.ProductTypeidField = value;
                    this.RaisePropertyChanged("ProductTypeid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string STATUS {
            get {
                return this.STATUSField;
            }
            set {
                if ((object.ReferenceEquals(this.STATUSField, value) != true)) {
                    this.STATUSField = value;
                    this.RaisePropertyChanged("STATUS");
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
        public int StatusId {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_ErrorLog", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_ErrorLog : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> Erlo_CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Erlo_ErrorMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Erlo_ExceptionCategoryField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Erlo_IdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Erlo_MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Erlo_SoftwareVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int Erlo_TenantIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> TZ_Erlo_CreatedDateField;
        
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
        public System.Nullable<System.DateTime> Erlo_CreatedDate {
            get {
                return this.Erlo_CreatedDateField;
            }
            set {
                if ((this.Erlo_CreatedDateField.Equals(value) != true)) {
                    this.Erlo_CreatedDateField = value;
                    this.RaisePropertyChanged("Erlo_CreatedDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Erlo_ErrorMessage {
            get {
                return this.Erlo_ErrorMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.Erlo_ErrorMessageField, value) != true)) {
                    this.Erlo_ErrorMessageField = value;
                    this.RaisePropertyChanged("Erlo_ErrorMessage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Erlo_ExceptionCategory {
            get {
                return this.Erlo_ExceptionCategoryField;
            }
            set {
                if ((object.ReferenceEquals(this.Erlo_ExceptionCategoryField, value) != true)) {
                    this.Erlo_ExceptionCategoryField = value;
                    this.RaisePropertyChanged("Erlo_ExceptionCategory");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Erlo_Id {
            get {
                return this.Erlo_IdField;
            }
            set {
                if ((this.Erlo_IdField.Equals(value) != true)) {
                    this.Erlo_IdField = value;
                    this.RaisePropertyChanged("Erlo_Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Erlo_MachineId {
            get {
                return this.Erlo_MachineIdField;
            }
            set {
                if ((this.Erlo_MachineIdField.Equals(value) != true)) {
                    this.Erlo_MachineIdField = value;
                    this.RaisePropertyChanged("Erlo_MachineId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Erlo_SoftwareVersion {
            get {
                return this.Erlo_SoftwareVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.Erlo_SoftwareVersionField, value) != true)) {
                    this.Erlo_SoftwareVersionField = value;
                    this.RaisePropertyChanged("Erlo_SoftwareVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Erlo_TenantId {
            get {
                return this.Erlo_TenantIdField;
            }
            set {
                if ((this.Erlo_TenantIdField.Equals(value) != true)) {
                    this.Erlo_TenantIdField = value;
                    this.RaisePropertyChanged("Erlo_TenantId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TZ_Erlo_CreatedDate {
            get {
                return this.TZ_Erlo_CreatedDateField;
            }
            set {
                if ((this.TZ_Erlo_CreatedDateField.Equals(value) != true)) {
                    this.TZ_Erlo_CreatedDateField = value;
                    this.RaisePropertyChanged("TZ_Erlo_CreatedDate");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Ac_PalmMatchingDetails", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class Ac_PalmMatchingDetails : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AutoIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> CreatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MatchingMemberNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MatchingMemberidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RecordTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TenantidField;
        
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
        public int AutoId {
            get {
                return this.AutoIdField;
            }
            set {
                if ((this.AutoIdField.Equals(value) != true)) {
                    this.AutoIdField = value;
                    this.RaisePropertyChanged("AutoId");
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
        public string MatchingMemberName {
            get {
                return this.MatchingMemberNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MatchingMemberNameField, value) != true)) {
                    this.MatchingMemberNameField = value;
                    this.RaisePropertyChanged("MatchingMemberName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MatchingMemberid {
            get {
                return this.MatchingMemberidField;
            }
            set {
                if ((this.MatchingMemberidField.Equals(value) != true)) {
                    this.MatchingMemberidField = value;
                    this.RaisePropertyChanged("MatchingMemberid");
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
