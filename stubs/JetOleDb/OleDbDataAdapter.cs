// Stand-in for System.Data.OleDb.OleDbDataAdapter: fills DataSets and DataTables from an OleDbCommand.
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbDataAdapter : DbDataAdapter, IDbDataAdapter
    {
        private OleDbCommand selectCommand, insertCommand, updateCommand, deleteCommand;

        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            selectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public new OleDbCommand SelectCommand { get { return selectCommand; } set { selectCommand = value; } }
        public new OleDbCommand InsertCommand { get { return insertCommand; } set { insertCommand = value; } }
        public new OleDbCommand UpdateCommand { get { return updateCommand; } set { updateCommand = value; } }
        public new OleDbCommand DeleteCommand { get { return deleteCommand; } set { deleteCommand = value; } }

        IDbCommand IDbDataAdapter.SelectCommand { get { return selectCommand; } set { selectCommand = (OleDbCommand)value; } }
        IDbCommand IDbDataAdapter.InsertCommand { get { return insertCommand; } set { insertCommand = (OleDbCommand)value; } }
        IDbCommand IDbDataAdapter.UpdateCommand { get { return updateCommand; } set { updateCommand = (OleDbCommand)value; } }
        IDbCommand IDbDataAdapter.DeleteCommand { get { return deleteCommand; } set { deleteCommand = (OleDbCommand)value; } }
    }
}
