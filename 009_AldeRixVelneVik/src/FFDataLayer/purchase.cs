namespace FFDataLayer
{
    /// <summary>
    /// The purchase look-ups under the FFDataLayer name; the work is AldeRix.VelneVik.purchase's.
    /// </summary>
    public partial class purchase : AldeRix.VelneVik.purchase
    {
    }
}
