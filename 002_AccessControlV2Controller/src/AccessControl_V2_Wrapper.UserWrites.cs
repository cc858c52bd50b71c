/*
 * Copies user and schedule records into the local OleDb tables AC_Users and Schedule with
 * Access-style SQL. Each record is written as an upsert: a lookup by key chooses between an UPDATE
 * of the stored row and an INSERT of a new one. Ac_Users_WritetoClient opens its own connection,
 * stamps every user in a batch with one new event number, and commits all writes in a single
 * transaction. WriteSchedule instead runs on a connection and transaction the caller already
 * opened and does not commit; after each write it reads back the client row's autonumber so the
 * caller can link server schedule ids to client ones. Both methods bind parameters by position, so
 * each parameter list must follow its SQL's placeholder order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using AccessControl_V2_Controller.AccessControlService;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Write Users to client table
        /// </summary>
        /// <param name="oList"></param>
        /// <returns></returns>
        public int Ac_Users_WritetoClient(List<AC_Users> oList)
        {
            // Counts executed writes, inserts and updates alike, and becomes the method's return
            // value; for a null or empty list it stays 0.
            int returncount = 0;
            int insertcount = 0;
            AC_Users userobj = new AC_Users();
            try
            {
                // This method owns the connection and opens it here; the using block disposes it
                // even when a write throws.
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();

                    // One command object is reused for the event-number query, every existence
                    // check and every write. Its parameters are cleared before each reuse because
                    // OleDb binds them by position, so leftovers from the previous statement would
                    // shift every value.
                    OleDbCommand cmd = new OleDbCommand();

                    string eventId = "";
                    // All reads and writes for the batch run in this transaction, and Commit is
                    // reached only after the last item. A failure on any item therefore stores
                    // none of the batch, because disposing an uncommitted OleDbTransaction rolls
                    // it back.
                    using (OleDbTransaction tnx = conn.BeginTransaction())
                    {
                        // A null list skips every query, so the empty transaction is committed and
                        // 0 is returned.
                        if (oList != null)
                        {
                            // Computes the next event number as the current maximum plus one;
                            // iif/isnull turns the NULL that max yields on an empty table into 0.
                            // Example: an empty table gives 1, and a highest eventid of 41 gives
                            // 42. The value is read once per call, so every user written in this
                            // batch, whether updated or inserted, carries the same number.
                            cmd.CommandText = "select iif(isnull(max(eventid)),0,max(eventid)) +1 as maxeventid from ac_users";
                            cmd.CommandType = System.Data.CommandType.Text;
                            cmd.Connection = conn;
                            cmd.Transaction = tnx;
                            // The aggregate yields a single row, and the loop keeps its value as a
                            // string. The reader is closed before the command is reused, because
                            // OleDb will not execute another statement on the connection while a
                            // reader is open.
                            OleDbDataReader oRs = cmd.ExecuteReader();
                            if (oRs.HasRows)
                            {
                                while (oRs.Read())
                                {
                                    eventId = Convert.ToString(oRs["maxeventid"]);
                                }
                                oRs.Close();
                                oRs.Dispose();
                            }
                            // Each item is an upsert: a lookup by UserId decides between UPDATE
                            // and INSERT, and either path counts as one write.
                            foreach (var item in oList)
                            {
                                cmd.Parameters.Clear();
                                // The lookup only needs to know whether a row exists. Its reader
                                // stays open until just before the write executes.
                                cmd.CommandText = "SELECT TOP 1 * FROM AC_Users WHERE UserID = @Userid";
                                cmd.Parameters.AddWithValue("@UserID", item.UserId);
                                cmd.CommandType = System.Data.CommandType.Text;
                                cmd.Connection = conn;
                                cmd.Transaction = tnx;
                                OleDbDataReader oDr = cmd.ExecuteReader();
                                // Drops the lookup's UserId parameter so the write's parameter
                                // list starts at the first placeholder.
                                cmd.Parameters.Clear();

                                // SaveImages runs for every item before the branch, and its result
                                // replaces EmployeeImagePath on the caller's own object. Both the
                                // UPDATE and the INSERT store the returned path, and the caller
                                // sees that value after the call.
                                item.EmployeeImagePath = SaveImages(item.EmployeeImagePath, item.EmployeeImage, "Employee");

                                // An existing row is overwritten in full: every column except
                                // UserId is set from the item, and Eventid is replaced by this
                                // batch's number.
                                if (oDr.HasRows)
                                {
                                    cmd.CommandText =
                                        "UPDATE Ac_users " +
                                        " SET CompanyId=@CompanyId, TenantId=@TenantId, FirstName=@FirstName,LastName=@LastName,UserName=@UserName," +
                                        "Logon=@Logon,EmailId=@EmailId,Status=@Status,Role=@Role,Department=@Department," +
                                        "Designation=@Designation,MobileNo=@MobileNo,MobileCountryCode=@MobileCountryCode,DefaultLanguage=@DefaultLanguage,BirthDate=@BirthDate," +
                                        "Template=@Template,Template2=@Template2,Template3=@Template3,EmployeeEnrollmentKey=@EmployeeEnrollmentKey,TemplateUpdatedby=@TemplateUpdatedby," +
                                        "TemplateUpdatedby2=@TemplateUpdatedby2,TemplateUpdatedby3=@TemplateUpdatedby3,TemplateUpdateddate=@TemplateUpdateddate,TemplateUpdateddate2=@TemplateUpdateddate2,TemplateUpdateddate3=@TemplateUpdateddate3,EmployeeImagePath=@EmployeeImagePath," +
                                        "AuthGroupid=@AuthGroupid,RegistrationToTenantid=@RegistrationToTenantid,EmployeeEnrollmentKey_new=@EmployeeEnrollmentKey_new,Privilege=@Privilege,MachineId=@MachineId," +
                                        "Createdby=@Createdby,Updatedby=@Updatedby,Createddate=@Createddate,Updateddate=@Updateddate,TemplateClearedBy=@TemplateClearedBy,TemplateClearedDate=@TemplateClearedDate," +
                                        "Eventid=@Eventid,AccessTemplateRights=@AccessTemplateRights,Sync_Type=@Sync_Type,shiftId=@shiftId,shiftName=@shiftName,subShiftID=@subShiftID,subShiftName=@subShiftName,[password]=@password,CardNumber=@CardNumber " +
                                        " where Userid = @UserId";

                                    // Parameters are added in exactly the order their placeholders
                                    // appear in the UPDATE, ending with @UserId for the WHERE
                                    // clause. OleDb ignores the names when binding, so adding or
                                    // moving a column here requires the same move in the SQL.
                                    cmd.Parameters.AddWithValue("@CompanyId", item.CompanyId);
                                    cmd.Parameters.AddWithValue("@TenantId", item.TenantId);
                                    // Null text values become empty strings, so these name columns
                                    // are not written as NULL on update.
                                    cmd.Parameters.AddWithValue("@FirstName", Convert.ToString(item.FirstName) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@LastName", Convert.ToString(item.LastName) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@UserName", Convert.ToString(item.UserName) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@Logon", item.Logon);
                                    cmd.Parameters.AddWithValue("@EmailId", item.Emailid);
                                    cmd.Parameters.AddWithValue("@Status", item.Status);
                                    cmd.Parameters.AddWithValue("@Role", item.Role);
                                    cmd.Parameters.AddWithValue("@Department", Convert.ToString(item.Department) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@Designation", Convert.ToString(item.Designation) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@MobileNo", item.MobileNo);
                                    cmd.Parameters.AddWithValue("@MobileCountryCode", item.MobileCountryCode);
                                    cmd.Parameters.AddWithValue("@DefaultLanguage", item.DefaultLanguage);
                                    // A nullable value without a value is passed as DBNull.Value,
                                    // which stores a database NULL; a parameter holding plain null
                                    // is treated as not supplied.
                                    if (item.Birthdate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@Birthdate", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Birthdate", item.Birthdate);
                                    // The three templates are checked the same way, so a missing
                                    // template is stored as NULL.
                                    if (item.Template == null)
                                        cmd.Parameters.AddWithValue("@Template", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Template", item.Template);
                                    if (item.Template2 == null)
                                        cmd.Parameters.AddWithValue("@Template2", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Template2", item.Template2);
                                    if (item.Template3 == null)
                                        cmd.Parameters.AddWithValue("@Template3", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Template3", item.Template3);
                                    cmd.Parameters.AddWithValue("@EmployeeEnrollmentKey", item.EmployeeEnrollmentKey);
                                    cmd.Parameters.AddWithValue("@TemplateUpdatedby", item.TemplateUpdatedby);
                                    cmd.Parameters.AddWithValue("@TemplateUpdatedby2", item.TemplateUpdatedby2);
                                    cmd.Parameters.AddWithValue("@TemplateUpdatedby3", item.TemplateUpdatedby3);

                                    // Each of the three template update dates is stored as NULL
                                    // when unset; the same pattern follows for the created,
                                    // updated and cleared dates.
                                    if (item.TemplateUpdateddate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateUpdateddate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateUpdateddate", item.TemplateUpdateddate);

                                    if (item.TemplateUpdateddate2.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateUpdateddate2", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateUpdateddate2", item.TemplateUpdateddate2);

                                    if (item.TemplateUpdateddate3.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateUpdateddate3", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateUpdateddate3", item.TemplateUpdateddate3);

                                    cmd.Parameters.AddWithValue("@EmployeeImagePath", item.EmployeeImagePath);
                                    cmd.Parameters.AddWithValue("@AuthGroupid", item.AuthGroupid);
                                    cmd.Parameters.AddWithValue("@RegistrationToTenantid", item.RegistrationToTenantid);
                                    cmd.Parameters.AddWithValue("@EmployeeEnrollmentKey_new", item.EmployeeEnrollmentKey_new);
                                    cmd.Parameters.AddWithValue("@Privilege", item.Privilege);
                                    cmd.Parameters.AddWithValue("@MachineId", item.MachineId);
                                    cmd.Parameters.AddWithValue("@Createdby", item.Createdby);
                                    cmd.Parameters.AddWithValue("@Updatedby", item.Updatedby);

                                    if (item.Createddate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@Createddate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@Createddate", item.Createddate);

                                    if (item.Updateddate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@Updateddate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@Updateddate", item.Updateddate);
                                    cmd.Parameters.AddWithValue("@TemplateClearedBy", item.TemplateClearedBy);

                                    if (item.TemplateClearedDate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateClearedDate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateClearedDate", item.TemplateClearedDate);
                                    // Writes the batch event number computed once at the start, so
                                    // rows that are updated are also marked with the current
                                    // batch.
                                    cmd.Parameters.AddWithValue("@Eventid", eventId);
                                    cmd.Parameters.AddWithValue("@AccessTemplateRights", item.AccessTemplateRights);
                                    cmd.Parameters.AddWithValue("@Sync_type", item.Sync_Type);
                                    cmd.Parameters.AddWithValue("@shiftId", item.shiftId);
                                    cmd.Parameters.AddWithValue("@shiftName", item.shiftName);
                                    cmd.Parameters.AddWithValue("@subShiftID", item.subShiftID);
                                    cmd.Parameters.AddWithValue("@subShiftName", item.subShiftName);
                                    cmd.Parameters.AddWithValue("@password", item.password);
                                    cmd.Parameters.AddWithValue("@CardNumber", item.cardnumber);
                                    // Comes last because the WHERE placeholder follows all of the
                                    // SET placeholders.
                                    cmd.Parameters.AddWithValue("@UserId", item.UserId);

                                }
                                else
                                {
                                    userobj = item;
                                    // The INSERT lists UserId first and eventid last, so its
                                    // parameter order differs from the UPDATE's; the parameters
                                    // below follow this column list exactly.
                                    cmd.CommandText =
                                        "insert into Ac_users(UserId,CompanyId,TenantId,FirstName,LastName, UserName,Logon,EmailId,Status,Role,Department,Designation,MobileNo,MobileCountryCode,DefaultLanguage,BirthDate,Template,Template2,Template3,EmployeeEnrollmentKey," +
                                                             "TemplateUpdatedby,TemplateUpdatedby2,TemplateUpdatedby3,TemplateUpdateddate,TemplateUpdateddate2,TemplateUpdateddate3,EmployeeImagePath,AuthGroupid,RegistrationToTenantid,EmployeeEnrollmentKey_new,Privilege,MachineId,Createdby,Updatedby,Createddate,Updateddate,TemplateClearedBy,TemplateClearedDate,AccessTemplateRights,Sync_type,shiftId,shiftName,subShiftID,subShiftName,[password],CardNumber,eventid)" +
                                        "VALUES(@UserId,@CompanyId,@TenantId,@FirstName,@LastName, @UserName,@Logon,@EmailId,@Status,@Role,@Department,@Designation,@MobileNo,@MobileCountryCode,@DefaultLanguage,@BirthDate,@Template,@Template2,@Template3,@EmployeeEnrollmentKey," +
                                                "@TemplateUpdatedby,@TemplateUpdatedby2,@TemplateUpdatedby3,@TemplateUpdateddate,@TemplateUpdateddate2,@TemplateUpdateddate3,@EmployeeImagePath,@AuthGroupid,@RegistrationToTenantid,@EmployeeEnrollmentKey_new,@Privilege,@MachineId,@Createdby,@Updatedby,@Createddate,@Updateddate,@TemplateClearedBy,@TemplateClearedDate,@AccessTemplateRights,@Sync_type,@shiftId,@shiftName,@subShiftID,@subShiftName,@password,@CardNumber,@eventid)";

                                    // UserId leads here to match the first column of the INSERT.
                                    cmd.Parameters.AddWithValue("@UserId", item.UserId);
                                    cmd.Parameters.AddWithValue("@CompanyId", item.CompanyId);
                                    cmd.Parameters.AddWithValue("@TenantId", item.TenantId);
                                    cmd.Parameters.AddWithValue("@FirstName", Convert.ToString(item.FirstName) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@LastName", Convert.ToString(item.LastName) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@UserName", Convert.ToString(item.UserName) ?? string.Empty);
                                    cmd.Parameters.AddWithValue("@Logon", item.Logon);
                                    cmd.Parameters.AddWithValue("@EmailId", item.Emailid);
                                    cmd.Parameters.AddWithValue("@Status", item.Status);
                                    cmd.Parameters.AddWithValue("@Role", item.Role);
                                    cmd.Parameters.AddWithValue("@Department", item.Department);
                                    cmd.Parameters.AddWithValue("@Designation", item.Designation);
                                    cmd.Parameters.AddWithValue("@MobileNo", item.MobileNo);
                                    cmd.Parameters.AddWithValue("@MobileCountryCode", item.MobileCountryCode);
                                    cmd.Parameters.AddWithValue("@DefaultLanguage", item.DefaultLanguage);
                                    if (item.Birthdate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@Birthdate", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Birthdate", item.Birthdate);
                                    if (item.Template == null)
                                        cmd.Parameters.AddWithValue("@Template", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Template", item.Template);
                                    if (item.Template2 == null)
                                        cmd.Parameters.AddWithValue("@Template2", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Template2", item.Template2);
                                    if (item.Template3 == null)
                                        cmd.Parameters.AddWithValue("@Template3", DBNull.Value);
                                    else
                                        cmd.Parameters.AddWithValue("@Template3", item.Template3);
                                    cmd.Parameters.AddWithValue("@EmployeeEnrollmentKey", item.EmployeeEnrollmentKey);
                                    cmd.Parameters.AddWithValue("@TemplateUpdatedby", item.TemplateUpdatedby);
                                    cmd.Parameters.AddWithValue("@TemplateUpdatedby2", item.TemplateUpdatedby2);
                                    cmd.Parameters.AddWithValue("@TemplateUpdatedby3", item.TemplateUpdatedby3);
                                    if (item.TemplateUpdateddate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateUpdateddate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateUpdateddate", item.TemplateUpdateddate);

                                    if (item.TemplateUpdateddate2.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateUpdateddate2", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateUpdateddate2", item.TemplateUpdateddate2);

                                    if (item.TemplateUpdateddate3.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateUpdateddate3", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateUpdateddate3", item.TemplateUpdateddate3);

                                    cmd.Parameters.AddWithValue("@EmployeeImagePath", item.EmployeeImagePath);
                                    cmd.Parameters.AddWithValue("@AuthGroupid", item.AuthGroupid);
                                    cmd.Parameters.AddWithValue("@RegistrationToTenantid", item.RegistrationToTenantid);
                                    cmd.Parameters.AddWithValue("@EmployeeEnrollmentKey_new", item.EmployeeEnrollmentKey_new);
                                    cmd.Parameters.AddWithValue("@Privilege", item.Privilege);
                                    cmd.Parameters.AddWithValue("@MachineId", item.MachineId);
                                    cmd.Parameters.AddWithValue("@Createdby", item.Createdby);
                                    cmd.Parameters.AddWithValue("@Updatedby", item.Updatedby);

                                    if (item.Createddate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@Createddate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@Createddate", item.Createddate);

                                    if (item.Updateddate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@Updateddate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@Updateddate", item.Updateddate);
                                    cmd.Parameters.AddWithValue("@TemplateClearedBy", item.TemplateClearedBy);

                                    if (item.TemplateClearedDate.HasValue == false)
                                        cmd.Parameters.AddWithValue("@TemplateClearedDate", DBNull.Value);
                                    else cmd.Parameters.AddWithValue("@TemplateClearedDate", item.TemplateClearedDate);
                                    cmd.Parameters.AddWithValue("@AccessTemplateRights", item.AccessTemplateRights);
                                    cmd.Parameters.AddWithValue("@Sync_type", item.Sync_Type);
                                    cmd.Parameters.AddWithValue("@shiftId", item.shiftId);
                                    cmd.Parameters.AddWithValue("@shiftName", item.shiftName);
                                    cmd.Parameters.AddWithValue("@subShiftID", item.subShiftID);
                                    cmd.Parameters.AddWithValue("@subShiftName", item.subShiftName);
                                    cmd.Parameters.AddWithValue("@password", item.password);
                                    cmd.Parameters.AddWithValue("@CardNumber", item.cardnumber);
                                    // The batch event number is the last INSERT column, so its
                                    // parameter is added last.
                                    cmd.Parameters.AddWithValue("@eventid", eventId);
                                }

                                // The lookup reader is closed only after the write's parameters
                                // are built, and it must be closed before ExecuteNonQuery runs on
                                // the same connection.
                                oDr.Close();
                                cmd.CommandType = System.Data.CommandType.Text;
                                cmd.Connection = conn;
                                // An exception here leaves the loop before Commit, so disposing
                                // the transaction rolls back the whole batch.
                                cmd.ExecuteNonQuery();
                                returncount++;

                            }
                        }

                        // Reached only after every item is written; this is the single point where
                        // the batch becomes durable.
                        tnx.Commit();
                    }
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error reaches the caller, so a return value is seen only after a successful
                // commit.
                throw ex;
            }
            // On normal return this equals the number of items in the list.
            return returncount;
        }

        /// <summary>
        /// Write Schedule to client table
        /// </summary>
        /// <param name="objSchedules"></param>
        /// <param name="conn"></param>
        /// <param name="tran"></param>
        /// <param name="AutoId"></param>
        /// <param name="clientscheduleid"></param>
        /// <returns></returns>
        private int WriteSchedule(List<Schedule> objSchedules, OleDbConnection conn, OleDbTransaction tran, ref int AutoId, ref Dictionary<long, int> clientscheduleid)
        {
            string strSQLCommand = string.Empty;
            // Counts executed writes, updates and inserts alike, and becomes the method's return
            // value.
            int returncount = 0;
            try
            {
                // The caller supplies the open connection and transaction and keeps ownership of
                // both. Nothing here opens, commits, rolls back or disposes them, so the writes
                // become durable only when the caller commits.
                OleDbCommand cmd = new OleDbCommand();
                // A null list writes nothing and leaves AutoId and the dictionary untouched. An
                // empty list has the same effect.
                if (objSchedules != null)
                {
                    foreach (var item in objSchedules)
                    {
                        // Clears the previous item's autonumber lookup, which on the update path
                        // leaves @ScheduleId on the command.
                        cmd.Parameters.Clear();
                        cmd.CommandText = "SELECT TOP 1 * FROM Schedule WHERE ScheduleId = @ScheduleId";
                        cmd.Parameters.AddWithValue("@ScheduleId", item.ScheduleId);
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Connection = conn;
                        cmd.Transaction = tran;
                        OleDbDataReader oDr = cmd.ExecuteReader();
                        cmd.Parameters.Clear();

                        // An item counts as existing only if the lookup found a row and its
                        // ScheduleId is not -1. A ScheduleId of -1 always takes the INSERT path,
                        // even when a row with that id is stored. The flag is kept so the
                        // autonumber lookup after the write can pick its query.
                        bool updated = oDr != null && oDr.HasRows && (item.ScheduleId != -1);
                        if (updated)
                        {
                            // Overwrites every column except ScheduleId, which is used only in the
                            // WHERE clause.
                            cmd.CommandText =
                                "UPDATE Schedule SET XREF_ScheduleId=@XREF_ScheduleId,HostUserId=@HostUserId,PurposeId=@PurposeId,PurposeName=@PurposeName,StartDate=@StartDate,EndDate=@EndDate,IsSchedule=@IsSchedule,CreatedDate=@CreatedDate,UpdatedDate=@UpdatedDate" +
                                ",CreatedBy=@CreatedBy,UpdatedBy=@UpdatedBy,IsAllDay=@IsAllDay,Comments=@Comments,CompanyId=@CompanyId,IsMember=@IsMember,TenantId=@TenantId,TenantName=@TenantName,ParentId=@ParentId,[guid]=@guid,Title=@Title,CancellationReason=@CancellationReason,Roomid=@Roomid,RoomName=@RoomName,Sync_type=@Sync_type,MachineTime=@MachineTime,ServerTime=@ServerTime,TimeType=@TimeType,MachineTimeVerifiedby=@MachineTimeVerifiedby" +
                                ",VerifiedTime=@VerifiedTime,VerifiedComments=@VerifiedComments,RecordType=@RecordType,ClassStatus=@ClassStatus  where ScheduleId=@ScheduleId";


                            // The parameter order mirrors the SET list followed by the WHERE id,
                            // because OleDb binds by position.
                            cmd.Parameters.AddWithValue("@XREF_ScheduleId", item.XREF_ScheduleId);
                            cmd.Parameters.AddWithValue("@HostUserId", item.HostUserId);
                            cmd.Parameters.AddWithValue("@PurposeId", item.PurposeId);
                            cmd.Parameters.AddWithValue("@PurposeName", Convert.ToString(item.PurposeName));
                            // Dates without a value become DBNull.Value so the column is stored as
                            // NULL; the dates further down follow the same pattern.
                            if (item.StartDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@StartDate", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@StartDate", item.StartDate.Value);
                            if (item.EndDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@EndDate", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@EndDate", item.EndDate.Value);
                            cmd.Parameters.AddWithValue("@IsSchedule", item.IsSchedule);
                            if (item.CreatedDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@CreatedDate", item.CreatedDate.Value);
                            if (item.UpdatedDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@UpdatedDate", item.UpdatedDate.Value);
                            // CreatedBy, UpdatedBy and IsAllDay are nullable as well and are
                            // stored as NULL when they have no value.
                            if (item.CreatedBy.HasValue == false)
                                cmd.Parameters.AddWithValue("@CreatedBy", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@CreatedBy", item.CreatedBy);
                            if (item.UpdatedBy.HasValue == false)
                                cmd.Parameters.AddWithValue("@UpdatedBy", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@UpdatedBy", item.UpdatedBy);
                            if (item.IsAllDay.HasValue == false)
                                cmd.Parameters.AddWithValue("@IsAllDay", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@IsAllDay", item.IsAllDay);
                            cmd.Parameters.AddWithValue("@Comments", Convert.ToString(item.Comments));
                            cmd.Parameters.AddWithValue("@CompanyId", item.CompanyId);
                            cmd.Parameters.AddWithValue("@IsMember", item.IsMember);
                            cmd.Parameters.AddWithValue("@TenantId", item.TenantId);
                            cmd.Parameters.AddWithValue("@TenantName", Convert.ToString(item.TenantName));
                            cmd.Parameters.AddWithValue("@ParentId", item.ParentId);
                            cmd.Parameters.AddWithValue("@guid", item.guid);
                            cmd.Parameters.AddWithValue("@Title", Convert.ToString(item.Title));
                            cmd.Parameters.AddWithValue("@CancellationReason", item.CancellationReason);
                            cmd.Parameters.AddWithValue("@Roomid", item.RoomId);
                            cmd.Parameters.AddWithValue("@RoomName", Convert.ToString(item.RoomName));
                            cmd.Parameters.AddWithValue("@Sync_type", item.Sync_Type);
                            if (item.MachineTime.HasValue == false)
                                cmd.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@MachineTime", item.MachineTime.Value);
                            if (item.ServerTime.HasValue == false)
                                cmd.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@ServerTime", item.ServerTime.Value);
                            cmd.Parameters.AddWithValue("@TimeType", item.TimeType);
                            cmd.Parameters.AddWithValue("@MachineTimeVerifiedby", item.MachineTimeVerifiedby);
                            // VerifiedTime comes from the application-wide OfflineVerifiedTime,
                            // not from the item, so every schedule written while it is set gets
                            // the same value. It is sent as text: a two-digit day, an abbreviated
                            // month name, a four-digit year and a 12-hour time with an AM/PM
                            // designator. The month name and the designator follow the current
                            // culture.
                            if (ApplicationVariables.OfflineVerifiedTime.HasValue == false)
                                cmd.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));
                            cmd.Parameters.AddWithValue("@VerifiedComments", item.VerifiedComments);
                            cmd.Parameters.AddWithValue("@RecordType", item.RecordType);
                            cmd.Parameters.AddWithValue("@ClassStatus", item.ClassStatus);
                            cmd.Parameters.AddWithValue("@ScheduleId", item.ScheduleId);
                        }
                        else
                        {
                            // The INSERT supplies ScheduleId explicitly and leaves
                            // ClientXref_ScheduleId out of the column list; its new value is read
                            // back after the write.
                            cmd.CommandText =
                                "insert into Schedule(XREF_ScheduleId,ScheduleId,HostUserId,PurposeId,PurposeName,StartDate,EndDate,IsSchedule,CreatedDate,UpdatedDate" +
                                ",CreatedBy,UpdatedBy,IsAllDay,Comments,CompanyId,IsMember,TenantId,TenantName,ParentId,[guid],Title,CancellationReason,Roomid,RoomName,Sync_type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments,RecordType,ClassStatus) " +
                                "VALUES(@XREF_ScheduleId,@ScheduleId,@HostUserId,@PurposeId,@PurposeName,@StartDate,@EndDate,@IsSchedule,@CreatedDate,@UpdatedDate" +
                                ",@CreatedBy,@UpdatedBy,@IsAllDay,@Comments,@CompanyId,@IsMember,@TenantId,@TenantName,@ParentId,@guid,@Title,@CancellationReason,@Roomid,@RoomName,@Sync_type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments,@RecordType,@ClassStatus)";


                            // Parameters follow the INSERT's column order, with XREF_ScheduleId
                            // placed before ScheduleId.
                            cmd.Parameters.AddWithValue("@XREF_ScheduleId", item.XREF_ScheduleId);
                            cmd.Parameters.AddWithValue("@ScheduleId", item.ScheduleId);
                            cmd.Parameters.AddWithValue("@HostUserId", item.HostUserId);
                            cmd.Parameters.AddWithValue("@PurposeId", item.PurposeId);
                            cmd.Parameters.AddWithValue("@PurposeName", item.PurposeName);
                            if (item.StartDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@StartDate", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@StartDate", item.StartDate.Value);
                            if (item.EndDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@EndDate", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@EndDate", item.EndDate.Value);
                            cmd.Parameters.AddWithValue("@IsSchedule", item.IsSchedule);
                            if (item.CreatedDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@CreatedDate", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@CreatedDate", item.CreatedDate.Value);
                            if (item.UpdatedDate.HasValue == false)
                                cmd.Parameters.AddWithValue("@UpdatedDate", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@UpdatedDate", item.UpdatedDate.Value);
                            if (item.CreatedBy.HasValue == false)
                                cmd.Parameters.AddWithValue("@CreatedBy", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@CreatedBy", item.CreatedBy);
                            if (item.UpdatedBy.HasValue == false)
                                cmd.Parameters.AddWithValue("@UpdatedBy", DBNull.Value);
                            else cmd.Parameters.AddWithValue("@UpdatedBy", item.UpdatedBy);
                            if (item.IsAllDay.HasValue == false)
                                cmd.Parameters.AddWithValue("@IsAllDay", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@IsAllDay", item.IsAllDay);
                            cmd.Parameters.AddWithValue("@Comments", Convert.ToString(item.Comments));
                            cmd.Parameters.AddWithValue("@CompanyId", item.CompanyId);
                            cmd.Parameters.AddWithValue("@IsMember", item.IsMember);
                            cmd.Parameters.AddWithValue("@TenantId", item.TenantId);
                            cmd.Parameters.AddWithValue("@TenantName", Convert.ToString(item.TenantName));
                            cmd.Parameters.AddWithValue("@ParentId", item.ParentId);
                            cmd.Parameters.AddWithValue("@guid", item.guid);
                            cmd.Parameters.AddWithValue("@Title", Convert.ToString(item.Title));
                            cmd.Parameters.AddWithValue("@CancellationReason", Convert.ToString(item.CancellationReason));
                            cmd.Parameters.AddWithValue("@Roomid", item.RoomId);
                            cmd.Parameters.AddWithValue("@RoomName", item.RoomName);
                            cmd.Parameters.AddWithValue("@Sync_type", item.Sync_Type);
                            if (item.MachineTime.HasValue == false)
                                cmd.Parameters.AddWithValue("@MachineTime", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@MachineTime", item.MachineTime.Value);
                            if (item.ServerTime.HasValue == false)
                                cmd.Parameters.AddWithValue("@ServerTime", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@ServerTime", item.ServerTime.Value);
                            cmd.Parameters.AddWithValue("@TimeType", item.TimeType);
                            cmd.Parameters.AddWithValue("@MachineTimeVerifiedby", item.MachineTimeVerifiedby);
                            // Uses the same shared verified time and text format as the UPDATE
                            // branch.
                            if (ApplicationVariables.OfflineVerifiedTime.HasValue == false)
                                cmd.Parameters.AddWithValue("@VerifiedTime", DBNull.Value);
                            else
                                cmd.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));
                            cmd.Parameters.AddWithValue("@VerifiedComments", item.VerifiedComments);
                            cmd.Parameters.AddWithValue("@RecordType", item.RecordType);
                            cmd.Parameters.AddWithValue("@ClassStatus", item.ClassStatus);
                        }

                        // The lookup reader must be closed before the write executes on the same
                        // connection.
                        oDr.Close();
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Connection = conn;
                        // Runs inside the caller's transaction, which was set on the command
                        // during the lookup. An exception here reaches the caller with the current
                        // item not counted.
                        cmd.ExecuteNonQuery();
                        returncount++;

                        // Removes the write's parameters, so the follow-up SELECT gets only what
                        // it needs.
                        cmd.Parameters.Clear();
                        // @@IDENTITY returns the last autonumber created on this connection. An
                        // UPDATE creates none, so an updated row's own autonumber is read back by
                        // its ScheduleId instead.
                        cmd.CommandText = updated ? "SELECT TOP 1 ClientXref_ScheduleId FROM Schedule WHERE ScheduleId = @ScheduleId" : "SELECT @@IDENTITY";
                        // Only the update path needs a parameter, because SELECT @@IDENTITY takes
                        // none. The command still carries the caller's transaction, so this read
                        // sees the write that has not yet been committed.
                        if (updated) cmd.Parameters.AddWithValue("@ScheduleId", item.ScheduleId);
                        cmd.Connection = conn;
                        // With more than one schedule, each client autonumber is recorded under
                        // the item's XREF_ScheduleId; with exactly one, it goes to AutoId and the
                        // dictionary is left alone. Example: two items with XREF ids 7 and 9 that
                        // receive autonumbers 101 and 102 add the entries 7→101 and 9→102.
                        if (objSchedules.Count > 1)
                        {
                            // Dictionary.Add throws ArgumentException when the key is already
                            // present. Two schedules sharing an XREF_ScheduleId, or a key left by
                            // an earlier call with the same dictionary, stop the write here. The
                            // dictionary must be non-null on this path.
                            clientscheduleid.Add(item.XREF_ScheduleId, Convert.ToInt32(cmd.ExecuteScalar().ToString()));
                        }
                        else
                        {
                            // A single-schedule call overwrites AutoId. With more schedules,
                            // AutoId keeps whatever value the caller passed in.
                            AutoId = Convert.ToInt32(cmd.ExecuteScalar().ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors reach the caller, which decides whether to roll back its transaction.
                // Writes already executed in this call stay pending in that transaction.
                throw ex;
            }
            // Equals the list length on normal return and 0 for a null or empty list.
            return returncount;
        }


    }
}
