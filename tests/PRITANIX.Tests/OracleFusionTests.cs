using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;

namespace PRITANIX.Tests
{
    /// <summary>
    /// OracleFusionData on MariaDB: the invoice and receipt rows staged for each billing event, and the
    /// company's and tenant's mappings (segments, memo lines, receipt classes and methods, cost centre,
    /// products) saved, changed and listed.
    /// </summary>
    public class OracleFusionTests
    {
        /// <summary>
        /// Each test gets a fresh tenant because xUnit builds the class anew for each one.
        /// </summary>
        readonly int tenant = Web.NewTenant();

        /// <summary>
        /// LAST_INSERT_ID is appended to the insert and read as an int, the new row's id.
        /// </summary>
        object Id(string sql, params object[] values) { return Convert.ToInt32(Web.Scalar(sql + "; SELECT LAST_INSERT_ID()", values)); }

        /// <summary>
        /// The total staged for one event type on one bill. IFNULL makes a type with no rows 0.
        /// </summary>
        decimal Staged(string type, object bill)
        {
            return Convert.ToDecimal(Web.Scalar("SELECT IFNULL(SUM(oir_Amount), 0) FROM oracle_invoice_receipt WHERE oir_Type = @p0 AND oir_BillId = @p1", type, bill));
        }

        [Fact]
        public void InvoiceAndReceiptRows_ForEachBillingEvent()
        {
            // The bill is 900 plus an additional 100, so 1000, with 500 still due.
            object bill = Id("INSERT INTO gym_billing (Bill_TenantId, Bill_MemberCommonID, Bill_Amount, Bill_AdditionalAmount, Bill_Balance) VALUES (@p0, @p0, 900, 100, 500)", tenant);
            object oldMepi = Id("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActualAmount) VALUES (@p0, @p0, 1, 600)", tenant);
            // Only the new membership is linked to the bill. The upgrade stages the difference,
            // 900 - 600 = 300.
            object newMepi = Id("INSERT INTO gym_memberproductinfo (Mepi_tenantId, Mepi_MemberId, Mepi_ProductID, Mepi_ActualAmount) VALUES (@p0, @p0, 2, 900)", tenant);
            Web.Scalar("INSERT INTO gym_billinglink (Libi_TenantId, Libi_memberProductInfoId, Libi_BillingId) VALUES (@p0, @p1, @p2)", tenant, newMepi, bill);
            object[] receipts = new object[2];
            for (int i = 0; i < 2; i++)
            {
                // The payments are 300 (i = 0) and 200 (i = 1).
                object payment = Id("INSERT INTO gym_billingpayment (Bipy_tenantId, Bipy_BillNo, Bipy_AmountPaid) VALUES (@p0, @p1, @p2)", tenant, bill, 300 - 100 * i);
                // Receipt ids are made up from the tenant. Only the receipt links use them.
                receipts[i] = tenant * 10 + i;
                Web.Scalar("INSERT INTO gym_billingreceiptlink (Birl_TenantId, Birl_ReceiptId, Birl_BillId, Birl_PaymentId) VALUES (@p0, @p1, @p2, @p3)", tenant, receipts[i], bill, payment);
            }
            // Only this approved refund of 250 is staged, as -250.
            Web.Scalar("INSERT INTO TblWorkflowRequests (CenterID, MemberID, RequestType, RequestStatus, Amount, BillNo) VALUES (@p0, @p0, 'refund', 'approved', 250, @p1)", tenant, bill);

            using (MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                int b = Convert.ToInt32(bill);
                OracleFusionData.Insert_BillCreationInvoiceAndReceiptDetailsForCorporate(b, tran);
                OracleFusionData.Insert_UpgradeInvoiceAndReceiptDetails(Convert.ToInt32(oldMepi), Convert.ToInt32(newMepi), tran);
                OracleFusionData.Insert_FreezeInvoiceAndReceiptDetails(b, tran);
                OracleFusionData.Insert_BalancePaymentInvoiceAndReceiptDetails(Convert.ToInt32(receipts[1]), tran);
                // The first receipt, with payment 300, is cancelled and staged as -300 in
                // cancelreceipt.
                OracleFusionData.Insert_CancleSingleInvoiceAndReceiptDetails(Convert.ToInt32(receipts[0]), tran);
                OracleFusionData.Insert_CancleInvoiceAndReceiptDetails(b, tran);
                OracleFusionData.Insert_RefundInvoiceAndReceiptDetails(b, tran);
                tran.Commit();
            }

            Assert.Equal(1000m, Staged("invoice", bill));
            Assert.Equal(300m, Staged("upgrade", bill));
            Assert.Equal(1000m, Staged("freeze", bill));
            // The 200 is the second receipt's payment, and 500 is the bill's balance.
            Assert.Equal(500m * 3 + 200m, Staged("receipt", bill));
            Assert.Equal(-300m - 500m, Staged("cancelreceipt", bill));
            Assert.Equal(-1000m, Staged("cancel", bill));
            Assert.Equal(-250m, Staged("refund", bill));
        }

