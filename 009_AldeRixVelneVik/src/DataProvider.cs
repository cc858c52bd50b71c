namespace AldeRix.VelneVik
{
    /// <summary>
    /// VelneVik's data provider is NORROFEN's: the same connection, transaction and read-replica members.
    /// </summary>
    public class DataProvider : global::NORROFEN.DataProvider
    {
    }
}
