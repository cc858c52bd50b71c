using System;
using System.Linq;
using AldeRix.CylaRio;
using AldeRix.CylaRio.Api;
using AldeRix.QuavoLin;
using Push;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// Push notifications (006 AWSBAL through 009 AWSDAL and the AWS SDK) to the SNS stand-in on
    /// 127.0.0.1:19240 (appSetting AWSSNSServiceURL), and EventNotification's cancelled-class event.
    /// Each test works on a member id of its own.
    /// </summary>
    public class PushNotificationTests : IDisposable
    {
        readonly int member;
        readonly SnsStandIn sns = new SnsStandIn(19240);
        static readonly Random rnd = new Random();

        public PushNotificationTests()
        {
            // Member ids fall in 24,600,000-24,699,999.
            lock (rnd) member = 24600000 + rnd.Next(100000);
            sns.Start();
        }

        public void Dispose()
        {
            sns.Dispose();
            // This table keeps memberid as text, so the id is bound as a string.
            TestDb.Scalar("DELETE FROM api_notificationdetail WHERE memberid = @m", null, "@m", member.ToString());
            TestDb.Scalar("DELETE FROM Member_NotificationEndpoint WHERE MemberId = @m", null, "@m", member);
            TestDb.Scalar("DELETE FROM MobileNotification_Template WHERE notification = @m", null, "@m", "Class cancelled " + member);
        }

        ApiNotification Note(string message)
        {
            return new ApiNotification { memberid = member.ToString(), subject = "Class update", message = message, mobileno = "9876543210", createddate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
        }

        [Fact]
        public void Notification_IsPublishedToTheMembersDevice_AndRecorded()
        {
            string endpoint = "arn:aws:sns:ap-south-1:000000000000:endpoint/GCM/gymapp/" + member;
            // There is no endpoint row yet, so nothing is sent and "" comes back.
            Assert.Equal("", AWSBAL.SendNotificaion(Note("{\"default\":\"Yoga at 7\"}")));

            TestDb.Scalar("INSERT INTO Member_NotificationEndpoint (MemberId, platformendpointarn) VALUES (@m, @e)", null, "@m", member, "@e", endpoint);

            string messageId = AWSBAL.SendNotificaion(Note("{\"default\":\"Yoga at 7\",\"GCM\":\"{\\\"data\\\":{\\\"message\\\":\\\"Yoga at 7\\\"}}\"}"));
            Publication sent = sns.Published.Single();
            Assert.Equal(sent.MessageId, messageId);
            Assert.Equal(endpoint, sent.TargetArn);
            Assert.Equal("Class update", sent.Subject);
            Assert.Equal("standin-access-key", sent.AccessKeyId);

            ApiNotification record = Note("{\"default\":\"Yoga at 7\"}");
            record.platformendpointarn = endpoint;
            // Returns the new row's id, used below to read the stored endpoint back.
            long id = AWSBAL.InsertNotificationDetail(record);
            Assert.Equal(endpoint, TestDb.Scalar("SELECT platformendpointarn FROM api_notificationdetail WHERE id = @i AND memberid = @m", null, "@i", id, "@m", member.ToString()));

            // SNS refuses a json message without a default entry; the BLL swallows the error and returns "".
            Assert.Equal("", AWSBAL.SendNotificaion(Note("{\"GCM\":\"x\"}")));
            Assert.Single(sns.Published);
        }

        [Fact]
        public void ClassCancelledEvent_ReadsItsTemplate()
        {
            TestDb.Scalar("INSERT INTO MobileNotification_Template (eventname, notification) VALUES ('ClassCancelled', @m)", null, "@m", "Class cancelled " + member);
            // Nothing is published for the event, and the returned response reports failure.
            Response rsp = new EventNotification(new EventNotificationData { EventOf = EventIdentifier.ClassCancelled }).SendNotifications();
            Assert.NotNull(rsp);
            Assert.False(rsp.success);
            Assert.Empty(sns.Published);
        }
    }
}
