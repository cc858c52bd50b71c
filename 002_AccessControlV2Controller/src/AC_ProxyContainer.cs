/*
 * Connects this access-control machine to a WCF duplex service. AC_ProxyContainer is obtained
 * through GetInstance. Most service methods build a new client with Windows credentials read once
 * when the instance is created, open it, make one call, and then close it, aborting it when the
 * call fails; failures mostly come back as null, empty, zero or false. Local reads and writes all
 * go through one AccessControl_V2_Wrapper, so most sync work is a service read followed by a local
 * write, or the reverse. Subsequent_Sync runs a full cycle: it checks a shared sync-progress
 * record and an in-process flag, reads connected devices, calls Ac_SyncAll to move each table in a
 * fixed order with per-table markers recorded by SyncWriteToServer, writes back to devices and
 * raises SubsequentSync_Complete. The *InThread methods pass a call's result to the matching
 * event, and the Receive_* methods are callbacks that reach this object through the
 * InstanceContext each client is built on.
 */
using System;
using System.Windows.Forms;
using System.ServiceModel;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Security;
using System.Security.Principal;
using System.Reflection;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Configuration;
using System.Threading;
using AuthCrend;
using System.Linq;
using Access;



namespace AccessControl_V2_Controller
{
    // Proxy ContainerClass Declaration
    public class AC_ProxyContainer : IAc_AccessControlServiceCallback
    {
        #region
        /// <summary>
        /// The domain placed on the Windows credential of every client built in this class. Each
        /// method applies it right after creating its client, together with userName and pass.
        /// </summary>
        private string domainName = "DOMAIN_ID - SERVICE_NAME";
        /// <summary>
        /// Set once, when the field initializers run for the single instance, from
        /// AuthCrend.Credintialsinfo.ToNUSecure(). Every client built afterwards gets this value as
        /// its credential user name, so a later change at that source only reaches a newly
        /// constructed AC_ProxyContainer.
        /// </summary>
        private string userName = AuthCrend.Credintialsinfo.ToNUSecure();
        /// <summary>
        /// A SecureString from AuthCrend.Credintialsinfo.ToPSecure(), also read once at
        /// construction. Each method assigns it as the SecurePassword of the client it builds.
        /// </summary>
        private SecureString pass = AuthCrend.Credintialsinfo.ToPSecure();
        /// <summary>
        /// The shared client slot. Most methods overwrite it with a freshly built client before
        /// calling the service, so after calls on several threads it holds whichever client was
        /// assigned last. IsConnected, createProxy and the Receive_* callbacks read this field
        /// rather than building their own client, while Ac_SyncAll and Ac_SyncMemberUser build a
        /// local client instead.
        /// </summary>
        private Ac_AccessControlServiceClient proxy; // Proxy Generation
        /// <summary>
        /// The one local-data gateway for the whole class. Every *_ReadFromClient, *_WritetoClient
        /// and *_MarkSync call, InsertErrorlog and the shared sync-progress record all go through
        /// this instance, so it lives as long as the singleton.
        /// </summary>
        private AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();

        public string servicestatus;

        /// <summary>
        /// Holds the instance handed out by GetInstance. It stays null until the first call.
        /// </summary>
        private static AC_ProxyContainer singleton = null; // Private singleton declaration

        private static readonly object singletonLock = new object(); // Lock for Thread safety 7/8/11 -- Rev1.1.

        #region "singleton declaration"

        /// <summary>
        /// Creates the shared instance lazily. The null test and the construction both run inside
        /// singletonLock, so two threads calling at the same moment cannot each build an instance.
        /// The lock is also taken on every later call, after the instance exists.
        /// </summary>
        public static AC_ProxyContainer GetInstance()
        {
            lock (singletonLock) // Thread Safe -- Rev1.1.
            {
                if (singleton == null)
                {
                    singleton = new AC_ProxyContainer();
                }
                return singleton;
            }
        }
        #endregion

        #endregion

        #region PublicFunctions

        //Delegate and events to achieve the asynchronous call --Rev1.1 (03/08/2011) 
        public delegate void SubsequentSync_EventHandler(string message);
        /// <summary>
        /// Raised by Subsequent_Sync at the end of a run. The message is Ac_SyncAll's result, or
        /// the device status code that replaces it. Handlers run synchronously on the thread that
        /// ran the sync.
        /// </summary>
        public event SubsequentSync_EventHandler SubsequentSync_Complete;

        public delegate void SubsequentMemberUserSync_EventHandler(string message);
        /// <summary>
        /// Raised by SubsequentMemberUser_Sync with the message returned by Ac_SyncMemberUser. The
        /// message is empty when no stage returned early.
        /// </summary>
        public event SubsequentMemberUserSync_EventHandler SubsequentMemberUserSync_Complete;

        // Rev1.1_Ended -- 09/08/2011

        public delegate void EventHandlerMemberSearchResult(List<MemberCommon> lstmembercommon);
        /// <summary>
        /// Raised by GetMemberSearchResultInThread. The list it carries is never null; it is empty
        /// both when nothing matched and when the call failed.
        /// </summary>
        public event EventHandlerMemberSearchResult MemberSearchResultComplete;

        public delegate void EventHandlerMemberenrollment(List<Ac_MemberEnrollment> lstmemberenrollment);
        /// <summary>
        /// Raised by Ac_MemberEnrollment_ReadFromServerInThread with the four-argument overload's
        /// result. That result is null when the call failed or the service answered null.
        /// </summary>
        public event EventHandlerMemberenrollment MemberenrollmentComplete;

        public delegate void EventHandlerIsOverlapping(string message);
        /// <summary>
        /// Raised by IsOverlappingInThread with the service's overlap text, or an empty string when
        /// the call threw.
        /// </summary>
        public event EventHandlerIsOverlapping IsOverlappingComplete;

        public delegate void EventHandlerConnectMachine(Ac_AuthMachineTenantConfig omachineTenantConfig);//Start for THREADING - 06/01/2012 
        /// <summary>
        /// Raised by ConnectMachineInThread with the configuration returned by ConnectMachine, or
        /// null when connecting failed.
        /// </summary>
        public event EventHandlerConnectMachine ConnectMachineComplete;//End for THREADING - 06/01/2012 

        public delegate void EventHandlerSchedule_WritetoServer(List<AppmtSuccessMsgList> lstAppmtSuccessMsgList);
        /// <summary>
        /// Raised by Schedule_WritetoServerInThread with the per-row results of the upload, or null
        /// if the call failed.
        /// </summary>
        public event EventHandlerSchedule_WritetoServer Schedule_WritetoServerComplete;

        public delegate void EventHandlerClass_Status_Update(List<AppmtSuccessMsgList> lstAppmtSuccessMsgList);
        /// <summary>
        /// Raised by Class_MemberStatusUpdateInThread with the result of Class_Status_Update, or
        /// null on failure.
        /// </summary>
        public event EventHandlerClass_Status_Update Class_MemberStatus_UpdateComplete;

        public delegate void EventHandlerClass_Member_Join(List<AppmtSuccessMsgList> lstAppmtSuccessMsgList);
        /// <summary>
        /// Raised by Class_Member_JoinInThread with the result of class_member_join, or null on
        /// failure.
        /// </summary>
        public event EventHandlerClass_Member_Join Class_Member_JoinComplete;

        public delegate void EventHandlerAc_Sync_ReadFromServer(Ac_Sync acsync);
        /// <summary>
        /// Raised by Ac_Sync_ReadFromServerInThread. When the call threw, the Ac_Sync passed along
        /// is a new empty object rather than null.
        /// </summary>
        public event EventHandlerAc_Sync_ReadFromServer Ac_Sync_ReadFromServerComplete;

        public delegate void EventHandlerSchedule_ReadFromServer(List<Schedule> lstschdule);
        /// <summary>
        /// Raised by Schedule_ReadFromServerInThread with the server schedules, or null when the
        /// call failed or the service answered null.
        /// </summary>
        public event EventHandlerSchedule_ReadFromServer Schedule_ReadFromServerComplete;

        public delegate void EventHandlerScheduleXref_Users_ReadFromServer(List<ScheduleXref_Users> lstschedulexuser);
        /// <summary>
        /// Raised by ScheduleXref_Users_ReadFromServerInThread with the user cross-references, or
        /// null on failure.
        /// </summary>
        public event EventHandlerScheduleXref_Users_ReadFromServer ScheduleXref_Users_ReadFromServerComplete;

        public delegate void EventHandlerScheduleXref_Members_ReadFromServer(List<ScheduleXref_Members> lstschedulexmember);
        /// <summary>
        /// Raised by ScheduleXref_Members_ReadFromServerInThread with the member cross-references,
        /// or null on failure.
        /// </summary>
        public event EventHandlerScheduleXref_Members_ReadFromServer ScheduleXref_Members_ReadFromServerComplete;

        public delegate void EventHandlerAc_Sync_WritetoServer(int valu);
        /// <summary>
        /// Raised by Ac_Sync_WritetoServerInThread with the service's integer reply, or 0 when the
        /// call failed.
        /// </summary>
        public event EventHandlerAc_Sync_WritetoServer Ac_Sync_WritetoServerComplete;

        public delegate void EventHandlerIntimateAccessDeniedReasonToMemberComplete(string message);
        /// <summary>
        /// Raised by IntimateAccessDeniedReasonToMemberInThread with the service reply, or an empty
        /// string after a failure that was written to the local error log.
        /// </summary>
        public event EventHandlerIntimateAccessDeniedReasonToMemberComplete IntimateAccessDeniedReasonToMemberComplete;

        #region "Function Declaration"
        /// <summary>
        /// Only checks reachability. It builds a new client in the proxy field, tries to open it
        /// and reports whether Open succeeded. The finally block runs after the return value is
        /// fixed, so even a successful check leaves the field holding a closed client, and
        /// IsConnected reports false until another method replaces it.
        /// </summary>
        public bool IsConnectedToService()
        {
            // Because the client is built on an InstanceContext wrapping this object, the channel
            // is duplex: while it is open, the service can call back into the Receive_* methods
            // here.
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            // The same credential setup with domainName, userName and pass follows every client
            // creation in this class, so a change to how credentials are applied must be made at
            // each of those places.
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;

            try
            {
                proxy.Open();
                return true;
            }
            catch
            {
                // Any exception from Open, whether a timeout, a missing endpoint or a security
                // failure, is reported as false. The cause is not kept or logged.
                return false;
            }
            finally
            {
                // A channel that failed to open cannot be closed, only aborted.
                if (proxy.State == CommunicationState.Opened) proxy.Close(); else if (proxy.State == CommunicationState.Faulted) proxy.Abort();
            }
        }

        /// <summary>
        /// Builds a client only while the field is still null, and never opens it. Most other
        /// methods assign the field, so once any of them has run this does nothing, even if the
        /// client left there is closed or faulted.
        /// </summary>
        public void createProxy()
        {
            if (proxy == null)
            {
                InstanceContext instanceContext = new InstanceContext(this);
                proxy = new Ac_AccessControlServiceClient(instanceContext);
                proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
                proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
                proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            }
        }

