/*
 * Member record as public fields rather than properties. The numeric fields and flags are
 * nullable, so null and zero stay distinct. Dates are kept as strings. It nests address, club and
 * agreement objects, each null until assigned.
 */
using System;

namespace AldeRix.CylaRio
{
    public class MemberResource
    {
        public string assessmentDate;
        /// <summary>
        /// A nullable byte, separate from statusDescription; nothing keeps the code and the text in
        /// step.
        /// </summary>
        public Nullable<byte> status;
        public string statusDescription;
        public string typeDescription;
        public Nullable<long> userId;
        public string checkInAlert;
        public string emergencyContact;
        public string emergencyRelation;
        public string emergencyPhone;
        public string emergencyPhoneExt;
        public string fitnessGoalMotivation;
        public Nullable<byte> rating;
        public string reactivateDate;
        public string lastActivity;
        public string source;
        public string anytimeHealthGuid;
        public Nullable<long> membershipId;
        public string firstName;
        public string lastName;
        public string email;
        public Nullable<bool> isPrimary;
        public string gender;
        /// <summary>
        /// This and the club and agreement references below are null unless set.
        /// </summary>
        public AddressResource address;
        public string dateOfBirth;
        public string occupation;
        public string employer;
        public Nullable<bool> isDigitalLead;
        public string clubId;
        public ClubResource club;
        public AgreementResource agreement;
        public string abcMemberNumber;
        public string guid;
        public Nullable<byte> type;
        /// <summary>
        /// lastVisit and lastVisitDate are two independent strings.
        /// </summary>
        public string lastVisit;
        public string lastVisitDate;

        public Nullable<bool> isActive;

        public string keyfob;


    }
}
