using System.Collections.Generic;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;

namespace QuavoLin.Tests
{
    /// <summary>
    /// Runs a test's own SQL on the tests' database: the named values (name, value, name, value ...)
    /// and the positional ones as @p0, @p1 ...
    /// </summary>
    static class TestDb
    {
        public static object Scalar(string sql, IList<object> values, params object[] named)
        {
            using (MySqlConnection c = DataProvider.GetConnection())
            {
                c.Open();
                MySqlCommand cmd = new MySqlCommand(sql, c);
                for (int i = 0; i < named.Length; i += 2) cmd.Parameters.AddWithValue((string)named[i], named[i + 1]);
                for (int i = 0; values != null && i < values.Count; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }
    }
}