        // For the connectivity issue
        public void UpdateMachineConnectedStatus(Ac_AuthMachineTenantConfig MachineDetails)
        {
            // Calls the service's ConnectMachine with MachineDetails on a new client in the proxy
            // field and returns nothing to the caller. Every failure ends in Abort with nothing
            // reported.
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            try
            {
                proxy.Open();
                Ac_AuthMachineTenantConfig acMachineTenantConfig = proxy.ConnectMachine(MachineDetails);
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                // TimeoutException does not derive from CommunicationException, so it needs its
                // own block ahead of the general one. All three catches end the same way, with
                // Abort and the exception dropped.
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
        }

        //Function included for THREADING - 06/01/2012 
        public void ConnectMachineInThread(Ac_AuthMachineTenantConfig MachineDetails)
        {            
            // Runs ConnectMachine on the calling thread and hands its result, which may be null,
            // to ConnectMachineComplete. The event is invoked without a null check, so a handler
            // must be attached first; otherwise the call throws NullReferenceException after the
            // connection work is already done.
            ConnectMachineComplete(ConnectMachine(MachineDetails)) ;
        }
        
        /// <summary>
        /// Opens a new client in the proxy field, sends MachineDetails to the service's
        /// ConnectMachine and returns the configuration the service sends back. Every failure
        /// returns null after Abort; only a missing endpoint is shown to the user.
        /// </summary>
        public Ac_AuthMachineTenantConfig ConnectMachine(Ac_AuthMachineTenantConfig MachineDetails)
        {
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);

            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            Ac_AuthMachineTenantConfig acconfig = null;
            try
            {

                proxy.Open();
                acconfig = proxy.ConnectMachine(MachineDetails);
                proxy.Close();
            }
            catch (EndpointNotFoundException ex)
            {
                // EndpointNotFoundException derives from CommunicationException, so it must be
                // caught before it to reach this branch; C# rejects the reverse order. The message
                // box appears unless ApplicationVariables.ScreenOption contains "No".
                if (!ApplicationVariables.ScreenOption.Contains("No"))MessageBox.Show(ex.ToString(), "Endpoint Not Found");
                proxy.Abort();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            return acconfig;
        }

        /// <summary>
        /// Every read of this property makes a service round trip on a new client in the proxy
        /// field. It returns the first row of Get_IP_Host in the form "address - host". An empty
        /// result table makes Rows[0] throw, which the general catch turns into an empty string.
        /// </summary>
        public string IP_Host { get
        {
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);

            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            string ip = ""; DataTable dtIPHost = new DataTable();
            try
            {
                proxy.Open();
                dtIPHost = proxy.Get_IP_Host();
                // If the ipaddress column reads but the Hostname column is missing, the exception
                // on the next line leaves ip holding the address alone. A DBNull in either column
                // converts to an empty string.
                ip = Convert.ToString(dtIPHost.Rows[0]["ipaddress"]);
                ip += " - " + Convert.ToString(dtIPHost.Rows[0]["Hostname"]);
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            return ip;
        } }

        /// <summary>
        /// Takes the tenant, machine id and machine key from MachineConfig and passes a null
        /// enrollment key. Failures are aborted silently, and the method returns nothing to its
        /// caller.
        /// </summary>
        public void Ac_MemberEnrollment_ReadFromServer(Ac_AuthMachineTenantConfig MachineConfig)
        {
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);

            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            Ac_MemberEnrollment[] acenrol = null;
            try
            {
                proxy.Open();
                acenrol = proxy.Ac_MemberEnrollment_ReadFromServer(MachineConfig.TenantId, MachineConfig.MachineId, MachineConfig.MachineKey, null);
                proxy.Close();

            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
        }

        // For displaying server time in the header page
        public string[] GetServerTimeBytimeZone(int TenantId, int MachineId)
        {
            // Returns the service's string array for the tenant and machine, or null after any
            // exception. isopen starts true and is cleared only in the catch, so the finally
            // closes the client after a successful call and skips Close when Open or the call
            // threw.
            bool isopen = true;
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            try
            {
                string[] _serverTimes;
                proxy.Open();
                isopen = true;
                _serverTimes = proxy.GetServerTimeBytimeZone(TenantId,MachineId);
                return _serverTimes;
            }
            catch (Exception generalException)
            {
                isopen = false;
                return null;
            }
            finally
            {
                if (isopen)
                    proxy.Close();
            }
        }

        //Rev1.1 Delegate Invokation while subsequent sync is complete.(03/08/2011)
        protected void OnSubsequentSync_Complete(string message)
        {
            // Raises SubsequentSync_Complete only when a handler is attached. Subsequent_Sync
            // makes the same null check inline rather than calling this method.
            if (SubsequentSync_Complete != null)
            {
                SubsequentSync_Complete(message);
            }
        }

        /// <summary>
        /// Raises SubsequentMemberUserSync_Complete only when a handler is attached.
        /// SubsequentMemberUser_Sync checks the same way inline.
        /// </summary>
        protected void OnSubsequentMemberUserSync_Complete(string message)
        {
            if (SubsequentMemberUserSync_Complete != null)
            {
                SubsequentMemberUserSync_Complete(message);
            }
        }
        

        //Rev1.1 Function Modified to invoke the delegate (15/08/2011)
        public void Subsequent_Sync(int TenantId, Int32 MachineId, String MachineKey, String EnrollmentKey, PrgressStatus pstatus)
        {
            // A run needs both TenantId and MachineId to be non-zero; otherwise the method returns
            // without touching progress or devices. This machine starts only when the shared
            // progress record is clear and SyncChecker.IsSyncing shows no run already active in
            // this process.
            if (TenantId != 0 && MachineId != 0)
            {
                 #region new_code

                bool issyncing = false;
                string syncstarttime = string.Empty;
                string syncingmachinename = string.Empty;

                // Each pass reads the shared record again, with four outcomes. If it is not
                // syncing, the loop ends. If it is syncing with a start time older than the
                // configured limit, the record is reset and the loop reads it again. If it is
                // syncing with a recent start time, the loop ends with issyncing still true. If it
                // is syncing with no start time, the method returns at once without any status
                // message.
                do
                {

                    issyncing = false;
                    syncstarttime = string.Empty;
                    syncingmachinename = string.Empty;

                    // The wrapper reports through this progress object, so it is assigned before
                    // the record is read.
                    ClientWrapper.pstatus = pstatus;
                    // Item1 is the busy flag, Item2 the start-time text and Item4 the machine name
                    // shown in the status message; Item3 is not read here. A null tuple leaves all
                    // three at the cleared values set above, which counts as not syncing.
                    Tuple<bool, string, string, string> syncinfotuple = ClientWrapper.Get_SyncProgressData();
                    if (syncinfotuple != null)
                    {
                        issyncing = syncinfotuple.Item1;
                        syncstarttime = syncinfotuple.Item2.Trim();
                        syncingmachinename = syncinfotuple.Item4.Trim();
                    }
                    if (issyncing == true)//Rev 5.2 added
                    {
                        if (!string.IsNullOrEmpty(syncstarttime.Trim()))
                        {
                            // The start-time text is parsed with the current culture. It is
                            // written in dd-MMM-yyyy HH:mm form when a run starts further down. A
                            // malformed value throws out of Subsequent_Sync, because this loop has
                            // no catch.
                            DateTime? dtstarttime = DateTime.Parse(syncstarttime.Trim());
                            // syncdifftime is in minutes. Example: with syncdifftime 30 and a
                            // start 45 minutes ago, 45 > 30, so the record is reset and the loop
                            // runs again; with a start 10 minutes ago the loop breaks and this
                            // machine does not start. A missing setting converts to 0, so any run
                            // whose start time is in the past is treated as stale.
                            int difftime = Convert.ToInt32(ConfigurationManager.AppSettings["syncdifftime"]);

                            if ((DateTime.Now - DateTime.Parse(dtstarttime.ToString())).TotalMinutes > difftime)
                            {
                                // Clearing the busy flag and start time lets the next pass see an
                                // idle record and leave the loop with issyncing false. Without
                                // this, a run that stopped without clearing the record would keep
                                // blocking every machine.
                                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);// resetting same row
                            }
                            else
                            {
                                break; // another machine synced within the configured time
                            }
                        }
                        else
                        {
                            return; // a sync is running without a start time
                        }
                    }
                    else
                    {
                        break;
                    }

                } while (true);

                // issyncing is still true only when the loop ended on a recent run recorded in the
                // shared record. The status text names the machine held in that record.
                if (issyncing)
                {
                    pstatus.Loadingcomponent = "Sync session already running on " + syncingmachinename + " ...";
                }
                else if (!SyncChecker.IsSyncing)
                {


                    // Actual sync code
                    SyncChecker.IsSyncing = true;
                    // The in-process flag is set before the shared record, so a second call in
                    // this process made during this run goes to the final else instead of starting
                    // again. The record gets the server time in dd-MMM-yyyy HH:mm form, which is
                    // the text the loop above parses on the next check.
                    ClientWrapper.Update_SyncProgressData(true, ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"), string.Empty);

                    pstatus.ProgressPercentage = "1 %";
                    pstatus.Loadingcomponent = "Getting data from connected devices..";



                    // Both device helpers are created for every run.
                    // ApplicationVariables.AuthGroupId decides which one reads, and the same two
                    // objects are used again for the write phase after the server sync.
                    ESSL objESSL = new ESSL();
                    BSSDK objBSP = new BSSDK();

                    // The negated test is true for AuthGroupId 3 or 12, and the trailing clause
                    // adds 5, so groups 3, 5 and 12 read through ESSL. Group 18 uses BSSDK below,
                    // and any other group skips device reading.
                    if (!(ApplicationVariables.AuthGroupId != 3 && ApplicationVariables.AuthGroupId != 12) || ApplicationVariables.AuthGroupId == 5)//Rev 5.1
                    {
                        //ESSL Access Controller
                        objESSL.pstatus = pstatus;
                        objESSL.gettimestampfromdevice();
                    }
                    else if (ApplicationVariables.AuthGroupId == 18)//Rev 5.1
                    {
                        // The BSSDK read runs only when the issyncenable setting parses as true.
                        // Convert.ToBoolean of a missing setting gives false, so no device read
                        // happens in that case.
                        if (Convert.ToBoolean(ConfigurationManager.AppSettings["issyncenable"]) == true)
                        {
                            objBSP.pstatus = pstatus;
                            // The SDK context held by objBSP is released and replaced with a new
                            // one from BS2_AllocateContext before gettimestampfromdevice runs, so
                            // each run reads with a context allocated for it.
                            APInterface.BS2_ReleaseContext(objBSP.SDKContext);
                            APInterface.BS2_ReleaseObject(APInterface.BS2_AllocateContext());
                            objBSP.SDKContext = APInterface.BS2_AllocateContext();
                            objBSP.gettimestampfromdevice();
                        }
                    }

                    pstatus.ProgressPercentage = "100 %";
                    pstatus.Loadingcomponent = "Getting data from connected devices complete..";


                    // msg receives Ac_SyncAll's result. It is empty when no stage returned early,
                    // "invalidmachinekey" when the service returned no configuration marker, or
                    // otherwise the exception message of the stage that stopped the run.
                    string msg = string.Empty;

                    // For reading data from server
                    msg = Ac_SyncAll(TenantId, MachineId, MachineKey, EnrollmentKey, pstatus);


                    // The device write phase also depends on issyncenable. It runs whatever
                    // Ac_SyncAll returned, including after a failed stage.
                    if (Convert.ToBoolean(ConfigurationManager.AppSettings["issyncenable"]) == true)
                    {
                        pstatus.ProgressPercentage = "1 %";
                        pstatus.Loadingcomponent = "Writing data to connected devices..";



                        // The negated clause is true for AuthGroupId 3, 5 or 12, and the trailing
                        // test adds 8, so the ESSL write covers group 8 as well as the groups ESSL
                        // read from. Group 18 writes through BSSDK.
                        if (!(ApplicationVariables.AuthGroupId != 3 && ApplicationVariables.AuthGroupId != 12 && ApplicationVariables.AuthGroupId != 5) || ApplicationVariables.AuthGroupId == 8)//Rev 5.1
                        {
                            //ESSL Access Controller
                            objESSL.writedatatodevice();

                        }
                        else if (ApplicationVariables.AuthGroupId == 18)//Rev 5.1
                        {
                            string ret = objBSP.writedatatodevice();

                            // Only the BSSDK branch can change the message. "SyncComplete" keeps
                            // Ac_SyncAll's message, "NoDevice" and "DeviceDisconnected" replace it
                            // with that code, and any other reply clears it. Example: a server
                            // stage that ended with a timeout message, followed by
                            // "DeviceDisconnected", reports "DeviceDisconnected".
                            msg = (ret == "SyncComplete") ? msg : ((ret == "NoDevice") || (ret == "DeviceDisconnected")) ? ret : "";

                        }
                        pstatus.ProgressPercentage = "100 %";
                        pstatus.Loadingcomponent = "Writing data to connected devices complete..";

                        pstatus.ProgressStatus = "";
                    }

                    // The event fires only if SyncChecker.IsSyncing is still set at this point.
                    // The flag is cleared in both branches, so this process can start another run
                    // afterwards.
                    if (SyncChecker.IsSyncing)
                    {
                        if (SubsequentSync_Complete != null)
                        {
                            SubsequentSync_Complete(msg);
                        }
                        SyncChecker.IsSyncing = false;
                    }
                    else
                    {
                        SyncChecker.IsSyncing = false;
                    }
                }
                else
                {
                    // Reached when the shared record looked idle but SyncChecker.IsSyncing shows a
                    // run already active in this process. Nothing is read from devices or the
                    // server.
                    pstatus.Loadingcomponent = "Sync session already running on " + syncingmachinename + "...";
                }                

                 #endregion
            }
        }


        //Rev1.1 A separate thread to synchroneously process the member and user information. (03/08/2011)
        //Rev1.1 Function Modified to invoke the delegate (15/08/2011)
        public void SubsequentMemberUser_Sync(int TenantId, Int32 MachineId, String MachineKey, String EnrollmentKey, PrgressStatus pstatus)
        {
                // Runs the lighter Ac_SyncMemberUser download on the calling thread. It does not
                // check the shared progress record or the SyncChecker flag, so it can overlap a
                // full run. The completion event is raised only if a handler is attached.
                string msg = string.Empty;
                // For reading data from server
                msg = Ac_SyncMemberUser(TenantId, MachineId, MachineKey, EnrollmentKey, pstatus);

                if (SubsequentMemberUserSync_Complete != null)
                {
                    SubsequentMemberUserSync_Complete(msg);
                }           
        }
        // Rev 1.1 Ended (03/08/2011)

        
        // Functions added for sending mail
        public string SendMessage(WPFEmailer objEmailer)
        {
            // Passes objEmailer to the service's sendMessage on a new client in the proxy field
            // and returns the string the service replies with. Any failure returns an empty string
            // after Abort, so an empty result does not tell a failed call apart from an empty
            // reply.
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            String generalException = string.Empty;
            try
            {
                proxy.Open();
                generalException = proxy.sendMessage(objEmailer);
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception Exception)
            {
                proxy.Abort();
            }
            return generalException;
        }

        //Start: Function to read offline schedules from client
        public List<Schedule> Schedule_ReadFromClient(int TenantId, Int32 MachineId, long? ScheduleId, bool IsOffline, string ids)
        {
                // A local read with no service call. Ac_SyncAll calls the wrapper the same way:
                // IsOffline false with no ids for the upload, then IsOffline true with a
                // comma-separated id list to re-read rows named in the server's replies.
                return ClientWrapper.Schedule_ReadFromClient(TenantId, MachineId, ScheduleId, IsOffline, ids);
        }
        //End: Function to read offline schedules from client
        public void Schedule_ReadFromServerInThread(int TenantId, Int32 MachineId, String MachineKey)
        {
            // Runs Schedule_ReadFromServer synchronously and passes its list, or null, to
            // Schedule_ReadFromServerComplete. The event is invoked without a null check, so a
            // handler must already be attached.
            Schedule_ReadFromServerComplete(Schedule_ReadFromServer(TenantId, MachineId, MachineKey));
        }

        /// <summary>
        /// Reads this machine's schedules on a new client in the proxy field. It returns null both
        /// when the call fails and when the service answers null; otherwise it returns a list,
        /// which may be empty.
        /// </summary>
        public List<Schedule> Schedule_ReadFromServer(int TenantId, Int32 MachineId, String MachineKey)
        {
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            Schedule[] acenrol = null;
            try
            {
                proxy.Open();
                acenrol = proxy.Schedule_ReadFromServer(TenantId, MachineId, MachineKey);

                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (acenrol == null) return null;
            return acenrol.ToList();
        }

        /// <summary>
        /// Asks the service whether the given period overlaps others for ScheduleId and UserId. The
        /// first try swallows every error and leaves the result empty. The second try closes the
        /// client in whatever state it reached and aborts if Close throws, as it does on a faulted
        /// channel.
        /// </summary>
        public string IsOverlapping(long ScheduleId, int UserId, DateTime StartDate, DateTime EndDate, bool IsSchedule)
        {
            string IsOverlapped = string.Empty;
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            try            {               
                proxy.Open();
                IsOverlapped = proxy.IsOverLapping(ScheduleId, UserId, StartDate, EndDate, IsSchedule);
            }
            catch (Exception generalException)
            {}

            try
            {
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }

           return IsOverlapped;
        }

        public void IsOverlappingInThread(long ScheduleId, int UserId, DateTime StartDate, DateTime EndDate, bool IsSchedule)
        {
            // Passes IsOverlapping's text, which is empty after a failure, to
            // IsOverlappingComplete. The event has no null check, so it needs a subscriber.
            IsOverlappingComplete(IsOverlapping(ScheduleId, UserId, StartDate, EndDate, IsSchedule));
        }

        //start: Function read data users schedule from client
        public List<ScheduleXref_Users> ScheduleXref_Users_ReadFromClient(int TenantId, Int32 MachineId, long? ScheduleId, bool IsOffline, string ids)
        {
                 // A local read. ToList builds a new list from the wrapper's result, so a null
                 // from the wrapper throws ArgumentNullException here instead of returning null.
                 return ClientWrapper.ScheduleXref_Users_ReadFromClient(TenantId, MachineId, ScheduleId, IsOffline, ids).ToList();
        }
        //End: Function read data users schedule from client

        public void ScheduleXref_Users_ReadFromServerInThread(int TenantId, Int32 MachineId, String MachineKey)
        {
            // Passes the user cross-references, or null, to an event that has no null check, so a
            // handler is required.
            ScheduleXref_Users_ReadFromServerComplete(ScheduleXref_Users_ReadFromServer(TenantId, MachineId, MachineKey));
        }
        /// <summary>
        /// Follows the same pattern as Schedule_ReadFromServer for the user cross-reference rows:
        /// it returns null on failure or on a null reply, and a list otherwise.
        /// </summary>
        public List<ScheduleXref_Users> ScheduleXref_Users_ReadFromServer(int TenantId, Int32 MachineId, String MachineKey)
        {
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            ScheduleXref_Users[] acenrol = null;
            try
            {
                proxy.Open();
                acenrol = proxy.ScheduleXref_Users_ReadFromServer(TenantId, MachineId, MachineKey);

                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (acenrol == null) return null;
            return acenrol.ToList();
        }

        //start: Function read data members schedule from client
        public List<ScheduleXref_Members> ScheduleXref_Members_ReadFromClient(int TenantId, Int32 MachineId, long? ScheduleId, bool IsOffline, string ids)
        {
                // A local read of member cross-references. As with the users version, a null from
                // the wrapper makes ToList throw ArgumentNullException.
                return ClientWrapper.ScheduleXref_Members_ReadFromClient(TenantId, MachineId, ScheduleId, IsOffline, ids).ToList();
        }
        //End: Function read data members schedule from client

        // Service based class member details
        public List<ScheduleXref_Members> ScheduleXref_Members_ReadFromClient_Class(int TenantId, Int32 MachineId, long? ScheduleId, bool IsOffline, string MemberId)
        {
            // Filters the local class member cross-references by a single MemberId rather than an
            // id list. Otherwise it behaves like ScheduleXref_Members_ReadFromClient, including
            // the ToList behaviour on null.
            return ClientWrapper.ScheduleXref_Members_ReadFromClient_Class(TenantId, MachineId, ScheduleId, IsOffline, MemberId).ToList();
        }

        public void ScheduleXref_Members_ReadFromServerInThread(int TenantId, Int32 MachineId, String MachineKey)
        {
            // Passes the member cross-references, or null, to
            // ScheduleXref_Members_ReadFromServerComplete, which must have a handler.
            ScheduleXref_Members_ReadFromServerComplete(ScheduleXref_Members_ReadFromServer(TenantId, MachineId, MachineKey));
        }

        /// <summary>
        /// Reads the member cross-references for this machine on a new client. It returns null when
        /// the call fails or the service answers null.
        /// </summary>
        public List<ScheduleXref_Members> ScheduleXref_Members_ReadFromServer(int TenantId, Int32 MachineId, String MachineKey)
        {
            InstanceContext instanceContext = new InstanceContext(this);            
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            ScheduleXref_Members[] acenrol = null;
            try
            {
                proxy.Open();
                acenrol = proxy.ScheduleXref_Members_ReadFromServer(TenantId, MachineId, MachineKey);

                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (acenrol == null) return null;
            return acenrol.ToList();
        }

        //Start: Function write client schedule data to server
        public void Schedule_WritetoServerInThread(int TenantId, Int32 MachineId, String MachineKey, List<Schedule> lstSchedule, List<ScheduleXref_Users> lstScheduleXref_Users, List<ScheduleXref_Members> lstScheduleXref_MembersList)
        {
            // Uploads synchronously and hands the per-row results, or null, to
            // Schedule_WritetoServerComplete. The event must have a handler, because it is invoked
            // without a check.
            Schedule_WritetoServerComplete(Schedule_WritetoServer(TenantId, MachineId, MachineKey, lstSchedule, lstScheduleXref_Users, lstScheduleXref_MembersList));
        }

        /// <summary>
        /// Uploads schedules together with their user and member cross-references in one call, and
        /// returns the result entries the service reports. The three lists are converted to arrays
        /// inside the try, so a null list throws there, and the general catch turns that into Abort
        /// and a null result.
        /// </summary>
        public List<AppmtSuccessMsgList> Schedule_WritetoServer(int TenantId, Int32 MachineId, String MachineKey, List<Schedule> lstSchedule, List<ScheduleXref_Users> lstScheduleXref_Users, List<ScheduleXref_Members> lstScheduleXref_MembersList)
        {
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            AppmtSuccessMsgList[] acenrol = null;
            try
            {
                proxy.Open();                                
                acenrol = proxy.Schedule_WritetoServer(TenantId, MachineId, MachineKey, lstSchedule.ToArray(), lstScheduleXref_Users.ToArray(), lstScheduleXref_MembersList.ToArray());
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {

                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                
                proxy.Abort();
            }
            if (acenrol == null) return null;
            return acenrol.ToList();
        }

        public void Class_MemberStatusUpdateInThread(int TenantId, Int32 MachineId, String MachineKey, List<Schedule> lstSchedule, List<ScheduleXref_Users> lstScheduleXref_Users, List<ScheduleXref_Members> lstScheduleXref_MembersList)
        {
            // Runs Class_Status_Update and passes its result, or null, to
            // Class_MemberStatus_UpdateComplete, which has no null check.
            Class_MemberStatus_UpdateComplete(Class_Status_Update(TenantId, MachineId, MachineKey, lstSchedule, lstScheduleXref_Users, lstScheduleXref_MembersList));
        }

        /// <summary>
        /// The scalar arguments for class_memberstatus_update (schedule, status, member, updater,
        /// updater name and track mode) come only from the first member cross-reference, and the
        /// full lists go along as arrays. An empty member list makes the [0] index throw, which
        /// ends in Abort and a null result.
        /// </summary>
        public List<AppmtSuccessMsgList> Class_Status_Update(int TenantId, Int32 MachineId, String MachineKey, List<Schedule> lstSchedule, List<ScheduleXref_Users> lstScheduleXref_Users, List<ScheduleXref_Members> lstScheduleXref_MembersList)
        {

              InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            AppmtSuccessMsgList[] acenrol = null;
            try
            {
                proxy.Open();
                // MachineId is sent as text here; for example, 42 becomes "42".
                acenrol = proxy.class_memberstatus_update(lstScheduleXref_MembersList[0].Xref_ScheduleId, lstScheduleXref_MembersList[0].StatusId, lstScheduleXref_MembersList[0].MemberId, TenantId, lstScheduleXref_MembersList[0].UpdatedBy, lstScheduleXref_MembersList[0].UpdatedByName, lstScheduleXref_MembersList[0].TrackMode, Convert.ToString(MachineId), lstSchedule.ToArray(), lstScheduleXref_Users.ToArray(), lstScheduleXref_MembersList.ToArray());
                proxy.Close();
            }
            catch (CommunicationException commException)
            {

                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {

                proxy.Abort();
            }
            catch (System.Exception generalException)
            {

                proxy.Abort();
            }
            if (acenrol == null) return null;
            return acenrol.ToList();
        }

        public void Class_Member_JoinInThread(long scheduleid, long memberid, int loggedinuserid, string loggedinusername, DateTime currentdatetime, int classmemberstatusid)
        {
            // Runs class_member_join and passes its result, or null, to Class_Member_JoinComplete,
            // which must have a handler.
            Class_Member_JoinComplete(class_member_join(scheduleid, memberid, loggedinuserid, loggedinusername, currentdatetime, classmemberstatusid));
        }

        /// <summary>
        /// Sends the join of one member to one class schedule straight to class_memberjoin on a new
        /// client. It returns the reply as a list, or null when the call fails or the reply is
        /// null.
        /// </summary>
        public List<AppmtSuccessMsgList> class_member_join(long scheduleid, long memberid, int loggedinuserid, string loggedinusername, DateTime currentdatetime, int classmemberstatusid)
        {

            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            AppmtSuccessMsgList[] acenrol = null;
            try
            {
                proxy.Open();
                acenrol = proxy.class_memberjoin(scheduleid, memberid, loggedinuserid, loggedinusername, currentdatetime, classmemberstatusid);
                proxy.Close();
            }
            catch (CommunicationException commException)
            {

                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {

                proxy.Abort();
            }
            catch (System.Exception generalException)
            {

                proxy.Abort();
            }
            if (acenrol == null) return null;
            return acenrol.ToList();
        }
        //End: Function write client schedule data to server

        //Start: Function write schedule from server to client
        public int Schedule_WritetoClient(List<Schedule> lstSchedule, List<ScheduleXref_Users> lstScheduleXref_Users, List<ScheduleXref_Members> lstScheduleXref_Members)
        {
                // Writes the server schedules and both cross-reference lists locally and returns
                // the wrapper's count. Ac_SyncAll treats a count above zero as success before it
                // runs Schedule_Local_Update and records the schedule marker.
                return ClientWrapper.Schedule_WritetoClient(lstSchedule, lstScheduleXref_Users, lstScheduleXref_Members);
        }
        //End: Function write schedule from server to client

        //Start: Function write single schedule from server to client. This method only update the schedule with same schedule. No additions are taken place.
        public int OfflineSchedule_WritetoClient(Schedule lstSchedule, ScheduleXref_Users lstScheduleXref_Users, ScheduleXref_Members lstScheduleXref_Members)
        {
                // Takes single objects rather than lists and returns the wrapper's integer
                // unchanged; no service call is made.
                return ClientWrapper.OfflineSchedule_WritetoClient(lstSchedule, lstScheduleXref_Users, lstScheduleXref_Members);
        }
       
        //End: Function write schedule from server to client

        #region old code

        public List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer(Int32 TenantId, Int32 MachineId, String MachineKey, String EnrollmentKey)
        {
            // Fetches enrollments in one unpaged call, unlike the
            // Ac_MemberEnrollment_ReadFromServer_Batchwise paging used in Ac_SyncAll. It returns
            // null on failure or on a null reply.
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            Ac_MemberEnrollment[] enrol = null;
            try
            {
                proxy.Open();
                enrol = proxy.Ac_MemberEnrollment_ReadFromServer(TenantId, MachineId, MachineKey, EnrollmentKey);

                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (enrol == null) return null;
            return enrol.ToList();
        }


        public void Ac_MemberEnrollment_ReadFromServerInThread(Int32 TenantId, Int32 MachineId, String MachineKey, String EnrollmentKey)
        {
           // Passes the enrollment list, or null, to MemberenrollmentComplete. The event is
           // invoked without a null check, so a handler must be attached.
           MemberenrollmentComplete(Ac_MemberEnrollment_ReadFromServer( TenantId,  MachineId,  MachineKey,  EnrollmentKey));
        }

        /// <summary>
        /// Works like the four-argument overload, but calls the service's _withOtherClub operation
        /// and passes OtherClubTenantId as a second tenant alongside TenantId.
        /// </summary>
        public List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromServer(Int32 TenantId, Int32 OtherClubTenantId, Int32 MachineId, String MachineKey, String EnrollmentKey)
        {
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            Ac_MemberEnrollment[] enrol = null;
            try
            {
                proxy.Open();
                enrol = proxy.Ac_MemberEnrollment_ReadFromServer_withOtherClub(TenantId, OtherClubTenantId, MachineId, MachineKey, EnrollmentKey);

                proxy.Close();
            }
            
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (enrol == null) return null;
            return enrol.ToList();
        }

        /// <summary>
        /// Fetches access-verification rows in one unpaged call on a new client. It returns null on
        /// failure or on a null reply.
        /// </summary>
        public List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer(Int32 TenantId, Int32 MachineId, String MachineKey, String EnrollmentKey)
        {
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            Ac_AccessVerification[] enrol = null;
            try
            {
                proxy.Open();
                enrol = proxy.Ac_AccessVerification_ReadFromServer(TenantId, MachineId, MachineKey, EnrollmentKey);

                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (enrol == null) return null;
            return enrol.ToList();
        }

        /// <summary>
        /// The access-verification read for OtherClubTenantId through the _withOtherClub operation,
        /// with the same null rules as the overload above.
        /// </summary>
        public List<Ac_AccessVerification> Ac_AccessVerification_ReadFromServer(Int32 TenantId, Int32 OtherClubTenantId, Int32 MachineId, String MachineKey, String EnrollmentKey)
        {
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            Ac_AccessVerification[] enrol = null;
            try
            {
                proxy.Open();
                enrol = proxy.Ac_AccessVerification_ReadFromServer_withOtherClub(TenantId, OtherClubTenantId, MachineId, MachineKey, EnrollmentKey);

                proxy.Close();
            }            
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (enrol == null) return null;
            return enrol.ToList();
        }

        public void Ac_Sync_WritetoServerInThread(Int32 TenantId, Int32 MachineId, String MachineKey, Ac_Sync objCurrentSyncInfo)
        {
            // Runs Ac_Sync_WritetoServer and hands its integer, which is 0 after a failure, to
            // Ac_Sync_WritetoServerComplete, which needs a handler.
            Ac_Sync_WritetoServerComplete(Ac_Sync_WritetoServer(TenantId, MachineId, MachineKey, objCurrentSyncInfo));
        }

        /// <summary>
        /// Stamps objCurrentSyncInfo with this computer's clock and
        /// ApplicationVariables.ServerDateTime before sending it. The stamps are set after Open
        /// succeeds but before the call, so the caller's object has already changed even if the
        /// call then fails. It returns the service's integer, or 0 after any failure.
        /// </summary>
        public Int32 Ac_Sync_WritetoServer(Int32 TenantId, Int32 MachineId, String MachineKey, Ac_Sync objCurrentSyncInfo)
        {
            Int32 valu = 0;
            InstanceContext instanceContext = new InstanceContext(this);

            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            try
            {
                proxy.Open();
                objCurrentSyncInfo.MachineTime = DateTime.Now;
                objCurrentSyncInfo.ServerTime = ApplicationVariables.ServerDateTime;
                valu = proxy.Ac_Sync_WritetoServer(TenantId, MachineId, MachineKey, objCurrentSyncInfo);
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            return valu;
        }

        public void Ac_Sync_ReadFromServerInThread(Int32 TenantId, Int32 MachineId, String MachineKey, String TableName)
        {
            // Runs Ac_Sync_ReadFromServer and passes the marker to Ac_Sync_ReadFromServerComplete.
            // The event has no null check, so it needs a subscriber.
            Ac_Sync_ReadFromServerComplete(Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, TableName));
        }

        /// <summary>
        /// Starts from a new Ac_Sync, so a thrown call returns an empty marker rather than null; a
        /// null reply from the service is still returned as null. Close has its own nested try so
        /// that a failing Close only aborts and does not reach the logging catch below.
        /// </summary>
        public Ac_Sync Ac_Sync_ReadFromServer(Int32 TenantId, Int32 MachineId, String MachineKey, String TableName)
        {
            Ac_Sync acsync = new Ac_Sync();            
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;            
            try
            {
                proxy.Open();
                acsync = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, TableName);

                try
                {
                    proxy.Close();
                }
                catch (CommunicationException commException)
                {
                    proxy.Abort();
                }
                catch (TimeoutException timeoutException)
                {
                    proxy.Abort();
                }
                catch (System.Exception generalException)
                {
                    proxy.Abort();
                }

            }
            catch (System.Exception e)
            {
                // Failures of Open or of the read are written to the local error log under
                // "Ac_Sync_ReadFromServer" with the "Push" tag, and the empty marker is returned.
                ClientWrapper.InsertErrorlog(e.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, "Ac_Sync_ReadFromServer", 0, "Push");
            }
            return acsync;
        }

        public int Ac_MemberEnrollment_WritetoClient(List<Ac_MemberEnrollment> lstAC_ME)
        {
                // A local write of enrollments. The integer comes straight from the wrapper;
                // callers in this class read a value above zero as rows written.
                return ClientWrapper.Ac_MemberEnrollment_WritetoClient(lstAC_ME);
        }

        public int Ac_AccessVerification_WritetoClient(List<Ac_AccessVerification> lstAC_AV)
        {
                // A local write of access-verification rows. It returns the wrapper's integer,
                // which callers compare with zero.
                return ClientWrapper.Ac_AccessVerification_WritetoClient(lstAC_AV);
        }
        #endregion

        public void GetMemberSearchResultInThread(int TenantId, string SearchBy, string SearchValue)       
        {
            // Runs GetMemberSearchResult and passes its list, never null, to
            // MemberSearchResultComplete. The event has no null check, so a handler must be
            // attached.
            MemberSearchResultComplete(GetMemberSearchResult( TenantId,SearchBy,  SearchValue));
        }

        // To update end date for a future inactive member
        public bool Ac_UpdateFutureinactiveMembership(Ac_AccessVerification acveri, Ac_MemberTimeStamp acmemb)
        {
            // Moves a membership that starts in the future so that it starts on the server's
            // current date while keeping its length. It saves the new dates on the service first,
            // and then locally if the service returns a positive count. It returns false on a zero
            // result or on any exception, including a missing ValidFrom or ValidTo, which makes
            // .Value throw.
            Int32 returnvalue=0;
            try
            {
                InstanceContext instanceContext = new InstanceContext(this);
                proxy = new Ac_AccessControlServiceClient(instanceContext);
                proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
                proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
                proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
                proxy.Open();
                // ValidTo minus (ValidFrom minus the server's current time) moves the end by the
                // same span the start moves. Example: with ValidFrom 10 days ahead and ValidTo 40
                // days ahead, the span is 10 days, so ValidTo becomes 30 days ahead and ValidFrom
                // becomes now.
                acveri.ValidTo = acveri.ValidTo.Value.Subtract(acveri.ValidFrom.Value.Subtract(ApplicationVariables.ServerDateTime));
                acveri.ValidFrom = ApplicationVariables.ServerDateTime;
                // Formatting as dd-MMM-yyyy and parsing back keeps only the date; for example,
                // 14:30 on a given day becomes midnight of that day. Both the format and the parse
                // use the current culture.
                acveri.ValidTo = Convert.ToDateTime(acveri.ValidTo.Value.ToString("dd-MMM-yyyy"));
                acveri.ValidFrom = Convert.ToDateTime(acveri.ValidFrom.Value.ToString("dd-MMM-yyyy"));

                // The tenant and machine key come from ApplicationVariables, not from acveri.
                // acveri has already been changed by this point, so a false result still leaves
                // the caller's object holding the shifted dates.
                returnvalue = proxy.Ac_UpdateFutureinactiveMembership(ApplicationVariables.TenantId, ApplicationVariables.MachineKey, acveri.MemberID, acveri.MemberProductInfoId, acveri.ValidFrom.Value, acveri.ValidTo.Value);
                proxy.Close();
                if (returnvalue > 0)
                {
                    // The local copy changes only after the service accepted the change. An
                    // exception from this local update is caught below and reported as false, even
                    // though the service side has already been updated.
                    ClientWrapper.updateFutureinactiveMembership(acveri, acmemb);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
                return false;
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
                return false;
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
                return false;
            }
           
        }

        public void IntimateAccessDeniedReasonToMemberInThread(List<InstantIntimationSent> _instantIntimationSent)
        {
            // Passes the reply, or an empty string, to IntimateAccessDeniedReasonToMemberComplete,
            // which is invoked without a null check.
            IntimateAccessDeniedReasonToMemberComplete(IntimateAccessDeniedReasonToMember(_instantIntimationSent));
        }

        /// <summary>
        /// Returns an empty string on failure and writes the error to the local error log.
        /// </summary>
        public string IntimateAccessDeniedReasonToMember(List<InstantIntimationSent> _instantIntimationSent)
        {
            // The machine and tenant written into the error log come from ApplicationVariables. A
            // null list fails at ToArray and is logged the same way as a service error.
            string returnvalue = string.Empty;
            try {
                InstanceContext instanceContext = new InstanceContext(this);
                proxy = new Ac_AccessControlServiceClient(instanceContext);
                proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
                proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
                proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
                proxy.Open();
                returnvalue = proxy.IntimateAccessDeniedReasonToMember(_instantIntimationSent.ToArray());
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
                ClientWrapper.InsertErrorlog(commException.ToString(), ApplicationVariables.MachineId, ApplicationVariables.ServerDateTime, ApplicationVariables.TenantId, ApplicationVariables.AssemblyVersion, "IntimateAccessDeniedReasonToMember", 0, "Push");

            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
                ClientWrapper.InsertErrorlog(timeoutException.ToString(), ApplicationVariables.MachineId, ApplicationVariables.ServerDateTime, ApplicationVariables.TenantId, ApplicationVariables.AssemblyVersion, "IntimateAccessDeniedReasonToMember", 0, "Push");
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
                ClientWrapper.InsertErrorlog(generalException.ToString(), ApplicationVariables.MachineId, ApplicationVariables.ServerDateTime, ApplicationVariables.TenantId, ApplicationVariables.AssemblyVersion, "IntimateAccessDeniedReasonToMember", 0, "Push");
            }
            return returnvalue;
        }

        // To update the freezing period
        public bool Ac_UpdateProductFreezingMembership(Ac_AccessVerification acveri, Ac_MemberTimeStamp acmemb)
        {
            // Asks the service for the membership end date after a freeze, using the server time
            // from ApplicationVariables, and stores the answer in acveri.ValidTo before checking
            // it. A null answer overwrites ValidTo with null and returns false without touching
            // local data. A value is written locally through updateProductFreezingMembership, and
            // the method returns true.
            try
            {
                InstanceContext instanceContext = new InstanceContext(this);
                proxy = new Ac_AccessControlServiceClient(instanceContext);
                proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
                proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
                proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
                proxy.Open();
                acveri.ValidTo = proxy.Ac_UpdateProductFreezingMembership(ApplicationVariables.TenantId, acveri.MemberID, ApplicationVariables.MachineKey, acveri.MemberProductInfoId, ApplicationVariables.ServerDateTime);
                proxy.Close();
                if (acveri.ValidTo.HasValue)
                {
                    ClientWrapper.updateProductFreezingMembership(acveri, acmemb);
                }
                else
                {
                    return false;
                }
                return true;
            }

            catch (CommunicationException commException)
            {
                proxy.Abort();
                return false;
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
                return false;
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
                return false;
            }

        }

        // Returns an empty list if nothing was found
        public List<MemberCommon> GetMemberSearchResult(int TenantId, string SearchBy, string SearchValue)
        {
            // The caller cannot tell a failed call from a search with no matches, because both
            // produce an empty list. Failures are aborted without logging.
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            MemberCommon[] membercommon = null;
            try
            {
                proxy.Open();
                membercommon = proxy.GetMemberSearchResult(TenantId, SearchBy, SearchValue);
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }
            if (membercommon == null) {
                return new List<MemberCommon>();
            }
            return membercommon.ToList();
        }
        #region Sync

        /// <summary>
        /// Runs one full two-way sync over a client it opens itself, in a fixed order: machine
        /// configuration, error logs, member enrollments, member access, member timestamps,
        /// reciprocity groups, countries, states, cities, shifts, access verification, users, user
        /// timestamps, user shifts, user shift timestamps, schedules, purposes, rooms and schedule
        /// users. Most stages read the table's Ac_Sync marker, upload local rows, download server
        /// rows, write them locally and record a new marker. A stage that throws logs the
        /// exception, and in most cases ends the method with the exception message.
        /// </summary>
        public string Ac_SyncAll(int TenantId, Int32 MachineId, String MachineKey, String EnrollmentKey, PrgressStatus pstatus)
        {
            // Holds the label of the stage in progress. Each stage sets it near its start, and the
            // catch writes it into the error log, so a failure is logged under whichever label was
            // set most recently.
            string  erorrmsg=string.Empty;
            string  returnmsg=string.Empty;
            Int32 retVal;
            // The batch size for the timestamp uploads, read from the timestampbatchcount setting.
            // A missing setting gives 0, and the first batched stage that reaches its division
            // then throws DivideByZeroException, which ends the run as a failed stage.
            Int32 syncRange = Convert.ToInt32(ConfigurationManager.AppSettings["timestampbatchcount"]);            
            InstanceContext instanceContext = new InstanceContext(this);          
            // A channel of this run's own: calls made while the sync runs replace the proxy field.
            Ac_AccessControlServiceClient proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;

            #region AC_AUTHMACHINETENANTCONFIG
            try
            {
                // Opened once here; every stage below shares this channel until the Close at the
                // end.
                proxy.Open();

                // pstatus carries three strings to the caller's display: ProgressPercentage as "N
                // %", Loadingcomponent for the current step and ProgressStatus for row counts.
                // Each stage overwrites them, so they show only the latest step.
                pstatus.ProgressPercentage = "1 %";
               //validating the Machine Key                
                pstatus.Loadingcomponent = "Setup Machine Configuration...";

                    //For  Ac_AuthMachineTenantConfig
                    erorrmsg = "Ac_SyncAll_Ac_AuthMachineTenantConfig";
                    // A null marker for Ac_AuthMachineTenantConfig is the only case that returns
                    // "invalidmachinekey". The client is closed first, and nothing else is synced.
                    Ac_Sync acsyncAuthMachineTenantConfig = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_AuthMachineTenantConfig");
                    
                //if the return acsync is null
                    if (acsyncAuthMachineTenantConfig == null)
                    {
                        try
                        {
                            proxy.Close();
                        }
                        catch (CommunicationException commException)
                        {
                            proxy.Abort();
                        }
                        catch (TimeoutException timeoutException)
                        {
                            proxy.Abort();
                        }
                        catch (System.Exception generalException)
                        {
                            proxy.Abort();
                        }
                        //Message
                        returnmsg = "invalidmachinekey";
                        return returnmsg;
                    }
                    else
                    {
                        pstatus.ProgressPercentage = "2 %";
                        //reading from client
                        Ac_AuthMachineTenantConfig acservertoClient = ClientWrapper.Ac_AuthMachineTenantConfig_ReadFromClient(TenantId, MachineId);

                        pstatus.ProgressPercentage = "4 %";
                        if (acservertoClient != null)
                        {
                            pstatus.ProgressPercentage = "5 %";
                            // The upload's result is overwritten by the download branch below, so
                            // only the local write of the server's configuration decides whether
                            // the marker is recorded.
                            retVal = proxy.Ac_AuthMachineTenantConfig_WritetoServer(TenantId, MachineId, MachineKey, acservertoClient);
                            pstatus.ProgressPercentage = "7 %";
                        }

                        Ac_AuthMachineTenantConfig[] acservertoClients = proxy.Ac_AuthMachineTenantConfig_ReadFromServer(TenantId, MachineId, MachineKey);
                        pstatus.ProgressPercentage = "8 %";
                        if (acservertoClients != null && (acservertoClients.Count()) > 0)
                        {
                            // Only the first configuration in the server's array is written
                            // locally.
                            retVal = ClientWrapper.Ac_AuthMachineTenantConfig_WritetoClient(acservertoClients[0]);
                        }
                        else
                        {
                            retVal = 0;
                        }
                        pstatus.ProgressPercentage = "9 %";
                        if (retVal > 0)
                        {
                            // EventId 0 is passed, which SyncWriteToServer leaves unset, so this
                            // marker records only the sync date. Here and in the paged stages,
                            // markers are written only when EnrollmentKey is null.
                            if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncAuthMachineTenantConfig.CurrentSync, TenantId, MachineId, MachineKey, 0, acsyncAuthMachineTenantConfig.TableName);
                        }
                        pstatus.ProgressPercentage = "10 %";
                    }
            }
            catch (Exception ex)
            {
                // The exception message becomes the run's result, and the full exception goes to
                // the local log under the stage label. Clearing the shared progress record lets
                // the next check in Subsequent_Sync see an idle record without waiting for the
                // stale-time limit.
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                // Clearing Sync Busy;
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);

                return returnmsg;
            }
            #endregion

            #region Ac_ErrorLog
            try 
            { 
                //For Ac_Errorlog
                erorrmsg = "Ac_SyncAll_Ac_ErrorLog";
                pstatus.Loadingcomponent = "Uploading error logs...";
                Ac_Sync acsyncAuthErrorLog = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_ErrorLog");
                pstatus.ProgressPercentage = "11 %";
                List<Ac_ErrorLog> acclientErrorlog = ClientWrapper.Ac_Errorlog_ReadFromClient(TenantId, MachineId);
                pstatus.ProgressPercentage = "12 %";
                if (acclientErrorlog != null && (acclientErrorlog.Count() > 0))
                {
                    pstatus.ProgressStatus = acclientErrorlog.Count() > 0 ? (acclientErrorlog.Count() + " Error Logs are uploding on server") : "";
 
                        // Error logs are sent in one call, not in syncRange batches. They are
                        // marked synced locally only when the service returns a positive count, so
                        // a zero reply leaves them to be sent again on the next run.
                        retVal = proxy.Ac_ErrorLog_WritetoServer(TenantId, MachineId, MachineKey, acclientErrorlog.ToArray());
                  if (retVal > 0)
                    {
                        // Clearing the table once error log has been synced
                        ClientWrapper.Ac_ErrorLog_MarkSync_WritetoClient(acclientErrorlog);
                    }
                }
                else
                {
                    retVal = 0;
                }
                pstatus.ProgressStatus=string.Empty;
                pstatus.ProgressPercentage = "13 %";
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region Ac_MemberEnrollment
            // Declared outside the try so the catch can still record a marker. It remains a new
            // Ac_Sync if the marker read itself throws.
            Ac_Sync acsyncMenberEnrollment = new Ac_Sync();
            // The highest EventId downloaded so far. It is seeded from the server's marker below,
            // so paging resumes where the last recorded position left off.
            Int64 lastenrollsyncid = 0;
            try 
            { 
                pstatus.Loadingcomponent = "Reading member enrollment information...";
                //For AC_MEMBERENROLLMENT
               erorrmsg = "Ac_SyncAll_Ac_MemberEnrollment"; 
                Ac_Sync acsyncMenberEnroll = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_MemberEnrollment");
                acsyncMenberEnrollment = acsyncMenberEnroll;
                pstatus.ProgressPercentage = "15 %";
                List<Ac_MemberEnrollment> acclientMenberEnroll = ClientWrapper.Ac_MemberEnrollment_ReadFromClient(TenantId, MachineId);
                pstatus.ProgressPercentage = "17 %";
                if (acclientMenberEnroll != null && (acclientMenberEnroll.Count() > 0))
                {
                    pstatus.Loadingcomponent = "Uploading member enrollment information...";
                    pstatus.ProgressStatus = acclientMenberEnroll.Count() > 0 ? (acclientMenberEnroll.Count() + " Member details are uploading on server") : "";
                    // Local enrollments are uploaded in one call. Its return value is not checked
                    // before the download starts, and these rows are not marked synced in this
                    // stage.
                    retVal = proxy.Ac_MemberEnrollment_WritetoServer(TenantId, MachineId, MachineKey, acclientMenberEnroll.ToArray());

                }
                else
                {
                    retVal = 0;
                }
                pstatus.ProgressStatus = "";
                pstatus.ProgressPercentage = "18 %";
                pstatus.Loadingcomponent = "Downloading member enrollment information...";

                int enrolldownloadcounter=0;
                lastenrollsyncid = acsyncMenberEnroll.EventId; // To get EventID of last record performed
                
                
                // Check members enrollment count in server
                Int32 serverenrollmentcount = proxy.MemberEnrollmentCount_ReadFromServer(TenantId, MachineId, EnrollmentKey, lastenrollsyncid);       
      
                // Paging loop. Example: with marker 500, the first batch holds EventIds 501 to
                // 1500; the local write succeeds, so lastenrollsyncid becomes 1500 and a marker
                // for 1500 is recorded, and the next request starts from 1500. The loop ends on a
                // null or empty batch, a failed local write, or a batch whose highest EventId is
                // not above the current one, which stops a repeated batch from looping forever.
                // The server count read above only feeds the progress text.
                do
                {
                    #region Batch-wise
                    Ac_MemberEnrollment[] acservertoClientMenberEnroll = proxy.Ac_MemberEnrollment_ReadFromServer_Batchwise(TenantId, MachineId, MachineKey, EnrollmentKey, lastenrollsyncid);
                    pstatus.ProgressPercentage = "19 %";
                    if (acservertoClientMenberEnroll != null && (acservertoClientMenberEnroll.Count() > 0))
                    {
                        if (acservertoClientMenberEnroll != null) { enrolldownloadcounter = enrolldownloadcounter + (acservertoClientMenberEnroll != null ? acservertoClientMenberEnroll.Count() : 0); }
                        pstatus.ProgressStatus = enrolldownloadcounter > 0 ? ("Processing " + enrolldownloadcounter + " Out Of " + serverenrollmentcount) : "";
                        retVal = ClientWrapper.Ac_MemberEnrollment_WritetoClient(acservertoClientMenberEnroll.ToList());
                        if (retVal > 0) 
                        {
                            // Max runs only on a non-empty batch, which the surrounding test
                            // guarantees, so it cannot throw for an empty sequence here.
                            if (lastenrollsyncid < acservertoClientMenberEnroll.Max(x => x.EventId)) 
                                lastenrollsyncid = acservertoClientMenberEnroll.Max(x => x.EventId);
                            else
                                break;
                            
                            // Recording the marker after every batch means an interrupted run
                            // resumes from the last batch written locally rather than from the
                            // start.
                            if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncMenberEnroll.CurrentSync, TenantId, MachineId, MachineKey, lastenrollsyncid, acsyncMenberEnroll.TableName);
                        }
                        else
                            break;
                    }
                    else
                        break;

                    #endregion
                }while(true);

                pstatus.ProgressStatus="";
                pstatus.ProgressPercentage = "20 %";
                // Records the final position once more after the loop, which covers exits that
                // skipped the per-batch marker write.
                if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncMenberEnroll.CurrentSync, TenantId, MachineId, MachineKey, lastenrollsyncid, acsyncMenberEnroll.TableName);


                retVal = 0;
                pstatus.ProgressPercentage = "21 %";
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg,0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                // Even on failure the marker is written with the last EventId reached, so batches
                // already written locally are not downloaded again on the next run.
                if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncMenberEnrollment.CurrentSync, TenantId, MachineId, MachineKey, lastenrollsyncid, acsyncMenberEnrollment.TableName);
                return returnmsg;
            }
            #endregion

            #region Ac_LiveMemberData

            Ac_Sync acsyncLiveMemberData = new Ac_Sync();
            Int64 lastMemberaccesssyncid = 0;
            try
            {
                pstatus.Loadingcomponent = "Downloading Member Access Information...";
                //For AC_LIVEMEMBERDATA               
                erorrmsg = "Ac_SyncAll_ac_memberbaseproductstatus";
                // Member access rows are tracked under the marker name ac_memberbaseproductstatus.
                // They are paged by EventID with the same stop rules as the enrollment loop.
                Ac_Sync acsyncLiveMemberData1 = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "ac_memberbaseproductstatus");
                acsyncLiveMemberData = acsyncLiveMemberData1;
                lastMemberaccesssyncid = acsyncLiveMemberData1.EventId;
    
                do
                {
                Ac_LiveMemberData[] acservertoClientLiveMemberData = proxy.Ac_LiveMemberData_ReadFromServer(TenantId, MachineId, MachineKey, EnrollmentKey, lastMemberaccesssyncid);
                pstatus.ProgressPercentage = "22 %";
                if (acservertoClientLiveMemberData != null && (acservertoClientLiveMemberData.Count() > 0))
                {
                        retVal = ClientWrapper.Ac_MemberAccess_WritetoClient(acservertoClientLiveMemberData.ToList());
                        if (retVal > 0)
                        {
                            // The position advances only when the batch's highest EventID is
                            // greater than the current one; an equal or lower maximum ends the
                            // loop.
                            if (lastMemberaccesssyncid < acservertoClientLiveMemberData.Max(x => x.EventID)) lastMemberaccesssyncid = acservertoClientLiveMemberData.Max(x => x.EventID);
                            else break;
                            if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncLiveMemberData1.CurrentSync, TenantId, MachineId, MachineKey, lastMemberaccesssyncid, acsyncLiveMemberData1.TableName);
                        }
                        else
                            break;
                }
                else
                    break;
 
                }while(true);
                pstatus.ProgressPercentage = "23 %";
                // Records the final position after the loop, as in the enrollment stage, and only
                // when EnrollmentKey is null.
                if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncLiveMemberData1.CurrentSync, TenantId, MachineId, MachineKey, lastMemberaccesssyncid, acsyncLiveMemberData1.TableName);

                retVal = 0;
                pstatus.ProgressStatus = "";
                pstatus.ProgressPercentage = "24 %";
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                // Clearing Sync Busy;
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);

                // As in the enrollment stage, the catch records the last EventID reached before
                // returning the message.
                if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncLiveMemberData.CurrentSync, TenantId, MachineId, MachineKey, lastMemberaccesssyncid, acsyncLiveMemberData.TableName);
                
                retVal = 0;
                return returnmsg;
            }
            #endregion

            #region Ac_MemberTimeStamp
            int retmemberts = 0;
            try { 
                //For Ac_MemberTimeStamp
                erorrmsg = "Ac_SyncAll_Ac_MemberTimeStamp";
                pstatus.Loadingcomponent = "Uploading Member time stamp information...";
                Ac_Sync acsyncMemberTs = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_MemberTimeStamp");
                pstatus.ProgressPercentage = "25 %";
                List<Ac_MemberTimeStamp> acclientMembets = ClientWrapper.Ac_MemberTimeStamp_ReadFromClient(TenantId, MachineId);
                pstatus.ProgressPercentage = "26 %";
                // Pending access-denied notices are read and sent inside this stage, before the
                // timestamp upload, so a failure there is logged under this stage's label and ends
                // the run through the same catch.
                List<InstantIntimationSent> acclientInstantIntimation = ClientWrapper.Ac_Get_InstantIntimation_ReadFromClient(TenantId, MachineId);
                    
                    #region Instant Intimation
                    // Notices are sent only when the list exists and has entries. They go up in a
                    // single call, not in syncRange batches.
                    if (acclientInstantIntimation != null)
                    { if (acclientInstantIntimation.Count > 0)
                        { 
                        string instantIntimationIds=string.Empty;
                        int itrationcounter = 0;
                        foreach (InstantIntimationSent _acess in acclientInstantIntimation)
                        {
                            itrationcounter++;
                            // Builds a comma-separated list of every pending id, with no separator
                            // after the last item. Example: ids 7, 9 and 12 give "7,9,12".
                            instantIntimationIds= instantIntimationIds + _acess.InstantIntimationSentId + (acclientInstantIntimation.Count == itrationcounter ? "" : ",");
                        }
                        // Keeps only the latest notice per member by SyncDate. Example: member A
                        // has notices at 10:00 and 10:05 and member B has one at 10:02, so two
                        // notices are sent, A's 10:05 and B's 10:02.
                        acclientInstantIntimation = acclientInstantIntimation.GroupBy(c => c.MemberID).Select(grp => new { MemberID = grp.Key, LastAccess = grp.OrderByDescending(x => x.SyncDate).First() }).ToList().Select(x => x.LastAccess).ToList();
                        var intimationstatus = proxy.IntimateAccessDeniedReasonToMember(acclientInstantIntimation.ToArray());
                        // The service's status is passed to the wrapper with the full id list
                        // built above, which also includes the notices that the grouping did not
                        // send.
                        ClientWrapper.IsCheckOrIsError_InstantSent(intimationstatus, instantIntimationIds);
                        }                    
                    }
                    #endregion

                // Timestamps go up in batches of syncRange rows, each batch as a separate service
                // call followed by its own local mark.
                if (acclientMembets != null && (acclientMembets.Count() > 0))
                {
                    pstatus.ProgressStatus = acclientMembets.Count() > 0 ? (acclientMembets.Count() + " Member Timestamps are uploading on server") : "";
                    pstatus.ProgressPercentage = "27 %";
                    // Batch count rounded up. Example: 250 timestamps with syncRange 100 give 250
                    // / 100 = 2, plus 1 for the remainder of 50, so there are three uploads of
                    // 100, 100 and 50 rows.
                    int totloop = acclientMembets.Count() / syncRange;
                   
                    if ((acclientMembets.Count() % syncRange) > 0) totloop++;
              // this loop is for passing the member timestamp in batches 
                    for (int i = 0; i < totloop; i++)
                    {
                        // Skip and Take select batch i again for the mark-sync call, so the rows
                        // marked are the same rows that were sent. A batch the service answers
                        // with zero stays unmarked and is read again on the next run.
                        retmemberts = proxy.Ac_MemberTimeStamp_WritetoServer(TenantId, MachineId, MachineKey, acclientMembets.Skip(i * syncRange).Take(syncRange).ToArray());
                        
                         //mark as synced so don't pass the lastsyncdate
                        if(retmemberts>0)ClientWrapper.Ac_MemberTimeStamp_MarkSync_WritetoClient(acclientMembets.Skip(i * syncRange).Take(syncRange).ToList());
                        // Shows the number of rows before the current batch, so in the example
                        // above the text reads 0, 100 and 200 out of 250, never the full count.
                        pstatus.ProgressStatus = totloop > 0 ? ("Processing " + i * syncRange + " Out Of " + acclientMembets.Count()) : "";
                    }   
                }
               pstatus.ProgressPercentage = "29 %";//Rev 5.1 
            }
            catch (ObjectDisposedException) { }  // Handled ObjectDisposedException                      
            catch (Exception ex)
            {
                // ObjectDisposedException has its own empty catch just above. In that case the
                // stage is abandoned without logging and the run continues with the next stage;
                // every other exception ends the run here.
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                // Clearing Sync Busy;
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);

                return returnmsg;
            }
            #endregion

