using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace AldeRix.VelneVik
{
    /// <summary>
    /// The users the follow-up filters offer: client reps, and those who added comments. The reader runs on the
    /// caller's connection.
    /// </summary>
    public partial class Users
    {
        private const string S_PROC_CLIENTREP = "ClientRep";
        private const string S_PROC_COMMENTADDBY = "CommentAddBy";

        public static MySqlDataReader ClientRep(MySqlConnection connection, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(connection, S_PROC_CLIENTREP, param);
        }

        public static MySqlDataReader CommentAddBy(MySqlConnection connection, MySqlParameter[] param)
        {
            return SqlHelper.ExecuteReader(connection, S_PROC_COMMENTADDBY, param);
        }
    }
}
