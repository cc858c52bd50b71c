/*
 * Records gate entries for members and users in an Access-style database through OleDb.
 * Ac_MemberProductinfoNew_Checkin takes a first verdict from GetMemberValid_Details, then pairs
 * the member's product rows with their access-status rows. It builds one Ac_MemberTimeStamp per
 * pair for the caller's list and denies products whose allowance is used up. The two update
 * methods rewrite a product row in a transaction and then log through WriteToMemberTimeStamp,
 * which inserts the row and, when Out was set, adds a used day, normally once per day for
 * day-based products. The writers swallow exceptions, so their failures surface only as a false or
 * 0 result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AccessControl_V2_Controller.Common;
using AccessControl_V2_Controller.AccessControlService;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        #region Ac AccessVerification
        /// <summary>
        /// Returns whether the member may enter and fills Ac_MemberTimeStampCollection with one
        /// entry for each pairing of a product row and an access-status row. producttypename ends
        /// up holding the name from the last entry built. The result starts from
        /// GetMemberValid_Details, but once any status row is read it is overwritten by whether
        /// accessstatusreason is "Granted", and the usage check may then clear it.
        /// </summary>
        public Boolean Ac_MemberProductinfoNew_Checkin(int MachineId, int AuthMachineType, int MemberTenantId, int TimeStampTenantId, int memberid, string date,string[] ProductType,int DefaultProductType, string accessstatusreason, ref List<Ac_AccessVerification> Ac_AccessVerificationCollection, ref List<Ac_MemberTimeStamp> Ac_MemberTimeStampCollection, ref bool timestampStatus, ref int memberstampid,ref string producttypename, string EnrollmentKey, ref string Machine_Info, ref string Machine_MessageShow)
        {
            #region << Variables >>
            bool isGrantedFinal = false;
            // memberstampid is reset on every call, so the caller's previous value never survives.
            memberstampid = 0;
            #endregion << Variables >>
            try
            {
                // First verdict, which also fills the machine info and message outputs; it stands
                // as the result only when no status row is processed below.
                isGrantedFinal = GetMemberValid_Details(accessstatusreason, memberid, MachineId, AuthMachineType, MemberTenantId, TimeStampTenantId, ref Machine_Info, ref Machine_MessageShow);

                // Provider used by DateTime.Parse for the incoming date string; a string it cannot
                // read throws, and the catch then turns the whole check-in into a denial.
                DateTimeFormatInfo format = new DateTimeFormatInfo();
                format.ShortDatePattern = "ddd dd MMM yyyy, hh:mm:ss tt";
                StringBuilder selectQuery = new StringBuilder();

                // Returns every product row of the member in the listed statuses, each extended
                // with Base1 to Base3. Each of these is the product type of the member's active
                // (status '1') product that the row's baseprty1 to baseprty3 column points to, or
                // '0' when there is no such active product.
                selectQuery.Append("SELECT ACFINAL.*,");
                selectQuery.Append("       IIf(ISNULL(oBaseProd1.producttype),'0', oBaseProd1.producttype) as [Base1],");
                selectQuery.Append("       IIf(ISNULL(oBaseProd2.producttype),'0', oBaseProd2.producttype) as [Base2],");
                selectQuery.Append("       IIf(ISNULL(oBaseProd3.producttype),'0', oBaseProd3.producttype) as [Base3] ");
                selectQuery.Append("FROM   ((((ac_accessverificationcustomer ACFINAL)");
                // The derived table keeps only the member's active rows whose product type is
                // named as baseprty1 by some active row of the same member; the outer join then
                // matches it to this row's own baseprty1.
                selectQuery.Append("         LEFT OUTER JOIN (SELECT * ");
                selectQuery.Append("                          FROM  ac_accessverificationcustomer");
                selectQuery.Append("                          WHERE Status = '1' And memberid = " + memberid + "");
                selectQuery.Append("                                 AND producttype IN (SELECT baseprty1");
                selectQuery.Append("                                                     FROM");
                selectQuery.Append("                                     ac_accessverificationcustomer");
                selectQuery.Append("                                                     WHERE  memberid = " + memberid + "");
                selectQuery.Append("                                                            AND status = '1'))");
                selectQuery.Append("                         oBaseProd1");
                selectQuery.Append("                      ON ACFINAL.baseprty1 = oBaseProd1.producttype)");
                // Same construction as the first join, for baseprty2.
                selectQuery.Append("        LEFT OUTER JOIN (SELECT *");
                selectQuery.Append("                         FROM   ac_accessverificationcustomer");
                selectQuery.Append("                         WHERE Status = '1' And memberid = " + memberid + "");
                selectQuery.Append("                                AND producttype IN (SELECT baseprty2");
                selectQuery.Append("                                                    FROM");
                selectQuery.Append("                                    ac_accessverificationcustomer");
                selectQuery.Append("                                                    WHERE  memberid = " + memberid + "");
                selectQuery.Append("                                                           AND status = '1'))");
                selectQuery.Append("                        oBaseProd2");
                selectQuery.Append("                     ON ACFINAL.baseprty2 = oBaseProd2.producttype )");
                // Same construction again, for baseprty3.
                selectQuery.Append("		LEFT OUTER JOIN (SELECT *");
                selectQuery.Append("                         FROM   ac_accessverificationcustomer");
                selectQuery.Append("                         WHERE Status = '1' And memberid = " + memberid + "");
                selectQuery.Append("                                AND producttype IN (SELECT baseprty3");
                selectQuery.Append("                                                    FROM");
                selectQuery.Append("                                    ac_accessverificationcustomer");
                selectQuery.Append("                                                    WHERE  memberid = " + memberid + "");
                selectQuery.Append("                                                           AND status = '1'))");
                selectQuery.Append("                        oBaseProd3");
                selectQuery.Append("                     ON ACFINAL.baseprty3 = oBaseProd3.producttype )");
                // Joining the tenant config on DefaultProductType lets the ORDER BY below rank
                // rows by their configured default product type.
                selectQuery.Append("     LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType ");
                // memberid is an int, so only digits are spliced into the text here and in the
                // sub-queries.
                selectQuery.Append("WHERE  ACFINAL.memberid = " + memberid + "");
                // Rows in statuses 2, 4, 8 or any other code never reach the loop, so they produce
                // no timestamp entry.
                selectQuery.Append("       AND ACFINAL.status IN ( '0', '1', '3','5', '6', '7' )");
                // Without a product filter no query runs: the method falls through with the
                // GetMemberValid_Details verdict and leaves the collection untouched.
                if (ProductType!=null)
                {
                    if (ProductType.Length !=0)
                    {
                        // Only the first element is tested for emptiness, and an empty string
                        // there denies at once. A later empty or non-numeric element makes
                        // Convert.ToInt32 throw, which the catch also turns into false.
                        if (ProductType[0] == "")
                            return false;
                        else
                        {
                            selectQuery.Append(" AND ACFINAL.ProductType in ( ");
                            // Each requested type is parsed and re-rendered with the invariant
                            // culture, so the IN list holds plain integers; for example {"3","7"}
                            // becomes 3,7.
                            selectQuery.Append(string.Join(",", ProductType.Select(p => Convert.ToInt32(p).ToString(CultureInfo.InvariantCulture)).ToArray()));
                            // The ordering decides which row is processed first and which product
                            // name is left in producttypename; SessionType breaks ties.
                            selectQuery.Append(" ) Order By AMTC.DefaultProductType desc, ACFINAL.SessionType");

                            // Runs with no parameters because every value is already in the text;
                            // a null table skips everything and keeps the earlier verdict.
                            DataTable dt = Common.Common.oleDbExecuteDataSet(selectQuery.ToString(), null);

                            if (dt != null)
                            {
                                // Iterates the default view, so rows arrive in the query's order.
                                foreach (DataRowView dr in dt.DefaultView)
                                {
                                    StringBuilder reasonquery = new StringBuilder();
                                    // The same status query runs once per product row. With two
                                    // product rows and one status row, two entries are built, each
                                    // pairing that status with a different product.
                                    reasonquery.Append("SELECT Memberid,MemberName,ValidFrom,ValidTo,DeniedStatus,StatusId from  ac_memberaccessstatus where Memberid=" + memberid + "");

                                    OleDbDataReader memberrow = Common.Common.oleDbExecuteReader(reasonquery.ToString(),null);

                                    if (memberrow!=null)
                                    {
                                        if (memberrow.HasRows)
                                        {
                                            while(memberrow.Read())
                                            {
                                                // Replaces the GetMemberValid_Details verdict. From
                                                // here only the exact, case-sensitive "Granted"
                                                // grants, and each later pairing overwrites the
                                                // value set by an earlier one.
                                                isGrantedFinal = accessstatusreason == "Granted" ? true : false;
                                                Ac_MemberTimeStamp MemberTimeStampObj = new Ac_MemberTimeStamp();
                                                MemberTimeStampObj.TimeStampTenantid = TimeStampTenantId;
                                                MemberTimeStampObj.MemberTenantId = MemberTenantId;
                                                MemberTimeStampObj.MemberID = memberid;
                                                MemberTimeStampObj.ProductType = Convert.ToInt32(dr["ProductType"]);
                                                MemberTimeStampObj.ProductTypeName = Convert.ToString(dr["ProductTypeName"]);
                                                producttypename = MemberTimeStampObj.ProductTypeName;
                                                MemberTimeStampObj.ProductID = Convert.ToInt32(dr["ProductId"]);
                                                MemberTimeStampObj.MemberProductInfoid = Convert.ToInt32(dr["MemberProductInfoid"]);
                                                MemberTimeStampObj.AccessStatus = isGrantedFinal;
                                                // TimeStamp and Createddate both come from the
                                                // caller's date string, not from the machine or
                                                // server clock.
                                                MemberTimeStampObj.TimeStamp = DateTime.Parse(date, format);
                                                MemberTimeStampObj.Sync_Type = "Push";
                                                // In is set only for session-counted products;
                                                // WriteToMemberTimeStamp reads it to decide whether
                                                // every entry counts or only the first of the day.
                                                MemberTimeStampObj.In = Convert.ToString(dr["SessionType"]) == "Sessions" ? true : false;
                                                // Out mirrors the grant and is the flag
                                                // WriteToMemberTimeStamp uses to decide whether to
                                                // add a used day.
                                                MemberTimeStampObj.Out = isGrantedFinal;
                                                MemberTimeStampObj.Createddate = DateTime.Parse(date, format);
                                                MemberTimeStampObj.MachineId = MachineId;
                                                MemberTimeStampObj.AuthMachineType = AuthMachineType;
                                                // StatusId 1 combined with an "accessrule" reason,
                                                // in any letter case, is reported as a time-slot
                                                // refusal. Every other case takes GetStatusMessage's
                                                // text, with ValidTo formatted for the status 1
                                                // expiry message.
                                                MemberTimeStampObj.AccessStatusReason = Convert.ToInt32(memberrow["StatusId"]) == 1 && accessstatusreason.ToLower() == "accessrule" ?
                                                                                    "Not Allowed In This Time-Slot" : GetStatusMessage((Convert.ToInt32(memberrow["StatusId"])),Convert.ToDateTime(memberrow["ValidTo"]).ToString("dd-MMM-yyyy"));
                                                // falseMessage starts equal to the reason and is
                                                // replaced only by the usage-limit branch.
                                                MemberTimeStampObj.falseMessage = MemberTimeStampObj.AccessStatusReason;
                                                Ac_MemberTimeStampCollection.Add(MemberTimeStampObj);
                                                // The usage check runs only once the allowance is
                                                // used up, e.g. UseableDays 10 and UsedDays 10. At
                                                // UsedDays 9 the entry keeps its earlier verdict.
                                                if ((Convert.ToInt32(dr["UseableDays"]) <= Convert.ToInt32(dr["UsedDays"])))
                                                {
                                                    // A used-up row still passes only when it is
                                                    // day-based, today's date with the time dropped is
                                                    // not after its ValidTo, and its status is not '5'.
                                                    // For example, "Sessions" with 10 of 10 used is
                                                    // denied whatever the dates, while "Days" with
                                                    // ValidTo still ahead and status "1" keeps its
                                                    // verdict.
                                                    if (!((Convert.ToString(dr["SessionType"]) == "Days" && Convert.ToDateTime(Convert.ToDateTime(date).ToShortDateString()) <= Convert.ToDateTime(dr["ValidTo"])
                                                   && Convert.ToString(dr["Status"]) != "5")))
                                                    {
                                                        MemberTimeStampObj.AccessStatusReason = "Session limit exceeded";
                                                        MemberTimeStampObj.falseMessage = "Not allowed due to session limit";
                                                        // Clears the method result as well as the entry, so
                                                        // the whole check-in is denied unless a later
                                                        // iteration reassigns isGrantedFinal from
                                                        // accessstatusreason.
                                                        isGrantedFinal = MemberTimeStampObj.AccessStatus = MemberTimeStampObj.Out = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            catch (Exception ex)
            {
                // Any failure, from an unreadable date string to a database error, is reported as
                // denial; entries already added stay in the caller's list.
                isGrantedFinal = false;
            }

            return isGrantedFinal;
        }

        private void ProxySingleton_IntimateAccessDeniedReasonToMemberComplete(String message)
        {
        }

        /// <summary>
        /// Marks a member's product row active and records an entry. In one transaction it adds a
        /// used day, writes ValidFrom and ValidTo from acveri, sets Status '1' and flags the row
        /// for Push sync, then logs acmemb with an expiry message. acveri.ValidFrom and ValidTo
        /// must have values: a missing one throws, the exception is swallowed, and nothing is
        /// written.
        /// </summary>
        public void updateFutureinactiveMembership(Ac_AccessVerification acveri, Ac_MemberTimeStamp acmemb)
        {
            try
            {
                using (OleDbConnection connection = getOleDbConnection())
                {
                    connection.Open();

                    OleDbCommand command = new OleDbCommand();

                    using (OleDbTransaction sqlTran = connection.BeginTransaction())
                    {

                        command.CommandType = CommandType.Text;

                        command.Connection = connection;
                        // The command must carry the pending transaction; OleDb refuses to execute
                        // a command on a connection with an open local transaction otherwise.
                        command.Transaction = sqlTran;
                        // OleDb matches these placeholders by position, not by name, so the
                        // AddWithValue calls below must stay in the order the placeholders appear
                        // in this text.
                        command.CommandText = "Update Ac_AccessVerificationCustomer Set  UsedDays = UsedDays + 1 , ValidFrom = @ValidFrom, ValidTo = @ValidTo, [Status] = @Status, UpdatedDate = @UpdatedDate, Sync_Type = @Sync_Type, EventId = @EventId Where MemberProductInfoId = @MemberProductInfoId AND MemberId = @MemberId";

                        // Dates are bound as short date strings in the current culture, so the
                        // database has to read that culture's date format.
                        command.Parameters.AddWithValue("@ValidFrom", acveri.ValidFrom.Value.ToShortDateString());
                        command.Parameters.AddWithValue("@ValidTo", acveri.ValidTo.Value.ToShortDateString());
                        command.Parameters.AddWithValue("@Status", "1");
                        // UpdatedDate is the server's date without the time.
                        command.Parameters.AddWithValue("@UpdatedDate", ApplicationVariables.ServerDateTime.ToShortDateString());
                        command.Parameters.AddWithValue("@Sync_Type", "Push");
                        command.Parameters.AddWithValue("@EventId", "0");
                        command.Parameters.AddWithValue("@MemberProductInfoId", acveri.MemberProductInfoId);
                        command.Parameters.AddWithValue("@MemberId", acveri.MemberID);

                        command.CommandType = CommandType.Text;
                        command.ExecuteNonQuery();

                        // The timestamp is logged only after this commit, on its own connection
                        // inside WriteToMemberTimeStamp, so a failed log leaves the product update
                        // in place.
                        sqlTran.Commit();

                        // Overwrites any reason the caller set on acmemb, using the new ValidTo.
                        acmemb.AccessStatusReason = "Membership expires on " + Convert.ToDateTime(acveri.ValidTo.Value).ToString("dd-MMM-yyyy");
                        // The update above already counted today's entry, so the insert must not
                        // count it again.
                        acmemb.Out = false;
                        WriteToMemberTimeStamp(acmemb);
                    }
                    // Closes explicitly; the using block disposes the connection again afterwards.
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Reads the freeze record for one member product and returns null when none matches. TOP 1
        /// limits the result to one row, which is copied field by field through FFConversion. This
        /// method has no catch, so database errors reach the caller.
        /// </summary>
        public MemberProduct_Freeze GetMemberProduct_Freeze(int MemberProductInfoId,int MemberId)
        {
            MemberProduct_Freeze result = null;
            using (OleDbConnection connection = getOleDbConnection())
            {
                connection.Open();
                OleDbCommand command = new OleDbCommand();
                command.Connection = connection;
                // Parameters bind by position, so MemberProductInfoId must be added before
                // MemberId to match the WHERE clause.
                command.CommandText = "select TOP 1 CustomerId,ProductId,FreezFromDate,FreezToDate,UpdatedBy,Updateddate,PackageId,CampaginId,tenantId,Status,Comments,MemberProductInfoId,GroupPaymentId,Comment,EventId,Sync_Type from MemberProduct_Freeze Where MemberProductInfoId = @MemberProductInfoId AND MemberId = @MemberId";
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@MemberProductInfoId", MemberProductInfoId);
                command.Parameters.AddWithValue("@MemberId", MemberId);
                OleDbDataReader reader = command.ExecuteReader();
                // The object is created only when rows exist, which is what makes null mean that
                // no freeze record was found.
                if (reader != null && reader.HasRows)
                {
                    result = new MemberProduct_Freeze();
                    while (reader.Read())
                    {
                        result.CustomerId = FFConversion.AssignInt(reader["CustomerId"]);
                        result.ProductId = FFConversion.AssignInt(reader["ProductId"]);
                        result.FreezFromDate = FFConversion.AssignDateTime(reader["FreezFromDate"]);
                        result.FreezToDate = FFConversion.AssignDateTime(reader["FreezToDate"]);
                        result.UpdatedBy = FFConversion.AssignInt(reader["UpdatedBy"]);
                        result.Updateddate = FFConversion.AssignDateTime(reader["Updateddate"]);
                        result.PackageId = FFConversion.AssignInt(reader["PackageId"]);
                        result.CampaginId = FFConversion.AssignInt(reader["CampaginId"]);
                        result.tenantId = FFConversion.AssignInt(reader["tenantId"]);
                        result.Status = FFConversion.AssignString(reader["Status"]);
                        result.Comments = FFConversion.AssignString(reader["Comments"]);
                        result.MemberProductInfoId = FFConversion.AssignInt(reader["MemberProductInfoId"]);
                        result.GroupPaymentId = FFConversion.AssignString(reader["GroupPaymentId"]);
                        result.Comment = FFConversion.AssignString(reader["Comment"]);
                        result.EventId = FFConversion.AssignInt(reader["EventId"]);
                    }
                    reader.Close();
                }
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return result;
        }
        /// <summary>
        /// Follows the same flow as updateFutureinactiveMembership, with three differences:
        /// ValidFrom is left as it is, ValidTo is bound as the date value itself rather than as a
        /// string, and acmemb's reason is kept as the caller set it.
        /// </summary>
        public void updateProductFreezingMembership(Ac_AccessVerification acveri, Ac_MemberTimeStamp acmemb)
        {
            try
            {
                using (OleDbConnection connection = getOleDbConnection())
                {
                    connection.Open();

                    OleDbCommand command = new OleDbCommand();

                    using (OleDbTransaction sqlTran = connection.BeginTransaction())
                    {

                        command.CommandType = CommandType.Text;

                        command.Connection = connection;
                        command.Transaction = sqlTran;
                        command.CommandText = "Update Ac_AccessVerificationCustomer Set UsedDays = UsedDays + 1, ValidTo = @ValidTo, [Status] = @Status, UpdatedDate = @UpdatedDate, Sync_Type = @Sync_Type, EventId = @EventId Where MemberProductInfoId = @MemberProductInfoId AND MemberId = @MemberId";

                        command.Parameters.AddWithValue("@ValidTo", acveri.ValidTo);
                        command.Parameters.AddWithValue("@Status", "1");
                        command.Parameters.AddWithValue("@UpdatedDate", ApplicationVariables.ServerDateTime.ToShortDateString());
                        command.Parameters.AddWithValue("@Sync_Type", "Push");
                        command.Parameters.AddWithValue("@EventId", "0");
                        command.Parameters.AddWithValue("@MemberProductInfoId", acveri.MemberProductInfoId);
                        command.Parameters.AddWithValue("@MemberId", acveri.MemberID);

                        command.CommandType = CommandType.Text;
                        command.ExecuteNonQuery();
                        command.Parameters.Clear();

                        sqlTran.Commit();

                        // The update above already counted today's entry, so the insert must not
                        // count it again.
                        acmemb.Out = false;
                        WriteToMemberTimeStamp(acmemb);
                    }
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }        
        public void WriteToMemberTimeStamp(Int32 TimeStampTenantId, Int32 MemberTenantId,Int32 MemberId, Int32 ProductType,Int32 ProductId,Int32 Memberproductinfoid,String AccessStatus , String date,Boolean granted)
        {
            List<Ac_MemberTimeStamp> Ac_MemberTimeStampCollection = new List<Ac_MemberTimeStamp>();
            Ac_MemberTimeStamp MemberTimeStampObj = new Ac_MemberTimeStamp();
            MemberTimeStampObj.TimeStampTenantid = TimeStampTenantId;
            MemberTimeStampObj.MemberTenantId = MemberTenantId;
        }

        /// <summary>
        /// Inserts one Ac_MemberTimestamp row and returns its new id, or 0 if the insert affects no
        /// row or anything throws. In and Out decide whether a usage day is added afterwards. Both
        /// are reset to false on objMemberTimeStamp, and the stored row holds false for both. The
        /// insert and any UsedDays update share one transaction.
        /// </summary>
        public int WriteToMemberTimeStamp(Ac_MemberTimeStamp objMemberTimeStamp)
        {
            int result = 0;
            // isIn keeps the caller's In flag, which marks a session-counted product, after the
            // field is cleared.
            Boolean isIn = false;
            // isLastIn keeps the caller's Out flag, which asks for the usage update after the
            // insert.
            Boolean isLastIn = false;
            try
            {
                using (OleDbConnection connection = getOleDbConnection())
                {
                    connection.Open();

                    OleDbCommand command = new OleDbCommand();

                    using (OleDbTransaction sqlTran = connection.BeginTransaction())
                    {

                        command.CommandType = CommandType.Text;

                        command.Connection = connection;
                        command.Transaction = sqlTran;
                        // Placeholder order must match the AddWithValue order below because OleDb
                        // binds by position; the two lists line up column for column.
                        command.CommandText = "Insert into Ac_MemberTimestamp(TimeStampTenantid,MemberTenantId,MemberID,AuthMachineType,ProductType,ProductID,AccessStatus,MemberProductInfoid,AccessVerificationId,AccessStatusReason,[TimeStamp],[In],[Out],Createddate,MachineId,EventId, Sync_Type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments) values(@TimeStampTenantid,@MemberTenantId,@MemberID,@AuthMachineType,@ProductType,@ProductID,@AccessStatus,@MemberProductInfoid,@AccessVerificationId,@AccessStatusReason,@TimeStamp,@In,@Out,@Createddate,@MachineId, @EventId, @Sync_Type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments);";
                        
                        command.Parameters.AddWithValue("@TimeStampTenantid", objMemberTimeStamp.TimeStampTenantid);
                        command.Parameters.AddWithValue("@MemberTenantId", objMemberTimeStamp.MemberTenantId);
                        command.Parameters.AddWithValue("@MemberID", objMemberTimeStamp.MemberID);
                        command.Parameters.AddWithValue("@AuthMachineType", objMemberTimeStamp.AuthMachineType);
                        command.Parameters.AddWithValue("@ProductType", objMemberTimeStamp.ProductType);
                        command.Parameters.AddWithValue("@ProductID", objMemberTimeStamp.ProductID);
                        command.Parameters.AddWithValue("@AccessStatus", objMemberTimeStamp.AccessStatus);
                        command.Parameters.AddWithValue("@MemberProductInfoid", objMemberTimeStamp.MemberProductInfoid);
                        command.Parameters.AddWithValue("@AccessVerificationId", objMemberTimeStamp.AccessVerficationId);
                        if (objMemberTimeStamp.AccessStatusReason == null) command.Parameters.AddWithValue("@AccessStatusReason", DBNull.Value); else command.Parameters.AddWithValue("@AccessStatusReason", objMemberTimeStamp.AccessStatusReason);
                        if (objMemberTimeStamp.TimeStamp == null) command.Parameters.AddWithValue("@TimeStamp", DBNull.Value); else command.Parameters.AddWithValue("@TimeStamp", objMemberTimeStamp.TimeStamp);
                        // The flags are captured and then cleared before binding, so @In and @Out
                        // are bound as false and the caller's object comes back with both cleared.
                        if (objMemberTimeStamp.In == true)
                        {
                            isIn = true;
                            objMemberTimeStamp.In = false;
                        }
                        if (objMemberTimeStamp.Out == true)
                        {
                            isLastIn = true;
                            objMemberTimeStamp.Out = false;
                        }
                        command.Parameters.AddWithValue("@In", objMemberTimeStamp.In);
                        command.Parameters.AddWithValue("@Out", objMemberTimeStamp.Out);
                        if (objMemberTimeStamp.Createddate == null) command.Parameters.AddWithValue("@Createddate", DBNull.Value); else command.Parameters.AddWithValue("@Createddate", objMemberTimeStamp.Createddate);
                        command.Parameters.AddWithValue("@MachineId", objMemberTimeStamp.MachineId);
                        command.Parameters.AddWithValue("@EventId", objMemberTimeStamp.EventId);
                        command.Parameters.AddWithValue("@Sync_Type", objMemberTimeStamp.Sync_Type);
                        // MachineTime is this PC's clock and ServerTime the cached server clock,
                        // both as text; TimeType records which of the two ApplicationVariables
                        // marks as in use.
                        command.Parameters.AddWithValue("@MachineTime", DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"));
                        command.Parameters.AddWithValue("@ServerTime", ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy hh:mm tt"));
                        command.Parameters.AddWithValue("@TimeType", ApplicationVariables.IsServerTime ? "Server" : "Machine");
                        // The offline verification details come from shared ApplicationVariables
                        // state, so the same admin, time and comments are stamped on every row
                        // written while they are set.
                        command.Parameters.AddWithValue("@MachineTimeVerifiedby", ApplicationVariables.OfflineAdminID);
                        if (ApplicationVariables.OfflineVerifiedTime == null) command.Parameters.AddWithValue("@VerifiedTime", DBNull.Value); else command.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));
                        if (ApplicationVariables.VerifiedComments == null) command.Parameters.AddWithValue("@VerifiedComments", DBNull.Value); else command.Parameters.AddWithValue("@VerifiedComments", ApplicationVariables.VerifiedComments);
                        command.CommandType = CommandType.Text;

                        int createMemberResult = command.ExecuteNonQuery();
                        if (createMemberResult > 0)
                        {
                            // @@IDENTITY gives the autonumber last generated on this connection,
                            // which is the row just inserted.
                            command.CommandText = "SELECT @@IDENTITY;";

                            result = Convert.ToInt32(command.ExecuteScalar());
                        }
                        // The usage update runs only when Out was set. The update methods clear
                        // Out first because they have already added the day themselves.
                        if (isLastIn)
                        {
                            command.Parameters.Clear();

                            OleDbDataReader reader = null;
                            // Loads every timestamp the member has on the server's current date,
                            // comparing dates as 'dd MM yyyy' text. The row inserted above is
                            // visible here because it shares the transaction.
                            command.CommandText = "Select * From Ac_MemberTimestamp Where format(TimeStamp,'dd MM yyyy') = @currentdate And Memberid = @MemberID";
                            command.Parameters.AddWithValue("@currentdate", ApplicationVariables.ServerDateTime.Date.ToString("dd MM yyyy"));
                            command.Parameters.AddWithValue("@MemberID", objMemberTimeStamp.MemberID);
                            command.CommandType = CommandType.Text;
                            reader = command.ExecuteReader();
                            DataTable objMemberTimeStampTable = new DataTable();
                            objMemberTimeStampTable.Load(reader);
                            // isIndb becomes true when any of today's rows belongs to this same
                            // member product.
                            Boolean isIndb = false;
                            foreach (DataRow timestamprow in objMemberTimeStampTable.Rows)
                            {
                                if (Convert.ToInt32(timestamprow["MemberProductInfoid"]) == objMemberTimeStamp.MemberProductInfoid)
                                    isIndb = true;
                            }
                            // A day is counted when the row just inserted is today's only row,
                            // when the product is session-counted, or when no row today belongs to
                            // this product. A "Days" product entered twice in one day counts on
                            // the first entry (one row) but not on the second (two rows, isIn
                            // false, a matching row). A "Sessions" product counts every time.
                            if (objMemberTimeStampTable.Rows.Count == 1 || isIn || !isIndb)
                            {
                                command.Parameters.Clear();
                                // When UseableDays equals UsedDays+1, e.g. 10 and 9, this entry
                                // uses the last allowance: ValidTo becomes today's server date,
                                // Status '5' and Sync_Type 'Push'. Otherwise UsedDays grows,
                                // Sync_Type is set to 'Sync', and ValidTo and Status are
                                // unchanged.
                                command.CommandText = "Update Ac_AccessVerificationCustomer Set  UsedDays = UsedDays + 1, Sync_Type = IIF(UseableDays=(UsedDays+1),'Push','Sync'), ValidTo = IIF(UseableDays=(UsedDays+1),@ExpiryDate,ValidTo), Status = IIF(UseableDays=(UsedDays+1),'5',Status) Where MemberProductInfoid = @MemberProductInfoid And MemberID = @MemberID";
                                command.Parameters.AddWithValue("@ExpiryDate", ApplicationVariables.ServerDateTime.ToShortDateString());
                                command.Parameters.AddWithValue("@MemberProductInfoid", objMemberTimeStamp.MemberProductInfoid);
                                command.Parameters.AddWithValue("@MemberID", objMemberTimeStamp.MemberID);
                                command.CommandType = CommandType.Text;
                                int updateAccessVerification = command.ExecuteNonQuery();
                            }
                        }
                        // If any step above throws, nothing is committed; disposing the
                        // uncommitted transaction rolls the insert back.
                        sqlTran.Commit();

                    }
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // Stays 0 after a failure because the swallowed exception skips the identity
            // assignment.
            return result;
        }

        /// <summary>
        /// Inserts one Ac_UserTimestamp row in a transaction, with the same clock and
        /// offline-verification columns as the member writer. In and Out are stored as given and no
        /// usage counters change. The method returns 0 whatever happens, so callers cannot tell
        /// success from a swallowed failure.
        /// </summary>
        public int WriteToUserTimeStamp(Ac_UserTimeStamp objUserTimeStamp)
        {
            # region << VARS >>
            int result = 0;
            string TimeStamp = "";
            #endregion
            try
            {
                using (OleDbConnection connection = getOleDbConnection())
                {
                    connection.Open();

                    OleDbCommand command = new OleDbCommand();

                    using (OleDbTransaction sqlTran = connection.BeginTransaction())
                    {

                        command.CommandType = CommandType.Text;

                        command.Connection = connection;
                        command.Transaction = sqlTran;
                        // OleDb binds by position, so the parameters below follow this column
                        // order; @UserId and @In differ in letter case from the text, which
                        // positional binding ignores.
                        command.CommandText = "Insert into Ac_UserTimestamp(TimeStampTenantid,UserTenantId,UserID,AuthMachineType,AccessStatus,AccessStatusReason,[TimeStamp],[IN],[Out],Createddate,MachineId,EventId,Sync_Type,MachineTime,ServerTime,TimeType,MachineTimeVerifiedby,VerifiedTime,VerifiedComments) values(@TimeStampTenantid,@UserTenantId,@UserID,@AuthMachineType,@AccessStatus,@AccessStatusReason,@TimeStamp,@IN,@Out,@Createddate,@MachineId,@EventId,@Sync_Type,@MachineTime,@ServerTime,@TimeType,@MachineTimeVerifiedby,@VerifiedTime,@VerifiedComments);";

                        command.Parameters.AddWithValue("@TimeStampTenantid", objUserTimeStamp.TimeStampTenantid);
                        command.Parameters.AddWithValue("@UserTenantId", objUserTimeStamp.UserTenantId);
                        command.Parameters.AddWithValue("@UserId", objUserTimeStamp.UserId);
                        command.Parameters.AddWithValue("@AuthMachineType", objUserTimeStamp.AuthMachineType);
                        command.Parameters.AddWithValue("@AccessStatus", objUserTimeStamp.AccessStatus);
                        if (objUserTimeStamp.AccessStatusReason == null) command.Parameters.AddWithValue("@AccessStatusReason", DBNull.Value); else command.Parameters.AddWithValue("@AccessStatusReason", objUserTimeStamp.AccessStatusReason);
                        if (objUserTimeStamp.TimeStamp == null) command.Parameters.AddWithValue("@TimeStamp", DBNull.Value); else
                        {
                            // The timestamp is bound as text built with this custom format rather
                            // than as a DateTime value.
                            TimeStamp = Convert.ToDateTime(objUserTimeStamp.TimeStamp).ToString("dd- MMM- yyyy HH: mm");
                            command.Parameters.AddWithValue("@TimeStamp", TimeStamp);
                        }
                        command.Parameters.AddWithValue("@In", objUserTimeStamp.In);
                        command.Parameters.AddWithValue("@Out", objUserTimeStamp.Out);
                        if (objUserTimeStamp.Createddate == null) command.Parameters.AddWithValue("@Createddate", DBNull.Value); else command.Parameters.AddWithValue("@Createddate", objUserTimeStamp.Createddate);
                        command.Parameters.AddWithValue("@MachineId", objUserTimeStamp.MachineId);
                        command.Parameters.AddWithValue("@EventId", objUserTimeStamp.EventId);
                        command.Parameters.AddWithValue("@Sync_Type", objUserTimeStamp.Sync_Type);
                        command.Parameters.AddWithValue("@MachineTime", DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"));
                        command.Parameters.AddWithValue("@ServerTime", ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy hh:mm tt"));
                        command.Parameters.AddWithValue("@TimeType", ApplicationVariables.IsServerTime ? "Server" : "Machine");
                        command.Parameters.AddWithValue("@MachineTimeVerifiedby", ApplicationVariables.OfflineAdminID);
                        if (ApplicationVariables.OfflineVerifiedTime == null) command.Parameters.AddWithValue("@VerifiedTime", DBNull.Value); else command.Parameters.AddWithValue("@VerifiedTime", ApplicationVariables.OfflineVerifiedTime.Value.ToString("dd-MMM-yyyy hh:mm:ss tt"));
                        if (ApplicationVariables.VerifiedComments == null) command.Parameters.AddWithValue("@VerifiedComments", DBNull.Value); else command.Parameters.AddWithValue("@VerifiedComments", ApplicationVariables.VerifiedComments);
                        command.CommandType = CommandType.Text;
                        command.ExecuteNonQuery();
                        sqlTran.Commit();

                    }
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return result;
        }     

        /// <summary>
        /// Maps a membership status code to the message shown at the gate. Only code 1 uses
        /// validto, appended as given; any code outside 0 to 8, such as -1 or 9, gives "No
        /// membership found".
        /// </summary>
        public string GetStatusMessage(int status,string validto)
        {
            // 0 => Membership is inactive, 1 => Membership is active, 2 => Membership is transfered, 3 => Membership is freezed,
            // 4 => Membership is upgraded,5 => Membership is expired, 6 => Membership is suspended, 7 => Membership is terminated, 8 => Membership is erroneous 
            string message = "";
            if (status == 0)
                message = "Membership is inactive";
            else if (status == 1)
                message = "Membership expires on " + validto;
            else if (status == 2)
                message = "Membership transfered";
            else if (status == 3)
                message = "Membership freezed";
            else if (status == 4)
                message = "Membership upgraded";
            else if (status == 5)
                message = "Membership expired";
            else if (status == 6)
                message = "Membership suspended";
            else if (status == 7)
                message = "Membership terminated";
            else if (status == 8)
                message = "Membership erroneous";
            else
                message = "No membership found";
          
            return message;
        }

    }
    #endregion

}
