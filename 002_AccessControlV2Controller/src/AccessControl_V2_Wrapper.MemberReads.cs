/*
 * Pulls rows marked Sync_Type 'Push' out of the local OLE DB tables and turns them into service
 * data objects. Each reader opens its own connection from getOleDbConnection, runs a fixed SELECT
 * and maps every column through FFConversion into a new object per row. When the query finds no
 * rows, the reader returns null, not an empty list. Failures are handled in three ways:
 * enrollment, access verification and freeze reads log through InsertErrorlog and rethrow; member
 * timestamp and instant intimation reads swallow the exception; the user timestamp read rethrows
 * without logging. Ac_Get_InstantIntimation_ReadFromClient and IsCheckOrIsError_InstantSent work
 * as a pair: the first returns denied entries that have not yet been intimated, and the second
 * flags them as sent or as failed.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;
using System.IO.Ports;
using System.IO;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using AuthCrend;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Writes one row to Ac_ErrorLog. The read methods below call it from their catch blocks,
        /// so it must not throw back into them: any failure here is caught, and it is shown in a
        /// message box unless ApplicationVariables.ScreenOption contains "No".
        /// </summary>
        public void InsertErrorlog(string ErrorMessage, int MachineId,
            DateTime CreatedDate, int TenantId, string SoftwareVersion,
            string ExceptionCategory, int EventId, string Sync_Type)
        {
            try
            {
                // The using block disposes the connection even when Open or ExecuteNonQuery
                // throws, and control then passes to the catch below.
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    OleDbCommand cmd = new OleDbCommand();
                    // The OLE DB provider binds parameters by position, not by name, so the
                    // AddWithValue calls below must stay in the same order as the placeholders in
                    // this statement.
                    cmd.CommandText = "Insert into Ac_ErrorLog(Erlo_ErrorMessage,Erlo_MachineId,Erlo_CreatedDate,Erlo_TenantId,Erlo_SoftwareVersion,Erlo_ExceptionCategory,Erlo_EventId,Erlo_Sync_Type) values(@Erlo_ErrorMessage,@Erlo_MachineId,@Erlo_CreatedDate,@Erlo_TenantId,@Erlo_SoftwareVersion,@Erlo_ExceptionCategory,@Erlo_EventId,@Erlo_Sync_Type)";
                    cmd.Parameters.Clear();
                    // The values are bound as parameters and stored as given. Convert.ToString
                    // turns a null message into an empty string.
                    cmd.Parameters.AddWithValue("@Erlo_ErrorMessage", Convert.ToString((object)ErrorMessage));
                    cmd.Parameters.AddWithValue("@Erlo_MachineId", MachineId);
                    // The date is stored as text, not as a DateTime parameter, in the form
                    // two-digit day, abbreviated month, four-digit year, then a 12-hour time with
                    // an AM/PM designator. No format provider is passed, so the month abbreviation
                    // and designator follow the current culture.
                    cmd.Parameters.AddWithValue("@Erlo_CreatedDate", CreatedDate.ToString("dd-MMM-yyyy hh:mm:ss tt"));
                    cmd.Parameters.AddWithValue("@Erlo_TenantId", TenantId);
                    // SoftwareVersion and Sync_Type are passed without Convert.ToString, unlike
                    // the message and category.
                    cmd.Parameters.AddWithValue("@Erlo_SoftwareVersion", SoftwareVersion);
                    cmd.Parameters.AddWithValue("@Erlo_ExceptionCategory", Convert.ToString((object)ExceptionCategory));
                    cmd.Parameters.AddWithValue("@Erlo_EventId", EventId);
                    cmd.Parameters.AddWithValue("@Erlo_Sync_Type", Sync_Type);
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();

                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unless ScreenOption contains "No", the full exception text is shown in a
                // blocking dialog. Otherwise the failure to log is dropped silently.
                if (!ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show(ex.ToString());
 			}

        }

        /// <summary>
        /// Writes an image byte array to a folder beside the entry assembly and returns the path
        /// relative to that folder. It returns an empty string when ImagePath is null or empty,
        /// when Image is null, or when the write throws. Example: ImagePath "C:\x\a.jpg", ImageType
        /// "Member" writes &lt;exe dir&gt;\Images\Member\a.jpg and returns "\Images\Member\a.jpg".
        /// </summary>
        private string SaveImages(string ImagePath,byte[] Image, string ImageType)
        {
            if (!string.IsNullOrEmpty(ImagePath))
            {
                var assembly = System.Reflection.Assembly.GetEntryAssembly();
                // The base folder comes from the entry assembly's location, not the current
                // working directory, so the result does not depend on how the process was started.
                var path = System.IO.Path.GetDirectoryName(assembly.Location);
                string sPathImages = path + @"\Images\" + ImageType;
                if (Image!=null)
                {
                    if (!string.IsNullOrEmpty(Image.ToString()))
                    {
                        // Only the file name part of ImagePath is kept, so images from different
                        // source folders that share a file name land on the same target file.
                        string sPath = sPathImages + @"\" + System.IO.Path.GetFileName(ImagePath);
                        if (ImageType == "Tenant")
                        {
                            // For Tenant images the file is written under the sibling folder
                            // "Tenant_BKP". The returned relative path still names the "Tenant"
                            // folder.
                            sPath = sPathImages + @"_BKP\" + System.IO.Path.GetFileName(ImagePath);
                        }
                        try
                        {
                            // An existing file is left as it is, not overwritten, and its path is
                            // still returned. If the target folder does not exist, FileStream
                            // throws and the method falls through to the final empty-string
                            // return.
                            if (!System.IO.File.Exists(sPath))
                            {
                                using (FileStream ms = new FileStream(sPath, FileMode.Create, FileAccess.Write))
                                {
                                    BinaryWriter bw = new BinaryWriter(ms);
                                    bw.Write(Image);
                                    bw.Close();
                                }
                            }
                            // The returned path always uses the ImageType folder name, even in the
                            // Tenant case where the bytes went to Tenant_BKP.
                            return "\\Images\\" + ImageType + @"\" + System.IO.Path.GetFileName(ImagePath);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            return string.Empty;
        }
 
        /// <summary>
        /// Reads every pending-push member enrollment row. The query does not filter by TenantId or
        /// MachineId; both are used only to fill the error-log entry if the read fails. Returns
        /// null when there are no rows.
        /// </summary>
        public List<Ac_MemberEnrollment> Ac_MemberEnrollment_ReadFromClient(int TenantId,int MachineId)
        {
            List<Ac_MemberEnrollment> MemberEnrollment = null;

            // The connection is created outside the try so that the finally block can close it
            // whichever way the try exits. If getOleDbConnection itself throws, nothing is logged.
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandText = "SELECT * FROM AC_MEMBERENROLLMENT WHERE Sync_Type ='Push'";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader rd = cmd.ExecuteReader();
                if ((rd != null && rd.HasRows))
                {
                    MemberEnrollment = new List<Ac_MemberEnrollment>();
                    while ((rd.Read()))
                    {
                        Ac_MemberEnrollment MemberEnrollmentDetails = new Ac_MemberEnrollment();
                        try
                        {
                            // Columns are looked up by name, so a renamed or dropped column throws
                            // IndexOutOfRangeException. That goes to the outer catch, which logs
                            // it and rethrows.
                            MemberEnrollmentDetails.MemberEnrollmentID = FFConversion.AssignLong(rd["MemberEnrollmentID"]);
                            MemberEnrollmentDetails.Tenantid = FFConversion.AssignInt(rd["Tenantid"]);
                            MemberEnrollmentDetails.MemberId = FFConversion.AssignInt(rd["MemberId"]);
                            MemberEnrollmentDetails.MemberName = FFConversion.AssignString(rd["MemberName"]);
                            MemberEnrollmentDetails.MemberImagePath = FFConversion.AssignString(rd["MemberImagePath"]);
                            MemberEnrollmentDetails.AuthGroupid = FFConversion.AssignShort(rd["AuthGroupid"]);
                            // Template columns can be DBNull. Casting DBNull straight to byte[]
                            // would throw InvalidCastException, so a null column becomes a null
                            // array instead.
                            if (!rd["Template"].Equals(DBNull.Value))
                                MemberEnrollmentDetails.Template = (byte[])rd["Template"];
                            else
                                MemberEnrollmentDetails.Template = null;
                            if (!rd["Template2"].Equals(DBNull.Value))
                                MemberEnrollmentDetails.Template2 = (byte[])rd["Template2"];
                            else
                                MemberEnrollmentDetails.Template2 = null;
                            if (!rd["Template3"].Equals(DBNull.Value))
                                MemberEnrollmentDetails.Template3 = (byte[])rd["Template3"];
                            else
                                MemberEnrollmentDetails.Template3 = null;
                            MemberEnrollmentDetails.RegistrationToTenantid = FFConversion.AssignInt(rd["RegistrationToTenantid"]);
                            MemberEnrollmentDetails.MemberEnrollmentKey = FFConversion.AssignString(rd["MemberEnrollmentKey"]);
                            // The name lookup tries a case-sensitive match first and then falls
                            // back to a case-insensitive one, which is why differently cased names
                            // such as "Registrationdatetime" still resolve.
                            MemberEnrollmentDetails.RegistrationDateTime = FFConversion.AssignDateTime(rd["Registrationdatetime"]);
                            MemberEnrollmentDetails.AnniversaryDate = FFConversion.AssignDateTime(rd["AnniversaryDate"]);
                            MemberEnrollmentDetails.createdby = FFConversion.AssignInt(rd["createdby"]);
                            MemberEnrollmentDetails.updatedby = FFConversion.AssignInt(rd["updatedby"]);
                            MemberEnrollmentDetails.createddate = FFConversion.AssignDateTime(rd["createddate"]);
                            MemberEnrollmentDetails.updateddate = FFConversion.AssignDateTime(rd["updateddate"]);                           
                            MemberEnrollmentDetails.MachineId = FFConversion.AssignInt(rd["MachineId"]);
                            MemberEnrollmentDetails.MemberEnrollmentKey_new = FFConversion.AssignString(rd["MemberEnrollmentKey_new"]);
                            MemberEnrollmentDetails.MemberType = FFConversion.AssignString(rd["MemberType"]);
                            MemberEnrollmentDetails.BirthDate = FFConversion.AssignDateTime(rd["BirthDate"]);
                            MemberEnrollmentDetails.ClientRepName = FFConversion.AssignString(rd["ClientRepName"]);
                            MemberEnrollmentDetails.ClientRepId = FFConversion.AssignInt(rd["ClientRepId"]);
                            MemberEnrollmentDetails.ReferredByName = FFConversion.AssignString(rd["ReferredByName"]);
                            MemberEnrollmentDetails.ReferredById = FFConversion.AssignInt(rd["ReferredById"]);
                            MemberEnrollmentDetails.OfficeTelNo = FFConversion.AssignString(rd["OfficeTelno"]);
                            MemberEnrollmentDetails.HomeNo = FFConversion.AssignString(rd["HomeNo"]);
                            MemberEnrollmentDetails.MobileNo = FFConversion.AssignString(rd["MobileNo"]);
                            MemberEnrollmentDetails.SecondMobileNo = FFConversion.AssignString(rd["SecondMobileNo"]);
                            MemberEnrollmentDetails.SecondLandLineNo = FFConversion.AssignString(rd["SecondLandlineNo"]);
                            MemberEnrollmentDetails.Email = FFConversion.AssignString(rd["Email"]);
                            MemberEnrollmentDetails.PersonalizedMessage = FFConversion.AssignString(rd["PersonalizedMessage"]);
                            MemberEnrollmentDetails.MedicalAlert = FFConversion.AssignString(rd["MedicalAlert"]);
                            MemberEnrollmentDetails.GeneralInfo = FFConversion.AssignString(rd["GeneralInfo"]);
                            MemberEnrollmentDetails.Gender = FFConversion.AssignString(rd["Gender"]);
                            MemberEnrollmentDetails.Balance_Due = FFConversion.AssignDouble(rd["Balance_Due"]);
                            MemberEnrollmentDetails.EventId = FFConversion.AssignLong(rd["EventId"]);
                            MemberEnrollmentDetails.Meco_Status = FFConversion.AssignString(rd["Meco_Status"]);
                            MemberEnrollment.Add(MemberEnrollmentDetails);
                        }
                        catch (Exception ex)
                        {
                            // Any mapping error leaves the partly built list behind and is passed
                            // to the outer catch, so one bad row fails the whole read.
                            throw ex;
                        }
                    }
                    // The reader is closed explicitly only when rows were found. Otherwise it is
                    // released when the connection is closed in finally.
                    rd.Close();
                }
            }
            catch (Exception ex)
            {
                // The method name is stored as the exception category and "Push" as the sync type,
                // with event id 0. The exception is then rethrown, so the caller still sees the
                // failure after it has been logged.
                InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, "Ac_MemberEnrollment_ReadFromClient", 0, "Push");
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return MemberEnrollment;
        }       

        /// <summary>
        /// Reads all pending-push rows from Ac_AccessVerificationCustomer, with no tenant or
        /// machine filter. It follows the same null-when-empty and log-then-rethrow pattern as the
        /// enrollment read.
        /// </summary>
        public List<Ac_AccessVerification> Ac_AccessVerification_ReadFromClient(int TenantId, int MachineId)
        {
            List<Ac_AccessVerification> AccessVerification = null;
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandText = "SELECT * FROM Ac_AccessVerificationCustomer WHERE Sync_Type ='Push'";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader rd = cmd.ExecuteReader();
                if ((rd != null && rd.HasRows))
                {
                    AccessVerification = new List<Ac_AccessVerification>();
                    while ((rd.Read()))
                    {
                        Ac_AccessVerification AccessVerificationDetails = new Ac_AccessVerification();
                        // The column is AccessVerificationCustomerId, while the property it fills
                        // is spelled AccessVerficationCustomerId.
                        AccessVerificationDetails.AccessVerficationCustomerId = FFConversion.AssignLong(rd["AccessVerificationCustomerId"]);
                        AccessVerificationDetails.Tenantid = FFConversion.AssignInt(rd["TenantId"]);
                        AccessVerificationDetails.CompanyId = FFConversion.AssignInt(rd["CompanyId"]);
                        AccessVerificationDetails.MemberID = FFConversion.AssignInt(rd["MemberID"]);
                        AccessVerificationDetails.MemberName = FFConversion.AssignString(rd["MemberName"]);
                        AccessVerificationDetails.ProductId = FFConversion.AssignInt(rd["ProductId"]);
                        AccessVerificationDetails.ProductName = FFConversion.AssignString(rd["ProductName"]);
                        AccessVerificationDetails.ValidFrom = FFConversion.AssignDateTime(rd["ValidFrom"]);
                        AccessVerificationDetails.ValidTo = FFConversion.AssignDateTime(rd["ValidTo"]);
                        AccessVerificationDetails.ProductType = FFConversion.AssignInt(rd["ProductType"]);
                        AccessVerificationDetails.Status = FFConversion.AssignString(rd["Status"]);
                        AccessVerificationDetails.MemberProductInfoId = FFConversion.AssignInt(rd["MemberProductInfoId"]);
                        AccessVerificationDetails.CreatedDate = FFConversion.AssignDateTime(rd["CreatedDate"]);
                        AccessVerificationDetails.Updateddate = FFConversion.AssignDateTime(rd["UpdatedDate"]);
                        // The five TimingFrom/TimingsTo pairs are copied as strings, not parsed,
                        // so any time format in the table passes through unchanged.
                        AccessVerificationDetails.TimingFrom1 = FFConversion.AssignString(rd["TimingFrom1"]);
                        AccessVerificationDetails.TimingsTo1 = FFConversion.AssignString(rd["TimingsTo1"]);
                        AccessVerificationDetails.TimingFrom2 = FFConversion.AssignString(rd["TimingFrom2"]);
                        AccessVerificationDetails.TimingsTo2 = FFConversion.AssignString(rd["TimingsTo2"]);
                        AccessVerificationDetails.TimingFrom3 = FFConversion.AssignString(rd["TimingFrom3"]);
                        AccessVerificationDetails.TimingsTo3 = FFConversion.AssignString(rd["TimingsTo3"]);
                        AccessVerificationDetails.TimingFrom4 = FFConversion.AssignString(rd["TimingFrom4"]);
                        AccessVerificationDetails.TimingsTo4 = FFConversion.AssignString(rd["TimingsTo4"]);
                        AccessVerificationDetails.TimingFrom5 = FFConversion.AssignString(rd["TimingFrom5"]);
                        AccessVerificationDetails.TimingsTo5 = FFConversion.AssignString(rd["TimingsTo5"]);
                        AccessVerificationDetails.UseableDays = FFConversion.AssignInt(rd["UseableDays"]);
                        AccessVerificationDetails.UsedDays = FFConversion.AssignInt(rd["UsedDays"]);
                        AccessVerificationDetails.ReciprocityUsableDays = FFConversion.AssignInt(rd["ReciprocityUsableDays"]);
                        AccessVerificationDetails.ReciprocityUsedDays = FFConversion.AssignInt(rd["ReciprocityUsedDays"]);
                        AccessVerificationDetails.SessionDuration = FFConversion.AssignInt(rd["SessionDuration"]);
                        AccessVerificationDetails.NoOfSessions = FFConversion.AssignInt(rd["NoOfSessions"]);
                        AccessVerificationDetails.SessionOwnerId = FFConversion.AssignInt(rd["SessionOwnerId"]);
                        AccessVerificationDetails.SessionOwnerName = FFConversion.AssignString(rd["SessionOwnerName"]);
                        AccessVerificationDetails.EventId = FFConversion.AssignLong(rd["EventId"]);
                        AccessVerificationDetails.Max_Freezing_day = FFConversion.AssignInt(rd["Max_Freezing_day"]);
                        AccessVerificationDetails.Min_Freezing_day = FFConversion.AssignInt(rd["Min_Freezing_day"]);
                        AccessVerification.Add(AccessVerificationDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged under this method's name and then rethrown; any rows mapped
                // before the failure are discarded.
                InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, "Ac_AccessVerification_ReadFromClient", 0, "Push");
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return AccessVerification;
        }

        /// <summary>
        /// Reads all pending-push rows from MemberProduct_Freeze, with no tenant or machine filter.
        /// It returns null when there are none and logs then rethrows on failure.
        /// </summary>
        public List<MemberProduct_Freeze> Ac_MemberProduct_Freeze_ReadFromClient(int TenantId, int MachineId)
        {
            List<MemberProduct_Freeze> MemberFreeze = null;
            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandText = "SELECT * FROM MemberProduct_Freeze WHERE Sync_Type ='Push'";
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader rd = cmd.ExecuteReader();
                if ((rd != null && rd.HasRows))
                {
                    MemberFreeze = new List<MemberProduct_Freeze>();
                    while ((rd.Read()))
                    {
                        MemberProduct_Freeze MemberFreezeDetails = new MemberProduct_Freeze();
                        MemberFreezeDetails.Id = FFConversion.AssignInt(rd["Id"]);
                        MemberFreezeDetails.CustomerId = FFConversion.AssignInt(rd["CustomerId"]);
                        MemberFreezeDetails.ProductId = FFConversion.AssignInt(rd["ProductId"]);
                        MemberFreezeDetails.FreezFromDate = FFConversion.AssignDateTime(rd["FreezFromDate"]);
                        MemberFreezeDetails.FreezToDate = FFConversion.AssignDateTime(rd["FreezToDate"]);
                        MemberFreezeDetails.UpdatedBy = FFConversion.AssignInt(rd["UpdatedBy"]);
                        MemberFreezeDetails.Updateddate = FFConversion.AssignDateTime(rd["Updateddate"]);
                        MemberFreezeDetails.PackageId = FFConversion.AssignInt(rd["PackageId"]);
                        MemberFreezeDetails.CampaginId = FFConversion.AssignInt(rd["CampaginId"]);
                        MemberFreezeDetails.tenantId = FFConversion.AssignInt(rd["tenantId"]);
                        MemberFreezeDetails.Status = FFConversion.AssignString(rd["Status"]);
                        MemberFreezeDetails.Comments = FFConversion.AssignString(rd["Comments"]);
                        // GroupPaymentId is read as a string, not a number, unlike the other id
                        // columns here.
                        MemberFreezeDetails.GroupPaymentId = FFConversion.AssignString(rd["GroupPaymentId"]);
                        MemberFreezeDetails.MemberProductInfoId = FFConversion.AssignInt(rd["MemberProductInfoId"]);
                        // Both a Comments column and a separate Comment column are read, each into
                        // its own property.
                        MemberFreezeDetails.Comment = FFConversion.AssignString(rd["Comment"]);
                        MemberFreezeDetails.EventId = FFConversion.AssignLong(rd["EventId"]);
                        MemberFreeze.Add(MemberFreezeDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with this method's name as its category and then rethrown to
                // the caller.
                InsertErrorlog(ex.ToString(), MachineId, ApplicationVariables.ServerDateTime, TenantId, ApplicationVariables.AssemblyVersion, "Ac_MemberProduct_Freeze_ReadFromClient", 0, "Push");
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return MemberFreeze;
        }   
      

        /// <summary>
        /// Reads pending-push member access timestamps for one tenant and machine. Unlike the
        /// readers above, a failure is swallowed: the caller gets whatever was added before the
        /// error, or null, and cannot tell a failure from an empty result.
        /// </summary>
        public List<Ac_MemberTimeStamp> Ac_MemberTimeStamp_ReadFromClient(int TenantId, int MachineId)
        {
            List<Ac_MemberTimeStamp> MemberTimeStamp = null;

            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                // The two parameters below are bound by position, so TenantId must be added before
                // MachineId to match the placeholder order.
                cmd.CommandText = "SELECT * FROM AC_MEMBERTIMESTAMP WHERE TimeStampTenantId = @TimeStampTenantId AND MACHINEID = @MachineId AND Sync_Type ='Push'";
                cmd.Parameters.AddWithValue("@TimeStampTenantId", TenantId);
                cmd.Parameters.AddWithValue("@MachineId", MachineId);
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader rd = cmd.ExecuteReader();
                if ((rd != null && rd.HasRows))
                {
                    MemberTimeStamp = new List<Ac_MemberTimeStamp>();
                    while ((rd.Read()))
                    {
                        Ac_MemberTimeStamp MemberTimeStampDetails = new Ac_MemberTimeStamp();
                        MemberTimeStampDetails.MemberTimeStampID = FFConversion.AssignLong(rd["MemberTimeStampID"]);
                        MemberTimeStampDetails.TimeStampTenantid = FFConversion.AssignInt(rd["TimeStampTenantid"]);
                        MemberTimeStampDetails.MemberTenantId = FFConversion.AssignInt(rd["MemberTenantId"]);
                        MemberTimeStampDetails.MemberID = FFConversion.AssignInt(rd["MemberID"]);
                        MemberTimeStampDetails.AuthMachineType = FFConversion.AssignInt(rd["AuthMachineType"]);
                        MemberTimeStampDetails.ProductType = FFConversion.AssignInt(rd["ProductType"]);
                        MemberTimeStampDetails.ProductID = FFConversion.AssignInt(rd["ProductID"]);
                        // AccessStatus, In and Out are turned into bools by
                        // FFConversion.AssignBool.
                        MemberTimeStampDetails.AccessStatus = FFConversion.AssignBool(rd["AccessStatus"]);
                        MemberTimeStampDetails.MemberProductInfoid = FFConversion.AssignInt(rd["MemberProductInfoid"]);
                        // The column is AccessVerificationId, while the property it fills is
                        // spelled AccessVerficationId.
                        MemberTimeStampDetails.AccessVerficationId = FFConversion.AssignInt(rd["AccessVerificationId"]);
                        MemberTimeStampDetails.AccessStatusReason = FFConversion.AssignString(rd["AccessStatusReason"]);
                        MemberTimeStampDetails.TimeStamp = FFConversion.AssignDateTime(rd["TimeStamp"]);
                        MemberTimeStampDetails.In = FFConversion.AssignBool(rd["In"]);
                        MemberTimeStampDetails.Out = FFConversion.AssignBool(rd["Out"]);
                        MemberTimeStampDetails.Createddate = FFConversion.AssignDateTime(rd["Createddate"]);
                        MemberTimeStampDetails.MachineId = FFConversion.AssignInt(rd["MachineId"]);
                        MemberTimeStampDetails.EventId = FFConversion.AssignLong(rd["EventId"]);
                        MemberTimeStampDetails.MachineTime = FFConversion.AssignDateTime(rd["MachineTime"]);
                        MemberTimeStampDetails.ServerTime = FFConversion.AssignDateTime(rd["ServerTime"]);
                        MemberTimeStampDetails.TimeType = FFConversion.AssignString(rd["TimeType"]);
                        MemberTimeStampDetails.MachineTimeVerifiedby = FFConversion.AssignInt(rd["MachineTimeVerifiedby"]);
                        MemberTimeStampDetails.VerifiedTime = FFConversion.AssignDateTime(rd["VerifiedTime"]);
                        MemberTimeStampDetails.VerifiedComments = FFConversion.AssignString(rd["VerifiedComments"]);
                        MemberTimeStamp.Add(MemberTimeStampDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                // The connection is closed in all cases, including the swallowed-exception path.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return MemberTimeStamp;
        }
      
        /// <summary>
        /// Returns denied access entries for one tenant and machine that still need an instant
        /// intimation. An entry qualifies when it is waiting to push or has failed to send before,
        /// provided it is not yet marked as sent and AccessStatus is 0. Failures are swallowed,
        /// giving null or a partial list.
        /// </summary>
        public List<InstantIntimationSent> Ac_Get_InstantIntimation_ReadFromClient(int TenantId,int MachineId)
        {
            List<InstantIntimationSent> objInstantIntimationSent = null;

            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                // The OR is in parentheses so that both the "not yet sent" and the "denied"
                // conditions apply to either case. The order of the tenant and machine parameters
                // must match the order of their placeholders.
                cmd.CommandText = "SELECT MTS.MemberTimeStampId,MTS.MemberTenantId,MTS.MemberId,MTS.AccessStatusReason,MTS.TimeStamp FROM AC_MEMBERTIMESTAMP MTS WHERE MTS.TimeStampTenantId = @TimeStampTenantId AND MTS.MACHINEID = @MachineId AND (MTS.Sync_Type ='Push' OR MTS.IsErrorInSending = 1) AND MTS.IsInstantIntimationSent = 0 AND MTS.AccessStatus = 0";
                cmd.Parameters.AddWithValue("@TimeStampTenantId", TenantId);
                cmd.Parameters.AddWithValue("@MachineId", MachineId);
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader rd = cmd.ExecuteReader();
                if ((rd != null && rd.HasRows))
                {
                    objInstantIntimationSent = new List<InstantIntimationSent>();
                    while ((rd.Read()))
                    {
                        InstantIntimationSent objInstantIntimationSentDetails = new InstantIntimationSent();
                        // The timestamp row id is carried in InstantIntimationSentId, so the
                        // caller can pass it back to IsCheckOrIsError_InstantSent to flag the same
                        // rows.
                        objInstantIntimationSentDetails.InstantIntimationSentId = FFConversion.AssignLong(rd["MemberTimeStampId"]);
                        // Tenant and member ids are converted to strings to fit the
                        // InstantIntimationSent type. ProductType is not selected by the query and
                        // is set to an empty string.
                        objInstantIntimationSentDetails.TenantID = FFConversion.AssignString(rd["MemberTenantId"]);
                        objInstantIntimationSentDetails.MemberID = FFConversion.AssignString(rd["MemberID"]);
                        objInstantIntimationSentDetails.ProductType = "";
                        objInstantIntimationSentDetails.DeniedReason = FFConversion.AssignString(rd["AccessStatusReason"]);
                        objInstantIntimationSentDetails.SyncDate = FFConversion.AssignDateTime(rd["TimeStamp"]);
                        objInstantIntimationSent.Add(objInstantIntimationSentDetails);
                    }
                }
            }
            catch (Exception ex)
            {                
               
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return objInstantIntimationSent;
        }

        /// <summary>
        /// Flags member timestamp rows after an intimation attempt. An empty Message marks the ids
        /// in MemberTimeStampIds as sent. Any other Message is itself parsed as the id list and
        /// those rows get IsErrorInSending = 1, while MemberTimeStampIds is ignored. A null Message
        /// takes the error branch. There is no try/catch, so database errors reach the caller.
        /// </summary>
        public void IsCheckOrIsError_InstantSent(string Message, string MemberTimeStampIds)
        {
            using (OleDbConnection conn = getOleDbConnection())
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                cmd.Connection = conn;
                if (Message == "")
                {
                    // AddIdParameters both adds the id parameters to cmd and returns the matching
                    // "?" list, so it must be called on this same command before it runs.
                    cmd.CommandText = "Update Ac_MemberTimeStamp set IsInstantIntimationSent = 1 where MemberTimeStampId In (" + AddIdParameters(cmd, MemberTimeStampIds) + ")";
                }
                else
                {
                    // In this branch the ids come from Message. A message with no parsable number
                    // yields an empty IN list.
                    cmd.CommandText = "update Ac_MemberTimeStamp set IsErrorInSending = 1 where MemberTimeStampId In (" + AddIdParameters(cmd, Message) + ")";
                }
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();

                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                } 
            }
        }

        private static string AddIdParameters(OleDbCommand cmd, string ids)
        {
            List<string> placeholders = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long id;
                // Surrounding spaces and single quotes are removed before parsing, so both quoted
                // and bare ids are accepted. Only values that parse as long become parameters.
                if (long.TryParse(part.Trim().Trim('\''), out id))
                {
                    placeholders.Add("?");
                    // The provider binds by position, so these names are only labels. The
                    // count-based suffix keeps each name distinct.
                    cmd.Parameters.AddWithValue("@Id" + placeholders.Count, id);
                }
            }
            return string.Join(",", placeholders.ToArray());
        }

        /// <summary>
        /// Reads pending-push user access timestamps for one tenant and machine. It returns null
        /// when there are none. On failure it rethrows without writing to the error log.
        /// </summary>
        public List<Ac_UserTimeStamp> Ac_UserTimeStamp_ReadFromClient(int TenantId, int MachineId)
        {
            List<Ac_UserTimeStamp> UserTimeStamp = null;

            OleDbConnection conn = getOleDbConnection();
            try
            {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand();
                // The tenant and machine values are bound by position, so they are added in the
                // same order as their placeholders.
                cmd.CommandText = "SELECT * FROM AC_UserTIMESTAMP WHERE TimeStampTenantid = @TimeStampTenantid AND MACHINEID = @MachineId AND Sync_Type ='Push'";
                cmd.Parameters.AddWithValue("@TimeStampTenantid", TenantId);
                cmd.Parameters.AddWithValue("@MachineId", MachineId);
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                OleDbDataReader rd = cmd.ExecuteReader();
                if ((rd != null && rd.HasRows))
                {
                    UserTimeStamp = new List<Ac_UserTimeStamp>();
                    while ((rd.Read()))
                    {
                        Ac_UserTimeStamp UserTimeStampDetails = new Ac_UserTimeStamp();
                        UserTimeStampDetails.UserTimeStampId = FFConversion.AssignLong(rd["UserTimeStampId"]);
                        UserTimeStampDetails.TimeStampTenantid = FFConversion.AssignInt(rd["TimeStampTenantid"]);
                        UserTimeStampDetails.UserTenantId = FFConversion.AssignInt(rd["UserTenantId"]);
                        UserTimeStampDetails.UserId = FFConversion.AssignInt(rd["UserId"]);
                        UserTimeStampDetails.AuthMachineType = FFConversion.AssignInt(rd["AuthMachineType"]);
                        // AccessStatus, In and Out are turned into bools by
                        // FFConversion.AssignBool, the same as in the member timestamp read.
                        UserTimeStampDetails.AccessStatus = FFConversion.AssignBool(rd["AccessStatus"]);
                        UserTimeStampDetails.AccessStatusReason = FFConversion.AssignString(rd["AccessStatusReason"]);
                        UserTimeStampDetails.TimeStamp = FFConversion.AssignDateTime(rd["TimeStamp"]);
                        UserTimeStampDetails.In = FFConversion.AssignBool(rd["In"]);
                        UserTimeStampDetails.Out = FFConversion.AssignBool(rd["Out"]);
                        UserTimeStampDetails.Createddate = FFConversion.AssignDateTime(rd["Createddate"]);
                        UserTimeStampDetails.MachineId = FFConversion.AssignInt(rd["MachineId"]);
                        UserTimeStampDetails.EventId = FFConversion.AssignLong(rd["EventId"]);
                        UserTimeStampDetails.MachineTime = FFConversion.AssignDateTime(rd["MachineTime"]);
                        UserTimeStampDetails.ServerTime = FFConversion.AssignDateTime(rd["ServerTime"]);
                        UserTimeStampDetails.TimeType = FFConversion.AssignString(rd["TimeType"]);
                        UserTimeStampDetails.MachineTimeVerifiedby = FFConversion.AssignInt(rd["MachineTimeVerifiedby"]);
                        UserTimeStampDetails.VerifiedTime = FFConversion.AssignDateTime(rd["VerifiedTime"]);
                        UserTimeStampDetails.VerifiedComments = FFConversion.AssignString(rd["VerifiedComments"]);
                        UserTimeStamp.Add(UserTimeStampDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other logged readers, this catch rethrows straight away, so no
                // Ac_ErrorLog row is written for user timestamp failures.
                throw ex;
            }
            finally
            {
                // The finally block closes and disposes the connection whether the read succeeded
                // or threw.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return UserTimeStamp;
        }



    }
}
