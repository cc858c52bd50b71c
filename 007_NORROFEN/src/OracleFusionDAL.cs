/*
 * Runs MySQL stored procedures whose names point to Oracle Fusion data: products, memo lines,
 * segments one, four and five, tenant cost centres, receipt classes, receipt methods, and
 * corporate invoice and receipt rows. Each procedure name is kept in a private constant, and each
 * public method makes one SqlHelper call with the caller's parameters. Read methods open and
 * dispose a connection of their own. Insert methods run on the caller's MySqlTransaction, so they
 * join the caller's unit of work. The constants are the only state the methods share, and the
 * class puts no order on its calls.
 */
using CylaRio;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System.Data;
using System.Data.SqlClient;

namespace NORROFEN
{
    /// <summary>
    /// All members are static and hold no instance data, so calls from different threads share only
    /// the constant names below.
    /// </summary>
    public class OracleFusionDAL
    {
        /// <summary>
        /// These strings are sent as stored procedure names. Nothing checks them before a call
        /// runs, so a procedure renamed on the server must be renamed here too.
        /// </summary>
        private const string GetProduct = "proc_GetOracleProduct";       
        private const string GetMemoListLine = "proc_geMemoLineList";      
        private const string GetProductMapping = "proc_geProductMappingList";       
        private const string InsertProductMapping = "proc_Insert_ProductMapWithOracleFusion";
        private const string GetSegmentFour = "proc_GetSegmentFourList";
        private const string InsertOracleFusionSegmentFour = "proc_Insert_OracleSegmentFour";
        private const string GetMemoLineListAll = "proc_geMemoLineListAll";
        private const string InsertOracleFusionMemoLine = "proc_Insert_OracleMemoLine";
        private const string GetAllCentersForOracleFusion = "proc_getTenantListForOracle";
        private const string GetCompanySegment1OracleFusion = "proc_oracle_getCompanySegment1";
        private const string GetCompanySegment5OracleFusion = "proc_oracle_getCategorySegment5";
        private const string GetTenantCostCenterMappingListOracleFusion = "proc_geTenantCostCenterMappingList";
        private const string InsertTenantMapWithCostCenterInOracleFusion = "proc_Insert_TenantMapWithCostCenterInOracleFusion";
        private const string GetSegmentOne = "proc_GetSegmentOneList";
        private const string InsertOracleFusionSegmentOne = "proc_Insert_OracleSegmentOne";
        private const string GetSegmentFive = "proc_GetSegmentFiveList";
        private const string InsertOracleFusionSegmentFive = "proc_Insert_OracleSegmentFive";
        private const string GetReceiptClassAll = "proc_GetReceiptClassList";
        private const string InsertOracleFusionReceiptClass = "proc_Insert_OracleReceiptClass";
        /// <summary>
        /// GetCompanyReceiptClass and GetFFPaymentType both run this same procedure.
        /// </summary>
        private const string GetReceiptClass = "proc_GetReceiptClass";
        private const string InsertReceiptMethodMapping = "proc_Insert_ReceiptMethodWithOracleFusion";
        private const string GetReceiptMethodMapping = "proc_getReceiptMethodMappingList";

        /// <summary>
        /// Used only by the corporate invoice and receipt insert below.
        /// </summary>
        private const string Insert_corporate_invoice_receipt_into_oracle = "proc_oracle_insert_into_invoice_receipt_corporate"; 

        /// <summary>
        /// Runs the insert on the caller's transaction and returns no rows. The caller commits or
        /// rolls it back, together with any other writes made on the same transaction.
        /// </summary>
        public static void Insert_BillCreationInvoiceAndReceiptDetailsForCorporate(MySqlTransaction tran, MySqlParameter[] prm)
        {
            SqlHelper.ExecuteNonQuery(tran, Insert_corporate_invoice_receipt_into_oracle, prm);
        }  

        public static DataTable GetProductList(MySqlParameter[] prm)
        {
            // The using block disposes the connection after the dataset is filled. The returned
            // DataTable is disconnected, so it can still be read after the connection closes.
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                // Only the first result set is returned and any later ones are dropped. A
                // procedure that returns no result set leaves no table at index 0, and the indexer
                // throws.
                return SqlHelper.ExecuteDataset(myConnection, GetProduct, prm).Tables[0];
            }
        }

