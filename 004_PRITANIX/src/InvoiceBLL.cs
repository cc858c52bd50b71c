/*
 * Declares InvoiceBLL as an empty public class in PRITANIX.
 */
using NORROFEN;
using MySql.Data.MySqlClient;


namespace PRITANIX
{
    public class InvoiceBLL
    {

    }
}
