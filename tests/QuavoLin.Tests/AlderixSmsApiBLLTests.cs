using AldeRix.QuavoLin;
using SmsGateway;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// The SMS Country API client (AlderixSmsApiBLL) against the SmsGateway stand-in: one-to-many
    /// to the provider URL the caller reads from its settings.
    /// </summary>
    public class AlderixSmsApiBLLTests
    {
        const int Port = 19252;

        [Fact]
        public void OneToMany_PostsTheMessageToTheProviderAndReturnsItsAnswer()
        {
            using (Gateway gateway = new Gateway(Port))
            {
                gateway.Start();
                AlderixSmsApiBLL api = new AlderixSmsApiBLL();

                string many = api.SendSMSOneToMany("http://127.0.0.1:" + Port + "/SMSCwebservice_bulk.aspx", "User=gym&passwd=secret&mobilenumber=9000000001,9000000002&message=Closed+today&sid=GYM&mtype=N&DR=Y");

                Assert.Equal("OK 1", many);
                Assert.Equal("User=gym&passwd=secret&mobilenumber=9000000001,9000000002&message=Closed+today&sid=GYM&mtype=N&DR=Y", gateway.Requests[0].Body);
            }
        }
    }
}
