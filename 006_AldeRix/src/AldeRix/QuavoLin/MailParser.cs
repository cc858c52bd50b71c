/*
 * Static pass-through for mail parsing. Each method forwards to the same-named method of
 * AldeRix.VelneVik.MailParser and returns its result unchanged, with no checks and no state.
 */
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using PRITANIX;
using MySql.Data.MySqlClient;
using System;
using System.Data;

namespace AldeRix.QuavoLin
{
    public class MailParser
    {
        public static DataTable ReadMail_fromDate()
        {
            return AldeRix.VelneVik.MailParser.ReadMail_fromDate();
        }

        public static DataTable Get_Mail_CompanyDetails()
        {
            return AldeRix.VelneVik.MailParser.Get_Mail_CompanyDetails();
        }

        /// <summary>
        /// The caller supplies the transaction and it is handed down as is; this method neither
        /// opens nor ends it. lastMailDate may be null and is passed on as null.
        /// </summary>
        public static int Save_MailParser_Details(MySqlTransaction tran, DataTable dt, DateTime? lastMailDate)
        {
            return AldeRix.VelneVik.MailParser.Save_MailParser_Details(tran, dt, lastMailDate);
        }

        /// <summary>
        /// MaxID is passed unchanged to the success reader and to both error readers.
        /// </summary>
        public static DataTable ReadMail_Success(int MaxID)
        {
            return AldeRix.VelneVik.MailParser.ReadMail_Success(MaxID);
        }

        public static DataTable ReadMail_ErrorValidBranch(int MaxID)
        {
            return AldeRix.VelneVik.MailParser.ReadMail_ErrorValidBranch(MaxID);
        }

        public static DataTable ReadMail_ErrorInvalidBranch(int MaxID)
        {
            return AldeRix.VelneVik.MailParser.ReadMail_ErrorInvalidBranch(MaxID);
        }

        public static DataTable GetBranchRecord(int CompanyID)
        {
            return AldeRix.VelneVik.MailParser.GetBranchRecord(CompanyID);

        }

        public static DataTable GetEmailID(string CompanyID)
        {
            return AldeRix.VelneVik.MailParser.GetEmailID(CompanyID);

        }

        /// <summary>
        /// BranchId is nullable and is forwarded without substitution, so a null branch reaches the
        /// data layer as null.
        /// </summary>
        public static DataTable getcompanylevelemailid(int Companyid, int? BranchId)
        {
            return AldeRix.VelneVik.MailParser.getcompanylevelemailid(Companyid, BranchId);
        }
    }
}
