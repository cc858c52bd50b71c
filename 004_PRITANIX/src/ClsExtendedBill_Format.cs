/*
 * Builds bill, receipt-group and receipt numbers in a prefixed format. The caller first sets
 * HeaderInfoType, the transaction through the interface's tran property, and any prefixes, year
 * and month. ProcessNumber then fetches the next counter from the database and writes NewNumber
 * and NewNumberWithMonth. NewNumber joins the non-empty type prefix, tenant prefix, shortened
 * year, month and counter with slashes, while NewNumberWithMonth keeps only the month and counter.
 * The counter field is shared by counter and the interface's iNextGeneratedNumber, so a value set
 * through either is kept when the header type matches no case.
 */
using System;
using MySql.Data.MySqlClient;
using System.Text;
using System.Data;
using Microsoft.ApplicationBlocks.Data;


namespace PRITANIX
{
    public class ClsExtendedBill_Format : IClsBillPayment_Format
    {
        int iNormalFormatstartnumber = 0;
        int iNextGeneratedNumber = 0;
        int iNextGeneratedNumberWithMonth = 0;
        string strMonth = "";
        string strTenantPrefix = "";
        string strTypePrefix = "";
        string strYear = "";
        string strNewNumber = "";
        string strNewNumberWithMonth = "";
        string strheadertype;
        DataTable dtNumberingSystemSetting = new DataTable();
        string strPurchaseDate = "";
        /// <summary>
        /// Set through the interface's tran property; ProcessNumber reads its Connection without a
        /// null check, so it must be assigned before that call.
        /// </summary>
        MySqlTransaction _tran = null;


        /// <summary>
        /// A null header type throws on ToLower, and the lookup must return at least one row whose
        /// first column converts to int. Matching ignores case, and any type other than bill,
        /// receiptgroup or receipt skips the lookup and formats the stored counter.
        /// </summary>
        public void ProcessNumber(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            switch (strheadertype.ToLower())
            {
                case "bill":
                    // A transaction with no connection uses the standalone ClsMemberBilling
                    // lookup; otherwise the named query runs through SqlHelper on _tran.
                    if (_tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForBillsandPayment(param);

                    }
                    else
                    {
                        dt = SqlHelper.ExecuteDataset(_tran, "GetNextNumberForBills", param).Tables[0];
                    }

                    iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;
                case "receiptgroup":
                    if (_tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptMaster(param);

                    }
                    else
                    {
                        dt = SqlHelper.ExecuteDataset(_tran, "GetNextNumberForPayments", param).Tables[0];
                    }
                    iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;
                case "receipt":
                    if (_tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForReceiptLinkMaster(param);

                    }
                    else
                    {
                        dt = SqlHelper.ExecuteDataset(_tran, "GetNextNumberForReceiptLink", param).Tables[0];
                    }


                    iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;
            }


            // The first builder collects the full number and the second only the month and
            // counter. Example: TypePrefix INV, TenantPrefix T1, Year 2023-2024, Month 04 and
            // counter 15 give INV/T1/2023-24/04/15 and 04/15.
            StringBuilder strnewnumber = new StringBuilder();
            StringBuilder strnewnumbermonth = new StringBuilder();
            if (!string.IsNullOrEmpty(TypePrefix))
            {
                strnewnumber.Append(TypePrefix + "/");
            }
            if (!string.IsNullOrEmpty(TenantPrefix))
            {
                strnewnumber.Append(TenantPrefix + "/");
            }
            if (!string.IsNullOrEmpty(Year))
            {
                // A year longer than four characters is cut as a range and must be at least nine
                // characters long. For example, 2023-2024 keeps 2023- plus the last two digits,
                // giving 2023-24. A length from five to eight throws ArgumentOutOfRangeException
                // on the second Substring.
                if (Year.Length > 4)
                {
                    strnewnumber.Append(Year.Substring(0, 5) + Year.Substring(7, 2) + "/");
                }
                else
                {
                    strnewnumber.Append(Year + "/");
                }


            }
            if (!string.IsNullOrEmpty(Month))
            {
                strnewnumber.Append(Month + "/");
                strnewnumbermonth.Append(Month + "/");
            }
            // A zero counter is left out, so with any prefix set NewNumber ends in a slash, for
            // example INV/, and with nothing set both results are empty.
            if (iNextGeneratedNumber != 0)
            {
                strnewnumber.Append(iNextGeneratedNumber);
                strnewnumbermonth.Append(iNextGeneratedNumber);
            }

            strNewNumber = strnewnumber.ToString();
            strNewNumberWithMonth = strnewnumbermonth.ToString();
        }

        public string HeaderInfoType
        {

            set { strheadertype = value; }
        }

        public string NewNumber
        {
            get { return strNewNumber; }
        }
        public string NewNumberWithMonth
        {
            get { return strNewNumberWithMonth; }
        }
        public int counter
        {
            set { iNextGeneratedNumber = value; }
            get { return iNextGeneratedNumber; }
        }
        public string Month
        {
            set { strMonth = value; }
            get { return strMonth; }
        }
        public string TenantPrefix
        {
            set { strTenantPrefix = value; }
            get { return strTenantPrefix; }
        }
        public string TypePrefix
        {
            set { strTypePrefix = value; }
            get { return strTypePrefix; }
        }
        public string Year
        {
            set { strYear = value; }
            get { return strYear; }
        }

        public int NormalFormatstartnumber
        {
            set { iNormalFormatstartnumber = value; }
            get { return iNormalFormatstartnumber; }
        }
        public string PurchaseDate
        {
            set { strPurchaseDate = value; }
            get { return strPurchaseDate; }
        }

        /// <summary>
        /// Defaults to an empty DataTable rather than null, and the interface's
        /// SettingoforNumberingFormat reads and writes through this property.
        /// </summary>
        public DataTable SettingsForNumberingSystem
        {
            set { dtNumberingSystemSetting = value; }
            get { return dtNumberingSystemSetting; }
        }
        int IClsBillPayment_Format.iNextGeneratedNumber
        {
            set { iNextGeneratedNumber = value; }
            get { return iNextGeneratedNumber; }
        }
        DataTable IClsBillPayment_Format.SettingoforNumberingFormat
        {
            set { SettingsForNumberingSystem = value; }
            get { return SettingsForNumberingSystem; }
        }
        MySqlTransaction IClsBillPayment_Format.tran
        {
            set { _tran = value; }
            get { return _tran; }
        }
    }
}
