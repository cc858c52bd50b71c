/*
 * Declares an empty internal class, visible only within its own assembly.
 */
namespace CylaRio
{
    class StockManagement
    {
    }
}
