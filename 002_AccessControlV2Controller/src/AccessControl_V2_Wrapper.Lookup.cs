/*
 * Looks up enrolled members and staff users in the OleDb database and turns each matching row into
 * a string array added to ArrayLists the caller passes by ref. Each method picks one SQL text by a
 * verification mode or a filter string and binds the key as positional parameters. It then runs
 * the text through Common.Common.oleDbExecuteReader and fills the lists only when the reader
 * reports rows. The palm-vein variants also add a MemoryStream over each row's Template bytes to a
 * second list. Tenant, account type and barcode source come from ApplicationVariables, so results
 * depend on that shared state at call time.
 */
#region NameSpaces
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using AccessControl_V2_Controller.Common;
#endregion

namespace AccessControl_V2_Controller
{
    public partial class AccessControl_V2_Wrapper
    {
        /// <summary>
        /// Finds members and staff users by enrollment key (OnetoOne), by name prefix (OnetoGroup),
        /// or all with templates (OnetoN), using one UNION ALL query over both tables. Returns true
        /// when the query yields any rows; oMember then holds 14-field string arrays and oPalmVein
        /// holds template streams.
        /// </summary>
        public bool Verify_DataExist(string key, Common.Common.VerificatinoMode mode, ref ArrayList oMember, ref ArrayList oPalmVein)
        {
            bool returnStatus = false;
            System.Data.OleDb.OleDbParameter[] para = null;
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();

            // Both lists are created only when oMember is null; in that case any oPalmVein the
            // caller passed is replaced as well.
            if (oMember == null)
            {
                oMember = new ArrayList();
                oPalmVein = new ArrayList();
            }

            switch (mode)
            {
                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoOne:
                    {
                        para = new OleDbParameter[2];

                        // Exact match on the member enrollment key, limited to members whose
                        // meco_status is 'Active'.
                        sbSQL.Append("Select MemberId ,TenantId,'Member'as RecordType, status as RecordStatus , MemberEnrollmentKey_New,Template,Template2,Template3,MemberName ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath,MemberEnrollmentKey as EnrollmentKey   FROM Ac_MemberEnrollment Where meco_status = 'Active' And MemberEnrollmentKey_New = ? ");

                        sbSQL.Append(" Union ALL ");

                        // In a UNION the result columns take their names from the first SELECT.
                        // Userid, EmployeeEnrollmentKey_new and UserName are therefore read below
                        // as MemberId, MemberEnrollmentKey_New and MemberName, even without
                        // aliases here.
                        sbSQL.Append("Select Userid   ,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new  ,Template,Template2,Template3 ,UserName ,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId, '' as ClientRepName,EmployeeImagePath as ImagePath,EmployeeEnrollmentKey as EnrollmentKey from Ac_Users Where Status = YES and EmployeeEnrollmentKey_new = ? ");

                        // OleDb fills the ? markers in array order, so the parameter names play no
                        // part in matching. Both markers get the same key, so a key held by both a
                        // member and a user yields two rows.
                        para[0] = new OleDbParameter("MemberEnrollmentKey_New", key);
                        para[1] = new OleDbParameter("EmployeeEnrollmentKey_new", key);

                    }
                    break;

                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoGroup:
                    {
                        para = new OleDbParameter[2];

                        sbSQL.Append("Select MemberId ,TenantId,'Member'as RecordType,status as RecordStatus , MemberEnrollmentKey_New,Template,Template2,Template3,MemberName ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath,MemberEnrollmentKey as EnrollmentKey    FROM  Ac_MemberEnrollment where meco_status = 'Active' And MemberName LIKE ?");

                        sbSQL.Append(" Union ALL ");

                        sbSQL.Append("Select Userid,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new  ,Template,Template2,Template3 ,UserName ,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId,'' as ClientRepName,EmployeeImagePath as ImagePath,EmployeeEnrollmentKey as EnrollmentKey  from Ac_Users where Status = YES and UserName LIKE ?");

                        // Prefix match: a key of "Jo" becomes "Jo%", matching names such as "John"
                        // or "Joan" in both tables.
                        para[0] = new OleDbParameter("@MemberName", key + "%");
                        para[1] = new OleDbParameter("@UserName", key + "%");

                    }
                    break;
                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoN:
                    {
                        // OnetoN leaves para null because the text has no markers. Members qualify
                        // if any of the three template columns is set, and users need only Status
                        // = True. A row whose Template column is null is still dropped by the loop
                        // below.
                        sbSQL.Append("Select MemberId ,TenantId,'Member'as RecordType,status as RecordStatus , MemberEnrollmentKey_New,Template,Template2,Template3,MemberName ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath,MemberEnrollmentKey as EnrollmentKey FROM Ac_MemberEnrollment where meco_status = 'Active' and (template is not null or template2 is not null or template3 is not null)");

                        sbSQL.Append(" Union ALL ");

                        sbSQL.Append("Select Userid as  MemberId  ,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new AS MemberEnrollmentKey_New,Template,Template2,Template3 ,UserName as MemberName ,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId, '' as ClientRepName,EmployeeImagePath as ImagePath,EmployeeEnrollmentKey as EnrollmentKey from Ac_Users Where Status = True");
                    }
                    break;
            }

            String strQuery = sbSQL.ToString();

            // The using block disposes the reader. When the helper returns null, or the query
            // finds nothing, the method returns false and leaves the caller's lists as they were.
            using (System.Data.OleDb.OleDbDataReader rdr = Common.Common.oleDbExecuteReader(strQuery, para))
            if (rdr != null && rdr.HasRows)
            {
                // Set as soon as the query returns rows, even if every row is later skipped for a
                // null Template.
                returnStatus = true;

                // The lists are cleared only here, so earlier results survive a lookup that finds
                // nothing.
                oMember.Clear();
                oPalmVein.Clear();
                while (rdr.Read())
                {
                        // Field order in each array: 0 RecordType, 1 enrollment key, 2 status, 3
                        // name, 4 TenantName, 5 message, 6 Department, 7 Designation, 8 TenantId,
                        // 9 ClientRepId, 10 ClientRepName, 11 id, 12 ImagePath, 13 EnrollmentKey.
                        // The Template cell is cast straight to byte[].
                        if (!rdr["Template"].Equals(DBNull.Value) && ApplicationVariables.AuthGroupId != AccessControl_V2_Controller.Authentication.AccountType.Client)
                        {
                            System.IO.MemoryStream imag = new System.IO.MemoryStream((byte[])rdr["Template"]);
                            oMember.Add(new string[] { Convert.ToString(rdr["RecordType"]), Convert.ToString(rdr["MemberEnrollmentKey_New"]), Convert.ToString(rdr["RecordStatus"]), Convert.ToString(rdr["MemberName"]), Convert.ToString(rdr["TenantName"]), Convert.ToString(rdr["PersonalizedMessage"]), Convert.ToString(rdr["Department"]), Convert.ToString(rdr["Designation"]), Convert.ToString(rdr["TenantId"]), Convert.ToString(rdr["ClientRepId"]), Convert.ToString(rdr["ClientRepName"]), Convert.ToString(rdr["MemberId"]), Convert.ToString(rdr["ImagePath"]), Convert.ToString(rdr["EnrollmentKey"]) });
                            oPalmVein.Add(imag);
                        }
                        else if (!rdr["Template"].Equals(DBNull.Value))
                        {
                            oMember.Add(new string[] { Convert.ToString(rdr["RecordType"]), Convert.ToString(rdr["MemberEnrollmentKey_New"]), Convert.ToString(rdr["RecordStatus"]), Convert.ToString(rdr["MemberName"]), Convert.ToString(rdr["TenantName"]), Convert.ToString(rdr["PersonalizedMessage"]), Convert.ToString(rdr["Department"]), Convert.ToString(rdr["Designation"]), Convert.ToString(rdr["TenantId"]), Convert.ToString(rdr["ClientRepId"]), Convert.ToString(rdr["ClientRepName"]), Convert.ToString(rdr["MemberId"]), Convert.ToString(rdr["ImagePath"]), Convert.ToString(rdr["EnrollmentKey"]) });
                        }

                }
                rdr.Close();
            }
            return returnStatus;
        }

