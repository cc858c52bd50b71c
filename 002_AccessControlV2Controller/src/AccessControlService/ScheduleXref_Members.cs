namespace AccessControl_V2_Controller.AccessControlService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScheduleXref_Members", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    [System.SerializableAttribute()]
    public partial class ScheduleXref_Members : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClassStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ClassSubIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClassSubtypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientRepField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ClientRepIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ClientXref_ScheduleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> EndDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long EventIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long IDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsLatestField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsRecurringField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<short> MAXCapacityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<short> MAXWaitListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MachineIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> MachineTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MachineTimeVerifiedbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MemberProductInfoIdField;
        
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
        private long ScheduleXref_MemberIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ServerTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SessionNatureField;
        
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
        private short TotalBookedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short TotalNoShowField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short TotalUsedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TrackModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short UnChargeablenoShowField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int UpdatedByField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UpdatedByNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UpdatedDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UsedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VerifiedCommentsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> VerifiedTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long Xref_ScheduleIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string vGuidField;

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
        public System.Nullable<int> ClassSubId {
            get {
                return this.ClassSubIdField;
            }
            set {
                if ((this.ClassSubIdField.Equals(value) != true)) {
                    this.ClassSubIdField = value;
                    this.RaisePropertyChanged("ClassSubId");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClassSubtype {
            get {
                return this.ClassSubtypeField;
            }
            set {
                if ((object.ReferenceEquals(this.ClassSubtypeField, value) != true)) {
                    this.ClassSubtypeField = value;
                    this.RaisePropertyChanged("ClassSubtype");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClientRep {
            get {
                return this.ClientRepField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientRepField, value) != true)) {
                    this.ClientRepField = value;
                    this.RaisePropertyChanged("ClientRep");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ClientRepId {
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
        public bool IsLatest {
            get {
                return this.IsLatestField;
            }
            set {
                if ((this.IsLatestField.Equals(value) != true)) {
                    this.IsLatestField = value;
                    this.RaisePropertyChanged("IsLatest");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsRecurring {
            get {
                return this.IsRecurringField;
            }
            set {
                if ((this.IsRecurringField.Equals(value) != true)) {
                    this.IsRecurringField = value;
                    this.RaisePropertyChanged("IsRecurring");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> MAXCapacity {
            get {
                return this.MAXCapacityField;
            }
            set {
                if ((this.MAXCapacityField.Equals(value) != true)) {
                    this.MAXCapacityField = value;
                    this.RaisePropertyChanged("MAXCapacity");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> MAXWaitList {
            get {
                return this.MAXWaitListField;
            }
            set {
                if ((this.MAXWaitListField.Equals(value) != true)) {
                    this.MAXWaitListField = value;
                    this.RaisePropertyChanged("MAXWaitList");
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
        public long ScheduleXref_MemberId {
            get {
                return this.ScheduleXref_MemberIdField;
            }
            set {
                if ((this.ScheduleXref_MemberIdField.Equals(value) != true)) {
                    this.ScheduleXref_MemberIdField = value;
                    this.RaisePropertyChanged("ScheduleXref_MemberId");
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
        public string SessionNature {
            get {
                return this.SessionNatureField;
            }
            set {
                if ((object.ReferenceEquals(this.SessionNatureField, value) != true)) {
                    this.SessionNatureField = value;
                    this.RaisePropertyChanged("SessionNature");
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
        public short TotalBooked {
            get {
                return this.TotalBookedField;
            }
            set {
                if ((this.TotalBookedField.Equals(value) != true)) {
                    this.TotalBookedField = value;
                    this.RaisePropertyChanged("TotalBooked");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public short TotalNoShow {
            get {
                return this.TotalNoShowField;
            }
            set {
                if ((this.TotalNoShowField.Equals(value) != true)) {
                    this.TotalNoShowField = value;
                    this.RaisePropertyChanged("TotalNoShow");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public short TotalUsed {
            get {
                return this.TotalUsedField;
            }
            set {
                if ((this.TotalUsedField.Equals(value) != true)) {
                    this.TotalUsedField = value;
                    this.RaisePropertyChanged("TotalUsed");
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
        public short UnChargeablenoShow {
            get {
                return this.UnChargeablenoShowField;
            }
            set {
                if ((this.UnChargeablenoShowField.Equals(value) != true)) {
                    this.UnChargeablenoShowField = value;
                    this.RaisePropertyChanged("UnChargeablenoShow");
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
        public string UpdatedByName {
            get {
                return this.UpdatedByNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UpdatedByNameField, value) != true)) {
                    this.UpdatedByNameField = value;
                    this.RaisePropertyChanged("UpdatedByName");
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string vGuid {
            get {
                return this.vGuidField;
            }
            set {
                if ((object.ReferenceEquals(this.vGuidField, value) != true)) {
                    this.vGuidField = value;
                    this.RaisePropertyChanged("vGuid");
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
