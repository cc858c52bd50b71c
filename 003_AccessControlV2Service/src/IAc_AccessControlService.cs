using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using AccessControl_V2_Service.Entities;

namespace AccessControl_V2_Service
{
    /// <summary>
    /// Contract of the service the kiosks sync with; operation and parameter names are the wire names of the
    /// kiosk proxy (002 AccessControlService).
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IAc_AccessControlServiceCallback), SessionMode = SessionMode.Required)]
    public interface IAc_AccessControlService
    {
        /// <summary>
        /// The contract requires a session and declares a callback, so it can only be hosted on a
        /// duplex, session-capable binding.
        /// </summary>
        [OperationContract]
        Ac_AuthMachineTenantConfig ConnectMachine(Ac_AuthMachineTenantConfig tenant);

        [OperationContract]
        string sendMessage(WPFEmailer emailobj);

        [OperationContract]
        List<MemberCommon> GetMemberSearchResult(int TenantId, string SearchBy, string SearchValue);

        [OperationContract]
        string[] GetServerTimeBytimeZone(int TenantId, int MachineId);

        [OperationContract]
        Ac_Sync Ac_Sync_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string TableName);

        [OperationContract]
        List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey);

        [OperationContract]
        List<MemberProduct_Freeze> Ac_MemberProduct_Freeze_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey);

        [OperationContract]
        List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey);

        /// <summary>
        /// WCF operation names must be unique, so the batch and other-club reads are separate names
        /// rather than overloads.
        /// </summary>
        [OperationContract]
        List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID);

        [OperationContract]
        List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey);

        [OperationContract]
        List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer_withOtherClub(int Tenantid, int OtherClubTenantId, int MachineId, string MachineKey, string MemberEnrollmentKey);

        [OperationContract]
        List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer_Batchwise(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID);

        [OperationContract]
        List<Ac_MemberTimeStamp> Ac_MemberTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Ac_UserTimeStamp> Ac_UserTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Ac_AuthMachineTenantConfig> Ac_AuthMachineTenantConfig_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<CountryMaster> CountryMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<StateMaster> StateMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<CityMaster> CityMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<AC_ReciprocityTenantGroup> Ac_ReciprocityTenantGroup_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Schedule> Schedule_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<ScheduleXref_Members> ScheduleXref_Members_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        /// <summary>
        /// This parameter's wire name is MachineKey1, unlike the other reads. Renaming it changes
        /// the message the proxy must send.
        /// </summary>
        [OperationContract]
        List<ScheduleXref_Users> ScheduleXref_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey1);

        [OperationContract]
        List<AC_Users> Ac_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string Enrollmentkey);

        [OperationContract]
        List<ShiftMaster> ShiftMaster_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Schedule_Purpose> Schedule_Purpose_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Schedule_Room> Schedule_Room_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Schedule_Users> Schedule_Users_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        string IsOverLapping(long ScheduleId, int UserId, DateTime StartDate, DateTime EndDate, bool IsSchedule);

        [OperationContract]
        List<Ac_UserShift> Ac_UserShift_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Ac_UserShiftTimeStamp> Ac_UserShiftTimeStamp_ReadFromServer(int Tenantid, int MachineId, string MachineKey);

        [OperationContract]
        List<Ac_LiveMemberData> Ac_LiveMemberData_ReadFromServer(int Tenantid, int MachineId, string MachineKey, string MemberEnrollmentKey, long EventID);

        /// <summary>
        /// One-way operations return void. The caller neither waits for a reply nor receives a
        /// fault, so failures while pushing to other machines never reach the sender.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SendDatatoAllRelatedMachines_ByUser();

        [OperationContract(IsOneWay = true)]
        void SendDatatoAllRelatedMachines(Ac_AuthMachineTenantConfig MachineConfig, bool SendToEventRaisor);

        [OperationContract(IsOneWay = true)]
        void Send_MemberTimeStampFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Ac_MemberTimeStamp> MemberTimeStamp);

        [OperationContract(IsOneWay = true)]
        void Send_MemberEnrollmentFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Ac_MemberEnrollment> MemberEnrollment);

        [OperationContract(IsOneWay = true)]
        void Send_AccessVerificationFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Ac_AccessVerification> AccessVerification);

        [OperationContract(IsOneWay = true)]
        void Send_MachineConfigFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig);

        [OperationContract(IsOneWay = true)]
        void Send_ScheduleFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<Schedule> Schedule);

        [OperationContract(IsOneWay = true)]
        void Send_ScheduleXref_MembersFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<ScheduleXref_Members> Xref_Members);

        [OperationContract(IsOneWay = true)]
        void Send_ScheduleXref_UsersFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<ScheduleXref_Users> Xref_Users);

        [OperationContract(IsOneWay = true)]
        void Send_AC_UsersFromServer(List<Ac_AuthMachineTenantConfig> MachineConfig, List<AC_Users> Users);

        /// <summary>
        /// A DataTable returned over WCF must have its TableName set, or serialization fails.
        /// </summary>
        [OperationContract]
        DataTable Get_IP_Host();

        [OperationContract]
        int AccessVerificationCustomerCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID);

        [OperationContract]
        int MemberEnrollmentCount_ReadFromServer(int Tenantid, int MachineId, string MemberEnrollmentKey, long EventID);

        /// <summary>
        /// Writes are request-reply and return an int, so the kiosk waits for each write and can
        /// inspect its result.
        /// </summary>
        [OperationContract]
        int Ac_MemberEnrollment_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_MemberEnrollment> oData);

        [OperationContract]
        int Ac_AccessVerification_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_AccessVerification> oData);

        [OperationContract]
        int Ac_MemberProduct_Freeze_WritetoServer(int TenantId, int MachineId, string MachineKey, List<MemberProduct_Freeze> oList);

        [OperationContract]
        int Ac_MemberTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_MemberTimeStamp> oData);

        [OperationContract]
        int Ac_UserTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_UserTimeStamp> oData);

        [OperationContract]
        int Ac_UserShift_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_UserShift> oData);

        [OperationContract]
        int Ac_UserShiftTimeStamp_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_UserShiftTimeStamp> oData);

        [OperationContract]
        int Ac_ErrorLog_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_ErrorLog> oData);

        [OperationContract]
        int Ac_PalmMatchingDetails_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Ac_PalmMatchingDetails> oData);

        [OperationContract]
        int Ac_AuthMachineTenantConfig_WritetoServer(int TenantId, int MachineId, string MachineKey, Ac_AuthMachineTenantConfig oData);

        [OperationContract]
        int Ac_Sync_WritetoServer(int TenantId, int MachineId, string MachineKey, Ac_Sync oData);

        [OperationContract]
        int AC_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, List<AC_Users> oData);

        [OperationContract]
        List<AppmtSuccessMsgList> Schedule_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Schedule> objSchedule, List<ScheduleXref_Users> objScheduleXref_Users, List<ScheduleXref_Members> objScheduleXref_Members);

        [OperationContract]
        string Schedule_Offline_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Schedule> objSchedule, List<ScheduleXref_Users> objScheduleXref_Users, List<ScheduleXref_Members> objScheduleXref_Members);

        [OperationContract]
        int ScheduleXref_Members_WritetoServer(int TenantId, int MachineId, string MachineKey, List<ScheduleXref_Members> oData);

        [OperationContract]
        int ScheduleXref_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, List<ScheduleXref_Users> oData);

        /// <summary>
        /// The reply is a nullable DateTime, so callers must handle null.
        /// </summary>
        [OperationContract]
        DateTime? Ac_UpdateProductFreezingMembership(int Tenantid, int MemberId, string MachineKey, int MemberProductInfoId, DateTime ServerDateTime);

        [OperationContract]
        int Ac_UpdateFutureinactiveMembership(int Tenantid, string MachineKey, int MemberId, int MemberProductInfoId, DateTime ValidFrom, DateTime ValidTo);

        [OperationContract]
        string IntimateAccessDeniedReasonToMember(List<InstantIntimationSent> instantIntimationSent);

        /// <summary>
        /// NewAppointmentStatus is a byte (0 to 255). MachineId is a string here, while most other
        /// operations take an int.
        /// </summary>
        [OperationContract]
        List<AppmtSuccessMsgList> class_memberstatus_update(long XREF_ScheduleId, byte NewAppointmentStatus, int MemberId, int TenantId, int LoggedInUser, string LoggedInUserName, string TrackMode, string MachineId, List<Schedule> objSchedules, List<ScheduleXref_Users> objXrefUsers, List<ScheduleXref_Members> objXrefMembers);

        /// <summary>
        /// currentdatetime is a DateTimeOffset, so the caller's UTC offset travels with it, unlike
        /// the plain DateTime parameters elsewhere.
        /// </summary>
        [OperationContract]
        List<AppmtSuccessMsgList> class_memberjoin(long scheduleid, long memberid, int loggedinuserid, string loggedinusername, DateTimeOffset currentdatetime, int classmemberstatusid);
    }

    /// <summary>
    /// Calls the service pushes to a connected kiosk.
    /// </summary>
    public interface IAc_AccessControlServiceCallback
    {
        /// <summary>
        /// Every callback is one-way, so the service does not wait for a kiosk to process what it
        /// pushes.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void UpdateMachineConnectedStatus(Ac_AuthMachineTenantConfig MachineDetails);

        [OperationContract(IsOneWay = true)]
        void Receive_MemberTimeStampFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, List<Ac_MemberTimeStamp> MemberTimeStamp);

        [OperationContract(IsOneWay = true)]
        void Receive_MemberEnrollmentFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, List<Ac_MemberEnrollment> MemberEnrollment);

        [OperationContract(IsOneWay = true)]
        void Receive_AccessVerificationFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, List<Ac_AccessVerification> AccessVerification);

        [OperationContract(IsOneWay = true)]
        void Receive_MachineDetailsFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails);

        [OperationContract(IsOneWay = true)]
        void Receive_UserFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, List<AC_Users> Users);

        [OperationContract(IsOneWay = true)]
        void Receive_ScheduleFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, List<Schedule> Schedule);
    }
}
