// Stand-in for System.Data.OleDb.OleDbDataReader over Jet: reads the SQLite rows and gives each value the
// type Jet gives for its column (see JetSql.FromStored).
using System.Collections;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly SqliteCommand command;
        private SqliteDataReader inner;
        private readonly OleDbConnection closeWith;
        private readonly Type[] declared;

        internal OleDbDataReader(SqliteCommand command, SqliteDataReader inner, OleDbConnection closeWith)
        {
            this.command = command;
            this.inner = inner;
            this.closeWith = closeWith;
            declared = new Type[inner.FieldCount];
            for (int i = 0; i < declared.Length; i++) declared[i] = JetSql.TypeOfDeclared(inner.GetDataTypeName(i));
        }

        public override object GetValue(int ordinal)
        {
            return JetSql.FromStored(inner.IsDBNull(ordinal) ? null : inner.GetValue(ordinal), declared[ordinal]);
        }

        public override Type GetFieldType(int ordinal)
        {
            if (declared[ordinal] != null) return declared[ordinal];
            // A computed column: the type of its value in the current (or first) row, as
            // JetSql.FromStored gives it. With no value to look at (no rows, or Null), Jet's type of
            // such a column is taken to be text.
            try { if (!inner.IsDBNull(ordinal)) return GetValue(ordinal).GetType(); }
            catch (InvalidOperationException) { }
            Type type = inner.GetFieldType(ordinal);
            return type == typeof(byte[]) ? typeof(string) : type == typeof(long) ? typeof(int) : type;
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner == null || inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }

        public override bool Read() { return inner.Read(); }
        public override bool NextResult() { return inner.NextResult(); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override DataTable GetSchemaTable()
        {
            DataTable schema = inner.GetSchemaTable();
            foreach (DataRow row in schema.Rows) row["DataType"] = GetFieldType(Convert.ToInt32(row["ColumnOrdinal"]));
            return schema;
        }

        /// <summary>
        /// These getters go through Convert, so a value of another type (a string "5" for GetInt32)
        /// is accepted; System.Data.OleDb does no conversion and throws InvalidCastException.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return (string)GetValue(ordinal); }

        public override void Close()
        {
            if (inner != null)
            {
                inner.Dispose();
                inner = null;
                command.Dispose();
                if (closeWith != null) closeWith.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }
}