        /// <summary>
        /// Looks up one member or user by key and returns 17-field rows. The filter chooses the
        /// member table ("Member"), the user table ("Staff"), or both tables in any other case. No
        /// palm-vein data is collected and no row is skipped for a missing template.
        /// </summary>
        public bool Verify_DataExist(string key, ref ArrayList oMember,string filter)
        {
            bool returnStatus = false;
            System.Data.OleDb.OleDbParameter[] para = null;
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();

            if (oMember == null)
            {
                oMember = new ArrayList();
            }

            // A null filter also falls through to default, because no case matches it.
            switch (filter)
            {

                case "Member":
                    para = new OleDbParameter[1];
                   
                    // Lastvisitdate is a correlated subquery taking the latest TimeStamp for this
                    // member from Ac_MemberTimeStamp. It is formatted as text like the anniversary
                    // date, and it is null when the member has no timestamps.
                    sbSQL.Append("Select MemberId as id ,TenantId,'Member'as RecordType, status as RecordStatus , MemberEnrollmentKey_New as EnrollmentKey_new,Template,Template2,Template3,MemberName as Name ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath,Format(AnniversaryDate,'dd mmm yyyy') as  anndate, Balance_Due,Format((select max(TimeStamp) from Ac_MemberTimeStamp where memberid = Mem.MemberId ),'dd mmm yyyy hh:mm:ss AMPM') as Lastvisitdate,MemberEnrollmentKey as EnrollmentKey FROM Ac_MemberEnrollment as Mem ");

                    // When BarcodeVerifyFrom equals barcodeverifyfrom, the key is compared with
                    // the record id rather than with the enrollment key.
                    if (ApplicationVariables.BarcodeVerifyFrom == barcodeverifyfrom) 
                    {
                        sbSQL.Append("Where meco_status = 'Active' And MemberId = ? ");
                    }
                    else
                    {
                        sbSQL.Append("Where meco_status = 'Active' And MemberEnrollmentKey_New = ? ");
                    }

                    // The parameter name mentions the enrollment key, but the value binds to
                    // whichever marker was appended above, so in the barcode case key must hold a
                    // MemberId.
                    para[0] = new OleDbParameter("MemberEnrollmentKey_New", key);
                    
                    break;

                case "Staff":
                    para = new OleDbParameter[1];

                    // Member-only columns are filled with '' so that staff rows have the same 17
                    // names as member rows when read below.
                    sbSQL.Append("Select Userid as id  ,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new As EnrollmentKey_new  ,Template,Template2,Template3 ,UserName as Name ,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId, '' as ClientRepName,EmployeeImagePath as ImagePath,'' as anndate,'' as Balance_Due,'' as Lastvisitdate,EmployeeEnrollmentKey as EnrollmentKey from Ac_Users Where Status = YES ");

                    if (ApplicationVariables.BarcodeVerifyFrom == barcodeverifyfrom) 
                    {
	                    sbSQL.Append("And UserID = ? ");
                    }
                    else
                    {
	                    sbSQL.Append("And EmployeeEnrollmentKey_new = ? ");
                    }
                    

                    para[0] = new OleDbParameter("EmployeeEnrollmentKey_new", key);
                    break;

                default:
                    para = new OleDbParameter[2];

                    sbSQL.Append("Select MemberId as id ,TenantId,'Member'as RecordType, status as RecordStatus , MemberEnrollmentKey_New as EnrollmentKey_new,Template,Template2,Template3,MemberName as Name ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath,Format(AnniversaryDate,'dd mmm yyyy') as  anndate, Balance_Due,Format((select max(TimeStamp) from Ac_MemberTimeStamp where memberid = Mem.MemberId ),'dd mmm yyyy hh:mm:ss AMPM') as Lastvisitdate,MemberEnrollmentKey as EnrollmentKey FROM Ac_MemberEnrollment as Mem ");

                    if (ApplicationVariables.BarcodeVerifyFrom == barcodeverifyfrom)
                    {
                        sbSQL.Append("Where meco_status = 'Active' And MemberId = ? ");
                    }
                    else
                    {
                        sbSQL.Append("Where meco_status = 'Active' And MemberEnrollmentKey_New = ? ");
                    }

                    // para[0] binds the member marker and para[1] the user marker, matching their
                    // order in the SQL text.
                    para[0] = new OleDbParameter("MemberEnrollmentKey_New", key);

                    sbSQL.Append(" Union ALL ");

                    sbSQL.Append("Select Userid as id   ,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new as EnrollmentKey_new ,Template,Template2,Template3 ,UserName as Name,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId, '' as ClientRepName,EmployeeImagePath as ImagePath,'' as anndate,'' as Balance_Due,'' as Lastvisitdate,EmployeeEnrollmentKey as EnrollmentKey from Ac_Users Where Status = YES ");

                    if (ApplicationVariables.BarcodeVerifyFrom == barcodeverifyfrom)
                    {
                     sbSQL.Append("And UserID = ? ");
                    }
                    else
                    {
                     sbSQL.Append("And EmployeeEnrollmentKey_new = ? ");
                     }

                    para[1] = new OleDbParameter("EmployeeEnrollmentKey_new", key);


               break;
            }

            String strQuery = sbSQL.ToString();

            using (System.Data.OleDb.OleDbDataReader rdr = Common.Common.oleDbExecuteReader(strQuery, para))
            if (rdr != null && rdr.HasRows)
            {
                returnStatus = true;

                oMember.Clear();

                while (rdr.Read())
                {
                    // Field order: 0–12 as in the mode-based overload, with Name and id in slots 3
                    // and 11. Then come 13 anndate, 14 Balance_Due, 15 Lastvisitdate and 16
                    // EnrollmentKey; for staff rows, slots 13–15 are empty strings.
                    oMember.Add(new string[] { Convert.ToString(rdr["RecordType"]), Convert.ToString(rdr["EnrollmentKey_new"]), Convert.ToString(rdr["RecordStatus"]), Convert.ToString(rdr["Name"]), Convert.ToString(rdr["TenantName"]), Convert.ToString(rdr["PersonalizedMessage"]), Convert.ToString(rdr["Department"]), Convert.ToString(rdr["Designation"]), Convert.ToString(rdr["TenantId"]), Convert.ToString(rdr["ClientRepId"]), Convert.ToString(rdr["ClientRepName"]), Convert.ToString(rdr["id"]), Convert.ToString(rdr["ImagePath"]), Convert.ToString(rdr["anndate"]), Convert.ToString(rdr["Balance_Due"]), Convert.ToString(rdr["Lastvisitdate"]), Convert.ToString(rdr["EnrollmentKey"]) });
                }
                rdr.Close();
            }
            return returnStatus;
        }

