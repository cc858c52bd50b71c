/*
 * Holds shared helpers for the billing pages. One group sets or reads follow-up auto-assignees
 * through HelperBLL parameter arrays. Another reads per-user settings that enable receipt
 * printing, receipt e-mail and advance payment from a digital wallet. It also resolves the tenant
 * for centralized clubs from the session and query string, and fetches a page's HTML for receipt
 * content. Payment-type and gym-parameter lookups are passed straight through.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;

namespace PRITANIX
{
    public class ClsHelper
    {

        /// <summary>
        /// GET AUTO ASSIGNEE ID FOR FOLLOWUP
        /// </summary>
        /// <param name="tenantid"></param>
        /// <param name="followuptype"></param>
        /// <param name="MemberID"></param>
        /// <returns></returns>
        public static int FunGetAutoAssigneeID_Followup(int tenantid,string followuptype, int MemberID)
        {
            int intRetStatus = 0;
            MySqlParameter[] paramArr = new MySqlParameter[4];
            try
            {
                
                paramArr[0] = new MySqlParameter("@TenantID", tenantid);
                paramArr[1] = new MySqlParameter("@FollowupType", followuptype);
                paramArr[2] = new MySqlParameter("@MemberID", MemberID);
                // @AssignToUser is an output parameter; its initial value 0 only sets the
                // parameter's type, and the stored routine is expected to fill it.
                paramArr[3] = new MySqlParameter("@AssignToUser", intRetStatus);
                paramArr[3].Direction = ParameterDirection.Output;

               

                // The returned id comes from HelperBLL, which receives the whole array including
                // the output slot.
                intRetStatus = HelperBLL.FunGetAutoAssigneeID_Followup(paramArr);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing the local reference does not affect the value already returned from
                // HelperBLL.
                paramArr = null;
            }

            return intRetStatus;
        }

        /// <summary>
        /// SAVE AUTO ASSIGNEE INFO
        /// </summary>
        /// <param name="tran"></param>
        /// <returns></returns>
        public static int FunSetAutoAssignee_ByType(MySqlTransaction tran, int companyid, int tenantid, int userid,
                string followuptype, short createdby,string type)
        {
            int intRetStatus = 0;
            MySqlParameter[] paramArr = new MySqlParameter[7];
            try
            {
                paramArr[0] = new MySqlParameter("@CompanyID", companyid);
                paramArr[1] = new MySqlParameter("@TenantID", tenantid);
                paramArr[2] = new MySqlParameter("@UserID", userid);
                paramArr[3] = new MySqlParameter("@FollowupType", followuptype);
                paramArr[4] = new MySqlParameter("@CreatedBy", createdby);
                // CreatedDate uses the server clock, not a tenant time zone.
                paramArr[5] = new MySqlParameter("@CreatedDate", DateTime.Now);
                paramArr[6] = new MySqlParameter("@Type", type);
                intRetStatus = HelperBLL.FunSetAutoAssignee_ByType(tran, paramArr);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paramArr = null;
            }

            return intRetStatus;
        }

        #region "PARAMETER"
        /// <summary>
        /// Return Parameters Masters
        /// </summary>
        public static DataTable get_gymParameter(string _class, bool blnBlank, string _tenantid)
        {
            return HelperBLL.get_gymParameter(_class, blnBlank, _tenantid);

        }
        #endregion

        /// <summary>
        /// Both ref outputs become "1" or "0" from the user's settings row; if no row is found, the
        /// caller's values are left unchanged.
        /// </summary>
        public static void SetPrintRecieptSetting(string _userid, string _companyid, string _tenantid, 
            ref string _isPrintRecieptEnabled, ref string _isEmailRecieptEnabled)
        {
            DataTable dt = new DataTable();
            dt = NORROFEN.Helper.getTenantUserSettings(_userid, _companyid, _tenantid);
            if (dt.Rows.Count > 0)
            {
                _isPrintRecieptEnabled = (Convert.ToBoolean(dt.Rows[0]["Canthisuserprintreciept"]) == true ? "1" : "0");
                _isEmailRecieptEnabled = (Convert.ToBoolean(dt.Rows[0]["Canthisuseremailreciept"]) == true ? "1" : "0");
            }
        }

        /// <summary>
        /// Receipt content is the full HTML returned by a GET to the given URL.
        /// </summary>
        public static String PrintReceiptContent(string _strurl)
        {
            return RetriveHTMLContent(_strurl); 
        }
        #region " ReceiptHtmlContent COMMON METHOD"
        /// <summary>
        /// Gets html content of the specified url(Get Request)
        /// </summary>
        /// <param name="url">url to be called</param>
        /// <returns>html content as string</returns>
        public static string RetriveHTMLContent(string url)
        {
            string htmlSource = "";
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                
                // GetResponse throws WebException for error status codes, and that exception
                // propagates to the caller.
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                System.IO.Stream receiveStream = response.GetResponseStream();
                // The body is read to the end as text using StreamReader's default encoding
                // detection.
                System.IO.StreamReader readStream = new System.IO.StreamReader(receiveStream);
                htmlSource = readStream.ReadToEnd();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return htmlSource;
        }
        #endregion

        /// <summary>
        /// In centralized mode a non-empty BillAtId query-string value replaces the passed tenant
        /// id; otherwise the input is returned unchanged. It needs an active HttpContext with
        /// session state.
        /// </summary>
        public static string GetCentralizedTenantid(string Tenantid)
        {
            // Validate if the page is used for Centralized Club and the access has to be checked for the Club selected.
            if (Convert.ToString(HttpContext.Current.Session["Centralized"]).Trim().ToLower() == "true")
            {
                if (!string.IsNullOrEmpty(Convert.ToString(HttpContext.Current.Request.QueryString["BillAtId"])))
                {
                    Tenantid = Convert.ToString(HttpContext.Current.Request.QueryString["BillAtId"]);
                }
            }

            return Tenantid;
        }

        /// <summary>
        /// method to to check the user has access to the give the advance payment through digital wallet.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="companyId"></param>
        /// <param name="tenantID"></param>
        /// <returns>bool value showing the access level of the user</returns>
        public static bool HasAccessToGiveAdvancePaymentFromDigitalWallet(string userID, string companyId, string tenantID)
        {
            DataTable dtUserSettings = new DataTable();
            bool hasAccess = false;

            dtUserSettings = HelperBLL.getTenantUserSettings(userID, companyId, tenantID);
            if (dtUserSettings.Rows.Count > 0)
            {
                // The stored flag is read as an integer first, so any non-zero value grants
                // access; with no settings row the result stays false.
                hasAccess = Convert.ToBoolean(Convert.ToInt32(dtUserSettings.Rows[0]["can_user_give_advancepayment_fromdigitalwallet"]));
            }

            return hasAccess;
        }

        /// <summary>
        /// get paymnet mode based on paymentid
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataTable get_paymentType(int id)
        {
            return HelperBLL.paymentType_Get(id);
        }

        public static DataTable paymentType_Get_For_Freeze(int id)
        {
            return HelperBLL.paymentType_Get_For_Freeze(id);
        }


    }
}
