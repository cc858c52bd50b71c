using System.Collections.Generic;
using System.ServiceModel;
using AccessControl_V2_Controller.AccessControlService;

namespace AccessControlServiceTests
{
    /// <summary>
    /// A kiosk's callback end: records the pushes it receives.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class Recorder : IAc_AccessControlServiceCallback
    {
        /// <summary>
        /// Callbacks run without a synchronization context, so pushes can arrive on several threads
        /// at once; every add takes a lock on this list.
        /// </summary>
        public readonly List<string> Received = new List<string>();

        /// <summary>
        /// Each entry is the callback's name and the machine key it carried, e.g. "User:" plus the
        /// key. Tests compare the whole list in arrival order.
        /// </summary>
        private void Add(string name, Ac_AuthMachineTenantConfig machine) { lock (Received) Received.Add(name + ":" + machine.MachineKey); }
        public void UpdateMachineConnectedStatus(Ac_AuthMachineTenantConfig MachineDetails) { Add("UpdateMachineConnectedStatus", MachineDetails); }
        public void Receive_MemberTimeStampFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Ac_MemberTimeStamp[] MemberTimeStamp) { Add("MemberTimeStamp", MachineDetails); }
        public void Receive_MemberEnrollmentFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Ac_MemberEnrollment[] MemberEnrollment) { Add("MemberEnrollment", MachineDetails); }
        public void Receive_AccessVerificationFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Ac_AccessVerification[] AccessVerification) { Add("AccessVerification", MachineDetails); }
        public void Receive_MachineDetailsFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails) { Add("MachineDetails", MachineDetails); }
        public void Receive_UserFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, AC_Users[] Users) { Add("User", MachineDetails); }
        public void Receive_ScheduleFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Schedule[] Schedule) { Add("Schedule", MachineDetails); }
    }
}
