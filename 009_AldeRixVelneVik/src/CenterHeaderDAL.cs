using System.Data;
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The quick search of the center header (members, enquiries) over the parameters 006's TableParameters builds.
    /// </summary>
    public partial class CenterHeaderDAL : DataProvider
    {
        private const string S_PROC_QUICKSEARCH_FILTER = "CenterHeader_QuickSearch_Filter";
        private const string S_PROC_QUICKSEARCH_FILTER_INNER = "CenterHeader_QuickSearch_Filter_Inner";
        private const string S_PROC_QUICKSEARCH_FILTER_REVISED = "CenterHeader_QuickSearch_Filter_Revised";
        private const string S_PROC_QUICKSEARCH_FILTER_REVISED_MEMBERDATA = "CenterHeader_QuickSearch_Filter_Revised_MemberData";

        /// <summary>
        /// The four searches differ only in the procedure they name. The caller's parameters go
        /// through unchanged, each call runs outside any transaction, and every result set the
        /// procedure returns is kept.
        /// </summary>
        public static DataSet QuickSearch_Filter(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_QUICKSEARCH_FILTER, param);
        }

        public static DataSet QuickSearch_Filter_Inner(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_QUICKSEARCH_FILTER_INNER, param);
        }

        public static DataSet QuickSearch_Filter_Revised(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_QUICKSEARCH_FILTER_REVISED, param);
        }

        public static DataSet QuickSearch_Filter_Revised_MemberData(MySqlParameter[] param)
        {
            return SqlHelper.ExecuteDataset(GetConnectionString(), S_PROC_QUICKSEARCH_FILTER_REVISED_MEMBERDATA, param);
        }
    }
}
