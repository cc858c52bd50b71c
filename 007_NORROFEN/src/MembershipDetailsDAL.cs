/*
 * Data access for memberships, sessions, bills, client representatives, termination and
 * revocation, and gift vouchers. Each method is a static wrapper that binds parameters to one
 * stored procedure through SqlHelper. Three connection patterns are used. Most methods open their
 * own DataProvider connection and dispose of it before returning. getMembershipStatus and
 * CheckFreezingAdditionalPayment run on a connection the caller supplies and keep open. The
 * termination, revoke, status-update and by-membership-id methods run inside the caller's
 * transaction, so they commit nothing, and the caller must call them in order and commit or roll
 * back afterward. Most methods return only the first table, while the DataSet-returning ones hand
 * back every result set.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
    /// <summary>
    /// Inherits from DataProvider but keeps no instance state; every member is static and gets its
    /// connections from DataProvider.GetConnection.
    /// </summary>
    public class MembershipDetailsDAL : DataProvider
    {
        /// <summary>
        /// Each constant holds the stored procedure name that the method using it passes to
        /// SqlHelper; its value must match the procedure name in the database.
        /// </summary>
        private const string proc_GetmembershipDetails = "gym_getMemberPackageDetails_new";
        private const string S_PROC_SESSIONDETAILS = "Proc_SessionDetails";
        private const string S_PROC_BILLHISTORY = "Proc_billHistory";
        private const string S_PROC_BILLOWNER_UPDATE = "Proc_billOwner_update";
        private const string S_PROC_SESSIONOWNER_GETALL = "proc_SessionOwnerNew_GetAll";
        private const string S_PROC_SESSIONOWNER_UPDATE = "Proc_SessionOwner_update";
        private const string S_PROC_SESSIONHISTORY = "Proc_SessionHistory";
        private const string S_PROC_CLIENTREP_HISTORY = "Proc_ClientRep_History";
        private const string S_PROC_CLIENTREP_GETALL = "proc_ClientRep_GetAll";
        private const string S_PROC_CLIENTREP_UPDATE = "Proc_ClientRep_Update";
        private const string S_PROC_GETALLMEMBERPRODUCTLIST = "GetAllmemberProductList";
        private const string S_PROCCANCELALLMEMBERPRODUCT = "CancelallmemberProduct";
        private const string S_PROC_SAVEMEMBERTERMINATEREVOKEHISTORY = "saveMemberTerminateRevokeHistory";
        private const string S_PROC_MEMBERTERMINATE = "memberterminate";
        private const string S_PROC_GETREVFORTERMINATE = "GetRevForTerminate";
        private const string S_PROC_GIFTVOUCHER_ISUSEDTO = "Proc_Giftvoucher_Issuedto";
        private const string S_PROC_GETMEMBERSHIPSTATUS_BY_BILLID = "GetMembershipStatus_FromBillId";
        private const string S_PROC_CHECKFREEZINGaDDITIONALPAYMENT = "Proc_CheckFreezingAdditionalPayment";
        private const string S_PROC_UPDATE_MEMBERSHIP_STATUS = "UpdateMembership_Status";
        private const string S_MEMBERPRODUCTINFO_GETSINGLE = "MemberProductInfo_GetSingle";
        private const string S_PROC_GetMembershipByid = "demo_apiproc_getproductbyid";
        private const string S_PROC_GetMembersAllMembershipMembership = "demo_apiproc_getmembersallmemberships";
        private const string S_PROC_GetMembersSession = "schedule_sessionGetAllByMemberId_forMembershipPage";
        /// <summary>
        /// Returns every result set from the package-details procedure; the caller owns the
        /// returned DataSet and must dispose of it.
        /// </summary>
        public static DataSet GetMembershipDetailsDAL(MySqlParameter[] param)
        {
            var Ds = new DataSet();
            try
            {
                using (MySqlConnection connx = DataProvider.GetConnection())
                {
                    Ds = SqlHelper.ExecuteDataset(connx, proc_GetmembershipDetails, param);
                }
            }
            catch (Exception ex)
            {
                // Ds is still the empty DataSet created above, because the assignment only happens
                // when ExecuteDataset succeeds; it is disposed and the error is rethrown.
                Ds.Dispose();
                throw ex;
            }

            return Ds;
        }
        public static DataTable SessionOwnerGetAll(MySqlParameter[] param)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                // Only the first result set is returned; any further result sets from the
                // procedure are dropped.
                return SqlHelper.ExecuteDataset(connx, S_PROC_SESSIONOWNER_GETALL, param).Tables[0];
            }
        }
        /// <summary>
        /// Although this is an update, it goes through ExecuteDataset and returns the first table
        /// the procedure selects.
        /// </summary>
        public static DataTable BillOwner_Update(MySqlParameter[] param)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(connx, S_PROC_BILLOWNER_UPDATE, param).Tables[0];
            }
        }
        public static DataTable BillHistory(int billNo)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                MySqlParameter[] p = new MySqlParameter[1];
                p[0] = new MySqlParameter("@BillNo", billNo);
                return SqlHelper.ExecuteDataset(connx, S_PROC_BILLHISTORY, p).Tables[0];
            }
        }
        public static DataTable SessionOwner_Update(MySqlParameter[] param)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(connx, S_PROC_SESSIONOWNER_UPDATE, param).Tables[0];
            }
        }
        public static DataTable SessionHistory(int MemberProductInfoId)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                MySqlParameter[] p = new MySqlParameter[1];
                p[0] = new MySqlParameter("@MemberProductInfoId", MemberProductInfoId);
                return SqlHelper.ExecuteDataset(connx, S_PROC_SESSIONHISTORY, p).Tables[0];
            }
        }
        public static DataTable SessionDetails(int MemberProductInfoId)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                MySqlParameter[] p = new MySqlParameter[1];
                p[0] = new MySqlParameter("@MemberProductInfoId", MemberProductInfoId);
                return SqlHelper.ExecuteDataset(connx, S_PROC_SESSIONDETAILS, p).Tables[0];
            }
        }
        public static DataTable ClientRep_History(MySqlParameter[] param)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(connx, S_PROC_CLIENTREP_HISTORY, param).Tables[0];
            }
        }
        /// <summary>
        /// Unlike its sibling methods, this one returns the whole DataSet rather than Tables[0].
        /// </summary>
        public static DataSet ClientRep_GetAll(MySqlParameter[] param)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(connx, S_PROC_CLIENTREP_GETALL, param);
            }
        }
        public static DataTable ClientRep_Update(MySqlParameter[] param)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(connx, S_PROC_CLIENTREP_UPDATE, param).Tables[0];
            }
        }
        /// <summary>
        /// Looks up a member's product list by member id on its own connection. Its name differs
        /// only in letter case from getMembershipDetails below, which takes a membership id and a
        /// transaction.
        /// </summary>
        public static DataTable GetMembershipDetails(int memberid)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                MySqlParameter[] p = new MySqlParameter[1];
                p[0] = new MySqlParameter("@Mepi_MemberID", memberid);
                return SqlHelper.ExecuteDataset(connx, S_PROC_GETALLMEMBERPRODUCTLIST, p).Tables[0];
            }
        }

        /// <summary>
        /// Cancels all of a member's products inside the caller's transaction. The (int) unboxing
        /// succeeds only when the scalar is a boxed Int32; a null result or another numeric type
        /// such as Int64 throws.
        /// </summary>
        public static int cancelallmemberproduct(int memberid, string comment, int userid, MySqlTransaction trans)
        {
            MySqlParameter[] param = new MySqlParameter[3];
            param[0] = new MySqlParameter("@p_meco_commonid_id", memberid);
            param[1] = new MySqlParameter("@p_terminateComment", comment);
            param[2] = new MySqlParameter("@p_userid", userid);
            return (int)SqlHelper.ExecuteScalar(trans, S_PROCCANCELALLMEMBERPRODUCT, param);

        }
        /// <summary>
        /// Writes a terminate or revoke history row in the caller's transaction. Dates are passed
        /// through as strings, and null or empty strings are sent as DBNull. For example, a
        /// revokeReason of "" stores NULL, while createdby and updatedby are always sent as given.
        /// </summary>
        public static int savememberTerminatehistory(int memberid, int createdby, string createddate, string terminatereason,
            int updatedby, string updatedate, string revokeReason, MySqlTransaction trans)
        {
            MySqlParameter[] param = new MySqlParameter[7];
            param[0] = new MySqlParameter("@P_metr_memberid", memberid);
            param[1] = new MySqlParameter("@P_metr_createdby", createdby);
            // The (object) cast gives both branches of the conditional the same type, so either
            // the string or DBNull.Value can become the parameter value.
            param[2] = new MySqlParameter("@P_metr_createdDate", !string.IsNullOrEmpty(createddate) ? createddate : (object)DBNull.Value);
            param[3] = new MySqlParameter("@P_metr_terminateReason", !string.IsNullOrEmpty(terminatereason) ? terminatereason : (object)DBNull.Value);
            param[4] = new MySqlParameter("@P_metr_updatedBy", updatedby);
            param[5] = new MySqlParameter("@P_metr_updateddate", !string.IsNullOrEmpty(updatedate) ? updatedate : (object)DBNull.Value);
            param[6] = new MySqlParameter("@P_metr_revokeReason", !string.IsNullOrEmpty(revokeReason) ? revokeReason : (object)DBNull.Value);
            return (int)SqlHelper.ExecuteScalar(trans, S_PROC_SAVEMEMBERTERMINATEREVOKEHISTORY, param);

        }
        public static int memberterminateRevoke(int memberid, string mode, MySqlTransaction trans)
        {
            MySqlParameter[] param = new MySqlParameter[2];
            param[0] = new MySqlParameter("@p_meco_commonid_id", memberid);
            param[1] = new MySqlParameter("@p_action", mode);
            return (int)SqlHelper.ExecuteScalar(trans, S_PROC_MEMBERTERMINATE, param);

        }
        /// <summary>
        /// Reads a single integer for the member inside the caller's transaction, so it sees any
        /// changes that transaction has not yet committed.
        /// </summary>
        public static int GetRevForTerminate(int memberid, MySqlTransaction trans)
        {
            MySqlParameter[] param = new MySqlParameter[1];
            param[0] = new MySqlParameter("@P_memberid", memberid);
            return (int)SqlHelper.ExecuteScalar(trans, S_PROC_GETREVFORTERMINATE, param);

        }
        /// <summary>
        /// The current date is passed as a string; its format must be one the procedure accepts.
        /// </summary>
        public static DataTable GiftvoucherIssuedTo(string tenantid,string currentDate)
        {
            using (MySqlConnection connx = DataProvider.GetConnection())
            {
                MySqlParameter[] p = new MySqlParameter[2];
                p[0] = new MySqlParameter("@tenantid", tenantid);
                p[1] = new MySqlParameter("@CurrentDate", currentDate);                
                return SqlHelper.ExecuteDataset(connx, S_PROC_GIFTVOUCHER_ISUSEDTO, p).Tables[0];
            }
        }
        /// <summary>
        /// Runs on the caller's connection and leaves it open; the caller controls that
        /// connection's lifetime.
        /// </summary>
        public static DataTable getMembershipStatus(MySqlParameter[] param,MySqlConnection con)
        {
            return SqlHelper.ExecuteDataset(con, S_PROC_GETMEMBERSHIPSTATUS_BY_BILLID, param).Tables[0];
        }
        public static DataTable CheckFreezingAdditionalPayment(MySqlParameter[] param,MySqlConnection con)
        {
            // Like getMembershipStatus, this uses the supplied connection as is and does not
            // dispose of it.
            return SqlHelper.ExecuteDataset(con, S_PROC_CHECKFREEZINGaDDITIONALPAYMENT, param).Tables[0];
        }
        public static int UpdateMembership_Status(MySqlParameter[] param,MySqlTransaction trans)
        {
            int OutparamValue = 0;
            try
            {
                // Convert.ToInt32 accepts any convertible numeric type and turns a null scalar
                // into 0, unlike the direct (int) casts above. A DBNull result still throws.
                OutparamValue = Convert.ToInt32(SqlHelper.ExecuteScalar(trans, S_PROC_UPDATE_MEMBERSHIP_STATUS, param));
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            return OutparamValue;
        }
        /// <summary>
        /// This connection is disposed here when the call returns or throws.
        /// </summary>
        public static DataTable Get_Memberproductinfo_single(MySqlParameter[] param)
        {
            using (MySqlConnection con = DataProvider.GetConnection())
            {
                return SqlHelper.ExecuteDataset(con, S_MEMBERPRODUCTINFO_GETSINGLE, param).Tables[0];
            }
        }
        /// <summary>
        /// Same pattern as GetMembershipDetailsDAL: if the call fails, the empty DataSet is
        /// disposed and the error rethrown; on success, the caller owns the full DataSet.
        /// </summary>
        public static DataSet Get_Membershipbyid(MySqlParameter[] param)
        {
            var Ds = new DataSet();
            try
            {
                using (MySqlConnection connx = DataProvider.GetConnection())
                {
                    Ds = SqlHelper.ExecuteDataset(connx, S_PROC_GetMembershipByid, param);
                }
            }
            catch (Exception ex)
            {
                Ds.Dispose();
                throw ex;
            }
            return Ds;
        }
        /// <summary>
        /// Returns every result set from the all-memberships procedure, using the same
        /// dispose-on-failure handling.
        /// </summary>
        public static DataSet Get_MembersMembership(MySqlParameter[] param)
        {
            var Ds = new DataSet();
            try
            {
                using (MySqlConnection connx = DataProvider.GetConnection())
                {
                    Ds = SqlHelper.ExecuteDataset(connx, S_PROC_GetMembersAllMembershipMembership, param);
                }
            }
            catch (Exception ex)
            {
                Ds.Dispose();
                throw ex;
            }
            return Ds;
        }
        /// <summary>
        /// Returns the member's sessions for the membership page as a full DataSet; the procedure
        /// name is fixed here rather than taken from S_PROC_SESSIONDETAILS.
        /// </summary>
        public static DataSet Get_SessionDetails(MySqlParameter[] param)
        {
            var Ds = new DataSet();
            try
            {
                using (MySqlConnection connx = DataProvider.GetConnection())
                {
                    Ds = SqlHelper.ExecuteDataset(connx, S_PROC_GetMembersSession, param);
                }
            }
            catch (Exception ex)
            {
                Ds.Dispose();
                throw ex;
            }
            return Ds;
        }
        /// <summary>
        /// Runs inside the caller's transaction, so it can read rows that transaction wrote
        /// earlier. The membership id is passed as a single positional value, not as a named
        /// parameter.
        /// </summary>
        public static DataTable getMembershipDetails(int membershipid, MySqlTransaction tran)
        {
            return SqlHelper.ExecuteDataset(tran, "gym_existing_memberProduct_ByMemberShipId", membershipid).Tables[0];
        }
    }
}
