/*
 * Wraps stored procedures used when freezing member products in static methods, and most of them
 * pass the caller's MySqlParameter array straight through SqlHelper. Stand-alone reads open their
 * own connection from DataProvider inside a using block. They return a DataSet or DataTable that
 * is already filled in memory, so it stays usable after that connection is disposed. Writes, and
 * some reads, take the caller's MySqlTransaction instead, so they join one unit of work that the
 * caller must commit or roll back. The class holds no state beyond the procedure-name constants,
 * and its try/catch blocks rethrow whatever the helper raises.
 */
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;
using System;
using System.Data;

namespace NORROFEN
{
    public class FreezeDAL
    {
        #region Fields

        /// <summary>
        /// Each constant is the exact name of a database routine, and a typo only shows up at run
        /// time. A single name can serve more than one method: the overlap check and the
        /// attended-club check are each used by two methods.
        /// </summary>
        private const string PRC_CHECKFREEZINGADDITIONALPAYMENT = "Proc_CheckFreezingAdditionalPayment";
        private const string S_PROC_GETMEMBERPRODUCTFORFREEZE = "proc_GetMemberProductForFreeze";
        private const string S_PROC_GETMEMBERPRODUCTINFO_FORFREEZE_VALIDATION = "proc_GetMemberProductInfo_ForFreeze_validation";
        private const string S_MEMBERPRODUCT_FREEZE_INSERT = "MemberProduct_Freeze_Insert";
        private const string S_FREEZEDPRODUCTINFO_UPDATE = "FreezedProductInfo_update";
        private const string S_PROC_GETMEMBERPRODUCTFREEZEHISTORY = "proc_GetMemberProductFreezeHistory";
        private const string S_MemberProduct_Freeze_Product__GetAll_Centralized = "MemberProduct_Freeze_Product__GetAll_Centralized";
        private const string FCM_MEMBERPRODUCT_FREEZE_STATUS_UPDATE = "MemberProduct_Freeze_Status_update";
        private const string S_PROC_UPDATEMEPI_INCFREEZEATTEMPT_CANCEL = "proc_Updatemepi_Incfreezeattempt_cancel";
        private const string S_PROC_UPDATEMEPI_DECFREEZEATTEMPT = "proc_Updatemepi_Decfreezeattempt";
        private const string S_MEMBERPRODUCTINFO_GETSINGLE = "MemberProductInfo_GetSingle";
        private const string S_MEMBERPRODUCTINFO_FREEZE_HISTORY_INSERT = "memberproductinfo_freeze_History_Insert";
        private const string S_PROC_GETCANCELFREEZEFROMANDTODATE = "Proc_getcancelfreezefromandtodate";
        private const string S_PROC_GETMEMBERSHIP = "proc_GetMembership";
        private const string S_PROC_GET_APPOINMENTOF_MEMBERSHIP = "proc_GetAppoinmentOf_Membership";
        private const string S_PROC_CHECK_FREEZE_OVERLAPING = "proc_check_freeze_OverLapping";
        private const string S_PROC_CHECK_ATTENDED_CLUB = "proc_check_attended_club";
        private const string S_PROC_GETMEMBERPRODUCTINFO_FORfREEZE = "proc_GetMemberProductInfo_ForFreeze";
        private const string S_PROC_UPDATE_APPOINMEN = "proc_UpdateAppoinment";
        private const string S_RESET_ACTIVATION_EXPIRY_DATE_ON_FREEZE = "proc_Reset_Activation_Expairy_Date_OnFreeze";
        private const string S_FREEZED_PRODUCTINFO_UPDATENEW = "FreezedProductInfo_updateNew";
        private const string S_PROC_GETUPGRADEDATA_MEPITOID = "Proc_getUpgradeData_mepiToID";
        private const string S_PROC_GETFROZENMEMBERSHIP = "proc_GetfrozenMembership";
        private const string S_PROC_GET_ATTENDED_APPOINMENTOF_MEMBERSHIP = "proc_GetAttendedAppoinment_Membership";

        #endregion Fields
        #region Methods

