using System;
using System.Data;
using QuavoLin.OTP;
using Xunit;

namespace QuavoLin.Tests
{
    /// <summary>
    /// 006's SendEmail_Mandrill.QueuedEmailStatus_Insert on MariaDB: a template's automated mails, one row each
    /// (the table as the page builds it, sent as JSON rows), queued for the members in the list only.
    /// Tenant ids 33000000-33999999.
    /// </summary>
    public class QueuedAutomatedMailTests
    {
        [Fact]
        public void AutomatedMails_QueuedForTheListedMembers()
        {
            int tenant = 33000000 + new Random().Next(1000000);
            DataTable mails = new DataTable();
            foreach (string c in new[] { "MemberId", "EmailId", "Subject", "Body" }) mails.Columns.Add(c);
            mails.Rows.Add(tenant, "asha@example.com", "Your workout", "Asha, legs today");
            mails.Rows.Add(tenant + 1, "ravi@example.com", "Your workout", "Ravi, arms today");
            mails.Rows.Add(tenant + 2, "mira@example.com", "Your workout", "Mira, rest today");

            new SendEmail_Mandrill().QueuedEmailStatus_Insert(mails, 5, tenant, tenant + "," + (tenant + 1), 1);

            Assert.Equal("ravi@example.com|Ravi, arms today|member|queued", TestDb.Scalar("SELECT CONCAT_WS('|', emqu_ToEmailId, emqu_TemplateText, emqu_EmailFor, emqu_Status) " +
                "FROM gym_emailqueue WHERE emqu_TenantId = @p0 AND emqu_MemberId = @p1 AND emqu_TemplateId = 5", new object[] { tenant, tenant + 1 }));
            Assert.Equal(2L, TestDb.Scalar("SELECT COUNT(*) FROM gym_emailqueue WHERE emqu_TenantId = @p0", new object[] { tenant }));
        }
    }
}
