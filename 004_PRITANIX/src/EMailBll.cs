using System;
using System.Data;
using MySql.Data.MySqlClient;
using NORROFEN;

namespace PRITANIX
{
    public class EMailBll
    {
        /// <summary>
        /// The tenant's live e-mail template of that name, with the member's data it fills in.
        /// </summary>
        public static DataTable TemplateForLiveEmail_getall(int tenantid, string templatename, int memberid)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@tenantid", tenantid),
                new MySqlParameter("@templatename", templatename),
                new MySqlParameter("@memberid", memberid)
            };
            return EmailDAL.TemplateForLiveEmail_getall(param);
        }

        /// <summary>
        /// The serial number of the queued mail sent under the relay's job id.
        /// </summary>
        public static long QueueSMSList_Mandrill_SrNo_GetByJobId(long jobid)
        {
            return EmailDAL.QueueSMSList_Mandrill_SrNo_GetByJobId(new MySqlParameter[] { new MySqlParameter("@jobid", jobid) });
        }
    }

    public class SMSBll
    {
        /// <summary>
        /// The tenant's live SMS template of that name, with the member's data it fills in.
        /// </summary>
        public static DataTable TemplateForLiveSms_getall(int tenantid, string templatename, int memberid)
        {
            MySqlParameter[] param = {
                new MySqlParameter("@tenantid", tenantid),
                new MySqlParameter("@templatename", templatename),
                new MySqlParameter("@memberid", memberid)
            };
            return SMSDAL.TemplateForLiveSms_getall(param);
        }
    }
}
