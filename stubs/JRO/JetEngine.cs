// Stand-in for the COM class JRO.JetEngine (Jet and Replication Objects), which the kiosk reaches by its
// ProgID to compact the local database into a new file. Here the database is SQLite (stubs/JetOleDb), so
// compacting is SQLite's VACUUM INTO the destination file.
using System.Data.OleDb;
using System.IO;
using System.Runtime.InteropServices;

namespace JRO
{
    [ComVisible(true), ProgId("JRO.JetEngine"), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class JetEngine
    {
        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            string destination = new OleDbConnection(Destconnection).DataSource;
            if (File.Exists(destination)) throw new IOException("Database '" + destination + "' already exists.");
            using (OleDbConnection source = new OleDbConnection(SourceConnection))
            {
                source.Open();
                OleDbCommand command = new OleDbCommand("VACUUM INTO ?", source);
                command.Parameters.AddWithValue("@file", destination);
                command.ExecuteNonQuery();
            }
        }
    }
}
