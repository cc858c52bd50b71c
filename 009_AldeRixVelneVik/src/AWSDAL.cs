using System;
using System.Data;
using Amazon;
using Amazon.Runtime;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;
using AldeRix.CylaRio;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Push notifications to the member's mobile app through Amazon SNS. The service address and
    /// keys come from the app settings AWSSNSServiceURL, AWSAccessKey and AWSSecretKey.
    /// </summary>
    public partial class AWSDAL : DataProvider
    {
        private const string S_PROC_NOTIFICATION_ENDPOINT_GET = "Notification_MemberEndpoint_Get";

        /// <summary>
        /// Publishes the message to the member's registered device endpoint and returns the SNS
        /// message id; a member without a registered device gets nothing and "" comes back.
        /// </summary>
        public static string SendNotification(ApiNotification obj)
        {
            if (string.IsNullOrEmpty(obj.platformendpointarn))
            {
                DataTable dt = SqlHelper.ExecuteDataset(GetConnection(), S_PROC_NOTIFICATION_ENDPOINT_GET, new MySqlParameter("@memberid", obj.memberid)).Tables[0];
                if (dt.Rows.Count == 0)
                    return "";
                obj.platformendpointarn = Convert.ToString(dt.Rows[0]["platformendpointarn"]);
            }
            AmazonSimpleNotificationServiceConfig config = new AmazonSimpleNotificationServiceConfig();
            config.ServiceURL = global::NORROFEN.Helper.GetAppConfigValue_bykey("AWSSNSServiceURL");
            BasicAWSCredentials credentials = new BasicAWSCredentials(global::NORROFEN.Helper.GetAppConfigValue_bykey("AWSAccessKey"), global::NORROFEN.Helper.GetAppConfigValue_bykey("AWSSecretKey"));
            using (AmazonSimpleNotificationServiceClient client = new AmazonSimpleNotificationServiceClient(credentials, config))
            {
                PublishRequest request = new PublishRequest();
                request.TargetArn = obj.platformendpointarn;
                request.Subject = obj.subject;
                request.Message = obj.message;
                request.MessageStructure = "json";
                return client.Publish(request).MessageId;
            }
        }
    }
}
