/*
 * Turns sales commission calls into MySqlParameter arrays and hands each to the matching
 * SalesCommissionPlanDAL method, returning its result unchanged. The write methods (plan, target
 * units, sales reps, process and approve commission) take the caller's MySqlTransaction, so they
 * commit or roll back together with whatever else the caller does in it. The read methods take no
 * transaction and return a DataTable or DataSet. No method validates or converts its input.
 * MySql.Data binds parameters by name, so each name string must stay in step with the command the
 * DAL runs.
 */
using System.Data;
using MySql.Data.MySqlClient;
using System.Net.Mime;
using NORROFEN;
using CylaRio;
using Newtonsoft.Json;


namespace PRITANIX
{
    public class SalesCommissionPlanBLL
    {
        /// <summary>
        /// Copies seven Plan properties into parameters. The returned int comes straight from the
        /// DAL call, so its meaning is set there.
        /// </summary>
        public static int SalesCommissionPlanInsert(MySqlTransaction tran, Plan _Plan)
        {
            MySqlParameter[] par ={
                new MySqlParameter("TenantID",_Plan.TenantID),
                  new MySqlParameter("PlanMonth",_Plan.PlanMonth),
                    new MySqlParameter("PlanName",_Plan.PlanName),
                     new MySqlParameter("CommissionOn",_Plan.CommissionOn),
                     new MySqlParameter("PlanStatus",_Plan.PlanStatus),
                      new MySqlParameter("CommissionType",_Plan.CommissionType),
                      new MySqlParameter("PlanType",_Plan.PlanType)
                 
                };
            
            return SalesCommissionPlanDAL.SalesCommissionPlanInsert(tran,par);
        }

        /// <summary>
        /// The whole array goes as one JSON text parameter, TargetUnits, not one row per product,
        /// so a single DAL call covers the plan. Newtonsoft writes an empty array as [] and a null
        /// array as null, and both are passed on unchecked.
        /// </summary>
        public static int ProductWiseTargetUnitInsert(MySqlTransaction tran,int TenantID,int PlanID,TargetUnitsWiseProducts [] _TargetUnitsWiseProducts)
        {
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(_TargetUnitsWiseProducts);
            MySqlParameter[] par ={
                new MySqlParameter("TenantID",TenantID),
                  new MySqlParameter("PlanID",PlanID),
                    new MySqlParameter("TargetUnits",json)
                };

            return SalesCommissionPlanDAL.ProductWiseTargetUnitInsert(tran, par);
        }

        /// <summary>
        /// Same JSON packing as ProductWiseTargetUnitInsert, with the array sent under
        /// SalesRepWithTargetUnits. By default the JSON keys are the property names of
        /// SalesRepWithTargetUnits, so renaming a property changes what the DAL receives.
        /// </summary>
        public static int SalesRepWithTargetUnitsInsert(MySqlTransaction tran, int TenantID, int PlanID, SalesRepWithTargetUnits [] _SalesRepWithTargetUnits)
        {
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(_SalesRepWithTargetUnits);
            MySqlParameter[] par ={
                new MySqlParameter("TenantID",TenantID),
                  new MySqlParameter("PlanID",PlanID),
                    new MySqlParameter("SalesRepWithTargetUnits",json)
                };

            return SalesCommissionPlanDAL.SalesRepWithTargetUnitsInsert(tran, par);
        }
        public static DataTable  ProductTypeSalesCommissionGetAll(string TenantID)
        {
            MySqlParameter[] par ={
                new MySqlParameter("TenantID",TenantID)
                };

            return SalesCommissionPlanDAL.ProductTypeSalesCommissionGetAll(par);
        }
        public static DataTable ProductSalesCommissionGetAll(string TenantID, string ProductTypeID)
        {
            MySqlParameter[] par ={
                new MySqlParameter("TenantID",TenantID),
                new MySqlParameter("ProductTypeID",ProductTypeID)
                };

            return SalesCommissionPlanDAL.ProductSalesCommissionGetAll(par);
        }
        public static DataTable getplancommisondetails(string TenantID,string PlanMonth,string Status)
        {
            MySqlParameter[] par ={
                new MySqlParameter("TenantID",TenantID),
                new MySqlParameter("PlanMonth",PlanMonth),
                new MySqlParameter("Status",Status)
                };

            return SalesCommissionPlanDAL.getplancommisondetails(par);
        }
        /// <summary>
        /// The plan id is sent under the parameter name copro_commissionproductid, as in
        /// commissionplandetails_planwise below.
        /// </summary>
        public static DataSet commissionplandetailsbyidgetAll(string saco_planid)
        {
            MySqlParameter[] par ={
                new MySqlParameter("copro_commissionproductid",saco_planid)
                };

            return SalesCommissionPlanDAL.commissionPlandetailsbyidGetAll(par);
        }


