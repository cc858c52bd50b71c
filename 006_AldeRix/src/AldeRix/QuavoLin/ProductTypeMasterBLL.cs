/*
 * Thin wrappers that pass DataTables, parameter arrays or a caller's MySqlTransaction to
 * ProductTypemasterDAL and return what it gives back. Each wraps the call in try/catch and
 * rethrows, so failures reach the caller. Most wrappers first dispose the placeholder DataSet or
 * DataTable they created. Methods taking a transaction never commit or roll back, so the caller
 * owns that step.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AldeRix.QuavoLin
{
    public class ProductTypemasterBLL
    {
        public static DataTable VerifyDuplicateProductTypenameDAL(DataTable dt)
        {
            DataTable dtsave = new DataTable();

            try
            {
                // The empty table made above is replaced by the DAL result, so callers only see it
                // if the DAL call succeeds.
                dtsave = ProductTypemasterDAL.VerifyDuplicateProductTypenameDAL(dt);

              
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtsave;
        }

        public static DataSet SaveProductTyeMasterBLL(DataTable dt,MySqlTransaction tran)
        {
            DataSet dsquestionresult = new DataSet();
            try
            {
                // The transaction is passed through unchanged, so this save joins the caller's
                // unit of work.
                dsquestionresult = ProductTypemasterDAL.SaveProductTyeMasterDAL(dt, tran);
            }
            catch(Exception ex)
            {
                // When the DAL throws, the assignment never happened, so this disposes only the
                // empty DataSet created above.
                dsquestionresult.Dispose();
                throw ex;
            }
            return dsquestionresult; 
        }
        public static DataTable GettenantlistBLL(int companyid,int userid)
        {
            DataTable dsques = new DataTable();
            try
            {
                // User ID goes first and company ID second, both as named parameters.
                MySqlParameter[] param = {
                        new MySqlParameter("@userid",userid),
                        new MySqlParameter("@companyid",companyid),


                    };
                dsques = ProductTypemasterDAL.GettenantlistDAL(param);

            }
            catch (Exception ex)
            {
                dsques.Dispose();
                throw ex;
            }

            return dsques;
        }
        public static DataSet GetProducttypelistBLL(int Companyid,int? producttypeid,bool? status)
        {
            DataSet dsques = new DataSet();
            try
            {
                // A null product type ID or status is passed through as the parameter value, with
                // no default added here.
                MySqlParameter[] param = {
                        new MySqlParameter("@CompanyProducttypeid",producttypeid),
                        new MySqlParameter("@companyid",Companyid),
                        new MySqlParameter("@status",status),

                    };
                dsques = ProductTypemasterDAL.GetProducttypelistDAL(param);

            }
            catch (Exception ex)
            {
                dsques.Dispose();
                throw ex;
            }

            return dsques;
        }
        public static DataSet UpdateProductTyeMasterBLL(DataTable dt, MySqlTransaction tran)
        {
            DataSet dsquestionresult = new DataSet();
            try
            {
                dsquestionresult = ProductTypemasterDAL.UpdateProductTyeMasterDAL(dt, tran);
            }
            catch (Exception ex)
            {
                dsquestionresult.Dispose();
                throw ex;
            }
            return dsquestionresult;
        }
        public static DataSet VerifyDuplicateGroupnameandsaveBLL(DataTable dt, MySqlTransaction tran)
        {
            DataSet dsquestionresult = new DataSet();
            try
            {
                // Verifying the name and saving happen in one DAL call inside the caller's
                // transaction.
                dsquestionresult = ProductTypemasterDAL.VerifyDuplicateGroupnameandsaveDAL(dt, tran);
            }
            catch (Exception ex)
            {
                dsquestionresult.Dispose();
                throw ex;
            }
            return dsquestionresult;
        }
    }
}
