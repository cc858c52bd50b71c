/*
 * Reads trainer availability and reassigns trainers for appointments by running MySQL stored
 * procedures through SqlHelper. The read method gets its own read connection from DataProvider.
 * The update method runs inside a transaction the caller passes in, so the caller owns commit and
 * rollback.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
using AldeRix.VelneVik;

namespace AldeRix.QuavoLin
{
    public class Apppointmenttrainer
    {
        public static DataSet getavailabletrainer(int purposeid, DateTimeOffset AppointmentstartDate, DateTimeOffset AppointmentendDate,int tenantid,int companyid,int? appointmentwith = null)
        {
            DataSet result = new DataSet();
            try
            {
                // All six parameters go to whichever procedure runs, including appointmentwith
                // when it is null.
                MySqlParameter[] parameters = {
                                      new MySqlParameter("@Purposeid", purposeid),
                                      new MySqlParameter("@Tenantid", tenantid),
                                      new MySqlParameter("@Companyid", companyid),
                                     new MySqlParameter("@AppointmentstartDate", AppointmentstartDate),
                                     new MySqlParameter("@AppointmentendDate", AppointmentendDate),
                                     new MySqlParameter("@appointmentwith", appointmentwith)
                };
                // A null appointmentwith selects proc_GetAutoappointmentwith; any value selects
                // the update variant with the same parameters.
                if(appointmentwith == null)
                result = SqlHelper.ExecuteDataset(DataProvider.GetConnection_Read(), "proc_GetAutoappointmentwith", parameters);
           else
                    result = SqlHelper.ExecuteDataset(DataProvider.GetConnection_Read(), "proc_GetAutoappointmentwithupdate", parameters);
            }
            catch (Exception ex)
            {
                // The DataSet is disposed before the exception propagates, so the caller never
                // receives it.
                result.Dispose();
                throw ex;
            }
            return result;
        }

        public static int updateautoappointwiththime(int tenantid,int purposeid,int oldappointmenwithtid,int appointmentwithid , int updatedby,string updatefor,DateTimeOffset updatedate, MySqlTransaction tran)
        {
            int result = 0;
            try
            {
                MySqlParameter[] parameters = new[] {
                    new MySqlParameter("@tenantid", tenantid),
                    new MySqlParameter("@porposeid",purposeid),
                     new MySqlParameter("@Updatedate",updatedate.DateTime),
                     new MySqlParameter("@updatefor",updatefor),
                    new MySqlParameter("@updatedby", updatedby),
                     new MySqlParameter("@appointmentwithid", appointmentwithid),
                      new MySqlParameter("@oldappointmentwithid", oldappointmenwithtid)
                };
                result = Convert.ToInt32(SqlHelper.ExecuteScalar(tran, "Proc_updateautoappointmentwithtime", parameters));
                // A scalar of -1 from the procedure is returned as 2; any other value, such as 0
                // or 1, is returned unchanged.
                if(result == -1)
                {
                    result = 2;
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return result;
        }
    
    }
}
