/*
 * Defines two plain property bags. LoyaltyProgram gathers URLs, keys, file details and FTP
 * settings for a program. LoyaltyProgramInfo links a card number and mobile number to a member and
 * tenant. They share no code and neither type references the other.
 */
using System;

namespace AldeRix.CylaRio
{
    public class LoyaltyProgram
    {       
        public string HttpClientUrl { get; set; }
        public int LoyaltyProgramID { get; set; }
        public string GatewayUrl { get; set; }
        public string LMID { get; set; }
        public string LTID { get; set; }
        public string AuthorizationKey { get; set; }
        public string LoyaltyNo { get; set; }
        public string TransactionID { get; set; }
        /// <summary>
        /// Points is held as a string, not a number, so any arithmetic needs a parse first.
        /// </summary>
        public string Points { get; set; }
        public string BackUrl { get; set; }
        public string RedirectUrl { get; set; }
        public string Currency { get; set; }
        public string FileName { get; set; }
        public string FileDate { get; set; }
        public string FilePath { get; set; }
        public string FTPUrl { get; set; }
        public string FTPUsername { get; set; }
        public string FTPPassword { get; set; }
    }

    /// <summary>
    /// Every property is a value type except the card and mobile numbers. An unset CreatedDate is
    /// DateTime.MinValue, not null.
    /// </summary>
    public class LoyaltyProgramInfo
    {
        public int LoyaltyProgramCode { get; set; }
        public string LoyaltyProgramCardNo { get; set; }
        public int MemberID { get; set; }
        public int TenantID { get; set; }
        public string MobileNo { get; set; }
        public int Status { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
