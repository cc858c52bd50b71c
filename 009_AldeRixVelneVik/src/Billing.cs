using System;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    public partial class Billing : DataProvider
    {
        private const string S_PROC_GETCREDITDEBITPAYMENTMODESETTING = "getCreditDebitPaymentModeSetting";

        /// <summary>
        /// The tenant's credit/debit payment-mode setting (JSON text) for p_tenantid and p_settingfor.
        /// </summary>
        public static string getCreditDebitPaymentModeSetting(MySqlParameter[] param)
        {
            return Convert.ToString(SqlHelper.ExecuteScalar(GetConnection(), S_PROC_GETCREDITDEBITPAYMENTMODESETTING, param));
        }
    }
}
