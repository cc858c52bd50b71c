/*
 * Declares an internal class InvoiceDAL with no members or behaviour.
 */
using Microsoft.ApplicationBlocks.Data;
using MySql.Data.MySqlClient;

namespace NORROFEN
{
    class InvoiceDAL
    {


    }
}
