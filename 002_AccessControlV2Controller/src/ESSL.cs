/*
 * Synchronises biometric devices driven through the zkemkeeper CZKEM API with a local OleDb
 * database. writedatatodevice connects to each ac_devices row on port 4370 and runs
 * WRITEDATATODEVICE. That method snapshots enrolled ids, deletes stale ones, aligns the stored
 * time-zone table with the device, pushes users, cards, templates and time-zone assignments, may
 * set the clock, and records the sync. gettimestampfromdevice reads each device's attendance log,
 * passes the entries to savecheckin, which forwards them through the service wrapper, and then
 * clears the log. AuthGroupId 12 selects a path keyed by enrollment keys; otherwise device ids are
 * "1" or "2" prefixed to the record id.
 */
namespace AccessControl_V2_Controller
{
    using AccessControl_V2_Controller.AccessControlService;
    using AccessControl_V2_Controller.Common;
    using AccessControl_V2_Controller.DataAccessLayer;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.IO;
    using System.Text;
    using zkemkeeper;
    using System.Runtime.InteropServices;
    using System.Linq;
    using System.Configuration;

    /// <summary>
    /// State kept on the instance (progress, check-in buffers, service wrapper) is shared by every
    /// device handled in the loops of writedatatodevice and gettimestampfromdevice, so progress
    /// text and buffers always reflect the device most recently processed.
    /// </summary>
    public class ESSL
    {
        /// <summary>
        /// Output buffer passed by ref to Ac_MemberProductinfo_Checkin in savecheckin; it is
        /// cleared before each member row, so it only holds results for the current log entry.
        /// </summary>
        private List<Ac_AccessVerification> Ac_AccessVerificationCollection = new List<Ac_AccessVerification>();
        /// <summary>
        /// Companion buffer for member time stamps, cleared and refilled together with
        /// Ac_AccessVerificationCollection for each member log entry in savecheckin.
        /// </summary>
        private List<Ac_MemberTimeStamp> Ac_MemberTimeStampCollection = new List<Ac_MemberTimeStamp>();
        /// <summary>
        /// Service wrapper used for member check-ins and user time-stamp writes in savecheckin, and
        /// for logging exceptions caught in WRITEDATATODEVICE with the "Local" tag.
        /// </summary>
        private AccessControl_V2_Wrapper ClientWrapper = new AccessControl_V2_Wrapper();

        /// <summary>
        /// Progress held as text of the form "N %" plus a message; every update splits at the
        /// percent sign, parses the number (trailing space allowed) and adds to it, so "4 %"
        /// becomes "6 %".
        /// </summary>
        internal PrgressStatus pstatus = new PrgressStatus();

