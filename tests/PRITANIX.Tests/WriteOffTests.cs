using System;
using System.Data;
using Xunit;
using static PRITANIX.Tests.BillingTestDb;

namespace PRITANIX.Tests
{
    /// <summary>Writing off part of a bill's balance and cancelling the write-off (BillingReceipt_WriteOffBLL).</summary>
    public class WriteOffTests
    {
        public WriteOffTests() { Session(); }

        /// <summary>
        /// 100 written off a balance of 300 leaves 200 on the bill and on the member and lists the write-off;
        /// cancelling it puts the 300 back.
        /// </summary>
        [Fact]
        public void SaveListAndCancelWriteOff_MoveTheBalance()
        {
            int tenant = NewTenant();
            int bill = SaveBill(tenant, 900m, 600m);
            string t = tenant.ToString();

            Assert.Equal("Write Off done Successfully.", BillingReceipt_WriteOffBLL.SaveWriteOff(bill, 100m, tenant, t, t, t, "bad debt", "7", "", "UTC", "member left"));
            Assert.Equal(200m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(200m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", tenant));
            DataRow writeOff = BillingReceipt_WriteOffBLL.Get_All_BillingReceipt_WriteOff("", bill.ToString(), t).Rows[0];
            Assert.Equal("allowed", writeOff["Status"]);
            Assert.Equal(100m, writeOff["Amt"]);

            Assert.Equal("Write Off cancelled Successfully.",
                BillingReceipt_WriteOffBLL.CancelWriteOff(bill, writeOff["ID"].ToString(), 100m, tenant, t, t, t, "entered by mistake", "7", "", "UTC"));
            Assert.Equal("cancelled", Scalar("SELECT Status FROM All_billingReceipt_WriteOff WHERE ID = @p0", writeOff["ID"]));
            Assert.Equal(300m, Scalar("SELECT Bill_Balance FROM gym_billing WHERE Bill_BillingID = @p0", bill));
            Assert.Equal(300m, Scalar("SELECT meco_Balance FROM gym_memberCommon WHERE meco_Commonid = @p0", tenant));
        }

        /// <summary>Refused: more than the balance, nothing, another club's bill, a closed period.</summary>
        [Fact]
        public void SaveWriteOff_Refusals()
        {
            int tenant = NewTenant();
            int bill = SaveBill(tenant, 900m, 600m);
            string t = tenant.ToString();

            Assert.Equal("The balance Left to be paid is 300 and you are Writing  off 500.",
                BillingReceipt_WriteOffBLL.SaveWriteOff(bill, 500m, tenant, t, t, t, "", "7", "", "UTC", ""));
            Assert.Equal("Number should be greate then zero.", BillingReceipt_WriteOffBLL.SaveWriteOff(bill, 0m, tenant, t, t, t, "", "7", "", "UTC", ""));
            Assert.Equal("You do not have the rights to update/view  the data.",
                BillingReceipt_WriteOffBLL.SaveWriteOff(bill, 100m, tenant, "17000000", "17000000", "17000000", "", "7", "", "UTC", ""));
            Scalar("INSERT INTO mstBillReceiptClosingPeriod (brcp_tenantid, brcp_fromdate, brcp_todate, brcp_status) VALUES (@p0, @p1, @p2, 0)",
                tenant, DateTime.Today.AddDays(-20), DateTime.Today.AddDays(20));
            Assert.StartsWith("The accounts has been closed for the period from ",
                BillingReceipt_WriteOffBLL.SaveWriteOff(bill, 100m, tenant, t, t, t, "", "7", "", "UTC", ""));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM All_billingReceipt_WriteOff WHERE Billingid = @p0", bill));
        }
    }
}
