using MySql.Data.MySqlClient;
using System.Data;

namespace QuavoLin
{
    internal interface IClsBillPayment_Format
    {
        string TypePrefix { get; set; }
        string TenantPrefix { get; set; }
        string Month { get; set; }
        string Year { get; set; }
        string PurchaseDate { get; set; }
        int NormalFormatstartnumber { get; set; }
        int iNextGeneratedNumber { get; set; }
        /// <summary>
        /// Write-only: callers pass the header type in, but the interface exposes no getter for it.
        /// </summary>
        string HeaderInfoType { set; }

        DataTable SettingoforNumberingFormat { get; set; }

        /// <summary>
        /// These two have only getters; their values come from the implementation, not from the
        /// caller.
        /// </summary>
        string NewNumber { get; }
        string NewNumberWithMonth { get; }

        void ProcessNumber(MySqlParameter[] param);

        /// <summary>
        /// Settable so the caller can supply a transaction; the interface itself neither opens nor
        /// commits one.
        /// </summary>
        MySqlTransaction tran { get; set; }
    }
}
