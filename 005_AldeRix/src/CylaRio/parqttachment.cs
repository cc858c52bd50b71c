/*
 * Links an attachment path to a response id by integer ids.
 */
namespace CylaRio
{
    public class parqttachment
    {
        public int parq_attachmentid { get; set; }
        public int parq_responseid { get; set; }
        public string parq_attachmentpath { get; set; }   
    }
}
