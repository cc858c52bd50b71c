/*
 * Holds one follow-up record as public fields, and doubles as a search filter with row paging and
 * report scheduling data. Several dates come in pairs, such as followupdate with followupdate_To,
 * and each is nullable, so either side of a pair can be left unset. Each relative_ string sits
 * beside a matching date field. The constructor fills reportQueue, so a new instance carries an
 * empty ReportQueue instead of null.
 */
using System;

namespace AldeRix.CylaRio
{
    public class Followup
    {
        /// <summary>
        /// Lid is a non-nullable long and starts at 0, while id is nullable and starts as null, so
        /// the two can be told apart when unset.
        /// </summary>
        public long Lid;
        public Nullable<long> id;
        public Nullable<int> memberid;
        public string membertype;
        public string exportedfrom;
        public string followuptype;
        public string followupstatus;
        public string callresponse;
        public string callcomments;
        public string callconvertibility;
        /// <summary>
        /// Both this date and followupdate_To are nullable; a caller can set one, both or neither.
        /// </summary>
        public Nullable<System.DateTime> followupdate;
        public Nullable<System.DateTime> followupdate_To;
        public Nullable<System.DateTime> nextfollowupdate;
        public Nullable<System.DateTime> nextfollowupdate_To;
        public string recordstatus;
        public Nullable<System.DateTime> createddate;
        public Nullable<System.DateTime> createddate_To;
        public Nullable<int> createdby;
        public string tenantId;
        public Nullable<System.DateTime> expecteddate;
        public Nullable<System.DateTime> expecteddate_To;
        public Nullable<int> expectedamt;
        public Nullable<int> Clubid;
        public Nullable<bool> SystemGenerated;
        public Nullable<DateTime> enquiryDate;
        public Nullable<DateTime> enquiryDate_To;
        public string meco_HostUserId;
        public string meco_Source;
        public string meco_preferred_language;
        public string location;
        /// <summary>
        /// Both paging values are plain ints and start at 0 when not set.
        /// </summary>
        public int startRowIndex;
        public int maximumRows;
        public string PWT;
        public string commentaddedby;
        public string meco_Type;
        public string department;
        public string meco_country;

        public string ServiceInterestedIn;

        public string smsverification;
        public string emailverification;
        public string AssignedTo;
        public string UserId;

        /// <summary>
        /// Assigned in the constructor, so it is non-null right after construction unless replaced
        /// later.
        /// </summary>
        public ReportQueue reportQueue;
        public string relative_FollUpDate;
        public string relative_NextFollowUpDate;
        public string relative_ExpectedDate;
        public string relative_EnquiryDate;
        /// <summary>
        /// Creating the ReportQueue here lets callers set reportQueue fields straight away without
        /// a null check.
        /// </summary>
        public Followup()
        {
            this.reportQueue = new ReportQueue();
        }
    }
}
