/*
 * Group data for a contract bill; the member ids come as one string, not a list.
 */
namespace AldeRix.CylaRio
{
    public class ClsGroupMembersForContract
    {
        public int ContractID { get; set; }
        public string GroupNameForContract { get; set; }
        public string GroupGuidForContract { get; set; }
        public string MemberIDsForContract { get; set; }
        public string JSON { get; set; }
    }
}
