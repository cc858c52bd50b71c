using System;
using MySql.Data.MySqlClient;
using AldeRix.CylaRio;
using NORROFEN;

namespace PRITANIX
{
    /// <summary>
    /// Validation and saving of a member's follow-up; saving runs inside a transaction the caller
    /// owns.
    /// </summary>
    public class FollowupBLL
    {
        /// <summary>
        /// Checks a follow-up before it is saved: its type and dates must be given, the next
        /// follow-up may not come before it and an expected amount must be a number. Returns the
        /// messages of the rules broken, separated by "@$$@", or an empty string.
        /// </summary>
        public static string ValidateFollowup(string followuptype, string followupstatus, string callresponse, string callcomments, string callconvertibility, string followupdate, string nextfollowupdate, string expecteddate, string expectedamt, string nextdate, string contacttype = "")
        {
            System.Collections.Generic.List<string> message = new System.Collections.Generic.List<string>();
            DateTime date, next;
            decimal amount;
            if (string.IsNullOrEmpty(followuptype))
                message.Add("Please select Followup Type.");
            if (!DateTime.TryParse(followupdate, out date))
                message.Add("Please enter valid Followup Date.");
            if (!string.IsNullOrEmpty(nextfollowupdate))
            {
                // The order is compared only while no earlier rule has failed, so a bad Followup
                // Date never adds this message as well. A missing type also suppresses it.
                if (!DateTime.TryParse(nextfollowupdate, out next))
                    message.Add("Please enter valid Next Followup Date.");
                else if (message.Count == 0 && next < date)
                    message.Add("Next Followup Date must not be before Followup Date.");
            }
            // Expected Date and Amount are optional: only a non-empty value that fails to parse is
            // reported, and the parsed value is discarded.
            if (!string.IsNullOrEmpty(expecteddate) && !DateTime.TryParse(expecteddate, out next))
                message.Add("Please enter valid Expected Date.");
            if (!string.IsNullOrEmpty(expectedamt) && !decimal.TryParse(expectedamt, out amount))
                message.Add("Please enter valid Expected Amount.");
            // With no failures this joins nothing and returns "". Two failures give "Please select
            // Followup Type.@$$@Please enter valid Followup Date."
            return string.Join("@$$@", message);
        }

        /// <summary>
        /// Saves the member's follow-up inside the caller's transaction; returns its id.
        /// </summary>
        public static int SaveFollowup(ClsFollowupData followup, int tenantId, int memberId, int userId, MySqlTransaction tran, DateTime lastFollowupDate)
        {
            // An empty expected amount is sent as null rather than as an empty string.
            MySqlParameter[] param = {
                new MySqlParameter("@tenantid", tenantId),
                new MySqlParameter("@memberid", memberId),
                new MySqlParameter("@followuptype", followup.followuptype),
                new MySqlParameter("@followupstatus", followup.followupstatus),
                new MySqlParameter("@callresponse", followup.callresponse),
                new MySqlParameter("@callcomments", followup.callcomments),
                new MySqlParameter("@callconvertibility", followup.callconvertibility),
                new MySqlParameter("@followupdate", Common.ToDateTime(followup.followupdate)),
                new MySqlParameter("@nextfollowupdate", Common.ToDateTime(followup.nextfollowupdate)),
                new MySqlParameter("@expecteddate", Common.ToDateTime(followup.expecteddate)),
                new MySqlParameter("@expectedamt", string.IsNullOrEmpty(followup.expectedamt) ? null : followup.expectedamt),
                new MySqlParameter("@contacttype", followup.contacttype),
                new MySqlParameter("@assignto", followup.assignto),
                new MySqlParameter("@createdby", userId),
                new MySqlParameter("@lastfollowupdate", lastFollowupDate)
            };
            // Commit and rollback are left to the caller's transaction.
            return FollowupDAL.gym_followup_Insert(tran, param);
        }
    }
}
