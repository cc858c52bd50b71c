/*
 * Holds a start and end time as strings plus a status flag.
 */
namespace CylaRio
{
   public class ProductTime
    {
       public string starttime { get; set; }
       public string endtime { get; set; }
       public bool status { get; set; }
    }
}
