// Stand-in for System.Data.OleDb.OleDbTransaction (a Jet transaction), kept as a SQLite transaction.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection connection;
        internal SqliteTransaction Inner;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        public new OleDbConnection Connection { get { return Inner == null ? null : connection; } }

        protected override DbConnection DbConnection { get { return Connection; } }

        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit()
        {
            // After Commit or Rollback, Inner is null and this throws NullReferenceException;
            // System.Data.OleDb throws InvalidOperationException.
            Inner.Commit();
            End();
        }

        public override void Rollback()
        {
            Inner.Rollback();
            End();
        }

        private void End()
        {
            Inner.Dispose();
            Inner = null;
            if (connection.CurrentTransaction == this) connection.CurrentTransaction = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Inner != null)
            {
                if (connection.Inner != null) Rollback();
                else Inner = null;
            }
            base.Dispose(disposing);
        }
    }
}
