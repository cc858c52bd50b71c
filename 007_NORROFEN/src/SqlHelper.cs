using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
    /// <summary>
    /// The MySQL version of the data access block: ExecuteNonQuery, ExecuteDataset, ExecuteScalar and
    /// ExecuteReader over a connection string, a MySqlConnection or a MySqlTransaction, either with a
    /// procedure name and values (MySqlParameters / SqlParameters attached by name, or plain values matched
    /// to the procedure's parameters by position) or with a CommandType, a text and parameters.
    /// </summary>
    public sealed class SqlHelper
    {
        /// <summary>
        /// Only static members; the class is never instantiated.
        /// </summary>
        private SqlHelper() { }

        /// <summary>
        /// Derived procedure parameters, keyed by connection string and procedure name and shared
        /// by all threads. Synchronized makes each read and write atomic. Two threads that miss at
        /// the same time both derive the set, and the later store wins with the same content.
        /// </summary>
        private static readonly Hashtable paramCache = Hashtable.Synchronized(new Hashtable());

        #region ExecuteNonQuery

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            // The connection is created closed, so the helper opens it for the call and closes it
            // again. The using block also disposes it when the call throws.
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return ExecuteNonQuery(connection, commandType, commandText, commandParameters);
            }
        }

        /// <summary>
        /// parameterValues are either parameters, attached by name, or plain values in the
        /// procedure's parameter order; see ProcedureParameters.
        /// </summary>
        public static int ExecuteNonQuery(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return ExecuteNonQuery(connection, spName, parameterValues);
            }
        }

        public static int ExecuteNonQuery(MySqlConnection connection, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            return Execute(connection, null, commandType, commandText, commandParameters, cmd => cmd.ExecuteNonQuery());
        }

        public static int ExecuteNonQuery(MySqlConnection connection, string spName, params object[] parameterValues)
        {
            // ProcedureParameters runs before Execute. On a cache miss with a closed connection it
            // opens and closes the connection once to discover the parameters, and then Execute
            // opens it again.
            return Execute(connection, null, CommandType.StoredProcedure, spName, ProcedureParameters(connection, spName, parameterValues), cmd => cmd.ExecuteNonQuery());
        }

        public static int ExecuteNonQuery(MySqlTransaction transaction, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            // A transaction's connection is open, so it is left open after the call; committing or
            // rolling back stays with the caller.
            return Execute(transaction.Connection, transaction, commandType, commandText, commandParameters, cmd => cmd.ExecuteNonQuery());
        }

        public static int ExecuteNonQuery(MySqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return Execute(transaction.Connection, transaction, CommandType.StoredProcedure, spName, ProcedureParameters(transaction.Connection, spName, parameterValues), cmd => cmd.ExecuteNonQuery());
        }

        #endregion

        #region ExecuteDataset

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return ExecuteDataset(connection, commandType, commandText, commandParameters);
            }
        }

        public static DataSet ExecuteDataset(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return ExecuteDataset(connection, spName, parameterValues);
            }
        }

        public static DataSet ExecuteDataset(MySqlConnection connection, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            return Execute(connection, null, commandType, commandText, commandParameters, Fill);
        }

        public static DataSet ExecuteDataset(MySqlConnection connection, string spName, params object[] parameterValues)
        {
            return Execute(connection, null, CommandType.StoredProcedure, spName, ProcedureParameters(connection, spName, parameterValues), Fill);
        }

        public static DataSet ExecuteDataset(MySqlTransaction transaction, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            return Execute(transaction.Connection, transaction, commandType, commandText, commandParameters, Fill);
        }

        public static DataSet ExecuteDataset(MySqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return Execute(transaction.Connection, transaction, CommandType.StoredProcedure, spName, ProcedureParameters(transaction.Connection, spName, parameterValues), Fill);
        }

        #endregion

        #region ExecuteScalar

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return ExecuteScalar(connection, commandType, commandText, commandParameters);
            }
        }

        public static object ExecuteScalar(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return ExecuteScalar(connection, spName, parameterValues);
            }
        }

        public static object ExecuteScalar(MySqlConnection connection, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            return Execute(connection, null, commandType, commandText, commandParameters, cmd => cmd.ExecuteScalar());
        }

        public static object ExecuteScalar(MySqlConnection connection, string spName, params object[] parameterValues)
        {
            return Execute(connection, null, CommandType.StoredProcedure, spName, ProcedureParameters(connection, spName, parameterValues), cmd => cmd.ExecuteScalar());
        }

        public static object ExecuteScalar(MySqlTransaction transaction, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            return Execute(transaction.Connection, transaction, commandType, commandText, commandParameters, cmd => cmd.ExecuteScalar());
        }

        public static object ExecuteScalar(MySqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return Execute(transaction.Connection, transaction, CommandType.StoredProcedure, spName, ProcedureParameters(transaction.Connection, spName, parameterValues), cmd => cmd.ExecuteScalar());
        }

        #endregion

        #region ExecuteReader

        /// <summary>
        /// The reader owns the connection it opens: closing the reader closes the connection.
        /// </summary>
        public static MySqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            // This connection is not disposed here. The reader's CommandBehavior.CloseConnection
            // closes it, or Reader closes it when execution fails.
            return ExecuteReader(new MySqlConnection(connectionString), commandType, commandText, commandParameters);
        }

        public static MySqlDataReader ExecuteReader(string connectionString, string spName, params object[] parameterValues)
        {
            return ExecuteReader(new MySqlConnection(connectionString), spName, parameterValues);
        }

        /// <summary>
        /// A connection that the helper opens is closed with the reader; an open one is left to its owner.
        /// </summary>
        public static MySqlDataReader ExecuteReader(MySqlConnection connection, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            return Reader(connection, null, commandType, commandText, commandParameters);
        }

        public static MySqlDataReader ExecuteReader(MySqlConnection connection, string spName, params object[] parameterValues)
        {
            return Reader(connection, null, CommandType.StoredProcedure, spName, ProcedureParameters(connection, spName, parameterValues));
        }

        public static MySqlDataReader ExecuteReader(MySqlTransaction transaction, CommandType commandType, string commandText, params DbParameter[] commandParameters)
        {
            return Reader(transaction.Connection, transaction, commandType, commandText, commandParameters);
        }

        public static MySqlDataReader ExecuteReader(MySqlTransaction transaction, string spName, params object[] parameterValues)
        {
            return Reader(transaction.Connection, transaction, CommandType.StoredProcedure, spName, ProcedureParameters(transaction.Connection, spName, parameterValues));
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// The adapter leaves the already open connection as it is. Each result set of the command
        /// becomes one table, in order, so Tables[0] is the first. A command with no result set
        /// gives a DataSet with no tables.
        /// </summary>
        private static DataSet Fill(MySqlCommand cmd)
        {
            DataSet ds = new DataSet();
            using (MySqlDataAdapter da = new MySqlDataAdapter(cmd))
            {
                da.Fill(ds);
            }
            return ds;
        }

        /// <summary>
        /// Order matters: output values are copied back before the parameters are cleared from the
        /// command, because CopyBack looks them up in cmd.Parameters. When run throws, no values
        /// are copied back.
        /// </summary>
        private static T Execute<T>(MySqlConnection connection, MySqlTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters, Func<MySqlCommand, T> run)
        {
            bool mustCloseConnection = false;
            MySqlCommand cmd = PrepareCommand(connection, transaction, commandType, commandText, commandParameters, out mustCloseConnection);
            try
            {
                T result = run(cmd);
                CopyBack(cmd, commandParameters);
                return result;
            }
            finally
            {
                // Detach the parameters so that the caller may use them again.
                cmd.Parameters.Clear();
                // Only a connection opened by PrepareCommand is closed. One the caller passed
                // open, or a transaction's, stays open.
                if (mustCloseConnection)
                    connection.Close();
            }
        }

        /// <summary>
        /// There is no finally here, because on success the command and its connection must stay
        /// usable until the reader is closed.
        /// </summary>
        private static MySqlDataReader Reader(MySqlConnection connection, MySqlTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters)
        {
            // PrepareCommand writes mustCloseConnection through the out parameter as soon as it
            // opens the connection. A failure later in PrepareCommand or in ExecuteReader
            // therefore still closes it in the catch.
            bool mustCloseConnection = false;
            try
            {
                MySqlCommand cmd = PrepareCommand(connection, transaction, commandType, commandText, commandParameters, out mustCloseConnection);
                // When the connection was already open, closing the reader leaves it open for its
                // owner.
                return mustCloseConnection ? cmd.ExecuteReader(CommandBehavior.CloseConnection) : cmd.ExecuteReader();
            }
            catch
            {
                if (mustCloseConnection)
                    connection.Close();
                throw;
            }
        }

        /// <summary>
        /// Opens the connection when it is not open and reports that through mustCloseConnection,
        /// so the caller closes only what was opened here.
        /// </summary>
        private static MySqlCommand PrepareCommand(MySqlConnection connection, MySqlTransaction transaction, CommandType commandType, string commandText, DbParameter[] commandParameters, out bool mustCloseConnection)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            mustCloseConnection = false;
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
                mustCloseConnection = true;
            }
            // A null transaction runs the command outside any transaction.
            MySqlCommand cmd = new MySqlCommand(commandText, connection, transaction);
            cmd.CommandType = commandType;
            // The NULL fill-in runs only when parameters are given; a call with none sends none.
            // Names are compared without a leading '@' or '?' and ignoring case, so "@MemberId"
            // covers "memberid".
            if (commandParameters != null)
            {
                foreach (DbParameter p in commandParameters)
                {
                    // Null entries in the array are skipped.
                    if (p == null) continue;
                    cmd.Parameters.Add(ToMySql(p));
                }
                // A procedure's parameters that the call leaves out get NULL, as a T-SQL default would.
                if (commandType == CommandType.StoredProcedure)
                    foreach (MySqlParameter p in GetSpParameterSet(connection, commandText))
                        if (!Array.Exists(commandParameters, g => g != null && string.Equals(g.ParameterName.TrimStart('@', '?'), p.ParameterName.TrimStart('@', '?'), StringComparison.OrdinalIgnoreCase)))
                            cmd.Parameters.Add(p).Value = DBNull.Value;
            }
            return cmd;
        }

        /// <summary>
        /// A MySqlParameter is attached as it is; any other parameter (a SqlParameter) is carried over by
        /// name, value and direction.
        /// </summary>
        private static MySqlParameter ToMySql(DbParameter p)
        {
            // A MySqlParameter is attached as the same object, so output values land in it
            // directly.
            MySqlParameter mp = p as MySqlParameter;
            if (mp != null) return mp;
            // A null Value is sent as DBNull, so the procedure sees NULL. The provider type is
            // inferred from the value.
            mp = new MySqlParameter(p.ParameterName, p.Value ?? DBNull.Value);
            mp.Direction = p.Direction;
            return mp;
        }

        /// <summary>
        /// Output values of parameters that were carried over from another provider go back to them.
        /// </summary>
        private static void CopyBack(MySqlCommand cmd, DbParameter[] commandParameters)
        {
            if (commandParameters == null) return;
            foreach (DbParameter p in commandParameters)
            {
                // MySqlParameters already hold their output values, and input-only parameters have
                // nothing to return.
                if (p == null || p is MySqlParameter || p.Direction == ParameterDirection.Input) continue;
                // The carried-over parameter kept the caller's name, so the lookup by that name
                // finds it.
                p.Value = cmd.Parameters[p.ParameterName].Value;
            }
        }

        /// <summary>
        /// Values that are parameters are attached by name; plain values are matched to the procedure's
        /// parameters by position.
        /// </summary>
        private static DbParameter[] ProcedureParameters(MySqlConnection connection, string spName, object[] parameterValues)
        {
            // No values means no parameters at all, and PrepareCommand then adds no NULL fill-ins.
            if (parameterValues == null || parameterValues.Length == 0)
                return null;

            // A MySqlParameter[] passed to params object[] arrives as that array itself, through
            // array covariance, so this cast catches it.
            DbParameter[] given = parameterValues as DbParameter[];
            // Parameters passed one by one arrive in an object[]. They are taken by name when
            // every entry is a parameter or null and at least one is a parameter. A list of only
            // nulls falls through to the positional path.
            if (given == null && Array.TrueForAll(parameterValues, v => v == null || v is DbParameter) && Array.Exists(parameterValues, v => v != null))
                given = Array.ConvertAll(parameterValues, v => (DbParameter)v);
            if (given != null)
                return given;

            // The count excludes the return value. For example, a procedure (a, b) called with (5,
            // null) gets a = 5 and b = NULL, while three values throw.
            MySqlParameter[] commandParameters = GetSpParameterSet(connection, spName);
            if (commandParameters.Length != parameterValues.Length)
                throw new ArgumentException("Parameter count does not match Parameter Value count.");
            // The values go to fresh copies, so output values of positional calls are not handed
            // back to the caller.
            for (int i = 0; i < commandParameters.Length; i++)
                commandParameters[i].Value = parameterValues[i] ?? DBNull.Value;
            return commandParameters;
        }

        /// <summary>
        /// The procedure's parameters, discovered once per connection string and procedure and handed
        /// out as copies.
        /// </summary>
        private static MySqlParameter[] GetSpParameterSet(MySqlConnection connection, string spName)
        {
            // The whole connection string is part of the key, so strings that differ in any way
            // are derived and cached separately.
            string hashKey = connection.ConnectionString + ":" + spName;
            MySqlParameter[] cached = (MySqlParameter[])paramCache[hashKey];
            if (cached == null)
            {
                bool mustCloseConnection = false;
                // DeriveParameters needs an open connection; one opened here is closed again in
                // the finally.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                    mustCloseConnection = true;
                }
                try
                {
                    MySqlCommand cmd = new MySqlCommand(spName, connection);
                    cmd.CommandType = CommandType.StoredProcedure;
                    MySqlCommandBuilder.DeriveParameters(cmd);
                    ArrayList list = new ArrayList();
                    foreach (MySqlParameter p in cmd.Parameters)
                        if (p.Direction != ParameterDirection.ReturnValue)
                            list.Add(p);
                    // Detaches the derived parameters from this command, so the cached objects
                    // belong to no command.
                    cmd.Parameters.Clear();
                    cached = (MySqlParameter[])list.ToArray(typeof(MySqlParameter));
                    // A procedure with no parameters caches an empty array. That is not null, so
                    // it is not derived again.
                    paramCache[hashKey] = cached;
                }
                finally
                {
                    if (mustCloseConnection)
                        connection.Close();
                }
            }
            // Each caller gets its own clones, so setting their values or adding them to a command
            // never touches the cached set.
            return Array.ConvertAll(cached, p => (MySqlParameter)((ICloneable)p).Clone());
        }

        #endregion
    }
}
