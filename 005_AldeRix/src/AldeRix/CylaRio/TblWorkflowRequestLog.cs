/*
 * One log row of a workflow request: tenant, member, request type, full and short links, validity
 * dates, status and a repeat count. All value fields are nullable, so unset columns stay null
 * rather than 0, and each row carries its own list of link rows.
 */
using System;
using System.Collections.Generic;
namespace AldeRix.CylaRio
{
    public class TblWorkflowRequestLog
    {
        public long? Id { get; set; }
        public int? Tenantid { get; set; }
        public long? MemberID { get; set; }
        public string RequestType { get; set; }
        public string ActualLink { get; set; }
        public string ShortLink { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// RequestID is int? here while TblWorkflowRequests and the link rows use long?, so copying
        /// from them needs an explicit cast.
        /// </summary>
        public int? RequestID { get; set; }
        public string MobileNo { get; set; }
        public short? RequestCount { get; set; }
        public List<TblWorkflowRequestLog_Link> TblWorkflowRequestLog_Link { get; set; }
    }
}
