/*
 * Pairs a logmemberid with an fbid, both long values.
 */
namespace AldeRix.CylaRio.Api
{
    public class SaveFbIdModel
    {
        public long logmemberid { get; set; }
        public long fbid { get; set; }
    }
}
