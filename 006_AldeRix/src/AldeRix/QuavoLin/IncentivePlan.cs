/*
 * Records a bill against its owning sales rep by passing the bill id, tenant, owner, bill date and
 * receipt id to the data layer, inside the MySqlTransaction the caller supplies.
 */
using System;
using MySql.Data.MySqlClient;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;
using System.Data.Common;
using System.Web.UI;
using System.Web;



namespace AldeRix.QuavoLin
{
        public class IncentivePlan
        {
            public static void IncentiveBillDetailInsert(MySqlTransaction tran, int billid, string tenantid, string billowner, DateTimeOffset billdate , int ReceiptId)
            {
                MySqlParameter[] myParams = new MySqlParameter[]{
             new MySqlParameter("@BillId",billid),
             new MySqlParameter("@TenantId",tenantid),
             new MySqlParameter("@SalesRepId",billowner),
             new MySqlParameter("@BillDate",billdate),
             new MySqlParameter("@ReceiptId",ReceiptId)        
             };
             // Exceptions from the insert end in this catch and do not reach the caller, which
             // keeps using tran afterwards; the integer result is not returned either.
             try
             {
                 int status = FFDataLayer.IncentivePlan.IncentiveBillDetail_insert(tran, myParams);
             }
             catch (Exception ex)
             {

             }
         
            }
        }
}
