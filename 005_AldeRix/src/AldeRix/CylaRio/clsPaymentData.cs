/// <summary>
/// Summary description for ClsPaymentData
/// </summary>


namespace AldeRix.CylaRio
{
    #region ClsPaymentData

    /// <summary>
    /// Payment line that BillingModel holds as an array. Beyond ClsPaymentDataOrg it adds
    /// Bipy_TotalAmountPaidInBill and Bipy_PaymentTerminal. Every field is a string, so amounts and
    /// dates must be parsed by the reader.
    /// </summary>
    public class ClsPaymentData
    {

        public string Bipy_tenantId { get; set; }
        public string Bipy_BillNo { get; set; }
        /// <summary>
        /// The line amount and the bill total below are both strings; nothing here checks that line
        /// amounts add up to the total.
        /// </summary>
        public string Bipy_AmountPaid { get; set; }
        public string Bipy_TotalAmountPaidInBill { get; set; }
        public string Bipy_PaymentType { get; set; }
        public string Bipy_bankName { get; set; }
        public string Bipy_branchName { get; set; }

        public string Bipy_CreditCardType { get; set; }
        /// <summary>
        /// A string, so leading zeros and formatting are kept as given.
        /// </summary>
        public string Bipy_CreaditCardNo { get; set; }

        public string Bipy_AuthenticNo { get; set; }
        public string Bipy_issueBank { get; set; }
        public string Bipy_Createdby { get; set; }
        public string Bipy_CreatedDate { get; set; }
        /// <summary>
        /// Cheque date and number are unparsed strings that stay null when not set.
        /// </summary>
        public string Bipy_ChequeDate { get; set; }
        public string Bipy_ChequeNo { get; set; }

        public string Bipy_ChequeStatus { get; set; }
        public string Bipy_BillComments { get; set; }

        /// <summary>
        /// Bipy_col1 to Bipy_col25 are untyped string slots with no meaning given in this type.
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

        public string strcreateddate { get; set; }
        /// <summary>
        /// Present only here, not on ClsPaymentDataOrg.
        /// </summary>
        public string Bipy_PaymentTerminal { get; set; }
    }
    #endregion
}
