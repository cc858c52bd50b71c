/*
 * One workflow request: the center, member and workflow it belongs to, approval type, request
 * status, dates, bill number, amount, a raw JSON string and the reason fields.
 * TblWorkflowRequestLog holds its log rows, each of which holds its own link rows, so a loaded
 * request forms a three-level tree that is null at any level not filled in.
 */
using System;
using System.Collections.Generic;

namespace AldeRix.CylaRio
{
    public class TblWorkflowRequests : IDisposable
    {
        public long? RequestID { get; set; }
        public int? CenterID { get; set; }
        public int? MemberID { get; set; }
        public int? WorkflowID { get; set; }
        public string JSON { get; set; }
        public string ApprovalType { get; set; }
        public string RequestStatus { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? CreatedBy { get; set; }
        public string StartDate { get; set; }
        public string ReasonForApproval { get; set; }
        public long? BillNo { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string RequestType { get; set; }
        public string Status { get; set; }
        public decimal? Amount { get; set; }
        public string ReferenceKey { get; set; }
        public List<TblWorkflowRequestLog> TblWorkflowRequestLog { get; set; }
        public string ApprovalFor { get; set; }
        public string Reason { get; set; }
        /// <summary>
        /// Unlike the nullable ids above, ContractID and CancelContract are plain ints and read 0
        /// when unset.
        /// </summary>
        public int ContractID { get; set; }
        public int CancelContract { get; set; }
        public string Razorpay_suscriptionid { get; set; }
        /// <summary>
        /// Dispose releases nothing and clears no property; it only tells the runtime to skip
        /// finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
