/*
 * _Bulk wraps one Index object holding three strings, _index, _type and _id; Prospect has no
 * members.
 */
namespace AldeRix.CylaRio.Api
{
    public class _Bulk
    {
        public Index index { get; set; }
    }
    public class Index
    {
        public string _index { get; set; }

        public string _type { get; set; }

        public string _id { get; set; }

    }
    class Prospect
    {

    }

}