            #region MemberReciprocityTenants

            try
            {
                   //For AC_RECIPROCITYTENANTGROUP
                pstatus.Loadingcomponent = "Extracting reciprocity tenant data...";
                erorrmsg = "Ac_SyncAll_AC_ReciprocityTenantGroup";
                // The reciprocity, country, state, city and shift stages download the whole list
                // each run and record the highest EventId as the marker, without checking
                // EnrollmentKey.
                Ac_Sync acsyncremotetenant = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "AC_ReciprocityTenantGroup");
                    pstatus.ProgressPercentage = "30 %";
                AC_ReciprocityTenantGroup[] acservertoClientremotetenant = proxy.Ac_ReciprocityTenantGroup_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "31 %";
                if (acservertoClientremotetenant != null && (acservertoClientremotetenant.Count() > 0))
                {
                    retVal = ClientWrapper.AC_ReciprocityTenantGroup_WritetoClient(acservertoClientremotetenant.ToList());
                }//client and server mn same count
                else
                {
                    retVal = 0;
                }
                pstatus.ProgressPercentage = "32 %";
                    if (retVal > 0)
                    {
                        // retVal is above zero only when the non-empty branch wrote rows, so Max
                        // never sees an empty array here.
                        SyncWriteToServer(proxy, acsyncremotetenant.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientremotetenant.Max(x => x.EventId), acsyncremotetenant.TableName);
                    }
                pstatus.ProgressPercentage = "30 %";//Rev 5.1
                }
            catch (ObjectDisposedException) { }  // Handled ObjectDisposedException 
            catch (Exception ex)
            {
                // As in the timestamp stage, ObjectDisposedException is swallowed above and the
                // run moves on; any other exception ends the run.
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region CountryMaster
            //For AC_COUNTRYMASTER

            try
            { 
                pstatus.Loadingcomponent = "Downloading country data...";
                erorrmsg = "Ac_SyncAll_CountryMaster";
                // Uses the same pattern as the reciprocity stage, but ObjectDisposedException is
                // not caught separately here, so it ends the run like any other exception.
                Ac_Sync acsyncCountryMaster = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "CountryMaster");
                    pstatus.ProgressPercentage = "33 %";
                CountryMaster[] acservertoClientCountryMaster = proxy.CountryMaster_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "34 %";
                if (acservertoClientCountryMaster != null && (acservertoClientCountryMaster.Count() > 0))
                {
                    pstatus.ProgressPercentage = "35 %";
                    retVal = ClientWrapper.CountryMaster_WritetoClient(acservertoClientCountryMaster.ToList());
                }//client and server mn same count
                else
                {
                    retVal = 0;
                }
                    if (retVal > 0)
                    {
                        // The country marker takes the highest EventId of the downloaded rows. It
                        // is reached only after a positive local write, so the array is not empty.
                        SyncWriteToServer(proxy, acsyncCountryMaster.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientCountryMaster.Max(x => x.EventId), acsyncCountryMaster.TableName);
                    }
                pstatus.ProgressPercentage = "36 %";//Rev 5.1
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region StateMaster
            //For AC_Statemaster

            try
            { 
                pstatus.Loadingcomponent = "Downloading state data...";
                erorrmsg = "Ac_SyncAll_StateMaster";
                // The state list, handled in the same way: full download, local write, and a
                // marker only when the write reports rows.
                Ac_Sync acsyncStateMaster = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "StateMaster");
                    pstatus.ProgressPercentage = "37 %";
                StateMaster[] acservertoClientStateMaster = proxy.StateMaster_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "38 %";
                if (acservertoClientStateMaster != null && (acservertoClientStateMaster.Count() > 0))
                {
                    retVal = ClientWrapper.StateMaster_WritetoClient(acservertoClientStateMaster.ToList());
                }
                else
                {
                    retVal = 0;
                }
                    if (retVal > 0)
                    {
                        SyncWriteToServer(proxy, acsyncStateMaster.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientStateMaster.Max(x => x.EventId), acsyncStateMaster.TableName);
                    }
                pstatus.ProgressPercentage = "39 %";//Rev 5.1
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region CityMaster
            //For AC_CITYMASTER

            try
            {
                pstatus.Loadingcomponent = "Downloading city data...";
                erorrmsg = "Ac_SyncAll_CityMaster";
                    pstatus.ProgressPercentage = "40 %";
                // The city list; the marker read here supplies the CurrentSync date that
                // SyncWriteToServer stores.
                Ac_Sync acsyncCityMaster = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "CityMaster");
                    pstatus.ProgressPercentage = "41 %";
                CityMaster[] acservertoClientCityMaster = proxy.CityMaster_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "42 %";
                if (acservertoClientCityMaster != null && (acservertoClientCityMaster.Count() > 0))
                {
                    retVal = ClientWrapper.CityMaster_WritetoClient(acservertoClientCityMaster.ToList());
                }
                else
                {
                    retVal = 0;
                }
                pstatus.ProgressPercentage = "43 %";
                    if (retVal > 0)
                    {
                        SyncWriteToServer(proxy, acsyncCityMaster.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientCityMaster.Max(x => x.EventId), acsyncCityMaster.TableName);
                    }
                pstatus.ProgressPercentage = "44 %";//Rev 5.1
             }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region ShiftMaster
            //For AC_SHIFTMASTER

