using System;
using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The member's photo record, and the nationality, country, state and city lists of the enquiry forms.
    /// </summary>
    public partial class MemberCommonDAL
    {
        private const string S_PROC_MEMBER_IMAGES_INSERT = "Member_Images_Insert";
        private const string S_PROC_NATIONALITY_GETALL = "nationality_getAll";
        private const string S_PROC_COUNTRY_GETALL = "Country_Getall";
        private const string S_PROC_STATE_GETALL = "State_Getall";
        private const string S_PROC_CITY_GETALL = "City_GetAll";

        /// <summary>
        /// Records an uploaded member photo and returns its id.
        /// </summary>
        public static long Member_Images_Insert(MySqlTransaction tran, MySqlParameter[] param)
        {
            // ExecuteScalar gives null when the procedure returns no row, and Convert.ToInt64
            // turns that into 0, so 0 means no id came back. A NULL id column (DBNull) throws
            // instead.
            return Convert.ToInt64(SqlHelper.ExecuteScalar(tran, S_PROC_MEMBER_IMAGES_INSERT, param));
        }

        public static DataTable nationality_getAll()
        {
            // Each list reads only the first result set. Tables[0] throws if the procedure returns
            // none, while a match of zero rows still gives an empty table.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_NATIONALITY_GETALL).Tables[0];
        }

        public static DataTable Country_Getall()
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_COUNTRY_GETALL).Tables[0];
        }

        public static DataTable State_Getall(int CountryCode)
        {
            // Holds only the states of the given country code.
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_STATE_GETALL, new MySqlParameter("@CountryCode", CountryCode)).Tables[0];
        }

        public static DataTable City_GetAll(int StateCode)
        {
            return SqlHelper.ExecuteDataset(GetConnection(), S_PROC_CITY_GETALL, new MySqlParameter("@StateCode", StateCode)).Tables[0];
        }
    }
}
