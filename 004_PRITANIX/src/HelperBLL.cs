/*
 * Mostly static forwards to NORROFEN.Helper for batch saves, gym parameters, auto-assignee
 * lookups, tenant user settings, payment types, value conversion, numeric checks and mail. Two
 * methods do work of their own. GetParameter turns the first row of a table into named MySQL
 * parameters. LogEmail assembles the fixed parameter set for an email log entry before handing it
 * to NORROFEN.Helper.LogEmail.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace PRITANIX
{
    public class HelperBLL
    {

        public static MySqlParameter[] GetParameter(System.Data.DataTable dt)
        {
            MySqlParameter[] arrPram = new MySqlParameter[dt.Columns.Count];
            for (int i = 0; i <= dt.Columns.Count - 1; i++)
            {
                arrPram[i] = new MySqlParameter("@" + dt.Columns[i].ColumnName, dt.Rows[0][i]);
            }
            return arrPram;
        }


        public static int FunSaveBatchData(DataTable ObjPriDt, string StrPriCommanyText, string StrPriTypeName, MySqlTransaction ObjPriTran, MySqlParameter[] ObjPriArrParam)
        {
            return NORROFEN.Helper.FunSaveBatchData(ObjPriDt, StrPriCommanyText, StrPriTypeName, ObjPriTran, ObjPriArrParam);
        }


        #region"Parameters"

        public static DataTable get_gymParameter(string parametre, bool blnBlank, string TENANTID)
        {
            return NORROFEN.Helper.get_gymParameter(parametre, blnBlank, TENANTID);
        }

        #endregion


        #region "Auto Assignee"

        public static int FunGetAutoAssigneeID_Followup(MySqlParameter[] param)
        {
            return NORROFEN.Helper.FunGetAutoAssigneeID_Followup(param);
        }

        public static int FunSetAutoAssignee_ByType(MySqlTransaction tran, MySqlParameter[] param)
        {
            return NORROFEN.Helper.FunSetAutoAssignee_ByType(tran, param);
        }

        #endregion

        #region"get tenantusersettings"
        public static DataTable getTenantUserSettings(string userid, string companyid, string tenantId)
        {
            return NORROFEN.Helper.getTenantUserSettings(userid, companyid, tenantId);
        }

        #endregion

        public static DataTable paymentType_Get(int Id)
        {
            return NORROFEN.Helper.paymentType_Get(Id);
        }


        public static DataTable paymentType_Get_For_Freeze(int Id)
        {
            return NORROFEN.Helper.paymentType_Get_For_Freeze(Id);
        }

        #region "TypeConvert"

        public static string GetValue_Normal(object objvalue)
        {
            return NORROFEN.Helper.GetValue_Normal(objvalue);
        }

        #endregion


        #region"Is Numeric"
        public static bool IsNumeric(string input)
        {
            return NORROFEN.Helper.IsNumeric(input);
        }
        #endregion


        #region "mail with from mail and to mail - sms usage"

        /// <summary>
        /// Optional arguments default to an empty tenant id, no attachments and no BCC, and are
        /// forwarded unchanged.
        /// </summary>
        public static void SendMailWithAnyMailId(string fromMail, string strTo, string strBody, string strSubject, string Tenantid = "", string[] strAttachment = null, string bcc = null)
        {
            NORROFEN.Helper.SendMailWithAnyMailId(fromMail, strTo, strBody, strSubject, Tenantid, strAttachment, bcc);
        }

        #endregion

        #region "Log Email"

        public static void LogEmail(int MemberId, string Message, string subject, string timezone, string TemplateId, string pagename, string tenantid, string userid, string username)
        {
            MySqlParameter[] prm = new MySqlParameter[17];
            prm[0] = new MySqlParameter("@list", MemberId);
            prm[1] = new MySqlParameter("@Emailtype", "live");
            prm[2] = new MySqlParameter("@EmailFor", "member");
            prm[3] = new MySqlParameter("@pagename", pagename);
            prm[4] = new MySqlParameter("@TemplateId", TemplateId);
            prm[5] = new MySqlParameter("@CreatedDate", timezone);
            prm[6] = new MySqlParameter("@Variables", DBNull.Value);
            prm[7] = new MySqlParameter("@TemplateText", Message);
            prm[8] = new MySqlParameter("@Subject", subject);
            prm[9] = new MySqlParameter("@HeaderFooterRequired", false);
            prm[10] = new MySqlParameter("@EMailHeader", DBNull.Value);
            prm[11] = new MySqlParameter("@EMailFooter", DBNull.Value);
            prm[12] = new MySqlParameter("@FileName", DBNull.Value);
            prm[13] = new MySqlParameter("@FilePath", DBNull.Value);
            prm[14] = new MySqlParameter("@tenantId", tenantid);
            prm[15] = new MySqlParameter("@CreatedById", userid);
            prm[16] = new MySqlParameter("@CreatedByName", username);
            NORROFEN.Helper.LogEmail(prm);
        }

        #endregion
    }
}
