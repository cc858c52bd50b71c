/*
 * Member and device operations: registering a device token, looking members up by id or mobile
 * number, saving a member's fbuserid and reading per-tenant class percentage settings. Every
 * method builds a fixed array of named MySQL parameters from its arguments and forwards it to the
 * matching method on VelneVik.Api.Prospect, returning that result unchanged. The only value logic
 * here is the null handling of the company list. No state is shared between calls, and exceptions
 * are rethrown.
 */
using AldeRix.QuavoLin;
using AldeRix.CylaRio.Api;
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin.Api
{
    public class Prospect
    {
        /// <summary>
        /// To Inser the member device Details for push notifications.
        /// </summary>
        /// <param name="objDeviceDetailModel">objDeviceDetailModel</param>
        /// <returns></returns>
        public static DataTable LinkMember_DeviceDetails_Insert(DeviceDetailModel objDeviceDetailModel)
        {
            try
            {
                DataTable dtResult = new DataTable();
                // objDeviceDetailModel must be non-null, since all seven values are read from it
                // before the call.
                MySqlParameter[] para = new MySqlParameter[7];
                para[0] = new MySqlParameter("@mobileno", objDeviceDetailModel.mobileno);
                para[1] = new MySqlParameter("@osversion", objDeviceDetailModel.osversion);
                para[2] = new MySqlParameter("@devicemodelno", objDeviceDetailModel.devicemodelno);
                para[3] = new MySqlParameter("@device", objDeviceDetailModel.device);
                para[4] = new MySqlParameter("@tockenkey", objDeviceDetailModel.tockenkey);
                para[5] = new MySqlParameter("@tenantid", objDeviceDetailModel.tenantid);
                para[6] = new MySqlParameter("@memberid", objDeviceDetailModel.memberid);
                // The table comes back exactly as VelneVik.Api.Prospect returns it; nothing here
                // checks its rows.
                dtResult = VelneVik.Api.Prospect.LinkMember_DeviceDetails_Insert(para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// To get memberdetails from memberid.
        /// </summary>
        /// <param name="memberid">memberid</param>
        /// <returns></returns>
        public static DataTable MemberById_Get(long memberid)
        {
            try
            {
                DataTable dtResult = new DataTable();
                MySqlParameter[] para = new MySqlParameter[1];
                para[0] = new MySqlParameter("@memberid", memberid);
                dtResult = VelneVik.Api.Prospect.MemberById_Get(para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// To get the MemberDetails with companyids, linked on mobileno.
        /// </summary>
        /// <param name="mobileno">mobileno</param>
        /// <param name="enabledcompanies">enabledcompanies</param>
        /// <returns></returns>
        public static DataSet MemberByMobileNo_Get(string mobileno, string enabledcompanies)
        {
            DataSet dsResult = new DataSet();
            try
            {

                MySqlParameter[] para = new MySqlParameter[2];
                para[0] = new MySqlParameter("@mobileno", mobileno);
                // A null or empty enabledcompanies sends DBNull for @companyids rather than an
                // empty string, so null and "" both reach the database as SQL NULL; any other
                // value, including whitespace such as " ", is passed as given.
                if (string.IsNullOrEmpty(enabledcompanies))
                    para[1] = new MySqlParameter("@companyids", DBNull.Value);
                else
                    para[1] = new MySqlParameter("@companyids", enabledcompanies);

                dsResult = VelneVik.Api.Prospect.MemberByMobileNo_Get(para);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reached only when the call succeeded, since the catch rethrows.
            return dsResult;
        }

        /// <summary>
        /// To Update the member fbuserid.
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns></returns>
        public static DataTable MemberFbId_Update(SaveFbIdModel obj)
        {
            try
            {
                DataTable dtResult = new DataTable();
                MySqlParameter[] para = new MySqlParameter[2];
                // The model's logmemberid and fbid properties map to @memberid and @fbuserid, and
                // the result table is returned as the callee gives it.
                para[0] = new MySqlParameter("@memberid", obj.logmemberid);
                para[1] = new MySqlParameter("@fbuserid", obj.fbid);
                dtResult = VelneVik.Api.Prospect.MemberFbId_Update(para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// To Get the Enable/Disable of Percentage of the member/Employee in terms of Class Type.
        /// </summary>
        /// <param name="purposeId">purposeId</param>
        /// <param name="tenantId">tenantId</param>
        /// <param name="protocolName">protocolName</param>
        /// <returns></returns>
        public static DataTable GETTenant_ClassPercentage(long purposeId, int tenantId, string protocolName)
        {
            try
            {
                DataTable dtResult = new DataTable();
                MySqlParameter[] para = new MySqlParameter[3];
                // purposeId, tenantId and protocolName go to @tcp_purposeid, @tcp_tenantId and
                // @protocolname and are forwarded to GetTenantClassPercentage.
                para[0] = new MySqlParameter("@tcp_purposeid", purposeId);
                para[1] = new MySqlParameter("@tcp_tenantId", tenantId);
                para[2] = new MySqlParameter("@protocolname", protocolName);
                dtResult = VelneVik.Api.Prospect.GetTenantClassPercentage(para);
                return dtResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
       
    }
}
