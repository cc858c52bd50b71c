/*
 * Reads rows from a local OLE DB database into service data types: user shifts, shift time stamps,
 * error logs, machine and tenant configuration, and users. Every method takes the same path: get a
 * connection from getOleDbConnection, open it, run one text query, walk the reader and copy each
 * named column through FFConversion into a new object, then close and dispose the connection in
 * finally. Methods that return lists give back null rather than an empty list when the query
 * matches no rows. The configuration read also writes serial-port and device settings into the
 * static ApplicationVariables, so code that reads those values sees whatever the most recent call
 * stored.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ServiceModel;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        #region Methods(public)

        #region Sync Methods (Client to Server)
        /// <summary>
        /// Returns the Ac_UserShift rows for one center and machine whose Sync_Type is 'Push', one
        /// object per row, or null when no row matches; TenantId is compared against the CenterId
        /// column.
        /// </summary>
        public List<Ac_UserShift> Ac_UserShift_ReadFromClient(int TenantId, int MachineId)
        {
            // Stays null unless the reader reports rows, so callers must test for null rather than
            // for an empty list.
            List<Ac_UserShift> lstAc_UserShift = null;
            using (OleDbConnection OleDbConnection = getOleDbConnection())
            {
                try
                {
                    // The connection must be open before ExecuteReader; if opening fails, control
                    // goes straight to the catch and then to finally.
                    OleDbConnection.Open();

                    OleDbCommand OleDbCommand = new OleDbCommand();
                    // OLE DB binds parameters by position, not by name, so the two AddWithValue
                    // calls below must stay in the same order as the placeholders in this text:
                    // the CenterId value first, then the MachineId value.
                    OleDbCommand.CommandText = "SELECT * FROM Ac_UserShift WHERE CenterId = @CenterId AND MACHINEID = @MachineId AND Sync_Type ='Push'"; // where clause by tenant and machine id
                    OleDbCommand.Parameters.AddWithValue("@CenterId", TenantId);
                    OleDbCommand.Parameters.AddWithValue("@MachineId", MachineId);
                    OleDbCommand.CommandType = CommandType.Text;
                    OleDbCommand.Connection = OleDbConnection;

                    OleDbDataReader reader = OleDbCommand.ExecuteReader();

                    // HasRows lets the method leave the list null for an empty result; with one
                    // matching row the loop runs once and the list holds one item.
                    if (reader != null && reader.HasRows)
                    {
                        lstAc_UserShift = new List<Ac_UserShift>();
                        while (reader.Read())
                        {
                            Ac_UserShift objAc_UserShift = new Ac_UserShift();
                            // Each reader[...] lookup is by column name, so a renamed or dropped
                            // column in Ac_UserShift makes the indexer throw and the whole read
                            // fails rather than skipping that field.
                            objAc_UserShift.userShiftId = FFConversion.AssignLong(reader["userShiftId"]);
                            objAc_UserShift.shiftId = FFConversion.AssignString(reader["shiftId"]);
                            objAc_UserShift.shiftName = FFConversion.AssignString(reader["shiftName"]);
                            objAc_UserShift.userShiftDate = FFConversion.AssignDateTime(reader["userShiftDate"]);
                            objAc_UserShift.userID = FFConversion.AssignInt(reader["userID"]);
                            objAc_UserShift.type = FFConversion.AssignString(reader["type"]);
                            objAc_UserShift.comments = FFConversion.AssignString(reader["comments"]);
                            // Because the WHERE clause filters on CenterId, this value always
                            // equals the TenantId argument for every row returned.
                            objAc_UserShift.centerid = FFConversion.AssignInt(reader["CenterId"]);
                            objAc_UserShift.MachineId = FFConversion.AssignInt(reader["MachineId"]);
                            // EventId is read as a long, wider than the int ids beside it.
                            objAc_UserShift.EventId = FFConversion.AssignLong(reader["EventId"]);

                            lstAc_UserShift.Add(objAc_UserShift);
                        }
                    }
                }
                catch (Exception exp)
                {
                    // The exception leaves the method; the finally block still runs on the way
                    // out, so the connection is released before the caller sees the error.
                    throw exp;
                }
                finally
                {
                    // Runs after success and after failure alike, so the connection is closed by
                    // the time the method returns or throws.
                    if (OleDbConnection != null)
                    {
                        OleDbConnection.Close();
                        OleDbConnection.Dispose();
                    }
                }

            }
            // Null when no row matched, otherwise one entry per row in the order the reader
            // returned them.
            return lstAc_UserShift;
        }

        /// <summary>
        /// Returns the 'Push' rows of Ac_UserShiftTimeStamp for one center and machine as
        /// Ac_UserShiftTimeStamp objects, or null when none match.
        /// </summary>
        public List<Ac_UserShiftTimeStamp> Ac_UserShiftTimeStamp_ReadFromClient(int TenantId, int MachineId)
        {
            List<Ac_UserShiftTimeStamp> lstAc_UserShiftTimeStamp = null;
            using (OleDbConnection OleDbConnection = getOleDbConnection())
            {
                try
                {
                    OleDbConnection.Open();

                    OleDbCommand OleDbCommand = new OleDbCommand();
                    // The text names its first placeholder @TenantId, while the parameter added
                    // next is called @CenterId. OLE DB ignores the names and binds by position, so
                    // TenantId fills the CenterId comparison and MachineId fills the MACHINEID
                    // one.
                    OleDbCommand.CommandText = "SELECT * FROM Ac_UserShiftTimeStamp WHERE CenterId = @TenantId AND MACHINEID = @MachineId AND Sync_Type ='Push'"; // where clause by tenant and machine id
                    OleDbCommand.Parameters.AddWithValue("@CenterId", TenantId);
                    OleDbCommand.Parameters.AddWithValue("@MachineId", MachineId);
                    OleDbCommand.CommandType = CommandType.Text;
                    OleDbCommand.Connection = OleDbConnection;

                    OleDbDataReader reader = OleDbCommand.ExecuteReader();

                    if (reader != null && reader.HasRows)
                    {
                        // Created only once the reader has reported rows, so an empty result
                        // returns null.
                        lstAc_UserShiftTimeStamp = new List<Ac_UserShiftTimeStamp>();
                        while (reader.Read())
                        {
                            Ac_UserShiftTimeStamp objAc_UserShiftTimeStamp = new Ac_UserShiftTimeStamp();
                            // The auto id is read as a long, while userShiftID below is read as an
                            // int.
                            objAc_UserShiftTimeStamp.userShiftTimeStampAutoId = FFConversion.AssignLong(reader["userShiftTimeStampAutoId"]);
                            objAc_UserShiftTimeStamp.userShiftID = FFConversion.AssignInt(reader["userShiftID"]);
                            objAc_UserShiftTimeStamp.subShiftID = FFConversion.AssignString(reader["subShiftID"]);
                            objAc_UserShiftTimeStamp.subShiftName = FFConversion.AssignString(reader["subShiftName"]);
                            objAc_UserShiftTimeStamp.UserShiftTimeStamp = FFConversion.AssignDateTime(reader["UserShiftTimeStamp"]);
                            // TZ_UserShiftTimeStamp is not read from the table; it is always sent
                            // as null.
                            objAc_UserShiftTimeStamp.TZ_UserShiftTimeStamp = null;
                            objAc_UserShiftTimeStamp.timeInOut = FFConversion.AssignString(reader["timeInOut"]);
                            objAc_UserShiftTimeStamp.LateReason = FFConversion.AssignString(reader["LateReason"]);
                            objAc_UserShiftTimeStamp.LateComments = FFConversion.AssignString(reader["LateComments"]);
                            objAc_UserShiftTimeStamp.CenterId = FFConversion.AssignInt(reader["CenterId"]);
                            objAc_UserShiftTimeStamp.CenterName = FFConversion.AssignString(reader["CenterName"]);
                            objAc_UserShiftTimeStamp.MachineId = FFConversion.AssignInt(reader["MachineId"]);
                            objAc_UserShiftTimeStamp.EventId = FFConversion.AssignLong(reader["EventId"]);
                            objAc_UserShiftTimeStamp.ShiftId = FFConversion.AssignString(reader["ShiftId"]);
                            objAc_UserShiftTimeStamp.UserShiftDate = FFConversion.AssignDateTime(reader["UserShiftDate"]);
                            // UserId is read as a string here, while userID in
                            // Ac_UserShift_ReadFromClient is read as an int.
                            objAc_UserShiftTimeStamp.UserId = FFConversion.AssignString(reader["UserId"]);
                            objAc_UserShiftTimeStamp.EarlyReason = FFConversion.AssignString(reader["EarlyReason"]);
                            objAc_UserShiftTimeStamp.EarlyComments = FFConversion.AssignString(reader["EarlyComments"]);
                            // MachineTime and ServerTime come from two separate columns and are
                            // copied as stored; no time-zone conversion happens in this method.
                            objAc_UserShiftTimeStamp.MachineTime = FFConversion.AssignDateTime(reader["MachineTime"]);
                            objAc_UserShiftTimeStamp.ServerTime = FFConversion.AssignDateTime(reader["ServerTime"]);
                            objAc_UserShiftTimeStamp.TimeType = FFConversion.AssignString(reader["TimeType"]);
                            // The verifier is read as an int, and the matching VerifiedTime and
                            // VerifiedComments columns are copied alongside it without any check
                            // that they agree.
                            objAc_UserShiftTimeStamp.MachineTimeVerifiedby = FFConversion.AssignInt(reader["MachineTimeVerifiedby"]);
                            objAc_UserShiftTimeStamp.VerifiedTime = FFConversion.AssignDateTime(reader["VerifiedTime"]);
                            objAc_UserShiftTimeStamp.VerifiedComments = FFConversion.AssignString(reader["VerifiedComments"]);

                            lstAc_UserShiftTimeStamp.Add(objAc_UserShiftTimeStamp);
                        }
                    }
                }
                catch (Exception exp)
                {
                    throw exp;
                }
                finally
                {
                    if (OleDbConnection != null)
                    {
                        OleDbConnection.Close();
                        OleDbConnection.Dispose();
                    }
                }

            }
            // Null when nothing matched, otherwise one time-stamp object per row in reader order.
            return lstAc_UserShiftTimeStamp;
        }

        /// <summary>
        /// Returns the 'Push' rows of AC_ERRORLOG for one tenant and machine. Before returning, it
        /// cuts the message to at most 4000 characters and the category to at most 100. Returns
        /// null when nothing matches.
        /// </summary>
        public List<Ac_ErrorLog> Ac_Errorlog_ReadFromClient(int TenantId, int MachineId)
        {
            List<Ac_ErrorLog> lstAc_ErrorLog = null;
            using (OleDbConnection OleDbConnection = getOleDbConnection())
            {
                try
                {
                    OleDbConnection.Open();

                    OleDbCommand OleDbCommand = new OleDbCommand();
                    // This table uses ERLO_-prefixed columns, so the tenant and machine filters
                    // apply to ERLO_TENANTID and ERLO_MACHINEID; the parameters again bind in
                    // order, with TenantId first.
                    OleDbCommand.CommandText = "SELECT * FROM AC_ERRORLOG WHERE ERLO_TENANTID = @TenantId AND ERLO_MACHINEID = @MachineId  AND ERLO_Sync_Type ='Push'"; // where clause by tenant and machine id
                    OleDbCommand.Parameters.AddWithValue("@TenantId", TenantId);
                    OleDbCommand.Parameters.AddWithValue("@MachineId", MachineId);
                    OleDbCommand.CommandType = CommandType.Text;
                    OleDbCommand.Connection = OleDbConnection;

                    OleDbDataReader reader = OleDbCommand.ExecuteReader();

                    // An empty result leaves lstAc_ErrorLog null instead of creating an empty
                    // list.
                    if (reader != null && reader.HasRows)
                    {
                        lstAc_ErrorLog = new List<Ac_ErrorLog>();
                        while (reader.Read())
                        {
                            Ac_ErrorLog objAc_ErrorLog = new Ac_ErrorLog();
                            objAc_ErrorLog.Erlo_Id = FFConversion.AssignInt(reader["Erlo_Id"]);
                            // Keeps only the first 4000 characters of a longer message: a
                            // 4500-character message becomes characters 0 to 3999, while a message
                            // of exactly 4000 characters passes through whole because the test is
                            // strictly greater than.
                            if (FFConversion.AssignString(reader["Erlo_ErrorMessage"]).Length > 4000)
                            {
                                objAc_ErrorLog.Erlo_ErrorMessage = FFConversion.AssignString(reader["Erlo_ErrorMessage"]).Substring(0, 4000);
                            }
                            else
                            {
                                objAc_ErrorLog.Erlo_ErrorMessage = FFConversion.AssignString(reader["Erlo_ErrorMessage"]);
                            }
                            objAc_ErrorLog.Erlo_MachineId = FFConversion.AssignInt(reader["Erlo_MachineId"]);
                            objAc_ErrorLog.Erlo_CreatedDate = FFConversion.AssignDateTime(reader["Erlo_CreatedDate"]);
                            objAc_ErrorLog.Erlo_TenantId = FFConversion.AssignInt(reader["Erlo_TenantId"]);
                            objAc_ErrorLog.Erlo_SoftwareVersion = FFConversion.AssignString(reader["Erlo_SoftwareVersion"]);
                            // Same clipping for the category with a limit of 100: a 120-character
                            // category keeps its first 100 characters, and a 100-character one is
                            // kept as it is.
                            if (FFConversion.AssignString(reader["Erlo_ExceptionCategory"]).Length > 100)
                            {
                                objAc_ErrorLog.Erlo_ExceptionCategory = FFConversion.AssignString(reader["Erlo_ExceptionCategory"]).Substring(0, 100);
                            }
                            else
                            {
                                objAc_ErrorLog.Erlo_ExceptionCategory = FFConversion.AssignString(reader["Erlo_ExceptionCategory"]);
                            }
                            lstAc_ErrorLog.Add(objAc_ErrorLog);
                        }
                    }
                }
                catch (Exception exp)
                {
                    throw exp;
                }
                finally
                {
                    if (OleDbConnection != null)
                    {
                        OleDbConnection.Close();
                        OleDbConnection.Dispose();
                    }
                }

            }
            // Null when no log row was flagged 'Push' for this tenant and machine.
            return lstAc_ErrorLog;
        }
        #endregion

        #region Sync Methods (Server to Client)

        /// <summary>
        /// Returns one Ac_AuthMachineTenantConfig built from the active (Status = True)
        /// configuration rows. As a side effect, it stores serial-port and device settings from
        /// those same rows in ApplicationVariables. Returns null when no active row matches.
        /// </summary>
        public AccessControlService.Ac_AuthMachineTenantConfig Ac_AuthMachineTenantConfig_ReadFromClient(int TenantId, int MachineId)
        {
            AccessControlService.Ac_AuthMachineTenantConfig objAc_AuthMachineTenantConfig = null;

            using (OleDbConnection OleDbConnection = getOleDbConnection())
            {
                try
                {
                    OleDbConnection.Open();

                    OleDbCommand OleDbCommand = new OleDbCommand();
                    // A zero TenantId or MachineId drops the tenant and machine filter and reads
                    // every active row; for example, TenantId 5 with MachineId 0 takes the first
                    // query.
                    if (TenantId == 0 || MachineId == 0)
                        OleDbCommand.CommandText = "SELECT * FROM AC_AuthMachineTenantConfig Where Status = True";
                    else
                        OleDbCommand.CommandText = "SELECT * FROM AC_AuthMachineTenantConfig WHERE TenantId = @TenantId AND MachineId = @MachineId AND Status = True";

                    // In the filtered query OLE DB binds these by position, so TenantId must stay
                    // before MachineId.
                    OleDbCommand.Parameters.AddWithValue("@TenantId", TenantId);
                    OleDbCommand.Parameters.AddWithValue("@MachineId", MachineId);
                    OleDbCommand.CommandType = CommandType.Text;
                    OleDbCommand.Connection = OleDbConnection;

                    OleDbDataReader reader = OleDbCommand.ExecuteReader();

                    // With no active row, the else branch keeps the result null, and
                    // ApplicationVariables keeps whatever values it held before the call.
                    if (reader != null && reader.HasRows)
                    {
                        objAc_AuthMachineTenantConfig = new AccessControlService.Ac_AuthMachineTenantConfig();
                        // Every matching row writes into the same object. With several rows, each
                        // field ends up holding the value from the last row read, and
                        // ApplicationVariables likewise ends with that row's settings.
                        while (reader.Read())
                        {
                            objAc_AuthMachineTenantConfig.AuthGroupId = FFConversion.AssignInt(reader["AuthGroupId"]);
                            objAc_AuthMachineTenantConfig.CompanyId = FFConversion.AssignInt(reader["CompanyId"]);
                            objAc_AuthMachineTenantConfig.CreatedBy = FFConversion.AssignInt(reader["CreatedBy"]);
                            objAc_AuthMachineTenantConfig.CreatedDate = FFConversion.AssignDateTime(reader["CreatedDate"]);
                            objAc_AuthMachineTenantConfig.Description = FFConversion.AssignString(reader["Description"]);
                            objAc_AuthMachineTenantConfig.FirstStartDate = FFConversion.AssignDateTime(reader["FirstStartDate"]);
                            objAc_AuthMachineTenantConfig.FriendlyName = FFConversion.AssignString(reader["FriendlyName"]);
                            objAc_AuthMachineTenantConfig.IPAddress = FFConversion.AssignString(reader["IPAddress"]);
                            objAc_AuthMachineTenantConfig.LastUsedDate = FFConversion.AssignDateTime(reader["LastUsedDate"]);
                            objAc_AuthMachineTenantConfig.MACAddress = FFConversion.AssignString(reader["MACAddress"]);
                            objAc_AuthMachineTenantConfig.MachineId = FFConversion.AssignInt(reader["MachineId"]);
                            objAc_AuthMachineTenantConfig.MachineKey = FFConversion.AssignString(reader["MachineKey"]);
                            objAc_AuthMachineTenantConfig.ModelId = FFConversion.AssignInt(reader["ModelId"]);
                            objAc_AuthMachineTenantConfig.ModelName = FFConversion.AssignString(reader["ModelName"]);
                            objAc_AuthMachineTenantConfig.SecurityLevel = FFConversion.AssignString(reader["SecurityLevel"]);
                            objAc_AuthMachineTenantConfig.ShowContainer = FFConversion.AssignBool(reader["ShowContainer"]);
                            objAc_AuthMachineTenantConfig.SoftwareVersion = FFConversion.AssignString(reader["SoftwareVersion"]);
                            objAc_AuthMachineTenantConfig.DBVersion = FFConversion.AssignString(reader["DBVersion"]);
                            objAc_AuthMachineTenantConfig.Status = FFConversion.AssignBool(reader["Status"]);
                            objAc_AuthMachineTenantConfig.SupportiveProductType = FFConversion.AssignString(reader["SupportiveProductType"]);
                            objAc_AuthMachineTenantConfig.TenantId = FFConversion.AssignInt(reader["TenantId"]);
                            objAc_AuthMachineTenantConfig.TenantImagePath = FFConversion.AssignString(reader["TenantImagePath"]);
                            objAc_AuthMachineTenantConfig.TenantName = FFConversion.AssignString(reader["TenantName"]);
                            objAc_AuthMachineTenantConfig.UpdatedBy = FFConversion.AssignInt(reader["UpdatedBy"]);
                            objAc_AuthMachineTenantConfig.UpdatedDate = FFConversion.AssignDateTime(reader["UpdatedDate"]);
                            objAc_AuthMachineTenantConfig.Used = FFConversion.AssignBool(reader["Used"]);
                            objAc_AuthMachineTenantConfig.VerificationMode = FFConversion.AssignString(reader["VerificationMode"]);
                            objAc_AuthMachineTenantConfig.ScreenOptions = FFConversion.AssignString(reader["ScreenOptions"]);
                            objAc_AuthMachineTenantConfig.Localization = FFConversion.AssignString(reader["Localization"]);
                            objAc_AuthMachineTenantConfig.Appointment_Attendance = FFConversion.AssignString(reader["Appointment_Attendance"]);
                            // A null or empty DefaultProductType becomes 0 without calling
                            // AssignInt; any other value is converted by AssignInt.
                            objAc_AuthMachineTenantConfig.DefaultProductType = string.IsNullOrEmpty(FFConversion.AssignString(reader["DefaultProductType"])) ? 0 : FFConversion.AssignInt(reader["DefaultProductType"]);
                            objAc_AuthMachineTenantConfig.MultipleMembershipPopup = FFConversion.AssignBool(reader["MultipleMembershipPopup"]);
                            objAc_AuthMachineTenantConfig.RegistrationSecurityLevel = FFConversion.AssignString(reader["RegistrationSecurityLevel"]);
                            objAc_AuthMachineTenantConfig.EditableShiftTiming = FFConversion.AssignBool(reader["EditableShiftTiming"]);
                            objAc_AuthMachineTenantConfig.HostUrl = FFConversion.AssignString(reader["HostUrl"]);
                            objAc_AuthMachineTenantConfig.ReaderType = FFConversion.AssignString(reader["ReaderType"]);
                            // From here on, the values go to the static ApplicationVariables
                            // rather than the returned object. They change shared state that
                            // outlives this call even if the caller discards the result.
                            ApplicationVariables.PortName = FFConversion.AssignString(reader["PortName"]);
                            ApplicationVariables.BaudRate = FFConversion.AssignInt(reader["BaudRate"]);
                            ApplicationVariables.Parity = FFConversion.AssignString(reader["Parity"]);
                            ApplicationVariables.StopBit = FFConversion.AssignString(reader["StopBit"]);
                            ApplicationVariables.DataBit = FFConversion.AssignInt(reader["DataBit"]);
                            // An empty PortAccessThrough falls back to "Door"; otherwise the
                            // stored text is used.
                            ApplicationVariables.PortAccessThrough = FFConversion.AssignString(reader["PortAccessThrough"]) == "" ? "Door" : FFConversion.AssignString(reader["PortAccessThrough"]);
                            // A null or empty RelayDevice becomes "None".
                            ApplicationVariables.RelayDevice = string.IsNullOrEmpty(FFConversion.AssignString(reader["RelayDevice"])) ? "None" : FFConversion.AssignString(reader["RelayDevice"]);
                            // BarcodeVerifyFrom is filled from the BarcodeReadFrom column and
                            // falls back to "regid" when that column is null or empty.
                            ApplicationVariables.BarcodeVerifyFrom = string.IsNullOrEmpty(FFConversion.AssignString(reader["BarcodeReadFrom"])) ? "regid" : FFConversion.AssignString(reader["BarcodeReadFrom"]);
                        }
                    }
                    else
                    {
                        objAc_AuthMachineTenantConfig = null;
                    }
                }
                catch (Exception exp)
                {
                    // Unlike the other reads, this method does not pass errors on. The exception
                    // text is shown in a message box titled "Set Machine Config", which blocks the
                    // calling thread until closed. The method then returns whatever it had built,
                    // which may be null or a partly filled object.
                    MessageBox.Show(exp.ToString(), "Set Machine Config");
                }
                finally
                {
                    if (OleDbConnection != null)
                    {
                        OleDbConnection.Close();
                        OleDbConnection.Dispose();
                    }
                }

            }

            // Null when no active configuration row matched or when the failure came before the
            // object was created.
            return objAc_AuthMachineTenantConfig;
        }

        /// <summary>
        /// Returns the first Ac_Users row whose logon is 'admin' as an AC_Users with only the id,
        /// names, department and designation set, or null when there is no such row.
        /// </summary>
        public AccessControlService.AC_Users Ac_AdminUsers_ReadFromClient()
        {
            AccessControlService.AC_Users objAC_Users = null;

            using (OleDbConnection OleDbConnection = getOleDbConnection())
            {
                try
                {
                    OleDbConnection.Open();

                    OleDbCommand OleDbCommand = new OleDbCommand();                 
                    // TOP 1 limits the result to a single row, so the loop below runs at most
                    // once; no tenant or machine filter applies here.
                    OleDbCommand.CommandText = "SELECT top 1 * FROM Ac_Users WHERE logon='admin'";
                    OleDbCommand.CommandType = CommandType.Text;
                    OleDbCommand.Connection = OleDbConnection;

                    OleDbDataReader reader = OleDbCommand.ExecuteReader();

                    if (reader != null && reader.HasRows)
                    {
                        // Created only when the reader has a row, so a null return means no admin
                        // logon was found.
                        objAC_Users = new AccessControlService.AC_Users();
                        while (reader.Read())
                        {
                            objAC_Users.UserId = FFConversion.AssignInt(reader["UserId"]);
                            objAC_Users.FirstName = FFConversion.AssignString(reader["FirstName"]);
                            objAC_Users.LastName = FFConversion.AssignString(reader["LastName"]);
                            // The logon column fills UserName here, while Ac_Users_ReadFromClient
                            // fills UserName from the UserName column and Logon from the logon
                            // column.
                            objAC_Users.UserName = FFConversion.AssignString(reader["logon"]);
                            objAC_Users.Department = FFConversion.AssignString(reader["Department"]);
                            objAC_Users.Designation = FFConversion.AssignString(reader["Designation"]);
                        }
                    }
                    else
                    {
                        objAC_Users = null;
                    }
                }
                catch (Exception exp)
                {
                    // The exception leaves the method after finally has closed the connection.
                    throw exp;
                }
                finally
                {
                    if (OleDbConnection != null)
                    {
                        OleDbConnection.Close();
                        OleDbConnection.Dispose();
                    }
                }

            }

            return objAC_Users;

        }

        /// <summary>
        /// Returns every AC_Users row whose Sync_Type is 'Push' as AC_Users objects, including up
        /// to three binary templates per user, or null when no row is flagged.
        /// </summary>
        public List<AccessControlService.AC_Users> Ac_Users_ReadFromClient(int TenantId, int MachineId)
        {
            List<AC_Users> lstAC_Users = null;

            using (OleDbConnection OleDbConnection = getOleDbConnection())
            {
                try
                {
                    OleDbConnection.Open();

                    OleDbCommand OleDbCommand = new OleDbCommand();
                    OleDbCommand.CommandText = "SELECT * FROM AC_Users WHERE Sync_Type ='Push'";
                    OleDbCommand.CommandType = CommandType.Text;
                    OleDbCommand.Connection = OleDbConnection;

                    OleDbDataReader reader = OleDbCommand.ExecuteReader();

                    if (reader != null && reader.HasRows)
                    {
                        // Allocated only when at least one row exists, matching the null-on-empty
                        // rule of the other list reads.
                        lstAC_Users = new List<AccessControlService.AC_Users>();
                        while (reader.Read())
                        {
                            AC_Users objAC_Users = new AC_Users();

                            // Id, CompanyId, UserId and TenantId are read as ints; each named
                            // column must exist in AC_Users or the indexer throws.
                            objAC_Users.Id = FFConversion.AssignInt(reader["Id"]);
                            objAC_Users.CompanyId = FFConversion.AssignInt(reader["CompanyId"]);
                            objAC_Users.UserId = FFConversion.AssignInt(reader["UserId"]);
                            objAC_Users.TenantId = FFConversion.AssignInt(reader["Tenantid"]);
                            objAC_Users.FirstName = FFConversion.AssignString(reader["FirstName"]);
                            objAC_Users.LastName = FFConversion.AssignString(reader["LastName"]);
                            objAC_Users.UserName = FFConversion.AssignString(reader["UserName"]);
                            objAC_Users.Logon = FFConversion.AssignString(reader["Logon"]);
                            objAC_Users.Emailid = FFConversion.AssignString(reader["Emailid"]);
                            objAC_Users.Status = FFConversion.AssignBool(reader["Status"]);
                            objAC_Users.Role = FFConversion.AssignInt(reader["Role"]);
                            objAC_Users.Department = FFConversion.AssignString(reader["Department"]);
                            objAC_Users.Designation = FFConversion.AssignString(reader["Designation"]);
                            objAC_Users.MobileNo = FFConversion.AssignString(reader["MobileNo"]);
                            objAC_Users.MobileCountryCode = FFConversion.AssignString(reader["MobileCountryCode"]);
                            objAC_Users.DefaultLanguage = FFConversion.AssignString(reader["DefaultLanguage"]);
                            objAC_Users.Birthdate = FFConversion.AssignDateTime(reader["Birthdate"]);

                            // A NULL template arrives as DBNull.Value, which cannot be cast to
                            // byte[]. Each of the three template columns is therefore tested first
                            // and mapped to a null array. A non-null value must be binary for the
                            // cast to succeed.
                            if (!reader["Template"].Equals(DBNull.Value))
                                objAC_Users.Template = (byte[])reader["Template"];
                            else
                                objAC_Users.Template = null;

                            if (!reader["Template2"].Equals(DBNull.Value))
                                objAC_Users.Template2 = (byte[])reader["Template2"];
                            else
                                objAC_Users.Template2 = null;

                            if (!reader["Template3"].Equals(DBNull.Value))
                                objAC_Users.Template3 = (byte[])reader["Template3"];
                            else
                                objAC_Users.Template3 = null;

                            // The enrollment key is read as a string here, while
                            // EmployeeEnrollmentKey_new below is read as an int from its own
                            // column.
                            objAC_Users.EmployeeEnrollmentKey = FFConversion.AssignString(reader["EmployeeEnrollmentKey"]);
                            objAC_Users.TemplateUpdatedby = FFConversion.AssignInt(reader["TemplateUpdatedby"]);
                            objAC_Users.TemplateUpdatedby2 = FFConversion.AssignInt(reader["TemplateUpdatedby2"]);
                            objAC_Users.TemplateUpdatedby3 = FFConversion.AssignInt(reader["TemplateUpdatedby3"]);
                            objAC_Users.TemplateUpdateddate = FFConversion.AssignDateTime(reader["TemplateUpdateddate"]);
                            objAC_Users.TemplateUpdateddate2 = FFConversion.AssignDateTime(reader["TemplateUpdateddate2"]);
                            objAC_Users.TemplateUpdateddate3 = FFConversion.AssignDateTime(reader["TemplateUpdateddate3"]);
                            objAC_Users.EmployeeImagePath = FFConversion.AssignString(reader["EmployeeImagePath"]);
                            // AuthGroupid is converted to a short, unlike the int ids around it.
                            objAC_Users.AuthGroupid = FFConversion.AssignShort(reader["AuthGroupid"]);
                            objAC_Users.RegistrationToTenantid = FFConversion.AssignInt(reader["RegistrationToTenantid"]);
                            objAC_Users.EmployeeEnrollmentKey_new = FFConversion.AssignInt(reader["EmployeeEnrollmentKey_new"]);
                            objAC_Users.Privilege = FFConversion.AssignString(reader["Privilege"]);
                            objAC_Users.MachineId = FFConversion.AssignInt(reader["MachineId"]);
                            objAC_Users.Createdby = FFConversion.AssignInt(reader["Createdby"]);
                            objAC_Users.Updatedby = FFConversion.AssignInt(reader["Updatedby"]);
                            objAC_Users.Createddate = FFConversion.AssignDateTime(reader["Createddate"]);
                            objAC_Users.Updateddate = FFConversion.AssignDateTime(reader["Updateddate"]);
                            objAC_Users.TemplateClearedBy = FFConversion.AssignInt(reader["TemplateClearedBy"]);
                            objAC_Users.TemplateClearedDate = FFConversion.AssignDateTime(reader["TemplateClearedDate"]);
                            // EventId is read as a long, as in the shift reads above.
                            objAC_Users.EventId = FFConversion.AssignLong(reader["EventId"]);

                            lstAC_Users.Add(objAC_Users);
                        }
                    }
                    // Closes the reader on the success path before finally closes the connection;
                    // if an exception is thrown earlier, this line is skipped.
                    reader.Close();
                }
                catch (Exception exp)
                {
                    // The exception leaves the method; finally still closes the connection on the
                    // way out.
                    throw exp;
                }
                finally
                {
                    if (OleDbConnection != null)
                    {
                        OleDbConnection.Close();
                        OleDbConnection.Dispose();
                    }
                }

            }

            // Null when no user was flagged 'Push', otherwise one AC_Users per row with its
            // templates attached.
            return lstAC_Users;
        }
        #endregion

        #endregion
    }
}
