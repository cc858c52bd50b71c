using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Templates of the mobile notifications sent on events (a cancelled class).
    /// </summary>
    public partial class EventNotification : DataProvider
    {
        private const string S_PROC_MOBILENOTIFICATION_TEMPLATE_CANCELLEDCLASS_GET = "MobileNotification_Template_CancelledClass_Get";

        public static DataSet MobileNotification_Template_CancelledClass_Get(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_MOBILENOTIFICATION_TEMPLATE_CANCELLEDCLASS_GET, param);
        }
    }
}
