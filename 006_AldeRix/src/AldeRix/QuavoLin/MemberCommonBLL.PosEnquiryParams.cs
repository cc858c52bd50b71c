/*
 * Turns the enquiry fields already set on this MemberCommonBLL instance into a MySQL parameter
 * array for saving a point-of-sale enquiry. Blank strings and dates that fail to convert become
 * DBNull, and the caller receives the array to run. An assignee of "auto" is first resolved
 * through a helper lookup. All fields must be set before the method is called, because it reads
 * them at that moment.
 */
using System;
using System.Security;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Resources;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

using AldeRix.CylaRio;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;
using QuavoLin;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Builds one parameter per column from the instance's current field values. It does no
        /// database work itself, apart from the assignee lookup when assignto is "auto".
        /// </summary>
        public MySql.Data.MySqlClient.MySqlParameter[] SaveEnquiryParam_POS()
        {
            // Only the exact lowercase value "auto" triggers the lookup, which is passed the
            // tenant id as an int, followuptype and 0. Any other value, including "Auto", is used
            // as given. If meco_tenantid cannot be converted to an int, Convert.ToInt32 throws
            // before any parameter is built.
            string assignee = assignto == "auto" ? Convert.ToString(ClsHelper.FunGetAutoAssigneeID_Followup(Convert.ToInt32(meco_tenantid), followuptype, 0)) : assignto;
            // String fields pass IsNullOrEmpty checks, so "" is stored as NULL, while whitespace
            // such as " " is kept. Date fields go through Common.ToDateTime, and a null result
            // becomes DBNull. Both @meco_EnrollmentDate and @meco_EnquiryDate are filled from
            // meco_EnquiryDate. @meco_CreatedDate ignores the fields and takes the current time in
            // the instance's TimeZone. @FollowupReq becomes 1 only when the value's string form,
            // trimmed and lowercased, equals "true": a bool true or " True " gives 1, while "yes"
            // or null gives 0. @AssignTo is also nulled for the literal text "null".
            // @meco_maritalstatus is nulled only for "0", and an empty value passes through.
            // @meco_tenantid, @meco_clientlanguage and @meco_clienttype are passed unchanged, with
            // no null handling. The parameter names are the placeholders the executing command
            // matches on.
            MySql.Data.MySqlClient.MySqlParameter[] parameters = 
            {
                new MySql.Data.MySqlClient.MySqlParameter("@meco_tenantid", meco_tenantid),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_Lastname", string.IsNullOrEmpty(meco_Lastname)?(object)DBNull.Value: meco_Lastname),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_Firstname", string.IsNullOrEmpty(meco_Firstname)?(object)DBNull.Value: meco_Firstname),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_MiddleName", string.IsNullOrEmpty(meco_MiddleName)?(object)DBNull.Value: meco_MiddleName),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_EnrollmentDate", Common.ToDateTime(meco_EnquiryDate) ==null?(object)DBNull.Value:Common.ToDateTime(meco_EnquiryDate)),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_EnquiryDate", Common.ToDateTime(meco_EnquiryDate) ==null?(object)DBNull.Value:Common.ToDateTime(meco_EnquiryDate)),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_HomeNo", string.IsNullOrEmpty(meco_HomeNo)?(object)DBNull.Value: meco_HomeNo),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_MobileNo", string.IsNullOrEmpty(meco_MobileNo)?(object)DBNull.Value: meco_MobileNo),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_Emailaddress", string.IsNullOrEmpty(meco_Emailaddress)?(object)DBNull.Value: meco_Emailaddress),
                 new MySql.Data.MySqlClient.MySqlParameter("@meco_HostuserID", string.IsNullOrEmpty(meco_HostuserID)?(object)DBNull.Value: meco_HostuserID),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_Status", string.IsNullOrEmpty(meco_Status) == true ? (object)DBNull.Value : meco_Status),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_CreatedBy",string.IsNullOrEmpty(meco_CreatedBy) == true ? (object)DBNull.Value : meco_CreatedBy),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_CreatedDate",Common.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(TimeZone).DateTime)),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_HomeSTDCode", string.IsNullOrEmpty(meco_HomeSTDCode)?(object)DBNull.Value: meco_HomeSTDCode),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_HomeCountryCode", string.IsNullOrEmpty(meco_HomeCountryCode)?(object)DBNull.Value: meco_HomeCountryCode),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_MobileCountryCode", string.IsNullOrEmpty(meco_MobileCountryCode)?(object)DBNull.Value: meco_MobileCountryCode),
                new MySql.Data.MySqlClient.MySqlParameter("@membertype", string.IsNullOrEmpty(membertype)?(object)DBNull.Value: membertype),
                new MySql.Data.MySqlClient.MySqlParameter("@exportedfrom", string.IsNullOrEmpty(exportedfrom)?(object)DBNull.Value: exportedfrom),
                new MySql.Data.MySqlClient.MySqlParameter("@followuptype", string.IsNullOrEmpty(followuptype)?(object)DBNull.Value: followuptype),
                new MySql.Data.MySqlClient.MySqlParameter("@followupstatus", string.IsNullOrEmpty(followupstatus)?(object)DBNull.Value: followupstatus),
                new MySql.Data.MySqlClient.MySqlParameter("@callresponse", string.IsNullOrEmpty(callresponse)?(object)DBNull.Value: callresponse),
                new MySql.Data.MySqlClient.MySqlParameter("@callcomments", string.IsNullOrEmpty(callcomments)?(object)DBNull.Value: callcomments),
                new MySql.Data.MySqlClient.MySqlParameter("@callconvertibility", string.IsNullOrEmpty(callconvertibility)?(object)DBNull.Value: callconvertibility),
                new MySql.Data.MySqlClient.MySqlParameter("@followupdate", Common.ToDateTime(followupdate)==null?(object)DBNull.Value: Common.ToDateTime(followupdate)),
                new MySql.Data.MySqlClient.MySqlParameter("@nextfollowupdate", Common.ToDateTime(nextfollowupdate)==null?(object)DBNull.Value: Common.ToDateTime(nextfollowupdate)),
                new MySql.Data.MySqlClient.MySqlParameter("@recordstatus", string.IsNullOrEmpty(recordstatus)?(object)DBNull.Value: recordstatus),
                new MySql.Data.MySqlClient.MySqlParameter("@expecteddate", Common.ToDateTime(expecteddate)==null?(object)DBNull.Value: Common.ToDateTime(expecteddate)),
                 new MySql.Data.MySqlClient.MySqlParameter("@expectedamt", expectedamt==null?(object)DBNull.Value: expectedamt),
                new MySql.Data.MySqlClient.MySqlParameter("@Clubid",Clubid==null?(object)DBNull.Value: Clubid),
                  new MySql.Data.MySqlClient.MySqlParameter("@FollowupReq" , Convert.ToString(FollowupRequired).Trim().ToLower() =="true"?1:0),
                   new MySql.Data.MySqlClient.MySqlParameter("@meco_type", string.IsNullOrEmpty(meco_Type)?(object)DBNull.Value: meco_Type),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_clientlanguage", meco_clientlanguage),
                new MySql.Data.MySqlClient.MySqlParameter("@AssignTo",string.IsNullOrEmpty(assignee) || assignee=="null"?(object)DBNull.Value: assignee),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_maritalstatus", meco_maritalstatus == "0"?(object)DBNull.Value: meco_maritalstatus),
                new MySql.Data.MySqlClient.MySqlParameter("@meco_clienttype", meco_clienttype),
    };
            // Each call builds a new array and repeats the auto-assignment lookup, so two calls
            // with assignto set to "auto" may resolve different assignees.
            return parameters;
        }
    }
}
