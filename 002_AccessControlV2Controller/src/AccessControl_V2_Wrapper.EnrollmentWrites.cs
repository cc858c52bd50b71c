/*
 * Writes two kinds of incoming records into a local OleDb database, each batch inside a single
 * transaction on a connection from getOleDbConnection. Enrollment records start with a delete of
 * every row whose MemberType is not 'Member'. Each enrollment record is then upserted by tenant,
 * member and auth group, and a second update copies a few shared fields to all of that member's
 * rows. Access-status records are upserted by member and product type, with DeleteDeviceSyncData
 * run before each update and a progress text written to pstatus. Both writers return the number of
 * records written, or 0 once any step throws, and the helper GetBytes turns a byte array into the
 * UTF-8 bytes of its Base64 text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Windows.Forms;
using AccessControl_V2_Controller.AccessControlService;
using System.Data.OleDb;
using AccessControl_V2_Controller.Common;
using System.Data;



namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Returns the count of records written in one committed batch, or 0 when the list is null
        /// or any step throws. For each record a SELECT on the shared command decides between
        /// UPDATE and INSERT, and a follow-up UPDATE runs after it. The one command object is
        /// reused, so its parameters are cleared before each new statement. Every statement is
        /// bound to the same transaction, so the opening delete and all writes stand or fall
        /// together.
        /// </summary>
        public int Ac_MemberEnrollment_WritetoClient(List<Ac_MemberEnrollment> oList)
        {
            int iRef = 0;
            int add = 0;
            int i = 0;
            // Reassigned to each record just before its write executes, so the catch block can see
            // which record was in flight. It stays a blank record if the failure comes before the
            // first write.
            Ac_MemberEnrollment oAc_MemberEnrollment_Error = new Ac_MemberEnrollment();
            // Collects the MemberIds of updated rows that have a nonzero AuthGroupid but no
            // Template, as a comma-separated list such as "12,57".
            StringBuilder SBNotExist = new StringBuilder();
            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    // The connection must be open before BeginTransaction, and every command below
                    // uses this one connection.
                    conn.Open();
                    OleDbCommand cmdAc_MemberEnrollment = new OleDbCommand();
                    // Holds the event id shared by every row this batch writes. It stays empty
                    // when the list is null, since no read happens then.
                    string strEventid = "";
                    // Each command must have its Transaction set to this object, because OleDb
                    // refuses to execute a command on a connection with a pending local
                    // transaction unless the command is enlisted in it.
                    using (OleDbTransaction transaction = conn.BeginTransaction())
                    {
                        // Runs first and inside the transaction, so a later failure restores the
                        // removed rows. In SQL a NULL MemberType makes the <> test unknown, so
                        // rows with a NULL type are kept along with the 'Member' rows. It runs
                        // even when the list is null, and then the commit below keeps only this
                        // delete.
                        string SQLDel = "Delete from ac_memberEnrollment where MemberType <> 'Member'";
                        OleDbCommand OldCmdDel = new OleDbCommand();
                        OldCmdDel.CommandText = SQLDel;
                        OldCmdDel.Connection = conn;
                        OldCmdDel.Transaction = transaction;
                        OldCmdDel.ExecuteNonQuery();

                        if (oList != null)
                        {
                            // Computes one past the current largest eventid, or 1 when no row has
                            // an eventid, because the iif/isnull turns a NULL max into 0. It runs
                            // after the delete, so removed rows no longer count. With a surviving
                            // max of 41, every row updated or inserted in this batch gets 42.
                            cmdAc_MemberEnrollment.CommandText = "select iif(isnull(max(eventid)),0,max(eventid)) +1 as maxeventid from ac_memberenrollment";
                            cmdAc_MemberEnrollment.CommandType = CommandType.Text;
                            cmdAc_MemberEnrollment.Connection = conn;
                            cmdAc_MemberEnrollment.Transaction = transaction;
                            // The aggregate returns a single row, so the loop reads one value. The
                            // reader must be closed before the command runs again on this
                            // connection.
                            OleDbDataReader dr = cmdAc_MemberEnrollment.ExecuteReader();
                            if (dr.HasRows)
                            {
                                while (dr.Read())
                                {
                                    strEventid = Convert.ToString(dr["maxeventid"]);
                                }
                                dr.Close(); dr.Dispose();
                            }

                            foreach (Ac_MemberEnrollment oRec in oList)
                            {
                                iRef += 1;
                                cmdAc_MemberEnrollment.Parameters.Clear();

                                // A zero AuthGroupid means the record belongs to no auth group. It
                                // matches existing rows whose AuthGroupId is NULL or 0, and it is
                                // written with NULL in that column. Any other value must match
                                // exactly.
                                if (oRec.AuthGroupid == 0)
                                {
                                    cmdAc_MemberEnrollment.CommandText = "SELECT * FROM AC_MEMBERENROLLMENT WHERE TenantId = @Tenantid AND MemberId = @MemberId and (AuthGroupId IS NULL OR AuthGroupId=0 OR @AuthGroupId=0)";
                                }
                                else
                                {
                                    cmdAc_MemberEnrollment.CommandText = "SELECT * FROM AC_MEMBERENROLLMENT WHERE TenantId = @Tenantid AND MemberId = @MemberId and AuthGroupId = @AuthGroupid";
                                }
                                // OleDbCommand binds parameters by position, not by name. Each
                                // AddWithValue sequence in this method therefore follows the order
                                // in which the placeholders appear in its SQL text, and a change
                                // to either must keep them aligned.
                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@Tenantid", oRec.Tenantid);
                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberId", oRec.MemberId);
                                if (oRec.AuthGroupid == 0)
                                {
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@AuthGroupid", DBNull.Value);
                                }
                                else
                                {
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@AuthGroupid", oRec.AuthGroupid);
                                }
                                cmdAc_MemberEnrollment.CommandType = CommandType.Text;
                                cmdAc_MemberEnrollment.Connection = conn;
                                cmdAc_MemberEnrollment.Transaction = transaction;
                                // Only HasRows is read from this reader, so the existence test
                                // does not depend on which columns it returns. The reader stays
                                // open while the next statement is built and is closed just before
                                // that statement executes, since the connection cannot run another
                                // command while it is open.
                                OleDbDataReader idr = cmdAc_MemberEnrollment.ExecuteReader();
                                // Clearing here does not disturb the reader, which already holds
                                // its result; the next statement needs its own parameter list.
                                cmdAc_MemberEnrollment.Parameters.Clear();
                                // Runs for every record before the branch, so both the update and
                                // the insert store the path that SaveImages returns. The record's
                                // MemberImagePath is overwritten in place on the caller's object.
                                oRec.MemberImagePath = SaveImages(oRec.MemberImagePath, oRec.MemberImage, "Member");
                                if (idr.HasRows)
                                {
                                    // The two update texts differ only in the WHERE clause, which
                                    // mirrors the SELECT that found the row so the same rows are
                                    // updated.
                                    if (oRec.AuthGroupid == 0)
                                    {
                                        cmdAc_MemberEnrollment.CommandText = "Update AC_MEMBERENROLLMENT Set " +
                                                                              " MemberName=@MemberName, MemberImagePath=@MemberImagePath,Template=@Template, Template2=@Template2, Template3=@Template3, RegistrationToTenantid=@RegistrationToTenantid, MemberEnrollmentKey=@MemberEnrollmentKey, MemberEnrollmentKey_new=@MemberEnrollmentKey_new, MemberType=@MemberType, BirthDate=@BirthDate, ClientRepName=@ClientRepName, ClientRepId=@ClientRepId," +
                                                                              "ReferredByName=@ReferredByName, ReferredById=@ReferredById, OfficeTelNo=@OfficeTelNo, HomeNo=@HomeNo," +
                                                                              "MobileNo=@MobileNo, SecondMobileNo=@SecondMobileNo, SecondLandLineNo=@SecondLandLineNo, Email=@Email, PersonalizedMessage=@PersonalizedMessage, MedicalAlert=@MedicalAlert, GeneralInfo=@GeneralInfo, Gender=@Gender, RegistrationDateTime=@RegistrationDateTime, AnniversaryDate=@AnniversaryDate, createdby=@createdby, updatedby=@updatedby, createddate=@createddate, updateddate=@updateddate, MachineId=@MachineId," +
                                                                              "Balance_Due = @Balance_Due,  Sync_Type=@Sync_Type, Meco_Status=@Meco_Status, CardNumber=@CardNumber,eventid=@eventid " +
                                                                              "WHere MemberId=@MemberId And TenantId = @TenantId and (AuthGroupId IS NULL OR AuthGroupId=0 OR @AuthGroupId=0)";
                                    }
                                    else
                                    {
                                        cmdAc_MemberEnrollment.CommandText = "Update AC_MEMBERENROLLMENT Set " +
                                                        " MemberName=@MemberName, MemberImagePath=@MemberImagePath,Template=@Template, Template2=@Template2, Template3=@Template3, RegistrationToTenantid=@RegistrationToTenantid, MemberEnrollmentKey=@MemberEnrollmentKey, MemberEnrollmentKey_new=@MemberEnrollmentKey_new, MemberType=@MemberType, BirthDate=@BirthDate, ClientRepName=@ClientRepName, ClientRepId=@ClientRepId," +
                                                        "ReferredByName=@ReferredByName, ReferredById=@ReferredById, OfficeTelNo=@OfficeTelNo, HomeNo=@HomeNo," +
                                                        "MobileNo=@MobileNo, SecondMobileNo=@SecondMobileNo, SecondLandLineNo=@SecondLandLineNo, Email=@Email, PersonalizedMessage=@PersonalizedMessage, MedicalAlert=@MedicalAlert, GeneralInfo=@GeneralInfo, Gender=@Gender, RegistrationDateTime=@RegistrationDateTime, AnniversaryDate=@AnniversaryDate, createdby=@createdby, updatedby=@updatedby, createddate=@createddate, updateddate=@updateddate, MachineId=@MachineId," +
                                                        "Balance_Due = @Balance_Due, Sync_Type=@Sync_Type, Meco_Status=@Meco_Status, CardNumber=@CardNumber,eventid=@eventid " +
                                                        "WHere MemberId=@MemberId And TenantId = @TenantId and AuthGroupId = @AuthGroupid";
                                    }

                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberName", Convert.ToString(oRec.MemberName));
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberImagePath", oRec.MemberImagePath);
                                    // A null Template is stored as NULL. For records in a nonzero
                                    // auth group, the MemberId is also appended to SBNotExist,
                                    // with a comma before every id after the first.
                                    if (oRec.Template == null)
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template", DBNull.Value);
                                        if (oRec.AuthGroupid != 0)
                                            if (SBNotExist.Length > 0)
                                                SBNotExist.Append("," + oRec.MemberId);
                                            else
                                                SBNotExist.Append(oRec.MemberId);
                                    }
                                    else
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template", oRec.Template);
                                    }
                                    if (oRec.Template2 == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template2", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template2", oRec.Template2);
                                    if (oRec.Template3 == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template3", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template3", oRec.Template3);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@RegistrationToTenantid", oRec.RegistrationToTenantid);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberEnrollmentKey", oRec.MemberEnrollmentKey);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberEnrollmentKey_new", oRec.MemberEnrollmentKey_new);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberType", oRec.MemberType);
                                    // OleDb treats a parameter whose Value is null as not
                                    // supplied, so each nullable field is passed as DBNull.Value
                                    // to store SQL NULL. The same pattern repeats for the other
                                    // dates, the templates and the card number.
                                    if (oRec.BirthDate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@BirthDate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@BirthDate", oRec.BirthDate);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ClientRepName", Convert.ToString(oRec.ClientRepName));
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ClientRepId", oRec.ClientRepId);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ReferredByName", oRec.ReferredByName);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ReferredById", oRec.ReferredById);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@OfficeTelNo", oRec.OfficeTelNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@HomeNo", oRec.HomeNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MobileNo", oRec.MobileNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@SecondMobileNo", oRec.SecondMobileNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@SecondLandLineNo", oRec.SecondLandLineNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Email", oRec.Email);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@PersonalizedMessage", Convert.ToString(oRec.PersonalizedMessage));
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MedicalAlert", oRec.MedicalAlert);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@GeneralInfo", oRec.GeneralInfo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Gender", oRec.Gender);
                                    if (oRec.RegistrationDateTime == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@RegistrationDateTime", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@RegistrationDateTime", oRec.RegistrationDateTime);
                                    if (oRec.AnniversaryDate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AnniversaryDate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AnniversaryDate", oRec.AnniversaryDate);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@createdby", oRec.createdby);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@updatedby", oRec.updatedby);

                                    if (oRec.createddate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@createddate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@createddate", oRec.createddate);
                                    if (oRec.updateddate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@updateddate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@updateddate", oRec.updateddate);


                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MachineId", oRec.MachineId);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Balance_Due", oRec.Balance_Due);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Sync_Type", oRec.Sync_Type);                                    
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Meco_Status", oRec.Meco_Status);
                                    if (oRec.cardnumber == null)
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@CardNumber", DBNull.Value);
                                    }
                                    else
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@CardNumber", oRec.cardnumber);
                                    }
                                    // Every row written in this batch, whether updated or
                                    // inserted, gets the same event id computed before the loop.
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@eventid", strEventid);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberId", oRec.MemberId);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@TenantId", oRec.Tenantid);
                                    // Key values come last because the WHERE clause follows the
                                    // SET list in the SQL. The auth group again goes as NULL when
                                    // it is 0.
                                    if (oRec.AuthGroupid == 0)
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AuthGroupid", DBNull.Value);
                                    }
                                    else
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AuthGroupid", oRec.AuthGroupid);
                                    }
                                }
                                else
                                {
                                    // MemberEnrollmentID is taken from the record rather than
                                    // generated here. Unlike the update, the insert also sets
                                    // Tenantid, MemberId and AuthGroupid, since they identify the
                                    // new row.
                                    cmdAc_MemberEnrollment.CommandText = "INSERT INTO AC_MemberEnrollment(MemberEnrollmentID, Tenantid,MemberId,MemberName,MemberImagePath,AuthGroupid,Template,Template2,Template3,RegistrationToTenantid," +
                                                                          "MemberEnrollmentKey,MemberEnrollmentKey_new,MemberType,BirthDate,ClientRepName,ClientRepId,ReferredByName,ReferredById," +
                                                                          "OfficeTelno,HomeNo,MobileNo,SecondMobileNo,SecondLandlineNo,Email,PersonalizedMessage,MedicalAlert,GeneralInfo,Gender,Registrationdatetime, AnniversaryDate, createdby,updatedby,createddate,updateddate,MachineId,Balance_due,Sync_Type,Meco_Status,CardNumber,eventid) " +
                                                                          "values(@MemberEnrollmentID, @Tenantid,@MemberId,@MemberName,@MemberImagePath,@AuthGroupid,@Template,@Template2,@Template3,@RegistrationToTenantid," +
                                                                          "@MemberEnrollmentKey,@MemberEnrollmentKey_new,@MemberType,@BirthDate,@ClientRepName,@ClientRepId,@ReferredByName,@ReferredById," +
                                                                          "@OfficeTelno,@HomeNo,@MobileNo,@SecondMobileNo,@SecondLandlineNo,@Email,@PersonalizedMessage,@MedicalAlert,@GeneralInfo,@Gender,@Registrationdatetime,@AnniversaryDate,@createdby,@updatedby,@createddate,@updateddate,@MachineId,@Balance_due,@Sync_Type,@Meco_Status,@CardNumber,@eventid)";

                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberEnrollmentID", oRec.MemberEnrollmentID);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@TenantId", oRec.Tenantid);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberId", oRec.MemberId);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberName", oRec.MemberName);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberImagePath", oRec.MemberImagePath);
                                    if (oRec.AuthGroupid == 0)
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AuthGroupid", DBNull.Value);
                                    }
                                    else
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AuthGroupid", oRec.AuthGroupid);
                                    }                                    
                                    if (oRec.Template == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template", oRec.Template);

                                    if (oRec.Template2 == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template2", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template2", oRec.Template2);

                                    if (oRec.Template3 == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template3", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@Template3", oRec.Template3);

                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@RegistrationToTenantid", oRec.RegistrationToTenantid);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberEnrollmentKey", oRec.MemberEnrollmentKey);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberEnrollmentKey_new", oRec.MemberEnrollmentKey_new);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberType", oRec.MemberType);
                                    if (oRec.BirthDate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@BirthDate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@BirthDate", oRec.BirthDate);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ClientRepName", Convert.ToString(oRec.ClientRepName));
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ClientRepId", oRec.ClientRepId);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ReferredByName", oRec.ReferredByName);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@ReferredById", oRec.ReferredById);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@OfficeTelNo", oRec.OfficeTelNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@HomeNo", oRec.HomeNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MobileNo", oRec.MobileNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@SecondMobileNo", oRec.SecondMobileNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@SecondLandLineNo", oRec.SecondLandLineNo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Email", oRec.Email);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@PersonalizedMessage", Convert.ToString(oRec.PersonalizedMessage));
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MedicalAlert", oRec.MedicalAlert);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@GeneralInfo", oRec.GeneralInfo);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Gender", oRec.Gender);
                                    if (oRec.RegistrationDateTime == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@RegistrationDateTime", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@RegistrationDateTime", oRec.RegistrationDateTime);
                                    if (oRec.AnniversaryDate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AnniversaryDate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@AnniversaryDate", oRec.AnniversaryDate);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@createdby", oRec.createdby);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@updatedby", oRec.updatedby);
                                    if (oRec.createddate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@createddate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@createddate", oRec.createddate);
                                    if (oRec.updateddate == null)
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@updateddate", DBNull.Value);
                                    else
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@updateddate", oRec.updateddate);

                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@MachineId", oRec.MachineId);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Balance_Due", oRec.Balance_Due);
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Sync_Type", oRec.Sync_Type);                                    
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@Meco_Status", oRec.Meco_Status);
                                    if (oRec.cardnumber == null)
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@CardNumber", DBNull.Value);
                                    }
                                    else
                                    {
                                        cmdAc_MemberEnrollment.Parameters.AddWithValue("@CardNumber", oRec.cardnumber);
                                    }
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@eventid", strEventid);
                                }
                                // Closes the existence reader so the connection is free to run the
                                // write that follows.
                                idr.Close();
                                cmdAc_MemberEnrollment.CommandType = CommandType.Text;
                                // Marks this record as the one in flight before its write runs, so
                                // the catch block sees it if this statement or the follow-up
                                // update throws.
                                oAc_MemberEnrollment_Error = oRec;
                                cmdAc_MemberEnrollment.ExecuteNonQuery();

                                cmdAc_MemberEnrollment.Parameters.Clear();
                                // Keyed only by MemberId and TenantId, so these five fields are
                                // copied to every row of the member in that tenant, whatever its
                                // auth group. Example: member 12 in tenant 3 has rows for groups 5
                                // and 7, and writing the group 5 record also refreshes the key,
                                // name, email, anniversary date and balance on the group 7 row.
                                // Eventid and the other columns on those rows are left as they
                                // were.
                                cmdAc_MemberEnrollment.CommandText = "Update AC_MEMBERENROLLMENT Set MemberEnrollmentKey_new=@MemberEnrollmentKey_new,MemberName = @MemberName,Email = @Email,AnniversaryDate=@AnniversaryDate,Balance_Due=@Balance_Due WHere MemberId=@MemberId And TenantId = @TenantId";
                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberEnrollmentKey_new", oRec.MemberEnrollmentKey_new);
                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberName", oRec.MemberName);
                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@Email", oRec.Email);
                                if (oRec.AnniversaryDate == null)
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@AnniversaryDate", DBNull.Value);
                                else
                                    cmdAc_MemberEnrollment.Parameters.AddWithValue("@AnniversaryDate", oRec.AnniversaryDate);

                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@Balance_Due", oRec.Balance_Due);
                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@MemberId", oRec.MemberId);
                                cmdAc_MemberEnrollment.Parameters.AddWithValue("@TenantId", oRec.Tenantid);
                                cmdAc_MemberEnrollment.CommandType = CommandType.Text;
                                // Runs after the main write, so a row just inserted for this
                                // record is included in this update as well.
                                cmdAc_MemberEnrollment.ExecuteNonQuery();

                                // Counts records as they are processed. The count is reset to 0
                                // if the batch does not commit.
                                add += 1;

                            }
                        }
                        // Nothing is saved until this commit. If an exception occurs first,
                        // disposing the transaction rolls everything back, and the method
                        // returns 0.
                        transaction.Commit();
                    }

                    if (conn != null)
                    {
                        conn.Close(); conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown in a message box only when ScreenOption does not
                // contain "No". Otherwise the error is dropped silently. The caller receives 0.
                if (!AccessControl_V2_Controller.Common.ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show(ex.ToString());
                // Holds the record whose write was in flight when the exception was thrown, or the
                // blank record created at the start.
                Ac_MemberEnrollment Errorrownumber = oAc_MemberEnrollment_Error;
                add = 0;

            }
            return add;
        }




        /// <summary>
        /// Returns the UTF-8 bytes of the Base64 text of the input, not the input bytes themselves.
        /// Base64 text is plain ASCII, so the result is 4 × ceil(n / 3) bytes long: 5 input bytes
        /// give 8 characters and therefore 8 bytes. An empty array gives an empty array, and a null
        /// array makes Convert.ToBase64String throw.
        /// </summary>
        public Byte[] GetBytes(Byte[] bytesValue)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string encodedString = Convert.ToBase64String(bytesValue);
            return encoding.GetBytes(encodedString);
        }

        /// <summary>
        /// Upserts access-status rows keyed by Memberid and ProductTypeid, all in one transaction,
        /// and returns the number written, or 0 when any write fails. A null list commits an empty
        /// transaction and returns 0. Progress is reported through pstatus after each record.
        /// </summary>
        public int Ac_MemberAccess_WritetoClient(List<Ac_LiveMemberData> oList)
        {
            int iRef = 0;
            int add = 0;
            // Like the enrollment writer's tracker, it is reassigned before each write so both
            // catch blocks can see the record in flight.
            Ac_LiveMemberData oAc_LiveMemberData_Error = new Ac_LiveMemberData();
            try
            {
                using (OleDbConnection conn = getOleDbConnection())
                {
                    conn.Open();
                    // The inner catch handles failures after the connection opens, and the finally
                    // block closes the connection either way. Failures while getting or opening
                    // the connection reach the outer catch instead, while add is still 0.
                    try
                    {
                        try
                        {
                            // One command object serves every statement, with its parameters
                            // cleared before each record and again after the existence check.
                            OleDbCommand cmdAc_LiveMemberData = new OleDbCommand();

                            using (OleDbTransaction transaction = conn.BeginTransaction())
                            {
                                if (oList != null)
                                {
                                    foreach (Ac_LiveMemberData oRec in oList)
                                    {
                                        cmdAc_LiveMemberData.Parameters.Clear();

                                        // Existence test only. No tenant column is part of this
                                        // key, so one row is kept per member and product type.
                                        cmdAc_LiveMemberData.CommandText = "Select * From ac_memberaccessstatus Where Memberid = @Memberid and Producttypeid=@ProductTypeId";

                                        cmdAc_LiveMemberData.Parameters.AddWithValue("@Memberid", oRec.Memberid);

                                        cmdAc_LiveMemberData.Parameters.AddWithValue("@ProductTypeId", oRec.ProductTypeid);

                                        cmdAc_LiveMemberData.CommandType = CommandType.Text;
                                        cmdAc_LiveMemberData.Connection = conn;
                                        cmdAc_LiveMemberData.Transaction = transaction;
                                        OleDbDataReader idr = cmdAc_LiveMemberData.ExecuteReader();
                                        cmdAc_LiveMemberData.Parameters.Clear();

                                        // For an existing row, DeleteDeviceSyncData runs for the
                                        // member before the update. An exception from it is
                                        // rethrown and leaves the loop. Because the transaction
                                        // was not committed, this batch's pending writes roll
                                        // back, and the inner catch returns 0.
                                        if (idr.HasRows)
                                        {
                                            try
                                            {
                                                DeleteDeviceSyncData(oRec.Memberid);
                                            }
                                            catch (Exception e)
                                            {
                                                throw e;
                                            }

                                            // The SET list, followed by the two key columns in the
                                            // WHERE clause, must match the order of the
                                            // AddWithValue calls below, since OleDb binds them by
                                            // position.
                                            cmdAc_LiveMemberData.CommandText = "Update ac_memberaccessstatus Set " +
                                                "Membername=@Membername, " +
                                                "ValidFrom=@ValidFrom, " +
                                                "ValidTo=@ValidTo,TimingFrom1=@TimingFrom1,TimingsTo1=@TimingsTo1,TimingFrom2=@TimingFrom2,TimingsTo2=@TimingsTo2,TimingFrom3=@TimingFrom3,TimingsTo3=@TimingsTo3,TimingFrom4=@TimingFrom4,TimingsTo4=@TimingsTo4,TimingFrom5=@TimingFrom5,TimingsTo5=@TimingsTo5,UseableDays=@UseableDays,UsedDays=@UsedDays,SessionType=@SessionType,Template=@Template, " +
                                                "DeniedStatus=@DeniedStatus,StatusId=@StatusId ," +
                                                "ProductTypeName=@ProductTypeName,MemberProductinfoid=@MemberProductinfoid,ProductId=@ProductId" +
                                                " Where Memberid=@Memberid and ProductTypeId=@ProductTypeId";

                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@MemberName", Convert.ToString(oRec.Membername));
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ValidFrom", oRec.ValidFrom);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ValidTo", oRec.ValidTo);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom1", oRec.TimingFrom1);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo1", oRec.TimingsTo1);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom2", oRec.TimingFrom2);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo2", oRec.TimingsTo2);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom3", oRec.TimingFrom3);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo3", oRec.TimingsTo3);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom4", oRec.TimingFrom4);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo4", oRec.TimingsTo4);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom5", oRec.TimingFrom5);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo5", oRec.TimingsTo5);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@UseableDays", oRec.UseableDays);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@UsedDays", oRec.UsedDays);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@SessionType", oRec.SessionType);
                                            if (oRec.Template == null)
                                                cmdAc_LiveMemberData.Parameters.AddWithValue("@Template", DBNull.Value);
                                            else
                                                cmdAc_LiveMemberData.Parameters.AddWithValue("@Template", oRec.Template);
                                            // The DeniedStatus column takes the record's STATUS
                                            // value, while StatusId is stored separately.
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@DeniedStatus", oRec.STATUS);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@StatusId", oRec.StatusId);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ProductTypeName", oRec.ProductTypeName);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@MemberProductinfoid", oRec.MemberProductinfoid);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@Productid", oRec.ProductId);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@Memberid", oRec.Memberid);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ProductTypeid", oRec.ProductTypeid);
                                        }
                                        else
                                        {
                                            // The insert sets the key columns Memberid and
                                            // ProductTypeid itself, and parameter order again
                                            // follows the column list.
                                            cmdAc_LiveMemberData.CommandText = "INSERT INTO ac_memberaccessstatus(Memberid, Membername, ValidFrom, ValidTo,TimingFrom1,TimingsTo1,TimingFrom2,TimingsTo2,TimingFrom3,TimingsTo3,TimingFrom4,TimingsTo4,TimingFrom5,TimingsTo5,UseableDays,UsedDays,SessionType,Template, " +
                                                                          "DeniedStatus,StatusId,ProductTypeid,ProductTypeName,MemberProductinfoid,Productid" +
                                                                          ") values(@Memberid, @Membername, @ValidFrom, @ValidTo,@TimingFrom1,@TimingsTo1,@TimingFrom2,@TimingsTo2,@TimingFrom3,@TimingsTo3,@TimingFrom4,@TimingsTo4,@TimingFrom5,@TimingsTo5,@UseableDays,@UsedDays,@SessionType,@Template, " +
                                                                          "@DeniedStatus,@StatusId,@ProductTypeid,@ProductTypeName,@MemberProductinfoid,@Productid" +
                                                                          ")";
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@Memberid", oRec.Memberid);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@MemberName", Convert.ToString(oRec.Membername));
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ValidFrom", oRec.ValidFrom);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ValidTo", oRec.ValidTo);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom1", oRec.TimingFrom1);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo1", oRec.TimingsTo1);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom2", oRec.TimingFrom2);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo2", oRec.TimingsTo2);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom3", oRec.TimingFrom3);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo3", oRec.TimingsTo3);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom4", oRec.TimingFrom4);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo4", oRec.TimingsTo4);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingFrom5", oRec.TimingFrom5);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@TimingsTo5", oRec.TimingsTo5);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@UseableDays", oRec.UseableDays);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@UsedDays", oRec.UsedDays);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@SessionType", oRec.SessionType);
                                            if (oRec.Template == null)
                                                cmdAc_LiveMemberData.Parameters.AddWithValue("@Template", DBNull.Value);
                                            else
                                            {
                                                cmdAc_LiveMemberData.Parameters.AddWithValue("@Template", oRec.Template);
                                            }
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@DeniedStatus", oRec.STATUS);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@StatusId", oRec.StatusId);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ProductTypeid", oRec.ProductTypeid);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@ProductTypeName", oRec.ProductTypeName);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@MemberProductinfoid", oRec.MemberProductinfoid);
                                            cmdAc_LiveMemberData.Parameters.AddWithValue("@Productid", oRec.ProductId);
                                        }
                                        // The existence reader is closed before the write so the
                                        // connection can run it.
                                        idr.Close();
                                        cmdAc_LiveMemberData.CommandType = CommandType.Text;
                                        oAc_LiveMemberData_Error = oRec;
                                        cmdAc_LiveMemberData.ExecuteNonQuery();
                                        // add and iRef rise together here. The inner catch zeroes
                                        // add on failure, while iRef only drives the progress
                                        // text.
                                        add += 1;
                                        iRef += 1;
                                        // Gives text such as "Processing 3 Out Of 10" after the
                                        // third of ten records, with the total taken from the list
                                        // each time.
                                        pstatus.ProgressStatus = "Processing " + iRef + " Out Of " + Enumerable.Count(oList);
                                    }
                                }
                                // Commits only after every record has succeeded; with a null list
                                // it commits an empty transaction.
                                transaction.Commit();
                            }
                        }
                        catch (Exception ex)
                        {
                            // The message is shown only when ScreenOption does not contain "No".
                            // The exception is then swallowed, and 0 is returned.
                            if (!AccessControl_V2_Controller.Common.ApplicationVariables.ScreenOption.Contains("No"))
                                MessageBox.Show(ex.ToString());
                            Ac_LiveMemberData Errorrownumber = oAc_LiveMemberData_Error;
                            add = 0;
                        }
                    }
                    finally
                    {
                        // Closes the connection even after the inner catch has already handled an
                        // error, and the using block then disposes it.
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only for exceptions outside the inner try, such as failure to get or
                // open the connection. add is not reset here, so the method returns whatever count
                // was reached, which is 0 when opening failed.
                if (!AccessControl_V2_Controller.Common.ApplicationVariables.ScreenOption.Contains("No"))
                    MessageBox.Show(ex.ToString());
                // Captures the in-flight record in the same way as the inner catch.
                Ac_LiveMemberData Errorrownumber = oAc_LiveMemberData_Error;

            }
            return add;
        }

    }

}
