/*
 * Produces plain numeric bill, receipt-group and receipt numbers with no prefixes. ProcessNumber
 * fetches the next counter from ClsMemberBilling, passing the transaction when it has a
 * connection. It then turns the counter into NewNumber, using NormalFormatstartnumber when the
 * fetched value is 1 or lower but not zero. HeaderInfoType and the tran property must be set
 * before the call, and the counter field is shared by counter and the interface's
 * iNextGeneratedNumber.
 */
using System;
using MySql.Data.MySqlClient;
using System.Text;
using Microsoft.ApplicationBlocks.Data;
using System.Data;

namespace PRITANIX
{
    public class ClsNormalBill_Format : IClsBillPayment_Format
    {
        #region Variables
        int iNormalFormatstartnumber = 0;
        int iNextGeneratedNumber = 0;
        string strMonth = "";
        string strTenantPrefix = "";
        string strTypePrefix = "";
        string strYear = "";
        string strNewNumber = "";
        string strNewNumberWithMonth = "";
        string strheadertype;
        /// <summary>
        /// Starts as null, unlike the extended format, until SettingsForNumberingSystem or the
        /// interface property assigns it.
        /// </summary>
        DataTable dtNumberingSystemSetting;

        string strPurchaseDate = "";

        //For Transaction
        MySqlTransaction _tran = null;
        #endregion

        MySqlTransaction IClsBillPayment_Format.tran
        {
            set { _tran = value; }
            get { return _tran; }
        }

        /// <summary>
        /// Needs a non-null header type and transaction object, and at least one result row whose
        /// first column converts to int. An unrecognised type keeps the stored counter.
        /// </summary>
        public void ProcessNumber(MySqlParameter[] param)
        {
            DataTable dt = new DataTable();
            switch (strheadertype.ToLower())
            {
                case "bill":
                    // When a connection is present, the transaction overload of the same
                    // ClsMemberBilling method is used.
                    if (_tran.Connection == null)
                    {
                        dt = ClsMemberBilling.GetNextNumberForBillsandPayment(param);

                    }
                    else
                    {
                        dt = ClsMemberBilling.GetNextNumberForBillsandPayment(_tran, param);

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
                        dt = ClsMemberBilling.GetNextNumberForReceiptMaster(_tran, param);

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
                        dt = ClsMemberBilling.GetNextNumberForReceiptLinkMaster(_tran, param);

                    }
                    iNextGeneratedNumber = Convert.ToInt32(dt.Rows[0][0]);
                    break;
            }


            StringBuilder strnewnumber = new StringBuilder();
            StringBuilder strnewnumbermonth = new StringBuilder();

            // Zero leaves NewNumber empty, and a value above 1 is used as it is. Otherwise a
            // non-zero start number replaces the value and is also written back to the counter.
            // Example: fetched 1 with start 1001 gives NewNumber 1001 and counter 1001, while
            // fetched 57 gives 57.
            if (iNextGeneratedNumber != 0)
            {
                if (iNextGeneratedNumber > 1)
                {
                    strnewnumber.Append(iNextGeneratedNumber);
                }
                else
                {
                    if (iNormalFormatstartnumber != 0)
                    {
                        iNextGeneratedNumber = iNormalFormatstartnumber;
                        strnewnumber.Append(iNormalFormatstartnumber);
                    }
                    else
                    {
                        strnewnumber.Append(iNextGeneratedNumber);
                    }
                }
            }

            strNewNumber = strnewnumber.ToString();
            // NewNumberWithMonth ignores Month and the fetched counter and always holds the start
            // number, so it reads 0 when none was set. In both examples above it is 1001.
            strNewNumberWithMonth = strnewnumbermonth.Append(iNormalFormatstartnumber).ToString();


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
        public string PurchaseDate
        {
            set { strPurchaseDate = value; }
            get { return strPurchaseDate; }
        }
    }
}