        /// <summary>
        /// Reads product rows for one member from Ac_AccessVerificationCustomer into oproduct as
        /// {ProductID, ProductName, expirydate} arrays, and returns true when any row came back.
        /// </summary>
        public bool getProductDetails(int memberid, ref ArrayList oproduct)
        {
            bool returnStatus = false;
            System.Data.OleDb.OleDbParameter[] para = null;
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();


            if (oproduct == null)
            {
                oproduct = new ArrayList();
                
            }

            // Unlike the other lookups, the list is cleared before the query, so it ends up empty
            // when nothing matches.
            oproduct.Clear();

            para = new OleDbParameter[1];

            // Rows with Status '8' are excluded. Sorting by ValidTo descending with TOP 3 keeps
            // the entries that expire last, and the expiry date is formatted as text such as "dd
            // mmm yyyy".
            sbSQL.Append("SELECT top 3 ProductID, ProductName, FORMAT(ValidTo,'dd mmm yyyy') as expirydate FROM  Ac_AccessVerificationCustomer WHERE Status <> '8' AND  Memberid = ? ORDER BY ValidTo DESC");

            para[0] = new OleDbParameter("Memberid", memberid);

            String strQuery = sbSQL.ToString();

            using (System.Data.OleDb.OleDbDataReader rdr = Common.Common.oleDbExecuteReader(strQuery, para))
            if (rdr != null && rdr.HasRows)
            {
                returnStatus = true;

                oproduct.Clear();
               
                while (rdr.Read())
                {
                    oproduct.Add(new string[] { Convert.ToString(rdr["ProductID"]), Convert.ToString(rdr["ProductName"]), Convert.ToString(rdr["expirydate"])});

                }
                rdr.Close();
            }
            return returnStatus;
        }