        [Fact]
        public void Mappings_AreSavedChangedAndListed()
        {
            int company = tenant;
            Web.Scalar("UPDATE tenant SET tent_CompanyId = @p0 WHERE tent_tenantId = @p0", tenant);
            Web.Scalar("INSERT INTO gym_product (prod_Id, prod_name, prod_type, prod_tenantid) VALUES (@p0, 'Gold 3 months', 1, @p0)", tenant);
            using (MySqlTransaction tran = NORROFEN.DataProvider.GetTransaction())
            {
                OracleFusionData.InsertOracleSegmentOne(new OracleSegmentOne { Name = "Club Co", Value = 101, CompanyID = company, Status = 1, UserID = 7, Mode = "insert" }, tran);
                OracleFusionData.InsertOracleSegmentFive(new OracleSegmentFive { Name = "Fitness", Value = 501, CompanyID = company, Status = 1, UserID = 7, Mode = "insert" }, tran);
                DataTable four = OracleFusionData.InsertOracleSegmentFour(new OracleSegmentFour { Type = "deferred", Name = "Deferred revenue", Value = 4100, CompanyID = company, Status = 1, UserID = 7, Mode = "insert" }, tran);
                // SegmentID from the insert selects the row to update. The list then holds one
                // segment four, under its new name.
                OracleFusionData.InsertOracleSegmentFour(new OracleSegmentFour { Segment4ID = Convert.ToInt32(four.Rows[0]["SegmentID"]), Type = "deferred", Name = "Deferred income", Value = 4101, CompanyID = company, Status = 1, UserID = 7, Mode = "update" }, tran);
                OracleFusionData.InsertOracleMemoLine(new OracleMemoLine { MemoLineName = "Membership", CompanyID = company, Status = 1, UserID = 7, Mode = "insert" }, tran);
                // This memo line has status 0. GetMemoLineListAll counts it, GetMemoLineList does
                // not.
                OracleFusionData.InsertOracleMemoLine(new OracleMemoLine { MemoLineName = "Old line", CompanyID = company, Status = 0, UserID = 7, Mode = "insert" }, tran);
                OracleFusionData.InsertOracleReceiptClass(new OracleReceiptClass { ReceiptClass = "Card receipts", CompanyID = company, Status = 1, UserID = 7, Mode = "insert" }, tran);
                // Receipt methods are kept per tenant, not per company.
                OracleFusionData.InsertReceiptMethodForOracleFusion(new OracleReceiptMethod { ReceiptClass = "Card receipts", ReceiptMethod_FF = "credit card", ReceiptMethod_Fusion = "CARD-HDFC", Bank = "HDFC", Branch = "MG Road", Account = "0042", TenantID = tenant, UserID = 7, Mode = "insert" }, tran);
                OracleFusionData.InsertTenantMapWithCostCenterInOracle(new TenantCostCenterMapOracle { Description = "Club one", Segment1 = 101, Segment2 = 201, Segment5 = 501, Tenantid = tenant, IsActive = 1, Mode = "insert" }, tran);
                // The product id is the gym_product row above. 4101 is the updated segment four
                // value.
                OracleFusionData.InsertProductMapWithOracleFusion(new ProductMapOracle { ProductID = tenant, DeferredRevenueValue = 4101, RevenueRecognitionValue = 4200, MemoLineName = "Membership", Mode = "insert", Tenantid = tenant }, tran);
                tran.Commit();
            }

            Assert.Equal(101, Convert.ToInt32(OracleFusionData.GetCompanySegment1Oracle(company).Rows[0]["Value"]));
            Assert.Equal("Fitness", OracleFusionData.GetSegmentFiveList(company).Rows[0]["Name"]);
            DataTable fours = OracleFusionData.GetSegmentFourList(company);
            Assert.Equal(1, fours.Rows.Count);
            Assert.Equal("Deferred income", fours.Rows[0]["Name"]);
            Assert.Equal(2, OracleFusionData.GetMemoLineListAll(company).Rows.Count);
            Assert.Equal("Membership", OracleFusionData.GetMemoLineList(company).Rows.Cast<DataRow>().Single()["MemoLineName"]);
            Assert.Equal("Card receipts", OracleFusionData.GetCompanyReceiptClass(company).Rows[0]["ReceiptClass"]);
            Assert.Equal("CARD-HDFC", OracleFusionData.GetReceiptMethodMappingList(tenant).Rows[0]["ReceiptMethod_Fusion"]);
            Assert.Equal(201, Convert.ToInt32(OracleFusionData.GetTenantCostCenterMappingListOracle(company).Rows[0]["Segment2"]));
            Assert.Equal(tenant, Convert.ToInt32(OracleFusionData.GetAllCentersForOracle(company).Rows[0]["tent_tenantId"]));
            DataRow product = OracleFusionData.GetOracleProductList(tenant, 1).Rows[0];
            Assert.Equal("Membership", product["MemoLineName"]);
            Assert.Equal(4200, Convert.ToInt32(product["RevenueRecognitionValue"]));
            Assert.Equal("Gold 3 months", OracleFusionData.GetProductMappingList(tenant).Rows[0]["prod_name"]);
        }
    }
}
