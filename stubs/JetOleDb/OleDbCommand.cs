// Stand-in for System.Data.OleDb.OleDbCommand over Jet: the Access SQL text is rewritten for SQLite
// (JetSql) and run on the connection's SQLite database; the parameters are bound by position.
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        private OleDbConnection connection;
        private OleDbTransaction transaction;
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();
        private SqliteCommand running;

        public OleDbCommand()
        {
        }

        public OleDbCommand(string commandText)
        {
            CommandText = commandText;
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public OleDbCommand(string commandText, OleDbConnection connection, OleDbTransaction transaction)
        {
            CommandText = commandText;
            this.connection = connection;
            this.transaction = transaction;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OleDbConnection Connection { get { return connection; } set { connection = value; } }
        protected override DbConnection DbConnection { get { return connection; } set { connection = (OleDbConnection)value; } }

        public new OleDbTransaction Transaction { get { return transaction; } set { transaction = value; } }
        protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (OleDbTransaction)value; } }

        public new OleDbParameterCollection Parameters { get { return parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        public override void Cancel()
        {
            SqliteCommand command = running;
            if (command != null) command.Cancel();
        }

        public override void Prepare()
        {
        }

        /// <summary>
        /// Runs the SQLite command for this command's text. A name in it that is no column Jet takes
        /// for a parameter ("no such column: X"): the command is built again with X as one.
        /// </summary>
        private T Run<T>(Func<SqliteCommand, T> run)
        {
            List<string> unknown = new List<string>();
            while (true)
            {
                SqliteCommand command = Build(unknown);
                try
                {
                    running = command;
                    return run(command);
                }
                catch (SqliteException e)
                {
                    Match name = Regex.Match(e.Message, @"no such column: (\w+)'?\.?$");
                    command.Dispose();
                    // Other SQL errors escape as SqliteException, where OleDbCommand throws
                    // OleDbException, so handlers that catch only OleDbException miss them.
                    if (!name.Success || unknown.Contains(name.Groups[1].Value)) throw;
                    unknown.Add(name.Groups[1].Value);
                }
            }
        }

        /// <summary>The SQLite command for this command's text and parameters.</summary>
        private SqliteCommand Build(List<string> unknown)
        {
            // This message names ExecuteReader even for ExecuteNonQuery. OleDbCommand names the
            // method that was called.
            if (connection == null || connection.Inner == null) throw new InvalidOperationException("ExecuteReader requires an open and available Connection. The connection's current state is closed.");
            string text = CommandText ?? "";
            if (CommandType == CommandType.TableDirect) text = "SELECT * FROM [" + text + "]";
            List<string> markers = new List<string>();
            string sql = JetSql.Translate(text, markers, unknown);
            SqliteCommand command = connection.Inner.CreateCommand();
            command.CommandText = sql;
            command.CommandTimeout = CommandTimeout;
            // OleDbCommand throws when the connection has a pending transaction that the command
            // was not given. Here the command joins that transaction instead.
            OleDbTransaction tx = transaction ?? connection.CurrentTransaction;
            if (tx != null && tx.Inner != null) command.Transaction = tx.Inner;
            // Jet binds by position. A named parameter written more than once in the text is one
            // parameter (given once) unless the command gives a value for each place it is written.
            List<string> distinct = new List<string>();
            foreach (string marker in markers) if (marker != null && distinct.FindIndex(d => string.Equals(d, marker, StringComparison.OrdinalIgnoreCase)) < 0) distinct.Add(marker);
            bool byName = parameters.Count != markers.Count && !markers.Contains(null);
            int needed = byName ? distinct.Count : markers.Count;
            // Jet raises this as an OleDbException, not an InvalidOperationException.
            if (parameters.Count < needed) throw new InvalidOperationException("No value given for one or more required parameters.");
            string table;
            Dictionary<int, string> targets = JetSql.Targets(sql, out table);
            for (int i = 0; i < markers.Count; i++)
            {
                int index = byName ? distinct.FindIndex(d => string.Equals(d, markers[i], StringComparison.OrdinalIgnoreCase)) : i;
                object value = parameters[index].Value;
                string column;
                // Text written into a Date/Time column is stored as a date, as Jet converts it.
                if (value is string && ((string)value).Trim() != "" && targets.TryGetValue(i + 1, out column) && connection.ColumnType(table, column) == typeof(DateTime))
                {
                    DateTime date;
                    if (JetSql.TryParseDate((string)value, out date)) value = date;
                }
                command.Parameters.Add(new SqliteParameter("?" + (i + 1).ToString(), JetSql.ToStored(value)));
            }
            return command;
        }

        public new OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return Run(command => new OleDbDataReader(command, command.ExecuteReader(behavior & ~CommandBehavior.CloseConnection), (behavior & CommandBehavior.CloseConnection) != 0 ? connection : null));
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            // The database password (ALTER DATABASE PASSWORD) is Jet's own; the stand-in keeps none.
            if ((CommandText ?? "").TrimStart().StartsWith("ALTER DATABASE PASSWORD", StringComparison.OrdinalIgnoreCase)) return 0;
            try { return Run(command => { using (command) return command.ExecuteNonQuery(); }); }
            finally { running = null; }
        }

        public override object ExecuteScalar()
        {
            using (OleDbDataReader reader = ExecuteReader())
            {
                return reader.Read() ? reader.GetValue(0) : null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            running = null;
            base.Dispose(disposing);
        }
    }
}