        /// <summary>
        /// Member-only palm-vein lookup scoped to the current ApplicationVariables.TenantId for
        /// OnetoOne and OnetoGroup. It returns 13-field arrays, with no EnrollmentKey slot, plus a
        /// template stream for each row whose Template column is set.
        /// </summary>
        public bool Verify_MemberDataExist(string key, Common.Common.VerificatinoMode mode, ref ArrayList oMember, ref ArrayList oPalmVein)
        {
            bool returnStatus = false;
            OleDbParameter[] para = null;
            string strQuery = "";

            if (oMember == null)
            {
                oMember = new ArrayList();
                oPalmVein = new ArrayList();
            }

            switch (mode)
            {
                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoOne:
                    {
                        para = new OleDbParameter[2];

                        // No meco_status filter is applied here, so members of any status are
                        // returned.
                        strQuery = "Select MemberId ,TenantId,'Member'as RecordType, status as RecordStatus , MemberEnrollmentKey_New,Template,Template2,Template3,MemberName ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath   FROM Ac_MemberEnrollment Where MemberEnrollmentKey_New = ? and TenantId=?";
                        para[0] = new OleDbParameter("MemberEnrollmentKey_New", key);
                        para[1] = new OleDbParameter("TenantId", ApplicationVariables.TenantId);
                    }
                    break;

                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoGroup:
                    {
                        para = new OleDbParameter[2];

                        strQuery = "Select MemberId ,TenantId,'Member'as RecordType,status as RecordStatus , MemberEnrollmentKey_New,Template,Template2,Template3,MemberName ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath    FROM  Ac_MemberEnrollment where TenantId = ? and MemberName LIKE ?";
                        // The tenant parameter comes first here because its ? precedes the name
                        // marker in this query; the binding is by position.
                        para[0] = new OleDbParameter("TenantId", ApplicationVariables.TenantId);
                        para[1] = new OleDbParameter("@MemberName", key + "%");
                    }
                    break;
                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoN:
                    {
                        // OnetoN neither filters by tenant nor adds parameters. It asks only for a
                        // non-null Template, which matches the check made in the loop.
                        strQuery = "Select MemberId ,TenantId,'Member'as RecordType,status as RecordStatus , MemberEnrollmentKey_New,Template,Template2,Template3,MemberName ,'' as TenantName,PersonalizedMessage,'' as Department,'' as Designation, ClientRepId, ClientRepName, MemberImagePath as ImagePath  FROM Ac_MemberEnrollment where template is not null";
                    }
                    break;
            }

            
            using (System.Data.OleDb.OleDbDataReader rdr = Common.Common.oleDbExecuteReader(strQuery, para))
            if (rdr != null && rdr.HasRows)
            {
                // True whenever rows exist. In the first two modes this can happen even when no
                // row is kept because Template is null.
                returnStatus = true;
                oMember.Clear();
                oPalmVein.Clear();
                while (rdr.Read())
                {
                    if (!rdr["Template"].Equals(DBNull.Value))
                    {
                        System.IO.MemoryStream imag = new System.IO.MemoryStream((byte[])rdr["Template"]);
                        // Same layout as slots 0–12 of the mode-based overload; every entry added
                        // here is paired with one stream at the same index in oPalmVein.
                        oMember.Add(new string[] { Convert.ToString(rdr["RecordType"]), Convert.ToString(rdr["MemberEnrollmentKey_New"]), Convert.ToString(rdr["RecordStatus"]), Convert.ToString(rdr["MemberName"]), Convert.ToString(rdr["TenantName"]), Convert.ToString(rdr["PersonalizedMessage"]), Convert.ToString(rdr["Department"]), Convert.ToString(rdr["Designation"]), Convert.ToString(rdr["TenantId"]), Convert.ToString(rdr["ClientRepId"]), Convert.ToString(rdr["ClientRepName"]), Convert.ToString(rdr["MemberId"]), Convert.ToString(rdr["ImagePath"]) });
                        oPalmVein.Add(imag);
                    }
                }
                rdr.Close();
            }
            return returnStatus;
        }

