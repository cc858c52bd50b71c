namespace AccessControl_V2_Controller.AccessControlService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AppmtSuccessMsgList", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    public partial class AppmtSuccessMsgList : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ClientXref_ScheduleIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ScheduleXref_MemberAutoIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long ScheduleXref_UserAutoIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string StatusMessageField;
        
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
        public long ScheduleXref_MemberAutoId {
            get {
                return this.ScheduleXref_MemberAutoIdField;
            }
            set {
                if ((this.ScheduleXref_MemberAutoIdField.Equals(value) != true)) {
                    this.ScheduleXref_MemberAutoIdField = value;
                    this.RaisePropertyChanged("ScheduleXref_MemberAutoId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ScheduleXref_UserAutoId {
            get {
                return this.ScheduleXref_UserAutoIdField;
            }
            set {
                if ((this.ScheduleXref_UserAutoIdField.Equals(value) != true)) {
                    this.ScheduleXref_UserAutoIdField = value;
                    this.RaisePropertyChanged("ScheduleXref_UserAutoId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StatusMessage {
            get {
                return this.StatusMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.StatusMessageField, value) != true)) {
                    this.StatusMessageField = value;
                    this.RaisePropertyChanged("StatusMessage");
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InstantIntimationSent", Namespace="http://schemas.datacontract.org/2004/07/AccessControl_V2_Service.Entities")]
    public partial class InstantIntimationSent : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DeniedReasonField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long InstantIntimationSentIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MemberNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> SyncDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TenantNameField;
        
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
        public string DeniedReason {
            get {
                return this.DeniedReasonField;
            }
            set {
                if ((object.ReferenceEquals(this.DeniedReasonField, value) != true)) {
                    this.DeniedReasonField = value;
                    this.RaisePropertyChanged("DeniedReason");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long InstantIntimationSentId {
            get {
                return this.InstantIntimationSentIdField;
            }
            set {
                if ((this.InstantIntimationSentIdField.Equals(value) != true)) {
                    this.InstantIntimationSentIdField = value;
                    this.RaisePropertyChanged("InstantIntimationSentId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MemberID {
            get {
                return this.MemberIDField;
            }
            set {
                if ((object.ReferenceEquals(this.MemberIDField, value) != true)) {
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
        public string ProductType {
            get {
                return this.ProductTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductTypeField, value) != true)) {
                    this.ProductTypeField = value;
                    this.RaisePropertyChanged("ProductType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> SyncDate {
            get {
                return this.SyncDateField;
            }
            set {
                if ((this.SyncDateField.Equals(value) != true)) {
                    this.SyncDateField = value;
                    this.RaisePropertyChanged("SyncDate");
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace AccessControl_V2_Controller.AccessControlService {
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class Ac_AccessControlServiceClient : System.ServiceModel.DuplexClientBase<AccessControl_V2_Controller.AccessControlService.IAc_AccessControlService>, AccessControl_V2_Controller.AccessControlService.IAc_AccessControlService {
        
        public Ac_AccessControlServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public Ac_AccessControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public Ac_AccessControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public Ac_AccessControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public Ac_AccessControlServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig ConnectMachine(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig tenant) {
            return base.Channel.ConnectMachine(tenant);
        }
        
        public string sendMessage(AccessControl_V2_Controller.AccessControlService.WPFEmailer emailobj) {
            return base.Channel.sendMessage(emailobj);
        }
        
        public AccessControl_V2_Controller.AccessControlService.MemberCommon[] GetMemberSearchResult(int TenantId, string SearchBy, string SearchValue) {
            return base.Channel.GetMemberSearchResult(TenantId, SearchBy, SearchValue);
        }
        
        public string[] GetServerTimeBytimeZone(int TenantId, int MachineId) {
            return base.Channel.GetServerTimeBytimeZone(TenantId, MachineId);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_Sync Ac_Sync_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string TableName) {
            return base.Channel.Ac_Sync_ReadFromServer(Tenantid, MachineId, MachineKey, TableName);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] Ac_AccessVerification_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey) {
            return base.Channel.Ac_AccessVerification_ReadFromServer(Tenantid, MachineId, MachineKey, MemberEnrollmentKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.MemberProduct_Freeze[] Ac_MemberProduct_Freeze_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey) {
            return base.Channel.Ac_MemberProduct_Freeze_ReadFromServer(Tenantid, MachineId, MachineKey, MemberEnrollmentKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] Ac_AccessVerification_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey) {
            return base.Channel.Ac_AccessVerification_ReadFromServer_withOtherClub(Tenantid, OtherClubTenantId, MachineId, MachineKey, MemberEnrollmentKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] Ac_AccessVerification_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID) {
            return base.Channel.Ac_AccessVerification_ReadFromServer_Batchwise(Tenantid, MachineId, MachineKey, MemberEnrollmentKey, EventID);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] Ac_MemberEnrollment_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey) {
            return base.Channel.Ac_MemberEnrollment_ReadFromServer(Tenantid, MachineId, MachineKey, MemberEnrollmentKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] Ac_MemberEnrollment_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey) {
            return base.Channel.Ac_MemberEnrollment_ReadFromServer_withOtherClub(Tenantid, OtherClubTenantId, MachineId, MachineKey, MemberEnrollmentKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] Ac_MemberEnrollment_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID) {
            return base.Channel.Ac_MemberEnrollment_ReadFromServer_Batchwise(Tenantid, MachineId, MachineKey, MemberEnrollmentKey, EventID);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_MemberTimeStamp[] Ac_MemberTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Ac_MemberTimeStamp_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_UserTimeStamp[] Ac_UserTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Ac_UserTimeStamp_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] Ac_AuthMachineTenantConfig_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Ac_AuthMachineTenantConfig_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.CountryMaster[] CountryMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.CountryMaster_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.StateMaster[] StateMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.StateMaster_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.CityMaster[] CityMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.CityMaster_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.AC_ReciprocityTenantGroup[] Ac_ReciprocityTenantGroup_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Ac_ReciprocityTenantGroup_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Schedule[] Schedule_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Schedule_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] ScheduleXref_Members_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.ScheduleXref_Members_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] ScheduleXref_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey1) {
            return base.Channel.ScheduleXref_Users_ReadFromServer(Tenantid, MachineId, MachineKey1);
        }
        
        public AccessControl_V2_Controller.AccessControlService.AC_Users[] Ac_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string Enrollmentkey) {
            return base.Channel.Ac_Users_ReadFromServer(Tenantid, MachineId, MachineKey, Enrollmentkey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.ShiftMaster[] ShiftMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.ShiftMaster_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Schedule_Purpose[] Schedule_Purpose_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Schedule_Purpose_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Schedule_Room[] Schedule_Room_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Schedule_Room_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Schedule_Users[] Schedule_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Schedule_Users_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public string IsOverLapping(long ScheduleId, int UserId, System.DateTime StartDate, System.DateTime EndDate, bool IsSchedule) {
            return base.Channel.IsOverLapping(ScheduleId, UserId, StartDate, EndDate, IsSchedule);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_UserShift[] Ac_UserShift_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Ac_UserShift_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_UserShiftTimeStamp[] Ac_UserShiftTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey) {
            return base.Channel.Ac_UserShiftTimeStamp_ReadFromServer(Tenantid, MachineId, MachineKey);
        }
        
        public AccessControl_V2_Controller.AccessControlService.Ac_LiveMemberData[] Ac_LiveMemberData_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID) {
            return base.Channel.Ac_LiveMemberData_ReadFromServer(Tenantid, MachineId, MachineKey, MemberEnrollmentKey, EventID);
        }
        
        public void SendDatatoAllRelatedMachines_ByUser() {
            base.Channel.SendDatatoAllRelatedMachines_ByUser();
        }
        
        public void SendDatatoAllRelatedMachines(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineConfig, bool SendToEventRaisor) {
            base.Channel.SendDatatoAllRelatedMachines(MachineConfig, SendToEventRaisor);
        }
        
        public void Send_MemberTimeStampFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Ac_MemberTimeStamp[] MemberTimeStamp) {
            base.Channel.Send_MemberTimeStampFromServer(MachineConfig, MemberTimeStamp);
        }
        
        public void Send_MemberEnrollmentFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] MemberEnrollment) {
            base.Channel.Send_MemberEnrollmentFromServer(MachineConfig, MemberEnrollment);
        }
        
        public void Send_AccessVerificationFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] AccessVerification) {
            base.Channel.Send_AccessVerificationFromServer(MachineConfig, AccessVerification);
        }
        
        public void Send_MachineConfigFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig) {
            base.Channel.Send_MachineConfigFromServer(MachineConfig);
        }
        
        public void Send_ScheduleFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Schedule[] Schedule) {
            base.Channel.Send_ScheduleFromServer(MachineConfig, Schedule);
        }
        
        public void Send_ScheduleXref_MembersFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] Xref_Members) {
            base.Channel.Send_ScheduleXref_MembersFromServer(MachineConfig, Xref_Members);
        }
        
        public void Send_ScheduleXref_UsersFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] Xref_Users) {
            base.Channel.Send_ScheduleXref_UsersFromServer(MachineConfig, Xref_Users);
        }
        
        public void Send_AC_UsersFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.AC_Users[] Users) {
            base.Channel.Send_AC_UsersFromServer(MachineConfig, Users);
        }
        
        public System.Data.DataTable Get_IP_Host() {
            return base.Channel.Get_IP_Host();
        }
        
        public int AccessVerificationCustomerCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID) {
            return base.Channel.AccessVerificationCustomerCount_ReadFromServer(Tenantid, MachineId, MemberEnrollmentKey, EventID);
        }
        
        public int MemberEnrollmentCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID) {
            return base.Channel.MemberEnrollmentCount_ReadFromServer(Tenantid, MachineId, MemberEnrollmentKey, EventID);
        }
        
        public int Ac_MemberEnrollment_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] oData) {
            return base.Channel.Ac_MemberEnrollment_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_AccessVerification_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] oData) {
            return base.Channel.Ac_AccessVerification_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_MemberProduct_Freeze_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.MemberProduct_Freeze[] oList) {
            return base.Channel.Ac_MemberProduct_Freeze_WritetoServer(TenantId, MachineId, MachineKey, oList);
        }
        
        public int Ac_MemberTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_MemberTimeStamp[] oData) {
            return base.Channel.Ac_MemberTimeStamp_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_UserTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_UserTimeStamp[] oData) {
            return base.Channel.Ac_UserTimeStamp_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_UserShift_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_UserShift[] oData) {
            return base.Channel.Ac_UserShift_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_UserShiftTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_UserShiftTimeStamp[] oData) {
            return base.Channel.Ac_UserShiftTimeStamp_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_ErrorLog_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_ErrorLog[] oData) {
            return base.Channel.Ac_ErrorLog_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_PalmMatchingDetails_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_PalmMatchingDetails[] oData) {
            return base.Channel.Ac_PalmMatchingDetails_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_AuthMachineTenantConfig_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig oData) {
            return base.Channel.Ac_AuthMachineTenantConfig_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int Ac_Sync_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_Sync oData) {
            return base.Channel.Ac_Sync_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int AC_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.AC_Users[] oData) {
            return base.Channel.AC_Users_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public AccessControl_V2_Controller.AccessControlService.AppmtSuccessMsgList[] Schedule_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Schedule[] objSchedule, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] objScheduleXref_Users, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] objScheduleXref_Members) {
            return base.Channel.Schedule_WritetoServer(TenantId, MachineId, MachineKey, objSchedule, objScheduleXref_Users, objScheduleXref_Members);
        }
        
        public string Schedule_Offline_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Schedule[] objSchedule, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] objScheduleXref_Users, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] objScheduleXref_Members) {
            return base.Channel.Schedule_Offline_WritetoServer(TenantId, MachineId, MachineKey, objSchedule, objScheduleXref_Users, objScheduleXref_Members);
        }
        
        public int ScheduleXref_Members_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] oData) {
            return base.Channel.ScheduleXref_Members_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public int ScheduleXref_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] oData) {
            return base.Channel.ScheduleXref_Users_WritetoServer(TenantId, MachineId, MachineKey, oData);
        }
        
        public System.Nullable<System.DateTime> Ac_UpdateProductFreezingMembership(int Tenantid, int MemberId, string MachineKey, int MemberProductInfoId, System.DateTime ServerDateTime) {
            return base.Channel.Ac_UpdateProductFreezingMembership(Tenantid, MemberId, MachineKey, MemberProductInfoId, ServerDateTime);
        }
        
        public int Ac_UpdateFutureinactiveMembership(int Tenantid, string MachineKey, int MemberId, int MemberProductInfoId, System.DateTime ValidFrom, System.DateTime ValidTo) {
            return base.Channel.Ac_UpdateFutureinactiveMembership(Tenantid, MachineKey, MemberId, MemberProductInfoId, ValidFrom, ValidTo);
        }
        
        public string IntimateAccessDeniedReasonToMember(AccessControl_V2_Controller.AccessControlService.InstantIntimationSent[] instantIntimationSent) {
            return base.Channel.IntimateAccessDeniedReasonToMember(instantIntimationSent);
        }
        
        public AccessControl_V2_Controller.AccessControlService.AppmtSuccessMsgList[] class_memberstatus_update(long XREF_ScheduleId, byte NewAppointmentStatus, int MemberId, int TenantId, int LoggedInUser, string LoggedInUserName, string TrackMode, string MachineId, AccessControl_V2_Controller.AccessControlService.Schedule[] objSchedules, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] objXrefUsers, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] objXrefMembers) {
            return base.Channel.class_memberstatus_update(XREF_ScheduleId, NewAppointmentStatus, MemberId, TenantId, LoggedInUser, LoggedInUserName, TrackMode, MachineId, objSchedules, objXrefUsers, objXrefMembers);
        }
        
        public AccessControl_V2_Controller.AccessControlService.AppmtSuccessMsgList[] class_memberjoin(long scheduleid, long memberid, int loggedinuserid, string loggedinusername, System.DateTimeOffset currentdatetime, int classmemberstatusid) {
            return base.Channel.class_memberjoin(scheduleid, memberid, loggedinuserid, loggedinusername, currentdatetime, classmemberstatusid);
        }
    }
}