            try
            { 
                pstatus.Loadingcomponent = "Downloading shift data...";
                erorrmsg = "Ac_SyncAll_ShiftMaster";
                // The shift list, with the same null and empty handling as the other reference
                // lists.
                Ac_Sync acsyncShiftMaster = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "ShiftMaster");
                    pstatus.ProgressPercentage = "45 %";
                ShiftMaster[] acservertoClientShiftMaster = proxy.ShiftMaster_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "46 %";
                if (acservertoClientShiftMaster != null && (acservertoClientShiftMaster.Count() > 0))
                {
                    retVal = ClientWrapper.ShiftMaster_WritetoClient(acservertoClientShiftMaster.ToList());
                }
                else
                {
                    retVal = 0;
                }
                    if (retVal > 0)
                    {
                        SyncWriteToServer(proxy, acsyncShiftMaster.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientShiftMaster.Max(x => x.EventId), acsyncShiftMaster.TableName);
                    }
                pstatus.ProgressPercentage = "47 %";//Rev 5.1
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region 6-AccessVerification
            // Declared before the try so the catch can record how far the paged download got, even
            // if the marker read failed.
            Ac_Sync acsyncAccessVerification = new Ac_Sync();
            Int64 lastAccessmemsyncid = 0;
            try 
            { 
                pstatus.Loadingcomponent = "Reading access verification information...";
                //For AC_ACCESSVERIFICATION_CUSTOMER
                erorrmsg = "Ac_SyncAll_Ac_AccessVerificationCustomer";
                Ac_Sync acsyncAccessVerification1 = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_AccessVerificationCustomer");
                acsyncAccessVerification = acsyncAccessVerification1;
                pstatus.ProgressPercentage = "48 %";
                List<Ac_AccessVerification> acclientaccessverification = ClientWrapper.Ac_AccessVerification_ReadFromClient(TenantId, MachineId);
                if (acclientaccessverification != null && (acclientaccessverification.Count() > 0))
                {
                    // Local access-verification rows are uploaded in one call and marked synced
                    // only on a positive reply.
                    retVal = proxy.Ac_AccessVerification_WritetoServer(TenantId, MachineId, MachineKey, acclientaccessverification.ToArray());
                    pstatus.ProgressPercentage = "48 %";
                    if (retVal > 0)
                    {
                        // Marking the uploaded access verification rows as synced
                        ClientWrapper.Ac_AccessVerification_MarkSync_WritetoClient(acclientaccessverification.ToList());
                        pstatus.ProgressPercentage = "49 %";
                    }
                }
                pstatus.ProgressPercentage = "49 %";
                pstatus.Loadingcomponent = "Downloading access verification information...";
                //For AC_ACCESSVERIFICATION_CUSTOMER
                lastAccessmemsyncid = acsyncAccessVerification1.EventId;
                //Server AccessVerification Count
                Int32 serveraccessvericount = proxy.AccessVerificationCustomerCount_ReadFromServer(TenantId, MachineId, EnrollmentKey, lastAccessmemsyncid);
                Int32 fetchaccessvericount = 0;
                // Same paging rules as the enrollment loop, keyed on EventId from the
                // Ac_AccessVerificationCustomer marker. The server count read above is used only
                // for the progress text.
                do
                { 
                Ac_AccessVerification[] acservertoClientaccessverification = proxy.Ac_AccessVerification_ReadFromServer_Batchwise(TenantId, MachineId, MachineKey, EnrollmentKey, lastAccessmemsyncid);
                if (acservertoClientaccessverification != null && (acservertoClientaccessverification.Count() > 0))
                {
                    if (acservertoClientaccessverification != null) { fetchaccessvericount = fetchaccessvericount + (acservertoClientaccessverification != null ? acservertoClientaccessverification.Count() : 0); };
                    pstatus.ProgressStatus = fetchaccessvericount > 0 ? ("Processing " + fetchaccessvericount + " Out Of " + serveraccessvericount) : "";
                    retVal = ClientWrapper.Ac_AccessVerification_WritetoClient(acservertoClientaccessverification.ToList());
                    if (retVal > 0)
                    {
                        if (lastAccessmemsyncid < acservertoClientaccessverification.Max(x => x.EventId)) lastAccessmemsyncid = acservertoClientaccessverification.Max(x => x.EventId);
                        else break;
                        // A marker is written after each batch when EnrollmentKey is null, so
                        // progress survives a later failure in this loop.
                        if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncAccessVerification1.CurrentSync, TenantId, MachineId, MachineKey, lastAccessmemsyncid, acsyncAccessVerification1.TableName);
                    }
                    else
                        break;
                }
                else
                {
                    retVal = 0;
                    break;
                }

                }while(true);