        /// <summary>
        /// Staff-only palm-vein lookup over users with Status = YES. It returns 17-field arrays
        /// that carry shift data, with a matching template stream for each row that has a Template.
        /// </summary>
        public bool Verify_StaffDataExist(string key, Common.Common.VerificatinoMode mode, ref ArrayList oStaff, ref ArrayList oPalmVein)
        {
            bool returnStatus = false;
            OleDbParameter[] para = null;
            string strQuery = "";

            if (oStaff == null)
            {
                oStaff = new ArrayList();
                oPalmVein = new ArrayList();
            }

            switch (mode)
            {
                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoOne:
                    {
                        para = new OleDbParameter[1];
                        // Adds shiftId, shiftName, subShiftID and subShiftName, which the member
                        // lookups do not read.
                        strQuery = "Select Userid   ,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new  ,Template,Template2,Template3 ,UserName ,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId, '' as ClientRepName,EmployeeImagePath as ImagePath,shiftId,shiftName,subShiftID,subShiftName from Ac_Users Where Status = YES and EmployeeEnrollmentKey_new = ? ";
                        para[0] = new OleDbParameter("EmployeeEnrollmentKey_new", key);
                    }
                    break;

                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoGroup:
                    {
                        para = new OleDbParameter[1];

                        strQuery = "Select Userid,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new  ,Template,Template2,Template3 ,UserName ,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId,'' as ClientRepName,EmployeeImagePath as ImagePath,shiftId,shiftName,subShiftID,subShiftName  from Ac_Users Where Status = YES and UserName LIKE ?";
                        para[0] = new OleDbParameter("@UserName", key + "%");
                    }
                    break;
                case AccessControl_V2_Controller.Common.Common.VerificatinoMode.OnetoN:
                    {
                        strQuery = "Select Userid   ,TenantId,'User'  as RecordType,status as RecordStatus , EmployeeEnrollmentKey_new  ,Template,Template2,Template3 ,UserName ,'' as TenantName,'' as PersonalizedMessage,Department,Designation, '' as ClientRepId, '' as ClientRepName,EmployeeImagePath as ImagePath,shiftId,shiftName,subShiftID,subShiftName from Ac_Users Where Status = YES";
                    }
                    break;
            }

            
            using (System.Data.OleDb.OleDbDataReader rdr = Common.Common.oleDbExecuteReader(strQuery, para))
            if (rdr != null && rdr.HasRows)
            {
                oStaff.Clear();
                oPalmVein.Clear();
                while (rdr.Read())
                {
                    if (!rdr["Template"].Equals(DBNull.Value))
                    {
                        // Set only when a row with a template is actually added, so rows lacking
                        // templates alone give false. The lists are still cleared in that case.
                        returnStatus = true;
                        System.IO.MemoryStream imag = new System.IO.MemoryStream((byte[])rdr["Template"]);
                        // Slots 0–12 follow the member layout, with UserName as the name and
                        // Userid as the id. Slots 13–16 hold shiftId, shiftName, subShiftID and
                        // subShiftName.
                        oStaff.Add(new string[] { Convert.ToString(rdr["RecordType"]), Convert.ToString(rdr["EmployeeEnrollmentKey_new"]), Convert.ToString(rdr["RecordStatus"]), Convert.ToString(rdr["UserName"]), Convert.ToString(rdr["TenantName"]), Convert.ToString(rdr["PersonalizedMessage"]), Convert.ToString(rdr["Department"]), Convert.ToString(rdr["Designation"]), Convert.ToString(rdr["TenantId"]), Convert.ToString(rdr["ClientRepId"]), Convert.ToString(rdr["ClientRepName"]), Convert.ToString(rdr["Userid"]), Convert.ToString(rdr["ImagePath"]), Convert.ToString(rdr["shiftId"]), Convert.ToString(rdr["shiftName"]), Convert.ToString(rdr["subShiftID"]), Convert.ToString(rdr["subShiftName"]) });
                        oPalmVein.Add(imag);
                    }
                }
                rdr.Close();
            }
            return returnStatus;
        }
    }
}
