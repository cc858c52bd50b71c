namespace AccessControl_V2_Controller.AccessControlService {
    using System.Data;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AccessControlService.IAc_AccessControlService", CallbackContract=typeof(AccessControl_V2_Controller.AccessControlService.IAc_AccessControlServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IAc_AccessControlService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/ConnectMachine", ReplyAction="http://tempuri.org/IAc_AccessControlService/ConnectMachineResponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig ConnectMachine(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig tenant);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/sendMessage", ReplyAction="http://tempuri.org/IAc_AccessControlService/sendMessageResponse")]
        string sendMessage(AccessControl_V2_Controller.AccessControlService.WPFEmailer emailobj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/GetMemberSearchResult", ReplyAction="http://tempuri.org/IAc_AccessControlService/GetMemberSearchResultResponse")]
        AccessControl_V2_Controller.AccessControlService.MemberCommon[] GetMemberSearchResult(int TenantId, string SearchBy, string SearchValue);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/GetServerTimeBytimeZone", ReplyAction="http://tempuri.org/IAc_AccessControlService/GetServerTimeBytimeZoneResponse")]
        string[] GetServerTimeBytimeZone(int TenantId, int MachineId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_Sync_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_Sync_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_Sync Ac_Sync_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string TableName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] Ac_AccessVerification_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberProduct_Freeze_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberProduct_Freeze_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.MemberProduct_Freeze[] Ac_MemberProduct_Freeze_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_ReadFromServer_withOt" +
            "herClub", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_ReadFromServer_withOtherClubRespo" +
            "nse")]
        AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] Ac_AccessVerification_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_ReadFromServer_Ba" +
            "tchwise", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_ReadFromServer_BatchwiseRes" +
            "ponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] Ac_AccessVerification_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_ReadFromServerRespons" +
            "e")]
        AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] Ac_MemberEnrollment_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_ReadFromServer_withO" +
            "therClub", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_ReadFromServer_withOtherClubR" +
            "esponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] Ac_MemberEnrollment_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_ReadFromServer_Bat" +
            "chwise", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_ReadFromServer_Batchwise" +
            "Response")]
        AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] Ac_MemberEnrollment_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberTimeStamp_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberTimeStamp_ReadFromServerRespo" +
            "nse")]
        AccessControl_V2_Controller.AccessControlService.Ac_MemberTimeStamp[] Ac_MemberTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UserTimeStamp_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UserTimeStamp_ReadFromServerRespons" +
            "e")]
        AccessControl_V2_Controller.AccessControlService.Ac_UserTimeStamp[] Ac_UserTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_AuthMachineTenantConfig_ReadFromServ" +
            "er", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_AuthMachineTenantConfig_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] Ac_AuthMachineTenantConfig_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/CountryMaster_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/CountryMaster_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.CountryMaster[] CountryMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/StateMaster_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/StateMaster_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.StateMaster[] StateMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/CityMaster_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/CityMaster_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.CityMaster[] CityMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_ReciprocityTenantGroup_ReadFromServe" +
            "r", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_ReciprocityTenantGroup_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.AC_ReciprocityTenantGroup[] Ac_ReciprocityTenantGroup_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Schedule_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Schedule_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Schedule[] Schedule_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Members_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Members_ReadFromServerResp" +
            "onse")]
        AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] ScheduleXref_Members_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Users_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Users_ReadFromServerRespo" +
            "nse")]
        AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] ScheduleXref_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_Users_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_Users_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.AC_Users[] Ac_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string Enrollmentkey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/ShiftMaster_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/ShiftMaster_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.ShiftMaster[] ShiftMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Schedule_Purpose_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Schedule_Purpose_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Schedule_Purpose[] Schedule_Purpose_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Schedule_Room_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Schedule_Room_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Schedule_Room[] Schedule_Room_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Schedule_Users_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Schedule_Users_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Schedule_Users[] Schedule_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/IsOverLapping", ReplyAction="http://tempuri.org/IAc_AccessControlService/IsOverLappingResponse")]
        string IsOverLapping(long ScheduleId, int UserId, System.DateTime StartDate, System.DateTime EndDate, bool IsSchedule);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UserShift_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UserShift_ReadFromServerResponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_UserShift[] Ac_UserShift_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UserShiftTimeStamp_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UserShiftTimeStamp_ReadFromServerRe" +
            "sponse")]
        AccessControl_V2_Controller.AccessControlService.Ac_UserShiftTimeStamp[] Ac_UserShiftTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_LiveMemberData_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_LiveMemberData_ReadFromServerRespo" +
            "nse")]
        AccessControl_V2_Controller.AccessControlService.Ac_LiveMemberData[] Ac_LiveMemberData_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/SendDatatoAllRelatedMachines_ByU" +
            "ser")]
        void SendDatatoAllRelatedMachines_ByUser();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/SendDatatoAllRelatedMachines")]
        void SendDatatoAllRelatedMachines(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineConfig, bool SendToEventRaisor);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_MemberTimeStampFromServer" +
            "")]
        void Send_MemberTimeStampFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Ac_MemberTimeStamp[] MemberTimeStamp);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_MemberEnrollmentFromServe" +
            "r")]
        void Send_MemberEnrollmentFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] MemberEnrollment);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_AccessVerificationFrom" +
            "Server")]
        void Send_AccessVerificationFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] AccessVerification);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_MachineConfigFromServer" +
            "")]
        void Send_MachineConfigFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_ScheduleFromServer")]
        void Send_ScheduleFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.Schedule[] Schedule);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_ScheduleXref_MembersFr" +
            "omServer")]
        void Send_ScheduleXref_MembersFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] Xref_Members);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_ScheduleXref_UsersFrom" +
            "Server")]
        void Send_ScheduleXref_UsersFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] Xref_Users);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Send_AC_UsersFromServer")]
        void Send_AC_UsersFromServer(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig[] MachineConfig, AccessControl_V2_Controller.AccessControlService.AC_Users[] Users);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Get_IP_Host", ReplyAction="http://tempuri.org/IAc_AccessControlService/Get_IP_HostResponse")]
        System.Data.DataTable Get_IP_Host();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/AccessVerificationCustomerCount_ReadFrom" +
            "Server", ReplyAction="http://tempuri.org/IAc_AccessControlService/AccessVerificationCustomerCount_ReadFromServerRe" +
            "sponse")]
        int AccessVerificationCustomerCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/MemberEnrollmentCount_ReadFromServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/MemberEnrollmentCount_ReadFromServerRe" +
            "sponse")]
        int MemberEnrollmentCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberEnrollment_WritetoServerResp" +
            "onse")]
        int Ac_MemberEnrollment_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_AccessVerification_WritetoServerR" +
            "esponse")]
        int Ac_AccessVerification_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberProduct_Freeze_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberProduct_Freeze_WritetoSer" +
            "verResponse")]
        int Ac_MemberProduct_Freeze_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.MemberProduct_Freeze[] oList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_MemberTimeStamp_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_MemberTimeStamp_WritetoServerRe" +
            "sponse")]
        int Ac_MemberTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_MemberTimeStamp[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UserTimeStamp_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UserTimeStamp_WritetoServerRes" +
            "ponse")]
        int Ac_UserTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_UserTimeStamp[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UserShift_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UserShift_WritetoServerResponse" +
            "")]
        int Ac_UserShift_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_UserShift[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UserShiftTimeStamp_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UserShiftTimeStamp_WritetoServe" +
            "rResponse")]
        int Ac_UserShiftTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_UserShiftTimeStamp[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_ErrorLog_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_ErrorLog_WritetoServerResponse")]
        int Ac_ErrorLog_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_ErrorLog[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_PalmMatchingDetails_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_PalmMatchingDetails_WritetoSer" +
            "verResponse")]
        int Ac_PalmMatchingDetails_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_PalmMatchingDetails[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_AuthMachineTenantConfig_WritetoServe" +
            "r", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_AuthMachineTenantConfig_WritetoServerResponse")]
        int Ac_AuthMachineTenantConfig_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_Sync_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_Sync_WritetoServerResponse")]
        int Ac_Sync_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Ac_Sync oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/AC_Users_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/AC_Users_WritetoServerResponse")]
        int AC_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.AC_Users[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Schedule_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Schedule_WritetoServerResponse")]
        AccessControl_V2_Controller.AccessControlService.AppmtSuccessMsgList[] Schedule_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Schedule[] objSchedule, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] objScheduleXref_Users, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] objScheduleXref_Members);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Schedule_Offline_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/Schedule_Offline_WritetoServerRespons" +
            "e")]
        string Schedule_Offline_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.Schedule[] objSchedule, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] objScheduleXref_Users, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] objScheduleXref_Members);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Members_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Members_WritetoServerRe" +
            "sponse")]
        int ScheduleXref_Members_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Users_WritetoServer", ReplyAction="http://tempuri.org/IAc_AccessControlService/ScheduleXref_Users_WritetoServerRes" +
            "ponse")]
        int ScheduleXref_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] oData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UpdateProductFreezingMembership", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UpdateProductFreezingMembershipR" +
            "esponse")]
        System.Nullable<System.DateTime> Ac_UpdateProductFreezingMembership(int Tenantid, int MemberId, string MachineKey, int MemberProductInfoId, System.DateTime ServerDateTime);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/Ac_UpdateFutureinactiveMembership", ReplyAction="http://tempuri.org/IAc_AccessControlService/Ac_UpdateFutureinactiveMembershipRespo" +
            "nse")]
        int Ac_UpdateFutureinactiveMembership(int Tenantid, string MachineKey, int MemberId, int MemberProductInfoId, System.DateTime ValidFrom, System.DateTime ValidTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/IntimateAccessDeniedReasonToMember", ReplyAction="http://tempuri.org/IAc_AccessControlService/IntimateAccessDeniedReasonToMemberRe" +
            "sponse")]
        string IntimateAccessDeniedReasonToMember(AccessControl_V2_Controller.AccessControlService.InstantIntimationSent[] instantIntimationSent);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/class_memberstatus_update", ReplyAction="http://tempuri.org/IAc_AccessControlService/class_memberstatus_updateRespo" +
            "nse")]
        AccessControl_V2_Controller.AccessControlService.AppmtSuccessMsgList[] class_memberstatus_update(long XREF_ScheduleId, byte NewAppointmentStatus, int MemberId, int TenantId, int LoggedInUser, string LoggedInUserName, string TrackMode, string MachineId, AccessControl_V2_Controller.AccessControlService.Schedule[] objSchedules, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Users[] objXrefUsers, AccessControl_V2_Controller.AccessControlService.ScheduleXref_Members[] objXrefMembers);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAc_AccessControlService/class_memberjoin", ReplyAction="http://tempuri.org/IAc_AccessControlService/class_memberjoinResponse")]
        AccessControl_V2_Controller.AccessControlService.AppmtSuccessMsgList[] class_memberjoin(long scheduleid, long memberid, int loggedinuserid, string loggedinusername, System.DateTimeOffset currentdatetime, int classmemberstatusid);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IAc_AccessControlServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/UpdateMachineConnectedStatus" +
            "")]
        void UpdateMachineConnectedStatus(AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineDetails);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Receive_MemberTimeStampFrom" +
            "Server")]
        void Receive_MemberTimeStampFromServer(string otherinfo, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineDetails, AccessControl_V2_Controller.AccessControlService.Ac_MemberTimeStamp[] MemberTimeStamp);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Receive_MemberEnrollmentFromS" +
            "erver")]
        void Receive_MemberEnrollmentFromServer(string otherinfo, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineDetails, AccessControl_V2_Controller.AccessControlService.Ac_MemberEnrollment[] MemberEnrollment);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Receive_AccessVerificationFro" +
            "mServer")]
        void Receive_AccessVerificationFromServer(string otherinfo, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineDetails, AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification[] AccessVerification);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Receive_MachineDetailsFromServe" +
            "r")]
        void Receive_MachineDetailsFromServer(string otherinfo, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineDetails);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Receive_UserFromServer")]
        void Receive_UserFromServer(string otherinfo, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineDetails, AccessControl_V2_Controller.AccessControlService.AC_Users[] Users);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAc_AccessControlService/Receive_ScheduleFromServer")]
        void Receive_ScheduleFromServer(string otherinfo, AccessControl_V2_Controller.AccessControlService.Ac_AuthMachineTenantConfig MachineDetails, AccessControl_V2_Controller.AccessControlService.Schedule[] Schedule);
    }
}
