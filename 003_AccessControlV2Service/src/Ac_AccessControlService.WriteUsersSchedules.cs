/*
 * Receives user and schedule data sent by a machine and writes it to the server database, after
 * `ValidateMachine` accepts the `TenantId` and `MachineKey`. Users are copied into a `DataTable`
 * with one row each. That table becomes a CREATE TEMPORARY TABLE statement plus one multi-row
 * INSERT, and both go to `AccessControlSQL.Ac_Users_Merge_1` inside a transaction that is
 * committed on success and rolled back on an exception. Each schedule is paired with its user and
 * member cross-reference records by key fields, then routed to `CreateSchedule` or
 * `UpdateSchedule`, and one status entry per schedule is returned.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ServiceModel;
using Entities = AccessControl_V2_Service.Entities;
using AldeRix.QuavoLin;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using AccessControl_V2_Service.DataAccessLayer;
using AccessControl_V2_Service.Common;
using System.Data.Common;
namespace AccessControl_V2_Service
{
    /// <summary>
    /// Class AccessControl Service called by DoorController
    /// </summary>
    public partial class Ac_AccessControlService : IAc_AccessControlService
    {
        #region Users _WritetoServer
        /// <summary>
        /// Users Write To Server
        /// </summary>
        /// <param name="TenantId">TenantId</param>
        /// <param name="MachineId">MachineId</param>
        /// <param name="MachineKey">MachineKey</param>
        /// <param name="oData">Users Object</param>
        /// <returns>Status Or Message</returns>
        public int AC_Users_WritetoServer(int TenantId, int MachineId, string MachineKey, List<Entities.AC_Users> oData)
        {
            // Declared outside the try so the catch block can roll back. It stays null until every
            // row has been built, so a failure before that point has nothing to roll back.
            MySqlTransaction oTransaction = null;
            // Remains 0 when validation fails or no users are supplied; otherwise it takes the
            // value returned by the merge call.
            int result = 0;
            try
            {
                // Only `TenantId` and `MachineKey` go into the check. On failure all work is
                // skipped and 0 is returned without throwing.
                if (ValidateMachine(TenantId, MachineKey))
                {
                    // Column order here fixes both the temporary table's column order and the
                    // order of values in each inserted row, since both statements are built by
                    // walking `dtTable.Columns` and each row's `ItemArray`. A column added here
                    // appears in both, and its type decides the temporary column type below.
                    DataTable dtTable = new DataTable();
                    dtTable.Columns.Add("Id", typeof(long));
                    dtTable.Columns.Add("CompanyId", typeof(int));
                    dtTable.Columns.Add("UserId", typeof(int));
                    dtTable.Columns.Add("TenantId", typeof(int));
                    dtTable.Columns.Add("FirstName", typeof(string));
                    dtTable.Columns.Add("LastName", typeof(string));
                    dtTable.Columns.Add("UserName", typeof(string));
                    dtTable.Columns.Add("Logon", typeof(string));
                    dtTable.Columns.Add("EmailId", typeof(string));
                    dtTable.Columns.Add("Status", typeof(bool));
                    dtTable.Columns.Add("AccessTemplateRights", typeof(int));
                    dtTable.Columns.Add("Notification", typeof(int));                    
                    dtTable.Columns.Add("Role", typeof(int));
                    dtTable.Columns.Add("Department", typeof(string));
                    dtTable.Columns.Add("Designation", typeof(string));
                    dtTable.Columns.Add("IPSetting", typeof(string));
                    dtTable.Columns.Add("MobileNo", typeof(string));
                    dtTable.Columns.Add("MobileCountryCode", typeof(string));
                    dtTable.Columns.Add("DefaultLanguage", typeof(string));
                    dtTable.Columns.Add("BirthDate", typeof(string));
                    dtTable.Columns.Add("PasswordUpdatedDate", typeof(string));
                    dtTable.Columns.Add("Template", typeof(string));
                    dtTable.Columns.Add("Template2", typeof(string));
                    dtTable.Columns.Add("Template3", typeof(string));
                    dtTable.Columns.Add("EmployeeEnrollmentKey", typeof(string));
                    dtTable.Columns.Add("TemplateUpdatedBy", typeof(int));
                    dtTable.Columns.Add("TemplateUpdatedBy2", typeof(int));
                    dtTable.Columns.Add("TemplateUpdatedBy3", typeof(int));
                    dtTable.Columns.Add("TemplateUpdatedDate", typeof(string));
                    dtTable.Columns.Add("TemplateUpdatedDate2", typeof(string));
                    dtTable.Columns.Add("TemplateUpdatedDate3", typeof(string));
                    dtTable.Columns.Add("EmployeeImagePath", typeof(string));
                    dtTable.Columns.Add("AuthGroupId", typeof(short));
                    dtTable.Columns.Add("RegistrationToTenantid", typeof(int));
                    dtTable.Columns.Add("RegistrationDateTime", typeof(string));
                    dtTable.Columns.Add("EmployeeEnrollmentKey_new", typeof(int));
                    dtTable.Columns.Add("Privilege", typeof(string));
                    dtTable.Columns.Add("MachineId", typeof(int));
                    dtTable.Columns.Add("CreatedBy", typeof(int));
                    dtTable.Columns.Add("UpdatedBy", typeof(int));
                    dtTable.Columns.Add("CreatedDate", typeof(string));
                    dtTable.Columns.Add("UpdatedDate", typeof(string));
                    dtTable.Columns.Add("TemplateClearedBy", typeof(int));
                    dtTable.Columns.Add("TemplateClearedDate", typeof(string));
                    dtTable.Columns.Add("TZ_TemplateClearedDate", typeof(string));
                    dtTable.Columns.Add("TZ_RegistrationDateTime", typeof(string));
                    dtTable.Columns.Add("TZ_CreatedDate", typeof(string));
                    dtTable.Columns.Add("TZ_UpdatedDate", typeof(string));
                    dtTable.Columns.Add("EventId", typeof(int));

                    // Matches a single semicolon, comma, tab, carriage return or space, or two
                    // newlines in a row. Replacing matches with nothing deletes them, so "Ann
                    // Marie" becomes "AnnMarie" while a lone newline survives.
                    Regex rgx = new Regex("[;,\t\r ]|[\n]{2}");

                    foreach (Entities.AC_Users objX in oData)
                    {
                        // Several indexer names below differ in case from the columns declared
                        // above, such as "Tenantid", "Emailid", "IPsetting" and "Birthdate".
                        // `DataTable` column lookup falls back to a case-insensitive match, so
                        // they resolve to those columns.
                        DataRow dr = dtTable.NewRow();
                        dr["Id"] = objX.Id;
                        dr["CompanyId"] = objX.CompanyId;
                        dr["UserId"] = objX.UserId;
                        dr["Tenantid"] = objX.TenantId;
                        // A value containing an apostrophe is kept whole and not stripped: "O'Neil
                        // Smith" stays as is, while "Neil Smith" becomes "NeilSmith". The same
                        // rule applies to `LastName`, `UserName` and `Logon`.
                        dr["FirstName"] = objX.FirstName.Contains("'") ? objX.FirstName : rgx.Replace(objX.FirstName, "");
                        dr["LastName"] = objX.LastName.Contains("'") ? objX.LastName : rgx.Replace(objX.LastName, "");
                        dr["UserName"] = objX.UserName.Contains("'") ? objX.UserName : rgx.Replace(objX.UserName, "");
                        dr["Logon"] = objX.Logon.Contains("'") ? objX.Logon : rgx.Replace(objX.Logon, "");
                        dr["Emailid"] = objX.Emailid;
                        dr["Status"] = objX.Status ? 1 : 0;
                        // Null becomes a database null. Otherwise the text is compared in lower
                        // case: "True" or "1" gives 1, while "yes", "0" or an empty string gives
                        // 0.
                        if (objX.AccessTemplateRights == null)
                            dr["AccessTemplateRights"] = DBNull.Value;
                        else
                            dr["AccessTemplateRights"] = (objX.AccessTemplateRights.ToLower() == "true" || objX.AccessTemplateRights.ToLower() == "1") ? 1 : 0;
                        dr["Notification"] = objX.Notification ? 1 : 0;
                        
                        dr["Role"] = objX.Role;
                        dr["Department"] = objX.Department;
                        dr["IPsetting"] = objX.IPsetting;
                        dr["MobileNo"] = objX.MobileNo;
                        dr["MobileCountryCode"] = objX.MobileCountryCode;
                        dr["DefaultLanguage"] = objX.DefaultLanguage;
                        // Each nullable date follows this pattern: a present value goes through
                        // `Helper.ToDateTime` into a string column, and a null is stored as
                        // `DBNull`, which the INSERT later writes as NULL.
                        if (objX.Birthdate != null)
                            dr["Birthdate"] = Helper.ToDateTime(objX.Birthdate);
                        else
                            dr["Birthdate"] = DBNull.Value;
                        if (objX.PasswordUpdatedDate != null)
                            dr["PasswordUpdatedDate"] = Helper.ToDateTime(objX.PasswordUpdatedDate);
                        else
                            dr["PasswordUpdatedDate"] = DBNull.Value;
                        // `Template` and `Template3` are passed through
                        // `Helper.ByteArrayToHexaDecimal`, whereas `Template2` is decoded as UTF-8
                        // text, so the three template columns hold differently encoded strings.
                        if(objX.Template != null)
                            dr["Template"] = Helper.ByteArrayToHexaDecimal(objX.Template);
                        else
                            dr["Template"] = null;
                        if (objX.Template2 != null)
                        {
                            UTF8Encoding encoding = new UTF8Encoding();
                            dr["Template2"] = encoding.GetString(objX.Template2);
                        }
                        else
                            dr["Template2"] = null;
                        if (objX.Template3 != null)
                            dr["Template3"] = Helper.ByteArrayToHexaDecimal(objX.Template3);
                        else
                            dr["Template3"] = null;
                        dr["EmployeeEnrollmentKey"] = objX.EmployeeEnrollmentKey;
                        dr["TemplateUpdatedby"] = objX.TemplateUpdatedby;
                        dr["TemplateUpdatedby2"] = objX.TemplateUpdatedby2;
                        dr["TemplateUpdatedby3"] = objX.TemplateUpdatedby3;
                        if (objX.TemplateUpdateddate != null)
                            dr["TemplateUpdateddate"] = Helper.ToDateTime(objX.TemplateUpdateddate);
                        else
                            dr["TemplateUpdateddate"] = DBNull.Value;
                        // Unlike the other dates, `TemplateUpdateddate2` and
                        // `TemplateUpdateddate3` are copied as they are, without
                        // `Helper.ToDateTime`.
                        if (objX.TemplateUpdateddate2 != null)
                            dr["TemplateUpdateddate2"] = objX.TemplateUpdateddate2;
                        else
                            dr["TemplateUpdateddate2"] = DBNull.Value;
                        if (objX.TemplateUpdateddate3 != null)
                            dr["TemplateUpdateddate3"] = objX.TemplateUpdateddate3;
                        else
                            dr["TemplateUpdateddate3"] = DBNull.Value;
                        dr["EmployeeImagePath"] = objX.EmployeeImagePath;
                        dr["AuthGroupid"] = objX.AuthGroupid;                        
                        dr["RegistrationToTenantid"] = objX.RegistrationToTenantid;
                        if (objX.RegistrationDateTime != null)
                            dr["RegistrationDateTime"] = Helper.ToDateTime(objX.RegistrationDateTime);
                        else
                            dr["RegistrationDateTime"] = DBNull.Value; 
                        dr["EmployeeEnrollmentKey_new"] = objX.EmployeeEnrollmentKey_new;
                        dr["Privilege"] = objX.Privilege;
                        dr["MachineId"] = objX.MachineId;
                        dr["Createdby"] = objX.Createdby;
                        dr["Updatedby"] = objX.Updatedby;
                        if (objX.Createddate != null)
                            dr["Createddate"] = Helper.ToDateTime(objX.Createddate);
                        else
                            dr["Createddate"] = DBNull.Value;
                        if (objX.Updateddate != null)
                            dr["Updateddate"] = Helper.ToDateTime(objX.Updateddate);
                        else
                            dr["Updateddate"] = DBNull.Value;
                        dr["TemplateClearedBy"] = objX.TemplateClearedBy;
                        if (objX.TemplateClearedDate != null)
                            dr["TemplateClearedDate"] = Helper.ToDateTime(objX.TemplateClearedDate);
                        else
                            dr["TemplateClearedDate"] = DBNull.Value;

                        if (objX.TZ_RegistrationDateTime != null)
                            dr["TZ_RegistrationDateTime"] = Helper.ToDateTime(objX.TZ_RegistrationDateTime);
                        else
                            dr["TZ_RegistrationDateTime"] = DBNull.Value;
                        if (objX.TZ_CreatedDate != null)
                            dr["TZ_CreatedDate"] = Helper.ToDateTime(objX.TZ_CreatedDate);
                        else
                            dr["TZ_CreatedDate"] = DBNull.Value;
                        if (objX.TZ_UpdatedDate != null)
                            dr["TZ_UpdatedDate"] = Helper.ToDateTime(objX.TZ_UpdatedDate);
                        else
                            dr["TZ_UpdatedDate"] = DBNull.Value;
                        dr["EventId"] = objX.EventId;

                        dtTable.Rows.Add(dr);

                    }
                    // With no rows the method returns 0 before any transaction is opened or any
                    // SQL is built.
                    if (dtTable.Rows.Count == 0)
                        return result;
                    // This transaction is the one handed to the merge call and later committed, or
                    // rolled back in the catch block.
                    oTransaction = DataProvider.GetTransaction();
                    // creating table for usecase 1 : insert 
                    string tableName = "temp_data";
                    // The table name and every column name are wrapped in backticks in the
                    // generated SQL.
                    string sql = "create temporary table `"+ tableName + "`(";
                    string insertVia1 = "insert into "+ tableName +"(";
                    // Only `int` columns map to `int`; every other type, including the `long` Id,
                    // the `short` AuthGroupId and the `bool` Status, becomes `text`.
                    Func<Type, string> FuncType = t => t == typeof(int) ? "int" : "text";

                    foreach (DataColumn c in dtTable.Columns)
                    {
                        sql += "`"+c.ColumnName +"` "  +  FuncType(c.DataType) + ",";
                        insertVia1 += "`" + c.ColumnName  + "`,";
                    }
                    // Drops the trailing comma left by the loop, turning "... `EventId` int," into
                    // "... `EventId` int);". The column list of the INSERT is trimmed the same
                    // way.
                    sql = sql.Remove(sql.Length-1) + ");";
                    insertVia1 = insertVia1 .Remove(insertVia1 .Length-1) + ")";
                    // One parenthesised tuple per row follows, joined by commas, so all users go
                    // to the server in a single INSERT statement.
                    insertVia1 += " values ";
                    // Every non-null value is converted to a string, escaped, and single-quoted,
                    // including ints. A database null is written as NULL. If oData is
                    // empty, the method returns above before any statement is built.
                    insertVia1 += string.Join(",", dtTable.AsEnumerable()
                                 .Select(dr => "(" + string.Join(",", dr.ItemArray.Select(i => (i == null || i == DBNull.Value) ? "NULL" : "'" + MySqlHelper.EscapeString(Convert.ToString(i))+"'")) + ")"));
                    // Both statements and the transaction are passed together, and the returned
                    // value becomes the method's result.
                    result = AccessControlSQL.Ac_Users_Merge_1(sql, insertVia1, oTransaction);
                    oTransaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // Null when the failure happened before a transaction was obtained, for example
                // during validation or row building; in that case the exception is only rethrown.
                if (oTransaction != null)
                    oTransaction.Rollback();
                throw ex;
            }
            return result;
        }
        #endregion

        #region Schedule_WritetoServer
        /// <summary>
        /// Schedule_WritetoServer
        /// </summary>
        public List<Entities.AppmtSuccessMsgList> Schedule_WritetoServer(int TenantId,
                                                                            int MachineId,
                                                                                string MachineKey,
                                                                                    List<Entities.Schedule> objSchedules,
                                                                                        List<Entities.ScheduleXref_Users> objXrefUsers,
                                                                                            List<Entities.ScheduleXref_Members> objXrefMembers)
        {
            // Overwritten for every schedule, so each list entry carries only the message from its
            // own create or update call.
            string StatusMsg = string.Empty;
            List<Entities.AppmtSuccessMsgList> Appmt_SuccessMsgList = new List<Entities.AppmtSuccessMsgList>();
            ScheduleBLL scheduleBLL = new ScheduleBLL(); 
            // On failure the method returns null instead of a list. With a valid machine and an
            // empty `objSchedules`, it returns an empty list instead.
            if (ValidateMachine(TenantId, MachineKey))
            {
                foreach (var objSchedule in objSchedules)
                {
                    // Deferred query, evaluated by the foreach below. A user cross-reference must
                    // match the schedule's `HostUserId` as well as its `ScheduleId`, start and end
                    // dates and `ClientXref_ScheduleId`.
                    var xrefUser = from u in objXrefUsers
                                   where u.ScheduleId == objSchedule.ScheduleId
                                          && u.UserId == objSchedule.HostUserId
                                           && u.StartDate == objSchedule.StartDate
                                            && u.EndDate == objSchedule.EndDate
                                             && objSchedule.ClientXref_ScheduleId == u.ClientXref_ScheduleId
                                    select u;

                    // Member cross-references use the same keys but are not filtered by user.
                    var xrefMember = from m in objXrefMembers
                                     where m.ScheduleId == objSchedule.ScheduleId
                                       && m.StartDate == objSchedule.StartDate
                                        && m.EndDate == objSchedule.EndDate
                                         && objSchedule.ClientXref_ScheduleId == m.ClientXref_ScheduleId
                                     select m;
                    // These empty objects remain in use when no cross-reference matches. When
                    // several match, each loop below keeps only the last one.
                    Entities.ScheduleXref_Users objxrefUsr = new Entities.ScheduleXref_Users();
                    Entities.ScheduleXref_Members objxrefMem = new Entities.ScheduleXref_Members();
                    foreach (var xruser in xrefUser)
                    {
                        objxrefUsr = xruser;
                        
                    }
                    foreach (var xrmem in xrefMember)
                    {
                        objxrefMem = xrmem;
                        
                    }
                    // A `ScheduleId` of -1 marks a schedule to create; any other value is treated
                    // as an existing schedule to update.
                    if (objSchedule.ScheduleId == -1)
                    {
                        StatusMsg = CreateSchedule(objSchedule, objxrefUsr, objxrefMem);
                    }
                    else
                    {
                        //perform update portion
                        StatusMsg = UpdateSchedule(objSchedule, objxrefUsr, objxrefMem); 
                    }
                    // The IDs are read after the create or update call, so they reflect whatever
                    // values the cross-reference objects hold at that point. When nothing matched,
                    // they come from the freshly constructed placeholder objects.
                    Appmt_SuccessMsgList.Add(new Entities.AppmtSuccessMsgList() { ClientXref_ScheduleId = objSchedule.ClientXref_ScheduleId, ScheduleXref_MemberAutoId = objxrefMem.ID, ScheduleXref_UserAutoId = objxrefUsr.ID, StatusMessage = StatusMsg, });
                }
            }
            else
            {
                Appmt_SuccessMsgList = null;
            }
            return Appmt_SuccessMsgList;
        }

        #endregion
    }
}
