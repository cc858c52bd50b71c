/*
 * Business layer for approval workflows, covering workflow definitions, their approver links,
 * requests, request logs and log links. Most methods copy an entity's properties into MySQL
 * parameters and hand them to WorkflowDAL, returning its result unchanged; the write methods run
 * on a MySqlTransaction the caller supplies. The _Validate methods are separate from the writes
 * and nothing here calls them, so a caller wanting the checks runs them first and treats an empty
 * string as success. FunGetElligibleWorkflow picks the workflow whose configured ranges a billing
 * or refund falls into. bindworkflowapprovalsBLL loads pending approvals and renders them as an
 * HTML table through bindworkflowapprovalhtml.
 */
using System;
using System.Data;
using System.Net;
using AldeRix.CylaRio;
using AldeRix.VelneVik;
using MySql.Data.MySqlClient;
using System.Text;


namespace AldeRix.QuavoLin
{
    /// <summary>
    /// Holds only static methods and no fields, so every call builds its own parameter array; calls
    /// share nothing but the DAL and any transaction the caller passes in.
    /// </summary>
    public class WorkflowBLL
    {
        #region WorkflowMaster
        /// <summary>
        /// Copies the twelve creation fields of a workflow definition into named parameters on the
        /// caller's transaction and returns the integer from WorkflowDAL.InsertWorkflowMaster.
        /// WorkflowID, UpdatedDate and UpdatedBy are not sent.
        /// </summary>
        public static int InsertWorkflowMaster(MySqlTransaction tran, TblWorkflowMaster objTblWorkflowMaster)
        {
            int intValue = 0;
            try
            {
                // Properties are passed as they are, with no DBNull conversion, unlike
                // InsertWorkflowrequest further down; parameter names must match the ones the
                // DAL's command uses.
                MySqlParameter[] parms = 
                {
                    new MySqlParameter("@CenterID", objTblWorkflowMaster.CenterID),
                    new MySqlParameter("@Name", objTblWorkflowMaster.Name),
                    new MySqlParameter("@AttributeName", objTblWorkflowMaster.AttributeName),
                    new MySqlParameter("@ModuleName", objTblWorkflowMaster.ModuleName), 
                    new MySqlParameter("@ValueType", objTblWorkflowMaster.ValueType), 
                    new MySqlParameter("@MinValue", objTblWorkflowMaster.MinValue), 
                    new MySqlParameter("@MaxValue", objTblWorkflowMaster.MaxValue), 
                    new MySqlParameter("@FixedValue", objTblWorkflowMaster.FixedValue), 
                    new MySqlParameter("@ApprovalType", objTblWorkflowMaster.ApprovalType), 
                    new MySqlParameter("@Active", objTblWorkflowMaster.Active),
                    new MySqlParameter("@CreatedDate", objTblWorkflowMaster.CreatedDate),
                    new MySqlParameter("@CreatedBy", objTblWorkflowMaster.CreatedBy),
                };
                intValue = WorkflowDAL.InsertWorkflowMaster(tran, parms);
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace intact; the
                // try block adds no handling of its own, here and in the methods that follow the
                // same shape.
                throw;
            }
            return intValue;
        }

        /// <summary>
        /// Adds one approver entry to a workflow by sending WorkflowID, ApprovedBy, Seq and Active,
        /// and returns the DAL's 64-bit result. No ID is sent, which is what separates it from
        /// InsertUpdateWorkflowMasterLinking.
        /// </summary>
        public static Int64 InsertWorkflowMasterLinking(MySqlTransaction tran, TblWorkflowMasterLinking objTblWorkflowMasterLinking)
        {
            Int64 intValue = 0;
            try
            {
                MySqlParameter[] parms = 
                {
                    new MySqlParameter("@WorkflowID", objTblWorkflowMasterLinking.WorkflowID),
                    new MySqlParameter("@ApprovedBy", objTblWorkflowMasterLinking.ApprovedBy),
                    new MySqlParameter("@Seq", objTblWorkflowMasterLinking.Seq), 
                    new MySqlParameter("@Active", objTblWorkflowMasterLinking.Active)
                };
                intValue = WorkflowDAL.InsertWorkflowMasterLinking(tran, parms);
            }
            catch
            {
                throw;
            }
            return intValue;
        }

        /// <summary>
        /// Sends the same four fields as InsertWorkflowMasterLinking plus the link's existing ID,
        /// on the caller's transaction, and returns the DAL's 64-bit value as is.
        /// InsertUpdateWorkflowMasterLinking_Validate holds the matching checks.
        /// </summary>
        public static Int64 InsertUpdateWorkflowMasterLinking(MySqlTransaction tran, TblWorkflowMasterLinking objTblWorkflowMasterLinking)
        {
            Int64 intValue = 0;
            try
            {
                MySqlParameter[] parms = 
                { 
                    new MySqlParameter("@ID", objTblWorkflowMasterLinking.ID),
                    new MySqlParameter("@WorkflowID", objTblWorkflowMasterLinking.WorkflowID),
                    new MySqlParameter("@ApprovedBy", objTblWorkflowMasterLinking.ApprovedBy),
                    new MySqlParameter("@Seq", objTblWorkflowMasterLinking.Seq), 
                    new MySqlParameter("@Active", objTblWorkflowMasterLinking.Active)
                };
                intValue = WorkflowDAL.InsertUpdateWorkflowMasterLinking(tran, parms);
            }
            catch
            {
                throw;
            }
            return intValue;
        }

