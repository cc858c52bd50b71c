namespace AldeRix.QuavoLin
{
    /// <summary>
    /// One timed step of a purchase: the milliseconds elapsed, the step's name and the guid shared
    /// by all steps of one purchase (ClsMemberBilling.LogTime writes a list of them as JSON).
    /// </summary>
    public partial class LogTime
    {
        public long time { get; set; }
        public string functionname { get; set; }
        public string guid { get; set; }
    }
}
