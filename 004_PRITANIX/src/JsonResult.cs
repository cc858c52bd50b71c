namespace PRITANIX
{
    /// <summary>
    /// Result envelope with a status flag and a message.
    /// </summary>
    [System.Serializable]
    public class JsonResult
    {
        public bool isSuccess { get; set; }
        public string message { get; set; }
    }
}
