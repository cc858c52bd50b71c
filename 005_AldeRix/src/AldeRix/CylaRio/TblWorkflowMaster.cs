/*
 * Defines a workflow rule and its approvers as auto-properties. TblWorkflowMaster holds the rule:
 * attribute, value range or fixed value, approval type, order, state and audit fields. Its
 * TblWorkflowMasterLinking list holds approver rows, each carrying its own WorkflowID. Almost
 * every value is nullable, and the list is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace AldeRix.CylaRio
{
    public class TblWorkflowMaster
    {
        public Nullable<int> WorkflowID { get; set; }

        public Nullable<int> CenterID { get; set; }

        public string Name { get; set; }

        public string AttributeName { get; set; }

        /// <summary>
        /// MinValue and MaxValue are nullable decimals, so either bound can be missing. FixedValue
        /// is a separate string.
        /// </summary>
        public Nullable<decimal> MinValue { get; set; }

        public Nullable<decimal> MaxValue { get; set; }

        public string FixedValue { get; set; }

        public string ApprovalType { get; set; }

        /// <summary>
        /// A nullable short, like Seq in each linking row.
        /// </summary>
        public Nullable<short> Seq { get; set; }

        public Nullable<bool> Active { get; set; }

        public Nullable<System.DateTime> CreatedDate { get; set; }

        public Nullable<int> CreatedBy { get; set; }

        public Nullable<System.DateTime> UpdatedDate { get; set; }

        public Nullable<int> UpdatedBy { get; set; }

        public string ModuleName { get; set; }

        public string ValueType { get; set; }

        /// <summary>
        /// Null until assigned; code adding approvers must create the list first.
        /// </summary>
        public List<TblWorkflowMasterLinking> TblWorkflowMasterLinking { get; set; }
    }

    /// <summary>
    /// Each row names an approver by id, with a sequence, an active flag and display strings for
    /// the name and photo.
    /// </summary>
    public class TblWorkflowMasterLinking
    {
        public Nullable<long> ID { get; set; }

        /// <summary>
        /// This class does not check that it matches the WorkflowID of the master whose list holds
        /// the row.
        /// </summary>
        public Nullable<int> WorkflowID { get; set; }

        public Nullable<int> ApprovedBy { get; set; }

        public Nullable<short> Seq { get; set; }

        public Nullable<bool> Active { get; set; }

        public string UserName { get; set; }

        public string Photo { get; set; }
    }
}
