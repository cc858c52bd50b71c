namespace RaltaLin.SMS
{
    /// <summary>
    /// smsresult and isSent have no setter here; callers only read them, after sendSMS.
    /// </summary>
    public interface ISynoLin
    {
        string cdmaheader { get; set; }
        string message { get; set; }
        string mobileno { get; set; }
        string password { get; set; }
        string providerIPAddress { get; set; }
        string username { get; set; }
        string appendurl { get; set; }
        bool isBulkSMS { get; set; }
        string smsresult { get; }
        bool isSent { get; }
        string senderId { get; set; }
        string ParameterOrder { get; set; }
        void sendSMS();
    }
}
