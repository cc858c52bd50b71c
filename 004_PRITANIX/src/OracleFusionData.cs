/*
 * Turns ids and small transfer objects into MySqlParameter arrays and passes them to the database
 * layer. Billing writers pass a named routine to SqlHelper.ExecuteNonQuery, except the corporate
 * one, which calls OracleFusionDAL. Lookups and master-data saves call matching OracleFusionDAL
 * methods. Every write receives the caller's MySqlTransaction and never commits or rolls it back,
 * so the caller owns the outcome. Save methods copy every property of a transfer object, including
 * a caller-chosen Mode, into named parameters. Nothing is cached between calls.
 */
using NORROFEN;

using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace PRITANIX
{
    /// <summary>
    /// All members are static and build a fresh parameter array on each call, so calls share no
    /// state here and need no setup order.
    /// </summary>
    public class OracleFusionData
    {

        /// <summary>
        /// Unlike the sibling billing writers, this returns nothing and leaves the choice of
        /// routine to OracleFusionDAL instead of naming one itself. The caller's transaction is
        /// passed on unchanged.
        /// </summary>
        public static void Insert_BillCreationInvoiceAndReceiptDetailsForCorporate(int billId, MySqlTransaction tran)
        {
            // Each array is sized to exactly the number of slots filled below. Adding a parameter
            // means growing the size too, or the new index is out of range.
            MySqlParameter[] arrpara = new MySqlParameter[1];
            arrpara[0] = new MySqlParameter("p_BillID",billId);

            OracleFusionDAL.Insert_BillCreationInvoiceAndReceiptDetailsForCorporate(tran, arrpara);
        }

        /// <summary>
        /// The result is always 0, whatever the routine does, so it carries no outcome. Nothing
        /// here catches, so a database error reaches the caller as an exception, and the caller
        /// decides whether to roll back tran.
        /// </summary>
        public static int Insert_BillCreationInvoiceAndReceiptDetails(int billId, MySqlTransaction tran)
        {
            MySqlParameter[] arrpara = new MySqlParameter[1];
            arrpara[0] = new MySqlParameter("p_BillID", billId);

            // The routine is named directly and tran is passed, so the invoice and receipt writes
            // commit or roll back with the caller's other work in that transaction.
            SqlHelper.ExecuteNonQuery(tran,"proc_oracle_insert_into_invoice_receipt", arrpara);
            return 0;
        }

        /// <summary>
        /// Both ids go into one call, bound as p_oldMepiId and p_newMepid with that exact casing.
        /// Swapping the two arguments would swap which one each parameter receives.
        /// </summary>
        public static int Insert_UpgradeInvoiceAndReceiptDetails(int OldMepiId, int NewMepid, MySqlTransaction tran)
        {
            MySqlParameter[] arrpara = new MySqlParameter[2];
            arrpara[0] = new MySqlParameter("p_oldMepiId", OldMepiId);
            arrpara[1] = new MySqlParameter("p_newMepid", NewMepid);

            SqlHelper.ExecuteNonQuery(tran, "proc_oracle_upgrade_into_invoice_receipt", arrpara);
            return 0;
        }

        /// <summary>
        /// Same shape as the bill-creation writer: a single p_BillID, a fixed routine name and a
        /// constant 0 result.
        /// </summary>
        public static int Insert_FreezeInvoiceAndReceiptDetails(int BillingId, MySqlTransaction tran)
        {
            MySqlParameter[] arrpara = new MySqlParameter[1];
            arrpara[0] = new MySqlParameter("p_BillID", BillingId);

            SqlHelper.ExecuteNonQuery(tran, "proc_oracle_freeze_into_invoice_receipt", arrpara);
            return 0;
        }

        /// <summary>
        /// Keyed by the whole bill through p_BillID. Compare the single-receipt variant below,
        /// which binds a different parameter.
        /// </summary>
        public static int Insert_CancleInvoiceAndReceiptDetails(int BillingId, MySqlTransaction tran)
        {
            MySqlParameter[] arrpara = new MySqlParameter[1];
            arrpara[0] = new MySqlParameter("p_BillID", BillingId);

            SqlHelper.ExecuteNonQuery(tran, "proc_oracle_cancle_into_invoice_receipt", arrpara);
            return 0;
        }

        /// <summary>
        /// Although the argument is called BillingId, its value is bound as p_ReceiptID. Callers
        /// must pass the id that the routine expects under that name, not the p_BillID used by the
        /// cancel call above.
        /// </summary>
        public static int Insert_CancleSingleInvoiceAndReceiptDetails(int BillingId, MySqlTransaction tran)
        {
            MySqlParameter[] arrpara = new MySqlParameter[1];
            arrpara[0] = new MySqlParameter("p_ReceiptID", BillingId);

            SqlHelper.ExecuteNonQuery(tran, "proc_oracle_cancle_single_into_invoice_receipt", arrpara);
            return 0;
        }

        /// <summary>
        /// Keyed by receipt id rather than bill id, like the single-receipt cancel.
        /// </summary>
        public static int Insert_BalancePaymentInvoiceAndReceiptDetails(int ReceiptID, MySqlTransaction tran)
        {
            MySqlParameter[] arrpara = new MySqlParameter[1];
            arrpara[0] = new MySqlParameter("p_ReceiptID", ReceiptID);

            SqlHelper.ExecuteNonQuery(tran, "proc_oracle_balancepayment_into_invoice_receipt", arrpara);
            return 0;
        }

        /// <summary>
        /// Keyed by bill id through p_BillID, like the freeze and whole-bill cancel writers.
        /// </summary>
        public static int Insert_RefundInvoiceAndReceiptDetails(int BillingId, MySqlTransaction tran)
        {
            MySqlParameter[] arrpara = new MySqlParameter[1];
            arrpara[0] = new MySqlParameter("p_BillID", BillingId);

            SqlHelper.ExecuteNonQuery(tran, "proc_oracle_refund_into_invoice_receipt", arrpara);
            return 0;
        }

        /// <summary>
        /// Lookups like this take no transaction, so they do not see uncommitted writes from a
        /// caller's open transaction unless the DAL arranges that. Both filters are always sent,
        /// even when zero.
        /// </summary>
        public static DataTable GetOracleProductList(int TenantID, int ProductTypeID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[2];
            arrPara[0] = new MySqlParameter("p_TenantID", TenantID);
            arrPara[1] = new MySqlParameter("p_ProductTypeID", ProductTypeID);
            return OracleFusionDAL.GetProductList(arrPara);
        }

        /// <summary>
        /// Filters by company, not by tenant. The tenant-keyed lookups in this class bind
        /// p_TenantID instead.
        /// </summary>
        public static DataTable GetMemoLineList(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetMemoLine(arrPara);
        }

        /// <summary>
        /// Tenant-scoped counterpart to the product list. The rows come back as whatever DataTable
        /// the DAL returns.
        /// </summary>
        public static DataTable GetProductMappingList(int Tenantid)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_TenantID", Tenantid);
            return OracleFusionDAL.GetProductMappingList(arrPara);
        }

        /// <summary>
        /// Copies all six ProductMapOracle properties into parameters. Mode is forwarded as given,
        /// so this one method serves every mode the routine accepts. The DAL's DataTable is
        /// returned unchanged.
        /// </summary>
        public static DataTable InsertProductMapWithOracleFusion(ProductMapOracle _ProductMapOracle, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[6];
            // ProductID is bound as p_Product, not p_ProductID.
            arrPara[0] = new MySqlParameter("p_Product", _ProductMapOracle.ProductID);
            arrPara[1] = new MySqlParameter("p_DeferredRevenueValue", _ProductMapOracle.DeferredRevenueValue);
            arrPara[2] = new MySqlParameter("p_RevenueRecognitionValue", _ProductMapOracle.RevenueRecognitionValue);
            arrPara[3] = new MySqlParameter("p_MemoLineName", _ProductMapOracle.MemoLineName);
            arrPara[4] = new MySqlParameter("p_Mode", _ProductMapOracle.Mode);
            arrPara[5] = new MySqlParameter("p_TenantID", _ProductMapOracle.Tenantid);
            return OracleFusionDAL.InsertProductMapWithOracleFusion(tran, arrPara);
        }

        /// <summary>
        /// Company-keyed list read. The matching save is InsertOracleSegmentFour just below.
        /// </summary>
        public static DataTable GetSegmentFourList(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetSegmentFourList(arrPara);
        }

        /// <summary>
        /// Eight slots, one more than the segment-one and segment-five saves, because this record
        /// also carries Type.
        /// </summary>
        public static DataTable InsertOracleSegmentFour(OracleSegmentFour _OracleSegmentFour, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[8];
            arrPara[0] = new MySqlParameter("p_Segment4ID", _OracleSegmentFour.Segment4ID);
            arrPara[1] = new MySqlParameter("p_Type", _OracleSegmentFour.Type);
            arrPara[2] = new MySqlParameter("p_Name", _OracleSegmentFour.Name);
            arrPara[3] = new MySqlParameter("p_Value", _OracleSegmentFour.Value);
            arrPara[4] = new MySqlParameter("p_CompanyID", _OracleSegmentFour.CompanyID);
            arrPara[5] = new MySqlParameter("p_Status", _OracleSegmentFour.Status);
            arrPara[6] = new MySqlParameter("p_UserID", _OracleSegmentFour.UserID);
            arrPara[7] = new MySqlParameter("p_Mode", _OracleSegmentFour.Mode);
            return OracleFusionDAL.InsertOracleSegmentFour(tran, arrPara);
        }

        /// <summary>
        /// Same p_CompanyID input as GetMemoLineList but a different DAL method, GetMemoLineAll, so
        /// the two can return different rows.
        /// </summary>
        public static DataTable GetMemoLineListAll(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetMemoLineAll(arrPara);
        }

        /// <summary>
        /// The six OracleMemoLine properties fill six slots. Mode comes before UserID here, the
        /// reverse of the segment saves, which only matters if the DAL binds by position.
        /// </summary>
        public static DataTable InsertOracleMemoLine(OracleMemoLine _OracleMemoLine, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[6];
            arrPara[0] = new MySqlParameter("p_MemoLineID", _OracleMemoLine.MemoLineID);
            arrPara[1] = new MySqlParameter("p_MemoLineName", _OracleMemoLine.MemoLineName);
            arrPara[2] = new MySqlParameter("p_CompanyID", _OracleMemoLine.CompanyID);
            arrPara[3] = new MySqlParameter("p_Status", _OracleMemoLine.Status);
            arrPara[4] = new MySqlParameter("p_Mode", _OracleMemoLine.Mode);
            arrPara[5] = new MySqlParameter("p_UserID", _OracleMemoLine.UserID);
            return OracleFusionDAL.InsertOracleMemoLine(tran, arrPara);
        }

        /// <summary>
        /// Company-keyed read with no transaction. Each call hits the DAL again, because nothing is
        /// cached.
        /// </summary>
        public static DataTable GetAllCentersForOracle(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetAllCentersForOracle(arrPara);
        }

        /// <summary>
        /// Company-keyed read. Its sibling GetCompanySegment5Oracle differs only in the DAL method
        /// it calls.
        /// </summary>
        public static DataTable GetCompanySegment1Oracle(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetCompanySegment1Oracle(arrPara);
        }

        /// <summary>
        /// Company-keyed read that mirrors the segment-one lookup above.
        /// </summary>
        public static DataTable GetCompanySegment5Oracle(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetCompanySegment5Oracle(arrPara);
        }

        /// <summary>
        /// Reads the tenant-to-cost-center mappings by company id, even though the mapping save
        /// below is keyed by tenant.
        /// </summary>
        public static DataTable GetTenantCostCenterMappingListOracle(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetTenantCostCenterMappingListOracle(arrPara);
        }

        /// <summary>
        /// Copies all seven TenantCostCenterMapOracle properties. The slots run Description,
        /// Segment2, Segment1, Segment5, so a change to slot order must follow this sequence, not
        /// numeric order.
        /// </summary>
        public static DataTable InsertTenantMapWithCostCenterInOracle(TenantCostCenterMapOracle CostCenterInsert, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[7];
            arrPara[0] = new MySqlParameter("p_Description", CostCenterInsert.Description);
            arrPara[1] = new MySqlParameter("p_Segment2", CostCenterInsert.Segment2);
            arrPara[2] = new MySqlParameter("p_Segment1", CostCenterInsert.Segment1);
            arrPara[3] = new MySqlParameter("p_Segment5", CostCenterInsert.Segment5);
            arrPara[4] = new MySqlParameter("p_TenantID", CostCenterInsert.Tenantid);
            arrPara[5] = new MySqlParameter("p_IsActive", CostCenterInsert.IsActive);
            arrPara[6] = new MySqlParameter("p_Mode", CostCenterInsert.Mode);
            return OracleFusionDAL.InsertTenantMapWithCostCenterInOracle(tran, arrPara);
        }

        /// <summary>
        /// Company-keyed list read. The matching save is InsertOracleSegmentOne below.
        /// </summary>
        public static DataTable GetSegmentOneList(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetSegmentOneList(arrPara);
        }

        /// <summary>
        /// Seven slots. Type is the field this record lacks, so it has one fewer than the
        /// segment-four save.
        /// </summary>
        public static DataTable InsertOracleSegmentOne(OracleSegmentOne _OracleSegmentOne, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[7];
            arrPara[0] = new MySqlParameter("p_Segment1ID", _OracleSegmentOne.Segment1ID);
            arrPara[1] = new MySqlParameter("p_Name", _OracleSegmentOne.Name);
            arrPara[2] = new MySqlParameter("p_Value", _OracleSegmentOne.Value);
            arrPara[3] = new MySqlParameter("p_CompanyID", _OracleSegmentOne.CompanyID);
            arrPara[4] = new MySqlParameter("p_Status", _OracleSegmentOne.Status);
            arrPara[5] = new MySqlParameter("p_UserID", _OracleSegmentOne.UserID);
            arrPara[6] = new MySqlParameter("p_Mode", _OracleSegmentOne.Mode);
            return OracleFusionDAL.InsertOracleSegmentOne(tran, arrPara);
        }

        /// <summary>
        /// Company-keyed list read. The matching save is InsertOracleSegmentFive below.
        /// </summary>
        public static DataTable GetSegmentFiveList(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetSegmentFiveList(arrPara);
        }

        /// <summary>
        /// Same layout as the segment-one save, with p_Segment5ID as the key parameter.
        /// </summary>
        public static DataTable InsertOracleSegmentFive(OracleSegmentFive _OracleSegmentFive, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[7];
            arrPara[0] = new MySqlParameter("p_Segment5ID", _OracleSegmentFive.Segment5ID);
            arrPara[1] = new MySqlParameter("p_Name", _OracleSegmentFive.Name);
            arrPara[2] = new MySqlParameter("p_Value", _OracleSegmentFive.Value);
            arrPara[3] = new MySqlParameter("p_CompanyID", _OracleSegmentFive.CompanyID);
            arrPara[4] = new MySqlParameter("p_Status", _OracleSegmentFive.Status);
            arrPara[5] = new MySqlParameter("p_UserID", _OracleSegmentFive.UserID);
            arrPara[6] = new MySqlParameter("p_Mode", _OracleSegmentFive.Mode);
            return OracleFusionDAL.InsertOracleSegmentFive(tran, arrPara);
        }

        /// <summary>
        /// Company-keyed read of receipt classes. The matching save follows.
        /// </summary>
        public static DataTable GetReceiptClassList(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetReceiptClassList(arrPara);
        }

        /// <summary>
        /// Six slots from OracleReceiptClass, with the caller's transaction passed through to the
        /// DAL.
        /// </summary>
        public static DataTable InsertOracleReceiptClass(OracleReceiptClass _OracleReceiptClass, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[6];
            // The receipt class id is bound under the name p_Segment5ID, and the class text under
            // p_Name. A rename on either side must keep these names matching.
            arrPara[0] = new MySqlParameter("p_Segment5ID", _OracleReceiptClass.ReceiptClassID);
            arrPara[1] = new MySqlParameter("p_Name", _OracleReceiptClass.ReceiptClass);
            arrPara[2] = new MySqlParameter("p_CompanyID", _OracleReceiptClass.CompanyID);
            arrPara[3] = new MySqlParameter("p_Status", _OracleReceiptClass.Status);
            arrPara[4] = new MySqlParameter("p_UserID", _OracleReceiptClass.UserID);
            arrPara[5] = new MySqlParameter("p_Mode", _OracleReceiptClass.Mode);
            return OracleFusionDAL.InsertOracleReceiptClass(tran, arrPara);
        }

        /// <summary>
        /// A second receipt-class read, through GetCompanyReceiptClass rather than
        /// GetReceiptClassList. Both take only p_CompanyID.
        /// </summary>
        public static DataTable GetCompanyReceiptClass(int CompanyID)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_CompanyID", CompanyID);
            return OracleFusionDAL.GetCompanyReceiptClass(arrPara);
        }

        /// <summary>
        /// Ten slots, the largest set in this class: every OracleReceiptMethod property in
        /// declaration order, keyed by TenantID rather than company.
        /// </summary>
        public static DataTable InsertReceiptMethodForOracleFusion(OracleReceiptMethod _OracleReceiptMethod, MySqlTransaction tran)
        {
            MySqlParameter[] arrPara = new MySqlParameter[10];
            arrPara[0] = new MySqlParameter("p_ReceiptMethodID", _OracleReceiptMethod.ReceiptMethodID);
            arrPara[1] = new MySqlParameter("p_ReceiptClass", _OracleReceiptMethod.ReceiptClass);
            arrPara[2] = new MySqlParameter("p_ReceiptMethod_FF", _OracleReceiptMethod.ReceiptMethod_FF);
            arrPara[3] = new MySqlParameter("p_ReceiptMethod_Fusion", _OracleReceiptMethod.ReceiptMethod_Fusion);
            arrPara[4] = new MySqlParameter("p_Bank", _OracleReceiptMethod.Bank);
            arrPara[5] = new MySqlParameter("p_Branch", _OracleReceiptMethod.Branch);
            arrPara[6] = new MySqlParameter("p_Account", _OracleReceiptMethod.Account);
            arrPara[7] = new MySqlParameter("p_TenantID", _OracleReceiptMethod.TenantID);
            arrPara[8] = new MySqlParameter("p_UserID", _OracleReceiptMethod.UserID);
            arrPara[9] = new MySqlParameter("p_Mode", _OracleReceiptMethod.Mode);
            return OracleFusionDAL.InsertReceiptMethodForOracleFusion(tran, arrPara);
        }

        /// <summary>
        /// Tenant-keyed read of receipt-method mappings, matching the TenantID sent by the save
        /// above.
        /// </summary>
        public static DataTable GetReceiptMethodMappingList(int Tenantid)
        {
            MySqlParameter[] arrPara = new MySqlParameter[1];
            arrPara[0] = new MySqlParameter("p_TenantID", Tenantid);
            return OracleFusionDAL.GetReceiptMethodMappingList(arrPara);
        }
    }

    /// <summary>
    /// Transfer object for InsertProductMapWithOracleFusion. Each property feeds exactly one
    /// parameter there.
    /// </summary>
    public class ProductMapOracle
    {
        public int ProductID { get; set; }
        public int DeferredRevenueValue { get; set; }
        public int RevenueRecognitionValue { get; set; }
        public string MemoLineName { get; set; }
        /// <summary>
        /// Forwarded unchanged as p_Mode. This class never checks which values are allowed.
        /// </summary>
        public string Mode { get; set; }
        public int Tenantid { get; set; }

    }

    /// <summary>
    /// Transfer object for InsertOracleSegmentFour. Its eight properties fill the eight parameter
    /// slots.
    /// </summary>
    public class OracleSegmentFour
    {
        public int Segment4ID { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// An int here, sent as p_Status with no conversion.
        /// </summary>
        public int Status { get; set; }
        public int UserID { get; set; }
        public string Mode { get; set; }

    }
    /// <summary>
    /// Transfer object for InsertOracleMemoLine. All six properties are sent.
    /// </summary>
    public class OracleMemoLine
    {
        public int MemoLineID { get; set; }
        public string MemoLineName { get; set; }
        public int CompanyID { get; set; }
        public int Status { get; set; }
        public int UserID { get; set; }
        public string Mode { get; set; }

    }
    /// <summary>
    /// Transfer object for InsertTenantMapWithCostCenterInOracle. IsActive is an int, not a bool,
    /// and is sent as p_IsActive unchanged.
    /// </summary>
    public class TenantCostCenterMapOracle
    {
        public string Description { get; set; }
        public int Segment2 { get; set; }
        public int Segment1 { get; set; }
        public int Segment5 { get; set; }
        public int Tenantid { get; set; }
        public string Mode { get; set; }
        public int IsActive { get; set; }
    }
    /// <summary>
    /// Transfer object for InsertOracleSegmentOne. It has the same members as OracleSegmentFive
    /// apart from the id name.
    /// </summary>
    public class OracleSegmentOne
    {
        public int Segment1ID { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }
        public int CompanyID { get; set; }
        public int Status { get; set; }
        public int UserID { get; set; }
        public string Mode { get; set; }

    }
    /// <summary>
    /// Transfer object for InsertOracleSegmentFive. Each property maps to the parameter of the same
    /// name with a p_ prefix.
    /// </summary>
    public class OracleSegmentFive
    {
        public int Segment5ID { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }
        public int CompanyID { get; set; }
        public int Status { get; set; }
        public int UserID { get; set; }
        public string Mode { get; set; }
    }
    /// <summary>
    /// Transfer object for InsertOracleReceiptClass. ReceiptClassID and ReceiptClass travel as
    /// p_Segment5ID and p_Name.
    /// </summary>
    public class OracleReceiptClass
    {
        public int ReceiptClassID { get; set; }
        public string ReceiptClass { get; set; }
        public int CompanyID { get; set; }
        public int Status { get; set; }
        public int UserID { get; set; }
        public string Mode { get; set; }

    }
    /// <summary>
    /// Transfer object for InsertReceiptMethodForOracleFusion. It holds both the ReceiptMethod_FF
    /// and ReceiptMethod_Fusion strings, and each is sent as its own parameter.
    /// </summary>
    public class OracleReceiptMethod
    {
        public int ReceiptMethodID { get; set; }
        public string ReceiptClass { get; set; }
        public string ReceiptMethod_FF { get; set; }
        public string ReceiptMethod_Fusion { get; set; }
        public string Bank { get; set; }
        public string Branch { get; set; }
        public string Account { get; set; }
        public int TenantID { get; set; }
        public int UserID { get; set; }
        public string Mode { get; set; }

    }
}
