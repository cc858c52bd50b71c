using System;
using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Records a notification sent to a member's mobile app; returns the new row's id.
    /// </summary>
    public partial class AWSDAL
    {
        private const string S_PROC_NOTIFICATION_DETAIL_INSERT = "Notification_Detail_Insert";

        public static long InsertNotificationDetail(ApiNotification obj)
        {
            // The parameters are passed as one MySqlParameter[], so each goes to the procedure by
            // name. Procedure parameters not listed here get NULL.
            MySqlParameter[] param = new MySqlParameter[]
            {
                new MySqlParameter("@memberid", obj.memberid),
                new MySqlParameter("@topicarn", obj.topicarn),
                new MySqlParameter("@applicationarn", obj.applicationarn),
                new MySqlParameter("@platformendpointarn", obj.platformendpointarn),
                new MySqlParameter("@createddate", obj.createddate),
                new MySqlParameter("@mobileno", obj.mobileno),
                new MySqlParameter("@subject", obj.subject),
                new MySqlParameter("@message", obj.message)
            };
            // The id is the first column of the first row. No row gives 0, while a NULL value
            // makes Convert.ToInt64 throw.
            return Convert.ToInt64(SqlHelper.ExecuteScalar(GetConnectionString(), S_PROC_NOTIFICATION_DETAIL_INSERT, param));
        }
    }
}
