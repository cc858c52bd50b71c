/*
 * Records one stock adjustment as auto-properties: ids, the mode, stock counts before, during and
 * after, a comment and reason, creator data, a sequence number and lot and barcode strings.
 */
using System;

namespace AldeRix.CylaRio
{
    /// <summary>
    /// StockAdjustment
    /// </summary>
    public class StockAdjustment
    {
        public int SrlNo { get; set; }
        public int ID { get; set; }
        public int CenterID { get; set; }
        public string AdjustMode { get; set; }
        /// <summary>
        /// The three counts are separate ints; nothing here computes AfterAdjust from the other
        /// two.
        /// </summary>
        public int BeforeAdjust { get; set; }
        public int AdjustStock { get; set; }
        public int AfterAdjust { get; set; }
        public string Comment { get; set; }
        public string Reason { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedDate { get; set; }
        public int StockSeqNo { get; set; }

        public string LotNo { get; set; }
        public string BarcodeNo { get; set; }
    }
}
