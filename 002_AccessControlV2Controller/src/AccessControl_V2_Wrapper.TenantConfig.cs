/*
 * Writes one tenant configuration for a machine into the local OLE DB table, updating the row that
 * already exists or inserting a new one. A single transaction wraps the whole write. It first runs
 * a SELECT on the tenant and machine IDs, and whether that returns rows decides the branch. In
 * both branches the same command object is reused and the tenant image is handled through
 * SaveImages first. After the write, the default product type is copied into the process-wide
 * ApplicationVariables.
 */
using System;
using AccessControl_V2_Controller.AccessControlService;
using System.Data.OleDb;
using System.Data;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Returns 1 when a non-null config was written and 0 when oData is null. Note that oData
        /// is changed in place, because its TenantImagePath is replaced by whatever SaveImages
        /// returns.
        /// </summary>
        public int Ac_AuthMachineTenantConfig_WritetoClient(Ac_AuthMachineTenantConfig oData)
        {
            // Starts at zero and is raised only after ExecuteNonQuery succeeds, so a null oData
            // still opens and commits an empty transaction and returns 0.
            int count = 0;
            try
            {
                // The using block disposes the connection even when an exception escapes.
                // Disposing the transaction before Commit rolls back any write already made.
                using (OleDbConnection connection = getOleDbConnection())
                {
                    connection.Open();
                    OleDbCommand command = new OleDbCommand();
                    // The existence check and the later write share this transaction, so the
                    // SELECT and the UPDATE or INSERT see the same uncommitted state.
                    using (OleDbTransaction transaction = connection.BeginTransaction())
                    {
                        // With a null oData nothing is read or written, and ApplicationVariables
                        // keeps its earlier DefaultProductType.
                        if (oData != null)
                        {

                            // Code to check if there is already config is there in local for the selected tenant id and machine id
                            // If data is there then update else insert
                            command.Parameters.Clear();

                            // Only active rows (Status = True) count as existing. If a stored row
                            // for this tenant and machine has Status false, this SELECT finds
                            // nothing and the code falls through to the insert branch, adding a
                            // second row.
                            command.CommandText = "SELECT TOP 1 * FROM AC_AuthMachineTenantConfig " +
                                                  "WHERE TenantId = @TenantId " +
                                                  "AND MachineId = @MachineId AND Status = True";
                            command.Parameters.AddWithValue("@TenantId", oData.TenantId);
                            command.Parameters.AddWithValue("@MachineId", oData.MachineId);
                            command.CommandType = System.Data.CommandType.Text;
                            command.Connection = connection;
                            command.Transaction = transaction;
                            // Only HasRows is used from this reader and no columns are read, so
                            // SELECT TOP 1 * works here purely as an existence test.
                            OleDbDataReader reader = command.ExecuteReader();
                            // Clearing here drops the two lookup parameters so the write below can
                            // add its own full set. The command text is replaced before the
                            // command runs again.
                            command.Parameters.Clear();
                            // Example: a tenant and machine pair with one active row takes the
                            // update branch, and a pair never seen before, or one whose only rows
                            // are inactive, takes the insert branch.
                            if (reader.HasRows)
                            {
                                // Update
                                oData.TenantImagePath = SaveImages(oData.TenantImagePath, oData.TenantImage, "Tenant");
                                // The WHERE clause repeats the Status = True filter from the
                                // SELECT, so only the active row(s) are changed. If oData.Status
                                // is false, the row is switched inactive, and the next call for
                                // the same pair inserts instead of updating.
                                command.CommandText = "UPDATE Ac_AuthMachineTenantConfig SET " +
                              "CompanyId=@CompanyId, FriendlyName=@FriendlyName, " +
                              "Description=@Description,ModelId=@ModelId,ModelName=@ModelName,SupportiveProductType=@SupportiveProductType, Status=@Status, MachineKey=@MachineKey, Used=@Used, FirstStartDate=@FirstStartDate, " +
                              "LastUsedDate=@LastUsedDate, MACAddress=@MACAddress, IPAddress=@IPAddress, " +
                              "SoftwareVersion=@SoftwareVersion,DBVersion=@DBVersion, CreatedBy=@CreatedBy, " +
                              "UpdatedBy=@UpdatedBy, CreatedDate=@CreatedDate, UpdatedDate=@UpdatedDate," +
                              "Last_Sync_Date = @Last_Sync_Date, AuthGroupName=@AuthGroupName, AuthGroupId=@AuthGroupId, " +
                              "TenantImagePath=@TenantImagePath, TenantName=@TenantName, VerificationMode=@VerificationMode, ShowContainer=@ShowContainer, SecurityLevel=@SecurityLevel, " +
                              "Appointment_Attendance=@Appointment_Attendance,DefaultProductType=@DefaultProductType,MultipleMembershipPopup=@MultipleMembershipPopup,RegistrationSecurityLevel=@RegistrationSecurityLevel,EditableShiftTiming=@EditableShiftTiming,"+
                              "HostUrl=@HostUrl,ReaderType=@ReaderType " +
                              "WHERE MachineId = @MachineId AND " +
                              "TenantId = @TenantId AND Status = True";
                                // OLE DB binds parameters by position rather than by name. The
                                // parameters below are added in the same order as their
                                // placeholders appear in the UPDATE text, ending with MachineId
                                // then TenantId for the WHERE clause, and any new column must keep
                                // that order.
                                command.Parameters.AddWithValue("@CompanyId", oData.CompanyId);
                                command.Parameters.AddWithValue("@FriendlyName", oData.FriendlyName);
                                command.Parameters.AddWithValue("@Description", oData.Description);
                                command.Parameters.AddWithValue("@ModelId", oData.ModelId);
                                command.Parameters.AddWithValue("@ModelName", oData.ModelName);
                                command.Parameters.AddWithValue("@SupportiveProductType", oData.SupportiveProductType);
                                command.Parameters.AddWithValue("@Status", oData.Status);
                                command.Parameters.AddWithValue("@MachineKey", oData.MachineKey);
                                command.Parameters.AddWithValue("@Used", oData.Used);
                                // Nullable dates go in as DBNull.Value when empty, so the column
                                // is stored as NULL rather than a default date.
                                if (!oData.FirstStartDate.HasValue)
                                    command.Parameters.AddWithValue("@FirstStartDate", DBNull.Value);
                                else
                                    command.Parameters.AddWithValue("@FirstStartDate", oData.FirstStartDate);

                                if (!oData.LastUsedDate.HasValue)
                                    command.Parameters.AddWithValue("@LastUsedDate", DBNull.Value);
                                else
                                    command.Parameters.AddWithValue("@LastUsedDate", oData.LastUsedDate);

                                command.Parameters.AddWithValue("@MACAddress", oData.MACAddress);
                                command.Parameters.AddWithValue("@IPAddress", oData.IPAddress);
                                command.Parameters.AddWithValue("@SoftwareVersion", oData.SoftwareVersion);
                                command.Parameters.AddWithValue("@DBVersion", oData.DBVersion);
                                command.Parameters.AddWithValue("@CreatedBy", oData.CreatedBy);
                                command.Parameters.AddWithValue("@UpdatedBy", oData.UpdatedBy);
                                if (!oData.CreatedDate.HasValue)
                                    command.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                                else
                                    command.Parameters.AddWithValue("@CreatedDate", oData.CreatedDate);

                                // Last_Sync_Date has no value of its own and always mirrors
                                // UpdatedDate. Because both parameters carry the same value in
                                // each branch, their order within the else branch does not change
                                // the result.
                                if (!oData.UpdatedDate.HasValue)
                                {
                                    command.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                                    command.Parameters.AddWithValue("@Last_Sync_Date", DBNull.Value);
                                }
                                else
                                {
                                    command.Parameters.AddWithValue("@Last_Sync_Date", oData.UpdatedDate);
                                    command.Parameters.AddWithValue("@UpdatedDate", oData.UpdatedDate);
                                }
                                command.Parameters.AddWithValue("@AuthGroupName", oData.AuthGroupName);
                                command.Parameters.AddWithValue("@AuthGroupId", oData.AuthGroupId);
                                command.Parameters.AddWithValue("@TenantImagePath", oData.TenantImagePath);
                                // Convert.ToString turns a null TenantName into an empty string
                                // for the update, and the insert does the same.
                                command.Parameters.AddWithValue("@TenantName", Convert.ToString((object)oData.TenantName));
                                command.Parameters.AddWithValue("@VerificationMode", oData.VerificationMode);
                                command.Parameters.AddWithValue("@ShowContainer", oData.ShowContainer);
                                command.Parameters.AddWithValue("@SecurityLevel", oData.SecurityLevel);
                                command.Parameters.AddWithValue("@Appointment_Attendance", oData.Appointment_Attendance);
                                command.Parameters.AddWithValue("@DefaultProductType", oData.DefaultProductType);
                                command.Parameters.AddWithValue("@MultipleMembershipPopup", oData.MultipleMembershipPopup);
                                command.Parameters.AddWithValue("@RegistrationSecurityLevel", oData.RegistrationSecurityLevel);
                                command.Parameters.AddWithValue("@EditableShiftTiming", oData.EditableShiftTiming);
                                command.Parameters.AddWithValue("@HostUrl", oData.HostUrl);
                                command.Parameters.AddWithValue("@ReaderType", oData.ReaderType);

                                // The key parameters come last because their placeholders sit in
                                // the WHERE clause at the end of the UPDATE text.
                                command.Parameters.AddWithValue("@MachineId", oData.MachineId);
                                command.Parameters.AddWithValue("@TenantId", oData.TenantId);

                            }
                            else
                            {
                                // As in the update branch, the image path is resolved before the
                                // SQL is built, so the value from SaveImages is what gets stored.
                                oData.TenantImagePath = SaveImages(oData.TenantImagePath, oData.TenantImage, "Tenant");
                                // The insert, unlike the update, writes ScreenOptions and leaves
                                // out Last_Sync_Date, so a new row starts with no sync date and a
                                // fixed screen option.
                                command.CommandText = "Insert into " +
                            "Ac_AuthMachineTenantConfig(MachineId,CompanyId,TenantId,FriendlyName,Description,ModelID,ModelName," +
                            "SupportiveProductType,Status,MachineKey,Used,FirstStartDate,LastUsedDate,MacAddress,IPAddress,SoftwareVersion,DBVersion,CreatedBy,UpdatedBy,CreatedDate,UpdatedDate,AuthGroupName,AuthGroupId,TenantImagePath,TenantName,VerificationMode, " +
                            "ShowContainer,SecurityLevel,ScreenOptions,Appointment_Attendance,DefaultProductType,MultipleMembershipPopup,RegistrationSecurityLevel,EditableShiftTiming,HostUrl,ReaderType) " +
                            "values(@MachineId,@CompanyId,@TenantId,@FriendlyName,@Description,@ModelID,@ModelName,@SupportiveProductType,@Status,@MachineKey,@Used,@FirstStartDate," +
                            "@LastUsedDate,@MacAddress,@IPAddress,@SoftwareVersion,@DBVersion,@CreatedBy,@UpdatedBy,@CreatedDate,@UpdatedDate,@AuthGroupName,@AuthGroupId,@TenantImagePath," +
                            "@TenantName,VerificationMode, @ShowContainer,@SecurityLevel,@ScreenOptions,@Appointment_Attendance,@DefaultProductType,@MultipleMembershipPopup,@RegistrationSecurityLevel,@EditableShiftTiming,@HostUrl,@ReaderType)";
                                command.Parameters.AddWithValue("@MachineId", oData.MachineId);
                                command.Parameters.AddWithValue("@CompanyId", oData.CompanyId);
                                command.Parameters.AddWithValue("@TenantId", oData.TenantId);
                                command.Parameters.AddWithValue("@FriendlyName", oData.FriendlyName);
                                command.Parameters.AddWithValue("@Description", oData.Description);
                                command.Parameters.AddWithValue("@ModelId", oData.ModelId);
                                command.Parameters.AddWithValue("@ModelName", oData.ModelName);
                                command.Parameters.AddWithValue("@SupportiveProductType", oData.SupportiveProductType);
                                command.Parameters.AddWithValue("@Status", oData.Status);
                                command.Parameters.AddWithValue("@MachineKey", oData.MachineKey);
                                command.Parameters.AddWithValue("@Used", oData.Used);
                                if (!oData.FirstStartDate.HasValue)
                                    command.Parameters.AddWithValue("@FirstStartDate", DBNull.Value);
                                else
                                    command.Parameters.AddWithValue("@FirstStartDate", oData.FirstStartDate);

                                if (!oData.LastUsedDate.HasValue)
                                    command.Parameters.AddWithValue("@LastUsedDate", DBNull.Value);
                                else
                                    command.Parameters.AddWithValue("@LastUsedDate", oData.LastUsedDate);

                                command.Parameters.AddWithValue("@MACAddress", oData.MACAddress);
                                command.Parameters.AddWithValue("@IPAddress", oData.IPAddress);
                                command.Parameters.AddWithValue("@SoftwareVersion", oData.SoftwareVersion);
                                command.Parameters.AddWithValue("@DBVersion", oData.DBVersion);
                                command.Parameters.AddWithValue("@CreatedBy", oData.CreatedBy);
                                command.Parameters.AddWithValue("@UpdatedBy", oData.UpdatedBy);
                                if (!oData.CreatedDate.HasValue)
                                    command.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                                else
                                    command.Parameters.AddWithValue("@CreatedDate", oData.CreatedDate);

                                // On insert only UpdatedDate is set from oData.UpdatedDate.
                                // Last_Sync_Date is not part of this statement.
                                if (!oData.UpdatedDate.HasValue)
                                    command.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                                else
                                    command.Parameters.AddWithValue("@UpdatedDate", oData.UpdatedDate);
                                command.Parameters.AddWithValue("@AuthGroupName", oData.AuthGroupName);
                                command.Parameters.AddWithValue("@AuthGroupId", oData.AuthGroupId);
                                command.Parameters.AddWithValue("@TenantImagePath", oData.TenantImagePath);
                                command.Parameters.AddWithValue("@TenantName", Convert.ToString((object)oData.TenantName));
                                command.Parameters.AddWithValue("@VerificationMode", oData.VerificationMode);
                                command.Parameters.AddWithValue("@ShowContainer", oData.ShowContainer);
                                command.Parameters.AddWithValue("@SecurityLevel", oData.SecurityLevel);
                                // Every inserted row gets this literal ScreenOptions value,
                                // whatever oData holds. The update branch never changes
                                // ScreenOptions, so an existing row keeps its current value.
                                command.Parameters.AddWithValue("@ScreenOptions", "Only Staff View");
                                command.Parameters.AddWithValue("@Appointment_Attendance", oData.Appointment_Attendance);
                                command.Parameters.AddWithValue("@DefaultProductType", oData.DefaultProductType);
                                command.Parameters.AddWithValue("@MultipleMembershipPopup", oData.MultipleMembershipPopup);
                                command.Parameters.AddWithValue("@RegistrationSecurityLevel", oData.RegistrationSecurityLevel);
                                command.Parameters.AddWithValue("@EditableShiftTiming", oData.EditableShiftTiming);
                                command.Parameters.AddWithValue("@HostUrl", oData.HostUrl);
                                command.Parameters.AddWithValue("@ReaderType", oData.ReaderType);
                            }
                            // The reader must be closed before ExecuteNonQuery, because an open
                            // data reader keeps the connection busy and a second command on it
                            // would fail.
                            reader.Close();

                            // These assignments repeat what was set before the SELECT. The command
                            // still runs under the transaction assigned earlier.
                            command.CommandType = System.Data.CommandType.Text;
                            command.Connection = connection;
                            // Executes whichever statement the branch above left in CommandText,
                            // either the UPDATE or the INSERT, with that branch's parameters.
                            command.ExecuteNonQuery();
                            // The count records one call that wrote, not the affected row count,
                            // so it stays 1 even if the UPDATE matched zero or several rows.
                            count++;

                            // The shared value is set before Commit, so code elsewhere in the
                            // process reads this tenant's DefaultProductType from
                            // ApplicationVariables right after the write.
                            ApplicationVariables.DefaultProductType = oData.DefaultProductType;
                        }
                        // Commit makes the write durable. Any exception before this point leaves
                        // the transaction uncommitted, and it is rolled back when the using block
                        // disposes it.
                        transaction.Commit();
                    }
                    // Closing and disposing here only ends the connection early. The enclosing
                    // using would dispose it anyway.
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }

            catch (Exception ex)
            {
                // Every failure reaches the caller, from opening the connection to SaveImages to
                // the SQL commands, so the caller never sees a 0 return for an error.
                throw ex;
            }
            // Reached only when no exception occurred, so the result is 1 after a write and 0 when
            // oData was null.
            return count;
        }
    }
}
