/*
 * Declares what a bill-payment number formatter exposes: prefix, month, year and date inputs, a
 * settings table, a MySQL transaction, a ProcessNumber call that takes MySQL parameters, and
 * read-only new-number results.
 */
using System.Data;
using System.Web;

namespace PRITANIX {
    interface IClsBillPayment_Format {
       string TypePrefix { get; set; }
       string TenantPrefix { get; set; }
       string Month { get; set; }
       string Year { get; set; }
       string PurchaseDate { get; set; }
       int NormalFormatstartnumber { get; set; }
       int iNextGeneratedNumber { get; set; }

       /// <summary>
       /// Write-only, so callers can set this value but cannot read it back through the interface.
       /// </summary>
       string HeaderInfoType { set; }
        string NewNumber { get;  }
         string NewNumberWithMonth { get;  }

        void ProcessNumber(MySql.Data.MySqlClient.MySqlParameter[] param);
        DataTable SettingoforNumberingFormat { get; set; }
       MySql.Data.MySqlClient.MySqlTransaction tran { get; set; }


        
    }
}