                pstatus.ProgressPercentage = "49 %";

                pstatus.ProgressPercentage = "50 %";
                pstatus.Loadingcomponent = "Uploading access verification information...";
                if(EnrollmentKey == null){
                    if(EnrollmentKey == null)SyncWriteToServer(proxy, acsyncAccessVerification1.CurrentSync, TenantId, MachineId, MachineKey, lastAccessmemsyncid, acsyncAccessVerification1.TableName);
                    }

                pstatus.ProgressStatus = "";
                pstatus.ProgressPercentage = "51 %";
            }// Handled ObjectDisposedException
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                // Records the last EventId reached before returning the message, as the enrollment
                // catch does.
                if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncAccessVerification.CurrentSync, TenantId, MachineId, MachineKey, lastAccessmemsyncid, acsyncAccessVerification.TableName);
                return returnmsg;
            }
            #endregion          

            #region AC_AUTHUSERS
            try 
            { 
                //For AC_AUTHUSERS
                pstatus.Loadingcomponent = "Downloading User information...";
                erorrmsg="Ac_SyncAll_Ac_Users";
                Ac_Sync acsyncAuthUsers = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_Users");
            pstatus.ProgressPercentage = "52 %";
                List<AC_Users> acclientusers = ClientWrapper.Ac_Users_ReadFromClient(TenantId, MachineId);
                pstatus.ProgressPercentage = "53 %";
                // The local user list is uploaded whenever it is not null, even when it is empty,
                // and the download follows whatever the upload returned.
                if (acclientusers != null)
                {
                    retVal = proxy.AC_Users_WritetoServer(TenantId, MachineId, MachineKey, acclientusers.ToArray());
                pstatus.ProgressPercentage = "54 %";
                }
                pstatus.ProgressPercentage = "55 %";
             AC_Users[] acservertoClientUsers = proxy.Ac_Users_ReadFromServer(TenantId, MachineId, MachineKey, EnrollmentKey);

             if (acservertoClientUsers != null)
             {
                    if ((acservertoClientUsers != null ? acservertoClientUsers.Count() : 0) > 0)
                    {
                        retVal = ClientWrapper.Ac_Users_WritetoClient(acservertoClientUsers.ToList());
                        pstatus.ProgressPercentage = "56 %";
                        // Of the two steps in this stage, only the marker write depends on
                        // EnrollmentKey. It uses the highest EventId among the downloaded users.
                        if (EnrollmentKey == null) SyncWriteToServer(proxy, acsyncAuthUsers.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientUsers.Max(x => x.EventId), acsyncAuthUsers.TableName);
                    }
             }
                pstatus.ProgressPercentage = "57 %";
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region ac_USERTIMESTAMP
            try
            { 
                //For ac_USERTIMESTAMP
                pstatus.Loadingcomponent = "Uploading user time stamp information...";
                // This stage does not set erorrmsg, so a failure here is logged with the label
                // left by the users stage, "Ac_SyncAll_Ac_Users".
                Ac_Sync acsyncAuthUserTs = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_UserTimeStamp");
                pstatus.ProgressPercentage = "58 %";
                List<Ac_UserTimeStamp> acclientUserTs = ClientWrapper.Ac_UserTimeStamp_ReadFromClient(TenantId, MachineId);
                pstatus.ProgressPercentage = "60 %";
                if (acclientUserTs != null)
                {
                    // The division runs even when the list is empty, so a syncRange of 0 fails
                    // here. With a positive syncRange, an empty list gives zero batches.
                    int totloop = acclientUserTs.Count() / syncRange;
                if ((acclientUserTs.Count() % syncRange) > 0 ) totloop++;

                for (int i = 0; i < totloop; i++)
                {

                    retVal=proxy.Ac_UserTimeStamp_WritetoServer(TenantId, MachineId, MachineKey, acclientUserTs.Skip(i*syncRange).Take(syncRange).ToArray());
                    
                    // Each batch is marked synced only after the service returns a positive count
                    // for it.
                    if (retVal > 0) ClientWrapper.Ac_UserTimeStamp_MarkSync_WritetoClient(acclientUserTs.Skip(i * syncRange).Take(syncRange).ToList());
                    pstatus.ProgressStatus = totloop > 0 ? ("Processing " + i*syncRange + " Out Of " + acclientUserTs.Count()) : "";
                    }
                }
            }
            catch (ObjectDisposedException objdisposed ) 
            {
                // Unlike the member timestamp stage, this stage logs ObjectDisposedException and
                // ends the run.
                returnmsg = objdisposed.Message.ToString();
                ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region Ac_UserShift
            try 
            { 
                //For Ac_UserShift
                pstatus.Loadingcomponent = "Uploading user shift information...";
                erorrmsg="Ac_SyncAll_Ac_UserShift";
                Ac_Sync acsyncUserShift = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_UserShift");
                pstatus.ProgressPercentage = "64 %";
                List<Ac_UserShift> acclientUserShift = ClientWrapper.Ac_UserShift_ReadFromClient(TenantId, MachineId);
                pstatus.ProgressPercentage = "65 %";
                if (acclientUserShift != null)
                {
                    // User shifts are uploaded when the local list is not null, and marked synced
                    // on a positive reply.
                    retVal = proxy.Ac_UserShift_WritetoServer(TenantId, MachineId, MachineKey, acclientUserShift.ToArray());
                    if (retVal > 0)
                    {
                        ClientWrapper.Ac_UserShift_MarkSync_WritetoClient(acclientUserShift);
                    }
                }
                pstatus.Loadingcomponent = "Downloading user shift information...";
                //For Ac_UserShift
                pstatus.ProgressPercentage = "66 %";
                Ac_UserShift[] acservertoClientUserShift = proxy.Ac_UserShift_ReadFromServer(TenantId, MachineId, MachineKey);

                if (acservertoClientUserShift != null)
                {
                    if ((acservertoClientUserShift != null ? acservertoClientUserShift.Count() : 0) > 0)
                    {
                        retVal = ClientWrapper.Ac_UserShift_WritetoClient(acservertoClientUserShift.ToList());
                        // The marker is recorded right after the local write, whatever that write
                        // returned, and without checking EnrollmentKey.
                        SyncWriteToServer(proxy, acsyncUserShift.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientUserShift.Max(x => x.EventId), acsyncUserShift.TableName);
                    }
                }
                pstatus.ProgressPercentage = "67 %";
            }// Handled ObjectDisposedException
            catch (ObjectDisposedException objdisposed )
            {
                returnmsg = objdisposed.Message.ToString();
                ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            catch (Exception ex)
            {
                // Unlike most stages in this method, this catch does not clear the shared progress
                // record.
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                return returnmsg;
            }
            #endregion

            #region Ac_UserShiftTimeStamp
            try 
            { 
                //For Ac_UserShiftTimeStamp
                pstatus.Loadingcomponent = "Uploading User shift time stamp information...";
                erorrmsg="Ac_SyncAll_Ac_UserShiftTimeStamp";
                Ac_Sync acsyncUserShiftTs = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Ac_UserShiftTimeStamp");
                pstatus.ProgressPercentage = "68 %";
                List<Ac_UserShiftTimeStamp> acclientUserShiftTs = ClientWrapper.Ac_UserShiftTimeStamp_ReadFromClient(TenantId, MachineId);
                pstatus.ProgressPercentage = "69 %";
                if (acclientUserShiftTs != null)
                {
                    int totloop = acclientUserShiftTs.Count() / syncRange;
                    if ((acclientUserShiftTs.Count() % syncRange) > 0) totloop++;

                    for (int i = 0; i < totloop; i++)
                    {
                        // Batched like the member timestamps, with the same rounding up of the
                        // batch count and a mark after each accepted batch.
                        retVal = proxy.Ac_UserShiftTimeStamp_WritetoServer(TenantId, MachineId, MachineKey, acclientUserShiftTs.Skip(i * syncRange).Take(syncRange).ToArray());
                        if (retVal > 0) ClientWrapper.Ac_UserShiftTimeStamp_MarkSync_WritetoClient(acclientUserShiftTs.Skip(i * syncRange).Take(syncRange).ToList());
                        pstatus.ProgressStatus = totloop > 0 ? ("Processing " + i * syncRange + " Out Of " + acclientUserShiftTs.Count()) : "";
                    }
                }
                pstatus.ProgressPercentage = "70 %";
            }
            catch (ObjectDisposedException objdisposed )
            {
                returnmsg = objdisposed.Message.ToString();
                ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            catch (Exception ex)
            {
                // Like the user shift stage, this catch logs and returns without clearing the
                // shared progress record.
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                return returnmsg;
            }
            #endregion

            #region 2-schedule

            #region schedule

            //For schedule
            try
            {
                pstatus.Loadingcomponent = "Downloading schedule information...";


                erorrmsg = "Ac_SyncAll_Schedule";
                Ac_Sync acsyncschedule = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Schedule");

                pstatus.ProgressPercentage = "73 %";

                // Reads the local schedule rows and both cross-reference lists with IsOffline
                // false and no id filter; these are the rows sent up next.
                List<Schedule> aclocalschedlist = ClientWrapper.Schedule_ReadFromClient(TenantId, MachineId, null, false, string.Empty);
                List<ScheduleXref_Users> aclocalschedXreflist = ClientWrapper.ScheduleXref_Users_ReadFromClient(TenantId, MachineId, null, false, string.Empty);
                List<ScheduleXref_Members> aclocalschedXrefmemlist = ClientWrapper.ScheduleXref_Members_ReadFromClient(TenantId, MachineId, null, false, string.Empty);

                pstatus.ProgressPercentage = "74 %";

                
                if (aclocalschedlist != null)
                {
                    
                        // Only the schedule list is checked for null; the two cross-reference
                        // lists are converted to arrays in the same call.
                        AppmtSuccessMsgList[] retschedulemessages = proxy.Schedule_WritetoServer(TenantId, MachineId, MachineKey, aclocalschedlist.ToArray(), aclocalschedXreflist.ToArray(), aclocalschedXrefmemlist.ToArray());
                        // A null reply skips both the status update and the offline resend; the
                        // download below still runs.
                        if (retschedulemessages != null) { 
                               //Rev 5.3
                            ClientWrapper.Schedule_Local_UpdateStatusMessage(retschedulemessages.ToList());                            
                            // Once the service's per-row messages are stored locally, the three
                            // lists are cleared and read again with IsOffline true, filtered by
                            // the ids in those messages. Example: messages with
                            // ClientXref_ScheduleId 4 and 6 give the id string "4,6".
                            aclocalschedlist.Clear();
                            aclocalschedXreflist.Clear();
                            aclocalschedXrefmemlist.Clear();
                            
                            aclocalschedlist = ClientWrapper.Schedule_ReadFromClient(TenantId, MachineId, null,true,string.Join(",",retschedulemessages.Select(i=>i.ClientXref_ScheduleId)));
                            aclocalschedXreflist = ClientWrapper.ScheduleXref_Users_ReadFromClient(TenantId, MachineId, null, true, string.Join(",", retschedulemessages.Select(i => i.ScheduleXref_UserAutoId)));
                            aclocalschedXrefmemlist = ClientWrapper.ScheduleXref_Members_ReadFromClient(TenantId, MachineId, null, true, string.Join(",", retschedulemessages.Select(i => i.ScheduleXref_MemberAutoId)));

                            if (aclocalschedlist != null)
                            {
                                // The rows named by the replies are sent again in a second upload
                                // through Schedule_Offline_WritetoServer.
                                String retoffline = proxy.Schedule_Offline_WritetoServer(TenantId, MachineId, MachineKey, aclocalschedlist.ToArray(), aclocalschedXreflist.ToArray(), aclocalschedXrefmemlist.ToArray());
                            }
                        } 
                }

                //FROM SERVER TO CLIENT
                Schedule[] acservertoClientschedule = proxy.Schedule_ReadFromServer(TenantId, MachineId, MachineKey);
                pstatus.ProgressPercentage = "75 %";
                ScheduleXref_Users[] ServertoClientschedulexrefusertlist = proxy.ScheduleXref_Users_ReadFromServer(TenantId, MachineId, MachineKey);
                ScheduleXref_Members[] ServertoClientschedulexrefmemlist = proxy.ScheduleXref_Members_ReadFromServer(TenantId, MachineId, MachineKey);
                pstatus.ProgressPercentage = "76 %";
                // Schedules are written locally only when all three server arrays are present and
                // non-empty. A reply with schedules but no member cross-references therefore
                // writes nothing and records no marker.
                if (acservertoClientschedule != null && ServertoClientschedulexrefusertlist != null && ServertoClientschedulexrefmemlist != null)
                {
                    
                    if ((acservertoClientschedule.Count()) > 0 && (ServertoClientschedulexrefusertlist.Count()) > 0 && (ServertoClientschedulexrefmemlist.Count()) >0)
                    {
                        retVal = ClientWrapper.Schedule_WritetoClient(acservertoClientschedule.ToList(), ServertoClientschedulexrefusertlist.ToList(), ServertoClientschedulexrefmemlist.ToList());
                    
                        //Rev4 added 
                        if (retVal > 0)
                        {
                            // Schedule_Local_Update runs after a successful local write, and its
                            // result replaces retVal. The marker is then recorded whatever it
                            // returned, without checking EnrollmentKey.
                            retVal = ClientWrapper.Schedule_Local_Update();//Rev 4.1
                       
                     SyncWriteToServer(proxy, acsyncschedule.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientschedule.Max(x => x.EventId), acsyncschedule.TableName);
                        }
                    }
                }
                //End Rev4 added 

                pstatus.ProgressPercentage = "77 %";
            }
            catch (ObjectDisposedException objdisposed )
            {
                returnmsg = objdisposed.Message.ToString();
                ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;

            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region purpose
            //For purpose
            try
                {
                    pstatus.Loadingcomponent = "Downloading schedule purpose information...";
                    erorrmsg = "Ac_SyncAll_Schedule_Purpose";
                    // The purpose, room and schedule-user stages follow the reference-list
                    // pattern: full download, local write, and a marker with the highest EventId
                    // when the write reports rows.
                    Ac_Sync acsyncschedulepurpose = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Schedule_Purpose");

                    pstatus.ProgressPercentage = "78 %";
                    Schedule_Purpose[] acservertoClientschedulepurposelist = proxy.Schedule_Purpose_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "79 %";
                    if (acservertoClientschedulepurposelist != null && (acservertoClientschedulepurposelist.Count() > 0))
                    {
                        retVal = ClientWrapper.Schedule_Purpose_WritetoClient(acservertoClientschedulepurposelist.ToList());
                    }
                    else
                    {
                        retVal = 0;
                    }

                    pstatus.ProgressPercentage = "80 %";

                    if (retVal > 0)
                    {
                    // Reached only after a positive local write, so the purpose array is non-empty
                    // and Max is defined.
                    SyncWriteToServer(proxy, acsyncschedulepurpose.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientschedulepurposelist.Max(x => x.EventId), acsyncschedulepurpose.TableName);
                    }

                    pstatus.ProgressPercentage = "81 %";
                }
            catch (ObjectDisposedException objdisposed )
            {
                returnmsg = objdisposed.Message.ToString();
                ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            #endregion

            #region room
            //For room
            try
                {
                    pstatus.Loadingcomponent = "Downloading schedule room information...";
                    erorrmsg = "Ac_SyncAll_Schedule_Room";
                    // The room stage; its marker name is Schedule_Room, and failures are logged
                    // under "Ac_SyncAll_Schedule_Room".
                    Ac_Sync acsyncscheduleroom = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Schedule_Room");

                    pstatus.ProgressPercentage = "82 %";
                    Schedule_Room[] acservertoClientschedulepurposelist = proxy.Schedule_Room_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "83 %";
                    if (acservertoClientschedulepurposelist != null && (acservertoClientschedulepurposelist.Count() > 0))
                    {
                        retVal = ClientWrapper.Schedule_Room_WritetoClient(acservertoClientschedulepurposelist.ToList());
                    }
                    else
                    {
                        retVal = 0;
                    }

                    pstatus.ProgressPercentage = "85 %";

                    if (retVal > 0)
                    {
                        // The marker uses the highest EventId of the downloaded room rows, and is
                        // written only after a positive local write.
                        SyncWriteToServer(proxy, acsyncscheduleroom.CurrentSync, TenantId, MachineId, MachineKey, acservertoClientschedulepurposelist.Max(x => x.EventId), acsyncscheduleroom.TableName);
                    }
                    pstatus.ProgressPercentage = "87 %";
                }
            catch (ObjectDisposedException objdisposed )
            {
                returnmsg = objdisposed.Message.ToString();
                ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                return returnmsg;
            }
            catch (Exception ex)
                {
                    returnmsg = ex.Message.ToString();
                    ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                    return returnmsg;
                }
            #endregion

            #region Schedule_Users
            //For Schedule_Users
            try
                {
                    pstatus.Loadingcomponent = "Downloading schedule users information...";
                    erorrmsg = "Ac_SyncAll_Schedule_Users";
                    Ac_Sync acsyncschedule_users = proxy.Ac_Sync_ReadFromServer(TenantId, MachineId, MachineKey, "Schedule_Users");

                    pstatus.ProgressPercentage = "90 %";
                    Schedule_Users[] ServertoClientschedules_uList = proxy.Schedule_Users_ReadFromServer(TenantId, MachineId, MachineKey);
                    pstatus.ProgressPercentage = "92 %";
                    // Schedule users are the last stage. Their local write decides whether the
                    // final marker is recorded.
                    if (ServertoClientschedules_uList != null && (ServertoClientschedules_uList.Count() > 0))
                    {
                        retVal = ClientWrapper.Schedule_Users_WritetoClient(ServertoClientschedules_uList.ToList());
                    pstatus.ProgressPercentage = "95 %";
                    }
                    else
                    {
                        retVal = 0;
                    }

                    pstatus.ProgressPercentage = "98 %";
                    if (retVal > 0) 
                    {
                        SyncWriteToServer(proxy, acsyncschedule_users.CurrentSync, TenantId, MachineId, MachineKey, ServertoClientschedules_uList.Max(x => x.EventId), acsyncschedule_users.TableName);
                    }

                    // Progress reaches 100 % and "Completed" here, before the cleanup script and
                    // Close run.
                    pstatus.ProgressPercentage = "100 %";

                    pstatus.Loadingcomponent = "Completed";

                    pstatus.ProgressStatus = "";
                }
                catch (ObjectDisposedException objdisposed)
                {
                    returnmsg = objdisposed.Message.ToString();
                    ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                    return returnmsg;
                }
            catch (Exception ex)
                {
                    returnmsg = ex.Message.ToString();
                    ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    ClientWrapper.Update_SyncProgressData(false, string.Empty, string.Empty);
                    return returnmsg;
                }
            #endregion
            #endregion

            // The wrapper's cleanup runs only when no stage returned early.
            ClientWrapper.Clean_DB_Script();
            
            try
            {
                // Close can throw on a faulted channel; each catch falls back to Abort so the
                // method still returns the collected message.
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.ObjectDisposedException ObjdisposexProxy)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }

            // Empty after a full run. A stage whose ObjectDisposedException was swallowed leaves
            // it unchanged.
            return returnmsg;
        }
                    #endregion

        #region Member Sync - Member Access
        /// <summary>
        /// Downloads members, member access, access verification, users, schedules, purposes, rooms
        /// and schedule users into local storage once each, with no uploads, paging, markers or
        /// progress-record changes. The client is never opened explicitly; WCF opens it on the
        /// first call. Every stage except access verification returns its exception message at
        /// once.
        /// </summary>
        public string Ac_SyncMemberUser(int TenantId, Int32 MachineId, String MachineKey, String EnrollmentKey, PrgressStatus pstatus)
        {
            string erorrmsg = string.Empty;
            string returnmsg = string.Empty;
  
            Int32 retVal;           
            InstanceContext instanceContext = new InstanceContext(this);
            Ac_AccessControlServiceClient proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;

            #region Ac_MemberEnrollment
            //For AC_MEMBERENROLLMENT
            erorrmsg = "Ac_SyncMember_Ac_MemberEnrollment";
            Ac_Sync acsyncMenberEnrollment = new Ac_Sync();
            try
            {
                // EventId 0 requests the first batch only. No loop follows, so rows beyond that
                // batch are not fetched here.
                Ac_MemberEnrollment[] acservertoClientMenberEnroll = proxy.Ac_MemberEnrollment_ReadFromServer_Batchwise(TenantId, MachineId, MachineKey, EnrollmentKey, 0);
                pstatus.ProgressPercentage = "19 %";
                if (acservertoClientMenberEnroll != null && (acservertoClientMenberEnroll.Count() > 0))
                {
                    retVal = ClientWrapper.Ac_MemberEnrollment_WritetoClient(acservertoClientMenberEnroll.ToList());
                }
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                return returnmsg;
            }
            #endregion

            #region Ac_LiveMemberData
            //For ac_user
            erorrmsg = "Ac_SyncMember_ac_memberbaseproductstatus";
            Ac_Sync acsyncLiveMemberData = new Ac_Sync();  
            try
            {
                // Member access is read from EventId 0 as a single batch and written locally when
                // it is not empty.
                Ac_LiveMemberData[] acservertoClientLiveMemberData = proxy.Ac_LiveMemberData_ReadFromServer(TenantId, MachineId, MachineKey, EnrollmentKey, 0);
                if (acservertoClientLiveMemberData != null && (acservertoClientLiveMemberData.Count() > 0))
                {
                    retVal = ClientWrapper.Ac_MemberAccess_WritetoClient(acservertoClientLiveMemberData.ToList());
                }
            }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                return returnmsg;
            }            
            #endregion

            #region Ac_AccessVerification
            erorrmsg = "Ac_SyncMember_Ac_AccessVerificationCustomer";

            Ac_Sync acsyncAccessVerification = new Ac_Sync();    
        //For AC_ACCESSVERIFICATION_CUSTOMER
            try
            {
                // Access verification is likewise read as a single batch from EventId 0.
                Ac_AccessVerification[] acservertoClientaccessverification = proxy.Ac_AccessVerification_ReadFromServer_Batchwise(TenantId, MachineId, MachineKey, EnrollmentKey, 0);
                if (acservertoClientaccessverification != null && (acservertoClientaccessverification.Count() > 0))
                {
                    retVal = ClientWrapper.Ac_AccessVerification_WritetoClient(acservertoClientaccessverification.ToList());
                }
                else
                {
                    retVal = 0;
                }
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                // This stage logs the failure and continues. If no later stage fails, the method
                // returns the message recorded here.
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
            }
            #endregion        

            #region AC_AUTHUSERS
        //For AC_AUTHUSERS
            try 
            { 
                erorrmsg="Ac_SyncMember_Ac_Users";
                // Server users are written locally when the array is non-empty; nothing is
                // uploaded first, unlike in Ac_SyncAll.
                AC_Users[] acservertoClientUsers = proxy.Ac_Users_ReadFromServer(TenantId, MachineId, MachineKey, EnrollmentKey);

                if (acservertoClientUsers != null)
                {
                    if ((acservertoClientUsers != null ? acservertoClientUsers.Count() : 0) > 0)
                    {
                        retVal = ClientWrapper.Ac_Users_WritetoClient(acservertoClientUsers.ToList());
                    }
                }
                pstatus.ProgressPercentage = "57 %";
             }
            catch (Exception ex)
            {
                returnmsg = ex.Message.ToString();
                ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                return returnmsg;
            }
            #endregion

            #region Schedule

            #region schedule
            //For schedule
            try
                {
                    erorrmsg = "Ac_SyncMember_Schedule";
                    Schedule[] acservertoClientschedule = proxy.Schedule_ReadFromServer(TenantId, MachineId, MachineKey);
                    ScheduleXref_Users[] ServertoClientschedulexrefusertlist = proxy.ScheduleXref_Users_ReadFromServer(TenantId, MachineId, MachineKey);
                    ScheduleXref_Members[] ServertoClientschedulexrefmemlist = proxy.ScheduleXref_Members_ReadFromServer(TenantId, MachineId, MachineKey);

                    // The same rule as the full sync: schedules are written only when all three
                    // arrays are present and non-empty.
                    if (acservertoClientschedule != null && ServertoClientschedulexrefusertlist != null && ServertoClientschedulexrefmemlist != null)
                    {

                        if ((acservertoClientschedule.Count()) > 0 && (ServertoClientschedulexrefusertlist.Count()) > 0 && (ServertoClientschedulexrefmemlist.Count()) > 0)
                        {
                            retVal = ClientWrapper.Schedule_WritetoClient(acservertoClientschedule.ToList(), ServertoClientschedulexrefusertlist.ToList(), ServertoClientschedulexrefmemlist.ToList());
                        }
                    }
                }
                catch (ObjectDisposedException objdisposed)
                {
                    returnmsg = objdisposed.Message.ToString();
                    ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    return returnmsg;
                }
                catch (Exception ex)
                {
                    returnmsg = ex.Message.ToString();
                    ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    return returnmsg;
                }
            #endregion

            #region purpose
            //For purpose
            try
                 {
                     pstatus.Loadingcomponent = "Downloading schedule purpose information...";
                     erorrmsg = "Ac_SyncMember_Schedule_Purpose";

                     // Purposes are downloaded and written locally; the progress text changes
                     // here, but no percentage is set.
                     Schedule_Purpose[] acservertoClientschedulepurposelist = proxy.Schedule_Purpose_ReadFromServer(TenantId, MachineId, MachineKey);
                     if (acservertoClientschedulepurposelist != null && (acservertoClientschedulepurposelist.Count() > 0))
                     {
                         retVal = ClientWrapper.Schedule_Purpose_WritetoClient(acservertoClientschedulepurposelist.ToList());
                     }
                     else
                     {
                         retVal = 0;
                     }
                 }
                catch (ObjectDisposedException objdisposed)
                 {
                     returnmsg = objdisposed.Message.ToString();
                     ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                     return returnmsg;
                 }
                catch (Exception ex)
                 {
                     returnmsg = ex.Message.ToString();
                     ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                     return returnmsg;
                 }
            #endregion

            #region room
            //For room
            try
                {
                    erorrmsg = "Ac_SyncMember_Schedule_Room";
                    // Rooms are read into a variable named for purposes and written locally when
                    // the array is not empty.
                    Schedule_Room[] acservertoClientschedulepurposelist = proxy.Schedule_Room_ReadFromServer(TenantId, MachineId, MachineKey);
                    if (acservertoClientschedulepurposelist != null && (acservertoClientschedulepurposelist.Count() > 0))
                    {
                        retVal = ClientWrapper.Schedule_Room_WritetoClient(acservertoClientschedulepurposelist.ToList());
                    }
                    else
                    {
                        retVal = 0;
                    }
                }
                catch (ObjectDisposedException objdisposed)
                {
                    returnmsg = objdisposed.Message.ToString();
                    ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    return returnmsg;
                }
                catch (Exception ex)
                {
                    returnmsg = ex.Message.ToString();
                    ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    return returnmsg;
                }
            #endregion

            #region Schedule_Users
            //For Schedule_Users
            try
                {
                    erorrmsg = "Ac_SyncMember_Schedule_Users";
                    // Schedule users form the last stage before Close.
                    Schedule_Users[] ServertoClientschedules_uList = proxy.Schedule_Users_ReadFromServer(TenantId, MachineId, MachineKey);
                    if (ServertoClientschedules_uList != null && (ServertoClientschedules_uList.Count() > 0))
                    {
                        retVal = ClientWrapper.Schedule_Users_WritetoClient(ServertoClientschedules_uList.ToList());
                    }
                    else
                    {
                        retVal = 0;
                    }
                }
                catch (ObjectDisposedException objdisposed)
                {
                    returnmsg = objdisposed.Message.ToString();
                    ClientWrapper.InsertErrorlog(objdisposed.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    return returnmsg;
                }
                catch (Exception ex)
                {
                    returnmsg = ex.Message.ToString();
                    ClientWrapper.InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, erorrmsg, 0, "Push");
                    return returnmsg;
                }
            #endregion
            #endregion
 
            try
            {
                // Close falls back to Abort on every exception type, so the method always returns
                // returnmsg.
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }
            catch (System.ObjectDisposedException ObjdisposexProxy)
            {
                proxy.Abort();
            }
            catch (System.Exception generalException)
            {
                proxy.Abort();
            }

            return returnmsg;
        }
        #endregion

        #region Sync Time WriteToServer
        // Added on: BC_NIGHTLY_AUTO Overlap changes [Friday, May 27, 2011]
        public void SyncWriteToServer(Ac_AccessControlServiceClient proxy, DateTime? SyncForDate, int TenantId, Int32 MachineId, String MachineKey, long EventId, String TableName)
        {
            // Records a table's sync marker on the service through the client passed in by the
            // caller, not through the proxy field, so Ac_SyncAll's own channel is used. An EventId
            // of 0 is not copied and leaves the Ac_Sync default. Exceptions from the call
            // propagate to the caller.
            Ac_Sync acsync = new Ac_Sync();
            acsync.Sync_For_Date = SyncForDate;
            acsync.TenantId = TenantId;
            acsync.MachineId = MachineId;
            if (EventId!= 0) acsync.EventId = EventId;
            acsync.TableName = TableName;
            // MachineTime is this computer's clock, and ServerTime is the server time held in
            // ApplicationVariables, as in Ac_Sync_WritetoServer.
            acsync.MachineTime = DateTime.Now;
            acsync.ServerTime = ApplicationVariables.ServerDateTime;
            proxy.Ac_Sync_WritetoServer(TenantId, MachineId, MachineKey, acsync);

        }
        // End on: BC_NIGHTLY_AUTO Overlap changes [Friday, May 27, 2011]
        #endregion

        #region ReceiveChanges From ServiceHost
        public void SendDatatoAllRelatedMachines(Ac_AuthMachineTenantConfig MachineConfig, Boolean SendToEventRaisor)
        {
            // Calls the service's SendDatatoAllRelatedMachines with MachineConfig and the
            // SendToEventRaisor flag on a new client in the proxy field. Nothing is returned, and
            // failures end in a silent Abort.
            InstanceContext instanceContext = new InstanceContext(this);
            proxy = new Ac_AccessControlServiceClient(instanceContext);
            proxy.ClientCredentials.Windows.ClientCredential.Domain = domainName;
            proxy.ClientCredentials.Windows.ClientCredential.UserName = userName;
            proxy.ClientCredentials.Windows.ClientCredential.SecurePassword = pass;
            try
            {
                proxy.Open();
                proxy.SendDatatoAllRelatedMachines(MachineConfig, SendToEventRaisor);
                proxy.Close();
            }
            catch (CommunicationException commException)
            {
                proxy.Abort();
            }
            catch (TimeoutException timeoutException)
            {
                proxy.Abort();
            }catch (System.Exception generalException)
            {
                proxy.Abort();
            }
        }

        /// <summary>
        /// A service callback. Using whatever client the proxy field holds at that moment, it reads
        /// the Ac_MemberTimeStamp marker and the timestamps, writes them locally and, if rows were
        /// written, records a marker with the highest EventId. It does not open that client, and
        /// the empty catch swallows every exception, so a closed client makes the callback end
        /// without any effect.
        /// </summary>
        public void Receive_MemberTimeStampFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Ac_MemberTimeStamp[] MemberTimeStamp)
        {
            try
            {
                //Re-new from the sync history
                Ac_Sync acsyncMenberTimestampServer = proxy.Ac_Sync_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, "Ac_MemberTimeStamp");
                Ac_MemberTimeStamp[] acMembTimeStamp = proxy.Ac_MemberTimeStamp_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey);
                Int32 retval = ClientWrapper.Ac_MemberTimeStamp_WritetoClient(acMembTimeStamp.ToList());
                if (retval > 0)
                {
                    // Unlike SyncWriteToServer, this marker sets no MachineTime or ServerTime.
                    Ac_Sync acsyncMenberTimestampServerNew = new Ac_Sync();
                    acsyncMenberTimestampServerNew.Sync_For_Date = acsyncMenberTimestampServer.CurrentSync;//Sync_ForDate SERVER To Client
                    acsyncMenberTimestampServerNew.TenantId = MachineDetails.TenantId;
                    acsyncMenberTimestampServerNew.MachineId = MachineDetails.MachineId;
                    acsyncMenberTimestampServerNew.EventId = acMembTimeStamp.Max(x => x.EventId);
                    acsyncMenberTimestampServerNew.TableName = acsyncMenberTimestampServer.TableName;
                    retval = proxy.Ac_Sync_WritetoServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, acsyncMenberTimestampServerNew);
                }
            }
            catch (Exception ex)
            { 
            
            }
        }


        // Called by the server application
        public void Receive_MemberEnrollmentFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Ac_MemberEnrollment[] MemberEnrollment)
        {
            try
            {
                // To arrive at the last sync time which was synced between server and client
                Ac_Sync acsyncMenberEnrollmentServer = proxy.Ac_Sync_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, "Ac_MemberEnrollment");

                // Reads the local enrollments and uploads them, then downloads the server's
                // enrollments with a null enrollment key and writes them locally, so local changes
                // reach the service before the server copy is stored.
                List<Ac_MemberEnrollment> lstAc_MemberEnrollment = ClientWrapper.Ac_MemberEnrollment_ReadFromClient(MachineDetails.TenantId, MachineDetails.MachineId);
                // A null local list fails at ToArray, and the empty catch drops the whole
                // callback.
                Int32 retval = proxy.Ac_MemberEnrollment_WritetoServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, lstAc_MemberEnrollment.ToArray());
                Ac_MemberEnrollment[] acMembEnroll = proxy.Ac_MemberEnrollment_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, null);
                retval = ClientWrapper.Ac_MemberEnrollment_WritetoClient(acMembEnroll.ToList());

                if (retval > 0)
                {
                    Ac_Sync acsyncMenberEnrollmentServerNew = new Ac_Sync();
                    acsyncMenberEnrollmentServerNew.Sync_For_Date = acsyncMenberEnrollmentServer.CurrentSync;//Sync_ForDate SERVER To Client
                    acsyncMenberEnrollmentServerNew.TenantId = MachineDetails.TenantId;
                    acsyncMenberEnrollmentServerNew.MachineId = MachineDetails.MachineId;
                    acsyncMenberEnrollmentServerNew.EventId = acMembEnroll.Max(x => x.EventId);
                    acsyncMenberEnrollmentServerNew.TableName = acsyncMenberEnrollmentServer.TableName;

                    retval = proxy.Ac_Sync_WritetoServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, acsyncMenberEnrollmentServerNew);
                }
            }
            catch { 
                
            }
        }


        public void Receive_AccessVerificationFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Ac_AccessVerification[] AccessVerification)
        {
            try {
                Ac_Sync acsyncAccessVerificationCustomerServer = proxy.Ac_Sync_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, "Ac_AccessVerificationCustomer");
                // Reads the full access-verification set with a null enrollment key through the
                // proxy field, writes it locally, and records the marker with the highest EventId
                // when rows were written.
                Ac_AccessVerification[] acAccessVerificationCustomer = proxy.Ac_AccessVerification_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, null);

                Int32 retval = ClientWrapper.Ac_AccessVerification_WritetoClient(acAccessVerificationCustomer.ToList());

                if (retval > 0)
                {
                    Ac_Sync acsyncAccessVerificationCustomerServerNew = new Ac_Sync();
                    acsyncAccessVerificationCustomerServerNew.Sync_For_Date = acsyncAccessVerificationCustomerServer.CurrentSync;//Sync_ForDate SERVER To Client
                    acsyncAccessVerificationCustomerServerNew.TenantId = MachineDetails.TenantId;
                    acsyncAccessVerificationCustomerServerNew.MachineId = MachineDetails.MachineId;
                    acsyncAccessVerificationCustomerServerNew.EventId = acAccessVerificationCustomer.Max(x => x.EventId);
                    acsyncAccessVerificationCustomerServerNew.TableName = acsyncAccessVerificationCustomerServer.TableName;

                    retval = proxy.Ac_Sync_WritetoServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, acsyncAccessVerificationCustomerServerNew);
                }
            }
            catch { }

        }

        public void Receive_MachineDetailsFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails)
        {
        }

        /// <summary>
        /// Writes only when the schedule array is non-empty. Both cross-reference arrays are
        /// converted with ToList, so a null one throws, and the empty catch drops the whole update.
        /// </summary>
        public void Receive_ScheduleFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, Schedule[] Schedule)
        {
            try
            {
                Ac_Sync acsyncScheduleServer = proxy.Ac_Sync_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, "Schedule");
                Schedule[] acSchedule = proxy.Schedule_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey);
                ScheduleXref_Users[] acSchedule_XrefUser = proxy.ScheduleXref_Users_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey);
                ScheduleXref_Members[] acSchedule_XrefMem = proxy.ScheduleXref_Members_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey);

                if (acSchedule != null)
                {
                    if (acSchedule.Count() > 0)
                    {
                        Int32 retval = ClientWrapper.Schedule_WritetoClient(acSchedule.ToList(), acSchedule_XrefUser.ToList(), acSchedule_XrefMem.ToList());

                        if (retval > 0)
                        {
                            Ac_Sync acsyncScheduleServerNew = new Ac_Sync();
                            acsyncScheduleServerNew.Sync_For_Date = acsyncScheduleServer.CurrentSync;//Sync_ForDate SERVER To Client
                            acsyncScheduleServerNew.TenantId = MachineDetails.TenantId;
                            acsyncScheduleServerNew.MachineId = MachineDetails.MachineId;
                            acsyncScheduleServerNew.EventId = acSchedule.Max(x => x.EventId);
                            acsyncScheduleServerNew.TableName = acsyncScheduleServer.TableName;

                            retval = proxy.Ac_Sync_WritetoServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, acsyncScheduleServerNew);
                        }
                    }
                }
            }
            catch { 
                
            }
        }

        public void Receive_UserFromServer(string otherinfo, Ac_AuthMachineTenantConfig MachineDetails, AC_Users[] Users)
        {
            try {
                // The marker name read here is "AC_Users". The local write uses the Users array
                // that came with the callback, and the marker takes the highest EventId in that
                // array.
                Ac_Sync acsyncAC_UsersServer = proxy.Ac_Sync_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, "AC_Users");
                Schedule[] acAC_Users = proxy.Schedule_ReadFromServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey);
                Int32 retval = ClientWrapper.Ac_Users_WritetoClient(Users.ToList());
                if (retval > 0)
                {
                    Ac_Sync acAC_UsersServerNew = new Ac_Sync();
                    acAC_UsersServerNew.Sync_For_Date = acsyncAC_UsersServer.CurrentSync;//Sync_ForDate SERVER To Client
                    acAC_UsersServerNew.TenantId = MachineDetails.TenantId;
                    acAC_UsersServerNew.MachineId = MachineDetails.MachineId;
                    acAC_UsersServerNew.EventId = Users.Max(x => x.EventId);
                    acAC_UsersServerNew.TableName = acsyncAC_UsersServer.TableName;
                    retval = proxy.Ac_Sync_WritetoServer(MachineDetails.TenantId, MachineDetails.MachineId, MachineDetails.MachineKey, acAC_UsersServerNew);
                }
            }
            catch { }
        }

        public void Send_MachineConfigFromServer(Ac_AuthMachineTenantConfig ClientMachineConfig)
        {
        }

        /// <summary>
        /// Reports on the client currently in the proxy field: true unless it is Faulted or Closed.
        /// A client built by createProxy and never opened counts as connected, while one left by a
        /// method that finished with Close does not.
        /// </summary>
        public bool IsConnected()
        {
            bool _isConnected = false;
            if (proxy != null)
            {
                if (proxy.InnerDuplexChannel.State != CommunicationState.Faulted && proxy.InnerDuplexChannel.State != CommunicationState.Closed)
                {
                    _isConnected = true;
                }
            }
            return _isConnected;
        }
        #endregion

        #region XMLSerialiseDeserialise
        /// <summary>
        /// Writes paramList as XML into doc through the writer from doc.CreateWriter; the content
        /// is committed to doc when the writer is closed. doc must not already contain a root
        /// element, because an XDocument holds only one. The serializer is built from the runtime
        /// type, which equals typeof(List&lt;T&gt;) unless a subclass of List&lt;T&gt; is passed.
        /// </summary>
        private void SerializeParams<T>(XDocument doc, List<T> paramList)
        {
            XmlSerializer xmlret = new XmlSerializer(paramList.GetType());
            XmlWriter xw = doc.CreateWriter();
            xmlret.Serialize(xw, paramList);
            xw.Close();
        }

        private List<T> DeserializeParams<T>(XDocument doc)
        {
            // Reads doc back into a List<T>. doc must contain what XmlSerializer writes for
            // List<T>, as SerializeParams produces; anything else makes Deserialize throw
            // InvalidOperationException.
            XmlSerializer xmlReturn = new XmlSerializer(typeof(List<T>));
            XmlReader xr = doc.CreateReader();
            List<T> returnValue =
                            (List<T>)xmlReturn.Deserialize(xr);
            xr.Close();
            return returnValue;
        }
        #endregion
        #endregion
        #endregion

    }
}
