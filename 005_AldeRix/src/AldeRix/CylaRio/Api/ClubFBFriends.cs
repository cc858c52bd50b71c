/*
 * FBFriendsClassesModel pairs an xrefscheduleid string with a list of Memberdetail entries, each a
 * member id plus fbuserid.
 */
using System.Collections.Generic;

namespace AldeRix.CylaRio.Api
{
    public class Memberdetail
    {
        public int Memberids { get; set; }
        public string fbuserid { get; set; }
    }
    public class FBFriendsClassesModel
    {
        public string xrefscheduleid { get; set; }
        public List<Memberdetail> memberdetails { get; set; }
    }
}
