// Stand-in for System.Data.OleDb.OleDbConnection over the Jet 4.0 provider (an Access .mdb file): the file
// named by "Data Source" is kept as a SQLite database. A missing file, or one without tables, gets the
// tables of the program's DbTemplate\<file name>.sql (the template database) when that script is there.
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        private string connectionString;
        internal SqliteConnection Inner;
        internal OleDbTransaction CurrentTransaction;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public override string DataSource
        {
            get
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = connectionString ?? "";
                object source;
                if (!builder.TryGetValue("Data Source", out source)) return "";
                return Convert.ToString(source).Replace('\\', Path.DirectorySeparatorChar);
            }
        }

        public override string Database { get { return ""; } }

        public override string ServerVersion { get { return "04.00.0000"; } }

        public override ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : Inner.State; }
        }

        public override void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            string file = DataSource;
            if (file == "") throw new ArgumentException("Data Source is missing from the connection string.");
            // Closing releases the file, as with Jet (no pool keeps it open).
            Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString());
            Inner.Open();
            JetSql.AddFunctions(Inner);
            bool blank;
            using (SqliteCommand tables = Inner.CreateCommand())
            {
                tables.CommandText = "SELECT count(*) FROM sqlite_master";
                blank = Convert.ToInt64(tables.ExecuteScalar()) == 0;
            }
            if (blank)
            {
                // The template's tables; WAL (kept in the file) lets other connections write beside
                // readers left open, as Jet does.
                string template = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DbTemplate"), Path.GetFileNameWithoutExtension(file) + ".sql");
                using (SqliteCommand create = Inner.CreateCommand())
                {
                    create.CommandText = "PRAGMA journal_mode=WAL;" + (File.Exists(template) ? File.ReadAllText(template) : "");
                    create.ExecuteNonQuery();
                }
            }
        }

        /// <summary>The type Jet gives for a column of a table (from its declared type), or null.</summary>
        internal Type ColumnType(string table, string column)
        {
            using (SqliteCommand info = Inner.CreateCommand())
            {
                info.CommandText = "SELECT type FROM pragma_table_info($table) WHERE name = $column COLLATE NOCASE";
                info.Parameters.AddWithValue("$table", table);
                info.Parameters.AddWithValue("$column", column);
                return JetSql.TypeOfDeclared(info.ExecuteScalar() as string);
            }
        }

        public override void Close()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
            CurrentTransaction = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new OleDbTransaction BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            if (Inner == null) throw new InvalidOperationException("BeginTransaction requires an open connection.");
            // isolationLevel is not used: the SQLite transaction takes its default, whereas
            // System.Data.OleDb passes the level to the provider.
            CurrentTransaction = new OleDbTransaction(this, Inner.BeginTransaction());
            return CurrentTransaction;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return BeginTransaction(isolationLevel);
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>"Tables": TABLE_NAME and TABLE_TYPE of the user tables.</summary>
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            // Only "Tables" is served and restrictionValues are ignored; System.Data.OleDb serves
            // further collections and filters by the restrictions.
            if (!string.Equals(collectionName, "Tables", StringComparison.OrdinalIgnoreCase)) throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
            return Schema("SELECT name AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' ORDER BY name", null);
        }

        /// <summary>Columns: TABLE_NAME and COLUMN_NAME of one table (restriction 3) or of all.</summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            // Only the Columns schema, only its table restriction and three of its columns;
            // System.Data.OleDb serves other schemas and gives more columns, such as DATA_TYPE.
            if (schema != OleDbSchemaGuid.Columns) throw new ArgumentException("The schema is not supported.");
            string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] as string : null;
            return Schema("SELECT m.name AS TABLE_NAME, c.name AS COLUMN_NAME, c.cid + 1 AS ORDINAL_POSITION FROM sqlite_master m JOIN pragma_table_info(m.name) c" +
                " WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%' AND ($table IS NULL OR m.name = $table COLLATE NOCASE) ORDER BY m.name, c.cid", table);
        }

        private DataTable Schema(string sql, string table)
        {
            if (Inner == null) throw new InvalidOperationException("The connection is closed.");
            DataTable result = new DataTable();
            using (SqliteCommand command = Inner.CreateCommand())
            {
                command.CommandText = sql;
                if (sql.Contains("$table")) command.Parameters.AddWithValue("$table", (object)table ?? DBNull.Value);
                using (SqliteDataReader reader = command.ExecuteReader()) result.Load(reader);
            }
            return result;
        }
    }
}