        /// <summary>
        /// Removes device enrollment data for every member flagged CLEARTEMPLATE = 1, then clears
        /// the flag for all such rows in one update. A row whose new enrollment key is null is
        /// skipped on the device, but its flag is still reset by the update, so it is not tried
        /// again.
        /// </summary>
        private void ClearMemberTemplateData(int dwMachineNumber, CZKEM CtrlBioComm)
        {
            StringBuilder stbdata = new StringBuilder();
            // Joining status to enrollment makes the device enrollment key, not the member id, the
            // value that gets deleted from the device.
            stbdata.Append("SELECT mer.memberenrollmentkey_new FROM AC_MEMBERACCESSSTATUS mb inner join Ac_memberenrollment mer on mb.memberid = mer.memberid ");
            stbdata.Append("WHERE CLEARTEMPLATE = 1 ");

            DataTable dtdata = Common.Common.oleDbExecuteDataSet(stbdata.ToString(), null);

            foreach (DataRow row in dtdata.Rows)
            {
                // A null key cannot be converted to an int, so such rows are passed over here.
                if (!row["memberenrollmentkey_new"].Equals(DBNull.Value))
                {
                    bool deletestatus = false;
                    // The result is not checked; a delete the device refuses still leads to the
                    // flag being reset below.
                    deletestatus = CtrlBioComm.DeleteEnrollData(dwMachineNumber, Convert.ToInt32(row["memberenrollmentkey_new"]), 1, 12);
                }
            }

            try
            {
                using (var illCon = Common.Common.getOleDbConnection())
                {
                    illCon.Open();
                    // Runs only after the delete loop finishes; if the loop throws, this update is
                    // never reached and the flags stay set for the next run.
                    string sqlString = "update AC_MEMBERACCESSSTATUS set CLEARTEMPLATE = null WHERE CLEARTEMPLATE = 1 ";

                    OleDbCommand dcCommand = new OleDbCommand();
                    dcCommand.CommandText = sqlString;
                    dcCommand.CommandType = CommandType.Text;
                    dcCommand.Connection = illCon;

                    dcCommand.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so a database failure here propagates to the caller.
                throw;
            }
        }

        /// <summary>
        /// Turns each row of dtMachineTP into a device time-zone string, stores it in ac_machinetp
        /// under the next free id for this device's serial number, and sends it with SetTZInfo.
        /// Patterns already stored for the serial number are skipped, so a run only adds time zones
        /// the table lacks. A null or empty table does nothing and the device is not queried.
        /// </summary>
        private void SetMachineTP(DataTable dtMachineTP, CZKEM CtrlBioComm)
        {
            string _tp;
            int _tpIdInfo;
            int _tpId;
            if (dtMachineTP != null)
            {
                if (dtMachineTP.Rows.Count > 0)
                {
                    _tp = string.Empty;
                    string deviceSerialNumber = "";
                    // The serial number, not the machine id from ac_devices, is the key for
                    // ac_machinetp rows here and in HasMachineTp and GetMachineTpId.
                    CtrlBioComm.GetSerialNumber(1, out deviceSerialNumber);

                    for (int ic = 0; ic < dtMachineTP.Rows.Count; ic++)
                    {
                        string ltp = "";

                        // Each colon-separated part becomes a two-digit number: "08:00:17:30"
                        // gives "08001730". Empty parts become "00"; a part that is not a number
                        // makes Convert.ToInt32 throw and ends the method.
                        foreach (var tpparamobj in Convert.ToString(dtMachineTP.Rows[ic]["TP"]).Split(':'))
                        {
                            string val = (tpparamobj == "" || string.IsNullOrEmpty(tpparamobj)) ? "00" : Convert.ToInt32(tpparamobj).ToString("00");
                            ltp += val;
                        }

                        string tmptp = string.Empty;

                        // Repeats the pattern seven times (i from 0 to 6), so an 8-character block
                        // becomes 56 characters; GenerateTP_string builds the same form, which is
                        // why later lookups by pattern find these rows.
                        for (int i = 0; i <= 6; i++)
                        {
                            tmptp += ltp;
                        }

                        // Skipping stored patterns keeps one id per pattern per device, so
                        // repeated runs do not fill new slots with the same time zone.
                        if (HasMachineTp(tmptp, deviceSerialNumber))
                        {
                            continue;
                        }
                        _tpId = 0;
                        using (var dbConnection = Common.Common.getOleDbConnection())
                        {
                            dbConnection.Open();
                            // The new id follows the current maximum for this serial number: with
                            // ids 1 to 3 stored the new one is 4, and with none stored it is 1.
                            int lasttpid = GetMachineTpId(deviceSerialNumber);
                            string sqlString = "Insert Into ac_machinetp (Id,Tp,Machineid) " +
                                                                  "Values(@Id,@Tp,@Machineid); ";
                            _tpId = lasttpid + 1;
                            OleDbCommand dbCommand = new OleDbCommand();
                            dbCommand.CommandText = sqlString;
                            dbCommand.Parameters.AddWithValue("@Id", _tpId);
                            dbCommand.Parameters.AddWithValue("@Tp", tmptp);
                            dbCommand.Parameters.AddWithValue("@Machineid", deviceSerialNumber);
                            dbCommand.CommandType = CommandType.Text;
                            dbCommand.Connection = dbConnection;
                            // The row is stored before SetTZInfo runs and whatever its result, so
                            // HasMachineTp treats the pattern as present on later runs.
                            dbCommand.ExecuteNonQuery();
                        }
                        _tp = Convert.ToString(tmptp);
                        _tpIdInfo = _tpId;

                        // The device slot number equals the id stored in ac_machinetp, which is
                        // what lets SetEssLData_ToMachine send ids read back from that table.
                        bool istpsendstatus = CtrlBioComm.SetTZInfo(1, _tpId, _tp);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces this machine's stored time zones with the ones just read from the device,
        /// keeping each tpId slot number as Id. When the device returned no rows, nothing is
        /// deleted or inserted and the stored rows stay as they were.
        /// </summary>
        private void InsertTP_IntoMachineTP(DataTable dtMachineTP, string _MachineNumber)
        {
            if (dtMachineTP.Rows.Count > 0)
            {
                using (var dbConnection = Common.Common.getOleDbConnection())
                {
                    dbConnection.Open();
                    // Every row for the serial number is removed, so ids the device no longer
                    // holds are gone before SetMachineTP computes the next free id.
                    string sqlString = "delete from ac_machinetp where Machineid =@Machineid";
                    OleDbCommand dbCommand = new OleDbCommand();
                    dbCommand.CommandText = sqlString;
                    dbCommand.Parameters.AddWithValue("@Machineid", _MachineNumber);
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.Connection = dbConnection;
                    dbCommand.ExecuteNonQuery();
                }
            }

            for (int i = 0; i < dtMachineTP.Rows.Count; i++)
            {
                // Each insert opens and closes its own connection with no shared transaction; rows
                // inserted before an exception remain stored.
                using (var dbConnection = Common.Common.getOleDbConnection())
                {
                    dbConnection.Open();
                    string sqlString = "Insert Into ac_machinetp (Id,Tp,Machineid) " +
                                                          "Values(@Id,@Tp,@Machineid); ";
                    OleDbCommand dbCommand = new OleDbCommand();
                    dbCommand.CommandText = sqlString;
                    // Keeping the device slot as Id means ids in ac_machinetp follow the device's
                    // own numbering.
                    dbCommand.Parameters.AddWithValue("@Id", dtMachineTP.Rows[i]["tpId"]);
                    dbCommand.Parameters.AddWithValue("@Tp", dtMachineTP.Rows[i]["TP"]);
                    dbCommand.Parameters.AddWithValue("@Machineid", _MachineNumber);
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.Connection = dbConnection;
                    dbCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Reads the device's serial number into _MachineNumber and its time zones from slot 1
        /// upward, stopping at the first slot GetTZInfo reports as absent, at the first exception,
        /// or after slot 49. Returns slot id and time-zone string pairs with duplicate strings
        /// removed; since slots are read in ascending order, the lowest slot is kept for each
        /// string.
        /// </summary>
        private DataTable GetAllTpsFromMachine(CZKEM CtrlBioComm, ref string _MachineNumber)
        {
            // The serial number goes back through the ref parameter so the caller stores rows
            // under the same key that SetMachineTP later reads.
            CtrlBioComm.GetSerialNumber(1, out _MachineNumber);

            DataTable tpData = new DataTable();
            tpData.Columns.Add(new DataColumn("tpid"));
            tpData.Columns.Add(new DataColumn("TP"));
            string _strTime = "";
            // sbyte covers the range used; the loop never goes past 49.
            sbyte i = 1;
            while (i < 50)
            {
                try
                {
                    bool bFlag = CtrlBioComm.GetTZInfo(1, i, ref _strTime);
                    if (bFlag == true)
                    {
                        // DataTable column lookup ignores case, so "tp" and "tpId" reach the
                        // columns added as "TP" and "tpid".
                        if (!tpData.AsEnumerable().Any(row => _strTime == row.Field<string>("tp")))
                        {
                            DataRow dt = tpData.NewRow();

                            dt["tpId"] = i;
                            dt["TP"] = _strTime;

                            tpData.Rows.Add(dt);
                        }
                    }
                    else
                    {
                        // A false result ends the scan, so any slots after a gap in the numbering
                        // are not read.
                        break;
                    }
                }
                catch (Exception)
                {
                    break;
                }
                i++;
            }
            return tpData;
        }

        /// <summary>
        /// Reports whether ac_machinetp already holds this exact pattern string for the serial
        /// number; the comparison is on the whole string, so patterns differing in any digit count
        /// as different.
        /// </summary>
        private bool HasMachineTp(string tp, string machineid)
        {
            string SqlString = "Select Id from ac_machinetp Where TP=@tp and Machineid=@Machineid";

            DataTable dtMachineTP = new DataTable();

            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand(SqlString, dbConnection);
                dbCommand.Parameters.AddWithValue("@tp", tp);
                dbCommand.Parameters.AddWithValue("@Machineid", machineid);
                dbCommand.CommandType = CommandType.Text;
                OleDbDataAdapter sda = new OleDbDataAdapter();
                sda.SelectCommand = dbCommand;
                sda.Fill(dtMachineTP);
            }

            return (dtMachineTP != null && dtMachineTP.Rows.Count > 0) ? true : false;
        }

        /// <summary>
        /// Returns the highest stored id for the serial number, or 0 when none exists: MAX over no
        /// rows yields one row holding NULL, which is mapped to 0.
        /// </summary>
        private int GetMachineTpId(string machineid)
        {
            int Id = 0;
            DataTable dtMachineTPId = new DataTable();
            string SqlString = "Select Max(Id) as Id from ac_machinetp Where Machineid=@Machineid";

            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand(SqlString, dbConnection);
                dbCommand.Parameters.AddWithValue("@Machineid", machineid);
                dbCommand.CommandType = CommandType.Text;
                OleDbDataReader Reader = dbCommand.ExecuteReader();
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        Id = Convert.ToInt32(Reader["Id"] != DBNull.Value ? Reader["Id"] : 0);
                    }
                }
                Reader.Close();
            }
            return Id;
        }

        /// <summary>
        /// Opens a separate connection to ipaddress:portno, assigns each row's TP string as the
        /// user's time-zone string, then disconnects. The device id is "2" + MemberId for Member
        /// rows and "1" + MemberId otherwise, so member 345 becomes 2345; WRITEDATATODEVICE decodes
        /// the same scheme when it reads ids back.
        /// </summary>
        private void SetUserTP(DataTable dtUserTP, string ipaddress, int portno)
        {
            if (dtUserTP != null)
            {
                if (dtUserTP.Rows.Count > 0)
                {
                    int nEnrollNumber;
                    CZKEM bioCtrl = new CZKEM();
                    // If the connection fails nothing is sent and no error is raised.
                    bool bIsConnected = bioCtrl.Connect_Net(ipaddress, portno);
                    if (bIsConnected == true)
                    {
                        string ss = string.Empty;
                        for (int i = 0; i < dtUserTP.Rows.Count; i++)
                        {
                            string id1;
                            if (Convert.ToString(dtUserTP.Rows[i]["RecordType"]) == "Member")
                            {
                                id1 = "2" + Convert.ToString(dtUserTP.Rows[i]["MemberId"]);
                            }
                            else
                            {
                                id1 = "1" + Convert.ToString(dtUserTP.Rows[i]["MemberId"]);
                            }

                            // Convert.ToInt32 throws when the prefixed id no longer fits an int,
                            // for example a ten-digit MemberId with its prefix added.
                            nEnrollNumber = Convert.ToInt32(id1);
                            // TP here is the literal "1" or "2" chosen in getmembertp_granted_TP,
                            // getmembertp_denied_TP and getuserTP, not a built pattern.
                            ss = Convert.ToString(dtUserTP.Rows[i]["TP"]);

                            // The result is not checked; a failed assignment does not stop the
                            // loop.
                            bool ierEnroll = bioCtrl.SetUserTZStr(1, nEnrollNumber, ss);
                        }
                        bioCtrl.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// Creates or updates a device user for each row, using the same "1"/"2" prefixed id as
        /// SetUserTP, the row's name, an empty password and user privilege. When the row has a card
        /// number, it is staged with SetStrCardNumber just before SetUserInfo for that id. A null
        /// or empty table does nothing.
        /// </summary>
        private void SetUserTemplate(DataTable dtUserTemplate, CZKEM CtrlBioComm)
        {
            int idwEnrollNumber = 0;
            string strName = string.Empty;
            string strCardNumber = string.Empty;
            string sUserTemplateString1 = string.Empty;

            if (dtUserTemplate != null)
            {
                if (dtUserTemplate.Rows.Count > 0)
                {
                    UTF8Encoding tmpenc = new UTF8Encoding();

                    for (int i = 0; i < dtUserTemplate.Rows.Count; i++)
                    {
                        string id1;
                        if (Convert.ToString(dtUserTemplate.Rows[i]["RecordType"]) == "Member")
                        {
                            id1 = "2" + Convert.ToString(dtUserTemplate.Rows[i]["MemberId"]);
                        }
                        else
                        {
                            id1 = "1" + Convert.ToString(dtUserTemplate.Rows[i]["MemberId"]);
                        }

                        idwEnrollNumber = Convert.ToInt32(id1);
                        strName = Convert.ToString(dtUserTemplate.Rows[i]["MemberName"]);
                        sUserTemplateString1 = string.Empty;

                        // A null card skips SetStrCardNumber; strCardNumber keeps the previous
                        // row's value but is not sent again for this row.
                        if (!dtUserTemplate.Rows[i]["CardNumber"].Equals(DBNull.Value))
                        {
                            strCardNumber = Convert.ToString(dtUserTemplate.Rows[i]["CardNumber"]);
                            CtrlBioComm.SetStrCardNumber(strCardNumber);
                        }
                        // Privilege.User is cast to 0, and the enabled flag is always passed as
                        // true.
                        CtrlBioComm.SetUserInfo(1, idwEnrollNumber, strName, sUserTemplateString1, (int)Privilege.User, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same loop as SetUserTP, but the device id is the stored enrollment key:
        /// MemberEnrollmentKey_New for Member rows and EmployeeEnrollmentKey_New for every other
        /// row.
        /// </summary>
        private void SetEsslUserTP(DataTable dtUserTP, string ipaddress, int portno)
        {
            if (dtUserTP != null)
            {
                if (dtUserTP.Rows.Count > 0)
                {
                    int nEnrollNumber;
                    CZKEM bioCtrl = new CZKEM();
                    bool bIsConnected = bioCtrl.Connect_Net(ipaddress, portno);
                    if (bIsConnected == true)
                    {
                        string ss = string.Empty;
                        for (int i = 0; i < dtUserTP.Rows.Count; i++)
                        {
                            string id1 = string.Empty;
                            if (Convert.ToString(dtUserTP.Rows[i]["RecordType"]) == "Member")
                            {
                                id1 = Convert.ToString(dtUserTP.Rows[i]["MemberEnrollmentKey_New"]);
                            }
                            else
                            {
                                id1 = Convert.ToString(dtUserTP.Rows[i]["EmployeeEnrollmentKey_New"]);
                            }

                            // The key must parse as an int; an empty or non-numeric key makes
                            // Convert.ToInt32 throw.
                            nEnrollNumber = Convert.ToInt32(id1);
                            ss = Convert.ToString(dtUserTP.Rows[i]["TP"]);

                            bool ierEnroll = bioCtrl.SetUserTZStr(1, nEnrollNumber, ss);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups the rows by distinct (Memberid, recordtype) pair and hands each group to
        /// SetEssLData_ToMachine, so a person with several access rows is written once with all of
        /// their time zones. Before that it loads this device's stored time zones and finds the id
        /// of the pattern used for denied access.
        /// </summary>
        private void SetEsslUserTemplate(DataTable dtUserTemplate, CZKEM CtrlBioComm)
        {
            DataTable dtMemberRecordType = new DataTable();
            DataTable dtMachineData;
            string _deniedTPId = string.Empty;
            if (dtUserTemplate != null)
            {
                // ToTable(true, ...) returns distinct pairs; a member and a user with the same
                // numeric id stay separate because the record type is part of the key.
                dtMemberRecordType = dtUserTemplate.DefaultView.ToTable(true, "Memberid", "recordtype");
                if (dtMemberRecordType.Rows.Count > 0)
                {
                    string _MachineSerialNumber = "";
                    dtMachineData = new DataTable();
                    CtrlBioComm.GetSerialNumber(1, out _MachineSerialNumber);
                    // The time zones come from ac_machinetp as refreshed earlier in
                    // WRITEDATATODEVICE, so the ids match the device's slots.
                    dtMachineData = GetAll_TP(_MachineSerialNumber);
                    DataView dvdeniedtp = dtMachineData.DefaultView;
                    // This literal is the seven-fold form of "00:01:00:02", which GetMachineTP
                    // puts in its list, so after SetMachineTP a row for it normally exists; if
                    // none is found _deniedTPId stays empty.
                    dvdeniedtp.RowFilter = "TP='00010002000100020001000200010002000100020001000200010002'";
                    if (dvdeniedtp.ToTable().Rows.Count > 0)
                    {
                        _deniedTPId = Convert.ToString(dvdeniedtp.ToTable().Rows[0]["id"]);
                    }

                    for (int k = 0; k < dtMemberRecordType.Rows.Count; k++)
                    {
                        DataView dv = dtUserTemplate.DefaultView;
                        // Setting RowFilter changes the shared DefaultView of dtUserTemplate;
                        // ToTable copies the matching rows before the next iteration replaces the
                        // filter. recordtype is "Member" or "User" as produced by GetValidMember
                        // and GetValidUser.
                        dv.RowFilter = "MemberId = " + dtMemberRecordType.Rows[k]["Memberid"] + " and recordtype = '" + dtMemberRecordType.Rows[k]["recordtype"] + "'";
                        SetEssLData_ToMachine(dv.ToTable(), dtMachineData, CtrlBioComm, _MachineSerialNumber, _deniedTPId);
                    }
                }
            }
        }

        /// <summary>
        /// Converts a colon-separated time list into the device pattern: each part becomes two
        /// digits and the result is repeated seven times. "00:01:23:59" gives "00012359" and then
        /// 56 characters of that block; an empty input gives fourteen zeros, and a non-numeric part
        /// throws.
        /// </summary>
        private string GenerateTP_string(string p_TP)
        {
            string tppattern = "";
            foreach (var tpparamobj in Convert.ToString(p_TP).Split(':'))
            {
                string val = (tpparamobj == "" || string.IsNullOrEmpty(tpparamobj)) ? "00" : Convert.ToInt32(tpparamobj).ToString("00");
                tppattern += val;
            }

            string bcrttp = string.Empty;

            for (int ii = 0; ii <= 6; ii++)
            {
                bcrttp += tppattern;
            }
            return bcrttp;
        }

        /// <summary>
        /// Writes one person to the device: name and template from the first row, then, only if the
        /// template write succeeds, up to three time-zone ids from rows with statusid 1 whose
        /// pattern is stored in MachineTp, padded with the denied id. A successful write is
        /// recorded in ac_devicesyncdata, which GetValidMember and GetValidUser use to leave this
        /// person out of later runs on the same device.
        /// </summary>
        private void SetEssLData_ToMachine(DataTable dtUserTemplate, DataTable MachineTp, CZKEM CtrlBioComm, string MachineSerialNumber, string _deniedTPId)
        {
            string idwEnrollNumber = string.Empty;
            string strName = string.Empty;
            string sUserTemplateString1 = string.Empty;
            string sUserTemplateString = string.Empty;
            byte[] template = null;
            bool bENroll = false;
            DataView dv;
            UTF8Encoding tmpenc = new UTF8Encoding();

            // Members are addressed by MemberEnrollmentKey_New and every other record type by
            // EmployeeEnrollmentKey_New; the comparison ignores case and surrounding spaces.
            if (Convert.ToString(dtUserTemplate.Rows[0]["RecordType"]).ToLower().Trim() == "member")
                idwEnrollNumber = Convert.ToString(dtUserTemplate.Rows[0]["MemberEnrollmentKey_New"]);
            else
                idwEnrollNumber = Convert.ToString(dtUserTemplate.Rows[0]["EmployeeEnrollmentKey_New"]);

            strName = Convert.ToString(dtUserTemplate.Rows[0]["MemberName"]);
            // The template column is cast to bytes and decoded as UTF-8 to get the text that the
            // template-string calls below send.
            template = (byte[])dtUserTemplate.Rows[0]["Template"];
            sUserTemplateString = tmpenc.GetString(template);

            string cversion = "";
            // The device's ~ZKFPVersion option picks the API: when it reads "10" the string-id
            // SSR_SetUserInfo and SetUserTmpExStr are used, otherwise the int-id SetUserInfo and
            // SetUserTmpStr, which need the key to parse as an int.
            CtrlBioComm.GetSysOption(1, "~ZKFPVersion", out cversion);
            if (cversion.Trim() == "10")
                CtrlBioComm.SSR_SetUserInfo(1, idwEnrollNumber, strName, sUserTemplateString1, (int)Privilege.User, true);
            else
                CtrlBioComm.SetUserInfo(1, Convert.ToInt32(idwEnrollNumber), strName, sUserTemplateString1, (int)Privilege.User, true);

            if (!dtUserTemplate.Rows[0]["Template"].Equals(DBNull.Value))
            {
                // bENroll stays false when the template is null or the device refuses it, so no
                // time zones are assigned and no sync row is saved; the person is selected again
                // on the next run.
                bENroll = cversion.Trim() == "10" ? CtrlBioComm.SetUserTmpExStr(1, Convert.ToString(idwEnrollNumber), 0, 1, sUserTemplateString) : CtrlBioComm.SetUserTmpStr(1, Convert.ToInt32(idwEnrollNumber), 0, sUserTemplateString);
            }

            if (bENroll)
            {
                string tpId = string.Empty;
                for (int i = 0; i < dtUserTemplate.Rows.Count; i++)
                {
                    //get user tp.
                    string numeric_combiantion = string.Empty;
                    string _deviceSerialNumber = string.Empty;

                    // Only rows with statusid "1" contribute granted time zones; a person with
                    // none of them ends up with the denied id alone.
                    if (dtUserTemplate.Rows[i]["statusid"].ToString() == "1")
                    {
                        numeric_combiantion = GenerateTP_string(Convert.ToString(dtUserTemplate.Rows[i]["TP"]));
                        dv = MachineTp.DefaultView;
                        // The filter needs the exact pattern SetMachineTP stored; rows with no
                        // match in MachineTp add nothing.
                        dv.RowFilter = "TP='" + numeric_combiantion + "'";
                        if (dv.ToTable().Rows.Count > 0)
                        {
                            // Allows at most three ids: "" and "4" each split into one part and
                            // "4:7" into two, so a third id is appended and "4:7:9" blocks any
                            // further ones.
                            if (tpId.Split(new string[] { ":" }, StringSplitOptions.None).Length < 3)
                                tpId += tpId.Length == 0 ? Convert.ToString(dv.ToTable().Rows[0]["id"]) : ":" + Convert.ToString(dv.ToTable().Rows[0]["id"]);
                        }
                    }                     
                }

                // The ids go to the device as one colon-separated string; granted "4" with denied
                // "9" gives "4:9:9".
                bool istpsendstatus = CtrlBioComm.SetUserTZStr(1, Convert.ToInt32(idwEnrollNumber), TpsForMacine(tpId, _deniedTPId));

                // The sync row is written only after the template write succeeded, so people whose
                // write failed stay in the GetValidMember and GetValidUser results.
                savedevicesyncdata(Convert.ToInt32(dtUserTemplate.Rows[0]["Memberid"]), MachineSerialNumber, Convert.ToString(dtUserTemplate.Rows[0]["RecordType"]));                
            }
        }

        /// <summary>
        /// Returns up to three ids: the granted ids first, then the denied id repeated to fill the
        /// remaining places. Granted "3:5" with denied "7" joins to "3:5:7:7:7" and becomes
        /// "3:5:7"; no granted ids give "7:7:7"; empty parts are dropped, so an empty denied id
        /// leaves only the granted ids.
        /// </summary>
        private string TpsForMacine(string grantedTPS, string deniedTPS)
        {
            grantedTPS = grantedTPS + ":" + deniedTPS + ":" + deniedTPS + ":" + deniedTPS;
            return string.Join(":", grantedTPS.Split(new string[] { ":" }, StringSplitOptions.None).Where(val => !string.IsNullOrEmpty(val)).ToArray().Take(3).ToArray());
        }

        /// <summary>
        /// Row-by-row variant of the template upload: each row is written as its own user and,
        /// after a successful template write, assigned a single time-zone id looked up in
        /// ac_machinetp. The lookup uses the row's own pattern when statusid is 1 and the denied
        /// pattern otherwise. Each successful row is recorded in ac_devicesyncdata.
        /// </summary>
        private void SetEsslUserTemplate_ORG(DataTable dtUserTemplate, CZKEM CtrlBioComm)
        {
            string idwEnrollNumber = string.Empty;
            string strName = string.Empty;
            string sUserTemplateString = string.Empty;
            string sUserTemplateString1 = string.Empty;
            
            if (dtUserTemplate != null)
            {
                if (dtUserTemplate.Rows.Count > 0)
                {
                    UTF8Encoding tmpenc = new UTF8Encoding();

                    for (int i = 0; i < dtUserTemplate.Rows.Count; i++)
                    {
                        string id1 = string.Empty;
                        if (Convert.ToString(dtUserTemplate.Rows[i]["RecordType"]) == "Member")
                        {
                            id1 = Convert.ToString(dtUserTemplate.Rows[i]["MemberEnrollmentKey_New"]);
                        }
                        else
                        {
                            id1 = Convert.ToString(dtUserTemplate.Rows[i]["EmployeeEnrollmentKey_New"]);
                        }

                        idwEnrollNumber = id1;
                        strName = Convert.ToString(dtUserTemplate.Rows[i]["MemberName"]);
                        sUserTemplateString1 = string.Empty;
                        

                        string cversion = "";
                        // The device's ~ZKFPVersion option is read again for every row.
                        CtrlBioComm.GetSysOption(1, "~ZKFPVersion", out cversion);
                        if (cversion.Trim() == "10")
                            CtrlBioComm.SSR_SetUserInfo(1, idwEnrollNumber, strName, sUserTemplateString1, (int)Privilege.User, true);
                        else
                            CtrlBioComm.SetUserInfo(1, Convert.ToInt32(idwEnrollNumber), strName, sUserTemplateString1, (int)Privilege.User, true); 


                        if (!dtUserTemplate.Rows[i]["Template"].Equals(DBNull.Value))
                        {
                            byte[] template = (byte[])dtUserTemplate.Rows[i]["Template"];
                            sUserTemplateString = tmpenc.GetString(template);

                            bool bENroll = false;
                            bENroll = cversion.Trim() == "10" ? CtrlBioComm.SetUserTmpExStr(1, Convert.ToString(idwEnrollNumber), 0, 1, sUserTemplateString) : CtrlBioComm.SetUserTmpStr(1, Convert.ToInt32(idwEnrollNumber), 0, sUserTemplateString);

                            if (bENroll)
                            {
                                string tppattern = "";
                                foreach (var tpparamobj in Convert.ToString(dtUserTemplate.Rows[i]["TP"]).Split(':'))
                                {
                                    string val = (tpparamobj == "" || string.IsNullOrEmpty(tpparamobj)) ? "00" : Convert.ToInt32(tpparamobj).ToString("00");
                                    tppattern += val;
                                }

                                string bcrttp = string.Empty;

                                // Same seven-fold repetition as GenerateTP_string, written inline.
                                for (int ii = 0; ii <= 6; ii++)
                                {
                                    bcrttp += tppattern;
                                }

                                string tpId = string.Empty;
                                string deviceSerialNumber = "";
                                CtrlBioComm.GetSerialNumber(1, out deviceSerialNumber);
                                if (dtUserTemplate.Rows[i]["statusid"].ToString() == "1")
                                    tpId = GetUserTpId(bcrttp, deviceSerialNumber);
                                else
                                    tpId = GetUserTpId("00010002000100020001000200010002000100020001000200010002", deviceSerialNumber);

                                bool istpsendstatus = CtrlBioComm.SetUserTZStr(1, Convert.ToInt32(idwEnrollNumber), tpId);

                                savedevicesyncdata(Convert.ToInt32(dtUserTemplate.Rows[i]["Memberid"]), deviceSerialNumber, Convert.ToString(dtUserTemplate.Rows[i]["RecordType"]));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records that a person was written to the device with the given serial number;
        /// GetValidMember and GetValidUser exclude any id that has such a row for the machine.
        /// SyncDate is stored as "dd-MMM-yyyy HH:mm" text from the local clock.
        /// </summary>
        private void savedevicesyncdata(int memberid, string machineid, string RecordType)
        {
            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand();
                dbCommand.CommandText = "Insert into ac_devicesyncdata(Memberid,Machineid,SyncDate,RecordType)values(@Memberid,@Machineid,@SyncDate,@RecordType)";
                dbCommand.Parameters.AddWithValue("@Memberid", memberid);
                dbCommand.Parameters.AddWithValue("@Machineid", Convert.ToString(machineid));
                dbCommand.Parameters.AddWithValue("@SyncDate", DateTime.Now.ToString("dd-MMM-yyyy HH:mm"));
                dbCommand.Parameters.AddWithValue("@RecordType", RecordType);
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                dbCommand.ExecuteNonQuery();
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the Id of the row storing exactly this pattern for the serial number; with
        /// several matches the last row read wins, and with none the result is an empty string.
        /// </summary>
        private string GetUserTpId(string tp, string machineid)
        {
            string Id = "";
            string SqlString = "Select Id from ac_machinetp Where TP=@tp and Machineid=@Machineid";
            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand(SqlString, dbConnection);
                dbCommand.CommandText = SqlString;
                dbCommand.Parameters.AddWithValue("@tp", tp);
                dbCommand.Parameters.AddWithValue("@Machineid", machineid);
                dbCommand.CommandType = CommandType.Text;
                OleDbDataReader Reader = dbCommand.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        Id = Convert.ToString(Reader["Id"]);
                    }
                }
                Reader.Close();
                return Id;
            }
        }

        /// <summary>
        /// Loads every stored Id/TP pair for the serial number; SetEsslUserTemplate and
        /// SetEssLData_ToMachine filter this table by pattern to map patterns to device slot ids.
        /// </summary>
        private DataTable GetAll_TP(string machineid)
        {
            string SqlString = "Select Id,TP from ac_machinetp Where Machineid=@Machineid";
            DataTable dtMachineTP = new DataTable();

            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand(SqlString, dbConnection);
                dbCommand.CommandText = SqlString;
                dbCommand.Parameters.AddWithValue("@Machineid", machineid);
                dbCommand.CommandType = CommandType.Text;
                OleDbDataAdapter da = new OleDbDataAdapter(dbCommand);
                da.Fill(dtMachineTP);
                return dtMachineTP;
            }
        }

        /// <summary>
        /// Runs the full write sequence on an already connected device. The device's ids are stored
        /// in ac_deviceexistingdata before the delete queries read that table. Time zones are read
        /// from the device and stored before SetMachineTP allocates new ids, and users are written
        /// only after their time zones exist. Any exception is logged through ClientWrapper and
        /// skips all remaining steps, including the snapshot cleanup and the disconnect.
        /// </summary>
        private void WRITEDATATODEVICE(CZKEM CtrlBioComm, string ipaddress, int portno, int machineid)
        {
            try
            {
                int idwEnrollNumber = 0;
                string idwTZ = string.Empty;
                int idwFingerIndex = 1;
                int idwPassWord = 0;
                string strName = "";

                bool bEnabled = false;
                #region Set Status Progess Bar

                // Each step adds 2 to the number before the percent sign: starting at "16 %" the
                // eight steps in this method reach "32 %".
                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Reading all the data in Machine : " + machineid + " at " + ipaddress + "..";

                #endregion
                // Called before the GetAllUserInfo loop, which then reads users one at a time
                // until it returns false.
                CtrlBioComm.ReadAllUserID(1);
                #region Update Status Progess Bar

                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Reading all the data in Machine : " + machineid + " at " + ipaddress + " complete..";
                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Writing data in Machine : " + machineid + " at " + ipaddress + "..";

                #endregion
                // Each device user is stored in ac_deviceexistingdata so deletefromdevice and
                // getuserdelete can find ids the database no longer treats as valid.
                while (CtrlBioComm.GetAllUserInfo(idwFingerIndex, ref idwEnrollNumber, ref strName, ref idwTZ, ref idwPassWord, ref bEnabled))
                {
                    // With AuthGroupId 12 the full enroll number is stored with an empty record
                    // type; otherwise the first digit picks the type and the rest is the record
                    // id.
                    if (ApplicationVariables.AuthGroupId == 12)
                    {
                        string recordid = idwEnrollNumber.ToString();

                        savedevicedata(Convert.ToString(recordid), Convert.ToString(machineid), "");
                    }
                    else
                    {
                        // For 2345 the type digit is "2" (stored as Member) and the id is "345"; a
                        // leading "1" stores the id as User.
                        string recordtype = idwEnrollNumber.ToString().Substring(0, 1);
                        string recordid = idwEnrollNumber.ToString().Substring(1, idwEnrollNumber.ToString().Length - 1);

                        // A one-digit enroll number leaves an empty id and is not stored.
                        if (recordid.Length > 0)
                        {
                            if (recordtype == "1")
                            {
                                savedevicedata(Convert.ToString(recordid), Convert.ToString(machineid), "User");
                            }
                            else
                            {
                                savedevicedata(Convert.ToString(recordid), Convert.ToString(machineid), "Member");
                            }
                        }
                    }
                }

                #region Update Status Progess Bar

                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Writing data in Machine : " + machineid + " at " + ipaddress + " complete..";

                #endregion
                #region Declaration Done

                DataTable dtUserTemplate = new DataTable();
                DataTable dtMemberTXT = new DataTable();
                DataTable dtDeleteData = new DataTable();
                DataTable dtUserTxt = new DataTable();
                DataTable dtUserDelete = new DataTable();
                DataTable dtMachineTP = new DataTable();
                #endregion Declaration Done

                // The AuthGroupId 12 branch selects not-yet-synced members and users by device
                // serial number and loads first-range time zones. The other branch selects by
                // ac_devices machine id using event ids and card numbers.
                if (ApplicationVariables.AuthGroupId == 12)
                {
                    string deviceSerialNumber = string.Empty;
                    CtrlBioComm.GetSerialNumber(1, out deviceSerialNumber);

                    dtUserTemplate = null;
                    dtUserTemplate = GetValidMember(deviceSerialNumber, ApplicationVariables.AuthGroupId);
                    // Merge appends the user rows and adds any column only the user query has,
                    // such as EmployeeEnrollmentKey_New.
                    dtUserTemplate.Merge(GetValidUser(deviceSerialNumber));
                    dtMachineTP = GetMachineTP();
                }
                else
                {
                    // Granted rows carry TP "1" and denied rows TP "2"; user rows also get "1".
                    // SetUserTP sends these strings as time-zone strings.
                    dtMemberTXT = getmembertp_granted_TP(machineid);
                    dtMemberTXT.Merge(getmembertp_denied_TP(machineid));
                    dtMemberTXT.Merge(getuserTP(machineid));

                    dtUserTemplate = getmembercardno(machineid);

                    dtUserTemplate.Merge(getusercardno(machineid));

                    // Ids to remove come from comparing the snapshot taken above with the members
                    // and users currently valid.
                    dtDeleteData = deletefromdevice(machineid);
                    dtDeleteData.Merge(getuserdelete(machineid));

                    dtMachineTP = getTP();
                }

                #region Update Status Progess Bar

                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Delete invalid data from Machine : " + machineid + " at " + ipaddress + "..";
                foreach (DataRow drDelete in dtDeleteData.Rows)
                {
                    // Rebuilds the prefixed device id: member 345 gives 2345 and user 12 gives
                    // 112. dtDeleteData stays empty on the AuthGroupId 12 branch, so this loop
                    // only deletes on the other branch.
                    string delid = (Convert.ToString(drDelete["RecordType"]) == "Member" ? "2" : "1") + Convert.ToString(drDelete["memberid"]);
                    CtrlBioComm.DeleteEnrollData(1, Convert.ToInt32(delid), 1, 12);
                }

                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Delete invalid data from Machine : " + machineid + " at " + ipaddress + " complete..";

                #endregion
                // Any attendance entries still on the device are cleared at this step.
                CtrlBioComm.ClearGLog(1);
                #region Update Status Progess Bar

                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Set timeperiod and template information to Machine : " + machineid + " at " + ipaddress + "..";

                #endregion
                DataTable dtMachineClientTp = new DataTable();
                string _MachineNumber = "";
                // Reading the device's time zones and replacing the stored rows first makes
                // HasMachineTp and GetMachineTpId reflect the device, so SetMachineTP only adds
                // patterns the device lacks, in slots after its highest one.
                dtMachineClientTp = GetAllTpsFromMachine(CtrlBioComm, ref _MachineNumber);
                InsertTP_IntoMachineTP(dtMachineClientTp, _MachineNumber);
                SetMachineTP(dtMachineTP, CtrlBioComm);
                // For AuthGroupId 12, SetEsslUserTemplate writes templates and time-zone
                // assignments together. Otherwise cards are written through the open connection
                // and time-zone strings through the second connection that SetUserTP opens.
                if (ApplicationVariables.AuthGroupId == 12)
                {
                    SetEsslUserTemplate(dtUserTemplate, CtrlBioComm);
                }
                else
                {
                    SetUserTemplate(dtUserTemplate, CtrlBioComm);
                    SetUserTP(dtMemberTXT, ipaddress, portno);
                }

                #region Update Status Progess Bar

                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Set timeperiod and template information to Machine : " + machineid + " at " + ipaddress + " complete..";

                #endregion
                // A missing key makes ToLower throw; the exception is caught below and ends the
                // run before the sync date is updated.
                String devicetimesetting = ConfigurationManager.AppSettings["setmachinetime"];
                String forcefullymachinesetting = ConfigurationManager.AppSettings["setforcefullymachinetime"];

                // The device clock is set from the local PC time on every run when
                // setforcefullymachinetime is "yes". Otherwise it is set only on Mondays for
                // "weekly" or on the first day of the month for "monthly".
                if (forcefullymachinesetting.ToLower() == "yes")
                {
                    CtrlBioComm.SetDeviceTime2(1, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                }
                else
                {
                    if (devicetimesetting.ToLower() == "weekly")
                    {
                        if (DateTime.Today.DayOfWeek.ToString() == "Monday")
                        {
                            CtrlBioComm.SetDeviceTime2(1, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                        }
                    }
                    if (devicetimesetting.ToLower() == "monthly")
                    {
                        if (DateTime.Today.ToString("dd") == "01")
                        {
                            CtrlBioComm.SetDeviceTime2(1, DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                        }
                    }
                }

                // lastsyncdate comes from ApplicationVariables.ServerDateTime, not the local
                // clock.
                updatesyncdate_client(machineid);
                // Clearing the snapshot here means the next run starts again from a fresh read of
                // the device's users.
                deletedevicedata(machineid);
                // RefreshData is called after all writes and before disconnecting.
                CtrlBioComm.RefreshData(1);
                CtrlBioComm.Disconnect();
            }
            catch (Exception ex)
            {
                // The exception is only logged; the caller sees none and continues with the next
                // device.
                ClientWrapper.InsertErrorlog(ex.ToString(), ApplicationVariables.MachineId, ApplicationVariables.ServerDateTime, ApplicationVariables.TenantId, ApplicationVariables.AssemblyVersion, "WRITEDATATODEVICE", 0, "Local");
            }
        }

        private DataTable FillWithMachineId(string sqlString, string machineid)
        {
            DataTable dtResult = new DataTable();
            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand(sqlString, dbConnection);
                dbCommand.Parameters.AddWithValue("@Machineid", machineid ?? string.Empty);
                dbCommand.CommandType = CommandType.Text;
                OleDbDataAdapter da = new OleDbDataAdapter(dbCommand);
                da.Fill(dtResult);
            }
            return dtResult;
        }

        /// <summary>
        /// Returns members enrolled for the given auth group with a template whose Memberid has no
        /// member row in ac_devicesyncdata for this serial number, i.e. those not yet written to
        /// this device. TP is the first time range as "from:to", each end defaulting to "00:00", so
        /// "06:00" and "22:00" give "06:00:22:00".
        /// </summary>
        private DataTable GetValidMember(string machineid, int authgroupid)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT a.Memberid,a.MemberName,a.ValidFrom,a.ValidTo,a.template,a.DeniedStatus,a.statusid,a.recordtype,a.TP,a.MemberEnrollmentKey_New ");
            sb.Append("FROM ( ");
            sb.Append("SELECT amas.memberid, amas.MemberName, amas.ValidFrom, amas.ValidTo, me.Template,me.MemberEnrollmentKey_New, amas.DeniedStatus,amas.statusid, 'Member' AS recordtype,IIF(ISNULL(timingfrom1),'00:00',timingfrom1)+':'+ IIF(ISNULL(timingsto1),'00:00',timingsto1) as TP ");
            sb.Append("FROM ac_memberaccessstatus AS amas ");
            // authgroupid is an int, so only digits are concatenated into the SQL.
            sb.Append("INNER JOIN (SELECT Memberid, Template,MemberEnrollmentKey_New FROM AC_MemberEnrollment WHERE AuthGroupId = " + authgroupid + " AND Template IS NOT NULL) AS me ON amas.Memberid = me.Memberid ");
            sb.Append(") AS a ");
            // The LEFT JOIN combined with the IS NULL test keeps only members that have no sync
            // row for the machine.
            sb.Append("LEFT JOIN (SELECT Memberid FROM ac_devicesyncdata WHERE recordtype='member' AND Machineid = @Machineid) AS adsd ON adsd.Memberid = a.Memberid ");
            sb.Append("WHERE adsd.memberid IS NULL");


            return FillWithMachineId(sb.ToString(), machineid);
        }

        /// <summary>
        /// Same selection as GetValidMember, but it returns all five time ranges as TP to TP5, each
        /// built the same way with "00:00" defaults.
        /// </summary>
        private DataTable GetValidMember_WithMultipleTP(string machineid, int authgroupid)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT a.Memberid,a.MemberName,a.ValidFrom,a.ValidTo,a.template,a.DeniedStatus,a.statusid,a.recordtype");
            sb.Append(",a.TP,a.TP2,a.TP3,a.TP4,a.TP5");
            sb.Append(", a.MemberEnrollmentKey_New ");
            sb.Append("FROM ( ");
            sb.Append("SELECT amas.memberid, amas.MemberName, amas.ValidFrom, amas.ValidTo, me.Template,me.MemberEnrollmentKey_New, amas.DeniedStatus,amas.statusid, 'Member' AS recordtype ");
            sb.Append(",IIF(ISNULL(timingfrom1),'00:00',timingfrom1)+':'+ IIF(ISNULL(timingsto1),'00:00',timingsto1) as TP ");
            sb.Append(",IIF(ISNULL(timingfrom2), '00:00', timingfrom2) + ':' + IIF(ISNULL(timingsto2), '00:00', timingsto2) as TP2 ");
            sb.Append(",IIF(ISNULL(timingfrom3), '00:00', timingfrom3) + ':' + IIF(ISNULL(timingsto3), '00:00', timingsto3) as TP3 ");
            sb.Append(",IIF(ISNULL(timingfrom4), '00:00', timingfrom4) + ':' + IIF(ISNULL(timingsto4), '00:00', timingsto4) as TP4 ");
            sb.Append(",IIF(ISNULL(timingfrom5), '00:00', timingfrom5) + ':' + IIF(ISNULL(timingsto5), '00:00', timingsto5) as TP5 ");
            sb.Append("FROM ac_memberaccessstatus AS amas ");
            sb.Append("INNER JOIN (SELECT Memberid, Template,MemberEnrollmentKey_New FROM AC_MemberEnrollment WHERE AuthGroupId = " + authgroupid + " AND Template IS NOT NULL) AS me ON amas.Memberid = me.Memberid ");
            sb.Append(") AS a ");
            sb.Append("LEFT JOIN (SELECT Memberid FROM ac_devicesyncdata WHERE recordtype='member' AND Machineid = @Machineid) AS adsd ON adsd.Memberid = a.Memberid ");
            sb.Append("WHERE adsd.memberid IS NULL ");

            return FillWithMachineId(sb.ToString(), machineid);
        }

        /// <summary>
        /// Returns active users with a non-empty template and no user sync row for this serial
        /// number, shaped like GetValidMember: Userid as Memberid, statusid fixed at 1 and TP fixed
        /// at "00:01:23:59". GetMachineTP adds that same range, so SetEssLData_ToMachine finds the
        /// pattern in ac_machinetp.
        /// </summary>
        private DataTable GetValidUser(string machineid)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Select ausr.Userid as Memberid,ausr.UserName as MemberName,ausr.Createddate as ValidFrom,ausr.template,ausr.EmployeeEnrollmentKey_New,1 as statusid,'User' as recordtype,'00:01:23:59' as TP from ac_users ausr  left join ");
            sb.Append("(Select Memberid from ac_devicesyncdata where recordtype='user' and Machineid=@Machineid");
            sb.Append(")adsd on ausr.Userid =adsd.Memberid where adsd.Memberid is null and ausr.status <> 0 and ausr.Template <> ''");

            return FillWithMachineId(sb.ToString(), machineid);
        }

        /// <summary>
        /// Reads the device's attendance log into a table and decodes each enroll number with the
        /// prefix scheme: first digit "1" means User, any other means Member, and the rest is the
        /// id. The loop runs while idwErrorCode is non-zero, starting from the value GetLastError
        /// gives after ReadGeneralLogData. A false GetGeneralLogData sets it to 0 and ends the
        /// loop. Seconds are not read, so time stamps are whole minutes.
        /// </summary>
        private DataTable GetUserTimeStamp(CZKEM CtrlBioComm)
        {
            int idwErrorCode = 0;
            int idwEnrollNumber = 0;
            int idwMachineNumber = 0;
            int idwEnrollMachineNumber = 0;
            int idwVerifyMode = 0;
            int idwInOutMode = 0;
            int idwYear = 0;
            int idwMonth = 0;
            int idwDay = 0;
            int idwHour = 0;
            int idwMinute = 0;

            DataTable dtRecordFromDb = new DataTable();
            dtRecordFromDb.Columns.Add("MachineNumber");
            dtRecordFromDb.Columns.Add("EnrollNumber");
            dtRecordFromDb.Columns.Add("EnrollMachineNumber");
            dtRecordFromDb.Columns.Add("VerifyMode");
            dtRecordFromDb.Columns.Add("INOUTMode");
            dtRecordFromDb.Columns.Add("TimeStamp");
            dtRecordFromDb.Columns.Add("RecordType");
            if (CtrlBioComm.ReadGeneralLogData(1))
            {
                CtrlBioComm.GetLastError(ref idwErrorCode);
                while (idwErrorCode != 0)
                {
                    if (CtrlBioComm.GetGeneralLogData(1, ref idwMachineNumber, ref idwEnrollNumber, ref idwEnrollMachineNumber, ref idwVerifyMode, ref idwInOutMode, ref idwYear, ref idwMonth, ref idwDay, ref idwHour, ref idwMinute))
                    {
                        string recordtype = "";
                        // Enroll number 2345 gives type "2", stored as Member, with id "345"; a
                        // one-digit number leaves an empty id.
                        string recordtypeasstr = idwEnrollNumber.ToString().Substring(0, 1);
                        string recordmemberidasstr = idwEnrollNumber.ToString().Substring(1, idwEnrollNumber.ToString().Length - 1);
                        if (recordtypeasstr == "1")
                        {
                            recordtype = "User";
                        }
                        else
                        {
                            recordtype = "Member";
                        }

                        DataRow drRowFromDb = dtRecordFromDb.NewRow();
                        drRowFromDb["MachineNumber"] = idwMachineNumber;
                        drRowFromDb["EnrollNumber"] = recordmemberidasstr;
                        drRowFromDb["EnrollMachineNumber"] = idwEnrollMachineNumber;
                        drRowFromDb["VerifyMode"] = idwVerifyMode;
                        drRowFromDb["INOUTMode"] = idwInOutMode;
                        drRowFromDb["TimeStamp"] = new DateTime(idwYear, idwMonth, idwDay, idwHour, idwMinute, 0);
                        drRowFromDb["RecordType"] = recordtype;
                        dtRecordFromDb.Rows.Add(drRowFromDb);
                    }
                    else
                    {
                        idwErrorCode = 0;
                    }
                }
            }
            else
            {
                CtrlBioComm.GetLastError(ref idwErrorCode);
            }

            return dtRecordFromDb;
        }

        /// <summary>
        /// Reads the attendance log on AuthGroupId 12 devices, where enroll numbers are enrollment
        /// keys, not prefixed ids. Entries are collected with RecordType empty, then one query over
        /// Ac_MemberEnrollment and Ac_Users maps each key to its MemberId and record type. Rows
        /// whose key is not found keep the raw key and the empty type, which savecheckin handles in
        /// its non-Member branch.
        /// </summary>
        private DataTable GetUserTimeStamp_ESSL(CZKEM CtrlBioComm)
        {

            int idwErrorCode = 0;
            int idwMachineNumber = 1;
            int idwEnrollMachineNumber = 0;
            int idwVerifyMode = 0;
            int idwInOutMode = 0;
            int idwYear = 0;
            int idwMonth = 0;
            int idwDay = 0;
            int idwHour = 0;
            int idwMinute = 0;
            int idwSecond = 0;
            int workCode = 0;

            DataTable dtRecordFromDb = new DataTable();
            dtRecordFromDb.Columns.Add("MachineNumber");
            dtRecordFromDb.Columns.Add("EnrollNumber");
            dtRecordFromDb.Columns.Add("EnrollMachineNumber");
            dtRecordFromDb.Columns.Add("VerifyMode");
            dtRecordFromDb.Columns.Add("INOUTMode");
            dtRecordFromDb.Columns.Add("TimeStamp");
            dtRecordFromDb.Columns.Add("RecordType");

            if (CtrlBioComm.ReadGeneralLogData(1))
            {
                CtrlBioComm.GetLastError(ref idwErrorCode);
                string cversion = "";
                CtrlBioComm.GetSysOption(1, "~ZKFPVersion", out cversion);
                string concatmemberid = string.Empty;
                // Version "10" devices return the user id as a string through
                // SSR_GetGeneralLogData; others return an int through GetGeneralLogData.
                if (cversion.Trim() == "10")
                {
                    string ssuserid = "";
                    List<string> enrollmentKeys = new List<string>();
                    while (idwErrorCode != 0)
                    {
                        if (CtrlBioComm.SSR_GetGeneralLogData(idwMachineNumber, out ssuserid, out idwVerifyMode, out idwInOutMode, out idwYear, out idwMonth, out idwDay, out idwHour, out idwMinute, out idwSecond, ref workCode))
                        {
                            string recordtype = "";
                            string recordid = ssuserid.ToString();
                            concatmemberid += string.IsNullOrEmpty(concatmemberid) ? "'" + ssuserid.ToString() + "'" : ",'" + ssuserid.ToString() + "'";
                            enrollmentKeys.Add(ssuserid.ToString());

                            DateTime cDate = new DateTime(idwYear, idwMonth, idwDay, idwHour, idwMinute, 0);
                            string cDateasstr = cDate.ToString("dd- MMM- yyyy HH: mm");
                            // Each key is first looked up on its own; entries for which
                            // usertpcheckfromdeviceanddatabase returns true are left out of the
                            // table, but their key is still added to enrollmentKeys.
                            Tuple<string, string> recordTypeObj = DataAccessLayer.DataAccess.GetMemberid("'" + ssuserid.ToString() + "'");
                            long tempmemberid = Convert.ToInt32(recordTypeObj.Item1);
                            string temprecordtype = Convert.ToString(recordTypeObj.Item2);
                            bool temptpstatusinmachineanddb = DataAccess.usertpcheckfromdeviceanddatabase(tempmemberid, temprecordtype, cDateasstr);
                            if (!temptpstatusinmachineanddb)
                            {
                                DataRow drRowFromDb = dtRecordFromDb.NewRow();
                                drRowFromDb["MachineNumber"] = idwMachineNumber;
                                drRowFromDb["EnrollNumber"] = recordid;
                                drRowFromDb["EnrollMachineNumber"] = idwEnrollMachineNumber;
                                drRowFromDb["VerifyMode"] = idwVerifyMode;
                                drRowFromDb["INOUTMode"] = idwInOutMode;
                                drRowFromDb["TimeStamp"] = new DateTime(idwYear, idwMonth, idwDay, idwHour, idwMinute, 0);
                                drRowFromDb["RecordType"] = recordtype;
                                dtRecordFromDb.Rows.Add(drRowFromDb);
                            }
                        }
                        else
                        {
                            idwErrorCode = 0;
                        }
                    }
                    // Any exception in this block is swallowed, so on failure the table is
                    // returned with raw keys and empty record types.
                    try
                    {
                        List<OleDbParameter> keyParameters = new List<OleDbParameter>();
                        foreach (string key in enrollmentKeys)
                        {
                            // OleDb binds ? placeholders by position, so the keys are added once
                            // for the first IN list and again for the second. Keys "101" and "205"
                            // give "?,?" and the parameters MemberKey0, MemberKey1, EmployeeKey2,
                            // EmployeeKey3.
                            keyParameters.Add(new OleDbParameter("@MemberKey" + keyParameters.Count, key));
                        }
                        foreach (string key in enrollmentKeys)
                        {
                            keyParameters.Add(new OleDbParameter("@EmployeeKey" + keyParameters.Count, key));
                        }
                        string keyPlaceholders = string.Join(",", enrollmentKeys.Select(k => "?").ToArray());
                        OleDbParameter[] _log = keyParameters.ToArray();
                        StringBuilder sbdata = new StringBuilder();
                        sbdata.Append("Select Distinct MemberId ,TenantId,'Member'as RecordType,status as RecordStatus,MemberEnrollmentKey_New as EnrollmentKey  FROM Ac_MemberEnrollment where MemberEnrollmentKey_New in (" + keyPlaceholders + ")");
                        sbdata.Append(" Union ALL ");
                        sbdata.Append("Select Distinct Userid as  MemberId  ,TenantId,'User'  as RecordType,status as RecordStatus,EmployeeEnrollmentKey_New as EnrollmentKey from Ac_Users Where EmployeeEnrollmentKey_New in (" + keyPlaceholders + ")");
                        OleDbDataReader dr = Common.Common.oleDbExecuteReader(sbdata.ToString(), _log);
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    // Every fetched row is compared with every log row, so a key
                                    // logged several times updates each of those rows; if a key
                                    // exists in both tables the row read later wins.
                                    foreach (DataRow drwork in dtRecordFromDb.Rows)
                                    {
                                        if (drwork["EnrollNumber"].ToString() == Convert.ToString(dr["EnrollmentKey"]))
                                        {
                                            drwork.SetField("EnrollNumber", Convert.ToInt32(dr["MemberId"]));
                                            drwork.SetField("RecordType", Convert.ToString( dr["RecordType"]));
                                        }
                                    }
                                }
                            }
                        }
                        dr.Close();
                    }
                    catch { }
                }
                else
                {
                    // For other devices the enroll number arrives in the third argument, read into
                    // enrollmachineno. The numbers are joined unquoted into concatmemberid and
                    // placed straight into both IN lists, and no per-entry check filters the rows.
                    int enrollmachineno = 0;
                    while (idwErrorCode != 0)
                    {
                        if (CtrlBioComm.GetGeneralLogData(1, ref idwMachineNumber, ref enrollmachineno, ref idwEnrollMachineNumber, ref idwVerifyMode, ref idwInOutMode, ref idwYear, ref idwMonth, ref idwDay, ref idwHour, ref idwMinute))
                        {
                            string recordtype = "";
                            string recordid = enrollmachineno.ToString();
                            concatmemberid += string.IsNullOrEmpty(concatmemberid) ? enrollmachineno.ToString() : "," + enrollmachineno.ToString();

                            DataRow drRowFromDb = dtRecordFromDb.NewRow();
                            drRowFromDb["MachineNumber"] = idwMachineNumber;
                            drRowFromDb["EnrollNumber"] = recordid;
                            drRowFromDb["EnrollMachineNumber"] = idwEnrollMachineNumber;
                            drRowFromDb["VerifyMode"] = idwVerifyMode;
                            drRowFromDb["INOUTMode"] = idwInOutMode;
                            drRowFromDb["TimeStamp"] = new DateTime(idwYear, idwMonth, idwDay, idwHour, idwMinute, 0);
                            drRowFromDb["RecordType"] = recordtype;
                            dtRecordFromDb.Rows.Add(drRowFromDb);
                        }
                        else
                        {
                            idwErrorCode = 0;
                        }
                    }
                    // As in the other branch, any exception is swallowed and the rows keep raw
                    // enroll numbers with an empty record type.
                    try
                    {
                        OleDbParameter[] _log = null;
                        StringBuilder sbdata = new StringBuilder();
                        sbdata.Append("Select MemberId ,TenantId,'Member'as RecordType,status as RecordStatus,MemberEnrollmentKey_New as EnrollmentKey  FROM Ac_MemberEnrollment where MemberEnrollmentKey_New in (" + concatmemberid + ")");
                        sbdata.Append(" Union ALL ");
                        sbdata.Append("Select Userid as  MemberId  ,TenantId,'User'  as RecordType,status as RecordStatus,EmployeeEnrollmentKey_New as EnrollmentKey from Ac_Users Where EmployeeEnrollmentKey_New in ("+concatmemberid+")");
                        OleDbDataReader dr = Common.Common.oleDbExecuteReader(sbdata.ToString(), _log);
                        if (dr != null)
                        {
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    foreach (DataRow drwork in dtRecordFromDb.Rows)
                                    {
                                        if (drwork["EnrollNumber"].ToString() == Convert.ToString(dr["EnrollmentKey"]))
                                        {
                                            drwork.SetField("EnrollNumber", Convert.ToInt32(dr["MemberId"]));
                                            drwork.SetField("RecordType", Convert.ToString(dr["RecordType"]));
                                        }
                                    }
                                }
                            }
                        }
                        dr.Close();
                    }
                    catch { }
                }
            }
            else
            {
                CtrlBioComm.GetLastError(ref idwErrorCode);
            }
            return dtRecordFromDb;
        }

        /// <summary>
        /// Stamps ac_devices.lastsyncdate for the ac_devices machine id with
        /// ApplicationVariables.ServerDateTime; a machine id with no row updates nothing.
        /// </summary>
        private void updatesyncdate_client(int machineid)
        {
            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand();
                dbCommand.CommandText = "Update ac_devices set lastsyncdate=@lastsyncdate Where machineId=@machineid";
                dbCommand.Parameters.AddWithValue("@lastsyncdate", ApplicationVariables.ServerDateTime);
                dbCommand.Parameters.AddWithValue("@machineid", machineid);
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                int count = 0;
                count = dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// For each device in ac_devices, connects on port 4370, reads the attendance log with the
        /// reader that matches AuthGroupId, saves it through savecheckin and then clears the device
        /// log. Progress restarts at "1 %" for every device and rises by 2 when that device
        /// finishes.
        /// </summary>
        public void gettimestampfromdevice()
        {
            string sql = "select * from ac_devices";
            DataTable dtdevices = new DataTable();
            dtdevices = Common.Common.oleDbExecuteDataSet(sql, null);
            for (int Numdev = 0; Numdev < dtdevices.Rows.Count; Numdev++)
            {
                DataTable dtRecordFromDb = new DataTable();
                string ipaddress = Convert.ToString(dtdevices.Rows[Numdev]["IPAddress"]);
                int machineid = Convert.ToInt32(dtdevices.Rows[Numdev]["MachineID"]);
                pstatus.ProgressPercentage = "1 %";
                pstatus.Loadingcomponent = "Getting timestamp of Machine : " + machineid + " at " + ipaddress + "..";
                CZKEM CtrlBioComm = new CZKEM();
                bool bIsConnected = CtrlBioComm.Connect_Net(ipaddress, 4370);
                if (bIsConnected)
                {
                    if (ApplicationVariables.AuthGroupId == 12)
                        savecheckin(GetUserTimeStamp_ESSL(CtrlBioComm));
                    else
                        savecheckin(GetUserTimeStamp(CtrlBioComm));
                }
                // ClearGLog runs only after savecheckin has returned, so an exception while saving
                // leaves the log on the device; it is also called when the connection failed.
                CtrlBioComm.ClearGLog(1);
                if (bIsConnected)
                    CtrlBioComm.Disconnect();
                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Getting timestamp of Machine : " + machineid + " at " + ipaddress + " complete..";
            }
        }

        /// <summary>
        /// Runs WRITEDATATODEVICE for every device in ac_devices on port 4370, skipping devices
        /// that do not connect. Progress restarts for each device at 50 divided by the device count
        /// with integer division, so three devices give "16 %"; with no devices the loop body, and
        /// so the division, never runs.
        /// </summary>
        public void writedatatodevice()
        {
            string sql = "select * from ac_devices";
            DataTable dtdevices = new DataTable();
            dtdevices = Common.Common.oleDbExecuteDataSet(sql, null);
            for (int Numdev = 0; Numdev < dtdevices.Rows.Count; Numdev++)
            {
                DataTable dtRecordFromDb = new DataTable();
                string ipaddress = Convert.ToString(dtdevices.Rows[Numdev]["IPAddress"]);
                int machineid = Convert.ToInt32(dtdevices.Rows[Numdev]["MachineID"]);
                pstatus.ProgressPercentage = Convert.ToInt16(50 / dtdevices.Rows.Count) + " %";
                pstatus.Loadingcomponent = "Setting data in Machine : " + machineid + " at " + ipaddress + "..";
                // Appends a timestamped progress line to syncprocesstimings.txt, a relative path
                // resolved against the process's current directory.
                File.AppendAllText("syncprocesstimings.txt", DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss.fffff") + "\t" + pstatus.ProgressPercentage + "\t|\t" + pstatus.Loadingcomponent + Environment.NewLine);
                CZKEM CtrlBioComm = new CZKEM();
                bool bIsConnected = CtrlBioComm.Connect_Net(ipaddress, 4370);
                if (bIsConnected)
                {
                    WRITEDATATODEVICE(CtrlBioComm, ipaddress, 4370, machineid);
                }
                pstatus.ProgressPercentage = Convert.ToInt16(pstatus.ProgressPercentage.Split('%')[0]) + 2 + " %";
                pstatus.Loadingcomponent = "Setting data in Machine : " + machineid + " at " + ipaddress + " complete..";
            }
        }

        /// <summary>
        /// Forwards each log row. Member rows whose EnrollNumber exists in ac_memberEnrollment go
        /// to Ac_MemberProductinfo_Checkin with that member's tenant and enrollment key. Every
        /// other row, including rows with an empty RecordType, is written as a user time stamp, and
        /// with AuthGroupId 12 it is also saved locally as a shift time stamp. Member rows with no
        /// enrollment row are skipped without error.
        /// </summary>
        private void savecheckin(DataTable dt)
        {
            bool Proguard;
            int MemberExists = 0;

            if (dt.Rows.Count > 0)
            {

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (Convert.ToString(dt.Rows[i]["RecordType"]) == "Member")
                    {
                        string remberid = Convert.ToString(dt.Rows[i]["EnrollNumber"]);
                        // EnrollNumber is concatenated into the SQL; for Member rows it is the
                        // numeric id decoded from the device or mapped from the enrollment key.
                        string sqldata = "Select MemberId,MemberEnrollmentKey,Tenantid from ac_memberEnrollment where memberid =" + remberid + "";
                        DataTable dtMemberExists = new DataTable();
                        dtMemberExists = Common.Common.oleDbExecuteDataSet(sqldata, null);
                        remberid = Convert.ToString(dt.Rows[i]["EnrollNumber"]);
                        string MemberName = string.Empty;
                        string SMACType = string.Empty;
                        // The buffers are cleared per entry so results for the previous member do
                        // not carry over into this call.
                        Ac_AccessVerificationCollection.Clear();
                        Ac_MemberTimeStampCollection.Clear();
                        Proguard = false;
                        if (dtMemberExists != null)
                        {
                            if (dtMemberExists.Rows.Count > 0)
                            {
                                // Both the member's own tenant from ac_memberEnrollment and the
                                // local ApplicationVariables.TenantId are passed, with the time
                                // stamp as "dd-MMM-yyyy HH:mm" text.
                                ClientWrapper.Ac_MemberProductinfo_Checkin(ApplicationVariables.MachineId, ApplicationVariables.AuthGroupId, Convert.ToInt32(dtMemberExists.Rows[0]["Tenantid"]), ApplicationVariables.TenantId,Convert.ToInt32(dt.Rows[i]["EnrollNumber"]), Convert.ToDateTime(dt.Rows[i]["TimeStamp"]).ToString("dd-MMM-yyyy HH:mm"), ApplicationVariables.SupportiveProductType, ApplicationVariables.DefaultProductType, ref Ac_AccessVerificationCollection, ref Ac_MemberTimeStampCollection, ref Proguard, ref MemberExists, ref SMACType, Convert.ToString(dtMemberExists.Rows[0]["MemberEnrollmentKey"]));
                            }

                        }

                    }
                    else
                    {
                        AccessControlService.Ac_UserTimeStamp ac_UserTimeStamp = new AccessControlService.Ac_UserTimeStamp();
                        ac_UserTimeStamp.TimeStampTenantid = ApplicationVariables.TenantId;
                        ac_UserTimeStamp.UserId = Convert.ToInt32(dt.Rows[i]["EnrollNumber"]);
                        ac_UserTimeStamp.AccessStatus = true;
                        // Formatting to minutes and parsing the text back drops any seconds from
                        // the time stamp.
                        ac_UserTimeStamp.TimeStamp = Convert.ToDateTime(Convert.ToDateTime(dt.Rows[i]["TimeStamp"]).ToString("dd-MMM-yyyy HH:mm"));
                        ac_UserTimeStamp.Sync_Type = "Push";
                        ac_UserTimeStamp.UserTenantId = 0;
                        ac_UserTimeStamp.AuthMachineType = ApplicationVariables.AuthGroupId;
                        ac_UserTimeStamp.In = false;
                        ac_UserTimeStamp.Out = false;
                        ac_UserTimeStamp.Createddate = Convert.ToDateTime(ApplicationVariables.ServerDateTime);
                        ac_UserTimeStamp.MachineId = ApplicationVariables.MachineId;
                        int writestatus = ClientWrapper.WriteToUserTimeStamp(ac_UserTimeStamp);
                        if (ApplicationVariables.AuthGroupId == 12)
                        {

                            AccessControlService.Ac_UserShiftTimeStamp ac_UserShiftTimeStamp = new AccessControlService.Ac_UserShiftTimeStamp();
                            using (var dbConnection = Common.Common.getOleDbConnection())
                            {
                                dbConnection.Open();
                                OleDbCommand dbCommand = new OleDbCommand();
                                dbCommand.CommandType = CommandType.Text;
                                dbCommand.Connection = dbConnection;
                                // If several rows match, the last one's shift fields are used;
                                // with none, the shift fields keep the values the new object
                                // started with.
                                dbCommand.CommandText = "select * from ac_users where userid=@userid";
                                dbCommand.Parameters.AddWithValue("@userid", Convert.ToInt32(dt.Rows[i]["EnrollNumber"]));
                                OleDbDataReader reader = dbCommand.ExecuteReader();
                                if (reader.HasRows)
                                {
                                    while (reader.Read())
                                    {
                                        ac_UserShiftTimeStamp.userShiftID = string.IsNullOrEmpty(reader["shiftId"].ToString()) ? 0 : Convert.ToInt64(reader["shiftId"]);
                                        ac_UserShiftTimeStamp.subShiftID = string.IsNullOrEmpty(reader["subShiftID"].ToString()) ? "" : Convert.ToString(reader["subShiftID"]);
                                        ac_UserShiftTimeStamp.subShiftName = string.IsNullOrEmpty(reader["subShiftName"].ToString()) ? "" : Convert.ToString(reader["subShiftName"]);
                                    }
                                }
                                reader.Close();
                            }
                            ac_UserShiftTimeStamp.UserShiftTimeStamp = Convert.ToDateTime(Convert.ToDateTime(dt.Rows[i]["TimeStamp"]));
                            // INOUTMODE 0 maps to "IN", 1 to "OUT", and any other value to an
                            // empty string.
                            if (Convert.ToInt32(dt.Rows[i]["INOUTMODE"]) == 0)
                            {
                                ac_UserShiftTimeStamp.timeInOut = "IN";
                            }
                            else if (Convert.ToInt32(dt.Rows[i]["INOUTMODE"]) == 1)
                            {
                                ac_UserShiftTimeStamp.timeInOut = "OUT";
                            }
                            else
                            {
                                ac_UserShiftTimeStamp.timeInOut = string.Empty;
                            }
                            ac_UserShiftTimeStamp.LateReason = string.Empty;
                            ac_UserShiftTimeStamp.LateComments = string.Empty;
                            ac_UserShiftTimeStamp.CenterId = ApplicationVariables.TenantId;
                            ac_UserShiftTimeStamp.CenterName = ApplicationVariables.TenantName;
                            ac_UserShiftTimeStamp.MachineId = ApplicationVariables.MachineId;
                            ac_UserShiftTimeStamp.Sync_Type = "Push";
                            ac_UserShiftTimeStamp.ShiftId = string.Empty;
                            // UserShiftDate and MachineTime go through a 12-hour text format,
                            // which keeps the minutes and drops the seconds.
                            ac_UserShiftTimeStamp.UserShiftDate = Convert.ToDateTime(ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy hh:mm tt"));
                            ac_UserShiftTimeStamp.UserId = Convert.ToString(dt.Rows[i]["EnrollNumber"]);
                            ac_UserShiftTimeStamp.EarlyReason = string.Empty;
                            ac_UserShiftTimeStamp.EarlyComments = string.Empty;
                            ac_UserShiftTimeStamp.MachineTime = Convert.ToDateTime(DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"));
                            ac_UserShiftTimeStamp.ServerTime = Convert.ToDateTime(ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm"));
                            ac_UserShiftTimeStamp.TimeType = Convert.ToString(ApplicationVariables.IsServerTime ? "Server" : "Machine");
                            ac_UserShiftTimeStamp.MachineTimeVerifiedby = Convert.ToInt64(ApplicationVariables.OfflineAdminID);
                            ac_UserShiftTimeStamp.VerifiedTime = null;
                            ac_UserShiftTimeStamp.VerifiedComments = string.Empty;


                            SaveUserShiftTimeStamp(ac_UserShiftTimeStamp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the shift time stamp unless a row with the same CenterId, userShiftID and
        /// UserShiftTimeStamp already exists, so the same log entry read twice is stored once. The
        /// check and the insert share one transaction; a null argument just commits an empty
        /// transaction.
        /// </summary>
        public void SaveUserShiftTimeStamp(AccessControlService.Ac_UserShiftTimeStamp ac_UserShiftTimeStamp)
        {
            try
            {
                using (var dbConnection = Common.Common.getOleDbConnection())
                {
                    dbConnection.Open();
                    OleDbCommand dbCommand = new OleDbCommand();
                    OleDbCommand dbCommandWO = new OleDbCommand();
                    using (OleDbTransaction localTransact = dbConnection.BeginTransaction())
                    {

                        if (ac_UserShiftTimeStamp != null)
                        {
                            AccessControlService.Ac_UserShiftTimeStamp loacUserShiftTimestamp = ac_UserShiftTimeStamp;
                            dbCommand.Parameters.Clear();
                            dbCommand.CommandText = "SELECT TOP 1 * FROM Ac_UserShiftTimeStamp WHERE CenterId = @CenterId AND userShiftID = @userShiftID AND UserShiftTimeStamp = @UserShiftTimeStamp";
                            dbCommand.Parameters.AddWithValue("@centerid", loacUserShiftTimestamp.CenterId);
                            dbCommand.Parameters.AddWithValue("@userShiftID", loacUserShiftTimestamp.userShiftID);
                            dbCommand.Parameters.AddWithValue("@UserShiftTimeStamp", loacUserShiftTimestamp.UserShiftTimeStamp);
                            dbCommand.CommandType = CommandType.Text;
                            dbCommand.Connection = dbConnection;
                            dbCommand.Transaction = localTransact;
                            // The connection cannot run another command while this reader is open,
                            // so the reader is closed before ExecuteNonQuery in both branches.
                            OleDbDataReader Reader = dbCommand.ExecuteReader();
                            // Clearing the parameters does not affect the open reader; the same
                            // command object is reused for the insert.
                            dbCommand.Parameters.Clear();
                            if (!Reader.HasRows)
                            {
                                // OleDb binds parameters by position, so the AddWithValue calls
                                // below must follow the order of this VALUES list.
                                dbCommand.CommandText = "Insert into Ac_UserShiftTimeStamp(userShiftID,subShiftID,subShiftName,UserShiftTimeStamp,timeInOut,LateReason,LateComments, CenterId, CenterName,MachineId, Sync_Type,ShiftId,UserShiftDate,UserId,EarlyReason,EarlyComments,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments)" +
                                                        "values(@userShiftID,@subShiftID,@subShiftName,@UserShiftTimeStamp,@timeInOut,@LateReason,@LateComments,@CenterId,@CenterName,@MachineID,@Sync_Type,@ShiftId,@UserShiftDate,@UserId,@EarlyReason,@EarlyComments,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments)";
                                dbCommand.Parameters.AddWithValue("@userShiftID", loacUserShiftTimestamp.userShiftID);
                                dbCommand.Parameters.AddWithValue("@subShiftID", loacUserShiftTimestamp.subShiftID);
                                dbCommand.Parameters.AddWithValue("@subShiftName", loacUserShiftTimestamp.subShiftName);
                                dbCommand.Parameters.AddWithValue("@UserShiftTimeStamp", loacUserShiftTimestamp.UserShiftTimeStamp);
                                dbCommand.Parameters.AddWithValue("@timeInOut", loacUserShiftTimestamp.timeInOut);
                                dbCommand.Parameters.AddWithValue("@LateReason", Convert.ToString(loacUserShiftTimestamp.LateReason));
                                dbCommand.Parameters.AddWithValue("@LateComments", Convert.ToString(loacUserShiftTimestamp.LateComments));
                                dbCommand.Parameters.AddWithValue("@CenterId", loacUserShiftTimestamp.CenterId);
                                dbCommand.Parameters.AddWithValue("@CenterName", Convert.ToString(loacUserShiftTimestamp.CenterName));
                                dbCommand.Parameters.AddWithValue("@MachineID", loacUserShiftTimestamp.MachineId);
                                dbCommand.Parameters.AddWithValue("@Sync_Type", loacUserShiftTimestamp.Sync_Type);
                                dbCommand.Parameters.AddWithValue("@ShiftId", loacUserShiftTimestamp.ShiftId);
                                if (!loacUserShiftTimestamp.UserShiftDate.HasValue)
                                {
                                    dbCommand.Parameters.AddWithValue("@UserShiftDate", DBNull.Value);
                                }
                                else
                                {
                                    dbCommand.Parameters.AddWithValue("@UserShiftDate", loacUserShiftTimestamp.UserShiftDate);
                                }
                                dbCommand.Parameters.AddWithValue("@UserId", loacUserShiftTimestamp.UserId);
                                dbCommand.Parameters.AddWithValue("@EarlyReason", Convert.ToString(loacUserShiftTimestamp.EarlyReason));
                                dbCommand.Parameters.AddWithValue("@EarlyComments", Convert.ToString(loacUserShiftTimestamp.EarlyComments));
                                // MachineTime, ServerTime, VerifiedTime and VerifiedComments are
                                // taken from the clock and ApplicationVariables at insert time,
                                // not from the passed object, and the times are sent as 12-hour
                                // text.
                                dbCommand.Parameters.AddWithValue("@MachineTime", DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"));
                                dbCommand.Parameters.AddWithValue("@ServerTime", ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy hh:mm tt"));
                                dbCommand.Parameters.AddWithValue("@TimeType", Convert.ToString(ApplicationVariables.IsServerTime ? "Server" : "Machine"));
                                dbCommand.Parameters.AddWithValue("@MachineTimeVerifiedby", Convert.ToString(ApplicationVariables.OfflineAdminID));
                                if (!ApplicationVariables.OfflineVerifiedTime.HasValue)
                                    dbCommand.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                                else
                                    dbCommand.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm tt"));

                                if (ApplicationVariables.VerifiedComments == null)
                                    dbCommand.Parameters.AddWithValue("@VerifiedComments", DBNull.Value);
                                else
                                    dbCommand.Parameters.AddWithValue("@VerifiedComments", Convert.ToString(ApplicationVariables.VerifiedComments));

                                Reader.Close();
                                dbCommand.CommandType = CommandType.Text;
                                dbCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                Reader.Close();
                            }
                        }
                        localTransact.Commit();
                    }

                    if (dbConnection != null)
                    {
                        dbConnection.Close();
                        dbConnection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows, so the caller in savecheckin, and in turn gettimestampfromdevice,
                // receives the failure.
                throw ex;
            }
        }

        /// <summary>
        /// Selects members with a card number whose access row is in status 1, 3, 5 or 6, valid
        /// today by ServerDateTime, for a supported product type. The access or enrollment EventID
        /// must be above the highest EventID recorded in ac_syncdevice for this machine and table.
        /// NewStatus is 9 when any BasePrty1 to 3 is set but no active row for that base product
        /// exists, otherwise the row's own status. Grouping removes duplicate rows for the same
        /// member, card and event ids.
        /// </summary>
        private DataTable getmembercardno(int machineid)
        {
            string[] supportiveproducttype = ApplicationVariables.SupportiveProductType;
            StringBuilder sb = new StringBuilder();
            sb.Append("select memberid,membername,cardnumber,aveventid,meeventid,'Member' as recordtype " +
                                " from ( ");
            sb.Append("SELECT ACFINAL.MemberId,ACFINAL.MemberProductInfoId,me.Membername,me.cardnumber, ");
            sb.Append("IIF ");
            sb.Append("(( ");
            sb.Append("(ACFINAL.BasePrty1 <> 0 And IIf(ISNULL(oBaseProd1.producttype),0, oBaseProd1.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty2 <> 0 and  IIf(ISNULL(oBaseProd2.producttype),0, oBaseProd2.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty3 <> 0 and IIf(ISNULL(oBaseProd3.producttype),0, oBaseProd3.producttype) = 0) ");
            sb.Append("),9, acfinal.status)as NewStatus, ");
            sb.Append("ACFINAL.EventID as aveventid,me.eventid as meeventid ");
            sb.Append("FROM (((((ac_accessverificationcustomer ACFINAL) ");
            sb.Append("INNER JOIN ac_memberenrollment me on ACFINAL.MemberID = me.MemberID) ");
            sb.Append("LEFT OUTER JOIN (SELECT *  FROM  ac_accessverificationcustomer WHERE Status = '1'  AND producttype IN (SELECT baseprty1 FROM ac_accessverificationcustomer WHERE status =  ");
            sb.Append("'1'))  ");
            sb.Append("oBaseProd1 ON ACFINAL.baseprty1 = oBaseProd1.producttype And ACFINAL.MemberId = oBaseProd1.MemberId) ");
            sb.Append("LEFT OUTER JOIN (SELECT * FROM   ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty2 FROM ac_accessverificationcustomer WHERE  status = '1')) oBaseProd2 ON  ");
            sb.Append("ACFINAL.baseprty2 = oBaseProd2.producttype and  ACFINAL.MemberId = oBaseProd2.MemberId) ");
            sb.Append("\t\tLEFT OUTER JOIN (SELECT * FROM ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty3 FROM ac_accessverificationcustomer WHERE status = '1'))  ");
            sb.Append("oBaseProd3 ON ACFINAL.baseprty3 = oBaseProd3.producttype and  ACFINAL.MemberId = oBaseProd3.MemberId)  ");
            sb.Append("LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType  ");
            sb.Append("WHERE ACFINAL.status IN ( '1', '3','5', '6' )  ");
            // Dates are written as #dd-MMM-yyyy# literals, and validity includes both the first
            // and the last day.
            sb.Append("and ACFINAL.validfrom <= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "# and ACFINAL.validto >= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "#");
            sb.Append(" AND ACFINAL.ProductType in ( ");
            // SupportiveProductType values are joined into the IN list unquoted.
            sb.Append(string.Join(",", supportiveproducttype));
            sb.Append(" ) ");
            sb.Append(" And  ");
            sb.Append("( ");
            // With no ac_syncdevice rows for the machine the threshold is 0, so every row with a
            // positive EventID counts as changed.
            sb.Append("ACFINAL.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_accessverificationcustomer' and machineid = " + machineid + ") ");
            sb.Append("OR ");
            sb.Append("me.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_memberenrollment' and machineid = " + machineid + ") ");
            sb.Append(") ");
            sb.Append("and me.cardnumber <> '' ");
            sb.Append(")objactive ");
            sb.Append("group by memberid,membername,aveventid,meeventid,cardnumber ");

            return Common.Common.oleDbExecuteDataSet(sb.ToString(), null);
        }

        /// <summary>
        /// Same selection as getmembercardno restricted to status 1, returning TP "1" for each
        /// member; SetUserTP sends that string as the member's time zones.
        /// </summary>
        private DataTable getmembertp_granted_TP(int machineid)
        {
            string[] supportiveproducttype = ApplicationVariables.SupportiveProductType;
            StringBuilder sb = new StringBuilder();
            sb.Append("select memberid,membername,'1' as TP,'Member' as recordtype " +
                               " from ( ");
            sb.Append("SELECT ACFINAL.MemberId,ACFINAL.MemberProductInfoId,me.Membername, ");
            sb.Append("IIF ");
            sb.Append("(( ");
            sb.Append("(ACFINAL.BasePrty1 <> 0 And IIf(ISNULL(oBaseProd1.producttype),0, oBaseProd1.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty2 <> 0 and  IIf(ISNULL(oBaseProd2.producttype),0, oBaseProd2.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty3 <> 0 and IIf(ISNULL(oBaseProd3.producttype),0, oBaseProd3.producttype) = 0) ");
            sb.Append("),9, acfinal.status)as NewStatus, ");
            sb.Append("ACFINAL.EventID as aveventid,me.eventid as meeventid ");
            sb.Append("FROM (((((ac_accessverificationcustomer ACFINAL) ");
            sb.Append("INNER JOIN ac_memberenrollment me on ACFINAL.MemberID = me.MemberID) ");
            sb.Append("LEFT OUTER JOIN (SELECT *  FROM  ac_accessverificationcustomer WHERE Status = '1'  AND producttype IN (SELECT baseprty1 FROM ac_accessverificationcustomer WHERE status =  ");
            sb.Append("'1'))  ");
            sb.Append("oBaseProd1 ON ACFINAL.baseprty1 = oBaseProd1.producttype And ACFINAL.MemberId = oBaseProd1.MemberId) ");
            sb.Append("LEFT OUTER JOIN (SELECT * FROM   ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty2 FROM ac_accessverificationcustomer WHERE  status = '1')) oBaseProd2 ON  ");
            sb.Append("ACFINAL.baseprty2 = oBaseProd2.producttype and  ACFINAL.MemberId = oBaseProd2.MemberId) ");
            sb.Append("\t\tLEFT OUTER JOIN (SELECT * FROM ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty3 FROM ac_accessverificationcustomer WHERE status = '1'))  ");
            sb.Append("oBaseProd3 ON ACFINAL.baseprty3 = oBaseProd3.producttype and  ACFINAL.MemberId = oBaseProd3.MemberId)  ");
            sb.Append("LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType  ");
            sb.Append("WHERE ACFINAL.status IN ( '1' )  ");
            sb.Append("and ACFINAL.validfrom <= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "# and ACFINAL.validto >= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "#");
            sb.Append(" AND ACFINAL.ProductType in ( ");
            sb.Append(string.Join(",", supportiveproducttype));
            sb.Append(" ) ");
            sb.Append(" And  ");
            sb.Append("( ");
            sb.Append("ACFINAL.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_accessverificationcustomer' and machineid = " + machineid + ") ");
            sb.Append("OR ");
            sb.Append("me.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_memberenrollment' and machineid = " + machineid + ") ");
            sb.Append(") and cardnumber <> '')objactive ");
            sb.Append("group by memberid,membername,aveventid,meeventid ");

            return Common.Common.oleDbExecuteDataSet(sb.ToString(), null);
        }

        /// <summary>
        /// Members in status 3, 5 or 6, each with TP "2". Any member who also qualifies with status
        /// 1 under the same filters is excluded, so a member with both kinds of rows appears only
        /// in the granted list.
        /// </summary>
        private DataTable getmembertp_denied_TP(int machineid)
        {
            string[] supportiveproducttype = ApplicationVariables.SupportiveProductType;
            StringBuilder sb = new StringBuilder();
            sb.Append("select memberid,membername,'2' as TP,'Member' as recordtype " +
                              "from ( ");
            sb.Append("SELECT ACFINAL.MemberId,ACFINAL.MemberProductInfoId,me.membername, ");
            sb.Append("IIF ");
            sb.Append("(( ");
            sb.Append("(ACFINAL.BasePrty1 <> 0 And IIf(ISNULL(oBaseProd1.producttype),0, oBaseProd1.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty2 <> 0 and  IIf(ISNULL(oBaseProd2.producttype),0, oBaseProd2.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty3 <> 0 and IIf(ISNULL(oBaseProd3.producttype),0, oBaseProd3.producttype) = 0) ");
            sb.Append("),9, acfinal.status)as NewStatus, ");
            sb.Append("ACFINAL.EventID as aveventid,me.eventid as meeventid ");
            sb.Append("FROM (((((ac_accessverificationcustomer ACFINAL) ");
            sb.Append("INNER JOIN ac_memberenrollment me on ACFINAL.MemberID = me.MemberID) ");
            sb.Append("LEFT OUTER JOIN (SELECT *  FROM  ac_accessverificationcustomer WHERE Status = '1'  AND producttype IN (SELECT baseprty1 FROM ac_accessverificationcustomer WHERE status =  ");
            sb.Append("'1'))  ");
            sb.Append("oBaseProd1 ON ACFINAL.baseprty1 = oBaseProd1.producttype And ACFINAL.MemberId = oBaseProd1.MemberId) ");
            sb.Append("LEFT OUTER JOIN (SELECT * FROM   ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty2 FROM ac_accessverificationcustomer WHERE  status = '1')) oBaseProd2 ON  ");
            sb.Append("ACFINAL.baseprty2 = oBaseProd2.producttype and  ACFINAL.MemberId = oBaseProd2.MemberId) ");
            sb.Append("\t\tLEFT OUTER JOIN (SELECT * FROM ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty3 FROM ac_accessverificationcustomer WHERE status = '1'))  ");
            sb.Append("oBaseProd3 ON ACFINAL.baseprty3 = oBaseProd3.producttype and  ACFINAL.MemberId = oBaseProd3.MemberId)  ");
            sb.Append("LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType  ");
            sb.Append("WHERE ACFINAL.status IN ( '3','5', '6' )  ");
            sb.Append("and ACFINAL.validfrom <= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "# and ACFINAL.validto >= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "#");
            sb.Append(" AND ACFINAL.ProductType in ( ");
            sb.Append(string.Join(",", supportiveproducttype));
            sb.Append(" ) ");
            sb.Append(" And  ");
            sb.Append("( ");
            sb.Append("ACFINAL.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_accessverificationcustomer' and machineid = " + machineid + ") ");
            sb.Append("OR ");
            sb.Append("me.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_memberenrollment' and machineid = " + machineid + ") ");
            sb.Append(") and cardnumber <> '' " +
                "                )other " +
                "                Where other.memberid not in " +
                "                ( ");
            sb.Append("select objactive.MEMBERID " +
                "from ( ");
            sb.Append("SELECT ACFINAL.MemberId,ACFINAL.MemberProductInfoId,me.Membername, ");
            sb.Append("IIF ");
            sb.Append("(( ");
            sb.Append("(ACFINAL.BasePrty1 <> 0 And IIf(ISNULL(oBaseProd1.producttype),0, oBaseProd1.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty2 <> 0 and  IIf(ISNULL(oBaseProd2.producttype),0, oBaseProd2.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty3 <> 0 and IIf(ISNULL(oBaseProd3.producttype),0, oBaseProd3.producttype) = 0) ");
            sb.Append("),9, acfinal.status)as NewStatus, ");
            sb.Append("ACFINAL.EventID as aveventid,me.eventid as meeventid ");
            sb.Append("FROM (((((ac_accessverificationcustomer ACFINAL) ");
            sb.Append("INNER JOIN ac_memberenrollment me on ACFINAL.MemberID = me.MemberID) ");
            sb.Append("LEFT OUTER JOIN (SELECT *  FROM  ac_accessverificationcustomer WHERE Status = '1'  AND producttype IN (SELECT baseprty1 FROM ac_accessverificationcustomer WHERE status =  ");
            sb.Append("'1'))  ");
            sb.Append("oBaseProd1 ON ACFINAL.baseprty1 = oBaseProd1.producttype And ACFINAL.MemberId = oBaseProd1.MemberId) ");
            sb.Append("LEFT OUTER JOIN (SELECT * FROM   ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty2 FROM ac_accessverificationcustomer WHERE  status = '1')) oBaseProd2 ON  ");
            sb.Append("ACFINAL.baseprty2 = oBaseProd2.producttype and  ACFINAL.MemberId = oBaseProd2.MemberId) ");
            sb.Append("\t\tLEFT OUTER JOIN (SELECT * FROM ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty3 FROM ac_accessverificationcustomer WHERE status = '1'))  ");
            sb.Append("oBaseProd3 ON ACFINAL.baseprty3 = oBaseProd3.producttype and  ACFINAL.MemberId = oBaseProd3.MemberId)  ");
            sb.Append("LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType  ");
            sb.Append("WHERE ACFINAL.status = '1' ");
            sb.Append("and ACFINAL.validfrom <= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "# and ACFINAL.validto >= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "#");
            sb.Append(" AND ACFINAL.ProductType in ( ");
            sb.Append(string.Join(",", supportiveproducttype));
            sb.Append(" ) ");
            sb.Append(" And  ");
            sb.Append("( ");
            sb.Append("ACFINAL.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_accessverificationcustomer' and machineid = " + machineid + ") ");
            sb.Append("OR ");
            sb.Append("me.EventID > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_memberenrollment' and machineid = " + machineid + ") ");
            sb.Append(") and cardnumber <> '' " +
                ")objactive " +
                ")" +
                "group by memberid,membername,aveventid,meeventid ");
            return Common.Common.oleDbExecuteDataSet(sb.ToString(), null);
        }

        /// <summary>
        /// Returns Member ids from this machine's ac_deviceexistingdata snapshot that match no
        /// member currently valid with a card. It uses the same status, date and product filters as
        /// getmembercardno but no EventID test, so members unchanged since the last sync are still
        /// kept on the device.
        /// </summary>
        private DataTable deletefromdevice(int machineid)
        {
            string[] supportiveproducttype = ApplicationVariables.SupportiveProductType;
            StringBuilder sb = new StringBuilder();
            sb.Append("select devicedata as memberid,'Member' as RecordType from ac_deviceexistingdata de left join (");
            sb.Append("select memberid from ( ");
            sb.Append("SELECT ACFINAL.MemberId,ACFINAL.MemberProductInfoId,me.Membername,me.cardnumber, ");
            sb.Append("IIF ");
            sb.Append("(( ");
            sb.Append("(ACFINAL.BasePrty1 <> 0 And IIf(ISNULL(oBaseProd1.producttype),0, oBaseProd1.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty2 <> 0 and  IIf(ISNULL(oBaseProd2.producttype),0, oBaseProd2.producttype) = 0) ");
            sb.Append("OR ");
            sb.Append("(ACFINAL.BasePrty3 <> 0 and IIf(ISNULL(oBaseProd3.producttype),0, oBaseProd3.producttype) = 0) ");
            sb.Append("),9, acfinal.status)as NewStatus, ");
            sb.Append("ACFINAL.EventID as aveventid,me.eventid as meeventid ");
            sb.Append("FROM (((((ac_accessverificationcustomer ACFINAL) ");
            sb.Append("INNER JOIN ac_memberenrollment me on ACFINAL.MemberID = me.MemberID) ");
            sb.Append("LEFT OUTER JOIN (SELECT *  FROM  ac_accessverificationcustomer WHERE Status = '1'  AND producttype IN (SELECT baseprty1 FROM ac_accessverificationcustomer WHERE status =  ");
            sb.Append("'1'))  ");
            sb.Append("oBaseProd1 ON ACFINAL.baseprty1 = oBaseProd1.producttype And ACFINAL.MemberId = oBaseProd1.MemberId) ");
            sb.Append("LEFT OUTER JOIN (SELECT * FROM   ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty2 FROM ac_accessverificationcustomer WHERE  status = '1')) oBaseProd2 ON  ");
            sb.Append("ACFINAL.baseprty2 = oBaseProd2.producttype and  ACFINAL.MemberId = oBaseProd2.MemberId) ");
            sb.Append("\t\tLEFT OUTER JOIN (SELECT * FROM ac_accessverificationcustomer WHERE Status = '1' AND producttype IN (SELECT baseprty3 FROM ac_accessverificationcustomer WHERE status = '1'))  ");
            sb.Append("oBaseProd3 ON ACFINAL.baseprty3 = oBaseProd3.producttype and  ACFINAL.MemberId = oBaseProd3.MemberId)  ");
            sb.Append("LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType  ");
            sb.Append("WHERE ACFINAL.status IN ( '1', '3','5', '6' )  ");
            sb.Append("and ACFINAL.validfrom <= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "# and ACFINAL.validto >= #" + Convert.ToDateTime(ApplicationVariables.ServerDateTime).ToString("dd-MMM-yyyy") + "#");
            sb.Append(" AND ACFINAL.ProductType in ( ");
            sb.Append(string.Join(",", supportiveproducttype));
            sb.Append(" ) ");
            sb.Append("and me.cardnumber <> '' " +
                ")objactive " +
                "group by memberid,membername,aveventid,meeventid,cardnumber )");
            // machineid is an int, so only digits are concatenated here.
            sb.Append("obj on de.devicedata = obj.memberid where obj.memberid is null and de.machineid = " + machineid + "  and de.recordtype = 'Member'");

            return Common.Common.oleDbExecuteDataSet(sb.ToString(), null);
        }

        /// <summary>
        /// Returns active users with a card whose EventID is above the last recorded ac_users event
        /// for this machine, aliased to the member column names so Merge lines them up.
        /// </summary>
        private DataTable getusercardno(int machineid)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select userid as memberid,username as membername,cardnumber,eventid as aveventid,'User' as recordtype from ac_users where status <> 0 and cardnumber <> ''");
            sb.Append("And eventid > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_users' and machineid = " + machineid + ") ");
            return Common.Common.oleDbExecuteDataSet(sb.ToString(), null);
        }

        /// <summary>
        /// Returns the same users as getusercardno, each with TP "1".
        /// </summary>
        private DataTable getuserTP(int machineid)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select userid as memberid, username as membername, '1' as TP,'User' as recordtype from ac_users where status <> 0 and cardnumber <> '' ");
            sb.Append("And eventid > (select IIF(ISNULL(max(eventid)),0,max(eventid)) from ac_syncdevice where tablename = 'ac_users' and machineid = " + machineid + ") ");

            return Common.Common.oleDbExecuteDataSet(sb.ToString(), null);
        }

        /// <summary>
        /// Returns User ids from the machine's snapshot that match no active user with a card; no
        /// EventID test applies.
        /// </summary>
        private DataTable getuserdelete(int machineid)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select devicedata as memberid,'User' as recordtype from ac_deviceexistingdata de left join ");
            sb.Append("(select userid as EnrollNumber from ac_users where status <> 0 and cardnumber <> '' ");
            sb.Append(")xyz on de.devicedata = xyz.EnrollNumber where xyz.EnrollNumber is null and de.machineid = " + machineid + " and de.recordtype = 'User' ");

            return Common.Common.oleDbExecuteDataSet(sb.ToString(), null);
        }

        /// <summary>
        /// Builds one colon-joined string of all five time ranges per access row, with "00:00" for
        /// missing ends, and appends "00:01:23:59" and "00:01:00:02". A five-range string has 20
        /// parts, so SetMachineTP turns it into 40 digits repeated seven times.
        /// </summary>
        private DataTable getTP()
        {

            string strsql = "SELECT Distinct IIF(ISNULL(timingfrom1),'00:00',timingfrom1)+':'+ IIF(ISNULL(timingsto1),'00:00',timingsto1)+':' " +
                            "+  IIF(ISNULL(timingfrom2),'00:00',timingfrom2)+':'+ IIF(ISNULL(timingsto2),'00:00',timingsto2)+':' " +
                            "+  IIF(ISNULL(timingfrom3),'00:00',timingfrom3)+':'+ IIF(ISNULL(timingsto3),'00:00',timingsto3)+':' " +
                            "+  IIF(ISNULL(timingfrom4),'00:00',timingfrom4)+':'+ IIF(ISNULL(timingsto4),'00:00',timingsto4)+':' " +
                            "+  IIF(ISNULL(timingfrom5),'00:00',timingfrom5)+':'+ IIF(ISNULL(timingsto5),'00:00',timingsto5) as TP from ac_accessverificationcustomer";

            DataTable tp_time = Common.Common.oleDbExecuteDataSet(strsql, null);
            // Rows.Add with one value fills the first column, TP.
            tp_time.Rows.Add("00:01:23:59");
            tp_time.Rows.Add("00:01:00:02");
            return tp_time;
        }

        /// <summary>
        /// Reads only the first time range from ac_memberaccessstatus, without duplicates, then
        /// adds "00:01:23:59" and "00:01:00:02" when not already present. The first matches the
        /// fixed TP of GetValidUser; the second becomes the denied pattern that SetEsslUserTemplate
        /// looks up.
        /// </summary>
        private DataTable GetMachineTP()
        {
            string strsql = "SELECT Distinct IIF(ISNULL(timingfrom1),'00:00',timingfrom1)+':'+ IIF(ISNULL(timingsto1),'00:00',timingsto1) as TP from ac_memberaccessstatus";
            DataTable tp_time = Common.Common.oleDbExecuteDataSet(strsql, null);

            var er = tp_time.AsEnumerable().Any(row => "00:01:23:59" == row.Field<string>("TP"));
            if (!er)
            {
                tp_time.Rows.Add("00:01:23:59");
            }

            var er1 = tp_time.AsEnumerable().Any(row => "00:01:00:02" == row.Field<string>("TP"));
            if (!er1)
            {
                tp_time.Rows.Add("00:01:00:02");
            }
            return tp_time;
        }

        /// <summary>
        /// Adds one id read from the device to the machine's ac_deviceexistingdata snapshot;
        /// duplicates are not checked, and deletedevicedata removes the whole snapshot at the end
        /// of WRITEDATATODEVICE.
        /// </summary>
        private void savedevicedata(string enrollmentid, string machineid, string recordtype)
        {
            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand();
                dbCommand.CommandText = "Insert into ac_deviceexistingdata(devicedata,machineid,RecordType)values(@devicedata,@machineid,@RecordType)";
                dbCommand.Parameters.AddWithValue("@devicedata", enrollmentid);
                dbCommand.Parameters.AddWithValue("@machineid", machineid);
                dbCommand.Parameters.AddWithValue("@RecordType", recordtype);
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Empties the snapshot for this machine id so the next WRITEDATATODEVICE builds it again
        /// from the device.
        /// </summary>
        private void deletedevicedata(int machineid)
        {
            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand();
                dbCommand.CommandText = "delete from ac_deviceexistingdata where machineid=@machineid";
                dbCommand.Parameters.AddWithValue("@machineid", machineid);
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                dbCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Records an event id for a machine and table in ac_syncdevice; the card, time-zone and
        /// user queries take MAX(eventid) per machine and table from these rows as the threshold
        /// for changes still to send.
        /// </summary>
        private void saveeventid(string eventid, string tablename, int machineid)
        {
            using (var dbConnection = Common.Common.getOleDbConnection())
            {
                dbConnection.Open();
                OleDbCommand dbCommand = new OleDbCommand();
                dbCommand.CommandText = "Insert into ac_syncdevice(MachineId,EventId,SyncDate,TableName)values(@MachineId,@EventId,@SyncDate,@TableName)";
                dbCommand.Parameters.AddWithValue("@MachineId", machineid);
                dbCommand.Parameters.AddWithValue("@EventId", eventid);
                dbCommand.Parameters.AddWithValue("@SyncDate", DateTime.Now);
                dbCommand.Parameters.AddWithValue("@TableName", tablename);
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Connection = dbConnection;
                dbCommand.ExecuteNonQuery();
            }
        }


        #region CZKEM.dll
        /// <summary>
        /// Privilege levels passed as ints to SetUserInfo and SSR_SetUserInfo; every write in this
        /// class uses User, which is 0.
        /// </summary>
        public enum Privilege
        {
            User = 0,
            Admin = 2
        };
        #endregion

    }
}
