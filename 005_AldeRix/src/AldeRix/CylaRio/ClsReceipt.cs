/*
 * Receipt record with typed ids, a decimal balance, DateTime stamps, nullable ints and 25 generic
 * string columns. Value-typed fields read as 0, false or DateTime.MinValue when never set. The
 * nullable ints are the only numbers that can stay null. No member has logic.
 */
using System;

namespace AldeRix.CylaRio
{
    public class ClsReceipt
    {

        public int Bire_ReceiptId { get; set; }
        public int Bire_TenantId { get; set; }
        public int Bire_BillNo { get; set; }
        public string Bire_Notes { get; set; }
        public string Bire_Comments { get; set; }
        /// <summary>
        /// Decimal, so it reads 0 rather than null when not set.
        /// </summary>
        public decimal Bire_Balance { get; set; }
        /// <summary>
        /// Bire_CreatedDate and Bire_ReceiptDate are DateTime and read as DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime Bire_CreatedDate { get; set; }
        public int Bire_CreatedBy { get; set; }
        public DateTime Bire_ReceiptDate { get; set; }


        /// <summary>
        /// Columns 1 to 7 are named in lowercase and 8 to 25 in uppercase; case-sensitive name
        /// matching must use each spelling as written.
        /// </summary>
        public string bire_col1 { get; set; }
        public string bire_col2 { get; set; }
        public string bire_col3 { get; set; }
        public string bire_col4 { get; set; }
        public string bire_col5 { get; set; }
        public string bire_col6 { get; set; }
        public string bire_col7 { get; set; }
        public string BIRE_Col8 { get; set; }
        public string BIRE_Col9 { get; set; }
        public string BIRE_Col10 { get; set; }
        public string BIRE_Col11 { get; set; }
        public string BIRE_Col12 { get; set; }
        public string BIRE_Col13 { get; set; }
        public string BIRE_Col14 { get; set; }
        public string BIRE_Col15 { get; set; }
        public string BIRE_Col16 { get; set; }
        public string BIRE_Col17 { get; set; }
        public string BIRE_Col18 { get; set; }
        public string BIRE_Col19 { get; set; }
        public string BIRE_Col20 { get; set; }
        public string BIRE_Col21 { get; set; }
        public string BIRE_Col22 { get; set; }
        public string BIRE_Col23 { get; set; }
        public string BIRE_Col24 { get; set; }
        public string BIRE_Col25 { get; set; }
        public int GroupMembershipID { get; set; }
        public int BIRE_COPYID { get; set; }

        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public bool IsPaymentDeduct { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from 0.
        /// </summary>
        public int? SmsEmail_RenewBy { get; set; }

        /// <summary>
        /// PHASE-III : OFFLINE BILLING
        /// </summary>
        public int? Bire_OfflineId { get; set; }

    }
}
