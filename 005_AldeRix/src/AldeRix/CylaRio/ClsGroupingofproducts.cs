/*
 * Two-level product grouping: a Groupingofproducts holds GroupingProduct entries, and each entry
 * holds its own list of subgrouppProduct children.
 */
using System.Collections.Generic;


namespace AldeRix.CylaRio
{
    public class Groupingofproducts
    {
        public List<GroupingProduct> GroupingProduct {get; set;}
    }

    public class GroupingProduct
    {
        public string GroupName { get; set; }
        public string GroupDiscription { get; set; }
        public int Status { get; set; }
        public int GroupId { get; set; }
        public List<subgrouppProduct> subgrouppProduct { get; set; }
    }

    /// <summary>
    /// Repeats the parent's fields and adds MasterGroupId. Nothing here checks that MasterGroupId
    /// matches a parent GroupId.
    /// </summary>
    public class subgrouppProduct
    {
        public string GroupName { get; set; }
        public string GroupDiscription { get; set; }
        public int Status { get; set; }
        public int GroupId { get; set; }
        public int MasterGroupId { get; set; }
    }
}