        public static DataTable GetMemoLine(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetMemoListLine, prm).Tables[0];
            }
        }

        public static DataTable GetProductMappingList(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetProductMapping, prm).Tables[0];
            }
        }

        /// <summary>
        /// Returns the first result set of the insert procedure. The write is not committed here.
        /// Later calls made on the same transaction see it, while the read methods here open
        /// separate connections and do not.
        /// </summary>
        public static DataTable InsertProductMapWithOracleFusion(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertProductMapping, prm).Tables[0];
        }

        public static DataTable GetSegmentFourList(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetSegmentFour, prm).Tables[0];
            }
        }

        /// <summary>
        /// Follows the same transaction rule as the other insert methods: commit or rollback is
        /// left to the caller.
        /// </summary>
        public static DataTable InsertOracleSegmentFour(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertOracleFusionSegmentFour, prm).Tables[0];
        }

        public static DataTable GetMemoLineAll(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetMemoLineListAll, prm).Tables[0];
            }
        }

        public static DataTable InsertOracleMemoLine(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertOracleFusionMemoLine, prm).Tables[0];
        }

        /// <summary>
        /// Reads through the same single-result-set pattern as GetProductList.
        /// </summary>
        public static DataTable GetAllCentersForOracle(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetAllCentersForOracleFusion, prm).Tables[0];
            }
        }

        public static DataTable GetCompanySegment1Oracle(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetCompanySegment1OracleFusion, prm).Tables[0];
            }
        }

        public static DataTable GetCompanySegment5Oracle(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetCompanySegment5OracleFusion, prm).Tables[0];
            }
        }

        public static DataTable GetTenantCostCenterMappingListOracle(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetTenantCostCenterMappingListOracleFusion, prm).Tables[0];
            }
        }

        /// <summary>
        /// Joins the caller's transaction, so several cost-centre mappings can be saved or rolled
        /// back together.
        /// </summary>
        public static DataTable InsertTenantMapWithCostCenterInOracle(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertTenantMapWithCostCenterInOracleFusion, prm).Tables[0];
        }

        public static DataTable GetSegmentOneList(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetSegmentOne, prm).Tables[0];
            }
        }

        public static DataTable InsertOracleSegmentOne(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertOracleFusionSegmentOne, prm).Tables[0];
        }

        public static DataTable GetSegmentFiveList(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetSegmentFive, prm).Tables[0];
            }
        }

        public static DataTable InsertOracleSegmentFive(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertOracleFusionSegmentFive, prm).Tables[0];
        }

        public static DataTable GetReceiptClassList(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetReceiptClassAll, prm).Tables[0];
            }
        }

        public static DataTable InsertOracleReceiptClass(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertOracleFusionReceiptClass, prm).Tables[0];
        }

        public static DataTable GetCompanyReceiptClass(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetReceiptClass, prm).Tables[0];
            }
        }

        /// <summary>
        /// Runs the same procedure as GetCompanyReceiptClass, so for equal parameters the two
        /// methods return the same rows.
        /// </summary>
        public static DataTable GetFFPaymentType(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetReceiptClass, prm).Tables[0];
            }
        }

        /// <summary>
        /// Takes the caller's transaction and returns the first table of the insert procedure's
        /// results.
        /// </summary>
        public static DataTable InsertReceiptMethodForOracleFusion(MySqlTransaction tran, MySqlParameter[] prm)
        {
            return SqlHelper.ExecuteDataset(tran, InsertReceiptMethodMapping, prm).Tables[0];
        }

        /// <summary>
        /// Opens its own connection, so it does not see receipt-method inserts that are still
        /// uncommitted on another transaction.
        /// </summary>
        public static DataTable GetReceiptMethodMappingList(MySqlParameter[] prm)
        {
            using (MySqlConnection myConnection = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(myConnection, GetReceiptMethodMapping, prm).Tables[0];
            }
        }
    }
}
