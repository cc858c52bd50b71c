/// <summary>
/// Summary description for ClsPaymentData
/// </summary>


namespace AldeRix.CylaRio
{
    #region ClsPaymentDataOrg

    /// <summary>
    /// Payment line shape that BillingModel holds as an array next to ClsPaymentData. It lacks
    /// Bipy_TotalAmountPaidInBill and Bipy_PaymentTerminal. Every field is a string.
    /// </summary>
    public class ClsPaymentDataOrg
    {
        public string Bipy_tenantId { get; set; }
        public string Bipy_BillNo { get; set; }
        public string Bipy_AmountPaid { get; set; }
      
        public string Bipy_PaymentType { get; set; }
        public string Bipy_bankName { get; set; }
        public string Bipy_branchName { get; set; }

        public string Bipy_CreditCardType { get; set; }
        /// <summary>
        /// Held as a string, so leading zeros and any separators are kept as given.
        /// </summary>
        public string Bipy_CreaditCardNo { get; set; }

        public string Bipy_AuthenticNo { get; set; }
        public string Bipy_issueBank { get; set; }
        public string Bipy_Createdby { get; set; }
        /// <summary>
        /// A string; strcreateddate at the end is a second, independent created-date string.
        /// </summary>
        public string Bipy_CreatedDate { get; set; }
        public string Bipy_ChequeDate { get; set; }
        public string Bipy_ChequeNo { get; set; }

        public string Bipy_ChequeStatus { get; set; }
        public string Bipy_BillComments { get; set; }

        /// <summary>
        /// Bipy_col1 to Bipy_col25 are untyped string slots; this type gives them no meaning, so
        /// their content is whatever callers assign.
        /// </summary>
        public string Bipy_col1 { get; set; }
        public string Bipy_col2 { get; set; }
        public string Bipy_col3 { get; set; }
        public string Bipy_col4 { get; set; }
        public string Bipy_col5 { get; set; }
        public string Bipy_col6 { get; set; }
        public string Bipy_col7 { get; set; }
        public string Bipy_col8 { get; set; }
        public string Bipy_col9 { get; set; }
        public string Bipy_col10 { get; set; }

        public string Bipy_col11 { get; set; }
        public string Bipy_col12 { get; set; }
        public string Bipy_col13 { get; set; }
        public string Bipy_col14 { get; set; }
        public string Bipy_col15 { get; set; }
        public string Bipy_col16 { get; set; }
        public string Bipy_col17 { get; set; }
        public string Bipy_col18 { get; set; }
        public string Bipy_col19 { get; set; }
        public string Bipy_col20 { get; set; }
        public string Bipy_col21 { get; set; }
        public string Bipy_col22 { get; set; }
        public string Bipy_col23 { get; set; }
        public string Bipy_col24 { get; set; }
        public string Bipy_col25 { get; set; }

        /// <summary>
        /// Independent of Bipy_CreatedDate; setting one does not change the other.
        /// </summary>
        public string strcreateddate { get; set; }
    }
    #endregion
}
