/*
 * Describes a stock group as auto-properties: ids, a name, query text, a where clause, a JSON form
 * of the query, a maximum stock value, creator data and a mode string.
 */
using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// Summary description for StockGroup
    /// </summary>
    public class StockGroup
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int CenterID { get; set; }
        public string Query { get; set; }
        public string WhereClause { get; set; }
        public string QueryJson { get; set; }
        public int MaxStockValue { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Mode { get; set; }
    }
}