        public static DataSet commissionplandetails_planwise(string saco_planid)
        {
            MySqlParameter[] par ={
                new MySqlParameter("copro_commissionproductid",saco_planid)
                };

            return SalesCommissionPlanDAL.commissionplandetails_planwise(par);
        }
        /// <summary>
        /// The tenant id is sent as p_tenantid to USer_canbeclientrep_All, a DAL method whose name
        /// differs from this one.
        /// </summary>
        public static DataTable SalesRepGetAll(string TenantID )
        {
            MySqlParameter[] par ={
                new MySqlParameter("p_tenantid",TenantID)
                };

            return SalesCommissionPlanDAL.USer_canbeclientrep_All(par);
        }
        /// <summary>
        /// All five filters pass through as strings without parsing or checks, so an empty or null
        /// value reaches the DAL as given.
        /// </summary>
        public static DataSet GetSalescommissionReport(string planid,string planmonth,string salesrep,string action,string center)
        {
            MySqlParameter[] par ={
                new MySqlParameter("planid",planid),
                new MySqlParameter("planmonth",planmonth),
                new MySqlParameter("salesrep",salesrep),
                new MySqlParameter("action",action),
                new MySqlParameter("center",center)
                };

            return SalesCommissionPlanDAL.GetSalescommissionReport(par);
        }

        public static DataSet GetSalesRepByPlan(string planid)
        {
            MySqlParameter[] par ={
                new MySqlParameter("planid",planid)
                };

            return SalesCommissionPlanDAL.GetSalesRepByPlan(par);
        }

        /// <summary>
        /// Amounts, counts and the cancel and process values arrive as strings and are bound
        /// unconverted; only the two ids and createdby are ints. The write joins the caller's
        /// transaction, so a later failure in that transaction can roll it back.
        /// </summary>
        public static int ProcessCommission(MySqlTransaction tran, int planId,string planmonth,int salesrepId,string totalUnitSold,string totalUnitSoldWorth, string totalCommisionEarn,string cancelCommision,string cancelreason,string processCommision,int createdby)
        {
            MySqlParameter[] par ={
                new MySqlParameter("planId",planId),
                new MySqlParameter("planmonth",planmonth),
                new MySqlParameter("salesrepId",salesrepId),
                new MySqlParameter("totalUnitSold",totalUnitSold),
                new MySqlParameter("totalUnitSoldWorth",totalUnitSoldWorth),
                new MySqlParameter("totalCommisionEarn",totalCommisionEarn),
                new MySqlParameter("cancelCommision",cancelCommision),
                new MySqlParameter("cancelreason",cancelreason),
                new MySqlParameter("processCommision",processCommision),
                new MySqlParameter("createdby",createdby)
                };

            return SalesCommissionPlanDAL.ProcessCommission(tran,par);
        }
        /// <summary>
        /// The approvedby argument is bound under the name approveby.
        /// </summary>
        public static int ApproveCommission(MySqlTransaction tran, int planId, string planmonth, int salesrepId,int approvedby)
        {
            MySqlParameter[] par ={
                new MySqlParameter("planId",planId),
                new MySqlParameter("planmonth",planmonth),
                new MySqlParameter("salesrepId",salesrepId),
                new MySqlParameter("approveby",approvedby)
                };

            return SalesCommissionPlanDAL.ApproveCommission(tran, par);
        }
    }
}
