using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// Member import batches: a batch id is created (its new id is returned) and closed, and the rows of the
    /// interface tables (parties, sites, accounts, locations, customer profiles) are read for a date range and
    /// batch, the later ones for the members given. All run inside the caller's transaction.
    /// </summary>
    public partial class ImportDataDAL : DataProvider
    {
        private const string S_PROC_CREATEBATCHID = "CreateBatchID";
        private const string S_PROC_UPDATEBATCHID = "UpdateBatchID";
        private const string S_PROC_GET_HZ_IMP_PARTIES_T_DATA = "Get_hz_imp_parties_t_data";
        private const string S_PROC_GET_HZ_IMP_PARTYSITES_T_DATA = "Get_hz_imp_partysites_t_data";
        private const string S_PROC_GET_HZ_IMP_PARTYSITEUSES_T_DATA = "Get_hz_imp_partysiteuses_t_data";
        private const string S_PROC_GET_HZ_IMP_ACCOUNTS_T_DATA = "Get_hz_imp_accounts_t_data";
        private const string S_PROC_GET_HZ_IMP_ACCTSITES_T_DATA = "Get_hz_imp_acctsites_t_data";
        private const string S_PROC_GET_HZ_IMP_ACCTSITEUSES_T_DATA = "Get_hz_imp_acctsiteuses_t_data";
        private const string S_PROC_GET_HZ_IMP_LOCATIONS_T_DATA = "Get_hz_imp_locations_t_data";
        private const string S_PROC_GET_RA_CUSTOMER_PROFILES_INT_ALL_DATA = "Get_ra_customer_profiles_int_all_data";

        /// <summary>
        /// Every method here runs on tran's connection and none commits; the caller owns commit and
        /// rollback. A null scalar becomes batch id 0 and DBNull throws.
        /// </summary>
        public static int CreateBatchID(MySqlTransaction tran, int CreatedBy)
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar(tran, CommandType.StoredProcedure, S_PROC_CREATEBATCHID,
                new MySqlParameter("@CreatedBy", CreatedBy)));
        }

        /// <summary>
        /// Closes the batch inside the same transaction, so a rollback by the caller undoes it
        /// together with the reads' side effects.
        /// </summary>
        public static int UpdateBatchID(MySqlTransaction tran, int BatchID)
        {
            return SqlHelper.ExecuteNonQuery(tran, CommandType.StoredProcedure, S_PROC_UPDATEBATCHID,
                new MySqlParameter("@BatchID", BatchID));
        }

        /// <summary>
        /// The only read without a member filter. Running inside the transaction lets it see rows
        /// that transaction wrote before commit, such as those tied to a batch just created.
        /// </summary>
        public static DataTable Get_hz_imp_parties_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID)
        {
            return SqlHelper.ExecuteDataset(tran, CommandType.StoredProcedure, S_PROC_GET_HZ_IMP_PARTIES_T_DATA,
                new MySqlParameter("@FromDate", FromDate), new MySqlParameter("@ToDate", ToDate), new MySqlParameter("@BatchID", BatchID)).Tables[0];
        }

        /// <summary>
        /// Memberid is sent as one string; its format is set by the procedure.
        /// </summary>
        public static DataTable Get_hz_imp_partysites_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return GetBatchMemberData(tran, S_PROC_GET_HZ_IMP_PARTYSITES_T_DATA, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable Get_hz_imp_partysiteuses_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return GetBatchMemberData(tran, S_PROC_GET_HZ_IMP_PARTYSITEUSES_T_DATA, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable Get_hz_imp_accounts_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return GetBatchMemberData(tran, S_PROC_GET_HZ_IMP_ACCOUNTS_T_DATA, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable Get_hz_imp_acctsites_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return GetBatchMemberData(tran, S_PROC_GET_HZ_IMP_ACCTSITES_T_DATA, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable Get_hz_imp_acctsiteuses_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return GetBatchMemberData(tran, S_PROC_GET_HZ_IMP_ACCTSITEUSES_T_DATA, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable Get_hz_imp_locations_t_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return GetBatchMemberData(tran, S_PROC_GET_HZ_IMP_LOCATIONS_T_DATA, FromDate, ToDate, BatchID, Memberid);
        }

        public static DataTable Get_ra_customer_profiles_int_all_data(MySqlTransaction tran, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return GetBatchMemberData(tran, S_PROC_GET_RA_CUSTOMER_PROFILES_INT_ALL_DATA, FromDate, ToDate, BatchID, Memberid);
        }

        private static DataTable GetBatchMemberData(MySqlTransaction tran, string procedure, DateTime FromDate, DateTime ToDate, int BatchID, string Memberid)
        {
            return SqlHelper.ExecuteDataset(tran, CommandType.StoredProcedure, procedure,
                new MySqlParameter("@FromDate", FromDate), new MySqlParameter("@ToDate", ToDate),
                new MySqlParameter("@BatchID", BatchID), new MySqlParameter("@Memberid", Memberid)).Tables[0];
        }
    }
}
