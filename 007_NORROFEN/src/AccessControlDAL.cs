/*
 * Wraps access-control and stock stored procedures in static methods, with each procedure name
 * held in a field. Eight methods run on a MySqlTransaction that the caller supplies and never
 * commit or roll it back, so several calls can form one unit of work. The two email and auth-group
 * lookups instead open their own connection through DataProvider and dispose it when done. Scalar
 * methods turn the first column of the first row into an int, table methods return only the first
 * result set, and every catch block only rethrows.
 */
using System;
using System.Data;
using AldeRix.NORROFEN;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;
namespace NORROFEN
{
    public class AccessControlDAL
    {

        /// <summary>
        /// Each field holds the stored-procedure name that one method below passes to SqlHelper;
        /// the string is sent exactly as written, so it must match the name in the database.
        /// </summary>
        private static string Ac_memberEnrollment_ClearTemplateNew = "Ac_memberEnrollment_ClearTemplateNew";
        private static string S_CLEARTEMPLATEHISTORY_INSERT = "ClearTemplateHistory_Insert";
        private static string S_CHECKOUTWORD_KEY_FOB = "checkoutward_keyfob";
        private static string S_GETMEMBER_TEMPLATE_TYPE = "GetMemberTemplatesTypes";
        private static string S_STOCKRETURN_INSERT = "stockreturn_insert";
        private static string S_UPDATE_STOCK_RECORD_DETAILS = "Update_Stock_Record_Details";
        /// <summary>
        /// GetfobDetails runs this availability procedure; no method is named after it.
        /// </summary>
        private static string S_CHECK_KEY_FOB_AVAILABILITY = "checkkeyfobavailability";

        private static string S_PROC_GETEMAILIDS_CLEARTEMPLATENOTIFICATION = "Proc_GetEmailIds_ClearTemplateNotification";
        private static string S_AC_CLEARTEMPLATEOFUSER = "user_clearTemplate";

        private static string S_PROC_GET_AUTHGROUP_DETAILS = "getAuthGroupDetails";

        /// <summary>
        /// Convert.ToInt32 turns a null scalar (no row returned) into 0 but throws
        /// InvalidCastException on a DBNull value, so the procedure must select a non-null number
        /// whenever it returns a row.
        /// </summary>
        public static int ac_MemberEnrollment_Cleartemplate(MySqlTransaction trans, MySqlParameter[] param)
        {
            int insertedId = 0;
            try
            {
                insertedId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, Ac_memberEnrollment_ClearTemplateNew, param));
            }
            catch (Exception ex)
            {


                // Rethrowing lets the caller's transaction handling see every failure; nothing is
                // logged or wrapped here.
                throw ex;
            }
            return insertedId;

        }

        /// <summary>
        /// Runs on a transaction passed in by the caller, so a template clear and its history row
        /// written on the same transaction commit or roll back together.
        /// </summary>
        public static int clearTemplateHistory_Insert(MySqlTransaction trans, MySqlParameter[] param)
        {
            int insertedId = 0;
            try
            {
                insertedId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, S_CLEARTEMPLATEHISTORY_INSERT, param));


            }
            catch (Exception ex)
            {


                throw ex;
            }
            return insertedId;


        }

        /// <summary>
        /// Only Tables[0] is returned and any later result sets are dropped; a procedure that
        /// returns no result set makes the indexer throw, and the catch rethrows that.
        /// </summary>
        public static DataTable checkoutward_keyfob(MySqlTransaction trans, MySqlParameter[] param)
        {
            // This empty table is replaced when the call succeeds and is never returned on
            // failure, because the catch rethrows.
            DataTable dt = new DataTable();
            try
            {
                dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_CHECKOUTWORD_KEY_FOB, param).Tables[0];

                
            }
            catch (Exception ex)
            {


                throw ex;
            }
            return dt;

        }

        /// <summary>
        /// Because it reads on the caller's transaction, it sees rows written earlier on that same
        /// transaction before they are committed.
        /// </summary>
        public static DataTable GetMemberTemplatesTypes(MySqlTransaction trans, MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_GETMEMBER_TEMPLATE_TYPE, param).Tables[0];

                
            }
            catch (Exception ex)
            {


                throw ex;
            }
            return dt;

        }
        /// <summary>
        /// Same scalar contract as ac_MemberEnrollment_Cleartemplate: a null scalar gives 0 and a
        /// DBNull value throws.
        /// </summary>
        public static int stockreturn_Insert(MySqlTransaction trans, MySqlParameter[] param)
        {
            int insertedId = 0;
            try
            {
                insertedId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, S_STOCKRETURN_INSERT, param));


            }
            catch (Exception ex)
            {


                throw ex;
            }
            return insertedId;
        }
        /// <summary>
        /// Whatever scalar the update procedure selects is returned as an int, whatever the
        /// variable is called.
        /// </summary>
        public static int Update_Stock_Record_Details(MySqlTransaction trans, MySqlParameter[] param)
        {
            int insertedId = 0;
            try
            {
                insertedId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, S_UPDATE_STOCK_RECORD_DETAILS, param));


            }
            catch (Exception ex)
            {


                throw ex;
            }
            return insertedId;
        }
        /// <summary>
        /// Returns the first result table of the availability procedure, run on the caller's
        /// transaction.
        /// </summary>
        public static DataTable GetfobDetails(MySqlTransaction trans, MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteDataset(trans, S_CHECK_KEY_FOB_AVAILABILITY, param).Tables[0];

                
            }
            catch (Exception ex)
            {


                throw ex;
            }
            return dt;

        }

        /// <summary>
        /// Unlike the transactional methods, this opens its own connection through DataProvider, so
        /// it runs outside any transaction of the caller; the using block disposes the connection,
        /// and the returned disconnected DataTable stays usable.
        /// </summary>
        public static DataTable GetRecipientEmailIdForClearTemplateIntimation(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            try

            {
                using (MySqlConnection sqlConn = DataProvider.GetConnection())
                {
                    dt = SqlHelper.ExecuteDataset(sqlConn, S_PROC_GETEMAILIDS_CLEARTEMPLATENOTIFICATION, param).Tables[0];
                }


            }
            catch (Exception ex)
            {


                throw ex;
            }
            return dt;

        }

        /// <summary>
        /// Same scalar-to-int contract as the other ExecuteScalar wrappers: 0 when there is no row,
        /// an exception for DBNull.
        /// </summary>
        public static int clearTemplate_Users(MySqlTransaction trans, MySqlParameter[] param)
        {
            int insertedId = 0;

            try
            {
                insertedId = Convert.ToInt32(Microsoft.ApplicationBlocks.Data.SqlHelper.ExecuteScalar(trans, S_AC_CLEARTEMPLATEOFUSER, param));


            }
            catch (Exception ex)
            {


                throw ex;
            }

            return insertedId;
        }

        /// <summary>
        /// Uses the same own-connection pattern as GetRecipientEmailIdForClearTemplateIntimation
        /// and returns only the first result set.
        /// </summary>
        public static DataTable GetAuthGroupDetails(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            try

            {
                using (MySqlConnection sqlConn = DataProvider.GetConnection())
                {
                    dt = SqlHelper.ExecuteDataset(sqlConn, S_PROC_GET_AUTHGROUP_DETAILS, param).Tables[0];
                }


            }
            catch (Exception ex)
            {


                throw ex;
            }
            return dt;

        }



    }
}
