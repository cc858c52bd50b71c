/*
 * A member record with names, contact details, status, balance and home club fields.
 * enrollmentdate, lastvisit and nextvisit are nullable, so a missing date stays null rather than
 * DateTime.MinValue, while dateofbirth is kept as a string. hostuserid is a string here, unlike
 * the int hostuserid on Appointment, so moving a value between the two needs parsing.
 */
using System;

namespace AldeRix.CylaRio.Api
{
    public class MemberByIdModel
    {
        public long memberid { get; set; }
        public int centerid { get; set; }
        public string lastname { get; set; }
        public string firstname { get; set; }
        public string middlename { get; set; }
        public DateTime? enrollmentdate { get; set; }
        public string dateofbirth { get; set; }
        public string gender { get; set; }
        public string mobileno { get; set; }
        public string emailid { get; set; }
        public string recordtype { get; set; }
        public string hostuserid { get; set; }
        public string status { get; set; }
        public string countrycode { get; set; }
        public decimal balance { get; set; }
        public string createdBy { get; set; }
        public string secondmobileno { get; set; }
        public string fbuserId { get; set; }
        public DateTime? lastvisit { get; set; }
        public DateTime? nextvisit { get; set; }
        public string photo { get; set; }
        public string memberStatus { get; set; }
        public string memberHomClub { get; set; }
        public string homclubcontact { get; set; }
    }
}
