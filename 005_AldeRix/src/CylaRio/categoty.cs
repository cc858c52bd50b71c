/*
 * Holds group and category ids, with categotyData allowing a nested array.
 */
namespace CylaRio
{
    public class categoty
    {
        public int groupid { get; set; }
        public int categoryid { get; set; }
        public categoty[] categotyData { get; set; }

    }
}
