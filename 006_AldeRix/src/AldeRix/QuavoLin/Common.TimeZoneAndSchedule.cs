using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.QuavoLin
{
    public partial class Common
    {
        public static string GetCompanyTimeZone(int companyid)
        {
            return global::NORROFEN.TimeZoneConverter.GetCompanyTimeZone(companyid);
        }

        /// <summary>
        /// The appointments of a member product scheduled on or after the given date.
        /// </summary>
        public static DataTable Get_FutureDated_Schedule(int memberproductinfoid, DateTime date)
        {
            MySqlParameter[] param = { new MySqlParameter("@memberproductinfoid", memberproductinfoid),
                                       new MySqlParameter("@date", date) };
            return global::NORROFEN.Helper.Get_FutureDated_Schedule(param);
        }
    }
}
