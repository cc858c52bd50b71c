/*
 * Builds the HTML for a "No OTP" checkbox that lets a page skip SMS or email one-time-password
 * checks for a member. Both methods gate on the tenant's global SMS/email setting. Each then
 * passes the same four parameters to CheckOTPskipsettings_checkbox and emits markup only when the
 * first returned row's otp_setting_priority is not 1. The SMS variant also requires an OTP right
 * for a group derived from Type. Any exception yields an empty string, so callers get either the
 * whole snippet or nothing.
 */
using System;
using System.Data;
using System.Text;
using AldeRix.CylaRio;
using MySql.Data.MySqlClient;
using QuavoLin;

namespace AldeRix.QuavoLin
{
    public partial class MemberCommonBLL : MemberCommon_Entity
    {
        /// <summary>
        /// Returns the chkNoOtp checkbox markup, or an empty string when the global setting is off,
        /// the right is missing, no row comes back or the priority is 1.
        /// </summary>
        private string GetOTPskipcheckbox(int TenantID, string pagename_otp, string memberid, string SMSorEmail, string Type)
        {
            StringBuilder closeMemberOTPHTML = new StringBuilder();
            try
            {
                // A null or empty Type falls back to "enquiry", which selects the group name
                // checked for the SMS right below.
                Type = string.IsNullOrEmpty(Type) ? "enquiry" : Type;
                if (TwoFactorVerification.GetSMSEMailGlobalSetting(Convert.ToInt32(TenantID)))
                {
                    if (TwoFactorVerification.HasOTPrights(TenantID, TwoFactorVerification.GetOTPGroupName(Type, "sms"), "otp_setting_priority"))
                    {
                        MySqlParameter[] param = new MySqlParameter[4];
                        param[0] = new MySqlParameter("@otp_tenantid", TenantID);
                        param[1] = new MySqlParameter("@otp_setting_pagename_otp", pagename_otp);
                        param[2] = new MySqlParameter("@memberid", memberid);
                        param[3] = new MySqlParameter("@otpfor", SMSorEmail);

                        // Only the first row is read, so extra rows are ignored. Zero rows leaves
                        // the builder empty.
                        DataTable dtnatification_getdetails = CheckOTPskipsettings_checkbox(param);
                        if (dtnatification_getdetails.Rows.Count > 0)
                        {
                            // Priority 1 hides the checkbox, and any other integer shows it. A
                            // DBNull value makes Convert.ToInt32 throw, which the catch turns into
                            // an empty result.
                            if (Convert.ToInt32(dtnatification_getdetails.Rows[0]["otp_setting_priority"]) != 1)
                            {
                                // The "trial" page gets an inline 10px top margin on the wrapper,
                                // while other pages use the margtop8 class. The checkbox itself,
                                // including its id chkNoOtp, is identical in both.
                                if (pagename_otp == "trial")
                                {
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("<div style='margin-top: 10px;'>");
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("<input id='chkNoOtp' type='checkbox' style='margin-top: 8px; margin-left: 18px;' value='' class='resmarpad' /> ");
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("No OTP");
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("</div><br/>");
                                }
                                else
                                {
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("<div class='margtop8'>");
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("<input id='chkNoOtp' type='checkbox' style='margin-top: 8px; margin-left: 18px;' value='' class='resmarpad' /> ");
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("No OTP");
                                    closeMemberOTPHTML = closeMemberOTPHTML.Append("</div><br/>");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Clearing the builder drops any partial markup, so a failure returns an empty
                // string rather than a broken fragment.
                closeMemberOTPHTML.Length = 0;
            }
            return closeMemberOTPHTML.ToString();
        }
        /// <summary>
        /// This email variant takes no Type and skips the rights check. It renders a checkbox with
        /// id chkNoemailOtp and no inline style.
        /// </summary>
        private string GetEmailOTPskipcehckbox(int TenantID, string pagename_otp, string memberid, string SMSorEmail)
        {
            StringBuilder closeMemberOTPHTML = new StringBuilder();
            try
            {
                if (TwoFactorVerification.GetSMSEMailGlobalSetting(Convert.ToInt32(TenantID)))
                {
                    MySqlParameter[] param = new MySqlParameter[4];
                    param[0] = new MySqlParameter("@otp_tenantid", TenantID);
                    param[1] = new MySqlParameter("@otp_setting_pagename_otp", pagename_otp);
                    param[2] = new MySqlParameter("@memberid", memberid);
                    param[3] = new MySqlParameter("@otpfor", SMSorEmail);

                    DataTable dtnatification_getdetails = CheckOTPskipsettings_checkbox(param);
                    if (dtnatification_getdetails.Rows.Count > 0)
                    {
                        // The same priority rule applies as for SMS: a value of 1 suppresses the
                        // checkbox.
                        if (Convert.ToInt32(dtnatification_getdetails.Rows[0]["otp_setting_priority"]) != 1)
                        {
                            closeMemberOTPHTML = closeMemberOTPHTML.Append("<div class='margtop8'>");
                            closeMemberOTPHTML = closeMemberOTPHTML.Append("<input id='chkNoemailOtp' type='checkbox' value='' class='resmarpad' /> ");
                            closeMemberOTPHTML = closeMemberOTPHTML.Append("No Email OTP");
                            closeMemberOTPHTML = closeMemberOTPHTML.Append("</div><br/>");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Resetting the length here also keeps half-built markup out of the result on
                // failure.
                closeMemberOTPHTML.Length = 0;
            }
            return closeMemberOTPHTML.ToString();
        }
    }
}
