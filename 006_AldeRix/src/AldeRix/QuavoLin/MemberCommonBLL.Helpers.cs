using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using AldeRix.CylaRio;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Shows messages in the user's language (Common.getUserLanguage) and returns that language.
        /// </summary>
        public static string getUserLanguage(string UserLanguage)
        {
            Common.getUserLanguage(UserLanguage);
            return UserLanguage;
        }

        /// <summary>
        /// The given names as a list, for the field-name look-ups of the form builders.
        /// </summary>
        private static List<string> GetStringList(string[] names)
        {
            return new List<string>(names);
        }

        /// <summary>
        /// True when the logged-in user's access template lets him change a member's photo on the tenant.
        /// User and company come from session.
        /// </summary>
        public static bool ChangeMemberPhoto(int tenantid)
        {
            string userid = Convert.ToString(HttpContext.Current.Session["UserID"]);
            string cp = Convert.ToString(HttpContext.Current.Session["CompanyID"]);
            return Common.User_hasAccess_toTemplateAttr("ChangeMemberPhoto", Convert.ToInt32(userid), tenantid, Convert.ToInt32(cp));
        }

        /// <summary>
        /// The options of the member ID type drop-down: the tenant's active "nationalidtype" parameters,
        /// none selected.
        /// </summary>
        public static string Get_MemberIDType(int tenantid)
        {
            string FileName = "~/MemberCommon_ff.aspx";
            StringBuilder sb = new StringBuilder();
            DataTable dtidtype = global::NORROFEN.Helper.get_gymParameter("nationalidtype", true, Convert.ToString(tenantid));
            if (dtidtype.Rows.Count > 0)
            {
                DataView dv = new DataView(dtidtype);
                dv.RowFilter = "prm_Status like 'Active'";
                DataTable dt = dv.ToTable();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb.Append("<option value='" + HttpUtility.HtmlEncode(Convert.ToString(dt.Rows[i]["PRM_value"])) + "'>" + HttpContext.GetLocalResourceObject(FileName, dt.Rows[i]["PRM_TEXT"].ToString().ToLower()) + "</option> ");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sends the member as one JSON document to the search server's index (appSettings
        /// ElasticSearchURL), under the member's common id, and returns the server's reply text, or
        /// the exception message when the call fails.
        /// </summary>
        public static string PushDataONAWS(string index, MemberCommonBLL member, string method)
        {
            string response = "";
            try
            {
                string url = WebConfigurationManager.AppSettings["ElasticSearchURL"] + index + "/_doc/" + member.meco_Commonid;
                byte[] byte_Array = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(member));
                var httpWebRequest = WebRequest.Create(url);
                httpWebRequest.Method = method;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = byte_Array.Length;
                using (Stream dataStream = httpWebRequest.GetRequestStream())
                {
                    dataStream.Write(byte_Array, 0, byte_Array.Length);
                }
                using (WebResponse webResponse = httpWebRequest.GetResponse())
                using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
                {
                    response = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                response = ex.Message;
            }
            return response;
        }

        /// <summary>
        /// True when the text is a JSON object or array.
        /// </summary>
        public static bool IsValidJson(string text)
        {
            string value = text.Trim();
            if (!((value.StartsWith("{") && value.EndsWith("}")) || (value.StartsWith("[") && value.EndsWith("]"))))
            {
                return false;
            }
            try
            {
                new JavaScriptSerializer().DeserializeObject(value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
