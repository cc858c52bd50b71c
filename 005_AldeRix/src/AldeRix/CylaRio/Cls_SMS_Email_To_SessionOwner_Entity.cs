/*
 * Member, product and user details for one message; ids are ints, dates are DateTime and
 * TotalAmount is a string.
 */
using System;

namespace AldeRix.CylaRio
{
    public class Cls_SMS_Email_To_SessionOwner_Entity
    {
        public int MemberId { get; set; }
        public int TenantId { get; set; }
        public int CompanyId { get; set; }
        public int HostUserId { get; set; }

        public string MemberName { get; set; }
        public string ProductTypeName { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string UserFirstname { get; set; }
        public string UserLastName { get; set; }
        public string TotalAmount { get; set; }
    }
}
