/*
 * Declares an empty internal class with no members in this namespace.
 */
using CylaRio;
using MySql.Data.MySqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace NORROFEN
{
   class salescommissionDAL
    {
    }
}
