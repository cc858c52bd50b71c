/*
 * Wraps tenant API integration data access: each method packs its arguments into MySqlParameter
 * arrays named for the stored procedure inputs and hands them to IntegerationDAL. Read methods
 * return a DataTable, either for a whole tenant or for a single vendor record. Write methods take
 * the caller's MySqlTransaction and return the integer status from the DAL, and none of them
 * commits, so commit and rollback stay with the caller. Saving a tenant configuration creates a
 * fresh authentication key through generateauthkeyApi and returns it through a ref argument. Every
 * catch rethrows, so database errors reach the caller.
 */
using System;
using System.Data;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using AldeRix.VelneVik;
using AldeRix.QuavoLin.Helper;



namespace AldeRix.QuavoLin
{
    public class IntegerationBLL
    {
        /// <summary>
        /// On success the DAL's table is returned; the empty DataTable created first is replaced by
        /// it.
        /// </summary>
        public static DataTable getallintegerationBLL(int tenantid)
        {
            DataTable dt = new DataTable();
            try
            {

                MySqlParameter[] myParams = new MySqlParameter[]
                                                {
                                                    new MySqlParameter("@Tenantid",tenantid),
                                                  
                                                   
                                               };

                dt = IntegerationDAL.getallintegerationDAL(myParams);
                return dt;
            }

            catch (Exception ex)
            {
                throw ex;
            }


        }




        /// <summary>
        /// The key is created before the try block and written to both authkey and objtent, so the
        /// caller holds the new key even if the save then throws; each call produces a different
        /// key.
        /// </summary>
        public static int SavesettingtenantintegerationBLL(APITenantCongig objtent, MySqlTransaction tran, ref string authkey)
        {

            int status = 0;
            authkey = generateauthkeyApi();
            objtent.AuthenticationKey = authkey;
            try
            {
                MySqlParameter[] myParams = new MySqlParameter[]{
           
                    new MySqlParameter("@CompanyID",objtent.CompanyID),
                    new MySqlParameter("@Tenantid",objtent.Tenantid),
                     new MySqlParameter("@Status",objtent.Status),
                    new MySqlParameter("@IntegerationTypeID",objtent.IntegerationTypeID),
                    new MySqlParameter("@AuthenticationKey",objtent.AuthenticationKey),
                    new MySqlParameter("@CreatedDate",objtent.CreatedDate),
                    new MySqlParameter("@Createdby",objtent.Createdby)
                    
                    
                };

                 status =IntegerationDAL.SavesettingtenantintegerationDAL(myParams,tran);
                 return status;
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }


        /// <summary>
        /// The row refers to a tenant configuration through API_TenantConfigurationID supplied by
        /// the caller, and carries the creation audit fields Createdby and CreatedDate.
        /// </summary>
        public static int EnableandsaveFitternityBLL(FitternityIntegeration objFitternity,MySqlTransaction tran)
        {
            int status = 0;
            try
            {
                MySqlParameter[] myParams = new MySqlParameter[]{
                     new MySqlParameter("@Tenantid",objFitternity.Tenantid),
                    new MySqlParameter("@CompanyId",objFitternity.Companyid),
                    new MySqlParameter("@API_TenantConfigurationID",objFitternity.API_TenantConfigurationID),
                     new MySqlParameter("@API_IntegerationTypeID",objFitternity.API_IntegerationTypeID),
                      new MySqlParameter("@status",objFitternity.Status),
                      new MySqlParameter("@CreateEnquiry",objFitternity.CreateEnquiry),
                      new MySqlParameter("@CreateBill",objFitternity.CreateBill),
                          new MySqlParameter("@Purposeid",objFitternity.Purposeid),
                              new MySqlParameter("@PurposeName",objFitternity.PurposeName),
                      new MySqlParameter("@CreateAppointment",objFitternity.CreateAppointment),
                      new MySqlParameter("@Createdby",objFitternity.Createdby),
                    new MySqlParameter("@CreatedDate",objFitternity.CreatedDate)

                    };

                  status = IntegerationDAL.EnablefitternityDAL(myParams, tran);
                 return status;


            }
            catch (Exception ex)
            {

                throw ex;
            }

        }



        public static int updatefitternityBLL(FitternityIntegeration objFitternity,MySqlTransaction tran)
        {
            int status = 0;
            try
            {

                MySqlParameter[] myParams = new MySqlParameter[]{
                      new MySqlParameter("@CreateEnquiry",objFitternity.CreateEnquiry),
                      new MySqlParameter("@CreateBill",objFitternity.CreateBill),
                      new MySqlParameter("@Purposeid",objFitternity.Purposeid),
                      new MySqlParameter("@PurposeName",objFitternity.PurposeName),
                      new MySqlParameter("@CreateAppointment",objFitternity.CreateAppointment),
                      new MySqlParameter("@Updateby",objFitternity.Updatedby),
                      new MySqlParameter("@UpdatedDate",objFitternity.UpdatedDate),
                      new MySqlParameter("@Fitternity",objFitternity.ID),

                    };

                status = IntegerationDAL.updatefitternityDAL(myParams, tran);
                return status;


            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public static DataTable getfitternityDataBLL(int fitternityid)
        {
            DataTable dt = new DataTable();
            try
            {

                MySqlParameter[] myParams = new MySqlParameter[]
                                                {
                                                    new MySqlParameter("@FitternityID",fitternityid),
                                                  

                                              };

                dt = IntegerationDAL.getfitternityDAL(myParams);
                return dt;
            }

            catch (Exception ex)
            {
                // Only the empty placeholder table can be disposed here, because a DAL call that
                // throws never assigns dt.
                dt.Dispose();
                throw ex;
            }

        }

        /// <summary>
        /// Format "N" gives 32 hexadecimal digits with no hyphens, which are uppercased here; for
        /// example 1b4e28ba-2fa1-11d2-883f-0016d3cca427 becomes 1B4E28BA2FA111D2883F0016D3CCA427.
        /// </summary>
        public static string generateauthkeyApi()
        {
            string api ;
            api = System.Guid.NewGuid().ToString("N").ToUpper();
          
            return api;
        }
        public static int EnableDisableAPIIntegerationBLL(int tentapiintegerationID, int tenantid, int apiintegerationvendorid, int companyid, int integerationid, string timezone,int userid, string forenableordisable, MySqlTransaction tran)
        {
            int status = 0;
            try {
                // UpdatedDate is the current time in the given time zone, formatted with
                // milliseconds and AM/PM and then parsed back by Convert.ToDateTime; taking
                // .DateTime drops the offset, so the stored value is wall-clock time in that zone.
                MySqlParameter[] myParams = new MySqlParameter[]{
             new MySqlParameter("@companyID",companyid),
             new MySqlParameter("@TenantID",tenantid),
             new MySqlParameter("@IntegerationID",integerationid),
             new MySqlParameter("@tentapiintegerationID",tentapiintegerationID),
             new MySqlParameter("@apiintegerationvendorid",apiintegerationvendorid),
             new MySqlParameter("@forenableordisable",forenableordisable),         
         
          new MySqlParameter("@UpdatedDate", Convert.ToDateTime(TimeZoneConverter.GetCurrentTimeByTimeZone(timezone).DateTime.ToString("dd-MMM-yyyy hh:mm:ss.fff tt"))),
         new MySqlParameter("@UpdateBy",userid)
        
            };
                 status = IntegerationDAL.DisableEnableApiIntegerationDAL(myParams, tran);
            }
            
                 catch (Exception ex)
            {
                throw ex;
            }
            return status;
        }
    }
}
