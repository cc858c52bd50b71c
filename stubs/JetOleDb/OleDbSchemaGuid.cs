// Stand-in for System.Data.OleDb.OleDbSchemaGuid: the schema rowset the kiosk asks for (columns).
namespace System.Data.OleDb
{
    public sealed class OleDbSchemaGuid
    {
        public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
    }
}