        /// <summary>
        /// Reads the Value column of the first row of the first result table. An empty result
        /// throws IndexOutOfRangeException, and a DBNull value throws InvalidCastException; either
        /// one leaves through the catch.
        /// </summary>
        public static int CheckFreezeAdditionalPayment(MySqlParameter[] param)
        {
            // Every path either assigns this or throws, so the initial 0 is never returned as a
            // fallback.
            int Value = 0;
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    // The value is converted through Int16 before it widens to int, so it must lie
                    // in -32768..32767: a Value of 1 returns 1, while 40000 raises
                    // OverflowException.
                    Value = Convert.ToInt16(SqlHelper.ExecuteDataset(conn, PRC_CHECKFREEZINGADDITIONALPAYMENT, param).Tables[0].Rows[0]["Value"]);

                }
            }
            catch (Exception exception)
            {

                // The catch does no handling of its own, so the caller sees the helper's exception
                // and no Value is returned.
                throw exception;
            }
            return Value;
        }

        /// <summary>
        /// Returns every result table the procedure produces, whereas the DataTable methods keep
        /// only Tables[0].
        /// </summary>
        public static System.Data.DataSet GetMemberProductForFreeze(MySqlParameter[] param)
        {
            // On success the helper's DataSet replaces this empty one; on failure the method
            // throws, so this empty instance never reaches the caller.
            System.Data.DataSet ds = new DataSet();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    ds = SqlHelper.ExecuteDataset(conn, S_PROC_GETMEMBERPRODUCTFORFREEZE, param);

                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
            return ds;
        }

        /// <summary>
        /// Like GetMemberProductForFreeze, it returns the whole DataSet on a connection that is
        /// disposed once the helper has filled it.
        /// </summary>
        public static System.Data.DataSet GetMemberProductFreezeHistory(MySqlParameter[] param)
        {
            System.Data.DataSet ds = new DataSet();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {
                    ds = SqlHelper.ExecuteDataset(conn, S_PROC_GETMEMBERPRODUCTFREEZEHISTORY, param);

                }
            }
            catch (Exception exception)
            {


                throw exception; ;
            }
            return ds;
        }

        /// <summary>
        /// Only the first result table is kept, so a procedure that returns no table makes
        /// Tables[0] throw.
        /// </summary>
        public static System.Data.DataTable GetMemberProductInfo_ForFreeze_validation(MySqlParameter[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {
                    dt = SqlHelper.ExecuteDataset(conn, S_PROC_GETMEMBERPRODUCTINFO_FORFREEZE_VALIDATION, param).Tables[0];
                }
            }
            catch (Exception exception)
            {
                throw exception;

            }
            return dt;
        }

        /// <summary>
        /// Runs on the caller's transaction and never commits. The scalar the procedure selects is
        /// converted to int: null becomes 0 and DBNull throws.
        /// </summary>
        public static int MemberProduct_Freeze_History_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_MEMBERPRODUCTINFO_FREEZE_HISTORY_INSERT, param));
        }

        /// <summary>
        /// Part of the caller's transaction, so a later rollback removes this insert along with the
        /// other writes made on tran.
        /// </summary>
        public static int MemberProduct_Freeze_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_MEMBERPRODUCT_FREEZE_INSERT, param));
        }

        /// <summary>
        /// Same pattern as the other transactional writes: the scalar result goes through
        /// Convert.ToInt32, and errors propagate directly.
        /// </summary>
        public static int FreezedProductInfo_update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_FREEZEDPRODUCTINFO_UPDATE, param));
        }

        /// <summary>
        /// The connection is disposed before returning; the table is filled in memory.
        /// </summary>
        public static DataTable Get_FreezedProd_byMemberid(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_MemberProduct_Freeze_Product__GetAll_Centralized, param).Tables[0];
            }
        }

        /// <summary>
        /// The update runs on the caller's transaction, so a rollback of tran undoes it.
        /// </summary>
        public static int MemberProduct_Freeze_Status_update(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, FCM_MEMBERPRODUCT_FREEZE_STATUS_UPDATE, param));
        }

        /// <summary>
        /// Runs on tran, so the counter change takes effect only when the caller commits.
        /// </summary>
        public static int Update_Mepi_IncAttempt(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_UPDATEMEPI_INCFREEZEATTEMPT_CANCEL, param));
        }

        /// <summary>
        /// Counterpart of Update_Mepi_IncAttempt, with the same transaction and conversion rules.
        /// </summary>
        public static int Update_Mepi_DecAttempt(MySqlTransaction tran, MySqlParameter[] param)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, S_PROC_UPDATEMEPI_DECFREEZEATTEMPT, param));
        }

        /// <summary>
        /// Keeps only the first result table. The using block closes the connection after the table
        /// has been filled.
        /// </summary>
        public static DataTable GetMepi_single(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_MEMBERPRODUCTINFO_GETSINGLE, param).Tables[0];
            }
        }

        /// <summary>
        /// Runs on the transaction's connection, so it sees rows that this same transaction has
        /// changed but not yet committed.
        /// </summary>
        public static System.Data.DataTable getcancelfreezefromandtodate(MySqlParameter[] param, MySqlTransaction trans)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {

                dt = SqlHelper.ExecuteDataset(trans, S_PROC_GETCANCELFREEZEFROMANDTODATE, param).Tables[0];

            }
            catch (Exception exception)
            {

                throw exception;
            }
            return dt;
        }

        /// <summary>
        /// Same pattern as getcancelfreezefromandtodate: the first table read on trans, with the
        /// parameters placed before the transaction in the argument order.
        /// </summary>
        public static System.Data.DataTable GetMembership(MySqlParameter[] param, MySqlTransaction trans)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {

                dt = SqlHelper.ExecuteDataset(trans, S_PROC_GETMEMBERSHIP, param).Tables[0];

            }
            catch (Exception exception)
            {

                throw exception;
            }
            return dt;
        }

        /// <summary>
        /// Returns the full DataSet rather than one table, so callers can inspect every result set
        /// the procedure emits.
        /// </summary>
        public static System.Data.DataSet checkAppoinment(MySqlParameter[] param)
        {
            System.Data.DataSet ds = new DataSet();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    ds = SqlHelper.ExecuteDataset(conn, S_PROC_GET_APPOINMENTOF_MEMBERSHIP, param);

                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
            return ds;
        }

        /// <summary>
        /// The local is named ds but holds only Tables[0] of the result.
        /// </summary>
        public static System.Data.DataTable checkAttendedAppoinment(MySqlParameter[] param)
        {
            System.Data.DataTable ds = new System.Data.DataTable();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    ds = SqlHelper.ExecuteDataset(conn, S_PROC_GET_ATTENDED_APPOINMENTOF_MEMBERSHIP, param).Tables[0];

                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
            return ds;
        }

        /// <summary>
        /// Shares a procedure with checkFreezeOverllaping. Both dispose their connections.
        /// </summary>
        public static System.Data.DataTable CheckFreezePriodOverlaping(MySqlParameter[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    dt = SqlHelper.ExecuteDataset(conn, S_PROC_CHECK_FREEZE_OVERLAPING, param).Tables[0];

                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
            return dt;
        }

        /// <summary>
        /// Same procedure as check_attended_club. Both dispose their connections.
        /// </summary>
        public static System.Data.DataTable CheckAttendedClub(MySqlParameter[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    dt = SqlHelper.ExecuteDataset(conn, S_PROC_CHECK_ATTENDED_CLUB, param).Tables[0];

                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
            return dt;
        }

        /// <summary>
        /// Stand-alone read on its own short-lived connection; it returns the first result table.
        /// </summary>
        public static System.Data.DataTable GetProductInfoForfreeze(MySqlParameter[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    dt = SqlHelper.ExecuteDataset(conn, S_PROC_GETMEMBERPRODUCTINFO_FORfREEZE, param).Tables[0];

                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
            return dt;
        }

        /// <summary>
        /// Returns the procedure's scalar converted to int, which is 0 when the scalar is null. The
        /// call runs on trans, so it takes effect only when the caller commits.
        /// </summary>
        public static int cancelAppoinment(MySqlParameter[] param, MySqlTransaction trans)
        {
            int appoinmentId = 0;
            try
            {

                appoinmentId = Convert.ToInt32(SqlHelper.ExecuteScalar(trans, S_PROC_UPDATE_APPOINMEN, param));

            }
            catch (Exception exception)
            {

                throw exception;
            }
            return appoinmentId;
        }

        /// <summary>
        /// The local keeps the name appoinmentId but holds whatever scalar the reset procedure
        /// returns.
        /// </summary>
        public static int ResetActivation_Expairydate_on_Freeze(MySqlParameter[] param, MySqlTransaction trans)
        {
            int appoinmentId = 0;
            try
            {

                appoinmentId = Convert.ToInt32(SqlHelper.ExecuteScalar(trans, S_RESET_ACTIVATION_EXPIRY_DATE_ON_FREEZE, param));

            }
            catch (Exception exception)
            {

                throw exception;
            }
            return appoinmentId;
        }

        /// <summary>
        /// The procedure runs on trans, so the returned first table reflects the caller's
        /// uncommitted work.
        /// </summary>
        public static System.Data.DataTable GetFreezedMepiProductInfo_update(MySqlParameter[] param, MySqlTransaction trans)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                using (MySqlConnection conn = DataProvider.GetConnection())
                {

                    dt = SqlHelper.ExecuteDataset(trans, S_FREEZED_PRODUCTINFO_UPDATENEW, param).Tables[0];
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            return dt;
        }

        /// <summary>
        /// Returns an open MySqlDataReader that the caller must close. The id is passed as a bare
        /// value through the helper overload that takes a connection string and a value list, not
        /// as a MySqlParameter array.
        /// </summary>
        public static MySqlDataReader Get_UpgradedDate_rdr(int Mepi_upgradetoid)
        {
            return SqlHelper.ExecuteReader(DataProvider.GetConnectionString(), S_PROC_GETUPGRADEDATA_MEPITOID, Mepi_upgradetoid);

        }

        /// <summary>
        /// Opens a connection that is disposed before returning.
        /// </summary>
        public static DataTable check_attended_club(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_CHECK_ATTENDED_CLUB, param).Tables[0];
            }

        }

        /// <summary>
        /// Same procedure as CheckFreezePriodOverlaping but without a try/catch, so failures reach
        /// the caller directly.
        /// </summary>
        public static DataTable checkFreezeOverllaping(MySqlParameter[] param)
        {
            using (MySqlConnection conn = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(conn, S_PROC_CHECK_FREEZE_OVERLAPING, param).Tables[0];
            }
        }

        #endregion Methods

        /// <summary>
        /// Declared outside the Methods region, but it follows the transactional-read pattern: the
        /// first table from the procedure run on trans.
        /// </summary>
        public static DataTable Get_frozenMembership(MySqlParameter[] param, MySqlTransaction trans)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {

                dt = SqlHelper.ExecuteDataset(trans, S_PROC_GETFROZENMEMBERSHIP, param).Tables[0];

            }
            catch (Exception exception)
            {

                throw exception;
            }
            return dt;
        }
    }
}
