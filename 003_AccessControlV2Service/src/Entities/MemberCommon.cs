using System;
using System.Runtime.Serialization;

namespace AccessControl_V2_Service.Entities
{
    /// <summary>
    /// Data contract for one member found by a member search.
    /// </summary>
    [DataContract]
    public class MemberCommon
    {
        /// <summary>
        /// Listed in ordinal order, so Meco_EmailAddress and Meco_Gender come before the lowercase
        /// Meco_enrollmentkey, as the serializer writes them.
        /// </summary>
        [DataMember]
        public string Age { get; set; }

        /// <summary>
        /// Age and Birthdate are strings. The serializer does not parse or validate them as numbers
        /// or dates.
        /// </summary>
        [DataMember]
        public string Birthdate { get; set; }

        [DataMember]
        public int Centerid { get; set; }

        [DataMember]
        public string Centername { get; set; }

        [DataMember]
        public string Clientrep { get; set; }

        [DataMember]
        public string Clienttype { get; set; }

        [DataMember]
        public string Meco_EmailAddress { get; set; }

        [DataMember]
        public string Meco_Gender { get; set; }

        [DataMember]
        public string Meco_enrollmentkey { get; set; }

        /// <summary>
        /// A long, unlike the int and string _new keys in the staff and enrollment contracts.
        /// </summary>
        [DataMember]
        public long Meco_enrollmentkey_New { get; set; }

        [DataMember]
        public string Meco_homeno { get; set; }

        [DataMember]
        public string Meco_mobileno { get; set; }

        [DataMember]
        public string Meco_officeTelNO { get; set; }

        [DataMember]
        public string Meco_secondmobileno { get; set; }

        [DataMember]
        public string MemberImagePath { get; set; }

        [DataMember]
        public int Memberid { get; set; }

        [DataMember]
        public string Membername { get; set; }

        [DataMember]
        public string ShowBirthdayIcon { get; set; }

        [DataMember]
        public string TenantLocation { get; set; }
    }
}
