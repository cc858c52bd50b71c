/*
 * One link row under a workflow request log, repeating the request's center, member, workflow,
 * approval, bill, amount and status fields and adding its own ids, RequestLogID back to the log
 * row, and receipt number and amount. Every value field is nullable.
 */
using System;

namespace AldeRix.CylaRio
{
    public class TblWorkflowRequestLog_Link
    {
        public long? RequestLogLinkID { get; set; }
        public string strRequestLogLinkIDs { get; set; }
        public int? CenterID { get; set; }
        /// <summary>
        /// MemberID is int? here but long? on TblWorkflowRequestLog, so copying from the log row
        /// needs an explicit cast.
        /// </summary>
        public int? MemberID { get; set; }
        public int? WorkflowID { get; set; }
        public string JSON { get; set; }
        public string ApprovalType { get; set; }
        public string RequestStatus { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? CreatedBy { get; set; }
        /// <summary>
        /// StartDate is a string while ApprovalDate, CreatedDate and ExpiryDate are DateTime?, so
        /// comparing dates with it needs parsing first.
        /// </summary>
        public string StartDate { get; set; }
        public string ReasonForApproval { get; set; }
        public long? BillNo { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string RequestType { get; set; }
        public string Status { get; set; }
        public decimal? Amount { get; set; }
        public string ReferenceKey { get; set; }
        public long? RequestID { get; set; }
        public long? RequestLogID { get; set; }
        public long? ReceiptNo { get; set; }
        public decimal? ReceiptAmount { get; set; }
    }
}
