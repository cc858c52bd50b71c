/*
 * Wraps the stored procedures for sales commission plans: creating plans with their product target
 * units and sales reps, listing product types, products and reps, reporting, and processing and
 * approving commissions. Writes take the caller's MySqlTransaction so a plan and its target rows
 * can be committed together. Reads open their own connection per call inside a using block and
 * return a DataTable or DataSet. The report read builds its connection from
 * DataProvider.GetReadReplicaConnection_or_Connection, the others from
 * DataProvider.GetConnectionString, and no state is kept between calls.
 */
using CylaRio;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
    public class SalesCommissionPlanDAL
    {
        #region Private Members
        private const string S_proc_SalesCommissionPlanInsert = "proc_sales_commission_plan_insert";
        private const string S_proc_ProductWiseTargetUnitInsert = "proc_product_wise_targetunit_insert";
        private const string S_proc_SalesRepWithtargetUnitsInsert = "proc_sales_rep_with_targetunits_insert";
        private const string S_proc_ProductTypeSalesCommissionGetAll = "proc_producttype_salescommission";
        private const string S_proc_ProductSalesCommissionGetAll = "proc_product_salescommission";
        private const string S_proc_SalesRepGetAll = "GetClientRep";
        private const string S_proc_Getplancommisondetails = "getplancommisondetails";
        private const string S_proc_CommissionplandetailsbyidgetAll = "commissionplandetailsbyid";
        
        private const string S_proc_commissionplandetails_planwise = "proc_salescommision_planwise";
        private const string S_proc_SalescommissionReport = "proc_salescommisionReportNew";
        private const string S_proc_salesRepByPlanid = "proc_salesRepByPlanid";
        private const string S_proc_SalesCommissionProcessInsert = "proc_sales_commission_process_insert";
        private const string S_proc_SalesCommissionApprove = "proc_sales_commission_Approve"; 
        private const string S_GET_ALLUSER_CANBECLIENTREP = "Get_allUSER_canbeclientrep";
        #endregion
        /// <summary>
        /// Converts the scalar via ToString then Convert.ToInt32, so no result ever yields 0: a
        /// null result throws NullReferenceException, and a DBNull result, whose string is empty,
        /// throws FormatException.
        /// </summary>
        public static int SalesCommissionPlanInsert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_proc_SalesCommissionPlanInsert, param).ToString());
        }

        /// <summary>
        /// Returns the row count from ExecuteNonQuery, not a value selected by the procedure.
        /// Passing the plan insert's transaction lets this row commit or roll back with the plan.
        /// </summary>
        public static int ProductWiseTargetUnitInsert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_proc_ProductWiseTargetUnitInsert, param);
        }

        public static int SalesRepWithTargetUnitsInsert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteNonQuery(tran, S_proc_SalesRepWithtargetUnitsInsert, param);
        }

        /// <summary>
        /// The using block disposes the connection once the DataSet is filled; only the first table
        /// is returned.
        /// </summary>
        public static DataTable ProductTypeSalesCommissionGetAll(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_ProductTypeSalesCommissionGetAll, param).Tables[0];
            }
        }

        public static DataTable ProductSalesCommissionGetAll(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_ProductSalesCommissionGetAll, param).Tables[0];
            }
        }

        public static DataTable SalesRepGetAll(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_SalesRepGetAll, param).Tables[0];
            }
        }

        /// <summary>
        /// Runs a different procedure from SalesRepGetAll but returns its first table the same way.
        /// </summary>
        public static DataTable USer_canbeclientrep_All(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_GET_ALLUSER_CANBECLIENTREP, param).Tables[0];
            }
        }

        public static DataTable getplancommisondetails(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_Getplancommisondetails, param).Tables[0];
            }
        }

        /// <summary>
        /// Returns the whole DataSet, so callers can read every result table the procedure yields.
        /// </summary>
        public static DataSet commissionPlandetailsbyidGetAll(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_CommissionplandetailsbyidgetAll, param);
            }
        }

        public static DataSet commissionplandetails_planwise(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_commissionplandetails_planwise, param);
            }
        }

        /// <summary>
        /// The only read here built from DataProvider.GetReadReplicaConnection_or_Connection rather
        /// than GetConnectionString.
        /// </summary>
        public static DataSet GetSalescommissionReport(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetReadReplicaConnection_or_Connection().ConnectionString))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_SalescommissionReport, param);
            }
        }

        public static DataSet GetSalesRepByPlan(MySqlParameter[] param)
        {
            using (MySqlConnection con = new MySqlConnection(DataProvider.GetConnectionString()))
            {
                return SqlHelper.ExecuteDataset(con, S_proc_salesRepByPlanid, param);
            }
        }

        /// <summary>
        /// Same ToString-then-convert pattern as SalesCommissionPlanInsert, so a null or DBNull
        /// result throws instead of returning 0.
        /// </summary>
        public static int ProcessCommission(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_proc_SalesCommissionProcessInsert, param).ToString());
        }

        public static int ApproveCommission(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_proc_SalesCommissionApprove, param).ToString());
        }
    }
}
