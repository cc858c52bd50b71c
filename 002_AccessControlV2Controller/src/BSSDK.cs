/*
 * Synchronises IP-connected fingerprint access devices with a local OleDb database and a remote
 * service through APInterface SDK calls. writedatatodevice runs WRITEDATATODEVICE for each
 * ac_devices row, which snapshots the device's user ids, removes invalid ones, pushes a door,
 * schedules, access levels and groups, enrols pending members and users, and may set the clock.
 * Schedules, levels and groups are linked only by a shared name, the colon-free time-period
 * string, and each enrolled user gets the group of that name. gettimestampfromdevice reads new
 * access events and passes them to savecheckin. Device user ids start with 1 for users or 2 for
 * members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;
using System.Threading;
using System.Data;
using AccessControl_V2_Controller.AccessControlService;
using System.ServiceModel;
using Access;
using AccessControl_V2_Controller.Common;
using System.Configuration;
using AccessControl_V2_Controller;
using System.Windows.Threading;
using System.Data.OleDb;
using System.Windows.Forms;

namespace AccessControl_V2_Controller
{
    public class BSSDK
    {
        private void ReadyToScanForFinger(uint deviceId, uint sequence)
        {
        }

        /// <summary>
        /// Filled by reference by the check-in service call in savecheckin; both lists are cleared
        /// before each member's call so results never carry over between members.
        /// </summary>
        List<AccessControl_V2_Controller.AccessControlService.Ac_AccessVerification> Ac_AccessVerificationCollection = new List<Ac_AccessVerification>();
        List<Ac_MemberTimeStamp> Ac_MemberTimeStampCollection = new List<Ac_MemberTimeStamp>();
        /// <summary>
        /// Client for the remote service; member check-ins, user time stamps, sync-data deletion
        /// and error logging all go through it.
        /// </summary>
        AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();
        /// <summary>
        /// Static, so one table is shared by every BSSDK instance.
        /// </summary>
        public static Hashtable deviceHashTable = new Hashtable();
        /// <summary>
        /// Progress text and percentage shown to the user; the sync and log-reading methods
        /// overwrite Loadingcomponent and raise ProgressPercentage as each step starts and ends.
        /// </summary>
        internal Common.PrgressStatus pstatus = new Common.PrgressStatus();
        

        List<BS2Fingerprint> fingerprintList = new List<BS2Fingerprint>();
        List<BS2Card> CardList = new List<BS2Card>();

        DataTable dtValidMemberTemplate = new DataTable();
        /// <summary>
        /// Set by WRITEDATATODEVICE to the pending members merged with the pending users, then
        /// handed to SetMemberTemplate, whose parameter of the same name hides this field inside
        /// that method.
        /// </summary>
        DataTable dtDeviceEnrollmentData = new DataTable();

        private APInterface.OnReadyToScan cbFingerOnReadyToScan = null;
        int TotalEnrollmentDataCount = 0;
        int TotalEnrollDataCount = 0;
        /// <summary>
        /// Context handle passed to every SDK call here; writedatatodevice and
        /// gettimestampfromdevice call BS2_Initialize on it before each connect, and all device ids
        /// used below come from connects made through it.
        /// </summary>
        internal IntPtr SDKContext = IntPtr.Zero;

        System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();

        List<BS2User> userList = new List<BS2User>();
        public BSSDK()
        {
        }

        /// <summary>
        /// Creates one weekly schedule on the device for each time period in the TP column, unless
        /// a schedule with the same packed name already exists there. TP holds four colon-separated
        /// numbers; each is padded to two digits and joined, so "6:0:10:0" becomes "06001000",
        /// which is both the schedule name and the source of its times. SDK errors are not raised
        /// to the caller; a failed set only empties the pending list.
        /// </summary>
        private void SetAccessScheduleTP(DataTable dtAccessScheduleTP, UInt32 deviceId)
        {
            IntPtr scheduleObjs = IntPtr.Zero;
            UInt32 scheduleLen = 0;
            if (dtAccessScheduleTP != null)
            {
                if (dtAccessScheduleTP.Rows.Count > 0)
                {
                    BS2ErrorCode err = BS2ErrorCode.BS_SDK_SUCCESS;
                    List<BS2Schedule> accessScheduleList = new List<BS2Schedule>();
                    // New schedule ids are counted on from the highest id the device holds, which
                    // the scan below finds. scheduleLen is still 0 at this point.
                    UInt32 scheduleId = scheduleLen;

                    for (int k = 0; k < dtAccessScheduleTP.Rows.Count; k++)
                    {
                        bool recordexist = false;
                        BS2Schedule accessSchedule = Utilization.AllocateStructure<BS2Schedule>();
                        // The device's schedules are read again for every row, so a schedule set
                        // for an earlier row is found by name when a later row repeats its period,
                        // and its id counts toward the next new id.
                        err = (BS2ErrorCode)APInterface.BS2_GetAllAccessSchedule(SDKContext, deviceId, out scheduleObjs, out scheduleLen);

                        string SPLITTEDTP = "";

                        string[] strTpTime = dtAccessScheduleTP.Rows[k]["TP"].ToString().Split(':');
                        foreach (string I in strTpTime)
                        {
                            // Empty parts become "00"; a part that is not a number makes
                            // Convert.ToInt32 throw, which ends the method and lands in the catch
                            // of WRITEDATATODEVICE.
                            string strTmlet = (I == "" ) ? "00" : Convert.ToInt32(I).ToString("00");
                            SPLITTEDTP += strTmlet;
                        }

                        if (SPLITTEDTP != "")
                        {
                            IntPtr curSchedule = scheduleObjs;
                            int scheduleSize = Marshal.SizeOf(typeof(BS2Schedule));
                            // Walks the returned array by struct size. scheduleId becomes the
                            // highest id seen before a name match or, when no name matches, the
                            // highest of all schedules, and the new schedule takes the next id.
                            for (int idx = 0; idx < scheduleLen; idx++)
                            {
                                BS2Schedule schedule = (BS2Schedule)Marshal.PtrToStructure(curSchedule, typeof(BS2Schedule));
                                scheduleId = Math.Max(scheduleId, schedule.id);
                                // Names are compared after trimming the trailing NULs that pad the
                                // fixed-size name buffer.
                                if (System.Text.Encoding.UTF8.GetString(schedule.name).Trim('\0') == SPLITTEDTP)
                                {
                                    recordexist = true;
                                    break;
                                }
                                curSchedule = IntPtr.Add(curSchedule, scheduleSize);
                            }

                            if (recordexist == false)
                            {

                                List<string> squence = new List<string>();

                                string strname = SPLITTEDTP;
                                // Splits the name into 8-character blocks, one per from/to pair;
                                // the length must be a multiple of 8 or Substring throws. A
                                // four-part TP gives exactly one block.
                                for (int d = 0; d < strname.Length; )
                                {
                                    squence.Add(strname.Substring(d, 8));
                                    d = d + 8;
                                }

                                // Example: if the scan saw ids 1, 3 and 4 with no name match, this
                                // schedule gets id 5.
                                accessSchedule.id = ++scheduleId;
                                string strscheduleName = SPLITTEDTP;
                                byte[] bytesphotoname = Encoding.UTF8.GetBytes(strscheduleName);

                                // The buffer is zeroed first so the UTF-8 bytes are followed by
                                // NULs, which the Trim('\0') on read-back relies on; a name longer
                                // than the buffer makes Array.Copy throw.
                                Array.Clear(accessSchedule.name, 0, 144);
                                Array.Copy(bytesphotoname, accessSchedule.name, bytesphotoname.Length);
                                accessSchedule.numHolidaySchedules = Convert.ToByte(0);
                                accessSchedule.isDaily = Convert.ToByte(false);

                                // All seven weekdays get the same single period, taken from the
                                // first block.
                                for (byte s = 0; s < 7; s++)
                                {
                                    accessSchedule.scheduleUnion.weekly.schedule[s].numPeriods = 1;
                                    for (Byte t = 0; t < accessSchedule.scheduleUnion.weekly.schedule[s].numPeriods; t++)
                                    {
                                        string starttimefrom = squence[t].Substring(0,4);
                                        string starttimeto = squence[t].Substring(4, 4);
                                        // Example: block "06001000" gives from "0600" and to
                                        // "1000", so startTime = 6*60+0 = 360 and endTime =
                                        // 10*60+0 = 600, minutes from midnight. If either half is
                                        // "0000", as with TP "00:00:00:00", the period keeps the
                                        // times AllocateStructure gave it while numPeriods stays
                                        // 1.
                                        if (starttimefrom != "0000" && starttimeto != "0000")
                                        {
                                            accessSchedule.scheduleUnion.weekly.schedule[s].periods[t].startTime = (UInt16)((Convert.ToUInt16(starttimefrom.Substring(0, 2)) * 60) + Convert.ToUInt16(starttimefrom.Substring(2, 2)));
                                            accessSchedule.scheduleUnion.weekly.schedule[s].periods[t].endTime = (UInt16)((Convert.ToUInt16(starttimeto.Substring(0, 2)) * 60) + Convert.ToUInt16(starttimeto.Substring(2, 2)));
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                // The list keeps every schedule added since the last failed set,
                                // so each set call sends those earlier schedules again along with
                                // the new one; a failed call clears it.
                                accessScheduleList.Add(accessSchedule);

                                int accessSchedulesize = Marshal.SizeOf(typeof(BS2Schedule));
                                // The structs are packed back to back in unmanaged memory for the
                                // SDK call, and the buffer is freed right after the call returns.
                                IntPtr ptr = Marshal.AllocHGlobal(accessSchedulesize * accessScheduleList.Count);
                                IntPtr curlock = ptr;
                                foreach (BS2Schedule lockGroup in accessScheduleList)
                                {
                                    Marshal.StructureToPtr(lockGroup, curlock, false);
                                    curlock = (IntPtr)((long)curlock + accessSchedulesize);
                                }
                                err = (BS2ErrorCode)APInterface.BS2_SetAccessSchedule(SDKContext, deviceId, ptr, (UInt32)accessScheduleList.Count);
                                if (err != BS2ErrorCode.BS_SDK_SUCCESS)
                                {
                                    accessScheduleList.Clear();
                                }
                                Marshal.FreeHGlobal(ptr);
                            }

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates one access level per packed TP name, each granting door 1 on the schedule that
        /// carries the same name, so it must run after SetAccessScheduleTP. It reads, scans and
        /// numbers like the schedule method, re-reading the device's levels for every row. The
        /// pending list is cleared after a successful set, so normally each call sends only the new
        /// level; after a failure, that level is sent again with the next one.
        /// </summary>
        private void SetAccessLevelTP(DataTable dtAccessLevelTP,UInt32 deviceId)
        {
            if (dtAccessLevelTP != null)
            {

                IntPtr AccessLevelObjs = IntPtr.Zero;
                UInt32 accessLevelLen = 0;
                if (dtAccessLevelTP.Rows.Count > 0)
                {

                    BS2ErrorCode err = BS2ErrorCode.BS_SDK_SUCCESS;
                    List<BS2AccessLevel> accessLevelList = new List<BS2AccessLevel>();
                    // Level ids are counted on from the highest id the device holds, which the
                    // scan below finds.
                    UInt32 accessLevelId = accessLevelLen;

                    for (int k = 0; k < dtAccessLevelTP.Rows.Count; k++)
                    {
                        bool recordexist = false;
                        BS2AccessLevel accessLevel = Utilization.AllocateStructure<BS2AccessLevel>();
                        // Re-read per row so a level created for an earlier duplicate period is
                        // found by name instead of being created twice.
                        err = (BS2ErrorCode)APInterface.BS2_GetAllAccessLevel(this.SDKContext, deviceId, out AccessLevelObjs, out accessLevelLen);

                        string SPLITTEDTP = "";

                        string[] strTpTime = dtAccessLevelTP.Rows[k]["TP"].ToString().Split(':');
                        foreach (string I in strTpTime)
                        {
                            string strTmlet = (I == "") ? "00" : Convert.ToInt32(I).ToString("00");
                            SPLITTEDTP += strTmlet;
                        }

                        if (SPLITTEDTP != "")
                        {
                            IntPtr curLevel = AccessLevelObjs;
                            int levelSize = Marshal.SizeOf(typeof(BS2AccessLevel));
                            for (int idx = 0; idx < accessLevelLen; idx++)
                            {
                                BS2AccessLevel level = (BS2AccessLevel)Marshal.PtrToStructure(curLevel, typeof(BS2AccessLevel));
                                accessLevelId = Math.Max(accessLevelId, level.id);
                                if (System.Text.Encoding.UTF8.GetString(level.name).Trim('\0') == SPLITTEDTP)
                                {
                                    recordexist = true;
                                    break;
                                }
                                curLevel = IntPtr.Add(curLevel, levelSize);
                            }

                            if (recordexist == false)
                            {

                                // Example: if the scan saw level ids 1, 2 and 5 and no name
                                // matched, the new level gets id 6.
                                accessLevel.id = ++accessLevelId;
                                string name = SPLITTEDTP;
                                byte[] bytesname = Encoding.UTF8.GetBytes(name);
                                Array.Clear(accessLevel.name, 0, 144);
                                Array.Copy(bytesname, accessLevel.name, bytesname.Length);
                                accessLevel.numDoorSchedules = Convert.ToByte(1);
                                // Door 1 is the single door SetAccessDoor defines on this device.
                                accessLevel.doorSchedules[0].doorID = 1;

                                #region Access Schedule


                                IntPtr scheduleObjs = IntPtr.Zero;
                                UInt32 scheduleLen = 0;
                                // Finds the schedule whose name equals this level's name; with no
                                // such schedule, scheduleID stays as AllocateStructure produced
                                // it.
                                BS2ErrorCode err1 = (BS2ErrorCode)APInterface.BS2_GetAllAccessSchedule(SDKContext, deviceId, out scheduleObjs, out scheduleLen);

                                if (err1 == BS2ErrorCode.BS_SDK_SUCCESS)
                                {
                                    IntPtr accessScheduleObjs = scheduleObjs;
                                    int accessSchedulesize = Marshal.SizeOf(typeof(BS2Schedule));
                                    for (int idx = 0; idx < scheduleLen; idx++)
                                    {
                                        BS2Schedule accessSchedule = (BS2Schedule)Marshal.PtrToStructure(accessScheduleObjs, typeof(BS2Schedule));
                                        if (System.Text.Encoding.UTF8.GetString(accessSchedule.name).Trim('\0') == SPLITTEDTP)
                                        {
                                            accessLevel.doorSchedules[0].scheduleID = accessSchedule.id;
                                            break;
                                        }
                                        accessScheduleObjs = IntPtr.Add(accessScheduleObjs, accessSchedulesize);
                                    }

                                    APInterface.BS2_ReleaseObject(scheduleObjs);
                                }
                                #endregion


                                accessLevelList.Add(accessLevel);

                                int accessLevelSize = Marshal.SizeOf(typeof(BS2AccessLevel));
                                IntPtr ptr = Marshal.AllocHGlobal(accessLevelSize * accessLevelList.Count);
                                IntPtr curLock = ptr;
                                foreach (BS2AccessLevel accessMulti in accessLevelList)
                                {
                                    Marshal.StructureToPtr(accessMulti, curLock, false);
                                    curLock = (IntPtr)((long)curLock + accessLevelSize);
                                }
                                BS2ErrorCode err2 = (BS2ErrorCode)APInterface.BS2_SetAccessLevel(SDKContext, deviceId, ptr, (UInt32)accessLevelList.Count);
                                if (err2 == BS2ErrorCode.BS_SDK_SUCCESS)
                                {
                                    accessLevelList.Clear();
                                }
                                Marshal.FreeHGlobal(ptr);

                            }

                        }
                    }
                }

            }
        }
        /// <summary>
        /// Creates one access group per packed TP name, holding the single access level of the same
        /// name, so it must run after SetAccessLevelTP; SetMemberTemplate later attaches users to
        /// these groups by name. Existing groups are re-read for each row and new ids continue
        /// above the highest id scanned. A group is queued only when a level with its name and a
        /// non-zero id exists, but the set call is made for every new name with whatever the list
        /// holds, possibly nothing.
        /// </summary>
        private void SetAccessGroupTP(DataTable dtAccessGroupTP, UInt32 deviceId)
        {
            if (dtAccessGroupTP != null)
            {
                IntPtr AccessGroupObjs = IntPtr.Zero;
                UInt32 accessGroupLen = 0;
                if (dtAccessGroupTP.Rows.Count > 0)
                {

                    UInt32 accessGroupId = accessGroupLen;
                    List<BS2AccessGroup> accessGroupList = new List<BS2AccessGroup>();
                    BS2ErrorCode err;
                    for (int k = 0; k < dtAccessGroupTP.Rows.Count; k++)
                    {
                        bool recordexist = false;
                        string SPLITTEDTP = "";
                        // Re-read per row so groups created for earlier rows are seen and their
                        // ids raise the next id.
                        err = (BS2ErrorCode)APInterface.BS2_GetAllAccessGroup(SDKContext, deviceId, out AccessGroupObjs, out accessGroupLen);
                        string[] strTpTime = dtAccessGroupTP.Rows[k]["TP"].ToString().Split(':');
                        foreach (string I in strTpTime)
                        {
                            string strTmlet = (I == "" ) ? "00" : Convert.ToInt32(I).ToString("00");
                            SPLITTEDTP += strTmlet;
                        }

                        if (SPLITTEDTP != "")
                        {
                            BS2AccessGroup accessGroup = Utilization.AllocateStructure<BS2AccessGroup>();

                            IntPtr accessGroupObjs = AccessGroupObjs;
                            int accessGroupsize = Marshal.SizeOf(typeof(BS2AccessGroup));
                            for (int idx = 0; idx < accessGroupLen; idx++)
                            {
                                BS2AccessGroup agroup = (BS2AccessGroup)Marshal.PtrToStructure(accessGroupObjs, typeof(BS2AccessGroup));
                                // Tracks the highest id seen before a name match, or over all
                                // groups when none matches.
                                accessGroupId = Math.Max(accessGroupId, agroup.id);
                                if (System.Text.Encoding.UTF8.GetString(agroup.name).Trim('\0') == SPLITTEDTP)
                                {
                                    recordexist = true;
                                    break;
                                }
                                accessGroupObjs = IntPtr.Add(accessGroupObjs, accessGroupsize);
                            }

                            if (recordexist == false)
                            {


                                // Group ids are counted on from the highest id the device holds;
                                // accessGroupId is advanced below for each new name.
                                accessGroup.id = accessGroupId + 1;
                                string name1 = SPLITTEDTP;
                                byte[] bytesname1 = Encoding.UTF8.GetBytes(name1);
                                Array.Clear(accessGroup.name, 0, 144);
                                Array.Copy(bytesname1, accessGroup.name, bytesname1.Length);

                                IntPtr AccessLevelObjs = IntPtr.Zero;
                                UInt32 accessLevelLen = 0;
                                BS2ErrorCode err2 = (BS2ErrorCode)APInterface.BS2_GetAllAccessLevel(SDKContext, deviceId, out AccessLevelObjs, out accessLevelLen);

                                if (err2 == BS2ErrorCode.BS_SDK_SUCCESS)
                                {
                                    IntPtr accessLevelObjs = AccessLevelObjs;
                                    int accessLevelSize = Marshal.SizeOf(typeof(BS2AccessLevel));
                                    UInt32 accessLevelOb = 0;
                                    for (int idx = 0; idx < accessLevelLen; idx++)
                                    {
                                        BS2AccessLevel level = (BS2AccessLevel)Marshal.PtrToStructure(accessLevelObjs, typeof(BS2AccessLevel));
                                        if (System.Text.Encoding.UTF8.GetString(level.name).Trim('\0') == SPLITTEDTP)
                                        {
                                            accessLevelOb = level.id;
                                            // Reset before the single level is written at index 0,
                                            // leaving numAccessLevels at 1.
                                            accessGroup.numAccessLevels = 0;
                                            if (accessLevelOb != 0)
                                            {
                                                accessGroup.accessLevels[accessGroup.numAccessLevels++] = accessLevelOb;
                                                accessGroupList.Add(accessGroup);
                                                break;
                                            }
                                        }

                                        accessLevelObjs = IntPtr.Add(accessLevelObjs, accessLevelSize);
                                    }

                                }
                                // Advanced once per new name whether or not a level was found, so
                                // the groups made in one call get distinct, rising ids.
                                accessGroupId++;


                                int accessGroupSize = Marshal.SizeOf(typeof(BS2AccessGroup));
                                IntPtr ptr = Marshal.AllocHGlobal(accessGroupSize * accessGroupList.Count);
                                IntPtr curLock = ptr;
                                foreach (BS2AccessGroup accessGroup1 in accessGroupList)
                                {
                                    Marshal.StructureToPtr(accessGroup1, curLock, false);
                                    curLock = (IntPtr)((long)curLock + accessGroupSize);
                                }
                                // The list is cleared only on failure, so groups already set are
                                // sent again with each later set call in the same run.
                                err = (BS2ErrorCode)APInterface.BS2_SetAccessGroup(SDKContext, deviceId, ptr, (UInt32)accessGroupList.Count);
                                if (err != BS2ErrorCode.BS_SDK_SUCCESS)
                                {
                                    accessGroupList.Clear();
                                }
                                Marshal.FreeHGlobal(ptr);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Defines door 1 on the device, named "1", with this device as its entry device, no exit
        /// device, the first five forced-open and held-open alarm entries set to type 0, no alarm
        /// flags and no dual authentication. Every access level built here refers to this door id.
        /// The SDK result is not acted on.
        /// </summary>
        private void SetAccessDoor(UInt32 deviceId)
        {
            List<BS2Door> doorList = new List<BS2Door>();
            BS2Door door = Utilization.AllocateStructure<BS2Door>();
            door.doorID = 1;              
            string name = "1";
            byte[] bytesname = Encoding.UTF8.GetBytes(name);
            Array.Clear(door.name, 0, 144);
            Array.Copy(bytesname, door.name, bytesname.Length);
            door.entryDeviceID = deviceId;
            door.exitDeviceID = 0;
            // The timeout values are passed as they stand; their unit is whatever the SDK defines.
            door.autoLockTimeout = 3;
            door.heldOpenTimeout = 3;
            door.instantLock = 1;
            door.lockFlags = 0;
            door.unlockFlags = 0;
            Access.BS2DoorAlarmFlagEnum doorAlarmFlag = Access.BS2DoorAlarmFlagEnum.NONE;
            for (int k = 0; k < 5; ++k)
            {
                door.forcedOpenAlarm[k].type = 0;
            }
            for (int k = 0; k < 5; ++k)
            {
                door.heldOpenAlarm[k].type = 0;
            }
            door.alarmFlags = (byte)doorAlarmFlag;
            door.dualAuthDevice = 0;
            door.dualAuthScheduleID = 0;
            door.dualAuthTimeout = 0;
            door.dualAuthApprovalType = 0;
            door.numDualAuthApprovalGroups = 0;
            doorList.Add(door);
            int doorSize = Marshal.SizeOf(typeof(BS2Door));
            IntPtr ptr = Marshal.AllocHGlobal(doorSize * doorList.Count);
            IntPtr cur = ptr;
            foreach (BS2Door item in doorList)
            {
                Marshal.StructureToPtr(item, cur, false);
                cur = (IntPtr)((long)cur + doorSize);
            }
            BS2ErrorCode result = (BS2ErrorCode)APInterface.BS2_SetDoor(SDKContext, deviceId, ptr, Convert.ToUInt32(doorList.Count));
            if (result == BS2ErrorCode.BS_SDK_SUCCESS)
            {

            }
            Marshal.FreeHGlobal(ptr);
        }
        
        /// <summary>
        /// Enrols one person with a single fingerprint, the given access groups and a validity
        /// window. The row needs recordtype, MemberId, membername and template columns; template
        /// holds the fingerprint as base64 text stored as UTF-8 bytes, which is decoded back to raw
        /// bytes for the device. Unmanaged fingerprint memory is freed after the enrol call
        /// whatever its result, and the result is not returned.
        /// </summary>
        public void EnrollUserIntoDevice(DataRow DistinctMember, uint[] accessGroupIDs, DateTime StartDateTime, DateTime EndDateTime, UInt32 deviceId)
        {

            if (DistinctMember != null)
            {
                BS2UserBlob userBlob = Utilization.AllocateStructure<BS2UserBlob>();
                userBlob.user.version = 0;
                userBlob.user.formatVersion = 0;
                userBlob.user.faceChecksum = 0;
                userBlob.user.fingerChecksum = 0;
                userBlob.user.numCards = 0;
                userBlob.user.numFaces = 0;
                userBlob.fingerObjs = IntPtr.Zero;
                userBlob.faceObjs = IntPtr.Zero;
                userBlob.cardObjs = IntPtr.Zero;
                userBlob.setting.fingerAuthMode = 0;
                userBlob.setting.idAuthMode = 255;
                userBlob.setting.cardAuthMode = 255;
                userBlob.setting.securityLevel = 0;
                
                string userid = "";
                // Example: a Member with MemberId 345 becomes user id "2345"; any other
                // recordtype, such as a User with id 345, becomes "1345". WRITEDATATODEVICE and
                // GetUserTimeStamp_BSSDK read this first digit back to tell the two apart.
                if (Convert.ToString(DistinctMember["recordtype"]) == "Member")
                {
                    userid = "2" + Convert.ToString(DistinctMember["MemberId"]);
                }
                else
                {
                    userid = "1" + Convert.ToString(DistinctMember["MemberId"]);
                }

                byte[] bytesuserid = Encoding.UTF8.GetBytes(userid);
                // The id buffer is zeroed first so the id is NUL-padded; an id longer than the
                // buffer makes Array.Copy throw.
                Array.Clear(userBlob.user.userID, 0, 32);
                Array.Copy(bytesuserid, userBlob.user.userID, bytesuserid.Length);

                byte[] bytesname = System.Text.Encoding.UTF8.GetBytes(DistinctMember["membername"].ToString().Trim());
                Array.Clear(userBlob.name, 0, 192);
                Array.Copy(bytesname, userBlob.name, bytesname.Length);
                // Times go to the device as Unix timestamps; a value outside the UInt32 range
                // makes Convert.ToUInt32 throw.
                userBlob.setting.startTime = Convert.ToUInt32(Access.Utilization.ConvertToUnixTimestamp(StartDateTime));
                userBlob.setting.endTime = Convert.ToUInt32(Access.Utilization.ConvertToUnixTimestamp(EndDateTime));
                
                userBlob.user.numFingers = 1;

                int fingerSize = Marshal.SizeOf(typeof(Access.BS2Fingerprint));
                // Room for exactly numFingers fingerprint structs; the pointer is stored in the
                // blob so the SDK reads the template from there.
                userBlob.fingerObjs = Marshal.AllocHGlobal(fingerSize * (int)userBlob.user.numFingers);
                IntPtr fingerPtr = userBlob.fingerObjs;
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                string bytfinger = encoding.GetString((byte[])(DistinctMember["template"]));

                Marshal.StructureToPtr(new BS2Fingerprint
                {
                    index = (Byte)0,
                    flag = (Byte)0,
                    data = System.Convert.FromBase64String(bytfinger)
                }, fingerPtr, false);
                fingerPtr += fingerSize;

                Array.Clear(userBlob.accessGroupId, 0, 16);
                int j = 0;
                // Zero ids are skipped and the rest packed from slot 0 upward, so {0, 7, 0, 9}
                // fills slots 0 and 1 with 7 and 9.
                foreach (UInt32 item in accessGroupIDs)
                {
                    if (item != 0)
                    {
                        userBlob.accessGroupId[j++] = item;
                    }
                }
                Array.Clear(userBlob.pin, 0, 32);
                userBlob.photo.size = 0;
                Array.Clear(userBlob.photo.data, 0, 16384);

                BS2UserBlob[] userBlobs = Utilization.AllocateStructureArray<BS2UserBlob>(1);
                userBlobs[0] = userBlob;
                BS2ErrorCode err = (BS2ErrorCode)APInterface.BS2_EnrolUser(SDKContext, deviceId, userBlobs, 1, 1);


                if (err == BS2ErrorCode.BS_SDK_SUCCESS)
                {

                }

                if (userBlob.cardObjs != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(userBlob.cardObjs);
                }
                if (userBlob.fingerObjs != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(userBlob.fingerObjs);
                }
                if (userBlob.faceObjs != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(userBlob.faceObjs);
                }

            }
            
        }
        /// <summary>
        /// Enrols every row of the table on the device, one SDK call per row, reusing a single blob
        /// whose id, name, times, fingerprint buffer and access group are overwritten for each row.
        /// Each row is matched by name to the access group built from its TP, so the schedule,
        /// level and group passes must have run first. A successful enrol is recorded in
        /// ac_devicesyncdata, keeping the row out of later GetValidMember and GetValidUser results.
        /// Any exception in a row is shown in a message box and the loop moves on.
        /// </summary>
        public void SetMemberTemplate(DataTable dtDeviceEnrollmentData,uint deviceId)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

            if (dtDeviceEnrollmentData != null)
            {
                if (dtDeviceEnrollmentData.Rows.Count > 0)
                {
                    int j = 0;

                    BS2UserBlob userBlob = Utilization.AllocateStructure<BS2UserBlob>();
                    userBlob.user.version = 0;
                    userBlob.user.formatVersion = 0;
                    userBlob.user.faceChecksum = 0;
                    userBlob.user.fingerChecksum = 0;
                    userBlob.user.numCards = 0;
                    userBlob.user.numFaces = 0;
                    userBlob.user.numFingers = 1;
                    userBlob.user.flag = (byte)BS2UserFlagEnum.NONE;
                    userBlob.fingerObjs = IntPtr.Zero;
                    userBlob.faceObjs = IntPtr.Zero;
                    userBlob.cardObjs = IntPtr.Zero;
                    userBlob.setting.fingerAuthMode = 0;
                    userBlob.setting.idAuthMode = 255;
                    userBlob.setting.cardAuthMode = 255;
                    userBlob.setting.securityLevel = 0;

                    #region Normal_Execution

                    for (int i = 0; i < dtDeviceEnrollmentData.Rows.Count; i++)
                    {
                        try
                        {
                            DateTime dtfromdate1 = new DateTime();
                            DateTime dttodate1 = new DateTime();
                            int membbid = Convert.ToInt32(dtDeviceEnrollmentData.Rows[i]["Memberid"]);
                            string membname = Convert.ToString(dtDeviceEnrollmentData.Rows[i]["Membername"]);
                            string recordtype = Convert.ToString(dtDeviceEnrollmentData.Rows[i]["recordtype"]).Trim().ToLower();
                            // The template column holds base64 text as UTF-8 bytes; a DBNull value
                            // makes the cast throw, which only this row's catch sees.
                            string template = encoding.GetString((byte[])dtDeviceEnrollmentData.Rows[i]["template"]);

                            if (recordtype.Trim().ToLower() == "member")
                            {
                                // The dates are round-tripped through a yyyy-MMM-dd HH:mm:ss
                                // string in the current culture, which keeps seconds and drops
                                // anything finer.
                                string strfromdate = Convert.ToDateTime(dtDeviceEnrollmentData.Rows[i]["ValidFrom"]).ToString("yyyy-MMM-dd HH:mm:ss");
                                string strtodate = Convert.ToDateTime(dtDeviceEnrollmentData.Rows[i]["ValidTo"]).ToString("yyyy-MMM-dd HH:mm:ss");
                                dtfromdate1 = Convert.ToDateTime(strfromdate);
                                dtfromdate1 = dtfromdate1.AddHours(0);
                                dtfromdate1 = dtfromdate1.AddMinutes(0);
                                // A member is valid from one second after ValidFrom up to ValidTo
                                // plus 23:59:59, so a ValidTo at midnight lets access run to the
                                // last second of that day.
                                dtfromdate1 = dtfromdate1.AddSeconds(1);

                                dttodate1 = Convert.ToDateTime(strtodate);
                                dttodate1 = dttodate1.AddHours(23);
                                dttodate1 = dttodate1.AddMinutes(59);
                                dttodate1 = dttodate1.AddSeconds(59);

                            }
                            else
                            {
                                // Non-member rows are the users merged in from GetValidUser, which
                                // fills ValidFrom from the user's creation date and has no
                                // ValidTo; they get a fixed end date instead.
                                string strfromdate = Convert.ToDateTime(dtDeviceEnrollmentData.Rows[i]["ValidFrom"]).ToString("yyyy-MMM-dd HH:mm:ss");
                                dtfromdate1 = Convert.ToDateTime(strfromdate);
                                dttodate1 = Convert.ToDateTime("2030-Dec-31");
                            }

                            // Same prefix rule as EnrollUserIntoDevice: "2" before member ids, "1"
                            // before all others.
                            string userid = recordtype.Trim().ToLower() == "member" ? "2" + membbid : "1" + membbid;
                            byte[] bytesuserid = Encoding.UTF8.GetBytes(userid);
                            Array.Clear(userBlob.user.userID, 0, 32);
                            Array.Copy(bytesuserid, userBlob.user.userID, bytesuserid.Length);

                            byte[] bytesname = System.Text.Encoding.UTF8.GetBytes(membname.Trim());
                            Array.Clear(userBlob.name, 0, 192);
                            Array.Copy(bytesname, userBlob.name, bytesname.Length);
                            userBlob.setting.startTime = Convert.ToUInt32(Access.Utilization.ConvertToUnixTimestamp(dtfromdate1));
                            userBlob.setting.endTime = Convert.ToUInt32(Access.Utilization.ConvertToUnixTimestamp(dttodate1));


                            int fingerSize = Marshal.SizeOf(typeof(Access.BS2Fingerprint));
                            // A new buffer is allocated for every row and freed at the end of that
                            // row.
                            userBlob.fingerObjs = Marshal.AllocHGlobal(fingerSize * (int)userBlob.user.numFingers);
                            IntPtr fingerPtr = userBlob.fingerObjs;
                            Marshal.StructureToPtr(new BS2Fingerprint
                            {
                                index = (Byte)0,
                                flag = (Byte)0,
                                data = System.Convert.FromBase64String(template)
                            }, fingerPtr, false);
                            fingerPtr += fingerSize;

                            Array.Clear(userBlob.accessGroupId, 0, 16);
                            string TP = "";

                            // Rows whose DeniedStatus is "forced", and rows whose TP is
                            // "00:00:00:00", get the group named "00010002", which GetAccessTP
                            // always supplies; its schedule runs from minute 1 to minute 2 of each
                            // day. User rows have no DeniedStatus value, which reads as empty and
                            // so never as forced.
                            if (dtDeviceEnrollmentData.Rows[i]["DeniedStatus"].ToString().ToLower().Trim() != "forced")
                            {
                                if (dtDeviceEnrollmentData.Rows[i]["TP"].ToString() != "00:00:00:00")
                                {
                                    // Packed the same way as in the Set*TP methods, so
                                    // "06:00:10:00" looks up the group named "06001000".
                                    string[] strTpTime = dtDeviceEnrollmentData.Rows[i]["TP"].ToString().Split(':');
                                    foreach (string I in strTpTime)
                                    {
                                        string strTmlet = (I == "" ) ? "00" : Convert.ToInt32(I).ToString("00");
                                        TP += strTmlet;
                                    }
                                }
                                else
                                {
                                    TP = "00010002";
                                }
                            }
                            else
                            {
                                TP = "00010002";
                            }

                            if (!string.IsNullOrEmpty(TP))
                            {
                              
                                #region Access_Rule

                                IntPtr ptr2 = IntPtr.Zero;
                                uint len2 = 0;
                                BS2ErrorCode err2 = (BS2ErrorCode)APInterface.BS2_GetAllAccessGroup(this.SDKContext, deviceId, out ptr2, out len2);
                                IntPtr curAG = ptr2;
                                int sizeAG = Marshal.SizeOf(typeof(BS2AccessGroup));
                                uint[] accessGroupId = new uint[1];
                                // Scans every group without stopping, so if names repeat the last
                                // match wins; with no match accessGroupId[0] stays 0 and the user
                                // is sent with group id 0.
                                for (int idx = 0; idx < len2; idx++)
                                {
                                    BS2AccessGroup agroup1 = (BS2AccessGroup)Marshal.PtrToStructure(curAG, typeof(BS2AccessGroup));
                                    if (System.Text.Encoding.UTF8.GetString(agroup1.name).Trim('\0') == TP)
                                    {
                                        accessGroupId[0] = agroup1.id;
                                    }
                                    curAG += sizeAG;
                                }
                                #endregion

                                userBlob.accessGroupId[0] = accessGroupId[0];

                            }
                            Array.Clear(userBlob.pin, 0, 32);
                            userBlob.photo.size = 0;
                            Array.Clear(userBlob.photo.data, 0, 16384);

                            BS2UserBlob[] userBlobs = Utilization.AllocateStructureArray<BS2UserBlob>(1);
                            userBlobs[0] = userBlob;

                            // The blob array holds just this row's user; the fingerprint memory it
                            // points to is freed below whatever the result.
                            BS2ErrorCode err = (BS2ErrorCode)APInterface.BS2_EnrolUser(SDKContext, deviceId, userBlobs, 1, 1);

                            if (err == BS2ErrorCode.BS_SDK_SUCCESS)
                            {
                                try
                                {
                                    // Recording the sync keeps this row out of the next run's
                                    // pending list. If the insert throws, the exception is caught
                                    // below, the progress count does not advance and the row stays
                                    // pending.
                                    savedevicesyncdata(membbid, System.Convert.ToString(deviceId), recordtype);
                                    j = j + 1;
                                    // Example: after the third successful row of 10, the status
                                    // reads "3 Out Of 10 Data Inserted Into Machine".
                                    pstatus.ProgressStatus = j.ToString() + " Out Of " + dtDeviceEnrollmentData.Rows.Count + " Data Inserted Into Machine";
                                }
                                catch (Exception ex)
                                {
                                    try
                                    {
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            if (userBlob.cardObjs != IntPtr.Zero)
                            {
                                Marshal.FreeHGlobal(userBlob.cardObjs);
                            }
                            if (userBlob.fingerObjs != IntPtr.Zero)
                            {
                                Marshal.FreeHGlobal(userBlob.fingerObjs);
                            }
                            if (userBlob.faceObjs != IntPtr.Zero)
                            {
                                Marshal.FreeHGlobal(userBlob.faceObjs);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                        }

                    }


                    #endregion

                }
            }
        }
        /// <summary>
        /// Runs one full sync of a connected device, in an order the steps depend on: snapshot the
        /// device's user ids into ac_deviceexistingdata, remove ids that no longer match a valid
        /// member or user, load members and users not yet synced, push the door, schedules, levels
        /// and groups, enrol the loaded rows, maybe set the device clock, then stamp the sync date
        /// and empty the snapshot table. Any exception skips the remaining steps, is shown with
        /// code M001 and is sent to the service error log.
        /// </summary>
        private void WRITEDATATODEVICE(uint machineId,string ipaddress)
        {
            try
            {
                
                #region InvaliduserData
                IntPtr userObjs = IntPtr.Zero;
                uint userLen = 0;
                APInterface.IsAcceptableUserID userIdFilter = null;

                // Each step parses the number before the percent sign and adds 2; "25 %" splits to
                // "25 ", which parses as 25 and becomes "27 %".
                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Reading all the data of Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + "..";
                
                // No filter delegate is passed; on success userObjs points at the device's user
                // ids and userLen is their count.
                BS2ErrorCode err = (BS2ErrorCode)APInterface.BS2_GetUserList(SDKContext, machineId, out userObjs, out userLen, userIdFilter);
                if (err == BS2ErrorCode.BS_SDK_SUCCESS)
                {
                    if (userLen != 0)
                    {
                        IntPtr userPtr = userObjs;
                        // Details are fetched in batches of at most 1024 into this reused array;
                        // 2500 ids, for example, are read as 1024, 1024 and 452.
                        BS2UserBlob[] userBlobs = new BS2UserBlob[1024];
                        uint from = 0;
                        while (from < userLen)
                        {
                            uint readSize = userLen - from;
                            if (readSize > 1024)
                            {
                                readSize = 1024;
                            }
                            BS2ErrorCode err1 = (BS2ErrorCode)APInterface.BS2_GetUserDatas(SDKContext, machineId, userPtr, readSize, userBlobs, 1);
                            if (err1 == BS2ErrorCode.BS_SDK_SUCCESS)
                            {
                                // One connection per batch; the command text stays the same and
                                // only the parameter values change for each id.
                                using(OleDbConnection connection = Common.Common.getOleDbConnection())
                                {
                                    connection.Open();
                                    OleDbCommand objCommand = new OleDbCommand();
                                    objCommand.CommandText = "Insert into ac_deviceexistingdata(devicedata,machineid,RecordType) values (@devicedata,@machineid,@RecordType)";

                                    for (uint i = 0; i < readSize; i++)
                                    {
                                        // The first character is the record type digit set at
                                        // enrolment and the rest, with trailing NULs trimmed, is
                                        // the member or user id. Example: "2345" is stored as
                                        // devicedata "345" with RecordType "Member". One-character
                                        // ids and ids with another first digit are not stored.
                                        string recordtype = System.Text.Encoding.UTF8.GetString(userBlobs[i].user.userID).Substring(0, 1);
                                        string membinfo = System.Text.Encoding.UTF8.GetString(userBlobs[i].user.userID).TrimEnd('\0');

                                        if (membinfo.Length > 1)
                                        {                                            
                                            if (recordtype == "1" || recordtype == "2")
                                            {
                                                string ecordtypedata = recordtype == "1" ? "User" : "Member";
                                                objCommand.Parameters.Clear();                                                
                                                objCommand.Parameters.AddWithValue("@devicedata", membinfo.Substring(1, (membinfo.Length - 1)));
                                                // Snapshot rows are keyed by
                                                // ApplicationVariables.MachineId, the same value
                                                // GetMemberDelete and GetUserDelete filter on below.
                                                objCommand.Parameters.AddWithValue("@machineid", Convert.ToString(ApplicationVariables.MachineId));
                                                objCommand.Parameters.AddWithValue("@RecordType", ecordtypedata);
                                                objCommand.CommandType = CommandType.Text;
                                                objCommand.Connection = connection;
                                                objCommand.ExecuteNonQuery();
                                            }
                                        }
                                    }
                                    if (connection != null)
                                    {
                                        connection.Close();
                                        connection.Dispose();
                                    }
                                }
                                
                                from += readSize;
                                // Moves past the readSize ids just handled, 32 bytes each, to the
                                // first id of the next batch.
                                userPtr += (int)readSize * 32;
                                
                            }
                            else
                            {                               
                                // A failed batch stops the reading; rows already inserted stay in
                                // the snapshot table.
                                break;
                            }
                        }
                        APInterface.BS2_ReleaseObject(userObjs);
                    }
                }
                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Reading all the data of Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + " complete..";
                #endregion

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Retrieving Invalid Members / Users Data : " + ApplicationVariables.MachineId + " at " + ipaddress + "..";
                // Invalid ids are snapshot rows with no matching valid member or user, so this
                // step only sees what is now in ac_deviceexistingdata.
                DataTable dtInvalidMember = GetMemberDelete(Convert.ToUInt32(ApplicationVariables.MachineId), ApplicationVariables.AuthGroupId);
                dtInvalidMember.Merge(GetUserDelete(Convert.ToUInt32(ApplicationVariables.MachineId)));

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Delete Invalid Data From Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + "..";
               
                for (int x = 0; x < dtInvalidMember.Rows.Count; x++)
                {
                    string userid = "";
                    // RecordType picks the prefix digit, rebuilding the id the device stores; a
                    // row with any other RecordType yields an empty id.
                    if (Convert.ToString(dtInvalidMember.Rows[x]["RecordType"]) == "User")
                    {
                        userid = "1" + Convert.ToString(dtInvalidMember.Rows[x]["memberid"]);
                    }
                    else if (Convert.ToString(dtInvalidMember.Rows[x]["RecordType"]) == "Member")
                    {
                        userid = "2" + Convert.ToString(dtInvalidMember.Rows[x]["memberid"]);
                    }
                    
                    // The id is copied into a zero-filled 32-byte buffer in unmanaged memory,
                    // which BS2_RemoveUser receives with a count of 1; the buffer is freed
                    // whatever the result.
                    byte[] useridbytes = new byte[32];
                    byte[] bytesuserid = Encoding.UTF8.GetBytes(userid);
                    IntPtr allocatedMemoryAddress = Marshal.AllocHGlobal(32);
                    Array.Clear(useridbytes, 0, 32);
                    Array.Copy(bytesuserid, 0, useridbytes, 0, bytesuserid.Length);
                    Marshal.Copy(useridbytes, 0, allocatedMemoryAddress, 32);

                    BS2ErrorCode err2 = (BS2ErrorCode)APInterface.BS2_RemoveUser(SDKContext, machineId, allocatedMemoryAddress, 1);
                    if (err2 == BS2ErrorCode.BS_SDK_SUCCESS)
                    {
                        // The member's or user's ac_devicesyncdata entry is removed, so they can
                        // be enrolled again later.
                        ClientWrapper.DeleteDeviceSyncData(Convert.ToInt32(dtInvalidMember.Rows[x]["memberid"]), Convert.ToString(dtInvalidMember.Rows[x]["RecordType"]));
                    }
                    Marshal.FreeHGlobal(allocatedMemoryAddress);
                }

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Deleting Invalid Data From Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + " complete..";

                pstatus.Loadingcomponent = "Retrieving All Valid Members / Users Data: " + ApplicationVariables.MachineId + " at " + ipaddress + "..";
                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";

                dtDeviceEnrollmentData = null;
                // Pending members and users are those with no ac_devicesyncdata row for this
                // device id, the id returned by the connect call rather than
                // ApplicationVariables.MachineId.
                dtDeviceEnrollmentData = GetValidMember(machineId, ApplicationVariables.AuthGroupId);
                dtDeviceEnrollmentData.Merge(GetValidUser(machineId));
                #region SetAccessDoor 

                pstatus.Loadingcomponent = "Setting Access Rules In Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + "..";
                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";

                // One distinct TP table feeds all three passes, which must run in this order
                // because each level looks up its schedule by name and each group its level.
                DataTable dtAccessTP = GetAccessTP();

                DataTable dtAccessScheduleTP= dtAccessTP;
                DataTable dtAccessLevelTP = dtAccessTP;
                DataTable dtAccessGroupTP= dtAccessTP;

                // Door 1 must exist before the levels that refer to it are set.
                SetAccessDoor(machineId);

                #region AccessScheduleTP

                SetAccessScheduleTP(dtAccessScheduleTP, machineId);

                #endregion

                #region AccessLevelTP

                SetAccessLevelTP(dtAccessLevelTP, machineId);

                #endregion

                #region AccessGroupTP

                SetAccessGroupTP(dtAccessGroupTP, machineId);

                #endregion
                pstatus.Loadingcomponent = "Setting Access Rules In Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + " Complete..";
                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";

                #endregion

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Inserting Member / User Information Into Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + "...";

                // Runs after the groups exist, since each row is given the group named by its
                // packed TP.
                SetMemberTemplate(dtDeviceEnrollmentData, machineId);

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Set Date Time Periods  to Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + " Complete..";
                
                // setforcefullymachinetime "yes" sets the clock on every sync; otherwise
                // setmachinetime "weekly" sets it only on Mondays and "monthly" only on the first
                // of the month. A missing key gives null, ToLower throws and the catch below ends
                // the sync before the sync date is stamped.
                string setmachinetime = System.Configuration.ConfigurationManager.AppSettings["setmachinetime"];
                string setforcefullymachinetime = System.Configuration.ConfigurationManager.AppSettings["setforcefullymachinetime"];

                if (setforcefullymachinetime.ToLower() == "yes")
                {
                    pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                    pstatus.Loadingcomponent = "Set Date Time information to Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + "...";

                    // The clock is set from this computer's DateTime.Now, converted to a Unix
                    // timestamp.
                    uint timestamp = Convert.ToUInt32(BiostarCommon.ConvertToUnixTimestamp(DateTime.Now));
                    BS2ErrorCode err1 = (BS2ErrorCode)APInterface.BS2_SetDeviceTime(SDKContext, machineId, timestamp);

                    pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                    pstatus.Loadingcomponent = "Set Date Time information to Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + " complete...";
                }
                else
                {
                    if (setmachinetime.ToLower() == "weekly")
                    {
                        if (DateTime.Today.DayOfWeek.ToString() == "Monday")
                        {
                            pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                            pstatus.Loadingcomponent = "Set Date Time information to Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + "...";

                            uint timestamp = Convert.ToUInt32(BiostarCommon.ConvertToUnixTimestamp(DateTime.Now));
                            BS2ErrorCode err1 = (BS2ErrorCode)APInterface.BS2_SetDeviceTime(SDKContext, machineId, timestamp);

                            pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                            pstatus.Loadingcomponent = "Set Date Time information to Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + " complete...";
                        }
                    }

                    if (setmachinetime.ToLower() == "monthly")
                    {
                        if (DateTime.Today.ToString("dd") == "01")
                        {
                            pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                            pstatus.Loadingcomponent = "Set Date Time information to Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + "...";

                            uint timestamp = Convert.ToUInt32(BiostarCommon.ConvertToUnixTimestamp(DateTime.Now));
                            BS2ErrorCode err1 = (BS2ErrorCode)APInterface.BS2_SetDeviceTime(SDKContext, machineId, timestamp);

                            pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                            pstatus.Loadingcomponent = "Set Date Time information to Machine : " + ApplicationVariables.MachineId + " at " + ipaddress + " complete...";
                        }
                    }

                }

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Updating Sync Date Time information to Database.... ";

                // Stamps lastsyncdate on the ac_devices rows with this IP, then empties the
                // snapshot table so the next sync reads the device afresh.
                updatesyncdate_client(ipaddress);
                deletedevicedata((uint)ApplicationVariables.MachineId);

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Updating Sync Date Time information to Database Complete....";
            }
            catch (Exception ex)
            {
                MessageBox.Show(" ERROR Code : M001 :" + ex.ToString());
                // The machine id is passed negated to the error log.
                ClientWrapper.InsertErrorlog(ex.ToString(), -ApplicationVariables.MachineId, ApplicationVariables.ServerDateTime, ApplicationVariables.TenantId, ApplicationVariables.AssemblyVersion, "WRITEDATATODEVICE", 0, "Local");
            }
        }
        


        /// <summary>
        /// Reads the device's access events after the last one stored for it and turns the relevant
        /// ones into rows of MachineId, EnrollNumber, TimeStamp, RecordType, AccessStatus,
        /// LogDeviceId and LogRecordId. Only events whose user id parses as an integer and whose
        /// code is one of three identification successes, an expired denial or an access-group
        /// denial are kept, and only for ids starting with 1 or 2. The SDK event buffer is released
        /// after all events are read.
        /// </summary>
        private DataTable GetUserTimeStamp_BSSDK(uint deviceid)
        {
            DataTable dtTimeStamp = new DataTable();
            dtTimeStamp.Columns.Add("MachineId");
            dtTimeStamp.Columns.Add("EnrollNumber");
            dtTimeStamp.Columns.Add("TimeStamp");
            dtTimeStamp.Columns.Add("RecordType");
            dtTimeStamp.Columns.Add("AccessStatus");

            dtTimeStamp.Columns.Add("LogDeviceId");
            dtTimeStamp.Columns.Add("LogRecordId");

            IntPtr eventObjs = IntPtr.Zero;
            UInt32 eventLen = 0;

            UInt32 LastLogID = 0;

            Type eventType = typeof(BS2Event);
            int eventSize = Marshal.SizeOf(eventType);        

            // LogRecordId holds the device's event id per device; a NULL or empty maximum, as when
            // nothing is stored yet, gives 0.
            string qrychkk = "select Max(LogRecordId) as lastlogId  from ac_syncmembertimestamp where LogDeviceId=" + deviceid;
            OleDbDataReader dtrdrchk = Common.Common.oleDbExecuteReader(qrychkk, null);
            if (dtrdrchk != null && dtrdrchk.HasRows)
            {
                while (dtrdrchk.Read())
                {
                    LastLogID = Convert.ToUInt32(dtrdrchk["lastlogId"].ToString() == "" || dtrdrchk["lastlogId"] == null ? "0" : dtrdrchk["lastlogId"].ToString());
                }
            }
            dtrdrchk.Close();

            BS2ErrorCode err = (BS2ErrorCode)APInterface.BS2_GetLog(SDKContext, deviceid, LastLogID,0, out eventObjs, out eventLen);
            // Only a successful call that returns events is read; otherwise the empty table goes
            // back to the caller.
            if (err == BS2ErrorCode.BS_SDK_SUCCESS && eventLen != 0)
            {
                
                IntPtr ptr = eventObjs;
                for (UInt32 i = 0; i < eventLen; i++)
                {
                    BS2Event curEvent = (BS2Event)Marshal.PtrToStructure(ptr, eventType);
                    // Events are laid out back to back, so the pointer advances by one struct size
                    // per event.
                    ptr += eventSize;

                    int n = 0;
                    // Ids that are not all digits or exceed the int range fail TryParse and the
                    // event is skipped. Parsing also drops leading zeros, so an id starting with 0
                    // loses that digit.
                    bool results = int.TryParse(System.Text.Encoding.UTF8.GetString(curEvent.userID).TrimEnd('\0'), out n);
                    
                    UInt32 deviceId = curEvent.deviceID;
                    UInt32 eventid = curEvent.id;
                    BS2EventCodeEnum stateVerifyMode = (BS2EventCodeEnum)curEvent.code;

                    if (results == true)
                    {
                        if (stateVerifyMode == BS2EventCodeEnum.IDENTIFY_SUCCESS_FINGER ||
                        stateVerifyMode == BS2EventCodeEnum.IDENTIFY_SUCCESS ||
                        stateVerifyMode == BS2EventCodeEnum.IDENTIFY_SUCCESS_FINGER_PIN ||
                        stateVerifyMode == BS2EventCodeEnum.ACCESS_DENIED_EXPIRED ||
                        stateVerifyMode == BS2EventCodeEnum.ACCESS_DENIED_ACCESS_GROUP)
                        {
                            
                            UInt32 machineidx = curEvent.deviceID;
                            UInt32 LogTRecordID = curEvent.id;

                            string recordtype = "";
                            // Example: user id "2345" parses to 2345; the first digit "2" marks a
                            // Member and "345" becomes EnrollNumber. A one-digit id gives an empty
                            // EnrollNumber.
                            string fingerprint = n.ToString().Substring(0, 1);
                            string membInfo = n.ToString().Substring(1, (n.ToString().Length - 1));
                            // The event time is converted from Unix seconds and round-tripped
                            // through a general-format string, which drops fractions of a second.
                            DateTime dashDate = Convert.ToDateTime(Access.Utilization.ConvertFromUnixTimestamp(curEvent.dateTime).ToString("G"));




                            if (fingerprint == "1")
                            {
                                
                                recordtype = "User";
                            }
                            else if (fingerprint == "2")
                            {
                                
                                recordtype = "Member";
                            }
                            else
                            {
                                // Any other first digit is labelled Admin and left out of the
                                // table.
                                recordtype = "Admin";
                            }


                            if (recordtype.Trim().ToLower() == "user" || recordtype.Trim().ToLower() == "member")
                            {
                                DataRow dr = dtTimeStamp.NewRow();
                                dr["MachineId"] = deviceId;
                                dr["EnrollNumber"] = membInfo;
                                dr["TimeStamp"] = Convert.ToDateTime(dashDate.ToString("yyyy-MM-dd HH:mm:ss"));
                                dr["RecordType"] = recordtype;
                                // Only these five codes pass the filter above, so every stored row
                                // gets one of the three statuses: Granted, Expired or AccessRule.
                                if (stateVerifyMode == Access.BS2EventCodeEnum.IDENTIFY_SUCCESS_FINGER ||
                                    stateVerifyMode == Access.BS2EventCodeEnum.IDENTIFY_SUCCESS ||
                                    stateVerifyMode == Access.BS2EventCodeEnum.IDENTIFY_SUCCESS_FINGER_PIN)
                                {
                                    dr["AccessStatus"] = "Granted";
                                }
                                else if (stateVerifyMode == Access.BS2EventCodeEnum.ACCESS_DENIED_EXPIRED)
                                {
                                    dr["AccessStatus"] = "Expired";
                                }
                                else if (stateVerifyMode == Access.BS2EventCodeEnum.ACCESS_DENIED_ACCESS_GROUP)
                                {
                                    dr["AccessStatus"] = "AccessRule";
                                }

                                // The event's own device id and event id are kept so savecheckin
                                // can tell whether a member event is already stored.
                                dr["LogDeviceId"] = machineidx;
                                dr["LogRecordId"] = LogTRecordID;

                                dtTimeStamp.Rows.Add(dr);

                            }
                        }

                    }
                }

                APInterface.BS2_ReleaseObject(eventObjs);
            }
            return dtTimeStamp;
        }
        /// <summary>
        /// Collects new access events from every device in ac_devices: for each row it initialises
        /// the SDK context, connects to the row's IP address, passes the device's events to
        /// savecheckin and disconnects, pausing a second before the next device. A device that
        /// fails to connect is skipped. Progress is reset to 50 divided by the device count for
        /// each device, so with 4 devices it reads "12 %" and then "14 %".
        /// </summary>
        public void gettimestampfromdevice()
        {
            string qry = "select * from ac_devices";
            DataTable dtdevices = new DataTable();
            dtdevices = Common.Common.oleDbExecuteDataSet(qry);

            for (int z = 0; z < dtdevices.Rows.Count; z++)
            {


                string clientip = Convert.ToString(dtdevices.Rows[z]["IPAddress"]);
                int machineid = Convert.ToInt32(dtdevices.Rows[z]["MachineID"]);

                pstatus.ProgressPercentage = Convert.ToString(Convert.ToInt16(50 / dtdevices.Rows.Count)) + " %";
                pstatus.Loadingcomponent = "Getting timestamp of Machine : " + machineid + " at " + clientip + "..";

                uint deviceIdT = 0;
                APInterface.BS2_Initialize(SDKContext);
                BS2ErrorCode err = (BS2ErrorCode)APInterface.BS2_ConnectDeviceViaIP(SDKContext, clientip, 51211, out deviceIdT);
                if (err == BS2ErrorCode.BS_SDK_SUCCESS)
                {
                    // Events are read and saved while the device is still connected; the
                    // disconnect follows.
                    savecheckin(GetUserTimeStamp_BSSDK(deviceIdT));
                    BS2ErrorCode err1 = (BS2ErrorCode)APInterface.BS2_DisconnectDevice(SDKContext, deviceIdT);
                    System.Threading.Thread.Sleep(1000);
                }

                pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                pstatus.Loadingcomponent = "Getting timestamp of Machine : " + machineid + " at " + clientip + " complete..";
            }
        }
        /// <summary>
        /// Sends member check-ins to the service with the member's tenant and enrolment key from
        /// ac_memberEnrollment, and stores each one locally unless its device's log record id is
        /// already stored. Staff check-ins go straight to the user timestamp service, granted or
        /// denied as the device logged them, and are stored locally.
        /// </summary>
        private void savecheckin(DataTable dt)
        {
            
            bool result = false;
            int res = 0;

            if (dt.Rows.Count > 0)
            {
               
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (Convert.ToString(dt.Rows[i]["RecordType"]) == "Member")
                    {
                        string record = Convert.ToString(dt.Rows[i]["EnrollNumber"]);
                        if (!string.IsNullOrEmpty(record))
                        {
                            // EnrollNumber is spliced into the query as a number; the first
                            // matching row supplies the member's tenant id and enrolment key.
                            string qry = "Select MemberId,MemberEnrollmentKey,Tenantid from ac_memberEnrollment where memberid =" + record ?? "";
                            DataTable dtgetrecord = new DataTable();
                            dtgetrecord = Common.Common.oleDbExecuteDataSet(qry);                            
                            record = Convert.ToString(dt.Rows[i]["EnrollNumber"]);
                            string memberenmtkey = string.Empty;
                            string exepurpose = string.Empty;

                            // Both lists and result go to the service by reference, so they are
                            // reset for every member event.
                            Ac_AccessVerificationCollection.Clear();
                            Ac_MemberTimeStampCollection.Clear();
                            result = false;
                            
                            if (dtgetrecord != null && dtgetrecord.Rows.Count > 0)
                            {
                                string machineInfo = string.Empty, machineMessage = string.Empty;
                                // The service is called for every member event that has an
                                // enrolment row, before and regardless of the local duplicate
                                // check below; the timestamp is sent as dd-MMM-yyyy HH:mm, so
                                // seconds are dropped.
                                ClientWrapper.Ac_MemberProductinfoNew_Checkin(ApplicationVariables.MachineId, ApplicationVariables.AuthGroupId, Convert.ToInt32(dtgetrecord.Rows[0]["Tenantid"]), ApplicationVariables.TenantId, Convert.ToInt32(dt.Rows[i]["EnrollNumber"]), Convert.ToDateTime(dt.Rows[i]["TimeStamp"]).ToString("dd-MMM-yyyy HH:mm"), ApplicationVariables.SupportiveProductType, ApplicationVariables.DefaultProductType, Convert.ToString(dt.Rows[i]["AccessStatus"]), ref Ac_AccessVerificationCollection, ref Ac_MemberTimeStampCollection, ref result, ref res, ref exepurpose, Convert.ToString(dtgetrecord.Rows[0]["MemberEnrollmentKey"]), ref machineInfo, ref machineMessage);
                                // LogRecordId with LogDeviceId identifies the device event; a pair
                                // already in Ac_SyncMemberTimeStamp is not stored twice.
                                if (!LogRecordExist(Convert.ToUInt32(dt.Rows[i]["LogRecordId"]), Convert.ToUInt32(dt.Rows[i]["LogDeviceId"])))
                                {
                                    // Granted maps to true and any other status to false; the
                                    // member's own tenant id goes into MemberTenantId.
                                    membertimestampsync(ApplicationVariables.TenantId, System.Convert.ToInt32(dtgetrecord.Rows[0]["Tenantid"]), System.Convert.ToInt32(dt.Rows[i]["EnrollNumber"]), 0, 0, Convert.ToBoolean(dt.Rows[i]["AccessStatus"].ToString().ToLower() == "granted" ? 1 : 0), 0, "", Convert.ToDateTime(dt.Rows[i]["TimeStamp"]).ToString("dd-MMM-yyyy HH:mm"), false, false, Convert.ToDateTime(dt.Rows[i]["TimeStamp"]).ToString("dd-MMM-yyyy HH:mm"), ApplicationVariables.MachineId, Convert.ToUInt32(dt.Rows[i]["LogDeviceId"]), Convert.ToUInt32(dt.Rows[i]["LogRecordId"]), Convert.ToString(dt.Rows[i]["RecordType"]));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Rows that are not Member here are the User rows from
                        // GetUserTimeStamp_BSSDK.
                        string record = Convert.ToString(dt.Rows[i]["EnrollNumber"]);
                        if (!string.IsNullOrEmpty(record))
                        {
                            Ac_UserTimeStamp UserTimeStamp = new Ac_UserTimeStamp();
                            UserTimeStamp.TimeStampTenantid = ApplicationVariables.TenantId;
                            UserTimeStamp.UserId = Convert.ToInt32(dt.Rows[i]["EnrollNumber"]);
                            UserTimeStamp.AccessStatus = Convert.ToString(dt.Rows[i]["AccessStatus"]).ToLower() == "granted";
                            UserTimeStamp.TimeStamp = Convert.ToDateTime(dt.Rows[i]["TimeStamp"]);
                            UserTimeStamp.Sync_Type = "Push";
                            UserTimeStamp.UserTenantId = 0; ;
                            UserTimeStamp.AuthMachineType = ApplicationVariables.AuthGroupId;
                            UserTimeStamp.In = false;
                            UserTimeStamp.Out = false;
                            UserTimeStamp.Createddate = ApplicationVariables.ServerDateTime;
                            UserTimeStamp.MachineId = ApplicationVariables.MachineId;

                            int resuser = ClientWrapper.WriteToUserTimeStamp(UserTimeStamp);

                            // Staff rows are stored without the duplicate check members get, with
                            // this client's tenant id in both tenant fields.
                            membertimestampsync(Convert.ToInt32(ApplicationVariables.TenantId), Convert.ToInt32(ApplicationVariables.TenantId), Convert.ToInt32(dt.Rows[i]["EnrollNumber"]), 0, 0, (Convert.ToBoolean(dt.Rows[i]["AccessStatus"].ToString().ToLower() == "granted") ? 1 : 0) != 0, 0, "", Convert.ToDateTime(dt.Rows[i]["TimeStamp"]).ToString("dd-MMM-yyyy HH:mm"), false, false, Convert.ToDateTime(dt.Rows[i]["TimeStamp"]).ToString("dd-MMM-yyyy HH:mm"), ApplicationVariables.MachineId, Convert.ToUInt32(dt.Rows[i]["LogDeviceId"]), Convert.ToUInt32(dt.Rows[i]["LogRecordId"]), Convert.ToString(dt.Rows[i]["RecordType"]));
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Syncs every device in ac_devices in turn and reports the outcome: "NoDevice" when the
        /// table is empty or unreadable, "DeviceDisconnected" when any device failed to connect,
        /// and "SyncComplete" only when all connected. Example: with devices A and B, A connecting
        /// and B failing ends as "DeviceDisconnected"; once set, that value stays even if later
        /// devices connect. WRITEDATATODEVICE catches its own exceptions, so a device that connects
        /// counts as synced.
        /// </summary>
        public string writedatatodevice()
        {
            string qry = "select * from ac_devices";
            DataTable dtdevices = new DataTable();
            dtdevices = Common.Common.oleDbExecuteDataSet(qry);
            string strretval = string.Empty;
            if (dtdevices == null || dtdevices.Rows.Count == 0)
            {
                strretval = "NoDevice";
                return strretval;
            }
            else
            {
                for (int z = 0; z < dtdevices.Rows.Count; z++)
                {

                    DataTable dtdevicetimestamp = new DataTable();

                    string clientip = Convert.ToString(dtdevices.Rows[z]["IPAddress"]);
                    int machineid = Convert.ToInt32(dtdevices.Rows[z]["MachineID"]);

                    pstatus.ProgressPercentage = Convert.ToString(Convert.ToInt16(50 / dtdevices.Rows.Count)) + " %";
                    pstatus.Loadingcomponent = "Setting data in Machine : " + machineid + " at " + clientip + "..";

                    uint deviceId = 0;
                    // The context is initialised before each connect and each device is
                    // disconnected before the next one, with a four-second pause between devices.
                    APInterface.BS2_Initialize(SDKContext);
                    BS2ErrorCode err = (BS2ErrorCode)APInterface.BS2_ConnectDeviceViaIP(SDKContext, clientip, 51211, out deviceId);
                    if (err == BS2ErrorCode.BS_SDK_SUCCESS)
                    {
                        WRITEDATATODEVICE(deviceId,clientip);
                        BS2ErrorCode err1 = (BS2ErrorCode)APInterface.BS2_DisconnectDevice(SDKContext, deviceId);
                        System.Threading.Thread.Sleep(4000);
                        if (strretval != "DeviceDisconnected") strretval = "SyncComplete"; else strretval = "DeviceDisconnected";
                    }
                    else
                    {
                        strretval = "DeviceDisconnected";
                    }

                    pstatus.ProgressPercentage = Convert.ToString((Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2)) + " %";
                    pstatus.Loadingcomponent = "Setting data in Machine : " + machineid + " at " + clientip + " complete..";

                }
            }

            return strretval;

        }

        /// <summary>
        /// True only when a stored row has this log record id from this device and it is above 0.
        /// </summary>
        private bool LogRecordExist(uint Logrecordid, uint Logdeviceid)
        {
            int existPending = 0;
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                connection.Open();
                OleDbCommand objCommand1 = new OleDbCommand();
                // OleDb binds parameters by position, so they are added in the order their
                // placeholders appear.
                objCommand1.CommandText = "Select LogRecordId from Ac_syncmembertimestamp where LogRecordId=@Logrecordid and LogDeviceId=@Logdeviceid";
                objCommand1.Parameters.AddWithValue("@Logrecordid", Logrecordid);
                objCommand1.Parameters.AddWithValue("@Logdeviceid", Logdeviceid);
                objCommand1.CommandType = CommandType.Text;
                objCommand1.Connection = connection;

                OleDbDataReader dReader = objCommand1.ExecuteReader();
                if (dReader.HasRows)
                {
                    while (dReader.Read())
                    {
                        // When several rows match, the last one read decides; a stored LogRecordId
                        // of 0 reads as absent.
                        existPending = Convert.ToInt32(dReader["LogRecordId"]);

                    }
                }

                dReader.Close();



                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return (existPending > 0 ? true : false);
        }
        
        /// <summary>
        /// Inserts one snapshot row into ac_deviceexistingdata, the table WRITEDATATODEVICE fills
        /// from the device and GetMemberDelete and GetUserDelete compare against.
        /// </summary>
        private void savedevicedata(string enrollmentid, string machineid,string recordtype)
        {
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                connection.Open();
                OleDbCommand objCommand = new OleDbCommand();
                objCommand.CommandText = "Insert into ac_deviceexistingdata(devicedata,machineid,RecordType)values(@devicedata,@machineid,@RecordType)";
                objCommand.Parameters.AddWithValue("@devicedata", enrollmentid);
                objCommand.Parameters.AddWithValue("@machineid",  machineid);
                objCommand.Parameters.AddWithValue("@RecordType", recordtype);
                objCommand.CommandType = CommandType.Text;
                objCommand.Connection = connection;
                objCommand.ExecuteNonQuery();
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }

            
        }
        
        /// <summary>
        /// Empties the whole ac_deviceexistingdata table, every machine's rows together, so the
        /// snapshot lasts only for one device's sync.
        /// </summary>
        private void deletedevicedata(uint machineid)
        {
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                connection.Open();
                OleDbCommand objCommand = new OleDbCommand();
                objCommand.CommandText = "delete from ac_deviceexistingdata";
                objCommand.CommandType = CommandType.Text;
                objCommand.Connection = connection;
                objCommand.ExecuteNonQuery();
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            
        }
        
        
        
        /// <summary>
        /// Sets lastsyncdate to ApplicationVariables.ServerDateTime on every ac_devices row with
        /// this IP address; if none match, nothing changes.
        /// </summary>
        private void updatesyncdate_client(string ipaddress)
        {
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                connection.Open();
                OleDbCommand objCommand = new OleDbCommand();
                objCommand.CommandText = "Update ac_devices set lastsyncdate=@lastsyncdate Where ipaddress=@IpAddress";
                objCommand.Parameters.AddWithValue("@lastsyncdate", ApplicationVariables.ServerDateTime);
                objCommand.Parameters.AddWithValue("@IpAddress", ipaddress);
                objCommand.CommandType = CommandType.Text;
                objCommand.Connection = connection;
                int rowcnt = 0;
                rowcnt = objCommand.ExecuteNonQuery();
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            
        }

        /// <summary>
        /// Inserts one access event into Ac_SyncMemberTimeStamp, the table LogRecordExist and
        /// GetUserTimeStamp_BSSDK read to avoid storing or fetching events twice. TimeStamp and
        /// CreatedDate arrive as strings and are parsed back into DateTime values here.
        /// </summary>
        void membertimestampsync(int TimeStampTenantId, int MemberTenantId, int MemberId, int ProductType, int ProductId, bool AccessStatus, int MemberProductInfoId, string AccessStatusReason, string TimeStamp, bool IN, bool Out, string CreatedDate, int MachineId, uint LogDeviceId, uint LogRecordId, string RecordType)
        {
            // A new DateTimeFormatInfo uses invariant-culture month names, so the month
            // abbreviations in TimeStamp and CreatedDate must be in that form or Parse throws.
            System.Globalization.DateTimeFormatInfo format = new System.Globalization.DateTimeFormatInfo();
            format.ShortDatePattern = "ddd dd MMM yyyy, hh:mm:ss tt";

            using (OleDbConnection cn = Common.Common.getOleDbConnection())
            {
                cn.Open();
                OleDbCommand com = new OleDbCommand();
                com.Connection = cn;
                // TimeStamp and IN are bracketed as SQL keywords; values bind by position, so the
                // AddWithValue calls below follow the column order.
                com.CommandText = "Insert into Ac_SyncMemberTimeStamp (TimeStampTenantId,MemberTenantId,MemberId,ProductType,ProductId,AccessStatus,MemberProductInfoId,AccessStatusReason,[TimeStamp],[IN],Out,CreatedDate,MachineId,LogDeviceId,LogRecordId,RecordType) Values (@TimeStampTenantId,@MemberTenantId,@MemberId,@ProductType,@ProductId,@AccessStatus,@MemberProductInfoId,@AccessStatusReason,@TimeStamp,@IN,@Out,@CreatedDate,@MachineId,@LogDeviceId,@LogRecordId,@RecordType)";

                com.Parameters.AddWithValue("@TimeStampTenantId", TimeStampTenantId);
                com.Parameters.AddWithValue("@MemberTenantId", MemberTenantId);
                com.Parameters.AddWithValue("@MemberId", MemberId);
                com.Parameters.AddWithValue("@ProductType", ProductType);
                com.Parameters.AddWithValue("@ProductId", ProductId);
                com.Parameters.AddWithValue("@AccessStatus", AccessStatus);
                com.Parameters.AddWithValue("@MemberProductInfoId", MemberProductInfoId);
                com.Parameters.AddWithValue("@AccessStatusReason", AccessStatusReason);
                com.Parameters.AddWithValue("@TimeStamp", DateTime.Parse(TimeStamp, format));
                com.Parameters.AddWithValue("@IN", IN);
                com.Parameters.AddWithValue("@Out", Out);
                com.Parameters.AddWithValue("@CreatedDate", DateTime.Parse(CreatedDate, format));
                com.Parameters.AddWithValue("@MachineId", MachineId);
                com.Parameters.AddWithValue("@LogDeviceId", LogDeviceId);
                com.Parameters.AddWithValue("@LogRecordId", LogRecordId);
                com.Parameters.AddWithValue("@RecordType", RecordType);
                com.CommandType = CommandType.Text;
                com.ExecuteNonQuery();

                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }


            }
        }

        /// <summary>
        /// Returns the distinct time periods of ac_memberaccessstatus as "from:to" strings in one
        /// TP column, a missing time read as "00:00", so "06:00" and "10:00" give "06:00:10:00".
        /// Two fixed periods are always appended: "00:01:23:59", which GetValidUser gives every
        /// user, and "00:01:00:02", which SetMemberTemplate uses for forced denials and blank
        /// periods. A repeated period finds its name already on the device once the first copy is
        /// stored, and nothing new is created.
        /// </summary>
        DataTable GetAccessTP()
        {
            string qry = @"SELECT Distinct IIF(ISNULL(timingfrom1),'00:00',timingfrom1)+':'+ IIF(ISNULL(timingsto1),'00:00',timingsto1) as TP from ac_memberaccessstatus";
            DataTable dtaccesstp = Common.Common.oleDbExecuteDataSet(qry);
            dtaccesstp.Rows.Add(new object[] { "00:01:23:59" });
            dtaccesstp.Rows.Add(new object[] { "00:01:00:02" });
            return dtaccesstp;
        }

        /// <summary>
        /// Lists members to enrol: those in ac_memberaccessstatus with a non-null template for the
        /// given auth group and no member row in ac_devicesyncdata for this machine id. TP is built
        /// as in GetAccessTP so it names an access group on the device. The machine id is compared
        /// as text because savedevicesyncdata stores it as a string.
        /// </summary>
        DataTable GetValidMember(uint machineid , int authgroupid)
        {
            StringBuilder strqry = new StringBuilder();
            strqry.Append(@"SELECT a.Memberid,a.MemberName,a.ValidFrom,a.ValidTo,a.template,a.DeniedStatus,a.recordtype,a.TP ");
            strqry.Append(@"FROM ( ");
            strqry.Append(@"SELECT amas.memberid, amas.MemberName, amas.ValidFrom, amas.ValidTo, me.Template, amas.DeniedStatus, 'Member' AS recordtype,IIF(ISNULL(timingfrom1),'00:00',timingfrom1)+':'+ IIF(ISNULL(timingsto1),'00:00',timingsto1) as TP ");
            strqry.Append(@"FROM ac_memberaccessstatus AS amas ");
            strqry.Append(@"INNER JOIN (SELECT Memberid, Template FROM AC_MemberEnrollment WHERE AuthGroupId = " + authgroupid + " AND Template IS NOT NULL) AS me ON amas.Memberid = me.Memberid ");
            strqry.Append(@") AS a ");
            strqry.Append(@"LEFT JOIN (SELECT Memberid FROM ac_devicesyncdata WHERE recordtype='member' AND Machineid = '" + machineid + "') AS adsd ON adsd.Memberid = a.Memberid ");
            strqry.Append(@"WHERE adsd.memberid IS NULL");
            return Common.Common.oleDbExecuteDataSet(strqry.ToString());
        }
        /// <summary>
        /// Lists users to enrol: those with non-zero status and a non-empty template that have no
        /// user row in ac_devicesyncdata for this machine. Their creation date serves as ValidFrom
        /// and all share TP "00:01:23:59", minutes 1 to 1439 of each day once packed. Columns are
        /// aliased to the member names so the two tables merge.
        /// </summary>
        DataTable GetValidUser(uint machineid)
        {
            StringBuilder strqry = new StringBuilder();

            strqry.Append(@"Select ausr.Userid as Memberid,ausr.UserName as MemberName,ausr.Createddate as ValidFrom,ausr.template,'User' as recordtype,'00:01:23:59' as TP from ac_users ausr  left join ");
            strqry.Append(@"(Select Memberid from ac_devicesyncdata where recordtype='user' and Machineid='" + machineid + "'");
            strqry.Append(@")adsd on ausr.Userid =adsd.Memberid where adsd.Memberid is null and ausr.status <> 0 and ausr.Template <> ''");


            return Common.Common.oleDbExecuteDataSet(strqry.ToString());
        }

        /// <summary>
        /// Builds a query for members whose access records changed since this machine's last
        /// recorded sync yet who have no active supporting product. The outer part takes
        /// ac_accessverificationcustomer rows joined to ac_memberenrollment with status 0, 1, 3, 5
        /// or 6, ValidTo no earlier than 30 days before the server date, a non-empty template and
        /// an EventID above the highest stored in ac_syncdevice for either table. The NOT IN part
        /// drops members that, under the same conditions, have a status 1 row whose ProductType is
        /// in SupportiveProductType.
        /// </summary>
        DataTable GetInvalidMember(uint machineid)
        {
            string[] producttypedef = ApplicationVariables.SupportiveProductType;
            StringBuilder strqry = new StringBuilder();
            strqry.Append(@"select memberid,membername,template,aveventid,meeventid,'Member' as recordtype,ValidFrom,ValidTo,ProductId,ProductName,TP from ( ");
            // The fixed TP repeats "00:01:00:02" five times, so packing it gives a 40-character
            // name of five 8-character blocks.
            strqry.Append(@"SELECT ACFINAL.MemberId,ACFINAL.MemberProductInfoId,me.Membername, ACFINAL.ValidFrom, ACFINAL.ValidTo,me.Template,ACFINAL.ProductId,ACFINAL.ProductName,'00:01:00:02:00:01:00:02:00:01:00:02:00:01:00:02:00:01:00:02' As TP, ");
            strqry.Append(@"IIF ");
            strqry.Append(@"(( ");
            // NewStatus is 9 when a row names a base product (BasePrty1 to 3 non-zero) for which
            // the member has no status 1 row of that product type; otherwise it is the row's own
            // status.
            strqry.Append(@"(ACFINAL.BasePrty1 <> 0 And IIf(ISNULL(oBaseProd1.producttype),0, oBaseProd1.producttype) = 0) ");
            strqry.Append(@"OR ");
            strqry.Append(@"(ACFINAL.BasePrty2 <> 0 and  IIf(ISNULL(oBaseProd2.producttype),0, oBaseProd2.producttype) = 0) ");
            strqry.Append(@"OR ");
            strqry.Append(@"(ACFINAL.BasePrty3 <> 0 and IIf(ISNULL(oBaseProd3.producttype),0, oBaseProd3.producttype) = 0) ");
            strqry.Append(@"),9, acfinal.status)as NewStatus, ");
            strqry.Append(@"ACFINAL.EventID as aveventid,me.eventid as meeventid ");
            strqry.Append(@"FROM (((((ac_accessverificationcustomer ACFINAL) ");
            strqry.Append(@"INNER JOIN ac_memberenrollment me on ACFINAL.MemberID = me.MemberID) ");
            strqry.Append(@"LEFT OUTER JOIN (SELECT *  FROM  ac_accessverificationcustomer WHERE Status = '1'  AND producttype IN (SELECT baseprty1 FROM ac_accessverificationcustomer WHERE status =  ");
            strqry.Append(@"'1'))  ");
            strqry.Append(@"oBaseProd1 ON ACFINAL.baseprty1 = oBaseProd1.producttype And ACFINAL.MemberId = oBaseProd1.MemberId) ");
            strqry.Append(@"LEFT OUTER JOIN (SELECT * FROM   ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty2 FROM ac_accessverificationcustomer WHERE  status = '1')) oBaseProd2 ON  ");
            strqry.Append(@"ACFINAL.baseprty2 = oBaseProd2.producttype and  ACFINAL.MemberId = oBaseProd2.MemberId) ");
            strqry.Append("\t\tLEFT OUTER JOIN (SELECT * FROM ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty3 FROM ac_accessverificationcustomer WHERE status = '1'))  ");
            strqry.Append(@"oBaseProd3 ON ACFINAL.baseprty3 = oBaseProd3.producttype and  ACFINAL.MemberId = oBaseProd3.MemberId)  ");
            strqry.Append(@"LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType  ");
            strqry.Append(@"WHERE ACFINAL.status IN ('0','1','3','5', '6' )");
            // # delimits a date literal; the date is ServerDateTime minus 30 days in dd-MMM-yyyy
            // form.
            strqry.Append(@"and ACFINAL.validto >= #");
            strqry.Append(Convert.ToDateTime(ApplicationVariables.ServerDateTime).AddDays(-30).ToString("dd-MMM-yyyy") + "#");
            strqry.Append(@" And  ");
            strqry.Append(@"( ");
            // The ac_syncdevice rows written by saveeventid hold event ids synced per table and
            // machine; with none stored the bound is 0 and every event counts as changed.
            strqry.Append(@"ACFINAL.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_accessverificationcustomer' and machineid = " + machineid + ") ");
            strqry.Append(@"OR ");
            strqry.Append(@"me.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_memberenrollment' and machineid = " + machineid + ") ");
            strqry.Append(@") ");
            strqry.Append(" and template <> '' )other ");
            strqry.Append(@"Where other.memberid not in  ");
            strqry.Append(@"( ");
            strqry.Append(@"select objactive.MEMBERID  from ( ");
            strqry.Append(@"SELECT ACFINAL.MemberId,ACFINAL.MemberProductInfoId,me.Membername, ACFINAL.ValidFrom, ACFINAL.ValidTo,me.Template,ACFINAL.ProductId,ACFINAL.ProductName,");
            strqry.Append(@"IIF ");
            strqry.Append(@"(( ");
            strqry.Append(@"(ACFINAL.BasePrty1 <> 0 And IIf(ISNULL(oBaseProd1.producttype),0, oBaseProd1.producttype) = 0) ");
            strqry.Append(@"OR ");
            strqry.Append(@"(ACFINAL.BasePrty2 <> 0 and  IIf(ISNULL(oBaseProd2.producttype),0, oBaseProd2.producttype) = 0) ");
            strqry.Append(@"OR ");
            strqry.Append(@"(ACFINAL.BasePrty3 <> 0 and IIf(ISNULL(oBaseProd3.producttype),0, oBaseProd3.producttype) = 0) ");
            strqry.Append(@"),9, acfinal.status)as NewStatus, ");
            strqry.Append(@"ACFINAL.EventID as aveventid,me.eventid as meeventid ");
            strqry.Append(@"FROM (((((ac_accessverificationcustomer ACFINAL) ");
            strqry.Append(@"INNER JOIN ac_memberenrollment me on ACFINAL.MemberID = me.MemberID) ");
            strqry.Append(@"LEFT OUTER JOIN (SELECT *  FROM  ac_accessverificationcustomer WHERE Status = '1'  AND producttype IN (SELECT baseprty1 FROM ac_accessverificationcustomer WHERE status =  ");
            strqry.Append(@"'1'))  ");
            strqry.Append(@"oBaseProd1 ON ACFINAL.baseprty1 = oBaseProd1.producttype And ACFINAL.MemberId = oBaseProd1.MemberId) ");
            strqry.Append(@"LEFT OUTER JOIN (SELECT * FROM   ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty2 FROM ac_accessverificationcustomer WHERE  status = '1')) oBaseProd2 ON  ");
            strqry.Append(@"ACFINAL.baseprty2 = oBaseProd2.producttype and  ACFINAL.MemberId = oBaseProd2.MemberId) ");
            strqry.Append("\t\tLEFT OUTER JOIN (SELECT * FROM ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty3 FROM ac_accessverificationcustomer WHERE status = '1'))  ");
            strqry.Append(@"oBaseProd3 ON ACFINAL.baseprty3 = oBaseProd3.producttype and  ACFINAL.MemberId = oBaseProd3.MemberId)  ");
            strqry.Append(@"LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType  ");
            strqry.Append(@"WHERE ACFINAL.status = '1' ");
            strqry.Append(@"and ACFINAL.validto >= #");
            strqry.Append(Convert.ToDateTime(ApplicationVariables.ServerDateTime).AddDays(-30).ToString("dd-MMM-yyyy") + "#");
            strqry.Append(@" AND ACFINAL.ProductType in ( ");
            // SupportiveProductType values are joined with commas straight into the IN list.
            strqry.Append(string.Join(",", producttypedef));
            strqry.Append(@" ) ");
            strqry.Append(@" And  ");
            strqry.Append(@"( ");
            strqry.Append(@"ACFINAL.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_accessverificationcustomer' and machineid = " + machineid + ") ");
            strqry.Append(@"OR ");
            strqry.Append(@"me.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_memberenrollment' and machineid = " + machineid + ") ");
            strqry.Append(@") ");
            strqry.Append(@"and template <> '' )objactive )");
            return Common.Common.oleDbExecuteDataSet(strqry.ToString());
        }
        /// <summary>
        /// Returns the user ids in this machine's snapshot rows that no longer match a user with
        /// non-zero status and a non-empty template; WRITEDATATODEVICE removes these from the
        /// device. devicedata is compared directly with userid.
        /// </summary>
        DataTable GetUserDelete(uint machineid)
        {
            StringBuilder strqry = new StringBuilder();
            strqry.Append(@"select devicedata as memberid,'User' as recordtype from ac_deviceexistingdata de left join ");
            strqry.Append(@"(select userid as EnrollNumber from ac_users where status <> 0 and template <> '' ");
            strqry.Append(@")xyz on de.devicedata = xyz.EnrollNumber where xyz.EnrollNumber is null and de.machineid = " + machineid + " and de.recordtype = 'User' ");

            return Common.Common.oleDbExecuteDataSet(strqry.ToString());

        }

        /// <summary>
        /// Returns the member ids in this machine's snapshot rows that no longer have an
        /// ac_memberaccessstatus row joined to an enrolment with a template in the given auth
        /// group. The memberid and recordtype column names match GetUserDelete so the two results
        /// merge.
        /// </summary>
        DataTable GetMemberDelete(uint machineid , int authgroupid)
        {
            StringBuilder strqry = new StringBuilder();
            strqry.Append(@"SELECT devicedata AS memberid,'Member' AS recordtype FROM ac_deviceexistingdata de LEFT JOIN (");
            strqry.Append(@"SELECT amas.memberid FROM ac_memberaccessstatus AS amas ");
            strqry.Append(@"INNER JOIN AC_MemberEnrollment me ON amas.Memberid = me.Memberid ");
            strqry.Append(@"WHERE me.authgroupid = " + authgroupid + " AND me.Template IS NOT NULL");
            strqry.Append(@") obj on de.devicedata = obj.memberid WHERE obj.memberid IS NULL AND de.machineid = " + machineid + " AND de.recordtype = 'Member'");
            return Common.Common.oleDbExecuteDataSet(strqry.ToString());

        }
        
        /// <summary>
        /// Records an event id synced for a table and machine in ac_syncdevice; GetInvalidMember
        /// takes the maximum per table and machine as its change boundary. SyncDate is this
        /// computer's local time.
        /// </summary>
        private void saveeventid(string eventid,string tablename,uint machineid)
        {
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                connection.Open();
                OleDbCommand objCommand = new System.Data.OleDb.OleDbCommand();
                objCommand.CommandText = "Insert into ac_syncdevice(MachineId,EventId,SyncDate,TableName)values(@MachineId,@EventId,@SyncDate,@TableName)";
                objCommand.Parameters.AddWithValue("@MachineId", machineid);
                objCommand.Parameters.AddWithValue("@EventId", eventid);
                objCommand.Parameters.AddWithValue("@SyncDate", System.DateTime.Now);
                objCommand.Parameters.AddWithValue("@TableName", tablename);
                objCommand.CommandType = CommandType.Text;
                objCommand.Connection = connection;
                objCommand.ExecuteNonQuery();
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Marks a member or user as enrolled on a machine; GetValidMember and GetValidUser leave
        /// out anyone with such a row, so each person is enrolled once per machine until the row is
        /// deleted. The machine id and sync date are stored as strings, the date as dd-MMM-yyyy
        /// HH:mm.
        /// </summary>
        private void savedevicesyncdata(int memberid,string machineid , string RecordType)
        {
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                connection.Open();
                OleDbCommand objCommand = new System.Data.OleDb.OleDbCommand();
                objCommand.CommandText = "Insert into ac_devicesyncdata(Memberid,Machineid,SyncDate,RecordType)values(@Memberid,@Machineid,@SyncDate,@RecordType)";
                objCommand.Parameters.AddWithValue("@Memberid", memberid);
                objCommand.Parameters.AddWithValue("@Machineid", System.Convert.ToString(machineid));
                objCommand.Parameters.AddWithValue("@SyncDate", System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm"));
                objCommand.Parameters.AddWithValue("@RecordType", RecordType);
                objCommand.CommandType = CommandType.Text;
                objCommand.Connection = connection;
                objCommand.ExecuteNonQuery();
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Refreshes the progress status with the estimate Common.Common.TaskEstimateTime computes
        /// from the two enrolment counts, skipping the update while TotalEnrollmentDataCount is 0.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (TotalEnrollmentDataCount == 0)
                return;
            else
                pstatus.ProgressStatus = Common.Common.TaskEstimateTime(TotalEnrollmentDataCount, TotalEnrollDataCount);
        }
    }
}
