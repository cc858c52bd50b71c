/*
 * Static helpers that read and write an OLE DB database for the access-control controller. They
 * read and reset the sync status, map a device enrollment key to a member or user id, and check
 * whether an id already has a stored timestamp. Each method opens its own connection from
 * Common.getOleDbConnection and closes it before returning, so calls share no state. Three methods
 * swallow every exception and return a default ("", null or false); the status reset lets errors
 * reach the caller. The RecordType that GetMemberid returns ("Member" or "User") uses the same
 * strings the timestamp check branches on.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using AccessControl_V2_Controller.Common;

namespace AccessControl_V2_Controller.DataAccessLayer
{
    public class DataAccess
    {
        /// <summary>
        /// Returns the SyncInitBy value from ac_syncstatus. If there are several rows, the last one
        /// read wins; if there are no rows or anything fails, the empty string is returned.
        /// </summary>
        public static string getCurrentSyncIP()
        {
            string syncIPAddress = "";
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                try
                {
                    connection.Open();

                    OleDbCommand cmd = new OleDbCommand();
                    cmd.CommandText = "SELECT SyncInitBy FROM ac_syncstatus";
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = connection;
                    OleDbDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            syncIPAddress = Convert.ToString(dr["SyncInitBy"]);
                        }
                        dr.Close();
                    }
                    cmd.Dispose();
                }
                catch
                {
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }

            return syncIPAddress;
        }

        /// <summary>
        /// Releases the sync flag by setting SyncInProgress to 0 and SyncInitBy to '' on every row,
        /// since the statement has no WHERE clause. There is no catch, so a failed open or update
        /// reaches the caller after the finally has closed the connection.
        /// </summary>
        public static void updatesyncStatus()
        {
            using (OleDbConnection conn = Common.Common.getOleDbConnection())
            {
                try
                { 
                    conn.Open();

                    OleDbCommand cmd = new OleDbCommand();
                    cmd.Connection = conn;

                    cmd.CommandText = "Update ac_syncstatus set SyncInProgress = 0 , SyncInitBy =''";
                    cmd.CommandType = CommandType.Text;

                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }            
                }
            }
        }

        /// <summary>
        /// Searches both Ac_MemberEnrollment and Ac_Users for the enrollment key and returns (id,
        /// "Member" or "User"). If both tables match, the last row read wins. It returns null when
        /// nothing matches, when the key is null (ToString throws inside the try) or on any other
        /// error.
        /// </summary>
        public static Tuple<string,string> GetMemberid(string _enrollNumber)
        {
            Tuple<string,string>  memberid=null;

            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                try
                {
                    connection.Open();

                    OleDbCommand cmd = new OleDbCommand();
                    // OLE DB binds ? placeholders by position, not by name, so oo[0] fills the
                    // member half of the UNION and oo[1] the user half. Both carry the same key
                    // with single quotes removed.
                    OleDbParameter[] oo = new OleDbParameter[2];
                    StringBuilder stBuilt = new StringBuilder();
                    stBuilt.Append("Select Distinct MemberId ,TenantId,'Member'as RecordType,status as RecordStatus,MemberEnrollmentKey_New as EnrollmentKey " +
                     " FROM Ac_MemberEnrollment where MemberEnrollmentKey_New in (?)");
                    stBuilt.Append(" Union ALL ");
                    stBuilt.Append("Select Distinct Userid as  MemberId  ,TenantId,'User'  as RecordType,status as RecordStatus,EmployeeEnrollmentKey_New as EnrollmentKey " +
                        "from Ac_Users Where EmployeeEnrollmentKey_New in (?)");

                    oo[0] = new OleDbParameter("MemberEnrollmentKey_New", _enrollNumber.ToString().Replace("'", ""));
                    oo[1] = new OleDbParameter("EmployeeEnrollmentKey_New", _enrollNumber.ToString().Replace("'", ""));
                    
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = connection;


                    OleDbDataReader dr = Common.Common.oleDbExecuteReader(stBuilt.ToString(), oo);
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            memberid = new Tuple<string, string>(dr["MemberId"].ToString(),dr["RecordType"].ToString() );
                            
                        }
                        dr.Close();
                    }
                    cmd.Dispose();
                }
                catch
                {
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }
            return memberid;
        }

        /// <summary>
        /// Returns true when a timestamp row exists for the id at exactly usertimestamp. Only
        /// recordtype "User" (case-sensitive) queries Ac_UserTimeStamp; any other value, such as
        /// "Member" or "user", queries Ac_MemberTimeStamp.
        /// </summary>
        public static bool usertpcheckfromdeviceanddatabase(long Memberid, string recordtype, string usertimestamp)
        {
            using (OleDbConnection connection = Common.Common.getOleDbConnection())
            {
                try
                {
                    connection.Open();

                    OleDbCommand cmd = new OleDbCommand();
                    StringBuilder stBuilt = new StringBuilder();
                    // The values are joined into the SQL text, and the # delimiters make Access
                    // read usertimestamp as a date literal, so it must be in a form Access can
                    // parse. For Memberid 42 and recordtype "User", the filter is UserID = 42.
                    if (recordtype == "User")
                        cmd.CommandText = "Select Userid as  MemberId,timestamp from Ac_UserTimeStamp"
                            + " Where UserID = " + Memberid.ToString().Replace("'", "")+" and timestamp = #" + usertimestamp+"#";
                    else
                        cmd.CommandText = "select MemberId,timestamp  from Ac_MemberTimeStamp where memberid =  " + Memberid+" and timestamp = #"+usertimestamp+"#";

                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = connection;


                     OleDbDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        // Returning from inside the try still runs the finally, so the connection
                        // is closed on the match path too.
                        return true;
                    }

                    cmd.Dispose();
                }
                catch
                {
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
                // Reached when no row matched or when the query threw.
                return false;
            }
        }
    }
}