        /// <summary>
        /// Collects every problem with a new definition into one string rather than stopping at the
        /// first, so an empty string means valid. Each message ends in a space so they join
        /// cleanly; a definition with no Name and no ApprovalType yields "Name cannot be empty.
        /// Approval type cannot be empty. ". The argument itself must not be null, since its
        /// properties are read directly.
        /// </summary>
        public static string InsertWorkflowMaster_Validate(TblWorkflowMaster objTblWorkflowMaster)
        {
            string strValue = string.Empty;
            try
            {
                // Only a null CenterID fails; zero is not null and passes.
                if (objTblWorkflowMaster.CenterID == null)
                    strValue += "Center id cannot be empty. ";

                if (string.IsNullOrEmpty(objTblWorkflowMaster.Name))
                    strValue += "Name cannot be empty. ";

                // The range fields are required only for some attributes: discount and backdated
                // need MinValue and MaxValue, campaign needs FixedValue, and any other non-empty
                // AttributeName needs neither. The match ignores case under the invariant culture,
                // so "Discount" and "DISCOUNT" both reach the range branch.
                if (string.IsNullOrEmpty(objTblWorkflowMaster.AttributeName))
                {
                    strValue += "Attribute name cannot be empty. ";
                }
                else if (string.Equals(objTblWorkflowMaster.AttributeName, eAttributeName.discount.ToString(), StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(objTblWorkflowMaster.AttributeName, eAttributeName.backdated.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // Example: AttributeName "backdated" with MinValue set and MaxValue null adds
                    // only "Max value cannot be empty. ".
                    if (objTblWorkflowMaster.MinValue == null)
                        strValue += "Min value cannot be empty. ";

                    if (objTblWorkflowMaster.MaxValue == null)
                        strValue += "Max value cannot be empty. ";
                }
                else if (string.Equals(objTblWorkflowMaster.AttributeName, eAttributeName.campaign.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // FixedValue is the only campaign input checked; an empty string fails the
                    // same way as null.
                    if (string.IsNullOrEmpty(objTblWorkflowMaster.FixedValue))
                        strValue += "Select at least one campaign. ";
                }

                // ApprovalType is checked for every attribute after the attribute-specific checks,
                // so its message, when present, is the last one.
                if (string.IsNullOrEmpty(objTblWorkflowMaster.ApprovalType))
                    strValue += "Approval type cannot be empty. ";
            }
            catch
            {
                throw;
            }
            return strValue;
        }

        /// <summary>
        /// Checks a link that may already exist: WorkflowID, ApprovedBy and Seq must be non-null,
        /// with no range or existence check. The last message has no trailing space because nothing
        /// follows it; with all three missing the result is "Workflow id cannot be empty. Select
        /// approver. Sequence is not valid."
        /// </summary>
        public static string InsertUpdateWorkflowMasterLinking_Validate(TblWorkflowMasterLinking objTblWorkflowMasterLinking)
        {
            string strValue = string.Empty;
            try
            {
                if (objTblWorkflowMasterLinking.WorkflowID == null)
                    strValue += "Workflow id cannot be empty. ";

                if (objTblWorkflowMasterLinking.ApprovedBy == null)
                    strValue += "Select approver. ";

                if (objTblWorkflowMasterLinking.Seq == null)
                    strValue += "Sequence is not valid.";
            }
            catch
            {
                throw;
            }
            return strValue;
        }

        /// <summary>
        /// Sends only the workflow ID to WorkflowDAL.SetInactiveWorkflowMasterLinking on the
        /// caller's transaction and returns the DAL's integer unchanged.
        /// </summary>
        public static int SetInactiveWorkflowMasterLinking(MySqlTransaction tran, int WorkflowID)
        {
            int intValue = 0;
            try
            {
                MySqlParameter[] parms = 
                {
                    new MySqlParameter("@WorkflowID", WorkflowID)
                };
                intValue = WorkflowDAL.SetInactiveWorkflowMasterLinking(tran, parms);
            }
            catch
            {
                throw;
            }
            return intValue;
        }

        /// <summary>
        /// Requires only ApprovedBy and Seq, so a link with no WorkflowID passes here although it
        /// fails InsertUpdateWorkflowMasterLinking_Validate.
        /// </summary>
        public static string InsertWorkflowMasterLinking_Validate(TblWorkflowMasterLinking objTblWorkflowMasterLinking)
        {
            string strValue = string.Empty;
            try
            {
                if (objTblWorkflowMasterLinking.ApprovedBy == null)
                    strValue += "Select approver. ";

                if (objTblWorkflowMasterLinking.Seq == null)
                    strValue += "Sequence is not valid.";
            }
            catch
            {
                throw;
            }
            return strValue;
        }

        /// <summary>
        /// Turns the caller's DataTable into MySQL parameters with NORROFEN.Helper.GetParameter and
        /// returns the DataSet from WorkflowDAL.GetPendingApprovals; no columns of the table are
        /// read in this method, so its layout is whatever that helper expects.
        /// </summary>
        public static DataSet GetPendingApprovals(DataTable dt)
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] parms = global::NORROFEN.Helper.GetParameter(dt);
                ds = WorkflowDAL.GetPendingApprovals(parms);
            }
            catch
            {
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Takes the same parameter path as GetPendingApprovals but returns a single DataTable from
        /// WorkflowDAL.GetPendingWFRequestCount; the empty table created first is replaced by the
        /// DAL result.
        /// </summary>
        public static DataTable GetPendingWFRequestCount(DataTable dt)
        {
            DataTable ds = new DataTable();
            try
            {
                MySqlParameter[] parms = global::NORROFEN.Helper.GetParameter(dt);
                ds = WorkflowDAL.GetPendingWFRequestCount(parms);
            }
            catch
            {
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Reads workflow definitions using WorkflowID and CenterID as parameters and returns the
        /// DAL's DataSet; unlike the write methods it takes no transaction.
        /// </summary>
        public static DataSet GetWorkflowMaster(TblWorkflowMaster objTblWorkflowMaster)
        {
            DataSet ds = new DataSet();
            try
            {
                MySqlParameter[] parms = 
                {
                    new MySqlParameter("@WorkflowID", objTblWorkflowMaster.WorkflowID),
                    new MySqlParameter("@CenterID", objTblWorkflowMaster.CenterID),
                };
                ds = WorkflowDAL.GetWorkflowMaster(parms);
            }
            catch
            {
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Update counterpart of InsertWorkflowMaster: WorkflowID identifies the row and the
        /// editable fields go with UpdatedDate and UpdatedBy. CenterID, CreatedDate and CreatedBy
        /// are not passed.
        /// </summary>
        public static int UpdateWorkflowMaster(MySqlTransaction tran, TblWorkflowMaster objTblWorkflowMaster)
        {
            int intValue = 0;
            try
            {
                MySqlParameter[] parms = 
                {
                    new MySqlParameter("@WorkflowID", objTblWorkflowMaster.WorkflowID),
                    new MySqlParameter("@Name", objTblWorkflowMaster.Name),
                    new MySqlParameter("@AttributeName", objTblWorkflowMaster.AttributeName),
                    new MySqlParameter("@ModuleName", objTblWorkflowMaster.ModuleName), 
                    new MySqlParameter("@ValueType", objTblWorkflowMaster.ValueType), 
                    new MySqlParameter("@MinValue", objTblWorkflowMaster.MinValue), 
                    new MySqlParameter("@MaxValue", objTblWorkflowMaster.MaxValue), 
                    new MySqlParameter("@FixedValue", objTblWorkflowMaster.FixedValue), 
                    new MySqlParameter("@ApprovalType", objTblWorkflowMaster.ApprovalType), 
                    new MySqlParameter("@Active", objTblWorkflowMaster.Active),
                    new MySqlParameter("@UpdatedDate", objTblWorkflowMaster.UpdatedDate),
                    new MySqlParameter("@UpdatedBy", objTblWorkflowMaster.UpdatedBy)
                };
                intValue = WorkflowDAL.UpdateWorkflowMaster(tran, parms);
            }
            catch
            {
                throw;
            }
            return intValue;
        }

        /// <summary>
        /// Sends a link's ID with new ApprovedBy, Seq and Active values on the caller's
        /// transaction; WorkflowID is not sent, so the link is addressed by ID alone.
        /// </summary>
        public static Int64 UpdateWorkflowMasterLinking(MySqlTransaction tran, TblWorkflowMasterLinking objTblWorkflowMasterLinking)
        {
            Int64 intValue = 0;
            try
            {
                MySqlParameter[] parms = 
                { 
                    new MySqlParameter("@ID", objTblWorkflowMasterLinking.ID),
                    new MySqlParameter("@ApprovedBy", objTblWorkflowMasterLinking.ApprovedBy),
                    new MySqlParameter("@Seq", objTblWorkflowMasterLinking.Seq), 
                    new MySqlParameter("@Active", objTblWorkflowMasterLinking.Active)
                };
                intValue = WorkflowDAL.UpdateWorkflowMasterLinking(tran, parms);
            }
            catch
            {
                throw;
            }
            return intValue;
        }

        /// <summary>
        /// Same rules as InsertWorkflowMaster_Validate, with WorkflowID checked first so its
        /// message leads. Example: WorkflowID null and AttributeName "campaign" with no FixedValue
        /// yields "Workflow id cannot be empty. Select at least one campaign. ".
        /// </summary>
        public static string UpdateWorkflowMaster_Validate(TblWorkflowMaster objTblWorkflowMaster)
        {
            string strValue = string.Empty;
            try
            {
                if (objTblWorkflowMaster.WorkflowID == null)
                    strValue += "Workflow id cannot be empty. ";

                if (objTblWorkflowMaster.CenterID == null)
                    strValue += "Center id cannot be empty. ";

                if (string.IsNullOrEmpty(objTblWorkflowMaster.Name))
                    strValue += "Name cannot be empty. ";

                if (string.IsNullOrEmpty(objTblWorkflowMaster.AttributeName))
                {
                    strValue += "Attribute name cannot be empty. ";
                }
                else if (string.Equals(objTblWorkflowMaster.AttributeName, eAttributeName.discount.ToString(), StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(objTblWorkflowMaster.AttributeName, eAttributeName.backdated.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (objTblWorkflowMaster.MinValue == null)
                        strValue += "Min value cannot be empty. ";

                    if (objTblWorkflowMaster.MaxValue == null)
                        strValue += "Max value cannot be empty. ";
                }
                else if (string.Equals(objTblWorkflowMaster.AttributeName, eAttributeName.campaign.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    if (string.IsNullOrEmpty(objTblWorkflowMaster.FixedValue))
                        strValue += "Select at least one campaign. ";
                }

                if (string.IsNullOrEmpty(objTblWorkflowMaster.ApprovalType))
                    strValue += "Approval type cannot be empty. ";
            }
            catch
            {
                throw;
            }
            return strValue;
        }

        /// <summary>
        /// Requires the link ID instead of WorkflowID, matching UpdateWorkflowMasterLinking, which
        /// identifies the row by ID.
        /// </summary>
        public static string UpdateWorkflowMasterLinking_Validate(TblWorkflowMasterLinking objTblWorkflowMasterLinking)
        {
            string strValue = string.Empty;
            try
            {
                if (objTblWorkflowMasterLinking.ID == null)
                    strValue += "ID cannot be empty. ";

                if (objTblWorkflowMasterLinking.ApprovedBy == null)
                    strValue += "Select approver. ";

                if (objTblWorkflowMasterLinking.Seq == null)
                    strValue += "Sequence is not valid.";
            }
            catch
            {
                throw;
            }
            return strValue;
        }
        
        /// <summary>
        /// Records one approver's decision on the caller's transaction: request ID, status, reason
        /// text and approval date go to WorkflowDAL.FunApproveWorkflowRequest, and the DataTable it
        /// returns is passed back. The status value is sent as given and not interpreted here.
        /// </summary>
        public static DataTable FunApproveWorkflowRequest(MySqlTransaction tran, long IntPriID, short IntPriStatus, string StrPriReason,
            DateTime DatApprovalDate)
        {
            DataTable dt = new DataTable();
            // The array has a fixed size of four and is filled by position, so adding a parameter
            // means enlarging the array as well.
            MySqlParameter[] parms = new MySqlParameter[4];
            try
            {
                parms[0] = new MySqlParameter("@ID", IntPriID);
                parms[1] = new MySqlParameter("@Status", IntPriStatus);
                parms[2] = new MySqlParameter("@Reason", StrPriReason);
                parms[3] = new MySqlParameter("@ApprovalDate", DatApprovalDate);
                dt = WorkflowDAL.FunApproveWorkflowRequest(tran, parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { parms = null; }
            return dt;
        }
        /// <summary>
        /// Sends request ID, bill number, member ID and approval date to
        /// WorkflowDAL.FunUpdateWorkflowRequest on the caller's transaction and returns its short
        /// result unchanged.
        /// </summary>
        public static short FunUpdateWorkflowRequest(MySqlTransaction tran, long IntPriRequestID, long IntPriBillNO, int MemberID, DateTime ApprovalDate)
        {
            short IntPriableStatus = 0;
            MySqlParameter[] parms = new MySqlParameter[4];
            try
            {
                parms[0] = new MySqlParameter("@RequestID", IntPriRequestID);
                parms[1] = new MySqlParameter("@BillNo", IntPriBillNO);
                parms[2] = new MySqlParameter("@MemberID", MemberID);
                parms[3] = new MySqlParameter("@ApprovalDate", ApprovalDate);
                IntPriableStatus = WorkflowDAL.FunUpdateWorkflowRequest(tran, parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { parms = null; }
            return IntPriableStatus;
        }
        #endregion

        #region "get Workflownames"

        #region FunGetWorkflowList
        /// <summary>
        /// get list of workflows
        /// </summary>
        /// <param name="IntPriCenterID"></param>
        /// <returns> all list</returns>
        private static DataTable FunGetWorkflowList(int IntPriCenterID, string StrPriModuleName)
        {
            // Loads the configured workflow rows for one center and module through
            // NORROFEN.WorkflowDAL. Its only caller here, FunGetElligibleWorkflow, reads
            // AttributeName, MinValue, MaxValue, Name, WorkflowID, ApprovedBy, ApprovedByOrder and
            // ApprovalType from the result, so those columns must be present.
            MySqlParameter[] parms = new MySqlParameter[2];
            try
            {
                parms[0] = new MySqlParameter("@CenterID", IntPriCenterID);
                parms[1] = new MySqlParameter("@ModuleName", StrPriModuleName);
                parms[0].Value = IntPriCenterID;
                parms[1].Value = StrPriModuleName;
                return global::NORROFEN.WorkflowDAL.FunGetWorkflowList(parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { parms = null; }
        }
        #endregion

        #region FunGetElligibleWorkflow
        /// <summary>
        /// check workflows
        /// </summary>
        /// <param name="centerid"></param>
        /// <param name="discount"></param>
        /// <param name="backdays"></param>
        /// <param name="campaignid"></param>
        /// <param name="billamount"></param>
        /// <param name="billduration"></param>
        /// <param name="StrPriModuleNAme"></param>
        /// <returns></returns>
        public static DataTable FunGetElligibleWorkflow(int centerid, string discount, int backdays, int campaignid, decimal billamount, int billduration, string StrPriModuleNAme)
        {
            // Tests each configured rule row against the given values and returns the approver
            // rows of the first workflow a rule matches, plus one combined reason. discount
            // arrives as a string and is parsed with Convert.ToDecimal in each test, so a
            // non-numeric value throws FormatException.
            DataTable dt = new DataTable();
            // A DataView created without a table has Count 0; that zero stands for "no workflow
            // chosen yet", and the first matching rule replaces it with a filtered view.
            DataView dv = new DataView();
            DataTable dtDistinct = new DataTable();
            // One reason string per attribute. Each also acts as a found flag, because a rule is
            // tested only while its reason is still empty, so the first matching row of each
            // attribute wins.
            string discountreason = "";
            string backdatedreason = "";
            string billamountreason = "";
            string billdurationreason = "";
            try
            {
                // An empty list skips the loop and leaves dv empty, so the method returns an empty
                // DataTable with no columns.
                dt = FunGetWorkflowList(centerid, StrPriModuleNAme);
                if (dt.Rows.Count > 0)
                {
                    // The reason column is added to the loaded table so that the distinct copy
                    // made after the loop carries it.
                    dt.Columns.Add("reason");
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Early exits: for module "billing" (any case) once both discount and
                        // backdated have matched, and for "refund" once bill amount and bill
                        // duration have matched. Other modules scan every row.
                        if (!string.IsNullOrEmpty(discountreason) && !string.IsNullOrEmpty(backdatedreason) && StrPriModuleNAme.ToLower() == "billing")
                            break;
                        if (!string.IsNullOrEmpty(billamountreason) && !string.IsNullOrEmpty(billdurationreason) && StrPriModuleNAme.ToLower() == "refund")
                            break;

                        // Discount rule: applies only while discount parses to more than zero, and
                        // the range is inclusive at both ends. Example: discount "15" against a
                        // row with MinValue 10, MaxValue 20 and Name "W1" sets discountreason to
                        // "Discount(15) is between 10 and 20 in Workflow(W1)".
                        if (Convert.ToString(dr["AttributeName"]).ToLower() == "discount" && string.IsNullOrEmpty(discountreason) && Convert.ToDecimal(discount) > 0)
                        {

                            if (Convert.ToDecimal(discount) >= Convert.ToDecimal(dr["MinValue"]) &&
                            Convert.ToDecimal(discount) <= Convert.ToDecimal(dr["MaxValue"]) && Convert.ToDecimal(discount) > 0)
                            {
                                discountreason = string.Format("Discount({0}) is between {1} and {2} in Workflow({3})", discount,
                                Convert.ToDecimal(dr["MinValue"]), Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                // Only the first matching rule of any attribute picks the
                                // workflow. Later matches in other workflows still add reason text
                                // but leave dv alone; for example, if discount matches workflow 7
                                // and backdated then matches workflow 9, the result lists workflow
                                // 7's approvers with both reasons.
                                if (dv.Count == 0)
                                {
                                    dv = new DataView(dt);
                                    // The filter selects every row of the chosen workflow, not
                                    // just the matching rule; the WorkflowID value is inserted as
                                    // text into the filter expression.
                                    dv.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                }
                            }
                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "backdated" && backdays > 0 && string.IsNullOrEmpty(backdatedreason))
                        {
                            // Backdated rule: backdays must be positive, the bounds are converted
                            // to Int32 for the inclusive test, and they are formatted as decimals
                            // in the message.
                            if (backdays >= Convert.ToInt32(dr["MinValue"]) && backdays <= Convert.ToInt32(dr["MaxValue"]))
                            {
                                backdatedreason = string.Format("Backdated days({0}) is between {1} and {2} in Workflow({3})", backdays,
                                Convert.ToDecimal(dr["MinValue"]), Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                if (dv.Count == 0)
                                {
                                    dv = new DataView(dt);
                                    dv.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                }

                            }
                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "campaign")
                        {
                            // Campaign rows are skipped entirely, so a workflow configured only
                            // with campaign rules is never returned by this method.
                            continue;
                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "billamount" && billamount > 0 && string.IsNullOrEmpty(billamountreason))
                        {
                            // Bill amount rule: billamount is a decimal, but its bounds go through
                            // Convert.ToInt32 before the inclusive comparison.
                            if (billamount >= Convert.ToInt32(dr["MinValue"]) && billamount <= Convert.ToInt32(dr["MaxValue"]))
                            {
                                billamountreason = string.Format("Bill amount({0}) is between {1} and {2} in Workflow({3})", billamount,
                                Convert.ToDecimal(dr["MinValue"]), Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                if (dv.Count == 0)
                                {
                                    dv = new DataView(dt);
                                    dv.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                }

                            }
                        }
                        else if (Convert.ToString(dr["AttributeName"]).ToLower() == "billduration" && billduration > 0 && string.IsNullOrEmpty(billdurationreason))
                        {
                            // Bill duration rule, with the same shape as the backdated rule: a
                            // positive duration and inclusive Int32 bounds.
                            if (billduration >= Convert.ToInt32(dr["MinValue"]) && billduration <= Convert.ToInt32(dr["MaxValue"]))
                            {
                                billdurationreason = string.Format("Bill duration({0}) is between {1} and {2} in Workflow({3})", billduration,
                                Convert.ToDecimal(dr["MinValue"]), Convert.ToDecimal(dr["MaxValue"]), Convert.ToString(dr["Name"]));
                                if (dv.Count == 0)
                                {
                                    dv = new DataView(dt);
                                    dv.RowFilter = "WorkflowID=" + Convert.ToString(dr["WorkflowID"]);
                                }

                            }
                        }
                    }
                }
                // Runs only when some rule matched. ToTable(true, ...) keeps the distinct
                // combinations of the five listed columns for the chosen workflow, so rule rows
                // that differ only in other columns collapse into one row per approver entry.
                if (dv.Count > 0)
                {
                    dtDistinct = dv.ToTable(true, "WorkflowID", "ApprovedBy", "ApprovedByOrder", "ApprovalType", "reason");
                    // The combined reason goes on the first row only, as four comma-separated
                    // slots in the fixed order discount, backdated, bill amount, bill duration.
                    // Slots that did not match stay empty, for example "Discount(15) is between 10
                    // and 20 in Workflow(W1),,,".
                    dtDistinct.Rows[0]["reason"] = discountreason + "," + backdatedreason + "," + billamountreason + "," + billdurationreason;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // When nothing matched this is the table created at the start, with no rows and no
            // columns.
            return dtDistinct;
        }
        #endregion

        #region FunGetWorkflowList_Search
        /// <summary>
        /// search workflow list
        /// </summary>
        /// <param name="CenterIDs"></param>
        /// <param name="Active"></param>
        /// <param name="attribute"></param>
        /// <param name="approvaltype"></param>
        /// <param name="modulename"></param>
        /// <returns></returns>
        public static DataTable FunGetWorkflowList_Search(string CenterIDs, string Active, string attribute, string approvaltype, string modulename)
        {
            // Each filter argument equal to "-1" is sent as DBNull; any other value, including an
            // empty string, is passed through as text. These parameter names use a p_ prefix
            // rather than the @ names used elsewhere in this class.
            MySqlParameter[] parms = new MySqlParameter[5];
            try
            {
                parms[0] = new MySqlParameter("p_CenterIDs", CenterIDs != "-1" ? (object)CenterIDs : DBNull.Value);
                parms[1] = new MySqlParameter("p_Active", Active != "-1" ? (object)Active : DBNull.Value);
                parms[2] = new MySqlParameter("p_AttributeName", attribute != "-1" ? (object)attribute : DBNull.Value);
                parms[3] = new MySqlParameter("p_ApprovalType", approvaltype != "-1" ? (object)approvaltype : DBNull.Value);
                parms[4] = new MySqlParameter("p_ModuleName", modulename != "-1" ? (object)modulename : DBNull.Value);

                return WorkflowDAL.FunGetWorkflowList_Search(parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { parms = null; }
        }
        #endregion

        #region FunUpdateSequence
        /// <summary>
        /// update sequences
        /// </summary>
        /// <param name="index"></param>
        /// <param name="WorkflowID"></param>
        /// <param name="modulename"></param>
        /// <param name="IntPriUpdatedBy"></param>
        /// <param name="DatPriUpdatedDate"></param>
        /// <returns></returns>
        public static int FunUpdateSequence(string index, int WorkflowID, string modulename, int IntPriUpdatedBy, DateTime DatPriUpdatedDate)
        {
            // Passes index as the string it receives, together with the workflow ID, module name
            // and update stamp, to WorkflowDAL.FunUpdateSequence and returns its integer; it takes
            // no transaction.
            MySqlParameter[] parms = new MySqlParameter[5];
            try
            {
                parms[0] = new MySqlParameter("@WorkflowID", WorkflowID);
                parms[1] = new MySqlParameter("@index", index);
                parms[2] = new MySqlParameter("@ModuleName", modulename);
                parms[3] = new MySqlParameter("@UpdatedBy", IntPriUpdatedBy);
                parms[4] = new MySqlParameter("@UpdatedDate", DatPriUpdatedDate);
                return WorkflowDAL.FunUpdateSequence(parms);
            }
            catch (Exception)
            {
                throw;
            }
            finally { parms = null; }
        }
        #endregion 

         #region FunGetWorkflowRequestByID
        /// <summary>
        /// GET SPECIFIED WORKFLLOW REQUEST DETAILS
        /// </summary>
        /// <param name="RequestID"></param>
        /// <returns></returns>
        public static DataTable FunGetWorkflowRequestByID(int RequestID)
        {
            // Thin pass-through: the request ID goes to the DAL as a plain int rather than as a
            // parameter array.
            try
            {
                return WorkflowDAL.FunGetWorkflowRequestByID(RequestID);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region InsertWorkflowrequest
        /// <summary>
        /// INSERT WORKFLOW REQUEST
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="TblWorkflowRequest"></param>
        /// <returns></returns>
        public static object InsertWorkflowrequest(MySqlTransaction tran, TblWorkflowRequests TblWorkflowRequest)
        {
            // Builds the insert for a new workflow request on the caller's transaction and returns
            // the DAL's object result unchanged.
            try
            {
                // Optional fields are normalised so an empty string is stored as NULL: string
                // fields go through Convert.ToString and become DBNull when null or empty, and
                // nullable numbers become DBNull when they have no value. Dates pass through
                // Common.ToDateTime only when set, while StartDate is sent in its string form.
                // ReasonForApproval is the exception and becomes "" when missing. ContractID and
                // CancelContract are passed with no null handling.
                MySqlParameter[] parms = 
                {
                    new MySqlParameter("@CenterID",   TblWorkflowRequest.CenterID),
                    new MySqlParameter("@JSON",  !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.JSON)) ?  (object)Convert.ToString(TblWorkflowRequest.JSON) : DBNull.Value),
					new MySqlParameter("@ApprovalType",  !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.ApprovalType)) ?  (object)Convert.ToString(TblWorkflowRequest.ApprovalType) : DBNull.Value),
					new MySqlParameter("@CreatedDate",  TblWorkflowRequest.CreatedDate.HasValue ? (object)Common.ToDateTime(TblWorkflowRequest.CreatedDate) : DBNull.Value),
					new MySqlParameter("@CreatedBy",  !TblWorkflowRequest.CreatedBy .HasValue ? DBNull.Value : (object)TblWorkflowRequest.CreatedBy ),
					new MySqlParameter("@ApprovalFor",  !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.ApprovalFor)) ?  (object)Convert.ToString(TblWorkflowRequest.ApprovalFor) : DBNull.Value),
					new MySqlParameter("@MemberID",  !TblWorkflowRequest.MemberID .HasValue ? DBNull.Value : (object)TblWorkflowRequest.MemberID ),
					new MySqlParameter("@StartDate", !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.StartDate)) ?  (object)Convert.ToString(TblWorkflowRequest.StartDate) : DBNull.Value),
					new MySqlParameter("@ReasonForApproval", string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.ReasonForApproval)) ? "" : Convert.ToString(TblWorkflowRequest.ReasonForApproval)),
					new MySqlParameter("@ExpiryDate", TblWorkflowRequest.ExpiryDate.HasValue ? (object)Common.ToDateTime(TblWorkflowRequest.ExpiryDate) : DBNull.Value),
					new MySqlParameter("@RequestType",  !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.RequestType)) ?  (object)Convert.ToString(TblWorkflowRequest.RequestType) : DBNull.Value),
					new MySqlParameter("@Status",  !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.Status)) ?  (object)Convert.ToString(TblWorkflowRequest.Status) : DBNull.Value), 
					new MySqlParameter("@Amount",  !TblWorkflowRequest.Amount .HasValue ? DBNull.Value : (object)TblWorkflowRequest.Amount ),
					new MySqlParameter("@BillNo",  !TblWorkflowRequest.BillNo .HasValue ? DBNull.Value : (object)TblWorkflowRequest.BillNo ),
					new MySqlParameter("@Reason",  !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.Reason)) ?  (object)Convert.ToString(TblWorkflowRequest.Reason) : DBNull.Value),
                    new MySqlParameter("@RequestStatus",  !string.IsNullOrEmpty(Convert.ToString(TblWorkflowRequest.RequestStatus)) ?  (object)Convert.ToString(TblWorkflowRequest.RequestStatus) : DBNull.Value),
					new MySqlParameter("@ContractId",   TblWorkflowRequest.ContractID),
                    new MySqlParameter("@CancelContract",   TblWorkflowRequest.CancelContract)

                };
                return global::NORROFEN.WorkflowDAL.InsertWorkflowRequest(tran, parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region InsertWorkflowrequestLog
        /// <summary>
        /// INSERT WORKFLOW REQUEST LOG
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="oTblWorkflowRequestLog"></param>
        /// <returns></returns>
        public static object InsertWorkflowrequestLog(MySqlTransaction tran, TblWorkflowRequestLog oTblWorkflowRequestLog)
        {
            // Writes one log row for a request (tenant, member, links, validity window, mobile
            // number, request count) on the caller's transaction. Unlike InsertWorkflowrequest,
            // every property is passed as is with no DBNull conversion, and the DAL's object
            // result is returned.
            try
            {
                MySqlParameter[] parms = 
                {
                    new MySqlParameter("@Tenantid",  oTblWorkflowRequestLog.Tenantid),
                    new MySqlParameter("@MemberID",  oTblWorkflowRequestLog.MemberID),
					new MySqlParameter("@RequestType",  oTblWorkflowRequestLog.RequestType),
					new MySqlParameter("@ActualLink",  oTblWorkflowRequestLog.ActualLink),
					new MySqlParameter("@ShortLink",  oTblWorkflowRequestLog.ShortLink),
					new MySqlParameter("@StartDate",  oTblWorkflowRequestLog.StartDate),
					new MySqlParameter("@ExpiryDate",  oTblWorkflowRequestLog.ExpiryDate),
					new MySqlParameter("@CreatedBy",  oTblWorkflowRequestLog.CreatedBy),
					new MySqlParameter("@CreatedDate",  oTblWorkflowRequestLog.CreatedDate),
					new MySqlParameter("@Status",  oTblWorkflowRequestLog.Status),
					new MySqlParameter("@RequestID",  oTblWorkflowRequestLog.RequestID),
					new MySqlParameter("@MobileNo",  oTblWorkflowRequestLog.MobileNo),
					new MySqlParameter("@RequestCount",  oTblWorkflowRequestLog.RequestCount)
                };
                return global::NORROFEN.WorkflowDAL.InsertWorkflowrequestLog(tran, parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region WorkflowrequestLog_UpdateLinks
        /// <summary>
        /// update workflow request log link
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="oTblWorkflowRequestLog"></param>
        /// <returns></returns>
        public static int WorkflowrequestLog_UpdateLinks(MySqlTransaction tran, TblWorkflowRequestLog oTblWorkflowRequestLog)
        {
            // Changes only ActualLink and ShortLink of the log row identified by Id, on the
            // caller's transaction, and returns the DAL's integer.
            try
            {
                MySqlParameter[] parms = 
                {
					new MySqlParameter("@ActualLink",  oTblWorkflowRequestLog.ActualLink),
					new MySqlParameter("@ShortLink",  oTblWorkflowRequestLog.ShortLink),
					new MySqlParameter("@Id",  oTblWorkflowRequestLog.Id)
                };
                return global::NORROFEN.WorkflowDAL.WorkflowrequestLog_UpdateLinks(tran, parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region InsertWorkflowrequestLog_Link
        /// <summary>
        /// InsertWorkflowrequestLog_Link
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="oTblWorkflowRequestLog_Link"></param>
        /// <returns></returns>
        public static object InsertWorkflowrequestLog_Link(MySqlTransaction tran, TblWorkflowRequestLog_Link oTblWorkflowRequestLog_Link)
        {
            // Inserts a log-link row that copies request data (center, member, workflow, JSON,
            // status, dates, amount) and carries RequestID, RequestLogID and a ReferenceKey, which
            // Get_WorkflowRequestLog_Link accepts as a filter.
            try
            {
                MySqlParameter[] parms = 
                {
					new MySqlParameter("@CenterID",  oTblWorkflowRequestLog_Link.CenterID),
					new MySqlParameter("@MemberID",  oTblWorkflowRequestLog_Link.MemberID),
					new MySqlParameter("@WorkflowID",  oTblWorkflowRequestLog_Link.WorkflowID),
					new MySqlParameter("@JSON",  oTblWorkflowRequestLog_Link.JSON),
					new MySqlParameter("@ApprovalType",  oTblWorkflowRequestLog_Link.ApprovalType),
					new MySqlParameter("@RequestStatus",  oTblWorkflowRequestLog_Link.RequestStatus),
					new MySqlParameter("@ApprovalDate",  oTblWorkflowRequestLog_Link.ApprovalDate),
					new MySqlParameter("@CreatedDate",  oTblWorkflowRequestLog_Link.CreatedDate),
					new MySqlParameter("@CreatedBy",  oTblWorkflowRequestLog_Link.CreatedBy),
					new MySqlParameter("@StartDate",  oTblWorkflowRequestLog_Link.StartDate),
					new MySqlParameter("@ReasonForApproval",  oTblWorkflowRequestLog_Link.ReasonForApproval),
					new MySqlParameter("@BillNo",  oTblWorkflowRequestLog_Link.BillNo),
					new MySqlParameter("@ExpiryDate",  oTblWorkflowRequestLog_Link.ExpiryDate),
					new MySqlParameter("@RequestType",  oTblWorkflowRequestLog_Link.RequestType),
					new MySqlParameter("@Status",  oTblWorkflowRequestLog_Link.Status),
					new MySqlParameter("@Amount",  oTblWorkflowRequestLog_Link.Amount),
					new MySqlParameter("@ReferenceKey",  oTblWorkflowRequestLog_Link.ReferenceKey),
					new MySqlParameter("@RequestID",  oTblWorkflowRequestLog_Link.RequestID),
					new MySqlParameter("@RequestLogID",  oTblWorkflowRequestLog_Link.RequestLogID)
                };
                return WorkflowDAL.InsertWorkflowrequestLog_Link(tran, parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Get_WorkflowRequestLog
        public static DataSet Get_WorkflowRequestLog(TblWorkflowRequestLog oTblWorkflowRequestLog, DateTime? CurrentDate)
        {
            // Seven parameters are built first and their values assigned afterwards by index, so
            // the array order and the assignment order must stay in step. CurrentDate is the only
            // value not taken from the log object.
            DataSet ds = new System.Data.DataSet();
            try
            {
                MySqlParameter[] parms = 
                {                    
                    new MySqlParameter("@ID", SqlDbType.BigInt),
                    new MySqlParameter("@Tenantid", SqlDbType.BigInt),
                    new MySqlParameter("@MemberID", SqlDbType.BigInt), 
                    new MySqlParameter("@RequestID", SqlDbType.BigInt), 
                    new MySqlParameter("@RequestType", MySqlDbType.VarChar, 255), 
                    new MySqlParameter("@CurrentDate", MySqlDbType.DateTime), 
                    new MySqlParameter("@Status", MySqlDbType.VarChar)
                };
                // Whatever the second constructor argument set, each Value is overwritten here, so
                // the values sent are the ones assigned in these lines.
                parms[0].Value = oTblWorkflowRequestLog.Id;
                parms[1].Value = oTblWorkflowRequestLog.Tenantid;
                parms[2].Value = oTblWorkflowRequestLog.MemberID;
                parms[3].Value = oTblWorkflowRequestLog.RequestID;
                parms[4].Value = oTblWorkflowRequestLog.RequestType;
                parms[5].Value = CurrentDate;
                parms[6].Value = oTblWorkflowRequestLog.Status;
                ds = global::NORROFEN.WorkflowDAL.Get_WorkflowRequestLog(parms);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        #endregion

        #region Get_WorkflowRequestLog_Link
        public static DataSet Get_WorkflowRequestLog_Link(TblWorkflowRequestLog_Link oTblWorkflowRequestLog_Link)
        {
            DataSet ds = new System.Data.DataSet();
            try
            {
                // Every parameter uses (object)x ?? DBNull.Value, so a null property is sent as
                // database NULL, while a zero or empty value is still sent as a real value.
                MySqlParameter[] parms = 
                {                    
                    new MySqlParameter("@RequestLogLinkID", (object)oTblWorkflowRequestLog_Link.RequestLogLinkID ?? DBNull.Value),
                    new MySqlParameter("@CenterID", (object)oTblWorkflowRequestLog_Link.CenterID ?? DBNull.Value),
                    new MySqlParameter("@MemberID", (object)oTblWorkflowRequestLog_Link.MemberID ?? DBNull.Value), 
                    new MySqlParameter("@Status", (object)oTblWorkflowRequestLog_Link.Status ?? DBNull.Value), 
                    new MySqlParameter("@ReferenceKey", (object)oTblWorkflowRequestLog_Link.ReferenceKey ?? DBNull.Value),
                    new MySqlParameter("@RequestID", (object)oTblWorkflowRequestLog_Link.RequestID ?? DBNull.Value),
                    new MySqlParameter("@RequestLogID", (object)oTblWorkflowRequestLog_Link.RequestLogID ?? DBNull.Value),
                };
                ds = WorkflowDAL.Get_WorkflowRequestLog_Link(parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        #endregion

        #region WorkflowRequestLog_Link_MapReceiptDetails
        /// <summary>
        /// WorkflowRequestLog_Link_MapReceiptDetails
        /// </summary>
        /// <param name="oTblWorkflowRequestLog_Link"></param>
        /// <returns></returns>
        public static int WorkflowRequestLog_Link_MapReceiptDetails(TblWorkflowRequestLog_Link oTblWorkflowRequestLog_Link)
        {
            // Sends ReceiptNo under the name @ReceiptID, together with ReceiptAmount, for the row
            // given by RequestLogLinkID. It runs without a transaction and returns the DAL's
            // integer.
            try
            {
                MySqlParameter[] parms = 
                {
					new MySqlParameter("@ReceiptID",  oTblWorkflowRequestLog_Link.ReceiptNo),
					new MySqlParameter("@ReceiptAmount",  oTblWorkflowRequestLog_Link.ReceiptAmount),
					new MySqlParameter("@RequestLogLinkID",  oTblWorkflowRequestLog_Link.RequestLogLinkID)
                };
                return WorkflowDAL.WorkflowRequestLog_Link_MapReceiptDetails(parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
         #endregion

        #region WorkflowRequest_UpdateStatus
        /// <summary>
        /// WorkflowRequest_UpdateStatus
        /// </summary>
        /// <param name="oTblWorkflowRequests"></param>
        /// <returns></returns>
        public static int WorkflowRequest_UpdateStatus(TblWorkflowRequests oTblWorkflowRequests)
        {
            // Sends center, request, member and the new Status to
            // WorkflowDAL.WorkflowRequest_UpdateStatus without a transaction; the values are
            // assigned by index after the array is built, so the two lists must stay aligned.
            try
            {
                MySqlParameter[] parms = 
                {
					new MySqlParameter("@CenterID", SqlDbType.BigInt),
                    new MySqlParameter("@RequestID", SqlDbType.BigInt),
                    new MySqlParameter("@MemberID", SqlDbType.Int),
                    new MySqlParameter("@Status", MySqlDbType.VarChar)
                };
                parms[0].Value = oTblWorkflowRequests.CenterID;
                parms[1].Value = oTblWorkflowRequests.RequestID;
                parms[2].Value = oTblWorkflowRequests.MemberID;
                parms[3].Value = oTblWorkflowRequests.Status;
                return WorkflowDAL.WorkflowRequest_UpdateStatus(parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
         #endregion

        #region WorkflowRequestLog_Link_UpdateStatus
        /// <summary>
        /// WorkflowRequestLog_Link_UpdateStatus
        /// </summary>
        /// <param name="oTblWorkflowRequestLog_Link"></param>
        /// <returns></returns>
        public static int WorkflowRequestLog_Link_UpdateStatus(TblWorkflowRequestLog_Link oTblWorkflowRequestLog_Link)
        {
            // strRequestLogLinkIDs is passed as one VarChar parameter alongside a single Status,
            // so one call covers whatever rows that string names, all with the same status.
            try
            {
                MySqlParameter[] parms = 
                {
					new MySqlParameter("@strRequestLogLinkIDs", MySqlDbType.VarChar),
                    new MySqlParameter("@Status", MySqlDbType.VarChar),
                };
                parms[0].Value = oTblWorkflowRequestLog_Link.strRequestLogLinkIDs;
                parms[1].Value = oTblWorkflowRequestLog_Link.Status;
                return WorkflowDAL.WorkflowRequestLog_Link_UpdateStatus(parms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
         #endregion

        #region bindworkflowapprovalhtml
        /// <summary>
        /// Fetches approval data for a user and company in one DAL call and renders it with
        /// bindworkflowapprovalhtml, returning the HTML string. A null requestid becomes DBNull.
        /// The DataSet must hold request rows in its first table and approver-link rows in its
        /// second, because that is how the renderer reads it.
        /// </summary>
        public static string bindworkflowapprovalsBLL(int userid, int companyid, int Tenantid, bool iscentralized, int? requestid)
        {
            string resturnset = "";

            DataSet dts = new DataSet();
            try
            {
                MySqlParameter[] parms =            
                {
                    new MySqlParameter("@UserId", userid),
                    new MySqlParameter("@Tenantid", Tenantid),
                    new MySqlParameter("@CompanyId", companyid), 
                    new MySqlParameter("@Iscentralized", iscentralized),
                    new MySqlParameter("@Requestid", requestid == null ? DBNull.Value : (object)requestid),
                };

                dts = WorkflowDAL.GetworkFlowapprovalsDAL(parms);

                resturnset = bindworkflowapprovalhtml(dts, Tenantid, userid);
            }
            catch (Exception ex)
            {
                // The DataSet is disposed only on this failure path, before the exception is
                // rethrown.
                dts.Dispose();
                throw ex;
            }
            return resturnset;

        }

        /// <summary>
        /// Renders requests as an HTML table: a header row, then for each request its member,
        /// approval type, workflow and requester, the approvers with status icons, a comment, a
        /// details link and, when the current user may act, Approve and Reject controls. Most names
        /// and free text pass through WebUtility.HtmlEncode; IDs, order numbers and dates are
        /// appended as they are. No request rows means an empty string.
        /// </summary>
        public static string bindworkflowapprovalhtml(DataSet dts, int TenantID, int userid)
        {
            StringBuilder sbhtml = new StringBuilder();
            DataTable dt = new DataTable();
            DataTable dtlinks = new DataTable();
            // A DataSet with fewer than two tables throws at these lines, before the try block is
            // entered.
            dt = dts.Tables[0];
            dtlinks = dts.Tables[1];
            // Decides whether the action block is emitted for the request being rendered; it is
            // declared once for the whole table and reassigned while each request's approvers are
            // scanned.
            bool isapproveshow = true;
            try
            {
                if (dt.Rows.Count > 0)
                {
                    sbhtml.Append("<table width='100%' border='0' cellspacing='0' cellpadding='0' class='pendaprvl'>");
                    sbhtml.Append("<tr>");
                    sbhtml.Append("<td width='10%' valign='top' class='borbotgreyhead'>");
                    sbhtml.Append("&nbsp;");
                    sbhtml.Append("</td>");
                    sbhtml.Append("<td width='15%' valign='top' class='greyfont13 padbot10 borbotgreyhead'>");
                    sbhtml.Append("Approval Type");
                    sbhtml.Append("</td>");
                    sbhtml.Append("<td width='23%' valign='top' class='greyfont13 padbot10 borbotgreyhead'>");
                    sbhtml.Append("Approval For");
                    sbhtml.Append("</td>");
                    sbhtml.Append("<td width='13%' valign='top' class='greyfont13 padbot10 borbotgreyhead'>");
                    sbhtml.Append("Approvers");
                    sbhtml.Append("</td>");
                    sbhtml.Append("<td width='13%' valign='top' class='greyfont13 padbot10 borbotgreyhead'>");
                    sbhtml.Append("Comment");
                    sbhtml.Append("</td>");
                    sbhtml.Append("<td width='10%' valign='top' class='greyfont13 padbot10 borbotgreyhead'>");
                    sbhtml.Append("Show Details");
                    sbhtml.Append("</td>");
                    sbhtml.Append("<td width='22%' valign='top' class='borbotgreyhead'>");
                    sbhtml.Append("&nbsp;");
                    sbhtml.Append("</td>");
                    sbhtml.Append("</tr>");

                    // One table row per request; the loop index also goes into the Reject_ and
                    // Approve_ element IDs, so those IDs are unique only within one rendered
                    // table.
                    for (int serieslength = 0; serieslength < dt.Rows.Count; serieslength++)
                    {
                        DataView dv = new DataView();
                        DataTable dtempapprovedby = new DataTable();
                        var approve = "";
                        dv = new DataView(dtlinks);
                        // Restricts the link table to this request's approvers, with RequestID
                        // concatenated into the filter expression as it comes from the row.
                        dv.RowFilter = "RequestID=" + dt.Rows[serieslength]["RequestID"];
                        dtempapprovedby = dv.ToTable();

                        // For "order" requests, countofitteration starts at 1 and grows by one per
                        // approved link, so it ends as the position whose turn it is. countorder
                        // holds the current user's ApprovalOrder when that user's link is pending
                        // (status "0") and otherwise stays 0.
                        int countorder = 0;
                        int countofitteration = 1;

                        sbhtml.Append("<tr class='datrows'>");
                        sbhtml.Append("<td valign='top' style='padding-top: 7px; padding-bottom: 7px; border-bottom: 1px solid rgb(209, 210, 211);' >");
                        sbhtml.Append("<div>");
                        // The member name links to the summary page in a new tab, with the member
                        // ID and tenant in the query string.
                        sbhtml.Append("<a target='_blank' href='../Transaction/SummaryMain.aspx?pagevalue=1&enquiryid=" + WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["MemberID"])) + "&TenantId=" + TenantID + "'>" + WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["MemberName"])) + "</a>");
                        sbhtml.Append("</div>");
                        sbhtml.Append("<div class='fontgrey11 margtop7'>");
                        sbhtml.Append(WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["MemberID"])));
                        sbhtml.Append("</div>");
                        sbhtml.Append("</td>");
                        sbhtml.Append("<td valign='top' style='padding-top: 7px; padding-bottom: 7px; border-bottom: 1px solid rgb(209, 210, 211);' >");
                        sbhtml.Append(WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["ApprovalType"])));
                        sbhtml.Append("</td>");
                        sbhtml.Append("<td valign='top' style='padding-top: 7px; padding-bottom: 7px; border-bottom: 1px solid rgb(209, 210, 211);' >");
                        sbhtml.Append("<div>");
                        sbhtml.Append(WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["workflowname"])));
                        sbhtml.Append("</div>");
                        sbhtml.Append("<div class='fontgrey11 margtop7'>");
                        // RequestedDate goes through Convert.ToDateTime and is printed as
                        // dd-MMM-yyyy; a DBNull value there throws InvalidCastException.
                        sbhtml.Append(WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["Requesttype"])) + "- <a href='Javascript:void(0)'>" + WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["Requestedby"])) + " </a>-" + Convert.ToDateTime(dt.Rows[serieslength]["RequestedDate"]).ToString("dd-MMM-yyyy") + "");
                        sbhtml.Append("</div>");
                        sbhtml.Append("</td>");

                        sbhtml.Append("<td valign='top' style='padding-top: 7px; padding-bottom: 7px; border-bottom: 1px solid rgb(209, 210, 211);' >");
                        for (int j = 0; j < dtempapprovedby.Rows.Count; j++)
                        {
                            string apptype = Convert.ToString(dt.Rows[serieslength]["ApprovalType"]).Trim();
                            // approve keeps the RequestlinkId of the current user's link. If the
                            // user appears more than once the last one wins; if the user is not
                            // listed it stays empty, and the buttons' requestlinkid attribute
                            // carries that value.
                            if (Convert.ToInt32(dtempapprovedby.Rows[j]["user_userid"]) == userid)
                            {
                                approve = Convert.ToString(dtempapprovedby.Rows[j]["RequestlinkId"]);
                            }

                            // Sequential approval applies only when ApprovalType equals "order"
                            // exactly, compared here without Trim. Every other type sets
                            // isapproveshow to true on each link.
                            if ((Convert.ToString(dt.Rows[serieslength]["ApprovalType"]) == "order"))
                            {
                                isapproveshow = false;
                                // Status "1", rendered as approved below, moves the expected
                                // position on by one. Status "0", pending, records the user's own
                                // order when the link is theirs. Any other status, such as "2",
                                // rendered as rejected, keeps the buttons hidden for now.
                                if (Convert.ToString(dtempapprovedby.Rows[j]["status"]) == "1")
                                {
                                    countofitteration = countofitteration + 1;
                                }
                                else if (Convert.ToString(dtempapprovedby.Rows[j]["status"]) == "0")
                                {
                                    if (Convert.ToInt32(dtempapprovedby.Rows[j]["user_userid"]) == userid)
                                    {
                                        countorder = Convert.ToInt32(dtempapprovedby.Rows[j]["ApprovalOrder"]);
                                    }
                                    else
                                    {

                                        isapproveshow = false;
                                    }

                                }
                                else
                                {
                                    isapproveshow = false;
                                }


                                // The decision is made at the last link: the buttons show only if
                                // the user's pending order equals the next position. Example: with
                                // orders 1, 2, 3 and only order 1 approved, countofitteration is
                                // 2, so a user pending at order 2 gets the buttons and a user at
                                // order 3 does not. Only approved links are counted, not their
                                // place in the list.
                                if (j == dtempapprovedby.Rows.Count - 1)
                                {
                                    if (countorder == countofitteration)
                                    {
                                        isapproveshow = true;
                                    }
                                }


                            }
                            else
                            {
                                isapproveshow = true;

                            }


                            // The first approver gets a div without top margin; later ones are
                            // spaced with margtop7.
                            if (j == 0)
                            {
                                sbhtml.Append("<div class=''>");
                            }
                            else
                            {
                                sbhtml.Append("<div class='margtop7'>");
                            }
                            string appname = Convert.ToString(dtempapprovedby.Rows[j]["ApprovedBy"]);
                            // Names longer than 12 characters are cut to 11 plus "..", so
                            // "ABCDEFGHIJKLM" becomes "ABCDEFGHIJK.."; encoding comes after the
                            // cut, so no entity is split.
                            if (appname.Length > 12)
                            {
                                appname = appname.Substring(0, 11) + "..";
                            }
                            appname = WebUtility.HtmlEncode(appname);
                            // Status "1": the name and an icon div (class pendright) whose title
                            // gives the approval date; ApprovalDate must convert to a date here.
                            if (Convert.ToString(dtempapprovedby.Rows[j]["status"]) == "1")
                            {
                                sbhtml.Append("<div class='leftFloat'>");
                                // For "order" requests the name is prefixed with its position, for
                                // example "2) ".
                                sbhtml.Append((apptype == "order" ? (dtempapprovedby.Rows[j]["Approvalorder"] + ") ") : "") + appname);
                                sbhtml.Append("</div>");
                                sbhtml.Append("<div class='rightFloat margright10 margtop3'>");
                                sbhtml.Append("<div title='Approved on " + Convert.ToDateTime(dtempapprovedby.Rows[j]["ApprovalDate"]).ToString("dd-MMM-yyyy") + "' class='collage pendright'>");
                            }
                            else if (Convert.ToString(dtempapprovedby.Rows[j]["status"]) == "2")
                            {
                                // Status "2": the name becomes a hover link that reveals a hidden
                                // box with the encoded rejection Reason, and the icon's title
                                // gives the rejection date.
                                sbhtml.Append("<div class='leftFloat'>");
                                sbhtml.Append("<a href='javascript:void(0)' class='rjtuser' onmouseover='showrejectreson(this);' onmouseout='hiderejectedreson(this);'>" + (apptype == "order" ? (dtempapprovedby.Rows[j]["Approvalorder"] + ") ") : "") + appname + "</a>");
                                sbhtml.Append("<div class='pad5' style='display: none; border: 1px solid #999; width: 300px; height: 200px;");
                                sbhtml.Append("background-color: #FFF;'>");
                                sbhtml.Append("<p class='drkgryfont14'>");
                                sbhtml.Append("Rejected Reason of " + WebUtility.HtmlEncode(Convert.ToString(dtempapprovedby.Rows[j]["ApprovedBy"])) + "</p>");
                                sbhtml.Append("<p>");
                                sbhtml.Append(WebUtility.HtmlEncode(Convert.ToString(dtempapprovedby.Rows[j]["Reason"])));
                                sbhtml.Append("</p>");
                                sbhtml.Append("</div>");
                                sbhtml.Append("</div>");
                                sbhtml.Append("<div class='rightFloat margright10 margtop3'>");
                                sbhtml.Append("<div title='Rejected on " + Convert.ToDateTime(dtempapprovedby.Rows[j]["ApprovalDate"]).ToString("dd-MMM-yyyy") + "' class='collage pendcanc'>");
                            }
                            else
                            {
                                // Any other status, including "0", is shown as Pending with no
                                // date.
                                sbhtml.Append("<div class='leftFloat'>");
                                sbhtml.Append((apptype == "order" ? (dtempapprovedby.Rows[j]["Approvalorder"] + ") ") : "") + appname);
                                sbhtml.Append("</div>");
                                sbhtml.Append("<div class='rightFloat margright10 margtop3'>");
                                sbhtml.Append("<div title='Pending' class='collage pendpending'>");
                            }
                            // Closes the icon div, the right-float div and the approver wrapper
                            // opened above. All three status branches open the same nesting, so
                            // this shared tail fits each of them.
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("<div class='cleardiv'>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                        }
                        sbhtml.Append("</td>");
                        sbhtml.Append("<td valign='top' style='padding-top: 7px; padding-bottom: 7px; border-bottom: 1px solid rgb(209, 210, 211);' >");
                        // Comment column: when RequestType, after Trim, is exactly "discount", the
                        // comment is read from the request's JSON; otherwise it comes from the
                        // RefundReson column.
                        string reqtype = Convert.ToString(dt.Rows[serieslength]["RequestType"]).Trim();
                        string reason = "";
                        if (reqtype == "discount")
                        {
                            string fieldsXML = Convert.ToString(dt.Rows[serieslength]["JSON"]);
                            BillingModel objBillingModel = new BillingModel();
                            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                            // The JSON is deserialized into BillingModel and the comment is taken
                            // from the first ClsMembershipData entry's Mepi_Comments, so that list
                            // needs at least one entry.
                            objBillingModel = js.Deserialize<BillingModel>(fieldsXML);
                            reason = objBillingModel.ClsMembershipData[0].Mepi_Comments;
                        }
                        else
                        {
                            reason = Convert.ToString(dt.Rows[serieslength]["RefundReson"]);
                        }

                        sbhtml.Append(WebUtility.HtmlEncode(reason));
                        sbhtml.Append("</td>");
                        sbhtml.Append("<td valign='top' style='padding-top: 7px; padding-bottom: 7px; border-bottom: 1px solid rgb(209, 210, 211);'>");
                        // Both detail actions are prepared for every row, but only one is emitted:
                        // "Refund", matched exactly, links to the bill print page in a new tab
                        // using BillId, and any other type calls ShowBillPreview with the
                        // requester and request IDs.
                        var popscript = "ShowBillPreview('" + Convert.ToString(dt.Rows[serieslength]["Requestedbyid"]) + "','" + Convert.ToString(dt.Rows[serieslength]["RequestID"]) + "')";
                        var controlid = "../BillsAndPayments/BillPrintDetails.aspx?pagevalue=1&enquiryid=" + dt.Rows[serieslength]["memberid"] + "&TenantId=" + TenantID + "&BillId=" + Convert.ToString(dt.Rows[serieslength]["BillId"]) + "";
                        if (Convert.ToString(dt.Rows[serieslength]["RequestType"]) == "Refund")
                        {
                            sbhtml.Append("<a target='_blank' href='" + controlid + "' >Show bill</a>");
                        }
                        else
                        {
                            sbhtml.Append("<a href='Javascript:void(0)' onclick=" + popscript + ">View Details</a>");
                        }
                        sbhtml.Append("</td>");
                        sbhtml.Append("<td valign='top' style='padding-top: 7px; padding-bottom: 7px; border-bottom: 1px solid rgb(209, 210, 211);'>");
                        // The action area is emitted only when isapproveshow is true. It holds the
                        // Reject and Approve buttons, hidden Rejected and Approved labels, and a
                        // hidden reject-reason box.
                        if (isapproveshow)
                        {
                            sbhtml.Append("<div id=''>");
                            sbhtml.Append("<div id='Reject_" + serieslength + "' style='width: 50px; padding: 5px; text-align: center' class='rejctbtn cursor leftFloat ' requestid='" + dt.Rows[serieslength]["RequestID"] + "'");
                            sbhtml.Append("onclick='openrejectreasontoreject(this,event);'>");
                            sbhtml.Append("Reject");
                            sbhtml.Append("</div>");
                            // Approve carries the request type in lower case, the current user's
                            // link ID, the request ID and the member ID as attributes for the
                            // approveworkflow handler named in onclick.
                            sbhtml.Append("<div style='width: 50px; id='Approve_" + serieslength + "' padding: 5px; text-align: center' class='approvbtn cursor margleft7 leftFloat' requesttype='" + WebUtility.HtmlEncode(Convert.ToString(dt.Rows[serieslength]["Requestfor"]).ToLower()) + "'");
                            sbhtml.Append("  requestlinkid='" + approve + "' requestid='" + dt.Rows[serieslength]["RequestID"] + "' memberid='" + dt.Rows[serieslength]["memberid"] + "' onclick='approveworkflow(this);'>");
                            sbhtml.Append("Approve");
                            sbhtml.Append("</div>");
                            sbhtml.Append("<div class='cleardiv'>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("<div id='' style='display: none;'>");
                            sbhtml.Append("<div style='width: 110px; padding: 5px; text-align: center' class='rejctbtn cursor leftFloat   ' requestid='" + dt.Rows[serieslength]["RequestID"] + "' >");
                            sbhtml.Append("Rejected");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("<div id='' style='display: none;'>");
                            sbhtml.Append("<div style='width: 110px; padding: 5px; text-align: center' class='approvbtn cursor leftFloat ' requestid='" + dt.Rows[serieslength]["RequestID"] + "' >");
                            sbhtml.Append("Approved");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("<div id='' class='pendaprvrbox' style='display: none;'>");
                            sbhtml.Append("<div class='pendaprvrboxindiv'>");
                            sbhtml.Append("<div class='pad5'>");
                            sbhtml.Append("<div style='height: 170px;'>");
                            sbhtml.Append("<div>");
                            // The rejection reason is typed into this textarea. Close calls
                            // closereject, and Submit calls rejectworkflow with the same
                            // requestlinkid and requestid that Approve carries.
                            sbhtml.Append("<textarea rows='8' style='width: 99%' placeholder='Rejected reason here'> </textarea></div>");
                            sbhtml.Append("<div align='center' class='margtop10' requestid='" + dt.Rows[serieslength]["RequestID"] + "'>");
                            sbhtml.Append("<div class='btngrd cursor leftFloat' style='width:40% ;margin-left: 25px;'>");
                            sbhtml.Append("<div class='btnarr leftFloat'>");
                            sbhtml.Append("<img src='../ffimages/arrw-orange.gif' width='5' height='7'></div>");
                            sbhtml.Append("<div class='leftFloat'>");
                            sbhtml.Append("<img src='../ffimages/btn-divid.gif' width='2' height='30'></div>");
                            sbhtml.Append("<div class='leftFloat fontgrey14 hidtxtar' style='margin-left:11px; margin-top:5px;' onclick='closereject(this);'>");
                            sbhtml.Append("Close");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("<div class='btngrd margleft10 leftFloat' style='width: 45%;' requestid='" + dt.Rows[serieslength]["RequestID"] + "'>");
                            sbhtml.Append("<div class='btnarr leftFloat' requestid='" + dt.Rows[serieslength]["RequestID"] + "'>");
                            sbhtml.Append("<img src='../ffimages/arrw-orange.gif' width='5' height='7'></div>");
                            sbhtml.Append("<div class='leftFloat'>");
                            sbhtml.Append("<img src='../ffimages/btn-divid.gif' width='2' height='30'></div>");
                            sbhtml.Append("<div class='leftFloat btntxt cursor' requestlinkid='" + approve + "' requestid='" + dt.Rows[serieslength]["RequestID"] + "'  onclick='rejectworkflow(this);'>");
                            sbhtml.Append("Submit");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");
                            sbhtml.Append("</div>");

                            sbhtml.Append("</td>");
                            sbhtml.Append("</tr>");
                        }

                    }
                    // The table is closed once after all requests; when there are no request rows
                    // nothing at all is emitted.
                    sbhtml.Append("</table>");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return sbhtml.ToString();

        }
        #endregion


        #endregion
    }
}
