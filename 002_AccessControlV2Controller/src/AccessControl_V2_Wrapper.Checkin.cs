/*
 * Decides whether a member may check in at a machine and records each decision as
 * Ac_MemberTimeStamp entries. Ac_MemberProductinfo_Checkin runs one query over the member's rows
 * in ac_accessverificationcustomer. It splits the result with DataView row filters into buckets
 * and acts on the first non-empty bucket in a fixed order: missing base product, valid active,
 * frozen, other current, future, past. It fills the caller's ref lists and writes stamps through
 * WriteToMemberTimeStamp. If the member has no rows at all, it pulls access data from the server
 * once through AC_ProxyContainer and runs the query again. GetMemberValid_Details turns an access
 * word reported by a machine, plus the member's ac_memberaccessstatus row, into a display message
 * and one written stamp. Any exception ends either method with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AccessControl_V2_Controller.Common;
using System.Data;
using AccessControl_V2_Controller.AccessControlService;
using System.Windows.Forms;
using System.Globalization;
using System.Data.SqlClient;

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {

        /// <summary>
        /// Returns true only when a valid active row passes its time check and session limit. In
        /// the multiple-membership popup mode it returns true once every row passes the session
        /// limit. The ref lists collect what the caller shows; memberstampid gets the id of the
        /// last stamp written to the database. The date text is read twice: by Convert.ToDateTime
        /// for day comparisons and by DateTime.Parse with the custom format info for the stamp
        /// times. When ProductType is null or empty, no query runs and the method returns false
        /// without recording anything.
        /// </summary>
        public bool Ac_MemberProductinfo_Checkin(int MachineId, int AuthMachineType, int MemberTenantId, int TimeStampTenantId, int memberid, string date, string[] ProductType, int DefaultProductType, ref List<Ac_AccessVerification> Ac_AccessVerificationCollection, ref List<Ac_MemberTimeStamp> Ac_MemberTimeStampCollection, ref bool timestampStatus, ref int memberstampid, ref string producttypename, string EnrollmentKey)
        {
            // Only ValidateTime in the active-row branches can turn this true; every other branch
            // returns it as false.
            bool Status = false;
            // Reset so the caller sees 0 unless a branch writes a stamp to the database (active,
            // current or past rows).
            memberstampid = 0;
            // Keeps the server refresh to at most one per call. After a refresh, a second pass
            // that still finds no rows records "No Active Membership".
            int ReadingFlag = 0;
            try
            {
                // The loop runs a second time only through the continue after the server read;
                // every other path leaves through break or return.
                while (true)
                {
                    // DateTime.Parse receives this format info whenever it builds TimeStamp and
                    // Createddate from the date text.
                    System.Globalization.DateTimeFormatInfo info = new System.Globalization.DateTimeFormatInfo();
                    info.ShortDatePattern = "ddd dd MMM yyyy, hh:mm:ss tt";

                    StringBuilder sbquery = new StringBuilder();

                    // Base1..Base3 hold, for the row's three base product references, the product
                    // type of a matching active row of the same member, or '0' when there is none.
                    // IIf/ISNULL and the nested FROM parentheses follow the Access SQL dialect
                    // used through OLE DB.
                    sbquery.Append("SELECT ACFINAL.*,");
                    sbquery.Append("       IIf(ISNULL(oBaseProd1.producttype),'0', oBaseProd1.producttype) as [Base1],");
                    sbquery.Append("       IIf(ISNULL(oBaseProd2.producttype),'0', oBaseProd2.producttype) as [Base2],");
                    sbquery.Append("       IIf(ISNULL(oBaseProd3.producttype),'0', oBaseProd3.producttype) as [Base3] ");
                    // ACFINAL is every row of the member; the three derived tables only attach the
                    // matching base rows to it.
                    sbquery.Append("FROM   ((((ac_accessverificationcustomer ACFINAL)");
                    // oBaseProd1 holds the member's active rows whose product type is named as
                    // baseprty1 by any active row of the same member. oBaseProd2 and oBaseProd3
                    // repeat this for baseprty2 and baseprty3.
                    sbquery.Append("         LEFT OUTER JOIN (SELECT * ");
                    sbquery.Append("                          FROM  ac_accessverificationcustomer");
                    sbquery.Append("                          WHERE Status = '1' And memberid = " + memberid + "");
                    sbquery.Append("                                 AND producttype IN (SELECT baseprty1");
                    sbquery.Append("                                                     FROM");
                    sbquery.Append("                                     ac_accessverificationcustomer");
                    sbquery.Append("                                                     WHERE  memberid = " + memberid + "");
                    sbquery.Append("                                                            AND status = '1'))");
                    sbquery.Append("                         oBaseProd1");
                    sbquery.Append("                      ON ACFINAL.baseprty1 = oBaseProd1.producttype)");
                    sbquery.Append("        LEFT OUTER JOIN (SELECT *");
                    sbquery.Append("                         FROM   ac_accessverificationcustomer");
                    sbquery.Append("                         WHERE Status = '1' And memberid = " + memberid + "");
                    sbquery.Append("                                AND producttype IN (SELECT baseprty2");
                    sbquery.Append("                                                    FROM");
                    sbquery.Append("                                    ac_accessverificationcustomer");
                    sbquery.Append("                                                    WHERE  memberid = " + memberid + "");
                    sbquery.Append("                                                           AND status = '1'))");
                    sbquery.Append("                        oBaseProd2");
                    sbquery.Append("                     ON ACFINAL.baseprty2 = oBaseProd2.producttype )");
                    sbquery.Append("\t\tLEFT OUTER JOIN (SELECT *");
                    sbquery.Append("                         FROM   ac_accessverificationcustomer");
                    sbquery.Append("                         WHERE Status = '1' And memberid = " + memberid + "");
                    sbquery.Append("                                AND producttype IN (SELECT baseprty3");
                    sbquery.Append("                                                    FROM");
                    sbquery.Append("                                    ac_accessverificationcustomer");
                    sbquery.Append("                                                    WHERE  memberid = " + memberid + "");
                    sbquery.Append("                                                           AND status = '1'))");
                    sbquery.Append("                        oBaseProd3");
                    sbquery.Append("                     ON ACFINAL.baseprty3 = oBaseProd3.producttype )");
                    // Rows whose ProductType matches a configured DefaultProductType get a value
                    // here, which the ORDER BY added below uses to sort them ahead of others.
                    sbquery.Append("     LEFT JOIN Ac_AuthMachineTenantConfig AMTC ON ACFINAL.ProductType = AMTC.DefaultProductType ");
                    sbquery.Append("WHERE  ACFINAL.memberid = " + memberid + "");
                    // Statuses 2 and 4 are left out. The messages in GetMemberValid_Details map 2
                    // to transferred and 4 to upgraded.
                    sbquery.Append("       AND ACFINAL.status IN ( '0', '1', '3','5', '6', '7' )");

                    if (ProductType != null && ProductType.Length > 0)
                    {
                        // An empty first entry returns false before any query runs, with no stamp
                        // and the ref lists untouched.
                        if (ProductType[0] == "") return false;
                        sbquery.Append(" AND ACFINAL.ProductType in ( ");
                        // Each entry goes through Convert.ToInt32, so only integers reach the SQL
                        // text; for example {"3","12"} becomes "3,12". A non-numeric entry throws,
                        // and the catch returns false.
                        sbquery.Append(String.Join(",", ProductType.Select(p => Convert.ToInt32(p))));
                        // Sorting puts default product types first, then orders by SessionType.
                        // The order decides which row wins in the active and past branches, which
                        // stop at the first usable row.
                        sbquery.Append(" ) Order By AMTC.DefaultProductType desc, ACFINAL.SessionType");

                        // A null result skips every branch, and the method returns false.
                        DataTable CompleteResults = Common.Common.oleDbExecuteDataSet(sbquery.ToString(), null);

                        if (CompleteResults != null)
                        {
                            // Every DataView here is the same CompleteResults.DefaultView object,
                            // so each RowFilter assignment replaces the previous one. ToTable must
                            // copy each bucket before the next filter is set.
                            DataView DVCheckinBaseMembershipCheck = CompleteResults.DefaultView;
                            // Keeps active rows that name at least one base product, none of whose
                            // named base products has an active row. For example, BasePrty1 '4'
                            // with Base1 '0' is kept; if Base1 were '4', the row would be dropped.
                            DVCheckinBaseMembershipCheck.RowFilter = " NOT((BasePrty1 = '0' AND BasePrty2 = '0' And BasePrty3 = '0') OR ( (BasePrty1 <> '0' And Base1 <> '0') OR (BasePrty2 <> '0' And Base2 <> '0') OR (BasePrty3 <> '0' And Base3 <> '0'))) And Status = '1'";
                            DataTable DTCheckinBaseMembershipCheck = DVCheckinBaseMembershipCheck.ToTable();

                            DataView DVCheckinResults = CompleteResults.DefaultView;
                            // The bounds are inclusive, and only the date part of date is compared
                            // because it is formatted as a day-only # literal. Status 5 rows still
                            // qualify when their SessionType is 'Days'.
                            DVCheckinResults.RowFilter = "(Status = 1 OR (Status = 5 And SessionType='Days')) And #" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# >= ValidFrom AND #" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# <= ValidTo";
                            DataTable DTCheckinResults = DVCheckinResults.ToTable();

                            DataView DVSuspendResults = CompleteResults.DefaultView;
                            // Frozen rows (status 3) whose range covers the day.
                            DVSuspendResults.RowFilter = "Status = 3 And #" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# >= ValidFrom AND #" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# <= ValidTo";
                            DataTable DTSuspendResults = DVSuspendResults.ToTable();

                            DataView DVCurrentResults = CompleteResults.DefaultView;
                            // Any row whose range covers the day. This bucket is reached only when
                            // the two filters above found nothing, so in practice it holds
                            // statuses 0, 6, 7 and non-Days status 5.
                            DVCurrentResults.RowFilter = "#" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# >= ValidFrom AND #" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# <= ValidTo";
                            DataTable DTCurrentResults = DVCurrentResults.ToTable();

                            DataView DVFuture = CompleteResults.DefaultView;
                            // Rows whose range starts after the day.
                            DVFuture.RowFilter = "#" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# < ValidFrom";
                            DataTable DtFuture = DVFuture.ToTable();


                            DataView DVPast = CompleteResults.DefaultView;
                            // Rows that ended before the day. The newest ValidTo comes first, so
                            // the past branch's break picks the most recently ended row.
                            DVPast.RowFilter = "#" + Convert.ToDateTime(date).ToString("dd-MMM-yyyy") + "# > ValidTo";
                            DVPast.Sort = "ValidTo Desc";
                            DataTable DtPast = DVPast.ToTable();

                            // The branches below are tried in this order, and only the first
                            // non-empty bucket is handled.
                            if (DTCheckinBaseMembershipCheck.Rows.Count > 0)
                            {
                                // A denial with zero product ids is added to the list and written,
                                // but its id is not kept, so memberstampid stays 0.
                                Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();

                                Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                Ac_MemberTimeStamp.MemberID = memberid;
                                Ac_MemberTimeStamp.ProductType = 0;
                                Ac_MemberTimeStamp.ProductID = 0;
                                Ac_MemberTimeStamp.MemberProductInfoid = 0;
                                Ac_MemberTimeStamp.AccessStatus = false;
                                Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                Ac_MemberTimeStamp.Sync_Type = "Push";
                                Ac_MemberTimeStamp.In = false;
                                Ac_MemberTimeStamp.Out = false;
                                Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                Ac_MemberTimeStamp.MachineId = MachineId;
                                Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                Ac_MemberTimeStamp.AccessStatusReason = "No Base Membership Found";
                                Ac_MemberTimeStamp.falseMessage = "No Base Membership Found";
                                Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);
                                WriteToMemberTimeStamp(Ac_MemberTimeStamp);
                                return false;

                            }

                            else if (DTCheckinResults.Rows.Count > 0)
                            {
                                // Rebinds to the copied table's own view, because
                                // CompleteResults.DefaultView now carries the past filter.
                                DVCheckinResults = DTCheckinResults.DefaultView;

                                // In popup mode with more than one valid row, every row gets a
                                // stamp and a verification entry for the caller to choose from.
                                // None of these stamps is written to the database here.
                                if (Common.ApplicationVariables.MultipleMembershipPopup && (DTCheckinResults.Rows.Count > 1))
                                {
                                    foreach (DataRowView row in DVCheckinResults)
                                    {
                                        Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();
                                        // Status latches: once one row passes ValidateTime, later
                                        // rows record AccessStatus and Out as true even if their
                                        // own time check failed.
                                        timestampStatus = ValidateTime(row, date);
                                        if (!Status)
                                        {
                                            Status = timestampStatus;
                                        }
                                        Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                        Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                        Ac_MemberTimeStamp.MemberID = memberid;
                                        Ac_MemberTimeStamp.ProductType = Convert.ToInt32(row["ProductType"]);
                                        Ac_MemberTimeStamp.ProductID = Convert.ToInt32(row["ProductId"]);
                                        Ac_MemberTimeStamp.MemberProductInfoid = Convert.ToInt32(row["MemberProductInfoid"]);
                                        Ac_MemberTimeStamp.ProductTypeName = Convert.ToString(row["ProductTypeName"]);
                                        producttypename = Ac_MemberTimeStamp.ProductTypeName;
                                        Ac_MemberTimeStamp.AccessStatus = Status;
                                        Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                        Ac_MemberTimeStamp.Sync_Type = "Push";
                                        // In is true only for rows whose SessionType is
                                        // "Sessions".
                                        Ac_MemberTimeStamp.In = Convert.ToString(row["SessionType"]) == "Sessions";
                                        Ac_MemberTimeStamp.Out = Status;
                                        Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                        Ac_MemberTimeStamp.MachineId = MachineId;
                                        Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                        Ac_MemberTimeStamp.AccessStatusReason = GetStatusMessage(Convert.ToInt32(row["status"]), Convert.ToDateTime(row["ValidTo"]).ToString("dd-MMM-yyyy"));

                                        Ac_MemberTimeStamp.falseMessage = "Multiple Membership manaul checkin";
                                        // The stamp is added before the limit check, so the
                                        // changes made below on a limit hit show in the collection
                                        // entry.
                                        Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);
                                        // The limit is reached when used equals or exceeds usable,
                                        // for example 10 <= 10. The return stops the loop, and
                                        // entries already added for earlier rows stay in both
                                        // lists.
                                        if (Convert.ToInt32(row["UseableDays"]) <= Convert.ToInt32(row["UsedDays"]))
                                        {
                                            Ac_MemberTimeStamp.AccessStatusReason = "Session limit exceeded";

                                            Status = Ac_MemberTimeStamp.AccessStatus = Ac_MemberTimeStamp.Out = false;
                                            Ac_MemberTimeStamp.falseMessage = "Not allowed due to session limit";
                                            return Status;
                                        }

                                        // One verification entry per row, marked "Active" with
                                        // ClubName "Checkin", for the caller's selection list.
                                        Ac_AccessVerification Ac_AccessVerification = new Ac_AccessVerification();
                                        Ac_AccessVerification.MemberID = memberid;
                                        Ac_AccessVerification.MemberProductInfoId = Ac_MemberTimeStamp.MemberProductInfoid;
                                        Ac_AccessVerification.ProductName = Convert.ToString(row["ProductName"]);
                                        Ac_AccessVerification.ValidFrom = Convert.ToDateTime(row["ValidFrom"]);
                                        Ac_AccessVerification.ValidTo = Convert.ToDateTime(row["ValidTo"]);
                                        Ac_AccessVerification.Status = "Active";
                                        Ac_AccessVerification.ClubName = "Checkin";
                                        Ac_AccessVerification.falseMessage = Ac_MemberTimeStamp.falseMessage;
                                        Ac_AccessVerificationCollection.Add(Ac_AccessVerification);

                                    }
                                    // Reached only when no row hit its session limit. The
                                    // time-slot result of each row stays in that row's stamp.
                                    return true;
                                }
                                // Counts rows examined so that an exhausted last row can be told
                                // apart from one that still has rows after it.
                                int loopcounter = 0;
                                foreach (DataRowView row in DVCheckinResults)
                                {

                                    // timestampStatus is handed back to the caller and always
                                    // reflects the last row checked. Status is cleared for each
                                    // skipped row, so it reflects the row that is written.
                                    timestampStatus = ValidateTime(row, date);
                                    // A single pass through the time check is enough, because
                                    // Status is cleared at each skip below.
                                    if (!Status)
                                    {
                                        Status = timestampStatus;
                                    }
                                    Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();
                                    Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                    Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                    Ac_MemberTimeStamp.MemberID = memberid;
                                    Ac_MemberTimeStamp.ProductType = Convert.ToInt32(row["ProductType"]);
                                    Ac_MemberTimeStamp.ProductTypeName = Convert.ToString(row["ProductTypeName"]);
                                    producttypename = Ac_MemberTimeStamp.ProductTypeName;
                                    Ac_MemberTimeStamp.ProductID = Convert.ToInt32(row["ProductId"]);
                                    Ac_MemberTimeStamp.MemberProductInfoid = Convert.ToInt32(row["MemberProductInfoid"]);
                                    Ac_MemberTimeStamp.AccessStatus = Status;
                                    Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.Sync_Type = "Push";
                                    Ac_MemberTimeStamp.In = Convert.ToString(row["SessionType"]) == "Sessions";
                                    Ac_MemberTimeStamp.Out = Status;
                                    Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.MachineId = MachineId;
                                    Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                    // The reason text shows the ValidTo day when allowed and a
                                    // time-slot message otherwise. The falseMessage set next is
                                    // the same for both.
                                    Ac_MemberTimeStamp.AccessStatusReason = Status ? "Membership expires on " + Convert.ToDateTime(row["ValidTo"]).ToString("dd-MMM-yyyy") : "Not allowed in this Time-Slot";


                                    Ac_MemberTimeStamp.falseMessage = "Not allowed TimeSlot";
                                    // Every examined row stays in the collection, including rows
                                    // later skipped for their limit. Only the last one examined is
                                    // written to the database.
                                    Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);
                                    loopcounter += 1;
                                    if (Convert.ToInt32(row["UseableDays"]) <= Convert.ToInt32(row["UsedDays"]))
                                    {
                                        // Exemption: a 'Days' row with status 5 whose ValidTo is
                                        // on or after today's date (the time is dropped by the
                                        // short-date round trip) keeps its access despite the
                                        // limit.
                                        if (!(Convert.ToString(row["SessionType"]) == "Days" && Convert.ToDateTime(Convert.ToDateTime(date).ToShortDateString()) <= Convert.ToDateTime(row["ValidTo"]) && Convert.ToString(row["Status"]) == "5"))
                                        {
                                            // If more rows remain, this row is skipped and Status
                                            // is cleared for the next row. For example, with three
                                            // rows of which the first two are exhausted, the
                                            // counter reaches 1 and 2 with skips, and the third
                                            // row is written. If the last row is also exhausted,
                                            // it falls through and is written as denied.
                                            if (DVCheckinResults.Count > 1 && DVCheckinResults.Count != loopcounter)
                                            {
                                                Status = false;
                                                continue;
                                            }
                                            Ac_MemberTimeStamp.AccessStatusReason = "Session limit exceeded";
                                            Status = Ac_MemberTimeStamp.AccessStatus = Ac_MemberTimeStamp.Out = false;
                                            Ac_MemberTimeStamp.falseMessage = "Not allowed due to session limit";

                                        }
                                    }

                                    // Writes exactly one stamp on this path, then leaves the loop.
                                    memberstampid = WriteToMemberTimeStamp(Ac_MemberTimeStamp);
                                    break;
                                }
                            }
                            else if (DTSuspendResults.Rows.Count > 0)
                            {
                                // Rebinds to the copied table's view for the same reason as the
                                // active branch.
                                DVSuspendResults = DTSuspendResults.DefaultView;
                                // Clears the caller's lists so that only frozen entries come back.
                                Ac_MemberTimeStampCollection.Clear();
                                Ac_AccessVerificationCollection.Clear();
                                foreach (DataRowView row in DVSuspendResults)
                                {
                                    // The frozen rows are checked with the future-date time check.
                                    // The result sets only the stamp's AccessStatus and
                                    // falseMessage, never the returned Status, so this branch
                                    // returns false.
                                    timestampStatus = ValidateTimeForFutureDates(row, date);
                                    Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();
                                    Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                    Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                    Ac_MemberTimeStamp.MemberID = memberid;
                                    Ac_MemberTimeStamp.ProductType = Convert.ToInt32(row["ProductType"]);
                                    Ac_MemberTimeStamp.ProductTypeName = Convert.ToString(row["ProductTypeName"]);
                                    producttypename = Ac_MemberTimeStamp.ProductTypeName;
                                    Ac_MemberTimeStamp.ProductID = Convert.ToInt32(row["ProductId"]);
                                    Ac_MemberTimeStamp.MemberProductInfoid = Convert.ToInt32(row["MemberProductInfoid"]);
                                    Ac_MemberTimeStamp.AccessStatus = timestampStatus;
                                    Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.Sync_Type = "Push";
                                    Ac_MemberTimeStamp.In = false;
                                    Ac_MemberTimeStamp.Out = false;
                                    Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.MachineId = MachineId;
                                    Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                    Ac_MemberTimeStamp.AccessStatusReason = GetStatusMessage(Convert.ToInt32(row["status"]), Convert.ToDateTime(row["ValidTo"]).ToString("dd-MMM-yyyy"));
                                    Ac_MemberTimeStamp.falseMessage = timestampStatus ? Ac_MemberTimeStamp.AccessStatusReason : "freeze Not allowed TimeSlot";

                                    Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);
                                    // Same limit rule as in the popup mode, without the 'Days'
                                    // exemption. Returning here leaves entries for earlier rows in
                                    // both lists.
                                    if (Convert.ToInt32(row["UseableDays"]) <= Convert.ToInt32(row["UsedDays"]))
                                    {
                                        Ac_MemberTimeStamp.AccessStatusReason = "Session limit exceeded";
                                        Status = Ac_MemberTimeStamp.AccessStatus = Ac_MemberTimeStamp.Out = false;
                                        Ac_MemberTimeStamp.falseMessage = "Not allowed due to session limit";
                                        return Status;
                                    }
                                    Ac_AccessVerification Ac_AccessVerification = new Ac_AccessVerification();
                                    Ac_AccessVerification.MemberID = memberid;
                                    Ac_AccessVerification.MemberProductInfoId = Ac_MemberTimeStamp.MemberProductInfoid;
                                    Ac_AccessVerification.ProductName = Convert.ToString(row["ProductName"]);
                                    Ac_AccessVerification.ValidFrom = Convert.ToDateTime(row["ValidFrom"]);
                                    Ac_AccessVerification.ValidTo = Convert.ToDateTime(row["ValidTo"]);
                                    // Frozen rows are offered as "Freeze" with their
                                    // Min_Freezing_day and ClubName "Activate". No stamp in this
                                    // branch is written to the database, so memberstampid stays 0.
                                    Ac_AccessVerification.Status = "Freeze";

                                    Ac_AccessVerification.Min_Freezing_day = Convert.ToInt32(row["Min_Freezing_day"]);
                                    Ac_AccessVerification.ClubName = "Activate";
                                    Ac_AccessVerification.falseMessage = Ac_MemberTimeStamp.falseMessage;
                                    Ac_AccessVerificationCollection.Add(Ac_AccessVerification);

                                }

                            }
                            else if (DTCurrentResults.Rows.Count > 0)
                            {
                                // Each row here (inactive, expired, suspended or cancelled within
                                // its range) is written as a denial. memberstampid ends as the id
                                // of the last row written.
                                DVCurrentResults = DTCurrentResults.DefaultView;
                                foreach (DataRowView row in DVCurrentResults)
                                {
                                    Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();
                                    Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                    Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                    Ac_MemberTimeStamp.MemberID = memberid;
                                    Ac_MemberTimeStamp.ProductType = Convert.ToInt32(row["ProductType"]);
                                    Ac_MemberTimeStamp.ProductTypeName = Convert.ToString(row["ProductTypeName"]);
                                    producttypename = Ac_MemberTimeStamp.ProductTypeName;
                                    Ac_MemberTimeStamp.ProductID = Convert.ToInt32(row["ProductId"]);
                                    Ac_MemberTimeStamp.MemberProductInfoid = Convert.ToInt32(row["MemberProductInfoid"]);
                                    Ac_MemberTimeStamp.AccessStatus = false;
                                    Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.Sync_Type = "Push";
                                    Ac_MemberTimeStamp.In = false;
                                    Ac_MemberTimeStamp.Out = false;
                                    Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.MachineId = MachineId;
                                    Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                    Ac_MemberTimeStamp.AccessStatusReason = GetStatusMessage(Convert.ToInt32(row["status"]), Convert.ToDateTime(row["ValidTo"]).ToString("dd-MMM-yyyy"));
                                    Ac_MemberTimeStamp.falseMessage = Ac_MemberTimeStamp.AccessStatusReason;
                                    memberstampid = WriteToMemberTimeStamp(Ac_MemberTimeStamp);
                                    Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);



                                }
                            }
                            else if (DtFuture.Rows.Count > 0)//FUTURE
                            {
                                // Like the frozen branch: the lists are cleared, no stamp is
                                // written to the database, and the method returns false.
                                DVFuture = DtFuture.DefaultView;
                                Ac_MemberTimeStampCollection.Clear();
                                Ac_AccessVerificationCollection.Clear();
                                foreach (DataRowView row in DVFuture)
                                {
                                    timestampStatus = ValidateTimeForFutureDates(row, date);
                                    Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();
                                    Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                    Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                    Ac_MemberTimeStamp.MemberID = memberid;
                                    Ac_MemberTimeStamp.ProductType = Convert.ToInt32(row["ProductType"]);
                                    Ac_MemberTimeStamp.ProductID = Convert.ToInt32(row["ProductId"]);
                                    Ac_MemberTimeStamp.MemberProductInfoid = Convert.ToInt32(row["MemberProductInfoid"]);
                                    Ac_MemberTimeStamp.ProductTypeName = Convert.ToString(row["ProductTypeName"]);
                                    producttypename = Ac_MemberTimeStamp.ProductTypeName;
                                    Ac_MemberTimeStamp.AccessStatus = timestampStatus;
                                    Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.Sync_Type = "Push";
                                    Ac_MemberTimeStamp.In = false;
                                    Ac_MemberTimeStamp.Out = false;
                                    Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.MachineId = MachineId;
                                    Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                    Ac_MemberTimeStamp.AccessStatusReason = GetStatusMessage(Convert.ToInt32(row["status"]), Convert.ToDateTime(row["ValidTo"]).ToString("dd-MMM-yyyy"));
                                    Ac_MemberTimeStamp.falseMessage = "Future activation";
                                    Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);
                                    // If the limit is reached, the method returns false at once
                                    // and keeps the entries already added for earlier rows.
                                    if (Convert.ToInt32(row["UseableDays"]) <= Convert.ToInt32(row["UsedDays"]))
                                    {
                                        Ac_MemberTimeStamp.AccessStatusReason = "Session limit exceeded";
                                        Status = Ac_MemberTimeStamp.AccessStatus = Ac_MemberTimeStamp.Out = false;
                                        Ac_MemberTimeStamp.falseMessage = "Not allowed due to session limit";
                                        return Status;
                                    }
                                    Ac_AccessVerification Ac_AccessVerification = new Ac_AccessVerification();
                                    Ac_AccessVerification.MemberID = memberid;
                                    Ac_AccessVerification.MemberProductInfoId = Ac_MemberTimeStamp.MemberProductInfoid;
                                    Ac_AccessVerification.ProductName = Convert.ToString(row["ProductName"]);
                                    Ac_AccessVerification.ValidFrom = Convert.ToDateTime(row["ValidFrom"]);
                                    Ac_AccessVerification.ValidTo = Convert.ToDateTime(row["ValidTo"]);
                                    // Future rows are offered as "In Active" with ClubName
                                    // "Activate".
                                    Ac_AccessVerification.Status = "In Active";
                                    Ac_AccessVerification.ClubName = "Activate";
                                    Ac_AccessVerification.falseMessage = Ac_MemberTimeStamp.falseMessage;
                                    Ac_AccessVerificationCollection.Add(Ac_AccessVerification);
                                }
                            }
                            else if (DtPast.Rows.Count > 0)//PAST
                            {
                                // Only the first row is written, and because of the ValidTo Desc
                                // sort, that is the most recently ended membership.
                                DVPast = DtPast.DefaultView;
                                foreach (DataRowView row in DVPast)
                                {
                                    Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();
                                    Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                    Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                    Ac_MemberTimeStamp.MemberID = memberid;
                                    Ac_MemberTimeStamp.ProductType = Convert.ToInt32(row["ProductType"]);
                                    Ac_MemberTimeStamp.ProductTypeName = Convert.ToString(row["ProductTypeName"]);
                                    producttypename = Ac_MemberTimeStamp.ProductTypeName;
                                    Ac_MemberTimeStamp.ProductID = Convert.ToInt32(row["ProductId"]);
                                    Ac_MemberTimeStamp.MemberProductInfoid = Convert.ToInt32(row["MemberProductInfoid"]);
                                    Ac_MemberTimeStamp.AccessStatus = false;
                                    Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.Sync_Type = "Push";
                                    Ac_MemberTimeStamp.In = false;
                                    Ac_MemberTimeStamp.Out = false;
                                    Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.MachineId = MachineId;
                                    Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                    Ac_MemberTimeStamp.AccessStatusReason = GetStatusMessage(Convert.ToInt32(row["status"]), Convert.ToDateTime(row["ValidTo"]).ToString("dd-MMM-yyyy"));
                                    Ac_MemberTimeStamp.falseMessage = Ac_MemberTimeStamp.AccessStatusReason;
                                    memberstampid = WriteToMemberTimeStamp(Ac_MemberTimeStamp);
                                    Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);
                                    break;
                                }
                            }

                            else
                            {
                                // The member has no rows for these product types. The first time,
                                // access data is read from the server with the machine key and
                                // EnrollmentKey and written to the local store.
                                if (ReadingFlag == 0)
                                {
                                    AC_ProxyContainer Proxy = new AC_ProxyContainer();


                                    List<Ac_AccessVerification> MemberAccessCollection = Proxy.Ac_AccessVerification_ReadFromServer(MemberTenantId, MachineId, Common.ApplicationVariables.MachineKey, EnrollmentKey);
                                    Proxy.Ac_AccessVerification_WritetoClient(MemberAccessCollection);
                                    ReadingFlag = 1;
                                    // Re-runs the whole query against the refreshed local data.
                                    continue;
                                }
                                else
                                {
                                    // Still no rows after the refresh: a zero-id denial is
                                    // recorded and written, and its id is not kept.
                                    Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();
                                    Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                                    Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                                    Ac_MemberTimeStamp.MemberID = memberid;
                                    Ac_MemberTimeStamp.ProductType = 0;
                                    Ac_MemberTimeStamp.ProductID = 0;
                                    Ac_MemberTimeStamp.MemberProductInfoid = 0;
                                    Ac_MemberTimeStamp.AccessStatus = false;
                                    Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.Sync_Type = "Push";
                                    Ac_MemberTimeStamp.In = false;
                                    Ac_MemberTimeStamp.Out = false;
                                    Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                                    Ac_MemberTimeStamp.MachineId = MachineId;
                                    Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                                    Ac_MemberTimeStamp.AccessStatusReason = "No Active Membership";
                                    Ac_MemberTimeStamp.falseMessage = Ac_MemberTimeStamp.AccessStatusReason;
                                    Ac_MemberTimeStampCollection.Add(Ac_MemberTimeStamp);
                                    WriteToMemberTimeStamp(Ac_MemberTimeStamp);
                                    break;
                                }

                            }
                        }
                    }
                    // Ends the loop after any branch that did not return or continue, and also
                    // when ProductType was null or empty.
                    break;
                }

            }
            catch (Exception ex)
            {
                // Any failure here returns false, whether from date parsing, a missing column, a
                // value that will not convert, or the server read, even if Status was already
                // true. The ref lists may be partly filled.
                Status = false;
            }

            return Status;
        }
        /// <summary>
        /// Given an access word from the machine ("granted", "expired" or "accessrule", in any
        /// case), reads the member's first ac_memberaccessstatus row, sets the message to show and
        /// writes one stamp. Returns true only for "granted" with StatusId "1" when the session
        /// limit is not reached. Machine_Info simply echoes accessstatus.
        /// </summary>
        public bool GetMemberValid_Details(String accessstatus, int memberid, int MachineId, int AuthMachineType, int MemberTenantId, int TimeStampTenantId, ref String Machine_Info, ref String Machine_MessageShow)
        {
            bool Status = false;
            // The stamp time is the application's server time, formatted to minutes and parsed
            // back with the custom format info.
            string date = Common.ApplicationVariables.ServerDateTime.ToString("dd-MMM-yyyy HH:mm");
            DateTimeFormatInfo info = new System.Globalization.DateTimeFormatInfo();
            info.ShortDatePattern = "ddd dd MMM yyyy, hh:mm:ss tt";
            try
            {

                DataTable DTCard_Validation = new DataTable();
                // Only the first returned row is used; any further rows are ignored.
                string query = "select *  from ac_memberaccessstatus where memberid=" + memberid + "";
                DTCard_Validation = Common.Common.oleDbExecuteDataSet(query, null);
                string SatusID = "";
                Machine_Info = accessstatus;
                // The default message stays when no case below matches, for example "granted" with
                // a status other than 1, or an unrecognised word.
                Machine_MessageShow = "Please check membership details.";
                if (DTCard_Validation != null)
                {
                    if (DTCard_Validation.Rows.Count > 0)
                    {
                        SatusID = Convert.ToString(DTCard_Validation.Rows[0]["StatusId"]);
                        // Convert.ToString turns a null into an empty string, so the comparisons
                        // below simply find no match.
                        if (Convert.ToString(accessstatus).ToLower() == "granted")
                        {
                            if (SatusID == "1")
                            {
                                Status = true;
                                Machine_MessageShow = "Membership expires on " + Convert.ToDateTime(DTCard_Validation.Rows[0]["ValidTo"]).ToString("dd-MMM-yyyy");
                            }
                        }
                        else if (Convert.ToString(accessstatus).ToLower() == "expired")
                        {
                            // For "expired", only statuses 0, 5 and 3 get their own text; the
                            // others keep the default message.
                            if (SatusID == "0")
                            {
                                Machine_MessageShow = "Membership In-Active";
                            }
                            else if (SatusID == "5")
                            {
                                Machine_MessageShow = "Membership Expired";
                            }
                            else if (SatusID == "3")
                            {
                                Machine_MessageShow = "Membership Freezed";
                            }
                        }
                        else if (Convert.ToString(accessstatus).ToLower() == "accessrule")
                        {
                            // For "accessrule", status 1 means an active membership used outside
                            // its time slot. The other statuses use the same texts as the
                            // status-code mapping.
                            if (SatusID == "0")
                            {
                                Machine_MessageShow = "Membership In-Active";
                            }
                            else if (SatusID == "1")
                            {
                                Machine_MessageShow = "Not Allowed In This Time-Slot";
                            }
                            else if (SatusID == "2")
                            {
                                Machine_MessageShow = "Membership Transferred";
                            }
                            else if (SatusID == "3")
                            {
                                Machine_MessageShow = "Membership Freezed";
                            }
                            else if (SatusID == "4")
                            {
                                Machine_MessageShow = "Membership Upgraded";
                            }
                            else if (SatusID == "5")
                            {
                                Machine_MessageShow = "Membership Expired";
                            }
                            else if (SatusID == "6")
                            {
                                Machine_MessageShow = "Membership Suspended";
                            }
                            else if (SatusID == "7")
                            {
                                Machine_MessageShow = "Membership Cancelled";
                            }

                        }
                        // A stamp is built and written whenever a row exists, whatever the access
                        // word was. In and Out stay false.
                        Ac_MemberTimeStamp Ac_MemberTimeStamp = new Ac_MemberTimeStamp();

                        Ac_MemberTimeStamp.TimeStampTenantid = TimeStampTenantId;
                        Ac_MemberTimeStamp.MemberTenantId = MemberTenantId;
                        Ac_MemberTimeStamp.MemberID = memberid;
                        Ac_MemberTimeStamp.ProductType = Convert.ToInt32(DTCard_Validation.Rows[0]["ProductTypeId"]);
                        Ac_MemberTimeStamp.ProductTypeName = Convert.ToString(DTCard_Validation.Rows[0]["ProductTypeName"]);
                        Ac_MemberTimeStamp.ProductID = Convert.ToInt32(DTCard_Validation.Rows[0]["ProductId"]);
                        Ac_MemberTimeStamp.MemberProductInfoid = Convert.ToInt32(DTCard_Validation.Rows[0]["MemberProductinfoid"]);
                        Ac_MemberTimeStamp.AccessStatus = Status;
                        Ac_MemberTimeStamp.TimeStamp = DateTime.Parse(date, info);
                        Ac_MemberTimeStamp.Sync_Type = "Push";
                        Ac_MemberTimeStamp.In = false;
                        Ac_MemberTimeStamp.Out = false;
                        Ac_MemberTimeStamp.Createddate = DateTime.Parse(date, info);
                        Ac_MemberTimeStamp.MachineId = MachineId;
                        Ac_MemberTimeStamp.AuthMachineType = AuthMachineType;
                        // With "accessrule" and status 1, the time-slot text replaces
                        // GetStatusMessage, matching the message chosen above.
                        Ac_MemberTimeStamp.AccessStatusReason = ((Convert.ToInt32(DTCard_Validation.Rows[0]["StatusId"]) == 1) && accessstatus.ToLower() == "accessrule") ? "Not Allowed In This Time-Slot" : GetStatusMessage(Convert.ToInt32(DTCard_Validation.Rows[0]["StatusId"]), Convert.ToDateTime(DTCard_Validation.Rows[0]["ValidTo"]).ToString("dd-MMM-yyyy"));
                        Ac_MemberTimeStamp.falseMessage = Ac_MemberTimeStamp.AccessStatusReason;
                        // Same session-limit rule and 'Days'/status 5 exemption as the check-in
                        // path. On a limit hit, even a granted result becomes false.
                        if (Convert.ToInt32(DTCard_Validation.Rows[0]["UseableDays"]) <= Convert.ToInt32(DTCard_Validation.Rows[0]["UsedDays"]))
                        {
                            if (!(Convert.ToString(DTCard_Validation.Rows[0]["SessionType"]) == "Days" && Convert.ToDateTime(Convert.ToDateTime(date).ToShortDateString()) <= Convert.ToDateTime(DTCard_Validation.Rows[0]["ValidTo"]) && Convert.ToString(DTCard_Validation.Rows[0]["Status"]) == "5"))
                            {
                                Ac_MemberTimeStamp.AccessStatusReason = "Session limit exceeded";
                                Status = Ac_MemberTimeStamp.AccessStatus = Ac_MemberTimeStamp.Out = false;
                                Ac_MemberTimeStamp.falseMessage = "Not allowed due to session limit";
                            }
                        }
                        // The stamp id returned here is not passed back.
                        WriteToMemberTimeStamp(Ac_MemberTimeStamp);
                    }

                }

            }
            catch (Exception ex)
            {
                // A failed query, a missing column or an unconvertible value ends with false.
                // Nothing is written if the failure comes before WriteToMemberTimeStamp.
                Status = false;

            }
            // With a null table or no rows, nothing is written and the default message is returned
            // with false.
            return Status;
        }
    }
}
